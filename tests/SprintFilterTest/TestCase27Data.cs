/*
 * Surface case with large vessel movement: a vessel at 4.5 m/s on a heavier swell fixes a beacon
 * 400 m down and about 600 m off with its hull transceiver.
 */
namespace SprintFilterTest
{
    public class TestCase27Data : BaseTestData
    {
        public TestCase27Data()
        {
            lev_fsd_gps = new[] { 12.0, 2.0, -25.0 };
            lev_fsd_usbl = new[] { -8.0, 1.5, 7.0 };
            beta_pitch_mm = 1.0;
            alpha_roll_mm = 0.5;
            gamma_heading_mm = -0.7;
            Beacon_Tat = 0.1;
            usbl_toa = 750.48;
            AHRS_Matrix = AttitudeTable(738.0, 754.0, new[] { 1.0, -1.5, 128.0 }, new[] { 2.0, 3.0, 1.5 }, 7.0);
            double[] vessel = { 28.7, -88.4, 0.0 };
            Generate(false, vessel, new[] { -2.8, 3.5, 0.0 }, 739.0, 753.0, Offset(vessel, -420.0, 430.0, 400.0));
        }
    }
}
