/*
 * Sets the unit's telemetry reply wait in whole seconds. By default the wait comes from the
 * desired operating range; it can be forced to the value of a Telemetry_Wait. On any reply other
 * than "NO REPLY", the wait that was sent is stored in both current and desired settings.
 */
using System;
using Ixmebex.DeviceManager.TransceiverInterface;

internal class TW_Command : GDT_Command, IDisposable
{
	private bool m_bForceValue;
	private Telemetry_Wait m_eTelemetryWait = Telemetry_Wait.SixSeconds;

	public TW_Command(Transceiver_GDT compatt) : base(compatt)
	{
		m_bCheckAddress = false;
	}

	public TW_Command(Transceiver_GDT GDTTransceiver, Telemetry_Wait eWaitValue, bool bForceValue = false) : base(GDTTransceiver)
	{
		m_bCheckAddress = false;
		m_eTelemetryWait = eWaitValue;
		m_bForceValue = bForceValue;
	}

	void IDisposable.Dispose()
	{
	}

	protected override void PublishCommandInformation()
	{
	}

	protected override string CreateCommand()
	{
		// The range timeout in milliseconds is rounded up to whole seconds: 4200 ms gives 4.2,
		// which becomes 5.
		int nWaitSeconds = (int)Math.Ceiling(Command.CalculateTimeoutMillisecsFromOperatingRange(GetTransceiver().GetDesiredSettings().OperatingRange) / 1000d);
		if (m_bForceValue)
		{
			// The enum's underlying integer is used directly as the number of seconds.
			nWaitSeconds = (int)m_eTelemetryWait;
		}
		m_eTelemetryWait = (Telemetry_Wait)nWaitSeconds;
		return m_DataFormatter.ByteStuff(string.Format("<CC;A{0}TW{1}>", GetTransceiver().Address, nWaitSeconds), true);
	}

	protected override bool DecodeReply(string sReply)
	{
		bool bResult = true;
		if (sReply.Contains("NO REPLY"))
		{
			bResult = false;
		}
		else
		{
			// The value stored is the wait that was sent, forced or taken from the operating range.
			GetTransceiver().GetCurrentSettings().TelemetryWait = m_eTelemetryWait;
			GetTransceiver().GetDesiredSettings().TelemetryWait = m_eTelemetryWait;
			bResult = true;
		}
		return bResult;
	}

	public override string ToString()
	{
		return "Telemetry wait";
	}
}
