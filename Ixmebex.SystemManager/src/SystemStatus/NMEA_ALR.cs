/*
 * Bridges the alarm manager and an ALR device: changed alarms become "$SNALR" sentences that are
 * sent to the device, and acknowledgements from the device go back to the alarm manager. Each
 * alarm's observation UID is mapped to a short ID. That map is the state shared by sentence
 * generation, acknowledgement lookup and housekeeping. A one-second timer drops mappings for
 * alarms the manager no longer holds. When periodic output is enabled, the same timer also resends
 * every alarm once the configured period has passed. UnInitialise must be called to stop the timer
 * and drop both subscriptions.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;

using Ixmebex.Observations;
using Ixmebex.AlarmModel;

using Ixmebex.UID;

using Ixmebex.Time;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.ALRInterface;
using Ixmebex.Generic.DataTypes.Primitives;

// ReSharper disable SuggestVarOrType_BuiltInTypes
// ReSharper disable SuggestVarOrType_Elsewhere

namespace SystemStatus
{
    /// <summary>
    ///     This class implements the NMEA ALR protocol.  So when requested it can generate the current alarms in NMEA 
    ///     ALR sentence format
    /// </summary>
    internal class NMEA_ALR
    {
        /// <summary>
        /// Assigned and subscribed to only when the constructor gets a non-null manager.
        /// </summary>
        private readonly Ixmebex.AlarmModel.IAlarmManager m_iAlarmManager;

        // ReSharper disable once InconsistentNaming
        private IALR m_iAlrDevice;
        private Ixmebex.Time.ITimeProvider m_iTimeProvider;

        /// <summary>
        /// Maps alarm observation UIDs to the short IDs written into sentences. HandleAlrAck
        /// resolves acknowledgements back through it, and DoHouseKeepingOfPurgedAlarms removes
        /// entries for alarms that are gone.
        /// </summary>
        private readonly UIDProxyGenerator m_alarmIdToObsUIDProxyIdForUidAssociation =
            new UIDProxyGenerator(1, 999); // 3 digits as per NMEA ALR spec

        /// <summary>
        /// Applies only to the alarm description text, and the constructor replaces it with the
        /// configured value when one can be read.
        /// </summary>
        private int m_nMaxMessageOutputLength = 79; // ALR standard says it can only be 80 incl terminator
        /// <summary>
        /// Ticks every 1000 ms. Each tick checks whether ALR is enabled and whether the periodic
        /// output period has elapsed.
        /// </summary>
        private readonly System.Timers.Timer m_Timer = new System.Timers.Timer(1000);
        /// <summary>
        /// Starting at MinValue makes the first elapsed-time check always exceed the interval, so
        /// the first tick with periodic output enabled sends every alarm.
        /// </summary>
        private DateTime m_dtLastAlarmOutput = DateTime.MinValue;

        public NMEA_ALR(IALR iAlrDevice, Ixmebex.AlarmModel.IAlarmManager iAlarmManager)
        {
            try
            {
                m_Timer.Elapsed += Timer_Tick;
                m_Timer.Start();

                m_iTimeProvider = new TimeProvider();

                m_iAlrDevice = iAlrDevice;
                m_iAlrDevice?.SubscribeTo_ALRData(AlrAckDataHandler);

                if (null != iAlarmManager)
                {
                    m_iAlarmManager = iAlarmManager;
                    m_iAlarmManager.SubscribeToAlarmDataUpdate(AlarmsStateUpdateEventHandler);
                }

                // Reads "NMEAMessageMaxOutputLength" from the "DeviceManager" section, with "82"
                // when the setting is absent. A non-numeric value makes int.Parse throw, and the
                // catch leaves the previous limit in place.
                Ixmebex.ApplicationSettings.ApplicationSerializer splAppSerializer =
                    Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false);

                if (null != splAppSerializer)
                    m_nMaxMessageOutputLength =
                        int.Parse(splAppSerializer.GetSettingsData("DeviceManager", "NMEAMessageMaxOutputLength", "82"));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Stops and detaches the timer first so no tick runs against a half-torn-down object. The
        /// null-conditional calls cover a manager or device that was never set.
        /// </summary>
        public void UnInitialise()
        {
            try
            {
                // stop timers
                m_Timer.Stop();
                m_Timer.Elapsed -= Timer_Tick;

                // unsubscribe to different alarm updates from alarm manager
                m_iAlarmManager?.UnSubscribeToAlarmDataUpdate(AlarmsStateUpdateEventHandler);
                m_iAlrDevice?.UnSubscribeTo_ALRData(AlrAckDataHandler);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        ///     Ok this has come in from the alarm ID in a received string.  So it has to go through a manager to 
        ///     be forwarded on to all the other alarm managers
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        private void AlrAckDataHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Acknowledgements are dropped while the device reports ALR as disabled. Event
                // args that are not ALRDataEventArgs carrying IALRData are skipped.
                if (IsAlrDeviceEnabled())
                    foreach (EventArgs ea in eaList)
                    {
                        ALRDataEventArgs dea = ea as ALRDataEventArgs;

                        if (null != dea?.Data)
                        {
                            IALRData data = dea.Data as IALRData;

                            if (null != data)
                                HandleAlrAck(data.AlarmId);
                        }
                    }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns true only when the device returns properties with ALREnabled set. Any exception,
        /// including one from a null device, is logged and treated as disabled.
        /// </summary>
        private bool IsAlrDeviceEnabled()
        {
            bool bReturn = false;

            try
            {
                ALRProperties props = m_iAlrDevice.GetALRProperties();

                if (null != props && props.ALREnabled)
                    bReturn = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bReturn;
        }

        private void AlarmsStateUpdateEventHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (IsAlrDeviceEnabled())
                    foreach (EventArgs ea in eaList)
                    {
                        // Each IAlarmStateChange triggers a fetch of the full alarm, so the
                        // sentence shows the alarm's current state rather than the change itself.
                        // Two changes to one alarm in a batch therefore send two sentences.
                        ReceivedAlarmDataEventArgs dea = ea as ReceivedAlarmDataEventArgs;

                        if (null != dea)
                        {
                            IList<IDataItem> receivedData = dea.AlarmData;

                            if (null != receivedData)
                            {
                                foreach (IDataItem iDataItem in receivedData)
                                {
                                    IAlarmStateChange psdChange = iDataItem as IAlarmStateChange;
                                    if (null != psdChange)
                                    {
                                        // get the full alarm
                                        IAlarm iAlarm = m_iAlarmManager.GetAlarm(psdChange.alarmUID);
                                        GenerateAndOutputAlrMessage(iAlarm);
                                    }
                                }
                            }
                        }
                    }
            }
            catch (Exception)
            {
                // ignore for now
            }
        }

        private void GenerateAndOutputAlrMessage(IAlarm iAlarm)
        {
            try
            {
                // The short ID is obtained before the sentence is built, so the ID sent matches
                // the one later acknowledgements are resolved against.
                if (null != iAlarm && null != m_iAlrDevice)
                {
                    // first look up the unique short id (1 -> 999) for the alarm
                    short nID = m_alarmIdToObsUIDProxyIdForUidAssociation.GenerateShortIDFromDataObjectUID(iAlarm.ObsUID);

                    // now generate the sentence
                    string sAlarmSentence = GenerateAlrMessage(iAlarm, nID);

                    // Output the sentence
                    if (!string.IsNullOrEmpty(sAlarmSentence))
                        m_iAlrDevice.TransmitData(sAlarmSentence);
                }
            }
            catch (Exception)
            {
                // ignore for now
            }
        }

        /// <summary>
        /// Builds the sentence from the last-change time, the ID padded to three digits, the state,
        /// the acknowledgement flag and the summary. Example: a change at 14:03:07.25, ID 7, an
        /// active unacknowledged alarm and summary "High temp" give "$SNALR,140307.25,007,A,V,High
        /// temp". Returns an empty string when the alarm or time provider is null or an exception
        /// occurs.
        /// </summary>
        private string GenerateAlrMessage(IAlarm iAlarm, short nID)
        {
            string sMessage = string.Empty;

            try
            {
                if (null != iAlarm && null != m_iTimeProvider)
                {
                    CommonTime ct = m_iTimeProvider.ConvertToCommonTime(iAlarm.TimeStampLastChange);
                    string sTime = ct.ToString("HHmmss.ff");
                    string sAck = HasAlarmBeenAcknowledged(iAlarm) ? "A" : "V";
                    // Only eState.Inactive maps to "V". Every other state, Acknowledged included, is
                    // reported as active "A".
                    string sState = iAlarm.State == eState.Inactive ? "V" : "A";
                    // A null summary throws on the length check below, which the catch turns into
                    // an empty sentence. Example: with a limit of 79, a 100-character summary
                    // keeps its first 79 characters.
                    string sDesc = iAlarm.Summary;
                    
                    // apply length restrictions
                    if (sDesc.Length > m_nMaxMessageOutputLength)
                        sDesc = sDesc.Substring(0, m_nMaxMessageOutputLength);
                    
                    sMessage = string.Format("$SNALR,{0},{1:D3},{2},{3},{4}",
                        sTime,
                        nID,
                        sState,
                        sAck,
                        sDesc);
                }
            }
            catch (Exception)
            {
                // ignore for now
            }

            return sMessage;
        }
        /// <summary>
        /// A very simple mechanism to determine that an alarm has been acknowledged.  We're going to continue to 
        /// send the ALR message until the alarm has been purged from the system.  Which is normally the default
        /// behaviour in the alarm system.
        /// </summary>
        /// <param name="iAlarm"></param>
        /// <returns></returns>
        private static bool HasAlarmBeenAcknowledged(IAlarm iAlarm)
        {
            // go through previous state summaries and if there is an ACK then return true;
            bool bReturn = false;

            try
            {
                if (null != iAlarm)
                {
                    // The current state is checked first. Otherwise the history is scanned for any
                    // change into or out of Acknowledged, so an alarm stays reported as
                    // acknowledged after it moves on to another state.
                    bReturn = iAlarm.State == eState.Acknowledged;

                    if (!bReturn)
                    {
                        // peer into the alarm summaries and find out if anyone has acknowledged
                        foreach (IDataItem iSummary in iAlarm.AlarmStateChanges)
                        {
                            // ReSharper disable once InconsistentNaming
                            AlarmStateChange asc = iSummary as AlarmStateChange;
                            if (null != asc)
                            {
                                if (asc.NewState == eState.Acknowledged ||
                                    asc.PreviousState == eState.Acknowledged)
                                {
                                    bReturn = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore for now
            }

            return bReturn;
        }

        /// <summary>
        /// Handler for an alarm ack to map sender alarmId back to a valid Alarm UID and refer the ack to the 
        /// alarm manager.  This will then be disrubuted around the alarm subsystems
        /// </summary>
        /// <param name="nAlarmID"></param>
        public void HandleAlrAck(short nAlarmID)
        {
            try
            {
                // An ID that was never issued, or whose alarm was purged, yields null, and the
                // acknowledgement is dropped.
                DataObjectUID uid = m_alarmIdToObsUIDProxyIdForUidAssociation.GetObsUIDFromShortID(nAlarmID);

                if (uid != null)
                    m_iAlarmManager.AcknowledgeAlarm(uid);
            }
            catch (Exception)
            {
                // ignore for now
            }
        }

        #region from ITaskableClient over time

        private void Timer_Tick(object sender, EventArgs e)
        {
            // stop reentrancy comes from System.Timers.Timer Auto Reset behaviour
            try
            {
                // Housekeeping runs on every tick while ALR is enabled, whether or not periodic
                // output is on.
                ALRProperties props = m_iAlrDevice.GetALRProperties();

                if (null != props && props.ALREnabled)
                {
                    DoHouseKeepingOfPurgedAlarms();

                    // is the periodic broadcast enabled
                    if (props.PeriodicOutputEnabled)
                    {
                        // get out interval
                        long nInterval = props.OutputPeriod;

                        // get time diff between last update sent in time
                        DateTime dtNow = DateTime.UtcNow;
                        // Example: an OutputPeriod of 10 means 10000 ms, so all alarms are resent
                        // on the first tick more than 10 s after the last periodic output.
                        // Change-driven sentences do not reset this timer.
                        TimeSpan dt = dtNow - m_dtLastAlarmOutput;

                        // if that exceeds the interval go ahead and do the output of all known alarms
                        if (dt.TotalMilliseconds > nInterval * 1000)
                        {
                            // Stored before output begins, so the period is measured from tick
                            // start and not from when sending finished.
                            m_dtLastAlarmOutput = dtNow;
                            PeriodicAlarmOutput();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore for now
            }
        }

        /// <summary>
        /// Drops the mapping of every UID the alarm manager no longer returns, so its short ID
        /// stops resolving acknowledgements.
        /// </summary>
        private void DoHouseKeepingOfPurgedAlarms()
        {
            try
            {
                // go through all the currently known UIDs and check that the alarms still exist
                List<DataObjectUID> uids = m_alarmIdToObsUIDProxyIdForUidAssociation.GetUIDs();
                if (uids != null)
                    foreach (DataObjectUID uid in uids)
                        if (m_iAlarmManager.GetAlarm(uid) == null)
                            m_alarmIdToObsUIDProxyIdForUidAssociation.Remove(uid);
            }
            catch (Exception)
            {
                // ignore for now
            }
        }

        /// <summary>
        /// Every alarm goes through GenerateAndOutputAlrMessage, so alarms not yet mapped get a
        /// short ID here.
        /// </summary>
        private void PeriodicAlarmOutput()
        {
            try
            {
                // go through ALL the alarms and output them in the state that they are currently known to be in.
                List<IAlarm> iAlarms = m_iAlarmManager.GetAlarms();

                if (null != iAlarms)
                    foreach (IAlarm iAlarm in iAlarms)
                        GenerateAndOutputAlrMessage(iAlarm);
            }
            catch (Exception)
            {
                // ignore for now
            }
        }
        #endregion
    }
}
