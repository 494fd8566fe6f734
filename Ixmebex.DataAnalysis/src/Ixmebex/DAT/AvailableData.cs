/*
 * Finds the data the dashboard can open: job files (*.djf) under the job folder, and configuration
 * (*.cef) and job (*.jef) export archives under the archive folder, all searched recursively. The
 * constructor works out the job, archive and config folders once from application settings, and
 * every other method reads only those three fields. If the settings fail to open, the folders stay
 * empty and the results come back empty or null. Job history comes from JobInfo.xml in the config
 * folder. On request, GetJobRepositoryDetails then reads each named job's .djf file and folds its
 * repository open and close times into data and event ranges on the history entries.
 */
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System;
using System.Linq;

using Ixmebex.Helpers;
using Ixmebex.SystemManager;
using Ixmebex.NLogger.Repository;
using Ixmebex.ApplicationSettings;

namespace Ixmebex.DAT
{
    /// <summary>
    /// A class which used to report data that is available
    /// TO the DAT.  This may mean Job files or
    /// Archive Files that exist.  At this time
    /// we don't include LoggerCore(s) as data that
    /// is available to the DAT
    /// </summary>
    class AvailableData : IAvailableData
    {
        /// <summary>
        /// All three folders are set only in the constructor and never changed afterwards. They
        /// remain empty strings when the application settings cannot be opened.
        /// </summary>
        private string m_JobFolder = string.Empty;
        private string m_ArchiveFolder = string.Empty;
        /// <summary>
        /// Used only to find JobInfo.xml when building the job history.
        /// </summary>
        private string m_ConfigFolder = string.Empty;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public AvailableData()
        {
            // Read all default logging locations from ApplicationSettings

            ApplicationSerializer settings = ApplicationSettings.ApplicationSerializer.Open(false);
            // When the settings cannot be opened, all three folders stay empty. GetAvailableJobs
            // and GetAvailableArchives then fail their Directory.Exists checks and return empty
            // lists.
            if (settings != null)
            {
                // A value containing a drive root (:\) or a UNC prefix (\\) is taken as an
                // absolute path, so D:\Jobs is used as is. Any other value is appended exactly as
                // written to the public folder path, with no separator added between them.
                string sPathName = settings.GetSettingsData("Paths", "JobFolder");

                // This check is not valid when developing if the pathname does not start with the root name
                if (sPathName.Contains(":\\") || sPathName.Contains("\\\\"))
                {
                    m_JobFolder = sPathName;
                }
                else
                {
                    m_JobFolder = FolderHelper.GetPublicFolderPath();
                    m_JobFolder += sPathName;
                }

                // Build the archive folder path
                sPathName = settings.GetSettingsData("Paths", "ArchiveFolder");
                // Same absolute-or-relative rule as the job folder, and also rooted in the public
                // folder.
                if (sPathName.Contains(":\\") || sPathName.Contains("\\\\"))
                {
                    m_ArchiveFolder = sPathName;
                }
                else
                {
                    m_ArchiveFolder = FolderHelper.GetPublicFolderPath();
                    m_ArchiveFolder += sPathName;
                }

                // Need config folder for DATLoggerApp
                sPathName = settings.GetSettingsData("Paths", "ConfigFolder");
                if (sPathName.Contains(":\\") || sPathName.Contains("\\\\"))
                {
                    m_ConfigFolder = sPathName;
                }
                else
                {
                    // Unlike the job and archive folders, a relative config path is rooted in the
                    // private folder rather than the public one.
                    m_ConfigFolder = FolderHelper.GetPrivateFolderPath();
                    m_ConfigFolder += sPathName;
                }
            }
        }

        #endregion

        #region IAvailableData Members

        /// <summary>
        /// A method which returns all available job files
        /// that the DAT can use
        /// </summary>
        /// <returns></returns>
        public virtual List<IFileDetails> GetAvailableJobs()
        {
            // Filled as each file is read, so if a later file throws, the jobs already added are
            // still returned.
            List<IFileDetails> availJobs = new List<IFileDetails>();
            try
            {
                // A missing or unset job folder gives an empty list instead of an exception.
                if (Directory.Exists(m_JobFolder))
                {
                    string sFilter = "*.djf";

                    // Searches all subfolders too, so job files kept at JobFolder\Name\Name.djf,
                    // the layout GetJobRepositoryDetails expects, are found.
                    string[] fileNames = Directory.GetFiles(m_JobFolder, sFilter, SearchOption.AllDirectories);
                    foreach (string file in fileNames)
                    {
                        // The listed name is the file name without .djf, so
                        // ...\Survey1\Survey1.djf is listed as Survey1. The timestamp is the
                        // file's last write time in local time.
                        string sName = Path.GetFileNameWithoutExtension(file);
                        DateTime dt = File.GetLastWriteTime(file);

                        // Get description of job from the Job
                        string sDescription;
                        try
                        {
                            sDescription = GetJobDescriptionFromJobFile(file);
                        }
                        catch (Exception ex)
                        {
                            // A file that cannot be read is logged and left out, and the files
                            // after it are still listed.
                            WindowsEvent.Log(ex, "", 111001);
                            continue;
                        }

                        // Each job file is fully parsed as XML to get its description.
                        IFileDetails jobDetails = new JobDetails(sName, sDescription, string.Empty, dt);
                        availJobs.Add(jobDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged with code 111001 rather than rethrown, so the caller sees
                // only a shorter list.
                WindowsEvent.Log(ex, "", 111001);
            }

            return availJobs;
        }

        /// <summary>
        /// A method which returns all available archive files
        /// that the DAT can use
        /// </summary>
        /// <returns></returns>
        public virtual List<IFileDetails> GetAvailableArchives()
        {
            // Configuration exports come first in the list, then job exports. Each entry is named
            // by its file name without extension.
            List<IFileDetails> exportData = new List<IFileDetails>();
            try
            {
                // Both helpers below search the archive folder without checking it exists. This
                // check turns a missing folder into an empty list.
                if (Directory.Exists(m_ArchiveFolder))
                {
                    List<string> exports = GetAvailableConfigurationExportFiles();
                    List<string> imports = GetAvailbleJobExportFiles();

                    // Export files
                    foreach (string file in exports)
                    {
                        string sName = Path.GetFileNameWithoutExtension(file);
                        DateTime dt = File.GetLastWriteTime(file);
                        // No archive content is read. The description comes from the name alone,
                        // so Rig2.cef becomes "Configuration export file Rig2".
                        string sDescription = "Configuration export file " + sName;

                        IFileDetails jobDetails = new JobDetails(sName, sDescription, string.Empty, dt);
                        exportData.Add(jobDetails);
                    }

                    // Import files
                    foreach (string file in imports)
                    {
                        string sName = Path.GetFileNameWithoutExtension(file);
                        DateTime dt = File.GetLastWriteTime(file);
                        string sDescription = "Job export file " + sName;

                        IFileDetails jobDetails = new JobDetails(sName, sDescription, string.Empty, dt);
                        exportData.Add(jobDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while listing or timestamping is logged with code 111002, and the
                // entries gathered so far are returned.
                WindowsEvent.Log(ex, "", 111002);
            }

            return exportData;
        }

        /// <summary>
        /// Returns the available configuration export files at the specified location
        /// </summary>
        public virtual List<string> GetAvailableConfigurationExportFiles()
        {
            // Returns full paths from a recursive *.cef search of the archive folder. The folder
            // must exist, because Directory.GetFiles throws DirectoryNotFoundException otherwise
            // and nothing here catches it.
            List<string> exportFiles = null;

            // Walk through the archive path and collect all configuration export files
            string[] fileNames = Directory.GetFiles(m_ArchiveFolder, "*.cef", System.IO.SearchOption.AllDirectories);
            if (fileNames != null)
            {
                exportFiles = new List<string>();
                exportFiles.AddRange(fileNames);
            }
            return exportFiles;
        }

        /// <summary>
        /// Get availble job export files
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetAvailbleJobExportFiles()
        {
            // Same as the configuration search but for *.jef job export files, with the same need
            // for the archive folder to exist.
            List<string> exportFiles = null;

            // Walk through the archive path and collect all job export files
            string[] fileNames = Directory.GetFiles(m_ArchiveFolder, "*.jef", System.IO.SearchOption.AllDirectories);
            if (fileNames != null)
            {
                exportFiles = new List<string>();
                exportFiles.AddRange(fileNames);
            }
            return exportFiles;
        }

        /// <summary>
        /// Wrapper function to retrieve all supported data to include
        /// job, and archives
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetSupportedData()
        {
            // Collects full paths in this order: all .djf files under the job folder, then all
            // .cef files and then all .jef files under the archive folder. Both folders must
            // exist, since none of these searches is checked or caught.
            List<string> allSupportedData = null;

            //Check the job file path first
            string[] fileNames = Directory.GetFiles(m_JobFolder, "*.djf", System.IO.SearchOption.AllDirectories);
            if (fileNames != null)
            {
                allSupportedData = new List<string>();
                allSupportedData.AddRange(fileNames);
            }

            // Check the archive file path
            fileNames = Directory.GetFiles(m_ArchiveFolder, "*.cef", System.IO.SearchOption.AllDirectories);
            if (fileNames != null)
            {
                if (allSupportedData == null)
                {
                    allSupportedData = new List<string>();
                }
                allSupportedData.AddRange(fileNames);
            }

            // Check the import archive file path
            fileNames = Directory.GetFiles(m_ArchiveFolder, "*.jef", System.IO.SearchOption.AllDirectories);
            if (fileNames != null)
            {
                if (allSupportedData == null)
                {
                    allSupportedData = new List<string>();
                }
                allSupportedData.AddRange(fileNames);
            }

            return allSupportedData;
        }

        /// <summary>
        /// A function to return a full job history of all the jobs that have been
        /// run on the system.  This is based on the JobName and opened/closed times
        /// WITHIN the XML file.  This is not based on the Opened/Closed attributes
        /// on the file
        /// </summary>
        /// <param name="bIncludeLoggedDataRange"></param>
        /// <returns></returns>
        public virtual List<JobHistory> GetJobHistory(bool bIncludeLoggedDataRange)
        {
            // Stays null when JobInfo.xml is missing, unreadable or has no named jobs. Callers
            // must therefore handle a null result, and the range step below then does nothing.
            List<JobHistory> jobHistory = null;

            //
            // Read the xml document that holds the formal job history in it
            //
            string sFullFileName = string.Empty;
            if (!string.IsNullOrEmpty(m_ConfigFolder))
            {
                // The history file is always JobInfo.xml directly inside the config folder.
                sFullFileName = m_ConfigFolder + @"\JobInfo.xml";
            }

            if (!string.IsNullOrEmpty(sFullFileName))
            {
                if (File.Exists(sFullFileName))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    try
                    {
                        xmlDoc.Load(sFullFileName);
                        // The document is used only if it has a JobHistory element under a JobInfo
                        // element. The Job elements are then gathered from anywhere in the
                        // document, not only from under JobHistory.
                        if (xmlDoc.SelectSingleNode("//JobInfo//JobHistory") != null)
                        {
                            XmlNodeList nodes = xmlDoc.GetElementsByTagName("Job");
                            if (nodes != null && nodes.Count > 0)
                            {
                                foreach (XmlNode node in nodes)
                                {
                                    string sName = string.Empty;
                                    // A missing Opened or Closed attribute leaves that time at
                                    // CommonTime.MinValue, which the range step treats as unset.
                                    CommonTime opened = CommonTime.MinValue;
                                    CommonTime closed = CommonTime.MinValue;

                                    XmlAttribute jobAttribute = node.Attributes["JobName"];
                                    XmlAttribute opendAttribute = node.Attributes["Opened"];
                                    XmlAttribute closedAttribute = node.Attributes["Closed"];

                                    if (jobAttribute != null)
                                    {
                                        sName = jobAttribute.Value;
                                    }

                                    if (opendAttribute != null)
                                    {
                                        // If CommonTime.Parse rejects a value, it throws to the
                                        // outer catch and the whole read ends. Jobs added before
                                        // that point are kept and the later ones are dropped.
                                        opened = CommonTime.Parse(opendAttribute.Value);
                                    }

                                    if (closedAttribute != null)
                                    {
                                        closed = CommonTime.Parse(closedAttribute.Value);
                                    }

                                    // Job elements with no JobName are skipped. Repeated names
                                    // each get their own entry.
                                    if (!string.IsNullOrEmpty(sName))
                                    {
                                        if (jobHistory == null)
                                        {
                                            jobHistory = new List<JobHistory>();
                                        }

                                        try
                                        {
                                            // Only a failure in the JobHistory constructor is
                                            // caught here, so one bad entry is traced and skipped
                                            // without stopping the loop.
                                            jobHistory.Add(new JobHistory(sName, opened, closed));
                                        }
                                        catch (Exception ex)
                                        {
                                            Trace.WriteLine(string.Format("Error added JobHistory. Info:-  {0}", ex.ToString()));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(string.Format("Error retrieving JobHistory. Info:-  {0}", ex.ToString()));
                    }
                }
            }

            // Build the range the logged data was available for the job
            if (bIncludeLoggedDataRange)
            {
                // Names are de-duplicated so each job file is parsed once, even when the history
                // holds several entries for the same job.
                List<string> jobs = new List<string>();

                //
                // First contruct a list of all jobs to search for
                //
                if (jobHistory != null)
                {
                    foreach (JobHistory history in jobHistory)
                    {
                        if (!jobs.Contains(history.Name))
                        {
                            jobs.Add(history.Name);
                        }
                    }
                }

                //
                //  Now retrieve all job details for each one
                //
                try
                {
                    foreach (string job in jobs)
                    {
                        List<IRepositoryDetails> repositorieDetails = null;
                        // eAll reads the data, event and calibration event repositories from the
                        // job file. A missing or unreadable job file gives null, and that job's
                        // entries get no ranges from this pass; the jobs after it still do.
                        try
                        {
                            repositorieDetails = GetJobRepositoryDetails(job, eLogType.eAllLogs);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex.ToString());
                        }
                        if (repositorieDetails != null)
                        {
                            // Set some defaults for the times need for this job
                            CommonTime dFrom = CommonTime.MaxValue;
                            CommonTime dTo = CommonTime.MinValue;
                            CommonTime evFrom = CommonTime.MaxValue;
                            CommonTime evTo = CommonTime.MinValue;
                            CommonTime calFrom = CommonTime.MaxValue;
                            CommonTime calTo = CommonTime.MinValue;

                            //
                            // Run through the details and get the range it was opened and closed for 
                            // recordings and events
                            //
                            foreach (IRepositoryDetails repo in repositorieDetails)
                            {
                                // Repositories that were never opened are ignored. One with no
                                // close time is treated as still open: its close is set to
                                // MaxValue, and this change is written to the repository object
                                // itself.
                                if (repo.DTOpened != CommonTime.MinValue)
                                {
                                    if (repo.DTClosed == CommonTime.MinValue)
                                    {
                                        repo.DTClosed = CommonTime.MaxValue;
                                    }

                                    // This is data recording
                                    if (repo.LogType == eLogType.eDataLog)
                                    {
                                        // Example: data repositories open from 10:00 to 11:00,
                                        // plus one opened at 12:00 and never closed, give DataFrom
                                        // 10:00 and DataTo MaxValue.
                                        if (repo.DTOpened < dFrom)
                                        {
                                            dFrom = repo.DTOpened;
                                        }

                                        if (repo.DTClosed > dTo)
                                        {
                                            dTo = repo.DTClosed;
                                        }
                                    }
                                    else if (repo.LogType == eLogType.eEventLog)
                                    {
                                        // Event repositories are folded into their own range the
                                        // same way, separately from data recordings.
                                        if (repo.DTOpened < evFrom)
                                        {
                                            evFrom = repo.DTOpened;
                                        }

                                        if (repo.DTClosed > evTo)
                                        {
                                            evTo = repo.DTClosed;
                                        }
                                    }
                                    else if (repo.LogType == eLogType.eCalEventLog)
                                    {
                                        if (repo.DTOpened < calFrom)
                                        {
                                            calFrom = repo.DTOpened;
                                        }

                                        if (repo.DTClosed > calTo)
                                        {
                                            calTo = repo.DTClosed;
                                        }
                                    }
                                }
                            }

                            //
                            // Now assign the details back to the job history
                            // based on the job name
                            //
                            foreach (JobHistory history in jobHistory)
                            {
                                // Every history entry with this name gets the same data and event
                                // ranges, because the ranges are gathered per job file and not per
                                // entry.
                                if (history.Name == job)
                                {
                                    history.DataFrom = dFrom;
                                    history.DataTo = dTo;
                                    history.EventsFrom = evFrom;
                                    history.EventsTo = evTo;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any other error here stops the range pass for all remaining jobs. Entries
                    // not yet reached get no ranges, and the history is still returned.
                    Trace.WriteLine(ex.ToString());
                }
            }

            return jobHistory;
        }

        /// <summary>
        /// Retrieves all repository entries where the file exists and is supported by NLogger
        /// </summary>
        /// <param name="sJobName"></param>
        /// <param name="eType"></param>
        /// <returns>List of IRepositoryDetail</returns>
        public List<IRepositoryDetails> GetJobRepositoryDetails(string sJobName, eLogType eType)
        {
            // Stays null, not an empty list, when the job file does not exist or has no matching
            // repository entries.
            List<IRepositoryDetails> repoDetails = null; // List

            string sFullFileName = string.Empty;
            // A name containing a backslash is taken as a full file path. Otherwise the file is
            // looked for at JobFolder\Name\Name.djf, with the folder named without the .djf
            // extension. So Survey1 and Survey1.djf both resolve to
            // JobFolder\Survey1\Survey1.djf.
            if(sJobName.Contains('\\'))
            {
                // Contains a path separator, hence treated as a fully qualified filename
                sFullFileName = sJobName;
            }
            else if(sJobName.Contains(".djf"))
            {
                sFullFileName = m_JobFolder + @"\" + Path.GetFileNameWithoutExtension(sJobName) + @"\" + sJobName;
            }
            else
            {
                sFullFileName = m_JobFolder + @"\" + sJobName + @"\" + sJobName + ".djf";
            }

            if (File.Exists(sFullFileName))
            {
                XmlDocument xDoc = new XmlDocument();
                // This load is not inside a try, so a file that is not well-formed XML throws to
                // the caller.
                xDoc.Load(sFullFileName);

                // Each log type reads its own container element, and eAll reads all three. Entries
                // are added to one list in the order data, event, calibration event.
                if (eType == eLogType.eDataLog || eType == eLogType.eAllLogs)
                {
                    // Retrieve the XML element that holds all repositories
                    XmlElement repositories = xDoc.DocumentElement.GetElementsByTagName("Repositories")[0] as XmlElement;
                    if (repositories != null)
                    {
                        XmlNodeList nodes = repositories.ChildNodes;
                        if (nodes != null)
                        {
                            foreach (XmlElement repo in nodes)
                            {
                                // Only child elements whose name is the full namespace-qualified
                                // name of the RepositoryDetails type are loaded. Other children
                                // are ignored.
                                if (repo.Name == typeof(RepositoryDetails).ToString())
                                {
                                    try
                                    {
                                        RepositoryDetails repoDetail = new RepositoryDetails();
                                        // An entry whose Load throws is skipped silently and does
                                        // not stop the other entries.
                                        repoDetail.Load(repo);

                                        if (repoDetails == null)
                                        {
                                            repoDetails = new List<IRepositoryDetails>();
                                        }

                                        repoDetails.Add(repoDetail);
                                    }
                                    catch (Exception) { }
                                }
                            }
                        }
                    }
                }

                if (eType == eLogType.eEventLog || eType == eLogType.eAllLogs)
                {
                    // Retrieve the XML element that holds all event repositories
                    XmlElement eventRepositories = xDoc.DocumentElement.GetElementsByTagName("EventRepositories")[0] as XmlElement;
                    if (eventRepositories != null)
                    {
                        XmlNodeList nodes = eventRepositories.ChildNodes;
                        if (nodes != null)
                        {
                            foreach (XmlElement repo in nodes)
                            {
                                if (repo.Name == typeof(RepositoryDetails).ToString())
                                {
                                    try
                                    {
                                        RepositoryDetails repoDetail = new RepositoryDetails();
                                        repoDetail.Load(repo);

                                        if (repoDetails == null)
                                        {
                                            repoDetails = new List<IRepositoryDetails>();
                                        }

                                        repoDetails.Add(repoDetail);
                                    }
                                    catch (Exception) { }
                                }
                            }
                        }
                    }
                }

                if (eType == eLogType.eCalEventLog || eType == eLogType.eAllLogs)
                {
                    // Retrieve the XML element that holds all CAL event repositories
                    XmlElement calEventRepositories = xDoc.DocumentElement.GetElementsByTagName("CalibrationEventRepositories")[0] as XmlElement;
                    if (calEventRepositories != null)
                    {
                        XmlNodeList nodes = calEventRepositories.ChildNodes;
                        if (nodes != null)
                        {
                            foreach (XmlElement repo in nodes)
                            {
                                if (repo.Name == typeof(RepositoryDetails).ToString())
                                {
                                    try
                                    {
                                        RepositoryDetails repoDetail = new RepositoryDetails();
                                        repoDetail.Load(repo);

                                        if (repoDetails == null)
                                        {
                                            repoDetails = new List<IRepositoryDetails>();
                                        }

                                        repoDetails.Add(repoDetail);
                                    }
                                    catch (Exception) { }
                                }
                            }
                        }
                    }
                }
            }

            return repoDetails;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Gets a jobs description from it's job file
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        private string GetJobDescriptionFromJobFile(string sFilePath)
        {
            // Returns the Description attribute of the first JobDetails element, or an empty
            // string when there is none. A load or parse error, or a JobDetails element without a
            // Description attribute, throws to the caller.
            string sDescription = string.Empty;

            XmlDocument az = new XmlDocument();
            az.Load(sFilePath);

            XmlElement jobDetails = az.DocumentElement.GetElementsByTagName("JobDetails")[0] as XmlElement;
            if (jobDetails != null)
            {
                sDescription = jobDetails.Attributes["Description"].Value;
            }

            return sDescription;
        }

        #region Properties

        /// <summary>
        /// Jobfile folder
        /// </summary>
        public virtual string JobFolder
        {
            // The folder as resolved in the constructor. It may be empty if the settings could not
            // be opened.
            get { return m_JobFolder; }
        }

        /// <summary>
        /// The archive location folder
        /// </summary>
        public virtual string ArchiveFolder
        {
            get { return m_ArchiveFolder; }
        }

        #endregion

        #endregion
    }
}
