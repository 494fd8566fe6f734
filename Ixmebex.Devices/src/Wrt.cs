/*
 * Forwards every constructor dependency unchanged to Compatt6, then gives the current and desired
 * settings identical defaults and removes one observable type.
 */
using System;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.BeaconInterface;

    [Serializable]
    public class WRT : Compatt6
    {
        public WRT(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate,
                   SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {

            // Power and gain defaults are applied before IsWRT is set, and the same order is used
            // for both settings objects.
            CurrentSettings.SetDefaultPowerAndGain(true, DeviceGeneration.Six, TransducerType.Omni);
            CurrentSettings.IsWRT = true;

            // Desired settings get the same values as the current settings, so the two start out
            // matching.
            DesiredSettings.SetDefaultPowerAndGain(true, DeviceGeneration.Six, TransducerType.Omni);
            DesiredSettings.IsWRT = true;

            // The depth observable is selected by its interface type, IDepthObs.
            RemoveDeviceObservables(typeof(IDepthObs));
        }
    }
