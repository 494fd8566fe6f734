/*
 * Tests of the system manager core as the main window creates it and of the security key with
 * the key stand-in: no key is attached, so the no-key alarm is raised and nothing is licensed.
 * Scheduler settings saved with a job load back changed.
 * Over the same core, with an iWAND transceiver played on 127.0.0.1: the pinger locator's start
 * below its window, which holds WPF controls; and a transceiver's command sequence reaching
 * the mini-view events that the main window's mini viewer and the property pages read.
 * A job's devices, added as the job tree adds them on UDP ports of 127.0.0.1, get their ports again
 * when the job is loaded after a close, and so do the devices of the next new job. A navigation
 * sensor hub added as the job tree adds it, given a stand-in hub's address on 127.0.0.1, reports
 * its state, firmware and supplies from the stand-in, is saved in the job and loaded back, and is
 * reached by the main window's NSH firmware window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Devices;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Repository;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Filters;
using Ixmebex.Scheduler;
using Ixmebex.SystemManager;
using Ixmebex.Tracking;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UITools;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PingerTracking;
using CreateNewDeviceInformation = global::DeviceManager.Interface.CreateNewDeviceInformation;

namespace Tests
{
    [TestClass]
    public class SystemManagerCoreTests
    {
        private static SystemManagerCore s_Core;

        [ClassInitialize]
        public static void StartAsMainWindow(TestContext context)
        {
            // MainUIForm creates the core with the command line's "force new job" flag.
            s_Core = new SystemManagerCore(true);
        }

        [ClassCleanup]
        public static void ShutDown()
        {
            s_Core?.Shutdown();
        }

        [TestMethod]
        public void SystemManagerCore_StartsEveryComponentAndKeepsAJob()
        {
            ISystemManagerCore core = s_Core;
            Assert.IsNotNull(core.TrackerCore);
            Assert.IsNotNull(core.DeviceProviderCore);
            Assert.IsNotNull(core.SchedulerCore);
            Assert.IsNotNull(s_Core.LoggerCore);
            Assert.IsNotNull(s_Core.RemoteControlCore.RemoteControl);
            Assert.AreEqual(6, core.GetServers().Count, "system manager, tracker, device manager, scheduler, remote control, logger");

            JobFileManager jobs = (JobFileManager)core.GetJobFileManager();
            string name = "SmcTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            jobs.NewJob(name, "System manager core", false);
            Assert.AreEqual(JobState.Loaded, jobs.JobState);
            Assert.AreEqual(name, core.GetJobDetails().Name);
            Assert.IsTrue(jobs.SaveJob(false));
            using (Ixmebex.Debug.MainForm viewer = new Ixmebex.Debug.MainForm())
            {
                // The job lies in the public folder that the debug log viewer reads the suite's logs from.
                string publicFolder = (string)typeof(Ixmebex.Debug.MainForm).GetMethod("GetPublicFolderPath", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewer, null);
                Assert.IsTrue(File.Exists(Path.Combine(publicFolder, "Ixmebex", ProductSettings.InstallName, "Jobs", name, name + ".djf")));
            }
            jobs.CloseJobOnShutDown();
            Assert.AreEqual(JobState.UnLoaded, jobs.JobState);
            Assert.IsTrue(jobs.LoadJob(name, false));
            Assert.AreEqual(name, core.GetJobDetails().Name, "the system manager reads its job details back");
            Assert.AreEqual("System manager core", core.GetJobDetails().Description);
            jobs.CloseJobOnShutDown();
            jobs.DeleteJobSynchronous(name);
        }

        [TestMethod]
        public void Job_SavedClosedAndLoaded_DevicesReceiveAgainAndTheNextJobGetsPorts()
        {
            JobFileManager jobs = (JobFileManager)s_Core.GetJobFileManager();
            IReferenceFrameManager frames = s_Core.TrackerCore.TrackerInterface.ReferenceFrameManagerInterface;
            string name = "PortsTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (DriverTests.Instrument gps = new DriverTests.Instrument())
            using (DriverTests.Instrument gyro = new DriverTests.Instrument())
            {
                try
                {
                    jobs.NewJob(name, "30", false);
                    DeviceUID gpsUid = (DeviceUID)frames.Create(null, typeof(PositionDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.Devices.GPGGA), gps.PortName, "", false));
                    DeviceUID gyroUid = (DeviceUID)frames.Create(null, typeof(HeadingDeviceUID), new CreateNewDeviceInformation(typeof(Devices.NMEA), gyro.PortName, "", false));
                    Assert.IsTrue(jobs.SaveJob(false));
                    jobs.CloseJobOnShutDown();
                    Assert.IsTrue(jobs.LoadJob(name, false));
                    Assert.IsTrue(Receives<IGPSLatLongObs>(gpsUid, gps, "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,"), "the loaded GPS receives");
                    Assert.IsTrue(Receives<IHeadingObs>(gyroUid, gyro, "$HEHDT,123.4,T"), "the loaded gyro receives");

                    jobs.NewJob(name + "b", "30", false);
                    gpsUid = (DeviceUID)frames.Create(null, typeof(PositionDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.Devices.GPGGA), gps.PortName, "", false));
                    Assert.IsTrue(Receives<IGPSLatLongObs>(gpsUid, gps, "$GPGGA,123520,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,"), "the next job's GPS receives");
                }
                finally
                {
                    jobs.CloseJobOnShutDown();
                    jobs.DeleteJobSynchronous(name);
                    jobs.DeleteJobSynchronous(name + "b");
                }
            }
        }

        private static bool Receives<T>(DeviceUID uid, DriverTests.Instrument instrument, string sSentence)
        {
            DriverTests.Received received = new DriverTests.Received();
            s_Core.DeviceProviderCore.GetDevice(uid).SubscribeTo_DeviceObservations(received.Handler, 0);
            instrument.Send(DriverTests.Nmea(sSentence) + "\r\n");
            return received.WaitFor<T>(1).Count == 1;
        }

        [TestMethod]
        public void Hub_AddedOnLoopback_ReportsFromTheHubIsSavedLoadedAndReachedByTheMainWindow()
        {
            JobFileManager jobs = (JobFileManager)s_Core.GetJobFileManager();
            IDeviceProvider provider = s_Core.DeviceProviderCore;
            IReferenceFrameManager frames = s_Core.TrackerCore.TrackerInterface.ReferenceFrameManagerInterface;
            string name = "HubTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (StandInHub standIn = new StandInHub())
            {
                try
                {
                    jobs.NewJob(name, "41", false);
                    DeviceUID uid = (DeviceUID)frames.Create(null, typeof(NavControllerDeviceUID));
                    CollectionAssert.AreEqual(new[] { uid }, provider.GetNavControllerDeviceUIDs());
                    // The hub's property page connects to the address typed in.
                    provider.GetNavigationController(uid).Connect(IPAddress.Loopback, standIn.Port);
                    Assert.IsTrue(FormDriver.PumpUntil(() => provider.GetNavigationController(uid).GetFirmware() == "2.1.0" &&
                                                             provider.GetNavControllerStatus(uid) == OperationalStatus.Fully_Operationsal, 10000));
                    SystemStatus.NshStatus status = new SystemStatus.NshStatus();
                    status.Subscribe(provider, frames);
                    IDictionary<string, object> reported = (IDictionary<string, object>)status.GetNSHStatus();
                    Assert.AreEqual("2.1.0", reported["FW"]);
                    Assert.AreEqual(1, reported["_48V"]);
                    Assert.AreEqual(PSUStatus.On48V, provider.GetNavigationController(uid).GetTcvr3PSUStatus());
                    Assert.IsTrue(jobs.SaveJob(false));
                    jobs.CloseJobOnShutDown();
                    Assert.AreEqual(0, provider.GetNavControllerDeviceUIDs().Count);

                    Assert.IsTrue(jobs.LoadJob(name, false));
                    CollectionAssert.AreEqual(new[] { uid }, provider.GetNavControllerDeviceUIDs());
                    CollectionAssert.Contains(provider.GetAvailableSerialPorts("Serial", false), @"NSH\1", "the hub's port table comes back with the job");
                    Assert.IsTrue(FormDriver.PumpUntil(() => provider.GetNavControllerStatus(uid) == OperationalStatus.Fully_Operationsal, 10000), "reconnected to the saved address");

                    // MainUIForm's NSH firmware menu item, below the window.
                    MainUICore ui = new MainUICore();
                    ui.InitialiseMembers(s_Core);
                    List<INavigationController> nshList = ui.DeviceProviderCore.GetNavControllerDeviceUIDs().Select(u => ui.DeviceProviderCore.GetNavigationController(u)).ToList();
                    using (NSHFirmwareDownloadForm form = new NSHFirmwareDownloadForm(nshList))
                    {
                        form.Subscribe(ui.ReferenceFrameManager, ui.DeviceProviderCore, null);
                        form.Show();
                        ListView rows = FormDriver.Field<ListView>(form, "m_NSHList");
                        Assert.IsTrue(FormDriver.PumpUntil(() => rows.Items.Count == 1 && rows.Items[0].SubItems[2].Text == "2.1.0", 10000));
                        Assert.AreEqual(frames.GetReferenceFrame(uid).GetName(), rows.Items[0].Text);
                        Assert.AreEqual("127.0.0.1", rows.Items[0].SubItems[1].Text);
                        form.Close();
                    }
                }
                finally
                {
                    jobs.CloseJobOnShutDown();
                    jobs.DeleteJobSynchronous(name);
                }
            }
        }

        /// <summary>
        /// Plays a hub's management port on 127.0.0.1: one port in its table, its firmware version,
        /// a good 48 V supply and transceiver slot 3 on 48 V.
        /// </summary>
        private sealed class StandInHub : IDisposable
        {
            private readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);

            public StandInHub()
            {
                m_Listener.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            TcpClient client = m_Listener.AcceptTcpClient();
                            new Thread(() => Answer(client)) { IsBackground = true }.Start();
                        }
                    }
                    catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                    {
                    }
                }) { IsBackground = true }.Start();
            }

            public int Port => ((IPEndPoint)m_Listener.LocalEndpoint).Port;

            private static void Answer(TcpClient client)
            {
                using (client)
                using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    try
                    {
                        for (string request = reader.ReadLine(); request != null; request = reader.ReadLine())
                        {
                            if (request == "network")
                                writer.WriteLine(@"port NSH\1 4001 4101 Serial None 0 9600");
                            else if (request == "version")
                                writer.WriteLine("version 2.1.0");
                            else if (request == "psu")
                                writer.Write("psu 48v PSU_Enable_OK\r\npsu tcvr3 On48V 47.9 1.2\r\n");
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }

            public void Dispose()
            {
                m_Listener.Stop();
            }
        }

        [TestMethod]
        public void SecurityKey_NoKeyRaisesTheAlarmAndLicensesNothing()
        {
            s_Core.CheckAttachedSecurityKey();
            Assert.IsFalse(ProductSettings.IsDongleValid);
            Assert.AreEqual(0, s_Core.GetAttachedSecurityKeys().Length);
            Assert.IsTrue(s_Core.GetAlarmManagerUI().GetAlarms().Any(a => a.AlarmTypeID == (int)eLogEventIDs.LOG_DONGLE_NONE_ATTACHED && a.State == eState.Active),
                          "the no-key alarm is raised");
        }

        [TestMethod]
        public void SchedulerSettings_SavedWithTheJob_LoadBackChanged()
        {
            JobFileManager jobs = (JobFileManager)s_Core.GetJobFileManager();
            IArchive scheduler = ((SchedulerCore)s_Core.SchedulerCore).GetArchive();
            ISchedulerConfig config = s_Core.SchedulerCore.GetIFSchedulerConfig();
            string name = "SmcSched" + Guid.NewGuid().ToString("N").Substring(0, 8);
            jobs.NewJob(name, "34", false);
            // Ping stacking and fast start change as a standby takes them from its master's job;
            // the time-sync window as the main window and remote control set it.
            Action<bool, double> set = (on, window) =>
            {
                scheduler.UpdateFromXML("<SchedulerCore PingStacking=\"" + on + "\" AllowFastStart=\"" + on + "\" />");
                config.TimeSyncWindowSeconds = window;
            };
            set(false, 4.5);
            Assert.IsTrue(jobs.SaveJob(false));
            jobs.CloseJobOnShutDown();
            set(true, 2.0);

            Assert.IsTrue(jobs.LoadJob(name, false));
            XmlDocument loaded = new XmlDocument();
            loaded.LoadXml(scheduler.SaveToXML());
            Assert.AreEqual("False", loaded.DocumentElement.GetAttribute("PingStacking"));
            Assert.AreEqual("False", loaded.DocumentElement.GetAttribute("AllowFastStart"));
            Assert.AreEqual(4.5, config.TimeSyncWindowSeconds, 1e-9);
            jobs.CloseJobOnShutDown();
            jobs.DeleteJobSynchronous(name);
        }

        // The pinger locator as the main window opens it (a transceiver is listed), taken
        // below its window: the tracker starts on the wideband scan channel, Start reads back the
        // channel the form shows and sets it in the high band, and tracking starts on the iWAND,
        // which without a key refuses the scan before any byte reaches it.
        [TestMethod]
        public void PingerLocator_StartsOnTheWidebandScan_KeyRefusesTheScan()
        {
            IDeviceProvider devices = s_Core.DeviceProviderCore;
            using (DriverTests.Instrument wand = new DriverTests.Instrument())
            {
                DeviceUID uid = devices.CreateDevice(typeof(TransceiverDeviceUID), new CreateNewDeviceInformation(typeof(iWAND), wand.PortName, "", false), "iWAND");
                try
                {
                    Assert.AreEqual(1, devices.GetDeviceListByType<ITransceiver>().Count);
                    IPingerTracker tracker = devices.GetPingerTracker();
                    string shown = tracker.Channel.ChannelEnum.GetDescriptionAttributeFromEnumValue();
                    Assert.AreEqual(26500, tracker.Frequency);
                    Assert.AreEqual(8, tracker.Channel.PulseLengthMs);

                    tracker.TransceiverUID = uid;
                    tracker.SetFrequencyByEnum((ChannelEnumerate)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ChannelEnumerate), shown), Frequency_Band.HIGH_BAND);
                    Assert.AreEqual(ChannelEnumerate.eAMUInterrogateWBScan, tracker.Channel.ChannelEnum);
                    tracker.StartPingerTracking();
                    Assert.IsNull(wand.Receive(2000), "no key: the scan does not reach the transceiver");
                }
                finally
                {
                    devices.RemoveDevice(uid);
                }
            }
        }

        // Command sequences of an iWAND played on 127.0.0.1, as its driver runs them without a key:
        // a refused command without operator feedback ends its sequence as cancelled; with
        // feedback, the sequence starts by asking retry, ignore or cancel for its refused command
        // (the driver holds back the plain start while the wand is not initialised), and removing
        // the device cancels the wait. The main window's mini viewer and the property container
        // read these mini-view events by number (25000 started, 25001 ended), with the device as
        // source and the sequence state as association.
        [TestMethod]
        public void CommandSequence_StartAndEndReachTheMiniViewEvents()
        {
            ConcurrentQueue<IEvent> shown = new ConcurrentQueue<IEvent>();
            UISubscriptionHub hub = new UISubscriptionHub { SystemManager = s_Core };
            hub.SubscribeTo_EventManagerEvents((sender, list) =>
            {
                foreach (IEvent e in list.OfType<ReceivedLoggerDataEventArgs>().SelectMany(d => d.Data).Select(i => i.DataItem).OfType<IEvent>()) shown.Enqueue(e);
            });
            IDeviceProvider devices = s_Core.DeviceProviderCore;
            using (DriverTests.Instrument wand = new DriverTests.Instrument())
            {
                DeviceUID uid = devices.CreateDevice(typeof(TransceiverDeviceUID), new CreateNewDeviceInformation(typeof(iWAND), wand.PortName, "", false), "iWAND");
                TransceiverImpl transceiver = (TransceiverImpl)devices.GetDevice(uid);
                Func<List<Command>> diagnostics = () => new List<Command> { new TypeIVCommandSet.DIAG_Command(transceiver, null, true) };
                Func<int, CommandSequenceState, bool> seen = (nEventID, state) => shown.Any(e => e.EventID == nEventID && e.AssocUID?.Value == (long)state
                                                                                              && (e.SourceUID as DeviceUID)?.Value == uid.Value && e.Message == "iWAND: Diagnostics command failed!");
                Task<bool> sequence = null;
                try
                {
                    Assert.IsFalse(transceiver.ExecuteCommands(diagnostics(), false));
                    Assert.IsTrue(SpinWait.SpinUntil(() => seen(25001, CommandSequenceState.Cancelled), 5000), "ended");
                    sequence = System.Threading.Tasks.Task.Run(() => transceiver.ExecuteCommands(diagnostics(), true));
                    Assert.IsTrue(SpinWait.SpinUntil(() => seen(25000, CommandSequenceState.Finished_WithError_RetryIgnoreRequired), 5000), "started");
                }
                finally
                {
                    devices.RemoveDevice(uid);
                }
                Assert.IsTrue(sequence.Wait(5000), "removing the device cancels the waiting sequence");
            }
        }
    }
}
