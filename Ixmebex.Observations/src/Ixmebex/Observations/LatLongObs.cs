/*
 * Holds one geographic position observation: latitude, longitude and altitude, each with a
 * validity flag, kept in a single Primitives.LatLong. Horizontal and vertical standard deviations
 * and depth aiding state are stored beside it. Every coordinate and validity property reads and
 * writes through that one LatLong, so a caller holding Vector sees the same values the properties
 * report. ToString produces either a readable line or CSV, and the two base-prefixed CSV forms let
 * derived observations such as the GPS one put their own name first. Clone builds a fresh instance
 * and copies each value across through the properties.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;


namespace Ixmebex.Observations
{
    [Serializable()]
    public class LatLongObs : DataItem, ILatLongObs
    {
        #region Class members

        /// <summary>
        /// Single store for coordinates and validity flags. Both constructors create it, and every
        /// coordinate and flag property dereferences it, so it must not be replaced with null
        /// through Vector.
        /// </summary>
        private LatLong m_LatLong;

        // Position depth aiding related if depth aiding information is available
        private DepthAidingModes m_DepthAidingMode;
        /// <summary>
        /// Set only through PositionAided. Nothing in this class derives it from DepthAidingMode,
        /// so whoever fills in the observation keeps the two in step.
        /// </summary>
        private bool m_bPositionAided;

        // The data item is hardware agnostic, so don't expect the
        // consumer to know about individual vagaries, i.e. all data
        // consuming applications such as J2K should use these members
        // for display, rather than pull these from the element types below.
        private double m_HorizontalPositionSD = 1.0;
        /// <summary>
        /// Like the horizontal value above, this vertical SD starts at 1.0 instead of zero.
        /// GridPositionObs leaves its SDs at zero, so a position that no instrument filled in
        /// reports different defaults depending on its type.
        /// </summary>
        private double m_VerticalPositionSD = 1.0;
        #endregion

        #region Contructors

        /// <summary>
        /// Class LatLongObs constructor
        /// </summary>
        public LatLongObs()
            : base(new LatLongObsUID())
        {
            // Each instance gets its own LatLong, so the property copies in Clone write into the
            // clone's holder rather than into the original's.
            m_LatLong = new LatLong();
        }

        /// <summary>
        /// Class LatLongObs constructor
        /// </summary>
        public LatLongObs(LatLongObsUID ObsUID,
                          BaseUID SrcUID,
                          ReferenceFrameUID ParentUID,
                          AssociationUID AssocUID,
                          InstrumentTime timestamp,
                          double dLatitude,
                          bool latitudeValid,
                          double dLongitude,
                          bool longitudeValid,
                          double dAltitude,
                          bool altitudeValid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_LatLong = new LatLong(dLatitude, dLongitude, dAltitude);

            // The LatLong is built from the three values, and the flags are then set one by one. A
            // coordinate whose flag is false is still stored, and only its validity reports it as
            // unusable.
            m_LatLong.LatitudeValid = latitudeValid;
            m_LatLong.LongitudeValid = longitudeValid;
            m_LatLong.AltitudeValid = altitudeValid;
        }

        #endregion Constructors

        #region Properties and Methods

        /// <summary>
        /// LatLong Value
        /// </summary>
        public virtual LatLong Vector
        {
            // Returns the live holder, not a copy, so changing its fields changes this
            // observation. The setter replaces the holder, and every coordinate and validity
            // property then reads from the new one.
            get { return m_LatLong; }
            set { m_LatLong = value; }
        }

        /// <summary>
        /// Longitude Value
        /// </summary>
        public virtual double Longitude
        {
            get { return m_LatLong.Longitude; }
            set { m_LatLong.Longitude = value; }
        }

        /// <summary>
        /// Latitude Value
        /// </summary>
        public virtual double Latitude
        {
            get { return m_LatLong.Latitude; }
            set { m_LatLong.Latitude = value; }
        }

        /// <summary>
        /// Altitude Value
        /// </summary>
        public virtual double Altitude
        {
            get { return m_LatLong.Altitude; }
            set { m_LatLong.Altitude = value; }
        }

        /// <summary>
        /// Determine whether all latitude, longitude and altitude
        /// are all valid.
        /// </summary>
        public virtual bool Valid
        {
            get { return m_LatLong.AllValid; }
        }

        /// <summary>
        /// Determine whether the latitude and longitude are
        /// valid.  Some instruments don't produce a vertical position
        /// </summary>
        public virtual bool LatLongOnlyValid
        {
            // Ignores the altitude flag, so a fix with latitude and longitude valid but altitude
            // invalid returns true here.
            get { return m_LatLong.LatitudeValid && m_LatLong.LongitudeValid; }
        }

        /// <summary>
        /// Latitude Validity
        /// </summary>
        public virtual bool LatitudeValid
        {
            get { return m_LatLong.LatitudeValid; }
            set { m_LatLong.LatitudeValid = value; }
        }

        /// <summary>
        /// Longitude Validity
        /// </summary>
        public virtual bool LongitudeValid
        {
            get { return m_LatLong.LongitudeValid; }
            set { m_LatLong.LongitudeValid = value; }
        }

        /// <summary>
        /// Altitude Validity
        /// </summary>
        public virtual bool AltitudeValid
        {
            get { return m_LatLong.AltitudeValid; }
            set { m_LatLong.AltitudeValid = value; }
        }

        /// <summary>
        /// Horizontal Position Standard Deviation
        /// depending on how rich the data provided by the instrument
        /// is, this is either a derived value, or pulled straight from
        /// the instrument's internal filter. (Gravity Meter and SMART USBL
        /// supply the standard deviation data)
        /// </summary>
        public virtual double HorizontalPositionSD
        {
            get { return m_HorizontalPositionSD; }
            set { m_HorizontalPositionSD = value; }
        }

        /// <summary>
        /// Vertical Position Standard Deviation
        /// depending on how rich the data provided by the instrument
        /// is, this is either a derived value, or pulled straight from
        /// the instrument's internal filter. (Gravity Meter and SMART USBL
        /// supply the standard deviation data)
        /// </summary>
        public virtual double VerticalPositionSD
        {
            get { return m_VerticalPositionSD; }
            set { m_VerticalPositionSD = value; }
        }

        /// <summary>
        /// The Depth Aiding Mode
        /// </summary>
        public virtual DepthAidingModes DepthAidingMode
        {
            get { return m_DepthAidingMode; }
            set { m_DepthAidingMode = value; }
        }

        /// <summary>
        /// Identifies if the position is Depth Aided
        /// within the Lat/Long Value
        /// </summary>
        public virtual bool PositionAided
        {
            get { return m_bPositionAided; }
            set { m_bPositionAided = value; }
        }


        /// <summary>
        /// Return this class as a formatted string.
        /// </summary>
        /// <param name="commonTime">Common time</param>
        /// <returns>Formatted string</returns>
        public override string ToString(CommonTime commonTime)
        {
            return string.Format("LatLong (Lat={0},Long={1},Alt={2}) validity(Lat={3},Long={4},Alt={5})  DataItem=({6})",
                                 m_LatLong.Latitude,
                                 m_LatLong.Longitude,
                                 m_LatLong.Altitude,
                                 m_LatLong.LatitudeValid,
                                 m_LatLong.LongitudeValid,
                                 m_LatLong.AltitudeValid,
                                 base.ToString(commonTime));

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

            // The type string picks the layout. The csv and csvheader forms start with the
            // LatLongObs tag, while basecsv and basecsvheader omit it so a derived class can put
            // its own name first. Any other string falls back to the readable form.
            switch (type)
            {
                case "csvheader":
                    stringValue =
                        string.Format("LatLongObs,{0},Latitude,Longitude,Altitude,Latitude Valid,Longitude Valid,Altitude Valid",
                                      base.ToString("csvheader", commonTime));
                    break;
                case "basecsvheader":
                    // The base is asked for its csvheader columns because the base-prefixed type
                    // strings mean something only at this level; the base class never receives
                    // basecsv or basecsvheader from here.
                    stringValue =
                        string.Format("{0},Latitude,Longitude,Altitude,Latitude Valid,Longitude Valid,Altitude Valid",
                                      base.ToString("csvheader", commonTime));
                    break;
                case "csv":
                    stringValue =
                        string.Format("LatLongObs,{0},{1},{2},{3},{4},{5},{6}",
                                      base.ToString("csv", commonTime),
                                      m_LatLong.Latitude, m_LatLong.Longitude, m_LatLong.Altitude,
                                      m_LatLong.LatitudeValid, m_LatLong.LongitudeValid, m_LatLong.AltitudeValid);
                    break;
                case "basecsv":
                    // Worked trace: GPSLatLongObs asking for csv calls this with basecsv and gets
                    // the DataItem csv followed by lat, long, alt and the three flags. It then
                    // prepends GPSLatLongObs and appends its own five fields, so the row lines up
                    // with the header built from basecsvheader.
                    stringValue =
                        string.Format("{0},{1},{2},{3},{4},{5},{6}",
                                      base.ToString("csv", commonTime),
                                      m_LatLong.Latitude, m_LatLong.Longitude, m_LatLong.Altitude,
                                      m_LatLong.LatitudeValid, m_LatLong.LongitudeValid, m_LatLong.AltitudeValid);
                    break;
                default:
                    stringValue = ToString(commonTime);
                    break;
            }

            return stringValue;
        }

        // ICloneable

        /// <summary>
        /// Implements IDataItem
        /// This deep copies data within a LatLongObs object and returns an IDataItem instance of the clone
        /// </summary>
        /// <returns>The clone object</returns>
        public override IDataItem Clone()
        {
            // Builds a fresh LatLongObs with its own LatLong holder and lets the overload below
            // fill it, so derived classes can reuse that overload on an instance they create
            // themselves.
            ILatLongObs c = new LatLongObs();
            Clone(c);

            return c;
        }

        /// <summary>
        /// This deep copies data within a LatLongObs object and into the one that is referenced
        /// </summary>
        /// <param name="c">referenced LatLongObs object</param>
        /// <returns>IDataItem, the clone object</returns>
        public IDataItem Clone(ILatLongObs c)
        {
            // The DataItem part is copied first. The coordinate values then go through the clone's
            // properties into its own LatLong, so a clone made by Clone() does not share the
            // holder with this object.
            base.Clone(c);

            //ILatLongObs data...
            c.Latitude = Latitude;
            c.Longitude = Longitude;
            c.Altitude = Altitude;

            c.LatitudeValid = LatitudeValid;
            c.LongitudeValid = LongitudeValid;
            c.AltitudeValid = AltitudeValid;

            c.HorizontalPositionSD = HorizontalPositionSD;
            c.VerticalPositionSD = VerticalPositionSD;

            c.DepthAidingMode = m_DepthAidingMode;
            c.PositionAided = PositionAided;

            return c;
        }


        #endregion

    }
}
