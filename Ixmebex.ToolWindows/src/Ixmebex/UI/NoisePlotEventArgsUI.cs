/*
 * Packages one survey result for the plotting screen as an EventArgs. The constructor takes every
 * value at once, and the get-only properties hand them back. Each of the three reading lists is
 * copied into a new list during construction, so later changes to the caller's lists don't reach
 * the plot. The NoiseReading objects themselves are still shared with the caller.
 */
using System;
using System.Collections.Generic;


namespace Ixmebex.UI
{
    /// <summary>
    /// Marked serializable along with NoiseReading, so the whole object can be serialized,
    /// including its reading lists.
    /// </summary>
    [Serializable]
    public class NoisePlotEventArgsUI : EventArgs
    {
        private int m_nBandwidth;
        private int m_nAttenuation;
        /// <summary>
        /// Stored as passed with no check, so it may be null or empty.
        /// </summary>
        private String m_sSuggestedAttenuation;
        private double m_dSpectrumOffset;
        private double m_dMinFrequency;
        private double m_dMaxFrequency;
        private List<NoiseReading> m_peakObs;
        private List<NoiseReading> m_averageObs;
        private List<NoiseReading> m_currentObs;

        public int RxBandWidth
        {
            get { return m_nBandwidth; }
        }

        public int Attenuation
        {
            get { return m_nAttenuation; }
        }

        public double MinFrequency
        { 
            get { return m_dMinFrequency; }
        }

        public double MaxFrequency
        {
            get { return m_dMaxFrequency; }
        }

        public double SpectrumOffset
        {
            get { return m_dSpectrumOffset; }
        }

        public String SuggestedAttenuationDescription
        {
            get { return m_sSuggestedAttenuation; }
        }

        /// <summary>
        /// Returns the internal copy itself, so a handler that adds or removes readings changes
        /// what every other handler sees; the same is true of the two properties below.
        /// </summary>
        public List<NoiseReading> PeakObservtions
        {
            get { return m_peakObs; }
        }

        public List<NoiseReading> AverageObservations
        {
            get { return m_averageObs; }
        }

        public List<NoiseReading> CurrentObservations
        {
            get { return m_currentObs; }
        }

        public NoisePlotEventArgsUI(int rxBandwidth, 
            List<NoiseReading> peakObs, 
            List<NoiseReading> averageObs, 
            List<NoiseReading> currentObs, 
            double lowestFrequency, 
            double highestFrequency, 
            double spectrumOffset, 
            int attenuation, 
            String suggestedAttenuation)
        {
            m_nBandwidth = rxBandwidth;
            // The List copy constructor throws ArgumentNullException when peakObs is null, and
            // averageObs and currentObs behave the same way.
            m_peakObs = new List<NoiseReading>(peakObs);
            m_averageObs = new List<NoiseReading>(averageObs);
            m_currentObs = new List<NoiseReading>(currentObs);
            m_dMinFrequency = lowestFrequency;
            m_dMaxFrequency = highestFrequency;
            m_dSpectrumOffset = spectrumOffset;
            m_nAttenuation = attenuation;
            m_sSuggestedAttenuation = suggestedAttenuation;
        }
    }
}
