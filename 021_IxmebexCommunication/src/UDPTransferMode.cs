/*
 * How a UDP port addresses its datagrams: to one host, to everyone on the subnet, or to a
 * multicast group.
 */
namespace Ixmebex.Communication
{
    public enum UDPTransferMode
    {
        Unicast = 0,
        Broadcast = 1,
        Multicast = 2
    }
}
