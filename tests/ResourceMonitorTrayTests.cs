/*
 * The resource-monitor tray started as the system manager starts it: the built
 * _SN_ResourceMonitor.exe with a product name and CreateNewPerflog reads its limit and control
 * files from the common application data folder, writes counter rows to its perf log, and ends
 * itself once the control file is gone.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Ixmebex;
using Ixmebex.SystemManager;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class ResourceMonitorTrayTests
    {
        static int LogLines(string folder)
        {
            string log = Directory.Exists(folder) ? Directory.GetFiles(folder, "PerfLog*.cspv").FirstOrDefault() : null;
            if (log == null)
                return 0;
            using (StreamReader reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
        }

        [TestMethod]
        public void Tray_StartedWithLimitFiles_LogsCountersAndEndsWhenControlFileGoes()
        {
            // The folder the tray reads (under Mono CommonApplicationData is always /usr/share).
            string config = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ixmebex", "Common", "Config")).FullName;
            string limits = Path.Combine(config, "ProcessResourceLimits.xml"), control = Path.Combine(config, "ResourceMonitorControl.xml");
            byte[] savedLimits = File.Exists(limits) ? File.ReadAllBytes(limits) : null, savedControl = File.Exists(control) ? File.ReadAllBytes(control) : null;
            ProfileSet.Save(limits, new ProfileSet(1, 1, 60, false));
            ResourceMonitorControl.Save(control, new ResourceMonitorControl(DateTime.UtcNow, 1000, DateTime.UtcNow));

            string product = "P7Test" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string productFolder = ResourceMonitorTests.ProductFolder(product);
            string exe = Path.Combine(Path.GetDirectoryName(typeof(SystemMonitorTray).Assembly.Location), "_SN_ResourceMonitor.exe");
            Process tray = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + product + " CreateNewPerflog") { UseShellExecute = false });
            try
            {
                // A header and at least one row of counter values, one row per second.
                for (DateTime end = DateTime.UtcNow.AddSeconds(30); LogLines(productFolder + "System\\PerfLogs") < 2; Thread.Sleep(100))
                    Assert.IsTrue(DateTime.UtcNow < end && !tray.HasExited, "no perf-log rows were written");

                File.Delete(control);
                Assert.IsTrue(tray.WaitForExit(15000), "the tray did not end without its control file");
            }
            finally
            {
                if (!tray.HasExited)
                    tray.Kill();
                if (savedLimits != null) File.WriteAllBytes(limits, savedLimits); else File.Delete(limits);
                if (savedControl != null) File.WriteAllBytes(control, savedControl); else File.Delete(control);
                if (Directory.Exists(productFolder))
                    Directory.Delete(productFolder, true);
            }
        }
    }
}
