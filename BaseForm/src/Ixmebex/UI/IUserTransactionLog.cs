/*
 * Records what the operator does (button presses, edits, openings and closings of screens) in
 * the user transaction log. The main window implements it and hands it to every screen through
 * their Subscribe calls. A transaction is a command, optionally on a target, optionally with the
 * value it had before and the value it was given.
 */
namespace Ixmebex.UI
{
    public interface IUserTransactionLog
    {
        void LogUserTransaction(string cmd, string target, string prevValue, string newValue);

        void LogUserTransaction(string cmd, string target, string newValue);

        void LogUserTransaction(string cmd, string target);

        void LogUserTransaction(string description);
    }
}
