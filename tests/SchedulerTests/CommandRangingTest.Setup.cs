/*
 * The set-up half of the first commit's command-ranging tests: a command-ranging scheduler over a mocked system
 * in telemetry interrogation mode with one beacon (address 7, update rate 5 s) and
 * the real time provider. The beacon's scheduled telemetry commands are collected into the send
 * time and payload lists. With synchronisation on, ranging is synchronised to a 1 s window with no
 * offset. With a prediction, the beacon is predicted at 1.2 deg N, 3.4 deg E, 5.6 m deep on
 * 21 October 2015; without one, no prediction is available.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Scheduler;
using Ixmebex.Time;
using Ixmebex.UID;
using Moq;

namespace SchedulerTests
{
    public partial class CommandRangingTest
    {
        private const int BeaconAddress = 7;

        private CommandRangingScheduler CommandRangingSchedulerSetup(out int beaconIndex, out List<PCInstrumentTime> txTime,
            out List<ICommandParameters> posdParams, bool timeSynchronised, out ITimeProvider timeProvider, bool prediction)
        {
            List<PCInstrumentTime> sent = new List<PCInstrumentTime>();
            List<ICommandParameters> payloads = new List<ICommandParameters>();
            ITimeProvider time = new TimeProvider();
            DeviceUID beaconUid = new DeviceUID(1001);

            Mock<IBeacon> beacon = new Mock<IBeacon>();
            beacon.As<IDevice>();
            beacon.Setup(b => b.Address).Returns(new Beacon_Address(BeaconAddress, null));
            beacon.Setup(b => b.GetDeviceInstanceUID()).Returns(beaconUid);
            beacon.Setup(b => b.GetCurrentSettings()).Returns(new BeaconProperties());
            beacon.Setup(b => b.ScheduleTelemetry(It.IsAny<PCInstrumentTime>(), It.IsAny<ICommandParameters>(), It.IsAny<IChannel>(),
                    It.IsAny<List<IReplyChannelInfo>>(), It.IsAny<ushort>()))
                .Callback((PCInstrumentTime t, ICommandParameters p, IChannel i, List<IReplyChannelInfo> r, ushort e) => { sent.Add(t); payloads.Add(p); })
                .Returns(true);

            Mock<ISystemInterface> system = new Mock<ISystemInterface>();
            system.Setup(s => s.GetInterrogationMode()).Returns(InterrogationMode.Telemetry);
            system.Setup(s => s.IsTimeSynchronised).Returns(timeSynchronised);
            system.Setup(s => s.TimeSyncWindowSeconds).Returns(1.0);
            system.Setup(s => s.TimeSyncWindowOffsetSeconds).Returns(0.0);
            system.Setup(s => s.TimeProvider).Returns(time);
            system.Setup(s => s.GetMobileAndRefTransponders(true)).Returns(new List<DeviceUID>() { beaconUid });
            system.Setup(s => s.GetDevice(beaconUid)).Returns((IDevice)beacon.Object);
            system.Setup(s => s.GetTpdrsUpdateRate(beaconUid)).Returns(TimeSpan.FromSeconds(5));

            if (prediction)
            {
                Mock<ILatLongObs> position = new Mock<ILatLongObs>();
                position.Setup(o => o.Valid).Returns(true);
                position.Setup(o => o.Latitude).Returns(1.2);
                position.Setup(o => o.Longitude).Returns(3.4);
                position.Setup(o => o.Altitude).Returns(-5.6);
                position.Setup(o => o.TimeStamp).Returns(time.ConvertToPCInstrumentTime(new CommonTime(2015, 10, 21, 12, 0, 0)));
                system.Setup(s => s.PredictPositonUsingSprintFilter(beaconUid)).Returns(position.Object);
            }

            beaconIndex = BeaconAddress;
            txTime = sent;
            posdParams = payloads;
            timeProvider = time;
            return new CommandRangingScheduler(system.Object, null, null);
        }
    }
}
