/*
 * Loads each riser beacon's stored sensor history into time-based plot channels, keeps the plots
 * laid out and repainted when their size or scales change, and steps through per-beacon alarm
 * markers. PopulateGraphHistoryThread runs off the UI thread. It walks the depth-ordered beacon
 * list once per sensor family (depth, pitch/roll/heading with pitch/roll, temperature, sound
 * speed) and marshals UpdateUI onto the UI thread after each pass, so the plots fill in stages. It
 * checks m_bThreadCancel before each beacon and each update, and it sets m_bInitialised once all
 * passes end. The Ctrl-click handlers share the m_AlarmCount index through CycleAlarmThresholds.
 * The view-changed and scale-changed handlers only repaint the plots bound to a scale, and the
 * hit-test handlers write cursor values into two labels that all plots share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public partial class BSMBeaconObservationPlots : BaseUserControl
    {
        /// <summary>
        /// Worker-thread body that fills the plot channels with history; its object argument is
        /// never read. Each beacon in each pass sits in its own try/catch, so a failure for one
        /// beacon is logged and the pass moves on to the next beacon.
        /// </summary>
        private void PopulateGraphHistoryThread(object o)
        {
            // The list is fetched once and reused by all four passes, so every pass visits the
            // same beacons in the same depth order; beacons added after this call are not loaded
            // here.
            List<IReferenceFrame> list = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true);

            #region Step 1, populate depth channels.
            // This first loop serializes the depth graphs and causes a screen update.
            foreach (IReferenceFrame iReferenceFrame in list)
            {
                string sBeaconName = iReferenceFrame.GetName();
                ReferenceFrameUID beaconUID = iReferenceFrame.GetUID();
                IDeviceReferenceFrame iDeviceReferenceFrame = iReferenceFrame as IDeviceReferenceFrame;
                try
                {
                    // A last depth update time of CommonTime.MinValue means no depth reading was
                    // ever recorded, and the beacon is skipped. Once cancel is requested, every
                    // remaining beacon is skipped as well, although the loop still walks the list
                    // to its end.
                    if (!m_bThreadCancel && iDeviceReferenceFrame.GetBeaconLastSensorReadingDepthUpdateTime() != CommonTime.MinValue)
                    {
                        List<ILoggerDataItem> items = new List<ILoggerDataItem>();
                        // Asks for at most RINGBUFFERSIZE depth records and copies them into a new
                        // list, so the Reverse below changes only this local copy.
                        items.AddRange( iDeviceReferenceFrame.GetBeaconSensorMonitoringTopNObservations(DataItemType.DepthObs, RINGBUFFERSIZE) );
                        // After the reverse, points reach the channel in the opposite order from
                        // the one the query returned them in.
                        items.Reverse();
                        // Populate the depth graphs with history ...
                        // ... obtain the list of beacons.
                        if (m_ViewPortDepth != null)
                        {
                            // Find the channel for this beacon.
                            GraphingChannelWithDateTime channel = m_ViewPortDepth.GetChannel(iReferenceFrame.GetUID().ToString());
                            // Channels are looked up by the beacon UID string. A null result means
                            // the plot has no channel for this beacon, and its history is dropped.
                            if (channel != null)
                            {
                                // Clearing first means that a rerun replaces this beacon's depth
                                // history instead of adding a second copy of it.
                                channel.Clear();
                                // For the depth data type get the depth history.
                                foreach (ILoggerDataItem item in items)
                                {
                                    CommonTime commonTime = item.CommonTime;
                                    IDepthObs obs = item.DataItem as IDepthObs;
                                    // Records whose payload is not an IDepthObs are skipped
                                    // instead of plotted.
                                    if (obs != null)
                                    {
                                        // Each point carries the beacon UID, the record time as
                                        // the x value and the depth as the y value; the two empty
                                        // strings are passed as they stand.
                                        channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, obs.Depth, ""));
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logged and swallowed, so a failing beacon does not stop the depth pass for
                    // the beacons after it.
                    WindowsEvent.Log(ex);
                }
            }
            #endregion
            #region Update point 1, Populate depth channels
            try
            {
                // First of four identical update points, one after each pass, so the depth plot
                // appears before the slower passes finish. Nothing is drawn once cancel is
                // requested.
                if (!m_bThreadCancel)
                {
                    // UpdateUI must run on the control's own thread. From this worker it is
                    // marshalled with Invoke; the else branch covers a call made directly on the
                    // UI thread.
                    if (InvokeRequired)
                    {
                        UpdateUICallback d = new UpdateUICallback(UpdateUI);
                        // Invoke on a disposed control throws, so disposal is checked first. A
                        // disposal between this check and the call still lands in the catch below.
                        if (!IsDisposed)
                        {
                            // Invoke is synchronous: the worker waits here until UpdateUI has
                            // finished on the UI thread, and only then starts the next pass.
                            Invoke(d);
                        }
                    }
                    else
                    {
                        UpdateUI();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed update is only logged, and the history passes still continue.
                WindowsEvent.Log(ex);
            }
            #endregion
            #region Step 2, populate tilt and heading channels.
            // This second loop serializes the tilt, heading, pitch and roll channels history.
            foreach (IReferenceFrame iReferenceFrame in list)
            {
                string sBeaconName = iReferenceFrame.GetName();
                ReferenceFrameUID beaconUID = iReferenceFrame.GetUID();
                IDeviceReferenceFrame iDeviceReferenceFrame = iReferenceFrame as IDeviceReferenceFrame;
                try
                {
                    // One cancel check covers both the pitch-roll-heading load and the pitch-roll
                    // load for this beacon.
                    if (!m_bThreadCancel)
                    {
                        // Populate all channels that use pitch-roll-heading observation data.
                        if (iDeviceReferenceFrame.GetBeaconLastSensorReadingHeadingUpdateTime() != CommonTime.MinValue)
                        {
                            List<ILoggerDataItem> items = new List<ILoggerDataItem>();
                            // This source carries heading as well as pitch and roll, so it feeds
                            // all five attitude plots.
                            items.AddRange(iDeviceReferenceFrame.GetBeaconSensorMonitoringTopNObservations(DataItemType.PitchRollHeadingObs, RINGBUFFERSIZE));
                            items.Reverse();
                            if (items.Count != 0)
                            {
                                foreach (ILoggerDataItem item in items)
                                {
                                    CommonTime commonTime = item.CommonTime;
                                    IPitchRollHeadingObs obs = item.DataItem as IPitchRollHeadingObs;
                                    // Raw pitch and roll are copied into locals because the
                                    // correction call rewrites them by reference. Note its
                                    // argument order: roll first, then pitch.
                                    double pitchDegrees = obs.Pitch;
                                    double rollDegrees = obs.Roll;
                                    // After this call both locals hold corrected values, and every
                                    // channel below uses them, including the derived tilt and tilt
                                    // direction.
                                    GetRotatedAndCorrectedPitchRollForHistory(iDeviceReferenceFrame, ref rollDegrees, ref pitchDegrees);
                                    // Each attitude plot is optional: a null viewport or a missing
                                    // channel just skips that one plot for this record.
                                    if (m_ViewPortPitch != null)
                                    {
                                        // Find the channel for this beacon.
                                        GraphingChannelWithDateTime channel = m_ViewPortPitch.GetChannel(iReferenceFrame.GetUID().ToString());
                                        if (channel != null)
                                        {
                                            channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, pitchDegrees, ""));
                                        }
                                    }
                                    if (m_ViewPortRoll != null)
                                    {
                                        // Find the channel for this beacon.
                                        GraphingChannelWithDateTime channel = m_ViewPortRoll.GetChannel(iReferenceFrame.GetUID().ToString());
                                        if (channel != null)
                                        {
                                            channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, rollDegrees, ""));
                                        }
                                    }
                                    // The heading plot takes obs.Heading directly. Only pitch and
                                    // roll pass through the correction above.
                                    if (m_ViewPortPRHeading != null)
                                    {
                                        // Find the channel for this beacon.
                                        GraphingChannelWithDateTime channel = m_ViewPortPRHeading.GetChannel(iReferenceFrame.GetUID().ToString());
                                        if (channel != null)
                                        {
                                            channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, obs.Heading, ""));
                                        }
                                    }
                                    // Tilt is computed per record from the corrected roll and
                                    // pitch, not read from the sensor.
                                    if (m_ViewPortTilt != null)
                                    {
                                        // Find the channel for this beacon.
                                        GraphingChannelWithDateTime channel = m_ViewPortTilt.GetChannel(iReferenceFrame.GetUID().ToString());
                                        if (channel != null)
                                        {
                                            channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, CalculateTilt(rollDegrees, pitchDegrees), ""));
                                        }
                                    }
                                    // The vector plot gets GetTiltHeading of the same corrected
                                    // pair, which is the direction of the tilt and not the sensor
                                    // heading plotted above.
                                    if (m_ViewPortVector != null)
                                    {
                                        // Find the channel for this beacon.
                                        GraphingChannelWithDateTime channel = m_ViewPortVector.GetChannel(iReferenceFrame.GetUID().ToString());
                                        if (channel != null)
                                        {
                                            channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, GetTiltHeading(rollDegrees, pitchDegrees), ""));
                                        }
                                    }
                                }
                            }
                        }
                        // Populate all channels that use pitch-roll observation data.
                        if (iDeviceReferenceFrame.GetBeaconLastSensorReadingPitchRollUpdateTime() != CommonTime.MinValue)
                        {
                            // Pitch-roll-only records feed the same pitch, roll, tilt and vector
                            // channels as the block above. A beacon with both kinds of history
                            // gets both sets added to those channels. These records have no
                            // heading, so the heading plot gets nothing from this source.
                            List<ILoggerDataItem> items = new List<ILoggerDataItem>();
                            items.AddRange(iDeviceReferenceFrame.GetBeaconSensorMonitoringTopNObservations(DataItemType.PitchRollObs, RINGBUFFERSIZE));
                            items.Reverse();
                            // If any data was historical data ...
                            if (items.Count != 0)
                            {
                                // .. dispatch it to the graphing channels.
                                foreach (ILoggerDataItem item in items)
                                {
                                    CommonTime commonTime = item.CommonTime;
                                    IPitchRollObs obs = item.DataItem as IPitchRollObs;
                                    // Records that are not an IPitchRollObs are skipped.
                                    if (obs != null)
                                    {
                                        double pitchDegrees = obs.Pitch;
                                        double rollDegrees = obs.Roll;
                                        // The same correction is applied here, so pitch-roll
                                        // history and pitch-roll-heading history are plotted on
                                        // one basis.
                                        GetRotatedAndCorrectedPitchRollForHistory(iDeviceReferenceFrame, ref rollDegrees, ref pitchDegrees);

                                        if (m_ViewPortPitch != null)
                                        {
                                            // Find the channel for this beacon.
                                            GraphingChannelWithDateTime channel = m_ViewPortPitch.GetChannel(iReferenceFrame.GetUID().ToString());
                                            if (channel != null)
                                            {
                                                channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, pitchDegrees, ""));
                                            }
                                        }
                                        if (m_ViewPortRoll != null)
                                        {
                                            // Find the channel for this beacon.
                                            GraphingChannelWithDateTime channel = m_ViewPortRoll.GetChannel(iReferenceFrame.GetUID().ToString());
                                            if (channel != null)
                                            {
                                                channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, rollDegrees, ""));
                                            }
                                        }
                                        if (m_ViewPortTilt != null)
                                        {
                                            // Find the channel for this beacon.
                                            GraphingChannelWithDateTime channel = m_ViewPortTilt.GetChannel(iReferenceFrame.GetUID().ToString());
                                            if (channel != null)
                                            {
                                                channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, CalculateTilt(rollDegrees, pitchDegrees), ""));
                                            }
                                        }
                                        if (m_ViewPortVector != null)
                                        {
                                            // Find the channel for this beacon.
                                            GraphingChannelWithDateTime channel = m_ViewPortVector.GetChannel(iReferenceFrame.GetUID().ToString());
                                            if (channel != null)
                                            {
                                                channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, GetTiltHeading(rollDegrees, pitchDegrees), ""));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logged per beacon, so one bad attitude history leaves the other beacons'
                    // attitude plots intact.
                    WindowsEvent.Log(ex);
                }
            }
            #endregion
            #region Update point 2, Populate tilt and heading channels.
            try
            {
                // Second update point: the pitch, roll, heading, tilt and vector plots are drawn
                // before the temperature and sound-speed passes start.
                if (!m_bThreadCancel)
                {
                    if (InvokeRequired)
                    {
                        UpdateUICallback d = new UpdateUICallback(UpdateUI);
                        if (!IsDisposed)
                        {
                            Invoke(d);
                        }
                    }
                    else
                    {
                        UpdateUI();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            #endregion
            #region Step 3, populate temperature channels.
            // This third loop serializes the temperature channel history.
            foreach (IReferenceFrame iReferenceFrame in list)
            {
                string sBeaconName = iReferenceFrame.GetName();
                ReferenceFrameUID beaconUID = iReferenceFrame.GetUID();
                IDeviceReferenceFrame iDeviceReferenceFrame = iReferenceFrame as IDeviceReferenceFrame;
                try
                {
                    // Skipped when cancel is requested or when no temperature reading was ever
                    // recorded for this beacon.
                    if (!m_bThreadCancel && iDeviceReferenceFrame.GetBeaconLastSensorReadingTemperatureUpdateTime() != CommonTime.MinValue)
                    {
                        List<ILoggerDataItem> items = new List<ILoggerDataItem>();
                        // Up to RINGBUFFERSIZE temperature records, reversed like the other passes
                        // before plotting.
                        items.AddRange(iDeviceReferenceFrame.GetBeaconSensorMonitoringTopNObservations(DataItemType.TemperatureObs, RINGBUFFERSIZE));
                        items.Reverse();
                        if (m_ViewPortTemperature != null)
                        {
                            // Find the channel for this beacon.
                            GraphingChannelWithDateTime channel = m_ViewPortTemperature.GetChannel(iReferenceFrame.GetUID().ToString());
                            // Temperature points are added to whatever the channel already holds,
                            // with the record time as x and the temperature as y.
                            if (channel != null)
                            {
                                foreach (ILoggerDataItem item in items)
                                {
                                    CommonTime commonTime = item.CommonTime;
                                    ITemperatureObs obs = item.DataItem as ITemperatureObs;
                                    channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, obs.Temperature, ""));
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
            #endregion
            #region Update point 3, Populate temperature channels
            try
            {
                // Third update point, which draws the temperature history.
                if (!m_bThreadCancel)
                {
                    if (InvokeRequired)
                    {
                        UpdateUICallback d = new UpdateUICallback(UpdateUI);
                        if (!IsDisposed)
                        {
                            Invoke(d);
                        }
                    }
                    else
                    {
                        UpdateUI();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            #endregion
            #region Step 4, populate sound speed channels.
            // This fourth loop serializes the sound speed channel history.
            foreach (IReferenceFrame iReferenceFrame in list)
            {
                string sBeaconName = iReferenceFrame.GetName();
                ReferenceFrameUID beaconUID = iReferenceFrame.GetUID();
                IDeviceReferenceFrame iDeviceReferenceFrame = iReferenceFrame as IDeviceReferenceFrame;
                try
                {
                    // Skipped when cancel is requested or when no sound-speed reading was ever
                    // recorded for this beacon.
                    if (!m_bThreadCancel && iDeviceReferenceFrame.GetBeaconLastSensorReadingSoundSpeedUpdateTime() != CommonTime.MinValue)
                    {
                        List<ILoggerDataItem> items = new List<ILoggerDataItem>();
                        items.AddRange(iDeviceReferenceFrame.GetBeaconSensorMonitoringTopNObservations(DataItemType.SoundSpeedObs, RINGBUFFERSIZE));
                        items.Reverse();
                        if (m_ViewPortSoundSpeed != null)
                        {
                            // Find the channel for this beacon.
                            GraphingChannelWithDateTime channel = m_ViewPortSoundSpeed.GetChannel(iReferenceFrame.GetUID().ToString());
                            // Sound-speed points are added with the record time as x and obs.Speed
                            // as y.
                            if (channel != null)
                            {
                                foreach (ILoggerDataItem item in items)
                                {
                                    CommonTime commonTime = item.CommonTime;
                                    ISoundSpeedObs obs = item.DataItem as ISoundSpeedObs;
                                    channel.Add(new GraphingChannelItemWithDateTime(beaconUID, "", commonTime.DateTime, obs.Speed, ""));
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
            #endregion
            // Set once all four passes end, whether or not cancel was requested. It marks the end
            // of the history load, not that every channel was filled.
            m_bInitialised = true;
            #region Final update
            try
            {
                // The final update runs after m_bInitialised is set, so UpdateUI sees the flag
                // already true.
                if (!m_bThreadCancel)
                {
                    if (InvokeRequired)
                    {
                        UpdateUICallback d = new UpdateUICallback(UpdateUI);
                        if (!IsDisposed)
                        {
                            Invoke(d);
                        }
                    }
                    else
                    {
                        UpdateUI();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            #endregion
        }

        /// <summary>
        /// Reads Control.ModifierKeys at the moment of the call and tests only the Control bit.
        /// Ctrl+Shift or Ctrl+Alt therefore also count as Ctrl held.
        /// </summary>
        private bool CtrlKeyIsDown()
        {
            bool bIsDown = false;
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                bIsDown = true;
            }
            return bIsDown;
        }

        /// <summary>
        /// Shows the alarm threshold markers for one beacon at a time and advances m_AlarmCount, so
        /// repeated Ctrl-clicks step through the beacons in depth order and then wrap to the first.
        /// Any exception is logged, which leaves the counter as it was.
        /// </summary>
        private void CycleAlarmThresholds()
        {
            try
            {
                // Without Ctrl the method does nothing, so a plain click on any plot leaves the
                // markers unchanged.
                if (CtrlKeyIsDown())
                {
                    if (AlarmThresholdToggle != null)
                    {
                        // Subscribers are notified before the markers change. The event args are
                        // null, so handlers cannot read data from them.
                        AlarmThresholdToggle(this,null);
                    }
                    ReferenceFrameUID uid = null;
                    IDeviceReferenceFrame beaconDRF = null;

                    // Fetched on every click, so m_AlarmCount always indexes the current depth
                    // order.
                    List<IReferenceFrame> riserBeacons = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true);

                    // Every beacon's markers are hidden first, so at most one beacon's thresholds
                    // are visible afterwards. The four threshold plots are then repainted to
                    // remove the old markers.
                    UpdateAlarmVisibility(false);
                    // All refresh here to make sure things are redrawn.
                    m_ViewPortDepth.Refresh();
                    m_ViewPortTemperature.Refresh();
                    m_ViewPortTilt.Refresh();
                    m_ViewPortSoundSpeed.Refresh();

                    // Guards against the beacon list having shrunk since the last click. In that
                    // case no beacon's markers are shown this time, and the counter is reset
                    // below.
                    if (m_AlarmCount < riserBeacons.Count)
                    {
                        uid = riserBeacons[m_AlarmCount].GetUID();
                        beaconDRF = riserBeacons[m_AlarmCount] as IDeviceReferenceFrame;
                        // The same uid and beaconDRF go to all four threshold plots, so depth,
                        // tilt, temperature and sound-speed markers always belong to one beacon.
                        UpdateDepthAlarmVisibility(uid, ref beaconDRF, true);
                        UpdateTiltAlarmVisibility(uid, ref beaconDRF, true);
                        UpdateTemperatureAlarmVisibility(uid, ref beaconDRF, true);
                        UpdateSoundSpeedAlarmVisibility(uid, ref beaconDRF, true);
                    }

                    // Advances or wraps the index. With 3 beacons, successive clicks show beacon
                    // 0, 1, 2 and then 0 again. With 2 beacons and a stale index of 3, or with no
                    // beacons at all, the else branch resets the index to 0.
                    if (m_AlarmCount < riserBeacons.Count - 1)
                    {
                        m_AlarmCount++;
                    }
                    else
                    {
                        m_AlarmCount = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Re-lays out the two stacked columns of attitude plots (tilt above vector, and pitch,
        /// roll and heading stacked three high) from the current client size, and then reattaches
        /// every scale to its plot. Any layout exception is logged, and the old bounds stay in
        /// place.
        /// </summary>
        private void BSMBeaconObservationPlots_Resize(object sender, EventArgs e)
        {
            try
            {
                // leftHeight is used as the plot width: the client width minus the vector plot's
                // left edge, the tilt scale's width and a 75-pixel margin.
                int leftHeight = ClientRectangle.Width - m_ViewPortVector.Left - m_YScaleTilt_Base10.Width - 75;
                // Height of each of the two stacked plots. For example, with a 700-pixel client
                // height, a gap of 10 and a 40-pixel time scale: (700 - 10 - 40 - 60) / 2 = 295.
                int yPos = (ClientRectangle.Height - m_ViewPortVerticalGap - m_XScaleTiltHeading_DateTime.Height - 60) / 2;
                Rectangle newViewPortTiltRect = new Rectangle(m_YScaleTilt_Base10.Right, 30, leftHeight, yPos);
                // The vector plot starts one plot height and one gap below the tilt plot's top at
                // y = 30. With the numbers above that is 30 + 295 + 10 = 335.
                Rectangle newViewPortVectorRect = new Rectangle(m_YScaleHeading_Base10.Right, 30 + yPos + m_ViewPortVerticalGap, leftHeight, yPos);
                m_ViewPortTilt.Bounds = newViewPortTiltRect;
                m_ViewPortVector.Bounds = newViewPortVectorRect;

                int rightHeight = ClientRectangle.Width - m_ViewPortPitch.Left - m_YScalePitch_Base10.Width - 75;
                // Height of each of the three stacked plots, using integer division. With the same
                // numbers, 590 / 3 gives 196, and the leftover pixel is dropped.
                int vHeight = (ClientRectangle.Height - m_ViewPortVerticalGap - m_XScalePitchRollHeading_DateTime.Height - 60) / 3;
                Rectangle newViewPortPitchRect          = new Rectangle(m_YScalePitch_Base10.Right,
                    30, rightHeight, vHeight);
                Rectangle newViewPortRollRect           = new Rectangle(m_YScaleRoll_Base10.Right,
                    30 + vHeight + m_ViewPortVerticalGap, rightHeight, vHeight);
                // Third row: two plot heights plus two gaps below y = 30. With vHeight 196 and a
                // gap of 10: 2 × 206 + 30 = 442, while the roll plot sits at 236.
                Rectangle newViewPortPRHeadingRect      = new Rectangle(m_YScalePRHeading_Base10.Right,
                    2 * (vHeight + m_ViewPortVerticalGap) + 30, rightHeight, vHeight);
                m_ViewPortPitch.Bounds = newViewPortPitchRect;
                m_ViewPortRoll.Bounds = newViewPortRollRect;
                m_ViewPortPRHeading.Bounds = newViewPortPRHeadingRect;

                // Runs after all the new bounds are assigned, attaching each y scale to its plot's
                // left side and each time scale to its bottom.
                m_ViewPortDepth.AlignScaleToSide(m_YScaleDepth_Base10, AnchorStyles.Left);
                m_ViewPortDepth.AlignScaleToSide(m_XScaleDepth_DateTime, AnchorStyles.Bottom);

                m_ViewPortTemperature.AlignScaleToSide(m_YScaleTemperature_Base10, AnchorStyles.Left);
                m_ViewPortTemperature.AlignScaleToSide(m_XScaleTemperature_DateTime, AnchorStyles.Bottom);

                m_ViewPortPitch.AlignScaleToSide(m_YScalePitch_Base10, AnchorStyles.Left);
                m_ViewPortRoll.AlignScaleToSide(m_YScaleRoll_Base10, AnchorStyles.Left);
                m_ViewPortPRHeading.AlignScaleToSide(m_YScalePRHeading_Base10, AnchorStyles.Left);
                // The shared pitch/roll/heading time scale goes under the heading plot, the lowest
                // of the three in its column.
                m_ViewPortPRHeading.AlignScaleToSide(m_XScalePitchRollHeading_DateTime, AnchorStyles.Bottom);
                m_ViewPortTemperature.AlignScaleToSide(m_YScaleTemperature_Base10, AnchorStyles.Left);
                m_ViewPortTemperature.AlignScaleToSide(m_XScaleTemperature_DateTime, AnchorStyles.Bottom);

                m_ViewPortTilt.AlignScaleToSide(m_YScaleTilt_Base10, AnchorStyles.Left);
                m_ViewPortVector.AlignScaleToSide(m_YScaleHeading_Base10, AnchorStyles.Left);
                // The tilt/heading time scale goes under the vector plot, the lower of the two in
                // its column.
                m_ViewPortVector.AlignScaleToSide(m_XScaleTiltHeading_DateTime, AnchorStyles.Bottom);

                m_ViewPortSoundSpeed.AlignScaleToSide(m_YScaleSoundSpeed_Base10, AnchorStyles.Left);
                m_ViewPortSoundSpeed.AlignScaleToSide(m_XScaleSoundSpeed_DateTime, AnchorStyles.Bottom);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Every plot's click goes through CycleAlarmThresholds, so a Ctrl-click on any plot
        /// advances the same shared beacon index.
        /// </summary>
        private void m_ViewPortDepth_Click(object sender, EventArgs e)
        {
            try
            {
                CycleAlarmThresholds();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same shared Ctrl-click cycling as the depth plot; a plain click does nothing.
        /// </summary>
        private void m_ViewPortTilt_Click(object sender, EventArgs e)
        {
            try
            {
                CycleAlarmThresholds();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same shared Ctrl-click cycling.
        /// </summary>
        private void m_ViewPortPitch_Click(object sender, EventArgs e)
        {
            try
            {
                CycleAlarmThresholds();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same shared Ctrl-click cycling.
        /// </summary>
        private void m_ViewPortRoll_Click(object sender, EventArgs e)
        {
            try
            {
                CycleAlarmThresholds();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same shared Ctrl-click cycling.
        /// </summary>
        private void m_ViewPortTemperature_Click(object sender, EventArgs e)
        {
            try
            {
                CycleAlarmThresholds();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same shared Ctrl-click cycling.
        /// </summary>
        private void m_ViewPortHeading_Click(object sender, EventArgs e)
        {
            try
            {
                CycleAlarmThresholds();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same shared Ctrl-click cycling.
        /// </summary>
        private void m_ViewPortSoundSpeed_Click(object sender, EventArgs e)
        {
            try
            {
                CycleAlarmThresholds();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same shared Ctrl-click cycling.
        /// </summary>
        private void m_ViewPortPRHeading_Click(object sender, EventArgs e)
        {
            try
            {
                CycleAlarmThresholds();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// A change in the depth view reuses the two scale-changed handlers with null args. Each of
        /// those only repaints the depth plot, so the plot is refreshed twice.
        /// </summary>
        private void m_ViewPortDepth_ViewChangedEvent(object sender, EventArgs args)
        {
            try
            {
                m_XScaleDepth_DateTime_ScaleChangedEvent(this, null);
                m_YScaleDepth_Base10_ScaleChangedEvent(this, null );
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Repaints the temperature plot through both of its scale handlers.
        /// </summary>
        private void m_ViewPortTemperature_ViewChangedEvent(object sender, EventArgs args)
        {
            try
            {
                m_XScaleTemperature_DateTime_ScaleChangedEvent(this, null);
                m_YScaleTemperature_Base10_ScaleChangedEvent(this, null);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// The shared time-scale handler repaints the pitch, roll and heading plots, and the pitch
        /// scale handler then repaints pitch again. A pitch view change therefore redraws its whole
        /// column.
        /// </summary>
        private void m_ViewPortPitch_ViewChangedEvent(object sender, EventArgs args)
        {
            try
            {
                m_XScalePitchRollHeading_DateTime_ScaleChangedEvent(this, null);
                m_YScalePitch_Base10_ScaleChangedEvent(this, null);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Like the pitch case: the whole pitch/roll/heading column is repainted, and then the roll
        /// plot again.
        /// </summary>
        private void m_ViewPortRoll_ViewChangedEvent(object sender, EventArgs args)
        {
            try
            {
                m_XScalePitchRollHeading_DateTime_ScaleChangedEvent(this, null);
                m_YScaleRoll_Base10_ScaleChangedEvent(this, null);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// The tilt/heading time handler repaints the tilt and vector plots, and the heading scale
        /// handler repaints the vector plot again.
        /// </summary>
        private void m_ViewPortHeading_ViewChangedEvent(object sender, EventArgs args)
        {
            try
            {
                m_XScaleTiltHeading_DateTime_ScaleChangedEvent(this, null);
                m_YScaleHeading_Base10_ScaleChangedEvent(this, null);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Repaints the tilt and vector plots through the shared time scale, and then the tilt plot
        /// again.
        /// </summary>
        private void m_ViewPortTilt_ViewChangedEvent(object sender, EventArgs args)
        {
            try
            {
                m_XScaleTiltHeading_DateTime_ScaleChangedEvent(this, null);
                m_YScaleTilt_Base10_ScaleChangedEvent(this, null);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Repaints the sound-speed plot through both of its scale handlers.
        /// </summary>
        private void m_ViewPortSoundSpeed_ViewChangedEvent(object sender, EventArgs args)
        {
            try
            {
                m_XScaleSoundSpeed_DateTime_ScaleChangedEvent(this, null);
                m_YScaleSoundSpeed_Base10_ScaleChangedEvent(this, null);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Repaints the pitch/roll/heading column through the shared time scale, and then the
        /// heading plot again.
        /// </summary>
        private void m_ViewPortPRHeading_ViewChangedEvent(object sender, EventArgs args)
        {
            try
            {
                m_XScalePitchRollHeading_DateTime_ScaleChangedEvent(this, null);
                m_YScalePRHeadingBase10_ScaleChangedEvent(this, null);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        //
        // Implementation of scale-changed handler for Temperature - Sea Depth.
        //
        private void m_YScaleTemperature_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // Control.Refresh invalidates the plot and repaints it at once, so the new
                // temperature scale shows immediately. The event args are never read, which is why
                // the view-changed handlers can pass null.
                m_ViewPortTemperature.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        private void m_XScaleTemperature_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // A change to the temperature time scale repaints only the temperature plot.
                m_ViewPortTemperature.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        //
        // Implementation of scale-changed handler for BPR - Pitch/Roll/Heading.
        //
        private void m_YScalePRHeadingBase10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // Repaints only the heading plot in the pitch/roll/heading column.
                m_ViewPortPRHeading.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        private void m_YScaleRoll_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // Repaints only the roll plot.
                m_ViewPortRoll.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        private void m_YScalePitch_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // Repaints only the pitch plot.
                m_ViewPortPitch.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        private void m_XScalePitchRollHeading_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // One time scale is shared by the pitch, roll and heading plots, so a change to it
                // repaints all three to keep them aligned in time.
                m_ViewPortPitch.Refresh();
                m_ViewPortRoll.Refresh();
                m_ViewPortPRHeading.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        //
        // Implementation of scale-changed handler for Pressure - Sea Depth.
        //
        private void m_YScaleDepth_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // Repaints only the depth plot.
                m_ViewPortDepth.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        private void m_XScaleDepth_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // Repaints only the depth plot for a change to its time scale.
                m_ViewPortDepth.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        //
        // Implementation of scale-changed handler for Tilt - Heading.
        //
        private void m_YScaleTilt_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // Repaints only the tilt plot.
                m_ViewPortTilt.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        private void m_XScaleTiltHeading_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // The tilt and vector plots share this time scale, so both are repainted.
                m_ViewPortTilt.Refresh();
                m_ViewPortVector.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        private void m_YScaleHeading_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // The heading scale belongs to the vector plot, so only that plot is repainted.
                m_ViewPortVector.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        private void m_XScaleSoundSpeed_DateTime_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // Repaints only the sound-speed plot.
                m_ViewPortSoundSpeed.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        //
        // Implementation of scale-changed handler for Sound Speed.
        //
        private void m_YScaleSoundSpeed_Base10_ScaleChangedEvent(object sender, ScaleChangedEventArgs ea)
        {
            try
            {
                // Repaints only the sound-speed plot.
                m_ViewPortSoundSpeed.Refresh();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Cursor readout shared by every plot. The x text is shown as given, and the y text is
        /// reparsed and rounded to two decimals, so "12.3456" shows as "12.35". If parsing fails, y
        /// stays 0 and the label shows "0.00". Parsing and formatting both use the current culture.
        /// </summary>
        private void m_ViewPortSoundSpeed_HitTestInfoEvent(string xInfo, string yInfo)
        {
            m_XLabel.Text = xInfo;
            double y;
            double.TryParse(yInfo, out y);
            m_YLabel.Text = string.Format("{0:F2}", y);
        }

        /// <summary>
        /// Same readout as the other plots: the raw x text and y rounded to two decimals in the
        /// shared labels.
        /// </summary>
        private void m_ViewPortTilt_HitTestInfoEvent(string xInfo, string yInfo)
        {
            m_XLabel.Text = xInfo;
            double y;
            double.TryParse(yInfo, out y);
            m_YLabel.Text = string.Format("{0:F2}", y);
        }

        /// <summary>
        /// Same shared readout; an unparsable y shows as 0.00.
        /// </summary>
        private void m_ViewPortHeading_HitTestInfoEvent(string xInfo, string yInfo)
        {
            m_XLabel.Text = xInfo;
            double y;
            double.TryParse(yInfo, out y);
            m_YLabel.Text = string.Format("{0:F2}", y);
        }

        /// <summary>
        /// Same shared readout, written to the same two labels, so the last plot hovered wins.
        /// </summary>
        private void m_ViewPortTemperature_HitTestInfoEvent(string xInfo, string yInfo)
        {
            m_XLabel.Text = xInfo;
            double y;
            double.TryParse(yInfo, out y);
            m_YLabel.Text = string.Format("{0:F2}", y);
        }

        /// <summary>
        /// Same shared readout.
        /// </summary>
        private void m_ViewPortPRHeading_HitTestInfoEvent(string xInfo, string yInfo)
        {
            m_XLabel.Text = xInfo;
            double y;
            double.TryParse(yInfo, out y);
            m_YLabel.Text = string.Format("{0:F2}", y);
        }

        /// <summary>
        /// Same shared readout.
        /// </summary>
        private void m_ViewPortRoll_HitTestInfoEvent(string xInfo, string yInfo)
        {
            m_XLabel.Text = xInfo;
            double y;
            double.TryParse(yInfo, out y);
            m_YLabel.Text = string.Format("{0:F2}", y);
        }
    }
}
