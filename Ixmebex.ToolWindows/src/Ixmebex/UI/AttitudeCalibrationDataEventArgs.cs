/*
 * Immutable snapshot sent with each accepted pitch-roll reading: which half is filling, plus that
 * set's raw, mean, standard deviation and spread values for pitch and roll. Every value is fixed
 * at construction and only read back through properties.
 */
namespace Ixmebex.UI
{
    using System;

    [Serializable]
    public class AttitudeCalibrationDataEventArgs : EventArgs
    {
        private DataSet m_DataSet;
        private double m_dPitchRaw;
        private double m_dRollRaw;
        private double m_dPitchMean;
        private double m_dRollMean;
        private double m_dPitchSD;
        private double m_dRollSD;
        private double m_dPitchSpread;
        private double m_dRollSpread;

        /// <summary>
        /// Pitch comes before roll in every pair; because all arguments are doubles, a swapped pair
        /// still compiles and is stored as given.
        /// </summary>
        public AttitudeCalibrationDataEventArgs(
            DataSet eCurrentDataSet, 
            double dRawPitch,
            double dRawRoll,
            double dMeanPitch,
            double dMeanRoll,
            double dPitchSD,
            double dRollSD,
            double dPitchSpread,
            double dRollSpread)
        {
            m_DataSet = eCurrentDataSet;
            m_dPitchRaw = dRawPitch;
            m_dRollRaw = dRawRoll;
            m_dPitchMean = dMeanPitch;
            m_dRollMean = dMeanRoll;
            m_dPitchSD = dPitchSD;
            m_dRollSD = dRollSD;
            m_dPitchSpread = dPitchSpread;
            m_dRollSpread = dRollSpread;
        }

        /// <summary>
        /// DataSet.One during the first half and Two after the rotate point.
        /// </summary>
        public DataSet CurrentDataSet
        {
            get { return m_DataSet; }
        }

        public double RawPitch
        {
            get { return m_dPitchRaw; }
        }

        public double RawRoll
        {
            get { return m_dRollRaw; }
        }

        public double MeanPitch
        {
            get { return m_dPitchMean; }
        }

        public double MeanRoll
        {
            get { return m_dRollMean; }
        }

        public double PitchStandardDeviation
        {
            get { return m_dPitchSD; }
        }

        public double RollStandardDeviation
        {
            get { return m_dRollSD; }
        }

        public double PitchSpread
        {
            get { return m_dPitchSpread; }
        }

        public double RollSpread
        {
            get { return m_dRollSpread; }
        }
    }       
}
