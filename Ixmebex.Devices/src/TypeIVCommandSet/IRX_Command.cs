/*
 * Builds the IRX command that makes the transceiver track a pinger channel, emit a tone of a given
 * frequency and duration, or stop listening, and turns its replies into angle observations. The
 * constructor used decides which form is sent. A channel wins over a tone, and with neither the
 * command clears all tracking. CreateCommand appends the chosen body to the mnemonic, and
 * GetCommandString maps the channel's type to its protocol token. DecodeReply accepts any reply
 * that IsValidReply passes. When that reply carries both JX and JY values, it broadcasts one
 * USBLRangeObs through the transceiver.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Issues the IRX Command which is used for sending RxTx Tones and tracking them for PRonav.
    /// </summary>
    public class IRX_Command : _TypeIV_Command
    {
        /// <summary>
        /// Channel to track. When it is set, CreateCommand uses it and ignores any frequency and
        /// duration.
        /// </summary>
        private IChannel m_iPingerChannel;
        /// <summary>
        /// int.MinValue marks the tone frequency as not given. Only the three-argument constructor
        /// replaces it, and a tone is sent only when both this and m_nDuration differ from that
        /// marker.
        /// </summary>
        private int m_nFrequency = int.MinValue;
        private int m_nDuration = int.MinValue;
        /// <summary>
        /// Captures the signed decimal after JX, with an optional exponent, so a reply fragment
        /// JX-0.125 yields -0.125 in the Jx group.
        /// </summary>
        private Regex m_JXParser = new Regex(@"(?:JX(?<Jx>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))");
        /// <summary>
        /// Same pattern for the JY field. Both JX and JY must match before an observation is built.
        /// </summary>
        private Regex m_JYParser = new Regex(@"(?:JY(?<Jy>[-+]?[0-9]*\.?[0-9]+[eE]?[-+]?\d*))");

        #region Construction
        /// <summary>
        /// Creates an IRX command without any parameters.
        /// The passed device must be the selectedtransceiver
        /// <example>
        /// Use this as follows:
        /// <code>
        /// Transceiver.IRX();
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="iTransceiver">The interface to the transceiver</param>
        public IRX_Command(ITransceiver iTransceiver)
            : base(iTransceiver, null, true, CommandMode.Undefined)
        {
        }

        /// <summary>
        /// Creates an IRX command with a pinger channel to track.
        /// The passed device must be the selectedtransceiver
        /// <example>
        /// Use this as follows:
        /// <code>
        /// Transceiver.IRX(channel);
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="iTransceiver">The interface to the transceiver</param>
        /// <param name="channelToTrack">A pinger channel to track</param>
        public IRX_Command(ITransceiver iTransceiver, IChannel channelToTrack)
            : base(iTransceiver, null, true, CommandMode.Undefined)
        {
            m_iPingerChannel = channelToTrack;
        }

        /// <summary>
        /// Sends a tone command as opposed to a tracking command
        /// </summary>
        /// <param name="iTransceiver">The interface to the transceiver</param>
        /// <param name="nFrequency">The frequency.</param>
        /// <param name="nDuration">The duration.</param>
        public IRX_Command(ITransceiver iTransceiver, int nFrequency, int nDuration)
            : base(iTransceiver, null, true, CommandMode.Undefined)
        {
            m_nFrequency = nFrequency;
            m_nDuration = nDuration;
        }

        #endregion Construction

        #region IDeviceCommand functions

        /// <summary>
        /// Gets the command mnemonic
        /// </summary>
        /// <returns>The command mnemonic</returns>
        protected override string GetCommandMnemonic()
        {
            // The same mnemonic starts the outgoing command and, through IsValidReply, identifies
            // its reply.
            return "<IRX:";
        }

        /// <summary>
        /// Creates the IRX command to send to the device
        /// </summary>
        /// <returns>Returns the expected response</returns>
        public override string CreateCommand()
        {
            //Form the command
            string sCommand = GetCommandMnemonic();

            // Branch order decides the mode. For example, a tone with frequency 25000 and duration
            // 10 gives <IRX:TONE25000;10 before further formatting, unless a channel was also
            // given.
            if (m_iPingerChannel != null)
            {
                sCommand += DetectChannelCommand();
            }
            else if (m_nFrequency != int.MinValue &&
                        m_nDuration != int.MinValue)
            {
                sCommand += DetectFrequency();
            }
            else
            {
                // Reached from the parameterless constructor. It is also reached when a tone value
                // was left at int.MinValue, so such a command becomes CLR,ALL.
                sCommand += StopListening();
            }

            // Runs after the body is appended, so it receives the whole command, with wake-up not
            // forced off.
            FormatLocalAndCheckForWakeup(ref sCommand, false);
            return sCommand;
        }

        /// <summary>
        /// Parses the incoming data.
        /// </summary>
        /// <param name="sReply">The reply from either the beacon.</param>
        /// <param name="TimeStamp">The PC time stamp of the command</param>
        /// <returns>Returns whether we decoded the packet correctly.</returns>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            // A valid reply without JX and JY still returns true. It just produces no observation.
            var bDecodedSuccessfully = false;

            if (IsValidReply(GetCommandMnemonic(), sReply))
            {
                // Got a successful tracking command
                bDecodedSuccessfully = true;

                // Process the statistics
                if (m_JXParser.IsMatch(sReply) && m_JYParser.IsMatch(sReply))
                {
                    var MatchX = m_JXParser.Match(sReply);
                    var MatchY = m_JYParser.Match(sReply);
                    // Parsed with the invariant culture so the decimal point is read the same
                    // whatever the PC's regional settings.
                    var observation = new USBLRangeObs()
                    {
                        Jx = double.Parse(MatchX.Groups["Jx"].Value, CultureInfo.InvariantCulture),
                        Jy = double.Parse(MatchY.Groups["Jy"].Value, CultureInfo.InvariantCulture),
                    };
                    // Both angles within 1e-7 of zero count as no fix. The observation is still
                    // timestamped and broadcast, but it is marked with JxJyValid false.
                    if ((Math.Abs(observation.Jx) < 1e-7) && (Math.Abs(observation.Jy) < 1e-7))
                    {
                        observation.JxJyValid = false;
                    }
                    observation.TimeStamp = TimeStamp;
                    // Signal-to-noise and amplitude are read from the same reply text by
                    // RR_Command helpers.
                    observation.Diagnostics.SignalToNoiseValue = RR_Command.GetSignalToNoise1Hz(sReply, true);
                    observation.Diagnostics.AmplitudeValue = RR_Command.GetSignalDBV(sReply);

                    // Listeners receive a list holding just this one observation.
                    Transceiver.BroadcastObservations(new DeviceObservationEventArgs(
                        new System.Collections.Generic.List<Ixmebex.Observations.IDataItem>() { observation }));
                }
            }

            return bDecodedSuccessfully;
        }

        #endregion IDeviceCommand functions

        #region Private Methods

        /// <summary>
        /// Creates the channel command part.
        /// Eg. "ADD,CR7000"
        /// </summary>
        /// <returns>The part of the command</returns>
        private String DetectChannelCommand()
        {
            // GetCommandString supplies its own leading comma, so a plain channel 7000 gives
            // ADD,CR7000.
            return string.Format("ADD{0}", GetCommandString(m_iPingerChannel));
        }

        /// <summary>
        /// Creates the frequency part of the command.
        /// </summary>
        /// <returns>The tone command</returns>
        private string DetectFrequency()
        {
            // Frequency and duration are written as plain integers separated by a semicolon.
            return string.Format("TONE{0};{1}", m_nFrequency, m_nDuration);
        }

        /// <summary>
        /// Creates the stop listening command.
        /// </summary>
        /// <returns>Stop listening</returns>
        private string StopListening()
        {
            return String.Format("CLR,ALL");
        }

        /// <summary>
        /// Gets the command string.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>The command string</returns>
        private static string GetCommandString(IChannel channel)
        {
            // Compares ChannelType against each known channel class in turn. The first match wins,
            // and any unlisted type falls through to the CR form at the end.
            var sCommand = String.Empty;

            if (channel.ChannelType == typeof(SSTReplyChannel))
            {
                sCommand += string.Format(",MVR{0}", channel.ChannelID);
            }
            else if (channel.ChannelType == typeof(OBCReplyChannel))
            {
                sCommand += String.Format(",HVR{0}", channel.ChannelID);
            }
            else if (channel.ChannelType == typeof(WidebandNavigationChannel))
            {
                sCommand += String.Format(",N{0}", channel.ChannelID);
            }
            else if (channel.ChannelType == typeof(WidebandIndividualReplyChannel))
            {
                // The 0000 format zero-pads to four digits, so channel 7 becomes ,IR0007. CI below
                // is padded the same way.
                sCommand += String.Format(",IR{0:0000}", channel.ChannelID);
            }
            else if (channel.ChannelType == typeof(WidebandCommonInterrogateChannel))
            {
                sCommand += String.Format(",CI{0:0000}", channel.ChannelID);
            }
            else if (channel.ChannelType == typeof(AODCChannel))
            {
                // This token carries no channel ID.
                sCommand += String.Format(",HMAR");
            }
            else if (channel.ChannelType == typeof(HPR300ReplyChannel) ||
                    channel.ChannelType == typeof(HPR300InterrogateChannel))
            {
                // don't ask - protocol spec :S
                sCommand += String.Format(",HR3{0}", channel.ChannelID);
            }
            else if (channel.ChannelType == typeof(HPR400ReplyChannel) ||
                    channel.ChannelType == typeof(HPR400InterrogateChannel) ||
                    channel.ChannelType == typeof(AODCChannel))
            {
                // Now the HPR400 program settings
                string even_odd = "E";

                // Here the test is on the object's own class rather than on ChannelType.
                if (channel is HPR400ReplyChannel)
                {
                    // Even or odd comes from whether the enum's name contains EVEN. ChannelID % 10
                    // keeps only the last digit, so an odd channel with ID 23 gives ,HRO43.
                    if ((channel as HPR400ReplyChannel).ChannelEnum.ToString().Contains("EVEN"))
                    {
                        even_odd = "E";
                    }
                    else
                    {
                        even_odd = "O";
                    }

                    sCommand += String.Format(",HR{0}4{1}", even_odd, channel.ChannelID % 10);
                }
                else if ((channel as HPR400InterrogateChannel) != null)
                {
                    var HPR400InterrogateChannel = channel as HPR400InterrogateChannel;
                    if (HPR400InterrogateChannel != null)
                    {
                        // For an interrogate channel, the parity comes from the name of its paired
                        // HPR reply channel.
                        if (HPR400InterrogateChannel.HPRReplyChannel.ToString().Contains("EVEN"))
                        {
                            even_odd = "E";
                        }
                        else
                        {
                            even_odd = "O";
                        }
                    }

                    sCommand += String.Format(",HR{0}4{1}", even_odd, channel.ChannelID % 10);
                }
                else if ((channel as AODCChannel) != null)
                {
                    var aodcChannel = channel as AODCChannel;
                    if (aodcChannel != null)
                    {
                        if ((aodcChannel.ChannelID % 2 == 0))
                        {
                            even_odd = "E";
                        }
                        else
                        {
                            even_odd = "O";
                        }
                    }

                    sCommand += String.Format(",HR{0}", even_odd, channel.ChannelID);
                }
            }
            else
            {
                // Default form for every other channel type, zero-padded to four digits as in the
                // ADD,CR7000 example.
                sCommand += String.Format(",CR{0:0000}", channel.ChannelID);
            }

            return sCommand;
        }

        #endregion Private Methods
    }
}
