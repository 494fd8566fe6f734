/*
 * What the scheduler core offers the rest of the program: the interfaces into its parts, such as
 * the transceiver command path that manual commands are sent through.
 */
namespace Ixmebex.Scheduler
{
    public interface IScheduler
    {
        ITcvrCommand GetIFTcvrCommand();
    }
}
