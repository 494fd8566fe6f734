using System;
using System.Collections.Generic;
using System.Xml;
using Observations = Ixmebex.Observations;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.NLogger.Admin;
using System.Resources;
using System.Reflection;
using UID = Ixmebex.UID;
using Ixmebex.IBase;
using IAlarm = Ixmebex.AlarmModel.IAlarm;
using AlarmModel = Ixmebex.AlarmModel;
using EventModel = Ixmebex.EventModel;
using Ixmebex.UID;
using System.Diagnostics;
using IxmebexException = Ixmebex.Helpers.IxmebexException;
using Ixmebex.Helpers;
using ErrorCodes = Ixmebex.Helpers.ErrorCodes;
using System.Threading;
using Ixmebex.Generic.DataTypes.Primitives;
using ilogger = Ixmebex.NLogger.ILogger;

namespace Ixmebex.NLogger
{
    #region LoggerCore

    [Serializable]
    public class LoggerCore :
        ILoggerCore,
        InterfaceBase,
        AlarmModel.IAlarmsReg,
        EventModel.IEventsReg,
        IAlarmsAndEvents,
        IArchive
    {
        #region Member data

        private Logger m_Logger;                                        // logger object
        private DataObjectUID m_ComponentUID;                           // Default logger uid object

        private AlarmModel.IAlarmManagerClientComponent m_AlarmMgrClient;
        private EventModel.IEventManager m_EventManager;

        private bool m_bRegisteredWithAlarmManager;
        private bool m_bRegisteredWithEventManager;
        private bool m_bReadOnly;                                       // Identifies if the logger is read only or not.
        private bool m_bFullLoad = false;                               // Identifies if the logger should do a full load of the logger database, by default it will only load limited data

        private System.Threading.ManualResetEvent m_JobActivityEvent;

        #endregion //#region Member data

        #region Properties

        /// <summary>
        /// Process Priority Class.
        /// </summary>
        public ProcessPriorityClass ProcessPriorityClass
        {
            get
            {
                return System.Diagnostics.Process.GetCurrentProcess().PriorityClass;
            }
            set
            {
                System.Diagnostics.Process.GetCurrentProcess().PriorityClass = value;
            }
        }
        #endregion //#region Properties

        #region Constructor(s)

        public LoggerCore()
        {
            m_Logger = null;
            m_ComponentUID = null;
            m_AlarmMgrClient = null;
            m_EventManager = null;

            m_bRegisteredWithAlarmManager = false;
            m_bRegisteredWithEventManager = false;

            m_JobActivityEvent = new System.Threading.ManualResetEvent(true);

            #region Create the loggers UID

            // Create a unique id for the logger
            try
            {
                m_ComponentUID = new DataObjectUID(typeof(LoggerCore).ToString().GetHashCode());
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected exception thrown when trying to initialise Loggers component UID value.", (int)ErrorCodes.LC_LOGGER_CONSTRUCTOR5);
            }
            #endregion //#region Create the loggers UID

            #region Create the logger (normal mode)

            // Create the logger object here
            try
            {
                Ixmebex.Time.ITimeProvider iTimeProvider = new Ixmebex.Time.TimeProvider();
                m_Logger = new Logger(iTimeProvider);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected exception thrown when trying to create Logger.", (int)ErrorCodes.LC_LOGGER_CONSTRUCTOR6);
            }

            #endregion //#region Create the logger (normal mode)
        }

        #endregion //#region Constructor(s)////////////////////////////////////////////////////////
        
        /// <summary>
        /// Returns the actual logger interface.
        /// </summary>
        public virtual ILogger LoggerInterface
        {
            get { return m_Logger; }
        }

        #region method memebers
        public UID.DataObjectUID ComponentUID
        {
            get { return m_ComponentUID; }
        }

        /// <summary>
        /// Returns or sets whether the logger is read only.
        /// </summary>
        public virtual bool ReadOnly
        {
            get { return m_bReadOnly; }
            set
            {
                m_bReadOnly = value;
                if (m_Logger != null)
                {
                    m_Logger.ReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Identifies if the logger should do a full loda of the logger database.
        /// By default it will do a limited dataload
        /// </summary>
        public virtual bool FullLoad
        {
            get { return m_bFullLoad; }
            set
            {
                m_bFullLoad = value;
                if (m_Logger != null)
                {
                    m_Logger.FullLoad = value;
                }
            }
        }

        /// <summary>
        /// Returns the logger object.  This object can then be shared with all applications.
        /// </summary>
        /// <returns>A logger object or null if it fails</returns>
        public virtual ILogger GetLogger()
        {
            return m_Logger;
        }

        /// <summary>
        /// Sets the Alarm and Event Manager interfaces
        /// </summary>
        /// <param name="iAM">Alarm Mgr interface</param>
        /// <param name="iEM">Event Mgr interace</param>
        public void SetInterfaces(AlarmModel.IAlarmManager iAM, EventModel.IEventManager iEM)
        {
            AlarmMgrClientInterface = iAM;
            RegisterWithAlarmMgr();

            EventMgrInterface = iEM;
            RegisterWithEventMgr();
        }

        /// <summary>
        /// Sets the AlarmManagerClient interface
        /// </summary>
        public virtual AlarmModel.IAlarmManagerClientComponent AlarmMgrClientInterface
        {
            set { m_AlarmMgrClient = value; }
        }

        /// <summary>
        /// Registers the Logger as a client to the Alarm Mgr Interface
        /// </summary>
        public virtual bool RegisterWithAlarmMgr()
        {
            bool bSuccess = m_bRegisteredWithAlarmManager;

            if (((object)m_AlarmMgrClient != null) && (!bSuccess))
            {
                try
                {
                    ResourceManager rm = new ResourceManager("LoggerCore.Resources", Assembly.GetExecutingAssembly());
                    if (rm != null)
                    {
                        string aids = rm.GetObject("AlarmIDResourceFile").ToString();
                        m_AlarmMgrClient.Register(m_ComponentUID, "Logger", aids);
                        bSuccess = true;
                        if (m_bRegisteredWithEventManager)
                        {
                            m_Logger.LoggerAlarmAndEvents = (IAlarmsAndEvents)this;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected exception thrown when the Logger is trying to register with the Alarm Manager.", (int)ErrorCodes.LC_LOGGER_REGISTERWITHALARMMGR1);
                    bSuccess = false;
                }
            }

            m_bRegisteredWithAlarmManager = bSuccess;
            return bSuccess;
        }

        /// <summary>
        /// Sets the EventManager interface
        /// </summary>
        public virtual EventModel.IEventManager EventMgrInterface
        {
            set { m_EventManager = value; }
        }

        /// <summary>
        /// Registers the Logger as a client to the Event Mgr Interface
        /// </summary>
        public virtual bool RegisterWithEventMgr()
        {
            bool bSuccess = m_bRegisteredWithEventManager;

            if (((object)m_EventManager != null) && (!bSuccess))
            {
                try
                {
                    ResourceManager rm = new ResourceManager("LoggerCore.Resources", Assembly.GetExecutingAssembly());
                    if (rm != null)
                    {
                        string aids = rm.GetObject("EventIDResourceFile").ToString();
                        m_EventManager.Register(m_ComponentUID, "Logger", "LOG", aids);
                        bSuccess = true;
                        if (m_bRegisteredWithAlarmManager)
                        {
                            m_Logger.LoggerAlarmAndEvents = (IAlarmsAndEvents)this;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected exception thrown when the Logger is trying to register with the Event Manager.", (int)ErrorCodes.LC_LOGGER_REGISTERWITHEVENTMGR1);
                    bSuccess = false;
                }
            }

            m_bRegisteredWithEventManager = bSuccess;
            return bSuccess;
        }
        #endregion



        #region methods
        /// <summary>
        /// Raises an alarm directly via the Alarm Manager Interface
        /// </summary>
        /// <param name="SourceUID">Source component UID, if null will be the Loggers UID value</param>
        /// <param name="OriginatorUID">Originator component UID</param>
        /// <param name="Category">Generic UIDs, 'comm', 'navigation etc'</param>
        /// <param name="Severity">Severity of the alarm</param>
        /// <param name="AlarmTypeID">Unique Id of the alarm</param>
        /// <param name="Params">Any parameters</param>
        /// <returns>The alarm UID if successful otherwise null</returns>
        public virtual DataObjectUID RaiseAlarm(PhysicalObjectUID SourceUID, ReferenceFrameUID OriginatorUID,
            DataObjectUID Category, AlarmModel.eSeverity Severity, int AlarmTypeID, List<string> Params)
        {
            DataObjectUID uidAlarm = null;
            try
            {
                if (m_AlarmMgrClient != null)
                {
                    // If the source UID value is null then return a portable device UID value
                    if (SourceUID == null)
                    {
                        SourceUID = new PhysicalObjectUID(m_ComponentUID.Value);
                    }
                    uidAlarm = m_AlarmMgrClient.RaiseAlarm(m_ComponentUID, SourceUID, OriginatorUID, Category, Severity, AlarmTypeID, Params);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected exception thrown when the Logger is trying to raise an Alarm.", (int)ErrorCodes.LC_LOGGER_RAISEALARM);
            }
            return uidAlarm;
        }

        /// <summary>
        /// Clear an alarm that has been raised
        /// </summary>
        /// <param name="alarmUID">Alarm UID</param>
        /// <param name="SourceUID">Source UID, used if AlarmUID is null</param>
        /// <param name="AlarmTypeID">Alarm typeID, used if AlarmUID is null</param>
        public virtual void ClearAlarm(DataObjectUID alarmUID, PhysicalObjectUID SourceUID,
            int AlarmTypeID)
        {
            try
            {
                if (m_AlarmMgrClient != null)
                {
                    // If the source UID value is null then return a portable device UID value
                    if ((alarmUID == null) && (SourceUID == null))
                    {
                        SourceUID = new PhysicalObjectUID(m_ComponentUID.Value);
                    }
                    m_AlarmMgrClient.ClearAlarm(m_ComponentUID, alarmUID,
                        SourceUID, AlarmTypeID);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected exception thrown when the Logger is trying to clear an Alarm.", (int)ErrorCodes.LC_LOGGER_CLEARALARMS1);
            }
        }

        /// <summary>
        /// Clears all the alarms for the source UID
        /// </summary>
        /// <param name="SourceUID">Source UID of the alarms to clear</param>        
        public virtual void ClearAlarms(PhysicalObjectUID SourceUID)
        {
            try
            {
                if ((m_AlarmMgrClient != null) && (SourceUID != null))
                {
                    m_AlarmMgrClient.ClearAlarms(m_ComponentUID, SourceUID);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected exception thrown when the Logger is trying to clear alarms.", (int)ErrorCodes.LC_LOGGER_CLEARALARMS2);
            }
        }

        /// <summary>
        /// Raises an Event directly via the Event Manager Interface
        /// </summary>
        /// <param name="SrcUID">Source of the event</param>
        /// <param name="ParentUID">ParentUID of the event</param>
        /// <param name="AssocUID">Association UID</param>
        /// <param name="EventID">ID of the event</param>
        /// <param name="Params">Event parameters</param>
        public virtual void RaiseEvent(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID,
            AssociationUID AssocUID, int EventID, List<string> Params)
        {
            try
            {
                if (m_EventManager != null)
                {
                    // If the source UID value is null then return a portable device UID value
                    if (SrcUID == null)
                    {
                        SrcUID = new PhysicalObjectUID(m_ComponentUID.Value);
                    }
                    m_EventManager.RaiseEvent(SrcUID, ParentUID, AssocUID, m_ComponentUID, EventID, Params);
                }
            }
            catch (Exception ex)
            {
                string sMessage = string.Format("[LOG]:[LC] Unexpected exception throw1n when the Logger is trying to raise an Event (1).  Info: SrcUID {0}, EventID {1}.", SrcUID, EventID);
                WindowsEvent.Log(ex, sMessage, (int)ErrorCodes.LC_LOGGER_RAISEEVENT1);
            }
        }

        /// <summary>
        /// Raises an Event directly via the Event Manager Interface
        /// </summary>
        /// <param name="anEvent">The event to raise.</param>
        public virtual void RaiseEvent(EventModel.IEvent anEvent)
        {
            try
            {
                EventModel.Event anEventCast = (EventModel.Event)anEvent;
                if (m_EventManager != null)
                {
                    // If the source UID value is null then return a portable device UID value
                    if (anEventCast.SourceUID == null)
                    {
                        anEventCast.SourceUID = new PhysicalObjectUID(m_ComponentUID.Value);
                    }
                    m_EventManager.RaiseEvent(anEventCast);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected exception thrown when the Logger is trying to raise an Event (2).", (int)ErrorCodes.LC_LOGGER_RAISEEVENT2);
            }
        }

        /// <summary>
        /// Raises a series of Events directly via the Event Manager Interface
        /// </summary>
        /// <param name="EventsList">List of IEvent</param>
        public virtual void RaiseEvents(List<EventModel.IEvent> EventsList)
        {
            try
            {
                if (m_EventManager != null)
                {
                    List<EventModel.Event> cEvents = new List<EventModel.Event>();
                    foreach (EventModel.IEvent i in EventsList)
                    {
                        cEvents.Add((EventModel.Event)i);
                    }
                    foreach (EventModel.IEvent e in cEvents)
                    {
                        if (e.SourceUID == null)
                        {
                            e.SourceUID = new PhysicalObjectUID(m_ComponentUID.Value);
                        }
                    }



                    m_EventManager.RaiseEvent(cEvents);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected exception thrown when the Logger is trying to raise Events.", (int)ErrorCodes.LC_LOGGER_RAISEEVENTS);
            }
        }

        /// <summary>
        /// Reset the logger.
        /// </summary>
        public void Reset()
        {

        }

        /// <summary>
        /// Shuts the logger component
        /// </summary>
        public void Shutdown()
        {
            try
            {
                // Make sure the read thread has been stopped first
                LoggerInterface.LoggerAdminInterface.StopMonitors();

                LoggerInterface.LoggerRepositoryInterface.ShutdownEvent();
                this.Close();
                SimpleThread.Start(new ParameterizedThreadStart(ExitShortly), true, true);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void ExitShortly(object o)
        {
            try
            {
                System.Threading.Thread.Sleep(100);
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns boolean this component is ready to archive itself
        /// </summary>
        public bool IsReady()
        {
            return true;
        }

        /// <summary>
        /// Alerts this component that some other component wants to archive itself
        /// and its considering suspending some components so that the report generation can be speeded up
        /// </summary>
        public void RequestPermissionToSuspend()
        {
            return;
        }

        /// <summary>
        /// Returns an interface that allows the LoggerCore archive itself.
        /// </summary>
        /// <returns>An archive interface.</returns>
        public virtual IArchive GetArchive()
        {
            return this;
        }

        /// <summary>
        /// Returns the name of the archive
        /// </summary>
        public string ArchiveName
        {
            get { return ComponentNames.LoggerCoreName; }
        }

        /// <summary>
        /// Save the loggercore stuff.
        /// </summary>
        /// <returns></returns>
        public virtual string SaveToXML()
        {
            string sOutput = null;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement levelChild = xmlDoc.CreateElement(ArchiveName);
                xmlDoc.AppendChild(levelChild);


                #region save the version number
                try
                {
                    // save the version number
                    XMLHelper.SaveAttribute(ref xmlDoc, ref levelChild, "Version", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());

                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected LoggerCore exception thrown when saving xml job data.", (int)ErrorCodes.LC_SAVE_XML_DATA3);
                }
                #endregion



                string sRepositoryOutput = string.Empty;
                string sAdminOutput = string.Empty;

                #region Retrieve the logger repository and logger admin xml
                try
                {
                    // now retrieve the repository stuff
                    IArchive hRArchive = GetArchiveForLoggerRepository(LoggerInterface);
                    if (hRArchive != null)
                    {
                        sRepositoryOutput = hRArchive.SaveToXML();
                    }

                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
                try
                {
                    // now retrieve the admin stuff
                    IArchive hAArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                    if (hAArchive != null)
                    {
                        sAdminOutput = hAArchive.SaveToXML();
                    }

                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
                #endregion


                levelChild.InnerXml = sRepositoryOutput + sAdminOutput;
                sOutput = xmlDoc.InnerXml;

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                sOutput = "";
            }
            return sOutput;
        }

        /// <summary>
        /// Load the loggercore stuff
        /// </summary>
        /// <param name="XmlStr"></param>
        public virtual void LoadFromXML(string XmlStr)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(XmlStr);

                if (xmlDoc.DocumentElement.Name == ArchiveName)
                {
                    IArchive hRArchive = GetArchiveForLoggerRepository(LoggerInterface);
                    IArchive hAArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                    if ((hRArchive != null) && (hAArchive != null))
                    {
                        foreach (XmlElement xmlNode in xmlDoc.DocumentElement.ChildNodes)
                        {
                            if (xmlNode.Name == hRArchive.ArchiveName)
                            {
                                hRArchive.LoadFromXML(xmlNode.OuterXml);
                            }
                            else if (xmlNode.Name == hAArchive.ArchiveName)
                            {
                                hAArchive.LoadFromXML(xmlNode.OuterXml);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LOG]:[LC] Unexpected exception thrown when the Logger is trying to load an xml job.", (int)ErrorCodes.LC_LOAD_XML_DATA2);
            }

        }

        /// <summary>
        /// Update the loggercore stuff from XML.
        /// </summary>
        /// <param name="XmlStr"></param>
        public virtual void UpdateFromXML(string XmlStr)
        {

        }

        /// <summary>
        /// Close the loggercore.
        /// </summary>
        public virtual void Close()
        {
            try
            {
                IArchive iArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if (iArchive != null)
                {
                    iArchive.Close();
                }

                iArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if (iArchive != null)
                {
                    iArchive.Close();
                }

                m_JobActivityEvent.Set();

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// New with no params for backwards compatibility.
        /// </summary>
        public virtual void New(string sXMLInstallationData)
        {
            New();
        }

        /// <summary>
        /// New
        /// </summary>
        /// <returns></returns>
        public virtual void New()
        {
            try
            {
                Close();

                IArchive iArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if (iArchive != null)
                {
                    iArchive.New();
                }

                iArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if (iArchive != null)
                {
                    iArchive.New();
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Gets the template data.
        /// </summary>
        /// <returns>The template data.</returns>
        public string GetTemplateData()
        {
            string result = null;
            try
            {
                XmlDocument xDoc = new XmlDocument();
                XmlElement xElement = xDoc.CreateElement(ArchiveName);
                xDoc.AppendChild(xElement);

                result = xDoc.InnerXml;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return result;
        }

        /// <summary>
        /// Contains template data.
        /// </summary>
        /// <returns>Indicates if there is any relevant template data in this component.</returns>
        public virtual bool ContainsTemplateData()
        {
            bool bReturn = false;
            try
            {
                // now retrieve the repository stuff
                IArchive hIArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if ((hIArchive != null) && hIArchive.ContainsTemplateData())
                {
                    bReturn = true;
                }
                hIArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if ((hIArchive != null) && hIArchive.ContainsTemplateData())
                {
                    bReturn = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bReturn;
        }

        /// <summary>
        /// Sets as template.
        /// </summary>
        /// <param name="bTemplate">Whether this component should be treated as a template.</param>
        public virtual void SetAsTemplate(bool bTemplate)
        {
            try
            {
                // now retrieve the repository stuff
                IArchive hIArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if (((object)hIArchive != null))
                {
                    hIArchive.SetAsTemplate(bTemplate);
                }

                // now retrieve the admin stuff
                hIArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if (((object)hIArchive != null))
                {
                    hIArchive.SetAsTemplate(bTemplate);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Indicates a job is about to be loaded.
        /// </summary>
        /// <param name="sJobName">The job name.</param>
        public virtual void JobStartLoading(string sJobName)
        {
            lock (m_JobActivityEvent)
            {
                m_JobActivityEvent.WaitOne();
                m_JobActivityEvent.Reset();
            }

            try
            {
                // now retrieve the archive and pass along this notification
                IArchive hArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.JobStartLoading(sJobName);
                }

                // now retrieve the archive and pass along this notification
                hArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.JobStartLoading(sJobName);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Indicates that a job has been loaded.
        /// </summary>
        /// <param name="sJobName">The job name.</param>
        public virtual void JobFinishLoading(string sJobName)
        {
            try
            {
                // now retrieve the archive and pass along this notification
                IArchive hArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.JobFinishLoading(sJobName);
                }

                // now retrieve the archive and pass along this notification
                hArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.JobFinishLoading(sJobName);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            m_JobActivityEvent.Set();
        }

        /// <summary>
        /// Indicates a job is about to be created.
        /// </summary>
        /// <param name="sJobName">The job name.</param>
        public virtual void NewJobStartLoading(string sJobName)
        {
            lock (m_JobActivityEvent)
            {
                m_JobActivityEvent.WaitOne();
                m_JobActivityEvent.Reset();
            }

            try
            {
                // now retrieve the archive and pass along this notification
                IArchive hArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.NewJobStartLoading(sJobName);
                }

                // now retrieve the archive and pass along this notification
                hArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.NewJobStartLoading(sJobName);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Indicates that a job has been created.
        /// </summary>
        /// <param name="sJobName">The job name.</param>
        public virtual void NewJobFinishLoading(string sJobName)
        {
            try
            {
                // now retrieve the archive and pass along this notification
                IArchive hArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.NewJobFinishLoading(sJobName);
                }

                // now retrieve the archive and pass along this notification
                hArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.NewJobFinishLoading(sJobName);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            m_JobActivityEvent.Set();
        }

        /// <summary>
        /// Indicates that a job will be saved soon.
        /// </summary>
        /// <param name="sJobName">The job name.</param>
        public virtual void JobSaveAsStart(string sJobName)
        {
            try
            {
                // now retrieve the archive and pass along this notification
                IArchive hArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.JobSaveAsStart(sJobName);
                }

                // now retrieve the archive and pass along this notification
                hArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.JobSaveAsStart(sJobName);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Indicates that a job will been saved.
        /// </summary>
        /// <param name="sJobName">The job name.</param>
        public virtual void JobSaveAsFinish(string sJobName)
        {
            try
            {
                // now retrieve the archive and pass along this notification
                IArchive hArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.JobSaveAsFinish(sJobName);
                }

                // now retrieve the archive and pass along this notification
                hArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.JobSaveAsFinish(sJobName);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Subscribes to a job request update notification.  This enables you to ask for a job
        /// save when some event occurs that may require the update to the  job database.  If this
        /// is called it will only occur on a job loaded and not a template.
        /// </summary>
        public virtual void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            try
            {
                // now retrieve the archive and pass along this notification
                IArchive hArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.SubscribeToJobUpdateSaveRequest(JobSaveRequestDelegate);
                }

                // now retrieve the archive and pass along this notification
                hArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.SubscribeToJobUpdateSaveRequest(JobSaveRequestDelegate);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Unsubscribes from job update save request.
        /// </summary>
        public virtual void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            try
            {
                // now retrieve the archive and pass along this notification
                IArchive hArchive = GetArchiveForLoggerRepository(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.UnSubscribeToJobUpdateSaveRequest(JobSaveRequestDelegate);
                }

                // now retrieve the archive and pass along this notification
                hArchive = GetArchiveForLoggerAdmin(LoggerInterface);
                if ((hArchive != null))
                {
                    hArchive.UnSubscribeToJobUpdateSaveRequest(JobSaveRequestDelegate);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Retrieves the IArchive for the logger repository.
        /// </summary>
        private IArchive GetArchiveForLoggerRepository(ILogger aLogger)
        {
            IArchive hIArchive = null;
            try
            {
                if (((object)aLogger != null))
                {
                    NLogger.Repository.ILoggerRepository hILoggerRepository = LoggerInterface.LoggerRepositoryInterface;
                    if (((object)hILoggerRepository != null))
                    {
                        hIArchive = hILoggerRepository.GetArchive();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return hIArchive;
        }

        /// <summary>
        /// Retrieves the IArchive for the logger admin.
        /// </summary>
        private IArchive GetArchiveForLoggerAdmin(ILogger aLogger)
        {
            IArchive hIArchive = null;
            try
            {
                if (((object)aLogger != null))
                {
                    NLogger.Admin.ILoggerAdmin hAlarmAdmin = LoggerInterface.LoggerAdminInterface;
                    if (((object)hAlarmAdmin != null))
                    {
                        hIArchive = hAlarmAdmin.GetArchive();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return hIArchive;
        }
        #endregion//#region private methods)
    }

    #endregion //#region LoggerCore

}//namespace Ixmebex.NLogger
