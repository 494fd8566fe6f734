/*
 * Keeps running statistics for pitch and roll tilt samples. Each axis has its own set of fields.
 * IntegratePitchValue and IntegrateRollValue pass those fields by reference to one shared routine,
 * UpdateSettings, which updates them in place: the latest value and its time, min, max, spread,
 * mean and standard deviation. The properties only read these results, so they reflect the last
 * integrate call. Reset clears every statistic so collection can start again, and callers set the
 * time stamp separately.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
    #region Calibration Data Set

    /// <summary>
    /// Marked serializable, so every field below is part of a serialized instance, including the
    /// running sums and counts.
    /// </summary>
    [Serializable]
    class CalibrationDataSet
    {
        private double m_PitchRaw = 0.0f;
        private double m_PitchSpread = 0.0f;
        private InstrumentTime m_TimeStamp = InstrumentTime.MinValue;
        private double m_PitchSD = 0.0f;
        private double m_PitchMean = 0.0f;
        private double m_RollRaw = 0.0f;
        private double m_RollSpread = 0.0f;
        private double m_RollSD = 0.0f;
        private double m_RollMean = 0.0f;
        private double m_PitchRawTime = 0.0f;
		private double m_PitchLastRaw = 0.0f;
		private double m_PitchLastRawTime = 0.0f;
		/// <summary>
		/// Running sum, sum of squares and count for pitch. Mean and standard deviation are
		/// recomputed from these on every sample, so they must change only through UpdateSettings
		/// or Reset.
		/// </summary>
		private double m_PitchSumValues = 0.0f;
		private double m_PitchSumSqrValues = 0.0f;
		private Int32 m_PitchNumValues = 0;
		private double m_PitchMin = 0.0f;
		private double m_PitchMax = 0.0f;
        private double m_RollRawTime = 0.0f;
		private double m_RollLastRaw = 0.0f;
		private double m_RollLastRawTime = 0.0f;
		private double m_RollSumValues = 0.0f;
		private double m_RollSumSqrValues = 0.0f;
		private Int32 m_RollNumValues = 0;
		private double m_RollMin = 0.0f;
		private double m_RollMax = 0.0f;

        #region Public Properties

        public double RawPitch
        {
            get { return m_PitchRaw; }
        }

        public double RawRoll
        {
            get { return m_RollRaw; }
        }

        public double MeanPitch
        {
            get { return m_PitchMean; }
        }

        public double MeanRoll
        {
            get { return m_RollMean; }
        }

        public double SDPitch
        {
            get { return m_PitchSD; }
        }

        public double SDRoll
        {
            get { return m_RollSD; }
        }

        public double SpreadPitch
        {
            get { return m_PitchSpread; }
        }

        public double SpreadRoll
        {
            get { return m_RollSpread; }
        }

        public double RawPitchTime
        {
            get { return m_PitchRawTime; }
        }

        public double RawRollTime
        {
            get { return m_RollRawTime; }
        }

        public InstrumentTime TimeStamp
        {
            get { return m_TimeStamp; }
            set { m_TimeStamp = value; }
        }

        #endregion

        public CalibrationDataSet() { }

        /// <summary>
        /// Sets every pitch and roll statistic back to zero, including the counts, so the next
        /// sample is treated as the first. TimeStamp keeps its value.
        /// </summary>
        public void Reset()
        {
            m_PitchRaw = 0.0f;
            m_PitchSpread = 0.0f;
            m_PitchSD = 0.0f;
            m_PitchMean = 0.0f;
            m_RollRaw = 0.0f;
            m_RollSpread = 0.0f;
            m_RollSD = 0.0f;
            m_RollMean = 0.0f;
		    m_PitchRawTime = 0.0f;
		    m_PitchLastRaw = 0.0f;
		    m_PitchLastRawTime = 0.0f;
		    m_PitchSumValues = 0.0f;
		    m_PitchSumSqrValues = 0.0f;
		    m_PitchNumValues = 0;
		    m_PitchMin = 0.0f;
		    m_PitchMax = 0.0f;
            m_RollRawTime = 0.0f;
		    m_RollLastRaw = 0.0f;
		    m_RollLastRawTime = 0.0f;
		    m_RollSumValues = 0.0f;
		    m_RollSumSqrValues = 0.0f;
		    m_RollNumValues = 0;
		    m_RollMin = 0.0f;
		    m_RollMax = 0.0f;
        }

        public void IntegratePitchValue(double dfValue, double dfRawTime)
        {
            UpdateSettings(dfValue, dfRawTime, ref m_PitchRaw, ref m_PitchMean, ref m_PitchSD, ref m_PitchSpread, ref m_PitchMin, ref m_PitchMax,
                ref m_PitchRawTime, ref m_PitchLastRaw, ref m_PitchLastRawTime, 
                ref m_PitchSumValues, ref m_PitchSumSqrValues, ref m_PitchNumValues);
        }

        public void IntegrateRollValue(double dfValue, double dfRawTime)
        {
            UpdateSettings(dfValue, dfRawTime, ref m_RollRaw, ref m_RollMean, ref m_RollSD, ref m_RollSpread, ref m_RollMin, ref m_RollMax,
                ref m_RollRawTime, ref m_RollLastRaw, ref m_RollLastRawTime, 
                ref m_RollSumValues, ref m_RollSumSqrValues, ref m_RollNumValues);
        }
        
        #region Private Methods
        
        /// <summary>
        /// Updates one axis in place. Callers pass that axis's own fields by reference, so pitch
        /// and roll never share state.
        /// </summary>
        private void UpdateSettings(double dfValue, double dfRawTime, 
            ref double dfRaw, ref double dfMean, ref double dfSD, ref double dfSpread, ref double dfMin, ref double dfMax, 
            ref double m_dfRawTime, ref double dfLastRaw, ref double dfLastRawTime, 
            ref double dfSumValues, ref double dfSumSqrValues, ref Int32 nNumValues)
        {
			// The first sample seeds min and max, so the zeroed fields cannot widen the spread.
			if(nNumValues == 0)
			{
                dfMin = dfValue;
                dfMax = dfValue;  
                dfRaw = dfValue;              
                m_dfRawTime = dfRawTime;
			}

            // The previous latest value is saved before it is overwritten. On the first sample it
            // equals the new value because of the branch above. The last-time field gets the
            // previous sample's time.
            dfLastRaw = dfRaw;
            dfLastRawTime = m_dfRawTime;
            dfRaw = dfValue;
            m_dfRawTime = dfRawTime;

			// Get Min/Max/Spread values to return
			if(dfRaw > dfMax)
			{
				dfMax = dfRaw;
			}
			if(dfRaw < dfMin)
			{
				dfMin = dfRaw;
			}
			// Example: samples 2.5, 3.1 and 2.8 give min 2.5, max 3.1 and spread 0.6.
			dfSpread = (dfMax - dfMin);

			// Get mean and standard deviation values to return
			dfSumValues += dfRaw;
			dfSumSqrValues += (dfRaw * dfRaw);
			nNumValues++;
			// The count is raised before the division, so the mean never divides by zero.
			dfMean = (dfSumValues / nNumValues);
			// The deviation is recomputed only from the fourth sample on, and only when the sum of
			// squares is nonzero. Otherwise SD keeps its previous value, which is zero after Reset.
			if((dfSumSqrValues != 0.0f) && (nNumValues > 3))
			{
				// Sample variance with n-1, computed from the sums. For 1, 2, 3 and 4 the sums are
				// 10 and 30, giving 30/3 - 100/12 ≈ 1.667 and SD ≈ 1.29. A result that is not
				// positive, which rounding can produce for near-constant data, leaves SD
				// unchanged.
				double dfMeanVariance = (dfSumSqrValues / ((double)nNumValues - 1.0d)) - ((dfSumValues * dfSumValues) / ((double)nNumValues * ((double)nNumValues - 1.0d)));
				if (dfMeanVariance > 0.0d)
				{
					dfSD = Math.Sqrt(dfMeanVariance);
				}
			}
		}

        #endregion
    }

    #endregion
}
