/*
 * Marks a wideband individual reply channel, unique to one address.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IWidebandReplyChannel : IChannel
    {
    }
}
