/*
 * Names under which the screens file their entries in the user transaction log: each tool window
 * logs its actions under its own tab ID, so the log can be read back per screen.
 */
namespace Ixmebex.UI
{
    public static class UserTransactionHelper
    {
        public static class UITabIDs
        {
            public const string BeaconSensorMonitoring = "Beacon Sensor Monitoring";
        }
    }
}
