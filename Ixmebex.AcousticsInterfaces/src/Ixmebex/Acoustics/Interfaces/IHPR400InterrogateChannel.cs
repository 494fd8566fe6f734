/*
 * Pairs a reply channel with a turnaround time that depends on responder mode.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IHPR400InterrogateChannel
    {
        ChannelEnumerate HPRReplyChannel { get; }
        double GetTurnAroundTime( bool bResponderMode );
    }
}
