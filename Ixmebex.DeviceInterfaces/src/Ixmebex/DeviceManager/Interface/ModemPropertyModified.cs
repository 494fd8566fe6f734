/*
 * The markers for the modem settings (IModemProperties) that the modem set command sends when
 * they are flagged as modified.
 */
using System;

namespace Ixmebex.DeviceManager.Interface
{
    [Serializable]
    public class ModemPropertyModified : DevicePropertyModified
    {
        protected ModemPropertyModified(string propertyUid)
            : base(propertyUid)
        {
        }

        public static readonly ModemPropertyModified Port = new ModemPropertyModified("Port");
        public static readonly ModemPropertyModified MasterMode = new ModemPropertyModified("MasterMode");
        public static readonly ModemPropertyModified MasterRetries = new ModemPropertyModified("MasterRetries");
        public static readonly ModemPropertyModified SubframesMissed = new ModemPropertyModified("SubframesMissed");
        public static readonly ModemPropertyModified ModemDelay = new ModemPropertyModified("ModemDelay");
        public static readonly ModemPropertyModified TelemetryScheme = new ModemPropertyModified("TelemetryScheme");
    }
}
