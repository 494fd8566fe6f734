/*
 * Buffers acoustic range observations for each transceiver path and plots them in four stacked
 * viewports that share one horizontal date-time scale: travel time, Jx/Jy/Jz, a good-sample series
 * and the period between valid ranges. ReceiveNewUSBLRangeObservation creates the legend entry and
 * channels the first time a node-list path appears. It then appends each observation's values to
 * per-path point lists through UpdateTravelTime and UpdateJxJy. Those lists are the shared state:
 * PublishPoints copies them into the matching channels on the UI thread, ChangeChannelVisible
 * finds channels through their keys, and ExportObs writes rows from them. Subscribe must be called
 * before any observation arrives, and ClearGraphs resets channels, legend and lists together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.Time;
using Ixmebex.UIControls;
using Ixmebex.UITools;
using Ixmebex.ApplicationSettings;

using Ixmebex.Observations;

namespace Ixmebex.DAT.TravelTimePlot
{
    /// <summary>
    /// Signature of ChannelVisibleChangedEvent, which carries the friendly channel name and the new
    /// checked state of its legend check box.
    /// </summary>
    public delegate void ChannelVisibleDelegate(string chName, bool bVisible);

    public partial class TravelTimeSeriesPlotControl : UserControl
    {
        /// <summary>
        /// Raised only by a legend check box change, with the name that RefFrameProperties.GetName
        /// derives from the check box tag; it does not change any plot by itself.
        /// </summary>
        public event ChannelVisibleDelegate ChannelVisibleChangedEvent;
        /// <summary>
        /// Forwarded from the shared X scale when it changes, and raised as a Pan change when any
        /// viewport's view changes, so a host can keep other plots in step.
        /// </summary>
        public event Scale_DateTime.ScaleChangedDelegate DateTimeScaleChangedEvent;

        /// <summary>
        /// Set by Subscribe and used on every received observation to convert timestamps, so it
        /// must be assigned before ReceiveNewUSBLRangeObservation runs.
        /// </summary>
        private ITimeProvider m_TimeProvider = null;

        private DeviceColourGenerator m_DeviceColourGenerator = new DeviceColourGenerator();

        /// <summary>
        /// Node-list paths that already have their Jx, Jy, Jz and RT channels, so those four
        /// channels are created only once per path.
        /// </summary>
        private List<String> m_JxJyObservationsSubscribedTo = new List<String>();
        /// <summary>
        /// Node-list paths that already have a legend entry plus travel-time and range-period
        /// channels; ExportObs also walks this list to order its rows by path.
        /// </summary>
        private List<String> m_TravelTimeObservationsSubscribedTo = new List<String>();

        /// <summary>
        /// Pixel gap used by the resize layout as the top offset, the right-hand margin and part of
        /// the height reserved between viewports.
        /// </summary>
        const int m_ViewPortGap = 23;

        /// <summary>
        /// Spacing unit for the resize layout; the layout leaves five of these between viewports
        /// and reserves seven per gap when it works out the unit height.
        /// </summary>
        private int m_Padding = 3;
        private const int MARKER_SIZE = 2;

        /// <summary>
        /// Per-path points waiting to be plotted, keyed by the node-list path string; channel names
        /// add a suffix to this key ("X" here, "Y", "Z" and "RT" for the next lists), so key and
        /// suffix together must match the names given at channel creation.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_JxPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_JyPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_JzPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_RTPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        /// <summary>
        /// Travel-time points in milliseconds, each tagged with its validity as "True" or "False"
        /// in Status; the range-period calculation searches this list for the previous valid fix.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_TTPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        /// <summary>
        /// Seconds between consecutive valid fixes of one path, stamped at the later fix; a key is
        /// created here only together with its m_TTPoints key.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_RangePeriodPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();

        public TravelTimeSeriesPlotControl()
        {
            InitializeComponent();

            // Let's apply the colours for this form here...
            ApplicationColours.SetContainerControlColours(this);
        }


        // CSV Export Request
        public void ExportObs(System.IO.StreamWriter csvStreamWriter)
        {
            // A null writer is ignored silently, so the caller gets no file content and no logged
            // error.
            if (csvStreamWriter == null)
                return;

            // Any failure while writing is logged instead of thrown, so a partial file may remain
            // and the caller is not told.
            try
            {
                // Write the header file.
                String sHeader;
                sHeader = "Timestamp";
                sHeader += ",AcousticObs,Name";
                // Each value column is added only if at least one path has points of that kind, so
                // the header shape depends on which observations have arrived since the last
                // ClearGraphs.
                if (m_TTPoints.Count > 0)
                {
                    sHeader += ",TT(ms)";
                }
                if (m_JxPoints.Count > 0)
                {
                    sHeader += ",Jx";
                }
                if (m_JyPoints.Count > 0)
                {
                    sHeader += ",Jy";
                }
                if (m_JzPoints.Count > 0)
                {
                    sHeader += ",Jz";
                }
                if (m_RTPoints.Count > 0)
                {
                    sHeader += ",RT";
                }
                if (m_RangePeriodPoints.Count > 0)
                {
                    sHeader += ",Period(s)";
                }
                sHeader += "\r\n";
                csvStreamWriter.Write(sHeader);

                // Write the observations out...
                foreach (String name in m_TravelTimeObservationsSubscribedTo)
                {
                    // Get the name of the current travel time series...
                    String sName = name.Replace('►', '>');

                    // Skip series that have no travel time points yet.
                    if (!m_TTPoints.ContainsKey(name))
                        continue;

                    // Get the list of TT points...
                    for (int i = 0; i < m_TTPoints[name].Count; i++)
                    {
                        // Ensure that the TTPoints data structure still has data for the key 'name'
                        if (m_TTPoints.ContainsKey(name))
                        {
                            // Get the time of the current observation.
                            DateTime curDateTime = m_TTPoints[name][i].X;
                            // Only points inside the window of the shared X scale are written; for
                            // example, with a start of 10:00:00 and a span of five minutes, points
                            // from 10:00:00 up to and including 10:05:00 are exported.
                            if (curDateTime >= m_XScaleTravelTimeJxJy_DateTime.StartUnits)
                            {
                                // Points past the window end are skipped; points are appended in
                                // the order observations arrive, so later ones may still fall
                                // inside the window.
                                if (curDateTime > m_XScaleTravelTimeJxJy_DateTime.StartUnits + m_XScaleTravelTimeJxJy_DateTime.SpanUnits)
                                    continue;

                                // Compile the row of data to be written..
                                sHeader = curDateTime.ToString("yyyy-MM-dd HH:mm:ss.FFF");
                                // Each row has the timestamp, the fixed tag AcousticObs and the
                                // path name with '►' replaced by '>', followed by one value field
                                // per kind, looked up by path and exact timestamp.
                                sHeader += ",AcousticObs,";
                                sHeader += sName;
                                sHeader += DATHelpers.GetValueStr(m_TTPoints, name, curDateTime, "F3");
                                sHeader += DATHelpers.GetValueStr(m_JxPoints, name, curDateTime, "E5");
                                sHeader += DATHelpers.GetValueStr(m_JyPoints, name, curDateTime, "E5");
                                sHeader += DATHelpers.GetValueStr(m_JzPoints, name, curDateTime, "E5");
                                sHeader += DATHelpers.GetValueStr(m_RTPoints, name, curDateTime, "F0");
                                sHeader += DATHelpers.GetValueStr(m_RangePeriodPoints, name, curDateTime, "F3");
                                sHeader += "\r\n";
                                csvStreamWriter.Write(sHeader);
                            }
                        }
                    }
                }
                // Flush the buffer.
                csvStreamWriter.Flush();
            }
            catch (Exception ex)
            {
                // The number passed here is the identifier this module logs export failures under.
                WindowsEvent.Log(ex, "[DAT]:[Frm] Unexpected exception thrown when exporting acoustic obs.", 51132);
            }
        }

        /// <summary>
        /// Removes every channel and legend entry and empties both subscription lists and all point
        /// lists, so the next observation for any path builds its legend entry and channels again.
        /// </summary>
        public void ClearGraphs()
        {
            m_ViewPortJxJy.RemoveAllChannels();
            m_ViewPortTravelTime.RemoveAllChannels();
            m_ViewPortRT.RemoveAllChannels();
            m_ViewPortRangePeriod.RemoveAllChannels();

            m_TravelTimeObservationsSubscribedTo.Clear();
            m_JxJyObservationsSubscribedTo.Clear();

            DATHelpers.ClearLegend(m_LegendFlowControl);

            m_JxPoints.Clear();
            m_JyPoints.Clear();
            m_JzPoints.Clear();
            m_RTPoints.Clear();
            m_TTPoints.Clear();
            m_RangePeriodPoints.Clear();
        }

        public void Subscribe(ITimeProvider time)
        {
            // Stores the time source used to convert observation timestamps; nothing else happens
            // until observations are received.
            m_TimeProvider = time;
        }

        /// <summary>
        /// Handles a batch of range observations: each one whose path resolves is plotted, creating
        /// its legend entry and channels the first time, then its values are buffered for
        /// PublishPoints to draw.
        /// </summary>
        public void ReceiveNewUSBLRangeObservation(object sender, EventArgs ea, IDictionary<string, RefFrameProperties> uid2rfrm)
        {
            NewUSBLRangeObservationEventArgs evtArgs = ea as NewUSBLRangeObservationEventArgs;

            // The PlotValidTravelTime setting is read on every call, so a change takes effect with
            // the next batch; when no settings store opens, only valid travel times are plotted.
            ApplicationSerializer SettingsDB = ApplicationSerializer.Open(false);
            bool bValidTTOnly = true;
            if (SettingsDB != null)
            {
                // bool.Parse accepts only "True" or "False" in any case, with surrounding white
                // space allowed, and throws for any other stored text, which this method does not
                // catch.
                bValidTTOnly = bool.Parse(SettingsDB.GetSettingsData("DataAnalysisTool", "PlotValidTravelTime"));
            }

            // The settings read happens before this check, so a batch of the wrong event-args type
            // still opens the settings store and is then ignored.
            if (evtArgs == null)
                return;

            foreach (var usblRangeObs in evtArgs.USBLRangeObservation)
            {
                // When the setting is off, invalid travel times also pass here; they are still
                // stored as travel-time points but never start a range period.
                if (!bValidTTOnly || (bValidTTOnly && usblRangeObs.TravelTimeValid))
                {
                    // Observation timestamps are converted through the time provider so all
                    // channels and exported rows use the display time base.
                    CommonTime displayTime = m_TimeProvider.ConvertToCommonTime(usblRangeObs.TimeStamp);

                    string sNodeListPath;
                    Color  Colour;

                    // An observation whose nodes do not resolve to a path string and colour is
                    // skipped entirely, with no channel or point created.
                    if (RefFrameProperties.CreateNodeList(usblRangeObs.Nodes, uid2rfrm, out sNodeListPath, out Colour))
                    {
                        // Check to see of we need to create a new view port for the channels associated with this transceiver..
                        if (!m_TravelTimeObservationsSubscribedTo.Contains(sNodeListPath))
                        {
                            // The check box tag holds the full node-list path so
                            // CheckBox_CheckedChanged can turn it back into the friendly name.
                            BSMLegendItem newLegendItem = new BSMLegendItem();
                            newLegendItem.Text = sNodeListPath;
                            newLegendItem.CheckBox.Tag = sNodeListPath;
                            newLegendItem.CheckBox.Checked = true;
                            newLegendItem.CheckBox.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
                            newLegendItem.Swatch.BackColor = Colour;

                            m_LegendFlowControl.Controls.Add(newLegendItem);

                            // Create a new channel to associate with the travel time.
                            try
                            {
                                // The travel-time channel is named with the bare path, which is
                                // how PublishPoints and ChangeChannelVisible find it again in
                                // m_ViewPortTravelTime.
                                GraphingChannelWithDateTime ch =
                                    new GraphingChannelWithDateTime(
                                        GraphingChannelWithDateTime.Content.Unknown,
                                        true,
                                        GlobalDirectives.DEBUG_MODE,
                                        false,
                                        false,
                                        true,
                                        sNodeListPath,
                                        1.0f,
                                        Colour,
                                        Colour,
                                        Colour,
                                        3.0f,
                                        GraphingChannelWithDateTime.Style.Lines,
                                        Orientation.Horizontal,
                                        1,
                                        false,
                                        0.0f,
                                        0.0f,
                                        m_XScaleTravelTimeJxJy_DateTime,
                                        m_YScaleTravelTime_Base10,
                                        displayTime.DateTime);
                                // A failure to create or add the channel is logged and the path is
                                // still marked as subscribed below, so creation is not retried for
                                // it.
                                m_ViewPortTravelTime.AddChannel(ch);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }

                            m_TravelTimeObservationsSubscribedTo.Add(sNodeListPath);

                            // Create a new channel to associate with the range period.
                            try
                            {
                                // The range-period channel reuses the bare path as its name but
                                // lives in its own viewport with its own Y scale, and it is drawn
                                // as points.
                                GraphingChannelWithDateTime ch =
                                    new GraphingChannelWithDateTime(
                                        GraphingChannelWithDateTime.Content.Unknown,
                                        true,
                                        GlobalDirectives.DEBUG_MODE,
                                        false,
                                        false,
                                        true,
                                        sNodeListPath,
                                        1.0f,
                                        Colour,
                                        Colour,
                                        Colour,
                                        3.0f,
                                        GraphingChannelWithDateTime.Style.Markers,
                                        Orientation.Horizontal,
                                        1,
                                        false,
                                        0.0f,
                                        0.0f,
                                        m_XScaleTravelTimeJxJy_DateTime,
                                        m_YScaleRP_Base10,
                                        displayTime.DateTime);
                                // Adds the range-period channel to its own viewport, where
                                // PublishPoints and ChangeChannelVisible look it up by the bare
                                // path.
                                m_ViewPortRangePeriod.AddChannel(ch);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }
                        }

                        // Now check to see if we have a Jx/Jy/Jz/RT channel for this transceiver.
                        if (!m_JxJyObservationsSubscribedTo.Contains(sNodeListPath))
                        {
                            try
                            {
                                // Jx, Jy and Jz channels share one viewport, so they are told
                                // apart by the "X", "Y" and "Z" name suffixes and by different
                                // marker shapes.
                                GraphingChannelWithDateTime ch =
                                    new GraphingChannelWithDateTime(
                                        GraphingChannelWithDateTime.Content.Jx,
                                        true,
                                        GlobalDirectives.DEBUG_MODE,
                                        false,
                                        false,
                                        true,
                                        sNodeListPath + "X",
                                        1.0f,
                                        Colour,
                                        Colour,
                                        Colour,
                                        3.0f,
                                        GraphingChannelWithDateTime.Style.Lines,
                                        Orientation.Horizontal,
                                        1,
                                        false,
                                        0.0f,
                                        0.0f,
                                        m_XScaleTravelTimeJxJy_DateTime,
                                        m_YScaleJxJy_Base10,
                                        displayTime.DateTime,
                                        new TimeSpan(0),
                                        usblRangeObs.Jx,
                                        0.0,
                                        false);
                                // Filled circles mark Jx, crosses mark Jy and filled diamonds mark
                                // Jz, as all three share the same path colour.
                                ch.MarkerStyle = GraphingChannelWithDateTime.MarkerShape.Circle;
                                m_ViewPortJxJy.AddChannel(ch);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }

                            try
                            {
                                // Same construction as the Jx channel apart from the content kind,
                                // the "Y" suffix and the starting value taken from Jy.
                                GraphingChannelWithDateTime ch =
                                    new GraphingChannelWithDateTime(
                                        GraphingChannelWithDateTime.Content.Jy,
                                        true,
                                        GlobalDirectives.DEBUG_MODE,
                                        false,
                                        false,
                                        true,
                                        sNodeListPath + "Y",
                                        1.0f,
                                        Colour,
                                        Colour,
                                        Colour,
                                        3.0f,
                                        GraphingChannelWithDateTime.Style.Lines,
                                        Orientation.Horizontal,
                                        1,
                                        false,
                                        0.0f,
                                        0.0f,
                                        m_XScaleTravelTimeJxJy_DateTime,
                                        m_YScaleJxJy_Base10,
                                        displayTime.DateTime,
                                        new TimeSpan(0),
                                        usblRangeObs.Jy,
                                        0.0,
                                        false);
                                ch.MarkerStyle = GraphingChannelWithDateTime.MarkerShape.X;
                                m_ViewPortJxJy.AddChannel(ch);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }

                            try
                            {
                                // Same construction as the Jx channel apart from the content kind,
                                // the "Z" suffix and the starting value taken from Jz.
                                GraphingChannelWithDateTime ch =
                                    new GraphingChannelWithDateTime(
                                        GraphingChannelWithDateTime.Content.Jz,
                                        true,
                                        GlobalDirectives.DEBUG_MODE,
                                        false,
                                        false,
                                        true,
                                        sNodeListPath + "Z",
                                        1.0f,
                                        Colour,
                                        Colour,
                                        Colour,
                                        3.0f,
                                        GraphingChannelWithDateTime.Style.Lines,
                                        Orientation.Horizontal,
                                        1,
                                        false,
                                        0.0f,
                                        0.0f,
                                        m_XScaleTravelTimeJxJy_DateTime,
                                        m_YScaleJxJy_Base10,
                                        displayTime.DateTime,
                                        new TimeSpan(0),
                                        usblRangeObs.Jz,
                                        0.0,
                                        false);
                                ch.MarkerStyle = GraphingChannelWithDateTime.MarkerShape.Diamond;
                                m_ViewPortJxJy.AddChannel(ch);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }

                            try
                            {
                                // The "RT" channel goes into its own viewport with its own Y
                                // scale; its points come from the GoodSamples value passed to
                                // UpdateJxJy.
                                GraphingChannelWithDateTime ch =
                                    new GraphingChannelWithDateTime(
                                        GraphingChannelWithDateTime.Content.RT,
                                        true,
                                        GlobalDirectives.DEBUG_MODE,
                                        false,
                                        false,
                                        true,
                                        sNodeListPath + "RT",
                                        1.0f,
                                        Colour,
                                        Colour,
                                        Colour,
                                        3.0f,
                                        GraphingChannelWithDateTime.Style.Lines,
                                        Orientation.Horizontal,
                                        1,
                                        false,
                                        0.0f,
                                        0.0f,
                                        m_XScaleTravelTimeJxJy_DateTime,
                                        m_YScaleRT_Base10,
                                        displayTime.DateTime,
                                        new TimeSpan(0),
                                        0.0,
                                        10.0,
                                        false,
                                        true);
                                ch.MarkerStyle = GraphingChannelWithDateTime.MarkerShape.Cross;
                                m_ViewPortRT.AddChannel(ch);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }

                            // Marked as subscribed even if some of the four channels failed to be
                            // created, so creation is not tried again for this path.
                            m_JxJyObservationsSubscribedTo.Add(sNodeListPath);
                        }

                        // Travel time is passed in milliseconds together with its validity flag,
                        // which UpdateTravelTime stores in the point's Status for later
                        // range-period searches.
                        UpdateTravelTime(sNodeListPath, displayTime, usblRangeObs.TravelTime.TotalMilliseconds, usblRangeObs.TravelTimeValid);
                        // GoodSamples is passed in the RT parameter, so the RT series plots the
                        // observation's good-sample value.
                        UpdateJxJy(sNodeListPath, displayTime, usblRangeObs.Jx, usblRangeObs.Jy, usblRangeObs.Jz, usblRangeObs.GoodSamples);
                    }
                }
            }
        }

        /// <summary>
        /// Legend check box handler: it only resolves the friendly name from the tag and raises
        /// ChannelVisibleChangedEvent, leaving the actual show or hide to ChangeChannelVisible.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            StandardCheckBox cb = sender as StandardCheckBox;
            if (cb != null)
            {
                string sName = null;
                // If no name can be resolved from the tag, the change is not reported and no
                // channel changes.
                if (RefFrameProperties.GetName(cb.Tag as string, out sName))
                {
                    NotifyChannelVisibleChange(sName, cb.Checked);
                }

            }
        }

        /// <summary>
        /// Shows or hides the channels of a path matched by substring against the point-list keys,
        /// then updates the legend check state to match.
        /// </summary>
        public void ChangeChannelVisible(string sChName, bool bVisible)
        {
            // Only the first key containing sChName in each list is changed because of the break;
            // for example, "A" matches both "A>B" and "C>A", and whichever comes first in key
            // order wins.
            foreach (string name in m_TTPoints.Keys)
            {
                if (name.Contains(sChName))
                {
                    GraphingChannelWithDateTime ch = m_ViewPortTravelTime.GetChannel(name);
                    if (ch == null)
                        break;

                    ch.ChannelVisible = bVisible;
                    m_ViewPortTravelTime.Refresh();
                    break;
                }
            }

            foreach (string name in m_JxPoints.Keys)
            {
                if (name.Contains(sChName))
                {
                    // The channel name is rebuilt from the key plus the same suffix used at
                    // creation; without the suffix the lookup would not find the Jx channel.
                    GraphingChannelWithDateTime ch = m_ViewPortJxJy.GetChannel(name + "X");
                    if (ch == null)
                        break;

                    ch.ChannelVisible = bVisible;
                    m_ViewPortJxJy.Refresh();
                    break;
                }
            }

            foreach (string name in m_JyPoints.Keys)
            {
                if (name.Contains(sChName))
                {
                    GraphingChannelWithDateTime ch = m_ViewPortJxJy.GetChannel(name + "Y");
                    if (ch == null)
                        break;

                    ch.ChannelVisible = bVisible;
                    m_ViewPortJxJy.Refresh();
                    break;
                }
            }

            foreach (string name in m_JzPoints.Keys)
            {
                if (name.Contains(sChName))
                {
                    GraphingChannelWithDateTime ch = m_ViewPortJxJy.GetChannel(name + "Z");
                    if (ch == null)
                        break;

                    ch.ChannelVisible = bVisible;
                    m_ViewPortJxJy.Refresh();
                    break;
                }
            }

            foreach (string name in m_RTPoints.Keys)
            {
                if (name.Contains(sChName))
                {
                    GraphingChannelWithDateTime ch = m_ViewPortRT.GetChannel(name + "RT");
                    if (ch == null)
                        break;

                    ch.ChannelVisible = bVisible;
                    m_ViewPortRT.Refresh();
                    break;
                }
            }
            // Range-period channels use the bare path as their name, like travel time, but are
            // looked up in their own viewport.
            foreach (string name in m_RangePeriodPoints.Keys)
            {
                if (name.Contains(sChName))
                {
                    GraphingChannelWithDateTime ch = m_ViewPortRangePeriod.GetChannel(name);
                    if (ch == null)
                        break;

                    ch.ChannelVisible = bVisible;
                    m_ViewPortRangePeriod.Refresh();
                    break;
                }
            }

            // Update the legend display.
            DATHelpers.LegendItemChecked(m_LegendFlowControl, sChName, bVisible);
        }

        /// <summary>
        /// Raises ChannelVisibleChangedEvent only when a handler is attached, so with no subscriber
        /// a legend click has no effect on the plot.
        /// </summary>
        private void NotifyChannelVisibleChange(string sChName, bool bVisible)
        {
            if (ChannelVisibleChangedEvent != null)
            {
                ChannelVisibleChangedEvent(sChName, bVisible);
            }
        }

        /// <summary>
        /// Copies every buffered point list into its matching channel, sorts each channel by time,
        /// sorts the legend and rescales all four viewports to fit the data.
        /// </summary>
        public void PublishPoints(Object sender, IList<EventArgs> eaList)
        {
            // If this is called from another thread, re-call this function on the correct thread.
            if (FormHelper.InvokeRequired(this))
            {
                // Calls from a worker thread are queued to the UI thread with BeginInvoke and
                // return at once, so the copy happens later and the caller does not wait for it.
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.PublishPoints), sender, eaList);
                return;
            }

            foreach (string name in m_JxPoints.Keys)
            {
                GraphingChannelWithDateTime ch = m_ViewPortJxJy.GetChannel(name.ToString() + "X");
                if (ch == null)
                    continue;

                // The channel is emptied and refilled from the whole buffered list, which export
                // still reads, so a repeated call adds no duplicates; it is then sorted, because
                // points arrive in observation order rather than strictly by time.
                ch.Clear();
                ch.AddRange(m_JxPoints[name]);
                ch.Sort();
            }

            foreach (string name in m_JyPoints.Keys)
            {
                GraphingChannelWithDateTime ch = m_ViewPortJxJy.GetChannel(name.ToString() + "Y");
                if (ch == null)
                    continue;

                ch.Clear();
                ch.AddRange(m_JyPoints[name]);
                ch.Sort();
            }

            foreach (string name in m_JzPoints.Keys)
            {
                GraphingChannelWithDateTime ch = m_ViewPortJxJy.GetChannel(name.ToString() + "Z");
                if (ch == null)
                    continue;

                ch.Clear();
                ch.AddRange(m_JzPoints[name]);
                ch.Sort();
            }

            foreach (string name in m_RTPoints.Keys)
            {
                GraphingChannelWithDateTime ch = m_ViewPortRT.GetChannel(name.ToString() + "RT");
                if (ch == null)
                    continue;

                ch.Clear();
                ch.AddRange(m_RTPoints[name]);
                ch.Sort();
            }

            foreach (string name in m_TTPoints.Keys)
            {
                GraphingChannelWithDateTime ch = m_ViewPortTravelTime.GetChannel(name.ToString());
                if (ch == null)
                    continue;

                ch.Clear();
                ch.AddRange(m_TTPoints[name]);
                ch.Sort();
            }

            foreach (string name in m_RangePeriodPoints.Keys)
            {
                GraphingChannelWithDateTime ch = m_ViewPortRangePeriod.GetChannel(name.ToString());
                if (ch == null)
                    continue;

                ch.Clear();
                ch.AddRange(m_RangePeriodPoints[name]);
                ch.Sort();
            }

            // The legend is sorted after the channels are updated, so entries added while
            // observations arrived end up in a stable order.
            DATHelpers.SortLegend(m_LegendFlowControl);

            m_ViewPortTravelTime.ZoomToFit(true, true);
            m_ViewPortJxJy.ZoomToFit(true, true);
            // The RT viewport is fitted with a different second argument from the other three
            // viewports.
            m_ViewPortRT.ZoomToFit(true, false);
            m_ViewPortRangePeriod.ZoomToFit(true, true);

        }

        /// <summary>
        /// Buffers one point each for Jx, Jy and Jz when the value is non-zero, plus one RT point,
        /// all stamped with the display time.
        /// </summary>
        private void UpdateJxJy(string sNodeListPath, Helpers.CommonTime displayTime, double jx, double jy, double jz, double RT)
        {
            // A Jx of exactly zero is not stored, so that timestamp has no Jx point to plot or
            // export; the same rule applies to Jy and Jz below.
            if (jx != 0)
            {
                try
                {
                    GraphingChannelItemWithDateTime newPoint = new GraphingChannelItemWithDateTime(new UID.ReferenceFrameUID(), "", displayTime.DateTime, jx);

                    // Do we need to add a new element to the dictionary
                    if (!m_JxPoints.ContainsKey(sNodeListPath))
                    {
                        // The list for a path is created on its first non-zero value, so a path
                        // can have Jx points but no Jy list if every Jy it received was zero.
                        m_JxPoints.Add(sNodeListPath, new List<GraphingChannelItemWithDateTime>());
                    }

                    // Now add the new point
                    m_JxPoints[sNodeListPath].Add(newPoint);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            if (jy != 0)
            {
                try
                {
                    GraphingChannelItemWithDateTime newPoint = new GraphingChannelItemWithDateTime(new UID.ReferenceFrameUID(), "", displayTime.DateTime, jy);

                    // Do we need to add a new element to the dictionary
                    if (!m_JyPoints.ContainsKey(sNodeListPath))
                    {
                        m_JyPoints.Add(sNodeListPath, new List<GraphingChannelItemWithDateTime>());
                    }

                    // Now add the new point
                    m_JyPoints[sNodeListPath].Add(newPoint);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            if (jz != 0)
            {
                try
                {
                    GraphingChannelItemWithDateTime newPoint = new GraphingChannelItemWithDateTime(new UID.ReferenceFrameUID(), "", displayTime.DateTime, jz);

                    // Do we need to add a new element to the dictionary
                    if (!m_JzPoints.ContainsKey(sNodeListPath))
                    {
                        m_JzPoints.Add(sNodeListPath, new List<GraphingChannelItemWithDateTime>());
                    }

                    // Now add the new point
                    m_JzPoints[sNodeListPath].Add(newPoint);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            {
                // Unlike the three components above, the RT point is stored even when the value is
                // zero.
                try
                {
                    GraphingChannelItemWithDateTime newPoint = new GraphingChannelItemWithDateTime(new UID.ReferenceFrameUID(), "", displayTime.DateTime, RT);

                    // Do we need to add a new element to the dictionary
                    if (!m_RTPoints.ContainsKey(sNodeListPath))
                    {
                        m_RTPoints.Add(sNodeListPath, new List<GraphingChannelItemWithDateTime>());
                    }

                    // Now add the new point
                    m_RTPoints[sNodeListPath].Add(newPoint);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Buffers a travel-time point and, for a valid fix that has an earlier valid fix, a
        /// range-period point holding the seconds between them.
        /// </summary>
        private void UpdateTravelTime(string sNodeListPath, Helpers.CommonTime displayTime, double TT, bool Valid)
        {
            // Travel times of zero or less are dropped entirely and cannot start or continue a
            // range period.
            if (TT > 0)
            {
                try
                {
                    // Associate validity with the GraphingChannelItemWithDateTime Status member
                    GraphingChannelItemWithDateTime newPoint = new GraphingChannelItemWithDateTime(new UID.ReferenceFrameUID(), "", displayTime.DateTime, TT, Valid.ToString());

                    // Do we need to add a new element to the dictionary
                    if (!m_TTPoints.ContainsKey(sNodeListPath))
                    {
                        // The travel-time and range-period lists for a path are created only by a
                        // valid observation, so invalid ones received before that are not kept.
                        if (Valid) // We only have valid observations
                        {
                            m_TTPoints.Add(sNodeListPath, new List<GraphingChannelItemWithDateTime>());
                            m_RangePeriodPoints.Add(sNodeListPath, new List<GraphingChannelItemWithDateTime>());
                            m_TTPoints[sNodeListPath].Add(newPoint);
                        }
                    }
                    else
                    {
                        // Now add the new point

                        if (Valid) // We only have valid observations
                        {
                            // Compute the time difference between this fix and the previous.
                            for (int i = m_TTPoints[sNodeListPath].Count - 1; i >= 0; i--)
                            {
                                GraphingChannelItemWithDateTime item = m_TTPoints[sNodeListPath][i];
                                if (item.Status == "True" && item.X < newPoint.X)
                                {
                                    double dDiff = 0;
                                    dDiff = (newPoint.X - item.X).TotalMilliseconds / 1000;
                                    // A gap of 60 s or more records no period, so a long silence
                                    // does not show up as one huge period; for example, fixes 75 s
                                    // apart add nothing.
                                    if (dDiff >= 60)
                                    {
                                        break;
                                    }
                                    item = new GraphingChannelItemWithDateTime(new UID.ReferenceFrameUID(), "", displayTime.DateTime, dDiff);
                                    m_RangePeriodPoints[sNodeListPath].Add(item);
                                    // Only the nearest earlier valid fix counts; older valid
                                    // points are never considered once one is found.
                                    break;
                                }
                            }
                        }

                        // The point is added after the period search, so the search never finds
                        // the new point itself.
                        m_TTPoints[sNodeListPath].Add(newPoint);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Passes changes of the shared X scale to DateTimeScaleChangedEvent when a handler is
        /// attached, keeping the original sender and event args.
        /// </summary>
        private void m_XScaleTravelTimeJxJy_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            if (DateTimeScaleChangedEvent != null)
            {
                DateTimeScaleChangedEvent(sender, ea);
            }
        }

        private void TravelTimeSeriesPlotControl_Load(object sender, EventArgs e)
        {
            // Runs the resize layout once on load, so the viewports are placed before the first
            // real resize.
            TravelTimeSeriesPlotControl_Resize(null, null);
        }

        /// <summary>
        /// Stacks the four viewports in the graph group box in height units of 2, 2, 1 and the
        /// remainder, and then aligns each Y scale to its viewport and the shared X scale under the
        /// bottom one.
        /// </summary>
        private void TravelTimeSeriesPlotControl_Resize(object sender, EventArgs e)
        {
            int usableWidth = m_GraphGroupBox.Width - m_ViewPortTravelTime.Left;
            // With a group box height of 614 this gives (614 - 3 * (23 + 21)) / 6 = 482 / 6, which
            // integer division makes 80, so the travel-time and Jx/Jy viewports are 160 high and
            // RT is 80.
            int unitValue = (m_GraphGroupBox.Height - (3 * (m_ViewPortGap + (m_Padding * 7)))) / 6;

            Rectangle TTViewPortBounds =
                new Rectangle(m_YScaleTravelTime_Base10.Right,
                              m_GraphGroupBox.Top + m_ViewPortGap,
                              usableWidth - m_ViewPortGap,
                              unitValue * 2);

            Rectangle JxJyViewPortBounds =
                new Rectangle(TTViewPortBounds.Left,
                              (m_Padding * 5) + TTViewPortBounds.Bottom,
                              usableWidth - m_ViewPortGap,
                              unitValue * 2);

            Rectangle RTViewPortBounds =
                new Rectangle(TTViewPortBounds.Left,
                              (m_Padding * 5) + JxJyViewPortBounds.Bottom,
                              usableWidth - m_ViewPortGap,
                              unitValue);

            // The bottom viewport takes whatever is left above the X scale; with the 614 example
            // the RT bottom is 456, so its height is 614 - 15 - 456 - 61 - 2 = 80.
            Rectangle RPViewPortBounds =
                new Rectangle(TTViewPortBounds.Left,
                              (m_Padding * 5) + RTViewPortBounds.Bottom,
                              usableWidth - m_ViewPortGap,
                              m_GraphGroupBox.Height - (m_Padding * 5) - RTViewPortBounds.Bottom - m_XScaleTravelTimeJxJy_DateTime.Height - 2);

            m_ViewPortTravelTime.Bounds = TTViewPortBounds;
            m_ViewPortJxJy.Bounds = JxJyViewPortBounds;
            m_ViewPortRT.Bounds = RTViewPortBounds;
            m_ViewPortRangePeriod.Bounds = RPViewPortBounds;

            m_ViewPortTravelTime.AlignScaleToSide(m_YScaleTravelTime_Base10, AnchorStyles.Left);
            m_ViewPortJxJy.AlignScaleToSide(m_YScaleJxJy_Base10, AnchorStyles.Left);
            m_ViewPortRT.AlignScaleToSide(m_YScaleRT_Base10, AnchorStyles.Left);
            m_ViewPortRangePeriod.AlignScaleToSide(m_YScaleRP_Base10, AnchorStyles.Left);
            // The shared date-time scale is aligned only under the bottom viewport, yet it drives
            // the X axis of all four.
            m_ViewPortRangePeriod.AlignScaleToSide(m_XScaleTravelTimeJxJy_DateTime, AnchorStyles.Bottom);
        }

        /// <summary>
        /// Shared hover handler for all four viewports: it shows the time and value under the
        /// cursor together with the friendly name resolved from the channel name.
        /// </summary>
        private void m_ViewPortTravelTime_HitTestInfoEvent(string xInfo, string yInfo, string desc, string chname)
        {
                // Get the friendly name...
                string sFriendlyName = string.Empty;
                RefFrameProperties.GetName(chname, out sFriendlyName); 

                m_XLabelInfo.Text = "Time: " + xInfo;
                m_YValueInfo.Text = "Value: " + yInfo + " (" + sFriendlyName + ")";
        }

        /// <summary>
        /// Sets the window of the shared X scale; all four viewports plot against it, so each is
        /// refreshed, and this is also the window ExportObs writes.
        /// </summary>
        public void SetScale(DateTime start, TimeSpan span)
        {
            m_XScaleTravelTimeJxJy_DateTime.StartUnits = start;
            m_XScaleTravelTimeJxJy_DateTime.SpanUnits = span;

            m_ViewPortTravelTime.Refresh();
            m_ViewPortJxJy.Refresh();
            m_ViewPortRT.Refresh();
            m_ViewPortRangePeriod.Refresh();
        }

        /// <summary>
        /// Any viewport's view change is reported as a Pan of the shared X scale, whatever kind of
        /// change actually happened in that viewport.
        /// </summary>
        private void m_ViewChangedEvent(object sender, EventArgs args)
        {
            if (DateTimeScaleChangedEvent != null)
                DateTimeScaleChangedEvent(m_XScaleTravelTimeJxJy_DateTime, new ScaleChangedEventArgs(ScaleChangeReason.StartChanged));
        }
    }
}
