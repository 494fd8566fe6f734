/*
 * Turns the unit's internal multifix on or off with "<UM;A{address}ON>" or "...OFF>". The reply is
 * parsed with a regex. Only a reply that matches and carries this unit's address is accepted. An
 * accepted reply updates the multifix flag and, if present, the QB sum limit in current settings.
 * Any other reply returns false and changes nothing.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Ixmebex.Communication;

[Serializable]
public class UM_Command : GDT_Command, IDisposable
{
	private bool m_bUseInternalMultifix;

	public UM_Command(Transceiver_GDT GDTTransceiver, bool bUseInternalMultiFix) : base(GDTTransceiver)
	{
		m_bUseInternalMultifix = bUseInternalMultiFix;
	}

	void IDisposable.Dispose()
	{
	}

	protected override void PublishCommandInformation()
	{
		if (m_bUseInternalMultifix)
		{
			PublishCommandEvent(DeviceEvents.EnableInternalMultifix, "");
			return;
		}
		PublishCommandEvent(DeviceEvents.DisableInternalMultifix, "");
	}

	protected override string CreateCommand()
	{
		string sCommand = string.Empty;
		Transceiver_GDT transceiver = GetTransceiver();
		if (transceiver != null)
		{
			string sState = "OFF";
			if (m_bUseInternalMultifix)
			{
				sState = "ON";
			}
			sCommand = string.Format(m_DataFormatter.ByteStuff(string.Format("<UM;A{0}{1}>", transceiver.GetCurrentSettings().Address, sState), true));
		}
		return sCommand;
	}

	protected override bool DecodeReply(string sReply)
	{
		bool bResult = false;
		if (UMReplyParser.IsMatch(sReply))
		{
			Match match = UMReplyParser.Match(sReply);
			if (match != null)
			{
				Transceiver_GDT transceiver = GetTransceiver();
				if (transceiver != null)
				{
					int nAddress = -1;
					// A reply whose address is missing or belongs to another unit is rejected.
					if (int.TryParse(match.Groups["Address"].Value, out nAddress) && transceiver.GetCurrentSettings().Address == nAddress)
					{
						string sMultifix = match.Groups["Multifix"].Value;
						double dQBSumLimit = transceiver.GetCurrentSettings().QBSumLimit;
						// The regex only captures ON or OFF, so this group is never empty once the
						// pattern has matched.
						if (sMultifix != string.Empty && sMultifix == "ON")
						{
							transceiver.GetCurrentSettings().UseInternalMultifixMode = true;
						}
						else if (sMultifix != string.Empty)
						{
							transceiver.GetCurrentSettings().UseInternalMultifixMode = false;
						}
						// Example: "<UM;A2ON,R5Q1.5>" for unit 2 sets multifix on and QBSumLimit
						// to 1.5. If there is no Q value, parsing fails and the old limit stays.
						if (double.TryParse(match.Groups["QMSumLimit"].Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dQBSumLimit))
						{
							transceiver.GetCurrentSettings().QBSumLimit = dQBSumLimit;
						}
						bResult = true;
					}
				}
			}
		}
		return bResult;
	}

	/// <summary>
	/// Either "&lt;" or "{" may open the frame. The R value and the trailing hex Checksum group are
	/// captured but not used by DecodeReply.
	/// </summary>
	private static Regex UMReplyParser = new Regex("[<|{](?<Command>UM);A(?<Address>\\d+)(?<Multifix>ON|OFF),?R?(?<ResolverValue>\\d*)?Q?(?<QMSumLimit>\\d*.\\d*)?[>|}](?<Checksum>[A-Fa-f0-9]*)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
}
