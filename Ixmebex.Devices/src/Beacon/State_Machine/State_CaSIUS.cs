/*
 * Represents a beacon already in Casius mode. The constructor records BeaconModes.Casius, and
 * every mode request below, CasisusMode included, returns false without sending any command, so no
 * call on this state moves Compatt to another state.
 */
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.BeaconInterface;

namespace Beacon.State_Machine
{
    internal class State_Casius : CompattState
    {
        public State_Casius()
        {
            m_BeaconMode = BeaconModes.Casius;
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
            return false;
        }
    }
}
