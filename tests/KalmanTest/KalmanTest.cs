/*
 * Builds a reference-frame tree in a real ReferenceFrameManager, with Moq mocks standing in for
 * the devices, then runs one cycle of tracker observations through a Kalman instance and checks
 * what was collected in m_results. Each test first calls SetupMocksAndKalman2, then creates the
 * frames it needs through m_rfm, then builds observations from the UID fields and passes them to
 * CycleComplete and then FireLatestStatesPhase. CreateDevice registers each mocked device twice:
 * once with the device-provider mock, so a GetDevice lookup by its UID succeeds, and once with the
 * manager through DeviceInstanceReadyHandler. ReferenceFramePositionChangedDelegate collects event
 * args into m_results, which the assertions then read by count and by index.
 */
using CenterSpace.NMath.Core;
using DeviceManager.Interface;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Filters;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Linq;

namespace KalmanTest
{
    [TestClass]
    public partial class KalmanTest
    {
        /// <summary>
        /// CreateDevice calls Setup on this mock, so it must be assigned before any device is
        /// created.
        /// </summary>
        Mock<Ixmebex.DeviceManager.Interface.IDeviceProvider> m_deviceProviderMock;
        /// <summary>
        /// CreateDevice announces new devices to this manager through its
        /// DeviceInstanceReadyHandler.
        /// </summary>
        ReferenceFrameManager m_rfm;
        private Kalman m_kalman;

        /// <summary>
        /// One grid fix at (10000, 20000) with a 90 heading should give two collected args, the
        /// second being a position change at that easting and northing within 0.1.
        /// </summary>
        [TestMethod]
        public void TestMethodKalmanGpsTracking2()
        {
            SetupMocksAndKalman2();
            // Create replaces the default UIDs in the fields, so the observations must be built
            // after these calls to refer to the registered devices.
            m_gpsUID = m_rfm.Create(m_shipUID, typeof(PositionDeviceUID)) as PositionDeviceUID;
            m_headingUID = m_rfm.Create(m_shipUID, typeof(HeadingDeviceUID)) as HeadingDeviceUID;
            List<ITrackerObservation> trackerObservations = new List<ITrackerObservation>();
            TrackerObservation t1 = new TrackerObservation();
            // The fix and the heading below use the same InstrumentTime (1000, 10), so the filter
            // sees them as one epoch.
            t1.Observation = new GridPositionObs(new GridPositionObsUID(), m_gpsUID, m_shipUID, new AssociationUID(), new InstrumentTime((int)1000f, (Int64)10), 10000f, true, 20000f, true, 10f, true);
            t1.HeadingObs = new HeadingObs(new HeadingObsUID(), m_headingUID, m_shipUID, new AssociationUID(), new InstrumentTime((int)1000f, (Int64)10), 90f, true, HeadingType.Gyro);
            trackerObservations.Add(t1);
            // The assertions read m_results only after both calls, processing the cycle and then
            // firing the latest states.
            m_kalman.CycleComplete(trackerObservations, m_timeConverterMock.Object);
            m_kalman.FireLatestStatesPhase(m_timeConverterMock.Object);

            Assert.AreEqual(2, m_results.Count);
            // The as cast gives null if the second arg has another type, so IsNotNull also checks
            // the order of events.
            ReferenceFramePositionChangedEventArgs pcea1 = m_results[1] as ReferenceFramePositionChangedEventArgs;
            Assert.IsNotNull(pcea1);
            Assert.AreEqual(10000d, pcea1.Position.X, 0.1);
            Assert.AreEqual(20000d, pcea1.Position.Y, 0.1);
        }

        /// <summary>
        /// Array under world, group under array at offset (10000, 20000, -1064), beacon under group
        /// with tracking started; one USBL range cycle should give three args, the second at the
        /// group's horizontal offset.
        /// </summary>
        [TestMethod]
        public void TestMethodKalmanLusblTracking2()
        {
            SetupMocksAndKalman2();
            m_arrayUID = m_rfm.Create(WorldReferenceFrameUID.WorldUID, typeof(ArrayReferenceFrameUID)) as ArrayReferenceFrameUID;
            m_groupUID = m_rfm.Create(m_arrayUID, typeof(BeaconGroupReferenceFrameUID)) as BeaconGroupReferenceFrameUID;
            m_rfm.GetReferenceFrame(m_groupUID).SetDistanceFromParent(10000f, 20000f, -1064);
            m_beacon1UID = m_rfm.Create(m_groupUID, typeof(BeaconDeviceUID)) as BeaconDeviceUID;
            m_rfm.GetReferenceFrame(m_beacon1UID).StartTracking(true);
            // The heading device must exist before CreateTrackerUSBLRangeObservation, because the
            // helper reads m_headingUID when it is called.
            m_headingUID = m_rfm.Create(m_shipUID, typeof(HeadingDeviceUID)) as HeadingDeviceUID;
            List<ITrackerObservation> trackerObservations = new List<ITrackerObservation>();
            TrackerUSBLRangeObservation t1 = CreateTrackerUSBLRangeObservation();
            trackerObservations.Add(t1);
            m_kalman.CycleComplete(trackerObservations, m_timeConverterMock.Object);
            m_kalman.FireLatestStatesPhase(m_timeConverterMock.Object);

            Assert.AreEqual(3, m_results.Count);
            ReferenceFramePositionChangedEventArgs pcea1 = m_results[1] as ReferenceFramePositionChangedEventArgs;
            Assert.IsNotNull(pcea1);
            Assert.AreEqual(10000d, pcea1.Position.X, 0.1);
            Assert.AreEqual(20000d, pcea1.Position.Y, 0.1);
        }

        /// <summary>
        /// The group offset (10001, 20001) differs by one from the GPS fix, so the 0.1 tolerance
        /// tells which of the two sources sets the reported position.
        /// </summary>
        [TestMethod]
        public void TestMethodKalmanLusblTrackingWithCal()
        {
            SetupMocksAndKalman2();
            m_arrayUID = m_rfm.Create(WorldReferenceFrameUID.WorldUID, typeof(ArrayReferenceFrameUID)) as ArrayReferenceFrameUID;
            m_groupUID = m_rfm.Create(m_arrayUID, typeof(BeaconGroupReferenceFrameUID)) as BeaconGroupReferenceFrameUID;
            m_rfm.GetReferenceFrame(m_groupUID).SetDistanceFromParent(10001f, 20001f, -1064);
            m_beacon1UID = m_rfm.Create(m_groupUID, typeof(BeaconDeviceUID)) as BeaconDeviceUID;
            // Holds the frame of beacon 1; tracking and the calibrated state are both set on it.
            var group = m_rfm.GetReferenceFrame(m_beacon1UID);
            group.StartTracking(true);
            group.SetBeaconCalibrationState(Ixmebex.Tracking.BeaconCalibrationState.Calibrated);
            m_gpsUID = m_rfm.Create(m_shipUID, typeof(PositionDeviceUID)) as PositionDeviceUID;
            m_headingUID = m_rfm.Create(m_shipUID, typeof(HeadingDeviceUID)) as HeadingDeviceUID;
            List<ITrackerObservation> trackerObservations = new List<ITrackerObservation>();
            trackerObservations.Add(CreateTrackerUSBLRangeObservation());
            TrackerObservation t1 = new TrackerObservation();
            t1.Observation = new GridPositionObs(new GridPositionObsUID(), m_gpsUID, m_shipUID, new AssociationUID(), new InstrumentTime((int)1000f, (Int64)10), 10000f, true, 20000f, true, 10f, true);
            t1.HeadingObs = new HeadingObs(new HeadingObsUID(), m_headingUID, m_shipUID, new AssociationUID(), new InstrumentTime((int)1000f, (Int64)10), 90f, true, HeadingType.Gyro);
            trackerObservations.Add(t1);
            m_kalman.CycleComplete(trackerObservations, m_timeConverterMock.Object);
            m_kalman.FireLatestStatesPhase(m_timeConverterMock.Object);

            Assert.AreEqual(3, m_results.Count);
            ReferenceFramePositionChangedEventArgs pcea1 = m_results[1] as ReferenceFramePositionChangedEventArgs;
            Assert.IsNotNull(pcea1);
            Assert.AreEqual(10000d, pcea1.Position.X, 0.1);
            Assert.AreEqual(20000d, pcea1.Position.Y, 0.1);
        }

        /// <summary>
        /// Picks a branch by the UID type, makes a fresh UID and maps GetDevice for it to one
        /// IDevice mock, records the observation type the device produces, and announces the device
        /// to rfm. Any other type leaves uid null, and that null is passed to the handler and
        /// returned.
        /// </summary>
        private DeviceUID CreateDevice(Type t, ReferenceFrameManager rfm)
        {
            var deviceProp = new DeviceProperties();
            var observations = new HashSet<Type>();
            Mock<Ixmebex.DeviceManager.Interface.IDevice> deviceMock = new Mock<Ixmebex.DeviceManager.Interface.IDevice>();
            deviceMock.Setup(f => f.GetPropertiesCopy()).Returns(deviceProp);
            DeviceUID uid = null;
            if (t == typeof(BeaconDeviceUID))
            {
                var beaconUID = new BeaconDeviceUID();
                // As adds IBeacon to the same mock object, so the device returned by GetDevice can
                // also be cast to IBeacon and returns beaconProp from GetCurrentSettings.
                Mock<Ixmebex.DeviceManager.BeaconInterface.IBeacon> beaconMock = deviceMock.As<Ixmebex.DeviceManager.BeaconInterface.IBeacon>();
                // Moq matches this setup by argument equality, so only a lookup with this UID gets
                // the mocked device.
                m_deviceProviderMock.Setup(f => f.GetDevice(beaconUID)).Returns(deviceMock.Object);
                observations.Add(typeof(ILBLRangeObs));
                BeaconProperties beaconProp = new BeaconProperties();
                beaconMock.Setup(f => f.GetCurrentSettings()).Returns(beaconProp);
                deviceMock.Setup(f => f.GetComputedDeviceDisplayName()).Returns("Bcn");
                uid = beaconUID;
            }
            else if (t == typeof(PositionDeviceUID))
            {
                var gpsUID = new PositionDeviceUID();
                m_deviceProviderMock.Setup(f => f.GetDevice(gpsUID)).Returns(deviceMock.Object);
                observations.Add(typeof(LatLongObs));
                uid = gpsUID;
            }
            else if (t == typeof(HeadingDeviceUID))
            {
                var headingUID = new HeadingDeviceUID();
                m_deviceProviderMock.Setup(f => f.GetDevice(headingUID)).Returns(deviceMock.Object);
                observations.Add(typeof(IHeadingObs));
                uid = headingUID;
            }
            else if (t == typeof(TransceiverDeviceUID))
            {
                var usblUID = new TransceiverDeviceUID();
                m_deviceProviderMock.Setup(f => f.GetDevice(usblUID)).Returns(deviceMock.Object);
                observations.Add(typeof(IUSBLRangeObs));
                deviceMock.SetupGet(f => f.Name).Returns("Tcvr1");
                uid = usblUID;
            }
            // Set after the branches so the returned set already holds the type that the branch
            // added.
            deviceMock.Setup(f => f.GetDeviceObservables()).Returns(observations);
            // The handler receives a null sender and a batch holding one
            // DeviceInstanceReadyEventArgs, which carries the same properties and observation set
            // as the mock.
            rfm.DeviceInstanceReadyHandler(null, new List<EventArgs>
                {
                    new DeviceInstanceReadyEventArgs(uid, deviceProp, observations),
                });
            return uid;
        }

        /// <summary>
        /// Builds a USBL range observation from the current m_usblUID, m_shipUID, m_beacon1UID and
        /// m_headingUID. It carries a 1500 ms range, an 80 ms turnaround, the direction LMN = (0,
        /// 0, 1) and three range nodes, all sharing one heading.
        /// </summary>
        private TrackerUSBLRangeObservation CreateTrackerUSBLRangeObservation()
        {
            TrackerUSBLRangeObservation toa = new TrackerUSBLRangeObservation();
            HeadingObs hdg = new HeadingObs(new HeadingObsUID(), m_headingUID, m_shipUID, new AssociationUID(), new InstrumentTime((int)1000f, (Int64)10), 90f, true, HeadingType.Gyro);
            InstrumentTime it = new InstrumentTime((int)1000f, (Int64)10);
            RangeObs ro = new RangeObs(TimeSpan.FromMilliseconds(1500f), true, 10f, 10f, 0f, TimeSpan.FromMilliseconds(8f), m_usblUID, TimeSpan.Zero, m_beacon1UID, TimeSpan.FromMilliseconds(80f), m_usblUID, TimeSpan.Zero, 1);

            USBLVectorObs vec = new USBLVectorObs(new USBLVectorObsUID(), m_usblUID, m_shipUID, null, it, 0, 0, 0, true, true, false, 30000, 0.00001, 10, 0.001);
            toa.Observation = new USBLRangeObs(new USBLRangeObsUID(), m_usblUID, m_shipUID, new AssociationUID(), it, ro, vec, 0, 0, 1);
            // Range_s and TotalTat_s give in seconds the same values passed to RangeObs above:
            // 1500 ms is 1.5 and 80 ms is 0.08.
            toa.Range_s = 1.5;
            toa.TotalTat_s = 0.08;
            toa.RejectRange = false;
            toa.LMN.Value[0] = 0;
            toa.LMN.Value[1] = 0;
            toa.LMN.Value[2] = 1;

            // The first node has only a transmit attitude and no turnaround.
            var node = new TrackerRangeNode();
            node.TxAttitude.HeadingObs = hdg;
            node.SV = 1500f;
            node.TurnAroundTime = TimeSpan.Zero;
            toa.Nodes.Add(node);
            // The middle node both receives and transmits, and it holds the whole 80 ms
            // turnaround, which matches TotalTat_s.
            var node1 = new TrackerRangeNode();
            node1.RxAttitude.HeadingObs = hdg;
            node1.TxAttitude.HeadingObs = hdg;
            node1.SV = 1500;
            node1.TurnAroundTime = TimeSpan.FromMilliseconds(80f);
            toa.Nodes.Add(node1);
            // The last node has only a receive attitude. The nodes are read in list order, so the
            // order of the Add calls sets the path.
            var node4 = new TrackerRangeNode();
            node4.RxAttitude.HeadingObs = hdg;
            node4.SV = 1500;
            node4.TurnAroundTime = TimeSpan.Zero;
            toa.Nodes.Add(node4);
            return toa;
        }


        Mock<ITracker> m_trackerMock = new Mock<ITracker>();
        Mock<ITimeProvider> m_timeProviderMock = new Mock<ITimeProvider>();
        Mock<ITimeConverter> m_timeConverterMock = new Mock<ITimeConverter>();
        Mock<IReferenceFrameManager> m_refFrameMrgMock = new Mock<IReferenceFrameManager>();
        Mock<IReferenceFrame> m_worldRfMock = new Mock<IReferenceFrame>();
        Mock<IReferenceFrame> m_shipMock = new Mock<IReferenceFrame>();
        Mock<IReferenceFrame> m_usblRfMock = new Mock<IReferenceFrame>();
        Mock<IReferenceFrame> m_headingRfMock = new Mock<IReferenceFrame>();
        Mock<IReferenceFrame> m_gpsRfMock = new Mock<IReferenceFrame>();
        Mock<IReferenceFrame> m_arrayRfMock = new Mock<IReferenceFrame>();
        Mock<IReferenceFrame> m_groupRfMock = new Mock<IReferenceFrame>();
        Mock<IReferenceFrame> m_beacon1RfMock = new Mock<IReferenceFrame>();
        Mock<IReferenceFrame> m_beacon2RfMock = new Mock<IReferenceFrame>();
        Mock<IReferenceFrame> m_beacon3RfMock = new Mock<IReferenceFrame>();
        Mock<IReferenceFrame> m_beacon4RfMock = new Mock<IReferenceFrame>();
        /// <summary>
        /// These mocks of IDummyDelegate give a verifiable target with the handler signature used
        /// in this class.
        /// </summary>
        Mock<IDummyDelegate> m_positionChangedDelegateMock = new Mock<IDummyDelegate>();
        Mock<IDummyDelegate> m_rfChangedDelegateMock = new Mock<IDummyDelegate>();

        /// <summary>
        /// Matches the (object, IList&lt;EventArgs&gt;) shape shared by the three handler methods
        /// below.
        /// </summary>
        public interface IDummyDelegate { void Delegate(object sender, IList<EventArgs> ea); };
        /// <summary>
        /// These defaults are placeholders until a test replaces a field with a UID from
        /// m_rfm.Create; fields a test does not create keep their defaults.
        /// </summary>
        private ShipReferenceFrameUID m_shipUID = new ShipReferenceFrameUID();
        private PositionDeviceUID m_gpsUID = new PositionDeviceUID();
        private TransceiverDeviceUID m_usblUID = new TransceiverDeviceUID();
        private HeadingDeviceUID m_headingUID = new HeadingDeviceUID();
        ArrayReferenceFrameUID m_arrayUID = new ArrayReferenceFrameUID();
        BeaconGroupReferenceFrameUID m_groupUID = new BeaconGroupReferenceFrameUID();
        BeaconDeviceUID m_beacon1UID = new BeaconDeviceUID();
        BeaconDeviceUID m_beacon2UID = new BeaconDeviceUID();
        BeaconDeviceUID m_beacon3UID = new BeaconDeviceUID();
        BeaconDeviceUID m_beacon4UID = new BeaconDeviceUID();
        /// <summary>
        /// MSTest makes a new instance for each test method, so the list starts empty in every
        /// test.
        /// </summary>
        List<EventArgs> m_results = new List<EventArgs>();
        List<EventArgs> m_results2 = new List<EventArgs>();


        /// <summary>
        /// Forwards to m_kalman, which must already be assigned when this handler is raised.
        /// </summary>
        void FilterBaseReferenceFrameAddedEventHandler(object o, IList<EventArgs> ea)
        {
            m_kalman.ReferenceFrameAddedEventHandler(o, ea);
        }

        /// <summary>
        /// Ignores cdi and s and always registers the device with m_rfm.
        /// </summary>
        DeviceUID CreateDeviceUidFn(Type t, CreateNewDeviceInformation cdi, string s)
        {
            return CreateDevice(t, m_rfm);
        }

        /// <summary>
        /// AddRange appends every arg of each batch, so the asserted counts are numbers of event
        /// args, not numbers of notifications.
        /// </summary>
        void ReferenceFramePositionChangedDelegate(object o, IList<EventArgs> ea)
        {
            m_results.AddRange(ea);
        }
    }
}
