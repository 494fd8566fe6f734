/*
 * Names the protocol a device speaks on one of its comms channels, for the Protocol column of the
 * comms port table. Drivers that frame binary telegrams (Lodestar, the EM attitude streams, the
 * binary heading gyros, the deployment machine's Modbus RTU link, SNTP and the binary position
 * reports) give "Binary", which makes the table show their traffic as hex; every other driver
 * exchanges CR LF text lines and gives "ASCII". A time-of-day device's second channel carries the
 * timing pulse and gives "Trigger".
 */
using System;
using Ixmebex.DeviceManager.TODInterface;

namespace Ixmebex.UIControls
{
    public static class Protocol
    {
        public const string Binary = "Binary";
        public const string Ascii = "ASCII";
        public const string Trigger = "Trigger";

        private static readonly Type[] s_BinaryDeviceTypes =
        {
            typeof(global::Lodestar),
            typeof(global::Devices.Attitude.R2Sonic.EM1000),
            typeof(global::Devices.Attitude.R2Sonic.EM3000),
            typeof(global::Devices.SGBrown_Binary),
            typeof(global::Devices.RobertsonSKR82),
            typeof(global::Devices.DeploymentMachine),
            typeof(global::Ixmebex.SNTP),
            typeof(global::Ixmebex.Report_418BCD),
            typeof(global::Ixmebex.Devices.REPORT_HPR309),
            typeof(global::Ixmebex.Reports.REPORT_HPR418D)
        };

        /// <summary>
        /// The product flag is taken for the table's call but no device's protocol depends on it.
        /// </summary>
        public static string GetProtocolFromDeviceType(Type deviceType, bool bIsRanger2MiniOrMicro, bool bDataChannel)
        {
            if (deviceType == null)
            {
                return string.Empty;
            }

            if (!bDataChannel && typeof(ITOD).IsAssignableFrom(deviceType))
            {
                return Trigger;
            }

            foreach (Type binaryType in s_BinaryDeviceTypes)
            {
                if (binaryType.IsAssignableFrom(deviceType))
                {
                    return Binary;
                }
            }

            return Ascii;
        }
    }
}
