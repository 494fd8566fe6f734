/*
 * Takes job XML sent by the primary system and rewrites it for use on the standby side before
 * storing it. A full job arriving through LoadJobFromMaster is checked, has its transceiver comm
 * ports swapped, and is merged with the logger element and JobSpecificUISettings from any copy of
 * the same job already on disk; it is then saved and loaded. UpdateJobFromMaster instead patches
 * the already loaded job one component at a time, compares each against the shared component
 * cache, and saves the result. Both paths hold m_JobLock while they work, and both have Async
 * wrappers that return at once. GetJobFromCacheForTransferToSlave builds job XML from four cached
 * components, and ReplaceCurrentTemplate overwrites the installation template file after making a
 * restore point.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Threading;
using System.Xml;
using System.Windows.Forms;

using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.UID;

using Ixmebex.Time;

namespace Ixmebex.SystemManager
{
    public class DualRedundantJobFileManager : JobFileManager, IDualRedundantJobFileManager
    {
        /// <summary>
        /// Passes the system manager core and time provider straight to the base class and adds no
        /// state of its own.
        /// </summary>
        public DualRedundantJobFileManager(ISystemManagerCore sm,ITimeProvider itp)
            : base(sm,itp)
        {
        }

        /// <summary>
        /// Has the same signature as LoadJobFromMaster so that method can be started through
        /// BeginInvoke.
        /// </summary>
        public delegate void LoadJobFromMasterDelegate(string sReceivedJob);

        /// <summary>
        /// Returns immediately and runs LoadJobFromMaster on a thread-pool thread with no callback
        /// or state object, so the caller gets no result, and failures only show up as the trace
        /// written inside LoadJobFromMaster.
        /// </summary>
        public void LoadJobFromMasterAsync(string sReceivedJob)
        {
            LoadJobFromMasterDelegate deleg = new LoadJobFromMasterDelegate(this.LoadJobFromMaster);
            deleg.BeginInvoke(sReceivedJob, null, null);
        }

        public void LoadJobFromMaster(string sReceivedJob)
        {
            Trace.WriteLine("DR_JobTest LoadJobFromMaster start");

            try
            {
                // Waits with no timeout, unlike the one-second TryEnter in UpdateJobFromMaster, so
                // a full job load always waits for any other holder of m_JobLock to finish.
                Monitor.Enter(m_JobLock);

                XmlDocument _currentJob = new XmlDocument();
                // Malformed XML throws here, and the catch below only writes a trace, so nothing
                // is saved or loaded.
                _currentJob.LoadXml(sReceivedJob);
                IJobFileDetails jobFileDetails = this.GetJobFileDetailsFromXMLDoc(_currentJob);
                // The job name is later used as both a folder name and a file name, so a name that
                // is not a plain file name causes the whole received job to be ignored.
                if (jobFileDetails != null && !IsPlainJobName(jobFileDetails.Name))
                {
                    Trace.WriteLine("DR_JobTest LoadJobFromMaster job name is not a valid file name");
                    jobFileDetails = null;
                }
                if (jobFileDetails != null)
                {
                    bool bIsCurrentlyOpenedJob = false;
                    // If a job with the same UID is already open, this method saves nothing and
                    // reloads nothing; UpdateJobFromMaster is the method that handles changes to
                    // the loaded job.
                    if (this.JobState == JobState.Loaded)
                    {
                        DataObjectUID jobUID = GetJobUID();
                        if ((jobUID != null) && (jobUID == jobFileDetails.JobUID))
                        {
                            bIsCurrentlyOpenedJob = true;
                        }
                    }

                    if (bIsCurrentlyOpenedJob == false)
                    {
                        //need to swap over comm1 and 2 ports as this is the slave system
                        JobFilemanagerUtils.SwapMasterSlaveTcvrCommPorts(ref _currentJob);

                        // The job name is used twice: as the job folder and as the file name
                        // without its extension.
                        string FilePath = jobFileDetails.Name;
                        string SavePath = String.Empty;

                        //load existing job if available, and add UI settings and logger file dir access to the job - these
                        //are stored in the slave until the time is right to transfer the job once they hve been loaded
                        XmlDocument LoadedJobDoc = this.GetJobDocFromDiskByJobID(jobFileDetails.JobUID);
                        // When the same job already exists on disk, the local logger element and
                        // UI settings are carried into the received job, and the existing file
                        // path is reused, so the received version overwrites that file.
                        if (LoadedJobDoc != null)
                        {
                            JobFilemanagerUtils.AddSlaveJobLoggerElementToReceivedMasterJob(ref _currentJob, LoadedJobDoc);

                            // The "//" XPath searches the whole loaded document, so the first
                            // JobSpecificUISettings element found anywhere is the one copied.
                            XmlNode UISettingsNode = LoadedJobDoc.DocumentElement.SelectSingleNode("//JobSpecificUISettings");
                            if (UISettingsNode != null)
                            {
                                XmlNode SysNode = _currentJob.DocumentElement.SelectSingleNode("//" + ComponentNames.SystemManagerCoreName);
                                if (SysNode != null)
                                {
                                    // The node has to be imported because it belongs to a
                                    // different document, and AppendChild does not accept nodes
                                    // owned by another document.
                                    System.Xml.XmlElement UISettingsElement = _currentJob.ImportNode(UISettingsNode, true) as System.Xml.XmlElement;
                                    if (UISettingsElement != null)
                                    {
                                        SysNode.AppendChild(UISettingsElement);
                                    }
                                }
                            }

                            SavePath = GetFilePathFromName(FilePath);
                        }
                        else
                        {
                            // This is a new job, so its folder is created first and the save path
                            // is built by hand.
                            this.CreateNewJobFolder(FilePath);

                            string strFileName = FilePath;

                            // For example, with m_sJobPath "C:\Jobs", name "Site1" and extension
                            // ".job", the path is "C:\Jobs\Site1\Site1.job".
                            SavePath = String.Format("{0}\\{1}\\{2}{3}", m_sJobPath, strFileName, FilePath, m_JobFileExtension);
                        }

                        string ErrorMsg = String.Empty;
                        // The file is written and loaded only if the integrity check passes;
                        // otherwise the error message is traced.
                        if (JobFilemanagerUtils.CheckJobIntegrity(_currentJob, out ErrorMsg)==true)
                        {
                        // m_bBackUpRequired is set only on this branch, which means only when the
                        // file was actually written.
                        _currentJob.Save(SavePath);
                        //new job saved so a backup must be done before another save can occur
                        m_bBackUpRequired = true;

                        LoadJob(jobFileDetails.Name, false);
                        }
                        else
                        {
                            Trace.WriteLine("DR_JobTest LoadJobFromMaster integrity check failed:" + ErrorMsg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only traced; the finally block still releases m_JobLock.
                Trace.WriteLine("DR_Exception in LoadJobFromMaster:" + ex.ToString());
            }
            finally
            {
                Monitor.Exit(m_JobLock);
            }

            Trace.WriteLine("DR_JobTest LoadJobFromMaster End");
        }

        /// <summary>
        /// Has the same signature as UpdateJobFromMaster so that method can be started through
        /// BeginInvoke.
        /// </summary>
        public delegate void UpdateJobFromMasterDelegate(string sReceivedJob, long nJobSaveCountFromMaster);

        /// <summary>
        /// Returns immediately; UpdateJobFromMaster then runs on a thread-pool thread with no
        /// completion callback.
        /// </summary>
        public void UpdateJobFromMasterAsync(string sReceivedJob, long nJobSaveCountFromMaster)
        {
            UpdateJobFromMasterDelegate deleg = new UpdateJobFromMasterDelegate(this.UpdateJobFromMaster);
            deleg.BeginInvoke(sReceivedJob, nJobSaveCountFromMaster, null, null);
        }

        public void UpdateJobFromMaster(string sReceivedJob, long nJobSaveCountFromMaster)
        {
            // An update is dropped if no job is loaded or if m_JobLock cannot be taken within 1000
            // ms; nothing here queues it or retries it.
            if (this.JobState == JobState.Loaded)
            {
                if (Monitor.TryEnter(m_JobLock, 1000))
                {
                    try
                    {
                        XmlDocument _currentJob = new XmlDocument();
                        // The comm ports are swapped before the job details are read, in the same
                        // order as a full load.
                        _currentJob.LoadXml(sReceivedJob);

                        //need to swap over comm1 and 2 ports as this is the slave system
                        JobFilemanagerUtils.SwapMasterSlaveTcvrCommPorts(ref _currentJob);

                        IJobFileDetails jobFileDetails = GetJobFileDetailsFromXMLDoc(_currentJob);
                        if (jobFileDetails != null)
                        {
                            IJobFileDetails cachedJobDetails = GetJobDetailsInterface();

                            if (cachedJobDetails != null)
                            {
                                // Only an update for the job that is currently loaded is applied;
                                // an update carrying any other UID is ignored without a message.
                                if (jobFileDetails.JobUID == cachedJobDetails.JobUID)
                                {
                                    //the NLogger component element is replaced with the cached one where it exists
                                    string cachedString = string.Empty;
                                    // The received logger element is replaced with the locally
                                    // cached one when the cache holds it, so the standby keeps its
                                    // own logger settings.
                                    if (JobFileManager.GetComponentXMLfromCache(typeof(Ixmebex.NLogger.LoggerCore), out cachedString))
                                        JobFilemanagerUtils.ReplaceJobComponentElement(ref _currentJob, typeof(Ixmebex.NLogger.LoggerCore).ToString(), cachedString);

                                    //add UI settings element from cache
                                    XmlNode smNode = _currentJob.DocumentElement.SelectSingleNode("//" + ComponentNames.SystemManagerCoreName);
                                    if (smNode != null)
                                    {
                                        string uiSettings = GetJobSpecificUISettingsXMLString();
                                        // Appending to InnerXml makes the element's contents be
                                        // parsed again with the cached UI settings string added at
                                        // the end.
                                        smNode.InnerXml += uiSettings;
                                    }

                                    // Sort the Reference Frames (so that the config file is saved in the correct order)
                                    JobFilemanagerUtils.SortXMLReferenceFrameList(ref _currentJob);

                                    // Update the job from the XmlDocument
                                    foreach (XmlElement el in _currentJob.DocumentElement.ChildNodes)
                                    {
                                        // Each top-level element name is used as an archive key,
                                        // and elements with no matching archive are skipped.
                                        IArchive archive = this.GetArchive(el.Name);
                                        if (archive != null)
                                        {
                                            // The logger archive is never updated from here, even
                                            // though its element was replaced above.
                                            if (archive.ArchiveName != typeof(LoggerCore).ToString())
                                            {
                                                // get the components XML that is stored in the cache
                                                string cachedComponentXml = string.Empty;
                                                // A component is updated only when the cache already
                                                // holds it and its OuterXml text differs; because
                                                // this is a plain string comparison, a change in
                                                // whitespace or attribute order also counts as a
                                                // change.
                                                if (JobFileManager.GetComponentXMLfromCache(archive.ArchiveName, out cachedComponentXml))
                                                {
                                                    if (el.OuterXml != cachedComponentXml)
                                                    {
                                                        // update the cache with the components new XML
                                                        JobFileManager.AddComponentXMLtoCache(el.Name, el.OuterXml);

                                                        // update the job with the components new XML
                                                        archive.UpdateFromXML(el.OuterXml);
                                                    }
                                                }							
                                            }
                                        }	
                                    }

                                    string FilePath = GetFilePathFromName(cachedJobDetails.Name);
                                    // The save path comes from the loaded job's cached name, not
                                    // from the name in the received document.
                                    SaveXMLDoc(ref _currentJob, FilePath);
                                    // The save count is copied from the primary's value rather
                                    // than incremented locally.
                                    this.JobSaveCount = nJobSaveCountFromMaster;

                                    //new job saved so a backup must be done before another save can occur
                                    m_bBackUpRequired = true;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures here go to the Windows event log, while LoadJobFromMaster
                        // writes its failures to trace.
                        WindowsEvent.Log(ex);
                    }
                    finally
                    {
                        Monitor.Exit(m_JobLock);
                    }
                }
            }
        }

        /// <summary>
        /// Succeeds only when all four components are in the cache; if any one is missing, it
        /// returns false and sJobXML stays empty.
        /// </summary>
        public bool GetJobFromCacheForTransferToSlave(out string sJobXML)
        {
            bool bOK = false;
            sJobXML = string.Empty;

            string sSMC = string.Empty;
            string sSC = string.Empty;
            string sDMC = string.Empty;
            string sTC = string.Empty;

            if (JobFileManager.GetComponentXMLfromCache(ComponentNames.SystemManagerCoreName, out sSMC) &&
                JobFileManager.GetComponentXMLfromCache(ComponentNames.SchedulerCoreName, out sSC) &&
                JobFileManager.GetComponentXMLfromCache(ComponentNames.DeviceManagerCoreName, out sDMC) &&
                JobFileManager.GetComponentXMLfromCache(ComponentNames.TrackerCoreName, out sTC))
            {
                XmlDocument _currentJob = new XmlDocument();

                // The root element name is ProductSettings.InstallName followed by "Job".
                XmlElement eleJob = _currentJob.CreateElement(Ixmebex.ProductSettings.InstallName + "Job");
                _currentJob.AppendChild(eleJob);

                // The fragments are joined in this order: system manager, scheduler, device
                // manager, tracker. Setting InnerXml parses them, so a malformed cached fragment
                // throws out of this method.
                eleJob.InnerXml = sSMC + sSC + sDMC + sTC;
                
               //remove UI settings from the job on the slave system
                JobFilemanagerUtils.RemoveElement(ref _currentJob, ComponentNames.s_sUISettingsXMLElementName);

                // The returned text is the root element's OuterXml, taken after the UI settings
                // element has been removed.
                sJobXML = eleJob.OuterXml;
                bOK = true;
            }

            return bOK;
        }

        /// <summary>
        ///Pass in the xml template definition which will replace the current default template 
        /// </summary>
        public bool ReplaceCurrentTemplate(string sTemplateData)
        {
            bool bOK = false;
            //creates a restore point from the current template
            this.CreateTemplateRestorePoint();

            // The restore point is made before the new data is parsed, so it exists even if
            // LoadXml then throws out of this method.
            XmlDocument _template = new XmlDocument();
            if (_template != null)
            {
                _template.LoadXml(sTemplateData);
                //template folder may not exist
                if (!Directory.Exists(m_sInstallationDataFilePath))
                {
                    // Create the folder if it does not exist
                    DirectorySecurity securitySettings = new DirectorySecurity();
                    // The security settings are filled in by SystemSecurity before the folder is
                    // created with them.
                    SystemSecurity.SetUserDirectorySecurity(securitySettings);
                    Directory.CreateDirectory(m_sInstallationDataFilePath, securitySettings);
                }	

                //need to swap over comm1 and 2 ports as this is the slave system
                JobFilemanagerUtils.SwapMasterSlaveTcvrCommPorts(ref _template);

                //save the sXML to disk
                _template.Save(GetFilePathForInstallationDataFile()); 
                // This is reached only after the save succeeds; the TemplateReplaced event is then
                // raised with an empty string argument.
                bOK = true;

                this.RaiseEvent(SystemManagerEventsEnum.eTemplateReplaced, string.Empty);
            }
            return bOK;
        }

        /// <summary>
        /// Parses every file with the job extension under m_sJobPath, including subfolders, and
        /// returns the first one whose UID value matches. It returns null if the folder is missing
        /// or no file matches, and files that fail to load or parse are skipped.
        /// </summary>
        private XmlDocument GetJobDocFromDiskByJobID(DataObjectUID JobUID)
        {
            XmlDocument doc = null;

            if (Directory.Exists(m_sJobPath))
            {
                //match the extensions saved in the job file, not the extension for the job filemanager type
                string strExtnMatch = "*" + m_JobFileExtension;

                string[] files = Directory.GetFiles(m_sJobPath, strExtnMatch, System.IO.SearchOption.AllDirectories);
                foreach (string sFile in files)
                {
                    try
                    {
                        //find the job file that the slave device was attached to
                        XmlDocument d = new XmlDocument();
                        d.Load(sFile);

                        IJobFileDetails jobFileDetails = GetJobFileDetailsFromXMLDoc(d);
                        if (jobFileDetails != null)
                        {
                            // UID values are compared rather than the UID objects themselves.
                            if (jobFileDetails.JobUID.Value == JobUID.Value)
                            {
                                doc = d;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //skip files that cannot be read
                    }
                }
            }

            return doc;
        }

        /// <summary>
        /// A null name, or a name containing invalid file name characters such as "a/b", fails the
        /// check. After dots and spaces are trimmed, ".." becomes empty and fails, "Site 1" passes,
        /// and an empty name passes.
        /// </summary>
        private static bool IsPlainJobName(string name)
        {
            if (name == null || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }
            return name.Length == 0 || name.Trim('.', ' ').Length > 0;
        }

        /// <summary>
        /// Uses the first JobDetails element anywhere in the document and the first UID element
        /// inside it, and returns null if the document or either element is missing. A missing Name
        /// or Description becomes "", and a missing CreatedFromTemplate becomes false.
        /// </summary>
        private IJobFileDetails GetJobFileDetailsFromXMLDoc(XmlDocument doc)
        {
            IJobFileDetails jobFileDetails = null;
            if (doc != null)
            {
                XmlElement eleJobDetails = doc.DocumentElement.GetElementsByTagName("JobDetails")[0] as XmlElement;
                if (eleJobDetails != null)
                {
                    XmlElement eleUid = eleJobDetails.GetElementsByTagName("UID")[0] as XmlElement;
                    if (eleUid != null)
                    {
                        jobFileDetails = new JobDetails();
                        jobFileDetails.JobUID = UID.BaseUID.GenerateUIDFromXML(eleUid) as UID.DataObjectUID;
                        jobFileDetails.Name = XMLHelper.LoadAttribute(eleJobDetails, "Name", "");
                        jobFileDetails.Description = XMLHelper.LoadAttribute(eleJobDetails, "Description", "");
                        jobFileDetails.CreatedFromTemplate = XMLHelper.LoadAttribute(eleJobDetails, "CreatedFromTemplate", false);
                    }
                }
            }
            return jobFileDetails;
        }
    }
}
