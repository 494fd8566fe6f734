/*
 * The INS statistics window and the stateless frame-of-reference combo as the
 * main window joins them: a real reference-frame manager, the real UI subscription hub, and for
 * the window an INS made by the device manager's INS plug-in (a Lodestar driver) whose own navigation
 * telegram decoder publishes the position, velocity and attitude the window shows. They paint,
 * so they run under a display (xvfb).
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Devices;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.FilterMgr;
    using Ixmebex.Filters;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.NTracker;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.TrackerObservations;
    using Ixmebex.UI;
    using Ixmebex.UID;
    using Ixmebex.UIControls;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Moq;

    [TestClass]
    public class INSFormTests
    {
        private static bool WaitFor(Func<bool> condition, int nMs = 3000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(nMs);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        private static object Field(object owner, string sName)
        {
            return owner.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static double Read(INSForm form, string sBox, string sProperty)
        {
            object box = Field(form, sBox);
            return (double)box.GetType().GetProperty(sProperty).GetValue(box);
        }

        private sealed class Program
        {
            public readonly TimeProvider Time = new TimeProvider();
            public readonly Mock<IDeviceProvider> Devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            public readonly Mock<IFilterManager> Filters = new Mock<IFilterManager> { DefaultValue = DefaultValue.Mock };
            public readonly Mock<IObservationManager> Observations = new Mock<IObservationManager> { DefaultValue = DefaultValue.Mock };
            public readonly ReferenceFrameManager Frames;
            public readonly UISubscriptionHub Hub;
            public readonly ReferenceFrameUID World;
            public readonly DataObjectUID PassThrough = new DataObjectUID(4242);
            public BaseSuperDelegate PassThroughHandler;
            public BaseSuperDelegate RawPositionHandler;
            private long m_nNextUID = 500;

            public Program()
            {
                Mock<ITracker> tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
                tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
                Devices.Setup(d => d.CreateDevice(typeof(BeaconDeviceUID), It.IsAny<string>(), It.IsAny<bool>())).Returns(() => new BeaconDeviceUID(m_nNextUID++));
                Devices.Setup(d => d.CreateDevice(typeof(TransceiverDeviceUID), It.IsAny<string>(), It.IsAny<bool>())).Returns(() => new TransceiverDeviceUID(m_nNextUID++));
                Filters.Setup(f => f.GetINSPassthroughID()).Returns(PassThrough);
                Filters.Setup(f => f.SubscribeTo_INSPassthroughReferenceFramePositionChanged(It.IsAny<BaseSuperDelegate>(), It.IsAny<ReferenceFrameUID>(), It.IsAny<long>()))
                       .Callback<BaseSuperDelegate, ReferenceFrameUID, long>((d, w, r) => PassThroughHandler = d).Returns(true);
                Observations.Setup(o => o.SubscribeTo_RawPositionObservations(It.IsAny<BaseSuperDelegate>(), It.IsAny<PositionDeviceUID>()))
                            .Callback<BaseSuperDelegate, PositionDeviceUID>((d, u) => RawPositionHandler = d);
                Frames = new ReferenceFrameManager(tracker.Object, Time);
                Frames.DeviceProviderInterface = Devices.Object;
                Frames.New();
                World = Frames.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
                Hub = new UISubscriptionHub { ReferenceFrameManager = Frames, DeviceManager = Devices.Object, ObservationManager = Observations.Object,
                                              FilterManager = Filters.Object, SubscriptionControl = new SubscriptionControlDictionary() };
            }

            /// <summary>
            /// The device manager's CreateDevice for an INS: the INS plug-in makes the device, which
            /// takes the time provider and the Lodestar driver type; the reference frames then add it.
            /// </summary>
            public Device AddINS(out Lodestar driver)
            {
                _INS plugin = new _INS();
                DeviceUID uid = plugin.CreateInstance();
                Device device = (Device)plugin.GetInterface(uid);
                device.TimeProvider = Time;
                Assert.IsTrue(device.SetDeviceType(typeof(Lodestar)));
                driver = (Lodestar)Field(device, "m_INS");
                Devices.Setup(d => d.CreateDevice(typeof(INSDeviceUID), It.IsAny<string>(), It.IsAny<bool>())).Returns(uid);
                Devices.Setup(d => d.GetDevice(uid)).Returns(device);
                Assert.AreEqual(uid, Frames.Create(World, typeof(INSDeviceUID)));
                return device;
            }
        }

        /// <summary>
        /// A Lodestar navigation-state telegram: latitude 45, longitude -90, raw altitude 120 m,
        /// heading 90, forward 2.5 m/s, right 1.5 m/s, raw down 0.5 m/s, INS initialised.
        /// </summary>
        private static byte[] NavigationState()
        {
            byte[] packet = new byte[46];
            BitConverter.GetBytes(123456L).Take(6).ToArray().CopyTo(packet, 0);
            BitConverter.GetBytes(1 << 30).CopyTo(packet, 6);
            BitConverter.GetBytes(-(1 << 30)).CopyTo(packet, 10);
            BitConverter.GetBytes(120000).CopyTo(packet, 14);
            BitConverter.GetBytes((short)16384).CopyTo(packet, 20);
            BitConverter.GetBytes((short)2500).CopyTo(packet, 26);
            BitConverter.GetBytes((short)1500).CopyTo(packet, 28);
            BitConverter.GetBytes((short)500).CopyTo(packet, 30);
            packet[44] = 0x01;
            return packet;
        }

        // Hands a telegram to one of the driver's private CheckAndDecode methods.
        private static void Decode(Lodestar driver, string sMethod, byte[] packet)
        {
            typeof(Lodestar).GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(driver, new object[] { packet, new SortedList<InstrumentTime, string>() });
        }

        // The INS tool opened on a program with a Lodestar shows its name, and the driver's
        // decoded navigation telegram reaches the boxes through the hub; deleting the INS frame
        // clears them and the title.
        [TestMethod]
        public void INSForm_ShowsLiveINSStatisticsAndClearsWhenTheINSGoes()
        {
            Program program = new Program();
            Lodestar driver;
            Device ins = program.AddINS(out driver);
            using (INSForm form = new INSForm())
            {
                form.Subscribe(program.Hub, program.Devices.Object, program.Frames, program.Observations.Object, program.Filters.Object, program.Time);
                form.Show();
                Assert.AreEqual("Lodestar Statistics - " + program.Frames.GetReferenceFrame(ins.UID).GetName(), form.Text);
                Assert.IsTrue(double.IsNaN(Read(form, "m_PositionLatLongBox", "DecimalLatitude")));

                Decode(driver, "CheckAndDecodeNavigationState", NavigationState());

                Assert.IsTrue(WaitFor(() => !double.IsNaN(Read(form, "m_PositionLatLongBox", "DecimalLatitude"))));
                Assert.AreEqual(45.0, Read(form, "m_PositionLatLongBox", "DecimalLatitude"), 1e-6);
                Assert.AreEqual(-90.0, Read(form, "m_PositionLatLongBox", "DecimalLongitude"), 1e-6);
                Assert.AreEqual(120.0, Read(form, "m_PositionDepthBox", "Depth"), 1e-6);
                Assert.AreEqual(1.5, Read(form, "m_VelocityEastSpeedBox", "Speed"), 1e-6);
                Assert.AreEqual(2.5, Read(form, "m_VelocityNorthSpeedBox", "Speed"), 1e-6);
                Assert.AreEqual(-0.5, Read(form, "m_VelocityDownSpeedBox", "Speed"), 1e-6);

                program.Frames.Delete(new ReferenceFrameUID[] { ins.UID });
                Assert.IsTrue(WaitFor(() => form.Text == "Lodestar Statistics"));
                Assert.IsTrue(double.IsNaN(Read(form, "m_PositionLatLongBox", "DecimalLatitude")));
                form.UnSubscribe();
            }
        }

        // The Lodestar's quality, bias and aiding telegrams reach the window through the hub
        // on the subscription keys it sorts them by, and the navigation state's attitude shows as
        // the INS attitude.
        [TestMethod]
        public void INSForm_ShowsTheLodestarsQualityBiasAidingAndINSAttitude()
        {
            Program program = new Program();
            Lodestar driver;
            program.AddINS(out driver);
            using (INSForm form = new INSForm())
            {
                form.Subscribe(program.Hub, program.Devices.Object, program.Frames, program.Observations.Object, program.Filters.Object, program.Time);
                form.Show();
                byte[] quality = new byte[50], bias = new byte[126], aiding = new byte[126];
                foreach (byte[] packet in new[] { quality, bias, aiding }) BitConverter.GetBytes(123456L).Take(6).ToArray().CopyTo(packet, 0);
                BitConverter.GetBytes(0.3f).CopyTo(quality, 6);
                BitConverter.GetBytes(0.4f).CopyTo(quality, 10);
                BitConverter.GetBytes(9.81e-4).CopyTo(bias, 102);
                BitConverter.GetBytes((ushort)1201).CopyTo(aiding, 6);
                foreach (var decode in new[] { Tuple.Create("CheckAndDecodeNavigationState", NavigationState()), Tuple.Create("CheckAndDecodeNavigationQuality", quality),
                                               Tuple.Create("CheckAndDecodeDXMatrix", bias), Tuple.Create("CheckAndDecodeMUSBL", aiding) })
                {
                    Decode(driver, decode.Item1, decode.Item2);
                }

                Assert.IsTrue(WaitFor(() => ((Label)Field(form, "m_Current")).Text.Contains("Bcn=1201")));
                Assert.AreEqual(90.0, Read(form, "m_OrientationINSHeadingBox", "Heading"), 1e-6);
                Assert.AreEqual(0.5, Read(form, "m_PositionQuality1DRMSDistanceBox", "Distance"), 1e-6);
                Assert.AreEqual(100.0, ((NumericBox)Field(form, "m_BiasAccelXnumericBox")).GetValue(), 1e-6);
                form.UnSubscribe();
            }
        }

        // The INS-to-GPS box is the horizontal distance between the last raw GPS position and the
        // last INS passthrough position (depth ignored); a passthrough batch is cut to the
        // passthrough filter's positions, and GPS loss blanks the box.
        [TestMethod]
        public void INSForm_INSToGPSDistanceIsHorizontalAndUsesOnlyPassthroughPositions()
        {
            Program program = new Program();
            DeviceUID gps = new PositionDeviceUID();
            program.Devices.Setup(d => d.CreateDevice(typeof(PositionDeviceUID), It.IsAny<string>(), It.IsAny<bool>())).Returns(gps);
            Assert.AreEqual(gps, program.Frames.Create(program.World, typeof(PositionDeviceUID)));
            Lodestar driver;
            program.AddINS(out driver);
            using (INSForm form = new INSForm())
            {
                form.Subscribe(program.Hub, program.Devices.Object, program.Frames, program.Observations.Object, program.Filters.Object, program.Time);
                form.Show();
                Assert.IsNotNull(program.RawPositionHandler);

                GridPositionObs fix = new GridPositionObs { X = 103.0, Y = 204.0, Z = 50.0, SourceUID = gps };
                program.RawPositionHandler(null, new List<EventArgs> { new DeviceObservationEventArgs(new List<IDataItem> { fix }) });
                BufferedReferenceFramePositionChangedEventArgs batch = new BufferedReferenceFramePositionChangedEventArgs(new WorldReferenceFrameUID());
                batch.PositionUpdates.Add(new GridPositionObs { X = 500.0, Y = 500.0, FilterUID = new DataObjectUID(1), TimeStamp = new InstrumentTime(10, 0) });
                batch.PositionUpdates.Add(new GridPositionObs { X = 100.0, Y = 200.0, Z = 0.0, FilterUID = program.PassThrough, TimeStamp = new InstrumentTime(10, 0) });
                program.PassThroughHandler(null, new List<EventArgs> { batch });
                Assert.IsTrue(WaitFor(() => Read(form, "m_PositionINStoGPSDistanceBox", "Distance") == 5.0));

                program.Frames.Delete(new ReferenceFrameUID[] { gps });
                Assert.IsTrue(WaitFor(() => double.IsNaN(Read(form, "m_PositionINStoGPSDistanceBox", "Distance"))));
                form.UnSubscribe();
            }
        }

        // The window unsubscribed and subscribed again follows the INS once more.
        [TestMethod]
        public void INSForm_SubscribedAgainAfterUnSubscribeShowsTheINSData()
        {
            Program program = new Program();
            Lodestar driver;
            program.AddINS(out driver);
            using (INSForm form = new INSForm())
            {
                form.Subscribe(program.Hub, program.Devices.Object, program.Frames, program.Observations.Object, program.Filters.Object, program.Time);
                form.Show();
                form.UnSubscribe();
                form.Subscribe(program.Hub, program.Devices.Object, program.Frames, program.Observations.Object, program.Filters.Object, program.Time);

                Decode(driver, "CheckAndDecodeNavigationState", NavigationState());
                Assert.IsTrue(WaitFor(() => !double.IsNaN(Read(form, "m_PositionLatLongBox", "DecimalLatitude"))));
                form.UnSubscribe();
            }
        }

        // Acoustic aiding: every MUSBL observation of the last minute counts, only reject code 0
        // counts as accepted, and the newest line shows the beacon and the code in hex. INS and
        // AHRS attitudes of one time give the delta (INS minus AHRS), heading the short way round.
        [TestMethod]
        public void INSForm_CountsAcceptedAidingAndDifferencesINSAndAHRSAttitudes()
        {
            Program program = new Program();
            Lodestar driver;
            Device ins = program.AddINS(out driver);
            using (INSForm form = new INSForm())
            {
                form.Subscribe(program.Hub, program.Devices.Object, program.Frames, program.Observations.Object, program.Filters.Object, program.Time);
                form.Show();
                List<IDataItem> items = new List<IDataItem>();
                foreach (ushort code in new ushort[] { 0, 0, 0x12 })
                {
                    items.Add(new MUSBLObs(new MUSBLObsUID(), ins.UID, null, null, PCInstrumentTime.Now) { BeaconAddr = 1201, RejectCode = code });
                }
                InstrumentTime when = new InstrumentTime(5000, 0);
                items.Add(new PitchRollHeadingObs(new PitchRollHeadingObsUID(), ins.UID, null, null, when, 1.2, true, 0.4, true, 359.0, true) { AttitudeType = AttitudeType.MotionReferenceUnit });
                items.Add(new PitchRollHeadingObs(new PitchRollHeadingObsUID(), ins.UID, null, null, when, 0.9, true, 0.1, true, 1.0, true) { AttitudeType = AttitudeType.GyroCompassed });
                form.INSDeviceObservationsHandler(null, new List<EventArgs> { new DeviceObservationEventArgs(items) });

                Assert.AreEqual(3.0, ((NumericBox)Field(form, "m_AcousticAidingAcousticObsNumericBox")).GetValue());
                Assert.AreEqual(2.0, ((NumericBox)Field(form, "m_AcousticAidingProcessedObsNumericBox")).GetValue());
                StringAssert.EndsWith(((Label)Field(form, "m_Current")).Text, "Bcn=1201  Code=0x0012");
                Assert.AreEqual(-2.0, Read(form, "m_OrientationDeltaHeadingBox", "Heading"), 1e-9);
                Assert.AreEqual(0.3, Read(form, "m_OrientationDeltaPitchRollBox", "Pitch"), 1e-9);
                Assert.AreEqual(0.3, Read(form, "m_OrientationDeltaPitchRollBox", "Roll"), 1e-9);
                form.UnSubscribe();
            }
        }

        // The stateless combo lists the world, vehicles and beacons (no transceivers) grouped
        // by type, starts on the world frame, a pick selects a frame and raises Click, a new frame
        // keeps the pick, and once the picked frame is gone the world is chosen again.
        [TestMethod]
        public void StatelessFrameOfReferenceCombo_ChoosesAFrame()
        {
            Program program = new Program();
            ReferenceFrameUID vessel = program.Frames.Create(program.World, typeof(SurfaceVesselReferenceFrameUID));
            ReferenceFrameUID beacon = program.Frames.Create(program.World, typeof(BeaconDeviceUID));
            ReferenceFrameUID transceiver = program.Frames.Create(vessel, typeof(TransceiverDeviceUID));
            using (Form host = new Form())
            {
                StatelessFrameOfReferenceCombo combo = new StatelessFrameOfReferenceCombo();
                host.Controls.Add(combo);
                host.Show();
                combo.Subscribe(program.Frames);
                combo.UpdateMenu();

                // A new job also holds its DP reference waypoint and a ship.
                List<ReferenceFrameUID> shown = combo.UIFramesOfReference;
                CollectionAssert.IsSubsetOf(new[] { program.World, vessel, beacon }, shown);
                Assert.IsFalse(shown.Contains(transceiver));
                Assert.IsTrue(shown.All(u => u is WorldReferenceFrameUID || u is VehicleReferenceFrameUID || u is WayPointReferenceFrameUID || u is BeaconDeviceUID));
                Assert.AreEqual(program.World, combo.SelectedItemUID);
                ToolStripMenuItem top = (ToolStripMenuItem)combo.Controls.OfType<MenuStrip>().Single().Items[0];
                int nTypeChanges = Enumerable.Range(1, shown.Count - 1).Count(i => shown[i].GetType() != shown[i - 1].GetType());
                Assert.AreEqual(nTypeChanges, top.DropDownItems.OfType<ToolStripSeparator>().Count());
                Assert.AreEqual(shown.Count, top.DropDownItems.OfType<ToolStripMenuItem>().Count());

                ReferenceFrameUID picked = null;
                combo.Click += uid => picked = uid;
                top.DropDownItems.OfType<ToolStripMenuItem>().Single(i => vessel.Equals(i.Tag)).PerformClick();
                Assert.AreEqual(vessel, picked);
                Assert.AreEqual(vessel, combo.SelectedItemUID);

                ReferenceFrameUID second = program.Frames.Create(program.World, typeof(BeaconDeviceUID));
                Assert.IsTrue(WaitFor(() => combo.UIFramesOfReference.Contains(second)));
                Assert.AreEqual(vessel, combo.SelectedItemUID);

                program.Frames.Delete(new ReferenceFrameUID[] { vessel });
                Assert.IsTrue(WaitFor(() => !combo.UIFramesOfReference.Contains(vessel)));
                Assert.AreEqual(program.World, combo.SelectedItemUID);
                combo.UnSubscribe();
            }
        }
    }
}
