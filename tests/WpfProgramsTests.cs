/*
 * The non-WPF logic of the WPF programs, run under Mono. The usage-counter viewer reads the
 * install history that the installation logger appends to Installations.txt and the counter
 * files that UsageCounterManager saves; each test writes its file with the project's own writer
 * and reads it back as the viewer does (SafeFile, the viewer's line and folder rules, its
 * SoftwareInstallAction and VersionComparer, taken from the UsageCounterViewer assembly by name
 * because its windows need WPF).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Ixmebex.Helpers;
using Ixmebex.UsageCounters;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class WpfProgramsTests
    {
        static string LogsFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ixmebex", "Common", "Logs");
        }

        static string ReadAsViewer(string path)
        {
            string text = null;
            Assert.IsTrue(new SafeFile(path, SafeFile.DataType.Text).Read(t => { text = t; return true; }, false));
            return text;
        }

        static object Prop(object o, string name)
        {
            return o.GetType().GetProperty(name).GetValue(o);
        }

        [TestMethod]
        public void UsageCounterViewer_ReadsInstallHistoryWrittenByInstallationLogger()
        {
            string version = "8." + Guid.NewGuid().ToString("N").Substring(0, 6);
            DateTime before = DateTime.UtcNow.AddSeconds(-2);
            Assembly logger = Assembly.Load("InstallationLogger");
            logger.EntryPoint.Invoke(null, new object[] { new[] { "Install", "TestApp", version } });
            logger.EntryPoint.Invoke(null, new object[] { new[] { "Patch", "TestApp", version } });

            // The viewer's rule: four comma-separated fields, the first an en-GB date taken as UTC.
            System.Type actionType = Assembly.Load("UsageCounterViewer").GetType("UsageCounterViewer.SoftwareInstallAction");
            var history = new List<object>();
            foreach (string line in ReadAsViewer(Path.Combine(LogsFolder(), "Installations.txt")).Split('\n'))
            {
                string[] tokens = line.TrimEnd('\r').Split(',');
                DateTime dateTime;
                if (tokens.Length == 4 && tokens[3].Trim() == version &&
                    DateTime.TryParse(tokens[0], new CultureInfo("en-GB"), DateTimeStyles.AssumeUniversal, out dateTime))
                {
                    history.Add(Activator.CreateInstance(actionType, dateTime, tokens[1], tokens[2], tokens[3]));
                }
            }

            Assert.AreEqual(2, history.Count);
            Assert.AreEqual(" Install", Prop(history[0], "Action"));
            Assert.AreEqual(" Patch", Prop(history[1], "Action"));
            Assert.AreEqual(" TestApp", Prop(history[0], "Product"));
            DateTime written = (DateTime)Prop(history[0], "DateTime");
            Assert.IsTrue(written.ToUniversalTime() >= before && written.ToUniversalTime() <= DateTime.UtcNow.AddSeconds(2));
            Assert.AreEqual(written.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss"), Prop(history[0], "LocalDateTime"));
            // Each record is a table row keyed by its UID, so the two records must differ.
            Assert.AreNotEqual(Prop(history[0], "UID"), Prop(history[1], "UID"));
            Assert.AreEqual(Prop(history[0], "UID"), Prop(Activator.CreateInstance(actionType, written, " Install", " TestApp", " " + version), "UID"));
        }

        [TestMethod]
        public void UsageCounterViewer_ReadsCounterFilesWrittenByUsageCounterManager()
        {
            string tag = "viewer-test-" + Guid.NewGuid().ToString("N");
            UsageCounterManager.Initialize(null);
            UsageCounterManager.IncrementCounter(Category.Events, new List<NameValue> { new NameValue("Message", tag), new NameValue("EventID", "4242") }, 3, true);

            // The viewer lists each folder under UsageCounters as a version, '_' shown as ' '.
            string root = Path.Combine(LogsFolder(), "UsageCounters");
            string folder = Directory.GetDirectories(root).Single(d => File.Exists(Path.Combine(d, "CountersSinceInstall.xml")) &&
                                                                    File.ReadAllText(Path.Combine(d, "CountersSinceInstall.xml")).Contains(tag));
            var serializer = new XmlSerializer(typeof(UsageCounters));
            foreach (string file in new[] { "CountersSinceInstall.xml", "CountersSinceLastStartup.xml", "CountersSinceLastHour.xml" })
            {
                var counters = serializer.Deserialize(new StringReader(ReadAsViewer(Path.Combine(folder, file)))) as UsageCounters;
                List<Counter> found = counters.GetCounters(Category.Events, true, tag, true, 4242);
                Assert.AreEqual(1, found.Count, file);
                Assert.AreEqual(3, found[0].Count, file);
                Assert.AreEqual(0, counters.GetCounters(Category.Events, true, tag, true, 4243).Count, file);
            }

            var versions = new List<string> { "1 2 0", Path.GetFileName(folder).Replace('_', ' '), "9 9 9" };
            versions.Sort((IComparer<string>)Activator.CreateInstance(Assembly.Load("UsageCounterViewer").GetType("UsageCounterViewer.VersionComparer")));
            Assert.AreEqual("9 9 9", versions[0]);
        }
    }
}
