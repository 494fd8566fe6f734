/*
 * Wraps the Scheduler as a system component. It constructs the Scheduler, whose thread starts at
 * once, then SetInterfaces wires in the tracker, device manager, alarm manager and event manager
 * and registers resource descriptions with the last two. Settings are saved and loaded as an XML
 * archive whose root element is named by ArchiveName; documents with any other root are ignored.
 * The job-loading hooks resume the Scheduler and block until its loop is running again, while
 * RequestPermissionToSuspend blocks until the loop is suspended. Both poll every 100 ms with no
 * timeout.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Threading;
using Ixmebex.IBase;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NTracker;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using System.Reflection;
using System.Resources;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// Class that describes the Scheduler Core for OCTOPUS's 2 and 3
    /// The main core module. This module performs the following task:
    /// <l>Sets up a channel reservation scheme to allocate each processor a dedicated
    /// channel in each rotation.</l>
    /// <l>Runs a schedule of measurements, to fit in with several Transceivers operating 
    /// simultaneously</l>
    /// <l>Starts the transceivers acquiring for detections, which will return
    /// a list of ranges and phase difference values to the measurement engine</l>
    /// <l>Instigates the navigation solver after each rotation event</l>
    /// <l>Output the navigation engine results to the Archive component</l>
    /// </summary>
    [Serializable]
    public class SchedulerCore : IScheduler, InterfaceBase, IArchive, IAlarmsReg, IEventsReg
    {
        /// <summary>
        /// The scheduler module
        /// </summary>
        private Scheduler m_Scheduler;
        /// <summary>
        /// The OCTOPUS tracking engine core
        /// </summary>
        private ITrackerCore m_TrackerCore;
        /// <summary>
        /// The OCTOPUS Device Manager 
        /// </summary>
        private IDeviceProvider m_DeviceManagerCore;
        /// <summary>
        /// Unique ID of this module
        /// </summary>
        private DataObjectUID m_ComponentUID;
        /// <summary>
        /// The alarm manager client interface, for alarms.
        /// </summary>
        private IAlarmManagerClientComponent m_AlarmMgrClient;

        /// <summary>
        /// The Event manager client interface, for advanced alarms.
        /// </summary>
        private IEventManager m_EventManager;

        /// <summary>
        /// Has this module registered with the Alarm Management Server
        /// </summary>
        private Boolean m_bRegisteredWithAlarmManager;

        /// <summary>
        /// Flag to indicate if the object has registered with the Event Manager
        /// So that we may send alerts in the case of import/export failure for
        /// resilience and cablersystem configuration alert
        /// </summary>
        private bool m_bRegisteredWithEventManager;


        /// <summary>
        /// Constructor
        /// Setup the component dependencies
        /// </summary>
        public SchedulerCore()
        {            
            // Creating the Scheduler starts its background thread, so scheduling is live before
            // SetInterfaces supplies any collaborators.
            m_Scheduler = new Scheduler();
			
			m_TrackerCore = null;
			m_DeviceManagerCore = null;
			m_ComponentUID = null;
			m_AlarmMgrClient = null;
			m_EventManager = null;
			m_bRegisteredWithAlarmManager = false;
			m_bRegisteredWithEventManager = false;

           
                        try
            {
                // The UID is derived from the hash of this type's name, so every instance shares
                // it. A failure is logged and leaves it null, and that null is what the alarm and
                // event registrations then receive.
                m_ComponentUID = new DataObjectUID((long)typeof(SchedulerCore).ToString().GetHashCode());
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc, A.AD.B(6623) );
            }
		}
        /// <summary>
        /// Reset the structure
        /// </summary>
        public void Reset()
        {

        }

        /// <summary>
        /// Shutdown the  module and close the device interface
        /// </summary>
        public void Shutdown()
        {
            // This only signals the loop to stop. It neither waits for the thread nor clears
            // alarms; Close clears the alarm.
            m_Scheduler.Shutdown();
        }

        /// <summary>
        /// Check the state of the object
        /// </summary>
        /// <returns></returns>
        public bool IsReady()
        {
            // Returns true whatever state the scheduler thread is in.
            return true;
        }

        /// <summary>
        /// See and interact with the archive 
        /// </summary>
        /// <returns></returns>
        public virtual IArchive GetArchive()
        {
            return (this);
        }

        /// <summary>
        /// Retrieve the archive name
        /// </summary>
        public string ArchiveName
        {
            get
            {
                return(ComponentNames.SchedulerCoreName);
            }
        }


        /// <summary>
        /// Create a block of archive data
        /// </summary>
        /// <returns></returns>
        public virtual String SaveToXML()
        {
            // A new document is built on every call. Its root, named ArchiveName, holds an
            // assembly version attribute followed by the negotiator and core elements.
            XmlDocument doc = new XmlDocument();

            // Create element for root of element strings
            XmlElement productinfo = doc.CreateElement(ArchiveName);

            // Append the root
            doc.AppendChild(productinfo);

            try
            {
                // If reading or writing the version fails, the failure is logged and the save
                // continues without it.
                XMLHelper.SaveAttribute(ref doc, ref productinfo, A.AD.B(6179), Assembly.GetExecutingAssembly().GetName().Version.ToString());
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc, A.AD.B(6194), 51674 );
            }


            // Call sub components
            if (m_Scheduler != null)
                m_Scheduler.SaveToXML(ref doc, ref productinfo);
                 
            // No XML declaration is added to the document, so the string holds only the root
            // element and its contents.
            return  doc.InnerXml;
        }

        /// <summary>
        /// Load a block of XML data
        /// </summary>
        /// <param name="XmlStr"></param>
        public virtual void LoadFromXML(string XmlStr)
        {
            // Load the Xml from database 
            XmlDocument doc = new XmlDocument();
            // Malformed text makes LoadXml throw, and that exception propagates to the caller.
            doc.LoadXml(XmlStr);

            // Ensure the root is OK
            if (doc.DocumentElement.Name == ArchiveName)
            {
                // Reached only when the root name matches ArchiveName; any other root is ignored
                // without error.
                if (m_Scheduler != null)
                    m_Scheduler.LoadFromXML(doc);
            }
        }

        /// <summary>
        /// Update from XML telling it to do an update. Support for VRM replication
        /// and allow for dynamic changes later.
        /// </summary>
        /// <param name="XmlStr"></param>
        public virtual void UpdateFromXML(string XmlStr)
        {
            // Load the Xml from database 
            XmlDocument doc = new XmlDocument();
            // This does exactly what LoadFromXML does; there is no separate partial-update path.
            doc.LoadXml(XmlStr);

            // Ensure the root is OK
            if (doc.DocumentElement.Name == ArchiveName)
            {
                if (m_Scheduler != null)
                    m_Scheduler.LoadFromXML(doc);
            }
        }

        /// <summary>
        /// Closes the archive and return to an empty state
        /// </summary>
        public virtual void Close()
        {
            // Clears the time-synchronisation alarm and closes the core, while the scheduler
            // thread keeps running.
            m_Scheduler.Close();
        }

        /// <summary>
        /// Does the close with the xml document
        /// </summary>
        /// <param name="sXMLInstallationData"></param>
        public virtual void New(String sXMLInstallationData)
        {
            // Close current installation
            Close();

            // Load from xml
            LoadFromXML(sXMLInstallationData);
        }

        /// <summary>
        /// Closes the archive in a state suitable for a new empty document
        /// </summary>
        public virtual void New()
        {
            // Same as Close; nothing is loaded afterwards.
            Close();
        }



        /// <summary>
        /// Get some template data of the archive
        /// </summary>
        /// <returns></returns>
        public string GetTemplateData()
        {
            // Always empty, consistent with ContainsTemplateData returning false.
            return string.Empty;
        }

        /// <summary>
        /// does the component contain template data
        /// </summary>
        /// <returns></returns>
        public virtual bool ContainsTemplateData()
        {
            return false;
        }

        /// <summary>
        /// Tell the component to implement the template
        /// </summary>
        /// <param name="bTemplate"></param>
        public virtual void SetAsTemplate(bool bTemplate)
        {
        }

        public virtual void JobStartLoading(string sJobName)
        {
        }


        /// <summary>
        /// Resumes the scheduler and blocks the caller until the loop has left its suspended state.
        /// While time is unstable and a PTP-capable controller is present, that wait lasts until
        /// time stabilises.
        /// </summary>
        public virtual void JobFinishLoading(string sJobName)
        {
            if (m_Scheduler != null)
            {
                m_Scheduler.Resume();

                bool bSuspended;
                do
                {
                    // The sleep comes before the first check, so the call takes at least 100 ms
                    // even when the scheduler was never suspended.
                    Thread.Sleep(100);
                    bSuspended = m_Scheduler.IsSuspended();
                } while (bSuspended);
            }
        }


        public virtual void NewJobStartLoading(string sJobName)
        {
            // No action
        }

        /// <summary>
        /// Performs the same resume-and-wait as JobFinishLoading.
        /// </summary>
        public virtual void NewJobFinishLoading(string sJobName)
        {
            if (m_Scheduler != null)
            {
                m_Scheduler.Resume();

                bool bSuspended;
                do
                {
                    Thread.Sleep(100);
                    bSuspended = m_Scheduler.IsSuspended();
                } while (bSuspended);
            }
        }

        public virtual void JobSaveAsStart(string sJobName)
        {
        }

        public virtual void JobSaveAsFinish(string sJobName)
        {
        }
        public virtual void SubscribeToJobUpdateSaveRequest(
            BaseSuperDelegate JobSaveRequestDelegate)
        {
            // No action
        }

        public virtual void UnSubscribeToJobUpdateSaveRequest(
            BaseSuperDelegate JobSaveRequestDelegate)
        {
            // No action
        }

        #region IScheduler Members

        /// <summary>
        /// Call this function to guarantee that the scheduler won't do anything
        /// else from the point where this function is called.
        /// This call will block until the scheduler has suspended.
        /// </summary>
        public void RequestPermissionToSuspend()
        {
            Stopwatch stpWatch = new Stopwatch();
            stpWatch.Start();

            // Sets only the request flag; the loop acts on it at the start of its next pass.
            m_Scheduler.Suspend();

            bool bSuspended;
            do
            {
                // Polls every 100 ms with no timeout. m_bSuspended is set only by the scheduler
                // thread, so if that thread has already exited while the flag is false, this wait
                // does not end.
                Thread.Sleep(100);

                bSuspended = m_Scheduler.IsSuspended();
									
            } while ( !bSuspended );


        }

        /// <summary>
        /// This exposes the IF to the measurement engine into the scheduler.
        /// Calls will be forwarded on all the way through to Navigation. Range delta etc.
        /// </summary>
        /// <returns></returns>
        public virtual IMeasurement GetIFMeasurement()
        {
            // Forwards through the Scheduler to its negotiator.
            return(m_Scheduler.GetIFMeasurement());
        }

        /// <summary>
        /// This exposes the IF for commands sent to transceivers in a one way non BTA fire and forget. Assumes that 
        /// some serious monitoring is undertaken elsewhere. Used by the engineering interface.
        /// </summary>
        /// <returns></returns>
        public virtual ITcvrCommand GetIFTcvrCommand()
        {
            return m_Scheduler.GetIFTcvrCommand();
           
        }

        /// <summary>
        /// This exposes the IF for the core timing parameters such as residual, cycle lengths, stability etc.
        /// </summary>
        /// <returns></returns>
        public virtual ISchedulerConfig GetIFSchedulerConfig()
        {
            // Returns the scheduler's core object itself, viewed through ISchedulerConfig.
            return m_Scheduler.GetIFSchedulerConfig();
        }


        /// <summary>
        /// Phase time.
        /// </summary>
        public PCInstrumentTime LastPhaseCalTime
        {
            get
            {
                // Gives MinValue when there is no Scheduler; otherwise returns the negotiator's
                // value through the Scheduler.
                PCInstrumentTime etiPhaseTime = PCInstrumentTime.MinValue;

                if ( m_Scheduler != null )
                    etiPhaseTime = m_Scheduler.LastPhaseCalTime;

                return etiPhaseTime;
            }
        }

        /// <summary>
        /// Sets up the interface for this module
        /// </summary>
        /// <param name="iTr"></param>
        /// <param name="iDM"></param>
        /// <param name="iAM"></param>
        /// <param name="iEM"></param>
        public void SetInterfaces(ITrackerCore iTr, IDeviceProvider iDM, 
                                                        IAlarmManager iAM, 
                                                        IEventManager iEM)
        {
            m_DeviceManagerCore = iDM;
            m_TrackerCore = iTr;

            // m_TrackerCore is used without a check, so a null iTr throws here before the device
            // manager, alarm manager or event manager is set.
            m_Scheduler.RegisterTracker(m_TrackerCore.TrackerInterface);
            // The tracker is registered before the device manager, and each registration
            // subscribes the scheduler to its own events.
            m_Scheduler.RegisterDeviceManager(m_DeviceManagerCore);

            // The property setter forwards the client to the scheduler's core before registration
            // is attempted.
            AlarmMgrClientInterface = iAM;
            bool bAlarmRegistered = RegisterWithAlarmMgr();

            EventMgrInterface = iEM;
            RegisterWithEventMgr();
        }

        public virtual IAlarmManagerClientComponent AlarmMgrClientInterface
        {
            set
            {
                // Each assignment forwards the client together with the current component UID,
                // which the constructor sets before any call can reach here.
                m_AlarmMgrClient = value;
                if (m_Scheduler != null)
                {
                    m_Scheduler.RegisterAlarmMgr(m_AlarmMgrClient, m_ComponentUID);
                }
            }
        }

        public virtual bool RegisterWithAlarmMgr()
        {
            // Starts from the stored flag, so after one success later calls return true without
            // contacting the manager. A null client leaves the flag unchanged.
            bool bRetVal = m_bRegisteredWithAlarmManager;

            // Check whether we have already done it and whether the interface
            // has been made available through a call to associate interfaces
            if (m_AlarmMgrClient != null && bRetVal == false)
            {
                try
                {
                    // GetObject returns null for a missing resource entry. The ToString call then
                    // throws, and the catch handles it.
                    ResourceManager alarmDescriptions = new ResourceManager(A.AD.B(5996), Assembly.GetExecutingAssembly());
                    if (alarmDescriptions != null)
                    {
                        string strAlarmsInfo = alarmDescriptions.GetObject(A.AD.B(6005)).ToString();

                        m_AlarmMgrClient.Register(m_ComponentUID, A.AD.B(1301), strAlarmsInfo);
                        bRetVal = true;
                    }
                }
                catch (Exception exc)
                {
                    // Failed to resolve resource assembly
                    WindowsEvent.Log(exc, A.AD.B(6346));
                    // A failure leaves the flag false, so a later call tries to register again.
                    bRetVal = false;
                }
            }

            m_bRegisteredWithAlarmManager = bRetVal;

            return bRetVal;
        }

        public virtual IEventManager EventMgrInterface
        {
            set
            {
                m_EventManager = value;
                if (m_Scheduler != null)
                {
                    // Forwarded to the scheduler's core on every assignment, including null.
                    m_Scheduler.RegisterEventMgr(m_EventManager);
                }
            }
        }

        /// <summary>
        /// Function that registers the component with the event model
        /// the interface to the Eventmanager is already set up.
        /// </summary>
        /// <returns>returns true on success</returns>
        public virtual bool RegisterWithEventMgr()
        {
            // Get the initial value of the flag registration
            bool bRetVal = m_bRegisteredWithEventManager;

            // Check whether we have already done it and whether the interface
            // has been made available through a call to associate interfaces
            if (m_EventManager != null)
            {
                // Registration happens only while the flag is false. With no event manager the
                // stored flag is kept as it was.
                if (bRetVal == false)
                {
                    try
                    {
                        ResourceManager eventDescriptions = new ResourceManager(A.AD.B(5996), Assembly.GetExecutingAssembly());
                        if (eventDescriptions != null)
                        {
                            // The cast to IEventRaiser below throws if the manager does not
                            // implement it. That exception lands in the catch and the component
                            // stays unregistered.
                            string strEventsInfo = eventDescriptions.GetObject(A.AD.B(6044)).ToString();
                            // register with the structure. Two params of the decription so that we can pull out of composite
                            // string, and this comes from a combination of resource and object distribution file <filename>.cs
                            // uses the reference to the event manager for calling the register
                            ((IEventRaiser)m_EventManager).Register(m_ComponentUID, A.AD.B(1301), A.AD.B(6482), strEventsInfo);
                            bRetVal = true;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Failed to resolve resource assembly
                        WindowsEvent.Log(exc, A.AD.B(6489));
                        // A failure leaves the flag false, so a later call tries to register
                        // again.
                        bRetVal = false;
                    }
                }
            }

            // Write flag back
            m_bRegisteredWithEventManager = bRetVal;

            return bRetVal;
        }

        /// <summary>
        /// Unique id (internal) for this component
        /// </summary>
        public DataObjectUID ComponentUID
        {
            get
            {
                // Null if building the UID in the constructor failed.
                return m_ComponentUID;
            }
        }

        #endregion

    }
}
