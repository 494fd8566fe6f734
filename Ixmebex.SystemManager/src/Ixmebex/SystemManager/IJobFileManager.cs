/*
 * Defines the job load states and the contract for a manager that lists, creates, loads, saves,
 * exports, deletes and archives jobs and templates. Most operations return void and finish later,
 * and their outcome reaches callers only through events registered with the SubscribeTo_ and
 * UnSubscribeTo_ pairs. The argument classes for these events carry a JobState, a job name, save
 * details, template XML, or an export or archive result. JobState is byte-backed with explicit
 * values, so Unknown (0) is what an unset JobState field holds, and each state keeps the same
 * number wherever it is stored or sent. JobState, TemplateLock and JobSaveCount are settable
 * through the interface as well as readable.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;

using Ixmebex.NLogger.Helper;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System.ComponentModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Generic.DataTypes;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// State of job loading
    /// <seealso cref="Ixmebex.SystemManager.JobStateChangedEventArgs"/>
    /// </summary>
    public enum JobState : byte
    {
        /// <summary>
        /// In an unknown state
        /// </summary>
        [Description("Unknown")]
        Unknown = 0,

        /// <summary>
        /// Undergoing unloading
        /// </summary>
        [Description("UnLoading")]
        UnLoading = 1,

        /// <summary>
        /// No job loaded
        /// </summary>
        [Description("UnLoaded")]
        UnLoaded = 2,

        /// <summary>
        /// Job undergoing loading
        /// </summary>
        [Description("Loading")]
        Loading = 3,

        /// <summary>
        /// Job correctly loaded
        /// </summary>
        [Description("Loaded")]
        Loaded = 4,

        /// <summary>
        /// Job undergoing unloading following 5G reconfiguration
        /// </summary>
        [Description("UnLoaded5G")]
        UnLoaded5G = 5,

        /// <summary>
        /// Started without a job to restore, and no new job begun yet
        /// </summary>
        [Description("NewJobNotStartedLoading")]
        NewJobNotStartedLoading = 6
    }

    /// <summary>
    /// Interface for the job file manager
    /// </summary>
    public interface IJobFileManager
    {
        /// <summary>
        /// State of job
        /// </summary>
        JobState JobState { get; set; }

        /// <summary>
        /// Method to get the current job uid
        /// </summary>
        /// <returns>UID of current job</returns>
        DataObjectUID GetJobUID();

        /// <summary>
        /// Method to get a list of the available job files 
        /// </summary>
        System.Collections.Generic.List<IJobFileDetails> GetAvailableJobs();

        /// <summary>
        /// Method to get a list of the available export job files 
        /// </summary>
        System.Collections.Generic.List<IJobFileDetails> GetAvailableExportFiles();

        /// <summary>
        /// Method to get a list of the available cfg export job files 
        /// </summary>
        List<IJobFileDetails> GetAvailableCfgExportFiles();

        /// <summary>
        /// Method to get the currently used job details
        /// </summary>
        IJobFileDetails GetCurrentJobDetails();

        /// <summary>
        /// Method to create a new job file from a copy external to the system 
        /// </summary>
        string CreateJobFileFromExternalCopy(string fileName, byte[] content);

        /// <summary>
        /// Method to create a new job file from a copy in an external directory to one internal in the system 
        /// </summary>
        string CreateJobFileFromExternalCopy(string sJobName, string sSourcePath, out string sNewJobName);

        /// <summary>
        /// Save the job causing a save of configuration from the current state of settings
        /// </summary>
        void SaveJobAsync();

        /// <summary>
        /// Save the job causing a save of configuration from the current state of settings and give the option to save the job that uses a template
        /// This is called when the user hits the save button on the banner bar
        /// </summary>
        void SaveJobAndTemplateAsync();
        /// <summary>
        /// Save the job with a new job name and job description once the job has been saved all subscribers will be notified 
        /// </summary>
        void SaveJobAsAsync(string sJobName,string sDescription);

        /// <summary>
        /// Load a job and apply it's services to the current configuration once the job has been loaded all subscribers will be notified . The task is changed into the saved state and then loaded 
        /// </summary>
        void LoadJobAsync(string sJobName);

        /// <summary>
        /// Loading a job synchronously and revert the template to that referenced by the saved job
        /// </summary>
        void LoadJobSyncWithTemplateAsync(string sJobName);

        /// <summary>
        /// Create a new job and after competition apply it to the current system configuration. Once the job is made the current job it will be saved and all subscribers will be notified 
        /// </summary>
        void NewJobAsync(string sJobName, string sDescription);

        /// <summary>
        /// Method called to export a job file. Once the export is complete we will notify all subscribers
        /// </summary>
        void ExportJob(string sJobName, string sFilePath);


        /// <summary>
        /// Returns nothing; the result arrives through ExportSysConfigCompleteEventArgs. There,
        /// Success is true only when the exported file existed and its bytes were read into
        /// Content, so a subscriber should test Success before using Content, which is otherwise
        /// null.
        /// </summary>
        void ExportSysConfig(CommonTime dtIncidentTime, string sExportConfigName);

        /// <summary>
        /// Delete the job with the specified job name synchronously, this function is used by the Job Manager
        /// </summary>
        void DeleteJobSynchronous(string sJobName);

        /// <summary>
        /// Method called to start the archival of 
        /// </summary>
        void ArchiveCasiusData(string sJobName, List<IFromToDateTime> fromToPairs, string sArchiveFilename, bool bOverwrite, ManualResetEvent mre);

        /// <summary>
        /// The unsubscribe method takes a delegate, so a caller must keep the exact instance it
        /// subscribed with in order to remove that handler later.
        /// </summary>
        void SubscribeTo_ExportSysConfigComplete(BaseSuperDelegate del);
        void UnSubscribeTo_ExportSysConfigComplete(BaseSuperDelegate del);

        /// <summary>
        /// Archive completion arrives as CasiusDataArchiveCompleteEventArgs, where Success only
        /// means the archive file existed; it does not mean every requested date range was written.
        /// IncompleteArchive carries that information only if the sender set it.
        /// </summary>
        void SubscribeTo_CasiusDataArchiveComplete(BaseSuperDelegate del);
        /// <summary>
        /// Unlike its subscribe counterpart, this takes no delegate argument, so a caller cannot
        /// name which archive-complete handler to remove.
        /// </summary>
        void UnSubscribeTo_CasiusDataArchiveComplete();


        /// <summary>
        /// Method to determine if the Installation Job File Exists
        /// This file and job does not exist on a standard system. 
        /// It is created by the installer and contains all the default installation values.
        /// </summary>
        bool JobInstallationDataFileExists();

        /// <summary>
        /// Method to save a job as a Template 
        /// A template is similar to a job, but has no history associated with it was a range of capabilitites attached to two linked tasks.
        /// A template can be selected by a new or existing job to be selected and to impose a predefined configuration if needed to be used
        /// <returns>bool - true if successful</returns>
        /// </summary>
        bool SaveJobAsTemplate();

        /// <summary>
        /// Method to do the same as NewJobAsync but to call NewJobFromTemplateAsync to base the job on a template.
        /// If base on a template is true create the job from a template - if false we treat as a conventional new job method
        /// </summary>
        void NewJobFromTemplateAsync(string sJobName, string sDescription);

        /// <summary>
        /// Checks a job named by the caller rather than the loaded one, so it can be asked about a
        /// job before that job is loaded.
        /// </summary>
        bool IsJobBasedOnTemplateAndDifferentFromCurrentTemplate(string sJobName);

        /// <summary>
        /// Determine if the template's data (fileChanged, filecreated, filename, standardtemplate) has been modified since we last loaded it
        /// </summary>
        bool IsTemplateDataModified();

        /// <summary>
        /// Method to determine whether the template is locked so we cannot save it
        /// </summary>
        bool TemplateLock { get; set; }

        /// <summary>
        /// The interface exposes no setter, so only the implementation changes this; it gives just
        /// the name, while GetCurrentJobDetails returns the full details.
        /// </summary>
        string LastJobName { get; }

        /// <summary>
        /// Saving increments this count, which is why the dual-redundant contract requires a
        /// synchronous load to finish before a save. The same count is reported to subscribers as
        /// JobSavedEventArgs.JobSaveCount.
        /// </summary>
        long JobSaveCount { get; set; }

        /// <summary>
        /// Method to register an interest in notifications of the <code>JobStateChanged</code> event use  <code>SonarCommsFactory.Make() as ICommsNotification</code> to use an ICommsNotififcation class or <code>SonarCommsFactory.Make() as ICommsMessagingNotification</code> to use an ICommsMessaging class
        /// </summary>
        void SubscribeTo_JobStateChanged(BaseSuperDelegate del);

        /// <summary>
        /// Method to deregister an interest in notifications of the <code>JobStateChanged</code> event use  <code>SonarCommsFactory.Make() as ICommsNotification</code> to use an ICommsNotification class or <code>SonarCommsFactory.Make() as ICommsMessagingNotification</code> to use an ICommsMessaging class
        /// </summary>
        void UnSubscribeTo_JobStateChanged(BaseSuperDelegate del);

        /// <summary>
        /// Method to register an interest in notifications of the <code>JobNameChanged</code> event use  <code>SonarCommsFactory.Make() as ICommsNotification</code> to use an ICommsNotification class or <code>SonarCommsFactory.Make() as ICommsMessagingNotification</code> to use an ICommsMessaging class
        /// </summary>
        void SubscribeTo_JobNameChanged(BaseSuperDelegate del);

        /// <summary>
        /// Method to deregister an interest in notifications of the <code>JobNameChanged</code> event use  <code>SonarCommsFactory.Make() as ICommsNotification</code> to use an ICommsNotification class or <code>SonarCommsFactory.Make() as ICommsMessagingNotification</code> to use an ICommsMessaging class
        /// </summary>
        void UnSubscribeTo_JobNameChanged(BaseSuperDelegate del);

        /// <summary>
        /// Method to register an interest in notifications of the <code>JobSaved</code> event use  <code>SonarCommsFactory.Make() as ICommsNotification</code> to use an ICommsNotification class or <code>SonarCommsFactory.Make() as ICommsMessagingNotification</code> to use an ICommsMessaging class
        /// </summary>
        void SubscribeTo_JobSaved(BaseSuperDelegate del);

        /// <summary>
        /// Method to deregister an interest in notifications of the <code>JobSaved</code> event use  <code>SonarCommsFactory.Make() as ICommsNotification</code> to use an ICommsNotification class or <code>SonarCommsFactory.Make() as ICommsMessagingNotification</code> to use an ICommsMessaging class
        /// </summary>
        void UnSubscribeTo_JobSaved(BaseSuperDelegate del);

        /// <summary>
        /// Method to register an interest in notifications of the <code>TemplateSaved</code> event use  <code>SonarCommsFactory.Make() as ICommsNotification</code> to use an ICommsNotification class or <code>SonarCommsFactory.Make() as ICommsMessagingNotification</code> to use an ICommsMessaging class
        /// </summary>
        void SubscribeTo_TemplateSaved(BaseSuperDelegate del);

        /// <summary>
        /// Method to deregister an interest in notifications of the <code>TemplateSaved</code> event use  <code>SonarCommsFactory.Make() as ICommsNotification</code> to use an ICommsNotification class or <code>SonarCommsFactory.Make() as ICommsMessagingNotification</code> to use an ICommsMessaging class
        /// </summary>
        void UnSubscribeTo_TemplateSaved(BaseSuperDelegate del);
    }
}
