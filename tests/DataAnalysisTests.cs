/*
 * Data-analysis program: AvailableData lists the jobs and archives of the folders the
 * settings name and folds a job file's repository times into the job history; the travel-time
 * plot control hands observations to its plot controls through ChartPlot, publishes them and
 * filters the positions by solution; DBManager orders the database files by number. From the
 * program's start (DataAnalysisProgram): the alarm and event plot it puts in the plot window draws
 * what its reader hands it, naming originators from the start's frame manager; once loaded, the
 * plot's window is the one the observation choice offers the types of the start's logger from,
 * and the one the graph proxy reads; the graph tool lists the start's frames through that proxy.
 * The start lists and opens a job the main program's core saved, whose logs lie in its folder,
 * with the default folder settings and with JobFolder set to another folder.
 * SQL Server is not to be had, so the readers DBManager runs are not called (their results are
 * handed on as the reader hands them) and a job's log is a SQLite one; the WinForms controls run
 * under a display (xvfb).
 */
extern alias Charts;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Charts::Ixmebex.UIControls;
using Ixmebex;
using Ixmebex.AlarmModel;
using Ixmebex.DAT;
using Ixmebex.DAT.DatabaseManager;
using Ixmebex.DAT.TravelTimePlot;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Admin;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using LiveGraphTool = Ixmebex.UIControls.LiveGraphTool;

namespace Tests
{
    [TestClass]
    public class DataAnalysisTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Assembly Dat = typeof(TravelTimePlotForm).Assembly;
        private static readonly DateTime T0 = new DateTime(2024, 5, 1, 10, 0, 0);

        private string[] m_SettingsFiles;
        private byte[][] m_SavedSettings;
        private readonly List<string> m_Folders = new List<string>();

        [TestInitialize]
        public void SetUp()
        {
            string sSettingsFile = FolderHelper.GetPrivateFolderPath() + @"\Ixmebex\" + ProductSettings.InstallName + @"\Config\ApplicationSettings.xml";
            m_SettingsFiles = new[] { sSettingsFile, sSettingsFile + ".bak" };
            m_SavedSettings = m_SettingsFiles.Select(f => File.Exists(f) ? File.ReadAllBytes(f) : null).ToArray();
        }

        [TestCleanup]
        public void TearDown()
        {
            for (int i = 0; i < m_SettingsFiles.Length; i++)
            {
                if (m_SavedSettings[i] != null)
                    File.WriteAllBytes(m_SettingsFiles[i], m_SavedSettings[i]);
                else if (File.Exists(m_SettingsFiles[i]))
                    File.Delete(m_SettingsFiles[i]);
            }
            m_Folders.Where(Directory.Exists).ToList().ForEach(f => Directory.Delete(f, true));
        }

        private static object New(string type, params object[] args)
        {
            return Activator.CreateInstance(Dat.GetType(type, true), Any, null, args, null);
        }

        private static object Call(object owner, string method, params object[] args)
        {
            return owner.GetType().GetMethod(method, Any).Invoke(owner, args);
        }

        private static T Get<T>(object owner, string name)
        {
            PropertyInfo p = owner.GetType().GetProperty(name, Any);
            return (T)(p != null ? p.GetValue(owner) : owner.GetType().GetField(name, Any).GetValue(owner));
        }

        private static Mock<ITimeProvider> Time()
        {
            var time = new Mock<ITimeProvider>();
            time.Setup(t => t.ConvertToCommonTime(It.IsAny<InstrumentTime>())).Returns((InstrumentTime it) => new CommonTime(it.Ticks));
            return time;
        }

        private static InstrumentTime At(double seconds)
        {
            return new InstrumentTime(T0.AddSeconds(seconds).Ticks, 0);
        }

        /// <summary>
        /// Stores a folder setting so that AvailableData resolves it to a new folder: public-folder
        /// settings (jobs, archives) and private-folder settings (config) are relative to their root,
        /// which is empty under Mono.
        /// </summary>
        private string Folder(string setting, string root)
        {
            string folder = Path.Combine(root.Length > 0 ? root : Path.GetTempPath(), "DAT_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            m_Folders.Add(folder);
            Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false).SaveSettingsData("Paths", setting, folder.Substring(root.Length));
            return folder;
        }

        [TestMethod]
        public void AvailableData_ListsTheJobsAndArchivesOfTheSettingsFolders()
        {
            string jobs = Folder("JobFolder", FolderHelper.GetPublicFolderPath());
            string archives = Folder("ArchiveFolder", FolderHelper.GetPublicFolderPath());
            Directory.CreateDirectory(Path.Combine(jobs, "Survey1"));
            File.WriteAllText(Path.Combine(jobs, "Survey1", "Survey1.djf"), "<Job><JobDetails Description=\"North field\" /></Job>");
            File.WriteAllText(Path.Combine(jobs, "Notes.txt"), "not a job");
            Directory.CreateDirectory(Path.Combine(archives, "2024"));
            File.WriteAllText(Path.Combine(archives, "2024", "Survey1.jef"), "");
            File.WriteAllText(Path.Combine(archives, "Rig2.cef"), "");

            object data = New("Ixmebex.DAT.AvailableData");
            Assert.AreEqual(jobs, Get<string>(data, "JobFolder"));

            var jobList = (List<IFileDetails>)Call(data, "GetAvailableJobs");
            Assert.AreEqual(1, jobList.Count);
            Assert.AreEqual("Survey1", jobList[0].Name);
            Assert.AreEqual("North field", jobList[0].Description);

            // Configuration exports come first, then job exports, each described from its name.
            var archiveList = (List<IFileDetails>)Call(data, "GetAvailableArchives");
            CollectionAssert.AreEqual(new[] { "Rig2", "Survey1" }, archiveList.Select(a => a.Name).ToArray());
            CollectionAssert.AreEqual(new[] { "Configuration export file Rig2", "Job export file Survey1" }, archiveList.Select(a => a.Description).ToArray());
            Assert.AreEqual(3, ((List<string>)Call(data, "GetSupportedData")).Count);

            // A folder that is gone gives empty lists, not an exception.
            Directory.Delete(archives, true);
            Directory.Delete(jobs, true);
            Assert.AreEqual(0, ((List<IFileDetails>)Call(data, "GetAvailableArchives")).Count);
            Assert.AreEqual(0, ((List<IFileDetails>)Call(data, "GetAvailableJobs")).Count);
        }

        [TestMethod]
        public void AvailableData_JobHistoryTakesTheDataAndEventRangesFromTheJobFile()
        {
            string jobs = Folder("JobFolder", FolderHelper.GetPublicFolderPath());
            string config = Folder("ConfigFolder", FolderHelper.GetPrivateFolderPath());
            File.WriteAllText(Path.Combine(config, "JobInfo.xml"),
                "<JobInfo><JobHistory><Job JobName=\"Survey1\" Opened=\"2024-05-01T09:00:00Z\" Closed=\"2024-05-01T13:00:00Z\" /><Job Opened=\"2024-05-01T09:00:00Z\" /></JobHistory></JobInfo>");

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Job");
            doc.AppendChild(root);
            foreach (string list in new[] { "Repositories", "EventRepositories" })
            {
                XmlElement container = doc.CreateElement(list);
                root.AppendChild(container);
                XmlElement e = doc.CreateElement(typeof(RepositoryDetails).ToString());
                container.AppendChild(e);
                bool data = list == "Repositories";
                var repository = new RepositoryDetails
                {
                    Name = list,
                    LogType = data ? eLogType.eDataLog : eLogType.eEventLog,
                    DTOpened = new CommonTime(T0.AddHours(data ? 0 : -1)),
                    DTClosed = new CommonTime(T0.AddHours(data ? 1 : 2))
                };
                repository.Save(ref doc, ref e);
            }
            Directory.CreateDirectory(Path.Combine(jobs, "Survey1"));
            doc.Save(Path.Combine(jobs, "Survey1", "Survey1.djf"));

            object data2 = New("Ixmebex.DAT.AvailableData");
            var history = ((System.Collections.IEnumerable)Call(data2, "GetJobHistory", true)).Cast<object>().ToList();

            // The job without a name is skipped.
            Assert.AreEqual(1, history.Count);
            Assert.AreEqual("Survey1", Get<string>(history[0], "Name"));
            Assert.AreEqual(new DateTime(2024, 5, 1, 9, 0, 0), Get<CommonTime>(history[0], "Opened").DateTime);
            Assert.AreEqual(T0, Get<CommonTime>(history[0], "DataFrom").DateTime);
            Assert.AreEqual(T0.AddHours(1), Get<CommonTime>(history[0], "DataTo").DateTime);
            Assert.AreEqual(T0.AddHours(-1), Get<CommonTime>(history[0], "EventsFrom").DateTime);
            Assert.AreEqual(T0.AddHours(2), Get<CommonTime>(history[0], "EventsTo").DateTime);
        }

        private static Action<List<T>, Dictionary<string, RefFrameProperties>> Plotter<T>(TravelTimePlotControl control, string method)
        {
            return (Action<List<T>, Dictionary<string, RefFrameProperties>>)Delegate.CreateDelegate(
                typeof(Action<List<T>, Dictionary<string, RefFrameProperties>>), control, control.GetType().GetMethod(method, Any));
        }

        private static DATGridPositionObs Position(DeviceUID source, double seconds, double x, eFilterID filter)
        {
            return new DATGridPositionObs(source, At(seconds), 0, false, 0, false, 0, false, x, true, 2 * x, true, 0, false, 0.5, 0.5, null, filter);
        }

        [TestMethod]
        public void TravelTimePlotControl_PlotsObservationsOnItsControlsAndFiltersPositionsBySolution()
        {
            var beacon = new DeviceUID(1234);
            var names = new Dictionary<string, RefFrameProperties> { { beacon.ValueAsBase64String(), new RefFrameProperties("Beacon 1", Color.Red) } };
            var depths = Enumerable.Range(0, 3).Select(i => (IDepthObs)new DepthObs(new DepthObsUID(), beacon, null, null, At(i), 100.0 + i, true)).ToList();
            var attitudes = Enumerable.Range(0, 3).Select(i => (IPitchRollHeadingObs)new PitchRollHeadingObs(new PitchRollHeadingObsUID(), beacon, null, null, At(i), 1, true, 2, true, 90 + i, true)).ToList();
            var positions = new List<IDATGridPositionObs>
            {
                Position(beacon, 0, 10, eFilterID.Kalman), Position(beacon, 1, 11, eFilterID.Kalman),
                Position(beacon, 0, 20, eFilterID.LeastSquares), Position(beacon, 1, 21, eFilterID.LeastSquares)
            };
            var validity = new List<IObsValid> { new ObsValid(At(0), ObsType.DepthObs, true), new ObsValid(At(1), ObsType.DepthObs, false), new ObsValid(At(2), ObsType.DepthObs, true) };

            using (var form = new Form { Size = new Size(1300, 800) })
            {
                var control = new TravelTimePlotControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                form.Show();
                control.Initialise(null, Time().Object, T0, T0.AddMinutes(1));

                // As ReadData does for each data set: lists read on a worker thread go through
                // ChartPlot, which runs the plot method on the UI thread.
                OnWorker(() =>
                {
                    control.ChartPlot(positions, names, Plotter<IDATGridPositionObs>(control, "PlotGridPosition"));
                    control.ChartPlot(attitudes, names, Plotter<IPitchRollHeadingObs>(control, "PlotPRH"));
                    control.ChartPlot(depths, names, Plotter<IDepthObs>(control, "PlotDepth"));
                    control.ChartPlot(validity, names, Plotter<IObsValid>(control, "PlotObsValid"));
                });

                // ReadData's last step: every plot publishes what it received, then the solution
                // filter (Kalman is checked at start) is applied to the position plots.
                foreach (string plot in new[] { "m_TravelTimeJxJySeriesPlotControl", "m_GridPositionPlotControl", "m_UTMBeaconGridPositionPlotControl", "m_QBSumControl",
                    "m_JxJyPlotControl", "m_SigQualPlotControl", "m_PRHPlotControl", "m_DepthPlotControl", "m_LatLongPlotControl", "m_ObsValidPlotControl" })
                {
                    Call(Get<Control>(control, plot), "PublishPoints", control, null);
                }
                Call(control, "m_FilterBox_SelectedIndexChanged", control, EventArgs.Empty);
                Application.DoEvents();

                GraphingChannelWithDateTime depth = Get<ViewPortWithDateTime>(Get<Control>(control, "m_DepthPlotControl"), "m_ViewPortDepth").GetChannel("Beacon 1");
                Assert.AreEqual(3, depth.Count);
                Assert.AreEqual(102.0, depth[2].Y);
                GraphingChannelWithDateTime heading = Get<ViewPortWithDateTime>(Get<Control>(control, "m_PRHPlotControl"), "m_ViewPortHeading").GetChannel(beacon.ValueAsBase64String());
                Assert.IsNotNull(heading);

                ViewPortXY grid = Get<ViewPortXY>(Get<Control>(control, "m_GridPositionPlotControl"), "m_ViewPortGridPosition");
                Assert.AreEqual(2, grid.GetChannel("Beacon 1(K)").Count);
                Assert.IsTrue(grid.GetChannel("Beacon 1(K)").ChannelVisible);
                Assert.IsFalse(grid.GetChannel("Beacon 1(L)").ChannelVisible, "least squares is not checked");

                CheckedListBox filters = Get<CheckedListBox>(control, "m_FilterBox");
                filters.SetItemChecked(filters.Items.IndexOf("LSQ"), true);
                Call(control, "m_FilterBox_SelectedIndexChanged", control, EventArgs.Empty);
                Application.DoEvents();
                Assert.IsTrue(grid.GetChannel("Beacon 1(L)").ChannelVisible);
                Assert.AreEqual(21.0, grid.GetChannel("Beacon 1(L)")[1].X);
            }
        }

        /// <summary>
        /// Runs the data-analysis start up to its plot window, for a job that is not there (SQL
        /// Server is not to be had, so nothing could be attached either way), and shows the window
        /// with the two it opens beside it.
        /// </summary>
        private static TravelTimePlotForm Start()
        {
            var form = (TravelTimePlotForm)Dat.GetType("Ixmebex.DAT.DataAnalysisProgram", true).GetMethod("Open", Any).Invoke(null, new object[] { new[] { @"\DAT\NoJob\NoJob.djf" } });
            form.Show();
            Assert.IsTrue(FormDriver.PumpUntil(() => form.OwnedForms.Length == 2, 10000), "the choice dialog and the graph tool open");
            return form;
        }

        private static T Owned<T>(Form form)
        {
            return form.OwnedForms.OfType<T>().Single();
        }

        private static void OnWorker(Action action)
        {
            Exception failure = null;
            var worker = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            worker.Start();
            FormDriver.PumpUntil(() => !worker.IsAlive, 20000);
            Assert.IsNull(failure, failure?.ToString());
        }

        /// <summary>
        /// The alarm and event plot's reader, as Initialise starts it once repositories are
        /// attached: the start's DBManager reads SQL Server, which is not here, so it is given no
        /// database to read (as LoadRepositories leaves it when none attach), its reads bring
        /// nothing and all is loaded. The records those reads return are then handed on as the
        /// reader hands them, through Invoke onto the UI thread.
        /// </summary>
        private static AlarmsAndEventsTimePlotControl PlotAlarmsAndEvents(TravelTimePlotForm form, List<IEvent> events, List<IAlarm> alarms)
        {
            var plot = FormDriver.AllControls(form).OfType<AlarmsAndEventsTimePlotControl>().Single();
            object db = Get<IDBManager>(plot, "m_DBManager");
            db.GetType().GetField("m_RepositoryList", Any).SetValue(db, new List<IRepositoryDetails>());
            OnWorker(() => Call(plot, "ReadDecimatedDataFromLoggerThread", (object)null));
            Assert.IsTrue(plot.Initialised);
            plot.GetType().GetField("m_EventRecords", Any).SetValue(plot, events);
            plot.GetType().GetField("m_AlarmRecords", Any).SetValue(plot, alarms);
            OnWorker(() => plot.Invoke((Action)(() => Call(plot, "ReadAndPlot"))));
            return plot;
        }

        /// <summary>
        /// A job's log as the main program's logger leaves it, a SQLite repository holding the
        /// records, open from an hour before T0 to an hour after; with its statistics, as the
        /// DBManager's properties load gives them.
        /// </summary>
        private IRepositoryDetails LoggedRepository(params ILoggerDataItem[] records)
        {
            string folder = Path.Combine(Path.GetTempPath(), "DAT_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            m_Folders.Add(folder);
            IRepositoryDetails rep = new RepositoryDetails("Job", "Job_1", folder, eLogType.eDataLog, eRepositoryType.SQLite) { Index = 1 };
            var admin = new RepositoryAdmin(eRepositoryType.SQLite);
            Assert.IsTrue(admin.CreateRepositoryFile(rep, true));
            var writer = new LoggerCore();
            ILoggerRepository repository = writer.LoggerInterface.LoggerRepositoryInterface;
            rep.DTOpened = new CommonTime(T0.AddHours(-1));
            Assert.IsTrue(repository.AddRepository(rep, false) && repository.SetActiveRepository(rep) && repository.StartLogging());
            writer.LoggerInterface.Log(records.ToList());

            IRepositoryDetails logged = new RepositoryDetails("Job", "Job_1", folder, eLogType.eDataLog, eRepositoryType.SQLite)
            {
                Index = 1, DTOpened = new CommonTime(T0.AddHours(-1)), DTClosed = new CommonTime(T0.AddHours(1))
            };
            // The write queue reaches the tables a moment later; stopping writes out what has.
            Assert.IsTrue(FormDriver.PumpUntil(() => repository.StopLogging() && admin.GetDatabaseStatistics(ref logged)
                && logged.Statistics.NonAcousticObsCount == records.Length, 10000), "records written");
            writer.Close();
            return logged;
        }

        private static ILoggerDataItem Logged(IDataItem item)
        {
            return new LoggerDataItem(item, new CommonTime(item.TimeStamp.Ticks));
        }

        [TestMethod]
        public void Start_AlarmsAndEventsPlotDrawsWhatItsReaderHandsIt_NamingOriginatorsFromTheStartsFrames()
        {
            using (TravelTimePlotForm form = Start())
            {
                var plot = FormDriver.AllControls(form).OfType<AlarmsAndEventsTimePlotControl>().Single();
                var view = Get<AlarmsAndEventsView>(plot, "m_AlarmsAndEventsViewUserControl");
                Assert.AreEqual("Loading data...", view.LoadTextBox, "nothing was attached, so no read started");

                // The frame manager the graph proxy serves is the one the plot names originators from.
                var proxy = Get<AnalysisGraphToolSubscriptionProxy>(Owned<LiveGraphTool>(form), "m_iSP");
                ReferenceFrameUID vessel = proxy.CreateReferenceFrame(null, typeof(ShipReferenceFrameUID));
                var events = new List<IEvent>
                {
                    new Event(new DeviceUID(1), null, null, At(30), eEventType.warning, 17, "Pump slow"),
                    new Event(new DeviceUID(1), null, null, new InstrumentTime(0, 0), eEventType.alarm, 18, "no time"),
                    new Event(new DeviceUID(1), null, null, At(10), eEventType.information, 19, "Started")
                };
                var alarms = new List<IAlarm> { new Alarm(new DeviceUID(2), null, null, 42, vessel, null, At(20), eSeverity.Critical, "Pressure high", "", "") };
                PlotAlarmsAndEvents(form, events, alarms);

                Assert.AreEqual("All data has been loaded.", view.LoadTextBox);
                // The record without a time is dropped; the rest are plotted in time order at
                // their event type and severity.
                CollectionAssert.AreEqual(new[] { "Started", "Pump slow" }, view.EventsPlottedList.Select(e => e.Message).ToArray());
                GraphingChannelWithDateTime plotted = Get<ViewPortWithDateTime>(view, "m_ViewPort").GetChannel("Events");
                Assert.AreEqual((double)eEventType.warning, plotted[1].Y);
                GraphingChannelWithDateTime alarm = Get<ViewPortWithDateTime>(view, "m_ViewPort").GetChannel("Alarms");
                Assert.AreEqual((double)eSeverity.Critical, alarm[0].Y);
                StringAssert.Contains(alarm[0].Status, "Pressure high (" + proxy.GetReferenceFrameName(vessel) + ")");
                Assert.IsTrue(plot.EarliestTime <= T0.AddSeconds(10) && plot.LatestTime >= T0.AddSeconds(30));
            }
        }

        [TestMethod]
        public void Start_AlarmsAndEventsPlotWhoseReadFails_SaysSoAndIsNotLoaded()
        {
            using (TravelTimePlotForm form = Start())
            {
                // The start attached no job, so its DBManager's reads throw.
                var plot = FormDriver.AllControls(form).OfType<AlarmsAndEventsTimePlotControl>().Single();
                OnWorker(() => Call(plot, "ReadDecimatedDataFromLoggerThread", (object)null));
                Assert.AreEqual("Data retrieval cancelled.", Get<AlarmsAndEventsView>(plot, "m_AlarmsAndEventsViewUserControl").LoadTextBox);
                Assert.IsFalse(plot.Initialised);
            }
        }

        [TestMethod]
        public void Start_ObservationChoiceOffersTheTypesTheStartsLoggerHoldsForTheAlarmPlotsWindow()
        {
            using (TravelTimePlotForm form = Start())
            {
                ComboBox types = Get<ComboBox>(Owned<m_ObservationTimePlotChoiceForm>(form), "m_comboYObservation");
                CollectionAssert.AreEqual(new[] { "Time" }, types.Items.Cast<string>().ToArray(), "the start's logger holds no log yet");

                // What the start's properties load leaves for an attached job log (SQL Server is
                // not here, so a SQLite one), registered with the start's logger as the start does.
                var depths = new[] { 15, 25 }.Select(s => Logged(new DepthObs(new DepthObsUID(), new DeviceUID(7), null, null, At(s), 100.0 + s, true)));
                var db = Get<IDBManager>(FormDriver.AllControls(form).OfType<AlarmsAndEventsTimePlotControl>().Single(), "m_DBManager");
                db.DataRepositoriesList.Add(LoggedRepository(depths.ToArray()));
                db.ReSortForLogger();
                CollectionAssert.AreEqual(new[] { "Time" }, types.Items.Cast<string>().ToArray());

                // Once the alarm plot has its records, its window is the one the choice offers from.
                PlotAlarmsAndEvents(form, EventsAt(10, 30), new List<IAlarm>());
                CollectionAssert.AreEqual(new[] { "Depth", "Time" }, types.Items.Cast<string>().ToArray());
                // A window the log does not cover offers none of its types.
                PlotAlarmsAndEvents(form, EventsAt(-7200, 7200), new List<IAlarm>());
                CollectionAssert.AreEqual(new[] { "Time" }, types.Items.Cast<string>().ToArray());
            }
        }

        [TestMethod]
        public void Start_GraphToolListsTheStartsFramesThroughTheGraphProxy_WhichReadsTheAlarmPlotsWindow()
        {
            using (TravelTimePlotForm form = Start())
            {
                LiveGraphTool graphs = Owned<LiveGraphTool>(form);
                var proxy = Get<AnalysisGraphToolSubscriptionProxy>(graphs, "m_iSP");
                var tree = (Ixmebex.UIControls.JobTreeView)graphs.Controls.Find("m_JobTree", true).Single();

                // As the job tree's own Add Vessel does; the frame manager's change reaches the tree
                // through the proxy.
                ReferenceFrameUID vessel = proxy.CreateReferenceFrame(null, typeof(ShipReferenceFrameUID));
                Assert.IsTrue(FormDriver.PumpUntil(() => { tree.SetSelectedNode(vessel); return vessel.Equals(tree.GetSelectedNode()); }, 10000), "the new vessel is in the graph tool's tree");

                var plot = PlotAlarmsAndEvents(form, EventsAt(10, 30), new List<IAlarm>());
                Assert.AreEqual(plot.EarliestTime, proxy.TimeFrom);
                Assert.AreEqual(plot.LatestTime, proxy.TimeTo);
            }
        }

        /// <summary>
        /// A job the main program's core saves (logger on SQLite), with the default folder settings
        /// and then with JobFolder naming another folder under the public one: the logger keeps its
        /// logs in its folder, and the start lists it and opens it by name. The job folder lies on
        /// the system drive, so no disk monitor but that drive's fails to start (under Mono, which
        /// has no drive letter and no WMI, that one fails "on .").
        /// </summary>
        [TestMethod]
        public void Start_ListsAndOpensAJobTheCoreSaved_WhoseLogsLieInItsFolder()
        {
            m_SettingsFiles.Where(File.Exists).ToList().ForEach(File.Delete); // as installed: the defaults
            foreach (string setting in new[] { null, @"\DAT_" + Guid.NewGuid().ToString("N") })
            {
                if (setting != null)
                {
                    m_Folders.Add(FolderHelper.GetPublicFolderPath() + setting);
                    Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false).SaveSettingsData("Paths", "JobFolder", setting);
                }
                string job = "DatJob" + Guid.NewGuid().ToString("N").Substring(0, 8);
                m_Folders.Add(FolderHelper.GetPublicFolderPath() + @"\Ixmebex\Jobs\" + job); // the reference frames' RPS logs stay in the default folder
                string jobs = FolderHelper.GetPublicFolderPath() + (setting ?? @"\Ixmebex\Jobs");
                SystemManagerCore core = LoggerJobTests.StartOnSqlite(job, out byte[] saved, out string logFolder);
                try
                {
                    Assert.IsTrue(((JobFileManager)((ISystemManagerCore)core).GetJobFileManager()).SaveJob(false));
                    Assert.AreEqual(jobs + @"\" + job, logFolder, "the logger keeps the job's logs in its folder");
                    Assert.AreEqual(1, Directory.GetFiles(logFolder + @"\LogFiles", "*.db3").Length);
                    string events = logFolder + @"\LogFiles\" + job + "Events_1.csv";
                    Assert.IsTrue(FormDriver.PumpUntil(() => File.ReadAllText(events).Contains("Started logging to " + job + "CalibrationEvents_1"), 10000));
                    string systemDrive = Environment.SystemDirectory.Substring(0, Environment.SystemDirectory.IndexOf(':') + 1);
                    Assert.IsTrue(File.ReadAllLines(events).Where(l => l.Contains("Failed to start disk space monitor")).All(l => l.EndsWith(" on " + systemDrive + ".")));

                    var output = new StringWriter();
                    TextWriter console = Console.Out;
                    Console.SetOut(output);
                    TravelTimePlotForm form = null;
                    try
                    {
                        // No SQL Server log is there to attach: its message box is answered.
                        FormDriver.Answering(f => DialogResult.OK, () => form = (TravelTimePlotForm)Dat.GetType("Ixmebex.DAT.DataAnalysisProgram", true).GetMethod("Open", Any).Invoke(null, new object[] { new[] { job } }));
                    }
                    finally
                    {
                        Console.SetOut(console);
                    }
                    using (form)
                    {
                        Assert.IsNotNull(form, "the travel-time window opens");
                        StringAssert.Contains(output.ToString(), "Jobs in " + jobs + ":");
                        StringAssert.Contains(output.ToString(), Environment.NewLine + "  " + job + "  ", "listed");
                        StringAssert.Contains(output.ToString(), "Analysing " + jobs + @"\" + job + @"\" + job + ".djf from ", "opened by name");
                    }
                }
                finally
                {
                    LoggerJobTests.ShutDown(core, job, logFolder, saved);
                }
            }
        }

        private static List<IEvent> EventsAt(params double[] seconds)
        {
            return seconds.Select(s => (IEvent)new Event(new DeviceUID(1), null, null, At(s), eEventType.information, 19, "Started")).ToList();
        }

        [TestMethod]
        public void DBManager_OrdersTheDatabaseFilesByNumberAndRefusesAnEmptyList()
        {
            object db = New("Ixmebex.DAT.DatabaseManager.DBManager", ".\\INST", "user", "pwd", "", null);
            string folder = Path.Combine(Path.GetTempPath(), "LogFiles");
            var ordered = (List<string>)Call(db, "GetMDFFilesinOrder", (object)new[] { "Job_10_Data.mdf", "Job_2_Data.mdf", "Job_1_Data.mdf" }.Select(f => Path.Combine(folder, f)).ToArray());
            CollectionAssert.AreEqual(new[] { "Job_1_Data.mdf", "Job_2_Data.mdf", "Job_10_Data.mdf" }, ordered.Select(Path.GetFileName).ToArray());

            Assert.IsFalse((bool)Call(db, "LoadRepositories", (object)new string[0]));
            Assert.IsNull(Get<List<IRepositoryDetails>>(db, "RepositoryList"));
        }
    }
}
