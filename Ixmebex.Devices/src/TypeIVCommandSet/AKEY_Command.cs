/*
 * Sends an authentication key to the transceiver and records whether it was accepted.
 * CreateCommand reads TransceiverKey from the transceiver settings, which ARND_Command fills from
 * its reply. It passes that key through the native Combine104 routine and appends the output after
 * PK. DecodeReply marks the transceiver as authenticated and adds the Authentication functionality
 * when the reply reports acceptance.
 */
using System;
using System.Linq;
using System.Text;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Communication;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using System.Runtime.InteropServices;

namespace TypeIVCommandSet
{
    /// <summary>
    /// This class provides the TransCeiver Key response
    /// </summary>
    public class AKEY_Command : _TypeIV_Command
    {
        /// <summary>
        /// Reply pattern, e.g. &gt;...,AKEY:3,KEY_ACCEPTED. The address and the comma before the
        /// result are optional, and only the three listed result words match.
        /// </summary>
        string m_sAKEYDecode = @">.*,(?<Command>AKEY:)(?<Address>\d+)?,?(?<AuthenticationResult>KEY_ACCEPTED|KEY_DECLINED|OK)\r?\n?";

        /// <summary>
        /// Native entry points in the Atcn library that take an input string and fill a
        /// caller-allocated StringBuilder; only Combine104 is called here.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("Atcn", EntryPoint = "?Combine@@YGXPAD0@Z", CharSet = CharSet.Ansi)]
        public static extern void Combine(string k2, StringBuilder k3);

        [System.Runtime.InteropServices.DllImportAttribute("Atcn", EntryPoint = "?Combine104@@YGXPAD0@Z", CharSet = CharSet.Ansi)]
        public static extern void Combine104(string k2, StringBuilder k3);

        /// <summary>
        /// Belongs to the transceiver only
        /// </summary>
        /// <param name="iTransceiver"></param>
        /// <param name="bIsLocal"></param>
        public AKEY_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {            
            // Hands the reply pattern to the base decoder; DecodeReply then matches through
            // CommandParser.
            ConfigureDecoder(m_sAKEYDecode);
        }

        protected override void PublishCommandInformation()
        {
            PublishCommandEvent(DeviceEvents.ChangingTransceiverKey, "");
        }

        /// <summary>
        /// Returns the command unqiue unterger part of the mnemonic
        /// </summary>
        /// <returns></returns>
        protected override string GetCommandMnemonic()
        {
            string sCommand = string.Empty;
           
            sCommand = String.Format(String.Format("<AKEY:"));
            // Here the local/wakeup formatting is applied inside GetCommandMnemonic, so every
            // caller of it receives the formatted prefix.
            FormatLocalAndCheckForWakeup(ref sCommand);

            return sCommand;
         
        }

        /// <summary>
        /// Builds the command string
        /// </summary>
        public override string CreateCommand()
        {
            string sCommand = string.Empty;
            // Without a transceiver the command stays an empty string.
            if (Transceiver != null)
            {
                try
                {
                    string sFactoryKey = Transceiver.GetCurrentSettings().TransceiverKey;
                    // The native call writes its output into this buffer, which is sized for 500
                    // characters.
                    StringBuilder b = new StringBuilder(500);
                    Combine104(sFactoryKey, b);
                    sCommand = String.Format(String.Format("{0}PK{1}", GetCommandMnemonic(), b.ToString()), true);
                }
                catch (Exception ex)
                {
                    // Any failure, such as the native library not loading or the settings being
                    // null, is logged, and an empty command string is returned.
                    WindowsEvent.Log(ex);
                }
            }

            return sCommand;
        }

        /// <summary>
        /// Parses the response string and determines success or not
        /// </summary>
        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            bool bResult = false;            

            if (base.DecodeReply(sReply, TimeStamp))            
                if (CheckReplyPayload(sReply) == PayloadContent.Ok)                    
                    if (CommandParser.IsMatch(sReply))
                    {
                        Match match = CommandParser.Match(sReply);
                        if (match != null)
                        {
                            // KEY_ACCEPTED and OK both count as acceptance; KEY_DECLINED leaves
                            // the result false and the settings untouched.
                            if (match.Groups["AuthenticationResult"].Value == "KEY_ACCEPTED" |
                                match.Groups["AuthenticationResult"].Value == "OK")
                            {
                                Transceiver.GetCurrentSettings().Authenticated = true;

                                // The Contains check stops Authentication from being added twice
                                // when acceptance is repeated.
                                if (!Transceiver.GetCurrentSettings().Functionality.Contains(Functionality.Authentication))
                                    Transceiver.GetCurrentSettings().Functionality.Add(Functionality.Authentication);

                                bResult = true;
                            }
                        }
                    }

            return bResult;
        }

        public override string ToString()
        {
            return String.Format("AKey");
        }
    }
}
