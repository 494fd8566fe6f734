/*
 * Sends the AKEY command, which carries a value that the native Combine routine produces from the
 * TransceiverKey stored by ARND, and reads the unit's PASS or FAIL verdict back into the
 * Authenticated setting. It must run after ARND on the same transceiver and after the address has
 * been set, because both the key and the address come from current settings. A failure while
 * building the command yields an empty command string rather than an exception.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.Acoustics;
using Ixmebex.DeviceManager.TransceiverInterface;

namespace Devices
{
    /// <summary>
    /// Command to send the key derived from the ARND reply.
    /// </summary>
    [Serializable]
    public class AKEY_Command : GDT_Command, IDisposable
    {
        /// <summary>
        /// Derives the key from the value returned by ARND.
        /// </summary>
        /// <param name="k2">Value returned by ARND</param>
        /// <param name="k3">Receives the derived key</param>
        [System.Runtime.InteropServices.DllImport("Atcn", EntryPoint = "?Combine@@YGXPAD0@Z", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern void Combine(string k2, StringBuilder k3);

        /// <summary>
        /// Derives the key from the value returned by ARND.
        /// </summary>
        /// <param name="k2">Value returned by ARND</param>
        /// <param name="k3">Receives the derived key</param>
        [System.Runtime.InteropServices.DllImport("Atcn", EntryPoint = "?Combine104@@YGXPAD0@Z", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern void Combine104(string k2, StringBuilder k3);

        /// <summary>
        /// Constructor for AKEY command.
        /// </summary>
        /// <param name="GDTTransceiver">Transceiver on which the command is to be executed</param>
        public AKEY_Command(Transceiver_GDT GDTTransceiver)
            : base(GDTTransceiver)
        {
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion


        /// <summary>
        /// override of the protected base class method.
        /// </summary>
        protected override void PublishCommandInformation()
        {
            PublishCommandEvent(DeviceEvents.GettingDecryption, string.Empty);
        }

        /// <summary>
        /// Create an AKEY command
        /// </summary>
        /// <returns>AKEY command string</returns>
        protected override string CreateCommand()
        {
            string sCommand = string.Empty;
            
            Transceiver_GDT GDTTransceiver = GetTransceiver();
            if (GDTTransceiver != null)
            {
                try
                {
                    string sEncryptedKey = GDTTransceiver.GetCurrentSettings().TransceiverKey;

                    // get the decryption key
                    StringBuilder sbDecryptedKey = new StringBuilder(500);
                    // Combine writes its result into the builder, which starts with room for 500
                    // characters.
                    Combine(sEncryptedKey, sbDecryptedKey);

                    // For address 3 the line has the form <AKEY;A3|result> before byte stuffing.
                    sCommand = string.Format(m_DataFormatter.ByteStuff(string.Format("<AKEY;A{0}|{1}>", 
                        GDTTransceiver.GetCurrentSettings().Address, sbDecryptedKey.ToString()), true));
                }
                catch (Exception ex)
                {
                    // Any exception, such as the native library failing to load, is logged and
                    // leaves sCommand empty.
                    WindowsEvent.Log(ex);
                }
            }

            return sCommand;
        }

        /// <summary>
        /// Decode the response to this command.
        /// </summary>
        /// <param name="sReply">Response to the AKEY command.</param>
        /// <returns>True or False indicating command successfully executed.</returns>
        protected override bool DecodeReply(string sReply)
        {
            bool IsDecodedSuccessfully = false;

            // The reply must carry AKEY and an address with PASS or FAIL straight after it, for
            // example <AKEY;A3PASS> followed by a hex checksum.
            if(ARNDCommandParser.IsMatch(sReply))
            {
                Match match = ARNDCommandParser.Match(sReply);
                if(match != null)
                {
                    Transceiver_GDT GDTTransceiver = GetTransceiver();
                    if (GDTTransceiver != null)
                    {
                        int nAddress = -1;
                        // TryParse leaves nAddress at 0 when the address field is empty, so such a
                        // reply counts only for a transceiver whose address is 0.
                        int.TryParse(match.Groups["Address"].Value, out nAddress);

                        // A reply for another address changes nothing and the command fails.
                        if (GDTTransceiver.GetCurrentSettings().Address == nAddress)
                        {
                            if (match.Groups["State"].Value == "PASS")
                            {
                                GDTTransceiver.GetCurrentSettings().Authenticated = true;
                                GDTTransceiver.PublishEvent(Ixmebex.Communication.DeviceEvents.ClassificationPass);

                                IsDecodedSuccessfully = true;
                            }
                            else
                            {
                                // FAIL clears Authenticated, publishes ClassificationFail and
                                // makes the command report failure, so Initialise stops before its
                                // final PV.
                                GDTTransceiver.GetCurrentSettings().Authenticated = false;
                                GDTTransceiver.PublishEvent(Ixmebex.Communication.DeviceEvents.ClassificationFail);
                            }
                        }
                    }
                }
            }

            return IsDecodedSuccessfully;
        }


        private static Regex ARNDCommandParser = new Regex(@"[<|{](?<Command>AKEY);A(?<Address>\d*)(?<State>PASS|FAIL).*[>|}](?<Checksum>[A-Fa-f0-9]*)",
            RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace);        
    }
}
