/*
 * Common contract for periodic monitors. A monitor starts with a stored or given period, stops,
 * runs a single Check on demand, and reports whether it is active.
 */
using System;

namespace Ixmebex.NLogger.Admin
{
    /// <summary>
    /// Interface exported by the Logger Admin Component
    /// Monitoring a something
    /// </summary>
    public interface IMonitor
    {
        /// <summary>
        /// Call to start monitoring at the previously 
        /// set monitoring period
        /// </summary>
        bool StartMonitoring();

        /// <summary>
        /// Call to start monitoring at the specified period
        /// </summary>
        bool StartMonitoring(TimeSpan monitorperiod);
        bool StopMonitoring();
        bool Check();

        TimeSpan MonitorPeriod { get; set; }
        string MonitoredItem { get; set; }
        /// <summary>
        /// Has no setter, so callers can change it only through StartMonitoring and StopMonitoring.
        /// </summary>
        bool IsMonitoring { get; }
    }
}
