/*
 * Samples resource use of the running process and the machine through Windows performance counters
 * and WMI, and packs the results into ExpandoObject values for system commands. The constructor
 * binds each process counter to the current process name once and opens a WMI object for drive C:.
 * GetSystemResourceStatus then reads every counter and refreshes the disk object on each call.
 * GetCpuTemperatures runs on its own and enumerates instances of the Hardware counter category
 * each time. Failures while creating the available-memory counter or while sampling go to the
 * Windows event log rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using Ixmebex.Communication;
using performance = System.Diagnostics.PerformanceCounter;
using System.Management;

using System.Threading;
using Ixmebex.Helpers;

namespace SystemStatus
{
    internal class ResourceState
    {
        private performance m_ramCounter = null;
        private performance m_cpuCounter = null;
        private performance m_bytesInAllHeapsCounter = null;
        private performance m_privateBytesCounter = null;
        private performance m_handleCountCounter = null;
        private performance m_threadCountCounter = null;
        private performance m_availableKbyteCounter = null;
        private ManagementObject m_availableDiskSpace = null;

        public ResourceState()
        {
            Process process = Process.GetCurrentProcess();
            m_ramCounter = new performance("Process", "Working Set", process.ProcessName);
            // % Processor Time is a rate counter: its first NextValue returns 0, and it sums time
            // across cores, so it can go above 100 on multi-core machines.
            m_cpuCounter = new performance("Process", "% Processor Time", process.ProcessName);

            m_bytesInAllHeapsCounter = new performance(".NET CLR Memory", "# Bytes in all Heaps", process.ProcessName);
            m_privateBytesCounter = new performance("Process", "Private Bytes", process.ProcessName);
            m_handleCountCounter = new performance("Process", "Handle Count", process.ProcessName);
            m_threadCountCounter = new performance("Process", "Thread Count", process.ProcessName);

            // This one doesn't work on Linux, and if it fails will prevent any other counters working afterwards, which causes
            //   horrific damage if the system goes into production. This one is therefore created last
            try
            {
                // No instance name is given because Memory is a machine-wide category; if creation
                // fails the field stays null.
                m_availableKbyteCounter = new performance("Memory", "Available KBytes");
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            // This query failed to pick up the 1st Logical disk so we need to specify ourselves using the DeviceID property and this seems to work.
            string sWmiGetDisk = "win32_logicaldisk.deviceid=\"C:\"";
            // The object path selects drive C: directly; no data is fetched until Get is called.
            m_availableDiskSpace = new ManagementObject(sWmiGetDisk);
        }

        #region 'Get system test' methods

        /// <summary>
        /// Get cpu temperatures of system in ExpandoObject form
        /// Used for system command 'System.CPUTemperatureGet'
        /// </summary>
        public object GetCpuTemperatures()
        {
            var temperatures = new List<ExpandoObject>();

            // Get all hardware counters
            if (PerformanceCounterCategory.Exists("Hardware"))
            {
                // Make sure the category exists
                var xPerformanceCounters = new PerformanceCounterCategory("Hardware");
                var categories = xPerformanceCounters.GetInstanceNames();

                // Loop for each temperature
                foreach (var sCategory in categories)
                {
                    // If core 0 - 3 - ignore
                    if (sCategory == "0" || sCategory == "1" || sCategory == "2" || sCategory == "3")
                        continue;

                    var counters = xPerformanceCounters.GetCounters(sCategory);
                    if (counters.Length == 3)
                    {
                        // Get current temperatire and max temperature
                        int currentTemperature = (int)Math.Floor(counters[0].NextValue());
                        int minTemperature = (int)Math.Floor(counters[1].NextValue());
                        int maxTemperature = (int)Math.Floor(counters[2].NextValue());

                        // Add the information to the result
                        dynamic temp = new ExpandoObject();
                        // Each entry carries the instance name with the three readings under the
                        // short member names N, VAL, MIN and MAX.
                        temp.N = sCategory;
                        temp.VAL = currentTemperature;
                        temp.MIN = minTemperature;
                        temp.MAX = maxTemperature;
                        temperatures.Add(temp);
                    }
                    foreach (var counter in counters)
                        counter.Dispose();
                }
            }
            // The list is empty when the Hardware category is absent or no instance qualifies.
            return temperatures;
        }

        /// <summary>
        /// Get System resource status in ExpandoObject form
        /// Used for system command 'System.ResourceUsageGet'
        /// </summary>
        public object GetSystemResourceStatus()
        {            
            dynamic status = null;
            try
            {
                status = new ExpandoObject();
                // The cast drops the fractional part of each counter value, while CPU is rounded
                // up instead, e.g. 12.1 becomes 13.
                status.PB = (long)m_privateBytesCounter.NextValue();
                status.BIAH = (long)m_bytesInAllHeapsCounter.NextValue();
                status.HC = (long)m_handleCountCounter.NextValue();   
                status.TC = (long)m_threadCountCounter.NextValue();
                // If any read here throws, the exception is logged and the object is returned with
                // only the members set before the failure, so receivers can see some fields
                // missing.
                if (m_availableKbyteCounter != null)
                    status.AKB = (long)m_availableKbyteCounter.NextValue();
                status.CPU = (long)Math.Ceiling(m_cpuCounter.NextValue());
                m_availableDiskSpace.Get(); // Updates the object with the latest information
                // FreeSpace is in bytes; dividing by 1,000,000 gives decimal megabytes, e.g.
                // 250,000,000,000 bytes reports 250000.
                long lFreeSpaceMB = Convert.ToInt64(m_availableDiskSpace["FreeSpace"]) / 1000000;
                status.DSK = lFreeSpaceMB;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            // Null is returned only when the ExpandoObject itself could not be created.
            return status;
        }

        #endregion 'Get system test' methods
    }
}
