/*
 * Builds and sends the SMS command that carries a custom payload to a beacon, and hands every SMS
 * reply to subscribers of the static ExternalSmsCommandHandler. CreateCommand calls the overridden
 * FormatLocalAndCheckForWakeup to add the beacon address, wake-up tones, telemetry modes, reply
 * channels and sequence number, then appends the port and payload. When a four-character global
 * payload is configured and the beacon is not SMS-tracking, that payload is sent instead and
 * telemetry is rewritten to TS9. The static flags carry that choice to the next decoded reply and
 * are shared by all instances, so CreateCommand must run before the matching DecodeReply.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Issues the <SMS:> command.
    /// Ask the beacon to reply to a manfacturer specific command
    /// </summary>
    public class SMS_Command : _TypeIV_Command
    {
        /// <summary>
        /// Static, so one subscriber list receives replies decoded by every SMS_Command instance.
        /// </summary>
        public static SuperDelegate ExternalSmsCommandHandler = new SuperDelegate("SMS Reply Delegate");

        /// <summary>
        /// Cleared on every decoded SMS reply, then set only when the reply contains RDA1 after a
        /// global-payload send.
        /// </summary>
        public static bool RDARECEIVEDINTS9 = false;
        /// <summary>
        /// Records whether the last CreateCommand of any instance sent the global payload. The next
        /// DecodeReply reads it.
        /// </summary>
        private static bool WASTS9TRANSMISSION = false;

        /// <summary>
        /// Contructor from inheritance
        /// </summary>
        public SMS_Command()
        {
        }


        /// <summary>
        /// Constructor for SMS command
        /// </summary>
        /// <param name="instrumentTime">The PCInstrumentTime to execute at</param>
        /// <param name="iTransceiver">The interface to the Transceiver.</param>
        /// <param name="iBeacon">Contains data relating to the beacon.</param>
        /// <param name="bIsLocal">Indicated if we are communicating with a local or a remote beacon</param>
        /// <param name="sPayload">The Payload</param>
        /// <param name="itc">Time converter for the instrument</param>
        /// <param name="interrogateChannel">An interrogation/navigation channel</param>
        /// <param name="replyChannels">The reply channels to command to setup the reply</param>
        public SMS_Command(PCInstrumentTime instrumentTime, ITransceiver iTransceiver, IBeacon iBeacon,
            bool bIsLocal, string sPayload, ITimeConverter itc,
            IChannel interrogateChannel, List<IReplyChannelInfo> replyChannels, CommandMode commandMode = CommandMode.Undefined, ushort nTelemetryEventId = 0)
            : base(iTransceiver, iBeacon, bIsLocal, commandMode, nTelemetryEventId)
        {
            m_sPayload = string.Copy(sPayload);
            m_instrumentTime = instrumentTime;
            m_iTimeConverter = itc;
            m_nRetries = 1;
            m_interrogateChannel = interrogateChannel;
            m_replyChannels = replyChannels;
        }

        #region IDeviceCommand functions

        protected override string GetCommandMnemonic()
        {
            return "<SMS:";
        }

        public override string CreateCommand()
        {
            var sCommand = GetCommandMnemonic();

            FormatLocalAndCheckForWakeup(ref sCommand);

            // Requires a beacon, since its SMS port is read directly. For example, port 3 yields
            // P3.
            var sPort = string.Format("P{0}", Beacon.GetCurrentSettings().SMSPort);

            // Get the Global Payload from Topside Settings
            var globalPayload = Transceiver.GetCurrentSettings().SmsGlobalPayload;
            // Reset on every build so that an earlier global-payload send does not carry over into
            // this command's reply handling.
            WASTS9TRANSMISSION = false;

            // The global payload is used only when it is exactly four characters long and the
            // beacon has SMS tracking disabled. Otherwise the command's own payload is sent.
            if (!string.IsNullOrEmpty(globalPayload) && (globalPayload.Length == 4) && !Beacon.GetCurrentSettings().SmsTrackingEnabled)
            {
                WASTS9TRANSMISSION = true;
                // Regex.Replace rewrites every TS followed by digits, including the one inside
                // RTS, so ;TS1;RTS0 becomes ;TS9;RTS9. With port 3 and payload ABCD, the tail is
                // ,P3,C2,A0,R1,B0|ABCD.
                sCommand = System.Text.RegularExpressions.Regex.Replace(sCommand, @"TS\d+", "TS9") +
                        string.Format(",{0},C2,A0,R1,B0|{1}", sPort, globalPayload);
            }
            else
            {
                sCommand += string.Format(",{0},C2,A0,R1,B0|{1}", sPort, m_sPayload);
            }

            return sCommand;
        }

        protected override void FormatLocalAndCheckForWakeup(ref string sCommand, bool bForceNoWakeup = false)
        {
            // Any exception during formatting is logged and swallowed, which leaves sCommand as
            // built up to that point.
            try
            {
                // Local commands get no addressing, wake-up or telemetry fields, only the optional
                // transceiver prefix below.
                if (!IsLocalCommand)
                {
                    if (Beacon != null)
                    {


                        // The channel type comes from the command's interrogate channel, while the
                        // ID written comes from the beacon's InterrogateChannel.
                        bool navigationChannel = (m_interrogateChannel.ChannelType == typeof(WidebandNavigationChannel));
                        bool widebandCI = (m_interrogateChannel.ChannelType == typeof(WidebandCommonInterrogateChannel));

                        // Format for remote operation.
                        if (navigationChannel)
                        {
                            sCommand += string.Format("N{0}", Beacon.InterrogateChannel.ChannelID);
                        }
                        else if (widebandCI)
                        {
                            sCommand += string.Format("CI{0}", Beacon.InterrogateChannel.ChannelID);
                        }
                        else if ((Beacon.Address.ChannelInformation != null) &&
                            (Beacon.Address.ChannelInformation is Type4QuickSet))
                        {
                            // Quick-set addresses are written by their Value. Other addresses use
                            // their own string form.
                            sCommand += string.Format("{0}", Beacon.GetCurrentSettings().Address.Value);
                        }
                        else
                        {
                            sCommand += string.Format("{0}", Beacon.GetCurrentSettings().Address);
                        }

                        if (!bForceNoWakeup)
                        {
                            //Wakeup Tone Section
                            List<int> wakeups = GetWakeups();
                            // Tones are added only when WakeupToneControl reports them needed for
                            // this beacon at the current time. Each frequency becomes its own ;W
                            // field.
                            if (WakeupToneControl.WakeupToneRequiredTelemetry(
                                                        Beacon.GetDeviceInstanceUID(),
                                                        PCInstrumentTime.Now,
                                                        Beacon))
                            {
                                foreach (int frequency in wakeups)
                                {
                                    sCommand += String.Format(";W{0}", frequency);
                                }
                            }
                        }

                        // Add the telemetry modes
                        sCommand += string.Format(";TS{0};RTS{1}", Convert.ToInt32(Beacon.TransmitTelemetry),
                                            Convert.ToInt32(Beacon.ReceiveTelemetry));

                        //Send spatial correlation and per beacon reply channel
                        if (m_replyChannels != null)
                        {
                            // Each reply channel is written as ;IR, or as ;N when the interrogate
                            // channel is a navigation channel. ;SXC follows any channel that needs
                            // spatial correlation, provided the protocol supports it per channel.
                            foreach (IReplyChannelInfo reply in m_replyChannels)
                            {
                                if (!navigationChannel)
                                {
                                    sCommand += string.Format(";IR{0}", reply.Channel.ChannelID);
                                }
                                else
                                {
                                    sCommand += string.Format(";N{0}", reply.Channel.ChannelID);
                                }
                                //send spatial correlation if requiered and valid to do so
                                if (reply.SpatialCorrelationRequired &&
                                    ValidOptionForProtocolVersion(Transceiver,ProtocolOptions.SXCPerChannelParameter))
                                {
                                    sCommand += ";SXC";
                                }
                            }
                        }
                        else
                        {
                            //send spatial correlation if requiered and valid to do so
                            if (Beacon.GetCurrentSettings().RequiresSpatialCorrelation &&
                                 ValidOptionForProtocolVersion(Transceiver,ProtocolOptions.SXCPerChannelParameter))
                            {
                                sCommand += ";SXC";
                            }
                        }

                        // The inherited m_nTelemetryEventID closes the addressing section as the
                        // SQ field.
                        sCommand += string.Format(",SQ{0}", m_nTelemetryEventID);
                    }
                    else
                    {
                        // With no beacon object, the discovered address is used, with fixed
                        // wake-ups and both telemetry modes set to 1.
                        sCommand += m_sDiscoveredBeaconAddress;
                        sCommand += ";W1;W2";
                        sCommand += ";TS1;RTS1";
                    }
                }

                //Changes for RDOR700 and RWEB780 With The Addition of Transceiver UID being Sent
                if (Transceiver != null)
                {
                    if (Transceiver.GetCurrentSettings() != null)
                    {
                        if (!string.IsNullOrEmpty(Transceiver.GetCurrentSettings().TransceiverID))
                        {
                            var sTransceiverID = Transceiver.GetCurrentSettings().TransceiverID;

                            var sTemporaryCommand = string.Empty;

                            // The first < is removed and the command is re-prefixed, so <SMS:12...
                            // with transceiver ID 5 becomes <U5,SMS:12.... A command with no <
                            // makes Remove throw, and the catch logs it.
                            sCommand = sCommand.Remove(sCommand.IndexOf("<", StringComparison.Ordinal), 1);

                            sTemporaryCommand = string.Format("<U{0:0},{1}", sTransceiverID, (object)sCommand);

                            sCommand = sTemporaryCommand;

                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                WindowsEvent.Log(Ex);
            }
        }

        public override bool Execute()
        {
            bool executed = false;

            if (Transceiver != null)
            {
                // Execute if the transceiver can operate this protocol
                if (ValidOptionForProtocolVersion(Transceiver, ProtocolOptions.SMS))
                {
                    InstrumentTime instrumentTime =
                        m_iTimeConverter.ConvertToInstrumentTime(m_instrumentTime, Transceiver.TimestampOriginatorUID);

                    // After a supported run, the firmware alarm is cleared, undoing any earlier
                    // raise from the branch below.
                    executed = Execute(instrumentTime);

                    // clear the firmware alarm
                    Transceiver.PublishAlarm(Ixmebex.Communication.DeviceAlarms.TransceiverNotOperatingCorrectFirmware, Ixmebex.Communication.DeviceAlarmState.Cleared);

                }
                else
                {
                    //  Not valid so raise the alarm and just indicate that this has executed
                    Transceiver.PublishAlarm(Ixmebex.Communication.DeviceAlarms.TransceiverNotOperatingCorrectFirmware,
                        Ixmebex.Communication.DeviceAlarmState.Published,
                        new List<string>() { "Transceiver", "1.13" });

                    executed = true;
                }
            }

            return executed;
        }

        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            // looking for reply of the form: #MGA:674473,TA2:A2,SMS:LK0004

            if (!sReply.Contains("SMS"))
            {
                // Replies without SMS belong to other commands. Every reply that does contain it
                // returns true below, whatever its content.
                return false;
            }

            // An SMS:FL reply marks the transceiver settings as needing re-authentication.
            // Decoding still continues and succeeds.
            if (sReply.Contains("SMS:FL"))
            {
                if (Transceiver != null)
                {
                    if (Transceiver.GetCurrentSettings() != null)
                    {
                        Transceiver.GetCurrentSettings().NeedsReAuthentication = true;
                    }
                }
            }

            // The RDA flag is cleared first so it reflects only this reply. It is set only when
            // the last build used the global payload.
            RDARECEIVEDINTS9 = false;
            if (WASTS9TRANSMISSION && sReply.Contains("RDA1"))
            {
                RDARECEIVEDINTS9 = true;
            }

            // Subscribers get a null sender and the raw reply with the transceiver UID. The UID is
            // null when no transceiver is attached.
            ExternalSmsCommandHandler.Fire(null, new SMSEventArgs(Transceiver?.GetTransceiverUID(), sReply));
            return true;
        }


        public override string ToString()
        {
            return "executing SMS";
        }

        #endregion IDeviceCommand functions

        #region Private Members

        private readonly PCInstrumentTime m_instrumentTime;
        private readonly ITimeConverter m_iTimeConverter;
        /// <summary>
        /// Decides between the ;N and ;IR forms and between the N and CI address prefixes. It must
        /// be non-null for remote commands that have a beacon.
        /// </summary>
        private IChannel m_interrogateChannel;
        private List<IReplyChannelInfo> m_replyChannels;
        private string m_sPayload = string.Empty;

        #endregion Private Members
    }
}
