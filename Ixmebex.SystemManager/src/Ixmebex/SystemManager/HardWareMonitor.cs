/*
 * Polls the processor temperature sensors every five seconds and writes each sensor's current,
 * minimum and maximum reading into a multi-instance "Hardware" performance counter category. The
 * constructor opens the sensor library, makes sure the category exists and only then starts the
 * timer. Each tick refreshes the hardware, maps each sensor name to an instance name such as CPU0,
 * and passes the values to a writer. The writer counts write failures per counter name and stops
 * writing a counter after three consecutive failures.
 */
using Ixmebex.AlarmModel;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using LibreHardwareMonitor.Hardware;

namespace Ixmebex.SystemManager
{
    public class HardWareMonitor
    {
        /// <summary>
        /// AutoReset is true by default, so Elapsed keeps firing every 5000 ms on a thread-pool
        /// thread.
        /// </summary>
        System.Timers.Timer m_Timer = new System.Timers.Timer(5000);  // 5 sec

        DataObjectUID m_componentUID;
        /// <summary>
        /// Only the CPU group is enabled, so Hardware enumerates processors alone and every
        /// temperature sensor seen in a tick belongs to a CPU.
        /// </summary>
        Computer m_computer = new Computer()
        {
            IsCpuEnabled = true,
            IsGpuEnabled = false,
            IsMemoryEnabled = false,
            IsMotherboardEnabled = false,
            IsControllerEnabled = false,
            IsNetworkEnabled = false,
            IsPsuEnabled = false,
            IsStorageEnabled = false
        };

        private int m_nCores;
        /// <summary>
        /// Consecutive failure counts are keyed by counter name only, so all instances of one
        /// counter share a single count. A successful write removes the entry.
        /// </summary>
        Dictionary<string, int> m_PerformanceCounterException = new Dictionary<string, int>();
        public HardWareMonitor(IAlarmManager iAlarmManager, DataObjectUID componentUID)
        {
            m_componentUID = componentUID;
            // If any step throws, the catch logs it and Start is never reached, so no polling
            // happens for this object.
            try
            {
                // Get number of cores of this computer
                m_nCores = SystemHelper.GetCpuCoreNumber();

                m_computer.Open();

                CreateHardwarePerformanceCounters();

                m_Timer.Elapsed += Timer_Tick;
                m_Timer.Start();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "Open Hardware Monitor not supported on this machine.");
            }
        }

        private void Timer_Tick(Object sender, EventArgs e)
        {
            CheckStatus();
        }

        private void CheckStatus()
        {
            try
            {
                foreach (var hardwareItem in m_computer.Hardware)
                {
                    hardwareItem.Update();
                    foreach (ISensor sensor in hardwareItem.Sensors)
                    {
                        if (sensor.SensorType == SensorType.Temperature)
                        {
                            // Readings the sensor does not have yet are passed on as NaN, for
                            // which SetHardwareCounterValue writes nothing.
                            double dValue = sensor.Value.HasValue ? sensor.Value.Value : double.NaN;
                            double dMin = sensor.Min.HasValue ? sensor.Min.Value : double.NaN;
                            double dMax = sensor.Max.HasValue ? sensor.Max.Value : double.NaN;
                            var sInstanceName = GenerateInstanceName(sensor.Name);

                            SetHardwareCounterValue("Temperature", sInstanceName, dValue);
                            SetHardwareCounterValue("TemperatureMinValue", sInstanceName, dMin);
                            SetHardwareCounterValue("TemperatureMaxValue", sInstanceName, dMax);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Gathers the temperature sensors after refreshing each hardware item. If enumeration
        /// throws, it returns the sensors collected up to that point.
        /// </summary>
        private ISensor[] GetTemperatureSensors()
        {
            List<ISensor> temperatureSensorList = new List<ISensor>();
            try
            {
                foreach (var hardwareItem in m_computer.Hardware)
                {
                    hardwareItem.Update();
                    foreach (ISensor sensor in hardwareItem.Sensors)
                    {
                        if (sensor.SensorType == SensorType.Temperature)
                        {
                            temperatureSensorList.Add(sensor);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return temperatureSensorList.ToArray();
        }

        private void CreateHardwarePerformanceCounters()
        {
            try
            {
                // The category is created only when it is missing. An existing "Hardware" category
                // is left as it is, even if its counters differ.
                if (!PerformanceCounterCategory.Exists("Hardware"))
                {
                    CounterCreationDataCollection counterDatas = new CounterCreationDataCollection();
                    counterDatas.Add(new CounterCreationData("Temperature", "", PerformanceCounterType.NumberOfItems32));
                    counterDatas.Add(new CounterCreationData("TemperatureMinValue", "", PerformanceCounterType.NumberOfItems32));
                    counterDatas.Add(new CounterCreationData("TemperatureMaxValue", "", PerformanceCounterType.NumberOfItems32));

                    PerformanceCounterCategory.Create("Hardware", "", PerformanceCounterCategoryType.MultiInstance, counterDatas);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }


        private void SetHardwareCounterValue(string sCounter, string sInstanceName, double dValue)
        {
            try
            {
                // An empty instance name or a missing (NaN) reading writes nothing and does not
                // touch the failure count.
                if (sInstanceName != string.Empty && !double.IsNaN(dValue))
                {
                    int nException;
                    bool bException = m_PerformanceCounterException.TryGetValue(sCounter, out nException);
                    // Stop writing a counter once it has failed 3 times in a row
                    if (!bException || nException<3) 
                    {
                        PerformanceCounter counter = new PerformanceCounter();
                        try
                        {
                            counter.CategoryName = "Hardware";
                            counter.CounterName = sCounter;
                            counter.InstanceName = sInstanceName;
                            counter.ReadOnly = false;
                            // Setting RawValue performs the write. The cast drops the fraction, so
                            // 45.7 degrees is stored as 45.
                            counter.RawValue = (long)dValue;
                        }
                        finally
                        {
                            counter.Close();
                        }

                        if (bException)
                        {
                            m_PerformanceCounterException.Remove(sCounter);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // The failure is charged to the counter name. A failing CPU0 write also moves CPU1
                // of the same counter toward the limit.
                WindowsEvent.Log(e);
                int nException;
                if (m_PerformanceCounterException.TryGetValue(sCounter, out nException))
                {
                    m_PerformanceCounterException[sCounter] = nException + 1;
                }
                else
                {
                    m_PerformanceCounterException.Add(sCounter, 1);
                }
            }
        }

        private string GenerateInstanceName(string sName)
        {
            string instanceName = string.Empty;

            // looking for substring within the name 
            // LHM changed style from (Core #1) to (CPU Core #1)
            for (int iCpu=1; iCpu <= m_nCores; iCpu++)
            {
                // The match is exact and ignores case. With 4 cores, "cpu core #3" matches at iCpu
                // 3 and becomes "CPU2". Names such as "Core Max", or a core number above m_nCores,
                // keep the sensor name unchanged.
                string sCpu = string.Format("CPU Core #{0}", iCpu);
                if (string.Compare(sName, sCpu, true)==0)
                {
                    instanceName = string.Format("CPU{0}", iCpu-1);
                    break;
                }
            }

            if (string.IsNullOrEmpty(instanceName))
            {
                instanceName = sName;
            }
            return instanceName;
        }
    }
}
