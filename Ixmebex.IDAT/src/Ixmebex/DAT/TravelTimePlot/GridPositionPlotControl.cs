/*
 * Plots the horizontal positions of tracked sources in a Windows Forms panel, keeping two point
 * channels for each source-and-filter name: an absolute one, and one with a " ShipFrame" suffix
 * for vessel-relative positions. The first time a name appears, ReceiveNewGridPositionObservation
 * creates its legend item and both channels; after that it buffers every point in
 * m_GridPositionPoints under its channel name. PublishPoints later copies those buffers into the
 * viewport on the UI thread. Subscribe must supply the time provider before any observation
 * arrives. Visibility is recomputed whenever the Ship Frame switch or the filter list changes, and
 * a channel shows only when its frame matches the mode, its filter is selected and its legend box
 * is checked.
 */
using Ixmebex.Colours;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.UID;
using Ixmebex.UITools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace Ixmebex.DAT.TravelTimePlot
{
    public partial class GridPositionPlotControl : UserControl
    {

        /// <summary>
        /// These delegates let the visibility and zoom helpers re-post themselves through
        /// BeginInvoke, so their work runs on the UI thread when they are called from another
        /// thread.
        /// </summary>
        private delegate void SetChannelVisibleHandler(GraphingChannelXY channel, bool bVisible);
        private delegate void SetLegendItemVisibleHandler(BSMLegendItem item, bool bVisible);
        private delegate void ZoomRefreshViewportHandler(ViewPortXY viewport);

        /// <summary>
        /// Height the designer gives the two hit-test info labels.
        /// </summary>
        const int m_ViewPortVerticalGap = 15;
        const int MARKER_SIZE = 2;

        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// Names (source name plus filter abbreviation) that already have a legend item and a
        /// channel pair. The code checks this list before creating them, so each name gets only one
        /// set. Only ClearGraphs empties it.
        /// </summary>
        private List<string> m_GridPositionObservationsSubscribedTo = new List<string>();
        /// <summary>
        /// Selected solution types. A channel is shown only if its name contains the abbreviation
        /// of one of these, so an empty list hides every channel.
        /// </summary>
        private List<eFilterID> m_FilterList = new List<eFilterID>();
        private DeviceColourGenerator m_DeviceColourGenerator = new DeviceColourGenerator();
        /// <summary>
        /// Buffered points for each channel, keyed by the absolute name or that name plus "
        /// ShipFrame". These keys also drive SetChannelsVisible, ChangeChannelVisible and
        /// PublishPoints, so none of them touches a channel that has never received a point.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemXY>> m_GridPositionPoints = new Dictionary<string, List<GraphingChannelItemXY>>();
        /// <summary>
        /// True when vessel-relative channels are shown instead of absolute ones; the Ship Frame
        /// checkbox sets it.
        /// </summary>
        private bool m_bShipFrame;

        public event ChannelVisibleDelegate ChannelVisibleChangedEvent;

        public GridPositionPlotControl()
        {
            InitializeComponent();
            ApplicationColours.SetContainerControlColours(this);
            // Hit-test details from the viewport are written into the two info labels.
            m_ViewPortGridPosition.HitTestExtraInfoEvent += m_ViewPortGridPosition_HitTestInfoEvent;
        }

        /// <summary>
        /// Resets channels, registered names, legend items and buffered points together, so a name
        /// seen again later recreates its legend item and both channels. The filter list and the
        /// Ship Frame mode are kept.
        /// </summary>
        public void ClearGraphs()
        {
            m_ViewPortGridPosition.RemoveAllChannels();
            m_GridPositionObservationsSubscribedTo.Clear();
            DATHelpers.ClearLegend(m_LegendFlowControl);

            m_GridPositionPoints.Clear();
        }

        /// <summary>
        /// Must be called before the first observation arrives, because every valid point converts
        /// its timestamp through this provider.
        /// </summary>
        public void Subscribe(ITimeProvider time)
        {
            m_TimeProvider = time;
        }

        /// <summary>
        /// Handles a batch of grid position observations. uid2rfrm maps source UIDs to reference
        /// frame properties, which supply each source's display name and colour. Event arguments of
        /// any other type are ignored.
        /// </summary>
        public void ReceiveNewGridPositionObservation(object sender, EventArgs ea, IDictionary<string, RefFrameProperties> uid2rfrm)
        {
            if (!(ea is NewGridPositionObservationEventArgs e))
                return;

            IDATGridPositionObs gpObs;
            foreach (var o in e.GridPositionObservation)
            {
                gpObs = o as IDATGridPositionObs;
                // A point without a valid X and a valid Y is dropped, and no legend item or
                // channel is made for it.
                if ((gpObs.XValid && gpObs.YValid))
                {
                    // Converts the observation timestamp to display time; this needs the provider
                    // set by Subscribe.
                    CommonTime displayTime = m_TimeProvider.ConvertToCommonTime(gpObs.TimeStamp);

                    string pointSourceName = string.Empty;
                    Color pointColour = Color.SteelBlue;

                    // The source UID in Base64 form is the key looked up in uid2rfrm. If it is
                    // null, the point keeps an empty name and the SteelBlue default colour.
                    string observationSource = gpObs.SourceUID.ValueAsBase64String();
                    if (observationSource != null)
                    {
                        RefFrameProperties.GetName(observationSource, uid2rfrm, out pointSourceName, out pointColour);
                    }

                    // Appending the filter abbreviation gives a source a separate legend entry and
                    // channel pair for each solution type. One source seen under two filters
                    // therefore yields two names.
                    pointSourceName += RefFrameProperties.GetFilterAbbrev(gpObs.Filter);

                    if (!m_GridPositionObservationsSubscribedTo.Contains(pointSourceName))
                    {
                        BSMLegendItem legendItem = new BSMLegendItem();
                        legendItem.Text = pointSourceName;
                        legendItem.CheckBox.Tag = pointSourceName;
                        legendItem.CheckBox.Checked = true;
                        legendItem.CheckBox.CheckedChanged += CheckBox_CheckedChanged;
                        legendItem.Swatch.BackColor = pointColour;
                        // The legend item starts hidden. Only CheckChannelVisible shows it, and
                        // that runs from SetChannelsVisible after a filter list change or a Ship
                        // Frame toggle.
                        legendItem.Visible = false;

                        m_LegendFlowControl.Controls.Add(legendItem);
                        m_GridPositionObservationsSubscribedTo.Add(pointSourceName);

                        // The name and legend item are registered before this block. If creating a
                        // channel throws, the error is logged and the channels are not retried for
                        // that name, while its points still build up in m_GridPositionPoints.
                        try
                        {
                            // Absolute channel; it starts visible only when the control is not in
                            // Ship Frame mode.
                            GraphingChannelXY newGraphingChannelXY = new GraphingChannelXY(GraphingChannelXY.Content.Unknown, // Channel Content
                                                                                             m_bShipFrame ? false : true,                         // Channel Visibility
                                                                                             true,                                                // Include in Zoom to Fit calcs
                                                                                             true,                                                // Draw Last Point
                                                                                             false,                                               // No Hittest
                                                                                             true,                                                // Plot Markers
                                                                                             pointSourceName,                                     // Name
                                                                                             1.0f,                                                // Line Width
                                                                                             pointColour,                                         // Line Colour
                                                                                             pointColour,                                         // Area Colour
                                                                                             pointColour,                                         // Label Colour
                                                                                             3.0f,                                                // Marker Size
                                                                                             GraphingChannelXY.Style.Markers,             // Marker Style
                                                                                             Orientation.Vertical,                                // Bar Orientation
                                                                                             2,                                                   // Bar Width
                                                                                             false,                                               // Events enabled
                                                                                             0.0f,                                                // Events Min
                                                                                             0.0f,                                                // Events Max
                                                                                             m_XScaleGridPosition_Base10,                         // X scale
                                                                                             m_YScaleGridPosition_Base10,                         // Y scale
                                                                                             0.0,                                                 // X lower bound
                                                                                             0.1,                                                 // X upper bound
                                                                                             0.0,                                                 // Y lower bound
                                                                                             0.1,                                                 // Y upper bound
                                                                                             false,                                               // Round end points
                                                                                             false                                                // Round end points rounding point x
                                                                                             )
                            {
                                // The marker shape is chosen by filter type and replaces the style
                                // passed to the constructor, so channels of different filters can
                                // use different markers.
                                MarkerStyle = RefFrameProperties.GetXYMarker(gpObs.Filter)
                            };
                            m_ViewPortGridPosition.AddChannel(newGraphingChannelXY);



                            // Vessel-relative twin with the same colour and marker. Its name
                            // carries the " ShipFrame" suffix that the visibility code matches on,
                            // and it starts visible only in Ship Frame mode.
                            GraphingChannelXY shipFrameChannelXY = new GraphingChannelXY(GraphingChannelXY.Content.Unknown, // Channel Content
                                                                                             m_bShipFrame,                                        // Channel Visibility
                                                                                             true,                                                // Include in Zoom to Fit calcs
                                                                                             true,                                                // Draw Last Point
                                                                                             false,                                               // No Hittest
                                                                                             true,                                                // Plot Markers
                                                                                             pointSourceName + " ShipFrame",                      // Name
                                                                                             1.0f,                                                // Line Width
                                                                                             pointColour,                                         // Line Colour
                                                                                             pointColour,                                         // Area Colour
                                                                                             pointColour,                                         // Label Colour
                                                                                             3.0f,                                                // Marker Size
                                                                                             GraphingChannelXY.Style.Markers,             // Marker Style
                                                                                             Orientation.Vertical,                                // Bar Orientation
                                                                                             2,                                                   // Bar Width
                                                                                             false,                                               // Events enabled
                                                                                             0.0f,                                                // Events Min
                                                                                             0.0f,                                                // Events Max
                                                                                             m_XScaleGridPosition_Base10,                         // X scale
                                                                                             m_YScaleGridPosition_Base10,                         // Y scale
                                                                                             0.0,                                                 // X lower bound
                                                                                             0.1,                                                 // X upper bound
                                                                                             0.0,                                                 // Y lower bound
                                                                                             0.1,                                                 // Y upper bound
                                                                                             false,                                               // Round end points
                                                                                             false                                                // Round end points rounding point x
                                                                                             )
                            {
                                MarkerStyle = RefFrameProperties.GetXYMarker(gpObs.Filter)
                            };
                            m_ViewPortGridPosition.AddChannel(shipFrameChannelXY);
                        }
                        catch (Exception exp)
                        {
                            WindowsEvent.Log(exp);
                        }
                    }

                    double lX = gpObs.X;
                    double lY = gpObs.Y;

                    // With a parent position, the observation feeds both channels: the absolute
                    // channel gets local plus parent, and the ShipFrame channel gets the local
                    // offset. For example, X=12 and ParentX=500 put 512 on the absolute channel
                    // and 12 on the ShipFrame one.
                    if (gpObs.ParentXValid && gpObs.ParentYValid)
                    {
                        UpdateGridPos(pointSourceName, displayTime.DateTime, lX + gpObs.ParentX, lY + gpObs.ParentY);
                        UpdateGridPos(pointSourceName + " ShipFrame", displayTime.DateTime, lX, lY);
                    }
                    else if (gpObs.ZValid && gpObs.UTMZone == null)
                    {
                        // With no parent, a valid Z and no UTM zone send X and Y unchanged to the
                        // vessel-relative channel only.
                        UpdateGridPos(pointSourceName + " ShipFrame", displayTime.DateTime, lX, lY);
                    }
                    else
                    {
                        // In every other case, X and Y go unchanged to the absolute channel only.
                        UpdateGridPos(pointSourceName, displayTime.DateTime, lX, lY);
                    }
                }
            }
        }

        /// <summary>
        /// Changes no channel itself. It resolves the checkbox tag through
        /// RefFrameProperties.GetName and, only if that succeeds, raises ChannelVisibleChangedEvent
        /// with the resolved name and the new checked state.
        /// </summary>
        void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            StandardCheckBox chkBox = sender as StandardCheckBox;
            string gridPositionName = null;

            if (RefFrameProperties.GetName(chkBox.Tag as string, out gridPositionName))
            {
                NotifyChannelVisibleChange(gridPositionName, chkBox.Checked);
            }
        }

        /// <summary>
        /// Matches keys by substring, so one name reaches both the absolute key and its "
        /// ShipFrame" key. Only the channel that belongs to the current frame mode is changed; the
        /// other keeps its visibility. Names with no buffered points are skipped. The legend
        /// checkbox is then synced through DATHelpers and the view is refitted.
        /// </summary>
        public void ChangeChannelVisible(string sChName, bool bVisible)
        {
            foreach (string key in m_GridPositionPoints.Keys)
            {
                if (key.Contains(sChName))
                {
                    GraphingChannelXY channel = m_ViewPortGridPosition.GetChannel(key);
                    if (channel != null)
                    {
                        if (channel.Name.Contains("ShipFrame"))
                        {
                            if (m_bShipFrame)
                            {
                                channel.ChannelVisible = bVisible;
                            }
                        }
                        else
                        {
                            if (!m_bShipFrame)
                            {
                                channel.ChannelVisible = bVisible;
                            }
                        }
                    }
                }
            }

            DATHelpers.LegendItemChecked(m_LegendFlowControl, sChName, bVisible);
            m_ViewPortGridPosition.ZoomToFit(true, true);
        }

        /// <summary>
        /// Raises the event only when at least one handler is attached.
        /// </summary>
        private void NotifyChannelVisibleChange(string sChName, bool bVisible)
        {
            if (ChannelVisibleChangedEvent != null)
            {
                ChannelVisibleChangedEvent(sChName, bVisible);
            }
        }

        /// <summary>
        /// Runs on the UI thread; a call from any other thread is re-posted with BeginInvoke and
        /// returns at once.
        /// </summary>
        public void PublishPoints(object sender, IList<EventArgs> eaList)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(PublishPoints), sender, eaList);
                return;
            }

            // Each buffered list is added to the viewport channel of the same name.
            foreach (string s in m_GridPositionPoints.Keys)
            {
                GraphingChannelXY gChannel = m_ViewPortGridPosition.GetChannel(s);
                if (gChannel == null)
                    continue;
                gChannel.AddRange(m_GridPositionPoints[s]);
                m_GridPositionPoints[s].Clear();
            }

            // After the new points are in place, the legend is re-sorted and the view is zoomed to
            // fit.
            DATHelpers.SortLegend(m_LegendFlowControl);

            m_ViewPortGridPosition.ZoomToFit(true, true);
        }

        /// <summary>
        /// Buffers one point under sName, creating its list on first use. Each item gets a new
        /// ReferenceFrameUID and empty text fields. If anything throws, the error is logged and
        /// that point is lost.
        /// </summary>
        private void UpdateGridPos(string sName, DateTime displayTime, double Xpos, double YPos)
        {
            try
            {
                GraphingChannelItemXY item = new GraphingChannelItemXY(new ReferenceFrameUID(), "", displayTime, Xpos, YPos, "");
                if (!m_GridPositionPoints.ContainsKey(sName))
                {
                    m_GridPositionPoints.Add(sName, new List<GraphingChannelItemXY>());
                }

                m_GridPositionPoints[sName].Add(item);
            }
            catch (Exception exp)
            {
                WindowsEvent.Log(exp);
            }
        }

        /// <summary>
        /// Redraws the plot after the X scale changes.
        /// </summary>
        private void m_XScaleGridPosition_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortGridPosition.Refresh();
        }

        /// <summary>
        /// Fills the info labels from a hit test: the x text goes in the first label, and the y
        /// text plus the channel name in brackets goes in the second.
        /// </summary>
        private void m_ViewPortGridPosition_HitTestInfoEvent(string xInfo, string yInfo, string desc, string chname)
        {
            m_XLabelInfo.Text = "Time: " + xInfo;
            m_YValueInfo.Text = "Value: " + yInfo + " (" + chname + ")";
        }

        /// <summary>
        /// Redraws the plot after the Y scale changes.
        /// </summary>
        private void m_YScaleGridPosition_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            m_ViewPortGridPosition.Refresh();
        }

        /// <summary>
        /// Passes the start time and span straight to the viewport's SetVisible.
        /// </summary>
        public void SetScale(DateTime start, TimeSpan span)
        {
            m_ViewPortGridPosition.SetVisible(start, span);
        }

        /// <summary>
        /// Runs the resize logic once at load so both scales are aligned before the first display.
        /// The handler ignores its arguments, so passing nulls is fine.
        /// </summary>
        private void GridPositionPlotControl_Load(object sender, EventArgs e)
        {
            GridPositionPlotControl_Resize(null, null);
        }

        /// <summary>
        /// Keeps the X scale on the viewport's bottom edge and the Y scale on its left after any
        /// size change.
        /// </summary>
        private void GridPositionPlotControl_Resize(object sender, EventArgs e)
        {
            m_ViewPortGridPosition.AlignScaleToSide(m_XScaleGridPosition_Base10, AnchorStyles.Bottom);
            m_ViewPortGridPosition.AlignScaleToSide(m_YScaleGridPosition_Base10, AnchorStyles.Left);
        }

        /// <summary>
        /// Stores the new mode and recomputes every channel's visibility, which swaps the absolute
        /// and vessel-relative channels.
        /// </summary>
        private void ShipFrame_CheckedChange(object sender, EventArgs e)
        {
            StandardCheckBox changedChk = sender as StandardCheckBox;
            if (changedChk != null)
            {
                m_bShipFrame = changedChk.Checked;
                SetChannelsVisible();
            }
        }

        /// <summary>
        /// Keeps the caller's list object rather than a copy, so later edits to it affect the next
        /// visibility pass. Visibility is recomputed at once, and any exception is logged.
        /// </summary>
        public void ChangeFilterList(List<eFilterID> filterList)
        {
            try
            {
                m_FilterList = filterList;

                SetChannelsVisible();
            }

            catch (Exception exp)
            {
                WindowsEvent.Log(exp);
            }
        }

        /// <summary>
        /// For each buffered channel name, asks CheckChannelVisible for a result and applies it,
        /// then zooms to fit. CheckChannelVisible also shows or hides legend items as a side
        /// effect.
        /// </summary>
        private void SetChannelsVisible()
        {
            foreach (string s in m_GridPositionPoints.Keys)
            {
                GraphingChannelXY gChannel = m_ViewPortGridPosition.GetChannel(s);
                // GetChannel is called for every buffered key; channels are created before any
                // point is buffered under their name.
                SetChannelVisible(gChannel, CheckChannelVisible(gChannel.Name));
            }

            ZoomRefreshViewport(m_ViewPortGridPosition);
        }

        /// <summary>
        /// Sorts the legend before changing the item's visibility, and moves to the UI thread when
        /// needed.
        /// </summary>
        private void SetLegendItemVisible(BSMLegendItem item, bool bVisible)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetLegendItemVisibleHandler(SetLegendItemVisible), new object[] { item, bVisible });
            }
            else
            {
                if (item != null)
                {
                    DATHelpers.SortLegend(m_LegendFlowControl);
                    item.Visible = bVisible;
                }
            }
        }

        /// <summary>
        /// Applies the visibility on the UI thread; a null channel is ignored.
        /// </summary>
        private void SetChannelVisible(GraphingChannelXY channel, bool bVisible)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetChannelVisibleHandler(SetChannelVisible), new object[] { channel, bVisible });
            }
            else
            {
                if (channel != null)
                {
                    channel.ChannelVisible = bVisible;
                }
            }
        }

        /// <summary>
        /// Zooms the viewport to fit on the UI thread; a null viewport is ignored.
        /// </summary>
        private void ZoomRefreshViewport(ViewPortXY viewport)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ZoomRefreshViewportHandler(ZoomRefreshViewport), new object[] { viewport });
            }
            else
            {
                if (viewport != null)
                {
                    viewport.ZoomToFit(true, true);
                }
            }
        }

        /// <summary>
        /// Returns true only when the channel's frame matches the mode, its name contains a
        /// selected filter abbreviation, and its legend item exists and is checked. Any exception
        /// is logged and gives false.
        /// </summary>
        private bool CheckChannelVisible(string sChName)
        {
            bool res = false;

            try
            {
                // Find the legend item that belongs to this channel.
                BSMLegendItem item = null;
                // Takes the legend item whose checkbox text is the channel name, or the channel
                // name without its " ShipFrame" suffix; if none matches, item stays null and the
                // channel stays hidden.
                foreach (BSMLegendItem itm in m_LegendFlowControl.Controls)
                {
                    if (sChName == itm.CheckBox.Text || sChName == itm.CheckBox.Text + " ShipFrame")
                    {
                        item = itm;
                        break;
                    }
                }

                // Check whether the channel's filter type is selected
                bool bFound = false;
                // A filter counts if its abbreviation appears anywhere in the name. An empty
                // filter list leaves bFound false.
                foreach (eFilterID filt in m_FilterList)
                {
                    string strFilt = RefFrameProperties.GetFilterAbbrev(filt);
                    if (sChName.Contains(strFilt))
                    {
                        bFound = true;
                        break;
                    }
                }

                // Frame test: in Ship Frame mode a name ending in " ShipFrame" passes and its
                // absolute twin fails; outside that mode it is the other way round. When the
                // filter and checkbox tests also pass, the legend item is shown.
                if ((m_bShipFrame && sChName.Contains(" ShipFrame") ||
                    !m_bShipFrame && !sChName.Contains(" ShipFrame")) && bFound &&
                    item != null && item.CheckBox.Checked)
                {
                    if (item != null)
                    {
                        SetLegendItemVisible(item, true);
                    }
                    res = true;
                }
                else if (item != null && item.CheckBox.Checked && m_bShipFrame == sChName.Contains(" ShipFrame"))
                {
                    // Reached only when the item is checked and the channel belongs to the current
                    // frame, so the filter test must have failed, and the legend item is hidden. A
                    // channel of the other frame leaves the item alone, so it cannot hide an entry
                    // its twin has just shown.
                    SetLegendItemVisible(item, false);
                }
            }
            catch (Exception exp)
            {
                WindowsEvent.Log(exp);
            }

            return res;
        }
    }
}
