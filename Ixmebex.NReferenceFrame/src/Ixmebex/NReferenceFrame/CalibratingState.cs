/*
 * Names the calibration states: the X, Y and Z offsets and the heading offset, and the sources a
 * calibrating beacon is given (nearest, a-priori and backup).
 */
namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Enumeration for the various reference frame calibration states.
    /// </summary>
    public enum CalibratingState
    {
        X_OFFSET,
        Y_OFFSET,
        Z_OFFSET,
        HEADING_OFFSET,
        Nearest,
        Apriori,
        Backup
    }
}
