/*
 * Changes the serial baud rate on the transceiver link and keeps the host side in step.
 * CreateCommand builds either a bare break request or a :P0;BR request naming the rate. When
 * DecodeReply accepts a reply echoing a rate, it records that rate in the transceiver settings and
 * switches the attached communication device to it. An auto-reset event lets another thread wait
 * for that reply: ResetWait clears it, DecodeReply sets it and Wait blocks until then or a
 * timeout.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;


namespace TypeIVCommandSet
{
    public class PORT_Command : _TypeIV_Command
    {
        #region Constructors
        public PORT_Command(ITransceiver iTransceiver, bool bCheckAddress = true)
            : base(iTransceiver, null, true, CommandMode.Undefined, 0)
        {
            // This is considered a 'remote' command, i.e. handled by the remote transceiver or beacon
            m_bCheckAddress = bCheckAddress;
            Initialise();
        }
        public PORT_Command(ITransceiver iTransceiver, ICommunicationDevice iCOmmsDevice)
            : base(iTransceiver, null, true, CommandMode.Undefined, 0)
        {
            m_iCommsDevice = iCOmmsDevice;
            Initialise();
        }

        /// <summary>
        /// Only this constructor sets the rate, break flag, retry count and timeout override; the
        /// others keep the 9600 default and no break.
        /// </summary>
        public PORT_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal, int nDataRate, bool bSendBreak, ICommunicationDevice iCommsDevice , bool bCheckAddress = true , int nRetries = 3, int nOverridenTimeout = -1)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {
            // This is a local command, i.e. handled by the local transceiver
            m_nRetries = nRetries;
            m_bCheckAddress = bCheckAddress;
            m_nDataRate = nDataRate;
            m_bBreakRequired = bSendBreak;
            m_iCommsDevice = iCommsDevice;
            m_nOveriddnTimeout = nOverridenTimeout;
            Initialise();
        }

        #endregion

        #region Overidden Methods

        protected override string GetCommandMnemonic()
        {
            return "<PORT";
        }

        public override string CreateCommand()
        {
            string sCmd = GetCommandMnemonic();

            // Do not force a null reply if the responder is local as it will be destined to give us something and we want to capture that
            FormatLocalAndCheckForWakeup(ref sCmd);

            if (IsLocalCommand)
            {
                if (m_bBreakRequired)
                {
                    // A PORT comand issued without the :P0 syntax will send a break character and switch the connection at that end to 9600
                    sCmd = String.Empty;
                }
                else
                {
                    // With m_nDataRate 115200 this appends :P0;BR115200; a command that is not
                    // local carries no rate at all.
                    sCmd += String.Format(":P0;BR{0}", m_nDataRate);
                }
            }

            return sCmd;
        }

        public void SetCommsDevice(ICommunicationDevice iCommsDevice)
        {
            m_iCommsDevice = iCommsDevice;
            // Clearing the event here means a later Wait only sees a reply decoded after the
            // device was swapped.
            Initialise();
        }

        public override bool DecodeReply(String sReply, InstrumentTime TimeStamp)
        {
            bool bPORTDetected = false;

            // Make base class perform reply validation first
            if ((base.DecodeReply(sReply, TimeStamp)) && (ParseBaudRate.IsMatch(sReply)))
            {
                int nAddressInReply = 0;

                if (Transceiver != null)
                {
                    // A transceiver address of 0 accepts the reply whatever address it carries;
                    // otherwise the address read by GetAddress must equal the transceiver's.
                    if (GetAddress(sReply, ref nAddressInReply) || (Transceiver.Address == 0))
                    {
                        if ((nAddressInReply == Transceiver.Address) || (Transceiver.Address == 0))
                        {
                            // The rate comes from the reply rather than m_nDataRate, so the
                            // settings follow what the far end echoed.
                            int nNewBaudRate = Convert.ToInt32(ParseBaudRate.Match(sReply).Groups["BaudRate"].Value);

                            Transceiver.GetCurrentSettings().CurrentTransceiverBaudRate = nNewBaudRate;
                            if (m_iCommsDevice != null)
                            {
                                m_iCommsDevice.BaudRate = nNewBaudRate;
                                // The decoding thread is held for one second after the host port
                                // switches rate.
                                Thread.Sleep(1000);
                            }
                            bPORTDetected = true;
                        }
                    }
                }
                // The event is set for any reply that passes validation and carries a rate, even
                // when the address check rejects it, so Wait returning true does not by itself
                // mean the rate was applied.
                m_ARE.Set();
            }

            return bPORTDetected;
        }

        #endregion // Overridden Methods

        #region Public Method
        private void Initialise()
        {
            ResetWait();
        }

        public void ResetWait()
        {
            if (m_ARE != null)
            {
                m_ARE.Reset();
            }
        }

        /// <summary>
        /// Returns false if no reply is decoded within the timeout; because the event resets
        /// automatically, one Set releases only one waiter.
        /// </summary>
        public bool Wait(int millisecondsTimeout)
        {
            return m_ARE.WaitOne(millisecondsTimeout);
        }
        
        #endregion // Public Methods

        #region Regular Expressions

        /// <summary>
        /// Matches the rate in a reply such as P0;BR19200, capturing 19200; unlike the MR pattern
        /// this one is case sensitive.
        /// </summary>
        static Regex ParseBaudRate = new Regex(@"P0;BR(?<BaudRate>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        #endregion
        #region Private data
        private AutoResetEvent m_ARE = new AutoResetEvent(false);
        private int m_nDataRate = 9600;
        private bool m_bBreakRequired;
        private ICommunicationDevice m_iCommsDevice;

        #endregion
    }
}
