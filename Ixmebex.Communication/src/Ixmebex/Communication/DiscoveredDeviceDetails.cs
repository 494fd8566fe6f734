/*
 * What a unit announces in a discovery datagram: its unique ID (the 48-bit hardware address) and
 * its IPv4 address. DecodeFromBytes reads the ID as six big-endian bytes followed by the four
 * address bytes.
 */
namespace Ixmebex.Communication
{
    using System;
    using System.Net;

    [Serializable]
    public class DiscoveredDeviceDetails : EventArgs
    {
        public long UniqueID { get; private set; }

        public IPAddress DeviceIPAddress { get; private set; }

        public void DecodeFromBytes(byte[] data, int nOffset)
        {
            long nID = 0;
            for (int i = 0; i < 6; i++)
            {
                nID = (nID << 8) | data[nOffset + i];
            }
            UniqueID = nID;
            byte[] address = new byte[4];
            Array.Copy(data, nOffset + 6, address, 0, 4);
            DeviceIPAddress = new IPAddress(address);
        }
    }
}
