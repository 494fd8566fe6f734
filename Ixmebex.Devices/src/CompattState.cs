/*
 * Base for the beacon state-machine states that drive a DPT through its surface transceiver. Each
 * operation builds a list of Command objects and passes it to the DPT's own ExecuteCommands with
 * client feedback on. Enable and Disable hold the static m_BeaconStateLock for writing, so every
 * state instance shares one lock for them; the other methods do not take it. The DPT's desired
 * receive telemetry speed selects which enable command is sent. RetrieveCompattState forces
 * telemetry speeds for a status query, then restores the DPT's saved speeds and realigns its
 * desired settings. Concrete states supply the four interrogation-mode transitions, and Unknown
 * swaps the DPT to State_Unknown.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex;

    /// <summary>
    /// The Interrogation state.
    /// </summary>
    public abstract class CompattState : BeaconState
    {
        /// <summary>
        /// Backing field for Mode. Nothing in this class assigns it, so derived states must set it.
        /// </summary>
        protected BeaconModes m_BeaconMode;
        /// <summary>
        /// Static, so Enable and Disable calls made through different state objects still contend
        /// for this one lock.
        /// </summary>
        protected static LevelledReaderWriterLockSlim m_BeaconStateLock = new LevelledReaderWriterLockSlim(9.0, "m_BeaconStateLock");

        private AutoResetEvent m_WaitForInsruction = new AutoResetEvent(false);
        public CompattState()
        {
        }

        /// <summary>
        /// Creates an instance of the specified type of device state.
        /// </summary>
        /// <param name="InstanceType">Type of the instance.</param>
        /// <returns></returns>
        public static CompattState CreateInstance(Type InstanceType)
        {
            // InstanceType must be a concrete CompattState subtype with a public parameterless
            // constructor. Otherwise Activator throws, or the cast throws InvalidCastException.
            return (CompattState)Activator.CreateInstance(InstanceType);
        }

        public BeaconModes Mode
        {
            get { return m_BeaconMode; }
        }
        
        public abstract bool CommonInterrogateMode(ITransceiver TelemetryDevice, DPT Compatt);
        public abstract bool IndividualInterrogateMode(ITransceiver TelemetryDevice, DPT Compatt);
        public abstract bool CasisusMode(ITransceiver TelemetryDevice, DPT Compatt);
        public abstract bool FastSimultaneousMode(ITransceiver TelemetryDevice, DPT Compatt);

        public void Unknown(ITransceiver TelemetryDevice, DPT Compatt)
        {
            // Installs a new State_Unknown on the DPT without sending anything to the device;
            // TelemetryDevice is not used.
            Compatt.CurrentState = CreateInstance(typeof(Beacon.State_Machine.State_Unknown));
        }

        /// <summary>
        /// Enables the specified telemetry device enable.
        /// </summary>
        /// <param name="TelemetryDevice">The telemetry device.</param>
        /// <param name="Compatt">The </param>
        /// <returns></returns>
        public bool Enable( ITransceiver TelemetryDevice, DPT Compatt )
        {
            // The outcome is true only when ExecuteCommands succeeds. Any exception, including one
            // raised while taking the lock, is logged and gives false.
            bool returnValue = false;
            List<Command> cmd = new List<Command>();
            try
            {
                // The write lock is held for the whole exchange, so a concurrent Disable waits
                // until these commands finish.
                using (m_BeaconStateLock.EnterWrite())
                {
                    // High speed sends two commands in order, CPW then EW, in one call; the other
                    // speeds send one command each. A speed matching none of the four values
                    // leaves the list empty, and the result is whatever ExecuteCommands returns
                    // for an empty list.
                    if( Compatt.DesiredSettings.ReceiveTelemetrySpeed == Receive_Telemetry.AUTO )
                    {
                        cmd.Add(new CPW_Command(TelemetryDevice, Compatt));
                        cmd.Add(new EW_Command(TelemetryDevice, Compatt));

                        if (ExecuteCommands(cmd, Compatt))
                        {
                            returnValue = true;
                        }
                    }
                    else
                    {
                        if( Compatt.DesiredSettings.ReceiveTelemetrySpeed == Receive_Telemetry.NB_HDR )
                        {
                            cmd.Add(new Ixmebex.DeviceManager.BeaconInterface.EF_Command(TelemetryDevice, Compatt));
                        }
                        else if( Compatt.DesiredSettings.ReceiveTelemetrySpeed == Receive_Telemetry.NB )
                        {
                            cmd.Add(new Ixmebex.DeviceManager.BeaconInterface.EN_Command(TelemetryDevice, Compatt) );
                        }
                        else if (Compatt.DesiredSettings.ReceiveTelemetrySpeed == Receive_Telemetry.HE)
                        {
                            cmd.Add(new Ixmebex.DeviceManager.BeaconInterface.ES_Command(TelemetryDevice, Compatt) );
                        }
                        if (ExecuteCommands(cmd, Compatt))
                        {
                            returnValue = true;
                        }
                    }
                }
            }
            catch ( Exception e )
            {
                WindowsEvent.Log(e);
            }
            return returnValue;
        }

        /// <summary>
        /// Disables the specified telemetry device.
        /// </summary>
        /// <param name="TelemetryDevice">The telemetry device.</param>
        /// <param name="Compatt">The </param>
        /// <returns></returns>
        public bool Disable( ITransceiver TelemetryDevice, DPT Compatt )
        {
            // Unlike Enable, this method has no exception handler, so failures inside the lock or
            // the command reach the caller.
            bool returnValue = false;

            using (m_BeaconStateLock.EnterWrite())
            {
                List<Command> cmd = new List<Command>();

                cmd.Add(new DS_Command(TelemetryDevice, Compatt));

                if (ExecuteCommands(cmd, Compatt))
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Send the supplied commands to the DPT
        /// </summary>
        /// <param name="compattCommands"></param>
        /// <param name="Compatt"></param>
        /// <returns></returns>
        protected bool ExecuteCommands(List<Command> compattCommands, DPT Compatt)
        {
            // Returns false without sending anything when Compatt is null; otherwise it forwards
            // the list with client feedback on.
            bool returnValue = false;

            if (Compatt != null)
            {
                returnValue = Compatt.ExecuteCommands(compattCommands, true);
            }
            return returnValue;
        }

        /// <summary>
        /// Retrieve information about the COMPATT state. Note that this can only be interpreted correctly if the transceiver is running at low telemetry rates which will not corrupt the response. To guarantee success the DPT must be pre-configured to this before calling this method
        /// </summary>
        /// <param name="iTransceiver"></param>
        /// <param name="Compatt"></param>
        /// <param name="commandMode"></param>
        /// <returns></returns>
        public bool RetrieveCompattState(ITransceiver iTransceiver, DPT Compatt, CommandMode commandMode)
        {
            // Returns false, sending nothing, when either argument is null or either settings
            // object is null.
            bool retValue = false;

            if (iTransceiver != null && Compatt != null)
            {
                List<Command> compattCommands = new List<Command>();

                // The current speeds are saved before they are overwritten below, so they can be
                // restored once the query has run.
                Receive_Telemetry cmdStateReceiveRate = Compatt.CurrentSettings.ReceiveTelemetrySpeed;
                Transmit_Telemetry cmdStateTransmitRate = Compatt.CurrentSettings.TransmitTelemetrySpeed;

                if (Compatt.DesiredSettings != null && Compatt.CurrentSettings != null)
                {
                    // Set the DPT to the replicate what the commands return, which is a low telemetry around (high power)
                    Compatt.DesiredSettings.ReceiveTelemetrySpeed = Receive_Telemetry.AUTO;
                    Compatt.CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.AUTO; // if the send command fails, we still need the receive version to get the DPT up and running again
                    Compatt.CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.TRANSMIT_SPEED_LOW;
                    compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.TS_Command(iTransceiver, Compatt)); // Transmit speed low
                    // TS and PS are always sent. BC joins them only when commandMode lacks
                    // COMPATT_GROUP_RESPONSE: a call with no flags sends three commands, and a
                    // group call sends two.
                    compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.PS_Command(iTransceiver, Compatt)); // Power state command
                    // Only on a single DPT should this command be sent. When there are multiple DPTs Terrain navigation/Castsus mode it gets in the way
                    if (!commandMode.HasFlag(CommandMode.COMPATT_GROUP_RESPONSE))
                        compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.BC_Command(iTransceiver, Compatt)); // Status command

                    // When the transceiver settings report Is6GTransceiver as false, the commands
                    // are wrapped in one Batch_Command and sent as a single item; otherwise they
                    // go as a plain list.
                    if (!iTransceiver.GetCurrentSettings().Is6GTransceiver)
                    {
                        Batch_Command cmdBatch = new Batch_Command(iTransceiver, Compatt, compattCommands);
                        retValue = ExecuteCommands(new List<Command>() { cmdBatch }, Compatt);
                    }
                    else
                    {
                        retValue = ExecuteCommands(compattCommands, Compatt);
                    }
                    // Set the transceivers back to their orginial settings
                    iTransceiver.GetDesiredSettings().TransmitTelemetry = (Transmit_Telemetry)(-1);
                    iTransceiver.GetDesiredSettings().ReceiveTelemetry = (Receive_Telemetry)(-1);
                    // Set the DPT back to its original speed
                    Compatt.CurrentSettings.ReceiveTelemetrySpeed = cmdStateReceiveRate;
                    Compatt.CurrentSettings.TransmitTelemetrySpeed = cmdStateTransmitRate;
                    // This restore runs whether or not the commands succeeded. DesiredSettings is
                    // updated from the restored CurrentSettings and its modified flags are
                    // cleared, while CurrentSettings is marked All modified.
                    Compatt.DesiredSettings.Update(Compatt.CurrentSettings);
                    Compatt.DesiredSettings.ClearModifiedPropertyFlags();
                    Compatt.CurrentSettings.SetModifiedProperties(new DevicePropertyModified[] { DevicePropertyModified.All });
                }
            }
            return retValue;
        }

        /// <summary>
        /// Set up the required telemetry settings for the COMPATT on the attached transceiver.
        /// </summary>
        /// <param name="TelemetryDevice"></param>
        /// <param name="Compatt"></param>
        /// <returns></returns>
        public bool SetTelemetryUpScheme(ITransceiver TelemetryDevice, DPT Compatt)
        {
            // The transceiver's up-telemetry speed is changed before any DPT command is sent, and
            // it is not changed back if the commands fail.
            bool retValue = false;
            TelemetryDevice.SetUpTelemetrySpeed(Compatt.DesiredSettings.ReceiveTelemetrySpeed);
            List<Command> compattCommands = new List<Command>();

            // Here high speed maps to EP, while Enable sends CPW and EW for the same speed. The
            // other three speeds use the same commands in both methods.
            if (Compatt.DesiredSettings.ReceiveTelemetrySpeed == Receive_Telemetry.AUTO)
            {
                compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.EP_Command(TelemetryDevice, Compatt) );

            }
            else if (Compatt.DesiredSettings.ReceiveTelemetrySpeed == Receive_Telemetry.NB_HDR)
            {
                compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.EF_Command(TelemetryDevice, Compatt));

            }
            else if (Compatt.DesiredSettings.ReceiveTelemetrySpeed == Receive_Telemetry.NB)
            {
                compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.EN_Command(TelemetryDevice, Compatt) );
            }
            else if (Compatt.DesiredSettings.ReceiveTelemetrySpeed == Receive_Telemetry.HE)
            {
                compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.ES_Command(TelemetryDevice, Compatt) );
            }
            if (ExecuteCommands(compattCommands, Compatt))
            {
                retValue = true;
                // Current follows Desired only on success, so after a failure the two receive
                // speeds differ.
                Compatt.CurrentSettings.ReceiveTelemetrySpeed = Compatt.DesiredSettings.ReceiveTelemetrySpeed;
            }
            return retValue;
        }
        
        /// <summary>
        /// Uses the same speed-to-command mapping as SetTelemetryUpScheme, but keyed on
        /// CurrentSettings. It changes neither the transceiver nor either settings object, so it
        /// resends the scheme the DPT already has.
        /// </summary>
        protected bool SetupTelemetryUpScheme(ITransceiver TelemetryDevice, DPT Compatt)
        {
            List<Command> compattCommands = new List<Command>();

            if (Compatt.CurrentSettings.ReceiveTelemetrySpeed == Receive_Telemetry.AUTO)
            {
                compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.EP_Command(TelemetryDevice, Compatt) );

            }
            else if (Compatt.CurrentSettings.ReceiveTelemetrySpeed == Receive_Telemetry.NB_HDR)
            {
                compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.EF_Command(TelemetryDevice, Compatt) );

            }
            else if (Compatt.CurrentSettings.ReceiveTelemetrySpeed == Receive_Telemetry.NB)
            {
                compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.EN_Command(TelemetryDevice, Compatt) );
            }
            else if (Compatt.CurrentSettings.ReceiveTelemetrySpeed == Receive_Telemetry.HE)
            {
                compattCommands.Add(new Ixmebex.DeviceManager.BeaconInterface.ES_Command(TelemetryDevice, Compatt) );
            }
            return ExecuteCommands(compattCommands, Compatt);
        }
    }

