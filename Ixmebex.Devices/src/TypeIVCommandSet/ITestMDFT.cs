/*
 * Test access to a modem file transfer (MDFT) command's reply state: what a test feeds through
 * ITestCommand.SetData to stand in for the unit's reply.
 */
namespace TypeIVCommandSet
{
    public interface ITestMDFT
    {
        byte[] ReceivedData { get; }
        bool IsBusy { get; }
        bool HasFailed { get; }
        bool NoReply { get; }
        bool IsMoreDataAvailable { get; }
    }
}
