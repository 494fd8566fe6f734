/*
 * Error estimates for a navigation solution: position and velocity error ellipses with their
 * directions, plus depth, level, heading and down-velocity errors. There are no validity flags.
 */
namespace Ixmebex.Observations
{
    public interface INavigationQualityObs : IDataItem
    {
        double PositionErrorMajor { get; set; }
        double PositionErrorMinor { get; set; }
        double PositionErrorDirectionMajor { get; set; }
        double DepthError { get; set; }
        double NorthLevelError { get; set; }
        double EastLevelError { get; set; }
        double HeadingError { get; set; }
        double VelocityErrorMajor { get; set; }
        double VelocityErrorMinor { get; set; }
        double VelocityErrorDirectionMajor { get; set; }
        double VelocityDownError { get; set; }
    }
}
