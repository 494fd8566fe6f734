/*
 * Sets up a WSM6Plus transponder when it is constructed, on top of what the WMT base constructor
 * builds. It treats both the current and the desired settings as LPT beacon properties and marks
 * each one as a WMT and as a WSM6Plus. It then resets the current beacon style to Unknown and
 * zeroes the depth sensor offset on both. Nothing else is changed here, so sensors and device
 * capabilities stay as the base constructor left them.
 */
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.Acoustics;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Devices;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Observations;
using Ixmebex.Generic;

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
