/*
 * Tests of the logger front end: a LoggerCore, as the system manager creates it, logs
 * observations and an event into a new SQLite repository and reads them back through the
 * Logger's read API; the job it saves restores the repository's active log in a read-only logger,
 * which reads the same data; and registering with the alarm and event managers hands them the
 * logger's own definitions, which the managers' readers resolve by ID. The Logger's ExportData
 * writes the logged observations and event to a CSV file, started as the data export screen
 * (DataExportForm) starts it: that screen holds a WPF combo in an ElementHost, so it
 * cannot open under Mono and its export logic is driven here. The repository screen
 * (LoggerMainForm) opens under a display on the logger: its create-next button has the
 * administrator make the next SQLite log, which the list shows, and use-next switches to it.
 * A UDP listener hands the data items of a datagram to the logger and creates no other type from one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.LoggerUI;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Admin;
using Ixmebex.NLogger.DataExport;
using Ixmebex.NLogger.Listener;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using eSeverity = Ixmebex.AlarmModel.eSeverity;

namespace Tests
{
    [TestClass]
    public class LoggerCoreTests
    {
        private static readonly DateTime s_T0 = new DateTime(2024, 5, 1, 12, 0, 0);

        private string m_Folder;

        [TestInitialize]
        public void Setup()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "LoggerCoreTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
        }

        [TestCleanup]
        public void Cleanup()
        {
            try
            {
                Directory.Delete(m_Folder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// A new LoggerCore over a new SQLite repository, made active as the administrator makes a
        /// new log active, with five depths and an event logged through the Logger.
        /// </summary>
        private LoggerCore CreateLoggingCore(out IRepositoryDetails rep)
        {
            var core = new LoggerCore();
            rep = new RepositoryDetails("Job", "Job_1", m_Folder, eLogType.eDataLog, eRepositoryType.SQLite) { Index = 1 };
            Assert.IsTrue(new RepositoryAdmin(eRepositoryType.SQLite).CreateRepositoryFile(rep, true), "repository created");

            ILoggerRepository repository = core.LoggerInterface.LoggerRepositoryInterface;
            Assert.IsTrue(repository.AddRepository(rep, false));
            Assert.AreSame(rep, repository.GetNextRepository(eLogType.eDataLog), "an added, unopened log is the next log");
            rep.DTOpened = new CommonTime(s_T0.AddMinutes(-1));
            Assert.IsTrue(repository.SetActiveRepository(rep));
            Assert.IsTrue(repository.StartLogging());

            var source = new DeviceUID();
            var depths = new List<ILoggerDataItem>();
            for (int i = 0; i < 5; i++)
            {
                var obs = new DepthObs(new DepthObsUID(), source, null, null, new InstrumentTime(s_T0.AddSeconds(i).Ticks, 1), 10.0 + i, true);
                depths.Add(new LoggerDataItem(obs, new CommonTime(s_T0.AddSeconds(i))));
            }
            core.LoggerInterface.Log(depths);
            var evt = new Event(source, null, null, eEventType.warning, "Depth limit", false);
            evt.TimeStamp = new InstrumentTime(s_T0.AddSeconds(2).Ticks, 1);
            ((IWrite)core.LoggerInterface).LogEvent(new LoggerDataItem(evt, new CommonTime(s_T0.AddSeconds(2))));

            // The write queue hands the items to the table buffers; each read writes them out first.
            Thread.Sleep(1000);
            return core;
        }

        internal static List<ILoggerDataItem> Read(Func<BaseSuperDelegate, DataObjectUID> start)
        {
            var items = new List<ILoggerDataItem>();
            var done = new ManualResetEventSlim(false);
            Assert.IsNotNull(start((sender, args) =>
            {
                foreach (ReceivedLoggerDataEventArgs e in args.OfType<ReceivedLoggerDataEventArgs>())
                {
                    lock (items)
                    {
                        if (e.Data != null)
                            items.AddRange(e.Data);
                    }
                    if (e.RetrievalComplete)
                        done.Set();
                }
            }), "read started");
            Assert.IsTrue(done.Wait(30000), "read completed");
            return items;
        }

        private static double[] ReadDepths(ILogger logger, int fromSecond, int toSecond)
        {
            var limits = new ReadDataLimits(new CommonTime(s_T0.AddSeconds(fromSecond)), new CommonTime(s_T0.AddSeconds(toSecond)));
            return Read(h => logger.Read(DataItemType.DepthObs, null, null, null, limits, eDataRetrievalMethod.Full, 100, h))
                .Select(d => ((DepthObs)d.DataItem).Depth).OrderBy(d => d).ToArray();
        }

        [TestMethod]
        public void LoggerCore_LogsObservationsAndEvent_ReadsThemBackThroughTheLogger()
        {
            IRepositoryDetails rep;
            LoggerCore core = CreateLoggingCore(out rep);
            ILogger logger = core.LoggerInterface;

            CollectionAssert.AreEqual(new[] { 11.0, 12.0, 13.0 }, ReadDepths(logger, 1, 3));
            var limits = new ReadDataLimits(new CommonTime(s_T0), new CommonTime(s_T0.AddSeconds(5)));
            List<ILoggerDataItem> events = Read(h => logger.ReadEvents(null, null, null, limits, eDataRetrievalMethod.Full, 100, h));
            Assert.AreEqual("Depth limit", ((IEvent)events.Single().DataItem).Message);
            Assert.AreSame(rep, logger.LoggerRepositoryInterface.GetActiveRepository(eLogType.eDataLog));
            Assert.IsNull(logger.LoggerRepositoryInterface.GetNextRepository(eLogType.eDataLog), "the active log is not the next one");
            core.Close();
        }

        [TestMethod]
        public void LoggerCore_SavedJob_RestoresActiveLogForAReadOnlyLogger()
        {
            IRepositoryDetails rep;
            LoggerCore core = CreateLoggingCore(out rep);
            CollectionAssert.AreEqual(new[] { 10.0, 11.0, 12.0, 13.0, 14.0 }, ReadDepths(core.LoggerInterface, 0, 5));
            string job = core.SaveToXML();
            core.Close();

            var restored = new LoggerCore { ReadOnly = true };
            restored.LoadFromXML(job);
            IRepositoryDetails active = restored.LoggerInterface.LoggerRepositoryInterface.GetActiveRepository(eLogType.eDataLog);
            Assert.IsNotNull(active, "the opened, unclosed log is active again");
            Assert.AreEqual("Job_1", active.Name);
            Assert.AreEqual(eRepositoryType.SQLite, active.RepositoryType);
            Assert.IsTrue(active.Online);
            CollectionAssert.AreEqual(new[] { 12.0, 13.0, 14.0 }, ReadDepths(restored.LoggerInterface, 2, 5));
        }

        [TestMethod]
        public void LoggerCore_RegistersItsDefinitions_AndHandsTheManagersToTheLoggerOnlyAfterBoth()
        {
            var core = new LoggerCore();
            string alarms = null;
            string events = null;
            var alarmManager = new Mock<IAlarmManager>();
            alarmManager.Setup(m => m.Register(core.ComponentUID, "Logger", It.IsAny<string>()))
                .Callback<DataObjectUID, string, string>((uid, name, xml) => alarms = xml);
            var eventManager = new Mock<IEventManager>();
            eventManager.Setup(m => m.Register(core.ComponentUID, "Logger", "LOG", It.IsAny<string>()))
                .Callback<DataObjectUID, string, string, string>((uid, name, abbrev, xml) => events = xml);

            core.AlarmMgrClientInterface = alarmManager.Object;
            Assert.IsTrue(core.RegisterWithAlarmMgr());
            Assert.IsNull(core.LoggerInterface.ComponentUID, "not handed over with the alarm manager alone");
            core.EventMgrInterface = eventManager.Object;
            Assert.IsTrue(core.RegisterWithEventMgr());
            Assert.AreEqual(core.ComponentUID, core.LoggerInterface.ComponentUID);

            var alarmDoc = new XmlDocument();
            alarmDoc.LoadXml(alarms);
            eSeverity severity;
            string summary, description, url;
            Assert.IsTrue(new AlarmRegisteredComponent(core.ComponentUID, "Logger", alarmDoc)
                .GetAlarmInfo(core.ComponentUID, (int)eAlarmID.DB_CONNECTION_ALARM, out severity, out summary, out description, out url));
            Assert.AreEqual(eSeverity.Error, severity);
            Assert.AreEqual("Lost connection to log {0}.", summary);

            var eventDoc = new XmlDocument();
            eventDoc.LoadXml(events);
            string message;
            eEventType type;
            bool miniView;
            Assert.IsTrue(new EventRegisteredComponent(core.ComponentUID, "Logger", "LOG", eventDoc).GetEventInfo(50008, out message, out type, out miniView));
            Assert.AreEqual("Created log {0}.", message);
            Assert.AreEqual(eEventType.information, type);
        }

        /// <summary>
        /// Starts an export through the Logger with the parameters the data export screen builds
        /// and waits for its completion; returns the record count the completion reports.
        /// </summary>
        internal static int Export(ILogger logger, string file, List<DataItemType> types, CommonTime from, CommonTime to)
        {
            var limits = new ReadDataLimits(from, to, 0);
            limits.DataTypeRetrieval = eDataTypeRetrieval.All;
            int count = -1;
            var done = new ManualResetEventSlim(false);
            var edp = new ExportDataParameters(null, DataExportType.CSV, file, limits);
            edp.CompletionHandler = (sender, args) =>
            {
                foreach (ReceivedLoggerDataEventArgs e in args.OfType<ReceivedLoggerDataEventArgs>())
                {
                    if (e.RetrievalComplete)
                    {
                        count = e.Count;
                        done.Set();
                    }
                }
            };
            edp.TimeOrdered = true;
            edp.IncludeHeader = true;
            edp.DataItemTypes = types;
            edp.TimeProvider = new TimeProvider();
            Assert.IsNotNull(logger.ExportData(edp), "export started");
            Assert.IsTrue(done.Wait(30000), "export completed");
            return count;
        }

        [TestMethod]
        public void Logger_ExportData_WritesLoggedObservationsAndEventToCsv_EmptyWindowHeaderOnly()
        {
            IRepositoryDetails rep;
            LoggerCore core = CreateLoggingCore(out rep);

            // The screen lists the descriptions of DataItemType and maps the ticked ones back.
            List<DataItemType> types = new[] { "Depth Observations", "Events" }
                .Select(s => (DataItemType)EnumSupport.GetEnumFromDescriptionAttribute(typeof(DataItemType), s)).ToList();
            CollectionAssert.AreEqual(new[] { DataItemType.DepthObs, DataItemType.Event }, types);

            string file = Path.Combine(m_Folder, "Export.csv");
            Assert.AreEqual(6, Export(core.LoggerInterface, file, types, new CommonTime(s_T0), new CommonTime(s_T0.AddSeconds(10))));
            string[] lines = File.ReadAllLines(file);
            StringAssert.StartsWith(lines[0], "Time,DisplayTime,");
            Assert.AreEqual(new DepthObs().ToString("csvheader", CommonTime.MinValue), lines[1]);
            StringAssert.StartsWith(lines[2], "Event,ObsUID,");
            StringAssert.EndsWith(lines[2], ",Type,Message");
            // One row per logged item, each led by its type and ending with its values.
            string[] rows = lines.Skip(3).ToArray();
            Assert.AreEqual(6, rows.Length);
            CollectionAssert.AreEquivalent(new[] { "10", "11", "12", "13", "14" },
                rows.Where(r => r.StartsWith("DepthObs,")).Select(r => r.Split(',').Reverse().ElementAt(1)).ToArray());
            Assert.IsTrue(rows.Where(r => r.StartsWith("DepthObs,")).All(r => r.EndsWith(",True")));
            StringAssert.EndsWith(rows.Single(r => r.StartsWith("Event,")), ",warning,Depth limit");

            // A window with nothing logged completes with no records: the file has the header only.
            string empty = Path.Combine(m_Folder, "Empty.csv");
            Assert.AreEqual(0, Export(core.LoggerInterface, empty, types, new CommonTime(s_T0.AddSeconds(60)), new CommonTime(s_T0.AddSeconds(120))));
            Assert.AreEqual(3, File.ReadAllLines(empty).Length);
            core.Close();
        }

        [TestMethod]
        public void CSVDataExport_CancelledWhileAReadStillDelivers_ReleasesTheWaitingExport()
        {
            var types = new List<DataItemType> { DataItemType.DepthObs, DataItemType.Event };
            var depth = new DepthObs(new DepthObsUID(), new DeviceUID(), null, null, new InstrumentTime(s_T0.Ticks, 1), 10.0, true);
            var batch = new List<ILoggerDataItem> { new LoggerDataItem(depth, new CommonTime(s_T0)) };
            var stop = new Ixmebex.NLogger.Helper.ThreadStop();
            var export = new Ixmebex.DataExport.CSVDataExport(new Mock<ILogger>().Object, types) { CompletionEvent = new ManualResetEvent(false) };
            Assert.IsTrue(export.ExportData(Path.Combine(m_Folder, "Cancelled.csv"), null, (s, a) => { }, stop));

            export.ProcessRxData(null, new List<EventArgs> { new ReceivedLoggerDataEventArgs(batch, null, true) });
            stop.CancelThread = true;
            export.ProcessRxData(null, new List<EventArgs> { new ReceivedLoggerDataEventArgs(batch, null, false) });
            Assert.IsTrue(export.CompletionEvent.WaitOne(0), "the export thread is released");
        }

        private static bool PumpUntil(Func<bool> condition, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return condition();
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static string Status(ListView list, string name)
        {
            ListViewItem item = list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == name);
            return item == null ? null : item.SubItems[1].Text;
        }

        [TestMethod]
        public void LoggerMainForm_CreateNext_MakesTheNextSQLiteLog_UseNextSwitchesToIt()
        {
            IRepositoryDetails rep;
            LoggerCore core = CreateLoggingCore(out rep);
            // As the logger's "RepositoryType" setting selects it.
            ((LoggerAdmin)core.LoggerInterface.LoggerAdminInterface).RepositoryType = eRepositoryType.SQLite;
            var log = new Mock<IUserTransactionLog>();
            using (var form = new LoggerMainForm())
            {
                form.Subscribe(core.LoggerInterface, null, new TimeProvider(), log.Object);
                form.Show();
                StandardButton create = Field<StandardButton>(form, "CreateNewLogFilePB");
                StandardButton useNext = Field<StandardButton>(form, "UseNextLogFilePB");
                ListView list = Field<ListView>(Field<LogFileControl>(form, "logFileControl1"), "LogFilesListView");
                Assert.IsTrue(PumpUntil(() => form.Visible, 2000));
                Assert.IsNotNull(Status(list, "Job_1"), "the active log is listed");
                Assert.IsTrue(create.Enabled, "no next log yet");
                Assert.IsFalse(useNext.Enabled);

                create.PerformClick();
                Assert.IsTrue(PumpUntil(() => Status(list, "Job_2") == "Next", 30000), "the next log is listed");
                Assert.IsTrue(File.Exists(Path.Combine(m_Folder, "Job_2.db3")));
                Assert.IsFalse(create.Enabled);
                Assert.IsTrue(useNext.Enabled);
                log.Verify(l => l.LogUserTransaction("Logger Create Next Repository"));

                useNext.PerformClick();
                Assert.IsTrue(PumpUntil(() => create.Enabled, 30000), "no next log after the switch");
                Assert.AreEqual("Job_2", core.LoggerInterface.LoggerRepositoryInterface.GetActiveRepository(eLogType.eDataLog).Name);
                Assert.AreNotEqual("Next", Status(list, "Job_2"));
                log.Verify(l => l.LogUserTransaction("Logger Switched to New Repository"));
                form.Close();
            }
            core.Close();
        }

        [Serializable]
        private class Probe
        {
            public static bool Created;

            [OnDeserialized]
            private void OnDeserialized(StreamingContext context)
            {
                Created = true;
            }
        }

        private static byte[] Serialize(object graph)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, graph);
                return stream.ToArray();
            }
        }

        [TestMethod]
        public void UDPListener_LogsDataItemDatagrams_CreatesNoOtherType()
        {
            var logged = new List<ILoggerDataItem>();
            var received = new ManualResetEventSlim(false);
            var logger = new Mock<ILogger>();
            logger.Setup(l => l.Log(It.IsAny<IEnumerable<ILoggerDataItem>>()))
                .Callback<IEnumerable<ILoggerDataItem>>(d => { logged.AddRange(d); received.Set(); });
            var listeners = new LoggerUDPListeners(logger.Object);
            IPAddress address = IPAddress.Loopback;
            int port = 0;
            Assert.IsTrue(listeners.CreateUDPListener(ref address, ref port));
            try
            {
                var depth = new DepthObs(new DepthObsUID(), new DeviceUID(), null, null, new InstrumentTime(s_T0.Ticks, 1), 12.5, true);
                Probe.Created = false;
                using (var client = new UdpClient())
                {
                    byte[] probe = Serialize(new List<object> { new Probe() });
                    client.Send(probe, probe.Length, new IPEndPoint(IPAddress.Loopback, port));
                    byte[] items = Serialize(new List<ILoggerDataItem> { new LoggerDataItem(depth, new CommonTime(s_T0)) });
                    client.Send(items, items.Length, new IPEndPoint(IPAddress.Loopback, port));
                }

                Assert.IsTrue(received.Wait(10000), "the data item datagram is logged");
                Assert.AreEqual(12.5, ((DepthObs)logged.Single().DataItem).Depth);
                Assert.IsFalse(Probe.Created, "a type outside the data items is not created");
            }
            finally
            {
                listeners.DestroyAllUDPListeners();
            }
        }
    }
}
