/*
 * Kind of a diagnostic trace line: entering a method, leaving it, or information from inside it.
 */
namespace Ixmebex.Helpers
{
    public enum DiagnosticsTraceType
    {
        MethodEntry,
        MethodExit,
        MethodInfo
    }
}
