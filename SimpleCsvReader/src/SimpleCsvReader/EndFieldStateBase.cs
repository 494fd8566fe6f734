/*
 * Shared rules for states that can end a field: a line ending or end of input closes both the
 * field and the record, and a delimiter closes the field and is consumed. Subclasses handle every
 * other code.
 */
namespace SimpleCsvReader
{
    internal abstract class EndFieldStateBase : StateBase
    {
        public override void Handle(Context context)
        {
            if (context.IsEndOfFile || context.IsEndOfLine)
            {
                context.EndField();
                context.ToEndLineState();
            }
            else if (context.IsDelimiter)
            {
                context.EndField();
                context.ToStartFieldState();
            }
            else
            {
                HandleElse(context);
            }
        }

        protected abstract void HandleElse(Context context);
    }
}
