/*
 * Surface case with low motion: a vessel drifting at 0.1 m/s fixes a beacon 1500 m down and 80 m
 * off with its hull transceiver.
 */
namespace SprintFilterTest
{
    public class TestCase2LMData : BaseTestData
    {
        public TestCase2LMData()
        {
            lev_fsd_gps = new[] { -4.0, 0.8, -22.0 };
            lev_fsd_usbl = new[] { 6.0, -2.0, 5.0 };
            beta_pitch_mm = -0.8;
            alpha_roll_mm = 0.4;
            gamma_heading_mm = -2.0;
            Beacon_Tat = 0.2;
            usbl_toa = 2500.62;
            AHRS_Matrix = AttitudeTable(2488.0, 2504.0, new[] { -0.5, 0.2, 271.0 }, new[] { 0.4, 0.7, 0.3 }, 10.0);
            double[] vessel = { -12.25, 45.75, 0.0 };
            Generate(false, vessel, new[] { 0.06, -0.08, 0.0 }, 2489.0, 2503.0, Offset(vessel, -60.0, 53.0, 1500.0));
        }
    }
}
