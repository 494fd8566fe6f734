/*
 * Unquoted content: every other code is appended unchanged.
 */
namespace SimpleCsvReader
{
    internal class RegularFieldState : EndFieldStateBase
    {
        protected override void HandleElse(Context context)
        {
            context.AddChar();
        }
    }
}
