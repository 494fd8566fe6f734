/*
 * Holds the editor's display copy of one reference frame: its place in the frame tree, its
 * tracking state, its size in metres and an optional shape or image. It also paints and hit-tests
 * that frame on a GDI+ surface. A shape string is decoded into either a DXF shape (on Windows 7 or
 * later) or an SDM chart shape, and the shape colour is pushed into whichever shape exists. Draw
 * converts metres to pixels with fPixelsPerMetre and places everything relative to topLeftPixels.
 * It draws the shape or image and the CRP marker first, then the label and the selection outline.
 * HitTest rebuilds the same shape and label rectangles to decide whether a client point falls on
 * the frame.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Tracking;

using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    [Serializable]
    public class EditorReferenceFrame
    {
        /// <summary>
        /// Converted to pixels in Draw and capped at 24 pixels, so the marker grows with zoom only
        /// up to that size.
        /// </summary>
        float CRPMarkerDiametreMetres = 12; //defines diameter (metres) of the CRP marker

        private String m_Name = "";
        private ReferenceFrameUID m_UID;
        private ReferenceFrameUID m_ParentUID;
        private IPositionXYZ m_DistanceFromParent = new PositionXYZ();
        private State m_State = State.NotSet;
        private StateQualifier m_StateQualifier;

        private BeaconCalibrationState m_BeaconCalibrationState = BeaconCalibrationState.NotSet;
      
        /// <summary>
        /// Default footprint in metres, used for both drawing and hit testing until SizeMetres is
        /// set; width maps to X and height to Y.
        /// </summary>
        private SizeF m_SizeMetres = new SizeF(30f, 120f);
        /// <summary>
        /// Offset of the CRP in metres. Draw adds X but subtracts Y, since screen Y grows downward.
        /// </summary>
        private PointF m_CrpToCentreMetres = new PointF(0, 0);
        private Color m_ShapeColor = Color.Pink;
        private Color m_LabelColor = Color.Pink;

        // Sdm and dxf shape definitions are as strings in job and serialized in UI.
        // These are decoded into shape files in the UI when necessary.

        private String m_ShapeAsString = "";
        /// <summary>
        /// Each decode creates only one of these two, chosen by ProductSettings.Windows7orLater;
        /// Draw checks the DXF shape only when that setting is true.
        /// </summary>
        private SdmChartShape m_SdmShape = null;
        private Dxf.Dxf m_DxfShape = null;

        private Image m_Image = null;
        /// <summary>
        /// Used both to measure and to draw the name, so the label rectangle used in hit testing
        /// matches the drawn text.
        /// </summary>
        private Font m_NameFont = new Font("Microsoft Sans Serif", 9, FontStyle.Regular, GraphicsUnit.Point);

        // Properties
        public String Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public ReferenceFrameUID UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }

        public ReferenceFrameUID ParentUID
        {
            get { return m_ParentUID; }
            set { m_ParentUID = value; }
        }

        public Tracking.State State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        public StateQualifier StateQualifier
        {
            get { return m_StateQualifier; }
            set { m_StateQualifier = value; }
        }
      
        public BeaconCalibrationState BeaconCalibrationState
        {
            get { return m_BeaconCalibrationState; }
            set { m_BeaconCalibrationState = value; }
        }

        public SizeF SizeMetres
        {
            get { return m_SizeMetres; }
            set { m_SizeMetres = value; }
        }

        public PointF CrpToCentreMetres
        {
            get { return m_CrpToCentreMetres; }
            set { m_CrpToCentreMetres = value; }
        }

        public Color ShapeColor
        {
            get { return m_ShapeColor; }
            set
            { 
                // Pushes the colour into any already decoded shape, so a colour change shows
                // without decoding the string again.
                m_ShapeColor = value;
                if (m_SdmShape != null)
                {
                    m_SdmShape.Color = m_ShapeColor;
                }
                if (m_DxfShape != null)
                {
                    m_DxfShape.Color = m_ShapeColor;
                }
            }
        }

        public Color LabelColor
        {
            get { return m_LabelColor; }
            set { m_LabelColor = value; }
        }

        public String ShapeAsString
        {
            get { return m_ShapeAsString; }
            // For sdm shapes this created the shape directly from xml.  
            // For dxf shape converts from compressed string.
            set 
            {
                // Decodes only when the text changes, so assigning the same string keeps the
                // existing shape object. Decode errors here are not caught and reach the caller.
                if (m_ShapeAsString != value)
                {
                    m_ShapeAsString = value;
                    if (!string.IsNullOrEmpty(m_ShapeAsString))
                    {
                        if (ProductSettings.Windows7orLater)
                        {
                            m_DxfShape = new Dxf.Dxf();
                            m_DxfShape.DecodeString(m_ShapeAsString);
                            m_DxfShape.Color = m_ShapeColor;
                        }
                        else
                        {
                            m_SdmShape = new SdmChartShape();
                            m_SdmShape.LoadXMLString(m_ShapeAsString);
                            m_SdmShape.Color = m_ShapeColor;
                        }
                    }
                    else
                    {
                        m_SdmShape = null;
                        m_DxfShape = null;
                    }
                }
            }
        }

        public SdmChartShape SdmShape
        {
            get { return m_SdmShape; }
        }

        public Dxf.Dxf DxfShape
        {
            get { return m_DxfShape; }
        }

        public Image Image
        {
            get { return m_Image; }
            set { m_Image = value; }
        }

        // Gets the absolute offset of the reference frame relative to 
        // its parent reference frame.  Used by job editor.
        public IPositionXYZ  GetDistanceFromParent()
        {
            return m_DistanceFromParent;
        }

        public void SetDistanceFromParent(IPositionXYZ value)
        {
            m_DistanceFromParent = value;
        }

        // Constructors
        public EditorReferenceFrame()
        {
        }

        public EditorReferenceFrame(String name, 
            ReferenceFrameUID uid, 
            ReferenceFrameUID parentUID, 
            IPositionXYZ distFromParent,
            State state,
            StateQualifier stateQual,
            BeaconCalibrationState beaconCalibrationState,
            SizeF sizeMetres,
            PointF crpToCentreMetres,
            Color labelColor, 
            Color shapeColor, 
            String shapeAsString, 
            Image image)
        {
            // Colours are assigned before decoding so the new shape picks up m_ShapeColor. Decode
            // errors are caught and logged, so construction still succeeds. shapeAsString is
            // decoded but not kept in m_ShapeAsString, so a later ShapeAsString assignment of the
            // same text decodes again.
            m_Name = name;
            m_UID = uid;
            m_ParentUID = parentUID;
            m_DistanceFromParent = distFromParent;
            m_State = state;
            m_StateQualifier = stateQual;
            m_BeaconCalibrationState = beaconCalibrationState;
            m_LabelColor = labelColor;
            m_ShapeColor = shapeColor;
            // Expand the shape string to a new shape
            m_SdmShape = null;
            m_DxfShape = null;
            if (!string.IsNullOrEmpty(shapeAsString))
            {
                try
                {
                    if (ProductSettings.Windows7orLater)
                    {
                        m_DxfShape = new Dxf.Dxf();
                        m_DxfShape.DecodeString(shapeAsString);
                        m_DxfShape.Color = m_ShapeColor;
                    }
                    else
                    {
                        m_SdmShape = new SdmChartShape();
                        m_SdmShape.LoadXMLString(shapeAsString);
                        m_SdmShape.Color = m_ShapeColor;
                    }
                }
                catch (Exception e)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(e);
                    m_SdmShape = null;
                    m_DxfShape = null;
                }
            }

            m_Image       = image;
            m_CrpToCentreMetres = crpToCentreMetres;
            m_SizeMetres = sizeMetres;
        }

        ////////////////////////////////////////////////
        // Drawing methods
        public void Draw(Graphics graphics, float fPixelsPerMetre, PointF topLeftPixels, 
                         PointF offset, bool bShowLabel, bool bIsSelected, bool bUseImageInsteadOfShape)
        {
            // Draw reference frame shape to top left of rectangle occupied by shape
            // SDM shapes are drawn with their CRP at the origin
            // Images are drawn with their centre at the CRP
            // Dxf shapes on limits might be bigger and the CRP has to be shifted back into the shape rectangle.

            float f = CRPMarkerDiametreMetres * fPixelsPerMetre;
            // Example: at 1.5 px/m the marker is 18 px across; at 4 px/m it would be 48 px and is
            // capped to 24.
            if (f > 24)
                f = 24;

            // Shape rectangle in pixels: at 2 px/m the default 30 x 120 m frame becomes 60 x 240
            // px from topLeftPixels.
            SizeF sizeShape = new SizeF((float)SizeMetres.Width * fPixelsPerMetre, (float)SizeMetres.Height * fPixelsPerMetre);
            RectangleF rcf = new RectangleF(topLeftPixels, sizeShape);
            SizeF sizeCRP = new SizeF(0,0);
            // sizeCRP is the CRP's distance in metres from the shape's top-left corner, and stays
            // (0, 0) when no branch applies. In image mode a 30 x 120 m frame gives (15, 60).
            if (bUseImageInsteadOfShape)
            {
                // The CRP is in the centre
                sizeCRP = new SizeF(SizeMetres.Width / 2.0f, SizeMetres.Height / 2.0f);
            }
            // The CRP is by definition at the axes origin of the sdm shape chart (0, 0)
            else if (ProductSettings.Windows7orLater && DxfShape != null)
            {
                // the extent is the bounds of the shape as defined in the dwg. This may be different than the shape limits attribute.
                // therefore the CRP has to be shifted back inside the shape limits square.
                sizeCRP = new SizeF((float)Math.Abs(DxfShape.Extent.MinX * SizeMetres.Width / DxfShape.Extent.Width), (float)Math.Abs(DxfShape.Extent.MaxY * SizeMetres.Height/DxfShape.Extent.Height));
            }
            else if (SdmShape != null)
            {
                // MinX and MinY are scaled from shape units to metres by the ratio of SizeMetres
                // to the extents, then made absolute. For example, MinX -5 with a horizontal
                // extent of 20 and a width of 30 m puts the CRP 7.5 m from the left edge.
                sizeCRP = new SizeF((float)Math.Abs(SdmShape.MinX * SizeMetres.Width / SdmShape.HorizontalExtent), (float)Math.Abs(SdmShape.MinY * SizeMetres.Height / SdmShape.VerticalExtent));
            }
            // Converts to pixels and adds topLeftPixels. With sizeCRP (15, 60), CrpToCentreMetres
            // (2, 4), 2 px/m and top left (100, 50), the CRP lands at ((15+2)*2+100, (60-4)*2+50)
            // = (134, 162).
            PointF ptCRP = new PointF(
                ((float)(sizeCRP.Width + CrpToCentreMetres.X) * fPixelsPerMetre) + topLeftPixels.X,
                ((float)(sizeCRP.Height - CrpToCentreMetres.Y) * fPixelsPerMetre) + topLeftPixels.Y);


            // offset only shifts DXF rendering; SDM shapes, images, labels and the CRP marker use
            // topLeftPixels alone.
            PointF offsetPixels = new PointF(topLeftPixels.X + offset.X, topLeftPixels.Y + offset.Y);
            RectangleF rcLabel = rcf;
            if (!bUseImageInsteadOfShape)
            {
                // An SDM shape with no lines falls through to the DXF shape, if any. The CRP
                // marker is drawn even when neither shape exists.
                if (m_SdmShape != null && m_SdmShape.LineCount > 0)
                {
                    // Sizemetres and fPixelsPerMetre are needed when the shape is flexible
                    // and has different scales, for example on the VLBL highttrawl shape.
                    m_SdmShape.Draw(graphics, fPixelsPerMetre, SizeMetres, topLeftPixels);
                }
                else if (m_DxfShape != null)
                {
                    m_DxfShape.Render(graphics, fPixelsPerMetre, SizeMetres, offsetPixels);
                }
                DrawCRPMarker(graphics, ptCRP, f);
            }
            else
            {
                if (m_Image != null)
                {
                    // Uses the image's own pixel size rather than SizeMetres, so images do not
                    // scale with zoom and get no CRP marker.
                    rcf = new RectangleF(topLeftPixels, m_Image.Size);
                    graphics.DrawImage(m_Image, rcf);
                }
                else
                {
                    // Draw a rectangle of appropriate size and scale, ie spider beacon shape is large
                    using (Pen pen = new Pen(ShapeColor, 1))
                    {
                        graphics.DrawRectangle(pen, Rectangle.Round(rcf));
                    }
                    DrawCRPMarker(graphics, ptCRP, f);
                }
            }

            // Beacon group frames get neither a label nor a selection outline, matching HitTest,
            // which never reports them.
            if (bShowLabel && (UID is BeaconGroupReferenceFrameUID) == false)
            {
                // Work out spot for the label
                rcLabel = GetLabelRectangle(graphics, fPixelsPerMetre);
                // GetLabelRectangle works relative to the shape's top-left corner, so the label is
                // moved into client coordinates here.
                rcLabel.X += topLeftPixels.X;
                rcLabel.Y += topLeftPixels.Y;

                DrawLabel(graphics, rcLabel.Location);
            }
            if (bIsSelected && (UID is BeaconGroupReferenceFrameUID) == false)
            {
                // Need to draw combined labbel/image rectangle if we've drawn a label
                if (bShowLabel)
                    rcf = RectangleF.Union(rcf, rcLabel);

                // When the label is shown, the outline surrounds the shape or image and the label
                // together.
                DrawSelectionRectangle(graphics, rcf);
            }
        }

        // Hit testing
        public bool HitTest(Graphics graphics, PointF ptClient, float fPixelsPerMetre, PointF topLeftPixels, 
                            PointF offset, bool bHitTestLabel, out Point hitOffset)
        {
            // hitOffset stays (0, 0) unless the point hits.
            hitOffset = new Point(0, 0);
            if (UID is BeaconGroupReferenceFrameUID)
            {
                return false;
            }

            PointF offsetPixels = new PointF(topLeftPixels.X + offset.X, topLeftPixels.Y + offset.Y);
            SizeF sizeShape = new SizeF((float)SizeMetres.Width * fPixelsPerMetre, (float)SizeMetres.Height * fPixelsPerMetre);
            
            RectangleF rcPrimitive;
            if (ProductSettings.Windows7orLater)
            {
                rcPrimitive = new RectangleF(topLeftPixels, sizeShape);
            }
            else
            {
                rcPrimitive = new RectangleF(topLeftPixels, sizeShape);
            }

            // The image size replaces the scaled rectangle only when no shape is decoded, whereas
            // Draw chooses the image by bUseImageInsteadOfShape.
            if (SdmShape == null && DxfShape == null && Image != null)
            {
                rcPrimitive = new RectangleF(topLeftPixels, Image.Size);
            }

            if (bHitTestLabel == true)
            {
                // Also want to check hit testing on the frame label
                RectangleF rcLabel = GetLabelRectangle(graphics, fPixelsPerMetre);

                if (ProductSettings.Windows7orLater)
                {
                    rcLabel.X += topLeftPixels.X;
                    rcLabel.Y += topLeftPixels.Y;
                }
                else
                {
                    rcLabel.X += topLeftPixels.X;
                    rcLabel.Y += topLeftPixels.Y;
                }

                // The union also covers the 5 px gap between shape and label, so a point in that
                // gap counts as a hit.
                rcPrimitive = RectangleF.Union(rcPrimitive, rcLabel);
            }

            // RectangleF.Contains includes the left and top edges but excludes the right and
            // bottom ones.
            bool bHit = rcPrimitive.Contains(ptClient);
            if (bHit == true)
            {
                // Offset of the hit point from topLeftPixels, rounded to whole pixels. A hit at
                // (134.6, 162.4) with top left (100, 50) gives (35, 112).
                hitOffset = new Point(
                    (int)Math.Round(ptClient.X - topLeftPixels.X),
                    (int)Math.Round(ptClient.Y - topLeftPixels.Y)
                    );
            }
            return bHit;
        }

        private RectangleF GetLabelRectangle(Graphics graphics, float fPixelsPerMetre)
        {
            // Centres the measured name under the shape, 5 px below its bottom edge, relative to
            // its top-left corner. For example, 30 x 120 m at 2 px/m with a 40 px wide name gives
            // a rectangle starting at (10, 245).
            PointF pt = new PointF((float)SizeMetres.Width/2 * fPixelsPerMetre, (float)SizeMetres.Height * fPixelsPerMetre);
            SizeF sizeLabel = graphics.MeasureString(Name, m_NameFont);

            pt.X -= sizeLabel.Width / 2;
            pt.Y += 5;
            RectangleF rcLabel = new RectangleF(pt, sizeLabel);

            return rcLabel;
        }

        private void DrawLabel(Graphics graphics, PointF locationPixels)
        {
            SolidBrush brushLabel = new SolidBrush(m_LabelColor);
            graphics.DrawString(Name, m_NameFont, brushLabel, locationPixels);
            brushLabel.Dispose();
        }

        private void DrawCRPMarker(Graphics graphics, PointF locationPixels, float diametre)
        {

            // The container scopes the anti-aliasing change, so EndContainer restores the caller's
            // SmoothingMode.
            GraphicsContainer container = graphics.BeginContainer();
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Square of side diametre centred on the CRP; it is shared by the fill, the outline
            // and the crosshair ends.
            RectangleF rectangleToDraw = new RectangleF(locationPixels.X - diametre / 2, locationPixels.Y - diametre / 2, diametre, diametre);
             //black filled circle under red cross hairs for visibility on all backgrounds
             graphics.FillEllipse(Brushes.Black, Rectangle.Round(rectangleToDraw));
             
             //cross hairs
             Pen crosshairPen = new Pen(Color.Red, 1);
             graphics.DrawLine(crosshairPen, new PointF(locationPixels.X - diametre / 2, locationPixels.Y), 
                                                    new PointF(locationPixels.X + diametre / 2, locationPixels.Y));
             graphics.DrawLine(crosshairPen, new PointF(locationPixels.X, locationPixels.Y - diametre / 2), 
                                                    new PointF(locationPixels.X, locationPixels.Y + diametre / 2));
             graphics.DrawEllipse(crosshairPen, Rectangle.Round(rectangleToDraw));
             crosshairPen.Dispose();

             graphics.EndContainer(container);
        }

        private void DrawSelectionRectangle(Graphics graphics, RectangleF rcObject)
        {
            // The container keeps the SmoothingMode change local to this outline.
            GraphicsContainer container = graphics.BeginContainer();

            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;

            Color colourSelectionRectangle = Color.White;

            // Widen rectangle slightly
            rcObject.Inflate(4.0f, 4.0f);
            
            // By now the rectangle has been inflated by 4 px on each side so the dashed outline
            // clears the object. Because rcObject is a value parameter, the caller's rectangle is
            // unchanged.
            Pen pen = new Pen(colourSelectionRectangle, 1);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            graphics.DrawRectangle(pen, Rectangle.Round(rcObject));

            // Half-size of each anchor, giving 4 x 4 px squares centred on the inflated corners.
            const int size = 2;

            // Draw corner anchors
            DrawAnchor(graphics, colourSelectionRectangle, size, new PointF(rcObject.Left, rcObject.Top));
            DrawAnchor(graphics, colourSelectionRectangle, size, new PointF(rcObject.Left, rcObject.Bottom));
            DrawAnchor(graphics, colourSelectionRectangle, size, new PointF(rcObject.Right, rcObject.Top));
            DrawAnchor(graphics, colourSelectionRectangle, size, new PointF(rcObject.Right, rcObject.Bottom));

            pen.Dispose();
            graphics.EndContainer(container);
        }

        private void DrawAnchor(Graphics g, Color colour, float size, PointF location)
        {
            SolidBrush brushAnchor = new SolidBrush(colour);
            // Square centred on location with sides of 2 * size.
            RectangleF rcfAnchor = new RectangleF(location.X - size, location.Y - size, size * 2, size * 2);
            g.FillRectangle(brushAnchor, rcfAnchor);
            brushAnchor.Dispose();
        }
    }
}
