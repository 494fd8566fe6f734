/*
 * Drops every code up to a line ending and then restarts the line; end of input inside a comment
 * ends reading with no record.
 */
namespace SimpleCsvReader
{
    internal class CommentState : StateBase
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
                context.ToStartLineState();
            }
        }
    }
}
