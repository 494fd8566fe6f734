/*
 * A USBL range that both is and holds its parts. It inherits the range, vector and phase
 * interfaces, and also exposes the raw Range, USBLVector and USBLPhaseData objects, plus internal
 * roll and pitch.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// The base class for all USBL style ranges
    /// </summary>
    public interface IUSBLRangeObs : IRangeObs, IUSBLVectorObs, IUSBLPhaseDataObs
    {
        /// <summary>
        /// The raw range information
        /// </summary>
        IRangeObs Range { get; set; }

        /// <summary>
        /// The raw USBL vector information
        /// </summary>
        IUSBLVectorObs USBLVector { get; set; }

        /// <summary>
        /// The raw USBL phase information
        /// </summary>
        IUSBLPhaseDataObs USBLPhaseData { get; set; }

        double InternalRoll { get; set; }

        double InternalPitch { get; set; }
    }
}
