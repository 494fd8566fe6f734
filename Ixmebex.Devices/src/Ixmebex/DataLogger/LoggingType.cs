/*
 * When a data logger starts a new file: after a number of seconds (Time), after a number of bytes
 * (Size), or never on its own (Disk).
 */
namespace Ixmebex.DataLogger
{
    public enum LoggingType
    {
        Time,
        Size,
        Disk
    }
}
