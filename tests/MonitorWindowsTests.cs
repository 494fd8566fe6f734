/*
 * The monitoring windows: MRAMS tilt monitor, riser profiling and beacon
 * sensor monitoring. The MRAMS and riser windows hold WPF controls in ElementHosts,
 * which Mono cannot load, so their tests run the logic they show through the program's own
 * objects: the reference frame manager turning BOP and LFJ pitch/roll observations into the
 * differential tilt and its warning and critical alarms, the critical one at critical severity
 * (the figures and colours MRAMS draws), and the riser geometry classes the profile is built from.
 * The beacon sensor monitoring window and its live table are WinForms: the table is fed through
 * the UI subscription hub from a mocked reference frame manager, and the window's manual Get
 * follows a mocked scheduler's status.
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using CenterSpace.NMath.Core;
    using Ixmebex.AlarmModel;
    using Ixmebex.DeviceManager.BeaconInterface;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.NTracker;
    using Ixmebex.Observations;
    using Ixmebex.Scheduler;
    using Ixmebex.Time;
    using Ixmebex.UI;
    using Ixmebex.UID;
    using Ixmebex.UIControls;
    using Point3D = Ixmebex.UIControls.Point3D;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Moq;

    [TestClass]
    public class MonitorWindowsTests
    {
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        // The tilt between the BOP and LFJ beacons is worked out from their pitch/roll
        // observations; above the warning limit the warning alarm is raised, above the critical
        // limit the critical one too, and the critical alarm clears only 0.1 degree below its
        // limit.
        [TestMethod]
        public void Mrams_DifferentialTiltRaisesWarningAndCriticalAlarmsWithDeadBand()
        {
            Mock<ITracker> tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            Mock<IDeviceProvider> devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            long nextUID = 100;
            devices.Setup(d => d.CreateDevice(typeof(BeaconDeviceUID), It.IsAny<string>(), It.IsAny<bool>())).Returns(() => new BeaconDeviceUID(nextUID++));
            ReferenceFrameManager rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            rfm.DeviceProviderInterface = devices.Object;
            rfm.New();
            ReferenceFrameUID world = rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
            BeaconDeviceUID bop = (BeaconDeviceUID)rfm.Create(world, typeof(BeaconDeviceUID));
            BeaconDeviceUID lfj = (BeaconDeviceUID)rfm.Create(world, typeof(BeaconDeviceUID));

            // What the MRAMS configuration dialog writes on OK.
            rfm.SetBOPBeacon(bop);
            rfm.SetLFJBeacon(lfj);
            rfm.SetBOPToLFJWarningThresholdAngle(1.0);
            rfm.SetBOPToLFJWarningThresholdEnabled(true);
            rfm.SetBOPToLFJCriticalThresholdAngle(2.0);
            rfm.SetBOPToLFJCriticalThresholdEnabled(true);
            rfm.SetBOPToLFJMonitoringEnabled(true);
            Assert.AreEqual(bop, rfm.GetBOPBeacon().GetUID());
            Assert.AreEqual(lfj, rfm.GetLFJBeacon().GetUID());

            Action<BeaconDeviceUID, double> pitch = (uid, p) => rfm.ProcessMonitoringObservations(new List<IDataItem>
            {
                new PitchRollObs(new PitchRollObsUID(), uid, uid, null, PCInstrumentTime.MinValue, p, true, 0.0, true)
            });

            pitch(bop, 0.0);
            pitch(lfj, 0.5);
            Assert.AreEqual(0.5, rfm.GetBOPToLFJDifferentialTilt(), 1e-6);
            Assert.IsFalse(rfm.GetBOPToLFJWarningAlarmSet());
            Assert.IsFalse(rfm.GetBOPToLFJCriticalAlarmSet());

            pitch(lfj, 1.5);
            Assert.IsTrue(rfm.GetBOPToLFJWarningAlarmSet());
            Assert.IsFalse(rfm.GetBOPToLFJCriticalAlarmSet());
            tracker.Verify(t => t.RaiseAlarm(bop, eTrackerAlarms.differentialTiltWarningAlarm, It.IsAny<eSeverity>(), It.IsAny<List<string>>()), Times.Once());

            pitch(lfj, 2.5);
            Assert.IsTrue(rfm.GetBOPToLFJCriticalAlarmSet());
            tracker.Verify(t => t.RaiseAlarm(bop, eTrackerAlarms.differentialTiltCriticalAlarm, eSeverity.Critical, It.IsAny<List<string>>()), Times.Once());

            pitch(lfj, 1.95);
            Assert.IsTrue(rfm.GetBOPToLFJCriticalAlarmSet());
            pitch(lfj, 1.5);
            Assert.IsFalse(rfm.GetBOPToLFJCriticalAlarmSet());
            Assert.IsTrue(rfm.GetBOPToLFJWarningAlarmSet());

            // Unassigning the LFJ clears the pair's alarms.
            rfm.SetLFJBeacon(null);
            Assert.IsNull(rfm.GetLFJBeacon());
            Assert.IsFalse(rfm.GetBOPToLFJWarningAlarmSet());
        }

        // Each beacon's segment runs from the previous plane point along its tilted vertical;
        // a 10 degree pitch makes the profile lean by depth x tan(10) across the segment, and the
        // vertical beacon below carries that offset straight down.
        [TestMethod]
        public void RiserProfile_TiltedBeaconLeansTheProfileBelowIt()
        {
            List<RPSNode> nodes = new List<RPSNode>
            {
                new BeaconNode(new BeaconDeviceUID(2), "Lower", 0.0, 0.0, 0.0, 200.0),
                new BeaconNode(new BeaconDeviceUID(1), "Upper", 10.0, 0.0, 0.0, 100.0)
            };
            nodes.Sort(new RPSNodeSorter());
            Assert.AreEqual("Lower", ((BeaconNode)nodes[0]).Name);
            Assert.AreEqual(-200.0, nodes[0].Position.Z);

            DoubleVector vertical = new DoubleVector(0.0, 0.0, 1.0);
            double s = Math.Sin(10.0 * Math.PI / 180.0);
            Line3D upper = new Line3D(new Point3D(0, 0, -50.0), new DoubleVector(0.0, -s, Math.Sqrt(1 - s * s)));
            Point3D upperBeacon = upper.PointOnLineFromZ(-100.0);
            Point3D plane = new Plane3D(vertical, new Point3D(0, 0, -150.0)).Intersection(upper);

            double lean = 50.0 * Math.Tan(10.0 * Math.PI / 180.0);
            Assert.AreEqual(0.0, upperBeacon.X, 1e-9);
            Assert.AreEqual(lean, upperBeacon.Y, 1e-6);
            Assert.AreEqual(-150.0, plane.Z, 1e-9);
            Assert.AreEqual(2 * lean, plane.Y, 1e-6);

            Point3D lowerBeacon = new Line3D(plane, vertical).PointOnLineFromZ(-200.0);
            Assert.AreEqual(2 * lean, lowerBeacon.Y, 1e-6);
            Assert.AreEqual(-200.0, lowerBeacon.Z, 1e-9);
        }

        // The riser settings list each collection mode and node role once, by its display
        // text, although the enums give several values more than one name; a stored value shows
        // by the same text, so the combos select it.
        [TestMethod]
        public void RiserSettingsCombos_ListEachModeAndRoleOnceByItsText()
        {
            CollectionAssert.AreEqual(new[] { "OFF", "Manual", "Auto", "Riser", "All" },
                EnumSupport.GetDescriptionAttributesFromEnumType(typeof(RiserProfilingMode)));
            string[] roles = EnumSupport.GetDescriptionAttributesFromEnumType(typeof(RiserProfilingNodeType));
            CollectionAssert.AreEqual(new[] { "None", "BOP", "LFJ", "Riser" }, roles.Take(4).ToArray());
            Assert.AreEqual(roles.Length, roles.Distinct().Count());
            Assert.AreEqual("LFJ", EnumSupport.GetDescriptionAttributeFromEnumValue(RiserProfilingNodeType.LowerFlexJointProfilingNodeBeacon));
            Assert.AreEqual("Auto", EnumSupport.GetDescriptionAttributeFromEnumValue(RiserProfilingMode.Automatic));
            Assert.AreEqual(RiserProfilingNodeType.BOP, EnumSupport.GetEnumFromDescriptionAttribute(typeof(RiserProfilingNodeType), "BOP"));
        }

        private static Mock<IDeviceReferenceFrame> Beacon(BeaconDeviceUID uid, string name)
        {
            Mock<IDeviceReferenceFrame> beacon = new Mock<IDeviceReferenceFrame>();
            beacon.Setup(b => b.GetUID()).Returns(uid);
            beacon.Setup(b => b.GetName()).Returns(name);
            beacon.Setup(b => b.GetRiserProfilingNodeType()).Returns(RiserProfilingNodeType.Riser);
            return beacon;
        }

        private static Mock<IDeviceProvider> SensorBeaconDevices()
        {
            Mock<IDevice> device = new Mock<IDevice>();
            device.Setup(d => d.DeviceType).Returns(typeof(object));
            device.As<IBeacon>().Setup(b => b.TelemetryCapabilities).Returns(TelemetryCapabilities.SensorData);
            Mock<IDeviceProvider> devices = new Mock<IDeviceProvider>();
            devices.Setup(d => d.GetDevice(It.IsAny<DeviceUID>())).Returns(device.Object);
            return devices;
        }

        // A new depth reading on a monitored beacon reaches its row of the live table through
        // the UI subscription hub.
        [TestMethod]
        public void BeaconSensorTable_NewDepthReadingUpdatesTheBeaconRow()
        {
            BeaconDeviceUID uid = new BeaconDeviceUID(7);
            Mock<IDeviceReferenceFrame> beacon = Beacon(uid, "Riser 7");
            double depth = 100.0;
            beacon.Setup(b => b.GetBeaconLastSensorReadingDepth()).Returns(() => depth);
            Mock<IReferenceFrameManager> rfm = new Mock<IReferenceFrameManager>();
            rfm.Setup(r => r.GetDepthOrderedBeacons(true)).Returns(new List<IReferenceFrame> { beacon.Object });
            rfm.Setup(r => r.GetReferenceFrame(uid)).Returns(beacon.Object);
            BaseSuperDelegate upstream = null;
            rfm.Setup(r => r.SubscribeTo_ReferenceFrameChanged(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
               .Callback<BaseSuperDelegate, long>((d, rate) => upstream = d);
            UISubscriptionHub hub = new UISubscriptionHub { ReferenceFrameManager = rfm.Object, SubscriptionControl = new SubscriptionControlDictionary() };

            using (BSMBeaconDataTable table = new BSMBeaconDataTable())
            {
                table.Subscribe(hub, rfm.Object, SensorBeaconDevices().Object, new TimeProvider());
                Assert.AreEqual(1, table.GetRowFromBeaconUID(uid));
                TableLayoutPanel grid = table.Controls.OfType<TableLayoutPanel>().Single();
                NumericBox depthCell = (NumericBox)grid.GetControlFromPosition(1, 1);
                Assert.AreEqual(100.0, depthCell.Value, 1e-9);

                depth = 123.4;
                upstream(rfm.Object, new List<EventArgs> { new ReferenceFrameChangedEventArgs(uid, ReferenceFramePropertyField.RiserProfilingDepth) });
                Assert.IsTrue(WaitFor(() => Math.Abs(depthCell.Value - 123.4) < 1e-9));

                // A reading of a beacon that has no row changes nothing.
                upstream(rfm.Object, new List<EventArgs> { new ReferenceFrameChangedEventArgs(new BeaconDeviceUID(8), ReferenceFramePropertyField.RiserProfilingDepth) });
                table.UnSubscribe();
            }
        }

        // Get asks the scheduler for a fast measurement and swaps Get for Cancel; the buttons
        // stay so while the request is pending or running in fast mode, and come back once the
        // scheduler reports neither (a single automatic measurement does not count).
        [TestMethod]
        public void BeaconSensorMonitoring_ManualGetFollowsTheSchedulerStatus()
        {
            BeaconDeviceUID uid = new BeaconDeviceUID(9);
            Mock<IDeviceReferenceFrame> beacon = Beacon(uid, "Riser 9");
            Mock<IReferenceFrameManager> rfm = new Mock<IReferenceFrameManager> { DefaultValue = DefaultValue.Mock };
            rfm.Setup(r => r.GetDepthOrderedBeacons(true)).Returns(new List<IReferenceFrame> { beacon.Object });
            rfm.Setup(r => r.GetDepthOrderedRiserBeacons(It.IsAny<bool>())).Returns(new List<IReferenceFrame> { beacon.Object });
            rfm.Setup(r => r.GetReferenceFrame(uid)).Returns(beacon.Object);
            rfm.Setup(r => r.GetRiserProfilingMode()).Returns(RiserProfilingMode.Auto);

            Mock<IMeasurementRPS> rps = new Mock<IMeasurementRPS>();
            rps.Setup(r => r.GetStatus()).Returns(new RPSStatusEventArgs(0, null));
            BaseSuperDelegate statusChanged = null;
            rps.Setup(r => r.SubscribeTo_StatusChanged(It.IsAny<BaseSuperDelegate>())).Callback<BaseSuperDelegate>(d => statusChanged = d);
            Mock<IScheduler> scheduler = new Mock<IScheduler>();
            scheduler.Setup(s => s.GetIFMeasurement().GetIFMeasurementRPS()).Returns(rps.Object);
            UISubscriptionHub hub = new UISubscriptionHub { ReferenceFrameManager = rfm.Object, MeasurementRPS = rps.Object, SubscriptionControl = new SubscriptionControlDictionary() };

            using (BSMMainForm form = new BSMMainForm())
            {
                form.Subscribe(hub, rfm.Object, SensorBeaconDevices().Object, scheduler.Object, new TimeProvider(), false, new Mock<IUserTransactionLog>().Object);
                form.Show();
                StandardButton get = Find<StandardButton>(form, "m_GetSensorDataNowButton");
                StandardButton cancel = Find<StandardButton>(form, "m_CancelProfileRequestButton");
                Assert.IsTrue(get.Visible);
                Assert.IsTrue(get.Enabled);
                Assert.IsFalse(cancel.Enabled);
                rfm.Verify(r => r.SetBeaconSensorMonitoringEnabled(true));

                get.PerformClick();
                rps.Verify(r => r.RequestMeasurement(true), Times.Once());
                Assert.IsFalse(get.Enabled);
                Assert.IsTrue(cancel.Enabled);

                Action<RPSStatus> status = st => statusChanged(rps.Object, new List<EventArgs> { new RPSStatusEventArgs(st, uid, "test") });
                status(RPSStatus.RPS_DOING_MEAS_IN_FAST_MODE | RPSStatus.RPS_DOING_MEASUREMENT);
                Assert.IsFalse(WaitFor(() => get.Enabled));
                status(RPSStatus.RPS_DOING_MEASUREMENT);
                Assert.IsTrue(WaitFor(() => get.Enabled && !cancel.Enabled));

                // Cancel while a request is pending is passed on to the scheduler.
                get.PerformClick();
                cancel.PerformClick();
                rps.Verify(r => r.CancelMeasurement(), Times.Once());
                form.UnSubscribe();
            }
        }
    }
}
