/*
 * Carries a zone name and its convergence angle to event handlers; both values are set once by the
 * constructor and are read-only after that.
 */
using System;

namespace Ixmebex.Geodesy
{
    [Serializable]
    public class ZoneAndConvergenceEventArgs : EventArgs
    {
        private readonly double m_dConvergence = 0;
        private readonly string m_sZone= "";

        /// <summary>
        /// A null sZone is stored as given, so Zone can return null despite the empty-string
        /// default.
        /// </summary>
        public ZoneAndConvergenceEventArgs(string sZone, double dConvergence)
        {
            m_dConvergence = dConvergence;
            m_sZone = sZone;
        }

        public string Zone 
        {
            get
            {
                return m_sZone; 
            }
        }

        public double Convergence 
        { 
            get
            {
                return m_dConvergence; 
            }
        }
    }

}
