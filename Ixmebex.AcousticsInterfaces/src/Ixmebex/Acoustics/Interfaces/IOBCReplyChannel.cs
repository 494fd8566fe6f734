/*
 * Marks a single-frequency OBC reply channel.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IOBCReplyChannel : IChannel
    {
    }
}
