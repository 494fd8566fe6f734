/*
 * Sends the bare GS request and decodes the reply that identifies a Type IV beacon: its TCAP and
 * TYPE numbers, its address, whether a release is fitted, and its sensor list. If the command was
 * built with a beacon, DecodeReply writes these values straight into that beacon's current and
 * desired settings. Without a beacon, it builds a fresh LPTBeaconProperties, which
 * IdentifiedProperties hands back. On both paths the signal type comes from AcousticHelper's
 * default for the decoded address, and TypeNumber falls back to -1 when the reply has no TYPE
 * field.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using System;
using System.Text.RegularExpressions;

namespace TypeIVCommandSet
{
    /// <summary>
    /// Obtains values for the modifiable parameters within the command set of this instrument.
    /// </summary>
    public class GS_Command : _TypeIV_Command
    {
        #region Private members

        /// <summary>
        /// Contains the actual beacon properties retrieved during command set identification.
        /// Can be set to null to indicate that the command set identification wasn't successful.
        /// </summary>
        private LPTBeaconProperties m_beaconProperties;

        private static RegexOptions s__RegexOptions = RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
        /// <summary>
        /// Captures the digits after TCAP, so TCAP12 gives 12; TYPE works the same way.
        /// </summary>
        private static readonly Regex m_TCAPRegex = new Regex(@"(TCAP(?<TCAP>\d+))", s__RegexOptions);
        private static readonly Regex m_TYPERegex = new Regex(@"(TYPE(?<TYPE>\d+))", s__RegexOptions);
        /// <summary>
        /// Matches RL anywhere in the reply; DecodeReply consults it only after an address has been
        /// found.
        /// </summary>
        private static readonly Regex m_RELEASERegex = new Regex(@"((?<RELEASE>RL))", s__RegexOptions);
        /// <summary>
        /// Takes the digits straight after GS:, so a reply starting GS:1234 yields address 1234.
        /// </summary>
        private static readonly Regex m_ADDRRegex = new Regex(@"(GS:(?<ADDRESS>\d+))", s__RegexOptions);

        #endregion Private members

        #region Accessors

        /// <summary>
        /// TCAP keeps its earlier value when a reply has no TCAP field, whereas TypeNumber is reset
        /// to -1 on every valid reply before TYPE is searched for.
        /// </summary>
        public int TCAP { get; set; }
        public int TypeNumber { get; set; }

        #endregion Accessors

        #region Creation and Decoding

        /// <summary>
        /// Gets or sets the transceiver to use in this command.
        /// </summary>
        /// <param name="iTransceiver">Ixmebex.DeviceManager.TransceiverInterface.ITransceiver</param>
        /// <param name="bIsLocal">bool</param>
        /// <param name="sAddress">String</param>
        /// <param name="bUseTS9Telemetry">Boolean</param>
        /// <param name="freqBand">
        /// Frequency band of the command. 
        /// This parameter overrides the default NB operating frequency.
        /// If not specified, NB operating frequency will apply by default.
        /// </param>
        public GS_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver, bool bIsLocal, string sAddress, bool bUseTS9Telemetry, Frequency_Band freqBand = Frequency_Band.MF) : base(iTransceiver, bIsLocal, sAddress, freqBand)
        {
            // Passes no beacon to the base, which pairs with the identification path in
            // DecodeReply that fills IdentifiedProperties.
            UseTs9Telemetry = bUseTS9Telemetry;
        }

        /// <summary>
        /// [Multi-Band Support] - Identification helper
        /// </summary>
        /// <param name="iTransceiver"></param>
        /// <param name="iBeacon">LPT beacon</param>
        /// <param name="bIsLocal"></param>
        /// <param name="sAddress"></param>
        /// <param name="bUseTS9Telemetry">Boolean</param>
        /// <param name="freqBand">
        /// When *not* specified, uses the beacon config to infer the frequency band.
        /// For all other usage scenarios, this parameter overrides using the beacon setting.
        /// </param>
        public GS_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver,
            Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, 
            bool bIsLocal, 
            string sAddress, 
            bool bUseTS9Telemetry,
            Frequency_Band freqBand = Frequency_Band.MF)
            : base(iTransceiver, iBeacon, bIsLocal, sAddress, freqBand)
        {
            // With a beacon, a decoded reply updates that beacon's stored settings, and
            // IdentifiedProperties stays null.
            UseTs9Telemetry = bUseTS9Telemetry;
        }

        /// <summary>
        /// Returns the mnemonic of this command
        /// </summary>
        /// <returns>String</returns>
        protected override string GetCommandMnemonic()
        {
            return "<GS:";
        }

        /// <summary>
        /// Builds the command
        /// </summary>
        public override string CreateCommand()
        {
            string sCommand = GetCommandMnemonic();

            // Only the mnemonic is sent; every value comes back in the reply and nothing is set on
            // the beacon.
            FormatLocalAndCheckForWakeup(ref sCommand);

            return sCommand;
        }

        /// <summary>
        /// Decodes the reply of this command
        /// </summary>
        /// <param name="sReply">String - the reply to be decoded</param>
        /// <returns>False indicates failure to decode the reply</returns>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bDecoded = false;

            // decode the superclass part of this reply
            if (base.DecodeReply(sReply, TimeStamp) && CheckReplyPayload(sReply) == PayloadContent.Ok)
            {
                // Assume some Type IV is there.
                TypeNumber = -1;

                if (m_TCAPRegex.IsMatch(sReply))
                {
                    TCAP = Convert.ToInt32(m_TCAPRegex.Match(sReply).Groups["TCAP"].Value);
                }

                if (m_TYPERegex.IsMatch(sReply))
                {
                    TypeNumber = Convert.ToInt32(m_TYPERegex.Match(sReply).Groups["TYPE"].Value);
                }

                // Assume we have a LPTBeacon to work with.
                if (Beacon != null)
                {
                    // Both settings objects receive identical values, so current and desired agree
                    // after identification.
                    var storedCurrentProperties = Beacon.GetCurrentSettings() as LPTBeaconProperties;
                    var storedDesiredProperties = Beacon.GetDesiredSettings() as LPTBeaconProperties;

                    if (m_ADDRRegex.IsMatch(sReply))
                    {
                        var nAddress = Convert.ToInt32(m_ADDRRegex.Match(sReply).Groups["ADDRESS"].Value);
                        var sigType = AcousticHelper.GetDefaultWidebandSignalTypeBasedOnAddress(nAddress);

                        // Both addresses take their frequency band from the stored current
                        // settings, not from this command's band.
                        storedCurrentProperties.Address = new Beacon_Address(nAddress, sigType, storedCurrentProperties.FrequencyBand);
                        storedDesiredProperties.Address = new Beacon_Address(nAddress, sigType, storedCurrentProperties.FrequencyBand);

                        // The release flag is only ever set here, never cleared, so a reply
                        // without RL leaves ReleaseFitted as it was.
                        if (m_RELEASERegex.IsMatch(sReply))
                        {
                            storedCurrentProperties.ReleaseFitted = ReleaseType.Standard;
                            storedDesiredProperties.ReleaseFitted = ReleaseType.Standard;
                        }
                    }

                    // The sensor list is parsed once for each settings object, each time from the
                    // whole reply.
                    if (FS_Command.s__SensorParser.IsMatch(sReply))
                    {
                        storedCurrentProperties.Sensors = FS_Command.GetSensorDataList(sReply);
                        storedDesiredProperties.Sensors = FS_Command.GetSensorDataList(sReply);
                    }

                    // BeaconType is written even when the reply has no TYPE field, in which case
                    // both settings receive -1.
                    storedCurrentProperties.BeaconType = TypeNumber;
                    storedDesiredProperties.BeaconType = TypeNumber;
                }
                else
                {
                    // Fill a properties structure with details found in this reply
                    m_beaconProperties = PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>(GetDeviceUID());

                    if (m_ADDRRegex.IsMatch(sReply))
                    {
                        var nAddress = Convert.ToInt32(m_ADDRRegex.Match(sReply).Groups["ADDRESS"].Value);
                        var sigType = AcousticHelper.GetDefaultWidebandSignalTypeBasedOnAddress(nAddress);

                        // Here the band is this command's own FrequencyBand, which is NB unless
                        // the constructor was given another.
                        m_beaconProperties.Address = new Beacon_Address(nAddress, sigType, this.FrequencyBand);

                        if (m_RELEASERegex.IsMatch(sReply))
                        {
                            m_beaconProperties.ReleaseFitted = ReleaseType.Standard;
                        }
                    }

                    if (FS_Command.s__SensorParser.IsMatch(sReply))
                    {
                        m_beaconProperties.Sensors = FS_Command.GetSensorDataList(sReply);
                    }

                    m_beaconProperties.BeaconType = TypeNumber;
                }

                bDecoded = true;
            }

            return bDecoded;
        }
        #endregion Creation and Decoding

        /// <summary>
        /// Returns the complete settings that can be used to create the user interface.
        /// </summary>
        /// <returns></returns>
        public LPTBeaconProperties IdentifiedProperties()
        {
            return m_beaconProperties;
        }
    }
}
