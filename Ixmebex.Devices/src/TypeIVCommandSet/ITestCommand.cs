/*
 * Test access to a command: feed it reply data directly and read back the command string it would
 * send, so a command can be exercised without a unit on the line.
 */
namespace TypeIVCommandSet
{
    public interface ITestCommand
    {
        void SetData(object oData);

        string GetCommand();
    }
}
