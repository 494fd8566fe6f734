/*
 * Sends ARND to the addressed unit and stores the hex value from its reply as TransceiverKey in
 * current settings. AKEY_Command reads that value when it builds its command, so ARND must run
 * before AKEY. Nothing else in the settings is changed.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using Ixmebex.Acoustics;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;

namespace Devices
{
    /// <summary>
    /// Command to retrieve an encrypted key.
    /// </summary>
    public class ARND_Command : GDT_Command, IDisposable
    {
        /// <summary>
        /// Constructor for ARND command.
        /// </summary>
        /// <param name="GDTTransceiver">Transceiver on which to execute the command.</param>
        public ARND_Command(Transceiver_GDT GDTTransceiver)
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
            PublishCommandEvent(DeviceEvents.RequestingRandomNumber, string.Empty);
        }

        /// <summary>
        /// Creates an ARND command.
        /// </summary>
        /// <returns>ARND command string</returns>
        protected override string CreateCommand()
        {
            string sCommand = string.Empty;

            Transceiver_GDT GDTTransceiver = GetTransceiver();

            if (GDTTransceiver != null)
            {
                // For address 3 this is <ARND;A3> before byte stuffing.
                sCommand = m_DataFormatter.ByteStuff(string.Format("<ARND;A{0}>", GDTTransceiver.GetCurrentSettings().Address), true);
            }

            return sCommand;
        }

        /// <summary>
        /// Decode the response to this command.
        /// </summary>
        /// <param name="sReply">Response to the ARND command.</param>
        /// <returns>True or False indicating command successfully executed.</returns>
        protected override bool DecodeReply(string sReply)
        {
            bool IsDecodedSuccessfully = false;
            
            // A reply looks like <ARND;A3,value>, with a hex value and an optional hex checksum
            // after the closing bracket; the value may be empty and is then stored as empty.
            if (ARNDCommandParser.IsMatch(sReply))
            {
                Match match = ARNDCommandParser.Match(sReply);
                if (match != null)
                {
                    Transceiver_GDT GDTTransceiver = GetTransceiver();

                    if (GDTTransceiver != null)
                    {
                        int nAddress = -1;

                        // An empty address field leaves nAddress at 0, since TryParse sets it to 0
                        // on failure.
                        int.TryParse(match.Groups["Address"].Value, out nAddress);

                        // Only a reply for this transceiver's own address is taken; any other
                        // fails without storing a key.
                        if (GDTTransceiver.GetCurrentSettings().Address == nAddress)
                        {
                            GDTTransceiver.GetCurrentSettings().TransceiverKey = match.Groups["Key"].Value;
                            IsDecodedSuccessfully = true;
                        }
                    }
                }
            }

            return IsDecodedSuccessfully;
        }
        
        private static Regex ARNDCommandParser = new Regex(@"[<|{](?<Command>ARND);A(?<Address>\d*),(?<Key>[A-Fa-f0-9]*)[>|}](?<Checksum>[A-Fa-f0-9]*)",
                RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace);
    }
}
