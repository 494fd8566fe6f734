/*
 * Builds and decodes the MS request for acoustic modem link settings on either the local
 * transceiver or a remote beacon. IsLocalCommand decides both which device's settings are read and
 * which fields may be sent. Local commands carry port, master mode, subframes missed and master
 * retries, while remote commands carry modem delay and telemetry scheme. A decoded reply is
 * applied first to the current settings and then to the desired settings of that same device,
 * reading every known field that appears.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using System;
using System.Text.RegularExpressions;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Command class that encapsulates the MS command - a Type IV command to set an acoustic link
    /// mode and parameters
    /// </summary>
    public class MS_Command : _TypeIV_Command
    {
        /// <summary>
        /// These options are shared by all the field patterns below. IgnoreCase lets each prefix
        /// match in either letter case.
        /// </summary>
        static RegexOptions s_eRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Multiline |
            RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;

        /// <summary>
        /// Each pattern captures the digits that follow a fixed prefix. Because of "\d*", a prefix
        /// with no digits still matches, with an empty capture.
        /// </summary>
        static Regex s_VersionRegex = new Regex(@"MV(?<Version>\d*)", s_eRegexOptions);

        static Regex s_DataDelayRegex = new Regex(@"DD(?<DataDelay>\d*)", s_eRegexOptions);

        static Regex s_ModemDelayRegex = new Regex(@"MD(?<ModemDelay>\d*)", s_eRegexOptions);

        static Regex s_UplinkDelayRegex = new Regex(@"UD(?<UplinkDelay>\d*)", s_eRegexOptions);

        static Regex s_TelemetrySchemeRegex = new Regex(@"TS(?<TelemetryScheme>\d*)", s_eRegexOptions);

        static Regex s_PortRegex = new Regex(@"P(?<Port>\d*)", s_eRegexOptions);

        static Regex s_MasterRetriesRegex = new Regex(@"MR(?<MasterRetries>\d*)", s_eRegexOptions);

        static Regex s_SubframesMissedRegex = new Regex(@"SM(?<Subframes>\d*)", s_eRegexOptions);

        static Regex s_ThresholdRegex = new Regex(@"THR(?<Threshold>\d*)", s_eRegexOptions);

        static Regex s_InterCharTimeRegex = new Regex(@"ICT(?<InterCharTime>\d*)", s_eRegexOptions);

        static Regex s_ForwardQRegex = new Regex(@"FQ(?<ForwardQ>\d*)", s_eRegexOptions);

        static Regex s_MultiUserRegex = new Regex(@"MU(?<MultiUser>\d*)", s_eRegexOptions);

        static Regex s_MasterModeRegex = new Regex(@"MST(?<MasterMode>\d*)", s_eRegexOptions);
        
        /// <summary>
        /// The buffer pattern captures digits, dots and slashes, so values such as "1.5" or "2/4"
        /// are taken whole.
        /// </summary>
        static Regex s_BufferRegex = new Regex(@"B(?<Size>[0-9./]+)", s_eRegexOptions);

        /// <summary>
        /// Constructor that takes a transceiver and an optional beacon for reply decoding.
        /// This command can be executed locally (<see cref="_Command.IsLocalCommand"/> == true)
        /// and using set (<see cref="CommandMode.Set"/>) and get (<see cref="CommandMode.Get"/>)
        /// </summary>
        /// <param name="iTransceiver">Transceiver instance</param>
        /// <param name="iBeacon">Optional beacon instance</param>
        /// <param name="bIsLocal">Is local command object</param>
        /// <param name="commandMode">Set or Get mode</param>
        public MS_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal,
            CommandMode commandMode = CommandMode.Set) :
            base(iTransceiver, iBeacon, bIsLocal, commandMode)
        {
        }

        /// <summary>
        /// Provides console notification of command properties being applied
        /// </summary>
        protected override void PublishCommandInformation()
        {
            // IModemProperties is returned directly here, so no cast is needed, unlike
            // DB_Command's as-cast.
            IModemProperties iProps = null;

            if (IsLocalCommand)
            {
                iProps = Transceiver.GetDesiredSettings();
                Transceiver.GetCurrentSettings();
            }
            else
            {
                iProps = Beacon.GetDesiredSettings();
                Beacon.GetCurrentSettings();
            }

            // Set parameters
            if (iProps.ArePropertiesModified(ModemPropertyModified.ModemDelay))
            {
                PublishCommandEvent(DeviceEvents.ModemDelay, iProps.ModemDelay.ToString());
            }

            if (iProps.ArePropertiesModified(ModemPropertyModified.TelemetryScheme))
            {
                PublishCommandEvent(DeviceEvents.ModemTelemetryScheme, iProps.TelemetryScheme.ToString());
            }

            if (iProps.ArePropertiesModified(ModemPropertyModified.Port))
            {
                PublishCommandEvent(DeviceEvents.ModemPort, iProps.Port.ToString());
            }

            if (iProps.ArePropertiesModified(ModemPropertyModified.MasterMode))
            {
                PublishCommandEvent(DeviceEvents.ModemMasterMode, iProps.MasterMode.ToString());
            }

            if (iProps.ArePropertiesModified(ModemPropertyModified.SubframesMissed))
            {
                PublishCommandEvent(DeviceEvents.ModemSubframesMissed, iProps.SubframesMissed.ToString());
            }
        }

        /// <summary>
        /// Gets the command mnemomic
        /// </summary>
        /// <returns>Protected member mnemonic</returns>
        protected override string GetCommandMnemonic()
        {
            return "<MS:";
        }

        /// <summary>
        /// Creates the command based on the sent parameters
        /// </summary>
        /// <returns>A formatted command string</returns>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            // False is always passed here, as in DB_Command.
            FormatLocalAndCheckForWakeup(ref sCommand, false);

            if (Mode.HasFlag(CommandMode.Set))
            {
                IModemProperties iProps = GetDesiredSettings();
                // Add command specifics and local or not
                string sModemCommand = "";
                // Each target gets only its own allowed fields, even if other properties are
                // marked modified. For example, a modified ModemDelay is left out of a local
                // command.
                if (IsLocalCommand)
                {
                    //Add the properties we know that can be sent to the local transceiver
                    if (iProps.ArePropertiesModified(ModemPropertyModified.Port))
                    {
                        sModemCommand += string.Format(",P{0}", iProps.Port);
                    }

                    if (iProps.ArePropertiesModified(ModemPropertyModified.MasterMode))
                    {
                        sModemCommand += string.Format(",MST{0}", iProps.MasterMode);
                    }

                    if (iProps.ArePropertiesModified(ModemPropertyModified.SubframesMissed))
                    {
                        sModemCommand += string.Format(",SM{0}", iProps.SubframesMissed);
                    }

                    if (iProps.ArePropertiesModified(ModemPropertyModified.MasterRetries))
                    {
                        sModemCommand += string.Format(",MR{0}", iProps.MasterRetries);
                    }
                }
                else
                {
                    //Add the properties we know that can be sent to the remote beacon
                    if (iProps.ArePropertiesModified(ModemPropertyModified.ModemDelay))
                    {
                        sModemCommand += string.Format(",MD{0}", iProps.ModemDelay);
                    }

                    if (iProps.ArePropertiesModified(ModemPropertyModified.TelemetryScheme))
                    {
                        sModemCommand += string.Format(",TS{0}", iProps.TelemetryScheme);
                    }
                }

                // For a local command the leading comma is removed, so the first field follows the
                // formatted mnemonic directly, as in "<MS:P2,MST1". A remote command keeps all its
                // commas, as in ",MD40,TS3".
                if (!string.IsNullOrEmpty(sModemCommand) && IsLocalCommand)
                {
                    sCommand += sModemCommand.Substring(1);
                }
                else
                {
                    sCommand += sModemCommand;
                }
            }

            return sCommand;
        }

        /// <summary>
        /// Gets the current settings from the unit under control (which could be the local
        /// transceiver or a remote beacon)
        /// </summary>
        /// <returns>Modem settings as reported by the unit under control</returns>
        protected IModemProperties GetCurrentSettings()
        {
            // A local command uses the transceiver's settings and a remote command uses the
            // beacon's.
            IModemProperties iProps = IsLocalCommand ? Transceiver.GetCurrentSettings() : Beacon.GetCurrentSettings();

            return iProps;
        }

        /// <summary>
        /// Gets the desired settings from the model
        /// </summary>
        /// <returns>Modem settings as configured by model</returns>
        protected IModemProperties GetDesiredSettings()
        {
            IModemProperties iProps = IsLocalCommand ? Transceiver.GetDesiredSettings() : Beacon.GetDesiredSettings();

            return iProps;
        }

        /// <summary>
        /// Decodes the command reply and applies new settings to the relevant model objects
        /// </summary>
        /// <param name="sReply">The reply from the unit under control</param>
        /// <param name="TimeStamp">Timestamp of the reply sentence</param>
        /// <returns>Sucess of decoding and application of parameters</returns>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bReplyDecoded = false;

            // The base reply check and a NoError payload must both pass before any setting is
            // changed.
            if (base.DecodeReply(sReply, TimeStamp) &&
                CheckReplyPayload(sReply) == PayloadContent.Ok)
            {
                IModemProperties iCurrentProps = GetCurrentSettings();

                if (iCurrentProps != null)
                {
                    bReplyDecoded = SetProperties(sReply, iCurrentProps);
                }

                IModemProperties iDesiredProps = GetDesiredSettings();

                if (iDesiredProps != null)
                {
                    // The value returned comes from the last SetProperties call, which always
                    // returns true. So decoding succeeds whenever either settings object is
                    // non-null.
                    bReplyDecoded = SetProperties(sReply, iDesiredProps);
                }
            }

            return bReplyDecoded;
        }

        /// <summary>
        /// Performs case insensitive parsing of the reply using the provided modem settings
        /// interface to store the result
        /// </summary>
        /// <param name="sReply">The reply sentence from the unit under control</param>
        /// <param name="iProps">The modem props to store the parsed sentence into</param>
        /// <returns>Success of parameter and property application</returns>
        protected bool SetProperties(string sReply, IModemProperties iProps)
        {
            bool bReturn = true;
            int nReply;

            // Each field is read on its own. A field that is missing or not an integer leaves the
            // matching property unchanged, so a partial reply only updates what it contains.
            if (int.TryParse(GetParam(sReply, ',', "P"), out nReply))
            {
                iProps.Port = nReply;
            }

            if (int.TryParse(GetParam(sReply, ',', "MST"), out nReply))
            {
                iProps.MasterMode = nReply;
            }

            if (int.TryParse(GetParam(sReply, ',', "SM"), out nReply))
            {
                iProps.SubframesMissed = nReply;
            }

            if (int.TryParse(GetParam(sReply, ',', "MR"), out nReply))
            {
                iProps.MasterRetries = nReply;
            }

            if (int.TryParse(GetParam(sReply, ',', "DD"), out nReply))
            {
                iProps.DataDelay = nReply;
            }

            if (int.TryParse(GetParam(sReply, ',', "MD"), out nReply))
            {
                iProps.ModemDelay = nReply;
            }

            if (int.TryParse(GetParam(sReply, ',', "UD"), out nReply))
            {
                iProps.UplinkDelay = nReply;
            }

            if (int.TryParse(GetParam(sReply, ',', "TS"), out nReply))
            {
                iProps.TelemetryScheme = nReply;
            }

            if (int.TryParse(GetParam(sReply, ',', "ICT"), out nReply))
            {
                iProps.InterCharacterTime = nReply;
            }

            // Always true. Parse failures are not reported to the caller.
            return bReturn;
        }

        /// <summary>
        /// ToString override
        /// </summary>
        /// <returns>Description of the command</returns>
        public override string ToString()
        {
            return string.Format("Configuring modem settings");
        }
    }
}
