/*
 * Defines the <MI command for a beacon, sent locally or remotely as the bIsLocal argument decides.
 * CreateCommand returns a fixed notice text, not a formatted request, and replies are judged
 * entirely by the base DecodeReply.
 */
using System;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Helpers;

namespace TypeIVCommandSet
{
    internal class MI_Command : _TypeIV_Command
    {
        public MI_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0) { }

        /////////////////////////////////////////////////////////////////////////////
        /// GetCommandMnemonic
        /// 
        /// Returns the string that defines the command mnemonic for the requests. (This 
        /// is the same for both local and remote commands).
        /////
        protected override string GetCommandMnemonic()
        {
            return "<MI";
        }

        public override string CreateCommand()
        {
            return String.Format("Command not yet implemented.");
        }

        public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
            return base.DecodeReply(sReply, TimeStamp);
        }
    }
}
