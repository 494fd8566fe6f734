/*
 * Reference-frame manager through the first commit's code, given a mocked tracker (its filter,
 * observation and geodesy managers mocked too) and a mocked device provider with no devices: a
 * job's frame tree is created (world, DP reference waypoint, vessel); a waypoint is added,
 * reparented and deleted with the matching events; the transformation between two frames gives
 * the offset and heading that were set; the job UID tree holds the new frame; the tree saved to
 * job XML loads back equal (the depth threshold's alarm is tested from the system manager core,
 * in SystemManagerCoreTests). The parent offset update built from an offset alone leaves the
 * orientation and variances it was not given NaN. Through the manager a tracker builds (with
 * beacons from a mocked device provider, since beacons need a key): a beacon of an earlier
 * disable-and-delete request is still deleted when its device goes after a second request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Time;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class ReferenceFrameTests
    {
        private static ReferenceFrameManager NewManager()
        {
            return NewManager(new Mock<ITracker> { DefaultValue = DefaultValue.Mock });
        }

        private static ReferenceFrameManager NewManager(Mock<ITracker> tracker)
        {
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            ReferenceFrameManager rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            rfm.DeviceProviderInterface = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock }.Object;
            return rfm;
        }

        private static ReferenceFrameManager NewJob()
        {
            ReferenceFrameManager rfm = NewManager();
            rfm.New();
            return rfm;
        }

        // Events are delivered on a pool thread after Fire returns.
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
            return condition();
        }

        private static ReferenceFrameUID World(ReferenceFrameManager rfm)
        {
            return rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
        }

        // A new job in the manager of a tracker as the system manager builds it, whose beacons
        // come from the given device provider.
        private static ReferenceFrameManager TrackerJob(Tracker tracker, Mock<IDeviceProvider> devices)
        {
            long nextUID = 100;
            devices.Setup(d => d.CreateDevice(typeof(BeaconDeviceUID), It.IsAny<string>(), It.IsAny<bool>())).Returns(() => new BeaconDeviceUID(nextUID++));
            tracker.DeviceProviderInterface = devices.Object;
            tracker.ReferenceFrameManager.New();
            return tracker.ReferenceFrameManager;
        }

        [TestMethod]
        public void NewJobHasWorldWaypointAndVessel()
        {
            ReferenceFrameManager rfm = NewJob();
            List<ReferenceFrameUID> all = rfm.GetAllReferenceFrames();
            Assert.IsTrue(all.Any(uid => uid is WorldReferenceFrameUID));
            Assert.IsTrue(all.Any(uid => uid is DPRefWayPointReferenceFrameUID));
            Assert.IsTrue(all.Any(uid => uid is ShipReferenceFrameUID));
        }

        [TestMethod]
        public void WaypointIsAddedReparentedAndDeletedWithEvents()
        {
            ReferenceFrameManager rfm = NewJob();
            List<EventArgs> added = new List<EventArgs>(), parented = new List<EventArgs>(), deleted = new List<EventArgs>();
            rfm.SubscribeTo_ReferenceFrameAdded((s, l) => { lock (added) added.AddRange(l); }, 0);
            rfm.SubscribeTo_ReferenceFrameParentChanged((s, l) => { lock (parented) parented.AddRange(l); }, 0);
            rfm.SubscribeTo_ReferenceFrameDeleted((s, l) => { lock (deleted) deleted.AddRange(l); }, 0);

            ReferenceFrameUID world = World(rfm);
            ReferenceFrameUID vessel = rfm.GetAllReferenceFrames().First(uid => uid is ShipReferenceFrameUID);
            ReferenceFrameUID wp = rfm.Create(world, typeof(WayPointReferenceFrameUID));
            Assert.IsNotNull(rfm.GetReferenceFrame(wp));
            Assert.IsTrue(WaitFor(() => { lock (added) return added.OfType<ReferenceFrameAddedEventArgs>().Any(a => a.UID == wp); }));

            rfm.SetParent(true, wp, vessel);
            Assert.AreEqual(vessel, rfm.GetReferenceFrame(wp).GetParentUID());
            Assert.IsTrue(WaitFor(() => { lock (parented) return parented.OfType<ReferenceFrameParentChangedEventArgs>().Any(); }));

            rfm.Delete(new List<ReferenceFrameUID> { wp });
            Assert.IsNull(rfm.GetReferenceFrame(wp));
            Assert.IsTrue(WaitFor(() => { lock (deleted) return deleted.OfType<ReferenceFrameDeletedEventArgs>().Any(d => d.UIDs.Contains(wp)); }));
        }

        [TestMethod]
        public void TransformationGivesOffsetAndHeading()
        {
            ReferenceFrameManager rfm = NewJob();
            ReferenceFrameUID world = World(rfm);
            ReferenceFrameUID wp = rfm.Create(world, typeof(WayPointReferenceFrameUID));
            IReferenceFrame rf = rfm.GetReferenceFrame(wp);
            rf.SetDistanceFromParent(10.0, -5.0, 2.0);
            rf.SetOrientation(0.0, 0.0, 90.0);

            Assert.IsTrue(rfm.GetTransformation(wp, world, out TransformationHomogeneous t));
            t.GetXYZOffset(out double x, out double y, out double z);
            Assert.AreEqual(10.0, x, 1e-9);
            Assert.AreEqual(-5.0, y, 1e-9);
            Assert.AreEqual(2.0, z, 1e-9);
            // The child-to-parent matrix decomposes to the angles with their signs reversed (the
            // lever-arm code mirrors them back): a heading of 90 reads as 270.
            t.UnPitchRollHeading(out double pitch, out double roll, out double heading);
            Assert.AreEqual(0.0, pitch, 1e-6);
            Assert.AreEqual(0.0, roll, 1e-6);
            Assert.AreEqual(270.0, heading, 1e-6);
        }

        [TestMethod]
        public void TreeSavesToXmlAndLoadsBackEqual()
        {
            ReferenceFrameManager rfm = NewJob();
            ReferenceFrameUID wp = rfm.Create(World(rfm), typeof(WayPointReferenceFrameUID));
            rfm.GetReferenceFrame(wp).SetName("Target");
            rfm.GetReferenceFrame(wp).SetDistanceFromParent(1.0, 2.0, 3.0);
            string xml = rfm.SaveToXML();

            ReferenceFrameManager loaded = NewManager();
            loaded.LoadFromXML(xml);
            CollectionAssert.AreEquivalent(rfm.GetAllReferenceFrames(), loaded.GetAllReferenceFrames());
            IReferenceFrame back = loaded.GetReferenceFrame(wp);
            Assert.AreEqual("Target", back.GetName());
            Assert.AreEqual(xml, loaded.SaveToXML());
        }

        [TestMethod]
        public void JobUIDTreeHoldsNewFrame()
        {
            ReferenceFrameManager rfm = NewJob();
            ReferenceFrameUID wp = rfm.Create(World(rfm), typeof(WayPointReferenceFrameUID));
            rfm.GetReferenceFrame(wp).SetName("Target");
            BaseUIDTree tree = rfm.GetJobUIDTreeWithObservables();
            BaseUIDNode node = tree.FindNodeByTreeUID(wp);
            Assert.IsNotNull(node);
            Assert.AreEqual("Target", node.Name);
        }

        // A GPS added while a beacon sits under an array is hidden, and un-hiding it is refused
        // while that beacon remains.
        [TestMethod]
        public void GpsStaysHiddenWhileAnArrayBeaconForbidsIt()
        {
            Mock<IDeviceProvider> devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            devices.Setup(d => d.CreateDevice(typeof(BeaconDeviceUID), It.IsAny<string>(), It.IsAny<bool>())).Returns(new BeaconDeviceUID(2601));
            devices.Setup(d => d.CreateDevice(typeof(PositionDeviceUID), It.IsAny<string>(), It.IsAny<bool>())).Returns(new PositionDeviceUID());
            ReferenceFrameManager rfm = NewManager();
            rfm.DeviceProviderInterface = devices.Object;
            rfm.New();
            rfm.Create(rfm.Create(null, typeof(ArrayReferenceFrameUID)), typeof(BeaconDeviceUID));
            IReferenceFrame gps = rfm.GetReferenceFrame(rfm.Create(World(rfm), typeof(PositionDeviceUID)));
            Assert.IsTrue(gps.GetCloak());

            gps.SetCloak(false);
            Assert.IsTrue(gps.GetCloak());
        }

        // A frame element written before frames carried the auto-created nodal beacon flag reads
        // the flag as false on update, as Load does.
        [TestMethod]
        public void UpdateWithoutNodalBeaconFlagLeavesItFalse()
        {
            ReferenceFrameManager rfm = NewJob();
            ReferenceFrame rf = (ReferenceFrame)rfm.GetReferenceFrame(rfm.Create(World(rfm), typeof(WayPointReferenceFrameUID)));
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            System.Xml.XmlElement e = doc.CreateElement(typeof(ReferenceFrame).ToString());
            rf.Save(ref doc, ref e);
            e.RemoveAttribute("IsAutoCreatedNodalBeacon");

            rf.Update(e);
            Assert.IsFalse(rf.GetIsAutoCreatedNodalBeacon());
        }

        // The offset update a frame logs, built from its offset alone, leaves the orientation and
        // variances it was not given NaN, so its text leaves them out.
        [TestMethod]
        public void ParentOffsetUpdateWithoutOrientationOrVarianceLeavesThemNaN()
        {
            var update = new Ixmebex.Data.Tracker.RFMParentOffsetUpdate(new ShipReferenceFrameUID(), null, new InstrumentTime(DateTime.UtcNow.Ticks, 1),
                new Ixmebex.Generic.DataTypes.Primitives.PositionXYZ(1, 2, 3), null, null);
            Assert.IsTrue(double.IsNaN(update.Pitch) && double.IsNaN(update.Heading) && double.IsNaN(update.VarianceZ));
            string text = update.ToString(new CommonTime(DateTime.UtcNow));
            Assert.IsFalse(text.Contains("Orientation") || text.Contains("Variance"), text);
        }

        // Beacon A is asked to disable and delete, then beacon B before A's device has gone.
        [TestMethod]
        public void BeaconOfAnEarlierDisableAndDeleteIsDeletedWhenItsDeviceGoes()
        {
            Mock<IDeviceProvider> devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            ReferenceFrameManager rfm = TrackerJob(new Tracker(new LevelledReaderWriterLockSlim(1.0, "NMath"), new TimeProvider()), devices);
            Dictionary<DeviceUID, BaseSuperDelegate> handlers = new Dictionary<DeviceUID, BaseSuperDelegate>();
            Dictionary<DeviceUID, Mock<IDevice>> beacons = new Dictionary<DeviceUID, Mock<IDevice>>();
            DeviceUID a = (DeviceUID)rfm.Create(World(rfm), typeof(BeaconDeviceUID)), b = (DeviceUID)rfm.Create(World(rfm), typeof(BeaconDeviceUID));
            foreach (DeviceUID uid in new[] { a, b })
            {
                Mock<IDevice> beacon = new Mock<IDevice> { DefaultValue = DefaultValue.Mock };
                beacon.Setup(d => d.UID).Returns(uid);
                beacon.As<IBeacon>().Setup(x => x.GetCurrentSettings()).Returns(new BeaconProperties());
                beacon.As<IBeacon>().Setup(x => x.GetDesiredSettings()).Returns(new BeaconProperties());
                beacon.Setup(d => d.SubscribeTo_DeviceEvents(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>())).Callback((BaseSuperDelegate del, long rate) => handlers[uid] = del).Returns(true);
                devices.Setup(d => d.GetDevice(uid)).Returns(beacon.Object);
                beacons[uid] = beacon;
            }

            rfm.DisableAndDeleteBeacons(new List<ReferenceFrameUID> { a });
            rfm.DisableAndDeleteBeacons(new List<ReferenceFrameUID> { b });
            handlers[a](beacons[a].Object, new List<EventArgs> { new DeviceEventEventArgs(a, DeviceEvents.COMMAND_SEQUENCE_STARTED, new List<string>(), (int)CommandSequenceState.Deleted) });

            Assert.IsNull(rfm.GetReferenceFrame(a));
            Assert.IsNotNull(rfm.GetReferenceFrame(b));
            beacons[a].Verify(d => d.UnSubscribeTo_DeviceEvents(It.IsAny<BaseSuperDelegate>()), Times.Once());
        }
    }
}
