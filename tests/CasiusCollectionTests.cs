/*
 * Casius data collection and export: the system manager core is built as the
 * main window builds it, logging to SQLite, with a new job whose ship carries a GNSS and an
 * attitude sensor played on 127.0.0.1 and an iWAND transceiver, each added as the add-device
 * window adds it. With no security key the transceiver never ranges and no beacon can be added to
 * the job, so the transceiver's replies from a beacon the key keeps out are published through the
 * transceiver as its driver publishes them, and the tracker logs them with the live fixes and
 * attitudes. Two legs are recorded as the calibration window's Start, Stop and Save steps record
 * them, and its export phases 1 and 4 write the .cas and .cas2 files; its Process step then opens
 * the v5 tool on the .cas, which lists the legs and, with no key, refuses to solve. The window
 * itself cannot load under Mono (it holds the WPF v6 window and ElementHost device combos as
 * fields), so its steps are run here as they run. The .cas settings carry a known heading
 * correction under its own element, which the v5 tool reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.Casius;
using Ixmebex.Data.Calibration;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Helper;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using CreateNewDeviceInformation = global::DeviceManager.Interface.CreateNewDeviceInformation;
using Timer = System.Windows.Forms.Timer;

namespace Tests
{
    [TestClass]
    public class CasiusCollectionTests
    {
        /// <summary>
        /// The transceiver's replies from the beacon as its driver publishes them (interrogated by
        /// the transceiver, replied to it), each stamped at its time of arrival.
        /// </summary>
        private static void Reply(ITransceiver transceiver, DeviceUID tcvr, DeviceUID beacon, double dTravelTime)
        {
            InstrumentTime arrival = PCInstrumentTime.Now;
            var range = new RangeObs(TimeSpan.FromSeconds(dTravelTime), true, 120.0, 20.0, 0.0, TimeSpan.FromMilliseconds(10), tcvr, TimeSpan.Zero, beacon, TimeSpan.FromMilliseconds(20), tcvr, TimeSpan.Zero, 0);
            var vector = new USBLVectorObs(new USBLVectorObsUID(), tcvr, null, null, arrival, 0.0002, 0.0002, 0.9, true, true, true, 21000.0, 0.5, 8, 0.01);
            transceiver.BroadcastObservations(new DeviceObservationEventArgs(new List<IDataItem> { new USBLRangeObs(new USBLRangeObsUID(), tcvr, null, null, arrival, range, vector, 0.0, 0.0, 0) }));
        }

        [TestMethod]
        public void TwoLegsFromLiveDevices_ExportToCasAndCas2_HoldingTheirRangesFixesAndAttitudes()
        {
            string job = "Casius" + Guid.NewGuid().ToString("N").Substring(0, 8);
            byte[] saved;
            string logFolder;
            SystemManagerCore core = LoggerJobTests.StartOnSqlite(job, out saved, out logFolder);
            var stop = new CancellationTokenSource();
            using (var gnss = new DriverTests.Instrument())
            using (var motion = new DriverTests.Instrument())
            using (var wand = new DriverTests.Instrument())
            {
                Task player = Task.Run(() =>
                {
                    for (int i = 0; !stop.IsCancellationRequested; i++)
                    {
                        gnss.Send(DriverTests.Nmea("$GPGGA," + DateTime.UtcNow.ToString("HHmmss.ff") + ",5119.8385,N,00050.1414,W,2,09,0.9," + (45.0 + i % 10 / 10.0).ToString("0.0", CultureInfo.InvariantCulture) + ",M,47.0,M,,") + "\r\n");
                        motion.Send(":123456789 001234-002345 123456 12A\r\n");
                        Thread.Sleep(100);
                    }
                });
                try
                {
                    ILogger logger = core.LoggerCore.LoggerInterface;
                    ITracker tracker = core.TrackerCore.TrackerInterface;
                    IReferenceFrameManager frames = tracker.ReferenceFrameManagerInterface;
                    IDeviceProvider devices = core.DeviceProviderCore;
                    ReferenceFrameUID ship = frames.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
                    DeviceUID gps = null, attitude = null, tcvr = null;
                    Task add = Task.Run(() =>
                    {
                        gps = (DeviceUID)frames.Create(ship, typeof(PositionDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.Devices.GPGGA), gnss.PortName, "", false));
                        attitude = (DeviceUID)frames.Create(ship, typeof(PitchRollDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.SON2), motion.PortName, "", false));
                        tcvr = (DeviceUID)frames.Create(ship, typeof(TransceiverDeviceUID), new CreateNewDeviceInformation(typeof(iWAND), wand.PortName, "", false));
                    });
                    Assert.IsTrue(add.Wait(20000), "adding the devices hangs");
                    Assert.IsTrue(devices.CheckMaxNbOfBeacons(false), "no key: no beacon can be added");
                    var beacon = new BeaconDeviceUID();
                    var transceiver = (ITransceiver)devices.GetDevice(tcvr);

                    // Two legs: Start, three replies half a second apart, Stop a second later (the
                    // SQLite reads bound a leg to the whole second), Save.
                    var legs = new List<IFromToDateTime>();
                    var calibration = new AssociationUID(UIDType.Instrument);
                    foreach (double leg in new[] { 1.0, 2.0 })
                    {
                        CommonTime from = core.TimeProvider.GetApproximateCommonTime();
                        for (int i = 0; i < 3; i++)
                        {
                            Thread.Sleep(500);
                            Reply(transceiver, tcvr, beacon, leg + i / 100.0);
                        }
                        Thread.Sleep(1000);
                        CommonTime to = core.TimeProvider.GetApproximateCommonTime();
                        logger.Log(new List<ILoggerDataItem>
                        {
                            new LoggerDataItem(new CalibrationEvent(new PhysicalObjectUID(), null, calibration, core.TimeProvider.ConvertToPCInstrumentTime(from), eCalibrationType.CASIUSTimeBracketStart), from),
                            new LoggerDataItem(new CalibrationEvent(new PhysicalObjectUID(), null, calibration, core.TimeProvider.ConvertToPCInstrumentTime(to), eCalibrationType.CASIUSTimeBracketEnd), to)
                        });
                        legs.Add(new FromToDateTime(true, from, to, string.Empty));
                    }
                    Func<int> logged = () => LoggerCoreTests.Read(h => logger.Read(DataItemType.USBLRangeObs, null, null, null, new ReadDataLimits(legs[0].From, legs[1].To), eDataRetrievalMethod.Full, 100, h)).Count;
                    Assert.IsTrue(FormDriver.PumpUntil(() => logged() == 6, 10000), "the replies are logged");

                    // Export phases 1 and 4 of the calibration window.
                    string cas = Path.Combine(logFolder, "HULL_" + job + ".cas");
                    var export = new CasiusExport();
                    export.Initialize(logger, tracker, devices, core.GetEventManager(), core.TimeProvider);
                    export.GenerateCasiusXMLFile(cas, tcvr, beacon, gps, attitude, attitude, legs);
                    // The window names the .cas2 by upper-casing its whole .cas path, which on this
                    // file system names another folder; the file name is upper-cased as it does.
                    string cas2 = Path.Combine(logFolder, Path.GetFileName(cas).ToUpper().Replace(".CAS", ".CAS2"));
                    CasiusExport2.GenerateCasiusXMLFile(logger, tracker, devices, cas2, tcvr, beacon, gps, attitude, attitude, legs);

                    Casius2XMLFile file = Casius2XMLFile.Load(cas2);
                    Assert.IsNotNull(file, "the .cas2 loads");
                    CollectionAssert.AreEqual(new[] { "Casius Data 1", "Casius Data 2" }, file.DataSets.Select(d => d.SeriesName).ToArray());
                    for (int i = 0; i < 2; i++)
                    {
                        Casius2XMLFileDataSet set = file.DataSets[i];
                        // The SQLite read compares a leg's bounds to the whole second.
                        Func<CommonTime, bool> inLeg = t => t.Ticks >= legs[i].From.Ticks - legs[i].From.Ticks % TimeSpan.TicksPerSecond && t <= legs[i].To;
                        Assert.AreEqual(3, set.AcousticDataList.Count(r => inLeg(r.Time)), "the leg's ranges");
                        Assert.IsTrue(set.GNSSDataList.Count >= 5 && set.GNSSDataList.All(r => inLeg(r.Time) && r.UID == gps.Value), "the leg's GNSS fixes");
                        Assert.IsTrue(set.AHRSDataList.Count >= 5 && set.AHRSDataList.All(r => inLeg(r.Time) && r.UID == attitude.Value), "the leg's attitudes");
                    }
                    Assert.AreEqual(gps.Value, file.GNSSs.Single().UID);
                    Assert.AreEqual(attitude.Value, file.AHRSs.Single().UID);
                    Assert.AreEqual(0, file.Beacons.Count, "no key: the job holds no beacon, so the file has none for the v6 tool to solve for");

                    // The Process step: the v5 tool opened on the .cas lists the legs with their
                    // acoustic records and fixes, then refuses to solve.
                    int nMessages = 0;
                    using (var closer = new Timer { Interval = 300 })
                    {
                        closer.Tick += (sender, e) =>
                        {
                            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                            {
                                nMessages++;
                                f.Close();
                            }
                        };
                        closer.Start();
                        using (var tool = new CASIUS.MainForm(cas))
                        {
                            tool.Show();
                            Application.DoEvents();
                            var files = FormDriver.Field<ListView>(tool, "FileList");
                            CollectionAssert.AreEqual(new[] { "Casius Data 1", "Casius Data 2" }, files.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                            CollectionAssert.AreEqual(new[] { "3", "3" }, files.Items.Cast<ListViewItem>().Select(i => i.SubItems[4].Text).ToArray(), "acoustic records per leg");
                            Assert.IsTrue(files.Items.Cast<ListViewItem>().All(i => int.Parse(i.SubItems[5].Text) >= 5), "GNSS fixes per leg");
                            Assert.IsFalse(FormDriver.Field<bool>(tool, "m_bEnableCASIUS"), "no security key: solving refused");
                            tool.ExitSilently();
                        }
                    }
                    Assert.IsTrue(nMessages >= 1, "the missing key is reported");
                }
                finally
                {
                    stop.Cancel();
                    player.Wait();
                    LoggerJobTests.ShutDown(core, job, logFolder, saved);
                }
            }
        }

        [TestMethod]
        public void CasSettings_KnownHeadingCorrection_IsWrittenUnderItsOwnElement()
        {
            var settings = new CasiusXMLFileSettings { KnownHeadingCorrectionDegrees = 1.5, TransceiverToShipPitchCorrectionDegrees = 0.25 };
            System.Xml.XmlElement xml = settings.CreateSettings(new System.Xml.XmlDocument());
            Assert.AreEqual(1.5.ToString(), xml["KnownHeadingCorrection"]?.InnerText);
            Assert.AreEqual(0.25.ToString(), xml.GetElementsByTagName("TransceiverToShipPitchCorrection").Cast<System.Xml.XmlNode>().Single().InnerText);
        }
    }
}
