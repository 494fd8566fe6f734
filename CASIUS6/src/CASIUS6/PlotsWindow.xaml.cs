/*
 * Builds and drives the LightningChart plots in a tabbed window: one 2D chart of GNSS positions
 * converted to UTM with heading arrows, plus per-beacon 2D backplot tabs and 3D point cloud tabs
 * that are created on request and kept in dictionaries keyed by beacon UID. AddGNSSPlot has to run
 * first, because it stores m_data and builds m_colors, and the backplot and point cloud builders
 * index both by each BeaPos.m_Index. Every 2D chart has its margins fitted by UpdateMargins once
 * after its first render and again whenever an axis range changes. The export methods restyle each
 * chart white, render it to a PNG held in memory, turn that into a System.Drawing bitmap and
 * restore the black screen style. RemoveOldPlots unsubscribes handlers and disposes the beacon
 * charts, while closing the window only hides it. Chart library messages of warning severity or
 * worse go to the event log, and error severities also capture diagnostic reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.EventMarkers;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.View3D;
using Arction.Wpf.Charting.Views.ViewXY;
using Ixmebex;
using Ixmebex.Casius;
using Ixmebex.Helpers;
using Ixmebex.UITools;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;

namespace CASIUS6
{
    /// <summary>
    /// Interaction logic for PlotsWindow.xaml
    /// </summary>
    public partial class PlotsWindow : BaseWindow
    {
        /// <summary>
        /// Keep a reference to the GNSS
        /// </summary>
        private LightningChartUltimate m_GNSSPlot;

        /// <summary>
        /// Store series colors
        /// </summary>
        private Color[] m_colors;


        /// <summary>
        /// CasiusDataFile
        /// </summary>
        private Casius2XMLFile m_data;


        /// <summary>
        /// Store plots
        /// </summary>
        private readonly Dictionary<long, LightningChartUltimate> m_BackplotBefore = new Dictionary<long, LightningChartUltimate>();
        /// <summary>
        /// The four dictionaries map a beacon UID to the chart built for it. Each Add call assigns
        /// by key, so a dictionary holds only the latest chart for a beacon, and the Get*Images
        /// methods export exactly these charts.
        /// </summary>
        private readonly Dictionary<long, LightningChartUltimate> m_BackplotAfter = new Dictionary<long, LightningChartUltimate>();
        private readonly Dictionary<long, LightningChartUltimate> m_PointCloudBefore = new Dictionary<long, LightningChartUltimate>();
        private readonly Dictionary<long, LightningChartUltimate> m_PointCloudAfter = new Dictionary<long, LightningChartUltimate>();
        /// <summary>
        /// Charts whose margins have already been fitted after a render. chart_AfterRendering adds
        /// each chart the first time it renders, and RemoveOldPlots disposes everything in the set
        /// and then clears it, so a rebuilt chart is measured again on its own first render.
        /// </summary>
        private readonly HashSet<LightningChartUltimate> m_legendAdjusted = new HashSet<LightningChartUltimate>();

        /// <summary>
        /// Bitmap of a cross used to plot 2d and 3d positions
        /// </summary>
        private readonly BitmapFrame m_cross;

        /// <summary>
        /// Tells GetHeading which part of the AHRS list to search: the first match, the last match
        /// or a match near the middle.
        /// </summary>
        private enum ApproxPosition { Start, Middle, End };

        /// <summary>
        /// Class to store minumum and maximum values of positions.
        /// </summary>
        private class MinMaxDimensions
        {
            // Values for each direction. Note that minus can be bigger than plus!
            internal void Update(double x, double y, double z)
            {
                // Each coordinate is compared with both bounds, so a single point can set a
                // minimum and a maximum at the same time, and the first point fed in sets all six
                // bounds.
                if (x > MaxX) MaxX = x;
                if (x < MinX) MinX = x;
                if (y > MaxY) MaxY = y;
                if (y < MinY) MinY = y;
                if (z > MaxZ) MaxZ = z;
                if (z < MinZ) MinZ = z;
            }
            /// <summary>
            /// The minimums start at double.MaxValue and the maximums at double.MinValue, so any
            /// real value replaces them. If Update is never called, Max minus Min overflows to
            /// negative infinity and the midpoint comes out as 0.
            /// </summary>
            internal double MinX = double.MaxValue;
            internal double MaxX = double.MinValue;
            internal double MinY = double.MaxValue;
            internal double MaxY = double.MinValue;
            internal double MinZ = double.MaxValue;
            internal double MaxZ = double.MinValue;
        }

        //members for diag
        static private bool s_bDoDxDiag = false;

        /// <summary>
        /// Runs InitializeComponent first so the XAML-named m_TabControl and m_GNSSPlotGrid exist
        /// before any plot method uses them.
        /// </summary>
        public PlotsWindow()
        {
            InitializeComponent();

            try
            {
                // Load cross image
                Stream crossStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CASIUS6.cross3.png");
                // GetManifestResourceStream returns null when the named resource is not embedded,
                // and BitmapFrame.Create then throws. The catch logs the exception and leaves
                // m_cross null, and SetSeriesMarkerCross uses that field as the marker image.
                m_cross = BitmapFrame.Create(crossStream);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81112);
            }

            // Handle hiding when closed
            Closing += PlotsWindowClosing;
        }

        /// <summary>
        /// Subscribed in the constructor, while the XAML also wires BaseWindow_Closing. Both
        /// handlers run on close, so the window is hidden and its beacon plots are torn down in the
        /// same close.
        /// </summary>
        public void PlotsWindowClosing(object sender, CancelEventArgs e)
        {
            RemoveOldPlots();
        }

        /// <summary>
        /// Clears every tab, including the GNSS tab declared in XAML. The count check only skips
        /// the Clear call when there is nothing to remove.
        /// </summary>
        public void UnInitialise()
        {
            if (m_TabControl?.Items != null && m_TabControl.Items.Count > 0)
            {
                m_TabControl.Items.Clear();
            }
        }

        /// <summary>
        /// Null until AddGNSSPlot has run. Each AddGNSSPlot call replaces it with a new chart.
        /// </summary>
        public LightningChartUltimate GnssPlot { get { return m_GNSSPlot; } }

        /// <summary>
        /// Margins can only be measured from rendered tick labels and legend boxes, so the first
        /// render of each chart triggers the fit. Membership in m_legendAdjusted limits this
        /// handler to one fit per chart; after that, the fits come from axis RangeChanged handlers.
        /// </summary>
        private void chart_AfterRendering(object sender, AfterRenderingEventArgs afterRenderingEventArgs)
        {
            try
            {
                LightningChartUltimate lcu = afterRenderingEventArgs.Chart;
                if (!m_legendAdjusted.Contains(lcu))
                {
                    m_legendAdjusted.Add(lcu);
                    UpdateMargins(lcu);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81113);
            }
        }

        /// <summary>
        /// Sizes the view margins of an XY chart from its measured content. Each axis gives a text
        /// extent plus padding, the top margin follows the title height and the right margin
        /// follows the legend width, and AutoAdjustMargins is switched off so the manual values are
        /// kept.
        /// </summary>
        private void UpdateMargins(LightningChartUltimate chart)
        {
            try
            {
                chart.BeginUpdate();

                AxisX axisX = chart.ViewXY.XAxes[0];
                AxisY axisY = chart.ViewXY.YAxes[0];
                double xAxisMargin = 0;
                double yAxisMargin = 0;

                if (axisX != null)
                {
                    // The axis margin is the SetScale measurement (widest end label plus title
                    // height) plus twice the label gap and major tick length. For example, a 40 px
                    // label, a 15 px title, a 4 px gap and 6 px ticks give 55 + 2 × 10 = 75 px.
                    xAxisMargin = SetScale(axisX.GetMajorTicks(), axisX, axisX.Title, chart)
                        + 2f * (axisX.LabelTicksGap + axisX.MajorDivTickStyle.LineLength);
                }
                if (axisY != null)
                {
                    yAxisMargin = SetScale(axisY.GetMajorTicks(), axisY, axisY.Title, chart)
                        + 2f * (axisY.LabelTicksGap + axisY.MajorDivTickStyle.LineLength);
                }

                // SetScale returns 0 when an axis has fewer than four major ticks or when
                // measuring fails, so the margins are left alone until both axes give a usable
                // measurement.
                if (xAxisMargin != 0 && yAxisMargin != 0)
                {
                    int titleHeight = MeasureTitle(chart);
                    int legendWidth = MeasureLegend(chart);
                    // Without this the library would keep recomputing its own margins and
                    // overwrite the values set below.
                    chart.ViewXY.AxisLayout.AutoAdjustMargins = false;            
                    double oldLeftMargin = chart.ViewXY.Margins.Left;
                    double oldBottomMargin = chart.ViewXY.Margins.Bottom;
                    double oldTopMargin = chart.ViewXY.Margins.Top;
                    double oldRightMargin = chart.ViewXY.Margins.Right;
                    // Margins are reassigned only when a new axis margin is larger than the
                    // current one or differs from it by more than 20%, or when the top or right
                    // margin is more than 1 px away from its target. For example, an old left
                    // margin of 100 and a new value of 90 differ by 10, which is within 20, so
                    // that axis alone causes no change.
                    if (xAxisMargin-oldLeftMargin>0 || (Math.Abs(xAxisMargin-oldLeftMargin) > oldLeftMargin*0.2)
                        || yAxisMargin-oldBottomMargin>0 || (Math.Abs(yAxisMargin-oldBottomMargin) > oldBottomMargin*0.2)
                        || Math.Abs(oldTopMargin-(titleHeight+5))>1 || Math.Abs(oldRightMargin-(legendWidth+20))>1)
                    {
                        // Thickness takes left, top, right, bottom. The top is the title height
                        // plus 5 px and the right is the legend width plus 20 px.
                        chart.ViewXY.Margins = new Thickness(xAxisMargin, titleHeight + 5, legendWidth + 20, yAxisMargin);
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81114);
            }
            finally
            {
                // EndUpdate sits in finally so it always pairs with the BeginUpdate above, even
                // when measuring throws.
                chart.EndUpdate();
            }
        }

        /// <summary>
        /// Returns the rendered pixel width of the first XY legend box, or 0 when the rect can't be
        /// obtained.
        /// </summary>
        private int MeasureLegend(LightningChartUltimate chart)
        {

            // This default is what is returned when GetRenderedRect throws, so a failed
            // measurement adds nothing beyond the fixed 20 px in UpdateMargins.
            RectangleXY rect = new RectangleXY { Width = 0 };
            try
            {
                rect = chart.ViewXY.LegendBoxes[0].GetRenderedRect();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81115);
            }
            return rect.Width;
        }

        /// <summary>
        /// Returns the pixel height of the chart title in its own font, or 0 if measuring throws.
        /// </summary>
        private int MeasureTitle(LightningChartUltimate chart)
        {
            int titleHeight = 0;
            try
            { 
                titleHeight = chart.MeasureText(chart.Title.Text, chart.Title.Font).Y;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81116);
            }
            return titleHeight;
        }

        /// <summary>
        /// Chooses how many decimals an axis shows from the spacing of its major ticks, writes that
        /// as the axis label format and returns the label width measured with it. For ticks 0,
        /// 0.25, 0.5, 0.75 the largest spacing is 0.25, -log10(0.25) ≈ 0.60 rounds up to 1, and the
        /// format becomes "0.0". Ticks 100 apart give -2, which is clamped to 0 and gives "0".
        /// </summary>
        private int SetScale(double[] majorTicks, AxisBase axis, AxisTitle title, LightningChartUltimate chart)
        {
            int length = 0;
            try
            {

                // Returning 0 here is the signal UpdateMargins uses to leave the margins
                // unchanged.
                if (majorTicks.Length < 4) return 0;

                // y-axis labels
                double maxYDelta = -1;
                // Compares consecutive ticks up to index Length - 3, so with five ticks the
                // spacings of pairs 0-1, 1-2 and 2-3 are examined.
                for (int i = 0; i < majorTicks.Length - 2; i++)
                {
                    double delta = Math.Abs(majorTicks[i + 1] - majorTicks[i]);
                    if (delta > maxYDelta)
                    {
                        maxYDelta = delta;
                    }
                }
                int decimals = (int) Math.Ceiling(-1 * Math.Log10(maxYDelta));
                if (decimals < 0) decimals = 0;
                string format = "0";
                if (decimals > 0) format += "." + new string('0', decimals);
                // The axis is set to the same format that MeasureLabels measures, so the rendered
                // labels match the measured strings.
                axis.LabelsNumberFormat = format;

                length = MeasureLabels(axis, majorTicks, format, title, chart);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81116);
            }
            return length;
        }

        /// <summary>
        /// Measures only the formatted first and last tick labels, takes the wider of the two and
        /// adds the axis title's text height. Labels in between are not measured, so the result is
        /// the end label width plus the title's thickness, or 0 if formatting or measuring throws.
        /// </summary>
        private int MeasureLabels(AxisBase axis, double[] majorTicks, string format, AxisTitle title, LightningChartUltimate chart)
        {
            int maxLabelSize = 0;
            try
            {
                double min = majorTicks[0];
                double max = majorTicks[majorTicks.Length - 1];
                string minLaberFormatted = axis.FormatAxisValue(min, axis.LabelsTimeFormat, format);
                string maxLaberFormatted = axis.FormatAxisValue(max, axis.LabelsTimeFormat, format);
                PointInt minLabelSize = chart.MeasureText(minLaberFormatted, axis.LabelsFont);
                PointInt maxLabelSize2 = chart.MeasureText(maxLaberFormatted, axis.LabelsFont);
                PointInt titleLabelSize = chart.MeasureText(title.Text, title.Font);
                maxLabelSize = Math.Max(minLabelSize.X, maxLabelSize2.X) + titleLabelSize.Y;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81117);
            }
            return maxLabelSize;

        }


        /// <summary>
        /// Create bitmap from GNSS plot in current plot style
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap GetGNSSPlotImage()
        {
            return GetPlotImage(m_GNSSPlot);
        }


        /// <summary>
        /// Create dictionary of beacon backplots before in current plot style
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, System.Drawing.Bitmap> GetBackplotBeforeImages()
        {
            // Stays null only if creating the dictionary itself throws. Otherwise the caller gets
            // an empty dictionary when no backplots exist, a partly filled one if an export throws
            // midway, and null values for charts whose image could not be made.
            Dictionary<long, System.Drawing.Bitmap> dictImages = null;

            try
            {
                dictImages = new Dictionary<long, System.Drawing.Bitmap>();

                // Enum each map and save
                foreach (var kvp in m_BackplotBefore)
                {
                    // Get plot image
                    dictImages[kvp.Key] = GetPlotImage(kvp.Value);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81118);
            }

            return dictImages;
        }

        /// <summary>
        /// Create dictionary of beacon backplots after in current plot style
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, System.Drawing.Bitmap> GetBackplotAfterImages()
        {
            // Same contract as GetBackplotBeforeImages, but over the after-calibration backplots.
            Dictionary<long, System.Drawing.Bitmap> dictImages = null;

            try
            {
                dictImages = new Dictionary<long, System.Drawing.Bitmap>();

                // Enum each map and save
                foreach (var kvp in m_BackplotAfter)
                {
                    // Get plot image
                    dictImages[kvp.Key] = GetPlotImage(kvp.Value);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81119);
            }

            return dictImages;
        }



        /// <summary>
        /// Create dictionary of beacon point cloud before in current plot style
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, System.Drawing.Bitmap> GetCloudBeforeImages()
        {
            // Same contract as the backplot exports, over the 3D before-calibration clouds.
            Dictionary<long, System.Drawing.Bitmap> dictImages = null;

            try
            {
                dictImages = new Dictionary<long, System.Drawing.Bitmap>();

                // Enum each map and save
                foreach (var kvp in m_PointCloudBefore)
                {
                    // Get plot image
                    dictImages[kvp.Key] = GetPlotImage(kvp.Value);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81120);
            }

            return dictImages;
        }

        /// <summary>
        /// Create dictionary of beacon point cloud after in current plot style
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, System.Drawing.Bitmap> GetCloudAfterImages()
        {
            // Same contract as the other exports, over the 3D after-calibration clouds.
            Dictionary<long, System.Drawing.Bitmap> dictImages = null;

            try
            {
                dictImages = new Dictionary<long, System.Drawing.Bitmap>();

                // Enum each map and save
                foreach (var kvp in m_PointCloudAfter)
                {
                    // Get plot image
                    dictImages[kvp.Key] = GetPlotImage(kvp.Value);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81121);
            }

            return dictImages;
        }



        /// <summary>
        /// Create a bitmap of the chart
        /// </summary>
        /// <param name="chart"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap GetPlotImage(LightningChartUltimate chart)
        {
            // Exports a chart as a 1000 × 700 PNG in the white report style and returns it as a
            // System.Drawing bitmap. It returns null for a null chart, for an empty stream or when
            // any step throws.
            System.Drawing.Bitmap bmp = null;
            try
            {
                if (chart == null) return null;

                // The stream is not disposed here. A System.Drawing.Bitmap built from a stream
                // needs that stream to stay open for the bitmap's lifetime.
                MemoryStream memoryStream = new MemoryStream();

                // One pixel weight, no resolution divider and no blur, so the export is drawn at
                // full resolution without extra smoothing.
                BitmapAntialiasOptions bitmapAntialiasOptions = new BitmapAntialiasOptions
                {
                    ActualPixelWeight = 1,
                    ResolutionDivider = 1,
                    BlurRadius = 0
                };

                // Make sure the tab is showing to update the chart 
                if (chart.Parent is Grid parentGrid)
                {
                    // Selecting the chart's tab brings the chart onto the screen so it can be
                    // updated before saving. As a side effect, after an export the tab of the last
                    // exported chart stays selected.
                    if (parentGrid.Parent is TabItem parentTabItem)
                    {
                        parentTabItem.IsSelected = true;
                    }
                }

                // The white style is applied only for the duration of the save. StylePlotBlack
                // restores the screen look right after, including the legend checkboxes, which
                // exist only in the black style.
                StylePlotWhite(chart);
                chart.SaveToStream(memoryStream, TargetImageFormat.PNG, bitmapAntialiasOptions, 1000, 700, true);
                memoryStream.Position = 0;
                StylePlotBlack(chart);
                try
                {
                    // An empty stream means nothing was saved, and bmp stays null instead of being
                    // built from empty data.
                    if (memoryStream.Length > 0)
                    {
                        bmp = new System.Drawing.Bitmap(memoryStream);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81122);
            }
            return bmp;
        }


        /// <summary>
        /// Add a list of GNSS positions to the plot
        /// </summary>
        /// <param name="data"></param>
        /// <param name="utmZone"></param>
        /// <param name="headingUID"></param>
        public void AddGNSSPlot(Casius2XMLFile data, string utmZone, long headingUID)
        {
            // Declared before the try so the finally can reach it.
            LightningChartUltimate lightningChartUltimate = null;
            try
            {
                // Create a new chart as the old 2D doesn't seem to want overwriting 
                lightningChartUltimate = new LightningChartUltimate();

                // Software rendering with antialias level 1 is set on every chart this class
                // creates.
                lightningChartUltimate.ChartRenderOptions.AntiAliasLevel = 1;
                lightningChartUltimate.ChartRenderOptions.DeviceType = RendererDeviceType.Software;
                lightningChartUltimate.ChartRenderOptions.GPUPreference = GPUPreference.Performance;

                ////
                // 2D version
                //
                m_data = data;
                // One colour per dataset, in dataset order. The index into m_colors matches the
                // index into data.DataSets and the BeaPos.m_Index values used by the backplots and
                // point clouds, so the same dataset keeps the same colour on every plot. The array
                // is rebuilt from a new generator on each call.
                m_colors = new Color[data.DataSets.Count];
                DeviceColourGenerator colourGenerator = new DeviceColourGenerator();
                for (int i = 0; i < data.DataSets.Count; ++i)
                {
                    m_colors[i] = ToMediaColor(colourGenerator.GetColour());
                }

                // Routes library warnings and errors to ChartMessageHandler.
                lightningChartUltimate.ChartMessage += ChartMessageHandler;

                // Update margins once the axis labels are rendered
                lightningChartUltimate.AfterRendering += chart_AfterRendering;

                // Add the new plot to the form
                if (m_GNSSPlot != null)
                {
                    // The previous chart has its handlers detached and its series, axes and
                    // annotations disposed before the chart itself is disposed and the field is
                    // pointed at the new one.
                    LightningChartUnsubscribe(m_GNSSPlot);
                    DisposeAndClearChartData(m_GNSSPlot);
                    m_GNSSPlot.Dispose();
                }
                m_GNSSPlot = lightningChartUltimate;

                // Batches all the set-up below into one update, ended in the finally.
                lightningChartUltimate.BeginUpdate();

                StylePlotBlack(lightningChartUltimate);

                lightningChartUltimate.Title.Text = "GNSS Positions";
                LegendBoxXY legendBox = lightningChartUltimate.ViewXY.LegendBoxes[0];
                legendBox.Layout = LegendBoxLayout.Vertical;
                legendBox.Position = LegendBoxPositionXY.TopRight;
                // Offsets the legend 20 px down from the top-right corner.
                legendBox.Offset.SetValues(0, 20);
                // Legend checkboxes show and hide the heading arrows tagged with each series. This
                // subscription is made only for the GNSS chart.
                legendBox.CheckBoxStateChanged += LegendOnCheckBoxStateChanged;

                // A fixed 1:1 aspect keeps one metre east the same length on screen as one metre
                // north.
                lightningChartUltimate.ViewXY.ZoomPanOptions.AspectRatioOptions.AspectRatio = ViewAspectRatio.OneByOne;
                lightningChartUltimate.ViewXY.ZoomPanOptions.AspectRatioOptions.ManualAspectRatioWH = 1.0;

                AxisX axisX = lightningChartUltimate.ViewXY.XAxes[0];
                AxisY axisY = lightningChartUltimate.ViewXY.YAxes[0];

                axisX.Title.Text = "Eastings";
                axisY.Title.Text = "Northings";
                // Y labels then use the format that SetScale writes during UpdateMargins, rather
                // than a format chosen by the library.
                axisY.AutoFormatLabels = false;
                axisX.ValueType = AxisValueType.Number;

                axisX.MouseScaling = true;
                axisY.MouseScaling = true;


                // Find the selected GNSS
                long selectedGnssUid = 0;
                // If several GNSS entries are marked selected, the last one wins. If none is, the
                // UID stays 0 and only records with UID 0 are plotted.
                foreach (Casius2XMLFileGNSSs gnss in data.GNSSs)
                {
                    if (gnss.Selected)
                        selectedGnssUid = gnss.UID;
                }
                // Each dataset becomes one series, coloured by its position in the list.
                for (int i = 0; i < data.DataSets.Count; i++)
                {
                    Casius2XMLFileDataSet dataSet = data.DataSets[i];
                    AddGNSSData(lightningChartUltimate, dataSet, m_colors[i], utmZone, headingUID, selectedGnssUid);
                }
                // Escape cancels a rectangle zoom that is in progress.
                lightningChartUltimate.KeyDown += MChart1OnKeyDown;
                m_GNSSPlotGrid.Children.Add(lightningChartUltimate);
                // These handlers are added after the chart is in the grid and before ZoomToFit, so
                // the fit below also refits the margins. RemoveOldPlots detaches them by method
                // reference.
                axisX.RangeChanged += OnGnssAxisRangeChanged;
                axisY.RangeChanged += OnGnssAxisRangeChanged;

                // ZoomToFit leaves 30 px above and below the data.
                lightningChartUltimate.ViewXY.ZoomPanOptions.ViewFitYMarginPixels = 30;
                lightningChartUltimate.ViewXY.ZoomToFit();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81123);
            }
            finally
            {
                // EndUpdate in finally closes the BeginUpdate whether or not set-up threw.
                lightningChartUltimate.EndUpdate();
            }
        }

        /// <summary>
        /// Ignores which axis raised the event and always refits the current m_GNSSPlot.
        /// </summary>
        private void OnGnssAxisRangeChanged(object sender, RangeChangedEventArgs e)
        {
            if (m_GNSSPlot != null)
            {
                UpdateMargins(m_GNSSPlot);
            }
        }

        /// <summary>
        /// Adapter used by the backplot axis lambdas, which capture their own chart and pass it
        /// here.
        /// </summary>
        private void Axis_RangeChanged(object sender, RangeChangedEventArgs e, LightningChartUltimate chart)
        {
            UpdateMargins(chart);
        }

        /// <summary>
        /// Copies the alpha, red, green and blue bytes across from the System.Drawing colour to the
        /// WPF colour.
        /// </summary>
        private static Color ToMediaColor(System.Drawing.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Adds one dataset's GNSS fixes as a point-only series with cross markers. Only records
        /// whose UID matches the selected GNSS are kept, each is converted to UTM in the given
        /// zone, and heading arrows are added at the first, middle and last kept fix.
        /// </summary>
        private void AddGNSSData(LightningChartUltimate gnssPlot, Casius2XMLFileDataSet dataSet, Color color, string utmZone, long headingUID, long selectedGnssUid)
        {
            try
            {
                FreeformPointLineSeries series = new FreeformPointLineSeries(gnssPlot.ViewXY, gnssPlot.ViewXY.XAxes[0], gnssPlot.ViewXY.YAxes[0])
                {
                    Visible = true,
                    LineVisible = false,
                    PointsVisible = true,
                    Title = { Text = dataSet.SeriesName },
                    PointStyle = { BorderColor = Colors.Black, BorderWidth = 0.2f }
                };
                // Highlighting swaps the marker tint, see Series_HighlightedStateChanged.
                series.HighlightedStateChanged += Series_HighlightedStateChanged;
                SetSeriesMarkerCross(color, series, gnssPlot);

                // Counting first lets the point array be sized exactly to the kept records, so it
                // has no empty trailing entries.
                int accepted = dataSet.GNSSDataList.Count(x => x.UID == selectedGnssUid);

                var points = new SeriesPoint[accepted];

                // Slightly annoying processing here - I want to add a vector at the start, middle, and end of the series
                // So I need to work out indices for start, middle, end beforehand.
                int midIndex = (accepted - 1) / 2;

                int point = 0;
                for (int i = 0; i < dataSet.GNSSDataList.Count; i++)
                {
                    if (dataSet.GNSSDataList[i].UID == selectedGnssUid)
                    {
                        // Every fix is converted in the one zone passed in, so all the points of
                        // all the datasets share one grid.
                        GeodesyLib.GeodesyLib.ConvertLLtoUTM(GeodesyLib.Ellipsoids.WGS84, dataSet.GNSSDataList[i].Latitude, dataSet.GNSSDataList[i].Longitude, out double Northings, out double Eastings, utmZone);
                        points[point].X = Eastings;
                        points[point].Y = Northings;

                        // At most three arrows per series. When indices coincide only one arrow is
                        // drawn, so a series with one fix gets a single arrow.
                        if (point == 0 || point == accepted - 1 || point == midIndex)
                        {
                            ApproxPosition approxPosition = ApproxPosition.Start;
                            // End is tested before Middle, and Start is the fallback. With 2 fixes
                            // the middle index is 0, so fix 0 is Start and fix 1 is End. With 1
                            // fix, index 0 is also the last, so it is End.
                            if (point == accepted - 1)
                                approxPosition = ApproxPosition.End;
                            else if (point == midIndex)
                                approxPosition = ApproxPosition.Middle;

                            // The heading comes from the AHRS records of the same dataset.
                            // GetHeading returns NaN if no record matches headingUID.
                            double heading = GetHeading(dataSet, headingUID, approxPosition);
                            AddHeadingVector(gnssPlot, color, points[point], heading, series);
                        }

                        point++;
                    }
                }

                // Assign the points to the series
                series.Points = points;
                // Turns off mouse interaction on the series, as for the arrows and circles.
                series.MouseInteraction = false;

                gnssPlot.ViewXY.FreeformPointLineSeries.Add(series);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81124);
            }
        }


        /// <summary>
        /// Finds a heading from AHRS records whose UID matches. Start scans from the front and End
        /// scans from the back, each returning the first match. Middle searches outward from the
        /// list's midpoint, checking one record above and then one below at each step. It returns
        /// NaN when nothing matches or the position is not handled.
        /// </summary>
        private double GetHeading(Casius2XMLFileDataSet dataSet, long headingUID, ApproxPosition approxPosition)
        {
            double heading = double.NaN;
            try
            {
                if (approxPosition == ApproxPosition.Start)
                {
                    for (int i = 0; i < dataSet.AHRSDataList.Count; i++)
                    {
                        Casius2XMLFileAHRSRecord record = dataSet.AHRSDataList[i];
                        if (record.UID == headingUID)
                        {
                            return record.Heading;
                        }
                    }
                }
                else if (approxPosition == ApproxPosition.End)
                {
                    for (int i = dataSet.AHRSDataList.Count - 1; i >= 0; i--)
                    {
                        Casius2XMLFileAHRSRecord record = dataSet.AHRSDataList[i];
                        if (record.UID == headingUID)
                        {
                            return record.Heading;
                        }
                    }
                }
                else if (approxPosition == ApproxPosition.Middle)
                {
                    // For example, 10 records give midStart 4. The loop runs i = 0 to 3 and checks
                    // indices 4 and 4, then 5 and 3, then 6 and 2, then 7 and 1. With 0 or 1
                    // records midStart is 0 and the loop does not run.
                    int midStart = (dataSet.AHRSDataList.Count - 1) / 2;
                    for (int i = 0; i < midStart; i++)
                    {
                        Casius2XMLFileAHRSRecord record = dataSet.AHRSDataList[midStart + i];
                        if (record.UID == headingUID)
                        {
                            return record.Heading;
                        }
                        record = dataSet.AHRSDataList[midStart - i];
                        if (record.UID == headingUID)
                        {
                            return record.Heading;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81125);
            }

            return heading;
        }

        /// <summary>
        /// Draws a heading arrow anchored at a data point. The annotation's target is the point in
        /// axis values, and its location is offset 50 px from the target in the heading direction.
        /// The arrow is tagged with its series so the legend checkbox can hide it.
        /// </summary>
        private void AddHeadingVector(LightningChartUltimate gnssPlot, Color color, SeriesPoint points, double heading, FreeformPointLineSeries series)
        {
            try
            {
                gnssPlot.BeginUpdate();

                AnnotationXY arrow1 = new AnnotationXY(gnssPlot.ViewXY, gnssPlot.ViewXY.XAxes[0], gnssPlot.ViewXY.YAxes[0])
                {
                    Style = AnnotationStyle.Arrow,
                    ArrowLineStyle =
                    {
                        Width = 3f,
                        Color = color
                    },
                    ArrowStyleBegin = ArrowStyle.Line,
                    ArrowStyleEnd = ArrowStyle.None,
                    Sizing = AnnotationXYSizing.LocationDimensions,
                    AxisValuesBoundaries = new BoundsDoubleXY(150, 170, 150, 170),
                    RotateAngle = 45,
                    Fill =
                    {
                        Style = RectFillStyle.None,
                        Color = Colors.Transparent,
                        GradientFill = GradientFill.Solid,
                        GradientColor = Colors.Transparent
                    },
                    TextStyle =
                    {
                        Color = Colors.SteelBlue,
                        Visible = false
                    },
                    Shadow =
                    {
                        Visible = false
                    },
                    BorderVisible = true,
                    BorderLineStyle =
                    {
                        Color = Colors.SteelBlue
                    },
                    LocationCoordinateSystem = CoordinateSystem.AbsoluteInGraphView,
                    LocationRelativeOffset = new PointFloatXY((float)(50 * Math.Sin(heading * Math.PI / 180)), (float)(-50 * Math.Cos(heading * Math.PI / 180)))
                };
                // The target is set in axis values, so the arrow stays on its point when the view
                // is zoomed or panned, while the offset stays at 50 px.
                arrow1.TargetAxisValues.SetValues(points.X, points.Y);
                arrow1.MouseInteraction = false;

                // LegendOnCheckBoxStateChanged matches arrows to series through this tag.
                arrow1.Tag = series;


                gnssPlot.ViewXY.Annotations.Add(arrow1);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81126);
            }
            finally
            {
                gnssPlot.EndUpdate();
            }
        }

        /// <summary>
        /// Gives a series image-shaped markers using the cross bitmap, tinted with the series
        /// colour. Color1 keeps the same colour untouched so the highlight handler can restore the
        /// tint after lightening it.
        /// </summary>
        private void SetSeriesMarkerCross(Color color, FreeformPointLineSeries series, LightningChartUltimate lightningChartUltimate)
        {
            try
            {
                lightningChartUltimate.BeginUpdate();
                PointShapeStyle pointShapeStyle = new PointShapeStyle(series);
                // A new style object replaces the series' existing PointStyle wholesale.
                series.PointStyle = pointShapeStyle;
                pointShapeStyle.Shape = Shape.Image;
                pointShapeStyle.BitmapImage = m_cross;
                pointShapeStyle.BitmapImageTintColor = color;
                pointShapeStyle.Color1 = color;
                pointShapeStyle.UseImageSize = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81127);
            }
            finally
            {
                lightningChartUltimate.EndUpdate();
            }
        }

        /// <summary>
        /// Screen style: steel blue text and lines on black.
        /// </summary>
        private void StylePlotBlack(LightningChartUltimate plot)
        {
            StylePlot(plot, Colors.SteelBlue, Colors.Black);
        }


        /// <summary>
        /// Report style: black text and lines on white. GetPlotImage applies it only for the
        /// duration of an export.
        /// </summary>
        private void StylePlotWhite(LightningChartUltimate plot)
        {
            StylePlot(plot, Colors.Black, Colors.White);
        }

        /// <summary>
        /// Applies the foreground and background colours to the title, chart and graph backgrounds,
        /// the border, the first XY legend box and both primary axes. The black background is the
        /// screen style: only then are legend checkboxes shown and series highlighted from legend
        /// titles, so exported images have neither.
        /// </summary>
        private void StylePlot(LightningChartUltimate plot, Color foregroundColor, Color backgroundColor)
        {
            try
            {
                plot.BeginUpdate();
                plot.Title.Color = foregroundColor;
                plot.Title.MoveByMouse = false;
                plot.Title.MouseInteraction = false;
                plot.Title.Shadow.Style = TextShadowStyle.None;
                // The title font is reset on every restyle, so it is the same in screen and report
                // styles.
                plot.Title.Font = new WpfFont("Verdana", 16);

                plot.ChartBackground.Color = backgroundColor;
                plot.ChartBackground.GradientFill = GradientFill.Solid;
                plot.ViewXY.GraphBackground.Color = backgroundColor;
                plot.ViewXY.GraphBackground.GradientFill = GradientFill.Solid;
                plot.ViewXY.Border.Color = foregroundColor;

                LegendBoxXY legendBox = plot.ViewXY.LegendBoxes[0];
                // Checkboxes appear only in the black style, which keeps them out of the white
                // exported images.
                legendBox.ShowCheckboxes = backgroundColor == Colors.Black;
                legendBox.SeriesTitleColor = foregroundColor;
                legendBox.BorderColor = foregroundColor;
                legendBox.CheckBoxColor = foregroundColor;
                legendBox.Shadow.Visible = false;
                legendBox.Fill.GradientFill = GradientFill.Solid;
                legendBox.Fill.Color = backgroundColor;
                legendBox.CategoryColor = foregroundColor;
                legendBox.MouseHighlight = MouseOverHighlight.None;
                legendBox.MoveByMouse = false;
                legendBox.HighlightSeriesOnTitle = backgroundColor == Colors.Black;
                legendBox.AllowMouseResize = false;
                legendBox.BorderWidth = 1;


                AxisX axisX = plot.ViewXY.XAxes[0];
                StyleAxis(axisX, foregroundColor, backgroundColor);
                axisX.Title.Color = foregroundColor;
                axisX.Title.MoveByMouse = false;
                axisX.Title.MouseInteraction = false;
                axisX.Title.Shadow.Style = TextShadowStyle.None;

                //set label angle
                axisX.LabelsAngle = 90;

                AxisY axisY = plot.ViewXY.YAxes[0];
                StyleAxis(axisY, foregroundColor, backgroundColor);
                axisY.Title.Color = foregroundColor;
                axisY.Title.MoveByMouse = false;
                axisY.Title.MouseInteraction = false;
                axisY.Title.Shadow.Style = TextShadowStyle.None;



                // Go static to remove margin
                axisX.MinorDivTickStyle.Alignment = Alignment.Center;
                // The ticks are aligned explicitly here, Center on X and Far on Y, instead of
                // relying on the library defaults.
                axisX.MajorDivTickStyle.Alignment = Alignment.Center;
                axisY.MinorDivTickStyle.Alignment = Alignment.Far;
                axisY.MajorDivTickStyle.Alignment = Alignment.Far;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81128);
            }
            finally
            {
                plot.EndUpdate();
            }
        }

        /// <summary>
        /// Sets every axis line, tick, label and grid-strip colour to the foreground, with a 1 px
        /// axis line.
        /// </summary>
        private static void StyleAxis(AxisXYBase axis, Color foregroundColor, Color backgroundColor)
        {
            try
            {
                axis.GridStripColor = foregroundColor;
                axis.LabelsColor = foregroundColor;
                axis.AxisThickness = 1;
                axis.MinorDivTickStyle.Color = foregroundColor;
                axis.MajorDivTickStyle.Color = foregroundColor;
                axis.AxisColor = foregroundColor;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81129);
            }
        }


        /// <summary>
        /// Shows or hides the heading arrows of a GNSS series when its legend checkbox is toggled.
        /// Arrows are matched by the Tag set in AddHeadingVector, and only m_GNSSPlot's annotations
        /// are searched.
        /// </summary>
        private void LegendOnCheckBoxStateChanged(object sender, CheckBoxStateChangedEventArgs checkBoxStateChangedEventArgs)
        {
            try
            {
                FreeformPointLineSeries updatedSeries = checkBoxStateChangedEventArgs.Series as FreeformPointLineSeries;
                if (updatedSeries != null)
                {
                    foreach (AnnotationXY annotation in m_GNSSPlot.ViewXY.Annotations)
                    {
                        if (annotation.Tag == updatedSeries)
                        {
                            annotation.Visible = checkBoxStateChangedEventArgs.IsChecked;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81130);
            }
        }

        /// <summary>
        /// Shared by the GNSS, backplot and point cloud charts. Escape cancels a rectangle zoom in
        /// progress on the chart that raised the event.
        /// </summary>
        private void MChart1OnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            try
            {
                if (keyEventArgs.Key == Key.Escape)
                {
                    LightningChartUltimate chart = sender as LightningChartUltimate;
                    chart?.ViewXY.CancelRectangleZooming();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81131);
            }
        }



        #region Backplots

        /// <summary>
        /// Add a list of beacon before-positions to the plot
        /// </summary>
        /// <param name="backplotData"></param>
        /// <param name="beaconUID"></param>
        public void AddBeaconBackplotBefore(Dictionary<long, List<BeaPos>> backplotData, long beaconUID, PosPercentiles positionPercentiles)
        {
            // Each call adds a new tab through AddBeaconBackplot. The dictionary then keeps the
            // latest chart for this beacon UID, which is what GetBackplotBeforeImages exports.
            try
            {
                m_BackplotBefore[beaconUID] = AddBeaconBackplot("Before", backplotData, beaconUID, positionPercentiles);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81132);
            }
        }

        /// <summary>
        /// Add a list of beacon after-positions to the plot
        /// </summary>
        /// <param name="backplotData"></param>
        /// <param name="beaconUID"></param>
        public void AddBeaconBackplotAfter(Dictionary<long, List<BeaPos>> backplotData, long beaconUID, PosPercentiles positionPercentilese)
        {
            try
            {
                // Same as the before variant, stored in m_BackplotAfter for
                // GetBackplotAfterImages.
                m_BackplotAfter[beaconUID] = AddBeaconBackplot("After", backplotData, beaconUID, positionPercentilese);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81133);
            }
        }

        /// <summary>
        /// Builds a 2D backplot tab for one beacon: a new tab and grid, a chart in the black style,
        /// one cross series per BeaPos and two dashed circles of the given percentile radii. It
        /// depends on AddGNSSPlot having set m_data and m_colors. The chart is created before the
        /// try, so it is returned and stored even when building fails part way, for example when
        /// backplotData has no entry for beaconUID.
        /// </summary>
        private LightningChartUltimate AddBeaconBackplot(string sName, Dictionary<long, List<BeaPos>> backplotData, long beaconUID, PosPercentiles positionPercentiles)
        {
            // Create a new chart as the old 2D doesn't seem to want overwriting 
            LightningChartUltimate backplot = new LightningChartUltimate();
            try
            {
                backplot.ChartMessage += ChartMessageHandler;

                backplot.ChartRenderOptions.AntiAliasLevel = 1;
                backplot.ChartRenderOptions.DeviceType = RendererDeviceType.Software;
                backplot.ChartRenderOptions.GPUPreference = GPUPreference.Performance;

                string sBeaconUID = m_data.GetBeaconName(beaconUID);
                TabItem newtab = new TabItem();
                newtab.Header = "2D " + sName + " " + sBeaconUID;
                newtab.Background = Brushes.Black;
                m_TabControl.Items.Add(newtab);
                // The new tab is selected straight away, so each added backplot is shown on top.
                newtab.IsSelected = true;
                m_TabControl.SelectedItem = newtab;

                Grid newGrid = new Grid();
                newGrid.Background = Brushes.Black;
                newGrid.Margin = new Thickness(0);
                newtab.Content = newGrid;

                // Update margins once the axis labels are rendered
                backplot.AfterRendering += chart_AfterRendering;

                backplot.BeginUpdate();

                StylePlotBlack(backplot);

                backplot.Title.Text = "Backplot - " + sName + " (" + sBeaconUID + ")";
                LegendBoxXY backplotLegendBox = backplot.ViewXY.LegendBoxes[0];
                backplotLegendBox.Layout = LegendBoxLayout.Vertical;
                backplotLegendBox.Position = LegendBoxPositionXY.TopRight;
                backplotLegendBox.Offset.SetValues(0, 20);

                backplot.ViewXY.ZoomPanOptions.AspectRatioOptions.AspectRatio = ViewAspectRatio.OneByOne;
                backplot.ViewXY.ZoomPanOptions.AspectRatioOptions.ManualAspectRatioWH = 1.0;

                AxisX axisX = backplot.ViewXY.XAxes[0];
                AxisY axisey = backplot.ViewXY.YAxes[0];

                axisX.Title.Text = "East";
                axisey.Title.Text = "North";
                axisX.ValueType = AxisValueType.Number;

                axisX.MouseScaling = true;
                axisey.MouseScaling = true;

                // Throws KeyNotFoundException if beaconUID is not a key. The catch logs it, and
                // the partly built chart is still returned.
                List<BeaPos> dataSets = backplotData[beaconUID];

                // Add the fixes on top of the existing data
                for (int sg = 0; sg < dataSets.Count; sg++)
                {
                    BeaPos dataSet = dataSets[sg];
                    int i = dataSet.m_Index;
                    // m_Index has to be a valid index into both m_colors and m_data.DataSets. It
                    // gives the fixes the same colour and series name as their dataset on the GNSS
                    // plot.
                    AddBackplotSeries(backplot, dataSet, m_colors[i], m_data.DataSets[i]);
                }

                // Both circles are centred on (0, 0) of the East and North axes. The name also
                // picks the dash scale in AddCircle.
                AddCircle(backplot, positionPercentiles.m_pct63p2, "1 Drms");
                AddCircle(backplot, positionPercentiles.m_pct95p0, "95.0%");
                // Handle by drag box
                backplot.KeyDown += MChart1OnKeyDown;
                backplot.ViewXY.ZoomPanOptions.ViewFitYMarginPixels = 30;
                // The fit runs before the RangeChanged lambdas below are attached, so it is not
                // routed through them. The first margin fit comes from AfterRendering.
                backplot.ViewXY.ZoomToFit();
                // The lambdas capture this chart, so a range change refits the margins of the
                // chart that owns the axis.
                axisX.RangeChanged += (sender1, e) => { Axis_RangeChanged(sender1, e, backplot); };
                axisey.RangeChanged += (sender2, e) => { Axis_RangeChanged(sender2, e, backplot); };
                newGrid.Children.Add(backplot);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81134);
            }
            finally
            {
                backplot.EndUpdate();
            }
            return backplot;

        }


        /// <summary>
        /// Adds a closed dashed grey circle of the given radius centred on the origin, as a
        /// line-only series titled with sName so it shows in the legend.
        /// </summary>
        private void AddCircle(LightningChartUltimate plot, double dRadius, string sName)
        {
            try
            {
                plot.BeginUpdate();

                var series = new FreeformPointLineSeries(plot.ViewXY, plot.ViewXY.XAxes[0], plot.ViewXY.YAxes[0])
                {
                    Visible = true,
                    LineVisible = true,
                    PointsVisible = false,
                    Title = { Text = sName },
                    LineStyle = {
                        Color = Color.FromArgb(255, 127, 127, 127),
                        Pattern = (LinePattern)0xf0f0f0f,
                    }
                };
                // 37 points at 10° steps cover 0° to 360° inclusive, so the last point repeats the
                // first and closes the outline.
                var points = new SeriesPoint[37];

                // A name starting with "1" gets pattern scale 1 and any other name scale 2, so "1
                // Drms" and "95.0%" are drawn with different dash lengths. An empty name makes
                // Substring throw, and the catch logs it.
                if (sName.Substring(0, 1) == "1")
                {
                    series.LineStyle.PatternScale = 1;
                }
                else
                {
                    series.LineStyle.PatternScale = 2;
                }

                for (int point = 0; point <= 36; point++)
                {
                    double angle = point * 10;

                    // For radius 2, point 9 is at 90°, giving roughly (0, 2), and point 18 is at
                    // 180°, giving (-2, 0).
                    points[point].X = (dRadius * Math.Cos(angle * Math.PI / 180.0));
                    points[point].Y = (dRadius * Math.Sin(angle * Math.PI / 180.0));
                }

                // Assign the points to the series
                series.Points = points;
                series.MouseInteraction = false;

                plot.ViewXY.FreeformPointLineSeries.Add(series);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81135);
            }
            finally
            {
                plot.EndUpdate();
            }
        }

        /// <summary>
        /// Adds one BeaPos as a point-only cross series. Each column of m_Ned is one fix, and the
        /// series takes its title from the matching dataset.
        /// </summary>
        private void AddBackplotSeries(LightningChartUltimate backplot, BeaPos dataSet, Color color, Casius2XMLFileDataSet set)
        {
            try
            {
                backplot.BeginUpdate();

                FreeformPointLineSeries series = new FreeformPointLineSeries(backplot.ViewXY, backplot.ViewXY.XAxes[0], backplot.ViewXY.YAxes[0])
                {
                    Visible = true,
                    LineVisible = false,
                    PointsVisible = true,
                    Title = { Text = set.SeriesName }
                };

                series.HighlightedStateChanged += Series_HighlightedStateChanged;
                SetSeriesMarkerCross(color, series, backplot);

                // One point per m_Ned column.
                int accepted = dataSet.m_Ned.ColumnCount;

                var points = new SeriesPoint[accepted];

                for (int i = 0; i < accepted; i++)
                {
                    // Row 1 goes on the X axis, titled East, and row 0 on the Y axis, titled
                    // North.
                    points[i].X = dataSet.m_Ned[1, i];
                    points[i].Y = dataSet.m_Ned[0, i];
                }

                // Assign the points to the series
                series.Points = points;
                series.MouseInteraction = false;

                backplot.ViewXY.FreeformPointLineSeries.Add(series);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81136);
            }
            finally
            {
                backplot.EndUpdate();
            }
        }

        /// <summary>
        /// Detaches this class's chart, key, legend and series handlers from a chart. Removing a
        /// handler that was never added does nothing in C#, so the same call serves GNSS, backplot
        /// and point cloud charts alike.
        /// </summary>
        private void LightningChartUnsubscribe(LightningChartUltimate uie)
        {
            if (uie != null)
            {
                try
                {
                    uie.ChartMessage -= ChartMessageHandler;
                    uie.MouseClick -= Chart3D_MouseClick;
                    uie.AfterRendering -= chart_AfterRendering;
                    uie.ChartMessage -= ChartMessageHandler;

                    uie.KeyDown -= MChart1OnKeyDown;
                    // Checks for a legend box before indexing, since 3D charts and partly built
                    // charts are passed here too.
                    if (uie.ViewXY != null && uie.ViewXY.LegendBoxes.Count > 0)
                    {
                        uie.ViewXY.LegendBoxes[0].CheckBoxStateChanged -= LegendOnCheckBoxStateChanged;
                    }
                    if (uie.ViewXY != null)
                    {
                        foreach (var series in uie.ViewXY.FreeformPointLineSeries)
                        {
                            series.HighlightedStateChanged -= Series_HighlightedStateChanged;
                        }
                    }
                    if (uie.ViewXY?.XAxes != null && uie.ViewXY.XAxes.Count > 0)
                    {
                        uie.ViewXY.XAxes[0].RangeChanged -= (sender1, e) => { 
                            Axis_RangeChanged(sender1, e, uie); 
                        };
                    }
                    if (uie.ViewXY?.YAxes != null && uie.ViewXY.YAxes.Count > 0)
                    {
                        uie.ViewXY.YAxes[0].RangeChanged -= (sender1, e) => {
                            Axis_RangeChanged(sender1, e, uie);
                        };
                    }
                }
                catch(Exception ex)
                {
                    WindowsEvent.Log(ex, "CASIUS Exception");
                }
            }
        }

        #endregion

        /// <summary>
        /// Removes all open backplots and point cloud plots
        /// </summary>
        public void RemoveOldPlots()
        {
            try
            {
                // Unsubscribe from any events
                if (m_GNSSPlot.ViewXY?.XAxes != null && m_GNSSPlot.ViewXY.XAxes.Count > 0)
                {
                    // The GNSS axes were subscribed with a named method, so they can be detached
                    // by reference here.
                    m_GNSSPlot.ViewXY.XAxes[0].RangeChanged -= OnGnssAxisRangeChanged;
                }
                if (m_GNSSPlot.ViewXY?.YAxes != null && m_GNSSPlot.ViewXY.YAxes.Count > 0)
                {
                    m_GNSSPlot.ViewXY.YAxes[0].RangeChanged -= OnGnssAxisRangeChanged;
                }
                LightningChartUnsubscribe(m_GNSSPlot);
                foreach (LightningChartUltimate lightningChartUltimate in m_BackplotBefore.Values)
                {
                    LightningChartUnsubscribe(lightningChartUltimate);
                }
                foreach (LightningChartUltimate lightningChartUltimate in m_BackplotAfter.Values)
                {
                    LightningChartUnsubscribe(lightningChartUltimate);
                }
                foreach (LightningChartUltimate lightningChartUltimate in m_PointCloudBefore.Values)
                {
                    LightningChartUnsubscribe(lightningChartUltimate);
                }
                foreach (LightningChartUltimate lightningChartUltimate in m_PointCloudAfter.Values)
                {
                    LightningChartUnsubscribe(lightningChartUltimate);
                }

                // Remove tab items
                List<object> remParentChildren = new List<object>();
                // Tabs and children are gathered into lists and removed after the loops, because
                // changing a collection while foreach runs over it throws
                // InvalidOperationException.
                foreach (object chartObj in m_TabControl.Items)
                {
                    if (chartObj is TabItem tabItem)
                    {
                        if (tabItem.Content is Grid grid)
                        {
                            List<object> remChildren = new List<object>();
                            foreach (object child in grid.Children)
                            {
                                // Non-chart children such as the reset button cast to null, which
                                // matches no dictionary value, so only tracked charts are
                                // collected.
                                if (m_BackplotBefore.ContainsValue(child as LightningChartUltimate) ||
                                    m_BackplotAfter.ContainsValue(child as LightningChartUltimate) ||
                                    m_PointCloudBefore.ContainsValue(child as LightningChartUltimate) ||
                                    m_PointCloudAfter.ContainsValue(child as LightningChartUltimate))
                                {
                                    remChildren.Add(child);
                                    remParentChildren.Add(chartObj);
                                }
                            }
                            foreach (object child in remChildren)
                            {
                                LightningChartUltimate lightningChartUltimate = child as LightningChartUltimate;
                                if (lightningChartUltimate != null)
                                {
                                    LightningChartUnsubscribe(lightningChartUltimate);
                                    grid.Children.Remove(lightningChartUltimate);
                                    // The chart is taken out of the grid before its data and the
                                    // chart itself are disposed.
                                    DisposeAndClearChartData(lightningChartUltimate);
                                    lightningChartUltimate.Dispose();
                                }
                            }
                        }
                    }
                }
                foreach (object child in remParentChildren)
                {
                    m_TabControl.Items.Remove(child);
                }
                // Keeps the tab whose header contains "GNSS", the last such tab if there are
                // several. It is put back after Clear, so every other tab goes, not only those
                // found above.
                TabItem gnssPlotTabItem = null;
                foreach (object obj in m_TabControl.Items)
                {
                    TabItem item2d = obj as TabItem;
                    if (item2d != null)
                    {
                        if (!item2d.Header.ToString().Contains("GNSS"))
                        {
                            item2d = null;
                        }
                        else
                        {
                            gnssPlotTabItem = item2d;
                        }
                    }
                }
                m_TabControl.Items.Clear();
                if (gnssPlotTabItem != null)
                {
                    m_TabControl.Items.Add(gnssPlotTabItem);
                }
                // Every chart that has rendered at least once is in this set, so this pass also
                // reaches charts not held in the four dictionaries. Their legend boxes are
                // disposed before the chart.
                foreach (LightningChartUltimate chart in m_legendAdjusted)
                {
                    if (chart != null)
                    {
                        LightningChartUnsubscribe(chart);
                        if (chart.ViewXY != null && chart.ViewXY.LegendBoxes != null)
                        {
                            DisposeAllAndClear(chart.ViewXY.LegendBoxes);
                        }
                        chart.Dispose();
                    }
                }
                // Once cleared, the Get*Images methods return empty dictionaries until plots are
                // added again.
                m_BackplotBefore.Clear();
                m_BackplotAfter.Clear();
                m_PointCloudBefore.Clear();
                m_PointCloudAfter.Clear();
                m_legendAdjusted.Clear();

                // Detaches handlers from whatever charts the GNSS grid holds before the grid is
                // emptied.
                foreach (object obj in m_GNSSPlotGrid.Children)
                {
                    LightningChartUltimate lcu = obj as LightningChartUltimate;
                    if (lcu != null)
                    {
                        LightningChartUnsubscribe(lcu);
                    }
                }
                m_GNSSPlotGrid.Children.Remove(m_GNSSPlot);
                m_GNSSPlotGrid.Children.Clear();
                // Drops the selection, which may refer to a tab that was removed above.
                if (m_TabControl.SelectedItem != null)
                {
                    m_TabControl.SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81137);
            }
        }

        /// <summary>
        /// Disposes the contents of a chart's views without disposing the chart itself. It clears
        /// the XY axes and series, each freeform series' markers, points and tag, and the
        /// annotations, and then the 3D series and annotations.
        /// </summary>
        private void DisposeAndClearChartData(LightningChartUltimate lcu)
        {
            try
            {
                if (lcu != null)
                {
                    if (lcu.ViewXY != null)
                    {
                        DisposeAllAndClear(lcu.ViewXY.YAxes);
                        DisposeAllAndClear(lcu.ViewXY.XAxes);
                        DisposeAllAndClear(lcu.ViewXY.PointLineSeries);
                        foreach (var item in lcu.ViewXY.FreeformPointLineSeries)
                        {
                            DisposeAllAndClear(item.SeriesEventMarkers);
                            // OwnerView is the view the series was built on, which for the series
                            // made here is lcu.ViewXY. These calls reach the same lists as the
                            // surrounding ones, so after the first series they find those lists
                            // already empty.
                            DisposeAllAndClear(item.OwnerView.Annotations);
                            DisposeAllAndClear(item.OwnerView.XAxes);
                            DisposeAllAndClear(item.OwnerView.YAxes);
                            DisposeAllAndClear(item.OwnerView.PointLineSeries);
                            //Release instance of Points array (can get big with large instances of lcu)
                            item.Points = null;
                            // Clearing Tag drops the series' link back to whatever was stored on
                            // it.
                            item.Tag = null;
                        }
                        DisposeAllAndClear(lcu.ViewXY.FreeformPointLineSeries);
                        DisposeAllAndClear(lcu.ViewXY.Annotations);
                    }

                    if (lcu.ViewXY != null)
                    {
                        DisposeAllAndClear(lcu.View3D.PointLineSeries3D);
                        DisposeAllAndClear(lcu.View3D.Annotations);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81138);
            }
        }




        /// <summary>
        /// Empties a list, disposing each item. Items are taken from the end so RemoveAt never
        /// shifts elements, and each item is removed before it is disposed, so the list never holds
        /// a disposed item. Null entries are skipped. If a Dispose throws, the exception is logged
        /// and the remaining items stay in the list.
        /// </summary>
        public static void DisposeAllAndClear<T>(List<T> list) where T : IDisposable
        {
            if (list == null) return;

            try
            {
                while (list.Count > 0)
                {
                    int end = list.Count - 1;
                    T item = list[end];
                    list.RemoveAt(end);
                    item?.Dispose();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81139);
            }
        }

        /// <summary>
        /// Only hide the window when closing, as we need to keep
        /// it to redisplay when the beacons are selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancelling keeps the window instance alive for later use. Note that
                // PlotsWindowClosing also runs on the same Closing event.
                e.Cancel = true;
                Hide();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81142);
            }
        }



        #region 3D plots
        public void AddPointCloudBefore(Dictionary<long, List<BeaPos>> beforeData, long beaconUID)
        {
            try
            {
                // Each call adds a new 3D tab. The dictionary keeps the latest chart for this
                // beacon for GetCloudBeforeImages.
                m_PointCloudBefore[beaconUID] = AddPointCloud("Before", beforeData, beaconUID);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81143);
            }
        }

        public void AddPointCloudAfter(Dictionary<long, List<BeaPos>> afterData, long beaconUID)
        {
            try
            {
                // Same as the before variant, stored in m_PointCloudAfter for GetCloudAfterImages.
                m_PointCloudAfter[beaconUID] = AddPointCloud("After", afterData, beaconUID);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81144);
            }
        }

        /// <summary>
        /// Builds a 3D point cloud tab for one beacon: a new tab and grid, a chart with View3D
        /// active, one sphere series per BeaPos, axes framed as a cube around all the points and a
        /// Reset View button overlaid in the same grid. Mouse rotation, pan and built-in wheel zoom
        /// are disabled; the view changes only through the click, wheel and reset handlers here. As
        /// with the backplots, the chart is returned even when building fails part way.
        /// </summary>
        private LightningChartUltimate AddPointCloud(string sName, Dictionary<long, List<BeaPos>> data, long beaconUID)
        {
            LightningChartUltimate pointCloud = new LightningChartUltimate();
            try
            {
                pointCloud.ChartRenderOptions.AntiAliasLevel = 1;
                pointCloud.ChartRenderOptions.DeviceType = RendererDeviceType.Software;
                pointCloud.ChartRenderOptions.GPUPreference = GPUPreference.Performance;
                pointCloud.ChartMessage += ChartMessageHandler;

                string sBeaconUID = m_data.GetBeaconName(beaconUID);
                TabItem newtab = new TabItem();
                newtab.Header = "3D " + sName + " " + sBeaconUID;
                newtab.Background = Brushes.Black;
                m_TabControl.Items.Add(newtab);
                newtab.IsSelected = true;
                m_TabControl.SelectedItem = newtab;

                Grid newGrid = new Grid();
                newGrid.Background = Brushes.Black;
                newGrid.Margin = new Thickness(0);
                newtab.Content = newGrid;

                // Update margins once the axis labels are rendered
                pointCloud.AfterRendering += chart_AfterRendering;

                pointCloud.BeginUpdate();

                pointCloud.ActiveView = ActiveView.View3D;
                // Equal box dimensions make equal axis spans show as a cube, which the equal
                // half-ranges below rely on.
                pointCloud.View3D.Dimensions.X = 100;
                pointCloud.View3D.Dimensions.Y = 100;
                pointCloud.View3D.Dimensions.Z = 100;
                pointCloud.View3D.ClipContents = true;
                // Integer arithmetic gives (-40, 60, -40). Index 1 assumes the 3D view has at
                // least two lights.
                pointCloud.View3D.Lights[1].Location.SetValues(-100 * 2 / 5, 100 * 3 / 5, -100 * 2 / 5);

                // The title and chart background are what show in the 3D view. The ViewXY settings
                // that StylePlot also makes are not shown while View3D is active.
                StylePlotBlack(pointCloud);

                pointCloud.Title.Text = "Backplot - " + sName + " (" + sBeaconUID + ")";
                LegendBox3D legendBox = pointCloud.View3D.LegendBox;
                legendBox.Layout = LegendBoxLayout.Vertical;
                legendBox.Position = LegendBoxPosition.TopRight;
                legendBox.Offset.SetValues(0, 20);
                legendBox.MouseInteraction = true;
                legendBox.MoveByMouse = false;
                legendBox.MouseHighlight = MouseOverHighlight.None;
                legendBox.AllowMouseResize = false;
                Color foregroundColor = Colors.SteelBlue; 
                Color backgroundColor = Colors.Black;
                legendBox.SeriesTitleColor = foregroundColor;
                legendBox.BorderColor = foregroundColor;
                legendBox.CheckBoxColor = foregroundColor;
                legendBox.Shadow.Visible = false;
                legendBox.Fill.GradientFill = GradientFill.Solid;
                legendBox.Fill.Color = backgroundColor;
                legendBox.CategoryColor = foregroundColor;
                legendBox.BorderWidth = 1;
                // Turning off all three mouse-button actions stops the library rotating, panning
                // or zooming the camera with the mouse.
                pointCloud.View3D.ZoomPanOptions.LeftMouseButtonAction = MouseButtonAction3D.None;
                pointCloud.View3D.ZoomPanOptions.MiddleMouseButtonAction = MouseButtonAction3D.None;
                pointCloud.View3D.ZoomPanOptions.RightMouseButtonAction = MouseButtonAction3D.None;



                AxisX3D axisX = pointCloud.View3D.XAxisPrimary3D;
                AxisY3D axisY = pointCloud.View3D.YAxisPrimary3D;
                AxisZ3D axisZ = pointCloud.View3D.ZAxisPrimary3D;

                // These titles match AddPointCloudSeries, which puts m_Ned row 0 on X, row 2 on Y
                // and row 1 on Z.
                axisX.Title.Text = "North";
                axisY.Title.Text = "Height";
                axisZ.Title.Text = "East";
                axisX.MouseScaling = false;
                axisY.MouseScaling = false;
                axisZ.MouseScaling = false;
                axisX.MouseScrolling = false;
                axisY.MouseScrolling = false;
                axisZ.MouseScrolling = false;
                axisX.MouseInteraction = true;
                axisX.Title.MouseInteraction = false;
                axisY.MouseInteraction = true;
                axisY.Title.MouseInteraction = false;
                axisZ.MouseInteraction = true;
                axisZ.Title.MouseInteraction = false;
                // Black grid lines on the black background leave the major grid invisible.
                axisX.MajorGrid.Color = Colors.Black;
                axisY.MajorGrid.Color = Colors.Black;
                axisZ.MajorGrid.Color = Colors.Black;
                
                // Shared across all the series, so the framing below covers every point of every
                // dataset for this beacon.
                MinMaxDimensions minMax = new MinMaxDimensions();

                List<BeaPos> dataSets = data[beaconUID];

                for (int sg = 0; sg < dataSets.Count; sg++)
                {
                    BeaPos dataSet = dataSets[sg];
                    int i = dataSet.m_Index;
                    AddPointCloudSeries(pointCloud, dataSet, m_colors[i], m_data.DataSets[i], minMax);
                }

                // Centre the view and scale it to the max cloud dimension
                double rangeX = minMax.MaxX - minMax.MinX;
                double rangeY = minMax.MaxY - minMax.MinY;
                double rangeZ = minMax.MaxZ - minMax.MinZ;

                double middleX = (minMax.MaxX + minMax.MinX) / 2.0;
                double middleY = (minMax.MaxY + minMax.MinY) / 2.0;
                double middleZ = (minMax.MaxZ + minMax.MinZ) / 2.0;

                double halfRange = Math.Max(rangeX, Math.Max(rangeY, rangeZ)) / 2.0;

                axisX.Minimum = middleX - halfRange;
                axisX.Maximum = middleX + halfRange;
                axisY.Minimum = middleY - halfRange;
                axisY.Maximum = middleY + halfRange;
                axisZ.Minimum = middleZ - halfRange;
                axisZ.Maximum = middleZ + halfRange;

                // Handle by drag box
                pointCloud.KeyDown += MChart1OnKeyDown;

                // Only deal with our own mouse scrolling
                pointCloud.View3D.ZoomPanOptions.MouseWheelZoomEnabled = false;
                // The library's wheel zoom is turned off above, so Chart3D_MouseWheel is the only
                // zoom.
                pointCloud.PreviewMouseWheel += Chart3D_MouseWheel;

                newGrid.Children.Add(pointCloud);

                // Reset view button
                WpfStandardButton resetButton = new WpfStandardButton();
                resetButton.Width = 85;
                resetButton.Height = 32;
                resetButton.Text = "Reset View";
                var resetMargin = new Thickness(0, 0, 5, 5);
                resetButton.Margin = resetMargin;
                resetButton.HorizontalAlignment = HorizontalAlignment.Right;
                resetButton.VerticalAlignment = VerticalAlignment.Bottom;
                resetButton.Click += ResetButtonOnClick;
                newGrid.Children.Add(resetButton);



            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81145);
            }
            finally
            {
                pointCloud.EndUpdate();
            }
            // Returned even after an exception, so the caller stores whatever was built.
            return pointCloud;
        }

        /// <summary>
        /// Locates the first chart in the button's parent grid and resets it. Clicks from anything
        /// other than a WpfStandardButton in a Grid do nothing.
        /// </summary>
        private void ResetButtonOnClick(object sender, EventArgs eventArgs)
        {
            try
            {
                WpfStandardButton resetbutton = sender as WpfStandardButton;
                if (resetbutton != null)
                {
                    Grid textGrid = resetbutton.Parent as Grid;
                    if (textGrid != null)
                    {
                        foreach (var obj in textGrid.Children)
                        {
                            if (obj is LightningChartUltimate)
                            {
                                Reset3DView(obj as LightningChartUltimate);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81146);
            }
        }

        /// <summary>
        /// Puts the camera back at fixed rotations and reframes all the series of the chart as a
        /// cube, with the same arithmetic AddPointCloud uses when it first builds the chart.
        /// </summary>
        private void Reset3DView(LightningChartUltimate chart)
        {
            if (chart != null)
            {
                try
                {
                    chart.BeginUpdate();

                    AxisX3D axisX = chart.View3D.XAxisPrimary3D;
                    AxisY3D axisY = chart.View3D.YAxisPrimary3D;
                    AxisZ3D axisZ = chart.View3D.ZAxisPrimary3D;

                    // Reset view 
                    chart.View3D.Camera.RotationX = 20;
                    chart.View3D.Camera.RotationY = -25;
                    chart.View3D.Camera.RotationZ = 0;

                    MinMaxDimensions minMax = new MinMaxDimensions();

                    foreach (PointLineSeries3D series3D in chart.View3D.PointLineSeries3D)
                    {
                        // Series with no points are skipped, so they don't affect the bounds.
                        if (series3D != null && series3D.PointCount > 0)
                        {
                            int count = series3D.PointCount;
                            SeriesPoint3D[] points = series3D.Points;
                            for (int point = 0; point < count; point++)
                            {
                                minMax.Update(points[point].X, points[point].Y, points[point].Z);
                            }
                        }
                    }

                    // Centre the view and scale it to the max cloud dimension
                    double rangeX = minMax.MaxX - minMax.MinX;
                    double rangeY = minMax.MaxY - minMax.MinY;
                    double rangeZ = minMax.MaxZ - minMax.MinZ;

                    double middleX = (minMax.MaxX + minMax.MinX) / 2.0;
                    double middleY = (minMax.MaxY + minMax.MinY) / 2.0;
                    double middleZ = (minMax.MaxZ + minMax.MinZ) / 2.0;

                    double halfRange = Math.Max(rangeX, Math.Max(rangeY, rangeZ)) / 2.0;

                    axisX.Minimum = middleX - halfRange;
                    axisX.Maximum = middleX + halfRange;
                    axisY.Minimum = middleY - halfRange;
                    axisY.Maximum = middleY + halfRange;
                    axisZ.Minimum = middleZ - halfRange;
                    axisZ.Maximum = middleZ + halfRange;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "CASIUS Exception", 81147);
                }
                finally
                {
                    chart.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Adds one BeaPos as unit-sized spheres in the dataset's colour and widens the shared
        /// bounds with every point, so the caller can frame the whole cloud.
        /// </summary>
        private void AddPointCloudSeries(LightningChartUltimate pointCloud, BeaPos dataSet, Color color, Casius2XMLFileDataSet set, MinMaxDimensions minMax)
        {
            try
            {
                PointLineSeries3D series = new PointLineSeries3D(pointCloud.View3D, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary)
                {
                    Visible = true,
                    LineVisible = false,
                    PointsVisible = true,
                    Title = { Text = set.SeriesName },
                    PointStyle = { Shape3D = PointShape3D.Sphere, Size3D = { X = 1, Y = 1, Z = 1 } },
                    Material =
                    {
                        DiffuseColor = color,
                        SpecularColor = Colors.White,
                        SpecularPower = 20
                    },
                    MouseInteraction = true,
                    MouseHighlight = MouseOverHighlight.None
                };

                int accepted = dataSet.m_Ned.ColumnCount;
                var points = new SeriesPoint3D[accepted];

                for (int i = 0; i < accepted; i++)
                {
                    // Row 0 goes on X (North), row 2 on Y (Height) and row 1 on Z (East).
                    points[i].X = dataSet.m_Ned[0, i];
                    points[i].Y = dataSet.m_Ned[2, i];
                    points[i].Z = dataSet.m_Ned[1, i];
				
					minMax.Update(points[i].X, points[i].Y, points[i].Z);
                }

                // Subscribed once per series, so a chart with several series runs
                // Chart3D_MouseClick once per series on each click. Every run centres on the same
                // hit point with the same span, so the result is the same as a single run.
                pointCloud.MouseClick += Chart3D_MouseClick;

                // Assign points to the series
                series.Points = points;

                // Add series to chart
                pointCloud.View3D.PointLineSeries3D.Add(series);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81148);
            }
        }

        /// <summary>
        /// Centres the 3D view on the point clicked in a series. The new half-range is half the
        /// largest current axis span, so the zoom level is kept and all three axes are made equal.
        /// For example, axes X 0..20, Y 0..10 and Z 0..10 give a half-range of 10, and a hit at (5,
        /// 2, 7) becomes X -5..15, Y -8..12 and Z -3..17.
        /// </summary>
        private void Chart3D_MouseClick(object sender, MouseButtonEventArgs e)
        {
            LightningChartUltimate lightningPointCloud = sender as LightningChartUltimate;
            if (lightningPointCloud != null)
            {
                try
                {
                    lightningPointCloud.BeginUpdate();
                    object activeMouseOverObject = lightningPointCloud.GetActiveMouseOverObject();
                    if (activeMouseOverObject is PointLineSeries3D)
                    {
                        PointLineSeries3D series = activeMouseOverObject as PointLineSeries3D;

                        // Identified hit point
                        int index = series.LastMouseHitTestIndex;
                        // LastMouseHitTestIndex is the index, within the hovered series, of the
                        // point under the mouse.
                        var hitPoint = series.Points[index];

                        // Select the section of points close to the one clicked
                        AxisX3D axisX = lightningPointCloud.View3D.XAxisPrimary3D;
                        AxisY3D axisY = lightningPointCloud.View3D.YAxisPrimary3D;
                        AxisZ3D axisZ = lightningPointCloud.View3D.ZAxisPrimary3D;

                        MinMaxDimensions minMax = new MinMaxDimensions();

                        int count = series.PointCount;
                        SeriesPoint3D[] points = series.Points;
                        for (int point = 0; point < count; point++)
                        {
                            minMax.Update(points[point].X, points[point].Y, points[point].Z);
                        }

                        // Centre the view on the clicked point, keeping the current range
                        double rangeX = axisX.Maximum - axisX.Minimum;
                        double rangeY = axisY.Maximum - axisY.Minimum;
                        double rangeZ = axisZ.Maximum - axisZ.Minimum;

                        double middleX = hitPoint.X;
                        double middleY = hitPoint.Y;
                        double middleZ = hitPoint.Z;

                        double halfRange = Math.Max(rangeX, Math.Max(rangeY, rangeZ)) / 2.0;

                        axisX.Minimum = middleX - halfRange;
                        axisX.Maximum = middleX + halfRange;
                        axisY.Minimum = middleY - halfRange;
                        axisY.Maximum = middleY + halfRange;
                        axisZ.Minimum = middleZ - halfRange;
                        axisZ.Maximum = middleZ + halfRange;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "CASIUS Exception", 81149);
                }
                finally
                {
                    lightningPointCloud.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Zooms all three axes about the current view centre. Wheel up (positive Delta) scales the
        /// half-range by 0.9, and wheel down scales it by 1.1. The half-range is taken from the
        /// largest current span, so a half-range of 10 becomes 9 or 11 on every axis. Nothing
        /// changes unless the first 3D series has points; with no series at all, the index throws
        /// and the catch logs it.
        /// </summary>
        private void Chart3D_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            LightningChartUltimate lightningPointCloud = sender as LightningChartUltimate;
            if (lightningPointCloud != null)
            {
                try
                {
                    lightningPointCloud.BeginUpdate();
                    AxisX3D axisX = lightningPointCloud.View3D.XAxisPrimary3D;
                    AxisY3D axisY = lightningPointCloud.View3D.YAxisPrimary3D;
                    AxisZ3D axisZ = lightningPointCloud.View3D.ZAxisPrimary3D;
                    MinMaxDimensions minMax = new MinMaxDimensions();

                    PointLineSeries3D series = lightningPointCloud.View3D.PointLineSeries3D[0];
                    if (series != null && series.PointCount > 0)
                    {
                        int count = series.PointCount;
                        SeriesPoint3D[] points = series.Points;
                        for (int point = 0; point < count; point++)
                        {
                            minMax.Update(points[point].X, points[point].Y, points[point].Z);
                        }

                        // Zoom about the centre of the current view
                        double rangeX = axisX.Maximum - axisX.Minimum;
                        double rangeY = axisY.Maximum - axisY.Minimum;
                        double rangeZ = axisZ.Maximum - axisZ.Minimum;

                        double middleX = (axisX.Maximum + axisX.Minimum) / 2.0;
                        double middleY = (axisY.Maximum + axisY.Minimum) / 2.0;
                        double middleZ = (axisZ.Maximum + axisZ.Minimum) / 2.0;

                        double halfRange = Math.Max(rangeX, Math.Max(rangeY, rangeZ)) / 2.0;

                        // The default of 1.1 covers zero and negative Delta, so only a positive
                        // Delta zooms in.
                        double zoomRatio = 1.1;
                        if (e.Delta > 0)
                        {
                            zoomRatio = 0.9;
                        }

                        axisX.Minimum = middleX - halfRange * zoomRatio;
                        axisX.Maximum = middleX + halfRange * zoomRatio;
                        axisY.Minimum = middleY - halfRange * zoomRatio;
                        axisY.Maximum = middleY + halfRange * zoomRatio;
                        axisZ.Minimum = middleZ - halfRange * zoomRatio;
                        axisZ.Maximum = middleZ + halfRange * zoomRatio;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "CASIUS Exception", 81150);
                }
                finally
                {
                    lightningPointCloud.EndUpdate();
                }
            }
        }
        #endregion



        /// <summary>
        /// Handle chart message
        /// </summary>
        /// <param name="info"></param>
        private void ChartMessageHandler(ChartMessageInfo info)
        {
            // We want just errors etc

            if (info.MessageSeverity == MessageSeverity.Debug || info.MessageSeverity == MessageSeverity.Information)
            {
                return;
            }

            // Source is given only as its type name, and the null-conditional keeps a null Source
            // from throwing.
            string detail = string.Format("LightningChart MessageType=[{0}] Source=[{1}] Details=[{2}]", info.MessageType, info.Source?.GetType(), info.Details);

            try
            {
                string sDiagFolder = FolderHelper.GetPublicFolderPath() + @"\Ixmebex\" + ProductSettings.InstallName + @"\System\Arction\";
                if (!System.IO.Directory.Exists(sDiagFolder))
                {
                    // The folder is created before any report file is written into it.
                    System.IO.Directory.CreateDirectory(sDiagFolder);
                }

                EventLogEntryType entryType;
                switch (info.MessageSeverity)
                {
                    case MessageSeverity.Information:
                        entryType = EventLogEntryType.Information;
                        break;
                    case MessageSeverity.Warning:
                        entryType = EventLogEntryType.Warning;
                        break;
                    case MessageSeverity.Error:
                        entryType = EventLogEntryType.Error;

                        // Gathers every category except saved files. Each severity writes its own
                        // file name, so a later message of the same severity overwrites the
                        // earlier report.
                        ChartTools.GatherApplicationInformation(
                            ChartTools.GatherDataOptions.All & ~ChartTools.GatherDataOptions.SavedFiles,
                            info.Chart, sDiagFolder, "LCUsupportInfo_RecoverableError.txt");
                        // The flag is static, so it is shared by every instance and is consumed by
                        // whichever call reaches the block below first.
                        s_bDoDxDiag = true;

                        break;
                    case MessageSeverity.UnrecoverableError:
                        entryType = EventLogEntryType.Error;
                        ChartTools.GatherApplicationInformation(
                            ChartTools.GatherDataOptions.All & ~ChartTools.GatherDataOptions.SavedFiles,
                            info.Chart, sDiagFolder, "LCUsupportInfo_UnrecoverableError.txt");
                        s_bDoDxDiag = true;
                        break;
                    case MessageSeverity.Critical:
                        entryType = EventLogEntryType.Error;

                        ChartTools.GatherApplicationInformation(
                            ChartTools.GatherDataOptions.All & ~ChartTools.GatherDataOptions.SavedFiles,
                            info.Chart, sDiagFolder, "LCUsupportInfo_Critical.txt");
                        s_bDoDxDiag = true;
                        break;
                    default:
                        entryType = EventLogEntryType.Warning;
                        break;
                }

                // Any internal exception forces Error entry type, whatever the severity mapped
                // above.
                if (info.InternalError != null)
                {
                    entryType = EventLogEntryType.Error;
                }
      
                if (s_bDoDxDiag)
                {
                    try
                    {
                        // Cleared before the launch, so a failed start does not retry on every
                        // later message.
                        s_bDoDxDiag = false;
                        Process dxDiagProcess = new Process();
                        dxDiagProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        dxDiagProcess.StartInfo.FileName = "dxdiag.exe";
                        dxDiagProcess.StartInfo.UseShellExecute = true;
                        // The runas verb asks the shell to start dxdiag elevated, which is why
                        // UseShellExecute is true.
                        dxDiagProcess.StartInfo.Verb = "runas";
                        string sDxDiagFile = sDiagFolder + @"DxDiag.txt";
                        // /t writes dxdiag's report as text to DxDiag.txt in the same diagnostics
                        // folder.
                        dxDiagProcess.StartInfo.Arguments = " /whql:off  /t " + '"' + sDxDiagFile + '"';
                        dxDiagProcess.Start();
                    }
                    catch (Exception ex1)
                    {
                        WindowsEvent.Log(ex1);
                    }
                }


                // Logs the internal exception (possibly null) with the formatted detail and the
                // library's stack trace, under the chosen entry type.
                WindowsEvent.Log(info.InternalError, detail + "\n\n" + info.StackTrace, 81151, entryType);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Lightens a series' marker tint while it is highlighted and restores it from Color1
        /// afterwards. This relies on SetSeriesMarkerCross storing the original colour in Color1.
        /// Each highlight lightens the current tint, not the original.
        /// </summary>
        private void Series_HighlightedStateChanged(object sender, HighlightedStateEventArgs e)
        {
            try
            {
                FreeformPointLineSeries updatedSeries = sender as FreeformPointLineSeries;
                if (updatedSeries != null)
                {
                    if (e.IsHighlighted)
                    {
                        updatedSeries.PointStyle.BitmapImageTintColor = HighlightColorValue(updatedSeries.PointStyle.BitmapImageTintColor);
                    }
                    else
                    {
                        updatedSeries.PointStyle.BitmapImageTintColor = updatedSeries.PointStyle.Color1;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81152);
            }
        }

        /// <summary>
        /// Lightens a colour with the Windows Forms ControlPaint.Light, converting to a
        /// System.Drawing colour and back, with alpha carried across both ways. If anything throws,
        /// the unchanged copy made first is returned.
        /// </summary>
        private Color HighlightColorValue(Color originalColor)
        {
            Color result = Color.FromArgb(originalColor.A, originalColor.R, originalColor.G, originalColor.B);
            try
            {
                System.Drawing.Color lightenedColor = System.Windows.Forms.ControlPaint.Light(System.Drawing.Color.FromArgb(originalColor.A, originalColor.R, originalColor.G, originalColor.B));
                result = Color.FromArgb(lightenedColor.A, lightenedColor.R, lightenedColor.G, lightenedColor.B);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "CASIUS Exception", 81153);
            }
            return result;
        }

        /// <summary>
        /// Wired to SelectionChanged in the XAML. It has no body, so tab changes trigger nothing
        /// here.
        /// </summary>
        private void M_TabControl_OnSelected(object sender, RoutedEventArgs e)
        {
        }
    }
}
