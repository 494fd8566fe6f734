/*
 * Subsea case: a vessel holding station (2 cm/s drift) with a beacon at its reference point, and
 * a level vehicle 1200 m down and about 150 m off whose upward-looking transceiver fixes itself
 * from that beacon.
 */
namespace SprintFilterTest
{
    public class TestCase29Data : BaseTestData
    {
        public TestCase29Data()
        {
            lev_fsd_gps = new[] { 1.0, 0.5, -12.0 };
            beta_pitch_mm = 180.0;
            Beacon_Tat = 0.1;
            usbl_toa = 3000.2;
            AHRS_Matrix = AttitudeTable(2990.0, 3004.0, new double[3], new double[3], 10.0);
            double[] vessel = { 60.1, 1.9, 0.0 };
            Generate(true, vessel, new[] { 0.02, 0.01, 0.0 }, 2989.0, 3003.0, Offset(vessel, 100.0, -110.0, 1200.0));
        }
    }
}
