/*
 * Sends "<CC;A{address}SUD>", byte stuffed, with address checking off. Any reply without "FAIL"
 * counts as success, and that includes an empty reply.
 */
using System;
using Ixmebex.Communication;

[Serializable]
public class SUD_Command : GDT_Command
{
	public SUD_Command(Transceiver_GDT GDTTransceiver) : base(GDTTransceiver)
	{
		m_bCheckAddress = false;
	}

	protected override void PublishCommandInformation()
	{
		PublishCommandEvent(DeviceEvents.SUDCommand, "");
	}

	protected override string CreateCommand()
	{
		string sCommand = string.Empty;
		Transceiver_GDT transceiver = GetTransceiver();
		if (transceiver != null)
		{
			sCommand = string.Format("<CC;A{0}SUD>", transceiver.GetCurrentSettings().Address);
			sCommand = string.Format(m_DataFormatter.ByteStuff(sCommand, true));
		}
		return sCommand;
	}

	protected override bool DecodeReply(string sReply)
	{
		bool bResult = false;
		if (!sReply.Contains("FAIL"))
		{
			bResult = true;
		}
		return bResult;
	}
}
