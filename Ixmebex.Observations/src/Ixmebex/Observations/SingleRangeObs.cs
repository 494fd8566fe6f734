/*
 * Holds one measured range, tied to the device it was measured to and the instrument time at which
 * it holds. The constructor fixes all three values, and get-only properties expose them.
 */
using System;

using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// This defines one single measured range
    /// </summary>
    [Serializable]
    public class SingleRangeObs
    {
        /// <summary>
        /// Range value
        /// </summary>
        private double m_dRange;
        public double Range{get { return m_dRange; }}

        /// <summary>
        /// Validity time associated with the stored range value
        /// </summary>
        private InstrumentTime m_ValidityTime = InstrumentTime.MinValue;
        /// <summary>
        /// The MinValue initialiser is always overwritten by the constructor, so the stored time is
        /// whatever the caller passed.
        /// </summary>
        public InstrumentTime ValidityTime { get { return m_ValidityTime; } }

        /// <summary>
        /// UID of assoc for which we have ranges to
        /// </summary>
        private DeviceUID m_DeviceUID;
        public DeviceUID DeviceUID{get { return m_DeviceUID; }}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dRange">Range in m</param>
        /// <param name="ValidityTime">Validity time of the range</param>
        /// <param name="deviceUID">UID of device for which the range is from</param>
        public SingleRangeObs(double dRange, InstrumentTime ValidityTime, DeviceUID deviceUID)
        {
            // The range is stored as given, with no check for negative or NaN values.
            m_dRange = dRange;
            m_ValidityTime = ValidityTime;
            m_DeviceUID    = deviceUID;
        }
    }
}
