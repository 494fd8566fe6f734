/*
 * Reports a change of calibration state together with the pitch, roll and heading corrections and
 * an error text. All values are set once in the constructor and only read afterwards.
 */
using System;

namespace Ixmebex.UI
{
    [Serializable]
  public class PRHtoPRHCalibrationStateEventArgs : EventArgs
    {
        private PRHCalibrationState m_CalibrationState;
        private double m_CorrectedRoll;
        private double m_CorrectedPitch;
        private double m_CorrectedHeading;
        private string m_Error;
        public PRHCalibrationState CalibrationState
        {
            get{return m_CalibrationState;}
        }
        public double RollCorrection
        {
            get{return m_CorrectedRoll;}
        }
        public double PitchCorrection
        {
            get { return m_CorrectedPitch; }
        }
        public double HeadingCorrection
        {
            get { return m_CorrectedHeading; }
        }
        public string Error
        {
            get {return m_Error;}
        }
        /// <summary>
        /// The corrections default to NaN, so a state raised without results leaves all three as
        /// NaN. Their order here is pitch, roll, heading, although the properties list roll first.
        /// The error is stored exactly as given, null included.
        /// </summary>
        public PRHtoPRHCalibrationStateEventArgs(PRHCalibrationState state,
                                                 string error,
                                                 double dCorrectedPitch = double.NaN,
                                                 double dCorrectedRoll = double.NaN,
                                                 double dCorrectedHeading = double.NaN)
        {
            m_CalibrationState = state;
            m_CorrectedPitch = dCorrectedPitch;
            m_CorrectedRoll = dCorrectedRoll;
            m_CorrectedHeading = dCorrectedHeading;
            m_Error = error;
        }
    }
}
