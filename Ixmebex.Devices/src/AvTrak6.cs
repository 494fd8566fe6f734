/*
 * Sets up a beacon driver built on the WMT base that, unlike the AvTrak2 driver, keeps its
 * telemetry and trigger capabilities. Its constructor flags both settings objects as the AvTrak6
 * variant instead of WMT and adds the same two functionality entries to each. It sets the current
 * style and depth offset, then marks each capability as active or not applicable. Apply, channel
 * and turnaround behaviour all come from the base unchanged.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;
using Ixmebex.UID;

    /// <summary>
    ///     AvTrak6 class derived from WMT
    /// </summary>
    [Serializable]
    public class AvTrak6 : WMT
    {
        public AvTrak6(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Populate the device defaults and current settings with specific information
            var cAv6CurrentSettings = CurrentSettings as LPTBeaconProperties;
            // Both settings must be LPTBeaconProperties, because otherwise the as-casts give null
            // and the assignments below throw.
            var cAv6DesiredSettings = DesiredSettings as LPTBeaconProperties;

            cAv6CurrentSettings.IsAvTrak6 = true;
            cAv6DesiredSettings.IsAvTrak6 = true;
            cAv6CurrentSettings.IsWMT = false;
            cAv6DesiredSettings.IsWMT = false;

            // The same two entries go into both lists so current and desired functionality match,
            // and AddRange appends them without checking for entries already there.
            CurrentSettings.Functionality.AddRange(new List<Functionality> { Functionality.Functionality_4_ProvidingIndividualReplies, Functionality.Functionality_6_CanRangeUsingHTs });
            DesiredSettings.Functionality.AddRange(new List<Functionality> { Functionality.Functionality_4_ProvidingIndividualReplies, Functionality.Functionality_6_CanRangeUsingHTs });

            // Style and depth offset are set on the current settings only.
            CurrentSettings.BeaconStyle = BeaconStyle.Unknown;
            CurrentSettings.DepthSensorOffset = 0.0;

            // Clear what we do and don't have as it may have changed since last session
            SetDeviceCapabilityAndStatus(DeviceCapability.Telemetry, CapabilityStatus.Good);
            SetDeviceCapabilityAndStatus(DeviceCapability.Trigger, CapabilityStatus.Good);
            // ReceiveObservations is marked NotApplicable, while every other capability set here
            // is Active.
            SetDeviceCapabilityAndStatus(DeviceCapability.ReceiveObservations, CapabilityStatus.NotApplicable);

            SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Good);
            SetDeviceCapabilityAndStatus(DeviceCapability.Cast, CapabilityStatus.Good);
            SetDeviceCapabilityAndStatus(DeviceCapability.IndividualReplies, CapabilityStatus.Good);
        }
    }
