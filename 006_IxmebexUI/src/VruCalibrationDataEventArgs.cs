/*
 * Carries one VRU sample to subscribers: the source device index, the running observation count,
 * the latest raw pitch and roll, and the sample time, all fixed by the constructor and exposed
 * read-only.
 */
using Ixmebex.DeviceManager.Interface;
using System;

namespace Ixmebex.UI
{
    [Serializable()]
    public class VruCalibrationDataEventArgs : EventArgs
    {
        private int m_DeviceIndex;
        private int m_nNumberObs;
        private double m_dPitchRaw;
        private double m_dRollRaw;
        private DateTime m_dtTimeStamp;

        public int DeviceIndex { get { return m_DeviceIndex; } }
        public int NumberObservations { get { return m_nNumberObs; } }
        public double RawPitch { get { return m_dPitchRaw; } }
        public double RawRoll { get { return m_dRollRaw; } }
        public DateTime TimeStamp { get { return m_dtTimeStamp; } }

        /// <summary>
        /// Arguments are stored exactly as given, with no range or consistency checks.
        /// </summary>
        public VruCalibrationDataEventArgs(int deviceIndex, int numberObservations, double rawPitch, double rawRoll, DateTime timeStamp)
        {
            m_DeviceIndex = deviceIndex;
            m_nNumberObs = numberObservations;
            m_dPitchRaw = rawPitch;
            m_dRollRaw = rawRoll;
            m_dtTimeStamp = timeStamp;
        }
    }
}
