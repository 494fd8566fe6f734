/*
 * Event data for one raw attitude reading: the heading and pitch/roll observations, the reference
 * frame they are measured against, and how long they stay valid. The constructor sets every field
 * and the properties are read-only, so an instance is a fixed snapshot. Unlike the Filters event
 * args, this class has no [Serializable] attribute.
 */
using System;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// Class for Raw Pitch Roll Heading Event 
    /// </summary>
    public class RawPitchRollHeadingEventArgs : EventArgs
    {
        /// <summary>
        /// Object used to hold Heading
        /// </summary>
        private IHeadingObs m_Heading;
        public IHeadingObs Heading { get { return m_Heading; } }

        /// <summary>
        /// Object used to hold Pitch and Roll
        /// </summary>
        private IPitchRollObs m_PitchRoll;
        public IPitchRollObs PitchRoll { get { return m_PitchRoll; } }

        /// <summary>
        /// The Reference Frame UID m_PitchRoll & m_Heading are vs.
        /// </summary>
        private ReferenceFrameUID m_RelativeTo;
        public ReferenceFrameUID RelativeTo { get { return m_RelativeTo; } }

        /// <summary>
        /// Options timeout (in seconds) after which the attitude is no longer valid
        /// </summary>
        private double m_dLongevityInSeconds = Double.NaN;
        /// <summary>
        /// The NaN initialiser is always overwritten by the constructor. If a caller passes NaN,
        /// every comparison with it is false, so readers should test with double.IsNaN before
        /// comparing it against elapsed time.
        /// </summary>
        public double LongevityInSeconds { get { return m_dLongevityInSeconds; } }

        /// <summary>
        /// Args containing new Pitch, Roll and Heading information
        /// </summary>
        /// <param name="headingObs">Heading measurement</param>
        /// <param name="pitchRollObs">Pitch & Roll measurement</param>
        /// <param name="relativeTo">Reference Frame these Pitch, Roll & Heading are vs.</param>
        /// <param name="dLongevityInSeconds">Timeout (in seconds) after which the attitude is no longer valid</param>
        public RawPitchRollHeadingEventArgs(IHeadingObs headingObs, IPitchRollObs pitchRollObs, 
                                            ReferenceFrameUID relativeTo, double dLongevityInSeconds)
        {
            // Observations are kept by reference, so a later change to them shows through these
            // args.
            m_Heading = headingObs;
            m_PitchRoll = pitchRollObs;
            m_RelativeTo = relativeTo;
            m_dLongevityInSeconds = dLongevityInSeconds;
        }
    }
}
