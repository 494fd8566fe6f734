/*
 * Draws a date-and-time axis inside a Windows Forms control and turns mouse drags into pans and
 * zooms of the visible time range. Tick positions, label strings and the pixel-to-time mapping
 * come from the MarkerGenerator_DateTime held in m_MarkerGenerator. This class owns the geometry
 * around it: the margins, a band rectangle sized by SetScaleSize, the orientation, the reversal
 * and the side the markers point to. Whenever the size, orientation, margins or marker side
 * change, SetScaleSize pushes the new scale length into the generator as SpanPixels and repaints.
 * Mouse-down records the time and pixel under the cursor plus a zoom reference point; each
 * mouse-move derives a new start and span from those fixed values and raises ScaleChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// All logical scale state (start, span, pixel span, markers) lives in m_MarkerGenerator, while
    /// the fields below hold appearance and drag state. Most setters store a value and then either
    /// repaint or, when the value changes the band's geometry, call SetScaleSize.
    /// </summary>
    public class Scale_DateTime : UserControl
    {
        // Member variables
        private MarkerGenerator_DateTime m_MarkerGenerator = new MarkerGenerator_DateTime();
        /// <summary>
        /// When true, scale pixel 0 sits at the far end of the axis. Only the scale/client pixel
        /// conversions read this, so the generator itself always counts pixels from the start.
        /// </summary>
        private bool m_ReverseScale = false;
        private Orientation m_ScaleOrientation = Orientation.Horizontal;
        /// <summary>
        /// Pixels left between the scale's last pixel and the control's edge along the axis; it
        /// shortens the scale length.
        /// </summary>
        private int m_ScaleEndMarginPixels = 20;
        /// <summary>
        /// Offset in pixels from the control's left edge (horizontal) or top edge (vertical) to
        /// scale pixel 0; GetScaleStartPixels returns it unchanged.
        /// </summary>
        private int m_ScaleStartMarginPixels = 10;
        /// <summary>
        /// Set by a right-button press (zooming) and a left-button press (panning), and both
        /// cleared together on mouse-up; OnMouseMove tests zooming first.
        /// </summary>
        private bool m_bZooming = false;
        private bool m_bPanning = false;
        /// <summary>
        /// Tick lengths in pixels by marker style. Labels are always offset by the major length, so
        /// they line up whatever the tick size.
        /// </summary>
        private int m_MarkerLengthMinor = 4;
        private int m_MarkerLengthSemiMajor = 10;
        private int m_MarkerLengthMajor = 16;
        private Color m_ScaleTextColor = Color.SteelBlue;
        private Color m_ScaleLinesColor = Color.SteelBlue;
        private Orientation m_ScaleTextOrientation = Orientation.Horizontal;
        /// <summary>
        /// The band the scale occupies in client coordinates, recomputed by SetScaleSize; OnPaint
        /// draws the axis line along one of its edges.
        /// </summary>
        private Rectangle m_ScaleRectangle = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Time under the cursor when a drag began. A pan keeps this time under the cursor, and a
        /// zoom rescales the span so that this time follows the cursor.
        /// </summary>
        private DateTime m_HitUnitAtBeginningOfDrag = DateTime.MinValue;
        /// <summary>
        /// Scale pixel under the cursor when a drag began, with the margin and any reversal
        /// removed. Which side of the zoom reference it lies on decides which way the zoom clamp
        /// works.
        /// </summary>
        private double m_HitPixelAtBeginningOfDrag = 0;
        private ZoomReferencePoint m_ZoomReferencePoint = ZoomReferencePoint.StartPoint;
        /// <summary>
        /// Time and scale pixel of the fixed point chosen by ZoomReference. They are captured at
        /// mouse-down so every move in a zoom drag is computed from the same origin, not from the
        /// previous move.
        /// </summary>
        private DateTime m_ZoomReferenceUnitAtBeginningOfDrag = DateTime.MinValue;
        private double m_ZoomReferencePixelAtBeginningOfDrag = 0;
        /// <summary>
        /// False puts the axis line on the band's bottom or right edge. True moves it to the top or
        /// left edge, and the ticks then grow in the opposite direction.
        /// </summary>
        private bool m_bInvertMarkers = false;
        private string m_Label = string.Empty;
        /// <summary>
        /// Written by the generator's abbreviated label call for each marker drawn in OnPaint, so
        /// after a paint it holds the value for the last marker. The caption then shows it next to
        /// m_Label.
        /// </summary>
        private string m_OptionalDateTimeSection = string.Empty;
        /// <summary>
        /// Smallest span the control accepts; both the SpanUnits setter and a zoom drag raise
        /// anything shorter to this value.
        /// </summary>
        private TimeSpan m_MinSpanUnits = TimeSpan.FromMilliseconds(10);
      
        /// <summary>
        /// The point of the axis that stays fixed during a right-button zoom: the start, the middle
        /// or the end of the visible range.
        /// </summary>
        public enum ZoomReferencePoint
        {
            StartPoint,
            MidPoint,
            EndPoint
        }

        /// <summary>
        /// Raised after a pan, a zoom or a reversal with the reason for the change. Handlers run
        /// synchronously inside the mouse handler or setter that raised it.
        /// </summary>
        public delegate void ScaleChangedDelegate(object sender, ScaleChangedEventArgs ea);
        public event ScaleChangedDelegate ScaleChangedEvent;

        private IContainer components = null;

        /// <summary>
        /// Double buffering makes each Refresh paint off-screen before it is shown. Mouse
        /// interaction and abbreviated labels are on by default.
        /// </summary>
        public Scale_DateTime()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            this.AllowUserInteraction = true;
            this.AbbreviatedDateTime = true;
            this.Visited = false;
        }

        /// <summary>
        /// Rectangle is a struct, so the caller receives a copy and cannot alter the band through
        /// it.
        /// </summary>
        public Rectangle GetScaleRectanglePixels()
        {
            return m_ScaleRectangle;
        }

        /// <summary>
        /// Asks the generator to recompute its markers from the current start, span and pixel span,
        /// then repaints at once.
        /// </summary>
        public void CalculateScale()
        {
            if (m_MarkerGenerator != null)
            {
                m_MarkerGenerator.CalculateScale();
                Refresh();
            }
        }

        #region "Logical Scale Details"

        public bool AbbreviatedDateTime { get; set; }
        /// <summary>
        /// Setting a new start first widens the minimum marker gap for labels measured at the new
        /// start and end. It then hands the start to the generator and repaints. Assigning the
        /// current value does nothing, and no ScaleChangedEvent is raised here.
        /// </summary>
        public DateTime StartUnits
        {
            get
            {
                return m_MarkerGenerator.StartUnits;
            }
            set
            {
                if (m_MarkerGenerator.StartUnits != value)
                {
                    AdjustMinMarkerGapPixelsBasedOnLabelSpacing(value, value + SpanUnits);
                    m_MarkerGenerator.StartUnits = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// A value below MinSpanUnits is raised to it; for example 2 ms with the default 10 ms
        /// minimum becomes 10 ms. There is no equality check, so every assignment re-measures
        /// labels and repaints.
        /// </summary>
        public TimeSpan SpanUnits
        {
            get
            {
                return m_MarkerGenerator.SpanUnits;
            }
            set
            {
                if (value < MinSpanUnits)
                    value = MinSpanUnits;
                AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + value);
                m_MarkerGenerator.SpanUnits = value;
                Refresh();
            }
        }
        /// <summary>
        /// Changing the minimum leaves the current span as it is. The new minimum applies the next
        /// time SpanUnits is set or a zoom drag computes a span.
        /// </summary>
        public TimeSpan MinSpanUnits
        {
            get
            {
                return m_MinSpanUnits;
            }
            set
            {
                m_MinSpanUnits = value;
                Refresh();
            }
        }
        public TimeSpan MarkerGapUnits
        {
            get
            {
                return m_MarkerGenerator.MarkerGapUnits;
            }
        }
        public ZoomReferencePoint ZoomReference
        {
            get
            {
                return m_ZoomReferencePoint;
            }
            set
            {
                m_ZoomReferencePoint = value;
            }
        }
        /// <summary>
        /// The markers from the generator's last calculation, each with its pixel position, time,
        /// style and label flag; OnPaint draws exactly this list.
        /// </summary>
        public List<MarkerInfo_DateTime> MarkerInfo
        {
            get
            {
                return m_MarkerGenerator.MarkerInfo_Base10;
            }
        }
        #region "Parameters used to auto-calculate scale markers"
        /// <summary>
        /// Smallest pixel distance the generator should allow between markers. The label-spacing
        /// logic may overwrite it whenever the start or span changes.
        /// </summary>
        public double MinMarkerGapPixels
        {
            get
            {
                return m_MarkerGenerator.MinMarkerGapPixels;
            }
            set
            {
                if (value != m_MarkerGenerator.MinMarkerGapPixels)
                {
                    m_MarkerGenerator.MinMarkerGapPixels = value;
                    Refresh();
                }
            }
        }
        public TimeSpan AbsoluteMinimumMarkerGapUnits
        {
            get
            {
                return m_MarkerGenerator.AbsoluteMinimumMarkerGapUnits;
            }
            set
            {
                m_MarkerGenerator.AbsoluteMinimumMarkerGapUnits = value;
                Refresh();
            }
        }
        /// <summary>
        /// This value also serves as the floor for the scale length in GetScaleLengthPixels, so a
        /// very small control still gets a scale at least this long.
        /// </summary>
        public double AbsoluteMinimumMarkerGapPixels
        {
            get
            {
                return m_MarkerGenerator.AbsoluteMinimumMarkerGapPixels;
            }
            set
            {
                m_MarkerGenerator.AbsoluteMinimumMarkerGapPixels = value;
                Refresh();
            }
        }
        #endregion

        #endregion

        #region "Physical Scale Details"

        public string Label
        {
            get
            {
                return m_Label;
            }
            set
            {
                m_Label = value;
                Refresh();
            }
        }
        /// <summary>
        /// Read-only. It holds whatever the last abbreviated label call in OnPaint produced, so it
        /// has a value only after a paint.
        /// </summary>
        public string OptionalDateTimeSection
        {
            get
            {
                return m_OptionalDateTimeSection;
            }
        }
        /// <summary>
        /// Changing orientation rebuilds the band and the generator's pixel span, because the scale
        /// length then comes from the height instead of the width.
        /// </summary>
        public Orientation ScaleOrientation
        {
            get
            {
                return m_ScaleOrientation;
            }
            set
            {
                if (m_ScaleOrientation != value)
                {
                    m_ScaleOrientation = value;
                    SetScaleSize();
                }
            }
        }
        public Orientation ScaleTextOrientation
        {
            get
            {
                return m_ScaleTextOrientation;
            }
            set
            {
                m_ScaleTextOrientation = value;
                Refresh();
            }
        }
        public bool AllowUserInteraction
        {
            get;
            set;
        }
        /// <summary>
        /// Every assignment repaints and raises ScaleChangedEvent with Reversed, even when the
        /// value is unchanged.
        /// </summary>
        public bool ReverseScale
        {
            get
            {
                return m_ReverseScale;
            }
            set
            {
                m_ReverseScale = value;
                Refresh();
                FireScaleChangedEvent(ScaleChangeReason.Reversed);
            }
        }
        /// <summary>
        /// Moves the band to the opposite edge of the control, so the geometry is rebuilt rather
        /// than only repainted.
        /// </summary>
        public bool InvertMarkers
        {
            get
            {
                return m_bInvertMarkers;
            }
            set
            {
                m_bInvertMarkers = value;
                SetScaleSize();
            }
        }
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
        /// <summary>
        /// The margins change the scale length, so SetScaleSize recomputes the band and the
        /// generator's pixel span.
        /// </summary>
        public int ScaleStartMarginPixels
        {
            get
            {
                return m_ScaleStartMarginPixels;
            }
            set
            {
                m_ScaleStartMarginPixels = value;
                SetScaleSize();
            }
        }
        public int ScaleEndMarginPixels
        {
            get
            {
                return m_ScaleEndMarginPixels;
            }
            set
            {
                m_ScaleEndMarginPixels = value;
                SetScaleSize();
            }
        }
        public int MarkerLengthMinor
        {
            get
            {
                return m_MarkerLengthMinor;
            }
            set
            {
                m_MarkerLengthMinor = value;
                Refresh();
            }
        }
        public int MarkerLengthSemiMajor
        {
            get
            {
                return m_MarkerLengthSemiMajor;
            }
            set
            {
                m_MarkerLengthSemiMajor = value;
                Refresh();
            }
        }
        public int MarkerLengthMajor
        {
            get
            {
                return m_MarkerLengthMajor;
            }
            set
            {
                m_MarkerLengthMajor = value;
                Refresh();
            }
        }

        public bool Visited
        {
            get;
            set;
        }
        #endregion

        #region "Drawing"

        /// <summary>
        /// Nothing is drawn until the generator is initialized. The axis line comes first; then
        /// each marker gets a tick and, if its ShowLabel flag is set, its text. Finally a caption
        /// built from Label and the date section is placed at the control's outer edge.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics grfx;

            base.OnPaint(e);
            if (m_MarkerGenerator.Initialized == true)
            {
                // X1 and X2 are the first and last client pixels of the scale along its axis; for
                // example, margin 10 and 470 span pixels give 10 to 480.
                int X1 = m_ScaleStartMarginPixels;
                int X2 = X1 + (int)Math.Round(m_MarkerGenerator.SpanPixels); //inclusive
                grfx = e.Graphics;

                grfx.TextRenderingHint = TextRenderingHint.SystemDefault;
                grfx.SmoothingMode = SmoothingMode.HighSpeed;

                // A pen width of 0 draws one device pixel wide regardless of any transform.
                using (Pen drawingPen = new Pen(this.ScaleLinesColor, 0.0f))
                {
                    //draw the scale line along the span

                    int valueDrawLineAt = 0;
                    // The line runs along the band's bottom or right edge normally, and along its
                    // top or left edge when markers are inverted.
                    if (m_ScaleOrientation == Orientation.Horizontal)
                    {
                        if (this.InvertMarkers == true)
                        {
                            valueDrawLineAt = m_ScaleRectangle.Top;
                        }
                        else
                        {
                            valueDrawLineAt = m_ScaleRectangle.Bottom;
                        }

                        grfx.DrawLine(drawingPen, new Point(X1, valueDrawLineAt), new Point(X2, valueDrawLineAt));
                    }
                    else
                    {
                        if (this.InvertMarkers == true)
                        {
                            valueDrawLineAt = m_ScaleRectangle.Left;
                        }
                        else
                        {
                            valueDrawLineAt = m_ScaleRectangle.Right;
                        }

                        grfx.DrawLine(drawingPen, new Point(valueDrawLineAt, X1), new Point(valueDrawLineAt, X2));
                    }

                    //draw the markers
                    foreach (MarkerInfo_DateTime mi in m_MarkerGenerator.MarkerInfo_Base10)
                    {
                        // The generator's scale pixel becomes a client pixel here, with reversal
                        // and the start margin applied.
                        int scalePixel = ScalePixelToClientPixel((int)Math.Round(mi.Pixels));

                        //calculate the height of the marker
                        int markerHeight = 0;
                        switch (mi.Style)
                        {
                            case MarkerStyle.Minor:
                                markerHeight = m_MarkerLengthMinor;
                                break;
                            case MarkerStyle.SemiMajor:
                                markerHeight = m_MarkerLengthSemiMajor;
                                break;
                            case MarkerStyle.Major:
                                markerHeight = m_MarkerLengthMajor;
                                break;
                        }

                        // In abbreviated mode each call also overwrites m_OptionalDateTimeSection,
                        // which the caption below depends on.
                        DateTime dUnits = mi.Units;
                        string sMarkerText = string.Empty;
                        if(this.AbbreviatedDateTime == true)
                        {
                            sMarkerText = m_MarkerGenerator.GenerateAbbreviatedScaleMarkerString(dUnits, out m_OptionalDateTimeSection);
                        }
                        else
                        {
                            sMarkerText = m_MarkerGenerator.GenerateTwoLineScaleMarkerString(dUnits);
                        }
                        // The measured size centers the label on its tick; for rotated text, width
                        // and height swap roles along the axes.
                        SizeF textSizeF = grfx.MeasureString(sMarkerText,this.Font);

                        // Ticks start on the axis line and grow into the band: minus the length
                        // when not inverted, plus it when inverted. For example, a bottom line at
                        // y 60 with a 16 pixel major tick ends at y 44.
                        int valueLineStartsAt = valueDrawLineAt;
                        int valueDrawLineTo = valueLineStartsAt;

                        if(this.InvertMarkers==true)
                        {
                            valueDrawLineTo += markerHeight;
                        }
                        else
                        {
                            valueDrawLineTo -= markerHeight;
                        }

                        // DrawString is anchored at this point before any rotation. For vertical
                        // text it is also the pivot, so it is chosen so that the rotated text
                        // lands beyond the major tick and centered on the marker.
                        Point textPointUnrotated = new Point(0, 0);
                        //draw the scale marker
                        if (m_ScaleOrientation == Orientation.Horizontal)
                        {
                            grfx.DrawLine(drawingPen, new Point(scalePixel, valueLineStartsAt), new Point(scalePixel, valueDrawLineTo));

                            if (this.InvertMarkers == true)
                            {
                                if (this.ScaleTextOrientation == Orientation.Horizontal)
                                {
                                    textPointUnrotated.X = scalePixel - (int)Math.Round(textSizeF.Width / 2);
                                    // Below a top-edge axis, horizontal text starts just past the
                                    // major tick length and is centered on the marker by half its
                                    // width.
                                    textPointUnrotated.Y = valueLineStartsAt + m_MarkerLengthMajor;
                                }
                                else
                                {
                                    textPointUnrotated.X = scalePixel - (int)Math.Round(textSizeF.Height / 2);
                                    // Rotated 270 degrees, the text runs upward from this point.
                                    // Starting it one text width further down makes it end exactly
                                    // at the major tick length.
                                    textPointUnrotated.Y = valueLineStartsAt + m_MarkerLengthMajor + (int)Math.Round(textSizeF.Width);
                                }
                            }
                            else
                            {
                                if (this.ScaleTextOrientation == Orientation.Horizontal)
                                {
                                    textPointUnrotated.X = scalePixel - (int)Math.Round(textSizeF.Width / 2);
                                    // Above a bottom-edge axis, the text's top sits one text
                                    // height above the major tick end, so its bottom touches that
                                    // point.
                                    textPointUnrotated.Y = valueLineStartsAt - m_MarkerLengthMajor - (int)Math.Round(textSizeF.Height);
                                }
                                else
                                {
                                    textPointUnrotated.X = scalePixel - (int)Math.Round(textSizeF.Height / 2);
                                    // Rotated text runs upward from the major tick end. Centering
                                    // uses the text height because that is its extent along the
                                    // axis.
                                    textPointUnrotated.Y = valueLineStartsAt - m_MarkerLengthMajor;
                                }
                            }
                        }
                        else
                        {
                            grfx.DrawLine(drawingPen, new Point(valueLineStartsAt, scalePixel), new Point(valueDrawLineTo, scalePixel));

                            if (this.InvertMarkers == true)
                            {
                                if (this.ScaleTextOrientation == Orientation.Horizontal)
                                {
                                    // For a left-edge vertical axis, the text starts just right of
                                    // the major tick and is centered vertically on the marker.
                                    textPointUnrotated.X = valueLineStartsAt + m_MarkerLengthMajor;
                                    textPointUnrotated.Y = scalePixel - (int)Math.Round(textSizeF.Height / 2);
                                }
                                else
                                {
                                    // With the 90 degree rotation used for this case, the text's
                                    // height extends toward smaller X. Adding the height keeps the
                                    // text clear of the tick.
                                    textPointUnrotated.X = valueLineStartsAt + m_MarkerLengthMajor + (int)Math.Round(textSizeF.Height);
                                    textPointUnrotated.Y = scalePixel - (int)Math.Round(textSizeF.Width / 2);
                                }
                            }
                            else
                            {
                                if (this.ScaleTextOrientation == Orientation.Horizontal)
                                {
                                    // For a right-edge axis, the text must end where the major
                                    // tick ends, so it is shifted left by its full width.
                                    textPointUnrotated.X = valueLineStartsAt - m_MarkerLengthMajor - (int)Math.Round(textSizeF.Width);
                                    textPointUnrotated.Y = scalePixel - (int)Math.Round(textSizeF.Height / 2);
                                }
                                else
                                {
                                    textPointUnrotated.X = valueLineStartsAt - m_MarkerLengthMajor - (int)Math.Round(textSizeF.Height);
                                    // Rotated 270 degrees, the text runs upward from this point,
                                    // so starting half a width below the marker centers it.
                                    textPointUnrotated.Y = scalePixel + (int)Math.Round(textSizeF.Width / 2);
                                }
                            }
                        }

                        //draw the marker text
                        if (mi.ShowLabel == true)
                        {
                            if (this.ScaleTextOrientation == Orientation.Horizontal)
                            {
                                using (SolidBrush drawingBrush = new SolidBrush(this.ScaleTextColor))
                                {
                                    grfx.DrawString(sMarkerText, this.Font, drawingBrush, textPointUnrotated);
                                }
                            }
                            else
                            {
                                //we have to rotate the Text
                                //rotation is about the origin, so the text point is moved there first and back afterwards

                                GraphicsContainer container = grfx.BeginContainer();
                                //move origin to topleft corner
                                grfx.TranslateTransform(-textPointUnrotated.X, -textPointUnrotated.Y, MatrixOrder.Append);
                                //rotate text about topleft corner
                                float valueRotateBy = 90.0f;
                                // Horizontal scales use 270 degrees in both cases. On a vertical
                                // scale the inverted left-edge layout turns 90 degrees and the
                                // right-edge layout 270, which matches the text points computed
                                // above.
                                if (this.m_ScaleOrientation == Orientation.Horizontal)
                                {
                                    if (this.InvertMarkers == true)
                                    {
                                        valueRotateBy = 270.0f;
                                    }
                                    else
                                    {
                                        valueRotateBy = 270.0f;
                                    }
                                }
                                else
                                {
                                    if (this.InvertMarkers == true)
                                    {
                                        valueRotateBy = 90.0f;
                                    }
                                    else
                                    {
                                        valueRotateBy = 270.0f;
                                    }
                                }
                                // Together the three appended transforms rotate the text about
                                // textPointUnrotated instead of the control origin. The container
                                // drops them afterwards, so the next marker starts from an
                                // untouched transform.
                                grfx.RotateTransform(valueRotateBy, MatrixOrder.Append);
                                //move origin back to where it was (and therefore where text should be drawn on graph)    
                                grfx.TranslateTransform(textPointUnrotated.X, textPointUnrotated.Y, MatrixOrder.Append);

                                using (SolidBrush drawingBrush = new SolidBrush(this.ScaleTextColor))
                                {
                                    grfx.DrawString(sMarkerText, this.Font, drawingBrush, textPointUnrotated);
                                }

                                //restore state
                                grfx.EndContainer(container);
                            }
                        }
                    }
                }

                // The caption is drawn when there is a label or a date section. In abbreviated
                // mode the section is appended, and it is wrapped in parentheses only when a label
                // precedes it.
                if (string.IsNullOrEmpty(m_Label) == false || string.IsNullOrEmpty(m_OptionalDateTimeSection) == false)
                {
                    int valueScaleStartMargin = this.GetScaleStartPixels();
                    int valueScaleLengthCenter = this.GetScaleLengthPixels() / 2;

                    string sText = m_Label;
                    if (this.AbbreviatedDateTime == true)
                    {
                        if (sText.Length > 0)
                        {
                            sText = sText + "  (" + m_OptionalDateTimeSection + ")";
                        }
                        else
                        {
                            sText = sText + m_OptionalDateTimeSection;
                        }
                    }

                    SizeF textSizeF = grfx.MeasureString(sText, this.Font);
                    PointF textPoint;

                    // A horizontal caption is centered across the whole control, 2 pixels inside
                    // the edge opposite the axis line: the top normally, the bottom when inverted.
                    if (this.m_ScaleOrientation == Orientation.Horizontal)
                    {
                        if(this.InvertMarkers == true)
                        {
                            textPoint = new PointF((float)((this.ClientRectangle.Width - textSizeF.Width) / 2.0), this.ClientRectangle.Bottom - textSizeF.Height - 2);
                        }
                        else
                        {
                            textPoint = new PointF((float)((this.ClientRectangle.Width - textSizeF.Width) / 2.0), this.ClientRectangle.Top + 2);
                        }
                        using (SolidBrush drawingBrush = new SolidBrush(this.ScaleTextColor))
                        {
                            grfx.DrawString(sText, this.Font, drawingBrush,textPoint);
                        }
                    }
                    else
                    {

                        // Vertical captions are rotated about their anchor: 90 degrees near the
                        // right edge when inverted, 270 degrees near the left edge otherwise.
                        if(this.InvertMarkers==true)
                        {
                            textPoint = new PointF(this.ClientRectangle.Right - textSizeF.Height - 2, (float)((this.ClientRectangle.Height - textSizeF.Width) / 2.0));
                            GraphicsContainer container = grfx.BeginContainer();
                            //move origin to topleft corner
                            grfx.TranslateTransform(-textPoint.X, -textPoint.Y, MatrixOrder.Append);
                            //rotate text about topleft corner
                            grfx.RotateTransform(90.0f, MatrixOrder.Append);
                            //move origin back to where it was (and therefore where text should be drawn on graph)    
                            grfx.TranslateTransform(textPoint.X, textPoint.Y, MatrixOrder.Append);

                            using (SolidBrush drawingBrush = new SolidBrush(this.ScaleTextColor))
                            {
                                grfx.DrawString(sText, this.Font, drawingBrush, textPoint);
                            }

                            //restore state
                            grfx.EndContainer(container);
                        }
                        else
                        {
                            // At 270 degrees the text runs upward from its anchor. The anchor is
                            // therefore placed half a text width below the middle, (H - w) / 2 +
                            // w, which centers the caption vertically.
                            textPoint = new PointF(this.ClientRectangle.Left + 2, (float)((this.ClientRectangle.Height - textSizeF.Width) / 2.0) + textSizeF.Width);
                            GraphicsContainer container = grfx.BeginContainer();
                            //move origin to topleft corner
                            grfx.TranslateTransform(-textPoint.X, -textPoint.Y, MatrixOrder.Append);
                            //rotate text about topleft corner
                            grfx.RotateTransform(270.0f, MatrixOrder.Append);
                            //move origin back to where it was (and therefore where text should be drawn on graph)    
                            grfx.TranslateTransform(textPoint.X, textPoint.Y, MatrixOrder.Append);

                            using (SolidBrush drawingBrush = new SolidBrush(this.ScaleTextColor))
                            {
                                grfx.DrawString(sText, this.Font, drawingBrush, textPoint);
                            }

                            //restore state
                            grfx.EndContainer(container);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The band needs the final client size, so it is built once the control has loaded as well
        /// as on every resize.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SetScaleSize();
            return;
        }
        /// <summary>
        /// Order matters here. SetScaleSize gives the generator the new pixel span, label spacing
        /// is then re-derived for the current range, and only after that are markers recalculated
        /// and repainted.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetScaleSize();
            AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + SpanUnits);
            CalculateScale();
            return;
        }
        /// <summary>
        /// The left button starts a pan and the right button a zoom. Both capture the mouse, so
        /// moves outside the control still arrive. The pixel along the axis is turned into a time
        /// and a scale pixel, and the reference for the chosen ZoomReference is stored.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (this.AllowUserInteraction == false)
                return;
            Point ptMousePosition = e.Location;
            SetCursor(e.Location);

            int valueClientPixel = 0;
            if (e.Button == MouseButtons.Left)
            {
                m_bPanning = true;
                Capture = true;
                if (this.m_ScaleOrientation == Orientation.Vertical)
                {
                    valueClientPixel = ptMousePosition.Y;
                }
                else
                {
                    valueClientPixel = ptMousePosition.X;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                m_bZooming = true;
                Capture = true;
                if (this.m_ScaleOrientation == Orientation.Vertical)
                {
                    valueClientPixel = ptMousePosition.Y;
                }
                else
                {
                    valueClientPixel = ptMousePosition.X;
                }
            }

            m_HitUnitAtBeginningOfDrag = ClientPixelToScaleUnit(valueClientPixel);
            // The scale pixel has the margin and any reversal removed, so the zoom arithmetic
            // works in the generator's own pixel space.
            m_HitPixelAtBeginningOfDrag = ClientPixelToScalePixel(valueClientPixel);

            switch (ZoomReference)
            {
                case ZoomReferencePoint.StartPoint:
                    m_ZoomReferenceUnitAtBeginningOfDrag = this.StartUnits;
                    m_ZoomReferencePixelAtBeginningOfDrag = 0.0;
                    break;
                case ZoomReferencePoint.MidPoint:
                    // Midpoint example: start 12:00:00 with a 60 s span and 400 span pixels gives
                    // a reference of 12:00:30 at scale pixel 200.
                    m_ZoomReferenceUnitAtBeginningOfDrag = this.StartUnits + TimeSpan.FromTicks(this.SpanUnits.Ticks / 2);
                    m_ZoomReferencePixelAtBeginningOfDrag = m_MarkerGenerator.SpanPixels / 2.0;
                    break;
                case ZoomReferencePoint.EndPoint:
                    m_ZoomReferenceUnitAtBeginningOfDrag = this.StartUnits + this.SpanUnits;
                    m_ZoomReferencePixelAtBeginningOfDrag = m_MarkerGenerator.SpanPixels;
                    break;
            }

            return;
        }

        /// <summary>
        /// Runs only while a button is held after OnMouseDown. A zoom recomputes span and start
        /// from the values captured at mouse-down, re-measures label spacing, recalculates markers
        /// once, repaints and notifies. A pan only moves the start.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.AllowUserInteraction == false)
                return;
            SetCursor(e.Location);
            Point ptMousePosition = e.Location;

            if (m_bZooming == true)
            {
                ScaleChangeReason reasonForScaleChanged = ScaleChangeReason.Unknown;

                double valueCurrentMousePositionPixel = 0;
                if (m_ScaleOrientation == Orientation.Vertical)
                {
                    valueCurrentMousePositionPixel = ClientPixelToScalePixel(ptMousePosition.Y);
                }
                else
                {
                    valueCurrentMousePositionPixel = ClientPixelToScalePixel(ptMousePosition.X);
                }

                // The mouse is held at least half of MinMarkerGapPixels away from the reference,
                // on the side where the drag began. While that gap is positive, the pixel offset
                // below cannot reach zero or change sign. For example, with a 30 pixel minimum gap
                // and the start reference at pixel 0, a mouse at pixel 4 is treated as 15.
                double valueLimit = m_MarkerGenerator.MinMarkerGapPixels/2.0;

                if(m_HitPixelAtBeginningOfDrag>=m_ZoomReferencePixelAtBeginningOfDrag)
                {
                    if(valueCurrentMousePositionPixel<(m_ZoomReferencePixelAtBeginningOfDrag+valueLimit))
                    {
                        valueCurrentMousePositionPixel = m_ZoomReferencePixelAtBeginningOfDrag + valueLimit;
                    }
                }
                else
                {
                    if(valueCurrentMousePositionPixel>(m_ZoomReferencePixelAtBeginningOfDrag-valueLimit))
                    {
                        valueCurrentMousePositionPixel = m_ZoomReferencePixelAtBeginningOfDrag - valueLimit;
                    }
                }

                // The span is chosen so that the time captured at mouse-down lands under the
                // current mouse pixel: newSpan = timeOffset × SpanPixels / pixelOffset.
                double valueScalePixelOffsetByWhichWeWillZoom = valueCurrentMousePositionPixel - m_ZoomReferencePixelAtBeginningOfDrag;

                TimeSpan currentSpanUnitsOffsetByWhichWeWillZoom = m_HitUnitAtBeginningOfDrag - m_ZoomReferenceUnitAtBeginningOfDrag;

                TimeSpan newSpanUnits;
                // Start-reference example: the hit is 10 s after the start at pixel 200 of 400.
                // Dragging to pixel 100 gives 10 × 400 / 100 = 40 s, a zoom out; dragging to 400
                // gives 10 s, a zoom in. When the hit lies before the reference, both offsets are
                // negative and the span stays positive.
                newSpanUnits = TimeSpan.FromSeconds((currentSpanUnitsOffsetByWhichWeWillZoom.TotalSeconds * m_MarkerGenerator.SpanPixels) / valueScalePixelOffsetByWhichWeWillZoom);

                if (newSpanUnits < MinSpanUnits)
                    newSpanUnits = MinSpanUnits;

                // The span must be stored before the start is derived, because the midpoint and
                // endpoint cases read the new SpanUnits back from the generator. Neither store
                // recalculates markers yet.
                m_MarkerGenerator.SetSpanUnitsWithoutRecalculatingScale(newSpanUnits);

                DateTime newStartUnits = DateTime.MinValue;
                switch (ZoomReference)
                {
                    case ZoomReferencePoint.StartPoint:
                        reasonForScaleChanged = ScaleChangeReason.SpanChanged;
                        newStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag;
                        break;
                    case ZoomReferencePoint.MidPoint:
                        reasonForScaleChanged = ScaleChangeReason.StartAndSpanChanged;
                        // This keeps the reference time in the middle; with reference 12:00:30 and
                        // a new 40 s span, the start becomes 12:00:10.
                        newStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag - TimeSpan.FromTicks(this.SpanUnits.Ticks / 2);
                        break;
                    case ZoomReferencePoint.EndPoint:
                        reasonForScaleChanged = ScaleChangeReason.StartAndSpanChanged;
                        newStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag - this.SpanUnits;
                        break;
                }
                m_MarkerGenerator.SetStartUnitsWithoutRecalculatingScale(newStartUnits);
                // Label spacing is re-measured for the new range before the single marker
                // recalculation below.
                AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + SpanUnits);

                m_MarkerGenerator.CalculateScale();

                Refresh();
                FireScaleChangedEvent(reasonForScaleChanged);
            }
            else if (m_bPanning == true)
            {
                int valueCurrentMousePositionClientPixel;
                if (m_ScaleOrientation == Orientation.Vertical)
                {
                    valueCurrentMousePositionClientPixel = ptMousePosition.Y;
                }
                else
                {
                    valueCurrentMousePositionClientPixel = ptMousePosition.X;
                }

                // Shifts the start by the difference between the time grabbed at mouse-down and
                // the time now under the cursor, which puts the grabbed time back under the
                // cursor. For example, if 12:00:10 was grabbed and the cursor now maps to
                // 12:00:15, the start moves back 5 s. A pan never changes the span.
                StartUnits = StartUnits + (m_HitUnitAtBeginningOfDrag - ClientPixelToScaleUnit(valueCurrentMousePositionClientPixel));
                Refresh();
                FireScaleChangedEvent(ScaleChangeReason.StartChanged);
            }
            return;
        }

        /// <summary>
        /// Ends any drag and releases the capture; unlike the other mouse handlers, it runs even
        /// when interaction is turned off.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Capture = false;
            m_bPanning = false;
            m_bZooming = false;
            return;
        }

        /// <summary>
        /// With no subscribers the event field is null, and nothing is raised.
        /// </summary>
        private void FireScaleChangedEvent(ScaleChangeReason reason)
        {
            if (ScaleChangedEvent != null)
                ScaleChangedEvent(this, new ScaleChangedEventArgs(reason));
            return;
        }
        /// <summary>
        /// Computes the band in client coordinates, hands its length to the generator as SpanPixels
        /// and repaints. A horizontal band is one pixel plus the major tick plus one font line
        /// high. It sits at the top when inverted, otherwise one pixel above the bottom; for
        /// example, a 61 pixel control with 16 pixel ticks and a 13 pixel font gives height 30 at y
        /// 30. A vertical band is four font heights plus the tick wide.
        /// </summary>
        private void SetScaleSize()
        {
            int valueScaleLengthPixels = 0;
            if (m_ScaleOrientation == Orientation.Horizontal)
            {
                valueScaleLengthPixels = GetScaleLengthPixels();
                m_ScaleRectangle.X = GetScaleStartPixels();
                m_ScaleRectangle.Width = valueScaleLengthPixels;

                if (this.InvertMarkers == true)
                {
                    m_ScaleRectangle.Height = 1 + m_MarkerLengthMajor + this.Font.Height;
                    m_ScaleRectangle.Y = 0;
                }
                else
                {
                    m_ScaleRectangle.Height = 1 + m_MarkerLengthMajor + this.Font.Height;
                    m_ScaleRectangle.Y = this.ClientSize.Height - m_ScaleRectangle.Height - 1;
                }
            }
            else
            {
                valueScaleLengthPixels = GetScaleLengthPixels();
                m_ScaleRectangle.Y = GetScaleStartPixels();
                m_ScaleRectangle.Height = valueScaleLengthPixels;

                if (this.InvertMarkers == true)
                {
                    m_ScaleRectangle.Width = 1 + m_MarkerLengthMajor + (this.Font.Height * 4);
                    m_ScaleRectangle.X = 0;
                }
                else
                {
                    m_ScaleRectangle.Width = 1 + m_MarkerLengthMajor + (this.Font.Height * 4);
                    m_ScaleRectangle.X = this.ClientSize.Width - m_ScaleRectangle.Width - 1;
                }
            }

            m_MarkerGenerator.SpanPixels = valueScaleLengthPixels;
            Refresh();

            return;
        }
        private int GetScaleStartPixels()
        {
            return m_ScaleStartMarginPixels;
        }
        /// <summary>
        /// The length is the client size along the axis minus both margins, floored at
        /// AbsoluteMinimumMarkerGapPixels. For example, width 531 with margins 10 and 20 gives 501,
        /// while width 25 would give -5 and is raised to the floor, with any fraction dropped.
        /// </summary>
        private int GetScaleLengthPixels()
        {
            int valueScaleLengthPixels = 0;
            if (m_ScaleOrientation == Orientation.Horizontal)
            {
                valueScaleLengthPixels = this.ClientSize.Width - m_ScaleStartMarginPixels - m_ScaleEndMarginPixels;
            }
            else
            {
                valueScaleLengthPixels = this.ClientSize.Height - m_ScaleStartMarginPixels - m_ScaleEndMarginPixels;
            }
            if (valueScaleLengthPixels < this.AbsoluteMinimumMarkerGapPixels)
                valueScaleLengthPixels = (int)AbsoluteMinimumMarkerGapPixels;
            return valueScaleLengthPixels;
        }
        /// <summary>
        /// Scale pixels count from the scale start. With ReverseScale they are mirrored within the
        /// scale length before the margin is added. With length 470 and margin 10, scale pixel 100
        /// maps to client 110, or to 380 when reversed.
        /// </summary>
        private int ScalePixelToClientPixel(int scalePixel)
        {
            if (ReverseScale == true)
            {
                scalePixel = GetScaleLengthPixels() - scalePixel;
            }

            return scalePixel + GetScaleStartPixels();
        }
        /// <summary>
        /// This is the exact inverse of ScalePixelToClientPixel: remove the margin, then mirror if
        /// reversed. When reversed, client 380 gives 370 and then 470 - 370 = 100.
        /// </summary>
        private int ClientPixelToScalePixel(int clientPixel)
        {
            int scalePixel = clientPixel - GetScaleStartPixels();
            if (ReverseScale == true)
            {
                scalePixel = GetScaleLengthPixels() - scalePixel;
            }

            return scalePixel;
        }
        /// <summary>
        /// Returns DateTime.MinValue while the generator is not initialized. Otherwise it adds the
        /// generator's tick conversion of the pixel to the current start.
        /// </summary>
        private DateTime ScalePixelToScaleUnit(int scalePointPixel)
        {
            DateTime dScaleUnit = DateTime.MinValue;
            if (m_MarkerGenerator.Initialized == true)
            {
                dScaleUnit = this.StartUnits + TimeSpan.FromTicks(m_MarkerGenerator.PixelsToTicks(scalePointPixel));
            }

            return dScaleUnit;
        }
        private DateTime ClientPixelToScaleUnit(int clientPixel)
        {
            int scalePixel = ClientPixelToScalePixel(clientPixel);
            return ScalePixelToScaleUnit(scalePixel);
        }
        /// <summary>
        /// Shows a two-way arrow along the scale's axis whenever the mouse moves or presses over
        /// the control with interaction on.
        /// </summary>
        private void SetCursor(Point pt)
        {
            if (this.m_ScaleOrientation == Orientation.Vertical)
            {
                this.Cursor = Cursors.SizeNS;
            }
            else
            {
                this.Cursor = Cursors.SizeWE;
            }
            return;
        }
        /// <summary>
        /// Acts only when the generator reports a defined, positive count of at most two minor gaps
        /// per major gap. The minimum gap is then recomputed from label sizes without a marker
        /// recalculation, which is left to the caller.
        /// </summary>
        private void AdjustMinMarkerGapPixelsBasedOnLabelSpacing(DateTime dStartUnits, DateTime dEndUnits)
        {
            if (double.IsNaN(m_MarkerGenerator.NumberOfMinorGapsPerMajorGap) == true || m_MarkerGenerator.NumberOfMinorGapsPerMajorGap <= 0)
                return;

            if (m_MarkerGenerator.NumberOfMinorGapsPerMajorGap <= 2)
            {
                //At or past extremes of base 10 major markers are labelled
                double valueNewMinMarkerGapPixels = this.CalculateMinMarkerGapPixelsFromLabels(dStartUnits, dEndUnits);
                m_MarkerGenerator.SetMinMarkerGapPixelsWithoutRecalculatingScale(valueNewMinMarkerGapPixels);
            }
            return;
        }
        /// <summary>
        /// Measures the labels the start and end times would get, takes the larger extent along the
        /// scale axis plus 5 pixels, and divides by the minor gaps per major gap. This makes a
        /// major interval wide enough for one label. For example, widths 60 and 72 with horizontal
        /// text on a horizontal scale give 77, and 38.5 with 2 minor gaps per major gap. A NaN
        /// count returns the current minimum unchanged.
        /// </summary>
        private double CalculateMinMarkerGapPixelsFromLabels(DateTime dStartUnits, DateTime dEndUnits) //i.e. given the two time units what's the minimum pixel distance we must use for the minor interval
        {
            if (double.IsNaN(m_MarkerGenerator.NumberOfMinorGapsPerMajorGap) == true)
            {
                return m_MarkerGenerator.MinMarkerGapPixels;
            }

            string sText1 = string.Empty;
            string sText2 = string.Empty;
            string sDateTimeSection = string.Empty;

            if (this.AbbreviatedDateTime == true)
            {
                sText1 = m_MarkerGenerator.GenerateAbbreviatedScaleMarkerString(dStartUnits, out sDateTimeSection);
                sText2 = m_MarkerGenerator.GenerateAbbreviatedScaleMarkerString(dEndUnits, out sDateTimeSection);
            }
            else
            {
                sText1 = m_MarkerGenerator.GenerateTwoLineScaleMarkerString(dStartUnits);
                sText2 = m_MarkerGenerator.GenerateTwoLineScaleMarkerString(dEndUnits);
            }

            SizeF textSizeF1 = new SizeF(0, 0);
            SizeF textSizeF2 = new SizeF(0, 0);
            // This runs outside painting, so a temporary Graphics is created only for measuring
            // and is disposed straight away.
            using (Graphics grfx = this.CreateGraphics())
            {
                textSizeF1 = grfx.MeasureString(sText1, this.Font);
                textSizeF2 = grfx.MeasureString(sText2, this.Font);
            }

            //We need to work out the largest string extent (+ a bit for spacing) and divide that by the number of minor gaps per major gap
            double valueMaxStringPixelLength = Math.Max(textSizeF1.Width, textSizeF2.Width);
            // Width counts when the text lies along the scale. Height counts when it stands across
            // it: vertical text on a horizontal scale, or horizontal text on a vertical one.
            double valueMaxStringPixelHeight = Math.Max(textSizeF1.Height, textSizeF2.Height);

            double valueNewMinMarkerGapPixels = 0;
            if (m_ScaleOrientation == Orientation.Horizontal)
            {
                if (this.ScaleTextOrientation == Orientation.Horizontal)
                {
                    valueNewMinMarkerGapPixels = valueMaxStringPixelLength + 5;
                }
                else
                {
                    valueNewMinMarkerGapPixels = valueMaxStringPixelHeight + 5;
                }
            }
            else
            {
                if (this.ScaleTextOrientation == Orientation.Horizontal)
                {
                    valueNewMinMarkerGapPixels = valueMaxStringPixelHeight + 5;
                }
                else
                {
                    valueNewMinMarkerGapPixels = valueMaxStringPixelLength + 5;
                }
            }

            return valueNewMinMarkerGapPixels / m_MarkerGenerator.NumberOfMinorGapsPerMajorGap;
        }
        #endregion



        #region "Designer"

        /// <summary>
        /// Disposes the designer components when managed resources are being released, then lets
        /// the base control dispose itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// AutoScaleMode None stops the control from resizing itself for font or DPI changes, so
        /// the band geometry depends only on the size the host gives it. The other settings are the
        /// black background, steel-blue foreground, zero margin and default size.
        /// </summary>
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
    }
}
