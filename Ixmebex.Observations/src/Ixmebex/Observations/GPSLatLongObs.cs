/*
 * Adds GPS fix details to the geographic position observation: fix quality, HDOP, geoidal
 * separation, satellite count, UTC time, differential age and reference station. The position
 * itself still lives in the LatLongObs base, and GPSValid combines the base validity with a
 * satellite count check. The CSV output reuses the base's unprefixed columns, so the GPS tag leads
 * the row and the GPS columns follow the position columns.
 */
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// Generic Position Interface for Global Position (Latitude/Longitude/Geoid)
    /// </summary>
    [Serializable()]
    public class GPSLatLongObs : LatLongObs, IGPSLatLongObs
    {
        #region Class members

        private GPSFixQuality m_Quality;
        private double m_dHDOPVal;
        private double m_dGeoidalSeparation;
        private UInt16 m_uSatellitesVal;
        private DateTime m_UTCTimeVal;
        private double m_dAge;
        private int m_nStationID;

        #endregion

        #region Constructors

        /// <summary>
        /// Class GPSLatLongObs constructor
        /// </summary>
        public GPSLatLongObs()
        {
            // Base class has the default LatLongObsID for when a generic base class object is created
            // Over-ride with a GPSLatLongObsID for objects created as derived objects
            ObsUID = new GPSLatLongObsUID();
            // The parameterless base constructor has already run, so the position holder exists by
            // this point. The GPS fields start at NoFix, zero and DateTime.MinValue.
            m_Quality = GPSFixQuality.Invalid;
            m_dHDOPVal = 0;
            m_uSatellitesVal = 0;
            m_UTCTimeVal = DateTime.MinValue;
            m_dAge = 0;
            m_nStationID = 0;
            m_dGeoidalSeparation = 0;
        }

        /// <summary>
        /// Class GPSLatLongObs constructor
        /// </summary>
        public GPSLatLongObs(GPSLatLongObsUID ObsUID,
                             BaseUID SrcUID,
                             ReferenceFrameUID ParentUID,
                             AssociationUID AssocUID,
                             InstrumentTime timestamp,
                             double dLatitude,
                             bool latitudeValid,
                             double dLongitude,
                             bool longitudeValid,
                             double dAltitude,
                             bool altitudeValid,
                             GPSFixQuality nQuality,
                             double dHDOP,
                             UInt16 nSatellites,
                             DateTime utctime)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp, dLatitude, latitudeValid, dLongitude, longitudeValid, dAltitude, altitudeValid)
        {
            // Derived classes use the derived UID
            m_Quality = nQuality;
            m_dHDOPVal = dHDOP;
            m_uSatellitesVal = nSatellites;
            m_UTCTimeVal = utctime;
            // Age, station ID and geoidal separation are not constructor arguments, so they start
            // at zero here and must be set through their properties.
            m_dAge = 0;
            m_nStationID = 0;
            m_dGeoidalSeparation = 0;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Quality of GPS Fix
        /// </summary>
        public virtual GPSFixQuality Quality
        {
            get { return m_Quality; }
            set { m_Quality = value; }
        }

        /// <summary>
        /// Horizontal Dilution of Precision
        /// </summary>
        public virtual double HDOP
        {
            get { return m_dHDOPVal; }
            set { m_dHDOPVal = value; }
        }

        /// <summary>
        ///  Heights of the ellipsoid above the geoid
        /// </summary>
        public virtual double GeoidalSeparation
        {
            get { return m_dGeoidalSeparation; }
            set { m_dGeoidalSeparation = value; }
        }

        /// <summary>
        /// Number of Satellites
        /// </summary>
        public virtual UInt16 Satellites
        {
            // Stored as UInt16, so counts above 65535 cannot be held; GPSValid only checks that
            // the count is nonzero.
            get { return m_uSatellitesVal; }
            set { m_uSatellitesVal = value; }
        }

        // UTCTime

        /// <summary>
        /// UTC Time
        /// </summary>
        public virtual DateTime UTCTime
        {
            get { return m_UTCTimeVal; }
            set { m_UTCTimeVal = value; }
        }

        /// <summary>
        /// Age of Differential correction
        /// </summary>
        public virtual double Age
        {
            get { return m_dAge; }
            set { m_dAge = value; }
        }

        /// <summary>
        /// Differential Reference station ID
        /// </summary>
        public virtual int StationID
        {
            get { return m_nStationID; }
            set { m_nStationID = value; }
        }

        /// <summary>
        /// Is the GPS Data Valid
        /// </summary>
        public virtual bool GPSValid
        {
            // Needs both the base Valid result and at least one satellite, so an observation whose
            // base Valid is true but whose Satellites is 0 reports false.
            get { return Valid && m_uSatellitesVal > 0; }
        }


        #endregion

        #region IDataItem Methods

        /// <summary>
        /// Return this class as a formatted string.
        /// </summary>
        /// <param name="commonTime">Common time</param>
        /// <returns>Formatted string</returns>
        public override string ToString(CommonTime commonTime)
        {
            // The readable form nests the LatLongObs text, which itself nests the DataItem text,
            // so one line shows the GPS fields, the position and the item metadata.
            return string.Format("GPSLatLong (Quality={0},HDOP={1},Satellites={2},UTCTime={3},GeoidalSeparation={4}, DataItem=({5})",
                                 Quality, HDOP, Satellites, UTCTime, GeoidalSeparation, base.ToString(commonTime));
        }

        /// <summary>
        /// Return this class as a formated string.
        /// </summary>
        /// <param name="type">String type</param>
        /// <param name="commonTime">Common time</param>
        /// <returns>Formatted string</returns>
        public override string ToString(string type, CommonTime commonTime)
        {
            string stringValue = "";

            switch (type)
            {
                case "csvheader":
                    // Requests basecsvheader from LatLongObs, so the header reads GPSLatLongObs,
                    // then the DataItem header columns, then the position columns, then the five
                    // GPS columns. This matches the csv row below column for column.
                    stringValue =
                        string.Format("GPSLatLongObs,{0},Quality,HDOP,Satellites,UTCTime,GeoidalSeparation",
                                      base.ToString("basecsvheader", commonTime));
                    break;
                case "csv":
                    // UTCTime uses the round-trip "o" format here so it can be parsed back
                    // exactly, while the readable form uses the default DateTime format. Quality
                    // is written through the enum's default ToString.
                    stringValue =
                        string.Format("GPSLatLongObs,{0},{1},{2},{3},{4},{5}",
                                      base.ToString("basecsv", commonTime), Quality, HDOP, Satellites, UTCTime.ToString("o"), GeoidalSeparation);
                    break;
                default:
                    // Any type other than csv and csvheader, including basecsv, ends here and
                    // produces the readable line.
                    stringValue = ToString(commonTime);
                    break;
            }

            return stringValue;
        }
        #endregion
    }
}
