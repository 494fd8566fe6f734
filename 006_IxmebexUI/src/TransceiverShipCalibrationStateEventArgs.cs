/*
 * Carries a calibration state change to subscribers, together with the mean pitch and roll
 * corrections at that moment and an error text, which the tool leaves empty except when a device
 * has gone silent.
 */
using System;

namespace Ixmebex.UI
{
    [Serializable()]
    public class TransceiverShipCalibrationStateEventArgs : EventArgs
    {
        #region Properties: Private
        private PRHCalibrationState m_CalibrationState;
        private double m_CorrectedRoll;
        private double m_CorrectedPitch;
        private string  m_Error;
        #endregion Properties: Private

        #region Properties: Pulbic
        public PRHCalibrationState CalibrationState { get { return m_CalibrationState; } }
        public double CorrectedRoll { get { return m_CorrectedRoll; } }
        public double CorrectedPitch { get { return m_CorrectedPitch; } }
        public string Error { get { return m_Error; } }
        #endregion Properties: Pulbic

        /// <summary>
        /// Pitch is passed before roll, the reverse of the field order, so positional calls must
        /// follow this parameter list.
        /// </summary>
        public TransceiverShipCalibrationStateEventArgs(PRHCalibrationState state, double dCorrectedPitch, double dCorrectedRoll, string error)
        {
            m_CalibrationState = state;
            m_CorrectedPitch = dCorrectedPitch;
            m_CorrectedRoll = dCorrectedRoll;
            m_Error = error;
        }
    }
}
