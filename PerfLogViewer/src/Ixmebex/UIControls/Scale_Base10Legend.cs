/*
 * Draws an interactive ruler control and turns mouse drags on it into new scale values. A marker
 * generator object holds the start, span and pixel length of the scale and produces the list of
 * ticks; this control draws those ticks as lines and text and converts drags back into start and
 * span values. Three coordinate spaces meet here: client pixels, scale pixels counted from the
 * start margin (mirrored when ReverseScale is set), and scale units. The private helper chain
 * converts between them. SetScaleSize must run after any change to size, orientation, margins or
 * marker side, so that the generator's pixel span matches the control before painting or
 * converting. Left-drag pans, right-drag zooms about a chosen reference point, and a click outside
 * the scale band moves the guide; each step ends with a repaint and a ScaleChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

namespace Ixmebex.UIControls
{
    /// <summary>
    ///     <para>
    /// Scale consists of a minor, semi-major, and major tick marks with text under or right the major tick marks making up the legend.
    ///     </para>
    /// <para>
    /// This scale uses MarkerGenerators so that multiple scales can use the same mathematics.
    /// </para>
    /// </summary>
    public class Scale_Base10Legend : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Owns the scale state: start, span, pixel span, marker gaps and the tick list. Most
        /// public properties read or write it directly, so this control keeps no copy of the range
        /// itself.
        /// </summary>
        MarkerGenerator_Base10Legend m_MarkerGenerator = new MarkerGenerator_Base10Legend();

        /// <summary>
        /// When true, scale pixel s maps to length − s, so the start value is drawn at the far end
        /// of the ruler.
        /// </summary>
        bool m_ReverseScale = false;

        /// <summary>
        /// Defaults to Horizontal, the zero value of the enum, until a caller sets it.
        /// </summary>
        System.Windows.Forms.Orientation m_ScaleOrientation;

        /// <summary>
        /// Pixels left free before and after the ruler along its axis. The scale length is the
        /// client size minus both margins, e.g. 531 − 10 − 20 = 501 for a horizontal scale at the
        /// designer width.
        /// </summary>
        int m_ScaleEndMarginPixels = 20;
        int m_ScaleStartMarginPixels = 10;
        /// <summary>
        /// Tick lengths per marker style. The major length also sets how far every label sits from
        /// the scale line, and it adds to the thickness of both scale rectangles.
        /// </summary>
        int m_MarkerLengthMinor = 4;
        int m_MarkerLengthSemiMajor = 10;
        int m_MarkerLengthMajor = 16;

        Color m_ScaleTextColor = Color.SteelBlue;
        Color m_ScaleLinesColor = Color.SteelBlue;

        /// <summary>
        /// Band where the scale line and ticks are drawn, computed by SetScaleSize; one of its
        /// edges is the scale line. Mouse hit-testing and guide placement use GetScaleRectangle
        /// instead, which is sized from measured label text.
        /// </summary>
        Rectangle m_ScaleRectangle = new Rectangle(0, 0, 0, 0);

        private int m_GuideExtensionLineThickness = 5;
        private double m_GuideSize = 1;
        private Color m_GuideColor = Color.Orange;
        /// <summary>
        /// Template triangles whose tip at (0,0) marks the guide position. GuideSize scales them
        /// into the m_GuidePointing arrays; at 0.125 the upward one becomes (−16,−32), (16,−32),
        /// (0,0), an arrow 32 pixels wide and 32 tall.
        /// </summary>
        private readonly Point[] m_FixedGuidePointingUp = new Point[]
        {
            new Point(-128,-256),
            new Point(128,-256),
            new Point(0,0)
        };
        private readonly Point[] m_FixedGuidePointingDown = new Point[]
        {
            new Point(-128,256),
            new Point(128,256),
            new Point(0,0)
        };
        private readonly Point[] m_FixedGuidePointingRight = new Point[]
        {
            new Point(-256,-128),
            new Point(-256,128),
            new Point(0,0)
        };
        private readonly Point[] m_FixedGuidePointingLeft = new Point[]
        {
            new Point(256,-128),
            new Point(256,128),
            new Point(0,0)
        };
        /// <summary>
        /// Scaled copies that only the GuideSize setter fills. They stay all-zero until that setter
        /// runs, which the constructor ensures. GetGuidePolygonPoints clones them before
        /// offsetting, so these stay anchored at the origin.
        /// </summary>
        private Point[] m_GuidePointingUp = new Point[3];
        private Point[] m_GuidePointingDown = new Point[3];
        private Point[] m_GuidePointingRight = new Point[3];
        private Point[] m_GuidePointingLeft = new Point[3];

        string m_Label = string.Empty;

        /// <summary>
        /// Gesture flags. OnMouseDown sets at most one of them. OnMouseMove checks zoom, then pan,
        /// then guide drag, and OnMouseUp clears all three.
        /// </summary>
        bool m_bZooming = false;
        bool m_bPanning = false;
        bool m_bDraggingGuide = false;

        /// <summary>
        /// Captured at mouse-down: the unit and scale pixel under the cursor, and the unit and
        /// scale pixel of the zoom reference point. Zoom and pan compute from these fixed values
        /// rather than from the previous move, so rounding does not pile up over a long drag.
        /// </summary>
        double m_HitUnitAtBeginningOfDrag = 0;
        double m_HitPixelAtBeginningOfDrag = 0;
        double m_ZoomReferenceUnitAtBeginningOfDrag = 0;
        double m_ZoomReferencePixelAtBeginningOfDrag = 0;

        /// <summary>
        /// Guide position in scale units. Mouse handling clamps it to [StartUnits, StartUnits +
        /// SpanUnits]; the GuideUnits setter stores any value as given.
        /// </summary>
        double m_GuideUnits = 0;
        bool m_GuideVisible = false;
        bool m_GuideExtensionVisible = false;
        /// <summary>
        /// Pixel offset subtracted from the mouse coordinate while the guide is dragged; both
        /// mouse-down and mouse-up set it to 0.
        /// </summary>
        int m_GuideHitOffset = 0;

        /// <summary>
        /// Smallest span accepted. The SpanUnits setter throws below it, and zooming clamps to it.
        /// </summary>
        double m_MinSpanUnits = 0.000000001;

        /// <summary>
        /// When true, the scale line sits on the top (horizontal) or left (vertical) edge and ticks
        /// grow inward from it. Otherwise it sits on the bottom or right edge and ticks grow upward
        /// or leftward.
        /// </summary>
        bool m_bInvertMarkers = false;

        /// <summary>
        /// Vertical draws marker text unrotated. Horizontal rotates it by 90 or 270 degrees, which
        /// swaps the roles of text width and height in placement and spacing.
        /// </summary>
        Orientation m_ScaleTextOrientation = Orientation.Vertical;

        /// <summary>
        /// Selects which value of the range stays at its place during a right-drag zoom.
        /// </summary>
        ZoomReferencePoint m_ZoomReferencePoint = ZoomReferencePoint.StartPoint;

        /// <summary>
        /// Passed to GenerateScaleMarkerString for every painted marker and for the start and end
        /// strings measured for spacing and hit-testing.
        /// </summary>
        Dictionary<double, string> m_Legend = new Dictionary<double, string>();

        #region Nested Types
        /// <summary>
        /// Signature of ScaleChangedEvent. The args carry the reason plus the guide's unit value
        /// and client pixel at the moment of firing.
        /// </summary>
        public delegate void ScaleChangedDelegate(object sender, ScaleChangedEventArgs ea);

        /// <summary>
        /// StartPoint keeps StartUnits fixed while zooming, MidPoint keeps the centre value, and
        /// EndPoint keeps the end value.
        /// </summary>
        public enum ZoomReferencePoint
        {
            StartPoint = 0,
            MidPoint = 1,
            EndPoint = 2
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised after pans, zooms, guide moves, resizes and ReverseScale assignments. The
        /// StartUnits and SpanUnits setters do not raise it. Handler exceptions are swallowed in
        /// FireScaleChangedEvent.
        /// </summary>
        public event ScaleChangedDelegate ScaleChangedEvent;
        #endregion

        #region Constructors
        /// <summary>
        /// Double buffering avoids flicker from the many Refresh calls made during drags. GuideSize
        /// is assigned here because only its setter fills the scaled guide arrays; the field's
        /// initial 1 never reaches them.
        /// </summary>
        public Scale_Base10Legend()
        {
            InitializeComponent();

            DoubleBuffered = true;
            AllowUserInteraction = true;
            AllowScaleUserInteraction = true;
            Visited = false;

            GuideSize = 0.125;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the drawing band from the last SetScaleSize as a value copy. It is empty before
        /// the control's first load or resize.
        /// </summary>
        public Rectangle GetScaleRectanglePixels()
        {
            return m_ScaleRectangle;
        }

        /// <summary>
        /// Has the generator rebuild its tick list from its current start, span and pixel span,
        /// then repaints synchronously.
        /// </summary>
        public void CalculateScale()
        {
            if (m_MarkerGenerator != null)
            {
                m_MarkerGenerator.CalculateScale();
                Refresh();
            }
        }

        /// <summary>
        /// Recomputes the minimum marker gap from the label sizes of the current range. It has an
        /// effect only when the generator uses more than 0 and at most 2 minor gaps per major gap.
        /// It neither calls CalculateScale nor repaints, so callers do that afterwards.
        /// </summary>
        public void AutoAdjustMinMarkerGap()
        {
            AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + SpanUnits);
        }

        /// <summary>
        /// Maps m_GuideUnits through units, then scale pixels, then client pixels, so the margin
        /// and ReverseScale both apply. While the generator is uninitialized the unit step yields
        /// 0, and the result is the start margin (or the far end when reversed).
        /// </summary>
        public int GetGuideClientPixelPosition()
        {
            return ScaleUnitToClientPixel(m_GuideUnits);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter stores the caller's dictionary itself, so later edits to it show up in the
        /// next paint. No repaint happens here.
        /// </summary>
        public Dictionary<double, string> Legend
        {
            get { return m_Legend; }
            set { m_Legend = value; }
        }
        /// <summary>
        /// These pass-throughs write the generator directly, with no Refresh in this control;
        /// CalculateScale or a later change brings the effect on screen.
        /// </summary>
        public bool AbsoluteValue
        {
            get { return m_MarkerGenerator.AbsoluteValueMarker; }
            set { m_MarkerGenerator.AbsoluteValueMarker = value; }
        }
        public int NumberOfMinGaps
        {
            get { return m_MarkerGenerator.NumberOfMinorGapsPerMajorGap; }
            set { m_MarkerGenerator.NumberOfMinorGapsPerMajorGap = value; }
        }
        public bool DATObservationLegend
        {
            get { return m_MarkerGenerator.DATObservationMarker; }
            set { m_MarkerGenerator.DATObservationMarker = value; }
        }
        /// <summary>
        /// Equal values are skipped. The label-based gap is recomputed for the new range first, so
        /// it is already set when the generator takes the new start; then the control repaints. No
        /// ScaleChangedEvent is raised here; panning raises StartChanged itself.
        /// </summary>
        public double StartUnits
        {
            get { return m_MarkerGenerator.StartUnits; }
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
        /// Spans below MinSpanUnits are rejected with an Exception rather than clamped, unlike the
        /// zoom path; with the default minimum of 1e-9, a span of 0 or a negative span throws.
        /// Unlike StartUnits, an equal value still recomputes the gap and repaints.
        /// </summary>
        public double SpanUnits
        {
            get { return m_MarkerGenerator.SpanUnits; }
            set {
                if (value >= MinSpanUnits)
                {
                    AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + value);
                    m_MarkerGenerator.SpanUnits = value;
                    Refresh();
                }
                else
                    throw new System.Exception("SpanUnits < " + MinSpanUnits.ToString());
            }
        }

        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public bool GuideVisible
        {
            // Controls both drawing of the guide and whether clicks outside the scale band start a
            // guide drag.
            get { return m_GuideVisible; }
            set { m_GuideVisible = value; Refresh(); }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public bool GuideExtensionVisible
        {
            get { return m_GuideExtensionVisible; }
            set { m_GuideExtensionVisible = value; Refresh(); }
        }
        public int GuideExtensionLineThickness
        {
            get { return m_GuideExtensionLineThickness; }
            // Pen width of the extension line, and also the downward offset of the "Click & Drag"
            // text from the line's end.
            set { m_GuideExtensionLineThickness = value; Refresh(); }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public double GuideUnits
        {
            get { return m_GuideUnits; }
            // Stored without clamping to the range and without firing an event, unlike
            // mouse-driven moves.
            set { m_GuideUnits = value; Refresh(); }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public double GuideSize
        {
            get { return m_GuideSize; }
            set
            {
                // Rescales all four template triangles together and rounds each coordinate, e.g.
                // 0.125 × 256 = 32 and 0.125 × 128 = 16. A very small size rounds every point to
                // 0, and the arrow then has no area.
                m_GuideSize = value;
                
                for (int index = 0; index < m_FixedGuidePointingUp.Length; index++)
                {
                    m_GuidePointingUp[index].X = (int)Math.Round(m_FixedGuidePointingUp[index].X * m_GuideSize);
                    m_GuidePointingUp[index].Y = (int)Math.Round(m_FixedGuidePointingUp[index].Y * m_GuideSize);

                    m_GuidePointingDown[index].X = (int)Math.Round(m_FixedGuidePointingDown[index].X * m_GuideSize);
                    m_GuidePointingDown[index].Y = (int)Math.Round(m_FixedGuidePointingDown[index].Y * m_GuideSize);

                    m_GuidePointingRight[index].X = (int)Math.Round(m_FixedGuidePointingRight[index].X * m_GuideSize);
                    m_GuidePointingRight[index].Y = (int)Math.Round(m_FixedGuidePointingRight[index].Y * m_GuideSize);

                    m_GuidePointingLeft[index].X = (int)Math.Round(m_FixedGuidePointingLeft[index].X * m_GuideSize);
                    m_GuidePointingLeft[index].Y = (int)Math.Round(m_FixedGuidePointingLeft[index].Y * m_GuideSize);
                }

                Refresh();
            }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public Color GuideColor
        {
            get { return m_GuideColor; }
            set { m_GuideColor = value; Refresh(); }
        }

        public double MinSpanUnits
        {
            get { return m_MinSpanUnits; }
            // Changing the minimum does not re-check the current span against it.
            set { m_MinSpanUnits = value;Refresh(); }
        }

        public double MarkerGapUnits
        {
            get
            {
                // Read-only view of the generator's current gap between markers.
                return m_MarkerGenerator.MarkerGapUnits;
            }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public ZoomReferencePoint ZoomReference
        {
            get { return m_ZoomReferencePoint; }
            // Read at mouse-down, where it fixes the reference unit and pixel, and on each zoom
            // move, where it decides how the new start is placed.
            set { m_ZoomReferencePoint = value; }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public List<MarkerInfo_Base10Legend> MarkerInfo
        {
            // Exposes the generator's tick list, the same property the paint loop iterates.
            get { return m_MarkerGenerator.MarkerInfo_Base10Legend; }
        }
        public double MinMarkerGapPixels
        {
            // Setting an unchanged value does nothing. When the generator uses 2 or fewer minor
            // gaps per major gap, a value set here is replaced by the label-based gap on the next
            // resize, StartUnits or SpanUnits change.
            get { return m_MarkerGenerator.MinMarkerGapPixels; }
            set
            {
                if (value != m_MarkerGenerator.MinMarkerGapPixels)
                {
                    m_MarkerGenerator.MinMarkerGapPixels = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public double AbsoluteMinimumMarkerGapUnits
        {
            get { return m_MarkerGenerator.AbsoluteMinimumMarkerGapUnits; }
            set { m_MarkerGenerator.AbsoluteMinimumMarkerGapUnits = value; Refresh(); }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public double AbsoluteMinimumMarkerGapPixels
        {
            // Besides passing to the generator, this value is the floor for the scale length in
            // GetScaleLengthPixels, truncated to int.
            get { return m_MarkerGenerator.AbsoluteMinimumMarkerGapPixels; }
            set { m_MarkerGenerator.AbsoluteMinimumMarkerGapPixels = value; Refresh(); }
        }
        /// <summary>
        /// Optional text that is drawn along the edge of the scale, opposite from the scale.
        /// </summary>
        public string Label
        {
            // Drawn on the side opposite the ticks. An empty string or null skips it.
            get { return m_Label; }
            set { m_Label = value; Refresh(); }
        }

        public System.Windows.Forms.Orientation ScaleOrientation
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
                    // Only a real change reruns SetScaleSize, which switches the client dimension
                    // that gives the scale length and rebuilds the drawing band.
                    SetScaleSize();
                }
            }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public System.Windows.Forms.Orientation ScaleTextOrientation
        {
            get
            {
                return m_ScaleTextOrientation;
            }
            set
            {
                // Only repaints. The label-gap calculation and the hit band pick up the new
                // orientation on their next use.
                m_ScaleTextOrientation = value; Refresh();
            }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public bool AllowUserInteraction
        {
            // When false, every mouse handler returns early except OnMouseUp, which still clears
            // any drag state.
            get;
            set;
        }
        /// <summary>
        /// <para>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </para>
        /// This is designed to allow the guide to continue functioning while the scale is locked so that the guides can apply labels to chart lines (I.E. two speed downlog).
        /// </summary>
        public bool AllowScaleUserInteraction
        {
            // When false, pan and zoom are refused inside the scale band, even in the middle of a
            // drag, but clicks outside the band still move the guide.
            get;
            set;
        }
        /// <summary>
        /// Reverses the scale of pixels to user interaction units i.e. a pixel of 0 given how this scale has been with start with 100, meaning this scale is "reverse increasing".
        /// </summary>
        public bool ReverseScale
        {
            get { return m_ReverseScale; }
            // Raises Reversed even when the value is unchanged. Reversal lives only in the pixel
            // converters, so the generator's tick list needs no rebuild.
            set { m_ReverseScale = value; Refresh(); FireScaleChangedEvent(ScaleChangeReason.Reversed); }
        }
        /// <summary>
        /// NOTE:  THIS FUNCTIONALITY DOESN'T DO MUCH UNLESS YOU HOOK UP EVENTS AND RESPOND!
        /// </summary>
        public bool InvertMarkers
        {
            get { return m_bInvertMarkers; }
            // Reruns SetScaleSize because the drawing band moves to the other edge of the control.
            set { m_bInvertMarkers = value; SetScaleSize(); }
        }
        /// <summary>
        /// The color of the top and bottom labels for this scale.
        /// </summary>
        public Color ScaleTextColor
        {
            get { return m_ScaleTextColor; }
            set { m_ScaleTextColor = value; Refresh(); }
        }
        /// <summary>
        /// The color of the scale lines for this scale.
        /// </summary>
        public Color ScaleLinesColor
        {
            get { return m_ScaleLinesColor; }
            set { m_ScaleLinesColor = value; Refresh(); }
        }
        /// <summary>
        /// int pixel margin to start the scale marks at.
        /// </summary>
        public int ScaleStartMarginPixels
        {
            get { return m_ScaleStartMarginPixels; }
            // Margins feed the scale length, so SetScaleSize reruns and the generator's pixel span
            // follows.
            set { m_ScaleStartMarginPixels = value; SetScaleSize(); }
        }
        /// <summary>
        /// Int pixel margin to stop the scale marks at.
        /// </summary>
        public int ScaleEndMarginPixels
        {
            get { return m_ScaleEndMarginPixels; }
            set { m_ScaleEndMarginPixels = value; SetScaleSize(); }
        }
        public int MarkerLengthMinor
        {
            get { return m_MarkerLengthMinor; }
            // Tick length setters only repaint. SetScaleSize, which uses the major length for the
            // band thickness, is not rerun.
            set { m_MarkerLengthMinor = value; Refresh(); }
        }
        public int MarkerLengthSemiMajor
        {
            get { return m_MarkerLengthSemiMajor; }
            set { m_MarkerLengthSemiMajor = value; Refresh(); }
        }
        public int MarkerLengthMajor
        {
            get { return m_MarkerLengthMajor; }
            set { m_MarkerLengthMajor = value; Refresh(); }
        }

        public bool Visited { get; set; }
        #endregion

        #region Override Functions
        /// <summary>
        /// Paints in this order: scale line, ticks with their text, axis label, then the guide, so
        /// the guide is drawn on top. Until the generator reports Initialized, only the base paint
        /// runs.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            if (m_MarkerGenerator.Initialized)
            {
                int iScaleStartPixels = m_ScaleStartMarginPixels;
                // The line's length comes from the generator's pixel span, which SetScaleSize set
                // from the client size.
                int iScaleEndPixels = iScaleStartPixels + (int)Math.Round(m_MarkerGenerator.SpanPixels);

                System.Drawing.Graphics graphics = e.Graphics;
                graphics.TextRenderingHint = TextRenderingHint.SystemDefault;
                graphics.SmoothingMode = SmoothingMode.HighSpeed;

                // A pen width of 0 draws one-pixel lines in GDI+.
                using (Pen pen = new Pen(ScaleLinesColor, 0))
                {
                    int iScaleEdge = 0;

                    if (m_ScaleOrientation == System.Windows.Forms.Orientation.Horizontal)
                    {
                        // The line runs along the top edge when markers are inverted and along the
                        // bottom edge otherwise; ticks then grow from that edge into the band.
                        if (InvertMarkers)
                            iScaleEdge = m_ScaleRectangle.Top;
                        else
                            iScaleEdge = m_ScaleRectangle.Bottom;

                        graphics.DrawLine(pen,
                                        new Point(iScaleStartPixels, iScaleEdge),
                                        new Point(iScaleEndPixels, iScaleEdge));
                    }
                    else
                    {
                        if (InvertMarkers)
                            iScaleEdge = m_ScaleRectangle.Left;
                        else
                            iScaleEdge = m_ScaleRectangle.Right;

                        graphics

                            .DrawLine(pen,
                                        new Point(iScaleEdge, iScaleStartPixels),
                                        new Point(iScaleEdge, iScaleEndPixels));
                    }

                    foreach (MarkerInfo_Base10Legend markerInfo_Base10Legend in m_MarkerGenerator.MarkerInfo_Base10Legend)
                    {
                        // Generator pixels count from the scale start. Rounding and then
                        // ScalePixelToClientPixel add the margin and apply reversal; e.g. a marker
                        // at 100.4 with margin 10 lands at client pixel 110, or at 10 + 501 − 100
                        // = 411 when reversed with length 501.
                        int iScalePixel = ScalePixelToClientPixel((int)Math.Round(markerInfo_Base10Legend.Pixels));

                        int iTickMarkerLength = 0;
                        // A style not listed here keeps length 0 and draws no visible tick.
                        switch (markerInfo_Base10Legend.Style)
                        {
                            case MarkerStyle.Minor:
                                iTickMarkerLength = m_MarkerLengthMinor;
                                break;
                            case MarkerStyle.SemiMajor:
                                iTickMarkerLength = m_MarkerLengthSemiMajor;
                                break;
                            case MarkerStyle.Major:
                                iTickMarkerLength = m_MarkerLengthMajor;
                                break;
                        }

                        double dMarkerValue = markerInfo_Base10Legend.Units;
                        // Get the marker string for this marker label:
                        string sMarkerString = m_MarkerGenerator.GenerateScaleMarkerString(dMarkerValue, Legend);
                        // Get the width and height of that string in this device context pixels:
                        SizeF szMarkerStringSize = graphics.MeasureString(sMarkerString, this.Font);

                        // The tick runs from the scale line into the band: plus its length when
                        // inverted, minus otherwise. E.g. edge 60 with major length 16 gives a
                        // tick ending at 44.
                        int iScaleLinePixels = iScaleEdge;
                        int iTickMarkerEnd = iScaleLinePixels;
                        if (InvertMarkers)
                            iTickMarkerEnd = iTickMarkerEnd + iTickMarkerLength;
                        else
                            iTickMarkerEnd = iTickMarkerEnd - iTickMarkerLength;

                        // Text always sits beyond the major tick length, whatever this marker's
                        // style, so all labels line up. Unrotated text is centred on the tick by
                        // half its width; rotated text by half its height, because rotation swaps
                        // the axes.
                        Point pt = new Point();
                        if (m_ScaleOrientation == Orientation.Horizontal)
                        {
                            graphics.DrawLine(pen,
                                            new Point(iScalePixel, iScaleLinePixels),
                                            new Point(iScalePixel, iTickMarkerEnd));

                            if (InvertMarkers)
                            {
                                if (ScaleTextOrientation == Orientation.Vertical)
                                {
                                    pt.X = iScalePixel - (int)Math.Round(szMarkerStringSize.Width / 2);
                                    pt.Y = iScaleLinePixels + m_MarkerLengthMajor;
                                }
                                else
                                {
                                    pt.X = iScalePixel - (int)Math.Round(szMarkerStringSize.Height / 2);
                                    // Rotated 270° about pt, the text runs upward from pt, so pt
                                    // is pushed down by the text width to make the text end at the
                                    // major-tick distance.
                                    pt.Y = iScaleLinePixels + m_MarkerLengthMajor + (int)Math.Round((double)szMarkerStringSize.Width);
                                }
                            }
                            else
                            {
                                if (ScaleTextOrientation == Orientation.Vertical)
                                {
                                    pt.X = iScalePixel - (int)Math.Round(szMarkerStringSize.Width / 2);
                                    pt.Y = iScaleLinePixels - m_MarkerLengthMajor - (int)Math.Round((double)szMarkerStringSize.Height);
                                }
                                else
                                {
                                    pt.X = iScalePixel - (int)Math.Round(szMarkerStringSize.Height / 2);
                                    // Rotated text grows upward from pt and extends rightward by
                                    // its height, so anchoring it at the major-tick distance keeps
                                    // it clear of the ticks.
                                    pt.Y = iScaleLinePixels - m_MarkerLengthMajor;
                                }
                            }
                        }
                        else
                        {
                            graphics.DrawLine(pen,
                                            new Point(iScaleLinePixels, iScalePixel),
                                            new Point(iTickMarkerEnd, iScalePixel));

                            if (InvertMarkers)
                            {
                                if (ScaleTextOrientation == Orientation.Vertical)
                                {
                                    // For a vertical scale on the left edge, unrotated text starts
                                    // just past the major tick and is centred on the tick by half
                                    // its height.
                                    pt.X = iScaleLinePixels + m_MarkerLengthMajor;
                                    pt.Y = iScalePixel - (int)Math.Round(szMarkerStringSize.Height / 2);
                                }
                                else
                                {
                                    // Rotated 90°, the text runs downward and extends leftward by
                                    // its height from pt, so pt.X moves out by one height to keep
                                    // the text beyond the major tick.
                                    pt.X = iScaleLinePixels + m_MarkerLengthMajor + (int)Math.Round((double)szMarkerStringSize.Height);
                                    pt.Y = iScalePixel - (int)Math.Round(szMarkerStringSize.Width / 2);
                                }
                            }
                            else
                            {
                                if (ScaleTextOrientation == Orientation.Vertical)
                                {
                                    // Unrotated text to the left of a right-edge scale is
                                    // right-aligned to the major-tick distance by subtracting its
                                    // width.
                                    pt.X = iScaleLinePixels - m_MarkerLengthMajor - (int)Math.Round((double)szMarkerStringSize.Width);
                                    pt.Y = iScalePixel - (int)Math.Round(szMarkerStringSize.Height / 2);
                                }
                                else
                                {
                                    pt.X = iScaleLinePixels - m_MarkerLengthMajor - (int)Math.Round((double)szMarkerStringSize.Height);
                                    // Rotated 270°, the text runs upward from pt, so starting half
                                    // its width below the tick centres it.
                                    pt.Y = iScalePixel + (int)Math.Round(szMarkerStringSize.Width / 2);
                                }
                            }
                        }

                        if (markerInfo_Base10Legend.ShowLabel)
                        {
                            if (ScaleTextOrientation == Orientation.Vertical)
                            {
                                using (SolidBrush sb = new SolidBrush(ScaleTextColor))
                                {
                                    graphics.DrawString(sMarkerString, this.Font, sb, pt);
                                }
                            }
                            else
                            {
                                // save the current state
                                GraphicsContainer gcFirst = graphics.BeginContainer();
                                // Appending translate(−pt), rotate, then translate(+pt) rotates
                                // the drawing about pt itself, so pt stays the anchor. Horizontal
                                // scales always use 270°; vertical ones use 90° when inverted and
                                // 270° otherwise.
                                graphics.TranslateTransform(-pt.X, -pt.Y, MatrixOrder.Append);

                                float fRotation = 90;
                                if (m_ScaleOrientation == Orientation.Horizontal)
                                {
                                    if (InvertMarkers)
                                        fRotation = 270;
                                    else
                                        fRotation = 270;
                                }
                                else
                                {
                                    if (InvertMarkers)
                                        fRotation = 90;
                                    else
                                        fRotation = 270;
                                }
                                graphics.RotateTransform(fRotation, MatrixOrder.Append);

                                graphics.TranslateTransform(pt.X, pt.Y, MatrixOrder.Append);

                                using (SolidBrush sb = new SolidBrush(ScaleTextColor))
                                {
                                    graphics.DrawString(sMarkerString, this.Font, sb, pt);
                                }

                                // restore the current state
                                graphics.EndContainer(gcFirst);
                            }
                        }
                    }
                }

                // The axis label goes on the side opposite the ticks, 2 pixels in from the client
                // edge and centred along the control.
                if (!string.IsNullOrEmpty(m_Label))
                {
                    SizeF labelSize = graphics.MeasureString(m_Label, this.Font);

                    PointF pt;

                    if (m_ScaleOrientation == Orientation.Horizontal)
                    {
                        if (InvertMarkers)
                        {
                            // Markers at the top put the label at the bottom edge, raised by its
                            // height; otherwise it goes at the top edge.
                            pt = new PointF(((this.ClientRectangle.Width - labelSize.Width) / 2), (this.ClientRectangle.Bottom - (labelSize.Height)) - 2);
                        }
                        else
                        {
                            pt = new PointF(((this.ClientRectangle.Width - labelSize.Width) / 2), (this.ClientRectangle.Top + 2));
                        }

                        using (SolidBrush sb = new SolidBrush(ScaleTextColor))
                        {
                            graphics.DrawString(m_Label, this.Font, sb, pt);
                        }
                    }
                    else
                    {
                        if (InvertMarkers)
                        {
                            // Rotated 90°, the text runs downward from (H − w)/2 and so is
                            // centred; e.g. a height of 200 and a text width of 60 span it from 70
                            // to 130.
                            pt = new PointF(this.ClientRectangle.Right - labelSize.Height - 2, (this.ClientRectangle.Height - labelSize.Width) / 2);

                            // save the current state
                            GraphicsContainer gcFirst = graphics.BeginContainer();
                            graphics.TranslateTransform(-pt.X, -pt.Y, MatrixOrder.Append);
                            graphics.RotateTransform(90, MatrixOrder.Append);
                            graphics.TranslateTransform(pt.X, pt.Y, MatrixOrder.Append);

                            using (SolidBrush sb = new SolidBrush(ScaleTextColor))
                            {
                                graphics.DrawString(m_Label, this.Font, sb, pt);
                            }

                            // restore the current state
                            graphics.EndContainer(gcFirst);
                        }
                        else
                        {
                            // Rotated 270°, the text runs upward, so the anchor sits one text
                            // width lower, at (H − w)/2 + w, to stay centred; its height extends
                            // rightward from Left + 2.
                            pt = new PointF(this.ClientRectangle.Left + 2, (this.ClientRectangle.Height - labelSize.Width) / 2 + labelSize.Width);

                            // save the current state
                            GraphicsContainer gcFirst = graphics.BeginContainer();
                            graphics.TranslateTransform(-pt.X, -pt.Y, MatrixOrder.Append);
                            graphics.RotateTransform(270, MatrixOrder.Append);
                            graphics.TranslateTransform(pt.X, pt.Y, MatrixOrder.Append);

                            using (SolidBrush sb = new SolidBrush(ScaleTextColor))
                            {
                                graphics.DrawString(m_Label, this.Font, sb, pt);
                            }

                            // restore the current state
                            graphics.EndContainer(gcFirst);
                        }
                    }
                }
                
                // The container confines the smoothing-mode changes below to the guide;
                // EndContainer restores the earlier state.
                if (GuideVisible)
                {
                    // save the current state
                    GraphicsContainer gcFirst = graphics.BeginContainer();

                    Point ptLineFrom;
                    Point ptLineTo;
                    // The same geometry drives hover hit-testing through GetGuideBoundingBox, so
                    // what is drawn matches what reacts to the mouse.
                    Point[] points = GetGuidePolygonPoints(out ptLineFrom, out ptLineTo);

                    if (GuideExtensionVisible)
                    {
                        graphics.SmoothingMode = SmoothingMode.HighSpeed;
                        #region Draw Line to represent position on chart
                        using (Pen pen = new Pen(GuideColor, m_GuideExtensionLineThickness))
                        {
                            // The line runs from the arrow's base to the client edge beyond it.
                            graphics.DrawLine(pen,
                                ptLineFrom,
                                ptLineTo);                          
                        }
                        #endregion

                        #region Draw Label 
                        // A 7-point Arial font is created and disposed on each paint. The text
                        // goes just past the line's end, lowered by the line thickness.
                        using (Font sFont = new Font("Arial", 7))
                        {
                            using (SolidBrush sb = new SolidBrush(GuideColor))
                            {
                                graphics.DrawString("Click & Drag", sFont, sb, new PointF(ptLineTo.X, ptLineTo.Y + m_GuideExtensionLineThickness));
                            }
                        }
                        #endregion
                    }

                    #region Draw Guide
                    using (SolidBrush sb = new SolidBrush(GuideColor))
                    {
                        // Antialiasing applies only to the triangle, which is drawn after the
                        // extension line.
                        graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        graphics.FillPolygon(sb, points);
                    }
                    #endregion

                    // restore the current state
                    graphics.EndContainer(gcFirst);
                }
            }
        }

        /// <summary>
        /// Sizes the scale once the control loads, so the generator gets a pixel span from the real
        /// client size.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            SetScaleSize();
        }

        /// <summary>
        /// Order matters: SetScaleSize gives the generator its new pixel span, the label gap is
        /// then set for the current range, and only then are ticks recalculated and SizeChanged
        /// raised. SetScaleSize and CalculateScale each call Refresh, so a resize paints twice.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);

            SetScaleSize();
            AdjustMinMarkerGapPixelsBasedOnLabelSpacing(this.StartUnits, StartUnits + SpanUnits);
            CalculateScale();
            FireScaleChangedEvent(ScaleChangeReason.SizeChanged);
        }

        /// <summary>
        /// Inside the hit band, the left button starts a pan and the right button a zoom, with
        /// mouse capture so moves outside the control still arrive. Any other button records start
        /// values but sets no flag. Outside the band, with the guide shown, any button jumps the
        /// guide to the clicked value and starts a guide drag.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (!AllowUserInteraction)
                return;

            Rectangle scaleRect = GetScaleRectangle();
            Point mp = e.Location;

            if (scaleRect.Contains(mp))
            {//in the scale
                if (!AllowScaleUserInteraction)
                    return;

                if (scaleRect.Contains(e.Location))
                {
                    if (m_ScaleOrientation == Orientation.Vertical)
                        this.Cursor = Cursors.SizeNS;
                    else
                        this.Cursor = Cursors.SizeWE;
                }

                int iMousePixel = 0;
                if (e.Button == MouseButtons.Left)
                {
                    m_bPanning = true;
                    this.Capture = true;

                    if (m_ScaleOrientation == Orientation.Vertical)
                        iMousePixel = mp.Y;
                    else
                        iMousePixel = mp.X;
                }
                else if (e.Button == MouseButtons.Right)
                {
                    m_bZooming = true;
                    this.Capture = true;

                    if (m_ScaleOrientation == Orientation.Vertical)
                        iMousePixel = mp.Y;
                    else
                        iMousePixel = mp.X;
                }

                // The hit unit goes through the full client-to-unit chain. The hit pixel stays in
                // scale pixels, so the zoom can compare it with the reference pixel in the same
                // space.
                m_HitUnitAtBeginningOfDrag = ClientPixelToScaleUnit(iMousePixel);
                m_HitPixelAtBeginningOfDrag = ClientPixelToScalePixel(iMousePixel);

                // Reference pixels are scale pixels: 0, half the pixel span, or span − 1 for the
                // last pixel; e.g. span 501 gives 250.5 or 500.
                switch (ZoomReference)
                {
                    case ZoomReferencePoint.StartPoint:
                        m_ZoomReferenceUnitAtBeginningOfDrag = StartUnits;
                        m_ZoomReferencePixelAtBeginningOfDrag = 0;
                        break;
                    case ZoomReferencePoint.MidPoint:
                        m_ZoomReferenceUnitAtBeginningOfDrag = StartUnits + (SpanUnits / 2);
                        m_ZoomReferencePixelAtBeginningOfDrag = m_MarkerGenerator.SpanPixels / 2;
                        break;
                    case ZoomReferencePoint.EndPoint:
                        m_ZoomReferenceUnitAtBeginningOfDrag = StartUnits + SpanUnits;
                        m_ZoomReferencePixelAtBeginningOfDrag = m_MarkerGenerator.SpanPixels;
                        break;
                }
            }
            else if (GuideVisible)
            {
                double dGuideValue = 0;
                int iGuideValuePixel = 0;
                if (m_ScaleOrientation == Orientation.Vertical)
                {
                    iGuideValuePixel = mp.Y;
                    dGuideValue = ClientPixelToScaleUnit(iGuideValuePixel);
                }
                else
                {
                    iGuideValuePixel = mp.X;
                    dGuideValue = ClientPixelToScaleUnit(iGuideValuePixel);
                }

                m_GuideHitOffset = 0;

                // Holds the end value of the range. The clicked value is clamped into [StartUnits,
                // end], so a click past either end parks the guide there.
                double dScaleLengthInUnits = StartUnits + SpanUnits;

                if (dGuideValue < StartUnits)
                    dGuideValue = StartUnits;
                else if (dGuideValue > dScaleLengthInUnits)
                    dGuideValue = dScaleLengthInUnits;

                m_GuideUnits = dGuideValue;

                m_bDraggingGuide = true;
                this.Capture = true;

                Refresh();

                FireScaleChangedEvent(ScaleChangeReason.GuideMoved);
            }
        }

        /// <summary>
        /// Only one branch runs per move: zoom, pan, guide drag, or a cursor update when no gesture
        /// is active.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!AllowUserInteraction)
                return;

            Rectangle scaleRect = GetScaleRectangle();
            Point mp = e.Location;

            if (m_bZooming)
            {
                if (!AllowScaleUserInteraction)
                    return;

                ScaleChangeReason reason = ScaleChangeReason.Unknown;

                double dCurrentMousePixelValue = 0;
                if (m_ScaleOrientation == Orientation.Vertical)
                    dCurrentMousePixelValue = ClientPixelToScalePixel(mp.Y);
                else
                    dCurrentMousePixelValue = ClientPixelToScalePixel(mp.X);

                // Keeps the cursor at least half the minimum marker gap away from the reference
                // pixel, on the side where the drag began, so the divisor below cannot be zero or
                // change sign. E.g. a minimum gap of 20 with a StartPoint reference treats the
                // cursor as at pixel 10 or beyond.
                double dScalePixelsMinPositiveMousePixelChange = m_MarkerGenerator.MinMarkerGapPixels / 2;

                if (m_HitPixelAtBeginningOfDrag >= m_ZoomReferencePixelAtBeginningOfDrag)
                {// enlarging the scale
                    if (dCurrentMousePixelValue < (m_ZoomReferencePixelAtBeginningOfDrag + dScalePixelsMinPositiveMousePixelChange))
                        dCurrentMousePixelValue = m_ZoomReferencePixelAtBeginningOfDrag + dScalePixelsMinPositiveMousePixelChange;
                }
                else
                {// reducing the scale
                    if (dCurrentMousePixelValue > (m_ZoomReferencePixelAtBeginningOfDrag - dScalePixelsMinPositiveMousePixelChange))
                        dCurrentMousePixelValue = m_ZoomReferencePixelAtBeginningOfDrag - dScalePixelsMinPositiveMousePixelChange;
                }

                double dCurrentMousePixelValueDelta = dCurrentMousePixelValue - m_ZoomReferencePixelAtBeginningOfDrag;

                // The new span puts the unit grabbed at mouse-down under the cursor: (hitUnit −
                // refUnit) × spanPixels / (cursor − refPixel). E.g. start 0 and span 100 over 500
                // pixels, StartPoint reference, grab pixel 250 (unit 50 on a linear scale), drag
                // to 125: 50 × 500 / 125 = 200, so the range doubles.
                double dCurrentMouseUnitValueDelta = ((m_HitUnitAtBeginningOfDrag - m_ZoomReferenceUnitAtBeginningOfDrag) * m_MarkerGenerator.SpanPixels) / dCurrentMousePixelValueDelta;

                // Clamps to MinSpanUnits, e.g. when the grab point was the reference value itself
                // and the formula yields 0.
                if (dCurrentMouseUnitValueDelta < MinSpanUnits)
                    dCurrentMouseUnitValueDelta = MinSpanUnits;

                // Start and span are both set without recalculating, so the generator rebuilds its
                // ticks once below, after the gap has also been updated.
                m_MarkerGenerator.SetSpanUnitsWithoutRecalculatingScale(dCurrentMouseUnitValueDelta);

                double dStartUnits = double.NaN;
                // Start is placed so the reference value stays where it was: at the start itself,
                // half the new span before the middle, or one whole span before the end.
                switch (ZoomReference)
                {
                    case ZoomReferencePoint.StartPoint:
                        reason = ScaleChangeReason.SpanChanged;
                        dStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag;
                        break;
                    case ZoomReferencePoint.MidPoint:
                        reason = ScaleChangeReason.StartAndSpanChanged;
                        dStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag - (SpanUnits / 2);
                        break;
                    case ZoomReferencePoint.EndPoint:
                        reason = ScaleChangeReason.StartAndSpanChanged;
                        dStartUnits = m_ZoomReferenceUnitAtBeginningOfDrag - SpanUnits;
                        break;
                }

                m_MarkerGenerator.SetStartUnitsWithoutRecalculatingScale(dStartUnits);

                // The label gap follows the new range before the single CalculateScale.
                AdjustMinMarkerGapPixelsBasedOnLabelSpacing(StartUnits, StartUnits + SpanUnits);
                m_MarkerGenerator.CalculateScale();

                Refresh();

                FireScaleChangedEvent(reason);
            }
            else if (m_bPanning)
            {
                if (!AllowScaleUserInteraction)
                    return;

                int iCurrentMousePixel = 0;
                if (m_ScaleOrientation == Orientation.Vertical)
                    iCurrentMousePixel = mp.Y;
                else
                    iCurrentMousePixel = mp.X;

                // Shifts start by the difference between the grabbed unit and the unit now under
                // the cursor, which brings the grabbed unit back under it. E.g. with 500 pixels
                // for 100 units, grabbing unit 50 at pixel 250 and moving to pixel 300 (unit 60)
                // moves start from 0 to −10. The StartUnits setter already repaints.
                this.StartUnits = StartUnits + m_HitUnitAtBeginningOfDrag - ClientPixelToScaleUnit(iCurrentMousePixel);

                Refresh();

                FireScaleChangedEvent(ScaleChangeReason.StartChanged);
            }
            else if (m_bDraggingGuide)
            {
                double dGuideValue = 0;
                int iGuideValuePixel = 0;
                if (m_ScaleOrientation == Orientation.Vertical)
                {
                    // Uses the same client-to-unit conversion and clamping as the click in
                    // OnMouseDown.
                    iGuideValuePixel = mp.Y - m_GuideHitOffset;
                    dGuideValue = ClientPixelToScaleUnit(iGuideValuePixel);
                }
                else
                {
                    iGuideValuePixel = mp.X - m_GuideHitOffset;
                    dGuideValue = ClientPixelToScaleUnit(iGuideValuePixel);
                }

                double dScaleLengthInUnits = StartUnits + SpanUnits;

                if (dGuideValue < StartUnits)
                    dGuideValue = StartUnits;
                else if (dGuideValue > dScaleLengthInUnits)
                    dGuideValue = dScaleLengthInUnits;

                m_GuideUnits = dGuideValue;

                Refresh();

                FireScaleChangedEvent(ScaleChangeReason.GuideMoved);
            }
            else if (scaleRect.Contains(e.Location))
            {
                // With no gesture active only the cursor changes: a resize cursor over the band,
                // an arrow when scale interaction is locked, a hand anywhere else while the guide
                // is shown, and an arrow when it is not.
                if (!AllowScaleUserInteraction)
                {
                    this.Cursor = Cursors.Arrow;
                    return;
                }

                if (m_ScaleOrientation == Orientation.Vertical)
                    this.Cursor = Cursors.SizeNS;
                else
                    this.Cursor = Cursors.SizeWE;
            }
            else
            {
                if (GuideVisible)
                {
                    Rectangle guideBoundingRect = GetGuideBoundingBox();
                    if (guideBoundingRect.Contains(e.Location))
                    {
                        if (m_ScaleOrientation == Orientation.Vertical)
                            this.Cursor = Cursors.Hand;
                        else
                            this.Cursor = Cursors.Hand;
                    }
                    else
                        this.Cursor = Cursors.Hand;
                }
                else
                    this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Ends any active gesture and releases capture, even when user interaction is disabled. No
        /// event is raised here, because each move already reported its change.
        /// </summary>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);

            this.Capture = false;

            m_bPanning = false;
            m_bZooming = false;
            m_bDraggingGuide = false;

            m_GuideHitOffset = 0;
        }

        /// <summary>
        /// Disposes the designer container when disposing is true, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Designer defaults. AutoScaleMode None keeps the control from being rescaled by font or
        /// DPI, and 531×61 is only the starting size before the parent lays it out.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "Scale";
            this.Size = new System.Drawing.Size(531, 61);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Builds args only when there are subscribers. Any exception from building the args or
        /// from a handler is caught and written to the trace output, so it does not reach the
        /// paint, mouse or property code that fired the event.
        /// </summary>
        private void FireScaleChangedEvent(ScaleChangeReason reason)
        {
            try
            {
                if (ScaleChangedEvent != null)
                {
                    ScaleChangedEventArgs ea = new ScaleChangedEventArgs(reason);
                    ea.GuideValueUnits = m_GuideUnits;
                    ea.GuideClientPixelPosition = GetGuideClientPixelPosition();
                    ScaleChangedEvent(this, ea);
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.TraceError("ScaleChangedEvent handler failed ({0}): {1}", reason, ex);
            }
        }

        /// <summary>
        /// Rebuilds m_ScaleRectangle and passes the scale length to the generator, then repaints. A
        /// horizontal band is 1 + major tick + font height thick; e.g. 1 + 16 + 13 = 30 placed at Y
        /// = 61 − 30 − 1 = 30 in a 61-pixel control. A vertical band is 1 + major tick + four font
        /// heights wide.
        /// </summary>
        private void SetScaleSize()
        {
            int iScaleLengthPixels = 0;

            if (m_ScaleOrientation == System.Windows.Forms.Orientation.Horizontal)
            {
                iScaleLengthPixels = GetScaleLengthPixels();
                m_ScaleRectangle.X = GetScaleStartPixels();
                m_ScaleRectangle.Width = iScaleLengthPixels;
                if (InvertMarkers)
                {// scale and text towards top of control
                    m_ScaleRectangle.Height = 1 + m_MarkerLengthMajor + this.Font.Height;
                    m_ScaleRectangle.Y = 0;
                }
                else
                {// scale and text towards bottom of control
                    m_ScaleRectangle.Height = 1 + m_MarkerLengthMajor + this.Font.Height;
                    m_ScaleRectangle.Y = this.ClientSize.Height - m_ScaleRectangle.Height - 1;
                }
            }
            else
            {
                iScaleLengthPixels = GetScaleLengthPixels();
                m_ScaleRectangle.Y = GetScaleStartPixels();
                m_ScaleRectangle.Height = iScaleLengthPixels;
                if (InvertMarkers)
                {// scale and text towards left of control
                    m_ScaleRectangle.Width = 1 + m_MarkerLengthMajor + this.Font.Height * 4;
                    m_ScaleRectangle.X = 0;
                }
                else
                {// scale and text towards right of control
                    m_ScaleRectangle.Width = 1 + m_MarkerLengthMajor + this.Font.Height * 4;
                    m_ScaleRectangle.X = this.ClientSize.Width - m_ScaleRectangle.Width - 1;
                }
            }

            // OnPaint uses this pixel span for the line length, and the zoom math multiplies by
            // it.
            m_MarkerGenerator.SpanPixels = iScaleLengthPixels;

            this.Refresh();
        }

        /// <summary>
        /// Single source of the scale's start offset; every pixel conversion adds or subtracts it.
        /// </summary>
        private int GetScaleStartPixels()
        {
            int iScaleStartPixels = m_ScaleStartMarginPixels;

            return iScaleStartPixels;
        }

        /// <summary>
        /// Length along the axis is the client size minus both margins, floored at
        /// AbsoluteMinimumMarkerGapPixels so a tiny control never yields a zero or negative span.
        /// E.g. a 25-pixel-wide horizontal control gives 25 − 30 = −5, which is raised to the
        /// floor.
        /// </summary>
        private int GetScaleLengthPixels()
        {
            int iScaleLengthPixels = 0;

            if (m_ScaleOrientation == System.Windows.Forms.Orientation.Horizontal)
                iScaleLengthPixels = this.ClientSize.Width - m_ScaleStartMarginPixels - m_ScaleEndMarginPixels;
            else
                iScaleLengthPixels = this.ClientSize.Height - m_ScaleStartMarginPixels - m_ScaleEndMarginPixels;

            if (iScaleLengthPixels < AbsoluteMinimumMarkerGapPixels)
                iScaleLengthPixels = (int)AbsoluteMinimumMarkerGapPixels;

            return iScaleLengthPixels;
        }

        /// <summary>
        /// Controls reversal of the scale.
        /// </summary>
        /// <param name="scalePixel"></param>
        /// <returns></returns>
        private int ScalePixelToClientPixel(int scalePixel)
        {
            // Mirrors within the current length, so scale pixel 0 becomes the far end (with length
            // 501, 100 becomes 401); the start margin is then added.
            if (ReverseScale)
            {
                scalePixel = GetScaleLengthPixels() - scalePixel;
            }

            return scalePixel + GetScaleStartPixels();
        }

        /// <summary>
        /// Controls reversal of the scale.
        /// </summary>
        /// <param name="clientPixel"></param>
        /// <returns></returns>
        private int ClientPixelToScalePixel(int clientPixel)
        {
            // Removes the margin first and then mirrors, so it undoes ScalePixelToClientPixel for
            // integer pixels.
            int scalePixel = clientPixel - GetScaleStartPixels();

            if (ReverseScale)
            {
                scalePixel = GetScaleLengthPixels() - scalePixel;
            }

            return scalePixel;
        }

        /// <summary>
        /// Returns the scale unit
        /// </summary>
        /// <param name="scalePointPixel"></param>
        /// <returns></returns>
        private double ScalePixelToScaleUnit(int scalePointPixel)
        {
            double dScaleUnit = 0;

            // Returns 0 rather than StartUnits while the generator is uninitialized.
            if (m_MarkerGenerator.Initialized)
            {
                dScaleUnit = StartUnits + m_MarkerGenerator.PixelsToUnits(scalePointPixel);
            }

            return dScaleUnit;
        }

        private int ScaleUnitToScalePixel(double scaleUnit)
        {
            int iScalePixel = 0;

            if (m_MarkerGenerator.Initialized)
            {
                // Measures the unit distance from StartUnits and rounds to the nearest pixel;
                // while the generator is uninitialized the result is 0.
                iScalePixel = (int)Math.Round(m_MarkerGenerator.UnitsToPixels(scaleUnit - StartUnits));
            }

            return iScalePixel;
        }

        /// <summary>
        /// Client pixel to scale pixel (margin and reversal), then to units.
        /// </summary>
        private double ClientPixelToScaleUnit(int clientPixel)
        {
            int iScalePixel = ClientPixelToScalePixel(clientPixel);

            return ScalePixelToScaleUnit(iScalePixel);
        }

        /// <summary>
        /// Units to scale pixel, then to client pixel, the inverse of ClientPixelToScaleUnit up to
        /// rounding.
        /// </summary>
        private int ScaleUnitToClientPixel(double scaleUnit)
        {
            int iScalePixel = ScaleUnitToScalePixel(scaleUnit);

            return ScalePixelToClientPixel(iScalePixel);
        }

        /// <summary>
        /// Returns early when the minor-gap count is NaN or not positive. Only for counts up to 2
        /// is the label-based gap pushed to the generator; larger counts keep whatever
        /// MinMarkerGapPixels already holds.
        /// </summary>
        private void AdjustMinMarkerGapPixelsBasedOnLabelSpacing(double dStartUnits, double dEndUnits)
        {
            if (double.IsNaN(m_MarkerGenerator.NumberOfMinorGapsPerMajorGap) || m_MarkerGenerator.NumberOfMinorGapsPerMajorGap <= 0)
                return;

            if (m_MarkerGenerator.NumberOfMinorGapsPerMajorGap <= 2)
            {
                double dMinMarkerGapPixelsFromLabels = CalculateMinMarkerGapPixelsFromLabels(dStartUnits, dEndUnits);
                m_MarkerGenerator.SetMinMarkerGapPixelsWithoutRecalculatingScale(dMinMarkerGapPixelsFromLabels);
            }
        }

        /// <summary>
        /// Treats the labels at the two ends of the range as representative of all labels. It
        /// measures both in this control's font, takes the larger extent along the scale axis, adds
        /// 5 pixels and divides by the minor gaps per major gap. E.g. widest label 40 pixels,
        /// horizontal scale, unrotated text, 2 gaps: (40 + 5) / 2 = 22.5.
        /// </summary>
        private double CalculateMinMarkerGapPixelsFromLabels(double dStartUnits, double dEndUnits)
        {
            if (double.IsNaN(m_MarkerGenerator.NumberOfMinorGapsPerMajorGap))
                return m_MarkerGenerator.MinMarkerGapPixels;

            string sMarkerStartString = m_MarkerGenerator.GenerateScaleMarkerString(dStartUnits,Legend);
            string sMarkerEndString = m_MarkerGenerator.GenerateScaleMarkerString(dEndUnits,Legend);

            SizeF szMarkerStartStringSize = new SizeF(0, 0);
            SizeF szMarkerEndStringSize = new SizeF(0, 0);

            // CreateGraphics gives a device context for measuring outside a paint; the using block
            // disposes it at once.
            using (Graphics g = this.CreateGraphics())
            {
                szMarkerStartStringSize = g.MeasureString(sMarkerStartString, this.Font);
                szMarkerEndStringSize = g.MeasureString(sMarkerEndString, this.Font);
            }

            double dMaxWidth = Math.Max(szMarkerStartStringSize.Width, szMarkerEndStringSize.Width);
            double dMaxHeight = Math.Max(szMarkerStartStringSize.Height, szMarkerEndStringSize.Height);

            double dLabelRequiredPixelSpacing = 0;
            // Along a horizontal axis, unrotated text takes its width and rotated text its height;
            // on a vertical axis it is the other way round.
            if (m_ScaleOrientation == Orientation.Horizontal)
            {
                if (m_ScaleTextOrientation == Orientation.Vertical)
                    dLabelRequiredPixelSpacing = dMaxWidth + 5;
                else
                    dLabelRequiredPixelSpacing = dMaxHeight + 5;
            }
            else
            {
                if (m_ScaleTextOrientation == Orientation.Vertical)
                    dLabelRequiredPixelSpacing = dMaxHeight + 5;
                else
                    dLabelRequiredPixelSpacing = dMaxWidth + 5;
            }
            return dLabelRequiredPixelSpacing / m_MarkerGenerator.NumberOfMinorGapsPerMajorGap;
        }

        /// <summary>
        /// Hit-test band for pan and zoom and the anchor for the guide, recomputed on each call. It
        /// covers the whole client length along the axis and is as thick as the major tick plus 2
        /// plus the larger label extent across the axis. It is pinned to the right or bottom edge
        /// unless markers are inverted, when it stays at the client origin.
        /// </summary>
        private Rectangle GetScaleRectangle()
        {
            Rectangle rect = this.ClientRectangle;

            double dStartUnits = StartUnits;
            double dEndUnits = dStartUnits + SpanUnits;
            string sMarkerStartString = string.Empty;
            string sMarkerEndString = string.Empty;

            sMarkerStartString = m_MarkerGenerator.GenerateScaleMarkerString(dStartUnits, Legend);
            sMarkerEndString = m_MarkerGenerator.GenerateScaleMarkerString(dEndUnits, Legend);

            SizeF szMarkerStartStringSize = new SizeF(0, 0);
            SizeF szMarkerEndStringSize = new SizeF(0, 0);

            using (Graphics g = this.CreateGraphics())
            {
                szMarkerStartStringSize = g.MeasureString(sMarkerStartString, this.Font);
                szMarkerEndStringSize = g.MeasureString(sMarkerEndString, this.Font);
            }

            int iTextWidth = (int)Math.Ceiling(Math.Max(szMarkerStartStringSize.Width, szMarkerEndStringSize.Width));
            int iTextHeight = (int)Math.Ceiling(Math.Max(szMarkerStartStringSize.Height, szMarkerEndStringSize.Height));

            if (m_ScaleOrientation == System.Windows.Forms.Orientation.Vertical)
            {
                if (InvertMarkers)
                {
                    if (ScaleTextOrientation == Orientation.Vertical)
                        rect.Width = MarkerLengthMajor + 2 + iTextWidth;
                    else
                        rect.Width = MarkerLengthMajor + 2 + iTextHeight;
                }
                else
                {
                    if (ScaleTextOrientation == Orientation.Vertical)
                    {
                        rect.Width = MarkerLengthMajor + 2 + iTextWidth;
                        rect.X = this.ClientRectangle.Right - rect.Width;
                    }
                    else
                    {
                        rect.Width = MarkerLengthMajor + 2 + iTextHeight;
                        rect.X = this.ClientRectangle.Right - rect.Width;
                    }
                }
            }
            else
            {
                if (InvertMarkers)
                {
                    if (ScaleTextOrientation == Orientation.Vertical)
                        rect.Height = MarkerLengthMajor + 2 + iTextHeight;
                    else
                        rect.Height = MarkerLengthMajor + 2 + iTextWidth;
                }
                else
                {
                    if (ScaleTextOrientation == Orientation.Vertical)
                    {
                        rect.Height = MarkerLengthMajor + 2 + iTextHeight;
                        rect.Y = this.ClientRectangle.Bottom - rect.Height;
                    }
                    else
                    {
                        rect.Height = MarkerLengthMajor + 2 + iTextWidth;
                        rect.Y = this.ClientRectangle.Bottom - rect.Height;
                    }
                }
            }

            return rect;
        }

        /// <summary>
        /// Smallest rectangle holding the arrow triangle and both ends of the extension line,
        /// whether or not the extension is drawn.
        /// </summary>
        private Rectangle GetGuideBoundingBox()
        {
            Point ptLineFrom;
            Point ptLineTo;
            Point[] points = GetGuidePolygonPoints(out ptLineFrom, out ptLineTo);


            // Starts from opposite extremes so the first point sets all four bounds.
            int iLeft = int.MaxValue;
            int iRight = -int.MaxValue;
            int itop = int.MaxValue;
            int iBottom = -int.MaxValue;
            foreach (Point pt in points)
            {
                if (pt.X > iRight)
                    iRight = pt.X;
                if (pt.X < iLeft)
                    iLeft = pt.X;

                if (pt.Y > iBottom)
                    iBottom = pt.Y;
                if (pt.Y < itop)
                    itop = pt.Y;
            }

            if (ptLineFrom.X > iRight)
                iRight = ptLineFrom.X;
            if (ptLineFrom.X < iLeft)
                iLeft = ptLineFrom.X;

            if (ptLineFrom.Y > iBottom)
                iBottom = ptLineFrom.Y;
            if (ptLineFrom.Y < itop)
                itop = ptLineFrom.Y;

            if (ptLineTo.X > iRight)
                iRight = ptLineTo.X;
            if (ptLineTo.X < iLeft)
                iLeft = ptLineTo.X;

            if (ptLineTo.Y > iBottom)
                iBottom = ptLineTo.Y;
            if (ptLineTo.Y < itop)
                itop = ptLineTo.Y;

            Rectangle rect = new Rectangle(iLeft, itop, iRight - iLeft, iBottom - itop);

            return rect;
        }

        /// <summary>
        /// The arrow's tip sits at the guide's client pixel on the hit band's edge that faces the
        /// rest of the control, with its body outside the band. The extension line runs from the
        /// base's coordinate to the client edge. Cloning copies the Point structs, so offsetting
        /// the copies leaves the scaled templates unchanged.
        /// </summary>
        private Point[] GetGuidePolygonPoints(out Point linePt1, out Point linePt2)
        {
            Rectangle scaleRectangle = GetScaleRectangle();
            int iGuideValuePixel = ScaleUnitToClientPixel(m_GuideUnits);

            Point[] points = new Point[3];

            if (m_ScaleOrientation == System.Windows.Forms.Orientation.Vertical)
            {
                if (InvertMarkers)
                {
                    points = (Point[])m_GuidePointingLeft.Clone();

                    for (int index = 0; index < points.Length; index++)
                    {
                        points[index].Y += iGuideValuePixel;
                        points[index].X += scaleRectangle.Right;
                    }

                    linePt1 = new Point(points[0].X, iGuideValuePixel);
                    linePt2 = new Point(this.ClientRectangle.Right, iGuideValuePixel);
                }
                else
                {
                    points = (Point[])m_GuidePointingRight.Clone();

                    for (int index = 0; index < points.Length; index++)
                    {
                        points[index].Y += iGuideValuePixel;
                        points[index].X += scaleRectangle.Left;
                    }

                    linePt1 = new Point(points[0].X, iGuideValuePixel);
                    linePt2 = new Point(this.ClientRectangle.Left, iGuideValuePixel);
                }
            }
            else
            {
                if (InvertMarkers)
                {
                    points = (Point[])m_GuidePointingDown.Clone();

                    for (int index = 0; index < points.Length; index++)
                    {
                        points[index].X += iGuideValuePixel;
                        points[index].Y += scaleRectangle.Bottom;
                    }

                    linePt1 = new Point(iGuideValuePixel, points[0].Y);
                    linePt2 = new Point(iGuideValuePixel, this.ClientRectangle.Bottom);
                }
                else
                {
                    points = (Point[])m_GuidePointingUp.Clone();

                    for (int index = 0; index < points.Length; index++)
                    {
                        points[index].X += iGuideValuePixel;
                        points[index].Y += scaleRectangle.Top;
                    }

                    linePt1 = new Point(iGuideValuePixel, points[0].Y);
                    linePt2 = new Point(iGuideValuePixel, this.ClientRectangle.Top);
                }
            }

            return points;
        }
        #endregion
    }
}
