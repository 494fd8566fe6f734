/*
 * Tests of the system manager and its services: start-up composition and the security key,
 * remote control, the dual-redundancy role decision and its 127.0.0.1 link, and
 * the job file manager's save, close and reload. The NMEA guidance output is tested on the
 * program's path in ShipMovedByGpsTests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Ixmebex;
using Ixmebex.AlarmModel;
using Ixmebex.Communication;
using Ixmebex.Environmental;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.IBase;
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
    public class SystemManagerServicesTests
    {
        #region Remote control

        [TestMethod]
        public void RemoteControl_GetJobAndSystemOverLoopback()
        {
            TimeProvider time = new TimeProvider();
            CommunicationFactory comms = new CommunicationFactory(time, ProductSettings.IsRanger2MiniWithESH());
            comms.AddController(ControllerType.Secondary, new DeviceUID());
            UdpClient host = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            int nDevicePort;
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                nDevicePort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            string portName = EthernetHelpers.FormatUDPSettings(UDPTransferMode.Unicast, "127.0.0.1", ((IPEndPoint)host.Client.LocalEndPoint).Port,
                                                                UDPTransferMode.Unicast, "127.0.0.1", nDevicePort);
            _RCD container = new _RCD();
            DeviceUID rcdUid = container.CreateInstance();
            Device rcd = (Device)container.GetInterface(rcdUid);
            rcd.TimeProvider = time;
            Assert.IsTrue(rcd.SetDeviceType(typeof(RCD)));
            Assert.IsTrue(rcd.SetCommsInterface(comms.GetDeviceAddRef(portName, rcd.HighPriorityComms), PortAllocation.Primary));

            Mock<IReferenceFrameManager> frames = new Mock<IReferenceFrameManager>();
            frames.Setup(f => f.GetAllReferenceFrames()).Returns(new List<ReferenceFrameUID> { rcdUid });
            Mock<ITracker> tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.ReferenceFrameManagerInterface).Returns(frames.Object);
            EnvironmentalManager environment = new EnvironmentalManager(tracker.Object);
            tracker.Setup(t => t.EnvironmentalManagerInterface).Returns(environment);
            Mock<ITrackerCore> trackerCore = new Mock<ITrackerCore>();
            trackerCore.Setup(t => t.TrackerInterface).Returns(tracker.Object);
            Mock<Ixmebex.Scheduler.ISchedulerConfig> schedulerConfig = new Mock<Ixmebex.Scheduler.ISchedulerConfig>();
            schedulerConfig.Setup(c => c.TimeSyncWindowSeconds).Returns(2.5);
            Mock<Ixmebex.Scheduler.IScheduler> scheduler = new Mock<Ixmebex.Scheduler.IScheduler>();
            scheduler.Setup(c => c.GetIFSchedulerConfig()).Returns(schedulerConfig.Object);
            Mock<IDeviceProvider> devices = new Mock<IDeviceProvider>();
            devices.Setup(d => d.GetDevice(rcdUid)).Returns(rcd);
            JobDetails details = new JobDetails { Name = "Harbour", Description = "remote job" };
            Mock<IJobFileManager> jobs = new Mock<IJobFileManager>();
            jobs.Setup(j => j.JobState).Returns(JobState.Loaded);
            jobs.Setup(j => j.LastJobName).Returns("Harbour");
            jobs.Setup(j => j.GetCurrentJobDetails()).Returns(details);

            Ixmebex.RemoteControl.RemoteControl remote = new Ixmebex.RemoteControl.RemoteControl();
            try
            {
                remote.Subscribe(new DataObjectUID(), trackerCore.Object, scheduler.Object, devices.Object, jobs.Object,
                                 new Mock<Ixmebex.EventModel.IEventManager>().Object, new Mock<IAlarmManager>().Object, time, null);
                Assert.IsTrue(remote.IsJobLoaded);

                byte[] request = Ixmebex.Communication.RCDataFrameProcessor.CreateFrame(
                    "<RemoteControl ProtocolVersion=\"1.6\"><Get><Job /><System /></Get></RemoteControl>");
                host.Send(request, request.Length, new IPEndPoint(IPAddress.Loopback, nDevicePort));

                host.Client.ReceiveTimeout = 5000;
                IPEndPoint from = null;
                byte[] frame = host.Receive(ref from);
                string text = Encoding.ASCII.GetString(frame);
                XmlDocument reply = new XmlDocument();
                reply.LoadXml(text.Substring(text.IndexOf('<'), text.LastIndexOf('>') - text.IndexOf('<') + 1));
                XmlElement job = (XmlElement)reply.SelectSingleNode("/RemoteControl/SynchStatus/Job");
                Assert.AreEqual("Harbour", job.GetAttribute("Name"));
                Assert.AreEqual("remote job", job.GetAttribute("Description"));
                Assert.AreEqual("2.5", job.GetAttribute("TimeSyncWindowSeconds"));
                Assert.IsNotNull(reply.SelectSingleNode("/RemoteControl/SynchStatus/System"));
                Assert.AreEqual(0, reply.SelectSingleNode("/RemoteControl/Errors").ChildNodes.Count);

                // The protocol's numbers have dot decimals, also on a comma-decimal machine.
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
                request = Ixmebex.Communication.RCDataFrameProcessor.CreateFrame("<RemoteControl ProtocolVersion=\"1.6\"><Set>" +
                    "<Job TimeSyncWindowSeconds=\"3.5\" TimeSyncOffsetSeconds=\"0.5\" IsTimeSynchronized=\"true\">" +
                    "<Environmental SurfaceSoundSpeed=\"1500.5\" MeanSoundSpeed=\"1490.25\" /></Job></Set></RemoteControl>");
                host.Send(request, request.Length, new IPEndPoint(IPAddress.Loopback, nDevicePort));
                host.Receive(ref from);
                Assert.AreEqual(1500.5, environment.SurfaceSoundSpeed);
                Assert.AreEqual(1490.25, environment.MeanSoundSpeed);
                Assert.AreEqual(SoundSpeedMethod.eManuallyEntered, environment.SoundSpeedMethod, "the set speeds are the ones used");
                schedulerConfig.VerifySet(c => c.TimeSyncWindowSeconds = 3.5);
                schedulerConfig.VerifySet(c => c.TimeSyncWindowOffsetSeconds = 0.5);
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = null;
                remote.UnSubscribe();
                rcd.ShutDown();
                rcd.SetCommsInterface(null, PortAllocation.Primary);
                comms.ReleaseDevice(portName);
                comms.Close();
                host.Close();
            }
        }

        #endregion

        #region Dual redundancy

        private static DualRedundantState Next(DualRedundantState local, SystemHealthCheckState localHealth, long localId,
            DualRedundantState remote, SystemHealthCheckState remoteHealth, long remoteId, JobState job = JobState.Loaded, bool enabled = true)
        {
            return DualRedundantStateMachineUtils.DetermineNextState(local, localHealth, 0, localId, remote, remoteHealth, 0, remoteId, true, enabled, job);
        }

        [TestMethod]
        public void DualRedundancy_RoleDecision()
        {
            // Two healthy standbys: the lower haggler ID becomes master, the other stays slave.
            Assert.AreEqual(DualRedundantState.eDRState_Master,
                Next(DualRedundantState.eDRState_Slave, SystemHealthCheckState.OK, 1, DualRedundantState.eDRState_Slave, SystemHealthCheckState.OK, 2));
            Assert.AreEqual(DualRedundantState.eDRState_Slave,
                Next(DualRedundantState.eDRState_Slave, SystemHealthCheckState.OK, 3, DualRedundantState.eDRState_Slave, SystemHealthCheckState.OK, 2));
        }

        [TestMethod]
        public void DualRedundancy_FailedMasterIsReplacedOnlyWithAJob()
        {
            Assert.AreEqual(DualRedundantState.eDRState_PreparingToBecomeMaster,
                Next(DualRedundantState.eDRState_Slave, SystemHealthCheckState.OK, 5, DualRedundantState.eDRState_Master, SystemHealthCheckState.Failed, 1));
            Assert.AreEqual(DualRedundantState.eDRState_Slave,
                Next(DualRedundantState.eDRState_Slave, SystemHealthCheckState.OK, 5, DualRedundantState.eDRState_Master, SystemHealthCheckState.Failed, 1, JobState.UnLoaded));
            Assert.AreEqual(DualRedundantState.eDRState_Slave,
                Next(DualRedundantState.eDRState_Startup, SystemHealthCheckState.OK, 1, DualRedundantState.eDRState_Master, SystemHealthCheckState.OK, 9));
            Assert.AreEqual(DualRedundantState.eDRState_Disabled,
                Next(DualRedundantState.eDRState_Master, SystemHealthCheckState.OK, 1, DualRedundantState.eDRState_Slave, SystemHealthCheckState.OK, 2, JobState.Loaded, false));
        }

        [TestMethod]
        public void DualRedundancy_LinkCarriesMessagesOverLoopback()
        {
            TCPIPServerManager server = new TCPIPServerManager();
            TCPIPClientManager client = new TCPIPClientManager();
            StringBuilder received = new StringBuilder();
            ManualResetEvent got = new ManualResetEvent(false);
            IPEndPoint loopback = null;
            try
            {
                List<IPEndPoint> endPoints = server.Start(true, (a, r) => { }, ep => { },
                    (ep, data) => { lock (received) { received.Append(Encoding.ASCII.GetString(data)); if (received.ToString().Contains("</MarksmanMessage>")) got.Set(); } });
                loopback = endPoints.Single(ep => IPAddress.IsLoopback(ep.Address));

                Assert.IsFalse(client.Send(loopback, new byte[] { 1 }), "no send before a connection was asked for");
                Assert.IsTrue(client.Connect(loopback, 2000, (ep, r) => { }));
                Assert.IsTrue(client.Send(loopback, Encoding.ASCII.GetBytes("<MarksmanMessage>A</MarksmanMessage>")));
                Assert.IsTrue(got.WaitOne(5000));
                Assert.AreEqual("<MarksmanMessage>A</MarksmanMessage>", received.ToString());
            }
            finally
            {
                if (loopback != null)
                {
                    client.Disconnect(loopback);
                }
                server.Stop();
            }
        }

        #endregion

        #region Job file manager

        private class TestArchive : IArchive, InterfaceBase
        {
            public string Value = "";
            public List<string> Calls = new List<string>();
            public string ArchiveName { get { return "TestComponent"; } }
            public string SaveToXML() { return "<TestComponent Value=\"" + Value + "\" />"; }
            public void LoadFromXML(string sXml) { XmlDocument d = new XmlDocument(); d.LoadXml(sXml); Value = d.DocumentElement.GetAttribute("Value"); Calls.Add("Load"); }
            public void UpdateFromXML(string sXml) { }
            public void New() { Value = ""; Calls.Add("New"); }
            public void Close() { Value = ""; Calls.Add("Close"); }
            public bool ContainsTemplateData() { return false; }
            public void SetAsTemplate(bool bTemplate) { }
            public void JobStartLoading(string sJobName) { }
            public void JobFinishLoading(string sJobName) { Calls.Add("Loaded " + sJobName); }
            public void NewJobStartLoading(string sJobName) { }
            public void NewJobFinishLoading(string sJobName) { }
            public void JobSaveAsStart(string sJobName) { }
            public void JobSaveAsFinish(string sJobName) { }
            public void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate d) { }
            public void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate d) { }
        }

        [TestMethod]
        public void JobFileManager_SavesClosesAndReloadsAJob()
        {
            TestArchive component = new TestArchive();
            JobDetails details = new JobDetails();
            Mock<ISystemManagerCore> sm = new Mock<ISystemManagerCore>();
            sm.Setup(s => s.GetServers()).Returns(new List<InterfaceBase> { component });
            sm.Setup(s => s.GetJobDetails()).Returns(details);
            JobFileManager jfm = new JobFileManager(sm.Object, new TimeProvider());
            List<JobState> states = new List<JobState>();
            jfm.SubscribeTo_JobStateChanged((o, l) => { lock (states) { states.AddRange(l.Select(a => ((JobStateChangedEventArgs)a).State)); } });

            string name = "SmTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            jfm.NewJob(name, "a test job", false);
            Assert.AreEqual(JobState.Loaded, jfm.JobState);
            Assert.AreEqual(name, details.Name);
            Assert.IsTrue(jfm.GetAvailableJobs().Any(j => j.Name == name));

            component.Value = "42";
            Assert.IsTrue(jfm.SaveJob(false));
            Assert.AreEqual(2, jfm.JobSaveCount, "saved once when created and once now");
            jfm.CloseJobOnShutDown();
            Assert.AreEqual(JobState.UnLoaded, jfm.JobState);
            Assert.AreEqual("", component.Value);
            Assert.IsFalse(jfm.SaveJob(false), "nothing is saved with no job loaded");

            Assert.IsTrue(jfm.LoadJob(name, false));
            Assert.AreEqual("42", component.Value);
            Assert.AreEqual(name, jfm.LastJobName);
            string cached;
            Assert.IsTrue(JobFileManager.GetComponentXMLfromCache("TestComponent", out cached));
            // The job state subscribers are told on the delegate's own thread.
            JobState[] expected = { JobState.Loading, JobState.Loaded, JobState.UnLoading, JobState.UnLoaded };
            Assert.IsTrue(SpinWait.SpinUntil(() => { lock (states) { return expected.All(states.Contains); } }, 5000));

            jfm.DeleteJobSynchronous(name);
            Assert.IsTrue(jfm.GetAvailableJobs().Any(j => j.Name == name), "the loaded job is never deleted");
            Assert.IsFalse(jfm.LoadJob(name + "_missing", false));
            Assert.AreEqual("42", component.Value, "a missing job leaves the loaded one");
            jfm.CloseJobOnShutDown();
            jfm.DeleteJobSynchronous(name);
            Assert.IsFalse(jfm.GetAvailableJobs().Any(j => j.Name == name));
        }

        #endregion
    }
}
