/*
 * Decides how a line begins: end of input gives null, an immediate line ending gives an empty
 * record, '#' starts a comment, and any other code is held for the field-start state.
 */
namespace SimpleCsvReader
{
    internal class StartLineState : StateBase
    {
        public override void Handle(Context context)
        {
            if (context.IsEndOfFile)
            {
                context.ToEndLineState(noData: true);
                return;
            }

            if (context.IsEndOfLine)
            {
                context.ToEndLineState();
                return;
            }

            if (context.IsComment)
            {
                context.ToCommentState();
                return;
            }

            context.ToStartFieldState(hi: true);
        }
    }
}
