/*
 * Event argument classes that carry the results of job operations to subscribers: a job's new
 * name, its load state, the outcome of a system-config export or a data archive, the details of a
 * save, and saved template XML. All are marked Serializable. Most take their values only through
 * the constructor and expose them through getter-only properties. The two completion classes work
 * differently: each sets Success itself by checking whether a file exists at the path it is given,
 * and the export one also reads that file into memory.
 */
using System;
using System.IO;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Event argument to notify the system that the name of the current job has changed
    /// </summary>
    [Serializable]
    public class JobNameChangedEventArgs : EventArgs
    {

        /// <summary>
        /// The constructor always replaces this empty default, so it is never seen; a null name
        /// passed in is stored and returned as it is.
        /// </summary>
        private string m_Name = string.Empty;

        /// <summary>
        /// Constructor for event arguments that notify the system that the name of the current job has changed
        /// </summary>
        /// <param name="Name">Current job name</param>
        public JobNameChangedEventArgs(string Name)
        {
            m_Name = Name;
        }

        /// <summary>
        /// Read only job name
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }
    }

    /// <summary>
    /// Event argument class containing a job state
    /// </summary>
    [Serializable]
    public class JobStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor always overwrites this, so the UnLoaded default never reaches a
        /// subscriber.
        /// </summary>
        private JobState m_State = JobState.UnLoaded;

        /// <summary>
        /// Construct a new JobStateChangedEventArgs
        /// </summary>
        /// <param name="state">New state of job load, e.g Loaded or Loading</param>
        public JobStateChangedEventArgs(JobState state)
        {
            m_State = state;
        }

        /// <summary>
        /// The event state
        /// </summary>
        public JobState State
        {
            get { return m_State; }
        }
    }

    /// <summary>
    /// Event argument class containing the results of the export sys config operation
    /// </summary>
    [Serializable]
    public class ExportSysConfigCompleteEventArgs : EventArgs
    {

        /// <summary>
        /// Set if the operation was successful
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// File path that the incident file was exported to
        /// </summary>
        public string UserExportFilePath { get; set; }

        /// <summary>
        /// E_X333_PeriodicSystemConfig's File Content
        /// </summary>
        public byte[] Content { get; set; }

        /// <summary>
        /// Failed due to <c>SysExport3</c>
        /// </summary>
        public bool IncompleteExport { get; set; }

        /// <summary>
        /// Success starts false and becomes true only when the path is non-empty and names an
        /// existing file, and then the whole file is read into Content. For example, an empty path
        /// leaves Success false and Content null, while an existing 2048-byte file gives a
        /// 2048-element Content. UserExportFilePath is not set here, and any exception from the
        /// read escapes the constructor.
        /// </summary>
        public ExportSysConfigCompleteEventArgs(string initialFilePath)
        {
            Success = false;
            // The constructor leaves this false whatever the file check finds; it is raised only
            // if a caller sets the property afterwards.
            IncompleteExport = false;
            // IsNullOrEmpty is tested first so that FileInfo is never built with a null or empty
            // path, which it rejects with an exception.
            if (!string.IsNullOrEmpty(initialFilePath) && new FileInfo(initialFilePath).Exists)
            {
                // Reads the entire file in one call, so memory use grows with the size of the
                // exported file.
                Content = File.ReadAllBytes(initialFilePath);
                Success = true;
            }
        }
    }

    /// <summary>
    /// Event argument class containing the results of the export archive data operation
    /// </summary>
    [Serializable]
    public class CasiusDataArchiveCompleteEventArgs : EventArgs
    {

        /// <summary>
        /// True only when the archive file existed when these arguments were built; the public
        /// setter still lets a caller overwrite it.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// The constructor receives a path but does not store it here, so this stays null unless
        /// someone sets it afterwards.
        /// </summary>
        public string ArchiveFilePath { get; set; }

        /// <summary>
        /// If ALL files did not exist
        /// </summary>
        public bool IncompleteArchive { get; set; }

        /// <summary>
        /// Unlike the export result, this only checks that the file exists and never reads it, so
        /// no archive content travels with the event.
        /// </summary>
        public CasiusDataArchiveCompleteEventArgs(string initialFilePath)
        {
            Success = false;
            // Starts false and nothing here changes it, so it reports a partial archive only if
            // the caller assigns it.
            IncompleteArchive = false;
            if (!string.IsNullOrEmpty(initialFilePath) && new FileInfo(initialFilePath).Exists)
            {
                Success = true;
            }
        }
    }

    /// <summary>
    /// The event data for the JobSaved event delegate 
    /// This event and associated data are used to save the logger parameters and essential servers so that if the job was loaded, and the logger or essential servers have changed, we can save them and avoid a system restart when the job is reloaded.
    /// </summary>
    [Serializable]
    public class JobSavedEventArgs : EventArgs
    {
        private long m_nJobSaveCount;
        private bool m_bEssentialSrversChanged;
        private bool m_bLoggerChanged;
        /// <summary>
        /// The constructor always replaces this true initializer; the constructor is the only place
        /// these four fields are set.
        /// </summary>
        private bool m_bSavedJobWasLogged = true;

        /// <summary>
        /// Constructor for the JobSaved event delegate 
        /// This event and associated data are used to save the logger parameters and essential servers so that if the job was loaded, and the logger or essential servers have changed, we can save them and avoid a system restart when the job is reloaded.
        /// </summary>
        /// <param name="bSavedJobWasLogged">True - the job that has been saved is the logged job</param>
        /// <param name="nJobSaveCount">Current job save count</param>
        /// <param name="bEssentialServersChanged">Set if the Essential servers changed</param>
        /// <param name="bLoggerChanged">Set if the Logger changed</param>
        public JobSavedEventArgs(bool bSavedJobWasLogged, long nJobSaveCount, bool bEssentialServersChanged, bool bLoggerChanged)
        {
            m_bSavedJobWasLogged = bSavedJobWasLogged;
            // Copied in at construction, so it holds the count the saver had when the event was
            // built, even if the manager's count changes later.
            m_nJobSaveCount = nJobSaveCount;
            m_bEssentialSrversChanged = bEssentialServersChanged;
            m_bLoggerChanged = bLoggerChanged;
        }

        /// <summary>
        /// Read-only property to determine whether is saved job was the logged job
        /// </summary>
        public bool SavedJobWasLogged
        {
            get { return m_bSavedJobWasLogged; }
        }

        /// <summary>
        /// Read-only property to get the job save count
        /// </summary>
        public long JobSaveCount
        {
            get { return m_nJobSaveCount; }
        }

        /// <summary>
        /// Read-only property to get whether or not the essential servers have changed
        /// </summary>
        public bool EssentialServersChanged
        {
            get { return m_bEssentialSrversChanged; }
        }

        /// <summary>
        /// Read-only property to get whether or not the logger parameters have changed
        /// </summary>
        public bool LoggerChanged
        {
            get { return m_bLoggerChanged; }
        }
    }

    /// <summary>
    /// The event data for the TemplateSaved event delegate 
    /// </summary>
    [Serializable]
    public class TemplateSavedEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor always replaces this, so TemplateXML returns whatever string the saver
        /// passed in, including null.
        /// </summary>
        private string m_sTemplateXML = string.Empty;

        /// <summary>
        /// Constructor for the TemplateSaved event delegate 
        /// </summary>
        /// <param name="sTemplateXML">Template XML data</param>
        public TemplateSavedEventArgs(string sTemplateXML)
        {
            m_sTemplateXML = sTemplateXML;
        }

        /// <summary>
        /// Read-only property to get the template XML data
        /// </summary>
        public string TemplateXML
        {
            get { return m_sTemplateXML; }
        }
    }

}
