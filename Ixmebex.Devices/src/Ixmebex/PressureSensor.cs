/*
 * Abstract base for pressure sensors that reuses DepthSensor's construction and settings but
 * replaces its decoding. Incoming bytes are split into CR LF packets, and each packet is decoded
 * with the default code page and passed to ExtractData. The subclass alone decides what each
 * packet means, so none of DepthSensor's message patterns apply here.
 */
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using Ixmebex.Time;
using System.Collections.Generic;
using Ixmebex.Depth.Interface;
using Ixmebex.Observations;

namespace Ixmebex
{
	/// <summary>
	/// Class to represent device that captures pressure and converts into depth units using Depth. This is an abstract class to be subclassed 
	/// by specific sensors (e.g. Keller etc. eventually)
	/// </summary>
	[Serializable]
	public abstract class PressureSensor : DepthSensor, Ixmebex.DeviceManager.DepthInterface.IPressureSensor, Ixmebex.DeviceManager.DepthInterface.IDepthSensor
	{
		/// <summary>
		/// Implementations receive the shared reply list and decoded flag for the whole batch, so
		/// they must add their own entries and set the flag themselves.
		/// </summary>
		public abstract void ExtractData(ref bool bDecodedOk, SortedList<InstrumentTime, string> DecodedReplies, DataPacket dataPacket, string sPacket);

		#region constructor
		public PressureSensor(Device device,
						DeviceUID DeviceUID,
						ICommunicationDevice iCommsDevice,
						SuperDelegate PropertyUpdatedDelegate,
						SuperDelegate commandSequenceStateChangedDelegate,
						SuperDelegate operationalStatusChangedDelegate,
						ITimeProvider itp)
				: base (device, DeviceUID, iCommsDevice, 
					    PropertyUpdatedDelegate, 
						commandSequenceStateChangedDelegate, 
						operationalStatusChangedDelegate, 
						itp)
		{
		}
		#endregion

		protected override SortedList<InstrumentTime, string> DecodeReceiveStream(ReceivedDataEventArgs receivedData, out bool bDecodedOk, PortAllocation ePortAllocation)
        {
            bDecodedOk = false;
            SortedList<InstrumentTime, string> DecodedReplies = new SortedList<InstrumentTime, string>();
            //identify each packet separated by <CR><LF>.
            List<DataPacket> dataPacketList = GetDataPacketFromBytes(receivedData.DataPkt.RawData, new byte[] { 0x0D, 0x0A });

			// List of new observations.
			List<IDataItem> listObs = new List<IDataItem>();

            //extract depth for every packet.
            for (int i = 0; i < dataPacketList.Count; i++)
            {
                DataPacket dataPacket = dataPacketList[i];
                Byte[] bytes = dataPacket.GetBytes();
                string sPacket = System.Text.Encoding.Default.GetString(bytes);
                // bDecodedOk starts false and is passed by reference through every call, so one
                // successful packet leaves it true unless a later call resets it.
                ExtractData(ref bDecodedOk, DecodedReplies, dataPacket, sPacket);
            }

			// Add new observations.
			if (listObs.Count > 0)
			{
				AddDeviceObservation(listObs);
			}

			return DecodedReplies;
		}
	}
}
