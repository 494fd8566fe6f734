/*
 * Sends a numbered G telemetry command to a beacon and decides whether it got through. Execute
 * picks a route by transceiver type. For GDT transceivers it sends a byte-stuffed CC frame at slow
 * transmit telemetry speed and then hands over to the base Execute. For any other transceiver it
 * builds an EVT7 event setup and a command string by hand, sends both, reads the buffered event
 * back and counts any positive range in it as success. Both routes end with a 3 second sleep, so
 * each call blocks for several seconds.
 */
using System;
using System.Globalization;
using System.Text;
using Ixmebex.Helpers;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Observations;
using System.Threading;
using System.Text.RegularExpressions;

namespace Ixmebex.DeviceManager.Commands.xCompatt
{
    /// <summary>
    /// This class is designed to encapsulate the G telemetry command
    /// </summary>
    internal class G_Command : Compatt_Command
    {
        #region Private data
        /// <summary>
        /// G command number to send. It selects the downlink frequency in the manual route, and
        /// DecodeReply only accepts a reply whose echoed CommandNumber equals it.
        /// </summary>
        private int m_nGCommand = 0;

        /// <summary>
        /// The beacon address the command is for.
        /// </summary>
        /// <remarks>
        /// This value is required to be maintained independently if the command is used 
        /// against a PGT, where the command address is different from the device address.
        /// </remarks>
        private int m_BeaconAddress = 0;

        //a regular expression for parsing a G command reply
        private static Regex CGCommandParser = new Regex(
            "CC;" +
            @"A(?<Address>\d)" +
            @"G(?<CommandNumber>\d*)\r\n" +
            @"(?<Data>.*)}",
            RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// a regular expression for extracting ranges from a buffered event reply
        /// </summary>
        public static Regex RangeRegex = new Regex(
            @";R(?<Range>\d*)",
            RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);

        #endregion Private data

        #region Constructor
        /// <summary>
        /// G_Command Construction
        /// </summary>
        public G_Command()
        {
        }

        /// <summary>
        /// A standard overloaded constructor for the G_Command Class, typically used for IType4 transceivers.
        /// </summary>
        /// <param name="iTelemetryDevice">The transceiver to use to send this command</param>
        /// <param name="iBeacon">The beacon to send this command to</param>
        /// <param name="nGCommand">The G Command to send</param>
        public G_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, IBeacon iBeacon, int nGCommand)
            : base(iTelemetryDevice, (Beacon_Base)iBeacon)
        {
            // Used by CreateCommand, DecodeReply and the manual frequency calculation. The
            // parameterless constructor leaves it at 0, which is the G0 case.
            m_nGCommand = nGCommand;

            //cache the beacon address here as we need it for all uses of the command
            m_BeaconAddress = GetBeacon().Address.Value;
        }

        /// <summary>
        /// A standard overloaded constructor for the G_Command object, typically used to send a command via PGT.
        /// </summary>
        /// <param name="iTelemetryDevice">The transceiver to use to send this command</param>
        /// <param name="iBeacon">The beacon to send this command to</param>
        /// <param name="nGCommand">The G Command to send</param>
        public G_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTelemetryDevice, PGT iBeacon, int nGCommand)
            : base(iTelemetryDevice, iBeacon)
        {
            // Marks the PGT route. In the manual route this always selects the plain ranging
            // command form, whatever the G number is.
            m_bPGTCommand = true;
            // For a PGT the address cached for the tone calculation is CommandAddress rather than
            // Address.
            m_BeaconAddress = GetBeacon().CommandAddress.Value;
            m_nGCommand = nGCommand;
        }
        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Override for the create command method.  This comman does not have the standard G Commond (Gxx) 
        /// prefix in its command string, so we create the simple command that is required for this command.
        /// </summary>
        /// <returns>The command string that is required to be sent to the device</returns>
        internal override string CreateCommand()
        {
            string sCommand = string.Empty;

            // Produces the bare text with no address, e.g. G17 when m_nGCommand is 17.
            return string.Format("G{0}", m_nGCommand);
        }

        /// <summary>
        /// Base class override for decoding the reply - would normally pass this back to the correct
        /// device beacon to process.
        /// </summary>
        /// <param name="sReply">Up stream reply from beacon</param>
        /// <returns>True if the reply is for this G command and carries data</returns>
        internal override bool DecodeReply(string sReply)
        {
            // Success needs three things: the reply fits CGCommandParser (a CC;A<digit>G<number>
            // header, a line break, then data up to a closing brace), the echoed number equals
            // m_nGCommand, and the data is not exactly 0000.
            bool bSuccessful = false;

            if (CGCommandParser.IsMatch(sReply))
            {
                Match m = CGCommandParser.Match(sReply);
                // The pattern allows an empty digit run, and int.Parse throws on that. A reply for
                // G17 while this command is G18 simply falls through as false.
                if (int.Parse(m.Groups["CommandNumber"].ToString()) == m_nGCommand)
                {
                    // Data of exactly 0000 counts as a reply carrying nothing. Any other data,
                    // including an empty Data group, counts as success.
                    if (m.Groups["Data"].Value != "0000")
                    {
                        bSuccessful = true;
                    }
                }
            }
            return bSuccessful;
        }

        /// <summary>
        /// Get the beacon address formatted for message insertion
        /// </summary>
        /// <returns>the address in string format</returns>
        protected string GetTransponderAddress()
        {
            // Builds the AD-prefixed address from the beacon's current settings.
            // ExecuteGCommandCapable appends it to the CC frame.
            return string.Format("AD{0}", GetBeacon().CurrentSettings.Address);
        }

        /// <summary>
        /// Helper method for the overridden Execute() method
        /// Checks the transceiver type and Executes either the GCommand capable or NonGCommandCapable method
        /// </summary>
        /// <returns>True if the command was successful</returns>
        public override bool Execute()
        {
            bool bSuccess = false;

            // The manual EVT7 route runs for every transceiver that is not GDT. It only transmits
            // when the transceiver settings are IType4Properties.
            if (Compatt_Command.IsGDTTransceiver(GetTransceiver()))
            {
                //Execute function for GDT transceivers
                // Note that for GPT transceivers this command cannot be executed,
                // since only function is pinging a beacon.
                bSuccess = ExecuteGCommandCapable();
            }
            else
            {
                //Execute function for old style (non G command capable) transceivers
                bSuccess = ExecuteNonGCommandCapable();
            }

            return bSuccess;
        }

        /// <summary>
        /// Non G Command capable execute function for IType4 transceivers
        /// </summary>
        /// <returns>True if the command is successful</returns>
        private bool ExecuteNonGCommandCapable()
        {
            bool bSuccessful = false;

            //Get the transceiver and asset current settings
            TransceiverProperties tcvrSettings = GetTransceiver().GetCurrentSettings();
            BeaconProperties beaconSettings = GetBeacon().GetCurrentSettings();

            //Manually format an ENV message and send to the transceiver.

            //we only allow this command to be sent via IType4 transceivers, so we then 
            //cast and use the IType4Template object for some useful utility methods.

            IType4Properties tcrSettings4 = tcvrSettings as IType4Properties;
            // When the settings are not IType4Properties, the whole block is skipped and the
            // method returns false after the final 3 second sleep.
            if (tcrSettings4 != null)
            {
                // Plexer power comes from the beacon's TransceiverRangingPower, mapped by the
                // IType4 settings. The timeout comes from the transceiver's MaximumRange. Both are
                // written into the setup and command strings.
                int nPlexPower = tcrSettings4.GetNavRangePowerFromEnum(beaconSettings.TransceiverRangingPower);
                int nTimeOutMS = Command.CalculateTimeoutMillisecsFromOperatingRange(tcvrSettings.MaximumRange); // in ms

                // A negative gain is treated as the default and replaced by 40 before it goes into
                // the LG or RG field.
                int nGain = beaconSettings.TransceiverGain;

                // if gain is default, set it to appropriate value since G17 deals with reception
                if (nGain < 0) nGain = 40;

                // Integer division and remainder by 100 split the cached address, so address 105
                // gives tensAddressDigit 1 and unitsAddressDigit 5. The first selects the address
                // tone, and the second is written after F in the setup event.
                int tensAddressDigit = m_BeaconAddress / 100;
                int unitsAddressDigit = m_BeaconAddress % 100;

                // isFreqKnown stays true for G numbers up to 71 and turns false from G72 upward.
                // In that case nothing is sent.
                int frequency = 0;
                bool isFreqKnown = true;

                //Standard telemetry tones
                if (m_nGCommand <= 35)
                {
                    // Math.Round rounds halves to even. G17 gives 125 + 1062.5 = 1187.5, which
                    // rounds to 1188, plus 4 = 1192. G0 gives 129.
                    frequency = 4 + (int)Math.Round(125 + (62.5 * m_nGCommand));
                }
                //Reserved telemetry commands used for fish tagging or tide call telemetry down 
                //link commands when 43.75kHz inter carrier spacing is being used
                else if (m_nGCommand >= 36 && m_nGCommand <= 71)
                {
                    // Uses the same 62.5 step from a 156.25 base. G36 gives 156.25, which rounds
                    // to 156, plus 4 = 160. G37 gives 218.75, which rounds to 219, plus 4 = 223.
                    frequency = 4 + (int)Math.Round(156.25 + (62.5 * (m_nGCommand - 36)));
                }
                //Reserved Telemetry Command - no tone mapped (G72-G99)
                else
                {
                    // With no frequency the send block below is skipped and the method returns
                    // false.
                    isFreqKnown = false;
                }


                //now dynamically adapt the system to the current operating mode
                //of the system, ie the tone plan and inter-carrier spacing.
                const int STATIC_TONE = 100;//small fixed offset added in operational mode to decrease likelyhood of reception of command

                if (isFreqKnown == true)
                {
                    int nTone = 0;
                    string sEvt7Setup = string.Empty;
                    string sCommand = string.Empty;
                    // The transceiver ID prefixes every message as U<id>, so the setup, the
                    // command and the buffer read all go to the same unit.
                    string sDeviceUID = tcvrSettings.TransceiverID;

                    // A tens digit under 32 uses a 2504 base and ends the setup with CCF; a higher
                    // digit uses a 504 base and ends with DCF. Address 105 gives 2504 + 62.5 =
                    // 2566.5, which rounds to even 2566.
                    if (tensAddressDigit < 32)
                    {
                        nTone = (int)Math.Round(2504 + 62.5 * tensAddressDigit);

                        // The three D fields carry STATIC_TONE, STATIC_TONE + frequency and
                        // STATIC_TONE + nTone, all at the same plexer power. For G17 and address
                        // 105 these are 100, 1292 and 2666.
                        sEvt7Setup = string.Format("<U{0},IT:EVT7,CCF;D{1};NPL{2},F{3};D{4};NPL{5},CCF;D{6};NPL{7}\r\n",
                                          sDeviceUID, STATIC_TONE, nPlexPower, unitsAddressDigit, STATIC_TONE + frequency, nPlexPower, STATIC_TONE + nTone, nPlexPower);
                    }
                    else
                    {
                        // Address 3500 gives tens digit 35 and 504 + 2187.5 = 2691.5, which rounds
                        // to even 2692.
                        nTone = (int)Math.Round(504 + 62.5 * tensAddressDigit);

                        sEvt7Setup = string.Format("<U{0},IT:EVT7,CCF;D{1};NPL{2},F{3};D{4};NPL{5},DCF;D{6};NPL{7}\r\n",
                                          sDeviceUID, STATIC_TONE, nPlexPower, unitsAddressDigit, STATIC_TONE + frequency, nPlexPower, STATIC_TONE + nTone, nPlexPower);
                    }

                    // PGT commands and G0 use the TSU form, with the address tone in RG, the
                    // timeout in W and the gain in LG. Other G numbers use the RXW10000 form,
                    // which puts the beacon's Address in IR, the gain in RG and the timeout in W.
                    if (m_bPGTCommand || (m_nGCommand == 0))//either PGT case, or G0 command just pings and returns range
                    {
                        sCommand = string.Format("<U{0},IR:EVT7,TSU;RG{3};W{1};LG{2}\r\n", sDeviceUID, nTimeOutMS, nGain, nTone);
                    }
                    else//when dealing with compatt commands (other than G0) need to form ranging reply based on G command in use
                    {
                        //this command response alters the Telemetry returned windows command message so that
                        //it always fired after the G????? command reponse message, which is in G18,19,20,21
                        //which always have a window of 625 ms on the downlink.  To ensure that the telemetry
                        //window is always detected, the this command will always force request the
                        //reception closing timestamp to be 10 mseconds before the transceivers time marker.
                        sCommand = string.Format("<U{0},IR:EVT7,RXW10000,IR{1};RG{2};W{3}\r\n", sDeviceUID, GetBeacon().Address.Value, nGain, nTimeOutMS);
                    }

                    //1. Transmit the setup event
                    //2. and then transmit the command to assume reception of command
                    DataBuffer databuff = null;
                    // Because && short-circuits, the command is sent only if the setup
                    // transmission succeeds. Both calls pass 30000 as the wait and reuse databuff.
                    if ((GetTransceiver().TransmitReceive(sEvt7Setup, 30000, 0, out databuff, 0, true, InstrumentTime.MinValue, true)) &&
                        (GetTransceiver().TransmitReceive(sCommand, 30000, 0, out databuff, 0, true, InstrumentTime.MinValue, true)))
                    {
                        // Gives the event a second before its buffer is read back.
                        Thread.Sleep(1000);

                        // BR:EVT7 reads back the buffered event, and its text is then scanned for
                        // R<digits> ranges.
                        String sBR = "<U" + sDeviceUID + ",BR:EVT7\r\n";
                        if ((GetTransceiver().TransmitReceive(sBR, 30000, 0, out databuff, 0, true, InstrumentTime.MinValue, true)) && (databuff != null))
                        {
                            // The reply bytes are decoded with the machine's default ANSI code
                            // page before the range search.
                            String sData = Encoding.Default.GetString(databuff.GetDataAsArray());
                            if (RangeRegex.IsMatch(sData))
                            {
                                // Success comes from the first range that parses above zero. An R
                                // with no digits fails TryParse and leaves 0, and R0 gives 0, so
                                // both are skipped. A reply of ;R0;R1234 still succeeds on its
                                // second match.
                                MatchCollection aMatches = RangeRegex.Matches(sData);
                                double range = 0;
                                foreach (Match aMatch in aMatches)
                                {
                                    double.TryParse(aMatch.Groups["Range"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out range);
                                    if (range > 0)
                                    {
                                        bSuccessful = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //allow the beacon sufficient time to reset
            Thread.Sleep(3000);

            return bSuccessful;
        }

        /// <summary>
        /// G Command capable execute function for GDT beacon
        /// </summary>
        /// <returns>True if the command is successful</returns>
        private bool ExecuteGCommandCapable()
        {
            bool bSuccessful = false;

            ITransceiver iDevice = GetTransceiver();
            // The current transmit and receive speeds are saved so that they can be written back
            // after the send.
            Transmit_Telemetry ttel = GetBeacon().CurrentSettings.TransmitTelemetrySpeed;
            Receive_Telemetry rtel = GetBeacon().CurrentSettings.ReceiveTelemetrySpeed;
            //for this command we need the telemetry speeds to be low.
            //before sending this command.  We will maintain the current speeds for
            //the communication link after this command has been sent
            GetBeacon().CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.VerySlow;

            // A null transceiver throws, so callers must have set one before Execute.
            if (iDevice != null)
            {
                // Runs after the transmit speed was set to SLOW above.
                SetTelemetrySpeeds();
                DataBuffer replyData = null;

                //Format and send to the transceiver
                string sFullCommand = string.Format("<CC;A{0}{1}>", iDevice.Address, GetTransponderAddress());
                DataFormatters df = new DataFormatters();
                // The CC frame, e.g. <CC;A1AD4> for transceiver 1 and beacon 4, is byte-stuffed by
                // DataFormatters before it is sent.
                sFullCommand = string.Format(df.ByteStuff(sFullCommand, true));

                //A 800ms delay ensures that G commands can be issued repeatedly without the transceiver not being
                //ready to pick up the command (i.e. there is a danger that the transceiver does not pick
                //up the command and misses the turnaround time by a hair's breadth, causing the command not
                //to be picked up by the compatt)
                System.Threading.Thread.Sleep(800);
                // The reply content is not inspected here. Any non-null reply hands over to
                // base.Execute, whose result becomes the outcome.
                if (iDevice.TransmitReceive(sFullCommand, 30000, 0, out replyData, 0, true, InstrumentTime.MinValue, false))
                {
                    if ((replyData != null))
                    {
                        bSuccessful = base.Execute();
                    }
                }
            }
            else
            {
                throw new Exception("Telemetry Transceiver not set!");
            }

            //restore the settings
            GetBeacon().CurrentSettings.TransmitTelemetrySpeed = ttel;
            // Both saved speeds are written back, so the beacon returns to the speeds it had
            // before the call.
            GetBeacon().CurrentSettings.ReceiveTelemetrySpeed = rtel;

            //delay to ensure transceiver has time to resume to idle before next command
            System.Threading.Thread.Sleep(3000);

            return bSuccessful;
        }

        /// <summary>
        /// Base class override for outputting a string description of the object
        /// </summary>
        /// <returns>A descriptive string</returns>
        public override string ToString()
        {
            // Gives text such as G17 command when m_nGCommand is 17.
            return string.Format("G{0} command", m_nGCommand);
        }
        #endregion Public Methods
    }
}
