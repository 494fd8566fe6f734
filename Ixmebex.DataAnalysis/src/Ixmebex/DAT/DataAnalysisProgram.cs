/*
 * Start of the data-analysis program. It lists the jobs and archives found by AvailableData, takes
 * the job named by the first argument (or the most recently changed job), attaches that job's log
 * databases on the logger's SQL Server with DBManager, reads their details from the job file and
 * opens the travel-time plots over the time the repositories cover (the last hour when none could
 * be attached). A name holding a backslash is taken as the job file's full path, otherwise the
 * file is JobFolder\Name\Name.djf. The attached repositories are registered with the logger that
 * DBManager is given, and the tracker stand-in builds the frame and filter managers offline. The
 * alarm and event plot heads the plot window; the time window it shows once loaded is the one the
 * analysis graph proxy reads and the observation choice offers. The choice dialog and the graph
 * tool over that proxy open beside the plot window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.ApplicationSettings;
using Ixmebex.DAT.DatabaseManager;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UIControls;

namespace Ixmebex.DAT
{
    static class DataAnalysisProgram
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            TravelTimePlotForm form = Open(args);
            if (form != null)
            {
                Application.Run(form);
            }
        }

        /// <summary>
        /// Everything the start does up to running the plot window, which it returns (null when
        /// there is no job).
        /// </summary>
        internal static TravelTimePlotForm Open(string[] args)
        {
            AvailableData data = new AvailableData();
            List<IFileDetails> jobs = data.GetAvailableJobs();
            Console.WriteLine("Jobs in " + data.JobFolder + ":");
            foreach (IFileDetails job in jobs)
            {
                Console.WriteLine("  " + job.Name + "  " + job.LastModified + "  " + job.Description);
            }
            Console.WriteLine("Archives in " + data.ArchiveFolder + ":");
            foreach (IFileDetails archive in data.GetAvailableArchives())
            {
                Console.WriteLine("  " + archive.Name + "  " + archive.LastModified + "  " + archive.Description);
            }

            string jobName = args.Length > 0 ? args[0] : jobs.OrderByDescending(j => j.LastModified).Select(j => j.Name).FirstOrDefault();
            if (jobName == null)
            {
                Console.WriteLine("No job to analyse.");
                return null;
            }
            string jobFile = jobName.Contains('\\') ? jobName : data.JobFolder + @"\" + jobName + @"\" + jobName + ".djf";

            ApplicationSerializer settings = ApplicationSerializer.Open(true);
            Func<string, string> logger = name => settings != null ? settings.GetSettingsData("Logger", name) : string.Empty;
            LoggerCore loggerCore = new LoggerCore();
            DBManager dbManager = new DBManager(logger("Server"), logger("User"), logger("Password"), logger("SysAdminPwd"), loggerCore);

            DateTime to = DateTime.UtcNow;
            DateTime from = to.AddHours(-1);
            if (File.Exists(jobFile) && dbManager.LoadRepositories(new[] { jobFile }))
            {
                dbManager.LoadDatabaseProperties(File.ReadAllText(jobFile));
                dbManager.ReSortForLogger();
                List<IRepositoryDetails> repositories = dbManager.DataRepositoriesList;
                if (repositories.Count > 0)
                {
                    from = repositories.Min(r => r.DTOpened).DateTime;
                    DateTime closed = repositories.Max(r => r.DTClosed).DateTime;
                    to = closed > from ? closed : to;
                }
            }
            Console.WriteLine("Analysing " + jobFile + " from " + from + " to " + to);

            ITimeProvider timeProvider = new TimeProvider();
            DummyTracker tracker = new DummyTracker(new LevelledReaderWriterLockSlim(1.0, "NMath"), timeProvider) { LoggerInterface = loggerCore.LoggerInterface };
            IReferenceFrameManager rfm = tracker.ReferenceFrameManagerInterface;
            TravelTimePlotForm form = new TravelTimePlotForm(dbManager, timeProvider, from, to);

            AlarmsAndEventsTimePlotControl alarmsAndEvents = new AlarmsAndEventsTimePlotControl();
            form.ShowUserControlInContainerControl(alarmsAndEvents);
            alarmsAndEvents.AutoSize = false;
            alarmsAndEvents.Height = 240;
            alarmsAndEvents.Dock = DockStyle.Top;
            alarmsAndEvents.Initialise(dbManager, rfm, timeProvider);

            m_ObservationTimePlotChoiceForm choice = new m_ObservationTimePlotChoiceForm();
            choice.Initialise(loggerCore, rfm, from, to, timeProvider);
            AnalysisGraphToolSubscriptionProxy proxy = new AnalysisGraphToolSubscriptionProxy(tracker.FilterManagerInterface, null, rfm, loggerCore.LoggerInterface, timeProvider, from, to);
            LiveGraphTool graphTool = new LiveGraphTool();
            graphTool.Subscribe(proxy);
            alarmsAndEvents.DateTimeChanged += (s, e) =>
            {
                proxy.TimeFrom = alarmsAndEvents.EarliestTime;
                proxy.TimeTo = alarmsAndEvents.LatestTime;
                if (!choice.IsDisposed)
                {
                    choice.Initialise(loggerCore, rfm, alarmsAndEvents.EarliestTime, alarmsAndEvents.LatestTime, timeProvider);
                }
            };
            form.Shown += (s, e) =>
            {
                choice.Show(form);
                graphTool.Show(form);
            };
            return form;
        }
    }
}
