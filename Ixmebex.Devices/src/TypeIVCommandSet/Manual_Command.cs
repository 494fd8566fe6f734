/*
 * Sends an operator-typed command to the transceiver exactly as typed and tries it once. Any reply
 * goes to the subscribers of a supplied SuperDelegate before the base decode judges it. The
 * validity time is converted to common time when the command is built. It is converted back to
 * instrument time, for the transceiver's timestamp originator, at each send.
 */
using System;
using System.Text;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.UID;

using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.Time;
using Ixmebex.Generic.DataTypes.Primitives;

namespace TypeIVCommandSet
{
    public class Manual_Command : _TypeIV_Command
    {
        private SuperDelegate m_ManualCommandDelegate;
        private string m_sManualCommand = string.Empty;
        private int m_nTimeOut = 30000;
        private ITimeConverter m_TimeConverter = null;

        public Manual_Command(ITransceiver iTransceiver, string sCommand, SuperDelegate ManualCmdDelegate, PCInstrumentTime oTXTime, int nTimeOut, ITimeConverter itc )
            : base(iTransceiver, null, true, CommandMode.Undefined, 0)
        {
            m_TimeConverter = itc;
            m_ManualCommandDelegate = ManualCmdDelegate;
            m_sManualCommand = sCommand;
            // The converter is used at once, so itc must not be null.
            m_messageValidityTime =  m_TimeConverter.ConvertToCommonTime(oTXTime);
            // With one try, the loop in Execute stops after the first send even if the reply does
            // not decode.
            m_nRetries = 1;
            m_nTimeOut = nTimeOut;        // Timeout in millseconds
        }


        protected override string GetCommandMnemonic()
        {
            return "";
        }

        /// <summary>
        /// The mnemonic is empty, so the command is the operator's text unchanged; Execute adds the
        /// CR LF.
        /// </summary>
        public override string CreateCommand()
        {
            return (GetCommandMnemonic() + m_sManualCommand);
        }

        #region IOperationInterface
        public override bool Execute()
        {
            int nTries = 0;
            bool bReplyDecoded = false;

            if (Transceiver != null)
            {
                DataBuffer modemDataBuff = null;

                // Counted once per Execute call, not once per pass of the loop.
                Command.IncrementCommandTryCount();

                while ((bReplyDecoded == false) &&
                        (nTries++ < m_nRetries) &&
                        (m_bCancelled == false))
                {
                    //Construct the command.
                    string sCommand = CreateCommand();

                    //Need the carriage return here!
                    sCommand += "\r\n";

                    // Pauses before every send: 150 ms for a remote command and 50 ms for a local
                    // one.
                    if (!IsLocalCommand)
                        System.Threading.Thread.Sleep(150);
                    else
                        System.Threading.Thread.Sleep(50);

                    long nTimestampOriginatorHash = Transceiver.TimestampOriginatorUID;
                    InstrumentTime it = m_TimeConverter.ConvertToInstrumentTime(m_messageValidityTime, nTimestampOriginatorHash);

                    if (Transceiver.TransmitReceive(sCommand, m_nTimeOut, 0, out modemDataBuff, 0, false, it, false))// When false, sends command immediately.
                    {
                        if (modemDataBuff != null)
                        {
                            // The reply bytes are decoded with Encoding.Default, which on .NET
                            // Framework is the machine's ANSI code page, so non-ASCII text depends
                            // on system settings.
                            bReplyDecoded = DecodeReply(Encoding.Default.GetString(modemDataBuff.GetDataAsArray()), modemDataBuff.GetTimeStamp());
                        }
                    }
                }
            }
            return bReplyDecoded;
        }

        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            if (m_ManualCommandDelegate != null && m_ManualCommandDelegate.SubscriberCount > 0)
            {
                // Subscribers get the raw reply stamped with the PC time at decoding; only the
                // base decode receives the reply's own TimeStamp.
                ManualCommandReplyEventArgs oArg = new ManualCommandReplyEventArgs(Transceiver.GetTransceiverUID(), sReply, PCInstrumentTime.Now, true);
                m_ManualCommandDelegate.Fire(this, oArg);
            }
            return (base.DecodeReply(sReply, TimeStamp));
        }

        public override string ToString()
        {
            return String.Format("Manual");
        }
        #endregion
    }
}
