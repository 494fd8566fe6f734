/*
 * Marks a link configuration. Connection keeps one, and each link type casts it to its own
 * settings interface: ISerialConfig, INetClient or INetServer.
 */
namespace Ixmebex.Communication
{
    public interface IPortConfig
    {
    }
}
