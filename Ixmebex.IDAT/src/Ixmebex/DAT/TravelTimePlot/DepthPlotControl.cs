/*
 * Plots depth readings against time, one scatter channel per source in the viewport.
 * ReceiveNewDepthObservation converts each timestamp through the time provider, so Subscribe must
 * come first. The first reading from a source adds a checked legend entry and, if valid, a
 * channel. Every reading is buffered in m_DepthPoints until PublishPoints, which runs on the UI
 * thread, appends them to their channels, sorts the legend and zooms to fit. Legend checkbox
 * changes are only reported through ChannelVisibleChangedEvent; the host applies them by calling
 * ChangeChannelVisible, and x-axis or viewport changes are forwarded through
 * DateTimeScaleChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.UIControls;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.DAT.TravelTimePlot
{
    public partial class DepthPlotControl : UserControl
    {
        /// <summary>
        /// Raised with the source name and the new checkbox state when the user toggles a legend
        /// entry; nothing in this control hides the channel until ChangeChannelVisible is called.
        /// </summary>
        public event ChannelVisibleDelegate ChannelVisibleChangedEvent;

        /// <summary>
        /// Names of sources that already have a legend entry; whether a name is in here decides if
        /// a reading creates a legend entry and channel before it is buffered as a point.
        /// </summary>
        private List<string> m_DepthObservationsSubscribedTo = new List<string>();
        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// Readings waiting for PublishPoints, keyed by the same name that the channel is given in
        /// the viewport.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_DepthPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();

        private const int m_ViewPortVerticalGap = 15;

        private const int MARKER_SIZE = 2;

        public DepthPlotControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the application colours reach the designer-created
            // child controls as well.
            ApplicationColours.SetContainerControlColours(this);
            m_ViewPortDepth.HitTestExtraInfoEvent += m_ViewPortDepth_HitTestInfoEvent;
        }

        /// <summary>
        /// Viewport, legend, name list and buffer are reset together, so a source seen afterwards
        /// is treated as new and gets a fresh legend entry and channel.
        /// </summary>
        public void ClearGraphs()
        {
            m_ViewPortDepth.RemoveAllChannels();
            m_DepthObservationsSubscribedTo.Clear();
            DATHelpers.ClearLegend(m_LegendFlowControl);
            m_DepthPoints.Clear();
        }

        /// <summary>
        /// Must be called before any reading arrives, because every reading's timestamp is
        /// converted through this provider.
        /// </summary>
        public void Subscribe(ITimeProvider time)
        {
            m_TimeProvider = time;
        }

        public void ReceiveNewDepthObservation(object sender, EventArgs ea, IDictionary<string, RefFrameProperties> uid2rfrm)
        {
            // Arguments of any other type are ignored without error.
            NewDepthObservationEventArgs e = ea as NewDepthObservationEventArgs;

            if (e == null)
            {
                return;
            }

            foreach (Observations.IDepthObs obs in e.DepthObservation)
            {
                var dt = m_TimeProvider.ConvertToCommonTime(obs.TimeStamp);
                string uid = obs.SourceUID.ValueAsBase64String();

                if(uid != null)
                {
                    string uidName;
                    Color col;
                    RefFrameProperties.GetName(uid, uid2rfrm, out uidName, out col);
                    // Keyed by the resolved name, not the UID, so UIDs that resolve to the same
                    // name share one legend entry and one channel.
                    if (!m_DepthObservationsSubscribedTo.Contains(uidName))
                    {
                        BSMLegendItem item = new BSMLegendItem();
                        item.Text = uidName;

                        // The tag carries the name so the checkbox handler can tell which source
                        // was toggled.
                        item.CheckBox.Tag = uidName;
                        item.CheckBox.Checked = true;
                        item.CheckBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);

                        item.Swatch.BackColor = col;

                        m_LegendFlowControl.Controls.Add(item);
                        m_DepthObservationsSubscribedTo.Add(uidName);

                        // The first reading's time and depth are passed to the constructor as
                        // its preferred view, and the reading is buffered below like every other;
                        // if it is invalid, the legend entry exists but no channel is created.
                        if (obs.Valid)
                        {
                            try
                            {
                                GraphingChannelWithDateTime chan = new GraphingChannelWithDateTime(
                                    GraphingChannelWithDateTime.Content.Depth,
                                    true,
                                    true,
                                    true,
                                    false,
                                    true,
                                    uidName,
                                    1F,
                                    col,
                                    col,
                                    col,
                                    3F,
                                    GraphingChannelWithDateTime.Style.Markers,
                                    Orientation.Vertical,
                                    2,
                                    false,
                                    0,
                                    0,
                                    m_XScaleDepth_DateTime,
                                    m_YScaleDepth,
                                    dt.DateTime,
                                    TimeSpan.Zero,
                                    obs.Depth,
                                    10,
                                    false,
                                    false
                                    );
                                m_ViewPortDepth.AddChannel(chan);
                                
                            }
                            catch (Exception ex)
                            {
                                // Failures are logged so one source cannot stop the rest of the
                                // batch.
                                WindowsEvent.Log(ex);
                            }
                        }
                    }

                    // Buffered only; nothing is drawn until PublishPoints runs.
                    UpdateDepth(uidName, dt.DateTime, obs.Depth);
                }
            }
        }


        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            StandardCheckBox cb = sender as StandardCheckBox;

            // determine the indiv or composite uid
            string uidName = null;
            // The tag is mapped back through RefFrameProperties.GetName, and the event is raised
            // only when that lookup succeeds.
            if (RefFrameProperties.GetName(cb.Tag as string, out uidName))
            {
                NotifyChannelVisibleChange(uidName, cb.Checked);
            }
        }

        /// <summary>
        /// Applies a visibility change from the host: the channel is shown or hidden, a legend
        /// control whose key matches the name is shown or hidden, and DATHelpers brings the
        /// checkbox state into line.
        /// </summary>
        public void ChangeChannelVisible(string sChName, bool bVisible)
        {
            GraphingChannelWithDateTime chan = m_ViewPortDepth.GetChannel(sChName);
            if (chan != null)
            {
                chan.ChannelVisible = bVisible;
                m_ViewPortDepth.Refresh();
            }

            // Change the corresponding legend checkbox
            if (m_LegendFlowControl.Controls.ContainsKey(sChName))
            {
                int index = m_LegendFlowControl.Controls.IndexOfKey(sChName);
                m_LegendFlowControl.Controls[index].Visible = bVisible;
            }


            DATHelpers.LegendItemChecked(m_LegendFlowControl, sChName, bVisible);
        }

        private void NotifyChannelVisibleChange(string sChName, bool Visible)
        {
            if (this.ChannelVisibleChangedEvent != null)
            {
                this.ChannelVisibleChangedEvent(sChName, Visible);
            }
        }

        public void PublishPoints(object sender, IList<EventArgs> eaList)
        {
            // Off the UI thread the call re-posts itself with BeginInvoke and returns straight
            // away, so the drawing happens later and asynchronously on the UI thread.
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(
                    this,
                    new BaseSuperDelegate(PublishPoints),
                    new object[] { sender, eaList }
                    );
                return;
            }

            foreach (string uidName in m_DepthPoints.Keys)
            {
                var depthViewPort = m_ViewPortDepth.GetChannel(uidName);
                if (depthViewPort == null)
                    continue;
                depthViewPort.AddRange(m_DepthPoints[uidName]);
                // Sorting after appending keeps each channel's points in time order.
                depthViewPort.Sort();
            }
            m_DepthPoints.Clear();

            DATHelpers.SortLegend(m_LegendFlowControl);

            // Both axes are refitted after every publish so the view covers all the data drawn so
            // far.
            m_ViewPortDepth.ZoomToFit(true, true);
        }

        private void UpdateDepth(string uid, DateTime displaytime, double Depth)
        {
            try
            {

                // Buffered points carry a new ReferenceFrameUID and empty strings; only the time
                // and depth come from the reading.
                GraphingChannelItemWithDateTime item =
                    new GraphingChannelItemWithDateTime(
                        new ReferenceFrameUID(),
                        "",
                        displaytime,
                        Depth,
                        "");

                // The list for a source is created by its first buffered reading.
                if (!m_DepthPoints.ContainsKey(uid))
                {
                    m_DepthPoints.Add(uid, new List<GraphingChannelItemWithDateTime>());
                }
                m_DepthPoints[uid].Add(item);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        private void DepthPlotControl_Load(object sender, EventArgs e)
        {
            // Calling the resize handler once on load lines the scales up before any real resize
            // happens.
            DepthPlotControl_Resize(this, null);
        }

        private void DepthPlotControl_Resize(object sender, EventArgs e)
        {
            m_ViewPortDepth.AlignScaleToSide(m_XScaleDepth_DateTime, AnchorStyles.Bottom);
            m_ViewPortDepth.AlignScaleToSide(m_YScaleDepth, AnchorStyles.Left);
        }

        public event Scale_DateTime.ScaleChangedDelegate DateTimeScaleChangedEvent;

        private void m_XScaleDepth_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            // Passed on unchanged, so listeners see the x-scale as sender with its own change
            // reason.
            DateTimeScaleChangedEvent?.Invoke(sender, ea);
        }

        private void m_YScaleDepth_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortDepth.Refresh();
        }

        private void m_ViewPortDepth_HitTestInfoEvent(string xInfo, string yInfo, string desc, string chname)
        {
            var uidName = string.Empty;
            // The channel name is resolved to a display name; for example, xInfo "12:00:01" and
            // yInfo "5.2" give "Time: 12:00:01" and "Value: 5.2 (name)".
            RefFrameProperties.GetName(chname, out uidName);
            m_XLabelInfo.Text = "Time: " + xInfo;
            m_YValueInfo.Text = "Value: " + yInfo + " (" + uidName + ")";
        }

        /// <summary>
        /// Lets the host set the visible time window, for example a start time with a ten-minute
        /// span.
        /// </summary>
        public void SetScale(DateTime start, TimeSpan span)
        {
            m_XScaleDepth_DateTime.StartUnits = start;
            m_XScaleDepth_DateTime.SpanUnits = span;
        }

        private void m_ViewPortDepth_ViewChangedEvent(object sender, EventArgs args)
        {
            // A pan or zoom in the viewport is reported as a Zoom change coming from the x-scale,
            // so listeners receive the same sender as for a direct scale change.
            DateTimeScaleChangedEvent?.Invoke(m_XScaleDepth_DateTime, new ScaleChangedEventArgs(ScaleChangeReason.StartAndSpanChanged));
        }
    }
}
