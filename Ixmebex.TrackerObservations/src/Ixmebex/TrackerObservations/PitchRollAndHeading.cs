/*
 * Holds a pitch/roll observation and a heading observation side by side as one attitude record.
 * Both start null after the parameterless constructor and are set independently through their
 * properties, so a consumer should check each one for null before use.
 */
using Ixmebex.Observations;


namespace Ixmebex.TrackerObservations
{
    /// <summary>
    /// External interface for pitch roll and heading. Separates the pitch roll and 
    /// headings but still keeps the coherency between the two
    /// </summary>
    public class PitchRollAndHeading
    {
        private IPitchRollObs m_PitchRollObs;
        private IHeadingObs m_HeadingObs;

        public PitchRollAndHeading()
        {
        }

        /// <summary>
        /// Pitch Roll Observation
        /// </summary>
        public IPitchRollObs PitchRollObs
        {
            get { return m_PitchRollObs; }
            set { m_PitchRollObs = value; }
        }

        /// <summary>
        /// Heading Observation
        /// </summary>        
        public IHeadingObs HeadingObs
        {
            get { return m_HeadingObs; }
            set { m_HeadingObs = value; }
        }
    }
}
