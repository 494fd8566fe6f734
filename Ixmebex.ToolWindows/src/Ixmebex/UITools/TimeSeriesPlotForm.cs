/*
 * Plots range observations as live time series on seven stacked charts, one visible at a time,
 * each with its own legend, trace list and path-to-channel map. Subscribe stores the services,
 * hooks device and reference-frame events and creates one Y axis per chart. Each axis creation
 * also registers that chart's range-observation handler. Handlers move to the UI thread, build a
 * node-path key, create a trace and legend entry the first time a key is seen, then add one
 * time-stamped point. Reference-frame deletions remove traces and can remove axes or close the
 * form; renames refresh trace and legend text.
 */
using Iocomp.Instrumentation.Plotting;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.UID;
using Ixmebex.TrackerObservations;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UITools
{
	#region [ TimeSeriesPlotForm Class ]

	/// <summary>
	/// A Class to control a Time Series Plot.
	/// </summary>
	public partial class TimeSeriesPlotForm : PrintableForm
	{
		#region [ Fields ]

		/// <summary>
		/// Hub that delivers device, reference-frame and range-observation events. It stays null
		/// until Subscribe sets it, so the CreateYAxisFor methods and UnSubscribe depend on
		/// Subscribe having run first.
		/// </summary>
		private UISubscriptionHub m_UISubscriptionHub;
		/// <summary>
		/// Converts each observation's instrument time stamp into the common time used as the X
		/// value of every plotted point, on all seven charts.
		/// </summary>
		private ITimeProvider m_TimeProvider;
		/// <summary>
		/// Resolves node IDs to reference frames for path keys and trace descriptions. When it is
		/// null, Subscribe skips the device and reference-frame event subscriptions and UnSubscribe
		/// skips their removal.
		/// </summary>
		private IReferenceFrameManager m_ReferenceFrameManager;
		/// <summary>
		/// Source of the transceiver list that decides whether the XC, DBV, SNR and IFL buttons are
		/// shown, both at Subscribe and when devices or frames change.
		/// </summary>
		private IDeviceProvider m_DeviceProvider;
		/// <summary>
		/// Kept only so UnSubscribe can check it and its observation manager before removing the
		/// range-observation handlers.
		/// </summary>
		private ITracker m_Tracker;
		/// <summary>
		/// Assigned once in the constructor and never changed afterwards, so ID is constant for the
		/// form's lifetime.
		/// </summary>
		private long m_UniqueID;
		/// <summary>
		/// Legend toggle state for each chart. Each flag is set by that chart's LegendButton and
		/// read by ResizeControls, which ends the plot at its legend when the flag is true and
		/// gives it the full client width when false. All flags start true in the constructor.
		/// </summary>
		private bool m_bTravelTimeLegendVisible;
		private bool m_bDBVLegendVisible;
		private bool m_bSNRLegendVisible;
		private bool m_bIFLLegendVisible;
		private bool m_bXCLegendVisible;
		private bool m_bJxJyLegendVisible;
		private bool m_bQJSumLegendVisible;
		private const int MINIMUM_IMAGE_HEIGHT = 100;
		private const int LEGEND_HEIGHT = 20;
		private const int VERTICAL_LEGEND_GAP = 5;
		private const int MAX_NUM_Y_AXES_PER_FORM = 6;
		private const int MAX_CHANNELS_PER_AXIS = 32;
		/// <summary>
		/// Marker size passed to every AddChannelTraceXY call, so all traces on all charts draw
		/// markers of the same size.
		/// </summary>
		private const int MARKER_SIZE = 3;

		/// <summary>
		/// One entry per trace on each chart. An entry's ChannelIndex must match the trace's
		/// position in that plot's Channels and in its legend, and its YAxisIndex must match the
		/// axis position. The Remove methods keep both in step by decrementing the indexes above a
		/// removed item.
		/// </summary>
		private List<PlottedObservationType> m_TravelTimePlottedObservations = new List<PlottedObservationType>();
		private List<PlottedObservationType> m_DBVPlottedObservations = new List<PlottedObservationType>();
		private List<PlottedObservationType> m_SNRPlottedObservations = new List<PlottedObservationType>();
		private List<PlottedObservationType> m_IFLPlottedObservations = new List<PlottedObservationType>();
		private List<PlottedObservationType> m_XCPlottedObservations = new List<PlottedObservationType>();
		private List<PlottedObservationType> m_JxJyPlottedObservations = new List<PlottedObservationType>();
		private List<PlottedObservationType> m_QJSumPlottedObservations = new List<PlottedObservationType>();
		/// <summary>
		/// Map a node-path key to the channel index of its trace, so later readings from the same
		/// path land on the same trace. The JxJy and QJSum maps use keys prefixed with the
		/// component name, e.g. "Jx ► A ► B", giving each component of one path its own channel.
		/// </summary>
		private Dictionary<string, int> m_TravelTimeObservationsSubscribedTo = new Dictionary<string, int>();
		private Dictionary<string, int> m_DBVObservationsSubscribedTo = new Dictionary<string, int>();
		private Dictionary<string, int> m_SNRObservationsSubscribedTo = new Dictionary<string, int>();
		private Dictionary<string, int> m_IFLObservationsSubscribedTo = new Dictionary<string, int>();
		private Dictionary<string, int> m_XCObservationsSubscribedTo = new Dictionary<string, int>();
		private Dictionary<string, int> m_JxJyObservationsSubscribedTo = new Dictionary<string, int>();
		private Dictionary<string, int> m_QJSumObservationsSubscribedTo = new Dictionary<string, int>();

		/// <summary>
		/// Index of the single Y axis each chart plots onto. It is -1 until Subscribe creates the
		/// axes, and every new trace and legend entry is then attached to this index.
		/// </summary>
		private int m_TravelTimeYAxisIndex = -1;
		private int m_DBVYAxisIndex = -1;
		private int m_SNRYAxisIndex = -1;
		private int m_IFLYAxisIndex = -1;
		private int m_XCYAxisIndex = -1;
		private int m_JxJyYAxisIndex = -1;
		private int m_QJSumYAxisIndex = -1;
		#endregion

		#region [ Properties ]

		/// <summary>
		/// The unique ID of this form
		/// </summary>
		public long ID
		{
			get
			{
				return m_UniqueID;
			}
		}
		#endregion

		#region [ Construction ]

		/// <summary>
		/// The Form Constructor
		/// </summary>
		public TimeSeriesPlotForm()
		{
			// Every step below runs inside one try block, so an exception is logged and leaves
			// every later chart in this sequence unwired.
			try
			{
				InitializeComponent();

				// Taken from the shared random source once; nothing else in the form writes this
				// field.
				m_UniqueID = UID.RandomNumberSingleton.NewInt64;

				// Chart wiring, repeated below for each chart. The legend starts visible, the
				// toolbar handler catches the Legend and Printer buttons, the legend asks for
				// width changes through LegendWidthRequest, and the legend is bound to the plot it
				// describes.
				m_bTravelTimeLegendVisible = true;
				m_TravelTimePlot.CustomToolBarButtonClick += new TimePlotCtrl.CustomToolBarButtonClickDelegate(m_TravelTimePlot_CustomToolBarButtonClick);
				m_TravelTimeLegendCtrl.LegendWidthRequest += new PlotLegendCtrl.LegendWidthHandler(m_TravelTimeLegendCtrl_LegendWidthRequest);
				// Binds the legend to this chart's inner plot; the designer leaves PlotCtrl null,
				// so the binding exists only from here on.
				m_TravelTimeLegendCtrl.PlotCtrl = m_TravelTimePlot.Plot;
				// Replaces the designer's ring buffer size of 100 with 600 for this chart; every
				// chart below gets the same value.
				m_TravelTimePlot.RingBufferSize = 600;

				// The same wiring for the amplitude chart. Its flag, toolbar handler and width
				// handler only ever touch the DBV plot and legend.
				m_bDBVLegendVisible = true;
				m_DBVPlot.CustomToolBarButtonClick += new TimePlotCtrl.CustomToolBarButtonClickDelegate(m_DBVPlot_CustomToolBarButtonClick);
				m_DBVLegendCtrl.LegendWidthRequest += new PlotLegendCtrl.LegendWidthHandler(m_DBVLegendCtrl_LegendWidthRequest);
				m_DBVLegendCtrl.PlotCtrl = m_DBVPlot.Plot;
				m_DBVPlot.RingBufferSize = 600;

				// The same wiring for the signal-to-noise chart, tied only to the SNR plot and
				// legend.
				m_bSNRLegendVisible = true;
				m_SNRPlot.CustomToolBarButtonClick += new TimePlotCtrl.CustomToolBarButtonClickDelegate(m_SNRPlot_CustomToolBarButtonClick);
				m_SNRLegendCtrl.LegendWidthRequest += new PlotLegendCtrl.LegendWidthHandler(m_SNRLegendCtrl_LegendWidthRequest);
				m_SNRLegendCtrl.PlotCtrl = m_SNRPlot.Plot;
				m_SNRPlot.RingBufferSize = 600;

				// The same wiring for the interference chart, tied only to the IFL plot and
				// legend.
				m_bIFLLegendVisible = true;
				m_IFLPlot.CustomToolBarButtonClick += new TimePlotCtrl.CustomToolBarButtonClickDelegate(m_IFLPlot_CustomToolBarButtonClick);
				m_IFLLegendCtrl.LegendWidthRequest += new PlotLegendCtrl.LegendWidthHandler(m_IFLLegendCtrl_LegendWidthRequest);
				m_IFLLegendCtrl.PlotCtrl = m_IFLPlot.Plot;
				m_IFLPlot.RingBufferSize = 600;

				// The same wiring for the correlation chart, tied only to the XC plot and legend.
				m_bXCLegendVisible = true;
				m_XCPlot.CustomToolBarButtonClick += new TimePlotCtrl.CustomToolBarButtonClickDelegate(m_XCPlot_CustomToolBarButtonClick);
				m_XCLegendCtrl.LegendWidthRequest += new PlotLegendCtrl.LegendWidthHandler(m_XCLegendCtrl_LegendWidthRequest);
				m_XCLegendCtrl.PlotCtrl = m_XCPlot.Plot;
				m_XCPlot.RingBufferSize = 600;

				// The same wiring for the direction-component chart, which later holds one trace
				// per component per node path.
				m_bJxJyLegendVisible = true;
				m_JxJyPlot.CustomToolBarButtonClick += new TimePlotCtrl.CustomToolBarButtonClickDelegate(m_JxJyPlot_CustomToolBarButtonClick);
				m_JxJyLegendCtrl.LegendWidthRequest += new PlotLegendCtrl.LegendWidthHandler(m_JxJyLegendCtrl_LegendWidthRequest);
				m_JxJyLegendCtrl.PlotCtrl = m_JxJyPlot.Plot;
				m_JxJyPlot.RingBufferSize = 600;
				
                // The same wiring for the sum chart, whose legend the designer makes 170 pixels
                // wide at X 840 instead of 150 at X 859.
                m_bQJSumLegendVisible = true;
				m_QJSumPlot.CustomToolBarButtonClick += new TimePlotCtrl.CustomToolBarButtonClickDelegate(m_QJSumPlot_CustomToolBarButtonClick);
				m_QJSumLegendCtrl.LegendWidthRequest += new PlotLegendCtrl.LegendWidthHandler(m_QJSumLegendCtrl_LegendWidthRequest);
				m_QJSumLegendCtrl.PlotCtrl = m_QJSumPlot.Plot;
				m_QJSumPlot.RingBufferSize = 600;

                // Runs after every legend flag is set to true, so each plot starts out ending at
                // its legend's left edge.
                ResizeControls();
				SettingDayTimeColorsChanged();
			}
			catch (Exception ex)
			{
			    // Errors are only logged. The form is still created, possibly with some charts
			    // unwired.
			    WindowsEvent.Log(ex);
			}
		}
		#endregion

        #region [ Private Methods ]
        
        /// <summary>
        /// Handles a legend's request for a new width by pinning the legend to the right edge of
        /// the client area and letting the plot fill the space up to it. For a 1009-pixel client
        /// and a 150-pixel request, the legend moves to X 859. The plot, which starts at X 0, then
        /// becomes 859 wide.
        /// </summary>
        private void m_TravelTimeLegendCtrl_LegendWidthRequest(int width)
        {
            try
            {
                // Only X changes; the legend keeps its vertical position.
                m_TravelTimeLegendCtrl.Location = new Point(this.ClientRectangle.Width - width, m_TravelTimeLegendCtrl.Location.Y);
                m_TravelTimeLegendCtrl.Size = new Size(width, m_TravelTimeLegendCtrl.Height);
                // Computed from the legend's new location, so it must come after the move on the
                // line above.
                m_TravelTimePlot.Width = m_TravelTimeLegendCtrl.Location.X - m_TravelTimePlot.Location.X;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

	    /// <summary>
	    /// Dispatches the travel-time chart's toolbar buttons by name. Names other than the two
	    /// checked here are ignored.
	    /// </summary>
	    private void m_TravelTimePlot_CustomToolBarButtonClick(string buttonName, bool bPushed)
	    {
            try
            {
                if (buttonName == "LegendButton")
                {
                    // bPushed becomes the legend flag. A released button therefore lets
                    // ResizeControls give the plot the full client width.
                    m_bTravelTimeLegendVisible = bPushed;
                    ResizeControls();
                }
                else if (buttonName == "PrinterButton")
                {
                    // Forwards to the inherited print handler with a null sender and null
                    // arguments, the same action as the form's own print button.
                    m_PrintButton_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The same right-edge placement as the travel-time legend, applied to the amplitude chart.
        /// A 170-pixel request on a 1009-pixel client gives legend X 839 and plot width 839.
        /// </summary>
        private void m_DBVLegendCtrl_LegendWidthRequest(int width)
        {
            try
            {
                m_DBVLegendCtrl.Location = new Point(this.ClientRectangle.Width - width, m_DBVLegendCtrl.Location.Y);
                m_DBVLegendCtrl.Size = new Size(width, m_DBVLegendCtrl.Height);
                // Plot width equals legend X minus plot X. Every plot sits at X 0 in the designer,
                // so this comes out as the legend's X.
                m_DBVPlot.Width = m_DBVLegendCtrl.Location.X - m_DBVPlot.Location.X;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Legend and print handling for the amplitude chart, matching the travel-time version.
        /// Only the DBV flag changes, but ResizeControls recomputes all seven plots.
        /// </summary>
        private void m_DBVPlot_CustomToolBarButtonClick(string buttonName, bool bPushed)
        {
            try
            {
                if (buttonName == "LegendButton")
                {
                    m_bDBVLegendVisible = bPushed;
                    ResizeControls();
                }
                else if (buttonName == "PrinterButton")
                {
                    m_PrintButton_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Right-edge placement for the signal-to-noise legend, using the same arithmetic as the
        /// other charts.
        /// </summary>
        private void m_SNRLegendCtrl_LegendWidthRequest(int width)
        {
            try
            {
                m_SNRLegendCtrl.Location = new Point(this.ClientRectangle.Width - width, m_SNRLegendCtrl.Location.Y);
                m_SNRLegendCtrl.Size = new Size(width, m_SNRLegendCtrl.Height);
                m_SNRPlot.Width = m_SNRLegendCtrl.Location.X - m_SNRPlot.Location.X;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Legend and print handling for the signal-to-noise chart.
        /// </summary>
        private void m_SNRPlot_CustomToolBarButtonClick(string buttonName, bool bPushed)
        {
            try
            {
                if (buttonName == "LegendButton")
                {
                    m_bSNRLegendVisible = bPushed;
                    ResizeControls();
                }
                else if (buttonName == "PrinterButton")
                {
                    m_PrintButton_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Right-edge placement for the interference legend.
        /// </summary>
        private void m_IFLLegendCtrl_LegendWidthRequest(int width)
        {
            try
            {
                m_IFLLegendCtrl.Location = new Point(this.ClientRectangle.Width - width, m_IFLLegendCtrl.Location.Y);
                m_IFLLegendCtrl.Size = new Size(width, m_IFLLegendCtrl.Height);
                m_IFLPlot.Width = m_IFLLegendCtrl.Location.X - m_IFLPlot.Location.X;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Legend and print handling for the interference chart.
        /// </summary>
        private void m_IFLPlot_CustomToolBarButtonClick(string buttonName, bool bPushed)
        {
            try
            {
                if (buttonName == "LegendButton")
                {
                    m_bIFLLegendVisible = bPushed;
                    ResizeControls();
                }
                else if (buttonName == "PrinterButton")
                {
                    m_PrintButton_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Right-edge placement for the correlation legend.
        /// </summary>
        private void m_XCLegendCtrl_LegendWidthRequest(int width)
        {
            try
            {
                m_XCLegendCtrl.Location = new Point(this.ClientRectangle.Width - width, m_XCLegendCtrl.Location.Y);
                m_XCLegendCtrl.Size = new Size(width, m_XCLegendCtrl.Height);
                m_XCPlot.Width = m_XCLegendCtrl.Location.X - m_XCPlot.Location.X;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Legend and print handling for the correlation chart.
        /// </summary>
        private void m_XCPlot_CustomToolBarButtonClick(string buttonName, bool bPushed)
        {
            try
            {
                if (buttonName == "LegendButton")
                {
                    m_bXCLegendVisible = bPushed;
                    ResizeControls();
                }
                else if (buttonName == "PrinterButton")
                {
                    m_PrintButton_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Right-edge placement for the direction-component legend. Its plot shrinks as the legend
        /// grows with longer component descriptions.
        /// </summary>
        private void m_JxJyLegendCtrl_LegendWidthRequest(int width)
        {
            try
            {
                m_JxJyLegendCtrl.Location = new Point(this.ClientRectangle.Width - width, m_JxJyLegendCtrl.Location.Y);
                m_JxJyLegendCtrl.Size = new Size(width, m_JxJyLegendCtrl.Height);
                m_JxJyPlot.Width = m_JxJyLegendCtrl.Location.X - m_JxJyPlot.Location.X;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Legend and print handling for the direction-component chart.
        /// </summary>
        private void m_JxJyPlot_CustomToolBarButtonClick(string buttonName, bool bPushed)
        {
            try
            {
                if (buttonName == "LegendButton")
                {
                    m_bJxJyLegendVisible = bPushed;
                    ResizeControls();
                }
                else if (buttonName == "PrinterButton")
                {
                    m_PrintButton_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
		
        /// <summary>
        /// Right-edge placement for the sum legend. Like the others, it starts from the current
        /// client width rather than the designer's position.
        /// </summary>
        private void m_QJSumLegendCtrl_LegendWidthRequest(int width)
        {
            try
            {
                m_QJSumLegendCtrl.Location = new Point(this.ClientRectangle.Width - width, m_QJSumLegendCtrl.Location.Y);
                m_QJSumLegendCtrl.Size = new Size(width, m_QJSumLegendCtrl.Height);
                m_QJSumPlot.Width = m_QJSumLegendCtrl.Location.X - m_QJSumPlot.Location.X;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Legend and print handling for the sum chart.
        /// </summary>
        private void m_QJSumPlot_CustomToolBarButtonClick(string buttonName, bool bPushed)
        {
            try
            {
                if (buttonName == "LegendButton")
                {
                    m_bQJSumLegendVisible = bPushed;
                    ResizeControls();
                }
                else if (buttonName == "PrinterButton")
                {
                    m_PrintButton_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Removes one travel-time trace: its plot channel, its legend item and its list entry. It
        /// then renumbers the traces above it so ChannelIndex still matches plot order. With traces
        /// at channels 0, 1 and 2, removing channel 1 renumbers the old channel 2 to 1. If no trace
        /// is left on the same Y axis, the axis is removed too, which can close the form.
        /// </summary>
        private void RemoveTravelTimePlottedObservation(int index)
        {
            try
            {
                // Read before the entry is removed, because the axis check at the end needs it.
                int yAxisIndex = m_TravelTimePlottedObservations[index].YAxisIndex;

                // Plot and legend are both addressed by the same channel index, so they are
                // removed together to stay aligned.
                m_TravelTimePlot.Channels.RemoveAt(m_TravelTimePlottedObservations[index].ChannelIndex);
                m_TravelTimeLegendCtrl.RemoveLegendItem(m_TravelTimePlottedObservations[index].ChannelIndex);

                // The entry at index is still in the list during this loop. Its own channel index
                // is never greater than itself, so it is not decremented.
                for (int n = 0; n < m_TravelTimePlottedObservations.Count; n++)
                {
                    if (m_TravelTimePlottedObservations[n].ChannelIndex > m_TravelTimePlottedObservations[index].ChannelIndex)
                    {
                        m_TravelTimePlottedObservations[n].DecrementChannelIndex();
                    }
                }

                // Keep the path-to-channel map in step with the renumbered channels.
                RemoveSubscribedChannel(m_TravelTimeObservationsSubscribedTo, m_TravelTimePlottedObservations[index].ChannelIndex);

                // Removed only after renumbering, because the loop above compares against this
                // entry's channel index.
                m_TravelTimePlottedObservations.RemoveAt(index);

                // A new filtered list each call; zero entries means no trace remains on that axis.
                if (GetTravelTimeObservationsForYAxis(yAxisIndex).Count == 0)
                {
                    // May end in Close when this was the chart's last axis.
                    RemoveTravelTimeYAxis(yAxisIndex);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Removes one amplitude trace in the same order: channel and legend item first, then
        /// renumbering, then the list entry, then the axis if it is left empty.
        /// </summary>
        private void RemoveDBVPlottedObservation(int index)
        {
            try
            {
                int yAxisIndex = m_DBVPlottedObservations[index].YAxisIndex;

                // Uses the entry's stored channel index, so that index must still be correct from
                // earlier renumbering.
                m_DBVPlot.Channels.RemoveAt(m_DBVPlottedObservations[index].ChannelIndex);
                m_DBVLegendCtrl.RemoveLegendItem(m_DBVPlottedObservations[index].ChannelIndex);

                for (int n = 0; n < m_DBVPlottedObservations.Count; n++)
                {
                    if (m_DBVPlottedObservations[n].ChannelIndex > m_DBVPlottedObservations[index].ChannelIndex)
                    {
                        m_DBVPlottedObservations[n].DecrementChannelIndex();
                    }
                }

                RemoveSubscribedChannel(m_DBVObservationsSubscribedTo, m_DBVPlottedObservations[index].ChannelIndex);
                m_DBVPlottedObservations.RemoveAt(index);

                if (GetDBVObservationsForYAxis(yAxisIndex).Count == 0)
                {
                    RemoveDBVYAxis(yAxisIndex);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Removes one signal-to-noise trace with the same renumbering. For example, channels 0 to
        /// 3 with channel 0 removed become 0 to 2.
        /// </summary>
        private void RemoveSNRPlottedObservation(int index)
        {
            try
            {
                int yAxisIndex = m_SNRPlottedObservations[index].YAxisIndex;

                m_SNRPlot.Channels.RemoveAt(m_SNRPlottedObservations[index].ChannelIndex);
                m_SNRLegendCtrl.RemoveLegendItem(m_SNRPlottedObservations[index].ChannelIndex);

                for (int n = 0; n < m_SNRPlottedObservations.Count; n++)
                {
                    if (m_SNRPlottedObservations[n].ChannelIndex > m_SNRPlottedObservations[index].ChannelIndex)
                    {
                        m_SNRPlottedObservations[n].DecrementChannelIndex();
                    }
                }

                RemoveSubscribedChannel(m_SNRObservationsSubscribedTo, m_SNRPlottedObservations[index].ChannelIndex);
                m_SNRPlottedObservations.RemoveAt(index);

                if (GetSNRObservationsForYAxis(yAxisIndex).Count == 0)
                {
                    RemoveSNRYAxis(yAxisIndex);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Removes one interference trace. If its axis ends up with no traces, the axis is removed,
        /// and the form closes when no axis is left.
        /// </summary>
        private void RemoveIFLPlottedObservation(int index)
        {
            try
            {
                int yAxisIndex = m_IFLPlottedObservations[index].YAxisIndex;

                m_IFLPlot.Channels.RemoveAt(m_IFLPlottedObservations[index].ChannelIndex);
                m_IFLLegendCtrl.RemoveLegendItem(m_IFLPlottedObservations[index].ChannelIndex);

                for (int n = 0; n < m_IFLPlottedObservations.Count; n++)
                {
                    if (m_IFLPlottedObservations[n].ChannelIndex > m_IFLPlottedObservations[index].ChannelIndex)
                    {
                        m_IFLPlottedObservations[n].DecrementChannelIndex();
                    }
                }

                RemoveSubscribedChannel(m_IFLObservationsSubscribedTo, m_IFLPlottedObservations[index].ChannelIndex);
                m_IFLPlottedObservations.RemoveAt(index);

                if (GetIFLObservationsForYAxis(yAxisIndex).Count == 0)
                {
                    RemoveIFLYAxis(yAxisIndex);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Removes one correlation trace, keeping plot, legend and list indexes aligned.
        /// </summary>
        private void RemoveXCPlottedObservation(int index)
        {
            try
            {
                int yAxisIndex = m_XCPlottedObservations[index].YAxisIndex;

                m_XCPlot.Channels.RemoveAt(m_XCPlottedObservations[index].ChannelIndex);
                m_XCLegendCtrl.RemoveLegendItem(m_XCPlottedObservations[index].ChannelIndex);

                for (int n = 0; n < m_XCPlottedObservations.Count; n++)
                {
                    if (m_XCPlottedObservations[n].ChannelIndex > m_XCPlottedObservations[index].ChannelIndex)
                    {
                        m_XCPlottedObservations[n].DecrementChannelIndex();
                    }
                }

                RemoveSubscribedChannel(m_XCObservationsSubscribedTo, m_XCPlottedObservations[index].ChannelIndex);
                m_XCPlottedObservations.RemoveAt(index);

                if (GetXCObservationsForYAxis(yAxisIndex).Count == 0)
                {
                    RemoveXCYAxis(yAxisIndex);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Removes one direction-component trace. Each component of a path is a separate entry, so
        /// deleting a frame can call this once per component.
        /// </summary>
        private void RemoveJxJyPlottedObservation(int index)
        {
            try
            {
                int yAxisIndex = m_JxJyPlottedObservations[index].YAxisIndex;

                m_JxJyPlot.Channels.RemoveAt(m_JxJyPlottedObservations[index].ChannelIndex);
                m_JxJyLegendCtrl.RemoveLegendItem(m_JxJyPlottedObservations[index].ChannelIndex);

                for (int n = 0; n < m_JxJyPlottedObservations.Count; n++)
                {
                    if (m_JxJyPlottedObservations[n].ChannelIndex > m_JxJyPlottedObservations[index].ChannelIndex)
                    {
                        m_JxJyPlottedObservations[n].DecrementChannelIndex();
                    }
                }

                RemoveSubscribedChannel(m_JxJyObservationsSubscribedTo, m_JxJyPlottedObservations[index].ChannelIndex);
                m_JxJyPlottedObservations.RemoveAt(index);

                if (GetJxJyObservationsForYAxis(yAxisIndex).Count == 0)
                {
                    RemoveJxJyYAxis(yAxisIndex);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Removes one sum trace, with the same channel renumbering and empty-axis cleanup as the
        /// other charts.
        /// </summary>
        private void RemoveQJSumPlottedObservation(int index)
        {
            try
            {
                int yAxisIndex = m_QJSumPlottedObservations[index].YAxisIndex;

                m_QJSumPlot.Channels.RemoveAt(m_QJSumPlottedObservations[index].ChannelIndex);
                m_QJSumLegendCtrl.RemoveLegendItem(m_QJSumPlottedObservations[index].ChannelIndex);

                for (int n = 0; n < m_QJSumPlottedObservations.Count; n++)
                {
                    if (m_QJSumPlottedObservations[n].ChannelIndex > m_QJSumPlottedObservations[index].ChannelIndex)
                    {
                        m_QJSumPlottedObservations[n].DecrementChannelIndex();
                    }
                }

                RemoveSubscribedChannel(m_QJSumObservationsSubscribedTo, m_QJSumPlottedObservations[index].ChannelIndex);
                m_QJSumPlottedObservations.RemoveAt(index);

                if (GetQJSumObservationsForYAxis(yAxisIndex).Count == 0)
                {
                    RemoveQJSumYAxis(yAxisIndex);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Drops the path of a removed channel from a path-to-channel map and moves the paths of
        /// the channels after it down by one, as the traces are renumbered.
        /// </summary>
        private static void RemoveSubscribedChannel(Dictionary<string, int> subscribedTo, int removedChannelIndex)
        {
            foreach (string key in new List<string>(subscribedTo.Keys))
            {
                if (subscribedTo[key] == removedChannelIndex)
                {
                    subscribedTo.Remove(key);
                }
                else if (subscribedTo[key] > removedChannelIndex)
                {
                    subscribedTo[key] = subscribedTo[key] - 1;
                }
            }
        }

        /// <summary>
        /// Returns the AxisType stored on the first travel-time trace that uses the given axis. It
        /// returns null when no trace uses it, for example on a freshly created axis.
        /// </summary>
        private AxisType GetTravelTimeAxisType(int yAxisIndex)
        {
            try
            {
                foreach (PlottedObservationType plottedObs in m_TravelTimePlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        return plottedObs.AxisType;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // Reached when no trace matches or the loop throws.
            return null;
        }

        /// <summary>
        /// Returns the axis type of the first amplitude trace on that axis, or null.
        /// </summary>
        private AxisType GetDBVAxisType(int yAxisIndex)
        {
            try
            {
                foreach (PlottedObservationType plottedObs in m_DBVPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        return plottedObs.AxisType;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the axis type of the first signal-to-noise trace on that axis, or null.
        /// </summary>
        private AxisType GetSNRAxisType(int yAxisIndex)
        {
            try
            {
                foreach (PlottedObservationType plottedObs in m_SNRPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        return plottedObs.AxisType;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the axis type of the first interference trace on that axis, or null.
        /// </summary>
        private AxisType GetIFLAxisType(int yAxisIndex)
        {
            try
            {
                foreach (PlottedObservationType plottedObs in m_IFLPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        return plottedObs.AxisType;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the axis type of the first correlation trace on that axis, or null.
        /// </summary>
        private AxisType GetXCAxisType(int yAxisIndex)
        {
            try
            {
                foreach (PlottedObservationType plottedObs in m_XCPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        return plottedObs.AxisType;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the axis type of the first direction-component trace on that axis, or null.
        /// </summary>
        private AxisType GetJxJyAxisType(int yAxisIndex)
        {
            try
            {
                foreach (PlottedObservationType plottedObs in m_JxJyPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        return plottedObs.AxisType;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }
		/// <summary>
		/// Returns the axis type of the first sum trace on that axis, or null.
		/// </summary>
		private AxisType GetQJSumAxisType(int yAxisIndex)
        {
            try
            {
                foreach (PlottedObservationType plottedObs in m_QJSumPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        return plottedObs.AxisType;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        #endregion

        #region [ Protected Methods ]
        
        /// <summary>
        /// Adds an axis to the travel-time plot from the axis type's description, minimum and span.
        /// Returns the index the plot assigns to the new axis.
        /// </summary>
        private int CreateTravelTimeYAxis(AxisType axisType)
        {
            return m_TravelTimePlot.AddYAxis(axisType.Description, axisType.Min, axisType.Span);
        }

        /// <summary>
        /// Builds the amplitude axis from the same three AxisType values.
        /// </summary>
        private int CreateDBVYAxis(AxisType axisType)
        {
            return m_DBVPlot.AddYAxis(axisType.Description, axisType.Min, axisType.Span);
        }

        /// <summary>
        /// Builds the signal-to-noise axis from the same three AxisType values.
        /// </summary>
        private int CreateSNRYAxis(AxisType axisType)
        {
            return m_SNRPlot.AddYAxis(axisType.Description, axisType.Min, axisType.Span);
        }

        /// <summary>
        /// Builds the interference axis from the same three AxisType values.
        /// </summary>
        private int CreateIFLYAxis(AxisType axisType)
        {
            return m_IFLPlot.AddYAxis(axisType.Description, axisType.Min, axisType.Span);
        }

        /// <summary>
        /// Builds the correlation axis from the same three AxisType values.
        /// </summary>
        private int CreateXCYAxis(AxisType axisType)
        {
            return m_XCPlot.AddYAxis(axisType.Description, axisType.Min, axisType.Span);
        }

        /// <summary>
        /// Builds the direction-component axis; its name differs from the chart's other members,
        /// but it adds to m_JxJyPlot.
        /// </summary>
        private int CreateJxJyJzYAxis(AxisType axisType)
        {
            return m_JxJyPlot.AddYAxis(axisType.Description, axisType.Min, axisType.Span);
        }

        /// <summary>
        /// Builds the sum axis from the same three AxisType values.
        /// </summary>
        private int CreateQJSumYAxis(AxisType axisType)
        {
            return m_QJSumPlot.AddYAxis(axisType.Description, axisType.Min, axisType.Span);
        }

        /// <summary>
        /// Re-runs the plot-width layout once the user finishes resizing the window, before the
        /// base handling runs.
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            ResizeControls();

            base.OnResizeEnd(e);
        }

        /// <summary>
        /// Resizes the controls according to which LegendButtons are pressed.
        /// </summary>
        protected void ResizeControls()
        {
            try
            {
                // Plots start at X 0, so setting the width to the legend's X makes the plot end
                // where the legend begins. With the legend flag off, the plot takes the whole
                // client width. The legend controls themselves are not moved or hidden here.
                if (m_bTravelTimeLegendVisible)
                {
                    m_TravelTimePlot.Width = m_TravelTimeLegendCtrl.Location.X;
                }
                else
                {
                    m_TravelTimePlot.Width = this.ClientRectangle.Width;
                }

                // Same rule for the amplitude chart. All seven pairs are recomputed even when only
                // one flag changed.
                if (m_bDBVLegendVisible)
                {
                    m_DBVPlot.Width = m_DBVLegendCtrl.Location.X;
                }
                else
                {
                    m_DBVPlot.Width = this.ClientRectangle.Width;
                }

                // Same rule for the signal-to-noise chart.
                if (m_bSNRLegendVisible)
                {
                    m_SNRPlot.Width = m_SNRLegendCtrl.Location.X;
                }
                else
                {
                    m_SNRPlot.Width = this.ClientRectangle.Width;
                }

                // Same rule for the interference chart.
                if (m_bIFLLegendVisible)
                {
                    m_IFLPlot.Width = m_IFLLegendCtrl.Location.X;
                }
                else
                {
                    m_IFLPlot.Width = this.ClientRectangle.Width;
                }

                // Same rule for the correlation chart.
                if (m_bXCLegendVisible)
                {
                    m_XCPlot.Width = m_XCLegendCtrl.Location.X;
                }
                else
                {
                    m_XCPlot.Width = this.ClientRectangle.Width;
                }

                // Same rule for the direction-component chart.
                if (m_bJxJyLegendVisible)
                {
                    m_JxJyPlot.Width = m_JxJyLegendCtrl.Location.X;
                }
                else
                {
                    m_JxJyPlot.Width = this.ClientRectangle.Width;
                }

                // Same rule for the sum chart, whose legend starts further left than the others in
                // the designer.
                if (m_bQJSumLegendVisible)
                {
                    m_QJSumPlot.Width = m_QJSumLegendCtrl.Location.X;
                }
                else
                {
                    m_QJSumPlot.Width = this.ClientRectangle.Width;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
		}
        #endregion

        #region [ Public Methods ]
        
        /// <summary>
        /// Renders a small image of one travel-time axis by handing the traces on that axis and its
        /// axis type to a new MiniChartImage. Any exception is logged and the result is null.
        /// </summary>
        public Image GetTravelTimeImageForYAxis(int width, int height, int yAxisIndex)
        {
            try
            {
                MiniChartImage miniChartImage = new MiniChartImage();
                // Both lookups use the same axis index. An axis with no traces therefore passes an
                // empty list together with a null axis type.
                return miniChartImage.GetImageForYAxis(width, height, yAxisIndex, GetTravelTimeObservationsForYAxis(yAxisIndex), GetTravelTimeAxisType(yAxisIndex));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Small image of one amplitude axis, built the same way; it returns null on error.
        /// </summary>
        public Image GetDBVImageForYAxis(int width, int height, int yAxisIndex)
        {
            try
            {
                MiniChartImage miniChartImage = new MiniChartImage();
                return miniChartImage.GetImageForYAxis(width, height, yAxisIndex, GetDBVObservationsForYAxis(yAxisIndex), GetDBVAxisType(yAxisIndex));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Small image of one signal-to-noise axis; it returns null on error.
        /// </summary>
        public Image GetSNRImageForYAxis(int width, int height, int yAxisIndex)
        {
            try
            {
                MiniChartImage miniChartImage = new MiniChartImage();
                return miniChartImage.GetImageForYAxis(width, height, yAxisIndex, GetSNRObservationsForYAxis(yAxisIndex), GetSNRAxisType(yAxisIndex));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Small image of one interference axis; it returns null on error.
        /// </summary>
        public Image GetIFLImageForYAxis(int width, int height, int yAxisIndex)
        {
            try
            {
                MiniChartImage miniChartImage = new MiniChartImage();
                return miniChartImage.GetImageForYAxis(width, height, yAxisIndex, GetIFLObservationsForYAxis(yAxisIndex), GetIFLAxisType(yAxisIndex));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Small image of one correlation axis; it returns null on error.
        /// </summary>
        public Image GetXCImageForYAxis(int width, int height, int yAxisIndex)
        {
            try
            {
                MiniChartImage miniChartImage = new MiniChartImage();
                return miniChartImage.GetImageForYAxis(width, height, yAxisIndex, GetXCObservationsForYAxis(yAxisIndex), GetXCAxisType(yAxisIndex));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Small image of one direction-component axis. It includes every component trace on that
        /// axis.
        /// </summary>
        public Image GetJxJyImageForYAxis(int width, int height, int yAxisIndex)
        {
            try
            {
                MiniChartImage miniChartImage = new MiniChartImage();
                return miniChartImage.GetImageForYAxis(width, height, yAxisIndex, GetJxJyObservationsForYAxis(yAxisIndex), GetJxJyAxisType(yAxisIndex));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Small image of one sum axis, covering both the corrected and uncorrected traces.
        /// </summary>
        public Image GetQJSumImageForYAxis(int width, int height, int yAxisIndex)
        {
            try
            {
                MiniChartImage miniChartImage = new MiniChartImage();
                return miniChartImage.GetImageForYAxis(width, height, yAxisIndex, GetQJSumObservationsForYAxis(yAxisIndex), GetQJSumAxisType(yAxisIndex));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return null;
        }

        /// <summary>
        /// Collects every travel-time trace on the given axis into a new list, keeping list order.
        /// The result is empty, never null, when no trace matches or the loop throws.
        /// </summary>
        public List<PlottedObservationType> GetTravelTimeObservationsForYAxis(int yAxisIndex)
        {
            List<PlottedObservationType> plottedObservations = new List<PlottedObservationType>();

            try
            {
                foreach (PlottedObservationType plottedObs in m_TravelTimePlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        plottedObservations.Add(plottedObs);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return plottedObservations;
        }

        /// <summary>
        /// Collects the amplitude traces on one axis into a new list; it is empty when none match.
        /// </summary>
        public List<PlottedObservationType> GetDBVObservationsForYAxis(int yAxisIndex)
        {
            List<PlottedObservationType> plottedObservations = new List<PlottedObservationType>();

            try
            {
                foreach (PlottedObservationType plottedObs in m_DBVPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        plottedObservations.Add(plottedObs);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return plottedObservations;
        }

        /// <summary>
        /// Collects the signal-to-noise traces on one axis into a new list.
        /// </summary>
        public List<PlottedObservationType> GetSNRObservationsForYAxis(int yAxisIndex)
        {
            List<PlottedObservationType> plottedObservations = new List<PlottedObservationType>();

            try
            {
                foreach (PlottedObservationType plottedObs in m_SNRPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        plottedObservations.Add(plottedObs);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return plottedObservations;
        }

        /// <summary>
        /// Collects the interference traces on one axis into a new list.
        /// </summary>
        public List<PlottedObservationType> GetIFLObservationsForYAxis(int yAxisIndex)
        {
            List<PlottedObservationType> plottedObservations = new List<PlottedObservationType>();

            try
            {
                foreach (PlottedObservationType plottedObs in m_IFLPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        plottedObservations.Add(plottedObs);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return plottedObservations;
        }

        /// <summary>
        /// Collects the correlation traces on one axis into a new list.
        /// </summary>
        public List<PlottedObservationType> GetXCObservationsForYAxis(int yAxisIndex)
        {
            List<PlottedObservationType> plottedObservations = new List<PlottedObservationType>();

            try
            {
                foreach (PlottedObservationType plottedObs in m_XCPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        plottedObservations.Add(plottedObs);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return plottedObservations;
        }

        /// <summary>
        /// Collects the direction-component traces on one axis into a new list.
        /// </summary>
        public List<PlottedObservationType> GetJxJyObservationsForYAxis(int yAxisIndex)
        {
            List<PlottedObservationType> plottedObservations = new List<PlottedObservationType>();

            try
            {
                foreach (PlottedObservationType plottedObs in m_JxJyPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        plottedObservations.Add(plottedObs);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return plottedObservations;
        }
        /// <summary>
        /// Collects the sum traces on one axis into a new list.
        /// </summary>
        public List<PlottedObservationType> GetQJSumObservationsForYAxis(int yAxisIndex)
        {
            List<PlottedObservationType> plottedObservations = new List<PlottedObservationType>();

            try
            {
                foreach (PlottedObservationType plottedObs in m_QJSumPlottedObservations)
                {
                    if (plottedObs.YAxisIndex == yAxisIndex)
                    {
                        plottedObservations.Add(plottedObs);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return plottedObservations;
        }

        /// <summary>
        /// Creates the travel-time axis and registers the travel-time handler with the hub. The
        /// handler reads m_TravelTimeYAxisIndex, so the index is stored before the handler is
        /// registered. Subscribe calls this once per form.
        /// </summary>
        public int CreateYAxisForTravelTimes()
        {
            // Travel times always uses a new Y axis (this way the axis remains when the Subscriptions are removed)
            m_TravelTimeYAxisIndex = CreateTravelTimeYAxis(new TravelTimeAxisType());

            // Needs m_UISubscriptionHub, so this only works after Subscribe has stored the hub.
            m_UISubscriptionHub.SubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForTravelTime);

            return m_TravelTimeYAxisIndex;
        }

        /// <summary>
        /// Creates the amplitude axis, stores its index for the DBV handler, then registers that
        /// handler.
        /// </summary>
        public int CreateYAxisForDBVs()
        {
            // DBVs always uses a new Y axis (this way the axis remains when the Subscriptions are removed)
            m_DBVYAxisIndex = CreateDBVYAxis(new DBVAxisType());

            m_UISubscriptionHub.SubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForDBV);

            return m_DBVYAxisIndex;
        }

        /// <summary>
        /// Creates the signal-to-noise axis and registers its handler in the same order.
        /// </summary>
        public int CreateYAxisForSNRs()
        {
            // SNRs always uses a new Y axis (this way the axis remains when the Subscriptions are removed)
            m_SNRYAxisIndex = CreateSNRYAxis(new SNRAxisType());

            m_UISubscriptionHub.SubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForSNR);

            return m_SNRYAxisIndex;
        }

        /// <summary>
        /// Creates the interference axis and registers its handler in the same order.
        /// </summary>
        public int CreateYAxisForIFLs()
        {
            // IFLs always uses a new Y axis (this way the axis remains when the Subscriptions are removed)
            m_IFLYAxisIndex = CreateIFLYAxis(new IFLAxisType());

            m_UISubscriptionHub.SubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForIFL);

            return m_IFLYAxisIndex;
        }

        /// <summary>
        /// Creates the correlation axis and registers its handler in the same order.
        /// </summary>
        public int CreateYAxisForXCs()
        {
            // XCs always uses a new Y axis (this way the axis remains when the Subscriptions are removed)
            m_XCYAxisIndex = CreateXCYAxis(new XCAxisType());

            m_UISubscriptionHub.SubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForXC);

            return m_XCYAxisIndex;
        }

        /// <summary>
        /// Creates the direction-component axis and registers the handler that feeds all Jx, Jy, Jz
        /// and uncorrected traces.
        /// </summary>
        public int CreateYAxisForJxJyJzs()
        {
            // JxJyJzs always uses a new Y axis (this way the axis remains when the Subscriptions are removed)
            m_JxJyYAxisIndex = CreateJxJyJzYAxis(new JxJyJzAxisType());

            m_UISubscriptionHub.SubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForJxJy);

            return m_JxJyYAxisIndex;
        }

        /// <summary>
        /// Creates the sum axis and registers the handler that feeds the corrected and uncorrected
        /// sum traces.
        /// </summary>
        public int CreateYAxisForQJSums()
        {
            // QJSums always uses a new Y axis (this way the axis remains when the Subscriptions are removed)
            m_QJSumYAxisIndex = CreateQJSumYAxis(new QJSumAxisType());

            m_UISubscriptionHub.SubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForQJSum);

            return m_QJSumYAxisIndex;
        }

        /// <summary>
        /// Removes one axis from the travel-time chart. It drops every trace entry on that axis,
        /// shifts entries on higher axes down by one so YAxisIndex matches the plot's new order,
        /// and then removes the axis from the plot. With axes 0, 1 and 2, removing axis 1 moves the
        /// entries on axis 2 to axis 1.
        /// </summary>
        public void RemoveTravelTimeYAxis(int yAxisIndex)
        {
            try
            {
                // Remove observations for this Y axis
                for (int n = m_TravelTimePlottedObservations.Count - 1; n >= 0; n--)
                {
                    // The backward walk keeps the indexes of unvisited entries valid while
                    // RemoveAt shifts later items.
                    if (m_TravelTimePlottedObservations[n].YAxisIndex == yAxisIndex)
                    {
                        m_TravelTimePlottedObservations.RemoveAt(n);
                    }
                }

                // All observations with a higher index should be decremented
                for (int n = 0; n < m_TravelTimePlottedObservations.Count; n++)
                {
                    if (m_TravelTimePlottedObservations[n].YAxisIndex > yAxisIndex)
                    {
                        m_TravelTimePlottedObservations[n].YAxisIndex = m_TravelTimePlottedObservations[n].YAxisIndex - 1;
                    }
                }

                // Remove the Y axis from the Plot
                m_TravelTimePlot.RemoveYAxis(yAxisIndex);

                // Checked after removal; the legend is told about the removed axis only while the
                // chart still has at least one axis.
                if (m_TravelTimePlot.YAxes.Count > 0)
                {
                    // Update the Legend
                    m_TravelTimeLegendCtrl.YAxisRemoved(yAxisIndex);
                }
                else
                {
                    // There are no Y axes so remove this form
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The same axis removal for the amplitude chart; it can close the whole form, not only
        /// this chart.
        /// </summary>
        public void RemoveDBVYAxis(int yAxisIndex)
        {
            try
            {
                // Remove observations for this Y axis
                for (int n = m_DBVPlottedObservations.Count - 1; n >= 0; n--)
                {
                    // Matches on the axis index before any renumbering, so entries on other axes
                    // are untouched here.
                    if (m_DBVPlottedObservations[n].YAxisIndex == yAxisIndex)
                    {
                        m_DBVPlottedObservations.RemoveAt(n);
                    }
                }

                // All observations with a higher index should be decremented
                for (int n = 0; n < m_DBVPlottedObservations.Count; n++)
                {
                    if (m_DBVPlottedObservations[n].YAxisIndex > yAxisIndex)
                    {
                        m_DBVPlottedObservations[n].YAxisIndex = m_DBVPlottedObservations[n].YAxisIndex - 1;
                    }
                }

                // Remove the Y axis from the Plot
                m_DBVPlot.RemoveYAxis(yAxisIndex);

                if (m_DBVPlot.YAxes.Count > 0)
                {
                    // Update the Legend
                    m_DBVLegendCtrl.YAxisRemoved(yAxisIndex);
                }
                else
                {
                    // There are no Y axes so remove this form
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The same axis removal for the signal-to-noise chart.
        /// </summary>
        public void RemoveSNRYAxis(int yAxisIndex)
        {
            try
            {
                // Remove observations for this Y axis
                for (int n = m_SNRPlottedObservations.Count - 1; n >= 0; n--)
                {
                    if (m_SNRPlottedObservations[n].YAxisIndex == yAxisIndex)
                    {
                        m_SNRPlottedObservations.RemoveAt(n);
                    }
                }

                // All observations with a higher index should be decremented
                for (int n = 0; n < m_SNRPlottedObservations.Count; n++)
                {
                    if (m_SNRPlottedObservations[n].YAxisIndex > yAxisIndex)
                    {
                        m_SNRPlottedObservations[n].YAxisIndex = m_SNRPlottedObservations[n].YAxisIndex - 1;
                    }
                }

                // Remove the Y axis from the Plot
                m_SNRPlot.RemoveYAxis(yAxisIndex);

                // A zero count means the chart lost its last axis, and that alone closes the form.
                if (m_SNRPlot.YAxes.Count > 0)
                {
                    // Update the Legend
                    m_SNRLegendCtrl.YAxisRemoved(yAxisIndex);
                }
                else
                {
                    // There are no Y axes so remove this form
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The same axis removal for the interference chart.
        /// </summary>
        public void RemoveIFLYAxis(int yAxisIndex)
        {
            try
            {
                // Remove observations for this Y axis
                for (int n = m_IFLPlottedObservations.Count - 1; n >= 0; n--)
                {
                    if (m_IFLPlottedObservations[n].YAxisIndex == yAxisIndex)
                    {
                        m_IFLPlottedObservations.RemoveAt(n);
                    }
                }

                // All observations with a higher index should be decremented
                for (int n = 0; n < m_IFLPlottedObservations.Count; n++)
                {
                    if (m_IFLPlottedObservations[n].YAxisIndex > yAxisIndex)
                    {
                        m_IFLPlottedObservations[n].YAxisIndex = m_IFLPlottedObservations[n].YAxisIndex - 1;
                    }
                }

                // Remove the Y axis from the Plot
                m_IFLPlot.RemoveYAxis(yAxisIndex);

                if (m_IFLPlot.YAxes.Count > 0)
                {
                    // Update the Legend
                    m_IFLLegendCtrl.YAxisRemoved(yAxisIndex);
                }
                else
                {
                    // There are no Y axes so remove this form
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The same axis removal for the correlation chart.
        /// </summary>
        public void RemoveXCYAxis(int yAxisIndex)
        {
            try
            {
                // Remove observations for this Y axis
                for (int n = m_XCPlottedObservations.Count - 1; n >= 0; n--)
                {
                    if (m_XCPlottedObservations[n].YAxisIndex == yAxisIndex)
                    {
                        m_XCPlottedObservations.RemoveAt(n);
                    }
                }

                // All observations with a higher index should be decremented
                for (int n = 0; n < m_XCPlottedObservations.Count; n++)
                {
                    if (m_XCPlottedObservations[n].YAxisIndex > yAxisIndex)
                    {
                        m_XCPlottedObservations[n].YAxisIndex = m_XCPlottedObservations[n].YAxisIndex - 1;
                    }
                }

                // Remove the Y axis from the Plot
                m_XCPlot.RemoveYAxis(yAxisIndex);

                if (m_XCPlot.YAxes.Count > 0)
                {
                    // Update the Legend
                    m_XCLegendCtrl.YAxisRemoved(yAxisIndex);
                }
                else
                {
                    // There are no Y axes so remove this form
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The same axis removal for the direction-component chart; all component traces on the
        /// axis go at once.
        /// </summary>
        public void RemoveJxJyYAxis(int yAxisIndex)
        {
            try
            {
                // Remove observations for this Y axis
                for (int n = m_JxJyPlottedObservations.Count - 1; n >= 0; n--)
                {
                    if (m_JxJyPlottedObservations[n].YAxisIndex == yAxisIndex)
                    {
                        m_JxJyPlottedObservations.RemoveAt(n);
                    }
                }

                // All observations with a higher index should be decremented
                for (int n = 0; n < m_JxJyPlottedObservations.Count; n++)
                {
                    if (m_JxJyPlottedObservations[n].YAxisIndex > yAxisIndex)
                    {
                        m_JxJyPlottedObservations[n].YAxisIndex = m_JxJyPlottedObservations[n].YAxisIndex - 1;
                    }
                }

                // Remove the Y axis from the Plot
                m_JxJyPlot.RemoveYAxis(yAxisIndex);

                if (m_JxJyPlot.YAxes.Count > 0)
                {
                    // Update the Legend
                    m_JxJyLegendCtrl.YAxisRemoved(yAxisIndex);
                }
                else
                {
                    // There are no Y axes so remove this form
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
		/// <summary>
		/// The same axis removal for the sum chart.
		/// </summary>
		public void RemoveQJSumYAxis(int yAxisIndex)
        {
            try
            {
                // Remove observations for this Y axis
                for (int n = m_QJSumPlottedObservations.Count - 1; n >= 0; n--)
                {
                    if (m_QJSumPlottedObservations[n].YAxisIndex == yAxisIndex)
                    {
                        m_QJSumPlottedObservations.RemoveAt(n);
                    }
                }

                // All observations with a higher index should be decremented
                for (int n = 0; n < m_QJSumPlottedObservations.Count; n++)
                {
                    if (m_QJSumPlottedObservations[n].YAxisIndex > yAxisIndex)
                    {
                        m_QJSumPlottedObservations[n].YAxisIndex = m_QJSumPlottedObservations[n].YAxisIndex - 1;
                    }
                }

                // Remove the Y axis from the Plot
                m_QJSumPlot.RemoveYAxis(yAxisIndex);

                if (m_QJSumPlot.YAxes.Count > 0)
                {
                    // Update the Legend
                    m_QJSumLegendCtrl.YAxisRemoved(yAxisIndex);
                }
                else
                {
                    // There are no Y axes so remove this form
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Plots the travel time of each range observation in a batch. Called off the UI thread, it
        /// re-posts itself with the same arguments through BeginInvoke and returns at once. On the
        /// UI thread it builds a node path, finds or creates the trace for that path and adds one
        /// point at the converted time stamp.
        /// </summary>
        public void ReceiveNewRangeObservationForTravelTime(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    // Means we are on a different Thread
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReceiveNewRangeObservationForTravelTime), new object[] { sender, eaList });
                }
                else
                {
                    // Entries are handled in order. An entry of another type returns from the
                    // handler, so entries after it in the same batch are not plotted; one with an
                    // unset time stamp is skipped.
                    foreach (EventArgs ea in eaList)
                    {
                        NewRangeObservationEventArgs rangeObsEventArgs = ea as NewRangeObservationEventArgs;
                        if (rangeObsEventArgs == null)
                        {
                            return;
                        }
                        // A reading stamped InstrumentTime.MinValue is not plotted.
                        if (rangeObsEventArgs.RangeObservation.TimeStamp == InstrumentTime.MinValue)
                        {
                            continue;
                        }

                        // Get the Node List pathname
                        string nodeListPath = string.Empty;
                        // Frame IDs of the nodes that resolved, in path order. They are handed to
                        // the new trace so its description can be built from them.
                        List<ReferenceFrameUID> theRFNodeList = new List<ReferenceFrameUID>();

                        {
                            List<INode> theNodes = null;
                            // A failure to read the node list is logged and theNodes stays null.
                            try { theNodes = rangeObsEventArgs.RangeObservation.Nodes; }
                            catch (Exception) { WindowsEvent.Log("XXXX nodeList = rangeObsEventArgs.RangeObservation.Nodes"); }
                            if (theNodes == null) { WindowsEvent.Log("XXXX nodeList == null"); continue; }

                            // Each resolvable node adds its frame name to the key. Nodes that are
                            // null, lack an ID or have no frame are logged and skipped. For nodes
                            // named A, B and C the key becomes "A ► B ► C", so readings over the
                            // same node sequence share one trace.
                            foreach (INode aNode in theNodes)
                            {
                                if (aNode == null)
                                {
                                    WindowsEvent.Log("XXXX node == null");
                                    continue;
                                }

                                ReferenceFrameUID iRFUID = aNode.NodeID;
                                if (iRFUID == null)
                                {
                                    WindowsEvent.Log("XXXX nodeRfUID == null");
                                    continue;
                                }

                                IReferenceFrame iRF = null;
                                try
                                {
                                    // A lookup that throws is logged and treated like a missing
                                    // frame, so the node is skipped.
                                    iRF = m_ReferenceFrameManager.GetReferenceFrame(iRFUID);
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetReferenceFrame for " + iRFUID.ToString()); }
                                if (iRF == null)
                                {
                                    WindowsEvent.Log("XXXX iRF == null");
                                    continue;
                                }

                                // Added before the name lookup, so a frame whose name cannot be
                                // read still contributes its ID to the trace.
                                theRFNodeList.Add(iRFUID);
                                // The separator goes before every name except the first.
                                if (nodeListPath.Length > 0)
                                {
                                    nodeListPath = nodeListPath + " ► ";
                                }
                                try
                                {
                                    nodeListPath = nodeListPath + iRF.GetName();
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetName for " + iRFUID.ToString()); }
                            }
                        }

                        // Prepare for plotting, add all subscriptions
                        int channelIndex = -1;
                        // The first reading from this path creates the trace, the map entry and
                        // the legend item. Later readings reuse the stored channel.
                        if (m_TravelTimeObservationsSubscribedTo.ContainsKey(nodeListPath) == false)
                        {
                            // subscribe
                            AxisType yAxisType = GetTravelTimeAxisType(m_TravelTimeYAxisIndex);

                            BaseUID parentUID = null;
                            ReferenceFrameUID subjectUID = null;
                            ObservationType observationType = new ObservationType(null, parentUID, "Travel Time (ms)");
                            Type typeOfObservation = typeof(IRangeObs);

                            // Built with null parent and subject UIDs, the resolved node list and
                            // an empty component name, unlike the component-named JxJy and QJSum
                            // traces.
                            PlottedObservationType plottedObs = new PlottedObservationType(null, parentUID, subjectUID, theRFNodeList, typeOfObservation, m_TravelTimeYAxisIndex, yAxisType, observationType.Name, "");
                            // Fills the description strings from frame names before GetDescription
                            // supplies the trace and legend text.
                            plottedObs.UpdateStringDescriptions(m_ReferenceFrameManager);

                            m_TravelTimePlottedObservations.Add(plottedObs);

                            // Adds the trace to the current travel-time axis and returns its
                            // channel index. The index is stored on the entry so later removals
                            // can find and renumber it.
                            channelIndex = m_TravelTimePlot.AddChannelTraceXY(m_TravelTimeYAxisIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle, MARKER_SIZE);
                            plottedObs.ChannelIndex = channelIndex;

                            // Keyed by the path, so the next reading from the same path takes the
                            // else branch.
                            m_TravelTimeObservationsSubscribedTo.Add(nodeListPath, channelIndex);

                            // The legend item uses the same channel index, colour and marker as
                            // the trace, keeping legend and plot aligned.
                            m_TravelTimeLegendCtrl.AddItem(m_TravelTimeYAxisIndex, channelIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle);
                        }
                        else
                        {
                            channelIndex = m_TravelTimeObservationsSubscribedTo[nodeListPath];
                        }

                        // Travel time in milliseconds, matching the "Travel Time (ms)" name given
                        // to the trace type; 0.25 s plots as 250.
                        double value = rangeObsEventArgs.RangeObservation.TravelTime.TotalMilliseconds;
                        InstrumentTime tempTimeStamp = rangeObsEventArgs.RangeObservation.TimeStamp;
                        // All charts convert through the same provider, so their X values share
                        // one time base.
                        CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                        // Appends one point to the channel found or created above.
                        m_TravelTimePlot.AddXY(channelIndex, timeStamp, value);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same flow as the travel-time handler, but it plots the amplitude value from the
        /// observation's diagnostics on the DBV chart.
        /// </summary>
        public void ReceiveNewRangeObservationForDBV(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    // Means we are on a different Thread
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReceiveNewRangeObservationForDBV), new object[] { sender, eaList });
                }
                else
                {
                    // As for travel time, a non-matching entry returns and skips the rest of the
                    // batch, and an unset time stamp skips only its entry.
                    foreach (EventArgs ea in eaList)
                    {
                        NewRangeObservationEventArgs rangeObsEventArgs = ea as NewRangeObservationEventArgs;
                        if (rangeObsEventArgs == null)
                        {
                            return;
                        }
                        if (rangeObsEventArgs.RangeObservation.TimeStamp == InstrumentTime.MinValue)
                        {
                            continue;
                        }

                        // Get the Node List pathname
                        string nodeListPath = string.Empty;
                        List<ReferenceFrameUID> theRFNodeList = new List<ReferenceFrameUID>();

                        {
                            List<INode> theNodes = null;
                            try { theNodes = rangeObsEventArgs.RangeObservation.Nodes; }
                            catch (Exception) { WindowsEvent.Log("XXXX nodeList = rangeObsEventArgs.RangeObservation.Nodes"); }
                            if (theNodes == null) { WindowsEvent.Log("XXXX nodeList == null"); continue; }

                            // Builds the same "A ► B" style key. The amplitude chart has its own
                            // map, so the same path gets a separate trace here.
                            foreach (INode aNode in theNodes)
                            {
                                if (aNode == null)
                                {
                                    WindowsEvent.Log("XXXX node == null");
                                    continue;
                                }

                                ReferenceFrameUID iRFUID = aNode.NodeID;
                                if (iRFUID == null)
                                {
                                    WindowsEvent.Log("XXXX nodeRfUID == null");
                                    continue;
                                }

                                IReferenceFrame iRF = null;
                                try
                                {
                                    iRF = m_ReferenceFrameManager.GetReferenceFrame(iRFUID);
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetReferenceFrame for " + iRFUID.ToString()); }
                                if (iRF == null)
                                {
                                    WindowsEvent.Log("XXXX iRF == null");
                                    continue;
                                }

                                theRFNodeList.Add(iRFUID);
                                if (nodeListPath.Length > 0)
                                {
                                    nodeListPath = nodeListPath + " ► ";
                                }
                                try
                                {
                                    nodeListPath = nodeListPath + iRF.GetName();
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetName for " + iRFUID.ToString()); }
                            }
                        }

                        // Prepare for plotting, add all subscriptions
                        int channelIndex = -1;
                        // The first reading from a path creates the amplitude trace and legend
                        // item. Later readings look up the stored channel.
                        if (m_DBVObservationsSubscribedTo.ContainsKey(nodeListPath) == false)
                        {
                            // subscribe
                            AxisType yAxisType = GetDBVAxisType(m_DBVYAxisIndex);

                            BaseUID parentUID = null;
                            ReferenceFrameUID subjectUID = null;
                            ObservationType observationType = new ObservationType(null, parentUID, "DBV");
                            Type typeOfObservation = typeof(IRangeObs);

                            PlottedObservationType plottedObs = new PlottedObservationType(null, parentUID, subjectUID, theRFNodeList, typeOfObservation, m_DBVYAxisIndex, yAxisType, observationType.Name, "");
                            plottedObs.UpdateStringDescriptions(m_ReferenceFrameManager);

                            m_DBVPlottedObservations.Add(plottedObs);

                            channelIndex = m_DBVPlot.AddChannelTraceXY(m_DBVYAxisIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle, MARKER_SIZE);
                            plottedObs.ChannelIndex = channelIndex;

                            m_DBVObservationsSubscribedTo.Add(nodeListPath, channelIndex);

                            m_DBVLegendCtrl.AddItem(m_DBVYAxisIndex, channelIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle);
                        }
                        else
                        {
                            channelIndex = m_DBVObservationsSubscribedTo[nodeListPath];
                        }

                        // AmplitudeValue is an int and is widened to double for AddXY; 42 plots as
                        // 42.0.
                        int value = rangeObsEventArgs.RangeObservation.Diagnostics.AmplitudeValue;
                        InstrumentTime tempTimeStamp = rangeObsEventArgs.RangeObservation.TimeStamp;
                        CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                        m_DBVPlot.AddXY(channelIndex, timeStamp, (double)value);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same flow again, plotting the observation's signal-to-noise ratio on the SNR chart.
        /// </summary>
        public void ReceiveNewRangeObservationForSNR(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    // Means we are on a different Thread
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReceiveNewRangeObservationForSNR), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        NewRangeObservationEventArgs rangeObsEventArgs = ea as NewRangeObservationEventArgs;
                        if (rangeObsEventArgs == null)
                        {
                            return;
                        }
                        if (rangeObsEventArgs.RangeObservation.TimeStamp == InstrumentTime.MinValue)
                        {
                            continue;
                        }

                        // Get the Node List pathname
                        string nodeListPath = string.Empty;
                        List<ReferenceFrameUID> theRFNodeList = new List<ReferenceFrameUID>();

                        {
                            List<INode> theNodes = null;
                            try { theNodes = rangeObsEventArgs.RangeObservation.Nodes; }
                            catch (Exception) { WindowsEvent.Log("XXXX nodeList = rangeObsEventArgs.RangeObservation.Nodes"); }
                            if (theNodes == null) { WindowsEvent.Log("XXXX nodeList == null"); continue; }

                            // Node resolution identical to the other handlers; only resolvable
                            // nodes shape the key and the node list.
                            foreach (INode aNode in theNodes)
                            {
                                if (aNode == null)
                                {
                                    WindowsEvent.Log("XXXX node == null");
                                    continue;
                                }

                                ReferenceFrameUID iRFUID = aNode.NodeID;
                                if (iRFUID == null)
                                {
                                    WindowsEvent.Log("XXXX nodeRfUID == null");
                                    continue;
                                }

                                IReferenceFrame iRF = null;
                                try
                                {
                                    iRF = m_ReferenceFrameManager.GetReferenceFrame(iRFUID);
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetReferenceFrame for " + iRFUID.ToString()); }
                                if (iRF == null)
                                {
                                    WindowsEvent.Log("XXXX iRF == null");
                                    continue;
                                }

                                theRFNodeList.Add(iRFUID);
                                if (nodeListPath.Length > 0)
                                {
                                    nodeListPath = nodeListPath + " ► ";
                                }
                                try
                                {
                                    nodeListPath = nodeListPath + iRF.GetName();
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetName for " + iRFUID.ToString()); }
                            }
                        }

                        // Prepare for plotting, add all subscriptions
                        int channelIndex = -1;
                        // Traces are created per path on first sight, with "SNR" as the type name.
                        if (m_SNRObservationsSubscribedTo.ContainsKey(nodeListPath) == false)
                        {
                            // subscribe
                            AxisType yAxisType = GetSNRAxisType(m_SNRYAxisIndex);

                            BaseUID parentUID = null;
                            ReferenceFrameUID subjectUID = null;
                            ObservationType observationType = new ObservationType(null, parentUID, "SNR");
                            Type typeOfObservation = typeof(IRangeObs);

                            PlottedObservationType plottedObs = new PlottedObservationType(null, parentUID, subjectUID, theRFNodeList, typeOfObservation, m_SNRYAxisIndex, yAxisType, observationType.Name, "");
                            plottedObs.UpdateStringDescriptions(m_ReferenceFrameManager);

                            m_SNRPlottedObservations.Add(plottedObs);

                            channelIndex = m_SNRPlot.AddChannelTraceXY(m_SNRYAxisIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle, MARKER_SIZE);
                            plottedObs.ChannelIndex = channelIndex;

                            m_SNRObservationsSubscribedTo.Add(nodeListPath, channelIndex);

                            m_SNRLegendCtrl.AddItem(m_SNRYAxisIndex, channelIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle);
                        }
                        else
                        {
                            channelIndex = m_SNRObservationsSubscribedTo[nodeListPath];
                        }

                        // Read directly from the observation, not from its diagnostics block as
                        // amplitude, interference and correlation are.
                        double value = rangeObsEventArgs.RangeObservation.SignalNoiseRatio;
                        InstrumentTime tempTimeStamp = rangeObsEventArgs.RangeObservation.TimeStamp;
                        CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                        m_SNRPlot.AddXY(channelIndex, timeStamp, value);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same flow, plotting the interference level from the observation's diagnostics on the IFL
        /// chart.
        /// </summary>
        public void ReceiveNewRangeObservationForIFL(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    // Means we are on a different Thread
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReceiveNewRangeObservationForIFL), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        NewRangeObservationEventArgs rangeObsEventArgs = ea as NewRangeObservationEventArgs;
                        if (rangeObsEventArgs == null)
                        {
                            return;
                        }
                        if (rangeObsEventArgs.RangeObservation.TimeStamp == InstrumentTime.MinValue)
                        {
                            continue;
                        }

                        // Get the Node List pathname
                        string nodeListPath = string.Empty;
                        List<ReferenceFrameUID> theRFNodeList = new List<ReferenceFrameUID>();

                        {
                            List<INode> theNodes = null;
                            try { theNodes = rangeObsEventArgs.RangeObservation.Nodes; }
                            catch (Exception) { WindowsEvent.Log("XXXX nodeList = rangeObsEventArgs.RangeObservation.Nodes"); }
                            if (theNodes == null) { WindowsEvent.Log("XXXX nodeList == null"); continue; }

                            foreach (INode aNode in theNodes)
                            {
                                if (aNode == null)
                                {
                                    WindowsEvent.Log("XXXX node == null");
                                    continue;
                                }

                                ReferenceFrameUID iRFUID = aNode.NodeID;
                                if (iRFUID == null)
                                {
                                    WindowsEvent.Log("XXXX nodeRfUID == null");
                                    continue;
                                }

                                IReferenceFrame iRF = null;
                                try
                                {
                                    iRF = m_ReferenceFrameManager.GetReferenceFrame(iRFUID);
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetReferenceFrame for " + iRFUID.ToString()); }
                                if (iRF == null)
                                {
                                    WindowsEvent.Log("XXXX iRF == null");
                                    continue;
                                }

                                theRFNodeList.Add(iRFUID);
                                if (nodeListPath.Length > 0)
                                {
                                    nodeListPath = nodeListPath + " ► ";
                                }
                                try
                                {
                                    nodeListPath = nodeListPath + iRF.GetName();
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetName for " + iRFUID.ToString()); }
                            }
                        }

                        // Prepare for plotting, add all subscriptions
                        int channelIndex = -1;
                        // Traces are created per path on first sight, with "IFL" as the type name.
                        if (m_IFLObservationsSubscribedTo.ContainsKey(nodeListPath) == false)
                        {
                            // subscribe
                            AxisType yAxisType = GetIFLAxisType(m_IFLYAxisIndex);

                            BaseUID parentUID = null;
                            ReferenceFrameUID subjectUID = null;
                            ObservationType observationType = new ObservationType(null, parentUID, "IFL");
                            Type typeOfObservation = typeof(IRangeObs);

                            PlottedObservationType plottedObs = new PlottedObservationType(null, parentUID, subjectUID, theRFNodeList, typeOfObservation, m_IFLYAxisIndex, yAxisType, observationType.Name, "");
                            plottedObs.UpdateStringDescriptions(m_ReferenceFrameManager);

                            m_IFLPlottedObservations.Add(plottedObs);

                            channelIndex = m_IFLPlot.AddChannelTraceXY(m_IFLYAxisIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle, MARKER_SIZE);
                            plottedObs.ChannelIndex = channelIndex;

                            m_IFLObservationsSubscribedTo.Add(nodeListPath, channelIndex);

                            m_IFLLegendCtrl.AddItem(m_IFLYAxisIndex, channelIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle);
                        }
                        else
                        {
                            channelIndex = m_IFLObservationsSubscribedTo[nodeListPath];
                        }

                        // Taken from the diagnostics block, like amplitude and correlation.
                        double value = rangeObsEventArgs.RangeObservation.Diagnostics.InterferenceLevelValue;
                        InstrumentTime tempTimeStamp = rangeObsEventArgs.RangeObservation.TimeStamp;
                        CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                        m_IFLPlot.AddXY(channelIndex, timeStamp, value);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same flow, plotting the cross-correlation value from the observation's diagnostics on
        /// the XC chart.
        /// </summary>
        public void ReceiveNewRangeObservationForXC(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    // Means we are on a different Thread
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReceiveNewRangeObservationForXC), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        NewRangeObservationEventArgs rangeObsEventArgs = ea as NewRangeObservationEventArgs;
                        if (rangeObsEventArgs == null)
                        {
                            return;
                        }
                        if (rangeObsEventArgs.RangeObservation.TimeStamp == InstrumentTime.MinValue)
                        {
                            continue;
                        }

                        // Get the Node List pathname
                        string nodeListPath = string.Empty;
                        List<ReferenceFrameUID> theRFNodeList = new List<ReferenceFrameUID>();

                        {
                            List<INode> theNodes = null;
                            try { theNodes = rangeObsEventArgs.RangeObservation.Nodes; }
                            catch (Exception) { WindowsEvent.Log("XXXX nodeList = rangeObsEventArgs.RangeObservation.Nodes"); }
                            if (theNodes == null) { WindowsEvent.Log("XXXX nodeList == null"); continue; }

                            foreach (INode aNode in theNodes)
                            {
                                if (aNode == null)
                                {
                                    WindowsEvent.Log("XXXX node == null");
                                    continue;
                                }

                                ReferenceFrameUID iRFUID = aNode.NodeID;
                                if (iRFUID == null)
                                {
                                    WindowsEvent.Log("XXXX nodeRfUID == null");
                                    continue;
                                }

                                IReferenceFrame iRF = null;
                                try
                                {
                                    iRF = m_ReferenceFrameManager.GetReferenceFrame(iRFUID);
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetReferenceFrame for " + iRFUID.ToString()); }
                                if (iRF == null)
                                {
                                    WindowsEvent.Log("XXXX iRF == null");
                                    continue;
                                }

                                theRFNodeList.Add(iRFUID);
                                if (nodeListPath.Length > 0)
                                {
                                    nodeListPath = nodeListPath + " ► ";
                                }
                                try
                                {
                                    nodeListPath = nodeListPath + iRF.GetName();
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetName for " + iRFUID.ToString()); }
                            }
                        }

                        // Prepare for plotting, add all subscriptions
                        int channelIndex = -1;
                        // Traces are created per path on first sight, with "XC" as the type name.
                        if (m_XCObservationsSubscribedTo.ContainsKey(nodeListPath) == false)
                        {
                            // subscribe
                            AxisType yAxisType = GetXCAxisType(m_XCYAxisIndex);

                            BaseUID parentUID = null;
                            ReferenceFrameUID subjectUID = null;
                            ObservationType observationType = new ObservationType(null, parentUID, "XC");
                            Type typeOfObservation = typeof(IRangeObs);

                            PlottedObservationType plottedObs = new PlottedObservationType(null, parentUID, subjectUID, theRFNodeList, typeOfObservation, m_XCYAxisIndex, yAxisType, observationType.Name, "");
                            plottedObs.UpdateStringDescriptions(m_ReferenceFrameManager);

                            m_XCPlottedObservations.Add(plottedObs);

                            channelIndex = m_XCPlot.AddChannelTraceXY(m_XCYAxisIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle, MARKER_SIZE);
                            plottedObs.ChannelIndex = channelIndex;

                            m_XCObservationsSubscribedTo.Add(nodeListPath, channelIndex);

                            m_XCLegendCtrl.AddItem(m_XCYAxisIndex, channelIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle);
                        }
                        else
                        {
                            channelIndex = m_XCObservationsSubscribedTo[nodeListPath];
                        }

                        // Plotted unscaled, as read from the diagnostics block.
                        double value = rangeObsEventArgs.RangeObservation.Diagnostics.CrossCorrelationValue;
                        InstrumentTime tempTimeStamp = rangeObsEventArgs.RangeObservation.TimeStamp;
                        CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                        m_XCPlot.AddXY(channelIndex, timeStamp, value);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Unlike the other handlers, one reading can add points to several traces, one per
        /// direction component. Each component has its own map key and legend item. Which
        /// components are processed depends on the product setting and on whether the reading
        /// carries a beacon vector observation.
        /// </summary>
        public void ReceiveNewRangeObservationForJxJy(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    // Means we are on a different Thread
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReceiveNewRangeObservationForJxJy), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        NewRangeObservationEventArgs rangeObsEventArgs = ea as NewRangeObservationEventArgs;
                        if (rangeObsEventArgs == null)
                        {
                            return;
                        }
                        if (rangeObsEventArgs.RangeObservation.TimeStamp == InstrumentTime.MinValue)
                        {
                            continue;
                        }

                        // Get the Node List pathname
                        string nodeListPath = string.Empty;
                        // Shared by every component trace created for this reading.
                        List<ReferenceFrameUID> theJxJyRFNodeList = new List<ReferenceFrameUID>();

                        {
                            List<INode> theNodes = null;
                            try { theNodes = rangeObsEventArgs.RangeObservation.Nodes; }
                            catch (Exception) { WindowsEvent.Log("XXXX nodeList = rangeObsEventArgs.RangeObservation.Nodes"); }
                            if (theNodes == null) { WindowsEvent.Log("XXXX nodeList == null"); continue; }

                            // Builds the path part of the key; ProcessJxJySubObservation later
                            // prefixes it with the component name.
                            foreach (INode aNode in theNodes)
                            {
                                if (aNode == null)
                                {
                                    WindowsEvent.Log("XXXX node == null");
                                    continue;
                                }

                                ReferenceFrameUID iRFUID = aNode.NodeID;
                                if (iRFUID == null)
                                {
                                    WindowsEvent.Log("XXXX nodeRfUID == null");
                                    continue;
                                }

                                IReferenceFrame iRF = null;
                                try
                                {
                                    iRF = m_ReferenceFrameManager.GetReferenceFrame(iRFUID);
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetReferenceFrame for " + iRFUID.ToString()); }
                                if (iRF == null)
                                {
                                    WindowsEvent.Log("XXXX iRF == null");
                                    continue;
                                }

                                theJxJyRFNodeList.Add(iRFUID);
                                if (nodeListPath.Length > 0)
                                {
                                    nodeListPath = nodeListPath + " ► ";
                                }
                                try
                                {
                                    nodeListPath = nodeListPath + iRF.GetName();
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetName for " + iRFUID.ToString()); }
                            }
                        }

                        // Prepare for plotting, add all subscriptions
                        // Jx
                        ProcessJxJySubObservation("Jx", nodeListPath, theJxJyRFNodeList, rangeObsEventArgs.RangeObservation);

                        // Jy
                        ProcessJxJySubObservation("Jy", nodeListPath, theJxJyRFNodeList, rangeObsEventArgs.RangeObservation);

                        // Jz
                        if (ProductSettings.IsRanger2Micro())
                        {
                            // Jz traces exist only when ProductSettings.IsRanger2Micro() is true;
                            // otherwise the chart holds Jx and Jy traces only.
                            ProcessJxJySubObservation("Jz", nodeListPath, theJxJyRFNodeList, rangeObsEventArgs.RangeObservation);
                        }

                        // Uncorrected Jx, Jy, Jz
                        if (rangeObsEventArgs.RangeObservation.BeaconVectorObs != null)
                        {
                            // uJx
                            ProcessJxJySubObservation("uJx", nodeListPath, theJxJyRFNodeList, rangeObsEventArgs.RangeObservation);

                            // uJy
                            ProcessJxJySubObservation("uJy", nodeListPath, theJxJyRFNodeList, rangeObsEventArgs.RangeObservation);

                            // uJz
                            if (ProductSettings.IsRanger2Micro())
                            {
                                // uJz follows the same product check. Like uJx and uJy, it runs
                                // only when the reading carries a beacon vector observation.
                                ProcessJxJySubObservation("uJz", nodeListPath, theJxJyRFNodeList, rangeObsEventArgs.RangeObservation);	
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
        /// Finds or creates the trace for one component of one node path, then adds a point only
        /// when the component name matches a branch and the needed vector is present. Jx, Jy and Jz
        /// read the corrected USBL vector; uJx, uJy and uJz read the uncorrected beacon vector. The
        /// trace and legend item are created on the first call even if no value is then added.
        /// </summary>
        private void ProcessJxJySubObservation(string subObsName, string sNodeListPath, List<ReferenceFrameUID> theJxJyRFNodeList, IRangeObs iRangeObs)
        {
            int channelIndex = -1;

            // Build nodeListPath
            sNodeListPath = subObsName + " ► " + sNodeListPath;

            // Prepare for plotting, add all subscriptions
            if (m_JxJyObservationsSubscribedTo.ContainsKey(sNodeListPath) == false)
            {
                // subscribe
                AxisType yAxisType = GetJxJyAxisType(m_JxJyYAxisIndex);

                // Null parent and subject UIDs, as in the single-value handlers; the traces are
                // identified by the node list and component name.
                BaseUID parentUID = null;
                ReferenceFrameUID subjectUID = null;
                ObservationType observationType = new ObservationType(null, parentUID, "JxJy");
                Type typeOfObservation = typeof(IRangeObs);

                // The component name is the last argument, so traces of different components on
                // the same path get different descriptions.
                PlottedObservationType plottedObs = new PlottedObservationType(null, parentUID, subjectUID, theJxJyRFNodeList, typeOfObservation, m_JxJyYAxisIndex, yAxisType, observationType.Name, subObsName);
                plottedObs.UpdateStringDescriptions(m_ReferenceFrameManager);

                m_JxJyPlottedObservations.Add(plottedObs);

                // The component's trace joins the one direction-component axis, so Jx, Jy, Jz and
                // their uncorrected forms share a scale.
                channelIndex = m_JxJyPlot.AddChannelTraceXY(m_JxJyYAxisIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle, MARKER_SIZE);
                plottedObs.ChannelIndex = channelIndex;

                // Keyed by the prefixed path, so Jx and Jy from the same nodes map to different
                // channels.
                m_JxJyObservationsSubscribedTo.Add(sNodeListPath, channelIndex);

                m_JxJyLegendCtrl.AddItem(m_JxJyYAxisIndex, channelIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle);
            }
            else
            {
                channelIndex = m_JxJyObservationsSubscribedTo[sNodeListPath];
            }


            // Corrected
            IUSBLRangeObs usblRangeObs = iRangeObs as IUSBLRangeObs;
            // Needs both the USBL interface and a non-null vector. A reading without them adds
            // nothing for Jx, Jy or Jz.
            if (usblRangeObs != null && usblRangeObs.USBLVector != null)
            {
                // Each component name picks one field; the name matches at most one of these
                // branches.
                if (subObsName == "Jx")
                {
                    // Scaled by 1000, so a Jx of 0.0123 plots as 12.3.
                    double value = usblRangeObs.USBLVector.Jx * 1000.0;
                    InstrumentTime tempTimeStamp = iRangeObs.TimeStamp;
                    CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                    m_JxJyPlot.AddXY(channelIndex, timeStamp, value);
                }
                else if (subObsName == "Jy")
                {
                    // Jy uses the same ×1000 scaling.
                    double value = usblRangeObs.USBLVector.Jy * 1000.0;
                    InstrumentTime tempTimeStamp = iRangeObs.TimeStamp;
                    CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                    m_JxJyPlot.AddXY(channelIndex, timeStamp, value);
                }
                else if (subObsName == "Jz")
                {
                    // Jz uses the same ×1000 scaling.
                    double value = usblRangeObs.USBLVector.Jz * 1000.0;
                    InstrumentTime tempTimeStamp = iRangeObs.TimeStamp;
                    CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                    m_JxJyPlot.AddXY(channelIndex, timeStamp, value);
                }
            }

            // Uncorrected
            if (iRangeObs.BeaconVectorObs != null && iRangeObs.BeaconVectorObs.Vector != null)
            {
                // Uncorrected names never equal corrected ones, so at most one of the two blocks
                // adds a point per call.
                if (subObsName == "uJx")
                {
                    // Same ×1000 scaling as the corrected values, so corrected and uncorrected
                    // traces are directly comparable on the shared axis.
                    double value = iRangeObs.BeaconVectorObs.Vector.Jx * 1000.0;
                    InstrumentTime tempTimeStamp = iRangeObs.TimeStamp;
                    CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                    m_JxJyPlot.AddXY(channelIndex, timeStamp, value);
                }
                else if (subObsName == "uJy")
                {
                    // uJy uses the uncorrected vector with the same ×1000 scaling.
                    double value = iRangeObs.BeaconVectorObs.Vector.Jy * 1000.0;
                    InstrumentTime tempTimeStamp = iRangeObs.TimeStamp;
                    CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                    m_JxJyPlot.AddXY(channelIndex, timeStamp, value);
                }
                else if (subObsName == "uJz")
                {
                    // uJz uses the uncorrected vector with the same ×1000 scaling.
                    double value = iRangeObs.BeaconVectorObs.Vector.Jz * 1000.0;
                    InstrumentTime tempTimeStamp = iRangeObs.TimeStamp;
                    CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                    m_JxJyPlot.AddXY(channelIndex, timeStamp, value);
                }
            }
        }

        /// <summary>
        /// Plots the corrected sum for every reading, and an uncorrected sum trace when the reading
        /// carries a beacon vector observation. Threading, filtering and path building match the
        /// other range handlers.
        /// </summary>
        public void ReceiveNewRangeObservationForQJSum(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    // Means we are on a different Thread
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReceiveNewRangeObservationForQJSum), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        NewRangeObservationEventArgs rangeObsEventArgs = ea as NewRangeObservationEventArgs;
                        if (rangeObsEventArgs == null)
                        {
                            return;
                        }
                        if (rangeObsEventArgs.RangeObservation.TimeStamp == InstrumentTime.MinValue)
                        {
                            continue;
                        }

                        // Get the Node List pathname
                        string nodeListPath = string.Empty;
                        // Shared by the corrected and uncorrected sum traces created for this
                        // reading.
                        List<ReferenceFrameUID> theQJSumRFNodeList = new List<ReferenceFrameUID>();

                        {
                            List<INode> theNodes = null;
                            try { theNodes = rangeObsEventArgs.RangeObservation.Nodes; }
                            catch (Exception) { WindowsEvent.Log("XXXX nodeList = rangeObsEventArgs.RangeObservation.Nodes"); }
                            if (theNodes == null) { WindowsEvent.Log("XXXX nodeList == null"); continue; }

                            // Builds the path part of the key; ProcessQJSumSubObservation prefixes
                            // it with "QJSum" or "uQJSum".
                            foreach (INode aNode in theNodes)
                            {
                                if (aNode == null)
                                {
                                    WindowsEvent.Log("XXXX node == null");
                                    continue;
                                }

                                ReferenceFrameUID iRFUID = aNode.NodeID;
                                if (iRFUID == null)
                                {
                                    WindowsEvent.Log("XXXX nodeRfUID == null");
                                    continue;
                                }

                                IReferenceFrame iRF = null;
                                try
                                {
                                    iRF = m_ReferenceFrameManager.GetReferenceFrame(iRFUID);
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetReferenceFrame for " + iRFUID.ToString()); }
                                if (iRF == null)
                                {
                                    WindowsEvent.Log("XXXX iRF == null");
                                    continue;
                                }

                                theQJSumRFNodeList.Add(iRFUID);
                                if (nodeListPath.Length > 0)
                                {
                                    nodeListPath = nodeListPath + " ► ";
                                }
                                try
                                {
                                    nodeListPath = nodeListPath + iRF.GetName();
                                }
                                catch (Exception) { WindowsEvent.Log("XXXX Failed to GetName for " + iRFUID.ToString()); }
                            }
                        }

                        // Prepare for plotting, add all subscriptions
                        // QJSum
                        ProcessQJSumSubObservation("QJSum", nodeListPath, theQJSumRFNodeList, rangeObsEventArgs.RangeObservation);

                        // Uncorrected QJSum
                        if (rangeObsEventArgs.RangeObservation.BeaconVectorObs != null)
                        {
                            // uQJSum
                            ProcessQJSumSubObservation("uQJSum", nodeListPath, theQJSumRFNodeList, rangeObsEventArgs.RangeObservation);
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
        /// Finds or creates the trace for the corrected or uncorrected sum of one node path, then
        /// adds a point from the matching vector. As with the direction components, the trace is
        /// created even when no point follows.
        /// </summary>
        private void ProcessQJSumSubObservation(string subObsName, string sNodeListPath, List<ReferenceFrameUID> theQJSumRFNodeList, IRangeObs iRangeObs)
        {
            int channelIndex = -1;

            // Build nodeListPath
            sNodeListPath = subObsName + " ► " + sNodeListPath;

            // Prepare for plotting, add all subscriptions
            if (m_QJSumObservationsSubscribedTo.ContainsKey(sNodeListPath) == false)
            {
                // subscribe
                AxisType yAxisType = GetQJSumAxisType(m_QJSumYAxisIndex);

                BaseUID parentUID = null;
                ReferenceFrameUID subjectUID = null;
                ObservationType observationType = new ObservationType(null, parentUID, "QJSum");
                Type typeOfObservation = typeof(IRangeObs);

                // The component name is the last argument, so corrected and uncorrected traces of
                // the same path get different descriptions.
                PlottedObservationType plottedObs = new PlottedObservationType(null, parentUID, subjectUID, theQJSumRFNodeList, typeOfObservation, m_QJSumYAxisIndex, yAxisType, observationType.Name, subObsName);
                plottedObs.UpdateStringDescriptions(m_ReferenceFrameManager);

                m_QJSumPlottedObservations.Add(plottedObs);

                channelIndex = m_QJSumPlot.AddChannelTraceXY(m_QJSumYAxisIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle, MARKER_SIZE);
                plottedObs.ChannelIndex = channelIndex;

                // Keyed by the prefixed path, so "QJSum ► A" and "uQJSum ► A" are separate
                // channels.
                m_QJSumObservationsSubscribedTo.Add(sNodeListPath, channelIndex);

                m_QJSumLegendCtrl.AddItem(m_QJSumYAxisIndex, channelIndex, plottedObs.GetDescription(), plottedObs.Color, plottedObs.MarkerStyle);
            }
            else
            {
                channelIndex = m_QJSumObservationsSubscribedTo[sNodeListPath];
            }


            // Corrected
            IUSBLRangeObs usblRangeObs = iRangeObs as IUSBLRangeObs;
            // The component name is part of the condition, so only the QJSum trace reads the
            // corrected vector.
            if (usblRangeObs != null && usblRangeObs.USBLVector != null && subObsName == "QJSum")
            {
                    // Scaled by 1.0e12; a sum of 3.5e-12 plots as 3.5.
                    double value = usblRangeObs.USBLVector.QJSum * 1.0e12;
                    InstrumentTime tempTimeStamp = iRangeObs.TimeStamp;
                    CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                    m_QJSumPlot.AddXY(channelIndex, timeStamp, value);
            }

            // Uncorrected
            if (iRangeObs.BeaconVectorObs != null && iRangeObs.BeaconVectorObs.Vector != null && subObsName == "uQJSum")
            {
                    // Same 1.0e12 scaling for the uncorrected vector, so both sum traces share the
                    // axis scale.
                    double value = iRangeObs.BeaconVectorObs.Vector.QJSum * 1.0e12;
                    InstrumentTime tempTimeStamp = iRangeObs.TimeStamp;
                    CommonTime timeStamp = m_TimeProvider.ConvertToCommonTime(tempTimeStamp);

                    m_QJSumPlot.AddXY(channelIndex, timeStamp, value);
            }
        }
        /// <summary>
        /// Shows or hides the diagnostics buttons when a known transceiver device becomes ready
        /// </summary>
        /// <param name="sender">Object sending the event</param>
		/// <param name="eaList">A list of DeviceInstanceReadyEventArgs</param>
        public void DeviceInstanceReadyHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
					// Means we are on a different Thread
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(DeviceInstanceReadyHandler), new object[] { sender, eaList });
				}
				else
				{
				    // Entries that are not DeviceInstanceReadyEventArgs, unknown devices and
				    // non-transceivers are ignored. Each transceiver in the batch sets the
				    // diagnostic buttons, so the last one decides.
				    foreach (EventArgs ea in eaList)
				    {
				        // Extract the event parameters.
				        DeviceInstanceReadyEventArgs eventArgs = ea as DeviceInstanceReadyEventArgs;
				        if (eventArgs != null)
				        {
				            // Check if this message came from a known device
				            IDevice device = m_DeviceProvider.GetDevice(eventArgs.InstanceUID);
				            if (device != null)
				            {
				                ITransceiver transceiver = device as ITransceiver;
				                if (transceiver != null)
				                {
				                    // A transceiver with no type-4 device interface hides the XC,
				                    // DBV, SNR and IFL buttons; one that has it shows them.
				                    if (transceiver.GetType4DeviceInterface() == null)
				                        ShowHide6GDiagnosticsButtons(false);
				                    else
				                        ShowHide6GDiagnosticsButtons(true);
				                }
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
        /// Removes every trace tied to a deleted reference frame from all seven charts. Before
        /// that, it re-shows the diagnostic buttons when no transceiver remains. Removing traces
        /// can remove axes and close the form.
        /// </summary>
        public void ReferenceFrameDeletedHandler(object sender, IList<System.EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
					// Means we are on a different Thread
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
				}
				else
				{
				    foreach (EventArgs ea in eaList)
				    {
				        // The cast may give null; the button check below still runs for every
				        // entry.
				        ReferenceFrameDeletedEventArgs eventArgs = ea as ReferenceFrameDeletedEventArgs;
				        // Depends only on the device list, not on the event, so it runs even for
				        // entries of another type.
				        if (!IsTransceiverInJob())
				            ShowHide6GDiagnosticsButtons(true);	

				        if (eventArgs != null)
				        {
				            // For each deleted UID, traces match by their own frame UID or by
				            // their parent UID.
				            foreach (ReferenceFrameUID iRFUID in eventArgs.UIDs)
				            {
				                int numDeleted = 0;
				                // The backward walk matters: each removal shifts only later
				                // entries, so the unvisited lower indexes stay valid.
				                for (int n = m_TravelTimePlottedObservations.Count - 1; n >= 0; n--)
				                {
				                    if (m_TravelTimePlottedObservations[n].ReferenceFrameUID == iRFUID || m_TravelTimePlottedObservations[n].ParentUID == iRFUID)
				                    {
				                        // Can also remove the trace's axis and close the form once
				                        // the last trace on that axis goes.
				                        RemoveTravelTimePlottedObservation(n);
				                        numDeleted++;
				                    }
				                }
				            }

				            foreach (ReferenceFrameUID iRFUID in eventArgs.UIDs)
				            {
				                int numDeleted = 0;
				                // The same match and backward removal for amplitude traces.
				                for (int n = m_DBVPlottedObservations.Count - 1; n >= 0; n--)
				                {
				                    if (m_DBVPlottedObservations[n].ReferenceFrameUID == iRFUID || m_DBVPlottedObservations[n].ParentUID == iRFUID)
				                    {
				                        RemoveDBVPlottedObservation(n);
				                        numDeleted++;
				                    }
				                }
				            }

				            foreach (ReferenceFrameUID iRFUID in eventArgs.UIDs)
				            {
				                int numDeleted = 0;
				                // The same match and backward removal for signal-to-noise traces.
				                for (int n = m_SNRPlottedObservations.Count - 1; n >= 0; n--)
				                {
				                    if (m_SNRPlottedObservations[n].ReferenceFrameUID == iRFUID || m_SNRPlottedObservations[n].ParentUID == iRFUID)
				                    {
				                        RemoveSNRPlottedObservation(n);
				                        numDeleted++;
				                    }
				                }
				            }

				            foreach (ReferenceFrameUID iRFUID in eventArgs.UIDs)
				            {
				                int numDeleted = 0;
				                // The same match and backward removal for interference traces.
				                for (int n = m_IFLPlottedObservations.Count - 1; n >= 0; n--)
				                {
				                    if (m_IFLPlottedObservations[n].ReferenceFrameUID == iRFUID || m_IFLPlottedObservations[n].ParentUID == iRFUID)
				                    {
				                        RemoveIFLPlottedObservation(n);
				                        numDeleted++;
				                    }
				                }
				            }

				            foreach (ReferenceFrameUID iRFUID in eventArgs.UIDs)
				            {
				                int numDeleted = 0;
				                // The same match and backward removal for correlation traces.
				                for (int n = m_XCPlottedObservations.Count - 1; n >= 0; n--)
				                {
				                    if (m_XCPlottedObservations[n].ReferenceFrameUID == iRFUID || m_XCPlottedObservations[n].ParentUID == iRFUID)
				                    {
				                        RemoveXCPlottedObservation(n);
				                        numDeleted++;
				                    }
				                }
				            }

				            foreach (ReferenceFrameUID iRFUID in eventArgs.UIDs)
				            {
				                int numDeleted = 0;
				                // The same match and backward removal for direction-component
				                // traces; every component of a matching path is removed.
				                for (int n = m_JxJyPlottedObservations.Count - 1; n >= 0; n--)
				                {
				                    if (m_JxJyPlottedObservations[n].ReferenceFrameUID == iRFUID || m_JxJyPlottedObservations[n].ParentUID == iRFUID)
				                    {
				                        RemoveJxJyPlottedObservation(n);
				                        numDeleted++;
				                    }
				                }
				            }
				            foreach (ReferenceFrameUID iRFUID in eventArgs.UIDs)
				            {
				                int numDeleted = 0;
				                // The same match and backward removal for the corrected and
				                // uncorrected sum traces.
				                for (int n = m_QJSumPlottedObservations.Count - 1; n >= 0; n--)
				                {
				                    if (m_QJSumPlottedObservations[n].ReferenceFrameUID == iRFUID || m_QJSumPlottedObservations[n].ParentUID == iRFUID)
				                    {
				                        RemoveQJSumPlottedObservation(n);
				                        numDeleted++;
				                    }
				                }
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
        /// Refreshes the trace and legend text after a reference frame is renamed, across all seven
        /// charts.
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
					// Means we are on a different Thread
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
				}
				else
				{
				    foreach (EventArgs ea in eaList)
				    {
				        ReferenceFrameChangedEventArgs eventArgs = ea as ReferenceFrameChangedEventArgs;

				        int numChanged = 0;

				        // Only Name changes to a frame the manager still resolves are handled.
				        // Other modified fields leave the charts untouched.
				        if (m_ReferenceFrameManager != null && m_ReferenceFrameManager.GetReferenceFrame(eventArgs.UID) != null && eventArgs.ModifiedField == ReferenceFramePropertyField.Name)
				        {
				            for (int n = 0; n < m_TravelTimePlottedObservations.Count; n++)
				            {
				                if (m_TravelTimePlottedObservations[n].ReferenceFrameUID == eventArgs.UID || m_TravelTimePlottedObservations[n].ParentUID == eventArgs.UID)
				                {
				                    // Rebuilds the description strings from the manager, then
				                    // writes the new text to both the plot channel and the legend
				                    // item at the same channel index.
				                    m_TravelTimePlottedObservations[n].UpdateStringDescriptions(m_ReferenceFrameManager);
				                    string description = m_TravelTimePlottedObservations[n].GetDescription();

				                    m_TravelTimePlot.Channels[m_TravelTimePlottedObservations[n].ChannelIndex].Name = description;
				                    m_TravelTimeLegendCtrl.UpdateLegendDescription(m_TravelTimePlottedObservations[n].ChannelIndex, description);
				                    numChanged++;
				                }
				            }
				            for (int n = 0; n < m_DBVPlottedObservations.Count; n++)
				            {
				                // Amplitude traces get the same rename; matching uses the frame
				                // UID or the parent UID.
				                if (m_DBVPlottedObservations[n].ReferenceFrameUID == eventArgs.UID || m_DBVPlottedObservations[n].ParentUID == eventArgs.UID)
				                {
				                    m_DBVPlottedObservations[n].UpdateStringDescriptions(m_ReferenceFrameManager);
				                    string description = m_DBVPlottedObservations[n].GetDescription();

				                    m_DBVPlot.Channels[m_DBVPlottedObservations[n].ChannelIndex].Name = description;
				                    m_DBVLegendCtrl.UpdateLegendDescription(m_DBVPlottedObservations[n].ChannelIndex, description);
				                    numChanged++;
				                }
				            }
				            for (int n = 0; n < m_SNRPlottedObservations.Count; n++)
				            {
				                // Signal-to-noise traces get the same rename.
				                if (m_SNRPlottedObservations[n].ReferenceFrameUID == eventArgs.UID || m_SNRPlottedObservations[n].ParentUID == eventArgs.UID)
				                {
				                    m_SNRPlottedObservations[n].UpdateStringDescriptions(m_ReferenceFrameManager);
				                    string description = m_SNRPlottedObservations[n].GetDescription();

				                    m_SNRPlot.Channels[m_SNRPlottedObservations[n].ChannelIndex].Name = description;
				                    m_SNRLegendCtrl.UpdateLegendDescription(m_SNRPlottedObservations[n].ChannelIndex, description);
				                    numChanged++;
				                }
				            }
				            for (int n = 0; n < m_IFLPlottedObservations.Count; n++)
				            {
				                // Interference traces get the same rename.
				                if (m_IFLPlottedObservations[n].ReferenceFrameUID == eventArgs.UID || m_IFLPlottedObservations[n].ParentUID == eventArgs.UID)
				                {
				                    m_IFLPlottedObservations[n].UpdateStringDescriptions(m_ReferenceFrameManager);
				                    string description = m_IFLPlottedObservations[n].GetDescription();

				                    m_IFLPlot.Channels[m_IFLPlottedObservations[n].ChannelIndex].Name = description;
				                    m_IFLLegendCtrl.UpdateLegendDescription(m_IFLPlottedObservations[n].ChannelIndex, description);
				                    numChanged++;
				                }
				            }
				            for (int n = 0; n < m_XCPlottedObservations.Count; n++)
				            {
				                // Correlation traces get the same rename.
				                if (m_XCPlottedObservations[n].ReferenceFrameUID == eventArgs.UID || m_XCPlottedObservations[n].ParentUID == eventArgs.UID)
				                {
				                    m_XCPlottedObservations[n].UpdateStringDescriptions(m_ReferenceFrameManager);
				                    string description = m_XCPlottedObservations[n].GetDescription();

				                    m_XCPlot.Channels[m_XCPlottedObservations[n].ChannelIndex].Name = description;
				                    m_XCLegendCtrl.UpdateLegendDescription(m_XCPlottedObservations[n].ChannelIndex, description);
				                    numChanged++;
				                }
				            }
				            for (int n = 0; n < m_JxJyPlottedObservations.Count; n++)
				            {
				                // Direction-component traces get the same rename; each component's
				                // description is rebuilt separately.
				                if (m_JxJyPlottedObservations[n].ReferenceFrameUID == eventArgs.UID || m_JxJyPlottedObservations[n].ParentUID == eventArgs.UID)
				                {
				                    m_JxJyPlottedObservations[n].UpdateStringDescriptions(m_ReferenceFrameManager);
				                    string description = m_JxJyPlottedObservations[n].GetDescription();

				                    m_JxJyPlot.Channels[m_JxJyPlottedObservations[n].ChannelIndex].Name = description;
				                    m_JxJyLegendCtrl.UpdateLegendDescription(m_JxJyPlottedObservations[n].ChannelIndex, description);
				                    numChanged++;
				                }
				            }
				            for (int n = 0; n < m_QJSumPlottedObservations.Count; n++)
				            {
				                // Sum traces get the same rename.
				                if (m_QJSumPlottedObservations[n].ReferenceFrameUID == eventArgs.UID || m_QJSumPlottedObservations[n].ParentUID == eventArgs.UID)
				                {
				                    m_QJSumPlottedObservations[n].UpdateStringDescriptions(m_ReferenceFrameManager);
				                    string description = m_QJSumPlottedObservations[n].GetDescription();

				                    m_QJSumPlot.Channels[m_QJSumPlottedObservations[n].ChannelIndex].Name = description;
				                    m_QJSumLegendCtrl.UpdateLegendDescription(m_QJSumPlottedObservations[n].ChannelIndex, description);
				                    numChanged++;
				                }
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
        /// Must run before any chart can receive data. It stores the services, hooks device and
        /// reference-frame events when a reference-frame manager is given, and sets the diagnostic
        /// buttons from the current transceivers. It then creates all seven axes, and each creation
        /// subscribes that chart's range-observation handler.
        /// </summary>
        public void Subscribe(UISubscriptionHub hub, IReferenceFrameManager iRFM, IDeviceProvider iDP, ITracker iTracker, ITimeProvider itp)
        {
            try
            {
                m_UISubscriptionHub = hub;
                m_TimeProvider = itp;
                m_ReferenceFrameManager = iRFM;
                m_DeviceProvider = iDP;
                m_Tracker = iTracker;

                // Without a manager these three events are not hooked, and UnSubscribe also skips
                // their removal.
                if (m_ReferenceFrameManager != null)
                {
                    m_UISubscriptionHub.SubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler, 0L);
                    m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0L);
                    m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0L);
                }
                // A transceiver without a type-4 interface hides the diagnostic buttons. With no
                // such transceiver, including none at all, they are shown.
                if (Is5GTransceiverInJob())
                    ShowHide6GDiagnosticsButtons(false);	
                else
                    ShowHide6GDiagnosticsButtons(true);	

                // Each call sets the axis index its handler relies on. An exception in an earlier
                // step skips all of them, leaving the indexes at -1.
                CreateYAxisForTravelTimes();
                CreateYAxisForDBVs();
                CreateYAxisForSNRs();
                CreateYAxisForIFLs();
                CreateYAxisForXCs();
                CreateYAxisForJxJyJzs();
                CreateYAxisForQJSums();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }       
        /// <summary>
        /// Removes the event handlers registered by Subscribe. The device and reference-frame
        /// handlers are removed when the manager exists, as in Subscribe. The
        /// range-observation handlers are removed whenever a hub was stored. The base
        /// UnSubscribe runs afterwards unless one of these calls throws.
        /// </summary>
        public override void UnSubscribe()
        {
            try
            {
                if (m_ReferenceFrameManager != null)
                {
                    m_UISubscriptionHub.UnSubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler);
                    m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                    m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
                }
                if (m_UISubscriptionHub != null)
                {
                    m_UISubscriptionHub.UnSubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForTravelTime);
                    m_UISubscriptionHub.UnSubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForDBV);
                    m_UISubscriptionHub.UnSubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForSNR);
                    m_UISubscriptionHub.UnSubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForIFL);
                    m_UISubscriptionHub.UnSubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForXC);
                    m_UISubscriptionHub.UnSubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForJxJy);
                    m_UISubscriptionHub.UnSubscribeTo_NewRangeObservation(ReceiveNewRangeObservationForQJSum);
                }
                base.UnSubscribe();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Toggles only the XC, DBV, SNR and IFL buttons. The travel-time, JxJy and QJSum buttons
        /// and the charts themselves are left as they are, so a chart whose button is hidden can
        /// still be the one on show.
        /// </summary>
        private void ShowHide6GDiagnosticsButtons(bool bShow)
        {
            m_XCButton.Visible = bShow;
            m_DBVButton.Visible = bShow;
            m_SNRButton.Visible = bShow;
            m_IFLButton.Visible = bShow;
        }

        /// <summary>
        /// Returns true at the first transceiver whose type-4 device interface is null. Returns
        /// false when none matches, none exist or the lookup throws.
        /// </summary>
        private bool Is5GTransceiverInJob()
        {
            // Access a list of all devices currently known to the application.
            List<ITransceiver> transceiversInJobList;
            bool deviceFound = false;
            try
            {
                transceiversInJobList = m_DeviceProvider.GetDeviceListByType<ITransceiver>();
                foreach (ITransceiver transceiver in transceiversInJobList)
                {
                    if (transceiver.GetType4DeviceInterface() == null)
                    {
                        deviceFound = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return deviceFound;
        }

        /// <summary>
        /// True when the device provider lists at least one transceiver. A failed lookup is logged
        /// and reads as false.
        /// </summary>
        private bool IsTransceiverInJob()
        {
            // Access a list of all devices currently known to the application.
            List<ITransceiver> transceiversInJobList;
            bool deviceFound = false;
            try
            {
                transceiversInJobList = m_DeviceProvider.GetDeviceListByType<ITransceiver>();
                if (transceiversInJobList.Count > 0)
                    deviceFound = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return deviceFound;
        }

        /// <summary>
        /// All plots share one location and all legends share one column, so they stack. On load,
        /// the buttons are raised above them, the legends go to the back, and the travel-time chart
        /// becomes the only visible chart with its button checked.
        /// </summary>
        private void TimeSeriesPlotForm_Load(object sender, EventArgs e)
        {
            m_TravelTimeButton.BringToFront();
            m_SNRButton.BringToFront();
            m_DBVButton.BringToFront();
            m_IFLButton.BringToFront();
            m_XCButton.BringToFront();
            m_JxJyButton.BringToFront();
            m_QJSumButton.BringToFront();

            m_TravelTimeLegendCtrl.SendToBack();
            m_DBVLegendCtrl.SendToBack();
            m_SNRLegendCtrl.SendToBack();
            m_IFLLegendCtrl.SendToBack();
            m_XCLegendCtrl.SendToBack();
            m_JxJyLegendCtrl.SendToBack();
            m_QJSumLegendCtrl.SendToBack();

            // Matches the state m_TravelTimeButton_Click sets, so the form opens on travel time.
            m_TravelTimePlot.Visible = true;
            m_TravelTimeLegendCtrl.Visible = true;
            m_DBVPlot.Visible = false;
            m_DBVLegendCtrl.Visible = false;
            m_SNRPlot.Visible = false;
            m_SNRLegendCtrl.Visible = false;
            m_IFLPlot.Visible = false;
            m_IFLLegendCtrl.Visible = false;
            m_XCPlot.Visible = false;
            m_XCLegendCtrl.Visible = false;
            m_JxJyPlot.Visible = false;
            m_JxJyLegendCtrl.Visible = false;
            m_QJSumPlot.Visible = false;
            m_QJSumLegendCtrl.Visible = false;
            
            // Designer defaults leave every button unchecked, so the checked state is set here to
            // match the visible chart.
            m_TravelTimeButton.Checked = true;
            m_DBVButton.Checked = false;
            m_SNRButton.Checked = false;
            m_IFLButton.Checked = false;
            m_XCButton.Checked = false;
            m_JxJyButton.Checked = false;
		    m_QJSumButton.Checked = false;
        }

        /// <summary>
        /// Makes the travel-time plot and legend the only visible chart and checks only its button,
        /// so the toggle buttons act as a single choice.
        /// </summary>
        private void m_TravelTimeButton_Click(object sender, EventArgs e)
        {
            m_TravelTimePlot.Visible = true;
            m_TravelTimeLegendCtrl.Visible = true;
            m_DBVPlot.Visible = false;
            m_DBVLegendCtrl.Visible = false;
            m_SNRPlot.Visible = false;
            m_SNRLegendCtrl.Visible = false;
            m_IFLPlot.Visible = false;
            m_IFLLegendCtrl.Visible = false;
            m_XCPlot.Visible = false;
            m_XCLegendCtrl.Visible = false;
            m_JxJyPlot.Visible = false;
            m_JxJyLegendCtrl.Visible = false;
            m_QJSumPlot.Visible = false;
            m_QJSumLegendCtrl.Visible = false;
			
            m_TravelTimeButton.Checked = true;
            m_DBVButton.Checked = false;
            m_SNRButton.Checked = false;
            m_IFLButton.Checked = false;
            m_XCButton.Checked = false;
            m_JxJyButton.Checked = false;
            m_QJSumButton.Checked = false;
		}

        /// <summary>
        /// Shows only the amplitude chart and checks only its button. Points keep arriving on
        /// hidden charts, so switching shows their recent history.
        /// </summary>
        private void m_DBVButton_Click(object sender, EventArgs e)
        {
            m_TravelTimePlot.Visible = false;
            m_TravelTimeLegendCtrl.Visible = false;
            m_DBVPlot.Visible = true;
            m_DBVLegendCtrl.Visible = true;
            m_SNRPlot.Visible = false;
            m_SNRLegendCtrl.Visible = false;
            m_IFLPlot.Visible = false;
            m_IFLLegendCtrl.Visible = false;
            m_XCPlot.Visible = false;
            m_XCLegendCtrl.Visible = false;
            m_JxJyPlot.Visible = false;
            m_JxJyLegendCtrl.Visible = false;
            m_QJSumPlot.Visible = false;
            m_QJSumLegendCtrl.Visible = false;
			
            m_TravelTimeButton.Checked = false;
            m_DBVButton.Checked = true;
            m_SNRButton.Checked = false;
            m_IFLButton.Checked = false;
            m_XCButton.Checked = false;
            m_JxJyButton.Checked = false;
		    m_QJSumButton.Checked = false;
        }

        /// <summary>
        /// Shows only the signal-to-noise chart and checks only its button.
        /// </summary>
        private void m_SNRButton_Click(object sender, EventArgs e)
        {
            m_TravelTimePlot.Visible = false;
            m_TravelTimeLegendCtrl.Visible = false;
            m_DBVPlot.Visible = false;
            m_DBVLegendCtrl.Visible = false;
            m_SNRPlot.Visible = true;
            m_SNRLegendCtrl.Visible = true;
            m_IFLPlot.Visible = false;
            m_IFLLegendCtrl.Visible = false;
            m_XCPlot.Visible = false;
            m_XCLegendCtrl.Visible = false;
            m_JxJyPlot.Visible = false;
            m_JxJyLegendCtrl.Visible = false;
            m_QJSumPlot.Visible = false;
            m_QJSumLegendCtrl.Visible = false;
			
            m_TravelTimeButton.Checked = false;
            m_DBVButton.Checked = false;
            m_SNRButton.Checked = true;
            m_IFLButton.Checked = false;
            m_XCButton.Checked = false;
            m_JxJyButton.Checked = false;
		    m_QJSumButton.Checked = false;
        }

        /// <summary>
        /// Shows only the interference chart and checks only its button.
        /// </summary>
        private void m_IFLButton_Click(object sender, EventArgs e)
        {
            m_TravelTimePlot.Visible = false;
            m_TravelTimeLegendCtrl.Visible = false;
            m_DBVPlot.Visible = false;
            m_DBVLegendCtrl.Visible = false;
            m_SNRPlot.Visible = false;
            m_SNRLegendCtrl.Visible = false;
            m_IFLPlot.Visible = true;
            m_IFLLegendCtrl.Visible = true;
            m_XCPlot.Visible = false;
            m_XCLegendCtrl.Visible = false;
            m_JxJyPlot.Visible = false;
            m_JxJyLegendCtrl.Visible = false;
            m_QJSumPlot.Visible = false;
            m_QJSumLegendCtrl.Visible = false;
			
            m_TravelTimeButton.Checked = false;
            m_DBVButton.Checked = false;
            m_SNRButton.Checked = false;
            m_IFLButton.Checked = true;
            m_XCButton.Checked = false;
            m_JxJyButton.Checked = false;
		    m_QJSumButton.Checked = false;
        }

        /// <summary>
        /// Shows only the correlation chart and checks only its button.
        /// </summary>
        private void m_XCButton_Click(object sender, EventArgs e)
        {
            m_TravelTimePlot.Visible = false;
            m_TravelTimeLegendCtrl.Visible = false;
            m_DBVPlot.Visible = false;
            m_DBVLegendCtrl.Visible = false;
            m_SNRPlot.Visible = false;
            m_SNRLegendCtrl.Visible = false;
            m_IFLPlot.Visible = false;
            m_IFLLegendCtrl.Visible = false;
            m_XCPlot.Visible = true;
            m_XCLegendCtrl.Visible = true;
            m_JxJyPlot.Visible = false;
            m_JxJyLegendCtrl.Visible = false;
            m_QJSumPlot.Visible = false;
            m_QJSumLegendCtrl.Visible = false;
			
            m_TravelTimeButton.Checked = false;
            m_DBVButton.Checked = false;
            m_SNRButton.Checked = false;
            m_IFLButton.Checked = false;
            m_XCButton.Checked = true;
            m_JxJyButton.Checked = false;
		    m_QJSumButton.Checked = false;
        }

        /// <summary>
        /// Shows only the direction-component chart and checks only its button.
        /// </summary>
        private void m_JxJyButton_Click(object sender, EventArgs e)
        {
            m_TravelTimePlot.Visible = false;
            m_TravelTimeLegendCtrl.Visible = false;
            m_DBVPlot.Visible = false;
            m_DBVLegendCtrl.Visible = false;
            m_SNRPlot.Visible = false;
            m_SNRLegendCtrl.Visible = false;
            m_IFLPlot.Visible = false;
            m_IFLLegendCtrl.Visible = false;
            m_XCPlot.Visible = false;
            m_XCLegendCtrl.Visible = false;
            m_JxJyPlot.Visible = true;
            m_JxJyLegendCtrl.Visible = true;
            m_QJSumPlot.Visible = false;
            m_QJSumLegendCtrl.Visible = false;
			
            m_TravelTimeButton.Checked = false;
            m_DBVButton.Checked = false;
            m_SNRButton.Checked = false;
            m_IFLButton.Checked = false;
            m_XCButton.Checked = false;
            m_JxJyButton.Checked = true;
		    m_QJSumButton.Checked = false;
        }
        /// <summary>
        /// Shows only the sum chart and checks only its button.
        /// </summary>
        private void m_QJSumButton_Click(object sender, EventArgs e)
        {
            m_TravelTimePlot.Visible = false;
            m_TravelTimeLegendCtrl.Visible = false;
            m_DBVPlot.Visible = false;
            m_DBVLegendCtrl.Visible = false;
            m_SNRPlot.Visible = false;
            m_SNRLegendCtrl.Visible = false;
            m_IFLPlot.Visible = false;
            m_IFLLegendCtrl.Visible = false;
            m_XCPlot.Visible = false;
            m_XCLegendCtrl.Visible = false;
            m_JxJyPlot.Visible = false;
            m_JxJyLegendCtrl.Visible = false;
            m_QJSumPlot.Visible = true;
            m_QJSumLegendCtrl.Visible = true;

            m_TravelTimeButton.Checked = false;
            m_DBVButton.Checked = false;
            m_SNRButton.Checked = false;
            m_IFLButton.Checked = false;
            m_XCButton.Checked = false;
            m_JxJyButton.Checked = false;
            m_QJSumButton.Checked = true;
        }
        #endregion
	}
	#endregion
}
