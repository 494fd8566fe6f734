/*
 * Holds one depth reading for a device at a given instrument time. The constructor sets all three
 * values once, and get-only properties expose them afterwards.
 */
using System;

using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// Class for processing Device Depth
    /// </summary>
    [Serializable]
    public class SingleDepthObs
    {
        /// <summary>
        /// Depth value
        /// </summary>
        private double m_dDepth;
        public double Depth { get { return m_dDepth; } }

        /// <summary>
        /// Validity time associated with the stored depth value
        /// </summary>
        private InstrumentTime m_ValidityTime = InstrumentTime.MinValue;
        /// <summary>
        /// Always replaced by the constructor argument, so MinValue appears only if a caller passes
        /// it.
        /// </summary>
        public InstrumentTime ValidityTime { get { return m_ValidityTime; } }

        /// <summary>
        /// UID of assoc for which we have depths to
        /// </summary>
        private DeviceUID m_DeviceUID;
        public DeviceUID DeviceUID { get { return m_DeviceUID; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dRange">Depth in m</param>
        /// <param name="ValidityTime">Validity time of the depth</param>
        /// <param name="deviceUID">UID of device for which the depth is from</param>
        public SingleDepthObs(double dRange, InstrumentTime ValidityTime, DeviceUID deviceUID)
        {
            // The parameter named dRange carries the depth. It is stored unchecked, so NaN or
            // negative values pass straight through.
            m_dDepth = dRange;
            m_ValidityTime = ValidityTime;
            m_DeviceUID = deviceUID;
        }
    }
}
