/*
 * Requests a random key from the transceiver and stores it in the transceiver settings as
 * TransceiverKey, where AKEY_Command later reads it to build its key command. A reply that fails
 * to decode removes the Authentication functionality.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Communication;
using Ixmebex.Helpers;
using System.Text.RegularExpressions;

namespace TypeIVCommandSet
{
    /// <summary>
    /// This class provide the Transceiver key response. It belongs to ITransceiver only.
    /// </summary>
    public class ARND_Command : _TypeIV_Command
    {
        /// <summary>
        /// Reply pattern, e.g. &gt;...,ARND:3,RNAB12cd gives the key AB12cd. The N after R is
        /// optional, and the key may be empty.
        /// </summary>
        string m_sARNDDecode = @">.*,(?<Command>ARND:)(?<Address>\d+)?,?RN?(?<RandomKey>[A-Za-z0-9]*)\r?\n?";

        /// <summary>
        /// [Constructor] Instantiates an instance of the ARND_Command
        /// </summary>
        /// <param name="iTransceiver"></param>
        /// <param name="bIsLocal"></param>
        public ARND_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {
            // Registers the pattern that DecodeReply reads back through CommandParser.
            ConfigureDecoder(m_sARNDDecode);
        }
         /// <summary>
        /// Returns the command unqiue unterger part of the mnemonic
        /// </summary>
        /// <returns></returns>
        protected override string GetCommandMnemonic()
        {
            return "<ARND:";
        }
        protected override void PublishCommandInformation()
        {
            this.PublishCommandEvent(DeviceEvents.GettingRandomKey, "");
        }
        /// <summary>
        /// Builds the command string
        /// </summary>
        public override string CreateCommand()
        {
            string sCommand = string.Empty;

            sCommand = String.Format(String.Format("<ARND:"));
            // The local/wakeup formatting is applied here, not in GetCommandMnemonic, so the
            // mnemonic on its own stays unformatted.
            FormatLocalAndCheckForWakeup(ref sCommand);
            
            return sCommand;
        }

        /// <summary>
        /// Parses the repsonse and returns success or not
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
                            // An empty key group still counts as success and overwrites the stored
                            // key with an empty string.
                            this.Transceiver.GetCurrentSettings().TransceiverKey = match.Groups["RandomKey"].Value;
                            bResult = true;
                        }
                    }

            // Every failed decode, including a base or payload rejection, removes Authentication
            // from the functionality list; the Authenticated flag that AKEY sets is not touched
            // here.
            if (bResult == false)
            {
                this.Transceiver.GetCurrentSettings().Functionality.Remove(
                            Functionality.Authentication);
            }

            return bResult;
        }

        public override string ToString()
        {
            return String.Format("ARnd");
        }
    }
}
