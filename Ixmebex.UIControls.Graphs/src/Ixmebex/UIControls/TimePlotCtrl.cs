/*
 * Wraps an Iocomp Plot and its standard toolbar into a live time-trend control. Its one X axis
 * holds OLE Automation dates and scrolls with incoming data. Callers add value axes with AddYAxis,
 * which splits the plot height so every Y axis gets an equal band. They then bind traces with
 * AddChannelTraceXY and feed points through AddXY. Whenever the X axis bounds change,
 * xAxis_BoundsChanged takes the nearest m_IntervalInfo entry to set the label format and tick
 * counts that fit the axis width. Toolbar clicks and restored button states toggle grid lines,
 * markers and tracking, and m_bExplicitlyPaused keeps a user pause in force while new points
 * arrive.
 */
using Iocomp.Classes;
using Iocomp.Delegates;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Types;
using Ixmebex.Colours;
using Ixmebex.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
  public partial class TimePlotCtrl : BaseUserControl
  {
#region Constructors and Destructors

    /// <summary>
    /// Constructs a new TimePlotCtrl.
    /// </summary>
    public TimePlotCtrl()
    {
      InitializeComponent();

      // Remove any visual controls added by designer.
      m_Plot.Channels.Clear();
      // Y axes are created only by AddYAxis, so EnforceVerticalYAxisStacking always sees every
      // axis in the plot.
      m_Plot.YAxes.Clear();
      // The designer-created X axis is the only one kept; every method below addresses it as
      // XAxes[0] and binds traces to it by name.
      PlotXAxis pxaxis = m_Plot.XAxes[0];

      // Turn off data cursor by default.
      (m_Plot.DataCursors[0] as PlotDataCursorChannel).Style = PlotDataCursorMultipleStyle.Off;

      // Configure the X-axis.
      pxaxis.Name = "X-Axis 1";
      pxaxis.GridLines.Minor.Style = PlotPenStyle.Dot;
      pxaxis.GridLines.Mid.Style = PlotPenStyle.Dot;
      pxaxis.GridLines.Major.Style = PlotPenStyle.Dot;
      // The designer leaves these grid lines hidden; they are turned on here to match GridButton
      // being pushed.
      pxaxis.GridLines.Visible = true;
      GridButton.Pushed = true;

      // X-Axis specific...
      pxaxis.ScaleDisplay.Margin = 0;

      pxaxis.ScaleDisplay.TextFormatting.Style = TextFormatDoubleStyle.DateTime;

      // Starting format only; xAxis_BoundsChanged replaces it with the format of the interval
      // entry nearest the visible span.
      pxaxis.ScaleDisplay.TextFormatting.DateTimeFormat = "HH:mm:ss.fff";
      pxaxis.ScaleDisplay.TextFormatting.Precision = 0;
      pxaxis.ScaleDisplay.TextFormatting.PrecisionStyle = PrecisionStyle.Fixed;

      pxaxis.Tracking.AlignFirstStyle = PlotTrackingAlignFirstStyle.Latest;
      pxaxis.Tracking.Style = PlotTrackingStyle.Trace;
      pxaxis.Tracking.RestoreValuesOnResume = false;
      // From here on, AddXY and the toolbar handler switch tracking on or off according to
      // m_bExplicitlyPaused.
      pxaxis.Tracking.Enabled = true;
      // Make sure panning is off.
      m_Plot.ToolBarAdapter.DoButtonClickAxesScroll();

      // Five major ticks to start with; xAxis_BoundsChanged rewrites MajorCount and MinorCount
      // from the interval table.
      pxaxis.ScaleDisplay.GeneratorStyle = ScaleGeneratorStyle.Fixed;
      pxaxis.ScaleDisplay.GeneratorFixed.MajorCount = 5;
      // The axis counts in days, so 1/72 × 86400 = 1200 s, which is exactly one of the
      // m_IntervalInfo spans.
      double nSpan = 1.0 / 72.0; // 20 minutes.

      // First show a blank plot.
      DateTime dtNow = DateTime.Now;
      // Axis values are OLE Automation dates in days, so the empty plot shows the 20 minutes
      // starting at the local time of construction.
      pxaxis.Min = dtNow.ToOADate();
      pxaxis.Span = nSpan;

      // Subscribed after the first Min and Span are set; every later bounds change re-picks the
      // label format and tick counts.
      pxaxis.BoundsChanged +=
        new BoundsChangeEventHandler(xAxis_BoundsChanged);

      m_Plot.ToolBarAdapter.DoButtonClickAxesScroll();

      // No channels or Y axes exist yet, so these calls only record the button state.
      // AddChannelTraceXY copies MarkersButton.Pushed into each new trace, and AddYAxis copies the
      // X axis grid visibility.
      MarkersButton.Pushed = false;
      SetMarkersVisibility(MarkersButton.Pushed);

      GridButton.Pushed = true;
      SetGridLineVisibility(GridButton.Pushed);

      // Only the button state is set; legend visibility is left to subscribers of
      // CustomToolBarButtonClick.
      LegendButton.Pushed = true;

      // Applies the current scheme now; TimePlotCtrl_Load applies it again when the control loads.
      SettingDayTimeColorsChanged();
    }

    /// <summary>
    /// Handler for loading colours.
    /// </summary>
    protected override void SettingDayTimeColorsChanged()
    {
      // Recolours only the legends and axes that exist at the time of the call; Y axes added
      // afterwards by AddYAxis are not recoloured until this runs again.
      base.SettingDayTimeColorsChanged();

      // Set the colours of the stuff.
      m_Plot.BackColor = ApplicationColours.Scheme.MainBackColor;
      m_Plot.ForeColor = ApplicationColours.Scheme.ForeColor;
      m_Plot.DefaultGridLineColor = ApplicationColours.Scheme.GridColor;
      m_Plot.Border.Style = BorderStyleControl.None;
      for (int i = 0; i < m_Plot.Legends.Count; ++i)
      {
        m_Plot.Legends[i].ForeColor = ApplicationColours.Scheme.ForeColor;
      }
      for (int i = 0; i < m_Plot.XAxes.Count; ++i)
      {
        m_Plot.XAxes[i].Color = ApplicationColours.Scheme.ForeColor;
        m_Plot.XAxes[i].GridLines.Color = ApplicationColours.Scheme.GridColor;
      }
      for (int i = 0; i < m_Plot.YAxes.Count; ++i)
      {
        m_Plot.YAxes[i].Color = ApplicationColours.Scheme.ForeColor;
        m_Plot.YAxes[i].GridLines.Color = ApplicationColours.Scheme.GridColor;
      }
      this.Invalidate();
    }

#endregion Constructors

#region Types

    /// <summary>
    /// Receives the toolbar button's Name and its Pushed state after the click.
    /// </summary>
    public delegate void CustomToolBarButtonClickDelegate(string buttonName, bool bPushed);

#endregion Types

#region Events

    /// <summary>
    /// Raised by m_StandardToolBar_ButtonClick for every button after local handling, and by
    /// SetButtonStates for the legend entry.
    /// </summary>
    public event CustomToolBarButtonClickDelegate CustomToolBarButtonClick;

#endregion Events

#region Properties

    /// <summary>
    /// Gets the plot.
    /// </summary>
    [Category("IoComp")]
    public Plot Plot
    {
      get { return m_Plot; }
    }

    /// <summary>
    /// Gets/sets the background colour of the plot.
    /// </summary>
    [Category("IoComp Grid")]
    [Description("Gets or Sets the grid's background colour.")]
    public Color GridBackColor
    {
      get { return m_Plot.BackColor; }
      set { m_Plot.BackColor = value; }
    }

    /// <summary>
    /// Gets/sets the text colour.
    /// </summary>
    [Category("IoComp Grid")]
    [Description("Gets or Sets the grid's font colour.")]
    public Color GridForeColor
    {
      get { return m_Plot.ForeColor; }
      set
      {
        // Unlike SettingDayTimeColorsChanged, this setter leaves legend colours unchanged.
        m_Plot.ForeColor = value;

        // Changing Font fore colours affects axis' title and label colours.
        for (int i = 0; i < m_Plot.XAxes.Count; ++i)
        {
          m_Plot.XAxes[i].Color = value;
        }
        for (int i = 0; i < m_Plot.YAxes.Count; ++i)
        {
          m_Plot.YAxes[i].Color = value;
        }
      }
    }

    /// <summary>
    /// Gets/sets the grid line colour.
    /// </summary>
    [Category("IoComp Grid")]
    [Description("Gets or Sets the colour to use for drawing the grid's lines.")]
    public Color GridLinesColor
    {
      get { return m_Plot.DefaultGridLineColor; }
      set
      {
        // Only axes present now take the colour; AddYAxis does not read DefaultGridLineColor.
        m_Plot.DefaultGridLineColor = value;

        // Changing grid line colours affects dataview and axes gridline colours.
        for (int i = 0; i < m_Plot.XAxes.Count; ++i)
        {
          m_Plot.XAxes[i].GridLines.Color = value;
        }
        for (int i = 0; i < m_Plot.YAxes.Count; ++i)
        {
          m_Plot.YAxes[i].GridLines.Color = value;
        }
      }
    }

    /// <summary>
    /// Gets/sets the X-Axis title.
    /// </summary>
    [Category("IoComp Grid")]
    [Description("Gets or Sets the text for the X-Axis title.")]
    public string XAxisTitle
    {
      get
      {
        // Works only while exactly one X axis exists; otherwise the getter returns an empty string
        // and the setter is ignored.
        if (m_Plot.XAxes.Count == 1)
        {
          return m_Plot.XAxes[0].Title.Text;
        }
        return string.Empty;
      }
      set
      {
        if (m_Plot.XAxes.Count == 1)
        {
          m_Plot.XAxes[0].Title.Text = value;
        }
      }
    }

    /// <summary>
    /// Gets/sets whether to show the X-Axis title.
    /// </summary>
    [Category("IoComp Grid")]
    [Description("Gets or Sets the visibility of the X-Axis title.")]
    public bool XAxisTitleVisible
    {
      get
      {
        return ((m_Plot.XAxes.Count == 1) && (m_Plot.XAxes[0].Title.Visible));
      }
      set
      {
        if (m_Plot.XAxes.Count == 1)
        {
          m_Plot.XAxes[0].Title.Visible = value;
        }
      }
    }

    /// <summary>
    /// Gets/sets whether to show the Y-Axis title.
    /// </summary>
    [Category("IoComp Grid")]
    [Description("Gets or Sets the visibility of the Y-Axis title.")]
    public bool YAxisTitleVisible
    {
      get
      {
        // Reports true only when exactly one Y axis exists. With two or more stacked axes the
        // getter returns false even if every title is shown, while the setter applies to all axes.
        return ((m_Plot.YAxes.Count == 1) && (m_Plot.YAxes[0].Title.Visible));
      }
      set
      {
        for (int i = 0; i < m_Plot.YAxes.Count; ++i)
        {
          m_Plot.YAxes[i].Title.Visible = value;
        }
      }
    }

    /// <summary>
    /// Gets/sets the font to use for the axis plot.
    /// </summary>
    [Category("IoComp Grid")]
    [Description("Gets or Sets the font to draw the X & Y axis labels in.")]
    public System.Drawing.Font XYAxisFont
    {
      get
      {
        // Only axis titles take this font. The getter reads the single X axis title and returns
        // null when the X axis count is not one.
        if (m_Plot.XAxes.Count == 1)
        {
          return m_Plot.XAxes[0].Title.Font;
        }
        return null;
      }
      set
      {
        for (int i = 0; i < m_Plot.XAxes.Count; ++i)
        {
          m_Plot.XAxes[i].Title.Font = value;
        }
        for (int i = 0; i < m_Plot.YAxes.Count; ++i)
        {
          m_Plot.YAxes[i].Title.Font = value;
        }
      }
    }

    /// <summary>
    /// Gets/sets whether to show the main title.
    /// </summary>
    [Category("IoComp Grid")]
    [Description("Gets or Sets the visibility of the title label.")]
    public bool MainTitleVisible
    {
      get
      {
        // The first label stands for the main title, but the setter shows or hides every label.
        if (m_Plot.Labels.Count == 0)
        {
          return false;
        }
        return m_Plot.Labels[0].Visible;
      }
      set
      {
        for (int i = 0; i < m_Plot.Labels.Count; ++i)
        {
          m_Plot.Labels[i].Visible = value;
        }
      }
    }

    /// <summary>
    /// Gets/sets whether to text to display in the main title.
    /// </summary>
    [Category("IoComp Grid")]
    [Description("Gets or Sets the text to display in the title label.")]
    public string MainTitleText
    {
      get
      {
        if (m_Plot.Labels.Count == 0)
        {
          return string.Empty;
        }
        return m_Plot.Labels[0].Text;
      }
      set
      {
        if (m_Plot.Labels.Count > 0)
        {
          m_Plot.Labels[0].Text = value;
        }
      }
    }

    /// <summary>
    /// Gets/sets the font to use for displaying the main title.
    /// </summary>
    [Category("IoComp Grid")]
    [Description("Gets or Sets the font to use for displaying the title label.")]
    public System.Drawing.Font MainTitleFont
    {
      get
      {
        if (m_Plot.Labels.Count == 0)
        {
          // With no labels the getter falls back to the plot's own font and the setter does
          // nothing.
          return m_Plot.Font;
        }
        return m_Plot.Labels[0].Font;
      }
      set
      {
        if (m_Plot.Labels.Count > 0)
        {
          m_Plot.Labels[0].Font = value;
        }
      }
    }

    /// <summary>
    /// Gets the Channels collection.
    /// </summary>
    [Category("IoComp Collections")]
    [Description("Gets the collection of channel.")]
    public PlotChannelBaseCollection Channels
    {
      // Channels added straight into this collection skip AddChannelTraceXY's settings, such as
      // the ring buffer size and the marker state.
      get { return m_Plot.Channels; }
    }

    /// <summary>
    /// Gets the X-Axes collection.
    /// </summary>
    [Category("IoComp Collections")]
    [Description("Gets the collection of X axes.")]
    public PlotXAxisCollection XAxes
    {
      get { return m_Plot.XAxes; }
    }

    /// <summary>
    /// Gets the Y-Axes collection.
    /// </summary>
    [Category("IoComp Collections")]
    [Description("Gets the collection of Y axes.")]
    public PlotYAxisCollection YAxes
    {
      // Axes added or removed straight through this collection skip EnforceVerticalYAxisStacking;
      // only AddYAxis and RemoveYAxis re-divide the bands.
      get { return m_Plot.YAxes; }
    }

#endregion Properties

#region Methods

    private void m_Plot_Resize(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Handle X-axis bounds changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void xAxis_BoundsChanged(object sender, BoundsEventArgs e)
    {
      // Always works on XAxes[0], whichever axis raised the event.
      PlotXAxis xAxis = m_Plot.XAxes[0];

      int nLabelPixelGap = 80;
      // One label per 80 pixels with integer division: a 470-pixel axis allows 5 labels, and one
      // narrower than 80 pixels allows 0.
      int nNumLabelsAllowed = xAxis.Bounds.Width / nLabelPixelGap;

      // ScaleRange.Span is in days, so multiplying by 86400 gives seconds; for example, 1/72 day
      // becomes 1200 s.
      double timeSpanSeconds = xAxis.ScaleRange.Span * 24 * 60 * 60;

      // For 1200 s the nearest entry is the 20 * 60 one, so labels switch to "HH:mm:ss".
      IntervalInfo nearestInterval = GetNearestIntervalInfo(timeSpanSeconds);
      xAxis.ScaleDisplay.TextFormatting.DateTimeFormat = nearestInterval.DateTimeFormat;

      MMG mmg = null;
      // Candidates are listed from most to fewest major gaps, so the first whose MajorGap fits is
      // the densest layout. For 1200 s on a 5-label axis, (10,1) fails and (4,5) fits, giving
      // MajorCount 5 and MinorCount 4. If none fits, the loop ends on the last candidate.
      for (int i = 0; i < nearestInterval.AvailableIntervals.Length; ++i)
      {
        mmg = nearestInterval.AvailableIntervals[i];
        if (mmg.MajorGap <= nNumLabelsAllowed)
        {
         break;
        }
      }

      // mmg stays null only when an entry's candidate array is empty.
      if (mmg != null)
      {
        xAxis.ScaleDisplay.GeneratorFixed.MajorCount = mmg.MajorGap + 1;
        xAxis.ScaleDisplay.GeneratorFixed.MinorCount = mmg.MinorGap - 1;
      }
    }

    /// <summary>
    /// Each entry holds a reference span in seconds, a label format and candidate (MajorGap,
    /// MinorGap) pairs ordered from most to fewest major gaps. Spans under two minutes show
    /// milliseconds, and spans of a day or more add day and month.
    /// </summary>
    private readonly IntervalInfo[] m_IntervalInfo =
    {
      new IntervalInfo(10, "HH:mm:ss.fff", new MMG[] { new MMG(10, 1), new MMG(5, 2), new MMG(2, 5), new MMG(1, 5) }),
      new IntervalInfo(20, "HH:mm:ss.fff", new MMG[] { new MMG(10, 1), new MMG(4, 5), new MMG(2, 5), new MMG(1, 4) }),
      new IntervalInfo(30, "HH:mm:ss.fff", new MMG[] { new MMG(10, 1), new MMG(6, 5), new MMG(5, 6), new MMG(3, 5), new MMG(2, 3), new MMG(1, 6) }),
      new IntervalInfo(60, "HH:mm:ss.fff", new MMG[] { new MMG(12, 1), new MMG(6, 5), new MMG(4, 3), new MMG(3, 4), new MMG(2, 6), new MMG(1, 6) }),

      new IntervalInfo(2 * 60, "HH:mm:ss", new MMG[] { new MMG(12, 1), new MMG(8, 3), new MMG(4, 6), new MMG(2, 4), new MMG(1, 2) }),
      new IntervalInfo(5 * 60, "HH:mm:ss", new MMG[] { new MMG(10, 1), new MMG(5, 4), new MMG(1, 5) }),
      new IntervalInfo(10 * 60, "HH:mm:ss", new MMG[] { new MMG(10, 1), new MMG(5, 2), new MMG(2, 5), new MMG(1, 5) }),
      new IntervalInfo(20 * 60, "HH:mm:ss", new MMG[] { new MMG(10, 1), new MMG(4, 5), new MMG(2, 5), new MMG(1, 4) }),
      new IntervalInfo(30 * 60, "HH:mm:ss", new MMG[] { new MMG(10, 1), new MMG(6, 5), new MMG(5, 6), new MMG(3, 5), new MMG(2, 3), new MMG(1, 6) }),
      new IntervalInfo(60 * 60, "HH:mm:ss", new MMG[] { new MMG(12, 1), new MMG(6, 5), new MMG(4, 3), new MMG(3, 4), new MMG(2, 6), new MMG(1, 6) }),
      new IntervalInfo(2 * 60 * 60, "HH:mm:ss", new MMG[] { new MMG(12, 1), new MMG(8, 3), new MMG(4, 6), new MMG(2, 4), new MMG(1, 2) }),
      new IntervalInfo(5 * 60 * 60, "HH:mm:ss", new MMG[] { new MMG(10, 1), new MMG(5, 4), new MMG(1, 5) }),
      new IntervalInfo(10 * 60 * 60, "HH:mm:ss", new MMG[] { new MMG(10, 1), new MMG(5, 2), new MMG(2, 5), new MMG(1, 5) }),

      new IntervalInfo(24 * 60 * 60, "dd/MM,HH:mm", new MMG[] { new MMG(12, 2), new MMG(6, 4), new MMG(4, 6), new MMG(3, 8), new MMG(2, 6), new MMG(1, 4) }),
      new IntervalInfo(2 * 24 * 60 * 60, "dd/MM,HH:mm", new MMG[] { new MMG(12, 4), new MMG(8, 3), new MMG(6, 8), new MMG(4, 6), new MMG(3, 4), new MMG(2, 6), new MMG(1, 6) }),
      new IntervalInfo(7 * 24 * 60 * 60, "dd/MM,HH:mm", new MMG[] { new MMG(7, 2), new MMG(1, 7) })
    };

    /// <summary>
    /// These match the smallest (10 s) and largest (7 × 24 × 60 × 60 = 604800 s) table spans, and
    /// bound the slider conversions below.
    /// </summary>
    private const double MinTimeSpan = 10.0;
    private const double MaxTimeSpan = 604800.0;

    /// <summary>
    /// Gets the nearest interval given the time span.
    /// </summary>
    public IntervalInfo GetNearestIntervalInfo(double currentTimeSpanSeconds)
    {
      // Linear scan for the smallest absolute difference. The strict < keeps the earlier entry on
      // a tie: 1500 s is 300 s from both 1200 and 1800 and gets 1200. Spans above seven days
      // always get the last entry.
      IntervalInfo nearestInterval = null;
      double nearestDifference = double.MaxValue;
      for (int i = 0; i < m_IntervalInfo.Length; ++i)
      {
        var intervalInfo = m_IntervalInfo[i];
        double difference = Math.Abs(intervalInfo.TimeSpanSeconds - currentTimeSpanSeconds);
        if (difference < nearestDifference)
        {
          nearestInterval = intervalInfo;
          nearestDifference = difference;
        }
      }

      return nearestInterval;
    }

    /// <summary>
    /// Returns a human-readable version of the specified time span in seconds.
    /// </summary>
    /// <param name="timeSpanSeconds">Time-span in seconds.</param>
    /// <returns>"1 Days 5 Hrs 3 Min 10 Sec"</returns>
    public string GetTimeSpanString(double timeSpanSeconds)
    {
      // Only whole days, hours, minutes and seconds are shown and zero parts are skipped: 90061 s
      // gives "1 Days 1 Hrs 1 Min 1 Sec", 3600 s gives "1 Hrs", and anything under one second
      // gives an empty string.
      TimeSpan t = TimeSpan.FromSeconds(timeSpanSeconds);

      string retString = string.Empty;
      if (t.Days > 0)
      {
        retString = retString + t.Days.ToString() + " Days ";
      }
      if (t.Hours > 0)
      {
        retString = retString + t.Hours.ToString() + " Hrs ";
      }
      if (t.Minutes > 0)
      {
        retString = retString + t.Minutes.ToString() + " Min ";
      }
      if (t.Seconds > 0)
      {
        retString = retString + t.Seconds.ToString() + " Sec ";
      }

      return retString.Trim();
    }

    /// <summary>
    /// Logarithmic mapping of 0..1 onto the time span range. With these constants A is 604800 /
    /// 60480 = 10 and the result is 10 × 60480^pos. So 0 gives 10 s, 1 gives 604800 s and 0.5 gives
    /// about 2459 s. Inputs outside 0..1 are not clamped.
    /// </summary>
    public double ConvertNormalizedSliderPositionToTimeSpanSeconds(double dSliderPos)
    {
      var yMin = 0.0;
      var yMax = 1.0;
      var xMax = 60480.0; // Ratio of the maximum to the minimum time span.
      double nRange = yMax - yMin;
      double A = MaxTimeSpan / Math.Pow(xMax, yMax / nRange);
      double B = Math.Log10(xMax) / nRange;
      return A * Math.Pow(MinTimeSpan, B * dSliderPos);
    }

    /// <summary>
    /// Inverse of ConvertNormalizedSliderPositionToTimeSpanSeconds, computed as log10(t / 10) /
    /// log10(60480).
    /// </summary>
    public double ConvertTimeSpanSecondsToNormalizedSliderPosition(double dTimeSpanSeconds)
    {
      var yMin = 0.0;
      var yMax = 1.0;
      var xMax = 60480.0; // Ratio of the maximum to the minimum time span.
      double nRange = yMax - yMin;
      double A = MaxTimeSpan / Math.Pow(xMax, yMax / nRange);
      double B = Math.Log10(xMax) / nRange;
      // Example: 600 s gives log10(60) / log10(60480) ≈ 1.778 / 4.782 ≈ 0.372. Spans below 10 s,
      // including zero, give a negative or infinite value that the clamp turns into 0.
      double X = Math.Log10(dTimeSpanSeconds / A) / B;
      if (X < 0.0)
      {
        X = 0.0;
      }
      else if (X > 1.0)
      {
        X = 1.0;
      }

      return X;
    }

    /// <summary>
    /// Clear all the data in all channels.
    /// </summary>
    public void ClearAllData()
    {
      m_Plot.ClearAllData();
    }

    /// <summary>
    /// Add a Y-axis to the plot.
    /// </summary>
    public int AddYAxis(string yAxisTitle, double yAxisMin, double yAxisSpan)
    {
      // The axis docks to the single data view. Its band is assigned afterwards by
      // EnforceVerticalYAxisStacking, which also sets DockOrder and DockMargin again.
      PlotYAxis pyaxisNew = new PlotYAxis();

      pyaxisNew.DockOrder = 0;
      pyaxisNew.DockDataViewName = m_Plot.DataViews[0].Name;
      pyaxisNew.DockMargin = 0;

      // Y-Axis specific...
      pyaxisNew.ScaleDisplay.TextFormatting.PrecisionStyle = PrecisionStyle.Fixed;

      pyaxisNew.ScaleDisplay.Margin = 0;
      pyaxisNew.ScaleDisplay.TextRotation = TextRotation.AlignRight;

      pyaxisNew.Title.MarginSpacing = 0;
      pyaxisNew.Title.Visible = true;

      // The name starts from the current count, so the third axis added is "Y-Axis 3", and
      // moves on to the next number not already used by another axis.
      // AddChannelTraceXY binds traces to axes through this name.
      int nAxisNumber = m_Plot.YAxes.Count + 1;
      while (YAxisNameInUse(string.Format("Y-Axis {0}", nAxisNumber)))
      {
        ++nAxisNumber;
      }
      pyaxisNew.Name = string.Format("Y-Axis {0}", nAxisNumber);
      pyaxisNew.Title.Text = yAxisTitle;

      // Grid visibility and pen styles follow the X axis, so a new axis matches the current
      // GridButton state.
      pyaxisNew.GridLines.Visible = m_Plot.XAxes[0].GridLines.Visible;
      pyaxisNew.GridLines.Minor.Style = m_Plot.XAxes[0].GridLines.Minor.Style;
      pyaxisNew.GridLines.Mid.Style = m_Plot.XAxes[0].GridLines.Mid.Style;
      pyaxisNew.GridLines.Major.Style = m_Plot.XAxes[0].GridLines.Major.Style;

      pyaxisNew.Min = yAxisMin;
      pyaxisNew.Span = yAxisSpan;

      pyaxisNew.Tracking.AlignFirstStyle = PlotTrackingAlignFirstStyle.Latest;
      pyaxisNew.Tracking.Style = PlotTrackingStyle.Full;
      pyaxisNew.Tracking.RestoreValuesOnResume = false;
      pyaxisNew.Tracking.Enabled = true;

      pyaxisNew.UserCanEdit = false;
      pyaxisNew.CanFocus = false;

      // This index is what AddChannelTraceXY and RemoveYAxis expect.
      var yIndex = m_Plot.YAxes.Add(pyaxisNew);

      // Re-stack the Y-Axis's vertically.
      EnforceVerticalYAxisStacking();

      return yIndex;
    }

    /// <summary>
    /// Remove the Y-Axis at the given index from the plot.
    /// </summary>
    /// <param name="yAxisIndex"></param>
    public void RemoveYAxis(int yAxisIndex)
    {
      // Remove the Y-Axis and and restack the remaining one(s).
      m_Plot.YAxes.RemoveAt(yAxisIndex);

      // With no axes left there is nothing to stack.
      if (m_Plot.YAxes.Count > 0)
      {
        EnforceVerticalYAxisStacking();
      }
    }

    /// <summary>
    /// Add a channel trace to the time plot control.
    /// </summary>
    public int AddChannelTraceXY(int yAxisIndex, string channelName, Color colour, PlotMarkerStyle markerStyle, int markerSize)
    {
      // Add a trace.
      PlotChannelTraceXY pctraceNew = new PlotChannelTraceXY();
      // yAxisIndex must be valid at call time; the trace keeps the axis name, not the index.
      pctraceNew.Name = channelName;
      pctraceNew.TitleText = channelName;
      pctraceNew.Color = colour;
      pctraceNew.ContextMenuEnabled = true;

      pctraceNew.Markers.Size = markerSize;
      pctraceNew.Markers.Style = markerStyle;
      // New traces follow the current Markers button; SetMarkersVisibility updates existing ones.
      pctraceNew.Markers.Visible = this.MarkersButton.Pushed;

      // Takes the current RingBufferSize, which defaults to 100 points.
      pctraceNew.RingBufferCount = RingBufferSize;

      pctraceNew.Visible = true;
      pctraceNew.UserCanEdit = false;
      pctraceNew.UserCanMoveDataPoints = false;
      pctraceNew.SendXAxisTrackingData = true;
      pctraceNew.SendYAxisTrackingData = true;
      pctraceNew.Trace.Style = PlotPenStyle.Solid;
      pctraceNew.Trace.Visible = true;

      pctraceNew.YAxisName = m_Plot.YAxes[yAxisIndex].Name;
      pctraceNew.XAxisName = m_Plot.XAxes[0].Name;

      // The returned index is what AddXY and RemoveChannel take.
      return m_Plot.Channels.Add(pctraceNew);
    }

    /// <summary>
    /// Remove a channel from the time plot control.
    /// </summary>
    /// <param name="nChannelIndex">Index of channel to remove.</param>
    public void RemoveChannel(int nChannelIndex)
    {
      m_Plot.Channels.RemoveAt(nChannelIndex);
    }

    public int AddXY(int channelIndex, CommonTime utcTimeStamp, double value)
    {
      // Stays -1 when channelIndex is not below the channel count; then nothing is added and the
      // time bounds are unchanged.
      int pointIndex = -1;
      if (channelIndex < m_Plot.Channels.Count)
      {
        pointIndex = m_Plot.Channels[channelIndex].AddXY(utcTimeStamp.DateTime, value);

        // CommonTime.MinValue means no point has arrived yet, so the first point sets both bounds.
        // Later points only widen them, so out-of-order timestamps are accepted.
        if (m_EarliestPointTime == CommonTime.MinValue)
        {
          m_EarliestPointTime = utcTimeStamp;
        }
        else if (utcTimeStamp < m_EarliestPointTime)
        {
          m_EarliestPointTime = utcTimeStamp;
        }

        if (m_MostRecentPointTime == CommonTime.MinValue)
        {
          m_MostRecentPointTime = utcTimeStamp;
        }
        else if (utcTimeStamp > m_MostRecentPointTime)
        {
          m_MostRecentPointTime = utcTimeStamp;
        }

        // Every point re-applies the pause flag, so tracking resumes on the next point unless the
        // user paused with Pause or Zoom Selection.
        m_Plot.XAxes[0].Tracking.Enabled = !m_bExplicitlyPaused;
      }

      return pointIndex;
    }

    public List<ButtonState> GetButtonStates()
    {
      List<ButtonState> retList = new List<ButtonState>();
      // Every button is listed, separators included, keyed by Name; SetButtonStates matches
      // entries on these names.
      foreach (ToolBarButton eachButton in m_StandardToolBar.Buttons)
      {
        var buttonState = new ButtonState(eachButton.Name, eachButton.Pushed);
        retList.Add(buttonState);
      }

      return retList;
    }

    public void SetButtonStates(List<ButtonState> value)
    {
      foreach (var inValue in value)
      {
        switch (inValue.Name)
        {
          case "GridButton":
            GridButton.Pushed = inValue.Pushed;
            SetGridLineVisibility(inValue.Pushed);
          break;

          case "MarkersButton":
            MarkersButton.Pushed = inValue.Pushed;
            SetMarkersVisibility(inValue.Pushed);
          break;

          case "LegendButton":
            LegendButton.Pushed = inValue.Pushed;
          // Legend visibility is applied only by subscribers, as with a legend click.
          CustomToolBarButtonClick?.Invoke(inValue.Name, inValue.Pushed);
          break;

          // The Resume entry takes its own Pushed value and resumes tracking on all axes; the
          // names below change nothing.
          case "ResumeButton":
            ResumeButton.Pushed = inValue.Pushed;
            m_Plot.ToolBarAdapter.DoButtonClickTrackingResumeAll();
          break;

          case "PauseButton":
          break;

          case "ZoomOutButton":
          break;

          case "ZoomInButton":
          break;

          case "ZoomSelectionButton":
          break;

          case "CursorButton":
          break;

          case "PropertiesButton":
          break;

          case "PrinterButton":
          break;
        }
      }
    }

    public int RingBufferSize
    {
      get { return m_RingBufferSize; }
      set
      {
        // Applies to channels already present, and through AddChannelTraceXY to those added later.
        m_RingBufferSize = value;
        foreach (PlotChannelBase plotChannelBase in m_Plot.Channels)
        {
          plotChannelBase.RingBufferCount = m_RingBufferSize;
        }
      }
    }

#region Event Handlers

    private void TimePlotCtrl_Load(object sender, EventArgs e)
    {
      // Reapplies the colour scheme when the control loads, after the constructor's call.
      SettingDayTimeColorsChanged();
    }

    private void m_StandardToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
      // Grid and Markers apply their new Pushed state here, and Zoom to Fit refits the Y axes.
      // Legend does nothing locally and is left to event subscribers.
      if (e.Button.Name == "GridButton")
      {
        SetGridLineVisibility(e.Button.Pushed);
      }
      else if (e.Button.Name == "MarkersButton")
      {
        SetMarkersVisibility(e.Button.Pushed);
      }
      else if (e.Button.Name == "ZoomToFitButton")
      {
        SetZoomToFit();
      }
      else if (e.Button.Name == "LegendButton")
      {
      }
      else
      {
        // Pause and Zoom Selection set the flag so later AddXY calls keep tracking off. Only
        // Resume clears it, and other buttons leave it as it was.
        if (e.Button.Name == "PauseButton" || e.Button.Name == "ZoomSelectionButton")
        {
          m_bExplicitlyPaused = true;
        }
        else if (e.Button.Name == "ResumeButton")
        {
          m_bExplicitlyPaused = false;
        }
      }

      // Raised for every button, including those handled above.
      if (CustomToolBarButtonClick != null)
      {
        CustomToolBarButtonClick(e.Button.Name, e.Button.Pushed);
      }

      // Finally after this button has been handled, check for a fast update
      // of the x-axis.
      m_Plot.XAxes[0].Tracking.Enabled = !m_bExplicitlyPaused;
    }

#endregion Event Handlers

#endregion Methods

#region Private Attributes and Methods

    /// <summary>
    /// CommonTime.MinValue means no point yet; AddXY sets and widens these bounds.
    /// </summary>
    private CommonTime m_EarliestPointTime = CommonTime.MinValue;
    private CommonTime m_MostRecentPointTime = CommonTime.MinValue;
    /// <summary>
    /// Set by the Pause and Zoom Selection buttons and cleared by Resume. AddXY and the toolbar
    /// handler set X tracking to its inverse.
    /// </summary>
    private bool m_bExplicitlyPaused;
    /// <summary>
    /// Point capacity given to each channel's ring buffer.
    /// </summary>
    private int m_RingBufferSize = 100;

    private bool YAxisNameInUse(string name)
    {
      for (int i = 0; i < m_Plot.YAxes.Count; ++i)
      {
        if (m_Plot.YAxes[i].Name == name)
        {
          return true;
        }
      }
      return false;
    }

    private void SetZoomToFit()
    {
      // Y-Axis's can be individually scaled to fit.
      for (int i = 0; i < m_Plot.YAxes.Count; ++i)
      {
        // Only the Y axes are refitted, each on its own; the X span is untouched.
        m_Plot.YAxes[i].Tracking.ZoomToFitAll();
      }
    }

    private void SetMarkersVisibility(bool value)
    {
      // Each trace channel needs its marker visibilities setting.
      for (int i = 0; i < m_Plot.Channels.Count; ++i)
      {
        if (m_Plot.Channels[i] is PlotChannelTraceXY)
        {
          // Reads TraceXY with the same index after the type check, so channels of other types are
          // skipped.
          m_Plot.Channels.TraceXY[i].Markers.Visible = value;
        }
      }
    }

    private void SetGridLineVisibility(bool value)
    {
      // Each grid line needs its visibility setting adjusting, and since the
      // gridlines are drawn by the axes and the dataview...
      for (int i = 0; i < m_Plot.XAxes.Count; ++i)
      {
        m_Plot.XAxes[i].GridLines.Visible = value;
      }
      for (int i = 0; i < m_Plot.YAxes.Count; ++i)
      {
        m_Plot.YAxes[i].GridLines.Visible = value;
      }
      for (int i = 0; i < m_Plot.DataViews.Count; ++i)
      {
        // The data view fill and its pen are toggled along with the grid; the designer starts both
        // hidden.
        m_Plot.DataViews[i].FillInside.Visible = value;
        m_Plot.DataViews[i].FillInside.Pen.Visible = value;
      }
    }

    /// <summary>
    /// Re-scale and position the Yaxes whenever we add/remove a Y axis in the middle.
    /// </summary>
    private void EnforceVerticalYAxisStacking()
    {
      if (m_Plot.YAxes.Count == 0)
      {
        return;
      }

      if (m_Plot.YAxes.Count == 1)
      {
        // A single axis takes the full height, from 0.0 to 1.0.
        m_Plot.YAxes[0].DockOrder = 0;
        m_Plot.YAxes[0].DockMargin = 0;
        m_Plot.YAxes[0].DockPercentStart = 0.0;
        m_Plot.YAxes[0].DockPercentStop = 1.0;
        return;
      }

      // Equal bands from the top value down. For three axes: index 0 spans 0.667–1.0, index 1
      // spans 0.333–0.667 and index 2 spans 0.0–0.333.
      var YAxisHeight = 1.0 / m_Plot.YAxes.Count;
      var YAxisStop = 1.0;

      for (int i = 0; i < m_Plot.YAxes.Count; ++i)
      {
        m_Plot.YAxes[i].DockOrder = 0;
        m_Plot.YAxes[i].DockMargin = 0;

        m_Plot.YAxes[i].DockPercentStop = YAxisStop;
        // Repeated subtraction can leave floating-point residue near zero, which is why the last
        // band's start is pinned to 0.0 below.
        YAxisStop -= YAxisHeight;
        if (i < m_Plot.YAxes.Count - 1)
        {
          m_Plot.YAxes[i].DockPercentStart = YAxisStop;
        }
        else
        {
          // Last one must always start at 0.
          m_Plot.YAxes[i].DockPercentStart = 0.0;
        }
      }
    }

#endregion Private Attributes and Methods
  }
}
