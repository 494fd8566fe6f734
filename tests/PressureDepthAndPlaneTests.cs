/*
 * The environmental converters and the riser geometry: pressure in
 * pascals and readings already given as a depth (metres or feet of sea water) convert to the same
 * UNESCO check depth as the other units, and a line parallel to a plane has no intersection.
 */
namespace Tests
{
    using System;
    using CenterSpace.NMath.Core;
    using Ixmebex.Environmental;
    using Ixmebex.UIControls;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    [TestClass]
    public class PressureDepthAndPlaneTests
    {
        // The depth sensors pass Pa (beacon pressure replies), Depth (Midas SVX2) and the DigiQuartz
        // units Depth and fsw; each gives the depth its reading stands for.
        [DataTestMethod]
        [DataRow(1.0e8, Converters.PressureUnit.Pascals)]
        [DataRow(9712.653, Converters.PressureUnit.Depth)]
        [DataRow(9712.653 / 0.3048, Converters.PressureUnit.Fsw)]
        public void ConvertPressureToDepth_PascalsAndDepthReadingsGiveTheirDepth(double dValue, Converters.PressureUnit eUnit)
        {
            double dSavedLatitude = Converters.Latitude;
            try
            {
                Converters.Latitude = 30.0;

                Assert.AreEqual(9712.653, Converters.ConvertPressureToDepth(dValue, eUnit, false), 0.001);
            }
            finally
            {
                Converters.Latitude = dSavedLatitude;
            }
        }

        // A beacon lying level runs parallel to the horizontal planes of the profile, so its
        // segment meets no plane.
        [TestMethod]
        public void PlaneIntersection_ParallelLineHasNone()
        {
            Plane3D plane = new Plane3D(new DoubleVector(0.0, 0.0, 1.0), new Point3D(0, 0, -150.0));

            Assert.IsNull(plane.Intersection(new Line3D(new Point3D(0, 0, -50.0), new DoubleVector(1.0, 0.0, 0.0))));
        }
    }
}
