/*
 * Keeps running statistics for one pitch series and one roll series, so a caller can feed samples
 * one at a time and read back the latest value, mean, sample standard deviation and max-minus-min
 * spread without storing the samples. Both Integrate methods pass their own fields by reference
 * into one shared routine, so pitch and roll follow identical rules. Reset must be called before a
 * new series, because the routine treats a zero count as the first sample and otherwise keeps
 * adding to the sums. The caller sets TimeStamp, and Reset does not touch it.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
    [Serializable()]
    class CalibrationDataSet
    {
        private Double m_PitchRaw;
        private Double m_PitchSpread;
        private Double m_PitchSD;
        private Double m_PitchMean;
        private Double m_RollRaw;
        private Double m_RollSpread;
        private Double m_RollSD;
        private Double m_RollMean;
        private Double m_PitchRawTime;
        private Double m_PitchLastRaw;
        private Double m_PitchLastRawTime;
        private Double m_PitchSumValues;
        private Double m_PitchSumSqrValues;
        private Int32 m_PitchNumValues;
        private Double m_PitchMin;
        private Double m_PitchMax;
        private Double m_RollRawTime;
        private Double m_RollLastRaw;
        private Double m_RollLastRawTime;
        private Double m_RollSumValues;
        private Double m_RollSumSqrValues;
        private Int32 m_RollNumValues;
        private Double m_RollMin;
        private Double m_RollMax;
        /// <summary>
        /// Holds InstrumentTime.MinValue until a caller assigns it, and Reset leaves it unchanged.
        /// </summary>
        private InstrumentTime m_TimeStamp = InstrumentTime.MinValue;
        public Double RawPitch { get { return m_PitchRaw; } }
        public Double RawRoll { get { return m_RollRaw; } }
        public Double MeanPitch { get { return m_PitchMean; } }
        public Double MeanRoll { get { return m_RollMean; } }
        public Double SDPitch { get { return m_PitchSD; } }
        public Double SDRoll { get { return m_RollSD; } }
        public Double SpreadPitch { get { return m_PitchSpread; } }
        public Double SpreadRoll { get { return m_RollSpread; } }
        public Double RawPitchTime { get { return m_PitchRawTime; } }
        public Double RawRollTime { get { return m_RollRawTime; } }
        public InstrumentTime TimeStamp
        {
            get { return m_TimeStamp; }
            set { m_TimeStamp = value; }
        }

        public CalibrationDataSet()
        {
        }

        /// <summary>
        /// Returns every statistic and accumulator to zero, including the counts, so the next
        /// integrated value is handled as the first of a new series.
        /// </summary>
        public void Reset()
        {
            m_PitchRaw = 0.0;
            m_PitchSpread = 0.0;
            m_PitchSD = 0.0;
            m_PitchMean = 0.0;
            m_RollRaw = 0.0;
            m_RollSpread = 0.0;
            m_RollSD = 0.0;
            m_RollMean = 0.0;
            m_PitchRawTime = 0.0;
            m_PitchLastRaw = 0.0;
            m_PitchLastRawTime = 0.0;
            m_PitchSumValues = 0.0;
            m_PitchSumSqrValues = 0.0;
            m_PitchNumValues = 0;
            m_PitchMin = 0.0;
            m_PitchMax = 0.0;
            m_RollRawTime = 0.0;
            m_RollLastRaw = 0.0;
            m_RollLastRawTime = 0.0;
            m_RollSumValues = 0.0;
            m_RollSumSqrValues = 0.0;
            m_RollNumValues = 0;
            m_RollMin = 0.0;
            m_RollMax = 0.0;
        }

        /// <summary>
        /// dfRawTime is only stored as the raw time of this value; the statistics are computed from
        /// dfValue alone.
        /// </summary>
        public void IntegratePitchValue(Double dfValue, Double dfRawTime)
        {
            UpdateSettings(dfValue, dfRawTime,
                ref m_PitchRaw,
                ref m_PitchMean,
                ref m_PitchSD,
                ref m_PitchSpread,
                ref m_PitchMin,
                ref m_PitchMax,
                ref m_PitchRawTime,
                ref m_PitchLastRaw,
                ref m_PitchLastRawTime,
                ref m_PitchSumValues,
                ref m_PitchSumSqrValues,
                ref m_PitchNumValues);

        }
        public void IntegrateRollValue(Double dfValue, Double dfRawTime)
        {
            UpdateSettings(dfValue, dfRawTime,
                ref m_RollRaw,
                ref m_RollMean,
                ref m_RollSD,
                ref m_RollSpread,
                ref m_RollMin,
                ref m_RollMax,
                ref m_RollRawTime,
                ref m_RollLastRaw,
                ref m_RollLastRawTime,
                ref m_RollSumValues,
                ref m_RollSumSqrValues,
                ref m_RollNumValues);
        }

        /// <summary>
        /// Updates one series in place: latest value, min, max, spread, running sum and sum of
        /// squares, count, mean and sample standard deviation.
        /// </summary>
        private void UpdateSettings(Double dfValue, Double dfRawTime,
            ref Double dfRaw,
            ref Double dfMean,
            ref Double dfSD,
            ref Double dfSpread,
            ref Double dfMin,
            ref Double dfMax,
            ref Double m_dfRawTime,
            ref Double dfLastRaw,
            ref Double dfLastRawTime,
            ref Double dfSumValues,
            ref Double dfSumSqrValues,
            ref Int32 nNumValues)
        {
            // A zero count marks the first sample, so min and max are seeded with it; without this
            // they would start at zero and an all-positive series would report a spread measured
            // from zero.
            if (nNumValues == 0)
            {
                dfMin = dfValue;
                dfMax = dfValue;
                dfRaw = dfValue;
                m_dfRawTime = dfRawTime;
            }
            // On the first sample dfRaw has just been set to dfValue, so the previous value equals
            // the current one.
            dfLastRaw = dfRaw;
            dfLastRawTime = m_dfRawTime;
            dfRaw = dfValue;
            m_dfRawTime = dfRawTime;
            if (dfRaw > dfMax)
                dfMax = dfRaw;
            if (dfRaw < dfMin)
                dfMin = dfRaw;
            dfSpread = dfMax - dfMin;
            dfSumValues = dfSumValues + dfRaw;
            dfSumSqrValues = dfSumSqrValues + (dfRaw * dfRaw);
            nNumValues = nNumValues + 1;
            // The mean is recomputed from the sums on every call; for samples 1, 2, 3, 4 the sum
            // is 10 and the mean is 2.5, with a spread of 4 - 1 = 3.
            dfMean = dfSumValues / nNumValues;
            // The standard deviation is only updated once there are at least four samples and the
            // sum of squares is non-zero; otherwise it keeps its previous value, which is zero after Reset.
            if ((dfSumSqrValues != 0.0) && (nNumValues > 3))
            {
                // This is the sample variance (sumSq - sum²/n)/(n - 1) split into two terms; for
                // 1, 2, 3, 4 it gives 30/3 - 100/12 = 1.667, so the standard deviation is about
                // 1.291.
                Double dfDenominator = (dfSumSqrValues / (nNumValues - 1)) - ((dfSumValues * dfSumValues) / ((Double)nNumValues * (nNumValues - 1)));
                // When all samples are equal, rounding can make this zero or slightly negative;
                // the square root is then skipped and the old value is kept.
                if (dfDenominator > 0.0)
                    dfSD = Math.Sqrt(dfDenominator);
            }
        }
    }
}
