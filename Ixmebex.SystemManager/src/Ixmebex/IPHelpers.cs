/*
 * Network helpers for peer discovery: lists the IPv4 addresses of this PC's network adapters that
 * are not down (loopback addresses only when asked for), and finds a free TCP port on one address
 * by letting the operating system pick it.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Ixmebex
{
    public static class IPHelpers
    {
        public static List<IPAddress> GetAvailableIPAddresses(bool bIncludeLoopback)
        {
            List<IPAddress> addresses = new List<IPAddress>();

            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.OperationalStatus == OperationalStatus.Down)
                    continue;

                foreach (UnicastIPAddressInformation unicast in adapter.GetIPProperties().UnicastAddresses)
                {
                    IPAddress address = unicast.Address;
                    if (address.AddressFamily != AddressFamily.InterNetwork)
                        continue;
                    if (IPAddress.IsLoopback(address) && !bIncludeLoopback)
                        continue;
                    if (!addresses.Contains(address))
                        addresses.Add(address);
                }
            }

            return addresses;
        }

        public static int GetFreePort(IPAddress address)
        {
            TcpListener listener = new TcpListener(address, 0);
            listener.Start();
            int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return nPort;
        }
    }
}
