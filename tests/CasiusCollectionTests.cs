/*
 * Casius data collection and export (job M13 and issue "Calibration tool v5, Casius data collection
 * and export"): CasiusExport2 builds its .cas2 file from a logger over SQLite. A LoggerCore over a
 * new SQLite repository (as the system manager makes one) holds the USBL ranges, GNSS fixes,
 * attitudes and tracker beacon estimates of a calibration made from a known truth, each logged
 * against its record time; a reference-frame manager holds the transceiver, beacon, GNSS and
 * attitude frames. The exported file holds each recorded line's ranges, fixes and attitudes at
 * their record times and the instruments where their frames put them, and solves in the v6 tool's
 * engine to that truth. The calibration window's export (CASIUS_MainForm, job M13: its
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
        private LoggerCore NewLoggingCore(CommonTime opened)
        {
            var core = new LoggerCore();
            IRepositoryDetails rep = new RepositoryDetails("Job", "Job_1", m_Folder, eLogType.eDataLog, eRepositoryType.SQLite) { Index = 1 };
            Assert.IsTrue(new RepositoryAdmin(eRepositoryType.SQLite).CreateRepositoryFile(rep, true), "repository created");
            ILoggerRepository repository = core.LoggerInterface.LoggerRepositoryInterface;
            Assert.IsTrue(repository.AddRepository(rep, false));
            rep.DTOpened = opened;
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

        private static Mock<ITracker> NewTracker(ReferenceFrameManager rfm, GeodesyManager geodesy, double surfaceSoundSpeed = 1501.0, double averageSoundSpeed = 1492.0)
        {
            var environment = new Mock<IEnvironmentalManager> { DefaultValue = DefaultValue.Mock };
            environment.Setup(m => m.SurfaceSoundSpeed).Returns(1500.0);
            environment.Setup(m => m.MeanSoundSpeed).Returns(1490.0);
            environment.Setup(m => m.GetSV(It.IsAny<double>())).Returns(surfaceSoundSpeed);
            environment.Setup(m => m.GetAverageSVForRange(It.IsAny<double>(), It.IsAny<double>())).Returns(averageSoundSpeed);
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

        /// <summary>
        /// The records of a calibration made from a known truth (037's TestCase1.cas2: two lines
        /// of pings from one transceiver to one beacon, with GNSS fixes and attitudes) are logged
        /// into a SQLite log as the observations they were made from, each against its record
        /// time, and the tracker's sprint-filter (4) and Kalman (2) estimates of the beacon beside
        /// them; the instruments stand in the job's frame tree where the file puts them. The two
        /// lines are recorded as legs and CasiusExport2 writes its .cas2 from the log: each line's
        /// ranges, fixes and attitudes come back with their record times, the instruments as
        /// their frames place them, and the file solves in the v6 tool's engine (below its WPF
        /// window) to the truth it was made from.
        /// </summary>
        [TestMethod]
        public void CasiusExport2_FileFromALoggerOverSqlite_SolvesToTheTruthOfTheLoggedRecords()
        {
            Casius2XMLFile truth = Casius2XMLFile.Load(Path.Combine(Path.GetDirectoryName(typeof(CasiusCollectionTests).Assembly.Location), "TestCase1.cas2"));
            CommonTime start = truth.DataSets[0].StartTime;
            LoggerCore core = NewLoggingCore(new CommonTime(start.Ticks - TimeSpan.TicksPerMinute));
            ILogger logger = core.LoggerInterface;
            Mock<IDeviceProvider> provider;
            ReferenceFrameManager rfm = NewJob(out provider);
            ReferenceFrameUID world = rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
            ReferenceFrameUID vessel = rfm.GetAllReferenceFrames().First(uid => uid is ShipReferenceFrameUID);
            var tcvr = (DeviceUID)rfm.Create(vessel, typeof(TransceiverDeviceUID));
            var beacon = (DeviceUID)rfm.Create(world, typeof(BeaconDeviceUID));
            var gps = (DeviceUID)rfm.Create(vessel, typeof(PositionDeviceUID));
            var attitude = (DeviceUID)rfm.Create(vessel, typeof(PitchRollDeviceUID));
            rfm.GetReferenceFrame(tcvr).SetName("Hull USBL");
            rfm.GetReferenceFrame(tcvr).SetDistanceFromParent(0.0, 0.0, -truth.Transceivers[0].DepthOffset);
            var geodesy = new GeodesyManager(null);
            geodesy.SetUTMZoneAndConvergence("30U", 0.0);
            double northing, easting;
            Assert.IsTrue(geodesy.ConvertLatLongToUTMUsingCurrentUTMZone(truth.Beacons[0].Latitude, truth.Beacons[0].Longitude, out northing, out easting));
            rfm.GetReferenceFrame(beacon).SetDistanceFromParent(easting, northing, -truth.Beacons[0].Depth);

            var items = new List<ILoggerDataItem>();
            foreach (Casius2XMLFileDataSet line in truth.DataSets)
            {
                foreach (Casius2XMLFileAcousticRecord r in line.AcousticDataList)
                {
                    var range = new RangeObs(TimeSpan.FromTicks((long)(r.TravelTimeMs * TimeSpan.TicksPerMillisecond)), true, r.SNR, r.SL, r.XC, TimeSpan.FromTicks((long)(r.SigmaTT * TimeSpan.TicksPerMillisecond)),
                                             tcvr, TimeSpan.Zero, beacon, TimeSpan.Zero, 0);
                    var vector = new USBLVectorObs(new USBLVectorObsUID(), tcvr, null, null, new InstrumentTime(r.Time.Ticks, 1), r.Jx, r.Jy, r.Jz, true, true, true, 21000.0, r.SigmaUSBL, 8, r.QjSum);
                    items.Add(new LoggerDataItem(new USBLRangeObs(new USBLRangeObsUID(), tcvr, null, null, new InstrumentTime(r.Time.Ticks, 1), range, vector, 0.0, 0.0, 0), r.Time));
                }
                foreach (Casius2XMLFileGNSSRecord g in line.GNSSDataList)
                {
                    var fix = new GPSLatLongObs(new GPSLatLongObsUID(), gps, null, null, new InstrumentTime(g.Time.Ticks, 1), g.Latitude, true, g.Longitude, true, g.Altitude, true, GPSFixQuality.DGPS, 0.9, 9, g.GNSSTime);
                    fix.GeoidalSeparation = g.GeoidalSeparation;
                    items.Add(new LoggerDataItem(fix, g.Time));
                }
                foreach (Casius2XMLFileAHRSRecord a in line.AHRSDataList)
                {
                    items.Add(new LoggerDataItem(new PitchRollHeadingObs(new PitchRollHeadingObsUID(), attitude, null, null, new InstrumentTime(a.Time.Ticks, 1), a.Pitch, true, a.Roll, true, a.Heading, true), a.Time));
                }
                // The tracker's sprint-filter (4) and Kalman (2) estimates of the beacon.
                foreach (long filter in new[] { 4L, 2L })
                {
                    var estimate = new GridPositionObs(new GridPositionObsUID(), beacon, null, null, new InstrumentTime(line.StartTime.Ticks, 1), easting + filter, true, northing, true, -truth.Beacons[0].Depth, true);
                    estimate.FilterUID = new DataObjectUID(filter);
                    items.Add(new LoggerDataItem(estimate, line.StartTime));
                }
            }
            logger.Log(items);
            WaitForWrites();

            string sFile = Path.Combine(m_Folder, "HULL0120_1000.CAS2");
            var legs = truth.DataSets.Select(d => (IFromToDateTime)new FromToDateTime(true, d.StartTime, d.EndTime, "")).ToList();
            CasiusExport2.GenerateCasiusXMLFile(logger, NewTracker(rfm, geodesy, 1500.0, 1500.0).Object, provider.Object, sFile, tcvr, beacon, gps, attitude, attitude, legs);
            core.Close();

            Casius2XMLFile file = Casius2XMLFile.Load(sFile);
            Assert.IsNotNull(file, "the exported file loads");
            CollectionAssert.AreEqual(new[] { "Casius Data 1", "Casius Data 2" }, file.DataSets.Select(d => d.SeriesName).ToArray());
            for (int i = 0; i < truth.DataSets.Count; i++)
            {
                Casius2XMLFileDataSet logged = truth.DataSets[i], exported = file.DataSets[i];
                CollectionAssert.AreEqual(logged.AcousticDataList.Select(r => r.Time.Ticks).ToArray(), exported.AcousticDataList.Select(r => r.Time.Ticks).ToArray(), "the line's ranges, at their record times");
                CollectionAssert.AreEqual(logged.GNSSDataList.Select(r => r.Time.Ticks).ToArray(), exported.GNSSDataList.OrderBy(r => r.Time.Ticks).Select(r => r.Time.Ticks).ToArray(), "the line's GNSS fixes, at their record times");
                CollectionAssert.AreEqual(logged.AHRSDataList.Select(r => r.Time.Ticks).ToArray(), exported.AHRSDataList.OrderBy(r => r.Time.Ticks).Select(r => r.Time.Ticks).ToArray(), "the line's attitudes, at their record times");
                Assert.IsTrue(exported.AcousticDataList.All(r => r.Node2Uid == tcvr.Value && r.Node3Uid == beacon.Value));
            }
            Assert.AreEqual("Hull USBL", file.Transceivers.Single().Name);
            Assert.AreEqual(truth.Transceivers[0].DepthOffset, file.Transceivers.Single().Depth, 1e-9, "the frame's Z is height, the file's depth is down");
            Assert.AreEqual(gps.Value, file.GNSSs.Single().UID);
            Assert.AreEqual(attitude.Value, file.AHRSs.Single().UID);
            Assert.AreEqual(beacon.Value, file.Beacons.Single().UID);
            Assert.AreEqual(truth.Beacons[0].Latitude, file.Beacons[0].Latitude, 1e-7, "the beacon at its frame's place");
            Assert.AreEqual(truth.Beacons[0].Depth, file.Beacons[0].Depth, 1e-9, "depth positive down");

            // Solved as 037 solves the file the records came from, the export gives its truth.
            var settings = new CASIUS6.EngineSettings { m_use_priors = false, m_Mode = CASIUS6.EngMode.Calibration, m_two_step = true, m_refraction_correct = false, m_Conv_Threshold = 0.00001 };
            var selection = new CASIUS6.DataSelection(new List<long> { beacon.Value }, attitude.Value, attitude.Value, gps.Value, new List<long> { tcvr.Value }, new[] { 0, 1 });
            List<CASIUS6.DataSet> sets;
            CASIUS6.Xstate first;
            CASIUS6.Xstate solved = CASIUS6.Calibration.CasiusProcess(file, settings, selection, out sets, out first);
            Assert.IsNotNull(solved, "the file solves");
            Assert.AreEqual(51.330641, solved.m_BPosLLH[0, 0], 1e-6);
            Assert.AreEqual(-0.83569, solved.m_BPosLLH[1, 0], 1e-6);
            Assert.AreEqual(-2465, solved.m_BPosLLH[2, 0], 0.01);
            Assert.AreEqual(1500, solved.m_SoS, 0.01);
        }

        [TestMethod]
        public void ProcessExportsTheSavedLegsAndOpensTheV5ToolOnThem()
        {
            LoggerCore core = NewLoggingCore(At(-60));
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
