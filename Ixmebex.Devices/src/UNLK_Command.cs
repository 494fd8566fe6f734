/*
 * Sends a byte-stuffed "UNLK" with no frame or address. It counts one command try, waits for no
 * reply, and always returns true, whether or not the unit answers.
 */
using System;
using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.TransceiverInterface;

[Serializable]
public class UNLK_Command : GDT_Command, IDisposable
{
	public UNLK_Command(Transceiver_GDT GDTTransceiver) : base(GDTTransceiver)
	{
		m_nTimeout = 0;
	}

	void IDisposable.Dispose()
	{
	}

	protected override void PublishCommandInformation()
	{
		PublishCommandEvent(DeviceEvents.Unlock, "");
	}

	public override bool Execute()
	{
		DataBuffer reply = null;
		Transceiver_GDT transceiver = GetTransceiver();
		if (transceiver != null)
		{
			Command.IncrementCommandTryCount();
			transceiver.TransmitReceive(CreateCommand(), 0, 0, out reply, 0, true, InstrumentTime.MinValue, false);
		}
		return true;
	}

	protected override string CreateCommand()
	{
		string sCommand = string.Empty;
		if (GetTransceiver() != null)
		{
			sCommand = new DataFormatters().ByteStuff("UNLK", true);
		}
		return sCommand;
	}
}
