/*
 * Settings of a simple transponder with no responder function: plain beacon settings; the type
 * tells the beacon setup screens that only the reply channel is set.
 */
namespace Ixmebex.DeviceManager.BeaconInterface
{
    [System.Serializable]
    public class VLCTProperties : BeaconProperties
    {
        public VLCTProperties()
            : base()
        {
        }

        public VLCTProperties(VLCTProperties properties)
            : base(properties)
        {
        }

        public override Interface.DeviceProperties Clone()
        {
            return new VLCTProperties(this);
        }
    }
}
