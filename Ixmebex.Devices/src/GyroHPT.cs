/*
 * A transceiver that is marked AHRS-capable and reads an aiding sensor. When the aiding device
 * added is a communication device, its received bytes are split into lines ending in CR LF, using
 * a buffer kept per instance. Each line is passed to RangingDisseminator with the timestamp of its
 * third byte.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Devices.Transceivers.RangingDisseminator;

[Serializable]
public class GyroHPT : Transceiver_HPT, IType4Device, IManualCommand
{
	private IDevice m_AHRSDevice;
	/// <summary>
	/// The same buffer is used for every reception from the aiding device.
	/// </summary>
	private DataPacket m_DataPacketBufferAugmented = new DataPacket();

	public GyroHPT(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
		: base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
	{
		((TransceiverProperties)(object)m_CurrentDeviceProperties).IsAHRSCapable = true;
	}

	public override void AddAidingDevice(IDevice iDevice)
	{
		if (iDevice != null)
		{
			base.AddAidingDevice(iDevice);
			// Only the most recent aiding device is kept here, and each call subscribes the
			// handler again.
			m_AHRSDevice = iDevice;
			if (m_AHRSDevice is ICommunicationDevice commsDevice)
			{
				commsDevice.SubscribeForReception(new ReceiveData(AugmentedReplyHandler));
			}
		}
	}

	private void AugmentedReplyHandler(object sender, EventArgs e)
	{
		try
		{
			ReceivedDataEventArgs receivedData = e as ReceivedDataEventArgs;
			if (receivedData != null)
			{
				List<DataPacket> packets = m_DataPacketBufferAugmented.GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 13, 10 });
				for (int i = 0; i < packets.Count; i++)
				{
					DataPacket packet = packets[i];
					string sLine = Encoding.Default.GetString(packet.GetBytes());
					// Lines of two bytes or fewer are skipped, so RawData[2] always exists for the
					// timestamp.
					if (!string.IsNullOrEmpty(sLine) && packet.RawData.Count > 2)
					{
						RangingDisseminator.ParseInformation(this, sLine, packet.RawData[2].TimeStamp, true, receivedData.OriginatorUID, false);
					}
				}
			}
		}
		catch (Exception ex)
		{
			// Any failure is logged by its message only, and that reception is dropped.
			WindowsEvent.Log(ex.Message);
		}
	}
}
