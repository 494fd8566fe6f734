/*
 * Two time-source drivers share one wiring pattern. When a port is attached, each driver
 * subscribes to that port's connect notification and also runs the handler at once, so
 * SetUTCOperation puts the ports into their working functions. Suspend and ShutDown return the
 * ports to Idle. Receive_NSH_Time turns incoming bytes into events: a packet whose first byte is
 * 0x40 counts as a trigger pulse and publishes the latest decoded time, and any other data is
 * split into CR LF lines and parsed as time, which is stored in m_dtLatestTime. A pulse can only
 * carry a time if a time line was decoded before it. Send_NSH_Time only sets its ports up as
 * trigger outputs and turns down every time and trigger subscription.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Ixmebex;

namespace Devices
{
    /// <summary>
    /// Receiving driver. m_dtLatestTime is the only state shared by the two decode paths: time
    /// lines write it and trigger pulses read it, so the order in which bytes arrive decides which
    /// time a pulse publishes.
    /// </summary>
    [Serializable]
    public class Receive_NSH_Time : Device_Communicable, ITOD
    {       
        /// <summary>
        /// Debug copies of the last parsed line, its timestamp and its batch size.
        /// DecodeReceiveStream writes them, and they are only read to add detail to the log entry
        /// when decoding throws.
        /// </summary>
        private InstrumentTime m_DebugQPCTime = InstrumentTime.MinValue;
        private string m_sDebugUTCTimeString = string.Empty;
        private int m_nDebugTimeIndex;
        private int m_nDebugSizeOfCollection;
        private string m_sFormingBuffer;
        /// <summary>
        /// Most recent decoded time. DateTime.MinValue means no time is waiting. UpdateTimeSource
        /// resets it to that value after publishing.
        /// </summary>
        private DateTime m_dtLatestTime;

        /// <summary>
        /// Edge setting that Load reads, Save writes and SetDetectionType updates. GetDetectionType
        /// does not read it.
        /// </summary>
        private TriggerDetection m_TriggerDetection;

        /// <summary>
        /// Public event channels. Handlers are added through SubscribeTo_TriggerIn and
        /// SubscribeTo_TimeString, and DecodeReceiveStream fires both on every trigger pulse.
        /// </summary>
        public SuperDelegate m_TriggerInDelegate = new SuperDelegate("m_TriggerInDelegate");
        public SuperDelegate m_TimeStringDelegate = new SuperDelegate("m_TimeStringDelegate");

        private static List<string> sMonthsList = new List<string>()
        {
            "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JLY", "AUG", "SEP", "OCT", "NOV", "DEC"
        };

        /// <summary>
        /// Sets the inherited rate monitoring to expect one time message per second, averaged over
        /// three telegrams. The alarm delay and the timeout are given in milliseconds.
        /// </summary>
        public Receive_NSH_Time(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
                                 SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
                                 SuperDelegate operationalStatusChangedDelegate, Ixmebex.Time.ITimeProvider itp) :
            base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,
                 operationalStatusChangedDelegate, itp)
        {
            m_sFormingBuffer = string.Empty;

            MaxNumberOfTelegramsInAveragingWindow = 3;
            SetRequiredUpdateRateHz(1.0);
            m_nTimeBeforeAlarmTriggeredMS = 10000;
            m_nMaxTimeoutValue = 7000;
        }

        /// <summary>
        /// Returns the ports to Idle through SetUTCOperation before the base class suspends the
        /// device.
        /// </summary>
        public override void Suspend()
        {
            if (m_ICommunicationDevice != null)
            {
                SetUTCOperation(false);
            }

            if (m_ISecondaryCommunicationDevice != null)
            {
                SetUTCOperation(false);
            }

            base.Suspend();
        }

        /// <summary>
        /// Always reports Rising, whatever value Load or SetDetectionType stored.
        /// </summary>
        public TriggerDetection GetDetectionType()
        {
            return TriggerDetection.Positive;
        }

        public void SetPpsModeEnabled(bool ppsModeEnabled)
        {

        }

        public bool GetPpsModeEnabled()
        {
            return true;
        }

        public override void Ignore()
        {
            
        }

        public override void Retry()
        {

        }

        public override void Fail()
        {

        }

        /// <summary>
        /// Ports go Idle first, then the base shuts down. Last, the time provider's UTC
        /// synchronised flag is cleared so the clock is no longer marked as synced to this source.
        /// </summary>
        public override void ShutDown()
        {
            SetUTCOperation(false);
            base.ShutDown();
            TimeProvider.SetUTCSynchronisedFlag(false);
        }

        /// <summary>
        /// Unsubscribing before subscribing keeps repeated calls for the same port from registering
        /// the handler twice. The direct call that follows sets the port up now, because a port
        /// that is already connected raises no new connect event. Trigger port events are turned on
        /// only for ports that implement IStandardSerial.
        /// </summary>
        public override void SetCommunicationsInterface(ICommunicationDevice iCommsInterface, PortAllocation ePortAlloc)
        {
            base.SetCommunicationsInterface(iCommsInterface, ePortAlloc);

            if (ePortAlloc == PortAllocation.Primary)
            {
                if (m_ICommunicationDevice != null)
                {                                                      
                    m_ICommunicationDevice.UnSubscribeForIsConnected(PrimaryConnectedEvent);
                    m_ICommunicationDevice.SubscribeForIsConnected(PrimaryConnectedEvent);

                    PrimaryConnectedEvent(null, null);

                    IStandardSerial triggerPort = m_ICommunicationDevice as IStandardSerial;
                    if (triggerPort != null)
                    {
                        triggerPort.EnableTriggerPortEvents();
                    }             
                }                    
            }
            else if (ePortAlloc == PortAllocation.Secondary)
            {
                if (m_ISecondaryCommunicationDevice != null)
                {
                    m_ISecondaryCommunicationDevice.UnSubscribeForIsConnected(SecondaryConnectedEvent);
                    m_ISecondaryCommunicationDevice.SubscribeForIsConnected(SecondaryConnectedEvent);

                    SecondaryConnectedEvent(null, null);

                    IStandardSerial triggerPort = m_ISecondaryCommunicationDevice as IStandardSerial;
                    if (triggerPort != null)
                    {
                        triggerPort.EnableTriggerPortEvents();
                    }
                }
            }
        }

        /// <summary>
        /// Sets rising-edge detection and then turns UTC operation on, with a 20 ms pause before
        /// each step. It is called both as a connect handler and directly with null arguments, and
        /// it ignores its arguments.
        /// </summary>
        private void PrimaryConnectedEvent(object o, EventArgs e)
        {
            System.Threading.Thread.Sleep(20);

            SetDetectionType(TriggerDetection.Positive);

            System.Threading.Thread.Sleep(20);

            SetUTCOperation(true);
        }

        /// <summary>
        /// Same sequence as PrimaryConnectedEvent, run when the secondary port connects.
        /// </summary>
        private void SecondaryConnectedEvent(object o, EventArgs e)
        {
            System.Threading.Thread.Sleep(20);

            SetDetectionType(TriggerDetection.Positive);

            System.Threading.Thread.Sleep(20);

            SetUTCOperation(true);
        }

        /// <summary>
        /// Reads the TriggerDetection attribute, with Rising as the default when the attribute is
        /// missing. Nothing else is loaded.
        /// </summary>
        public override bool Load(XmlElement e)
        {
            bool bOk = false;

            m_TriggerDetection = XMLHelper.LoadEnumAttribute<TriggerDetection>(e, "TriggerDetection", TriggerDetection.Positive);

            return bOk;
        }

        /// <summary>
        /// Writes only the stored TriggerDetection value as an attribute on the settings element.
        /// </summary>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bOk = false;

            XMLHelper.SaveEnumAttribute<TriggerDetection>(ref doc, ref SettingsElement, "TriggerDetection", m_TriggerDetection);

            return bOk;
        }

        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return Save(doc, ref SettingsElement);
        }

        public override bool Apply()
        {
            //Empty as time doesn't send/get settings to/from the instrument
            return false;
        }

        /// <summary>
        /// Publishes the pending time once. It fires only when a time is waiting and its CommonTime
        /// conversion is not MinValue, then clears the time either way. Example: a line parsed as
        /// 12:00:00 sets m_dtLatestTime; the next pulse publishes 12:00:00 and resets it; a second
        /// pulse with no new line in between publishes nothing.
        /// </summary>
        private void UpdateTimeSource()
        {
            if (m_dtLatestTime != DateTime.MinValue)
            {
                if (new CommonTime(m_dtLatestTime) != CommonTime.MinValue)
                    m_TimeStringDelegate.Fire(this, new TODTimeStringEventArgs(GetDeviceInstanceUID(), m_dtLatestTime, TimeSpan.MinValue, true));

                m_dtLatestTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Returns the telegrams of this batch keyed and sorted by instrument timestamp. bDecodedOk
        /// turns true only when at least one time line parses, so a batch holding only a trigger
        /// pulse returns an entry with bDecodedOk still false.
        /// </summary>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk = false;
            SortedList<InstrumentTime, string> TelegramRxTimes = new SortedList<InstrumentTime, string>();
            try
            {
                // Only the first byte of the batch is checked. A batch that starts with 0x40 is
                // handled entirely as a pulse, and any bytes after it are not parsed as time
                // lines.
                if (receivedData.DataPkt.RawData[0].Data == 0x40)
                {                                                  
                    // QPC
                    InstrumentTime instrumentTime = receivedData.DataPkt.RawData[0].TimeStamp;

                    // The guard is needed because SortedList.Add throws on a duplicate key.
                    if (!TelegramRxTimes.ContainsKey(instrumentTime))
                    {
                        TelegramRxTimes.Add(instrumentTime, "Trigger In");
                    }

                    // With a "PC Serial" secondary port, the pulse publishes the pending time
                    // through UpdateTimeSource, at most once. On any other setup the current
                    // m_dtLatestTime is fired as it stands on every pulse, with no MinValue check
                    // and no reset.
                    if (m_ISecondaryCommunicationDevice != null && m_ISecondaryCommunicationDevice.GetPortType() == "PC Serial")
                    {
                        UpdateTimeSource();
                    }
                    else
                    {
                         m_TimeStringDelegate.Fire(this, new TODTimeStringEventArgs(GetDeviceInstanceUID(), m_dtLatestTime, TimeSpan.MinValue, true));
                    }

                    // Trigger-in subscribers are told after the time event, on every pulse,
                    // whether or not a time was published.
                    m_TriggerInDelegate.Fire(this, new TriggerInEventArgs(GetDeviceInstanceUID()));
                }
                else
                {
                    // Cuts the raw bytes into packets at each CR LF pair. Each packet keeps its
                    // own timestamp, and that timestamp becomes its key below.
                    List<DataPacket> decodedPackets = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 0x0D, 0x0A });
                    for (int i = 0; i < decodedPackets.Count; i++)
                    {
                        DataPacket decodedPacket = decodedPackets[i];
                        // On .NET Framework, Encoding.Default is the system ANSI code page.
                        string line = Encoding.Default.GetString(decodedPacket.GetBytes());

                        DateTime dateTime = DateTime.MinValue;
                        // The three parsers are tried in this order and the first success wins. A
                        // line that none of them accepts is skipped silently and changes no state.
                        if (UTC.ParseZDA(line, out dateTime) || UTC.ParseUTC(line, out dateTime) || UTC.ParseTrimble(line, out dateTime))
                        {
                            // A later line in the same batch overwrites an earlier one, so the
                            // next pulse sees only the last parsed time.
                            m_dtLatestTime = dateTime;
                            m_nDebugSizeOfCollection = receivedData.DataPkt.RawData.Count;
                            m_sDebugUTCTimeString = line;
                                
                            InstrumentTime instrumentTime = decodedPacket.Timestamp;
                            m_DebugQPCTime = instrumentTime;
                            if (!TelegramRxTimes.ContainsKey(instrumentTime))
                            {
                                TelegramRxTimes.Add(instrumentTime, line);
                            }

                            bDecodedOk = true;
                            // Each parsed line reports its timestamp to the inherited rate
                            // tracking that the constructor set up. Trigger pulses do not.
                            UpdateTelegramRate(instrumentTime);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception with the debug snapshot. The method still returns the entries
                // collected before the failure, and bDecodedOk keeps the value it had reached.
                WindowsEvent.Log(ex);
                WindowsEvent.Log(string.Format("Time index = {0}, Size of Time Collection = {1}, Time Used = {2}, Parsed String = {3}", 
                                     m_nDebugTimeIndex,  m_nDebugSizeOfCollection, m_DebugQPCTime, m_sDebugUTCTimeString));
            }
            return TelegramRxTimes;
        }

        /// <summary>
        /// Any status other than OnLine clears the UTC synchronised flag. Going back OnLine does
        /// not set it again here.
        /// </summary>
        public override void PublishOperationalStatus(OperationalStatus status)
        {
            base.PublishOperationalStatus(status);

            if (status != OperationalStatus.Operational)
                TimeProvider.SetUTCSynchronisedFlag(false);
        }

        /// <summary>
        /// Offers Rising as the only selectable detection type, which matches GetDetectionType.
        /// </summary>
        public object[] GetTriggerDetectionTypes()
        {
            return new object[] { TriggerDetection.Positive };
        }

        /// <summary>
        /// Stores the edge and applies it to the secondary port only. Rising maps to
        /// SetTriggerType(true) and any other value to false. The result is the secondary port's
        /// answer, or false when there is no secondary port.
        /// </summary>
        public bool SetDetectionType(TriggerDetection eDetection)
        {
            bool bOk = false;

            m_TriggerDetection = eDetection;

            // The cast yields null when the pass-through object is not an ICommunicationDevice. In
            // that case only the secondary port is set, and the pass-through result is not part of
            // bOk.
            ICommunicationDevice passThroughDevice = GetPassThroughDevices() as ICommunicationDevice;

            if (m_ISecondaryCommunicationDevice != null)
            {
                if (eDetection == TriggerDetection.Positive)
                {
                    bOk = m_ISecondaryCommunicationDevice.SetTriggerType(true);

                    if (passThroughDevice != null)
                    {
                        passThroughDevice.SetTriggerType(true);
                    }
                }
                else
                {
                    bOk = m_ISecondaryCommunicationDevice.SetTriggerType(false);

                    if (passThroughDevice != null)
                    {
                        passThroughDevice.SetTriggerType(false);
                    }
                }
            }

            return bOk;
        }

        /// <summary>
        /// Nothing happens without a primary port. The primary switches between Trigger and Idle.
        /// The secondary is reconfigured only when turning on, and then the primary is bound to it
        /// by name, with 100 ms pauses between steps.
        /// </summary>
        public bool SetUTCOperation(bool bOn)
        {
            bool bOk = false;

            if (m_ICommunicationDevice != null)
            {
                if (bOn)
                {
                    m_ICommunicationDevice.SetPortFunction(Ixmebex.Communication.PortFunction.Trigger);
                }
                else
                {
                    m_ICommunicationDevice.SetPortFunction(Ixmebex.Communication.PortFunction.Idle);
                }

                if (m_ISecondaryCommunicationDevice != null)
                {
                    Thread.Sleep(100);

                    if (bOn)
                    {                       
                        m_ISecondaryCommunicationDevice.SetPortFunction(Ixmebex.Communication.PortFunction.NonSerialDevice);

                        Thread.Sleep(100);

                        string sPortName = m_ISecondaryCommunicationDevice.GetName();
                        // The binding comes after the secondary port has been switched to
                        // NonSerialDevice, so the name it refers to belongs to a port that is
                        // already set up.
                        m_ICommunicationDevice.SetTriggerPortAssociation(sPortName);
                    }
                }
            }

            return bOk;
        }

        /// <summary>
        /// Writes the baud rate straight to the primary port. The returned flag does not reflect
        /// the result of that write.
        /// </summary>
        public bool SetBaudRate(int nBaudRate)
        {
            bool bOk = false;

            m_ICommunicationDevice.BaudRate = nBaudRate;

            return bOk;
        }

        /// <summary>
        /// Any device that returns True on this method has the ability to supply its current time when requested
        /// ICommunicationDevice.SubscribeTo_TimeString
        /// </summary>
        public bool IsTODReceiver()
        {
            return true;
        }

        /// <summary>
        /// Any device that returns True here will call ICommunicationDevice.Fire_TriggerIn(InstrumentTime qpcTimeTriggerSeen) 
        /// if it receives a time string from a TOD that is configure to send based on a Trigger In event
        /// </summary>
        public bool SubscribeTo_TriggerIn(BaseSuperDelegate handler, long nMaxNotifyRate)
        {
            bool bOk = false;

            if (m_TriggerInDelegate != null)
            {
                m_TriggerInDelegate.SubscribeTo(handler, nMaxNotifyRate);
                bOk = true;
            }

            return bOk;
        }

        public void UnSubscribeTo_TriggerIn(BaseSuperDelegate handler)
        {
            if (m_TriggerInDelegate != null)
            {
                m_TriggerInDelegate.UnSubscribeTo(handler);
            }
        }

        /// <summary>
        /// Any device that returns True here will call ICommunicationDevice.Fire_TimeString(string sTimeString) 
        /// if it receives a time string from a TOD
        /// </summary>
        public bool SubscribeTo_TimeString(BaseSuperDelegate handler, long nMaxNotifyRate)
        {
            // Same pattern as SubscribeTo_TriggerIn, but for the time-string channel.
            bool bOk = false;

            if (m_TimeStringDelegate != null)
            {
                m_TimeStringDelegate.SubscribeTo(handler, nMaxNotifyRate);
                bOk = true;
            }

            return bOk;
        }

        public void UnSubscribeTo_TimeString(BaseSuperDelegate handler)
        {
            if (m_TimeStringDelegate != null)
            {
                m_TimeStringDelegate.UnSubscribeTo(handler);
            }
        }

        public bool HasSyncOffset()
        {
            return false;
        }

        public void SyncToTimeMessageNow()
        {
            //Not needed
        }

        public void SetSNTPUpdateRate(int rateInSec)
        {
            //Not needed
        }

        public SntpInfo GetSNTPInfo()
        {
            // Returns NaN values and MinValue because this source has no SNTP data to report.
            return new SntpInfo(double.NaN, double.NaN, DateTime.MinValue);
        }

        public void SyncCommonTimeToPcTime()
        {
            // No need for this device to do this, as it will be done through the passhthrough device, by time requirements
        }
    }

    /// <summary>
    /// Output-side driver. It has no decode path and no events: it only switches its ports into
    /// trigger output mode while running and back again on Suspend and ShutDown.
    /// </summary>
    [Serializable]
    public class Send_NSH_Time : Device_Communicable, ITOD
    {
        private TriggerDetection m_TriggerDetection;

        public Send_NSH_Time(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
                                 SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
                                 SuperDelegate operationalStatusChangedDelegate, Ixmebex.Time.ITimeProvider itp) :
            base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,
                 operationalStatusChangedDelegate, itp)
        {
        }

        /// <summary>
        /// Stops the inherited data check timer and marks initialisation complete at once, since
        /// this class decodes no incoming data.
        /// </summary>
        protected override void InitialiseDevice()
        {
            if (m_DataCheckTimer != null)
            {
                m_DataCheckTimer.Stop();
            }

            m_bDeviceInitialisationComplete = true;
        }

        public override void Suspend()
        {
            if (m_ICommunicationDevice != null)
            {
                SetUTCOperation(false);
            }

            if (m_ISecondaryCommunicationDevice != null)
            {
                SetUTCOperation(false);
            }

            base.Suspend();
        }


        public override void Ignore()
        {
            
        }

        public override void Retry()
        {

        }

        public override void Fail()
        {

        }

        /// <summary>
        /// Unlike the receiving driver, this one leaves the UTC synchronised flag as it is on
        /// shutdown.
        /// </summary>
        public override void ShutDown()
        {
            SetUTCOperation(false);
            base.ShutDown();
        }


        /// <summary>
        /// Same wiring as the receiving driver: unsubscribe, subscribe, then run the handler
        /// directly. It does not turn on trigger port events.
        /// </summary>
        public override void SetCommunicationsInterface(ICommunicationDevice iCommsInterface, PortAllocation ePortAlloc)
        {
            base.SetCommunicationsInterface(iCommsInterface, ePortAlloc);

            if (ePortAlloc == PortAllocation.Primary)
            {
                if (m_ICommunicationDevice != null)
                {
                    m_ICommunicationDevice.UnSubscribeForIsConnected(PrimaryConnectedEvent);
                    m_ICommunicationDevice.SubscribeForIsConnected(PrimaryConnectedEvent);

                    PrimaryConnectedEvent(null, null);
                }
            }
            else if (ePortAlloc == PortAllocation.Secondary)
            {
                if (m_ISecondaryCommunicationDevice != null)
                {
                    m_ISecondaryCommunicationDevice.UnSubscribeForIsConnected(SecondaryConnectedEvent);
                    m_ISecondaryCommunicationDevice.SubscribeForIsConnected(SecondaryConnectedEvent);

                    SecondaryConnectedEvent(null, null);
                }
            }
        }

        /// <summary>
        /// Turns output operation on with no detection setup and no pauses.
        /// </summary>
        private void PrimaryConnectedEvent(object o, EventArgs e)
        {
            SetUTCOperation(true);
        }

        private void SecondaryConnectedEvent(object o, EventArgs e)
        {
            SetUTCOperation(true);
        }

        /// <summary>
        /// Persists nothing and reports false.
        /// </summary>
        public override bool Load(XmlElement e)
        {
            bool bOk = false;

            return bOk;
        }

        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            bool bOk = false;

            return bOk;
        }

        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return Save(doc, ref SettingsElement);
        }

        public override bool Apply()
        {
            //Empty as time doesn't send/get settings to/from the instrument
            return false;
        }

        /// <summary>
        /// Any status other than OnLine clears the UTC synchronised flag.
        /// </summary>
        public override void PublishOperationalStatus(OperationalStatus status)
        {
            base.PublishOperationalStatus(status);

            if (status != OperationalStatus.Operational)
                TimeProvider.SetUTCSynchronisedFlag(false);
        }

        public bool GetPpsModeEnabled()
        {
            return true;
        }

        /// <summary>
        /// On turning on, both ports become NonVariableTriggerIO. On turning off, the primary goes
        /// Idle and the secondary returns to NonSerialDevice. There is a 200 ms pause before the
        /// secondary port is touched, and nothing changes when there is no primary port.
        /// </summary>
        public bool SetUTCOperation(bool bOn)
        {
            bool bOk = false;

            if (m_ICommunicationDevice != null)
            {
                if (bOn)
                {                    
                    m_ICommunicationDevice.SetPortFunction(Ixmebex.Communication.PortFunction.NonVariableTriggerIO);                    
                }
                else
                {
                    m_ICommunicationDevice.SetPortFunction(Ixmebex.Communication.PortFunction.Idle);
                }

                if (m_ISecondaryCommunicationDevice != null)
                {
                    Thread.Sleep(200);

                    if (bOn)
                    {                       
                        m_ISecondaryCommunicationDevice.SetPortFunction(Ixmebex.Communication.PortFunction.NonVariableTriggerIO);                        
                    }
                    else
                    {
                        m_ISecondaryCommunicationDevice.SetPortFunction(Ixmebex.Communication.PortFunction.NonSerialDevice);                        
                    }
                }
            }

            return bOk;
        }

        /// <summary>
        /// Any device that returns True on this method has the ability to supply its current time when requested
        /// ICommunicationDevice.SubscribeTo_TimeString
        /// </summary>
        public bool IsTODReceiver()
        {
            return false;
        }

        /// <summary>
        /// Any device that returns True here will call ICommunicationDevice.Fire_TriggerIn(InstrumentTime qpcTimeTriggerSeen) 
        /// if it receives a time string from a TOD that is configure to send based on a Trigger In event
        /// </summary>
        public bool SubscribeTo_TriggerIn(BaseSuperDelegate handler, long nMaxNotifyRate)
        {
            //Tod doesn't receive time strings, so always return false
            return false;
        }

        public void UnSubscribeTo_TriggerIn(BaseSuperDelegate handler)
        {

        }

        /// <summary>
        /// Any device that returns True here will call ICommunicationDevice.Fire_TimeString(string sTimeString) 
        /// if it receives a time string from a TOD
        /// </summary>
        public bool SubscribeTo_TimeString(BaseSuperDelegate handler, long nMaxNotifyRate)
        {
            //Tod doesn't receive time strings, so always return false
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
            //Not needed
        }

        public void SetSNTPUpdateRate(int rateInSec)
        {
            //Not needed
        }

        public SntpInfo GetSNTPInfo()
        {
            return new SntpInfo(double.NaN, double.NaN, DateTime.MinValue);
        }

        public bool SetDetectionType(TriggerDetection eDetection)
        {
            return false;
        }

        /// <summary>
        /// Returns the field's default value, because nothing in this class assigns it.
        /// </summary>
        public TriggerDetection GetDetectionType()
        {
            return m_TriggerDetection;
        }

        public void SetPpsModeEnabled(bool ppsModeEnabled)
        {
            //Not available
        }

        /// <summary>
        /// Returns null rather than an empty array, so callers must check for null before they
        /// enumerate.
        /// </summary>
        public object[] GetTriggerDetectionTypes()
        {
            return null;
        }

        /// <summary>
        /// Writes the baud rate to the primary port, the same way the receiving driver does.
        /// </summary>
        public bool SetBaudRate(int nBaudRate)
        {
            bool bOk = false;

            m_ICommunicationDevice.BaudRate = nBaudRate;

            return bOk;
        }

        public void SyncCommonTimeToPcTime()
        {
            // No need for this device to do this, as it will be done through the passhthrough device, by time requirements
        }
    }
}
