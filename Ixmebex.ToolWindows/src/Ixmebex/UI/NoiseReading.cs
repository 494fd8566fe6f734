/*
 * Holds one noise level at a fixed frequency. Only the level can be changed after construction,
 * and a counter that starts at 1 feeds a running average.
 */
using System;

namespace Ixmebex.UI
{
    [Serializable]
    public class NoiseReading
    {
        private double m_dFrequency_KHz; // in KHz
        private double m_dNoise_dB;
        private int m_nAverageCount;

        public double Frequency_KHz
        {
            get { return m_dFrequency_KHz; }
        }

        public double Noise_dB
        {
            get { return m_dNoise_dB; }
            set { m_dNoise_dB = value;  }
        }

        public NoiseReading()
        {
            m_dFrequency_KHz = 0;
            m_dNoise_dB = 0;
            m_nAverageCount = 1;
        }

        public NoiseReading(double dFrequency, double dNoise)
        {
            m_dFrequency_KHz = dFrequency;
            m_dNoise_dB = dNoise;
            m_nAverageCount = 1;
        }

        /// <summary>
        /// Each call advances the count before returning it and stops at 8: a fresh reading returns
        /// 2, 3 and so on up to 8, then 8 on every later call.
        /// </summary>
        public int GetAverageCount()
        {
            if (m_nAverageCount < 8)
            {
                m_nAverageCount++;
            }

            return m_nAverageCount;
        }
    }
}
