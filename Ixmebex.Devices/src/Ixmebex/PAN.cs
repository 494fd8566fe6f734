/*
 * Relays text commands that arrive on a communication port to an associated transceiver, and sends
 * the transceiver's replies and SMS messages back to the port. _PAN is the plugin factory that
 * builds PANImpl wrappers. PANImpl passes its interface calls to an inner PAN that SetDeviceType
 * creates, and AssociateDevice hands that inner PAN the transceiver. PAN splits received bytes
 * into line packets and queues each one to a worker. Unless in raw mode, the worker rewrites
 * addressed commands with telemetry options and counts the replies to expect, then schedules or
 * sends the command. Settings go from SetProperties into DesiredSettings, Apply copies them into
 * CurrentSettings, and they are saved to and loaded from XML attributes.
 */
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.PANInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceInterfaces;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;

namespace Ixmebex
{
    /// <summary>
    /// Plugin entry point; every Realize overload returns a new PANImpl, and the one taking a UID
    /// returns null when the UID is null or when construction throws, logging the exception in the
    /// second case.
    /// </summary>
    [Serializable]
    public class _PAN : FusionPlugin, IDisposable
    {
        public _PAN()
        {
            Name = "PAN";
            // GetAvailablePluginTypes returns this one-entry array whatever value
            // bReturnAllPluginType has.
            m_AvailablePluginType = new Type[] { typeof(PAN) };
        }

        void IDisposable.Dispose()
        {
        }

        public override Type[] GetAvailablePluginTypes(bool bReturnAllPluginType = false)
        {
            return m_AvailablePluginType;
        }

        public override FusionInstance Realize()
        {
            return new PANImpl();
        }

        /// <summary>
        /// The requested type is not consulted; the result is always a new PANImpl with no inner
        /// device yet.
        /// </summary>
        public override FusionInstance Realize(Type type)
        {
            return new PANImpl();
        }

        public override FusionInstance Realize(DeviceUID InstanceUID)
        {
            FusionInstance retVal = null;
            try
            {
                if (InstanceUID != null)
                {
                    retVal = new PANImpl(InstanceUID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e.ToString());
            }
            return retVal;
        }
    }

    /// <summary>
    /// Wrapper whose inner IPAN stays null until SetDeviceType creates one; members that check for
    /// null return null or false before then, and the rest pass straight through to the inner PAN.
    /// </summary>
    [Serializable]
    public class PANImpl : Device, DeviceManager.PANInterface.IPAN
    {
        DeviceManager.PANInterface.IPAN m_PAN;

        public PANImpl()
        {
            m_PAN = null;
        }

        public PANImpl(DeviceUID InstanceUID) : base(InstanceUID)
        { }

        public override DeviceProperties Reset()
        {
            return null;
        }

        /// <summary>
        /// Returns false while no inner device exists; otherwise returns the inner PAN's Apply
        /// result, which copies desired settings into current ones.
        /// </summary>
        public override bool Apply()
        {
            bool bSuccess = false;
            if (m_PAN != null)
            {
                bSuccess = (m_PAN as PAN).Apply();
            }
            return bSuccess;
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

        public override DeviceUID CreateUID()
        {
            return new PANDeviceUID(UIDType.Generic);
        }

        public override void SetProperties(DeviceProperties deviceProperties)
        {
            if (m_PAN != null)
            {
                (m_PAN as PAN).SetProperties(deviceProperties);
            }
        }

        public override T GetDefaultProperties<T>()
        {
            if (m_PAN == null)
            {
                return default(T);
            }
            return (m_PAN as PAN).GetDefaultProperties<T>();
        }

        [System.ComponentModel.Description("Current")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Category("PAN")]
        protected override Type GetDeviceType()
        {
            Type retVal = null;
            if (m_PAN != null)
            {
                // The runtime type of the inner device, which SetDeviceType compares against the
                // requested type to decide whether to recreate it.
                retVal = m_PAN.GetType();
            }
            return retVal;
        }

        public DeviceManager.ManualCommand.IManualCommand ManualCommandInterface
        {
            get
            {
                if (m_PAN != null)
                {
                    return m_PAN.ManualCommandInterface;
                }
                return null;
            }
            set
            {
                if (m_PAN != null)
                {
                    m_PAN.ManualCommandInterface = value;
                }
            }
        }

        /// <summary>
        /// Returns true only when the association changed: either to a device that is both a
        /// manual-command interface and a transceiver, or to no device at all; the base association
        /// runs in every case.
        /// </summary>
        public override bool AssociateDevice(IDevice DeviceToAssociate)
        {
            bool retVal = false;
            if ((DeviceToAssociate != null) && (m_PAN != null))
            {
                // A device that implements only one of the two interfaces leaves the current
                // association as it was and returns false.
                if ((DeviceToAssociate is DeviceManager.ManualCommand.IManualCommand) && (DeviceToAssociate is DeviceManager.TransceiverInterface.ITransceiver))
                {
                    // Setting the inner interface also sets up the SMS subscription on the new
                    // transceiver according to the current SubscribeToSMS flag.
                    m_PAN.ManualCommandInterface = DeviceToAssociate as DeviceManager.ManualCommand.IManualCommand;
                    m_AssociatedDeviceUID = DeviceToAssociate.UID;
                    retVal = true;
                }
            }
            else
            {
                if (m_PAN != null)
                {
                    m_PAN.ManualCommandInterface = null;
                }
                m_AssociatedDeviceUID = null;
                retVal = true;
            }

            base.AssociateDevice(DeviceToAssociate);
            return retVal;
        }

        /// <summary>
        /// Autodetect is ignored, and the result is always true; a type different from the inner
        /// device's first shuts down the existing inner device, which stops its forwarding queue.
        /// </summary>
        public override bool SetDeviceType(Type PANType)
        {
            if (PANType != typeof(Autodetect))
            {
                if ((m_PAN != null) && (m_PAN.GetType() != PANType))
                {
                    (m_PAN as Device_Communicable).ShutDown();
                }

                // A new inner device is built only when none exists yet or its runtime type
                // differs from PANType.
                if ((m_PAN == null) || (m_PAN.GetType() != PANType))
                {
                    // The cast yields null when the created object is not an IPAN, and then no
                    // ready event is raised.
                    m_PAN = CreateDevice(PANType) as IPAN;

                    if (m_PAN != null)
                    {
                        m_DeviceInstanceReadyDelegate.Fire(this, new DeviceInstanceReadyEventArgs(m_InstanceUID, GetPropertiesCopy(), GetDeviceObservables()));
                    }
                }
            }
            return true;
        }

        public DeviceUID GetAssignedTransceiver
        {
            get
            {
                if (m_PAN != null)
                {
                    return m_PAN.GetAssignedTransceiver;
                }
                return null;
            }
        }

        public PANProperties CurrentSettings
        {
            get
            {
                return m_PAN.CurrentSettings;
            }
            set
            {
                m_PAN.CurrentSettings = value;
            }
        }

        public PANProperties DesiredSettings
        {
            get
            {
                return m_PAN.DesiredSettings;
            }
            set
            {
                m_PAN.DesiredSettings = value;
            }
        }
    }

    /// <summary>
    /// Does the relay work: owns the forwarding queue, the link to the transceiver's command
    /// interface, the expected-reply count and the PAN settings.
    /// </summary>
    [Serializable]
    public class PAN : Device_Communicable, DeviceManager.PANInterface.IPAN
    {
        //#################################################################################################################################################
        // Private variables
        private ThreadQueue<DataPacket> m_panTransceiverCommandQueue;
        /// <summary>
        /// The transceiver's command interface; commands are sent through it and the reply and SMS
        /// handlers are subscribed on it, always by way of the ManualCommandInterface setter.
        /// </summary>
        private DeviceManager.ManualCommand.IManualCommand m_iManualCommand;
        /// <summary>
        /// Shared application settings store; the telemetry default getters read it on every call,
        /// so a changed setting affects the next forwarded command.
        /// </summary>
        private static readonly ApplicationSerializer s__ApplicationSettings = ApplicationSerializer.Open();
        /// <summary>
        /// Read only by the ScheduleCommands property; the forwarding path decides scheduling from
        /// CurrentSettings.ScheduleCommands instead.
        /// </summary>
        private bool m_bScheduleCommands = true;
        /// <summary>
        /// Set per forwarded command in non-raw mode and decremented once per distinct reply; when
        /// it drops below 1 it returns to 1 and the reply handler unsubscribes.
        /// </summary>
        private int m_nExepectedReplies = 1;
        /// <summary>
        /// Matches a comma-bounded INT field; for example "SI:5,INT3,X" gives ExpectedReplies "3",
        /// while "SI:5,INT3" with no trailing comma does not match.
        /// </summary>
        private static Regex m_ReplyCount = new Regex(@",INT(?<ExpectedReplies>\d+),",
                                                        RegexOptions.Multiline | RegexOptions.Compiled
                                                        | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        /// <summary>
        /// Matches letters, a colon and digits; for "SI:12,INT3,ABC" the first match is "SI:12",
        /// which the forwarding step keeps as the command address.
        /// </summary>
        private static Regex m_CommandAddress = new Regex(@"(?<CommandAddress>[a-zA-Z]+:\d+)", RegexOptions.Multiline | RegexOptions.Compiled
                                                        | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex m_bufferContents = new Regex(@"(?<BufferContents>\|.*\Z)");

        // ##############################################################################################################################################
        #region "IDevice"

        public PAN(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate,
                    SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) :

                    base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Create the current properties for this device
            m_CurrentDeviceProperties = PropertyFactory.CreateDefaultProperties<PANProperties>(m_DeviceInstanceUID);
            // Current and desired settings are separate objects, so SetProperties changes stay in
            // DesiredSettings until Apply copies them across.
            m_DesiredDeviceProperties = PropertyFactory.CreateDefaultProperties<PANProperties>(m_DeviceInstanceUID);
            // Set the polling rate to a slow 0.05 Hz because we use pings of 20 second intervals.
            SetRequiredUpdateRateHz(.05);
            MaxNumberOfTelegramsInAveragingWindow = 3;
            m_eCommandSequenceState = CommandSequenceState.Finished_OK;
            // Each packet from DecodeReceiveStream is passed to ForwardPanCommandToTransceiver by
            // this queue; when QueueItem returns false, the port is told the transceiver is busy.
            m_panTransceiverCommandQueue = new ThreadQueue<DataPacket>(ForwardPanCommandToTransceiver, 1);
            // With the robotics pack, both settings objects start with scheduling off, so commands
            // go straight to the transceiver until Load or Apply turns it back on.
            if (ProductSettings.SupportsRoboticsPack)
            {
                CurrentSettings.ScheduleCommands = false;
                DesiredSettings.ScheduleCommands = false;
            }
        }

        protected override void InitialiseDevice()
        {
        }

        protected override bool PingDevice()
        {
            // No traffic is sent; the ping succeeds and the telegram rate is updated only while a
            // transceiver interface is associated.
            bool successfulPingIssued = false;
            if (ManualCommandInterface != null)
            {
                successfulPingIssued = true;
                UpdateTelegramRate(PCInstrumentTime.Now);
            }
            return successfulPingIssued;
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

        //-------------------------------------------------------------------------------------------------------------------------------------------------
        public override void ShutDown()
        {
            m_panTransceiverCommandQueue.Shutdown();
            base.ShutDown();
        }

        //---------------------------------------------------------------------------------------------------------
        public override DeviceProperties GetPropertiesCopy()
        {
            return m_CurrentDeviceProperties.Clone();
        }


        //-------------------------------------------------------------------------------------------------------------------------------------------------
        public override bool Load(XmlElement e)
        {
            // Fills CurrentSettings only, using defaults for missing attributes: scheduling true,
            // the other flags false; DesiredSettings keeps its values, and the next Apply copies
            // the desired transceiver UID over the loaded one.
            bool bSuccess = false;
            try
            {
                CurrentSettings.ScheduleCommands = XMLHelper.LoadAttribute(e, "ScheduleCommands", true);
                CurrentSettings.RawMode = XMLHelper.LoadAttribute(e, "RawMode", false);
                CurrentSettings.UseWakeupTones = XMLHelper.LoadAttribute(e, "UseWakeupTones", false);
                // The attribute name must keep the spelling "SubScribeToSMS" that Save writes.
                CurrentSettings.SubscribeToSMS = XMLHelper.LoadAttribute(e, "SubScribeToSMS", false);

                // The transceiver UID is read in its own try block, so a missing or bad UID
                // element is only logged and the load still returns true.
                try
                {
                    XmlElement uidElement = e.GetElementsByTagName("AssignedTransceiverUID")[0] as XmlElement;
                    CurrentSettings.AssignedTelemetryTransciver = BaseUID.GenerateUIDFromXML(uidElement) as TransceiverDeviceUID;
                }
                catch (Exception uidEx)
                {
                    WindowsEvent.Log(uidEx.Message);
                }

                bSuccess = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
                bSuccess = false;
            }

            return bSuccess;
        }

        //-------------------------------------------------------------------------------------------------------------------------------------------------
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // The attribute names must match those Load reads, or saved values come back as
            // defaults.
            bool bSuccess = false;
            try
            {
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "ScheduleCommands", CurrentSettings.ScheduleCommands);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "RawMode", CurrentSettings.RawMode);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "UseWakeupTones", CurrentSettings.UseWakeupTones);
                XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "SubScribeToSMS", CurrentSettings.SubscribeToSMS);
                BaseUID.SaveUIDToXML(ref doc, ref SettingsElement, "AssignedTransceiverUID", CurrentSettings.AssignedTelemetryTransciver);

                bSuccess = true;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex.ToString());
                bSuccess = false;
            }

            return bSuccess;
        }

        //-------------------------------------------------------------------------------------------------------------------------------------------------
        public override bool SaveDeviceTemplateData(XmlDocument doc, ref XmlElement SettingsElement)
        {
            // Template data is written exactly like normal settings.
            return Save(doc, ref SettingsElement);
        }

        public override T GetDefaultProperties<T>()
        {
            // Always builds a PANProperties for this device's UID, whatever T is; the as-cast
            // returns null when T is not compatible.
            return PropertyFactory.CreateDefaultProperties<PANProperties>(CurrentSettings.DeviceUID) as T;
        }

        //-------------------------------------------------------------------------------------------------------------------------------------------------
        // this method should NOT in anyway update the display icons etc. Simply marshal control.
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            PANProperties pan = deviceProperties as PANProperties;
            if (pan == null)
            {
                // Any other properties type is rejected by throwing an exception, not by
                // returning.
                throw new Exception("Invalid PANProperties Object!");
            }

            // The transceiver UID is copied before the early return; each remaining field is
            // copied only when its own modified flag is set, and nothing reaches CurrentSettings
            // before Apply.
            if (pan.ArePropertiesModified(PANPropertyModified.AssignedTcvr))
            {
                DesiredSettings.AssignedTelemetryTransciver = pan.AssignedTelemetryTransciver;
            }

            // A properties object with no modified flags leaves every desired setting as it was.
            if (!pan.AreAnyPropertiesModified())
            {
                return;
            }

            if (pan.ArePropertiesModified(PANPropertyModified.ScheduleCommands))
            {
                DesiredSettings.ScheduleCommands = pan.ScheduleCommands;
            }
            if (pan.ArePropertiesModified(PANPropertyModified.RawMode))
            {
                DesiredSettings.RawMode = pan.RawMode;
            }
            if (pan.ArePropertiesModified(PANPropertyModified.WakeupTones))
            {
                DesiredSettings.UseWakeupTones = pan.UseWakeupTones;
            }
            if (pan.ArePropertiesModified(PANPropertyModified.SMS))
            {
                DesiredSettings.SubscribeToSMS = pan.SubscribeToSMS;
            }
        }

        //-------------------------------------------------------------------------------------------------------------------------------------------------
        public override bool Apply()
        {
            // Runs AsyncApply on the calling thread, then passes its result to the base cleanup
            // actions.
            bool boSuccess = AsyncApply();
            ApplyCleanUpActions(boSuccess);
            return (boSuccess);
        }

        /// <summary>
        /// Always returns true; the assigned transceiver is copied every time, and the flags are
        /// copied only when they differ, so ConfigureForSMS runs only on a real change of
        /// SubscribeToSMS.
        /// </summary>
        bool AsyncApply()
        {
            bool success = true; 

            if (DesiredSettings != null && CurrentSettings != null)
            {
                CurrentSettings.AssignedTelemetryTransciver = DesiredSettings.AssignedTelemetryTransciver;

                if (DesiredSettings.ScheduleCommands != CurrentSettings.ScheduleCommands)
                {
                    CurrentSettings.ScheduleCommands = DesiredSettings.ScheduleCommands;
                }
                if (DesiredSettings.RawMode != CurrentSettings.RawMode)
                {
                    CurrentSettings.RawMode = DesiredSettings.RawMode;
                }
                if (DesiredSettings.UseWakeupTones != CurrentSettings.UseWakeupTones)
                {
                    CurrentSettings.UseWakeupTones = DesiredSettings.UseWakeupTones;
                }
                if (DesiredSettings.SubscribeToSMS != CurrentSettings.SubscribeToSMS)
                {
                    CurrentSettings.SubscribeToSMS = DesiredSettings.SubscribeToSMS;
                    // ConfigureForSMS reads CurrentSettings.SubscribeToSMS, so it has to run after
                    // the assignment above.
                    ConfigureForSMS();
                }
            }

            // The property update is broadcast in every case, even when either settings object is
            // null.
            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

            return success; 
        }

        /// <summary>
        /// Each SMS reply is sent to the port as ASCII while SubscribeToSMS is set; the flag is
        /// checked per item, and characters outside ASCII go out as '?'.
        /// </summary>
        public void SMSCommandReplyHandler(object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs e in eaList)
            {
                SMSEventArgs sEA = e as SMSEventArgs;
                if (CurrentSettings.SubscribeToSMS)
                {
                    TransmitData(Encoding.ASCII.GetBytes(sEA.Reply), InstrumentTime.MinValue);
                }
            }
        }

        /// <summary>
        /// Keeps only bytes 32 to 127, so control characters including CR and LF, and every byte of
        /// 128 or more, are dropped; for example the bytes of "SI:1\r\n" become "SI:1".
        /// </summary>
        public string RemoveNonAscii(byte[] panstring)
        {
            System.Text.StringBuilder cleanString = new System.Text.StringBuilder();
            for (int i = 0; i < panstring.Length; ++i)
            {
                char c = (char)panstring[i];
                if ((panstring[i] > 31) && (panstring[i] < 128))
                {
                    cleanString.Append(c);
                }
            }
            return cleanString.ToString();
        }

        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            // If we have received data then try to decode it
            bDecodedOk = false;
            SortedList<InstrumentTime, string> decodedInput = new SortedList<InstrumentTime, string>();

            if (receivedData != null)
            {
                // Received bytes are split into packets at LF and CR bytes, so each command line
                // becomes its own packet.
                List<DataPacket> incomingDataPackets = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 0x0A, 0x0D });
                for (int i = 0; i < incomingDataPackets.Count; ++i)
                {
                    DataPacket dataPacket = incomingDataPackets[i];
                    if (dataPacket != null)
                    {
                        // Packets are keyed by timestamp; two packets with the same timestamp make
                        // SortedList.Add throw an ArgumentException.
                        decodedInput.Add(dataPacket.Timestamp, Encoding.ASCII.GetString(dataPacket.GetBytes()));
                        // When the queue refuses a packet, the text is echoed back with its CRLF
                        // pair removed; for example "SI:12,INT3,\r\n" becomes "SI:12,INT3,:
                        // TRANSCEIVER BUSY\r\n".
                        if (!m_panTransceiverCommandQueue.QueueItem(dataPacket))
                        {
                            string ret = Encoding.ASCII.GetString(dataPacket.GetBytes());
                            ret = ret.Replace("\r\n", "");
                            ret += ": TRANSCEIVER BUSY\r\n";
                            TransmitData(Encoding.ASCII.GetBytes(ret));
                        }
                    }
                }
            }
            return decodedInput;
        }

        private bool ForwardPanCommandToTransceiver(DataPacket dataPacket)
        {
            // This function returns true to the ThreadQueue in every case
            if (ManualCommandInterface != null)
            {
                // Stripping to printable ASCII also removes line endings, so a packet holding only
                // CR or LF becomes empty and is ignored.
                String inboundComms = RemoveNonAscii(dataPacket.GetBytes());

                if (!String.IsNullOrEmpty(inboundComms))
                {
                    // Check if this is a PB Link - if so, we need to use the PB Link wake-up tones and not the relay's
                    IDevice iDevice = ManualCommandInterface as IDevice;
                    ITransceiver iTransceiver = ManualCommandInterface as ITransceiver;
                    // The rewrite needs the interface to be both a device and a transceiver and
                    // raw mode to be off; before every such command the transceiver's telemetry
                    // settings are pushed again, and the result of that push is not checked.
                    if ((iDevice != null) && (iTransceiver != null) && (!CurrentSettings.RawMode))
                    {
                        CheckTransceiverProperties(iDevice);

                        var transceiverProps = iTransceiver.GetCurrentSettings();
                        // Only transceivers whose current settings are IType4Properties, and text
                        // that contains a letters:digits address, get the telemetry fields added.
                        if ((transceiverProps is IType4Properties) && (m_CommandAddress.IsMatch(inboundComms)))
                        {
                            // The text is split at the first '|', so everything from the bar
                            // onward stays unchanged and is added back after the rewritten
                            // command.
                            int indexOffWay = inboundComms.IndexOf('|');
                            string commandAddress = inboundComms;
                            string bufferContents = null;
                            // Separate the bufferContents from the command incase we are using a wake up tone
                            if (indexOffWay >= 0)
                            {
                                commandAddress = inboundComms.Substring(0, indexOffWay);
                                bufferContents = inboundComms.Substring(indexOffWay);
                            }

                            // Remove unnecessary data from command address for telemetry setting 
                            string commandAndAdd = m_CommandAddress.Match(commandAddress).Value;
                            if (CurrentSettings.UseWakeupTones)
                            {
                                // Wake-up tones add ";W1;W2" ahead of the telemetry fields; the Tx
                                // and Rx telemetry enums are written as integers.
                                commandAndAdd += string.Format(";W1;W2;TS{0};RTS{1}", (Int32)GetDefaultTransceiverTxTelemetry(), (Int32)GetDefaultTransceiverRxTelemetry());
                            }
                            else
                            {
                                commandAndAdd += string.Format(";TS{0};RTS{1}", (Int32)GetDefaultTransceiverTxTelemetry(), (Int32)GetDefaultTransceiverRxTelemetry());
                            }

                            // The first comma field is replaced by the address match, and the
                            // other fields are added back; for example "SI:12,INT3,ABC|DATA"
                            // without tones becomes "SI:12;TS<tx>;RTS<rx>,INT3,ABC|DATA".
                            var commandParam = commandAddress.Split(new[] { ',' });
                            for (int i = 1; i < commandParam.Length; i++)
                            {
                                commandAndAdd += ",";
                                commandAndAdd += commandParam[i];
                            }
                            if (bufferContents != null)
                            {
                                commandAndAdd += bufferContents;
                            }
                            inboundComms = commandAndAdd;
                        }
                    }

                    // Unsubscribing first leaves a single reply handler registration, whether or
                    // not the previous command's replies had already removed it.
                    if (m_iManualCommand != null)
                    {
                        m_iManualCommand.UnSubscribeTo_ManualCommandReply(ReceiveManualCommandReplyHandler);
                        m_iManualCommand.SubscribeTo_ManualCommandReply(ReceiveManualCommandReplyHandler, 0L);
                    }

                    if (!CurrentSettings.RawMode)
                    {
                        // In raw mode the count is left as it is, because raw replies are passed
                        // through without counting.
                        DoesInboundCommsHaveMultipleReplies(inboundComms);
                    }

                    if (CurrentSettings.ScheduleCommands)
                    {
                        // The schedule timeout is the Telemetry_Wait value cast to int, times
                        // 1000; an enum value of 6 would give 6000.
                        PublishCommandToBeScheduled(((IDevice)ManualCommandInterface).UID, inboundComms, ((int)GetDefaultTransceiverTelemetryWait()) * 1000);
                    }
                    else if (m_iManualCommand != null)
                    {
                        // The event shows at most the first eight characters plus "..." and the
                        // transceiver's text, and the command is sent directly with a 30000
                        // timeout.
                        PublishEvent(DeviceEvents.PAN_TransmittingCommand, new List<string>() { inboundComms.Substring(0, Math.Min(inboundComms.Length, 8)) + "...", m_iManualCommand.ToString() });
                        m_iManualCommand.SendCommand(inboundComms, PCInstrumentTime.MinValue, 30000);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Records the transceiver's UID in CurrentSettings rather than DesiredSettings, writes the
        /// telemetry defaults into the transceiver's desired settings with the wait override on,
        /// and applies them; returns false when the transceiver has no desired settings.
        /// </summary>
        private bool CheckTransceiverProperties(IDevice iDevice)
        {
            bool retVal = false;
            ITransceiver iTransceiver = iDevice as ITransceiver;
            if (iTransceiver != null)
            {
                CurrentSettings.AssignedTelemetryTransciver = iTransceiver.GetTransceiverUID();
                TransceiverProperties desiredSettings = iTransceiver.GetDesiredSettings();
                if (desiredSettings != null)
                {
                    desiredSettings.TransmitTelemetry = GetDefaultTransceiverTxTelemetry();
                    desiredSettings.ReceiveTelemetry = GetDefaultTransceiverRxTelemetry();
                    desiredSettings.TelemetryPower = GetDefaultTelemetryPower(desiredSettings);
                    desiredSettings.TelemetryGain = GetDefaultTransceiverGain();
                    desiredSettings.TelemetryWait = GetDefaultTransceiverTelemetryWait();
                    desiredSettings.TelemetryWaitOverride = true;

                    iDevice.SetProperties(desiredSettings);
                    retVal = iTransceiver.ApplyProperties();
                }
            }
            return retVal;
        }

        private Telemetry_Power GetDefaultTelemetryPower(TransceiverProperties tp)
        {
            // The stored value is a Range_Power description, Normal by default; the transceiver
            // properties map it to a telemetry power level.
            String dtp = s__ApplicationSettings.GetSettingsData("DeviceManager", "DefaultTransceiverPower6G", EnumSupport.GetDescriptionAttributeFromEnumValue(Range_Power.High));

            Range_Power rp = (Range_Power)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Range_Power), dtp);
            // Low is the result whenever the mapping call leaves the ref argument unassigned.
            Telemetry_Power tpwr = Telemetry_Power.Low;

            tp.GetTelemetryPowerLevelFromNavPowerLevel(rp, ref tpwr);
            return tpwr;
        }

        private Transmit_Telemetry GetDefaultTransceiverTxTelemetry()
        {
            // The setting holds an enum description string, Fast_Telemetry's by default, and it is
            // converted back to the enum value.
            String dtp = s__ApplicationSettings.GetSettingsData("DeviceManager", "DefaultTransceiverTxTelemetry", EnumSupport.GetDescriptionAttributeFromEnumValue(Transmit_Telemetry.Fast_Telemetry));
            return (Transmit_Telemetry)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Transmit_Telemetry), dtp);
        }

        private Receive_Telemetry GetDefaultTransceiverRxTelemetry()
        {
            String dtp = "200bps";
            // Reads the stored description, with Fast_Telemetry's as the default, and converts it
            // back to the enum.
            dtp = s__ApplicationSettings.GetSettingsData("DeviceManager", "DefaultTransceiverRxTelemetry", EnumSupport.GetDescriptionAttributeFromEnumValue(Receive_Telemetry.Fast_Telemetry));
            return (Receive_Telemetry)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Receive_Telemetry), dtp);
        }

        private int GetDefaultTransceiverGain()
        {
            int gain = -1;
            // A missing setting gives -1, but an unparsable stored value gives 0, because TryParse
            // sets its out argument to zero when it fails.
            int.TryParse(s__ApplicationSettings.GetSettingsData("DeviceManager", "DefaultTransceiverGain6G", "-1"), out gain);
            return gain;
        }

        private Telemetry_Wait GetDefaultTransceiverTelemetryWait()
        {
            String dtp = "6";
            // Reads the stored description, with Six's as the default, and converts it back to the
            // enum.
            dtp = s__ApplicationSettings.GetSettingsData("DeviceManager", "DefaultTransceiverTelemetryWait", EnumSupport.GetDescriptionAttributeFromEnumValue(Telemetry_Wait.SixSeconds));

            return (Telemetry_Wait)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Telemetry_Wait), dtp);
        }

        public DeviceManager.ManualCommand.IManualCommand ManualCommandInterface
        {
            get
            {
                return m_iManualCommand;
            }
            set
            {
                // Switching to a different interface removes both the reply and SMS handlers from
                // the old one; assigning the same instance again keeps its subscriptions, and null
                // only detaches.
                if (m_iManualCommand != null && m_iManualCommand != value)
                {
                    //Preserve the previous link without responding on publish if we have another transceiver
                    m_iManualCommand.UnSubscribeTo_ManualCommandReply(ReceiveManualCommandReplyHandler);
                    ISMS smsRef = m_iManualCommand as ISMS;
                    if (smsRef != null)
                    {
                        smsRef.UnSubscribeTo_SMSReplies(SMSCommandReplyHandler);
                    }
                    m_iManualCommand = null;
                }

                if (value != null)
                {
                    m_iManualCommand = value;
                    // Only the SMS subscription is set here; the reply handler is subscribed each
                    // time a command is forwarded.
                    ConfigureForSMS();
                }
            }
        }

        private void ConfigureForSMS()
        {
            // Interfaces that are not ISMS are skipped; otherwise unsubscribe-then-subscribe keeps
            // one SMS registration when the flag is on, and the flag being off removes it.
            if ((m_iManualCommand != null) && (m_iManualCommand is ISMS))
            {
                if (CurrentSettings.SubscribeToSMS)
                {
                    (m_iManualCommand as ISMS).UnSubscribeTo_SMSReplies(SMSCommandReplyHandler);
                    (m_iManualCommand as ISMS).SubscribeTo_SMSReplies(SMSCommandReplyHandler, 0L);
                }
                else
                {
                    (m_iManualCommand as ISMS).UnSubscribeTo_SMSReplies(SMSCommandReplyHandler);
                }
            }
        }

        public void ReceiveManualCommandReplyHandler(object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                ManualCommandReplyEventArgs mCommandReplyEA = ea as ManualCommandReplyEventArgs;
                // Non-raw replies are trimmed, get a CRLF ending and are counted; raw replies are
                // forwarded unchanged, and the raw branch never unsubscribes the handler.
                if (!CurrentSettings.RawMode)
                {
                    // Process the reply
                    if (mCommandReplyEA != null)
                    {
                        string statement = mCommandReplyEA.Reply;
                        // Any reply that contains "CC;A" loses its first five characters, wherever
                        // the marker appears; "CC;A;SI:12 OK" becomes "SI:12 OK".
                        if ((statement.Contains("CC;A")) && (statement.Length >= 5))
                        {
                            statement = statement.Remove(0, 5);
                        }

                        if (!statement.EndsWith("\r\n"))
                        {
                            statement += "\r\n";
                        }

                        // A reply with the same receive time as the last one forwarded is dropped
                        // as a duplicate.
                        if (this.m_LastUpdateTime != mCommandReplyEA.ReceiveTime)
                        {
                            // Non-raw replies are encoded with the system default code page,
                            // unlike the ASCII used for SMS and busy messages.
                            TransmitData(Encoding.Default.GetBytes(statement), InstrumentTime.MinValue);
                            PublishEvent(DeviceEvents.PAN_ReceievedReply, new List<string>() { statement.Substring(0, Math.Min(statement.Length, 8)) + "...", m_iManualCommand.ToString() });
                            m_LastUpdateTime = mCommandReplyEA.ReceiveTime;
                            // With three expected replies, the third reply brings the count to 0;
                            // it is reset to 1 and the handler unsubscribes until the next
                            // forwarded command subscribes it again.
                            m_nExepectedReplies--;
                            if (m_iManualCommand != null)
                            {
                                if (m_nExepectedReplies < 1)
                                {
                                    m_nExepectedReplies = 1;
                                    m_iManualCommand.UnSubscribeTo_ManualCommandReply(ReceiveManualCommandReplyHandler); //We dont expect anymore responses
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (this.m_LastUpdateTime != mCommandReplyEA.ReceiveTime)
                    {
                        m_LastUpdateTime = mCommandReplyEA.ReceiveTime;
                        PublishEvent(DeviceEvents.PAN_ReceievedReply, new List<string>() { mCommandReplyEA.Reply.Substring(0, Math.Min(mCommandReplyEA.Reply.Length, 8)) + "...", m_iManualCommand.ToString() });
                        TransmitData(Encoding.Default.GetBytes(mCommandReplyEA.Reply), InstrumentTime.MinValue);
                    }
                }
            }
        }

        private void DoesInboundCommsHaveMultipleReplies(String sInboundComms)
        {
            // Every non-raw command starts with one expected reply, so a count left over from the
            // previous command never carries forward.
            m_nExepectedReplies = 1;

            // Only commands that contain "SI:" or "MI:" are parsed; "MI:3,INT4,X" expects 4
            // replies.
            if ((sInboundComms.Contains("SI:")) || (sInboundComms.Contains("MI:")))
            {
                // We should always have the exepected replices field present in a Si or a MI
                if (m_ReplyCount.IsMatch(sInboundComms))
                {
                    // A digit string too large for int fails TryParse and falls back to 1; "INT0"
                    // sets 0, so the first reply takes the count below 1 and unsubscribes the
                    // handler.
                    if (!int.TryParse(m_ReplyCount.Match(sInboundComms).Groups["ExpectedReplies"].Value, out m_nExepectedReplies))
                    {
                        m_nExepectedReplies = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Getter and setter for the PAN scheduling flag. The setter always turns scheduling off.
        /// </summary>
        public bool ScheduleCommands
        {
            get
            {
                return m_bScheduleCommands;
            }
            set
            {
                m_bScheduleCommands = false;
            }
        }

        public DeviceUID GetAssignedTransceiver
        {
            get
            {
                // Apply, Load and each forwarded non-raw command update this UID in
                // CurrentSettings.
                return CurrentSettings.AssignedTelemetryTransciver;
            }
        }

        public PANProperties CurrentSettings
        {
            get
            {
                // The as-cast returns null if the base properties object is not a PANProperties.
                return m_CurrentDeviceProperties as PANProperties;
            }
            set
            {
                m_CurrentDeviceProperties = value;
            }
        }

        public PANProperties DesiredSettings
        {
            get
            {
                return m_DesiredDeviceProperties as PANProperties;
            }
            set
            {
                m_DesiredDeviceProperties = value;
            }
        }

        #endregion
    }
}
