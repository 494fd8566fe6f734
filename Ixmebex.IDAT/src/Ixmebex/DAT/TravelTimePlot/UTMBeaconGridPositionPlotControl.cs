/*
 * Collects beacon grid-position observations into per-channel point lists and plots them as
 * easting, northing and depth against time, with horizontal and vertical standard deviations on a
 * fourth QC viewport; all four viewports share one date-time X scale.
 * ReceiveNewGridPositionObservation names each observation's channel. The first time a name
 * appears, it creates a hidden legend item and seven graph channels. It then stages the points in
 * five dictionaries keyed by channel name, and PublishPoints later copies those lists into the
 * channels on the UI thread. Visibility is recomputed from three pieces of shared state: the
 * legend check boxes, the filter list and the ship-frame flag. ExportObs writes the staged points
 * that fall inside the current X scale window as CSV rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.Observations;
using Ixmebex.Colours;
using Ixmebex.UIControls;
using Ixmebex.IDAT;


namespace Ixmebex.DAT.TravelTimePlot
{
    /// <summary>
    /// User control that owns the four viewports, their scales, the legend and the staged point
    /// data; every method below reads or writes the same five point dictionaries.
    /// </summary>
    public class UTMBeaconGridPositionPlotControl : UserControl
    {
        /// <summary>
        /// Raised from the legend check box handler with the resolved channel name and the new
        /// checked state.
        /// </summary>
        public event ChannelVisibleDelegate ChannelVisibleChangedEvent;
        /// <summary>
        /// Raised when the shared time axis changes, and also when a viewport reports a view
        /// change, so an owner can keep other plots on the same time range.
        /// </summary>
        public event Scale_DateTime.ScaleChangedDelegate DateTimeScaleChangedEvent;

        // Members
        private ITimeProvider m_TimeProvider;  //Allows us to change time scales to a dat file
        /// <summary>
        /// Pixel gap used by the resize layout, both as the top offset of the first viewport and as
        /// the amount trimmed from each viewport's width.
        /// </summary>
        private const int m_ViewPortGap = 23;
        private const int MARKER_SIZE = 2;
		
        /// <summary>
        /// Base channel names (beacon name plus any filter abbreviation), in first-arrival order;
        /// it decides which names have already got channels and legend items, and the row order in
        /// ExportObs.
        /// </summary>
        private readonly List<string> m_GridPositionObservationsSubscribedTo = new List<string>();
        /// <summary>
        /// Filters whose abbreviation must appear in a channel name for that channel to be shown;
        /// while this list is empty, CheckChannelVisible returns false for every channel.
        /// </summary>
        private List<eFilterID> m_FilterList = new List<eFilterID>();
		/// <summary>
		/// Spacing unit for the resize layout: seven times it is reserved per gap in the height
		/// sum, and five times it separates stacked viewports.
		/// </summary>
		private int   m_Padding                                    = 3;

        /// <summary>
        /// Staged easting points per channel name, including the ' ShipFrame' variants; each list
        /// is appended in arrival order and only reaches the graph in PublishPoints.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_EastingGridPositionPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_NorthingGridPositionPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_DepthGridPositionPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        /// <summary>
        /// Keyed by base name plus ' HorizSD' (and ' VertSD' in the next field), matching the names
        /// of the QC channels so PublishPoints can look them up directly.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_HorizSDPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_VertSDPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();

        public UTMBeaconGridPositionPlotControl()
        {
            // Colours are applied after InitializeComponent so the child controls already exist
            // when the container colouring walks them.
            this.InitializeComponent();
            ApplicationColours.SetContainerControlColours(this);            
        }

        /// <summary>
        /// Exports all the grid position observations in the selected data bag. 
        /// </summary>
        /// <param name="csvStreamWriter">Where the CSV text file gets written</param>
        public void ExportObs(StreamWriter csvStreamWriter)
        {
            // With no writer there is nothing to export, so the method quietly does nothing.
            if (csvStreamWriter == null)
            {
                return;
            }
            try
            {
                // A header column is added only for series that hold at least one channel; each
                // data row below still calls GetValueStr for all five series.
                string dataBagString = "Timestamp";
                dataBagString += ",GridObs,Name";
                if (m_EastingGridPositionPoints.Count > 0)
                {
                    dataBagString += ",East";
                }
                if (m_NorthingGridPositionPoints.Count > 0)
                {
                    dataBagString += ",North";
                }
                if (m_DepthGridPositionPoints.Count > 0)
                {
                    dataBagString += ",Depth";
                }
                if (m_HorizSDPoints.Count > 0)
                {
                    dataBagString += ",Horizontal SD";
                }
                if (m_VertSDPoints.Count > 0)
                {
                    dataBagString += ",Depth SD";
                }
                dataBagString += "\r\n";
                csvStreamWriter.Write(dataBagString);   //Write header
                // Rows are driven by the easting times of each base name, so a name with no
                // easting points produces no rows, and ' ShipFrame' series never appear because
                // their names are not in this list.
                foreach (var kvp in m_GridPositionObservationsSubscribedTo)
                {
                    if (m_EastingGridPositionPoints.ContainsKey(kvp))
                    {
                        for (int i = 0; i < m_EastingGridPositionPoints[kvp].Count; i++)
                        {
                            var time = m_EastingGridPositionPoints[kvp][i].X; //This is the time
                            // Only points inside the visible window of the shared X scale are
                            // written. For example, with StartUnits 10:00 and SpanUnits 1 hour, a
                            // point at 10:30 is written and one at 09:59 is skipped.
                            if (time >= m_XScaleUTMPosition_DateTime.StartUnits)
                            {
                                // Points past the window end are skipped; the list holds
                                // points in the order they arrived, so later points may still
                                // fall inside the window.
                                if (time > m_XScaleUTMPosition_DateTime.StartUnits + m_XScaleUTMPosition_DateTime.SpanUnits)
                                {
                                    continue;
                                }                                
                                // FFF prints up to three fractional digits and drops trailing
                                // zeros, so 12:00:01.500 becomes '12:00:01.5'.
                                dataBagString = time.ToString("yyyy-MM-dd HH:mm:ss.FFF");
                                dataBagString += ",GridObs," + kvp;
                                dataBagString += DATHelpers.GetValueStr(m_EastingGridPositionPoints, kvp, time, "F2");
                                dataBagString += DATHelpers.GetValueStr(m_NorthingGridPositionPoints, kvp, time, "F2");
                                dataBagString += DATHelpers.GetValueStr(m_DepthGridPositionPoints, kvp, time, "F2");
                                // SD series are keyed with a suffix, so the lookup uses the base
                                // name plus ' HorizSD' or ' VertSD' at the same timestamp.
                                dataBagString += DATHelpers.GetValueStr(m_HorizSDPoints, kvp + " HorizSD", time, "F2");
                                dataBagString += DATHelpers.GetValueStr(m_VertSDPoints, kvp + " VertSD", time, "F2");
                                dataBagString += "\r\n";
                                csvStreamWriter.Write(dataBagString);   //this Writes the observation data
                            }
                        }
                    }
                }
                csvStreamWriter.Flush();
            }
            catch (Exception ex)
            {
                // Any failure stops the export part-way and is only logged, so the caller receives
                // no error and the file may hold a partial table.
                WindowsEvent.Log(ex, "[DAT]:[Frm] Unexpected exception thrown when exporting grid obs.", 51132);
            }
        }

        /// <summary>
        /// Clear all graph points
        /// </summary>
        public void ClearGraphs()
        {
            // Removes every graph channel, the legend items, the subscribed names and all staged
            // points; the filter list and ship-frame flag survive, so later data is shown under
            // the same settings.
            this.m_ViewPortUTMEastingGridPosition.RemoveAllChannels();
            this.m_ViewPortUTMNorthingGridPosition.RemoveAllChannels();
            this.m_ViewPortUTMDepthGridPosition.RemoveAllChannels();
            this.m_ViewPortQCGridPosition.RemoveAllChannels();
            this.m_GridPositionObservationsSubscribedTo.Clear();
            DATHelpers.ClearLegend(this.m_LegendFlowControl);
            this.m_DepthGridPositionPoints.Clear();
            this.m_EastingGridPositionPoints.Clear();
            this.m_NorthingGridPositionPoints.Clear();
            this.m_HorizSDPoints.Clear();
            this.m_VertSDPoints.Clear();
        }

		/// <summary>
		/// Allow us to move around our time scale to a dat file that we would be displaying Supplementary data for.
		/// </summary>
		/// <param name="time"></param>
		public void Subscribe(ITimeProvider time)
		{
            // Must be called before observations arrive, because ReceiveNewGridPositionObservation
            // converts every timestamp through this provider.
            m_TimeProvider = time;
		}
		
		/// <summary>
		/// Receives a new grid position observation and parses it into this graph control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="ea"></param>
		public void ReceiveNewGridPositionObservation(object sender, EventArgs ea, IDictionary<string, RefFrameProperties> uid2rfrm)
		{
			// Only NewGridPositionObservationEventArgs carry observations; any other argument type
			// is ignored.
			var args = ea as NewGridPositionObservationEventArgs;
			if (args == null)
			{
                return;
			}
			foreach (var slantRange in args.GridPositionObservation)
			{
                // Observations without both a valid X and a valid Y are skipped entirely,
                // including their Z and SD values.
                if(slantRange.XValid && slantRange.YValid)
                {
                    CommonTime ObservationTime = m_TimeProvider.ConvertToCommonTime(slantRange.TimeStamp);
                    string channelName = string.Empty;
                    // Name and colour default to empty and light grey, and
                    // RefFrameProperties.GetName may replace them from the uid-to-reference-frame
                    // map.
                    var channelColor = Color.LightGray;

                    //Get name from uids
                    var uid = slantRange.SourceUID.ValueAsBase64String();
                    if (uid != null)
                    {
                        RefFrameProperties.GetName(uid, uid2rfrm, out channelName, out channelColor);
                    }             
                    // Appending the filter abbreviation gives each filter of the same beacon its
                    // own channel name, so each gets its own legend entry and channels.
                    if (slantRange.Filter != default(eFilterID))
                    {
                        channelName += RefFrameProperties.GetFilterAbbrev(slantRange.Filter);
                    }

                    //Add to legend if not present
                    if (!m_GridPositionObservationsSubscribedTo.Contains(channelName))
                    {
                        // The new legend item starts checked but hidden; it first becomes visible
                        // when CheckChannelVisible runs, which happens on a filter list change or
                        // a ship-frame toggle.
                        var channelItem = new BSMLegendItem();
                        channelItem.Text = channelName;
                        channelItem.CheckBox.Tag = channelName;
                        channelItem.CheckBox.Checked = true;
                        channelItem.CheckBox.CheckedChanged += CheckBox_CheckedChanged;
                        channelItem.Swatch.BackColor = channelColor;
                        channelItem.Visible = false;
                        m_LegendFlowControl.Controls.Add(channelItem);
                        
                        // Each channel group is created in its own try block, so a failure in one
                        // is logged and the other viewports still receive their channels.
                        try
                        {
                            //Add East & North channels
                            GraphingChannelWithDateTime gChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, true, true, true, false, true, channelName, 1.0f, channelColor, channelColor, channelColor, 3.0f, GraphingChannelWithDateTime.Style.LinesAndMarkers, Orientation.Vertical, 2, false, 0, 0, m_XScaleUTMPosition_DateTime, m_YScaleEastGridPosition_Base10);
                            gChannel.MarkerStyle = RefFrameProperties.GetMarker(slantRange.Filter);
                            m_ViewPortUTMEastingGridPosition.AddChannel(gChannel);
                            gChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, true, true, true, false, true, channelName, 1.0f, channelColor, channelColor, channelColor, 3.0f, GraphingChannelWithDateTime.Style.LinesAndMarkers, Orientation.Vertical, 2, false, 0, 0, m_XScaleUTMPosition_DateTime, m_YScaleNorthGridPosition_Base10);
                            gChannel.MarkerStyle = RefFrameProperties.GetMarker(slantRange.Filter);
                            m_ViewPortUTMNorthingGridPosition.AddChannel(gChannel);
                        }
                        catch (Exception myE)
                        {
                            WindowsEvent.Log(myE);
                        }
                        try
                        {
                            GraphingChannelWithDateTime gChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, true, true, true, false, true, channelName, 1.0f, channelColor, channelColor, channelColor, 3.0f, GraphingChannelWithDateTime.Style.LinesAndMarkers, Orientation.Vertical, 2, false, 0, 0, m_XScaleUTMPosition_DateTime, m_YScaleDepthGridPosition_Base10);
                            gChannel.MarkerStyle = RefFrameProperties.GetMarker(slantRange.Filter);
                            m_ViewPortUTMDepthGridPosition.AddChannel(gChannel);
                        }
                        catch (Exception myE)
                        {
                            WindowsEvent.Log(myE);
                        }

                        try
                        {
                            //Add shipframe channel
                            GraphingChannelWithDateTime gChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, m_bShipFrame, true, true, false, true, channelName + " ShipFrame", 1.0f, channelColor, channelColor, channelColor, 3.0f, GraphingChannelWithDateTime.Style.LinesAndMarkers, Orientation.Vertical, 2, false, 0, 0, m_XScaleUTMPosition_DateTime, m_YScaleEastGridPosition_Base10);
                            gChannel.MarkerStyle = RefFrameProperties.GetMarker(slantRange.Filter);
                            m_ViewPortUTMEastingGridPosition.AddChannel(gChannel);
                            gChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, m_bShipFrame, true, true, false, true, channelName + " ShipFrame", 1.0f, channelColor, channelColor, channelColor, 3.0f, GraphingChannelWithDateTime.Style.LinesAndMarkers, Orientation.Vertical, 2, false, 0, 0, m_XScaleUTMPosition_DateTime, m_YScaleNorthGridPosition_Base10);
                            gChannel.MarkerStyle = RefFrameProperties.GetMarker(slantRange.Filter);
                            m_ViewPortUTMNorthingGridPosition.AddChannel(gChannel);
                        }
                        catch (Exception myE)
                        {
                            WindowsEvent.Log(myE);
                        }
                        try
                        {
                            GraphingChannelWithDateTime gChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, m_bShipFrame, true, true, false, true, channelName + " ShipFrame", 1.0f, channelColor, channelColor, channelColor, 3.0f, GraphingChannelWithDateTime.Style.LinesAndMarkers, Orientation.Vertical, 2, false, 0, 0, m_XScaleUTMPosition_DateTime, m_YScaleDepthGridPosition_Base10);
                            gChannel.MarkerStyle = RefFrameProperties.GetMarker(slantRange.Filter);
                            m_ViewPortUTMDepthGridPosition.AddChannel(gChannel);
                        }
                        catch (Exception myE)
                        {
                            WindowsEvent.Log(myE);
                        }

                        try
                        {
                            // Both SD channels go on the one QC viewport and share its Y scale,
                            // told apart by the ' HorizSD' and ' VertSD' suffixes.
                            GraphingChannelWithDateTime gChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, true, true, true, false, true, channelName + " HorizSD", 1.0f, channelColor, channelColor, channelColor, 3.0f, GraphingChannelWithDateTime.Style.LinesAndMarkers, Orientation.Vertical, 2, false, 0, 0, m_XScaleUTMPosition_DateTime, m_YScaleQCGridPosition_Base10);
                            gChannel.MarkerStyle = RefFrameProperties.GetMarker(slantRange.Filter);
                            m_ViewPortQCGridPosition.AddChannel(gChannel);
                        }
                        catch (Exception myE)
                        {
                            WindowsEvent.Log(myE);
                        }
                        try
                        {
                            GraphingChannelWithDateTime gChannel = new GraphingChannelWithDateTime(GraphingChannelWithDateTime.Content.Unknown, true, true, true, false, true, channelName + " VertSD", 1.0f, channelColor, channelColor, channelColor, 3.0f, GraphingChannelWithDateTime.Style.LinesAndMarkers, Orientation.Vertical, 2, false, 0, 0, m_XScaleUTMPosition_DateTime, m_YScaleQCGridPosition_Base10);
                            gChannel.MarkerStyle = RefFrameProperties.GetMarker(slantRange.Filter);
                            m_ViewPortQCGridPosition.AddChannel(gChannel);
                        }
                        catch (Exception myE)
                        {
                            WindowsEvent.Log(myE);
                        }

                        // The name is recorded only after all channels were attempted, so a repeat
                        // observation never builds a second set.
                        m_GridPositionObservationsSubscribedTo.Add(channelName);
                    }                   
                    // Pull Data then update graphs
                    var EastPos = slantRange.X;
                    var NorthPos = slantRange.Y;
                    var DepthPos = slantRange.Z;
                    // With parent X and Y valid, absolute position is observation plus parent. For
                    // example, X 12.5 and ParentX 400000 store an easting of 400012.5, while the
                    // ship-frame series keeps 12.5.
                    if (slantRange.ParentXValid && slantRange.ParentYValid)
                    {
                        //We have a UTM Zone, just add current position
                        UpdateEastingGridPos(channelName, ObservationTime, EastPos + slantRange.ParentX);
                        UpdateNorthingGridPos(channelName, ObservationTime, NorthPos + slantRange.ParentY);
                        // Depth is stored negated, so Z 120 with ParentZ 5 is stored as -125.
                        UpdateDepthGridPos(channelName, ObservationTime, -(DepthPos + slantRange.ParentZ));
                        UpdateHorizSD(channelName + " HorizSD", ObservationTime, slantRange.HorizontalPositionSD);
                        UpdateVertSD(channelName + " VertSD", ObservationTime, slantRange.VerticalPositionSD);

                        UpdateEastingGridPos(channelName + " ShipFrame", ObservationTime, EastPos);
                        UpdateNorthingGridPos(channelName + " ShipFrame", ObservationTime, NorthPos);
                        UpdateDepthGridPos(channelName + " ShipFrame", ObservationTime, -DepthPos);
                    }
                    else if (!slantRange.ZValid || slantRange.UTMZone != null)
                    {
                        // Both coordinates must lie between 10000 and 100000000 to be staged. For
                        // example, easting 350000 and northing 6500000 pass, while easting 500
                        // drops the whole observation.
                        if (EastPos < 10000 || EastPos > 100000000 || NorthPos < 10000 || NorthPos > 100000000)
                        {
                            // hold off for now to try catch of old position in tte
                        } else { 
                            UpdateNorthingGridPos(channelName, ObservationTime, NorthPos);
                            UpdateEastingGridPos(channelName, ObservationTime, EastPos);
                            if (slantRange.ZValid)
                                UpdateDepthGridPos(channelName, ObservationTime, -DepthPos);
                        }
                    }
                    else
                    {
                        // Remaining case: no parent position, a valid Z and no UTM zone. The
                        // values are relative, so they feed only the SD and ship-frame series.
                        UpdateHorizSD(channelName + " HorizSD", ObservationTime, slantRange.HorizontalPositionSD);
                        UpdateVertSD(channelName + " VertSD", ObservationTime, slantRange.VerticalPositionSD);

                        UpdateEastingGridPos(channelName + " ShipFrame", ObservationTime, EastPos);
                        UpdateNorthingGridPos(channelName + " ShipFrame", ObservationTime, NorthPos);
                        UpdateDepthGridPos(channelName + " ShipFrame", ObservationTime, -DepthPos);
                    }
                }
			}
		}

        /// <summary>
        /// Sets the visibility of the specified channel
        /// </summary>
        /// <param name="sender">The relevant check box.</param>
        /// <param name="e">Not used.</param>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The tag holds the channel name set when the legend item was created.
            var box = sender as StandardCheckBox;
            string name = null;
            // The event is raised only when RefFrameProperties.GetName resolves the tagged name.
            if (RefFrameProperties.GetName(box.Tag as string, out name))
            {
                // Nothing here changes a channel; the change shows only if a handler of
                // ChannelVisibleChangedEvent acts on it.
                NotifyChannelVisibleChange(name, box.Checked);
            }
        }

        /// <summary>
        /// Used to programattically change the visibility of a channel. This does not affect whether the 
        /// check box is checked.
        /// </summary>
        /// <param name="sChName">The channel name used to determine which channels to change the visibility.</param>
        /// <param name="bVisible">The visible state to change the channels to.</param>
        public void ChangeChannelVisible(string sChName, bool bVisible)
        {
            // Names are matched by substring, so a base name reaches its ' ShipFrame', ' HorizSD'
            // and ' VertSD' series as well.
            foreach (var key in m_EastingGridPositionPoints.Keys)
            {
                if (key.Contains(sChName))
                {
                    var chan = this.m_ViewPortUTMEastingGridPosition.GetChannel(key);
                    if (chan != null)
                    {
                        // Position channels are changed only when they belong to the frame now
                        // shown, so a ship-frame series stays hidden while absolute positions are
                        // displayed, and the reverse.
                        if (chan.Name.Contains("ShipFrame"))
                        {
                            if (m_bShipFrame)
                                chan.ChannelVisible = bVisible;
                        }
                        else
                        {
                            if (!m_bShipFrame)
                                chan.ChannelVisible = bVisible;
                        }
                    }
                }
            }
            foreach (var key in m_NorthingGridPositionPoints.Keys)
            {
                if (key.Contains(sChName))
                {
                    var chan = this.m_ViewPortUTMNorthingGridPosition.GetChannel(key);
                    if (chan != null)
                    {
                        if (chan.Name.Contains("ShipFrame"))
                        {
                            if (m_bShipFrame)
                                chan.ChannelVisible = bVisible;
                        }
                        else
                        {
                            if (!m_bShipFrame)
                                chan.ChannelVisible = bVisible;
                        }
                    }
                }
            }
            foreach (var key in m_DepthGridPositionPoints.Keys)
            {
                if (key.Contains(sChName))
                {
                    var chan = this.m_ViewPortUTMDepthGridPosition.GetChannel(key);
                    if (chan != null)
                    {
                        if (chan.Name.Contains("ShipFrame"))
                        {
                            if (m_bShipFrame)
                                chan.ChannelVisible = bVisible;
                        }
                        else
                        {
                            if (!m_bShipFrame)
                                chan.ChannelVisible = bVisible;
                        }
                    }
                }
            }
            // SD channels have no ship-frame variant, so they follow the requested state in either
            // frame.
            foreach (var key in m_HorizSDPoints.Keys)
            {
                if (key.Contains(sChName))
                {
                    var chan = this.m_ViewPortQCGridPosition.GetChannel(key);
                    if (chan != null)
                    {
                        chan.ChannelVisible = bVisible;
                    }
                }
            }
            foreach (var key in m_VertSDPoints.Keys)
            {
                if (key.Contains(sChName))
                {
                    var chan = this.m_ViewPortQCGridPosition.GetChannel(key);
                    if (chan != null)
                    {
                        chan.ChannelVisible = bVisible;
                    }
                }
            }
            // Updates the legend for the name, then re-fits every viewport so the axes follow the
            // channels that remain visible.
            DATHelpers.LegendItemChecked(m_LegendFlowControl, sChName, bVisible);
            this.m_ViewPortUTMEastingGridPosition.ZoomToFit(false, true);
            this.m_ViewPortUTMNorthingGridPosition.ZoomToFit(false, true);
            this.m_ViewPortUTMDepthGridPosition.ZoomToFit(false, true);
            this.m_ViewPortQCGridPosition.ZoomToFit(false, true);
        }

        /// <summary>
        /// Notifies handlers to the ChannelVisibleChangedEvent that a channel has changed visibility.
        /// </summary>
        /// <param name="sChName">The channel that has changed visibility.</param>
        /// <param name="bVisible">The new visible state.</param>
        private void NotifyChannelVisibleChange(string sChName, bool bVisible)
        {
            // The null check covers the case with no subscribers, since raising an event with no
            // handlers would throw.
            if (this.ChannelVisibleChangedEvent != null)
                this.ChannelVisibleChangedEvent(sChName, bVisible);
        }

		/// <summary>
		/// This adds our temp points to the graph control as well as refreshes the control. Note: Don't call this repeatedly,(like for every data point your adding),
		/// because it's not very efficient. Ideally store all your data in a temp queue or some sort of data structure, then call this function to plot 
		/// all those points which have not been added yet.
		/// </summary>
		public void PublishPoints(object sender, IList<EventArgs> eaList)
		{
            // Callers may raise this from a worker thread; the call is re-posted to the UI thread
            // and this invocation returns at once.
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.PublishPoints), sender, eaList);
                return;
            }

			// Each channel is emptied and refilled from the staged list of the same name, which export
			// still reads, so a repeated call adds no duplicates; it is then re-sorted, since points
			// were staged in arrival order.
			foreach (var key in m_EastingGridPositionPoints.Keys)
			{
				var chan = this.m_ViewPortUTMEastingGridPosition.GetChannel(key);
				if (chan == null)
				{
					// A missing channel skips only this key; later series, the legend sort and
					// the zoom still run.
					continue;
				}
				chan.Clear();
				chan.AddRange(m_EastingGridPositionPoints[key]);
                chan.Sort();
			}
            foreach (var key in m_NorthingGridPositionPoints.Keys)
            {
                var chan = this.m_ViewPortUTMNorthingGridPosition.GetChannel(key);
                if (chan == null)
                {
                    continue;
                }
                chan.Clear();
                chan.AddRange(m_NorthingGridPositionPoints[key]);
                chan.Sort();
            }
            foreach (var key in m_DepthGridPositionPoints.Keys)
            {
                var chan = this.m_ViewPortUTMDepthGridPosition.GetChannel(key);
                if (chan == null)
                {
                    continue;
                }
                chan.Clear();
                chan.AddRange(m_DepthGridPositionPoints[key]);
                chan.Sort();
            }
            foreach (var key in m_HorizSDPoints.Keys)
            {
                var chan = this.m_ViewPortQCGridPosition.GetChannel(key);
                if (chan == null)
                {
                    continue;
                }
                chan.Clear();
                chan.AddRange(m_HorizSDPoints[key]);
                chan.Sort();
            }
            foreach (var key in m_VertSDPoints.Keys)
            {
                var chan = this.m_ViewPortQCGridPosition.GetChannel(key);
                if (chan == null)
                {
                    continue;
                }
                chan.Clear();
                chan.AddRange(m_VertSDPoints[key]);
                chan.Sort();
            }
            DATHelpers.SortLegend(m_LegendFlowControl);
            // Fits with ZoomToFit(true, true), where visibility changes use ZoomToFit(false,
            // true).
            this.m_ViewPortUTMEastingGridPosition.ZoomToFit(true, true);
            this.m_ViewPortUTMNorthingGridPosition.ZoomToFit(true, true);
            this.m_ViewPortUTMDepthGridPosition.ZoomToFit(true, true);
            this.m_ViewPortQCGridPosition.ZoomToFit(true, true);
        }

        /// <summary>
        /// Pull out the easting position from the beacon. 
        /// </summary>
        private void UpdateEastingGridPos(string sName, CommonTime time, double EastingPos)
        {
            try
            {
                // Easting values outside the open range -10000 to 100000000 are dropped without
                // logging; the three position methods differ only in series and range.
                if (EastingPos > -10000.0 && EastingPos < 100000000.0)
                {
                    // The point carries a new ReferenceFrameUID and empty labels; only time and
                    // value are used when plotting.
                    var newSortedPoint = new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), "", time.DateTime, EastingPos, "");
                    if (!m_EastingGridPositionPoints.ContainsKey(sName))
                        m_EastingGridPositionPoints.Add(sName, new List<GraphingChannelItemWithDateTime>());
                    m_EastingGridPositionPoints[sName].Add(newSortedPoint);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Pull out the Northing position from the beacon. 
        /// </summary>
        private void UpdateNorthingGridPos(string sName, CommonTime time, double NorthingPos)
        {
            try
            {
                if (NorthingPos > -10000.0 && NorthingPos < 100000000.0)
                {
                    var newSortedPoint = new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), "", time.DateTime, NorthingPos, "");
                    if (!m_NorthingGridPositionPoints.ContainsKey(sName))
                        m_NorthingGridPositionPoints.Add(sName, new List<GraphingChannelItemWithDateTime>());
                    m_NorthingGridPositionPoints[sName].Add(newSortedPoint);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Pull out the Depth position from the beacon. 
        /// </summary>
        private void UpdateDepthGridPos(string sName, CommonTime time, double DepthPos)
        {
            try
            {
                // Depth is kept while its magnitude is under 100000, so both positive and negated
                // depths pass.
                if (Math.Abs(DepthPos) < 100000.0)
                {
                    var newSortedPoint = new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), "", time.DateTime, DepthPos, "");
                    if (!m_DepthGridPositionPoints.ContainsKey(sName))
                        m_DepthGridPositionPoints.Add(sName, new List<GraphingChannelItemWithDateTime>());
                    m_DepthGridPositionPoints[sName].Add(newSortedPoint);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Stages a horizontal SD point labelled 'H'; values whose magnitude is 100 or more are
        /// dropped.
        /// </summary>
        private void UpdateHorizSD(string sName, CommonTime time, double SD)
        {
            try
            {
                if (Math.Abs(SD) < 100.0)
                {
                    var newSortedPoint = new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), "", time.DateTime, SD, "H");
                    if (!m_HorizSDPoints.ContainsKey(sName))
                        m_HorizSDPoints.Add(sName, new List<GraphingChannelItemWithDateTime>());
                    m_HorizSDPoints[sName].Add(newSortedPoint);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Same as UpdateHorizSD for the vertical series, with the point labelled 'V'.
        /// </summary>
        private void UpdateVertSD(string sName, CommonTime time, double SD)
        {
            try
            {
                if (Math.Abs(SD) < 100.0)
                {
                    var newSortedPoint = new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), "", time.DateTime, SD, "V");
                    if (!m_VertSDPoints.ContainsKey(sName))
                        m_VertSDPoints.Add(sName, new List<GraphingChannelItemWithDateTime>());
                    m_VertSDPoints[sName].Add(newSortedPoint);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Passes date-time scale changes on to subscribers.
        /// </summary>
        private void m_ScaleUTMPosition_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            // Forwards the shared time axis change unchanged, with the original sender and
            // arguments.
            if (this.DateTimeScaleChangedEvent != null)
            {
                this.DateTimeScaleChangedEvent(sender, ea);
            }
        }
        private void m_YScaleGridPosition_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortUTMEastingGridPosition.Refresh();  //Update our graph to use the new values
        }
        private void m_YScaleDepthGridPosition_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortUTMDepthGridPosition.Refresh();  //Update our graph to use the new values
        }
        private void m_ScaleNorthGridPosition_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortUTMNorthingGridPosition.Refresh();  //Update our graph to use the new values
        }

        private void m_ViewPortUTMGridPosition_HitTestInfoEvent(string xInfo, string yInfo, string desc, string chname)
        {
            // All four viewports report hover information here, so the labels show the most recent
            // point under the cursor in any of them.
            m_XLabelInfo.Text               = "Time: " + xInfo;
            m_YValueInfo.Text               = "Value: "+ yInfo + " (" + chname + ")";
        }

        // --------------------------
        // private methods
        // --------------------------
        private void GridPositionPlotControl_Load(object sender, EventArgs e)
        {
            // Runs the layout once on load with null arguments; the resize handler does not use
            // them.
            GridPositionPlotControl_Resize(null, null);
        }

        private void GridPositionPlotControl_Resize(object sender, EventArgs e)
        {
            // Some simple positioning calcualations
            int descWidth       = m_EastingGroupBox.Width - this.m_ViewPortUTMEastingGridPosition.Left;
            // Height units for the stack: three gaps of (23 + 3*7) are removed and the rest split
            // into sevenths. With a group box height of 614, (614 - 132) / 7 = 68.
            int viewHeight      = (m_EastingGroupBox.Height - (3 * (m_ViewPortGap + (m_Padding * 7)))) / 7;

            // Position viewports each take two units (136 pixels at height 614), stacked 15 pixels
            // apart starting 23 pixels below the group box top.
            Rectangle rect1     = new Rectangle(this.m_YScaleEastGridPosition_Base10.Right, m_EastingGroupBox.Top + m_ViewPortGap, descWidth - m_ViewPortGap, viewHeight * 2);
            Rectangle rect2     = new Rectangle(rect1.Left, (m_Padding * 5) + rect1.Bottom, descWidth - m_ViewPortGap, viewHeight * 2);
            Rectangle rect3     = new Rectangle(rect1.Left, (m_Padding * 5) + rect2.Bottom, descWidth - m_ViewPortGap, viewHeight * 2);
            // The QC viewport takes what is left above the X scale. At height 614: 614 - 15 - 464
            // - 61 - 2 = 72 pixels.
            Rectangle rect4     = new Rectangle(rect1.Left, (m_Padding * 5) + rect3.Bottom, descWidth - m_ViewPortGap, m_EastingGroupBox.Height - (m_Padding * 5) - rect3.Bottom - this.m_XScaleUTMPosition_DateTime.Height - 2);

            m_ViewPortUTMEastingGridPosition.Bounds   = rect1;
            m_ViewPortUTMNorthingGridPosition.Bounds   = rect2;
            m_ViewPortUTMDepthGridPosition.Bounds   = rect3;
            m_ViewPortQCGridPosition.Bounds = rect4;

            this.m_ViewPortUTMEastingGridPosition.AlignScaleToSide(this.m_YScaleEastGridPosition_Base10, AnchorStyles.Left);
            this.m_ViewPortUTMNorthingGridPosition.AlignScaleToSide(this.m_YScaleNorthGridPosition_Base10, AnchorStyles.Left);
            this.m_ViewPortUTMDepthGridPosition.AlignScaleToSide(this.m_YScaleDepthGridPosition_Base10, AnchorStyles.Left);
            this.m_ViewPortQCGridPosition.AlignScaleToSide(this.m_YScaleQCGridPosition_Base10, AnchorStyles.Left);

            // Anchor the X axis scale below the QC view port.
            this.m_ViewPortQCGridPosition.AlignScaleToSide(this.m_XScaleUTMPosition_DateTime, AnchorStyles.Bottom);                    
        }

        /// <summary>
        /// Moves the shared time axis; every viewport uses this scale, so all four are redrawn.
        /// </summary>
        public void SetScale(DateTime start, TimeSpan span)
        {
            m_XScaleUTMPosition_DateTime.StartUnits = start;
            m_XScaleUTMPosition_DateTime.SpanUnits = span;
            m_ViewPortUTMEastingGridPosition.Refresh();  //Update our graph to use the new values
            m_ViewPortUTMNorthingGridPosition.Refresh();  //Update our graph to use the new values
            m_ViewPortUTMDepthGridPosition.Refresh();  //Update our graph to use the new values
            m_ViewPortQCGridPosition.Refresh();  //Update our graph to use the new values
        }

        /// <summary>
        /// Starts false to match the unchecked Ship Frame box, so absolute positions are shown
        /// first.
        /// </summary>
        private bool m_bShipFrame = false;
        private void ShipFrame_CheckedChange(object sender, EventArgs e)
        {
            var chBox = sender as StandardCheckBox;
            if (chBox != null)
            {
                // The flag is stored first because SetChannelsVisible reads it through
                // CheckChannelVisible.
                m_bShipFrame = chBox.Checked;
                SetChannelsVisible();
            }
        }
        private void m_ViewPort_ViewChangedEvent(object sender, EventArgs args)
        {
            // With a subscriber, the change is reported as a zoom of the shared time axis and no
            // local refresh happens here; without one, all four viewports are redrawn directly.
            if (this.DateTimeScaleChangedEvent != null)
            {
                this.DateTimeScaleChangedEvent(this.m_XScaleUTMPosition_DateTime, new ScaleChangedEventArgs(ScaleChangeReason.StartAndSpanChanged));
            }
            else
            {
                m_ViewPortUTMEastingGridPosition.Refresh();  //Update our graph to use the new values
                m_ViewPortUTMNorthingGridPosition.Refresh();  //Update our graph to use the new values
                m_ViewPortUTMDepthGridPosition.Refresh();  //Update our graph to use the new values
                m_ViewPortQCGridPosition.Refresh();  //Update our graph to use the new values
            }
        }

        public void ChangeFilterList(List<eFilterID> filterList)
        {
            try
            {
                // Keeps the caller's list itself, so later changes the caller makes take effect at
                // the next visibility pass.
                m_FilterList = filterList;
                SetChannelsVisible();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Recomputes every staged channel's visibility from the legend, filter list and frame
        /// flag, then re-fits all four viewports.
        /// </summary>
        private void SetChannelsVisible()
        {
			foreach (var key in m_EastingGridPositionPoints.Keys)
			{
                var chan = m_ViewPortUTMEastingGridPosition.GetChannel(key);
				SetChannelVisible(chan, CheckChannelVisible(chan.Name));
			}
            foreach (var key in m_NorthingGridPositionPoints.Keys)
            {
                var chan = this.m_ViewPortUTMNorthingGridPosition.GetChannel(key);
                SetChannelVisible(chan, CheckChannelVisible(chan.Name));
            }
            foreach (var key in m_DepthGridPositionPoints.Keys)
            {
                var chan = this.m_ViewPortUTMDepthGridPosition.GetChannel(key);
                SetChannelVisible(chan, CheckChannelVisible(chan.Name));
            }
            foreach (var key in m_HorizSDPoints.Keys)
            {
                var chan = this.m_ViewPortQCGridPosition.GetChannel(key);
                SetChannelVisible(chan, CheckChannelVisible(chan.Name));
            }
            foreach (var key in m_VertSDPoints.Keys)
            {
                var chan = this.m_ViewPortQCGridPosition.GetChannel(key);
                SetChannelVisible(chan, CheckChannelVisible(chan.Name));
            }
            ZoomRefreshViewport(this.m_ViewPortUTMEastingGridPosition);
            ZoomRefreshViewport(this.m_ViewPortUTMNorthingGridPosition);
            ZoomRefreshViewport(this.m_ViewPortUTMDepthGridPosition);
            ZoomRefreshViewport(this.m_ViewPortQCGridPosition);
        }
        private delegate void SetLegendItemVisibleHandler(BSMLegendItem item, bool bVisible);
        /// <summary>
        /// Sorts the legend before changing the item, and re-posts itself to the UI thread when
        /// called from another thread.
        /// </summary>
        private void SetLegendItemVisible(BSMLegendItem item, bool bVisible)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetLegendItemVisibleHandler(SetLegendItemVisible), item, bVisible);
                return;
            }

            if (item != null)
            {
                DATHelpers.SortLegend(m_LegendFlowControl);
                item.Visible = bVisible;
            }
        }
        private delegate void SetChannelVisibleHandler(GraphingChannelWithDateTime channel, bool bVisible);
        /// <summary>
        /// Marshals the visibility change to the UI thread; a null channel is ignored.
        /// </summary>
        private void SetChannelVisible(GraphingChannelWithDateTime channel, bool bVisible)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetChannelVisibleHandler(SetChannelVisible), channel, bVisible);
                return;
            }

            if (channel != null)
            {
                channel.ChannelVisible = bVisible;
            }
        }
        private delegate void ZoomRefreshViewportHandler(ViewPortWithDateTime viewport);
        /// <summary>
        /// Re-fits one viewport on the UI thread with ZoomToFit(false, true); a null viewport is
        /// ignored.
        /// </summary>
        private void ZoomRefreshViewport(ViewPortWithDateTime viewport)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ZoomRefreshViewportHandler(ZoomRefreshViewport), viewport);
                return;
            }

            if (viewport != null)
            {
                viewport.ZoomToFit(false, true);
            }
        }

        /// <summary>
        /// A channel is shown only when four conditions hold: its frame matches m_bShipFrame (or it
        /// is an SD series), its name contains the abbreviation of a listed filter, a legend item
        /// matches it, and that item is checked. The matching legend item is made visible when all
        /// hold.
        /// </summary>
        private bool CheckChannelVisible(string sChName)
        {
            bool visible = false;
            try
            {
                BSMLegendItem legItem = null;
                foreach (BSMLegendItem cnt in m_LegendFlowControl.Controls)
                {
                    // The legend item whose check box text is the channel name, or the channel
                    // name without its ' ShipFrame', ' HorizSD' or ' VertSD' suffix, is taken as
                    // its legend entry.
                    var legText = cnt.CheckBox.Text;
                    if (sChName == legText || sChName == legText + " ShipFrame" || sChName == legText + " HorizSD" || sChName == legText + " VertSD")
                    {
                        legItem = cnt;
                        break;
                    }
                }
                bool bFilteredItemLocal = false;
                foreach (var item in m_FilterList)
                {
                    var abbrev = RefFrameProperties.GetFilterAbbrev(item);
                    if (sChName.Contains(abbrev))
                    {
                        bFilteredItemLocal = true;
                        break;
                    }
                }
                // Names ending in 'SD' pass the frame test in both frames. For example, 'B1
                // HorizSD' still needs a listed filter abbreviation in its name and a checked
                // legend item.
                if (((m_bShipFrame && sChName.Contains(" ShipFrame"))
                    || (!m_bShipFrame && !sChName.Contains(" ShipFrame")) || sChName.EndsWith("SD")) && bFilteredItemLocal && legItem != null && legItem.CheckBox.Checked)
                {
                    if (legItem != null)
                        this.SetLegendItemVisible(legItem, true);
                    visible = true;
                }
                else if (legItem != null && legItem.CheckBox.Checked && m_bShipFrame == sChName.Contains(" ShipFrame"))
                {
                    this.SetLegendItemVisible(legItem, false);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and the channel is then treated as hidden.
                WindowsEvent.Log(e);
            }
            return visible;
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer component container when one exists; child controls are
            // disposed through the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls. The three position viewports and the QC viewport share one X
        /// scale, and their view-change and hover events route to the same two handlers. The fixed
        /// sizes and locations set here are replaced by the resize layout on load.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_YScaleEastGridPosition_Base10 = new Scale_Base10();
            this.m_LegendFlowControl = new FlowLayoutPanel();
            this.m_LegendGroupBox = new GroupBox();
            this.m_EastingGroupBox = new GroupBox();
            this.m_ViewPortUTMDepthGridPosition = new ViewPortWithDateTime();
            this.m_ViewPortUTMNorthingGridPosition = new ViewPortWithDateTime();
            this.m_ViewPortUTMEastingGridPosition = new ViewPortWithDateTime();
            this.m_ViewPortQCGridPosition = new ViewPortWithDateTime();
            this.m_XScaleUTMPosition_DateTime = new Scale_DateTime();
            this.m_YScaleDepthGridPosition_Base10 = new Scale_Base10();
            this.m_YScaleNorthGridPosition_Base10 = new Scale_Base10();
            this.m_YScaleQCGridPosition_Base10 = new Scale_Base10();
            this.m_XLabelInfo = new StandardLabel();
            this.m_YValueInfo = new StandardLabel();
            this.m_ShipFrame = new StandardCheckBox();
            this.m_LegendGroupBox.SuspendLayout();
            this.m_EastingGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_YScaleEastGridPosition_Base10
            // 
            this.m_YScaleEastGridPosition_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleEastGridPosition_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleEastGridPosition_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleEastGridPosition_Base10.AllowUserInteraction = true;
            this.m_YScaleEastGridPosition_Base10.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left));
            this.m_YScaleEastGridPosition_Base10.BackColor = Color.Black;
            this.m_YScaleEastGridPosition_Base10.ForeColor = Color.SteelBlue;
            this.m_YScaleEastGridPosition_Base10.GuideColor = Color.Orange;
            this.m_YScaleEastGridPosition_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleEastGridPosition_Base10.GuideExtensionVisible = false;
            this.m_YScaleEastGridPosition_Base10.GuideSize = 0.125D;
            this.m_YScaleEastGridPosition_Base10.GuideUnits = 0D;
            this.m_YScaleEastGridPosition_Base10.GuideVisible = false;
            this.m_YScaleEastGridPosition_Base10.InvertMarkers = false;
            this.m_YScaleEastGridPosition_Base10.Label = "Easting";
            this.m_YScaleEastGridPosition_Base10.Location = new Point(3, 26);
            this.m_YScaleEastGridPosition_Base10.Margin = new Padding(0);
            this.m_YScaleEastGridPosition_Base10.MarkerLengthMajor = 16;
            this.m_YScaleEastGridPosition_Base10.MarkerLengthMinor = 4;
            this.m_YScaleEastGridPosition_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleEastGridPosition_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleEastGridPosition_Base10.MinSpanUnits = 1E-09D;
            this.m_YScaleEastGridPosition_Base10.Name = "m_YScaleEastGridPosition_Base10";
            this.m_YScaleEastGridPosition_Base10.ReverseScale = true;
            this.m_YScaleEastGridPosition_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleEastGridPosition_Base10.ScaleLinesColor = Color.SteelBlue;
            this.m_YScaleEastGridPosition_Base10.ScaleOrientation = Orientation.Vertical;
            this.m_YScaleEastGridPosition_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleEastGridPosition_Base10.ScaleTextColor = Color.SteelBlue;
            this.m_YScaleEastGridPosition_Base10.ScaleTextOrientation = Orientation.Horizontal;
            this.m_YScaleEastGridPosition_Base10.Size = new Size(78, 112);
            this.m_YScaleEastGridPosition_Base10.SpanUnits = 5D;
            this.m_YScaleEastGridPosition_Base10.StartUnits = 0D;
            this.m_YScaleEastGridPosition_Base10.TabIndex = 4;
            this.m_YScaleEastGridPosition_Base10.Visited = false;
            this.m_YScaleEastGridPosition_Base10.ZoomReference = default(Scale_Base10.ZoomReferencePoint);
            // 
            // m_LegendFlowControl
            // 
            this.m_LegendFlowControl.Dock = DockStyle.Fill;
            this.m_LegendFlowControl.FlowDirection = FlowDirection.TopDown;
            this.m_LegendFlowControl.Location = new Point(3, 16);
            this.m_LegendFlowControl.Name = "m_LegendFlowControl";
            this.m_LegendFlowControl.Size = new Size(276, 537);
            this.m_LegendFlowControl.TabIndex = 5;
            this.m_LegendFlowControl.AutoScroll = true;
            // 
            // m_LegendGroupBox
            // 
            this.m_LegendGroupBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right));
            this.m_LegendGroupBox.Controls.Add(this.m_LegendFlowControl);
            this.m_LegendGroupBox.ForeColor = Color.SteelBlue;
            this.m_LegendGroupBox.Location = new Point(1002, 3);
            this.m_LegendGroupBox.Name = "m_LegendGroupBox";
            this.m_LegendGroupBox.Size = new Size(282, 556);
            this.m_LegendGroupBox.TabIndex = 6;
            this.m_LegendGroupBox.TabStop = false;
            this.m_LegendGroupBox.Text = "Legend";
            // 
            // m_EastingGroupBox
            // 
            this.m_EastingGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.m_EastingGroupBox.Controls.Add(this.m_ViewPortUTMDepthGridPosition);
            this.m_EastingGroupBox.Controls.Add(this.m_ViewPortUTMNorthingGridPosition);
            this.m_EastingGroupBox.Controls.Add(this.m_ViewPortUTMEastingGridPosition);
            this.m_EastingGroupBox.Controls.Add(this.m_ViewPortQCGridPosition);
            this.m_EastingGroupBox.Controls.Add(this.m_XScaleUTMPosition_DateTime);
            this.m_EastingGroupBox.Controls.Add(this.m_YScaleDepthGridPosition_Base10);
            this.m_EastingGroupBox.Controls.Add(this.m_YScaleNorthGridPosition_Base10);
            this.m_EastingGroupBox.Controls.Add(this.m_YScaleEastGridPosition_Base10);
            this.m_EastingGroupBox.Controls.Add(this.m_YScaleQCGridPosition_Base10);
            this.m_EastingGroupBox.ForeColor = Color.SteelBlue;
            this.m_EastingGroupBox.Location = new Point(3, 3);
            this.m_EastingGroupBox.Name = "m_EastingGroupBox";
            this.m_EastingGroupBox.Size = new Size(993, 614);
            this.m_EastingGroupBox.TabIndex = 6;
            this.m_EastingGroupBox.TabStop = false;
            this.m_EastingGroupBox.Text = "Graph";
            // 
            // m_ViewPortUTMDepthGridPosition
            // 
            this.m_ViewPortUTMDepthGridPosition.AlternateLabelPosition = false;
            this.m_ViewPortUTMDepthGridPosition.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.m_ViewPortUTMDepthGridPosition.AxisColor = Color.SteelBlue;
            this.m_ViewPortUTMDepthGridPosition.BackColor = Color.Black;
            this.m_ViewPortUTMDepthGridPosition.BorderStyle = BorderStyle.FixedSingle;
            this.m_ViewPortUTMDepthGridPosition.BottomColor = Color.Black;
            this.m_ViewPortUTMDepthGridPosition.DisableContextMenu = false;
            this.m_ViewPortUTMDepthGridPosition.DisableUserInteraction = false;
            this.m_ViewPortUTMDepthGridPosition.Font = new Font("Arial", 8F);
            this.m_ViewPortUTMDepthGridPosition.GridVisible = true;
            this.m_ViewPortUTMDepthGridPosition.HitTestCompatiblityMode = false;
            this.m_ViewPortUTMDepthGridPosition.HitTestEvents = false;
            this.m_ViewPortUTMDepthGridPosition.HitTestInfoList = false;
            this.m_ViewPortUTMDepthGridPosition.HitTestInformation = true;
            this.m_ViewPortUTMDepthGridPosition.Location = new Point(81, 280);
            this.m_ViewPortUTMDepthGridPosition.MajorGridColor = Color.FromArgb(55, 55, 55);
            this.m_ViewPortUTMDepthGridPosition.Margin = new Padding(0);
            this.m_ViewPortUTMDepthGridPosition.Name = "m_ViewPortUTMDepthGridPosition";
            this.m_ViewPortUTMDepthGridPosition.SemiMajorGridColor = Color.FromArgb(35, 35, 35);
            this.m_ViewPortUTMDepthGridPosition.Size = new Size(878, 112);
            this.m_ViewPortUTMDepthGridPosition.SmoothingMode = SmoothingMode.HighSpeed;
            this.m_ViewPortUTMDepthGridPosition.TabIndex = 8;
            this.m_ViewPortUTMDepthGridPosition.TopColor = Color.Black;
            this.m_ViewPortUTMDepthGridPosition.XCursor = -1;
            this.m_ViewPortUTMDepthGridPosition.YCursor = -1;
            this.m_ViewPortUTMDepthGridPosition.ZoomToFitOnRestore = true;
            this.m_ViewPortUTMDepthGridPosition.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortUTMDepthGridPosition.HitTestExtraInfoEvent += new ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPortUTMGridPosition_HitTestInfoEvent);
            // 
            // m_ViewPortUTMNorthingGridPosition
            // 
            this.m_ViewPortUTMNorthingGridPosition.AlternateLabelPosition = false;
            this.m_ViewPortUTMNorthingGridPosition.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.m_ViewPortUTMNorthingGridPosition.AxisColor = Color.SteelBlue;
            this.m_ViewPortUTMNorthingGridPosition.BackColor = Color.Black;
            this.m_ViewPortUTMNorthingGridPosition.BorderStyle = BorderStyle.FixedSingle;
            this.m_ViewPortUTMNorthingGridPosition.BottomColor = Color.Black;
            this.m_ViewPortUTMNorthingGridPosition.DisableContextMenu = false;
            this.m_ViewPortUTMNorthingGridPosition.DisableUserInteraction = false;
            this.m_ViewPortUTMNorthingGridPosition.Font = new Font("Arial", 8F);
            this.m_ViewPortUTMNorthingGridPosition.GridVisible = true;
            this.m_ViewPortUTMNorthingGridPosition.HitTestCompatiblityMode = false;
            this.m_ViewPortUTMNorthingGridPosition.HitTestEvents = false;
            this.m_ViewPortUTMNorthingGridPosition.HitTestInfoList = false;
            this.m_ViewPortUTMNorthingGridPosition.HitTestInformation = true;
            this.m_ViewPortUTMNorthingGridPosition.Location = new Point(81, 153);
            this.m_ViewPortUTMNorthingGridPosition.MajorGridColor = Color.FromArgb(55, 55, 55);
            this.m_ViewPortUTMNorthingGridPosition.Margin = new Padding(0);
            this.m_ViewPortUTMNorthingGridPosition.Name = "m_ViewPortUTMNorthingGridPosition";
            this.m_ViewPortUTMNorthingGridPosition.SemiMajorGridColor = Color.FromArgb(35, 35, 35);
            this.m_ViewPortUTMNorthingGridPosition.Size = new Size(878, 112);
            this.m_ViewPortUTMNorthingGridPosition.SmoothingMode = SmoothingMode.HighSpeed;
            this.m_ViewPortUTMNorthingGridPosition.TabIndex = 8;
            this.m_ViewPortUTMNorthingGridPosition.TopColor = Color.Black;
            this.m_ViewPortUTMNorthingGridPosition.XCursor = -1;
            this.m_ViewPortUTMNorthingGridPosition.YCursor = -1;
            this.m_ViewPortUTMNorthingGridPosition.ZoomToFitOnRestore = true;
            this.m_ViewPortUTMNorthingGridPosition.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortUTMNorthingGridPosition.HitTestExtraInfoEvent += new ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPortUTMGridPosition_HitTestInfoEvent);
            // 
            // m_ViewPortUTMEastingGridPosition
            // 
            this.m_ViewPortUTMEastingGridPosition.AlternateLabelPosition = false;
            this.m_ViewPortUTMEastingGridPosition.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.m_ViewPortUTMEastingGridPosition.AxisColor = Color.SteelBlue;
            this.m_ViewPortUTMEastingGridPosition.BackColor = Color.Black;
            this.m_ViewPortUTMEastingGridPosition.BorderStyle = BorderStyle.FixedSingle;
            this.m_ViewPortUTMEastingGridPosition.BottomColor = Color.Black;
            this.m_ViewPortUTMEastingGridPosition.DisableContextMenu = false;
            this.m_ViewPortUTMEastingGridPosition.DisableUserInteraction = false;
            this.m_ViewPortUTMEastingGridPosition.Font = new Font("Arial", 8F);
            this.m_ViewPortUTMEastingGridPosition.GridVisible = true;
            this.m_ViewPortUTMEastingGridPosition.HitTestCompatiblityMode = false;
            this.m_ViewPortUTMEastingGridPosition.HitTestEvents = false;
            this.m_ViewPortUTMEastingGridPosition.HitTestInfoList = false;
            this.m_ViewPortUTMEastingGridPosition.HitTestInformation = true;
            this.m_ViewPortUTMEastingGridPosition.Location = new Point(81, 26);
            this.m_ViewPortUTMEastingGridPosition.MajorGridColor = Color.FromArgb(55, 55, 55);
            this.m_ViewPortUTMEastingGridPosition.Margin = new Padding(0);
            this.m_ViewPortUTMEastingGridPosition.Name = "m_ViewPortUTMEastingGridPosition";
            this.m_ViewPortUTMEastingGridPosition.RightToLeft = RightToLeft.Yes;
            this.m_ViewPortUTMEastingGridPosition.SemiMajorGridColor = Color.FromArgb(35, 35, 35);
            this.m_ViewPortUTMEastingGridPosition.Size = new Size(878, 112);
            this.m_ViewPortUTMEastingGridPosition.SmoothingMode = SmoothingMode.HighSpeed;
            this.m_ViewPortUTMEastingGridPosition.TabIndex = 8;
            this.m_ViewPortUTMEastingGridPosition.TopColor = Color.Black;
            this.m_ViewPortUTMEastingGridPosition.XCursor = -1;
            this.m_ViewPortUTMEastingGridPosition.YCursor = -1;
            this.m_ViewPortUTMEastingGridPosition.ZoomToFitOnRestore = true;
            this.m_ViewPortUTMEastingGridPosition.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortUTMEastingGridPosition.HitTestExtraInfoEvent += new ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPortUTMGridPosition_HitTestInfoEvent);
            // 
            // m_ViewPortQCGridPosition
            // 
            this.m_ViewPortQCGridPosition.AlternateLabelPosition = false;
            this.m_ViewPortQCGridPosition.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.m_ViewPortQCGridPosition.AxisColor = Color.SteelBlue;
            this.m_ViewPortQCGridPosition.BackColor = Color.Black;
            this.m_ViewPortQCGridPosition.BorderStyle = BorderStyle.FixedSingle;
            this.m_ViewPortQCGridPosition.BottomColor = Color.Black;
            this.m_ViewPortQCGridPosition.DisableContextMenu = false;
            this.m_ViewPortQCGridPosition.DisableUserInteraction = false;
            this.m_ViewPortQCGridPosition.Font = new Font("Arial", 8F);
            this.m_ViewPortQCGridPosition.GridVisible = true;
            this.m_ViewPortQCGridPosition.HitTestCompatiblityMode = false;
            this.m_ViewPortQCGridPosition.HitTestEvents = false;
            this.m_ViewPortQCGridPosition.HitTestInfoList = false;
            this.m_ViewPortQCGridPosition.HitTestInformation = true;
            this.m_ViewPortQCGridPosition.Location = new Point(81, 407);
            this.m_ViewPortQCGridPosition.MajorGridColor = Color.FromArgb(55, 55, 55);
            this.m_ViewPortQCGridPosition.Margin = new Padding(0);
            this.m_ViewPortQCGridPosition.Name = "m_ViewPortQCGridPosition";
            this.m_ViewPortQCGridPosition.SemiMajorGridColor = Color.FromArgb(35, 35, 35);
            this.m_ViewPortQCGridPosition.Size = new Size(878, 58);
            this.m_ViewPortQCGridPosition.SmoothingMode = SmoothingMode.HighSpeed;
            this.m_ViewPortQCGridPosition.TabIndex = 8;
            this.m_ViewPortQCGridPosition.TopColor = Color.Black;
            this.m_ViewPortQCGridPosition.XCursor = -1;
            this.m_ViewPortQCGridPosition.YCursor = -1;
            this.m_ViewPortQCGridPosition.ZoomToFitOnRestore = true;
            this.m_ViewPortQCGridPosition.ViewChangedEvent += new ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortQCGridPosition.HitTestExtraInfoEvent += new ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPortUTMGridPosition_HitTestInfoEvent);
            // 
            // m_XScaleUTMPosition_DateTime
            // 
            this.m_XScaleUTMPosition_DateTime.AbbreviatedDateTime = true;
            this.m_XScaleUTMPosition_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScaleUTMPosition_DateTime.AbsoluteMinimumMarkerGapUnits = TimeSpan.Parse("00:00:00.0010000");
            this.m_XScaleUTMPosition_DateTime.AllowUserInteraction = true;
            this.m_XScaleUTMPosition_DateTime.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
            this.m_XScaleUTMPosition_DateTime.BackColor = Color.Black;
            this.m_XScaleUTMPosition_DateTime.ForeColor = Color.SteelBlue;
            this.m_XScaleUTMPosition_DateTime.InvertMarkers = true;
            this.m_XScaleUTMPosition_DateTime.Label = "";
            this.m_XScaleUTMPosition_DateTime.Location = new Point(81, 465);
            this.m_XScaleUTMPosition_DateTime.Margin = new Padding(0);
            this.m_XScaleUTMPosition_DateTime.MarkerLengthMajor = 16;
            this.m_XScaleUTMPosition_DateTime.MarkerLengthMinor = 4;
            this.m_XScaleUTMPosition_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScaleUTMPosition_DateTime.MinMarkerGapPixels = 20D;
            this.m_XScaleUTMPosition_DateTime.MinSpanUnits = TimeSpan.Parse("00:00:00.0100000");
            this.m_XScaleUTMPosition_DateTime.Name = "m_XScaleUTMPosition_DateTime";
            this.m_XScaleUTMPosition_DateTime.ReverseScale = false;
            this.m_XScaleUTMPosition_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScaleUTMPosition_DateTime.ScaleLinesColor = Color.SteelBlue;
            this.m_XScaleUTMPosition_DateTime.ScaleOrientation = Orientation.Horizontal;
            this.m_XScaleUTMPosition_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScaleUTMPosition_DateTime.ScaleTextColor = Color.SteelBlue;
            this.m_XScaleUTMPosition_DateTime.ScaleTextOrientation = Orientation.Horizontal;
            this.m_XScaleUTMPosition_DateTime.Size = new Size(878, 61);
            this.m_XScaleUTMPosition_DateTime.SpanUnits = TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScaleUTMPosition_DateTime.StartUnits = new DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScaleUTMPosition_DateTime.TabIndex = 7;
            this.m_XScaleUTMPosition_DateTime.Visited = false;
            this.m_XScaleUTMPosition_DateTime.ZoomReference = default(Scale_DateTime.ZoomReferencePoint);
            this.m_XScaleUTMPosition_DateTime.ScaleChangedEvent += new Scale_DateTime.ScaleChangedDelegate(this.m_ScaleUTMPosition_DateTime_ScaleChangedEvent);
            // 
            // m_YScaleDepthGridPosition_Base10
            // 
            this.m_YScaleDepthGridPosition_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleDepthGridPosition_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleDepthGridPosition_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleDepthGridPosition_Base10.AllowUserInteraction = true;
            this.m_YScaleDepthGridPosition_Base10.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left));
            this.m_YScaleDepthGridPosition_Base10.BackColor = Color.Black;
            this.m_YScaleDepthGridPosition_Base10.ForeColor = Color.SteelBlue;
            this.m_YScaleDepthGridPosition_Base10.GuideColor = Color.Orange;
            this.m_YScaleDepthGridPosition_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleDepthGridPosition_Base10.GuideExtensionVisible = false;
            this.m_YScaleDepthGridPosition_Base10.GuideSize = 0.125D;
            this.m_YScaleDepthGridPosition_Base10.GuideUnits = 0D;
            this.m_YScaleDepthGridPosition_Base10.GuideVisible = false;
            this.m_YScaleDepthGridPosition_Base10.InvertMarkers = false;
            this.m_YScaleDepthGridPosition_Base10.Label = "Depth";
            this.m_YScaleDepthGridPosition_Base10.Location = new Point(3, 280);
            this.m_YScaleDepthGridPosition_Base10.Margin = new Padding(0);
            this.m_YScaleDepthGridPosition_Base10.MarkerLengthMajor = 16;
            this.m_YScaleDepthGridPosition_Base10.MarkerLengthMinor = 4;
            this.m_YScaleDepthGridPosition_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleDepthGridPosition_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleDepthGridPosition_Base10.MinSpanUnits = 1E-09D;
            this.m_YScaleDepthGridPosition_Base10.Name = "m_YScaleDepthGridPosition_Base10";
            this.m_YScaleDepthGridPosition_Base10.ReverseScale = true;
            this.m_YScaleDepthGridPosition_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleDepthGridPosition_Base10.ScaleLinesColor = Color.SteelBlue;
            this.m_YScaleDepthGridPosition_Base10.ScaleOrientation = Orientation.Vertical;
            this.m_YScaleDepthGridPosition_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleDepthGridPosition_Base10.ScaleTextColor = Color.SteelBlue;
            this.m_YScaleDepthGridPosition_Base10.ScaleTextOrientation = Orientation.Horizontal;
            this.m_YScaleDepthGridPosition_Base10.Size = new Size(78, 112);
            this.m_YScaleDepthGridPosition_Base10.SpanUnits = 5D;
            this.m_YScaleDepthGridPosition_Base10.StartUnits = 0D;
            this.m_YScaleDepthGridPosition_Base10.TabIndex = 4;
            this.m_YScaleDepthGridPosition_Base10.Visited = false;
            this.m_YScaleDepthGridPosition_Base10.ZoomReference = default(Scale_Base10.ZoomReferencePoint);
            // 
            // m_YScaleNorthGridPosition_Base10
            // 
            this.m_YScaleNorthGridPosition_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleNorthGridPosition_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleNorthGridPosition_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleNorthGridPosition_Base10.AllowUserInteraction = true;
            this.m_YScaleNorthGridPosition_Base10.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left));
            this.m_YScaleNorthGridPosition_Base10.BackColor = Color.Black;
            this.m_YScaleNorthGridPosition_Base10.ForeColor = Color.SteelBlue;
            this.m_YScaleNorthGridPosition_Base10.GuideColor = Color.Orange;
            this.m_YScaleNorthGridPosition_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleNorthGridPosition_Base10.GuideExtensionVisible = false;
            this.m_YScaleNorthGridPosition_Base10.GuideSize = 0.125D;
            this.m_YScaleNorthGridPosition_Base10.GuideUnits = 0D;
            this.m_YScaleNorthGridPosition_Base10.GuideVisible = false;
            this.m_YScaleNorthGridPosition_Base10.InvertMarkers = false;
            this.m_YScaleNorthGridPosition_Base10.Label = "Northing";
            this.m_YScaleNorthGridPosition_Base10.Location = new Point(3, 153);
            this.m_YScaleNorthGridPosition_Base10.Margin = new Padding(0);
            this.m_YScaleNorthGridPosition_Base10.MarkerLengthMajor = 16;
            this.m_YScaleNorthGridPosition_Base10.MarkerLengthMinor = 4;
            this.m_YScaleNorthGridPosition_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleNorthGridPosition_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleNorthGridPosition_Base10.MinSpanUnits = 1E-09D;
            this.m_YScaleNorthGridPosition_Base10.Name = "m_YScaleNorthGridPosition_Base10";
            this.m_YScaleNorthGridPosition_Base10.ReverseScale = true;
            this.m_YScaleNorthGridPosition_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleNorthGridPosition_Base10.ScaleLinesColor = Color.SteelBlue;
            this.m_YScaleNorthGridPosition_Base10.ScaleOrientation = Orientation.Vertical;
            this.m_YScaleNorthGridPosition_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleNorthGridPosition_Base10.ScaleTextColor = Color.SteelBlue;
            this.m_YScaleNorthGridPosition_Base10.ScaleTextOrientation = Orientation.Horizontal;
            this.m_YScaleNorthGridPosition_Base10.Size = new Size(78, 112);
            this.m_YScaleNorthGridPosition_Base10.SpanUnits = 5D;
            this.m_YScaleNorthGridPosition_Base10.StartUnits = 0D;
            this.m_YScaleNorthGridPosition_Base10.TabIndex = 4;
            this.m_YScaleNorthGridPosition_Base10.Visited = false;
            this.m_YScaleNorthGridPosition_Base10.ZoomReference = default(Scale_Base10.ZoomReferencePoint);
            // 
            // m_YScaleQCGridPosition_Base10
            // 
            this.m_YScaleQCGridPosition_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleQCGridPosition_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleQCGridPosition_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleQCGridPosition_Base10.AllowUserInteraction = true;
            this.m_YScaleQCGridPosition_Base10.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left));
            this.m_YScaleQCGridPosition_Base10.BackColor = Color.Black;
            this.m_YScaleQCGridPosition_Base10.ForeColor = Color.SteelBlue;
            this.m_YScaleQCGridPosition_Base10.GuideColor = Color.Orange;
            this.m_YScaleQCGridPosition_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleQCGridPosition_Base10.GuideExtensionVisible = false;
            this.m_YScaleQCGridPosition_Base10.GuideSize = 0.125D;
            this.m_YScaleQCGridPosition_Base10.GuideUnits = 0D;
            this.m_YScaleQCGridPosition_Base10.GuideVisible = false;
            this.m_YScaleQCGridPosition_Base10.InvertMarkers = false;
            this.m_YScaleQCGridPosition_Base10.Label = "QC";
            this.m_YScaleQCGridPosition_Base10.Location = new Point(3, 407);
            this.m_YScaleQCGridPosition_Base10.Margin = new Padding(0);
            this.m_YScaleQCGridPosition_Base10.MarkerLengthMajor = 16;
            this.m_YScaleQCGridPosition_Base10.MarkerLengthMinor = 4;
            this.m_YScaleQCGridPosition_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleQCGridPosition_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleQCGridPosition_Base10.MinSpanUnits = 0.001D;
            this.m_YScaleQCGridPosition_Base10.Name = "m_YScaleQCGridPosition_Base10";
            this.m_YScaleQCGridPosition_Base10.ReverseScale = true;
            this.m_YScaleQCGridPosition_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleQCGridPosition_Base10.ScaleLinesColor = Color.SteelBlue;
            this.m_YScaleQCGridPosition_Base10.ScaleOrientation = Orientation.Vertical;
            this.m_YScaleQCGridPosition_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleQCGridPosition_Base10.ScaleTextColor = Color.SteelBlue;
            this.m_YScaleQCGridPosition_Base10.ScaleTextOrientation = Orientation.Horizontal;
            this.m_YScaleQCGridPosition_Base10.Size = new Size(78, 58);
            this.m_YScaleQCGridPosition_Base10.SpanUnits = 5D;
            this.m_YScaleQCGridPosition_Base10.StartUnits = 0D;
            this.m_YScaleQCGridPosition_Base10.TabIndex = 4;
            this.m_YScaleQCGridPosition_Base10.Visited = false;
            this.m_YScaleQCGridPosition_Base10.ZoomReference = default(Scale_Base10.ZoomReferencePoint);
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
            this.m_XLabelInfo.TabIndex = 7;
            this.m_XLabelInfo.Text = "Time:";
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
            this.m_YValueInfo.TabIndex = 7;
            this.m_YValueInfo.Text = "Value:";
            // 
            // m_ShipFrame
            // 
            this.m_ShipFrame.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.m_ShipFrame.AutoSize = true;
            this.m_ShipFrame.BackColor = Color.Black;
            this.m_ShipFrame.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_ShipFrame.ForeColor = Color.SteelBlue;
            this.m_ShipFrame.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_ShipFrame.HighlightForeColor = Color.Black;
            this.m_ShipFrame.HighlightOnUserModify = false;
            this.m_ShipFrame.Location = new Point(1001, 590);
            this.m_ShipFrame.Margin = new Padding(5);
            this.m_ShipFrame.Name = "m_ShipFrame";
            this.m_ShipFrame.Size = new Size(89, 20);
            this.m_ShipFrame.TabIndex = 8;
            this.m_ShipFrame.Text = "Ship Frame";
            this.m_ShipFrame.TextAlign = ContentAlignment.BottomRight;
            this.m_ShipFrame.UserModified = false;
            this.m_ShipFrame.UseVisualStyleBackColor = true;
            this.m_ShipFrame.Checked = false;
            this.m_ShipFrame.CheckedChanged += new EventHandler(this.ShipFrame_CheckedChange);
            // 
            // UTMBeaconGridPositionPlotControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.Controls.Add(this.m_ShipFrame);
            this.Controls.Add(this.m_YValueInfo);
            this.Controls.Add(this.m_XLabelInfo);
            this.Controls.Add(this.m_EastingGroupBox);
            this.Controls.Add(this.m_LegendGroupBox);
            this.MinimumSize = new Size(800, 250);
            this.Name = "UTMBeaconGridPositionPlotControl";
            this.Size = new Size(1295, 620);
            this.Load += new EventHandler(this.GridPositionPlotControl_Load);
            this.Resize += new EventHandler(this.GridPositionPlotControl_Resize);
            this.m_LegendGroupBox.ResumeLayout(false);
            this.m_EastingGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Stays null in the code shown, so the Dispose check skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Scale_Base10 m_YScaleEastGridPosition_Base10;
        private FlowLayoutPanel m_LegendFlowControl;
        private GroupBox m_LegendGroupBox;
        private GroupBox m_EastingGroupBox;
        private StandardLabel m_XLabelInfo;
        private StandardLabel m_YValueInfo;
        private StandardCheckBox m_ShipFrame;
        /// <summary>
        /// Shared time axis for all four viewports; its window also bounds the rows written by
        /// ExportObs.
        /// </summary>
        private Scale_DateTime m_XScaleUTMPosition_DateTime;
        private ViewPortWithDateTime m_ViewPortUTMEastingGridPosition;
        private ViewPortWithDateTime m_ViewPortUTMDepthGridPosition;
        private ViewPortWithDateTime m_ViewPortUTMNorthingGridPosition;
        private ViewPortWithDateTime m_ViewPortQCGridPosition;
        private Scale_Base10 m_YScaleDepthGridPosition_Base10;
        private Scale_Base10 m_YScaleNorthGridPosition_Base10;
        private Scale_Base10 m_YScaleQCGridPosition_Base10;
    }
}
