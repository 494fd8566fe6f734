/*
 * Adds nothing to LPTBeaconProperties; Clone uses the private copy constructor so a copy keeps
 * this type instead of becoming the base type.
 */
namespace Ixmebex.DeviceManager.BeaconInterface
{
    [System.Serializable]
    public class GyroCompatt6Properties : LPTBeaconProperties
    {
        public GyroCompatt6Properties()
            : base()
        {
        }

        private GyroCompatt6Properties( GyroCompatt6Properties properties )
            : base( properties )
        {
        }

        public override Interface.DeviceProperties Clone()
        {
            return new GyroCompatt6Properties( this );
        }
    }
}
