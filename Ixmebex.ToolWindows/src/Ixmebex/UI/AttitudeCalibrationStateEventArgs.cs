/*
 * Carries a calibration state together with the roll and pitch corrections computed when it was
 * raised, and error text that is empty unless the run stopped for lack of readings.
 */
namespace Ixmebex.UI
{
    using System;

    [Serializable]
    public class AttitudeCalibrationStateEventArgs : EventArgs
    {
        private CalibrationState m_CalibrationState;
        private double m_CorrectedRoll;
        private double m_CorrectedPitch;
        private string m_Error;

        public CalibrationState State
        {
            get { return m_CalibrationState; }
        }

        public double CorrectedPitch
        {
            get { return m_CorrectedPitch; }
        }

        public double CorrectedRoll
        {
            get { return m_CorrectedRoll; }
        }

        public string Error
        {
            get { return m_Error; }
        }

        /// <summary>
        /// Takes roll before pitch, the reverse of the property order, so callers must keep that
        /// order.
        /// </summary>
        public AttitudeCalibrationStateEventArgs(
            CalibrationState CalibrationState, 
            double          dRoll, 
            double          dPitch,
            string error)
        {
            m_CalibrationState = CalibrationState;
            m_CorrectedPitch = dPitch;
            m_CorrectedRoll = dRoll;
            m_Error = error;
        }
    }
}
