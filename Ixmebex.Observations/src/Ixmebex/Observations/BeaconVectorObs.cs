/*
 * Combines a USBL vector observation with the acoustic diagnostics of the range, a sound velocity
 * and a calibration flag. The constructor creates the vector and diagnostics objects, and the
 * get-only properties always return those same instances, so callers fill them in place rather
 * than replacing them. ToString writes the four diagnostic values, the nested vector text, the
 * sound velocity and the calibration flag, either readably or as CSV.
 */
using System;

using System.Text;
using Ixmebex.Helpers;


namespace Ixmebex.Observations
{
    [Serializable()]
    public class BeaconVectorObs : IBeaconVectorObs
    {

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public BeaconVectorObs()
        {
            // Field initialized to NaN, other numeric fields initialised
            // to respective constants in struct.  
            // Calibration flag not prime time
            m_bIsCalibrated = false;
            
            // Decreases polymorphism, used to initialise in factory
            // NaNs on errors
            m_iRangeDiags = new AcousticDiagnostics();
            m_iVector = new USBLVectorObs();
        }
        #endregion Constructors

        

        #region Class members

        /// <summary>
        /// NaN until set, so an unset sound velocity prints as the NaN symbol in both text forms.
        /// </summary>
        double m_dSoundVelocity = double.NaN;
        bool m_bIsCalibrated;

        IDiagnostics m_iRangeDiags;
        

        IUSBLVectorObs m_iVector;

        #endregion Class members

        #region IVectorObs Properties and Methods

        /// <summary>
        /// Get-only, so the USBLVectorObs created in the constructor is the only vector this object
        /// holds.
        /// </summary>
        public IUSBLVectorObs Vector
        {
            get { return m_iVector; }
        }

        /// <summary>
        /// SoundVelocity
        /// </summary>
        public double SoundVelocity
        {
            get { return m_dSoundVelocity; }
            set { m_dSoundVelocity = value; }
        }

        #endregion

        #region IBeaconVectorObs Methods

        /// <summary>
        /// Calibration
        /// </summary>
        public bool Calibrated
        {
            get { return m_bIsCalibrated; }
            set { m_bIsCalibrated = value; }
        }

        public IDiagnostics Diagnostics
        {
            get { return m_iRangeDiags; }
        }

        #endregion Methods

        #region IDataItem Methods

        /// <summary>
        /// Return this class as a formated string.
        /// </summary>
        /// <param name="commonTime">Common time</param>
        /// <returns>Formatted string</returns>
        public virtual string ToString(CommonTime commonTime)
        {

            StringBuilder sb = new StringBuilder();
            // Reads the diagnostics field directly and nests the vector's own readable text inside
            // iVector=(...).
            sb.AppendFormat("BeaconVectorObs (XC={0}, dBV = {1}, SNR={2}, IFL={3}, iVector=({4}), SoundVelocity={5}, Calibrated={6})", 
                m_iRangeDiags.CrossCorrelationValue, 
                m_iRangeDiags.AmplitudeValue, 
                m_iRangeDiags.SignalToNoiseValue, 
                m_iRangeDiags.InterferenceLevelValue, 
                Vector.ToString(commonTime), 
                SoundVelocity, 
                Calibrated);
            return sb.ToString();

        }


        /// <summary>
        /// Return this class as a formated string.
        /// </summary>
        /// <param name="type">String type</param>
        /// <param name="commonTime">Common time</param>
        /// <returns>Formatted string</returns>
        public virtual string ToString(string type, CommonTime commonTime)
        {
            string stringValue = "";

            switch (type)
            {
                // ensure reciprocal into MAPS File Reader and Elba/SFL etc
                case "csvheader":
                    // Passing the same type string down inserts the vector's own header columns
                    // between IFL and SoundVelocity. The header and the csv row below therefore
                    // keep the same column order as long as the vector's header and row match.
                    stringValue =
                        string.Format("BeaconVectorObs,XC,dBV,SNR,IFL,{0},SoundVelocity,Calibrated",
                                      Vector.ToString(type, commonTime));
                    break;
                case "csv":
                    // Diagnostic values are written raw, so a reading that was never set shows
                    // int.MinValue (or its double equivalent for SNR) rather than an empty field.
                    stringValue =
                        string.Format("BeaconVectorObs,{0},{1},{2},{3},{4},{5},{6}",
                                      Diagnostics.CrossCorrelationValue, 
                                      Diagnostics.AmplitudeValue, 
                                      Diagnostics.SignalToNoiseValue,
                                      Diagnostics.InterferenceLevelValue,
                                      Vector.ToString(type, commonTime), 
                                      SoundVelocity, 
                                      Calibrated);
                    break;

                default:
                    // Any other type, including null, goes to the commonTime overload above.
                    stringValue = ToString(commonTime);
                    break;
            }

            return stringValue;
        }
        #endregion
    }
}
