/*
 * Begins each field: a line ending or end of input closes an empty field, a quote is consumed and
 * opens a quoted field, and any other code, a delimiter included, is held for RegularFieldState.
 */
namespace SimpleCsvReader
{
    internal class StartFieldState:StateBase
    {
        public override void Handle(Context context)
        {
            if (context.IsEndOfFile || context.IsEndOfLine)
            {
                context.EndField();
                context.ToEndLineState();
            }
            else if(context.IsQuote)
            {
                context.ToQuotedFieldState();
            }
            else
            {
                context.ToRegularFieldState(hi: true);
            }
        }
    }
}
