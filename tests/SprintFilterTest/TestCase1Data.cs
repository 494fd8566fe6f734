/*
 * Surface case: a vessel making 1.4 m/s north-east, steady in pitch and roll and yawing gently,
 * fixes a beacon 900 m down and about 290 m off with its hull transceiver; the GPS antenna stands
 * 18 m above the reference point.
 */
namespace SprintFilterTest
{
    public class TestCase1Data : BaseTestData
    {
        public TestCase1Data()
        {
            lev_fsd_gps = new[] { 2.5, -1.2, -18.0 };
            lev_fsd_usbl = new[] { 10.0, 3.0, 6.5 };
            beta_pitch_mm = 0.5;
            alpha_roll_mm = -0.3;
            gamma_heading_mm = 1.2;
            Beacon_Tat = 0.03;
            usbl_toa = 1000.35;
            AHRS_Matrix = AttitudeTable(988.0, 1004.0, new[] { 0.3, -0.4, 33.0 }, new[] { 0.0, 0.0, 0.5 }, 8.0);
            double[] vessel = { 56.5, 3.2, 0.0 };
            Generate(false, vessel, new[] { 1.2, 0.8, 0.0 }, 989.0, 1003.0, Offset(vessel, 250.0, -150.0, 900.0));
        }
    }
}
