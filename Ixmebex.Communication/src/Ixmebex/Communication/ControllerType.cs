/*
 * The kinds of communications controller the factory can add. Primary, Secondary and Tertiary are
 * the PC's own ports (serial COM ports, UDP sockets and network time sockets); NSH and ESH are
 * navigation sensor hubs, whose serial ports are reached over the network.
 */
namespace Ixmebex.Communication
{
    public enum ControllerType
    {
        Primary,
        Secondary,
        Tertiary,
        NSH,
        ESH
    }
}
