/*
 * Automated MSTest checks for the calibration engine and its helper models, each comparing
 * computed values against fixed expectations within stated tolerances. The calibration cases all
 * follow one path. They load a recorded survey file, configure EngineSettings, select every data
 * set together with target and list IDs through a DataSelection, and call
 * Calibration.CasiusProcess. They then read the solved positions, sound speed, offsets and angles
 * from the returned Xstate. The remaining cases call the sound speed profile lookups in WoA.WoA,
 * the TideModel.Tide height predictor and one angle conversion directly. No state is shared
 * between test methods, so they can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CASIUS6;
using Ixmebex.Casius;
using MathNet.Numerics.LinearAlgebra;

namespace UnitTestProject1
{
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using System;

    [TestClass]
    public class UnitTest1
    {
        /// <summary>
        /// Solves a single-target calibration from TestCase1.cas2, which must be present in the
        /// test run's working directory for Load to find it by relative name.
        /// </summary>
        [TestMethod]
        public void TestCase1()
        {
            /*
            4.4.  Data set 1
            The vessel observed a laid reference target (3001) using a track line on 20/01/2016. The position of the target was taken from the projects laid target positions. A total of 40 pings were observed, at a range of 2,465 m. The sound speed at target was calculated to 1500 ms-1. The expected solution is: 

            Easting    357618.91 +/- 0.10 m
            Northing 5685036.37 +/- 0.10 m
            Target depth = 2,455 m
            Heading offset (alpha) =    -0.020071287 rad +/- 0.000004 rad
            Pitch offset (beta) =         0.022689280 rad +/- 0.000004 rad
            Roll offset (gamma) =                  0.0 rad +/-   0.000004 rad
            Sound speed      = 1500 +/- 0.1 ms-1 
            Offset XL        = -0.2 +/- 0.0001 m (positive fore)
            Offset YL        = -1.0 +/- 0.0001 m (positive starboard)
            Offset ZL        = 15 m  +/- 0.0001m (positive down)
            */
            Ixmebex.Casius.Casius2XMLFile data = Ixmebex.Casius.Casius2XMLFile.Load("TestCase1.cas2");
            // Priors off, calibration mode, two-step solving and no refraction correction make the
            // solution depend only on the recorded pings; the convergence threshold is the
            // stopping criterion passed to the engine.
            CASIUS6.EngineSettings settings = new CASIUS6.EngineSettings();
            settings.m_use_priors = false;
            settings.m_Mode = EngMode.Calibration;
            settings.m_two_step = true;
            settings.m_refraction_correct = false;
            settings.m_Conv_Threshold = 0.00001;

            // Builds the identity index list 0..Count-1 so that every data set in the file is
            // processed; a file with no data sets yields an empty array.
            int[] indxs = new int[data.DataSets.Count];
            for (int i = 0; i < indxs.Length; i++)
            {
                indxs[i] = i;
            }
            // Only pings against target 3001 are selected, so the solved state should contain one
            // target column.
            List<long> trgtListIDs = new List<long>();
            trgtListIDs.Add(3001);
            // The ship list and the following list share the same ID here; these IDs, like the
            // transducer list ID, must match entries inside the loaded file for the selection to
            // find its data.
            long shipListID = 34567;
            long spListID = 34567;
            long traListID = 12345;
            List<long> TSpArray = new List<long>();
            TSpArray.Add(2001);
            // The selection couples the chosen targets, lists and data set indices into the single
            // object CasiusProcess consumes.
            DataSelection sel = new DataSelection(trgtListIDs, shipListID, spListID, traListID, TSpArray, indxs);

            // The third component is compared against the solved m_BPosLLH row 2, so its sign and
            // scale must follow the engine's convention rather than the positive depth quoted in
            // the specification above.
            Vector<double> expSol = Vector<double>.Build.DenseOfArray(
                new double[]{
                    51.330641,
                    -0.83569,
                    -2465
                });

            double expSoS = 1500;
            Vector<double> expGPS2LU = Vector<double>.Build.DenseOfArray(
                new double[]{
                    -0.2,
                    -1,
                    15
                });
            // The specification value -0.020071287 rad is this number rounded to nine decimals;
            // the assertion tolerance of 1e-6 is looser than that rounding.
            double expAlpha = -0.020071286397934786;
            double expBeta = 0.022689280275926284;
            double expGamma = 0.0;

            List<CASIUS6.DataSet> ess;
            CASIUS6.Xstate sipf;
            CASIUS6.Xstate sip;
            // Returns the solved state; the out parameters also receive the processed data sets
            // and a second state, which these tests do not inspect.
            sip = Calibration.CasiusProcess(data, settings, sel, out ess, out sipf);

            // Positions are read as matrix entries [component, target], here column 0 for the only
            // target; the first two components use a far tighter tolerance than the third.
            Assert.AreEqual(expSol[0], sip.m_BPosLLH[0, 0], 1e-10);
            Assert.AreEqual(expSol[1], sip.m_BPosLLH[1, 0], 1e-10);
            Assert.AreEqual(expSol[2], sip.m_BPosLLH[2, 0], 0.0001);
            Assert.AreEqual(expSoS, sip.m_SoS, 0.0001);
            Assert.AreEqual(expGPS2LU[0], sip.m_Gps2UsblOffsetFSD[0, 0], 0.0001);
            Assert.AreEqual(expGPS2LU[1], sip.m_Gps2UsblOffsetFSD[1, 0], 0.0001);
            Assert.AreEqual(expAlpha, sip.m_Alpha[0], 0.000001);
            Assert.AreEqual(expBeta, sip.m_Beta[0], 0.000001);
            Assert.AreEqual(expGamma, sip.m_Gamma[0], 0.000001);
        }
        /// <summary>
        /// Same procedure as TestCase1 on TestCase2.cas2, where the expected offsets and a non-zero
        /// roll angle differ from the first case.
        /// </summary>
        [TestMethod]
        public void TestCase2()
        {
            /*
            *4.5.  Data set 2 
            The vessel observed a laid reference target (3001) using a track line on 20/01/2016. The position of the target was taken from the project’s laid target positions. The surveyed offset between the vessel’s USBL and GPS was used. A total of 40 pings were observed, at a range of 2,465 m. The sound speed at target was calculated to 1500 m.s-1. The expected solution is: 

            Easting    357618.91 +/- 0.10 m
            Northing 5685036.37 +/- 0.10 m
            Target depth = 2,455 m
            Heading offs (alpha) = -0.020071287 rad +/- 0.000004 rad
            Pitch offs   (beta) =   0.022689280 rad +/- 0.000004 rad
            Roll offs    (gamma) =   0.02617993878 rad +/- 0.000004 rad 
            Sound speed      = 1500 +/- 0.1ms-1 
            Offs XL        = 3.8 +/- 0.1 m (positive fore)
            Offs YL        = -6 +/- 0.1 m (positive starboard)
            Offs ZL        = 15 +/- 0.1m (positive down )
            */
            Ixmebex.Casius.Casius2XMLFile data = Ixmebex.Casius.Casius2XMLFile.Load("TestCase2.cas2");
            CASIUS6.EngineSettings settings = new CASIUS6.EngineSettings();
            settings.m_use_priors = false;
            settings.m_Mode = EngMode.Calibration;
            settings.m_two_step = true;
            // A convergence threshold ten times smaller than in TestCase1, while the assertions
            // below use looser tolerances.
            settings.m_Conv_Threshold = 0.000001;
            settings.m_refraction_correct = false;

            int[] indxs = new int[data.DataSets.Count];
            for (int i = 0; i < indxs.Length; i++)
            {
                indxs[i] = i;
            }
            List<long> trgtListIDs = new List<long>();
            trgtListIDs.Add(3001);
            long shipListID = 34567;
            long spListID = 34567;
            long traListID = 12345;
            List<long> TSpArray = new List<long>();
            TSpArray.Add(2001);
            DataSelection sel = new DataSelection(trgtListIDs, shipListID, spListID, traListID, TSpArray, indxs);

            Vector<double> expSol = Vector<double>.Build.DenseOfArray(
                new double[]{
                    51.330641,
                    -0.83569,
                    -2465
                });

            double expSoS = 1500;
            Vector<double> expGPS2LU = Vector<double>.Build.DenseOfArray(
                new double[]{
                    3.8,
                    -6,
                    15
                });
            double expAlpha = -0.020071286397934786;
            double expBeta = 0.022689280275926284;
            double expGamma = 0.02617993877991494;

            List<CASIUS6.DataSet> ess;
            CASIUS6.Xstate sipf;
            CASIUS6.Xstate sip;
            sip = Calibration.CasiusProcess(data, settings, sel, out ess, out sipf);

            // Tolerances here are 1e-8 on the first two position components, 0.01 on the third, on
            // sound speed and on offsets, and 1e-5 on the angles.
            Assert.AreEqual(expSol[0], sip.m_BPosLLH[0, 0], 0.00000001);
            Assert.AreEqual(expSol[1], sip.m_BPosLLH[1, 0], 0.00000001);
            Assert.AreEqual(expSol[2], sip.m_BPosLLH[2, 0], 0.01);
            Assert.AreEqual(expSoS, sip.m_SoS, 0.01);
            Assert.AreEqual(expGPS2LU[0], sip.m_Gps2UsblOffsetFSD[0, 0], 0.01);
            Assert.AreEqual(expGPS2LU[1], sip.m_Gps2UsblOffsetFSD[1, 0], 0.01);
            Assert.AreEqual(expAlpha, sip.m_Alpha[0], 0.00001);
            Assert.AreEqual(expBeta, sip.m_Beta[0], 0.00001);
            Assert.AreEqual(expGamma, sip.m_Gamma[0], 0.00001);
        }
        /// <summary>
        /// Two-target calibration: pings to targets 3001 and 3002 are solved together, and each
        /// target gets its own position, offset and angle set in the result.
        /// </summary>
        [TestMethod]
        public void TestCase7()
        {
            /*
            *4.9.  Data set 5 
            The vessel observed a laid reference target (3001) and a laid reference target (3002) using a track line on 20/01/2016. The positions of the targets were taken from the project laid target positions. The surveyed offset between the vessel’s USBL and GPS was used. A total of 40 pings were observed, at a range of 2,465 m and 2,520 m. The expected solution is: 

            Easting    357618.91 +/- 0.10 m
            Northing 5685036.37 +/- 0.10 m
            Target depth = 2,455 m
            Heading offs (alpha) = -0.020071287 rad +/- 0.000004 rad
            Pitch offs   (beta) =  0.022689280 rad +/- 0.000004 rad
            Roll offs   (gamma)=   0.02617993878 rad +/- 0.000004 rad 
            
            Sound speed      = 1500 +/- 0.1ms-1 
            Offset XL        = 3.8 +/- 0.0001 m (positive fore)
            Offset YL        = -6 +/- 0.0001 m (positive starboard)
            Offset ZL        = 15 +/- 0.0001m (positive down)
            Position + time correction 0.0 +/- 0.01 second
             */

            Ixmebex.Casius.Casius2XMLFile data = Ixmebex.Casius.Casius2XMLFile.Load("TestCase7.cas2");
            CASIUS6.EngineSettings settings = new CASIUS6.EngineSettings();
            settings.m_use_priors = false;
            settings.m_Mode = EngMode.Calibration;
            settings.m_two_step = true;
            settings.m_Conv_Threshold = 0.00001;
            settings.m_refraction_correct = false;

            int[] indxs = new int[data.DataSets.Count];
            for (int i = 0; i < indxs.Length; i++)
            {
                indxs[i] = i;
            }
            List<long> trgtListIDs = new List<long>();
            trgtListIDs.Add(3001);
            // The order of the target IDs fixes which result column each target occupies; the
            // assertions below assume 3001 is column 0 and 3002 column 1.
            trgtListIDs.Add(3002);
            long shipListID = 34567;
            long spListID = 34567;
            long traListID = 12345;
            List<long> TSpArray = new List<long>();
            // A second entry is added alongside the second target, keeping this list the same
            // length as the target list.
            TSpArray.Add(2001);
            TSpArray.Add(2002);
            DataSelection sel = new DataSelection(trgtListIDs, shipListID, spListID, traListID, TSpArray, indxs);

            // Rows are written one per target and then transposed to a 3×2 matrix, so
            // expSol[component, target] lines up with m_BPosLLH[component, target].
            Matrix<double> expSol = Matrix<double>.Build.DenseOfArray(
                new double[,]{
                    {51.330641,    -0.83569,     -2465},
                    {51.331641,    -0.83669,     -2520}
            }).Transpose();

            double expSoS = 1500;
            Matrix<double> expGPS2LU = Matrix<double>.Build.DenseOfArray(
                new double[,]{
                    {3.8    ,    -6  ,     15},
                    {3.1    ,    -6.1  ,   16}
                }).Transpose();

            // Per-target angle expectations; index k is compared with m_Alpha[k], m_Beta[k] and
            // m_Gamma[k].
            double[] expAlpha = new double[] { -0.020071286397934786, 0.09599310885968812 };
            double[] expBeta = new double[] { 0.022689280275926284, -0.1117010721276371 };
            double[] expGamma = new double[] { 0.02617993877991494, 0.08203047484373349 };

            List<CASIUS6.DataSet> ess;
            CASIUS6.Xstate sipf;
            CASIUS6.Xstate sip;
            sip = Calibration.CasiusProcess(data, settings, sel, out ess, out sipf);

            // Every position, offset and angle is checked for both targets, while sound speed is a
            // single shared value checked once.
            Assert.AreEqual(expSol[0, 0], sip.m_BPosLLH[0, 0], 0.0000000001);
            Assert.AreEqual(expSol[1, 0], sip.m_BPosLLH[1, 0], 0.0000000001);
            Assert.AreEqual(expSol[2, 0], sip.m_BPosLLH[2, 0], 0.0001);
            Assert.AreEqual(expSol[0, 1], sip.m_BPosLLH[0, 1], 0.0000000001);
            Assert.AreEqual(expSol[1, 1], sip.m_BPosLLH[1, 1], 0.0000000001);
            Assert.AreEqual(expSol[2, 1], sip.m_BPosLLH[2, 1], 0.0001);
            Assert.AreEqual(expSoS, sip.m_SoS, 0.001);
            Assert.AreEqual(expGPS2LU[0, 0], sip.m_Gps2UsblOffsetFSD[0, 0], 0.0001);
            Assert.AreEqual(expGPS2LU[1, 0], sip.m_Gps2UsblOffsetFSD[1, 0], 0.0001);
            Assert.AreEqual(expGPS2LU[0, 1], sip.m_Gps2UsblOffsetFSD[0, 1], 0.0001);
            Assert.AreEqual(expGPS2LU[1, 1], sip.m_Gps2UsblOffsetFSD[1, 1], 0.0001);
            Assert.AreEqual(expAlpha[0], sip.m_Alpha[0], 0.000001);
            Assert.AreEqual(expBeta[0], sip.m_Beta[0], 0.000001);
            Assert.AreEqual(expGamma[0], sip.m_Gamma[0], 0.000001);
            Assert.AreEqual(expAlpha[1], sip.m_Alpha[1], 0.000001);
            Assert.AreEqual(expBeta[1], sip.m_Beta[1], 0.000001);
            Assert.AreEqual(expGamma[1], sip.m_Gamma[1], 0.000001);
        }

        /// <summary>
        /// Looks up a sound speed profile for one position, month and depth, and checks the
        /// averaged and surface sound speeds to within 0.001 m/s.
        /// </summary>
        [TestMethod]
        public void TestCaseSsp4()
        {

            double tlat = 27.51;
            double tlon = -14.751;
            double tdepth = 2599.999;
            double daysbackward = 10;
            int month = 6;

            double expSoSavctd = 1502.520;
            double expSoSsurf = 1524.774;

            // FindSSP takes longitude before latitude, whereas searchSSP in the following tests
            // takes latitude first; swapping them gives a different location.
            WoA.WoA.SspData ssp = WoA.WoA.FindSSP(tlon, tlat, month, tdepth, daysbackward);

            // Absolute differences are used, so deviations in either direction fail the assertion.
            Assert.IsTrue((Math.Abs(expSoSavctd - ssp.m_SoSaverage) < 0.001));
            Assert.IsTrue((Math.Abs(expSoSsurf - ssp.m_SoSsurf) < 0.001));
        }
        /// <summary>
        /// Calls searchSSP twice with identical arguments and checks both results, so a value that
        /// changed between calls would fail the second pair of assertions.
        /// </summary>
        [TestMethod]
        public void TestCaseSsp1()
        {

            double tlat = -14.8;
            double tlon = 27.6;
            double tdepth = 2599.99;
            double daysbackward = 10;
            int month = 6;
            /* The exptected CTD is 1502.51937 */
            double expSoSavctd = 1502.51937;
            double expSoSsurf = 1524.774;

            // The last two arguments, 720 and 1440, are passed unchanged in every searchSSP test.
            WoA.WoA.SspData ssp = WoA.WoA.searchSSP(tlat, tlon, month, tdepth, daysbackward, 720, 1440);

            Assert.IsTrue((Math.Abs(expSoSavctd - ssp.m_SoSaverage) < 0.001));
            Assert.IsTrue((Math.Abs(expSoSsurf - ssp.m_SoSsurf) < 0.001));

            ssp = WoA.WoA.searchSSP(tlat, tlon, month, tdepth, daysbackward, 720, 1440);

            Assert.IsTrue((Math.Abs(expSoSavctd - ssp.m_SoSaverage) < 0.001));
            Assert.IsTrue((Math.Abs(expSoSsurf - ssp.m_SoSsurf) < 0.001));
        }
        /// <summary>
        /// Same check as TestCaseSsp1 at a greater depth and a different month, with a single call.
        /// </summary>
        [TestMethod]
        public void TestCaseSsp2()
        {

            double tlat = 130.8;
            double tlon = -39.4;
            double tdepth = 5499.999;
            double daysbackward = 10;
            int month = 12;
            double expSoSavctd = 1507.621;
            double expSoSsurf = 1504.5434;

            WoA.WoA.SspData ssp = WoA.WoA.searchSSP(tlat, tlon, month, tdepth, daysbackward, 720, 1440);

            Assert.IsTrue((Math.Abs(expSoSavctd - ssp.m_SoSaverage) < 0.001));
            Assert.IsTrue((Math.Abs(expSoSsurf - ssp.m_SoSsurf) < 0.001));
        }
        /// <summary>
        /// Uses zero days backward, unlike the other profile tests, which use 10.
        /// </summary>
        [TestMethod]
        public void TestCaseSsp3()
        {

            double tlat = -92.9;
            double tlon = 27.1;
            double tdepth = 1149.999;
            double daysbackward = 0;
            int month = 7;
            double expSoSavctd = 1498.0468;
            double expSoSsurf = 1544.926;

            WoA.WoA.SspData ssp = WoA.WoA.searchSSP(tlat, tlon, month, tdepth, daysbackward, 720, 1440);

            Assert.IsTrue((Math.Abs(expSoSavctd - ssp.m_SoSaverage) < 0.001));
            Assert.IsTrue((Math.Abs(expSoSsurf - ssp.m_SoSsurf) < 0.001));
        }
        /// <summary>
        /// Predicts tide height at one position for a single UTC time and expects it within 0.001
        /// of the stored value.
        /// </summary>
        [TestMethod]
        public void TestCaseTide1()
        {

            double TargetLongitude = -90.52;
            double TargetLatitude = 27.65;
            DateTime TimeAndDate = new DateTime(2016, 2, 22, 2, 0, 0, DateTimeKind.Utc);

            TideModel.Tide tide = new TideModel.Tide();
            // Latitude is passed before longitude, the reverse of the order the local variables
            // are declared in.
            double pred_tide_height = tide.GetTideHeight(TargetLatitude, TargetLongitude, TimeAndDate);
            double expected_pred_tide_height = (double)0.1424;
            Assert.IsTrue((Math.Abs(expected_pred_tide_height - pred_tide_height) < 0.001));
        }
        /// <summary>
        /// Exercises the array overload, which returns one predicted height per input time, in the
        /// same order as the times.
        /// </summary>
        [TestMethod]
        public void TestCaseTide2()
        {

            double TargetLongitude = -04.344;
            double TargetLatitude = 50.118;

            DateTime TimeAndDate1 = new DateTime(2016, 2, 25, 2, 0, 0, DateTimeKind.Utc);
            // This second time is created without a DateTimeKind, unlike the first, which is
            // marked UTC.
            DateTime TimeAndDate2 = new DateTime(2016, 2, 25, 3, 0, 0);

            DateTime[] DateAndTime = new DateTime[2] { TimeAndDate1, TimeAndDate2 };

            TideModel.Tide tide = new TideModel.Tide();
            double[] pred_tide_height = tide.GetTideHeight(TargetLatitude, TargetLongitude, DateAndTime);
            double[] expected_pred_tide_height = new double[2] { -2.0493, -1.0754 };
            // Each element is checked independently, so element k must correspond to
            // DateAndTime[k].
            Assert.IsTrue((Math.Abs(expected_pred_tide_height[0] - pred_tide_height[0]) < 0.001));
            Assert.IsTrue((Math.Abs(expected_pred_tide_height[1] - pred_tide_height[1]) < 0.001));
        }
        /// <summary>
        /// Same array form as TestCaseTide2 at a high-latitude position with two times three hours
        /// apart.
        /// </summary>
        [TestMethod]
        public void TestCaseTide3()
        {

            double TargetLongitude = 20.31819;
            double TargetLatitude = 71.834423;

            DateTime TimeAndDate1 = new DateTime(2016, 3, 10, 11, 0, 0, DateTimeKind.Utc);
            DateTime TimeAndDate2 = new DateTime(2016, 3, 10, 14, 0, 0);

            DateTime[] DateAndTime = new DateTime[2] { TimeAndDate1, TimeAndDate2 };

            TideModel.Tide tide = new TideModel.Tide();
            double[] pred_tide_height = tide.GetTideHeight(TargetLatitude, TargetLongitude, DateAndTime);
            double[] expected_pred_tide_height = new double[2] { 0.3226, 1.0287 };
            Assert.IsTrue((Math.Abs(expected_pred_tide_height[0] - pred_tide_height[0]) < 0.001));
            Assert.IsTrue((Math.Abs(expected_pred_tide_height[1] - pred_tide_height[1]) < 0.001));
        }
        /// <summary>
        /// Single-time tide prediction at a southern-hemisphere position, using the scalar overload
        /// again.
        /// </summary>
        [TestMethod]
        public void TestCaseTide4()
        {

            double TargetLongitude = -39.978;
            double TargetLatitude = -22.468;
            DateTime TimeAndDate = new DateTime(2016, 4, 21, 16, 0, 0, DateTimeKind.Utc);

            TideModel.Tide tide = new TideModel.Tide();
            double pred_tide_height = tide.GetTideHeight(TargetLatitude, TargetLongitude, TimeAndDate);
            double expected_pred_tide_height = (double)0.3837;
            Assert.IsTrue((Math.Abs(expected_pred_tide_height - pred_tide_height) < 0.001));
        }
        /// <summary>
        /// Checks EulerBeAlGa2CasCorrBeAlGa on fixed inputs (0.1, -0.2, 0.15), which returns three
        /// values.
        /// </summary>
        [TestMethod]
        public void TestCaseCbn1()
        {

            double[] Euler2Cbn = CASIUS6.Calibration.EulerBeAlGa2CasCorrBeAlGa(0.1, -0.2, 0.15);

            // The first output is the first input negated: 0.1 becomes -0.1. The other two outputs
            // are not simple sign flips of their inputs, as -0.2 maps to about 0.19899 and 0.15 to
            // about -0.16004.
            Assert.IsTrue((Math.Abs(Euler2Cbn[0] - (-0.1)) < 0.000001));
            Assert.IsTrue((Math.Abs(Euler2Cbn[1] - (0.198987397918739)) < 0.000001));
            Assert.IsTrue((Math.Abs(Euler2Cbn[2] - (-0.160041752418552)) < 0.000001));


        }
    }
}
