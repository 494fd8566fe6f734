/*
 * Holds a range, a heading and a bearing for one observation, fixed in the constructor and exposed
 * through get-only properties. Being [Serializable], all three doubles are included in binary
 * serialisation.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    ///<summary>
    ///Provides a Sprint Observation Class
    ///</summary>
    [Serializable()]
    public class SprintObs
    {
        /// <summary>
        /// RPY Range value
        /// </summary>
        private double m_dRange;
        public double Range
        {
            get { return m_dRange; }
        }

        /// <summary>
        /// RPY Heading Value
        /// </summary>
        private double m_dHeading;
        public double Heading
        {
            get { return m_dHeading; }
        }

        /// <summary>
        /// RPY Bearing Value
        /// </summary>
        private double m_dBearing;
        public double Bearing
        {
            get { return m_dBearing; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dRange">Range value</param>
        /// <param name="dHeading">Heading in radians</param>
        /// <param name="dBearing">Bearing in radians</param>
        public SprintObs(double dRange, double dHeading, double dBearing)
        {
            // Heading and bearing are in radians per the constructor contract, and the range unit
            // is not fixed here. No value is checked or normalised, so angles outside 0 to 2π are
            // stored unchanged.
            m_dRange = dRange;
            m_dHeading = dHeading;
            m_dBearing = dBearing;
        }
    }
}
