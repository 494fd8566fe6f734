/*
 * The calibration tool: its V5 log importer splits a log at a three-minute gap, the BoxIn
 * maths recover a beacon position and the sound-velocity scale from ranges computed from a known
 * beacon, and the main window refuses to solve when no security key is present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CASIUS;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class CalibrationToolTests
    {
        const double BeaconE = 1000.0, BeaconN = 2000.0, BeaconDepth = 100.0;
        const double SVTrue = 1500.0, SVCollection = 1480.0;

        /// <summary>One fix: vessel at (e, n) with heading h, ranging the known beacon.</summary>
        static void AddFix(StringBuilder log, DateTime t, double e, double n, double h)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            double dE = BeaconE - e, dN = BeaconN - n;
            double range = Math.Sqrt(dE * dE + dN * dN + BeaconDepth * BeaconDepth);
            double hr = h * Math.PI / 180.0;
            double x = dE * Math.Cos(hr) - dN * Math.Sin(hr);
            double y = dE * Math.Sin(hr) + dN * Math.Cos(hr);
            string time = t.ToString("yyyy/MM/dd HH:mm:ss", c);
            // Measured at the collection sound velocity: the true range scaled by SVCollection/SVTrue.
            log.AppendLine(string.Format(c, "1,11,1,0,0,{0},{1:F3},{2:F3},{3:F3},0,0,{4:F3},0.001,0,0,0,{5:F4}",
                                         time, x, y, BeaconDepth, h, range * SVCollection / SVTrue));
            log.AppendLine(string.Format(c, "11,0,{0},0,0,0,{1:F4},{2:F4}", time, e, n));
        }

        static string LogHeader()
        {
            return "0,0,2024/05/01 10:00:00,m,0,0,Test Vessel\n" +
                   "1,tcvr,beacon,a,b,time,raw_x,raw_y,raw_d,pitch,roll,heading,quality,c,d,e,slant_range\n" +
                   "11,a,time,b,c,d,dgps_east,dgps_north,dgps_height,\n";
        }

        static string WriteTempFile(string sText)
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string file = Path.Combine(folder, "calibration.csv");
            File.WriteAllText(file, sText);
            return file;
        }

        /// <summary>Three circles of 50, 150 and 300 m about the beacon, a fix every 2 s, heading turning seven times as fast as the bearing, so the lever arm is seen from every side.</summary>
        static string WriteCircleLog()
        {
            StringBuilder log = new StringBuilder(LogHeader());
            DateTime t = new DateTime(2024, 5, 1, 10, 0, 0);
            foreach (double radius in new[] { 50.0, 150.0, 300.0 })
            {
                for (int deg = 0; deg < 360; deg += 5)
                {
                    double a = deg * Math.PI / 180.0;
                    AddFix(log, t, BeaconE + radius * Math.Sin(a), BeaconN + radius * Math.Cos(a), (7 * deg + 30) % 360);
                    t = t.AddSeconds(2);
                }
            }
            return WriteTempFile(log.ToString());
        }

        static Settings KnownSettings()
        {
            Settings s = new Settings();
            s.BeaconEastings = BeaconE + 20;
            s.BeaconNorthings = BeaconN - 15;
            s.BeaconDepth = BeaconDepth - 5;
            s.SoundVelocityDuringCollection = SVCollection;
            s.SoundVelocityEstimate = SVCollection;
            s.TurnaroundTime = 0.1;
            s.RangeError = 0.2;
            s.RangeGateError = 5;
            s.BeaconPositionError = 100;
            s.BeaconDepthError = 50;
            s.SoundVelocityError = 100;
            s.TransceiverDepthError = 1;
            s.TransceiverOffsetError = 1;
            s.BoresightAngleLimit = 30;
            s.DepthDifferenceLimit = 5;
            s.AngleGate = 2;
            return s;
        }

        // Loads the circle log, which is one data set, and solves it with the given settings.
        static BoxIn SolveCircle(Settings s)
        {
            V5Importer importer = new V5Importer();
            Assert.IsTrue(importer.Load(WriteCircleLog(), new Transceivers(), new Beacons()));
            Assert.AreEqual(1, importer.Count());
            DataSet set = (DataSet)importer.GetData(0);
            set.ExtractAcousticData(s);
            set.ExtractPositionData(s);

            BoxIn boxIn = new BoxIn();
            Assert.IsTrue(boxIn.InitialiseMaths(new ArrayList { set }, s));
            Assert.IsTrue(boxIn.DoBoxIn());
            return boxIn;
        }

        [TestMethod]
        public void V5Importer_SplitsLogAtThreeMinuteGap()
        {
            StringBuilder log = new StringBuilder(LogHeader());
            DateTime t = new DateTime(2024, 5, 1, 10, 0, 0);
            for (int i = 0; i < 10; i++, t = t.AddSeconds(2)) AddFix(log, t, 900 + i, 1900, 90);
            t = t.AddSeconds(-2).AddMinutes(3);
            DateTime secondStart = t;
            for (int i = 0; i < 12; i++, t = t.AddSeconds(2)) AddFix(log, t, 950 + i, 1950, 90);
            // A gap just under three minutes does not split.
            t = t.AddSeconds(-2).AddSeconds(179);
            for (int i = 0; i < 5; i++, t = t.AddSeconds(2)) AddFix(log, t, 980 + i, 1980, 90);

            V5Importer importer = new V5Importer();
            Assert.IsTrue(importer.TestLine("1,tcvr,beacon,a,b,time,raw_x,raw_y,raw_d,pitch"));
            Assert.IsTrue(importer.Load(WriteTempFile(log.ToString()), new Transceivers(), new Beacons()));

            Assert.AreEqual(2, importer.Count());
            V5DataSet first = (V5DataSet)importer.GetData(0);
            V5DataSet second = (V5DataSet)importer.GetData(1);
            Assert.AreEqual(10, first.fileinfo.AcousticCount);
            Assert.AreEqual(10, first.fileinfo.PositionCount);
            Assert.AreEqual(17, second.fileinfo.AcousticCount);
            Assert.AreEqual(17, second.fileinfo.PositionCount);
            Assert.AreEqual(secondStart, second.fileinfo.StartTime);
            Assert.AreEqual("Test Vessel", second.VesselName);
            Assert.AreEqual("m", first.Units);
        }

        [TestMethod]
        public void BoxIn_RecoversBeaconPositionAndSoundVelocityScale()
        {
            BoxIn boxIn = SolveCircle(KnownSettings());
            Assert.IsTrue(boxIn.HaveBoxInResults());

            Assert.AreEqual(BeaconE, boxIn.ObsResult.BeaconEasting, 0.05);
            Assert.AreEqual(BeaconN, boxIn.ObsResult.BeaconNorthing, 0.05);
            Assert.AreEqual(BeaconDepth, boxIn.ObsResult.BeaconDepth, 0.1);
            Assert.AreEqual(SVTrue / SVCollection, boxIn.ObsResult.SoundVelocity / SVCollection, 1e-4);
            Assert.AreEqual(0.0, boxIn.TransceiverStarboardOffset, 0.05);
            Assert.AreEqual(0.0, boxIn.TransceiverForwardOffset, 0.05);
        }

        // With a tight sound velocity prior the solved velocity's error is that prior, in m/s,
        // times the root of the residual variance factor.
        [TestMethod]
        public void BoxIn_SoundVelocityErrorIsInMetresPerSecond()
        {
            Settings settings = KnownSettings();
            settings.SoundVelocityError = 0.01;
            BoxIn boxIn = SolveCircle(settings);
            Assert.AreEqual(0.01 * Math.Sqrt(boxIn.BoxInResidual), boxIn.ObsError.SoundVelocity, 0.0005 * Math.Sqrt(boxIn.BoxInResidual));
        }

        // An empty DGPS lag box is stored as NaN and, like position extraction, acoustic
        // extraction takes it as no lag, so the solve reaches the settings check and its message.
        [TestMethod]
        public void EmptyDgpsLag_ExtractsAcousticDataAndAsksForTheLag()
        {
            V5Importer importer = new V5Importer();
            Assert.IsTrue(importer.Load(WriteCircleLog(), new Transceivers(), new Beacons()));
            DataSet set = (DataSet)importer.GetData(0);
            Settings settings = KnownSettings();
            settings.DGPS_Lag = Ixmebex.Utilities.GARLATIXUtils.String2Double("");

            set.ExtractAcousticData(settings);

            Assert.AreEqual(set.fileinfo.AcousticCount, set.GetAcousticData().Count);
            CasiusException ex = Assert.ThrowsException<CasiusException>(() => new BoxIn().InitialiseMaths(new ArrayList { set }, settings));
            StringAssert.Contains(ex.Message, "DGPS Lag");
        }

        [TestMethod]
        public void MainForm_RefusesToSolveWithoutSecurityKey()
        {
            int nMessages = 0;
            using (Timer closer = new Timer { Interval = 300 })
            {
                // Closes the tool's message boxes so the test runs unattended.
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

                using (CASIUS.MainForm form = new CASIUS.MainForm(null))
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    typeof(CASIUS.MainForm).GetMethod("do_load_data_file", flags).Invoke(form, new object[] { WriteCircleLog() });
                    ListView files = (ListView)typeof(CASIUS.MainForm).GetField("FileList", flags).GetValue(form);
                    Assert.AreEqual(1, files.Items.Count);

                    bool bSolved = (bool)typeof(CASIUS.MainForm).GetMethod("do_BoxIn", flags).Invoke(form, null);

                    Assert.IsFalse(bSolved);
                    Assert.IsNull(typeof(CASIUS.MainForm).GetField("m_BoxInMaths", flags).GetValue(form));
                    Assert.IsFalse((bool)typeof(CASIUS.MainForm).GetField("m_bEnableCASIUS", flags).GetValue(form));
                    // The "dongle not found" warning at start-up and again at the solve.
                    Assert.AreEqual(2, nMessages);
                    form.ExitSilently();
                }
            }
        }
    }
}
