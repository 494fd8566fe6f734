/*
 * Buffers heading, pitch and roll readings per sensor and draws them in three stacked graphs that
 * share one time axis. ReceiveNewPRHObservation registers a sensor the first time its ID appears:
 * it adds a legend tick and creates one graph channel for each value that is valid. After that,
 * UpdatePRH appends each of the sensor's readings to the per-sensor lists. PublishPoints then
 * copies those lists into the channels on the control's thread and zooms each graph to fit.
 * ExportObs writes the buffered rows that fall inside the current time window, and ClearGraphs
 * resets channels, legend and lists together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Colours;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.IDAT;

namespace Ixmebex.DAT.TravelTimePlot
{
    public class PRHPlotControl : UserControl
    {
        /// <summary>
        /// Converts raw observation timestamps to display time. It must be set through Subscribe
        /// before the first observation arrives, because ReceiveNewPRHObservation calls it without
        /// a null check.
        /// </summary>
        private ITimeProvider m_TimeProvider = null;
        /// <summary>
        /// Base64 IDs of sensors that already have a legend item, in first-arrival order. That
        /// order is also the row order of ExportObs.
        /// </summary>
        private List<string> m_PRHObservationsSubscribedTo = new List<string>();

        /// <summary>
        /// Pixel gap used by the resize layout, both above the top graph and taken off the graph
        /// width.
        /// </summary>
        private const int m_ViewPortGap = 23;
        private const int MARKER_SIZE = 2;
        /// <summary>
        /// Layout unit for the resize code: five of them separate stacked graphs, and twelve are
        /// reserved from the height.
        /// </summary>
        private int m_Padding = 3;

        public event Scale_DateTime.ScaleChangedDelegate DateTimeScaleChangedEvent;

        /// <summary>
        /// Per-sensor readings keyed by base64 ID, appended in arrival order. PublishPoints copies
        /// these into the channels and ExportObs reads them, so they hold everything received from
        /// a sensor, its first reading included.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_Heading = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_Pitch = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_Roll = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();

        private IContainer components = null;
        private ViewPortWithDateTime m_ViewPortHeading;
        private ViewPortWithDateTime m_ViewPortRoll;
        private Scale_Base10 m_YScaleRoll_Base10;
        private GroupBox m_GraphGroupBox;
        private ViewPortWithDateTime m_ViewPortPitch;
        private Scale_Base10 m_YScalePitch_Base10;
        private Scale_DateTime m_XScalePRH_DateTime;
        private Scale_Base10 m_YScaleHeading_Base10;
        private StandardLabel m_XLabelInfo;
        private FlowLayoutPanel m_LegendFlowControl;
        private GroupBox m_LegendGroupBox;
        private StandardLabel m_YValueInfo;

        public PRHPlotControl()
        {
            InitializeComponent();

            ApplicationColours.SetContainerControlColours(this);
        }

        /// <summary>exports data to the stream writer provided</summary>
        public void ExportObs(StreamWriter csvStreamWriter)
        {
            // A null writer makes the export a no-op rather than an error.
            if (csvStreamWriter == null)
                return;

            try
            {
	            string line = "Timestamp";
                line += ",AHRSObs,Name";
                // A value column appears only if at least one sensor has buffered that value. For
                // example, with heading and roll data but no pitch data, the header is
                // "Timestamp,AHRSObs,Name,Heading,Roll".
                if(m_Heading.Count > 0)
                    line += ",Heading";
                if (m_Pitch.Count > 0)
	                line += ",Pitch";
                if (m_Roll.Count > 0)
                    line += ",Roll";
                line += "\r\n";

                csvStreamWriter.Write(line);

                foreach (string base64Key in m_PRHObservationsSubscribedTo)
                {
                    // Rows are driven by the heading list, so a sensor that has buffered pitch or
                    // roll but no heading produces no rows.
                    if(m_Heading.ContainsKey(base64Key))
                    {
                        for (int i = 0; i < m_Heading[base64Key].Count; i++)
                        {
                            DateTime time = m_Heading[base64Key][i].X;
                            // Keeps only readings inside the visible window [StartUnits,
                            // StartUnits + SpanUnits].
                            if (time >= m_XScalePRH_DateTime.StartUnits)
                            {
                                // Readings past the window end are skipped; the lists hold
                                // readings in arrival order, so later ones may still fall inside.
                                if (time > m_XScalePRH_DateTime.StartUnits + m_XScalePRH_DateTime.SpanUnits)
                                    continue;

                                // FFF drops trailing zeros, so 14:03:07.250 prints as
                                // "14:03:07.25" and a whole second prints with no fraction.
                                line = time.ToString("yyyy-MM-dd HH:mm:ss.FFF");
                                line += ",AHRSObs," + base64Key;
                                // Looks up each value at the same timestamp in its own dictionary
                                // and formats it to two decimals.
                                line += DATHelpers.GetValueStr(m_Heading, base64Key, time, "F2");
                                line += DATHelpers.GetValueStr(m_Pitch, base64Key, time, "F2");
                                line += DATHelpers.GetValueStr(m_Roll, base64Key, time, "F2");

                                line += "\r\n";

                                csvStreamWriter.Write(line);
                            }
                        }
                    }
                }

                // The flush is reached only when every row was written. Any exception skips it and
                // is logged instead of propagating to the caller.
                csvStreamWriter.Flush();
            }
            catch (Exception priv_e)
            {
                WindowsEvent.Log(priv_e, "[DAT]:[Frm] Unexpected exception thrown when exporting AHRS obs.", 51132);
            }
        }

        /// <summary>Clear the PRH graph</summary>
        public void ClearGraphs()
        {
            // Channels, legend, subscription list and buffers are cleared together. The next
            // reading from any sensor then counts as new and rebuilds its legend item and channels
            // from scratch.
            m_ViewPortHeading.RemoveAllChannels();
            m_ViewPortPitch.RemoveAllChannels();
            m_ViewPortRoll.RemoveAllChannels();
            m_PRHObservationsSubscribedTo.Clear();
            DATHelpers.ClearLegend(m_LegendFlowControl);

            m_Heading.Clear();
            m_Pitch.Clear();
            m_Roll.Clear();
        }

        public void Subscribe(ITimeProvider time)
        {
            m_TimeProvider = time;
        }

        /// <summary>Receive a new PRH observation and add to legend and graphs</summary>
        public void ReceiveNewPRHObservation(object sender, EventArgs ea, IDictionary<string, RefFrameProperties> uid2rfrm)
        {
            // Event arguments of any other type are silently ignored.
            NewPRHObservationEventArgs eaPRH = ea as NewPRHObservationEventArgs;

            if (eaPRH == null)
                return;

            foreach (IPitchRollHeadingObs PRHObservation in eaPRH.PRHObservation)
            {
                // Throws NullReferenceException if Subscribe has not supplied a time provider yet.
                CommonTime displayTime = m_TimeProvider.ConvertToCommonTime(PRHObservation.TimeStamp);

                string base64id = PRHObservation.SourceUID.ValueAsBase64String();
                if (base64id == null)
                    continue;

                //Has the graph been subscribed to yet?
                if (!m_PRHObservationsSubscribedTo.Contains(base64id))
                {
                    // Name and colour start as null and the default Color, and are passed by ref
                    // for GetName to fill from the sensor's reference-frame properties.
                    string name = null;
                    Color colour = default(Color);
                    RefFrameProperties.GetName(base64id, uid2rfrm, out name, out colour);

					var item = new BSMLegendItem();
					item.Text = name;
					// The tag carries the sensor ID so the checkbox handler can find this sensor's
					// channel in each graph.
					item.CheckBox.Tag = base64id;
					item.Swatch.BackColor = colour;
					// Checked is set before the handler is attached, so creating the item raises
					// no visibility change.
					item.CheckBox.Checked = true;
					item.CheckBox.CheckedChanged += new EventHandler( SignalLegendItem_CheckedChanged );
					m_LegendFlowControl.Controls.Add( item );

                    // The sensor is marked as subscribed before its channels are built. If
                    // building a channel throws, the readings still go to UpdatePRH.
                    m_PRHObservationsSubscribedTo.Add(base64id);

                    // A channel is created only for values valid in the sensor's first reading.
                    // Later values of a kind that had no channel are still buffered and exported,
                    // but PublishPoints finds no channel for them.
                    if (PRHObservation.HeadingValid)
	                {
		                try
		                {
			                // The channel is keyed by the sensor ID, uses the shared time scale
			                // and the heading Y scale, and takes this first reading's time
			                // and value as its preferred view.
			                var chart = new GraphingChannelWithDateTime(
				                GraphingChannelWithDateTime.Content.Heading,
				                true,
				                true,
				                true,
				                false,
				                true,
				                base64id,
				                1f,
				                colour,
				                colour,
				                colour,
				                3f,
				                GraphingChannelWithDateTime.Style.Markers,
				                Orientation.Vertical,
				                2,
				                false,
				                0.0f,
				                0.0f,
				                this.m_XScalePRH_DateTime,
				                this.m_YScaleHeading_Base10,
				                displayTime.DateTime,
				                TimeSpan.Zero,
				                PRHObservation.Heading,
				                0.1,
				                false,
				                false );
			                m_ViewPortHeading.AddChannel( chart );
		                }
		                catch ( Exception e )
		                {
			                WindowsEvent.Log(e);
		                }
	                }
                    if (PRHObservation.PitchValid)
                    {
                        try
                        {
	                        // Same construction as the heading channel, but on the pitch Y scale
	                        // with diamond markers.
	                        var chart = new GraphingChannelWithDateTime(
				                GraphingChannelWithDateTime.Content.Pitch,
				                true,
				                true,
				                true,
				                false,
				                true,
				                base64id,
				                1f,
				                colour,
				                colour,
				                colour,
				                3f,
				                GraphingChannelWithDateTime.Style.Markers,
				                Orientation.Vertical,
				                2,
				                false,
				                0.0f,
				                0.0f,
				                this.m_XScalePRH_DateTime,
				                this.m_YScalePitch_Base10,
				                displayTime.DateTime,
				                TimeSpan.Zero,
				                PRHObservation.Pitch,
				                0.1,
				                false,
				                false)
	                        {
		                        MarkerStyle = GraphingChannelWithDateTime.MarkerShape.Diamond
	                        };

	                        m_ViewPortPitch.AddChannel( chart );
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e);
                        }
                    }

                    if (PRHObservation.RollValid)
                    {
                        try
                        {
	                        // Same construction again, on the roll Y scale with diamond markers.
	                        var chart = new GraphingChannelWithDateTime(
				                GraphingChannelWithDateTime.Content.Roll,
				                true,
				                true,
				                true,
				                false,
				                true,
				                base64id,
				                1f,
				                colour,
				                colour,
				                colour,
				                3f,
				                GraphingChannelWithDateTime.Style.Markers,
				                Orientation.Vertical,
				                2,
				                false,
				                0.0f,
				                0.0f,
				                this.m_XScalePRH_DateTime,
				                this.m_YScaleRoll_Base10,
				                displayTime.DateTime,
				                TimeSpan.Zero,
				                PRHObservation.Roll,
				                0.1,
				                false,
				                false)
	                        {
		                        MarkerStyle = GraphingChannelWithDateTime.MarkerShape.Diamond
	                        };

	                        m_ViewPortRoll.AddChannel( chart );
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e);
                        }
                    }
                }

                // Every reading, the first included, updates the PRH information.
                UpdatePRH(base64id, displayTime, PRHObservation);
            }
        }

        /// <summary>Legend check box tick</summary>
        private void SignalLegendItem_CheckedChanged(object sender, EventArgs e)
        {
            // Only the legend checkboxes created in ReceiveNewPRHObservation reach here, each
            // tagged with its sensor ID.
            StandardCheckBox checkBox = sender as StandardCheckBox;

            if (checkBox != null)
            {
                // A sensor may lack a channel in some graphs, so each graph is checked and redrawn
                // independently.
                GraphingChannelWithDateTime channel = m_ViewPortHeading.GetChannel(checkBox.Tag as string);
                if (channel != null)
                {
                    channel.ChannelVisible = checkBox.Checked;
                    m_ViewPortHeading.Refresh();
                }

                channel = m_ViewPortPitch.GetChannel(checkBox.Tag as string);
                if (channel != null)
                {
                    channel.ChannelVisible = checkBox.Checked;
                    m_ViewPortPitch.Refresh();
                }

                channel = m_ViewPortRoll.GetChannel(checkBox.Tag as string);
                if (channel != null)
                {
                    channel.ChannelVisible = checkBox.Checked;
                    m_ViewPortRoll.Refresh();
                }
            }
        }

        /// <summary>Add a list of points to the graph</summary>
        public void PublishPoints(object sender, IList<EventArgs> eaList)
        {
            // When called off the control's thread, it queues itself with the same arguments and
            // returns, so the updates below always run on the control's thread.
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.PublishPoints), new object[] { sender, eaList });
                return;
            }

            //Sort the legend to alphabetical
            DATHelpers.SortLegend(m_LegendFlowControl);

            // Each channel is emptied and refilled from its buffered list, then sorted. Repeated
            // calls therefore replace the plotted points instead of adding duplicates.
            foreach (string key in m_Heading.Keys)
            {
                GraphingChannelWithDateTime channel = m_ViewPortHeading.GetChannel(key);
                if (channel != null)
                {
                    channel.Clear();
                    channel.AddRange(m_Heading[key]);
                    channel.Sort();
                }
            }
            // Rescales both axes of this graph to fit its current data.
            m_ViewPortHeading.ZoomToFit(true, true);

            foreach (string key in m_Pitch.Keys)
            {
                GraphingChannelWithDateTime channel = m_ViewPortPitch.GetChannel(key);
                if (channel != null)
                {
                    channel.Clear();
                    channel.AddRange(m_Pitch[key]);
                    channel.Sort();
                }
            }
            m_ViewPortPitch.ZoomToFit(true, true);

            foreach (string key in m_Roll.Keys)
            {
                GraphingChannelWithDateTime channel = m_ViewPortRoll.GetChannel(key);
                if (channel != null)
                {
                    channel.Clear();
                    channel.AddRange(m_Roll[key]);
                    channel.Sort();
                }
            }
            m_ViewPortRoll.ZoomToFit(true, true);
        }

        /// <summary>Update the PRH observation with the latest values</summary>
        private void UpdatePRH(string base64id, CommonTime displayTime, IPitchRollHeadingObs PRHObservation)
        {
            // Each value has its own try block, so a failure storing heading does not stop pitch
            // or roll from being stored.
            try
            {
                if (PRHObservation.HeadingValid)
                {
	                // Builds a bare point with a fresh UID and empty names. Only the time and
	                // value are read back, by PublishPoints and ExportObs.
	                var chart = new GraphingChannelItemWithDateTime(
		                new ReferenceFrameUID(),
		                "",
		                displayTime.DateTime,
		                PRHObservation.Heading,
		                "" );
                    // The list for a sensor is created lazily, on its first valid value of this
                    // kind.
                    if ( m_Heading.ContainsKey( base64id ) == false )
                        m_Heading.Add( base64id, new List<GraphingChannelItemWithDateTime>() );

                    m_Heading[ base64id ].Add( chart );
                }
            }
            catch (Exception e)
            {
	            WindowsEvent.Log(e);
            }

            try
            {
                if (PRHObservation.PitchValid)
                {
                    var chart = new GraphingChannelItemWithDateTime(
						 new ReferenceFrameUID(),
					     "", 
						 displayTime.DateTime, 
						 PRHObservation.Pitch, 
						 "");
					if (m_Pitch.ContainsKey(base64id) == false)
                        m_Pitch.Add(base64id, new List<GraphingChannelItemWithDateTime>());

                    m_Pitch[base64id].Add(chart);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            try
            {
                if (PRHObservation.RollValid)
                {
	                var chart = new GraphingChannelItemWithDateTime(
						new ReferenceFrameUID(),
						"", 
						displayTime.DateTime, 
						PRHObservation.Roll, 
						"");
                    if (m_Roll.ContainsKey(base64id) == false)
                        m_Roll.Add(base64id, new List<GraphingChannelItemWithDateTime>());

                    m_Roll[base64id].Add(chart);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Passes time-axis changes on with the original sender and arguments, so a parent can keep
        /// other plots in step.
        /// </summary>
        private void m_XScalePRH_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            if (DateTimeScaleChangedEvent != null)
                DateTimeScaleChangedEvent(sender, ea);
        }

        /// <summary>
        /// Runs the resize layout once at load so the graphs fit the control before any resize
        /// happens.
        /// </summary>
        private void PRHPlotControl_Load(object sender, EventArgs e)
        {
            PRHPlotControl_Resize(null, null);
        }

        private void m_YScaleHeading_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortHeading.Refresh();
        }

        private void m_YScalePitch_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortPitch.Refresh();
        }

        private void m_YScaleRoll_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortRoll.Refresh();
        }

        private void PRHPlotControl_Resize(object sender, EventArgs e)
        {
            // Width from the heading graph's left edge to the group box's right edge. With the
            // designer sizes, 993 − 81 = 912, and each graph is 912 − 23 = 889 wide.
            int gWidth = m_GraphGroupBox.Width - m_ViewPortHeading.Left ;
            // Splits the remaining height evenly between three graphs, using integer division.
            // With designer sizes: (614 − 23 − 61 − 36) / 3 = 164.
            int gHeight = (m_GraphGroupBox.Height - m_ViewPortGap - m_XScalePRH_DateTime.Height - m_Padding * 12) / 3;

            // Graphs start right of the Y scale (3 + 78 = 81). The heading graph sits 23 below the
            // group box top (3 + 23 = 26), giving tops of 26, 205 and 384 with 15-pixel gaps
            // between graphs.
            Rectangle rectHeading = new Rectangle(m_YScaleHeading_Base10.Right, m_GraphGroupBox.Top + m_ViewPortGap, gWidth - m_ViewPortGap, gHeight);
            Rectangle rectPitch = new Rectangle(rectHeading.Left, m_Padding * 5 + rectHeading.Bottom, gWidth - m_ViewPortGap, gHeight);
            Rectangle rectRoll = new Rectangle(rectHeading.Left, m_Padding * 5 + rectPitch.Bottom, gWidth - m_ViewPortGap, gHeight);

            m_ViewPortHeading.Bounds = rectHeading;
            m_ViewPortPitch.Bounds = rectPitch;
            m_ViewPortRoll.Bounds = rectRoll;

            m_ViewPortHeading.AlignScaleToSide(m_YScaleHeading_Base10, AnchorStyles.Left);
            m_ViewPortPitch.AlignScaleToSide(m_YScalePitch_Base10, AnchorStyles.Left);
            m_ViewPortRoll.AlignScaleToSide(m_YScaleRoll_Base10, AnchorStyles.Left);

            // The shared time scale is aligned under the bottom graph only, since all three graphs
            // use it.
            m_ViewPortRoll.AlignScaleToSide(m_XScalePRH_DateTime, AnchorStyles.Bottom);
        }

        /// <summary>
        /// All three graphs write into the same two labels, so the readout shows whichever graph
        /// was hit last.
        /// </summary>
        private void m_ViewPortHeading_HitTestInfoEvent(string xInfo, string yInfo)
        {
            m_XLabelInfo.Text = "Time: " + xInfo;
            m_YValueInfo.Text = "Value: " + yInfo;
        }

        private void m_ViewPortPitch_HitTestInfoEvent(string xInfo, string yInfo)
        {
            m_XLabelInfo.Text = "Time: " + xInfo;
            m_YValueInfo.Text = "Value: " + yInfo;
        }
        private void m_ViewPortRoll_HitTestInfoEvent(string xInfo, string yInfo)
        {
            m_XLabelInfo.Text = "Time: " + xInfo;
            m_YValueInfo.Text = "Value: " + yInfo;
        }

        /// <summary>
        /// Setting the shared time scale moves all three graphs at once, and each is redrawn to
        /// show the new window.
        /// </summary>
        public void SetScale(DateTime start, TimeSpan span)
        {
            m_XScalePRH_DateTime.StartUnits = start;
            m_XScalePRH_DateTime.SpanUnits = span;

            m_ViewPortHeading.Refresh();
            m_ViewPortPitch.Refresh();
            m_ViewPortRoll.Refresh();
        }

        /// <summary>
        /// Handles view changes from all three graphs. It reports them as a change of the shared
        /// time scale with reason ViewPort.
        /// </summary>
        private void m_ViewPort_ViewChangedEvent(object sender, EventArgs args)
        {
            if (DateTimeScaleChangedEvent != null)
                DateTimeScaleChangedEvent(m_XScalePRH_DateTime, new ScaleChangedEventArgs(ScaleChangeReason.StartAndSpanChanged));
        }

        private void m_ViewPortPitch_ViewChangedEvent(object sender, EventArgs args)
        {
            if (DateTimeScaleChangedEvent != null)
                DateTimeScaleChangedEvent(m_XScalePRH_DateTime, new ScaleChangedEventArgs(ScaleChangeReason.StartAndSpanChanged));
        }

        private void m_ViewPortRoll_ViewChangedEvent(object sender, EventArgs args)
        {
            if (DateTimeScaleChangedEvent != null)
                DateTimeScaleChangedEvent(m_XScalePRH_DateTime, new ScaleChangedEventArgs(ScaleChangeReason.StartAndSpanChanged));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls: three graphs sharing one time scale, each with its own Y
        /// scale. Every graph's view-change event is wired to the single shared handler, and each
        /// graph's hit-test event to its own readout handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ViewPortHeading = new ViewPortWithDateTime();
            this.m_ViewPortPitch = new ViewPortWithDateTime();
            this.m_ViewPortRoll = new ViewPortWithDateTime();
            this.m_XScalePRH_DateTime = new Scale_DateTime();
            this.m_YScaleHeading_Base10 = new Scale_Base10();
            this.m_YScalePitch_Base10 = new Scale_Base10();
            this.m_YScaleRoll_Base10 = new Scale_Base10();
            this.m_XLabelInfo = new StandardLabel();
            this.m_GraphGroupBox = new GroupBox();
            this.m_LegendFlowControl = new FlowLayoutPanel();
            this.m_LegendGroupBox = new GroupBox();
            this.m_YValueInfo = new StandardLabel();
            this.m_GraphGroupBox.SuspendLayout();
            this.m_LegendGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ViewPortHeading
            // 
            this.m_ViewPortHeading.AlternateLabelPosition = false;
            this.m_ViewPortHeading.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.m_ViewPortHeading.AxisColor = Color.SteelBlue;
            this.m_ViewPortHeading.BackColor = Color.Black;
            this.m_ViewPortHeading.BorderStyle = BorderStyle.FixedSingle;
            this.m_ViewPortHeading.BottomColor = Color.Black;
            this.m_ViewPortHeading.DisableContextMenu = false;
            this.m_ViewPortHeading.DisableUserInteraction = false;
            this.m_ViewPortHeading.Font = new Font("Arial", 8F);
            this.m_ViewPortHeading.GridVisible = true;
            this.m_ViewPortHeading.HitTestEvents = false;
            this.m_ViewPortHeading.HitTestInformation = true;
            this.m_ViewPortHeading.HitTestCompatiblityMode = false;
            this.m_ViewPortHeading.Location = new Point(81, 26);
            this.m_ViewPortHeading.MajorGridColor = Color.FromArgb(55, 55, 55);
            this.m_ViewPortHeading.Margin = new Padding(0);
            this.m_ViewPortHeading.Name = "m_ViewPortHeading";
            this.m_ViewPortHeading.SemiMajorGridColor = Color.FromArgb(35, 35, 35);
            this.m_ViewPortHeading.Size = new Size(895, 165);
            this.m_ViewPortHeading.SmoothingMode = SmoothingMode.None;
            this.m_ViewPortHeading.TabIndex = 2;
            this.m_ViewPortHeading.TopColor = Color.Black;
            this.m_ViewPortHeading.XCursor = -1;
            this.m_ViewPortHeading.YCursor = -1;
            this.m_ViewPortHeading.ZoomToFitOnRestore = true;
            this.m_ViewPortHeading.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortHeading.HitTestInfoEvent += new ViewPortWithDateTime.HitTestInfoDelegate(this.m_ViewPortHeading_HitTestInfoEvent);
            // 
            // m_ViewPortPitch
            // 
            this.m_ViewPortPitch.AlternateLabelPosition = false;
            this.m_ViewPortPitch.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.m_ViewPortPitch.AxisColor = Color.SteelBlue;
            this.m_ViewPortPitch.BackColor = Color.Black;
            this.m_ViewPortPitch.BorderStyle = BorderStyle.FixedSingle;
            this.m_ViewPortPitch.BottomColor = Color.Black;
            this.m_ViewPortPitch.DisableContextMenu = false;
            this.m_ViewPortPitch.DisableUserInteraction = false;
            this.m_ViewPortPitch.Font = new Font("Arial", 8F);
            this.m_ViewPortPitch.GridVisible = true;
            this.m_ViewPortPitch.HitTestEvents = false;
            this.m_ViewPortPitch.HitTestInformation = true;
            this.m_ViewPortPitch.HitTestCompatiblityMode = false;
            this.m_ViewPortPitch.Location = new Point(81, 206);
            this.m_ViewPortPitch.MajorGridColor = Color.FromArgb(55, 55, 55);
            this.m_ViewPortPitch.Margin = new Padding(0);
            this.m_ViewPortPitch.Name = "m_ViewPortPitch";
            this.m_ViewPortPitch.SemiMajorGridColor = Color.FromArgb(35, 35, 35);
            this.m_ViewPortPitch.Size = new Size(895, 162);
            this.m_ViewPortPitch.SmoothingMode = SmoothingMode.HighSpeed;
            this.m_ViewPortPitch.TabIndex = 2;
            this.m_ViewPortPitch.TopColor = Color.Black;
            this.m_ViewPortPitch.XCursor = -1;
            this.m_ViewPortPitch.YCursor = -1;
            this.m_ViewPortPitch.ZoomToFitOnRestore = true;
            this.m_ViewPortPitch.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortPitch.HitTestInfoEvent += new ViewPortWithDateTime.HitTestInfoDelegate(this.m_ViewPortPitch_HitTestInfoEvent);
            // 
            // m_ViewPortRoll
            // 
            this.m_ViewPortRoll.AlternateLabelPosition = false;
            this.m_ViewPortRoll.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.m_ViewPortRoll.AxisColor = Color.SteelBlue;
            this.m_ViewPortRoll.BackColor = Color.Black;
            this.m_ViewPortRoll.BorderStyle = BorderStyle.FixedSingle;
            this.m_ViewPortRoll.BottomColor = Color.Black;
            this.m_ViewPortRoll.DisableContextMenu = false;
            this.m_ViewPortRoll.DisableUserInteraction = false;
            this.m_ViewPortRoll.Font = new Font("Arial", 8F);
            this.m_ViewPortRoll.GridVisible = true;
            this.m_ViewPortRoll.HitTestEvents = false;
            this.m_ViewPortRoll.HitTestInformation = true;
            this.m_ViewPortRoll.HitTestCompatiblityMode = false;
            this.m_ViewPortRoll.Location = new Point(81, 388);
            this.m_ViewPortRoll.MajorGridColor = Color.FromArgb(55, 55, 55);
            this.m_ViewPortRoll.Margin = new Padding(0);
            this.m_ViewPortRoll.Name = "m_ViewPortRoll";
            this.m_ViewPortRoll.SemiMajorGridColor = Color.FromArgb(35, 35, 35);
            this.m_ViewPortRoll.Size = new Size(895, 162);
            this.m_ViewPortRoll.SmoothingMode = SmoothingMode.HighSpeed;
            this.m_ViewPortRoll.TabIndex = 2;
            this.m_ViewPortRoll.TopColor = Color.Black;
            this.m_ViewPortRoll.XCursor = -1;
            this.m_ViewPortRoll.YCursor = -1;
            this.m_ViewPortRoll.ZoomToFitOnRestore = true;
            this.m_ViewPortRoll.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortRoll.HitTestInfoEvent += new ViewPortWithDateTime.HitTestInfoDelegate(this.m_ViewPortRoll_HitTestInfoEvent);
            // 
            // m_XScalePRH_DateTime
            // 
            this.m_XScalePRH_DateTime.AbbreviatedDateTime = true;
            this.m_XScalePRH_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScalePRH_DateTime.AbsoluteMinimumMarkerGapUnits = TimeSpan.Parse("00:00:00.0010000");
            this.m_XScalePRH_DateTime.AllowUserInteraction = true;
            this.m_XScalePRH_DateTime.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.m_XScalePRH_DateTime.BackColor = Color.Black;
            this.m_XScalePRH_DateTime.ForeColor = Color.SteelBlue;
            this.m_XScalePRH_DateTime.InvertMarkers = true;
            this.m_XScalePRH_DateTime.Label = "";
            this.m_XScalePRH_DateTime.Location = new Point(81, 550);
            this.m_XScalePRH_DateTime.Margin = new Padding(0);
            this.m_XScalePRH_DateTime.MarkerLengthMajor = 16;
            this.m_XScalePRH_DateTime.MarkerLengthMinor = 4;
            this.m_XScalePRH_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScalePRH_DateTime.MinMarkerGapPixels = 18.507646560668945D;
            this.m_XScalePRH_DateTime.MinSpanUnits = TimeSpan.Parse("00:00:00.0100000");
            this.m_XScalePRH_DateTime.Name = "m_XScalePRH_DateTime";
            this.m_XScalePRH_DateTime.ReverseScale = false;
            this.m_XScalePRH_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScalePRH_DateTime.ScaleLinesColor = Color.SteelBlue;
            this.m_XScalePRH_DateTime.ScaleOrientation = Orientation.Horizontal;
            this.m_XScalePRH_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScalePRH_DateTime.ScaleTextColor = Color.SteelBlue;
            this.m_XScalePRH_DateTime.ScaleTextOrientation = Orientation.Horizontal;
            this.m_XScalePRH_DateTime.Size = new Size(895, 61);
            this.m_XScalePRH_DateTime.SpanUnits = TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScalePRH_DateTime.StartUnits = new DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScalePRH_DateTime.TabIndex = 3;
            this.m_XScalePRH_DateTime.Visited = false;
            this.m_XScalePRH_DateTime.ZoomReference = Scale_DateTime.ZoomReferencePoint.MidPoint;
            this.m_XScalePRH_DateTime.ScaleChangedEvent += new Scale_DateTime.ScaleChangedDelegate(this.m_XScalePRH_DateTime_ScaleChangedEvent);
            // 
            // m_YScaleHeading_Base10
            // 
            this.m_YScaleHeading_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleHeading_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleHeading_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleHeading_Base10.AllowUserInteraction = true;
            this.m_YScaleHeading_Base10.BackColor = Color.Black;
            this.m_YScaleHeading_Base10.ForeColor = Color.SteelBlue;
            this.m_YScaleHeading_Base10.GuideColor = Color.Orange;
            this.m_YScaleHeading_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleHeading_Base10.GuideExtensionVisible = false;
            this.m_YScaleHeading_Base10.GuideSize = 0.125D;
            this.m_YScaleHeading_Base10.GuideUnits = 0D;
            this.m_YScaleHeading_Base10.GuideVisible = false;
            this.m_YScaleHeading_Base10.InvertMarkers = false;
            this.m_YScaleHeading_Base10.Label = "Heading";
            this.m_YScaleHeading_Base10.Location = new Point(3, 26);
            this.m_YScaleHeading_Base10.Margin = new Padding(0);
            this.m_YScaleHeading_Base10.MarkerLengthMajor = 16;
            this.m_YScaleHeading_Base10.MarkerLengthMinor = 4;
            this.m_YScaleHeading_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleHeading_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleHeading_Base10.MinSpanUnits = 1E-09D;
            this.m_YScaleHeading_Base10.Name = "m_YScaleHeading_Base10";
            this.m_YScaleHeading_Base10.ReverseScale = true;
            this.m_YScaleHeading_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleHeading_Base10.ScaleLinesColor = Color.SteelBlue;
            this.m_YScaleHeading_Base10.ScaleOrientation = Orientation.Vertical;
            this.m_YScaleHeading_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleHeading_Base10.ScaleTextColor = Color.SteelBlue;
            this.m_YScaleHeading_Base10.ScaleTextOrientation = Orientation.Horizontal;
            this.m_YScaleHeading_Base10.Size = new Size(78, 165);
            this.m_YScaleHeading_Base10.SpanUnits = 5D;
            this.m_YScaleHeading_Base10.StartUnits = 0D;
            this.m_YScaleHeading_Base10.TabIndex = 4;
            this.m_YScaleHeading_Base10.Visited = false;
            this.m_YScaleHeading_Base10.ZoomReference = Scale_Base10.ZoomReferencePoint.MidPoint;
            // 
            // m_YScalePitch_Base10
            // 
            this.m_YScalePitch_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScalePitch_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScalePitch_Base10.AllowScaleUserInteraction = true;
            this.m_YScalePitch_Base10.AllowUserInteraction = true;
            this.m_YScalePitch_Base10.BackColor = Color.Black;
            this.m_YScalePitch_Base10.ForeColor = Color.SteelBlue;
            this.m_YScalePitch_Base10.GuideColor = Color.Orange;
            this.m_YScalePitch_Base10.GuideExtensionLineThickness = 5;
            this.m_YScalePitch_Base10.GuideExtensionVisible = false;
            this.m_YScalePitch_Base10.GuideSize = 0.125D;
            this.m_YScalePitch_Base10.GuideUnits = 0D;
            this.m_YScalePitch_Base10.GuideVisible = false;
            this.m_YScalePitch_Base10.InvertMarkers = false;
            this.m_YScalePitch_Base10.Label = "Pitch";
            this.m_YScalePitch_Base10.Location = new Point(3, 206);
            this.m_YScalePitch_Base10.Margin = new Padding(0);
            this.m_YScalePitch_Base10.MarkerLengthMajor = 16;
            this.m_YScalePitch_Base10.MarkerLengthMinor = 4;
            this.m_YScalePitch_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScalePitch_Base10.MinMarkerGapPixels = 15D;
            this.m_YScalePitch_Base10.MinSpanUnits = 1E-09D;
            this.m_YScalePitch_Base10.Name = "m_YScalePitch_Base10";
            this.m_YScalePitch_Base10.ReverseScale = true;
            this.m_YScalePitch_Base10.ScaleEndMarginPixels = 20;
            this.m_YScalePitch_Base10.ScaleLinesColor = Color.SteelBlue;
            this.m_YScalePitch_Base10.ScaleOrientation = Orientation.Vertical;
            this.m_YScalePitch_Base10.ScaleStartMarginPixels = 10;
            this.m_YScalePitch_Base10.ScaleTextColor = Color.SteelBlue;
            this.m_YScalePitch_Base10.ScaleTextOrientation = Orientation.Horizontal;
            this.m_YScalePitch_Base10.Size = new Size(78, 162);
            this.m_YScalePitch_Base10.SpanUnits = 5D;
            this.m_YScalePitch_Base10.StartUnits = 0D;
            this.m_YScalePitch_Base10.TabIndex = 4;
            this.m_YScalePitch_Base10.Visited = false;
            this.m_YScalePitch_Base10.ZoomReference = Scale_Base10.ZoomReferencePoint.MidPoint;
            // 
            // m_YScaleRoll_Base10
            // 
            this.m_YScaleRoll_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleRoll_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleRoll_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleRoll_Base10.AllowUserInteraction = true;
            this.m_YScaleRoll_Base10.BackColor = Color.Black;
            this.m_YScaleRoll_Base10.ForeColor = Color.SteelBlue;
            this.m_YScaleRoll_Base10.GuideColor = Color.Orange;
            this.m_YScaleRoll_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleRoll_Base10.GuideExtensionVisible = false;
            this.m_YScaleRoll_Base10.GuideSize = 0.125D;
            this.m_YScaleRoll_Base10.GuideUnits = 0D;
            this.m_YScaleRoll_Base10.GuideVisible = false;
            this.m_YScaleRoll_Base10.InvertMarkers = false;
            this.m_YScaleRoll_Base10.Label = "Roll";
            this.m_YScaleRoll_Base10.Location = new Point(3, 388);
            this.m_YScaleRoll_Base10.Margin = new Padding(0);
            this.m_YScaleRoll_Base10.MarkerLengthMajor = 16;
            this.m_YScaleRoll_Base10.MarkerLengthMinor = 4;
            this.m_YScaleRoll_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleRoll_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleRoll_Base10.MinSpanUnits = 1E-09D;
            this.m_YScaleRoll_Base10.Name = "m_YScaleRoll_Base10";
            this.m_YScaleRoll_Base10.ReverseScale = true;
            this.m_YScaleRoll_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleRoll_Base10.ScaleLinesColor = Color.SteelBlue;
            this.m_YScaleRoll_Base10.ScaleOrientation = Orientation.Vertical;
            this.m_YScaleRoll_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleRoll_Base10.ScaleTextColor = Color.SteelBlue;
            this.m_YScaleRoll_Base10.ScaleTextOrientation = Orientation.Horizontal;
            this.m_YScaleRoll_Base10.Size = new Size(78, 162);
            this.m_YScaleRoll_Base10.SpanUnits = 5D;
            this.m_YScaleRoll_Base10.StartUnits = 0D;
            this.m_YScaleRoll_Base10.TabIndex = 4;
            this.m_YScaleRoll_Base10.Visited = false;
            this.m_YScaleRoll_Base10.ZoomReference = Scale_Base10.ZoomReferencePoint.MidPoint;
            // 
            // m_XLabelInfo
            // 
            this.m_XLabelInfo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.m_XLabelInfo.AutoSize = true;
            this.m_XLabelInfo.BackColor = Color.Black;
            this.m_XLabelInfo.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_XLabelInfo.ForeColor = Color.SteelBlue;
            this.m_XLabelInfo.Location = new Point(1022, 562);
            this.m_XLabelInfo.Name = "m_XLabelInfo";
            this.m_XLabelInfo.Size = new Size(38, 15);
            this.m_XLabelInfo.TabIndex = 11;
            this.m_XLabelInfo.Text = "Time:";
            // 
            // m_GraphGroupBox
            // 
            this.m_GraphGroupBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortHeading);
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortRoll);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleRoll_Base10);
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortPitch);
            this.m_GraphGroupBox.Controls.Add(this.m_YScalePitch_Base10);
            this.m_GraphGroupBox.Controls.Add(this.m_XScalePRH_DateTime);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleHeading_Base10);
            this.m_GraphGroupBox.ForeColor = Color.SteelBlue;
            this.m_GraphGroupBox.Location = new Point(3, 3);
            this.m_GraphGroupBox.Name = "m_GraphGroupBox";
            this.m_GraphGroupBox.Size = new Size(993, 614);
            this.m_GraphGroupBox.TabIndex = 9;
            this.m_GraphGroupBox.TabStop = false;
            this.m_GraphGroupBox.Text = "Graph";
            // 
            // m_LegendFlowControl
            // 
            this.m_LegendFlowControl.Dock = DockStyle.Fill;
            this.m_LegendFlowControl.FlowDirection = FlowDirection.TopDown;
            this.m_LegendFlowControl.Location = new Point(3, 16);
            this.m_LegendFlowControl.Name = "m_LegendFlowControl";
            this.m_LegendFlowControl.Size = new Size(280, 537);
            this.m_LegendFlowControl.TabIndex = 5;
            this.m_LegendFlowControl.AutoScroll = true;
            // 
            // m_LegendGroupBox
            // 
            this.m_LegendGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right)));
            this.m_LegendGroupBox.Controls.Add(this.m_LegendFlowControl);
            this.m_LegendGroupBox.ForeColor = Color.SteelBlue;
            this.m_LegendGroupBox.Location = new Point(1002, 3);
            this.m_LegendGroupBox.Name = "m_LegendGroupBox";
            this.m_LegendGroupBox.Size = new Size(282, 556);
            this.m_LegendGroupBox.TabIndex = 8;
            this.m_LegendGroupBox.TabStop = false;
            this.m_LegendGroupBox.Text = "Legend";
            // 
            // m_YValueInfo
            // 
            this.m_YValueInfo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.m_YValueInfo.AutoSize = true;
            this.m_YValueInfo.BackColor = Color.Black;
            this.m_YValueInfo.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_YValueInfo.ForeColor = Color.SteelBlue;
            this.m_YValueInfo.Location = new Point(1022, 577);
            this.m_YValueInfo.Name = "m_YValueInfo";
            this.m_YValueInfo.Size = new Size(41, 15);
            this.m_YValueInfo.TabIndex = 10;
            this.m_YValueInfo.Text = "Value:";
            // 
            // PRHPlotControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.Controls.Add(this.m_GraphGroupBox);
            this.Controls.Add(this.m_XLabelInfo);
            this.Controls.Add(this.m_LegendGroupBox);
            this.Controls.Add(this.m_YValueInfo);
            this.MinimumSize = new Size(800, 250);
            this.Name = "PRHPlotControl";
            this.Size = new Size(1295, 620);
            this.Load += new EventHandler(this.PRHPlotControl_Load);
            this.Resize += new EventHandler(this.PRHPlotControl_Resize);
            this.m_GraphGroupBox.ResumeLayout(false);
            this.m_LegendGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
