/*
 * Carries a PRHCalibrationState with the pitch and roll corrections and error text for the
 * transceiver-to-ship tool.
 */
namespace Ixmebex.UI
{
    using System;

    [Serializable]
    public class TransceiverShipCalibrationStateEventArgs : EventArgs
    {
        private PRHCalibrationState m_CalibrationState;
        private double m_CorrectedRoll;
        private double m_CorrectedPitch;
        private string m_Error;

        /// <summary>
        /// Takes pitch before roll, the opposite of AttitudeCalibrationStateEventArgs, so argument
        /// lists cannot be copied between the two.
        /// </summary>
        public TransceiverShipCalibrationStateEventArgs(
            PRHCalibrationState state, 
            double dCorrectedPitch, double dCorrectedRoll,
            string error)
        {
            m_CalibrationState = state;
            m_CorrectedPitch = dCorrectedPitch;
            m_CorrectedRoll = dCorrectedRoll;
            m_Error = error;
        }

        public PRHCalibrationState CalibrationState
        {
            get { return m_CalibrationState; }
        }

        public double CorrectedRoll
        {
            get { return m_CorrectedRoll; }
        }
        public double CorrectedPitch
        {
            get { return m_CorrectedPitch; }
        }

        public string Error
        {
            get { return m_Error; }
        }
    }
}
