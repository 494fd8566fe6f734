/*
 * Unit tests that fill a TrackerSoundSpeedProfile with fixed depth/speed samples and check
 * GetRefractedMeanSoundSpeed between a top and a bottom depth against stored values. Each test
 * gets a new profile from MyTestInitialize, loads one of two sample sets, then makes a single call
 * with k = 0.0005. Expected values use an absolute tolerance of 1e-9, so any change in the
 * computation, even in rounding, fails them.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Ixmebex.Helpers;
using Ixmebex.SSProfile;
// ReSharper disable InconsistentNaming

namespace TrackerSSProfile.Test
{
    [TestClass]
    public class UnitTest_TrackerSoundSpeedProfile
    {
        private TestContext testContextInstance;
        private TrackerSoundSpeedProfile m_Profile; 

        public UnitTest_TrackerSoundSpeedProfile()
        {
        }

        #region Additional test attributes

        /// <summary>
        /// MSTest sets this property before each test; nothing in the class reads it.
        /// </summary>
        public TestContext TestContext
        {
            get { return testContextInstance; }
            set { testContextInstance = value; }
        }

        #endregion


        [TestInitialize]
        public void MyTestInitialize()
        {
            // The cast to IEventAndAlarm picks the constructor overload. A new profile per test
            // keeps samples from carrying over between tests.
            m_Profile = new TrackerSoundSpeedProfile((IEventAndAlarm)null);
        }

        private void InsertProfile1()
        {
            // Clear runs even though the profile is fresh, so a helper still gives the same
            // profile if called twice in one test.
            m_Profile.Clear();
            m_Profile.AddSample(0.0, 1507.10327148438, 0, 0);
            m_Profile.AddSample(104.110000610352, 1508.31091308594, 0, 0);
        }
        /// <summary>
        /// Speed rises by 1, 2, 4, 8 and 16 per 20 m step, so each segment has its own gradient and
        /// the mean depends on which samples the span covers.
        /// </summary>
        private void InsertProfile2()
        {
            m_Profile.Clear();
            m_Profile.AddSample(0.0, 1507, 0, 0);
            m_Profile.AddSample(20, 1508, 0, 0);
            m_Profile.AddSample(40, 1510, 0, 0);
            m_Profile.AddSample(60, 1514, 0, 0);
            m_Profile.AddSample(80, 1522, 0, 0);
            m_Profile.AddSample(100, 1538, 0, 0);
        }




        [TestMethod]
        public void RefractedMean_1()
        {
            InsertProfile1();
            // Both depths lie inside the single segment. Its slope is about 1.2076 / 104.11 ≈
            // 0.0116 per metre, so the linear speed at the midpoint of 45 m is about 1507.6253,
            // within a few millionths of the expected value.
            double top = 20.0;
            double bottom = 70;
            double k = 0.0005;
            
            double expected = 1507.62525661311;
 
            double value = m_Profile.GetRefractedMeanSoundSpeed(top, bottom, k);
            Assert.AreEqual(expected, value, 1e-9);
        }
        [TestMethod]
        public void RefractedMean_2()
        {
            InsertProfile1();
            // The span crosses the surface, with its top 20 m above the first sample.
            double top = -20.0;
            double bottom = 10;
            double k = 0.0005;

            double expected = 1507.16126983202;

            double value = m_Profile.GetRefractedMeanSoundSpeed(top, bottom, k);
            Assert.AreEqual(expected, value, 1e-9);
        }
        [TestMethod]
        public void RefractedMean_3()
        {
            InsertProfile1();
            double top = -20.0;
            // Both depths are above the first sample, and the expected value equals that sample's
            // speed exactly.
            double bottom = -10;
            double k = 0.0005;

            double expected = 1507.10327148438;

            double value = m_Profile.GetRefractedMeanSoundSpeed(top, bottom, k);
            Assert.AreEqual(expected, value, 1e-9);
        }
        [TestMethod]
        public void RefractedMean_4()
        {
            InsertProfile1();
            double top = -20.0;
            // The bottom is exactly at the first sample depth, and the result is again that
            // sample's speed.
            double bottom = 0;
            double k = 0.0005;

            double expected = 1507.10327148438;

            double value = m_Profile.GetRefractedMeanSoundSpeed(top, bottom, k);
            Assert.AreEqual(expected, value, 1e-9);
        }

        [TestMethod]
        public void RefractedMean_5()
        {
            InsertProfile2();
            double top = 10.0;
            double bottom = 90;
            double k = 0.0005;

            double expected = 1514.01453088940;

            double value = m_Profile.GetRefractedMeanSoundSpeed(top, bottom, k);
            Assert.AreEqual(expected, value, 1e-9);
        }
        [TestMethod]
        public void RefractedMean_6()
        {
            InsertProfile2();
            double top = 20.0;
            double bottom = 80;
            double k = 0.0005;

            double expected = 1513.01861734684;

            double value = m_Profile.GetRefractedMeanSoundSpeed(top, bottom, k);
            Assert.AreEqual(expected, value, 1e-9);
        }
        [TestMethod]
        public void RefractedMean_7()
        {
            InsertProfile2();
            double top = 20.0;
            // The bottom is just above the 80 m sample, and the expected value differs from
            // RefractedMean_6 by only about 1.5e-7.
            double bottom = 79.999999;
            double k = 0.0005;

            double expected = 1513.01861719571;

            double value = m_Profile.GetRefractedMeanSoundSpeed(top, bottom, k);
            Assert.AreEqual(expected, value, 1e-9);
        }
        [TestMethod]
        public void RefractedMean_8()
        {
            InsertProfile2();
            double top = 20.0;
            // Just below 80 m, the expected value differs from RefractedMean_6 by only about 1.5e-7.
            double bottom = 80.000001;
            double k = 0.0005;

            double expected = 1513.01861749834;

            double value = m_Profile.GetRefractedMeanSoundSpeed(top, bottom, k);
            Assert.AreEqual(expected, value, 1e-9);
        }



    }
}
