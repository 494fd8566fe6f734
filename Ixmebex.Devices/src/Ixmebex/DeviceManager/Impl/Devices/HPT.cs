/*
 * Defines surface transceiver models that carry an attitude sensor, all sharing one abstract base.
 * The base constructor marks the settings as AHRS capable and puts both the current and the
 * requested operating mode into surface-transceiver mode. Each model's constructor runs after it
 * and only sets the frequency band. The base also finds the INS aiding device and pushes a GPS
 * position to the attached sensor over Ethernet, using the address of the transceiver's UDP port
 * allocated to Com10.
 */
using System;
using System.Net;

using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using XSensMTComms;

namespace Ixmebex.DeviceManager.Impl.Devices
{
    #region HPT2000
    [Serializable]
    public class HPT2000 : HPTWithXsens
    {
        public HPT2000(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp) 
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,
                operationalStatusChangedDelegate, itp)
        {
            // Runs after the base constructor, so the band set here is the one left in the current
            // settings.
            GetCurrentSettings().FrequencyBand = Frequency_Band.HF;
        }
        public override string ToString()
        {
            // Fixed model name; with no format arguments the string comes back unchanged.
            return (string.Format("HPT2000"));
        }
    }
    #endregion

    #region HPT3000
    [Serializable]
    public class HPT3000 : HPTWithXsens 
    {
        public HPT3000(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp) 
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,
                operationalStatusChangedDelegate, itp)
        {
            GetCurrentSettings().FrequencyBand = Frequency_Band.MF;
        }
        public override string ToString()
        {
            return (string.Format("HPT3000"));
        }
    }
    #endregion

	#region Transceiver devices with AHRS option
	/// <summary>
	/// To be used as a base class for devices with either a MT or a MTi XSens AHRS fitted
	/// </summary>
	public abstract class HPTWithXsens : Transceiver_HPT
    {
        public HPTWithXsens(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
                ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate,
                operationalStatusChangedDelegate, itp)
        {
            GetCurrentSettings().IsAHRSCapable = true;
            GetCurrentSettings().OperationalMode = OperatingMode.Transceiver;
            // Requested and current modes are set to the same value, so they start equal.
            GetCurrentSettings().RequestedOperationalMode = OperatingMode.Transceiver;
        }
        public override UID.DeviceUID GetINSAidingDeviceUID()
        {
            // Looks up the aiding device registered under the ScoutAHRSDeviceUID type and returns
            // that device's UID.
            return (GetAidingDevice(typeof(ScoutAHRSDeviceUID)).UID);
        }
        // Update the position of an attached Xsens device with
        // the supplied position from GPS
        public override void UpdatePositionOfXsens(GPSLatLongObs position)
        {
            // Only a Com10 allocation that is a UDP port is used. Any other interface type, or
            // none, gives null and the method does nothing.
            UDPPort udpPort = GetCommunicationsInterface(PortAllocation.Primary) as UDPPort;
            if (udpPort != null)
            {
                // The sensor is reached at the same IP address the transceiver's UDP port
                // transmits to.
                IPAddress transmitIP = udpPort.TransmitIPAddress;

                // A new connection object is built for every position update, using the fixed
                // Ethernet port given below.
                MTComms mtComms = new XSensMTComms.MTComms
                {
                    IPAddressString = transmitIP.ToString(),
                    EthernetPort = 4004, //See XSense setup for the IP Port number
                    UsingEthernetConnection = true
                };

                // The connection is opened for this one update and closed right after it, so no
                // link to the sensor is held between fixes.
                mtComms.ConnectToEthernet();

                string warningMessage;
                // Only latitude and longitude from the fix are sent to the sensor.
                mtComms.SetLatLong(position.Latitude, position.Longitude, out warningMessage);

                mtComms.Disconnect();
            }
        }

	}
	#endregion

	#region MRT
	[Serializable]
    public class MRT : HPTWithXsens
    {
        public MRT(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp) : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate,
                commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Uses the same frequency band as HPT3000.
            GetCurrentSettings().FrequencyBand = Frequency_Band.MF;
        }
        public override string ToString()
        {
            return (string.Format("MRT"));
        }
    }
    #endregion
}
