/*
 * Names four calibration states: the X, Y and Z offsets and the heading offset.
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
        HEADING_OFFSET
    }
}
