/*
 * Builds the BRG command that pairs with a BRI and sends it straight through the transceiver,
 * tagged with a transmit time, without waiting for a reply. The event ID and thread number in the
 * command fill the same Z and # fields that BRI uses. GetEventID exposes the event ID, so
 * FindBRCommandByEventID can pick this command out by event.
 */
using System;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Acoustics;
using Ixmebex.Time;

namespace Devices
{
    /// <summary>
    /// Class implementing the BR TCM5 command.
    /// </summary>
    [Serializable]
    public class BR_Command : GDT_Command
    {
        private int m_nThreadID;

        private int m_nEventID;

        private bool m_bIsTransmitter;

        /// <summary>
        /// MinValue unless the full constructor supplies a transmit time.
        /// </summary>
        private PCInstrumentTime m_TXTime = PCInstrumentTime.MinValue;
        private ITimeConverter m_TimeConverter;

        /// <summary>
        /// Class implementing the BR TCM5 command.
        /// </summary>
        public BR_Command(ITransceiver GDTTransceiver, ITimeConverter itp)
            : base(GDTTransceiver as Transceiver_GDT)
        {
            m_TimeConverter = itp;
            // The short constructor leaves event and thread at -1, so its command reads
            // <BRG;A99Z-1#-1> before byte stuffing.
            m_nEventID = -1;
            m_nThreadID = -1;
            m_bIsTransmitter = false;
            m_nTimeout = 0;
        }

        /// <summary>
        /// Class implementing the BR TCM5 command.
        /// </summary>
        /// <param name="GDTTransceiver">Transceiver object to which command is to be sent.</param>
        /// <param name="nEventID">Event ID used to pair the broadcast.</param>
        /// <param name="nThreadID">Execution thread to be instructed.</param>
        /// <param name="bIsTransmitter">Whether the transceiver transmits.</param>
        /// <param name="TXTime">Transmit Time used as part of range calculation.</param>
        /// <param name="itp">Time converter.</param>
        public BR_Command(ITransceiver GDTTransceiver, int nEventID, int nThreadID, bool bIsTransmitter, PCInstrumentTime TXTime, ITimeConverter itp)
            : base(GDTTransceiver as Transceiver_GDT)
        {
            m_TimeConverter = itp;
            m_nEventID = nEventID;
            m_nThreadID = nThreadID;
            m_bIsTransmitter = bIsTransmitter;
            m_TXTime = TXTime;
            m_nTimeout = 0;
        }

        /// <summary>
        /// override of protected base class method
        /// </summary>
        protected override void PublishCommandInformation()
        {
        }

        /// <summary>
        /// Execute the command outside of the ATCNReceiver.
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // Starts true and is never cleared, so Execute reports success whether or not anything
            // was sent.
            bool bSuccess = true;

            DataBuffer Buffer = null;

            Transceiver_GDT GDTTrans = GetTransceiver();

            if (GDTTrans != null)
            {
                // Sends only when this transceiver transmits or has the line to itself; a
                // multi-dropped listener sends nothing.
                if (m_bIsTransmitter || !GDTTrans.IsMultiDropped)
                {

                    long timestampOriginatorUID = Transceiver.TimestampOriginatorUID;
                    // The stored PC time is converted to instrument time against the timestamp
                    // originator before transmission.
                    InstrumentTime _TXTime = m_TimeConverter.ConvertToInstrumentTime(m_TXTime, timestampOriginatorUID);

                    // Goes straight to TransmitReceive rather than the base command path; the
                    // output buffer is not read afterwards.
                    GDTTrans.TransmitReceive(CreateCommand(), 0,
                                                 0,
                                                 out Buffer, 0, false, _TXTime, false);


                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Gets the Event ID used to pair the broadcast.
        /// </summary>
        /// <returns>The Event ID</returns>
        public int GetEventID()
        {
            return m_nEventID;
        }

        /// <summary>
        /// Creates a BR command for ROV NAV 5.
        /// </summary>
        /// <returns>BR command string</returns>
        protected override string CreateCommand()
        {
            string sCommand = string.Empty;

            if (GetTransceiver() != null)
            {
                // For event 17 and thread 3 this is <BRG;A99Z17#3> before byte stuffing.
                sCommand =
                    m_DataFormatter.ByteStuff(string.Format("<BRG;A99Z{0}#{1}>", m_nEventID, m_nThreadID), true);
            }

            return sCommand;
        }        

        /// <summary>
        /// BR command for ROV NAV 5 does not expect a response
        /// </summary>
        /// <param name="sReply">Response to BR command</param>
        /// <returns>False for BR command.</returns>
        protected override bool DecodeReply(string sReply)
        {
            return false;
        }
    }
}
