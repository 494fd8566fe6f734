/*
 * The tracker's environmental manager as Tracker creates it, given the tracker (here a
 * Moq ITracker): the sound speed for ranging from the set mean and surface speeds, from a profile
 * file saved into and listed and loaded from the profile folder of the application settings, and
 * from a sound velocity sensor's latest reading, with the rules choosing between them; the job XML
 * round trip, which drops the shipped default profiles; the product's range limit (none without a
 * key). The application settings file is restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ixmebex;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Environmental;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.SSProfile;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class EnvironmentalManagerTests
    {
        private const string ProfileText =
            "* test profile\nm m/s\n3\nDepth SoundSpeed Residue Salinity\nv1\n0 1500 0 35\n50 1490 0 35\n100 1495 0 35\n";

        private string[] m_SettingsFiles;
        private byte[][] m_SavedSettings;
        private string m_sProfileFolder;
        private Mock<ITracker> m_Tracker;

        [TestInitialize]
        public void SetUp()
        {
            string sSettingsFile = FolderHelper.GetPrivateFolderPath() + @"\Ixmebex\" + ProductSettings.InstallName + @"\Config\ApplicationSettings.xml";
            m_SettingsFiles = new[] { sSettingsFile, sSettingsFile + ".bak" };
            m_SavedSettings = m_SettingsFiles.Select(f => File.Exists(f) ? File.ReadAllBytes(f) : null).ToArray();

            m_sProfileFolder = NewProfileFolder();

            m_Tracker = new Mock<ITracker>();
        }

        /// <summary>
        /// A new profile folder under the public folder, stored in the settings relative to it as
        /// the profile readers (EnvironmentalManager, TrackerSoundSpeedProfile) take it.
        /// </summary>
        internal static string NewProfileFolder()
        {
            string root = FolderHelper.GetPublicFolderPath();
            string folder = Path.Combine(root, "SSP_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false).SaveSettingsData("Paths", "SoundSpeedProfiles", folder.Substring(root.Length));
            return folder;
        }

        [TestCleanup]
        public void TearDown()
        {
            for (int i = 0; i < m_SettingsFiles.Length; i++)
            {
                if (m_SavedSettings[i] != null)
                    File.WriteAllBytes(m_SettingsFiles[i], m_SavedSettings[i]);
                else
                    File.Delete(m_SettingsFiles[i]);
            }
            Directory.Delete(m_sProfileFolder, true);
        }

        private EnvironmentalManager LoadSurveyProfile(string sName)
        {
            EnvironmentalManager em = new EnvironmentalManager(m_Tracker.Object);
            em.SaveSSPFile(sName + ".cc", Encoding.ASCII.GetBytes(ProfileText));
            bool bOk;
            string sStatus;
            ISoundSpeedProfile ssp = em.OpenRawSoundSpeedProfile(sName, out bOk, out sStatus);
            Assert.IsTrue(bOk, sStatus);
            em.SoundSpeedProfile = ssp;
            return em;
        }

        [TestMethod]
        public void EnvironmentalManager_RangingSoundSpeedFromSetValuesOrLoadedProfile()
        {
            EnvironmentalManager em = new EnvironmentalManager(m_Tracker.Object);
            Assert.AreEqual(SoundSpeedMethod.eManuallyEntered, em.SoundSpeedMethod);
            em.MeanSoundSpeed = 1480.0;
            em.SurfaceSoundSpeed = 1520.0;

            // Set values: shallower than 30 m the surface speed, deeper the mean; a transceiver
            // always the surface speed; ranging the mean.
            Assert.AreEqual(1520.0, em.GetSV(10.0));
            Assert.AreEqual(1480.0, em.GetSV(100.0));
            Assert.AreEqual(1520.0, em.GetTransceiverSV(500.0));
            Assert.AreEqual(1480.0, em.GetAverageSVForRange(0.0, 100.0));

            string sSaved = em.SaveSSPFile("Survey.cc", Encoding.ASCII.GetBytes(ProfileText));
            Assert.IsTrue(File.Exists(sSaved));
            CollectionAssert.AreEqual(new[] { "Survey" }, em.GetAvailableSoundSpeedProfileFileNames().Select(f => f.Name).ToArray());

            bool bOk;
            string sStatus;
            ISoundSpeedProfile ssp = em.OpenRawSoundSpeedProfile("Survey", out bOk, out sStatus);
            Assert.IsTrue(bOk, sStatus);
            Assert.AreEqual(3, ssp.SoundSpeedProfileSamples.Count);
            em.SoundSpeedProfile = ssp;

            // The profile is used only once the method selects it.
            Assert.AreEqual(1480.0, em.GetSV(75.0));
            em.SoundSpeedMethod = SoundSpeedMethod.eSoundSensor;
            Assert.AreEqual(1492.5, em.GetSV(75.0), 1e-9);
            Assert.AreEqual(1498.0, em.GetSV(10.0), 1e-9);
            Assert.AreEqual(1500.0, em.GetTransceiverSV(double.NaN), 1e-9);
            // Layers 10-50 m (mean 1494) and 50-100 m (mean 1492.5), weighted by thickness.
            Assert.AreEqual((1494.0 * 40.0 + 1492.5 * 50.0) / 90.0, em.GetAverageSVForRange(10.0, 100.0), 1e-9);
            Assert.AreEqual(1493.16737, em.GetAverageSVForDirection(10.0, 100.0, 0.0005), 1e-5);
            // Neither depth known: the set mean.
            Assert.AreEqual(1480.0, em.GetAverageSVForRange(double.NaN, double.NaN));
        }

        [TestMethod]
        public void EnvironmentalManager_ProfileNamesOutsideTheFolderAreRefused()
        {
            EnvironmentalManager em = new EnvironmentalManager(m_Tracker.Object);
            bool bOk;
            string sStatus;

            em.OpenRawSoundSpeedProfile(@"..\Outside", out bOk, out sStatus);
            Assert.IsFalse(bOk);
            Assert.AreEqual(@"Invalid sound speed profile file name: ..\Outside", sStatus);
            Assert.ThrowsException<ArgumentException>(() => em.SaveSSPFile(@"..\Outside.cc", new byte[] { 1 }));

            em.OpenRawSoundSpeedProfile("Missing", out bOk, out sStatus);
            Assert.IsFalse(bOk);
        }

        [TestMethod]
        public void EnvironmentalManager_SensorReadingWinsUnderConicalModeAndGoesWithTheSensor()
        {
            EnvironmentalManager em = new EnvironmentalManager(m_Tracker.Object);
            em.MeanSoundSpeed = 1480.0;
            em.SurfaceSoundSpeed = 1520.0;

            List<EnvironmentalData> pushed = new List<EnvironmentalData>();
            BaseSuperDelegate readings = null;
            Mock<IDevice> sensor = new Mock<IDevice>();
            sensor.Setup(d => d.SubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                .Callback<BaseSuperDelegate, long>((del, rate) => readings = del).Returns(true);
            Mock<IDeviceProvider> provider = new Mock<IDeviceProvider>();
            provider.Setup(p => p.GetDevice(It.IsAny<DeviceUID>())).Returns(sensor.Object);
            provider.Setup(p => p.SetEnvironmentalData(It.IsAny<EnvironmentalData>())).Callback<EnvironmentalData>(pushed.Add);

            em.DeviceProviderInterface = provider.Object;
            Assert.AreEqual(1480.0, pushed.Last().AverageSoundSpeed);

            SoundSpeedDeviceUID svsUID = new SoundSpeedDeviceUID();
            em.DeviceInstanceAddedEventHandler(null, new List<EventArgs>
            {
                new DeviceInstanceAddedEventArgs(typeof(SoundSpeedDeviceUID), svsUID, "SVS", "SVS", "COM1", "OK", null, null)
            });
            Assert.IsNotNull(readings);

            Mock<ISoundSpeedObs> reading = new Mock<ISoundSpeedObs>();
            reading.SetupGet(o => o.Speed).Returns(1510.0);
            List<EventArgs> readingEvent = new List<EventArgs> { new DeviceObservationEventArgs(new List<IDataItem> { reading.Object }) };

            // Ignored under the other methods.
            readings(sensor.Object, readingEvent);
            Assert.AreEqual(1480.0, em.GetSV(100.0));

            em.SoundSpeedMethod = SoundSpeedMethod.eSarasproSoundSensorConicalMode;
            readings(sensor.Object, readingEvent);
            Assert.AreEqual(1510.0, em.MeanSoundSpeed);
            Assert.AreEqual(1510.0, em.SurfaceSoundSpeed);
            Assert.AreEqual(1510.0, em.GetSV(100.0));
            Assert.AreEqual(1510.0, em.GetAverageSVForRange(double.NaN, double.NaN));
            m_Tracker.Verify(t => t.LogAsync(It.Is<IReadOnlyCollection<IDataItem>>(l => l.Single() == reading.Object)), Times.Exactly(2));
            Assert.AreEqual(1510.0, pushed.Last().AverageSoundSpeed);
            Assert.AreEqual(1510.0, pushed.Last().SurfaceSoundSpeed);

            // With its last sensor gone the method falls back to the set values.
            em.DeviceInstanceRemovedEventHandler(null, new List<EventArgs> { new DeviceInstanceRemovedEventArgs(svsUID) });
            Assert.AreEqual(SoundSpeedMethod.eManuallyEntered, em.SoundSpeedMethod);
        }

        [TestMethod]
        public void EnvironmentalManager_JobXmlKeepsTheProfileButDropsShippedDefaults()
        {
            EnvironmentalManager em = LoadSurveyProfile("Survey");
            em.SoundSpeedMethod = SoundSpeedMethod.eSoundSensor;
            em.MeanSoundSpeed = 1470.0;

            EnvironmentalManager loaded = new EnvironmentalManager(m_Tracker.Object);
            loaded.New(em.SaveToXML());
            Assert.AreEqual(SoundSpeedMethod.eSoundSensor, loaded.SoundSpeedMethod);
            Assert.AreEqual(1470.0, loaded.MeanSoundSpeed);
            Assert.AreEqual("Survey.cc", loaded.SoundSpeedProfile.FileName);
            Assert.AreEqual(1492.5, loaded.GetSV(75.0), 1e-9);

            EnvironmentalManager shipped = LoadSurveyProfile(EnvironmentalManager.DefaultWior89FileName);
            shipped.SoundSpeedMethod = SoundSpeedMethod.eSoundSensor;
            loaded.New(shipped.SaveToXML());
            Assert.AreEqual(SoundSpeedMethod.eManuallyEntered, loaded.SoundSpeedMethod);
            Assert.IsFalse(loaded.SoundSpeedProfile.IsPresent);
            Assert.AreEqual(1490.0, loaded.GetSV(75.0));
        }

        [TestMethod]
        public void EnvironmentalManager_MaximumRangeIsCappedByTheProduct()
        {
            EnvironmentalManager em = new EnvironmentalManager(m_Tracker.Object);
            em.MaximumRange = 3000;
            Assert.AreEqual(ProductSettings.GetMaximumOperatingRangePossible(), em.MaximumRange);
            Assert.AreEqual(0u, em.MaximumRange);
        }
    }
}
