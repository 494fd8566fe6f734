/*
 * The calibration export file: a .cas2 file written by Casius2XMLFile.Save (gzip XML) loads
 * back through Casius2XMLFile.Load with every instrument, the sound speed and its profile, and a
 * data set with acoustic, GNSS and attitude records equal to what was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.GZip;
using Ixmebex.Casius;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class CasiusTests
    {
        static Casius2XMLFile MakeFile()
        {
            Casius2XMLFile f = new Casius2XMLFile();
            f.SetMiscSettings("Harbour trial, leg 1", "Survey Vessel", "Logger", "6.1.0");
            f.AddBeacon(3001, "Target 1", "Ch 12", 51.330641, -0.83569, 2455.0, 0.1, 0.2);
            f.AddTransceiver(12345, "Hull USBL", "1042", 0.05, -1.0, -0.2, 15.0, 14.5, 0.01, 0.02, 1.3, 0.0, -1.15);
            f.AddGNSS(34567, "Primary GNSS", 1.5, 3.25, 22.0, 0.1, 0.3, true);
            f.AddAHRS(2001, "Gyro", 0.5, -0.25, 1.75, true, false);
            f.AddSoundSpeedData(1495.5, 0.5, 1500.0, 0.1, "Profile");
            f.AddSoundSpeedProfile("CTD cast 3", new List<SoundSpeedRecord>
            {
                new SoundSpeedRecord(0.0, 1495.5), new SoundSpeedRecord(500.0, 1490.25), new SoundSpeedRecord(2500.0, 1502.125)
            });

            CommonTime t0 = new CommonTime(new DateTime(2016, 1, 20, 10, 0, 0, DateTimeKind.Utc).Ticks);
            CommonTime t1 = new CommonTime(t0.Ticks + TimeSpan.TicksPerSecond);
            var acoustic = new List<Casius2XMLFileAcousticRecord>
            {
                new Casius2XMLFileAcousticRecord(t0, 0, 12345, 3001, 3286.6667, 20.0, 0.1, 105.25, -48.5, 2440.0, 0.002, 1.5, 0.8, 24.0, 180.5),
                new Casius2XMLFileAcousticRecord(t1, 0, 12345, 3001, 3287.0123, 20.0, 0.1, 101.0, -45.125, double.NaN, 0.002, 1.25, 0.75, 23.5, 181.0)
            };
            var gnss = new List<Casius2XMLFileGNSSRecord>
            {
                new Casius2XMLFileGNSSRecord(t0, 34567, 51.3301234567891, -0.8361234567891, 45.5, 47.25, 0.7, new DateTime(2016, 1, 20, 10, 0, 0, DateTimeKind.Utc), GPSFixQuality.Unknown),
                new Casius2XMLFileGNSSRecord(t1, 34567, 51.3301334567891, -0.8361334567891, 45.6, 47.25, 0.05, new DateTime(2016, 1, 20, 10, 0, 1, DateTimeKind.Utc), GPSFixQuality.RTKfi)
            };
            var ahrs = new List<Casius2XMLFileAHRSRecord>
            {
                new Casius2XMLFileAHRSRecord(t0, 2001, 1.25, -0.5, 271.125, "Pitch/Roll/Heading"),
                new Casius2XMLFileAHRSRecord(t1, 2001, 1.0, -0.75, 270.75, "Pitch/Roll/Heading")
            };
            f.DataSets.Add(new Casius2XMLFileDataSet("Track line 1", t0, t1, acoustic, gnss, ahrs));
            return f;
        }

        static string Unzip(string sFile)
        {
            using (var s = new GZipInputStream(File.OpenRead(sFile)))
            using (var r = new StreamReader(s))
            {
                return r.ReadToEnd();
            }
        }

        [TestMethod]
        public void Cas2FileSavedLoadsBackEqual()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string first = Path.Combine(folder, "first.cas2");
            string second = Path.Combine(folder, "second.cas2");

            Casius2XMLFile written = MakeFile();
            written.CreateCasiusXMLFile();
            written.Save(first);

            Casius2XMLFile read = Casius2XMLFile.Load(first);
            Assert.IsNotNull(read);

            Assert.AreEqual("Harbour trial, leg 1", read.Settings.Comments);
            Assert.AreEqual("Survey Vessel", read.Settings.VesselName);
            Assert.AreEqual("6.1.0", read.Settings.SystemVersion);

            Assert.AreEqual(1, read.Beacons.Count);
            Casius2XMLFileBeacon b = read.GetBeacon(3001);
            Assert.AreEqual("Target 1", b.Name);
            Assert.AreEqual("Ch 12", b.ReceivedSignal);
            Assert.AreEqual(51.330641, b.Latitude);
            Assert.AreEqual(-0.83569, b.Longitude);
            Assert.AreEqual(2455.0, b.Depth);

            Casius2XMLFileTransceiver t = read.GetTransceiver(12345);
            Assert.AreEqual("Hull USBL", t.Name);
            Assert.AreEqual("1042", t.DeviceNumber);
            Assert.AreEqual(-1.0, t.StarboardOffset);
            Assert.AreEqual(-0.2, t.ForwardOffset);
            Assert.AreEqual(15.0, t.DepthOffset);
            Assert.AreEqual(-1.15, t.TransceiverToShipHeadingCorrection);

            Assert.AreEqual(1, read.GNSSs.Count);
            Assert.AreEqual(34567L, read.GNSSs[0].UID);
            Assert.AreEqual(3.25, read.GNSSs[0].ForwardOffset);
            Assert.IsTrue(read.GNSSs[0].Selected);
            Assert.AreEqual(1, read.AHRSs.Count);
            Assert.AreEqual(1.75, read.AHRSs[0].HeadingOffset);
            Assert.IsFalse(read.AHRSs[0].HeadingSelected);

            Assert.AreEqual(1500.0, read.SoundSpeed.AverageSoundSpeed);
            Assert.AreEqual("CTD cast 3", read.SoundSpeed.ProfileName);
            Assert.AreEqual(3, read.SoundSpeed.SoundSpeedRecords.Count);
            Assert.AreEqual(1502.125, read.SoundSpeed.SoundSpeedRecords[2].SoundSpeed);

            Assert.AreEqual(1, read.DataSets.Count);
            Casius2XMLFileDataSet ds = read.DataSets[0];
            Assert.AreEqual("Track line 1", ds.SeriesName);
            Assert.AreEqual(written.DataSets[0].StartTime.Ticks, ds.StartTime.Ticks);
            Assert.AreEqual(2, ds.AcousticDataList.Count);
            Assert.AreEqual(3286.6667, ds.AcousticDataList[0].TravelTimeMs);
            Assert.AreEqual(3001L, ds.AcousticDataList[0].Node3Uid);
            Assert.AreEqual(-48.5, ds.AcousticDataList[0].Jy);
            Assert.IsTrue(double.IsNaN(ds.AcousticDataList[1].Jz));
            Assert.AreEqual(2, ds.GNSSDataList.Count);
            Assert.AreEqual(51.3301234567891, ds.GNSSDataList[0].Latitude);
            Assert.AreEqual(0.7, ds.GNSSDataList[0].Sigma);
            // An RTK fixed quality is stored as the enum beside its 0.05 m sigma, and both read back.
            Assert.AreEqual(0.05, ds.GNSSDataList[1].Sigma);
            Assert.AreEqual(written.DataSets[0].GNSSDataList[1].GNSSTime, ds.GNSSDataList[1].GNSSTime);
            Assert.AreEqual(2, ds.AHRSDataList.Count);
            Assert.AreEqual(271.125, ds.AHRSDataList[0].Heading);
            Assert.AreEqual(270.75, ds.AHRSDataList[1].Heading);

            // Written again from what was read, the document is the same text.
            read.CreateCasiusXMLFile();
            read.Save(second);
            Assert.AreEqual(Unzip(first), Unzip(second));
        }

        [TestMethod]
        public void Cas2File_GnssRecordWithKnownQuality_KeepsItsSigma()
        {
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "gnss.cas2");
            CommonTime t0 = new CommonTime(new DateTime(2016, 1, 20, 10, 0, 0, DateTimeKind.Utc).Ticks);
            Casius2XMLFile written = MakeFile();
            written.DataSets[0].GNSSDataList[1] = new Casius2XMLFileGNSSRecord(t0, 34567, 51.33, -0.83, 45.6, 47.25, 2.5, new DateTime(2016, 1, 20, 10, 0, 1, DateTimeKind.Utc), GPSFixQuality.GPS);
            written.CreateCasiusXMLFile();
            written.Save(file);

            Assert.AreEqual(2.5, Casius2XMLFile.Load(file).DataSets[0].GNSSDataList.Single(r => r.Latitude == 51.33).Sigma);
        }
    }
}
