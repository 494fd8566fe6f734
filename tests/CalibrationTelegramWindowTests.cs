/*
 * The transceiver-to-ship calibration, attitude-to-attitude calibration and output
 * telegram editor. Their windows hold hosted WPF combos (ElementHost), which Mono cannot
 * load, so the tests run what each window stands on: the calibration tools over devices the
 * device provider hands out, the result calculator the attitude window runs after a run, and the
 * report the editor creates, types, binds to a port and enables for a target. The attitude
 * preview window is plain WinForms and is shown under xvfb.
 */
namespace Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using Ixmebex;
    using Ixmebex.Communication;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.ReportsInterface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.UI;
    using Ixmebex.UID;
    using Ixmebex.UIControls;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Moq;
    using NameValueUserControl = global::PRHtoPRHCalibrationTool.NameValueUserControl;
    using PRH_PreviewForm = global::PRHtoPRHCalibrationTool.PRH_PreviewForm;

    [TestClass]
    public class CalibrationTelegramWindowTests
    {
        // The correction is the VRU's attitude less the transceiver's, sent when the timed
        // run completes; collection stops and both devices are released.
        [TestMethod]
        public void TransceiverToShip_RunGivesVruMinusTransceiverCorrection()
        {
            Mock<IDevice> vru = MockDevice(new PitchRollDeviceUID(), out Func<BaseSuperDelegate> vruFeed);
            Mock<IDevice> tcvr = MockDevice(new TransceiverDeviceUID(), out Func<BaseSuperDelegate> tcvrFeed);
            Mock<ITransceiver> transceiver = tcvr.As<ITransceiver>();
            TransceiverToShipCalibrationTool tool = new TransceiverToShipCalibrationTool(vru.Object, tcvr.Object);
            ConcurrentQueue<TransceiverShipCalibrationStateEventArgs> states = new ConcurrentQueue<TransceiverShipCalibrationStateEventArgs>();
            ConcurrentQueue<CompositeTcvrToShipDataSampleEventArgs> samples = new ConcurrentQueue<CompositeTcvrToShipDataSampleEventArgs>();
            tool.SubscribeTo_CalibrationState((s, list) => { foreach (var e in list.OfType<TransceiverShipCalibrationStateEventArgs>()) states.Enqueue(e); });
            tool.SubscribeTo_CompositeCalibrationData((s, list) => { foreach (var e in list.OfType<CompositeTcvrToShipDataSampleEventArgs>()) samples.Enqueue(e); });

            tool.Start(1);
            transceiver.Verify(t => t.StartAttitudeCollection());
            vruFeed()(vru.Object, Batch(new PitchRollObs { Pitch = 1.5, Roll = -0.5 }));
            tcvrFeed()(tcvr.Object, Batch(new PitchRollObs { Pitch = 1.2, Roll = -0.9 }));

            Assert.IsTrue(SpinWait.SpinUntil(() => states.Any(s => s.CalibrationState == PRHCalibrationState.DataAcquisitionComplete), 5000));
            TransceiverShipCalibrationStateEventArgs complete = states.First(s => s.CalibrationState == PRHCalibrationState.DataAcquisitionComplete);
            Assert.AreEqual(0.3, complete.CorrectedPitch, 1e-9);
            Assert.AreEqual(0.4, complete.CorrectedRoll, 1e-9);
            Assert.AreEqual(string.Empty, complete.Error);
            Assert.IsTrue(SpinWait.SpinUntil(() => samples.Count == 1, 2000));
            CompositeTcvrToShipDataSampleEventArgs sample = samples.Single();
            Assert.AreEqual(1.5, sample.ShipPitch);
            Assert.AreEqual(-0.9, sample.TransceiverRoll);
            transceiver.Verify(t => t.StopAttitudeCollection());
            vru.Verify(d => d.UnSubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>()));
            tcvr.Verify(d => d.UnSubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>()));
        }

        // A VRU that falls silent for four seconds stops the run with the reason.
        [TestMethod]
        public void TransceiverToShip_SilentVruStopsTheRun()
        {
            Mock<IDevice> vru = MockDevice(new PitchRollDeviceUID(), out Func<BaseSuperDelegate> vruFeed);
            Mock<IDevice> tcvr = MockDevice(new TransceiverDeviceUID(), out Func<BaseSuperDelegate> tcvrFeed);
            TransceiverToShipCalibrationTool tool = new TransceiverToShipCalibrationTool(vru.Object, tcvr.Object);
            ConcurrentQueue<TransceiverShipCalibrationStateEventArgs> states = new ConcurrentQueue<TransceiverShipCalibrationStateEventArgs>();
            tool.SubscribeTo_CalibrationState((s, list) => { foreach (var e in list.OfType<TransceiverShipCalibrationStateEventArgs>()) states.Enqueue(e); });

            tool.Start(60);
            Assert.IsTrue(SpinWait.SpinUntil(() => states.Any(s => s.CalibrationState == PRHCalibrationState.Stopped), 8000));
            StringAssert.StartsWith(states.First(s => s.CalibrationState == PRHCalibrationState.Stopped).Error, "No observation has been received from the VRU for at least 4 seconds.");
            tcvr.As<ITransceiver>().Verify(t => t.StopAttitudeCollection());
            Assert.ThrowsException<Exception>(() => new TransceiverToShipCalibrationTool(vru.Object, null));
        }

        // A run records both devices (dropping on-snap readings and readings closer than
        // 40 ms), and the result calculator finds the calibrating device's heading offset.
        [TestMethod]
        public void AttitudeToAttitude_RunAndCalculationFindTheHeadingOffset()
        {
            PRHtoPRHCalibrationTool tool = AttitudeTool(out Mock<IDevice> reference, out Func<BaseSuperDelegate> refFeed,
                out Mock<IDevice> calibrating, out Func<BaseSuperDelegate> calFeed, out Action subscribe, out ConcurrentQueue<PRHtoPRHCalibrationStateEventArgs> states);
            tool.Start(30);
            Assert.AreEqual(0, states.Count, "no run without devices");

            subscribe();
            tool.Start(30);
            long t0 = PCInstrumentTime.Now.Ticks;
            for (int i = 0; i < 30; i++)
            {
                InstrumentTime time = new PCInstrumentTime(t0 + TimeSpan.FromMilliseconds(100 * i).Ticks);
                refFeed()(reference.Object, Batch(Prh(time, 10.0 + 5.0 * i)));
                calFeed()(calibrating.Object, Batch(Prh(time, 13.0 + 5.0 * i)));
            }
            IPitchRollHeadingObs onSnap = Prh(new PCInstrumentTime(t0 + TimeSpan.FromMilliseconds(3050).Ticks), 200.0);
            onSnap.AttitudeType = AttitudeType.On_Snap;
            refFeed()(reference.Object, Batch(onSnap, Prh(new PCInstrumentTime(t0 + TimeSpan.FromMilliseconds(2920).Ticks), 200.0)));
            tool.Stop();

            Assert.IsTrue(SpinWait.SpinUntil(() => states.Any(s => s.CalibrationState == PRHCalibrationState.DataAcquisitionComplete), 5000));
            Assert.AreEqual(30, tool.GetReferencePitchRollHeadingObservations().Count);
            Assert.AreEqual(30, tool.GetCalibratingPitchRollHeadingObservations().Count);

            ResultCalculator calculator = new ResultCalculator(null, tool.GetReferencePitchRollHeadingObservations(),
                tool.GetReferenceHeadingObservations(), tool.GetCalibratingPitchRollHeadingObservations());
            Assert.IsTrue(calculator.Process(CancellationToken.None, out double p, out double r, out double h, calibrating.Object));
            Assert.AreEqual(0.0, p, 1e-6);
            Assert.AreEqual(0.0, r, 1e-6);
            // The calibrating device reads 3 degrees more heading; the window offers the result
            // negated as its correction.
            Assert.AreEqual(-3.0, h, 1e-6);
            tool.UnSubscribeDevices();
            reference.Verify(d => d.UnSubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>()));
        }

        // A Stop between two monitor passes ends the run: the next pass sends no Progress
        // and a later reading is not recorded.
        [TestMethod]
        public void AttitudeToAttitude_StopEndsTheRunForLaterReadings()
        {
            PRHtoPRHCalibrationTool tool = AttitudeTool(out Mock<IDevice> reference, out Func<BaseSuperDelegate> refFeed,
                out _, out _, out Action subscribe, out ConcurrentQueue<PRHtoPRHCalibrationStateEventArgs> states);
            subscribe();
            tool.Start(30);
            Thread.Sleep(300);
            tool.Stop();
            Thread.Sleep(2000);
            refFeed()(reference.Object, Batch(Prh(PCInstrumentTime.Now, 10.0)));

            Assert.AreEqual(PRHCalibrationState.DataAcquisitionComplete, states.Last().CalibrationState);
            Assert.AreEqual(0, tool.GetReferencePitchRollHeadingObservations().Count);
            tool.UnSubscribeDevices();
        }

        // With fewer than three samples nothing can be compared, so the calculation fails
        // instead of offering NaN corrections.
        [TestMethod]
        public void ResultCalculator_TwoSamplesGiveNoResult()
        {
            new TimeProvider();
            long t0 = PCInstrumentTime.Now.Ticks;
            InstrumentTime t1 = new PCInstrumentTime(t0 + TimeSpan.FromMilliseconds(100).Ticks);
            List<IDataItem> reference = new List<IDataItem> { Prh(new PCInstrumentTime(t0), 10.0), Prh(t1, 15.0) };
            List<IDataItem> calibrating = new List<IDataItem> { Prh(new PCInstrumentTime(t0), 13.0), Prh(t1, 18.0) };

            ResultCalculator calculator = new ResultCalculator(null, reference, new List<IDataItem>(), calibrating);
            Assert.IsFalse(calculator.Process(CancellationToken.None, out double p, out double r, out double h, null));
            Assert.IsTrue(double.IsNaN(h));
        }

        // The preview lists the attitude and heading devices only and shows each one's
        // latest reading; UnSubscribe releases them.
        [TestMethod]
        public void AttitudePreview_ShowsEachAttitudeDevicesLatestReading()
        {
            PitchRollDeviceUID mruUid = new PitchRollDeviceUID();
            TransceiverDeviceUID tcvrUid = new TransceiverDeviceUID();
            Mock<IDevice> mru = MockDevice(mruUid, out Func<BaseSuperDelegate> feed);
            Mock<IReferenceFrameManager> rfm = new Mock<IReferenceFrameManager>();
            rfm.Setup(m => m.GetAllReferenceFrames()).Returns(new List<ReferenceFrameUID> { tcvrUid, mruUid });
            rfm.Setup(m => m.GetReferenceFrame(mruUid)).Returns(Frame(mruUid, "MRU 1").Object);
            rfm.Setup(m => m.GetReferenceFrame(tcvrUid)).Returns(Frame(tcvrUid, "Transceiver").Object);
            Mock<IDeviceProvider> provider = new Mock<IDeviceProvider>();
            provider.Setup(p => p.GetDevice(mruUid)).Returns(mru.Object);

            using (PRH_PreviewForm form = new PRH_PreviewForm())
            {
                form.Subscribe(rfm.Object, provider.Object, null);
                form.Show();
                NameValueUserControl row = form.Controls[0].Controls.OfType<NameValueUserControl>().Single();
                Assert.AreEqual("MRU 1", row.Name);
                Assert.IsTrue(double.IsNaN(row.Pitch));

                feed()(mru.Object, Batch(Prh(PCInstrumentTime.Now, 45.0, 1.5, -2.0)));
                Assert.AreEqual(1.5, row.Pitch, 1e-9);
                Assert.AreEqual(-2.0, row.Roll, 1e-9);
                Assert.AreEqual(45.0, row.Heading, 1e-9);

                feed()(mru.Object, Batch(new HeadingObs { Heading = 90.0, HeadingValid = false }));
                Assert.IsTrue(double.IsNaN(row.Heading));
                Assert.AreEqual(1.5, row.Pitch, 1e-9);

                form.UnSubscribe();
                mru.Verify(d => d.UnSubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>()));
            }
        }

        // A new report takes its type's default line settings, is created, typed, given the
        // data port and named; a target enabled on save with an index is then written out as the
        // report's sentence on that port (UDP on 127.0.0.1).
        [TestMethod]
        public void OutputTelegram_NewReportWritesItsSentenceForAnEnabledTarget()
        {
            Mock<IUserTransactionLog> log = new Mock<IUserTransactionLog>();
            _Reports reports = new _Reports();
            Type gga = reports.GetAvailablePluginTypes().Single(t => t.Name == "Report_GGA");
            PortSettings defaults = ReportHelpers.GetDefaultPortSettings(gga);
            ReportUIProperties props = new ReportUIProperties(log.Object, null, null, string.Empty, -1, -1, -1, -1, false, false, false, false,
                string.Empty, 9600, DataParityStop.EIGHT_NONE_ONE, null, ReportOrientation.HeadingPitchRoll, ReportSource.Acoustic, false);
            props.TelegramName = "GGA out";
            props.BaudRate = defaults.BaudRate;
            Assert.AreEqual(4800, props.BaudRate);
            log.Verify(l => l.LogUserTransaction("Change Report", "BaudRate", "4800"));

            TimeProvider timeProvider = new TimeProvider();
            CommunicationFactory comms = new CommunicationFactory(timeProvider, ProductSettings.IsRanger2MiniWithESH());
            comms.AddController(ControllerType.Secondary, new DeviceUID());
            using (UdpClient receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                props.CommsPort = EthernetHelpers.FormatUDPSettings(UDPTransferMode.Unicast, "127.0.0.1", ((IPEndPoint)receiver.Client.LocalEndPoint).Port,
                                                                   UDPTransferMode.Unicast, "127.0.0.1", FreePort());
                DeviceUID uid = reports.CreateInstance();
                Device device = (Device)reports.GetInterface(uid);
                device.TimeProvider = timeProvider;
                Assert.IsTrue(device.SetDeviceType(gga));
                Assert.IsTrue(device.SetCommsInterface(comms.GetDeviceAddRef(props.CommsPort, device.HighPriorityComms), PortAllocation.Primary));
                device.SetName(props.TelegramName);
                IReport report = (IReport)device;
                try
                {
                    SurfaceVesselReferenceFrameUID vessel = new SurfaceVesselReferenceFrameUID();
                    report.AddReferences(new ReferenceFrameUID[] { vessel });
                    report.SetIndex(vessel, 3);
                    report.SetFrameOfReference(vessel, WorldReferenceFrameUID.WorldUID);
                    report.SetOrientation(vessel, ReportOrientation.LatLong);

                    report.NewUpdateHandler(Position(uid, vessel));
                    receiver.Client.ReceiveTimeout = 5000;
                    IPEndPoint from = null;
                    string[] fields = Encoding.ASCII.GetString(receiver.Receive(ref from)).Split(',');
                    Assert.AreEqual("$GPGGA", fields[0]);
                    CollectionAssert.AreEqual(new[] { "5000.00000", "N", "00030.00000", "E" }, fields.Skip(2).Take(4).ToArray());
                    Assert.AreEqual("0003", fields[14].Substring(0, 4));
                    Assert.AreEqual("GGA out", device.Name);
                }
                finally
                {
                    device.ShutDown();
                    device.SetCommsInterface(null, PortAllocation.Primary);
                    comms.ReleaseDevice(props.CommsPort);
                    comms.Close();
                }
            }
        }

        // The report settings decode a UDP port string, start unmodified and record a change
        // only when a value really changes.
        [TestMethod]
        public void OutputTelegram_ReportSettingsRecordRealChangesOnly()
        {
            Mock<IUserTransactionLog> log = new Mock<IUserTransactionLog>();
            string udp = EthernetHelpers.FormatUDPSettings(UDPTransferMode.Broadcast, "192.168.1.255", 2884, UDPTransferMode.Unicast, "127.0.0.1", 2885);
            ReportUIProperties props = new ReportUIProperties(log.Object, null, null, "Tel1", 100, 1, 5.0, 1.0, false, false, false, false,
                udp, 9600, DataParityStop.EIGHT_NONE_ONE, null, ReportOrientation.NorthUp, ReportSource.Kalman, false);
            Assert.AreEqual(UDPTransferMode.Broadcast, props.UDPTransferMode);
            Assert.AreEqual("192.168.1.255", props.IPAddress);
            Assert.AreEqual(2884, props.TransmitPort);
            Assert.IsFalse(props.TelegramNameModified || props.CommsPortModified || props.BaudRateModified);

            props.TelegramName = "Tel1";
            props.BaudRate = 9600;
            Assert.IsFalse(props.TelegramNameModified || props.BaudRateModified);
            log.VerifyNoOtherCalls();

            props.TelegramName = "TEL1";
            Assert.IsTrue(props.TelegramNameModified);
            log.Verify(l => l.LogUserTransaction("Change Report", "TelegramName", "TEL1"));
        }

        // An attitude-to-attitude tool over a mock reference and calibrating device, with its
        // states queued; subscribe() hands it the devices.
        private static PRHtoPRHCalibrationTool AttitudeTool(out Mock<IDevice> reference, out Func<BaseSuperDelegate> refFeed,
            out Mock<IDevice> calibrating, out Func<BaseSuperDelegate> calFeed, out Action subscribe, out ConcurrentQueue<PRHtoPRHCalibrationStateEventArgs> states)
        {
            new TimeProvider();
            PitchRollDeviceUID refUid = new PitchRollDeviceUID();
            ScoutAHRSDeviceUID calUid = new ScoutAHRSDeviceUID();
            reference = MockDevice(refUid, out refFeed);
            calibrating = MockDevice(calUid, out calFeed);
            Mock<IDeviceProvider> provider = new Mock<IDeviceProvider>();
            provider.Setup(p => p.GetDevice(refUid)).Returns(reference.Object);
            provider.Setup(p => p.GetDevice(calUid)).Returns(calibrating.Object);

            PRHtoPRHCalibrationTool tool = new PRHtoPRHCalibrationTool();
            ConcurrentQueue<PRHtoPRHCalibrationStateEventArgs> queue = new ConcurrentQueue<PRHtoPRHCalibrationStateEventArgs>();
            tool.SubscribeTo_CalibrationState((s, list) => { foreach (var e in list.OfType<PRHtoPRHCalibrationStateEventArgs>()) queue.Enqueue(e); });
            subscribe = () => tool.SubscribeDevices(provider.Object, Frame(refUid, "MRU").Object, null, Frame(calUid, "AHRS").Object);
            states = queue;
            return tool;
        }

        private static Mock<IDevice> MockDevice(DeviceUID uid, out Func<BaseSuperDelegate> feed)
        {
            Mock<IDevice> device = new Mock<IDevice>();
            device.As<ITransceiver>();
            device.SetupGet(d => d.UID).Returns(uid);
            BaseSuperDelegate handler = null;
            device.Setup(d => d.SubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>(), 0L))
                  .Callback<BaseSuperDelegate, long>((h, rate) => handler = h).Returns(true);
            feed = () => handler;
            return device;
        }

        private static Mock<IReferenceFrame> Frame(ReferenceFrameUID uid, string sName)
        {
            Mock<IReferenceFrame> frame = new Mock<IReferenceFrame>();
            frame.Setup(f => f.GetUID()).Returns(uid);
            frame.Setup(f => f.GetName()).Returns(sName);
            frame.Setup(f => f.GetOrientation()).Returns(new PitchRollHeading(0.0, 0.0, 0.0));
            return frame;
        }

        private static IPitchRollHeadingObs Prh(InstrumentTime time, double dHeading, double dPitch = 0.0, double dRoll = 0.0)
        {
            return new PitchRollHeadingObs { TimeStamp = time, Pitch = dPitch, PitchValid = true, Roll = dRoll, RollValid = true, Heading = dHeading, HeadingValid = true };
        }

        private static List<EventArgs> Batch(params IDataItem[] items)
        {
            return new List<EventArgs> { new DeviceObservationEventArgs(items.ToList()) };
        }

        private static int FreePort()
        {
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
        }

        private static ReportPosition Position(DeviceUID report, ReferenceFrameUID vessel)
        {
            GridPositionObs grid = new GridPositionObs { TimeStamp = PCInstrumentTime.Now, HorizontalPositionSD = 0.5 };
            LatLongObs latLong = new LatLongObs { Latitude = 50.0, Longitude = 0.5, Altitude = 0.0, AltitudeValid = true, TimeStamp = PCInstrumentTime.Now };
            return new ReportPosition(report, vessel, WorldReferenceFrameUID.WorldUID, ReportOrientation.LatLong, grid, null, null, null, true, latLong,
                                      false, double.NaN, double.NaN, double.NaN, double.NaN, "Vessel", new List<ReferenceFrameUID>(), false, false, true,
                                      TimeSpan.FromSeconds(10), 0.0, double.NaN, double.NaN, double.NaN, false);
        }
    }
}
