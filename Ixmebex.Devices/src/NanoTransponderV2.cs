/*
 * Turns a WSM6Plus into a second-generation small transponder. After the base constructor runs, it
 * rewrites the identity flags, telemetry, functionality, sensors, capabilities and default power
 * and gain, so the device no longer presents itself as WSM6Plus. It differs from NanoTransponder
 * only in adding Nano alone to its functionality, without Ranging.
 */
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.UID;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.DeviceInterfaces;
using System.Collections.Generic;

/// <summary>
/// An interface class which defines behaviours for Tape's including Compatt's.
/// </summary>
public class NanoTransponderV2 : WSM6Plus
{
    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    public NanoTransponderV2( Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice,
        SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate,ITimeProvider itp )
        : base( device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp )
    {
        // Replaces the base telemetry capabilities with only the payload and status bits.
        m_telemetryCapabilities = TelemetryCapabilities.bPayload | TelemetryCapabilities.bStatus;

        // Reset the device settings (these must be done at this point)
        CurrentSettings.IsNanoTransponder = true;
        // Each flag is set on both settings objects so that the current and desired settings
        // agree.
        DesiredSettings.IsNanoTransponder = true;
        CurrentSettings.HasTelemetry = true;
        DesiredSettings.HasTelemetry = true;
        CurrentSettings.IsWSM6Plus = false;
        DesiredSettings.IsWSM6Plus = false;
        // AddRange appends to the list the base constructor filled, so any base entries stay
        // alongside Nano.
        CurrentSettings.Functionality.AddRange( new List<Functionality> { Functionality.Nano } ); 
        DesiredSettings.Functionality.AddRange( new List<Functionality> { Functionality.Nano } );

        // Reset the sensors
        CurrentSettings.Sensors.Clear();
        // Only the current settings end up with a single depth sensor. The pitch and roll
        // observables are removed to match, while DesiredSettings keeps its sensor list.
        CurrentSettings.Sensors.Add( new SensorData( SensorType.Depth ) );
        this.RemoveDeviceObservables( typeof( IPitchRollObs ) );

        SetDeviceCapabilityAndStatus( DeviceCapability.Ranging, CapabilityStatus.Good );
        SetDeviceCapabilityAndStatus( DeviceCapability.Telemetry, CapabilityStatus.Good );

        // Default power and gain are applied last, for a GEN_2 directional transducer, after the
        // identity flags have been set.
        CurrentSettings.SetDefaultPowerAndGain(true, DeviceGeneration.Six, TransducerType.Directional);
    }
    #endregion Constructor

    /// <summary>
    /// Plain auto-property override with no logic, starting at zero until set.
    /// </summary>
    public override int NanoTranponderBadRangeCountInPpm { get; set; }
}
