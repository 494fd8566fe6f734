/*
 * Callbacks of the stream links: DataReceivedDelegate hands a received block to a listener, which
 * may replace it and returns whether notifying should go on; ConnectionStatusDelegate reports a
 * new link status.
 */
namespace Ixmebex.Communication
{
    public delegate bool DataReceivedDelegate(ref byte[] data);

    public delegate void ConnectionStatusDelegate(ConnectionStatus status);
}
