/*
 * Holds a format template for a pulse position angle conflict message: {0} and {1} identify the
 * beacon, {2} and {3} the barred addresses.
 */
namespace Ixmebex.DeviceManager
{
    public class BeaconConfigurationError
    {
        public BeaconConfigurationError()
        {
        }

        public static string _PPANGLERROR = 
            "This configuration conflicts with {0}.\r\n" +
            "{1} is configured for pulse position angle measurment.\r\n" +
            "Address cannot be {2} or {3}";
    }
}
