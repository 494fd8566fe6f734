/*
 * Turns the unit's LBL mode on or off by sending "<SR;A{address}ON>" or "...OFF>". The published
 * event follows the requested state, while current settings follow the reply.
 */
using System;
using Ixmebex.Communication;

[Serializable]
public class SR_Command : GDT_Command, IDisposable
{
	private bool m_bEnableLBLMode;

	public SR_Command(Transceiver_GDT GDTTransceiver, bool bEnableLBLMode) : base(GDTTransceiver)
	{
		m_bEnableLBLMode = bEnableLBLMode;
	}

	void IDisposable.Dispose()
	{
	}

	protected override void PublishCommandInformation()
	{
		if (m_bEnableLBLMode)
		{
			PublishCommandEvent(DeviceEvents.EnableLBLMode, "");
			return;
		}
		PublishCommandEvent(DeviceEvents.DisableLBLMode, "");
	}

	protected override string CreateCommand()
	{
		string sCommand = string.Empty;
		Transceiver_GDT transceiver = GetTransceiver();
		if (transceiver != null)
		{
			string sState = "OFF";
			if (m_bEnableLBLMode)
			{
				sState = "ON";
			}
			sCommand = m_DataFormatter.ByteStuff(string.Format("<SR;A{0}{1}>", transceiver.GetCurrentSettings().Address, sState), true);
		}
		return sCommand;
	}

	protected override bool DecodeReply(string sReply)
	{
		bool bResult = true;
		// A reply containing "ON" anywhere sets LBL mode on; any other reply, including one with
		// no state in it, sets it off.
		if (sReply.Contains("ON"))
		{
			GetTransceiver().GetCurrentSettings().UseLBLMode = true;
			return bResult;
		}
		GetTransceiver().GetCurrentSettings().UseLBLMode = false;
		return bResult;
	}
}
