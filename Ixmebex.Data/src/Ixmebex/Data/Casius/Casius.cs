/*
 * CasiusAcousticData and CasiusPositionData are serializable DataItem subclasses. Each passes its
 * UIDs and timestamp to the DataItem base and keeps its own measurements in plain backing fields.
 * Each class has three constructors: one creates a fresh ObservationUID, the others reuse one
 * supplied by the caller, and the widest also fills the extra pair of values (L and M, or easting
 * and northing). All text output goes through the two ToString overloads. The typed overload
 * prefixes the class name and the base class's csv or csvheader text, and any other type falls
 * back to the readable form, which embeds base.ToString(commonTime). Formatting failures are
 * written to the Windows event log and give an empty string.
 */
using System;
using System.Text;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.Data.Casius
{
    /// <summary>
    /// DataItem class that holds a Casius acoustic event
    /// </summary>
    [Serializable]
    public class CasiusAcousticData : DataItem, ICasiusAcousticData
    {
        #region Constructors

        // When we want to create a new UID
        public CasiusAcousticData(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, double jx, double jy, double jz,
            double freq, double qbsum, double traveltime, double pitch, double roll, double heading,
            Int64 node1, Int64 node2, Int64 node3)
            : base(new ObservationUID(), SrcUID, ParentUID, AssocUID, timestamp)
        {
            // This constructor has no L or M parameters, so those values keep the double default
            // of 0 unless their setters are used later.
            Jx = jx;
            Jy = jy;
            Jz = jz;
            Frequency = freq;
            QBSum = qbsum;
            TravelTimeMS = traveltime;
            PitchDegrees = pitch;
            RollDegrees = roll;
            HeadingDegrees = heading;
            Node1 = node1;
            Node2 = node2;
            Node3 = node3;
        }

        // When we want to specify an observation UID
        public CasiusAcousticData(ObservationUID ObsUID, PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, 
            double jx, double jy, double jz, double freq, double qbsum, double traveltime, double pitch, double roll, double heading, Int64 node1, Int64 node2, Int64 node3)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Same assignments as above, but the caller's ObservationUID is passed to the base
            // instead of a newly created one; L and M again stay 0.
            Jx = jx;
            Jy = jy;
            Jz = jz;
            Frequency = freq;
            QBSum = qbsum;
            TravelTimeMS = traveltime;
            PitchDegrees = pitch;
            RollDegrees = roll;
            HeadingDegrees = heading;
            Node1 = node1;
            Node2 = node2;
            Node3 = node3;
        }

        // When we want to specify an observation UID plus L and M for the beacon
        public CasiusAcousticData(ObservationUID ObsUID, PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp,
            double jx, double jy, double jz, 
            double l, double m,
            double freq, double qbsum, double traveltime, double pitch, double roll, double heading,
            Int64 node1, Int64 node2, Int64 node3)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            Jx = jx;
            Jy = jy;
            Jz = jz;
            // Only this constructor assigns L and M.
            L = l;
            M = m;
            Frequency = freq;
            QBSum = qbsum;
            TravelTimeMS = traveltime;
            PitchDegrees = pitch;
            RollDegrees = roll;
            HeadingDegrees = heading;
            Node1 = node1;
            Node2 = node2;
            Node3 = node3;
        }


        #endregion

        /// <summary>
        /// ToString() override.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Starts empty so that, if formatting throws, the method logs the exception and
            // returns an empty string.
            string Data = "";

            try
            {
                // Jx, Jy and Jz appear under the labels Kx, Ky and Kz. The node IDs are printed as
                // plain decimal integers joined by hyphens, e.g. Node(5-7-9), and the base text
                // comes last in brackets.
                Data = string.Format("CasiusAcousticData (Kx={0},Ky={1},Kz={2},Freq={3},QBSum={4},TTime={5},Pitch={6},Roll={7},Hdg={8}, Node({9}-{10}-{11})) DataItem=({12})",
                    Jx, Jy, Jz, Frequency, QBSum, TravelTimeMS, PitchDegrees, RollDegrees, HeadingDegrees,
                    Node1, Node2, Node3,
                    base.ToString(commonTime));
            }
            catch (Exception ex)
            {
                // The exception is logged with an event ID specific to this overload and is not
                // rethrown.
                WindowsEvent.Log(ex, "[LgData]:[CASa] Unexpected exception thrown in Casius Acoustic Data ToString override.",
                    WindowsEvent.KaliHardware.DataLog.ExceptionThrowInCasiusAcousticDataToString);
            }

            return Data;
        }

        /// <summary>
        /// ToString() override
        /// </summary>
        public override string ToString(string type, CommonTime commonTime)
        {
            string Data = "";

            try
            {
                // The type keys are compared with ==, so they are case-sensitive: "CSV", "Csv" or
                // null all fall through to the readable form.
                if (type == "csvheader")
                {
                    // Header columns must stay in the same order as the csv row below: base
                    // columns first, then twelve measurement columns ending with the three node
                    // IDs.
                    Data = string.Format("CasiusAcousticData,{0},Kx,Ky,Kz,Frequency,QBSum,TravelTime,Pitch,Roll,Heading,Node1 ID,Node2 ID,Node3 ID", base.ToString("csvheader", commonTime));
                }
                else if (type == "csv")
                {
                    // BitConverter.GetBytes gives the eight bytes of each Int64 in the machine's
                    // byte order. Base64 of eight bytes is always twelve characters ending in "=",
                    // e.g. Node1 = 1 gives "AQAAAAAAAAA=" on a little-endian machine.
                    byte[] n1 = BitConverter.GetBytes(Node1);
                    byte[] n2 = BitConverter.GetBytes(Node2);
                    byte[] n3 = BitConverter.GetBytes(Node3);

                    // Unlike the readable form, the node IDs are written here as Base64 text. The
                    // Base64 alphabet contains no comma, so each encoded ID stays a single CSV
                    // field.
                    Data = string.Format("CasiusAcousticData,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12}",
                        base.ToString("csv", commonTime), Jx, Jy, Jz, Frequency, QBSum, TravelTimeMS, PitchDegrees, RollDegrees, HeadingDegrees, 
                        Convert.ToBase64String(n1), Convert.ToBase64String(n2), Convert.ToBase64String(n3));
                }
                else
                    Data = ToString(commonTime);
            }
            catch (Exception ex)
            {
                // The "(2)" in the message and the separate event ID tell this failure apart from
                // one in the readable-form overload.
                WindowsEvent.Log(ex, "[LgData]:[CASa] Unexpected exception thrown in Casius Acoustic Data ToString override (2).",
                    WindowsEvent.KaliHardware.DataLog.ExceptionThrowInCasiusAcousticDataToStringType);
            }

            return Data;
        }

        #region Accessors

        /// <summary>
        /// The accessors are virtual pass-throughs with no validation, so any double, including
        /// NaN, is stored as given.
        /// </summary>
        public virtual double Jx
        {
            get
            {
                return m_Jx;
            }
            set
            {
                m_Jx = value;
            }
        }


        public virtual double Jy
        {
            get
            {
                return m_Jy;
            }
            set
            {
                m_Jy = value;
            }
        }

        public virtual double Jz
        {
            get
            {
                return m_Jz;
            }
            set
            {
                m_Jz = value;
            }
        }

        /// <summary>
        /// L and M are zero unless the widest constructor or these setters assign them.
        /// </summary>
        public virtual double L
        {
            get
            {
                return m_L;
            }
            set
            {
                m_L = value;
            }
        }

        public virtual double M
        {
            get
            {
                return m_M;
            }
            set
            {
                m_M = value;
            }
        }

        public virtual double Frequency
        {
            get
            {
                return m_Frequency;
            }
            set
            {
                m_Frequency = value;
            }
        }

        public virtual double QBSum
        {
            get
            {
                return m_QBSum;
            }
            set
            {
                m_QBSum = value;
            }
        }

        /// <summary>
        /// Backed by m_TravelTime; the value is kept exactly as passed in, with no unit conversion
        /// here.
        /// </summary>
        public virtual double TravelTimeMS
        {
            get
            {
                return m_TravelTime;
            }
            set
            {
                m_TravelTime = value;
            }
        }

        /// <summary>
        /// Pitch, roll and heading are not normalised into any range, so a heading of 370 is stored
        /// and printed as 370.
        /// </summary>
        public virtual double PitchDegrees
        {
            get
            {
                return m_Pitch;
            }
            set
            {
                m_Pitch = value;
            }
        }

        public virtual double RollDegrees
        {
            get
            {
                return m_Roll;
            }
            set
            {
                m_Roll = value;
            }
        }

        public virtual double HeadingDegrees
        {
            get
            {
                return m_Heading;
            }
            set
            {
                m_Heading = value;
            }
        }

        /// <summary>
        /// The node IDs are full 64-bit values. The csv output encodes their exact bits, so a
        /// negative ID is encoded from its two's-complement bytes.
        /// </summary>
        public virtual Int64 Node1
        {
            get
            {
                return m_Node1;
            }
            set
            {
                m_Node1 = value;
            }
        }

        public virtual Int64 Node2
        {
            get
            {
                return m_Node2;
            }
            set
            {
                m_Node2 = value;
            }
        }

        public virtual Int64 Node3
        {
            get
            {
                return m_Node3;
            }
            set
            {
                m_Node3 = value;
            }
        }

        #endregion

        #region Private member variables

        /// <summary>
        /// These are the backing fields for the accessors above; m_TravelTime backs TravelTimeMS.
        /// </summary>
        private double m_Jx, m_Jy, m_Jz;
        private double m_L, m_M;
        private double m_Frequency;
        private double m_QBSum;
        private double m_TravelTime;
        private double m_Pitch, m_Roll, m_Heading;
        private Int64 m_Node1, m_Node2, m_Node3;

        #endregion
    }

    /// <summary>
    /// DataItem class that holds a Casius position event
    /// </summary>
    [Serializable]
    public class CasiusPositionData : DataItem, ICasiusPositionData
    {
        #region Constructors

        // When we want to create a new UID
        public CasiusPositionData(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, double latitude, double longitude, double altitude)
            : base(new ObservationUID(), SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Easting and Northing are set to 0 explicitly, so a record built this way prints
            // Easting=0,Northing=0.
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            Easting = 0;
            Northing = 0;
        }

        // When we want to specify an observation UID
        public CasiusPositionData(ObservationUID ObsUID, PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, double latitude, double longitude, double altitude)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Same as above, but the caller's ObservationUID is passed to the base instead of a
            // new one; easting and northing again start at 0.
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            Easting = 0;
            Northing = 0;
        }

        // When we want to specify an observation UID and easting/northing
        public CasiusPositionData(ObservationUID ObsUID, PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp,
            double latitude, double longitude, double altitude, double easting, double northing)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Only this constructor takes easting and northing.
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            Easting = easting;
            Northing = northing;
        }

        #endregion

        /// <summary>
        /// ToString() override.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Starts empty so that, if formatting throws, an empty string is returned after
            // logging.
            string Data = "";

            try
            {
                // For example, latitude 57.1, longitude -2.1, altitude -120 and no
                // easting/northing give "CasiusPositionData
                // (Lat=57.1,Long=-2.1,Alt=-120)(Easting=0,Northing=0) DataItem=(...)" in a culture
                // whose decimal point is ".".
                Data = string.Format("CasiusPositionData (Lat={0},Long={1},Alt={2})(Easting={3},Northing={4}) DataItem=({5})",
                    Latitude, Longitude, Altitude, Easting, Northing,
                    base.ToString(commonTime));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "[LgData]:[CASp] Unexpected exception thrown in Casius Position Data ToString override (1).",
                    WindowsEvent.KaliHardware.DataLog.ExceptionThrowInCasiusPositionDataToString);
            }

            return Data;
        }

        /// <summary>
        /// ToString() override
        /// </summary>
        public override string ToString(string type, CommonTime commonTime)
        {
            string Data = "";

            try
            {
                // Case-sensitive keys; any other value, including null, gives the readable form.
                if (type == "csvheader")
                {
                    // Five columns follow the base columns, in the same order the csv row writes
                    // them.
                    Data = string.Format("CasiusPositionData,{0},Latitude,Longitude,Altitude,Easting,Northing", base.ToString("csvheader", commonTime));
                }
                else if (type == "csv")
                {
                    // The doubles are formatted without a format string, so each uses its default
                    // ToString rendering.
                    Data = string.Format("CasiusPositionData,{0},{1},{2},{3},{4},{5}",
                        base.ToString("csv", commonTime), Latitude, Longitude, Altitude, Easting, Northing);
                }
                else
                    Data = ToString(commonTime);
            }
            catch (Exception ex)
            {
                // The separate message and event ID tell this failure apart from one in the
                // readable-form overload.
                WindowsEvent.Log(ex, "[LgData]:[CASp] Unexpected exception thrown in Casius Position Data ToString override (2).",
                    WindowsEvent.KaliHardware.DataLog.ExceptionThrowInCasiusPositionDataToStringType);
            }

            return Data;
        }

        #region Accessors

        /// <summary>
        /// The position accessors are virtual and unchecked; no latitude or longitude range is
        /// enforced.
        /// </summary>
        public virtual double Latitude
        {
            get
            {
                return m_Latitude;
            }
            set
            {
                m_Latitude = value;
            }
        }

        public virtual double Longitude
        {
            get
            {
                return m_Longitude;
            }
            set
            {
                m_Longitude = value;
            }
        }

        public virtual double Altitude
        {
            get
            {
                return m_Altitude;
            }
            set
            {
                m_Altitude = value;
            }
        }

        /// <summary>
        /// Easting and Northing are stored independently of latitude and longitude; nothing here
        /// converts one to the other.
        /// </summary>
        public virtual double Easting
        {
            get
            {
                return m_Easting;
            }
            set
            {
                m_Easting = value;
            }
        }

        public virtual double Northing
        {
            get
            {
                return m_Northing;
            }
            set
            {
                m_Northing = value;
            }
        }

        #endregion

        #region Private member variables

        /// <summary>
        /// These are the backing fields for the five position accessors.
        /// </summary>
        private double m_Latitude, m_Longitude, m_Altitude;
        private double m_Easting, m_Northing;

        #endregion
    }
}
