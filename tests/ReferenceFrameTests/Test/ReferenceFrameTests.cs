/*
 * Chains three ReferenceFrameHelpers conversions. Vessel and Lodestar angles give transceiver
 * angles, Lodestar plus transceiver angles give vessel angles, and transceiver plus vessel angles
 * give Lodestar angles. Each result must match its starting input within 0.000001.
 */
using Moq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Ixmebex.NReferenceFrame;

namespace ReferenceFrameTests.Test
{
    [TestClass]
    public class ReferenceFrameTests
    {
        [TestMethod]
        public void ReferenceFrameHelper1()
        {
            // Vessel orientation
            const double hgt = 1.0;
            // Six distinct input values mean an argument swapped between positions shows up as a
            // failed assert.
            const double orn = 2.0;
            const double stb = 3.0;

            // Lodestar orientation
            const double pch = 4.0;
            const double rol = 5.0;
            const double yaw = 6.0;


            // --> Lodestar 
            ReferenceFrameHelpers.CalculateLodestarToTcvrOrientation(
                    hgt, orn, stb, pch, rol, yaw,
                    out double atPch, out double atRol, out double atYaw);

            // --> Vessel reference point
            ReferenceFrameHelpers.CalculateTcvrToVesselOrientation(
                    pch, rol, yaw, atPch, atRol, atYaw,
                    out double hgtVessel, out double ornVessel, out double stbVessel);

            // --> Lodestar
            ReferenceFrameHelpers.CalculateVesselToLodestarOrientation(
                    atPch, atRol, atYaw,
                    hgt, orn, stb,
                    out double resultPch, out double resultRol, out double resultYaw);

            // These check only the first two calls, since the third call starts from the original
            // vessel angles.
            Assert.AreEqual(hgt, hgtVessel, delta: 0.000001);
            Assert.AreEqual(orn, ornVessel, delta: 0.000001);
            Assert.AreEqual(stb, stbVessel, delta: 0.000001);

            // These depend only on the first and third calls.
            Assert.AreEqual(pch, resultPch, delta: 0.000001);
            Assert.AreEqual(rol, resultRol, delta: 0.000001);
            Assert.AreEqual(yaw, resultYaw, delta: 0.000001);

        }


    }
}
