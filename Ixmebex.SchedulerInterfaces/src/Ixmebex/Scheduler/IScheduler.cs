/*
 * What the scheduler core offers the rest of the program: the interfaces into its parts, such as
 * the transceiver command path that manual commands are sent through and the measurement engine
 * that the monitoring windows ask for sensor readings.
 */
namespace Ixmebex.Scheduler
{
    public interface IScheduler
    {
        IMeasurement GetIFMeasurement();

        ITcvrCommand GetIFTcvrCommand();

        ISchedulerConfig GetIFSchedulerConfig();

        /// <summary>
        /// When the transceivers' phases were last calibrated.
        /// </summary>
        Ixmebex.Helpers.PCInstrumentTime LastPhaseCalTime { get; }
    }
}
