/*
 * Drives one seabed beacon entirely through the telemetry transceiver held in
 * m_iTelemetryTransceiver, turning configuration changes, enable/disable, battery/tilt override,
 * battery status, link status and sensor requests into command lists that the base class runs with
 * ExecuteCommands. Callers edit DesiredSettings (SetProperties, Enable, Disable), and AsyncApply
 * or UpdateBeaconConfiguration then copies the accepted values into CurrentSettings and broadcasts
 * a property copy. Most work runs off the caller's thread, through SimpleThread, delegate
 * BeginInvoke or AsyncMethodInvoker, and takes m_BeaconBaseStateLock for writing while its
 * commands run. Outcomes reach clients only as command-sequence events, alarms, operational status
 * and property broadcasts. m_bReset carries state between calls: ResetDefaults clears it and the
 * next successful configuration sets it.
 */
using System;

using System.Xml.Serialization;
using System.Collections.Generic;


using System.Runtime.Remoting.Messaging;

using Ixmebex;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.AssetConversion;
using Ixmebex.Generic;

using Ixmebex.DeviceManager;
using TypeIVCommandSet;


using static Compatt6;

    /// <summary>
    /// Represents the API level interface to a Ixmebex International Comatt 6 Beacon Unit.
    /// </summary>
    public class SST6 : Bellerophon_base
    {
        /// <summary>
        /// Starts false. Every successful UpdateBeaconConfiguration sets it to true, and
        /// ResetDefaults sets it back to false. While it is false, the non-RF configuration path
        /// adds the commands that reset the battery override flag.
        /// </summary>
        protected Boolean m_bReset; //Internal variable to check whether beacon instrument has just been reset

        //Internal variable used for MULTI_COMMAND
        private readonly static ApplicationSerializer s__ApplicationSettings = Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false);
        /// <summary>
        /// Read once when each instance is created, from the serializer shared by all instances,
        /// and defaults to 1 when the setting is absent. A value that is not numeric makes
        /// Convert.ToInt32 throw, so construction fails. It also indexes VirtualBeaconCollection
        /// and is passed to every SUB and ALS command.
        /// </summary>
        private readonly int m_nSystemIndex = Convert.ToInt32(s__ApplicationSettings.GetSettingsData("DeviceManager", "SystemIndex", "1")); //Identifies each SST system sharing the same battery strings

        /// <summary>
        /// SST6 Constructor.
        /// Constructs an encapsulation of a Bellerophon Beacon Unit.
        /// </summary>
        public SST6(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, Ixmebex.Time.ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Startup defaults
            CurrentSettings = Ixmebex.DeviceInterfaces.PropertyFactory.CreateDefaultProperties<BellerophonProperties>(DeviceUID);
            // Startup defaults
            CurrentSettings.AddressingType = AddressingType.Nodal;
            // Both channels start as the Invalid entry, so no usable acoustic channel exists until
            // a configuration supplies one.
            CurrentSettings.InterrogateChannel = Ixmebex.Acoustics.FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Invalid, Frequency_Band.Unknown);
            CurrentSettings.ReplyChannel = Ixmebex.Acoustics.FrequencyChart.GetChannelFromEnum(ChannelEnumerate.Invalid, Frequency_Band.Unknown);

            // These fixed values are the startup defaults until an apply replaces them.
            // TransceiverGain is set to -1 rather than to one of the Gain_Levels values.
            CurrentSettings.DetectionLevel = 48.0;
            CurrentSettings.Validationlevel = 48.0;
            CurrentSettings.BeaconRangingPower = Transmit_Power.Low;
            CurrentSettings.TransceiverRangingPower = Range_Power.Low;
            CurrentSettings.TransceiverGain = -1;
            CurrentSettings.BeaconReceiveGain = Gain_Levels.High;
            CurrentSettings.TurnAroundTime = 240.0;

            // Eight selectable receive gains from 0 to 70 in steps of 10.
            CurrentSettings.ReceiveGainList = new List<int> { 0, 10, 20, 30, 40, 50, 60, 70 };

            CurrentSettings.HasTelemetry = true;

            // Marks every property as modified, so the first broadcast or update treats the whole
            // default set as changed.
            CurrentSettings.SetModifiedProperties(DevicePropertyModified.All);

            ((BeaconProperties)CurrentSettings).HasNoResponderFunctionality = true;

            // The depth observable type is removed from this device's observables, so none is
            // published for it.
            RemoveDeviceObservables(typeof(IDepthObs));

            // DesiredSettings is cloned only after every default above is set, so desired and
            // current settings start out equal. Later edits to DesiredSettings do not touch
            // CurrentSettings until an apply copies them over.
            DesiredSettings = CurrentSettings.Clone() as BellerophonProperties;
        }

        /// <summary>
        /// Both telemetry scheme queries return an empty array, never null, so callers can iterate
        /// the result without checking it.
        /// </summary>
        public override Receive_Telemetry[] GetReceiveTelemetrySchemes()
        {
            return new Receive_Telemetry[] { };
        }

        public override Transmit_Telemetry[] GetTransmitTelemetrySchemes()
        {
            return new Transmit_Telemetry[] { };
        }

        /// <summary>
        /// Returns null and leaves the ref list unchanged. The same holds for GetReplyChannel
        /// below.
        /// </summary>
        public override IChannel GetAvailableInterrogateChannels(ref List<IChannel> InterrogateChannels, Frequency_Band band)
        {
            return null; //SST does not support RF functions
        }

        public override IChannel GetReplyChannel(IChannel iIntChannel, ref List<IChannel> iReplyChannel)
        {
            return null; //SST does not support RF functions
        }

        /// <summary>
        /// Always returns the same 240.0 that the constructor sets as TurnAroundTime, whatever
        /// channels are passed; dTurnAroundTimes is not filled.
        /// </summary>
        public override double GetTurnAroundTime(IChannel iIntChannel, IChannel iReplyChannel, ref List<double> dTurnAroundTimes)
        {
            return 240.0; //SST does not support RF functions
        }

        #region Battery/Tilt Override

        /// <summary>
        /// Attempts to override SST battery status, causing instrument to disable for handling
        /// </summary>
        /// <param name="provideClientFeedback"></param>
        /// <returns>bool</returns>
        public override bool BatteryTiltOverride(bool provideClientFeedback = true)
        {
            var retVal = false;

            // AsyncBatteryTiltOverride does the work and BatteryTiltOverrideCallback handles its
            // result. Both are handed to AsyncMethodInvoker together with the feedback flag, and
            // retVal carries whatever Execute returns.
            GenericDelegate<bool, bool> AsyncDel = AsyncBatteryTiltOverride;
            AsyncCallback batteryCallback = BatteryTiltOverrideCallback;

            var asyncMethod = new AsyncMethodInvoker<bool, bool>(provideClientFeedback, AsyncDel, batteryCallback);

            if (asyncMethod != null)
            {
                retVal = asyncMethod.Execute();
            }

            return retVal;
        }

        /// <summary>
        /// Completion handler for the asynchronous battery/tilt override. It recovers the original
        /// delegate from the remoting AsyncResult, calls EndInvoke to get the worker's boolean, and
        /// broadcasts only when that boolean is true. An exception thrown by the worker comes back
        /// through EndInvoke and is logged here instead of propagating.
        /// </summary>
        internal void BatteryTiltOverrideCallback(IAsyncResult ia)
        {
            AsyncResult arChk = (AsyncResult)ia;
            if (arChk != null)
            {
                GenericDelegate<bool, bool> caller = (GenericDelegate<bool, bool>)arChk.AsyncDelegate;
                if (caller != null)
                {
                    try
                    {
                        if (caller.EndInvoke(ia))
                        {
                            // The worker has already set BatteryTiltFlagOverride to true on the
                            // current settings. Marking the property modified here lets receivers
                            // of the broadcast copy see which field changed.
                            CurrentSettings.SetModifiedProperties(BeaconPropertyModified.BatteryTiltFlagOverride);
                            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Builds a single SC command that carries the battery override flag parameter and runs it.
        /// On success it publishes Complete, clears the BatteryTiltFlagOverride alarm and sets the
        /// flag in current settings, in that order. A missing transceiver or a failed command
        /// publishes Failure and returns false.
        /// </summary>
        internal bool AsyncBatteryTiltOverride(bool provideClientFeedback)
        {
            var retVal = false;

            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Setting battery/tilt override", false, true);

            if (m_iTelemetryTransceiver != null)
            {
                SC_Command CmdBatteryOverride = new SC_Command(m_iTelemetryTransceiver, this,
                                                                    false, SC_Command.SCParameter.eBatteryOverrideFlag, false, false);
                List<Command> commands = new List<Command> { CmdBatteryOverride };

                if (ExecuteCommands(commands, provideClientFeedback))
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);

                    var currentProps = GetCurrentSettings();
                    // The alarm is cleared even if GetCurrentSettings returned null. Only the flag
                    // assignment below depends on a non-null result.
                    PublishAlarm(DeviceAlarms.BatteryTiltFlagOverride, DeviceAlarmState.Inactive);
                    if (currentProps != null)
                        currentProps.BatteryTiltFlagOverride = true;

                    retVal = true;
                }
                else
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to set battery/tilt override", false, true);
            }
            else
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);

            return retVal;
        }


        #region Async methods

        /// <summary>
        /// Retrieves the current battery status.
        /// </summary>
        /// <returns>
        /// Always true.
        /// </returns>
        public override bool GetBatteryStatus(bool provideClientFeedback = true)
        {
            // The battery query starts only when a transceiver exists and its current settings
            // implement IType4Properties. In every case the method returns true at once without
            // waiting, so the outcome reaches clients only through command-sequence events and
            // property broadcasts.
            if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetCurrentSettings() != null && m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties)
                Ixmebex.Helpers.SimpleThread.Start(GetBatteryStatusThreadProc, provideClientFeedback);
            return true;
        }
        /// <summary>
        /// Runs on the thread started by GetBatteryStatus, and the object argument is the boxed
        /// provideClientFeedback flag. It holds the state write lock for the whole VS exchange so
        /// that no other command sequence on this beacon interleaves with it.
        /// </summary>
        private void GetBatteryStatusThreadProc(object o)
        {
            try
            {
                using (m_BeaconBaseStateLock.EnterWrite())
                {
                    Boolean provideClientFeedback = (Boolean)o;

                    if (GetDesiredSettings() != null && m_iTelemetryTransceiver != null)
                        try
                        {
                            // A single VS command fetches the battery and vital status. The
                            // property copy is broadcast only after it succeeds.
                            var CmdVitalStats = new VS_Command(m_iTelemetryTransceiver, this, false, TimeProvider); //Applies change, got beacon type
                            var commands = new List<Command> { CmdVitalStats };

                            if (ExecuteCommands(commands, provideClientFeedback))
                            {
                                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                            }
                            else
                                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to retrieve battery status", false, true);
                        }
                        catch (Exception problem)
                        {
                            // A command failure is logged with context here. The outer catch also
                            // covers the lock and the cast of the argument.
                            WindowsEvent.Log(problem, "Attempt to get battery status");
                        }
                    else
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Does nothing, so external command updates cause no change in this class.
        /// </summary>
        internal override void ExternalCommandUpdate(Object o, IList<EventArgs> eaList)
        {
        }

        #endregion

        #endregion

        /// <summary>
        /// Allows the resetting of CurrentSettings back to factory default, overrides the default reset
        /// this is required because Compatt and SST both have the same firmware id
        /// Thus use of limitedcapabilities to differentiate
        /// </summary>
        /// <returns></returns>
        public override BeaconProperties ResetDefaults()
        {
            // The cast assumes CurrentSettings implements IType4Properties and throws
            // InvalidCastException if it does not.
            var currentsettings = (IType4Properties)CurrentSettings;

            //Force an update to battery status and fixed status information from instrument
            m_LastBatteryCheckTime = Ixmebex.Helpers.CommonTime.MinValue;
            // Setting both last-check times to their minimum values makes the next status check
            // treat the battery and fixed-status data as stale, so the instrument is asked for
            // them again.
            m_LastUpdateTime = Ixmebex.Helpers.PCInstrumentTime.MinValue;

            //Allow SST to be reset back to factory default
            currentsettings.SetFixedStatusCompleteFlag(false);

            //set up a return value containing current properties deals with broadcast properties?
            BeaconProperties RetVal = null;
            // Returns a copy of the current properties with every property marked modified, so
            // whoever applies or broadcasts it sends the full set. RetVal is null when the copy is
            // not a BeaconProperties.
            RetVal = GetPropertiesCopy() as BeaconProperties;
            if (RetVal != null)
                RetVal.SetModifiedProperties(DevicePropertyModified.All);
            // Clearing the flag makes the next non-RF UpdateBeaconConfiguration again add the
            // battery override reset commands.
            m_bReset = false;
            return RetVal;
        }

        public override T GetDefaultProperties<T>()
        {
            return PropertyFactory.CreateDefaultProperties<BellerophonProperties>(CurrentSettings.DeviceUID) as T;
        }

        /// <summary>
        /// Three telemetry fields are written straight into CurrentSettings when they are marked
        /// modified, without any command to the beacon. The whole incoming set is then merged into
        /// DesiredSettings for the next apply. Null input, or input that is not BeaconProperties,
        /// is ignored.
        /// </summary>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            if ((deviceProperties != null) && (deviceProperties is BeaconProperties))
            {


                BeaconProperties SensorBeaconProps = (BeaconProperties)deviceProperties;


                if (SensorBeaconProps.ArePropertiesModified(BeaconPropertyModified.TelemetryPower))
                    GetCurrentSettings().TelemetryPower = SensorBeaconProps.TelemetryPower;
                if (SensorBeaconProps.ArePropertiesModified(BeaconPropertyModified.TelemetryWait))
                    GetCurrentSettings().TelemetryWait = SensorBeaconProps.TelemetryWait;
                if (SensorBeaconProps.ArePropertiesModified(BeaconPropertyModified.TelemetryGain))
                    GetCurrentSettings().TelemetryGain = SensorBeaconProps.TelemetryGain;

                DesiredSettings.Update(deviceProperties as BeaconProperties);
            }
        }

        /// <summary>
        /// Decides whether an apply needs any beacon commands at all. It passes its own success
        /// value to base.AsyncApply and returns the base result. Without a telemetry transceiver it
        /// returns false and skips the base call.
        /// </summary>
        internal override bool AsyncApply(bool bForceValues)
        {
            var bRetVal = false;

            if (m_iTelemetryTransceiver != null)
            {
                // This local holds the transceiver's settings and hides the CurrentSettings member
                // inside this method, which is why the beacon's settings are reached below as
                // this.CurrentSettings.
                var CurrentSettings = m_iTelemetryTransceiver.GetCurrentSettings();


                // Because && binds tighter than ||, this reads as (not a factory reset and
                // ForceSettings) or (transceiver settings present and not a 6G transceiver). For
                // example, a forced non-reset apply, or any apply through a non-6G transceiver,
                // copies DesiredSettings locally and reports success without sending anything. A
                // factory reset through a 6G transceiver goes to UpdateBeaconConfiguration.
                if (!DesiredSettings.CommandMode.HasFlag(CommandMode.ResetToFactoryDefaults) && DesiredSettings.ForceSettings || (m_iTelemetryTransceiver != null && CurrentSettings != null && !CurrentSettings.Is6GTransceiver))// SST with 4G transceiver
                {
                    this.CurrentSettings.Update(DesiredSettings);

                    // Operational status is published here, after the local copy, so observables
                    // appear only once an apply has finished.
                    PublishOperationalStatus(OperationalStatus.Operational);// added so observables would be published after an apply operation ONLY

                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));

                    bRetVal = true;
                }
                else
                    bRetVal = UpdateBeaconConfiguration(DesiredSettings.CommandMode);

                return base.AsyncApply(bRetVal);
            }
            return bRetVal;
        }

        /// <summary>
        /// Builds and runs the command list for an apply under the state write lock. Modified
        /// desired fields are first copied into CurrentSettings. After that the command mode picks
        /// one of two paths: factory reset or MT update, or else a change-driven update. After the
        /// lock is released, success sets m_bReset, publishes Operational, Complete and a property
        /// broadcast; failure publishes Failed. RF and remote manual requests also get a
        /// RemoteRequestEventArgs reply carrying the result.
        /// </summary>
        private bool UpdateBeaconConfiguration(CommandMode eCommandMode)
        {
            var bRetVal = false;
            using (m_BeaconBaseStateLock.EnterWrite())
            {
                var UpdateCommands = new List<Command>();

                // These fields are copied into CurrentSettings before any command runs, so they
                // stay changed even when the commands later fail.
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SmsTrackingEnabled))
                    CurrentSettings.SmsTrackingEnabled =  DesiredSettings.SmsTrackingEnabled;

                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
                    CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;

                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
                    CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;

                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                    CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;

                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                    CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;

                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.OperatingRange))
                    CurrentSettings.OperatingRangeMetres = DesiredSettings.OperatingRangeMetres;

                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconStyle))
                    CurrentSettings.BeaconStyle = DesiredSettings.BeaconStyle;

                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
                    CurrentSettings.DepthSensorOffset = DesiredSettings.DepthSensorOffset;

                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
                    CurrentSettings.DepthSensorStdDev = DesiredSettings.DepthSensorStdDev;

                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SMSPort))
                    CurrentSettings.SMSPort = DesiredSettings.SMSPort;

                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SMSSpareDigits))
                    CurrentSettings.SMSSpareDigits = DesiredSettings.SMSSpareDigits;

                //All other command modes imply a manual command so turn on GUI dialogs
                var bShowGUI = (!eCommandMode.HasFlag(CommandMode.RFUpdate) && !eCommandMode.HasFlag(CommandMode.RemoteManualUpdate));

                #region Commands for IcePro beacon updates

                // Factory reset and MT update both send FS. An SC goes before it only when
                // transmit telemetry is Mk2. A factory reset also appends VS and CS, while MT
                // update does not. bRetVal stays false if this first list fails.
                if (eCommandMode.HasFlag(CommandMode.ResetToFactoryDefaults) || eCommandMode.HasFlag(CommandMode.MTUpdate))
                {
                    if (CurrentSettings.TransmitTelemetrySpeed == Transmit_Telemetry.Mk2)//Nimbus type of out-update,10khz transmission
                        UpdateCommands.Add(new SC_Command(m_iTelemetryTransceiver, this, false, false, false));
                    UpdateCommands.Add(new FS_Command(m_iTelemetryTransceiver, this, false));

                    if (!eCommandMode.HasFlag(CommandMode.MTUpdate))
                    {
                        UpdateCommands.Add(new VS_Command(m_iTelemetryTransceiver, this, false, TimeProvider));//Need to get battery status update
                        UpdateCommands.Add(new CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, false));
                    }
                        

                    if (ExecuteCommands(UpdateCommands, bShowGUI))
                    {
                        // After an MT update, power and gain return to the defaults for this
                        // transceiver type (6G or not) and the beacon's transducer type.
                        if (eCommandMode.HasFlag(CommandMode.MTUpdate))
                            CurrentSettings.SetDefaultPowerAndGain(m_iTelemetryTransceiver.GetCurrentSettings().Is6GTransceiver, DeviceGeneration.Six, CurrentSettings.TransducerType);

                        // A second list with a single SUB command runs only for a factory reset on
                        // a beacon that has Transfer functionality while multi-user is supported,
                        // and its result becomes the return value. Every other successful case on
                        // this path returns true.
                        if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && ProductSettings.SupportsMultiUser())
                            if (!eCommandMode.HasFlag(CommandMode.MTUpdate))
                            {
                                UpdateCommands.Clear();

                                UpdateCommands.Add(new SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, true));
                                bRetVal = ExecuteCommands(UpdateCommands, bShowGUI);
                            }
                            else
                                bRetVal = true;
                        else
                            bRetVal = true;
                    }
                }
                #endregion
                #region Commands for Transponder Tracking make changes
                else
                {

                    UpdateCommands.Clear();
                    // SST_RF and SST_IRM800 interrogate channels only queue commands for the
                    // change groups below. When nothing relevant is modified the list stays empty
                    // and ExecuteCommands receives an empty list.
                    if (GetDesiredSettings().InterrogateChannel.SignalType == SignalType.Wideband2Navigation || GetDesiredSettings().InterrogateChannel.SignalType == SignalType.Wideband2PlusNavigation)
                    {
                        // Receive gain or responder mode changes clear ResponderTrigger in the
                        // desired settings before CS is queued, so the command is built from
                        // settings with the trigger off.
                        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain, BeaconPropertyModified.ResponderMode))
                        {
                            GetDesiredSettings().ResponderTrigger = false;
                            UpdateCommands.Add(new CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, true));
                        }

                        // Channel, turnaround, transmit power or activity time changes send a SUB
                        // command, but only on a multi-user system with a Transfer-capable beacon.
                        if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel, BeaconPropertyModified.ReplyChannel, BeaconPropertyModified.TurnAroundTime,
                                                                   BeaconPropertyModified.BeaconTransmitPower, BeaconPropertyModified.ActivityTime) && ProductSettings.SupportsMultiUser() &&
                             GetCurrentSettings().Functionality.Contains(Functionality.MultiUser))//Change in beacon parameters but Beacon in Tracking Mode
                            {//Transfer accomplished by SUB command on the Transponder
                             UpdateCommands.Add(new SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, true));
                            }
                    }
                    else
                    {
                        // Runs on a multi-user Transfer beacon with a positive system index when
                        // NeedsTelemetry is modified. If this system's virtual beacon is currently
                        // active, its desired state is marked inactive first. Either way one SUB
                        // command with the final false argument is queued ahead of CS.
                        if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && m_nSystemIndex > 0 && ProductSettings.SupportsMultiUser() && DesiredSettings.ArePropertiesModified(BeaconPropertyModified.NeedsTelemetry))//Beacon has been disable and Beacon in Tracking Mode
                        {
                            if (GetCurrentSettings().VirtualBeaconCollection[m_nSystemIndex].Active)//We do not know the status of Beacon Enable until we query the beacon
                            {
                                GetDesiredSettings().VirtualBeaconCollection[m_nSystemIndex].Active = false;//Disable, we need to re-enable the beacon after any change in parameters
                                UpdateCommands.Add(new SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, false));
                            }
                            else
                            {//Transfer accomplished by SUB command on the Transponder
                                UpdateCommands.Add(new SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, false));
                            }
                        }


                        // CS is always queued on this path, after any SUB command.
                        UpdateCommands.Add(new CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, false));

                        // On the first configuration after construction or ResetDefaults, a reset
                        // battery override SC is appended after CS. If the beacon ID is still the
                        // literal "Unknown", a fixed status FS is queued before that reset, with
                        // an extra SC ahead of the FS when transmit telemetry is Mk2.
                        if (!m_bReset)//Need to reset the Battery Override flag on first call to UpdateBeaconConfiguration()
                        {
                            if (CurrentSettings.BeaconID == "Unknown")
                            {



                                if (CurrentSettings.TransmitTelemetrySpeed != Transmit_Telemetry.Mk2)
                                    UpdateCommands.Add(new FS_Command(m_iTelemetryTransceiver, this, false));
                                else
                                {
                                    UpdateCommands.Add(new SC_Command(m_iTelemetryTransceiver, this, false, false, false));
                                    UpdateCommands.Add(new FS_Command(m_iTelemetryTransceiver, this, false));
                                }
                            }



                            UpdateCommands.Add(new SC_Command(m_iTelemetryTransceiver, this, false, SC_Command.SCParameter.eResetBatteryOverrideFlag, false, false));
                        }
                    }

                    // One ExecuteCommands call runs the whole list built on this path, and its
                    // result becomes the return value.
                    bRetVal = ExecuteCommands(UpdateCommands, bShowGUI);
                }
                #endregion
            }
            if (bRetVal)
            {
                m_bReset = true;
                PublishOperationalStatus(OperationalStatus.Operational);
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            }
            else
                PublishOperationalStatus(OperationalStatus.NonOperational);

            // This reply goes out on success and on failure alike. RFUpdate maps to RFSet, and
            // RemoteManualUpdate without RFUpdate maps to ManualSet.
            if (eCommandMode.HasFlag(CommandMode.RFUpdate) || eCommandMode.HasFlag(CommandMode.RemoteManualUpdate))
                BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), eCommandMode.HasFlag(CommandMode.RFUpdate) ? RemoteRequestType.SetAll : RemoteRequestType.ManualCommand, bRetVal));

            return bRetVal;
        }

        /// <summary>
        /// Thread body shared by Enable and Disable, which set DesiredSettings.Enabled before
        /// starting it. A multi-user Transfer beacon in Tracking interrogate mode with a positive
        /// system index gets a SUB command carrying the Enabled value. Every other beacon gets a CS
        /// command in ManualUpdate mode.
        /// </summary>
        private void EnableDisableThreadProc(object o)
        {
            try
            {
                var desP = GetDesiredSettings();

                Boolean provideClientFeedback = (Boolean)o;
                // Unlike the battery path, this runs without m_BeaconBaseStateLock. It also
                // reports "No telemetry transceiver" when the desired settings are null or the
                // transceiver settings are not IType4Properties.
                if (desP != null && m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.GetCurrentSettings() is IType4Properties)
                {
                    try
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Executing, desP.Enabled ? "Enabling beacon" : "Disabling beacon", false, true);
                        var commands = new List<Command>();


                        if (GetCurrentSettings().Functionality.Contains(Functionality.MultiUser) && ProductSettings.SupportsMultiUser() && m_nSystemIndex > 0 && desP.InterrogateMode == InterrogateMode.NAV)
                            commands.Add(new SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, CommandMode.Set, desP.Enabled));//Transfer
                        else
                            commands.Add(new CS_Command(m_iTelemetryTransceiver, this, false, CommandMode.Set, false));

                        // Enabled is marked modified and broadcast only after the command
                        // succeeds. The Complete event here passes true as its third argument,
                        // where the other paths pass false.
                        if (ExecuteCommands(commands, provideClientFeedback))
                        {
                            CurrentSettings.SetModifiedProperties(BeaconPropertyModified.Enabled);
                            BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", true, true);
                        }
                        else
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to enable/disable beacon", false, true);
                    }
                    catch (Exception problem)
                    {
                        WindowsEvent.Log(problem, "Attempt to Enable/Disable Beacon - was beacon configured in first place?");
                    }
                }
                else
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Sets the desired state before the thread starts, because the thread reads Enabled to
        /// choose the message and the SUB argument. Returns at once, and the outcome arrives
        /// through events.
        /// </summary>
        public override void Enable(bool provideClientFeedback = true)
        {
            DesiredSettings.Enabled = true;
            Ixmebex.Helpers.SimpleThread.Start(EnableDisableThreadProc, provideClientFeedback);
        }

        public override void Disable(bool provideClientFeedback = true)
        {
            DesiredSettings.Enabled = false;
            Ixmebex.Helpers.SimpleThread.Start(EnableDisableThreadProc, provideClientFeedback);
        }

        #region Async methods

        /// <summary>
        /// Link status requests go through ALSRequest, which has the same invoker and callback
        /// shape as the battery/tilt override.
        /// </summary>
        public override bool RequestAcousticLinkStatus(LinkStatusMode eMode, bool provideClientFeedback = true)
        {
            return ALSRequest(eMode, provideClientFeedback);
        }


        internal bool ALSRequest(LinkStatusMode eMode, bool provideClientFeedback)
        {
            var retVal = false;

            GenericDelegate<LinkStatusObject, bool> AsyncDel = AsyncALSRequest;
            AsyncCallback alsCallback = ALSCallback;



            // The mode and the feedback flag are packed into one LinkStatusObject because the
            // invoker's delegate takes a single argument.
            var asyncMethod = new AsyncMethodInvoker<LinkStatusObject, bool>(new LinkStatusObject(eMode, provideClientFeedback), AsyncDel, alsCallback);

            if (asyncMethod != null)
            {
                retVal = asyncMethod.Execute();
            }

            return retVal;
        }
        /// <summary>
        /// Completion handler for the link status request. Whatever the worker's result,
        /// AcousticLinkStatus is marked modified, and two broadcasts go out: a plain property
        /// update and a remote-request reply carrying that result. An exception from the worker
        /// surfaces at EndInvoke and is logged instead.
        /// </summary>
        internal void ALSCallback(IAsyncResult ia)
        {
            AsyncResult arChk = (AsyncResult)ia;
            if (arChk != null)
            {
                GenericDelegate<LinkStatusObject, bool> caller = (GenericDelegate<LinkStatusObject, bool>)arChk.AsyncDelegate;
                if (caller != null)
                {
                    try
                    {
                        Boolean result = caller.EndInvoke(ia);

                        CurrentSettings.SetModifiedProperties(BeaconPropertyModified.AcousticLinkStatus);
                        BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
                        BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), RemoteRequestType.LinkStatus, result));
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Returns false for a null request. Otherwise it sends one ALS command for this system
        /// index under the write lock. ExecuteCommands is always called with false for feedback,
        /// and bNotAsync, which is read from the request, is not passed on.
        /// </summary>
        internal bool AsyncALSRequest(LinkStatusObject linkStatusObject)
        {
            var bRetVal = false;


            if (linkStatusObject == null)
                return false;

            var eMode = linkStatusObject.Mode;
            var bNotAsync = linkStatusObject.ProvideClientFeedback;


            // Detailed results are requested only when the mode is LinkStatusMode.Telemetry; every
            // other mode sends the minimal request.
            var DetailedResults = false; //ALL Comatt/SST responses up to CSP v3.4 contain minimal data


            using (m_BeaconBaseStateLock.EnterWrite())
            {
                if (m_iTelemetryTransceiver != null)
                {
                    if (eMode == LinkStatusMode.Telemetry)
                        DetailedResults = true;

                    var CmdLinkStatus = new ALS_Command(m_iTelemetryTransceiver, this, false, DetailedResults, m_nSystemIndex);
                    var commands = new List<Command> { CmdLinkStatus };




                    PublishCommandSequenceEvent(CommandSequenceState.Executing, "Requesting link status", false, true);
                    if (ExecuteCommands(commands, false))
                    {
                        bRetVal = true;
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                    }
                    else
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed link status", false, true);
                }
                else
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);
            }
            return bRetVal;
        }
        #endregion
        #region Sensor Support

        /// <summary>
        /// Starts SensorMeasurementThread through delegate BeginInvoke with no callback, so control
        /// returns at once and results are reported only through command-sequence events.
        /// requiredTxTime is passed through but the thread does not use it.
        /// </summary>
        public override void GetSensorMeasurementAsyncronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            ThreadedSensorMeasurementDelegate del = SensorMeasurementThread;
            del.BeginInvoke(SensorMeasurements, requiredTxTime, bProvideClientFeedback, null, null);
        }

        private delegate void ThreadedSensorMeasurementDelegate(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback);

        /// <summary>
        /// Requires a transceiver that reports IsInitialised. It runs one SENS command under the
        /// write lock, with the last argument set to true, the same position that
        /// GetSensorMeasurementSynchronously fills from bWaitForWarmup.
        /// </summary>
        private void SensorMeasurementThread(List<SensorType> sensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback)
        {
            if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
            {
                using (m_BeaconBaseStateLock.EnterWrite())
                {
                    var cmdSens = new SENS_Command(m_iTelemetryTransceiver, this, false, false, true);
                    var commands = new List<Command> { cmdSens };

                    if (ExecuteCommands(commands, bProvideClientFeedback))
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                    else
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed sensor measurement", false, true);
                }
            }
            else
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);
        }

        /// <summary>
        /// Blocking version that runs on the caller's thread without the state lock. measurements
        /// is null unless the SENS command succeeds, in which case it receives the command's
        /// CommandResultList and the method returns true. A transceiver that is missing or not
        /// initialised gives false and publishes Failure.
        /// </summary>
        public override bool GetSensorMeasurementSynchronously(List<SensorType> SensorMeasurements, PCInstrumentTime requiredTxTime, bool bProvideClientFeedback, out List<IDataItem> measurements,
            bool bWaitForWarmup = true, int? nMaxWarmupWaitSeconds = null)
        {
            measurements = null;
            var bRetVal = false;

            if (m_iTelemetryTransceiver != null && m_iTelemetryTransceiver.IsInitialised)
            {
                var cmdSens = new SENS_Command(m_iTelemetryTransceiver, this, false, false, bWaitForWarmup);
                // MaxWarmupWaitSeconds is set only when a value is given, so a null argument
                // leaves the command's own default in place.
                if (nMaxWarmupWaitSeconds.HasValue)
                    cmdSens.MaxWarmupWaitSeconds = nMaxWarmupWaitSeconds.Value;
                var commands = new List<Command> { cmdSens };

                if (ExecuteCommands(commands, bProvideClientFeedback))
                {
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                    measurements = cmdSens.CommandResultList;
                    bRetVal = true;
                }
                else
                    PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed sensor measurement", false, true);
            }
            else
                PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "No telemetry transceiver", false, true);

            return bRetVal;
        }

        #endregion
    }
