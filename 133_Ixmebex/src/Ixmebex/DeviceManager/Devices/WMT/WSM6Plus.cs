/*
 * Sets up a WSM6Plus transponder when it is constructed, on top of what the WMT base constructor
 * builds. It treats both the current and the desired settings as LPT beacon properties and marks
 * each one as a WMT and as a WSM6Plus. It then resets the current beacon style to Unknown and
 * zeroes the depth sensor offset on both. Nothing else is changed here, so sensors and device
 * capabilities stay as the base constructor left them.
 */
using Ixmebex.DataManagers;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.Logger;
using Ixmebex.Generic.Dependencies;
using Ixmebex.Acoustics;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Acoustics.DataTypes;
using Ixmebex.Generic.DataTypes.Events;
using Ixmebex.DeviceManager.Devices;
using Ixmebex.DeviceManager.Interface.DeviceCapabilityInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Acoustics.Protocols.Compatt6ParameterServer;
using Ixmebex.Acoustics.Protocols.Compatt6MessageServer;
using Ixmebex.Acoustics.Broadcasting.Packets.Message;
using Ixmebex.Acoustics.Broadcasting.Packets.Requests;
using Ixmebex.Acoustics.Broadcasting.Packets.Responses;
using Ixmebex.Observations;
using Ixmebex.Observations.Data;
using Ixmebex.Acoustics.DataTypes.Parameters.Compatt6;
using Ixmebex.Acoustics.DataTypes.Parameters;
using Ixmebex.Time.Delegates;
using Ixmebex.DeviceManager.Events;
using Ixmebex.DeviceManager.Events.Data;
using Ixmebex.Generic.DataTypes.VesselReferencePoint;
using Ixmebex.DeviceManager.Diagnostics;
using Ixmebex.Acoustics.Broadcasting.Packets;
using Ixmebex.ObservationTypes.PositionOverGround;
using Ixmebex.DeviceManager.BeaconInterface.StreamTest;
using Ixmebex.Generic.Dependencies.Device.Interfaces;
using Ixmebex.Generic;
using Ixmebex.Acoustics.Broadcasting;
using Ixmebex.DeviceManager.Devices.DTO;
using Ixmebex.Acoustics.Protocols;
using Ixmebex.Generic.DataTypes.Helpers;
using Ixmebex.DeviceManager.Gnss;
using Ixmebex.DeviceManager.BeaconInterface.SingleFrequency;
using Interfaces = Ixmebex.DeviceManager.Acoustics.Interfaces;
using Ixmebex.Generic.DataTypes.Counter.Comparer;
using Ixmebex.Acoustics.DataTypes.Parameters.WSM6Plus;
using Ixmebex.Generic.DataTypes.Counter;
using Ixmebex.DeviceManager.BeaconInterface.TimePositionTransponderInterface;
using Ixmebex.Acoustics.Protocols.WSM6PlusParameterServer;

namespace Ixmebex.DeviceManager.Devices.WMT
{
    public class WSM6Plus : WMT
    {
        /// <summary>
        /// All arguments pass straight to the WMT base constructor, which runs first, so
        /// CurrentSettings and DesiredSettings already exist when this body runs.
        /// </summary>
        public WSM6Plus(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {

            // Both settings objects must be LPTBeaconProperties, because the as cast gives null
            // for any other type and the flag assignments below would then throw a
            // NullReferenceException.
            LPTBeaconProperties LPTCurrentSettings = CurrentSettings as LPTBeaconProperties;
            LPTBeaconProperties LPTDesiredSettings = DesiredSettings as LPTBeaconProperties;
            LPTCurrentSettings.IsWMT = true;
            LPTDesiredSettings.IsWMT = true;
            LPTCurrentSettings.IsWSM6Plus = true;
            LPTDesiredSettings.IsWSM6Plus = true;

            // Only the current settings are reset here; the desired beacon style keeps whatever
            // value the base constructor gave it.
            CurrentSettings.BeaconStyle = BeaconStyle.Unknown;

            // The offset is zeroed on both the current and the desired settings, so the two start
            // with the same offset.
            CurrentSettings.DepthSensorOffset = 0;
            DesiredSettings.DepthSensorOffset = 0;
        }
    }
}
