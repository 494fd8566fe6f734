/*
 * Tests of the system manager's job sync and remote control: the standby
 * reads the job details and finds the logger element under the names the system manager core and
 * the logger write them, and a reloaded job leaves the remote control one async status
 * output; a peer that reconnects half-way through a message has its next message received
 * whole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Ixmebex;
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.RCDInterface;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IBase;
using Ixmebex.NLogger;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class SystemManagerSyncAndRemoteControlTests
    {
        private readonly List<string> m_PeerMessages = new List<string>();

        private void PeerMessageReceived(RemoteMarksman peer, string message)
        {
            m_PeerMessages.Add(message);
        }

        [TestMethod]
        public void DualRedundancy_StandbyStoresAndLoadsTheMastersJobKeepingItsOwnLogger()
        {
            // The master's job as its system manager core archives it (the core is not started: only
            // its job details are set).
            string name = "DrSync" + Guid.NewGuid().ToString("N").Substring(0, 8);
            SystemManagerCore master = (SystemManagerCore)FormatterServices.GetUninitializedObject(typeof(SystemManagerCore));
            typeof(SystemManagerCore).GetField("m_oJobDetails", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(master, new JobDetails { Name = name, Description = "from master" });
            string root = ProductSettings.InstallName + "Job";
            string job = "<" + root + ">" + master.SaveToXML() + "</" + root + ">";

            Mock<ISystemManagerCore> sm = new Mock<ISystemManagerCore>();
            sm.Setup(s => s.GetServers()).Returns(new List<InterfaceBase>());
            sm.Setup(s => s.GetJobDetails()).Returns(new JobDetails());
            DualRedundantJobFileManager standby = new DualRedundantJobFileManager(sm.Object, new TimeProvider());
            // The standby already holds this job with its own logger settings.
            string own = job.Replace("</" + root + ">", new LoggerCore().SaveToXML() + "</" + root + ">");
            Assert.AreEqual(name, standby.CreateJobFileFromExternalCopy(name + ".djf", Encoding.UTF8.GetBytes(own)));
            try
            {
                standby.LoadJobFromMaster(job);
                Assert.AreEqual(JobState.Loaded, standby.JobState, "the master's job is stored and loaded under its name");
                Assert.AreEqual(name, standby.LastJobName);
                XmlDocument saved = new XmlDocument();
                saved.Load(Path.Combine(FolderHelper.GetPublicFolderPath(), "Ixmebex", ProductSettings.InstallName, "Jobs", name, name + ".djf"));
                Assert.AreEqual("from master", ((XmlElement)saved.GetElementsByTagName("JobDetails")[0]).GetAttribute("Description"));
                Assert.IsNotNull(saved.SelectSingleNode("//Ixmebex.NLogger.LoggerCore/Ixmebex.NLogger.Admin.LoggerAdmin"),
                                 "the standby's own logger element is kept in the received job");
            }
            finally
            {
                standby.CloseJobOnShutDown();
                standby.DeleteJobSynchronous(name);
            }
        }

        [TestMethod]
        public void DualRedundancy_PeerReconnectingMidMessage_NextMessageArrivesWhole()
        {
            // The peer's connection drops half-way through a message; it reconnects from a new port
            // and sends the next message whole.
            Type remoteSystemsType = typeof(DualRedundantManager).Assembly.GetType("Ixmebex.SystemManager.RemoteSystems", true);
            Mock<ISystemManagerCore> sm = new Mock<ISystemManagerCore>();
            object remoteSystems = Activator.CreateInstance(remoteSystemsType, sm.Object, new TimeProvider());
            Action<string, object[]> call = (name, args) => remoteSystemsType.GetMethod(name).Invoke(remoteSystems, args);
            try
            {
                InstanceInfo peer = new InstanceInfo { Name = "peer", HagglerEndPoint = new IPEndPoint(IPAddress.Loopback, 1),
                                                       DualRedundantProtocolEndPoint = new IPEndPoint(IPAddress.Loopback, 1) };
                call("DualRedundantSystemAvailabilityEvent", new object[] { null, new List<EventArgs> { new DualRedundantSystemAvailabilityEventArgs(true, peer) } });
                EventInfo dataReceived = remoteSystemsType.GetEvent("DataReceivedEvent");
                dataReceived.AddEventHandler(remoteSystems, Delegate.CreateDelegate(dataReceived.EventHandlerType, this,
                    typeof(SystemManagerSyncAndRemoteControlTests).GetMethod("PeerMessageReceived", BindingFlags.NonPublic | BindingFlags.Instance)));

                call("OnNotifyDataReceived", new object[] { new IPEndPoint(IPAddress.Loopback, 50001), Encoding.ASCII.GetBytes("<MarksmanMessage>A") });
                call("OnNotifyDataReceived", new object[] { new IPEndPoint(IPAddress.Loopback, 50002), Encoding.ASCII.GetBytes("<MarksmanMessage>B</MarksmanMessage>") });

                CollectionAssert.AreEqual(new[] { "<MarksmanMessage>B</MarksmanMessage>" }, m_PeerMessages);
            }
            finally
            {
                call("Uninitialise", new object[0]);
            }
        }

        [TestMethod]
        public void RemoteControl_ReloadedJobLeavesOneAsyncStatusOutput()
        {
            RCDDeviceUID rcdUid = new RCDDeviceUID();
            Mock<IReferenceFrameManager> frames = new Mock<IReferenceFrameManager>();
            frames.Setup(f => f.GetAllReferenceFrames()).Returns(new List<ReferenceFrameUID> { rcdUid });
            Mock<ITracker> tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.ReferenceFrameManagerInterface).Returns(frames.Object);
            Mock<ITrackerCore> trackerCore = new Mock<ITrackerCore>();
            trackerCore.Setup(t => t.TrackerInterface).Returns(tracker.Object);
            Mock<IDevice> rcd = new Mock<IDevice>();
            rcd.As<IRCD>();
            Mock<IDeviceProvider> devices = new Mock<IDeviceProvider>();
            devices.Setup(d => d.GetDevice(rcdUid)).Returns(rcd.Object);
            Mock<IJobFileManager> jobs = new Mock<IJobFileManager>();
            jobs.Setup(j => j.JobState).Returns(JobState.Loaded);
            // Every async status output follows the events through the event manager's UI side.
            Mock<IEventManager> events = new Mock<IEventManager>();
            Mock<IEventUI> eventUi = events.As<IEventUI>();

            Ixmebex.RemoteControl.RemoteControl remote = new Ixmebex.RemoteControl.RemoteControl();
            try
            {
                remote.Subscribe(new DataObjectUID(), trackerCore.Object, new Mock<Ixmebex.Scheduler.IScheduler>().Object, devices.Object, jobs.Object,
                                 events.Object, new Mock<IAlarmManager>().Object, new TimeProvider(), null);
                remote.JobStateChangedHandler(this, new List<EventArgs> { new JobStateChangedEventArgs(JobState.Loaded) });

                eventUi.Verify(u => u.SubscribeTo_MiniViewEvents(It.IsAny<BaseSuperDelegate>()), Times.Exactly(2), "an output for the job and one for the reload");
                eventUi.Verify(u => u.UnSubscribeTo_MiniViewEvents(It.IsAny<BaseSuperDelegate>()), Times.Once(), "the first output is removed");
            }
            finally
            {
                remote.UnSubscribe();
            }
        }
    }
}
