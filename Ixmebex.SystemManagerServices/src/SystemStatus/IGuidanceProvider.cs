/*
 * A guidance output (NMEA BWC or RMB) kept by the system status manager for one guidance device:
 * it is told when a job has finished loading and is uninitialised when its device goes away.
 */
namespace SystemStatus
{
    internal interface IGuidanceProvider
    {
        void JobFinishLoading(string sJobName);

        void UnInitialise();
    }
}
