/*
 * Keeps the jobs on disk and the running system in step. A job is one XML file, <name>.djf in its
 * own folder under the settings' JobFolder, whose root holds one element per system component,
 * written by that component's archive (the components are the system manager's servers that
 * archive). Loading closes every component, hands each its element and tells them the job has
 * loaded; saving gathers every component's element again. The last element of every component is
 * kept in a shared cache (the dual-redundant standby compares against it). The installation
 * template is a job file in the Template folder. Job state, name, save and template changes are
 * announced through subscriber delegates; the asynchronous calls run on the thread pool and one
 * lock serialises every job operation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using Ixmebex.AlarmModel;
using Ixmebex.ApplicationSettings;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IBase;
using Ixmebex.NLogger.Helper;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.SystemManager
{
    public class JobFileManager : EverlastingMarshalByRefObject, IJobFileManager
    {
        private const string SETTINGS_SECTION = "JobFileManager";
        private const string SETTINGS_LAST_JOB = "LastJobName";
        private const string INSTALLATION_DATA_NAME = "InstallationData";
        private const string BACKUP_EXTENSION = ".bak";
        private const string CFG_EXPORT_EXTENSION = ".cfg";

        private static readonly Dictionary<string, string> s_ComponentXmlCache = new Dictionary<string, string>();

        protected readonly object m_JobLock = new object();
        protected readonly string m_sJobPath;
        protected readonly string m_sInstallationDataFilePath;
        protected readonly string m_JobFileExtension = ".djf";
        /// <summary>
        /// Set when a job file was written from outside a normal save; the next save first keeps
        /// the file on disk as a backup.
        /// </summary>
        protected bool m_bBackUpRequired;

        private readonly ISystemManagerCore m_ISystemManager;
        private JobState m_JobState = JobState.UnLoaded;
        private long m_nJobSaveCount;
        private DateTime m_TemplateTimeWhenRead = DateTime.MinValue;

        private readonly SuperDelegate m_JobStateChanged = new SuperDelegate("JobStateChanged");
        private readonly SuperDelegate m_JobNameChanged = new SuperDelegate("JobNameChanged");
        private readonly SuperDelegate m_JobSaved = new SuperDelegate("JobSaved");
        private readonly SuperDelegate m_TemplateSaved = new SuperDelegate("TemplateSaved");
        private readonly SuperDelegate m_ExportSysConfigComplete = new SuperDelegate("ExportSysConfigComplete");
        private readonly SuperDelegate m_CasiusDataArchiveComplete = new SuperDelegate("CasiusDataArchiveComplete");

        public JobFileManager(ISystemManagerCore sm, ITimeProvider itp)
        {
            m_ISystemManager = sm;
            string sProductFolder = Path.Combine(FolderHelper.GetPublicFolderPath(), "Ixmebex", ProductSettings.InstallName);
            ApplicationSerializer settings = ApplicationSerializer.Open(false);
            m_sJobPath = GetFolderFromSettings(settings, "JobFolder");
            m_sInstallationDataFilePath = Path.Combine(sProductFolder, "Template");
            JobExportPath = GetFolderFromSettings(settings, "ArchiveFolder");
        }

        /// <summary>
        /// A Paths setting as the logger and the data-analysis program read it: the value itself
        /// when it names a drive or a network path, else the public folder followed by the value.
        /// </summary>
        private static string GetFolderFromSettings(ApplicationSerializer settings, string sName)
        {
            string sFolder = settings.GetSettingsData("Paths", sName);
            return sFolder.Contains(@":\") || sFolder.Contains(@"\\") ? sFolder : FolderHelper.GetPublicFolderPath() + sFolder;
        }

        public IAlarmManager AlarmMgr { get; set; }

        public IEventManager EventMgr { get; set; }

        public DataObjectUID CompUID { get; set; }

        /// <summary>
        /// The folder exports and the patches list are written to.
        /// </summary>
        public string JobExportPath { get; }

        public bool TemplateLock { get; set; }

        public long JobSaveCount
        {
            get { return Interlocked.Read(ref m_nJobSaveCount); }
            set { Interlocked.Exchange(ref m_nJobSaveCount, value); }
        }

        public JobState JobState
        {
            get { return m_JobState; }
            set
            {
                m_JobState = value;
                m_JobStateChanged.Fire(this, new JobStateChangedEventArgs(value));
            }
        }

        /// <summary>
        /// The job loaded last, kept in the application settings so that the next start can
        /// restore it; empty when none has been loaded.
        /// </summary>
        public string LastJobName
        {
            get
            {
                ApplicationSerializer settings = ApplicationSerializer.Open(false);
                return settings == null ? string.Empty : settings.GetSettingsData(SETTINGS_SECTION, SETTINGS_LAST_JOB, string.Empty);
            }
            private set
            {
                ApplicationSerializer settings = ApplicationSerializer.Open(false);
                if (settings != null)
                {
                    settings.SaveSettingsData(SETTINGS_SECTION, SETTINGS_LAST_JOB, value);
                }
            }
        }

        #region Component cache

        public static bool GetComponentXMLfromCache(string sArchiveName, out string sXml)
        {
            lock (s_ComponentXmlCache)
            {
                return s_ComponentXmlCache.TryGetValue(sArchiveName, out sXml);
            }
        }

        /// <summary>
        /// The logger is archived under its full class name, so its type finds its element.
        /// </summary>
        public static bool GetComponentXMLfromCache(Type componentType, out string sXml)
        {
            return GetComponentXMLfromCache(componentType.FullName, out sXml);
        }

        public static void AddComponentXMLtoCache(string sArchiveName, string sXml)
        {
            lock (s_ComponentXmlCache)
            {
                s_ComponentXmlCache[sArchiveName] = sXml;
            }
        }

        #endregion

        #region Paths and files

        public static string GetDualRedundantLogFilePath()
        {
            return Path.Combine(FolderHelper.GetPublicFolderPath(), "Ixmebex", ProductSettings.InstallName, "DualRedundancyLogs");
        }

        protected string GetFilePathFromName(string sJobName)
        {
            return Path.Combine(m_sJobPath, sJobName, sJobName + m_JobFileExtension);
        }

        protected string GetFilePathForInstallationDataFile()
        {
            return Path.Combine(m_sInstallationDataFilePath, INSTALLATION_DATA_NAME + m_JobFileExtension);
        }

        protected void CreateNewJobFolder(string sJobName)
        {
            Directory.CreateDirectory(Path.Combine(m_sJobPath, sJobName));
        }

        protected void SaveXMLDoc(ref XmlDocument doc, string sFilePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(sFilePath));
            if (m_bBackUpRequired && File.Exists(sFilePath))
            {
                File.Copy(sFilePath, sFilePath + BACKUP_EXTENSION, true);
                m_bBackUpRequired = false;
            }
            doc.Save(sFilePath);
        }

        /// <summary>
        /// Keeps the current template beside itself as a backup before it is replaced.
        /// </summary>
        protected void CreateTemplateRestorePoint()
        {
            string sTemplate = GetFilePathForInstallationDataFile();
            if (File.Exists(sTemplate))
            {
                File.Copy(sTemplate, sTemplate + BACKUP_EXTENSION, true);
            }
        }

        /// <summary>
        /// Writes the lines into a file of that name in the export folder.
        /// </summary>
        public void CreateFileInArchiveFolder(string sFileName, ref List<string> lines)
        {
            try
            {
                Directory.CreateDirectory(JobExportPath);
                File.WriteAllLines(Path.Combine(JobExportPath, sFileName), lines);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public bool JobInstallationDataFileExists()
        {
            return File.Exists(GetFilePathForInstallationDataFile());
        }

        #endregion

        #region Components

        private List<IArchive> GetArchives()
        {
            List<IArchive> archives = new List<IArchive>();
            foreach (InterfaceBase server in m_ISystemManager.GetServers())
            {
                if (server is IArchive archive)
                {
                    archives.Add(archive);
                }
            }
            return archives;
        }

        protected IArchive GetArchive(string sArchiveName)
        {
            return GetArchives().Find(a => a.ArchiveName == sArchiveName);
        }

        protected IJobFileDetails GetJobDetailsInterface()
        {
            return m_ISystemManager.GetJobDetails();
        }

        protected string GetJobSpecificUISettingsXMLString()
        {
            string sXml;
            if (GetComponentXMLfromCache(ComponentNames.SystemManagerCoreName, out sXml))
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(sXml);
                XmlNode ui = doc.DocumentElement.SelectSingleNode(ComponentNames.s_sUISettingsXMLElementName);
                if (ui != null)
                {
                    return ui.OuterXml;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// One job document of every component's element, in server order; a component that
        /// fails to save is left out and reported.
        /// </summary>
        private XmlDocument BuildJobDocument()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(ProductSettings.InstallName + "Job");
            doc.AppendChild(root);
            foreach (IArchive archive in GetArchives())
            {
                try
                {
                    string sXml = archive.SaveToXML();
                    if (!string.IsNullOrEmpty(sXml))
                    {
                        XmlDocument part = new XmlDocument();
                        part.LoadXml(sXml);
                        root.AppendChild(doc.ImportNode(part.DocumentElement, true));
                        AddComponentXMLtoCache(archive.ArchiveName, part.DocumentElement.OuterXml);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, archive.ArchiveName);
                }
            }
            return doc;
        }

        private void ApplyJobDocument(XmlDocument doc, List<IArchive> archives)
        {
            foreach (IArchive archive in archives)
            {
                XmlNode node = doc.DocumentElement.SelectSingleNode(archive.ArchiveName);
                if (node == null)
                {
                    continue;
                }
                try
                {
                    archive.LoadFromXML(node.OuterXml);
                    AddComponentXMLtoCache(archive.ArchiveName, node.OuterXml);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, archive.ArchiveName);
                }
            }
        }

        protected void RaiseEvent(SystemManagerEventsEnum eventId, string sParam)
        {
            EventMgr?.RaiseEvent(null, null, null, CompUID, (int)eventId, new List<string> { sParam });
        }

        #endregion

        #region Load, new, save, close

        /// <summary>
        /// Loads the named job into every component; with bSyncWithTemplate the job's template
        /// data is first brought up to the current template. False when the file is missing or
        /// unreadable, and then the current job stays.
        /// </summary>
        public bool LoadJob(string sJobName, bool bSyncWithTemplate)
        {
            lock (m_JobLock)
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.XmlResolver = null;
                    doc.Load(GetFilePathFromName(sJobName));
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, sJobName);
                    return false;
                }
                if (bSyncWithTemplate && JobInstallationDataFileExists())
                {
                    XmlDocument template = new XmlDocument();
                    template.Load(GetFilePathForInstallationDataFile());
                    if (JobFilemanagerUtils.SyncJobDataWithTemplate(ref doc, template))
                    {
                        RaiseEvent(SystemManagerEventsEnum.eUpdatedLoadingJobWithTemplateChanges, sJobName);
                    }
                }

                List<IArchive> archives = GetArchives();
                CloseComponents(archives);
                JobState = JobState.Loading;
                archives.ForEach(a => a.JobStartLoading(sJobName));
                ApplyJobDocument(doc, archives);
                archives.ForEach(a => a.JobFinishLoading(sJobName));
                LastJobName = sJobName;
                m_JobNameChanged.Fire(this, new JobNameChangedEventArgs(sJobName));
                JobState = JobState.Loaded;
                return true;
            }
        }

        /// <summary>
        /// Starts a job of that name with every component new, or with the installation
        /// template's data, and saves it at once.
        /// </summary>
        public void NewJob(string sJobName, string sDescription, bool bFromTemplate)
        {
            lock (m_JobLock)
            {
                List<IArchive> archives = GetArchives();
                CloseComponents(archives);
                JobState = JobState.Loading;
                archives.ForEach(a => a.NewJobStartLoading(sJobName));
                archives.ForEach(a => a.New());
                bool bTemplateUsed = false;
                if (bFromTemplate && JobInstallationDataFileExists())
                {
                    XmlDocument template = new XmlDocument();
                    template.Load(GetFilePathForInstallationDataFile());
                    m_TemplateTimeWhenRead = File.GetLastWriteTimeUtc(GetFilePathForInstallationDataFile());
                    ApplyJobDocument(template, archives);
                    archives.ForEach(a => a.SetAsTemplate(true));
                    bTemplateUsed = true;
                }
                IJobFileDetails details = GetJobDetailsInterface();
                details.Name = sJobName;
                details.Description = sDescription;
                details.JobUID = new DataObjectUID();
                details.CreatedFromTemplate = bTemplateUsed;
                archives.ForEach(a => a.NewJobFinishLoading(sJobName));
                CreateNewJobFolder(sJobName);
                LastJobName = sJobName;
                m_JobNameChanged.Fire(this, new JobNameChangedEventArgs(sJobName));
                JobState = JobState.Loaded;
                SaveJob(false);
                RaiseEvent(bTemplateUsed ? SystemManagerEventsEnum.eCreatedNewJobFromTemplate : SystemManagerEventsEnum.eCreatedNewBlankJob, sJobName);
            }
        }

        /// <summary>
        /// Writes the loaded job to its file; bBackUp keeps the previous file as a backup. False
        /// when no job is loaded or the file cannot be written.
        /// </summary>
        public bool SaveJob(bool bBackUp)
        {
            lock (m_JobLock)
            {
                IJobFileDetails details = GetJobDetailsInterface();
                if (JobState != JobState.Loaded || details == null || string.IsNullOrEmpty(details.Name))
                {
                    return false;
                }
                try
                {
                    XmlDocument doc = BuildJobDocument();
                    m_bBackUpRequired |= bBackUp;
                    SaveXMLDoc(ref doc, GetFilePathFromName(details.Name));
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, details.Name);
                    RaiseEvent(SystemManagerEventsEnum.eJobSaveXMLFail, details.Name);
                    return false;
                }
                JobSaveCount++;
                m_JobSaved.Fire(this, new JobSavedEventArgs(false, JobSaveCount, false, false));
                RaiseEvent(SystemManagerEventsEnum.eJobSavedSuccessfully, details.Name);
                return true;
            }
        }

        public void SaveJobAs(string sJobName, string sDescription)
        {
            lock (m_JobLock)
            {
                List<IArchive> archives = GetArchives();
                archives.ForEach(a => a.JobSaveAsStart(sJobName));
                IJobFileDetails details = GetJobDetailsInterface();
                details.Name = sJobName;
                details.Description = sDescription;
                details.JobUID = new DataObjectUID();
                CreateNewJobFolder(sJobName);
                SaveJob(false);
                archives.ForEach(a => a.JobSaveAsFinish(sJobName));
                LastJobName = sJobName;
                m_JobNameChanged.Fire(this, new JobNameChangedEventArgs(sJobName));
            }
        }

        private void CloseComponents(List<IArchive> archives)
        {
            if (m_JobState == JobState.Loaded)
            {
                JobState = JobState.UnLoading;
                archives.ForEach(a => a.Close());
                JobState = JobState.UnLoaded;
                RaiseEvent(SystemManagerEventsEnum.eClosedJob, GetJobDetailsInterface()?.Name ?? string.Empty);
            }
        }

        /// <summary>
        /// No job operation is under way, so the system may be suspended or shut down.
        /// </summary>
        public bool PermissionToSuspend()
        {
            if (!Monitor.TryEnter(m_JobLock, 0))
            {
                return false;
            }
            Monitor.Exit(m_JobLock);
            return JobState == JobState.Loaded || JobState == JobState.UnLoaded || JobState == JobState.NewJobNotStartedLoading;
        }

        /// <summary>
        /// Closes the job at shut-down; its name is kept so the next start restores it.
        /// </summary>
        public void CloseJobOnShutDown()
        {
            lock (m_JobLock)
            {
                CloseComponents(GetArchives());
            }
        }

        /// <summary>
        /// Every component may ask for the job to be saved after a change of its own.
        /// </summary>
        public void SubscribeToJobUpdateSaveRequest()
        {
            foreach (IArchive archive in GetArchives())
            {
                archive.SubscribeToJobUpdateSaveRequest(new BaseSuperDelegate(JobSaveRequestHandler));
            }
        }

        private void JobSaveRequestHandler(object sender, IList<EventArgs> eaList)
        {
            SaveJobAsync();
        }

        #endregion

        #region IJobFileManager

        public DataObjectUID GetJobUID()
        {
            return GetJobDetailsInterface()?.JobUID;
        }

        public IJobFileDetails GetCurrentJobDetails()
        {
            return GetJobDetailsInterface();
        }

        public List<IJobFileDetails> GetAvailableJobs()
        {
            List<IJobFileDetails> jobs = new List<IJobFileDetails>();
            if (Directory.Exists(m_sJobPath))
            {
                foreach (string sFolder in Directory.GetDirectories(m_sJobPath))
                {
                    string sName = Path.GetFileName(sFolder);
                    string sFile = GetFilePathFromName(sName);
                    if (File.Exists(sFile))
                    {
                        string sDescription;
                        JobFilemanagerUtils.GetJobDescriptionFromJobFile(sFile, out sDescription);
                        jobs.Add(new JobDetails(sName, sDescription, string.Empty, File.GetLastWriteTime(sFile)));
                    }
                }
            }
            return jobs;
        }

        public List<IJobFileDetails> GetAvailableExportFiles()
        {
            return ListExportFolder("*" + m_JobFileExtension);
        }

        public List<IJobFileDetails> GetAvailableCfgExportFiles()
        {
            return ListExportFolder("*" + CFG_EXPORT_EXTENSION);
        }

        private List<IJobFileDetails> ListExportFolder(string sPattern)
        {
            List<IJobFileDetails> files = new List<IJobFileDetails>();
            if (Directory.Exists(JobExportPath))
            {
                foreach (string sFile in Directory.GetFiles(JobExportPath, sPattern))
                {
                    files.Add(new JobDetails(Path.GetFileNameWithoutExtension(sFile), string.Empty, string.Empty, File.GetLastWriteTime(sFile)));
                }
            }
            return files;
        }

        public string CreateJobFileFromExternalCopy(string fileName, byte[] content)
        {
            string sNewName = GetUnusedJobName(Path.GetFileNameWithoutExtension(fileName));
            CreateNewJobFolder(sNewName);
            File.WriteAllBytes(GetFilePathFromName(sNewName), content);
            return sNewName;
        }

        /// <summary>
        /// Copies a job file from outside the jobs folder in under a name not yet used; returns an
        /// error text, empty on success.
        /// </summary>
        public string CreateJobFileFromExternalCopy(string sJobName, string sSourcePath, out string sNewJobName)
        {
            sNewJobName = string.Empty;
            try
            {
                string sName = GetUnusedJobName(sJobName);
                CreateNewJobFolder(sName);
                File.Copy(sSourcePath, GetFilePathFromName(sName));
                sNewJobName = sName;
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private string GetUnusedJobName(string sJobName)
        {
            string sName = sJobName;
            for (int i = 1; Directory.Exists(Path.Combine(m_sJobPath, sName)); i++)
            {
                sName = sJobName + "_" + i;
            }
            return sName;
        }

        public void SaveJobAsync()
        {
            ThreadPool.QueueUserWorkItem(_ => SaveJob(false));
        }

        public void SaveJobAndTemplateAsync()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                if (SaveJob(false) && (GetJobDetailsInterface()?.CreatedFromTemplate ?? false) && !TemplateLock)
                {
                    SaveJobAsTemplate();
                }
            });
        }

        public void SaveJobAsAsync(string sJobName, string sDescription)
        {
            ThreadPool.QueueUserWorkItem(_ => SaveJobAs(sJobName, sDescription));
        }

        public void LoadJobAsync(string sJobName)
        {
            ThreadPool.QueueUserWorkItem(_ => LoadJob(sJobName, false));
        }

        public void LoadJobSyncWithTemplateAsync(string sJobName)
        {
            ThreadPool.QueueUserWorkItem(_ => LoadJob(sJobName, true));
        }

        public void NewJobAsync(string sJobName, string sDescription)
        {
            ThreadPool.QueueUserWorkItem(_ => NewJob(sJobName, sDescription, false));
        }

        public void NewJobFromTemplateAsync(string sJobName, string sDescription)
        {
            ThreadPool.QueueUserWorkItem(_ => NewJob(sJobName, sDescription, true));
        }

        public void ExportJob(string sJobName, string sFilePath)
        {
            File.Copy(GetFilePathFromName(sJobName), sFilePath, true);
        }

        /// <summary>
        /// Writes the running configuration, named with the incident time, into the export folder
        /// and hands its content to the subscribers.
        /// </summary>
        public void ExportSysConfig(CommonTime dtIncidentTime, string sExportConfigName)
        {
            string sPath = string.Empty;
            try
            {
                lock (m_JobLock)
                {
                    XmlDocument doc = BuildJobDocument();
                    Directory.CreateDirectory(JobExportPath);
                    sPath = Path.Combine(JobExportPath, sExportConfigName + "_" + dtIncidentTime.DateTime.ToString("yyyyMMdd_HHmmss") + CFG_EXPORT_EXTENSION);
                    doc.Save(sPath);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            ExportSysConfigCompleteEventArgs args = new ExportSysConfigCompleteEventArgs(sPath);
            args.UserExportFilePath = sPath;
            m_ExportSysConfigComplete.Fire(this, args);
        }

        /// <summary>
        /// Deletes a job's folder; the loaded job is never deleted.
        /// </summary>
        public void DeleteJobSynchronous(string sJobName)
        {
            lock (m_JobLock)
            {
                if (JobState == JobState.Loaded && GetJobDetailsInterface()?.Name == sJobName)
                {
                    return;
                }
                string sFolder = Path.Combine(m_sJobPath, sJobName);
                if (Directory.Exists(sFolder))
                {
                    Directory.Delete(sFolder, true);
                }
            }
        }

        /// <summary>
        /// The calibration data lives in the logger's databases, which nothing here can archive:
        /// the subscribers are told the archive file was not written.
        /// </summary>
        public void ArchiveCasiusData(string sJobName, List<IFromToDateTime> fromToPairs, string sArchiveFilename, bool bOverwrite, ManualResetEvent mre)
        {
            CasiusDataArchiveCompleteEventArgs args = new CasiusDataArchiveCompleteEventArgs(bOverwrite ? null : sArchiveFilename);
            args.ArchiveFilePath = sArchiveFilename;
            m_CasiusDataArchiveComplete.Fire(this, args);
            mre?.Set();
        }

        public bool SaveJobAsTemplate()
        {
            if (TemplateLock)
            {
                return false;
            }
            lock (m_JobLock)
            {
                try
                {
                    XmlDocument doc = BuildJobDocument();
                    SaveXMLDoc(ref doc, GetFilePathForInstallationDataFile());
                    m_TemplateTimeWhenRead = File.GetLastWriteTimeUtc(GetFilePathForInstallationDataFile());
                    m_TemplateSaved.Fire(this, new TemplateSavedEventArgs(doc.OuterXml));
                    RaiseEvent(SystemManagerEventsEnum.eSavedJobTemplateData, GetJobDetailsInterface()?.Name ?? string.Empty);
                    return true;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                    return false;
                }
            }
        }

        public bool IsJobBasedOnTemplateAndDifferentFromCurrentTemplate(string sJobName)
        {
            try
            {
                if (!JobInstallationDataFileExists())
                {
                    return false;
                }
                XmlDocument job = new XmlDocument();
                job.Load(GetFilePathFromName(sJobName));
                XmlElement details = job.DocumentElement.GetElementsByTagName(ComponentNames.JOBDETAILS_ELEMENT)[0] as XmlElement;
                if (details == null || !XMLHelper.LoadAttribute(details, ComponentNames.sCreatedFromTemplateAttributeName, false))
                {
                    return false;
                }
                XmlDocument template = new XmlDocument();
                template.Load(GetFilePathForInstallationDataFile());
                return JobFilemanagerUtils.DoesJobDifferFromTemplate(job, template);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, sJobName);
                return false;
            }
        }

        /// <summary>
        /// The template file changed on disk since this manager last read or wrote it.
        /// </summary>
        public bool IsTemplateDataModified()
        {
            return JobInstallationDataFileExists() && File.GetLastWriteTimeUtc(GetFilePathForInstallationDataFile()) != m_TemplateTimeWhenRead;
        }

        public void SubscribeTo_ExportSysConfigComplete(BaseSuperDelegate del) { m_ExportSysConfigComplete.SubscribeTo(del); }

        public void UnSubscribeTo_ExportSysConfigComplete(BaseSuperDelegate del) { m_ExportSysConfigComplete.UnSubscribeTo(del); }

        public void SubscribeTo_CasiusDataArchiveComplete(BaseSuperDelegate del) { m_CasiusDataArchiveComplete.SubscribeTo(del); }

        public void UnSubscribeTo_CasiusDataArchiveComplete() { m_CasiusDataArchiveComplete.RemoveAllSubscribers(); }

        public void SubscribeTo_JobStateChanged(BaseSuperDelegate del) { m_JobStateChanged.SubscribeTo(del); }

        public void UnSubscribeTo_JobStateChanged(BaseSuperDelegate del) { m_JobStateChanged.UnSubscribeTo(del); }

        public void SubscribeTo_JobNameChanged(BaseSuperDelegate del) { m_JobNameChanged.SubscribeTo(del); }

        public void UnSubscribeTo_JobNameChanged(BaseSuperDelegate del) { m_JobNameChanged.UnSubscribeTo(del); }

        public void SubscribeTo_JobSaved(BaseSuperDelegate del) { m_JobSaved.SubscribeTo(del); }

        public void UnSubscribeTo_JobSaved(BaseSuperDelegate del) { m_JobSaved.UnSubscribeTo(del); }

        public void SubscribeTo_TemplateSaved(BaseSuperDelegate del) { m_TemplateSaved.SubscribeTo(del); }

        public void UnSubscribeTo_TemplateSaved(BaseSuperDelegate del) { m_TemplateSaved.UnSubscribeTo(del); }

        #endregion
    }
}
