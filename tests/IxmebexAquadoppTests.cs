/*
 * The current-meter resolver: three beam readings of a known current give back its speed,
 * its direction relative to the meter and its compass heading; two bad beams refuse. One bad beam
 * leaves the pair of the other two, and each pair is weighted by its own two beams' spreads.
 */
using Ixmebex.Aquadopp;
using Ixmebex.Observations;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class IxmebexAquadoppTests
    {
        // Beams lean 60 degrees apart: a 200 mm/s current at 20 degrees reads 200·cos 20,
        // 200·cos 80 and 200·cos 40 along beams 1, 2 and 3, reported negated, with beam 3 in slot 1.
        static WaterCurrentSensorDataCollection Beams(byte amplitude1)
        {
            WaterCurrentSensorData[] beams =
            {
                new WaterCurrentSensorData(amplitude1, -187.93852, 10),
                new WaterCurrentSensorData(120, -153.20889, 10),
                new WaterCurrentSensorData(120, -34.72964, 10)
            };
            return new WaterCurrentSensorDataCollection(beams, true) { Available = true };
        }

        [TestMethod]
        public void ResolvesSpeedDirectionAndHeading_RefusesTwoBadBeams()
        {
            AquadoppResolver.Status status = AquadoppResolver.CalculateWaterCurrentFromBeamData(Beams(120), 90, out double speed, out double heading, out double beta);
            Assert.AreEqual(AquadoppResolver.Status.Good, status);
            Assert.AreEqual(200, speed, 0.01);
            Assert.AreEqual(20, beta, 0.01);
            Assert.AreEqual(70, heading, 0.01);

            WaterCurrentSensorDataCollection twoBad = Beams(20);
            twoBad.Current[1] = new WaterCurrentSensorData(20, -153.20889, 10);
            status = AquadoppResolver.CalculateWaterCurrentFromBeamData(twoBad, 90, out speed, out heading, out beta);
            Assert.IsTrue(double.IsNaN(speed));
            Assert.AreNotEqual(AquadoppResolver.Status.Good, status);
        }

        [TestMethod]
        public void PairsFollowTheBeamsInTheirSlots()
        {
            // Slot 1 (beam 3) fails its SNR with a wrong velocity: the pair of beams 1 and 2 is used.
            WaterCurrentSensorDataCollection slot1Bad = Beams(120);
            slot1Bad.Current[1] = new WaterCurrentSensorData(20, -100, 10);
            AquadoppResolver.Status status = AquadoppResolver.CalculateWaterCurrentFromBeamData(slot1Bad, 90, out double speed, out double heading, out double beta);
            Assert.AreEqual(AquadoppResolver.Status.BadSNR2 | AquadoppResolver.Status.UsingOnlyW12, status);
            Assert.AreEqual(200, speed, 0.01);
            Assert.AreEqual(20, beta, 0.01);

            // Slots 0 and 2 (beams 1 and 2) have no spread, so the pair of beams 1 and 2 outweighs
            // the others, which use slot 1's slightly wrong velocity.
            WaterCurrentSensorDataCollection weighted = Beams(120);
            weighted.Current[0] = new WaterCurrentSensorData(120, -187.93852, 0);
            weighted.Current[1] = new WaterCurrentSensorData(120, -163.20889, 10);
            weighted.Current[2] = new WaterCurrentSensorData(120, -34.72964, 0);
            status = AquadoppResolver.CalculateWaterCurrentFromBeamData(weighted, 90, out speed, out heading, out beta);
            Assert.AreEqual(AquadoppResolver.Status.Good, status);
            Assert.AreEqual(200, speed, 0.01);
            Assert.AreEqual(20, beta, 0.01);
        }
    }
}
