/*
 * Settings of a simple nano responder: plain beacon settings; the type tells the beacon setup
 * screens that only the interrogate channel is set and that the standard beacon choice is not
 * offered.
 */
namespace Ixmebex.DeviceManager.BeaconInterface
{
    [System.Serializable]
    public class NanoBeaconProperties : BeaconProperties
    {
        public NanoBeaconProperties()
            : base()
        {
        }

        public NanoBeaconProperties(NanoBeaconProperties properties)
            : base(properties)
        {
        }

        public override Interface.DeviceProperties Clone()
        {
            return new NanoBeaconProperties(this);
        }
    }
}
