/*
 * Start of the data-analysis program. It lists the jobs and archives found by AvailableData, takes
 * the job named by the first argument (or the most recently changed job), attaches that job's log
 * databases on the logger's SQL Server with DBManager, reads their details from the job file and
 * opens the travel-time plots over the time the repositories cover (the last hour when none could
 * be attached). A name holding a backslash is taken as the job file's full path, otherwise the
 * file is JobFolder\Name\Name.djf.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.ApplicationSettings;
using Ixmebex.DAT.DatabaseManager;
using Ixmebex.NLogger.Repository;
using Ixmebex.SystemManager;
using Ixmebex.Time;

namespace Ixmebex.DAT
{
    static class DataAnalysisProgram
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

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
                return;
            }
            string jobFile = jobName.Contains('\\') ? jobName : data.JobFolder + @"\" + jobName + @"\" + jobName + ".djf";

            ApplicationSerializer settings = ApplicationSerializer.Open(true);
            Func<string, string> logger = name => settings != null ? settings.GetSettingsData("Logger", name) : string.Empty;
            DBManager dbManager = new DBManager(logger("Server"), logger("User"), logger("Password"), logger("SysAdminPwd"), null);

            DateTime to = DateTime.UtcNow;
            DateTime from = to.AddHours(-1);
            if (File.Exists(jobFile) && dbManager.LoadRepositories(new[] { jobFile }))
            {
                dbManager.LoadDatabaseProperties(File.ReadAllText(jobFile));
                List<IRepositoryDetails> repositories = dbManager.DataRepositoriesList;
                if (repositories.Count > 0)
                {
                    from = repositories.Min(r => r.DTOpened).DateTime;
                    DateTime closed = repositories.Max(r => r.DTClosed).DateTime;
                    to = closed > from ? closed : to;
                }
            }
            Console.WriteLine("Analysing " + jobFile + " from " + from + " to " + to);

            Application.Run(new TravelTimePlotForm(dbManager, new TimeProvider(), from, to));
        }
    }
}
