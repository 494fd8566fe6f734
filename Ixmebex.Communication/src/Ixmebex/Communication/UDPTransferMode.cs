/*
 * How a UDP port addresses its datagrams: to one host, to everyone on the subnet, or to a
 * multicast group. The settings windows name these modes in their own words (a point-to-point
 * link that sends and receives, a single or multiple destination), so each of those words is the
 * same value as the mode it means.
 */
namespace Ixmebex.Communication
{
    public enum UDPTransferMode
    {
        Unicast = 0,
        Broadcast = 1,
        Multicast = 2,

        SingleDestination = Unicast,
        Server = Unicast,
        Client = Unicast,
        TransmitAndReceive = Unicast,
        Receive = Unicast,
        SendAndReceive = Unicast,
        Both = Unicast,
        Duplex = Unicast,

        MultiDestination = Multicast,
        MulitCast = Multicast,
        IPv4Multicast = Multicast
    }
}
