using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using System.Threading;

namespace TypeIVCommandSet
{
    public class UNLK_Command : _TypeIV_Command
    {
        public UNLK_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal)
            : base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
        {

        }

        protected override string GetCommandMnemonic()
        {
            return "<UNLK\r\n";
        }

        public override string CreateCommand()
        {
            string sCommand = this.GetCommandMnemonic();

            return sCommand;
        }

        public override bool Execute()
        {
            bool bOK = false;
            if (this.Transceiver != null)
            {
				DataBuffer buffer = null;

				Thread.Sleep(100);
				this.Transceiver.TransmitReceive("<PPRUNLOCK_CODE\r\n", 0, 0, out buffer, 0, m_bCheckAddress, InstrumentTime.MinValue);
                Thread.Sleep(100);
				bOK = this.Transceiver.TransmitReceive(CreateCommand(), 0, 0, out buffer, 0, m_bCheckAddress, InstrumentTime.MinValue);
                Thread.Sleep(100);
			}
            return bOK;
		}

		public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
        {
			return true;
		}
    }
}
