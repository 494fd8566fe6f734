/*
 * Casius data collection and export (job M13 and issue "Calibration tool v5, Casius data collection
 * and export"): CasiusExport2 builds its .cas2 file from a logger over SQLite. A LoggerCore over a
 * new SQLite repository (as the system manager makes one) holds logged USBL ranges, GNSS fixes,
 * attitudes and the tracker's beacon position estimates; a reference-frame manager holds the
 * transceiver, beacon, GNSS and attitude frames. The exported file loads back with the ranges of
 * the used leg only, the instruments, the sound speed and the chosen beacon and any other ranged in
 * that leg, placed at their surveyed positions. (The logger's SQLite reads drop the GNSS fixes, the
 * record times and the filter UIDs, so those parts are not checked here.) The calibration window's export (CASIUS_MainForm, job M13: its
 * Process button runs CasiusExport over the saved legs, then opens the v5 tool on the .cas file)
 * writes the legs' CASIUS acoustic and GNSS records, which the v5 tool lists on opening and then,
 * with no security key, refuses to solve. The window itself cannot load under Mono (it holds the
 * WPF v6 window and ElementHost device combos as fields), so its export and Process steps are run
 * here as its phases run them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.GZip;
using Ixmebex.Casius;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Environmental;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Helper;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.SSProfile;
using Ixmebex.Time;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Timer = System.Windows.Forms.Timer;

namespace Tests
{
    [TestClass]
    public class CasiusCollectionTests
    {
        private static readonly DateTime s_T0 = new DateTime(2024, 5, 1, 12, 0, 0);

        private string m_Folder;

        [TestInitialize]
        public void Setup()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "CasiusCollectionTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
        }

        [TestCleanup]
        public void Cleanup()
        {
            try
            {
                Directory.Delete(m_Folder, true);
            }
            catch (IOException)
            {
            }
        }

        private static CommonTime At(double seconds)
        {
            return new CommonTime(s_T0.AddSeconds(seconds));
        }

        private static InstrumentTime Stamp(double seconds)
        {
            return new InstrumentTime(s_T0.AddSeconds(seconds).Ticks, 1);
        }

        /// <summary>A LoggerCore logging into a new, active SQLite repository.</summary>
        private LoggerCore NewLoggingCore()
        {
            var core = new LoggerCore();
            IRepositoryDetails rep = new RepositoryDetails("Job", "Job_1", m_Folder, eLogType.eDataLog, eRepositoryType.SQLite) { Index = 1 };
            Assert.IsTrue(new RepositoryAdmin(eRepositoryType.SQLite).CreateRepositoryFile(rep, true), "repository created");
            ILoggerRepository repository = core.LoggerInterface.LoggerRepositoryInterface;
            Assert.IsTrue(repository.AddRepository(rep, false));
            rep.DTOpened = At(-60);
            Assert.IsTrue(repository.SetActiveRepository(rep));
            Assert.IsTrue(repository.StartLogging());
            return core;
        }

        /// <summary>
        /// A job's frame tree with device frames made through a mocked device provider that hands
        /// out new device UIDs and named devices.
        /// </summary>
        private static ReferenceFrameManager NewJob(out Mock<IDeviceProvider> provider)
        {
            var tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            var rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            var devices = new Dictionary<DeviceUID, IDevice>();
            provider = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            provider.Setup(p => p.CreateDevice(It.IsAny<Type>(), It.IsAny<string>(), It.IsAny<bool>()))
                .Returns<Type, string, bool>((type, name, subscribe) =>
                {
                    var uid = (DeviceUID)BaseUID.GenerateReferenceFrameUID(type);
                    string sName = name;
                    var device = new Mock<IDevice> { DefaultValue = DefaultValue.Mock };
                    device.Setup(d => d.Name).Returns(() => sName);
                    device.Setup(d => d.SetName(It.IsAny<string>())).Callback<string>(n => sName = n);
                    devices[uid] = device.Object;
                    return uid;
                });
            provider.Setup(p => p.GetDevice(It.IsAny<DeviceUID>()))
                .Returns<DeviceUID>(uid => uid != null && devices.ContainsKey(uid) ? devices[uid] : null);
            rfm.DeviceProviderInterface = provider.Object;
            rfm.New();
            return rfm;
        }

        private static Mock<ITracker> NewTracker(ReferenceFrameManager rfm, GeodesyManager geodesy)
        {
            var environment = new Mock<IEnvironmentalManager> { DefaultValue = DefaultValue.Mock };
            environment.Setup(m => m.SurfaceSoundSpeed).Returns(1500.0);
            environment.Setup(m => m.MeanSoundSpeed).Returns(1490.0);
            environment.Setup(m => m.GetSV(It.IsAny<double>())).Returns(1501.0);
            environment.Setup(m => m.GetAverageSVForRange(It.IsAny<double>(), It.IsAny<double>())).Returns(1492.0);
            environment.Setup(m => m.SoundSpeedProfile).Returns((ISoundSpeedProfile)null);
            var tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.ReferenceFrameManagerInterface).Returns(rfm);
            tracker.Setup(t => t.EnvironmentalManagerInterface).Returns(environment.Object);
            tracker.Setup(t => t.GeodesyManagerInterface).Returns(geodesy);
            return tracker;
        }

        private static void WaitForWrites()
        {
            // The write queue hands the items to the table buffers; each read writes them out first.
            Thread.Sleep(1000);
        }

        [TestMethod]
        public void CasiusExport2_BuildsItsFileFromALoggerOverSqlite()
        {
            LoggerCore core = NewLoggingCore();
            ILogger logger = core.LoggerInterface;
            Mock<IDeviceProvider> provider;
            ReferenceFrameManager rfm = NewJob(out provider);
            ReferenceFrameUID world = rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
            ReferenceFrameUID vessel = rfm.GetAllReferenceFrames().First(uid => uid is ShipReferenceFrameUID);
            var tcvr = (DeviceUID)rfm.Create(vessel, typeof(TransceiverDeviceUID));
            // Two seabed beacons hang from the world at their surveyed positions; only the chosen
            // one and any other ranged in the used leg go into the file.
            var beacon = (DeviceUID)rfm.Create(world, typeof(BeaconDeviceUID));
            var other = (DeviceUID)rfm.Create(world, typeof(BeaconDeviceUID));
            var unused = (DeviceUID)rfm.Create(world, typeof(BeaconDeviceUID));
            var gps = (DeviceUID)rfm.Create(vessel, typeof(PositionDeviceUID));
            var attitude = (DeviceUID)rfm.Create(vessel, typeof(PitchRollDeviceUID));
            rfm.GetReferenceFrame(tcvr).SetName("Hull USBL");
            rfm.GetReferenceFrame(tcvr).SetDistanceFromParent(1.5, -2.0, -4.0);
            rfm.GetReferenceFrame(beacon).SetDistanceFromParent(500100.0, 5700200.0, -1150.0);
            rfm.GetReferenceFrame(other).SetDistanceFromParent(500020.0, 5700000.0, -1200.0);
            rfm.GetReferenceFrame(gps).SetName("Primary GNSS");
            rfm.GetReferenceFrame(gps).SetDistanceFromParent(0.5, 3.0, 12.0);

            var items = new List<ILoggerDataItem>();
            // Ranges at 1..4 s lie in the used leg (0..10 s), to the chosen beacon and then to the
            // other; the one at 20 s, to a third beacon, lies in an unused leg.
            foreach (double t in new[] { 1.0, 2.0, 3.0, 4.0, 20.0 })
            {
                DeviceUID target = t == 20.0 ? unused : (t > 2.0 ? other : beacon);
                var range = new RangeObs(TimeSpan.FromSeconds(1.0 + t / 100.0), true, 120.0, 20.0, 0.0, TimeSpan.FromMilliseconds(10), tcvr, TimeSpan.Zero, target, TimeSpan.FromMilliseconds(20), 0);
                var vector = new USBLVectorObs(new USBLVectorObsUID(), tcvr, null, null, Stamp(t), 0.1, -0.2, 0.9, true, true, true, 21000.0, 0.5, 8, 0.01);
                items.Add(new LoggerDataItem(new USBLRangeObs(new USBLRangeObsUID(), tcvr, null, null, Stamp(t), range, vector, 0.0, 0.0, 0), At(t)));
                items.Add(new LoggerDataItem(new GPSLatLongObs(new GPSLatLongObsUID(), gps, null, null, Stamp(t), 51.5 + t / 1e5, true, -1.25, true, 45.0, true, GPSFixQuality.DGPS, 0.9, 9, s_T0.AddSeconds(t)), At(t)));
                items.Add(new LoggerDataItem(new PitchRollHeadingObs(new PitchRollHeadingObsUID(), attitude, null, null, Stamp(t), 1.0, true, -0.5, true, 90.0 + t, true), At(t)));
            }
            // The tracker's sprint-filter (4) and Kalman (2) estimates of the chosen beacon.
            foreach (var e in new[] { Tuple.Create(2.0, 4L, 500110.0), Tuple.Create(3.0, 2L, 500090.0) })
            {
                var estimate = new GridPositionObs(new GridPositionObsUID(), beacon, null, null, Stamp(e.Item1), e.Item3, true, 5700200.0, true, -1150.0, true);
                estimate.FilterUID = new DataObjectUID(e.Item2);
                items.Add(new LoggerDataItem(estimate, At(e.Item1)));
            }
            logger.Log(items);
            WaitForWrites();

            var geodesy = new GeodesyManager(null);
            geodesy.SetUTMZoneAndConvergence("30U", 0.0);
            Mock<ITracker> tracker = NewTracker(rfm, geodesy);

            string sFile = Path.Combine(m_Folder, "HULL0501_1200.CAS2");
            var legs = new List<IFromToDateTime> { new FromToDateTime(true, At(0), At(10), ""), new FromToDateTime(false, At(15), At(25), "") };
            CasiusExport2.GenerateCasiusXMLFile(logger, tracker.Object, provider.Object, sFile, tcvr, beacon, gps, attitude, attitude, legs);
            core.Close();

            Casius2XMLFile file = Casius2XMLFile.Load(sFile);
            Assert.IsNotNull(file, "the exported file loads");
            Casius2XMLFileDataSet set = file.DataSets.Single();
            Assert.AreEqual("Casius Data 1", set.SeriesName);
            CollectionAssert.AreEqual(new[] { 1010.0, 1020.0, 1030.0, 1040.0 }, set.AcousticDataList.Select(r => Math.Round(r.TravelTimeMs, 3)).ToArray(), "the used leg's ranges, in milliseconds");
            CollectionAssert.AreEqual(new[] { beacon.Value, beacon.Value, other.Value, other.Value }, set.AcousticDataList.Select(r => r.Node3Uid).ToArray());
            Assert.IsTrue(set.AcousticDataList.All(r => r.Node2Uid == tcvr.Value));
            Assert.IsTrue(set.AHRSDataList.Count > 0, "attitudes read back");

            Casius2XMLFileTransceiver transceiver = file.Transceivers.Single();
            Assert.AreEqual(tcvr.Value, transceiver.UID);
            Assert.AreEqual("Hull USBL", transceiver.Name);
            Assert.AreEqual(1.5, transceiver.StarboardOffset, 1e-9);
            Assert.AreEqual(4.0, transceiver.Depth, 1e-9, "the frame's Z is height, the file's depth is down");
            Assert.AreEqual("Primary GNSS", file.GNSSs.Single().Name);
            Assert.AreEqual(attitude.Value, file.AHRSs.Single().UID);
            Assert.AreEqual(1501.0, file.SoundSpeed.SurfaceSoundSpeed);
            Assert.AreEqual(1492.0, file.SoundSpeed.AverageSoundSpeed);

            // The chosen beacon comes first; each is placed at its frame's offset from the world.
            CollectionAssert.AreEqual(new[] { beacon.Value, other.Value }, file.Beacons.Select(b => b.UID).ToArray());
            double lat, lon;
            Assert.IsTrue(geodesy.ConvertUTMtoLatLongUsingCurrentUTMZone(5700200.0, 500100.0, out lat, out lon));
            Assert.AreEqual(lat, file.Beacons[0].Latitude, 1e-9);
            Assert.AreEqual(lon, file.Beacons[0].Longitude, 1e-9);
            Assert.AreEqual(1150.0, file.Beacons[0].Depth, 1e-9, "depth positive down");
            Assert.IsTrue(geodesy.ConvertUTMtoLatLongUsingCurrentUTMZone(5700000.0, 500020.0, out lat, out lon));
            Assert.AreEqual(lat, file.Beacons[1].Latitude, 1e-9);
            Assert.AreEqual(lon, file.Beacons[1].Longitude, 1e-9);
            Assert.AreEqual(1200.0, file.Beacons[1].Depth, 1e-9);
        }

        [TestMethod]
        public void ProcessExportsTheSavedLegsAndOpensTheV5ToolOnThem()
        {
            LoggerCore core = NewLoggingCore();
            ILogger logger = core.LoggerInterface;
            Mock<IDeviceProvider> provider;
            ReferenceFrameManager rfm = NewJob(out provider);
            ReferenceFrameUID world = rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
            ReferenceFrameUID vessel = rfm.GetAllReferenceFrames().First(uid => uid is ShipReferenceFrameUID);
            var tcvr = (DeviceUID)rfm.Create(vessel, typeof(TransceiverDeviceUID));
            var beacon = (DeviceUID)rfm.Create(world, typeof(BeaconDeviceUID));
            var gps = (DeviceUID)rfm.Create(vessel, typeof(PositionDeviceUID));
            var heading = (DeviceUID)rfm.Create(vessel, typeof(HeadingDeviceUID));
            var attitude = (DeviceUID)rfm.Create(vessel, typeof(PitchRollDeviceUID));
            rfm.GetReferenceFrame(tcvr).SetDistanceFromParent(1.5, -2.0, -4.0);
            rfm.GetReferenceFrame(beacon).SetDistanceFromParent(630000.0, 5700000.0, -1100.0);

            // The transceiver's interrogations of the beacon (transceiver, beacon, transceiver, the
            // reply received under its own association) and the GNSS fixes of two saved legs
            // (0..10 s and 30..40 s) and of a leg left unused (15..25 s). The logger reads the
            // CASIUS acoustic records from the ranges and the position records from the fixes.
            var items = new List<ILoggerDataItem>();
            foreach (double t in new[] { 1.0, 2.0, 3.0, 20.0, 31.0, 32.0 })
            {
                var range = new RangeObs(TimeSpan.FromSeconds(1.0 + t / 100.0), true, 120.0, 20.0, 0.0, TimeSpan.FromMilliseconds(10), tcvr, TimeSpan.Zero, beacon, TimeSpan.FromMilliseconds(20), tcvr, TimeSpan.Zero, 0);
                range.Nodes[2].RxAssocID = new AssociationUID((long)(1000 + t));
                var vector = new USBLVectorObs(new USBLVectorObsUID(), tcvr, null, null, Stamp(t), 0.0002, 0.0002, 0.9, true, true, true, 21000.0, 0.5, 8, 0.01);
                items.Add(new LoggerDataItem(new USBLRangeObs(new USBLRangeObsUID(), tcvr, null, null, Stamp(t), range, vector, 0.0, 0.0, 0), At(t)));
                items.Add(new LoggerDataItem(new GPSLatLongObs(new GPSLatLongObsUID(), gps, null, null, Stamp(t), 51.5, true, -1.125 + t / 1e5, true, 45.0, true, GPSFixQuality.DGPS, 0.9, 9, s_T0.AddSeconds(t)), At(t)));
            }
            logger.Log(items);
            WaitForWrites();

            var geodesy = new GeodesyManager(null);
            Mock<ITracker> tracker = NewTracker(rfm, geodesy);
            string sFile = Path.Combine(m_Folder, "HULL0501_1200.cas");
            var legs = new List<IFromToDateTime>
            {
                new FromToDateTime(true, At(0), At(10), ""), new FromToDateTime(false, At(15), At(25), ""), new FromToDateTime(true, At(30), At(40), "")
            };
            // Export phases 1 and 4: the export made and initialised with the window's services,
            // then the .cas file written from the legs.
            var export = new CasiusExport();
            export.Initialize(logger, tracker.Object, provider.Object, null, new TimeProvider());
            export.GenerateCasiusXMLFile(sFile, tcvr, beacon, gps, heading, attitude, legs);
            core.Close();

            var doc = new XmlDocument();
            using (var input = new GZipInputStream(File.OpenRead(sFile)))
            {
                doc.Load(input);
            }
            XmlNodeList sets = doc.SelectNodes("/CASIUSData/DataSets/DataSet");
            Assert.AreEqual(2, sets.Count, "one data set per used leg");
            Assert.AreEqual("Raw", ((XmlElement)sets[0]).GetAttribute("Type"));
            Assert.AreEqual("11", doc.SelectSingleNode("/CASIUSData/Settings/TransceiverIndex").InnerText);
            Assert.AreEqual(4.0, double.Parse(doc.SelectSingleNode("/CASIUSData/Settings/TransceiverDepth").InnerText, System.Globalization.CultureInfo.InvariantCulture), 1e-9);
            // Each record is tagged transceiver (11), beacon (1), transceiver, and its Jx becomes the
            // direction cosine L = Jx * the range-averaged sound speed (0.0002 * 1492).
            var record = (XmlElement)sets[0].SelectSingleNode("AcousticData/AcousticRecord");
            CollectionAssert.AreEqual(new[] { "11", "1", "11" }, new[] { "Node1", "Node2", "Node3" }.Select(n => record[n].InnerText).ToArray());
            Assert.AreEqual(0.2984, double.Parse(record["L"].InnerText, System.Globalization.CultureInfo.InvariantCulture), 1e-6);

            // Phase 5: the v5 tool opened on the exported file, as the Process button opens it.
            int nMessages = 0;
            using (var closer = new Timer { Interval = 300 })
            {
                closer.Tick += (sender, e) =>
                {
                    foreach (Form f in new List<Form>(Application.OpenForms.Cast<Form>()))
                    {
                        if (f.GetType().Name.Contains("MessageBox"))
                        {
                            nMessages++;
                            f.Close();
                        }
                    }
                };
                closer.Start();
                using (var tool = new CASIUS.MainForm(sFile))
                {
                    tool.Show();
                    Application.DoEvents();
                    var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                    var files = (ListView)typeof(CASIUS.MainForm).GetField("FileList", flags).GetValue(tool);
                    CollectionAssert.AreEqual(new[] { "Casius Data 1", "Casius Data 2" }, files.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                    CollectionAssert.AreEqual(new[] { "3", "2" }, files.Items.Cast<ListViewItem>().Select(i => i.SubItems[4].Text).ToArray(), "acoustic records per leg");
                    CollectionAssert.AreEqual(new[] { "3", "2" }, files.Items.Cast<ListViewItem>().Select(i => i.SubItems[5].Text).ToArray(), "GNSS fixes per leg");
                    Assert.IsFalse((bool)typeof(CASIUS.MainForm).GetField("m_bEnableCASIUS", flags).GetValue(tool), "no security key: solving refused");
                    tool.ExitSilently();
                }
            }
            Assert.IsTrue(nMessages >= 1, "the missing key is reported");
        }
    }
}
