/*
 * Immutable snapshot of transceiver attitude data: observation count, raw pitch and roll, their
 * corrections and standard deviations, and a time stamp. Nothing is computed here; each property
 * returns its constructor argument unchanged.
 */
namespace Ixmebex.UI
{
    using System;

    [Serializable]
    public class TransceiverCalibrationDataEventArgs : EventArgs
    {
        private int         m_nNumberTCVObs;
        private double      m_dTCVPitchRaw;
        private double      m_dTCVRollRaw;
        private double      m_dTCVPitchCorrection;
        private double      m_dTCVRollCorrection;
        private double      m_dTCVPitchSD;
        private double      m_dTCVRollSD;
        private DateTime    m_dtTCVTimeStamp;

        /// <summary>
        /// Arguments come in pitch-then-roll pairs; because all are doubles, a swapped pair still
        /// compiles and is stored as given.
        /// </summary>
        public TransceiverCalibrationDataEventArgs(
            int     numTcvObs, double tcvPitchRaw, double tcvRollRaw,
            double tcvPitchCorrection, double tcvRollCorrection, 
            double tcvPitchSD, double tcvRollSD, DateTime tcvrTimeStamp)
        {
            m_nNumberTCVObs = numTcvObs;
            m_dTCVPitchRaw = tcvPitchRaw;
            m_dTCVRollRaw = tcvRollRaw;
            m_dTCVPitchCorrection = tcvPitchCorrection;
            m_dTCVRollCorrection = tcvRollCorrection;
            m_dTCVPitchSD = tcvPitchSD;
            m_dTCVRollSD = tcvRollSD;
            m_dtTCVTimeStamp = tcvrTimeStamp;
        }

        public int NumberTransceiverObservations
        {
            get { return m_nNumberTCVObs; }
        }

        public double TransceiverRawPitch
        {
            get { return m_dTCVPitchRaw; }
        }

        public double TransceiverRawRoll
        {
            get { return m_dTCVRollRaw; }
        }

        public double TransceiverCorrectionPitch
        {
            get { return m_dTCVPitchCorrection; }
        }

        public double TransceiverCorrectionRoll
        {
            get { return m_dTCVRollCorrection; }
        }

        public double TransceiverSDPitch
        {
            get { return m_dTCVPitchSD; }
        }

        public double TransceiverSDRoll
        {
            get { return m_dTCVRollSD; }
        }

        /// <summary>
        /// A DateTime, whereas the composite ship sample uses InstrumentTime.
        /// </summary>
        public DateTime TransceiverTimeStamp
        {
            get { return m_dtTCVTimeStamp; }
        }       
    }
}
