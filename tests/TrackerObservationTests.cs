/*
 * The tracker with its observation manager as the device manager drives them: a
 * device made ready through the device provider's DeviceInstanceReady is subscribed to by the
 * observation manager, and a lat/long fix the device fires becomes a tracker observation that
 * reaches a SubscribeTo_RawPositionObservations subscriber as the vessel's grid position, lever
 * arm removed. A frame tree of vessel, transceiver and beacon is built, the beacon moved into an
 * array and back out (the emptied array goes) and deleted, each with its events. The tracker's
 * historical reads over a SQLite log: the newest N records of a source, and the record logged
 * within five minutes of a saved time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class TrackerObservationTests
    {
        private readonly Mock<IDeviceProvider> m_devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
        private readonly List<BaseSuperDelegate> m_readyHandlers = new List<BaseSuperDelegate>();
        private readonly List<Tuple<DeviceUID, BaseSuperDelegate>> m_observationHandlers = new List<Tuple<DeviceUID, BaseSuperDelegate>>();
        private Tracker m_tracker;
        private ReferenceFrameManager m_rfm;
        private ReferenceFrameUID m_ship;

        [TestInitialize]
        public void Setup()
        {
            m_devices.Setup(p => p.SubscribeTo_DeviceInstanceReady(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                .Callback<BaseSuperDelegate, long>((h, r) => m_readyHandlers.Add(h)).Returns(true);
            m_devices.Setup(p => p.CreateDevice(It.IsAny<Type>(), It.IsAny<string>(), It.IsAny<bool>())).Returns((Type t, string s, bool b) => CreateDevice(t));
            m_devices.Setup(p => p.GetObservation(It.IsAny<List<IDataItem>>(), It.IsAny<ITimeConverter>())).Returns(new List<IDataItem>());
            m_tracker = new Tracker(new LevelledReaderWriterLockSlim(1.0, "NMath"), new TimeProvider());
            m_tracker.DeviceProviderInterface = m_devices.Object;
            m_rfm = m_tracker.ReferenceFrameManager;
            m_rfm.New();
            m_ship = m_rfm.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        [TestMethod]
        public void DeviceFix_BecomesTrackerObservation_ReachesRawPositionSubscriber()
        {
            PositionDeviceUID gps = (PositionDeviceUID)m_rfm.Create(m_ship, typeof(PositionDeviceUID));
            m_rfm.GetReferenceFrame(gps).SetDistanceFromParent(2.0, 0.0, 0.0);
            m_tracker.JobFinishLoading("TrackerObservationTests");
            List<IDataItem> received = new List<IDataItem>();
            m_tracker.ObservationManagerInterface.SubscribeTo_RawPositionObservations((s, l) =>
            {
                lock (received) received.AddRange(l.OfType<DeviceObservationEventArgs>().SelectMany(e => e.DeviceObservations));
            }, gps);

            // On the equator at 3 deg E the fix projects to easting 500000 m, northing 0 m; the
            // GPS sits 2 m along the vessel's X axis, so the vessel lies 2 m short of the fix.
            InstrumentTime time = new PCInstrumentTime(PCInstrumentTime.Now.Ticks);
            LatLongObs fix = new LatLongObs(new LatLongObsUID(), gps, m_ship, new AssociationUID(), time, 0.0, true, 3.0, true, 0, true);
            fix.HorizontalPositionSD = 0.1;
            Assert.IsTrue(m_observationHandlers.Any(h => h.Item1 == gps), "the ready device is subscribed to");
            foreach (var handler in m_observationHandlers.Where(h => h.Item1 == gps))
            {
                handler.Item2(this, new List<EventArgs> { new DeviceObservationEventArgs(new List<IDataItem> { fix }) });
            }

            Assert.IsTrue(WaitFor(() => { lock (received) return received.Count > 0; }), "no raw position");
            IGridPositionObs position = (IGridPositionObs)received[0];
            Assert.AreEqual(gps, position.SourceUID);
            Assert.AreEqual(m_ship, position.ParentUID);
            Assert.AreEqual(500000.0 - 2.0, position.X, 1e-3);
            Assert.AreEqual(0.0, position.Y, 1e-3);
        }

        [TestMethod]
        public void FrameTree_TransceiverAndBeacon_AddedMovedIntoArrayAndOutAndDeleted_WithEvents()
        {
            List<EventArgs> events = new List<EventArgs>();
            BaseSuperDelegate record = (s, l) => { lock (events) events.AddRange(l); };
            m_rfm.SubscribeTo_ReferenceFrameAdded(record, 0);
            m_rfm.SubscribeTo_ReferenceFrameParentChanged(record, 0);
            m_rfm.SubscribeTo_ReferenceFrameDeleted(record, 0);
            Func<Func<EventArgs, bool>, bool> seen = match => WaitFor(() => { lock (events) return events.Any(match); });

            ReferenceFrameUID world = m_rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
            ReferenceFrameUID transceiver = m_rfm.Create(m_ship, typeof(TransceiverDeviceUID));
            ReferenceFrameUID beacon = m_rfm.Create(null, typeof(BeaconDeviceUID));
            ReferenceFrameUID array = m_rfm.Create(world, typeof(ArrayReferenceFrameUID));
            Assert.AreEqual(m_ship, m_rfm.GetReferenceFrame(transceiver).GetParentUID());
            Assert.IsTrue(seen(e => (e as ReferenceFrameAddedEventArgs)?.UID == transceiver), "transceiver added");
            Assert.IsTrue(seen(e => (e as ReferenceFrameAddedEventArgs)?.UID == beacon), "beacon added");

            m_rfm.SetParent(true, beacon, array);
            Assert.AreEqual(array, m_rfm.GetReferenceFrame(beacon).GetParentUID());
            Assert.IsTrue(seen(e => e is ReferenceFrameParentChangedEventArgs p && p.ChildUID == beacon && p.NewParentUID == array), "beacon into the array");

            m_rfm.SetParent(true, beacon, null);
            Assert.IsNull(m_rfm.GetReferenceFrame(beacon).GetParentUID());
            Assert.IsNull(m_rfm.GetReferenceFrame(array), "the emptied array goes");
            Assert.IsTrue(seen(e => (e as ReferenceFrameDeletedEventArgs)?.UIDs.Contains(array) == true), "array deleted");

            m_rfm.Delete(new List<ReferenceFrameUID> { beacon });
            Assert.IsNull(m_rfm.GetReferenceFrame(beacon));
            Assert.IsTrue(seen(e => (e as ReferenceFrameDeletedEventArgs)?.UIDs.Contains(beacon) == true), "beacon deleted");
            Assert.AreEqual(m_ship, m_rfm.GetReferenceFrame(transceiver).GetParentUID());
        }

        [TestMethod]
        public void HistoricalReads_ThroughTheTracker_OverASQLiteLog()
        {
            string folder = Path.Combine(Path.GetTempPath(), "TrackerObservationTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            IRepositoryDetails rep = new RepositoryDetails("Job", "Job_1", folder, eLogType.eDataLog, eRepositoryType.SQLite);
            Assert.IsTrue(new RepositoryAdmin(eRepositoryType.SQLite).CreateRepositoryFile(rep, true));
            ITimeProvider itp = new TimeProvider();
            WriteData writer = new WriteData(new Mock<ILogger>().Object, itp, eRepositoryType.SQLite);
            Assert.IsTrue(writer.SetActiveLog(rep));
            DateTime t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            DeviceUID beacon = new BeaconDeviceUID();
            Assert.IsTrue(writer.WriteDataSet(Enumerable.Range(0, 5).Select(i => (ILoggerDataItem)new LoggerDataItem(
                new DepthObs(new DepthObsUID(), beacon, null, null, new InstrumentTime(t0.AddMinutes(10 * i).Ticks, 1), 10.0 + i, true), new CommonTime(t0.AddMinutes(10 * i)))).ToList()));
            Thread.Sleep(1000);
            ManualResetEventSlim written = new ManualResetEventSlim(false);
            writer.AdhocBatchDatabaseUpdate(false, (sender, args) => written.Set());
            Assert.IsTrue(written.Wait(30000), "batch written");
            rep.DTOpened = new CommonTime(t0.AddMinutes(-1));
            rep.Online = true;
            ReadData reader = new ReadData(eRepositoryType.SQLite, itp);
            Assert.IsTrue(reader.AddRepositoryLog(rep));

            // The logger hands reads to its repository as Logger.Read does.
            Mock<ILogger> logger = new Mock<ILogger> { DefaultValue = DefaultValue.Mock };
            logger.Setup(l => l.Read(It.IsAny<DataItemType>(), It.IsAny<PhysicalObjectUID>(), It.IsAny<ReferenceFrameUID>(), It.IsAny<AssociationUID>(),
                    It.IsAny<IReadDataLimits>(), It.IsAny<eDataRetrievalMethod>(), It.IsAny<int>(), It.IsAny<BaseSuperDelegate>()))
                .Returns((DataItemType t, PhysicalObjectUID s, ReferenceFrameUID p, AssociationUID a, IReadDataLimits l, eDataRetrievalMethod m, int n, BaseSuperDelegate h) =>
                    reader.ReadDataSet(t, s, p, a, l, m, n, h));
            m_tracker.LoggerInterface = logger.Object;

            // The history plots ask for the newest records and turn them round to draw them; a
            // reading restored at its saved time is the one logged within five minutes of it. A
            // plot still holds the newest records it was given after the next read.
            List<ILoggerDataItem> newest = m_tracker.GetTopNSQLDatabaseRecords(DataItemType.DepthObs, beacon, 2);
            CollectionAssert.AreEqual(new[] { 14.0, 13.0 }, newest.Select(r => ((IDepthObs)r.DataItem).Depth).ToArray());
            IDepthObs last = m_tracker.GetLastSQLDatabaseRecord(DataItemType.DepthObs, new CommonTime(t0.AddMinutes(40)), beacon)?.DataItem as IDepthObs;
            Assert.AreEqual(14.0, last.Depth);
            CollectionAssert.AreEqual(new[] { 14.0, 13.0 }, newest.Select(r => ((IDepthObs)r.DataItem).Depth).ToArray());
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Makes the device as the device manager does and announces it ready to every
        /// DeviceInstanceReady subscriber; the device keeps the observation handler it is given.
        /// </summary>
        private DeviceUID CreateDevice(Type t)
        {
            DeviceUID uid = (DeviceUID)BaseUID.GenerateReferenceFrameUID(t);
            DeviceProperties properties = new DeviceProperties();
            HashSet<Type> observables = new HashSet<Type> { typeof(ILatLongObs) };
            Mock<IDevice> device = new Mock<IDevice> { DefaultValue = DefaultValue.Mock };
            device.SetupGet(d => d.UID).Returns(uid);
            device.Setup(d => d.GetPropertiesCopy()).Returns(properties);
            device.Setup(d => d.GetDeviceObservables()).Returns(observables);
            device.Setup(d => d.GetComputedDeviceDisplayName()).Returns(t.Name);
            device.SetupGet(d => d.Name).Returns(t.Name);
            device.Setup(d => d.SubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                .Callback<BaseSuperDelegate, long>((h, r) => m_observationHandlers.Add(Tuple.Create(uid, h))).Returns(true);
            m_devices.Setup(p => p.GetDevice(uid)).Returns(device.Object);
            foreach (BaseSuperDelegate ready in m_readyHandlers.ToList())
            {
                ready(m_devices.Object, new List<EventArgs> { new DeviceInstanceReadyEventArgs(uid, properties, observables) });
            }
            return uid;
        }
    }
}
