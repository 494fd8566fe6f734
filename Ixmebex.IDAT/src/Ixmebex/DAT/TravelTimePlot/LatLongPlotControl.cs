/*
 * Plots each unit's satellite positioning observations on four stacked viewports that share one
 * time scale: latitude, longitude, altitude, and a QC viewport holding fix quality, satellite
 * count and HDOP. ReceiveNewLatLongObservation filters each observation, creates a legend entry
 * and channels the first time a unit is seen, and appends the converted points to six buffers
 * keyed by channel name. PublishPoints later moves those buffers into the channels on the UI
 * thread, sorts them and refits the views. Subscribe must supply the time provider before any
 * observation arrives, and ClearGraphs resets channels, legend, subscriptions and buffers
 * together. View changes on any viewport, and changes to the shared time scale, are passed on
 * through DateTimeScaleChangedEvent, while SetScale applies a time range from outside.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.Time;

#endregion

namespace Ixmebex.DAT.TravelTimePlot
{
    /// <summary>
    /// A time plotting control for used with the IDAT Travel Time Plot IDAT2 plugin.
    /// </summary>
    public partial class LatLongPlotControl : UserControl
    {
        #region Members

        /// <summary>
        /// Instance of time server.
        /// </summary>
        ITimeProvider m_TimeProvider;

        /// <summary>
        /// Holds a list of all LatLong UIDs that have points plotted.
        /// </summary>
        private List<string> m_LatLongObservationsSubscribedTo = new List<string>();

        /// <summary>
        /// The margin around the contained controls.
        /// </summary>
        private int m_Padding = 3;

        /// <summary>
        /// The gap between the top and bottom of each channel's view port.
        /// </summary>
        private const int m_ViewPortGap = 23;

        /// <summary>
        /// Pixel sizes for Channel Markers
        /// </summary>
        private const int MARKER_SIZE = 2;

        /// <summary>
        /// Stores all the Latitude points.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_LatitudePoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        /// <summary>
        /// These five buffers, like the latitude one above, are keyed by channel name (display name
        /// plus a suffix such as " Longitude"), not by source UID, because PublishPoints uses the
        /// key directly to look up the channel in its viewport.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_LongitudePoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_AltitudePoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        /// <summary>
        /// Quality, HDOP and satellite buffers all feed channels that live in the single QC
        /// viewport.
        /// </summary>
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_QualityPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_HdopPoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();
        private Dictionary<string, List<GraphingChannelItemWithDateTime>> m_SatellitePoints = new Dictionary<string, List<GraphingChannelItemWithDateTime>>();

        #endregion

        #region Events

        /// <summary>
        /// Fired when the DateTime scale changes
        /// </summary>
        public event Scale_DateTime.ScaleChangedDelegate DateTimeScaleChangedEvent;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LatLongPlotControl()
        {
            // Design time initialisation...
            InitializeComponent();
            // ... other initialisation ...
            Ixmebex.Colours.ApplicationColours.SetContainerControlColours(this);
        }

        #endregion

        #region Control manipulation functions


        /// <summary>
        /// Removes all channels from the graph.
        /// </summary>
        public void ClearGraphs()
        {
            // Remove all channels...
            m_ViewPortLatitude.RemoveAllChannels();
            // All four viewports must be emptied here; a channel left behind would keep its old
            // points after the buffers below are cleared.
            m_ViewPortAltitude.RemoveAllChannels();
            m_ViewPortLongitude.RemoveAllChannels();
            m_ViewPortQC.RemoveAllChannels();

            // ... and all log items ...
            m_LatLongObservationsSubscribedTo.Clear();
            // Clearing the subscription list and the legend together means the next observation
            // from any unit is treated as new, so its legend item and channels are built again
            // from scratch.
            DATHelpers.ClearLegend(m_LegendFlowControl);

            // ... and all the data.
            m_AltitudePoints.Clear();
            // The buffers are emptied last, so a later PublishPoints has nothing to transfer into
            // the now empty viewports.
            m_LatitudePoints.Clear();
            m_LongitudePoints.Clear();
            m_QualityPoints.Clear();
            m_HdopPoints.Clear();
            m_SatellitePoints.Clear();
        }

        #endregion

        #region Load salvos

        /// <summary>
        /// Sets a time observation provide to this observation.
        /// </summary>
        /// <param name="time">The time observation provider.</param>
        public void Subscribe(ITimeProvider time)
        {
            // Update the reference.
            m_TimeProvider = time;
        }

        /// <summary>
        /// Handles a batch of positioning observations. Arguments of any other type are ignored.
        /// For each observation with both coordinates valid, the time is converted to common time,
        /// the unit's display name and colour are looked up in uid2rfrm, and the legend and
        /// channels are built on the unit's first appearance. The values are then appended to the
        /// buffers. Nothing is drawn here; the points reach the viewports only when PublishPoints
        /// runs.
        /// </summary>
        public void ReceiveNewLatLongObservation(object sender, System.EventArgs ea,
            IDictionary<string, RefFrameProperties> uid2rfrm)
        {
            // The event signature is generic, so the typed observation list has to be recovered
            // with a safe cast.
            NewGPSLatLongObservationEventArgs eaTyped = ea as NewGPSLatLongObservationEventArgs;

            // A null result means the sender raised some other kind of event; returning quietly
            // leaves the buffers untouched.
            if (eaTyped == null)
            {
                return;
            }

            // One event can carry several observations, possibly from different units, so each one
            // is handled on its own.
            foreach (IGPSLatLongObs data in eaTyped.LatLongObservation)
            {


                // Observations without both a valid latitude and a valid longitude are skipped
                // entirely, including their altitude and QC values. Subscribe must have been
                // called first, because the time conversion below uses m_TimeProvider.
                if (data.LatitudeValid && data.LongitudeValid)
                {

                    // Convert the time to common time...
                    CommonTime time = m_TimeProvider.ConvertToCommonTime(data.TimeStamp);
                    // The Base64 form of the source UID is the key used in the subscription list
                    // to decide whether this unit has been seen before.
                    String uid = data.SourceUID.ValueAsBase64String();
                    // Get the naming properties relevant to the raising unit of this observation.
                    string displayName;
                    // displayName and shippedColour are filled by GetName. Every channel name and
                    // buffer key below is built from displayName, so two units that resolve to the
                    // same display name share channel names and buffers.
                    Color shippedColour;
                    // The colour returned here is used for the legend swatch and for every line
                    // and point of the unit's channels, which ties each legend row to its traces.
                    RefFrameProperties.GetName(uid, uid2rfrm, out displayName, out shippedColour);



                    // Update the subscriptions to the series panel...

                    if (uid != null && !m_LatLongObservationsSubscribedTo.Contains(uid))
                    {
                        // Create a new control item for the legend.
                        BSMLegendItem legendItem = new BSMLegendItem();

                        // Set the UID of the check box for filtering.
                        legendItem.Text = displayName;
                        // Starting checked matches the channels, which are created visible.
                        legendItem.CheckBox.Checked = true;
                        // The handler below matches channels by the check box text, not by this
                        // tag.
                        legendItem.CheckBox.Tag = data.SourceUID.ToString();

                        // Connect the handler for the check being changed.
                        legendItem.CheckBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);

                        // Set the item's colour to be the source's colour.
                        legendItem.Swatch.BackColor = shippedColour;

                        // Add the new item...
                        m_LegendFlowControl.Controls.Add(legendItem);

                        // ... add the UID to the list...
                        m_LatLongObservationsSubscribedTo.Add(uid);

                        

                        // Each channel is built inside its own try block, so one failed
                        // construction is logged and the remaining channels for the unit are still
                        // attempted. The legend item and subscription are already in place, so a
                        // failed channel is not retried on later observations.
                        try
                        {
                            // ... and finally create a channel for the new UID.
                            GraphingChannelWithDateTime channelItem =
                                new GraphingChannelWithDateTime
                                (
                                    GraphingChannelWithDateTime.Content.Unknown,
                                        // Channel content type. Can be set to be: DataReal, DataInteger, DataBoolean, DataBinary, Video or Formation
                                    true, // Visible
                                    true, // Show Points
                                    true, // Join Points
                                    false, // Point Stacking
                                    true, // Show value on point mouse hover...
                                    displayName + " Latitude", // Channel display name...
                                    1f, // Thick line width - measurement in source (vertical) units.
                                    shippedColour, // Thick line colour...
                                    shippedColour, // Fine line colour...
                                    shippedColour, // Discrete point colour...
                                    MARKER_SIZE, // Normal mode discrete point marker diameter - use a float value.
                                    GraphingChannelWithDateTime.Style.Lines, // Normal mode continuous line render style...
                                    Orientation.Vertical, // Upward indicates chart values rise top to bottom...
                                    MARKER_SIZE, // Minimum gap between channel points (source units)
                                    false, // Whether the threshold is displayed as a curve or horizontal line.
                                    0, // Threhold channel data extent in source vertical units - irrelevant for non-threshold channels...
                                    0, // Extent padding if point stacking is true (source vertical units) - irrelevant if point stacking is false...
                                    m_XScaleLatLong_DateTime, // Channel's horizontal scale...
                                    m_YScaleLatitude_Base10, // Channel's vertical scale...
                                    DateTime.Now, // This is the display start time used if the data in the channel might be comprised of DateTime or TimeSpan source items.
                                    new TimeSpan(), // This is the display end time used if the data in the channel contains TimeSpan source data items.
                                    0d,
                                    0.1d,
                                    false,
                                    false
                                );
                            // Add the channel to the inner viewport...
                            m_ViewPortLatitude.AddChannel(channelItem);
                        }
                        catch (Exception e)
                        {
                            // Errors are logged and swallowed, so observation handling carries on.
                            WindowsEvent.Log(e);
                        }

                        // The longitude channel differs from the latitude one only in its name
                        // suffix, its vertical scale and the viewport it joins.
                        try
                        {
                            // The name " Longitude" must match the key passed to UpdateLongitude
                            // and the lookup in CheckBox_CheckedChanged.
                            GraphingChannelWithDateTime channelItem =
                                new GraphingChannelWithDateTime
                                (
                                    GraphingChannelWithDateTime.Content.Unknown,
                                        // Channel content type. Can be set to be: DataReal, DataInteger, DataBoolean, DataBinary, Video or Formation
                                    true, // Visible
                                    true, // Show Points
                                    true, // Join Points
                                    false, // Point Stacking
                                    true, // Show value on point mouse hover...
                                    displayName + " Longitude", // Channel display name...
                                    1f, // Thick line width - measurement in source (vertical) units.
                                    shippedColour, // Thick line colour...
                                    shippedColour, // Fine line colour...
                                    shippedColour, // Discrete point colour...
                                    MARKER_SIZE, // Normal mode discrete point marker diameter - use a float value.
                                    GraphingChannelWithDateTime.Style.Lines, // Normal mode continuous line render style...
                                    Orientation.Vertical, // Upward indicates chart values rise top to bottom...
                                    MARKER_SIZE, // Minimum gap between channel points (source units)
                                    false, // Whether the threshold is displayed as a curve or horizontal line.
                                    0, // Threhold channel data extent in source vertical units - irrelevant for non-threshold channels...
                                    0, // Extent padding if point stacking is true (source vertical units) - irrelevant if point stacking is false...
                                    m_XScaleLatLong_DateTime, // Channel's horizontal scale...
                                    m_YScaleLongitude_Base10, // Channel's vertical scale...
                                    DateTime.Now, // This is the display start time used if the data in the channel might be comprised of DateTime or TimeSpan source items.
                                    new TimeSpan(), // This is the display end time used if the data in the channel contains TimeSpan source data items.
                                    0d,
                                    0.1d,
                                    false,
                                    false
                                );
                            // Add the channel to the inner viewport...
                            m_ViewPortLongitude.AddChannel(channelItem);
                        }
                        catch (Exception e)
                        {
                            // As above, a failure only loses this channel.
                            WindowsEvent.Log(e);
                        }

                        // Altitude uses its own vertical scale, which the designer gives a larger
                        // minimum span than latitude and longitude.
                        try
                        {
                            // The name " Altitude" must match the key passed to UpdateAltitude and
                            // the lookup in CheckBox_CheckedChanged.
                            GraphingChannelWithDateTime channelItem =
                                new GraphingChannelWithDateTime
                                (
                                    GraphingChannelWithDateTime.Content.Unknown,
                                        // Channel content type. Can be set to be: DataReal, DataInteger, DataBoolean, DataBinary, Video or Formation
                                    true, // Visible
                                    true, // Show Points
                                    true, // Join Points
                                    false, // Point Stacking
                                    true, // Show value on point mouse hover...
                                    displayName + " Altitude", // Channel display name...
                                    1f, // Thick line width - measurement in source (vertical) units.
                                    shippedColour, // Thick line colour...
                                    shippedColour, // Fine line colour...
                                    shippedColour, // Discrete point colour...
                                    MARKER_SIZE, // Normal mode discrete point marker diameter - use a float value.
                                    GraphingChannelWithDateTime.Style.Lines, // Normal mode continuous line render style...
                                    Orientation.Vertical, // Upward indicates chart values rise top to bottom...
                                    MARKER_SIZE, // Minimum gap between channel points (source units)
                                    false, // Whether the threshold is displayed as a curve or horizontal line.
                                    0, // Threhold channel data extent in source vertical units - irrelevant for non-threshold channels...
                                    0, // Extent padding if point stacking is true (source vertical units) - irrelevant if point stacking is false...
                                    m_XScaleLatLong_DateTime, // Channel's horizontal scale...
                                    m_YScaleAltitude_Base10, // Channel's vertical scale...
                                    DateTime.Now, // This is the display start time used if the data in the channel might be comprised of DateTime or TimeSpan source items.
                                    new TimeSpan(), // This is the display end time used if the data in the channel contains TimeSpan source data items.
                                    0d,
                                    0.1d,
                                    false,
                                    false
                                );
                            // Add the channel to the inner viewport...
                            m_ViewPortAltitude.AddChannel(channelItem);
                        }
                        catch (Exception e)
                        {
                            // As above, a failure only loses this channel.
                            WindowsEvent.Log(e);
                        }

                        // The three QC channels are created only if the unit's first valid
                        // observation carries some fix information. For example, quality
                        // Unavailable with 0 satellites and HDOP 0.0 skips them, while quality
                        // Unavailable with 5 satellites creates all three. The decision is made
                        // once, when the unit is first seen.
                        if (data.Quality != GPSFixQuality.Unknown || data.Satellites != 0 || data.HDOP != 0.0)
                        {
                            // All three QC channels go into the same viewport and share
                            // m_YScaleQC_Base10. They are told apart only by their name suffix and
                            // colour-matched legend row.
                            try
                            {
                                // Unlike the position channels, this one is seeded with the
                                // observation's fix quality cast to double in the third-from-last
                                // argument.
                                GraphingChannelWithDateTime channelItem =
                                    new GraphingChannelWithDateTime
                                    (
                                        GraphingChannelWithDateTime.Content.Unknown,
                                            // Channel content type. Can be set to be: DataReal, DataInteger, DataBoolean, DataBinary, Video or Formation
                                        true, // Visible
                                        true, // Show Points
                                        true, // Join Points
                                        false, // Point Stacking
                                        true, // Show value on point mouse hover...
                                        displayName + " GPSQual", // Channel display name...
                                        1f, // Thick line width - measurement in source (vertical) units.
                                        shippedColour, // Thick line colour...
                                        shippedColour, // Fine line colour...
                                        shippedColour, // Discrete point colour...
                                        MARKER_SIZE, // Normal mode discrete point marker diameter - use a float value.
                                        GraphingChannelWithDateTime.Style.Lines, // Normal mode continuous line render style...
                                        Orientation.Vertical, // Upward indicates chart values rise top to bottom...
                                        MARKER_SIZE, // Minimum gap between channel points (source units)
                                        false, // Whether the threshold is displayed as a curve or horizontal line.
                                        0, // Threhold channel data extent in source vertical units - irrelevant for non-threshold channels...
                                        0, // Extent padding if point stacking is true (source vertical units) - irrelevant if point stacking is false...
                                        m_XScaleLatLong_DateTime, // Channel's horizontal scale...
                                        m_YScaleQC_Base10, // Channel's vertical scale...
                                        DateTime.Now, // This is the display start time used if the data in the channel might be comprised of DateTime or TimeSpan source items.
                                        new TimeSpan(), // This is the display end time used if the data in the channel contains TimeSpan source data items.
                                        (double)data.Quality,
                                        0.0,
                                        false,
                                        false
                                    );
                                // Add the channel to the inner viewport...
                                m_ViewPortQC.AddChannel(channelItem);
                            }
                            catch (Exception e)
                            {
                                // As above, a failure only loses this channel.
                                WindowsEvent.Log(e);
                            }

                            // The satellite channel is seeded with the observation's satellite
                            // count.
                            try
                            {
                                // The name " Satellites" must match the key used in
                                // UpdateSatellite and in CheckBox_CheckedChanged.
                                GraphingChannelWithDateTime channelItem =
                                    new GraphingChannelWithDateTime
                                    (
                                        GraphingChannelWithDateTime.Content.Unknown,
                                            // Channel content type. Can be set to be: DataReal, DataInteger, DataBoolean, DataBinary, Video or Formation
                                        true, // Visible
                                        true, // Show Points
                                        true, // Join Points
                                        false, // Point Stacking
                                        true, // Show value on point mouse hover...
                                        displayName + " Satellites", // Channel display name...
                                        1f, // Thick line width - measurement in source (vertical) units.
                                        shippedColour, // Thick line colour...
                                        shippedColour, // Fine line colour...
                                        shippedColour, // Discrete point colour...
                                        MARKER_SIZE, // Normal mode discrete point marker diameter - use a float value.
                                        GraphingChannelWithDateTime.Style.Lines, // Normal mode continuous line render style...
                                        Orientation.Vertical, // Upward indicates chart values rise top to bottom...
                                        MARKER_SIZE, // Minimum gap between channel points (source units)
                                        false, // Whether the threshold is displayed as a curve or horizontal line.
                                        0, // Threhold channel data extent in source vertical units - irrelevant for non-threshold channels...
                                        0, // Extent padding if point stacking is true (source vertical units) - irrelevant if point stacking is false...
                                        m_XScaleLatLong_DateTime, // Channel's horizontal scale...
                                        m_YScaleQC_Base10, // Channel's vertical scale...
                                        DateTime.Now, // This is the display start time used if the data in the channel might be comprised of DateTime or TimeSpan source items.
                                        new TimeSpan(), // This is the display end time used if the data in the channel contains TimeSpan source data items.
                                        (double)data.Satellites,
                                        0.0,
                                        false,
                                        false
                                    );
                                // Add the channel to the inner viewport...
                                m_ViewPortQC.AddChannel(channelItem);
                            }
                            catch (Exception e)
                            {
                                // As above, a failure only loses this channel.
                                WindowsEvent.Log(e);
                            }

                            // The HDOP channel is seeded with the raw HDOP value.
                            try
                            {
                                // The name " HDOP" must match the key used in UpdateHdop and in
                                // CheckBox_CheckedChanged.
                                GraphingChannelWithDateTime channelItem =
                                    new GraphingChannelWithDateTime
                                    (
                                        GraphingChannelWithDateTime.Content.Unknown,
                                            // Channel content type. Can be set to be: DataReal, DataInteger, DataBoolean, DataBinary, Video or Formation
                                        true, // Visible
                                        true, // Show Points
                                        true, // Join Points
                                        false, // Point Stacking
                                        true, // Show value on point mouse hover...
                                        displayName + " HDOP", // Channel display name...
                                        1f, // Thick line width - measurement in source (vertical) units.
                                        shippedColour, // Thick line colour...
                                        shippedColour, // Fine line colour...
                                        shippedColour, // Discrete point colour...
                                        MARKER_SIZE, // Normal mode discrete point marker diameter - use a float value.
                                        GraphingChannelWithDateTime.Style.Lines, // Normal mode continuous line render style...
                                        Orientation.Vertical, // Upward indicates chart values rise top to bottom...
                                        MARKER_SIZE, // Minimum gap between channel points (source units)
                                        false, // Whether the threshold is displayed as a curve or horizontal line.
                                        0, // Threhold channel data extent in source vertical units - irrelevant for non-threshold channels...
                                        0, // Extent padding if point stacking is true (source vertical units) - irrelevant if point stacking is false...
                                        m_XScaleLatLong_DateTime, // Channel's horizontal scale...
                                        m_YScaleQC_Base10, // Channel's vertical scale...
                                        DateTime.Now, // This is the display start time used if the data in the channel might be comprised of DateTime or TimeSpan source items.
                                        new TimeSpan(), // This is the display end time used if the data in the channel contains TimeSpan source data items.
                                        data.HDOP,
                                        0.0,
                                        false,
                                        false
                                    );
                                // Add the channel to the inner viewport...
                                m_ViewPortQC.AddChannel(channelItem);
                            }
                            catch (Exception e)
                            {
                                // As above, a failure only loses this channel.
                                WindowsEvent.Log(e);
                            }
                        }
                    }

                    // Buffering runs on every valid observation, not only on the first per unit,
                    // so each report adds one point per channel.
                    if (data.LatitudeValid && data.LatitudeValid)
                    {
                        // Values are copied into locals and handed to the buffer methods, which
                        // apply their own range filters.
                        double Latitude = data.Latitude;
                        double Longitude = data.Longitude;
                        double Altitude = data.Altitude;
                        // These keys must equal the channel names built above, because
                        // PublishPoints finds each channel by its buffer key. A mismatch would
                        // make the lookup return null.
                        UpdateLatitude(displayName + " Latitude", time, Latitude);
                        UpdateLongitude(displayName + " Longitude", time, Longitude);
                        // Altitude is buffered whenever the coordinates are valid. Its only filter
                        // is the magnitude check inside UpdateAltitude.
                        UpdateAltitude(displayName + " Altitude", time, Altitude);

                        // This uses the same test as the channel creation above, but here it is
                        // applied per observation. An observation with no fix information adds no
                        // QC points.
                        if (data.Quality != GPSFixQuality.Unknown || data.Satellites != 0 || data.HDOP != 0.0)
                        {
                            double HDOP = data.HDOP;
                            // The fix quality enum is narrowed to a byte before buffering, and the
                            // hit test later converts the plotted number back to the enum.
                            byte gpsQuality = (byte)data.Quality;
                            // The ushort count widens to the uint parameter of UpdateSatellite
                            // without loss.
                            ushort satellite = data.Satellites;

                            // The QC keys must match the three QC channel names created above.
                            UpdateQuality(displayName + " GPSQual", time, gpsQuality);
                            UpdateSatellite(displayName + " Satellites", time, satellite);
                            UpdateHdop(displayName + " HDOP", time, HDOP);
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Controls user interface event arises...
        /// </summary>
        /// <param name="sender">A standard check box.</param>
        /// <param name="e">Not used.</param>
        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Check the checkbox...
            StandardCheckBox cb = sender as StandardCheckBox;

            // ... for validity ...
            if (cb != null)
            {
                // ... then hide all channels relevant to the source UID.
                GraphingChannelWithDateTime channelItem = m_ViewPortAltitude.GetChannel(cb.Text + " Altitude");
                // GetChannel can return null, for example when construction failed or the QC
                // channels were never created for this unit. The null checks let the remaining
                // channels still be toggled.
                if (channelItem != null)
                {
                    // Visibility follows the check state, so unticking hides and ticking shows.
                    channelItem.ChannelVisible = cb.Checked;
                }

                // Lookups rely on the check box text equalling the display name used as the
                // channel name prefix.
                channelItem = m_ViewPortLongitude.GetChannel(cb.Text + " Longitude");
                if (channelItem != null)
                {
                    channelItem.ChannelVisible = cb.Checked;
                }

                // The latitude channel is toggled the same way.
                channelItem = m_ViewPortLatitude.GetChannel(cb.Text + " Latitude");
                if (channelItem != null)
                {
                    channelItem.ChannelVisible = cb.Checked;
                }


                // The three QC lookups all target the shared QC viewport.
                channelItem = m_ViewPortQC.GetChannel(cb.Text + " GPSQual");
                if (channelItem != null)
                {
                    channelItem.ChannelVisible = cb.Checked;
                }

                // The HDOP channel is toggled the same way.
                channelItem = m_ViewPortQC.GetChannel(cb.Text + " HDOP");
                if (channelItem != null)
                {
                    channelItem.ChannelVisible = cb.Checked;
                }

                // The satellite channel is toggled the same way.
                channelItem = m_ViewPortQC.GetChannel(cb.Text + " Satellites");
                if (channelItem != null)
                {
                    channelItem.ChannelVisible = cb.Checked;
                }

                // All four viewports are repainted, because a single unit's channels span all of
                // them.
                m_ViewPortQC.Refresh();
                m_ViewPortLatitude.Refresh();
                m_ViewPortLongitude.Refresh();
                m_ViewPortAltitude.Refresh();
            }
        }

        /// <summary>
        /// Triggered when a flush of points should be drawn to the plotter.
        /// </summary>
        /// <param name="sender">Event trigger.</param>
        /// <param name="eaList">Unsafe list of new points to draw.</param>
        public void PublishPoints(object sender, IList<System.EventArgs> eaList)
        {
            // Points may be published from a non-UI thread. In that case the call is re-posted to
            // this control's thread with the same arguments and returns at once, so the graph work
            // in the else branch always runs on the UI thread.
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke
                (
                    this,
                    new BaseSuperDelegate(PublishPoints),
                    new object[] { sender, eaList }
                );
            }
            else
            {
                // Transfer the points into the graph objects.
                foreach (String key in m_LatitudePoints.Keys)
                {
                    // Each latitude buffer key is a channel name, so it is looked up directly in
                    // the latitude viewport.
                    GraphingChannelWithDateTime channelLatitude = m_ViewPortLatitude.GetChannel(key);
                    // A missing channel skips only this key; the remaining buffers, the legend
                    // sort and the zoom still run.
                    if (channelLatitude == null) continue;

                    // The whole buffered list for the key is appended to the channel.
                    channelLatitude.AddRange(m_LatitudePoints[key]);
                    // The channel is sorted after every append, because points from separate
                    // observations and batches are not guaranteed to arrive in order.
                    channelLatitude.Sort();
                }


                // Longitude buffers are transferred to the longitude viewport in the same way.
                foreach (String key in m_LongitudePoints.Keys)
                {
                    // The lookup uses the key from m_LongitudePoints, which UpdateLongitude builds
                    // with the " Longitude" suffix.
                    GraphingChannelWithDateTime channelLongitude = m_ViewPortLongitude.GetChannel(key);
                    // As with latitude, a missing channel skips only this key.
                    if (channelLongitude == null) continue;

                    // The buffered longitude points are appended before sorting.
                    channelLongitude.AddRange(m_LongitudePoints[key]);
                    // Sorting keeps the step rendering in time order.
                    channelLongitude.Sort();
                }

                // Altitude buffers are transferred to the altitude viewport in the same way.
                foreach (String key in m_AltitudePoints.Keys)
                {
                    // The lookup uses the key from m_AltitudePoints, which carries the " Altitude"
                    // suffix.
                    GraphingChannelWithDateTime channelAltitude = m_ViewPortAltitude.GetChannel(key);
                    // As above, a missing channel skips only this key.
                    if (channelAltitude == null) continue;

                    // The buffered altitude points are appended before sorting.
                    channelAltitude.AddRange(m_AltitudePoints[key]);
                    // The channel is sorted after the append.
                    channelAltitude.Sort();
                }

                // The three QC loops below all look in m_ViewPortQC, because their channels share
                // that viewport.
                foreach (String key in m_QualityPoints.Keys)
                {
                    // The lookup uses the key with the " GPSQual" suffix.
                    GraphingChannelWithDateTime channelQuality = m_ViewPortQC.GetChannel(key);
                    // If a unit's QC channels were never created but its QC points were buffered,
                    // the lookup returns null here and only this key is skipped.
                    if (channelQuality == null) continue;

                    // The buffered quality points are appended before sorting.
                    channelQuality.AddRange(m_QualityPoints[key]);
                    // The channel is sorted after the append.
                    channelQuality.Sort();
                }

                // HDOP buffers are transferred into the QC viewport.
                foreach (String key in m_HdopPoints.Keys)
                {
                    // The lookup uses the key with the " HDOP" suffix.
                    GraphingChannelWithDateTime channelHdop = m_ViewPortQC.GetChannel(key);
                    // As above, a missing channel skips only this key.
                    if (channelHdop == null) continue;

                    // The buffered HDOP points are appended before sorting.
                    channelHdop.AddRange(m_HdopPoints[key]);
                    // The channel is sorted after the append.
                    channelHdop.Sort();
                }

                // Satellite buffers are transferred into the QC viewport.
                foreach (String key in m_SatellitePoints.Keys)
                {
                    // The lookup uses the key with the " Satellites" suffix.
                    GraphingChannelWithDateTime channelSatellite = m_ViewPortQC.GetChannel(key);
                    // As above, a missing channel skips only this key.
                    if (channelSatellite == null) continue;

                    // The buffered satellite points are appended before sorting.
                    channelSatellite.AddRange(m_SatellitePoints[key]);
                    // The channel is sorted after the append.
                    channelSatellite.Sort();
                }
                // Empty the buffers once their points have been transferred.
                m_LatitudePoints.Clear();
                m_LongitudePoints.Clear();
                m_AltitudePoints.Clear();
                m_QualityPoints.Clear();
                m_HdopPoints.Clear();
                m_SatellitePoints.Clear();
                // Sort the legend entries...
                DATHelpers.SortLegend(m_LegendFlowControl);

                // Zoom to fit all the plots...
                m_ViewPortLatitude.ZoomToFit(true, true);
                // Each viewport is refitted separately after the transfer, so every panel frames
                // its own data range.
                m_ViewPortLongitude.ZoomToFit(true, true);
                m_ViewPortAltitude.ZoomToFit(true, true);
                // The QC viewport is refitted last, over all three of its channels together.
                m_ViewPortQC.ZoomToFit(true, true);


            }
        }

        /// <summary>
        /// Buffers one latitude point under the channel name passed as uid. Values outside -90 to
        /// 90 inclusive are dropped, so 90.0 is kept and 90.5 is not. A NaN fails both comparisons
        /// and is dropped too. Any exception is logged rather than thrown to the observation
        /// handler.
        /// </summary>
        private void UpdateLatitude(string uid, CommonTime time, double Latitude)
        {
            // The try block keeps a failure on one point from aborting the caller's loop over the
            // rest of the observations.
            try
            {
                // Both bounds are inclusive, so the poles are kept.
                if (Latitude >= -90.0 && Latitude <= 90.0)
                {
                    // The point carries the common time's DateTime and the value, with an empty
                    // description. Only the QC items carry a description for the hit test.
                    GraphingChannelItemWithDateTime channelItem = new GraphingChannelItemWithDateTime
                    (
                        new ReferenceFrameUID(), // Not used - old delegate.
                            "", // Not used - old delegate.
                        time.DateTime,
                        Latitude,
                        ""
                    );

                    // Update the buffers.
                    if (!m_LatitudePoints.ContainsKey(uid))
                    {
                        // The first point for a channel name creates its list. Later points are
                        // appended to that same list.
                        m_LatitudePoints.Add(uid, new List<GraphingChannelItemWithDateTime>());
                    }

                    // Points are appended in arrival order; ordering is left to the Sort in
                    // PublishPoints.
                    m_LatitudePoints[uid].Add(channelItem);
                }
            }
            catch (Exception e)
            {
                // The error is logged and the point is lost.
                WindowsEvent.Log(e);
            }
        }


        /// <summary>
        /// Buffers one longitude point under the given channel name. The range is half-open: -180.0
        /// is dropped and 180.0 is kept, so the same meridian is stored only once. NaN is dropped
        /// because both comparisons fail.
        /// </summary>
        private void UpdateLongitude(string uid, CommonTime time, double Longitude)
        {
            // Errors are confined to this point, as in UpdateLatitude.
            try
            {
                // The lower bound is exclusive and the upper bound is inclusive.
                if (Longitude > -180.0 && Longitude <= 180.0)
                {
                    // The point carries no description, like the latitude points.
                    GraphingChannelItemWithDateTime channelItem = new GraphingChannelItemWithDateTime
                    (
                        new ReferenceFrameUID(), // Not used - old delegate.
                            "", // Not used - old delegate.
                        time.DateTime,
                        Longitude,
                        ""
                    );

                    // Update the buffers.
                    if (!m_LongitudePoints.ContainsKey(uid))
                    {
                        // The first point for a channel name creates its list.
                        m_LongitudePoints.Add(uid, new List<GraphingChannelItemWithDateTime>());

                    }

                    // Later points are appended in arrival order.
                    m_LongitudePoints[uid].Add(channelItem);
                }
            }
            catch (Exception e)
            {
                // The error is logged and the point is lost.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Buffers one altitude point. Only magnitudes below one million pass: 999999.9 and
        /// -999999.9 are kept, while 1000000 and NaN are dropped, since Math.Abs of NaN is NaN and
        /// the comparison is false.
        /// </summary>
        private void UpdateAltitude(string uid, CommonTime time, double Altitude)
        {
            // Errors are confined to this point.
            try
            {
                // The check is strict, so exactly one million in either direction is rejected.
                if (Math.Abs(Altitude) < 1000000)
                {
                    // The point carries no description.
                    GraphingChannelItemWithDateTime channelItem = new GraphingChannelItemWithDateTime
                    (
                        new ReferenceFrameUID(), // Not used - old delegate.
                            "", // Not used - old delegate.
                        time.DateTime,
                        Altitude,
                        ""
                    );

                    // Update the buffers.
                    if (!m_AltitudePoints.ContainsKey(uid))
                    {
                        // The first point for a channel name creates its list.
                        m_AltitudePoints.Add(uid, new List<GraphingChannelItemWithDateTime>());
                    }

                    // Later points are appended in arrival order.
                    m_AltitudePoints[uid].Add(channelItem);
                }
            }
            catch (Exception e)
            {
                // The error is logged and the point is lost.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Buffers a fix quality point with no range check. Every byte value is accepted and stored
        /// as a double.
        /// </summary>
        private void UpdateQuality(string uid, CommonTime time, byte Quality)
        {
            // Errors are confined to this point.
            try
            {
                // The description "GNSS Qual" is what m_ViewPortQC_HitTestInfoEvent compares
                // against to show the quality as an enum description rather than as a number.
                GraphingChannelItemWithDateTime channelItem = new GraphingChannelItemWithDateTime
                (
                    new ReferenceFrameUID(), // Not used - old delegate.
                        "", // Not used - old delegate.
                    time.DateTime,
                    (double)Quality,
                    "GNSS Qual"
                );

                // Update the buffers.
                if (!m_QualityPoints.ContainsKey(uid))
                {
                    // The first point for a channel name creates its list.
                    m_QualityPoints.Add(uid, new List<GraphingChannelItemWithDateTime>());
                }

                // Later points are appended in arrival order.
                m_QualityPoints[uid].Add(channelItem);
            }
            catch (Exception e)
            {
                // The error is logged and the point is lost.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Buffers an HDOP point using the same magnitude filter as altitude, so values at or
        /// beyond one million, and NaN, are dropped.
        /// </summary>
        private void UpdateHdop(string uid, CommonTime time, double Hdop)
        {
            // Errors are confined to this point.
            try
            {
                // The check is strict, matching UpdateAltitude.
                if (Math.Abs(Hdop) < 1000000)
                {
                    // The description "GNSS HDOP" is shown as a prefix in the QC hit test label.
                    GraphingChannelItemWithDateTime channelItem = new GraphingChannelItemWithDateTime
                    (
                        new ReferenceFrameUID(), // Not used - old delegate.
                            "", // Not used - old delegate.
                        time.DateTime,
                        Hdop,
                        "GNSS HDOP"
                    );

                    // Update the buffers.
                    if (!m_HdopPoints.ContainsKey(uid))
                    {
                        // The first point for a channel name creates its list.
                        m_HdopPoints.Add(uid, new List<GraphingChannelItemWithDateTime>());
                    }

                    // Later points are appended in arrival order.
                    m_HdopPoints[uid].Add(channelItem);
                }
            }
            catch (Exception e)
            {
                // The error is logged and the point is lost.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Buffers a satellite count with no range check. The uint is converted to double for
        /// plotting.
        /// </summary>
        private void UpdateSatellite(string uid, CommonTime time, uint Satellite)
        {
            // Errors are confined to this point.
            try
            {
                // The description "GNSS NumSat" is shown as a prefix in the QC hit test label.
                GraphingChannelItemWithDateTime channelItem = new GraphingChannelItemWithDateTime
                (
                    new ReferenceFrameUID(), // Not used - old delegate.
                        "", // Not used - old delegate.
                    time.DateTime,
                    (double)Satellite,
                    "GNSS NumSat"
                );

                // Update the buffers.
                if (!m_SatellitePoints.ContainsKey(uid))
                {
                    // The first point for a channel name creates its list.
                    m_SatellitePoints.Add(uid, new List<GraphingChannelItemWithDateTime>());
                }

                // Later points are appended in arrival order.
                m_SatellitePoints[uid].Add(channelItem);
            }
            catch (Exception e)
            {
                // The error is logged and the point is lost.
                WindowsEvent.Log(e);
            }
        }

        #endregion

        /// <summary>
        /// Handles the forwarding of the event.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="ea">Not used.</param>
        private void m_ScaleLatLong_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            // The event is raised only when it has subscribers, so the shared time scale can
            // change with no listener attached.
            if (DateTimeScaleChangedEvent != null)
            {
                // The original sender and arguments are passed on unchanged, so other plots
                // receive the same scale change details.
                DateTimeScaleChangedEvent(sender, ea);
            }
        }

        #region Cursor manipulation functions

        /// <summary>
        /// This handler and the two below share one body. Whichever of the three viewports is wired
        /// to it, the readout labels show the same text.
        /// </summary>
        private void m_ViewPortLatitude_HitTestInfoEvent(string xInfo, string yInfo)
        {
            // Hovering over any viewport updates the same pair of labels, because all the panels
            // share the time axis.
            m_XLabelInfo.Text = "Time: " + xInfo;
            m_YValueInfo.Text = "Value: " + yInfo;
        }

        /// <summary>
        /// Same body as the handler above.
        /// </summary>
        private void m_ViewPortLongitude_HitTestInfoEvent(string xInfo, string yInfo)
        {
            // The time text is shown as the viewport supplies it.
            m_XLabelInfo.Text = "Time: " + xInfo;
            m_YValueInfo.Text = "Value: " + yInfo;
        }

        /// <summary>
        /// The altitude viewport's readout.
        /// </summary>
        private void m_ViewPortAltitude_HitTestInfoEvent(string xInfo, string yInfo)
        {
            // The time text is shown as the viewport supplies it.
            m_XLabelInfo.Text = "Time: " + xInfo;
            m_YValueInfo.Text = "Value: " + yInfo;
        }

        /// <summary>
        /// The QC viewport uses the extra-info event, because its three channels share one axis.
        /// The item description tells the reader which quantity the value belongs to.
        /// </summary>
        private void m_ViewPortQC_HitTestInfoEvent(string xInfo, string yInfo, string desc, string chname)
        {
            // The time is shown the same way as in the other panels.
            m_XLabelInfo.Text = "Time: " + xInfo;


            // This string must equal the description given in UpdateQuality, or the raw number is
            // shown instead.
            if (desc == "GNSS Qual")
            {
                // The plotted quality number is converted back to GPSFixQuality so that its
                // description attribute can be shown. This relies on yInfo being integer text: for
                // yInfo "2", it shows the description of (GPSFixQuality)2.
                string strGPSQuality = EnumSupport.GetDescriptionAttributeFromEnumValue((GPSFixQuality)Convert.ToInt32(yInfo));
                // The label reads the item description followed by the quality description.
                m_YValueInfo.Text = "Value: " + desc + " " + strGPSQuality;
            }
            else
            {
                // HDOP and satellite values are shown raw, prefixed with "GNSS HDOP" or "GNSS
                // NumSat".
                m_YValueInfo.Text = "Value: " + desc + " " + yInfo;
            }
        }


        #region Drawing salvos

        /// <summary>
        /// Controls the start-up size of the legend panel (important!)
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void LatLongPlotControl_Load(object sender, EventArgs e)
        {
            // The layout is computed once on load, so the viewports take their sized positions
            // before any user resize.
            LatLongPlotControl_Resize(null, null);
        }

        /// <summary>
        /// Fired when the control is resized.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void LatLongPlotControl_Resize(object sender, EventArgs e)
        {
            // The width available to the (channel) viewports.
            int stackingWidth = m_GraphGroupBox.Width - m_ViewPortLongitude.Left;

            // The start of the channel viewport height calculation...
            int channelHeight = (m_GraphGroupBox.Height - 3 * (m_ViewPortGap + (m_Padding * 7))) / 7;

            // Panel height: channelHeight = (groupHeight - 3 * (23 + 3 * 7)) / 7 with integer
            // division. For the designer height of 614, that gives (614 - 132) / 7 = 68. The top
            // panel starts 23 below the group box top (3 + 23 = 26) and is two units tall (136).
            // Width is the group width minus the viewport left edge, minus 23: 993 - 81 - 23 =
            // 889.
            Rectangle rectLatitude = new Rectangle
            (
                    m_YScaleLongitude_Base10.Right,
                    m_GraphGroupBox.Top + m_ViewPortGap,
                    stackingWidth - m_ViewPortGap,
                    channelHeight * 2
            );

            // The second panel sits 15 pixels (5 times the padding) below the first: 26 + 136 + 15
            // = 177, and it is also 136 tall.
            Rectangle rectLongitude = new Rectangle
            (
                    rectLatitude.Left,
                    m_Padding * 5 + rectLatitude.Bottom,
                    stackingWidth - m_ViewPortGap,
                    channelHeight * 2
            );

            // The third panel follows the same way: 313 + 15 = 328, reaching 464.
            Rectangle rectAltitude = new Rectangle
            (
                    rectLatitude.Left,
                    m_Padding * 5 + rectLongitude.Bottom,
                    stackingWidth - m_ViewPortGap,
                    channelHeight * 2
            );

            // The QC panel takes whatever height remains above the time scale: 614 - 15 - 464 -
            // (61 + 2) = 72 in the designer case, and it starts at 479. A very small group box can
            // make this height zero or negative.
            Rectangle rectQC = new Rectangle
            (
                    rectLatitude.Left,
                    m_Padding * 5 + rectAltitude.Bottom,
                    stackingWidth - m_ViewPortGap,
                    m_GraphGroupBox.Height - (m_Padding * 5) - rectAltitude.Bottom - (m_XScaleLatLong_DateTime.Height + 2)
            );

            // The longitude viewport takes the top rectangle and the latitude viewport the second
            // one, which matches their designer locations of 26 and 153.
            m_ViewPortLongitude.Bounds = rectLatitude;
            m_ViewPortLatitude.Bounds = rectLongitude;
            m_ViewPortAltitude.Bounds = rectAltitude;
            // The QC viewport takes the remaining height at the bottom.
            m_ViewPortQC.Bounds = rectQC;

            // Each viewport is aligned with its own vertical scale on its left side, so scales and
            // plots stay level after every resize.
            m_ViewPortLongitude.AlignScaleToSide(m_YScaleLongitude_Base10, AnchorStyles.Left);
            m_ViewPortLatitude.AlignScaleToSide(m_YScaleLatitude_Base10, AnchorStyles.Left);
            m_ViewPortAltitude.AlignScaleToSide(m_YScaleAltitude_Base10, AnchorStyles.Left);
            m_ViewPortQC.AlignScaleToSide(m_YScaleQC_Base10, AnchorStyles.Left);

            // The shared time scale is aligned along the bottom of the QC viewport, the lowest
            // panel, so it serves all four panels.
            m_ViewPortQC.AlignScaleToSide(m_XScaleLatLong_DateTime, AnchorStyles.Bottom);

        }

        #endregion

        /// <summary>
        /// Sets the scales in the LatLong graph
        /// </summary>
        /// <param name="start">The start time of the scale.</param>
        /// <param name="span">The time span of the scale.</param>
        public void SetScale(DateTime start, TimeSpan span)
        {
            // Start and span are both set on the single shared time scale, which every channel
            // uses as its horizontal scale.
            this.m_XScaleLatLong_DateTime.StartUnits = start;
            this.m_XScaleLatLong_DateTime.SpanUnits = span;
            // All four viewports are repainted, because each one draws against the changed time
            // scale.
            m_ViewPortLatitude.Refresh();
            m_ViewPortLongitude.Refresh();
            m_ViewPortAltitude.Refresh();
            m_ViewPortQC.Refresh();
        }

        /// <summary>
        /// When the view port changes.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="args">Not used.</param>
        private void m_ViewPort_ViewChangedEvent(object sender, EventArgs args)
        {
            // Any viewport's view change is reported as a mouse zoom of the shared time scale. The
            // viewport that actually changed is not passed on.
            if (DateTimeScaleChangedEvent != null)
            {
                // The shared time scale is passed as the sender, so listeners can read the new
                // range from it.
                DateTimeScaleChangedEvent(m_XScaleLatLong_DateTime, new ScaleChangedEventArgs(ScaleChangeReason.StartAndSpanChanged));
            }
        }

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer's component container is disposed only on an explicit Dispose, not from
            // the finalizer path.
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            // The base class then disposes the child controls and the control's own window.
            base.Dispose(disposing);
        }

        #endregion
    }
}
