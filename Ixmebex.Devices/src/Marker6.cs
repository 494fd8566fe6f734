/*
 * Sets up a marker buoy unit on top of the RT_6 driver. After the base constructor runs, it flags
 * both settings objects as a marker unit with telemetry. It then removes the depth observable so
 * the unit reports no depth, and resets the desired settings to a copy of the current ones.
 */
using PropertyFactory = Ixmebex.DeviceInterfaces.PropertyFactory;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.Acoustics;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex;

    /// <summary>
    /// Holds only a constructor, so every behaviour other than these flags and the missing depth
    /// observable comes from RT_6.
    /// </summary>
    public class Marker6 : RT_6
    {
        // CONSTRUCTORS
        // ===========
        public Marker6 (
            Device device,
            DeviceUID DeviceUID,
            ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp)
            : base(device,
                DeviceUID,
                iCommsDevice,
                PropertyUpdatedDelegate,
                commandSequenceStateChangedDelegate,
                operationalStatusChangedDelegate,
                itp)
        {
            // Marker Dev conditions
            // =====================
            CurrentSettings.IsDmb = true;
            DesiredSettings.IsDmb = true;
            CurrentSettings.HasTelemetry = true;
            DesiredSettings.HasTelemetry = true;
            // Depth observations are taken out of the device's observable set, so depth is not
            // published for this unit.
            RemoveDeviceObservables(typeof(IDepthObs));

            // This runs after the flags are set, so the copy carries IsDmb and HasTelemetry. From
            // here the desired and current settings are separate objects.
            DesiredSettings = CurrentSettings.Clone() as LPTBeaconProperties;
        }  // END OF CONSTRUCTOR
    }
