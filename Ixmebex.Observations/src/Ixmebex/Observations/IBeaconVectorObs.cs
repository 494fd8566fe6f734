/*
 * Pairs a USBL direction vector with its signal diagnostics, sound velocity and a calibration
 * flag. It does not extend IDataItem, yet offers the same CommonTime-based ToString overloads.
 */
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    /// <summary>
    /// Interface for holding beacon vector data
    /// </summary>
    public interface IBeaconVectorObs
    {
        //=================================================================================
        // Sub-object accessors
        IUSBLVectorObs Vector { get; }
        IDiagnostics Diagnostics { get; }

        double SoundVelocity { get; set; }

        bool Calibrated { get; set; }

        string ToString(CommonTime commonTime);

        string ToString(string type, CommonTime commonTime);
    }

}
