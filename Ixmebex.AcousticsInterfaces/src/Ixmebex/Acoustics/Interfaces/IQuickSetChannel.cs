/*
 * Extends IChannel with a settable address, turnaround time and reply channel, plus a
 * responder-mode turnaround lookup.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IQuickSetChannel : IChannel
    {
        int Address { get; set; }
        double TurnAroundTime { get; set; }
        IChannel ReplyChannel { get; set; }
        double GetTurnAroundTime( bool bResponderMode );
    }
}
