/*
 * Driver decoders through the first commit's own paths: the Lodestar made by the device
 * manager's INS plug-in decodes a navigation-state telegram into the attitude it publishes, the
 * FS reply parser that beacon identification (GWD) calls reads the TDR transducer token, the
 * SG Brown binary heading decoder drops a telegram that lost a byte without losing the next one,
 * the wideband multifix falls back to a fit of every sample, the iWAND file reader skips comments,
 * and the GDT transceiver's IR and IT reply parsers read each pulse's gain and power.
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Devices;
    using Ixmebex.Communication;
    using Ixmebex.DeviceInterfaces;
    using Ixmebex.DeviceManager.BeaconInterface;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Helpers;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.UID;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class DriverDecodeTests
    {
        // The navigation-state telegram's heading (raw 16384, 90°) and roll (raw 8192, 45°) land in
        // the published attitude's Heading and Roll, not the other way round.
        [TestMethod]
        public void Lodestar_NavigationStateAttitudeKeepsHeadingAndRollApart()
        {
            _INS plugin = new _INS();
            DeviceUID uid = plugin.CreateInstance();
            Device device = (Device)plugin.GetInterface(uid);
            device.TimeProvider = new TimeProvider();
            Assert.IsTrue(device.SetDeviceType(typeof(Lodestar)));
            object driver = device.GetType().GetField("m_INS", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(device);
            IPitchRollHeadingObs attitude = null;
            device.SubscribeTo_DeviceObservations((s, eaList) =>
            {
                foreach (DeviceObservationEventArgs ea in eaList.OfType<DeviceObservationEventArgs>())
                    attitude = attitude ?? ea.DeviceObservations.OfType<IPitchRollHeadingObs>().FirstOrDefault();
            }, 0, DeviceSubscriptionTypes.Position);

            byte[] packet = new byte[46];
            BitConverter.GetBytes(123456L).Take(6).ToArray().CopyTo(packet, 0);
            BitConverter.GetBytes((short)16384).CopyTo(packet, 20);
            BitConverter.GetBytes((ushort)8192).CopyTo(packet, 24);
            packet[44] = 0x01;
            typeof(Lodestar).GetMethod("CheckAndDecodeNavigationState", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(driver, new object[] { packet, new SortedList<InstrumentTime, string>() });

            DateTime end = DateTime.Now.AddSeconds(3);
            while (attitude == null && DateTime.Now < end) System.Threading.Thread.Sleep(20);
            Assert.IsNotNull(attitude);
            Assert.AreEqual(90.0, attitude.Heading, 1e-6);
            Assert.AreEqual(45.0, attitude.Roll, 1e-6);
            Assert.AreEqual(0.0, attitude.Pitch, 1e-6);
        }

        // The SG Brown telegram 1,2,3 loses its tenths byte: it is dropped instead of taking the
        // next telegram's hundreds byte as tenths, and that next telegram (245.6) still decodes.
        [TestMethod]
        public void SGBrownBinary_TelegramMissingItsTenthsByteIsDroppedAlone()
        {
            _Heading plugin = new _Heading();
            DeviceUID uid = plugin.CreateInstance();
            Device device = (Device)plugin.GetInterface(uid);
            device.TimeProvider = new TimeProvider();
            Assert.IsTrue(device.SetDeviceType(typeof(SGBrown_Binary)));
            object driver = device.GetType().GetField("m_Heading", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(device);
            DriverTests.Received received = new DriverTests.Received();
            device.SubscribeTo_DeviceObservations(received.Handler, 0, DeviceSubscriptionTypes.Position);

            MethodInfo decode = typeof(SGBrown_Binary).GetMethod("DecodeReceiveStream", BindingFlags.NonPublic | BindingFlags.Instance);
            long t = 0;
            foreach (byte[] chunk in new[] { new byte[] { 0x31, 0x22, 0x13, 0x32, 0x24, 0x15, 0x06 }, new byte[] { 0x31, 0x20, 0x11, 0x02 } })
            {
                List<DataByte> bytes = chunk.Select(b => new DataByte(b, new InstrumentTime(++t, 0))).ToList();
                decode.Invoke(driver, new object[] { new ReceivedDataEventArgs(new DataPacket(bytes)), false, PortAllocation.Primary });
            }

            double[] decoded = received.WaitFor<IHeadingObs>(2).Select(h => h.Heading).ToArray();
            Assert.AreEqual(2, decoded.Length);
            Assert.AreEqual(245.6, decoded[0], 1e-9);
            Assert.AreEqual(101.2, decoded[1], 1e-9);
        }

        // A $PSXN,10 line turns heading off; a $PSXN,23 line after it turns it back on, so its
        // heading is published as valid.
        [TestMethod]
        public void PSXN_HeadingLineAfterRollPitchLineGivesAValidHeading()
        {
            IPitchRollHeadingObs attitude = DecodeAttitudeLines(typeof(Devices.Attitude.Phins.Octans.PSXN), "$PSXN,10,0,0.01,0.02,0.5,1500000000,,\r\n", "$PSXN,23,1.5,2.5,123.4,0.5\r\n");
            Assert.AreEqual(123.4, attitude.Heading, 1e-9);
            Assert.IsTrue(attitude.HeadingValid);
        }

        // The standard Octans output's $HEHDT heading is a true heading, and the attitude built
        // from it with the $PHTRO pitch and roll says so.
        [TestMethod]
        public void OctansStd1_HehdtHeadingIsPublishedAsTrue()
        {
            IPitchRollHeadingObs attitude = DecodeAttitudeLines(typeof(Devices.Attitude.Phins.Octans.OCTANS_STD1), "$PHTRO,1.50,M,2.50,T*00\r\n", "$HEHDT,123.4,T*00\r\n");
            Assert.AreEqual(123.4, attitude.Heading, 1e-9);
            Assert.AreEqual(HeadingType.True, attitude.HeadingType);
        }

        // Feeds the lines through the decoder of an attitude device of the given type, as its
        // port would, and returns the one attitude it publishes.
        static IPitchRollHeadingObs DecodeAttitudeLines(Type driverType, params string[] lines)
        {
            Devices.Attitude._Attitude plugin = new Devices.Attitude._Attitude();
            DeviceUID uid = plugin.CreateInstance();
            Device device = (Device)plugin.GetInterface(uid);
            device.TimeProvider = new TimeProvider();
            Assert.IsTrue(device.SetDeviceType(driverType));
            object driver = device.GetType().GetField("m_Attitude", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(device);
            DriverTests.Received received = new DriverTests.Received();
            device.SubscribeTo_DeviceObservations(received.Handler, 0);

            MethodInfo decode = driverType.GetMethod("DecodeReceiveStream", BindingFlags.NonPublic | BindingFlags.Instance);
            long t = 0;
            foreach (string line in lines)
            {
                List<DataByte> bytes = System.Text.Encoding.ASCII.GetBytes(line).Select(b => new DataByte(b, new InstrumentTime(++t, 0))).ToList();
                decode.Invoke(driver, new object[] { new ReceivedDataEventArgs(new DataPacket(bytes)), false, PortAllocation.Primary });
            }
            return received.WaitFor<IPitchRollHeadingObs>(1).Single();
        }

        // A TDR field naming DIR_TI gives a TiDirectional transducer; plain DIR stays Directional.
        [TestMethod]
        public void FS_TdrTokenTellsTiDirectionalFromDirectional()
        {
            LPTBeaconProperties properties = PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>(null);
            TypeIVCommandSet.FS_Command.PopulateBeaconProperties("TDR;MF;DIR_TI;200", ref properties, null);
            Assert.AreEqual(TransducerType.TiDirectional, properties.TransducerType);
            TypeIVCommandSet.FS_Command.PopulateBeaconProperties("TDR;MF;DIR;200", ref properties, null);
            Assert.AreEqual(TransducerType.Directional, properties.TransducerType);
        }

        // Every sample of the five elements sees one plane wave (Kx 0.1, Ky 0.05 on a 1 m head),
        // but the carrier phase jumps between samples and each element peaks at its own sample, so
        // both peak-based wideband fits fail and the per-sample fallback must give the wave.
        [TestMethod]
        public void ExternalMultifix_WidebandFallbackFitsEverySample()
        {
            double head = Math.Sin(Math.PI / 5);
            double[] carrier = { 1.8, 4.4, 5.4, 1.2, 3.5, 1.1, 1.6, 5.9 };
            int[] peak = { 1, 3, 5, 2, 6 };
            int[,,] samples = new int[2, 5, 8];
            double phase = 0;
            for (int e = 0; e < 5; e++)
            {
                for (int l = 0; l < 8; l++)
                {
                    double magnitude = 1000.0 / (1 + Math.Abs(l - peak[e]) * (1 + 0.3 * e)) + (l == peak[e] + 1 ? 300 : 0);
                    samples[QuadratureType.Real, e, l] = (int)Math.Round(magnitude * Math.Cos(phase + carrier[l]));
                    samples[QuadratureType.Imag, e, l] = (int)Math.Round(magnitude * Math.Sin(phase + carrier[l]));
                }
                double angle = (6 + 2 * e) * Math.PI / 5;
                phase -= 2 * Math.PI * head * (0.1 * Math.Cos(angle) + 0.05 * Math.Sin(angle));
            }

            MultifixResult result = ExternalMultifix.Multifix(samples, 25000, true, new double[5], AmbiguityResolverType.Standard, 1.0);
            Assert.AreEqual(4, result.GoodSamples);
            Assert.AreEqual(0.1, result.MeanKx, 0.002);
            Assert.AreEqual(0.05, result.MeanKy, 0.002);
        }

        // A comment under the root of an iWAND export does not cost the file's beacons.
        [TestMethod]
        public void IWandFileImporter_CommentUnderRootKeepsTheBeacons()
        {
            string sFile = Path.Combine(Path.GetTempPath(), "iWandComment" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                File.WriteAllText(sFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<iWAND>\r\n  <!-- exported from the wand -->\r\n" +
                                         "  <Node>\r\n    <Response>\r\n" +
                                         "      <Value Text=\"SC:1305,U00C0FFEE,LKD0,OV0\" />\r\n" +
                                         "      <Value Text=\"FS:FL005E;TDR;LMF;OMNI;180;187;190;FV1.2.3;PV1.00;US:TYPE8300,U00C0FFEE\" />\r\n" +
                                         "      <Value Text=\"VS:BAT13.2\" />\r\n" +
                                         "      <Value Text=\"CS:TAT50,BLK500\" />\r\n" +
                                         "    </Response>\r\n    <Current>\r\n" +
                                         "      <Value Text=\"GWT:TD10.20.30;17/12/26\" />\r\n" +
                                         "    </Current>\r\n  </Node>\r\n</iWAND>\r\n");
                List<LPTBeaconProperties> beacons = new IWandFileImporter(sFile).Import();
                Assert.IsTrue(beacons.Any(b => b.BeaconID == "00C0FFEE"));
            }
            finally
            {
                File.Delete(sFile);
            }
        }

        // A Type IV IR clause whose window width carries the two decimals CreateCommand writes
        // (RG12;W38.50) still gives its pulse, with the window closing at 50.5 ms.
        [TestMethod]
        public void TypeIV_IRReplyWithDecimalWidthKeepsThePulse()
        {
            ReceiverAcousticInfo info = TypeIVCommandSet.IR_Command.GenerateAcousticsFromString(null,
                ">U1,IR:EVT3,CR0007;RG12;W38.50;LG3", Ixmebex.Acoustics.Interfaces.Frequency_Band.MF);
            Assert.IsNotNull(info);
            Assert.AreEqual(1, info.ReceivePulses.Count);
            Assert.AreEqual(50.5, info.ReceivePulses[0].AcousticWindowStopTime, 1e-9);
        }

        // A depth of 12.29 m goes out as DPTH12 and D_DPTH29, not D_DPTH28.
        [TestMethod]
        public void TypeIV_POSDDepthFractionIsNotCutShort()
        {
            TypeIVCommandSet.LatLongPositionParameters position = new TypeIVCommandSet.LatLongPositionParameters(new CommonTime(new DateTime(2026, 12, 19).Ticks), 1, 55.5, 3.25, 12.29, 0, 0, 0, 0);
            string sCommand = new TypeIVCommandSet.POSD_Command(PCInstrumentTime.Now, null, null, true, position, null).CreateCommand();
            StringAssert.Contains(sCommand, ",DPTH12,D_DPTH29,");
        }

        // On a PC whose culture writes a decimal comma, a VS reply's dotted battery voltage is
        // still read as 13.2 V.
        [TestMethod]
        public void TypeIV_VSBatteryVoltageReadAlikeUnderDecimalCommaCulture()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                LPTBeaconProperties properties = PropertyFactory.CreateDefaultProperties<LPTBeaconProperties>(null);
                TypeIVCommandSet.VS_Command.PopulateBeaconProperties("VS:BT2;LI;VLT13.2;CAP100/45.5", ref properties);
                Assert.AreEqual(13.2, properties.BatteryVoltage, 1e-9);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // An MS reply carrying both a modem delay and an inter-character time keeps each in its
        // own setting of the wand's current and desired modem settings.
        [TestMethod]
        public void TypeIV_MSReplyKeepsInterCharacterTimeApartFromModemDelay()
        {
            iWAND wand = new iWAND(null, new TransceiverDeviceUID(), null, new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("Delegate1"),
                                   new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("Delegate2"), new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("Delegate3"), new TimeProvider());
            Assert.IsTrue(new TypeIVCommandSet.MS_Command(wand, null, true, CommandMode.Get).DecodeReply(">MS:OK,MD40,ICT7", PCInstrumentTime.Now));
            foreach (IModemProperties modem in new IModemProperties[] { wand.GetCurrentSettings(), wand.GetDesiredSettings() })
            {
                Assert.AreEqual(40, modem.ModemDelay);
                Assert.AreEqual(7, modem.InterCharacterTime);
            }
        }

        // A GDT receive-window reply with sensitivity code 3 gives its pulse the gain that code 3
        // is sent for, 50 dB, as the transceiver's receiver parser reads it.
        [TestMethod]
        public void GDT_IRReplySensitivityCodeGivesTheGain()
        {
            ReceiverAcousticInfo info = Ixmebex.DeviceManager.Devices.Signals.IR_Command.GenerateAcousticsFromString(null,
                "{IR;A1Z5E120CM013P2.500S3D16.2V16.2B0}", Ixmebex.Acoustics.Interfaces.Frequency_Band.MF);
            Assert.IsNotNull(info);
            Assert.AreEqual(1, info.ReceivePulses.Count);
            Assert.AreEqual(50, info.ReceivePulses[0].Gain);
        }

        // A TW command that takes its wait from a 2000 m operating range sends 4 s, and once the
        // GDT accepts it, current and desired settings hold those 4 s, not six.
        [TestMethod]
        public void GDT_TWWaitFromOperatingRangeIsTheWaitStored()
        {
            Transceiver_GDT gdt = new Transceiver_GDT(null, new TransceiverDeviceUID(), null, new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("Delegate1"),
                                                      new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("Delegate2"), new Ixmebex.Generic.DataTypes.Primitives.SuperDelegate("Delegate3"), new TimeProvider());
            gdt.GetDesiredSettings().OperatingRange = 2000;
            Type tw = typeof(Transceiver_GDT).Assembly.GetType("TW_Command");
            object command = Activator.CreateInstance(tw, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { gdt }, null);

            string sent = (string)tw.GetMethod("CreateCommand", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(command, null);
            Assert.IsTrue((bool)tw.GetMethod("DecodeReply", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null).Invoke(command, new object[] { "{CC;A0TW}" }));

            StringAssert.Contains(sent, "TW4>");
            Assert.AreEqual(Telemetry_Wait.FourSeconds, gdt.GetCurrentSettings().TelemetryWait);
            Assert.AreEqual(Telemetry_Wait.FourSeconds, gdt.GetDesiredSettings().TelemetryWait);
        }

        // A GDT transmit reply listing two pulses gives each pulse its own power level.
        [TestMethod]
        public void GDT_ITReplyGivesEachPulseItsOwnPower()
        {
            TransmitterAcousticInfo info = Ixmebex.DeviceManager.GDT.SOC.IT_Command.GenerateAcousticsFromString(null,
                "<IT;A11Z0D02000GM13P001L050D04000GV2P000L030{IT;0OK}>", Ixmebex.Acoustics.Interfaces.Frequency_Band.MF);
            Assert.IsNotNull(info);
            CollectionAssert.AreEqual(new[] { 1, 0 }, info.TransmitPulses.Select(p => p.PowerLevel).ToArray());
        }
    }
}
