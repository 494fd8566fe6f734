/*
 * A detected signal's USBL direction vector and its diagnostics, both read-only.
 */
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// The abstract class holding range  measurements
    /// </summary>
    public interface ISignalDetectedInfo : IDataItem
    {
        IUSBLVectorObs UsblVector{get; }
        IDiagnostics Diagnostics { get; }
    }
}
