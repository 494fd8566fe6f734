/*
 * The tracker as a system component. It creates the Tracker with its own NMath lock and time
 * provider, hands it the device provider, logger, alarm and event managers the system manager
 * gives, and archives the tracker's managers (reference frames, environment, observations,
 * filters) as one job element named TrackerCore, each manager as a child element of its own.
 * Observation processing stops while a job loads and resumes once it has loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IBase;
using Ixmebex.NLogger;
using Ixmebex.SystemManager;
using Ixmebex.Time;

namespace Ixmebex.NTracker
{
    [Serializable]
    public class TrackerCore : EverlastingMarshalByRefObject, ITrackerCore, InterfaceBase, IArchive
    {
        private readonly Tracker m_Tracker;
        /// <summary>
        /// The managers' archives in save order; the frame tree comes first, as the others refer
        /// to its frames. Managers the tracker failed to build are left out.
        /// </summary>
        private readonly List<IArchive> m_Archives = new List<IArchive>();

        public TrackerCore()
        {
            m_Tracker = new Tracker(new LevelledReaderWriterLockSlim(1.0, "NMath"), new TimeProvider());
            foreach (object manager in new object[] { m_Tracker.ReferenceFrameManager, m_Tracker.EnvironmentalManagerInterface,
                                                      m_Tracker.ObservationManagerInterface, m_Tracker.FilterManagerInterface })
            {
                IArchive archive = manager as IArchive;
                if (archive != null)
                {
                    m_Archives.Add(archive);
                }
            }
        }

        public ITracker TrackerInterface
        {
            get { return m_Tracker; }
        }

        public IDualRedundantManager DualRedundantManagerInterface
        {
            set { m_Tracker.DualRedundantManagerInterface = value; }
        }

        public void SetInterfaces(IDeviceProvider iDeviceProvider, ILoggerCore iLoggerCore, IAlarmManager iAlarmManager, IEventManager iEventManager)
        {
            m_Tracker.DeviceProviderInterface = iDeviceProvider;
            m_Tracker.LoggerInterface = iLoggerCore != null ? iLoggerCore.LoggerInterface : null;

            m_Tracker.AlarmMgrClientInterface = iAlarmManager;
            m_Tracker.RegisterWithAlarmMgr();

            m_Tracker.EventMgrInterface = iEventManager;
            m_Tracker.RegisterWithEventMgr();
        }

        #region IArchive

        public string ArchiveName
        {
            get { return ComponentNames.TrackerCoreName; }
        }

        public string SaveToXML()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement(ArchiveName);
            xmlDoc.AppendChild(root);
            XMLHelper.SaveAttribute(ref xmlDoc, ref root, ComponentNames.VERSION_ATTRIBUTE, typeof(TrackerCore).Assembly.GetName().Version.ToString());

            string sInner = string.Empty;
            foreach (IArchive archive in m_Archives)
            {
                try
                {
                    sInner += archive.SaveToXML();
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }
            root.InnerXml = sInner;
            return xmlDoc.InnerXml;
        }

        public void LoadFromXML(string sXml)
        {
            ForEachChild(sXml, (archive, xml) => archive.LoadFromXML(xml));
        }

        public void UpdateFromXML(string sXml)
        {
            ForEachChild(sXml, (archive, xml) => archive.UpdateFromXML(xml));
        }

        /// <summary>
        /// Hands each child element of a TrackerCore element to the manager archived under its
        /// name; a document with another root, and children no manager claims, are ignored.
        /// </summary>
        private void ForEachChild(string sXml, Action<IArchive, string> load)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(sXml);
                if (xmlDoc.DocumentElement.Name != ArchiveName)
                    return;
                foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
                {
                    IArchive archive = m_Archives.Find(a => a.ArchiveName == node.Name);
                    if (archive != null)
                    {
                        load(archive, node.OuterXml);
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        public void New()
        {
            m_Archives.ForEach(a => a.New());
        }

        public void Close()
        {
            m_Archives.ForEach(a => a.Close());
        }

        public bool ContainsTemplateData()
        {
            return m_Archives.Exists(a => a.ContainsTemplateData());
        }

        public void SetAsTemplate(bool bTemplate)
        {
            m_Archives.ForEach(a => a.SetAsTemplate(bTemplate));
        }

        public void JobStartLoading(string sJobName)
        {
            m_Tracker.Suspend();
            m_Archives.ForEach(a => a.JobStartLoading(sJobName));
        }

        /// <summary>
        /// The tracker tells the observation, reference-frame and filter managers in its own
        /// order; the environmental manager is told here.
        /// </summary>
        public void JobFinishLoading(string sJobName)
        {
            IArchive environment = m_Tracker.EnvironmentalManagerInterface as IArchive;
            if (environment != null)
            {
                environment.JobFinishLoading(sJobName);
            }
            m_Tracker.JobFinishLoading(sJobName);
        }

        public void NewJobStartLoading(string sJobName)
        {
            m_Tracker.Suspend();
            m_Archives.ForEach(a => a.NewJobStartLoading(sJobName));
        }

        public void NewJobFinishLoading(string sJobName)
        {
            IArchive environment = m_Tracker.EnvironmentalManagerInterface as IArchive;
            if (environment != null)
            {
                environment.NewJobFinishLoading(sJobName);
            }
            m_Tracker.JobFinishLoading(sJobName);
        }

        public void JobSaveAsStart(string sJobName)
        {
            m_Archives.ForEach(a => a.JobSaveAsStart(sJobName));
        }

        public void JobSaveAsFinish(string sJobName)
        {
            m_Archives.ForEach(a => a.JobSaveAsFinish(sJobName));
        }

        public void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            m_Archives.ForEach(a => a.SubscribeToJobUpdateSaveRequest(JobSaveRequestDelegate));
        }

        public void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            m_Archives.ForEach(a => a.UnSubscribeToJobUpdateSaveRequest(JobSaveRequestDelegate));
        }

        #endregion
    }
}
