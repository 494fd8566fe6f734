/*
 * The resource-monitor tray through its own classes: a counter profile tripping the monitor,
 * the CSV perf log written and rolled into an archive, the zip tool, and the restart countdown
 * relaunching through the restarter (TorbeNia).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Monitor = Ixmebex.SystemManager.Monitor;
using Ixmebex;
using Ixmebex.SystemManager;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class ResourceMonitorTests
    {
        const string Product = "ResourceMonitorTest";

        static string TempFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        internal static string ProductFolder(string product = Product)
        {
            // The folder the CSV file manager builds from the resource monitor's (internal) Utilities.
            object publicFolder = typeof(Monitor).Assembly.GetType("Ixmebex.Utilities").GetMethod("GetPublicFolderPath").Invoke(null, null);
            return publicFolder + "\\Ixmebex\\" + product + "\\";
        }

        // Each entry of a zip file as "name=content"; the zip tool's own unzip cannot be used under
        // MONO_IOMAP, where its inside-the-folder check compares '/' paths with a '\\' base.
        static List<string> ReadZip(string zipFile)
        {
            List<string> entries = new List<string>();
            using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipFile))
            {
                foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zip)
                {
                    using (StreamReader reader = new StreamReader(zip.GetInputStream(entry)))
                        entries.Add(entry.Name + "=" + reader.ReadToEnd());
                }
            }
            return entries;
        }

        [TestMethod]
        public void Monitor_TripsOnProfileLimit_HoldsOffRepeats_ShutsDownWithoutControlFile()
        {
            string control = Path.Combine(TempFolder(), "ResourceMonitorControl.xml");
            ResourceMonitorControl.Save(control, new ResourceMonitorControl(DateTime.UtcNow, 1000, DateTime.UtcNow));

            // Processor time never falls below 1000 %, so a downward limit there always trips.
            NonProcessSpecificProfile cpu = new NonProcessSpecificProfile("_Total");
            cpu.Profile = new CounterProfile("Processor", "% Processor Time", 1) { TripDirection = TripDirection.Down };
            cpu.Profile.Warning.PeakTripLevel = 1000;
            cpu.Profile.Severe.SustainedTripLevel = 1000;
            cpu.Profile.Severe.SustainedDurationSecs = 1;
            ProfileSet set = new ProfileSet(1, 1, 5, false);
            set.NonProcessSpecific.Add(cpu);

            Monitor monitor = new Monitor();
            List<TripInfo> trips = new List<TripInfo>();
            bool shutdown = false;
            monitor.TripEvent += trips.Add;
            monitor.ShutdownEvent += () => shutdown = true;
            Assert.IsTrue(monitor.Start(Product, control, set, true));

            monitor.Check();
            monitor.Check();
            monitor.Check();
            // First the warning peak; then the severe sustained limit (two periods over one second)
            // is a new kind of reason and passes the hold-off; the third check is held off.
            Assert.AreEqual(2, trips.Count);
            Assert.AreEqual(CounterTripReason.WarningPeakThresholdExceeded, trips[0].Reason);
            Assert.AreEqual(CounterTripReason.WarningPeakThresholdExceeded | CounterTripReason.SevereSustainedThresholdExceeded, trips[1].Reason);
            Assert.AreEqual("_Total", trips[1].InstanceName);
            Assert.IsFalse(trips[1].IsProcessProfile);

            File.Delete(control);
            monitor.Check();
            Assert.IsTrue(shutdown);
        }

        [TestMethod]
        public void CsvFileManager_WritesRowsUnderHeader_RollsOldLogIntoArchive()
        {
            string root = ProductFolder();
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            List<CounterValue> header = new List<CounterValue>
            {
                new CounterValue(1, "0", "Processor", "% Processor Time"),
                new CounterValue(2, "", "Memory", "Available KBytes")
            };

            CSVFileManager csv = new CSVFileManager();
            Assert.IsTrue(csv.Initialize(Product, header, true));
            DateTime utc = DateTime.UtcNow;
            csv.LogCounterValues(new ResourceMonitorControl(utc, 1000, utc.AddSeconds(3)), new List<CounterValue>
            {
                new CounterValue(2, "", "Memory", "Available KBytes") { Value = double.NaN },
                new CounterValue(1, "0", "Processor", "% Processor Time") { Value = 42.4 }
            });
            csv.Close();

            string[] logs = Directory.GetFiles(root + "System\\PerfLogs", "PerfLog*.cspv");
            Assert.AreEqual(1, logs.Length);
            string[] lines = File.ReadAllLines(logs[0]);
            Assert.AreEqual("QPCTime, PTPTime, CPU0|Process|% Processor Time, Global|Memory|Available KBytes", lines[0]);
            string[] row = lines[1].Split(',');
            Assert.IsTrue(long.Parse(row[0]) >= 1000);
            Assert.AreEqual(",42,0", lines[1].Substring(lines[1].Length - 5));

            // A log last written on an earlier day is zipped and removed when a new log starts.
            File.SetLastWriteTime(logs[0], DateTime.Now.AddDays(-2));
            Thread.Sleep(1100);
            Assert.IsTrue(csv.Initialize(Product, header, true));
            csv.Close();
            Assert.IsFalse(File.Exists(logs[0]));
            Assert.AreEqual(1, Directory.GetFiles(root + "System\\PerfLogs", "PerfLog*.cspv").Length);
            string[] archives = Directory.GetFiles(root + "Archives", "PerfLogFrom_*_To_*.zip");
            Assert.AreEqual(1, archives.Length);
            List<string> entries = ReadZip(archives[0]);
            Assert.AreEqual(1, entries.Count);
            StringAssert.EndsWith(entries[0], Path.GetFileName(logs[0]) + "=" + string.Join("\r\n", lines) + "\r\n");
        }

        [TestMethod]
        public void CsvFileManager_KeepsALogWhoseArchiveCannotBeCreated()
        {
            string root = ProductFolder();
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            CSVFileManager csv = new CSVFileManager();
            Assert.IsTrue(csv.Initialize(Product, new List<CounterValue>(), true));
            csv.Close();
            string log = Directory.GetFiles(root + "System\\PerfLogs", "PerfLog*.cspv")[0];
            DateTime written = DateTime.Today.AddDays(-2).AddHours(12);
            File.SetLastWriteTime(log, written);
            // A folder where the archive would be written makes creating the archive fail.
            string stamp = written.ToString("yyyyMMdd_HHmmss");
            Directory.CreateDirectory(root + "Archives\\PerfLogFrom_" + stamp + "_To_" + stamp + ".zip");
            Thread.Sleep(1100);

            Assert.IsTrue(csv.Initialize(Product, new List<CounterValue>(), true));
            csv.Close();
            Assert.IsTrue(File.Exists(log));
        }

        [TestMethod]
        public void ZipTool_ZipsListedFilesUnderTheirRootSkippingMissingOnes()
        {
            string folder = TempFolder() + "/";
            File.WriteAllText(folder + "a.txt", "alpha");
            File.WriteAllText(folder + "b.txt", "beta");
            string zip = Path.Combine(TempFolder(), "files.zip");

            Assert.AreEqual(2, ZipTool.ZipFilesListMaxCompression(zip, new List<string> { folder + "a.txt", folder + "b.txt", folder + "missing.txt" }, folder));
            CollectionAssert.AreEqual(new[] { "a.txt=alpha", "b.txt=beta" }, ReadZip(zip));
        }

        [TestMethod]
        public void RestarterForm_SevereProcessTrip_CountsDownAndRelaunchesThroughRestarter()
        {
            string folder = TempFolder();
            string outFile = Path.Combine(folder, "args.txt");
            string script = Path.Combine(folder, "echo.sh");
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > \"" + outFile + "\"\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            string control = Path.Combine(folder, "ResourceMonitorControl.xml");
            File.WriteAllText(control, "");

            ApplicationRestarterForm form = new ApplicationRestarterForm
            {
                ApplicationProductName = "TestProduct",
                AutomaticRestartPeriodSeconds = 1,
                ProcessToRestart = Path.Combine(Path.GetDirectoryName(typeof(ApplicationRestarterForm).Assembly.Location), "TorbeNia.exe"),
                ProcessToRestartCommandLineArguments = "\"" + script + "\" TestProduct",
                ResourceMonitorControlFile = control
            };
            form.TripInfo = new TripInfo("TestProduct", new CounterProfile("Process", "Private Bytes", 1), 5e9,
                CounterTripReason.SevereSustainedThresholdExceeded) { IsProcessProfile = true };
            form.Show();
            Stopwatch sw = Stopwatch.StartNew();
            while (!form.SystemRestarted && sw.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            form.Dispose();

            Assert.IsTrue(form.SystemRestarted);
            Assert.IsFalse(File.Exists(control));
            for (int i = 0; i < 50 && !File.Exists(outFile); i++)
                Thread.Sleep(100);
            Thread.Sleep(200);
            Assert.AreEqual("TestProduct UseExistingPerflog", File.ReadAllText(outFile).Trim());
        }
    }
}
