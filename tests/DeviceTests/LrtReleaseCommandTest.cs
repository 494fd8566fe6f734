/*
 * Each test builds an LRT beacon around a mocked transceiver that only answers GetCurrentSettings.
 * It gives the beacon an interrogate channel, an address built from that channel and a reply
 * channel. It then wraps beacon and transceiver in an LRT_Release and asks for one of three
 * command triples. The three returned strings are compared character for character with fixed
 * expectations, including the trailing carriage return and line feed. Tests share no state because
 * each one rebuilds its mock, beacon and channels, so they can run in any order. Only the
 * interrogate channel, the reply channel and the release method change between tests, so a failure
 * points at the one input that differs.
 */
using Moq;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TypeIVCommandSet;

namespace DeviceTests
{
    /// <summary>
    /// Tests are grouped by the release method they call. Within each group the interrogate channel
    /// moves from the two-frequency channel 12 to the three-frequency channels 88 and 222. The last
    /// group also moves the reply channel from 3 to 5 and 7.
    /// </summary>
    [TestClass]
    public class LrtReleaseCommandTest
    {
        #region release 1

        /// <summary>
        /// This is the baseline case: interrogate channel 12 with two frequencies and reply channel
        /// 3, checked through GetCommandsForRelease1.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand1OnNornalChannelInt12Reply3_ReturnCorrectCommand()
        {
            // A default Moq mock is loose, so members other than the one set up below return
            // default values instead of throwing.
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            // The transceiver ID "1234" appears right after "<U" at the start of every expected
            // command string. MaximumRange is 2000 in every test, so no test here shows how it
            // affects the output.
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            // The first and third constructor arguments are null, so these tests expect command
            // building to succeed without them. Only settings and TelemetryTransceiver are
            // assigned afterwards.
            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            // Channel 12 lists two frequencies, F1 then F2, yet the expected release 1 command
            // below has three HVI elements. The output is therefore not one element per listed
            // frequency.
            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp11, 12, new List<int>()
                    { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2 }, 2, 400);
            // The reply channel number 3 reappears as HVR3 in the expected reply-wait command.
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp21, 3, OBCFrequencyList.ReplyFrequency3, 2, 400);

            // The same mocked transceiver is attached to the beacon here and passed to LRT_Release
            // below, so both see one settings object with ID "1234".
            beacon.TelemetryTransceiver = transceiverMock.Object;
            // The address and the InterrogateChannel assignment below use the same channel object.
            // This keeps the beacon's address and interrogate channel describing one channel.
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            // The command object is created only after every beacon setting is assigned, so the
            // strings it produces reflect the channels above.
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // The interrogation command is a comma-separated list after "IT:EVT7". Each HVI
            // element carries a number, a D value and NPL196. On channel 12 the order is HVI1,
            // HVI3, HVI2 with D values 0, 60 and 235.
            string expectedRelease1 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI3;D60;NPL196,HVI2;D235;NPL196\r\n";
            // The reply-wait command uses "IR:", the same EVT7 and RXW3800 as every other test,
            // then an HVR element whose number follows the reply channel, and a fixed LG40.
            string expectedRelease1Reply = "<U1234,IR:EVT7,RXW3800,HVR3;LG40\r\n";
            // The release command holds nothing channel-specific and is the same string in every
            // test of this class.
            string expectedRelease1ReleaseTo = "<U1234,BR:EVT7\r\n";

            // The three strings come back through out parameters in a fixed order: interrogation,
            // reply wait, then release.
            command.GetCommandsForRelease1(out var Release1Command, out var Release1ReplyWaitCommand, out var Release1ReleaseToCommand);

            // String equality is ordinal and case-sensitive, so any change in separators, letter
            // case or the "\r\n" terminator fails the test.
            Assert.AreEqual(expectedRelease1, Release1Command);
            Assert.AreEqual(expectedRelease1Reply, Release1ReplyWaitCommand);
            Assert.AreEqual(expectedRelease1ReleaseTo, Release1ReleaseToCommand);
        }

        /// <summary>
        /// Release 1 on enhanced channel 88, whose frequency list repeats F1 as F1, F2, F1. The
        /// reply channel stays 3.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand1OnEnhancedChannelInt88Reply3_ReturnCorrectCommand()
        {
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            // The repeated F1 matches HVI1 appearing twice in the expected command, first at D0
            // and last at D400.
            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp24, 88, new List<int>()
                { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2,  OBCFrequencyList.InterrogateF1}, 2, 400);
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp21, 3, OBCFrequencyList.ReplyFrequency3, 2, 400);

            beacon.TelemetryTransceiver = transceiverMock.Object;
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // Four HVI elements come from three listed frequencies. As on channel 12, an HVI3
            // element at D60 follows the first, then HVI2 at D140 and HVI1 at D400. Channel 222
            // gives 220 and 370 in the last two places, so these values depend on the channel and
            // not only on position.
            string expectedRelease1 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI3;D60;NPL196,HVI2;D140;NPL196,HVI1;D400;NPL196\r\n";
            // The reply-wait and release strings match the channel 12 case, so the interrogate
            // channel changes only the interrogation command.
            string expectedRelease1Reply = "<U1234,IR:EVT7,RXW3800,HVR3;LG40\r\n";
            string expectedRelease1ReleaseTo = "<U1234,BR:EVT7\r\n";

            command.GetCommandsForRelease1(out var Release1Command, out var Release1ReplyWaitCommand, out var Release1ReleaseToCommand);

            Assert.AreEqual(expectedRelease1, Release1Command);
            Assert.AreEqual(expectedRelease1Reply, Release1ReplyWaitCommand);
            Assert.AreEqual(expectedRelease1ReleaseTo, Release1ReleaseToCommand);
        }

        /// <summary>
        /// Release 1 on channel 222 in ChanGrp27, whose list holds three distinct frequencies F1,
        /// F2, F3. The reply channel is 3.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand1OnEnhancedChannelInt222Reply3_ReturnCorrectCommand()
        {
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp27, 222, new List<int>()
                    { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2,  OBCFrequencyList.InterrogateF3 }, 2, 400);
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp21, 3, OBCFrequencyList.ReplyFrequency3, 2, 400);

            beacon.TelemetryTransceiver = transceiverMock.Object;
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // The order is HVI1, HVI3, HVI2, HVI3 with D values 0, 60, 220 and 370. HVI3 appears
            // twice even though F3 is listed only once.
            string expectedRelease1 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI3;D60;NPL196,HVI2;D220;NPL196,HVI3;D370;NPL196\r\n";
            string expectedRelease1Reply = "<U1234,IR:EVT7,RXW3800,HVR3;LG40\r\n";
            string expectedRelease1ReleaseTo = "<U1234,BR:EVT7\r\n";

            command.GetCommandsForRelease1(out var Release1Command, out var Release1ReplyWaitCommand, out var Release1ReleaseToCommand);

            Assert.AreEqual(expectedRelease1, Release1Command);
            Assert.AreEqual(expectedRelease1Reply, Release1ReplyWaitCommand);
            Assert.AreEqual(expectedRelease1ReleaseTo, Release1ReleaseToCommand);
        }

        #endregion

        #region release 2

        /// <summary>
        /// Release 2 repeats the release 1 setup exactly: channel 12 with reply 3. Only the method
        /// called differs.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand2OnNornalChannelInt12Reply3_ReturnCorrectCommand()
        {
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp11, 12, new List<int>()
                    { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2 }, 2, 400);
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp21, 3, OBCFrequencyList.ReplyFrequency3, 2, 400);

            beacon.TelemetryTransceiver = transceiverMock.Object;
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // These strings are identical to the release 1 expectations on the same channels. With
            // these inputs GetCommandsForRelease2 must give the same output as
            // GetCommandsForRelease1, and a change that makes them differ fails here.
            string expectedRelease2 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI3;D60;NPL196,HVI2;D235;NPL196\r\n";
            string expectedRelease2Reply = "<U1234,IR:EVT7,RXW3800,HVR3;LG40\r\n";
            string expectedRelease2ReleaseTo = "<U1234,BR:EVT7\r\n";

            // The out-parameter order is the same as for release 1: interrogation, reply wait,
            // release.
            command.GetCommandsForRelease2(out var Release2Command, out var Release2ReplyWait, out var Release2ReleaseToCommand);

            Assert.AreEqual(expectedRelease2, Release2Command);
            Assert.AreEqual(expectedRelease2Reply, Release2ReplyWait);
            Assert.AreEqual(expectedRelease2ReleaseTo, Release2ReleaseToCommand);
        }

        /// <summary>
        /// Release 2 on enhanced channel 88 with reply 3, mirroring the release 1 test for that
        /// channel.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand2OnEnhancedChannelInt88Reply3_ReturnCorrectCommand()
        {
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp24, 88, new List<int>()
                { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2,  OBCFrequencyList.InterrogateF1}, 2, 400);
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp21, 3, OBCFrequencyList.ReplyFrequency3, 2, 400);

            beacon.TelemetryTransceiver = transceiverMock.Object;
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // This matches the release 1 expectation for channel 88: HVI1, HVI3, HVI2, HVI1 at 0,
            // 60, 140 and 400.
            string expectedRelease2 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI3;D60;NPL196,HVI2;D140;NPL196,HVI1;D400;NPL196\r\n";
            string expectedRelease2Reply = "<U1234,IR:EVT7,RXW3800,HVR3;LG40\r\n";
            string expectedRelease2ReleaseTo = "<U1234,BR:EVT7\r\n";

            command.GetCommandsForRelease2(out var Release2Command, out var Release2ReplyWait, out var Release2ReleaseToCommand);

            Assert.AreEqual(expectedRelease2, Release2Command);
            Assert.AreEqual(expectedRelease2Reply, Release2ReplyWait);
            Assert.AreEqual(expectedRelease2ReleaseTo, Release2ReleaseToCommand);
        }

        /// <summary>
        /// Release 2 on channel 222 with reply 3, mirroring the release 1 test for that channel.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand2OnEnhancedChannelInt222Reply3_ReturnCorrectCommand()
        {
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp27, 222, new List<int>()
                    { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2,  OBCFrequencyList.InterrogateF3 }, 2, 400);
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp21, 3, OBCFrequencyList.ReplyFrequency3, 2, 400);

            beacon.TelemetryTransceiver = transceiverMock.Object;
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // This matches the release 1 expectation for channel 222: HVI1, HVI3, HVI2, HVI3 at 0,
            // 60, 220 and 370.
            string expectedRelease2 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI3;D60;NPL196,HVI2;D220;NPL196,HVI3;D370;NPL196\r\n";
            string expectedRelease2Reply = "<U1234,IR:EVT7,RXW3800,HVR3;LG40\r\n";
            string expectedRelease2ReleaseTo = "<U1234,BR:EVT7\r\n";

            command.GetCommandsForRelease2(out var Release2Command, out var Release2ReplyWait, out var Release2ReleaseToCommand);

            Assert.AreEqual(expectedRelease2, Release2Command);
            Assert.AreEqual(expectedRelease2Reply, Release2ReplyWait);
            Assert.AreEqual(expectedRelease2ReleaseTo, Release2ReleaseToCommand);
        }

        #endregion

        #region release 3

        /// <summary>
        /// In the release 3 group the interrogation command differs from releases 1 and 2 on the
        /// same channels, while reply-wait and release strings stay the same.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand3OnNornalChannelInt12Reply3_ReturnCorrectCommand()
        {
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp11, 12, new List<int>()
                    { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2 }, 2, 400);
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp21, 3, OBCFrequencyList.ReplyFrequency3, 2, 400);

            beacon.TelemetryTransceiver = transceiverMock.Object;
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // Release 3 gives three HVI elements in order 1, 2, 3 at D values 0, 60 and 390.
            // Release 1 on the same channel gives 1, 3, 2 at 0, 60 and 235.
            string expectedRelease2 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI2;D60;NPL196,HVI3;D390;NPL196\r\n";
            string expectedRelease2Reply = "<U1234,IR:EVT7,RXW3800,HVR3;LG40\r\n";
            string expectedRelease2ReleaseTo = "<U1234,BR:EVT7\r\n";

            // The setup is identical to the release 1 and release 2 tests for channel 12, so any
            // difference in output comes from the method alone.
            command.GetCommandsForRelease3(out var Release3Command, out var Release3ReplyWait, out var Release3ReleaseToCommand);

            // The interrogation string checked here is also expected for channels 88 and 222 with
            // reply 3. In these cases release 3 output does not vary with the interrogate channel.
            Assert.AreEqual(expectedRelease2, Release3Command);
            Assert.AreEqual(expectedRelease2Reply, Release3ReplyWait);
            Assert.AreEqual(expectedRelease2ReleaseTo, Release3ReleaseToCommand);
        }

        /// <summary>
        /// Release 3 on enhanced channel 88 with reply 3.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand3OnEnhancedChannelInt88Reply3_ReturnCorrectCommand()
        {
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp24, 88, new List<int>()
                { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2,  OBCFrequencyList.InterrogateF1}, 2, 400);
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp21, 3, OBCFrequencyList.ReplyFrequency3, 2, 400);

            beacon.TelemetryTransceiver = transceiverMock.Object;
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // This is the channel 12 string again, with three elements at 0, 60 and 390. The
            // repeated F1 and the fourth element seen in releases 1 and 2 on this channel are
            // absent.
            string expectedRelease3 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI2;D60;NPL196,HVI3;D390;NPL196\r\n";
            string expectedRelease3Reply = "<U1234,IR:EVT7,RXW3800,HVR3;LG40\r\n";
            string expectedRelease3ReleaseTo = "<U1234,BR:EVT7\r\n";

            command.GetCommandsForRelease3(out var Release3Command, out var Release3ReplyWait, out var Release3ReleaseToCommand);

            Assert.AreEqual(expectedRelease3, Release3Command);
            Assert.AreEqual(expectedRelease3Reply, Release3ReplyWait);
            Assert.AreEqual(expectedRelease3ReleaseTo, Release3ReleaseToCommand);
        }

        /// <summary>
        /// Release 3 on channel 222 with reply 3. It is the reference point for the two
        /// reply-channel tests that follow.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand3OnEnhancedChannelInt222Reply3_ReturnCorrectCommand()
        {
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp27, 222, new List<int>()
                    { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2,  OBCFrequencyList.InterrogateF3 }, 2, 400);
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp21, 3, OBCFrequencyList.ReplyFrequency3, 2, 400);

            beacon.TelemetryTransceiver = transceiverMock.Object;
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // Again HVI1, HVI2, HVI3 at 0, 60 and 390. Releases 1 and 2 on this channel have four
            // elements ending at 370.
            string expectedRelease3 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI2;D60;NPL196,HVI3;D390;NPL196\r\n";
            string expectedRelease3Reply = "<U1234,IR:EVT7,RXW3800,HVR3;LG40\r\n";
            string expectedRelease3ReleaseTo = "<U1234,BR:EVT7\r\n";

            command.GetCommandsForRelease3(out var Release3Command, out var Release3ReplyWait, out var Release3ReleaseToCommand);

            Assert.AreEqual(expectedRelease3, Release3Command);
            Assert.AreEqual(expectedRelease3Reply, Release3ReplyWait);
            Assert.AreEqual(expectedRelease3ReleaseTo, Release3ReleaseToCommand);
        }

        /// <summary>
        /// This test keeps interrogate channel 222 from the previous test and changes only the
        /// reply channel, to 5 in ChanGrp29 with reply frequency 5. Any difference from the
        /// previous expectation therefore comes from the reply channel.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand3OnEnhancedChannelInt222Reply5_ReturnCorrectCommand()
        {
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp27, 222, new List<int>()
                    { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2,  OBCFrequencyList.InterrogateF3 }, 2, 400);
            // The group, number and frequency change together here, and the number 5 is what
            // appears as HVR5 below.
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp29, 5, OBCFrequencyList.ReplyFrequency5, 2, 400);

            beacon.TelemetryTransceiver = transceiverMock.Object;
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // Only the last D value changes: 410 here against 390 for reply 3. The first two
            // elements stay at 0 and 60.
            string expectedRelease3 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI2;D60;NPL196,HVI3;D410;NPL196\r\n";
            // HVR5 follows the reply channel number. RXW3800 and LG40 are unchanged from reply 3.
            string expectedRelease3Reply = "<U1234,IR:EVT7,RXW3800,HVR5;LG40\r\n";
            // The release string is unaffected by the reply channel.
            string expectedRelease3ReleaseTo = "<U1234,BR:EVT7\r\n";

            command.GetCommandsForRelease3(out var Release3Command, out var Release3ReplyWait, out var Release3ReleaseToCommand);

            Assert.AreEqual(expectedRelease3, Release3Command);
            Assert.AreEqual(expectedRelease3Reply, Release3ReplyWait);
            Assert.AreEqual(expectedRelease3ReleaseTo, Release3ReleaseToCommand);
        }

        /// <summary>
        /// Interrogate channel 222 again, now with reply channel 7 in ChanGrp31 with reply
        /// frequency 7.
        /// </summary>
        [TestMethod]
        public void LRT_Release_ReleaseCommand3OnEnhancedChannelInt222Reply7_ReturnCorrectCommand()
        {
            var transceiverMock = new Mock<ITransceiver>();
            var propsMock = new Mock<IDevicePropertyController>();
            transceiverMock.Setup(s => s.GetCurrentSettings()).Returns(new HPTTransceiverProperties(
                new HPTTransceiverProperties
                {
                    MaximumRange = 2000,
                    TransceiverID = "1234"
                }));

            LRT beacon = new LRT(null, new BeaconDeviceUID(), null, new SuperDelegate("Delegate1"), new SuperDelegate("Delegate2"), new SuperDelegate("Delegate3"), new TimeProvider());

            IChannel interrogate = new OBCInterrogateChannel(ChannelEnumerate.ChanGrp27, 222, new List<int>()
                    { OBCFrequencyList.InterrogateF1, OBCFrequencyList.InterrogateF2,  OBCFrequencyList.InterrogateF3 }, 2, 400);
            // Completes the sequence of reply channels 3, 5 and 7 on the same interrogate channel.
            IChannel reply = new OBCReplyChannel(ChannelEnumerate.ChanGrp31, 7, OBCFrequencyList.ReplyFrequency7, 2, 400);

            beacon.TelemetryTransceiver = transceiverMock.Object;
            beacon.GetCurrentSettings().Address = new Beacon_Address(interrogate);
            beacon.GetCurrentSettings().InterrogateChannel = interrogate;
            beacon.GetCurrentSettings().ReplyChannel = reply;
            var command = new LRT_Release(transceiverMock.Object, beacon);

            // The last D value continues the pattern: reply 3, 5 and 7 give 390, 410 and 430. In
            // these three cases it rises by 10 per unit of reply channel number.
            string expectedRelease3 = "<U1234,IT:EVT7,HVI1;D0;NPL196,HVI2;D60;NPL196,HVI3;D430;NPL196\r\n";
            // HVR7 follows the reply channel, and the rest of the reply-wait string is the same as
            // in every other test.
            string expectedRelease3Reply = "<U1234,IR:EVT7,RXW3800,HVR7;LG40\r\n";
            string expectedRelease3ReleaseTo = "<U1234,BR:EVT7\r\n";

            command.GetCommandsForRelease3(out var Release3Command, out var Release3ReplyWait, out var Release3ReleaseToCommand);

            // A change to how the reply channel feeds the interrogation offsets would show up here
            // first, together with the reply 5 test.
            Assert.AreEqual(expectedRelease3, Release3Command);
            Assert.AreEqual(expectedRelease3Reply, Release3ReplyWait);
            Assert.AreEqual(expectedRelease3ReleaseTo, Release3ReleaseToCommand);
        }

        #endregion
    }
}
