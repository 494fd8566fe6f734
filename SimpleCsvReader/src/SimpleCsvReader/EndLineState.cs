/*
 * Terminal state that ignores input; reaching it ends the read loop.
 */
namespace SimpleCsvReader
{
    internal class EndLineState:StateBase
    {
        public override void Handle(Context context)
        {
        }
    }
}
