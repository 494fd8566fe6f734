/*
 * Requests the transceiver's firmware version and, when the reply decodes, stores the version
 * string on the transceiver object.
 */
using System;
using System.Text.RegularExpressions;

namespace TypeIVCommandSet {
    public class FV_Command : _TypeIV_Command {
        /// <summary>
        /// FirmwareVersion takes everything from the first digit after FV up to the last ",PV" that
        /// is followed by a number, so a reply containing "FV1.2.3,PV2.5" gives "1.2.3" and
        /// ProtocolVersion "2.5".
        /// </summary>
        private string sFVDecode = @"FV(?<FirmwareVersion>\d.*),PV(?<ProtocolVersion>[-+]?[0-9]*\.?[0-9]+)";

        protected override string GetCommandMnemonic() {
            return "<FV:";
        }

        public FV_Command()
            : base() {
            m_bCheckAddress = false;
            ConfigureDecoder(this.sFVDecode);
        }

        public FV_Command(Ixmebex.DeviceManager.TransceiverInterface.ITransceiver iTransceiver, Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon, bool bIsLocal)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Direct, 0) {
            m_bCheckAddress = false;
            ConfigureDecoder(sFVDecode);
        }

        public override string CreateCommand() {
            string sCmd = GetCommandMnemonic();
            this.FormatLocalAndCheckForWakeup(ref sCmd);
            return sCmd;
        }

        public override bool DecodeReply(string sReply, Ixmebex.Helpers.InstrumentTime TimeStamp) {
            bool bSuccess = false;

            // The base decode, the payload check and the version pattern must all succeed; if any
            // fails, FirmwareVersion keeps its earlier value and false is returned.
            if (base.DecodeReply(sReply, TimeStamp) &&
                this.CheckReplyPayload(sReply) == PayloadContent.Ok && this.CommandParser.IsMatch(sReply) == true) {
                Match match = CommandParser.Match(sReply);
                Transceiver.FirmwareVersion = match.Groups["FirmwareVersion"].Value;
                bSuccess = true;
            }

            return bSuccess;
        }

        public override string ToString() {
            return string.Format("Firmware Version");
        }
    }
}
