/*
 * Plots a scaled quality sum from USBL range observations against time, with one channel and one
 * legend checkbox per node-list key. Subscribe must run before any observation arrives, because
 * every plotted point's timestamp is converted through the stored time provider.
 * ReceiveNewUSBLRangeObservation creates a legend item and channel the first time it sees a key,
 * then buffers points in m_QBSumPoints. PublishPoints, which runs on the UI thread, moves the
 * buffers into the channels, zooms to fit and announces the time scale to linked plots. Legend
 * clicks are reported outward, and visibility is applied only through ChangeChannelVisible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.IDAT;
using Ixmebex.UIControls;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.ApplicationSettings;

namespace Ixmebex.DAT.TravelTimePlot
{
	public class QBSumPlotControl : UserControl
	{
		public event ChannelVisibleDelegate ChannelVisibleChangedEvent;
		/// <summary>
		/// Keys that already have a legend item and a channel, so each key creates them only once.
		/// </summary>
		private List<string>							m_QBSumObservationsSubscribedTo		= new List<string>();
		/// <summary>
		/// Points buffered per key until PublishPoints. The keys match the channel names given to
		/// the viewport.
		/// </summary>
		private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_QBSumPoints		= new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
		
		/// <summary>
		/// Set by Subscribe. While it is null, the first observation that passes the filter throws
		/// a NullReferenceException.
		/// </summary>
		private ITimeProvider m_TimeProvider;
		private const int m_ViewPortVerticalGap = 15;

		private const int MARKER_SIZE = 2;
		
#region TIME SCALE DECLARATIONS, HANDLERS AND METHODS -- Now publically  exposed for synchronization with other controls
		// Declaration of the scale callback delegate and scale change event reason publically exposed for configuring the time scales of other UI controls
		public event Scale_DateTime.ScaleChangedDelegate DateTimeScaleChangedEvent;
#endregion

		public QBSumPlotControl()
		{
			InitializeComponent();
			ApplicationColours.SetContainerControlColours	(this);

			// Hit tests on the viewport fill the time and value labels under the graph.
			m_ViewPortQBSum.HitTestExtraInfoEvent								+= new ViewPortWithDateTime.HitTestExtraInfoDelegate(m_ViewPortQBSum_HitTestInfoEvent);
		}

#region Public interface
		/// <summary>
		/// Clearing the subscribed keys as well means the next observation for any key rebuilds its
		/// legend item and channel.
		/// </summary>
		public void ClearGraphs()
		{
			m_ViewPortQBSum.RemoveAllChannels();
			
			m_QBSumObservationsSubscribedTo			.Clear();
			DATHelpers.ClearLegend(m_LegendFlowControl);
			m_QBSumPoints							.Clear();
		}

		public void Subscribe(ITimeProvider	time)
		{
			// Store the time provider used for time conversion
			m_TimeProvider	= time;
		}

		public void ReceiveNewUSBLRangeObservation(object sender, EventArgs ea, IDictionary<string, RefFrameProperties> uid2rfrm)
		{
			// Get the appropriate event args
			NewUSBLRangeObservationEventArgs	e	= ea as NewUSBLRangeObservationEventArgs;

			// Settings are reopened on every batch. With no settings file, only valid travel times
			// are plotted. bool.Parse throws if the stored text is not "true" or "false".
			var settings = ApplicationSerializer.Open(false);

			var plotValidOnly = true;

			if (settings != null)
			{
				plotValidOnly = (bool.Parse(settings.GetSettingsData("DataAnalysisTool", "PlotValidTravelTime")));
			}

			if (e == null)
			{
				return;
			}

			// Add all of the observations to the graphing control's data
			foreach (IUSBLRangeObs Dat in e.USBLRangeObservation)
			{
				// When plotValidOnly is true, observations whose travel time is invalid are
				// skipped entirely.
				if(!plotValidOnly || Dat.TravelTimeValid)
				{
					CommonTime	ct	= m_TimeProvider.ConvertToCommonTime(Dat.TimeStamp);

					string	sKeyName;
					Color	colour;

					// A false return skips the observation, so no legend item, channel or point is
					// created for it.
					if (RefFrameProperties.CreateNodeList(Dat.Nodes, uid2rfrm, out sKeyName, out colour))
					{
						if (!m_QBSumObservationsSubscribedTo.Contains(sKeyName))
						{
							// Add the legend item
							var checkbox = new BSMLegendItem();
							checkbox.Text		= sKeyName;
							// The tag keeps the full key, which CheckBox_CheckedChanged later
							// turns into a name with GetName.
							checkbox.CheckBox.Tag = sKeyName;
							checkbox.CheckBox.Checked = true;
							checkbox.CheckBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
							checkbox.Swatch.BackColor = colour;
							m_LegendFlowControl	.Controls.Add(checkbox);

							// Now add the viewing port channel
							try
							{
								// Add the viewing port channel
								var channel	= new GraphingChannelWithDateTime(
								    GraphingChannelWithDateTime.Content.Unknown,
								    true, true, true,
								    false, true,
								    sKeyName,
								    1.0f,
								    colour, colour, colour, 3.0f,
								    GraphingChannelWithDateTime.Style.LinesAndMarkers,
								    Orientation.Vertical, 2, false,
								    0.0f, 0.0f,
								    m_XScaleQBSum_DateTime,
								    m_YScaleQBSum_Base10,
								    m_TimeProvider.GetApproximateCommonTime().DateTime,
								    TimeSpan.Zero,
								    0.0,
								    0.0000000001,
								    false,
								    false);

								// Add the new channel to the graph
								m_ViewPortQBSum.AddChannel(channel);
							}
							catch (Exception ex)
							{
								// A failed channel is only logged. The key is still recorded
								// below, so creating it is not retried.
								WindowsEvent.Log(ex);
							}

							// Record the fact that we're displaying this data
							m_QBSumObservationsSubscribedTo.Add(sKeyName);
						}

						// Only positive travel times give a point. The sum is multiplied by 1e9 to
						// match the Y scale label "QJSum x 1E9", so a QJSum of 2.5e-9 plots as
						// 2.5.
						if(Dat.TravelTime.TotalMilliseconds > 0)
						{
							var val = Dat.QJSum * 1000000000;
							UpdateQBSum(sKeyName, ct.DateTime, val);
						}
					}
				}
			}
		}

		/// <summary>
		/// The checkbox does not hide the channel itself. It raises ChannelVisibleChangedEvent, and
		/// the change only reaches the graph through ChangeChannelVisible.
		/// </summary>
		private void CheckBox_CheckedChanged(object sender, EventArgs e)
		{
            StandardCheckBox	cb		= sender as StandardCheckBox;
            string			tagname	= null;

            if (RefFrameProperties.GetName(cb.Tag as string, out tagname))
            {
                NotifyChannelVisibleChange(tagname, cb.Checked);
            }
		}

		/// <summary>
		/// Matching is by substring, and only the first key containing sChName is changed. For
		/// example, "A" matches the key "A-B". The legend checkbox is then set to match in every
		/// case.
		/// </summary>
		public void ChangeChannelVisible(string sChName, bool bVisible)
		{
			foreach (string key in m_QBSumPoints.Keys)
			{
				if (key.Contains(sChName) == true)
				{
					GraphingChannelWithDateTime	graph	= m_ViewPortQBSum.GetChannel(key);

					if (graph == null)
						break;

					graph.ChannelVisible	= bVisible;
					m_ViewPortQBSum			.Refresh();
					break;
				}
			}

			DATHelpers.LegendItemChecked(m_LegendFlowControl, sChName, bVisible);
		}

		private void NotifyChannelVisibleChange(string sChName, bool bVisible)
		{

			// Checking for null stops the raise from failing when no one is subscribed.
			if (ChannelVisibleChangedEvent != null)
			{
				ChannelVisibleChangedEvent(sChName, bVisible);
			}
		}
#endregion
		public void PublishPoints(object sender, IList<EventArgs> eaList)
		{
			// A call from another thread is queued onto the UI thread with BeginInvoke and returns
			// at once, before anything is drawn.
			if (FormHelper.InvokeRequired(this))
			{
				FormHelper.BeginInvoke(this, new BaseSuperDelegate	(PublishPoints), sender, eaList );
				return;
			}

			// First add the measurement points to the graph
			foreach (string key in m_QBSumPoints.Keys)
			{
				// Load up the data into the graphs
				GraphingChannelWithDateTime	graph = m_ViewPortQBSum.GetChannel(key.ToString());

				// A key with no channel is skipped, so the other keys are still drawn.
				if (graph == null)
					continue;

				// The whole buffered list for the key is added, then the channel is sorted.
				graph.AddRange(m_QBSumPoints[key]);
				m_QBSumPoints[key].Clear();
				graph.Sort();
			}

			DATHelpers.SortLegend(m_LegendFlowControl);

			// Resize the scales to view all of the data
			m_ViewPortQBSum.ZoomToFit(true, true);

			// If we are subscrribed to the DateTimeScaleChangedEvent, then let them know
			if (DateTimeScaleChangedEvent != null)
			{
				// Announces the fitted time scale so linked plots can align to it.
				DateTimeScaleChangedEvent(m_XScaleQBSum_DateTime, new ScaleChangedEventArgs(ScaleChangeReason.StartAndSpanChanged));
			}
		}

		/// <summary>
		/// Each point gets a new ReferenceFrameUID and empty text fields. A key's list is created
		/// on its first point. An exception is logged and the point is dropped.
		/// </summary>
		private void UpdateQBSum(string uid, DateTime displaytime, double QBSum)
		{
			try
			{
				var point	= new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), string.Empty, displaytime, QBSum, string.Empty);

				if (!m_QBSumPoints.ContainsKey(uid))
					m_QBSumPoints.Add(uid, new List<GraphingChannelItemWithDateTime>());

				m_QBSumPoints[uid].Add(point);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}


#region UI Event handlers
		private void QbSumPlotControl_Load(object sender, EventArgs e)
		{
			// Runs the resize handler once on load so the scales are aligned before any real
			// resize.
			QBSumPlotControl_Resize(this, null);
		}

		private void QBSumPlotControl_Resize(object sender, EventArgs e)
		{
			// Set the XScale_DateTime to the bottom of the graph
			m_ViewPortQBSum.AlignScaleToSide(m_XScaleQBSum_DateTime, AnchorStyles.Bottom);
			m_ViewPortQBSum.AlignScaleToSide(m_YScaleQBSum_Base10, AnchorStyles.Left);
		}

		#region TIME SCALE DECLARATIONS, HANDLERS AND METHODS -- Now publically  exposed for synchronization with other controls
		/// <summary>
		/// Scale changes are passed on unchanged to controls that keep their time axes in step with
		/// this one.
		/// </summary>
		private void m_XScaleQBSum_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
		{
			// If we are subscrribed to the DateTimeScaleChangedEvent, then let them know
			if (DateTimeScaleChangedEvent != null)
			{
				DateTimeScaleChangedEvent(sender, ea);
			}
		}
		#endregion
		/// <summary>
		/// The Y scale has no outside listeners, so a change only repaints the viewport.
		/// </summary>
		private void m_YScaleQBSum_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
		{
			m_ViewPortQBSum.Refresh();
		}

		/// <summary>
		/// The channel name is turned into a display name for the value label.
		/// </summary>
		private void m_ViewPortQBSum_HitTestInfoEvent(string xInfo, string yInfo, string desc, string chname)
		{
			string name = String.Empty;

            RefFrameProperties.GetName(chname, out name);

			m_XLabelInfo.Text	= "Time: " + xInfo;
			m_YValueInfo.Text	= "Value: " + yInfo + " (" + name + ")";
		}

		/// <summary>
		/// Lets another plot apply its time window to this X scale.
		/// </summary>
		public void SetScale(DateTime start, TimeSpan span)
		{
			m_XScaleQBSum_DateTime.StartUnits = start;
			m_XScaleQBSum_DateTime.SpanUnits = span;
		}

		/// <summary>
		/// A pan or zoom inside the viewport is reported to linked plots as a Resized change of the
		/// X scale.
		/// </summary>
		private void m_ViewPortQBSum_ViewChangedEvent(object sender, EventArgs args)
		{
			if (DateTimeScaleChangedEvent != null)
			{
				DateTimeScaleChangedEvent(m_XScaleQBSum_DateTime, new ScaleChangedEventArgs(ScaleChangeReason.StartAndSpanChanged));
			}
		}
#endregion

#region Windows Forms Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		private Ixmebex.UIControls.Scale_Base10 m_YScaleQBSum_Base10;
		private System.Windows.Forms.FlowLayoutPanel m_LegendFlowControl;
		private System.Windows.Forms.GroupBox m_LegendGroupBox;
		private System.Windows.Forms.GroupBox m_GraphGroupBox;
		private Ixmebex.UIControls.StandardLabel m_XLabelInfo;
		private Ixmebex.UIControls.StandardLabel m_YValueInfo;
		private Ixmebex.UIControls.Scale_DateTime m_XScaleQBSum_DateTime;
		private Ixmebex.UIControls.ViewPortWithDateTime m_ViewPortQBSum;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_YScaleQBSum_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_LegendFlowControl = new System.Windows.Forms.FlowLayoutPanel();
            this.m_LegendGroupBox = new System.Windows.Forms.GroupBox();
            this.m_GraphGroupBox = new System.Windows.Forms.GroupBox();
            this.m_ViewPortQBSum = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_XScaleQBSum_DateTime = new Ixmebex.UIControls.Scale_DateTime();
            this.m_XLabelInfo = new Ixmebex.UIControls.StandardLabel();
            this.m_YValueInfo = new Ixmebex.UIControls.StandardLabel();
            this.m_LegendGroupBox.SuspendLayout();
            this.m_GraphGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_YScaleQBSum_Base10
            // 
            this.m_YScaleQBSum_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleQBSum_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleQBSum_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleQBSum_Base10.AllowUserInteraction = true;
            this.m_YScaleQBSum_Base10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_YScaleQBSum_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleQBSum_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleQBSum_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleQBSum_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleQBSum_Base10.GuideExtensionVisible = false;
            this.m_YScaleQBSum_Base10.GuideSize = 0.125D;
            this.m_YScaleQBSum_Base10.GuideUnits = 0D;
            this.m_YScaleQBSum_Base10.GuideVisible = false;
            this.m_YScaleQBSum_Base10.InvertMarkers = false;
            this.m_YScaleQBSum_Base10.Label = "QJSum x 1E9";
            this.m_YScaleQBSum_Base10.Location = new System.Drawing.Point(3, 26);
            this.m_YScaleQBSum_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleQBSum_Base10.MarkerLengthMajor = 16;
            this.m_YScaleQBSum_Base10.MarkerLengthMinor = 4;
            this.m_YScaleQBSum_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleQBSum_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleQBSum_Base10.MinSpanUnits = 1E-14D;
            this.m_YScaleQBSum_Base10.Name = "m_YScaleQBSum_Base10";
            this.m_YScaleQBSum_Base10.ReverseScale = true;
            this.m_YScaleQBSum_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleQBSum_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleQBSum_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleQBSum_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleQBSum_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleQBSum_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleQBSum_Base10.Size = new System.Drawing.Size(78, 524);
            this.m_YScaleQBSum_Base10.SpanUnits = 5D;
            this.m_YScaleQBSum_Base10.StartUnits = 0D;
            this.m_YScaleQBSum_Base10.TabIndex = 4;
            this.m_YScaleQBSum_Base10.Visited = false;
            this.m_YScaleQBSum_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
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
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortQBSum);
            this.m_GraphGroupBox.Controls.Add(this.m_XScaleQBSum_DateTime);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleQBSum_Base10);
            this.m_GraphGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GraphGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GraphGroupBox.Name = "m_GraphGroupBox";
            this.m_GraphGroupBox.Size = new System.Drawing.Size(993, 614);
            this.m_GraphGroupBox.TabIndex = 6;
            this.m_GraphGroupBox.TabStop = false;
            this.m_GraphGroupBox.Text = "Graph";
            // 
            // m_ViewPortQBSum
            // 
            this.m_ViewPortQBSum.AlternateLabelPosition = false;
            this.m_ViewPortQBSum.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortQBSum.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortQBSum.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortQBSum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortQBSum.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortQBSum.DisableContextMenu = false;
            this.m_ViewPortQBSum.DisableUserInteraction = false;
            this.m_ViewPortQBSum.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortQBSum.GridVisible = true;
            this.m_ViewPortQBSum.HitTestEvents = false;
            this.m_ViewPortQBSum.HitTestInformation = true;
            this.m_ViewPortQBSum.HitTestCompatiblityMode = false;
            this.m_ViewPortQBSum.Location = new System.Drawing.Point(81, 26);
            this.m_ViewPortQBSum.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortQBSum.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortQBSum.Name = "m_ViewPortQBSum";
            this.m_ViewPortQBSum.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortQBSum.Size = new System.Drawing.Size(895, 524);
            this.m_ViewPortQBSum.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            this.m_ViewPortQBSum.TabIndex = 8;
            this.m_ViewPortQBSum.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortQBSum.XCursor = -1;
            this.m_ViewPortQBSum.YCursor = -1;
            this.m_ViewPortQBSum.ZoomToFitOnRestore = true;
            this.m_ViewPortQBSum.ViewChangedEvent += m_ViewPortQBSum_ViewChangedEvent;
            // 
            // m_XScaleQBSum_DateTime
            // 
            this.m_XScaleQBSum_DateTime.AbbreviatedDateTime = true;
            this.m_XScaleQBSum_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScaleQBSum_DateTime.AbsoluteMinimumMarkerGapUnits = System.TimeSpan.Parse("00:00:00.0010000");
            this.m_XScaleQBSum_DateTime.AllowUserInteraction = true;
            this.m_XScaleQBSum_DateTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XScaleQBSum_DateTime.BackColor = System.Drawing.Color.Black;
            this.m_XScaleQBSum_DateTime.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleQBSum_DateTime.InvertMarkers = true;
            this.m_XScaleQBSum_DateTime.Label = "";
            this.m_XScaleQBSum_DateTime.Location = new System.Drawing.Point(81, 550);
            this.m_XScaleQBSum_DateTime.Margin = new System.Windows.Forms.Padding(0);
            this.m_XScaleQBSum_DateTime.MarkerLengthMajor = 16;
            this.m_XScaleQBSum_DateTime.MarkerLengthMinor = 4;
            this.m_XScaleQBSum_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScaleQBSum_DateTime.MinMarkerGapPixels = 20D;
            this.m_XScaleQBSum_DateTime.MinSpanUnits = System.TimeSpan.Parse("00:00:00.0100000");
            this.m_XScaleQBSum_DateTime.Name = "m_XScaleQBSum_DateTime";
            this.m_XScaleQBSum_DateTime.ReverseScale = false;
            this.m_XScaleQBSum_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScaleQBSum_DateTime.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleQBSum_DateTime.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleQBSum_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScaleQBSum_DateTime.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleQBSum_DateTime.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleQBSum_DateTime.Size = new System.Drawing.Size(895, 61);
            this.m_XScaleQBSum_DateTime.SpanUnits = System.TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScaleQBSum_DateTime.StartUnits = new System.DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScaleQBSum_DateTime.TabIndex = 7;
            this.m_XScaleQBSum_DateTime.Visited = false;
            this.m_XScaleQBSum_DateTime.ZoomReference = Ixmebex.UIControls.Scale_DateTime.ZoomReferencePoint.StartPoint;
            this.m_XScaleQBSum_DateTime.ScaleChangedEvent += new Ixmebex.UIControls.Scale_DateTime.ScaleChangedDelegate(this.m_XScaleQBSum_DateTime_ScaleChangedEvent);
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
            // QbSumPlotControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_YValueInfo);
            this.Controls.Add(this.m_XLabelInfo);
            this.Controls.Add(this.m_GraphGroupBox);
            this.Controls.Add(this.m_LegendGroupBox);
            this.MinimumSize = new System.Drawing.Size(800, 250);
            this.Name = "QBSumPlotControl";
            this.Size = new System.Drawing.Size(1295, 620);
            this.Load += new System.EventHandler(this.QbSumPlotControl_Load);
            this.Resize += new System.EventHandler(this.QBSumPlotControl_Resize);
            this.m_LegendGroupBox.ResumeLayout(false);
            this.m_GraphGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
