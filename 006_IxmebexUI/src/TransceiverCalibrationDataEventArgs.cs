/*
 * Carries one transceiver calibration sample to subscribers: the observation count, the latest raw
 * pitch and roll, the current pitch and roll correction, the standard deviations for the run, and
 * the sample time. Every field is written once by the constructor and only read afterwards. The
 * class is marked Serializable and holds only numbers and a DateTime, so it can be serialized as a
 * fixed snapshot.
 */
using System;

namespace Ixmebex.UI
{
    [Serializable()]
    public class TransceiverCalibrationDataEventArgs : EventArgs
    {
        #region Properties: Private
        private int m_nNumberTCVObs;
        private double m_dTCVPitchRaw;
        private double m_dTCVRollRaw;
        private double m_dTCVPitchCorrection;
        private double m_dTCVRollCorrection;
        private double m_dTCVPitchSD;
        private double m_dTCVRollSD;
        /// <summary>
        /// The time is a DateTime, while the composite sample types use InstrumentTime, so code
        /// filling this from those types has to map the time type itself.
        /// </summary>
        private DateTime m_dtTCVTimeStamp;
        #endregion Properties: Private

        #region Properties: Pulbic
        /// <summary>
        /// number of observations recieved from the device during calibration
        /// </summary>
        public int NumberTransceiverObservations { get { return m_nNumberTCVObs; } }

        /// <summary>
        /// transceiver raw pitch measurement
        /// </summary>
        public double TransceiverRawPitch { get { return m_dTCVPitchRaw; } }

        /// <summary>
        /// transceiver raw roll measurement
        /// </summary>
        public double TransceiverRawRoll { get { return m_dTCVRollRaw; } }

        /// <summary>
        /// transceiver pitch correction
        /// </summary>
        public double TransceiverCorrectionPitch { get { return m_dTCVPitchCorrection; } }
            
        /// <summary>
        /// transceiver roll correction
        /// </summary>
        public double TransceiverCorrectionRoll { get { return m_dTCVRollCorrection; } }
        
        /// <summary>
        /// standard deviation for pitch angle during calibration
        /// </summary>
        public double TransceiverSDPitch { get { return m_dTCVPitchSD; } }

        /// <summary>
        /// standard deviation for roll angle during calibration
        /// </summary>
        public double TransceiverSDRoll { get { return m_dTCVRollSD; } }
       
        /// <summary>
        /// time stamp of observation measurement
        /// </summary>
        public DateTime TransceiverTimeStamp { get { return m_dtTCVTimeStamp; } }
        #endregion Properties: Public

        /// <summary>
        /// Parameters follow the field order: count, raw pitch and roll, corrections, standard
        /// deviations, then time, with pitch before roll in every pair.
        /// </summary>
        public TransceiverCalibrationDataEventArgs(int numTcvObs, double tcvPitchRaw, double tcvRollRaw, 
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
       
    }
}
