/*
 * Base for the parser states, each acting on the context's current code.
 */
namespace SimpleCsvReader
{
    internal abstract class StateBase
    {
        public abstract void Handle(Context context);
    }
}
