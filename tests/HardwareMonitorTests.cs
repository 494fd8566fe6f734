/*
 * The hardware monitor on the stand-in sensor library: it opens the computer with only the
 * processor group and starts its five-second poll; the processor is seen but, without native
 * access, carries no temperature sensors, so a poll writes no counter and leaves no failure
 * count; sensor names map to the per-processor instance names CPU0, CPU1, ...
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Timers;
using Ixmebex.AlarmModel;
using Ixmebex.Helpers;
using Ixmebex.SystemManager;
using Ixmebex.UID;
using LibreHardwareMonitor.Hardware;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class HardwareMonitorTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private static object Field(HardWareMonitor monitor, string name)
        {
            return typeof(HardWareMonitor).GetField(name, Private).GetValue(monitor);
        }

        private static object Call(HardWareMonitor monitor, string name, params object[] args)
        {
            return typeof(HardWareMonitor).GetMethod(name, Private).Invoke(monitor, args);
        }

        [TestMethod]
        public void HardwareMonitor_Constructed_PollsTheProcessorWhichHasNoSensors()
        {
            var monitor = new HardWareMonitor(new Mock<IAlarmManager>().Object, new DataObjectUID());
            var timer = (Timer)Field(monitor, "m_Timer");
            try
            {
                Assert.IsTrue(timer.Enabled, "the poll timer was not started");
                Assert.AreEqual(5000, timer.Interval);

                var computer = (Computer)Field(monitor, "m_computer");
                Assert.AreEqual(1, computer.Hardware.Count, "only the processor group is enabled");
                Assert.AreEqual(0, computer.Hardware[0].Sensors.Length);

                Assert.AreEqual(0, ((ISensor[])Call(monitor, "GetTemperatureSensors")).Length);
                Call(monitor, "CheckStatus");
                Assert.AreEqual(0, ((Dictionary<string, int>)Field(monitor, "m_PerformanceCounterException")).Count);
            }
            finally
            {
                timer.Dispose();
            }
        }

        [TestMethod]
        public void HardwareMonitor_SensorNames_MapToProcessorInstanceNames()
        {
            var monitor = new HardWareMonitor(new Mock<IAlarmManager>().Object, new DataObjectUID());
            ((Timer)Field(monitor, "m_Timer")).Dispose();
            int cores = SystemHelper.GetCpuCoreNumber();

            Assert.AreEqual("CPU0", Call(monitor, "GenerateInstanceName", "CPU Core #1"));
            Assert.AreEqual("CPU" + (cores - 1), Call(monitor, "GenerateInstanceName", "cpu core #" + cores));
            Assert.AreEqual("CPU Core #" + (cores + 1), Call(monitor, "GenerateInstanceName", "CPU Core #" + (cores + 1)));
            Assert.AreEqual("Core Max", Call(monitor, "GenerateInstanceName", "Core Max"));
        }
    }
}
