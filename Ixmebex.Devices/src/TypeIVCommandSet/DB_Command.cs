/*
 * Builds and decodes the DB request, which carries one debug value, the modem setting sent as MOD.
 * The command works on the local transceiver's settings when it is a local command and on the
 * beacon's settings otherwise. CreateCommand only adds MOD in Set mode when the modem property is
 * marked modified. DecodeReply writes a parsed MOD value into both the current and the desired
 * settings of the same device.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using System;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Command class that encapsulates the DB command - a Type IV command to set SoftSonar
    /// debug settings
    /// </summary>
    public class DB_Command : _TypeIV_Command
    {
        /// <summary>
        /// Constructor that takes a transceiver and an optional beacon for reply decoding.
        /// This command can be executed locally (<see cref="_Command.IsLocalCommand"/> == true)
        /// and using set (<see cref="CommandMode.Set"/>) and get (<see cref="CommandMode.Get"/>)
        /// </summary>
        /// <param name="iTransceiver">Transceiver instance</param>
        /// <param name="iBeacon">Optional beacon instance</param>
        /// <param name="bIsLocal">Is local command object</param>
        /// <param name="commandMode">Set or Get mode</param>
        public DB_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal,
            CommandMode commandMode = CommandMode.Set) :
            base(iTransceiver, iBeacon, bIsLocal, commandMode)
        {
        }

        /// <summary>
        /// Provides console notification of command properties being applied
        /// </summary>
        protected override void PublishCommandInformation()
        {
            // Settings are cast with "as", so this stays null if the device's desired settings do
            // not implement IDBProperties.
            IDBProperties iDbProps = null;

            // A local command reads the transceiver's settings, and a remote one reads the
            // beacon's.
            if (IsLocalCommand)
            {
                iDbProps = Transceiver.GetDesiredSettings() as IDBProperties;
                Transceiver.GetCurrentSettings();
            }
            else
            {
                iDbProps = Beacon.GetDesiredSettings() as IDBProperties;
                Beacon.GetCurrentSettings();
            }

            // Set parameters
            if (iDbProps.ArePropertiesModified(DBPropertyModified.Modem))
            {
                // The console event is published only for a modified modem value, showing it as
                // its default string form.
                PublishCommandEvent(DeviceEvents.DebugModem, iDbProps.Modem.ToString());
            }
        }

        /// <summary>
        /// Gets the command mnemomic
        /// </summary>
        /// <returns>Protected member mnemonic</returns>
        protected override string GetCommandMnemonic()
        {
            return "<DB:";
        }

        /// <summary>
        /// Creates the command based on the sent parameters
        /// </summary>
        /// <returns>A formatted command string</returns>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            // False is passed here for every DB command, unlike SUB, which passes its inverted
            // active flag.
            FormatLocalAndCheckForWakeup(ref sCommand, false);

            if (Mode.HasFlag(CommandMode.Set))
            {
                // The desired settings come from the transceiver for a local command and from the
                // beacon otherwise. They are used here without a null check.
                IDBProperties dbProps = GetDesiredSettings();
                // Add command specifics and local or not
                string sDebugCommand = "";
                if (dbProps.ArePropertiesModified(DBPropertyModified.Modem))
                {
                    sDebugCommand += string.Format(",MOD{0}", dbProps.Modem);
                }

                // For a local command the leading comma is dropped, so the value follows the
                // formatted mnemonic directly, as in "<DB:MOD3". For a remote command it stays, as
                // in ",MOD3". An empty string changes nothing in either branch.
                if (!string.IsNullOrEmpty(sDebugCommand) && IsLocalCommand)
                {
                    sCommand += sDebugCommand.Substring(1);
                }
                else
                {
                    sCommand += sDebugCommand;
                }
            }

            return sCommand;
        }

        /// <summary>
        /// Gets the current debug settings from the unit under control
        /// </summary>
        /// <returns>Debug settings as reported by the unit under control</returns>
        protected IDBProperties GetCurrentSettings()
        {
            // The beacon's settings are read for a remote command and the transceiver's for a
            // local command. A result of null means the settings object does not implement
            // IDBProperties.
            IDBProperties iProps = IsLocalCommand ? Transceiver.GetCurrentSettings() as IDBProperties : Beacon.GetCurrentSettings() as IDBProperties;

            return iProps;
        }

        /// <summary>
        /// Gets the debug settings from the model as intended to configure
        /// </summary>
        /// <returns>Debug settings as configured by model</returns>
        protected IDBProperties GetDesiredSettings()
        {
            IDBProperties iProps = IsLocalCommand ? Transceiver.GetDesiredSettings() as IDBProperties : Beacon.GetDesiredSettings() as IDBProperties;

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

            // Settings change only if the base reply check passes and the payload check reports
            // NoError; otherwise false is returned and nothing is touched.
            if (base.DecodeReply(sReply, TimeStamp) &&
                CheckReplyPayload(sReply) == PayloadContent.Ok)
            {
                // Current settings are updated first, then desired, so both hold the same reported
                // value.
                IDBProperties iCurrentProps = GetCurrentSettings();

                if (iCurrentProps != null)
                {
                    // SetProperties always returns true, so the result is true whenever at least
                    // one of the two settings objects was found.
                    bReplyDecoded = SetProperties(sReply, iCurrentProps);
                }

                IDBProperties iDesiredProps = GetDesiredSettings();

                if (iDesiredProps != null)
                {
                    bReplyDecoded = SetProperties(sReply, iDesiredProps);
                }
            }

            return bReplyDecoded;
        }

        /// <summary>
        /// Performs case insensitive parsing of the reply using the provided debug settings
        /// interface to store the result
        /// </summary>
        /// <param name="sReply">The reply sentence from the unit under control</param>
        /// <param name="iProps">The debug props to store the parsed sentence into</param>
        /// <returns>Success of parameter and property application</returns>
        protected bool SetProperties(string sReply, IDBProperties iProps)
        {
            bool bReturn = true;
            int nReply;

            // Parse and set all the properties 
            if (int.TryParse(GetParam(sReply, ',', "MOD"), out nReply))
            {
                iProps.Modem = nReply;
            }

            // Always true. A failed parse is not passed back to the caller.
            return bReturn;
        }

        /// <summary>
        /// ToString override
        /// </summary>
        /// <returns>Description of the command</returns>
        public override string ToString()
        {
            return string.Format("Configuring Debug settings");
        }
    }
}
