/*
 * Where a data logger writes: to files (File), over the network (Ethernet), or to no stream of
 * its own (DataLogging).
 */
namespace Ixmebex.DataLogger
{
    public enum LoggingMethod
    {
        File,
        Ethernet,
        DataLogging
    }
}
