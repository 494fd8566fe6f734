/*
 * Filter manager over the filters, as the tracker drives it: a real frame manager
 * holds a vessel (GPS, heading sensor, USBL transceiver 2 m to starboard, 5 m forward and 4 m
 * down) and a tracked beacon placed 120 m east, 80 m south and 300 m down of the vessel. Each
 * cycle feeds, through AddTrackerObservation and CycleComplete, the vessel's GPS fix and heading
 * and the round trip the transceiver would measure to that beacon (travel time and direction
 * cosines, with small noise). The Kalman filter's beacon position comes back within its stated
 * standard deviation; the least-squares (secondary) filter fixes it from a single cycle; a travel
 * time 40 ms off the others is rejected by the range gate and leaves the position where it was,
 * while the next good one is accepted again.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Environmental;
using Ixmebex.FilterMgr;
using Ixmebex.Helpers;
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
    public partial class FilterManagerTests
    {
        private const double SoundSpeed = 1500.0;
        private const double Tat = 0.05;
        private const double ShipE = 1000.0;
        private const double ShipN = 2000.0;
        private const double ShipHeading = 30.0;
        private static readonly double[] TransceiverOffset = { 2.0, 5.0, -4.0 };
        private static readonly double[] Beacon = { ShipE + 120.0, ShipN - 80.0, -300.0 };

        private readonly Mock<ITracker> m_tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
        private readonly Mock<IDeviceProvider> m_devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
        private readonly Mock<ITimeConverter> m_timeConverter = new Mock<ITimeConverter>();
        private readonly Random m_noise = new Random(7);
        private ReferenceFrameManager m_rfm;
        private FilterManager m_fm;
        private ReferenceFrameUID m_ship;
        private PositionDeviceUID m_gps;
        private HeadingDeviceUID m_heading;
        private TransceiverDeviceUID m_usbl;
        private BeaconDeviceUID m_beacon;

        [TestInitialize]
        public void Setup()
        {
            m_tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            Mock<IEnvironmentalManager> environment = new Mock<IEnvironmentalManager>();
            environment.Setup(e => e.GetAverageSVForRange()).Returns(SoundSpeed);
            m_tracker.Setup(t => t.EnvironmentalManagerInterface).Returns(environment.Object);
            long pcTicksAtZero = PCInstrumentTime.Now.Ticks;
            m_timeConverter.Setup(c => c.ConvertToPCInstrumentTime(It.IsAny<InstrumentTime>())).Returns((InstrumentTime t) => new PCInstrumentTime(pcTicksAtZero + t.Ticks));
            m_timeConverter.Setup(c => c.ConvertToInstrumentTime(It.IsAny<InstrumentTime>(), It.IsAny<long>())).Returns((InstrumentTime t, long o) => t);
            Mock<ITimeProvider> timeProvider = new Mock<ITimeProvider> { DefaultValue = DefaultValue.Mock };
            timeProvider.Setup(p => p.GetTimeConverterSnapshot()).Returns(m_timeConverter.Object);
            m_devices.Setup(p => p.CreateDevice(It.IsAny<Type>(), It.IsAny<string>(), It.IsAny<bool>())).Returns((Type t, string s, bool b) => CreateDevice(t));

            m_rfm = new ReferenceFrameManager(m_tracker.Object, new TimeProvider());
            m_rfm.DeviceProviderInterface = m_devices.Object;
            m_tracker.Setup(t => t.ReferenceFrameManagerInterface).Returns(m_rfm);
            m_fm = new FilterManager(m_tracker.Object, timeProvider.Object);
            m_tracker.Setup(t => t.FilterManagerInterface).Returns(m_fm);
            m_fm.ReferenceFrameManagerInterface = m_rfm;
            m_fm.DeviceProviderInterface = m_devices.Object;

            m_rfm.New();
            m_ship = m_rfm.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
            m_gps = (PositionDeviceUID)m_rfm.Create(m_ship, typeof(PositionDeviceUID));
            m_heading = (HeadingDeviceUID)m_rfm.Create(m_ship, typeof(HeadingDeviceUID));
            m_usbl = (TransceiverDeviceUID)m_rfm.Create(m_ship, typeof(TransceiverDeviceUID));
            m_rfm.GetReferenceFrame(m_usbl).SetDistanceFromParent(TransceiverOffset[0], TransceiverOffset[1], TransceiverOffset[2]);
            m_beacon = (BeaconDeviceUID)m_rfm.Create(null, typeof(BeaconDeviceUID));
            m_rfm.GetReferenceFrame(m_beacon).StartTracking(true);
        }

        [TestMethod]
        public void RangeAndBearingGiveTheBeaconPosition()
        {
            for (int i = 1; i <= 10; i++)
            {
                Cycle(i, 0);
            }

            IGridPositionObs position = m_fm.Predict(m_beacon);
            Assert.IsNotNull(position);
            Assert.IsTrue(position.XValid && position.YValid && position.ZValid);
            double horizontalError = Math.Sqrt(Math.Pow(position.X - Beacon[0], 2) + Math.Pow(position.Y - Beacon[1], 2));
            Assert.IsTrue(position.HorizontalPositionSD > 0 && position.HorizontalPositionSD < 1.0, "horizontal SD " + position.HorizontalPositionSD);
            Assert.IsTrue(horizontalError <= position.HorizontalPositionSD, "horizontal error " + horizontalError + " SD " + position.HorizontalPositionSD);
            Assert.IsTrue(Math.Abs(position.Z - Beacon[2]) <= position.VerticalPositionSD, "vertical error " + (position.Z - Beacon[2]) + " SD " + position.VerticalPositionSD);
        }

        [TestMethod]
        public void LeastSquaresFixesTheBeaconFromOneCycle()
        {
            Cycle(1, 0);

            IGridPositionObs position = m_fm.SecondaryFilterInterface.Predict(m_beacon);
            Assert.IsNotNull(position);
            double error = Math.Sqrt(Math.Pow(position.X - Beacon[0], 2) + Math.Pow(position.Y - Beacon[1], 2) + Math.Pow(position.Z - Beacon[2], 2));
            Assert.IsTrue(error < 1.0, "error " + error);
        }

        [TestMethod]
        public void RangeGateRejectsAnOutlier()
        {
            for (int i = 1; i <= 6; i++)
            {
                Assert.IsFalse(Cycle(i, 0).RejectRange);
            }
            IGridPositionObs before = m_fm.Predict(m_beacon);

            TrackerUSBLRangeObservation outlier = Cycle(7, 0.04);
            Assert.IsTrue(outlier.RejectRange);
            IGridPositionObs after = m_fm.Predict(m_beacon);
            double moved = Math.Sqrt(Math.Pow(after.X - before.X, 2) + Math.Pow(after.Y - before.Y, 2) + Math.Pow(after.Z - before.Z, 2));
            Assert.IsTrue(moved < 0.5, "moved " + moved);

            Assert.IsFalse(Cycle(8, 0).RejectRange);
        }

        // The three-node travel time runs from node 0 (slots e0 to h0) to node 1, then from node 1
        // to node 2 (slots e2 to h2): node 0 300 m east of node 1 and node 2 1500 m below it give
        // 0.2 s + 1 s.
        [TestMethod]
        public void ThreeNodeRangeTakesEachLegFromItsOwnNode()
        {
            Ixmebex.Filters.ObservationEquation2 range = new Ixmebex.Filters.ObservationEquationTemplates().GetEquation(Ixmebex.Filters.ObservationEquationTypes.THREE_NODE_RANGE);
            range.Arguments[(int)Ixmebex.Filters.SymbolIndex.e0] = 300.0;
            range.Arguments[(int)Ixmebex.Filters.SymbolIndex.z2] = -1500.0;
            range.Arguments[(int)Ixmebex.Filters.SymbolIndex.sv1] = SoundSpeed;
            range.Arguments[(int)Ixmebex.Filters.SymbolIndex.sv2] = SoundSpeed;
            Assert.AreEqual(1.2, range.EquationFunctor.evaluate(range.Arguments), 1e-9);
        }

        /// <summary>
        /// One cycle at i seconds: the GPS fix with heading, and the round trip to the beacon with
        /// the given travel-time error; returns the round trip after screening.
        /// </summary>
        private TrackerUSBLRangeObservation Cycle(int i, double travelTimeError)
        {
            InstrumentTime time = new InstrumentTime(TimeSpan.FromSeconds(i).Ticks, 10);
            HeadingObs heading = new HeadingObs(new HeadingObsUID(), m_heading, m_ship, new AssociationUID(), time, ShipHeading, true, HeadingType.True);
            GridPositionObs fix = new GridPositionObs(new GridPositionObsUID(), m_gps, m_ship, new AssociationUID(), time, ShipE, true, ShipN, true, 0, false);
            fix.HorizontalPositionSD = 0.1;
            TrackerObservation gps = new TrackerObservation { Observation = fix, HeadingObs = heading };

            double psi = ShipHeading * Math.PI / 180.0;
            double dE = Beacon[0] - (ShipE + TransceiverOffset[0] * Math.Cos(psi) + TransceiverOffset[1] * Math.Sin(psi));
            double dN = Beacon[1] - (ShipN - TransceiverOffset[0] * Math.Sin(psi) + TransceiverOffset[1] * Math.Cos(psi));
            double dZ = Beacon[2] - TransceiverOffset[2];
            double distance = Math.Sqrt(dE * dE + dN * dN + dZ * dZ);
            double travelTime = 2 * distance / SoundSpeed + Tat + travelTimeError + Noise(2e-5);

            USBLRangeObs round = new USBLRangeObs();
            round.Nodes.Add(new Node(TimeSpan.Zero, m_usbl));
            round.Nodes.Add(new Node(TimeSpan.FromSeconds(Tat), m_beacon));
            round.Nodes.Add(new Node(TimeSpan.Zero, m_usbl));
            round.TravelTime = TimeSpan.FromTicks((long)(travelTime * 1e7));
            round.TravelTimeValid = true;
            round.RangeSD = TimeSpan.FromTicks(500);
            round.USBLVector.Jx = 0.1 / SoundSpeed;
            round.USBLVector.Jy = 0.1 / SoundSpeed;
            round.USBLVector.DirectionSD = 0.002;
            round.JxJyValid = true;
            round.TimeStamp = time;
            round.SourceUID = m_usbl;
            round.ParentUID = m_ship;
            round.TimeOfTransmission = time - round.TravelTime;

            TrackerUSBLRangeObservation usbl = new TrackerUSBLRangeObservation { Observation = round, Range_s = travelTime, TotalTat_s = Tat, RejectRange = false };
            usbl.LMN.Value[0] = (dE * Math.Cos(psi) - dN * Math.Sin(psi)) / distance + Noise(0.001);
            usbl.LMN.Value[1] = (dE * Math.Sin(psi) + dN * Math.Cos(psi)) / distance + Noise(0.001);
            usbl.LMN.Value[2] = dZ / distance;
            for (int n = 0; n < 3; n++)
            {
                TrackerRangeNode node = new TrackerRangeNode { SV = SoundSpeed, TurnAroundTime = round.Nodes[n].TurnAroundTime };
                node.TxAttitude.HeadingObs = heading;
                node.RxAttitude.HeadingObs = heading;
                usbl.Nodes.Add(node);
            }

            List<ITrackerObservation> cycle = new List<ITrackerObservation> { gps, usbl };
            foreach (ITrackerObservation observation in cycle)
            {
                m_fm.AddTrackerObservation(observation);
            }
            m_fm.CycleComplete(new FilterUpdateInfo { TimeConverter = m_timeConverter.Object, Observations = cycle });
            return usbl;
        }

        private double Noise(double amplitude)
        {
            return (2 * m_noise.NextDouble() - 1) * amplitude;
        }

        private DeviceUID CreateDevice(Type t)
        {
            DeviceUID uid = (DeviceUID)BaseUID.GenerateReferenceFrameUID(t);
            DeviceProperties properties = new DeviceProperties();
            HashSet<Type> observables = new HashSet<Type>();
            if (uid is BeaconDeviceUID)
            {
                observables.Add(typeof(ILBLRangeObs));
            }
            else if (uid is PositionDeviceUID)
            {
                observables.Add(typeof(IGridPositionObs));
            }
            else if (uid is HeadingDeviceUID)
            {
                observables.Add(typeof(IHeadingObs));
            }
            else if (uid is TransceiverDeviceUID)
            {
                observables.Add(typeof(IUSBLRangeObs));
            }
            Mock<IDevice> device = new Mock<IDevice> { DefaultValue = DefaultValue.Mock };
            device.Setup(d => d.GetPropertiesCopy()).Returns(properties);
            device.Setup(d => d.GetDeviceObservables()).Returns(observables);
            device.Setup(d => d.GetComputedDeviceDisplayName()).Returns(t.Name);
            device.SetupGet(d => d.Name).Returns(t.Name);
            m_devices.Setup(p => p.GetDevice(uid)).Returns(device.Object);
            m_rfm.DeviceInstanceReadyHandler(null, new List<EventArgs> { new DeviceInstanceReadyEventArgs(uid, properties, observables) });
            return uid;
        }
    }
}
