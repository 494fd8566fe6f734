/*
 * Carries a position offset, and optionally an orientation and position variances, from the
 * calculations to the RFM so that the RFM's parent can use it. Each axis value has its own
 * validity flag, and the NaN-filling constructors set any part they are not given to NaN with
 * false flags. The readable text always shows the position part. It adds the orientation and
 * variance parts only when at least one of their values is a number. The CSV header and row always
 * carry all fifteen fields in a fixed order. Every constructor gives the base a new observation
 * identifier, and those taking identifiers pass a null association.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Data.Tracker
{
    /// <summary>
    /// RFM Parent Offset Update datatype.
    /// This is a value update published by the calculations, to the RFM that the RFM's Parent can use (on a 1Hz basis)
    /// </summary>
    [Serializable()]
    public class RFMParentOffsetUpdate : DataItem, IRFMParentOffsetUpdate
    {
        #region Property Members
        /// <summary>
        /// Variances of the X, Y and Z offset; NaN means they were not supplied.
        /// </summary>
        private double m_VarianceX;
        private double m_VarianceY;
        private double m_VarianceZ;
        /// <summary>
        /// Offset from the parent along X, Y and Z.
        /// </summary>
        private double m_X;
        private double m_Y;
        private double m_Z;
        /// <summary>
        /// Orientation part. NaN in all three angles means none was supplied, and the readable text
        /// then leaves it out.
        /// </summary>
        private double m_Pitch;
        private double m_Roll;
        private double m_Heading;
        /// <summary>
        /// Validity flags are stored as given and never derived from the values. A value can be a
        /// number while its flag is false, or NaN while its flag is true.
        /// </summary>
        private bool m_XValid;
        private bool m_YValid;
        private bool m_ZValid;
        private bool m_PitchValid;
        private bool m_RollValid;
        private bool m_HeadingValid;
        #endregion Property Members

        /// <summary>
        /// Default constructor
        /// </summary>
        public RFMParentOffsetUpdate()
            : base(new ObservationUID())
        {
            // Everything starts as not supplied, with NaN values and false flags, so the readable
            // text shows only the position part with NaN values.
            VarianceX = double.NaN;
            VarianceY = double.NaN;
            VarianceZ = double.NaN;
            X = double.NaN;
            Y = double.NaN;
            Z = double.NaN;
            XValid = false;
            YValid = false;
            ZValid = false;
            Pitch = double.NaN;
            Roll = double.NaN;
            Heading = double.NaN;
            PitchValid = false;
            RollValid = false;
            HeadingValid = false;
        }

        /// <summary>
        /// RFMParentOffsetUpdate constructor
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="xvalid"></param>
        /// <param name="yvalid"></param>
        /// <param name="zvalid"></param>
        public RFMParentOffsetUpdate(BaseUID SrcUID, ReferenceFrameUID ParentUID, InstrumentTime timestamp,
             double x, double y, double z, bool xvalid, bool yvalid, bool zvalid)
            : base(new ObservationUID(), SrcUID, ParentUID, null, timestamp)
        {
            // Position-only form: the variances and the orientation are set to NaN and the
            // orientation flags to false.
            VarianceX = double.NaN;
            VarianceY = double.NaN;
            VarianceZ = double.NaN;
            X = x;
            Y = y;
            Z = z;
            XValid = xvalid;
            YValid = yvalid;
            ZValid = zvalid;
            Pitch = double.NaN;
            Roll = double.NaN;
            Heading = double.NaN;
            PitchValid = false;
            RollValid = false;
            HeadingValid = false;
        }

        /// <summary>
        /// RFMParentOffsetUpdate constructor
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="xvalid"></param>
        /// <param name="yvalid"></param>
        /// <param name="zvalid"></param>
        /// <param name="varianceX"></param>
        /// <param name="varianceY"></param>
        /// <param name="varianceZ"></param>
        public RFMParentOffsetUpdate(BaseUID SrcUID, ReferenceFrameUID ParentUID, InstrumentTime timestamp,
             double x, double y, double z, bool xvalid, bool yvalid, bool zvalid, double varianceX, double varianceY, double varianceZ )
            : base(new ObservationUID(), SrcUID, ParentUID, null, timestamp )
        {
            // Position with variances; the orientation stays NaN and marked invalid.
            VarianceX = varianceX;
            VarianceY = varianceY;
            VarianceZ = varianceZ;
            X = x;
            Y = y;
            Z = z;
            XValid = xvalid;
            YValid = yvalid;
            ZValid = zvalid;
            Pitch = double.NaN;
            Roll = double.NaN;
            Heading = double.NaN;
            PitchValid = false;
            RollValid = false;
            HeadingValid = false;
        }

        /// <summary>
        /// RFMParentOffsetUpdate constructor
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="xvalid"></param>
        /// <param name="yvalid"></param>
        /// <param name="zvalid"></param>
        /// <param name="pitch"></param>
        /// <param name="roll"></param>
        /// <param name="heading"></param>
        /// <param name="pitchvalid"></param>
        /// <param name="rollvalid"></param>
        /// <param name="headingvalid"></param>
        public RFMParentOffsetUpdate(BaseUID SrcUID, ReferenceFrameUID ParentUID, InstrumentTime timestamp,
             double x, double y, double z, bool xvalid, bool yvalid, bool zvalid, double pitch, double roll, double heading, bool pitchvalid, bool rollvalid, bool headingvalid)
            : base(new ObservationUID(), SrcUID, ParentUID, null, timestamp )
        {
            // Position with orientation; the variances stay NaN.
            VarianceX = double.NaN;
            VarianceY = double.NaN;
            VarianceZ = double.NaN;
            X = x;
            Y = y;
            Z = z;
            XValid = xvalid;
            YValid = yvalid;
            ZValid = zvalid;
            Pitch = pitch;
            Roll = roll;
            Heading = heading;
            PitchValid = pitchvalid;
            RollValid = rollvalid;
            HeadingValid = headingvalid;
        }

        /// <summary>
        /// RFMParentOffsetUpdate constructor
        /// </summary>
        /// <param name="timestamp"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="xvalid"></param>
        /// <param name="yvalid"></param>
        /// <param name="zvalid"></param>
        /// <param name="pitch"></param>
        /// <param name="roll"></param>
        /// <param name="heading"></param>
        /// <param name="pitchvalid"></param>
        /// <param name="rollvalid"></param>
        /// <param name="headingvalid"></param>
        /// <param name="varianceX"></param>
        /// <param name="varianceY"></param>
        /// <param name="varianceZ"></param>
        public RFMParentOffsetUpdate(BaseUID SrcUID, ReferenceFrameUID ParentUID, InstrumentTime timestamp,
             double x, double y, double z, bool xvalid, bool yvalid, bool zvalid, double pitch, double roll, double heading, bool pitchvalid, bool rollvalid, bool headingvalid,
            double varianceX, double varianceY, double varianceZ)
            : base(new ObservationUID(), SrcUID, ParentUID, null, timestamp )
        {
            // Full form: every field comes from the arguments.
            VarianceX = varianceX;
            VarianceY = varianceY;
            VarianceZ = varianceZ;
            X = x;
            Y = y;
            Z = z;
            XValid = xvalid;
            YValid = yvalid;
            ZValid = zvalid;
            Pitch = pitch;
            Roll = roll;
            Heading = heading;
            PitchValid = pitchvalid;
            RollValid = rollvalid;
            HeadingValid = headingvalid;
        }


        /// <summary>
        /// RFMParentOffsetUpdate constructor
        /// </summary>
        public RFMParentOffsetUpdate(BaseUID SrcUID, ReferenceFrameUID ParentUID, InstrumentTime timestamp, 
            PositionXYZ xyz, PitchRollHeading prh, PositionXYZ VarianceXYZ)
            : base(new ObservationUID(), SrcUID, ParentUID, null, timestamp)
        {
            // Each group is copied only when its argument is non-null; otherwise its values stay
            // NaN, as in the other constructors, and its flags false. For example, with prh null,
            // Pitch, Roll and Heading are NaN, so the readable text leaves out the orientation part.
            VarianceX = double.NaN;
            VarianceY = double.NaN;
            VarianceZ = double.NaN;
            X = double.NaN;
            Y = double.NaN;
            Z = double.NaN;
            Pitch = double.NaN;
            Roll = double.NaN;
            Heading = double.NaN;
            if (VarianceXYZ != null )
            {
                // Only the X, Y and Z values are taken from VarianceXYZ; its validity flags are
                // not used.
                VarianceX = VarianceXYZ.X;
                VarianceY = VarianceXYZ.Y;
                VarianceZ = VarianceXYZ.Z;
            }

            // The values and their validity flags are copied together from xyz.
            if ( xyz != null )
            {
                X = xyz.X;
                Y = xyz.Y;
                Z = xyz.Z;
                XValid = xyz.XValid;
                YValid = xyz.YValid;
                ZValid = xyz.ZValid;
            }

            // The orientation is copied the same way, with its flags, from prh.
            if ( prh != null )
            {
                Pitch = prh.Pitch;
                Roll = prh.Roll;
                Heading = prh.Heading;
                PitchValid = prh.PitchValid;
                RollValid = prh.RollValid;
                HeadingValid = prh.HeadingValid;
            }
        }


        /// <summary>
        /// ToString() method used to print out this RFMParentOffsetUpdate object.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            string r = "";
            try
            {
                // The position part is always written, even when its values are NaN.
                string theData = string.Format("RFMParentOffsetUpdate {0}: (DistanceFromParent Value(x={1},y={2},z={3}) Valid(x={4},y={5},z={6}))", 
                        base.ToString(commonTime),
                        X, Y, Z,
                        XValid, YValid, ZValid );

                string theOrientation = string.Empty;
                // The orientation part is added when any one angle is a number. For example, Pitch
                // 1.5 with Roll and Heading NaN still prints it, showing r=NaN and h=NaN.
                if ( !double.IsNaN( Pitch ) 
                    || !double.IsNaN( Roll )
                         || !double.IsNaN( Heading ) )
                {
                    theOrientation = string.Format(" (Orientation Value(p={0},r={1},h={2}) Valid(p={3},r={4},h={5}))",
                        Pitch, Roll, Heading, 
                        PitchValid, RollValid, HeadingValid );
                }

                string theVariance = string.Empty;
                // The variances follow the same rule: one non-NaN variance is enough to add the
                // part.
                if ( !double.IsNaN( VarianceX )
                    || !double.IsNaN( VarianceY )
                         || !double.IsNaN( VarianceZ ) )
                {
                    theVariance = string.Format(" (Variance (x={0},y={1},z={2})",
                        VarianceX, VarianceY, VarianceZ );
                }

                // The order is fixed as position, orientation, variance, and a part that was left
                // out is an empty string.
                r = theData + theOrientation + theVariance;
            }
            catch (Exception e)
            {
                // A logged exception leaves r as "".
                WindowsEvent.Log(e, "[LgData]:[RFMpou] Unexpected exception thrown in RFM Parent Offset Update ToString override (1).", 57056);

            }
            return r;
        }

        /// <summary>
        /// Dump the data in a string format using the needed shortcode.  
        /// csv is a single line; valscsv is valid, val, sd, nme; valsxml is xml chars; header means printing the header for that shortcode
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override string ToString(string type, CommonTime commonTime)
        {
            string r = "";
            try
            {
                if (type == "csvheader")
                {
                    // Fifteen columns follow the base header: position, its flags, orientation,
                    // its flags, then variances.
                    r = string.Format("RFMParentOffsetUpdate,{0},X,Y,Z,XValid,YValid,ZValid,Pitch,Roll,Heading,PitchValid,RollValid,HeadingValid,VarianceX,VarianceY,VarianceZ",
                        base.ToString("csvheader", commonTime));
                }
                else if (type == "csv")
                {
                    // Unlike the readable form, the row always holds all fifteen fields. NaN
                    // prints as the NaN symbol and flags print as True or False, so every record
                    // has the same column count.
                    r = string.Format("RFMParentOffsetUpdate,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15}",
                        base.ToString("csv", commonTime), 
                        this.X, this.Y, this.Z, this.XValid, this.YValid, this.ZValid,
                        this.Pitch, this.Roll, this.Heading, this.PitchValid, this.RollValid, this.HeadingValid, 
                        this.VarianceX, this.VarianceY, this.VarianceZ);
                }
                else
                {
                    // Other shortcodes give the readable text.
                    r = ToString(commonTime);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LgData]:[RFMpou] Unexpected exception thrown in RFM Parent Offset Update ToString override (2).", 57057);

            }
            return r;
        }

        #region Property Methods
        /// <summary>
        /// NaN unless a constructor taking variances, or a non-null VarianceXYZ, supplied it.
        /// </summary>
        public virtual double VarianceX
        {
            get { return m_VarianceX; }
            set { m_VarianceX = value; }
        }

        public virtual double VarianceY
        {
            get { return m_VarianceY; }
            set { m_VarianceY = value; }
        }

        public virtual double VarianceZ
        {
            get { return m_VarianceZ; }
            set { m_VarianceZ = value; }
        }

        public virtual double X
        {
            get { return m_X; }
            set { m_X = value; }
        }
        
        public virtual double Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }
        
        public virtual double Z
        {
            get { return m_Z; }
            set { m_Z = value; }
        }
        
        /// <summary>
        /// Set directly by the constructors or callers; it is not kept in step with X.
        /// </summary>
        public virtual bool XValid
        {
            get { return m_XValid; }
            set { m_XValid = value; }
        }
        
        public virtual bool YValid
        {
            get { return m_YValid; }
            set { m_YValid = value; }
        }
        
        public virtual bool ZValid
        {
            get { return m_ZValid; }
            set { m_ZValid = value; }
        }

        public virtual double Pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public virtual double Roll
        {
            get { return m_Roll; }
            set { m_Roll = value; }
        }

        public virtual double Heading
        {
            get { return m_Heading; }
            set { m_Heading = value; }
        }

        public virtual bool PitchValid
        {
            get { return m_PitchValid; }
            set { m_PitchValid = value; }
        }

        public virtual bool RollValid
        {
            get { return m_RollValid; }
            set { m_RollValid = value; }
        }

        public virtual bool HeadingValid
        {
            get { return m_HeadingValid; }
            set { m_HeadingValid = value; }
        }
        #endregion Property Methods
    }
}
