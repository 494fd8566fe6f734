/*
 * Hosts a LightningChart inside the XAML grid and draws a histogram as one single-value bar series
 * per point, each labelled with its X value. The constructor builds and styles the chart once.
 * UpdateBars replaces all bars and rescales the Y axis, Clear removes them, and CreateBitmap
 * renders the current chart into a GDI+ bitmap. Chart warnings and errors go through
 * ChartMessageHandler to the Windows event log. Uninitialise tears everything down and leaves
 * m_chart null, and every other member dereferences it without checking.
 */
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.PositionConverters;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
using Ixmebex.Helpers;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Bitmap = System.Drawing.Bitmap;
using Size = System.Windows.Size;
using UserControl = System.Windows.Controls.UserControl;

namespace Ixmebex.UI
{
  public partial class HistogramControl : UserControl
  {
    /// <summary>
    /// Set only by CreateChart and nulled by Uninitialise; every public method and the size handler
    /// use it directly.
    /// </summary>
    Arction.Wpf.Charting.LightningChartUltimate m_chart ;

    /// <summary>
    /// Used for the chart and graph backgrounds and for bar borders, so adjacent bars are split by
    /// a line the colour of the background.
    /// </summary>
    static readonly Color s_backgroundColor = Colors.Black ;
    /// <summary>
    /// Used for axes, the title, the border and the bar fills.
    /// </summary>
    static readonly Color s_foregroundColor = Colors.SteelBlue ;

    public HistogramControl()
    {
      // Must run before CreateChart, because it creates m_grid, which the chart is added to.
      InitializeComponent() ;

      CreateChart() ;

      // Subscribed only after the chart exists, since the handler reads m_chart at once.
      SizeChanged += HistogramControl_SizeChanged ;
    }

    public void Uninitialise()
    {
      SizeChanged -= HistogramControl_SizeChanged ;

      // Detaches the chart from the visual tree before it is disposed.
      m_grid?.Children?.Remove( m_chart ) ;

      // Clear still needs m_chart, so it has to run before the chart is disposed and nulled.
      Clear() ;

      if( m_chart is not null )
      {
        // The zoom/pan options and title font assigned in CreateChart are detached before Dispose.
        m_chart.ViewXY.ZoomPanOptions = null ;
        m_chart.Title.Font = null ;
        m_chart.Dispose() ;
      }

      m_chart = null ;
    }

    void HistogramControl_SizeChanged( object sender, SizeChangedEventArgs e )
    {
      // Acts only when a point-line series exists; the bars drawn by UpdateBars are bar series and
      // are not counted here.
      if( m_chart.ViewXY.PointLineSeries.Count > 0 )
      {
        // The dot size is one hundredth of the smaller side, clamped to 2..5. For 400x300, min 300
        // gives 3.0; for 150 wide, 1.5 is raised to 2.0; for 800x900, 8.0 is cut to 5.0.
        double dotSize = ( ( ActualWidth < ActualHeight ) ? ActualWidth : ActualHeight ) ;

        dotSize /= 100.0 ;
        if( dotSize <= 2.0 ) dotSize = 2.0 ;
        if( dotSize > 5.0 ) dotSize = 5.0 ;

        m_chart.ViewXY.PointLineSeries[0].PointsVisible = true ;
        m_chart.ViewXY.PointLineSeries[0].PointStyle.Width = (float)dotSize ;
        m_chart.ViewXY.PointLineSeries[0].PointStyle.Height = (float)dotSize ;

        // Axes are hidden on small controls: X needs more than 250 wide, Y more than 150 high.
        m_chart.ViewXY.XAxes[0].Visible = ( ActualWidth > 250 ) ;
        m_chart.ViewXY.YAxes[0].Visible = ( ActualHeight > 150 ) ;
      }
    }

    //////////////////////////////////////////////////////////////////////
    // Creation
    //////////////////////////////////////////////////////////////////////
    void CreateChart()
    {
      m_chart = new Arction.Wpf.Charting.LightningChartUltimate() ;
      m_chart.ChartMessage += ChartMessageHandler ;

      // Renders in software instead of on a graphics device.
      m_chart.ChartRenderOptions.DeviceType = RendererDeviceType.Software ;
      // Batches all styling, so the chart redraws once at EndUpdate.
      m_chart.BeginUpdate() ;
      m_chart.ChartName = "" ;
      m_chart.Title.Text = "" ;
      m_chart.ViewXY.XAxes[0].ScrollMode = XAxisScrollMode.None ;
      m_chart.ViewXY.XAxes[0].Visible = true ;
      m_chart.ChartBackground.Color = s_backgroundColor ;
      m_chart.ChartBackground.Style = RectFillStyle.Color ;
      m_chart.ViewXY.GraphBackground.Style = RectFillStyle.Color ;
      m_chart.ViewXY.GraphBackground.GradientFill = GradientFill.Linear ;
      m_chart.ViewXY.GraphBackground.Color = s_backgroundColor ;
      m_chart.Title.Color = s_foregroundColor ;
      m_chart.Title.MouseHighlight = MouseOverHighlight.None ;
      m_chart.BorderBrush = System.Windows.Media.Brushes.SteelBlue ;
      m_chart.ViewXY.Border.Color = s_foregroundColor ;

      foreach( Arction.Wpf.Charting.Axes.AxisY axisY in m_chart.ViewXY.YAxes )
      {
        axisY.ScaleNibs.Color = s_foregroundColor ;
        // Zero-size nibs leave no scale handles to grab.
        axisY.ScaleNibs.Size = new SizeFloatXY( 0.0f, 0.0f ) ;

        axisY.MouseScaling = false ;
        axisY.MouseInteraction = false ;
        axisY.AxisThickness = 1.0f ;
        axisY.AxisColor = s_foregroundColor ;
        axisY.Title.Color = s_foregroundColor ;
        axisY.Title.Visible = false ;
        axisY.Title.MouseHighlight = MouseOverHighlight.None ;
        axisY.MajorGrid.Color = System.Windows.Media.Color.FromArgb( 255, 60, 60, 60) ;
        axisY.MajorGrid.Pattern = LinePattern.Custom ;
        axisY.MinorDivTickStyle.Visible = false ;
        axisY.MajorDivTickStyle.Visible = true ;
        axisY.LabelsVisible = true ;
        axisY.LabelsColor = System.Windows.Media.Colors.SteelBlue ;
      }

      foreach( Arction.Wpf.Charting.Axes.AxisX axisX in m_chart.ViewXY.XAxes )
      {
        axisX.ScaleNibs.Color = s_foregroundColor ;
        axisX.ScaleNibs.Size = new SizeFloatXY( 0.0f, 0.0f ) ;

        axisX.MinorDivCount = 0 ;
        axisX.ValueType = AxisValueType.Number ;
        axisX.AutoFormatLabels = false ;
        axisX.LabelsAngle = 90.0 ;
        // One major division per unit, with no minor divisions (set just above).
        axisX.MajorDiv = 1.0 ;

        axisX.ScrollMode = XAxisScrollMode.None ;
        axisX.MouseScaling = false ;
        axisX.MouseInteraction = false ;
        axisX.AxisThickness = 1.0f ;
        axisX.AxisColor = s_foregroundColor ;
        axisX.Title.Color = s_foregroundColor ;
        axisX.Title.Visible = false ;
        axisX.Title.MouseHighlight = MouseOverHighlight.None ;
        axisX.MajorGrid.Color = System.Windows.Media.Color.FromArgb( 255, 60, 60, 60 ) ;
        axisX.MajorGrid.Pattern = LinePattern.Custom ;
        axisX.MinorDivTickStyle.Visible = false ;
        axisX.MajorDivTickStyle.Visible = false ;
        axisX.LabelsVisible = true ;
        // Alpha 0 draws the X axis labels invisibly, so the readable X values come from each bar's
        // own label text.
        axisX.LabelsColor = System.Windows.Media.Color.FromArgb( 0, 0, 0, 0) ;
      }

      if( m_chart.ViewXY.LegendBoxes is not null )
      {
        foreach( Arction.Wpf.Charting.Views.ViewXY.LegendBoxXY legend in m_chart.ViewXY.LegendBoxes )
        {
          legend.Visible = false ;
          legend.Shadow.Visible = false ;
        }
      }

      // Every zoom and pan trigger is turned off, so the mouse cannot move or rescale the view.
      var zpo = new Arction.Wpf.Charting.Views.ViewXY.ZoomPanOptions( m_chart.ViewXY ) ;
      zpo.AltEnabled = false ;
      zpo.CtrlEnabled = false ;
      zpo.ShiftEnabled = false ;
      zpo.RectangleZoomLimitInsideGraph = true ;
      zpo.RectangleZoomDirection = Arction.Wpf.Charting.RectangleZoomDirection.Both ;
      zpo.LeftMouseButtonAction = Arction.Wpf.Charting.MouseButtonAction.None ;
      zpo.RightMouseButtonAction = Arction.Wpf.Charting.MouseButtonAction.None ;
      zpo.MouseWheelZooming = Arction.Wpf.Charting.MouseWheelZooming.None ;
      zpo.AutoYFit = null ;
      m_chart.ViewXY.ZoomPanOptions = zpo ;

      m_chart.Title.Font = new WpfFont() ;
      m_chart.Title.Font.Size = 12 ;
      m_chart.Title.Font.Bold = false ;

      // Bars are grouped by their Text, which UpdateBars sets to the X value, so each distinct
      // label gets its own slot with no gap between slots.
      m_chart.ViewXY.BarViewOptions.Grouping = BarsGrouping.ByValueText ;
      m_chart.ViewXY.BarViewOptions.BarSpacing = 0 ;
      m_chart.ViewXY.BarViewOptions.Orientation = BarsOrientation.Vertical ;

      m_chart.EndUpdate() ;

      // The chart is shown only after it is fully configured.
      m_grid.Children.Add( m_chart ) ;
    }

    //////////////////////////////////////////////////////////////////////
    // Resolves a ChartMessage
    //////////////////////////////////////////////////////////////////////
    void ChartMessageHandler( ChartMessageInfo info )
    {
      //////////////////////////////////////////////////////////////
      // Check the message is an error.
      //////////////////////////////////////////////////////////////
      if( ( info.MessageSeverity == Arction.Wpf.Charting.MessageSeverity.Info ) || ( info.MessageSeverity == Arction.Wpf.Charting.MessageSeverity.Message ) )
        return ;

      //////////////////////////////////////////////////////////////
      // Log the error.
      //////////////////////////////////////////////////////////////
      var msg = string.Format( "LightningChart MessageType=[{0}] Source=[{1}] Details=[{2}]", info.MessageType, info.Source?.GetType(), info.Details ) ;
      // Warning is the default for any severity the switch does not list.
      var reportType = System.Diagnostics.EventLogEntryType.Warning ;

      //////////////////////////////////////////////////////////////
      // Map the severity to an event log entry type.
      //////////////////////////////////////////////////////////////
      switch( info.MessageSeverity )
      {
        case Arction.Wpf.Charting.MessageSeverity.Message             : reportType = System.Diagnostics.EventLogEntryType.Information ; break ;
        case Arction.Wpf.Charting.MessageSeverity.Warning             : reportType = System.Diagnostics.EventLogEntryType.Warning ; break ;
        case Arction.Wpf.Charting.MessageSeverity.FatalError          : reportType = System.Diagnostics.EventLogEntryType.Error ; break ;
        case Arction.Wpf.Charting.MessageSeverity.NonFatalError       : reportType = System.Diagnostics.EventLogEntryType.Error ; break ;
        case Arction.Wpf.Charting.MessageSeverity.RenderingException  : reportType = System.Diagnostics.EventLogEntryType.Error ; break ;
      }

      ///////////////////////////////////////////////////////////////
      // Internal error.
      ///////////////////////////////////////////////////////////////
      if( info.InternalError is not null )
      {
        // Any attached exception raises the entry to Error, whatever the severity.
        reportType = System.Diagnostics.EventLogEntryType.Error ;
      }

      // Logs with a fixed event id, and the stack trace is appended after a blank line.
      WindowsEvent.Log( info.InternalError, msg + "\n\n" + info.StackTrace, 81151, reportType ) ;
    }
    
    //////////////////////////////////////////////////////////////////////
    // Updates the chart with new histogram data the Y location of the point is
    // the number of hits of the X location
    // 
    // eg
    // 0.8, 2         2 hits at range 0.8
    // 0.9, 3         3 hits at range 0.9
    //////////////////////////////////////////////////////////////////////
    public void UpdateBars( System.Windows.Point[] points )
    {
      //////////////////////////////////////////////////////////////
      // Calculate bounds.
      ///////////////////////////////////////////////////////////////
      double highestY = double.MaxValue ;
      // Despite their names, highestY/highestX end up holding the smallest values and
      // lowestY/lowestX the largest, because each starts at the opposite extreme and is replaced
      // by any point beyond it.
      double lowestY = double.MinValue ;
      double highestX = double.MaxValue ;
      double lowestX = double.MinValue ;

      for( int i = 0 ; i < points.Length ; i++ )
      {
        System.Windows.Point point = points[i] ;

        if( point.Y < highestY ) highestY = point.Y ;
        if( point.Y > lowestY ) lowestY = point.Y ;

        if( point.X < highestX ) highestX = point.X ;
        if( point.X > lowestX ) lowestX = point.X ;
      }

      //////////////////////////////////////////////////////////////
      // Scale graph.
      //////////////////////////////////////////////////////////////
      m_chart.ViewXY.YAxes[0].SetRange( 0, lowestY + ( lowestY * 0.05 ) ) ;
      // The X range is fixed and does not use the computed X bounds.
      m_chart.ViewXY.XAxes[0].SetRange( 1000, 1020 ) ;

      m_chart.BeginUpdate() ;

      //////////////////////////////////////////////////////////////
      // Remove existing bars.
      //////////////////////////////////////////////////////////////
      m_chart.ViewXY.BarSeries.Clear() ;

      //////////////////////////////////////////////////////////////
      // Create new bars.
      //////////////////////////////////////////////////////////////
      for( int i = 0 ; i < points.Length ; i++ )
      {
        // Each point becomes its own series holding a single value, so every bar carries its own
        // label.
        BarSeriesValue[] barValues = new BarSeriesValue[ 1 ] ;
        barValues[ 0 ].Value = points[ i ].Y ;
        barValues[ 0 ].Location = points[ i ].X ;
        // Two decimals in the current culture; 0.8 gives "0.80", and X values that round to the
        // same text share one grouping slot.
        barValues[ 0 ].Text = points[ i ].X.ToString( "F2" ) ;

        var barSeries = new Arction.Wpf.Charting.SeriesXY.BarSeries( m_chart.ViewXY, m_chart.ViewXY.XAxes[ 0 ], m_chart.ViewXY.YAxes[ 0 ] ) ;
        barSeries.Fill.Color = s_foregroundColor ;
        barSeries.BarThickness = 5 ;
        barSeries.BorderWidth = 1.0f ;
        // The background-coloured border outlines each bar against its neighbours.
        barSeries.BorderColor = s_backgroundColor ;
        barSeries.Fill.GradientFill = GradientFill.Linear ;
        barSeries.Fill.Style = RectFillStyle.Color ;
        barSeries.LabelStyle.Outside = true ;
        barSeries.LabelStyle.VerticalAlign = BarsTitleVerticalAlign.Up ;
        barSeries.LabelStyle.Angle = 60 ;
        barSeries.LabelStyle.Distance = 3 ;
        barSeries.LabelStyle.Visible = true ;
        barSeries.LabelStyle.Color = System.Windows.Media.Colors.SteelBlue ;
        barSeries.LabelStyle.Font.Size = 9 ;

        // The series is filled before it is added to the view; all of it is drawn at EndUpdate.
        barSeries.Values = barValues ;
        m_chart.ViewXY.BarSeries.Add( barSeries ) ;
      }

      m_chart.EndUpdate() ;
    }

    /////////////////////////////////////////////////////////
    // Clears the chart of data.
    /////////////////////////////////////////////////////////
    public void Clear()
    {
      m_chart.BeginUpdate() ;

      // Only bar series are removed; the axis ranges set by UpdateBars stay as they were.
      m_chart.ViewXY.BarSeries.Clear() ;

      m_chart.EndUpdate() ;
    }

    /////////////////////////////////////////////////////////
    // Create a bitmap from the current chart.
    /////////////////////////////////////////////////////////
    public System.Drawing.Bitmap CreateBitmap()
    {
      // Stays null when rendering fails, so callers must check the result.
      System.Drawing.Bitmap bmp = null ;

      try
      {
        var options = new Arction.Wpf.Charting.BitmapAntialiasOptions() ;
        options.ActualPixelWeight = 1 ;
        options.ResolutionDivider = 1 ;
        options.BlurRadius = 0 ;

        var stream = new MemoryStream() ;
        // The chart is saved at its current on-screen size, with each dimension truncated to whole
        // pixels.
        m_chart.SaveToStream( stream, TargetImageFormat.Bmp, options, (int)m_chart.ActualWidth, (int)m_chart.ActualHeight, true ) ;
        stream.Position = 0 ;

        // The stream is not disposed: a GDI+ Bitmap built from a stream needs that stream for its
        // whole lifetime. The caller owns the returned bitmap.
        bmp = new Bitmap( stream ) ;
      }
      catch( Exception e )
      {
        // Failures are logged and swallowed instead of thrown.
        WindowsEvent.Log( e ) ;
      }

      return bmp ;
    }
  }
}
