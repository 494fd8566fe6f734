/*
 * Immutable record of a Vru reading summary: device index, observation count, raw pitch and roll,
 * and a time stamp. The constructor sets the values once and they are exposed read-only.
 */
namespace Ixmebex.UI
{
    using System;

    [Serializable]
    public class VruCalibrationDataEventArgs : EventArgs
    {
        private int      m_DeviceIndex;
        private int      m_nNumberObs;
        private double   m_dPitchRaw;
        private double   m_dRollRaw;
        private DateTime m_dtTimeStamp;

        /// <summary>
        /// All five values are stored as given; nothing is checked or derived.
        /// </summary>
        public VruCalibrationDataEventArgs(
            int deviceIndex, int numberObservations,
                double rawPitch, double rawRoll, DateTime timeStamp)
        {
            m_DeviceIndex = deviceIndex;
            m_nNumberObs = numberObservations;
            m_dPitchRaw = rawPitch;
            m_dRollRaw = rawRoll;
            m_dtTimeStamp = timeStamp;
        }

        public int DeviceIndex
        {
            get { return m_DeviceIndex; }
        }

        public int NumberObservations
        {
            get { return m_nNumberObs; }
        }

        public double RawPitch
        {
            get { return m_dPitchRaw; }
        }

        public double RawRoll
        {
            get { return m_dRollRaw; }
        }

        public DateTime TimeStamp
        {
            get { return m_dtTimeStamp; }
        }
    }
}
