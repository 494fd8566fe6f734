/*
 * Plots each bubble's tilt offset inside an attitude circle whose edge stands for
 * m_dRangeDiameterUnits; the offset is read as a PointD from the bubble visual's Tag. A compass
 * ring, heading triangles and 1-2-5 scale rings surround the circle. Setters and the Update
 * methods change shared state (range, course, BOP heading, bow-up flag, bubble dictionary) and
 * then redraw, most often through UserControl_SizeChanged. All geometry is rebuilt from the
 * canvases' ActualWidth and ActualHeight, so each full layout schedules one follow-up pass on a 50
 * ms timer once WPF has measured new elements. Autoscale widens the range at once but narrows it
 * by 1% per update.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Input;
using System.Linq;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Interaction logic for WpfMRAMControlN.xaml
    /// </summary>
    public partial class WpfMRAMControlN : UserControl
	{
		#region Constructors
		public WpfMRAMControlN()
		{
			InitializeComponent();

			// Initialize uses the named XAML elements, so it must follow InitializeComponent. It
			// creates the compass text blocks and marker lines that UpdateColors and UpdateCompass
			// later index by position, so nothing that draws may run before it.
			this.Initialize();

            // The timer drives the deferred second layout pass that UserControl_SizeChanged arms;
            // it is only started from there and stops itself on its first tick.
            m_InternalResizeTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            m_InternalResizeTimer.Tick += new EventHandler(m_InternalResizeTimer_Tick);
		}
		#endregion // Constructors

		#region BubbleDictionaryManagement
		public void AddBubble(BubbleType eType)
		{
			// A type with no entry in s_BubbleAttributes is ignored, and so is a type that is
			// already present, so each BubbleType has at most one Bubble.
			if(s_BubbleAttributes.ContainsKey(eType) && m_BubbleDictionary.ContainsKey(eType) == false)
			{
				BubbleAttributes badAttribs = s_BubbleAttributes[eType];
				Bubble bub = new Bubble(this, badAttribs);
				m_BubbleDictionary.Add(eType, bub);
			}
		}

		public void RemoveBubble(BubbleType eType)
		{
			// The bubble's visuals are detached before it is dropped from the dictionary; removing
			// a type that was never added does nothing.
			if(m_BubbleDictionary.ContainsKey(eType))
			{
				m_BubbleDictionary[eType].DetachFromCanvas();
				m_BubbleDictionary.Remove(eType);
			}
		}

		public Bubble GetBubble(BubbleType eType)
		{
			// Returns null for a type that was never added or has been removed, and every caller
			// in this class checks for that before use.
			Bubble bubble = null;
			if(m_BubbleDictionary.ContainsKey(eType))
			{
				bubble = m_BubbleDictionary[eType];
			}
			return bubble;
		}
		#endregion // BubbleDictionaryManagement

		#region PublicProperties
		// Some controls have been added in code so we want some way to get to them
		public Canvas AttitudeContentCanvas
		{
			get
			{
				return m_AttitudeContentCanvas;
			}
		}

		public Canvas AttitudeScalesCanvas
		{
			get
			{
				return m_AttitudeScalesCanvas;
			}
		}

		public Canvas CompassRingCanvas
		{
			get
			{
				return m_CompassRingCanvas;
			}
		}

		public Canvas CourseToSteerArrowCanvas
		{
			get
			{
				return m_CourseToSteerArrowCanvas;
			}
		}

		public bool AllowUserInteraction
		{
			get
			{
				return m_bAllowUserInteraction;
			}
			set
			{
				m_bAllowUserInteraction = value;
			}
		}

		public bool AutoScale
		{
			get
			{
				return m_bAutoScale;
			}
			set
			{
				m_bAutoScale = value;
                // Switching on recomputes the range from the current bubble offsets and redraws
                // scale and content at once; switching off keeps whatever range autoscale last
                // chose.
                if (m_bAutoScale == true)
                {
                    this.CalculateAutoScaleParameters();
                    int AttitudeDiameter = this.GetAttitudeDiameter();
                    UpdateAttitudeScale(AttitudeDiameter);
                    UpdateAttitudeContent(AttitudeDiameter);
                }
			}
		}

		public bool CriticalAlarmEnabled
		{
			get
			{
				return m_bCriticalAlarmEnabled;
			}
			set
			{
				m_bCriticalAlarmEnabled = value;
				// Only visibility changes here; the circle's size and position come from
				// UpdateAttitudeContent, which places it only while it has a parent.
				if(m_bCriticalAlarmEnabled == true)
				{
					m_CriticalCircle.Visibility = Visibility.Visible;
				}
				else
				{
					m_CriticalCircle.Visibility = Visibility.Hidden;
				}
			}
		}

		public bool WarningAlarmEnabled
		{
			get
			{
				return m_bWarningAlarmEnabled;
			}
			set
			{
				m_bWarningAlarmEnabled = value;
				// Same pattern as the critical circle: this only shows or hides it, and
				// UpdateAttitudeContent sizes it from WarningAlarmDifferentialTilt.
				if(m_bWarningAlarmEnabled == true)
				{
					m_WarningCircle.Visibility = Visibility.Visible;
				}
				else
				{
					m_WarningCircle.Visibility = Visibility.Hidden;
				}
			}
		}

        public bool CourseToSteerVisible
        {
            get
            {
                bool bVisible;
                // This reports the arrow canvas only; the arrow polygon on it is shown or hidden
                // separately by UpdateCourseToSteerVisibility, so this can be true while no arrow
                // is drawn.
                if(m_CourseToSteerArrowCanvas.Visibility == Visibility.Visible)
                {
                    bVisible = true;
                }
                else
                {
                    bVisible = false;
                }
                return (bVisible);
            }
            set
            {
                Visibility eVisibility;
                if (value == true)
                {
                    eVisibility = Visibility.Visible;
                }
                else
                {
                    eVisibility = Visibility.Hidden;
                }
                m_CourseToSteerArrowCanvas.Visibility = eVisibility;
                // A full relayout with null arguments; the handler never reads its parameters,
                // which is what lets setters call it directly. It also arms the deferred second
                // pass.
                UserControl_SizeChanged(null, null);
            }
        }

		public bool GetBubbleVisible(BubbleType eType)
		{
			Bubble bubble = GetBubble(eType);
			return (bubble != null && bubble.Visible == true);
		}

		public void SetBubbleVisible(BubbleType eType, bool bVisible)
		{
			Bubble bubble = GetBubble(eType);
			if(bubble != null)
			{
				bubble.Visible = bVisible;
                // The arrow depends on both the BOP and LFJ bubbles being visible, so it is
                // re-evaluated whenever any bubble's visibility changes.
                UpdateCourseToSteerVisibility();
                this.UserControl_SizeChanged(null, null);
			}
		}

		public bool GetBubbleNoData(BubbleType eType)
		{
			Bubble bubble = GetBubble(eType);
			return (bubble != null && bubble.NoData == true);
		}

		public void SetBubbleNoData(BubbleType eType, bool bNoData)
		{
			Bubble bubble = GetBubble(eType);
			if(bubble != null)
			{
				bubble.NoData = bNoData;
				// A full relayout, including the deferred second pass, follows any change of the
				// no-data state.
				this.UserControl_SizeChanged(null, null);
			}
		}

        public int GetBubbleSnailTrailLength(BubbleType eType)
        {
            int nLength = 0;
            Bubble bubble = GetBubble(eType);
            if (bubble != null)
            {
                // An absent bubble reports 0, the same as a bubble with no trail.
                nLength = bubble.SnailTrailLength;
            }
            return (nLength);
        }

        public void SetBubbleSnailTrailLength(BubbleType eType, int nLen)
        {
            Bubble bubble = GetBubble(eType);
            if (bubble != null)
            {
                bubble.SnailTrailLength = nLen;
            }
        }

        public double RangeDiameterUnits
		{
			get
			{
				return m_dRangeDiameterUnits;
			}
			set
			{
				// Setting the range directly does not turn AutoScale off, so with AutoScale on the
				// next UpdateRollPitch can replace this value. Crosshairs, scale and content are
				// redrawn, but clips and compass are left as they are because they depend only on
				// pixel sizes.
				m_dRangeDiameterUnits = value;
                int AttitudeDiameter = this.GetAttitudeDiameter();
                UpdateAttitudeCrossHairs(AttitudeDiameter);
                UpdateAttitudeScale(AttitudeDiameter);
                UpdateAttitudeContent(AttitudeDiameter);
            }
		}

        public double MinimumAutoScaleRangeDiameterUnits
        {
            get
            {
                return m_dMinimumAutoScaleRangeDiameterUnits;
            }
            set
            {
                // This takes effect even with AutoScale off, because CalculateAutoScaleParameters
                // applies the floor whenever some bubble has a non-zero offset. The call also
                // records one sample in m_RangeFilter.
                m_dMinimumAutoScaleRangeDiameterUnits = value;
                this.CalculateAutoScaleParameters();
                int AttitudeDiameter = this.GetAttitudeDiameter();
                UpdateAttitudeCrossHairs(AttitudeDiameter);
                UpdateAttitudeScale(AttitudeDiameter);
                UpdateAttitudeContent(AttitudeDiameter);
            }
        }

		public bool BowUp
		{
			get
			{
				return m_bBowUp;
			}
			set
			{
				// Only the orientation mode changes here; UserControl_SizeChanged re-applies
				// UpdateCourseToSteer and UpdateBopHeading with the stored angles, so the new mode
				// shows at once.
				m_bBowUp = value;
                this.UserControl_SizeChanged(null, null);
			}	
		}

        public System.Windows.Media.SolidColorBrush CourseToSteerArrowBrush
        {
            get { return m_CourseToSteerArrowBrush; }
            set 
            { 
                m_CourseToSteerArrowBrush = value;
                // The arrow takes the new brush immediately; UpdateColors reapplies the same
                // stored brush.
                m_CourseToSteerArrow.Fill = m_CourseToSteerArrowBrush;
            }
        }

        public System.Windows.Media.SolidColorBrush ScaleTextBrush
        {
            get
            {
                return m_ScaleTextBrush;
            }
            set
            {
                // Only stored. Compass major markers and existing scale-ring labels pick it up on
                // the next UpdateColors, and scale rings created afterwards receive it in their
                // constructor.
                m_ScaleTextBrush = value;
            }
        }

		public TextBlock TopLeft
        {
            get
            {
                return m_TopLeft;
            }
        }

		public TextBlock TopRight
        {
            get
            {
                return m_TopRight;
            }
        }

		public TextBlock BottomLeft
        {
            get
            {
                return m_BottomLeft;
            }
        }

		public string TopLeftText
		{
			get
			{
				return m_TopLeft.Text;
			}
			set
			{
				m_TopLeft.Text = value;
			}
		}

		public string TopRightText
		{
			get
			{
				return m_TopRight.Text;
			}
			set
			{
				m_TopRight.Text = value;
			}
		}

		public string BottomLeftText
		{
			get
			{
				return m_BottomLeft.Text;
			}
			set
			{
				m_BottomLeft.Text = value;
			}
		}

		public TextBlock TopLeftDescription
        {
            get
            {
                return m_TopLeftDescription;
            }
        }

		public TextBlock TopRightDescription
        {
            get
            {
                return m_TopRightDescription;
            }
        }

		public TextBlock BottomLeftDescription
        {
            get
            {
                return m_BottomLeftDescription;
            }
        }

		public string TopLeftDescriptionText
		{
			get
			{
				return m_TopLeftDescription.Text;
			}
			set
			{
				m_TopLeftDescription.Text = value;
			}
		}

		public string TopRightDescriptionText
		{
			get
			{
				return m_TopRightDescription.Text;
			}
			set
			{
				m_TopRightDescription.Text = value;
			}
		}

		public string BottomLeftDescriptionText
		{
			get
			{
				return m_BottomLeftDescription.Text;
			}
			set
			{
				m_BottomLeftDescription.Text = value;
			}
		}

		public double WarningAlarmDifferentialTilt
		{
			get
			{
				return m_WarningAlarmDifferentialTilt;
			}
			set
			{
				// Only stored; the warning circle takes it on the next UpdateAttitudeContent with
				// diameter tilt × attitude pixels / range. With tilt 0.1, range 1.0 and a 360 px
				// circle it is 36 px across, so a bubble 0.1 from centre touches it.
				m_WarningAlarmDifferentialTilt = value;
			}
		}

		public double CriticalAlarmDifferentialTilt
		{
			get
			{
				return m_CriticalAlarmDifferentialTilt;
			}
			set
			{
				// Scaled like the warning tilt: the default 0.25 with range 1.0 on a 360 px circle
				// gives a 90 px critical circle.
				m_CriticalAlarmDifferentialTilt = value;
			}
		}
        #endregion // PublicProperties

        #region PublicSettingFunctions
        public void SetCompassNumeric()
        {
            // Labels are matched to directions by index, which must line up with m_NSEWDirections.
            // Clearing Width and Height lets each block re-measure, and UpdateCompass centres it
            // using the size measured in the next layout.
            for (int nDirectionIndex = 0; nDirectionIndex < m_CompassTextBlock.Count; nDirectionIndex++)
            {
                TextBlock textBlock = m_CompassTextBlock[nDirectionIndex];
                textBlock.Text = m_NumericalDirections[nDirectionIndex];
                textBlock.Width = System.Double.NaN;    // Allow to size itself when we draw it
                textBlock.Height = System.Double.NaN;   // Allow to size itself when we draw it
            }
        }

        public void SetCompassNSEW()
        {
            // Same as SetCompassNumeric but with the lettered labels; positions are not touched
            // until the next UpdateCompass.
            for (int nDirectionIndex = 0; nDirectionIndex < m_CompassTextBlock.Count; nDirectionIndex++)
            {
                TextBlock textBlock = m_CompassTextBlock[nDirectionIndex];
                textBlock.Text = m_NSEWDirections[nDirectionIndex];
                textBlock.Width = System.Double.NaN;    // Allow to size itself when we draw it
                textBlock.Height = System.Double.NaN;   // Allow to size itself when we draw it
            }
        }

        public void UpdateCourseToSteer(double dHeading)
        {
            // Headings are brought into 0..360, with 360 itself kept: -30 becomes 330, 725 becomes
            // 5, and 720 stays 360.
            while (dHeading > 360.0)
            {
                dHeading -= 360.0;
            }
            while (dHeading < 0.0)
            {
                dHeading += 360.0;
            }
            m_dCourseToSteer = dHeading;
            // RotateTransform turns clockwise for positive angles, so outside bow-up mode the
            // upward-drawn arrow turns to the course (90 points right, at E). In bow-up mode the
            // compass ring turns instead (see UpdateBopHeading) and the arrow stays pointing up.
            if (m_bBowUp == true)
            {
                RotateElementAboutItsCentre(m_CourseToSteerArrowCanvas, 0.0); // North Up
            }
            else
            {
                RotateElementAboutItsCentre(m_CourseToSteerArrowCanvas, m_dCourseToSteer); // Course Up
            }
        }

        public void UpdateBopHeading(double dHeading)
        {
            // Normalised the same way as the course, so 0..360 with 360 kept.
            while (dHeading > 360.0)
            {
                dHeading -= 360.0;
            }
            while (dHeading < 0.0)
            {
                dHeading += 360.0;
            }
            m_dBopHeading = dHeading;
            int numDirections = m_NumericalDirections.Length; // 8 directions
            // Bow-up: the ring turns by -course so the course heading sits at the top, and the BOP
            // content turns by heading minus course. Each compass label turns by +course to cancel
            // the ring's turn and stay upright. Example: heading 90 and course 30 give content
            // 60°, ring -30° and labels +30°.
            if (m_bBowUp == true)
            {

                RotateElementAboutItsCentre(m_AttitudeContentCanvas, m_dBopHeading - m_dCourseToSteer);
                RotateElementAboutItsCentre(m_CompassRingCanvas, -m_dCourseToSteer);
                foreach (var pair in m_BubbleDictionary)
                {
                    Bubble bubble = (Bubble)pair.Value;
                    RotateElementAboutItsCentre(bubble.TextBlock, m_dCourseToSteer - m_dBopHeading);
                }
                RotateElementAboutItsCentre(m_BopHeadingTextBlock, m_dCourseToSteer - m_dBopHeading);
                for (int nDirectionIndex = 0; nDirectionIndex < numDirections; nDirectionIndex++)
                {
                    TextBlock textBlock = m_CompassTextBlock[nDirectionIndex];
                    RotateElementAboutItsCentre(textBlock, m_dCourseToSteer);
                }
            }
            else
            {
                // North stays up here. The content canvas turns by the full heading. The BOP text,
                // a child of that canvas, turns by -heading to read upright, and bubble labels get
                // the same counter-turn. Compass labels are reset to 0 because the ring no longer
                // turns.
                RotateElementAboutItsCentre(m_AttitudeContentCanvas, m_dBopHeading);
                RotateElementAboutItsCentre(m_CompassRingCanvas, 0);
                foreach (var pair in m_BubbleDictionary)
                {
                    Bubble bubble = (Bubble)pair.Value;
                    RotateElementAboutItsCentre(bubble.TextBlock, -m_dBopHeading);
                }
                RotateElementAboutItsCentre(m_BopHeadingTextBlock, -m_dBopHeading);
                for (int nDirectionIndex = 0; nDirectionIndex < numDirections; nDirectionIndex++)
                {
                    TextBlock textBlock = m_CompassTextBlock[nDirectionIndex];
                    RotateElementAboutItsCentre(textBlock, 0);
                }
            }
        }

        /// <summary>
        /// Upper bound for the bubble point size, and the size used before the first layout.
        /// </summary>
        private const int m_nMaxMainPointDiametre = 60;
        /// <summary>
        /// One seventh of the attitude circle, kept within 12..60 px. A 500 px compass gives a 360
        /// px circle and 360 / 7 = 51 px points, while a 700 px compass gives 504 / 7 = 72, capped
        /// to 60. Before layout the diameter is 0 and the cap is returned.
        /// </summary>
        public int GetMainPointDiametre()
        {
            int AttitudeDiameter = this.GetAttitudeDiameter();

            int diametre = m_nMaxMainPointDiametre;
            if (AttitudeDiameter > 0 && !double.IsNaN(AttitudeDiameter))
            {
                diametre = AttitudeDiameter / 7;
                if (diametre < 12)
                {
                    diametre = 12;
                }
                else if (diametre > m_nMaxMainPointDiametre)
                {
                    diametre = m_nMaxMainPointDiametre;
                }
            }
            return (diametre);
        }

        public void UpdateRollPitch(BubbleType eType, double dRoll, double dPitch)
        {
            Bubble bubble = this.GetBubble(eType);
            if (bubble == null)
            {
                // Updates for unknown or removed types are silently ignored.
                return;
            }
            bubble.UpdateRollPitch(dRoll, dPitch);
            // Autoscale runs after the bubble is updated and before anything is drawn, so the
            // scale rings and positions below already use the new range.
            if (m_bAutoScale)
            {
                CalculateAutoScaleParameters();
            }
            int AttitudeDiameter = this.GetAttitudeDiameter();
            int MainPointDiameter = this.GetMainPointDiametre();
            // The point size is refreshed on every update because the attitude diameter may have
            // changed since the last layout.
            bubble.PointLarge.Height = MainPointDiameter;
            bubble.PointLarge.Width = MainPointDiameter;
            UpdateAttitudeScale(AttitudeDiameter);
            UpdateAttitudeContent(AttitudeDiameter);
        }

        /// <summary>
        /// Brushes are assigned by reference, so after Foreground or Background is replaced,
        /// elements keep the old brush until this runs again. This relies on Initialize having
        /// built all compass text blocks and markers.
        /// </summary>
        public void UpdateColors()
        {
            // Background Canvas
            m_BackgroundGrid.Background = this.Background;
            // Canvas
            m_AttitudeContentCanvas.Background = Brushes.Transparent;
            // The two attitude canvases and the arrow canvas are transparent, so the compass ring
            // canvas, which gets the opaque Background and sits lowest of the four, shows through
            // them.
            m_AttitudeScalesCanvas.Background = Brushes.Transparent;
            m_CourseToSteerArrowCanvas.Background = Brushes.Transparent;
            m_CompassRingCanvas.Background = this.Background;
            // Attitude and Compass Ellipses
            m_BoundingAttitudeCircle.Stroke = this.Foreground;
            m_BoundingCompassCircle.Stroke = this.Foreground;
            // Course to Steer Arrow
            m_CourseToSteerArrow.Fill = CourseToSteerArrowBrush;
            // Bop Heading
            SolidColorBrush scb = (this.Foreground as SolidColorBrush);
            // Foreground must be a SolidColorBrush, because its colour is reused at alpha 192 of
            // 255 for the BOP arrow.
            Color c = scb.Color;
            m_BopHeadingArrow.Fill = (new SolidColorBrush(Color.FromArgb(192, c.R, c.G, c.B))); // Slightly transparent foreground;
            m_BopHeadingTextBlock.Foreground = this.Foreground;
            m_BopHeadingTextBlock.Background = Brushes.Transparent;
            foreach (TextBlock tb in m_CompassTextBlock)
            {
                tb.Foreground = this.Foreground;
                tb.Background = Brushes.Transparent;
            }
            // 8 directions × 3 × 3 = 72 markers, 5° apart. Every 9th marker (index 0, 9, 18…)
            // falls on a 45° direction and is drawn with ScaleTextBrush, matching the 3 px markers
            // made in Initialize.
            int numMarkers = m_NSEWDirections.Length * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;
            for (int nMarkerIndex = 0;  nMarkerIndex < numMarkers; nMarkerIndex++)
            {
                Line line = m_CompassMarkers[nMarkerIndex];
                if (nMarkerIndex % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0)
                {
                    line.Stroke = ScaleTextBrush;
                }
                else
                {
                    line.Stroke = this.Foreground;
                }
            }
            // Only existing rings are recoloured here; rings created later take the brushes passed
            // to them in UpdateAttitudeScale.
            foreach (ScaleRing ring in m_ScaleRings)
            {
                ring.Ellipse.Stroke = this.Foreground;
                ring.Text.Foreground = ScaleTextBrush;

            }

        }

        private void m_CourseToSteerArrowCanvas_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            while (true)
            {
                // The loop body runs exactly once; each click flips the flag and applies the
                // matching label set.
                m_bShowNumericCompass = !m_bShowNumericCompass;
                if (m_bShowNumericCompass == true)
                {
                    SetCompassNumeric();
                    break;
                }
                SetCompassNSEW();
                break;
            }
        }

        private void m_CourseToSteerArrowCanvas_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A right click does exactly what a left click does.
            m_CourseToSteerArrowCanvas_MouseLeftButtonDown(null, null);
        }

        private void UserControl_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (AllowUserInteraction)
            {
                int AttitudeDiameter = this.GetAttitudeDiameter();
                int CompassDiameter = this.GetInnerCompassDiameter();
                // e.Delta * 10 / 1000 is integer arithmetic. A standard 120 notch gives 1200 /
                // 1000 = 1, so each notch moves the range by one unit, and a delta smaller than
                // 100 in size changes nothing. A positive delta widens the range and zooms out.
                m_dRangeDiameterUnits = m_dRangeDiameterUnits + e.Delta*10 / 1000;
                // The floor here is a fixed 1.0, independent of
                // m_dMinimumAutoScaleRangeDiameterUnits. With AutoScale on, the next
                // UpdateRollPitch may move the range again.
                if (m_dRangeDiameterUnits < 1.0)
                {
                    m_dRangeDiameterUnits = 1.0;
                }
                // Only scale and content are redrawn; the crosshairs and clips depend on pixel
                // diameters alone, which a wheel turn does not change.
                UpdateAttitudeScale(AttitudeDiameter);
                UpdateAttitudeContent(AttitudeDiameter);
            }
        }

        public void UserControl_SizeChanged(Object sender, SizeChangedEventArgs e)
        {
            // Every diameter comes from the compass canvas. For 600×500 the outer compass is 500
            // px, the attitude circle 360 px and the inner compass ring 450 px.
            int OuterCompassDiameter = this.GetOuterCompassDiameter();
            int AttitudeDiameter = this.GetAttitudeDiameter();
            int InnerCompassDiameter = this.GetInnerCompassDiameter();

            // Update attitude stuff
            UpdateAttitudeCrossHairs(AttitudeDiameter);
            UpdateAttitudeScale(AttitudeDiameter);
            UpdateAttitudeContent(AttitudeDiameter);
            UpdateCompass(InnerCompassDiameter, AttitudeDiameter);

            // Store top left of bounding circle (no offset added)
            Rect compassBoundingRect = GetCentredRect(OuterCompassDiameter, m_CompassRingCanvas);

            // Update bounding circle
            m_BoundingCompassCircle.Width = OuterCompassDiameter;
            m_BoundingCompassCircle.Height = OuterCompassDiameter;
            // The outer circle is positioned from a rect trimmed to the canvas, so on a canvas
            // smaller than the diameter it starts at the canvas edge.
            Canvas.SetLeft(m_BoundingCompassCircle, compassBoundingRect.Left);
            Canvas.SetTop(m_BoundingCompassCircle, compassBoundingRect.Top);

            // Update bubbles
            int MainPointDiameter = this.GetMainPointDiametre();
            // Point sizes follow the new diameter; their positions are set by
            // UpdateAttitudeContent above.
            foreach (var pair in m_BubbleDictionary)
            {
                Bubble bubble = (Bubble)pair.Value;
                bubble.PointLarge.Height = MainPointDiameter;
                bubble.PointLarge.Width = MainPointDiameter;
            }

            // Clipping
            m_AttitudeScalesCanvas.Clip = new EllipseGeometry(GetCentredRect(AttitudeDiameter, m_AttitudeScalesCanvas));
            // The attitude canvases are clipped to the attitude circle, so anything plotted beyond
            // the range, including large scale rings, is cut at its edge. The compass and arrow
            // canvases are clipped to the outer circle.
            m_AttitudeContentCanvas.Clip = new EllipseGeometry(GetCentredRect(AttitudeDiameter, m_AttitudeContentCanvas));
            m_CompassRingCanvas.Clip = new EllipseGeometry(GetCentredRect(OuterCompassDiameter, m_CompassRingCanvas));
            m_CourseToSteerArrowCanvas.Clip = new EllipseGeometry(GetCentredRect(OuterCompassDiameter, m_CourseToSteerArrowCanvas));

            // Rotations are re-applied because RotateElementAboutItsCentre reads each element's
            // current ActualWidth and ActualHeight, which change with size and text.
            this.UpdateCourseToSteer(m_dCourseToSteer);
            this.UpdateBopHeading(m_dBopHeading);

            // Two-pass layout: an outside call arms the flag and starts the timer, and the tick's
            // call redraws, sees the flag, clears it and returns. Each change therefore gets one
            // extra pass after WPF has measured new sizes. A second outside call before the tick
            // consumes the flag instead, and the tick then starts one more round.
            if (m_bInternalResizeTrigger == true)
            {
                m_bInternalResizeTrigger = false;
                return;
            }
            // We've changed sizes and need to take note to force the UI to realise where things have moved to.
            m_bInternalResizeTrigger = true;
            m_InternalResizeTimer.Start();
         }

        private void m_InternalResizeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopped first so the timer fires only once per armed pass.
                m_InternalResizeTimer.Stop();
                this.UserControl_SizeChanged(null, null);
            }
            catch (Exception)
            {
            }
        }
        #endregion // PublicSettingFunctions

        #region PrivateFunctions
        private void Initialize()
    	{
    		m_TopLeft.Foreground = this.Foreground;
    		m_TopRight.Foreground = this.Foreground;
    		m_BottomLeft.Foreground = this.Foreground;
    		m_TopLeftDescription.Foreground = this.Foreground;
    		m_TopRightDescription.Foreground = this.Foreground;
            m_BottomLeftDescription.Foreground = this.Foreground;
    		// Alarms
    		m_WarningCircle.StrokeThickness = 1;
    		// Both alarm circles use a 1 px dash of 5 on, 2 off, yellow for warning and red for
    		// critical.
    		m_WarningCircle.Stroke = Brushes.Yellow;
    		m_WarningCircle.StrokeDashArray = new DoubleCollection(new double[]{5,2});
    		m_CriticalCircle.StrokeThickness = 1;
    		m_CriticalCircle.Stroke = Brushes.Red;
    		m_CriticalCircle.StrokeDashArray = new DoubleCollection(new double[]{5,2});
    		// Bop Heading
    		m_BopHeadingTextBlock.Foreground = this.Foreground;
    		m_BopHeadingTextBlock.Background = Brushes.Transparent;
            m_BopHeadingTextBlock.FontFamily = new FontFamily("Arial");
            m_BopHeadingTextBlock.FontSize = 16;
            // The BOP label text is fixed here; its measured width is used to centre it over the
            // BOP triangle in UpdateAttitudeCrossHairs.
            m_BopHeadingTextBlock.Text = "BOP";
    		// CrossHairs
    		m_HorizBullsEyeLine.StrokeThickness = 1;
    		m_VertBullsEyeLine.StrokeThickness = 1;
            // Bounding Circles
            m_BoundingAttitudeCircle.StrokeThickness = 1;
            m_BoundingCompassCircle.StrokeThickness = 1;
            // Colors
    		m_HorizBullsEyeLine.Stroke = this.Foreground;
    		m_VertBullsEyeLine.Stroke = this.Foreground;
    		// Compass
            m_BoundingCompassCircle.Visibility = Visibility.Visible;

            m_CourseToSteerArrow.StrokeThickness = 1;
            m_BopHeadingArrow.StrokeThickness = 1;
            // Both triangles get exactly three placeholder points, because UpdateCompass and
            // UpdateAttitudeCrossHairs overwrite Points[0..2] by index on every layout.
            PointCollection points;
            PointCollection bopPoints;
            points = new PointCollection();
            bopPoints = new PointCollection();
            for (int nPointIndex = 0; nPointIndex < 3; nPointIndex++)
            {
                points.Add(new Point(0, 0));
                bopPoints.Add(new Point(0, 0));
            }
            m_CourseToSteerArrow.Points = points;
            m_BopHeadingArrow.Points = bopPoints;
            m_CourseToSteerArrowCanvas.Children.Add(m_CourseToSteerArrow);

            // The BOP triangle and label live on the content canvas, so they turn with the BOP
            // heading in UpdateBopHeading.
            m_AttitudeContentCanvas.Children.Add(m_BopHeadingArrow);
            m_AttitudeContentCanvas.Children.Add(m_BopHeadingTextBlock);
            Panel.SetZIndex(m_BopHeadingTextBlock, 6);

            int MainPointDiameter = this.GetMainPointDiametre();
            foreach (var pair in m_BubbleDictionary)
            {
                Bubble bubble = (Bubble)pair.Value;
                bubble.PointLarge.Height = MainPointDiameter;
                bubble.PointLarge.Width = MainPointDiameter;
            }

            // Crosshairs
            m_AttitudeContentCanvas.Children.Add(m_HorizBullsEyeLine);
            m_AttitudeContentCanvas.Children.Add(m_VertBullsEyeLine);

            // Bounding Circles
            m_AttitudeContentCanvas.Children.Add(m_BoundingAttitudeCircle);
            m_CompassRingCanvas.Children.Add(m_BoundingCompassCircle);

            // Compass Points
            int numDirections = m_NSEWDirections.Length; // 8 directions
            for (int nDirectionIndex = 0; nDirectionIndex < numDirections; nDirectionIndex++)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.FontFamily = new FontFamily("Arial");
                textBlock.FontSize = 12;

                // Numeric labels are shown first. The font size set here is replaced by
                // UpdateCompass on each layout.
                textBlock.Text = m_NumericalDirections[nDirectionIndex];
                textBlock.Width = System.Double.NaN;    // Allow to size itself when we draw it
                textBlock.Height = System.Double.NaN;   // Allow to size itself when we draw it
                m_CompassTextBlock.Add(textBlock);

                m_CompassRingCanvas.Children.Add(textBlock);
            }


            // Compass Markers
            int numMarkers = numDirections * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;
            for (int nMarkerIndex = 0; nMarkerIndex < numMarkers; nMarkerIndex++)
            {
                Line line = new Line();
                // The marker on each 45° direction, every 9th, is 3 px thick; the rest are 1 px.
                if (nMarkerIndex % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0)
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
                
            // Stacking order from the top: scale rings, bubble content, course arrow, compass
            // ring, then the corner texts at 10.
            Panel.SetZIndex(m_TopLeft, 10);
            Panel.SetZIndex(m_TopRight, 10);
            Panel.SetZIndex(m_BottomLeft, 10);
            Panel.SetZIndex(m_TopLeftDescription, 10);
            Panel.SetZIndex(m_TopRightDescription, 10);
            Panel.SetZIndex(m_BottomLeftDescription, 10);
            Panel.SetZIndex(m_TextGrid, 10);
            Panel.SetZIndex(m_CompassRingCanvas, 17);
            Panel.SetZIndex(m_CourseToSteerArrowCanvas, 18);
            Panel.SetZIndex(m_AttitudeContentCanvas, 19);
            Panel.SetZIndex(m_AttitudeScalesCanvas, 20);
            // UpdateColors indexes all 72 markers and every compass label, so it has to run after
            // both loops above.
            UpdateColors();
        }

        public void CalculateAutoScaleParameters()
        {
            // A negative value means no bubble has an offset yet, and the range is left as it is.
            double dRange = this.GetMaxRange();
            if (dRange < 0)
            {
                return;
            }

            // m_RangeFilter never holds more than one value, so the average is simply the latest
            // maximum offset.
            m_RangeFilter.Add(dRange);
            if (m_RangeFilter.Count > 1)
            {
                m_RangeFilter.RemoveAt(0);
            }

            double averageRange = 0;
            if (m_RangeFilter.Count > 0)
            {
                averageRange = m_RangeFilter.Average();
            }

            if (averageRange > 0)
            {
                // With the farthest point 2.0 from centre the target becomes 2.4, which puts that
                // point at 1/1.2 ≈ 83% of the circle's radius.
                averageRange *= 1.2; // make this a little bigger so the target is not touching the edges
                // Zooming out is immediate. Zooming in happens only when the target drops below
                // 80% of the range, and then by 1% per call: range 2.0 with a farthest point of
                // 0.5 gives a target of 0.6 < 1.6, so the range becomes 1.98.
                if (averageRange > m_dRangeDiameterUnits) // fast update to zoom out
                {
                    m_dRangeDiameterUnits = averageRange;
                }
                else if (averageRange < 0.8 * m_dRangeDiameterUnits) // gradual update to zoom in
                {
                    m_dRangeDiameterUnits = m_dRangeDiameterUnits * 0.99;
                }
                // The floor is applied only inside this branch, so a target of exactly 0, with
                // every point at the centre, leaves the range untouched.
                if (m_dRangeDiameterUnits < this.m_dMinimumAutoScaleRangeDiameterUnits)
                {
                    m_dRangeDiameterUnits = this.m_dMinimumAutoScaleRangeDiameterUnits;
                }
            }
        }
        #endregion // PrivateFunctions

        #region HelperFunctions
        private int GetOuterCompassDiameter()
        {
            // The smaller of the compass canvas's actual width and height, truncated. It is 0
            // before the first layout, which makes every derived diameter 0.
            return((int)(m_CompassRingCanvas.ActualWidth > m_CompassRingCanvas.ActualHeight ? m_CompassRingCanvas.ActualHeight : m_CompassRingCanvas.ActualWidth));
        }

        public int GetAttitudeDiameter()
        {
            // 72% of the outer diameter, rounded: 500 px gives 360.
            return(Convert.ToInt32(Math.Round((double)GetOuterCompassDiameter() * m_dAttitudeDisplayRatio)));
        }

        private int GetInnerCompassDiameter()
        {
            // 90% of the outer diameter, so 500 px gives 450. Compass labels are centred on this
            // circle and the markers lie just inside it.
            return (Convert.ToInt32(Math.Round((double)GetOuterCompassDiameter() * m_dCompassDisplayRatio)));
        }

        private Point GetCentrePoint(Canvas cv)
        {
            // Half sizes are rounded to whole pixels, and Math.Round sends halves to the even
            // number, so 250.5 becomes 250.
            return(new Point(Convert.ToInt32(Math.Round(cv.ActualWidth/2)), Convert.ToInt32(Math.Round(cv.ActualHeight / 2))));
        }

        /// <summary>
        /// A square of the given diameter centred on the canvas and trimmed to its bounds. Canvas
        /// 300×200 with diameter 250 gives X 25, Y -25 raised to 0, and height cut from 250 to 200.
        /// Integer halving places an odd diameter half a pixel right and down.
        /// </summary>
        private Rect GetCentredRect(int nDiameter, Canvas cv)
        {
            Rect rectCanvas = new Rect(new Point(0, 0), new System.Windows.Size(cv.ActualWidth, cv.ActualHeight));
            Point ptCentre = GetCentrePoint(cv);
            Rect rectOuterBounds = new Rect();
            rectOuterBounds.X = ptCentre.X - nDiameter/2;
            rectOuterBounds.Y = ptCentre.Y - nDiameter/2;
            rectOuterBounds.Width = nDiameter;
            rectOuterBounds.Height = nDiameter;

            // Prevent writing onto non existent canvas
            if(rectOuterBounds.X < rectCanvas.X)
            {
                rectOuterBounds.X = rectCanvas.X;
            }
            if (rectOuterBounds.Y < rectCanvas.Y)
            {
                rectOuterBounds.Y = rectCanvas.Y;
            }

            if(rectOuterBounds.Right > rectCanvas.Right)
            {
                rectOuterBounds.Width = rectCanvas.Right - rectOuterBounds.X;
            }
            if(rectOuterBounds.Bottom > rectCanvas.Bottom)
            {
                rectOuterBounds.Height = rectCanvas.Bottom - rectOuterBounds.Y;
            }
            return(rectOuterBounds);
        }

        /// <summary>
        /// Translates to the element's centre, rotates and translates back, so the element turns
        /// about its middle. Sizes are read at call time, so an unmeasured element with ActualWidth
        /// 0 turns about its top-left corner until the deferred pass repeats the call.
        /// </summary>
        private void RotateElementAboutItsCentre(FrameworkElement element, double angle) 
		{
			TransformGroup transformGroup = new TransformGroup();
			transformGroup.Children.Add(new TranslateTransform(-element.ActualWidth/2.0, -element.ActualHeight/2.0));
			transformGroup.Children.Add(new RotateTransform(angle));
			transformGroup.Children.Add(new TranslateTransform(element.ActualWidth/2.0, element.ActualHeight/2.0));
			element.RenderTransform = transformGroup;
		}
        #endregion // HelperFunctions

        #region Drawing
        private void UpdateAttitudeCrossHairs(int nAttitudeDiameter)
        {
            // The crosshairs span the attitude rect and cross at the rounded canvas centre.
            Rect rectAttitudeCircle = this.GetCentredRect(nAttitudeDiameter, m_AttitudeContentCanvas);
            // Crosshairs
            Point ptCentre = this.GetCentrePoint(m_AttitudeContentCanvas);
            m_HorizBullsEyeLine.X1 = rectAttitudeCircle.Left;
            m_HorizBullsEyeLine.Y1 = ptCentre.Y;
            m_HorizBullsEyeLine.X2 = rectAttitudeCircle.Right;
            m_HorizBullsEyeLine.Y2 = ptCentre.Y;
            m_VertBullsEyeLine.X1 = ptCentre.X;
            m_VertBullsEyeLine.Y1 = rectAttitudeCircle.Top;
            m_VertBullsEyeLine.X2 = ptCentre.X;
            m_VertBullsEyeLine.Y2 = rectAttitudeCircle.Bottom;

            // The BOP triangle points toward the top of the attitude circle: apex D/20 inside the
            // top edge, base D/10 inside and half-width D/35. For D = 360 these are 18 px, 36 px
            // and about 10.3 px.
            m_BopHeadingArrow.Points[0] = new Point(ptCentre.X, rectAttitudeCircle.Y + (nAttitudeDiameter / 20.0));
            m_BopHeadingArrow.Points[1] = new Point(ptCentre.X + (nAttitudeDiameter / 35.0), rectAttitudeCircle.Y + (nAttitudeDiameter / 10.0));
            m_BopHeadingArrow.Points[2] = new Point(ptCentre.X - (nAttitudeDiameter / 35.0), rectAttitudeCircle.Y + (nAttitudeDiameter / 10.0));

            // The label is centred using its measured ActualWidth and placed 15 px above the
            // triangle's apex, so its centring is right only after it has been measured.
            Point TopOfBopTriangle = new Point(ptCentre.X - m_BopHeadingTextBlock.ActualWidth / 2, rectAttitudeCircle.Y + (nAttitudeDiameter / 20.0) - 15);
            Canvas.SetLeft(m_BopHeadingTextBlock, TopOfBopTriangle.X);
            Canvas.SetTop(m_BopHeadingTextBlock, TopOfBopTriangle.Y);

            m_BoundingAttitudeCircle.Width = (double)nAttitudeDiameter;
            m_BoundingAttitudeCircle.Height = (double)nAttitudeDiameter;
            Canvas.SetLeft(m_BoundingAttitudeCircle, rectAttitudeCircle.Left);
            Canvas.SetTop(m_BoundingAttitudeCircle, rectAttitudeCircle.Top);
        }

        public void UpdateAttitudeScale(int nAttitudeDiameterPixels)
        {
            int nBestRuleIndex;
            double dBestPowerOf10Multiplier;
            // Yields the largest 1-2-5 value not above the range. For range 3.0 the smallest value
            // above it is 5, and one step down gives 2 (rule index 1, multiplier 1).
            ScaleRing.CalculateParametersForLargestVisibleScaleRing(m_dRangeDiameterUnits, out nBestRuleIndex, out dBestPowerOf10Multiplier);

            // start by clearing the 'used' flags
            foreach (ScaleRing ring in m_ScaleRings)
            {
                ring.Used = false;
            }

            // Walks down up to four steps of the 1-2-5 sequence; range 3.0 gives rings 2, 1, 0.5
            // and 0.2.
            for (int i = 0; i < m_MaxVisibleScaleRings; i++)
            {
                // look for the scale ring in use
                ScaleRing scaleRing = m_ScaleRings.Find(s => (s.RuleIndex == nBestRuleIndex && s.PowerOf10Multiplier == dBestPowerOf10Multiplier));

                // if missing, we need to create one
                if (scaleRing == null)
                {
                    scaleRing = new ScaleRing(m_AttitudeScalesCanvas, nBestRuleIndex, dBestPowerOf10Multiplier, this.Foreground, ScaleTextBrush);
                    m_ScaleRings.Add(scaleRing);
                }

                // update position and size - note: do this even if we have already used one, as the canvas size may have changed
                scaleRing.UpdateScaleRing(nAttitudeDiameterPixels, m_dRangeDiameterUnits);

                // Determine if this scale ring is visible..
                if (scaleRing.GetEllipseDiameterPixels() < 40)
                {
                    scaleRing.Used = false;
                }
                else
                {
                    scaleRing.Used = true;
                }

                // Stepping below rule index 0 wraps to 5 at the next lower power of ten, for
                // example from 1 × 1 to 5 × 0.1.
                nBestRuleIndex--;
                if (nBestRuleIndex < 0)
                {
                    nBestRuleIndex = ScaleRing.ScaleRules.Length - 1;
                    dBestPowerOf10Multiplier /= 10.0;
                }
            }


            // Every ring not marked in this call, whether left from an earlier range or too small
            // now, leaves the canvas and then the list.
            foreach (ScaleRing ring in m_ScaleRings)
            {
                if (ring.Used == false)
                {
                    ring.DetachShapes();
                }
            }

            m_ScaleRings.RemoveAll(s => (s.Used == false));
        }

        private void UpdateCompass(int nInnerCompassDiameter, int nAttitudeDiameter)
        {
            Rect compassBoundingRect = GetCentredRect(nInnerCompassDiameter, m_CompassRingCanvas);
            Rect attitudeBoundingRect = GetCentredRect(nAttitudeDiameter, m_CompassRingCanvas);
            Point ptCentre = this.GetCentrePoint(m_CompassRingCanvas);

            int numDirections = m_NSEWDirections.Length; // 8 directions
            double directionAngleIncrement = (360.0 / numDirections);
            // Integer division followed by a floor of 10: a 450 px ring gives 25, and a 150 px
            // ring gives 8, which is raised to 10.
            double textSize = (nInnerCompassDiameter / 18);
            if (textSize < 10)
            {
                textSize = 10;
            }

            // Course to Steer Triangle
            m_CourseToSteerArrow.Points[0] = new Point(ptCentre.X, attitudeBoundingRect.Y - (nAttitudeDiameter / 20.0));
            // The course triangle sits just outside the top of the attitude circle, with its apex
            // D/20 above the edge and its base on the edge, D/35 either side of centre. That is 18
            // px and about 10.3 px for D = 360.
            m_CourseToSteerArrow.Points[1] = new Point(ptCentre.X + (nAttitudeDiameter / 35.0), attitudeBoundingRect.Y);
            m_CourseToSteerArrow.Points[2] = new Point(ptCentre.X - (nAttitudeDiameter / 35.0), attitudeBoundingRect.Y);

            // Degree Markers
            int numMarkers = numDirections * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;
            // 72 markers give 5° steps.
            double markserAngleIncrement = (360.0 / numMarkers);
            for (int nMarkerIndex = 0; nMarkerIndex < numMarkers; nMarkerIndex++)
            {
                double pRadiusReductionFraction = m_dCompassDisplayRatio;
                double lRadiusReductionFraction = 0.96;
                // Markers run from 0.9 of the inner radius outward: to 0.96 on 15° steps that are
                // not 45° directions, and to 0.91 on all others. For a 450 px ring that is 202.5
                // to 216 px, or 202.5 to 204.75 px.
                if (nMarkerIndex % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0) // major
                {
                    lRadiusReductionFraction = 0.91;
                }
                else if (nMarkerIndex % m_nMinorPerMajorMarkers == 0)
                {
                    lRadiusReductionFraction = 0.96;
                }
                else
                {
                    lRadiusReductionFraction = 0.91;
                }

                double angle = markserAngleIncrement * nMarkerIndex;
                Line line = m_CompassMarkers[nMarkerIndex];
                // Adding 180° to sin and cos puts angle 0 straight up and moves higher angles
                // anticlockwise, with 90° on the left. That is why the direction arrays run N, NW,
                // W and so on.
                line.X1 = ptCentre.X + (nInnerCompassDiameter * lRadiusReductionFraction * Math.Sin((angle + 180) * 2 * Math.PI / 360) / 2);
                line.Y1 = ptCentre.Y + (nInnerCompassDiameter * lRadiusReductionFraction * Math.Cos((angle + 180) * 2 * Math.PI / 360) / 2);
                line.X2 = ptCentre.X + (nInnerCompassDiameter * pRadiusReductionFraction * Math.Sin((angle + 180) * 2 * Math.PI / 360) / 2);
                line.Y2 = ptCentre.Y + (nInnerCompassDiameter * pRadiusReductionFraction * Math.Cos((angle + 180) * 2 * Math.PI / 360) / 2);
            }

            for(int nDirectionIndex = 0; nDirectionIndex < numDirections; nDirectionIndex++)
            {
                double angle = directionAngleIncrement * nDirectionIndex;
                double X = ptCentre.X + nInnerCompassDiameter * Math.Sin((angle + 180) * 2 * Math.PI / 360) / 2;
                double Y = ptCentre.Y + nInnerCompassDiameter * Math.Cos((angle + 180) * 2 * Math.PI / 360) / 2;
                
                // Text
                TextBlock textBlock = m_CompassTextBlock[nDirectionIndex];
                textBlock.FontSize = textSize;
                // Each label is centred on the inner circle using the size measured in the
                // previous layout, so a label whose text or font just changed is centred correctly
                // only after the deferred pass.
                X = X - textBlock.ActualWidth/2;
                Y = Y - textBlock.ActualHeight / 2;
                Canvas.SetLeft(textBlock, X);
                Canvas.SetTop(textBlock, Y);
            }
        }

        public void UpdateAttitudeContent(int nAttitudeDiameterPixels)
        {
            foreach (var pair in m_BubbleDictionary)
            {
                Bubble bubble = (Bubble)pair.Value;
                // Only bubbles whose large point has a parent and a PointD Tag are placed; the
                // others keep their previous position.
                if (bubble != null && bubble.PointLarge.Parent != null)
                {
                    Point ptCentre = this.GetCentrePoint(m_AttitudeContentCanvas);
                    // Offsets are in range units, with y positive downward on screen. With D = 360
                    // and range 2, (0.5, -0.25) maps to 45 px right of and 22.5 px above the
                    // centre, and an offset equal to the range lands on the circle's edge.
                    PointD ptOffset = bubble.PointLarge.Tag as PointD;
                    // Update attitude position
                    if (ptOffset != null)
                    {
                        // Positions for the plotting elements
                        double dLeft = ptCentre.X + ptOffset.X * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);
                        double dTop = ptCentre.Y + ptOffset.Y * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);
                        // Main point
                        int mainPointDiameter = this.GetMainPointDiametre();
                        // The large point is centred on the computed spot using the same size that
                        // UpdateRollPitch and the layout pass give it.
                        Canvas.SetLeft(bubble.PointLarge, dLeft - mainPointDiameter/2);
                        Canvas.SetTop(bubble.PointLarge, dTop - mainPointDiameter / 2);

                        // Snail trail 
                        Canvas.SetLeft(bubble.PointSmall, dLeft - bubble.SnailTrailDiameter / 2);
                        Canvas.SetTop(bubble.PointSmall, dTop - bubble.SnailTrailDiameter / 2);

                        // Text element per bubble type
                        if (bubble.BubbleType == BubbleType.ERA_BlueRiser)
                        {
                            // The blue types' labels sit centred under the point and the yellow
                            // types' labels above it; BOP and LFJ labels are not positioned here.
                            Canvas.SetLeft(bubble.TextBlock, dLeft - bubble.TextBlock.ActualWidth / 2);
                            Canvas.SetTop(bubble.TextBlock, dTop + mainPointDiameter/2);
                        }
                        else if (bubble.BubbleType == BubbleType.ERA_YellowRiser)
                        {
                            Canvas.SetLeft(bubble.TextBlock, dLeft - bubble.TextBlock.ActualWidth / 2);
                            Canvas.SetTop(bubble.TextBlock, dTop - mainPointDiameter/2 - bubble.TextBlock.ActualHeight);
                        }
                        else if (bubble.BubbleType == BubbleType.ERA_BlueStack)
                        {
                            Canvas.SetLeft(bubble.TextBlock, dLeft - bubble.TextBlock.ActualWidth / 2);
                            Canvas.SetTop(bubble.TextBlock, dTop + mainPointDiameter / 2);
                        }
                        else if (bubble.BubbleType == BubbleType.ERA_YellowStack)
                        {
                            Canvas.SetLeft(bubble.TextBlock, dLeft - bubble.TextBlock.ActualWidth / 2);
                            Canvas.SetTop(bubble.TextBlock, dTop - mainPointDiameter/2 - bubble.TextBlock.ActualHeight);
                        }

                        // Snail trail
                        foreach (Ellipse ellipse in bubble.SnailTrail)
                        {
                            // Each trail ellipse carries its own PointD offset, so trail dots
                            // rescale with range and size exactly like the main point.
                            PointD bubOffset = ellipse.Tag as PointD;
                            double bubLeft = ptCentre.X + bubOffset.X * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);
                            double bubTop = ptCentre.Y + bubOffset.Y * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);
                            Canvas.SetLeft(ellipse, bubLeft - bubble.SnailTrailDiameter / 2);
                            Canvas.SetTop(ellipse, bubTop - bubble.SnailTrailDiameter / 2);
                        }
                    }
                }
            }

            // Warning Circle
            if (m_WarningCircle.Parent != null)
            {
                Point ptCentre = this.GetCentrePoint(m_AttitudeContentCanvas);
                PointD ptOffset = m_WarningCircle.Tag as PointD; // Always at centre
                // Update warning circle
                double dLeft = ptCentre.X + ptOffset.X * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);
                double dTop = ptCentre.Y + ptOffset.Y * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);
                // The diameter is tilt × D / range, twice the pixel distance of a bubble at that
                // offset, so a bubble at exactly the warning tilt touches the circle.
                m_WarningCircle.Height = m_WarningAlarmDifferentialTilt * nAttitudeDiameterPixels / m_dRangeDiameterUnits;
                m_WarningCircle.Width = m_WarningAlarmDifferentialTilt * nAttitudeDiameterPixels / m_dRangeDiameterUnits;
                Canvas.SetLeft(m_WarningCircle, dLeft - m_WarningCircle.Width / 2);
                Canvas.SetTop(m_WarningCircle, dTop - m_WarningCircle.Height / 2);
            }

            // Critical Circle
            if (m_CriticalCircle.Parent != null)
            {
                Point ptCentre = this.GetCentrePoint(m_AttitudeContentCanvas);
                PointD ptOffset = m_CriticalCircle.Tag as PointD; // Always at centre
                // Update critical circle
                double dLeft = ptCentre.X + ptOffset.X * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);
                double dTop = ptCentre.Y + ptOffset.Y * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);
                // Sized like the warning circle but from CriticalAlarmDifferentialTilt.
                m_CriticalCircle.Height = m_CriticalAlarmDifferentialTilt * nAttitudeDiameterPixels / m_dRangeDiameterUnits;
                m_CriticalCircle.Width = m_CriticalAlarmDifferentialTilt * nAttitudeDiameterPixels / m_dRangeDiameterUnits;
                Canvas.SetLeft(m_CriticalCircle, dLeft - m_CriticalCircle.Height / 2);
                Canvas.SetTop(m_CriticalCircle, dTop - m_CriticalCircle.Width / 2);
            }
        }
        #endregion // Drawing

        #region PrivateHelperFunctions
        private void UpdateCourseToSteerVisibility()
        {
            Bubble bop = GetBubble(BubbleType.BOP);
            Bubble lfj = GetBubble(BubbleType.LFJ);
            Visibility eVis = Visibility.Hidden;
            // The arrow is shown only when both the BOP and LFJ bubbles exist and both large
            // points are Visible. This sets the polygon while CourseToSteerVisible sets its
            // canvas, and both must be visible for the arrow to appear.
            if (bop != null && lfj != null)
            {
                if (bop.PointLarge.Visibility == Visibility.Visible && lfj.PointLarge.Visibility == Visibility.Visible)
                {
                    eVis = Visibility.Visible;
                }
                else
                {
                    eVis = Visibility.Hidden;
                }
            }
            m_CourseToSteerArrow.Visibility = eVis;
        }

        private double GetMaxRange()
        {
            // Starting at -1 makes a control with no updated bubble report a negative range, which
            // CalculateAutoScaleParameters treats as no data.
            double dMaxRange = -1.0;
            double dCurrentRange = -1.0;

            foreach (var pair in m_BubbleDictionary)
            {
                Bubble bubble = (Bubble)pair.Value;
                if (bubble.PointLarge.Tag != null) //ie. bubble has already been updated
                {
                    PointD pt = bubble.PointLarge.Tag as PointD;
                    // Distance from the centre in range units, so (0.3, 0.4) gives 0.5. Trail
                    // points count too, so the range also covers older trail positions.
                    dCurrentRange = Math.Sqrt(pt.X * pt.X + pt.Y * pt.Y);
                    if (dCurrentRange > dMaxRange)
                    {
                        dMaxRange = dCurrentRange;
                    }
                    foreach (Ellipse ellipse in bubble.SnailTrail)
                    {
                        PointD otherPt = ellipse.Tag as PointD;
                        dCurrentRange = Math.Sqrt(otherPt.X * otherPt.X + otherPt.Y * otherPt.Y);
                        if (dCurrentRange > dMaxRange)
                        {
                            dMaxRange = dCurrentRange;
                        }
                    }
                }
            }
            return (dMaxRange);
        }
        #endregion // PrivateHelperFunctions

        #region VisualTreeCollections
        // Use a dictionary to cache our bubble visuals
        private Dictionary<BubbleType, Bubble> m_BubbleDictionary = new Dictionary<BubbleType, Bubble>();

        // Attributes
        private bool m_bAllowUserInteraction = true;
        private bool m_bAutoScale = true;
        private double m_dRangeDiameterUnits = 0.001; // If this is too small, plotting numbers becomes unstable...
        /// <summary>
        /// This is the floor applied by CalculateAutoScaleParameters. With the default 1.0, the
        /// first autoscaled update with an off-centre point lifts the 0.001 start range to at least
        /// 1.
        /// </summary>
        private double m_dMinimumAutoScaleRangeDiameterUnits = 1.0;
        /// <summary>
        /// With 8 directions these give 8 × 3 × 3 = 72 markers: a major one every 45°, a longer one
        /// every 15° and a short one every 5°.
        /// </summary>
        private int m_nMinorPerMajorMarkers = 3;
        private int m_nMicroPerMinorMarkers = 3;
        /// <summary>
        /// Index-aligned with m_NumericalDirections and m_CompassTextBlock, and listed
        /// anticlockwise from the top to match the angles in UpdateCompass.
        /// </summary>
        private string[] m_NSEWDirections = new string[8] {"N", "NW", "W", "SW", "S", "SE", "E", "NE"};
        private string[] m_NumericalDirections = new string[8] {"0", "315", "270", "225", "180", "135", "90", "45"};
        /// <summary>
        /// Holds only the latest maximum offset; see CalculateAutoScaleParameters.
        /// </summary>
        private List<double> m_RangeFilter = new List<double>();

        // Components and Visuals created in code
        private TextBlock m_BopHeadingTextBlock= new TextBlock();
        /// <summary>
        /// Warning and critical circles are sized and placed in UpdateAttitudeContent only while
        /// they have a parent, and their Tag is read there as the centre offset.
        /// </summary>
        private Ellipse m_WarningCircle = new Ellipse();
        private Ellipse m_CriticalCircle = new Ellipse();
        private List<TextBlock> m_CompassTextBlock = new List<TextBlock>();
        private List<Line> m_CompassMarkers= new List<Line>();
        /// <summary>
        /// Three-point polygons whose points are set by index; see Initialize.
        /// </summary>
        private Polygon m_CourseToSteerArrow = new Polygon();
        private Polygon m_BopHeadingArrow = new Polygon();
        private Line m_HorizBullsEyeLine = new Line();
        private Line m_VertBullsEyeLine = new Line();

        // Bounding ellipse visuals
        Ellipse m_BoundingAttitudeCircle = new Ellipse();
        Ellipse m_BoundingCompassCircle = new Ellipse();

        // Scale rings
        private class ScaleRing
        {
            /// <summary>
            /// Shared by every ring. GetDiameterUnits and the search in
            /// CalculateParametersForLargestVisibleScaleRing both index it, so rule indices depend
            /// on its order.
            /// </summary>
            public static int[] ScaleRules { get { return ScaleRing.m_ScaleRules; } set { ScaleRing.m_ScaleRules = value; } }
            /// <summary>
            /// Reset and set on each UpdateAttitudeScale call; rings left false are detached and
            /// dropped.
            /// </summary>
            public bool Used { get; set; }
            public int RuleIndex { get { return m_RuleIndex; } set { m_RuleIndex = value; } }
            public double PowerOf10Multiplier { get { return m_dPowerOf10Multiplier; } set { m_dPowerOf10Multiplier = value; } }
            public TextBlock Text { get { return m_Text; } set { m_Text = value; } }
            public Ellipse Ellipse { get { return m_Ellipse; } set { m_Ellipse = value; } }

            // Private members
            private int m_RuleIndex;
            private double m_dPowerOf10Multiplier = 1.0;
            private Ellipse m_Ellipse;
            private TextBlock m_Text;
            private Canvas m_Canvas;

            // Initial scale rules
            private static int[] m_ScaleRules = new int[3] { 1, 2, 5 };

            /// <summary>
            /// Adds its ellipse and label to the canvas at once and starts as used. The label text
            /// is fixed here, with decimals chosen by size: 20 shows "20°", 0.5 shows "0.5°" and
            /// 0.002 shows "0.002°".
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
                double dDiameter = this.GetDiameterUnits();
                if (dDiameter >= 1)
                {
                    m_Text.Text = string.Format("{0:F0}°", dDiameter);
                }
                else if (dDiameter >= 0.1)
                {
                    m_Text.Text = string.Format("{0:F1}°", dDiameter);
                }
                else if (dDiameter >= 0.01)
                {
                    m_Text.Text = string.Format("{0:F2}°", dDiameter);
                }
                else if (dDiameter >= 0.001)
                {
                    m_Text.Text = string.Format("{0:F3}°", dDiameter);
                }
                else
                {
                    m_Text.Text = string.Format("{0:F4}°", dDiameter);
                }
                m_Canvas.Children.Add(m_Ellipse);
                m_Canvas.Children.Add(m_Text);
                Used = true;
            }

            /// <summary>
            /// After this the ring draws nothing: UpdateScaleRing skips the null shapes and
            /// GetEllipseDiameterPixels returns 0.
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

            public void UpdateScaleRing(int nAttitudeDiameterPixels, double m_dRangeDiameterUnits)
            {
                double dDiameter = this.GetDiameterUnits();
                // A ring whose value equals the range spans the whole attitude circle. Range 3.0
                // on a 360 px circle draws the 2 ring 240 px across, centred on the canvas's
                // unrounded midpoint.
                double dDiameterPixels = nAttitudeDiameterPixels * dDiameter / m_dRangeDiameterUnits;
                if (m_Ellipse != null)
                {
                    m_Ellipse.Width = dDiameterPixels;
                    m_Ellipse.Height = dDiameterPixels;
                    Canvas.SetLeft(m_Ellipse, m_Canvas.ActualWidth / 2 - dDiameterPixels / 2);
                    Canvas.SetTop(m_Ellipse, m_Canvas.ActualHeight / 2 - dDiameterPixels / 2);
                }
                if (m_Text != null)
                {
                    m_Text.Width = Double.NaN;    // Allow to size itself when we draw it
                    m_Text.Height = Double.NaN;   // Allow to size itself when we draw it
                    double elementFontSize = 12;
                    m_Text.FontSize = elementFontSize;
                    // The label's left edge is on the vertical centre line and its top at the
                    // ring's top, so it sits just right of the ring's topmost point.
                    Canvas.SetLeft(m_Text, m_Canvas.ActualWidth / 2);
                    Canvas.SetTop(m_Text, m_Canvas.ActualHeight / 2 - dDiameterPixels / 2);
                }
            }

            public double GetEllipseDiameterPixels()
            {
                if (m_Ellipse != null)
                {
                    // Width is the pixel diameter last set by UpdateScaleRing, which is what the
                    // 40 px visibility test compares against.
                    return (this.m_Ellipse.Width);
                }
                return (0);
            }

            public double GetDiameterUnits()
            {
                return (m_ScaleRules[this.m_RuleIndex] * m_dPowerOf10Multiplier);
            }

            /// <summary>
            /// Finds the smallest value of rule × multiplier strictly above the range, then steps
            /// one place down the 1-2-5 sequence. For range 3.0 the candidates are 10, 20 and 5, so
            /// 5 wins and the result is 2 × 1. For range 5.0 the winner is 10 and the result wraps
            /// to 5 × 1.
            /// </summary>
            public static void CalculateParametersForLargestVisibleScaleRing(double rangeDiameterUnits, out int nBestRuleIndex, out double dBestPowerOf10Multiplier)
            {
                double dRingDiameter, dBestRingDiameterGreaterThanArena = Double.MaxValue;
                nBestRuleIndex = 0;
                dRingDiameter = 0.0;
                dBestPowerOf10Multiplier = 0.001;
                for (int nRuleIndex = 0; nRuleIndex < ScaleRing.m_ScaleRules.Length; nRuleIndex++)
                {
                    dRingDiameter = 0.0;
                    double dPowerOf10Multiplier;
                    // Multipliers start at 0.001, so the smallest candidate is 1 × 0.001, and
                    // stepping down from it gives 5 × 0.0001.
                    dPowerOf10Multiplier = 0.001;
                    for (; dPowerOf10Multiplier < 100000000000000000000.0; dPowerOf10Multiplier *= 10)
                    {
                        dRingDiameter = ScaleRing.m_ScaleRules[nRuleIndex] * dPowerOf10Multiplier;
                        bool bNotInfiniteSize = !(double.IsInfinity(dRingDiameter) || double.IsNaN(dRingDiameter));
                        if (dRingDiameter > rangeDiameterUnits && bNotInfiniteSize)
                        {
                            break;
                        }
                    }
                    if (dRingDiameter < dBestRingDiameterGreaterThanArena)
                    {
                        dBestRingDiameterGreaterThanArena = dRingDiameter;
                        nBestRuleIndex = nRuleIndex;
                        dBestPowerOf10Multiplier = dPowerOf10Multiplier;
                    }
                }
                // One step below the winner gives a ring no larger than the range, so the biggest
                // ring never exceeds the attitude circle.
                nBestRuleIndex = nBestRuleIndex - 1;
                if (nBestRuleIndex < 0)
                {
                    nBestRuleIndex = ScaleRing.m_ScaleRules.Length - 1;
                    dBestPowerOf10Multiplier = dBestPowerOf10Multiplier / 10.0;
                }
            }

            private Point GetCentrePoint()
            {
                return (new Point(Convert.ToInt32(Math.Round(m_Canvas.ActualWidth / 2)), Convert.ToInt32(Math.Round(m_Canvas.ActualHeight / 2))));
            }

            private Rect GetCentredRect(int nDiameter)
            {
                Rect rectCanvas = new Rect(new Point(0, 0), new System.Windows.Size(m_Canvas.ActualWidth, m_Canvas.ActualHeight));
                Point ptCentre = GetCentrePoint();
                Rect rectOuterBounds = new Rect();
                rectOuterBounds.X = ptCentre.X - nDiameter / 2;
                rectOuterBounds.Y = ptCentre.Y - nDiameter / 2;
                rectOuterBounds.Width = nDiameter;
                rectOuterBounds.Height = nDiameter;

                // Prevent writing onto non existent canvas
                if (rectOuterBounds.X < rectCanvas.X)
                {
                    rectOuterBounds.X = rectCanvas.X;
                }
                if (rectOuterBounds.Y < rectCanvas.Y)
                {
                    rectOuterBounds.Y = rectCanvas.Y;
                }

                if (rectOuterBounds.Right > rectCanvas.Right)
                {
                    rectOuterBounds.Width = rectCanvas.Right - rectOuterBounds.X;
                }
                if (rectOuterBounds.Bottom > rectCanvas.Bottom)
                {
                    rectOuterBounds.Height = rectCanvas.Bottom - rectOuterBounds.Y;
                }
                return (rectOuterBounds);
            }
        }

        // Scale ring visual collection
        List<ScaleRing> m_ScaleRings = new List<ScaleRing>();

        #endregion // VisualTreeCollections

        #region Member_Variables
        /// <summary>
        /// Upper bound on rings per call; fewer remain when small ones fall under 40 px.
        /// </summary>
        private const int m_MaxVisibleScaleRings = 4;
        /// <summary>
        /// The attitude circle and the inner compass ring are sized as fractions of the outer
        /// compass diameter.
        /// </summary>
        private const double m_dAttitudeDisplayRatio = 0.72;
        private const double m_dCompassDisplayRatio = 0.9;
        /// <summary>
        /// Ticks are queued at Render priority.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer m_InternalResizeTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Render);
        /// <summary>
        /// Armed by an outside UserControl_SizeChanged call and consumed by the timer's follow-up
        /// call.
        /// </summary>
        private bool m_bInternalResizeTrigger = false;
        private bool m_bShowNumericCompass = true;
        /// <summary>
        /// True turns the compass ring to keep the course at the top; false keeps north up and
        /// turns the content instead. See UpdateBopHeading.
        /// </summary>
        private bool m_bBowUp = false;
        private double m_dCourseToSteer = 0;
        private double m_dBopHeading = 0;
        /// <summary>
        /// Alarm radii are in range units, the same units as bubble offsets.
        /// </summary>
        private double m_WarningAlarmDifferentialTilt = 0.1;
        private double m_CriticalAlarmDifferentialTilt = 0.25;
        private bool m_bWarningAlarmEnabled = false;
        private bool m_bCriticalAlarmEnabled = false;
        private System.Windows.Media.SolidColorBrush m_CourseToSteerArrowBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Yellow);
        private System.Windows.Media.SolidColorBrush m_ScaleTextBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LightSkyBlue);
        #endregion // Member_Variables
    }
}
