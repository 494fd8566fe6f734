/*
 * Pairs a calibration period length in seconds with its display text. ToString returns that text,
 * so controls that show items through ToString display the description. Both values are stored as
 * given and can be replaced later through their properties.
 */
using System;

namespace Ixmebex.UI
{
    public class CalibrationPeriodEntry
    {
        private int m_nSeconds;
        public int Seconds
        {
            get
            {
                return m_nSeconds;
            }
            set
            {
                m_nSeconds = value;
            }
        }

        private string m_sDescription = String.Empty;
        public string Description
        {
            get
            {
                return m_sDescription;
            }
            set
            {
                m_sDescription = value;
            }
        }

        public CalibrationPeriodEntry(int nSecs, string sDescription)
        {
            m_nSeconds = nSecs;
            m_sDescription = sDescription;
        }

        public override string ToString()
        {
            return m_sDescription;
        }
    }
}
