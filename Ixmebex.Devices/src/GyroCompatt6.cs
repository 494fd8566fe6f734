/*
 * Sets up a gyro-equipped 6 kHz variant on top of Compatt6 and runs its sensor measurements. The
 * constructor replaces the base defaults with a new GyroCompatt6Properties set, tunes its
 * channels, telemetry, gain and power, and clones it into DesiredSettings. It then declares the
 * device's capabilities and adds sensor entries to CurrentSettings.
 * GetSensorMeasurementSynchronously sends one SENS command through ExecuteCommands and publishes
 * started, complete or failed events around it. A busy flag stops a second request from starting
 * while one is running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;

[Serializable]
[Description("Gyro Compatt 6")]
public class GyroCompatt6 : Compatt6
{
    /// <summary>
    /// True only while ExecuteCommands is running for a sensor request. While it is set, a new
    /// request returns false and publishes no event.
    /// </summary>
    private bool m_bSensorBusy;

    public GyroCompatt6(
        Device device,
        DeviceUID DeviceUID,
        ICommunicationDevice iCommsDevice,
        SuperDelegate PropertyUpdatedDelegate,
        SuperDelegate commandSequenceStateChangedDelegate,
        SuperDelegate operationalStatusChangedDelegate,
        ITimeProvider itp)
        : base(
            device,
            DeviceUID,
            iCommsDevice,
            PropertyUpdatedDelegate,
            commandSequenceStateChangedDelegate,
            operationalStatusChangedDelegate,
            itp)
    {
        // Overwrite some default settings
        CurrentSettings = PropertyFactory.CreateDefaultProperties<GyroCompatt6Properties>(DeviceUID);

        // This is a 6kHz barnacle specific setting
        CurrentSettings.AddressingType = AddressingType.Compatt6;

        // This runs before the explicit gain and power assignments below, so those later values
        // are the ones left in CurrentSettings.
        CurrentSettings.SetDefaultPowerAndGain(
            bIs6GTransceiver: true,
            eDeviceGeneration: DeviceGeneration.Six,
            eTransducerType: TransducerType.Omni);

        // Interrogation and reply use the same default channel from the 6 kHz band chart.
        CurrentSettings.InterrogateChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.DEFAULT_COMPATTIV, Frequency_Band.LMF);
        CurrentSettings.ReplyChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.DEFAULT_COMPATTIV, Frequency_Band.LMF);
        // Transmit and receive telemetry are set to the same speed.
        CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.TELEMETRY_1_4;
        CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.TELEMETRY_1_4;
        // Detection and validation share one threshold of 48.
        CurrentSettings.DetectionLevel = 48;
        CurrentSettings.Validationlevel = 48;
        CurrentSettings.ReceiveGainList = new List<int> { 0, 10, 20, 30, 40, 50, 60, 70 }; // minimal index = max GAIN
        CurrentSettings.TransceiverGain = -1; // Max gain on CompattIV
        // Marks the address as modified after AddressingType was switched to instrument addressing
        // above.
        CurrentSettings.SetModifiedProperties(BeaconPropertyModified.Address);
        CurrentSettings.TelemetryPower = Telemetry_Power.High;
        CurrentSettings.DepthSensorOffset = BeaconDepthSensorOffsets.GyroCompattDepthSensorOffset_METERS;
        CurrentSettings.BeaconStyle = BeaconStyle.Standard;

        // Clone the settings to create desired ones.
        DesiredSettings = (CurrentSettings.Clone() as GyroCompatt6Properties);

        // Set up the capabilities
        SetDeviceCapabilityAndStatus(DeviceCapability.Position, CapabilityStatus.Good);
        // Pitch, roll and heading support is paired with registering the matching observable type
        // just below.
        SetDeviceCapabilityAndStatus(DeviceCapability.HeadingPitchRoll, CapabilityStatus.Good);
        SetDeviceCapabilityAndStatus(DeviceCapability.TelemetryTemperature, CapabilityStatus.Good);
        SetDeviceCapabilityAndStatus(DeviceCapability.TelemetryDepth, CapabilityStatus.Good);
        AddDeviceObservables(typeof(IPitchRollHeadingObs));

        // The sensor entries, the update rate and the transducer type are set on CurrentSettings
        // after DesiredSettings has been cloned from it.
        CurrentSettings.Sensors.Add(new SensorData(SensorType.Temperature));
        CurrentSettings.Sensors.Add(new SensorData(SensorType.Pressure));

        // Measure at 5Hz by default
        GetCurrentSettings().SensorUpdaterate = 5;

        // Matches the transducer type already passed to SetDefaultPowerAndGain.
        CurrentSettings.TransducerType = TransducerType.Omni;
    }

    /// <summary>
    ///     Requests a sensor measurement from the device via the telemetry transceiver
    /// </summary>
    public override bool GetSensorMeasurementSynchronously(
        List<SensorType> SensorMeasurements,
        PCInstrumentTime requiredTxTime,
        bool bProvideClientFeedback,
        out List<IDataItem> measurements,
        bool bWaitForWarmup = true,
        int? nMaxWarmupWaitSeconds = null
    )
    {
        // Both out values start at their failure defaults, so every path that gets no success
        // returns false with measurements null.
        var bSuccess = false;
        measurements = null;

        // A call made while a request is in progress skips everything, including the started
        // event, and returns false.
        if (m_bSensorBusy == false)
        {           
            // The started event is published before the checks, so a missing transceiver gives a
            // started event followed by a failed one.
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Requesting GyroCompatt6 sensor measurement");

            // The transceiver must be present and initialised, and CurrentSettings must be
            // non-null, before the SENS command is sent.
            if (m_iTelemetryTransceiver != null &&
                m_iTelemetryTransceiver.IsInitialised &&
                (CurrentSettings != null))
            {
                // The flag is set only after the checks pass, so a failed check never blocks later
                // calls.
                m_bSensorBusy = true;

                // Send an SENS command to the device to collect the response
                var command = new TypeIVCommandSet.SENS_Command(m_iTelemetryTransceiver, this, false);

                var Sensorcommands = new List<Command>
                {
                    command
                };

                // The feedback flag is passed on unchanged, and the sequence counts as successful
                // only if ExecuteCommands returns true.
                if (ExecuteCommands(Sensorcommands, bProvideClientFeedback))
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                    bSuccess = true;
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed sensor measurement");
                }

                // The flag is cleared on both the success and the failure branch once
                // ExecuteCommands returns.
                m_bSensorBusy = false;
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver available.");                
            }
        }

        // Returns true only when the SENS command sequence completed.
        return bSuccess;
    }

    /// <summary>
    ///     Returns the default properties for this device type using the DeviceUID provided.
    /// </summary>
    public override T GetDefaultProperties<T>() => PropertyFactory.CreateDefaultProperties<GyroCompatt6Properties>(CurrentSettings.DeviceUID) as T;
}
