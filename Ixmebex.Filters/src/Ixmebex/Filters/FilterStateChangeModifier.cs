/*
 * Why a single filter fired its state-change event; carried as the code of FilterXUpdateEventArgs:
 * a state update of the Kalman or least-squares solvers, or an iterated extended-Kalman solve.
 */
namespace Ixmebex.Filters
{
    public enum FilterStateChangeModifier
    {
        StateDataUpdate = 0,
        Calculate_EKF = 1
    }
}
