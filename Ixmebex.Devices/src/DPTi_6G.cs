/*
 * Configures a DPTi_6G transponder when it is constructed, after the Compatt6 base constructor has
 * run. It replaces the desired settings with a clone of the current ones and then switches only
 * the desired beacon style to DPT. It also sets six capability entries: the external hardware
 * ones, gyro and pitch/roll become Unsupported, while external hardware identification is left
 * NotSet. Sensors and observables are not changed here.
 */
    using System;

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
    public class DPTi_6G : Compatt6
    {
        public DPTi_6G(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            
            // The clone must come first, because the beacon style line below would be overwritten
            // if it ran before it. The as cast gives null if the clone is not a BeaconProperties.
            DesiredSettings = CurrentSettings.Clone() as BeaconProperties;
            
            DesiredSettings.BeaconStyle = BeaconStyle.Standard;

            // Update the default list of device capabilities. Depending on these will determine what broadcasts and configurations are available
            SetDeviceCapabilityAndStatus(DeviceCapability.ExternalHardware, CapabilityStatus.NotApplicable);
            SetDeviceCapabilityAndStatus(DeviceCapability.ExternalHardwareDataWrite, CapabilityStatus.NotApplicable);
            SetDeviceCapabilityAndStatus(DeviceCapability.ExternalHardwareFirmware, CapabilityStatus.NotApplicable);
            // Identification is the only entry left NotSet instead of Unsupported, which is the
            // reverse of the DPT_6G choice, where gyro is the one left NotSet.
            SetDeviceCapabilityAndStatus(DeviceCapability.ExternalHardwareIdentification, CapabilityStatus.Unknown);
            SetDeviceCapabilityAndStatus(DeviceCapability.Heading, CapabilityStatus.NotApplicable);
            SetDeviceCapabilityAndStatus(DeviceCapability.PitchRoll, CapabilityStatus.NotApplicable);
        }
    }
