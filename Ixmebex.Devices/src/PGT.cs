/*
 * Drives the unit through the HPR base class. Each device operation follows the same pattern: it
 * refreshes the telemetry transceiver and checks CanDoPulsePositionCommands. If that is true, it
 * switches the CurrentSettings telemetry speeds to PulsePositionSwimfuze, runs a command list
 * through ExecuteCommands, and then restores the saved speeds. If it is false, it sends G_Command
 * codes instead. SetProperties stages incoming modified fields, mostly into DesiredSettings.
 * AsyncApply later copies the flagged desired fields into CurrentSettings and routes any
 * DataReplyType change to the pulse-position mode switch. Release runs AsyncRelease through an
 * async invoker whose callback rebroadcasts properties, and Enable and Disable queue their work on
 * the thread pool; progress is reported only through command-sequence events and operational
 * status.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using Devices;
using Ixmebex.DeviceManager.Commands.xCompatt;
using Ixmebex;

    /// <summary>
    /// Specialises HPR with fixed telemetry capabilities, its own release sequence and its own
    /// command address list, while reusing the base's settings, events and command execution.
    /// </summary>
    [Serializable]
    [Description("PGT")]
    public class PGT : HPR
    {
        /// <summary>
        /// Runs after the base constructor, so CurrentSettings already exists. No command is sent
        /// to the device, yet the status is published as Enabled straight away.
        /// </summary>
        public PGT(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate,
             SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
          : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // The flags are combined with bitwise OR, so all three capabilities are reported
            // together.
            m_telemetryCapabilities = TelemetryCapabilities.HasAutomaticTransmitSpeed | TelemetryCapabilities.CanReceive_18_kBs | TelemetryCapabilities.CanTransmit_19_kBs;

            (CurrentSettings as Ixmebex.DeviceManager.BeaconInterface.HPRProperties).IsPGT = true;
            CurrentSettings.BeaconStyle = BeaconStyle.Unknown;
            CurrentSettings.DepthSensorOffset = 0.0;
            CurrentSettings.HasTelemetry = false;
            CurrentSettings.UsesPulsePositionTelemetry = true;
            // The starting value of Normal matters: EnablePulsePositionModeAsync compares the
            // requested reply type against this stored value to decide which command list to send.
            CurrentSettings.DataReplyType = CompattDataReplyType.DisablePPReplies;
            PublishOperationalStatus(OperationalStatus.Operational);
        }

        /// <summary>
        /// Changes DataReplyType and returns true on success. With a transceiver, the first two
        /// commands are always sent, and a third is added only when moving from a non-TwoWay value
        /// to TwoWay. Example: stored Normal, requested TwoWay adds the third command and ends with
        /// TwoWay. Stored TwoWay, requested TwoWay takes the other path and ends with Normal.
        /// Without a transceiver, the requested value is stored directly.
        /// </summary>
        override protected bool EnablePulsePositionModeAsync(CompattDataReplyType ePulsePositionReplyType)
        {
            bool bSuccess = false;
            // Called before m_iTelemetryTransceiver is read, because both the null check and the
            // capability check below depend on it.
            UpdateTelemetryDevice();
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Changing pulse position mode");

            if (m_iTelemetryTransceiver != null)
            {
                if (m_iTelemetryTransceiver.CanDoPulsePositionCommands())
                {
                    // The pulse-position speeds are in force only while these commands run. The
                    // saved values are written back at the end of this branch, whatever the
                    // outcome.
                    Transmit_Telemetry eOldTxSpeed = CurrentSettings.TransmitTelemetrySpeed;
                    Receive_Telemetry eOldRxSpeed = CurrentSettings.ReceiveTelemetrySpeed;
                    CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.PulsePositionSwimfuze;
                    CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.PulsePositionSwimfuze;

                    List<Command> cmds = new List<Command>();
                    cmds.Add(new DS_Command(m_iTelemetryTransceiver, this, true));
                    cmds.Add(new EN_Command(m_iTelemetryTransceiver, this, true));
                    // Only the transition into TwoWay counts as enabling. A request for Normal, or
                    // a request for TwoWay when TwoWay is already stored, falls to the disabling
                    // path.
                    if (GetCurrentSettings().DataReplyType != CompattDataReplyType.TwoWay && ePulsePositionReplyType == CompattDataReplyType.TwoWay)
                    {
                        cmds.Add(new TC_Command(m_iTelemetryTransceiver, this, true));
                        // The message comes from GetPulsePositionModeMessage, with the flag false
                        // here and true for the failure text below.
                        PublishCommandSequenceEvent(CommandSequenceState.Executing, GetPulsePositionModeMessage(ePulsePositionReplyType, false));

                        // DataReplyType changes only if the whole list succeeds; on failure the
                        // stored value stays as it was.
                        if (ExecuteCommands(cmds, true))
                        {
                            GetCurrentSettings().DataReplyType = CompattDataReplyType.TwoWay;
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                            bSuccess = true;
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, GetPulsePositionModeMessage(ePulsePositionReplyType, true));
                        }
                    }
                    else
                    {
                        // Reached both for a request of Normal and for a repeated TwoWay request,
                        // and in both cases a success sets Normal.
                        PublishCommandSequenceEvent(CommandSequenceState.Executing, "Disabling pulse position depth");

                        if (ExecuteCommands(cmds, true))
                        {
                            GetCurrentSettings().DataReplyType = CompattDataReplyType.DisablePPReplies;
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                            bSuccess = true;
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to disable pulse position depth");
                        }
                    }
                    // Restores the speeds saved before the swap so that later operations see the
                    // configured telemetry speeds again.
                    CurrentSettings.TransmitTelemetrySpeed = eOldTxSpeed;
                    CurrentSettings.ReceiveTelemetrySpeed = eOldRxSpeed;
                }
                else
                {
                    // NOT PULSE POSITION CAPABLE
                    List<Command> cmds = new List<Command>();
                    // The same enable-or-disable decision is made with G_Command codes, and the
                    // speeds are not swapped on this path.
                    cmds.Add(new G_Command(m_iTelemetryTransceiver, this, (int)Beacon_G_Command.eCOMPATT_Enable));
                    cmds.Add(new G_Command(m_iTelemetryTransceiver, this, (int)Beacon_G_Command.eCOMPATT_Reply));

                    if (GetCurrentSettings().DataReplyType != CompattDataReplyType.TwoWay && ePulsePositionReplyType == CompattDataReplyType.TwoWay)
                    {
                        // Added only in the TwoWay case, mirroring the third command on the
                        // pulse-position path.
                        cmds.Add(new G_Command(m_iTelemetryTransceiver, this, (int)Beacon_G_Command.eCOMPATT_DataRequestResponse));
                        PublishCommandSequenceEvent(CommandSequenceState.Executing, "Enabling pulse position depth");

                        if (ExecuteCommands(cmds, true))
                        {
                            GetCurrentSettings().DataReplyType = CompattDataReplyType.TwoWay;
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                            bSuccess = true;
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to enable pulse position depth");
                        }
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Executing, "Disabling pulse position depth");

                        if (ExecuteCommands(cmds, true))
                        {
                            GetCurrentSettings().DataReplyType = CompattDataReplyType.DisablePPReplies;
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                            bSuccess = true;
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to disable pulse position depth");
                        }
                    }
                }
            }
            else
            {
                // No transceiver means nothing is sent: the requested type is stored locally and
                // reported as a success.
                GetCurrentSettings().DataReplyType = ePulsePositionReplyType;
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                bSuccess = true;
            }
            if (bSuccess)
            {
                // On success, the settings are queried for the DataReplyType and Observables
                // flags.
                GetCurrentSettings().ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.DataReplyType, DevicePropertyModified.Observables });
            }
            else
            {
                // On failure, DesiredSettings is replaced with a copy of CurrentSettings, which
                // discards every staged change and not only the reply type.
                DesiredSettings = CurrentSettings.Clone() as BeaconProperties;
            }
            // Cleared on both outcomes. AsyncApply reads this flag to choose the forced variant,
            // so a later apply does not force again unless asked.
            DesiredSettings.ForceSettings = false;
            // Enabled is published whatever the outcome; failure shows only in the
            // command-sequence events.
            PublishOperationalStatus(OperationalStatus.Operational);
            return bSuccess;
        }

        #region beacon methods

        /// <summary>
        /// Records the emergency flag in CurrentSettings.Release before the async work starts,
        /// because AsyncRelease reads that field (not a parameter) to choose the command. A null
        /// commandaddress keeps the stored address. The return value is whatever Execute reports;
        /// the release outcome itself arrives later in ReleaseCallback.
        /// </summary>
        override public bool Release(ReleaseType releaseType, bool bEmegency = false, Beacon_Address commandaddress = null, bool provideClientFeedback = true)
        {
            bool bSuccess = false;
            CurrentSettings.Release = bEmegency;
            if (commandaddress != null)
            {
                CurrentSettings.CommandAddress = commandaddress;
            }
            // Properties are broadcast before sending, so listeners see the new Release flag and
            // address before any release commands go out.
            BeaconPropertiesUpdated(new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(), GetPropertiesCopy()));
            ReBroadcastDeviceProperties();

            // The delegate wraps AsyncRelease. ReleaseCallback recovers this same delegate from
            // the AsyncResult to call EndInvoke.
            GenericDelegate<ReleaseType, bool> gd = new GenericDelegate<ReleaseType, bool>(AsyncRelease);
            AsyncCallback cb = new AsyncCallback(ReleaseCallback);
            AsyncMethodInvoker<ReleaseType, bool> amd = new AsyncMethodInvoker<ReleaseType, bool>(releaseType, gd, cb);
            if (amd != null)
            {
                bSuccess = amd.Execute();
            }
            return bSuccess;
        }

        /// <summary>
        /// Completion handler for the delegate started in Release. EndInvoke returns AsyncRelease's
        /// result and rethrows any exception that escaped it, which is then logged here rather than
        /// propagated.
        /// </summary>
        internal void ReleaseCallback(IAsyncResult ia)
        {
            // A direct cast: an IAsyncResult that is not an AsyncResult throws here, so the null
            // check only covers a null argument.
            AsyncResult ar = (AsyncResult)ia;
            if (ar != null)
            {
                GenericDelegate<ReleaseType, bool> gdCaller = (GenericDelegate<ReleaseType, bool>)ar.AsyncDelegate;
                if (gdCaller != null)
                {
                    try
                    {
                        // EndInvoke must be called on the same delegate type that began the call,
                        // hence the cast to GenericDelegate<ReleaseType, bool> above.
                        bool retValue = gdCaller.EndInvoke(ia);
                        if (retValue)
                        {
                            BeaconProperties currentproperties = GetPropertiesCopy() as BeaconProperties;
                            if (currentproperties != null)
                            {
                                // After a successful release, properties are rebroadcast only when
                                // the copy has modified flags set; otherwise nothing is sent.
                                if (currentproperties.AreAnyPropertiesModified())
                                {
                                    ReBroadcastDeviceProperties();
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Runs off the calling thread. DisableNavigationCommands is held true while the release
        /// command is chosen and sent, and set back to false afterwards, including after an
        /// exception caught below. The command depends on two things: the transceiver's
        /// pulse-position capability and the CurrentSettings.Release emergency flag.
        /// </summary>
        internal bool AsyncRelease(ReleaseType releaseType)
        {
            bool bSuccess = false;
            if (m_iTelemetryTransceiver != null)
            {
                m_iTelemetryTransceiver.DisableNavigationCommands = true;
                Command releaseCommand = null;
                try
                {
                    // On the pulse-position path, emergency uses BX_Command and a normal release
                    // uses PRL_Command; the G_Command codes are used otherwise.
                    if (m_iTelemetryTransceiver.CanDoPulsePositionCommands())
                    {
                        Transmit_Telemetry eOldTxSpeed = CurrentSettings.TransmitTelemetrySpeed;
                        Receive_Telemetry eOldRxSpeed = CurrentSettings.ReceiveTelemetrySpeed;
                        CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.PulsePositionSwimfuze;
                        CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.PulsePositionSwimfuze;
                        // CurrentSettings.Release is set by Release, or directly by SetProperties,
                        // so it holds whichever of the two wrote it last.
                        if (CurrentSettings.Release) // emergency release
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Requesting PGT emergency release");
                            releaseCommand = new BX_Command(m_iTelemetryTransceiver, this, true);
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Requesting PGT release");
                            releaseCommand = new PRL_Command(m_iTelemetryTransceiver, this);
                        }
                        // The speed restore that follows runs only when ExecuteReleaseCommand
                        // returns normally.
                        bSuccess = ExecuteReleaseCommand(releaseCommand);
                        CurrentSettings.TransmitTelemetrySpeed = eOldTxSpeed;
                        CurrentSettings.ReceiveTelemetrySpeed = eOldRxSpeed;
                    }
                    else
                    {
                        // Not Pp capable
                        if (CurrentSettings.Release) // emergency release
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Requesting PGT emergency release");
                            releaseCommand = new G_Command(m_iTelemetryTransceiver, this, (int)Beacon_G_Command.eCOMPATT_EmergencyRelease);
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Requesting PGT release");
                            releaseCommand = new G_Command(m_iTelemetryTransceiver, this, (int)Beacon_G_Command.eCOMPATT_Release);
                        }
                        bSuccess = ExecuteReleaseCommand(releaseCommand);
                    }
                    // ExecuteReleaseCommand has already published a Succeeded event by this point,
                    // so these events follow that one.
                    if (bSuccess)
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
                        PublishOperationalStatus(OperationalStatus.Operational);
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to release");
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, not the stack trace.
                    WindowsEvent.Log(ex.Message);
                }
                m_iTelemetryTransceiver.DisableNavigationCommands = false;
            }
            // Published even when there is no transceiver, in which case the method returns false
            // without sending anything.
            PublishOperationalStatus(OperationalStatus.Operational);
            return bSuccess;
        }

        /// <summary>
        /// Sends the same command three times, and restarts the 30-second timer for each attempt;
        /// a slow attempt restarts the count. Success needs every attempt to succeed and the third
        /// to finish within 30 seconds. Example: three attempts of 5 s each report counts 1, 2 and
        /// 3 and return true. A failure on attempt 2 stops the loop and returns false. An attempt
        /// taking 31 s reports the restart text and "count 1", and the sequence carries on from
        /// there with counts 2 and 3. A null command returns false without publishing anything.
        /// </summary>
        private bool ExecuteReleaseCommand(Command releaseCommand)
        {
            bool bSuccess = false;
            if (releaseCommand != null)
            {
                int iRepeatCount = 3;
                PublishCommandSequenceEvent(CommandSequenceState.Executing,
                    "Starting PGT release");

                for (int iSendAttempt = 1; iSendAttempt <= iRepeatCount; iSendAttempt++)
                {
                    // The start time is taken per attempt, so the 30-second check measures only
                    // this one ExecuteCommands call.
                    PCInstrumentTime dtStart = PCInstrumentTime.Now;
                    if (ExecuteCommands(releaseCommand, true))
                    {
                        // TimeSpan(days, hours, minutes, seconds), so this is 30 seconds.
                        if (PCInstrumentTime.Now - dtStart > new TimeSpan(0, 0, 0, 30))
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Executing,
                               "Restarting sequence, elapsed time greater than 30 secs");
                            // The slow attempt becomes count 1 of the restarted sequence, so two
                            // more attempts follow it.
                            iSendAttempt = 1;
                            PublishCommandSequenceEvent(CommandSequenceState.Executing,
                                "PGT release count 1");
                        }
                        else
                        {
                            PublishCommandSequenceEvent(CommandSequenceState.Executing, "PGT release count " + iSendAttempt);
                            // Only the final attempt can set success, and an over-30-second final
                            // attempt never reaches this line.
                            if (iSendAttempt == iRepeatCount)
                            {
                                bSuccess = true;
                            }
                        }
                    }
                    else
                    {
                        // The first failed send ends the sequence, and bSuccess stays false.
                        break;
                    }
                }
                // Published after the loop on every outcome once a command was given, including
                // when the loop ended on a failure.
                PublishCommandSequenceEvent(CommandSequenceState.Finished_OK,
                "Command sequence complete");
            }
            return bSuccess;
        }

        /// <summary>
        /// Builds fresh HPRProperties defaults for this DeviceUID and fills
        /// AvailableCommandAddresses from GetAvailableCommandAddresses. The final as-cast yields
        /// null when the caller's T is not compatible with the object built.
        /// </summary>
        public override T GetDefaultProperties<T>()
        {
            BeaconProperties t = PropertyFactory.CreateDefaultProperties<HPRProperties>(CurrentSettings.DeviceUID);
            List<Beacon_Address> availableCommandAddresses = new List<Beacon_Address>();
            // The method clears the list first, so passing a fresh empty list only guarantees it
            // is non-null.
            this.GetAvailableCommandAddresses(ref availableCommandAddresses);
            t.AvailableCommandAddresses = availableCommandAddresses.ToArray();
            return t as T;
        }

        /// <summary>
        /// Copies only the fields flagged as modified on the incoming object. Most go to
        /// DesiredSettings and take effect only when AsyncApply runs. TelemetryWait,
        /// TelemetryPower, TelemetryGain, CommandAddress, Release and ResponderLatency are written
        /// straight into CurrentSettings and apply at once.
        /// </summary>
        public override void SetProperties(DeviceProperties deviceProperties)
        {
            BeaconProperties o_BeaconProperties = deviceProperties as BeaconProperties;

            // Copied before the type check, so an argument that is not BeaconProperties still sets
            // ForceSettings before the exception; a null argument throws here.
            DesiredSettings.ForceSettings = deviceProperties.ForceSettings;

            if (o_BeaconProperties == null)
            {
                throw new Exception("Invalid BeaconProperties Object!");
            }
            else if (o_BeaconProperties.AreAnyPropertiesModified())
            {
                // An object with no modified flags falls through the else-if and changes nothing.
                if (o_BeaconProperties.ArePropertiesModified(DevicePropertyModified.DeviceName))
                {
                    DesiredSettings.Name = o_BeaconProperties.Name;
                }
                // not allowed to change the telemetry device
                o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryTransceiver);

                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
                {
                    DesiredSettings.TransmitTelemetrySpeed = o_BeaconProperties.TransmitTelemetrySpeed;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
                {
                    DesiredSettings.ReceiveTelemetrySpeed = o_BeaconProperties.ReceiveTelemetrySpeed;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
                {
                    DesiredSettings.InterrogateChannel = o_BeaconProperties.InterrogateChannel;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
                {
                    DesiredSettings.ReplyChannel = o_BeaconProperties.ReplyChannel;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
                {
                    DesiredSettings.TurnAroundTime = o_BeaconProperties.TurnAroundTime;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
                {
                    DesiredSettings.BeaconRangingPower = o_BeaconProperties.BeaconRangingPower;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconReceiveGain))
                {
                    DesiredSettings.BeaconReceiveGain = o_BeaconProperties.BeaconReceiveGain;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.FirmwareVersion))
                {
                    DesiredSettings.FirmwareVersion = o_BeaconProperties.FirmwareVersion;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.ChannelInformation))
                {
                    DesiredSettings.ChannelInformation = o_BeaconProperties.ChannelInformation;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
                {
                    DesiredSettings.TransceiverRangingPower = o_BeaconProperties.TransceiverRangingPower;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
                {
                    DesiredSettings.TransceiverGain = o_BeaconProperties.TransceiverGain;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.Address))
                {
                    DesiredSettings.Address = o_BeaconProperties.Address;
                }
                
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
                {
                    DesiredSettings.DetectionLevel = o_BeaconProperties.DetectionLevel;
                }
                // BatteryVoltage travels with the BatteryCount flag and has no check of its own
                // here.
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryCount))
                {
                    DesiredSettings.BatteryCount = o_BeaconProperties.BatteryCount;
                    DesiredSettings.BatteryVoltage = o_BeaconProperties.BatteryVoltage;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryType))
                {
                    DesiredSettings.BatteryType = o_BeaconProperties.BatteryType;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.BatteryLow))
                {
                    DesiredSettings.BatteryLow = o_BeaconProperties.BatteryLow;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryWait))
                {
                    // Written to CurrentSettings directly, bypassing the desired-then-apply route
                    // used for most fields above.
                    CurrentSettings.TelemetryWait = o_BeaconProperties.TelemetryWait;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryPower))
                {
                    CurrentSettings.TelemetryPower = o_BeaconProperties.TelemetryPower;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.TelemetryGain))
                {
                    CurrentSettings.TelemetryGain = o_BeaconProperties.TelemetryGain;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
                {
                    DesiredSettings.ResponderTrigger = o_BeaconProperties.ResponderTrigger;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.DataReplyType))
                {
                    // AsyncApply turns a staged DataReplyType into a pulse-position mode change
                    // rather than a plain copy.
                    DesiredSettings.DataReplyType = o_BeaconProperties.DataReplyType;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.CommandAddress))
                {
                    CurrentSettings.CommandAddress = o_BeaconProperties.CommandAddress;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.Release))
                {
                    // This is the same field AsyncRelease reads to choose between an emergency
                    // release and a normal one.
                    CurrentSettings.Release = o_BeaconProperties.Release;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.BeaconStyle))
                {
                    DesiredSettings.BeaconStyle = o_BeaconProperties.BeaconStyle;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
                {
                    DesiredSettings.DepthSensorOffset = o_BeaconProperties.DepthSensorOffset;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
                {
                    DesiredSettings.DepthSensorStdDev = o_BeaconProperties.DepthSensorStdDev;
                }
                if (o_BeaconProperties.ArePropertiesModified(BeaconPropertyModified.ResponderLatency))
                {
                    CurrentSettings.ResponderLatency = o_BeaconProperties.ResponderLatency;
                }
            }
        }

        /// <summary>
        /// Copies each DesiredSettings field whose modified flag is set into CurrentSettings, with
        /// DetectionLevel written to both Validationlevel and DetectionLevel. A DataReplyType
        /// change goes through the pulse-position mode switch instead of a copy. The modified flags
        /// are cleared before base.AsyncApply(true) runs, so anything the base reads from those
        /// flags sees them cleared.
        /// </summary>
        internal override bool AsyncApply(bool bForceValues)
        {
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "Updating setting");

            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.InterrogateChannel))
            {
                CurrentSettings.InterrogateChannel = DesiredSettings.InterrogateChannel;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReplyChannel))
            {
                CurrentSettings.ReplyChannel = DesiredSettings.ReplyChannel;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TurnAroundTime))
            {
                CurrentSettings.TurnAroundTime = DesiredSettings.TurnAroundTime;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconTransmitPower))
            {
                CurrentSettings.BeaconRangingPower = DesiredSettings.BeaconRangingPower;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransmitTelemetry))
            {
                CurrentSettings.TransmitTelemetrySpeed = DesiredSettings.TransmitTelemetrySpeed;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ReceiveTelemetry))
            {
                CurrentSettings.ReceiveTelemetrySpeed = DesiredSettings.ReceiveTelemetrySpeed;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorStdDev))
            {
                CurrentSettings.DepthSensorStdDev = DesiredSettings.DepthSensorStdDev;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.BeaconStyle))
            {
                CurrentSettings.BeaconStyle = DesiredSettings.BeaconStyle;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverRangePower))
            {
                CurrentSettings.TransceiverRangingPower = DesiredSettings.TransceiverRangingPower;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.TransceiverGain))
            {
                CurrentSettings.TransceiverGain = DesiredSettings.TransceiverGain;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DetectionLevel))
            {
                CurrentSettings.Validationlevel = DesiredSettings.DetectionLevel;
                CurrentSettings.DetectionLevel = DesiredSettings.DetectionLevel;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.ResponderMode))
            {
                CurrentSettings.ResponderTrigger = DesiredSettings.ResponderTrigger;
            }
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DepthSensorOffset))
            {
                CurrentSettings.DepthSensorOffset = DesiredSettings.DepthSensorOffset;
            }
            // Unlike the fields above, this one sends device commands, through either the forced
            // or the plain entry point.
            if (DesiredSettings.ArePropertiesModified(BeaconPropertyModified.DataReplyType))
            {
                // Either the staged ForceSettings flag or the caller's argument is enough to force
                // the change.
                if (DesiredSettings.ForceSettings || bForceValues)
                {
                    EnablePulsePositionModeForced(GetDesiredSettings().DataReplyType);
                }
                else
                {
                    EnablePulsePositionMode(GetDesiredSettings().DataReplyType);
                }
            }

            // Clearing the flags here means a second apply without a new SetProperties call copies
            // nothing.
            DesiredSettings.ClearModifiedPropertyFlags();
            RemoveAnomolousHPRChannels();
            PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete");
            PublishOperationalStatus(OperationalStatus.Operational);
            // The base is always called with true, whatever bForceValues was.
            return base.AsyncApply(true);
        }

        /// <summary>
        /// Clears the caller's list, which must be non-null, and adds one address for each
        /// WidebandIndividualReplyChannel in band WB_ST_118kHz. The address returned as the default
        /// is the last one added, or null when the band has no such channel.
        /// </summary>
        override protected Beacon_Address GetAvailableCommandAddresses(ref List<Beacon_Address> Addresses)
        {
            Beacon_Address defaultAddress = null;

            Addresses.Clear();
            foreach (IChannel ch in FrequencyChart.GetChannelsOfType(new Type[] { typeof(WidebandIndividualReplyChannel) }, Frequency_Band.WB_ST_118kHz))
            {
                defaultAddress = new Beacon_Address(ch);
                Addresses.Add(defaultAddress);
            }
            return defaultAddress;
        }

        /// <summary>
        /// Thread-pool body queued by Enable. It sends EN_Command on the pulse-position path, or
        /// G_Command with eCOMPATT_Reply otherwise, and does nothing without a transceiver. Both
        /// success and failure publish a Succeeded state, and only the message text tells them
        /// apart.
        /// </summary>
        void EnableAsync(object o)
        {
            UpdateTelemetryDevice();
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "enabling beacon");

            if (m_iTelemetryTransceiver != null)
            {
                if (m_iTelemetryTransceiver.CanDoPulsePositionCommands())
                {
                    Transmit_Telemetry eOldTxSpeed = CurrentSettings.TransmitTelemetrySpeed;
                    Receive_Telemetry eOldRxSpeed = CurrentSettings.ReceiveTelemetrySpeed;
                    CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.PulsePositionSwimfuze;
                    CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.PulsePositionSwimfuze;

                    List<Command> cmds = new List<Command>();
                    cmds.Add(new EN_Command(m_iTelemetryTransceiver, this, true));
                    // Passes false as the second argument, where the mode switch and release pass
                    // true.
                    if (ExecuteCommands(cmds, false))
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "enabled");
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "beacon enable failed");
                    }
                    // Restores the saved speeds so that the swap lasts only for this command.
                    CurrentSettings.TransmitTelemetrySpeed = eOldTxSpeed;
                    CurrentSettings.ReceiveTelemetrySpeed = eOldRxSpeed;
                }
                else
                {
                    List<Command> cmds = new List<Command>();
                    cmds.Add(new G_Command(m_iTelemetryTransceiver, this, (int)Beacon_G_Command.eCOMPATT_Reply));
                    if (ExecuteCommands(cmds, false))
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "enabled");
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "beacon enable failed");
                    }
                }
            }
            PublishOperationalStatus(OperationalStatus.Operational);
        }

        /// <summary>
        /// Thread-pool body queued by Disable. It sends DS_Command on the pulse-position path, or
        /// G_Command with eCOMPATT_Enable otherwise. As in EnableAsync, both outcomes publish
        /// Succeeded with different text, and the status published at the end is Enabled.
        /// </summary>
        void DisableAsync(object o)
        {
            UpdateTelemetryDevice();
            PublishCommandSequenceEvent(CommandSequenceState.Executing, "disabling beacon");

            if (m_iTelemetryTransceiver != null)
            {
                if (m_iTelemetryTransceiver.CanDoPulsePositionCommands())
                {
                    Transmit_Telemetry eOldTxSpeed = CurrentSettings.TransmitTelemetrySpeed;
                    Receive_Telemetry eOldRxSpeed = CurrentSettings.ReceiveTelemetrySpeed;
                    CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.PulsePositionSwimfuze;
                    CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.PulsePositionSwimfuze;

                    List<Command> cmds = new List<Command>();
                    cmds.Add(new DS_Command(m_iTelemetryTransceiver, this, true));
                    // Here too the second argument is false.
                    if (ExecuteCommands(cmds, false))
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "disabled");
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "beacon disable failed.");
                    }
                    // Restores the saved speeds so that the swap lasts only for this command.
                    CurrentSettings.TransmitTelemetrySpeed = eOldTxSpeed;
                    CurrentSettings.ReceiveTelemetrySpeed = eOldRxSpeed;
                }
                else
                {
                    List<Command> cmds = new List<Command>();
                    cmds.Add(new G_Command(m_iTelemetryTransceiver, this, (int)Beacon_G_Command.eCOMPATT_Enable));
                    if (ExecuteCommands(cmds, false))
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "disabled");
                    }
                    else
                    {
                        PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "beacon disable failed.");
                    }
                }
            }
            PublishOperationalStatus(OperationalStatus.Operational);
        }

        /// <summary>
        /// Returns at once after queuing EnableAsync on the thread pool; the caller learns the
        /// outcome only through published events.
        /// </summary>
        public override void Enable(bool provideClientFeedback = true)
        {
            ThreadPool.QueueUserWorkItem(EnableAsync, this);
        }

        /// <summary>
        /// Returns at once after queuing DisableAsync; the outcome is reported only through
        /// published events.
        /// </summary>
        public override void Disable(bool provideClientFeedback = true)
        {
            ThreadPool.QueueUserWorkItem(DisableAsync, this);
        }
        #endregion beacon methods
    }
