/*
 * Grades raw acoustic signal diagnostics into a four-level AcousticLinkStatus. Each static method
 * takes one raw reading and returns Unknown when the reading holds the no-value sentinel:
 * Int32.MaxValue for the integer readings, NaN for the signal-to-noise double. Otherwise it
 * compares the reading against fixed thresholds. The methods share no state and may be called in
 * any order.
 */
using System;

namespace Ixmebex.Observations
{
    #region AcousticLinkStatus Enum
	///<summary>
	///   Enumerator for Acoustic Link Status
	///</summary>		
	public enum AcousticLinkStatus : int
	{
		/// <summary>
		/// Apart from Unknown, a larger number means a worse link (Good 1, Ok 2, Difficult 3).
		/// default(AcousticLinkStatus) is Unknown.
		/// </summary>
		[System.ComponentModel.Description("Unknown")]
		Unknown = 0,
		[System.ComponentModel.Description("Good")]
		Good = 1,
		[System.ComponentModel.Description("OK")]
		Ok = 2,
		[System.ComponentModel.Description("Difficult")]
		Difficult = 3
	}
    #endregion

    /// <summary>
    /// Diagnostic Utility Funtionality
    /// </summary>
    public static class DiagnosticUtils
    {
        /// <summary>
        /// Retreive a the Cross Correlation Status value ranking val
        /// </summary>
        /// <param name="val">Value to retreive evaluation of</param>
        /// <returns>Link status ranking for val</returns>
        static public AcousticLinkStatus GetCrossCorrelationStatusfromValue(int val)
        {
            // set initial status to unknown
            AcousticLinkStatus status = AcousticLinkStatus.Unknown;

            // check that value obtained was valid
            if (val != Int32.MaxValue)
            {
                // Higher is better: 61 gives Good, 45 through 60 give Ok, and 44 or any negative
                // value gives Difficult.
                if (val > 60)
                {
                    status = AcousticLinkStatus.Good;
                }
                else if ((val >= 45) && (val <= 60))
                {
                    status = AcousticLinkStatus.Ok;
                }
                else if (val < 45)
                {
                    status = AcousticLinkStatus.Difficult;
                }
            }
            else
                status = AcousticLinkStatus.Unknown;

            // Every non-sentinel integer falls into one of the three bands, so Unknown is returned
            // only for Int32.MaxValue.
            return status;

        }

        /// <summary>
        /// Retreive an Amplitude Status value ranking val
        /// </summary>
        /// <param name="val">Value to retreive evaluation of</param>
        /// <returns>Link status ranking for val</returns>
        static public AcousticLinkStatus GetAmplitudeStatusfromValue(int val)
        {
            // set initial status to unknown
            AcousticLinkStatus status = AcousticLinkStatus.Unknown;

            // check that value obtained was valid
            if (val != Int32.MaxValue)
            {
                // Only a band of negative values is acceptable: -3 through -26 gives Good, -27
                // through -36 gives Ok, and anything above -3 (including 0) or below -36 gives
                // Difficult.
                if ((val < -36) || (val > -3))
                {
                    status = AcousticLinkStatus.Difficult;
                }
                else if ((val <= -3) && (val >= -26))
                {
                    status = AcousticLinkStatus.Good;
                }
                else
                {
                    // Reached only for -27 through -36, the values left between the Difficult and
                    // Good bands.
                    status = AcousticLinkStatus.Ok;
                }

            }
            else
                status = AcousticLinkStatus.Unknown;

            return status;

        }

        /// <summary>
        /// Retreive the Signal to Noise Status value ranking val
        /// </summary>
        /// <param name="val">Value to retreive evaluation of</param>
        /// <returns>Link status ranking for val</returns>
        static public AcousticLinkStatus GetSignalToNoiseStatusfromValue(double val)
        {
            // set initial status to unknown
            AcousticLinkStatus status = AcousticLinkStatus.Unknown;

            // check that value obtained was valid
            if (!Double.IsNaN(val))
            {
                // Infinities are not NaN, so +Infinity grades Good and -Infinity Difficult. 20.0
                // is Good, 12.0 up to 19.99 is Ok, and 11.99 is Difficult.
                if (val >= 20)
                {
                    status = AcousticLinkStatus.Good;
                }
                else if ((val >= 12) && (val < 20))
                {
                    status = AcousticLinkStatus.Ok;
                }
                else if (val < 12)
                {
                    status = AcousticLinkStatus.Difficult;
                }
            }
            else
                status = AcousticLinkStatus.Unknown;

            return status;

        }
        /// <summary>
        /// Get the Status of the interference level value
        /// </summary>
        /// <param name="val">Interference level value</param>
        /// <returns>Link status ranking for val</returns>
        static public AcousticLinkStatus GetInterferenceLevelStatusfromValue(int val)
        {
            // set initial status to unknown
            AcousticLinkStatus status = AcousticLinkStatus.Unknown;

            // check that value obtained was valid
            if (val != Int32.MaxValue)
            {
                // Lower is better, the reverse of cross correlation: 20 or less (negatives
                // included) gives Good, 21 through 40 gives Ok, and 41 up to Int32.MaxValue - 1
                // gives Difficult.
                if (val <= 20)
                {
                    status = AcousticLinkStatus.Good;
                }
                else if ((val > 20) && (val <= 40))
                {
                    status = AcousticLinkStatus.Ok;
                }
                else
                {
                    status = AcousticLinkStatus.Difficult;
                }

            }
            else
                status = AcousticLinkStatus.Unknown;

            return status;

        }
    }
}
