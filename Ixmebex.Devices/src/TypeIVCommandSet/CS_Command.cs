/*
 * Builds the "<CS:" configure command for either the local transceiver or a remote beacon,
 * announces beacon changes as device events, and parses the device's reply back into stored
 * settings. CreateCommand starts with the mnemonic, lets the base class add its prefix, then
 * appends tokens from ConfigureLocalNode or ConfigureRemoteNode depending on IsLocalCommand.
 * Remote tokens are emitted only for properties flagged as modified in the desired settings, and
 * NeedToSendTelemetry checks those same flags to decide whether anything must be sent. DecodeReply
 * splits the reply into "CS" datagrams and writes each accepted one into both current and desired
 * settings through the static Populate methods, which read each field with its own regex. Virtual
 * mode limits both building and parsing to gain and responder settings.
 */
using Ixmebex;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Configure command on the Type IV base; the constructor chosen fixes the command mode,
    /// virtual mode and activity time held in the fields below.
    /// </summary>
    public class CS_Command : _TypeIV_Command
    {
        /// <summary>
        /// Flag used when DTU is in passive mode (receive only)
        /// </summary>
        private bool m_bPassiveMode;
        /// <summary>
        /// When true, ConfigureRemoteNode emits only LG and responder tokens, and DecodeReply
        /// passes it to PopulateBeaconProperties so the reply is read through the virtual branch.
        /// </summary>
        private bool m_bVirtualmode;
        /// <summary>
        /// Holds int.MinValue unless the activity-time constructor supplied a value.
        /// </summary>
        private int m_nActivityTime = int.MinValue;

        /// <summary>
        /// Constructs the beacon and transciever configure command
        /// </summary>
        /// <param name="iTransceiver">The transceiver object to command</param>
        /// <param name="iBeacon">The beacon object to command</param>
        /// <param name="bIsLocal">if set to <c>true</c> indicates that this command is for the transceiver.</param>
        /// <param name="bPassive">if set to <c>true</c> indicates that beacon will not send params to the Descender.</param>
        public CS_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver, Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, bool bIsLocal, bool bPassive, bool virtualMode = false) : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Set)
        {
            // Mode is fixed to Set here; only the second constructor lets the caller choose
            // it, and ConfigureRemoteNode adds no beacon tokens unless Mode includes Set.
            m_bPassiveMode = bPassive;
            m_bVirtualmode = virtualMode;
        }

        /// <summary>
        /// Constructs the transponder and transciever configure command
        /// </summary>
        /// <param name="iTransceiver">The transceiver object to command</param>
        /// <param name="iBeacon">The beacon object to command</param>
        /// <param name="bIsLocal">if set to <c>true</c> indicates that this command is for the transceiver.</param>
        /// <param name="virtualMode">if set to <c>true</c> indicates that the beacon is configured in virtual mode.</param>
        public CS_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver, Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, bool bIsLocal, CommandMode commandMode = CommandMode.Set,bool virtualMode = false) : base(iTransceiver, iBeacon, bIsLocal, commandMode)
        {
            // m_bPassiveMode keeps its default of false with this constructor.
            m_bVirtualmode = virtualMode;
        }

        /// <summary>
        /// Constructs the beacon and transciever configure command
        /// </summary>
        /// <param name="iTransceiver">The transceiver object to command</param>
        /// <param name="iBeacon">The beacon object to command</param>
        /// <param name="bIsLocal">if set to <c>true</c> indicates that this command is for the transceiver.</param>
        /// <param name="nActivityTime">How long the DTU remains in configure mode.</param>
        /// <param name="virtualMode">Not used by this constructor.</param>
        public CS_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver, Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, bool bIsLocal, int nActivityTime,bool virtualMode = false) : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Set)
        {
            // Only the activity time is stored; m_bVirtualmode stays false, so remote commands
            // built from this instance take the non-virtual path.
            m_nActivityTime = nActivityTime;
        }

        /// <summary>
        /// Publishes one event per changed beacon setting, reading the desired settings and their
        /// modified flags; current settings are consulted only to see whether ResponderTrigger
        /// flipped.
        /// </summary>
        protected override void PublishCommandInformation()
        {
            if (IsLocalCommand)
            {
                TransceiverProperties newProps = Transceiver.GetDesiredSettings();
                TransceiverProperties currentProps = Transceiver.GetCurrentSettings();
            }
            else
            {

                LPTBeaconProperties newProps = Beacon.GetDesiredSettings() as LPTBeaconProperties;
                LPTBeaconProperties currentProps = Beacon.GetCurrentSettings() as LPTBeaconProperties;
                // External-anchor mode publishes a single event and returns, so none of the
                // per-setting events below are raised for it.
                if (newProps.CommandMode.HasFlag(CommandMode.COMPATT_IV_EXTERNAL))
                {
                    PublishCommandEvent(DeviceEvents.USE_EXTERNAL_ANCHOR);
                    return;
                }
                if (newProps.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                {
                    // The type of the new channel chooses the event: an individual channel gets
                    // its own event, any other channel type is announced with its ID.
                    if (newProps.BaseInterrogateChannel.ChannelType == typeof(WidebandIndividualInterrogateChannel))
                    {
                        PublishCommandEvent(DeviceEvents.INDIVIDUAL_INTERROGATE);
                    }
                    else
                    {
                        // The event text carries the channel ID, for example a ChannelID of 12
                        // gives "CIS 12".
                        PublishCommandEvent(DeviceEvents.CIS_CHANNEL_UPDATED, string.Format("CIS {0}", newProps.InterrogateChannel.ChannelID));
                    }
                }
                // When the channel also changed, the channel event above is published instead of a
                // separate turn-around time event.
                if (newProps.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime) && newProps.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel) == false)
                {
                    // Published if TAT is the only setting changed 
                    PublishCommandEvent(DeviceEvents.TURN_AROUND_TIME, newProps.TurnAroundTime.ToString(CultureInfo.InvariantCulture)); //CIS vs Indi
                }
                if (newProps.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                {
                    // The event text is the description attribute of the power enum value, not its
                    // number; the gain event below is built the same way.
                    PublishCommandEvent(DeviceEvents.BEACON_TRANSMIT_POWER, EnumSupport.GetDescriptionAttributeFromEnumValue(newProps.BeaconRangingPower));
                }
                if (newProps.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
                {
                    PublishCommandEvent(DeviceEvents.BEACON_RECEIVE_GAIN, EnumSupport.GetDescriptionAttributeFromEnumValue(newProps.BeaconReceiveGain));
                }
                if (newProps.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
                {
                    // An event fires only when the trigger really flips: off to on gives
                    // RESPONDER_PING, on to off gives PERMANENT_RESPONDER; a modified flag with an
                    // unchanged value publishes nothing.
                    if (newProps.ResponderTrigger != currentProps.ResponderTrigger && newProps.ResponderTrigger == true)
                    {
                        PublishCommandEvent(DeviceEvents.RESPONDER_PING);
                    }
                    else if (newProps.ResponderTrigger != currentProps.ResponderTrigger && newProps.ResponderTrigger == false)
                    {
                        PublishCommandEvent(DeviceEvents.PERMANENT_RESPONDER);
                    }
                }
                if (newProps.ArePropertiesModified(BeaconPropertyModified.DataReplyType))
                {
                    // NONE and LONG share an if/else chain while SHORT and TRANS_PINGER are tested
                    // separately; each test compares with a different value, so at most one event
                    // fires, and UNKNOWN fires none.
                    if (newProps.DataReplyType == CompattDataReplyType.DisablePPReplies)
                    {
                        PublishCommandEvent(DeviceEvents.PULSE_POSITION_REPLIES_OFF);
                    }
                    else if (newProps.DataReplyType == CompattDataReplyType.LONG)
                    {
                        PublishCommandEvent(DeviceEvents.PULSE_POSITION_REPLIES_ON);
                    }
                    if (newProps.DataReplyType == CompattDataReplyType.SHORT)
                    {
                        PublishCommandEvent(DeviceEvents.SHORT_PULSE_POSITION_REPLIES_ON);
                    }
                    if (newProps.DataReplyType == CompattDataReplyType.TRANS_PINGER)
                    {
                        PublishCommandEvent(DeviceEvents.TRANS_PINGER_ON);
                    }
                }


            }
        }

        protected override string GetCommandMnemonic()
        {
            // Prefix of every command built here; DecodeReply splits replies on the matching "CS"
            // name.
            return "<CS:";
        }

        #region Command overrides

        /// <summary>
        /// Compiles the CS command
        /// </summary>
        /// <returns>The compiled command string</returns>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();
            // The base helper may rewrite sCommand through ref, so the node tokens are appended
            // after whatever prefix it adds.
            FormatLocalAndCheckForWakeup(ref sCommand, false);

            // Local tokens are joined with no leading comma, while every remote token carries its
            // own leading comma, so each part follows the prefix in its own way.
            if (IsLocalCommand)
            {
                sCommand += ConfigureLocalNode();
            }
            else
            {
                sCommand += ConfigureRemoteNode();
            }
            return sCommand;
        }

        /// <summary>
        /// Returns true when any setting this command encodes is flagged as modified, or, for a
        /// remote beacon with nothing modified, when the beacon is in external-anchor mode.
        /// </summary>
        protected override bool NeedToSendTelemetry()
        {
            bool bTelemetryNeeded = false;
            // A remote command whose Beacon is null falls through to the transceiver checks in the
            // else branch.
            if (IsLocalCommand == false && Beacon != null)
            {
                bool arePropertiesModified = false;
                //Beacon Properties
                if (Beacon != null)
                {
                    var desiredProps = Beacon.GetDesiredSettings();
                    // The flag list covers the properties ConfigureRemoteNode turns into tokens,
                    // including Enabled and ActivityTime.
                    if (desiredProps != null && desiredProps.ArePropertiesModified(
                        BeaconPropertyModified.InterrogateChannel,
                        BeaconPropertyModified.TurnAroundTime,
                        BeaconPropertyModified.BeaconTransmitPower,
                        BeaconPropertyModified.BeaconReceiveGain,
                        BeaconPropertyModified.DataReplyType,
                        BeaconPropertyModified.ResponderMode,
                        BeaconPropertyModified.Enabled,
                        BeaconPropertyModified.ActivityTime))
                    {
                        arePropertiesModified = true;
                    }

                    if (arePropertiesModified)
                    {
                        return true;
                    }
                    else
                    {
                        //Check to see if the device requires wake up
                        if (Beacon.GetDesiredSettings().CommandMode.HasFlag(CommandMode.COMPATT_IV_EXTERNAL))
                        {
                            bTelemetryNeeded = true;
                        }
                    }
                }
            }
            else
            {
                // No fallback on the local side: with no transceiver, null desired settings or no
                // flagged property, the method returns false.
                bool arePropertiesModified = false;
                if (Transceiver != null)
                {
                    var desiredProps = Transceiver.GetDesiredSettings();
                    if (desiredProps != null && desiredProps.ArePropertiesModified(
                        TransceiverPropertyModified.TelemetryPower,
                        TransceiverPropertyModified.AutoTelemetryGain,
                        TransceiverPropertyModified.OperatingRange,
                        TransceiverPropertyModified.TelemetryWait,
                        TransceiverPropertyModified.TelemetryPower,
                        TransceiverPropertyModified.TelemetryGain,
                        TransceiverPropertyModified.BlockingPeriod))
                    {
                        arePropertiesModified = true;
                    }
                }
                if (arePropertiesModified)
                {
                    return true;
                }
            }
            return bTelemetryNeeded;
        }

        /// <summary>
        /// Creates the local node command.
        /// </summary>
        /// <returns>Command String to send to Descender</returns>
        private string ConfigureLocalNode()
        {
            string sCommand = string.Empty;
            // Without a transceiver the node part is empty, so CreateCommand returns only the
            // mnemonic and the base prefix.
            if (Transceiver == null)
            {
                return sCommand;
            }

            TransceiverProperties transceiverDesiredProps = Transceiver.GetDesiredSettings();
            List<string> localCommands = new List<string>();

            // TPL and NPL are always sent and both come from TelemetryPower; NPL looks up the enum
            // value one below it cast to Range_Power, for example an underlying TelemetryPower of
            // 3 looks up Range_Power value 2.
            localCommands.Add(string.Format("TPL{0}", ((IType4Properties)transceiverDesiredProps).GetTelemetryPowerFromEnum(transceiverDesiredProps.TelemetryPower)));
            localCommands.Add(string.Format("NPL{0}", ((IType4Properties)transceiverDesiredProps).GetNavRangePowerFromEnum((Range_Power)transceiverDesiredProps.TelemetryPower-1)));
            // TXW is always sent with the fixed value 180.
            localCommands.Add(string.Format("TXW{0}", 180));

            // BLK is sent only when BlockingPeriod is flagged modified, unlike the other local
            // tokens.
            if (transceiverDesiredProps.ArePropertiesModified(TransceiverPropertyModified.BlockingPeriod))
            {
                double value = transceiverDesiredProps.BlockingPeriod;
                localCommands.Add(string.Format("BLK{0}", value));
            }

            // A TelemetryGain of -1 takes the gain from the GEN2 CJC lookup table at the job's
            // default operating depth; if that setting does not parse as a double, no LG token is
            // sent at all.
            if (transceiverDesiredProps.TelemetryGain == -1)
            {
                if (double.TryParse(s__ApplicationSettings.GetSettingsData("Job", "DefaultOperatingDepthMetres"), out double depth))
                {
                    PowerAndGain telemetryGainPW = PowerAndGainLookupTable.GetPowerAndGain(DeviceGeneration.Six, TransducerType.Transceiver, depth);
                    int gain = telemetryGainPW.LinearGain;
                    localCommands.Add(string.Format("LG{0}", gain));
                }
            }
            else
            {
                localCommands.Add(string.Format("LG{0}", transceiverDesiredProps.TelemetryGain));
            }

            // RXW is derived from OperatingRange whether or not TelemetryWait is flagged modified,
            // so it is always present before the override check.
            if (transceiverDesiredProps.ArePropertiesModified(TransceiverPropertyModified.TelemetryWait))
            {
                int waittime = CalculateTimeoutMillisecsFromOperatingRange(transceiverDesiredProps.OperatingRange);
                // The wait is clamped to 800..25400, for example a computed 30000 is sent as
                // RXW25400 and 500 as RXW800.
                if (waittime > 25400)
                {
                    waittime = 25400;
                }
                else if (waittime < 800)
                {
                    waittime = 800;
                }
                localCommands.Add(string.Format("RXW{0}", waittime));
            }
            else
            {
                int waittime = CalculateTimeoutMillisecsFromOperatingRange(transceiverDesiredProps.OperatingRange);
                if (waittime > 25400)
                {
                    waittime = 25400;
                }
                else if (waittime < 800)
                {
                    waittime = 800;
                }
                localCommands.Add(string.Format("RXW{0}", waittime));
            }

            // The override applies once: its flag is cleared on the desired settings while the
            // command is built, so the next build goes back to the range-derived wait.
            if (transceiverDesiredProps.TelemetryWaitOverride)
            {
                transceiverDesiredProps.TelemetryWaitOverride = false;

                // Finds the RXW token added above and replaces it with TelemetryWait's underlying
                // value times 1000, for example 5 gives RXW5000; PopulateTransceiverProperties
                // divides by 1000 to read it back.
                int index = -1;
                for (int i = 0; i < localCommands.Count; i++)
                {
                    if (localCommands[i].Contains("RXW"))
                    {
                        index = i;
                        break;
                    }
                }
                if (index > -1)
                {
                    localCommands[index] = string.Format("RXW{0}", ((int)transceiverDesiredProps.TelemetryWait) * 1000);
                }
                else
                {
                    localCommands.Add(string.Format("RXW{0}", ((int)transceiverDesiredProps.TelemetryWait) * 1000));
                }
            }


            // Joins the tokens with commas, the first without one, for example TPL5, NPL4 and
            // TXW180 become "TPL5,NPL4,TXW180".
            for (int i = 0; i < localCommands.Count; i++)
            {
                if (i == 0)
                {
                    sCommand += string.Format("{0}", localCommands[i]);
                }
                else
                {
                    sCommand += string.Format(",{0}", localCommands[i]);
                }
            }
            return sCommand;
        }

        /// <summary>
        /// Creates the remote node command.
        /// </summary>
        /// <returns>Command String to send to Descender</returns>
        private string ConfigureRemoteNode()
        {
            // Returns an empty string unless there is a beacon and Mode includes Set; every
            // token appended below starts with a comma.
            string sCommand = string.Empty;
            if (Beacon != null && Mode.HasFlag(CommandMode.Set))
            {
                BeaconProperties compattIVProps = Beacon.GetDesiredSettings();
                if (compattIVProps != null)
                {
                    // ME1 is added for PVT beacons before any other token, in both virtual and
                    // non-virtual mode.
                    if (compattIVProps.IsPVT)
                    {
                        sCommand += string.Format(",ME1");
                    }

                    // Stays null unless transmit power or receive gain is flagged modified and set
                    // to Distance; only those Distance branches read it later.
                    PowerAndGain powerAndGain = null;

                    if ((compattIVProps.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower) && compattIVProps.BeaconRangingPower == Transmit_Power.OperatingRange) ||
                        (compattIVProps.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain) && compattIVProps.BeaconReceiveGain == Gain_Levels.OperatingRange))
                    {
                        // Nano transponders use their own table keyed only by operating range;
                        // others use the GEN2 table with transducer type, range and the Compatt
                        // III flag.
                        if (compattIVProps.IsNanoTransponder)
                        {
                            powerAndGain = PowerAndGainLookupTable.GetNanoPowerAndGain(compattIVProps.OperatingRangeMetres);
                        }
                        else
                        {
                            // The flag starts true only when none of the listed beacon types is
                            // set, then CheckIfCompattByBeaconType receives it and returns the
                            // value used.
                            bool bIsCompattIII = compattIVProps.IsWMT == false && compattIVProps.IsWSM6Plus == false && compattIVProps.IsAvTrak2 == false && compattIVProps.IsAvTrak6 == false && compattIVProps.IsHPR == false;
                            bIsCompattIII = compattIVProps.CheckIfCompattByBeaconType(bIsCompattIII);
                            powerAndGain = PowerAndGainLookupTable.GetPowerAndGain(DeviceGeneration.Six, compattIVProps.TransducerType, compattIVProps.OperatingRangeMetres, bIsCompattIII);
                        }
                    }


                    if (!m_bVirtualmode)
                    {
                        // AT is sent only when ActivityTime is modified and the telemetry speed is
                        // not VIRTUAL.
                        if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.ActivityTime) && compattIVProps.TransmitTelemetrySpeed !=  Transmit_Telemetry.VIRTUAL)
                        {
                            sCommand += string.Format(",AT{0}", compattIVProps.ActivityTime);
                        }

                        if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                        {
                            // Common interrogation is enabled only for a common channel while not
                            // in responder mode; the number sent is ChannelID modulo 100, so 112
                            // gives CIS12, which SetInterrogateChannel matches back the same way.
                            if (compattIVProps.BaseInterrogateChannel.ChannelType == typeof(WidebandCommonInterrogateChannel) && compattIVProps.ResponderTrigger == false)
                            {
                                sCommand += string.Format(",CIS{0}", compattIVProps.BaseInterrogateChannel.ChannelID % 100);
                                sCommand += string.Format(",EC1");
                            }
                            else
                            {
                                // Any other channel, or responder mode, sends EC0, so the reply's
                                // EC value is not 1 and SetInterrogateChannel picks the individual
                                // channel.
                                sCommand += string.Format(",EC0");
                            }
                        }

                        // TAT is sent only when the channel in effect is not an individual one:
                        // the new desired channel if it changed, otherwise the beacon's current
                        // channel; a changed TAT on an individual channel adds nothing.
                        if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
                        {
                            bool addTAT = false;
                            if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel) == false)
                            {
                                if (Beacon.GetCurrentSettings().InterrogateChannel.ChannelType != typeof(WidebandIndividualInterrogateChannel))
                                {
                                    addTAT = true;
                                }
                            }
                            if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                            {
                                if (compattIVProps.InterrogateChannel.ChannelType != typeof(WidebandIndividualInterrogateChannel))
                                {
                                    addTAT = true;
                                }
                            }
                            if (addTAT)
                            {
                                sCommand += string.Format(",TAT{0}", compattIVProps.TurnAroundTime);
                            }
                        }

                        if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                        {
                            int navigationPower = 0;
                            int trackingPower = 0;
                            int telemetryPower = 0;

                            // If distance used then use params from Look Up table.
                            Transmit_Power power = compattIVProps.BeaconRangingPower;
                            // For Distance, the power enum is replaced by the one matching the
                            // table's navigation power, so the device receives concrete levels.
                            if (power == Transmit_Power.OperatingRange && powerAndGain != null)
                            {
                                // A navigation power of 0 is raised to 1 before conversion, and
                                // this writes into the looked-up object.
                                if (powerAndGain.NavigationPower == 0)
                                {
                                    powerAndGain.NavigationPower = 1;
                                }
                                power = ((IType4Properties)compattIVProps).GetEnumFromRangePower(powerAndGain.NavigationPower);
                            }

                            // AlignPowerLevels fills the levels through ref from the chosen power;
                            // the command carries the navigation and telemetry levels as NPL and
                            // TPL.
                            compattIVProps.AlignPowerLevels(power, ref navigationPower, ref trackingPower, ref telemetryPower);
                            sCommand += string.Format(",NPL{0},TPL{1}", navigationPower, telemetryPower);
                        }


                        if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
                        {
                            // If distance used then use power and gain from Look Up table
                            Gain_Levels gain = compattIVProps.BeaconReceiveGain;

                            // For Distance, the table's linear gain is mapped to a gain enum with
                            // the nano or standard mapping, matching how powerAndGain was looked
                            // up.
                            if (gain == Gain_Levels.OperatingRange && powerAndGain != null)
                            {
                                if (compattIVProps.IsNanoTransponder)
                                {
                                    gain = PowerAndGainLookupTable.GetNanoGainEnumFromInt(powerAndGain.LinearGain);
                                }
                                else
                                {
                                    gain = PowerAndGainLookupTable.GetGainEnumFromInt(powerAndGain.LinearGain);
                                }
                            }
                            // The enum is turned into a number through the current settings'
                            // IType4Properties mapping, while the virtual branch below uses the
                            // desired settings' mapping.
                            sCommand += string.Format(",LG{0}", ((IType4Properties)Beacon.GetCurrentSettings()).GetTelemetryLinearGainFromEnum(gain));
                        }

                        if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
                        {
                            // Responder on sends EU0 and EC0 before RSP1, and this block comes
                            // after the channel block, so an EC1 added above is followed by EC0 in
                            // the same command; responder off sends only RSP0.
                            if (compattIVProps.ResponderTrigger)
                            {
                                sCommand += string.Format(",EU0");
                                sCommand += string.Format(",EC0");
                                sCommand += string.Format(",RSP1");
                            }
                            else
                            {
                                sCommand += string.Format(",RSP0");

                            }
                        }

                        if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.DataReplyType))
                        {
                            // Mapping NONE→PPR3, SHORT→PPR2, LONG→PPR1, anything else (including
                            // TRANS_PINGER)→PPR0; SetpulsePositionMode reverses it, reading 0 as
                            // TRANS_PINGER.
                            if (compattIVProps.DataReplyType == CompattDataReplyType.DisablePPReplies)
                            {
                                sCommand += string.Format(",PPR3");
                            }
                            else if (compattIVProps.DataReplyType == CompattDataReplyType.SHORT)
                            {
                                sCommand += string.Format(",PPR2");
                            }
                            else if (compattIVProps.DataReplyType == CompattDataReplyType.LONG)
                            {
                                sCommand += string.Format(",PPR1");
                            }
                            else
                            {
                                sCommand += string.Format(",PPR0");
                            }

                        }

                        // Disabling sends EC0,EU0,RSP0,OFF; re-enabling restores RSP1 or EC1 from
                        // the current settings, checking responder first, and adds nothing for an
                        // individual channel without responder mode.
                        if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.Enabled))
                        {
                            if (compattIVProps.Enabled == false)
                            {
                                sCommand += string.Format(",EC0,EU0,RSP0,OFF");
                            }
                            else if (Beacon.GetCurrentSettings().ResponderTrigger)
                            {
                                sCommand += string.Format(",RSP1");
                            }
                            else if (Beacon.GetCurrentSettings().InterrogateChannel.ChannelType == typeof(WidebandCommonInterrogateChannel))
                            {
                                sCommand += string.Format(",EC1");
                            }
                        }
                    }
                    else
                    {
                        // Virtual mode sends only the receive gain and responder tokens; power,
                        // channel, TAT, activity time, data replies and enable state are left out.
                        if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
                        {
                            sCommand += string.Format(",LG{0}", ((IType4Properties)compattIVProps).GetTelemetryLinearGainFromEnum(compattIVProps.BeaconReceiveGain));
                        }

                        if (compattIVProps.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
                        {
                            if (compattIVProps.ResponderTrigger)
                            {
                                sCommand += string.Format(",EU0");
                                sCommand += string.Format(",EC0");
                                sCommand += string.Format(",RSP1");
                            }
                            else
                            {
                                sCommand += string.Format(",RSP0");

                            }
                        }
                    }
                }
            }

            return sCommand;
        }

        #endregion

        #region Reply Handling

        /// <summary>
        /// Parameters used for regex string searches.
        /// </summary>
        private static Regex s__ParseTurnAroundTime = new Regex(@"TAT(?<TurnAroundTime>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        /// <summary>
        /// Each pattern finds the first occurrence of its token followed by digits anywhere in the
        /// reply, so a token repeated across datagrams is read per datagram by DecodeReply.
        /// </summary>
        private static Regex s__ParseBlockingDelay = new Regex(@"BLK(?<BlockingDelay>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseTransmitWait = new Regex(@"TXW(?<TransmitWait>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseReceiveWait = new Regex(@"RXW(?<ReceiveWait>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseNavigationPower = new Regex(@"NPL(?<NavigationPower>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseTelemetryStartPower = new Regex(@"SPL(?<TelemetryStartPower>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseTelemetryDataPower = new Regex(@"TPL(?<TelemetryDataPower>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseLinearGain = new Regex(@"LG(?<LinearGain>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseDetectionThreshold = new Regex(@"DET(?<DetectionThreshold>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseCISChannel = new Regex(@"CIS(?<CISChannel>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseHPRSupport = new Regex(@"EU(?<HPRRanging>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseEnableCommonInt = new Regex(@"EC(?<CommonInterrogateOn>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseMultiElementSupport = new Regex(@"ME(?<MultiElementSupport>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseFastInterrogations = new Regex(@"FI(?<FastInteroggation>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseResponderMode = new Regex(@"RSP(?<ResponderMode>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParsePulsePositionReplies = new Regex(@"PPR(?<PulsePositionReplies>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseTransPinger = new Regex(@"TRP(?<TransPinger>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        private static Regex s__ParseDeviceDisabled = new Regex(@"OFF(?<DeviceDisabled>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        /// <summary>
        /// The [^T] prefix needs a non-T character before AT, so "TAT123" is not read as an
        /// activity time; only the digits are captured, and an AT at the very start of the reply
        /// never matches.
        /// </summary>
        private static Regex s__ParseActivityTime = new Regex(@"[^T]AT(?<DeviceTimeout>\d+)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        /// <summary>
        /// Matches OFF with or without digits; its presence alone marks a beacon disabled in
        /// SetEnableDisableFlag.
        /// </summary>
        private static Regex s__EnabledDisabled = new Regex(@"(?<Enabled>OFF)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        /// <summary>
        /// Decodes the REPLY from the transceiver.
        /// </summary>
        /// <param name="sReply1">This is the actual response from the modem.</param>
        /// <param name="TimeStamp">Time the response packet was received, used to update watchdog timer.</param>
        /// <returns>Returns TRUE if success</returns>
        public override bool DecodeReply(string sReply1, InstrumentTime TimeStamp)
        {
            // Stays false unless at least one datagram is accepted and both settings objects are
            // available.
            bool bSuccess = false;
            if (base.DecodeReply(sReply1, TimeStamp))
            {
                // A reply can hold several CS datagrams; each accepted one is parsed in order, so
                // a later datagram overwrites values set by an earlier one.
                List<string> datagrams = SplitReplies(sReply1, "CS");
                foreach (string sReply in datagrams)
                {
                    if (CheckReplyPayload(sReply) == PayloadContent.Ok)
                    {
                        if (IsLocalCommand)
                        {
                            TransceiverProperties currentTransceiverProps = Transceiver.GetCurrentSettings();
                            TransceiverProperties desiredTransceiverProps = Transceiver.GetDesiredSettings();
                            if (currentTransceiverProps != null && desiredTransceiverProps != null)
                            {
                                // Both current and desired settings receive the reported values so
                                // they match what the device reported.
                                PopulateTransceiverProperties(sReply, ref currentTransceiverProps);
                                PopulateTransceiverProperties(sReply, ref desiredTransceiverProps);
                                bSuccess = true;
                            }
                        }
                        else
                        {
                            LPTBeaconProperties currentbeaconProps = Beacon.GetCurrentSettings() as LPTBeaconProperties;
                            LPTBeaconProperties desiredBeaconProps = Beacon.GetDesiredSettings() as LPTBeaconProperties;

                            if (currentbeaconProps != null && desiredBeaconProps != null)
                            {
                                // The current channel is rebuilt from the desired channel's enum
                                // and band before parsing; SetInterrogateChannel replaces it again
                                // when the reply shows the beacon enabled.
                                currentbeaconProps.InterrogateChannel = FrequencyChart.GetChannelFromEnum(desiredBeaconProps.InterrogateChannel.ChannelEnum, desiredBeaconProps.InterrogateChannel.Band);
                                // Desired settings are parsed first, then current; each call reads
                                // its own object's ResponderTrigger and FrequencyBand when
                                // choosing a channel.
                                PopulateBeaconProperties(sReply, ref desiredBeaconProps,Beacon,m_bVirtualmode);
                                PopulateBeaconProperties(sReply, ref currentbeaconProps, Beacon, m_bVirtualmode);
                                bSuccess = true;
                            }
                        }
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Friendly string indicating what command the configure command is about to
        /// perform.
        /// </summary>
        /// <returns>Returns a description of the command</returns>
        public override string ToString()
        {
            // The same text is returned for local and remote commands.
            return "updating beacon settings";
        }

        /// <summary>
        /// Static so replies can be parsed into any TransceiverProperties; only tokens present in
        /// the reply change the matching properties, except Address, which is always written.
        /// </summary>
        public static void PopulateTransceiverProperties(string sReply, ref TransceiverProperties properties)
        {
            // Starts at 101 and GetAddress may replace it through ref with the address in the
            // reply.
            int address = 101;
            GetAddress(sReply, ref address);
            properties.Address = address;

            //receive wait
            if (s__ParseReceiveWait.IsMatch(sReply))
            {
                // RXW milliseconds become a Telemetry_Wait by rounding to whole seconds with
                // Math.Round's round-half-to-even: RXW5400 gives 5, RXW2500 gives 2, RXW3500 gives
                // 4.
                properties.TelemetryWait = (Telemetry_Wait)Math.Round((Convert.ToDouble(s__ParseReceiveWait.Match(sReply).Groups["ReceiveWait"].Value) / 1000.0));
            }

            //Telemetry Gain.
            if (s__ParseTelemetryDataPower.IsMatch(sReply))
            {
                // TPL is mapped back to the power enum through the IType4Properties view of the
                // same object.
                properties.TelemetryPower = ((IType4Properties)properties).GetEnumFromTelemetryPower(Convert.ToInt32(s__ParseTelemetryDataPower.Match(sReply).Groups["TelemetryDataPower"].Value));
            }

            //Linear gain
            if (s__ParseLinearGain.IsMatch(sReply))
            {
                // The group holds only digits, so Parse fails only when the number exceeds int
                // range.
                properties.TelemetryGain = int.Parse(s__ParseLinearGain.Match(sReply).Groups["LinearGain"].Value);
            }

            //TransmitWait
            if (s__ParseTransmitWait.IsMatch(sReply))
            {
                // TXW milliseconds are stored as fractional seconds, for example TXW180 gives
                // 0.18.
                properties.TransmitWait = ((Convert.ToInt32(s__ParseTransmitWait.Match(sReply).Groups["TransmitWait"].Value)) / 1000.0);
            }

        }

        /// <summary>
        /// Static parser for a beacon reply; which fields are read depends on virtual mode and,
        /// outside it, on whether the reply shows the beacon enabled.
        /// </summary>
        public static void PopulateBeaconProperties(string sReply, ref LPTBeaconProperties properties, IBeacon iBeacon = null,
            bool bVirtualBeaconMode = false)
        {
            int address = 101;
            GetAddress(sReply, ref address);


            // Without a beacon the address is built from the reply with a default wideband signal
            // type for that address; with a beacon the existing address is left as it is.
            if (iBeacon == null)
            {
                SignalType signalTypeBasedOnAddress = AcousticHelper.GetDefaultWidebandSignalTypeBasedOnAddress(address);
                properties.Address = new Beacon_Address(address, signalTypeBasedOnAddress, properties.FrequencyBand);
            }

            // Marked fully set on every call, whatever the reply contains.
            properties.IsFullySet = true;

            if (bVirtualBeaconMode == false)
            {
                //Interrogate Modes
                properties.InterrogateMode = Ixmebex.DeviceManager.BeaconInterface.InterrogateMode.STANDARD;
              
                // Enabled is set first because every field below is parsed only when enabled; a
                // disabled reply leaves them unchanged.
                SetEnableDisableFlag(sReply, ref properties);


                if (iBeacon != null)
                {
                    // RT6_6000 beacons are forced to the 6000 Hz band, otherwise the band follows
                    // the beacon's address; this must precede SetInterrogateChannel, whose channel
                    // lookups use properties.FrequencyBand.
                    if (iBeacon.GetCurrentSettings().IsRT6_6000)
                    {
                        properties.FrequencyBand =  Frequency_Band.LMF;
                    }
                    else if (iBeacon.Address.ChannelInformation.Band != properties.FrequencyBand)
                    {
                        properties.FrequencyBand =  iBeacon.Address.ChannelInformation.Band;
                    }
                }
                if (properties.Enabled)
                {
                    //Responer Mode
                    if (ProductSettings.SupportsResponders() && s__ParseResponderMode.IsMatch(sReply))
                    {
                        // RSP1 sets the trigger true and any other value false; the token is
                        // ignored unless the product supports responders.
                        int responderMode = Convert.ToInt32(s__ParseResponderMode.Match(sReply).Groups["ResponderMode"].Value);
                        properties.ResponderTrigger = false;
                        if (responderMode == 1)
                        {
                            properties.ResponderTrigger = true;
                        }
                    }

                    // Runs after the responder mode is read because SetInterrogateChannel takes
                    // the common-channel branch whenever ResponderTrigger is true.
                    SetInterrogateChannel(sReply, ref properties);

                    if (s__ParseTurnAroundTime.IsMatch(sReply))
                    {
                        // TAT, BLK and DET are stored as doubles exactly as reported, with no unit
                        // conversion.
                        properties.TurnAroundTime = Convert.ToDouble(s__ParseTurnAroundTime.Match(sReply).Groups["TurnAroundTime"].Value);
                    }

                    if (s__ParseBlockingDelay.IsMatch(sReply))
                    {
                        properties.BlockingPeriod = Convert.ToDouble(s__ParseBlockingDelay.Match(sReply).Groups["BlockingDelay"].Value);
                    }



                    if (s__ParseTransmitWait.IsMatch(sReply))
                    {
                        properties.TransmitWait = ((Convert.ToInt32(s__ParseTransmitWait.Match(sReply).Groups["TransmitWait"].Value)) / 1000.0);
                    }

                    // Powers (The Distance for LTT is calculated from Beacon power and gain we don't need to do anything with start power)
                    if (s__ParseNavigationPower.IsMatch(sReply))
                    {
                        // NPL is mapped back to the power enum; the TPL and SPL tokens are not
                        // read for beacons.
                        properties.BeaconRangingPower = ((IType4Properties)properties).GetEnumFromRangePower(Convert.ToInt32(s__ParseNavigationPower.Match(sReply).Groups["NavigationPower"].Value));
                    }
                    if (s__ParseLinearGain.IsMatch(sReply))
                    {
                        properties.BeaconReceiveGain = ((IType4Properties)properties).GetEnumFromTelemetryLinearGain(Convert.ToInt32(s__ParseLinearGain.Match(sReply).Groups["LinearGain"].Value));
                    }
                    if (s__ParseDetectionThreshold.IsMatch(sReply))
                    {
                        properties.DetectionLevel = Convert.ToDouble(s__ParseDetectionThreshold.Match(sReply).Groups["DetectionThreshold"].Value);
                    }

                    if (s__ParseActivityTime.IsMatch(sReply))
                    {
                        // Stored as the raw number reported after AT.
                        properties.ActivityTime = Convert.ToInt32(s__ParseActivityTime.Match(sReply).Groups["DeviceTimeout"].Value);
                    }

                    //Pulse Position Replies
                    SetpulsePositionMode(sReply, ref properties);
                }
            }
            else
            {
                // Virtual mode reads only LG and RSP; Enabled, band, channel, waits and powers
                // stay as they were.
                properties.InterrogateMode = Ixmebex.DeviceManager.BeaconInterface.InterrogateMode.NAV;
                if (s__ParseLinearGain.IsMatch(sReply))
                {
                    properties.BeaconReceiveGain = ((IType4Properties)properties).GetEnumFromTelemetryLinearGain(Convert.ToInt32(s__ParseLinearGain.Match(sReply).Groups["LinearGain"].Value));
                }
                if (ProductSettings.SupportsResponders() && s__ParseResponderMode.IsMatch(sReply))
                {
                    int responderMode = Convert.ToInt32(s__ParseResponderMode.Match(sReply).Groups["ResponderMode"].Value);
                    properties.ResponderTrigger = false;
                    if (responderMode == 1)
                    {
                        properties.ResponderTrigger = true;
                    }
                }
            }

        }

        /// <summary>
        /// Checks if the transponder is enabled
        /// </summary>
        /// <param name="sReply"> response from transducer</param>
        /// <param name="properties">the DTU properties</param>
        private static void SetEnableDisableFlag(string sReply, ref LPTBeaconProperties properties)
        {
            // OFF anywhere in the reply marks the beacon disabled, for example a reply ending in
            // ",OFF" sets Enabled false; without it Enabled is true.
            if (s__EnabledDisabled.IsMatch(sReply))
            {
                properties.Enabled = false;
            }
            else
            {
                properties.Enabled = true;
            }
        }

        /// <summary>
        /// Sets the pulse position mode ON/OFF
        /// </summary>
        /// <param name="sReply">Reply from beacon.</param>
        /// <param name="properties">the DTU properties</param>
        private static void SetpulsePositionMode(string sReply, ref LPTBeaconProperties properties)
        {
            // Reset to UNKNOWN first, so a reply with no PPR token or a value outside 0..3 leaves
            // the type UNKNOWN.
            properties.DataReplyType = CompattDataReplyType.Unknown;
            if (s__ParsePulsePositionReplies.IsMatch(sReply))
            {
                int nPPR = Convert.ToInt32(s__ParsePulsePositionReplies.Match(sReply).Groups["PulsePositionReplies"].Value);
                // Values map as 0→TRANS_PINGER, 1→LONG, 2→SHORT, 3→NONE, the reverse of the PPR
                // values ConfigureRemoteNode sends.
                if (nPPR == 0)
                {
                    properties.DataReplyType = CompattDataReplyType.TRANS_PINGER;
                }

                if (nPPR == 1)
                {
                    properties.DataReplyType = CompattDataReplyType.LONG;
                }
                else if (nPPR == 2)
                {
                    properties.DataReplyType = CompattDataReplyType.SHORT;
                }
                else if (nPPR == 3)
                {
                    properties.DataReplyType = CompattDataReplyType.DisablePPReplies;
                }
            }
        }

        /// <summary>
        /// Sets the interrogate channel.
        /// </summary>
        /// <param name="sReply">reply from transducer.</param>
        /// <param name="properties">the DTU properties</param>
        private static void SetInterrogateChannel(string sReply, ref LPTBeaconProperties properties)
        {
            // Starts at 0, unlike the 101 used in the Populate methods, and GetAddress may replace
            // it through ref.
            int address = 0;
            GetAddress(sReply, ref address);

            //CIS
            bool bCISOn = s__ParseEnableCommonInt.Match(sReply).Groups["CommonInterrogateOn"].Value == "1";
            // The common-channel branch is taken when a CIS token is present with EC equal to "1",
            // or whenever ResponderTrigger is true; otherwise the individual channel is used.
            if ((s__ParseCISChannel.IsMatch(sReply) && bCISOn == true) || properties.ResponderTrigger == true)
            {
                if (ProductSettings.SupportsCIS())
                {
                    // The reported number is matched against each candidate's ChannelID modulo
                    // 100, for example CIS12 picks the candidate whose ID is 112; with no match
                    // InterrogateChannel keeps its previous value.
                    Match cisMatch = s__ParseCISChannel.Match(sReply);
                    int nCISChannel = cisMatch.Success ? Convert.ToInt32(cisMatch.Groups["CISChannel"].Value) : -1;
                    List<IChannel> cisChannels = FrequencyChart.GetCommonInterrogateForAddress(address, properties.FrequencyBand);
                    for (int i = 0; i < cisChannels.Count; i++)
                    {
                        if (cisChannels[i].ChannelID % 100 == nCISChannel)
                        {
                            properties.InterrogateChannel = cisChannels[i];
                            break;
                        }
                    }
                    // The reply channel is derived from the chosen interrogate channel, and the
                    // return skips the individual-channel fallback.
                    properties.ReplyChannel = FrequencyChart.GetReplyChannelFromInterrogate(properties.BaseInterrogateChannel, address);
                    return;
                }
            }

            // Individual interrogate on
            properties.BaseInterrogateChannel = FrequencyChart.GetIndividualInterrogateChannelForAddress(address, properties.FrequencyBand);
            // Reached when common interrogation is off, has no CIS token, or is not supported by
            // the product; the reply channel is derived from the individual channel just set.
            properties.BaseReplyChannel = FrequencyChart.GetReplyChannelFromInterrogate(properties.BaseInterrogateChannel, address);
        }
        #endregion
    }
}
