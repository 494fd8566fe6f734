/*
 * Asks the deck unit to change serial speed, or with no rate sends an SI frame carrying the unit's
 * address. Execute sends the frame at the current speed and expects no reply. It waits 250 ms,
 * then retunes the local comms device to the new rate, records the rate in the current settings
 * and publishes a BaudRateChange event. Address checking is off and the reply timeout is zero.
 */
using System;
using System.Threading;
using Ixmebex.Communication;
using Ixmebex.Helpers;

[Serializable]
public class SI_Command : GDT_Command, IDisposable
{
	private ICommunicationDevice m_iCommsDevice;
	/// <summary>
	/// -1 means no rate was requested; CreateCommand then puts the transceiver address in the SI
	/// frame instead of a rate code.
	/// </summary>
	private int m_nRequestedBaudRate;

	public SI_Command(Transceiver_GDT GDTTransceiver) : base(GDTTransceiver)
	{
		m_iCommsDevice = null;
		m_nRequestedBaudRate = -1;
		m_bCheckAddress = false;
		m_bExpectsReply = false;
		m_nTimeout = 0;
		m_nHoldoff = 250;
	}

	public SI_Command(Transceiver_GDT GDTTransceiver, int nDataRate, ICommunicationDevice iCommasDevice) : base(GDTTransceiver)
	{
		m_iCommsDevice = iCommasDevice;
		m_nRequestedBaudRate = nDataRate;
		m_bCheckAddress = false;
		m_bExpectsReply = false;
		m_nTimeout = 0;
		m_nHoldoff = 250;
	}

	void IDisposable.Dispose()
	{
	}

	protected override void PublishCommandInformation()
	{
		PublishCommandEvent(DeviceEvents.BaudRateChange, m_nRequestedBaudRate.ToString());
	}

	public override bool Execute()
	{
		bool bResult = false;
		DataBuffer reply = null;
		Transceiver_GDT transceiver = GetTransceiver();
		if (transceiver != null)
		{
			// The frame goes out before the port is retuned, so the unit still hears it at the
			// speed it is on now.
			transceiver.TransmitReceive(CreateCommand(), 0, 0, out reply, 250, false, InstrumentTime.MinValue, false);
			// Gives the unit time to switch speed before the local port follows it.
			Thread.Sleep(250);
			// An instance built with the first constructor has no device to retune, so Execute
			// returns false even though the frame was sent.
			if (m_iCommsDevice != null)
			{
				m_iCommsDevice.BaudRate = m_nRequestedBaudRate;
				transceiver.GetCurrentSettings().DataRate = m_nRequestedBaudRate;
				transceiver.PublishEvent(DeviceEvents.BaudRateChange, m_nRequestedBaudRate.ToString());
				bResult = true;
			}
		}
		return bResult;
	}

	protected override string CreateCommand()
	{
		string sCommand = string.Empty;
		Transceiver_GDT transceiver = GetTransceiver();
		if (transceiver != null)
		{
			if (m_nRequestedBaudRate == -1)
			{
				sCommand = m_DataFormatter.ByteStuff(string.Format("<SI;{0}>", transceiver.GetCurrentSettings().Address), true);
			}
			else
			{
				string sRate = string.Empty;
				// Example: 57600 becomes "<SI;B0P8>" before byte stuffing; a rate not listed here
				// is sent with the text "UNKOWN" as its code.
				switch (m_nRequestedBaudRate)
				{
					case 9600:
						sRate = "B3";
						break;
					case 19200:
						sRate = "B4";
						break;
					case 38400:
						sRate = "B5";
						break;
					case 57600:
						sRate = "B0P8";
						break;
					case 115200:
						sRate = "B0P9";
						break;
					default:
						sRate = "UNKOWN";
						break;
				}
				sCommand = m_DataFormatter.ByteStuff(string.Format("<SI;{0}>", sRate), true);
			}
		}
		return sCommand;
	}

	protected override bool DecodeReply(string sReply)
	{
		// No reply is expected, so any reply counts as success.
		bool bResult = true;
		return bResult;
	}
}
