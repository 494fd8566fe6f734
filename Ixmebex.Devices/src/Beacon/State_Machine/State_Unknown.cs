/*
 * Represents a beacon whose mode is not yet known and drives it into a known mode.
 * CommonInterrogateMode sends RD_Command, EW_Command and TS_Command in that order. It chooses one
 * of three ways of sending them, depending on whether the transceiver is a GDT unit and whether
 * the desired transmit telemetry is TCM6G, and it adjusts the telemetry speeds held on Compatt and
 * set on the transceiver around them. On success CurrentState becomes a common interrogate state;
 * on failure a fault is published. IndividualInterrogateMode runs that sequence first and then
 * sends PS_Command and NM_Command.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Devices;
using Ixmebex;
using Ixmebex.DeviceManager.Commands.xCompatt;

namespace Beacon.State_Machine
{
    internal class State_Unknown : CompattState
    {
        public State_Unknown()
        {
            m_BeaconMode = BeaconModes.Unknown;
        }

        /// <summary>
        /// Resets the transceiver's down telemetry speed to None, then sets either the fixed
        /// pulse-position speed (when bForcePulsePosition is true) or Compatt's desired transmit
        /// speed. Only the result of the second call is returned.
        /// </summary>
        public bool SetTelemetryDownScheme(ITransceiver TelemetryDevice, DPT Compatt, bool bForcePulsePosition)
        {
            bool retval = false;

            //Always reset back to a known configuration
            TelemetryDevice.SetDownTelemetrySpeed(Transmit_Telemetry.None);

            if (bForcePulsePosition)
            {
                //for commands that are difficult to decode, we set the receive and transmit speeds to values that are different from the
                //normal operating values - typically we want a simple frame structure to be positive that the commands are going to succeed
                retval = TelemetryDevice.SetDownTelemetrySpeed(Transmit_Telemetry.PulsePosition_TL100_P59);
            }
            else
            {
                retval = TelemetryDevice.SetDownTelemetrySpeed(Compatt.DesiredSettings.TransmitTelemetrySpeed);
            }

            return retval;
        }

        public override bool CommonInterrogateMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            bool retval = false;

            try
            {
                using (m_BeaconStateLock.EnterWrite(-1))
                {
                    List<Command> mCommands = new List<Command>();

                    // GDT transceiver with a TCM6G target: the three commands are sent one at a
                    // time, because the speeds held on Compatt change between them.
                    if ((Compatt.DesiredSettings.TransmitTelemetrySpeed == Transmit_Telemetry.TCM6G) &&
                        (Compatt_Command.IsGDTTransceiver(TelemetryDevice) == true))
                    {
                        // The current speeds are saved here so they can be put back once the
                        // temporary speeds below have been used.
                        Receive_Telemetry previousReceiveSpeed = Compatt.CurrentSettings.ReceiveTelemetrySpeed;
                        Transmit_Telemetry previousTransmitSpeed = Compatt.CurrentSettings.TransmitTelemetrySpeed;

                        // Before the first SetTelemetryUpScheme call, the desired and current
                        // receive speeds are set to the legacy hybrid value and the current
                        // transmit speed to pulse position.
                        Compatt.DesiredSettings.ReceiveTelemetrySpeed = Receive_Telemetry.Legacy_RL300_R101_Spread_Hybrid;
                        Compatt.CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.Legacy_RL300_R101_Spread_Hybrid;
                        Compatt.CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.PulsePosition_TL100_P59;

                        //target retrieval to 6G
                        try
                        {
                        if (SetTelemetryUpScheme(TelemetryDevice, Compatt))
                        {
                            if (ExecuteCommands(new List<Command>() { new RD_Command(TelemetryDevice, Compatt) }, Compatt))
                            {
                                //set transmit speed to 6G
                                Compatt.CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.TCM6G_Robust;

                                if (ExecuteCommands(new List<Command>() { new EW_Command(TelemetryDevice, Compatt) }, Compatt))
                                {
                                    // The saved speeds are restored and the up scheme is set
                                    // again, so TS_Command goes out at the speeds in use before
                                    // this method. Its result alone decides retval.
                                    Compatt.DesiredSettings.ReceiveTelemetrySpeed = previousReceiveSpeed;
                                    Compatt.CurrentSettings.ReceiveTelemetrySpeed = previousReceiveSpeed;
                                    Compatt.CurrentSettings.TransmitTelemetrySpeed = previousTransmitSpeed;
                                    if (SetTelemetryUpScheme(TelemetryDevice, Compatt))
                                    {
                                        retval = ExecuteCommands(new List<Command>() { new TS_Command(TelemetryDevice, Compatt) }, Compatt);
                                    }                                                                       
                                }
                            }
                        }
                        }
                        finally
                        {
                            // The saved speeds are restored here whatever the results were.
                            Compatt.DesiredSettings.ReceiveTelemetrySpeed = previousReceiveSpeed;
                            Compatt.CurrentSettings.ReceiveTelemetrySpeed = previousReceiveSpeed;
                            Compatt.CurrentSettings.TransmitTelemetrySpeed = previousTransmitSpeed;
                        }
                    }
                    else if (Compatt_Command.IsGDTTransceiver(TelemetryDevice) == false)
                    {
                        mCommands.Add(new RD_Command(TelemetryDevice, Compatt));

                        mCommands.Add(new EW_Command(TelemetryDevice, Compatt));
                        mCommands.Add(new TS_Command(TelemetryDevice, Compatt));

                        SetTelemetryDownScheme(TelemetryDevice, Compatt, true);
                        if (SetTelemetryUpScheme(TelemetryDevice, Compatt))
                        {
                            retval = ExecuteCommands(mCommands, Compatt);

                            //Normalise the basestation
                            Compatt.CurrentSettings.TransmitTelemetrySpeed = Transmit_Telemetry.TCM6G;
                            Compatt.CurrentSettings.ReceiveTelemetrySpeed = Receive_Telemetry.Legacy_RL300_R101_Spread_Hybrid;
                            // Only on success is the transceiver set back to the desired down
                            // speed and the up scheme set up again.
                            if (retval)
                            {
                                SetTelemetryDownScheme(TelemetryDevice, Compatt, false);
                                SetupTelemetryUpScheme(TelemetryDevice, Compatt);
                            }
                        }                       
                    }
                    else if (SetTelemetryUpScheme(TelemetryDevice, Compatt))
                    {
                        mCommands.Add(new RD_Command(TelemetryDevice, Compatt));
                        mCommands.Add(new EW_Command(TelemetryDevice, Compatt));
                        mCommands.Add(new TS_Command(TelemetryDevice, Compatt));

                        retval = ExecuteCommands(mCommands, Compatt);                        
                    }
                    
                }

                // This runs after the write lock is released. Every path that leaves retval false,
                // including a failed up-scheme call, publishes the failure event and the Fault
                // status. An exception skips both and is only logged.
                if (retval)
                {
                    Compatt.CurrentState = CreateInstance(typeof(State_CommonInterrogate));
                }
                else
                {
                    Compatt.PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Compatt mode change failed", false, true);
                    Compatt.PublishOperationalStatus(OperationalStatus.NonOperational);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return retval;
        }

        public override bool IndividualInterrogateMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            bool retval = false;

            // If the common sequence fails, it has already published the fault, so nothing more is
            // reported here. On its success, CurrentState already holds a common interrogate
            // state.
            if (CommonInterrogateMode(TelemetryDevice, Compatt))
            {
                List<Command> mCommands = new List<Command>();

                mCommands.Add(new PS_Command(TelemetryDevice, Compatt));
                mCommands.Add(new NM_Command(TelemetryDevice, Compatt));
                if (ExecuteCommands(mCommands, Compatt))
                {
                    Compatt.CurrentState = CreateInstance(typeof(State_IndividualInterrogate));
                    retval = true;
                }
                else
                {
                    // After this failure, CurrentState stays at the common interrogate state set
                    // by the first step, yet a fault is still published.
                    Compatt.PublishCommandSequenceEvent(CommandSequenceState.Finished_OK, "Compatt mode change failed", false, true);
                    Compatt.PublishOperationalStatus(OperationalStatus.NonOperational);
                }
            }

            return retval;
        }

        public override bool CasisusMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            return false;
        }

        public override bool FastSimultaneousMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            return false;
        }

        private bool GetCompattStatus(ITransceiver TelemetryDevice, DPT Compatt)
        {
            return true;
        }


        public override System.String ToString()
        {
            return String.Format("Unknown");
        }
    }
}
