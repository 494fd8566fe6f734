/*
 * Lets the user choose how a measured sound speed profile is cleaned, and shows that choice live
 * on a depth against sound speed plot. On load, the caller's profile, or built-in sample points
 * when none is set, is read into depth-sorted points. Every radio button change or slider move
 * then reruns CalculateDependentData. That method picks raw, median-filtered, or
 * median-filtered-then-segmented points, redraws both plot channels and rebuilds
 * ReducedSoundSpeedProfile from the result. Segmenting grows least-squares line fits down the
 * profile until their standard error passes the slider's residual, then joins neighbouring segment
 * ends by averaging them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.SSProfile;

namespace Ixmebex.UIControls
{
    public partial class SSPReduction : UserControl
    {
        #region Data members
        /// <summary>
        /// Holds one fitted straight segment of the reduced profile, with X as depth and Y as sound
        /// speed at its top and bottom ends; CalculateJoinedPointData merges consecutive pairs into
        /// single points.
        /// </summary>
        public class PointPair
        {
            public PointPair(PointF start, PointF end)
            {
                this.Start = start;
                this.End = end;
            }

            public PointF Start { get; set; }
            public PointF End { get; set; }
        }


        /// <summary>
        /// Set after the first units-change dialog whatever the answer, so later unit changes raise
        /// no further prompts from this control.
        /// </summary>
        bool m_bWarnedUserOfUnitChange = false;

        // All residual values are internally stored in ms-1 regardless of display units
        const double MaxSliderResidual = 4.0;
        /// <summary>
        /// Lower end of the residual range; both slider conversion methods add or subtract it, so
        /// with zero the slider spans residuals 0 to MaxSliderResidual.
        /// </summary>
        const double MinSliderResidual = 0;
        /// <summary>
        /// Its samples are imported only in the Load handler, so a profile assigned after Load is
        /// not re-read; its header is copied on every recalculation.
        /// </summary>
        ISoundSpeedProfile m_RawSoundSpeedProfile;
        /// <summary>
        /// Replaced with a fresh profile on every CalculateDependentData call, so a caller reading
        /// ReducedSoundSpeedProfile gets whatever option and slider setting were last applied.
        /// </summary>
        ISoundSpeedProfile m_ReducedSoundSpeedProfile;
        List<PointF> m_RawProfileData;									// The profile data as supplied to the dialog by the caller
        List<PointF> m_MedianProfileData;									// Median filtered profile data
        List<PointPair> m_ReducedPointPairData;						    // Reduced Set Data
        List<PointF> m_ReducedProfileData;			                    // Reduced Set Data
        #endregion

        /// <summary>
        /// The setter only stores the reference; nothing is imported or recalculated until the Load
        /// event runs.
        /// </summary>
        public ISoundSpeedProfile RawSoundSpeedProfile
        {
            get { return m_RawSoundSpeedProfile; }
            set { m_RawSoundSpeedProfile = value; }
        }

        public ISoundSpeedProfile ReducedSoundSpeedProfile
        {
            get { return m_ReducedSoundSpeedProfile; }
        }

        public SSPReduction()
        {
            InitializeComponent();
            // Axis labels are set only in OnCreateControl, so the handler offers to close the
            // window rather than relabel it.
            DisplayUnits.ChangedEvent += DisplayUnits_ChangedEvent;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Pairs with the subscription in the constructor; an attached handler would
                // otherwise leave the event source holding a reference to this disposed control.
                DisplayUnits.ChangedEvent -= DisplayUnits_ChangedEvent;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region UI units stuff

        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            try
            {
                // Has to be warned...
                if (!m_bWarnedUserOfUnitChange)
                {
                    // Answering Yes closes the parent form; a failure from Close, including a
                    // missing ParentForm, is logged rather than passed on.
                    if (MessageForm.ShowDialog("Sound Speed Reduction unit changes will only take effect after\r\nthe Sound Speed Reduction window is closed and re-opened.\r\n\r\nClose window now?",
                        MessageBoxButtons.YesNo,
                        false, FormStartPosition.CenterScreen) == DialogResult.Yes)
                    {
                        // ...and close the reduction!
                        try { ParentForm.Close(); }
                        catch (Exception ex) { WindowsEvent.Log(ex); }
                    }
                    // Prevent repeat warnings...
                    m_bWarnedUserOfUnitChange = true;
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the dialog are logged here, so none escapes to whatever raised
                // the units event.
                WindowsEvent.Log(ex);
            }
        }
        #endregion

        #region Form event handlers

        protected override void OnCreateControl()
        {
            // Axis labels take the unit names current when the control is first created, and stay
            // as they are until the window is reopened.
            UpdateLabelsAndScalesWithCurrentUnits();

            base.OnCreateControl();
        }
 

        private void UpdateLabelsAndScalesWithCurrentUnits()
        {
            string dL = DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Depth);
            string sL = DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.SoundSpeed);

            // X is labelled sound speed and Y depth because CalculateDependentData swaps each
            // channel's coordinates before plotting.
            m_XYView.XAxisLabel = "Sound Speed (" + sL + ")";
            m_XYView.YAxisLabel = "Depth (" + dL + ")";
        }

        private void SSPReduction_Load(object sender, System.EventArgs e)
        {
            // Initial conditions
            m_HeaderTextBox.Text = "Description Not Available";

            // With no caller profile the panel works on built-in sample points, and the header box
            // keeps its placeholder text.
            if (null == m_RawSoundSpeedProfile)
                m_RawProfileData = CalculateRawTestData();
            else
            {
                // Description Field
                bool bHeaderDescriptionFound = false;
                string hdrFormatted = string.Empty;
                // Joins header lines into one CRLF-separated block with tabs widened to four
                // spaces; the block replaces the placeholder only if at least one line is
                // non-empty.
                for (int i = 0; i < m_RawSoundSpeedProfile.Header.Count; i++)
                {
                    string strLine = (m_RawSoundSpeedProfile.Header[i]);
                    if (!string.IsNullOrEmpty(strLine)) bHeaderDescriptionFound = true;

                    strLine = strLine.Replace("\t", "    ");
                    hdrFormatted += strLine;
                    if (i < m_RawSoundSpeedProfile.Header.Count - 1) hdrFormatted += "\r\n";
                } //create a long string
                if (bHeaderDescriptionFound) m_HeaderTextBox.Text = hdrFormatted;

                // Raw Profile Data used for initial reduction
                m_RawProfileData = ImportRawData(m_RawSoundSpeedProfile);
            }

            // Starts the slider at a residual of 0.2: log10(1.2)/log10(5) ≈ 0.113, reversed to a
            // position of about 0.887.
            m_Slider.SliderPosition = ConvertResidualToSliderPosition(0.2);
            // Layer count is the number of gaps between points, e.g. 50 depths give 49 layers; the
            // median filter keeps the point count, so the same figure serves both labels.
            m_RawLayersLabel.Text = "Layers = " + (m_RawProfileData.Count - 1);
            m_MedianLayersLabel.Text = "Layers = " + (m_RawProfileData.Count - 1);
            // Full reduction is the default option; the explicit CalculateDependentData call below
            // does the first build and plot.
            m_MedianFilterAndLayerReductionRadioButton.Checked = true;

            // Calculate all dependent data
            CalculateDependentData();
        }

        private void m_Slider_SliderMoved(object sender, SimpleSliderEventArgs e)
        {
            // Recalculate the reduced data...
            CalculateDependentData();
        }

        /// <summary>
        /// All three radio handlers and the slider rebuild everything from m_RawProfileData, so no
        /// result depends on the previously chosen option.
        /// </summary>
        private void m_NoChangeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            CalculateDependentData();
        }

        private void m_MedianFilterRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            CalculateDependentData();
        }

        private void m_MedianFilterAndLayerReductionRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            CalculateDependentData();
        }

        #endregion

        #region Local methods

        /// <summary>
        /// Calculate the reduced profile data
        /// Store it in member variables
        /// Graph it
        /// </summary>
        private void CalculateDependentData()
        {
            // Show the raw data graphing channel
            m_XYView.RemoveAllChannels();
            // New channels are made on each call since the view has just been emptied.
            GraphingChannel rawChannel = CreateRawGraphingChannel();
            GraphingChannel regressionChannel = CreateRegressionGraphingChannel();

            // Initially hide the Raw and Median Data layers on GUI
            m_RawLayersLabel.Visible = false;
            m_MedianLayersLabel.Visible = false;
            
            // Initially hide the Reduced Data Text Label Number and Slider on GUI
            m_ReducedLayersLabel.Visible = false;
            // The slider and reduced-layer count are revealed only in the full-reduction branch
            // below.
            m_ReducedLayersNumericBox.Visible = false;
            m_Slider.Visible = false;
            

            if (m_NoChangeRadioButton.Checked)
            {
                // The raw list itself is shared, not copied, so both fields refer to the same list
                // in this mode.
                m_ReducedProfileData = m_RawProfileData;
                m_RawLayersLabel.Visible = true;
            }
            else
            {
                // Median filtering with half-window 3 always starts again from the raw points, so
                // repeated slider moves never compound the filtering.
                if (m_MedianFilterRadioButton.Checked || m_MedianFilterAndLayerReductionRadioButton.Checked)
                    m_MedianProfileData = CalculateMedianData(m_RawProfileData, 3);

                if (m_MedianFilterAndLayerReductionRadioButton.Checked)
                {
                    // Show the Reduced Data Text Label Number and Slider on the GUI
                    m_ReducedLayersNumericBox.Visible = true;
                    m_ReducedLayersLabel.Visible = true;
                    m_Slider.Visible = true;

                    // Calculate the reduced data and the final profile data                    
                    double residualVal = ConvertSliderPositionToResidual(m_Slider.SliderPosition);

                    // A zero residual (slider at position 1) skips segmentation, which returns
                    // null for a zero threshold, and keeps the median points as they are.
                    if (residualVal > 4.94e-322)
                    {
                        m_ReducedPointPairData = CalculateReducedPointPairData(m_MedianProfileData, residualVal);
                        // Joining makes each shared boundary a single point, so N segments give
                        // N+1 points.
                        m_ReducedProfileData = CalculateJoinedPointData(m_ReducedPointPairData);
                    }
                    else
                    {
                        m_ReducedProfileData = m_MedianProfileData;
                    }

                    // Shows layers as points minus one, the same convention as the raw label.
                    m_ReducedLayersNumericBox.SetValue(m_ReducedProfileData.Count - 1);
                    m_ReducedLayersNumericBox.Refresh();
                }
                else
                {
                    m_ReducedProfileData = m_MedianProfileData;
                    m_MedianLayersLabel.Visible = true;
                }
            }

            // Graph
            // Convert channels to display units
            List<PointF> dispRaw = new List<PointF>();
            List<PointF> dispReduced = new List<PointF>();
            // X is depth and Y sound speed here; each is converted with its own unit type before
            // the swap below.
            for (int i = 0; i < m_RawProfileData.Count; i++)
                dispRaw.Add(new PointF((float)DisplayUnits.ConvertInternalToDisplayValue(UnitType.Depth, m_RawProfileData[i].X),
                                        (float)DisplayUnits.ConvertInternalToDisplayValue(UnitType.SoundSpeed, m_RawProfileData[i].Y)));

            for (int i = 0; i < m_ReducedProfileData.Count; i++)
                dispReduced.Add(new PointF((float)DisplayUnits.ConvertInternalToDisplayValue(UnitType.Depth, m_ReducedProfileData[i].X),
                                          (float)DisplayUnits.ConvertInternalToDisplayValue(UnitType.SoundSpeed, m_ReducedProfileData[i].Y)));
            
            rawChannel.AddRange(dispRaw);
            regressionChannel.AddRange(dispReduced);

            // Turn the XY Data into YX data 'else reduction will appear on its side!'
            // Graph the raw data and the reduced profile data.
            rawChannel.SwapXYs();
            // After swapping, sound speed runs along the horizontal axis and depth along the
            // vertical, matching the axis labels.
            regressionChannel.SwapXYs();

            m_XYView.AddChannel(regressionChannel);
            m_XYView.AddChannel(rawChannel);

            m_XYView.ZoomToFit();
            m_XYView.Refresh();
            
            // Output samples take internal-unit values straight from m_ReducedProfileData, not the
            // display-converted copies; the two trailing arguments are passed as zero.
            m_ReducedSoundSpeedProfile = new SoundSpeedProfile();
            foreach (PointF profilePoint in m_ReducedProfileData)
            {
                m_ReducedSoundSpeedProfile.SoundSpeedProfileSamples.Add(new SoundSpeedProfileSample(
                    profilePoint.X, profilePoint.Y, 0, 0));
            }
            // Must follow the sample loop, because the mean is read from
            // m_ReducedSoundSpeedProfile.
            double mean = CalculateArithmeticMeanSoundSpeed();

            // Copy the header information from the source profile
            if (null != m_RawSoundSpeedProfile)
            {
                m_ReducedSoundSpeedProfile.FileName = m_RawSoundSpeedProfile.FileName;

                // At least six header slots, and always one more than the raw header lines: raw
                // header lines fill theirs by position, the last slot always receives the mean
                // line, and unfilled slots stay null.
                int len = Math.Max(6, m_RawSoundSpeedProfile.Header.Count + 1);
                string[] hgArray = new string[len];
                for (int i = 0; i < m_RawSoundSpeedProfile.Header.Count; i++)
                {
                    hgArray[i] = m_RawSoundSpeedProfile.Header[i];
                }
                // Example: a mean of 1487.26 is written as "Mean Sound Speed: 1487.3 m/s".
                hgArray[len - 1] = string.Format("Mean Sound Speed: {0:F1} m/s", mean);

                m_ReducedSoundSpeedProfile.Header.AddRange(hgArray);
            }

            // Description Field
            bool bHeaderDescriptionFound = false;
            string hdrFormatted = string.Empty;
            // Rebuilds the description from the output header so the box shows the mean line; null
            // slots become empty lines, and with no raw profile the header is empty and the box is
            // left unchanged.
            for (int i = 0; i < m_ReducedSoundSpeedProfile.Header.Count; i++)
            {
                string strLine = (m_ReducedSoundSpeedProfile.Header[i]);
                if (!string.IsNullOrEmpty(strLine)) bHeaderDescriptionFound = true;
                else strLine = string.Empty;

                strLine = strLine.Replace("\t", "    ");
                hdrFormatted += strLine;
                if (i < m_ReducedSoundSpeedProfile.Header.Count - 1) hdrFormatted += "\r\n";
            } //create a long string
            if (bHeaderDescriptionFound) m_HeaderTextBox.Text = hdrFormatted;


        }

        /// <summary>
        /// Returns points with X as depth and Y as sound speed, in ascending depth with at most one
        /// point per depth.
        /// </summary>
        private List<PointF> ImportRawData(ISoundSpeedProfile iSSP)
        {
            // Get the ISSP array
            List<PointF> retData = new List<PointF>();
            foreach (ISSProfileSample iSSPsample in iSSP.SoundSpeedProfileSamples)
                retData.Add(new PointF((float)iSSPsample.Depth, (float)iSSPsample.SoundSpeed));

            // Sort by depth
            retData.Sort(delegate(PointF left, PointF right) { return left.X.CompareTo(right.X); });

            // Remove all points with the same depth, keep one sample at any given depth...
            for (int i = 0; i < retData.Count; i++)
            {
                // The inner while removes every following point closer in depth than the
                // tolerance, so runs of three or more equal depths collapse to one; List.Sort is
                // not stable, so which equal-depth sample survives does not follow input order.
                while (i < retData.Count - 1 && Math.Abs(retData[i].X - retData[i + 1].X) < 1.4e-43f)
                    retData.RemoveAt(i + 1);
            }

            return retData;
        }

        private List<PointF> CalculateRawTestData()
        {
            List<PointF> retData = new List<PointF>();
            // Builds a new list so edits to the returned points never reach Profile.Data0.
            foreach (PointF pt in Profile.Data0)
            {
                retData.Add(new PointF(pt.X, pt.Y));
            }
            return retData;
        }

        /// <summary>
        /// Splits the points into consecutive depth runs, each fitted by a least-squares line whose
        /// standard error stays within S_Threshold, and returns one PointPair per run. At least one
        /// point is required, since rawData[0] is read before the loop.
        /// </summary>
        private List<PointPair> CalculateReducedPointPairData(List<PointF> rawData, double S_Threshold)
        {
            if (rawData == null) return null;
            // A zero threshold returns null; CalculateDependentData avoids this by using the
            // median points instead.
            if (S_Threshold == 0) return null;

            List<PointPair> retData = new List<PointPair>();
            List<PointF> subData = new List<PointF>();

            double startDepth = rawData[0].X;
            int subDataStartPos = 0;
            // Coefficients of the last fit that stayed within the threshold; they stay NaN until a
            // run spans at least two distinct depths.
            double a = double.NaN;
            double b = double.NaN;

            bool lastPoint = false;
            bool finishedAdoingStats = false;

            for (int i = 0; i < rawData.Count; i++)
            {
                PointF p_Look = rawData[i];
                subData.Add(p_Look);

                lastPoint = (i == rawData.Count - 1) ? true : false;

                double a_new, b_new, s_new;
                // Stats fail while the run has a single point and so no depth spread; the run then
                // keeps growing until a line can be fitted.
                if (CalculateStats(subData, out a_new, out b_new, out s_new))
                {
                    // A run closes when adding the current point pushes the fit's standard error
                    // above the threshold, or when the data ends.
                    if (lastPoint || s_new > S_Threshold)
                    {
                        // can no longer follow the SSP             
                        if (!lastPoint)
                        {
                            // don't smooth off the end
                            // back off by 10% to improve the smoothing of the reduced profile
                            int count = subData.Count;
                            // Backing off returns about a tenth of the run plus one to the pool,
                            // capped at count - 2. Example: a run of 25 points breaking at i = 40
                            // gives tenPercent 3, so i becomes 37, three points are dropped and
                            // the line is refitted on 22; the next run starts at index 38.
                            int tenPercent = count / 10 + 1;
                            if (tenPercent > (count - 2))
                            {
                                tenPercent = count - 2;
                                if (tenPercent < 0)
                                    tenPercent = 0;
                            }

                            // When i is not past tenPercent the run is too near the start to
                            // rewind, so a and b stay those of the previous good fit.
                            if (i > tenPercent)
                            {
                                i = i - tenPercent;
                                for (int k = 1; k <= tenPercent; k++)
                                {
                                    subData.RemoveAt(count - k);
                                }

                                if (CalculateStats(subData, out a_new, out b_new, out s_new))
                                {
                                    a = a_new;
                                    b = b_new;
                                }
                            }
                        }

                        finishedAdoingStats = true;
                    }
                    else
                    {
                        // Still within the threshold, so this fit becomes the line the run will
                        // use.
                        a = a_new;
                        b = b_new;
                    }
                }
                else if (lastPoint)
                {
                    // A final run whose stats cannot be computed, such as a lone last point, still
                    // closes, so the ranges reach the deepest sample.
                    finishedAdoingStats = true;
                }

                if (finishedAdoingStats)
                {
                    finishedAdoingStats = false;

                    // The new depth range has been determined...
                    // ... so calculate the two points in the 'start', 'end' PointPair
                    double startPointY = rawData[subDataStartPos].Y;
                    // The end depth is the current point after any rewind; Y values default to
                    // those points' own sound speeds.
                    double endPointX = rawData[i].X;
                    double endPointY = rawData[i].Y;

                    // Only runs of more than three points take end speeds from the fitted line,
                    // e.g. a = 1500 and b = -0.5 over depths 10 to 30 give 1495 and 1485.
                    if (subData.Count > 3 && !(double.IsNaN(b) || double.IsNaN(b)))
                    {
                        startPointY = a + b * startDepth;
                        endPointY = a + b * endPointX;
                    }

                    PointF newStartPoint = new PointF((float)startDepth, (float)startPointY);
                    PointF newEndPoint = new PointF((float)endPointX, (float)endPointY);
                    retData.Add(new PointPair(newStartPoint, newEndPoint));

                    // Skipping this on the last point keeps i + 1 from indexing past the list.
                    if (!lastPoint)
                    {
                        // Schedule a new statistical collection period
                        subDataStartPos = (i + 1);
                        startDepth = rawData[subDataStartPos].X;
                        subData.Clear();
                    }
                }
            }

            return retData;
        }

        /// <summary>
        /// Returns one point per input, keeping its depth and replacing its sound speed by the
        /// median of a window centred on it.
        /// </summary>
        private List<PointF> CalculateMedianData(List<PointF> rawData, int halfMedianWindow)
        {
            List<PointF> medianData = new List<PointF>();

            for (int j = rawData.Count, i = 0; i < j; i++)
            {
                List<float> neighbours = new List<float>();

                int windowMinusI = halfMedianWindow, windowPlusI = halfMedianWindow, reducedWindow = halfMedianWindow;
                if ((i - halfMedianWindow) < 0) windowMinusI = i;
                if ((i + halfMedianWindow) > (j - 1)) windowPlusI = j - 1 - i;

                // Taking the smaller side keeps the window centred. With half-window 3, index 0
                // uses only itself, index 1 three points, index 2 five and interior points seven,
                // mirrored at the bottom, so the first and last points are unchanged.
                reducedWindow = windowMinusI < windowPlusI ? windowMinusI : windowPlusI;
                // create the list of neighbouring points
                for (int k = -reducedWindow; k <= reducedWindow; k++)
                {
                    int pos = i + k;
                    if (pos >= 0 && pos < j) neighbours.Add(rawData[pos].Y);
                }

                // now calculate the median
                float xVal = rawData[i].X;
                // neighbours always holds at least the centre point, so CalculateMedian never
                // receives an empty list here.
                float yVal = CalculateMedian(neighbours);

                PointF armcPoint = new PointF(xVal, yVal);
                medianData.Add(armcPoint);
            }

            return medianData;
        }

        private List<PointF> CalculateReducedPointData2(List<PointPair> pointPairs)
        {
            List<PointF> reducedPointData = new List<PointF>();

            for (int i = 0; i < pointPairs.Count; i++)
            {
                PointPair p = pointPairs[i];
                reducedPointData.Add(p.Start);
                reducedPointData.Add(p.End);
            }

            return reducedPointData;
        }

        /// <summary>
        /// Turns N contiguous segments into N+1 points: the first start, each boundary as the
        /// average of one end and the next start, and the last end. Example: (0, 1500)-(10, 1490)
        /// then (11, 1489)-(20, 1495) give (0, 1500), (10.5, 1489.5), (20, 1495). The list must not
        /// be empty.
        /// </summary>
        private List<PointF> CalculateJoinedPointData(List<PointPair> pointPairs)
        {
            List<PointF> reducedPointData = new List<PointF>();

            // Seeding with the first start makes the first average equal that start itself.
            PointF prevEndPointValue = pointPairs[0].Start;
            for (int i = 0; i < pointPairs.Count; i++)
            {
                PointPair p = pointPairs[i];
                PointF avgStartPoint = new PointF((p.Start.X + prevEndPointValue.X) / 2.0f,
                                                  (p.Start.Y + prevEndPointValue.Y) / 2.0f);
                reducedPointData.Add(avgStartPoint);
                prevEndPointValue = p.End;
            }
            reducedPointData.Add(pointPairs[pointPairs.Count - 1].End);

            return reducedPointData;
        }

        private GraphingChannel CreateRawGraphingChannel()
        {
            GraphingChannel g = new GraphingChannel();

            g.Name = "RawData";
            g.Colour = Color.Green;
            g.Width = 1.0f;
            g.MarkersVisible = true;
            g.ChannelVisible = true;
            g.MarkerSize = 2.0f;

            return g;
        }

        private GraphingChannel CreateMedianGraphingChannel()
        {
            GraphingChannel g = new GraphingChannel();

            g.Name = "MedianData";
            g.Colour = Color.Orange;
            g.Width = 1.0f;
            g.MarkersVisible = true;
            g.ChannelVisible = true;
            g.MarkerSize = 2.0f;

            return g;
        }

        /// <summary>
        /// The final profile is drawn red with a wider line and larger markers, matching the
        /// on-screen note that the final profile is shown red.
        /// </summary>
        private GraphingChannel CreateRegressionGraphingChannel()
        {
            GraphingChannel g = new GraphingChannel();

            g.Name = "RegressionLine";
            g.Colour = Color.FromArgb(255, Color.Red);
            g.Width = 2.0f;
            g.MarkersVisible = true;
            g.ChannelVisible = true;
            g.MarkerSize = 4.0f;

            return g;
        }

        private GraphingChannel CreateRegressionGraphingChannel2()
        {
            GraphingChannel g = new GraphingChannel();

            g.Name = "RegressionLine2";
            g.Colour = Color.FromArgb(255, Color.SteelBlue);
            g.Width = 5.0f;
            g.MarkersVisible = true;
            g.ChannelVisible = true;
            g.MarkerSize = 6.0f;

            return g;
        }

        /// <summary>
        /// Calculate the following statistics for a set of points
        /// N  : (Number of points)
        /// Sx : (Sum of the X values)
        /// Sy : (Sum of the Y values)
        /// Sx2: (Sum of squares of the X values)
        /// Sy2: (Sum of squares of the Y values)
        /// Sxy: (Sum of products of X and Y)
        /// </summary>
        /// <param name="points"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="s"></param>
        private bool CalculateStats(List<PointF> points, out double a, out double b, out double s)
        {
            // Fits y = a + b·x by least squares and sets s to the standard error of estimate,
            // sqrt(residual sum of squares / (N - 2)). It returns false with a and b NaN for an
            // empty list or when the x values have no spread. Example: (0, 1500), (1, 1501), (2,
            // 1502) give b = 1, a = 1500, s = 0.
            bool ret = false;
            a = double.NaN;
            b = double.NaN;
            s = 0;

            int N = points.Count;
            if (N == 0)
                return ret;

            double Sx = 0;
            double Sy = 0;
            double Sx2 = 0;
            double Sy2 = 0;
            double Sxy = 0;

            foreach (PointF p in points)
            {
                double x = p.X;
                double y = p.Y;
                Sx += x;
                Sy += y;
                Sx2 += x * x;
                Sy2 += y * y;
                Sxy += x * y;
            }

            double mean_x = Sx / (N);
            double mean_y = Sy / (N);

            // Centred sums: Sx_x2 and Sy_y2 are N times the variances of x and y, and Sx_y is N
            // times their covariance.
            double Sx_x2 = Sx2 - (N) * (mean_x * mean_x);
            double Sy_y2 = Sy2 - (N) * (mean_y * mean_y);
            double Sx_y = Sxy - (N) * (mean_x * mean_y);

            // A single point, or points all at one depth, leave Sx_x2 at or near zero, so no line
            // is fitted.
            if (Math.Abs(Sx_x2) > 5e-323)
            {
                b = Sx_y / Sx_x2;                           // slope of least squares line of best fit
                a = mean_y - b * mean_x;                    // intercept of least squares line of best fit

                // Residual sum of squares of y about the fitted line.
                double yResidual = Sy_y2 - (Sx_y * Sx_y) / Sx_x2;
                // Two points are fitted exactly, so s is set to zero rather than dividing by N - 2
                // = 0.
                if (N < 3) s = 0;
                else s = yResidual / (N - 2);
                s = Math.Sqrt(s);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Calculate the median of an array of values
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private float CalculateMedian(List<float> values)
        {
            // Sorts the supplied list in place, then takes the middle value, or the mean of the
            // two middle values for an even count: {1499, 1502, 1500, 1501} gives 1500.5. Empty
            // input throws.
            float retVal = 0.0f;
            int N = values.Count;

            if (N == 0)
                throw new Exception("CalculateMedian failed because the input array is empty");

            values.Sort();

            if ((N & 1) != 0)
            {
                // odd
                int mid = N / 2;
                retVal = values[mid];
            }
            else
            {
                // even
                int right = N / 2;
                int left = right - 1;
                retVal = (values[right] + values[left]) / 2.0f;
            }

            return retVal;
        }

        /// <summary>
        /// Maps a residual to a slider position on a log scale, reversed so larger residuals sit
        /// nearer 0. Residual 0 gives position 1 and residual 4 gives position 0; inputs are first
        /// clamped to 0..MaxSliderResidual.
        /// </summary>
        private double ConvertResidualToSliderPosition(double residual)
        {
            // An exponential slider position value that shows low values in more detail...
            double lowClamp = 0.0;
            double highClamp = 1.0;

            if (residual < 0.0) residual = 0.0;
            else if (residual > MaxSliderResidual) residual = MaxSliderResidual;

            // The scale spans residual + 1 from 1 to 5 in log10, which gives small residuals more
            // of the slider's travel.
            double per = (Math.Log10(5.0) / (highClamp - lowClamp));
            double sliderPos = Math.Log10(residual + 1.0 - MinSliderResidual) / per + lowClamp;
           
            // swap direction
            sliderPos = highClamp - (sliderPos - lowClamp);
   
            return sliderPos;
        }

        /// <summary>
        /// Reverses ConvertResidualToSliderPosition: clamps to 0..1, undoes the reversal, then
        /// returns 10^(log10(5)·p) - 1. Example: position 0.5 gives 10^0.349 - 1 ≈ 1.236, and
        /// position 1 gives exactly 0.
        /// </summary>
        private double ConvertSliderPositionToResidual(double sliderPos)
        {
            double lowClamp = 0.0;
            double highClamp = 1.0;

            if (sliderPos < lowClamp) sliderPos = lowClamp;
            else if (sliderPos > highClamp) sliderPos = highClamp;


            sliderPos = highClamp - (sliderPos - lowClamp);  //changes to new control

            double per = (Math.Log10(5.0) / (highClamp - lowClamp));
            double residual = Math.Pow(10.0, per * (sliderPos - lowClamp)) - 1.0 + MinSliderResidual;
            
            return residual;
        }

        /// <summary>
        /// Wraps the reduced profile in a TrackerSoundSpeedProfile with no event sink and returns
        /// its weighted arithmetic mean sound speed from zero depth to the profile's maximum depth.
        /// </summary>
        double CalculateArithmeticMeanSoundSpeed()
        {
            TrackerSoundSpeedProfile _tprofile = new TrackerSoundSpeedProfile((IEventAndAlarm)null);
            _tprofile.SoundSpeedProfile = m_ReducedSoundSpeedProfile;
            double minDepth = 0;
            double maxDepth = _tprofile.GetProfileMaxDepth();

            return _tprofile.GetWeightedArithmeticMeanSoundSpeed(minDepth, maxDepth);
        }
        #endregion
    }
}
