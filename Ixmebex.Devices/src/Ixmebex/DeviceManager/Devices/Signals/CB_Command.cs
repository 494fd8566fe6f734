/*
 * Asks the addressed transceiver for its build configuration. A request event is published,
 * <CB;A{address}> is sent, and the reply is good only when it echoes CB with the same address.
 */
using System;
using System.Text.RegularExpressions;

using Ixmebex.DeviceManager.Devices.Signals;
using Ixmebex.Communication;

namespace Ixmebex.DeviceManager.Devices.Signals
{
	#region CB_Command

	[Serializable]
	public class CB_Command : GDT_Command, IDisposable
	{
		/// <summary>
		/// The address digits may be empty. TryParse then fails and sets nAddress to 0, so such a
		/// reply matches only a transceiver whose address is 0.
		/// </summary>
		static Regex ADReplyParser = new Regex(@"[<|{](?<Command>CB;)A(?<Address>\d*)[>|}]",
			RegexOptions.IgnoreCase
							| RegexOptions.Compiled
							| RegexOptions.Singleline
							| RegexOptions.IgnorePatternWhitespace
							| RegexOptions.CultureInvariant);

		public CB_Command(Transceiver_GDT GDTTransceiver)
			: base(GDTTransceiver)
		{
		}

		#region IDisposable Members

		void IDisposable.Dispose()
		{
		}

		#endregion

		protected override void PublishCommandInformation()
		{
			this.PublishCommandEvent(DeviceEvents.GDTCommand_BuildConfigurationInfoRequested);
		}

		protected override string CreateCommand()
		{
			string sCommand = string.Empty;

			Transceiver_GDT GDTTransceiver = GetTransceiver();
			// This command also checks the formatter, which is null when the parameterless base
			// constructor was used.
			if ((GDTTransceiver != null) && (m_DataFormatter != null))
			{
				// Example: address 3 gives <CB;A3> before byte stuffing.
				sCommand = string.Format(m_DataFormatter.ByteStuff(string.Format("<CB;A{0}>", GDTTransceiver.GetCurrentSettings().Address), true));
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
						int nAddress = -1;
						int.TryParse(match.Groups["Address"].Value, out nAddress);

						// Example: a reply containing {CB;A3} succeeds only when the current
						// settings address is 3.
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
