/*
 * Drives one acoustic transceiver unit through a GDT-style base class. The constructor sets both
 * current and desired settings to implied-responder mode on a low-band channel and drops two range
 * observation types. ResetDeviceAndCommsLine power-cycles or breaks the serial port and unlocks
 * the unit, and Initialise then walks a fixed chain of commands over that port: an AD query for
 * the serial number, an AD that assigns an address, then settings and firmware reads, and ARND
 * followed by AKEY. These commands share the current settings object: AD writes TransceiverID and
 * Address, ARND writes TransceiverKey, and later commands read them back, so the order of the
 * chain matters.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using System.Diagnostics;
using Ixmebex.Communication;
using Ixmebex;
using Ixmebex.DeviceManager.Devices.Signals;
using Ixmebex.DeviceManager.GDT.SOC;
using Ixmebex.Devices.Transceivers.RangingDisseminator;

namespace Devices
{
    /// <summary>
    /// Transceiver class for ROV NAV5s.
    /// </summary>
    [Serializable] 
    public class Transceiver_ROVNAV5 : Transceiver_GDT
    {
        /// <summary>
        /// Constructor for the ROV NAV T5.
        /// </summary>
        /// <param name="device">Device for the physical unit</param>
        /// <param name="DeviceUID">UID of this instance</param>
        /// <param name="iCommsDevice">Communications interface</param>
        /// <param name="PropertyUpdatedDelegate">Delegate to notify when properties are changed</param>
        /// <param name="commandSequenceStateChangedDelegate">Delegate to notifying when the command sequence state changed.</param>
        /// <param name="operationalStatusChangedDelegate">Delegate to notify when the operational status changed.</param>
        /// <param name="itp">Time provider</param>
        public Transceiver_ROVNAV5(Device device, DeviceUID DeviceUID,
                Ixmebex.Communication.ICommunicationDevice iCommsDevice,
                Ixmebex.Generic.DataTypes.Primitives.SuperDelegate PropertyUpdatedDelegate,
                Ixmebex.Generic.DataTypes.Primitives.SuperDelegate commandSequenceStateChangedDelegate,
                Ixmebex.Generic.DataTypes.Primitives.SuperDelegate operationalStatusChangedDelegate,
                Ixmebex.Time.ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)

        {

            // Current and desired settings are each built from the RovNav5_Properties defaults for
            // this instance UID, then given the same implied-responder setup below, so the two
            // start out equal.
            m_CurrentDeviceProperties = PropertyFactory.CreateDefaultProperties<RovNav5_Properties>(m_DeviceInstanceUID);
            m_DesiredDeviceProperties = PropertyFactory.CreateDefaultProperties<RovNav5_Properties>(m_DeviceInstanceUID);

            GetCurrentSettings().CanDoImpliedResponder = true;
            GetCurrentSettings().ImpliedResponderMode = true;
            GetDesiredSettings().CanDoImpliedResponder = true;
            GetDesiredSettings().ImpliedResponderMode = true;
            // Both settings use the AE_TCI_184 channel, taken from the low band of the frequency
            // chart.
            GetCurrentSettings().ImpliedResponderChannel = 
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.AE_TCI_184, Frequency_Band.Low);
            GetDesiredSettings().ImpliedResponderChannel =
                FrequencyChart.GetChannelFromEnum(ChannelEnumerate.AE_TCI_184, Frequency_Band.Low); 

            // Removes the USBL and LBL range observation types from what this device offers as
            // observables.
            RemoveDeviceObservables(typeof(Ixmebex.Observations.IUSBLRangeObs));
            RemoveDeviceObservables(typeof(Ixmebex.Observations.ILBLRangeObs));
        }

        /// <summary>
        /// Reset the device and comms line.
        /// </summary>
        /// <param name="bSendBreak">whether to reset even when multi-dropped</param>
        /// <returns>boolean indicator of reset success</returns>
        protected override bool ResetDeviceAndCommsLine(bool bSendBreak)
        {
            // Stays false only when there is no primary port; every other path that reaches the
            // end reports success.
            bool bSuccess = false;

            // Published before the decimation check, so the Executing event is raised even when
            // the method returns at once.
            this.PublishCommandSequenceEvent(CommandSequenceState.Executing, "Resetting communications", false, true);

            // In decimation mode the port is left untouched and the reset counts as successful.
            if (GetCurrentSettings().TxRxMode == TxRxMode.DecimationMode)
                return true;

            Ixmebex.Communication.ICommunicationDevice IComms = this.GetCommunicationsInterface(PortAllocation.Primary);
            if (IComms != null)
            {
                // A multi-dropped line is reset only when the caller forces it with bSendBreak;
                // otherwise the method reports success without touching the port.
                if((!IsMultiDropped || bSendBreak))
                {
                    Command.Reset();
                    m_ValidReplyEvent.Reset();

                    // Only an address from 1 to 10 changes an entry in m_bAvailableAddress; an
                    // address of 0 or above 10 leaves the table as it is.
                    if (this.GetCurrentSettings().Address > 0 && this.GetCurrentSettings().Address <= 10)
                    {
                        m_bAvailableAddress[this.GetCurrentSettings().Address] = false;
                    }

                    //We need to increment m_nResetCount, since the caller will mostly not be from UserInitialise.
                    //This prevents permanent Cold Resets!
                    if (m_nResetCount++ > 2)
                    {
                        // Reached on every fourth consecutive call. m_nResetCount is compared
                        // before it is incremented, so counts 0, 1 and 2 take the break branch
                        // below, and the call that finds 3 lands here and restarts the counter at
                        // 0.
                        m_nResetCount = 0;

                        // Without dual redundancy the port voltage is dropped to remove power;
                        // with it the power stays on, but the two second wait still happens.
                        if (Ixmebex.ProductSettings.SupportsDualRedundancy() == false)
                        {
                            //Turn off power, reset comms
                            IComms.SetPortVoltage(Voltages.MinusMaxVolts);
                        }

                        System.Threading.Thread.Sleep(2000);
                    }
                    else if (IComms.GetPortType() != "Lodestar" && TransmitAllowed())
                    {
                        // Logs the text "Break Signal" into the data comms buffer with the current
                        // time before the break is sent; the break is skipped on a Lodestar port
                        // or when transmitting is not allowed.
                        AppendDataCommsToBuffer(System.Text.Encoding.Default.GetBytes("Break Signal"), PCInstrumentTime.Now);
                        //Send break to reset comms
                        IComms.SendBreak(300);
                    }

                    //Power up unit
                    IComms.SetPortVoltage(Voltages.FortyVoltPower);

                    //If on a Lodestar, set the unit baud rate first
                    if (IComms.GetPortType() == "Lodestar")
                    {
                        // On a Lodestar port the rate is pinned at 9600 in current settings,
                        // desired settings and the port itself, before the unlock command is sent.
                        this.GetCurrentSettings().DataRate = 9600;
                        this.GetDesiredSettings().DataRate = 9600;
                        IComms.BaudRate = 9600;
                    }

                    // UNLK is sent only when transmitting is allowed; its result is not checked,
                    // and the flush and the 3.5 second wait run after it returns.
                    if (TransmitAllowed())
                    {
                        //Set configuration mode
                        List<Command> commands = new List<Command>
                        {
                            new UNLK_Command(this)
                        };
                        this.ExecuteCommands(commands, false);
                        IComms.Flush();
                        System.Threading.Thread.Sleep(3500);

                        // The port is set back to 9600 after the wait if transmitting is still
                        // allowed, whatever rate it had before.
                        if (TransmitAllowed())
                            IComms.BaudRate = 9600;

                    }
                    
                    // Success here means the line was handled, not that UNLK got a reply.
                    bSuccess = true;
                }
                else
                {
                    bSuccess = true;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Always reports success without sending anything to the unit, whatever frequency or flags
        /// are passed.
        /// </summary>
        public override bool PhaseCalibrate(int nFrequencyHz, bool bUpdateTransceiver, bool bManualCalibrate, PCInstrumentTime txTime)
        {
            return true;
        }

        /// <summary>
        /// Initialises the transceiver.
        /// </summary>
        /// <returns>boolean indicator of initialisation success</returns>
        public override bool Initialise(bool bForce)
        {
            // Clears any receive configurations held for this transceiver before either path below
            // runs.
            RangingDisseminator.RemoveRXConfigurationsForTransceiver(GetDeviceInstanceUID());

            GetCurrentSettings().TelemetryWait = Telemetry_Wait.Auto;

            // When transmitting is not allowed the unit is never queried. The initialised event is
            // set, properties with Initialised true are broadcast, the line is reset with a forced
            // break, and the method returns true.
            if (TransmitAllowed() == false)
            {
                this.TransceiverInitialisedEvent.Set();

                // Built from the address, serial number, firmware version and type already held,
                // so listeners see whatever values the object had before this call.
                DevicePropertyUpdateEventArgs propertyArgs = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(),
                                        new TransceiverProperties(GetDeviceInstanceUID(), null, string.Empty, Address, SerialNumber, FirmwareVersion, TransceiverType));

                ((TransceiverProperties)(propertyArgs.UpdatedDeviceProperties)).Initialised = true;

                this.ResetDeviceAndCommsLine(true);

                this.IsInitialised = true;

                if(propertyArgs != null)
                    BroadcastDevicePropertyUpdate(propertyArgs);

                this.PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                return true;
            }

            bool bSuccess = false;

            // With no communications device the method fails before any event is set.
            if (this.m_ICommunicationDevice == null)
            {
                return false;
            }

            // While a firmware download runs, initialisation is skipped and reported as successful
            // without changing IsInitialised.
            if (this.m_iFirmwareDownload != null && this.m_iFirmwareDownload.IsRunning())
            {
                return true;
            }


            
            // The command sequence runs only for a transceiver that is not yet initialised and has
            // not been cancelled by the user.
            if (IsInitialised == false && !m_bUserCancelled)
            {
                if (this.IsInitialised == false)
                {
                    // Broadcasts Initialised as false, since bSuccess is still false here, before
                    // any command is sent.
                    DevicePropertyUpdateEventArgs propertyArgs = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(),
                        new TransceiverProperties(GetDeviceInstanceUID(), null, string.Empty, Address, SerialNumber, FirmwareVersion, TransceiverType));

                    ((TransceiverProperties)(propertyArgs.UpdatedDeviceProperties)).Initialised = bSuccess;

                    if (propertyArgs != null)
                        BroadcastDevicePropertyUpdate(propertyArgs);


                    List<Command> commands = new List<Command>();

                    if (commands != null)
                    {
                        // The sequence needs both a successful line reset and a valid dongle; if
                        // either fails, bSuccess stays false and the failure branch below runs.
                        if (ResetDeviceAndCommsLine((bool)bForce) && ProductSettings.IsDongleValid)
                        {
                            m_bSentNoConnectEvent = false;

                            this.SetUpTelemetrySpeed(Receive_Telemetry.Automatic);
                            this.SetDownTelemetrySpeed(Transmit_Telemetry.Automatic);

                            // Sends SI with the current data rate and the primary port before any
                            // addressing is done.
                            ExecuteCommands(new List<Command> { new SI_Command(this, GetCurrentSettings().DataRate, GetCommunicationsInterface(PortAllocation.Primary)) }, false);

                            GetAidingDevice(typeof(INSDeviceUID));

                            // Waits one second after SI before the first AD query.
                            Thread.Sleep(1000);
                            

                            // check that it responds to a valid AD command with a message
                            // by setting this message we have to listen differently
                            bool bApply = false;

                            // A multi-dropped transceiver never gets the AD query, so bApply stays
                            // false and initialisation fails for it.
                            if (!IsMultiDropped)
                            {
                                commands.Add(new AD_Command(this));

                                // The AD form with no address asks for the serial number. On
                                // success it stores TransceiverID, which the address-setting AD
                                // below writes into its command.
                                if (this.ExecuteCommands(new List<Command> { new AD_Command(this) }, false) == true)
                                {
                                    bApply = true;
                                }
                            }

                            // Each step runs only when the one before it succeeded, so the first
                            // failing command leaves bSuccess false and skips the rest. ARND must
                            // come before AKEY because AKEY builds its command from the
                            // TransceiverKey that ARND stores, and the commands after the second
                            // AD use the Address it sets.
                            if (bApply == true)
                            {
                                // if this succeeded, reset the transceiver address to 1-10
                                if (this.ExecuteCommands(new List<Command> { new AD_Command(this, GetNextAvailableAddress()) }, false) == true)
                                {
                                    // CB command just to refresh the time out
                                    if (this.ExecuteCommands(new List<Command> { new CB_Command(this) }, false) == true)
                                    {
                                        // get its power, frequency, symbol data etc...
                                        if (this.ExecuteCommands(new List<Command> { new PV_Command(this) }, false) == true)
                                        {
                                            // read the firmware version
                                            if (this.ExecuteCommands(new List<Command> { new FV_Command(this) }, false) == true)
                                            {
                                                // request the random number
                                                if (this.ExecuteCommands(new List<Command> { new ARND_Command(this) }, false) == true)
                                                {
                                                    // send the key
                                                    if (this.ExecuteCommands(new List<Command> { new AKEY_Command(this) }, false) == true)
                                                    {
                                                        // finalise the properties by rereading them
                                                        if (this.ExecuteCommands(new List<Command> { new PV_Command(this) }, false) == true)
                                                        {
                                                            // reset the comms buffers
                                                            this.ClearCurrentComms();

                                                            // Reached only when all eight commands after SI
                                                            // succeeded.
                                                            bSuccess = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // On success the comms alarm is cleared, ranging is marked Operational,
                        // and a copy of the current settings is broadcast with Initialised true.
                        if (bSuccess == true)
                        {
                            this.PublishEvent(DeviceEvents.WakeUpMessageEvent);
                            this.PublishAlarm(DeviceAlarms.CommsTimeoutAlarm, DeviceAlarmState.Off);
                            this.PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
                            NotifyInitialisationComplete();
                            this.SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Operational);


                            DevicePropertyUpdateEventArgs updateargs = new DevicePropertyUpdateEventArgs(GetDeviceInstanceUID(),
                                TransceiverProperties.Copy(GetCurrentSettings()));

                            if (updateargs != null)
                            {
                                ((TransceiverProperties)(updateargs.UpdatedDeviceProperties)).Initialised = bSuccess;

                                BroadcastDevicePropertyUpdate(updateargs);
                            }

                            this.IsInitialised = true;
                        }
                        else
                        {
                            // On failure ranging goes Offline; the high-priority comms alarm is
                            // raised only while the device is running and the dongle is valid.
                            this.PublishCommandSequenceEvent(CommandSequenceState.Finished_WithError_NoRetryRequired, "Failed to initialise transceiver", false, true);
                            this.SetDeviceCapabilityAndStatus(DeviceCapability.Ranging, CapabilityStatus.Bad);

                            if (this.m_bDeviceRunning && ProductSettings.IsDongleValid == true)
                                this.PublishAlarm(DeviceAlarms.CommsTimeoutAlarm, DeviceAlarmState.OnHighPriority);
                        }
                    }
                }

                // Set whatever the outcome, so callers waiting on TransceiverInitialisedEvent are
                // released on failure too and can read IsInitialised to learn the result.
                IsInitialised = bSuccess;

                TransceiverInitialisedEvent.Set();
            }
            else
            {
                // Reached when the transceiver is already initialised or the user cancelled.
                // IsInitialised becomes true while bSuccess stays false, so the method returns
                // false.
                IsInitialised = true;
            }

            // Published on every path that reaches here, including after a Failed event, and the
            // USBL usage counter is incremented on each call that gets this far.
            this.PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Command sequence complete", false, true);
            Ixmebex.UsageCounters.UsageCounterManager.IncrementCounter(Ixmebex.UsageCounters.Category.USBL,
                new List<Ixmebex.UsageCounters.NameValue> { new Ixmebex.UsageCounters.NameValue("Device", GetComputedDeviceDisplayName()) });
            return bSuccess;
        }


        /// <summary>
        /// Builds a fresh set of RovNav5_Properties defaults for this device's UID; the result is
        /// null when RovNav5_Properties cannot be cast to T.
        /// </summary>
        public override T GetDefaultProperties<T>()
        {
            return PropertyFactory.CreateDefaultProperties<RovNav5_Properties>(m_CurrentDeviceProperties.DeviceUID) as T;
        }
    }
}
