/*
 * Sends <HT;A{address}> to the addressed transceiver. The reply is accepted when it matches the
 * class's bracketed parser and carries the same address. No command event is published, because
 * PublishCommandInformation is not overridden.
 */
using System;
using System.Text.RegularExpressions;
using Ixmebex.Communication;

namespace Ixmebex.DeviceManager.Devices.Signals
{
    #region HT_Command

    [Serializable]
    public class HT_Command : GDT_Command, IDisposable
	{
		static Regex ADReplyParser = new Regex(@"[<|{](?<Command>HT;)A(?<Address>\d*)[>|}]",
			RegexOptions.IgnoreCase
							| RegexOptions.Compiled
							| RegexOptions.Singleline
							| RegexOptions.IgnorePatternWhitespace
							| RegexOptions.CultureInvariant);

		public HT_Command(Transceiver_GDT GDTTransceiver)
			: base(GDTTransceiver)
		{
		}

		#region IDisposable Members

		void IDisposable.Dispose()
		{
		}

		#endregion

		protected override string CreateCommand()
		{
			string sCommand = string.Empty;

			Transceiver_GDT GDTTransceiver = GetTransceiver();
			if (GDTTransceiver != null)
			{
				// Example: address 4 gives <HT;A4> before byte stuffing.
				sCommand = string.Format(m_DataFormatter.ByteStuff(string.Format("<HT;A{0}>", GDTTransceiver.GetCurrentSettings().Address), true));
			}

			return sCommand;
		}

		protected override bool DecodeReply(string sReply)
		{
			bool bSuccess = false;

			if (ADReplyParser.IsMatch(sReply) == true)
			{
				Match match = ADReplyParser.Match(sReply);
				if (match != null)
				{
					Transceiver_GDT GDTTransceiver = GetTransceiver();
					if (GDTTransceiver != null)
					{
						// Empty address digits parse to 0, so only a transceiver at address 0
						// accepts such a reply.
						int nAddress = -1;
						int.TryParse(match.Groups["Address"].Value, out nAddress);

						if (GDTTransceiver.GetCurrentSettings().Address == nAddress)
						{
							bSuccess = true;
						}
					}
				}
			}

			return bSuccess;
		}
	}

	#endregion
}
