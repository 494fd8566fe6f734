/*
 * Facts about the machine the program runs on. GetCpuCoreNumber gives the number of processors
 * Windows schedules on, which is also the number of per-processor performance counter instances.
 */
using System;

namespace Ixmebex.Helpers
{
    public static class SystemHelper
    {
        public static int GetCpuCoreNumber()
        {
            return Environment.ProcessorCount;
        }
    }
}
