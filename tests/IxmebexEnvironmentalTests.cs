/*
 * Tests of the environmental helpers against published check values (Mackenzie 1981, UNESCO 1983
 * sound speed and depth), the formula limits, the depth-to-pressure solver as the inverse of the
 * depth formula, the atlas depth levels (the atlas lookups need SoSdata*.dat grids, not in the tree), and
 * the grid converter on small text grids under a comma-decimal culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using EnvironmentalHelpers;
using Ixmebex.Environmental;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class IxmebexEnvironmentalTests
    {
        private double m_savedLatitude;
        private double m_savedAtmosphere;

        [TestInitialize]
        public void SaveStatics()
        {
            m_savedLatitude = Converters.Latitude;
            m_savedAtmosphere = Converters.AtmosphericPressureInKPa;
        }

        [TestCleanup]
        public void RestoreStatics()
        {
            Converters.Latitude = m_savedLatitude;
            Converters.AtmosphericPressureInKPa = m_savedAtmosphere;
        }

        [DataTestMethod]
        [DataRow(SoundSpeedComputationFormula.Mackenzie, 35.0, 1000.0, 25.0, 0.0, 1550.744, 0.001)]
        [DataRow(SoundSpeedComputationFormula.ChenAndMillero, 40.0, 9712.653, 40.0, 30.0, 1731.995, 0.005)]
        [DataRow(SoundSpeedComputationFormula.Medwin, 35.0, 100.0, 10.0, 0.0, 1491.59, 1e-6)]
        public void ComputeSoundSpeed_MatchesFormulaCheckValues(SoundSpeedComputationFormula formula,
            double salinity, double depth, double temperature, double latitude, double expected, double tolerance)
        {
            Assert.AreEqual(expected, SoundVelocityComputations.ComputeSoundSpeed(formula, salinity, depth, temperature, latitude), tolerance);
        }

        [TestMethod]
        public void ComputeSoundSpeed_OutsideFormulaLimitsOrMissingInputIsNaN()
        {
            Assert.IsTrue(double.IsNaN(SoundVelocityComputations.ComputeSoundSpeed(SoundSpeedComputationFormula.Medwin, 35, 1001, 10, 0)));
            Assert.IsTrue(double.IsNaN(SoundVelocityComputations.ComputeSoundSpeed(SoundSpeedComputationFormula.ChenAndMillero, 4.9, 100, 10, 0)));
            Assert.IsTrue(double.IsNaN(SoundVelocityComputations.ComputeSoundSpeed(SoundSpeedComputationFormula.Mackenzie, 35, 100, double.NaN, 0)));
        }

        [TestMethod]
        public void ChenAndMilleroMaxDepthIsTheDepthOf1000Bar()
        {
            Converters.Latitude = 30.0;

            SoundVelocityComputations.GetSvCalculationBoundaryValues(SoundSpeedComputationFormula.ChenAndMillero,
                out _, out _, out _, out double maxDepth, out _, out _);

            Assert.AreEqual(9712.653, maxDepth, 0.001);
            Assert.IsTrue(double.IsNaN(SoundVelocityComputations.ComputeSoundSpeed(SoundSpeedComputationFormula.ChenAndMillero, 35, 11000, 2, 30)));
        }

        [TestMethod]
        public void DelGrossoMaxDepthIsTheDepthOf1000KgPerCm2()
        {
            Converters.Latitude = 30.0;

            SoundVelocityComputations.GetSvCalculationBoundaryValues(SoundSpeedComputationFormula.DelGrosso,
                out _, out _, out _, out double maxDepth, out _, out _);

            Assert.AreEqual(Converters.ConvertPressureToDepth(980.665, Converters.PressureUnit.Bar, false), maxDepth, 0.001);
        }

        [DataTestMethod]
        [DataRow(10000.0, Converters.PressureUnit.DBar, false)]
        [DataRow(1000.0, Converters.PressureUnit.Bar, false)]
        [DataRow(100100.0, Converters.PressureUnit.kPa, true)]
        [DataRow(10197162.13, Converters.PressureUnit.KgPerM2, false)]
        public void ConvertPressureToDepth_MatchesUnescoCheckValue(double pressure, Converters.PressureUnit unit, bool deductAtmosphere)
        {
            Converters.Latitude = 30.0;
            Converters.AtmosphericPressureInKPa = 100.0;

            Assert.AreEqual(9712.653, Converters.ConvertPressureToDepth(pressure, unit, deductAtmosphere), 0.001);
        }

        [TestMethod]
        public void DepthToBar_IsInverseOfConvertPressureToDepth()
        {
            Converters.Latitude = 45.0;

            double bar = Converters.DepthToBar(5000.0, 45.0);

            Assert.AreEqual(5000.0, Converters.ConvertPressureToDepth(bar, Converters.PressureUnit.Bar, false), 0.001);
        }

        [TestMethod]
        public void GetSspDepths_AreWorldOceanAtlasStandardLevels()
        {
            var expected = new List<double>();
            for (double d = 0; d <= 100; d += 5) expected.Add(d);
            for (double d = 125; d <= 500; d += 25) expected.Add(d);
            for (double d = 550; d <= 2000; d += 50) expected.Add(d);
            for (double d = 2100; d <= 5500; d += 100) expected.Add(d);

            CollectionAssert.AreEqual(expected, WoA.WoA.getSspDepths());
        }

        [TestMethod]
        public void MakeBinaryDataFilesD4_UnderCommaCultureReadsDotDecimals()
        {
            string sPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Ixmebex\\SoundSpeed\\";
            if (File.Exists(sPath + "SoSdata01v2d4.dat"))
                Assert.Inconclusive("Atlas grids are installed; they are not overwritten.");
            Directory.CreateDirectory(sPath);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                for (int i = 1; i <= 16; i++)
                    File.WriteAllLines(sPath + "SoSdata" + i.ToString("00") + "v2d4.txt", Enumerable.Repeat("1500.5\t1501.25", 360));
                WoA.WoA.makeBinaryDataFilesD4();

                Assert.AreEqual(1500.5, WoA.WoA.loadSSP(0, 0, 1, "SoSdata01v2d4.dat", 1)[0]);
                Assert.AreEqual(1501.25, WoA.WoA.loadSSP(359, 1, 1, "SoSdata16v2d4.dat", 2)[0]);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                for (int i = 1; i <= 16; i++)
                {
                    File.Delete(sPath + "SoSdata" + i.ToString("00") + "v2d4.txt");
                    File.Delete(sPath + "SoSdata" + i.ToString("00") + "v2d4.dat");
                }
            }
        }
    }
}
