/*
 * Draws a circular heading and attitude display from plain WPF shapes on four stacked canvases: a
 * compass ring with 72 ticks and 8 labels, a heading arrow, and a bullseye with scale rings and a
 * roll/pitch point trailed by fading earlier points. Callers push data through UpdateHeading and
 * UpdateRollPitch. Each one stores its value (the heading in a field, the attitude point in the
 * Tag of the main ellipses) and then rotates or moves the shapes. Every layout size comes from the
 * smaller side of the compass canvas and from m_dRangeDiameterUnits, which autoscaling, the mouse
 * wheel or RangeDiameterUnits change. UserControl_SizeChanged is the full redraw path, called by
 * WPF and by every visibility or orientation setter, and it schedules one delayed repeat so that
 * sizes read from ActualWidth and ActualHeight settle after layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Ixmebex.UIControls
{
  /// <summary>
  /// Interaction logic for WpfAttitude.xaml
  /// </summary>
  public partial class WpfAttitude : UserControl
  {
    /// <summary>
    /// The attitude ratio of the available compass space occupied by the artificial horizon and heading markers.
    /// </summary>
    const double m_dAttitudeNormalDisplayRatio   = 0.72;
    /// <summary>
    /// Used in place of the normal ratio while the compass ring is hidden, so the bullseye grows
    /// into the space the ring would take.
    /// </summary>
    const double m_dAttitudeLargeDisplayRatio    = 0.98;
    /// <summary>
    /// Multiplied by the outer compass diameter in GetAttitudeDiameter; only CompassVisible and
    /// AttitudeVisible change it, switching between 0.72 and 0.98.
    /// </summary>
    private double m_dAttitudeDisplayRatio      = m_dAttitudeNormalDisplayRatio;
    /// <summary>
    /// Serves twice: as the number of scale rings UpdateAttitudeScale walks through, and as the
    /// number of recent maximum ranges CalculateAutoScaleParameters averages.
    /// </summary>
    private const int m_MaxVisibleScaleRings    = 5;

    /// <summary>
    /// The compass ratio of the available space occupied by the heading markers.
    /// </summary>
    private const double m_dCompassDisplayRatio = 0.90;

    /// <summary>
    /// Gates both mouse handlers, the right-click orientation flip and the wheel zoom; programmatic
    /// setters ignore it.
    /// </summary>
    private bool m_bAllowUserInteraction        = true;

    /// <summary>
    /// The pixel size of the the large heading and pitch/roll markers.
    /// </summary>
    private const int m_nMainPointDiameter      = 60;

    /// <summary>
    /// The pixel size of the the small historic heading and pitch/roll markers.
    /// </summary>
    private const int m_nSnailTrailDiameter     = 5;

    /// <summary>
    /// Upper bound on m_SnailTrail. UpdateRollPitch adds one ellipse per call until the bound is
    /// reached, and after that it shifts positions through the existing ellipses instead.
    /// </summary>
    private int m_nSnailTrailLength             = 50;

    /// <summary>
    /// While true, every UpdateRollPitch call adjusts m_dRangeDiameterUnits from recent point
    /// magnitudes.
    /// </summary>
    private bool m_bAutoScale                   = true;

    /// <summary>
    /// Attitude scale in degrees. A point whose magnitude equals this value lands on the rim of the
    /// attitude circle, and a scale ring labelled with it fills the full attitude diameter. Starts
    /// at the smallest ring value, 0.001, and is then grown by autoscaling or the mouse wheel.
    /// </summary>
    private double m_dRangeDiameterUnits        = ScaleRing.MinimumScaleRingDegrees;

    /// <summary>
    /// If true then the HPRS is rolled through 180 degrees so the bow is UP: keel DOWN
    /// If false then the HPRS is displayed normally with the keel UP: bow DOWN 
    /// </summary>
    private bool m_bBowUp                       = false;

    /// <summary>
    /// Together with m_nMicroPerMinorMarkers and the eight directions this gives 8 × 3 × 3 = 72
    /// compass ticks, 5 degrees apart; every ninth tick (each 45 degrees) is major.
    /// </summary>
    private int     m_nMinorPerMajorMarkers     = 3;
    private int     m_nMicroPerMinorMarkers     = 3;

    /// <summary>
    /// Last heading shown, rounded and normalised to [0, 360); it is reapplied on every full
    /// redraw.
    /// </summary>
    private double m_dHeading;

    /// <summary>
    /// Sliding window of the most recent GetMaxRange results, at most m_MaxVisibleScaleRings
    /// entries long.
    /// </summary>
    private List<double> m_RangeFilter = new List<double>();

    /// <summary>
    /// Attitude content, pitch/roll ladders, horizon, heading markings etc.
    /// </summary>
    Ellipse m_MainPointLarge        = new Ellipse();
    /// <summary>
    /// 5-pixel solid centre dot drawn over the 60-pixel translucent m_MainPointLarge. Both share
    /// one PointD in Tag. A non-null m_MainPointLarge.Parent is the test used throughout for
    /// whether any attitude has been shown yet.
    /// </summary>
    Ellipse m_MainPointSmall        = new Ellipse();

    /// <summary>
    /// Earlier attitude points, newest at index 0. Each ellipse's Tag holds its PointD in the same
    /// corrected, negated degrees as the main point.
    /// </summary>
    List<Ellipse> m_SnailTrail      = new List<Ellipse>();

    /// <summary>
    /// Eight labels in the same order as m_NSEWDirections and m_NumericalDirections; SetCompassNSEW
    /// and SetCompassNumeric index those arrays by position in this list.
    /// </summary>
    private List<TextBlock> m_CompassTextBlock = new List<TextBlock>();

    /// <summary>
    /// Tick lines; entry i sits at i × 5 degrees on the ring.
    /// </summary>
    List<Line> m_CompassMarkers       = new List<Line>();

    /// <summary>
    /// Three-point triangle that marks the heading at the top of the compass; UpdateCompass
    /// rewrites its points in place.
    /// </summary>
    Polygon m_CompassArrow            = new Polygon();

    Line m_HorizBullsEyeLine        = new Line();

    Line m_VertBullsEyeLine         = new Line();

    Ellipse m_BoundingAttitudeCircle = new Ellipse();

    Ellipse m_BoundingCompassCircle = new Ellipse();

    /// <summary>
    /// Tells an external UserControl_SizeChanged call apart from the single timer-driven repeat
    /// that call schedules.
    /// </summary>
    bool m_bInternalResizeTrigger = false;

    /// <summary>
    /// Fires 50 ms after a redraw, at Render priority, so that a second redraw runs once layout has
    /// produced new ActualWidth and ActualHeight values.
    /// </summary>
    DispatcherTimer m_InternalResizeTimer = new DispatcherTimer(DispatcherPriority.Render);

    /// <summary>
    /// Scale rings currently on m_AttitudeScalesCanvas. They are kept between redraws so that a
    /// ring with the same value is reused rather than recreated.
    /// </summary>
    List<ScaleRing> m_ScaleRings = new List<ScaleRing>();

    /// <summary>
    /// Listed counter-clockwise from north because UpdateCompass places entry i at i × 45 degrees
    /// counter-clockwise from the top.
    /// </summary>
    string[] m_NSEWDirections = new string[] { "N", "NW", "W" , "SW", "S", "SE", "E", "NE" };
    string[] m_NumericalDirections = new string[] { "0", "315", "270", "225", "180", "135", "90", "45" };

    /// <summary>
    /// Brushes exposed by the properties below. Setting a property only stores the brush: shapes
    /// already drawn pick it up at the next UpdateColors call, while new scale rings and the trail
    /// fade read it directly.
    /// </summary>
    SolidColorBrush m_CompassArrowColor = new SolidColorBrush(System.Windows.Media.Colors.Yellow);
    SolidColorBrush m_ScaleTextBrush = new SolidColorBrush(Colors.LightSkyBlue);
    SolidColorBrush m_MainPointLargeFill = new SolidColorBrush(Color.FromArgb(128, 60, 160, 220));
    SolidColorBrush m_MainPointSmallFill = new SolidColorBrush(Color.FromArgb(255, 0, 160, 255));

    /// <summary>
    /// Builds all shapes before the first heading and attitude are applied. The initial
    /// UpdateRollPitch(0, 0) is what first adds the main point ellipses to the canvas, so every
    /// later call takes the trail path. The timer is wired last and is only started by
    /// UserControl_SizeChanged.
    /// </summary>
    public WpfAttitude()
    {
      InitializeComponent();
      Initialize();

      UpdateHeading(0.00, 2);
      UpdateRollPitch(0.00, 0.00, 2);
      m_InternalResizeTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
      m_InternalResizeTimer.Tick += new EventHandler(m_InternalResizeTimer_Tick);
    }

    public bool AllowUserInteraction
    {
      get { return m_bAllowUserInteraction; }
      set { m_bAllowUserInteraction = value; }
    }

    public bool AutoScale
    {
      get
      {
        return m_bAutoScale;
      }
      set
      {
         // Switching on at once folds the current points into the range filter and redraws rings
         // and points; switching off keeps whatever range is current.
         m_bAutoScale = value;
         if(m_bAutoScale != false)
         {
           this.CalculateAutoScaleParameters();
           int nAttitudeDiameter = this.GetAttitudeDiameter();

           this.UpdateAttitudeScale(nAttitudeDiameter);
           this.UpdateAttitudeContent(nAttitudeDiameter);
         }
      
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
        // Redraws cross-hairs, rings and points straight away. With AutoScale on, later
        // UpdateRollPitch calls keep adjusting this value: upward at once when recent points
        // outgrow it, downward by 0.2% per call when they fall well inside it.
        m_dRangeDiameterUnits = value;
        int nAttitudeDiameter = this.GetAttitudeDiameter();
        this.UpdateAttitudeCrossHairs(nAttitudeDiameter);
        this.UpdateAttitudeScale(nAttitudeDiameter);
        this.UpdateAttitudeContent(nAttitudeDiameter);
      }
    }

    /// <summary>
    /// If true then the HPRS is flipped so the bow is UP: keel DOWN
    /// and the compass is inverted and rotated so that the heading scale is correct.
    /// 
    /// If false then the HPRS is displayed normally with the keel UP: bow DOWN 
    /// and the compass is normal and rotated for the heading.
    /// </summary>
    public bool BowUp
    {
      get { return m_bBowUp; }
      set
      {
        // The full redraw ends in UpdateHeading, which applies the rotations for the new
        // orientation.
        m_bBowUp = value;
        UserControl_SizeChanged(null, null);
      }
    }

    public bool ArrowVisible
    {
      get
      {
        if (m_CompassArrowCanvas.Visibility != Visibility.Visible)
        {
          return false;
        }
        return true;
      }
      set
      {
        // Uses Hidden rather than Collapsed, so the canvas keeps its layout space and the
        // diameters computed from it do not change.
        m_CompassArrowCanvas.Visibility = value ? Visibility.Visible : Visibility.Hidden;
        UserControl_SizeChanged(null, null);
      }
    }

    public bool CompassVisible
    {
      get
      {
        if (m_CompassRingCanvas.Visibility != Visibility.Visible)
        {
          return false;
        }
        return true;
      }
      set
      {
        // Hides the ring, arrow and heading texts together, and swaps the attitude ratio between
        // 0.72 (compass shown) and 0.98 (compass hidden) before redrawing.
        m_CompassRingCanvas.Visibility    = value ? Visibility.Visible : Visibility.Hidden;
        m_CompassArrowCanvas.Visibility   = value ? Visibility.Visible : Visibility.Hidden; // It doesn't make sense to show the arrow without the ring.

        // Want to hide items associated with the compass to, otherwise extents aren't updated
        this.BottomLeft.Visibility = value ? Visibility.Visible : Visibility.Hidden;                    
        this.BottomLeftDescription.Visibility = value ? Visibility.Visible : Visibility.Hidden;

        if ( value == true )
        {
          m_dAttitudeDisplayRatio = m_dAttitudeNormalDisplayRatio;
        }
        else
        {
          m_dAttitudeDisplayRatio = m_dAttitudeLargeDisplayRatio;
        }

        UserControl_SizeChanged(null, null);
      }
    }

    public bool AttitudeVisible
    {
      get
      {
        if (m_AttitudeContentCanvas.Visibility != Visibility.Visible)
        {
          return false;
        }
        return true;
      }
      set
      {
        // Hides the bullseye content, rings and pitch/roll texts. Either value puts the attitude
        // ratio back to 0.72, so calling this after hiding the compass undoes the 0.98 ratio until
        // CompassVisible is set again. UpdateCompass also reads this property to reshape the
        // arrow.
        m_AttitudeContentCanvas.Visibility = value ? Visibility.Visible : Visibility.Hidden;
        m_AttitudeScalesCanvas.Visibility  = value ? Visibility.Visible : Visibility.Hidden;

        this.TopLeft.Visibility     = value ? Visibility.Visible : Visibility.Hidden;
        this.TopLeftDescription.Visibility = value ? Visibility.Visible : Visibility.Hidden;
        this.TopRight.Visibility    = value ? Visibility.Visible : Visibility.Hidden;
        this.TopRightDescription.Visibility = value ? Visibility.Visible : Visibility.Hidden;

        m_dAttitudeDisplayRatio = m_dAttitudeNormalDisplayRatio;

        UserControl_SizeChanged(null, null);
      }
    }

    public int SnailTrailLength
    {
      get { return m_nSnailTrailLength; }
      set
      {
        // Shrinking drops the oldest ellipses from the end of the list and from the canvas, then
        // refades the rest; for example, 50 trail points and a new length of 20 removes 30.
        // Growing adds nothing here, because UpdateRollPitch appends one ellipse per call until
        // the new length is reached.
        m_nSnailTrailLength = value;
        bool bChanged = false;
        while (m_SnailTrail.Count > m_nSnailTrailLength)
        {
          Ellipse e = m_SnailTrail[m_SnailTrail.Count - 1];
          m_AttitudeContentCanvas.Children.Remove(e);
          m_SnailTrail.RemoveAt(m_SnailTrail.Count - 1);
          bChanged = true;
        }
        if (bChanged)
        {
          RecalculateSnailTrailColorFade();
        }
      }
    }

    public SolidColorBrush CompassArrowBrush
    {
      get { return m_CompassArrowColor; }
      set { m_CompassArrowColor = value; }
    }

    public SolidColorBrush ScaleTextBrush
    {
      get { return m_ScaleTextBrush; }
      set { m_ScaleTextBrush = value; }
    }

    public SolidColorBrush MainPointLargeFill
    {
      get { return m_MainPointLargeFill; }
      set { m_MainPointLargeFill = value; }
    }

    public SolidColorBrush MainPointSmallFill
    {
      get { return m_MainPointSmallFill; }
      set { m_MainPointSmallFill = value; }
    }

    /// <summary>
    /// Corner texts are exposed so callers can set text and styling. UpdateRollPitch overwrites
    /// TopLeft and TopRight and UpdateHeading overwrites BottomLeft, which leaves BottomRight to
    /// the caller.
    /// </summary>
    public System.Windows.Controls.TextBlock TopLeft
    {
        get { return m_TopLeft; }
    }

    public System.Windows.Controls.TextBlock TopRight
    {
        get { return m_TopRight; }
    }

    public System.Windows.Controls.TextBlock BottomLeft
    {
        get { return m_BottomLeft; }
    }

    public System.Windows.Controls.TextBlock BottomRight
    {
        get { return m_BottomRight; }
    }

    public System.Windows.Controls.TextBlock TopLeftDescription
    {
        get { return m_TopLeftDescription; }
    }

    public System.Windows.Controls.TextBlock TopRightDescription
    {
        get { return m_TopRightDescription; }
    }

    public System.Windows.Controls.TextBlock BottomLeftDescription
    {
        get { return m_BottomLeftDescription; }
    }

    public System.Windows.Controls.TextBlock BottomRightDescription
    {
        get { return m_BottomRightDescription; }
    }

    /// <summary>
    /// Swaps label text only. Clearing Width and Height lets each block re-measure, and the new
    /// text is centred on its tick at the next UpdateCompass, after layout has updated ActualWidth.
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

    /// <summary>
    /// Same as SetCompassNumeric but with letter labels; both rely on the arrays and
    /// m_CompassTextBlock having the same length.
    /// </summary>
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

    /// <summary>
    /// Rounds and normalises the heading, shows it in BottomLeft using the current culture's number
    /// format, then rotates the canvases. Example: -30.456 with 2 places rounds to -30.46, becomes
    /// 329.54 after adding 360, and is shown as 329.54°.
    /// </summary>
    public void UpdateHeading(double dHeading, byte nDecimalPlaces)
    {
      dHeading = Math.Round(dHeading, nDecimalPlaces);
      while (dHeading < 0.0)
      {
        dHeading += 360.0;
      }
      m_dHeading = dHeading % 360.0;

      string s = "F" + nDecimalPlaces.ToString();
      this.BottomLeft.Text = m_dHeading.ToString(s) + ("°");

      int nDirections = m_NumericalDirections.Length;

      // Bow up: the ring turns by -heading under a fixed arrow and bullseye, and each label turns
      // back by +heading about its own centre so it stays upright. Otherwise the ring stays fixed
      // with north at the top while the arrow and attitude content turn. Example: heading 90
      // points the arrow at E on a fixed ring, or in bow-up mode turns the ring so E is at the
      // top.
      if (m_bBowUp != false)
      {
        RotateElementAboutCentre(m_CompassArrowCanvas, 0);
        RotateElementAboutCentre(m_AttitudeContentCanvas, 0);
        RotateElementAboutCentre(m_CompassRingCanvas, -m_dHeading);

        for (int i = 0; i < nDirections; i++)
        {
          TextBlock tb = m_CompassTextBlock[i];
          RotateElementAboutCentre(tb, m_dHeading);
        }
      }
      else
      {
        RotateElementAboutCentre(m_CompassArrowCanvas, m_dHeading);
        RotateElementAboutCentre(m_AttitudeContentCanvas, m_dHeading);
        RotateElementAboutCentre(m_CompassRingCanvas, 0);

        for (int i = 0; i < nDirections; i++)
        {
          TextBlock tb = m_CompassTextBlock[i];
          RotateElementAboutCentre(tb, 0);
        }
      }
    }    

    /// <summary>
    /// Shows the raw angles, turns them into a plotted point and redraws. The point is the combined
    /// tilt from CorrectRollPitch, negated on both axes, so positive roll plots left of centre and
    /// positive pitch above it, before any heading rotation of the canvas. Example: roll 30 and
    /// pitch 30 become about 31.82 each and are stored as (-31.82, -31.82).
    /// </summary>
    public void UpdateRollPitch(double dRollDegrees, double dPitchDegrees, Byte nDecimalPlaces)
    {
      string s = "F" + nDecimalPlaces.ToString();

      this.TopLeft.Text = dPitchDegrees.ToString(s) + ("°");
      this.TopRight.Text = dRollDegrees.ToString(s) + ("°");

      double dCorrectedRollDegrees = dRollDegrees;
      double dCorrectedPitchDegrees = dPitchDegrees;
      CorrectRollPitch(dRollDegrees, dPitchDegrees, out dCorrectedRollDegrees, out dCorrectedPitchDegrees);
      dCorrectedRollDegrees = -dCorrectedRollDegrees;
      dCorrectedPitchDegrees = -dCorrectedPitchDegrees;

      bool bUpdateSnailTrailColors = false;
      // After the first call the main point is on the canvas and its Tag still holds the previous
      // point, which becomes the newest trail entry.
      if (m_MainPointLarge.Parent != null)
      {
        PointD oldPoint = m_MainPointLarge.Tag as PointD;

        // Trail not yet full: a new ellipse carrying the previous point goes to the front of the
        // list, older entries move one index back, and the fade is recomputed.
        if (m_SnailTrail.Count < m_nSnailTrailLength)
        {
          bUpdateSnailTrailColors = true;
          Ellipse snailTrailEllipse = new Ellipse();
          snailTrailEllipse.Height = m_nSnailTrailDiameter;
          snailTrailEllipse.Width = m_nSnailTrailDiameter;

          //  Put new display in the canvas at ZIndex 5 (next after _MainPointSmall which is ZIndex 6) 
          m_AttitudeContentCanvas.Children.Add(snailTrailEllipse);
          Panel.SetZIndex(snailTrailEllipse, 5);

          snailTrailEllipse.Tag = oldPoint;
          m_SnailTrail.Insert(0, snailTrailEllipse);
        }
        else
        {
          // Trail full: no ellipse is created. Each Tag moves one place along, the previous point
          // enters at index 0 and the oldest point falls off the end. Colours depend only on
          // index, so no refade is needed.
          for (int i = 0; i < m_SnailTrail.Count; i++)
          {
            Ellipse snailTrailEllipse = m_SnailTrail[i];
            PointD point = snailTrailEllipse.Tag as PointD;

            snailTrailEllipse.Tag = oldPoint;
            oldPoint = point;
          }
        }
        if (bUpdateSnailTrailColors)
        {
          RecalculateSnailTrailColorFade();
        }
      }
      else
      {
        // First call only. Z-orders 4 and 6 bracket the trail at 5, so the solid dot stays above
        // the trail and the translucent disc below it.
        m_AttitudeContentCanvas.Children.Add(m_MainPointLarge);
        m_AttitudeContentCanvas.Children.Add(m_MainPointSmall);
        Panel.SetZIndex(m_MainPointLarge, 4);
        Panel.SetZIndex(m_MainPointSmall, 6);
      }
      PointD newPoint                     = new PointD(dCorrectedRollDegrees, dCorrectedPitchDegrees);
      m_MainPointLarge.Tag                = newPoint;
      m_MainPointSmall.Tag                = newPoint;

      // Runs after the new point is stored, so GetMaxRange includes it.
      if (m_bAutoScale != false)
      {
        this.CalculateAutoScaleParameters();
      }

      int nAttitudeDiameter = this.GetAttitudeDiameter();

      this.UpdateAttitudeScale(nAttitudeDiameter);
      this.UpdateAttitudeContent(nAttitudeDiameter);
    }

    /// <summary>
    /// Pushes the control's Background and Foreground and the brush properties onto every shape
    /// already created; call it after changing any of them. Major ticks take ScaleTextBrush and the
    /// other ticks take Foreground.
    /// </summary>
    public void UpdateColors()
    {
      m_BackgroundGrid.Background            = this.Background;    // Outside background
      m_AttitudeContentCanvas.Background     = Brushes.Transparent;
      m_AttitudeScalesCanvas.Background      = Brushes.Transparent;
      m_CompassArrowCanvas.Background        = Brushes.Transparent;
      m_CompassRingCanvas.Background         = this.Background;    // Inside back graound

      m_BoundingAttitudeCircle.Stroke        = this.Foreground;
      m_BoundingCompassCircle.Stroke         = this.Foreground;
      m_CompassArrow.Fill                    = CompassArrowBrush;
      System.Windows.Media.SolidColorBrush foreColour = this.Foreground as SolidColorBrush;
      System.Windows.Media.Color fc = foreColour != null ? foreColour.Color : default(System.Windows.Media.Color);

      m_MainPointLarge.Fill                  = MainPointLargeFill;
      m_MainPointSmall.Fill                  = MainPointSmallFill;

      foreach (TextBlock tb in m_CompassTextBlock)
      {
        tb.Foreground                        = this.Foreground;
        tb.Background                        = Brushes.Transparent;
      }

      {
        int nElementCount = m_NSEWDirections.Length * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;
        for (int i = 0; i < nElementCount; i++)
        {
          Line l = m_CompassMarkers[i];

          if (i % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0) // Is it a major line?
          {
            l.Stroke                         = ScaleTextBrush;
          }
          else
          {
            l.Stroke                = this.Foreground;
          }
        }
      }

      foreach (ScaleRing sr in m_ScaleRings)
      {
        sr.Ellipse.Stroke                    = this.Foreground;
        sr.Text.Foreground                   = ScaleTextBrush;
      }

    }

    private void m_CompassArrowCanvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
      if ( m_bAllowUserInteraction != false )
      {
        // A right-button release on the arrow canvas toggles BowUp, which triggers a full redraw.
        BowUp = !BowUp;
      }
    }

    /// <summary>  
    /// Caught the onmousewheel event and process scale sets the new range and redraws the HPRS
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UserControl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      // Each wheel step changes the range by Delta × 10 / 120 degrees in integer arithmetic, so a
      // standard 120 notch adds or removes 10 degrees. A positive Delta widens the range and
      // shrinks the drawing. The range is held at 1 degree or more. Cross-hairs and compass do not
      // depend on the range, so only rings and points are redrawn.
      if ( m_bAllowUserInteraction != false )
      {
        int nOuterCompassDiameter = this.GetAttitudeDiameter();
        int nInnerCompassDiameter = this.GetInnerCompassDiameter();

        m_dRangeDiameterUnits += (e.Delta * 10) / 120;

        if (m_dRangeDiameterUnits < 1.0)
        {
          m_dRangeDiameterUnits = 1.0;
        }

        UpdateAttitudeScale(nOuterCompassDiameter);
        UpdateAttitudeContent(nOuterCompassDiameter);
      }
    }

    /// <summary>
    /// Caught the onsize event and updates the HPRS
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      // Full redraw. Diameters come from the smaller side of m_CompassRingCanvas: 400 × 300 gives
      // outer 300, attitude 216 (× 0.72) and inner compass 270 (× 0.90). All four canvases are
      // then clipped to centred circles, which keeps rotated or overflowing content inside the
      // dial.
      int nOuterCompassDiameter = this.GetOuterCompassDiameter();
      int nAttitudeDiameter = this.GetAttitudeDiameter();
      int nInnerCompassDiameter = this.GetInnerCompassDiameter();

      UpdateAttitudeCrossHairs(nAttitudeDiameter);
      UpdateAttitudeScale(nAttitudeDiameter);
      UpdateAttitudeContent(nAttitudeDiameter);
      UpdateCompass(nInnerCompassDiameter, nAttitudeDiameter);

      Rect rectCentreRect = GetCentredRect(nOuterCompassDiameter, m_CompassRingCanvas);
      m_BoundingCompassCircle.Width = nOuterCompassDiameter;
      m_BoundingCompassCircle.Height = nOuterCompassDiameter;

      Canvas.SetLeft(m_BoundingCompassCircle, rectCentreRect.Left);
      Canvas.SetTop(m_BoundingCompassCircle, rectCentreRect.Top);

      m_AttitudeScalesCanvas.Clip = new EllipseGeometry(GetCentredRect(nAttitudeDiameter, m_AttitudeScalesCanvas));
      m_AttitudeContentCanvas.Clip = new EllipseGeometry(GetCentredRect(nAttitudeDiameter, m_AttitudeContentCanvas));
      m_CompassRingCanvas.Clip = new EllipseGeometry(GetCentredRect(nOuterCompassDiameter, m_CompassRingCanvas));
      m_CompassArrowCanvas.Clip = new EllipseGeometry(GetCentredRect(nOuterCompassDiameter, m_CompassArrowCanvas));

      // Reapplies the stored heading so the rotations pivot on the new element centres.
      UpdateHeading(m_dHeading, 2);

      // An external call sets the flag and starts the timer. The timer's call finds the flag set,
      // clears it and returns without restarting the timer. So each external resize or setter
      // gives exactly one follow-up redraw about 50 ms later, once text blocks and canvases have
      // been measured at their new sizes.
      if (m_bInternalResizeTrigger == true)
      {
        m_bInternalResizeTrigger = false;
        return;
      }
      else
      {
        m_bInternalResizeTrigger = true;
        m_InternalResizeTimer.Start();
      }
    }

    private void m_InternalResizeTimer_Tick(object sender, EventArgs e)
    {
      try
      {
        // Stopped first so the tick fires only once for each scheduled repeat.
        m_InternalResizeTimer.Stop();
        UserControl_SizeChanged(null, null);
      }
      catch(Exception)
      {
      }
      
    }

    /// <summary>
    /// Show the range of pitch, roll and heading 
    /// In animated size scaling of pitch, roll markers unit markers, heading markers and
    ///    control over text sizes from pitch and roll indicators.
    /// </summary>
    class ScaleRing
    {
      /// <summary>
      /// Smallest multiplier the ring search starts from, and also the initial value of
      /// m_dRangeDiameterUnits.
      /// </summary>
      private static double m_dMinimumScaleRingDegrees = 0.001;

      public static double MinimumScaleRingDegrees
      {
        get { return m_dMinimumScaleRingDegrees; }
      }

      //List of valid markers
      private static double[] m_ScaleRules = new double[] { 1.0, 1.5, 2.0, 3.0, 5.0, 7.0 };

      /// <summary>
      /// A ring value is a rule times a power of ten, giving the sequence 1, 1.5, 2, 3, 5, 7, 10,
      /// 15 and so on. The array is static and shared, so replacing it changes the value of every
      /// existing ring.
      /// </summary>
      public static double[] ScaleRules
      {
        get { return m_ScaleRules; }
        set { m_ScaleRules = value; }
      }

      /// <summary>
      /// Set by UpdateAttitudeScale on each redraw; rings left false are detached and removed.
      /// </summary>
      public bool Used { get; set; }

      private int m_RuleIndex;

      /// <summary>
      /// Index into ScaleRules; together with PowerOf10Multiplier it identifies a ring for reuse.
      /// </summary>
      public int RuleIndex
      {
        get { return m_RuleIndex; }
        set { m_RuleIndex = value; }
      }

      private double m_dPowerOf10Multiplier = 1.0;

      public double PowerOf10Multiplier
      {
        get { return m_dPowerOf10Multiplier; }
        set { m_dPowerOf10Multiplier = value; }
      }

      private Ellipse m_Ellipse;

      public TextBlock Text
      {
        get { return m_Text; }
        set { m_Text = value; }
      }

      private TextBlock m_Text;

      public Ellipse Ellipse
      {
        get { return m_Ellipse; }
        set { m_Ellipse = value; }
      }

      private Canvas m_Canvas;

      /// <summary>
      /// Adds the ellipse and label to the canvas at once, and the label text is fixed here. The
      /// value is rounded to 8 decimals because the multiplier is built by repeated multiplication
      /// and division by 10 and can carry floating-point residue; the R format then prints its
      /// shortest form.
      /// </summary>
      public ScaleRing(Canvas canvas, int nRuleIndex, double dPowerOf10Multiplier, System.Windows.Media.Brush ringBrush, System.Windows.Media.Brush textBrush)
      {
        m_Canvas = canvas;
        m_RuleIndex = nRuleIndex;
        m_dPowerOf10Multiplier = dPowerOf10Multiplier;
        m_Ellipse = new Ellipse();
        m_Ellipse.StrokeThickness = 1.0;
        m_Ellipse.Stroke = ringBrush;

        m_Text = new TextBlock();
        m_Text.FontFamily = new System.Windows.Media.FontFamily("Arial");
        m_Text.FontSize = 12;
        m_Text.Foreground = textBrush;
        m_Text.TextAlignment = TextAlignment.Center;
        double dDiameterUnits = GetDiameterUnits();
        dDiameterUnits = Math.Round(dDiameterUnits, 8);
        m_Text.Text = string.Format("{0:R}°", dDiameterUnits);

        m_Canvas.Children.Add(m_Ellipse);
        m_Canvas.Children.Add(m_Text);

        Used = true;
      }

      /// <summary>
      /// Removes both shapes from the canvas and clears the references; afterwards UpdateScaleRing
      /// does nothing and GetEllipseDiameterPixels returns 0. The null checks make a second call
      /// harmless.
      /// </summary>
      public void DetachShapes()
      {
        if ( m_Ellipse != null )
        {
          m_Canvas.Children.Remove(m_Ellipse);
          m_Ellipse = null;
        }
        if ( m_Text != null )
        {
          m_Canvas.Children.Remove(m_Text);
          m_Text = null;
        }
      }

      /// <summary>
      /// The ring's pixel diameter is the attitude diameter times ring value over range. Example: a
      /// 360-pixel circle, range 23.4 and ring 10 give 153.85 px, whose radius of 76.9 px matches
      /// where UpdateAttitudeContent puts a point of magnitude 10. The label's left edge sits at
      /// the horizontal centre and its top on the ring's top edge.
      /// </summary>
      public void UpdateScaleRing(int nAttitudeDiameterPixels, double m_dRangeDiameterUnits)
      {
        double dDiameterUnits = GetDiameterUnits();

        double dDiameterPixels = nAttitudeDiameterPixels * dDiameterUnits / m_dRangeDiameterUnits;

        if ( m_Ellipse != null ) 
        {
          m_Ellipse.Width = dDiameterPixels;
          m_Ellipse.Height = dDiameterPixels;
          Canvas.SetLeft(m_Ellipse, m_Canvas.ActualWidth / 2 - dDiameterPixels / 2);                // Ellipse is always a cirle so no change here
          Canvas.SetTop(m_Ellipse, m_Canvas.ActualHeight / 2 - dDiameterPixels / 2);
        }

        if ( m_Text != null )
        {
          m_Text.Width = double.NaN;  // force re-evaluation of desired size
          m_Text.Height = double.NaN;

          double nTextSize = 12;

          m_Text.FontSize = nTextSize;
          Canvas.SetLeft(m_Text, m_Canvas.ActualWidth / 2); // TextBlock location is top LH corner and aligns centrally
          Canvas.SetTop(m_Text, m_Canvas.ActualHeight / 2 - dDiameterPixels / 2);
        }
      }

      public double GetEllipseDiameterPixels()
      {
        // Returns 0 after DetachShapes, which the 40-pixel test in UpdateAttitudeScale counts as
        // too small.
        if ( m_Ellipse != null ) 
        {
          return m_Ellipse.Width;
        }
        return 0.0;
      }

      public double GetDiameterUnits()
      {
        // Ring value in degrees; for example, rule index 3 with multiplier 10 gives 30.
        return ScaleRules[m_RuleIndex] * m_dPowerOf10Multiplier;
      }

      /// <summary>
      /// Finds the largest value in the 1-1.5-2-3-5-7 sequence that does not exceed the range. For
      /// each rule it searches powers of ten upward from 0.001 for the first value above the range,
      /// keeps the smallest of those, then steps one place down the sequence. Example: range 23.4
      /// gives candidates 100, 150, 200, 30, 50 and 70; the smallest is 30 (index 3, multiplier
      /// 10), and stepping back yields 20.
      /// </summary>
      public static void CalculateParametersForLargestVisibleScaleRing(double rangeDiameterUnits,
                                                                       out int nBestRuleIndex, out double dBestPowerOf10Multiplier)
      {
        double dBestDiameterUnits = double.MaxValue;
        nBestRuleIndex = 0;
        dBestPowerOf10Multiplier = ScaleRing.MinimumScaleRingDegrees;
        for (int i = 0; i < ScaleRules.Length; ++i )
        {
          double dDiameterUnits = 0.0;
          double dCurrentMultiplier = double.MinValue;
          for ( dCurrentMultiplier = ScaleRing.MinimumScaleRingDegrees; dCurrentMultiplier < 1e20; dCurrentMultiplier *= 10.0 )
          {
            dDiameterUnits = ScaleRules[i] * dCurrentMultiplier;
            bool bValid = !( double.IsNaN(dDiameterUnits) || double.IsInfinity(dDiameterUnits) );
            if (dDiameterUnits > rangeDiameterUnits && bValid == true)
            {
              break;
            }
          }
          // Strict comparison, so on a tie the earlier rule wins.
          if (dDiameterUnits < dBestDiameterUnits)
          {
            dBestDiameterUnits = dDiameterUnits;
            nBestRuleIndex = i;
            dBestPowerOf10Multiplier = dCurrentMultiplier;
          }
        }

        //Offset by one because we want the ScaleRing before this one
        nBestRuleIndex = nBestRuleIndex - 1;
        // Stepping back from rule 1 wraps to 7 of the decade below. Example: range 8 gives a
        // smallest candidate of 10 (index 0, multiplier 10), so the result is index 5 with
        // multiplier 1, a 7-degree ring.
        if (nBestRuleIndex < 0)
        {
          nBestRuleIndex = ScaleRules.Length - 1;
          dBestPowerOf10Multiplier = dBestPowerOf10Multiplier / 10.0;
        }
      }

      private System.Windows.Point GetCentrePoint()
      {
        System.Windows.Point p = new Point((int)Math.Round(m_Canvas.ActualWidth / 2), (int)Math.Round(m_Canvas.ActualHeight / 2));
        return p;
      }

      private Rect GetCentredRect(int nDiameter)
      {
        Rect rectClipRect = new Rect(new System.Windows.Point(0, 0), new Size(m_Canvas.ActualWidth, m_Canvas.ActualHeight));

        System.Windows.Point ptCentre = GetCentrePoint();

        Rect innerRect = new Rect();
        innerRect.X = ptCentre.X - nDiameter / 2;
        innerRect.Y = ptCentre.Y - nDiameter / 2;
        innerRect.Width = nDiameter;
        innerRect.Height = nDiameter;

        if (innerRect.X < rectClipRect.X)
        {
          innerRect.X = rectClipRect.X;
        }
        if (innerRect.Y < rectClipRect.Y)
        {
          innerRect.Y = rectClipRect.Y;
        }
        if (innerRect.Right > rectClipRect.Right)
        {
          innerRect.Width = rectClipRect.Right - innerRect.X;
        }
        if (innerRect.Bottom > rectClipRect.Bottom)
        {
          innerRect.Height = rectClipRect.Bottom - innerRect.Y;
        }

        return innerRect;
      }
    }

    private int GetOuterCompassDiameter()
    {
      // Smaller side of the ring canvas, truncated to whole pixels. It is zero before layout,
      // which makes every derived diameter zero.
      int nOuterCompassDiameter = (int)(m_CompassRingCanvas.ActualWidth > m_CompassRingCanvas.ActualHeight
                                          ? m_CompassRingCanvas.ActualHeight : m_CompassRingCanvas.ActualWidth);
      return nOuterCompassDiameter;
    }

    private int GetAttitudeDiameter()
    {
      // Outer diameter times the current attitude ratio, rounded; for example, 300 × 0.72 = 216.
      int nAttitudeDiameter = (int)Math.Round( (double)GetOuterCompassDiameter() * m_dAttitudeDisplayRatio);
      return nAttitudeDiameter;
    }

    private int GetInnerCompassDiameter()
    {
      // Outer diameter × 0.90, the circle the compass ticks and labels are laid out on; 300 gives
      // 270.
      int nAttitudeDiameter = (int)Math.Round((double)GetOuterCompassDiameter() * m_dCompassDisplayRatio);
      return nAttitudeDiameter;
    }

    private void Initialize()
    {
        // Creates every fixed shape once and adds it to its canvas; later code only moves or
        // recolours them, so the counts made here (8 labels, 72 ticks, 3 arrow points) are what
        // the update loops index. All positions stay at zero until the first
        // UserControl_SizeChanged.
        this.TopLeftDescription.Text = "Pitch";
        this.TopRightDescription.Text = "Roll";
        this.BottomLeftDescription.Text = "Heading";
        this.BottomRightDescription.Text = string.Empty;

        this.TopLeft.Text = string.Empty;
        this.TopRight.Text = string.Empty;
        this.BottomLeft.Text = string.Empty;
        this.BottomRight.Text = string.Empty;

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

        m_HorizBullsEyeLine.StrokeThickness = 1.0;
        m_VertBullsEyeLine.StrokeThickness = 1.0;
        m_BoundingAttitudeCircle.StrokeThickness = 1.0;
        m_BoundingCompassCircle.StrokeThickness = 1.0;

        m_HorizBullsEyeLine.Stroke = this.Foreground;
        m_VertBullsEyeLine.Stroke = this.Foreground;
        m_BoundingCompassCircle.Visibility = Visibility.Visible;

        m_CompassArrow.StrokeThickness = 1.0;

        System.Windows.Media.PointCollection _CompassArrowArrow = new System.Windows.Media.PointCollection();
        System.Windows.Media.PointCollection _CompassArrowReverseArrow = new System.Windows.Media.PointCollection();
        // UpdateCompass writes points 0 to 2, so the arrow polygon needs exactly three points.
        for (int iPointIndex = 0; iPointIndex < 3; iPointIndex++)
        {
          _CompassArrowArrow.Add(new System.Windows.Point(0, 0));
          _CompassArrowReverseArrow.Add(new System.Windows.Point(0, 0));
        }
        m_CompassArrow.Points = _CompassArrowArrow;
        m_CompassArrowCanvas.Children.Add(m_CompassArrow);

        m_MainPointLarge.Height = m_nMainPointDiameter;
        m_MainPointLarge.Width = m_nMainPointDiameter;
        m_MainPointSmall.Height = m_nSnailTrailDiameter;
        m_MainPointSmall.Width = m_nSnailTrailDiameter;

        m_AttitudeContentCanvas.Children.Add(m_HorizBullsEyeLine);
        m_AttitudeContentCanvas.Children.Add(m_VertBullsEyeLine);
        m_AttitudeContentCanvas.Children.Add(m_BoundingAttitudeCircle);

        m_CompassRingCanvas.Children.Add(m_BoundingCompassCircle);

        int nDirections = m_NSEWDirections.Length;
        for (int i = 0; i < nDirections; i++)
        {
          TextBlock tb = new TextBlock();
          tb.FontFamily = new System.Windows.Media.FontFamily("Arial");
          tb.FontSize = 12;
          tb.Text = m_NumericalDirections[i];
          tb.Width = double.NaN;
          tb.Height = double.NaN;
          m_CompassTextBlock.Add(tb);

          m_CompassRingCanvas.Children.Add(tb);
        }

        {
          int nElementCount = nDirections * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;
          for (int i = 0; i < nElementCount; i++)
          {
            Line l = new Line();

            // Major ticks, at every ninth index (0, 45, 90 degrees and so on), are 3 pixels thick;
            // all the others are 1 pixel.
            if (i % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0) // Is it a major line?
            {
              l.StrokeThickness                    = 3.0;
            }
            else
            {
              l.StrokeThickness                    = 1.0;
            }

            m_CompassMarkers.Add(l);
            m_CompassRingCanvas.Children.Add(l);
          }
        }

        Panel.SetZIndex(m_TopLeft, 10);
        Panel.SetZIndex(m_TopRight, 10);
        Panel.SetZIndex(m_BottomLeft, 10);
        Panel.SetZIndex(m_BottomRight, 10);
        Panel.SetZIndex(m_TopLeftDescription, 10);
        Panel.SetZIndex(m_TopRightDescription, 10);
        Panel.SetZIndex(m_BottomLeftDescription, 10);
        Panel.SetZIndex(m_BottomRightDescription, 10);
        // The text grid at z 10 sits below the four canvases at 17 to 20, so the dial layers draw
        // over the corner text where they overlap, with the scales canvas on top.
        Panel.SetZIndex(m_TextGrid, 10);

        Panel.SetZIndex(m_CompassRingCanvas, 17);
        Panel.SetZIndex(m_CompassArrowCanvas, 18);
        Panel.SetZIndex(m_AttitudeContentCanvas, 19);
        Panel.SetZIndex(m_AttitudeScalesCanvas, 20);
        UpdateColors();
    }

    /// <summary>
    /// Fades the trail linearly by index, using MainPointLargeFill's colour with its alpha
    /// replaced: index 0 (newest) is opaque and the oldest is fully transparent. With 5 entries the
    /// alphas are 255, 191, 127, 63 and 0. Each ellipse gets a new brush, so this must run whenever
    /// the count changes.
    /// </summary>
    private void RecalculateSnailTrailColorFade()
    {
      int i;
      for (i =  0; i < m_SnailTrail.Count; i++)
      {
        Ellipse el = m_SnailTrail[i];
        double dSequenceIndex = (m_SnailTrail.Count - 1 - i);
        int nNewAlpha = m_SnailTrail.Count > 1 ? (int)(255 * dSequenceIndex / (m_SnailTrail.Count - 1)) : 255;
        System.Windows.Media.Color NewColor = this.MainPointLargeFill.Color;
        NewColor.A = (byte)nNewAlpha;
        el.Fill = new System.Windows.Media.SolidColorBrush(NewColor);
      }
    }

    /// <summary>
    /// Averages the largest recent point magnitude over the last five calls and adds 30% margin.
    /// The range grows at once when that target exceeds it, and shrinks by 0.2% per call while the
    /// target is below 80% of it. Example: range 20 and average 18 give 23.4, so the range jumps to
    /// 23.4; an average of 10 gives 13, which is below 16, so the range becomes 19.96.
    /// </summary>
    private void CalculateAutoScaleParameters()
    {
      double dMaxRange = this.GetMaxRange();
      m_RangeFilter.Add(dMaxRange);
      if (m_RangeFilter.Count > m_MaxVisibleScaleRings)
      {
        m_RangeFilter.RemoveAt(0);
      }

      double dAverageRange = 0.0;
      if (m_RangeFilter.Count > 0)
      {
        dAverageRange = ((IEnumerable<double>)(m_RangeFilter)).Average();
      }

      // A zero average leaves the range unchanged. The window keeps the zero recorded by the
      // constructor's call until five newer values push it out.
      if (dAverageRange > 0.0)
      {
        dAverageRange = dAverageRange * 1.3;
        if (dAverageRange > this.m_dRangeDiameterUnits)
        {
          m_dRangeDiameterUnits = dAverageRange;
        }
        else
        {
          if (dAverageRange < (this.m_dRangeDiameterUnits * 0.8))
          {
            m_dRangeDiameterUnits = m_dRangeDiameterUnits * 0.998;
          }
        }
      }
    }

    private System.Windows.Point GetCentrePoint(Canvas cv)
    {
      // Canvas centre, rounded to whole pixels; every centred shape is placed relative to this
      // point.
      System.Windows.Point p = new Point((int)Math.Round(cv.ActualWidth / 2), (int)Math.Round(cv.ActualHeight / 2));
      return p;
    }

    private Rect GetCentredRect(int nDiameter, Canvas cv)
    {
      // Square of the given diameter centred on the canvas, then clipped to the canvas bounds, so
      // it can come back non-square when the diameter exceeds a side. Example: a 400 × 300 canvas
      // with diameter 320 gives a top of -10, clamped to 0, and a height cut to 300, so the result
      // is (40, 0, 320, 300).
      Rect rectClipRect = new Rect(new System.Windows.Point(0, 0), new Size(cv.ActualWidth, cv.ActualHeight));

      System.Windows.Point ptCentre = GetCentrePoint(cv);

      Rect innerRect = new Rect();
      innerRect.X = ptCentre.X - nDiameter / 2;
      innerRect.Y = ptCentre.Y - nDiameter / 2;
      innerRect.Width = nDiameter;
      innerRect.Height = nDiameter;

      if (innerRect.X < rectClipRect.X)
      {
        innerRect.X = rectClipRect.X;
      }
      if (innerRect.Y < rectClipRect.Y)
      {
        innerRect.Y = rectClipRect.Y;
      }
      if (innerRect.Right > rectClipRect.Right)
      {
        innerRect.Width = rectClipRect.Right - innerRect.X;
      }
      if (innerRect.Bottom > rectClipRect.Bottom)
      {
        innerRect.Height = rectClipRect.Bottom - innerRect.Y;
      }

      return innerRect;
    }

    private void RotateElementAboutCentre(FrameworkElement element, double angle)
    {
      // Replaces the element's render transform with a rotation about its own centre: move the
      // centre to the origin, rotate clockwise by the angle in degrees, move back. The centre
      // comes from ActualWidth and ActualHeight, which are zero before layout, so the heading is
      // reapplied on every full redraw.
      TransformGroup tGroup = new TransformGroup();
      tGroup.Children.Add(new TranslateTransform(-element.ActualWidth / 2, -element.ActualHeight / 2));
      tGroup.Children.Add(new RotateTransform(angle));
      tGroup.Children.Add(new TranslateTransform(element.ActualWidth / 2, element.ActualHeight / 2));

      element.RenderTransform = tGroup;
    }

    private void UpdateAttitudeCrossHairs(int nAttitudeDiameter)
    {
      // Draws the cross-hairs through the canvas centre across the clipped attitude square and
      // fits the bounding circle to that square. Only size changes affect these, so the
      // mouse-wheel path skips this method.
      Rect rectCentreRect = GetCentredRect(nAttitudeDiameter, m_AttitudeContentCanvas);
      System.Windows.Point f = GetCentrePoint(m_AttitudeContentCanvas);

      m_HorizBullsEyeLine.X1 = rectCentreRect.Left;
      m_HorizBullsEyeLine.Y1 = f.Y;
      m_HorizBullsEyeLine.X2 = rectCentreRect.Right;
      m_HorizBullsEyeLine.Y2 = f.Y;

      m_VertBullsEyeLine.X1 = f.X;
      m_VertBullsEyeLine.Y1 = rectCentreRect.Top;
      m_VertBullsEyeLine.X2 = f.X;
      m_VertBullsEyeLine.Y2 = rectCentreRect.Bottom;

      m_BoundingAttitudeCircle.Width = nAttitudeDiameter;
      m_BoundingAttitudeCircle.Height = nAttitudeDiameter;
      Canvas.SetLeft(m_BoundingAttitudeCircle, rectCentreRect.Left);
      Canvas.SetTop(m_BoundingAttitudeCircle, rectCentreRect.Top);
    }

    /// <summary>
    /// Update the scale rings.
    /// </summary>
    private void UpdateAttitudeScale(int nAttitudeDiameterPixels)
    {
      // Rebuilds up to five visible rings, starting from the largest one that fits the range and
      // moving down the sequence. Rings already on the canvas are reused, and any ring under 40
      // pixels across is dropped. Example: range 23.4 on a 360-pixel circle shows 20, 15, 10, 7
      // and 5 at about 308, 231, 154, 108 and 77 pixels.
      int nBestRuleIndex = 0;
      double dBestPowerOf10Multiplier = 0.0;
      ScaleRing.CalculateParametersForLargestVisibleScaleRing(m_dRangeDiameterUnits, out nBestRuleIndex, out dBestPowerOf10Multiplier);
      
      int i                         = nBestRuleIndex;
      double dPowerOf10Multiplier   = dBestPowerOf10Multiplier;

      // Every ring starts as unused; only rings matched or created in the loop below are kept.
      foreach (ScaleRing sr in m_ScaleRings)
      {
        sr.Used                     = false;
      }

      for (int j = 0; j < m_MaxVisibleScaleRings; j++)
      {
        // Rings are matched by rule index and exact multiplier; a miss creates a new ring, which
        // adds its shapes to the canvas.
        ScaleRing sr = m_ScaleRings.Find(s => s.RuleIndex == i && s.PowerOf10Multiplier == dPowerOf10Multiplier);

        if (sr == null)
        {
          sr = new ScaleRing(m_AttitudeScalesCanvas, i, dPowerOf10Multiplier, this.Foreground, this.ScaleTextBrush);
          m_ScaleRings.Add(sr);
        }

        sr.UpdateScaleRing(nAttitudeDiameterPixels, m_dRangeDiameterUnits);

        // 40 pixels is the smallest ring kept; smaller ones are removed after the loop.
        if (sr.GetEllipseDiameterPixels() < 40.0)   
        {
          sr.Used                   = false;        // Flag it for deletion. It's got small to the point of being useless.
        }
        else
        {
          sr.Used                   = true;
        }

        // Moves to the next smaller value in the sequence, wrapping from 1 to 7 of the decade
        // below.
        i                           = i - 1;
        if (i < 0)
        {
          i                         = ScaleRing.ScaleRules.Length - 1;
          dPowerOf10Multiplier      = dPowerOf10Multiplier / 10.0;
        }
      }

      // Shapes are detached before RemoveAll, because removing a ring from the list alone would
      // leave its shapes on the canvas.
      foreach (ScaleRing sr in m_ScaleRings)
      {
        if (sr.Used != true)
        {
          sr.DetachShapes();
        }
      }
      m_ScaleRings.RemoveAll(s => s.Used == false);
    }

    private void UpdateCompass(int nInnerCompassDiameter, int nAttitudeDiameter)
    {
      // Lays out the ticks, labels and arrow on the ring canvas. Angle a maps to centre + r ×
      // (sin(a + 180°), cos(a + 180°)), so 0 is at the top and angles grow counter-clockwise, with
      // 90 at the left; this is why W comes third in the direction arrays.
      Rect rectInnerCompassRect = this.GetCentredRect(nInnerCompassDiameter, m_CompassRingCanvas);
      Rect rectAttitudeRect = this.GetCentredRect(nAttitudeDiameter, m_CompassRingCanvas);
      System.Windows.Point ptCentre = this.GetCentrePoint(m_CompassRingCanvas);


      int nDirections = m_NumericalDirections.Length;
      double dDegsBetweenDigits = 360.000 / nDirections;

      // Label size scales with the ring using integer division, so 270 / 18 = 15, with 10 as the
      // floor.
      double dNumericSize = nInnerCompassDiameter / 18;
      if (dNumericSize < 10)
      {
        dNumericSize = 10;
      }

      int nTickTableElementCount = m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers * nDirections;
      double dDegsBetweenMarkers = 360.0 / nTickTableElementCount;

      // Arrow shape as fractions of the attitude diameter D: the tip sits D/20 above the attitude
      // circle, the base half-width is D/35, and the base lies D/1000 below the circle's top. With
      // the attitude hidden the arrow gets wider (half-width D/20) and deeper (base D/30 below).
      // Example: D = 216 puts the tip 10.8 px above the circle with a half-width of about 6.2 px.
      double nVecSize = 35;
      double nArrowSizeDivisor = 1000;
      if (this.AttitudeVisible == false)
      {
        nVecSize = 20;
        nArrowSizeDivisor = 30;
      }

      // The small arrow at the top of the compass.
      m_CompassArrow.Points[0] = new System.Windows.Point(ptCentre.X, rectAttitudeRect.Y - nAttitudeDiameter / 20.0);
      m_CompassArrow.Points[1] = new System.Windows.Point(ptCentre.X + nAttitudeDiameter / nVecSize, rectAttitudeRect.Y + nAttitudeDiameter / nArrowSizeDivisor);
      m_CompassArrow.Points[2] = new System.Windows.Point(ptCentre.X - nAttitudeDiameter / nVecSize, rectAttitudeRect.Y + nAttitudeDiameter / nArrowSizeDivisor);

      // Lines around the compass defining degrees. The majors are longer than minors and the text is aligned centrally.
      for (int i = 0; i < nTickTableElementCount; i++)
      {
        // Each tick runs radially from 0.90 of the inner diameter out to 0.96 for indices that are
        // multiples of three but not of nine, and out to 0.91 for all others; both ends are taken
        // as diameters and halved below.
        double dScaleOuter = m_dCompassDisplayRatio;
        double dScaleInner = 0.96;

        // The spacing is determined by what's drawn inside the compass
        if (i % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0) // Is it a major line?
        {
          dScaleInner = 0.91; // making this bigger means outer markings creep into inner circle
        }
        else if (i % m_nMinorPerMajorMarkers == 0)
        {
          dScaleInner = 0.96; // making this bigger means outer markings creep into inner circle
        }
        else
        {
          dScaleInner = 0.91; // making this bigger means outer markings creep into inner circle
        }

        double dCurrentDegs               = dDegsBetweenMarkers * i;
        System.Windows.Shapes.Line l      = m_CompassMarkers[i];

        l.X1                              = ptCentre.X + ((nInnerCompassDiameter * dScaleInner) * Math.Sin((dCurrentDegs + 180) * 2 * Math.PI / 360)) / 2;
        l.Y1                              = ptCentre.Y + ((nInnerCompassDiameter * dScaleInner) * Math.Cos((dCurrentDegs + 180) * 2 * Math.PI / 360)) / 2;
        l.X2                              = ptCentre.X + ((nInnerCompassDiameter * dScaleOuter) * Math.Sin((dCurrentDegs + 180) * 2 * Math.PI / 360)) / 2;
        l.Y2                              = ptCentre.Y + ((nInnerCompassDiameter * dScaleOuter) * Math.Cos((dCurrentDegs + 180) * 2 * Math.PI / 360)) / 2;
      }

      // Text at the outside of the compass alinged to the ticks
      for (int i = 0; i < nDirections; i++)
      {
        double dCurrentDegs               = dDegsBetweenDigits * i;
        double dTbX                       = ptCentre.X + ((nInnerCompassDiameter) * Math.Sin((dCurrentDegs + 180) * 2 * Math.PI / 360)) / 2;
        double dTbY                       = ptCentre.Y + ((nInnerCompassDiameter) * Math.Cos((dCurrentDegs + 180) * 2 * Math.PI / 360)) / 2;

        System.Windows.Controls.TextBlock tb = m_CompassTextBlock[i];
        tb.FontSize                       = dNumericSize;

        // Centres the label on its point using the size from the last layout pass; after a text or
        // font change, the timer-driven repeat redraw uses the updated size.
        dTbX                              = dTbX - tb.ActualWidth / 2;
        dTbY                              = dTbY - tb.ActualHeight / 2;

        Canvas.SetLeft(tb, dTbX);
        Canvas.SetTop(tb, dTbY);
      }
    }

    private void UpdateAttitudeContent(int nAttitudeDiameterPixels)
    {
      // Positions the main point and every trail point from their stored degrees at diameter / (2
      // × range) pixels per degree, so a point at the range magnitude touches the rim. Example: on
      // a 360-pixel circle with range 20, point (-5, 2) lands 45 px left of centre and 18 px below
      // it. Does nothing before the first UpdateRollPitch.
      if (m_MainPointLarge.Parent != null)
      {
        System.Windows.Point ptCentre = GetCentrePoint(m_AttitudeContentCanvas);

        PointD p = m_MainPointLarge.Tag as PointD;

        double dX = ptCentre.X + p.X * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);
        double dY = ptCentre.Y + p.Y * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);

        // Offsets by half the diameter because Canvas.SetLeft and SetTop place the top-left
        // corner.
        Canvas.SetLeft(m_MainPointLarge, dX - m_nMainPointDiameter / 2);
        Canvas.SetTop(m_MainPointLarge, dY - m_nMainPointDiameter / 2);

        Canvas.SetLeft(m_MainPointSmall, dX - m_nSnailTrailDiameter / 2);
        Canvas.SetTop(m_MainPointSmall, dY - m_nSnailTrailDiameter / 2);

        // re-set the snail trail positions ...
        foreach (Ellipse e in m_SnailTrail)
        {
          PointD p2 = e.Tag as PointD;

          dX = ptCentre.X + p2.X * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);
          dY = ptCentre.Y + p2.Y * nAttitudeDiameterPixels / (m_dRangeDiameterUnits * 2);

          Canvas.SetLeft(e, dX - m_nSnailTrailDiameter / 2);
          Canvas.SetTop(e, dY - m_nSnailTrailDiameter / 2);
        }
      }
    }

    private double GetMaxRange()
    {
      // Largest distance from centre, in plotted degrees, among the current point and the trail;
      // for example, (3, 4) gives 5. Returns 0 before any point is stored.
      double dRetVal = 0.0;

      // Could be neater by just creating a history of previous points into an array 
      // then truncate at m_nSnailTrailLength
      // In that way the history is always there and the max range can be aquired
      // easily
      if (m_MainPointLarge.Tag != null)
      {
        PointD p3 = m_MainPointLarge.Tag as PointD;
        dRetVal = Math.Sqrt(p3.X * p3.X + p3.Y * p3.Y);
        foreach (Ellipse e4 in m_SnailTrail)
        {
          PointD p5 = e4.Tag as PointD;
          double dRange = Math.Sqrt(p5.X * p5.X + p5.Y * p5.Y);
          if (dRange > dRetVal)
          {
            dRetVal = dRange;
          }
        }
      }
      return dRetVal;
    }

    //We assume a symetrical envelope here, becase both roll and pitch are around 0 and positive and negative by approximately
    //the same amount.
    private void CorrectRollPitch(double dRollDegrees, double dPitchDegrees, out double dRollCorrectedDegrees, out double dPitchCorrectedDegrees)
    {
      // Combines roll and pitch into one tilt angle and rescales the pair to that length, keeping
      // its direction. sin²(roll) + sin²(pitch) is taken as the squared sine of the combined tilt,
      // which is recovered as acos(sqrt(1 − sum)). Example: roll 30 and pitch 30 give a sum of 0.5
      // and a tilt of 45° against a plain length of 42.43, so both become 31.82. A single-axis
      // input is unchanged: roll 30 alone stays 30.
      dRollCorrectedDegrees = dRollDegrees;
      dPitchCorrectedDegrees = dPitchDegrees;

      double dHypDegrees = Math.Sqrt((dRollDegrees * dRollDegrees) + (dPitchDegrees * dPitchDegrees));

      double dSinRoll = Math.Sin(dRollDegrees * Math.PI / 180);
      double dSinPitch = Math.Sin(dPitchDegrees * Math.PI / 180);
      double dSq = (dSinRoll * dSinRoll) + (dSinPitch * dSinPitch);
      double dCosFinalPitch = 0.0;

      // Sums above 1, such as roll and pitch both 60 (0.75 + 0.75), are treated as a 90-degree
      // tilt.
      if (dSq > 1)
      {
        dCosFinalPitch = 0.0;
      }
      else
      {
        dCosFinalPitch = Math.Sqrt(1 - dSq);
      }
      double dCorrectedHypDegrees = 180.0 * Math.Acos(dCosFinalPitch) / Math.PI;

      // The hypotenuse is zero only when both inputs are zero, and then the outputs are zero too.
      if (dHypDegrees > 0)
      {
        dRollCorrectedDegrees = dRollDegrees * dCorrectedHypDegrees / dHypDegrees;
        dPitchCorrectedDegrees = dPitchDegrees * dCorrectedHypDegrees / dHypDegrees;
      }
      else
      {
        dPitchCorrectedDegrees = 0.0;
        dPitchCorrectedDegrees = 0.0;
      }
    }

    /// <summary>
    /// Pair of doubles stored in the Tag of the main and trail ellipses; because it is a class, one
    /// instance can sit in several Tags and be read back with an as-cast.
    /// </summary>
    class PointD
    {
      public PointD()
      {
        this.X = X = 0.0;
      }

      public PointD(double x, double y)
      {
        this.X = x;
        this.Y = y;
      }

      public double X { get; set; }
      public double Y { get; set; }
    }
  }
}
