  /*
   * Drives a transponder that measures range-angle, depth and temperature. Each requested
   * SensorType becomes a telemetry command, and the commands run through the base DPT's
   * ExecuteCommands on m_iTelemetryTransceiver. The constructor and Load make sure the needed
   * SensorData entries exist in CurrentSettings, and the constructor marks the RAS, CT and CPR
   * capabilities read-write. Measurements run either on a thread-pool thread, where the whole
   * request is one batch with one outcome event, or synchronously, where each sensor runs alone
   * and its results are collected into the returned list. Both paths need an initialised
   * transceiver before any command is built.
   */
  using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

using Ixmebex.Acoustics.Interfaces;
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

using ICommunicationDevice = Ixmebex.Communication.ICommunicationDevice;

using System.Threading;
using Ixmebex;
using Ixmebex.DeviceManager.Commands.xCompatt;



    [Serializable]
    [Description("DPTi")]
    public class DPTi : DPT
    {
        private AutoResetEvent m_RASHandle = new AutoResetEvent(false);

        public DPTi(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp) : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Temperature is not added here but in Load, which also re-adds RangeAngle when the
            // settings lack it.
            CurrentSettings.Sensors.Add(new SensorData(SensorType.RangeAngle));

            // These are the three commands the measurement methods issue: RAS for RangeAngle, CT
            // for Temperature and CPR for Depth.
            SetDeviceCapabilityAndStatus(DeviceCapability.RAS, CapabilityStatus.Good);
            SetDeviceCapabilityAndStatus(DeviceCapability.CT, CapabilityStatus.Good);
            SetDeviceCapabilityAndStatus(DeviceCapability.CPR, CapabilityStatus.Good);
        }

        public override bool Load(XmlElement e)
        {
            // The checks run before base.Load. Exists keeps them idempotent, so repeated loads
            // never add a second SensorData of the same type.
            if (!CurrentSettings.Sensors.Exists(n => n.Sensor == SensorType.RangeAngle))
            {
                CurrentSettings.Sensors.Add(new SensorData(SensorType.RangeAngle));
            }
            if (!CurrentSettings.Sensors.Exists(n => n.Sensor == SensorType.Temperature))
            {
                CurrentSettings.Sensors.Add(new SensorData(SensorType.Temperature));
            }
            return base.Load(e);
        }
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            return base.Save(doc, ref SettingsElement);
        }

        /// <summary>
        /// All requested commands go into one ExecuteCommands call, so a single failing command
        /// marks the whole sequence Failed and only one event is published. Sensor types other than
        /// Depth, RangeAngle and Temperature are skipped silently.
        /// </summary>
        protected override void GetSensorMeasurementThread(List<SensorType> sensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
            {
                List<Command> commandsToBeExecuted = new List<Command>();

                foreach (SensorType st in sensorMeasurements)
                {
                    switch (st)
                    {
                        case SensorType.Depth:
                            commandsToBeExecuted.Add(new CPR_Command(m_iTelemetryTransceiver, this, 1));
                            break;
                        case SensorType.RangeAngle:
                            // Only RangeAngle carries requiredTxTime and the time provider, so the
                            // requested transmit time applies to this command alone. The trailing
                            // 1 is passed to every command as given.
                            commandsToBeExecuted.Add(new RAS_Command(m_iTelemetryTransceiver, this, requiredTxTime, 1, TimeProvider));
                            break;
                        case SensorType.Temperature:
                            commandsToBeExecuted.Add(new CT_Command(m_iTelemetryTransceiver, this, 1)); 
                            break;
                    }
                }

                if (ExecuteCommands(commandsToBeExecuted, bProvideClientFeedback))
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, @"Command sequence complete", false, true);
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed sensor measurement", false, true);
                }
            }
            else
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No Telemetry Transceiver", false, true);
        }

        /// <summary>
        /// Returns at once. BeginInvoke queues GetSensorMeasurementThread on the thread pool with
        /// no callback, so the caller learns the outcome only through the command sequence events
        /// it publishes.
        /// </summary>
        public override void GetSensorMeasurementAsyncronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            ThreadedSensorMeasurementDelegate asynchronousMeasurement = new ThreadedSensorMeasurementDelegate(GetSensorMeasurementThread);

            asynchronousMeasurement.BeginInvoke(SensorMeasurements, requiredTxTime, bProvideClientFeedback, null, null);
        }
        /// <summary>
        /// Unlike the threaded path, each sensor gets its own single-command ExecuteCommands call,
        /// and a command's CommandResultList is appended only when that call succeeds. Each sensor
        /// publishes its own outcome, and true is returned only when every requested sensor passed.
        /// measurements stays null when the transceiver is missing or not initialised. The warm-up
        /// parameters are not read here. An exception is logged and swallowed, and measurements
        /// keeps the items already gathered.
        /// </summary>
        public override bool GetSensorMeasurementSynchronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements, bool bWaitForWarmup = true, int? nMaxWarmupWaitSeconds = null)
        {
            measurements = null;
            bool bCommandsPassed = false;
            bool bAllPassed = true;
            if(m_iTelemetryTransceiver!=null && m_iTelemetryTransceiver.IsInitialised)
            {
                measurements = new List<IDataItem>();
                try 
                { 
                    foreach (SensorType st in SensorMeasurements)
                    {
                        bCommandsPassed = false;
                        if (st == SensorType.RangeAngle)
                        {
                            RAS_Command cmdRAS = new RAS_Command(m_iTelemetryTransceiver, this, requiredTxTime, 1, TimeProvider);
                            List<Command> cmds = new List<Command>() { cmdRAS };

                            if (ExecuteCommands(cmds, bProvideClientFeedback))
                            {
                                measurements.AddRange(cmdRAS.CommandResultList);
                                bCommandsPassed = true;
                            }
                        }
                        if (st == SensorType.Depth)
                        {
                            CPR_Command cmdCPR = new CPR_Command(m_iTelemetryTransceiver, this, 1);
                            List<Command> cmds = new List<Command>() { cmdCPR };

                            if (ExecuteCommands(cmds, bProvideClientFeedback))
                            {
                                measurements.AddRange(cmdCPR.CommandResultList);
                                bCommandsPassed = true;
                            }
                        }
                        if (st == SensorType.Temperature)
                        {
                            CT_Command cmdCT = new CT_Command(m_iTelemetryTransceiver, this, 1);
                            List<Command> cmds = new List<Command>() { cmdCT };

                            if (ExecuteCommands(cmds, bProvideClientFeedback))
                            {
                                measurements.AddRange(cmdCT.CommandResultList);
                                bCommandsPassed = true;
                            }
                        }
                        // This runs inside the loop, so one event is published per requested
                        // sensor: a list of three sensors produces three events.
                        if (bCommandsPassed)
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, @"Command sequence complete", false, true);
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed sensor measurement", false, true);
                            bAllPassed = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e.ToString());
                }
            }
            return bCommandsPassed && bAllPassed;
        }

        #region Threaded Methods
        #endregion
    }
