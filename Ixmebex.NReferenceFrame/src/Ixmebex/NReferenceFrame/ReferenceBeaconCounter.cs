/*
 * Holds two counts, reference beacons and fixed reference beacons, set together by the constructor
 * and changeable one at a time through the properties.
 */
namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// ReferenceBeaconCounter class
    /// </summary>
    public class ReferenceBeaconCounter
    {
        #region Private Data

        /// <summary>
        /// Neither count is checked, so negative values, or a fixed count larger than the reference
        /// count, are stored as given; code reading them must not assume any relation between the
        /// two.
        /// </summary>
        private int m_nReferenceBeacons;
        private int m_nFixedReferenceBeacons;

        #endregion

        #region Constructor

        /// <summary>
        /// Default ReferenceBeaconCounter constructor taking two int parameters.
        /// </summary>
        /// <param name="nReferenceBeacons">Number of reference beacons in a <see cref="ReferenceBeaconCounter"/></param>
        /// <param name="nFixedReferenceBeacons">Number of fixed reference beacons in a <see cref="ReferenceBeaconCounter"/></param>
        public ReferenceBeaconCounter(int nReferenceBeacons, int nFixedReferenceBeacons)
        {
            m_nReferenceBeacons      = nReferenceBeacons;
            m_nFixedReferenceBeacons = nFixedReferenceBeacons;
        }

        #endregion

        #region Public Accessors

        /// <summary>
        /// Get or Set the number of reference beacons.
        /// </summary>
        public int ReferenceBeacons
        {
            get { return m_nReferenceBeacons; }
            // The setter replaces the value outright and there is no increment helper, so callers
            // counting beacons must read the value, add to it and write it back.
            set { m_nReferenceBeacons = value; }
        }

        /// <summary>
        /// gets or Set the number of fixed reference beacons.
        /// </summary>
        public int FixedReferenceBeacons
        {
            get { return m_nFixedReferenceBeacons; }
            set { m_nFixedReferenceBeacons = value; }
        }

        #endregion
    }
}
