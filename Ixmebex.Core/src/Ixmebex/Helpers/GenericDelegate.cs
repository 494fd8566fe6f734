/*
 * Delegate for a method taking one argument and returning a result, mostly run asynchronously
 * through BeginInvoke with the result collected by EndInvoke.
 */
namespace Ixmebex.Helpers
{
    public delegate TResult GenericDelegate<T, TResult>(T arg);
}
