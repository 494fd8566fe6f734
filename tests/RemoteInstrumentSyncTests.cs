/*
 * The remote instrument time sync tool hands InstrumentTimeSync a map from each
 * selected beacon to its Doppler check: the telemetry transceiver's clock is set first, then each
 * beacon's offset is applied and read back (or only read), with a failed step stopping the later
 * steps for that beacon only.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class RemoteInstrumentSyncTests
    {
        static Mock<IType4Device> Beacon(Mock<IType4Device> transceiverType4, bool bSetOffsetResult = true)
        {
            var transceiver = new Mock<ITransceiver>();
            transceiver.Setup(t => t.GetType4DeviceInterface()).Returns(transceiverType4 == null ? null : transceiverType4.Object);
            var beacon = new Mock<IType4Device>();
            beacon.As<IBeacon>().SetupGet(b => b.TelemetryTransceiver).Returns(transceiver.Object);
            beacon.Setup(b => b.SetTimeOffset(It.IsAny<bool>())).Returns(bSetOffsetResult);
            beacon.Setup(b => b.GetTimeOffset(It.IsAny<bool>())).Returns(true);
            return beacon;
        }

        static Mock<IType4Device> Transceiver(bool bSetTimeResult)
        {
            var transceiver = new Mock<IType4Device>();
            transceiver.As<ITransceiver>();
            transceiver.Setup(t => t.SetTime()).Returns(bSetTimeResult);
            return transceiver;
        }

        [TestMethod]
        public void RemoteSync_SetsTransceiverClockThenAppliesAndReadsBackEachOffset()
        {
            var tcvr = Transceiver(true);
            var dopplerBeacon = Beacon(tcvr);
            var plainBeacon = Beacon(tcvr);

            new InstrumentTimeSync().SynchroniseInstruments(new Dictionary<IType4Device, bool>
            {
                { dopplerBeacon.Object, true },
                { plainBeacon.Object, false }
            });

            tcvr.Verify(t => t.SetTime(), Times.Exactly(2));
            dopplerBeacon.Verify(b => b.SetTimeOffset(true), Times.Once());
            dopplerBeacon.Verify(b => b.GetTimeOffset(true), Times.Once());
            plainBeacon.Verify(b => b.SetTimeOffset(false), Times.Once());
            plainBeacon.Verify(b => b.GetTimeOffset(false), Times.Once());
        }

        [TestMethod]
        public void RemoteSync_AFailedStepStopsOnlyThatBeaconsLaterSteps()
        {
            var goodTcvr = Transceiver(true);
            var badTcvr = Transceiver(false);
            var unreachable = Beacon(badTcvr);
            var rejected = Beacon(goodTcvr, false);
            var noType4 = Beacon(null);
            var notTransceiver = new Mock<IType4Device>();
            notTransceiver.Setup(t => t.SetTime()).Returns(true);
            var wrongKind = Beacon(notTransceiver);
            var good = Beacon(goodTcvr);

            new InstrumentTimeSync().SynchroniseInstruments(new Dictionary<IType4Device, bool>
            {
                { unreachable.Object, false }, { rejected.Object, false }, { noType4.Object, false },
                { wrongKind.Object, false }, { good.Object, false }
            });

            unreachable.Verify(b => b.SetTimeOffset(It.IsAny<bool>()), Times.Never());
            rejected.Verify(b => b.SetTimeOffset(false), Times.Once());
            rejected.Verify(b => b.GetTimeOffset(It.IsAny<bool>()), Times.Never());
            noType4.Verify(b => b.SetTimeOffset(It.IsAny<bool>()), Times.Never());
            notTransceiver.Verify(t => t.SetTime(), Times.Never());
            wrongKind.Verify(b => b.SetTimeOffset(It.IsAny<bool>()), Times.Never());
            good.Verify(b => b.GetTimeOffset(false), Times.Once());
        }

        [TestMethod]
        public void RemoteSync_GetTimeOffsetsReadsWithoutApplying()
        {
            var tcvr = Transceiver(true);
            var beacon = Beacon(tcvr);
            var nonBeacon = new Mock<IType4Device>();

            new InstrumentTimeSync().GetTimeOffsets(new Dictionary<IType4Device, bool> { { beacon.Object, true }, { nonBeacon.Object, true } });

            tcvr.Verify(t => t.SetTime(), Times.Once());
            beacon.Verify(b => b.GetTimeOffset(true), Times.Once());
            beacon.Verify(b => b.SetTimeOffset(It.IsAny<bool>()), Times.Never());
            nonBeacon.Verify(b => b.GetTimeOffset(It.IsAny<bool>()), Times.Never());
        }
    }
}
