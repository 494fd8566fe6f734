/*
 * Draws two tilt readings as points on a circular bullseye inside a compass ring, and keeps every
 * shape laid out as the control resizes, zooms and rotates. Callers push roll and pitch through
 * UpdateBopRollPitch and UpdateLFJRollPitch. Each stores the reading in the shapes' Tag, pushes
 * the previous reading into a fading trail, optionally rescales, then redraws the scale rings and
 * repositions the content from those Tags. UpdateCourseToSteer and UpdateBopHeading only apply
 * render-transform rotations to whole canvases and labels. UserControl_SizeChanged is the full
 * relayout that most setters call, and it schedules one delayed repeat so that sizes measured by
 * layout are picked up; the nested ScaleRing class supplies rings on a 1-2-5 sequence of decades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Ixmebex.UIControls
{
    public partial class WpfMRAMControl2 : UserControl
    {
        /// <summary>
        /// Compass labels in placement order: index i sits i * 45 degrees counter-clockwise from
        /// the top, so index 1 is upper-left. UpdateCompass, SetCompassNSEW and SetCompassNumeric
        /// all rely on this order and on one entry per compass text block.
        /// </summary>
        private string[] m_NSEWDirections = { "N", "NW", "W", "SW", "S", "SE", "E", "NE" };
        /// <summary>
        /// Numeric twin of the array above, entry for entry. Its length sets how many compass
        /// labels Initialize creates and the 360 / 8 = 45 degree label spacing in UpdateCompass.
        /// </summary>
        private string[] m_NumericalDirections = { "0", "315", "270", "225", "180", "135", "90", "45" };
        /// <summary>
        /// UpdateAttitudeScale tries this many rings per update, stepping down the 1-2-5 sequence
        /// from the largest ring that fits; rings that come out under 40 pixels are dropped.
        /// </summary>
        private const int m_MaxVisibleScaleRings = 4;
        /// <summary>
        /// Fraction of the outer compass diameter used for the attitude circle, e.g. an outer
        /// diameter of 400 px gives 288.
        /// </summary>
        const double m_dAttitudeDisplayRatio = 0.72;
        /// <summary>
        /// Fraction for the inner compass ring where the labels sit (400 gives 360); UpdateCompass
        /// also uses it as the radius fraction where every tick starts.
        /// </summary>
        const double m_dCompassDisplayRatio = 0.9;
        /// <summary>
        /// Upper bound in pixels for the large BOP and LFJ discs; GetMainPointDiametre also falls
        /// back to it while the attitude diameter is still zero before layout.
        /// </summary>
        const int m_nMaxMainPointDiametre = 60;
        /// <summary>
        /// Only the mouse wheel handler consults this flag; the click that toggles compass labels
        /// does not.
        /// </summary>
        bool m_bAllowUserInteraction = true;
        /// <summary>
        /// Tracks which label set the last click chose; only the course-to-steer canvas click
        /// handler flips it.
        /// </summary>
        private bool m_bShowNumericCompass = false;
        /// <summary>
        /// When true the compass ring turns so that the course to steer points up; when false north
        /// stays up and the attitude content turns by the BOP heading (see UpdateBopHeading).
        /// </summary>
        bool m_bBowUp = false;
        /// <summary>
        /// Last course to steer and BOP heading in degrees, kept within 0..360.
        /// UserControl_SizeChanged reapplies both after every relayout, because rotation pivots
        /// depend on the current element sizes.
        /// </summary>
        double m_dCourseToSteer;
        double m_dBopHeading;
        /// <summary>
        /// Maximum number of trail dots per point; a trail grows by one dot per update until it
        /// reaches this count, then shifts.
        /// </summary>
        int m_nBopSnailTrailLength = 10;
        int m_nLFJSnailTrailLength = 10;
        const int m_nBopSnailTrailDiameter = 5;
        const int m_nLFJSnailTrailDiameter = 5;
        /// <summary>
        /// When true, each roll/pitch update may widen, or slowly narrow, m_dRangeDiameterUnits
        /// through CalculateAutoScaleParameters.
        /// </summary>
        bool m_bAutoScale = true;
        /// <summary>
        /// Data units from the centre to the edge of the attitude circle. Content is mapped at
        /// attitude diameter / (2 * this) pixels per unit, so a reading of this size lands on the
        /// circle. It starts tiny and is raised by auto-scale, the mouse wheel or the property.
        /// </summary>
        double m_dRangeDiameterUnits = 0.001;
        /// <summary>
        /// Floor that auto-scale never narrows below, so near-zero readings cannot zoom in without
        /// limit.
        /// </summary>
        double m_dMinimumAutoScaleRangeDiameterUnits = 1.0;
        /// <summary>
        /// With 8 directions this gives 8 * 3 * 3 = 72 compass ticks, 5 degrees apart. Every 9th
        /// tick (45 degrees) is thick and lines up with a label; every 3rd (15 degrees) is involved
        /// in the tick-length choice in UpdateCompass.
        /// </summary>
        int m_nMinorPerMajorMarkers = 3;
        int m_nMicroPerMinorMarkers = 3;
        /// <summary>
        /// Recent maximum ranges for the auto-scale average; CalculateAutoScaleParameters trims the
        /// list to the single latest entry.
        /// </summary>
        List<double> m_RangeFilter = new List<double>();
        /// <summary>
        /// Label placed just above the BOP heading triangle. It is attached to the content canvas
        /// with the BOP shapes on the first BOP reading, so it turns with that canvas.
        /// </summary>
        TextBlock m_BopHeadingTextBlock = new TextBlock();
        TextBlock m_BopTextBlock = new TextBlock();
        /// <summary>
        /// Large translucent disc and small solid dot drawn at the same BOP reading. The large
        /// disc's Parent and Tag also act as the flags for whether a BOP reading has arrived.
        /// </summary>
        Ellipse m_BopPointLarge = new Ellipse();
        Ellipse m_BopPointSmall = new Ellipse();
        /// <summary>
        /// Trail dots, newest first: index 0 holds the previous reading and the last index the
        /// oldest, which the fade makes fully transparent.
        /// </summary>
        List<Ellipse> m_BopSnailTrail = new List<Ellipse>();
        TextBlock m_LFJTextBlock = new TextBlock();
        Ellipse m_LFJPointLarge = new Ellipse();
        Ellipse m_LFJPointSmall = new Ellipse();
        List<Ellipse> m_LFJSnailTrail = new List<Ellipse>();
        /// <summary>
        /// Dashed rings centred on the BOP reading. Their diameters come from the warning and
        /// critical tilt values, so each radius equals that tilt in data units. They are added to
        /// the canvas only on the first BOP update.
        /// </summary>
        Ellipse m_WarningCircle = new Ellipse();
        Ellipse m_CriticalCircle = new Ellipse();
        List<TextBlock> m_CompassTextBlock = new List<TextBlock>();
        List<Line> m_CompassMarkers = new List<Line>();
        /// <summary>
        /// Course-to-steer triangle on its own canvas above the attitude circle, and BOP heading
        /// triangle inside the circle on the content canvas. Initialize gives both three
        /// placeholder points, which later code overwrites by index.
        /// </summary>
        Polygon m_CourseToSteerArrow = new Polygon();
        Polygon m_BopHeadingArrow = new Polygon();
        /// <summary>
        /// Both flags start true, but the red no-data colouring is applied only when the property
        /// setters run.
        /// </summary>
        bool m_bBopNoData = true;
        bool m_bLFJNoData = true;
        /// <summary>
        /// Tilt thresholds in the same units as roll and pitch, used only to size the warning and
        /// critical rings; a change takes effect on the next relayout or data update.
        /// </summary>
        double m_WarningAlarmDifferentialTilt;
        double m_CriticalAlarmDifferentialTilt;
        bool m_bWarningAlarmEnabled;
        bool m_bCriticalAlarmEnabled;
        Line m_HorizBullsEyeLine = new Line();
        Line m_VertBullsEyeLine = new Line();
        Ellipse m_BoundingAttitudeCircle = new Ellipse();
        Ellipse m_BoundingCompassCircle = new Ellipse();
        /// <summary>
        /// Rings currently on the scales canvas. They are reused between updates when their rule
        /// index and multiplier match, so they are not rebuilt every frame.
        /// </summary>
        List<ScaleRing> m_ScaleRings = new List<ScaleRing>();
        /// <summary>
        /// Alternates on each UserControl_SizeChanged call. A call that finds it false sets it and
        /// starts the timer; the next call clears it and does not restart the timer, so one
        /// external relayout produces one delayed repeat.
        /// </summary>
        bool m_bInternalResizeTrigger;
        /// <summary>
        /// Render-priority timer that runs the delayed repeat relayout once, after layout has
        /// measured the text and canvas sizes.
        /// </summary>
        DispatcherTimer m_InternalResizeTimer = new DispatcherTimer(DispatcherPriority.Render);

        // Brushes
        SolidColorBrush m_CourseToSteerArrowBrush = new SolidColorBrush(Colors.Yellow);
        /// <summary>
        /// Colour for scale ring labels and for the thick 45 degree compass ticks.
        /// </summary>
        SolidColorBrush m_ScaleTextBrush = new SolidColorBrush(Colors.LightSkyBlue);
        /// <summary>
        /// Default fills: large discs are half transparent (alpha 128) and small dots opaque. Trail
        /// dots take the large fill's RGB with their own computed alpha.
        /// </summary>
        SolidColorBrush m_BopPointLargeFill = new SolidColorBrush(Color.FromArgb(128, 60, 160, 220));
        SolidColorBrush m_BopPointSmallFill = new SolidColorBrush(Color.FromArgb(255, 0, 160, 255));
        SolidColorBrush m_LFJPointLargeFill = new SolidColorBrush(Color.FromArgb(128, 60, 220, 160));
        SolidColorBrush m_LFJPointSmallFill = new SolidColorBrush(Color.FromArgb(255, 0, 255, 160));

        /// <summary>
        /// InitializeComponent must come first because it creates the named XAML elements that
        /// Initialize styles and fills. Initialize must run before any update method, because those
        /// methods index into the compass and triangle collections it builds.
        /// </summary>
        public WpfMRAMControl2()
        {
            InitializeComponent();
            Initialize();

            // Set up the resize timer to wait 50ms after the last size change event
            m_InternalResizeTimer.Interval = new System.TimeSpan(0, 0, 0, 0, 50);
            // The tick handler stops the timer itself, so each Start yields one tick.
            m_InternalResizeTimer.Tick += new EventHandler(m_InternalResizeTimer_Tick);
        }

        # region Public properties
        /// <summary>
        /// Read only by the mouse wheel zoom handler.
        /// </summary>
        public bool AllowUserInteraction
        { get { return m_bAllowUserInteraction; } set { m_bAllowUserInteraction = value; } }

        /// <summary>
        /// Turning auto-scale on recomputes the range from the current readings and redraws rings
        /// and content at once; turning it off keeps the current range as it is.
        /// </summary>
        public bool AutoScale
        {
            get { return m_bAutoScale; }
            set
            {
                m_bAutoScale = value;
                if (m_bAutoScale)
                {
                    // Returns without change if no reading has arrived yet.
                    CalculateAutoScaleParameters();
                    int nAttitudeDiameter = GetAttitudeDiameter();
                    UpdateAttitudeScale(nAttitudeDiameter);
                    UpdateAttitudeContent(nAttitudeDiameter);
                }
            }
        }

        /// <summary>
        /// Shows or hides the critical ring. Hidden keeps its layout slot, and the ring still
        /// appears only after a BOP reading has added it to the canvas.
        /// </summary>
        public bool CriticalAlarmEnabled
        {
            get { return m_bCriticalAlarmEnabled; }
            set
            {
                m_bCriticalAlarmEnabled = value;
                if (m_bCriticalAlarmEnabled)
                    m_CriticalCircle.Visibility = Visibility.Visible;
                else
                    m_CriticalCircle.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Warning counterpart of CriticalAlarmEnabled; neither flag affects how the rings are
        /// sized.
        /// </summary>
        public bool WarningAlarmEnabled
        {
            get { return m_bWarningAlarmEnabled; }
            set
            {
                m_bWarningAlarmEnabled = value;
                if (m_bWarningAlarmEnabled)
                    m_WarningCircle.Visibility = Visibility.Visible;
                else
                    m_WarningCircle.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Reports and sets the visibility of the whole arrow canvas, then runs a full relayout.
        /// </summary>
        public bool CourseToSteerVisible
        {
            get
            {
                if (m_CourseToSteerArrowCanvas.Visibility != Visibility.Visible)
                    return false;
                else
                    return true;
            }
            set
            {
                Visibility visibility;
                if (value) visibility = Visibility.Visible; else visibility = Visibility.Hidden;
                m_CourseToSteerArrowCanvas.Visibility = visibility;
                UserControl_SizeChanged(null, null);
            }
        }
        /// <summary>
        /// Visibility follows the large BOP disc; the setter keeps the small dot and the label in
        /// step with it.
        /// </summary>
        public bool BopVisible
        {
            get
            {
                if (m_BopPointLarge.Visibility != Visibility.Visible)
                    return false;
                else
                    return true;
            }
            set
            {
                Visibility visibility;
                if (value) visibility = Visibility.Visible; else visibility = Visibility.Hidden;
                m_BopPointLarge.Visibility = visibility;
                m_BopPointSmall.Visibility = visibility;
                m_BopTextBlock.Visibility = visibility;
                // Setting the trail length to 0 removes every trail dot from the list and the
                // canvas. The old length is then restored, so the trail regrows from empty when
                // the point is shown again.
                if (value == false)
                {
                    int nTrailLength = BopSnailTrailLength;
                    BopSnailTrailLength = 0;
                    BopSnailTrailLength = nTrailLength; // Ensure previous points are deleted
                }
                // The triangle itself is shown only while both the BOP and LFJ discs are visible,
                // independent of the canvas visibility set by CourseToSteerVisible.
                UpdateCourseToSteerVisibility(); // In case it's used during this frame
                UserControl_SizeChanged(null, null);
            }
        }
        /// <summary>
        /// Mirrors BopVisible for the LFJ disc, dot, label and trail.
        /// </summary>
        public bool LFJVisible
        {
            get
            {
                if (m_LFJPointLarge.Visibility != Visibility.Visible)
                    return false;
                else
                    return true;
            }
            set
            {
                Visibility visibility;
                if (value) visibility = Visibility.Visible; else visibility = Visibility.Hidden;
                m_LFJPointLarge.Visibility = visibility;
                m_LFJPointSmall.Visibility = visibility;
                m_LFJTextBlock.Visibility = visibility;
                if (value == false)
                {
                    int nTrailLength = LFJSnailTrailLength;
                    LFJSnailTrailLength = 0;
                    LFJSnailTrailLength = nTrailLength; // Ensure previous points are deleted
                }
                UpdateCourseToSteerVisibility(); // In case it's used during this frame
                UserControl_SizeChanged(null, null);
            }
        }

        /// <summary>
        /// Acts on the polygon, not on its canvas. Both discs must be visible, so hiding either
        /// point hides the arrow.
        /// </summary>
        private void UpdateCourseToSteerVisibility()
        {
            Visibility visibility;
            if (m_BopPointLarge.Visibility == Visibility.Visible && m_LFJPointLarge.Visibility == Visibility.Visible)
                visibility = Visibility.Visible;
            else
                visibility = Visibility.Hidden;
            m_CourseToSteerArrow.Visibility = visibility;
        }

        /// <summary>
        /// True recolours the BOP disc and dot orange-red at alpha 164 and the label red; false
        /// restores the configured fills and the control's Foreground. Either way a relayout
        /// follows.
        /// </summary>
        public bool BopNoData
        {
            get { return m_bBopNoData; }
            set
            {
                m_bBopNoData = value;
                if (m_bBopNoData)
                {
                    Color NoDataColor = Colors.OrangeRed; // Sets the Data From Bop is not Valid Color to red
                    // A new brush on each call, built from the OrangeRed RGB with alpha 164, about
                    // 64 percent opaque.
                    SolidColorBrush NoDataBrush = new SolidColorBrush(Color.FromArgb(164, NoDataColor.R, NoDataColor.G, NoDataColor.B));
                    m_BopPointLarge.Fill = NoDataBrush;
                    m_BopPointSmall.Fill = NoDataBrush;
                    m_BopTextBlock.Foreground = Brushes.Red;
                }
                else
                {
                    m_BopPointLarge.Fill = BopPointLargeFill;
                    m_BopPointSmall.Fill = BopPointSmallFill;
                    m_BopTextBlock.Foreground = this.Foreground;
                }

                UserControl_SizeChanged(null, null);
            }
        }

        /// <summary>
        /// Same as BopNoData, except that the restored LFJ label colour is the small LFJ fill
        /// rather than Foreground, matching Initialize and UpdateColors.
        /// </summary>
        public bool LFJNoData
        {
            get { return m_bLFJNoData; }
            set
            {
                m_bLFJNoData = value;
                if (m_bLFJNoData)
                {
                    Color NoDataColor = Colors.OrangeRed; // Sets the Data From LFJ is not Valid Color to red
                    SolidColorBrush NoDataBrush = new SolidColorBrush(Color.FromArgb(164, NoDataColor.R, NoDataColor.G, NoDataColor.B));
                    m_LFJPointLarge.Fill = NoDataBrush;
                    m_LFJPointSmall.Fill = NoDataBrush;
                    m_LFJTextBlock.Foreground = Brushes.Red;
                }
                else
                {
                    m_LFJPointLarge.Fill = LFJPointLargeFill;
                    m_LFJPointSmall.Fill = LFJPointSmallFill;
                    m_LFJTextBlock.Foreground = LFJPointSmallFill;
                }

                UserControl_SizeChanged(null, null);
            }
        }
        /// <summary>
        /// Sets the zoom directly and redraws crosshairs, rings and content; with AutoScale on, the
        /// next roll/pitch update may override it.
        /// </summary>
        public double RangeDiameterUnits
        {
            get { return m_dRangeDiameterUnits; }
            set
            {
                m_dRangeDiameterUnits = value;
                int nAttitudeDiameter = GetAttitudeDiameter();
                UpdateAttitudeCrossHairs(nAttitudeDiameter);
                UpdateAttitudeScale(nAttitudeDiameter);
                UpdateAttitudeContent(nAttitudeDiameter);
            }
        }

        /// <summary>
        /// Raising the floor reruns the auto-scale calculation at once, even with AutoScale off.
        /// Provided a reading exists, the range is lifted to the new floor either way.
        /// </summary>
        public double MinimumAutoScaleRangeDiameterUnits
        {
            get { return m_dMinimumAutoScaleRangeDiameterUnits; }
            set
            {
                m_dMinimumAutoScaleRangeDiameterUnits = value;
                CalculateAutoScaleParameters();
                int nAttitudeDiameter = GetAttitudeDiameter();
                UpdateAttitudeCrossHairs(nAttitudeDiameter);
                UpdateAttitudeScale(nAttitudeDiameter);
                UpdateAttitudeContent(nAttitudeDiameter);
            }
        }

        /// <summary>
        /// Changes only which rotations UpdateCourseToSteer and UpdateBopHeading apply; the
        /// relayout reapplies both.
        /// </summary>
        public bool BowUp
        {
            get { return m_bBowUp; }
            set
            {
                m_bBowUp = value;
                UserControl_SizeChanged(null, null);
            }
        }
        /// <summary>
        /// Shrinking removes the oldest dots from the end of the list and from the canvas, then
        /// refades the rest. Growing adds nothing here; the trail lengthens by one dot per later
        /// update.
        /// </summary>
        public int BopSnailTrailLength
        {
            get { return m_nBopSnailTrailLength; }
            set
            {
                m_nBopSnailTrailLength = value;
                bool bChanged = false;
                while (m_BopSnailTrail.Count > m_nBopSnailTrailLength)
                { // Delete from the end
                    Ellipse e = m_BopSnailTrail[m_BopSnailTrail.Count - 1];
                    m_AttitudeContentCanvas.Children.Remove(e);
                    m_BopSnailTrail.RemoveAt(m_BopSnailTrail.Count - 1);
                    bChanged = true;
                }

                if(bChanged)
                { // Make sure the oldest point is the most faded
                    RecalculateBopSnailTrailColorFade();
                }
            }
        }
        public int LFJSnailTrailLength
        {
            get { return m_nLFJSnailTrailLength; }
            set
            {
                m_nLFJSnailTrailLength = value;
                bool bChanged = false;
                while (m_LFJSnailTrail.Count > m_nLFJSnailTrailLength)
                { // Delete from the end
                    Ellipse e = m_LFJSnailTrail[m_LFJSnailTrail.Count - 1];
                    m_AttitudeContentCanvas.Children.Remove(e);
                    m_LFJSnailTrail.RemoveAt(m_LFJSnailTrail.Count - 1);
                    bChanged = true;
                }

                if(bChanged)
                {
                    // Make sure the oldest point is the most faded
                    RecalculateLFJSnailTrailColorFade();
                }
            }
        }

        /// <summary>
        /// Applied to the triangle at once, unlike the fills below, which take effect only on
        /// UpdateColors or a no-data change.
        /// </summary>
        public SolidColorBrush CourseToSteerArrowBrush
        {
            get { return m_CourseToSteerArrowBrush; }
            set
            {
                m_CourseToSteerArrowBrush = value;
                m_CourseToSteerArrow.Fill = value;
            }
        }

        /// <summary>
        /// Only stored: existing rings and ticks pick it up on UpdateColors, and new rings on
        /// creation.
        /// </summary>
        public SolidColorBrush ScaleTextBrush
        {
            get { return m_ScaleTextBrush; }
            set { m_ScaleTextBrush = value; }
        }

        /// <summary>
        /// This brush's colour is also the base for the BOP trail dots at their next refade.
        /// </summary>
        public SolidColorBrush BopPointLargeFill
        {
            get { return m_BopPointLargeFill; }
            set { m_BopPointLargeFill = value; }
        }
        public SolidColorBrush BopPointSmallFill
        {
            get { return m_BopPointSmallFill; }
            set { m_BopPointSmallFill = value; }
        }
        public SolidColorBrush LFJPointLargeFill
        {
            get { return m_LFJPointLargeFill; }
            set { m_LFJPointLargeFill = value; }
        }
        public SolidColorBrush LFJPointSmallFill
        {
            get { return m_LFJPointSmallFill; }
            set { m_LFJPointSmallFill = value; }
        }

        /// <summary>
        /// Expose the named corner text blocks and the pitch/roll grid from the XAML, so a host can
        /// set their text and style directly.
        /// </summary>
        public TextBlock TopLeft
        {
            get { return m_TopLeft; }
        }
        public TextBlock TopRight
        {
            get { return m_TopRight; }
        }
        public TextBlock BottomLeft
        {
            get { return m_BottomLeft; }
        }
        public Grid PitchRollGrid
        {
            get { return m_PitchRollGrid; }
        }
        public TextBlock TopLeftDescription
        {
            get { return m_TopLeftDescription; }
        }
        public TextBlock TopRightDescription
        {
            get { return m_TopRightDescription; }
        }
        public TextBlock BottomLeftDescription
        {
            get { return m_BottomLeftDescription; }
        }
        public TextBlock BOPLabel
        {
            get { return m_BOPLabel; }
        }
        public TextBlock LFJLabel
        {
            get { return m_LFJLabel; }
        }
        public TextBlock PitchLabel
        {
            get { return m_PitchLabel; }
        }
        public TextBlock RollLabel
        {
            get { return m_RollLabel; }
        }
        /// <summary>
        /// These return the value text blocks in the grid cells, not the rectangles that share
        /// those cells.
        /// </summary>
        public TextBlock BOPPitch
        {
            get { return m_BOPPitchLabel; }
        }
        public TextBlock BOPRoll
        {
            get { return m_BOPRollLabel; }
        }
        public TextBlock LFJPitch
        {
            get { return m_LFJPitchLabel; }
        }
        public TextBlock LFJRoll
        {
            get { return m_LFJRollLabel; }
        }

        /// <summary>
        /// Units match roll and pitch; the ring's diameter is twice this value converted to pixels.
        /// </summary>
        public double WarningAlarmDifferentialTilt
        {
            get { return m_WarningAlarmDifferentialTilt; }
            set { m_WarningAlarmDifferentialTilt = value; }
        }
        public double CriticalAlarmDifferentialTilt
        {
            get { return m_CriticalAlarmDifferentialTilt; }
            set { m_CriticalAlarmDifferentialTilt = value; }
        }
        # endregion

        /// <summary>
        /// Rewrites the labels in place from the numeric array by index. NaN width and height let
        /// each block size to its new text, and the next UpdateCompass recentres them. Neither this
        /// method nor SetCompassNSEW changes m_bShowNumericCompass.
        /// </summary>
        public void SetCompassNumeric()
        {
            for (int i = 0; i < m_CompassTextBlock.Count; i++)
            {
                TextBlock tb = m_CompassTextBlock[i];
                tb.Text = m_NumericalDirections[i];
                tb.Width = double.NaN;
                tb.Height = double.NaN;
            }
        }
        public void SetCompassNSEW()
        {
            for (int i = 0; i < m_CompassTextBlock.Count; i++)
            {
                TextBlock tb = m_CompassTextBlock[i];
                tb.Text = m_NSEWDirections[i];
                tb.Width = double.NaN;
                tb.Height = double.NaN;
            }
        }

        # region Interaction routines with the parent control (double or triple system)
        /// <summary>
        /// Updates the course to steer and rotates the course to steer arrow (the yellow triangle above the attitude
        /// ellipse) accordingly, unless the bow is shown pointing upwards
        /// </summary>
        /// <param name="dHeading"></param>
        public void UpdateCourseToSteer(double dHeading)
        {
            while (dHeading > 360) dHeading -= 360;
            while (dHeading < 0) dHeading += 360;
            // By here the angle lies in 0..360: -30 has become 330 and 725 has become 5. Exactly
            // 360 stays 360, which draws the same as 0.
            m_dCourseToSteer = dHeading;
            // With bow up the arrow stays at the top, because the compass ring turns beneath it
            // instead (see UpdateBopHeading). Otherwise the whole arrow canvas turns about its
            // centre to the course bearing.
            if (m_bBowUp)
                RotateElementAboutItsCentre(m_CourseToSteerArrowCanvas, 0);
            else
                RotateElementAboutItsCentre(m_CourseToSteerArrowCanvas, m_dCourseToSteer);
        }

        /// <summary>
        /// Update the BOP heading and rotate the attitude diagram and compass accordingly
        /// </summary>
        /// <param name="dHeading"></param>
        public void UpdateBopHeading(double dHeading)
        {
            while (dHeading > 360) dHeading -= 360;
            while (dHeading < 0) dHeading += 360;
            // Each branch sets absolute rotations that replace the previous transforms. It reads
            // m_dCourseToSteer, so in bow-up mode a new course reaches the ring only on the next
            // heading update or relayout.
            m_dBopHeading = dHeading;
            // The loop bound comes from the direction array, which assumes Initialize created one
            // text block per entry.
            int nNumDirections = m_NumericalDirections.Length;

            // Example with heading 100 and course 30: the content turns 70 degrees and the ring
            // turns -30 so that 30 sits at the top. Each label turns +30 about its own centre,
            // cancelling the ring's turn so it reads upright.
            if (m_bBowUp)
            {
                // The bow is pointing upwards so we need to rotate the attitude diagram relative to this (by the BOP heading minus the course to steer)
                RotateElementAboutItsCentre(m_AttitudeContentCanvas, m_dBopHeading - m_dCourseToSteer);
                RotateElementAboutItsCentre(m_CompassRingCanvas, -m_dCourseToSteer);
                RotateElementAboutItsCentre(m_LFJTextBlock, m_dCourseToSteer - m_dBopHeading);
                RotateElementAboutItsCentre(m_BopTextBlock, m_dCourseToSteer - m_dBopHeading);
                RotateElementAboutItsCentre(m_BopHeadingTextBlock, m_dCourseToSteer - m_dBopHeading);
                // Individual compass text boxes are counter rotated
                for (int i = 0; i < nNumDirections; i++)
                {
                    TextBlock tb = m_CompassTextBlock[i];
                    RotateElementAboutItsCentre(tb, m_dCourseToSteer);
                }
            }
            else
            {
                // The BOP heading is pointing upwards so no relative alignments needed - it's the absolute BOP heading we apply here
                RotateElementAboutItsCentre(m_AttitudeContentCanvas, m_dBopHeading);
                // North stays up. The content turns by the heading, and the point labels and
                // heading label turn back by the same angle about their own centres to stay level;
                // heading 90 turns the content 90 degrees clockwise and those labels -90.
                RotateElementAboutItsCentre(m_CompassRingCanvas, 0);
                RotateElementAboutItsCentre(m_LFJTextBlock,-m_dBopHeading);
                RotateElementAboutItsCentre(m_BopTextBlock, -m_dBopHeading);
                RotateElementAboutItsCentre(m_BopHeadingTextBlock, -m_dBopHeading);
                // Individual compass text boxes are left alone
                for (int i = 0; i < nNumDirections; i++)
                {
                    TextBlock tb = m_CompassTextBlock[i];
                    RotateElementAboutItsCentre(tb, 0);
                }
            }
        }

        /// <summary>
        /// Updates the BOP roll and pitch
        /// </summary>
        /// <param name="dRoll"></param>
        /// <param name="dPitch"></param>
        public void UpdateBopRollPitch(double dRoll, double dPitch)
        {
            // bAdd records whether the trail grew. Only then do the alpha steps change and need
            // recomputing; a shift keeps each dot's alpha and only moves the readings.
            bool bAdd = false;
            // Parent doubles as a first-call flag: on the first reading there is no previous
            // reading to push into the trail, so the shapes are attached instead.
            if (m_BopPointLarge.Parent != null)
            { // So the points are already attached to the canvas - draw BOP snail trail (add to end of list, but remove at start)
                // pt is the previous reading, still held in the large disc's Tag until it is
                // replaced below.
                PointD pt = m_BopPointLarge.Tag as PointD;
                // Growing inserts a new dot at the front holding the previous reading, so index 0
                // is always the most recent past reading.
                if (m_BopSnailTrail.Count < m_nBopSnailTrailLength)
                { // Make it grow
                    bAdd = true;
                    Ellipse e = new Ellipse(); e.Height = m_nBopSnailTrailDiameter; e.Width = m_nBopSnailTrailDiameter;
                    m_AttitudeContentCanvas.Children.Add(e);
                    Panel.SetZIndex(e, 5);
                    e.Tag = pt;
                    m_BopSnailTrail.Insert(0, e);
                }
                else
                { // Shuffle the data
                    // Full trail: the previous reading is handed down the list, each dot taking
                    // its predecessor's value, and the oldest value falls off the end. Three dots
                    // holding A, B, C with previous reading P become P, A, B.
                    for (int i = 0; i < m_BopSnailTrail.Count; i++)
                    {
                        Ellipse e = m_BopSnailTrail[i];
                        PointD tmp = e.Tag as PointD;
                        e.Tag = pt;
                        pt = tmp;
                    }
                }

                if(bAdd)
                { // Make sure the oldest point is the most faded
                    RecalculateBopSnailTrailColorFade();
                }
            }
            else
            { // Add the BOP points to the canvas and ensure proper Z ordering
                // First reading only. The warning and critical rings are attached here with the
                // BOP shapes because they centre on the BOP reading. Z order puts the large disc
                // (4) under the trail dots (5), which lie under the dot and labels (6), with the
                // rings (8) on top.
                m_AttitudeContentCanvas.Children.Add(m_WarningCircle);
                m_AttitudeContentCanvas.Children.Add(m_CriticalCircle);
                m_AttitudeContentCanvas.Children.Add(m_BopPointLarge);
                m_AttitudeContentCanvas.Children.Add(m_BopPointSmall);
                m_AttitudeContentCanvas.Children.Add(m_BopTextBlock);
                m_AttitudeContentCanvas.Children.Add(m_BopHeadingTextBlock);
                Panel.SetZIndex(m_BopPointLarge, 4);
                Panel.SetZIndex(m_BopPointSmall, 6);
                Panel.SetZIndex(m_BopTextBlock, 6);
                Panel.SetZIndex(m_BopHeadingTextBlock, 6);
                Panel.SetZIndex(m_WarningCircle, 8);
                Panel.SetZIndex(m_CriticalCircle, 8);
            }

            // One shared instance goes into all four Tags, so the rings always centre on the same
            // reading as the disc. Conversion to pixels happens in UpdateAttitudeContent with the
            // range current at that time.
            PointD pt_new = new PointD(dRoll, dPitch); // Hold the scaling until later
            m_BopPointLarge.Tag = pt_new;
            m_BopPointSmall.Tag = pt_new;
            m_WarningCircle.Tag = pt_new;
            m_CriticalCircle.Tag = pt_new;
            if (m_bAutoScale)
                CalculateAutoScaleParameters(); // Guaranteed to calculate proper autoscale in case we've called this without the rest of the parameters - set overall attitude ellipse size
            int nAttitudeDiameter = GetAttitudeDiameter();
            // The large disc size follows the attitude diameter; the small dot stays 5 px.
            int nMainPointDiametre = GetMainPointDiametre();
            m_BopPointLarge.Height = nMainPointDiametre; m_BopPointLarge.Width = nMainPointDiametre;
            UpdateAttitudeScale(nAttitudeDiameter);
            UpdateAttitudeContent(nAttitudeDiameter);
        }

        // Make the BOP and LFJ indicators smaller when zoomed out (as below) and larger when zoomed in (nMaxMainPointDiametre)
        private int GetMainPointDiametre()
        {
            // Example: an attitude diameter of 288 gives 288 / 7 = 41 px in integer division,
            // inside the 12..60 clamp; a 700 px circle gives 100, clamped to 60. Before layout the
            // diameter is 0 and the 60 px default is kept.
            int nAttitudeDiameter = GetAttitudeDiameter();
            int nMainPointDiametre = m_nMaxMainPointDiametre;
            if ((nAttitudeDiameter > 0) && (Double.IsNaN(nAttitudeDiameter) == false))
            {
                nMainPointDiametre = nAttitudeDiameter / 7;
                if (nMainPointDiametre < 12)
                    nMainPointDiametre = 12;
                if (nMainPointDiametre > m_nMaxMainPointDiametre)
                    nMainPointDiametre = m_nMaxMainPointDiametre;
            }
            return nMainPointDiametre;
        }

        /// <summary>
        /// Updates the LFJ roll and pitch
        /// </summary>
        /// <param name="dRoll"></param>
        /// <param name="dPitch"></param>
        public void UpdateLFJRollPitch(double dRoll, double dPitch)
        {
            // Mirrors UpdateBopRollPitch for the LFJ shapes and trail. No warning or critical
            // rings are attached or moved here; they follow the BOP reading only.
            bool bAdd = false;
            if (m_LFJPointLarge.Parent != null)
            { // So the points are already attached to the canvas - draw LFJ snail trail
                PointD pt = m_LFJPointLarge.Tag as PointD;
                if (m_LFJSnailTrail.Count < m_nLFJSnailTrailLength)
                { // Make it grow
                    bAdd = true;
                    Ellipse e = new Ellipse(); e.Height = m_nLFJSnailTrailDiameter; e.Width = m_nLFJSnailTrailDiameter;
                    m_AttitudeContentCanvas.Children.Add(e);
                    Panel.SetZIndex(e, 5);
                    e.Tag = pt;
                    m_LFJSnailTrail.Insert(0, e);
                }
                else
                { // Shuffle the data
                    for (int i = 0; i < m_LFJSnailTrail.Count; i++)
                    {
                        Ellipse e = m_LFJSnailTrail[i];
                        PointD tmp = e.Tag as PointD;
                        e.Tag = pt;
                        pt = tmp;
                    }
                }

                if (bAdd)
                {
                    // Make sure the oldest point is the most faded
                    RecalculateLFJSnailTrailColorFade();
                }
            }
            else
            { // Add the LFJ points to the canvas and ensure proper Z ordering
                // The first LFJ reading attaches its disc, dot and label at the same Z levels as
                // the BOP shapes. Shapes on equal levels stack in the order they were added to the
                // canvas.
                m_AttitudeContentCanvas.Children.Add(m_LFJPointLarge);
                m_AttitudeContentCanvas.Children.Add(m_LFJPointSmall);
                m_AttitudeContentCanvas.Children.Add(m_LFJTextBlock);
                Panel.SetZIndex(m_LFJPointLarge, 4);
                Panel.SetZIndex(m_LFJPointSmall, 6);
                Panel.SetZIndex(m_LFJTextBlock, 6);
            }

            PointD pt_new = new PointD(dRoll, dPitch); // Hold the scaling until later
            m_LFJPointLarge.Tag = pt_new;
            m_LFJPointSmall.Tag = pt_new;
            if (m_bAutoScale)
                CalculateAutoScaleParameters(); // Guaranteed to calculate proper autoscale in case we've called this without the rest of the parameters - set overall attitude ellipse size
            int nAttitudeDiameter = GetAttitudeDiameter();
            int nMainPointDiametre = GetMainPointDiametre();
            m_LFJPointLarge.Height = nMainPointDiametre; m_LFJPointLarge.Width = nMainPointDiametre;
            UpdateAttitudeScale(nAttitudeDiameter);
            UpdateAttitudeContent(nAttitudeDiameter);
        }
        #endregion


        #region Private routines for managing the suite of compass, heading, roll and pitch indicators
        /// <summary>
        /// Colors the whole compass according to current background, foreground, etc.
        /// </summary>
        public void UpdateColors()
        {
            // Reapplies Background, Foreground and the configured brushes to every shape; call it
            // after changing those, since the brush setters only store values. It overwrites the
            // no-data colours set by BopNoData and LFJNoData.
            m_BackgroundGrid.Background = this.Background;
            m_AttitudeContentCanvas.Background = Brushes.Transparent;
            m_AttitudeScalesCanvas.Background = Brushes.Transparent;
            m_CourseToSteerArrowCanvas.Background = Brushes.Transparent;
            // The compass canvas gets the solid background and is clipped to the outer circle in
            // UserControl_SizeChanged, so it paints the compass disc; the other canvases stay
            // transparent.
            m_CompassRingCanvas.Background = this.Background;

            m_BoundingAttitudeCircle.Stroke = this.Foreground;
            m_BoundingCompassCircle.Stroke = this.Foreground;

            m_CourseToSteerArrow.Fill = CourseToSteerArrowBrush;

            // Foreground must be a SolidColorBrush: the as-cast gives null otherwise, and reading
            // Color then throws.
            Color c = (this.Foreground as SolidColorBrush).Color;
            m_BopHeadingArrow.Fill = this.BopPointLargeFill;
            m_BopPointLarge.Fill = this.BopPointLargeFill;
            m_BopPointSmall.Fill = this.BopPointSmallFill;
            m_BopTextBlock.Foreground = this.Foreground;
            m_BopTextBlock.Background = Brushes.Transparent;
            m_BopHeadingTextBlock.Foreground = this.Foreground;
            m_BopHeadingTextBlock.Background = Brushes.Transparent;
            m_LFJPointLarge.Fill = this.LFJPointLargeFill;
            m_LFJPointSmall.Fill = this.LFJPointSmallFill;
            m_LFJTextBlock.Foreground = this.LFJPointSmallFill;
            m_LFJTextBlock.Background = Brushes.Transparent;

            foreach (TextBlock tb in m_CompassTextBlock)
            {
                tb.Foreground = this.Foreground;
                tb.Background = Brushes.Transparent;
            }

            // Thick ticks at every 9th index (45 degrees) take the scale text colour; the rest
            // take the foreground.
            int nNumMarkers = m_NSEWDirections.Length * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;
            for (int i = 0; i < nNumMarkers; i++)
            {
                Line l = m_CompassMarkers[i];
                if (i % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0)
                    l.Stroke = this.ScaleTextBrush;
                else
                    l.Stroke = this.Foreground;
            }

            // Only rings that exist now are recoloured; rings created later take Foreground and
            // ScaleTextBrush in their constructor.
            foreach (ScaleRing sr in m_ScaleRings)
            {
                sr.Ellipse.Stroke = this.Foreground;
                sr.Text.Foreground = this.ScaleTextBrush;
            }
        }

        /// <summary>
        /// Toggle numeric or NSEW compass labels
        /// </summary>
        private void m_CourseToSteerArrowCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any click on the arrow canvas flips the label set. The labels keep their old
            // positions until the next UpdateCompass recentres them for the new widths.
            m_bShowNumericCompass = !m_bShowNumericCompass;
            if (m_bShowNumericCompass)
                SetCompassNumeric();
            else
                SetCompassNSEW();
        }

        private void m_CourseToSteerArrowCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Right-click performs the same toggle; the left-click handler never reads its
            // arguments.
            m_CourseToSteerArrowCanvas_MouseLeftButtonDown(null, null);
        }

        /// <summary>
        /// Zooms by changing the range. With a typical wheel notch Delta of 120, the integer
        /// expression 120 * 10 / 1000 is 1, so each notch forward widens the range by 1 unit and
        /// each notch back narrows it by 1, never below 1. Crosshairs and compass do not depend on
        /// the range, so only rings and content are redrawn.
        /// </summary>
        private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (AllowUserInteraction)
            {
                int nAttitudeDiameter = GetAttitudeDiameter();
                int nCompassDiameter = GetInnerCompassDiameter();
                m_dRangeDiameterUnits += (e.Delta * 10) / 1000;
                if (m_dRangeDiameterUnits < 1)
                    m_dRangeDiameterUnits = 1;

                UpdateAttitudeScale(nAttitudeDiameter);
                UpdateAttitudeContent(nAttitudeDiameter);
            }
        }

        /// <summary>
        /// Updates all ellipses and crosshairs if the stage size changes
        /// </summary>
        public void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every diameter derives from the compass canvas's current actual size. Before the
            // first layout they are all 0, and most shapes collapse to the corner until the
            // delayed repeat.
            int nOuterCompassDiameter = GetOuterCompassDiameter();
            int nAttitudeDiameter = GetAttitudeDiameter();
            int nInnerCompassDiameter = GetInnerCompassDiameter();

            // This call also positions the BOP heading label by its measured width, which stays 0
            // until the label has been laid out once.
            UpdateAttitudeCrossHairs(nAttitudeDiameter);

            UpdateAttitudeScale(nAttitudeDiameter);

            UpdateAttitudeContent(nAttitudeDiameter);

            // Compass labels are centred using ActualWidth and ActualHeight, which lag one layout
            // pass behind a font size change made here; the delayed repeat corrects them.
            UpdateCompass(nInnerCompassDiameter, nAttitudeDiameter);

            // Bounding circles
            Rect rcCompass = GetCentredRect(nOuterCompassDiameter, m_CompassRingCanvas);
            // The outer bounding circle fills the smaller canvas dimension: a 500 x 400 canvas
            // gives a 400 px circle at left 50, top 0.
            m_BoundingCompassCircle.Width = nOuterCompassDiameter;
            m_BoundingCompassCircle.Height = nOuterCompassDiameter;
            Canvas.SetLeft(m_BoundingCompassCircle, rcCompass.Left);
            Canvas.SetTop(m_BoundingCompassCircle, rcCompass.Top);

            // The XAML labels are checked for existence and initialisation before use. Their font
            // is attitude diameter / 15 in whole pixels, clamped to 12..16, so 288 / 15 = 19
            // becomes 16.
            if (m_BOPLabel != null)
            {
                if (m_BOPLabel.IsInitialized == true)
                {
                    double dFontSize = nAttitudeDiameter / 15;
                    if (dFontSize < 12) dFontSize = 12;
                    if (dFontSize > 16) dFontSize = 16;
                    m_BOPLabel.FontSize = dFontSize;
                    m_LFJLabel.FontSize = dFontSize;
                }
            }

            int nMainPointDiametre = GetMainPointDiametre();
            m_LFJPointLarge.Height = nMainPointDiametre;
            m_LFJPointLarge.Width = nMainPointDiametre;
            m_BopPointLarge.Height = nMainPointDiametre;
            m_BopPointLarge.Width = nMainPointDiametre;
            // Clips are rebuilt for each size. Trail dots, off-scale readings and oversized rings
            // are cut at the attitude circle, and the compass and arrow canvases at the outer
            // circle.
            m_AttitudeScalesCanvas.Clip = new EllipseGeometry(GetCentredRect(nAttitudeDiameter - 0, m_AttitudeScalesCanvas)); // Clip excess scale lines to just the attitude ellipse
            m_AttitudeContentCanvas.Clip = new EllipseGeometry(GetCentredRect(nAttitudeDiameter, m_AttitudeContentCanvas)); // Clip excess content annotations (BOP/LFJ outliers, snail trails etc.) to just the attitude ellipse
            m_CompassRingCanvas.Clip = new EllipseGeometry(GetCentredRect(nOuterCompassDiameter, m_CompassRingCanvas)); // Keep the course to steer arrow just within the compass ring
            m_CourseToSteerArrowCanvas.Clip = new EllipseGeometry(GetCentredRect(nOuterCompassDiameter, m_CourseToSteerArrowCanvas)); // ...and again
            // Rotations are reapplied last: RotateElementAboutItsCentre reads each element's
            // current actual size to find its pivot, so after a resize the old transforms pivot
            // about the wrong point.
            UpdateCourseToSteer(m_dCourseToSteer);
            UpdateBopHeading(m_dBopHeading);

            // For various animations which take some time and we want to display the updated layout - but we can't do this constantly because the act of resizing changes the sizes of the UI elements involved, which means (we assume) it's recursively called ad nauseam
            // So we need to resize then wait a bit before resizing ag... tick, tick, tick
            if (m_bInternalResizeTrigger == true)
            {
                m_bInternalResizeTrigger = false;
                return; // We've triggered a layout update, now we don't need any more - the ordering of these commands is critical, so don't mess with it!
            }
            // Reached by calls that find the flag clear: arm it and start the timer, whose tick
            // calls back here once with the flag set. That second call still does the full
            // relayout above with freshly measured sizes, then clears the flag and ends the chain.
            // Resize event: flag false to true, timer starts; 50 ms later the tick relays out,
            // flag true to false, no restart.
            m_bInternalResizeTrigger = true;
            m_InternalResizeTimer.Start(); // Restarts the timer if it's not already running
        }

        /// <summary>
        /// Stops the timer before relaying out, so it fires once per Start. Any exception thrown by
        /// the relayout is caught here and discarded inside the timer callback.
        /// </summary>
        private void m_InternalResizeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                m_InternalResizeTimer.Stop();
                UserControl_SizeChanged(null, null);
            }
            catch (System.Exception) { } // Discard exceptions within
        }

        private void Initialize()
        {
            // Styles the XAML text with the Foreground current at construction. UpdateColors does
            // not touch these blocks, so a Foreground set later by the host is not applied to
            // them.
            m_TopLeft.Foreground = this.Foreground;
            m_TopRight.Foreground = this.Foreground;
            m_BottomLeft.Foreground = this.Foreground;

            m_BOPLabel.Foreground = this.Foreground;
            m_LFJLabel.Foreground = this.Foreground;
            m_PitchLabel.Foreground = this.Foreground;
            m_RollLabel.Foreground = this.Foreground;
            m_BOPPitchLabel.Foreground = this.Foreground;
            m_BOPRollLabel.Foreground = this.Foreground;
            m_LFJPitchLabel.Foreground = this.Foreground;
            m_LFJRollLabel.Foreground = this.Foreground;

            m_TopLeftDescription.Foreground = this.Foreground;
            m_TopRightDescription.Foreground = this.Foreground;
            m_BottomLeftDescription.Foreground = this.Foreground;

            // Dashed 5 on, 2 off rings: yellow for warning, red for critical. They are sized and
            // positioned in UpdateAttitudeContent.
            m_WarningCircle.StrokeThickness = 1; m_WarningCircle.Stroke = Brushes.Yellow; m_WarningCircle.StrokeDashArray = new DoubleCollection() { 5, 2 };
            m_CriticalCircle.StrokeThickness = 1; m_CriticalCircle.Stroke = Brushes.Red; m_CriticalCircle.StrokeDashArray = new DoubleCollection() { 5, 2 };

            m_BopPointLarge.Fill = this.BopPointLargeFill;
            m_BopPointSmall.Fill = this.BopPointSmallFill;
            m_BopTextBlock.Foreground = this.Foreground;
            m_BopTextBlock.Background = Brushes.Transparent;
            m_BopHeadingTextBlock.Foreground = this.Foreground;
            m_BopHeadingTextBlock.Background = Brushes.Transparent;
            // Fixed 16 px Arial labels; UpdateAttitudeContent and UpdateAttitudeCrossHairs centre
            // them using their measured widths.
            m_BopTextBlock.FontFamily = new FontFamily("Arial");
            m_BopTextBlock.FontSize = 16;
            m_BopTextBlock.Text = "BOP";
            m_BopHeadingTextBlock.FontFamily = new FontFamily("Arial");
            m_BopHeadingTextBlock.FontSize = 16;
            m_BopHeadingTextBlock.Text = "BOP";
            m_LFJPointLarge.Fill = this.LFJPointLargeFill;
            m_LFJPointSmall.Fill = this.LFJPointSmallFill;
            m_LFJTextBlock.Foreground = this.LFJPointSmallFill;
            m_LFJTextBlock.Background = Brushes.Transparent;
            m_LFJTextBlock.FontFamily = new FontFamily("Arial");
            m_LFJTextBlock.FontSize = 16;
            m_LFJTextBlock.Text = "LFJ";

            m_HorizBullsEyeLine.StrokeThickness = 1;
            m_VertBullsEyeLine.StrokeThickness = 1;

            m_BoundingAttitudeCircle.StrokeThickness = 1;
            m_BoundingCompassCircle.StrokeThickness = 1;

            m_HorizBullsEyeLine.Stroke = Foreground;
            m_VertBullsEyeLine.Stroke = Foreground;
            m_BoundingCompassCircle.Visibility = Visibility.Visible;

            m_CourseToSteerArrow.StrokeThickness = 1;
            m_BopHeadingArrow.StrokeThickness = 1;

            // Three placeholder vertices each, because UpdateAttitudeCrossHairs and UpdateCompass
            // later assign Points[0] to Points[2] by index, which would fail on an empty
            // collection.
            PointCollection pc1 = new PointCollection();
            PointCollection pc2 = new PointCollection();
            for (int i = 0; i < 3; i++)
            {
                pc1.Add(new Point(0, 0));
                pc2.Add(new Point(0, 0));
            }
            m_CourseToSteerArrow.Points = pc1;
            m_BopHeadingArrow.Points = pc2;

            // The course triangle sits on its own canvas so it can rotate on its own; the heading
            // triangle sits on the content canvas so it turns with the BOP heading.
            m_CourseToSteerArrowCanvas.Children.Add(m_CourseToSteerArrow);
            m_AttitudeContentCanvas.Children.Add(m_BopHeadingArrow);

            int nMainPointDiametre = GetMainPointDiametre();
            m_BopPointLarge.Height = nMainPointDiametre; m_BopPointLarge.Width = nMainPointDiametre;
            m_BopPointSmall.Height = 5; m_BopPointSmall.Width = 5;
            m_LFJPointLarge.Height = nMainPointDiametre; m_LFJPointLarge.Width = nMainPointDiametre;
            m_LFJPointSmall.Height = 5; m_LFJPointSmall.Width = 5;

            // The crosshairs and attitude circle are on the content canvas too, so they rotate
            // with the heading; the outer circle is on the compass canvas.
            m_AttitudeContentCanvas.Children.Add(m_HorizBullsEyeLine);
            m_AttitudeContentCanvas.Children.Add(m_VertBullsEyeLine);
            m_AttitudeContentCanvas.Children.Add(m_BoundingAttitudeCircle);
            m_CompassRingCanvas.Children.Add(m_BoundingCompassCircle);

            // One label per direction, starting with the numeric text, added to the compass canvas
            // so the labels turn with the ring in bow-up mode.
            int nNumTicks = m_NSEWDirections.Length;
            for (int i = 0; i < nNumTicks; i++)
            {
                TextBlock tb = new TextBlock();
                tb.FontFamily = new FontFamily("Arial");
                tb.FontSize = 12;
                tb.Text = m_NumericalDirections[i];
                tb.Width = double.NaN;
                tb.Height = double.NaN;
                m_CompassTextBlock.Add(tb);
                m_CompassRingCanvas.Children.Add(tb);
            }

            // 72 ticks; index 0 and every 9th after it are 3 px thick.
            int nNumMarkers = nNumTicks * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;
            for (int i = 0; i < nNumMarkers; i++)
            {
                Line l = new Line();
                if (i % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0)
                    l.StrokeThickness = 3;
                else
                    l.StrokeThickness = 1;
                m_CompassMarkers.Add(l);
                m_CompassRingCanvas.Children.Add(l);
            }

            // The text grid at level 10 sits under every canvas (17 to 20), with the scales canvas
            // topmost. Only the compass canvas has a solid background, and it is clipped to the
            // outer circle, so the corner text outside that circle stays visible.
            Panel.SetZIndex(m_TopLeft, 10);
            Panel.SetZIndex(m_TopRight, 10);
            Panel.SetZIndex(m_BottomLeft, 10);

            Panel.SetZIndex(m_TopLeftDescription, 10);
            Panel.SetZIndex(m_TopRightDescription, 10);
            Panel.SetZIndex(m_BottomLeftDescription, 10);

            Panel.SetZIndex(m_BOPLabel, 10);
            Panel.SetZIndex(m_LFJLabel, 10);
            Panel.SetZIndex(m_PitchLabel, 10);
            Panel.SetZIndex(m_RollLabel, 10);
            Panel.SetZIndex(m_BOPPitchLabel, 10);
            Panel.SetZIndex(m_BOPRollLabel, 10);
            Panel.SetZIndex(m_LFJPitchLabel, 10);
            Panel.SetZIndex(m_LFJRollLabel, 10);

            Panel.SetZIndex(m_TextGrid, 10);

            Panel.SetZIndex(m_CompassRingCanvas, 17);
            Panel.SetZIndex(m_CourseToSteerArrowCanvas, 18);
            Panel.SetZIndex(m_AttitudeContentCanvas, 19);
            Panel.SetZIndex(m_AttitudeScalesCanvas, 20);

            // Must come after the shapes are created, since it recolours the compass labels and
            // indexes all 72 tick lines.
            UpdateColors();
        }

        // Fade the BOP points from less-faded (near bottom)
        // Each point is evenly faded - at the end we want zero
        private void RecalculateBopSnailTrailColorFade()
        {
            // Alpha falls linearly from 255 at index 0 (newest) to 0 at the last index (oldest),
            // replacing the configured fill's own alpha. Five dots get 255, 191, 127, 63 and 0,
            // each in a new brush.
            for (int i = 0; i < m_BopSnailTrail.Count; i++)
            {
                Ellipse e = m_BopSnailTrail[i];
                double dIndex = m_BopSnailTrail.Count - 1 - i;
                int nAlpha = m_BopSnailTrail.Count > 1 ? (int)(255 * dIndex / (m_BopSnailTrail.Count - 1)) : 255;
                Color c = BopPointLargeFill.Color;
                c.A = (byte)nAlpha;
                e.Fill = new SolidColorBrush(c);
            }
        }

        // Fade the LFJ points from less-faded (near bottom)
        // Each point is evenly faded - at the end we want zero
        private void RecalculateLFJSnailTrailColorFade()
        {
            // Same linear fade for the LFJ trail, based on the large LFJ fill's colour.
            for (int i = 0; i < m_LFJSnailTrail.Count; i++)
            {
                Ellipse e = m_LFJSnailTrail[i];
                double dIndex = m_LFJSnailTrail.Count - 1 - i;
                int nAlpha = m_LFJSnailTrail.Count > 1 ? (int)(255 * dIndex / (m_LFJSnailTrail.Count - 1)) : 255;
                Color c = LFJPointLargeFill.Color;
                c.A = (byte)nAlpha;
                e.Fill = new SolidColorBrush(c);
            }
        }

        /// <summary>
        /// Automatically determines the range units per pixel required to track the BOP and LFJ
        /// points within the main attitude circle
        /// </summary>
        private void CalculateAutoScaleParameters()
        {

            // GetMaxRange returns -1 before any reading, which leaves the range untouched.
            double dMaxRange = GetMaxRange();

            if (dMaxRange < 0)
            { // Data unavailable
                return;
            }

            // Filter via average of N last results
            m_RangeFilter.Add(dMaxRange);
            // The list is cut back to one entry, so the average is simply the latest maximum.
            if (m_RangeFilter.Count > 1)
                m_RangeFilter.RemoveAt(0);
            double dMaxRangeMeanAverage = 0;
            if (m_RangeFilter.Count > 0)
                dMaxRangeMeanAverage = m_RangeFilter.Average();

            // A maximum of exactly 0, with every reading at the centre, also skips rescaling.
            if (dMaxRangeMeanAverage > 0)
            {// Valid range data
                // 35 percent headroom, so the farthest reading sits at 1 / 1.35, about 74 percent
                // of the way to the edge. A maximum of 2 gives 2.7, and from a range of 1 the
                // range jumps straight to 2.7.
                dMaxRangeMeanAverage *= 1.35;
                if (dMaxRangeMeanAverage > m_dRangeDiameterUnits)
                { // Always, always zoom out to fit data
                    m_dRangeDiameterUnits = dMaxRangeMeanAverage;
                }
                else if (dMaxRangeMeanAverage < 0.8 * m_dRangeDiameterUnits)
                {  // Usually only zoom in if relatively much less than the existing range
                    // If readings settle at a maximum of 1 (1.35 with headroom) while the range is
                    // 2.7, then 1.35 < 2.16 and the range falls 1 percent per update (2.673,
                    // 2.646, ...) until 1.35 reaches 80 percent of it. Between 80 and 100 percent
                    // nothing changes, so small swings do not rescale.
                    m_dRangeDiameterUnits *= 0.99;
                }

                // The floor applies after either change: a floor of 1 stops a reading of 0.5 from
                // zooming in past 1.
                if (m_dRangeDiameterUnits < m_dMinimumAutoScaleRangeDiameterUnits)
                    m_dRangeDiameterUnits = m_dMinimumAutoScaleRangeDiameterUnits;
            }
        }

        /// <summary>
        /// Gets the diameter of the whole compass.
        /// </summary>
        /// <returns></returns>
        private int GetOuterCompassDiameter()
        {
            // Smaller of the canvas's actual width and height, truncated to whole pixels; 0 before
            // layout.
            return (int)((m_CompassRingCanvas.ActualWidth > m_CompassRingCanvas.ActualHeight) ? m_CompassRingCanvas.ActualHeight : m_CompassRingCanvas.ActualWidth);
        }
        /// <summary>
        /// Gets the diameter of the inner attitude ellipse (which dominates the gauge), which is slightly smaller than the draggable compass ring.
        /// </summary>
        /// <returns></returns>
        private int GetAttitudeDiameter()
        {
            // Outer 400 gives round(288.0) = 288.
            return (int)(Math.Round(GetOuterCompassDiameter() * m_dAttitudeDisplayRatio));
        }
        /// <summary>
        /// Gets the diameter of the innermost of the two draggable compass rings.
        /// </summary>
        /// <returns></returns>
        private int GetInnerCompassDiameter()
        {
            // Outer 400 gives 360; labels are centred on this circle and ticks sit just inside it.
            return (int)(Math.Round(GetOuterCompassDiameter() * m_dCompassDisplayRatio));
        }
        /// <summary>
        /// Returns the point at the centre of the supplied canvas - used for the rings, compasses and attitude ellipses.
        /// </summary>
        private Point GetCentrePoint(Canvas cv)
        {
            // Rounded to whole pixels: a 501 px wide canvas gives x = 250, because Math.Round
            // rounds 250.5 to the even neighbour.
            return new Point((int)(Math.Round(cv.ActualWidth / 2)), (int)(Math.Round(cv.ActualHeight / 2)));
        }
        /// <summary>
        /// Square of the given diameter centred on the canvas, clipped to its bounds; odd diameters
        /// halve by integer division. Diameter 400 on a 500 x 400 canvas gives X 50, Y 0 and 400 x
        /// 400. On a 300 x 400 canvas X would be -50, so it moves to 0 and the width is cut to 300.
        /// </summary>
        private Rect GetCentredRect(int nDiameter, Canvas cv)
        {
            Rect rcBounds = new Rect(new Point(0, 0), new Size(cv.ActualWidth, cv.ActualHeight));
            Point ptCentre = GetCentrePoint(cv);
            Rect rc = new Rect();
            rc.X = ptCentre.X - nDiameter / 2;
            rc.Y = ptCentre.Y - nDiameter / 2;
            rc.Width = nDiameter;
            rc.Height = nDiameter;
            if (rc.X < rcBounds.X)
                rc.X = rcBounds.X;
            if (rc.Y < rcBounds.Y)
                rc.Y = rcBounds.Y;
            if (rc.Right > rcBounds.Right)
                rc.Width = (rcBounds.Right - rc.X);
            if (rc.Bottom > rcBounds.Bottom)
                rc.Height = (rcBounds.Bottom - rc.Y);

            return rc;
        }

        /// <summary>
        /// Translate, rotate and translate back turns the element about its own centre, using
        /// ActualWidth and ActualHeight at call time. Each call replaces the whole RenderTransform,
        /// so angles are absolute rather than cumulative; positive angles turn clockwise on screen.
        /// </summary>
        private void RotateElementAboutItsCentre(FrameworkElement element, double angle)
        {
            TransformGroup transform = new TransformGroup();
            transform.Children.Add(new TranslateTransform(-element.ActualWidth / 2, -element.ActualHeight / 2));
            transform.Children.Add(new RotateTransform(angle));
            transform.Children.Add(new TranslateTransform(element.ActualWidth / 2, element.ActualHeight / 2));
            element.RenderTransform = transform;
        }

        private void UpdateAttitudeCrossHairs(int nAttitudeDiameter)
        {
            // Crosshairs span the attitude square through the canvas centre; GetCentredRect
            // narrows rc when the canvas is smaller than the circle.
            Rect rc = GetCentredRect(nAttitudeDiameter, m_AttitudeContentCanvas);
            Point ptCentre = GetCentrePoint(m_AttitudeContentCanvas);
            m_HorizBullsEyeLine.X1 = rc.Left;
            m_HorizBullsEyeLine.Y1 = ptCentre.Y;
            m_HorizBullsEyeLine.X2 = rc.Right;
            m_HorizBullsEyeLine.Y2 = ptCentre.Y;
            m_VertBullsEyeLine.X1 = ptCentre.X;
            m_VertBullsEyeLine.Y1 = rc.Top;
            m_VertBullsEyeLine.X2 = ptCentre.X;
            m_VertBullsEyeLine.Y2 = rc.Bottom;

            // Calculate the BOP heading indicator (upside down triangle) at the top of the attitude ellipse
            m_BopHeadingArrow.Points[0] = new Point(ptCentre.X, (rc.Y + nAttitudeDiameter / 20.0));
            // Triangle just inside the top of the attitude circle: apex D / 20 below the top edge,
            // base D / 10 below it, half-width D / 35. With D = 288 the apex is 14.4 px down, the
            // base 28.8 px down and about 16.5 px wide.
            m_BopHeadingArrow.Points[1] = new Point(ptCentre.X + nAttitudeDiameter / 35.0, (rc.Y + nAttitudeDiameter / 10.0));
            m_BopHeadingArrow.Points[2] = new Point(ptCentre.X - nAttitudeDiameter / 35.0, (rc.Y + nAttitudeDiameter / 10.0));

            // The heading label is centred horizontally on its measured width and sits 15 px above
            // the apex; that width is 0 until the label is first measured.
            Point ptPosition = new Point(ptCentre.X - m_BopHeadingTextBlock.ActualWidth / 2, (rc.Y + nAttitudeDiameter / 20.0 - 15));
            Canvas.SetLeft(m_BopHeadingTextBlock, ptPosition.X);
            Canvas.SetTop(m_BopHeadingTextBlock, ptPosition.Y);

            m_BoundingAttitudeCircle.Width = nAttitudeDiameter;
            m_BoundingAttitudeCircle.Height = nAttitudeDiameter;
            Canvas.SetLeft(m_BoundingAttitudeCircle, rc.Left);
            Canvas.SetTop(m_BoundingAttitudeCircle, rc.Top);
        }

        private void UpdateAttitudeScale(int nAttitudeDiameterPixels)
        {
            // Finds the largest 1-2-5 ring that fits inside the current range, then walks down up
            // to four steps, reusing existing rings. Range 2.7 with a 288 px circle gives rings of
            // 2, 1, 0.5 and 0.2 degrees at about 213, 107, 53 and 21 px; the last is under 40 px
            // and is removed.
            int nBestRuleIndex = 0;
            double dBestPowerOf10Multiplier = 1d;
            ScaleRing.CalculateParametersForLargestVisibleScaleRing(m_dRangeDiameterUnits, out nBestRuleIndex, out dBestPowerOf10Multiplier);

            // Create new scale rings as required
            int nRuleIndex = nBestRuleIndex;
            double dPowerOf10Multiplier = dBestPowerOf10Multiplier;
            // Every ring starts unused, and only rings confirmed in this pass survive the removal
            // below.
            foreach (ScaleRing sr in m_ScaleRings)
                sr.Used = false; // Unused until we re-check in a second
            for (int i = 0; i < m_MaxVisibleScaleRings; i++)
            {
                // Create and position scale ring if it doesn't already exist
                ScaleRing sr = m_ScaleRings.Find(s => s.RuleIndex == nRuleIndex && s.PowerOf10Multiplier == dPowerOf10Multiplier);
                // Rings are matched by rule index and exact multiplier value; a match is updated
                // in place rather than recreated.
                if (sr == null)
                {
                    sr = new ScaleRing(m_AttitudeScalesCanvas, nRuleIndex, dPowerOf10Multiplier, Foreground, ScaleTextBrush);
                    m_ScaleRings.Add(sr); // Remember
                }
                sr.UpdateScaleRing(nAttitudeDiameterPixels, m_dRangeDiameterUnits);

                if (sr.GetEllipseDiameterPixels() < 40)
                {// Too small for user interaction - below this threshold we'd make and destroy this one each frame
                    sr.Used = false;
                }
                else
                    sr.Used = true;

                // Get ready for next smaller ring
                nRuleIndex--;
                // Steps down the sequence: rule index 2 (5) to 1 (2) to 0 (1), then wraps to 2
                // with the multiplier divided by 10, so 1 degree is followed by 0.5.
                if (nRuleIndex < 0)
                {
                    nRuleIndex = ScaleRing.ScaleRules.Length - 1;
                    dPowerOf10Multiplier /= 10;
                }
            }

            // Delete unused scale rings
            foreach (ScaleRing sr in m_ScaleRings)
            {
                // DetachShapes takes the ellipse and label off the canvas before the list drops
                // the object.
                if (sr.Used == false)
                    sr.DetachShapes(); // Prepare for deletion
            }
            m_ScaleRings.RemoveAll(s => s.Used == false); // Now it's safe to remove
        }

        private void UpdateCompass(int nInnerCompassDiameter, int nAttitudeDiameter)
        {
            // Works on the compass canvas: the course triangle sits just above the attitude
            // circle, the ticks just inside the inner compass circle, and the labels centred on
            // it.
            Rect rcInnerCompassRing = GetCentredRect(nInnerCompassDiameter, m_CompassRingCanvas);
            Rect rcAttitudeCircle = GetCentredRect(nAttitudeDiameter, m_CompassRingCanvas);
            Point ptCentre = GetCentrePoint(m_CompassRingCanvas);

            int nNumTicks = m_NumericalDirections.Length;
            double dAnglePerTick = 360.0 / (double)nNumTicks;

            // Calculate the course to steer indicator (yellow triangle) at the top of the attitude ellipse
            m_CourseToSteerArrow.Points[0] = new Point(ptCentre.X, (rcAttitudeCircle.Y - nAttitudeDiameter / 20.0));
            // Apex D / 20 above the attitude circle's top, base on it, half-width D / 35; with D =
            // 288 the apex is 14.4 px above.
            m_CourseToSteerArrow.Points[1] = new Point(ptCentre.X + nAttitudeDiameter / 35.0, (rcAttitudeCircle.Y));
            m_CourseToSteerArrow.Points[2] = new Point(ptCentre.X - nAttitudeDiameter / 35.0, (rcAttitudeCircle.Y));

            // Increase the label size as the compass radius increases, to a point
            double dTextSize = nInnerCompassDiameter / 18;
            // Label size is inner diameter / 18 in whole pixels, at least 10, so 360 / 18 = 20;
            // there is no upper limit.
            if (dTextSize < 10) dTextSize = 10;

            int nNumMarkers = m_NSEWDirections.Length * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;
            double dAnglePerMarker = 360 / (double)nNumMarkers;
            for (int i = 0; i < nNumMarkers; i++)
            {// Draw the compass markers
                // Both ends lie on one ray from the centre. The inner end is at 0.9 of the inner
                // compass radius for every tick; the outer end is at 0.91, or at 0.96 for 15
                // degree steps that are not 45 degree steps. With an inner diameter of 360, ticks
                // run from 162 px to 163.8 or 172.8 px from the centre.
                double dMinorTickHeightRatio = m_dCompassDisplayRatio;
                double dMajorTickHeightRatio = 0.96;
                if ((i % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers)) == 0)
                    dMajorTickHeightRatio = 0.91;
                else if ((i % m_nMinorPerMajorMarkers) == 0)
                    dMajorTickHeightRatio = 0.96;
                else
                    dMajorTickHeightRatio = 0.91;
                // Adding 180 degrees puts index 0 straight up (sin 180 = 0, cos 180 = -1, and
                // screen y grows downward) and moves counter-clockwise: at 90 degrees, sin 270 =
                // -1 puts the tick on the left. This matches the counter-clockwise order of the
                // label arrays.
                double dAngle = dAnglePerMarker * (double)i;
                Line l = m_CompassMarkers[i];
                l.X1 = ptCentre.X + nInnerCompassDiameter * dMajorTickHeightRatio * (Math.Sin((dAngle + 180.0) * 2.0 * Math.PI / 360.0)) / 2;
                l.Y1 = ptCentre.Y + nInnerCompassDiameter * dMajorTickHeightRatio * (Math.Cos((dAngle + 180.0) * 2.0 * Math.PI / 360.0)) / 2;
                l.X2 = ptCentre.X + nInnerCompassDiameter * dMinorTickHeightRatio * (Math.Sin((dAngle + 180.0) * 2.0 * Math.PI / 360.0)) / 2;
                l.Y2 = ptCentre.Y + nInnerCompassDiameter * dMinorTickHeightRatio * (Math.Cos((dAngle + 180.0) * 2.0 * Math.PI / 360.0)) / 2;
            }

            for (int i = 0; i < nNumTicks; i++)
            {// Draw compass text
                double dAngle = dAnglePerTick * (double)i;
                // Labels use the same angle formula on the full inner compass radius, and
                // subtracting half the measured size centres each block there; with an inner
                // diameter of 360, label 0 centres 180 px above the centre.
                double x = ptCentre.X + nInnerCompassDiameter * (Math.Sin((dAngle + 180.0) * 2.0 * Math.PI / 360.0)) / 2;
                double y = ptCentre.Y + nInnerCompassDiameter * (Math.Cos((dAngle + 180.0) * 2.0 * Math.PI / 360.0)) / 2;
                TextBlock tb = m_CompassTextBlock[i];
                // The font is set before ActualWidth is read, but the new size is measured only in
                // the next layout pass, so centring uses the previous size until the delayed
                // relayout.
                tb.FontSize = dTextSize;
                x -= (tb.ActualWidth / 2);
                y -= (tb.ActualHeight / 2);
                Canvas.SetLeft(tb, x);
                Canvas.SetTop(tb, y);
            }
        }

        private void UpdateAttitudeContent(int nAttitudeDiameterPixels)
        {
            // Nothing is placed until the first reading attaches the shapes. Positions use D / (2
            // * range) pixels per unit: D 288 and range 2.7 give 53.3 px per unit, so roll 1,
            // pitch -0.5 lands 53.3 px right of and 26.7 px above the centre, before the canvas
            // rotation.
            if (m_BopPointLarge.Parent != null)
            {
                Point ptCentre = GetCentrePoint(m_AttitudeContentCanvas);

                // Update the larger BOP point
                PointD pt = m_BopPointLarge.Tag as PointD;
                if (pt != null)
                {
                    double x = ptCentre.X + (pt.X * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));
                    double y = ptCentre.Y + (pt.Y * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));

                    int nMainPointDiametre = GetMainPointDiametre();
                    // The large disc is centred on the reading using its integer half-diameter.
                    Canvas.SetLeft(m_BopPointLarge, x - nMainPointDiametre / 2);
                    Canvas.SetTop(m_BopPointLarge, y - nMainPointDiametre / 2);

                    Canvas.SetLeft(m_BopPointSmall, x - 2); //e by half the point width = 5 / 2 = 2.5
                    Canvas.SetTop(m_BopPointSmall, y - 2);

                    // The BOP label is centred just below its disc while the LFJ label goes above
                    // its own, so with coincident readings the two names fall on opposite sides.
                    Canvas.SetLeft(m_BopTextBlock, x - m_BopTextBlock.ActualWidth / 2);
                    Canvas.SetTop(m_BopTextBlock, y + nMainPointDiametre / 2);

                    // Trail dots use the same mapping with their own stored readings, so a rescale
                    // moves the whole trail together.
                    foreach (Ellipse e in m_BopSnailTrail)
                    {
                        PointD pt2 = e.Tag as PointD;
                        double x2 = ptCentre.X + (pt2.X * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));
                        double y2 = ptCentre.Y + (pt2.Y * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));

                        Canvas.SetLeft(e, x2 - 2); //e by half the point width = 5 / 2 = 2.5
                        Canvas.SetTop(e, y2 - 2);
                    }
                }
            }

            if (m_LFJPointLarge.Parent != null)
            {
                Point ptCentre = GetCentrePoint(m_AttitudeContentCanvas);

                // Update the larger LFJ point
                PointD pt = m_LFJPointLarge.Tag as PointD;
                if (pt != null)
                {
                    double x = ptCentre.X + (pt.X * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));
                    double y = ptCentre.Y + (pt.Y * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));

                    int nMainPointDiametre = GetMainPointDiametre();
                    Canvas.SetLeft(m_LFJPointLarge, x - nMainPointDiametre / 2);
                    Canvas.SetTop(m_LFJPointLarge, y - nMainPointDiametre / 2);

                    Canvas.SetLeft(m_LFJPointSmall, x - 2); //e by half the point width = 5 / 2 = 2.5
                    Canvas.SetTop(m_LFJPointSmall, y - 2);

                    Canvas.SetLeft(m_LFJTextBlock, x - m_LFJTextBlock.ActualWidth / 2);
                    // Top is the disc's top edge minus the label's measured height, so the label
                    // ends just above the disc.
                    Canvas.SetTop(m_LFJTextBlock, (y - nMainPointDiametre / 2 - m_LFJTextBlock.ActualHeight));

                    foreach (Ellipse e in m_LFJSnailTrail)
                    {
                        PointD pt2 = e.Tag as PointD;
                        double x2 = ptCentre.X + (pt2.X * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));
                        double y2 = ptCentre.Y + (pt2.Y * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));

                        Canvas.SetLeft(e, x2 - 2); //e by half the point width = 5 / 2 = 2.5
                        Canvas.SetTop(e, y2 - 2);
                    }
                }
            }

            // Centred on the BOP reading, since this ring's Tag is the BOP PointD. Diameter = tilt
            // * D / range, so the radius equals the tilt in data units: tilt 1, D 288 and range
            // 2.7 give a 106.7 px ring, radius 53.3 px, the same as a 1-unit offset.
            if (m_WarningCircle.Parent != null)
            {
                Point ptCentre = GetCentrePoint(m_AttitudeContentCanvas);

                // Update the warning ring around the BOP point
                PointD pt = m_WarningCircle.Tag as PointD;
                double x = ptCentre.X + (pt.X * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));
                double y = ptCentre.Y + (pt.Y * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));

                m_WarningCircle.Height = m_WarningAlarmDifferentialTilt * nAttitudeDiameterPixels / m_dRangeDiameterUnits;
                m_WarningCircle.Width = m_WarningAlarmDifferentialTilt * nAttitudeDiameterPixels / m_dRangeDiameterUnits;
                Canvas.SetLeft(m_WarningCircle, x - m_WarningCircle.Width / 2);
                Canvas.SetTop(m_WarningCircle, y - m_WarningCircle.Height / 2);
            }

            if (m_CriticalCircle.Parent != null)
            {
                Point ptCentre = GetCentrePoint(m_AttitudeContentCanvas);

                // Update the critical ring around the BOP point
                PointD pt = m_CriticalCircle.Tag as PointD;
                double x = ptCentre.X + (pt.X * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));
                double y = ptCentre.Y + (pt.Y * (nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2)));

                // A zero critical tilt gives a zero-size ring, which stays invisible even when
                // enabled.
                m_CriticalCircle.Height = m_CriticalAlarmDifferentialTilt * nAttitudeDiameterPixels / m_dRangeDiameterUnits;
                m_CriticalCircle.Width = m_CriticalAlarmDifferentialTilt * nAttitudeDiameterPixels / m_dRangeDiameterUnits;
                Canvas.SetLeft(m_CriticalCircle, x - m_CriticalCircle.Height / 2);
                Canvas.SetTop(m_CriticalCircle, y - m_CriticalCircle.Width / 2);
            }
        }

        /// <summary>
        /// Gets the largest distance from the centre of the BOP and LFJ points and their snail trails.
        /// If no data is available, returns -1.
        /// </summary>
        private double GetMaxRange()
        {
            // Starting at -1 lets the caller tell "no reading yet" apart from a real maximum of 0.
            double dRange = -1;
            double dBopDistance;
            if (m_BopPointLarge.Tag != null)
            {
                PointD pt = m_BopPointLarge.Tag as PointD;
                // Distance of roll and pitch from the centre: roll 3, pitch 4 gives 5. Trail
                // readings count too, so the range stays wide until old extremes leave the trail.
                dBopDistance = Math.Sqrt((pt.X * pt.X) + (pt.Y * pt.Y));
                if (dBopDistance > dRange)
                    dRange = dBopDistance;

                foreach (Ellipse e in m_BopSnailTrail)
                {
                    PointD pt2 = e.Tag as PointD;
                    dBopDistance = Math.Sqrt((pt2.X * pt2.X) + (pt2.Y * pt2.Y));
                    if (dBopDistance > dRange)
                        dRange = dBopDistance;
                }
            }

            if (m_LFJPointLarge.Tag != null)
            {
                PointD pt = m_LFJPointLarge.Tag as PointD;
                // LFJ values are compared against the same running maximum, so the largest
                // distance among both points and both trails wins.
                dBopDistance = Math.Sqrt((pt.X * pt.X) + (pt.Y * pt.Y));
                if (dBopDistance > dRange)
                    dRange = dBopDistance;

                foreach (Ellipse e in m_LFJSnailTrail)
                {
                    PointD pt2 = e.Tag as PointD;
                    dBopDistance = Math.Sqrt((pt2.X * pt2.X) + (pt2.Y * pt2.Y));
                    if (dBopDistance > dRange)
                        dRange = dBopDistance;
                }
            }

            return dRange;
        }
        #endregion
        #region Private classes

        // Helper class containing the text and rings for each scale size on the gauge
        private class ScaleRing
        {
            /// <summary>
            /// Holds one ring and its label on the scales canvas. The ring's value, labelled in
            /// degrees, is ScaleRules[RuleIndex] * PowerOf10Multiplier, so rule index 1 with
            /// multiplier 0.1 is 0.2.
            /// </summary>
            int m_RuleIndex;
            Ellipse m_Ellipse;
            TextBlock m_Text;
            Canvas m_Canvas;

            /// <summary>
            /// Static and shared by every ring. CalculateParametersForLargestVisibleScaleRing and
            /// the step-down loop in UpdateAttitudeScale assume ascending values within one decade.
            /// </summary>
            static int[] m_ScaleRules = new int[] { 1, 2, 5 };
            public static int[] ScaleRules
            { get { return m_ScaleRules; } set { m_ScaleRules = value; } }

            /// <summary>
            /// Flag used by UpdateAttitudeScale to decide which rings to keep; true from
            /// construction.
            /// </summary>
            public bool Used { get; set; }
            public int RuleIndex { get { return m_RuleIndex; } set { m_RuleIndex = value; } }
            double m_dPowerOf10Multiplier = 1.0;
            public double PowerOf10Multiplier { get { return m_dPowerOf10Multiplier; } set { m_dPowerOf10Multiplier = value; } }
            public TextBlock Text { get { return m_Text; } set { m_Text = value; } }
            public Ellipse Ellipse { get { return m_Ellipse; } set { m_Ellipse = value; } }

            /// <summary>
            /// Attaches its shapes to the canvas immediately, so every constructed ring must either
            /// be kept in the list or detached.
            /// </summary>
            public ScaleRing(Canvas canvas, int nRuleIndex, double dPowerOf10Multiplier, Brush ringBrush, Brush textBrush)
            {
                m_Canvas = canvas;
                m_RuleIndex = nRuleIndex;
                m_dPowerOf10Multiplier = dPowerOf10Multiplier;

                m_Ellipse = new Ellipse();
                m_Ellipse.StrokeThickness = 1;
                m_Ellipse.Stroke = ringBrush;

                m_Text = new TextBlock();
                m_Text.FontFamily = new FontFamily("Arial");
                m_Text.FontSize = 12;
                m_Text.Foreground = textBrush;
                m_Text.TextAlignment = TextAlignment.Center;
                // More decimal places as the value shrinks: 5 gives "5°", 0.5 gives "0.5°", 0.02
                // gives "0.02°", and values under 0.001 get four places.
                double dDiameterUnits = GetDiameterUnits();
                if (dDiameterUnits >= 1.0)
                    m_Text.Text = string.Format("{0:F0}°", dDiameterUnits);
                else if (dDiameterUnits >= 0.1)
                    m_Text.Text = string.Format("{0:F1}°", dDiameterUnits);
                else if (dDiameterUnits >= 0.01)
                    m_Text.Text = string.Format("{0:F2}°", dDiameterUnits);
                else if (dDiameterUnits >= 0.001)
                    m_Text.Text = string.Format("{0:F3}°", dDiameterUnits);
                else
                    m_Text.Text = string.Format("{0:F4}°", dDiameterUnits);

                // The label text is set only here; UpdateScaleRing moves and sizes the ring but
                // never rewrites the text.
                m_Canvas.Children.Add(m_Ellipse);
                m_Canvas.Children.Add(m_Text);

                Used = true;
            }

            /// <summary>
            /// Afterwards the ring has no shapes: UpdateScaleRing does nothing and
            /// GetEllipseDiameterPixels returns 0. A second call changes nothing further.
            /// </summary>
            public void DetachShapes()
            {
                if (m_Ellipse != null)
                {
                    m_Canvas.Children.Remove(m_Ellipse);
                    m_Ellipse = null;
                }

                if (m_Text != null)
                {
                    m_Canvas.Children.Remove(m_Text);
                    m_Text = null;
                }
            }

            /// <summary>
            /// The parameter named m_dRangeDiameterUnits is the range passed in, not a field.
            /// Diameter in pixels = D * value / range, so a 1 degree ring with D 288 and range 2.7
            /// is 106.7 px wide.
            /// </summary>
            public void UpdateScaleRing(int nAttitudeDiameterPixels, double m_dRangeDiameterUnits)
            {
                double dDiameterUnits = GetDiameterUnits();
                double dDiameterPixels = nAttitudeDiameterPixels * dDiameterUnits / m_dRangeDiameterUnits;

                if (m_Ellipse != null)
                {
                    m_Ellipse.Width = dDiameterPixels;
                    m_Ellipse.Height = dDiameterPixels;
                    Canvas.SetLeft(m_Ellipse, (m_Canvas.ActualWidth / 2 - dDiameterPixels / 2));
                    Canvas.SetTop(m_Ellipse, (m_Canvas.ActualHeight / 2 - dDiameterPixels / 2));
                }

                if (m_Text != null)
                {
                    m_Text.Width = double.NaN;
                    m_Text.Height = double.NaN;
                    m_Text.FontSize = 12;
                    // The label's left edge sits on the vertical centre line and its top on the
                    // ring's top edge, so it reads just inside the ring, to the right of the
                    // crosshair.
                    Canvas.SetLeft(m_Text, (m_Canvas.ActualWidth / 2));
                    Canvas.SetTop(m_Text, (m_Canvas.ActualHeight / 2 - dDiameterPixels / 2));
                }
            }

            /// <summary>
            /// Reads back the width set by UpdateScaleRing, so it must follow that call; it returns
            /// 0 once the ring is detached.
            /// </summary>
            public double GetEllipseDiameterPixels()
            {
                if (m_Ellipse != null)
                    return m_Ellipse.Width;
                else
                    return 0;
            }

            /// <summary>
            /// Rule index 2 with multiplier 0.01 gives 5 * 0.01 = 0.05.
            /// </summary>
            public double GetDiameterUnits()
            {
                return m_ScaleRules[m_RuleIndex] * m_dPowerOf10Multiplier;
            }

            /// <summary>
            /// For each rule, climbs decades from 0.001 until rule * decade exceeds the range and
            /// keeps the smallest such value over all rules. It then steps one place down the 1-2-5
            /// sequence so the result fits inside the range. For range 2.7, rule 1 reaches 10, rule
            /// 2 reaches 20 and rule 5 reaches 5; 5 is smallest, and one step down gives rule index
            /// 1, multiplier 1, i.e. 2.
            /// </summary>
            public static void CalculateParametersForLargestVisibleScaleRing(
                double rangeDiameterUnits,
                out int nBestRuleIndex,
                out double dBestPowerOf10Multiplier)
            {   // Scale exponentially to find the scale (rule and power of 10 multiplier) that likely most closely fits the desired range
                double dBestDiameterUnits = double.MaxValue;
                nBestRuleIndex = 0;
                dBestPowerOf10Multiplier = 0.001;
                for (int nRule = 0; nRule < m_ScaleRules.Length; nRule++)
                {
                    double dDiameterUnits = 0;
                    double dCurrentPowerOver10Multiplier = double.MinValue;
                    for (dCurrentPowerOver10Multiplier = 0.001; dCurrentPowerOver10Multiplier < 1e20; dCurrentPowerOver10Multiplier *= 10)
                    {
                        dDiameterUnits = m_ScaleRules[nRule] * dCurrentPowerOver10Multiplier;
                        bool bValid = (double.IsInfinity(dDiameterUnits) == false) && (double.IsNaN(dDiameterUnits) == false);
                        if ((dDiameterUnits > rangeDiameterUnits) && bValid)
                            break; // Larger than fits the scale, so probably vaguely appropriate
                    }
                    if (dDiameterUnits < dBestDiameterUnits)
                    { // Smallest fitting scale found
                        dBestDiameterUnits = dDiameterUnits;
                        nBestRuleIndex = nRule;
                        dBestPowerOf10Multiplier = dCurrentPowerOver10Multiplier;
                    }
                }

                // So we found the scale just larger than what we need - but we want the one before that, which should fit neatly within the scale
                nBestRuleIndex -= 1;
                // Stepping below rule 0 wraps to the last rule one decade lower: for range 8 the
                // best is 10 (rule 0, multiplier 10), which becomes 5 (rule 2, multiplier 1). A
                // range of exactly 1 first picks 2, then steps to 1, which equals the range.
                if (nBestRuleIndex < 0)
                {
                    nBestRuleIndex = m_ScaleRules.Length - 1;
                    dBestPowerOf10Multiplier = dBestPowerOf10Multiplier / 10;
                }
            }

            /// <summary>
            /// Same centre and clamped-square calculations as the control's own helpers, applied to
            /// this ring's canvas.
            /// </summary>
            private Point GetCentrePoint()
            {
                return new Point((int)(Math.Round(m_Canvas.ActualWidth / 2)), (int)(Math.Round(m_Canvas.ActualHeight / 2)));
            }
            private Rect GetCentredRect(int nDiameter)
            {
                Rect rcBounds = new Rect(new Point(0, 0), new Size(m_Canvas.ActualWidth, m_Canvas.ActualHeight));
                Point ptCentre = GetCentrePoint();
                Rect rc = new Rect();
                rc.X = ptCentre.X - nDiameter / 2;
                rc.Y = ptCentre.Y - nDiameter / 2;
                rc.Width = nDiameter;
                rc.Height = nDiameter;
                if (rc.X < rcBounds.X)
                    rc.X = rcBounds.X;
                if (rc.Y < rcBounds.Y)
                    rc.Y = rcBounds.Y;
                if (rc.Right > rcBounds.Right)
                    rc.Width = (rcBounds.Right - rc.X);
                if (rc.Bottom > rcBounds.Bottom)
                    rc.Height = (rcBounds.Bottom - rc.Y);

                return rc;
            }
        }



        /// <summary>
        /// A helper class to store the roll and pitch of the vehicle's TMS in the relevant points' Tag member.
        /// </summary>
        private class PointD
        {
            public PointD()
            { X = X = 0; }
            /// <summary>
            /// One instance per reading, with X holding roll and Y pitch in data units. The control
            /// never changes it after construction, and the same object is shared by the discs, the
            /// rings and later a trail dot.
            /// </summary>
            public PointD(double x, double y)
            { X = x; Y = y; }
            public double X { get; set; }
            public double Y { get; set; }
        }        
        #endregion
    }
}
