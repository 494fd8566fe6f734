/*
 * Checks that the Kalman filter, built over mocked tracker, time and reference-frame services,
 * turns one cycle of observations into a ship position report. Each test sets flags in a config,
 * sets up the mocks and the filter from that config, and announces the ship frame through the
 * filter's frame-added handler. It then passes one observation list to CycleComplete. It reads the
 * events in m_results, expects exactly two, and requires the second to be a position change near X
 * 10000, Y 20000. One test feeds a grid position fix with heading, and the other an acoustic range
 * to a fixed beacon with a direction vector straight down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Ixmebex.Filters;
using Ixmebex.UID;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceInterfaces;
using Moq;
using Ixmebex.Time;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.TrackerObservations;
using Ixmebex.NTracker;
using Ixmebex;

namespace KalmanTest
{
    [TestClass]
    public partial class OldTests
    {
        /// <summary>
        /// The setup call builds this again for each test. MSTest creates a new class instance per
        /// test method, so this field, the mocks and m_results never carry state from one test to
        /// the next.
        /// </summary>
        Ixmebex.Filters.Kalman m_kalman;

        // Mocks
        Mock<ITracker> m_trackerMock = new Mock<ITracker>();
        Mock<ITimeProvider> m_timeProviderMock = new Mock<ITimeProvider>();
        Mock<ITimeConverter> m_timeConverterMock = new Mock<ITimeConverter>();
        Mock<IReferenceFrameManager> m_refFrameMrgMock = new Mock<IReferenceFrameManager>();

        // Reference Frame Mocks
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

        // Delegate Mock
        Mock<IDummyDelegate> m_positionChangedDelegateMock = new Mock<IDummyDelegate>();

        // UIDs
        ShipReferenceFrameUID m_shipUID = new ShipReferenceFrameUID();

        /// <summary>
        /// Each UID is a new instance per test. The UIDs tie every observation to its device and to
        /// the ship frame.
        /// </summary>
        PositionDeviceUID m_gpsUID = new PositionDeviceUID();
        TransceiverDeviceUID m_usblUID = new TransceiverDeviceUID();
        HeadingDeviceUID m_headingUID = new HeadingDeviceUID();

        ArrayReferenceFrameUID m_arrayUID = new ArrayReferenceFrameUID();
        BeaconGroupReferenceFrameUID m_groupUID = new BeaconGroupReferenceFrameUID();
        /// <summary>
        /// Four beacon IDs exist, but only beacon 1 appears in the range observation below.
        /// </summary>
        BeaconDeviceUID m_beacon1UID = new BeaconDeviceUID();
        BeaconDeviceUID m_beacon2UID = new BeaconDeviceUID();
        BeaconDeviceUID m_beacon3UID = new BeaconDeviceUID();
        BeaconDeviceUID m_beacon4UID = new BeaconDeviceUID();

        // Results
        List<EventArgs> m_results = new List<EventArgs>();

        #region Unit tests
        [TestMethod]
        public void TestMethodKalmanGpsTracking()
        {
            KalmanTestConfig testConfig = new KalmanTestConfig();
            testConfig.GPS = true;

            // Only the GPS flag is set, so both beacon flags stay at their default of false.
            SetupMocksAndKalman(testConfig);

            ReferenceFrameAddedEventArgs rfea = new ReferenceFrameAddedEventArgs(m_shipUID);
            // The ship frame is announced to the filter, with a null sender, before the first
            // cycle. Both tests keep this order.
            m_kalman.ReferenceFrameAddedEventHandler(null, new List<EventArgs>() { rfea });


            List<ITrackerObservation> obsList = new List<ITrackerObservation>();

            // Add new GPS Position
            TrackerObservation trackObs = new TrackerObservation();
            // The position and the heading carry the same instrument time, so they describe one
            // instant. The X and Y expected below are this fix's 10000 and 20000.
            trackObs.Observation = new GridPositionObs(new GridPositionObsUID(), m_gpsUID, m_shipUID, new AssociationUID(), 
                new InstrumentTime(1000, 10), 10000, true, 20000, true, 10, true);

            trackObs.HeadingObs = new HeadingObs(new HeadingObsUID(), m_headingUID, m_shipUID, new AssociationUID(),
                new InstrumentTime(1000, 10), 90, true, HeadingType.True);

            obsList.Add(trackObs);

            m_kalman.CycleComplete(obsList, m_timeConverterMock.Object);
            m_kalman.FireLatestStatesPhase(m_timeConverterMock.Object);

            // Two events are expected, but only the second is checked, as a position change.
            Assert.AreEqual(2, m_results.Count);

            // The as-cast gives null for any other event type, and the next assert turns that into
            // a failure.
            ReferenceFramePositionChangedEventArgs posChanged = (m_results[1] as ReferenceFramePositionChangedEventArgs);
            Assert.IsNotNull(posChanged);

            // Each coordinate may differ from its expected value by up to 0.5.
            Assert.AreEqual(10000, posChanged.Position.X, 0.5);
            Assert.AreEqual(20000, posChanged.Position.Y, 0.5);
        }

        [TestMethod]
        public void TestMethodKalmanLusblTracking()
        {
            KalmanTestConfig testConfig = new KalmanTestConfig();
            testConfig.ReferenceBeacons = true;
            // Reference beacons are set and held fixed, and GPS stays false. The observation list
            // holds no grid fix.
            testConfig.BeaconsFixed = true;

            SetupMocksAndKalman(testConfig);

            ReferenceFrameAddedEventArgs rfea = new ReferenceFrameAddedEventArgs(m_shipUID);
            m_kalman.ReferenceFrameAddedEventHandler(null, new List<EventArgs>() { rfea });

            List<ITrackerObservation> obsList = new List<ITrackerObservation>();

            TrackerUSBLRangeObservation trackObs = CreateTrackerUSBLRangeObservation();
            obsList.Add(trackObs);

            m_kalman.CycleComplete(obsList, m_timeConverterMock.Object);
            m_kalman.FireLatestStatesPhase(m_timeConverterMock.Object);

            Assert.AreEqual(2, m_results.Count);

            ReferenceFramePositionChangedEventArgs posChanged = (m_results[1] as ReferenceFramePositionChangedEventArgs);
            Assert.IsNotNull(posChanged);

            // The expected position is the same as in the GPS test, but here it is reached from
            // the range observation.
            Assert.AreEqual(10000, posChanged.Position.X, 0.5);
            Assert.AreEqual(20000, posChanged.Position.Y, 0.5);
        }

        private TrackerUSBLRangeObservation CreateTrackerUSBLRangeObservation()
        {
            TrackerUSBLRangeObservation trackObs = new TrackerUSBLRangeObservation();

            HeadingObs hdgObs = new HeadingObs(new HeadingObsUID(), m_headingUID, m_shipUID, new AssociationUID(),
                new InstrumentTime(1000, 10), 90, true, HeadingType.True);
            InstrumentTime hdgTime = new InstrumentTime(1000, 10);


            // The 1500 ms span matches the Range_s of 1.5 s set below. The 80 ms span matches
            // TotalTat_s of 0.08 s and the turnaround on the middle node.
            RangeObs ruObs = new RangeObs(new TimeSpan(0, 0, 0, 0, 1500), true, 10, 10, 0, new TimeSpan(0, 0, 0, 0, 8), m_usblUID, new TimeSpan(0), m_beacon1UID, new TimeSpan(0, 0, 0, 0, 80), m_usblUID, new TimeSpan(0), 1);
            USBLVectorObs vecObs = new USBLVectorObs(new USBLVectorObsUID(), m_usblUID, m_shipUID, null, hdgTime, 0, 0, 0, true, true, false, 30000, 0.00001, 10, 0.001);

            trackObs.Observation = new USBLRangeObs(new USBLRangeObsUID(), m_usblUID, m_shipUID, new AssociationUID(), hdgTime, ruObs, vecObs, 0, 0, 1);

            trackObs.Range_s = 1.5;
            trackObs.TotalTat_s = 0.08;

            // Left false so the range is not flagged as rejected.
            trackObs.RejectRange = false;
            // LMN is set to 0, 0, 1, a unit vector along the third axis only, with no horizontal
            // component.
            trackObs.LMN.Value[0] = 0;
            trackObs.LMN.Value[1] = 0;
            trackObs.LMN.Value[2] = 1;

            // Tx/Rx Heading Observations for ship
            TrackerRangeNode tnTx = new TrackerRangeNode();
            // Three nodes model the round trip: transmit at the ship, a middle node that holds the
            // 80 ms turnaround, and receive back at the ship. All three share one heading
            // observation and a sound velocity of 1500.
            tnTx.TxAttitude.HeadingObs = hdgObs;
            tnTx.SV = 1500;
            tnTx.TurnAroundTime = new TimeSpan(0);
            trackObs.Nodes.Add(tnTx);

            TrackerRangeNode tnRx = new TrackerRangeNode();
            tnRx.RxAttitude.HeadingObs = hdgObs;
            tnRx.TxAttitude.HeadingObs = hdgObs;
            tnRx.SV = 1500;
            // Only this node has a turnaround, and it equals TotalTat_s, so the node delays add up
            // to 0.08 s.
            tnRx.TurnAroundTime = new TimeSpan(0, 0, 0, 0, 80);
            trackObs.Nodes.Add(tnRx);

            TrackerRangeNode tnRx2 = new TrackerRangeNode();
            tnRx2.RxAttitude.HeadingObs = hdgObs;
            tnRx2.SV = 1500;
            tnRx2.TurnAroundTime = new TimeSpan(0);
            trackObs.Nodes.Add(tnRx2);

            return trackObs;
        }
        #endregion Unit tests
        #region Helper methods

        /// <summary>
        /// The setup call reads these flags to choose which devices and beacons to prepare. All of
        /// them default to false.
        /// </summary>
        internal class KalmanTestConfig
        {
            internal bool GPS
            {
                get;
                set;
            }

            internal bool ReferenceBeacons
            {
                get;
                set;
            }

            internal bool BeaconsFixed
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Gives Moq an interface whose method has an event-handler shape, a sender plus a list of
        /// EventArgs, so such a handler can be mocked.
        /// </summary>
        public interface IDummyDelegate
        {
            void Delegate(object sender, IList<EventArgs> ea);
        }
        #endregion Helper methods
    }
}
