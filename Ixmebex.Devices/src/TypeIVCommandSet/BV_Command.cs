namespace TypeIVCommandSet
{
	using System.Text.RegularExpressions;
	using Ixmebex.DeviceManager.BeaconInterface;
	using Ixmebex.DeviceManager.TransceiverInterface;
	using Ixmebex.Helpers;

	public class BV_Command : _TypeIV_Command
	{
		public static Regex BootloaderRegex = new Regex(@"V(?<BootloaderVersion> ([0-9a-z]+[\.]?)+)", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

		public BV_Command(ITransceiver iTransceiver, IBeacon iBeacon, bool bIsLocal)
			: base(iTransceiver, iBeacon, bIsLocal, CommandMode.Undefined, 0)
		{
		}

		protected override string GetCommandMnemonic()
		{
			return "<BV:";
		}

		public override string CreateCommand()
		{
			string sCommand = this.GetCommandMnemonic();
			this.FormatLocalAndCheckForWakeup(ref sCommand, false);

			return sCommand;
		}

		public override bool DecodeReply(string sReply, InstrumentTime TimeStamp)
		{
			bool bDecodedOK = true;
			if (BootloaderRegex.IsMatch(sReply))
			{
				string sBootladerVer = BootloaderRegex.Match(sReply).Groups["BootloaderVersion"].Value;
				this.Transceiver.BootloaderVersion = sBootladerVer;
				return bDecodedOK;
			}

			this.Transceiver.BootloaderVersion = "Unknown";
			
			return bDecodedOK;
		}

		public override string ToString()
		{
			return string.Format("getting bootloader version");
		}
	}
}
