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
            // The quotient is scaled to milliseconds before rounding. For example, 2000 m gives
            // about 2694 ms; 700 m gives about 943 ms.
            double flightCycleTime = Math.Round(nOperatingRange / 1485 * 1000 * 2);
            return flightCycleTime;
        }
    }
}
