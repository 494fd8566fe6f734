/*
 * The scheduler's measurement side: it hands out the riser-profiling measurement scheduler and
 * forces the BOP and LFJ tilt collectors to take a reading straight away.
 */
namespace Ixmebex.Scheduler
{
    public interface IMeasurement
    {
        IMeasurementRPS GetIFMeasurementRPS();

        void ForceMRAMSUpdate();
    }
}
