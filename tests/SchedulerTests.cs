/*
 * Tests of the acoustic scheduler: the scheduler core as the system manager builds it, a
 * manual command through the command scheduler, the simulator's ranges, the riser scheduler's
 * queue, and the rules they rest on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ManualCommand;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Scheduler;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace SchedulerTests
{
    [TestClass]
    public class SchedulerTests
    {
        private static readonly DeviceUID Tcvr = new TransceiverDeviceUID(501);
        private static readonly DeviceUID Beacon = new DeviceUID(1001);

        // Built and wired as SystemManagerCore does; with no security key the scheduler
        // loop never negotiates, so a manual command is only queued and never reaches the device.
        [TestMethod]
        public void SchedulerCore_ManualCommand_WithoutKey_NothingSent()
        {
            Assert.IsFalse(Ixmebex.ProductSettings.IsDongleValid);
            Mock<IDevice> tcvr = new Mock<IDevice>();
            Mock<IManualCommand> manual = tcvr.As<IManualCommand>();
            Mock<IDeviceProvider> dm = new Mock<IDeviceProvider>() { DefaultValue = DefaultValue.Mock };
            dm.Setup(d => d.GetDevice(It.IsAny<DeviceUID>())).Returns(tcvr.Object);
            Mock<ITrackerCore> tracker = new Mock<ITrackerCore>() { DefaultValue = DefaultValue.Mock };

            SchedulerCore core = new SchedulerCore();
            try
            {
                core.SetInterfaces(tracker.Object, dm.Object, new Mock<IAlarmManager>().Object, new Mock<IEventManager>().Object);
                Assert.IsFalse(core.GetIFTcvrCommand().SendCommand(Tcvr, "$ping", 2000));
                Thread.Sleep(800);
                manual.Verify(m => m.SendCommand(It.IsAny<string>(), It.IsAny<PCInstrumentTime>(), It.IsAny<int>()), Times.Never());
                Assert.IsNotNull(core.GetIFSchedulerConfig());
            }
            finally
            {
                core.Shutdown();
            }
        }

        private static Mock<ISystemInterface> System()
        {
            Mock<ISystemInterface> sys = new Mock<ISystemInterface>();
            sys.Setup(s => s.GetReverbDelay()).Returns(TimeSpan.FromMilliseconds(200));
            sys.Setup(s => s.GetTransceivers(false)).Returns(new List<DeviceUID>() { Tcvr });
            return sys;
        }

        // A manual command is booked on the transceiver's timeline ahead of now and handed to
        // the system for that transceiver, once.
        [TestMethod]
        public void CommandScheduler_ManualCommand_GoesOutOnce()
        {
            Mock<ISystemInterface> sys = System();
            List<CommandInterrogation> sent = new List<CommandInterrogation>();
            sys.Setup(s => s.SendCompattCommand(It.IsAny<CommandInterrogation>(), "$ping", Tcvr))
                .Callback((CommandInterrogation c, string t, DeviceUID u) => sent.Add(c)).Returns(true);
            CommandScheduler cs = new CommandScheduler(sys.Object, new AcousticTimeline(sys.Object), null);

            PCInstrumentTime before = PCInstrumentTime.Now;
            cs.SendCommand(Tcvr, "$ping", 3000);
            cs.RunAcoustics();
            cs.RunAcoustics();

            Assert.AreEqual(1, sent.Count);
            Assert.IsTrue(sent[0].Start > before);
            Assert.AreEqual(3000, cs.MaxWait);
        }

        // With no transceiver named the command goes to the first transceiver listed.
        [TestMethod]
        public void CommandScheduler_NoTransceiverNamed_UsesFirstListed()
        {
            Mock<ISystemInterface> sys = System();
            cs_Run(sys, null);
            sys.Verify(s => s.SendCompattCommand(It.IsAny<CommandInterrogation>(), "$x", Tcvr), Times.Once());
        }

        private static void cs_Run(Mock<ISystemInterface> sys, DeviceUID uid)
        {
            sys.Setup(s => s.SendCompattCommand(It.IsAny<CommandInterrogation>(), It.IsAny<string>(), It.IsAny<DeviceUID>())).Returns(true);
            CommandScheduler cs = new CommandScheduler(sys.Object, new AcousticTimeline(sys.Object), null);
            cs.SendCommand(uid, "$x", 1000);
            cs.RunAcoustics();
        }

        private static Mock<ISystemInterface> SimSystem(List<List<IDataItem>> toTracker)
        {
            Mock<IChannel> reply = new Mock<IChannel>();
            reply.Setup(c => c.ChannelType).Returns(typeof(IChannel));
            reply.Setup(c => c.FrequencyHz).Returns(new List<int>() { 21000 });
            Mock<ISystemInterface> sys = new Mock<ISystemInterface>();
            sys.Setup(s => s.GetMobileTransponders(true, true)).Returns(() => new List<DeviceUID>() { Beacon });
            sys.Setup(s => s.GetReferenceTransponders(true)).Returns(new List<DeviceUID>());
            sys.Setup(s => s.GetMobileAndRefTransponders(true)).Returns(new List<DeviceUID>() { Beacon });
            sys.Setup(s => s.GetSimTransceivers()).Returns(new List<DeviceUID>() { Tcvr });
            sys.Setup(s => s.IsSurfaceVesselEnabledForTracking()).Returns(true);
            sys.Setup(s => s.GetReplyChannel(Beacon)).Returns(reply.Object);
            sys.Setup(s => s.GetAverageSoundSpeed_m_sec()).Returns(1500.0);
            sys.Setup(s => s.GetTpdrsUpdateRate(Beacon)).Returns(TimeSpan.FromSeconds(1));
            sys.Setup(s => s.OutputObservationsToTracker(It.IsAny<List<IDataItem>>(), true))
                .Callback((List<IDataItem> o, bool b) => toTracker.Add(o));
            return sys;
        }

        // One pass of the simulator hands the tracker a USBL range from the simulated
        // transceiver to the mobile beacon and back, with the travel time of its slot
        // (100, 100, 1000) m at 1500 m/s: 2 x 1009.95 / 1500 = 1.3466 s.
        [TestMethod]
        public void Simulator_RangesReachTracker()
        {
            List<List<IDataItem>> toTracker = new List<List<IDataItem>>();

            new Simulator(SimSystem(toTracker).Object).Simulate();

            IUSBLRangeObs obs = toTracker.Single().Single() as IUSBLRangeObs;
            Assert.AreEqual(Tcvr, obs.SourceUID);
            CollectionAssert.AreEqual(new[] { Tcvr, Beacon, Tcvr }, obs.Nodes.Select(n => n.NodeID).ToArray());
            Assert.AreEqual(1.3466, obs.Range.TravelTime.TotalSeconds, 0.01);
            Assert.IsTrue(obs.Range.Valid);
        }

        // The two-slot simulation with a single mobile transponder puts it in the first slot
        // and hands the tracker its range; the empty second slot is left out.
        [TestMethod]
        public void SimulatorTBB_OneMobileTransponder_RangeReachesTracker()
        {
            List<List<IDataItem>> toTracker = new List<List<IDataItem>>();
            Mock<ISystemInterface> sys = SimSystem(toTracker);
            Mock<IReferenceFrameManager> rfm = new Mock<IReferenceFrameManager>();
            rfm.Setup(r => r.GetReferenceFramesByType(typeof(PositionDeviceUID))).Returns(new List<ReferenceFrameUID>());
            sys.Setup(s => s.ReferenceFrameManager).Returns(rfm.Object);

            new Simulator(sys.Object).SimulateTBB();

            IUSBLRangeObs obs = toTracker.Single().Single() as IUSBLRangeObs;
            CollectionAssert.AreEqual(new[] { Beacon, Tcvr }, obs.Nodes.Select(n => n.NodeID).ToArray());
        }

        // The simulator waits for the shortest update rate before its next batch.
        [TestMethod]
        public void Simulator_SecondPassWaitsForUpdateRate()
        {
            Mock<ISystemInterface> sys = new Mock<ISystemInterface>();
            sys.Setup(s => s.GetMobileTransponders(true, true)).Returns(new List<DeviceUID>());
            sys.Setup(s => s.GetReferenceTransponders(true)).Returns(new List<DeviceUID>());
            sys.Setup(s => s.GetMobileAndRefTransponders(true)).Returns(new List<DeviceUID>());
            sys.Setup(s => s.GetSimTransceivers()).Returns(new List<DeviceUID>());
            Simulator sim = new Simulator(sys.Object);
            PCInstrumentTime next = sim.Simulate();
            Assert.IsTrue(next - PCInstrumentTime.Now <= TimeSpan.FromMilliseconds(250));
            sys.Verify(s => s.OutputObservationsToTracker(It.IsAny<List<IDataItem>>(), It.IsAny<bool>()), Times.Never());
        }

        // Ranging: a job with one transceiver and two mobile beacons on different wideband
        // channels. With every transceiver an HPT unit the HPT planner builds the cycle: the
        // transceiver transmits the first beacon's interrogation at once and listens on its reply
        // channel until the two-way time at maximum range (1500 m at 1500 m/s: 2000 ms); the second
        // beacon, whose interrogation would clash, waits for a later cycle.
        [TestMethod]
        public void RangingCycle_TransceiverAndTwoBeacons()
        {
            IChannel ch1 = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.WIDEBAND_LOW_BAND_139, Frequency_Band.MF);
            IChannel ch2 = FrequencyChart.GetChannelFromEnum(ChannelEnumerate.WIDEBAND_LOW_BAND_169, Frequency_Band.MF);
            DeviceUID b2 = new DeviceUID(1002);
            Mock<ISystemInterface> sys = new Mock<ISystemInterface>();
            sys.Setup(s => s.bHPTLockedPlanner).Returns(true);
            sys.Setup(s => s.GetTransceivers(true)).Returns(new List<DeviceUID>() { Tcvr });
            sys.Setup(s => s.IsTcvrTransmitter(Tcvr)).Returns(true);
            sys.Setup(s => s.IsTcvrReceiver(Tcvr)).Returns(true);
            sys.Setup(s => s.GetMobileAndRefTransponders(true)).Returns(new List<DeviceUID>() { Beacon, b2 });
            sys.Setup(s => s.IsMobileTransponder(It.IsAny<DeviceUID>())).Returns(true);
            sys.Setup(s => s.GetInterrogateChannel(Beacon)).Returns(ch1);
            sys.Setup(s => s.GetReplyChannel(Beacon)).Returns(ch1);
            sys.Setup(s => s.GetInterrogateChannel(b2)).Returns(ch2);
            sys.Setup(s => s.GetReplyChannel(b2)).Returns(ch2);
            sys.Setup(s => s.GetAverageSoundSpeed_m_sec()).Returns(1500.0);
            sys.Setup(s => s.GetMaxRange_m()).Returns(1500.0);
            sys.Setup(s => s.GetRxWindow()).Returns(TimeSpan.FromMilliseconds(30));
            sys.Setup(s => s.GetTpdrsUpdateRate(It.IsAny<DeviceUID>())).Returns(TimeSpan.FromSeconds(2));
            sys.Setup(s => s.GetPulseLength(It.IsAny<IChannel>())).Returns(TimeSpan.FromMilliseconds(10));
            List<ITransmitPulse> tx = new List<ITransmitPulse>();
            List<IReceivePulse> rx = new List<IReceivePulse>();
            sys.Setup(s => s.AddTxPulsesToDevice(Tcvr, It.IsAny<List<ITransmitPulse>>(), It.IsAny<int>(), It.IsAny<int>()))
               .Callback((DeviceUID u, List<ITransmitPulse> l, int e, int t) => tx.AddRange(l)).Returns(true);
            sys.Setup(s => s.AddRxPulsesToDevice(Tcvr, It.IsAny<List<IReceivePulse>>(), It.IsAny<int>(), It.IsAny<int>()))
               .Callback((DeviceUID u, List<IReceivePulse> l, int e, int t) => rx.AddRange(l)).Returns(true);
            Registers reg = new Registers();
            AcousticCycle cycle = new AcousticCycle(sys.Object, new AcousticTimeline(sys.Object), 1, reg);

            ProgrammerBase prog = new ProgramSelector(sys.Object, reg).BuildAcousticCycle(cycle);

            Assert.IsInstanceOfType(prog, typeof(HPTProgram));
            Assert.AreEqual(AcousticCycle.RangingState.Programmed, cycle.State);
            ITransmitPulse ping = tx.Single();
            Assert.AreEqual(ch1.ChannelEnum, ping.Channel.ChannelEnum);
            Assert.AreEqual(0.0, ping.DelayTime);
            IReceivePulse listen = rx.Single();
            Assert.AreEqual(ch1.ChannelEnum, listen.Channel.ChannelEnum);
            Assert.AreEqual(2000.0, listen.AcousticWindowStopTime, 1.0);
        }

        // A navigation index picked in the NAV dialog without the advanced flag maps to the basic
        // NAV100 channel of that number: 45 is reply R5 of group P6, 128 is interrogate I1.
        [TestMethod]
        public void NavigationIndex_WithoutAdvancedFlag_GivesBasicNavChannel()
        {
            Assert.AreEqual(ChannelEnumerate.NAV100_P6_R5, FrequencyChart.GetNavigationChannelFromIndex(45, false));
            Assert.AreEqual(ChannelEnumerate.NAV100_I1, FrequencyChart.GetNavigationChannelFromIndex(128, false));
        }

        // A channel is found by the name the chart shows for it: "OBC R1" is the first OBC reply
        // channel.
        [TestMethod]
        public void ChannelFromName_FindsChannelOfThatName()
        {
            Assert.AreEqual(ChannelEnumerate.OBC_R1, FrequencyChart.GetChannelFromName("OBC R1").ChannelEnum);
        }

        // Riser profiling: a queued beacon whose node type is no longer riser is dropped, and
        // the next call goes on to the riser beacon queued before it.
        [TestMethod]
        public void RiserScheduler_BeaconNoLongerRiser_NextBeaconServed()
        {
            Mock<ISystemInterface> sys = new Mock<ISystemInterface>();
            Mock<IReferenceFrameManager> rfm = new Mock<IReferenceFrameManager>();
            sys.Setup(s => s.ReferenceFrameManager).Returns(rfm.Object);
            DeviceUID[] uids = { new BeaconDeviceUID(2001), new BeaconDeviceUID(2002) };
            List<Mock<IDeviceReferenceFrame>> frames = new List<Mock<IDeviceReferenceFrame>>();
            foreach (DeviceUID uid in uids)
            {
                Mock<IDeviceReferenceFrame> frame = new Mock<IDeviceReferenceFrame>();
                frame.Setup(f => f.GetUID()).Returns(uid);
                frame.Setup(f => f.GetRiserProfilingNodeType()).Returns(RiserProfilingNodeType.Riser);
                frames.Add(frame);
                BeaconProperties props = new BeaconProperties();
                props.Sensors = new List<SensorData>() { new SensorData(SensorType.Depth) };
                Mock<IDevice> device = new Mock<IDevice>();
                device.As<IBeacon>();
                device.Setup(d => d.GetPropertiesCopy()).Returns(props);
                sys.Setup(s => s.GetDevice(uid)).Returns(device.Object);
            }
            rfm.Setup(r => r.GetDepthOrderedRiserBeacons(false)).Returns(frames.Select(f => (IReferenceFrame)f.Object).ToList());
            rfm.Setup(r => r.GetRiserProfilingMaxRetries()).Returns(3);
            Type type = typeof(Simulator).Assembly.GetType("Ixmebex.Scheduler.RPSScheduler");
            object rps = Activator.CreateInstance(type, sys.Object, new AcousticTimeline(sys.Object));
            type.GetMethod("GetBeaconProfileTiming").Invoke(rps, null);
            frames[1].Setup(f => f.GetRiserProfilingNodeType()).Returns(RiserProfilingNodeType.BOP);

            type.GetMethod("ScheduleNextTask").Invoke(rps, null);
            type.GetMethod("ScheduleNextTask").Invoke(rps, null);

            sys.Verify(s => s.GetBeaconsTelemetryTransceiver(uids[0]), Times.Once());
        }

        // A manual command booked ahead of a command already on the transceiver's timeline,
        // and clear of it in time, fits.
        [TestMethod]
        public void TransceiverTimeline_CommandBeforeBookedCommand_Fits()
        {
            TransceiverTimeline line = new TransceiverTimeline(Tcvr, System().Object);
            PCInstrumentTime t = PCInstrumentTime.Now + TimeSpan.FromSeconds(2);
            line.AddAcousticEvent(new CommandInterrogation(t + TimeSpan.FromSeconds(5), TimeSpan.FromMilliseconds(500)), true);

            Assert.IsTrue(line.AddAcousticEvent(new CommandInterrogation(t, TimeSpan.FromMilliseconds(500)), false));
        }
    }
}
