/*
 * Requests a range and bearing reading from one beacon address and turns the reply into a range
 * observation. Execute waits for the link to settle. It then builds the command, sends it through
 * the transceiver and passes any reply to DecodeReply, repeating until a reply decodes, the
 * retries run out or the command is cancelled. DecodeReply fills a USBL range observation tagged
 * with the constructor's beacon UID and broadcasts it through the transceiver.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace TypeIVCommandSet
{
    public class MR_Command : _TypeIV_Command
    {
        /// <summary>
        /// No beacon is given to the base; the address, UID and timeout are kept for CreateCommand,
        /// DecodeReply and TransmitReceive respectively.
        /// </summary>
        public MR_Command(ITransceiver iTransceiver, DeviceUID beaconUID, int nBeaconAddress, int nTimeout)
            : base(iTransceiver, null, true, CommandMode.Undefined, 0)
        {
            m_nAddress = nBeaconAddress;
            m_beaconUID = beaconUID;
            m_nTimeout = nTimeout;
        }

        protected override string GetCommandMnemonic()
        {
            return "<MR:";
        }

        public override string CreateCommand()
        {
            string sCmd = GetCommandMnemonic();

            // Do not force a null reply if the responder is local as it will be destined to give us something and we want to capture that
            FormatLocalAndCheckForWakeup(ref sCmd);

            // Note that this is never put into acoustic wake up mode
            sCmd += String.Format("{0}", m_nAddress);

            return sCmd;
        }

        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bMRDetected = false;

            // Every group in the pattern is optional, so any reply containing a colon matches, and
            // absent fields leave their groups empty.
            if (s__ParseMRData.IsMatch(sReply))
            {
                Match matchMRData = s__ParseMRData.Match(sReply);
                IUSBLRangeObs iGyroRangeObs = new USBLRangeObs();

                // The range field is in microseconds and a tick is 100 ns, so multiplying by 10
                // gives ticks: R500000 becomes 5,000,000 ticks, or 500 ms.
                if (!String.IsNullOrEmpty(matchMRData.Groups["RangeMicroSecs"].Value))
                {
                    iGyroRangeObs.TravelTime = new TimeSpan(10 * Int64.Parse(matchMRData.Groups["RangeMicroSecs"].Value));
                }
                // A zero range is left invalid; any other has a fixed 320 ms taken off, so 500 ms
                // becomes 180 ms before it is marked valid.
                if (iGyroRangeObs.TravelTime.TotalMilliseconds != 0)
                {
                    iGyroRangeObs.TravelTime -= TimeSpan.FromMilliseconds(320);
                    iGyroRangeObs.TravelTimeValid = true;
                }

                // Jx and Jy are parsed with the invariant culture so a decimal point reads the
                // same on any locale; an absent value keeps the observation's default.
                if (!String.IsNullOrEmpty(matchMRData.Groups["Jx"].Value))
                {
                    iGyroRangeObs.Jx = Double.Parse(matchMRData.Groups["Jx"].Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (!String.IsNullOrEmpty(matchMRData.Groups["Jy"].Value))
                {
                    iGyroRangeObs.Jy = Double.Parse(matchMRData.Groups["Jy"].Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                iGyroRangeObs.JzValid = false;
                if (!String.IsNullOrEmpty(matchMRData.Groups["ResolverTechnique"].Value))
                {
                    iGyroRangeObs.GoodSamples = int.Parse(matchMRData.Groups["ResolverTechnique"].Value);
                }
                iGyroRangeObs.SourceUID = m_beaconUID;

                // Decoding also publishes the observation as a one-item list, and the method
                // reports success for any matching reply, even one with no range.
                Transceiver.BroadcastObservations(new DeviceObservationEventArgs(new List<IDataItem> { iGyroRangeObs }));
                bMRDetected = true;
            }

            return bMRDetected;
        }

        public override bool Execute()
        {
            int nTryCount = 0;
            bool bSuccess = false;

            // This command is local and should be very quick - might be directly after a PORT command
            if (IsLocalCommand == false)
            {
                Thread.Sleep(1200); // Wait 1.2 seconds for the remote beacon to auto baud rate
            }
            else
            {
                Thread.Sleep(50);
            }

            if (Transceiver != null)
            {
                DataBuffer iBuffer = null;

                Command.IncrementCommandTryCount();

                // The loop stops at the first decoded reply, when the try count reaches
                // m_nRetries, or on cancellation. The same retry count is also handed to
                // TransmitReceive.
                while ((bSuccess == false) && (nTryCount++ < m_nRetries) && (m_bCancelled == false))
                {
                    string sCmd = CreateCommand();
                    sCmd += "\r\n";

                    if (Transceiver.TransmitReceive(sCmd, m_nTimeout, m_nRetries, out iBuffer, 0, m_bCheckAddress , InstrumentTime.MinValue, false))
                    {
                        if (iBuffer != null)
                        {
                            bSuccess = DecodeReply(UTF8Encoding.Default.GetString(iBuffer.GetDataAsArray()), iBuffer.GetTimeStamp());
                            if (bSuccess == false)
                            {
                                // A reply that does not decode is followed by a one second pause
                                // before the next attempt.
                                Thread.Sleep(1000);
                            }
                        }
                    }
                    else
                    {
                        // A failed exchange on a local command marks the transceiver as not
                        // initialised and resets it before the next try.
                        if (IsLocalCommand)
                        {
                            Transceiver.IsInitialised = false;
                            Transceiver.Reset();
                        }
                    }
                }
            }
            return bSuccess;
        }

        #region Object Override Methods

        override public string ToString()
        {
            return string.Format("MR");
        }

        #endregion // Object Override Methods

        #region Regular Expressions

        /// <summary>
        /// Picks the optional source address, range, JX and JY values, resolver technique count and
        /// QJ sum from a reply such as :5;R500000;JX0.1;JY-0.2;RT8, ignoring case.
        /// </summary>
        public static Regex s__ParseMRData = new Regex(
            @":(?<SourceAddress>\d+)?(?:;R(?<RangeMicroSecs>\d+))?(?:;JX(?<Jx>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?(?:;JY(?<Jy>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?(?:;RT(?<ResolverTechnique>\d+))?(?:;QJ(?<QJSum>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))?",
            RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);


        #endregion // Regular Expressions

        #region Constants & Fields

        private int m_nAddress;
        private DeviceUID m_beaconUID;
        private int m_nTimeout;

        #endregion // Constants & Fields
    }
}
