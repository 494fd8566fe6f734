/*
 * Represents a beacon already in fast simultaneous mode. Only FastSimultaneousMode succeeds, and
 * it returns true without any command because the beacon is already there. The other three
 * requests return false and leave CurrentState unchanged.
 */
using System;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;

namespace Beacon.State_Machine
{
    internal class State_FastSimultaneous : CompattState
    {
        public State_FastSimultaneous()
        {
            m_BeaconMode = BeaconModes.Fast_Simultaneous;
        }

        public override bool CommonInterrogateMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            return false;
        }

        public override bool IndividualInterrogateMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            return false;
        }

        public override bool CasisusMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            return false;
        }

        public override bool FastSimultaneousMode(ITransceiver TelemetryDevice, DPT Compatt)
        {
            return true;
        }

        public override System.String ToString()
        {
            return String.Format("Fast Simultaneous");
        }
    }
}
