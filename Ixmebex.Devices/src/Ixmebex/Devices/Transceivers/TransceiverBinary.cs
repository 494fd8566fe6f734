/*
 * Splits bytes from the transceiver link into text replies and binary blocks, and passes each
 * binary payload to subscribers of m_ModemDelegate. ParsePacketForCompleteMessage runs ahead of
 * decoding. It first lets CheckForBinary look for a ">MDFT" header that gives a DC byte count, and
 * while that count is outstanding it holds bytes back instead of splitting on separators.
 * DecodeReceiveStream sends finished MDFT packets to ProcessBinaryMessage and all other packets to
 * ProcessStringMessage. The fields m_bReadingBinary, m_nByteCount and m_MdftDataPacket carry state
 * from one parse call to the next. A routine supplied through SetInitialiseOperation replaces the
 * base start-up.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Time;

namespace Ixmebex.Devices.Transceivers
{
    /// <summary>
    /// A transceiver that also acts as an IModem, adding header-announced binary reception and
    /// messaging helpers to the Transceiver_HPT behaviour.
    /// </summary>
    public class TransceiverBinary : Transceiver_HPT, IModem, ISurfaceOperations
    {
        /// <summary>
        /// Created on first request and then reused; see GetSurfaceMessaging and
        /// GetSubseaMessaging.
        /// </summary>
        ISurfaceMessaging m_Surface = null;
        SubseaMessaging m_Subsea = null;


        protected bool m_bReadingBinary;
        protected int m_nByteCount;
        protected bool m_bBinaryPacketReady = false;
        /// <summary>
        /// This object needs to stay alive whilst we are us reading a block of binary data from th Dunker.
        /// Used most likely to send FT over Mdft commands
        /// </summary>
        protected MDFTDataPacket m_MdftDataPacket = null;
     
        /// <summary>
        /// Fired once for each completed binary block, with a ModemDataEventArgs that carries the
        /// payload and the LDA/RDA flags.
        /// </summary>
        internal SuperDelegate m_ModemDelegate = new SuperDelegate("m_ModemDelegate");
      
        public TransceiverBinary(Device device, DeviceUID DeviceUID, 
                                        ICommunicationDevice iCommsDevice,
                                        SuperDelegate PropertyUpdatedDelegate,
                                        SuperDelegate commandSequenceStateChangedDelegate,
                                        SuperDelegate operationalStatusChangedDelegate,
                                        ITimeProvider itp) :
                                        base(device, DeviceUID,
                                        iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            m_bDisableFFTpinging = true;
        }

        /// <summary>
        /// Type 4 modems support binary mode, so this is different to type4, type 3 which is why the code can't be back ported
        /// </summary>
        public override string TransceiverType { get => "Dunker6G"; set { } }

        /// <summary>
        /// Exclusively overriden here to allow unrolling of CR-LF separated 
        /// command responses; one expects from a mixture of command types.
        /// It is there also that the responses are checked for discard.
        /// </summary>
        protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            // Each packet overwrites this flag, so the caller sees only the last packet's result,
            // and false when the data held no packets.
            bDecodedOk = false;
            // Final list of message; one per event
            SortedList<InstrumentTime, string> lsReplies = new SortedList<InstrumentTime, string>();

            // Cuts the raw bytes at CR LF, giving one DataPacket per reply; an MDFT packet arrives
            // here with its binary payload already attached.
            List<DataPacket> allMessages = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 0x0D, 0x0A });
            for (int iTel = 0; iTel < allMessages.Count; iTel++)
            {
                DataPacket packet = allMessages[iTel];
                if (packet is MDFTDataPacket)
                {
                    bDecodedOk = ProcessBinaryMessage((MDFTDataPacket)packet, lsReplies);
                }
                else
                {
                    bDecodedOk = ProcessStringMessage(packet, lsReplies);
                }
            }
            UpdateRepliesTimestamp(lsReplies);
            return lsReplies;
        }

        /// <summary>
        /// With the 6G the Dunker can switch into binary mode. This is a wholly new way of communicating.
        /// The Any string message can start with MDFT followed by byte count. When we detect this, we start to build
        /// up a MDFT early which must be sent to a different part of the code to process binary.
        /// </summary>
        /// <param name="buffer"></param>
        protected virtual void CheckForBinary(DataPacket buffer, byte[] PacketSequences)
        {
            // A header is looked for only when no binary block is in progress and more than 23
            // bytes are buffered; a shorter buffer is checked again on a later call.
            if (!m_bReadingBinary && buffer.Count > 23)
            {
                string s = Encoding.Default.GetString(buffer.GetBytes(), 0, 23);
                // Detect the mdft string then we take that to be a binary sequence start
                if (s.StartsWith(">MDFT"))
                {
                    // The '|' byte ends the command header. If it has not arrived yet, nothing is
                    // popped and the next call tries again.
                    int nCmdEndIndex = Array.IndexOf(buffer.GetBytes(), (byte)'|');
                    if (nCmdEndIndex > -1)//Only true when we are building up type iv command set. It sets the detection sequence.
                    {
                        var subArray = PacketSequences;
                        int nIdx = -1;
                        // Finds the furthest separator byte before the '|'. If any separator sits
                        // inside the header, the data is left to be split as ordinary text.
                        for (int i = 0; i < subArray.Length; i++)
                        {
                            int ID = Array.IndexOf<byte>(buffer.GetBytes(), subArray[i], 0, nCmdEndIndex);
                            nIdx = Math.Max(nIdx, ID);
                        }

                        int n;
                        if (nIdx == -1)//Should not be there if we haven't already started reviving the binary. In some way the Applid should be carefully designed to exclude
                        {
                            // Takes the DC parameter from the header text before the '|'. If it
                            // does not parse as an integer, binary mode is not entered.
                            string sByteCount = TypeIVCommandSet._TypeIV_Command.GetParam(Encoding.Default.GetString(buffer.GetBytes(), 0, nCmdEndIndex), ',', "DC");
                            if (Int32.TryParse(sByteCount, out n))
                            {
                                //Start to reveive the binary data. 
                                m_nByteCount = n;
                                m_bReadingBinary = true;
                                // Pops the header together with its '|', so the buffer now starts
                                // at the payload. For example, after ">MDFT,...,DC100|" the next
                                // 100 bytes are the binary data.
                                m_MdftDataPacket = new MDFTDataPacket(buffer.PopData(0, nCmdEndIndex + 1), true);
                            }
                        }
                    }
                }
            }
        }

        protected override DataPacket ParsePacketForCompleteMessage(DataPacket buffer, byte[] PacketSequences)
        {
            DataPacket dataPacket = null;
            //Happens before the DecodeReceiveStream call so we can handle the reading of binary.
            CheckForBinary(buffer, PacketSequences);
            if (m_bReadingBinary)
            {
                // Until m_nByteCount bytes are buffered, the method returns null and keeps the
                // partial payload in the buffer.
                if (buffer.Count >= m_nByteCount)
                {
                    //Guard against buffer being larger than what we need for the binary packet
                    DataPacket blark = new DataPacket(buffer.PopData(0, m_nByteCount));
                    m_MdftDataPacket.SetBinaryData(blark.GetBytes());
                    dataPacket = m_MdftDataPacket;
                    // Clearing the count and the flag lets the next header be detected.
                    m_nByteCount = 0;
                    m_bReadingBinary = false;
                }
            }
            else
            {
                //For the purpose of splitting Many responses over the same line. Cannot do this for binary .
                var subArray = PacketSequences;
                // Each separator byte's first position is found, and the largest of these is kept.
                // For example, CR at 10 and LF at 11 give 11, so 12 bytes, including CR LF, are
                // popped as one message.
                int nIdx = -1;
                for (int i = 0; i < subArray.Length; i++)
                {
                    int ID = Array.IndexOf<byte>(buffer.GetBytes(), subArray[i]);
                    nIdx = Math.Max(nIdx, ID);
                }

                if (nIdx > -1 && nIdx + 1 <= buffer.Count)
                {
                    nIdx++;
                    dataPacket = new DataPacket(buffer.PopData(0, nIdx));
                }
            }
            // Null means no complete message is buffered yet.
            return dataPacket;
        }

        protected virtual bool ProcessBinaryMessage(MDFTDataPacket buffer, SortedList<InstrumentTime, string> lsReplies)
        {
            string s = Encoding.Default.GetString(buffer.GetBytes());
            // The listen and report flags are true only when the LDA or RDA header parameter is
            // exactly "1".
            bool bListenInited = TypeIVCommandSet._TypeIV_Command.GetParam(s, ',', "LDA") == "1";
            bool bReportInitiated = TypeIVCommandSet._TypeIV_Command.GetParam(s, ',', "RDA") == "1";

            ModemDataEventArgs e = new ModemDataEventArgs(buffer.Timestamp, bListenInited, bReportInitiated, buffer.BinaryData);
            m_ModemDelegate.Fire(this, e);

            // The header is also processed as an ordinary string reply, so it is added to
            // lsReplies as well.
            return ProcessStringMessage(buffer, lsReplies); 
        }

        protected override bool UnlockedInitialise()
        {
            bool bRes = false;
            // With a custom routine set, only the FS command is sent first, and the routine runs
            // only if that command succeeded. Without one, the base initialisation runs unchanged.
            if (m_funcOnInitialise != null)
            {
                //StoredStates is unconditional and required to get all out the rest.

                bRes = ExecuteCommands(new List<Command> { new TypeIVCommandSet.FS_Command(this, null, true), }
                , true);
                if (bRes)
                {
                    bRes = m_funcOnInitialise();
                }
                
                
            }
            else
            {
                bRes = base.UnlockedInitialise();
            }
      
            return bRes;
        }

        /// <summary>
        /// Set through ISurfaceOperations.SetInitialiseOperation and read on each
        /// UnlockedInitialise.
        /// </summary>
        Func<bool> m_funcOnInitialise = null;

        public void SubscribeTo_ModemData(BaseSuperDelegate ModemDataHandler)
        {
            // The handler is added without a priority.
            if (m_ModemDelegate != null)
            {
                //No priority => 0
                m_ModemDelegate.SubscribeTo(ModemDataHandler);
            }
        }

        public void UnSubscribeTo_ModemData(BaseSuperDelegate ModemDataHandler)
        {
            if (m_ModemDelegate != null)
            {
                m_ModemDelegate.UnSubscribeTo(ModemDataHandler);
            }
        }

        public SuperDelegate GetModemInformationDelegate()
        {
            return m_ModemDelegate;
        }

        /// <summary>
        /// The same SurfaceMessaging instance is returned on every call after the first.
        /// </summary>
        public ISurfaceMessaging GetSurfaceMessaging()
        {
            if (m_Surface == null)
            {
                m_Surface = new SurfaceMessaging(this);            
            }
            return m_Surface;
        }

        public ISubseaMessaging GetSubseaMessaging(IBeacon iBeacon, Action<byte[]> DataHandler)
        {
            // A new SubseaMessaging replaces the current one only when ShouldChange reports that
            // the given beacon or handler needs a change; otherwise the existing instance is
            // returned.
            if (m_Subsea == null || m_Subsea.ShouldChange(iBeacon, DataHandler))
            {
                m_Subsea = new SubseaMessaging(this, iBeacon, DataHandler, TimeProvider);
            }
            return m_Subsea;
        }

        /// <summary>
        /// Takes effect on the next UnlockedInitialise, not on one that is already running.
        /// </summary>
        void ISurfaceOperations.SetInitialiseOperation(Func<bool> funcOnInitialise)
        {
            m_funcOnInitialise = funcOnInitialise;
        }
    }
}
