/*
 * Represents a beacon in individual interrogate mode. A request for this mode succeeds at once
 * with no traffic. A request for common interrogate sends one EC_Command, and only if it executes
 * does Compatt.CurrentState change to a new common interrogate state. Casius and fast simultaneous
 * requests are refused.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Helpers;
using Ixmebex;

namespace Beacon.State_Machine
{
    internal class State_IndividualInterrogate : CompattState
    {
        public State_IndividualInterrogate()
        {
            m_BeaconMode = BeaconModes.Individual_Interrogate;
        }

        public override bool CommonInterrogateMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            bool retval = false;

            try
            {
                // The command run and the state swap are done inside the write section of
                // m_BeaconStateLock, so they complete as one step for any other caller that takes
                // that lock.
                using (m_BeaconStateLock.EnterWrite(-1))
                {
                    List<Command> mCommands = new List<Command>();

                    mCommands.Add(new EC_Command(TelemetryDevice, Compatt));
                    if (ExecuteCommands(mCommands, Compatt))
                    {
                        Compatt.CurrentState = CreateInstance(typeof(State_CommonInterrogate));
                        retval = true;
                    }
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
            return true;
        }

        public override bool CasisusMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            return false;
        }

        public override bool FastSimultaneousMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            return false;
        }

        public override System.String ToString()
        {
            return String.Format("Individual Interrogate");
        }
    }
}
