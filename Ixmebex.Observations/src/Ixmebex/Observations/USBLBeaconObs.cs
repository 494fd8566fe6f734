/*
 * Extends the combined range observation with a calibration flag and a calibration sound speed,
 * and gives its own readable text. Range, vector and phase data, their forwarding properties and
 * the CSV output all come from USBLRangeObs.
 */
using System;
using Ixmebex.UID ;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.Observations
{
    /// <summary>
    /// A USBL Beacon observation contains:
    /// - The instrument time of the observation
    ///   All Range, Vector and Phase Data from a USBL Range observation
    /// - A flag to indicate if the beacon is calibrated - for future release - default is false
    /// - Sound speed used to calibrate the beacon (an extrapolated speed) - for future release - default is double.min
    /// </summary>
    /// 
    [System.Serializable]
    public class USBLBeaconObs: USBLRangeObs
    {
        /// <summary>
        /// The defaults mean not calibrated and, through double.MinValue, no sound speed set; only
        /// the property setters change them.
        /// </summary>
        bool m_bIsCalibrated = false;
        double m_dSoundSpeed = double.MinValue;
        

        /// <summary>
        /// Default constructor will initialise the invalid Beacon observation that means the USBL Range
        /// observation Range and Vector are in an invalid condition - 
        /// m_Valid = false and m_JxJyValid = false
        /// </summary>
        public USBLBeaconObs()
        {
            // The base default constructor has already built the range, vector and phase parts.
            // These lines replace the range and vector parts with fresh default instances and keep
            // the base phase part.
            this.USBLVector = new USBLVectorObs();
            this.Range = new RangeObs();
        }

        /// <summary>
        /// Property to indicate if the Beacon is calibrated - for future release
        /// </summary>
        public bool IsCalibrated
        {
            get
            {
                return m_bIsCalibrated;
            }
            set
            {
                m_bIsCalibrated = value;
            }
        }

        /// <summary>
        /// Property to get or set the Beacon's calibrated - extrapolated transducer sound speed - for future release
        /// </summary>
        public double SoundSpeed
        {
            get
            {
                return m_dSoundSpeed;
            }
            set
            {
                m_dSoundSpeed = value;
            }
        }
  
       /// <summary>
        /// Convert to a string containing the internal time as hex and common time plus the pointing vectors (including valid flags) and the range
        /// </summary>
        /// <param name="commonTime">Instrument time and Common time</param>
        /// <returns> The instrument time and the Common time</returns>
        public override string ToString(CommonTime commonTime)
        {
            string str = "";
            // The short form is used only when a phase object exists but holds no phase data.
            // Otherwise the phase text is included, produced by its parameterless ToString.
            if (null != USBLPhaseData && false == USBLPhaseData.USBLPhaseDataExists)
            {
                str = string.Format("USBLBeacon ({0}, {1}, IntPitch={2}, IntRoll={3} DataItem=({4})",
                                 Range.ToString(commonTime), USBLVector.ToString(commonTime), InternalPitch, InternalRoll,
                                 base.ToString(commonTime));

            }
            else
            {
                str = string.Format("USBLBeacon ({0}, {1}, {2}, IntPitch={3}, IntRoll={4} DataItem=({5})",
                                 Range.ToString(commonTime), USBLVector.ToString(commonTime), USBLPhaseData.ToString(), 
                                 InternalPitch, InternalRoll, base.ToString(commonTime));
            }
            return str;
        }
    }
}
