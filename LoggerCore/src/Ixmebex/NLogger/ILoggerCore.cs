/*
 * The logger component as the system manager and its clients hold it: the way to the logger
 * itself, through which they log, read and export.
 */
namespace Ixmebex.NLogger
{
    public interface ILoggerCore
    {
        ILogger LoggerInterface { get; }
    }
}
