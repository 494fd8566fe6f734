/*
 * Holds one pressure reading with a validity flag and writes it as text or as CSV. The value and
 * the flag are independent: setting Pressure never changes Valid, and the default constructor
 * leaves the pressure at zero and not valid.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.Observations
{
    /// <summary>
    /// A pressure observation contains:
    /// - The instrument time of the observation
    /// - A pressure value in dBars corrected for density, gravity
    /// - A valid flag
    /// </summary>
    [System.Serializable]
    public class PressureObs : DataItem, IPressureObs
    {
        /// <summary>
        /// Stored exactly as the caller gives it; the class applies no unit conversion or
        /// correction.
        /// </summary>
        private double m_Pressure;
        private bool m_Valid;

        /// <summary>
        /// Default constructor
        /// </summary>
        public PressureObs()
            : base(new PressureObsUID())
        {
            m_Pressure = 0.0;
            // A default object reads as not valid, so a zero pressure from it is not a real
            // measurement.
            m_Valid = false;
        }

        /// <summary>
        /// Valid constructor which takes: 
        /// A PresureObsUID
        /// The base UID (serial no. and channel)
        /// Instrument Time (hex and dec)
        /// Pressure value with valid flag
        /// </summary>
        /// <param name="ObsUID">PressureObsUID for this observation</param>
        /// <param name="SrcUID">BaseUID (SerialNo + Channel) that originated this observation</param>
        /// <param name="ParentUID">Unique ID of the frame from which this observation was derived</param>
        /// <param name="AssocUID">The Unique Identifier for the Association to which this observation belongs</param>
        /// <param name="timestamp">Instrument time in use when observation was timestamped</param>
        /// <param name="dPressure">Pressure value in dBars</param>
        /// <param name="valid">Indicates if this observation data item is valid</param>
        public PressureObs(PressureObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, 
                            InstrumentTime timestamp, double dPressure, bool valid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_Pressure = dPressure;
            // The flag is taken as given and not derived from the value, so 0.0 with valid true is
            // a real zero reading.
            m_Valid = valid;
        }

        /// <summary>
        /// Pressure property
        /// </summary>
        public virtual double Pressure
        {
            get
            {
                return m_Pressure;
            }
            set
            {
                m_Pressure = value;
            }
        }

        /// <summary>
        /// Pressure valid flag
        /// </summary>
        public virtual bool Valid
        {
            get
            {
                return m_Valid;
            }
            set
            {
                m_Valid = value;
            }
        }

        /// <summary>
        /// Convert to a string containing the pressure value, valid flag and time converted to hex/dec and seconds
        /// </summary>
        /// <param name="commonTime">Instrument and common time</param>
        /// <returns>Pressure</returns>
        public override string ToString(CommonTime commonTime)
        {
            return string.Format("Pressure = {0}, validity = {1}  DataItem=({2})", 
                                  m_Pressure, m_Valid, base.ToString(commonTime));
        }

        /// <summary>
        /// Convert to a CSV header, a CSV row or the plain string, depending on the type requested
        /// </summary>
        /// <param name="type">"csvheader", "csv" or any other value for the plain string</param>
        /// <param name="commonTime">Instrument and common time</param>
        /// <returns>The formatted observation</returns>
        public override string ToString(string type, CommonTime commonTime)
        {
                        string strString = "";
            
                        // Exact, case-sensitive match; any other string, null included, gives the
                        // readable form.
                        if ("csvheader" == type)
                        {
                            strString = string.Format("PressureObs,{0},Pressure,Validity", base.ToString("csvheader", commonTime));
                        }
                        else if ("csv" == type)
                        {
                            // The row order matches the header: base fields, the pressure, then
                            // the flag printed as True or False, for example "...,12.5,True".
                            strString = string.Format("PressureObs,{0},{1},{2}", base.ToString("csv", commonTime), m_Pressure, m_Valid);
                        }
                        else
                        {
                            strString = ToString(commonTime);
                        }

                        return strString;
        }

    }
}
