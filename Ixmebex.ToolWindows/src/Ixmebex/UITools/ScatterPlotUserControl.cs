/*
 * Collects position fixes, plots each one on the scatter chart, and keeps the average-position
 * marker, the 1DRMS/2DRMS watch circles, the statistic boxes and the depth histogram in step with
 * them. Callers feed fixes with AddFixPoint and then call UpdateStatistics. AddFixPoint recounts,
 * for every fix, how many other fixes lie farther away than the rejection distance.
 * ReCalculateStatistics then rejects fixes whose count is too high, averages the rest, derives
 * 1DRMS from the average, and updates the chart and boxes. The outlier check box and the rejection
 * slider re-run both steps. The histogram is created in OnLoad and released in UnSubscribe, so
 * histogram calls made outside that window do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Windows;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UIControls;

namespace Ixmebex.UITools
{
    public partial class ScatterPlotUserControl : BaseUserControl
    {
        /// <summary>
        /// Raised by the Add Waypoint button with the current average fix, and only while that
        /// average is valid.
        /// </summary>
        public delegate void AddWaypointDelegate(FixPoint fp);
        public event AddWaypointDelegate AddWaypointEvent;

        /// <summary>
        /// Identifies the average-position marker on the chart and is also the point ID given to
        /// each average FixPoint built in CalculateAverageOfFixPointsWithinProximity.
        /// </summary>
        private readonly long m_AvgUID;
        private HistogramControl m_Histogram;
        private MetricsForm m_MetricsForm = null;

        /// <summary>
        /// Rebuilt on every statistics pass, and invalid when no fix survives rejection.
        /// </summary>
        public FixPoint AveragePosition { get; set; }
        public double OneDRMS_Units { get; set; }
        public double TwoDRMS_Units { get; set; }
        public double OneDRMS_PercentOfDepth { get; set; }
        public double TwoDRMS_PercentOfDepth { get; set; }
        /// <summary>
        /// Used and Rejected always add up to the number of fixes held when the statistics were
        /// last calculated.
        /// </summary>
        public int Used { get; set; }
        public int Rejected { get; set; }

        /// <summary>
        /// When this is false every proximity count stays zero, so no fix can be rejected.
        /// </summary>
        public bool RejectionUsed => m_CheckProximityCheckBox.Checked;

        /// <summary>
        /// The getter also writes the percentage into the read-only percent-of-depth box, so that
        /// box is only refreshed when a proximity recount reads this property.
        /// </summary>
        public double RejectionPercent
        {
            get
            {
                double dPos = ConvertSliderPositionToPercent(m_RejectionSlider.SliderPosition);
                // Keeps the displayed percentage matched to the value that is about to be used for
                // the threshold.
                m_PercentOfDepthNumericBox.Value = dPos;
                return dPos;
            }
        }

        /// <summary>
        /// The slider covers a percentage range of 0.05 × 200 down to 0.05, that is from 10% down
        /// to 0.05%, on a logarithmic scale.
        /// </summary>
        private static readonly double ScaledMax = 200;
        private static readonly double Log10ScaledMax = Math.Log10(ScaledMax);

        /// <summary>
        /// Position 0 gives 0.05 × 10^2.301 = 10%, position 1 gives 0.05%, and the designer default
        /// of 0.5 gives 0.05 × √200 ≈ 0.707%. A larger position therefore means a smaller distance,
        /// which rejects more fixes.
        /// </summary>
        private double ConvertSliderPositionToPercent(double dSliderPos)
        {
            return 0.05 * Math.Pow(10.0, Log10ScaledMax * (1.0 - dSliderPos));
        }

        /// <summary>
        /// Inverse of ConvertSliderPositionToPercent: 10% gives (2.301 − log10(200)) / 2.301 = 0,
        /// and 0.05% gives 1.
        /// </summary>
        private double ConvertPercentToSliderPosition(double dPercent)
        {
            return (Log10ScaledMax - Math.Log10(dPercent / 0.05)) / Log10ScaledMax;
        }

        /// <summary>
        /// Fixes are kept in arrival order, and the first fix's depth sets the rejection distance
        /// for all of them.
        /// </summary>
        private List<FixPoint> m_fixPoints = new List<FixPoint>(20000);
        /// <summary>
        /// A fix is rejected when it lies too far from more than this percentage of the total fix
        /// count.
        /// </summary>
        private int m_percentOutsideProximityThreshold = 50;

        public ScatterPlotUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chart must be initialised before its display properties are set. Every failure is
        /// logged and swallowed, so a failed load leaves the control partly set up.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                // Must run before any chart property or object call below.
                m_ScatterChart.Initialize();
                m_ScatterChart.ContextMenuEvent += M_ScatterChart_ContextMenuEvent;
                m_ScatterChart.AllowPanning = false;
                m_ScatterChart.ShowScaleBar = true;
                m_ScatterChart.ChartOrientation = ChartOrientation.NorthUp;
                m_ScatterChart.InteractionMode = UIMode.Normal;
                m_ScatterChart.ShowMiniNorthUpSymbol = false;
                m_ScatterChart.ShowPinSymbol = false;

                m_ScatterChart.MinObjectSpanMetresWhenZoomingToFit = 0.5;

                m_ScatterChart.ZoomToFit();

                m_ScatterChart.Unit = ConvertUnitValueToChartUnit(DisplayUnits.CurrentDistanceUnits);

                // The slider only takes effect once outlier rejection is checked, and the button
                // only once a valid average exists. Their CheckedChanged handler and the averaging
                // code enable them later.
                m_RejectionSlider.Enabled = false;
                m_AddWaypointButton.Enabled = false;

                SettingDayTimeColorsChanged();

                // Setting this fires its CheckedChanged handler, which turns panning off so the
                // chart stays centred.
                m_LockChartCentreCheckBox.Checked = true;

                // Until this runs m_Histogram is null, which is why the histogram calls elsewhere
                // use the null-conditional operator.
                m_Histogram = new HistogramControl();
                m_elementHost.Child = m_Histogram;

                DisplayUnits.ChangedEvent += DisplayUnits_ChangedEvent;

                // last
                base.OnLoad(e);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The chart and the histogram both show distances in display units, so both are refreshed
        /// whenever the distance unit changes.
        /// </summary>
        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            try
            {
                m_ScatterChart.Unit = ConvertUnitValueToChartUnit(DisplayUnits.CurrentDistanceUnits);

                // The histogram bin edges are converted to display units, so they must be rebuilt
                // in the new unit.
                CalculateDepthHistogram();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Tears down in reverse order of OnLoad: it unhooks the units event first so no refresh
        /// runs against a chart or histogram being released. Nothing in this class sets up the
        /// control again afterwards.
        /// </summary>
        public override void UnSubscribe()
        {
            DisplayUnits.ChangedEvent -= DisplayUnits_ChangedEvent;

            if (m_MetricsForm != null)
            {
                m_MetricsForm.Close();
                m_MetricsForm = null;
            }

            m_ScatterChart.RemoveAllObjects(true);
            m_ScatterChart.ContextMenuEvent -= M_ScatterChart_ContextMenuEvent;

            m_ScatterChart.ClearChart();
            m_ScatterChart.Uninitialise();

            // The histogram is detached from its host before it is uninitialised and dropped.
            m_elementHost.Child = null;
            m_Histogram.Uninitialise();
            m_Histogram = null;

            base.UnSubscribe();
        }

        private void M_ScatterChart_ContextMenuEvent(long uid, Ixmebex.UI.ObjectType type, Ixmebex.UI.Point2D modelMetres, System.Drawing.Point screenPoint)
        {
        }

        /// <summary>
        /// Read on every averaging pass, so a new value applies from the next statistics
        /// recalculation.
        /// </summary>
        public int PercentOutsideProximityThreshold { 
            get => m_percentOutsideProximityThreshold;
            set => m_percentOutsideProximityThreshold = value; 
        }

        /// <summary>
        /// Empties the fix list first, so any statistics pass that runs later sees no fixes.
        /// </summary>
        public void ClearAll()
        {
            // delete all the pings and the average
            m_fixPoints.Clear();
            AveragePosition = CalculateAverageOfFixPointsWithinProximity();
            ClearAllExceptFixPointArray();
        }

        /// <summary>
        /// Resets the display only: the chart objects, the histogram bars and every statistic box
        /// are set to NaN or emptied.
        /// </summary>
        private void ClearAllExceptFixPointArray()
        {
            try
            {
                m_ScatterChart.ClearChart();

                m_Histogram?.Clear();

                // statistics for 1-2DRMS
                m_1DRMSDistanceBox.Distance = Double.NaN;
                m_2DRMSDistanceBox.Distance = Double.NaN;
                m_PercentDepth1DRMS_NumericBox.Value = Double.NaN;
                m_PercentDepth2DRMS_NumericBox.Value = Double.NaN;
                m_NumberUsedNumericBox.Value = Double.NaN;
                m_NumberRejectedNumericBox.Value = Double.NaN;

                // statistics for position
                m_xyzPositionBox.X = Double.NaN;
                m_xyzPositionBox.Y = Double.NaN;
                m_xyzPositionBox.Z = Double.NaN;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Only the proximity counts are recomputed here. The average, the rejection flags and the
        /// statistic boxes stay stale until UpdateStatistics is called.
        /// </summary>
        public void AddFixPoint(FixPoint fp)
        {
            try
            {
                m_fixPoints.Add(fp);
                // Every pair is recounted, so adding the n-th fix costs on the order of n²/2
                // distance checks.
                ReCalculateAllProximityCounts();

                m_ScatterChart.AddObject(fp.PointID, UI.ObjectType.TARGET_FIX, "", new UI.Point2D(fp.X, fp.Y), -1L, false);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Call this after AddFixPoint to bring the average, the 1DRMS/2DRMS values and the
        /// histogram up to date.
        /// </summary>
        public void UpdateStatistics()
        {
            try
            {
                ReCalculateStatistics();

                // update the extents only when there is one point and every 40th point
                if (m_fixPoints.Count == 1 || (m_fixPoints.Count % 40) == 0)
                {
                    // Runs only at 1, 40, 80 … fixes, so the chart offset follows the data without
                    // being recomputed for every fix.
                    m_ScatterChart.CalculateGlobalOffsetMetresFromExtents();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Removes each matching fix from the chart and from the list, then recounts the
        /// proximity counts and recalculates the statistics.
        /// </summary>
        public void RemoveAllFixPointsForLeg(long legID)
        {
            try
            {
                // remove all the fix points of the given leg
                for (int i = m_fixPoints.Count - 1; i >= 0; i--)
                {
                    // Walking backwards means RemoveAt never shifts an entry that has not been
                    // visited yet.
                    FixPoint fp = m_fixPoints[i];

                    if (fp.LegID == legID)
                    {
                        m_ScatterChart.RemoveObject(fp.PointID, true);
                        m_fixPoints.RemoveAt(i);
                    }
                }

                // Fixes are removed from the chart with a flag set to true here, while the average
                // marker elsewhere is removed with the flag set to false.
                ReCalculateAllProximityCounts();
                ReCalculateStatistics();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The order matters: averaging sets each fix's IsRejected flag, and Calculate1DRMS_Metres
        /// reads those flags. Any exception is logged and leaves the display partly updated.
        /// </summary>
        private void ReCalculateStatistics()
        {
            try
            {
                // Also marks each fix as used or rejected on the chart and updates the Used and
                // Rejected counts.
                AveragePosition = CalculateAverageOfFixPointsWithinProximity();

                CalculateDepthHistogram();

                // The average is invalid only when every fix was rejected or the list is empty.
                if (AveragePosition.IsValid)
                {
                    // plot the histogram
                    CalculateHistogramOfNotWithinProximityCounts();


                    // The marker is added and pinned the first time only. Later passes just move
                    // it.
                    if (m_ScatterChart.IsPresent(m_AvgUID))
                    {
                        m_ScatterChart.SetObjectPrimaryPosition(m_AvgUID, new UI.Point2D(AveragePosition.X, AveragePosition.Y));
                    }
                    else
                    {
                        m_ScatterChart.AddObject(m_AvgUID, UI.ObjectType.MEAN_FIX, "", new UI.Point2D(AveragePosition.X, AveragePosition.Y), -1);
                        m_ScatterChart.PinnedObject = m_AvgUID;
                    }

                    // 2DRMS is taken as exactly twice 1DRMS. For example, 1DRMS = 1.5 gives 2DRMS
                    // = 3.0.
                    OneDRMS_Units = Calculate1DRMS_Metres(AveragePosition);
                    TwoDRMS_Units = OneDRMS_Units * 2.0;

                    // push these into the editboxes
                    m_1DRMSDistanceBox.Distance = OneDRMS_Units;
                    m_2DRMSDistanceBox.Distance = TwoDRMS_Units;

                    // The values are relative to the absolute average depth. For example, 1DRMS
                    // 1.5 at Z = −300 gives 0.5%, and 2DRMS gives 1.0%.
                    OneDRMS_PercentOfDepth = OneDRMS_Units * 100.0 / Math.Abs(AveragePosition.Z);
                    TwoDRMS_PercentOfDepth = TwoDRMS_Units * 100.0 / Math.Abs(AveragePosition.Z);

                    m_PercentDepth1DRMS_NumericBox.Value = OneDRMS_PercentOfDepth;
                    m_PercentDepth2DRMS_NumericBox.Value = TwoDRMS_PercentOfDepth;


                    // add the double watch circle
                    m_ScatterChart.SetObjectDoubleWatchCircleRadius(m_AvgUID, OneDRMS_Units, TwoDRMS_Units);
                    // Draws two rings around the average marker with radii of 1DRMS and 2DRMS,
                    // labelled to match.
                    m_ScatterChart.SetObjectDoubleWatchCircleStatus(m_AvgUID, WatchStatus.TIMING_OK, WatchStatus.TIMING_OK);
                    m_ScatterChart.SetObjectDoubleWatchCircleVisibility(m_AvgUID, true);
                    m_ScatterChart.SetObjectDoubleWatchCircleLabels(m_AvgUID, "1DRMS", "2DRMS");
                }
                else
                {
                    // there are no valid points, so clear all
                    m_1DRMSDistanceBox.Distance = Double.NaN;
                    m_2DRMSDistanceBox.Distance = Double.NaN;
                    m_PercentDepth1DRMS_NumericBox.Value = Double.NaN;
                    m_PercentDepth2DRMS_NumericBox.Value = Double.NaN;

                    // remove it from the chart
                    m_ScatterChart.SetObjectDoubleWatchCircleVisibility(m_AvgUID, false);
                    // The marker is removed so that the next valid pass adds and pins it again.
                    m_ScatterChart.RemoveObject(m_AvgUID, false);
                }

                m_ScatterChart.RefreshAll();

                // set the X,Y
                m_xyzPositionBox.X = AveragePosition.X;
                m_xyzPositionBox.Y = AveragePosition.Y;
                // The third box shows the average's Depth property rather than its Z. When no fix
                // is used, all three boxes show NaN.
                m_xyzPositionBox.Z = AveragePosition.Depth;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Takes the sample standard deviation of the non-rejected fixes in X and in Y about the
        /// given average, using an n−1 divisor, then returns √(sX² + sY²). For example, fixes at
        /// (0,0) and (2,0) with an average of (1,0) give sumSqX = 2, sX = √2, sY = 0 and a result
        /// of ≈1.414. A failure is logged and 0 is returned.
        /// </summary>
        private double Calculate1DRMS_Metres(FixPoint pointAverage)
        {
            double result = 0;

            try
            {
                double sumSqX = 0;
                double sumSqY = 0;

                int totalFixCount = m_fixPoints.Count;

                int numberNotRejected = 0;

                for (int i = 0; i < totalFixCount; i++)
                {
                    FixPoint fp = m_fixPoints[i];

                    if (fp.IsRejected == false)
                    {
                        numberNotRejected++;

                        double xDiff = fp.X - pointAverage.X;
                        double yDiff = fp.Y - pointAverage.Y;

                        sumSqX += xDiff * xDiff;
                        sumSqY += yDiff * yDiff;
                    }
                }



                // Calculate 1DRMS

                double sX = 0;

                double sY = 0;

                // With zero or one used fix the divisor is forced to 1, so a single fix gives 0
                // rather than dividing by zero.
                double degreesOfFreedom = (numberNotRejected - 1);

                if (numberNotRejected <= 1)
                {
                    degreesOfFreedom = 1;
                }

                sX = Math.Sqrt(sumSqX / degreesOfFreedom);

                sY = Math.Sqrt(sumSqY / degreesOfFreedom);

                // Combines the two axis deviations into one horizontal figure.
                result = Math.Sqrt((sX * sX) + (sY * sY));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return result;
        }

        /// <summary>
        /// Decides rejection and the average in a single pass. The cutoff scales with the total fix
        /// count; for example, 10 fixes at 50% give a cutoff of 5, so a fix farther than the
        /// threshold from 6 or more of the other 9 is rejected. Returns null only if an exception
        /// occurs.
        /// </summary>
        private FixPoint CalculateAverageOfFixPointsWithinProximity()
        {
            FixPoint result = null;

            try
            {
                double x = 0.0;
                double y = 0.0;
                double z = 0.0;

                int totalFixCount = m_fixPoints.Count;

                // The integer cast truncates, so 3 fixes at 50% give a cutoff of 1.
                int notWithinProximityCountCutoff = (int)(PercentOutsideProximityThreshold * totalFixCount / 100.0);

                int numberNotRejected = 0;

                for (int i = 0; i < totalFixCount; i++)
                {
                    FixPoint fp = m_fixPoints[i];

                    // With rejection off, every count is 0 and passes the test, so all fixes are
                    // used.
                    if (fp.NotWithinProximityCount <= notWithinProximityCountCutoff)
                    {
                        x += fp.X;
                        y += fp.Y;
                        z += fp.Z;

                        numberNotRejected++;

                        // Sets the chart state and the fix flag together so the plot matches what
                        // Calculate1DRMS_Metres will use.
                        m_ScatterChart.SetObjectRejected(fp.PointID, false);
                        fp.IsRejected = false;
                    }
                    else
                    {
                        m_ScatterChart.SetObjectRejected(fp.PointID, true);
                        fp.IsRejected = true;
                    }
                }

                // now calc the average
                if (numberNotRejected > 0)
                {
                    x /= numberNotRejected;
                    y /= numberNotRejected;
                    z /= numberNotRejected;

                    // The button follows whether an average exists. The click handler checks
                    // validity again.
                    m_AddWaypointButton.Enabled = true;
                }
                else
                {
                    // A NaN X is what marks the returned FixPoint as invalid below.
                    x = y = z = Double.NaN;
                    m_AddWaypointButton.Enabled = false;
                }

                // update the controls
                Used = numberNotRejected;
                Rejected = (totalFixCount - numberNotRejected);
                m_NumberUsedNumericBox.Value = (double)Used;
                m_NumberRejectedNumericBox.Value = (double)Rejected;

                // finally construct the result
                result = new FixPoint(CommonTime.MinValue, x, y, z, LegData.LiveDataLegID, m_AvgUID);

                // Validity is taken from X alone, and X is NaN only when no fix was used.
                result.IsValid = !Double.IsNaN(x);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return result;
        }

        /// <summary>
        /// Splits the range of absolute fix depths into 7 equal-width bins, counts the fixes in
        /// each, and sends the bars to the histogram with their left edges in display units.
        /// Nothing is drawn when there are no fixes or when all fixes share one depth.
        /// </summary>
        public void CalculateDepthHistogram()
        {
            try
            {
                m_Histogram?.Clear();

                // loop through and find the maximum and minimum depth
                int count = m_fixPoints.Count;

                // With no fixes these sentinels leave the range negative, so the range check below
                // returns early.
                double minDepth = Double.MaxValue;
                double maxDepth = Double.MinValue;

                for (int i = 0; i < count; i++)
                {
                    double z = Math.Abs(m_fixPoints[i].Z);

                    if (z < minDepth)
                    {
                        minDepth = z;
                    }

                    if (z > maxDepth)
                    {
                        maxDepth = z;
                    }
                }

                // we now have the min and maximum, we can break it into say 7 and display on the histogram
                int divisions = 7;

                double range = maxDepth - minDepth;

                double binWidth = range / divisions;

                // Returns before binning when the spread is below 0.0001, which also avoids a zero
                // bin width. The histogram has already been cleared.
                if (range < 0.0001)
                {
                    return;
                }

                // This gives 7 + 1 = 8 bins. The extra bin holds the deepest fix, because its
                // index works out to exactly 7. For example, depths from 100 to 107 give a bin
                // width of 1 and bins starting at 100, 101, … 107.
                int numBins = (int)Math.Ceiling(range / binWidth) + 1;

                System.Windows.Point[] pts = new System.Windows.Point[numBins];

                for (int i = 0; i < numBins; i++)
                {
                    pts[i].X = minDepth + (i * binWidth);
                    pts[i].Y = 0;
                }

                // now can count the entries
                for (int i = 0; i < count; i++)
                {
                    // Bins are measured from minDepth, so the shallowest fix always falls in bin
                    // 0.
                    int index = (int)Math.Floor((Math.Abs(m_fixPoints[i].Z) - minDepth) / binWidth);

                    pts[index].Y++;
                }

                if (pts.Length > 0)
                {
                    // must scale the x axis values
                    System.Windows.Point[] ptsScaled = new System.Windows.Point[numBins];

                    for (int i = 0; i < pts.Length; i++)
                    {
                        System.Windows.Point pt = pts[i];
                        // Only the bin edges change unit. The Y values stay as fix counts.
                        ptsScaled[i].X = Ixmebex.UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, pt.X);
                        ptsScaled[i].Y = pt.Y;
                    }

                    m_Histogram?.UpdateBars(ptsScaled);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Only feeds the metrics form, and only when outlier rejection is on and that form exists.
        /// </summary>
        private void CalculateHistogramOfNotWithinProximityCounts()
        {
            if (m_CheckProximityCheckBox.Checked == false)
            {
                return;
            }

            if (m_MetricsForm != null)
            {
                m_MetricsForm.CalculateHistogramOfNotWithinProximityCounts(m_fixPoints);
            }
        }

        /// <summary>
        /// Turning rejection on or off changes every proximity count, so the counts and then the
        /// statistics are rebuilt in that order.
        /// </summary>
        private void m_CheckProximityCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // When the box is unchecked, this resets every count to zero.
                ReCalculateAllProximityCounts();
                ReCalculateStatistics();

                // The slider can only be moved while rejection is on.
                m_RejectionSlider.Enabled = m_CheckProximityCheckBox.Checked;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// A checked box means the chart is centred and cannot be panned.
        /// </summary>
        private void m_LockChartCentreCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                m_ScatterChart.AllowPanning = !m_LockChartCentreCheckBox.Checked;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Counts, for every fix, how many other fixes lie farther away than the threshold
        /// distance. Each pair is checked once and both of its fixes are incremented.
        /// </summary>
        private void ReCalculateAllProximityCounts()
        {
            try
            {
                int count = m_fixPoints.Count;

                // zero
                for (int i = 0; i < count; i++)
                {
                    // Counts are cleared even when rejection is off, so no count from an earlier
                    // pass can reject a fix.
                    m_fixPoints[i].NotWithinProximityCount = 0;
                }

                // The threshold is the slider percentage of the first fix's absolute depth. For
                // example, 1% at a depth of 500 gives 5, so pairs more than 5 apart count against
                // both fixes. Squared distances are compared to avoid a square root per pair.
                if (m_CheckProximityCheckBox.Checked && count > 0)
                {
                    // calculate the square of the threshold
                    double threshold = RejectionPercent * Math.Abs(m_fixPoints[0].Z) / 100.0;
                    double thresholdSq = threshold * threshold;

                    for (int i = 0; i < count; i++)
                    {
                        FixPoint fp = m_fixPoints[i];

                        // Starting at i + 1 visits each unordered pair exactly once.
                        for (int j = i + 1; j < count; j++)
                        {
                            FixPoint fpLater = m_fixPoints[j];

                            double deltaX = (fp.X - fpLater.X);
                            double deltaY = (fp.Y - fpLater.Y);

                            // calculate the distances
                            if (deltaX * deltaX + deltaY * deltaY > thresholdSq)
                            {
                                // Both fixes are charged because the distance is symmetric.
                                fp.NotWithinProximityCount++;
                                fpLater.NotWithinProximityCount++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Writes one CSV line per fix: a 1-based index, the rejected flag, X, Y and Z to two
        /// decimals, and the proximity count. It reflects the flags and counts as last calculated.
        /// </summary>
        public void Dump()
        {
            List<string> sl = new List<string>(10000);
            for (int i = 0; i < m_fixPoints.Count; i++)
            {
                FixPoint fp = m_fixPoints[i];

                string line = (i + 1).ToString() + "," +
                              fp.IsRejected.ToString() + "," +
                              fp.X.ToString("F2") + "," +
                              fp.Y.ToString("F2") + "," +
                              fp.Z.ToString("F2") + "," +
                              fp.NotWithinProximityCount.ToString();
                sl.Add(line);
            }

            // Replaces any existing file at that path. Unlike the other methods, exceptions here
            // are not caught.
            File.WriteAllLines("C:\\Scatter.csv", sl.ToArray(), Encoding.ASCII);
        }

        /// <summary>
        /// Returns null if the bitmap cannot be created. Otherwise returns a bitmap the size of the
        /// chart; ownership passes to the caller.
        /// </summary>
        public System.Drawing.Bitmap TakeSnapshotOfChart()
        {
            System.Drawing.Bitmap bitmap = null;

            try
            {
                System.Drawing.Rectangle bounds = m_ScatterChart.Bounds;
                System.Drawing.Point screenPos = m_ScatterChart.PointToScreen(new System.Drawing.Point(0, 0));

                bitmap = new Bitmap(bounds.Width, bounds.Height);
                using (Graphics bmpGraphics = Graphics.FromImage(bitmap))
                {
                    // Copies screen pixels, not the chart's own rendering, so whatever covers the
                    // chart's area on screen at that moment is captured.
                    bmpGraphics.CopyFromScreen(screenPos, System.Drawing.Point.Empty, bounds.Size);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bitmap;
        }

        /// <summary>
        /// Returns null before OnLoad or after UnSubscribe, when there is no histogram.
        /// </summary>
        public System.Drawing.Bitmap TakeSnapshotOfHistogram()
        {
            Bitmap bitmap = null;

            try
            {
                bitmap = m_Histogram?.CreateBitmap();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bitmap;
        }

        /// <summary>
        /// Only the chart's brightness is changed.
        /// </summary>
        public void SetBrightness(double brightness)
        {
            m_ScatterChart.SetBrightness(brightness);
        }

        /// <summary>
        /// Each slider move recounts every pair and then recalculates the statistics, in that
        /// order.
        /// </summary>
        private void m_RejectionSlider_SliderMoved(object sender, Ixmebex.UIControls.SimpleSliderEventArgs e)
        {
            try
            {
                ReCalculateAllProximityCounts();
                ReCalculateStatistics();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Redraws the slider immediately after its size changes.
        /// </summary>
        private void m_RejectionSlider_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // so it updates
                m_RejectionSlider.Update();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Does nothing when the average is invalid. Exceptions thrown by subscribers are logged
        /// rather than propagated.
        /// </summary>
        private void m_AddWaypointButton_Click(object sender, EventArgs e)
        {
            if (AveragePosition.IsValid)
            {
                try
                {
                    AddWaypointEvent?.Invoke(AveragePosition);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// The toolbar button and the public ZoomToFit method do the same thing.
        /// </summary>
        private void m_ZoomToFitButton_Click(object sender, EventArgs e)
        {
            m_ScatterChart.ZoomToFit();
        }

        public void ZoomToFit()
        {
            m_ScatterChart.ZoomToFit();
        }

        /// <summary>
        /// Any unit not listed maps to Unit.None.
        /// </summary>
        private Ixmebex.UI.Unit ConvertUnitValueToChartUnit(UnitValue unitValue)
        {
            Ixmebex.UI.Unit result = Ixmebex.UI.Unit.None;

            switch (unitValue)
            {
                case UnitValue.Metres:
                    {
                        result = Ixmebex.UI.Unit.Metres;
                        break;
                    }

                case UnitValue.MetreFeet:
                    {
                        // MetreFeet is shown on the chart as feet and decimal feet.
                        result = Ixmebex.UI.Unit.FeetAndDecimalFeet;
                        break;
                    }

                case UnitValue.Yards:
                    {
                        result = Ixmebex.UI.Unit.YardsFeetInches;
                        break;
                    }

                case UnitValue.IntlNauticalMiles:
                    {
                        result = Ixmebex.UI.Unit.IntlNauticalMiles;
                        break;
                    }

                default:
                    {
                        result = Ixmebex.UI.Unit.None;
                        break;
                    }
            }

            return result;
        }
    }
}
