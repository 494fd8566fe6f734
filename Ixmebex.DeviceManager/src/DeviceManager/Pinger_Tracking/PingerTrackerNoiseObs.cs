/*
 * An immutable pair of a frequency and its noise level, built by PingerTracker from each key/value
 * entry of a noise measurement observation.
 */
using PingerTracking;

namespace DeviceManager.Pinger_Tracking
{
    public class PingerTrackerNoiseObs : IPingerTrackerNoiseObs
    {
        private readonly double m_dFrequency;
        private readonly double m_dNoise;

        public PingerTrackerNoiseObs(double frequency, double noise)
        {
            m_dFrequency = frequency;
            m_dNoise = noise;
        }

        public double Frequency => m_dFrequency;

        public double Noise => m_dNoise;
    }
}
