/*
 * Marks a single-frequency SST reply channel.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface ISSTReplyChannel : IChannel
    {
    }
}
