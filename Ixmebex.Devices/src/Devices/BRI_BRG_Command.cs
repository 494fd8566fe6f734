/*
 * Builds the two broadcast ranging commands and parses BRI traffic back into event and cycle
 * numbers. BRIBRG_Command sends a BRI and then its paired BRG as one unit. BRI_Command writes a
 * transmit mask, the fixed field A99, an event ID after Z and an executing thread number after #.
 * GenerateBroadcastInfoConfiguration reads the Z and # fields back out of a received line, so the
 * thread number written here comes back as the cycle ID.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace Devices
{
    /// <summary>
    /// Class to group BRI/BRG commands.
    /// </summary>
    internal class BRIBRG_Command : GDT_Command
    {
        /// <summary>
        /// Internal member variable tracking the BRI command.
        /// </summary>
        BRI_Command m_BRI_Command;

        /// <summary>
        /// Internal member variable tracking the BRG command.
        /// </summary>
        BR_Command m_BRG_Command;

        /// <summary>
        /// Constructor for BRI/BRG command.
        /// </summary>
        /// <param name="briCommand"></param>
        /// <param name="brgCommand"></param>
        public BRIBRG_Command(BRI_Command briCommand, BR_Command brgCommand)
            : base()
        {
            m_BRI_Command = briCommand;
            m_BRG_Command = brgCommand;
        }

        /// <summary>
        /// Execute th broadcast commands.
        /// </summary>
        /// <returns>True if successful, else false</returns>
        public override bool Execute()
        {
            bool bSuccess = false;

            // With no BRI command, Execute returns false without sending anything.
            if (m_BRI_Command != null)
            {
                // BRG is executed only if BRI's Execute returns true, because && stops at the
                // first false.
                bSuccess = m_BRI_Command.Execute() && m_BRG_Command.Execute();

            }

            return bSuccess;
        }
    }


    /// <summary>
    /// Class implementing the BRI TCM5 command.
    /// </summary>
    [Serializable]
    public class BRI_Command : GDT_Command
    {
        #region Internal member variables

        /// <summary>
        /// Internal member variable tracking the device ID.
        /// </summary>
        internal int m_nDeviceID;

        /// <summary>
        /// Internal member variable tracking the event ID.
        /// </summary>
        internal int m_nEventID;

        /// <summary>
        /// Internal member variable tracking the executing thread ID.
        /// </summary>
        internal int m_nExecutingThread;

        /// <summary>
        /// internal member variable tracking if transceiver is a transmitter.
        /// </summary>
        internal bool m_bIsTransmitter;

        #endregion Internal member variables

        /// <summary>
        /// Constructor for BRI command.
        /// </summary>
        /// <param name="GDTTransceiver">Transceiver object to execute</param>
        /// <param name="nDeviceID">UID of device</param>
        /// <param name="nEventID">Event ID</param>
        /// <param name="nExecutingThread">Executing Thread</param>
        /// <param name="bIsTransmitter">Whether the transceiver transmits</param>
        public BRI_Command(ITransceiver GDTTransceiver, int nDeviceID, int nEventID, int nExecutingThread, bool bIsTransmitter)
            : base(GDTTransceiver as Transceiver_GDT)
        {
            m_nDeviceID = nDeviceID;

            m_nEventID = nEventID;

            m_nExecutingThread = nExecutingThread;

            m_bIsTransmitter = bIsTransmitter;

            // BRI is sent without waiting for a reply and with a zero timeout; DecodeReply below
            // always returns false.
            m_bExpectsReply = false;

            m_nTimeout = 0; 
        }


        /// <summary>
        /// override of protected base class method
        /// </summary>
        protected override void PublishCommandInformation()
        {
        }


        /// <summary>
        /// Generates a broadcast info if a BRI command is received.
        /// </summary>
        /// <param name="sReply">Reply received</param>
        /// <returns>Broadcast Info for this event and cycle ID</returns>
        public static BroadcastInitialiseInfo GenerateBroadcastInfoConfiguration(DeviceUID tcvrUID, string sReply)
        {
            BroadcastInitialiseInfo info = null;
            
            // sReply must not be null, as Contains is called on it first. A line without "BRI", or
            // one that does not match the pattern, gives null.
            if(sReply.Contains("BRI") && BRIParser.IsMatch(sReply))
            {
                Match match = BRIParser.Match(sReply);

                // Every field of BRIParser is optional, so a line such as BRI;T4A3 matches but
                // yields null because Z and # are missing; BRI;T4A99Z17#3 gives event 17 and cycle
                // 3.
                if(match != null && match.Groups["EventID"].Success && match.Groups["CycleID"].Success)
                {
                    int _nEventID = Convert.ToInt32(match.Groups["EventID"].Value);
                    int _nCycleID = Convert.ToInt32(match.Groups["CycleID"].Value);
                   
                    info = new BroadcastInitialiseInfo(_nEventID, _nCycleID);
                }
            }
            
            return info;
        }

        /// <summary>
        /// Creates a BRI command for ROV NAV 5.
        /// </summary>
        /// <returns>BRI command string</returns>
        protected override string CreateCommand()
        {
            string sCommand = string.Empty;
            Transceiver_GDT GDTTrans = GetTransceiver();

            if (GDTTrans != null)
            {
                // When the IDs and the thread are -1, a short form is sent with mask 0 and the
                // unit's address: address 2 gives <BRI;T0A2> before byte stuffing.
                if (m_nDeviceID == -1 && m_nDeviceID == -1 && m_nExecutingThread == -1)
                {
                    sCommand =
                        m_DataFormatter.ByteStuff(string.Format("<BRI;T{0}A{1}>", (int)0, GDTTrans.GetCurrentSettings().Address), true);
                }
                else if (m_bIsTransmitter == true)
                {
                    // The mask has a single bit set for the transceiver's address: address 1 gives
                    // T1 and address 3 gives T4, which is 2 to the power 2. With event 17 and
                    // thread 3 the line reads <BRI;T4A99Z17#3>.
                    sCommand =
                        m_DataFormatter.ByteStuff(string.Format("<BRI;T{0}A{1}Z{2}#{3}>",
                                            (int)Math.Pow(2, GDTTrans.GetCurrentSettings().Address - 1),
                                            (int)99,
                                            m_nEventID,
                                            m_nExecutingThread), true);

                    // Only the transmitting form is recorded as the transceiver's current BRI
                    // command.
                    GDTTrans.m_CurrentBRICommand = this;
                }
                else
                {
                    // A non-transmitting transceiver sends mask 0 with the same event and thread
                    // fields.
                    sCommand =
                       m_DataFormatter.ByteStuff(string.Format("<BRI;T{0}A{1}Z{2}#{3}>",
                                            (int)0,
                                            (int)99,
                                            m_nEventID,
                                            m_nExecutingThread), true);
                }
            }

            return sCommand;
        }

        /// <summary>
        /// BRI command for ROV NAV 5 does not expect a response
        /// </summary>
        /// <param name="sReply">Response to BRI command</param>
        /// <returns>False for BRI command.</returns>
        protected override bool DecodeReply(string sReply)
        {
            return false;
        }


        /// <summary>
        /// Static regex expression for BRI
        /// </summary>
        public static Regex BRIParser = new Regex("BRI;(T(?<TransmitMask>\\d+))?(A(?<Address>\\d+))?(Z(?<EventID>\\d+))?(#(?<CycleID>\\d+))?", RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }
}
