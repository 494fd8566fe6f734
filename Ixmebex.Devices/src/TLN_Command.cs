/*
 * Sets the unit's telemetry scheme. The chosen Transmit_Telemetry value is mapped to its text code
 * and wrapped as "<CC;A{address}{code}>". The frame is byte stuffed, and every reply is accepted.
 * The published event carries the enum's description attribute.
 */
using System;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;

[Serializable]
public class TLN_Command : GDT_Command, IDisposable
{
	private Transmit_Telemetry m_TelemetryScheme;

	public TLN_Command(Transceiver_GDT GDTTransceiver, Transmit_Telemetry telemetryScheme) : base(GDTTransceiver)
	{
		m_TelemetryScheme = telemetryScheme;
		m_bCheckAddress = false;
	}

	void IDisposable.Dispose()
	{
	}

	protected override void PublishCommandInformation()
	{
		PublishCommandEvent(DeviceEvents.TelemetrySchemeChange, EnumSupport.GetDescriptionAttributeFromEnumValue(m_TelemetryScheme));
	}

	protected override string CreateCommand()
	{
		string sCommand = string.Empty;
		Transceiver_GDT transceiver = GetTransceiver();
		if (transceiver != null)
		{
			Transmit_Telemetry scheme = m_TelemetryScheme;
			// Unknown, or any value missing from the switch, leaves the code empty, so only
			// "<CC;A{address}>" is sent.
			if (scheme != Transmit_Telemetry.Unknown)
			{
				switch (scheme)
				{
					case Transmit_Telemetry.TLN2:
						sCommand = "TLN2";
						break;
					case Transmit_Telemetry.TLN4:
						sCommand = "TLN4";
						break;
					case Transmit_Telemetry.TLF2:
						sCommand = "TLF2";
						break;
					case Transmit_Telemetry.TLF4:
						sCommand = "TLF4";
						break;
					case Transmit_Telemetry.TLV2:
						sCommand = "TLV2";
						break;
					case Transmit_Telemetry.TLV4:
						sCommand = "TLV4";
						break;
					case Transmit_Telemetry.TLP:
						sCommand = "TLP";
						break;
				}
			}
			// Example: TLF4 for unit 3 gives "<CC;A3TLF4>" before byte stuffing.
			sCommand = m_DataFormatter.ByteStuff(string.Format("<CC;A{0}{1}>", transceiver.GetCurrentSettings().Address, sCommand), true);
		}
		return sCommand;
	}

	protected override bool DecodeReply(string sReply)
	{
		return true;
	}
}
