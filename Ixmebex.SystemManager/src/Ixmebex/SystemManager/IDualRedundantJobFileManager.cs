/*
 * Extends the job file manager contract with the calls a standby controller needs to mirror its
 * master. These calls take a job, or a whole new set of services and pages, as XML, replace the
 * current template, and hand back cached job XML so that both sites hold identical files. Load and
 * update each come in async and synchronous forms. The synchronous forms must be used when a save
 * follows, because a save that runs before an async load finishes increments the job save count
 * against an incomplete load. Update also takes the master's job save count along with the XML.
 */
using System.Linq;
using System.Xml;

using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Helper;
using Ixmebex.SystemManager;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Implementers must also provide every IJobFileManager member, so callers that hold only the
    /// base interface can use a dual-redundant manager unchanged.
    /// </summary>
    public interface IDualRedundantJobFileManager : IJobFileManager
    {
        /// <summary>
        /// Method to load a job file from the master Sys Control app
        /// </summary>
        /// <param name="sReceivedJob">Job Xml data</param>
        void LoadJobFromMasterAsync(string sReceivedJob);

        /// <summary>
        /// This is the synchronous load of the received job from the master Sys
        /// If we use the asynchronous version and we follow -UPDATEJOB with -SAVEJOB which is what we do when transferring a job because we want to update the database we can create an inconsistency problem because the load job async is not complete when we execute savejob and the Job Update Count is incremented
        /// </summary>
        void LoadJobFromMaster(string sReceivedJob);

        /// <summary>
        /// Method to update the running job file from the master Sys Control app. This means a new set of sonar services and pages
        /// </summary>
        /// <param name="sReceivedJob">Job Xml data</param>
        /// <param name="nJobsaveCount">Job version number/count</param>
        void UpdateJobFromMasterAsync(string sReceivedJob, long nJobsaveCount);

        /// <summary>
        /// This is the synchronous UpdateJob from the master Sys
        /// If we use the asynchronous version and we follow -UPDATEJOB with -SAVEJOB which is what we do when transferring a job because we want to update the database we can create an inconsistency problem because the load job async is not complete when we execute savejob and the Job Update Count is incremented
        /// </summary>
        void UpdateJobFromMaster(string sReceivedJob, long nJobsaveCount);

        /// <summary>
        /// Method to replace the current template being used by the slave system with the master systems.
        /// This is called as a result of receiving a message from the master to the slave system.
        /// If the job is marked as being based on a template, and the templates are different - give the human user the option to save the template and job or to do nothing as the job file transfer has been stopped.
        /// </summary>
        /// <param name="sTemplateData">Template file data. A Casius_Template.xml serialised file</param>
        /// <returns>bool. True - template transfer was ok false - an error occurred</returns>
        bool ReplaceCurrentTemplate(string sTemplateData);

        /// <summary>
        /// Method to get the current Job file in xml format that has been cached for sending to a slave Sys Control so the files on both sites are identical.
        /// </summary>
        /// <param name="sJobXML">Current job data</param>
        /// <returns>bool success. True if successful getting the job data. False - otherwise</returns>
        bool GetJobFromCacheForTransferToSlave(out string sJobXML);
    }
}
