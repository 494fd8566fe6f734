/*
 * Shows two calibration result charts, built once when the form is created from a single
 * Xsens.MagFieldMapperInterface. PlotNormsData fetches two norm vectors and draws them over time,
 * scaling the Y axis with GetMinMaxValuesFromSeries and adding horizontal 0.98 and 1.02 bands.
 * PlotResidualsData fetches residual and model vectors and draws them as columns plus a line on
 * fixed axes. Each plot method re-posts itself to the UI thread when called from another thread,
 * and logs any exception instead of throwing it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MagFieldMapper;
using System.Windows.Forms.DataVisualization.Charting;
using Ixmebex.Helpers;

namespace XSensUI
{
    public partial class CalibrationResultsForm : Ixmebex.UIControls.BaseForm
    {
        /// <summary>
        /// Initialise the object.
        /// </summary>
        public CalibrationResultsForm(Xsens.MagFieldMapperInterface mfm)
        {
            // Must run first: it creates both charts, each with the single ChartArea and Legend
            // that the plot methods reach through index 0.
            InitializeComponent();

            // The two plot calls fill separate charts and share no state, so their order does not
            // matter.
            PlotNormsData(mfm);
            PlotResidualsData(mfm);
        }

        /// <summary>
        /// Get the min and max values from the specified series.
        /// </summary>
        /// <param name="values">The vector values to search</param>
        /// <param name="dMinValue">The minimum value from theset of values</param>
        /// <param name="dMaxValue">The maximum value from theset of values</param>
        /// <remarks>The values are converted to absolute numbers so we only one -1 to 1 range</remarks>
        static void GetMinMaxValuesFromSeries(MagFieldMapper.XsVector values, out double dMinValue, out double dMaxValue)
        {
            // Initialise
            dMinValue = 0.0;
            // These defaults are what the caller gets when the converted array is null.
            dMaxValue = 1.2;

            // Return these values if no series found
            double[] fValues = Xsens.MagFieldMapperInterface.XsVectorToArray(values);
            // An empty, non-null array makes LINQ Max throw InvalidOperationException, which the
            // callers' catch blocks log.
            if (fValues != null)
            {
                // Convert to positive numbers
                dMaxValue = fValues.Max(element => Math.Abs(element));
                // Both extremes are taken over absolute values, so the sign of an element is
                // ignored. For example, elements 0.95 and -1.07 give min 0.95 and max 1.07.
                dMinValue = fValues.Min(element => Math.Abs(element));

                // Add padding to look nice
                dMaxValue = dMaxValue + 0.05;
                // Continuing the example, the padded values are 0.90 and 1.12.
                dMinValue = dMinValue - 0.05;

                // Round to 1 dp
                dMaxValue = Math.Round(dMaxValue, 1);
                // After rounding, the example yields a range of 0.9 to 1.1.
                dMinValue = Math.Round(dMinValue, 1);
            }
        }

        /// <summary>
        /// Lets a plot method pass itself to BeginInvoke so that it runs again on the thread that
        /// owns the form.
        /// </summary>
        private delegate void PlotDataDelegate(Xsens.MagFieldMapperInterface mfm);

        /// <summary>
        /// Pass new data to be plotted.
        /// </summary>
        public void PlotResidualsData(Xsens.MagFieldMapperInterface mfm)
        {
            // Check that we are not trying to plot data in another thread
            if (InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so the data is plotted later on
                // the UI thread, not during this call.
                BeginInvoke(new PlotDataDelegate(PlotResidualsData), new object[] { mfm });
                return;
            }

            try
            {
                MagFieldMapper.XsVector residualsX = new XsVector();
                MagFieldMapper.XsVector residualsY = new XsVector();
                MagFieldMapper.XsVector residualsXModel = new XsVector();
                MagFieldMapper.XsVector residualsYModel = new XsVector();

                // Fills all four vectors in place. Each X vector pairs by index with its Y vector:
                // one pair holds the measured histogram and the other holds the model curve.
                mfm.getResiduals(ref residualsX, ref residualsY, ref residualsXModel, ref residualsYModel);

                // Set up theme for this chart
                m_ResidualdDataChart.BackColor = Color.Transparent;
                m_ResidualdDataChart.ChartAreas[0].BackColor = Color.Transparent;

                // Add title to graph
                m_ResidualdDataChart.Titles.Add("Magnetic Residual");
                // Titles[0] and Titles[1] refer to the titles added here only because the designer
                // gives this chart no titles.
                m_ResidualdDataChart.Titles[0].BackColor = Color.Transparent;
                m_ResidualdDataChart.Titles[0].ForeColor = Color.SteelBlue;
                m_ResidualdDataChart.Titles[0].Font = new Font("Microsoft Sans Serif", 14);

                // Add sub title to graph
                m_ResidualdDataChart.Titles.Add("Residual measurements visible outside of the Model line indicate that the calibration data\n" +
                    "had errors, which may result in a magnetic field model of lesser quality.");
                m_ResidualdDataChart.Titles[1].BackColor = Color.Transparent;
                m_ResidualdDataChart.Titles[1].ForeColor = Color.SteelBlue;
                m_ResidualdDataChart.Titles[1].Font = new Font("Microsoft Sans Serif", 9);

                // Set up axis' etc.
                m_ResidualdDataChart.ChartAreas[0].AxisX.LabelStyle.ForeColor = Color.SteelBlue;
                m_ResidualdDataChart.ChartAreas[0].AxisY.LabelStyle.ForeColor = Color.SteelBlue;

                m_ResidualdDataChart.ChartAreas[0].AxisX.TitleForeColor = Color.SteelBlue;
                m_ResidualdDataChart.ChartAreas[0].AxisY.TitleForeColor = Color.SteelBlue;
                m_ResidualdDataChart.Legends[0].BackColor = Color.Black;
                m_ResidualdDataChart.Legends[0].ForeColor = Color.SteelBlue;

                // With Y fixed from 0 to 0.5, the 0.1 interval gives six labelled grid lines.
                m_ResidualdDataChart.ChartAreas[0].AxisY.Interval = 0.1;
                m_ResidualdDataChart.ChartAreas[0].AxisX.LineColor = Color.SteelBlue;
                m_ResidualdDataChart.ChartAreas[0].AxisY.LineColor = Color.SteelBlue;
                
                m_ResidualdDataChart.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.SteelBlue;
                m_ResidualdDataChart.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.SteelBlue;
                // Unlike the norm chart, this chart uses fixed ranges on both axes and takes none
                // of them from the data.
                m_ResidualdDataChart.ChartAreas[0].AxisX.Minimum = -8.0;
                m_ResidualdDataChart.ChartAreas[0].AxisX.Maximum = 8.0;

                m_ResidualdDataChart.ChartAreas[0].AxisY.Minimum = 0.0;
                m_ResidualdDataChart.ChartAreas[0].AxisY.Maximum = 0.5;
                m_ResidualdDataChart.ChartAreas[0].AxisY.Title = "Frequency";

                m_ResidualdDataChart.ChartAreas[0].AxisX.Title = "Normalised Residuals";
                // Series are addressed by position, so "Residuals" is Series[0] and "Model" is
                // Series[1], in the order they are added.
                m_ResidualdDataChart.Series.Add("Residuals");
                m_ResidualdDataChart.Series[0].ChartType = SeriesChartType.Column;
                m_ResidualdDataChart.Series[0].Color = Color.RoyalBlue;

                m_ResidualdDataChart.Series.Add("Model");
                m_ResidualdDataChart.Series[1].ChartType = SeriesChartType.Line;
                m_ResidualdDataChart.Series[1].Color = Color.Orange;

                // The loop is bounded by residualsX's size and reads residualsY at the same index,
                // so the two vectors are expected to be the same length.
                for ( uint i=0; i < residualsX.size(); i++ )
                {
                    m_ResidualdDataChart.Series[0].Points.AddXY(residualsX.value(i), residualsY.value(i));
                }

                // The model pair is plotted separately because its length can differ from the
                // measured pair.
                for (uint i = 0; i < residualsXModel.size(); i++)
                {
                    m_ResidualdDataChart.Series[1].Points.AddXY(residualsXModel.value(i), residualsYModel.value(i));
                }

                // Kick off update of chart
                m_ResidualdDataChart.Update();
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, so the form still opens with whatever was
                // drawn before the failure.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Pass new data to be plotted.
        /// </summary>
        public void PlotNormsData(Xsens.MagFieldMapperInterface mfm)
        {
            // Check that we are not trying to plot data in another thread
            if (InvokeRequired)
            {
                BeginInvoke(new PlotDataDelegate(PlotNormsData), new object[] { mfm });
                return;
            }

            try
            {
                MagFieldMapper.XsVector normBefore = new XsVector();
                // Both vectors are filled in place by the mapper before any drawing begins.
                mfm.GetNormMagFieldMfm(ref normBefore);

                // Get norm values from mfm
                MagFieldMapper.XsVector normAfter = new XsVector();
                mfm.GetNormMagFieldMeas(ref normAfter);

                // Find max and min values
                double dMinValueAfter = double.MaxValue;
                double dMaxValueAfter = double.MinValue;
                // The double.MaxValue and double.MinValue starting values are always replaced,
                // because the method assigns both out parameters.
                GetMinMaxValuesFromSeries(normAfter, out dMinValueAfter, out dMaxValueAfter);

                // Find undistorted min and max values
                double dMinValueBefore = double.MaxValue;
                double dMaxValueBefore = double.MinValue;
                GetMinMaxValuesFromSeries(normBefore, out dMinValueBefore, out dMaxValueBefore);

                // Set up theme for this chart
                m_NormDataChart.BackColor = Color.Transparent;
                m_NormDataChart.ChartAreas[0].BackColor = Color.Transparent;

                // Add title to graph
                m_NormDataChart.Titles.Add("Norm Before and After Magfield Mapping");
                m_NormDataChart.Titles[0].BackColor = Color.Transparent;
                m_NormDataChart.Titles[0].ForeColor = Color.SteelBlue;
                m_NormDataChart.Titles[0].Font = new Font("Microsoft Sans Serif", 14);

                // Add sub title to graph
                m_NormDataChart.Titles.Add("A blue line which has most values close to 1.0 indicates a good calibration result.");
                m_NormDataChart.Titles[1].BackColor = Color.Transparent;
                m_NormDataChart.Titles[1].ForeColor = Color.SteelBlue;
                m_NormDataChart.Titles[1].Font = new Font("Microsoft Sans Serif", 9);

                // Set up axis' etc.
                m_NormDataChart.ChartAreas[0].AxisX.LabelStyle.ForeColor = Color.SteelBlue;
                m_NormDataChart.ChartAreas[0].AxisY.LabelStyle.ForeColor = Color.SteelBlue;

                m_NormDataChart.ChartAreas[0].AxisX.TitleForeColor = Color.SteelBlue;
                m_NormDataChart.ChartAreas[0].AxisY.TitleForeColor = Color.SteelBlue;
                // The Y range covers both series: it takes the smaller rounded minimum and the
                // larger rounded maximum. For example, ranges 0.9 to 1.1 and 0.6 to 1.4 give 0.6
                // to 1.4.
                m_NormDataChart.ChartAreas[0].AxisY.Minimum = (dMinValueBefore < dMinValueAfter) ? dMinValueBefore : dMinValueAfter;
                m_NormDataChart.ChartAreas[0].AxisY.Maximum = (dMaxValueBefore > dMaxValueAfter) ? dMaxValueBefore : dMaxValueAfter;
                m_NormDataChart.Legends[0].BackColor = Color.Black;
                m_NormDataChart.Legends[0].ForeColor = Color.SteelBlue;
                
                // The 0.05 steps are fine enough for the 0.98 to 1.02 band to stand out against
                // the grid.
                m_NormDataChart.ChartAreas[0].AxisY.Interval = 0.05;
                m_NormDataChart.ChartAreas[0].AxisX.LineColor = Color.SteelBlue;
                m_NormDataChart.ChartAreas[0].AxisY.LineColor = Color.SteelBlue;

                m_NormDataChart.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.SteelBlue;
                m_NormDataChart.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.SteelBlue;
                // Only the X minimum is fixed here, and the X maximum is left to the chart.
                m_NormDataChart.ChartAreas[0].AxisX.Minimum = 0;  
                
                m_NormDataChart.ChartAreas[0].AxisY.Title = "Norm";
                m_NormDataChart.ChartAreas[0].AxisX.Title = "Samples (100 Hz)";
                // In order of addition, the series are "After" at index 0, "Before" at index 1,
                // and the two bounds at indexes 2 and 3.
                m_NormDataChart.Series.Add("After");
                m_NormDataChart.Series[0].ChartType = SeriesChartType.Line;
                m_NormDataChart.Series[0].Color = Color.RoyalBlue;

                m_NormDataChart.Series.Add("Before");
                m_NormDataChart.Series[1].ChartType = SeriesChartType.Line;
                m_NormDataChart.Series[1].Color = Color.Red;  
                
                // X is the sample index i. The loop runs to normBefore's size and reads normAfter
                // at the same index, so normAfter must hold at least that many elements.
                for ( uint i=0; i < normBefore.size(); i++ )
                {
                    double x = (double)i;                    
                    m_NormDataChart.Series[0].Points.AddXY(x, normBefore.value(i));
                    m_NormDataChart.Series[1].Points.AddXY(x, normAfter.value(i));
                }

                // The graph X max value needs to be set after the data is added as a value is dynamically
                // calculated by the plot
                float fXMax = (float)normBefore.size();

                // The bounds are drawn as series rather than axis strip lines, so they appear in
                // the legend.
                m_NormDataChart.Series.Add("Upper Bounds");
                m_NormDataChart.Series[2].ChartType = SeriesChartType.Line;
                m_NormDataChart.Series[2].Color = Color.Yellow;  
                
                // Two points from X 0 to the sample count draw a horizontal line at 1.02, which is
                // 2% above 1.0.
                m_NormDataChart.Series[2].Points.AddXY(0.0, 1.02);
                m_NormDataChart.Series[2].Points.AddXY(fXMax, 1.02);

                m_NormDataChart.Series.Add("Lower Bounds");
                m_NormDataChart.Series[3].ChartType = SeriesChartType.Line;
                m_NormDataChart.Series[3].Color = Color.Orange;  
                
                m_NormDataChart.Series[3].Points.AddXY(0.0, 0.98);
                m_NormDataChart.Series[3].Points.AddXY(fXMax, 0.98);

                // Kick off update of chart
                m_NormDataChart.Update();
            }
            catch (Exception e)
            {
                // As with the residuals chart, a failure is logged and the form stays usable.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Wired to the button's Click event in the designer code.
        /// </summary>
        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            // Close ends the form and, like every other exit path, leaves any disposal to the base
            // class and the designer's Dispose.
            Close();
        }
    }
}
