/*
 * The name of the job now open. The device manager sets it when a job is loaded, before its
 * devices are created, and the drivers and the data logger name their log folders after it.
 */
namespace Ixmebex
{
    public static class JobInfo
    {
        public static string JobName { get; set; }
    }
}
