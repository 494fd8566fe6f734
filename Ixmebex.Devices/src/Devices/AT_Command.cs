/*
 * Asks the addressed unit for its attitude with AT. When the reply carries roll and pitch, it
 * turns them into a pitch-and-roll observation broadcast through the transceiver. Roll and pitch
 * arrive as four hex digits each, are read as signed 16-bit values and are divided by 14.1083. A
 * second reply form, carrying pressure and temperature, is accepted as success without producing
 * an observation, and roll-pitch replies for another address are not decoded.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Devices
{
    /// <summary>
    /// Command to retrieve pitch and roll information.
    /// </summary>
    [Serializable]
    public class AT_Command : GDT_Command, IDisposable
    {
        /// <summary>
        /// Constructor for AT command.
        /// </summary>
        /// <param name="GDTTransceiver">Transceiver on which to execute the command.</param>
        public AT_Command(Transceiver_GDT GDTTransceiver)
            : base(GDTTransceiver)
        {
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion

        /// <summary>
        /// override of protected base class method.
        /// </summary>
        protected override void PublishCommandInformation()
        {
        }

        /// <summary>
        /// Creates an AT command.
        /// </summary>
        /// <returns>AT command string</returns>
        protected override string CreateCommand()
        {
            string sCommand = string.Empty;

            Transceiver_GDT GDTTransceiver = GetTransceiver();

            if (GDTTransceiver != null)
            {
                // For address 3 this is <AT;A3> before byte stuffing.
                sCommand = m_DataFormatter.ByteStuff(string.Format("<AT;A{0}>", GDTTransceiver.GetCurrentSettings().Address), true);
            }

            return sCommand;
        }


        /// <summary>
        /// Decode the response to this command.
        /// </summary>
        /// <param name="sReply">Response to the AT command.</param>
        /// <returns>True or False indicating command successfully executed.</returns>
        protected override bool DecodeReply(string sReply)
        {
            bool IsDecodedSuccessfully = false;

            if ((sReply != null) && (sReply != string.Empty))
            {
                if (ATReplyParser.IsMatch(sReply))
                {
                    Match match = ATReplyParser.Match(sReply);

                    if (match != null)
                    {
                        Transceiver_GDT GDTTransceiver = GetTransceiver();

                        if (GDTTransceiver != null)
                        {
                            try
                            {
                                // The pattern allows a single digit, so only addresses 0 to 9 can
                                // match.
                                int nAddress = int.Parse(match.Groups["Address"].Value);

                                if (nAddress == (int)GDTTransceiver.GetCurrentSettings().Address)
                                {
                                    // Parsed in base 16 as two's complement, so 0100 gives 256 and
                                    // FF00 gives -256; the AX field is roll and the AY field is
                                    // pitch.
                                    Int16 Roll = Convert.ToInt16(match.Groups["Roll"].Value, 16);
                                    Int16 Pitch = Convert.ToInt16(match.Groups["Pitch"].Value, 16);

                                    Ixmebex.Observations.IPitchRollObs pitchRollObservable = new Ixmebex.Observations.PitchRollObs();
                                    pitchRollObservable.AttitudeType = Ixmebex.Observations.AttitudeType.PitchAndAbsoluteRoll;
                                    pitchRollObservable.SourceUID = GetTransceiver().GetDeviceInstanceUID();
                                    // Stamped with the PC time at decode, not with a time from the
                                    // unit.
                                    pitchRollObservable.TimeStamp = PCInstrumentTime.Now;
                                    // 256 becomes about 18.15 and -256 about -18.15.
                                    pitchRollObservable.Roll = Roll / 14.1083;  // Convert to degrees. 2^16 / 360 = 14.1083
                                    pitchRollObservable.Pitch = Pitch / 14.1083; // Convert to degrees. 2^16 / 360 = 14.1083

                                    Ixmebex.DeviceManager.Interface.DeviceObservationEventArgs observationsEventArgs =
                                        new Ixmebex.DeviceManager.Interface.DeviceObservationEventArgs(new List<Ixmebex.Observations.IDataItem> { pitchRollObservable });

                                    GetTransceiver().BroadcastObservations(observationsEventArgs);

                                    IsDecodedSuccessfully = true;
                                }
                            }
                            catch (Exception e)
                            {
                                // A parse or conversion failure is logged and the reply counts as
                                // not decoded.
                                WindowsEvent.Log(e.ToString());
                            }
                        }
                    }
                }
                else if (ATReplyLBLParser.IsMatch(sReply))
                {
                    // A reply with P and T fields, holding signed decimal pressure and
                    // temperature, counts as success; its values are not read and no observation
                    // is sent.
                    Match match = ATReplyLBLParser.Match(sReply);

                    if (match != null)
                    {
                        IsDecodedSuccessfully = true;
                    }
                }
            }

            return IsDecodedSuccessfully;
        }
        
        /// <summary>
        /// Both patterns accept '&lt;', '{' or '|' as brackets and ignore anything after the
        /// closing one.
        /// </summary>
        private static Regex ATReplyParser = new Regex(@"[<|{](?<Command>AT;)A(?<Address>[0-9])AX(?<Roll>[A-Fa-f0-9]{4})AY(?<Pitch>[A-Fa-f0-9]{4})[>|}].*",
                RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static Regex ATReplyLBLParser = new Regex(@"[<|{](?<Command>AT;)A(?<Address>[0-9])P(?<Pressure>[-+]?[0-9]*\.?[0-9]*)T(?<Temperature>[-+]?[0-9]*\.?[0-9]*)[>|}].*",
                RegexOptions.Compiled | RegexOptions.CultureInvariant);
    }
}
