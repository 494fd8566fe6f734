/*
 * Draws a circular attitude display: the newest roll/pitch sample is shown as a large and a small
 * dot, earlier samples form a fading trail, and labelled range rings in a 1-2-5 series sit beneath
 * them, all inside a tick-marked compass ring with a heading arrow. Samples enter through
 * UpdateRollPitch. It stores each position in an ellipse's Tag, shifts older positions down the
 * trail, optionally widens or shrinks the display range, and then re-places every shape from those
 * stored values. Size changes, heading changes and bow-up toggles all run through the same
 * pixel-placement helpers, which derive every diameter from the smaller side of the compass
 * canvas. The nested ScaleRing class owns each ring's ellipse and label and works out which rings
 * to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;


namespace Ixmebex.UIControls
{
    /// <summary>
    /// Interaction logic for WpfMRAMControl.xaml
    /// </summary>
	public partial class WpfMRAMControl : UserControl
	{
        /// <summary>
        /// Initialize must run after InitializeComponent, because it adds shapes to the named
        /// canvases and sets properties on text blocks that InitializeComponent creates.
        /// </summary>
        public WpfMRAMControl()
		{
			this.InitializeComponent();
            Initialize();

            // This timer drives the delayed second layout pass that UserControl_SizeChanged
            // starts.
            m_InternalResizeTimer.Interval = new TimeSpan(0, 0, 0, 0, 50); // 50ms
            m_InternalResizeTimer.Tick += m_InternalResizeTimer_Tick;
		}

        // CONSTANTS
        // =========
        private const int m_MaxVisibleScaleRings = 4;

        // PUBLIC PROPERTIES
        // =================
        public bool AllowUserInteraction { 
            // Gates both the mouse-wheel zoom and the right-click bow-up toggle; the public
            // setters still work when it is false.
            get
            { return m_bAllowUserInteraction;}
            set
            { m_bAllowUserInteraction = value; }
        }

        /// <summary>
        /// Turning auto-scale on at once folds the current samples into the range filter and
        /// redraws rings and points. Turning it off keeps the last computed range until the wheel
        /// or RangeDiameterUnits changes it.
        /// </summary>
        public bool AutoScale { 
            get
            { return m_bAutoScale; }
            set
            {
                m_bAutoScale = value; 
                if (true == m_bAutoScale)
                {
                    CalculateAutoScaleParameters();
                    int nDiameter = GetAttitudeDiameter();
                    UpdateAttitudeScale(nDiameter);
                    UpdateAttitudeContent(nDiameter);
                }
            }
        }

        /// <summary>
        /// This is the value at the edge of the attitude circle. A sample this far from the centre
        /// lands on the bounding circle, because UpdateAttitudeContent maps units to pixels with
        /// diameter / (range * 2). While AutoScale is on, the next UpdateRollPitch may grow it
        /// again or shrink it in 0.2% steps.
        /// </summary>
        public double RangeDiameterUnits{
            get
            { return m_dRangeDiameterUnits;}
            set
            {
                m_dRangeDiameterUnits = value;
                int nDiameter = GetAttitudeDiameter();
                UpdateAttitudeCrossHairs(nDiameter);
                UpdateAttitudeScale(nDiameter);
                UpdateAttitudeContent(nDiameter);
            }
        }

        /// <summary>
        /// Bow-up keeps the heading arrow pointing up and turns the compass ring instead. The
        /// setter reruns the whole size-change path, which reapplies both heading rotations under
        /// the new mode and also schedules the delayed second pass.
        /// </summary>
        public bool BowUp {
            get
            { return m_bBowUp; }
            set
            {
                m_bBowUp = value;
                UserControl_SizeChanged(null, null);
            }

        }
        /// <summary>
        /// Lowering the length trims the oldest samples and refades the rest; the oldest sit at the
        /// end of m_SnailTrail because new ones are inserted at index 0. Raising it only lets later
        /// samples grow the trail, by one per UpdateRollPitch call.
        /// </summary>
        public int SnailTrailLength
        {
            get
            { return m_nSnailTrailLength; }
            set
            {
                m_nSnailTrailLength = value;
                bool bChanged = false;
                while (m_SnailTrail.Count > m_nSnailTrailLength)
                {
                    Ellipse ellipse = m_SnailTrail[m_SnailTrail.Count - 1];
                    m_AttitudeContentCanvas.Children.Remove(ellipse);
                    m_SnailTrail.RemoveAt(m_SnailTrail.Count - 1);
                    bChanged = true;
                }
                if (bChanged)
                {
                    RecalculateSnailTrailColorFade();
                }
            }
        }

        /// <summary>
        /// The brush setters below only store the value; shapes pick it up on the next UpdateColors
        /// call. ScaleTextBrush also reaches rings created later, and MainPointLargeFill reaches
        /// the next trail fade.
        /// </summary>
        public SolidColorBrush CompassArrowBrush {
            get
            {
                return m_CompassArrowColor;
            }
            set
            {
                m_CompassArrowColor = value;
            }
        }

        public SolidColorBrush ScaleTextBrush
        {
            get
            {
                return m_ScaleTextBrush;
            }
            set
            {
                m_ScaleTextBrush = value;
            }
        }

        public SolidColorBrush MainPointLargeFill
        {
            get
            {
                return m_MainPointLargeFill;
            }
            set
            {
                m_MainPointLargeFill = value;
            }
        }

        public SolidColorBrush MainPointSmallFill
        {
            get
            {
                return m_MainPointSmallFill;
            }
            set
            {
                m_MainPointSmallFill = value;
            }
        }

        /// <summary>
        /// The eight corner text blocks are exposed so the host can set their text and styling
        /// directly. The control itself only sets their foreground at construction and their Z
        /// order.
        /// </summary>
        public TextBlock TopLeft
        {
            get {  return m_TopLeft;}
        }

        public TextBlock TopRight
        {
            get { return m_TopRight; }
        }

        public TextBlock BottomLeft
        {
            get { return m_BottomLeft; }
        }

        public TextBlock BottomRight
        {
            get { return m_BottomRight; }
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

        public TextBlock BottomRightDescription
        {
            get { return m_BottomRightDescription; }
        }

        // PUBLIC METHODS
        // ==============

        // Replaces the compass numbers/letters with a numeric representation
        public void SetCompassNumeric()
        {
            // Both label arrays share the order of m_CompassTextBlock, so index i keeps its
            // compass position. Width and Height go back to NaN so each block sizes to its new
            // text; centring in UpdateCompass uses ActualWidth, so positions follow on the next
            // size-change pass.
            for (int i = 0; i < m_CompassTextBlock.Count; i++)
            {
                TextBlock text = m_CompassTextBlock[i];
                text.Text = m_NumericalDirections[i];
                text.Width = double.NaN;
                text.Height = double.NaN;
            }
        }

        // Replaces the compassnumbers/letters with the original NSEW representation representation
        public void SetCompassNSEW()
        {
            // Uses the same index mapping as SetCompassNumeric; only the source of the text
            // differs.
            for (int i = 0; i < m_CompassTextBlock.Count; i++)
            {
                TextBlock text = m_CompassTextBlock[i];
                text.Text = m_NSEWDirections[i];
                text.Width = double.NaN;
                text.Height = double.NaN;
            }
        }


        /// <summary>
        /// Normalises the heading into [0, 360), e.g. -30 becomes 330 and 725 becomes 5, and stores
        /// it for UpdateAxesHeading and the resize path. In bow-up mode only UpdateAxesHeading
        /// turns the compass ring, so after changing the arrow heading in that mode callers need
        /// UpdateAxesHeading for the ring to follow.
        /// </summary>
        public void UpdateArrowHeading(double dArrowHeading)
        {

            while(dArrowHeading < 0d)
                dArrowHeading += 360d;

            while (dArrowHeading >= 360d)
                dArrowHeading -= 360d;

            m_dArrowHeading = dArrowHeading;

            if (true == m_bBowUp)
            {
                RotateElementAboutCentre(m_CompassArrowCanvas, 0d);
            }
            else
            {
            RotateElementAboutCentre(m_CompassArrowCanvas, m_dArrowHeading);
            }

        }

        /// <summary>
        /// Normalises the heading the same way and turns the whole attitude content canvas,
        /// including the axes arrow and cross hairs, by it.
        /// </summary>
        public void UpdateAxesHeading(double dAxesHeading)
        {

            while (dAxesHeading < 0d)
                dAxesHeading += 360d;

            while (dAxesHeading >= 360d)
                dAxesHeading -= 360d;

            m_dAxesHeading = dAxesHeading;

            // In bow-up mode every angle is taken relative to the arrow heading. With arrow 90 and
            // axes 120, the ring turns by -90 and each label turns back by +90 so it stays
            // upright. The attitude content turns by 30. In north-up mode the ring and labels
            // reset to 0 and the content turns by the full axes heading.
            int nCount = m_NumericalDirections.Length;
            if (true == m_bBowUp)
            {
                RotateElementAboutCentre(m_AttitudeContentCanvas, m_dAxesHeading - m_dArrowHeading);
                RotateElementAboutCentre(m_CompassRingCanvas, -m_dArrowHeading);
                for (int i = 0; i < nCount; i++)
                {
                    TextBlock text = m_CompassTextBlock[i];
                    RotateElementAboutCentre(text, m_dArrowHeading);
                }
            }
            else
            {
            RotateElementAboutCentre(m_AttitudeContentCanvas, m_dAxesHeading);
            RotateElementAboutCentre(m_CompassRingCanvas, 0d);
            for (int i = 0; i < nCount; i++)
			{
                TextBlock text = m_CompassTextBlock[i];
                RotateElementAboutCentre(text, 0d);
			}
            }

        }

        public void UpdateRollPitch(double dRoll, double dPitch)
        {
            // Pass convention
            dRoll = -dRoll;
            dPitch = -dPitch;
            
            // In order to get the snail trail to travel up and towards to the right top sometimes,
            // then leave only the main dot in that position and allow the snail trail to catch up...
            // we have to cascade the points down the line, so that the 2nd item takes the tag of the 3rd etc.
            // THEN we can update the main point. Huge complications with respect to co-ordinate frames,
            // but that's better than introducing a whole new complication of trying to animate the snail trail within WPF
            bool bSnailTrailChanged = false;
            // A parent on the large dot means a sample has already been shown. On the very first
            // call both dots are added to the canvas instead, and nothing enters the trail because
            // there is no previous position yet.
            if (null != m_MainPointLarge.Parent)
            {
                // pt is the previous main position, about to become the newest trail entry.
                PointD pt = m_MainPointLarge.Tag as PointD;
                // While the trail is shorter than its limit, a new ellipse is inserted at index 0.
                // Index 0 is therefore always the newest trail sample and the end is the oldest.
                if (m_SnailTrail.Count < m_nSnailTrailLength)
                {
                    bSnailTrailChanged = true;
                    Ellipse ellipse = new Ellipse();
                    ellipse.Height = m_nSnailTrailDiameter;
                    ellipse.Width = m_nSnailTrailDiameter;
                    m_AttitudeContentCanvas.Children.Add(ellipse);
                    Panel.SetZIndex(ellipse, 5);
                    ellipse.Tag = pt;
                    m_SnailTrail.Insert(0, ellipse);
                }
                else
                {
                    // Cascade
                    for(int i = 0; i < m_SnailTrail.Count; i++)
                    {
                        // Each entry takes the position carried from the one before it and hands
                        // its own down, so the oldest position falls off the end: [A, B, C] with
                        // previous main P becomes [P, A, B].
                        Ellipse current = m_SnailTrail[i];
                        PointD ptCurr = current.Tag as PointD;
                        current.Tag = pt;
                        pt = ptCurr;

                    }
                }

                // The fade depends only on index and count, so it is recomputed only when the
                // count grows; a cascade leaves every alpha as it was.
                if (bSnailTrailChanged)
                {
                    RecalculateSnailTrailColorFade();
                }

            }
            else
            {
                m_AttitudeContentCanvas.Children.Add(m_MainPointLarge);
                m_AttitudeContentCanvas.Children.Add(m_MainPointSmall);
                // Z order puts the trail dots (5) between the large halo dot (4) and the small
                // centre dot (6).
                Panel.SetZIndex(m_MainPointLarge, 4);
                Panel.SetZIndex(m_MainPointSmall, 6);
            }

            // Main point
            PointD ptMain = new PointD(dRoll, dPitch);
            // Both dots share one PointD. The trail cascade and GetMaxRange read positions back
            // from Tag.
            m_MainPointLarge.Tag = ptMain;
            m_MainPointSmall.Tag = ptMain;

            // Auto-scale runs after the new sample is stored, so the range filter sees it.
            if (true == m_bAutoScale)
            {
               CalculateAutoScaleParameters();
            }

            // Rings are rebuilt before points are placed; both read m_dRangeDiameterUnits as just
            // updated.
            int nAttitudeDiameter = GetAttitudeDiameter();
            UpdateAttitudeScale(nAttitudeDiameter);
            UpdateAttitudeContent(nAttitudeDiameter);
            
            
        }

        /// <summary>
        /// Reapplies all brushes from Background, Foreground and the brush properties. Foreground
        /// must be a SolidColorBrush, since its colour at alpha 128 (half opaque) becomes the axes
        /// arrow fill. The overlay canvases stay transparent so lower layers show through, while
        /// the compass ring canvas takes the control background.
        /// </summary>
        public void UpdateColors()
        {
            m_BackgroundGrid.Background = this.Background;
            m_AttitudeContentCanvas.Background = Brushes.Transparent;
            m_AttitudeScalesCanvas.Background = Brushes.Transparent;
            m_CompassArrowCanvas.Background = Brushes.Transparent;

            m_CompassRingCanvas.Background = this.Background;
            m_BoundingAttitudeCircle.Stroke = this.Foreground;
            m_BoundingCompassCircle.Stroke = this.Foreground;
            
            m_CompassArrow.Fill = CompassArrowBrush;

            Color grey = (Foreground as SolidColorBrush).Color;
            m_AxesArrow.Fill = new SolidColorBrush(Color.FromArgb(128, grey.R, grey.G, grey.B));

            m_MainPointLarge.Fill = MainPointLargeFill;
            m_MainPointSmall.Fill = MainPointSmallFill;

            foreach (TextBlock text in m_CompassTextBlock)
            {
                text.Foreground = this.Foreground;
                text.Background = Brushes.Transparent;
            }
			{
			// Every ninth tick of the 72 (each 45 degrees) takes ScaleTextBrush, matching the
			// thick major ticks made in Initialize.
			int nCount = m_NSEWDirections.Length * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;
			for (int i = 0; i < nCount; i++)
			{
                Line line = m_CompassMarkers[i];
                if (0 == i % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers))
                {
                    line.Stroke = ScaleTextBrush;
                }
                else
                {
                line.Stroke = this.Foreground; // i.e. Not ScaleTextBrush
			}
			}
			}
            // Only rings registered now are recoloured; rings created later take the brushes
            // passed to their constructor.
            foreach (ScaleRing scaleRing in m_ScaleRings)
            {
                scaleRing.Ellipse.Stroke = this.Foreground;
                scaleRing.Text.Foreground = ScaleTextBrush;
            }
        }

        // EVENT HANDLERS
        // ==============
        private void m_CompassArrowCanvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The toggle goes through the BowUp setter, so it triggers the full redraw path.
            if (true == AllowUserInteraction)
            {
                BowUp = !BowUp;
            }
        }
        private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (true == AllowUserInteraction)
            {

                // Each wheel notch (Delta 120) moves the range by 10 units, using integer
                // arithmetic: e.Delta * 10 / 120 turns 120 into 10 and -240 into -20. Scrolling
                // away from the user widens the range. After a wheel step the range is never below
                // 1.0. Cross hairs and compass stay as they are because pixel sizes do not change.
                int nAttitudeDiameter = GetAttitudeDiameter();
                int nInnerCompassDiameter = GetInnerCompassDiameter();
                m_dRangeDiameterUnits += e.Delta * 10 / 120;
                if (m_dRangeDiameterUnits < 1.0)
                    m_dRangeDiameterUnits = 1.0;

                UpdateAttitudeScale(nAttitudeDiameter);
                UpdateAttitudeContent(nAttitudeDiameter);
            }
        }
        /// <summary>
        /// Recomputes every diameter from the current canvas size and redraws all layers; BowUp and
        /// the resize timer also call it directly with null arguments. A normal call sets
        /// m_bInternalResizeTrigger and starts the 50 ms timer. The timer calls back in, and that
        /// call redraws, then clears the flag and returns without scheduling another pass. The
        /// second pass sees sizes measured after the first, such as label ActualWidth after a font
        /// change.
        /// </summary>
        public void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: a 500 x 400 canvas gives an outer diameter of 400, an attitude diameter of
            // round(400 * 0.72) = 288 and an inner compass diameter of 360.
            int nOuterCompassDiameter = GetOuterCompassDiameter();
            int nAttitudeDiameter = GetAttitudeDiameter();
            int nInnerCompassDiameter = GetInnerCompassDiameter();

            UpdateAttitudeCrossHairs(nAttitudeDiameter);
            UpdateAttitudeScale(nAttitudeDiameter);
            UpdateAttitudeContent(nAttitudeDiameter);
            UpdateCompass(nInnerCompassDiameter, nAttitudeDiameter);

            Rect bounds = GetCentredRect(nOuterCompassDiameter, m_CompassRingCanvas );
            m_BoundingCompassCircle.Width = nOuterCompassDiameter;
            m_BoundingCompassCircle.Height = nOuterCompassDiameter;
            Canvas.SetLeft(m_BoundingCompassCircle, bounds.Left);
            Canvas.SetTop(m_BoundingCompassCircle, bounds.Top);


            // Clipping regions
            m_AttitudeScalesCanvas.Clip = new EllipseGeometry(GetCentredRect(nAttitudeDiameter, m_AttitudeScalesCanvas));
            // With the scales clip above, these confine rings and trail dots to the attitude
            // circle and the compass layers to the outer circle. Samples beyond the range are cut
            // off at the edge instead of being drawn over the compass.
            m_AttitudeContentCanvas.Clip = new EllipseGeometry(GetCentredRect(nAttitudeDiameter, m_AttitudeContentCanvas));
            m_CompassRingCanvas.Clip = new EllipseGeometry(GetCentredRect(nOuterCompassDiameter, m_CompassRingCanvas));
            m_CompassArrowCanvas.Clip = new EllipseGeometry(GetCentredRect(nOuterCompassDiameter, m_CompassArrowCanvas)); 

            // Headings
            UpdateArrowHeading(m_dArrowHeading);
            // The arrow heading is reapplied first because the bow-up rotations in
            // UpdateAxesHeading read m_dArrowHeading. Both reuse the stored values, so the
            // rotations pick up the new element sizes.
            UpdateAxesHeading(m_dAxesHeading);


            if (true == m_bInternalResizeTrigger)
            {
                m_bInternalResizeTrigger = false;
                // We recalculated the sizes of our controls, completed a resize. SKIP this resize request...
                return;
            }
            
            // The timer is one-shot: its Tick handler stops it before calling back into this
            // method.
            m_bInternalResizeTrigger = true;
            m_InternalResizeTimer.Start();

        }

        private void m_InternalResizeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping first keeps the tick one-shot even when the redraw throws.
                m_InternalResizeTimer.Stop();
                UserControl_SizeChanged(null, null);
            }
            catch (Exception)
            {
                // Suppress resizing exceptions
            }
        }

        // PRIVATE FUNCTIONS & MEMBERS
        // ===========================
        private bool m_bAllowUserInteraction = true;
        /// <summary>
        /// Maximum number of trail dots kept behind the main point.
        /// </summary>
        private int m_nSnailTrailLength = 50;
        private bool m_bAutoScale = true;
        /// <summary>
        /// The range starts at 0.001. With AutoScale on, the first samples grow it to 1.3 times
        /// their filtered distance.
        /// </summary>
        private double m_dRangeDiameterUnits = 0.001;
        /// <summary>
        /// Rings currently on m_AttitudeScalesCanvas, rebuilt by UpdateAttitudeScale.
        /// </summary>
        private List<ScaleRing> m_ScaleRings = new List<ScaleRing>();
        /// <summary>
        /// 8 directions x 3 x 3 gives 72 compass ticks, one every 5 degrees.
        /// </summary>
        private int m_nMinorPerMajorMarkers = 3;
        private int m_nMicroPerMinorMarkers = 3;
		/// <summary>
		/// Listed counter-clockwise from north: UpdateCompass places index i at i * 45 degrees
		/// measured that way, so NW is upper left and W is left. The numeric array must keep the
		/// same length and order.
		/// </summary>
		private string[] m_NSEWDirections = {"N", "NW", "W", "SW", "S", "SE", "E", "NE"};
		private string[] m_NumericalDirections = {"0","315","270","225","180","135","90","45"};
        private bool m_bBowUp = false;
        private double m_dArrowHeading = 0;
        private double m_dAxesHeading = 0;
        private bool m_bInternalResizeTrigger = false;
        /// <summary>
        /// Sliding window of the last three maximum ranges, averaged by
        /// CalculateAutoScaleParameters.
        /// </summary>
        private List<double> m_RangeFilter = new List<double>();

        /// <summary>
        /// The large dot stays 60 px at any zoom; the small dot and the trail dots are 5 px.
        /// </summary>
        private const int m_nMainPointDiameter = 60;
        private const int m_nSnailTrailDiameter = 5;
        /// <summary>
        /// The attitude circle is 72% and the inner compass 90% of the outer compass diameter.
        /// </summary>
        private const double m_dAttitudeDisplayRatio = 0.72;
        private const double m_dCompassDisplayRatio = 0.90;

        private Ellipse m_MainPointLarge = new Ellipse();
        private Ellipse m_MainPointSmall = new Ellipse();
        private List<Ellipse> m_SnailTrail = new List<Ellipse>();
        private List<TextBlock> m_CompassTextBlock = new List<TextBlock>();
        private List<Line> m_CompassMarkers = new List<Line>();
        private Polygon m_CompassArrow = new Polygon();
        private Polygon m_AxesArrow = new Polygon();
        private Line m_HorizBullsEyeLine = new Line();
        private Line m_VertBullsEyeLine = new Line();
        private Ellipse m_BoundingAttitudeCircle = new Ellipse();
        private Ellipse m_BoundingCompassCircle = new Ellipse();
        private SolidColorBrush m_CompassArrowColor = new SolidColorBrush(Colors.Yellow);
        private SolidColorBrush m_ScaleTextBrush = new SolidColorBrush(Colors.LightSkyBlue);
        private SolidColorBrush m_MainPointLargeFill = new SolidColorBrush(Color.FromArgb(128, 60, 160, 220));
        private SolidColorBrush m_MainPointSmallFill = new SolidColorBrush(Color.FromArgb(255, 0, 160, 255));
        private DispatcherTimer m_InternalResizeTimer = new DispatcherTimer(DispatcherPriority.Render);

        /// <summary>
        /// Builds the fixed set of shapes once: cross hairs, bounding circles, two three-point
        /// arrow polygons, eight compass labels and 72 tick lines. UpdateAttitudeCrossHairs and
        /// UpdateCompass overwrite the polygon points by index, so each polygon must keep exactly
        /// three points. Brushes come from Foreground at construction; UpdateColors later leaves
        /// the corner labels alone.
        /// </summary>
        private void Initialize()
        {
            m_TopLeft.Foreground = this.Foreground;
            m_TopRight.Foreground = this.Foreground;
            m_BottomLeft.Foreground = this.Foreground;
            m_BottomRight.Foreground = this.Foreground;
            m_TopLeftDescription.Foreground = this.Foreground;
            m_TopRightDescription.Foreground = this.Foreground;
            m_BottomLeftDescription.Foreground = this.Foreground;
            m_BottomRightDescription.Foreground = this.Foreground;

            m_MainPointLarge.Fill = MainPointLargeFill;
            m_MainPointSmall.Fill = MainPointSmallFill;

            m_HorizBullsEyeLine.StrokeThickness = 1;
            m_VertBullsEyeLine.StrokeThickness = 1;
            m_BoundingAttitudeCircle.StrokeThickness = 1;
            m_BoundingCompassCircle.StrokeThickness = 1;
            m_HorizBullsEyeLine.Stroke = this.Foreground;
            m_VertBullsEyeLine.Stroke = this.Foreground;
            m_BoundingCompassCircle.Visibility = Visibility.Visible;

            m_CompassArrow.StrokeThickness = 1;
            m_AxesArrow.StrokeThickness = 1;
            PointCollection CompassPoints = new PointCollection();
            PointCollection AxesPoints = new PointCollection();
            for (int i = 0; i < 3; i++)
            {
                CompassPoints.Add(new Point(0, 0));
                AxesPoints.Add(new Point(0, 0));
            }
            m_CompassArrow.Points = CompassPoints;
            m_AxesArrow.Points = AxesPoints;
            m_CompassArrowCanvas.Children.Add(m_CompassArrow);
            m_AttitudeContentCanvas.Children.Add(m_AxesArrow);

            m_MainPointLarge.Height = m_nMainPointDiameter;
            m_MainPointLarge.Width = m_nMainPointDiameter;

            m_MainPointSmall.Height = m_nSnailTrailDiameter;
            m_MainPointSmall.Width = m_nSnailTrailDiameter;
            m_AttitudeContentCanvas.Children.Add(m_HorizBullsEyeLine);
            m_AttitudeContentCanvas.Children.Add(m_VertBullsEyeLine);
            m_AttitudeContentCanvas.Children.Add(m_BoundingAttitudeCircle);
            m_CompassRingCanvas.Children.Add(m_BoundingCompassCircle);

            // Labels start with numeric text; SetCompassNSEW switches them.
            int nCompassTextCount = m_NSEWDirections.Length;
            for (int i = 0; i < nCompassTextCount; i++)
            {
                TextBlock text = new TextBlock();
                text.FontFamily = new FontFamily("Arial");
                text.FontSize = 12;
                text.Text = m_NumericalDirections[i];
                text.Width = double.NaN;
                text.Height = double.NaN;
                m_CompassTextBlock.Add(text);
                m_CompassRingCanvas.Children.Add(text);
            }

			{
			// Ticks at multiples of 9 (every 45 degrees) are drawn 3 px thick as major ticks; the
			// rest are 1 px.
			int nCompassMarkerCount = nCompassTextCount * m_nMinorPerMajorMarkers  * m_nMicroPerMinorMarkers;
			for (int i = 0; i < nCompassMarkerCount; i++)
            {
                Line line = new Line();
                if (0 == i % (m_nMinorPerMajorMarkers  * m_nMicroPerMinorMarkers))
                {
                    line.StrokeThickness = 3;
                }
                else
                {
                    line.StrokeThickness = 1;
                }
                m_CompassMarkers.Add(line);
                m_CompassRingCanvas.Children.Add(line);
			}
			}

            // Layering
            Panel.SetZIndex(m_TopLeft, 10);
            Panel.SetZIndex(m_TopRight, 10);
            Panel.SetZIndex(m_BottomLeft, 10);
            Panel.SetZIndex(m_BottomRight, 10);
            Panel.SetZIndex(m_TopLeftDescription, 10);
            Panel.SetZIndex(m_TopRightDescription, 10);
            Panel.SetZIndex(m_BottomLeftDescription, 10);
            Panel.SetZIndex(m_BottomRightDescription, 10);
            Panel.SetZIndex(m_TextGrid, 10);
            // All canvases fill the same grid cell, so Z index alone decides stacking: scales
            // above content above arrow above ring, with the corner text grid lowest.
            Panel.SetZIndex(m_CompassRingCanvas, 17);
            Panel.SetZIndex(m_CompassArrowCanvas, 18);
            Panel.SetZIndex(m_AttitudeContentCanvas, 19);
            Panel.SetZIndex(m_AttitudeScalesCanvas, 20);

            UpdateColors();
        }

        /// <summary>
        /// Alpha falls linearly from 255 for the newest entry (index 0) to 0 for the oldest, in the
        /// colour of MainPointLargeFill. With 5 entries the alphas are 255, 191, 127, 63 and 0.
        /// </summary>
        private void RecalculateSnailTrailColorFade()
        {
            for (int i = 0; i < m_SnailTrail.Count; i++)
            {
                Ellipse ellipse = m_SnailTrail[i];
                double dRatio = m_SnailTrail.Count - 1 - i;
                int A = m_SnailTrail.Count > 1 ? (int)((255 * dRatio) / (m_SnailTrail.Count - 1)) : 255;
                Color bk = MainPointLargeFill.Color;
                bk.A = (byte)A;
                ellipse.Fill = new SolidColorBrush(bk);
            }
        }

        /// <summary>
        /// Averages the last three maximum sample distances and pads the result by 30%. The range
        /// jumps up at once when the padded value exceeds it. It shrinks by only 0.2% per call
        /// while the padded value is under 80% of it, and stays put in between. Example: a filtered
        /// 2 gives 2.6; a range of 1 becomes 2.6, a range of 4 (2.6 &lt; 3.2) becomes 3.992, and a
        /// range of 3 is left alone.
        /// </summary>
        private void CalculateAutoScaleParameters()
        {
            double dMaxRange = GetMaxRange();


            m_RangeFilter.Add(dMaxRange);
            if (m_RangeFilter.Count > 3)
                m_RangeFilter.RemoveAt(0);

            double dFiltered = 0;
            if (m_RangeFilter.Count > 0)
                dFiltered = m_RangeFilter.Average();

            // A zero average, before any sample or with every sample at the centre, leaves the
            // range unchanged.
            if(dFiltered > 0)
            {
                dFiltered = dFiltered * 1.3;
                if (dFiltered > m_dRangeDiameterUnits)
                {
                    m_dRangeDiameterUnits = dFiltered;
                }
                else if (dFiltered < (0.8 * m_dRangeDiameterUnits))
                {
                    m_dRangeDiameterUnits = m_dRangeDiameterUnits * 0.998;
                }
            }
        }

        /// <summary>
        /// Smaller side of the compass canvas, truncated to whole pixels; every other diameter
        /// derives from it.
        /// </summary>
        private int GetOuterCompassDiameter()
        {
            int nDiameter = (int)((m_CompassRingCanvas.ActualWidth > m_CompassRingCanvas.ActualHeight) ? m_CompassRingCanvas.ActualHeight : m_CompassRingCanvas.ActualWidth);
            return nDiameter;
        }

        private int GetAttitudeDiameter()
        {
            int nDiameter = (int)Math.Round((double)GetOuterCompassDiameter() * m_dAttitudeDisplayRatio);
            return nDiameter;
        }

        private int GetInnerCompassDiameter()
        {
            int nDiameter = (int)Math.Round((double)GetOuterCompassDiameter() * m_dCompassDisplayRatio);
            return nDiameter;
        }

        /// <summary>
        /// The centre is rounded to whole pixels with Math.Round, whose default sends exact halves
        /// to the even neighbour.
        /// </summary>
        private Point GetCentrePoint(Canvas cv)
        {
            Point p = new Point((int)Math.Round(cv.ActualWidth / 2), (int)Math.Round(cv.ActualHeight / 2));
            return p;
        }

        /// <summary>
        /// Returns a square of the given diameter centred on the canvas and clamped to its bounds;
        /// when the canvas is smaller, the square is shifted or cut to fit. nDiameter / 2 is
        /// integer division, so a diameter of 289 puts the left edge 144 px left of centre.
        /// </summary>
        private Rect GetCentredRect(int nDiameter, Canvas cv)
        {
            Rect rgn = new Rect(new Point(0, 0), new Size(cv.ActualWidth, cv.ActualHeight));
            Point p = GetCentrePoint(cv);
            Rect rctMid = new Rect();
            rctMid.X = p.X - nDiameter / 2;
            rctMid.Y = p.Y - nDiameter / 2;
            rctMid.Width = nDiameter;
            rctMid.Height = nDiameter;
            if (rctMid.X < rgn.X)
                rctMid.X = rgn.X;
            if (rctMid.Y < rgn.Y)
                rctMid.Y = rgn.Y;
            if (rctMid.Right > rgn.Right)
                rctMid.Width = rgn.Right - rctMid.X;
            if (rctMid.Bottom > rgn.Bottom)
                rctMid.Height = rgn.Bottom - rctMid.Y;
            return rctMid;
        }

        /// <summary>
        /// Rotates about the element's own centre by translating, rotating and translating back. As
        /// a render transform it leaves layout and the element's Canvas position unchanged. While
        /// ActualWidth and ActualHeight are still zero, the pivot is the element's top-left corner.
        /// </summary>
        private void RotateElementAboutCentre(FrameworkElement element, double angle)
        {
            TransformGroup tg = new TransformGroup();

            tg.Children.Add(new TranslateTransform(-element.ActualWidth / 2, -element.ActualHeight / 2));
            tg.Children.Add(new RotateTransform(angle));
            tg.Children.Add(new TranslateTransform(element.ActualWidth / 2, element.ActualHeight / 2));
            element.RenderTransform = tg;

        }

        /// <summary>
        /// Stretches the cross hairs across the full attitude square and places the axes arrow as a
        /// small triangle just inside its top edge. For a 360 px circle the tip is 18 px below the
        /// top, the base 36 px below, and the base half-width about 10.3 px. These shapes live on
        /// the content canvas, so UpdateAxesHeading rotates them with the samples.
        /// </summary>
        private void UpdateAttitudeCrossHairs(int nAttitudeDiameter)
        {
            Rect attitudeRect = GetCentredRect(nAttitudeDiameter, m_AttitudeContentCanvas);
            Point centrePoint = GetCentrePoint(m_AttitudeContentCanvas);

            m_HorizBullsEyeLine.X1 = attitudeRect.Left;
            m_HorizBullsEyeLine.Y1 = centrePoint.Y;
            m_HorizBullsEyeLine.X2 = attitudeRect.Right;
            m_HorizBullsEyeLine.Y2 = centrePoint.Y;
            m_VertBullsEyeLine.X1 = centrePoint.X;
            m_VertBullsEyeLine.Y1 = attitudeRect.Top;
            m_VertBullsEyeLine.X2 = centrePoint.X;
            m_VertBullsEyeLine.Y2 = attitudeRect.Bottom;
            m_AxesArrow.Points[0] = new Point(centrePoint.X, attitudeRect.Y + ((double)nAttitudeDiameter / 20d));
            m_AxesArrow.Points[1] = new Point(centrePoint.X + ((double)nAttitudeDiameter / 35d), attitudeRect.Y + ((double)nAttitudeDiameter / 10d));
            m_AxesArrow.Points[2] = new Point(centrePoint.X - ((double)nAttitudeDiameter / 35d), attitudeRect.Y + ((double)nAttitudeDiameter / 10d));
            m_BoundingAttitudeCircle.Width = nAttitudeDiameter;
            m_BoundingAttitudeCircle.Height = nAttitudeDiameter;
            Canvas.SetLeft(m_BoundingAttitudeCircle, attitudeRect.Left);
            Canvas.SetTop(m_BoundingAttitudeCircle, attitudeRect.Top);
        }

        /// <summary>
        /// Rebuilds up to m_MaxVisibleScaleRings rings, largest first, stepping down the 1-2-5
        /// series. With range 3 the largest ring is 2, then 1, 0.5 and 0.2. On a 360 px attitude
        /// circle those are 240, 120, 60 and 24 px wide, and the 24 px ring is dropped by the 40 px
        /// limit.
        /// </summary>
        private void UpdateAttitudeScale(int nAttitudeDiameterPixels)
        {
            int nRequestedRuleIndex = 0;
            double dRequestedPowerOf10Multiplier = 1;

            ScaleRing.CalculateParametersForLargestVisibleScaleRing(m_dRangeDiameterUnits, out nRequestedRuleIndex, out dRequestedPowerOf10Multiplier);

            int ruleIndex = nRequestedRuleIndex;
            double dPowerOf10Multiplier = dRequestedPowerOf10Multiplier;

            // First, mark all scales as to be removed
            foreach (ScaleRing scaleRing in m_ScaleRings)
            {
                scaleRing.Used = false;
            }

            for (int i = 0; i < m_MaxVisibleScaleRings; i++)
            {
                // Attempt to find existing scale ring
                ScaleRing scaleRing = m_ScaleRings.Find(s => (s.RuleIndex == ruleIndex && s.PowerOf10Multiplier == dPowerOf10Multiplier));

                // Create a new scale ring
                if (null == scaleRing)
                {
                    scaleRing = new ScaleRing(m_AttitudeScalesCanvas, ruleIndex, dPowerOf10Multiplier, this.Foreground, ScaleTextBrush);
                    m_ScaleRings.Add(scaleRing);
                }

                // Update properties
                scaleRing.UpdateScaleRing(nAttitudeDiameterPixels, m_dRangeDiameterUnits);

                // Delete if too small
                if (scaleRing.GetEllipseDiameterPixels() < 40.0)
                {
                    scaleRing.Used = false;
                }
                else
                {
                    scaleRing.Used = true;
                }


                // Calculate next scale ring. Cap at the outer range...
                ruleIndex -= 1;
                // Stepping below index 0 wraps to the top rule of the next lower decade, e.g. from
                // 1 x 1 to 5 x 0.1.
                if (ruleIndex < 0)
                {
                    ruleIndex = ScaleRing.ScaleRules.Length - 1;
                    dPowerOf10Multiplier = dPowerOf10Multiplier / 10;
                }
            }
            // Detach all unwanted scale rings (but leave in list for now because we are in the middle of a foreach loop
            foreach (ScaleRing scaleRing in m_ScaleRings)
            {
                if (scaleRing.Used == false)
                {
                    scaleRing.DetachShapes();
                }
            }

            // Now remove scale rings which are no longer in use, from the registry
            m_ScaleRings.RemoveAll(s => (s.Used == false));

        }

        /// <summary>
        /// Positions the 72 ticks and 8 labels around the inner compass circle, and the compass
        /// arrow just outside the top of the attitude circle. Angles run from the top,
        /// counter-clockwise on screen: sin and cos of (angle + 180 degrees) give an offset of (0,
        /// -r) at angle 0, i.e. straight up.
        /// </summary>
        private void UpdateCompass(int nInnerCompassDiameter, int nAttitudeDiameter)
        {

            Rect innerCompassRect = GetCentredRect(nInnerCompassDiameter, m_CompassRingCanvas);
            Rect attitudeRect = GetCentredRect(nAttitudeDiameter, m_CompassRingCanvas);
            Point centrePoint = GetCentrePoint(m_CompassRingCanvas);
            int nDivisions = m_NumericalDirections.Length;
            double dDivisionsAngle = 360d / nDivisions;
            // Label font size is the inner diameter / 18 in integer division, at least 10: 360 px
            // gives 20, and 150 px gives 10.
            double dTextHeight = (nInnerCompassDiameter / 18);
            if(dTextHeight < 10.0)
                dTextHeight = 10.0;
            // Compass markers
			{
			double nCompassMarkerCount = m_nMinorPerMajorMarkers  * m_nMicroPerMinorMarkers * nDivisions;
			double dCompassMarkerAngle = 360d / nCompassMarkerCount;
			// The compass arrow tip sits D/20 above the attitude circle's top edge, with its base
			// on that edge, where D is the attitude diameter. The arrow canvas rotates it about
			// the canvas centre.
			m_CompassArrow.Points[0] = new Point(centrePoint.X, attitudeRect.Y - ((double)nAttitudeDiameter / 20d));
            m_CompassArrow.Points[1] = new Point(centrePoint.X + ((double)nAttitudeDiameter / 35d), attitudeRect.Y);
            m_CompassArrow.Points[2] = new Point(centrePoint.X - ((double)nAttitudeDiameter / 35d), attitudeRect.Y);

			for (int i = 0; i < nCompassMarkerCount; i++)
			{
                // Each tick runs outward from 0.90 of the inner compass diameter. Major ticks and
                // ordinary ticks end at 0.91, while ticks at multiples of 3 that are not major end
                // at 0.96 and so are longer.
                double dFraction = m_dCompassDisplayRatio;
                double dCompassMarkerAdjust = 0.96;
                if(0 == i % (m_nMinorPerMajorMarkers  * m_nMicroPerMinorMarkers))
                {
                    dCompassMarkerAdjust = 0.91;
                }
                else if (0 == i % (m_nMinorPerMajorMarkers))
                {
                    dCompassMarkerAdjust = 0.96;
                }
                else
                {
                dCompassMarkerAdjust = 0.91;
				}

				double dAngle = dCompassMarkerAngle * i;
				Line bar= m_CompassMarkers[i];
				bar.X1 = centrePoint.X + nInnerCompassDiameter * dCompassMarkerAdjust * Math.Sin((dAngle + 180d) * 2.0 * Math.PI / 360.0) / 2;
				bar.Y1 = centrePoint.Y + nInnerCompassDiameter * dCompassMarkerAdjust * Math.Cos((dAngle + 180d) * 2.0 * Math.PI / 360.0) / 2;
				bar.X2 = centrePoint.X + nInnerCompassDiameter * dFraction * Math.Sin((dAngle + 180d) * 2.0 * Math.PI / 360.0) / 2;
				bar.Y2 = centrePoint.Y + nInnerCompassDiameter * dFraction * Math.Cos((dAngle+ 180d) * 2.0 * Math.PI / 360.0) / 2;
			}
			}
			
			// Compass text
            for (int i = 0; i < nDivisions; i++)
            {
                // Label centres lie on the inner compass circle, offset by half of each label's
                // measured size. ActualWidth and ActualHeight reflect the previous layout, so a
                // new font size is centred correctly on the next pass.
                double dAngle = dDivisionsAngle * i;

                double dX = centrePoint.X + nInnerCompassDiameter * Math.Sin((dAngle + 180d) * 2.0 * Math.PI / 360.0) / 2;
                double dY = centrePoint.Y + nInnerCompassDiameter * Math.Cos((dAngle+ 180d) * 2.0 * Math.PI / 360.0) / 2;

                TextBlock text = m_CompassTextBlock[i];
                text.FontSize = dTextHeight;
                dX -= text.ActualWidth / 2;
                dY -= text.ActualHeight / 2;
                Canvas.SetLeft(text, dX);
                Canvas.SetTop(text, dY);
            }

        }

        /// <summary>
        /// Maps stored sample units to pixels around the content canvas centre at diameter / (range
        /// * 2) pixels per unit, and does nothing before the first sample. With range 3 and a 360
        /// px circle that is 60 px per unit, so a stored point (1.5, -2) is drawn 90 px right of
        /// and 120 px above centre. Dots are offset by half their diameter so their centres land on
        /// the point.
        /// </summary>
        private void UpdateAttitudeContent(int nAttitudeDiameterPixels)
        {
            if (null != m_MainPointLarge.Parent)
            {
                Point centrePoint = GetCentrePoint(m_AttitudeContentCanvas);

                PointD ptLarge = m_MainPointLarge.Tag as PointD;
                double dLargeX = centrePoint.X + (ptLarge.X * ((double)nAttitudeDiameterPixels) / (m_dRangeDiameterUnits * 2));
                double dLargeY = centrePoint.Y + (ptLarge.Y * ((double)nAttitudeDiameterPixels) / (m_dRangeDiameterUnits * 2));
                Canvas.SetLeft(m_MainPointLarge, dLargeX - m_nMainPointDiameter / 2);
                Canvas.SetTop(m_MainPointLarge, dLargeY - m_nMainPointDiameter / 2);
                Canvas.SetLeft(m_MainPointSmall, dLargeX - m_nSnailTrailDiameter / 2);
                Canvas.SetTop(m_MainPointSmall, dLargeY- m_nSnailTrailDiameter / 2);
                foreach (Ellipse ellipse in m_SnailTrail)
                {
                    PointD pt = ellipse.Tag as PointD;
                    double dX = centrePoint.X + (pt.X * ((double)nAttitudeDiameterPixels) / (m_dRangeDiameterUnits * 2));
                    double dY = centrePoint.Y + (pt.Y * ((double)nAttitudeDiameterPixels) / (m_dRangeDiameterUnits * 2));
                    Canvas.SetLeft(ellipse, dX - m_nSnailTrailDiameter / 2);
                    Canvas.SetTop(ellipse, dY - (m_nSnailTrailDiameter / 2));
                }

            }
        
        }

        /// <summary>
        /// Largest Euclidean distance from the centre over the main point and all trail points,
        /// e.g. (3, 4) gives 5; returns 0 before the first sample.
        /// </summary>
        private double GetMaxRange()
        {
            double dMaxRange = 0;
            if (null != m_MainPointLarge.Tag)
            {
                PointD pt = m_MainPointLarge.Tag as PointD;
                dMaxRange = Math.Sqrt(pt.X * pt.X + pt.Y * pt.Y);
                foreach (Ellipse ellipse in m_SnailTrail)
                {
                    PointD pa = ellipse.Tag as PointD;
                    double dRange = Math.Sqrt(pa.X * pa.X + pa.Y * pa.Y);
                    if (dRange > dMaxRange)
                    {
                        dMaxRange = dRange;
                    }
                }
            }

            return dMaxRange;
        }




        // INNER CLASSES
        // =============
        class PointD
        {
            /// <summary>
            /// Position of one sample in display units, after the sign flip in UpdateRollPitch.
            /// Instances are stored in ellipse Tags, and both main dots share one.
            /// </summary>
            public PointD()
            {
                this.X = this.X = 0;
            }
            public PointD(double x, double y)
            {
                this.X = x;
                this.Y = y;
            }
            public double X { get; set; }
            public double Y { get; set; }
        }

        /// <summary>
        /// One range ring: an ellipse and a label on the scales canvas, identified by a rule from
        /// ScaleRules and a power-of-ten multiplier whose product is the ring's value. Used is the
        /// mark-and-sweep flag that UpdateAttitudeScale sets before detaching rings.
        /// </summary>
        class ScaleRing
        {
            /// <summary>
            /// The 1-2-5 series is static, so every control shares it; changing it through
            /// ScaleRules changes ring selection everywhere.
            /// </summary>
            static int[] m_ScaleRules = { 1, 2, 5 };
            public static int[] ScaleRules { 
                get {return m_ScaleRules;}
                set { m_ScaleRules = value; }
            }
            public bool Used { get; set; }
            private int m_RuleIndex;
            public int RuleIndex
            {
                get { return m_RuleIndex; }
                set { m_RuleIndex = value; }
            }
            private double m_dPowerOf10Multiplier = 1;
            public double PowerOf10Multiplier
            {
                get { return m_dPowerOf10Multiplier; }
                set { m_dPowerOf10Multiplier = value; }
            }
            private Ellipse m_Ellipse;
            private TextBlock m_Text;
            private Canvas m_Canvas;
            public TextBlock Text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
            public Ellipse Ellipse
            {
                get { return m_Ellipse; }
                set { m_Ellipse = value; }
            }



            // Constructor
            public ScaleRing(Canvas canvas, int nRuleIndex, double dPowerOf10Multiplier, Brush ringBrush, Brush textBrush)
            {
                // The shapes go onto the canvas at once. The label text is fixed here from the
                // ring value, so a ring keeps its label for its whole life.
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
                // Decimal places grow as the value shrinks: 2 shows as 2°, 0.5 as 0.5°, 0.02 as
                // 0.02°, 0.005 as 0.005°, and anything smaller gets four places.
                double dRange = GetDiameterUnits();
                if(dRange >= 1)
                {
                    m_Text.Text = String.Format("{0:F0}°", dRange);
                }
                else if(dRange >= 0.1)
                {
                    m_Text.Text = String.Format("{0:F1}°", dRange);
                }
                else if (dRange >= 0.01)
                {
                    m_Text.Text = String.Format("{0:F2}°", dRange);
                }
                else if (dRange >= 0.001)
                {
                    m_Text.Text = String.Format("{0:F3}°", dRange);
                }
                else
                {
                    m_Text.Text = String.Format("{0:F4}°", dRange);
                }
                m_Canvas.Children.Add(m_Ellipse);
                m_Canvas.Children.Add(m_Text);

                this.Used = true;
            }

            // Detach the scale rings (remove from highest level canvas)
            public void DetachShapes()
            {
                // References are nulled after removal, so later calls do nothing and
                // GetEllipseDiameterPixels returns 0.
                if (null != m_Ellipse)
                {
                    m_Canvas.Children.Remove(m_Ellipse);
                    m_Ellipse = null;
                }
                if (null != m_Text)
                {
                    m_Canvas.Children.Remove(m_Text);
                    m_Text = null;
                }
            }

            // Update the ellipse and textblock size and position
            public void UpdateScaleRing(int nAttitudeDiameterPixels, double m_dRangeDiameterUnits)
            {
                    // The ring diameter scales with its value over the display range, so a ring
                    // equal to the range fills the attitude circle, matching the point mapping in
                    // UpdateAttitudeContent. The label's left edge sits at the horizontal centre
                    // and its top on the ring's top.
                    double dRangeDiameterUnits = GetDiameterUnits();
                    double dEllipseDiameter = nAttitudeDiameterPixels * dRangeDiameterUnits / m_dRangeDiameterUnits;
                    if (null != m_Ellipse)
                    {
                        m_Ellipse.Width = dEllipseDiameter;
                        m_Ellipse.Height = dEllipseDiameter;
                        Canvas.SetLeft(m_Ellipse, m_Canvas.ActualWidth / 2 - dEllipseDiameter / 2 );
                        Canvas.SetTop(m_Ellipse, m_Canvas.ActualHeight / 2 - dEllipseDiameter / 2);
                    }
                    if (null != m_Text)
                    {
                        m_Text.Width = double.NaN;
                        m_Text.Height = double.NaN;
                        double dFontSize = dEllipseDiameter / 15;
                            dFontSize = 12.0;
                        m_Text.FontSize = dFontSize;
                        Canvas.SetLeft(m_Text, m_Canvas.ActualWidth / 2  );
                        Canvas.SetTop(m_Text, m_Canvas.ActualHeight / 2 - dEllipseDiameter / 2);
                    }
            }

            // Gets the ellipse diameter in pixels, which is also the width and height of the bounding rectangle around the ellipse
            public double GetEllipseDiameterPixels()
            {
                // Reads the width set by UpdateScaleRing, so it is 0 before the first update or
                // after detaching.
                if(null != m_Ellipse)
                {
                    return m_Ellipse.Width;
                }
                else
                {
                    return 0;
                }
            }

            public double GetDiameterUnits()
            {
                // The ring value, e.g. rule index 1 with multiplier 0.1 gives 2 * 0.1 = 0.2.
                return (m_ScaleRules[m_RuleIndex] * m_dPowerOf10Multiplier);
            }

            /// <summary>
            /// Determines the largest fraction of the PN-AHRS 'Max Horiz. range' which still appears on the visible region (with up to four rings). 
            /// Method: Calculates the diameter of the new visible ring. Looks for the smallest diameter of the new visible ring, which is larger than the max horizontal range, over all PN-1-2-5 fractions, and applicable powers of 10.
            /// </summary>
            /// <param name="rangeDiameterUnits">The diameter of the 'Max Horiz. Range' of the available range on this instance.</param>
            /// <param name="nBestRuleIndex">The smallest ring rule index within the range of the visible rings (usually 4 visible rings). For example, if ScaleRules.Length is 3 and the ScaleRules array is { 1, 2, 5 }, then if the largest visible scale ring must be  { 0.1, 0.2, 0.5, 1.2 }, then a nBestRuleIndex of 2 refers to the 5-length 'ruleIndex' in the ScaleRules array, and the PowerOf10Multiplier output would be 0.1. Thus, a ring of sizes, 0.1, 0.2, 0.5 and 1.2 tessellation and interdivision would be drawn, providing the available range, if the highest visible ring is specificed.</param>
            /// <param name="dBestPowerOf10Multiplier">The power of 10 multiplier applied at the nRequestedRuleIndex in the ScaleRules array (see nRequeestedRuleIndex explanation above) </param>
            public static void CalculateParametersForLargestVisibleScaleRing(double rangeDiameterUnits, out int nBestRuleIndex, out double dBestPowerOf10Multiplier)
            {
                // For each rule, the multiplier climbs from 0.001 in powers of ten until rule x
                // multiplier first exceeds the range, and the smallest such product wins. The
                // result then steps back one series value. For range 3 the candidates are 10, 20
                // and 5, so 5 x 1 wins and the step back gives 2 x 1. For range 0.001 the
                // candidates are 0.01, 0.002 and 0.005, so the result is 1 x 0.001.
                double dLowestDiameter = double.MaxValue;
                nBestRuleIndex = 0;
                dBestPowerOf10Multiplier = 0.001;
                for (int i = 0; i < ScaleRing.ScaleRules.Length; i++)
                {
                    double dTestDiameter = 0;
                    double dTestPowerOf10Multiplier = Double.MinValue;
                    for (dTestPowerOf10Multiplier = 0.001; dTestPowerOf10Multiplier < 1e20; dTestPowerOf10Multiplier = dTestPowerOf10Multiplier * 10)
                    {
                        dTestDiameter = ScaleRing.ScaleRules[i] * dTestPowerOf10Multiplier;

                        bool bValid = true;

                        // Workaround method - not ideal
                        if (double.IsNaN(dTestDiameter))
                        {
                            bValid = false;
                        }
                        else if (double.IsInfinity(dTestDiameter))
                        {
                            bValid = false;
                        }

                        // A NaN or infinite product is never accepted as the stopping point.
                        if (dTestDiameter > rangeDiameterUnits && bValid == true)
                        {
                            break;
                        }
                    }
                    if (dTestDiameter < dLowestDiameter)
                    {
                        dLowestDiameter = dTestDiameter;
                        nBestRuleIndex = i;
                        dBestPowerOf10Multiplier = dTestPowerOf10Multiplier;
                    }

                }
                // The step back wraps into the lower decade: 1 x 1 becomes 5 x 0.1.
                nBestRuleIndex = nBestRuleIndex - 1;
                if (nBestRuleIndex < 0)
                {
                    nBestRuleIndex = ScaleRing.ScaleRules.Length - 1;
                    dBestPowerOf10Multiplier = dBestPowerOf10Multiplier / 10;
                }
            }

            /// <summary>
            /// Applies the same rounding and clamping as the outer control's helpers, but on this
            /// ring's canvas.
            /// </summary>
            private Point GetCentrePoint()
            {
                Point p = new Point((int)Math.Round(m_Canvas.ActualWidth / 2), (int)Math.Round(m_Canvas.ActualHeight / 2));
                return p;
            }

            private Rect GetCentredRect(int nDiameter)
            {
                Rect rgn = new Rect(new Point(0, 0), new Size(m_Canvas.ActualWidth, m_Canvas.ActualHeight));
                Point p = GetCentrePoint();
                Rect rctMid = new Rect();
                rctMid.X = p.X - nDiameter / 2;
                rctMid.Y = p.Y - nDiameter / 2;
                rctMid.Width = nDiameter;
                rctMid.Height = nDiameter;
                if (rctMid.X < rgn.X)
                    rctMid.X = rgn.X;
                if (rctMid.Y < rgn.Y)
                    rctMid.Y = rgn.Y;
                if (rctMid.Right > rgn.Right)
                    rctMid.Width = rgn.Right - rctMid.X;
                if (rctMid.Bottom > rgn.Bottom)
                    rctMid.Height = rgn.Bottom - rctMid.Y;
                return rctMid;
            }

        }
	}
}
