/*
 * Environment and geodesy: a sound-speed profile file written here is loaded through
 * TrackerSoundSpeedProfile and gives the speed at a depth and the refracted mean speed between two
 * depths (expected values worked by hand from the layer formula); GeodesyManager converts the CN
 * Tower (43°38'33.24"N 79°23'13.7"W, published as UTM 17T 630084 E 4833439 N) and a southern
 * point to UTM with zone and convergence (checked against Snyder's series), back again, and
 * reports the zone and convergence to a subscriber.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Ixmebex.Geodesy;
using Ixmebex.Observations;
using Ixmebex.SSProfile;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class EnvironmentGeodesyTests
    {
        [TestMethod]
        public void SoundSpeedProfileFile_GivesSpeedAtDepthAndRefractedMean()
        {
            string sFile = Path.Combine(Path.GetTempPath(), "EnvironmentGeodesyTests.ssp");
            File.WriteAllLines(sFile, new[]
            {
                "* test profile", "m m/s", "3", "Depth SoundSpeed Residue Salinity", "v1",
                "0 1500 0 35", "50 1490 0 35", "100 1495 0 35"
            });
            try
            {
                TrackerSoundSpeedProfile profile = new TrackerSoundSpeedProfile(null);
                string sStatus;

                Assert.IsTrue(profile.Load(sFile, out sStatus), sStatus);
                Assert.AreEqual(3, profile.SoundSpeedProfileSamples.Count);
                Assert.AreEqual(1492.5, profile.GetSoundSpeedAtDepth(75.0), 1e-9);
                // Layers 10-50 m (mean 1494) and 50-100 m (mean 1492.5) with p = 0.0005.
                Assert.AreEqual(1493.16737, profile.GetRefractedMeanSoundSpeed(10.0, 100.0, 0.0005), 1e-5);
            }
            finally
            {
                File.Delete(sFile);
            }
        }

        [TestMethod]
        public void SoundSpeedProfileFile_ReloadUnderCommaCultureReplacesSamples()
        {
            string sFile = Path.Combine(Path.GetTempPath(), "EnvironmentGeodesyTests2.ssp");
            string[] header = { "* test profile", "m m/s", "2", "Depth SoundSpeed Residue Salinity", "v1" };
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                TrackerSoundSpeedProfile profile = new TrackerSoundSpeedProfile(null);
                string sStatus;
                File.WriteAllLines(sFile, header.Concat(new[] { "0 1500.5 0 35", "50 1490.5 0 35" }));
                Assert.IsTrue(profile.Load(sFile, out sStatus), sStatus);
                File.WriteAllLines(sFile, header.Concat(new[] { "10 1480 0 35", "20 1481 0 35" }));
                Assert.IsTrue(profile.Load(sFile, out sStatus), sStatus);

                CollectionAssert.AreEqual(new[] { 10.0, 20.0 }, profile.SoundSpeedProfileSamples.Select(s => s.Depth).ToArray());
                File.WriteAllLines(sFile, header.Concat(new[] { "-5 1480 0 35", "20 1481 0 35" }));
                Assert.IsFalse(profile.Load(sFile, out sStatus), "a negative depth is rejected");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(sFile);
            }
        }

        [TestMethod]
        public void SoundSpeedProfile_WeightedMeanBelowDeepestSampleKeepsThatSample()
        {
            TrackerSoundSpeedProfile profile = new TrackerSoundSpeedProfile(null);
            profile.AddSample(0, 1500, 0, 0);
            profile.AddSample(50, 1490, 0, 0);
            profile.AddSample(100, 1495, 0, 0);

            // Layers 50-100 m (mean 1492.5) and 100-150 m (held at 1495), 50 m each.
            Assert.AreEqual(1493.75, profile.GetWeightedArithmeticMeanSoundSpeed(50.0, 150.0), 1e-9);
        }

        [TestMethod]
        public void GeodesyManager_ConvertsToUTMWithZoneAndConvergenceAndBack()
        {
            GeodesyManager geodesy = new GeodesyManager(null);
            double dLatitude = 43.0 + 38.0 / 60.0 + 33.24 / 3600.0;
            double dLongitude = -(79.0 + 23.0 / 60.0 + 13.7 / 3600.0);
            LatLongObs fix = new LatLongObs();
            fix.Latitude = dLatitude;
            fix.Longitude = dLongitude;

            string sZone = geodesy.GetUTMZone(fix);
            Assert.AreEqual("17T", sZone);

            List<ZoneAndConvergenceEventArgs> reported = new List<ZoneAndConvergenceEventArgs>();
            ManualResetEvent reportedEvent = new ManualResetEvent(false);
            geodesy.SubscribeTo_ZoneAndConvergence((sender, eaList) =>
            {
                lock (reported)
                {
                    foreach (EventArgs ea in eaList)
                    {
                        reported.Add((ZoneAndConvergenceEventArgs)ea);
                    }
                }
                reportedEvent.Set();
            });

            double dNorthing, dEasting;
            geodesy.ConvertLatLongToUTM(dLatitude, dLongitude, out dNorthing, out dEasting, sZone);

            Assert.AreEqual(630084.0, dEasting, 1.0);
            Assert.AreEqual(4833439.0, dNorthing, 1.0);
            Assert.AreEqual("17T", geodesy.CurrentUTMZone);
            Assert.AreEqual(1.11328, geodesy.Convergence, 1e-4);
            Assert.IsTrue(reportedEvent.WaitOne(5000));
            lock (reported)
            {
                Assert.AreEqual("17T", reported[reported.Count - 1].Zone);
                Assert.AreEqual(geodesy.Convergence, reported[reported.Count - 1].Convergence);
            }

            double dLatitudeBack, dLongitudeBack;
            Assert.IsTrue(geodesy.ConvertUTMtoLatLongUsingCurrentUTMZone(dNorthing, dEasting, out dLatitudeBack, out dLongitudeBack));
            Assert.AreEqual(dLatitude, dLatitudeBack, 1e-8);
            Assert.AreEqual(dLongitude, dLongitudeBack, 1e-8);

            // Southern hemisphere: false northing, band H; west of the 153°E meridian the convergence is positive.
            fix.Latitude = -33.8568;
            fix.Longitude = 151.2153;
            Assert.AreEqual("56H", geodesy.GetUTMZone(fix));
            IGridPositionObs grid = geodesy.ConvertToTrackerGeodesy(fix, "56H");
            Assert.AreEqual(334900.570, grid.X, 0.05);
            Assert.AreEqual(6252288.753, grid.Y, 0.05);
            Assert.AreEqual(0.99452, geodesy.CalculateConvergence(fix, "56H"), 1e-4);
            ILatLongObs back = geodesy.ConvertFromTrackerGeodesy(grid);
            Assert.AreEqual(-33.8568, back.Latitude, 1e-8);
            Assert.AreEqual(151.2153, back.Longitude, 1e-8);

            Assert.IsTrue(geodesy.CompareZones("17T", "17S"));
            Assert.IsFalse(geodesy.CompareZones("17T", "17M"));
            Assert.IsTrue(geodesy.ResetZone());
            Assert.IsNull(geodesy.CurrentUTMZone);
        }
    }
}
