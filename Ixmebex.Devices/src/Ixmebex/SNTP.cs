/*
 * Keeps the common clock aligned with a network time server by sending SNTP requests through the
 * communication device and decoding the replies. Initialise creates the client and starts two
 * timers: one sends a request every update period, and a health timer reconnects and resends when
 * no valid reply arrived within 1.5 periods or none has arrived yet. DecodeReceiveStream validates
 * each reply, records its offset and arrival time, broadcasts them and marks the device
 * initialised; PingDevice passes that flag to the data-check timer, which raises or clears the
 * no-response alarm. An update rate of zero is stored as int.MaxValue, meaning no periodic
 * requests, and Load and Save persist the stored value. Initialise must run before Load or
 * SetSNTPUpdateRate, because both use the client it creates.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Xml;
using System.Text;
using System.Timers;
using System.Collections.Generic;

namespace Ixmebex
{
    [Serializable]
    public class SNTP : Device_Communicable,
        Ixmebex.DeviceManager.TODInterface.ITOD
    {
        // SNTP timer & client
        private SNTPClient m_sntpClient;
        /// <summary>
        /// Periodic request timer; its interval is the update rate converted to milliseconds, for
        /// example 600 s gives 600000.
        /// </summary>
        private readonly NonReEntrantTimer m_SNTPServerTimeCheckTimer = new NonReEntrantTimer();
        /// <summary>
        /// Health timer, constructed with 5000; its handler decides when to reconnect and resend.
        /// </summary>
        private readonly NonReEntrantTimer m_HealthCheckTimer = new NonReEntrantTimer(5000);
        /// <summary>
        /// Local time of the last valid reply. It is set in Initialise so the health check grants a
        /// full grace period before the first reply, and GetSNTPInfo reports it.
        /// </summary>
        private DateTime m_lastReceivedTime;
        /// <summary>
        /// True only after a valid reply is decoded. The health check clears it on reconnect, and
        /// PingDevice returns it.
        /// </summary>
        private bool m_bIsInitialised = false;
        
        // config
        private int m_nSNTPUpdateRateInSec = 600;
        /// <summary>
        /// NaN until the first valid reply, so a missing measurement is distinguishable from a zero
        /// offset.
        /// </summary>
        private double m_lastLocalClockOffset = double.NaN;

        public SNTP(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, 
                   commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // The device starts in the Acquiring state until replies are handled.
            m_eCommandSequenceState = CommandSequenceState.Executing;
        }

        public override void Initialise()
        {
            base.InitialiseDevice();

            // The client exists only from here on; decoding, rate changes, Load and ShutDown all
            // dereference it.
            m_sntpClient = new SNTPClient(TimeProvider);
            m_SNTPServerTimeCheckTimer.Elapsed += new ElapsedEventHandler(PCToCommonTimeDiffCheckTimer_Elapsed);
            m_SNTPServerTimeCheckTimer.Interval = m_nSNTPUpdateRateInSec * 1000; // set initial interval
            m_SNTPServerTimeCheckTimer.Start();
            m_HealthCheckTimer.Elapsed += HealthCheckTimer_Elapsed;
            m_HealthCheckTimer.Start();

            m_lastReceivedTime = DateTime.Now;
        }

        /// <summary>
        /// Reconnects and sends a fresh request when replies are overdue or when no valid reply has
        /// ever arrived. With a rate of 600 s the threshold is 900 s. When the rate is
        /// int.MaxValue, the threshold is int.MaxValue seconds, so only the uninitialised case
        /// triggers.
        /// </summary>
        private void HealthCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (m_ICommunicationDevice is null)
            {
                return;
            }

            // assume connection fail if no message received for longer than SNTP update rate (*1.5 to allow network latency)
            double failTimSec = (m_nSNTPUpdateRateInSec == int.MaxValue) ? int.MaxValue : (m_nSNTPUpdateRateInSec * 1.5);
            if ((DateTime.Now - m_lastReceivedTime).TotalSeconds > failTimSec || !m_bIsInitialised)
            {
                // The flag is cleared so that PingDevice reports failure and this check keeps
                // retrying on every tick until a new reply is decoded.
                m_bIsInitialised = false;
                m_ICommunicationDevice?.Reconnect();
                SyncCommonTimeToPcTime();
            }
        }

        public SntpInfo GetSNTPInfo()
        {
            // convert to response
            long nRateInSec = (m_nSNTPUpdateRateInSec == int.MaxValue) ? 0 : m_nSNTPUpdateRateInSec;
            // The rate is reported as 0 when periodic requests are disabled (stored as
            // int.MaxValue), mirroring the input that SetSNTPUpdateRate accepts.
            SntpInfo response = new SntpInfo(m_lastLocalClockOffset, nRateInSec, m_lastReceivedTime);
            return response;
        }

        public void SetSNTPUpdateRate(int rateInSec)
        {
            // The timer is stopped first so the old interval cannot fire. A rate of zero leaves it
            // stopped.
            m_SNTPServerTimeCheckTimer.Stop();
            if (rateInSec != 0)
            {
                m_SNTPServerTimeCheckTimer.Interval = rateInSec * 1000; // in millisecond
                m_SNTPServerTimeCheckTimer.Start();
            }
            else
            {
                // int.MaxValue is the disabled marker that the health check, GetSNTPInfo and Load
                // each treat specially.
                rateInSec = int.MaxValue;   // send once per int32.MaxValue
            }

            m_nSNTPUpdateRateInSec = rateInSec;
            m_sntpClient.UpdateRateInSec = rateInSec;
            // One request is always sent immediately, so a sync happens even when periodic
            // requests are disabled.
            SyncCommonTimeToPcTime();
        }

        public void SyncCommonTimeToPcTime()
        {            
            byte[] sntpRequest = m_sntpClient.GetTimeRequestPacket();
            // MinValue as the transmit time asks for no scheduled send time.
            TransmitData(sntpRequest, InstrumentTime.MinValue); 
        }

        private void PCToCommonTimeDiffCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SyncCommonTimeToPcTime();
        }

       
        /// <summary>
        /// Sends the packet and records a text description of it, not the raw bytes, in the disk
        /// log and the comms buffer. Returns the converted transmit time when one was used,
        /// otherwise MinValue, including when there is no communication device.
        /// </summary>
        public override InstrumentTime TransmitData(byte[] bytesToTransmit, InstrumentTime TXTime)
        {
            InstrumentTime txTimestamp = InstrumentTime.MinValue;
            if (m_ICommunicationDevice != null)
            {
                byte[] storeData = Encoding.ASCII.GetBytes("SNTP Time Request to " + 
                    EthernetHelpers.DecodeNetworkAddress(m_ICommunicationDevice.GetName()));
                if (m_ICommunicationDevice != null)
                {
                    // A MinValue result from the conversion is treated as having no transmit time,
                    // so the packet is sent unscheduled.
                    InstrumentTime TXTimeAdj = ((ITimeConverter)TimeProvider).ConvertToInstrumentTime(TXTime, TimestampOriginatorUID);
                    if (TXTimeAdj == InstrumentTime.MinValue)
                    {
                        m_ICommunicationDevice.Transmit(bytesToTransmit, InstrumentTime.MinValue);
                    }
                    else
                    {
                        m_ICommunicationDevice.Transmit(bytesToTransmit, TXTimeAdj);
                        txTimestamp = TXTimeAdj;
                    }

                    // The log entry gets the current PC time when no instrument time is available,
                    // so every entry carries a real timestamp.
                    if (TXTimeAdj == InstrumentTime.MinValue)
                    {
                        InstrumentTime TXPCTimeAdj = PCInstrumentTime.Now;
                        LogDataToDisk(TXPCTimeAdj, storeData, "(T)");
                        AppendDataCommsToBuffer(storeData, TXPCTimeAdj);
                    }
                    else
                    {
                        LogDataToDisk(TXTimeAdj, storeData, "(T)");
                        AppendDataCommsToBuffer(storeData, TXTimeAdj);
                    }
                }
            }
            return txTimestamp;
        }

        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(
            ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            // The flag stays false unless a reply validates. An exception leaves it false and
            // returns whatever was added so far, possibly nothing.
            bDecodedOk = false;
            SortedList<InstrumentTime, string> decodedData = new SortedList<InstrumentTime, string>();

            try
            {
                List<DataByte> listBytes = receivedData.DataPkt.RawData;

                string strResults;
                if (m_sntpClient.IsResponseValid(listBytes))
                {
                    // The packet's receive timestamp is passed to the parser along with the bytes,
                    // so the offset is computed against the time the reply arrived.
                    SNTPInfo info = m_sntpClient.ParseData(listBytes, receivedData.DataPkt.Timestamp);
                    strResults = String.Format("SNTP - LocalOffset:{0}ms", info.LocalClockOffset.TotalMilliseconds);
                    // Uses DateTime.Now, the same clock the health check subtracts from, so the
                    // overdue test compares like with like.
                    m_lastReceivedTime = DateTime.Now;
                    m_lastLocalClockOffset = info.LocalClockOffset.TotalMilliseconds;

                    SNTPEventArgs sntpEventArgs = new SNTPEventArgs(GetDeviceInstanceUID(), info.LocalClockOffset.TotalMilliseconds, m_lastReceivedTime);
                    BroadcastDevicePropertyUpdate(sntpEventArgs);
                    
                    // From now on the health check stops reconnecting and PingDevice reports the
                    // device as alive.
                    m_bIsInitialised = true;
                    bDecodedOk = true;
                }
                else
                {
                    strResults = "Invalid format in reply";
                }

                // Invalid replies are also recorded, keyed by the first byte's timestamp. The
                // guard avoids a duplicate-key exception from SortedList.Add, and an empty byte
                // list throws here and ends up in the catch block.
                if (!decodedData.ContainsKey(listBytes[0].TimeStamp))
                {
                    decodedData.Add(listBytes[0].TimeStamp, strResults);
                }
            }
            catch (Exception)
            {
            }
            return decodedData;
        }

        public override void ShutDown()
        {
            // Both timers stop before the time source is restored, so no request or reconnect
            // follows the handover.
            m_SNTPServerTimeCheckTimer.Stop();
            m_HealthCheckTimer.Stop();

            // Hands the common time source back to the PC clock.
            m_sntpClient.SetTimeSourceBackToPC();

            base.ShutDown();
        }

        // required by interface but not used for this device type
        public override void SetProperties(DeviceProperties deviceProperties)
        {
        }

        /// <summary>
        /// Polled by the data-check timer, so the device counts as alive only after a valid reply.
        /// </summary>
        protected override bool PingDevice()
        {
            return m_bIsInitialised;
        }

        // required by interface but not used for this device type
        public override void Ignore()
        {
        }

        // required by interface but not used for this device type
        public override void Retry()
        {
        }

        // required by interface but not used for this device type
        public override void Fail()
        {
        }

        public override bool Load(XmlElement xmlSettings)
        {
            bool bSuccess = true;
            try
            {
                // A missing attribute falls back to 600 s. The timer is not restarted here; only
                // its interval changes.
                m_nSNTPUpdateRateInSec = XMLHelper.LoadAttribute(xmlSettings, "SNTPUpdateRateInSec", 600);
                // Avoids overflowing the multiplication for the disabled marker: 600 becomes
                // 600000 ms, while int.MaxValue stays int.MaxValue.
                int nRateInMilliSecs = (m_nSNTPUpdateRateInSec == int.MaxValue) ? int.MaxValue : m_nSNTPUpdateRateInSec * 1000;
                m_SNTPServerTimeCheckTimer.Interval = nRateInMilliSecs;
                m_sntpClient.UpdateRateInSec = m_nSNTPUpdateRateInSec;
            }
            catch (Exception exInner)
            {
                WindowsEvent.Log(exInner);
            }
            return bSuccess;
        }

        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bSuccess = true;
            try
            {
                // The stored value is saved, so a disabled rate is written as int.MaxValue, which
                // Load recognises.
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SNTPUpdateRateInSec", m_nSNTPUpdateRateInSec);
            }
            catch (Exception exInner)
            {
                WindowsEvent.Log(exInner);
            }
            return bSuccess;
        }

        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // Template data and settings are the same single attribute.
            return Save(doc, ref SettingsElement);
        }

        public override bool Apply()
        {
            // The broadcast always reports success, so the cleanup actions receive true.
            bool bSuccess = AsyncApply();
            base.ApplyCleanUpActions(bSuccess);
            return bSuccess;
        }

        private bool AsyncApply()
        {
            // broadcast to non-database device
            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            return true;
        }

        protected override void m_DataCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // TryEnter skips the tick when another thread holds the lock on this object, so timer
            // threads never queue up waiting.
            if (System.Threading.Monitor.TryEnter(this)) 
            {
                try
                {
                    if (m_bDeviceRunning)
                    {                     
                        if (!PingDevice())
                        {
                            // Assumes a 250 ms tick. After 40 failed ticks the count is exactly
                            // 10000, which is not over the limit, so the alarm is raised on the
                            // 41st tick (10250) and republished on every failed tick after that.
                            m_TimeSinceDataReceivedMilliSec += 250;     // okay - this does not need to be that precise
                        
                            if (m_TimeSinceDataReceivedMilliSec > (10 * 1000))   // 10s
                            {
                                PublishAlarm(DeviceAlarms.ERR_NO_RESPONSE, DeviceAlarmState.Raised);
                            }
                        
                            // Capabilities are marked unknown on every failed tick, even before
                            // the alarm threshold is reached.
                            SetAllCapabilityStates(CapabilityStatus.Unknown);
                        }
                        else
                        {
                            // The alarm is cleared and the counter reset on every successful tick,
                            // not only on the transition to success.
                            PublishAlarm(DeviceAlarms.ERR_NO_RESPONSE, DeviceAlarmState.Cleared);
                            m_TimeSinceDataReceivedMilliSec = 0.0;
                            ReceivingData = true;
                        }
                    }
                }
                catch { }
                finally
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }



        /// <summary>
        /// Skips all work when there are no subscribers. Otherwise it publishes the decoded strings
        /// first, then the raw packet if it holds any bytes, in one event.
        /// </summary>
        protected override void AppendDataCommsToBuffer(SortedList<InstrumentTime, string> DecodedData, DataPacket ReceivedRawData)
        {
            if (DecodedData is null || m_CommsEventDelegate.SubscriberCount <= 0)
            {
                return;
            }

            List<DataComms> dataBuffer = new List<DataComms>();
            foreach (KeyValuePair<InstrumentTime, string> pair in DecodedData)
            {
                // Encoding.Default is the system code page; the strings built in
                // DecodeReceiveStream are plain ASCII text.
                dataBuffer.Add(new DataComms(pair.Key, Encoding.Default.GetBytes(pair.Value),
                    DataComms.CommsType.Decoded, DataComms.DataCommsDirection.Inbound));
            }

            if (ReceivedRawData != null && ReceivedRawData.Count > 0)
            {
                dataBuffer.Add(new DataComms(ReceivedRawData.Timestamp, ReceivedRawData.GetBytes(),
                    DataComms.CommsType.Raw, DataComms.DataCommsDirection.Inbound));
            }

            PublishData(dataBuffer.ToArray());
        }

        private bool PublishData(DataComms[] dataBuffer)
        {
            bool bSuccess = true;
            try
            {
                if (m_CommsEventDelegate.SubscriberCount > 0)
                {
                    // Any exception from a subscriber is logged and turns the result into false,
                    // instead of propagating to the receive path.
                    m_CommsEventDelegate.Fire(this, new DeviceCommunicationEventArgs(GetDeviceInstanceUID(), dataBuffer, m_bLogDataInHexadecimal));
                }
            }
            catch (Exception exInner)
            {
                WindowsEvent.Log(exInner.Message);
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// This device has no trigger input, time string, PPS or baud rate. The time-of-day
        /// interface members below therefore return empty results or false, or do nothing.
        /// </summary>
        public object[] GetTriggerDetectionTypes()
        {
            return new List<object>().ToArray();   
        }

        public bool SetDetectionType(TriggerDetection triggerDetectionType)
        {
            return false;
        }

        public TriggerDetection GetDetectionType()
        {
            // Callers must not query the detection type of this device; it throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public void SetPpsModeEnabled(bool ppsModeEnabled)
        {
        }

        public bool GetPpsModeEnabled()
        {
            return false;
        }

        public bool SetUTCOperation(bool bOn)
        {
            return false;       
        }

        public bool SetBaudRate(int nBaudRate)
        {
            return false;
        }

        public bool IsTODReceiver()
        {
            return false;
        }

        public bool SubscribeTo_TriggerIn(BaseSuperDelegate handler, long nMaxNotifyRate)
        {
            return false;
        }

        public void UnSubscribeTo_TriggerIn(BaseSuperDelegate handler)
        {
        }

        public bool SubscribeTo_TimeString(BaseSuperDelegate handler, long nMaxNotifyRate)
        {
            return false;
        }

        public void UnSubscribeTo_TimeString(BaseSuperDelegate handler)
        {
        }

        public bool HasSyncOffset()
        {
            return false;
        }

        public void SyncToTimeMessageNow()
        {
        }
    }

    /// <summary>
    /// Immutable result of one parsed reply. The SNTP class reads only LocalClockOffset and
    /// converts it to milliseconds for storage, logging and broadcast.
    /// </summary>
    public class SNTPInfo
    {
        public SNTPLeapIndicator LeapIndicator { get; }
        public byte VersionNumber { get; }
        public SNTPMode Mode { get; }
        public SNTPStratum Stratum { get; }
        public CommonTime TransmitTimestamp { get; }
        public double PrecisionInMs { get; }
        public uint PollIntervalInSec { get; }
        public string ReferenceID { get; }
        /// <summary>
        /// Like PrecisionInMs, this value is in milliseconds, while PollIntervalInSec is in
        /// seconds.
        /// </summary>
        public double RootDispersionInMs { get; } // ms
        public int RoundTripDelayInMs { get; }
        public TimeSpan LocalClockOffset { get; }

        public SNTPInfo(SNTPLeapIndicator leapIndicator, byte versionNumber, SNTPMode mode, SNTPStratum stratum,
            CommonTime transmitTimestamp, double precision, uint pollInterval, string referenceID,
            double rootDispersion, int roundTripDelay, TimeSpan localClockOffset)
        {
            LeapIndicator = leapIndicator;
            VersionNumber = versionNumber;
            Mode = mode;
            Stratum = stratum;
            TransmitTimestamp = transmitTimestamp;
            PrecisionInMs = precision;
            PollIntervalInSec = pollInterval;
            ReferenceID = referenceID;
            RootDispersionInMs = rootDispersion;
            RoundTripDelayInMs = roundTripDelay;
            LocalClockOffset = localClockOffset;
        }
    }
}
