/*
 * Configures a DPT_6G transponder when it is constructed, after the Compatt6 base constructor has
 * filled in its default settings and capabilities. It removes the pitch/roll sensor from the
 * current settings and drops the pitch/roll observables that go with it. It then rewrites six
 * capability entries: the four external hardware ones and pitch/roll become Unsupported, while
 * gyro is left NotSet.
 */
    using System;
    using System.Collections.Generic;

    using Ixmebex.Communication;
    using Ixmebex.DeviceManager.BeaconInterface;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.Sensors;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.UID;

    /// <summary>
    /// Describes the CATT device
    /// </summary>
    [Serializable]
    public class DPT_6G : Compatt6
    {
        /// <summary>
        /// The body runs after the base constructor, so CurrentSettings.Sensors and the capability
        /// list are already filled in when they are edited here.
        /// </summary>
        public DPT_6G(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Remove any Ixmebex sensors that do not belong to a DPT
            foreach (var sensor in CurrentSettings.Sensors)
            {
                // Only the first PitchRoll entry is removed. The break stops the foreach right
                // after Remove, so the loop never resumes over a collection it has just changed.
                if (sensor.Sensor == SensorType.RollPitch)
                {
                    CurrentSettings.Sensors.Remove(sensor);
                    break;
                }
            }

            // Remove any associated observables from the current capability device list
            RemoveDeviceObservables(typeof(IPitchRollObs));

            // Update the default list of device capabilities. Depending on these will determine what broadcasts and configurations are available
            SetDeviceCapabilityAndStatus(DeviceCapability.ExternalHardware, CapabilityStatus.NotApplicable);
            SetDeviceCapabilityAndStatus(DeviceCapability.ExternalHardwareDataWrite, CapabilityStatus.NotApplicable);
            SetDeviceCapabilityAndStatus(DeviceCapability.ExternalHardwareFirmware, CapabilityStatus.NotApplicable);
            SetDeviceCapabilityAndStatus(DeviceCapability.ExternalHardwareIdentification, CapabilityStatus.NotApplicable);
            // Gyro is the only entry here set to NotSet rather than Unsupported, so unlike the
            // others it is not ruled out for this model.
            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.Unknown);
            SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.NotApplicable);
        }
    }
