/*
 * Names and fixed addresses of network ports. A UDP port is named by its settings in the form
 * "UDP Tx Unicast 10.0.0.2:5000 Rx Multicast 239.0.0.1:5001" with an optional " Power NSH\4";
 * a name-resolved network port is "NET:" followed by its host. Also builds wake-on-LAN packets.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;

    public static class EthernetHelpers
    {
        public static readonly string s__NetAddressPrefix = "NET:";
        public static readonly string s__UDPPrefix = "UDP";

        public static readonly string s__DefaultIpAddress = "192.168.179.100";
        public static readonly int s__nDefaultPort = 30001;
        public static readonly string s__sDiscoveryMulticastAddress = "239.192.179.1";
        public static readonly int s__nDiscoveryPort = 30000;
        public static readonly string s__sESHIpAddress = "192.168.179.2";
        public static readonly string s__sESHMulticastAddress = "239.192.179.2";
        public static readonly string s__sHPTIpAddress = "192.168.179.10";
        public static readonly string s__sHPTMulticastAddress = "239.192.179.10";
        public static readonly int s__nHPTTxPort = 30010;
        public static readonly int s__nHPTRxPort = 30011;
        public static readonly int s__nMtiPort = 30012;
        public static readonly string s__sMicroRangerIpAddress = "192.168.179.20";

        private static readonly Regex s_UDPParser = new Regex(
            @"^UDP Tx (?<TxMode>\w+) (?<TxIp>[^\s:]+):(?<TxPort>\d+) Rx (?<RxMode>\w+) (?<RxIp>[^\s:]+):(?<RxPort>\d+)( Power (?<Power>.+))?$",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly string[] s_ModeNames = { "Unicast", "Broadcast", "Multicast" };

        public static string FormatUDPSettings(UDPTransferMode eTxMode, string sTxIpAddress, int nTxPort,
            UDPTransferMode eRxMode, string sRxIpAddress, int nRxPort, string sPowerPort = "")
        {
            // Modes are written by their first names; their other names share the values.
            string sName = String.Format(CultureInfo.InvariantCulture, "{0} Tx {1} {2}:{3} Rx {4} {5}:{6}",
                s__UDPPrefix, s_ModeNames[(int)eTxMode], sTxIpAddress, nTxPort, s_ModeNames[(int)eRxMode], sRxIpAddress, nRxPort);
            return String.IsNullOrEmpty(sPowerPort) ? sName : sName + " Power " + sPowerPort;
        }

        public static bool IsUDPSettings(string sName)
        {
            return sName != null && s_UDPParser.IsMatch(sName);
        }

        /// <summary>
        /// Returns null when the name is not a UDP port name.
        /// </summary>
        public static UDPSettings DecodeUDPString(string sName)
        {
            Match m = sName == null ? Match.Empty : s_UDPParser.Match(sName);
            if (!m.Success)
            {
                return null;
            }
            return new UDPSettings
            {
                TransmitMode = (UDPTransferMode)Enum.Parse(typeof(UDPTransferMode), m.Groups["TxMode"].Value),
                TransmitIPAddress = m.Groups["TxIp"].Value,
                TxPort = Int32.Parse(m.Groups["TxPort"].Value, CultureInfo.InvariantCulture),
                ReceiveMode = (UDPTransferMode)Enum.Parse(typeof(UDPTransferMode), m.Groups["RxMode"].Value),
                ReceiveIPAddress = m.Groups["RxIp"].Value,
                RxPort = Int32.Parse(m.Groups["RxPort"].Value, CultureInfo.InvariantCulture),
                NSHPowerPort = m.Groups["Power"].Success ? m.Groups["Power"].Value : String.Empty
            };
        }

        public static bool IsNetworkAddress(string sName)
        {
            return sName != null && sName.StartsWith(s__NetAddressPrefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// The host part of a network port name; a name without the prefix is returned unchanged.
        /// </summary>
        public static string DecodeNetworkAddress(string sName)
        {
            return IsNetworkAddress(sName) ? sName.Substring(s__NetAddressPrefix.Length) : sName;
        }

        /// <summary>
        /// The standard magic packet: six 0xFF bytes, then the 6-byte MAC sixteen times. sMacAddress
        /// is hex, with or without separators, right-aligned into six bytes. With bWakeOnLan false
        /// the MAC repeats are inverted, so the unit sees a request to go to sleep instead.
        /// </summary>
        public static byte[] GetWakeOnLanPacket(string sMacAddress, bool bWakeOnLan)
        {
            string sHex = Regex.Replace(sMacAddress, "[^0-9A-Fa-f]", "").PadLeft(12, '0');
            byte[] mac = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                mac[i] = Byte.Parse(sHex.Substring(sHex.Length - 12 + i * 2, 2), NumberStyles.HexNumber);
            }
            byte[] packet = new byte[6 + 16 * 6];
            for (int i = 0; i < 6; i++)
            {
                packet[i] = 0xFF;
            }
            for (int i = 6; i < packet.Length; i++)
            {
                byte b = mac[(i - 6) % 6];
                packet[i] = bWakeOnLan ? b : (byte)~b;
            }
            return packet;
        }
    }
}
