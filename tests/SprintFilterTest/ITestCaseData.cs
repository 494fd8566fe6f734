/*
 * Exposes AHRS samples as rows of time, pitch, roll and heading.
 */
namespace SprintFilterTest
{
    public interface ITestCaseData 
    {
        double[,] AHRS_Matrix { get; }
    }
}
