/*
 * Identifies whether the transceiver on a communications port answers as a Type IV or an HPT
 * device by sending an FS command on a background thread. TestPort marks the object busy and
 * starts threadTestPort. That thread sends FS, resets the line and unlocks the device if there is
 * no reply, tries FS once more, then clears the busy flag and calls the caller's callback. Text
 * replies arrive through DecodeReceiveStream, are split on CR LF and stored by
 * ProcessStringMessage, which signals m_ValidReplyEvent. TransmitReceive clears that event and the
 * buffer, sends, and then waits on the event for the reply.
 */
namespace Ixmebex.Devices.DeviceBase
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Communication;
    using Ixmebex.DeviceInterfaces;
    using Ixmebex.Helpers;
    using Ixmebex.Time;
    using Ixmebex.UID;
    using Ixmebex.Acoustics.Interfaces;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Observations;

    /// <summary>
    /// This class is used to determine if the attached transceiver if a type IV or a HPT device
    /// </summary>
    [Serializable]
    public partial class IdentifyDevice : Device_Communicable, IIdentifyDevice, ITransceiver, IDevice2
    {
        #region User Commands

        #region Constructor

        public IdentifyDevice(Device device, DeviceUID DeviceInstanceUID, ICommunicationDevice CommunicationsInterface, SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceInstanceUID, CommunicationsInterface, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Commands built in SendFS and ResetDeviceAndCommsLine are given this object through
            // its ITransceiver view, so their transmits come back to TransmitReceive below.
            m_iTransceiver = this;

            // Both setting sets start as default HPT transceiver properties; SendFS reads
            // CurrentSettings.Functionality after the FS command to decide the type.
            CurrentSettings = PropertyFactory.CreateDefaultProperties<HPTTransceiverProperties>(DeviceInstanceUID);
            DesiredSettings = PropertyFactory.CreateDefaultProperties<HPTTransceiverProperties>(DeviceInstanceUID);
        }

        #endregion Constructor

        #region Public Methods

        internal HPTTransceiverProperties CurrentSettings
        {
            // The as cast yields null if the base-class store holds some other property type.
            get { return m_CurrentDeviceProperties as HPTTransceiverProperties; }
            set { m_CurrentDeviceProperties = value; }
        }


        internal HPTTransceiverProperties DesiredSettings
        {
            get { return m_DesiredDeviceProperties as HPTTransceiverProperties; }
            set { m_DesiredDeviceProperties = value; }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Sends one FS command and, when it executes, classifies the device: a functionality list
        /// containing either UHP-only entry means HPT, anything else means Type IV. Returns false
        /// and leaves m_TypeIdentified as it was (Unknown after TestPort) when the command fails.
        /// </summary>
        private bool SendFS()
        {
            bool bRXOk = false;
            TypeIVCommandSet.FS_Command cmdFS = new TypeIVCommandSet.FS_Command(m_iTransceiver, true, "");
            if (ExecuteCommand(cmdFS))
            {
                if (CurrentSettings.Functionality.Contains(Functionality.Ranger2UHPOnlyDeviceWithUSBL) ||
                    CurrentSettings.Functionality.Contains(Functionality.UHPOnlyTransceiver))
                {
                    m_TypeIdentified = IdentifiedDeviceType.Transceiver;
                }
                else
                {
                    m_TypeIdentified = IdentifiedDeviceType.Modem;
                }
                bRXOk = true;
            }
            return bRXOk;
        }

        // Threaded entry point that tests to see if attached device if type IV or HPT
        private void threadTestPort(object myParams)
        {
            // The thread parameter is the callback handed to TestPort, which StartThread passes
            // through as a plain object.
            Action<object, IList<EventArgs>> act = (Action<object, IList<EventArgs>>)myParams;
            bool bReplyOK = SendFS();
            if (!bReplyOK)
            {
                // Reached only when FS got no valid reply: reconnects the port at 9600 baud and
                // sends UNLK, and FS is repeated only if that succeeds.
                bool bResetOk = ResetDeviceAndCommsLine();
                if (bResetOk)
                {
                    bReplyOK = SendFS();
                }
            }
            // Completed with (a) no reply (b) Type IV
            m_bBusy = false;
            // Busy is cleared before the callback, so the caller can read IsBusy and
            // TypeIdentified from inside it; the event list passed is always null.
            act(this, null);
        }

        /// <summary>
        /// Starts at most one worker thread. If the previous one is still alive, nothing is
        /// started, the busy flag set by TestPort is cleared and false is returned.
        /// </summary>
        private bool StartThread(Action<object> oFunc, object oParams)
        {
            bool bSamplingStarted = false;
            if (m_MsgThread == null || !m_MsgThread.IsAlive)
            {
                m_MsgThread = new Thread(new ParameterizedThreadStart(oFunc));
                m_MsgThread.Start(oParams);
                bSamplingStarted = true;
            }
            else m_bBusy = false;
            return (bSamplingStarted);
        }

        /// <summary>
        /// Returns false when TransmitAllowed refuses; Reply is always null on return.
        /// </summary>
        protected virtual bool InitTransmit(out DataBuffer Reply)
        {
            Reply = null;
            bool bInitialised = true;

            if (!TransmitAllowed())
            {
                return false;
            }
            return bInitialised;
        }

        /// <summary>
        /// Runs before transmitting so that a reply or signal left from an earlier exchange is not
        /// taken as the answer to the new command.
        /// </summary>
        protected void ClearCurrentComms()
        {
            m_DataBuffer = null;
            m_ValidReplyEvent.Reset();
            ClearRXDataPacket();
        }

        /// <summary>
        /// Splits the raw bytes into packets at CR LF and hands each to ProcessStringMessage.
        /// bDecodedOk reflects only the last packet, and an empty packet list leaves it false.
        /// </summary>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation = PortAllocation.Primary)
        {
            bDecodedOk = false;
            SortedList<InstrumentTime, string> receivedMessages = new SortedList<InstrumentTime, string>();
            DataFormatters formatter = new DataFormatters();

            var LineSeparators = new byte[] { 0x0d, 0x0a };

            List<DataPacket> packetsReceived = GetDataPacketFromBytes(receivedData.DataPkt.RawData, LineSeparators);
           foreach (var stringData in packetsReceived)
            {           
                bDecodedOk = ProcessStringMessage(stringData, receivedMessages);
             }

            UpdateRepliesTimestamp(receivedMessages);

            return receivedMessages;
        }

        /// <summary>
        /// Sets m_LastPingTime to the PC clock's current time whenever any reply in the list passes
        /// the Type IV reply check; the reply timestamps themselves are not used.
        /// </summary>
        protected virtual void UpdateRepliesTimestamp(SortedList<InstrumentTime,string> lsReplies)
        {
            if (lsReplies.Count > 0)
            {
                foreach (KeyValuePair<InstrumentTime, string> message in lsReplies)
                {
                    if (TypeIVCommandSet._TypeIV_Command.IsValidType4Reply(message.Value))
                    {                   // treat everything as a Target reply
                        m_LastPingTime = PCInstrumentTime.Now; // always record aplable response
                    }
                }
            }
        }

        /// <summary>
        /// Decodes the packet with the system default encoding. Every non-empty text goes to
        /// GenericParser, but only packets of more than two raw bytes are added to the reply list
        /// and wake a waiting TransmitReceive.
        /// </summary>
        protected virtual bool ProcessStringMessage(DataPacket dataPacket, SortedList<InstrumentTime, string>lsReplies)
        {
            bool bProcessCompletedOk = false;
            var fromBytes = System.Text.Encoding.Default;
            var replyData = fromBytes.GetString(dataPacket.GetBytes());
            if (!string.IsNullOrEmpty(replyData))
            {
                GenericParser(dataPacket.Timestamp, replyData);
                m_DataBuffer = new DataBuffer(replyData, dataPacket.Timestamp);
                if (dataPacket.RawData.Count > 2)
                {
                    m_DataBuffer = new DataBuffer(replyData, dataPacket.Timestamp);
                    // SortedList.Add throws if another packet in the same batch has an equal
                    // timestamp.
                    lsReplies.Add(dataPacket.Timestamp, replyData);
                    bProcessCompletedOk = true;
                    // A '>' prompt seen while transmitting is not allowed marks the current
                    // settings as initialised.
                    if ((!TransmitAllowed()) && (replyData.Contains(">")))
                    {
                        CurrentSettings.Initialised = true;
                    }
                    // Signalled after m_DataBuffer is set, so the waiter in TransmitReceive reads
                    // this reply.
                    m_ValidReplyEvent.Set();
                }
            }



            return bProcessCompletedOk;
        }

        /// <summary>
        /// Does nothing until ResetDeviceAndCommsLine has created m_PortCommand. After that,
        /// replies containing PORT are decoded by it, and the device properties are rebroadcast for
        /// every reply.
        /// </summary>
        internal void GenericParser(InstrumentTime receiveTime, string sReply)
        {
            if (m_PortCommand != null)
            {
                if (sReply.Contains("PORT"))
                {
                    m_PortCommand.DecodeReply(sReply, receiveTime);
                }
                ReBroadcastDeviceProperties();
            }
        }

        private TypeIVCommandSet.PORT_Command m_PortCommand;

        /// <summary>
        /// Publishes a connecting state. If a communications device exists, it binds the PORT
        /// command to it, reconnects and sets 9600 baud before sending UNLK. The result is whether
        /// that command list executed.
        /// </summary>
        private bool ResetDeviceAndCommsLine()
        {
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Resetting communications", false, true);

            if (m_ICommunicationDevice != null)
            {
                if (m_PortCommand == null)
                {
                    m_PortCommand = new TypeIVCommandSet.PORT_Command(m_iTransceiver, true);
                }
                m_PortCommand.SetCommsDevice(m_ICommunicationDevice);
                m_ICommunicationDevice.Reconnect();
                m_ICommunicationDevice.BaudRate = USBL_INTERFACE_BAUD_RATE_IN_BAUD;
            }

            List<Command> commands = new List<Command>
            {
                new TypeIVCommandSet.UNLK_Command(this, null, true)
            };

            return ExecuteCommands(commands, false);
        }

        #endregion Private Methods

        #endregion User Commands

        #region IIdentifyDevice Implementation

        bool IIdentifyDevice.IsBusy
        {
            get { return m_bBusy; }
        }

        IdentifiedDeviceType IIdentifyDevice.TypeIdentified
        {
            get { return m_TypeIdentified; }
        }

        /// <summary>
        /// Clears any earlier result first, so TypeIdentified reads Unknown until the worker
        /// classifies the device. Returns false without starting when there is no communications
        /// device or a test thread is still running.
        /// </summary>
        bool IIdentifyDevice.TestPort(Action<object, IList<EventArgs>> act)
        {
            m_TypeIdentified = IdentifiedDeviceType.UnknownDevice;
            bool bCouldSend = (m_ICommunicationDevice != null);
            if (bCouldSend)
            {
                m_bBusy = true;
                bCouldSend = StartThread(threadTestPort, act);
            }
            return bCouldSend;
        }

        #endregion IIdentifyDevice Implementation

        #region ITransceiver Implementation

        int ITransceiver.Address
        {
            get
            {
                return CurrentSettings.Address;
            }
            set
            {
                CurrentSettings.Address = value;
            }
        }

        string ITransceiver.SerialNumber
        {
            get
            {
                return CurrentSettings.DeviceSerialNumber;
            }
            set
            {
                CurrentSettings.DeviceSerialNumber = value;
            }
        }

        public bool DisableNavigationCommands
        {
            get; set;
        }

        public bool EnableSMSMessagePassThrough
        {
            get; set;
        }

        void ITransceiver.PublishAlarm(DeviceAlarms alarmUID, DeviceAlarmState eDeviceAlarmState)
        {
            //// Nothing
        }

        void ITransceiver.PublishAlarm(DeviceAlarms eAlarmUID, DeviceAlarmState eState, List<string> sParams)
        {
            //// Nothing
        }

        bool ITransceiver.IsInitialised
        {
            get
            {
                return m_bIsInitialised;
            }
            set
            {
                m_bIsInitialised = value;
            }
        }

        /// <summary>
        /// When InitTransmit refuses, returns true with a null Reply and sends nothing. Otherwise
        /// it sends the command and waits on m_ValidReplyEvent for nTimeout ms plus the time still
        /// remaining until TXTime. For example, nTimeout 500 with TXTime 200 ms ahead waits up to
        /// 700 ms.
        /// </summary>
        bool ITransceiver.TransmitReceive(string sCommand, int nTimeout, int nRetries, out DataBuffer Reply, int nHoldoff, bool bCheckAddress, InstrumentTime TXTime, bool bIsGCommand)
        {
            if (!InitTransmit(out Reply))
            {
                return true;
            }
            bool bDataReceived = false; // True if no validation required, or Validity of the returned data otherwise
            Reply = null;
            
            try
            {
                ClearCurrentComms();
                TransmitData(System.Text.Encoding.Default.GetBytes(sCommand), TXTime);

                bool bReceivedReply = false;
                // The loop body runs once, since both the signalled path and the timed-out path
                // end it.
                while (!bReceivedReply)
                {
                    TimeSpan remainingWaitingToTransmitTime = new TimeSpan(0);
                    if (nTimeout != 0 && TXTime != InstrumentTime.MinValue && nTimeout != 0)
                    {
                        remainingWaitingToTransmitTime = ((ITimeConverter)TimeProvider).ConvertToPCInstrumentTime(TXTime) - PCInstrumentTime.Now;
                        // A TXTime already in the past adds nothing rather than shortening the
                        // wait.
                        if (remainingWaitingToTransmitTime.TotalMilliseconds < 0)
                        {
                            remainingWaitingToTransmitTime = TimeSpan.Zero;
                        }
                    }

                    if (m_ValidReplyEvent.WaitOne(nTimeout + (int)remainingWaitingToTransmitTime.TotalMilliseconds, false))
                    {
                        // A signal with no buffer comes from ClearCurrentTransaction and ends the
                        // wait with a null Reply.
                        if (m_DataBuffer == null)
                        {
                            break;
                        }
                        Reply = m_DataBuffer;
                        bDataReceived = true;
                        bReceivedReply = true;
                        break;
                    }

                    // On timeout, a positive nTimeout publishes a waiting-for-reply event naming
                    // the current command, if there is one.
                    if (nTimeout > 0)
                    {
                        if (m_CurrentCommand != null)
                            PublishEvent(DeviceEvents.WaitingForDeviceReply, m_CurrentCommand.ToString());
                    }
                    Reply = null;
                    bReceivedReply = true;
                }
            }
            catch (Exception e)
            {
                // Exceptions from sending or waiting are logged, and the method still goes on to
                // TransmitComplete.
                WindowsEvent.Log(e.ToString());
            }

            bDataReceived = TransmitComplete(nTimeout, bDataReceived);
            return bDataReceived;
        }

        /// <summary>
        /// A zero timeout always reports success; any other timeout passes the given result through
        /// unchanged.
        /// </summary>
        protected virtual bool TransmitComplete(int nTimeout, bool bResult)
        {
            bool bDataReceived = bResult;
            if (nTimeout == 0)
            {
                bDataReceived = true;
            }
            return bDataReceived;
        }

        TransceiverProperties ITransceiver.GetCurrentSettings()
        {
            return this.CurrentSettings;
        }

        TransceiverProperties ITransceiver.GetDesiredSettings()
        {
            return this.DesiredSettings;
        }

        /// <summary>
        /// Wakes a waiting TransmitReceive early; because ClearCurrentComms emptied the buffer
        /// before sending, that call then returns a null Reply.
        /// </summary>
        void ITransceiver.ClearCurrentTransaction()
        {
            m_ValidReplyEvent.Set();
        }

        public Action<PitchRollHeading> SetGyroUsblOffsetCallback
        {
            get; set;
        }

        public void UpdatePositionOfXsens(GPSLatLongObs position)
        {
        }

        #endregion ITransceiver Implementation

        /// <summary>
        /// Set by TestPort and cleared either by the worker thread when it finishes or by
        /// StartThread when no thread starts.
        /// </summary>
        private bool m_bBusy;
        private IdentifiedDeviceType m_TypeIdentified;
        private Thread m_MsgThread;
        private ITransceiver m_iTransceiver;
        /// <summary>
        /// Manual-reset, so it stays signalled until ClearCurrentComms resets it before the next
        /// send.
        /// </summary>
        protected ManualResetEvent m_ValidReplyEvent = new ManualResetEvent(false);
        protected DataBuffer m_DataBuffer;
        protected bool m_bIsInitialised;

        const int USBL_INTERFACE_BAUD_RATE_IN_BAUD = 9600;

    }
}
