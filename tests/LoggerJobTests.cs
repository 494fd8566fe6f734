/*
 * The logger on SQLite in a job: the system manager core is built as the
 * main window builds it, with the logger set to SQLite (Logger/RepositoryType 3 in
 * ApplicationSettings.xml), and a new job is made and loaded, so the logger creates its data, event
 * and calibration event logs. Reads, an events read and a CSV export of what the job logged all
 * complete with the logged values; a log closed by a switch to the next one is deleted with its
 * file; an information event reaches the event log, where the events viewer lists it; and
 * the verification tool's read of its legs (over all logs) returns the legs it logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.ApplicationSettings;
using Ixmebex.Data.Calibration;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Admin;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UITools;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class LoggerJobTests
    {
        private static byte[] s_SavedSettings;
        private static SystemManagerCore s_Core;
        private static JobFileManager s_Jobs;
        private static string s_Job;
        private static string s_JobFolder;

        [ClassInitialize]
        public static void StartOnSqlite(TestContext context)
        {
            s_Job = "LogJob" + Guid.NewGuid().ToString("N").Substring(0, 8);
            s_Core = StartOnSqlite(s_Job, out s_SavedSettings, out s_JobFolder);
            s_Jobs = (JobFileManager)((ISystemManagerCore)s_Core).GetJobFileManager();
        }

        [ClassCleanup]
        public static void ShutDown()
        {
            ShutDown(s_Core, s_Job, s_JobFolder, s_SavedSettings);
        }

        /// <summary>
        /// The core built as the main window builds it, with the logger set to SQLite, and a new job
        /// made and loaded; the settings file as it was and the job's log folder are handed back.
        /// </summary>
        internal static SystemManagerCore StartOnSqlite(string job, out byte[] savedSettings, out string logFolder)
        {
            savedSettings = File.Exists(SettingsFile) ? File.ReadAllBytes(SettingsFile) : null;
            ApplicationSerializer.Open(false).SaveSettingsData("Logger", "RepositoryType", ((int)eRepositoryType.SQLite).ToString());
            var core = new SystemManagerCore(true);
            var jobs = (JobFileManager)((ISystemManagerCore)core).GetJobFileManager();
            jobs.NewJob(job, "Logger on SQLite", false);
            jobs.CloseJobOnShutDown();
            Assert.IsTrue(jobs.LoadJob(job, false), "the job loads");
            IRepositoryDetails dataLog = core.LoggerCore.LoggerInterface.LoggerRepositoryInterface.GetActiveRepository(eLogType.eDataLog);
            Assert.AreEqual(eRepositoryType.SQLite, dataLog?.RepositoryType, "the job logs to a SQLite data log");
            logFolder = dataLog.Path.Substring(0, dataLog.Path.LastIndexOf('\\'));
            return core;
        }

        internal static void ShutDown(SystemManagerCore core, string job, string logFolder, byte[] savedSettings)
        {
            var jobs = (JobFileManager)((ISystemManagerCore)core)?.GetJobFileManager();
            jobs?.CloseJobOnShutDown();
            jobs?.DeleteJobSynchronous(job);
            core?.Shutdown();
            try
            {
                // The job's logs lie in its folder: what deleting the job left of them.
                if (logFolder != null)
                    Directory.Delete(logFolder, true);
            }
            catch (IOException)
            {
            }
            if (savedSettings != null)
                File.WriteAllBytes(SettingsFile, savedSettings);
        }

        private static string SettingsFile
        {
            get { return FolderHelper.GetPrivateFolderPath() + @"\Ixmebex\" + ProductSettings.InstallName + @"\Config\ApplicationSettings.xml"; }
        }

        private static ILogger Logger
        {
            get { return s_Core.LoggerCore.LoggerInterface; }
        }

        private static CommonTime Now
        {
            get { return s_Core.TimeProvider.GetApproximateCommonTime(); }
        }

        private static CommonTime After(CommonTime time, double seconds)
        {
            return new CommonTime(time.Ticks + (long)(seconds * TimeSpan.TicksPerSecond));
        }

        /// <summary>Logs items as the tracker does: each against its own time in common time.</summary>
        private static void Log(params IDataItem[] items)
        {
            Logger.Log(items.Select(i => (ILoggerDataItem)new LoggerDataItem(i, s_Core.TimeProvider.ConvertToCommonTime(i.TimeStamp))).ToList());
        }

        [TestMethod]
        public void SuccessiveReads_AnEventsRead_AndACsvExport_CompleteWithTheLoggedValues()
        {
            CommonTime from = After(Now, -1);
            var source = new DepthDeviceUID();
            Log(new DepthObs(new DepthObsUID(), source, null, null, PCInstrumentTime.Now, 101.5, true),
                new DepthObs(new DepthObsUID(), source, null, null, PCInstrumentTime.Now, 102.5, true));
            s_Core.GetEventManager().RaiseEvent(new Event(source, null, null, eEventType.warning, "Depth sensor 31 drifting", false));
            CommonTime to = After(Now, 5);
            var limits = new ReadDataLimits(from, to);

            // The write queue hands the items on in its own time: the first read is repeated until
            // they are there; each read must complete.
            Func<double[]> readDepths = () => LoggerCoreTests.Read(h => Logger.Read(DataItemType.DepthObs, source, null, null, limits, eDataRetrievalMethod.Full, 100, h))
                .Where(d => d.CommonTime >= from && d.CommonTime <= to).Select(d => ((DepthObs)d.DataItem).Depth).OrderBy(d => d).ToArray();
            Assert.IsTrue(FormDriver.PumpUntil(() => readDepths().Length == 2, 10000), "the logged depths are read back with their record times");
            CollectionAssert.AreEqual(new[] { 101.5, 102.5 }, readDepths(), "a second read");
            List<ILoggerDataItem> events = LoggerCoreTests.Read(h => Logger.ReadEvents(null, null, null, limits, eDataRetrievalMethod.Full, 100, h));
            Assert.IsTrue(events.Any(e => ((IEvent)e.DataItem).Message == "Depth sensor 31 drifting" && e.CommonTime >= from && e.CommonTime <= to), "the event is read back with its record time");

            string file = Path.Combine(Path.GetTempPath(), s_Job + "_Export.csv");
            Assert.IsTrue(LoggerCoreTests.Export(Logger, file, new List<DataItemType> { DataItemType.DepthObs, DataItemType.Event }, from, to) >= 3, "the export completes");
            string[] rows = File.ReadAllLines(file);
            CollectionAssert.IsSubsetOf(new[] { "101.5", "102.5" }, rows.Where(r => r.StartsWith("DepthObs,")).Select(r => r.Split(',').Reverse().ElementAt(1)).ToArray());
            Assert.IsTrue(rows.Any(r => r.StartsWith("Event,") && r.EndsWith(",warning,Depth sensor 31 drifting")));
            File.Delete(file);
        }

        [TestMethod]
        public void DeletingALogClosedBySwitchingToTheNext_DeletesItsFile()
        {
            // As the repository screen (LoggerMainForm) has the administrator do it.
            ILoggerAdmin admin = Logger.LoggerAdminInterface;
            IRepositoryDetails closing = Logger.LoggerRepositoryInterface.GetActiveRepository(eLogType.eDataLog);
            Assert.IsTrue(admin.CreateAndSwitchToNewRepository(), "the next log is made and used");
            Assert.AreNotEqual(closing.Name, Logger.LoggerRepositoryInterface.GetActiveRepository(eLogType.eDataLog).Name);
            IRepositoryDetails closed = admin.GetRepositoryDetails(eLogType.eDataLog).Single(r => r.Name == closing.Name);
            Assert.AreNotEqual(CommonTime.MinValue, closed.DTClosed, "the log is closed");
            string file = closed.PathName + ".db3";
            Assert.IsTrue(File.Exists(file));

            Assert.IsTrue(admin.DeleteRepository(closed), "the log is deleted");
            Assert.IsFalse(File.Exists(file), "its file is gone");
            Assert.IsFalse(admin.GetRepositoryDetails(eLogType.eDataLog).Any(r => r.Name == closed.Name));
        }

        [TestMethod]
        public void AnInformationEvent_IsListedByTheEventsViewer()
        {
            // A component's information event, raised before the viewer opens, so the viewer
            // finds it in the job's event log.
            var component = new DataObjectUID();
            s_Core.GetEventManager().Register(component, "Pump controller", "PMP",
                "<EventIDResFile><Events><Event><ID>101</ID><Type>information</Type><Msg>Pump {0} started</Msg></Event></Events></EventIDResFile>");
            s_Core.GetEventManager().RaiseEvent(new PhysicalObjectUID(), null, null, component, 101, new List<string> { "31" });

            var hub = new UISubscriptionHub { SystemManager = s_Core, SubscriptionControl = new SubscriptionControlDictionary() };
            using (var form = new EventsViewerForm())
            {
                form.Initialize(hub, s_Core, s_Core.TimeProvider);
                form.Size = new System.Drawing.Size(1280, 900);
                form.Show();
                EventsListView list = FormDriver.Field<EventsListView>(form, "m_EventsListView");
                Assert.IsTrue(FormDriver.PumpUntil(() => Enumerable.Range(0, list.VirtualListSize).Any(i => list.Items[i].SubItems[1].Text == "Pump 31 started"), 20000),
                              "the information event is listed");
                form.ThreadSafeClose();
            }
        }

        /// <summary>The logged time range, read as the verification tool reads it.</summary>
        private static Tuple<CommonTime, CommonTime> LoggedRange()
        {
            CommonTime from = CommonTime.MinValue, to = CommonTime.MaxValue;
            var done = new System.Threading.ManualResetEventSlim(false);
            Logger.ReadDateTimeRange(null, null, (sender, args) =>
            {
                foreach (ReceivedFromToDateTimeEventArgs r in args.OfType<ReceivedFromToDateTimeEventArgs>())
                {
                    from = r.From;
                    to = r.To;
                }
                done.Set();
            });
            done.Wait(2000);
            return Tuple.Create(from, to);
        }

        [TestMethod]
        public void TheVerificationToolsRead_ReturnsTheLegsItLogged()
        {
            // Two legs logged as the verification tool logs each while the job logs: a start
            // and a stop calibration event, stamped with the leg's times.
            Tuple<CommonTime, CommonTime> logged = null;
            Assert.IsTrue(FormDriver.PumpUntil(() => (logged = LoggedRange()).Item2 > logged.Item1, 10000), "the job is logging");
            long step = (logged.Item2.Ticks - logged.Item1.Ticks) / 5;
            var tool = new PhysicalObjectUID();
            var data = new List<ILoggerDataItem>();
            for (int i = 1; i <= 4; i++)
            {
                var time = new CommonTime(logged.Item1.Ticks + i * step);
                data.Add(new LoggerDataItem(new CalibrationEvent(tool, null, new AssociationUID(UIDType.UID_INVALID), s_Core.TimeProvider.ConvertToPCInstrumentTime(time),
                    i % 2 == 1 ? eCalibrationType.Verification_Start_Legtable_Data : eCalibrationType.Verification_Stop_Legtable_Data, i % 2 == 1 ? "[B1:42]" : "3"), time));
            }
            Logger.Log(data);

            // The read the tool makes (RetrieveAllFromToDateTimePairs): the logged time range, then
            // the calibration events over all logs within it.
            Func<List<ILoggerDataItem>> read = () =>
            {
                Tuple<CommonTime, CommonTime> range = LoggedRange();
                return LoggerCoreTests.Read(h => Logger.Read(DataItemType.CalibrationEvent, null, null, null, new ReadDataLimits(range.Item1, range.Item2, eDirection.Ascending, eLogType.eAllLogs, 0),
                                                              eDataRetrievalMethod.Full, 0, h))
                    .Where(i => i.DataItem.SourceUID.Value == tool.Value).ToList();
            };
            List<ILoggerDataItem> events = null;
            Assert.IsTrue(FormDriver.PumpUntil(() => (events = read()).Count == 4, 10000), "the legs' events are read back: " + events.Count);
            // The tool pairs them in time order, each stop with the start before it.
            CollectionAssert.AreEqual(new[] { "[B1:42]", "3", "[B1:42]", "3" }, events.OrderBy(e => e.CommonTime.Ticks).Select(e => ((CalibrationEvent)e.DataItem).Info).ToArray(),
                                      "each leg's start and stop");
        }
    }
}
