/*
 * Marker for event senders whose subscribers must be called synchronously on the firing thread
 * rather than handed off asynchronously.
 */
namespace Ixmebex.Helpers
{
    public interface IForceSynchronizeInvoke
    {
    }
}
