/*
 * Bundles a reference frame with its ReferenceFrameData so the pair can be saved and loaded
 * together as one serializable object.
 */
using System;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Just a class to bundle up all the bits relating to a ref frame that need saving and loading.
    /// Easier to encapsulate...
    /// </summary>
    [Serializable()]
    public class ReferenceFrameInfo
    {
        /// <summary>
        /// Reference frame to which this object pertains.
        /// </summary>
        public IReferenceFrame IRF;
        /// <summary>
        /// Reference frame data pertaining to <see cref="IRF"/>.
        /// </summary>
        public ReferenceFrameData Data;

        /// <summary>
        /// Construct a new instance of the object.
        /// </summary>
        /// <param name="irf"><see cref="Ixmebex.NReferenceFrame.IReferenceFrame"/> to which this object pertains.</param>
        /// <param name="data"><see cref="ReferenceFrameData"/> pertaining to <paramref name="irf"/>.</param>
        public ReferenceFrameInfo(IReferenceFrame irf, ReferenceFrameData data)
        {
            // Both are public fields and can be replaced after construction; binary serialization
            // of an instance also needs the object behind IRF to be serializable.
            this.IRF = irf;
            this.Data = data;
        }
    }
}
