/*
 * Subsea case as TestCase29, with the vehicle pitching, rolling and turning: its attitude table
 * gives the transceiver's orientation at reception.
 */
namespace SprintFilterTest
{
    public class TestCase30Data : BaseTestData
    {
        public TestCase30Data()
        {
            lev_fsd_gps = new[] { 1.0, 0.5, -12.0 };
            beta_pitch_mm = 180.0;
            gamma_heading_mm = 4.0;
            Beacon_Tat = 0.1;
            usbl_toa = 3000.2;
            AHRS_Matrix = AttitudeTable(2990.0, 3004.0, new[] { 3.0, -2.0, 120.0 }, new[] { 1.0, 1.0, 2.0 }, 9.0);
            double[] vessel = { 60.1, 1.9, 0.0 };
            Generate(true, vessel, new[] { 0.02, 0.01, 0.0 }, 2989.0, 3003.0, Offset(vessel, 100.0, -110.0, 1200.0));
        }
    }
}
