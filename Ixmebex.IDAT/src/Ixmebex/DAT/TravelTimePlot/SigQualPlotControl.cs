/*
 * Plots each node's signal-to-noise ratio, signal level and cross-correlation from range
 * observations on three viewports that share one time scale. ReceiveNewUSBLRangeObservation does
 * two things the first time a node uid appears: it creates a channel in each viewport and adds one
 * legend entry. It then clamps each value and buffers it in a per-uid list. Nothing reaches the
 * graphs until PublishPoints copies the buffers into the channels on the UI thread and zooms to
 * fit. Subscribe must be called before observations arrive, and legend ticks leave the graphs
 * unchanged until ChangeChannelVisible is called back. ClearGraphs empties channels,
 * subscriptions, legend and buffers together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.Colours;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.ApplicationSettings;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UIControls;
using Ixmebex.UID;

namespace Ixmebex.DAT.TravelTimePlot
{
	/// <summary>
	/// The layout set in InitializeComponent is only a starting point; the load and resize handlers
	/// restack the three viewports and their scales every time the control is sized.
	/// </summary>
	public class SigQualPlotControl : UserControl
	{
		#region Events
		/// <summary>
		/// Raised with a node name rather than a uid when a legend box changes, and only when the
		/// uid maps to a name.
		/// </summary>
		public event ChannelVisibleDelegate ChannelVisibleChangedEvent;
		/// <summary>
		/// Raised both when the shared time scale changes and when any viewport's view changes, so
		/// other plots can follow this control's time range.
		/// </summary>
		public event Scale_DateTime.ScaleChangedDelegate DateTimeScaleChangedEvent;
		#endregion Events

		#region Private Methods
		/// <summary>
		/// Method to clear all the graphs and subscriptions
		/// </summary>
		public void ClearGraphs()
		{
			// The subscribed lists below must be emptied along with the channels, otherwise a
			// later observation for the same uid would find it subscribed and never get a new
			// channel or legend entry.
			m_ViewPortSL.RemoveAllChannels();
			m_ViewPortSNR.RemoveAllChannels();
			m_ViewPortXC.RemoveAllChannels();

			m_SNRObservationsSubscribedTo.Clear();
			m_SLObservationsSubscribedTo.Clear();
			m_XCObservationsSubscribedTo.Clear();

			DATHelpers.ClearLegend(m_LegendFlowControl);

			// The buffers are cleared too, so the next PublishPoints does not push old points into
			// the new channels.
			m_SLPoints.Clear();
			m_XCPoints.Clear();
			m_SNRPoints.Clear();
		}
		#endregion Private Methods

		#region Public Methods
		/// <summary>
		/// Method to subscribe to the time converter
		/// </summary>
		/// <param name="time"></param>
		public void Subscribe(ITimeProvider time)
		{
			// The provider converts every observation timestamp and gives each new channel its
			// start time, so it has to be set before the first ReceiveNewUSBLRangeObservation.
			m_TimeProvider = time;
		}

		/// <summary>
		/// Method to accept a range observation and augment the
		/// collection of points
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ea"></param>
		/// <param name="uid2rfrm"></param>
		public void ReceiveNewUSBLRangeObservation(object sender, EventArgs ea, IDictionary<string, RefFrameProperties> uid2rfrm)
		{
			NewUSBLRangeObservationEventArgs e = ea as NewUSBLRangeObservationEventArgs;
			ApplicationSerializer serializer = ApplicationSerializer.Open(false);
			bool validTT = true;

			if(serializer != null)
			{
				// When no settings can be opened, validTT stays true and only observations with a
				// valid travel time are used; the stored text goes through bool.Parse, so it must
				// read true or false.
				validTT = bool.Parse(serializer.GetSettingsData("DataAnalysisTool", "PlotValidTravelTime"));
			}

			// The settings are read before this check, so a call with another event type still
			// opens the serializer.
			if(e == null)
			{
				return;
			}

			string uid = null;
			// uid and color are filled by CreateNodeList through ref and carry their last values
			// from one observation to the next.
			Color color = Color.Empty;

			foreach(IUSBLRangeObs obs in e.USBLRangeObservation)
			{
				if(validTT && !obs.TravelTimeValid)
				{
					continue; // Travel time (communications) must be valid.
				}

				// The time is converted before the node list is checked, so even an observation
				// that is later skipped needs the time provider.
				CommonTime commonTime = m_TimeProvider.ConvertToCommonTime(obs.TimeStamp);

				// Translate the uids from the transponder/transceiver into the appropriate uids.
				if(!RefFrameProperties.CreateNodeList(obs.Nodes, uid2rfrm, out uid, out color))
				{
					continue;
				}

				// Set when any of the three series is new; because the three subscribed lists are
				// filled together, a uid gets one legend entry.
				bool addLegend = false;
				
				// Ensure we have a SNR channel to plot the point in. If we don't already
				// have one, create one, add it to the viewport and add the legend entry.
				if(!m_SNRObservationsSubscribedTo.Contains(uid))
				{
					addLegend = true;

					try
					{
						// All three channels use m_XScaleSigQual_DateTime, which keeps the graphs
						// aligned in time; the 0 to 100 range matches the clamping in UpdateSNR.
						GraphingChannelWithDateTime chan =
						new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, true, true, true, false, true,
							uid, 1.0f, color, color, color, 3.0f, GraphingChannelWithDateTime.Style.Markers,
							Orientation.Vertical, 2, false, 0.0f, 0.0f,
							m_XScaleSigQual_DateTime, m_YScaleSNR_Base10,
							m_TimeProvider.GetApproximateCommonTime().DateTime, TimeSpan.Zero, 0.0, 100.0, false, false);

						m_ViewPortSNR.AddChannel(chan);
					}
					catch(Exception ex)
					{
						WindowsEvent.Log(ex);
					}

					// The uid is marked as subscribed even when channel creation threw, so
					// creation is not tried again for it until ClearGraphs.
					m_SNRObservationsSubscribedTo.Add(uid);
				}

				// Do the same for the SL data, but put it in the correct viewport
				if(!m_SLObservationsSubscribedTo.Contains(uid))
				{
					addLegend = true;

					try
					{
						// Signal level uses a 0 to 200 range, matching the upper limit in
						// UpdateSL.
						GraphingChannelWithDateTime chan =
						new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, true, true, true, false, true,
							uid, 1.0f, color, color, color, 3.0f, GraphingChannelWithDateTime.Style.Markers,
							Orientation.Vertical, 2, false, 0.0f, 0.0f,
							m_XScaleSigQual_DateTime, m_YScaleSL_Base10,
							m_TimeProvider.GetApproximateCommonTime().DateTime, TimeSpan.Zero, 0.0, 200.0, false, false);

						m_ViewPortSL.AddChannel(chan);
					}
					catch(Exception ex)
					{
						WindowsEvent.Log(ex);
					}

					m_SLObservationsSubscribedTo.Add(uid);
				}
				
				// Do the same for the XC data
				if(!m_XCObservationsSubscribedTo.Contains(uid))
				{
					addLegend = true;

					try
					{
						GraphingChannelWithDateTime chan =
						new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, true, true, true, false, true,
							uid, 1.0f, color, color, color, 3.0f, GraphingChannelWithDateTime.Style.Markers,
							Orientation.Vertical, 2, false, 0.0f, 0.0f,
							m_XScaleSigQual_DateTime, m_YScaleXC_Base10,
							m_TimeProvider.GetApproximateCommonTime().DateTime, TimeSpan.Zero, 0.0, 100.0, false, false);

						m_ViewPortXC.AddChannel(chan);
					}
					catch(Exception ex)
					{
						WindowsEvent.Log(ex);
					}

					m_XCObservationsSubscribedTo.Add(uid);
				}

				// Add the legend
				if(addLegend)
				{
					BSMLegendItem legendItem = new BSMLegendItem();
					legendItem.Text = uid;
					// The tag carries the uid so the checkbox handler can look up the node name.
					legendItem.CheckBox.Tag = uid;
					legendItem.CheckBox.Checked = true;
					legendItem.CheckBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
					legendItem.Swatch.BackColor = color;

					m_LegendFlowControl.Controls.Add(legendItem);
				}

				// No travel time means no range thus nothing more to do.
				TimeSpan travelTime = obs.TravelTime;

				// The channels and legend entry already exist here, so a node whose observations
				// all have zero travel time is listed in the legend with no points.
				if(travelTime.TotalMilliseconds <= 0.0)
				{
					continue;
				}

				// Now plot the points that we have.
				double SNR = obs.SignalNoiseRatio;
				double SL = obs.SignalLevel;
				double XC = obs.Range.Diagnostics.CrossCorrelationValue;

				// The three values share one timestamp; they are only buffered here and appear on
				// the graphs after PublishPoints.
				UpdateSNR(uid, commonTime.DateTime, SNR);
				UpdateSL(uid, commonTime.DateTime, SL);
				UpdateXC(uid, commonTime.DateTime, XC);
			}
		}

		/// <summary>
		/// Method to handle the change of a visible checkbox, raising an event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			StandardCheckBox cb = sender as StandardCheckBox;
			string name = null;

			// The tag holds the uid set when the legend item was built; with no matching name no
			// event is raised, and the graphs themselves are not changed by this handler.
			if(RefFrameProperties.GetName(cb.Tag as string, out name))
			{
				NotifyChannelVisibleChange(name, cb.Checked);
			}
		}

		/// <summary>
		/// Method to change the visible status of a channel
		/// </summary>
		/// <param name="sChName"></param>
		/// <param name="bVisible"></param>
		public void ChangeChannelVisible(string sChName, bool bVisible)
		{
			// We only need to check one channel at a time, all types should be present as the same point
			foreach(string ChannelName in m_SNRPoints.Keys)
			{
				// Matching is by substring, and only the first key in each buffer that contains
				// sChName is changed; keys come from the point buffers, so a uid that has never
				// had a point is not found.
				if(ChannelName.Contains(sChName))
				{
					GraphingChannelWithDateTime chan = m_ViewPortSNR.GetChannel(ChannelName);

					// A missing channel ends the search for this graph only; the other two graphs
					// are still checked.
					if(chan == null)
					{
						break;
					}

					chan.ChannelVisible = bVisible;
					m_ViewPortSNR.Refresh();
					break;
				}
			}

			foreach(string ChannelName in m_SLPoints.Keys)
			{
				if(ChannelName.Contains(sChName))
				{
					GraphingChannelWithDateTime chan = m_ViewPortSL.GetChannel(ChannelName);

					if(chan == null)
					{
						break;
					}

					chan.ChannelVisible = bVisible;
					m_ViewPortSL.Refresh();
					break;
				}
			}

			foreach(string ChannelName in m_XCPoints.Keys)
			{
				if(ChannelName.Contains(sChName))
				{
					GraphingChannelWithDateTime chan = m_ViewPortXC.GetChannel(ChannelName);

					if(chan == null)
					{
						break;
					}

					chan.ChannelVisible = bVisible;
					m_ViewPortXC.Refresh();
					break;
				}
			}

			// Check that the legend item is ticked
			DATHelpers.LegendItemChecked(m_LegendFlowControl, sChName, bVisible);
		}

		/// <summary>
		/// Method to raise an event when the visible checkbox is changed
		/// </summary>
		/// <param name="sChName"></param>
		/// <param name="bVisible"></param>
		private void NotifyChannelVisibleChange(string sChName, bool bVisible)
		{
			// The null check avoids invoking the event when nothing has subscribed.
			if(ChannelVisibleChangedEvent != null)
			{
				ChannelVisibleChangedEvent(sChName, bVisible);
			}
		}

		/// <summary>
		/// Method to publish the points
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eaList"></param>
		public void PublishPoints(object sender, IList<EventArgs> eaList)
		{
			// Calls from other threads are re-posted to the UI thread with the same arguments, and
			// this invocation returns at once.
			if(FormHelper.InvokeRequired(this))
			{
				FormHelper.BeginInvoke(this, new BaseSuperDelegate(PublishPoints), sender, eaList);
				return;
			}
			// Each buffered list is added to its channel and the channel is then sorted, so points
			// buffered out of time order still plot in order.
			foreach(string uid in m_SLPoints.Keys)
			{
				GraphingChannelWithDateTime chan = m_ViewPortSL.GetChannel(uid.ToString());

				if(chan == null)
				{
					// A uid with no channel is skipped; the remaining series, the legend sort
					// and the zoom still run.
					continue;
				}

				chan.AddRange(m_SLPoints[uid]);
				m_SLPoints[uid].Clear();
				chan.Sort();
			}

			foreach(string uid in m_SNRPoints.Keys)
			{
				GraphingChannelWithDateTime chan = m_ViewPortSNR.GetChannel(uid.ToString());

				if(chan == null)
				{
					continue;
				}

				chan.AddRange(m_SNRPoints[uid]);
				m_SNRPoints[uid].Clear();
				chan.Sort();
			}

			foreach(string uid in m_XCPoints.Keys)
			{
				GraphingChannelWithDateTime chan = m_ViewPortXC.GetChannel(uid.ToString());

				if(chan == null)
				{
					continue;
				}

				chan.AddRange(m_XCPoints[uid]);
				m_XCPoints[uid].Clear();
				chan.Sort();
			}

			// Do this after the points are added to ensure the legend is in order (points get added in the correct order first time)
			DATHelpers.SortLegend(m_LegendFlowControl);

			// Each viewport is zoomed to fit both axes only after all points are in, so the view
			// covers the new data.
			m_ViewPortSNR.ZoomToFit(true, true);
			m_ViewPortSL.ZoomToFit(true, true);
			m_ViewPortXC.ZoomToFit(true, true);
		}

		/// <summary>
		/// Method to add a Signal to Noise Ratio point to the collection for
		/// the relevant node
		/// </summary>
		/// <param name="uid"></param>
		/// <param name="displaytime"></param>
		/// <param name="SNR"></param>
		private void UpdateSNR(string uid, DateTime displaytime, double SNR)
		{
			// Negative values are pinned to -0.1 and values above 100 to 100, so an SNR of -5
			// plots at -0.1 and 130 at 100; values in range pass unchanged.
			if(SNR < 0) SNR = -0.1;
			if(SNR > 100) SNR = 100;

			try
			{
				GraphingChannelItemWithDateTime broadcastOutputDataPoint =
				new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), "", displaytime, SNR, "");

				// Ensure the points collection exists
				if(!m_SNRPoints.ContainsKey(uid))
				{
					// The list for a uid is created with its first point, so the keys of
					// m_SNRPoints are exactly the uids that have had an SNR point.
					m_SNRPoints.Add(uid, new List<GraphingChannelItemWithDateTime>());
				}

				m_SNRPoints[uid].Add(broadcastOutputDataPoint);
			}
			catch(Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Method to add a Signal Level point to the collection for
		/// the relevant node
		/// </summary>
		/// <param name="uid"></param>
		/// <param name="displaytime"></param>
		/// <param name="SL"></param>
		private void UpdateSL(string uid, DateTime displaytime, double SL)
		{
			// Same clamping as UpdateSNR but with an upper limit of 200, so a level of 250 plots
			// at 200.
			if(SL < 0) SL = -0.1;
			if(SL > 200) SL = 200;

			try
			{
				GraphingChannelItemWithDateTime broadcastOutputDataPoint =
				new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), "", displaytime, SL, "");

				// Ensure the points collection exists
				if(!m_SLPoints.ContainsKey(uid))
				{
					m_SLPoints.Add(uid, new List<GraphingChannelItemWithDateTime>());
				}

				m_SLPoints[uid].Add(broadcastOutputDataPoint);
			}
			catch(Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Method to add a Cross Correlation point to the collection for
		/// the relevant node
		/// </summary>
		/// <param name="uid"></param>
		/// <param name="displaytime"></param>
		/// <param name="XC"></param>
		private void UpdateXC(string uid, DateTime displaytime, double XC)
		{
			// Clamped to the same -0.1 to 100 range as SNR.
			if(XC < 0) XC = -0.1;
			if(XC > 100) XC = 100;

			try
			{
				GraphingChannelItemWithDateTime broadcastOutputDataPoint =
				new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), "", displaytime, XC, "");

				// Ensure the points collection exists
				if(!m_XCPoints.ContainsKey(uid))
				{
					m_XCPoints.Add(uid, new List<GraphingChannelItemWithDateTime>());
				}

				m_XCPoints[uid].Add(broadcastOutputDataPoint);
			}
			catch(Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Pass the scale changed event on up a level
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ea"></param>
		private void m_XScaleSigQualJxJy_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
		{
			if(DateTimeScaleChangedEvent != null)
			{
				// Forwards the original sender and arguments unchanged.
				DateTimeScaleChangedEvent(sender, ea);
			}
		}

		/// <summary>
		/// Setup the view when the control loads
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SigQualSeriesPlotControl_Load(object sender, EventArgs e)
		{
			// Runs the resize layout once at load so the viewports are placed before any user
			// resize.
			SigQualSeriesPlotControl_Resize(null, null);
		}

		/// <summary>
		/// Resize the internal controls to ensure correct positioning
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SigQualSeriesPlotControl_Resize(object sender, EventArgs e)
		{
			// With the sizes set in InitializeComponent (group box 993 by 614, SNR viewport left
			// at 81, time scale 61 high, padding 3), width is 912 and sectionHeight is (614 - 23 -
			// 61 - 36) / 3 = 164 by integer division.
			int width = (m_GraphGroupBox.Width - (m_ViewPortSNR.Left));
			int sectionHeight = (m_GraphGroupBox.Height - m_ViewPortGap - (m_XScaleSigQual_DateTime.Height) - (m_Padding * 12))
				/ 3;

			// SNR starts at the right edge of its scale and m_ViewPortGap below the group box top,
			// at y 26; each viewport is m_ViewPortGap narrower than width, 889 in the example.
			Rectangle snr = new Rectangle(m_YScaleSNR_Base10.Right, m_GraphGroupBox.Top + m_ViewPortGap,
				width - m_ViewPortGap, sectionHeight);
			// Each lower viewport starts five paddings, 15 pixels, below the one above: with SNR
			// ending at 190, SL starts at 205 and XC at 384.
			Rectangle sl = new Rectangle(snr.Left, (m_Padding * 5) + snr.Bottom, width - m_ViewPortGap,
				sectionHeight);
			Rectangle xc = new Rectangle(snr.Left, (m_Padding * 5) + sl.Bottom, width - m_ViewPortGap,
				sectionHeight);

			m_ViewPortSNR.Bounds = snr;
			m_ViewPortSL.Bounds = sl;
			m_ViewPortXC.Bounds = xc;

			// The Y scales are moved against their viewports, and the shared time scale is placed
			// under the bottom viewport only.
			m_ViewPortSNR.AlignScaleToSide(m_YScaleSNR_Base10, AnchorStyles.Left);
			m_ViewPortSL.AlignScaleToSide(m_YScaleSL_Base10, AnchorStyles.Left);
			m_ViewPortXC.AlignScaleToSide(m_YScaleXC_Base10, AnchorStyles.Left);
			m_ViewPortXC.AlignScaleToSide(m_XScaleSigQual_DateTime, AnchorStyles.Bottom);
		}

		/// <summary>
		/// Method to update the value and label in
		/// the lower right hand corner of the form
		/// </summary>
		/// <param name="xInfo"></param>
		/// <param name="yInfo"></param>
		/// <param name="desc"></param>
		/// <param name="chname"></param>
		private void m_ViewPort_HitTestInfoEvent(string xInfo, string yInfo, string desc, string chname)
		{
			// An empty yInfo leaves the labels as they were; the result of the name lookup is
			// ignored, so an unknown channel shows an empty name.
			if(yInfo != "")
			{
				string name = string.Empty;
				RefFrameProperties.GetName(chname, out name);
				m_XLabelInfo.Text = "Time: " + xInfo;
				m_YValueInfo.Text = "Value: " + yInfo + " (" + name + ")";

			}
		}

		/// <summary>
		/// Method to update the value and label in
		/// the lower right hand corner of the form
		/// </summary>
		/// <param name="xInfo"></param>
		/// <param name="yInfo"></param>
		private void m_ViewPortSL_HitTestInfoEvent(string xInfo, string yInfo)
		{
			// Same as the shared handler but without the node name.
			if(yInfo != "")
			{
				m_XLabelInfo.Text = "Time: " + xInfo;
				m_YValueInfo.Text = "Value: " + yInfo;

			}
		}

		/// <summary>
		/// Method to update the value and label in
		/// the lower right hand corner of the form
		/// </summary>
		/// <param name="xInfo"></param>
		/// <param name="yInfo"></param>
		private void m_ViewPortXC_HitTestInfoEvent(string xInfo, string yInfo)
		{
			if(yInfo != "")
			{
				m_XLabelInfo.Text = "Time: " + xInfo;
				m_YValueInfo.Text = "Value: " + yInfo;

			}
		}

		/// <summary>
		/// Method to allow the setting of both the start and range of the
		/// time scale
		/// </summary>
		/// <param name="start"></param>
		/// <param name="span"></param>
		public void SetScale(DateTime start, TimeSpan span)
		{
			// Setting the shared scale moves all three graphs, and each viewport is refreshed so
			// it redraws with the new range.
			m_XScaleSigQual_DateTime.StartUnits = start;
			m_XScaleSigQual_DateTime.SpanUnits = span;

			m_ViewPortSNR.Refresh();
			m_ViewPortSL.Refresh();
			m_ViewPortXC.Refresh();
		}

		/// <summary>
		/// Method to refresh the scale when the view changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void m_ViewPort_ViewChangedEvent(object sender, EventArgs args)
		{
			// New method to ensure synchronisation
			if(DateTimeScaleChangedEvent != null)
			{
				// Any viewport's view change reports the shared time scale as sender with ZoomIn
				// as the reason, whatever the change was.
				DateTimeScaleChangedEvent(m_XScaleSigQual_DateTime, new ScaleChangedEventArgs(ScaleChangeReason.StartAndSpanChanged));
			}
		}
		#endregion Public Methods

		#region Private Variables
		private ITimeProvider m_TimeProvider;
		private const int m_ViewPortGap = 23; // Set a pixel gap at the top and bottom of the viewport so that the top and bottom points aren't plotted onto the border
		/// <summary>
		/// Used in the resize layout, where 12 paddings are taken from the height and 5 separate
		/// neighbouring viewports.
		/// </summary>
		private int m_Padding = 3;
		private const int MARKER_SIZE = 2;
		#endregion Private Variables

		#region Private Variables For Subscribed Data
		List<string> m_JxJyObservationsSubscribedTo = new List<string>();
		List<string> m_SigQualObservationsSubscribedTo = new List<string>();
		/// <summary>
		/// One list per series records which uids already have a channel in that viewport.
		/// </summary>
		List<string> m_SNRObservationsSubscribedTo = new List<string>();
		List<string> m_SLObservationsSubscribedTo = new List<string>();
		List<string> m_XCObservationsSubscribedTo = new List<string>();
		/// <summary>
		/// Per-uid points waiting for PublishPoints; the keys are also used as channel names when
		/// channels are looked up.
		/// </summary>
		Dictionary<string, List<GraphingChannelItemWithDateTime>> m_SLPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
		Dictionary<string, List<GraphingChannelItemWithDateTime>> m_XCPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();

		Dictionary<string, List<GraphingChannelItemWithDateTime>> m_SNRPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
		#endregion Private Variables For Subscribed Data

		#region Windows Form Designer generated code

		/// <summary>Required designer variable.</summary>
		private System.ComponentModel.IContainer components;
		private ViewPortWithDateTime m_ViewPortSNR;
		private ViewPortWithDateTime m_ViewPortSL;
		private ViewPortWithDateTime m_ViewPortXC;
		/// <summary>
		/// The one horizontal scale used by the channels of all three viewports.
		/// </summary>
		private Scale_DateTime m_XScaleSigQual_DateTime;
		private Scale_Base10 m_YScaleSNR_Base10;
		private Scale_Base10 m_YScaleSL_Base10;
		private Scale_Base10 m_YScaleXC_Base10;
		private FlowLayoutPanel m_LegendFlowControl;
		private GroupBox m_LegendGroupBox;
		private GroupBox m_GraphGroupBox;
		private StandardLabel m_XLabelInfo;
		private StandardLabel m_YValueInfo;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_XScaleSigQual_DateTime = new Scale_DateTime();
			this.m_YScaleSNR_Base10 = new Scale_Base10();
			this.m_YScaleSL_Base10 = new Scale_Base10();
			this.m_LegendFlowControl = new System.Windows.Forms.FlowLayoutPanel();
			this.m_LegendGroupBox = new System.Windows.Forms.GroupBox();
			this.m_GraphGroupBox = new System.Windows.Forms.GroupBox();
			this.m_ViewPortSNR = new ViewPortWithDateTime();
			this.m_ViewPortXC = new ViewPortWithDateTime();
			this.m_YScaleXC_Base10 = new Scale_Base10();
			this.m_ViewPortSL = new ViewPortWithDateTime();
			this.m_XLabelInfo = new StandardLabel();
			this.m_YValueInfo = new StandardLabel();
			this.m_LegendGroupBox.SuspendLayout();
			this.m_GraphGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_XScaleSigQual_DateTime
			// 
			this.m_XScaleSigQual_DateTime.AbbreviatedDateTime = true;
			this.m_XScaleSigQual_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
			this.m_XScaleSigQual_DateTime.AbsoluteMinimumMarkerGapUnits = System.TimeSpan.Parse("00:00:00.0010000");
			this.m_XScaleSigQual_DateTime.AllowUserInteraction = true;
			this.m_XScaleSigQual_DateTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_XScaleSigQual_DateTime.BackColor = System.Drawing.Color.Black;
			this.m_XScaleSigQual_DateTime.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_XScaleSigQual_DateTime.InvertMarkers = true;
			this.m_XScaleSigQual_DateTime.Label = "";
			this.m_XScaleSigQual_DateTime.Location = new System.Drawing.Point(81, 550);
			this.m_XScaleSigQual_DateTime.Margin = new System.Windows.Forms.Padding(0);
			this.m_XScaleSigQual_DateTime.MarkerLengthMajor = 16;
			this.m_XScaleSigQual_DateTime.MarkerLengthMinor = 4;
			this.m_XScaleSigQual_DateTime.MarkerLengthSemiMajor = 10;
			this.m_XScaleSigQual_DateTime.MinMarkerGapPixels = 18.507646560668945D;
			this.m_XScaleSigQual_DateTime.MinSpanUnits = System.TimeSpan.Parse("00:00:00.0100000");
			this.m_XScaleSigQual_DateTime.Name = "m_XScaleSigQual_DateTime";
			this.m_XScaleSigQual_DateTime.ReverseScale = false;
			this.m_XScaleSigQual_DateTime.ScaleEndMarginPixels = 20;
			this.m_XScaleSigQual_DateTime.ScaleLinesColor = System.Drawing.Color.SteelBlue;
			this.m_XScaleSigQual_DateTime.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.m_XScaleSigQual_DateTime.ScaleStartMarginPixels = 10;
			this.m_XScaleSigQual_DateTime.ScaleTextColor = System.Drawing.Color.SteelBlue;
			this.m_XScaleSigQual_DateTime.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.m_XScaleSigQual_DateTime.Size = new System.Drawing.Size(895, 61);
			this.m_XScaleSigQual_DateTime.SpanUnits = System.TimeSpan.Parse("1.10:15:40.0330000");
			this.m_XScaleSigQual_DateTime.StartUnits = new System.DateTime(1959, 8, 12, 16, 15, 0, 0);
			this.m_XScaleSigQual_DateTime.TabIndex = 3;
			this.m_XScaleSigQual_DateTime.Visited = false;
			this.m_XScaleSigQual_DateTime.ZoomReference = default(Scale_DateTime.ZoomReferencePoint);
			this.m_XScaleSigQual_DateTime.ScaleChangedEvent += new Scale_DateTime.ScaleChangedDelegate(this.m_XScaleSigQualJxJy_DateTime_ScaleChangedEvent);
			// 
			// m_YScaleSNR_Base10
			// 
			this.m_YScaleSNR_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
			this.m_YScaleSNR_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
			this.m_YScaleSNR_Base10.AllowScaleUserInteraction = true;
			this.m_YScaleSNR_Base10.AllowUserInteraction = true;
			this.m_YScaleSNR_Base10.BackColor = System.Drawing.Color.Black;
			this.m_YScaleSNR_Base10.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_YScaleSNR_Base10.GuideColor = System.Drawing.Color.Orange;
			this.m_YScaleSNR_Base10.GuideExtensionLineThickness = 5;
			this.m_YScaleSNR_Base10.GuideExtensionVisible = false;
			this.m_YScaleSNR_Base10.GuideSize = 0.125D;
			this.m_YScaleSNR_Base10.GuideUnits = 0D;
			this.m_YScaleSNR_Base10.GuideVisible = false;
			this.m_YScaleSNR_Base10.InvertMarkers = false;
			this.m_YScaleSNR_Base10.Label = "SNR";
			this.m_YScaleSNR_Base10.Location = new System.Drawing.Point(3, 26);
			this.m_YScaleSNR_Base10.Margin = new System.Windows.Forms.Padding(0);
			this.m_YScaleSNR_Base10.MarkerLengthMajor = 16;
			this.m_YScaleSNR_Base10.MarkerLengthMinor = 4;
			this.m_YScaleSNR_Base10.MarkerLengthSemiMajor = 10;
			this.m_YScaleSNR_Base10.MinMarkerGapPixels = 15D;
			this.m_YScaleSNR_Base10.MinSpanUnits = 1E-09D;
			this.m_YScaleSNR_Base10.Name = "m_YScaleSNR_Base10";
			this.m_YScaleSNR_Base10.ReverseScale = true;
			this.m_YScaleSNR_Base10.ScaleEndMarginPixels = 20;
			this.m_YScaleSNR_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
			this.m_YScaleSNR_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
			this.m_YScaleSNR_Base10.ScaleStartMarginPixels = 10;
			this.m_YScaleSNR_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
			this.m_YScaleSNR_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.m_YScaleSNR_Base10.Size = new System.Drawing.Size(78, 165);
			this.m_YScaleSNR_Base10.SpanUnits = 5D;
			this.m_YScaleSNR_Base10.StartUnits = 0D;
			this.m_YScaleSNR_Base10.TabIndex = 4;
			this.m_YScaleSNR_Base10.Visited = false;
			this.m_YScaleSNR_Base10.ZoomReference = default(Scale_Base10.ZoomReferencePoint);
			// 
			// m_YScaleSL_Base10
			// 
			this.m_YScaleSL_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
			this.m_YScaleSL_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
			this.m_YScaleSL_Base10.AllowScaleUserInteraction = true;
			this.m_YScaleSL_Base10.AllowUserInteraction = true;
			this.m_YScaleSL_Base10.BackColor = System.Drawing.Color.Black;
			this.m_YScaleSL_Base10.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_YScaleSL_Base10.GuideColor = System.Drawing.Color.Orange;
			this.m_YScaleSL_Base10.GuideExtensionLineThickness = 5;
			this.m_YScaleSL_Base10.GuideExtensionVisible = false;
			this.m_YScaleSL_Base10.GuideSize = 0.125D;
			this.m_YScaleSL_Base10.GuideUnits = 0D;
			this.m_YScaleSL_Base10.GuideVisible = false;
			this.m_YScaleSL_Base10.InvertMarkers = false;
			this.m_YScaleSL_Base10.Label = "SL";
			this.m_YScaleSL_Base10.Location = new System.Drawing.Point(3, 206);
			this.m_YScaleSL_Base10.Margin = new System.Windows.Forms.Padding(0);
			this.m_YScaleSL_Base10.MarkerLengthMajor = 16;
			this.m_YScaleSL_Base10.MarkerLengthMinor = 4;
			this.m_YScaleSL_Base10.MarkerLengthSemiMajor = 10;
			this.m_YScaleSL_Base10.MinMarkerGapPixels = 15D;
			this.m_YScaleSL_Base10.MinSpanUnits = 1E-09D;
			this.m_YScaleSL_Base10.Name = "m_YScaleSL_Base10";
			this.m_YScaleSL_Base10.ReverseScale = true;
			this.m_YScaleSL_Base10.ScaleEndMarginPixels = 20;
			this.m_YScaleSL_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
			this.m_YScaleSL_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
			this.m_YScaleSL_Base10.ScaleStartMarginPixels = 10;
			this.m_YScaleSL_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
			this.m_YScaleSL_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.m_YScaleSL_Base10.Size = new System.Drawing.Size(78, 162);
			this.m_YScaleSL_Base10.SpanUnits = 5D;
			this.m_YScaleSL_Base10.StartUnits = 0D;
			this.m_YScaleSL_Base10.TabIndex = 4;
			this.m_YScaleSL_Base10.Visited = false;
			this.m_YScaleSL_Base10.ZoomReference = default(Scale_Base10.ZoomReferencePoint);
			// 
			// m_LegendFlowControl
			// 
			this.m_LegendFlowControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LegendFlowControl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.m_LegendFlowControl.Location = new System.Drawing.Point(3, 16);
			this.m_LegendFlowControl.Name = "m_LegendFlowControl";
			this.m_LegendFlowControl.Size = new System.Drawing.Size(280, 537);
			this.m_LegendFlowControl.TabIndex = 5;
			this.m_LegendFlowControl.AutoScroll = true;
			// 
			// m_LegendGroupBox
			// 
			this.m_LegendGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_LegendGroupBox.Controls.Add(this.m_LegendFlowControl);
			this.m_LegendGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_LegendGroupBox.Location = new System.Drawing.Point(1002, 3);
			this.m_LegendGroupBox.Name = "m_LegendGroupBox";
			this.m_LegendGroupBox.Size = new System.Drawing.Size(282, 556);
			this.m_LegendGroupBox.TabIndex = 6;
			this.m_LegendGroupBox.TabStop = false;
			this.m_LegendGroupBox.Text = "Legend";
			// 
			// m_GraphGroupBox
			// 
			this.m_GraphGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_GraphGroupBox.Controls.Add(this.m_ViewPortSNR);
			this.m_GraphGroupBox.Controls.Add(this.m_ViewPortXC);
			this.m_GraphGroupBox.Controls.Add(this.m_YScaleXC_Base10);
			this.m_GraphGroupBox.Controls.Add(this.m_ViewPortSL);
			this.m_GraphGroupBox.Controls.Add(this.m_YScaleSL_Base10);
			this.m_GraphGroupBox.Controls.Add(this.m_XScaleSigQual_DateTime);
			this.m_GraphGroupBox.Controls.Add(this.m_YScaleSNR_Base10);
			this.m_GraphGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_GraphGroupBox.Location = new System.Drawing.Point(3, 3);
			this.m_GraphGroupBox.Name = "m_GraphGroupBox";
			this.m_GraphGroupBox.Size = new System.Drawing.Size(993, 614);
			this.m_GraphGroupBox.TabIndex = 6;
			this.m_GraphGroupBox.TabStop = false;
			this.m_GraphGroupBox.Text = "Graph";
			// 
			// m_ViewPortSNR
			// 
			this.m_ViewPortSNR.AlternateLabelPosition = false;
			this.m_ViewPortSNR.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_ViewPortSNR.AxisColor = System.Drawing.Color.SteelBlue;
			this.m_ViewPortSNR.BackColor = System.Drawing.Color.Black;
			this.m_ViewPortSNR.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_ViewPortSNR.BottomColor = System.Drawing.Color.Black;
			this.m_ViewPortSNR.DisableContextMenu = false;
			this.m_ViewPortSNR.DisableUserInteraction = false;
			this.m_ViewPortSNR.Font = new System.Drawing.Font("Arial", 8F);
			this.m_ViewPortSNR.GridVisible = true;
			this.m_ViewPortSNR.HitTestEvents = false;
			this.m_ViewPortSNR.HitTestInformation = true;
			this.m_ViewPortSNR.HitTestCompatiblityMode = false;
			this.m_ViewPortSNR.Location = new System.Drawing.Point(81, 26);
			this.m_ViewPortSNR.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
			this.m_ViewPortSNR.Margin = new System.Windows.Forms.Padding(0);
			this.m_ViewPortSNR.Name = "m_ViewPortSNR";
			this.m_ViewPortSNR.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
			this.m_ViewPortSNR.Size = new System.Drawing.Size(895, 165);
			this.m_ViewPortSNR.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			this.m_ViewPortSNR.TabIndex = 2;
			this.m_ViewPortSNR.TopColor = System.Drawing.Color.Black;
			this.m_ViewPortSNR.XCursor = -1;
			this.m_ViewPortSNR.YCursor = -1;
			this.m_ViewPortSNR.ZoomToFitOnRestore = true;
			this.m_ViewPortSNR.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
			this.m_ViewPortSNR.HitTestExtraInfoEvent += new ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPort_HitTestInfoEvent);
			// 
			// m_ViewPortXC
			// 
			this.m_ViewPortXC.AlternateLabelPosition = false;
			this.m_ViewPortXC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_ViewPortXC.AxisColor = System.Drawing.Color.SteelBlue;
			this.m_ViewPortXC.BackColor = System.Drawing.Color.Black;
			this.m_ViewPortXC.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_ViewPortXC.BottomColor = System.Drawing.Color.Black;
			this.m_ViewPortXC.DisableContextMenu = false;
			this.m_ViewPortXC.DisableUserInteraction = false;
			this.m_ViewPortXC.Font = new System.Drawing.Font("Arial", 8F);
			this.m_ViewPortXC.GridVisible = true;
			this.m_ViewPortXC.HitTestEvents = false;
			this.m_ViewPortXC.HitTestInformation = true;
			this.m_ViewPortXC.HitTestCompatiblityMode = false;
			this.m_ViewPortXC.Location = new System.Drawing.Point(81, 388);
			this.m_ViewPortXC.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
			this.m_ViewPortXC.Margin = new System.Windows.Forms.Padding(0);
			this.m_ViewPortXC.Name = "m_ViewPortXC";
			this.m_ViewPortXC.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
			this.m_ViewPortXC.Size = new System.Drawing.Size(895, 162);
			this.m_ViewPortXC.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
			this.m_ViewPortXC.TabIndex = 2;
			this.m_ViewPortXC.TopColor = System.Drawing.Color.Black;
			this.m_ViewPortXC.XCursor = -1;
			this.m_ViewPortXC.YCursor = -1;
			this.m_ViewPortXC.ZoomToFitOnRestore = true;
			this.m_ViewPortXC.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
			this.m_ViewPortXC.HitTestExtraInfoEvent += new ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPort_HitTestInfoEvent);
			// 
			// m_YScaleXC_Base10
			// 
			this.m_YScaleXC_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
			this.m_YScaleXC_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
			this.m_YScaleXC_Base10.AllowScaleUserInteraction = true;
			this.m_YScaleXC_Base10.AllowUserInteraction = true;
			this.m_YScaleXC_Base10.BackColor = System.Drawing.Color.Black;
			this.m_YScaleXC_Base10.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_YScaleXC_Base10.GuideColor = System.Drawing.Color.Orange;
			this.m_YScaleXC_Base10.GuideExtensionLineThickness = 5;
			this.m_YScaleXC_Base10.GuideExtensionVisible = false;
			this.m_YScaleXC_Base10.GuideSize = 0.125D;
			this.m_YScaleXC_Base10.GuideUnits = 0D;
			this.m_YScaleXC_Base10.GuideVisible = false;
			this.m_YScaleXC_Base10.InvertMarkers = false;
			this.m_YScaleXC_Base10.Label = "XC";
			this.m_YScaleXC_Base10.Location = new System.Drawing.Point(3, 388);
			this.m_YScaleXC_Base10.Margin = new System.Windows.Forms.Padding(0);
			this.m_YScaleXC_Base10.MarkerLengthMajor = 16;
			this.m_YScaleXC_Base10.MarkerLengthMinor = 4;
			this.m_YScaleXC_Base10.MarkerLengthSemiMajor = 10;
			this.m_YScaleXC_Base10.MinMarkerGapPixels = 15D;
			this.m_YScaleXC_Base10.MinSpanUnits = 1E-13D;
			this.m_YScaleXC_Base10.Name = "m_YScaleXC_Base10";
			this.m_YScaleXC_Base10.ReverseScale = true;
			this.m_YScaleXC_Base10.ScaleEndMarginPixels = 20;
			this.m_YScaleXC_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
			this.m_YScaleXC_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
			this.m_YScaleXC_Base10.ScaleStartMarginPixels = 10;
			this.m_YScaleXC_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
			this.m_YScaleXC_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.m_YScaleXC_Base10.Size = new System.Drawing.Size(78, 162);
			this.m_YScaleXC_Base10.SpanUnits = 5D;
			this.m_YScaleXC_Base10.StartUnits = 0D;
			this.m_YScaleXC_Base10.TabIndex = 4;
			this.m_YScaleXC_Base10.Visited = false;
			this.m_YScaleXC_Base10.ZoomReference = default(Scale_Base10.ZoomReferencePoint);
			// 
			// m_ViewPortSL
			// 
			this.m_ViewPortSL.AlternateLabelPosition = false;
			this.m_ViewPortSL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_ViewPortSL.AxisColor = System.Drawing.Color.SteelBlue;
			this.m_ViewPortSL.BackColor = System.Drawing.Color.Black;
			this.m_ViewPortSL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_ViewPortSL.BottomColor = System.Drawing.Color.Black;
			this.m_ViewPortSL.DisableContextMenu = false;
			this.m_ViewPortSL.DisableUserInteraction = false;
			this.m_ViewPortSL.Font = new System.Drawing.Font("Arial", 8F);
			this.m_ViewPortSL.GridVisible = true;
			this.m_ViewPortSL.HitTestEvents = false;
			this.m_ViewPortSL.HitTestInformation = true;
			this.m_ViewPortSL.HitTestCompatiblityMode = false;
			this.m_ViewPortSL.Location = new System.Drawing.Point(81, 206);
			this.m_ViewPortSL.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
			this.m_ViewPortSL.Margin = new System.Windows.Forms.Padding(0);
			this.m_ViewPortSL.Name = "m_ViewPortSL";
			this.m_ViewPortSL.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
			this.m_ViewPortSL.Size = new System.Drawing.Size(895, 162);
			this.m_ViewPortSL.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
			this.m_ViewPortSL.TabIndex = 2;
			this.m_ViewPortSL.TopColor = System.Drawing.Color.Black;
			this.m_ViewPortSL.XCursor = -1;
			this.m_ViewPortSL.YCursor = -1;
			this.m_ViewPortSL.ZoomToFitOnRestore = true;
			this.m_ViewPortSL.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
			this.m_ViewPortSL.HitTestExtraInfoEvent += new ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPort_HitTestInfoEvent);
			// 
			// m_XLabelInfo
			// 
			this.m_XLabelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_XLabelInfo.AutoSize = true;
			this.m_XLabelInfo.BackColor = System.Drawing.Color.Black;
			this.m_XLabelInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_XLabelInfo.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_XLabelInfo.Location = new System.Drawing.Point(1022, 562);
			this.m_XLabelInfo.Name = "m_XLabelInfo";
			this.m_XLabelInfo.Size = new System.Drawing.Size(38, 15);
			this.m_XLabelInfo.TabIndex = 7;
			this.m_XLabelInfo.Text = "Time:";
			// 
			// m_YValueInfo
			// 
			this.m_YValueInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_YValueInfo.AutoSize = true;
			this.m_YValueInfo.BackColor = System.Drawing.Color.Black;
			this.m_YValueInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_YValueInfo.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_YValueInfo.Location = new System.Drawing.Point(1022, 577);
			this.m_YValueInfo.Name = "m_YValueInfo";
			this.m_YValueInfo.Size = new System.Drawing.Size(41, 15);
			this.m_YValueInfo.TabIndex = 7;
			this.m_YValueInfo.Text = "Value:";
			// 
			// SigQualPlotControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.m_YValueInfo);
			this.Controls.Add(this.m_XLabelInfo);
			this.Controls.Add(this.m_GraphGroupBox);
			this.Controls.Add(this.m_LegendGroupBox);
			this.MinimumSize = new System.Drawing.Size(800, 250);
			this.Name = "SigQualPlotControl";
			this.Size = new System.Drawing.Size(1295, 620);
			this.Load += new System.EventHandler(this.SigQualSeriesPlotControl_Load);
			this.Resize += new System.EventHandler(this.SigQualSeriesPlotControl_Resize);
			this.m_LegendGroupBox.ResumeLayout(false);
			this.m_GraphGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
        #endregion Windows Form Designer generated code

		#region Constructor & Initialisation
		/// <summary>
		/// Constructor
		/// </summary>
		public SigQualPlotControl()
		{
			// The controls must exist before the application colours are applied to them.
			InitializeComponent();

			// Override the basic control colours with the defined application colours
			ApplicationColours.SetContainerControlColours(this);
		}

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Constructor & Initialisation
	}
}
