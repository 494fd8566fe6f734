/*
 * Controls a telemetry-linked positioning beacon by building lists of transceiver commands and
 * running them through ExecuteCommands inherited from the base class. Public entry points either
 * run the work on a worker (AsyncMethodInvoker, SimpleThread or delegate BeginInvoke) or
 * synchronously. Callbacks then read the worker's bool result and broadcast a property snapshot.
 * The beacon's state lives in two property objects: DesiredSettings holds what callers ask for,
 * and CurrentSettings holds what has been applied or is assumed to be on the beacon; AsyncApply
 * and UpdateBeaconConfiguration move values from the first to the second. Each sequence reports
 * progress through PublishCommandSequenceEvent and PublishOperationalStatus, and several take the
 * base state lock so that sequences do not overlap. Load and Save persist a fixed set of XML
 * attributes, and m_bReset decides whether the next configuration apply also re-identifies the
 * beacon and resets its battery-override flag.
 */
using static Compatt6;
using TypeIVCommandSet;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Xml;
using Ixmebex.Communication;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Acoustics;

    /// <summary>
    /// Beacon device for a single hardware model that is reached only through a telemetry
    /// transceiver (m_iTelemetryTransceiver). It has no discovery and no pinger tracking, and it
    /// reports itself as a Type 4 device.
    /// </summary>
    public class RT_6_6000 : Bellerophon_base, IType4Device
    {
        #region Framework

        /// <summary>
        /// One settings reader is shared by every instance and opened when the type is first used.
        /// It supplies the system index here and the default operating depth in
        /// UpdateTelemetryDevice.
        /// </summary>
        private static readonly ApplicationSerializer s__ApplicationSettings = ApplicationSerializer.Open(false);

        /// <summary>
        /// Scope Flags for what has changed when things are saved
        /// </summary>
        [Flags]
        private enum WhatToDo : uint
        {
            /// <summary>
            /// The flag values are distinct powers of two (0, 1, 2, 4 … 64), so any set of them can
            /// be OR-ed into one uint without overlap.
            /// </summary>
            Nothing = 0,
            PublishCommandSequenceEvent_Finished = 1,
            PublishOperationStatus_Operational = 2,

            SetDeviceCapabilityAndStatus_Ranging_GOOD = 4,
            PublishAlarm_BeaconTilted_RAISE = 8,
            PublishAlarm_BeaconTilted_CLEAR = 16,

            //Command Failed
            PublishCommandSequenceEvent_FinishedWidthError_NoRetryRequired_NO_TELEMETRY = 32,
            PublishCommandSequenceEvent_FinishedWidthError_NoRetryRequired_FAILED_TO_UPDATE = 64

        }

        /// <summary>
        /// When false, the next non-basic UpdateBeaconConfiguration also queues identification (if
        /// the ID is "Unknown") and a battery-override reset. ResetDefaults clears it, while Load
        /// and any successful configuration set it.
        /// </summary>
        protected bool m_bReset;

        protected Ixmebex.Helpers.InstrumentTime m_LastUnitStatusCheckTime = Ixmebex.Helpers.InstrumentTime.MinValue;

        /// <summary>
        /// Read once per instance from the DeviceManager/SystemIndex setting, with "1" when the
        /// setting is absent; Convert.ToInt32 throws FormatException on a non-numeric value. A
        /// value of 0 selects auto channels in the constructor, and values above 0 enable the
        /// multi-user SUB command paths and index VirtualBeaconCollection.
        /// </summary>
        private readonly int m_nSystemIndex = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "SystemIndex", "1"));

        /// <summary>
        /// Constructor: Creates the Handlers it supports (Telemetry and beacon)
        /// </summary>
        public RT_6_6000(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Builds the default LPT properties and then overrides gains, timing, telemetry and
            // band for this model. DesiredSettings is cloned from CurrentSettings only after every
            // assignment, so both start out identical and no later desired change is seen as a
            // difference until a caller sets one.
            CurrentSettings = PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>(DeviceUID);
            CurrentSettings.AddressingType = Ixmebex.DeviceManager.BeaconInterface.AddressingType.Compatt6;
            CurrentSettings.SetDefaultPowerAndGain(true, DeviceGeneration.Six, Ixmebex.DeviceManager.BeaconInterface.TransducerType.Omni, null);
            CurrentSettings.IsRT6_6000 = true;

            // With system index 0, interrogate and reply channels are both set to the low-band
            // Auto channel. Any other index keeps whatever channels the default properties
            // provided.
            if (m_nSystemIndex == 0)
            {
                CurrentSettings.InterrogateChannel = Ixmebex.Acoustics.FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Auto, Frequency_Band.LMF); //use auto
                CurrentSettings.ReplyChannel = Ixmebex.Acoustics.FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Auto, Frequency_Band.LMF); //use auto
            }

            //LOWER TX AND RX
            CurrentSettings.DetectionLevel = 48;
            // Detection and validation are both 48. SetDefaultDetectionLevel may later replace the
            // detection level according to the address range.
            CurrentSettings.Validationlevel = 48;
            CurrentSettings.BeaconReceiveGain = Ixmebex.DeviceManager.TransceiverInterface.Gain_Levels.High;

            //BROADER PATTERNS
            CurrentSettings.TurnAroundTime = 80;
            CurrentSettings.ActivityTime = 15;
            // The eight receive-gain steps run from 0 to 70 in steps of 10, the same range the
            // ReceiveGainList always offers to callers.
            CurrentSettings.ReceiveGainList = new List<int>() { 0, 10, 20, 30, 40, 50, 60, 70 };

            //so we can detect currents
            CurrentSettings.HasTelemetry = true;
            // Marks every property as modified, so the first apply treats all of them as changes
            // to send.
            CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);
            CurrentSettings.HasNoResponderFunctionality = true;

            CurrentSettings.TelemetryPower = Telemetry_Power.Max;
            CurrentSettings.BeaconStyle = BeaconStyle.Unknown;

            //full comms over telemetry for this
            CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.eBothTelemetriesEnabled;
            // Both telemetry directions are enabled here. SetProperties forces the desired speeds
            // back to these values every time, so callers cannot change them through that path.
            CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.eBothTelemetriesEnabled;
            CurrentSettings.FrequencyBand = Frequency_Band.MF;

            //set the desired to reflect the current
            DesiredSettings = (CurrentSettings.Clone() as LPTBeaconProperties);
        }
        #endregion

        #region RT 6000 functionality setup
        public override Receive_Telemetry[] GetReceiveTelemetrySchemes()
        {
            return BeaconTelemetrySchemes.Receive(CurrentSettings);
        }

        public override Transmit_Telemetry[] GetTransmitTelemetrySchemes()
        {
            return BeaconTelemetrySchemes.Transmit(CurrentSettings);
        }

        public override Ixmebex.Acoustics.Interfaces.IChannel GetAvailableInterrogateChannels(ref List<Ixmebex.Acoustics.Interfaces.IChannel> InterrogateChannels, Ixmebex.Acoustics.Interfaces.Frequency_Band band)
        {
            // Lists wideband individual and common interrogate channels for the requested band and
            // then always appends the low-band Auto channel. The ref list is replaced, not
            // appended to.
            InterrogateChannels = Ixmebex.Acoustics.FrequencyChart.GetChannelsOfType(new Type[] { typeof(WidebandIndividualInterrogateChannel), typeof(WidebandCommonInterrogateChannel) }, band);
            InterrogateChannels.Add(Ixmebex.Acoustics.FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Auto, Frequency_Band.LMF));//use auto also

            // Returns the currently selected interrogate channel from the base, not an entry taken
            // from the list just built.
            return InterrogateChannel;
        }

        /// <summary>
        /// Both arguments are ignored; the reply channel comes only from CurrentSettings, and the
        /// ref list is left untouched.
        /// </summary>
        public override IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel)
        { return CurrentSettings.ReplyChannel; }

        public override double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes)
        {
            if (dTurnAroundTimes != null)
            {
                // Appends 80, 120, 160 … 640, which is 15 values, without clearing the list first.
                // A caller that passes the same list twice gets 30 entries. The channel arguments
                // have no effect on the choices.
                for (int i = 80; i <= 640; i += 40)
                    dTurnAroundTimes.Add(i);
            }
            // The returned value is the applied turnaround time, whether or not it appears in the
            // list of choices.
            return CurrentSettings.TurnAroundTime;
        }

        public override BeaconProperties ResetDefaults()
        {
            // CurrentSettings is assumed to implement IType4Properties; if it does not, the cast
            // gives null and the SetFixedStatusCompleteFlag call throws.
            IType4Properties iTypeIVSettings = CurrentSettings as IType4Properties;

            //setting defaults
            this.m_LastBatteryCheckTime = CommonTime.MinValue;
            this.m_LastUpdateTime = PCInstrumentTime.MinValue;

            // Clears the fixed-status completion flag so that a later fixed-status query runs
            // again.
            iTypeIVSettings.SetFixedStatusCompleteFlag(false);

            //reset from beacon...
            BeaconProperties retval = null;
            // Returns a copy with every property flagged modified, so pushing it back through
            // SetProperties or an apply treats all values as changed.
            retval = GetPropertiesCopy() as BeaconProperties;
            if (retval != null)
            {
                retval.SetModifiedProperties(DevicePropertyModified.All);
            }
            // Forces the next non-basic UpdateBeaconConfiguration to include the identification
            // and battery-override reset commands.
            m_bReset = false;

            return retval;
        }

        /// <param name="eSensorType"></param>
        public override void EnableSensor(SensorType eSensorType)
        {
            // Returns at once; AsyncEnableSensor runs on the invoker's worker, and
            // EnableSensorCallback receives the outcome. The sensor type is passed along but
            // ignored by the worker.
            var threadedWorkDelegate = new GenericDelegate<SensorType, bool>(AsyncEnableSensor);
            var callbackDelegate = new AsyncCallback(EnableSensorCallback);
            AsyncMethodInvoker<SensorType, bool> threadedWork = new AsyncMethodInvoker<SensorType, bool>(eSensorType, threadedWorkDelegate, callbackDelegate);
            if (threadedWork != null)
            {
                threadedWork.Execute();
            }
        }

        internal void EnableSensorCallback(IAsyncResult ia)
        {
            // The worker's delegate is recovered from the remoting AsyncResult so that EndInvoke
            // can be called on the same delegate instance. EndInvoke rethrows any exception thrown
            // by the worker, which the catch below logs.
            AsyncResult _asyncResult = (AsyncResult)ia;
            if (_asyncResult != null)
            {
                GenericDelegate<SensorType, bool> operation = (GenericDelegate<SensorType, bool>)_asyncResult.AsyncDelegate;
                if (operation != null)
                {
                    //Wait for the WaitHandle to become signaled.
                    try
                    {
                        // A true result only triggers a check of the modified flags on a fresh
                        // copy; the worker itself has already broadcast the property update.
                        if (operation.EndInvoke(ia) == true)
                        {
                            BeaconProperties current = GetPropertiesCopy() as BeaconProperties;
                            if (current != null)
                            {
                                current.AreAnyPropertiesModified();
                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex.ToString());
                    }
                }
            }
        }
        /// <param name="eSensorType"></param>
        internal bool AsyncEnableSensor(SensorType eSensorType)
        {
            bool retval = false;
            // The started event goes out before any state changes, so listeners always see a start
            // even when the command fails.
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Enabling Lodestar");

            // The flag is set before the SENS command is built and run, and is rolled back below
            // on failure, so CurrentSettings reflects the requested state only while the attempt
            // is in flight or after it has succeeded.
            CurrentSettings.SensorUpdatesEnabled = true;

            SENS_Command sensCmd = new SENS_Command(m_iTelemetryTransceiver, this, false, true, true);

            // GyroHRPEnabled is held false during the command and is set true only once the SENS
            // command succeeds.
            CurrentSettings.GyroHRPEnabled = false;

            if (ExecuteCommands(new List<Command>() { sensCmd }, true))
            {
                retval = true;
                CurrentSettings.GyroHRPEnabled = true;
            }
            else
            {
                // On failure no finished or failed sequence event is published here; listeners
                // learn the result only from the property broadcast that follows and from
                // ExecuteCommands' own reporting.
                CurrentSettings.SensorUpdatesEnabled = false;
            }

            // Broadcasts on both success and failure, so the display reflects the rolled-back or
            // committed flags.
            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            if (retval == true)
            {
                PublishOperationalStatus(OperationalStatus.Operational);
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Finished");
            }
            return retval;
        }

        /// <param name="eSensorType"></param>
        public override void DisableSensor(SensorType eSensorType)
        {
            // Mirrors EnableSensor: the worker does the command, and the callback broadcasts a
            // fresh copy only when the worker returns true.
            var threadedWorkDelegate = new GenericDelegate<SensorType, bool>(AsyncDisableSensor);
            var callbackDelegate = new AsyncCallback(DisableSensorCallback);
            AsyncMethodInvoker<SensorType, bool> threadedWork = new AsyncMethodInvoker<SensorType, bool>(eSensorType, threadedWorkDelegate, callbackDelegate);
            if (threadedWork != null)
            {
                threadedWork.Execute();
            }
        }

        internal void DisableSensorCallback(IAsyncResult ia)
        {
            AsyncResult _asyncResult = (AsyncResult)ia;
            if (_asyncResult != null)
            {
                GenericDelegate<SensorType, bool> operation = (GenericDelegate<SensorType, bool>)_asyncResult.AsyncDelegate;
                if (operation != null)
                {
                    //Wait for the WaitHandle to become signaled.
                    try
                    {
                        if (operation.EndInvoke(ia) == true)
                        {
                            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                        }
                    }

                    catch (Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex.ToString());
                    }
                }
            }
        }

        internal bool AsyncDisableSensor(SensorType eSensorType)
        {
            bool retval = false;
           
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Disabling Lodestar");
            // Cleared before the SENS command runs and restored to true when the command fails,
            // the reverse of AsyncEnableSensor.
            CurrentSettings.SensorUpdatesEnabled = false;

            SENS_Command sensCmd = new SENS_Command(m_iTelemetryTransceiver, this, false, true, true);

            // On success the gyro and data-status alarms are cleared, because no further sensor
            // data will arrive to raise or clear them.
            if (ExecuteCommands(new List<Command>() { sensCmd }, true))
            {
                PublishAlarm(DeviceAlarms.BeaconGyroStatus, DeviceAlarmState.Clear);
                PublishAlarm(DeviceAlarms.BeaconDataStatus, DeviceAlarmState.Clear);
                retval = true;
                CurrentSettings.GyroSensorStatus = "";
                CurrentSettings.GyroSensorStatus = "Off";
                CurrentSettings.GyroHRPEnabled = false;
            }
            else
            {
                // The failure path leaves the alarms and the gyro status text untouched.
                CurrentSettings.SensorUpdatesEnabled = true;
            }

            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            if (retval == true)
            {
                PublishOperationalStatus(OperationalStatus.Operational);
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Finished");
            }
            return retval;
        }
        #endregion

        /// <summary>
        /// The bool returned is what threadedWork.Execute reports about starting the worker. The
        /// release outcome itself reaches listeners through ReleaseCallback as a
        /// RemoteRequestEventArgs.
        /// </summary>
        public override bool Release(ReleaseType releaseType, bool bEmergency = false, Beacon_Address beaconAddress = null, bool provideClientFeedback = true)
        {
            bool retval = false;
            GenericDelegate<ReleaseObject, bool> threadedWorkDelegate = new GenericDelegate<ReleaseObject, bool>(AsyncRelease);
            AsyncCallback callbackDelegate = new AsyncCallback(ReleaseCallback);
            AsyncMethodInvoker<ReleaseObject, bool> threadedWork = new AsyncMethodInvoker<ReleaseObject, bool>(new ReleaseObject(releaseType, provideClientFeedback), threadedWorkDelegate, callbackDelegate);
            if (threadedWork != null)
            {
                retval = threadedWork.Execute();
            }
            return retval;
        }

        internal void ReleaseCallback(IAsyncResult ia)
        {
            AsyncResult _asyncResult = (AsyncResult)ia;
            if (_asyncResult != null)
            {
                GenericDelegate<ReleaseObject, bool> operation = (GenericDelegate<ReleaseObject, bool>)_asyncResult.AsyncDelegate;
                if (operation != null)
                {
                    //Wait for the WaitHandle to become signaled.
                    try
                    {
                        // The Release flag is marked and a property update is sent only on
                        // success, but the remote-request event below is sent in both cases with
                        // the bool result, so the requester always gets an answer.
                        bool released = operation.EndInvoke(ia);
                        if (released == true)
                        {
                            CurrentSettings.SetModifiedProperties(BeaconPropertyModified.Release);
                            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                        }
                        BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(this.GetDeviceInstanceUID(), GetPropertiesCopy(), RemoteRequestType.Release, released));
                    }
                    catch (Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex.ToString());
                    }
                }
            }
        }
        internal bool AsyncRelease(ReleaseObject releaseObject)
        {
            // A null request object ends the worker with false before any state is saved or any
            // command is queued.
            if (releaseObject == null)
            {
                return false;
            }

            bool bProvideClientFeedback = releaseObject.ProvideClientFeedback;
            ReleaseType releaseType = releaseObject.ReleaseType;

            bool bReleased = false;

            // The sequence state is saved here and restored before returning, so the release
            // sequence does not leave its own finished or failed state behind in
            // m_eCommandSequenceState.
            CommandSequenceState currentState = m_eCommandSequenceState;
            if (m_iTelemetryTransceiver != null)
            {
                // Navigation commands on the transceiver are suspended for the whole release
                // sequence and turned back on after both branches finish.
                m_iTelemetryTransceiver.DisableNavigationCommands = true;
                List<Command> commandList = new List<Command>();
                // When the beacon has not been identified or the fitted release is unknown, the
                // beacon is queried first and the fitted release read from the result is used.
                // Otherwise the caller's releaseType goes straight into the arm and release
                // commands.
                if (CurrentSettings.BeaconID == "Unknown" || CurrentSettings.ReleaseFitted == ReleaseType.Unknown)
                {
                    // FS is used when either telemetry direction is off or the release type is
                    // still unknown. SC is used only when both directions are enabled and the
                    // release type is known, which here means only the BeaconID was "Unknown".
                    if (CurrentSettings.TransmitTelemetrySpeed != Transmit_Telemetry.eBothTelemetriesEnabled || CurrentSettings.ReleaseFitted == ReleaseType.Unknown)
                    {
                        commandList.Add(new FS_Command(m_iTelemetryTransceiver, this, false));
                    }
                    else
                    {
                        commandList.Add(new SC_Command(m_iTelemetryTransceiver, this, false, false, false));
                    }
                    if (ExecuteCommands(commandList, bProvideClientFeedback))
                    {
                        // eNotFitted after identification ends with a finished event and no
                        // release, and bReleased stays false.
                        if (CurrentSettings.ReleaseFitted != ReleaseType.None)
                        {
                            commandList.Clear();
                            ReleaseType releaseToUse;
                            //In theory, this shouldn't be needed now, as changing the release to be an enum that is not a flag
                            if (!Enum.IsDefined(typeof(ReleaseType), CurrentSettings.ReleaseFitted))
                            {
                                // A ReleaseFitted value that is not a single defined member prints
                                // as a comma-separated list of names, for example "A, B", and the
                                // first name, "A", is parsed back. A defined value is used as it
                                // is.
                                string[] CSStart = CurrentSettings.ReleaseFitted.ToString().Split(',');
                                releaseToUse = (ReleaseType)Enum.Parse(typeof(ReleaseType), CSStart[0]);
                            }
                            else
                            {
                                releaseToUse = CurrentSettings.ReleaseFitted;
                            }
                            // Arm is queued before Release, and both run in one ExecuteCommands
                            // call, so the release is sent only after the arm succeeds within the
                            // same sequence.
                            commandList.Add(new REL_Command(m_iTelemetryTransceiver, this, false, ReleaseCommand.Arm, releaseToUse));
                            commandList.Add(new REL_Command(m_iTelemetryTransceiver, this, false, ReleaseCommand.Release, releaseToUse));
                            if (ExecuteCommands(commandList, bProvideClientFeedback))
                            {
                                bReleased = true;
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                            }
                            else
                            {
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to release");
                            }
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "No release mechanism found");
                        }
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to identify beacon - process aborted");
                    }
                }
                else
                {
                    // Known-beacon path: the caller's releaseType is used, and the fitted value
                    // stored in CurrentSettings is not consulted.
                    commandList.Add(new REL_Command(m_iTelemetryTransceiver, this, false, ReleaseCommand.Arm, releaseType));
                    commandList.Add(new REL_Command(m_iTelemetryTransceiver, this, false, ReleaseCommand.Release, releaseType));
                    if (ExecuteCommands(commandList, bProvideClientFeedback))
                    {
                        bReleased = true;
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to release");
                    }
                }
                // Re-enables navigation commands after either branch; this line is reached only
                // when the transceiver exists.
                m_iTelemetryTransceiver.DisableNavigationCommands = false;
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
            }
            // Restores the state captured at the start, overwriting whatever the release sequence
            // set.
            m_eCommandSequenceState = currentState;
            return bReleased;
        }

        public override bool BatteryTiltOverride(bool provideClientFeedback = true)
        {
            bool retval = false;

            GenericDelegate<bool, bool> threadedWorkDelegate = new GenericDelegate<bool, bool>(AsyncBatteryTiltOverride);
            AsyncCallback callbackDelegate = new AsyncCallback(BatteryTiltOverrideCallback);
            // The override flag is sent on a worker. The callback flags BatteryTiltFlagOverride
            // and broadcasts a copy only when the worker returns true.
            AsyncMethodInvoker<bool, bool> threadedWork = new AsyncMethodInvoker<bool, bool>(provideClientFeedback, threadedWorkDelegate, callbackDelegate);
            if (threadedWork != null)
            {
                retval = threadedWork.Execute();
            }
            return retval;
        }

        internal void BatteryTiltOverrideCallback(IAsyncResult ia)
        {
            AsyncResult _asyncResult = (AsyncResult)ia;
            if (_asyncResult != null)
            {
                GenericDelegate<bool, bool> operation = (GenericDelegate<bool, bool>)_asyncResult.AsyncDelegate;
                if (operation != null)
                {
                    //Wait for the WaitHandle to become signaled.
                    try
                    {
                        if (operation.EndInvoke(ia) == true)
                        {
                            CurrentSettings.SetModifiedProperties(BeaconPropertyModified.BatteryTiltFlagOverride);
                            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                        }
                    }
                    catch (Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex.ToString());
                    }
                }
            }
        }
        internal bool AsyncBatteryTiltOverride(bool provideClientFeedback)
        {
            bool bTiltOverrideFlag = false;

            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Setting battery/tilt override");
            if (m_iTelemetryTransceiver != null)
            {
                // An SC command carrying the battery-override parameter, the same parameter that
                // UpdateBeaconConfiguration resets with eResetBatteryOverrideFlag when m_bReset is
                // false.
                SC_Command commandObject = new SC_Command(m_iTelemetryTransceiver, this, false, SC_Command.SCParameter.eBatteryOverrideFlag, false, false);

                List<Command> commandList = new List<Command>() { commandObject };
                if (ExecuteCommands(commandList, provideClientFeedback) == true)
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");

                    BeaconProperties newProperties = GetCurrentSettings();
                    // A successful override clears the tilt alarm at once and sets
                    // BatteryTiltFlagOverride on the settings object that GetCurrentSettings
                    // returns.
                    PublishAlarm(DeviceAlarms.BeaconTilted, DeviceAlarmState.Clear);
                    if (newProperties != null)
                    {
                        newProperties.BatteryTiltFlagOverride = true;
                    }

                    bTiltOverrideFlag = true;
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set battery/tilt override");
                }
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
            }

            return bTiltOverrideFlag;
        }

        /// <summary>
        /// Gets the status of the battery
        /// </summary>
        /// <returns></returns>
        public override bool GetBatteryStatus(bool provideClientFeedback = true)
        {
            // The status read is started only when the transceiver's own settings implement
            // IType4Properties. Otherwise nothing happens, yet the method still always returns
            // true.
            if ((m_iTelemetryTransceiver != null) && (m_iTelemetryTransceiver.GetCurrentSettings() != null) && (m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties))
            {
                SimpleThread.Start(GetBatteryStatusThreadProc, provideClientFeedback);
            }
            return true;
        }

        private void GetBatteryStatusThreadProc(object o)
        {
            try
            {
                // The write lock is held with no timeout for the whole VS exchange, so this waits
                // behind any other sequence that holds the beacon state lock.
                using(m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
                {
                    bool bProvideClientFeedback = (bool)o;
                    BeaconProperties desiredSettingsCopy = GetDesiredSettings();

                    if ((desiredSettingsCopy != null) && (this.m_iTelemetryTransceiver != null))
                    {
                        try
                        {
                            // VS in info mode fetches version and status, which carries the
                            // battery data, and on success the refreshed properties are broadcast.
                            if (ExecuteCommands(new List<Command>() { new VS_Command(this.m_iTelemetryTransceiver, this, false, this.TimeProvider, CommandMode.Get)}, bProvideClientFeedback) == true)
                            {
                                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                            }
                            else
                            {
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Failed to retrieve battery status");
                            }
                        }
                        catch (Exception ex)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log(ex, "Attempt to get battery status");
                        }
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        internal override void ExternalCommandUpdate(object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
            }
        }

        public override void ShutDown()
        {
            // The turnaround time and address are returned to their shared pools before base
            // shutdown, so another beacon can claim them.
            base.ReleaseTAT(CurrentSettings.TurnAroundTime);
            AddressLookupTable.ReleaseAddress(CurrentSettings.Address);
            base.ShutDown();
        }

        public override bool Load(XmlElement e)
        {
            // A loaded beacon is treated as already configured, so the next non-basic apply skips
            // identification and the battery-override reset until ResetDefaults clears this flag.
            m_bReset = true;
            m_LastBatteryCheckTime = CommonTime.LoadAttribute(e, "BatteryCheckTime", CommonTime.MinValue);
            GetCurrentSettings().BeaconID = XMLHelper.LoadAttribute(e, "BeaconUID", string.Empty);
            // A missing attribute gives eNotFitted. An empty string is mapped to eNotFitted before
            // parsing. Any other name that is not a ReleaseType member makes Enum.Parse throw
            // ArgumentException.
            string strReleaseType = XMLHelper.LoadAttribute(e, "ReleaseType", ReleaseType.None.ToString());
            GetCurrentSettings().ReleaseFitted = (ReleaseType)Enum.Parse(typeof(ReleaseType), ((strReleaseType == string.Empty) ? ReleaseType.None.ToString() : strReleaseType));
            GetCurrentSettings().HasTelemetry = XMLHelper.LoadAttribute(e, "HasTelemetry", true);
            GetCurrentSettings().GyroHRPEnabled = XMLHelper.LoadAttribute(e, "GyroHRPEnabled", false);
            // The three gyro flags are written to both current and desired settings, so an apply
            // right after loading sees no difference for them.
            GetDesiredSettings().GyroHRPEnabled = XMLHelper.LoadAttribute(e, "GyroHRPEnabled", false);
            GetCurrentSettings().GyroDepthEnabled = XMLHelper.LoadAttribute(e, "GyroDepthEnabled", false);
            GetDesiredSettings().GyroDepthEnabled = XMLHelper.LoadAttribute(e, "GyroDepthEnabled", false);
            GetCurrentSettings().GyroSoundSpeedEnabled = XMLHelper.LoadAttribute(e, "GyroSoundSpeedEnabled", false);
            GetDesiredSettings().GyroSoundSpeedEnabled = XMLHelper.LoadAttribute(e, "GyroSoundSpeedEnabled", false);
            GetCurrentSettings().Functionality = Ixmebex.Helpers.XMLHelper.LoadEnumCollection<Ixmebex.DeviceManager.TransceiverInterface.Functionality>("Functionality", e);
            // The whole property sets load after the individual attributes, then the base loads
            // last; Save writes the same attribute names, and the two lists must stay in step.
            CurrentSettings.Load(e);
            DesiredSettings.Load(e);
            return base.Load(e);
        }

        /// <param name="doc"></param>
        /// <param name="SettingsElement"></param>
        public override bool Save(XmlDocument doc, ref XmlElement SettingsElement)
        {
            //save the battery checktime
            m_LastBatteryCheckTime.SaveAttribute(ref doc, ref SettingsElement, "BatteryCheckTime");
            // Writes the same attribute names that Load reads. ReleaseType is written as an enum
            // name, which Load parses back with Enum.Parse.
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "BeaconUID", GetCurrentSettings().BeaconID);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "HasTelemetry", GetCurrentSettings().HasTelemetry);
            XMLHelper.SaveEnumAttribute(ref doc, ref SettingsElement, "ReleaseType", GetCurrentSettings().ReleaseFitted);           
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroHRPEnabled", GetCurrentSettings().GyroHRPEnabled);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroDepthEnabled", GetCurrentSettings().GyroDepthEnabled);
            XMLHelper.SaveAttribute(ref doc, ref SettingsElement, "GyroSoundSpeedEnabled", GetCurrentSettings().GyroSoundSpeedEnabled);
            XMLHelper.SaveEnumCollection(ref doc, ref SettingsElement, "Functionality", GetCurrentSettings().Functionality);
            base.Save(doc, ref SettingsElement);
            // The result returned is CurrentSettings.Save; base.Save runs first, and its own
            // result is not used.
            return CurrentSettings.Save(doc, ref SettingsElement);
        }

        protected void SetDefaultDetectionLevel()
        {
            // Runs only when DetectionLevel is flagged modified, and replaces the level according
            // to the address. Addresses outside all three ranges keep their current level.
            if (CurrentSettings.ArePropertiesModified(TransceiverPropertyModified.DetectionLevel) == true)
            {
                // For example, address 2000 falls in 1701–3114 and gets 42.0, address 200 gets
                // 48.0, address 6000 gets 35.0, and address 4000 matches no range and is left
                // unchanged.
                if (CurrentSettings.Address.Value >= 101 && CurrentSettings.Address.Value <= 1514)
                    CurrentSettings.DetectionLevel = 48.0;
                if (CurrentSettings.Address.Value >= 1701 && CurrentSettings.Address.Value <= 3114)
                    CurrentSettings.DetectionLevel = 42.0;
                if (CurrentSettings.Address.Value >= 5001 && CurrentSettings.Address.Value <= 6314)
                    CurrentSettings.DetectionLevel = 35.0;
            }
            return;
        }

        #region Custom Implementation
        public void CheckDPTProperties()
        {
            List<Command> commandList = new List<Command>();
        }

        #endregion

        /// <summary>
        /// Updated the telemetry transceiver before ranging etc (particularly for things with external housings)
        /// </summary>
        internal override void UpdateTelemetryDevice()
        {
            if (m_iTelemetryTransceiver != null)
            {
                double maxRange = 6000.0;
                double dParsedRange;
                // The configured default operating depth is written to the transceiver's desired
                // operating range only when it parses as a double; otherwise the transceiver's
                // existing range stays.
                if (double.TryParse(s__ApplicationSettings.GetSettingsData("Job", "DefaultOperatingDepthMetres"), out dParsedRange) == true)
                {
                    maxRange = dParsedRange;
                    m_iTelemetryTransceiver.GetDesiredSettings().OperatingRange = maxRange;
                }

                m_iTelemetryTransceiver.SetTelemetryPowerLevel(CurrentSettings.TelemetryPower);
                m_iTelemetryTransceiver.SetTelemetryGainLevel(this.DesiredSettings.TelemetryGain);
                // The operating-range timeout in milliseconds is converted to whole seconds,
                // rounded up, and cast to the wait enum; for example 8500 ms becomes 9. It is
                // taken from the range just set above.
                Telemetry_Wait wait = (Telemetry_Wait)Math.Ceiling((Command.CalculateTimeoutMillisecsFromOperatingRange(m_iTelemetryTransceiver.GetDesiredSettings().OperatingRange) / 1000d));
                m_iTelemetryTransceiver.SetTelemetryWait(wait);
                m_iTelemetryTransceiver.SetDetectionLevel(CurrentSettings.DetectionLevel);
                m_iTelemetryTransceiver.SetRangePower(CurrentSettings.TransceiverRangingPower);

               
                int band = (int)GetCurrentSettings().FrequencyBand;
                // Lets the auto-gain helper pick transceiver gain from this beacon's address, band
                // and range before the settings are applied.
                Ixmebex.Devices.Transceivers.RangingDisseminator.AutoGainControl.GetGainFromChannel(m_iTelemetryTransceiver, GetCurrentSettings().Address.Value, band, maxRange);

                // All the transceiver setters above are only staged; ApplyProperties commits them
                // in one step.
                m_iTelemetryTransceiver.ApplyProperties();
            }
        }
        public override void SetProperties(Ixmebex.DeviceManager.Interface.DeviceProperties deviceProperties)
        {
            // Any argument that is not BeaconProperties, including null, is ignored silently.
            if (deviceProperties == null || !(deviceProperties is BeaconProperties))
                return;

            BeaconProperties LPTBeaconProperties = deviceProperties as BeaconProperties;
            // The three telemetry values go straight into CurrentSettings when flagged, without
            // any command, because they only configure the local transceiver (see
            // UpdateTelemetryDevice).
            if (LPTBeaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryPower) == true)
            {
                GetCurrentSettings().TelemetryPower = LPTBeaconProperties.TelemetryPower;
            }
            if (LPTBeaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryWait) == true)
            {
                GetCurrentSettings().TelemetryWait = LPTBeaconProperties.TelemetryWait;
            }
            if (LPTBeaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryGain) == true)
            {
                GetCurrentSettings().TelemetryGain = LPTBeaconProperties.TelemetryGain;
            }

            // The sensor list is copied into a new list so that later changes to the caller's list
            // do not reach DesiredSettings.
            DesiredSettings.Sensors = new List<SensorData>(LPTBeaconProperties.Sensors);
            DesiredSettings.Update(deviceProperties as BeaconProperties);
            // Applied after Update, so any speed the caller sent is overwritten with both
            // telemetries enabled.
            DesiredSettings.TransmitTelemetrySpeed = Transmit_Telemetry.eBothTelemetriesEnabled;
            DesiredSettings.ReceiveTelemetrySpeed = Receive_Telemetry.eBothTelemetriesEnabled;
        }

        public override T GetDefaultProperties<T>()
        {
            return PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>(CurrentSettings.DeviceUID) as T;
        }

        // Async
        private void EnableDisableThreadProc(object o)
        {
            try
            {
                BeaconProperties desiredSettingsCopy = GetDesiredSettings();
                bool bProvideClientFeedback = (bool)o;
                // Requires a desired settings object, a transceiver, and transceiver settings that
                // implement IType4Properties; otherwise a failed event is published and nothing is
                // sent.
                if ((desiredSettingsCopy != null) && (this.m_iTelemetryTransceiver != null) && (m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties))
                {
                    try
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, desiredSettingsCopy.Enabled ? "Enabling beacon" : "Disabling beacon");
                        List<Command> commandList = new List<Command>();

                        // Any change to pinger mode must be sent with special message (MULTI), as it works differently to
                        // multi-system and adding a real-mode command to the sequence would upset our channel data
                        if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && ProductSettings.SupportsMultiUser() && m_nSystemIndex > 0 && desiredSettingsCopy.InterrogateMode == InterrogateMode.NAV)
                        {
                            // SUB is used only when the beacon has pinger functionality,
                            // multi-user is supported, the system index is above 0 and the desired
                            // interrogate mode is pinger; it carries the desired Enabled value
                            // directly. Every other case sends a real-time CS update.
                            commandList.Add(new SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, CommandMode.Set, desiredSettingsCopy.Enabled));
                        }
                        else
                        {
                            commandList.Add(new CS_Command(m_iTelemetryTransceiver, this, false, CommandMode.Set, false));
                        }

                        if (ExecuteCommands(commandList, bProvideClientFeedback) == true)
                        {
                            // Enabled is marked modified on CurrentSettings only after the command
                            // succeeds, and the finished event is published with its extra true
                            // argument.
                            CurrentSettings.SetModifiedProperties(BeaconPropertyModified.Enabled);
                            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", true);
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to enable/disable beacon");
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "Attempt to Enable/Disable Beacon - was beacon configured in first place?");
                    }
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <param name="provideClientFeedback"></param>
        public override void Enable(bool provideClientFeedback = true)
        {
            //set the mode of the beacon
            DesiredSettings.Enabled = true;
            // Enable and Disable differ only in the desired Enabled value that they set before
            // starting the thread, and the worker reads it from DesiredSettings.
            SimpleThread.Start(EnableDisableThreadProc, provideClientFeedback);
        }

        /// <param name="provideClientFeedback"></param>
        public override void Disable(bool provideClientFeedback = true)
        {
            DesiredSettings.Enabled = false;
            SimpleThread.Start(EnableDisableThreadProc, provideClientFeedback);
        }
        public override bool IsType4Beacon()
        {
            return true;
        }

        public override IType4Device GetType4DeviceInterface()
        {
            return this;
        }

        public override bool RequestAcousticLinkStatus(LinkStatusMode eMode, bool provideClientFeedback = true)
        {
            // Goes straight to ALSRequest, which runs AsyncALSRequest on a worker and reports
            // through ALSCallback.
            return ALSRequest(eMode, provideClientFeedback);
        }

        internal bool ALSRequest(LinkStatusMode eMode, bool provideClientFeedback)
        {
            bool retval = false;
            GenericDelegate<LinkStatusObject, bool> threadedWorkDelegate = new GenericDelegate<LinkStatusObject, bool>(AsyncALSRequest);
            AsyncCallback callbackDelegate = new AsyncCallback(ALSCallback);
            AsyncMethodInvoker<LinkStatusObject, bool> threadedWork = new AsyncMethodInvoker<LinkStatusObject, bool>(new LinkStatusObject(eMode, provideClientFeedback), threadedWorkDelegate, callbackDelegate);
            if (threadedWork != null)
            {
                retval = threadedWork.Execute();
            }
            return retval;
        }

        internal void ALSCallback(IAsyncResult ia)
        {
            AsyncResult _asyncResult = (AsyncResult)ia;
            if (_asyncResult != null)
            {
                GenericDelegate<LinkStatusObject, bool> operation = (GenericDelegate<LinkStatusObject, bool>)_asyncResult.AsyncDelegate;
                if (operation != null)
                {
                    //Wait for the WaitHandle to become signaled.
                    try
                    {
                        bool success = operation.EndInvoke(ia);
                        // AcousticLinkStatus is marked modified and broadcast whether or not the
                        // request succeeded. The remote-request event then carries the actual bool
                        // result.
                        CurrentSettings.SetModifiedProperties(BeaconPropertyModified.AcousticLinkStatus);
                        BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                        BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(this.GetDeviceInstanceUID(), GetPropertiesCopy(), RemoteRequestType.LinkStatus, success));
                    }
                    catch (Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex.ToString());
                    }
                }
            }
        }

        internal bool AsyncALSRequest(Compatt6.LinkStatusObject linkStatusObject)
        {
            bool retval = false;
            bool acoustic = false;
            if (linkStatusObject == null)
            {
                return retval;
            }
            Ixmebex.DeviceManager.TransceiverInterface.LinkStatusMode eMode = linkStatusObject.Mode;
            bool bProvideClientFeedback = linkStatusObject.ProvideClientFeedback;

            // The write lock with no timeout makes the link-status request wait for any other
            // locked sequence to finish.
            using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
            {
                if (this.m_iTelemetryTransceiver != null)
                {
                    // Only Telemetry sets the acoustic flag; every other mode sends the ALS
                    // command with acoustic false. The system index goes in with the command.
                    if (eMode == LinkStatusMode.Telemetry)
                    {
                        acoustic = true;
                    }
                    ALS_Command aco = new ALS_Command(m_iTelemetryTransceiver, this, false, acoustic, m_nSystemIndex);
                    List<Command> commandList = new List<Command>() { aco };
                    PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Requesting link status");
                    if (ExecuteCommands(commandList, false))
                    {
                        retval = true;
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed link status");
                    }
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
                }
            }
            return retval;
        }

        public override bool ChangeBeaconLockStatus(bool bStatus, bool bSkipTelemetry)
        {
            return ChangeLockStatus(bStatus, bSkipTelemetry);
        }

        internal bool ChangeLockStatus(bool bStatus, bool bSkipTelemetry)
        {
            bool retval = false;
            if (bSkipTelemetry == true)
            {
                // With telemetry skipped, only a broadcast copy carries the new lock status.
                // CurrentSettings is not changed and the method returns false, because no command
                // ran.
                BeaconProperties newBeacon = GetPropertiesCopy() as BeaconProperties;
                newBeacon.BeaconLockedStatus = bStatus;
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), newBeacon));
            }
            else
            {
                GenericDelegate<bool, bool> threadedWorkDelegate = new GenericDelegate<bool, bool>(AsyncChangeBeaconLockStatus);
                AsyncCallback callbackDelegate = new AsyncCallback(ChangeBeaconLockStatusCallback);
                AsyncMethodInvoker<bool, bool> threadedWork = new AsyncMethodInvoker<bool, bool>(bStatus, threadedWorkDelegate, callbackDelegate);
                if (threadedWork != null)
                {
                    retval = threadedWork.Execute();
                }
            }
            // When telemetry is used, the value returned is what the invoker's Execute reports.
            // The command result reaches listeners through ChangeBeaconLockStatusCallback.
            return retval;
        }

        internal void ChangeBeaconLockStatusCallback(IAsyncResult ia)
        {
            AsyncResult _asyncResult = (AsyncResult)ia;
            if (_asyncResult != null)
            {
                GenericDelegate<bool, bool> operation = (GenericDelegate<bool, bool>)_asyncResult.AsyncDelegate;
                if (operation != null)
                {
                    //Wait for the WaitHandle to become signaled.
                    try
                    {
                        if (operation.EndInvoke(ia) == true)
                        {
                            CurrentSettings.SetModifiedProperties(BeaconPropertyModified.BeaconLockedStatus);
                            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                        }
                    }
                    catch (Exception ex)
                    {
                        Ixmebex.Helpers.WindowsEvent.Log(ex.ToString());
                    }
                }
            }
        }
        internal bool AsyncChangeBeaconLockStatus(bool bStatus)
        {
            bool retval = false;
            if (m_iTelemetryTransceiver != null)
            {
                List<Command> commandList = new List<Command>();
                // An unidentified beacon is queried with FS first. Then locking (bStatus true)
                // sends the silence-radio SC parameter and unlocking sends restart-radio, both in
                // the same sequence.
                if(CurrentSettings.BeaconID == "Unknown")
                {
                    commandList.Add(new FS_Command(m_iTelemetryTransceiver, this, false));
                }
                //if beacon unlocked, this will also power it down, so you can lock
                //using a radio silence command
                commandList.Add(new SC_Command(m_iTelemetryTransceiver, this, false, bStatus ? SC_Command.SCParameter.eLockFlag : SC_Command.SCParameter.eUnlockFlag, false, false));

                PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Changing beacon lock status");

                if (ExecuteCommands(commandList, true))
                {
                    retval = true;
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed lock status");
                }
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
            }

            return retval;
        }

        /// <param name="SensorMeasurements"></param>
        /// <param name="requiredTxTime"></param>
        /// <param name="bProvideClientFeedback"></param>
        public override void GetSensorMeasurementAsyncronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            // Fire-and-forget: BeginInvoke has no callback and no state, so the result is seen
            // only through the sequence events. The sensor list and time arguments do not change
            // the SENS command built in the worker.
            new ThreadedSensorMeasurementDelegate(SensorMeasurementThread).BeginInvoke(SensorMeasurements, requiredTxTime, bProvideClientFeedback, null, null);
        }

        private delegate void ThreadedSensorMeasurementDelegate(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback);
        private void SensorMeasurementThread(List<SensorType> sensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            // Requires an initialised transceiver. The lock is taken only after this check, so the
            // failed event for a missing transceiver is published without the lock.
            if ((this.m_iTelemetryTransceiver != null) && m_iTelemetryTransceiver.IsInitialised)
            {
                using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
                {
                    SENS_Command commandObject = new SENS_Command(m_iTelemetryTransceiver, this, false, false, true);

                    List<Command> commandList = new List<Command>() { commandObject };

                    if (ExecuteCommands(commandList, bProvideClientFeedback))
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed sensor measurement");
                    }
                }
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
            }
        }

        /// <param name="SensorMeasurements"></param>
        /// <param name="requiredTxTime"></param>
        /// <param name="bProvideClientFeedback"></param>
        /// <param name="measurements"></param>
        /// <param name="bWaitForWarmup"></param>
        /// <param name="nMaxWarmupWaitSeconds"></param>
        public override bool GetSensorMeasurementSynchronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements, bool bWaitForWarmup = true, int? nMaxWarmupWaitSeconds = null)
        {
            // measurements stays null unless the SENS command succeeds, so callers must check the
            // returned bool before using it.
            measurements = null;
            bool success = false;
            if ((this.m_iTelemetryTransceiver != null) && m_iTelemetryTransceiver.IsInitialised)
            {
                SENS_Command commandObject = new SENS_Command(m_iTelemetryTransceiver, this, false, false, bWaitForWarmup);
                // The command's warmup limit is replaced only when the caller supplies one;
                // otherwise the SENS command keeps its own default.
                if (nMaxWarmupWaitSeconds.HasValue)
                {
                    commandObject.MaxWarmupWaitSeconds = nMaxWarmupWaitSeconds.Value;
                }
                List<Command> commandList = new List<Command>() { commandObject };

                if (ExecuteCommands(commandList, bProvideClientFeedback))
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                    // The command's result list is handed out as it is, not copied.
                    measurements = commandObject.CommandResultList;
                    success = true;
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed sensor measurement");
                }
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
            }
            return success;
        }

        /// <param name="bStartADOP"></param>
        /// <param name="bReadADOP"></param>
        /// <param name="nSamplesToAverage"></param>
        /// <param name="requiredTxTime"></param>
        /// <param name="bProvideClientFeedback"></param>
        /// <param name="measurements"></param>
        public override bool StartOrReadAquadoppSynchronously(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements)
        {
            measurements = null;
            bool success = false;
            // The started event is published as eUnknown when feedback is off, so no start shows
            // to the client, but the finished and failed events below are published either way.
            PublishCommandSequenceEvent(bProvideClientFeedback ? CommandSequenceState.Started_WithCancel : CommandSequenceState.Unknown, "Requesting AquaDopp data");
            if ((this.m_iTelemetryTransceiver != null) && m_iTelemetryTransceiver.IsInitialised)
            {
                ADOP_Command commandObject = new ADOP_Command(m_iTelemetryTransceiver, this, false, bStartADOP, bReadADOP, nSamplesToAverage);

                List<Command> commandList = new List<Command>() { commandObject };

                if (ExecuteCommands(commandList, bProvideClientFeedback))
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                    measurements = commandObject.CommandResultList;
                    success = true;
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to get AquaDopp data");
                }
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
            }
            return success;
        }

        /// <param name="bStartADOP"></param>
        /// <param name="bReadADOP"></param>
        /// <param name="nSamplesToAverage"></param>
        /// <param name="requiredTxTime"></param>
        /// <param name="bProvideClientFeedback"></param>
        public override void StartOrReadAquadoppAsynchronously(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            // Fire-and-forget like the sensor path: the worker sends the same ADOP command as the
            // synchronous version but discards its result list.
            new ThreadedAquadoppStartDelegate(AquadoppStartThread).BeginInvoke(bStartADOP, bReadADOP, nSamplesToAverage, requiredTxTime, bProvideClientFeedback, null, null);
        }

        #region Beacon Private Methods
        private delegate void ThreadedAquadoppStartDelegate(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback);
        private void AquadoppStartThread(bool bStartADOP, bool bReadADOP, byte nSamplesToAverage, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Requesting AquaDopp data");
            if ((this.m_iTelemetryTransceiver != null) && m_iTelemetryTransceiver.IsInitialised)
            {
                ADOP_Command commandObject = new ADOP_Command(m_iTelemetryTransceiver, this, false, bStartADOP, bReadADOP, nSamplesToAverage);

                List<Command> commandList = new List<Command>() { commandObject };

                if (ExecuteCommands(commandList, bProvideClientFeedback))
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to get AquaDopp data");
                }
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver");
            }
        }

        /// <param name="ePulsePositionReplyType"></param>
        protected override bool EnablePulsePositionModeAsync(CompattDataReplyType ePulsePositionReplyType)
        {
            bool bEnablePulsePosition = false;

            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Enabling pulse position depth");
            if (m_iTelemetryTransceiver != null)
            {
                // The CS update is sent only when the transceiver settings implement
                // IType4Properties. With any other transceiver, or none, DataReplyType is stored
                // locally and success is reported without any command.
                if (m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties)
                {
                    CurrentSettings.DataReplyType = ePulsePositionReplyType;

                    List<Command> commandList = new List<Command>();
                    commandList.Add(new CS_Command(m_iTelemetryTransceiver, this, false, CommandMode.Set, false));

                    if (ExecuteCommands(commandList, true) == true)
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                        bEnablePulsePosition = true;
                    }
                    else
                    {
                        // The failure path publishes eFinished with a failure message, not
                        // eFailed, and bEnablePulsePosition stays false, so no property update
                        // follows.
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Failed to enable pulse position depth");
                    }
                }
                else
                {
                    CurrentSettings.DataReplyType = ePulsePositionReplyType;
                    bEnablePulsePosition = true;
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                }
            }
            else
            {
                CurrentSettings.DataReplyType = ePulsePositionReplyType;
                bEnablePulsePosition = true;
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
            }
            if (bEnablePulsePosition == true)
            {
                // Sent through BeaconPropertiesUpdated rather than BroadcastDevicePropertyUpdate,
                // and only when the reply type was accepted.
                BeaconPropertiesUpdated(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            }
            return bEnablePulsePosition;
        }
        #endregion

        #region DISCOVERY AND RANGING
        // IRangingCapablebase
        public DeviceUID GetDeviceUID()
        {
            return GetDeviceInstanceUID();
        }
        // IRangingCapablebase
        public void DiscoveryMode(double dOperatingRange, List<SignalType> eSignalTypeList, Frequency_Band freqBand)
        {
        }

        // IRangingCapable
        public bool CanDoDiscovery()
        {
            //if doesn't exist, then can't have any discovery
            return false;
        }
        // IRangingCapable
        public void SubscribeTo_Discovery(BaseSuperDelegate DiscoveryHandler)
        { }
        // IRangingCapable
        public void UnSubscribeTo_Discovery(BaseSuperDelegate DiscoveryHandler)
        { }
        // IRangingCapable
        public void BroadCastBeaconDiscovery(EventArgs e)
        { }
        #endregion

        #region Inter Beacon Traveling
        public bool SetTime()
        {
            bool retval = false;
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Setting time");
            // The "is" test also covers a null transceiver, because null is never an IType4Device.
            // A time-converter snapshot is taken at the moment the command is built.
            if (m_iTelemetryTransceiver is IType4Device)
            {
                if (ExecuteCommands(new List<Command>() {
                    new TIME_Command(m_iTelemetryTransceiver, this, false, TimeProvider.GetTimeConverterSnapshot(), 1)
                }, false) == true)
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                    PublishOperationalStatus(OperationalStatus.Operational);
                    retval = true;
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set time");
                }
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set time - No 6G Transceiver available");
            }
            return retval;
        }

        public bool SetTimeOffset(bool bIsDopplerCompensated)
        {
            bool retval = false;
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Setting time offset");
            // Both time-offset operations require the transceiver settings to report
            // Is6GTransceiver. GetCurrentSettings is assumed to return non-null here.
            if ((m_iTelemetryTransceiver != null) && (m_iTelemetryTransceiver.GetCurrentSettings().Is6GTransceiver == true))
            {
                // The same TSYNC command serves both directions; CommandOperation.Set here and Get
                // in GetTimeOffset choose which, and the Doppler flag passes straight through.
                List<Command> commandList = new List<Command>() {new TSYNC_Command(m_iTelemetryTransceiver, this, CommandOperation.Set, bIsDopplerCompensated)};
                if (ExecuteCommands(commandList, false) == true)
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Setting time offset complete");
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                    PublishOperationalStatus(OperationalStatus.Operational);
                    retval = true;
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set time offset");
                }
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set time offset - No 6G Transceiver available");
            }
            return retval;
        }

        public bool GetTimeOffset(bool bIsDopplerCompensated)
        {
            bool retval = false;
            PublishCommandSequenceEvent(CommandSequenceState.Started_WithCancel, "Getting time offset");
            if ((m_iTelemetryTransceiver != null) && (m_iTelemetryTransceiver.GetCurrentSettings().Is6GTransceiver == true))
            {
                List<Command> commandList = new List<Command>() { new TSYNC_Command(m_iTelemetryTransceiver, this, CommandOperation.Get, bIsDopplerCompensated) };
                if (ExecuteCommands(commandList, false) == true)
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Getting time offset complete");
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                    PublishOperationalStatus(OperationalStatus.Operational);
                    retval = true;
                }
                else
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to get time offset");
                }
            }
            else
            {
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to get time offset - No 6G Transceiver available");
            }
            return retval;
        }
        #endregion

        public bool SetupPingerTracking(PingerTrackingInfo pti)
        {
            // Pinger tracking is not available for this beacon; the info argument is ignored and
            // false is always returned.
            return false;
        }

        /// <param name="bForceValues"></param>
        internal override bool AsyncApply(bool bForceValues)
        {
            bool bRetVal = false;

            if (m_iTelemetryTransceiver != null)
            {
                TransceiverProperties tp6GProps = m_iTelemetryTransceiver.GetCurrentSettings();
                // IsRT6_6000 is forced on DesiredSettings before every apply, so the copy in the
                // next Update keeps the model flag set.
                DesiredSettings.IsRT6_6000 = true;

                // The settings are committed locally with no beacon command when a forced,
                // non-fixed-status apply is requested, or when the transceiver is not a 6G unit.
                // Every other case sends commands through UpdateBeaconConfiguration.
                if ((((DesiredSettings.CommandMode & CommandMode.eFixedStatus) != CommandMode.eFixedStatus) && DesiredSettings.ForceSettings) || ((this.m_iTelemetryTransceiver != null) && (tp6GProps != null) && (!tp6GProps.Is6GTransceiver)))
                {
                    CurrentSettings.Update(DesiredSettings);
                    PublishOperationalStatus(OperationalStatus.Operational);
                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceUID(), GetPropertiesCopy()));
                    bRetVal = true;
                }
                else
                {
                    bRetVal = UpdateBeaconConfiguration(DesiredSettings.CommandMode);
                }
                // base.AsyncApply receives this result as its argument and decides the final value
                // returned.
                return base.AsyncApply(bRetVal);
            }
            // Without a transceiver nothing is applied and neither the base nor
            // UpdateBeaconConfiguration runs.
            return bRetVal;
        }

        private bool UpdateBeaconConfiguration(CommandMode eCommandMode)
        {
            bool bRetVal = false;
            using (m_BeaconBaseStateLock.EnterWrite(Timeout.Infinite))
            {
                List<Command> CommandList = new List<Command>();

                // These local-only fields are copied from desired to current before any command is
                // built, so they are committed even if the command sequence below fails.
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SmsTrackingEnabled))
                {
                    CurrentSettings.SmsTrackingEnabled = DesiredSettings.SmsTrackingEnabled;
                }
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
                {
                    CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;
                }
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
                {
                    CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;
                }
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                {
                    CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;
                }
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                {
                    CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;
                }
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.OperatingRange))
                {
                    CurrentSettings.OperatingRangeMetres = DesiredSettings.OperatingRangeMetres;
                }
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconStyle))
                {
                    CurrentSettings.BeaconStyle = DesiredSettings.BeaconStyle;
                }
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
                {
                    CurrentSettings.DepthSensorOffset = DesiredSettings.DepthSensorOffset;
                }
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
                {
                    CurrentSettings.DepthSensorStdDev = DesiredSettings.DepthSensorStdDev;
                }
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SMSPort))
                {
                    CurrentSettings.SMSPort = DesiredSettings.SMSPort;
                }
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SMSSpareDigits))
                {
                    CurrentSettings.SMSSpareDigits = DesiredSettings.SMSSpareDigits;
                }
                // Acknowledgement is turned off for version-info and diagnostics requests, and
                // both command paths below pass this flag to ExecuteCommands.
                bool performAck = ((eCommandMode & CommandMode.eVersionInfo) != CommandMode.eVersionInfo) && ((eCommandMode & CommandMode.eGetAndDiagnostics) != CommandMode.eGetAndDiagnostics);
                // Basic and AllSet modes run a full identification sequence. Every other mode
                // sends only the changes for the interrogate signal type.
                if (((eCommandMode & CommandMode.eBasic) == CommandMode.eBasic) || ((eCommandMode & CommandMode.eAllSet) == CommandMode.eAllSet))
                {
                    // SC goes first when both telemetries are enabled, then FS identification,
                    // then GS for this address on the mid band.
                    if (CurrentSettings.TransmitTelemetrySpeed == Transmit_Telemetry.eBothTelemetriesEnabled)
                    {
                        CommandList.Add(new SC_Command(m_iTelemetryTransceiver, this, false, false, false));
                    }
                    CommandList.Add(new FS_Command(m_iTelemetryTransceiver, this, false));
                    CommandList.Add(new GS_Command(m_iTelemetryTransceiver, false, Address.ToString(), true, Frequency_Band.MF));

                    // For Basic without AllSet, a VS info read and a CS update in the requested
                    // mode are added after GS in the same sequence.
                    if ((eCommandMode & CommandMode.eAllSet) != CommandMode.eAllSet)
                    {
                        CommandList.Add(new VS_Command(m_iTelemetryTransceiver, this, false, TimeProvider, CommandMode.Get));
                        CommandList.Add(new CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, false));
                    }
                    if (ExecuteCommands(CommandList, performAck))
                    {
                        if ((eCommandMode & CommandMode.eAllSet) == CommandMode.eAllSet)
                        {
                            // After an AllSet run, power and gain defaults are recomputed from
                            // whether the transceiver is 6G and from the current transducer type.
                            CurrentSettings.SetDefaultPowerAndGain(m_iTelemetryTransceiver.GetCurrentSettings().Is6GTransceiver, DeviceGeneration.Six, CurrentSettings.TransducerType, null);
                        }
                        //use the pga gain to bring back new level
                        if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && ProductSettings.SupportsMultiUser() && !((eCommandMode & CommandMode.eAllSet) == CommandMode.eAllSet))
                        {
                            // A follow-up SUB runs only for pinger-capable, multi-user setups
                            // outside AllSet. Its result becomes the overall result, so the
                            // earlier success is not enough on its own.
                            CommandList.Clear();
                            CommandList.Add(new SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, true));
                            bRetVal = ExecuteCommands(CommandList, performAck);
                        }
                        else
                        {
                            bRetVal = true;
                        }
                    }
                }
                else
                {
                    CommandList.Clear();
                    // Ultra-wideband and phase-OFDM channels get only the commands that their
                    // changed properties need, and nothing is queued when none of those flags are
                    // set.
                    if ((GetDesiredSettings().InterrogateChannel.SignalType == SignalType.Wideband2Navigation) || (GetDesiredSettings().InterrogateChannel.SignalType == SignalType.Wideband2PlusNavigation))
                    {
                        //add a CS command
                        if (GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain, BeaconPropertyModified.ResponderMode))
                        {
                            // ResponderTrigger is cleared on DesiredSettings before the CS command
                            // is queued, whenever receive gain or responder mode has changed.
                            GetDesiredSettings().ResponderTrigger = false;
                            CommandList.Add(new CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, true));
                        }
                        // SUB is added when any channel, turnaround, transmit power or
                        // activity-time flag changed, multi-user is supported and the beacon has
                        // pinger functionality; the system index is not checked on this path.
                        if ((GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.InterrogateChannel, BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.TurnAroundTime, BeaconPropertyModified.BeaconTransmitPower, BeaconPropertyModified.ActivityTime)) && ProductSettings.SupportsMultiUser() && (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser)))
                        {
                            CommandList.Add(new SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, true));
                        }
                    }
                    else
                    {
                        // For other signal types, a NeedsTelemetry change on a pinger-capable
                        // multi-user beacon with system index above 0 sends SUB with false.
                        // VirtualBeaconCollection must hold an entry at m_nSystemIndex.
                        if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && m_nSystemIndex > 0 && ProductSettings.SupportsMultiUser() && (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.NeedsTelemetry)))
                        {
                            if (GetCurrentSettings().VirtualBeaconCollection[m_nSystemIndex].Active == true)
                            {
                                // When the current virtual beacon is active, the desired copy is
                                // marked inactive before the same SUB is queued.
                                GetDesiredSettings().VirtualBeaconCollection[m_nSystemIndex].Active = false;
                                CommandList.Add(new SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, false));
                            }
                            else
                                CommandList.Add(new SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, false));
                        }
                        // CS always follows any SUB on this path, so the channel update is sent
                        // after the multi-user change.
                        CommandList.Add(new CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, false));
                        // Only while m_bReset is false: identify first if the ID is "Unknown",
                        // using SC then FS when both telemetries are enabled and FS alone
                        // otherwise, then reset the battery-override flag.
                        if (!m_bReset)
                        {
                            if (CurrentSettings.BeaconID == "Unknown")
                            {
                                if (CurrentSettings.TransmitTelemetrySpeed != Transmit_Telemetry.eBothTelemetriesEnabled)
                                {
                                    CommandList.Add(new FS_Command(m_iTelemetryTransceiver, this, false));
                                }
                                else
                                {
                                    CommandList.Add(new SC_Command(m_iTelemetryTransceiver, this, false, false, false));
                                    CommandList.Add(new FS_Command(m_iTelemetryTransceiver, this, false));
                                }
                            }
                            CommandList.Add(new SC_Command(m_iTelemetryTransceiver, this, false, SC_Command.SCParameter.eResetBatteryOverrideFlag, false, false));
                        }
                    }
                    // One ExecuteCommands call runs the whole list, and its result becomes the
                    // method's result for this path.
                    bRetVal = ExecuteCommands(CommandList, performAck);
                }
            }
            if (bRetVal)
            {
                // Success marks the beacon as configured, so later applies skip the identification
                // and reset commands until ResetDefaults or the caller clears m_bReset again.
                m_bReset = true;
                PublishOperationalStatus(OperationalStatus.Operational);
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");

                //if we release or lock via config tool, ensure the display gives correct result
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceUID(), GetPropertiesCopy()));
            }
            else
            {
                // Failure sets the operational status to unknown and publishes no sequence event
                // here.
                PublishOperationalStatus(OperationalStatus.Unknown);
            }
            // Diagnostics and version-info requests always get a remote-request reply with the
            // result, with diagnostics taking priority when both flags are set.
            if (((eCommandMode & CommandMode.eGetAndDiagnostics) == CommandMode.eGetAndDiagnostics
                || (eCommandMode & CommandMode.eVersionInfo) == CommandMode.eVersionInfo))
            {
                BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), (((eCommandMode & CommandMode.eGetAndDiagnostics) == CommandMode.eGetAndDiagnostics) ? RemoteRequestType.Diagnostics : RemoteRequestType.GetAll), bRetVal));
            }
            return bRetVal;
        }
    }
