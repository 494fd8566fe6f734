/*
 * Keeps every displayed object's data position in the Tag of its main ellipse as a PointD, and
 * redraws by mapping those positions into pixels with one shared range value,
 * m_dRangeDiameterUnits. Public update methods store new coordinates, depths, headings or range,
 * then call GetAttitudeDiameter, UpdateAttitudeScale and UpdateAttitudeContent to redraw. All
 * pixel sizes come from the compass canvas: its smaller side is the outer diameter, 0.90 of it is
 * the compass ring and 0.72 the attitude circle. Each external resize runs a second layout pass 50
 * ms later, because text widths are only known after WPF has measured them. Nested classes hold
 * each object's shapes, the depth ordering, the scale and alarm rings, and the point type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;

using SDUID = Ixmebex.UID;
using Ixmebex.Arrows;

using DWGColor = System.Drawing.Color;
using WPFColor = System.Windows.Media.Color;
using WPFPoint = System.Windows.Point;

namespace Ixmebex.UIControls
{
  public partial class WpfRiserBullseyeControl : UserControl
  {
    /// <summary>
    /// Labels are placed 45° apart, going anticlockwise on screen from the top, so index 1 sits
    /// upper left; both label arrays must keep the same length and order.
    /// </summary>
    private string[] m_NSEWDirections = { "N", "NW", "W", "SW", "S", "SE", "E", "NE" };
    /// <summary>
    /// Parallel to m_NSEWDirections: the same index takes the same place on the ring, so
    /// SetCompassNumeric and SetCompassNSEW can swap texts without moving anything.
    /// </summary>
    private string[] m_NumericalDirections = { "0", "315", "270", "225", "180", "135", "90", "45" };
    private bool m_bAllowUserInteraction = true;
    /// <summary>
    /// Flipped by each click on the course arrow canvas, and chooses which label set is shown.
    /// </summary>
    private bool m_bShowNumericCompass = true;
    /// <summary>
    /// When true, UpdateCoordinate and the AutoScale setter recompute the range from the objects'
    /// distances before drawing.
    /// </summary>
    private bool m_bAutoScale = true;
    /// <summary>
    /// Sets the pixel scale: an object at this distance from the centre is drawn on the rim of the
    /// attitude circle, and a scale ring of value v passes through points at distance v.
    /// </summary>
    private double m_dRangeDiameterUnits = 0.001;
    /// <summary>
    /// With 8 directions, 3 minor markers per major and 3 micro per minor, the ring gets 72 ticks
    /// 5° apart, and every ninth one is major.
    /// </summary>
    private int m_nMinorPerMajorMarkers = 3;
    private int m_nMicroPerMinorMarkers = 3;
    /// <summary>
    /// Gets one value per autoscale pass and is cut back to a single entry, so its average is
    /// always the latest maximum range.
    /// </summary>
    private List<double> m_RangeFilter = new List<double>();
    /// <summary>
    /// Sorted by depth in UpdateDepth and GetBullseyeObjects, so its order is not the order objects
    /// were added in.
    /// </summary>
    private List<BullseyeObject> m_BullseyeObjects = new List<BullseyeObject>();
    /// <summary>
    /// Eight compass labels, index-aligned with the direction arrays and created in Initialize.
    /// </summary>
    private List<TextBlock> m_CompassTextBlock = new List<TextBlock>();
    /// <summary>
    /// Tick lines created in Initialize; UpdateCompass and UpdateColors index them from 0 up to the
    /// marker count.
    /// </summary>
    private List<Line> m_CompassMarkers = new List<Line>();
    /// <summary>
    /// Three-point triangle whose points are placed by UpdateCompass; it lives on its own canvas so
    /// it can rotate apart from the content.
    /// </summary>
    private Polygon m_CourseToSteerArrow = new Polygon();
    /// <summary>
    /// Triangle inside the content canvas, placed by UpdateAttitudeCrossHairs, so it turns with the
    /// content when the heading rotates it.
    /// </summary>
    private Polygon m_BopHeadingArrow = new Polygon();
    private TextBlock m_BopHeadingTextBlock = new TextBlock();
    private TextBlock m_P_TextBlock = new TextBlock();
    private TextBlock m_Q_TextBlock = new TextBlock();
    private Line m_HorizBullsEyeLine = new Line();
    private Line m_VertBullsEyeLine = new Line();
    private Ellipse m_BoundingAttitudeCircle = new Ellipse();
    private Ellipse m_BoundingCompassCircle = new Ellipse();
    /// <summary>
    /// UpdateAttitudeScale tries this many candidate rings per redraw and drops any narrower than
    /// 40 pixels.
    /// </summary>
    const int m_MaxVisibleScaleRings = 6;
    /// <summary>
    /// Rings currently attached to the scales canvas; a ring is kept between redraws while its rule
    /// index and multiplier are still among the candidates.
    /// </summary>
    private List<ScaleRing> m_ScaleRings = new List<ScaleRing>();
    /// <summary>
    /// Attitude circle diameter as a fraction of the outer compass diameter, e.g. 500 pixels give
    /// 360.
    /// </summary>
    private double m_dAttitudeDisplayRatio = 0.72;
    /// <summary>
    /// Used both as the inner compass fraction (500 pixels give 450) and as the shrink factor per
    /// autoscale pass.
    /// </summary>
    private double m_dCompassDisplayRatio = 0.90;
    private SolidColorBrush m_CourseToSteerArrowBrush = new SolidColorBrush(Colors.Yellow);
    private SolidColorBrush m_ScaleTextBrush = new SolidColorBrush(Colors.LightSkyBlue);
    /// <summary>
    /// Returned by AlarmThreshold; the ring itself is built with 45 in the constructor and follows
    /// this value only after the setter runs.
    /// </summary>
    private double m_dAlarmThreshold = 45;
    /// <summary>
    /// Built once in the constructor on the scales canvas, so it draws above the object content.
    /// </summary>
    private ThresholdRing m_AlarmRing;
    /// <summary>
    /// Render-priority timer that runs the delayed second layout pass after a resize.
    /// </summary>
    private DispatcherTimer m_InternalResizeTimer = new DispatcherTimer(DispatcherPriority.Render);
    /// <summary>
    /// Alternates between the outer pass and the timer pass, so one external resize causes exactly
    /// one repeat rather than an endless chain.
    /// </summary>
    private bool m_bInternalResizeTrigger = false;
    /// <summary>
    /// Orders objects by ascending Depth for both sorting call sites.
    /// </summary>
    private DepthComparer m_DepthComparer = new DepthComparer();
    
    public WpfRiserBullseyeControl()
    {
      // Initialize needs the XAML canvases and text blocks created by InitializeComponent, so it
      // must run second.
      InitializeComponent();
      Initialize();

      if(m_AlarmRing == null)
      {
        // Made only after Initialize, so the UpdateColors call inside Initialize finds no alarm
        // ring and leaves it red until UpdateColors is called again.
        m_AlarmRing = new ThresholdRing(m_AttitudeScalesCanvas, 45, Brushes.Red, Brushes.Red, m_sUnits);
      }
      
      this.FadeWithDepth = false;

      // 50 ms gives WPF time to measure resized text before the second layout pass reads
      // ActualWidth and ActualHeight.
      m_InternalResizeTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
      m_InternalResizeTimer.Tick += new EventHandler(m_InternalResizeTimer_Tick);
      
      // The course arrow canvas starts hidden; UpdateCompass still keeps its triangle in position.
      this.m_CourseToSteerArrowCanvas.Visibility = System.Windows.Visibility.Hidden;

      // Initialize the orientation values
      this.TopLeftDescription.Text = string.Empty;
      this.TopRightDescription.Text = string.Empty;
      this.BottomLeftDescription.Text = string.Empty;
      this.BottomRightDescription.Text = string.Empty;

      this.TopLeft.Text = string.Empty;
      this.TopRight.Text = string.Empty;
      this.BottomLeft.Text = string.Empty;
      this.BottomRight.Text = string.Empty;
    }

    private string m_sUnits = "°";
    /// <summary>
    /// Units also reach the alarm ring and every live scale ring; rings created later get it
    /// through their constructor.
    /// </summary>
    public string Units
    {
      get { return m_sUnits; }
      set 
      {
        m_sUnits = value; 
        if(m_AlarmRing != null)
        {
          m_AlarmRing.Units = m_sUnits;
        }
        foreach(ScaleRing ring in m_ScaleRings)
        {
          ring.Units = m_sUnits;
        }
      }
    }

    public bool ShowLines { get; set; }

    /// <summary>
    /// Reads false when no alarm ring exists; setting it then has no effect.
    /// </summary>
    public bool AlarmVisible
    {
      get
      {
        return (m_AlarmRing != null) && (m_AlarmRing.Visibility == Visibility.Visible);
      }
      set
      {
        if(m_AlarmRing != null)
        {
          m_AlarmRing.Visibility = value == true ? Visibility.Visible : Visibility.Hidden;
        }
      }
    }

    /// <summary>
    /// Also updates the alarm ring's label at once, but its drawn size only changes on the next
    /// UpdateAttitudeScale.
    /// </summary>
    public double AlarmThreshold
    {
      get
      {
        return m_dAlarmThreshold;
      }
      set
      {
        m_dAlarmThreshold = value;
        if(m_AlarmRing != null)
        {
          m_AlarmRing.ThresholdDiameterUnits = value;
        }
      }
    }

    /// <summary>
    /// Read only by UpdateDepth, so changing it restyles nothing until the next depth update.
    /// </summary>
    public bool FadeWithDepth { get; set; }

    public bool AllowUserInteraction
    {
      get { return m_bAllowUserInteraction; }
      set { m_bAllowUserInteraction = value; }
    }

    /// <summary>
    /// Switching on recomputes the range from the current objects and redraws at once; switching
    /// off keeps whatever range is current.
    /// </summary>
    public bool AutoScale
    {
      get { return m_bAutoScale; }
      set 
      { 
        m_bAutoScale = value;
        if(m_bAutoScale)
        {
          CalculateAutoScaleParameters();
          int nAttitudeDiameterPixels = GetAttitudeDiameter();
          UpdateAttitudeScale(nAttitudeDiameterPixels);
          UpdateAttitudeContent(nAttitudeDiameterPixels);
        }
      }
    }

    /// <summary>
    /// Setting the range redraws the cross hairs, the rings and the content so every shape uses the
    /// new scale.
    /// </summary>
    public double RangeDiameterUnits
    {
      get { return m_dRangeDiameterUnits; }
      set 
      {
        m_dRangeDiameterUnits = value; 
        int nAttitudeDiameterPixels = GetAttitudeDiameter();
        UpdateAttitudeCrossHairs(nAttitudeDiameterPixels);
        UpdateAttitudeScale(nAttitudeDiameterPixels);
        UpdateAttitudeContent(nAttitudeDiameterPixels);
      }
    }

    private bool m_bBowUp = false;
    /// <summary>
    /// Changing the mode reruns the full resize layout, which reapplies the rotations of
    /// UpdateCourseToSteer and UpdateBopHeading under the new mode and also starts the delayed
    /// second pass.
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
    /// The setter forces alpha to 255, so the alpha of the System.Drawing colour is dropped; the
    /// getter converts the current brush back.
    /// </summary>
    public DWGColor CourseToSteerArrowBrush
    {
      get { return GetDrawingColorFromSolidColorBrush(m_CourseToSteerArrowBrush); }
      set 
      {
        SolidColorBrush br = GetSolidBrushFromDrawingColor(value, 255);
        m_CourseToSteerArrowBrush = br;
        this.m_CourseToSteerArrow.Fill = br;
      }
    }

    /// <summary>
    /// Only stored here; it reaches the ring labels and major ticks on the next UpdateColors and
    /// reaches new rings when they are created.
    /// </summary>
    public DWGColor ScaleTextColor
    {
      get { return GetDrawingColorFromSolidColorBrush(m_ScaleTextBrush); }
      set
      {
        SolidColorBrush br = GetSolidBrushFromDrawingColor(value, 255);
        m_ScaleTextBrush = br;
      }
    }

    /// <summary>
    /// Corner text blocks are exposed directly so callers can set their Text and styling; the
    /// constructor clears all eight.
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

    /// <summary>
    /// Width and Height set to NaN return each block to automatic size, so it is measured again for
    /// the new text; positions are only recomputed on the next UpdateCompass.
    /// </summary>
    public void SetCompassNumeric()
    {
      for (int n = 0; n < m_CompassTextBlock.Count; n++)
      {
        TextBlock tb = m_CompassTextBlock[n];
        tb.Text = m_NumericalDirections[n];
        tb.Width = Double.NaN;
        tb.Height = Double.NaN;
      }
    }

    public void SetCompassNSEW()
    {
      for (int n = 0; n < m_CompassTextBlock.Count; n++)
      {
        TextBlock tb = m_CompassTextBlock[n];
        tb.Text = m_NSEWDirections[n];
        tb.Width = Double.NaN;
        tb.Height = Double.NaN;
      }
    }

    double m_dCourseToSteer = 0, m_dBopHeading = 0;
    /// <summary>
    /// Wraps the angle into 0..360 by whole turns, e.g. -30 becomes 330 and 725 becomes 5, while
    /// exactly 360 stays 360.
    /// </summary>
    public void UpdateCourseToSteer(double dHeading)
    {
      while (dHeading > 360)
        dHeading -= 360;

      while (dHeading < 0)
        dHeading += 360;

      m_dCourseToSteer = dHeading;

      // In bow-up mode the arrow stays at the top and the compass ring turns instead, but that
      // ring rotation is set only by UpdateBopHeading, so callers must follow a course change with
      // UpdateBopHeading.
      if (m_bBowUp == true)
        RotateElementAboutItsCentre(m_CourseToSteerArrowCanvas, 0);
      else
        RotateElementAboutItsCentre(m_CourseToSteerArrowCanvas, m_dCourseToSteer);
    }

    /// <summary>
    /// Stores the heading, wrapped as in UpdateCourseToSteer, then sets every rotation from both
    /// the heading and the last course.
    /// </summary>
    public void UpdateBopHeading(double dHeading)
    {
      while (dHeading > 360)
        dHeading -= 360;

      while (dHeading < 0)
        dHeading += 360;

      m_dBopHeading = dHeading;

      // Uses the numeric array length as the label count; this equals the count of
      // m_CompassTextBlock because Initialize makes one block per direction.
      int nDirections = m_NumericalDirections.Length;

      // Bow-up example with heading 30 and course 10: content turns 20°, the compass ring turns
      // -10° so the course sits at the top, and each compass label turns +10°, cancelling the
      // ring's turn.
      if (m_bBowUp == true)
      {
        RotateElementAboutItsCentre(m_AttitudeContentCanvas, m_dBopHeading - m_dCourseToSteer);
        RotateElementAboutItsCentre(m_CompassRingCanvas, -m_dCourseToSteer);

        foreach (BullseyeObject bo in m_BullseyeObjects)
          RotateElementAboutItsCentre(bo.TextBlock, m_dCourseToSteer - m_dBopHeading);

        RotateElementAboutItsCentre(m_BopHeadingTextBlock, m_dCourseToSteer - m_dBopHeading);
        RotateElementAboutItsCentre(m_P_TextBlock, m_dCourseToSteer - m_dBopHeading);
        RotateElementAboutItsCentre(m_Q_TextBlock, m_dCourseToSteer - m_dBopHeading);

        for (int n = 0; n < nDirections; n++)
        {
          TextBlock tb = m_CompassTextBlock[n];
          RotateElementAboutItsCentre(tb, m_dCourseToSteer);
        }
      }
      else
      {
        // North-up: the content turns by the full heading and the text inside it turns by minus
        // the heading, which cancels the content's turn so labels stay level.
        RotateElementAboutItsCentre(m_AttitudeContentCanvas, m_dBopHeading);
        RotateElementAboutItsCentre(m_CompassRingCanvas, 0);

        foreach (BullseyeObject bo in m_BullseyeObjects)
          RotateElementAboutItsCentre(bo.TextBlock, -m_dBopHeading);

        RotateElementAboutItsCentre(m_BopHeadingTextBlock, -m_dBopHeading);
        RotateElementAboutItsCentre(m_P_TextBlock, -m_dBopHeading);
        RotateElementAboutItsCentre(m_Q_TextBlock, -m_dBopHeading);

        for (int n = 0; n < nDirections; n++)
        {
          TextBlock tb = m_CompassTextBlock[n];
          RotateElementAboutItsCentre(tb, 0);
        }
      }
    }

    /// <summary>
    /// Unknown UIDs are ignored; the visibility rules are those of BullseyeObject.Visibility.
    /// </summary>
    public void SetVisibility(SDUID.ReferenceFrameUID uid, System.Windows.Visibility visibility)
    {
      BullseyeObject bo = m_BullseyeObjects.Find(o => o.UID == uid);
      if (bo == null)
        return;

      bo.Visibility = visibility;
    }

    /// <summary>
    /// Unknown UIDs are ignored; the new position replaces the old one, which moves into the trail.
    /// </summary>
    public void UpdateCoordinate(SDUID.ReferenceFrameUID uid, double xCoord, double yCoord)
    {
      BullseyeObject bo = m_BullseyeObjects.Find(o => o.UID == uid);
      if (bo == null)
        return;

      bool bNewSnail = false;

      // A null Parent means the shapes have never been added to a canvas, so this is the object's
      // first coordinate and there is no old position to keep.
      if (bo.MainPoint.Parent != null) // if this is not a new object
      {
        PointD oldPt = bo.MainPoint.Tag as PointD;

        // Move back the datapoints in the snail trail collection
        if (bo.SnailTrail.Count < bo.SnailTrailLength)
        {
          bNewSnail = true;

          Ellipse datapoint = new Ellipse();
          datapoint.Height = bo.SnailTrailDiameter;
          datapoint.Width = bo.SnailTrailDiameter;

          m_AttitudeContentCanvas.Children.Add(datapoint);
          Panel.SetZIndex(datapoint, 5);

          datapoint.Tag = oldPt;

          bo.SnailTrail.Insert(0, datapoint);
        }
        else
        {
          // Once full, the ellipses stay put and their positions shift one step deeper: tags
          // [A,B,C] with old position P become [P,A,B] and C is lost.
          for (int n = 0; n < bo.SnailTrail.Count; n++) //move back the datapoints
          {
            Ellipse snailPoint = bo.SnailTrail[n];
            PointD temp = snailPoint.Tag as PointD;
            snailPoint.Tag = oldPt;
            oldPt = temp;
          }
        }

        // Fading is only recalculated when an ellipse is added, since after that each ellipse
        // keeps its slot and its fill while the positions move through it.
        if (bNewSnail)
          bo.RecalculateSnailTrailColorFade();
      }
      else // if this is a new point
      {
        // First coordinate: the point, label and both line halves join the content canvas; this
        // sets Parent, so later calls take the trail branch.
        m_AttitudeContentCanvas.Children.Add(bo.MainPoint);
        m_AttitudeContentCanvas.Children.Add(bo.TextBlock);
        m_AttitudeContentCanvas.Children.Add(bo.Line);
        m_AttitudeContentCanvas.Children.Add(bo.ArrowLine);

        // Z-order 4 puts point and lines under the trail dots at 5 and the labels at 6.
        Panel.SetZIndex(bo.Line, 4);
        Panel.SetZIndex(bo.ArrowLine, 4);
        Panel.SetZIndex(bo.MainPoint, 4);
        Panel.SetZIndex(bo.TextBlock, 6);
      }


      // This Tag is the only stored position; drawing, range search and the next trail shift all
      // read it.
      PointD newPt = new PointD(xCoord, yCoord);
      bo.MainPoint.Tag = newPt;


      // Autoscale must run before both redraws so that rings and content use the same new range.
      if (m_bAutoScale == true)
        CalculateAutoScaleParameters();

      int nAttitudeDiameterPixels;
      nAttitudeDiameterPixels = GetAttitudeDiameter();

      UpdateAttitudeScale(nAttitudeDiameterPixels);
      UpdateAttitudeContent(nAttitudeDiameterPixels);
    }

    /// <summary>
    /// Stores the depth, reorders all objects by depth and redraws content; does nothing when the
    /// UID is not present.
    /// </summary>
    public void UpdateDepth(SDUID.ReferenceFrameUID uid, double dDepth)
    {
      if (m_BullseyeObjects.Count == 0)
        return;

      BullseyeObject bo = m_BullseyeObjects.Find(o => o.UID == uid);
      if (bo == null)
        return;

      bo.Depth = dDepth;

      //Sort the collection of bullseye objects
      m_BullseyeObjects.Sort(m_DepthComparer);

      if (FadeWithDepth == true)
      {
        // Every object gets the RGB of the index-0 object's fill, with only alpha differing, and
        // MainPoint.Fill is replaced with a new brush while the two line halves keep the brush
        // they already had.
        SolidColorBrush closestBrush = m_BullseyeObjects[0].MainPoint.Fill as SolidColorBrush;

        for (int n = 0; n < m_BullseyeObjects.Count; n++)
        {
          BullseyeObject boTemp = m_BullseyeObjects[n];

          double dRelativeDepth = m_BullseyeObjects.Count - 1 - n;

          int nMinOpacity = 80;
          // Alpha falls linearly from 255 at index 0 to 80 at the last index, e.g. with three
          // objects: 255, 167 (87 from 175 × 1/2, plus 80) and 80.
          int newOpacity = m_BullseyeObjects.Count == 1 ? 255 : (int)((255 - nMinOpacity) * dRelativeDepth / (m_BullseyeObjects.Count - 1)) + nMinOpacity;

          WPFColor newColour = closestBrush.Color;
          newColour.A = (byte)newOpacity;
          boTemp.MainPoint.Fill = new SolidColorBrush(newColour);
        }
      }

      int nAttitudeDiameterPixels = GetAttitudeDiameter();
      UpdateAttitudeContent(nAttitudeDiameterPixels);
    }

    public void UpdateName(SDUID.ReferenceFrameUID uid, string name)
    {
      BullseyeObject bo = m_BullseyeObjects.Find(o => o.UID == uid);
      if (bo == null)
        return;

      bo.Name = name;
    }

    /// <summary>
    /// Objects are appended first so the lookups inside UpdateDepth and UpdateCoordinate find them;
    /// each one then costs a sort and a redraw.
    /// </summary>
    public void AddBullseyeObjects(List<BullseyeObject> boList)
    {
      m_BullseyeObjects.AddRange(boList);

      foreach (BullseyeObject bo in boList)
      {
        this.UpdateDepth(bo.UID, bo.Depth);
        // The Tag must hold a PointD, which the BullseyeObject constructor sets; feeding it back
        // into UpdateCoordinate attaches the shapes without making a trail point, because Parent
        // is still null.
        PointD pt = bo.MainPoint.Tag as PointD;
        this.UpdateCoordinate(bo.UID, pt.X, pt.Y);
      }
    }

    /// <summary>
    /// Takes the four main shapes off the content canvas and forgets the object; an unknown UID is
    /// ignored.
    /// </summary>
    public void RemoveBullseyeObject(SDUID.ReferenceFrameUID uid)
    {
      BullseyeObject bo = m_BullseyeObjects.Find(o => o.UID == uid);
      if (bo == null)
        return;

      m_AttitudeContentCanvas.Children.Remove(bo.MainPoint);
      m_AttitudeContentCanvas.Children.Remove(bo.TextBlock);
      m_AttitudeContentCanvas.Children.Remove(bo.Line);
      m_AttitudeContentCanvas.Children.Remove(bo.ArrowLine);
      foreach (Ellipse snailPoint in bo.SnailTrail)
        m_AttitudeContentCanvas.Children.Remove(snailPoint);


      m_BullseyeObjects.Remove(bo);
    }

    /// <summary>
    /// Same removal as RemoveBullseyeObject for every object, then the list is emptied.
    /// </summary>
    public void RemoveAllBullseyeObjects()
    {
      foreach (BullseyeObject bo in m_BullseyeObjects)
      {
        m_AttitudeContentCanvas.Children.Remove(bo.MainPoint);
        m_AttitudeContentCanvas.Children.Remove(bo.TextBlock);
        m_AttitudeContentCanvas.Children.Remove(bo.Line);
        m_AttitudeContentCanvas.Children.Remove(bo.ArrowLine);
        foreach (Ellipse snailPoint in bo.SnailTrail)
          m_AttitudeContentCanvas.Children.Remove(snailPoint);
      }

      m_BullseyeObjects.Clear();

    }

    /// <summary>
    /// Sorts in place by depth and returns the control's own list, so changes made by callers
    /// change what the control draws.
    /// </summary>
    public List<BullseyeObject> GetBullseyeObjects()
    {
      m_BullseyeObjects.Sort(m_DepthComparer);
      return m_BullseyeObjects;
    }

    /// <summary>
    /// Each object's setters repaint only the colour pair that matches its current Selected state;
    /// the other pair is just stored.
    /// </summary>
    public void SetContentColors(DWGColor textColor, DWGColor objectColor, DWGColor selectedTextColor, DWGColor selectedObjectColor)
    {
      foreach (BullseyeObject bo in m_BullseyeObjects)
      {
        bo.TextColor = textColor;
        bo.ObjectColor = objectColor;
        bo.SelectedTextColor = selectedTextColor;
        bo.SelectedObjectColor = selectedObjectColor;
      }
    }

    /// <summary>
    /// Copies the control's brushes onto every drawn part; it must be called again after Background
    /// or Foreground change, and Foreground must be a SolidColorBrush because its Color is read.
    /// </summary>
    public void UpdateColors()
    {
      m_BackgroundGrid.Background = this.Background;

      m_AttitudeContentCanvas.Background = System.Windows.Media.Brushes.Transparent;
      m_AttitudeScalesCanvas.Background = System.Windows.Media.Brushes.Transparent;
      m_CourseToSteerArrowCanvas.Background = System.Windows.Media.Brushes.Transparent;

      // The compass canvas alone gets an opaque background; the elliptical clip set on resize
      // keeps it inside the outer circle, so the corner texts beneath stay visible.
      m_CompassRingCanvas.Background = this.Background;

      m_BoundingAttitudeCircle.Stroke = this.Foreground;
      m_BoundingCompassCircle.Stroke = this.Foreground;

      m_CourseToSteerArrow.Fill = m_CourseToSteerArrowBrush;
      SolidColorBrush sc = this.Foreground as SolidColorBrush;
      WPFColor col = sc.Color;
      m_BopHeadingArrow.Fill = this.Foreground;

      m_BopHeadingTextBlock.Foreground = this.Foreground;
      m_BopHeadingTextBlock.Background = System.Windows.Media.Brushes.Transparent;

      m_P_TextBlock.Foreground = this.Foreground;
      m_P_TextBlock.Background = System.Windows.Media.Brushes.Transparent;

      m_Q_TextBlock.Foreground = this.Foreground;
      m_Q_TextBlock.Background = System.Windows.Media.Brushes.Transparent;

      foreach (TextBlock tb in m_CompassTextBlock)
      {
        tb.Foreground = this.Foreground;
        tb.Background = System.Windows.Media.Brushes.Transparent;
      }

      int nMarkers = m_NSEWDirections.Length * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;

      // Every ninth tick, one per direction label, takes the scale text brush; the rest take the
      // foreground.
      for (int n = 0; n < nMarkers; n++)
      {
        Line l = m_CompassMarkers[n];

        if (n % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0)
          l.Stroke = m_ScaleTextBrush;
        else
          l.Stroke = this.Foreground;
      }

      foreach (ScaleRing sr in m_ScaleRings)
      {
        sr.Ellipse.Stroke = this.Foreground;
        sr.Text.Foreground = m_ScaleTextBrush;
      }
      if(m_AlarmRing != null)
      {
        // The alarm ring's red from the constructor is replaced with orange on every call made
        // once the ring exists.
        m_AlarmRing.Ellipse.Stroke = Brushes.Orange;
        m_AlarmRing.Text.Foreground = Brushes.Orange;
      }
    }

    //===================================================================================================
    //Control Initialization
    //===================================================================================================
    private void Initialize()
    {
      // The eight corner blocks take Foreground once, at construction; UpdateColors does not
      // revisit them.
      this.m_TopLeft.Foreground = this.Foreground;
      this.m_TopRight.Foreground = this.Foreground;
      this.m_BottomLeft.Foreground = this.Foreground;
      this.m_BottomRight.Foreground = this.Foreground;

      this.m_TopLeftDescription.Foreground = this.Foreground;
      this.m_TopRightDescription.Foreground = this.Foreground;
      this.m_BottomLeftDescription.Foreground = this.Foreground;
      this.m_BottomRightDescription.Foreground = this.Foreground;

      this.m_BopHeadingTextBlock.FontFamily = new System.Windows.Media.FontFamily("Arial");
      this.m_BopHeadingTextBlock.FontSize = 16;
      this.m_BopHeadingTextBlock.Text = "BOP";
      this.m_BopHeadingTextBlock.Foreground = this.Foreground;
      this.m_BopHeadingTextBlock.Background = System.Windows.Media.Brushes.Transparent;

      this.m_P_TextBlock.FontFamily = new System.Windows.Media.FontFamily("Arial");
      this.m_P_TextBlock.FontSize = 12;
      this.m_P_TextBlock.Text = "+P";
      this.m_P_TextBlock.Foreground = this.Foreground;
      this.m_P_TextBlock.Background = System.Windows.Media.Brushes.Transparent;

      this.m_Q_TextBlock.FontFamily = new System.Windows.Media.FontFamily("Arial");
      this.m_Q_TextBlock.FontSize = 12;
      this.m_Q_TextBlock.Text = "+Q";
      this.m_Q_TextBlock.Foreground = this.Foreground;
      this.m_Q_TextBlock.Background = System.Windows.Media.Brushes.Transparent;

      this.m_HorizBullsEyeLine.StrokeThickness = 1;
      this.m_VertBullsEyeLine.StrokeThickness = 1;
      this.m_BoundingAttitudeCircle.StrokeThickness = 1;
      this.m_BoundingCompassCircle.StrokeThickness = 1;

      this.m_HorizBullsEyeLine.Stroke = this.Foreground;
      this.m_VertBullsEyeLine.Stroke = this.Foreground;

      this.m_BoundingCompassCircle.Visibility = System.Windows.Visibility.Visible;

      this.m_CourseToSteerArrow.StrokeThickness = 1;
      this.m_BopHeadingArrow.StrokeThickness = 1;
      // Each triangle needs exactly three points in place so later code can assign Points[0] to
      // Points[2] by index.
      PointCollection pCollection = new PointCollection();
      PointCollection pCollection1 = new PointCollection();
      for (int n = 0; n < 3; n++)
      {
        pCollection.Add(new WPFPoint(0, 0));
        pCollection1.Add(new WPFPoint(0, 0));
      }
      this.m_CourseToSteerArrow.Points = pCollection;
      this.m_BopHeadingArrow.Points = pCollection1;

      this.m_CourseToSteerArrowCanvas.Children.Add(this.m_CourseToSteerArrow);

      // Heading arrow, labels, cross hairs and circle border join the content canvas, so they
      // rotate with the content and are clipped to the attitude circle.
      m_AttitudeContentCanvas.Children.Add(this.m_BopHeadingArrow);
      m_AttitudeContentCanvas.Children.Add(this.m_BopHeadingTextBlock);
      m_AttitudeContentCanvas.Children.Add(this.m_P_TextBlock);
      m_AttitudeContentCanvas.Children.Add(this.m_Q_TextBlock);

      m_AttitudeContentCanvas.Children.Add(this.m_HorizBullsEyeLine);
      m_AttitudeContentCanvas.Children.Add(this.m_VertBullsEyeLine);
      m_AttitudeContentCanvas.Children.Add(this.m_BoundingAttitudeCircle);

      m_CompassRingCanvas.Children.Add(this.m_BoundingCompassCircle);

      // One label per direction; they start with the numeric texts.
      int nDirections = m_NSEWDirections.Length;
      for (int n = 0; n < nDirections; n++)
      {
        TextBlock tb = new TextBlock();
        tb.FontFamily = new System.Windows.Media.FontFamily("Arial");
        tb.FontSize = 12;
        tb.Text = m_NumericalDirections[n];
        tb.Width = Double.NaN;
        tb.Height = Double.NaN;

        this.m_CompassTextBlock.Add(tb);
        this.m_CompassRingCanvas.Children.Add(tb);
      }

      // Same 72-tick count as in UpdateCompass; the ticks must exist before UpdateCompass and
      // UpdateColors index them.
      int nMarkers = nDirections * m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers;
      for (int n = 0; n < nMarkers; n++)
      {
        Line l = new Line();

        // Ticks where n is a multiple of 9, at 0°, 45°, 90° and so on, are drawn three pixels
        // thick.
        if (n % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0)
          l.StrokeThickness = 3;
        else
          l.StrokeThickness = 1;

        m_CompassMarkers.Add(l);
        m_CompassRingCanvas.Children.Add(l);
      }

      Panel.SetZIndex(m_BopHeadingTextBlock, 6);
      Panel.SetZIndex(this.m_P_TextBlock, 6);
      Panel.SetZIndex(this.m_Q_TextBlock, 6);

      Panel.SetZIndex(m_TopLeft, 10);
      Panel.SetZIndex(m_TopRight, 10);
      Panel.SetZIndex(m_BottomLeft, 10);
      Panel.SetZIndex(m_BottomRight, 10);


      Panel.SetZIndex(m_TopLeftDescription, 10);
      Panel.SetZIndex(m_TopRightDescription, 10);
      Panel.SetZIndex(m_BottomLeftDescription, 10);
      Panel.SetZIndex(m_BottomRightDescription, 10);

      // Higher Z draws on top: scales 20 over content 19 over the course arrow 18 over the compass
      // 17 over the corner text grid 10.
      Panel.SetZIndex(m_TextGrid, 10);
      Panel.SetZIndex(m_CompassRingCanvas, 17);
      Panel.SetZIndex(m_CourseToSteerArrowCanvas, 18);
      Panel.SetZIndex(m_AttitudeContentCanvas, 19);
      Panel.SetZIndex(m_AttitudeScalesCanvas, 20);

      // The colours are applied now so that shapes built above are visible before the first
      // explicit UpdateColors call.
      UpdateColors();
    }

    /// <summary>
    /// Starts a fresh autoscale from the current objects, e.g. one object at distance 10 gives a
    /// range of 13.5; the new range reaches the screen on the next redraw, such as UpdateCoordinate
    /// or a resize.
    /// </summary>
    public void ResetView()
    {
      m_dRangeDiameterUnits = 0.001;

      m_RangeFilter.Clear();
      CalculateAutoScaleParameters();
    }

    /// <summary>
    /// Each click on the course arrow canvas swaps the compass labels between numeric and
    /// compass-point text.
    /// </summary>
    void m_CourseToSteerArrowCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      m_bShowNumericCompass = !m_bShowNumericCompass;
      if (m_bShowNumericCompass == true)
        this.SetCompassNumeric();
      else
        this.SetCompassNSEW();
    }

    void m_CourseToSteerArrowCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      // A right click has the same effect as a left click.
      m_CourseToSteerArrowCanvas_MouseLeftButtonDown(null, null);
    }

    void UserControl_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
    {
    }
    
    /// <summary>
    /// Each wheel notch scales the range by 1.08 when Delta is positive and by 0.92 when it is
    /// negative, e.g. 10 becomes 10.8 or 9.2, with a floor of 0.1; a larger range shows more area.
    /// </summary>
    private void UserControl_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
    {
      if (AllowUserInteraction == true)
      {
        int nAttitudeDiameterPixels = GetAttitudeDiameter();
        int nInnerCompassDiameter = GetInnerCompassDiameter();

        double scaleChange = 1 + 0.08 * Math.Sign(e.Delta);
        m_dRangeDiameterUnits *= scaleChange;

        // With AutoScale on, the next UpdateCoordinate may override the zoom level chosen here.
        if (m_dRangeDiameterUnits < 0.1)
          m_dRangeDiameterUnits = 0.1;


        UpdateAttitudeScale(nAttitudeDiameterPixels);
        UpdateAttitudeContent(nAttitudeDiameterPixels);
      }
    }

    /// <summary>
    /// Public so BowUp and the timer can rerun the whole layout; the arguments are unused, so null
    /// is accepted.
    /// </summary>
    public void UserControl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
    {
      int nOuterCompassDiameter = GetOuterCompassDiameter();
      int nAttitudeDiameterPixels = GetAttitudeDiameter();
      int nInnerCompassDiameter = GetInnerCompassDiameter();


      // Cross hairs, rings, content and compass are all laid out from the same diameters before
      // clipping and rotation are applied.
      UpdateAttitudeCrossHairs(nAttitudeDiameterPixels);
      UpdateAttitudeScale(nAttitudeDiameterPixels);
      UpdateAttitudeContent(nAttitudeDiameterPixels);
      UpdateCompass(nInnerCompassDiameter, nAttitudeDiameterPixels);

      System.Windows.Rect compassRect = GetCentredRect(nOuterCompassDiameter, m_CompassRingCanvas);
      m_BoundingCompassCircle.Width = nOuterCompassDiameter;
      m_BoundingCompassCircle.Height = nOuterCompassDiameter;
      Canvas.SetLeft(m_BoundingCompassCircle, compassRect.Left);
      Canvas.SetTop(m_BoundingCompassCircle, compassRect.Top);

      // Scales and content are clipped to the attitude circle, so rings and objects beyond the
      // range are cut off at its rim.
      m_AttitudeScalesCanvas.Clip = new System.Windows.Media.EllipseGeometry(GetCentredRect(nAttitudeDiameterPixels, m_AttitudeScalesCanvas));
      m_AttitudeContentCanvas.Clip = new System.Windows.Media.EllipseGeometry(GetCentredRect(nAttitudeDiameterPixels, m_AttitudeContentCanvas));

      m_CompassRingCanvas.Clip = new System.Windows.Media.EllipseGeometry(GetCentredRect(nOuterCompassDiameter, m_CompassRingCanvas));
      m_CourseToSteerArrowCanvas.Clip = new System.Windows.Media.EllipseGeometry(GetCentredRect(nOuterCompassDiameter, m_CourseToSteerArrowCanvas));

      // Rotations are reapplied because each one is computed about the element's current
      // ActualWidth and ActualHeight, which a resize changes.
      UpdateCourseToSteer(m_dCourseToSteer);
      UpdateBopHeading(m_dBopHeading);

      // On the timer pass the flag is set, so it is cleared and no new timer is started; an
      // outside resize sets it and schedules the repeat.
      if (m_bInternalResizeTrigger == true)
      {
        m_bInternalResizeTrigger = false;
        return;
      }

      m_bInternalResizeTrigger = true;
      m_InternalResizeTimer.Start();
    }

    void m_InternalResizeTimer_Tick(object sender, EventArgs e)
    {
      try
      {
        // The timer is stopped before the pass so that it fires only once; any exception is only
        // written to debug output.
        m_InternalResizeTimer.Stop();
        UserControl_SizeChanged(null, null);
      }
      catch (Exception exc)
      {
        Debug.WriteLine(exc.Message);
      }
    }

    //===================================================================================================
    //Graphical updates and miscellaneous methods
    //===================================================================================================
    private void CalculateAutoScaleParameters()
    {
      // GetMaxRange gives -1 when there is no position, and then the range is left unchanged.
      double dMaximumRange = GetMaxRange();
      if (dMaximumRange < 0)
        return;

      m_RangeFilter.Add(dMaximumRange);

      if (m_RangeFilter.Count > 1)
        m_RangeFilter.RemoveAt(0);

      double dFiteredPreviousRange = 0;
      if (m_RangeFilter.Count > 0)
        dFiteredPreviousRange = m_RangeFilter.Average();

      // The 1.35 margin keeps the farthest point inside the rim, and the range grows at once when
      // needed but shrinks by 0.90 per call only below 80% of the current range, e.g. with max 10
      // and range 20 the target 13.5 is below 16, so the range becomes 18, then 16.2, then holds
      // because 13.5 is not below 12.96.
      if (dFiteredPreviousRange > 0)
      {
        dFiteredPreviousRange *= 1.35;

        if (dFiteredPreviousRange > m_dRangeDiameterUnits) //snap to new maximum if exceeded
          m_dRangeDiameterUnits = dFiteredPreviousRange;
        else if (dFiteredPreviousRange < (0.8 * m_dRangeDiameterUnits))
          m_dRangeDiameterUnits *= m_dCompassDisplayRatio;
      }
    }

    /// <summary>
    /// The smaller canvas side, truncated to whole pixels, is the outer compass diameter, so the
    /// display always fits a square.
    /// </summary>
    private int GetOuterCompassDiameter()
    {
      int nDiameter = (int)(m_CompassRingCanvas.ActualWidth > m_CompassRingCanvas.ActualHeight ? m_CompassRingCanvas.ActualHeight : m_CompassRingCanvas.ActualWidth);
      return nDiameter;
    }

    private int GetAttitudeDiameter()
    {
      int outerDiameter = GetOuterCompassDiameter();
      int iResult = (int)Math.Round(((double)outerDiameter) * m_dAttitudeDisplayRatio);

      return iResult;
    }

    private int GetInnerCompassDiameter()
    {
      int outerDiameter = GetOuterCompassDiameter();
      int iResult = (int)Math.Round(((double)outerDiameter) * m_dCompassDisplayRatio);

      return iResult;
    }

    /// <summary>
    /// The centre is rounded to whole pixels so shapes and clips line up on integer positions.
    /// </summary>
    private WPFPoint GetCentrePoint(Canvas cv)
    {
      WPFPoint ptCentre;

      int xCentre = (int)Math.Round(cv.ActualWidth / 2);
      int yCentre = (int)Math.Round(cv.ActualHeight / 2);

      ptCentre = new WPFPoint(xCentre, yCentre);

      return ptCentre;
    }

    /// <summary>
    /// Returns a square of the given size centred in the canvas and cut to its bounds, e.g. canvas
    /// 300×200 with size 200 gives x 50, y 0, 200×200; odd sizes lose a pixel in nDiameter / 2.
    /// </summary>
    private System.Windows.Rect GetCentredRect(int nDiameter, Canvas cv)
    {
      System.Windows.Rect canvasArea = new System.Windows.Rect(new WPFPoint(0, 0), new System.Windows.Size(cv.ActualWidth, cv.ActualHeight));
      WPFPoint ptCentre = GetCentrePoint(cv);
      System.Windows.Rect centredRect = new System.Windows.Rect();

      centredRect.X = ptCentre.X - (nDiameter / 2);
      centredRect.Y = ptCentre.Y - (nDiameter / 2);
      centredRect.Width = nDiameter;
      centredRect.Height = nDiameter;

      if (centredRect.X < canvasArea.X)
        centredRect.X = canvasArea.X;

      if (centredRect.Y < canvasArea.Y)
        centredRect.Y = canvasArea.Y;


      if (centredRect.Right > canvasArea.Right)
        centredRect.Width = canvasArea.Right - centredRect.X;

      if (centredRect.Bottom > canvasArea.Bottom)
        centredRect.Height = canvasArea.Bottom - centredRect.Y;

      return centredRect;
    }

    /// <summary>
    /// Shifts the element's centre to the origin, rotates, then shifts it back, which turns it
    /// about its own centre; each call replaces the whole transform, so angles are absolute and not
    /// cumulative, and an element that has not been laid out yet has zero size and turns about its
    /// corner.
    /// </summary>
    private void RotateElementAboutItsCentre(System.Windows.FrameworkElement element, double angle)
    {
      TransformGroup transformGroup = new TransformGroup();
      transformGroup.Children.Add(new TranslateTransform(-element.ActualWidth / 2, -element.ActualHeight / 2));
      transformGroup.Children.Add(new RotateTransform(angle));
      transformGroup.Children.Add(new TranslateTransform(element.ActualWidth / 2, element.ActualHeight / 2));
      element.RenderTransform = transformGroup;
    }

    /// <summary>
    /// Lays out everything whose position depends only on the attitude diameter, not on the range.
    /// </summary>
    private void UpdateAttitudeCrossHairs(int nAttitudeDiameter)
    {
      System.Windows.Rect innerRect = GetCentredRect(nAttitudeDiameter, m_AttitudeContentCanvas);
      WPFPoint ptCentre = GetCentrePoint(m_AttitudeContentCanvas);

      m_HorizBullsEyeLine.X1 = innerRect.Left;
      m_HorizBullsEyeLine.Y1 = ptCentre.Y;
      m_HorizBullsEyeLine.X2 = innerRect.Right;
      m_HorizBullsEyeLine.Y2 = ptCentre.Y;

      m_VertBullsEyeLine.X1 = ptCentre.X;
      m_VertBullsEyeLine.Y1 = innerRect.Top;
      m_VertBullsEyeLine.X2 = ptCentre.X;
      m_VertBullsEyeLine.Y2 = innerRect.Bottom;

      // Heading triangle with diameter 360: tip 18 pixels below the circle's top, base 36 below
      // it, half-width about 10.3.
      m_BopHeadingArrow.Points[0] = new WPFPoint(ptCentre.X, innerRect.Y + (nAttitudeDiameter / 20.0));
      m_BopHeadingArrow.Points[1] = new WPFPoint(ptCentre.X + (nAttitudeDiameter / 35.0), innerRect.Y + (nAttitudeDiameter / 10.0));
      m_BopHeadingArrow.Points[2] = new WPFPoint(ptCentre.X - (nAttitudeDiameter / 35.0), innerRect.Y + (nAttitudeDiameter / 10.0));

      // The label is centred on its measured width and sits 15 pixels above the triangle tip, so
      // it is placed correctly only once ActualWidth is known.
      WPFPoint PtTextBopHeading = new WPFPoint(ptCentre.X - (m_BopHeadingTextBlock.ActualWidth / 2), innerRect.Y + (nAttitudeDiameter / 20.0) - 15);
      Canvas.SetLeft(m_BopHeadingTextBlock, PtTextBopHeading.X);
      Canvas.SetTop(m_BopHeadingTextBlock, PtTextBopHeading.Y);

      WPFPoint PtPTextBopHeading = new WPFPoint(ptCentre.X, innerRect.Top + (nAttitudeDiameter / 10.0));
      Canvas.SetLeft(m_P_TextBlock, PtPTextBopHeading.X);
      Canvas.SetTop(m_P_TextBlock, PtPTextBopHeading.Y);

      // The Q label sits a tenth of the diameter in from the right edge, lifted by the P label's
      // height to sit above the horizontal line.
      WPFPoint PtQTextBopHeading = new WPFPoint(innerRect.Right - (nAttitudeDiameter / 10.0), ptCentre.Y - m_P_TextBlock.ActualHeight);
      Canvas.SetLeft(m_Q_TextBlock, PtQTextBopHeading.X);
      Canvas.SetTop(m_Q_TextBlock, PtQTextBopHeading.Y);

      m_BoundingAttitudeCircle.Width = nAttitudeDiameter;
      m_BoundingAttitudeCircle.Height = nAttitudeDiameter;
      Canvas.SetLeft(m_BoundingAttitudeCircle, innerRect.Left);
      Canvas.SetTop(m_BoundingAttitudeCircle, innerRect.Top);
    }

    /// <summary>
    /// Draws up to six scale rings, starting at the largest nice value that does not exceed the
    /// range and stepping down through the rule values, then removes rings that are no longer
    /// drawn.
    /// </summary>
    private void UpdateAttitudeScale(int nAttitudeDiameterPixels)
    {
      int nBestRuleIndex;
      double dBestPowerOf10Multiplier;

      // E.g. range 13.5 gives rule index 0 with multiplier 10, so the rings tried are 10, 8, 5, 4,
      // 3 and 2.
      ScaleRing.CalculateParametersForLargestVisibleScaleRing(m_dRangeDiameterUnits, out nBestRuleIndex, out dBestPowerOf10Multiplier);
      int nRuleIndex = nBestRuleIndex;
      double dPowerOf10Multiplier = dBestPowerOf10Multiplier;
      
      // Mark-and-sweep: every ring is first marked unused, and only rings confirmed in the loop
      // survive the sweep below.
      foreach (ScaleRing sr in m_ScaleRings)
        sr.Used = false;

      if(m_AlarmRing != null)
      {
        m_AlarmRing.UpdateScaleRing(nAttitudeDiameterPixels, m_dRangeDiameterUnits);
      }
      for (int n = 0; n < m_MaxVisibleScaleRings; n++)
      {
        // Existing rings are reused when their value matches, so steady redraws move shapes rather
        // than rebuild them.
        ScaleRing sr = m_ScaleRings.Find(s => s.RuleIndex == nRuleIndex && s.PowerOf10Multiplier == dPowerOf10Multiplier);
        if (sr == null)
        {
          sr = new ScaleRing(
            m_AttitudeScalesCanvas,
            nRuleIndex,
            dPowerOf10Multiplier,
            Foreground,
            m_ScaleTextBrush,
            m_sUnits
            );
          m_ScaleRings.Add(sr);
        }

        sr.UpdateScaleRing(nAttitudeDiameterPixels, m_dRangeDiameterUnits);

        // With diameter 360 and range 13.5, ring 10 is 266.7 pixels and ring 2 is 53.3 pixels, so
        // both stay; rings under 40 pixels are dropped.
        if (sr.GetEllipseDiameterPixels() < 40)
          sr.Used = false;
        else
          sr.Used = true;



        // Stepping below index 0 wraps to the last rule, 8, in the next lower decade, so after 1 ×
        // 10 comes 8 × 1.
        nRuleIndex--;

        if (nRuleIndex < 0)
        {
          nRuleIndex = ScaleRing.ScaleRules.Length - 1;
          dPowerOf10Multiplier /= 10;
        }
      }

      // Unused rings are detached before being removed from the list, so their shapes leave the
      // canvas as well.
      foreach (ScaleRing sr in m_ScaleRings)
      {
        if (sr.Used == false)
          sr.DetachShapes();
      }

      m_ScaleRings.RemoveAll(s => s.Used == false);
    }
 
    /// <summary>
    /// Lays out the ticks, direction labels and course triangle from the inner compass and attitude
    /// diameters.
    /// </summary>
    private void UpdateCompass(int nInnerCompassDiameter, int nAttitudeDiameter)
    {
      System.Windows.Rect innerRect = GetCentredRect(nInnerCompassDiameter, m_CompassRingCanvas);
      System.Windows.Rect attitudeRect = GetCentredRect(nAttitudeDiameter, m_CompassRingCanvas);
      WPFPoint ptCentre = GetCentrePoint(m_CompassRingCanvas);

      int nDirections = m_NumericalDirections.Length;
      double dDirectionTextAngularWidthDegrees = 360.0 / nDirections; //also the gap
      // Integer division, then a floor of 10, e.g. 450 pixels give size 25 and 150 give 10.
      double dTextFontSize = nInnerCompassDiameter/18;

      if(dTextFontSize < 10)
          dTextFontSize = 10;

      int nMarkers = m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers * nDirections;
      double dMarkerAngularWidthDegrees = 360.0 / nMarkers;

      // Course triangle: tip a twentieth of the attitude diameter above the attitude circle, base
      // on its top edge, half-width a thirty-fifth of it.
      m_CourseToSteerArrow.Points[0] = new WPFPoint(ptCentre.X, attitudeRect.Y - (nAttitudeDiameter / 20.0));
      m_CourseToSteerArrow.Points[1] = new WPFPoint(ptCentre.X + (nAttitudeDiameter / 35.0), attitudeRect.Y);
      m_CourseToSteerArrow.Points[2] = new WPFPoint(ptCentre.X - (nAttitudeDiameter / 35.0), attitudeRect.Y);

      for (int n = 0; n < nMarkers; n++)
      {
        double d = 0.90;
        double ptr = 0.96;

        // Ticks start at 0.90 of the inner radius; ticks every 15° that are not major reach 0.96,
        // the rest reach 0.91, e.g. radius 225 gives lines from 202.5 to 216 or to 204.75.
        if (n % (m_nMinorPerMajorMarkers * m_nMicroPerMinorMarkers) == 0)
          ptr = 0.91;
        else if (n % m_nMinorPerMajorMarkers == 0)
          ptr = 0.96;
        else
          ptr = 0.91;

        double dMarkerAngleDegrees = dMarkerAngularWidthDegrees * n;

        Line l = m_CompassMarkers[n];
        // Adding 180° puts angle 0 at the top and makes angles grow anticlockwise on screen,
        // matching the label order.
        l.X1 = ptCentre.X + nInnerCompassDiameter * ptr * Math.Sin(((dMarkerAngleDegrees + 180) * 2 * Math.PI) / 360) / 2;
        l.Y1 = ptCentre.Y + nInnerCompassDiameter * ptr * Math.Cos(((dMarkerAngleDegrees + 180) * 2 * Math.PI) / 360) / 2;
        l.X2 = ptCentre.X + nInnerCompassDiameter * d * Math.Sin(((dMarkerAngleDegrees + 180) * 2 * Math.PI) / 360) / 2;
        l.Y2 = ptCentre.Y + nInnerCompassDiameter * d * Math.Cos(((dMarkerAngleDegrees + 180) * 2 * Math.PI) / 360) / 2;
      }

      // Direction labels are centred on the inner compass circle itself, using sizes from the last
      // layout.
      for (int n = 0; n < nDirections; n++)
      {
        double dDirectionAngleDegrees = dDirectionTextAngularWidthDegrees * n;

        double xText = ptCentre.X + nInnerCompassDiameter * Math.Sin(((dDirectionAngleDegrees + 180) * 2 * Math.PI) / 360) / 2;
        double yText = ptCentre.Y + nInnerCompassDiameter * Math.Cos(((dDirectionAngleDegrees + 180) * 2 * Math.PI) / 360) / 2;

        TextBlock tb = m_CompassTextBlock[n];
        tb.FontSize = dTextFontSize;

        xText = xText - tb.ActualWidth / 2.0;//we need to compute the values after the font size change
        yText = yText - tb.ActualHeight / 2;

        Canvas.SetLeft(tb, xText);
        Canvas.SetTop(tb, yText);
      }

    }
    
    /// <summary>
    /// Maps each attached object and its trail from data units to pixels; objects whose shapes have
    /// not been attached are skipped.
    /// </summary>
    private void UpdateAttitudeContent(int nAttitudeDiameterPixels)
    {
      foreach(BullseyeObject bo in m_BullseyeObjects)
      {
        if (bo.MainPoint.Parent != null) // if this is not a new object
        {
          WPFPoint ptCentre = GetCentrePoint(m_AttitudeContentCanvas);

          PointD pt = bo.MainPoint.Tag as PointD;

          // Scale is diameter / (2 × range): with diameter 360, range 13.5 and point (5, -3) the
          // point lands 66.7 pixels right of centre and 40 above it, since screen Y grows
          // downward.
          double xDrawPosition = ptCentre.X + (pt.X * nAttitudeDiameterPixels) / (m_dRangeDiameterUnits * 2);
          double yDrawPosition = ptCentre.Y + (pt.Y * nAttitudeDiameterPixels) / (m_dRangeDiameterUnits * 2);
          
          Canvas.SetLeft(bo.MainPoint, xDrawPosition - bo.PointDiameter / 2);
          Canvas.SetTop(bo.MainPoint, yDrawPosition - bo.PointDiameter / 2);

          // Arrow Line
          double xStart = xDrawPosition;
          double yStart = yDrawPosition;
          double xEnd = ptCentre.X;
          double yEnd = ptCentre.Y;
          double xMid = (xStart + xEnd) / 2.0;
          double yMid = (yStart + yEnd) / 2.0;

          // The arrow half runs from the object to the midpoint, with its head at the midpoint
          // because ArrowEnds is End; the plain half continues to the centre.
          bo.ArrowLine.X1 = xStart;
          bo.ArrowLine.Y1 = yStart;
          bo.ArrowLine.X2 = xMid;
          bo.ArrowLine.Y2 = yMid;

          bo.Line.X1 = xMid;
          bo.Line.Y1 = yMid;
          bo.Line.X2 = xEnd;
          bo.Line.Y2 = yEnd;

          // Text Block
          Canvas.SetLeft(bo.TextBlock, xDrawPosition - bo.PointDiameter / 2);
          Canvas.SetTop(bo.TextBlock, yDrawPosition - bo.PointDiameter / 2 - 12);

          // Snail data points
          foreach (Ellipse snailPoint in bo.SnailTrail)
          {
            // Trail dots use the same mapping as the main point, so they scale together on zoom.
            PointD snailPointOriginal = snailPoint.Tag as PointD;
            double xSnail = ptCentre.X + (snailPointOriginal.X * nAttitudeDiameterPixels) / (m_dRangeDiameterUnits * 2);
            double ySnail = ptCentre.Y + (snailPointOriginal.Y * nAttitudeDiameterPixels) / (m_dRangeDiameterUnits * 2);

            Canvas.SetLeft(snailPoint, xSnail - bo.SnailTrailDiameter / 2);
            Canvas.SetTop(snailPoint, ySnail - bo.SnailTrailDiameter / 2);
          }
        }
      }
    }
    
    /// <summary>
    /// Returns the largest distance from the centre over all positions and trail positions, or -1
    /// when there are none, so autoscale keeps whole trails in view.
    /// </summary>
    private double GetMaxRange()
    {
      double dMaxRange = -1;
      double dRange = -1;

      foreach (BullseyeObject bo in m_BullseyeObjects)
      {
        // Objects without a stored position are skipped; any other Tag is read as a PointD.
        if (bo.MainPoint.Tag == null)
          continue;

        PointD pt = bo.MainPoint.Tag as PointD;
        dRange = Math.Sqrt((pt.X * pt.X) + (pt.Y * pt.Y));
        if (dRange > dMaxRange)
          dMaxRange = dRange;

        foreach (Ellipse ell in bo.SnailTrail)
        {
          PointD snPt = ell.Tag as PointD;
          dRange = Math.Sqrt((snPt.X * snPt.X) + (snPt.Y * snPt.Y));
          if (dRange > dMaxRange)
            dMaxRange = dRange;
        }

      }

      return dMaxRange;
    }

    /// <summary>
    /// Rebuilds the colour with the given alpha in place of the System.Drawing alpha.
    /// </summary>
    private SolidColorBrush GetSolidBrushFromDrawingColor(DWGColor dwgColor, byte transparency)
    {
      SolidColorBrush result = new SolidColorBrush(System.Windows.Media.Color.FromArgb(transparency, dwgColor.R, dwgColor.G, dwgColor.B));
      return result;
    }

    private DWGColor GetDrawingColorFromSolidColorBrush(SolidColorBrush br)
    {
      DWGColor dwgColour = DWGColor.FromArgb(br.Color.A, br.Color.R, br.Color.G, br.Color.B);
      return dwgColour;
    }

    /// <summary>
    /// This class represents the object that the bullsey is drawing
    /// </summary>
    public class BullseyeObject
    {
      #region Public properties
      /// <summary>
      /// The name lives only in the label's Text; there is no separate field.
      /// </summary>
      public string Name
      {
        get { return this.m_TextBlock.Text; }
        set { this.m_TextBlock.Text = value; }
      }

      public double Depth
      {
        get { return m_Depth; }
        set { m_Depth = value; }
      }
      /// <summary>
      /// Starts at -1 until a depth is given, which sorts it before any depth of zero or more.
      /// </summary>
      private double m_Depth = -1;

      public SDUID.ReferenceFrameUID UID
      {
        get { return m_UID; }
        set { m_UID = value; }
      }
      private SDUID.ReferenceFrameUID m_UID;

      /// <summary>
      /// Repaints the label only while the object is not selected; Selected itself repaints
      /// nothing, so colours follow a change of Selected only when a colour property is set again.
      /// </summary>
      public DWGColor TextColor
      {
        get { return m_TextColor; }
        set
        {
          m_TextColor = value;
          if (this.Selected == false)
            this.TextBlock.Foreground = this.GetSolidBrushFromDrawingColor(this.m_TextColor, 255);
        }
      }

      public DWGColor SelectedTextColor
      {
        get { return m_SelectedTextColor; }
        set
        {
          m_SelectedTextColor = value;
          if (this.Selected == true)
            this.TextBlock.Foreground = this.GetSolidBrushFromDrawingColor(this.m_SelectedTextColor, 255);
        }
      }

      /// <summary>
      /// The point fill brush is shared with both line halves at the time of assignment, so they
      /// match in colour.
      /// </summary>
      public DWGColor ObjectColor
      {
        get { return m_ObjectColor; }
        set
        {
          m_ObjectColor = value;
          if (this.Selected == false)
          {
            this.MainPoint.Fill = this.GetSolidBrushFromDrawingColor(this.m_ObjectColor, 255);
            this.ArrowLine.Stroke = this.MainPoint.Fill;
            this.Line.Stroke = this.MainPoint.Fill;
          }
        }
      }

      public DWGColor SelectedObjectColor
      {
        get { return m_SelectedObjectColor; }
        set
        {
          m_SelectedObjectColor = value;
          if (this.Selected == true)
          {
            this.MainPoint.Fill = this.GetSolidBrushFromDrawingColor(this.m_SelectedObjectColor, 255);
            this.ArrowLine.Stroke = this.MainPoint.Fill;
            this.Line.Stroke = this.MainPoint.Fill;
          }
        }
      }

      /// <summary>
      /// The half of the object-to-centre line that carries the arrowhead, drawn from the object to
      /// the midpoint.
      /// </summary>
      public ArrowLine ArrowLine
      {
        get { return m_ArrowLine; }
        set { m_ArrowLine = value; }
      }
      private ArrowLine m_ArrowLine = new ArrowLine();

      /// <summary>
      /// The plain half of the same line, drawn from the midpoint to the centre.
      /// </summary>
      public ArrowLine Line
      {
        get { return m_Line; }
        set { m_Line = value; }
      }
      private ArrowLine m_Line = new ArrowLine();

      public TextBlock TextBlock
      {
        get { return m_TextBlock; }
        set { m_TextBlock = value; }
      }
      private TextBlock m_TextBlock = new TextBlock();

      public Ellipse MainPoint
      {
        get { return m_MainPoint; }
        set { m_MainPoint = value; }
      }
      /// <summary>
      /// Its Tag holds the current PointD, and its Parent shows whether the shapes have been
      /// attached yet.
      /// </summary>
      private Ellipse m_MainPoint = new Ellipse();

      /// <summary>
      /// Index 0 is the most recent earlier position; each ellipse's Tag holds a PointD.
      /// </summary>
      public List<Ellipse> SnailTrail
      {
        get { return m_SnailTrail; }
        set { m_SnailTrail = value; }
      }
      private List<Ellipse> m_SnailTrail = new List<Ellipse>();

      public bool NoData
      {
        get { return m_bNoData; }
        set { m_bNoData = value; }
      }
      private bool m_bNoData = true;

      /// <summary>
      /// Upper limit on trail ellipses, checked each time UpdateCoordinate adds one.
      /// </summary>
      public int SnailTrailLength
      {
        get { return m_nSnailTrailLength; }
        set { m_nSnailTrailLength = value; }
      }
      private int m_nSnailTrailLength = 100;

      public int PointDiameter
      {
        get { return m_nPointDiameter; }
        set { m_nPointDiameter = value; }
      }
      private int m_nPointDiameter = 6;

      public int SnailTrailDiameter
      {
        get { return m_nSnailTrailDiameter; }
        set { m_nSnailTrailDiameter = value; }
      }
      /// <summary>
      /// Diameter in pixels of each trail dot, used both for its size and for centring it on its
      /// position.
      /// </summary>
      private int m_nSnailTrailDiameter = 2;

      private DWGColor m_TextColor = DWGColor.Black;
      private DWGColor m_SelectedTextColor = DWGColor.Black;
      private DWGColor m_ObjectColor = DWGColor.Black;
      private DWGColor m_SelectedObjectColor = DWGColor.Black;

      /// <summary>
      /// Applies to the point, label and plain line half; the arrow half and the trail dots are
      /// left as they were.
      /// </summary>
      public System.Windows.Visibility Visibility
      {
        get { return MainPoint.Visibility; }
        set 
        { 
          MainPoint.Visibility = value;
          TextBlock.Visibility = value;
          Line.Visibility = value;
        
          if(value == Visibility.Hidden)
          {
            int nSnailLength = this.SnailTrailLength;
            this.SnailTrailLength = 0;
            this.SnailTrailLength = nSnailLength;
          }
        
        
        }
      }

      public bool Selected
      {
        get { return m_bSelected; }
        set { m_bSelected = value; }
      }
      private bool m_bSelected = false;
      #endregion

      #region Public methods
      /// <summary>
      /// Colours go into the fields directly, bypassing the setters, and only the pair chosen by
      /// bSelected is painted; the shapes join a canvas on the control's first UpdateCoordinate for
      /// this UID.
      /// </summary>
      public BullseyeObject(SDUID.ReferenceFrameUID uid, string name, bool bSelected,
        DWGColor textColor, DWGColor objectColor, 
        DWGColor selectedTextColor, DWGColor selectedObjectColor, 
        double depth, double x, double y,
        int pointDiameter, int snailTrailDiameter, int snailTrailLength, bool bShowLine)
      {
        this.UID = uid;
        this.TextBlock.Text = name;
        this.m_bSelected = bSelected;
        this.m_TextColor = textColor;
        this.m_SelectedTextColor = selectedTextColor;
        this.m_ObjectColor = objectColor;
        this.m_SelectedObjectColor = selectedObjectColor;

        this.TextBlock.Background = System.Windows.Media.Brushes.Transparent;
        this.TextBlock.FontFamily = new System.Windows.Media.FontFamily("Arial");
        this.TextBlock.FontSize = 12;

        this.MainPoint.Height = pointDiameter;
        this.MainPoint.Width = pointDiameter;
        // The starting position, which AddBullseyeObjects reads back to place the object.
        this.MainPoint.Tag = new PointD(x, y);

        this.ArrowLine.ArrowEnds = ArrowEnds.End;
        this.ArrowLine.IsArrowClosed = true;
        this.ArrowLine.StrokeThickness = 3;
        this.ArrowLine.Visibility = bShowLine == true ? Visibility.Visible : Visibility.Hidden;

        this.Line.ArrowEnds = ArrowEnds.None;
        this.Line.IsArrowClosed = true;
        this.Line.StrokeThickness = 3;
        this.Line.Visibility = bShowLine == true ? Visibility.Visible : Visibility.Hidden;

        
        if (bSelected == true)
        {
          this.TextBlock.Foreground = this.GetSolidBrushFromDrawingColor(this.m_SelectedTextColor, 255);
          this.MainPoint.Fill = this.GetSolidBrushFromDrawingColor(this.m_SelectedObjectColor, 255);
        }
        else
        {
          this.TextBlock.Foreground = this.GetSolidBrushFromDrawingColor(this.m_TextColor, 255);
          this.MainPoint.Fill = this.GetSolidBrushFromDrawingColor(this.m_ObjectColor, 255);
        }

        // Both line halves reuse the chosen fill brush, so they start in the object's colour.
        this.ArrowLine.Stroke = this.MainPoint.Fill;
        this.Line.Stroke = this.MainPoint.Fill;

        this.Depth = depth;
        this.PointDiameter = pointDiameter;
        this.SnailTrailDiameter = snailTrailDiameter;
        this.SnailTrailLength = snailTrailLength;
      }

      /// <summary>
      /// Method used to create a colour fade along the snail trail showing how old it it.
      /// Should be called after a new snail trail point is added, and only that eime.
      /// </summary>
      public void RecalculateSnailTrailColorFade()
      {
        // Alpha falls linearly from 255 at index 0 to 0 at the last dot, e.g. five dots give 255,
        // 191, 127, 63 and 0; the RGB comes from MainPoint.Fill at call time, which must be a
        // SolidColorBrush.
        for (int i = 0; i < this.SnailTrail.Count; i++)
        {
          Ellipse snailPoint = this.SnailTrail[i];

          double dRelativeDepth = this.SnailTrail.Count - 1 - i;

          int newOpacity = this.SnailTrail.Count == 1 ? 255 : (int)(255.0 * dRelativeDepth/(this.SnailTrail.Count-1));
          WPFColor newColour = (this.MainPoint.Fill as SolidColorBrush).Color;
          newColour.A = (byte)newOpacity;
          snailPoint.Fill = new SolidColorBrush(newColour);
        }
      }
      #endregion

      #region Private methods
      private SolidColorBrush GetSolidBrushFromDrawingColor(DWGColor dwgColor, byte transparency)
      {
        SolidColorBrush result = new SolidColorBrush(System.Windows.Media.Color.FromArgb(transparency, dwgColor.R, dwgColor.G, dwgColor.B));
        return result;
      }
      private DWGColor GetDrawingColorFromSolidColorBrush(SolidColorBrush br)
      {
        DWGColor dwgColour = DWGColor.FromArgb(br.Color.A, br.Color.R, br.Color.G, br.Color.B);
        return dwgColour;
      }
      #endregion

      #region Equals and hashcode
      /// <summary>
      /// Built from the UID text, name, depth text and position, so the hash changes whenever these
      /// are updated; avoid using the object as a dictionary key while it is live.
      /// </summary>
      public override int GetHashCode()
      {
        int nTagHashCode = this.MainPoint.Tag == null ? 0 : (this.MainPoint.Tag as PointD).GetHashCode();

        return this.UID.ToString().GetHashCode() ^
          this.TextBlock.Text.GetHashCode() ^
          this.Depth.ToString().GetHashCode() ^
          nTagHashCode;
      }
      public override bool Equals(object obj)
      {
        if (obj == this) 
          return true;
        
        if (obj == null) 
          return false;

        BullseyeObject bo = obj as BullseyeObject;

        if (bo == null) 
          return false;

        // Label foregrounds are compared as references, so two separate brushes with the same
        // colour count as different.
        if (this.UID == bo.UID && 
          this.Depth == bo.Depth && 
          this.TextBlock.Text == bo.TextBlock.Text &&
          this.TextBlock.Foreground == bo.TextBlock.Foreground) //removed the comparison of ellipse points since it is always crospondent to an UID
        {
          PointD ell1 = null;
          PointD ell2 = null;
          if (this.MainPoint.Tag != null)
            ell1 = this.MainPoint.Tag as PointD;
       
          if (bo.MainPoint.Tag != null)
            ell2 = bo.MainPoint.Tag as PointD;

          // Positions count as equal when both are missing or PointD.Equals matches them exactly.
          if (ell1 != null)
          {
            if (ell1.Equals(ell2))
              return true;
            else 
              return false;   
          }
          else
          {
            if (ell2 == null) 
              return true;
            else 
              return false; 
          }        
        }
        else
          return false;
      }
      #endregion
    }
    
    /// <summary>
    /// Ascending order by Depth; a null object or a NaN depth compares equal to anything.
    /// </summary>
    private class DepthComparer : IComparer<BullseyeObject>
    {
      public int Compare(BullseyeObject dx, BullseyeObject dy)
      {
        if (dx == null || dy == null)
          return 0;

        double xDepth = dx.Depth;
        double yDepth = dy.Depth;

        if (double.IsNaN(xDepth) || double.IsNaN(yDepth))
          return 0;

        if (xDepth < yDepth)
          return -1;
        else if (xDepth > yDepth)
          return 1;
        else
          return 0;
      }
    }

    /// <summary>
    /// One scale circle with its label, at value ScaleRules[RuleIndex] × PowerOf10Multiplier in
    /// data units.
    /// </summary>
    private class ScaleRing
    {
      /// <summary>
      /// Nice values within each decade; the rings step through them from largest to smallest, e.g.
      /// 10, 8, 5, 4, 3, 2.
      /// </summary>
      private static int[] m_ScaleRules = { 1, 2, 3, 4, 5, 8 };
      private int m_RuleIndex;
      private double m_dPowerOf10Multiplier = 1;
      private Ellipse m_Ellipse;
      private TextBlock m_Text;
      private Canvas m_Canvas;
      private string m_sUnits = "°";
      public string Units
      {
        get { return m_sUnits; }
        set 
        {
          m_sUnits = value;
          if (m_Text != null)
          {
            UpdateTextWithNewUnit();
          }
        }
      }

      /// <summary>
      /// Mark used by UpdateAttitudeScale to decide which rings to detach and discard.
      /// </summary>
      public bool Used { get; set; }

      #region Constructor & Destructor
      /// <summary>
      /// The ring and label are added to the canvas at once; the label text is fixed at creation
      /// because the value never changes afterwards.
      /// </summary>
      public ScaleRing(Canvas canvas, int nRuleIndex, double dPowerOf10Multiplier, Brush ringBrush, Brush textBrush, string sUnit)
      {
        m_Canvas = canvas;
        m_RuleIndex = nRuleIndex;
        m_dPowerOf10Multiplier = dPowerOf10Multiplier;

        m_Ellipse = new Ellipse();
        m_Ellipse.StrokeThickness = 1;
        m_Ellipse.Stroke = ringBrush;

        m_Text = new TextBlock();
        m_Text.FontFamily = new System.Windows.Media.FontFamily("Arial");
        m_Text.FontSize = 12;
        m_Text.Foreground = textBrush;
        m_Text.TextAlignment = TextAlignment.Center;
        
        m_sUnits = sUnit;
        UpdateTextWithNewUnit();

        m_Canvas.Children.Add(m_Ellipse);
        m_Canvas.Children.Add(m_Text);

        this.Used = true;
      }

      /// <summary>
      /// Removes both shapes and nulls them, so later updates skip them; a detached ring cannot be
      /// drawn again.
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

      #endregion

      #region Public properties
      public int RuleIndex
      {
        get { return m_RuleIndex; }
        set { m_RuleIndex = value; }
      }

      public double PowerOf10Multiplier
      {
        get { return m_dPowerOf10Multiplier; }
        set { m_dPowerOf10Multiplier = value; }
      }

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

      /// <summary>
      /// Shared by all rings; changing it changes every ring's value and the valid range of
      /// RuleIndex.
      /// </summary>
      public static int[] ScaleRules
      {
        get { return m_ScaleRules; }
        set { m_ScaleRules = value; }
      }
      #endregion

      #region Public methods
      /// <summary>
      /// Pixel diameter = attitude diameter × value / range, e.g. 360 × 10 / 13.5 = 266.7; the ring
      /// is centred and the label's left edge sits at the centre column on the ring's top.
      /// </summary>
      public void UpdateScaleRing(int nAttitudeDiameterPixels, double m_dRangeDiameterUnits)
      {
        double dDiameterUnits = GetDiameterUnits();
        double dDiameterPixels = nAttitudeDiameterPixels * dDiameterUnits / m_dRangeDiameterUnits;

        if (m_Ellipse != null)
        {
          m_Ellipse.Width = dDiameterPixels;
          m_Ellipse.Height = dDiameterPixels;

          Canvas.SetLeft(m_Ellipse, m_Canvas.ActualWidth / 2.0 - dDiameterPixels / 2.0);
          Canvas.SetTop(m_Ellipse, m_Canvas.ActualHeight / 2.0 - dDiameterPixels / 2.0);
        }

        if (m_Text != null)
        {
          // NaN returns the label to automatic size so it fits its text.
          m_Text.Width = Double.NaN;
          m_Text.Height = Double.NaN;

          double fontSize = dDiameterPixels / 15;
          fontSize = 12;

          m_Text.FontSize = fontSize;

          Canvas.SetLeft(m_Text, m_Canvas.ActualWidth / 2.0);
          Canvas.SetTop(m_Text, m_Canvas.ActualHeight / 2.0 - dDiameterPixels / 2.0);
        }
      }

      /// <summary>
      /// Returns 0 once the ring has been detached, so a detached ring always falls under the
      /// 40-pixel cut.
      /// </summary>
      public double GetEllipseDiameterPixels()
      {
        if (m_Ellipse != null)
          return m_Ellipse.Width;
        else
          return 0;
      }

      public double GetDiameterUnits()
      {
        double result = m_ScaleRules[m_RuleIndex] * m_dPowerOf10Multiplier;
        return result;
      }

      /// <summary>
      /// For each rule value, scans powers of ten from 0.001 upward until the product exceeds the
      /// range, keeps the smallest such product, then steps one rule down so the result is the
      /// largest nice value not above the range, e.g. 13.5 gives 20 and then 10.
      /// </summary>
      public static void CalculateParametersForLargestVisibleScaleRing(double rangeDiameterUnits, out int nBestRuleIndex, out double dBestPowerOf10Multiplier)
      {
        double bestContenderDiameter = Double.MaxValue;
        nBestRuleIndex = 0;
        dBestPowerOf10Multiplier = 0.001;

        // Work out what rule index will be produce the smallest ring that could go outside the control's boundary compass
        for (int n = 0; n < ScaleRing.m_ScaleRules.Length; n++)
        {
          double candidateDiameter = 0;
          double power10Multiplier = Double.MinValue;
          power10Multiplier = (0.001);

          while (power10Multiplier < 1e20)
          {
            candidateDiameter = (ScaleRing.m_ScaleRules[n] * power10Multiplier);
            bool bIsOk = !(double.IsInfinity(candidateDiameter) || double.IsNaN(candidateDiameter));

            if (candidateDiameter > rangeDiameterUnits && bIsOk)
              break;

            power10Multiplier *= 10;
          }
          if (candidateDiameter < bestContenderDiameter)
          {
            bestContenderDiameter = candidateDiameter;
            nBestRuleIndex = n;
            dBestPowerOf10Multiplier = power10Multiplier;
          }
        }
        // Stepping below the first rule wraps to 8 in the decade below, e.g. a range of 0.0005
        // first gives 0.001 and then 0.0008.
        nBestRuleIndex--;
        if (nBestRuleIndex < 0)
        {
          nBestRuleIndex = ScaleRing.m_ScaleRules.Length - 1;
          dBestPowerOf10Multiplier = dBestPowerOf10Multiplier / 10;
        }
      }
      #endregion

      #region Private methods

      /// <summary>
      /// Decimal places follow the magnitude: 10 shows as 10°, 0.5 as 0.5°, 0.08 as 0.08° and
      /// 0.0008 as 0.0008°.
      /// </summary>
      private void UpdateTextWithNewUnit()
      {
        double dDiameterUnits = GetDiameterUnits();

        if (dDiameterUnits >= 1)
          m_Text.Text = String.Format("{0:F0}{1}", dDiameterUnits, m_sUnits);
        else if (dDiameterUnits >= 0.1)
          m_Text.Text = String.Format("{0:F1}{1}", dDiameterUnits, m_sUnits);
        else if (dDiameterUnits >= 0.01)
          m_Text.Text = String.Format("{0:F2}{1}", dDiameterUnits, m_sUnits);
        else if (dDiameterUnits >= 0.001)
          m_Text.Text = String.Format("{0:F3}{1}", dDiameterUnits, m_sUnits);
        else
          m_Text.Text = String.Format("{0:F4}{1}", dDiameterUnits, m_sUnits);
      }

      private WPFPoint GetCentrePoint()
      {
        WPFPoint ptCentre;

        int xCentre = (int)Math.Round(m_Canvas.ActualWidth / 2);
        int yCentre = (int)Math.Round(m_Canvas.ActualHeight / 2);

        ptCentre = new WPFPoint(xCentre, yCentre);

        return ptCentre;
      }

      /// <summary>
      /// Same centring and clamping rule as the control's GetCentredRect, applied to this ring's
      /// own canvas.
      /// </summary>
      private System.Windows.Rect GetCentredRect(int nDiameter)
      {
        System.Windows.Rect canvasArea = new System.Windows.Rect(new WPFPoint(0, 0), new System.Windows.Size(m_Canvas.ActualWidth, m_Canvas.ActualHeight));
        WPFPoint ptCentre = GetCentrePoint();
        System.Windows.Rect centredRect = new System.Windows.Rect();

        centredRect.X = ptCentre.X - (nDiameter / 2);
        centredRect.Y = ptCentre.Y - (nDiameter / 2);
        centredRect.Width = nDiameter;
        centredRect.Height = nDiameter;

        if (centredRect.X < canvasArea.X)
          centredRect.X = canvasArea.X;

        if (centredRect.Y < canvasArea.Y)
          centredRect.Y = canvasArea.Y;

        if (centredRect.Right > canvasArea.Right)
          centredRect.Width = canvasArea.Right - centredRect.X;

        if (centredRect.Bottom > canvasArea.Bottom)
          centredRect.Height = canvasArea.Bottom - centredRect.Y;

        return centredRect;
      }
      #endregion
    }

    /// <summary>
    /// Single ring at a fixed data value, sized with the same formula as the scale rings but kept
    /// through every redraw.
    /// </summary>
    private class ThresholdRing
    {
      private double m_dThresholdDiameterUnits = 45;
      private string m_sUnits = "°";
      /// <summary>
      /// The label always shows two decimals, e.g. 45 with ° gives 45.00°.
      /// </summary>
      public string Units
      {
        get { return m_sUnits; }
        set 
        {
          m_sUnits = value;
          if (m_Text != null)
          {
            m_Text.Text = String.Format("{0:F2}{1}", m_dThresholdDiameterUnits, m_sUnits);
          }
        }
      }

      public Visibility Visibility
      {
        get
        {
          // Reports Hidden once the shapes have been detached.
          return m_Ellipse != null ? m_Ellipse.Visibility : Visibility.Hidden;
        }
        set
        {
          m_Ellipse.Visibility = value;
          m_Text.Visibility = value;
        }
      }

      public double ThresholdDiameterUnits
      {
        get { return m_dThresholdDiameterUnits; }
        set
        {
          m_dThresholdDiameterUnits = value;
          m_Text.Text = String.Format("{0:F2}{1}", ThresholdDiameterUnits, m_sUnits);
        }
      }

      public bool Used { get; set; }

      #region Constructor & Destructor
      /// <summary>
      /// The threshold is rounded to two decimals here, while the setter later stores values
      /// unrounded.
      /// </summary>
      public ThresholdRing(Canvas canvas, double dThreshold, Brush ringBrush, Brush textBrush, string sUnit)
      {
        m_Canvas = canvas;
        m_dThresholdDiameterUnits = Math.Round(dThreshold, 2); ;

        m_Ellipse = new Ellipse();
        m_Ellipse.Stroke = ringBrush;
        m_Ellipse.StrokeThickness = 1;

        m_Text = new TextBlock();
        m_Text.FontFamily = new System.Windows.Media.FontFamily("Arial");
        m_Text.FontSize = 12;
        m_Text.Foreground = textBrush;
        m_Text.TextAlignment = TextAlignment.Center;
        m_Text.Text = String.Format("{0:F2}{1}", ThresholdDiameterUnits, sUnit);

        m_Canvas.Children.Add(m_Ellipse);
        m_Canvas.Children.Add(m_Text);

        // Z-order 5 draws the alarm ring above scale rings created at the default Z-order.
        Panel.SetZIndex(m_Ellipse, 5);

        this.Visibility = Visibility.Visible;

        this.Used = true;
      }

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

      #endregion

      #region Public properties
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

      #endregion

      #region Public methods
      /// <summary>
      /// E.g. attitude diameter 360, threshold 45 and range 60 give 270 pixels; a ring larger than
      /// the circle is cut off by the scales canvas clip.
      /// </summary>
      public void UpdateScaleRing(int nAttitudeDiameterPixels, double m_dRangeDiameterUnits)
      {
        double dDiameterPixels = nAttitudeDiameterPixels * this.ThresholdDiameterUnits / m_dRangeDiameterUnits;

        if (m_Ellipse != null)
        {
          m_Ellipse.Width = dDiameterPixels;
          m_Ellipse.Height = dDiameterPixels;

          Canvas.SetLeft(m_Ellipse, m_Canvas.ActualWidth / 2.0 - dDiameterPixels / 2.0);
          Canvas.SetTop(m_Ellipse, m_Canvas.ActualHeight / 2.0 - dDiameterPixels / 2.0);
        }

        if (m_Text != null)
        {
          m_Text.Width = Double.NaN;
          m_Text.Height = Double.NaN;

          double fontSize = dDiameterPixels / 15;
          fontSize = 12;

          m_Text.FontSize = fontSize;

          // The label sits left of centre by one and a half of its measured widths, just above the
          // ring's top.
          Canvas.SetLeft(m_Text, m_Canvas.ActualWidth / 2.0 - 3 * m_Text.ActualWidth / 2.0);
          Canvas.SetTop(m_Text, m_Canvas.ActualHeight / 2.0 - dDiameterPixels / 2.0 - m_Text.ActualHeight + 2);
        }
      }

      public double GetEllipseDiameterPixels()
      {
        if (m_Ellipse != null)
          return m_Ellipse.Width;
        else
          return 0;
      }

      private Ellipse m_Ellipse;
      private Canvas m_Canvas;
      private TextBlock m_Text;
      #endregion

      #region Private methods
      private WPFPoint GetCentrePoint()
      {
        WPFPoint ptCentre;

        int xCentre = (int)Math.Round(m_Canvas.ActualWidth / 2);
        int yCentre = (int)Math.Round(m_Canvas.ActualHeight / 2);

        ptCentre = new WPFPoint(xCentre, yCentre);

        return ptCentre;
      }

      private System.Windows.Rect GetCentredRect(int nDiameter)
      {
        System.Windows.Rect canvasArea = new System.Windows.Rect(new WPFPoint(0, 0), new System.Windows.Size(m_Canvas.ActualWidth, m_Canvas.ActualHeight));
        WPFPoint ptCentre = GetCentrePoint();
        System.Windows.Rect centredRect = new System.Windows.Rect();

        centredRect.X = ptCentre.X - (nDiameter / 2);
        centredRect.Y = ptCentre.Y - (nDiameter / 2);
        centredRect.Width = nDiameter;
        centredRect.Height = nDiameter;

        if (centredRect.X < canvasArea.X)
          centredRect.X = canvasArea.X;

        if (centredRect.Y < canvasArea.Y)
          centredRect.Y = canvasArea.Y;

        if (centredRect.Right > canvasArea.Right)
          centredRect.Width = canvasArea.Right - centredRect.X;

        if (centredRect.Bottom > canvasArea.Bottom)
          centredRect.Height = canvasArea.Bottom - centredRect.Y;

        return centredRect;
      }
      #endregion
    }

    /// <summary>
    /// Reference-type point so it can be stored in a Tag and handed from one trail ellipse to the
    /// next without copying.
    /// </summary>
    private class PointD
    {
      public double X { get; set; }
      public double Y { get; set; }

      public PointD()
      {
        X = X = 0;
      }
      public PointD(double x, double y)
      {
        X = x;
        Y = y;
      }

      /// <summary>
      /// Hashes the text forms of both coordinates, matching the exact comparison in Equals.
      /// </summary>
      public override int GetHashCode()
      {
        return this.X.ToString().GetHashCode() ^ this.Y.ToString().GetHashCode();
      }

      /// <summary>
      /// Coordinates are compared exactly, so values that differ by rounding count as different
      /// points.
      /// </summary>
      public override bool Equals(object obj)
      {
        if (obj == null)
          return false;

        PointD pt = obj as PointD;

        if (pt == null)
          return false;

        if (pt.X == this.X && pt.Y == this.Y)
          return true;
        else
          return false;
      }
    }
  }
}
