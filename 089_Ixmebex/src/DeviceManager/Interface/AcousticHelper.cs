/*
 * Converts an operating range in metres into a wait time in milliseconds.
 */
using System;

namespace DeviceManager.Interface
{
    public static class AcousticHelper
    {
        /// <summary>
        /// Calculates the wait time in milliseconds from operating range in meters.
        /// </summary>
        /// <param name="nOperatingRange">The operating range in meters.</param>
        /// <returns>The calculated wait time in milliseconds.</returns>
        public static double CalculateWaitTimeInMilliseconsFromOperatingRange(double nOperatingRange)
        {
            // The quotient is rounded to a whole number before scaling. For example, 2000 m gives
            // 1.35, which rounds to 1, so the result is 2000 ms; 700 m rounds to 0 and gives 0.
            double flightCycleTime = Math.Round(nOperatingRange / 1485) * 1000 * 2;
            return flightCycleTime;
        }
    }
}
