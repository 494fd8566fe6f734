namespace TypeIVCommandSet
{
	using Ixmebex.DeviceManager.BeaconInterface;
	using Ixmebex.DeviceManager.TransceiverInterface;
	using Ixmebex.Helpers;

	internal class SI_Command : _TypeIV_Command
	{
		public SI_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal)
			: base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
		{
		}

		protected override string GetCommandMnemonic()
		{
			return "<SI";
		}

		public override string CreateCommand()
		{
			return "Command not yet implemented.";
		}

		public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
		{
			return false;
		}
	}
}
