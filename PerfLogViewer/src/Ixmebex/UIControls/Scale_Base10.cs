/*
 * Draws a linear base-10 ruler inside a Windows Forms user control and lets the user pan, zoom and
 * move a guide marker along it with the mouse. A marker generator object holds the scale state:
 * start units, span units, span pixels and the computed marker list. This control lays out the
 * scale rectangle, converts between client pixels, scale pixels and units, and paints the ticks,
 * tick labels, an overall label and the guide triangle. Mouse-down records a drag anchor,
 * mouse-move recomputes start, span or guide position from that anchor and repaints, and mouse-up
 * clears every drag mode. Resizing and changes to margins or marker side go through SetScaleSize,
 * which pushes the new pixel length into the generator. User changes to the scale or guide are
 * reported to the host through ScaleChangedEvent.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    //========================================
    public class Scale_Base10 : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Start, span, pixel length and the marker list live in this generator. Most scale
        /// properties below simply forward to it, and OnPaint draws whatever marker list it
        /// currently holds.
        /// </summary>
        private MarkerGenerator_Base10 m_MarkerGenerator = new MarkerGenerator_Base10();

        /// <summary>
        /// The end margin is subtracted from the client length together with the start margin. For
        /// example, a width of 531 with margins of 10 and 20 leaves a 501 pixel scale.
        /// </summary>
        private int m_ScaleEndMarginPixels = 20;
        /// <summary>
        /// The start margin is the client offset of scale pixel 0; GetScaleStartPixels returns it
        /// unchanged, and the line and tick positions are shifted by it.
        /// </summary>
        private int m_ScaleStartMarginPixels = 10;

        /// <summary>
        /// Tick lengths by marker style. The major length also sets how far labels sit from the
        /// scale line and feeds both the painted and the hit-test rectangle sizes.
        /// </summary>
        private int m_MarkerLengthMinor = 4;
        private int m_MarkerLengthSemiMajor = 10;
        private int m_MarkerLengthMajor = 16;

        private Color m_ScaleTextColor = Color.SteelBlue;
        private Color m_ScaleLinesColor = Color.SteelBlue;

        /// <summary>
        /// Filled in by SetScaleSize and returned by GetScaleRectanglePixels. OnPaint draws the
        /// main scale line along one of its edges. Mouse hit-testing uses the separate,
        /// label-measured rectangle from GetScaleRectangle instead.
        /// </summary>
        private Rectangle m_ScaleRectangle = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// When true, the scale line runs along the top edge (horizontal) or left edge (vertical)
        /// and ticks grow down or right. When false, the line runs along the bottom or right edge
        /// and ticks grow up or left.
        /// </summary>
        private bool m_bInvertMarkers = false;
        /// <summary>
        /// Chooses which unit stays fixed on screen during a right-button zoom drag. It is read
        /// when the button goes down, so a change takes effect only on the next drag.
        /// </summary>
        private ZoomReferencePoint m_ZoomReferencePoint = ZoomReferencePoint.StartPoint;
        private System.ComponentModel.IContainer components = null;

        //------------------------------------
        // Guide
        //------------------------------------
        private bool m_ReverseScale = false;
        /// <summary>
        /// Orientation decides whether client X or client Y is the scale axis in every conversion
        /// and mouse handler.
        /// </summary>
        private Orientation m_ScaleOrientation = Orientation.Horizontal;
        /// <summary>
        /// Drag modes. A mouse-down sets at most one of these, OnMouseMove tests zooming first,
        /// then panning, then the guide, and OnMouseUp clears all three.
        /// </summary>
        private bool m_bZooming = false;
        private bool m_bPanning = false;
        private bool m_bDraggingGuide = false;

        /// <summary>
        /// Drag anchors captured on mouse-down: the unit and scale pixel under the cursor, and the
        /// fixed zoom reference unit and pixel chosen by ZoomReference.
        /// </summary>
        private double m_HitUnitAtBeginningOfDrag = 0.0;
        private double m_HitPixelAtBeginningOfDrag = 0.0;
        private double m_ZoomReferenceUnitAtBeginningOfDrag = 0.0;
        private double m_ZoomReferencePixelAtBeginningOfDrag = 0.0;

        /// <summary>
        /// Guide position in scale units. Mouse handling clamps it to the range StartUnits to
        /// StartUnits + SpanUnits, while the GuideUnits property stores any value as given.
        /// </summary>
        private double m_GuideUnits = 0.0;
        private bool m_GuideVisible = false;
        /// <summary>
        /// The extension is a thick line from the guide triangle to the far client edge, plus a
        /// small hint text. It is drawn only while both flags are set.
        /// </summary>
        private bool m_GuideExtensionVisible = false;
        private int m_GuideExtensionLineThickness = 5;
        /// <summary>
        /// Subtracted from the cursor position while the guide is dragged; mouse-down and mouse-up
        /// both reset it to zero.
        /// </summary>
        private int m_GuideHitOffset = 0;
        /// <summary>
        /// Scale factor applied to the fixed guide templates; the GuideSize setter rebuilds the
        /// working polygons from it.
        /// </summary>
        private double m_GuideSize = 1.0;
        private Color m_GuideColor = Color.Orange;

        /// <summary>
        /// Fixed, unscaled guide triangles with the tip at the origin. They are never written, so
        /// repeated GuideSize changes always scale from the same source and rounding does not build
        /// up.
        /// </summary>
        readonly private Point[] m_FixedGuidePointingUp = { new Point(-128, -256), new Point(128, -256), new Point(0, 0) };   // Half Width of 128 pixels, 256 pixels from tip to level of point, 256 pixels from point to top
        readonly private Point[] m_FixedGuidePointingDown = { new Point(-128, 256), new Point(128, 256), new Point(0, 0) };
        readonly private Point[] m_FixedGuidePointingRight = { new Point(-256, -128), new Point(-256, 128), new Point(0, 0) };
        readonly private Point[] m_FixedGuidePointingLeft = { new Point(256, -128), new Point(256, 128), new Point(0, 0) };

        /// <summary>
        /// Working copies holding the scaled triangles, still relative to the tip.
        /// GetGuidePolygonPoints clones them before shifting to screen positions, so they remain
        /// tip-relative.
        /// </summary>
        private Point[] m_GuidePointingUp = { new Point(0, 0), new Point(0, 0), new Point(0, 0) };
        private Point[] m_GuidePointingDown = { new Point(0, 0), new Point(0, 0), new Point(0, 0) };
        private Point[] m_GuidePointingRight = { new Point(0, 0), new Point(0, 0), new Point(0, 0) };
        private Point[] m_GuidePointingLeft = { new Point(0, 0), new Point(0, 0), new Point(0, 0) };

        //------------------------------------
        // Events
        //------------------------------------
        public event ScaleChangedDelegate ScaleChangedEvent;

        //========================================
        public Scale_Base10()
        {
            // Sets a black background, a 531 by 61 default size and no automatic scaling.
            InitializeComponent();

            // Double buffering matters because nearly every setter, and every mouse move during a
            // drag, calls Refresh, which repaints the control at once.
            DoubleBuffered = true;

            //------------------------------------
            AllowUserInteraction = true;
            // AllowUserInteraction gates all mouse handling, including the guide.
            // AllowScaleUserInteraction further gates panning, zooming and the resize cursors over
            // the scale band.
            AllowScaleUserInteraction = true;
            // The GuideSize assignment that follows runs its setter, which fills the scaled
            // polygons. At 0.125 the triangle is 32 pixels wide (half width 128 × 0.125 = 16) and
            // 32 pixels deep (256 × 0.125).
            Visited = false;

            //------------------------------------
            GuideSize = 0.125;
        }

        public Rectangle GetScaleRectanglePixels()
        {
            // Rectangle is a struct, so callers receive a copy and cannot move the painted scale
            // through it.
            return m_ScaleRectangle;
        }
        public void CalculateScale()
        { 
            // Recomputes the markers from the generator's current start, span and pixel length,
            // then repaints synchronously.
            if (m_MarkerGenerator != null)
            {
                m_MarkerGenerator.CalculateScale();

                Refresh();
            }
        }
        //========================================
        //========================================
        public void AutoAdjustMinMarkerGap()
        {
            // Re-derives the label-based minimum marker gap for the visible range StartUnits to
            // StartUnits + SpanUnits. It does not recalculate markers or repaint, so callers
            // follow it with CalculateScale.
            AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + SpanUnits);
        }

        public int GetGuideClientPixelPosition()
        {
            // Converts through two steps, units to scale pixel and then to client pixel. Before
            // the generator is initialized the unit step yields pixel 0, so the result is the
            // start margin, or the far end of the scale when reversed.
            return ScaleUnitToClientPixel(m_GuideUnits);
        }

        //========================================
        #region Properties

        // =========================
        public double StartUnits
        {
            get { return m_MarkerGenerator.StartUnits; }
            set
            {
                // An equal value skips all work. The marker gap is adjusted before the start is
                // stored, so label widths are measured for the new range rather than the old one.
                if (m_MarkerGenerator.StartUnits != value)
                {
                    // Uses value rather than StartUnits because the generator still holds the old
                    // start at this point.
                    AdjustMinMarkerGapPixelsBasedOnLabelSpacing(value, value + SpanUnits);

                    m_MarkerGenerator.StartUnits = value;
                    Refresh();
                }
            }
        }

        // =========================
        public double SpanUnits
        {
            get { return m_MarkerGenerator.SpanUnits; }
            set
            {
                // Spans below MinSpanUnits throw. A NaN span also fails this comparison and
                // throws, because any comparison with NaN is false.
                if( value >= MinSpanUnits)
                {
                    // Same order as in StartUnits: the gap is measured for the range StartUnits to
                    // StartUnits + value before the generator's span changes.
                    AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + value);

                    m_MarkerGenerator.SpanUnits = value;
                    Refresh();
                }
                else
                {
                    throw new System.Exception("SpanUnits < " + MinSpanUnits.ToString());
                }
            }
        }

        public bool GuideVisible
        {
            get { return m_GuideVisible; }
            set
            {
                // Only toggles drawing. GuideUnits is kept while the guide is hidden, and
                // mouse-down falls through to guide dragging only while this is true.
                m_GuideVisible = value;
                Refresh();
            }
        }

        public bool GuideExtensionVisible
        {
            get { return m_GuideExtensionVisible; }
            set
            {
                m_GuideExtensionVisible = value;
                Refresh();
            }
        }

        public int GuideExtensionLineThickness
        {
            get { return m_GuideExtensionLineThickness; }
            set
            {
                // Used as the pen width for the extension line and as the vertical offset of the
                // hint text below the line's far end.
                m_GuideExtensionLineThickness = value;
                Refresh();
            }
        }

        public double GuideUnits
        {
            get { return m_GuideUnits; }
            set
            {
                // Setting the guide from code neither clamps it to the visible range nor raises
                // ScaleChangedEvent; only the mouse paths do both.
                m_GuideUnits = value;
                Refresh();
            }
        }

        public double GuideSize
        {
            get { return m_GuideSize; }
            set
            {
                // The loop runs over the Up template's length; all four templates hold three
                // points, so one index covers every polygon.
                m_GuideSize = value;
                for( int nPtIndex = 0; nPtIndex < m_FixedGuidePointingUp.Length; nPtIndex++ )
                {
                    // Each coordinate is scaled and rounded with Math.Round's default
                    // round-half-to-even. For example, at 0.125 the point (-128, -256) becomes
                    // (-16, -32).
                    m_GuidePointingUp[nPtIndex].X = (int)Math.Round(m_FixedGuidePointingUp[nPtIndex].X * m_GuideSize);
                    m_GuidePointingUp[nPtIndex].Y = (int)Math.Round(m_FixedGuidePointingUp[nPtIndex].Y * m_GuideSize);

                    m_GuidePointingDown[nPtIndex].X = (int)Math.Round(m_FixedGuidePointingDown[nPtIndex].X * m_GuideSize);
                    m_GuidePointingDown[nPtIndex].Y = (int)Math.Round(m_FixedGuidePointingDown[nPtIndex].Y * m_GuideSize);

                    m_GuidePointingRight[nPtIndex].X = (int)Math.Round(m_FixedGuidePointingRight[nPtIndex].X * m_GuideSize);
                    m_GuidePointingRight[nPtIndex].Y = (int)Math.Round(m_FixedGuidePointingRight[nPtIndex].Y * m_GuideSize);

                    m_GuidePointingLeft[nPtIndex].X = (int)Math.Round(m_FixedGuidePointingLeft[nPtIndex].X * m_GuideSize);
                    m_GuidePointingLeft[nPtIndex].Y = (int)Math.Round(m_FixedGuidePointingLeft[nPtIndex].Y * m_GuideSize);
                }

                // The new shape is used on the next paint and in the hover bounding box.
                Refresh();
            }
        }
        public Color GuideColor
        {
            get { return m_GuideColor; }
            set
            {
                m_GuideColor = value;
                Refresh();
            }
        }

        // =========================
        public double MinSpanUnits
        {
            get
            {
                // Read by the SpanUnits setter and by the zoom path, which clamps the computed
                // span to it.
                return m_MinSpanUnits;
            }
            set
            {
                // Changing the minimum does not re-check the current span, so an existing span
                // below the new minimum stays until the next change.
                m_MinSpanUnits = value;

                Refresh();
            }
        }
        /// <summary>
        /// Default floor of 1e-9 units; the zoom path never lets the span go below it.
        /// </summary>
        private double m_MinSpanUnits = 0.000000001;

        // =========================
        public double MarkerGapUnits
        {
            // Read-only; the gap is whatever the generator last produced.
            get { return m_MarkerGenerator.MarkerGapUnits; }
        }
        //========================================
        // Zooming
        //========================================
        public enum ZoomReferencePoint
        {
            /// <summary>
            /// StartPoint keeps StartUnits fixed while zooming, so only the span changes.
            /// </summary>
            StartPoint,
            /// <summary>
            /// MidPoint keeps the centre unit fixed, so both start and span change.
            /// </summary>
            MidPoint,
            /// <summary>
            /// EndPoint keeps StartUnits + SpanUnits fixed, so both start and span change.
            /// </summary>
            EndPoint,
        };
        public ZoomReferencePoint ZoomReference
        {
            get { return m_ZoomReferencePoint; }
            set
            {
                // Stored only; OnMouseDown reads it when a drag begins.
                m_ZoomReferencePoint = value;
            }
        }

        public List<MarkerInfo_Base10> MarkerInfo
        {
            // Returns the generator's list, the same one OnPaint iterates for ticks and labels.
            get { return m_MarkerGenerator.MarkerInfo_Base10; }
        }

        public double MinMarkerGapPixels
        {
            get
            {
                return m_MarkerGenerator.MinMarkerGapPixels;
            }
            set
            {
                // An equal value skips the repaint.
                if (value != m_MarkerGenerator.MinMarkerGapPixels)
                {
                    // AdjustMinMarkerGapPixelsBasedOnLabelSpacing can overwrite this on the next
                    // start, span or size change whenever there are at most two minor gaps per
                    // major gap.
                    m_MarkerGenerator.MinMarkerGapPixels = value;

                    Refresh();
                }
            }
        }
        //========================================
        public double AbsoluteMinimumMarkerGapUnits
        {
            get
            {
                return m_MarkerGenerator.AbsoluteMinimumMarkerGapUnits;
            }
            set
            {
                // The new floor reaches the markers only when the generator next recalculates;
                // this setter itself only repaints.
                m_MarkerGenerator.AbsoluteMinimumMarkerGapUnits = value;

                Refresh();
            }
        }
        public double AbsoluteMinimumMarkerGapPixels
        {
            get
            {
                return m_MarkerGenerator.AbsoluteMinimumMarkerGapPixels;
            }
            set
            {
                // This value also floors the scale length in GetScaleLengthPixels, but only when
                // SetScaleSize next runs; Refresh alone does not re-lay out.
                m_MarkerGenerator.AbsoluteMinimumMarkerGapPixels = value;

                Refresh();
            }
        }

        //========================================
        public string Label
        {
            get
            {
                return m_Label;
            }
            set
            {
                // A null or empty label skips the overall label block in OnPaint entirely.
                m_Label = value;
                Refresh();
            }
        }
        private string m_Label = String.Empty;

        //========================================
        public Orientation ScaleOrientation
        {
            get
            {
                return m_ScaleOrientation;
            }
            set
            {
                // A real change re-lays out the scale rectangle and pixel length through
                // SetScaleSize, which also repaints.
                if (m_ScaleOrientation != value)
                {
                    m_ScaleOrientation = value;

                    SetScaleSize();
                }
            }
        }

        //========================================
        public Orientation ScaleTextOrientation
        {
            get
            {
                return m_ScaleTextOrientation;
            }
            set
            {
                // Changes label placement and rotation in OnPaint. The label-based gap in
                // CalculateMinMarkerGapPixelsFromLabels also switches between label width and
                // height, but only when it next runs.
                m_ScaleTextOrientation = value;

                Refresh();
            }
        }
        private Orientation m_ScaleTextOrientation = Orientation.Horizontal;

        //========================================
        public bool AllowUserInteraction { get; set; }
        public bool AllowScaleUserInteraction { get; set; }

        public bool ReverseScale
        {
            get
            {
                return m_ReverseScale;
            }
            set
            {
                // Reversal is applied inside both client and scale pixel conversions, so painting
                // and mouse mapping flip together.
                m_ReverseScale = value;

                Refresh();

                // The event fires after the repaint and fires even when the value did not change.
                FireScaleChangedEvent(ScaleChangeReason.Reversed);
            }
        }

        //========================================
        public bool InvertMarkers
        {
            get {return m_bInvertMarkers;}
            set
            {
                // The scale line moves to the opposite edge, so the rectangle is rebuilt rather
                // than just repainted.
                m_bInvertMarkers = value;
                SetScaleSize();
            }
        }

        //========================================
        public Color ScaleTextColor
        {
            get
            {
                return m_ScaleTextColor;
            }
            set
            {
                m_ScaleTextColor = value;
                Refresh();
            }
        }

        //========================================
        public Color ScaleLinesColor
        {
            get
            {
                return m_ScaleLinesColor;
            }
            set
            {
                m_ScaleLinesColor = value;
                Refresh();
            }
        }

        //========================================
        public int ScaleStartMarginPixels
        {
            get
            {
                return m_ScaleStartMarginPixels;
            }
            set
            {
                // A margin change alters the scale length, so SetScaleSize recomputes the
                // rectangle and the generator's pixel span.
                m_ScaleStartMarginPixels = value;
                SetScaleSize();
            }
        }

        //========================================
        public int ScaleEndMarginPixels
        {
            get
            {
                return m_ScaleEndMarginPixels;
            }
            set
            {
                // Same path as the start margin: length = client length − both margins.
                m_ScaleEndMarginPixels = value;
                SetScaleSize();
            }
        }

        // =========================
        public int MarkerLengthMinor
        {
            get { return m_MarkerLengthMinor; }
            set
            {
                // Only the tick drawing uses the minor length; layout does not depend on it.
                m_MarkerLengthMinor = value;
                Refresh();
            }
        }
        public int MarkerLengthSemiMajor
        {
            get { return m_MarkerLengthSemiMajor; }
            set
            {
                m_MarkerLengthSemiMajor = value;
                Refresh();
            }
        }
        public int MarkerLengthMajor
        {
            get { return m_MarkerLengthMajor; }
            set
            {
                // Changes tick length and label offset immediately. The painted rectangle height
                // used for the line position waits until SetScaleSize next runs.
                m_MarkerLengthMajor = value;
                Refresh();
            }
        }

        //========================================
        public bool Visited { get; set; }



        #endregion Properties

        //========================================
        protected override void OnPaint(PaintEventArgs e)
        {
            // The base call raises Paint for any external handlers before the scale is drawn on
            // top.
            base.OnPaint(e);

            // Nothing of the scale is drawn until the generator reports it is initialized; only
            // the background appears.
            if (m_MarkerGenerator.Initialized == true)
            {
                //------------------------------------
                // First record where the scale should be drawn
                //------------------------------------
                int nStartPoint = m_ScaleStartMarginPixels;
                // The line spans the generator's rounded pixel length after the start margin. For
                // example, SpanPixels 501 with margin 10 draws from 10 to 511.
                int nEndPoint = nStartPoint + (int)Math.Round(m_MarkerGenerator.SpanPixels);

                // Retrieve graphics from the userControl
                Graphics grfx = e.Graphics;

                // Fast, non-antialiased drawing suits one-pixel ticks; the guide block later
                // switches to antialiasing for its triangle only.
                grfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

                //------------------------------------
                // Create a Pen and Brush object with the desired colour.
                //------------------------------------
                using (Pen pen = new Pen(ScaleLinesColor, 0))
                {
                    // 0.0 width means draw a one-pixel-wide line

                    //========================================
                    // Draw the nain scale line
                    //========================================
                    int nScaleLinePointDefinition = 0;

                    // The line sits on the rectangle edge from which the ticks grow away, toward
                    // the labels.
                    if (m_ScaleOrientation == Orientation.Horizontal)
                    {
                        //------------------------------------
                        if (InvertMarkers)
                        {
                            // Inverted horizontal scales put the line at Top, which SetScaleSize
                            // sets to 0.
                            nScaleLinePointDefinition = m_ScaleRectangle.Top;
                        }
                        else
                        {
                            // Normally Y = ClientSize.Height − Height − 1, so Bottom =
                            // ClientSize.Height − 1, the last visible row.
                            nScaleLinePointDefinition = m_ScaleRectangle.Bottom;
                        }

                        grfx.DrawLine(pen,
                            new Point(nStartPoint, nScaleLinePointDefinition),
                            new Point(nEndPoint, nScaleLinePointDefinition));
                    }
                    else
                    {
                        //------------------------------------
                        if (InvertMarkers)
                        {
                            // Inverted vertical scales put the line at Left, which SetScaleSize
                            // sets to 0.
                            nScaleLinePointDefinition = m_ScaleRectangle.Left;
                        }
                        else
                        {
                            // Normally Right = ClientSize.Width − 1, the last visible column.
                            nScaleLinePointDefinition = m_ScaleRectangle.Right;
                        }

                        grfx.DrawLine(pen,
                            new Point(nScaleLinePointDefinition, nStartPoint),
                            new Point(nScaleLinePointDefinition, nEndPoint));
                    }
                    //========================================
                    // Draw the ticks and labels
                    //========================================
                    foreach (MarkerInfo_Base10 mi in m_MarkerGenerator.MarkerInfo_Base10)
                    {
                        //------------------------------------
                        // Get orientation transformed clientPixel
                        //------------------------------------
                        int nClientPixel = ScalePixelToClientPixel((int)Math.Round(mi.Pixels));

                        //------------------------------------
                        // Determine length of this marker
                        //------------------------------------
                        int nTickLength = 0;

                        // The tick length follows the marker style; an unlisted style leaves it 0,
                        // which draws a zero-length tick.
                        switch (mi.Style)
                        {
                            case MarkerStyle.Minor:
                                nTickLength = m_MarkerLengthMinor;
                                break;

                            case MarkerStyle.SemiMajor:
                                nTickLength = m_MarkerLengthSemiMajor;
                                break;

                            case MarkerStyle.Major:
                                nTickLength = m_MarkerLengthMajor;
                                break;
                        }

                        //------------------------------------
                        double dScaleValue = mi.Units;
                        // The label string is generated and measured for every marker, even
                        // unlabeled ones, because the text anchor below is computed before
                        // ShowLabel is checked.
                        string sScaleValue = m_MarkerGenerator.GenerateScaleMarkerString(dScaleValue);
                        SizeF fStringSize = grfx.MeasureString(sScaleValue, Font);

                        //------------------------------------
                        int nMarkerLine1Point = nScaleLinePointDefinition;
                        // Each tick starts on the scale line and grows toward the labels by its
                        // own length.
                        int nMarkerLine2Point = nMarkerLine1Point;

                        if (InvertMarkers)
                        {
                            nMarkerLine2Point += nTickLength;
                        }
                        else
                        {
                            nMarkerLine2Point -= nTickLength;
                        }

                        //------------------------------------
                        Point markerTextPosition = new Point(0, 0);

                        // Horizontal scale: the tick is vertical at the marker's client X, and the
                        // label is centred on that X.
                        if (m_ScaleOrientation == Orientation.Horizontal)
                        {
                            grfx.DrawLine(pen,
                                new Point(nClientPixel, nMarkerLine1Point),
                                new Point(nClientPixel, nMarkerLine2Point));

                            if (InvertMarkers)
                            {
                                if (m_ScaleTextOrientation == Orientation.Horizontal)
                                {
                                    // Horizontal text is centred on the tick. For example, a 30
                                    // pixel wide string at pixel 100 starts at X = 85.
                                    markerTextPosition.X = nClientPixel - (int)Math.Round(fStringSize.Width / 2);
                                    // Labels start one major-tick length away from the line, so
                                    // even the longest tick never overlaps them.
                                    markerTextPosition.Y = nMarkerLine1Point + m_MarkerLengthMajor;
                                }
                                else
                                {
                                    // Vertical text is centred using its height, because after
                                    // rotation the string's height lies along X.
                                    markerTextPosition.X = nClientPixel - (int)Math.Round(fStringSize.Height / 2);
                                    // With the 270 degree rotation, text runs upward from the
                                    // anchor. Adding the string width puts its top end at line +
                                    // major length, below the line.
                                    markerTextPosition.Y = nMarkerLine1Point + m_MarkerLengthMajor + (int)Math.Round(((double)fStringSize.Width));
                                }
                            }
                            else
                            {
                                if (m_ScaleTextOrientation == Orientation.Horizontal)
                                {
                                    markerTextPosition.X = nClientPixel - (int)Math.Round(fStringSize.Width / 2);
                                    // Horizontal text above the line: shifting up by the full
                                    // string height makes its bottom edge end at line − major
                                    // length.
                                    markerTextPosition.Y = nMarkerLine1Point - m_MarkerLengthMajor - (int)Math.Round(((double)fStringSize.Height));
                                }
                                else
                                {
                                    markerTextPosition.X = nClientPixel - (int)Math.Round(fStringSize.Height / 2);
                                    // Rotated 270 degrees, the text runs upward from line − major
                                    // length, so nothing needs subtracting for its length.
                                    markerTextPosition.Y = nMarkerLine1Point - m_MarkerLengthMajor;
                                }
                            }
                        }
                        else
                        {
                            // Vertical scale: the tick is horizontal at the marker's client Y.
                            grfx.DrawLine(pen,
                                new Point(nMarkerLine1Point, nClientPixel),
                                new Point(nMarkerLine2Point, nClientPixel));

                            if (InvertMarkers)
                            {
                                if (m_ScaleTextOrientation == Orientation.Horizontal)
                                {
                                    markerTextPosition.X = nMarkerLine1Point + m_MarkerLengthMajor;
                                    // Horizontal labels are centred on the tick vertically and
                                    // start just right of the longest tick.
                                    markerTextPosition.Y = nClientPixel - (int)Math.Round(fStringSize.Height / 2);
                                }
                                else
                                {
                                    // Rotated 90 degrees, the text's height extends leftward from
                                    // the anchor, so adding the height places its left side at
                                    // line + major length.
                                    markerTextPosition.X = nMarkerLine1Point + m_MarkerLengthMajor + (int)Math.Round(((double)fStringSize.Height));
                                    // Rotated 90 degrees, text runs downward from the anchor;
                                    // starting half a width above the tick centres it.
                                    markerTextPosition.Y = nClientPixel - (int)Math.Round(fStringSize.Width / 2);
                                }
                            }
                            else
                            {
                                if (m_ScaleTextOrientation == Orientation.Horizontal)
                                {
                                    // Left of the line, horizontal text must be shifted back by
                                    // its full width so it ends at line − major length.
                                    markerTextPosition.X = nMarkerLine1Point - m_MarkerLengthMajor - (int)Math.Round(((double)fStringSize.Width));
                                    markerTextPosition.Y = nClientPixel - (int)Math.Round(fStringSize.Height / 2);
                                }
                                else
                                {
                                    markerTextPosition.X = nMarkerLine1Point - m_MarkerLengthMajor - (int)Math.Round(((double)fStringSize.Height));
                                    // Rotated 270 degrees, text runs upward from the anchor, so
                                    // starting half a width below the tick centres it.
                                    markerTextPosition.Y = nClientPixel + (int)Math.Round(fStringSize.Width / 2);
                                }
                            }
                        }

                        //------------------------------------
                        // Now draw the numbers and unit string (if required)
                        //------------------------------------
                        if (mi.ShowLabel == true)
                        {
                            // Default text write method
                            if (m_ScaleTextOrientation == Orientation.Horizontal)
                            {
                                using (SolidBrush brush = new SolidBrush(ScaleTextColor))
                                {
                                    grfx.DrawString(sScaleValue, this.Font, brush, markerTextPosition);
                                }
                            }
                            else
                            {
                                // The container confines the rotation to this one label;
                                // EndContainer restores the previous transform before the next
                                // marker.
                                System.Drawing.Drawing2D.GraphicsContainer container = grfx.BeginContainer();
                                // The three appended transforms together rotate about
                                // markerTextPosition itself. DrawString at that same point
                                // therefore pins the text's top-left corner there and swings the
                                // text around it.
                                grfx.TranslateTransform(-markerTextPosition.X,
                                                        -markerTextPosition.Y,
                                                        System.Drawing.Drawing2D.MatrixOrder.Append);

                                {
                                    // Rotate 90 or 270 depending on alignment of the scale and if the markers are inverted
                                    float fRotateAngle = 90;

                                    // Of the four combinations only a vertical scale with inverted
                                    // markers uses 90 degrees; every other case uses 270.
                                    if (m_ScaleOrientation == Orientation.Horizontal)
                                    {
                                        if (InvertMarkers)
                                        {
                                            fRotateAngle = 270;
                                        }
                                        else
                                        {
                                            fRotateAngle = 270;
                                        }
                                    }
                                    else
                                    {
                                        if (InvertMarkers)
                                        {
                                            fRotateAngle = 90;
                                        }
                                        else
                                        {
                                            fRotateAngle = 270;
                                        }
                                    }

                                    grfx.RotateTransform(
                                        fRotateAngle,
                                        System.Drawing.Drawing2D.MatrixOrder.Append);

                                    grfx.TranslateTransform(markerTextPosition.X,
                                                            markerTextPosition.Y,
                                                            System.Drawing.Drawing2D.MatrixOrder.Append);

                                    using (SolidBrush brush = new SolidBrush(ScaleTextColor))
                                    {
                                        grfx.DrawString(sScaleValue, this.Font, brush, markerTextPosition);
                                    }
                                    //-----------------                                
                                    // Undo stuff
                                    grfx.EndContainer(container);
                                }
                            }//endif
                        } // endif draw label
                    } // endfor
                }
                //========================================
                // Draw overall label
                //========================================
                if (false == String.IsNullOrEmpty(m_Label))
                {
                    int nScaleStart = GetScaleStartPixels();
                    int nScaleLength = GetScaleLengthPixels();
                    int nScaleMidway = nScaleLength / 2;

                    // The overall label is placed relative to the whole client rectangle, on the
                    // edge opposite the scale line, and centred on the full client width or height
                    // rather than on the scale range.
                    SizeF fStringSize = grfx.MeasureString(m_Label, Font);

                    PointF ptOverallLabel;

                    if (m_ScaleOrientation == Orientation.Horizontal)
                    {
                        // Draw horizontally along side of scale line
                        if (InvertMarkers)
                        {
                            // Inverted horizontal scales have the line on top, so the label sits 2
                            // pixels above the bottom edge.
                            ptOverallLabel = new PointF(
                            (ClientRectangle.Width - fStringSize.Width) / 2,
                            ClientRectangle.Bottom - fStringSize.Height - 2);
                        }
                        else
                        {
                            // The normal horizontal label sits 2 pixels below the top edge, above
                            // the tick labels.
                            ptOverallLabel = new PointF(
                            (ClientRectangle.Width - fStringSize.Width) / 2,
                            ClientRectangle.Top + 2);
                        }

                        using (SolidBrush brush = new SolidBrush(ScaleTextColor))
                        {
                            grfx.DrawString(
                                m_Label,     // Text
                                this.Font,
                                brush,
                                ptOverallLabel);
                        }
                    }
                    else
                    {
                        // Draw vertically along side of scale line
                        if (InvertMarkers)
                        {
                            // Rotated 90 degrees about this point, the text runs downward starting
                            // at (Height − width) / 2, so it is centred vertically.
                            ptOverallLabel = new PointF(
                                ClientRectangle.Right - fStringSize.Height - 2,
                                (ClientRectangle.Height - fStringSize.Width) / 2);

                            // Same rotate-about-anchor sequence as the tick labels, kept in its
                            // own container.
                            System.Drawing.Drawing2D.GraphicsContainer container = grfx.BeginContainer();
                            grfx.TranslateTransform(-ptOverallLabel.X,
                                                    -ptOverallLabel.Y,
                                                    System.Drawing.Drawing2D.MatrixOrder.Append);

                            {
                                grfx.RotateTransform(90, 
                                    System.Drawing.Drawing2D.MatrixOrder.Append);

                                grfx.TranslateTransform(ptOverallLabel.X,
                                                        ptOverallLabel.Y,
                                                        System.Drawing.Drawing2D.MatrixOrder.Append);

                                using (SolidBrush brush = new SolidBrush(ScaleTextColor))
                                {
                                    grfx.DrawString(
                                        m_Label,     // Text
                                        this.Font,
                                        brush,
                                        ptOverallLabel);
                                }
                                //-----------------                                
                                // Undo stuff
                                grfx.EndContainer(container);
                            }
                        }
                        else
                        {
                            // Rotated 270 degrees, the text runs upward from this point. Adding
                            // the width to (Height − width) / 2 makes the text span the vertical
                            // centre, and its height extends rightward from Left + 2.
                            ptOverallLabel = new PointF(
                            ClientRectangle.Left + 2,
                            (ClientRectangle.Height - fStringSize.Width) / 2 + fStringSize.Width);

                            System.Drawing.Drawing2D.GraphicsContainer container = grfx.BeginContainer();
                            grfx.TranslateTransform(-ptOverallLabel.X,
                                                    -ptOverallLabel.Y,
                                                    System.Drawing.Drawing2D.MatrixOrder.Append);

                            {
                                grfx.RotateTransform(270, 
                                    System.Drawing.Drawing2D.MatrixOrder.Append);

                                grfx.TranslateTransform(ptOverallLabel.X,
                                                        ptOverallLabel.Y,
                                                        System.Drawing.Drawing2D.MatrixOrder.Append);

                                using (SolidBrush brush = new SolidBrush(ScaleTextColor))
                                {
                                    grfx.DrawString(
                                        m_Label,     // Text
                                        this.Font,
                                        brush,
                                        ptOverallLabel);
                                }
                                //-----------------                                
                                // Undo stuff
                                grfx.EndContainer(container);
                            }
                        }
                     }
                }
                //========================================
                // Draw guide overlay
                //========================================
                if( GuideVisible )
                {
                    // The container restores the smoothing mode and any other state changed for
                    // the guide.
                    System.Drawing.Drawing2D.GraphicsContainer container = grfx.BeginContainer();

                    Point linePt1;
                    Point linePt2;
                    // The triangle and extension line end points are computed from the current
                    // GuideUnits on every paint.
                    Point[] guidePoints = GetGuidePolygonPoints(out linePt1, out linePt2);

                    if( GuideExtensionVisible )
                    {
                        // The thick extension line is drawn without antialiasing and before the
                        // triangle, so the triangle paints over its near end.
                        grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                        using (Pen pen = new Pen(GuideColor, m_GuideExtensionLineThickness))
                        {
                            grfx.DrawLine(pen, linePt1, linePt2);
                        }

                        using (Font font = new Font("Arial", 7))
                        {
                            using (SolidBrush brush = new SolidBrush(GuideColor))
                            {
                                // The hint text starts at linePt2, the client-edge end of the
                                // line, shifted down by the line thickness.
                                grfx.DrawString("Click & Drag", font, brush, new PointF(linePt2.X, linePt2.Y + m_GuideExtensionLineThickness));
                            }
                        }
                    }

                    using (SolidBrush brush = new SolidBrush(GuideColor))
                    {
                        // Antialiasing is turned on only for the filled triangle so its slanted
                        // edges look smooth.
                        grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        grfx.FillPolygon(brush, guidePoints);
                    }

                    grfx.EndContainer(container);
                }
            }
        }

        //========================================
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The first layout happens at load, when the client size and font are available.
            SetScaleSize();
        }

        //========================================
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The order matters. Layout updates the pixel span, the label gap is re-measured,
            // markers are recalculated, and only then does the host hear about the new mapping.
            SetScaleSize();
            AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + SpanUnits);
            CalculateScale();
            FireScaleChangedEvent(ScaleChangeReason.SizeChanged);
        }

        //========================================
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // With interaction off, mouse-down does nothing beyond the base handling.
            if (AllowUserInteraction == false)
            {
                return;
            }

            //------------------------------------
            // Handle mouse interaction
            Rectangle scaleRect = GetScaleRectangle();
            // The hit test uses GetScaleRectangle, a band spanning the full client length and
            // thick enough for ticks and measured labels, not m_ScaleRectangle.
            Point ptScreenPoint = e.Location;

            //------------------------------------
            if (scaleRect.Contains( ptScreenPoint ) == true)
            {
                // A click on the band with scale interaction disabled is ignored completely; it
                // does not fall through to guide dragging.
                if (AllowScaleUserInteraction == false)
                {
                    return;
                }

                //------------------------------------
                if (scaleRect.Contains(e.Location))
                {
                    // The resize cursor shows that the scale can be dragged along its axis.
                    if (m_ScaleOrientation == Orientation.Vertical)
                    {
                        Cursor = Cursors.SizeNS;
                    }
                    else
                    {
                        Cursor = Cursors.SizeWE;
                    }
                }

                //------------------------------------
                int nHit = 0;

                // Left button pans and right button zooms. Other buttons set no mode, so nHit
                // stays 0 and the anchors below are recorded but never used.
                if (e.Button == MouseButtons.Left)
                {
                    // Pan left / pan down
                    m_bPanning = true;
                    // Capturing the mouse keeps move and up events arriving while the cursor
                    // leaves the control mid-drag.
                    this.Capture = true;

                    if (m_ScaleOrientation == Orientation.Vertical)
                    {
                        nHit = ptScreenPoint.Y;
                    }
                    else
                    {
                        nHit = ptScreenPoint.X;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // Zoom left / zoom down
                    m_bZooming = true;
                    this.Capture = true;

                    if( m_ScaleOrientation == Orientation.Vertical )
                    {
                        nHit = ptScreenPoint.Y;
                    }
                    else
                    {
                        nHit = ptScreenPoint.X;
                    }
                }

                //------------------------------------
                m_HitUnitAtBeginningOfDrag = ClientPixelToScaleUnit(nHit);
                // The scale pixel already accounts for margin and reversal, which makes it
                // comparable with the reference pixels set below.
                m_HitPixelAtBeginningOfDrag = ClientPixelToScalePixel(nHit);

                //------------------------------------
                switch (ZoomReference)
                {
                    // Every enum value has its own case, so this default never changes the
                    // anchors.
                    default:
                        break;

                    case ZoomReferencePoint.StartPoint:
                        {
                            // For StartPoint the reference is scale pixel 0 and the current start
                            // unit.
                            m_ZoomReferenceUnitAtBeginningOfDrag = StartUnits;
                            m_ZoomReferencePixelAtBeginningOfDrag = 0.0;
                            break;
                        }
                    case ZoomReferencePoint.MidPoint:
                        {
                            // For MidPoint the reference is the centre. For example, start 0, span
                            // 100 and SpanPixels 500 give unit 50 at pixel 250.
                            m_ZoomReferenceUnitAtBeginningOfDrag = StartUnits + SpanUnits / 2;
                            m_ZoomReferencePixelAtBeginningOfDrag = m_MarkerGenerator.SpanPixels / 2.0;
                            break;
                        }
                    case ZoomReferencePoint.EndPoint:
                        {
                            m_ZoomReferenceUnitAtBeginningOfDrag = StartUnits + SpanUnits;
                            // For EndPoint the reference is the end pixel, SpanPixels, for
                            // example 500 for a 500 pixel scale.
                            m_ZoomReferencePixelAtBeginningOfDrag = m_MarkerGenerator.SpanPixels;
                            break;
                        }
                }
            }
            else if( GuideVisible )
            {
                //----------------------------------------
                double dHit = 0;
                int nHit = 0;

                // Clicking off the band jumps the guide to the unit under the cursor before
                // dragging starts.
                if (m_ScaleOrientation == Orientation.Vertical)
                {
                    nHit = ptScreenPoint.Y;
                    dHit = ClientPixelToScaleUnit(nHit);
                }
                else
                {
                    nHit = ptScreenPoint.X;
                    dHit = ClientPixelToScaleUnit(nHit);
                }

                //----------------------------------------
                m_GuideHitOffset = 0;

                //----------------------------------------
                double dMaxUnit = StartUnits + SpanUnits;

                // Clamping keeps the guide on the visible range. For example, start 10 and span 5
                // with a hit at 17 puts the guide at 15.
                if (dHit < StartUnits)
                {
                    dHit = StartUnits;
                }
                else if (dHit > dMaxUnit)
                {
                    dHit = dMaxUnit;
                }

                //----------------------------------------
                m_GuideUnits = dHit;

                //----------------------------------------
                m_bDraggingGuide = true;
                // The mouse is captured so the guide drag continues outside the control until the
                // button is released.
                Capture = true;

                //----------------------------------------
                Refresh();

                //----------------------------------------
                FireScaleChangedEvent(ScaleChangeReason.GuideMoved);
            }
        }

        //========================================
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Interaction can be turned off mid-drag; later moves are then ignored, though the
            // mode flags stay set until mouse-up.
            if (AllowUserInteraction == false)
            {
                return;
            }

            //------------------------------------
            // Handle mouse interaction
            Rectangle scaleRect = GetScaleRectangle();
            // The whole client area is considered, since a captured drag can report positions
            // outside the scale band.
            Point ptScreenPoint = e.Location;

            // Zooming rescales the span so the unit grabbed at mouse-down follows the cursor while
            // the reference unit stays put on screen.
            if (m_bZooming == true)
            {
                if (AllowScaleUserInteraction == false)
                {
                    return;
                }

                //------------------------------------
                ScaleChangeReason eScaleChangeReason = ScaleChangeReason.Unknown;

                //------------------------------------
                // How many pixels to we need to zoom?
                //------------------------------------
                double dZoomLocationPixels = 0.0;

                if(m_ScaleOrientation == Orientation.Vertical)
                {
                    // The cursor is converted the same way as the anchor, so margin and reversal
                    // cancel out of the distance below.
                    dZoomLocationPixels = ClientPixelToScalePixel(ptScreenPoint.Y);
                }
                else
                {
                    dZoomLocationPixels = ClientPixelToScalePixel(ptScreenPoint.X);
                }

                // The zoom point is kept at least half a minimum marker gap from the reference
                // pixel, on the same side as the original hit. With a positive gap the pixel
                // distance below therefore never reaches zero or changes sign.
                double dMinMarkerGapPixelsDividedBy2 = m_MarkerGenerator.MinMarkerGapPixels / 2.0;

                // The anchor's side of the reference decides the direction of the clamp.
                if (m_HitPixelAtBeginningOfDrag >= m_ZoomReferencePixelAtBeginningOfDrag)
                {
                    if (dZoomLocationPixels < (m_ZoomReferencePixelAtBeginningOfDrag + dMinMarkerGapPixelsDividedBy2))
                    {
                        dZoomLocationPixels = m_ZoomReferencePixelAtBeginningOfDrag + dMinMarkerGapPixelsDividedBy2;
                    }
                }
                else
                {
                    if (dZoomLocationPixels > (m_ZoomReferencePixelAtBeginningOfDrag - dMinMarkerGapPixelsDividedBy2))
                    {
                        dZoomLocationPixels = m_ZoomReferencePixelAtBeginningOfDrag - dMinMarkerGapPixelsDividedBy2;
                    }
                }

                // Signed pixel distance from the fixed reference to where the grabbed unit should
                // now appear.
                double dNumberOfPixelsToZoom = dZoomLocationPixels - m_ZoomReferencePixelAtBeginningOfDrag;

                //------------------------------------
                // Assuming that the ZoomReference (the method by which the start and end points are kept
                // the same) remains at the same location on the screen, and the new screenLocation is dZoomLocationDrag
                // then we need to find the new span
                //------------------------------------
                double dNewSpanUnits = (m_HitUnitAtBeginningOfDrag - m_ZoomReferenceUnitAtBeginningOfDrag) * m_MarkerGenerator.SpanPixels / dNumberOfPixelsToZoom;

                // The new span comes from (hit unit − reference unit) × SpanPixels / pixel
                // distance, then is floored to MinSpanUnits. For example, with StartPoint, span
                // 100 on 500 pixels and a hit at pixel 250 (unit 50), dragging to pixel 125 gives
                // 50 × 500 / 125 = 200.
                if (dNewSpanUnits < MinSpanUnits)
                {
                    dNewSpanUnits = MinSpanUnits;
                }

                //------------------------------------
                m_MarkerGenerator.SetSpanUnitsWithoutRecalculatingScale(dNewSpanUnits);

                //------------------------------------
                double dStartUnits = Double.NaN;

                // The new start is derived from the fixed reference unit and the new span now held
                // by the generator. For example, MidPoint reference 50 with span 200 gives start
                // −50.
                switch (ZoomReference)
                {
                    default:
                    // StartPoint keeps the start equal to the reference unit, so only the span is
                    // reported as changed.
                    case ZoomReferencePoint.StartPoint:
                        eScaleChangeReason = ScaleChangeReason.SpanChanged;
                        dStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag;
                        break;

                    case ZoomReferencePoint.MidPoint:
                        eScaleChangeReason = ScaleChangeReason.StartAndSpanChanged;
                        dStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag - SpanUnits / 2.0;
                        break;

                    case ZoomReferencePoint.EndPoint:
                        eScaleChangeReason = ScaleChangeReason.StartAndSpanChanged;
                        dStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag - SpanUnits;
                        break;
                }

                //------------------------------------
                m_MarkerGenerator.SetStartUnitsWithoutRecalculatingScale(dStartUnits);

                //------------------------------------
                // Do this so the user doesn't get funky increments:
                AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + SpanUnits);

                //------------------------------------
                // Recalculate the markerinfo and refresh
                m_MarkerGenerator.CalculateScale();

                // The repaint follows the explicit recalculation, so the new markers are drawn in
                // the same mouse move.
                Refresh();

                // The reason tells the host whether only the span changed or the start moved as
                // well.
                FireScaleChangedEvent(eScaleChangeReason);
            }
            else if( m_bPanning == true )
            {
                if (AllowScaleUserInteraction == false)
                {
                    return;
                }

                // Panning keeps the unit grabbed at mouse-down under the cursor.
                int nHit = 0;

                if (m_ScaleOrientation == Orientation.Vertical)
                {
                    nHit = ptScreenPoint.Y;
                }
                else
                {
                    nHit = ptScreenPoint.X;
                }

                // The start shifts by the difference between the grabbed unit and the unit now
                // under the cursor. For example, if unit 40 was grabbed and the cursor now maps to
                // 35, the start grows by 5. The property setter re-measures the gap and repaints.
                StartUnits = StartUnits + m_HitUnitAtBeginningOfDrag - ClientPixelToScaleUnit(nHit);
                Refresh();

                // Panning keeps the span, so only the start is reported as changed.
                FireScaleChangedEvent(ScaleChangeReason.StartChanged);
            }
            else if( m_bDraggingGuide == true )
            {
                //-------------------------------------
                double dDragUnit = 0;
                int nDrag = 0;

                if (m_ScaleOrientation == Orientation.Vertical)
                {
                    // Guide dragging uses the same client-to-unit mapping as the first click,
                    // minus the stored hit offset.
                    nDrag = ptScreenPoint.Y - m_GuideHitOffset;
                    dDragUnit = ClientPixelToScaleUnit(nDrag);
                }
                else
                {
                    nDrag = ptScreenPoint.X - m_GuideHitOffset;
                    dDragUnit = ClientPixelToScaleUnit(nDrag);
                }

                 //----------------------------------------
                double dMaxUnit = StartUnits + SpanUnits;

                // The same clamp as on mouse-down keeps the dragged guide within the visible
                // range.
                if (dDragUnit < StartUnits)
                {
                    dDragUnit = StartUnits;
                }
                else if (dDragUnit > dMaxUnit)
                {
                    dDragUnit = dMaxUnit;
                }

                //----------------------------------------
                m_GuideUnits = dDragUnit;
                Refresh();
                // The host is notified on every move while the guide is dragged.
                FireScaleChangedEvent(ScaleChangeReason.GuideMoved);
            }
            else
            {
                // With no drag active, moving the mouse only updates the cursor.
                if( scaleRect.Contains( e.Location) == true )
                {
                    if (AllowScaleUserInteraction == false)
                    {
                        Cursor = Cursors.Arrow;
                    }
                    else
                    {
                        if (m_ScaleOrientation == Orientation.Vertical)
                        {
                            Cursor = Cursors.SizeNS;
                        }
                        else
                        {
                            Cursor = Cursors.SizeWE;
                        }
                    }
                }
                else if( GuideVisible )
                {
                    // While the guide is visible, every branch here sets the hand cursor anywhere
                    // off the scale band.
                    if (GetGuideBoundingBox().Contains(e.Location))
                    {
                        if (m_ScaleOrientation == Orientation.Vertical)
                        {
                            Cursor = Cursors.Hand;
                        }
                        else
                        {
                            Cursor = Cursors.Hand;
                        }
                    }
                    else
                    {
                        Cursor = Cursors.Hand;
                    }
                }
                else
                {
                    // Off the band with no guide shown, the plain arrow is restored.
                    Cursor = Cursors.Arrow;
                }
            }
        }

        //========================================
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Any button release ends every mode and releases capture, whichever button started
            // the drag.
            Capture = false;
            m_bPanning = false;
            m_bZooming = false;
            m_bDraggingGuide = false;
            m_GuideHitOffset = 0;
        }

        //========================================
        private void FireScaleChangedEvent(ScaleChangeReason reason)
        {
            try
            {
                // Any exception while building the arguments or inside a handler is caught and
                // written to the trace output here, so it never reaches the mouse or resize code
                // that raised the event.
                if (ScaleChangedEvent != null)
                {
                    ScaleChangedEventArgs args = new ScaleChangedEventArgs(reason);
                    // The arguments carry the guide in units and in client pixels, so the host can
                    // align its own drawing without converting.
                    args.GuideValueUnits = m_GuideUnits;
                    args.GuideClientPixelPosition = GetGuideClientPixelPosition();
                    ScaleChangedEvent.Invoke(this, args);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("ScaleChangedEvent handler failed ({0}): {1}", reason, ex);
            }
        }

        //========================================
        private void SetScaleSize()
        {
            // The same length feeds both the rectangle and the generator's pixel span, which keeps
            // painting and unit mapping in step.
            int nScaleLength = 0;

            if( m_ScaleOrientation == Orientation.Horizontal )
            {
                // Horizontal: the rectangle starts at the start margin and spans the scale length.
                nScaleLength = GetScaleLengthPixels();
                m_ScaleRectangle.X = GetScaleStartPixels();
                m_ScaleRectangle.Width = nScaleLength;

                if (InvertMarkers)
                {
                    // Height fits one line pixel, the longest tick and one text line. For example,
                    // a major length of 16 with a font height of 13 gives 30.
                    m_ScaleRectangle.Height = 1 + m_MarkerLengthMajor + Font.Height;
                    m_ScaleRectangle.Y = 0;
                }
                else
                {
                    m_ScaleRectangle.Height = 1 + m_MarkerLengthMajor + Font.Height;
                    // Bottom-aligned with a one-pixel gap: at a client height of 61 and a height
                    // of 30, Y = 30.
                    m_ScaleRectangle.Y = this.ClientSize.Height - m_ScaleRectangle.Height - 1;
                }
            }
            else
            {
                nScaleLength = GetScaleLengthPixels();
                m_ScaleRectangle.Y = GetScaleStartPixels();
                m_ScaleRectangle.Height = nScaleLength;

                if (InvertMarkers)
                {
                    // Vertical scales reserve four font heights across, as room for horizontal
                    // label text beside the ticks.
                    m_ScaleRectangle.Width = 1 + m_MarkerLengthMajor + Font.Height * 4;
                    m_ScaleRectangle.X = 0;
                }
                else
                {
                    m_ScaleRectangle.Width = 1 + m_MarkerLengthMajor + Font.Height * 4;
                    m_ScaleRectangle.X = this.ClientSize.Width - m_ScaleRectangle.Width - 1;
                }
            }

            // The generator maps units to pixels over this length.
            m_MarkerGenerator.SpanPixels = nScaleLength;

            Refresh();
        }

        //========================================
        private int GetScaleStartPixels()
        {
            return m_ScaleStartMarginPixels;
        }

        //========================================
        private int GetScaleLengthPixels()
        {
            int nLength = 0;

            if( m_ScaleOrientation == Orientation.Horizontal )
            {
                // Length = client length − start margin − end margin; for example, 531 − 10 − 20 =
                // 501.
                nLength = this.ClientSize.Width - m_ScaleStartMarginPixels - m_ScaleEndMarginPixels;
            }
            else
            {
                nLength = this.ClientSize.Height - m_ScaleStartMarginPixels - m_ScaleEndMarginPixels;
            }

            // Tiny or negative lengths are raised to the absolute minimum gap, so a control
            // narrower than its margins still gets a positive scale length.
            if (nLength < AbsoluteMinimumMarkerGapPixels)
            {
                nLength = (int)AbsoluteMinimumMarkerGapPixels;
            }

            return nLength;
        }

        //========================================
        // Convert the index of a marker object along the scale
        // control (nScale) to the location where it would fall
        // to the clientRectangle origin at far left.
        // If the scale it reversed, adjust for this.
        // If the control orientation is vertical translate the pixel
        // axis. (vertical is measured along the client Y axis.)
        //========================================
        private int ScalePixelToClientPixel(int scalePixel)
        {
            // Adjust from scalePoint to clientPoint
            if (ReverseScale)
            {
                // Reversal maps scale pixel 0 to the far end. For example, with length 501 and
                // margin 10, scale pixel 0 maps to client 511 and pixel 501 maps to client 10.
                scalePixel = GetScaleLengthPixels() - scalePixel;
            }

            // The start margin is added after any reversal, so both directions share the same
            // client offset.
            return (scalePixel + GetScaleStartPixels());
        }

        //========================================
        private int ClientPixelToScalePixel(int clientPixel)
        {
            // The exact inverse of ScalePixelToClientPixel. With the same numbers reversed, client
            // 511 gives 501, which flips back to scale pixel 0.
            int nScalePixel = clientPixel - GetScaleStartPixels();

            if (ReverseScale)
            {
                nScalePixel = GetScaleLengthPixels() - nScalePixel;
            }

            return nScalePixel;
        }

        //========================================
        // Convert the index of a marker object along the scale
        // control (left or bottom is zero) to the
        // minimum value of the scale at that location.
        //========================================
        private double ScalePixelToScaleUnit(int scaleNearPoint)
        {
            double dUnit = 0.0;

            // If the scale has not been initialized, prevent long scale
            // here causing zero minimum to be wrong.

            if (m_MarkerGenerator.Initialized == true)
            {
                // Before initialization this returns 0 rather than StartUnits.
                dUnit = StartUnits + m_MarkerGenerator.PixelsToUnits(scaleNearPoint);
            }

            return dUnit;
        }

        //========================================
        // Convert the near (left origin) marker index of the scale
        // control to a scale at index value
        //========================================
        private int ScaleUnitToScalePixel(double scaleUnit)
        {
            int nIndex = 0;

            // If the scale has not been initialized, prevent long scale
            // here causing zero minimum to be wrong.
            if (m_MarkerGenerator.Initialized == true)
            {
                // The pixel offset from StartUnits is rounded to the nearest whole pixel; before
                // initialization every unit maps to pixel 0.
                nIndex = (int)Math.Round( m_MarkerGenerator.UnitsToPixels(scaleUnit - StartUnits));
            }

            return nIndex;
        }
        //========================================
        //========================================
        private double ClientPixelToScaleUnit(int clientPixel)
        {
            // Client to unit goes through scale pixels, so margin and reversal are handled in one
            // place.
            int nPixel = ClientPixelToScalePixel(clientPixel);

            return ScalePixelToScaleUnit(nPixel);
        }

        //========================================
        private int ScaleUnitToClientPixel(double scaleUnit)
        {
            // The mirror of ClientPixelToScaleUnit, used for the guide position.
            int nPixel = ScaleUnitToScalePixel(scaleUnit);

            return ScalePixelToClientPixel(nPixel);
        }

        //========================================
        private void AdjustMinMarkerGapPixelsBasedOnLabelSpacing( double dStartUnits, double dEndUnits )
        {
            // NaN or a non-positive count of minor gaps per major gap leaves the gap untouched,
            // which also keeps the division in CalculateMinMarkerGapPixelsFromLabels away from
            // zero.
            if( double.IsNaN(m_MarkerGenerator.NumberOfMinorGapsPerMajorGap) ||
                m_MarkerGenerator.NumberOfMinorGapsPerMajorGap <= 0)
            {
                return;
            }
            // The gap is reset from label size only when there are at most two minor gaps per
            // major gap; with more, the current gap is kept.
            if( m_MarkerGenerator.NumberOfMinorGapsPerMajorGap <= 2 )
            {
                //------------------------------------
                // If auto adjust has moved away from labels, put it back.
                //------------------------------------
                double dNewMinMarkerGapPixels = CalculateMinMarkerGapPixelsFromLabels(dStartUnits, dEndUnits);

                // Markers are not recomputed here; OnResize and the zoom path call CalculateScale
                // right after.
                m_MarkerGenerator.SetMinMarkerGapPixelsWithoutRecalculatingScale(dNewMinMarkerGapPixels);
            }
        }

        //========================================
        private double CalculateMinMarkerGapPixelsFromLabels(double dStartUnits, double dEndUnits)
        {
            // A NaN ratio returns the current gap, so the value is unchanged.
            if (double.IsNaN(m_MarkerGenerator.NumberOfMinorGapsPerMajorGap) )
            {
                return m_MarkerGenerator.MinMarkerGapPixels;
            }

            //------------------------------------
            // Generate min and max markers
            string sStartLabel = m_MarkerGenerator.GenerateScaleMarkerString(dStartUnits);
            // Labels at both ends of the range stand in for the widest label on the scale.
            string sEndLabel = m_MarkerGenerator.GenerateScaleMarkerString(dEndUnits);

            SizeF fStartLabelSize = new SizeF(0, 0);
            SizeF fEndLabelSize = new SizeF(0, 0);

            // A temporary Graphics is created for measuring because this runs outside OnPaint, and
            // it is disposed by the using block.
            using (Graphics graphics = this.CreateGraphics())
            {
                fStartLabelSize = graphics.MeasureString(sStartLabel, Font);
                fEndLabelSize = graphics.MeasureString(sEndLabel, Font);
            }

            // The larger of the two end labels sets the spacing.
            double dMaxLabelWidth = Math.Max(fStartLabelSize.Width, fEndLabelSize.Width);
            double dMaxLabelHeight = Math.Max(fStartLabelSize.Height, fEndLabelSize.Height);

            double dFinalMinimumMarkerGapPixels = 0;

            //------------------------------------
            // How far should the minimum major scale gap be? (in units)
            //------------------------------------
            if (m_ScaleOrientation == Orientation.Horizontal)
            {
                if (m_ScaleTextOrientation == Orientation.Horizontal)
                {
                    // The label dimension that lies along the scale axis is used, plus 5 pixels of
                    // padding. For example, a 40 pixel wide label with two minor gaps per major
                    // gives (40 + 5) / 2 = 22.5 pixels.
                    dFinalMinimumMarkerGapPixels = dMaxLabelWidth + 5;
                }
                else
                {
                    dFinalMinimumMarkerGapPixels = dMaxLabelHeight + 5;
                }
            }
            else
            {
                if (m_ScaleTextOrientation == Orientation.Horizontal)
                {
                    dFinalMinimumMarkerGapPixels = dMaxLabelHeight + 5;
                }
                else
                {
                    dFinalMinimumMarkerGapPixels = dMaxLabelWidth + 5;
                }
            }

            // The spacing is per major gap, so dividing by the minor-gap count gives the minimum
            // spacing between adjacent markers.
            return dFinalMinimumMarkerGapPixels / m_MarkerGenerator.NumberOfMinorGapsPerMajorGap;
        }

        //========================================
        private Rectangle GetScaleRectangle()
        {
            // Starting from the whole client rectangle, only the thickness and the one edge away
            // from the line are adjusted, so the band always spans the full client length, margins
            // included.
            Rectangle rc = this.ClientRectangle;

            //------------------------------
            double dStartUnits = StartUnits;
            double dEndUnits = StartUnits + SpanUnits;

            string sStartLabel = String.Empty;
            string sEndLabel = String.Empty;
            string sOverallLabel = String.Empty;

            sStartLabel = m_MarkerGenerator.GenerateScaleMarkerString( dStartUnits );
            sEndLabel = m_MarkerGenerator.GenerateScaleMarkerString( dEndUnits );

            SizeF fStartLabelSize = new SizeF(0, 0);
            SizeF fEndLabelSize = new SizeF(0, 0);

            using (Graphics graphics = this.CreateGraphics())
            {
                fStartLabelSize = graphics.MeasureString(sStartLabel, Font);
                fEndLabelSize = graphics.MeasureString(sEndLabel, Font);
            }

            // Label sizes are rounded up so the band never comes out narrower than the text.
            int nLabelWidth = (int)Math.Ceiling(Math.Max(fStartLabelSize.Width, fEndLabelSize.Width));
            int nLabelHeight = (int)Math.Ceiling(Math.Max(fStartLabelSize.Height, fEndLabelSize.Height));

            //------------------------------
            if (m_ScaleOrientation == Orientation.Vertical)
            {
                if (InvertMarkers)
                {
                    if (m_ScaleTextOrientation == Orientation.Horizontal)
                    {
                        // Inverted vertical bands stay at X = 0; the width is the major tick
                        // length, 2 pixels and the label width, for example 16 + 2 + 40 = 58.
                        rc.Width = MarkerLengthMajor + 2 + nLabelWidth;
                    }
                    else
                    {
                        rc.Width = MarkerLengthMajor + 2 + nLabelHeight;
                    }
                }
                else
                {
                    if (m_ScaleTextOrientation == Orientation.Horizontal)
                    {
                        rc.Width = MarkerLengthMajor + 2 + nLabelWidth;
                        // Normal vertical bands are right-aligned to the client edge.
                        rc.X = ClientRectangle.Right - rc.Width;
                    }
                    else
                    {
                        rc.Width = MarkerLengthMajor + 2 + nLabelHeight;
                        rc.X = ClientRectangle.Right - rc.Width;
                    }
                }
             }
            else
            {
                if (InvertMarkers)
                {
                    if (m_ScaleTextOrientation == Orientation.Horizontal)
                    {
                        // Inverted horizontal bands stay at Y = 0 with height major + 2 + label
                        // height.
                        rc.Height = MarkerLengthMajor + 2 + nLabelHeight;
                    }
                    else
                    {

                        rc.Height = MarkerLengthMajor + 2 + nLabelWidth;
                    }
                }
                else
                {
                    if (m_ScaleTextOrientation == Orientation.Horizontal)
                    {
                        rc.Height = MarkerLengthMajor + 2 + nLabelHeight;
                        // Normal horizontal bands are bottom-aligned to the client edge.
                        rc.Y = ClientRectangle.Bottom - rc.Height;
                    }
                    else
                    {
                        rc.Height = MarkerLengthMajor + 2 + nLabelWidth;
                        rc.Y = ClientRectangle.Bottom - rc.Height;
                    }
                }
            }

            //------------------------------
            return rc;
        }

        //========================================
        private Rectangle GetGuideBoundingBox()
        {
            //----------------------------------------
            Point linePt1;
            Point linePt2;
            // The hover box covers both the triangle and the extension line ends, whether or not
            // the extension is drawn.
            Point[] guidePoints = GetGuidePolygonPoints(out linePt1, out linePt2);

            // Seeded with extreme values so the first point sets all four bounds.
            int nLeft = int.MaxValue;
            int nRight = -int.MaxValue;
            int nTop = int.MaxValue;
            int nBottom = -int.MaxValue;

            foreach (Point pt in guidePoints)
            {
                if (pt.X > nRight)
                {
                    nRight = pt.X;
                }
                if (pt.X < nLeft)
                {
                    nLeft = pt.X;
                }
                if (pt.Y > nBottom)
                {
                    nBottom = pt.Y;
                }
                if (pt.Y < nTop)
                {
                    nTop = pt.Y;
                }
            }

            // Both line end points widen the box, so it reaches the client edge.
            if( linePt1.X > nRight )
            {
                nRight = linePt1.X;
            }
            if (linePt1.X < nLeft)
            {
                nLeft = linePt1.X;
            }
            if (linePt1.Y > nBottom)
            {
                nBottom = linePt1.Y;
            }
            if (linePt1.Y < nTop)
            {
                nTop = linePt1.Y;
            }

            if (linePt2.X > nRight)
            {
                nRight = linePt2.X;
            }
            if (linePt2.X < nLeft)
            {
                nLeft = linePt2.X;
            }
            if (linePt2.Y > nBottom)
            {
                nBottom = linePt2.Y;
            }
            if (linePt2.Y < nTop)
            {
                nTop = linePt2.Y;
            }

            // Width and height are plain differences, so the right and bottom extremes lie on the
            // box's exclusive edge.
            return new Rectangle(nLeft, nTop, nRight - nLeft, nBottom - nTop);
        }

        //========================================
        private Point[] GetGuidePolygonPoints( out Point linePt1, out Point linePt2 )
        {
            // The guide is positioned against the label-measured hit band, not the painted
            // m_ScaleRectangle.
            Rectangle scaleRect = GetScaleRectangle();

            // The guide's unit becomes a client pixel along the scale axis, which sets the tip's
            // position.
            int nClientPixel = ScaleUnitToClientPixel(m_GuideUnits);

            Point[] guidePoints = new Point[3];

            if (m_ScaleOrientation == Orientation.Vertical)
            {
                if (InvertMarkers == true)
                {
                    // Inverted vertical: the tip sits on the band's right edge and the triangle
                    // extends further right, pointing back at the scale.
                    guidePoints = (Point[])m_GuidePointingLeft.Clone();
                    for (int idx = 0; idx < guidePoints.Length; idx++)
                    {
                        guidePoints[idx].Y = guidePoints[idx].Y + nClientPixel;
                        guidePoints[idx].X = guidePoints[idx].X + scaleRect.Right;
                    }

                    // The extension runs from the triangle's base out to the client's right edge.
                    linePt1 = new Point(guidePoints[0].X, nClientPixel);
                    linePt2 = new Point(ClientRectangle.Right, nClientPixel);
                }
                else
                {
                    // Normal vertical: the tip sits on the band's left edge, the triangle extends
                    // left, and the extension runs to the client's left edge.
                    guidePoints = (Point[])m_GuidePointingRight.Clone();
                    for (int idx = 0; idx < guidePoints.Length; idx++)
                    {
                        guidePoints[idx].Y = guidePoints[idx].Y + nClientPixel;
                        guidePoints[idx].X = guidePoints[idx].X + scaleRect.Left;
                    }

                    linePt1 = new Point(guidePoints[0].X, nClientPixel);
                    linePt2 = new Point(ClientRectangle.Left, nClientPixel);
                }
            }
            else
            {
                if (InvertMarkers == true)
                {
                    // Inverted horizontal: the tip sits on the band's bottom edge with the
                    // triangle below it, and the extension runs down to the client bottom.
                    guidePoints = (Point[])m_GuidePointingDown.Clone();
                    for (int idx = 0; idx < guidePoints.Length; idx++)
                    {
                        guidePoints[idx].X = guidePoints[idx].X + nClientPixel;
                        guidePoints[idx].Y = guidePoints[idx].Y + scaleRect.Bottom;
                    }

                    linePt1 = new Point(nClientPixel, guidePoints[0].Y);
                    linePt2 = new Point(nClientPixel, ClientRectangle.Bottom);
                }
                else
                {
                    // Normal horizontal: the tip sits on the band's top edge with the triangle
                    // above it, and the extension runs up to the client top.
                    guidePoints = (Point[])m_GuidePointingUp.Clone();
                    for (int idx = 0; idx < guidePoints.Length; idx++)
                    {
                        guidePoints[idx].X = guidePoints[idx].X + nClientPixel;
                        guidePoints[idx].Y = guidePoints[idx].Y + scaleRect.Top;
                    }

                    linePt1 = new Point(nClientPixel, guidePoints[0].Y);
                    linePt2 = new Point(nClientPixel, ClientRectangle.Top);
                }
            }

            return guidePoints;
        }

        #region Window Initialization
        //========================================
        // Clean up any resources being used.
        //========================================
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; brushes, pens and fonts are released
            // by their own using blocks.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        //========================================
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Scale
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "Scale";
            this.Size = new System.Drawing.Size(531, 61);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Handlers receive this control as sender and arguments carrying the change reason, the
        /// guide's units and its client pixel position.
        /// </summary>
        public delegate void ScaleChangedDelegate(object sender, ScaleChangedEventArgs ea);
    }
}
