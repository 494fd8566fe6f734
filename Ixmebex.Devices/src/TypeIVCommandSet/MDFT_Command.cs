/*
 * Moves modem data through a transceiver. A local command writes bytes as hex into the
 * transceiver's buffer, optionally after a buffer reset; a remote command sends a text message to
 * a beacon, addressed with its wakeup tone. Execute sends until the byte-level DecodeReply accepts
 * a reply or the command is cancelled, and it keeps listening when the reply arrives late. That
 * decoder sets the busy, failed and no-reply flags and reads the queue index of a local write. For
 * a remote reply that carries data, it blocks until DataReceived, fed by the modem delegate, has
 * stored the bytes.
 */
using Ixmebex.Acoustics;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Ixmebex.DeviceManager.ManualCommand;

namespace TypeIVCommandSet
{
    public class MDFT_Command : _TypeIV_Command, ITestCommand
    {
        /// <summary>
        /// Each byte becomes two uppercase hex digits, high nibble first: 200 gives 200/16 = 12 and
        /// 200%16 = 8, so "C8". An empty array gives an empty string, and a null array throws.
        /// </summary>
        public static string ConvertBytesToHex(byte[] bData)
        {
            // If there is no data then an empty string is returned. It is up to the recipient to determine how to 
            // use this string. 
            string sToSend = "";
            foreach (byte nData in bData)
            {
                byte nFirst = (byte)(nData / 16);
                byte nLast = (byte)(nData % 16);
                sToSend += String.Format("{0}{1}", "0123456789ABCDEF"[nFirst], "0123456789ABCDEF"[nLast]);
            }
            return sToSend;
        }

        string m_sMessageToSend = "";

        /// <summary>
        /// Only DecodeReply or SetData set these flags. Nothing shown clears m_bFailed or
        /// m_bNoReply, while m_bBusy is rewritten by every local reply that gets past the FAIL
        /// check.
        /// </summary>
        bool m_bBusy;
        bool m_bFailed;
        bool m_bNoReply;

        byte[] m_bDataToSend;

        MDFT_Command.MDFT_Reset m_RS;

        volatile byte[] m_bDataReceived;
        SuperDelegate m_ModemEvent;
        bool m_bMoreDataAvailable;
        /// <summary>
        /// The reply timeout in milliseconds; Execute waits m_nTimeout + 2000, which is 12000 ms by
        /// default.
        /// </summary>
        int m_nTimeout = 10000;

        /// <summary>
        /// The ordinal is sent as the RS value: ResetNone (0) is left out, ResetLocalBuffer is 1,
        /// ResetRemoteBuffer is 2 and ResetBothBuffers is 3. Reordering the members changes the
        /// command sent.
        /// </summary>
        public enum MDFT_Reset { ResetNone, ResetLocalBuffer, ResetRemoteBuffer, ResetBothBuffers };

        /// <summary>
        /// Local form: no modem delegate is fetched, so m_ModemEvent stays null and DecodeReply
        /// fires no queued event.
        /// </summary>
        public MDFT_Command(ITransceiver iTransceiver, byte[] bData, MDFT_Reset rs = MDFT_Reset.ResetNone)
            : base(iTransceiver, null, true, CommandMode.Undefined, 0)
        {
            m_RS = rs;
            m_bDataToSend = bData;
        }

        /// <summary>
        /// Remote form: when the transceiver has a modem interface, DataReceived is subscribed to
        /// its information delegate. Outside test code, this is the only path that fills
        /// m_bDataReceived.
        /// </summary>
        public MDFT_Command(ITransceiver iTransceiver, IBeacon iBeacon, string sMessage, MDFT_Command.MDFT_Reset rs)
            : base(iTransceiver, iBeacon, false, CommandMode.Undefined, 0)
        {
            IModem iModem = iTransceiver.GetModemInterface();

            m_sMessageToSend = sMessage;
            m_RS = rs;

            if (iModem != null)
            {
                m_ModemEvent = iModem.GetModemInformationDelegate();
                m_ModemEvent.SubscribeTo(new BaseSuperDelegate(DataReceived), 0L);
            }
        }

        #region Standard Command Functions

        /// <summary>
        /// Static, so every MDFT_Command instance shares this one delegate.
        /// </summary>
        static public SuperDelegate ExternalMDFTCommandHandler = new SuperDelegate("MDFT Reply Delegate");


        public byte[] ReceivedData
        {
            get
            {
                return m_bDataReceived;
            }
        }
        public Boolean IsBusy
        {
            get
            {
                return m_bBusy;
            }
        }

        public Boolean HasFailed
        {
            get
            {
                return m_bFailed;
            }
        }
        public Boolean NoReply
        {
            get
            {
                return m_bNoReply;
            }
        }
        public int Timeout
        {
            get
            {
                return m_nTimeout;
            }
            set
            {
                m_nTimeout = value;
            }
        }

        protected override string GetCommandMnemonic()
        {
            return "<MDFT:";
        }

        /// <summary>
        /// Appends the beacon address: its Value for a Type4QuickSet channel, and the address
        /// object otherwise. It then appends the wakeup: ";W3" for tone 3, or ";W1;W2" when the
        /// tone is int.MinValue. Local commands get nothing here.
        /// </summary>
        protected override void FormatLocalAndCheckForWakeup(ref string sCommand, bool bForceNoWakeup = false)
        {
            if (!IsLocalCommand)                                      // Only if remote
            {
                if (Beacon.Address.ChannelInformation != null && Beacon.Address.ChannelInformation is Type4QuickSet)
                {
                    sCommand += String.Format("{0}", Beacon.GetCurrentSettings().Address.Value);
                }
                else
                    sCommand += String.Format("{0}", Beacon.GetCurrentSettings().Address);
                if (Beacon.GetCurrentSettings().WakeupTone == int.MinValue)
                {
                    sCommand += String.Format(";W1;W2");
                }
                else
                {
                    sCommand += String.Format(";W{0}", Beacon.GetCurrentSettings().WakeupTone);
                }
            }
        }

        /// <summary>
        /// Local: "&lt;MDFT:", then "RS&lt;n&gt;" if a reset is asked for, then a comma only when
        /// both parts are present, then "AH|" with the hex data. For example, ResetLocalBuffer with
        /// bytes 0x01 0xFF gives "&lt;MDFT:RS1,AH|01FF". Remote: the address and wakeup, then
        /// ",RS&lt;n&gt;" if asked for, then "|" and the message when it is not empty.
        /// </summary>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            FormatLocalAndCheckForWakeup(ref sCommand);


            if (IsLocalCommand)
            {
                bool bRSared = false;

                if ((int)m_RS > 0)
                {
                    sCommand += String.Format("RS{0}", (int)m_RS);
                    bRSared = true;
                }

                if (m_bDataToSend != null)
                {
                    if (bRSared)
                        sCommand += ",";

                    sCommand += String.Format("AH|{0}", ConvertBytesToHex(m_bDataToSend));
                }
            }
            else
            {
                if ((int)m_RS > 0)
                    sCommand += String.Format(",RS{0}", (int)m_RS);

                if (!string.IsNullOrEmpty(m_sMessageToSend))
                    sCommand += String.Format("|{0}", m_sMessageToSend);

            }

            return sCommand;
        }

        void Log(string sMsg)
        {
        }

        public override bool Execute()
        {
            bool bReplyDecoded = false;

            m_bMoreDataAvailable = false;

            if (Transceiver != null)
            {
                DataBuffer modemDataBuff = null;

                // There is no try limit. A failed TransmitReceive records TIMED_OUT and sends
                // again, so only a decoded reply or m_bCancelled ends this loop.
                while (bReplyDecoded == false && m_bCancelled == false)
                {
                    //Construct the command.
                    string sCommand = CreateCommand();

                    //Need the carriage return here!
                    sCommand += "\r\n";

                    if (!IsLocalCommand)
                        System.Threading.Thread.Sleep(150);
                    else
                        System.Threading.Thread.Sleep(50);

                    Log(String.Format("Transmit Command, timeout {0}", m_nTimeout + 2000));

                    if (Transceiver.TransmitReceive(sCommand, m_nTimeout + 2000, 50, out modemDataBuff, 0, false, InstrumentTime.MinValue, false))
                    {
                        while (bReplyDecoded == false)              // This overcomes a problem where the modem command delayed on its acoustic path until after the timeout
                        {
                            Log("Check Buffer");
                            if (modemDataBuff != null)
                            {
                                Log("We have text");
                                bReplyDecoded = DecodeReply(modemDataBuff.GetDataAsArray(), modemDataBuff.GetTimeStamp());
                            }

                            if (bReplyDecoded == false)
                            {
                                Log("Wait for more");
                                // Each further wait also gets m_nTimeout + 2000 ms. A failed wait
                                // sets m_bCancelled, which ends both loops, so Execute returns
                                // false with TIMED_OUT recorded.
                                if (Transceiver.Receive(m_nTimeout + 2000, 3, out modemDataBuff, false) == false)
                                {
                                    Log("Timed Out");
                                    m_bCancelled = true;        // kill the loop
                                    SetlastError("TIMED_OUT");
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        SetlastError("TIMED_OUT");
                    }
                }
            }

            // Pauses after the exchange whatever the outcome: 1000 ms for a remote command and 50
            // ms for a local one.
            if (!IsLocalCommand)
                System.Threading.Thread.Sleep(1000);
            else
                System.Threading.Thread.Sleep(50);

            return (bReplyDecoded);
        }

        #endregion;

        #region Reply For Modem Information

        /// <summary>
        /// Replies without "MDFT" return false, so Execute keeps waiting. "FAIL" takes precedence
        /// over everything else and counts as decoded.
        /// </summary>
        virtual protected bool DecodeReply(byte[] modemData, InstrumentTime TimeStamp)
        {
            ModemDataEventArgs oArg = null;
            bool bReplyDecoded = false;

            string sReply = Encoding.ASCII.GetString(modemData);

            if (!sReply.Contains("MDFT"))
                return bReplyDecoded;                                                 // Failed just quit

            if (sReply.Contains("FAIL"))
            {
                m_bFailed = true;
                bReplyDecoded = true;
            }
            else
            {
                if (IsLocalCommand)
                {
                    // A local reply counts as decoded only if it contains QUEUED followed by an
                    // integer index. GetParam is given ',' as the separator when the reply says
                    // BUSY, and ':' otherwise.
                    m_bBusy = sReply.Contains("BUSY");

                    if (sReply.Contains("QUEUED"))
                    {
                        int nLocalBuffIndex;

                        if (Int32.TryParse(m_bBusy ? GetParam(sReply, ',', "QUEUED;") : GetParam(sReply, ':', "QUEUED;"), out nLocalBuffIndex))
                        {
                            oArg = new ModemDataEventArgs(TimeStamp, nLocalBuffIndex, m_bBusy);
                            bReplyDecoded = true;
                        }
                    }
                }
                else
                {
                    // Every remote reply that passes the FAIL check counts as decoded, including
                    // NO_REPLY.
                    if (sReply.Contains("NO_REPLY"))
                    {
                        m_bNoReply = true;
                    }
                    else
                    {
                        // DC gives the data count, and RDA equal to "1" marks more data waiting.
                        string sBits = GetParam(sReply, ',', "DC");
                        string sMoreAvailable = GetParam(sReply, ',', "RDA");
                        m_bMoreDataAvailable = sMoreAvailable == "1";
                        
                        if (sBits.EndsWith("|"))
                            sBits = sBits.TrimEnd(new char[] { '|' });

                        int nBits;
                        if (Int32.TryParse(sBits, out nBits) && nBits > 0)
                        {
                            // With a positive count, this thread sleeps in 500 ms steps until
                            // DataReceived has stored bytes, for at most m_nTimeout ms.
                            int nWaited = 0;
                            while (m_bDataReceived == null && nWaited < m_nTimeout)
                            {
                                System.Threading.Thread.Sleep(500);
                                nWaited += 500;
                            }
                        }
                    }

                    bReplyDecoded = true;
                }
            }

            // Fired only for a local write that was queued, and only when a modem delegate is
            // present.
            if (m_ModemEvent != null && oArg != null)
            {
                m_ModemEvent.Fire(this, oArg);
            }

            return bReplyDecoded;
        }

        /// 
        /// Executed by the transceiver if the receieved data is not an error code, and the transceiver is in type 4 mode.
        /// 
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            // Replies containing MDFT or MOD go to ExternalMDFTCommandHandler with the transceiver
            // UID, which is null when there is no transceiver. The method always returns false, so
            // Execute relies on the byte overload for decoding.
            if (sReply.Contains(@"MDFT") || sReply.Contains(@"MOD")) // Send a message on so we can tell if this command has failed.
            {
                MDFTEventArgs e = new MDFTEventArgs(this.Transceiver?.GetTransceiverUID(), sReply);

                ExternalMDFTCommandHandler?.Fire(null, e);
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("Requesting modem data");
        }

        void DataReceived(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (ea is ModemDataEventArgs)
                {
                    ModemDataEventArgs mea = ea as ModemDataEventArgs;

                    if (mea.Data != null)
                    {
                        // When several events in the list carry data, the last one wins.
                        m_bDataReceived = mea.Data;
                    }
                }
            }
        }


        private void PublishModemInformation()
        {
        }


        #endregion;

        #region ITestCommand Implementation Test Only

        // Used only by test code
        void ITestCommand.SetData(object oData)
        {
            // Overwrites the received data and all four flags together from an ITestMDFT; any
            // other object is ignored.
            if (oData is ITestMDFT)
            {
                ITestMDFT oMDFT = oData as ITestMDFT;

                m_bDataReceived = oMDFT.ReceivedData;
                m_bBusy = oMDFT.IsBusy;
                m_bFailed = oMDFT.HasFailed;
                m_bNoReply = oMDFT.NoReply;
                m_bMoreDataAvailable = oMDFT.IsMoreDataAvailable;
            }
        }

        public bool IsMoreDataAvailable
        {
            get
            {
                return m_bMoreDataAvailable;
            }
        }

        #endregion; // ITestCommand Implementation Test Only
    }
}
