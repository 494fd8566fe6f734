/*
 * Collects the horizontal and vertical bearing components (Jx, Jy) of ranging observations and
 * draws them as one scatter channel per node-list path. ReceiveNewUSBLRangeObservation filters the
 * incoming observations. The first time a path appears, it creates that path's legend item and
 * chart channel. Each accepted point is then buffered through UpdateJxJy. PublishPoints later
 * hands the buffered lists to the channels on the UI thread. Legend checkboxes raise
 * ChannelVisibleChangedEvent, and ChangeChannelVisible applies visibility from outside.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UIControls;

namespace Ixmebex.DAT.TravelTimePlot
{
    public partial class JxJyPlotControl : UserControl
    {
        /// <summary>
        /// Set by Subscribe, which must run before the first observation arrives, because every
        /// accepted observation dereferences it to convert its timestamp.
        /// </summary>
        private ITimeProvider m_TimeProvider;

        /// <summary>
        /// Paths that already have a legend item and a channel, so each path gets both exactly
        /// once.
        /// </summary>
        private readonly List<string> m_JxJyObservationsSubscribedTo = new List<string>();
        /// <summary>
        /// Buffered points keyed by the same path name as the channel; UpdateJxJy fills it and
        /// PublishPoints reads it.
        /// </summary>
        private readonly Dictionary<string, List<GraphingChannelItemXY>> m_JxJyPoints = new Dictionary<string, List<GraphingChannelItemXY>>();

        private const int m_ViewPortVerticalGap = 15;

        #region External Events

        public event ChannelVisibleDelegate ChannelVisibleChangedEvent;

        #endregion

        public JxJyPlotControl()
        {
            InitializeComponent();

            ApplicationColours.SetContainerControlColours(this);

            // Hover details from the plot are routed to the two info labels below the graph.
            m_ViewPortJxJy.HitTestExtraInfoEvent += m_ViewPortJxJy_HitTestInfoEvent;

        }

        #region Public

        /// <summary>
        /// Clears channels, known paths, legend items and buffered points together, so the next
        /// observation for any path recreates its legend item and channel.
        /// </summary>
        public void ClearGraphs()
        {
            m_ViewPortJxJy.RemoveAllChannels();
            m_JxJyObservationsSubscribedTo.Clear();
            DATHelpers.ClearLegend(m_LegendFlowControl);
            m_JxJyPoints.Clear();
        }

        public void Subscribe(ITimeProvider time)
        {
            m_TimeProvider = time;
        }

        /// <summary>
        /// The setting is read on every call and defaults to true when the serializer cannot be
        /// opened. bool.Parse throws if the stored text is not a boolean.
        /// </summary>
        public void ReceiveNewUSBLRangeObservation(object sender, EventArgs ea, IDictionary<string, RefFrameProperties> uid2rfrm)
        {
            NewUSBLRangeObservationEventArgs USBLObservationArgs = ea as NewUSBLRangeObservationEventArgs;

            ApplicationSettings.ApplicationSerializer serializer = ApplicationSettings.ApplicationSerializer.Open(false);

            bool plotTravelTimesOnly = true;

            if (serializer != null)
            {
                plotTravelTimesOnly = bool.Parse(serializer.GetSettingsData("DataAnalysisTool", "PlotValidTravelTime"));
            }

            // The as-cast yields null for any other EventArgs type, and the call then does
            // nothing.
            if (USBLObservationArgs == null)
                return;

            foreach (IUSBLRangeObs o in USBLObservationArgs.USBLRangeObservation)
            {
                // Points without valid Jx/Jy are always skipped; an invalid travel time also skips
                // a point, but only when the setting is on.
                if (o.JxJyValid == false)
                    continue;

                if (plotTravelTimesOnly && !o.TravelTimeValid)
                    continue;

                CommonTime emitTime = m_TimeProvider.ConvertToCommonTime(o.TimeStamp);
                string name;
                Color colour;
                // Name and colour are used only when the node list resolves. The name keys the
                // legend tag, the channel and the point buffer.
                if (RefFrameProperties.CreateNodeList(o.Nodes, uid2rfrm, out name, out colour))
                {
                    if (m_JxJyObservationsSubscribedTo.Contains(name) == false)
                    {
                        //Create new graphing channel and add to control
                        BSMLegendItem sli = new BSMLegendItem();
                        sli.Text = name;
                        // The tag carries the path name so CheckBox_CheckedChanged can map the box
                        // back to its path.
                        sli.CheckBox.Tag = name;
                        sli.CheckBox.Checked = true;
                        sli.CheckBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
                        sli.Swatch.BackColor = colour;
                        m_LegendFlowControl.Controls.Add(sli);

                        // If channel creation throws, the error is logged but the name is still
                        // recorded below, so creation is not retried for that path.
                        try
                        {
                            // The channel is bound to the Jx and Jy scales, and uses the path
                            // colour for line and markers, with size-4 cross markers.
                            m_ViewPortJxJy.AddChannel(
                                new GraphingChannelXY(
                                                GraphingChannelXY.Content.Unknown
                                                , true
                                                , true
                                                , true
                                                , false
                                                , true
                                                , name
                                                , 1
                                                , colour
                                                , colour
                                                , colour //markercolour
                                                , 4 //markersize
                                                , GraphingChannelXY.Style.Markers
                                                , Orientation.Vertical
                                                , 2
                                                , false
                                                ,0
                                                , 0
                                                , m_XScaleJx_Base10
                                                , m_YScaleJy_Base10
                                                ,-0.001
                                                , 0.002
                                                ,-0.001
                                                , 0.002
                                        , false
                                        ,false
                                    )

                                );
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e);
                        }

                        m_JxJyObservationsSubscribedTo.Add(name);
                    }

                    var Jx = o.Jx;
                    var Jy = o.Jy;
                    // This only buffers the point; nothing is drawn until PublishPoints runs.
                    UpdateJxJy(name, emitTime.DateTime, Jx, Jy);
                }
            }




        }


        #endregion


        /// <summary>
        /// Converts the tagged path name into its description and raises the event only when that
        /// lookup succeeds. No channel is changed here.
        /// </summary>
        void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            StandardCheckBox sb = sender as StandardCheckBox;

            string description = null;
            if (RefFrameProperties.GetName(sb.Tag as string, out description))
            {
                NotifyChannelVisibleChange(description, sb.Checked);
            }
        }

        /// <summary>
        /// Matches by substring and acts only on the first buffered key containing sChName: with
        /// keys "A-B" and "A-C", the name "A" toggles just whichever is enumerated first. The
        /// legend checkbox is updated in every case.
        /// </summary>
        public void ChangeChannelVisible(string sChName, bool bVisible)
        {
            foreach (string sUID in m_JxJyPoints.Keys)
            {
                if (sUID.Contains(sChName))
                {
                    GraphingChannelXY graphingChannel = m_ViewPortJxJy.GetChannel(sUID);

                    // A missing channel ends the search rather than trying later keys.
                    if (graphingChannel == null)
                        break;

                    graphingChannel.ChannelVisible = bVisible;
                    m_ViewPortJxJy.Refresh();

                    break;
                }
            }

            DATHelpers.LegendItemChecked(m_LegendFlowControl, sChName, bVisible);
        }

        private void NotifyChannelVisibleChange(string sChName, bool bVisible)
        {
            if (this.ChannelVisibleChangedEvent != null)
            {
                ChannelVisibleChangedEvent(sChName, bVisible);
            }
        }

        /// <summary>
        /// May be called off the UI thread; it then re-posts itself with the same arguments and
        /// returns, so the body below only runs on the UI thread.
        /// </summary>
        public void PublishPoints(object sender, IList<EventArgs> eaList)
        {
            //Have to use Invoke Required as this method is called from Tool Observation Collection Thread
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.PublishPoints), new Object[] { sender, eaList });
                return;
            }

            //DAT Packet Loop
            foreach (string sUID in m_JxJyPoints.Keys)
            {
                //Add Points to Channel
                GraphingChannelXY graphingChannel = m_ViewPortJxJy.GetChannel(sUID);

                // A path without a channel is skipped, so later paths, the legend sort and the
                // zoom still run.
                if (graphingChannel == null)
                    continue;

                // Each channel receives the full buffered list for its path.
                graphingChannel.AddRange(m_JxJyPoints[sUID]);
                m_JxJyPoints[sUID].Clear();
            }

            //12/05/2014 Sort Legend
            DATHelpers.SortLegend(m_LegendFlowControl);

            //07/05/2014 ZoomToFit Y Scale
            m_ViewPortJxJy.ZoomToFit(true, true);
        }

        private void UpdateJxJy(string sNodeListPath, DateTime displayTime,  double jx, double jy)
        {
            try
            {

                // Only the time, jx and jy carry data; the identifier and both strings are left
                // empty.
                GraphingChannelItemXY chartItemJx = new GraphingChannelItemXY(new ReferenceFrameUID(), "", displayTime, jx, jy, "");

                // The buffer list is created lazily on a path's first point.
                if (!m_JxJyPoints.ContainsKey(sNodeListPath))
                {
                    m_JxJyPoints.Add(sNodeListPath, new List<GraphingChannelItemXY>());
                }

                m_JxJyPoints[sNodeListPath].Add(chartItemJx);

            }
            catch (Exception e)
            {
                // A failing point is logged and dropped; the caller continues with the next
                // observation.
                WindowsEvent.Log(e);
            }

        }

        private void m_XScaleJx_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortJxJy.Refresh();
        }

        private void m_YScaleJy_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortJxJy.Refresh();
        }

        public void SetScale(DateTime start, TimeSpan span)
        {
            // Sets the visible window of the plot from a start time and a span.
            m_ViewPortJxJy.SetVisible(start, span);
        }

        private void JxJyPlotControl_Load(object sender, EventArgs e)
        {
            // Aligns the scales once on load, before any resize occurs.
            this.JxJyPlotControl_Resize(null, null);
        }

        private void JxJyPlotControl_Resize(object sender, EventArgs e)
        {
            // Keeps the Jx scale along the bottom of the plot and the Jy scale along its left side
            // after any size change.
            m_ViewPortJxJy.AlignScaleToSide(m_XScaleJx_Base10, AnchorStyles.Bottom);
            m_ViewPortJxJy.AlignScaleToSide(m_YScaleJy_Base10, AnchorStyles.Left);
        }



        void m_ViewPortJxJy_HitTestInfoEvent(string xInfo, string yInfo, string desc, string chname)
        {
            string name = string.Empty;
            RefFrameProperties.GetName(chname, out name);
            m_XLabelInfo.Text = "Time: " + xInfo;
            // The hovered channel name is shown as its description in brackets, for example
            // "Value: 0.0012 (name)".
            m_YValueInfo.Text = "Value: " + yInfo + " (" + name + ")";
        }
    }
}
