/*
 * Device drivers run the way the device manager joins them: a plug-in container
 * creates the device, the device takes the manager's time provider, its driver type and then a
 * port from the communication factory (a UDP port on 127.0.0.1, as AssignDataChannel hands one
 * out). The test plays the instrument at the far end of that port with the bytes the driver
 * parses or sends: GPS, heading and attitude sentences in, a position telegram out, and no
 * transceiver command at all while no security key is present.
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using Devices;
    using Devices.Attitude;
    using Ixmebex;
    using Ixmebex.Communication;
    using Ixmebex.DeviceManager;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.ReportsInterface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Devices.Transceivers.RangingDisseminator;
    using Ixmebex.Helpers;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.UID;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class DriverTests
    {
        private static TimeProvider s_TimeProvider;
        private static CommunicationFactory s_Comms;

        /// <summary>
        /// The device manager's constructor: time provider, ranging disseminator, then the
        /// communication factory with its UDP controller.
        /// </summary>
        [ClassInitialize]
        public static void StartAsDeviceManager(TestContext context)
        {
            s_TimeProvider = new TimeProvider();
            RangingDisseminator.Initialise(s_TimeProvider);
            s_Comms = new CommunicationFactory(s_TimeProvider, ProductSettings.IsRanger2MiniWithESH());
            s_Comms.AddController(ControllerType.Secondary, new DeviceUID());
        }

        [ClassCleanup]
        public static void CloseComms()
        {
            s_Comms.Close();
        }

        [TestMethod]
        public void GpsDevicePublishesPositionsFromGgaAndGllSentences()
        {
            using (Instrument gga = new Instrument())
            using (Instrument gll = new Instrument())
            {
                Device ggaDevice = Create(new _GPS(), typeof(Ixmebex.Devices.GPGGA), gga);
                Device gllDevice = Create(new _GPS(), typeof(Ixmebex.DeviceManager.GPSInterface.GPGLL), gll);
                Received ggaSeen = Subscribe(ggaDevice);
                Received gllSeen = Subscribe(gllDevice);
                try
                {
                    // A present checksum that fails is refused with an event; the good sentence follows.
                    gga.Send("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*46\r\n");
                    gga.Send("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\r\n");
                    gll.Send(Nmea("$GPGLL,4916.45,N,12311.12,W,225444,A,A") + "\r\n");

                    IGPSLatLongObs fix = ggaSeen.WaitFor<IGPSLatLongObs>(1).Single();
                    Assert.AreEqual(48.1173, fix.Latitude, 1e-9);
                    Assert.AreEqual(11.0 + 31.0 / 60.0, fix.Longitude, 1e-9);
                    Assert.AreEqual(545.4, fix.Altitude, 1e-9);
                    Assert.AreEqual(8, fix.Satellites);
                    Assert.AreEqual(GPSFixQuality.GPS, fix.Quality);
                    Assert.IsTrue(fix.LatitudeValid && fix.LongitudeValid);
                    Assert.AreEqual(ggaDevice.UID, fix.SourceUID);
                    Assert.IsTrue(ggaSeen.Events.Contains((int)DeviceEvents.EVENT_NMEA_CHECKSUM_FAIL));

                    ILatLongObs gllFix = gllSeen.WaitFor<IGPSLatLongObs>(1).Single();
                    Assert.AreEqual(49.0 + 16.45 / 60.0, gllFix.Latitude, 1e-9);
                    Assert.AreEqual(-(123.0 + 11.12 / 60.0), gllFix.Longitude, 1e-9);
                }
                finally
                {
                    Remove(ggaDevice, gga);
                    Remove(gllDevice, gll);
                }
            }
        }

        [TestMethod]
        public void GllSentenceWithInvalidFixOrBadChecksumPublishesNoPosition()
        {
            using (Instrument gll = new Instrument())
            {
                Device gllDevice = Create(new _GPS(), typeof(Ixmebex.DeviceManager.GPSInterface.GPGLL), gll);
                Received gllSeen = Subscribe(gllDevice);
                try
                {
                    // Status V marks the fix invalid; the second line is the good one with a digit
                    // changed on the link, so its checksum no longer fits.
                    string sGood = Nmea("$GPGLL,4916.45,N,12311.12,W,225444,A,A");
                    gll.Send(Nmea("$GPGLL,5000.00,N,00100.00,E,225443,V,N") + "\r\n" + sGood.Replace("4916.45", "4916.46") + "\r\n" + sGood + "\r\n");

                    ILatLongObs gllFix = gllSeen.WaitFor<IGPSLatLongObs>(1).Single();
                    Assert.AreEqual(49.0 + 16.45 / 60.0, gllFix.Latitude, 1e-9);
                }
                finally
                {
                    Remove(gllDevice, gll);
                }
            }
        }

        [TestMethod]
        public void SsbTelegramWithInvalidStatusPublishesNoPosition()
        {
            using (Instrument ssb = new Instrument())
            {
                Device ssbDevice = Create(new _GPS(), typeof(Ixmebex.DeviceManager.GPSInterface.SSB), ssb);
                Received ssbSeen = Subscribe(ssbDevice);
                try
                {
                    // Status V marks the first position not valid; the second, status A, is good.
                    ssb.Send("$PSIMSSB,123455.000,B01,V,,C,N,M,0.9,0.1,100.0,5.0,N,,*00\r\n" +
                             "$PSIMSSB,123456.000,B01,A,,C,N,M,0.5,0.2,120.5,2.0,N,,*00\r\n");

                    ILatLongObs fix = ssbSeen.WaitFor<ILatLongObs>(1).Single();
                    Assert.AreEqual(0.5 * 180.0 / Math.PI, fix.Latitude, 1e-9);
                }
                finally
                {
                    Remove(ssbDevice, ssb);
                }
            }
        }

        [TestMethod]
        public void HeadingAndAttitudeDecodersPublishTheirValues()
        {
            using (Instrument gyro = new Instrument())
            using (Instrument motion = new Instrument())
            {
                Device heading = Create(new _Heading(), typeof(NMEA), gyro);
                // Without a security key the attitude types offered are the suite's own, so the
                // attitude sensor is a SON2; third-party decoders such as TSS1 stay unoffered.
                _Attitude attitudePlugin = new _Attitude();
                Type[] attitudeTypes = attitudePlugin.GetAvailablePluginTypes(true);
                CollectionAssert.DoesNotContain(attitudeTypes, typeof(Devices.Attitude.TSS.TSS1));
                CollectionAssert.Contains(attitudeTypes, typeof(SON2));
                Device attitude = Create(attitudePlugin, typeof(SON2), motion);
                Received headings = Subscribe(heading);
                Received attitudes = Subscribe(attitude);
                try
                {
                    // A magnetic heading is not published; the true heading is.
                    gyro.Send(Nmea("$HCHDM,98.7,M") + "\r\n" + Nmea("$HEHDT,123.4,T") + "\r\n");
                    motion.Send(":123456789 001234-002345 123456 12A\r\n");

                    IHeadingObs hdt = headings.WaitFor<IHeadingObs>(1).Single();
                    Assert.AreEqual(123.4, hdt.Heading, 1e-9);
                    Assert.AreEqual(HeadingType.Gyro, hdt.HeadingType);

                    IPitchRollHeadingObs prh = attitudes.WaitFor<IPitchRollHeadingObs>(1).Single();
                    Assert.AreEqual(1.234, prh.Roll, 1e-9);
                    Assert.AreEqual(-2.345, prh.Pitch, 1e-9);
                    Assert.AreEqual(123.456, prh.Heading, 1e-9);
                }
                finally
                {
                    Remove(heading, gyro);
                    Remove(attitude, motion);
                }
            }
        }

        [TestMethod]
        public void GgaOutputReportWritesTheSentenceForAPosition()
        {
            using (Instrument receiver = new Instrument())
            {
                _Reports reports = new _Reports();
                Type ggaReport = reports.GetAvailablePluginTypes().Single(t => t.Name == "Report_GGA");
                Device device = Create(reports, ggaReport, receiver);
                IReport report = (IReport)device;
                try
                {
                    // The reference frames add every trackable item; the operator gives it an index.
                    SurfaceVesselReferenceFrameUID vessel = new SurfaceVesselReferenceFrameUID();
                    SurfaceVesselReferenceFrameUID other = new SurfaceVesselReferenceFrameUID();
                    report.AddReferences(new ReferenceFrameUID[] { vessel, other });
                    report.SetIndex(vessel, 7);

                    // As the filter manager hands positions on: the vessel without an index first.
                    report.NewUpdateHandler(Position(device.UID, other, 1.0, 2.0));
                    report.NewUpdateHandler(Position(device.UID, vessel, 48.1173, -(11.0 + 31.0 / 60.0)));

                    string sentence = receiver.Receive();
                    string[] fields = sentence.TrimEnd('\r', '\n').Split(',');
                    Assert.AreEqual("$GPGGA", fields[0]);
                    StringAssert.Matches(fields[1], new System.Text.RegularExpressions.Regex(@"^\d{6}\.\d{3}$"));
                    CollectionAssert.AreEqual(new[] { "4807.03800", "N", "01131.00000", "W", "2", "00", "0.5", "12.500", "M", "0.0", "M", "0.0" },
                                              fields.Skip(2).Take(12).ToArray());
                    Assert.AreEqual("0007", fields[14].Substring(0, 4));
                    Assert.IsTrue(sentence.EndsWith("\r\n"));
                    Assert.IsTrue(DataFormatters.CheckNMEAChecksum(sentence, fields[14].Substring(5, 2)));
                    Assert.IsNull(receiver.Receive(1500), "a vessel with no index is not reported");
                }
                finally
                {
                    Remove(device, receiver);
                }
            }
        }

        // With an SD scale factor of 2 and one repeat, the repeat carries the same HDOP as the
        // first sentence (SD 0.5 sent as 1.0), not the stored SD scaled a second time.
        [TestMethod]
        public void GgaRepeatCarriesTheSDScaledOnce()
        {
            using (Instrument receiver = new Instrument())
            {
                _Reports reports = new _Reports();
                Device device = Create(reports, reports.GetAvailablePluginTypes().Single(t => t.Name == "Report_GGA"), receiver);
                IReport report = (IReport)device;
                try
                {
                    SurfaceVesselReferenceFrameUID vessel = new SurfaceVesselReferenceFrameUID();
                    report.AddReferences(new ReferenceFrameUID[] { vessel });
                    report.SetIndex(vessel, 7);
                    report.SDScaleFactor = 2.0;
                    report.TelegramCount = 1;
                    report.NewUpdateHandler(Position(device.UID, vessel, 48.1173, -(11.0 + 31.0 / 60.0), 1));

                    Assert.AreEqual("1.0", receiver.Receive().Split(',')[8]);
                    string repeat = receiver.Receive();
                    Assert.IsNotNull(repeat, "the repeat is sent");
                    Assert.AreEqual("1.0", repeat.Split(',')[8]);
                }
                finally
                {
                    Remove(device, receiver);
                }
            }
        }

        // A beacon reported north up goes out with the north data form (1) and one reported bow up
        // with the lubber-line form (0), in the data-form byte that follows the five header bytes
        // and the index, diagnostics, identifier, type and dynamics bytes.
        [TestMethod]
        public void Hpr418dBeaconTelegramCarriesTheDataFormOfItsOrientation()
        {
            using (Instrument receiver = new Instrument())
            {
                Device device = Create(new _Reports(), typeof(Ixmebex.Reports.REPORT_HPR418D), receiver);
                IReport report = (IReport)device;
                try
                {
                    BeaconDeviceUID beacon = new BeaconDeviceUID();
                    report.AddReferences(new ReferenceFrameUID[] { beacon });
                    report.SetIndex(beacon, 101);
                    foreach (ReportOrientation orientation in new[] { ReportOrientation.NorthUp, ReportOrientation.BowUp })
                    {
                        report.SetOrientation(beacon, orientation);
                        GridPositionObs grid = new GridPositionObs { TimeStamp = PCInstrumentTime.Now, X = 3.0, Y = 4.0, Z = -12.0, HorizontalPositionSD = 0.5 };
                        report.NewUpdateHandler(new ReportPosition(device.UID, beacon, new ShipReferenceFrameUID(), orientation, grid, null, null, null, false, null,
                                                                   false, double.NaN, double.NaN, double.NaN, double.NaN, "Beacon", new List<ReferenceFrameUID>(), false, false, true,
                                                                   TimeSpan.FromSeconds(10), 0.0, double.NaN, double.NaN, double.NaN, false));
                        Assert.AreEqual(orientation == ReportOrientation.NorthUp ? 1 : 0, receiver.Receive()[11], orientation.ToString());
                    }
                }
                finally
                {
                    Remove(device, receiver);
                }
            }
        }

        // A truncated PSONSS line (velocity only a sign) does not cost the good line that arrives
        // with it.
        [TestMethod]
        public void SoundSpeedTruncatedPsonssLineKeepsTheNextLine()
        {
            using (Instrument probe = new Instrument())
            {
                Device sv = Create(new _SoundSpeed(), typeof(SoundSpeed), probe);
                Received speeds = Subscribe(sv);
                try
                {
                    probe.Send("$PSONSS,12.5,-\r\n$PSONSS,12.5,1498.3\r\n");

                    ISoundSpeedObs speed = speeds.WaitFor<ISoundSpeedObs>(1).Single();
                    Assert.AreEqual(1498.3, speed.Speed, 1e-9);
                }
                finally
                {
                    Remove(sv, probe);
                }
            }
        }

        // Two SON2 telegrams arriving in one block give two attitude observations, not just the
        // last one.
        [TestMethod]
        public void ScoutAhrsPublishesEveryTelegramOfABlock()
        {
            using (Instrument ahrs = new Instrument())
            {
                Device scout = Create(new _Scout(), typeof(ScoutAHRS), ahrs);
                Received attitudes = Subscribe(scout);
                try
                {
                    ahrs.Send(":123456789 001234-002345 123456 12A\r\n:123456889 001000-002000 100000 12A\r\n");

                    List<IPitchRollHeadingObs> prh = attitudes.WaitFor<IPitchRollHeadingObs>(2);
                    Assert.AreEqual(2, prh.Count);
                    Assert.AreEqual(1.234, prh[0].Roll, 1e-9);
                    Assert.AreEqual(1.0, prh[1].Roll, 1e-9);
                }
                finally
                {
                    Remove(scout, ahrs);
                }
            }
        }

        // Asked for its default settings before its driver type is set, the Scout gives none, as
        // the other plug-in devices do, instead of throwing.
        [TestMethod]
        public void ScoutAhrsWithoutDriverTypeGivesNoDefaultSettings()
        {
            _Scout plugin = new _Scout();
            Device scout = (Device)plugin.GetInterface(plugin.CreateInstance());
            Assert.IsNull(scout.GetDefaultProperties<DeviceProperties>());
        }

        [TestMethod]
        public void TransceiverWithoutSecurityKeySendsNothing()
        {
            Assert.IsFalse(ProductSettings.IsDongleValid);
            using (Instrument wand = new Instrument())
            {
                // Without a key the only transceiver offered is the iWAND, a Type IV unit.
                _Transceiver transceivers = new _Transceiver();
                CollectionAssert.AreEqual(new[] { typeof(iWAND) }, transceivers.GetAvailablePluginTypes());
                TransceiverImpl transceiver = (TransceiverImpl)Create(transceivers, typeof(iWAND), wand);
                try
                {
                    // The fixed-status request the wand is identified with: refused before any byte goes out.
                    List<Command> commands = new List<Command> { new TypeIVCommandSet.FS_Command(transceiver, null, true, 1, 200) };
                    Assert.IsFalse(transceiver.ExecuteCommands(commands, false));

                    DataBuffer reply;
                    transceiver.TransmitReceive("FS\r\n", 200, 0, out reply, 0, false, InstrumentTime.MinValue);
                    Assert.IsNull(reply);
                    Assert.IsFalse(transceiver.IsInitialised);
                    Assert.IsNull(wand.Receive(1500), "nothing reaches the transceiver");
                }
                finally
                {
                    Remove(transceiver, wand);
                }
            }
        }

        /// <summary>
        /// CreateDevice(Type, CreateNewDeviceInformation, name) of the device manager: the container
        /// creates the instance, it gets the time provider, its type, then its port.
        /// </summary>
        private static Device Create(FusionPlugin container, Type driverType, Instrument instrument)
        {
            DeviceUID uid = container.CreateInstance();
            Device device = (Device)container.GetInterface(uid);
            device.TimeProvider = s_TimeProvider;
            Assert.IsTrue(device.SetDeviceType(driverType));
            Assert.AreEqual(driverType, device.DeviceType);
            ICommunicationDevice port = s_Comms.GetDeviceAddRef(instrument.PortName, device.HighPriorityComms);
            Assert.IsTrue(device.SetCommsInterface(port, PortAllocation.Primary));
            return device;
        }

        private static void Remove(Device device, Instrument instrument)
        {
            device.ShutDown();
            device.SetCommsInterface(null, PortAllocation.Primary);
            s_Comms.ReleaseDevice(instrument.PortName);
        }

        private static Received Subscribe(Device device)
        {
            Received received = new Received();
            Assert.IsTrue(device.SubscribeTo_DeviceObservations(received.Handler, 0));
            device.SubscribeTo_DeviceEvents(received.Handler, 0);
            return received;
        }

        private static ReportPosition Position(DeviceUID report, ReferenceFrameUID vessel, double dLatitude, double dLongitude, double dRepeatSeconds = 10)
        {
            GridPositionObs grid = new GridPositionObs { TimeStamp = PCInstrumentTime.Now, HorizontalPositionSD = 0.5 };
            LatLongObs latLong = new LatLongObs { Latitude = dLatitude, Longitude = dLongitude, Altitude = 12.5, AltitudeValid = true, TimeStamp = PCInstrumentTime.Now };
            return new ReportPosition(report, vessel, WorldReferenceFrameUID.WorldUID, ReportOrientation.NorthUp, grid, null, null, null, true, latLong,
                                      false, double.NaN, double.NaN, double.NaN, double.NaN, "Vessel", new List<ReferenceFrameUID>(), false, false, true,
                                      TimeSpan.FromSeconds(dRepeatSeconds), 0.0, double.NaN, double.NaN, double.NaN, false);
        }

        internal static string Nmea(string sSentence)
        {
            return sSentence + DataFormatters.GetNMEAChecksumString(sSentence);
        }

        /// <summary>
        /// The instrument's end of a UDP link on 127.0.0.1; PortName is the device's side of it.
        /// </summary>
        internal sealed class Instrument : IDisposable
        {
            private readonly UdpClient m_Socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            private readonly int m_nDevicePort;

            public Instrument()
            {
                using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    m_nDevicePort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
                }
                PortName = EthernetHelpers.FormatUDPSettings(UDPTransferMode.Unicast, "127.0.0.1", ((IPEndPoint)m_Socket.Client.LocalEndPoint).Port,
                                                             UDPTransferMode.Unicast, "127.0.0.1", m_nDevicePort);
            }

            public string PortName { get; private set; }

            public void Send(string sText)
            {
                Send(Encoding.ASCII.GetBytes(sText));
            }

            public void Send(byte[] bytes)
            {
                m_Socket.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, m_nDevicePort));
            }

            /// <summary>
            /// Polls for a datagram: a blocking receive with a timeout was seen under Mono to wait
            /// far past its timeout in a busy process.
            /// </summary>
            public string Receive(int nTimeoutMs = 5000)
            {
                if (!SpinWait.SpinUntil(() => m_Socket.Available > 0, nTimeoutMs))
                {
                    return null;
                }
                IPEndPoint from = null;
                return Encoding.ASCII.GetString(m_Socket.Receive(ref from));
            }

            public void Dispose()
            {
                m_Socket.Close();
            }
        }

        internal sealed class Received
        {
            private readonly List<IDataItem> m_Items = new List<IDataItem>();
            public readonly List<int> Events = new List<int>();

            public void Handler(object sender, IList<EventArgs> args)
            {
                lock (m_Items)
                {
                    foreach (EventArgs e in args)
                    {
                        if (e is DeviceObservationEventArgs)
                        {
                            m_Items.AddRange(((DeviceObservationEventArgs)e).DeviceObservations);
                        }
                        else if (e is DeviceEventEventArgs)
                        {
                            Events.Add(((DeviceEventEventArgs)e).EventID);
                        }
                    }
                }
            }

            public List<T> WaitFor<T>(int nCount)
            {
                SpinWait.SpinUntil(() => { lock (m_Items) return m_Items.OfType<T>().Count() >= nCount; }, 5000);
                Thread.Sleep(300);
                lock (m_Items)
                {
                    return m_Items.OfType<T>().ToList();
                }
            }
        }
    }
}
