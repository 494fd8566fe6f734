/*
 * Configures a gyro-equipped beacon variant of Compatt5 and reads its attitude, depth and
 * sound-speed sensors over the telemetry transceiver. The constructor starts the device in
 * State_Unknown, builds default GyroCompatt5Properties, overwrites a fixed set of acoustic and
 * telemetry defaults, flags every property modified and clones the result into DesiredSettings.
 * Synchronous measurement makes one single-command ExecuteCommands call per requested sensor,
 * publishes an event after each, and stops at the first failure. GetDefaultProperties builds fresh
 * factory defaults rather than reusing the constructor's values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex;
using Ixmebex.DeviceManager.Commands.xCompatt;
using Ixmebex.DeviceManager.TransceiverInterface;


    [Serializable]
    [Description("Gyro Compatt Mk5")]
    public class GyroCompatt5 : Compatt5
    {
        #region Initialisation

        public GyroCompatt5(Device device, Ixmebex.UID.DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice, Ixmebex.Generic.DataTypes.Primitives.SuperDelegate PropertyUpdatedDelegate, Ixmebex.Generic.DataTypes.Primitives.SuperDelegate commandSequenceStateChangedDelegate, Ixmebex.Generic.DataTypes.Primitives.SuperDelegate operationalStatusChangedDelegate, Ixmebex.Time.ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Replaces whatever state the base constructor left, so a new instance starts in
            // State_Unknown.
            CurrentState = CompattState.CreateInstance(typeof(Beacon.State_Machine.State_Unknown));

            // Replaces the base constructor's settings object entirely; every assignment below
            // edits this new instance.
            CurrentSettings = PropertyFactory.CreateDefaultProperties<GyroCompatt5Properties>(DeviceUID);

            CurrentSettings.AddressingType = AddressingType.Compatt5;

            CurrentSettings.InterrogateChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Undefined, Frequency_Band.LF);
            CurrentSettings.ReplyChannel = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Undefined, Frequency_Band.LF);
            CurrentSettings.TransmitTelemetrySpeed = Ixmebex.DeviceManager.TransceiverInterface.Transmit_Telemetry.TRANSMIT_SPEED_HIGH_LONG;
            CurrentSettings.ReceiveTelemetrySpeed = Ixmebex.DeviceManager.TransceiverInterface.Receive_Telemetry.AUTO;
            CurrentSettings.DetectionLevel = 48;
            CurrentSettings.Validationlevel = 48;
            CurrentSettings.BeaconRangingPower = Ixmebex.DeviceManager.TransceiverInterface.Transmit_Power.Low;
            CurrentSettings.TransceiverRangingPower = Ixmebex.DeviceManager.TransceiverInterface.Range_Power.Low;
            CurrentSettings.TransceiverGain = -1;
            CurrentSettings.BeaconReceiveGain = Ixmebex.DeviceManager.TransceiverInterface.Gain_Levels.Medium;
            CurrentSettings.DataReplyType = CompattDataReplyType.Unknown;
            CurrentSettings.DepthSensorOffset = BeaconDepthSensorOffsets.GyroCompattDepthSensorOffset_METERS;
            CurrentSettings.BeaconStyle = BeaconStyle.Standard;
            CurrentSettings.TransducerType = TransducerType.Omni;
            CurrentSettings.TelemetryGain = 30;
            CurrentSettings.TelemetryPower = Telemetry_Power.Low;
            // Eight gain steps from 0 to 70 in tens; the TelemetryGain of 30 set above is one of
            // them.
            CurrentSettings.ReceiveGainList = new List<int> { 0, 10, 20, 30, 40, 50, 60, 70 };
            // All properties are flagged before the clone, so DesiredSettings is taken from the
            // fully configured object. A setting assigned after the clone is made on
            // CurrentSettings only.
            CurrentSettings.SetModifiedProperties(new DevicePropertyModified[] { DevicePropertyModified.All });
            // as yields null rather than throwing if Clone returns another type.
            DesiredSettings = CurrentSettings.Clone() as GyroCompatt5Properties;
            
            SetDeviceCapabilityAndStatus(DeviceCapability.SPR, CapabilityStatus.Good);
            SetDeviceCapabilityAndStatus(DeviceCapability.BatteryMonitoring, CapabilityStatus.Good);
            SetDeviceCapabilityAndStatus(DeviceCapability.HeadingPitchRoll, CapabilityStatus.Good);
            SetDeviceCapabilityAndStatus(DeviceCapability.RAS, CapabilityStatus.Good);

            // Registers the pitch-roll-heading observable that matches the PRH capability just
            // enabled.
            AddDeviceObservables(typeof(IPitchRollHeadingObs));
            GetCurrentSettings().SensorUpdaterate = 5;
        }

        #endregion

        #region Sensor/Transceiver Communication

        /// <summary>
        /// Gets the current sensor measurement telegram IDataItems.
        /// </summary>
        /// <param name="SensorMeasurements">The sensor measurements.</param>
        /// <param name="requiredTxTime">Required Tx Time</param>
        /// <param name="bProvideClientFeedback">Whether to provide command sequence event feedback</param>
        /// <returns>Returns whether the sensor measurements succeeded.</returns>
        public override bool GetSensorMeasurementSynchronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements, bool bWaitForWarmup = true, int? nMaxWarmupWaitSeconds = null)
        {
            // returnValue starts true, and each successful sensor sets it to true again. The first
            // failing sensor sets false and breaks out of the loop, so later sensors are never
            // requested.
            bool returnValue = true;
            measurements = null;

            if (m_iTelemetryTransceiver != null)
            {
                if (m_iTelemetryTransceiver.IsInitialised)
                {
                    foreach (SensorType st in SensorMeasurements)
                    {
                        // PRH is read with HRP_Command, Depth with CPR_Command and Pressure with
                        // CSS_Command, whose failure message names sound speed; other types are
                        // ignored. Every success publishes its own Complete event, so a request
                        // for PRH then Depth gives two.
                        if (st == SensorType.HeadingRollPitch)
                        {
                            HRP_Command cmdHRP = new HRP_Command(m_iTelemetryTransceiver, this,1);
                            List<Command> cmds = new List<Command>() { cmdHRP };

                            if (ExecuteCommands(cmds, bProvideClientFeedback))
                            {
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, @"Command sequence complete", false, true);
                                returnValue = true;
                            }
                            else
                            {
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, @"Failed PRH sensor measurement", false, true);
                                returnValue = false;
                                break;
                            }
                        }
                        if (st == SensorType.Depth)
                        {
                            CPR_Command cmdCPR = new CPR_Command(m_iTelemetryTransceiver, this,1);
                            List<Command> cmds = new List<Command>() { cmdCPR };

                            if (ExecuteCommands(cmds, bProvideClientFeedback))
                            {
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, @"Command sequence complete", false, true);
                                returnValue = true;
                            }
                            else
                            {
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, @"Failed depth sensor measurement", false, true);
                                returnValue = false;
                                break;
                            }
                        }
                        if (st == SensorType.Pressure)
                        {
                            CSS_Command cmdCSS = new CSS_Command(m_iTelemetryTransceiver, this,1);
                            List<Command> cmds = new List<Command>() { cmdCSS };

                            if (ExecuteCommands(cmds, bProvideClientFeedback))
                            {
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, @"Command sequence complete", false, true);
                                returnValue = true;
                            }
                            else
                            {
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, @"Failed sound speed sensor measurement", false, true);
                                returnValue = false;
                                break;
                            }
                        }
                    }
                }
                else
                    returnValue = true;

                // Published whenever a transceiver is attached: after full success, after a
                // failure break, and when it is not initialised. With no transceiver, nothing is
                // published.
                PublishOperationalStatus(OperationalStatus.Operational);
            }

            return returnValue;
        }

        #endregion

        /// <summary>
        /// Builds new factory defaults for the stored DeviceUID. It does not apply the values the
        /// constructor assigns after its own factory call. The as cast gives null when T is neither
        /// GyroCompatt5Properties nor a base of it.
        /// </summary>
        public override T GetDefaultProperties<T>()
        {
            return PropertyFactory.CreateDefaultProperties<GyroCompatt5Properties>(CurrentSettings.DeviceUID) as T;
        }
    }
