/*
 * Marks a wideband reply channel: the individual reply unique to one address and the common reply of a family.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IWidebandReplyChannel : IChannel
    {
    }
}
