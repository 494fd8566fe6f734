/*
 * Configures a stand-alone acoustic modem that reuses its base class's beacon machinery. The
 * constructor marks it as a telemetry-capable nano transponder without a pitch/roll observable,
 * and sets default power and gain. When a telemetry transceiver is present, AsyncApply takes one
 * of two routes and then hands the outcome to the base class. It copies desired settings straight
 * into current settings for a forced non-apply run or a non-6G transceiver; otherwise it calls
 * UpdateBeaconConfiguration. That method copies each modified desired property into current
 * settings under the beacon state lock. It then builds and runs telemetry command batches for the
 * requested command mode, with slot commands for multi-user systems at the index held in
 * m_nSystemIndex. Its shared ending publishes success or no-comms status, sets m_bReset after a
 * success and, for send or factory modes, broadcasts a remote request carrying the outcome.
 */
using Ixmebex.UID;
namespace Ixmebex.DeviceManager.BeaconInterface
{
    using Generic.DataTypes.Primitives;
    using DeviceManager.Sensors;
    using DeviceManager.TransceiverInterface;
    using Interface;
    using System.Collections.Generic;
    using Ixmebex.DeviceInterfaces;
    using System;
    using Communication;
    using Time;
    using ApplicationSettings;
    using Acoustics.Interfaces;
    using Observations;

    /// <summary>
    /// 6G OEM Modem class, 
    /// allowing baseline calculations
    /// to be provided by a surface transponder
    /// </summary>
    public class SixGOemModem : WSM6Plus
    {
        /// <summary>
        /// Serializer for the settings file
        /// </summary>
        private static readonly ApplicationSerializer s__ApplicationSettings =
                                      ApplicationSerializer.Open(false);

        /// <summary>
        /// If this 6G OEM modem is running in a multi-user BlueComm system, this
        /// will define its slot index within that system (0-7). Defaults to the
        /// system index defined in the settings.ini
        /// </summary>
        private readonly int m_nSystemIndex =
                Convert.ToInt32(s__ApplicationSettings.
                GetSettingsData("DeviceManager", "SystemIndex", "1"));

        /// <summary>
        /// In fixed-wing mode, represents the number of
        /// parts-per-million that will be considered a bad range-count.
        /// </summary>
        /// <remarks>
        /// Setting this value to 0 effectively disables any range-count
        /// checking.
        /// </remarks>
        public override int NanoTranponderBadRangeCountInPpm { get; set; }

        /// <summary>
        /// @ref SixGOemModem.SixGOemModem "6G OEM Modem" constructor
        /// </summary>
        /// <param name="device">
        /// Device object server
        /// </param>
        /// <param name="DeviceUID">
        /// Device UID for this device
        /// </param>
        /// <param name="iCommsDevice">
        /// Comms device required to interface with the remote hardware.
        /// </param>
        /// <param name="PropertyUpdatedDelegate">
        /// SuperDelegate for updating the device's properties
        /// </param>
        /// <param name="commandSequenceStateChangedDelegate">
        /// SuperDelegate for updating the device's command sequence
        /// state.
        /// </param>
        /// <param name="operationalStatusChangedDelegate">
        /// SuperDelegate for updating the device's operational status
        /// state.
        /// </param>
        /// <param name="itp">
        /// Time Provider object for performing time-tagging
        /// </param>
        public SixGOemModem(
            Device device,
            DeviceUID DeviceUID,
            ICommunicationDevice iCommsDevice,
            SuperDelegate PropertyUpdatedDelegate,
            SuperDelegate commandSequenceStateChangedDelegate,
            SuperDelegate operationalStatusChangedDelegate,
            ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Advertises these five telemetry modes as one combined flag set, replacing whatever
            // the base constructor stored.
            m_telemetryCapabilities =
                (TelemetryCapabilities.SixG_Telemetry |
                 TelemetryCapabilities.XsubTelemetryTx |
                 TelemetryCapabilities.XsubTelemetryRx |
                 TelemetryCapabilities.RobustoModeTx |
                 TelemetryCapabilities.RobustoModeRx);

            // Each flag is set on both current and desired settings, so the two settings objects
            // agree from the start.
            CurrentSettings.IsNanoTransponder = true;
            DesiredSettings.IsNanoTransponder = true;

            CurrentSettings.HasTelemetry = true;
            DesiredSettings.HasTelemetry = true;

            //This is just a stand-alone modem, so...
            CurrentSettings.IsWSM6Plus = false;
            // Cleared on both settings even though the class derives from WSM6Plus, so the
            // settings describe a stand-alone modem rather than the base type.
            DesiredSettings.IsWSM6Plus = false;

            //This system can wake-up wide-band...
            HasWidebandWakeUp = true;
            
            // The functionality lists are appended to, not replaced, so any entries added by the
            // base constructor remain alongside these two.
            CurrentSettings.Functionality.AddRange(new List<Functionality>() { Functionality.Seatex, Functionality.Modem });
            DesiredSettings.Functionality.AddRange(new List<Functionality>() { Functionality.Seatex, Functionality.Modem });

            //We don't have a pressure sensor on a modem...
            CurrentSettings.Sensors.Clear();
            // Only the current settings' sensor list is rebuilt, leaving a single barometric
            // pressure entry; the desired settings keep their own list.
            CurrentSettings.Sensors.Add(new SensorData(SensorType.eBarometricPressure));

            // Pitch/roll observations are withdrawn, so this device offers no observable of that
            // type.
            RemoveDeviceObservables(typeof(IPitchRollObs));

            SetDeviceCapabilityAndStatus(DeviceCapability.Spin, CapabilityStatus.NotApplicable);
            // The transponder capability starts as Initialising rather than NotActive, while Spin
            // is switched off.
            SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Init);

            // calculate at default values
            CurrentSettings.SetDefaultPowerAndGain(true, DeviceGeneration.Six, TransducerType.Omni, null);
        }

        /// <summary>
        /// Asynchronously tries to apply the current 6G Telemetry Transceiver connected
        /// to this 6G device based on whether it can be parsed or not.
        /// </summary>
        /// <param name="bForceValues">
        /// If true, then will apply the auto-values to the properties.
        /// </param>
        /// <returns>
        /// True if it manages to apply the 6G Telemetry Transceiver
        /// based on the current settings of its connecting path
        /// and on the Desired settings for the 6G Telemetry Transceiver.
        /// </returns>
        internal override bool AsyncApply(bool bForceValues)
        {
            // Stays false unless a transceiver exists and one of the branches below reports
            // success.
            bool bSucceeded = false;

            // Without a telemetry transceiver nothing is attempted and false is returned without
            // calling the base apply.
            if (m_iTelemetryTransceiver != null)
            {
                TransceiverProperties transceiver = m_iTelemetryTransceiver.GetCurrentSettings();

                // Settings are accepted without sending commands in two cases: desired
                // ForceSettings is set outside apply mode, or the connected transceiver reports it
                // is not 6G. For example, a non-6G transceiver in eApply mode still takes this
                // branch.
                if ((DesiredSettings.CommandMode.HasFlag(CommandMode.eApply) == false && DesiredSettings.ForceSettings)
                    || (m_iTelemetryTransceiver != null && transceiver != null && transceiver.Is6GTransceiver == false))
                {
                    // Desired values are copied into current settings, then status and properties
                    // are published so listeners see them as applied.
                    CurrentSettings.Update(DesiredSettings);

                    PublishOperationalStatus();

                    BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceUID(), GetPropertiesCopy()));

                    bSucceeded = true;
                }
                else
                {
                    // Otherwise success depends entirely on the command sequence reaching the
                    // beacon.
                    bSucceeded = UpdateBeaconConfiguration(DesiredSettings.CommandMode);
                }

                // The outcome is passed as the base AsyncApply argument, and the base's result is
                // what the caller receives.
                return base.AsyncApply(bSucceeded);
            }

            return bSucceeded;
        }

        /// <summary>
        /// Executes a set of specified commands to configure the given beacon.
        /// </summary>
        /// <param name="eCommandMode">
        /// The particular command set that will be executed to configure
        /// other parameters, such as selected pages, time-tagged output, or
        /// flash updates.
        /// </param>
        /// <returns>True if the command modes were successfully applied to the beacon</returns>
        private bool UpdateBeaconConfiguration(CommandMode eCommandMode)
        {
            bool bSucceeded = false;

            // Everything up to abortApply runs under the beacon state write lock. Jumping to
            // finishApply leaves the using block, which disposes the lock before the shared ending
            // runs.
            using (m_BeaconBaseStateLock.EnterWrite())
            {
                List<Command> commands = new List<Command>();



                // Determine if SMS Tracking Enabled has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SmsTrackingEnabled))
                {
                    // These copies only update local settings for properties flagged as modified;
                    // any change on the beacon itself comes from the commands queued below.
                    CurrentSettings.SmsTrackingEnabled = DesiredSettings.SmsTrackingEnabled;
                }

                // Determine if Receive Telemetry has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
                {
                    CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;
                }

                // Determine if Transmit Telemetry has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
                {
                    CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;
                }

                // Determine if Transceiver Range has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                {
                    CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;
                }

                // Determine if Transceiver Gain has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                {                    
                    CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;
                }

                // Determine if Operating Range has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.OperatingRange))
                {
                    CurrentSettings.OperatingRangeMetres = DesiredSettings.OperatingRangeMetres;
                }

                // Determine if Beacon Style has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconStyle))
                {
                    CurrentSettings.BeaconStyle = DesiredSettings.BeaconStyle;
                }

                // Determine if Depth Sensor Offset has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
                {
                    CurrentSettings.DepthSensorOffset = DesiredSettings.DepthSensorOffset;
                }

                // Determine if Depth Sensor Std Dev has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
                {
                    CurrentSettings.DepthSensorStdDev = DesiredSettings.DepthSensorStdDev;
                }

                // Determine if SMS Port has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SMSPort))
                {
                    CurrentSettings.SMSPort = DesiredSettings.SMSPort;
                }

                // Determine if SMS Spare Digits has changed
                if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.SMSSpareDigits))
                {
                    CurrentSettings.SMSSpareDigits = DesiredSettings.SMSSpareDigits;
                }

                // Commands run with the simulate flag unless the mode includes eSend or eFactory:
                // eApply alone gives bSimulate = true, while eApply combined with eSend gives
                // false.
                bool bSimulate =
                    (
                        (eCommandMode.HasFlag(CommandMode.eSend) == false) &&
                        (eCommandMode.HasFlag(CommandMode.eFactory) == false)
                    );


                // Apply and factory-mode runs send one full configuration batch and never reach
                // the incremental path below.
                if (eCommandMode.HasFlag(CommandMode.eApply) || eCommandMode.HasFlag(CommandMode.eFactoryMode))
                {
                    // With acoustic transmit telemetry off, an SC command is queued first, ahead
                    // of FS.
                    if (CurrentSettings.TransmitTelemetrySpeed == Transmit_Telemetry.AcousticsOff)
                    {
                        commands.Add(new TypeIVCommandSet.SC_Command(m_iTelemetryTransceiver, this, false, false, false));
                    }

                    commands.Add(new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));

                    commands.Add(new TypeIVCommandSet.GS_Command(m_iTelemetryTransceiver, this, false, Address.ToString(), true, Frequency_Band.HF));

                    commands.Add(new TypeIVCommandSet.VS_Command(m_iTelemetryTransceiver, this, false, TimeProvider, CommandMode.Undefined));

                    // Factory mode leaves CS out of this batch.
                    if (eCommandMode.HasFlag(CommandMode.eFactoryMode) == false)
                    {
                        commands.Add(new TypeIVCommandSet.CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, false));
                    }

                    // If the batch fails, the jump to abortApply skips the factory defaults and
                    // slot steps, with bSucceeded still false.
                    if (!ExecuteCommands(commands, bSimulate))
                    {
                        goto abortApply;
                    }
    
                    if (eCommandMode.HasFlag(CommandMode.eFactoryMode))
                    {
                        // After a successful factory-mode batch, power and gain are reset to
                        // defaults for the transceiver's reported type and the current transducer.
                        CurrentSettings.SetDefaultPowerAndGain(m_iTelemetryTransceiver.GetCurrentSettings().Is6GTransceiver,
                                                               DeviceGeneration.Six,
                                                               CurrentSettings.TransducerType,
                                                               null);
                    }

                    // On multi-user systems with slot-configuration support, outside factory mode,
                    // a second batch holding only the SUB command for m_nSystemIndex runs, and its
                    // result alone becomes the outcome.
                    if (GetCurrentSettings().Functionality.Contains(Functionality.SubScheduleSlotConfig) 
                        && ProductSettings.SupportsMultiUser() 
                        && eCommandMode.HasFlag(CommandMode.eFactoryMode) == false)
                    {
                        commands.Clear();

                        commands.Add(new TypeIVCommandSet.SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, true));

                        bSucceeded = ExecuteCommands(commands, bSimulate);

                        goto finishApply;
                    }

                    // When no slot step applies, a successful first batch counts as success.
                    bSucceeded = true;

                    goto finishApply;
                }

                commands.Clear();

                // For signal type values 1024 and 2048, commands are queued only for the modified
                // properties checked below; if none of them changed, the batch stays empty.
                if ((int)GetDesiredSettings().InterrogateChannel.SignalType == 1024 ||
                    (int)GetDesiredSettings().InterrogateChannel.SignalType == 2048)
                {
                    //  when changing ReceiveGain a UT because other 
                    //  values will be corrupt, we then need to set the ResponderTrigger value false otherwise erroneous pitches are heard
                    if (GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain, BeaconPropertyModified.ResponderMode))
                    {
                        GetDesiredSettings().ResponderTrigger = false;

                        //won't have my custom setting if I update the ResponderMode setting.
                        commands.Add(new TypeIVCommandSet.CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, true));

                    }

                    if (GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.InterrogateChannel,
                                                                   BeaconPropertyModified.ReplyChannel,
                                                                   BeaconPropertyModified.TurnAroundTime,
                                                                   BeaconPropertyModified.BeaconTransmitPower,
                                                                   BeaconPropertyModified.ActivityTime)
                        && ProductSettings.SupportsMultiUser()
                        && GetCurrentSettings().Functionality.Contains(Functionality.SubScheduleSlotConfig))
                    {
                        // Channel, timing, power or activity changes on a multi-user system with
                        // slot support resend the slot configuration through SUB.
                        commands.Add(new TypeIVCommandSet.SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, true));
                    }
                }
                else
                {
                    // For other signal types, a change to NeedsTelemetry on a multi-user system
                    // with a slot index above 0 queues a SUB command ahead of CS.
                    if (GetCurrentSettings().Functionality.Contains(Functionality.SubScheduleSlotConfig)
                            && m_nSystemIndex > 0
                            && ProductSettings.SupportsMultiUser()
                            && GetDesiredSettings().ArePropertiesModified(BeaconPropertyModified.NeedsTelemetry))
                    {
                        // If this slot's virtual beacon is currently active, the desired entry is
                        // marked inactive before the SUB command is queued.
                        if (GetCurrentSettings().VirtualBeaconCollection[this.m_nSystemIndex].Active)
                        {
                            GetDesiredSettings().VirtualBeaconCollection[this.m_nSystemIndex].Active = false;

                            commands.Add(new TypeIVCommandSet.SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, false));
                        }
                        else
                        {
                            commands.Add(new TypeIVCommandSet.SUB_Command(m_iTelemetryTransceiver, this, m_nSystemIndex, false, eCommandMode, false));
                        }
                    }

                    // CS is always queued on this path, whatever else was added.
                    commands.Add(new TypeIVCommandSet.CS_Command(m_iTelemetryTransceiver, this, false, eCommandMode, false));

                    // Until a run has succeeded, m_bReset is false and the beacon-ID check and
                    // battery override reset are added; after the first success they are skipped.
                    if (m_bReset == false)
                    {
                        // Is a FS needed ?
                        // Always need to do an FS if the telemetry is off. Don't have to do one if
                        // telemetry is enabled and the beacon has already read its ID.

                        // Check the current beacon id
                        if (CurrentSettings.BeaconID == "Unknown")
                        {
                            // An ID still reading Unknown needs FS; with transmit telemetry off,
                            // an SC command is queued before it.
                            if (CurrentSettings.TransmitTelemetrySpeed != Transmit_Telemetry.AcousticsOff)
                            {
                                commands.Add(new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));
                            }
                            else
                            {
                                commands.Add(new TypeIVCommandSet.SC_Command(m_iTelemetryTransceiver, this, false, false, false));
                                commands.Add(new TypeIVCommandSet.FS_Command(m_iTelemetryTransceiver, this, false));
                            }

                        }

                        // Reset the Battery Override Flag
                        commands.Add(new TypeIVCommandSet.SC_Command(m_iTelemetryTransceiver, this, false, TypeIVCommandSet.SC_Command.SCParameter.eResetBatteryOverrideFlag, false, false));
                    }
                }

                // Runs whatever the incremental path queued and takes its result as the outcome.
                bSucceeded = ExecuteCommands(commands, bSimulate);

            // Reached when the apply batch fails or after the incremental batch runs; control then
            // falls through to the shared ending once the lock is released.
            abortApply:;
            }

        finishApply:;
            if (bSucceeded)
            {
                // Success sets m_bReset, so later incremental runs drop the beacon-ID and battery
                // override commands.
                m_bReset = true;

                //send success status update to the GUI...
                PublishOperationalStatus();

                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);

                //*****send our properties to the GUI...
                BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(GetDeviceUID(), GetPropertiesCopy()));
            }
            else
            {
                //send failure operational status...
                PublishOperationalStatus(OperationalStatus.NonOperational);
            }

            // Broadcast event to all listeners (i.e. BlueComm) as part of a SEND or FACTORY command set.
            // Only needed if remote commands are being used.
            if (eCommandMode.HasFlag(CommandMode.eSend) || eCommandMode.HasFlag(CommandMode.eFactory))
            {
                // The request type is SEND when eSend is present, otherwise FACTORY. It carries
                // bSucceeded, so the listener learns the outcome on failure as well as success.
                BroadcastDevicePropertyUpdate(new RemoteRequestEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy(), eCommandMode.HasFlag(CommandMode.eSend) ? RemoteRequestType.SetAll : RemoteRequestType.FACTORY, bSucceeded));
            }

            return bSucceeded;
        }
    }
}
