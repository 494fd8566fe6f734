/*
 * Holds individual sensor observations as serializable data items. Each one gets its identity,
 * source, parent frame, association and timestamp from the DataItem base and adds its own measured
 * values and validity flags. Every type follows one pattern: a parameterless constructor that
 * creates a fresh UID and sets defaults, a full constructor that forwards identity and time to the
 * base, simple properties over private fields, and two ToString overloads. The two-argument
 * ToString picks a CSV header, a CSV row or readable text by exact match on the format name, and
 * lets the base render its columns first so header and row line up. Some types override Clone,
 * copying base data before their own values.
 */
using System;
using System.Collections.Generic;

using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Observations
{
    /// <summary>
    /// A class for storing a conductivity, temperature and inferred salinity observation.
    /// </summary>
    [Serializable()]
    public class SalinityObs : DataItem, ISalinityObs
    {
        #region Attributes

        /// <summary>
        /// salinity observation (in parts per thousand)
        /// </summary>
        private double	m_Salinity;

        /// <summary>
        /// validity of the salinity observation
        /// </summary>
        private bool	m_Valid;

        #endregion

        #region Construction


        /// <summary>
        /// Constructor 
        /// </summary>
        public SalinityObs()
            : base(new SalinityObsUID())
        {
            // A new observation starts as a zero reading marked invalid, so consumers should check
            // Valid before treating Salinity as a real measurement.
            m_Salinity = 0.0;
            m_Valid = false;
        }


        /// <summary>
        /// Constructor 
        /// </summary>
        public SalinityObs(SalinityObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, double dSalinity, bool valid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Value and flag are stored exactly as given; no range check is applied, so a negative
            // or out-of-range salinity is kept unchanged.
            this.m_Salinity = dSalinity;
            this.m_Valid = valid;
        }
        #endregion

        #region Methods
             
        #region Salinity

        /// <summary>
        /// Access to the salinity observation.
        /// </summary>
        public virtual double Salinity
        {
            get { return m_Salinity; }
            set { m_Salinity = value; }
        }

        #region Valid

        /// <summary>
        /// Access to the salinity observation validity flag.
        /// </summary>
        public virtual bool Valid
        {
            // The flag is independent of the value: setting Salinity never touches it, so both
            // must be updated together when a reading is replaced.
            get { return m_Valid; }
            set { m_Valid = value; }
        }
        #endregion

        #endregion

        #endregion

        #region Operations
        /// <summary>
        /// Provide a human readable String representation of the SalinityData
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Readable form puts this type's fields first and nests the base description inside
            // DataItem=(...); the boolean flag prints as True or False.
            return String.Format("Salinity = {0}, validity = {1}  DataItem=({2})", m_Salinity, m_Valid, base.ToString(commonTime));
        }

        /// <summary>
        /// Provides a string containing the salinity data in a chosen format
        /// </summary>
        /// <param name="type">the format of the string</param>
        /// <returns>data in chosen format</returns>
		public override string ToString(String type, CommonTime commonTime)
        {
            String dataString = "";

			// The format name is compared exactly and case-sensitively; any other value, including
			// null or "CSV" in capitals, falls through to the readable text.
			if (type == "csvheader")
			{
                // Header begins with the type tag, then the base columns, then Salinity and
                // Validity, mirroring the row below column for column.
                dataString = String.Format("SalinityObs,{0},Salinity,Validity", base.ToString("csvheader", commonTime)); 
			}
			else if (type == "csv")
			{
                // Row keeps the same order as the header: tag, base columns, value, flag. Adding a
                // field means changing both branches together or the columns shift.
                dataString = String.Format("SalinityObs,{0},{1},{2}", base.ToString("csv", commonTime), m_Salinity, m_Valid); 
			}	
			else
			{
                // Unknown formats reuse the single-argument overload, so the readable form has
                // only one definition to maintain.
                dataString = ToString(commonTime); 
			}

			return dataString;
        }	
        #endregion
    }

    /// <summary>
    /// A class for storing a conductivity, temperature and inferred speed observation.
    /// </summary>
    [Serializable()]
    public class SpeedObs : DataItem, ISpeedObs
    {
        #region Attributes

        /// <summary>
        /// speed observation (in metres per second)
        /// </summary>
        private double	m_Speed;

        /// <summary>
        /// validity of the speed observation
        /// </summary>
        private bool	m_Valid;

        #endregion

        #region Construction


        /// <summary>
        /// Constructor 
        /// </summary>
        public SpeedObs()
            : base(new SpeedObsUID())
        {
            // Defaults match the other single-value observations: zero speed, flagged invalid
            // until a caller sets the flag.
            m_Speed = 0.0;
            m_Valid = false;
        }


        /// <summary>
        /// Constructor 
        /// </summary>
        public SpeedObs(SpeedObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, double dSpeed, bool valid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Speed is stored as given, with no sign or range check; validity is whatever the
            // caller passes.
            this.m_Speed = dSpeed;
            this.m_Valid = valid;
        }
        #endregion

        #region Methods
             
        #region Speed

        /// <summary>
        /// Access to the speed observation.
        /// </summary>
        public virtual double Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        #region Valid

        /// <summary>
        /// Access to the speed observation validity flag.
        /// </summary>
        public virtual bool Valid
        {
            // Validity lives apart from the value and is not changed by the Speed setter, so
            // replacing a reading does not by itself mark it valid.
            get { return m_Valid; }
            set { m_Valid = value; }
        }
        #endregion

        #endregion

        #endregion

        #region Operations
        /// <summary>
        /// Provide a human readable String representation of the SpeedData
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Readable text lists speed and flag, then the base description in parentheses.
            return String.Format("Speed = {0}, validity = {1}  DataItem=({2})", m_Speed, m_Valid, base.ToString(commonTime));
        }

        /// <summary>
        /// Provides a string containing the speed data in a chosen format
        /// </summary>
        /// <param name="type">the format of the string</param>
        /// <returns>data in chosen format</returns>
		public override string ToString(String type, CommonTime commonTime)
        {
            String dataString = "";

			// Same dispatch as the other observations: exact "csvheader", exact "csv", otherwise
			// readable text.
			if (type == "csvheader")
			{
                // The leading SpeedObs tag lets a log reader pair each row with its header by the
                // first field before reading the base columns.
                dataString = String.Format("SpeedObs,{0},Speed,Validity", base.ToString("csvheader",  commonTime)); 
			}
			else if (type == "csv")
			{
                // Base row is placeholder 0, then speed and flag, in the order the header names
                // them.
                dataString = String.Format("SpeedObs,{0},{1},{2}", base.ToString("csv", commonTime), m_Speed, m_Valid); 
			}	
			else
			{
                dataString = ToString(commonTime); 
			}

			return dataString;
        }	
        #endregion
    }

    /// <summary>
    /// A class for storing a conductivity, temperature and inferred temperature observation.
    /// </summary>
    [Serializable()]
    public class TemperatureObs : DataItem, ITemperatureObs
    {
        #region Attributes

        /// <summary>
        /// temperature observation in degrees Celcius
        /// </summary>
        private double	m_Temperature;

        /// <summary>
        /// validity of the temperature observation
        /// </summary>
        private bool	m_Valid;

        #endregion

        #region Construction


        /// <summary>
        /// Constructor 
        /// </summary>
        public TemperatureObs()
            : base(new TemperatureObsUID())
        {
            // Starts at 0.0 degrees and invalid; a zero temperature is only a real reading when
            // Valid is true.
            m_Temperature = 0.0;
            m_Valid = false;
        }


        /// <summary>
        /// Constructor 
        /// </summary>
        public TemperatureObs(TemperatureObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, double dTemperature, bool valid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Temperature and flag are stored as given; no bounds are enforced.
            this.m_Temperature = dTemperature;
            this.m_Valid = valid;
        }
        #endregion

        #region Methods
             
        #region Temperature

        /// <summary>
        /// Access to the temperature observation.
        /// </summary>
        public virtual double Temperature
        {
            get { return m_Temperature; }
            set { m_Temperature = value; }
        }

        #region Valid

        /// <summary>
        /// Access to the temperature observation validity flag.
        /// </summary>
        public virtual bool Valid
        {
            // The flag can be changed without changing Temperature, and the reverse, so the two
            // are kept in step only by callers.
            get { return m_Valid; }
            set { m_Valid = value; }
        }
        #endregion

        #endregion

        #endregion

        #region Operations
        /// <summary>
        /// Provide a human readable String representation of the TemperatureData
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Readable text gives the temperature and its flag before the nested base description.
            return String.Format("Temperature = {0}, validity = {1}  DataItem=({2})", m_Temperature, m_Valid, base.ToString(commonTime));
        }

        /// <summary>
        /// Provides a string containing the temperature data in a chosen format
        /// </summary>
        /// <param name="type">the format of the string</param>
        /// <returns>data in chosen format</returns>
		public override string ToString(String type, CommonTime commonTime)
        {
            String dataString = "";

			// Only the exact strings "csvheader" and "csv" select CSV output; every other format
			// name yields readable text.
			if (type == "csvheader")
			{
                // Header columns after the base ones are Temperature then Validity, the same order
                // the row writes them.
                dataString = String.Format("TemperatureObs,{0},Temperature,Validity", base.ToString("csvheader", commonTime)); 
			}
			else if (type == "csv")
			{
                // Base row first, then temperature and flag, so each field falls under its header
                // name.
                dataString = String.Format("TemperatureObs,{0},{1},{2}", base.ToString("csv", commonTime), m_Temperature, m_Valid); 
			}	
			else
			{
                dataString = ToString(commonTime); 
			}

			return dataString;
        }	
        #endregion
    }



    /// <summary>
    /// A class for storing a sound speed observation determined from depth/pressure, temperature, salinity and speed.
    /// </summary>
    [Serializable()]
    public class SoundSpeedObs : DataItem, ISoundSpeedObs
    {
        #region Attributes

        /// <summary>
        /// sound speed observation (in metres per second)
        /// </summary>
        private double	m_Speed;
        
        /// <summary>
        /// depth observation (in metres)
        /// </summary>
        private double  m_Depth;

        /// <summary>
        /// pressure observation (in metres)
        /// </summary>
        private double	m_Pressure;
        
        /// <summary>
        /// temperature observation in degrees Celcius
        /// </summary>
        private double	m_Temperature;
        
        /// <summary>
        /// salinity observation (in parts per thousand)
        /// </summary>
        private double	m_Salinity;


        /// <summary>
        /// validity of the speed observation
        /// </summary>
        private bool	m_ValidSpeed;
        
        /// <summary>
        /// validity of the depth observation
        /// </summary>
        private bool	m_ValidDepth;

        /// <summary>
        /// validity of the pressre observation
        /// </summary>
        private bool	m_ValidPressure;
        
        /// <summary>
        /// validity of the salinity observation
        /// </summary>
        private bool	m_ValidSalinity;

        /// <summary>
        /// validity of the temperature observation
        /// </summary>
        private bool	m_ValidTemperature;

        #endregion

        #region Construction


        /// <summary>
        /// Constructor 
        /// </summary>
        public SoundSpeedObs()
            : base(new SoundSpeedObsUID())
        {
            // All five quantities start at zero with their flags cleared, so both Valid and
            // AllValid read false until flags are set.
            m_Speed = 0.0;
            m_Depth = 0.0;
            m_Pressure = 0.0;
            m_Temperature = 0.0;
            m_Salinity = 0.0;
            m_ValidSpeed = false;
            m_ValidDepth = false;
            m_ValidPressure = false;
            m_ValidTemperature = false;
            m_ValidSalinity = false;
        }


        /// <summary>
        /// Constructor 
        /// </summary>
        public SoundSpeedObs(SoundSpeedObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, double dSpeed, bool bSpeedValid, double dDepth, bool bDepthValid,  double dPressure, bool bPressureValid, double dTemperature, bool bTemperatureValid, double dSalinity, bool bSalinityValid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Each value arrives next to its own flag in the order speed, depth, pressure,
            // temperature, salinity; values and flags go to separate fields, so argument order
            // matters to callers.
            this.m_Speed = dSpeed;
            this.m_Depth = dDepth;
            this.m_Pressure = dPressure;
            this.m_Temperature = dTemperature;
            this.m_Salinity = dSalinity;
            this.m_ValidSpeed = bSpeedValid;
            this.m_ValidDepth = bDepthValid;
            this.m_ValidPressure = bPressureValid;
            this.m_ValidTemperature = bTemperatureValid;
            this.m_ValidSalinity = bSalinityValid;
        }
        #endregion

        #region Methods
             
        #region Speed

        /// <summary>
        /// Access to the speed observation.
        /// </summary>
        public virtual double Speed
        {
            get { return m_Speed; }
            // Setting Speed leaves ValidSpeed untouched; the derived Valid and AllValid change
            // only through the flags.
            set { m_Speed = value; }
        }

        #region ValidSpeed

        /// <summary>
        /// Access to the speed observation validity flag.
        /// </summary>
        public virtual bool ValidSpeed
        {
            get { return m_ValidSpeed; }
            set { m_ValidSpeed = value; }
        }
        #endregion

        #endregion

        #region Depth

        /// <summary>
        /// Access to the depth observation.
        /// </summary>
        public virtual double Depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        #region ValidDepth

        /// <summary>
        /// Access to the depth observation validity flag.
        /// </summary>
        public virtual bool ValidDepth
        {
            get { return m_ValidDepth; }
            set { m_ValidDepth = value; }
        }
        #endregion

        #endregion

        #region Pressure

        /// <summary>
        /// Access to the pressure observation.
        /// </summary>
        public virtual double Pressure
        {
            get { return m_Pressure; }
            set { m_Pressure= value; }
        }

        #region ValidPressure

        /// <summary>
        /// Access to the pressure observation validity flag.
        /// </summary>
        public virtual bool ValidPressure
        {
            get { return m_ValidPressure; }
            set { m_ValidPressure= value; }
        }
        #endregion

        #endregion

        #region Temperature
        
        /// <summary>
        /// Access to the temperature observation.
        /// </summary>
        public virtual double Temperature
        {
            get { return m_Temperature; }
            set { m_Temperature = value; }
        }


        #region Valid

        /// <summary>
        /// Access to the temperature observation validity flag.
        /// </summary>
        public virtual bool ValidTemperature
        {
            get { return m_ValidTemperature; }
            set { m_ValidTemperature = value; }
        }
        #endregion

        #endregion

        #region Salinity

        /// <summary>
        /// Access to the salinity observation.
        /// </summary>
        public virtual double Salinity
        {
            get { return m_Salinity; }
            set { m_Salinity = value; }
        }

        #region Valid

        /// <summary>
        /// Access to the salinity observation validity flag.
        /// </summary>
        public virtual bool ValidSalinity
        {
            get { return m_ValidSalinity; }
            set { m_ValidSalinity = value; }
        }
        #endregion

        #endregion

        #region Validity

        /// <summary>
        /// Usable when speed is valid and at least one of depth or pressure is valid; temperature
        /// and salinity are ignored. Speed valid, depth invalid, pressure valid gives true; speed
        /// invalid gives false whatever the rest. The non-short-circuit operators evaluate every
        /// flag but give the same result as &amp;&amp; and ||.
        /// </summary>
        public virtual bool Valid
        {
            get { return m_ValidSpeed & (m_ValidDepth | m_ValidPressure); }
        }

        /// <summary>
        /// Stricter than Valid: all five flags must be set, so one invalid salinity makes this
        /// false even while Valid is true.
        /// </summary>
        public virtual bool AllValid
        {
            get { return m_ValidSpeed & m_ValidDepth & m_ValidPressure & m_ValidTemperature & m_ValidSalinity; }
        }
        #endregion

        #endregion

        #region Operations
        /// <summary>
        /// Provide a human readable String representation of the data
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Each value is printed beside its own flag in the order speed, depth, pressure,
            // temperature, salinity, with the base description last.
            return String.Format("SoundSpeed (Speed={0}, Valid={1};Depth={2}, Valid={3};Pressure={4}, Valid={5};Temperature={6}, Valid={7};Salinity={8}, Valid={9}), DataItem=({10})", 
                m_Speed, m_ValidSpeed,
                m_Depth,m_ValidDepth,
                m_Pressure, m_ValidPressure,
                m_Temperature, m_ValidTemperature,
                m_Salinity, m_ValidSalinity,
                base.ToString(commonTime));
        }

        /// <summary>
        /// Provides a string containing the data in a chosen format
        /// </summary>
        /// <param name="type">the format of the string</param>
        /// <returns>data in chosen format</returns>
        public override string ToString(String type, CommonTime commonTime)
        {
            String dataString = "";

            if (type == "csvheader")
            {
                // Header names each value followed by its flag; the combined Valid and AllValid
                // are not written, so a log reader must recompute them from the five flags.
                dataString = String.Format("SoundSpeedObs,{0},Speed,ValidSpeed,Depth,ValidDepth,Pressure,ValidPressure,Temperature,ValidTemperature,Salinity,ValidSalinity", base.ToString("csvheader", commonTime)); 
            }
            else if (type == "csv")
            {
                // Base columns take placeholder 0 and the ten value and flag fields follow as 1 to
                // 10, in the same order as the header.
                dataString = String.Format("SoundSpeedObs,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}",
                    base.ToString("csv", commonTime),
                    m_Speed, m_ValidSpeed, 
                    m_Depth, m_ValidDepth,
                    m_Pressure, m_ValidPressure,
                    m_Temperature, m_ValidTemperature,
                    m_Salinity,m_ValidSalinity); 
            }	
            else
            {
                dataString = ToString(commonTime); 
            }

            return dataString;
        }	
        #endregion
    }


    /// <summary>
    /// A class for storing a velocity observations.
    /// </summary>
    [Serializable()]
    public class VelocityObs : DataItem, IVelocityObs
    {
        #region Attributes

        /// <summary>
        /// The internal XYZ vector
        /// </summary>
        private VelocityXYZ m_VelocityXYZ;

        #endregion

        #region Construction


        /// <summary>
        /// Constructor 
        /// </summary>
        public VelocityObs()
            : base(new VelocityObsUID())
        {
            // The default vector comes from VelocityXYZ's own parameterless constructor, so
            // initial components and flags are whatever that type sets.
            m_VelocityXYZ = new VelocityXYZ();
        }


        /// <summary>
        /// Constructor 
        /// </summary>
        public VelocityObs(VelocityObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, double dXVelocity, bool XVelocityValid, double dYVelocity, bool YVelocityValid, double dZVelocity, bool ZVelocityValid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Construct Data vector
            m_VelocityXYZ = new VelocityXYZ(dXVelocity, dYVelocity, dZVelocity);
            
            // Set data valid fields
            m_VelocityXYZ.XValid = XVelocityValid;
            m_VelocityXYZ.YValid = YVelocityValid;
            m_VelocityXYZ.ZValid = ZVelocityValid;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Access to the <see cref="VelocityXYZ"/>
        /// </summary>
        /// <value>The <see cref="VelocityXYZ"/> vector.</value>
        public virtual VelocityXYZ Vector
        {
            // Setting Vector replaces the backing vector, so X, Y, Z and all three flags switch to
            // the new vector's values at once.
            get { return m_VelocityXYZ; }
            set { m_VelocityXYZ = value; }
        }

        /// <summary>
        /// Access to the velocity observation x component.
        /// </summary>
        public virtual double X
        {
            // Component accessors read and write through the backing vector, so they always agree
            // with what Vector returns.
            get { return m_VelocityXYZ.X; }
            set { m_VelocityXYZ.X = value; }
        }

        /// <summary>
        /// Access to the velocity observation y component.
        /// </summary>
        public virtual double Y
        {
            get { return m_VelocityXYZ.Y; }
            set { m_VelocityXYZ.Y = value; }
        }

        /// <summary>
        /// Access to the velocity observation z component.
        /// </summary>
        public virtual double Z
        {
            get { return m_VelocityXYZ.Z; }
            set { m_VelocityXYZ.Z= value; }
        }

        /// <summary>
        /// Access to the velocity observation all Valid flag.
        /// </summary>
        public virtual bool Valid
        {
            // Read-only: overall validity is the vector's AllValid and changes only through the
            // per-axis flags or by replacing Vector.
            get { return m_VelocityXYZ.AllValid; }
        }

        /// <summary>
        /// Access to the velocity observation x component validity flag.
        /// </summary>
        public virtual bool XValid
        {
            get { return m_VelocityXYZ.XValid; }
            set { m_VelocityXYZ.XValid = value; }
        }

        /// <summary>
        /// Access to the velocity observation y component validity flag.
        /// </summary>
        public virtual bool YValid
        {
            get { return m_VelocityXYZ.YValid; }
            set { m_VelocityXYZ.YValid = value; }
        }

        /// <summary>
        /// Access to the velocity observation z component validity flag.
        /// </summary>
        public virtual bool ZValid
        {
            get { return m_VelocityXYZ.ZValid; }
            set { m_VelocityXYZ.ZValid = value; }
        }
        #endregion

        #region Operations
        /// <summary>
        /// Provide a human readable String representation of the velocity data
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Uses the virtual X, Y, Z and flag properties rather than the field, so a subclass
            // overriding them changes this text too.
            return String.Format("Velocity (x={0},y={1},z={2}) validity(x={3},y={4},z={5}) DataItem=({6})", 
                X, Y, Z,
                XValid, YValid, ZValid,
                base.ToString(commonTime));
        }

        /// <summary>
        /// Provides a string containing the velocity data in a chosen format
        /// </summary>
        /// <param name="type">the format of the string</param>
        /// <returns>data in chosen format</returns>
		public override string ToString(String type, CommonTime commonTime)
        {
            String dataString = "";

			if (type == "csvheader")
			{
                // Six velocity columns follow the base header: three components, then three flags.
                dataString = String.Format("VelocityObs,{0},Velocity X,Velocity Y,Velocity Z,Validity X,Validity Y,Validity Z", base.ToString("csvheader", commonTime)); 
			}
			else if (type == "csv")
			{
                // Row writes X, Y, Z, then their flags, matching the header's six names after the
                // base row in placeholder 0.
                dataString = String.Format("VelocityObs,{0},{1},{2},{3},{4},{5},{6}", base.ToString("csv", commonTime), X, Y, Z, XValid, YValid, ZValid); 
			}	
			else
			{
                dataString = ToString(commonTime); 
			}

			return dataString;
        }	
 
        /// <summary>
        /// Builds the copy through the default constructor, so it gets its own vector instead of
        /// sharing this one. Base data is copied first, then each component with its flag.
        /// </summary>
        public override IDataItem Clone()
        {
            // Held as the interface so the component and flag assignments below go through
            // IVelocityObs.
            IVelocityObs dObs = new VelocityObs();

            // Clone the base observation data
            base.Clone(dObs);

            // Clone the signal observation data
            dObs.X = this.X;
            dObs.XValid = this.XValid;
            dObs.Y = this.Y;
            dObs.YValid = this.YValid;
            dObs.Z = this.Z;
            dObs.ZValid = this.ZValid;


            // return the cloned object
            return dObs;

        }

 
        #endregion
    }

        /// <summary>
    /// A class for storing a noise Measurment data item
    /// </summary>
    [Serializable()]
    public class NoiseMeasurmentObs : DataItem, INoiseMeasurmentObs
    {
        #region Attributes

        /// <summary>
        /// Wideband noise level in dB
        /// </summary>
        private double m_WidebandNoisedB;

        /// <summary>
        /// Wideband level in dB
        /// </summary>
        private double m_WidebandLeveldB;

        /// <summary>
        /// Wideband gain in dB
        /// </summary>
        private double m_WidebandGaindB;

        /// <summary>
        /// Narrowband Gain in dB
        /// </summary>
        private int    m_NarrowBandGaindB;

        /// <summary>
        /// Dictionary of noise estimate data at each frequency
        /// </summary>
        private Dictionary<double, double> m_NoiseMeasurmentData;

        // ---------------------------------------------------------------------
        #endregion
        #region construction / destruction
        /// <summary>
        /// Constructor 
        /// </summary>
        public NoiseMeasurmentObs()
            : base(new NoiseObsUID())
        {
            // MinValue marks the levels and gains as unset, and the per-frequency data is null
            // until supplied; readers must test for these markers before using the values.
            WidebandNoisedB = double.MinValue;
            WidebandLeveldB = double.MinValue;
            WidebandGaindB = double.MinValue;
            NarrowBandGaindB = int.MinValue;
            NoiseMeasurementData = null;
        }

        /// <summary>
        /// Stores the caller's dictionary reference directly, so later changes the caller makes to
        /// that dictionary show up in this observation. No check is made on the levels, gains or
        /// frequency keys.
        /// </summary>
        public NoiseMeasurmentObs(NoiseObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID,
            AssociationUID AssocUID, InstrumentTime timestamp,
            double dWidebandNoisedB,
            double dWidebandLeveldB,
            double dWidebandGaindB,
            int    nNarrowbandGaindB,
            Dictionary<double,double> NoiseMeasurments)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            WidebandNoisedB = dWidebandNoisedB;
            WidebandLeveldB = dWidebandLeveldB;
            WidebandGaindB = dWidebandGaindB;
            NarrowBandGaindB = nNarrowbandGaindB;
            NoiseMeasurementData = NoiseMeasurments;

        }

        #endregion

        #region properties
        /// <summary>
        /// Wideband noise in dB; double.MinValue after the default constructor.
        /// </summary>
        public double WidebandNoisedB
        {
            get { return m_WidebandNoisedB; }
            set { m_WidebandNoisedB = value; }
        }

        public double WidebandLeveldB
        {
            get { return m_WidebandLeveldB; }
            set { m_WidebandLeveldB = value; }
        }

        public double WidebandGaindB
        {
            get { return m_WidebandGaindB; }
            set { m_WidebandGaindB = value; }
        }

        /// <summary>
        /// Narrowband gain is an int, unlike the double wideband values; int.MinValue marks it
        /// unset.
        /// </summary>
        public int NarrowBandGaindB
        {
            get { return m_NarrowBandGaindB; }
            set { m_NarrowBandGaindB = value; }
        }

        /// <summary>
        /// Maps each frequency to its noise estimate; may be null, as after the default
        /// constructor.
        /// </summary>
        public Dictionary<double,double> NoiseMeasurementData
        {
            get { return m_NoiseMeasurmentData; }
            set { m_NoiseMeasurmentData = value; }
        }
        #endregion
        #region Operations
        /// <summary>
        /// Writes the noise data entries as key:value pairs separated by semicolons, or an empty
        /// string when there is no data.
        /// </summary>
        private static string NoiseDataToCsvField(Dictionary<double, double> data)
        {
            if (data == null)
            {
                return "";
            }
            List<string> entries = new List<string>();
            foreach (KeyValuePair<double, double> entry in data)
            {
                entries.Add(String.Format("{0}:{1}", entry.Key, entry.Value));
            }
            return String.Join(";", entries.ToArray());
        }

        /// <summary>
        /// Provide a human readable String representation of the noise measurement data
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // When NoiseMeasurementData is null, String.Format writes an empty string in its place
            // rather than throwing.
            return String.Format("Noise Measurment (Wideband(Noise={0}dB,Level={1}dB,Gain={2}dB), Narrowband(Gain={3}dB), Data({4}) DataItem=({5})",
                WidebandNoisedB, WidebandLeveldB, WidebandGaindB,
                NarrowBandGaindB, NoiseMeasurementData,
                base.ToString(commonTime));
        }

        /// <summary>
        /// Provides a string containing the noise measurement data in a chosen format
        /// </summary>
        /// <param name="type">the format of the string</param>
        /// <returns>data in chosen format</returns>
		public override string ToString(String type, CommonTime commonTime)
        {
            String dataString = "";

			if (type == "csvheader")
			{
                // Header lists the four scalar columns, then one column for the whole noise data
                // dictionary.
                dataString = String.Format("NoiseMeasurmentObs,{0},WidebandNoisedB,WidebandLeveldB,WidebandGaindB,NarrowBandGaindB,NoiseMeasurementData",
                                            base.ToString("csvheader", commonTime)); 
			}
			else if (type == "csv")
			{
                // The dictionary entries are joined without commas, so they fill a single CSV
                // field after the four scalars.
                dataString = String.Format("NoiseMeasurmentObs,{0},{1},{2},{3},{4},{5}",
                                            base.ToString("csv", commonTime), WidebandNoisedB,
                                            WidebandLeveldB, WidebandGaindB, NarrowBandGaindB,
                                            NoiseDataToCsvField(NoiseMeasurementData)); 
			}	
			else
			{
                dataString = ToString(commonTime); 
			}
            return dataString;
        }	
        #endregion
    }

    /// <summary>
    /// Class containing a single USBL observation inc external attitude
    /// Derived from USBLRangeObs - a very very basic USBL fix containing
    /// target range, azimuth and elevation.
    /// Adds the USBL tx id (address), the actual received gain in the
    /// bandpass and the receiver ID. 
    /// Adds attitude pitch & roll, external attitude directly (no RF needed) - for Sphere Link only
    /// </summary>
    [Serializable()]
    public class USBLRangeObsExternalAttitude : USBLRangeObs, IUSBLRangeObsExternalAttitude
    {
        #region Attributes
        /// <summary>
        /// INS Time
        /// </summary>
        private double m_dINSTime;
        
        /// <summary>
        /// pitch and roll observation (in degrees)
        /// </summary>
        private PitchRollHeadingObs m_PitchRollHeadingObs = new PitchRollHeadingObs();

        /// <summary>
        /// Defaults to unknown; neither constructor sets it, so callers must assign AttitudeType
        /// themselves.
        /// </summary>
        private AttitudeType m_AttitudeType = AttitudeType.Unknown;

        
        #endregion
        #region construction / destruction

        /// <summary>
        /// Default Constructor - assumes and sets empty by default
        /// </summary>
        public USBLRangeObsExternalAttitude()
            : base()
        {
        }


        // Construct an observation from a set of range, azimuth
        // and elevation observations and an instrument time specifier
        public USBLRangeObsExternalAttitude(USBLRangeObsUID ObsUID,     BaseUID SrcUID,
						            ReferenceFrameUID  ParentUID,
						            AssociationUID AssocUID,
						            InstrumentTime timestamp,
						            RangeObs usblrange,
						            USBLVectorObs usblvector,
						            BaseUID ExtAttSrcUID,
						            double dPitch,double dRoll, double dHeading,
						            int    nEventID,
						            double dFrequencyHz)
                                : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp, usblrange,
							            usblvector, dPitch, dRoll,
							            nEventID, dFrequencyHz)
        {
            // The attitude source is kept on the contained attitude observation, apart from the
            // fix's own SourceUID. The field initializer has already created that observation
            // before this body runs, so the setter has an object to write to.
            AttitudeSrcUID = ExtAttSrcUID;

            // Pitch and roll were also passed to the base constructor; these assignments store
            // them, with heading, in the contained attitude observation that this class's
            // properties read.
            this.Pitch = dPitch;
            this.Roll = dRoll;
            this.Heading = dHeading;

        }
        #endregion

        #region methods

        #region INSTime
        /// <summary>
        /// Space to store INS Time (if known)
        /// </summary>
        public double INSTime
        {
            // Neither constructor sets it, so it stays 0.0 unless assigned.
            get { return m_dINSTime; }
            set { m_dINSTime = value; }
        }
        #endregion

        #region PitchRollHeading
        /// <summary>
        /// Access to the <see cref="PitchRollHeadingObs"/>
        /// </summary>
        /// <value>The <see cref="PitchRollHeading"/> vector.</value>
        public PitchRollHeading Vector
        {
            // Replaces the contained observation's vector, which changes Pitch, Roll and Heading
            // together.
            get { return m_PitchRollHeadingObs.Vector; }
            set { m_PitchRollHeadingObs.Vector = value; }
        }

        /// <summary>
        /// Access to the pitch observation.
        /// </summary>
        public double Pitch
        {
            // Reads and writes the contained attitude observation declared in this class.
            get { return m_PitchRollHeadingObs.Pitch; }
            set { m_PitchRollHeadingObs.Pitch = value; }
        }

        /// <summary>
        /// Access to the roll observation.
        /// </summary>
        public double Roll
        {
            get { return m_PitchRollHeadingObs.Roll; }
            set { m_PitchRollHeadingObs.Roll = value; }
        }

        #region Valid
        /// <summary>
        /// Pitch & roll validity flag.
        /// </summary>
        public bool PitchRollValid
        {
            // Read-only here; it follows PitchValid and RollValid on the contained observation.
            get { return m_PitchRollHeadingObs.PitchRollValid; }
        }

        /// <summary>
        /// Access to the pitch and roll observation roll validity flag.
        /// </summary>
        public bool RollValid
        {
            get { return m_PitchRollHeadingObs.RollValid; }
            set { m_PitchRollHeadingObs.RollValid = value; }
        }


        /// <summary>
        /// Access to the pitch and roll observation pitch validity flag.
        /// </summary>
        public bool PitchValid
        {
            get { return m_PitchRollHeadingObs.PitchValid; }
            set { m_PitchRollHeadingObs.PitchValid = value; }
        }
        #endregion
        #region AttitudeSD

        /// <summary>
        /// Access to the Attitude Standard Deviation.
        /// </summary>
        public virtual double AttitudeSD
        {
            // Attitude standard deviation is held on the contained observation alongside pitch,
            // roll and heading.
            get { return m_PitchRollHeadingObs.AttitudeSD; }
            set { m_PitchRollHeadingObs.AttitudeSD = value; }
        }
        #endregion
        #region Attitude Type
        /// <summary>
        /// Specifies attitude type observed - default unknown.
        /// </summary>
        public AttitudeType AttitudeType
        {
            get { return m_AttitudeType; }
            set { m_AttitudeType = value; }
        }
        #endregion

        #region Attitude Source UID
        /// <summary>
        /// Access to the source UID
        /// </summary>
        public BaseUID AttitudeSrcUID
        {
            // Attitude source is stored on the contained observation and is the value the
            // external-attitude constructor fills from its attitude-source argument.
            get { return m_PitchRollHeadingObs.SourceUID; }
            set { m_PitchRollHeadingObs.SourceUID = value; }
        }
        #endregion
        #endregion

        #region Heading
        /// <summary>
        /// Access to the heading observation.
        /// </summary>
        public double Heading
        {
            // Heading shares the contained observation with pitch and roll, so replacing Vector
            // also replaces it.
            get { return m_PitchRollHeadingObs.Heading; }
            set { m_PitchRollHeadingObs.Heading = value; }
        }

        /// <summary>
        /// Access to the heading validity flag.
        /// </summary>
        public bool HeadingValid
        {
            get { return m_PitchRollHeadingObs.HeadingValid; }
            set { m_PitchRollHeadingObs.HeadingValid = value; }
        }

        /// <summary>
        /// Access to the heading type.
        /// </summary>
        public HeadingType HeadingType
        {
            get { return m_PitchRollHeadingObs.HeadingType; }
            set { m_PitchRollHeadingObs.HeadingType = value; }
        }

        /// <summary>
        /// Access to the heading standard deviation. 
        /// </summary>
        public double HeadingSD
        {
            get { return m_PitchRollHeadingObs.HeadingSD; }
            set { m_PitchRollHeadingObs.HeadingSD = value; }
        }
        #endregion
        #endregion

        #region Operations
        /// <summary>
        /// Provide a human readable String representation of the data item.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Prints attitude type and INS time, then the contained attitude observation's
            // readable text in the third slot, then the base fix's text.
            return String.Format("USBLRangeObsExternalAttitude (AttitudeType={0},INSTime={1},Gain={2}dB), {3})",
                m_AttitudeType, m_dINSTime, m_PitchRollHeadingObs.ToString(commonTime),
                base.ToString(commonTime));
        }

        /// <summary>
        /// Provides a string containing the data in a chosen format
        /// </summary>
        /// <param name="type">the format of the string</param>
        /// <returns>data in chosen format</returns>
        public override string ToString(String type, CommonTime commonTime)
        {
            String dataString = "";

            if (type == "csvheader")
            {
                // Header names the identity columns explicitly, then appends the base fix header,
                // the attitude observation's header, and the two local columns AttitudeType and
                // INSTime.
                dataString = String.Format("USBLRangeObsExternalAttitude,ObsUID,SourceUID,SourceName,ParentUID,ParentName,AssocUID,TimeStamp,FilterUID,FixNumber,{0},{1},AttitudeType,INSTime",
                    base.ToString("csvheader", commonTime),
                     m_PitchRollHeadingObs.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                string strObsUID;
                // Each identity UID is written as its Base64 value, or as the text null when
                // absent, so a missing UID still takes its column and later columns stay aligned.
                if (this.ObsUID != null)
                {
                    strObsUID = this.ObsUID.ValueAsBase64String();
                }
                else
                {
                    strObsUID = "null";
                }

                string strSourceUID;
                if (this.SourceUID != null)
                {
                    strSourceUID = this.SourceUID.ValueAsBase64String();
                }
                else
                {
                    strSourceUID = "null";
                }

                string strParentUID;
                if (this.ParentUID != null)
                {
                    strParentUID = this.ParentUID.ValueAsBase64String();
                }
                else
                {
                    strParentUID = "null";
                }

                string strAssocUID;
                if (this.AssocUID != null)
                {
                    strAssocUID = this.AssocUID.ValueAsBase64String();
                }
                else
                {
                    strAssocUID = "null";
                }

                string strFilterUID;
                // FilterUID and FixNumber come from the fix base and get the same null handling as
                // the identity UIDs.
                if (this.FilterUID != null)
                {
                    strFilterUID = this.FilterUID.ValueAsBase64String();
                }
                else
                {
                    strFilterUID = "null";
                }

                // Placeholders 0 to 8 hold identity, names, timestamp, filter and fix number; 9 is
                // the base fix row, 10 the attitude row, 11 the attitude type and 12 the INS time,
                // matching the header order.
                dataString = String.Format("USBLRangeObsExternalAttitude,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12}",
                    strObsUID,
                    strSourceUID,
                    this.SourceName,
                    strParentUID,
                    this.ParentName,
                    strAssocUID,
                    this.TimeStamp,
                    strFilterUID,
                    this.FixNumber,
                    base.ToString("csv", commonTime),
                    m_PitchRollHeadingObs.ToString("csv", commonTime),
                    m_AttitudeType,
                    m_dINSTime);
            }
            else
            {
                dataString = ToString(commonTime);
            }

            return dataString;
        }

        /// <summary>
        /// Creates a fresh instance, whose field initializer gives it its own attitude observation,
        /// copies the base fix data, then copies each attitude value and flag.
        /// </summary>
        public override IDataItem Clone()
        {
            IUSBLRangeObsExternalAttitude newObs = new USBLRangeObsExternalAttitude();

            // Clone the base data item data
            base.Clone(newObs);

            // Clone the attitude data
            ((IPitchRollObs)newObs).Pitch = this.Pitch;
            ((IPitchRollObs)newObs).PitchValid = this.PitchValid;
            ((IPitchRollObs)newObs).Roll = this.Roll;
            ((IPitchRollObs)newObs).RollValid = this.RollValid;
            ((IHeadingObs)newObs).Heading = this.Heading;
            ((IHeadingObs)newObs).HeadingValid = this.HeadingValid;
            ((IHeadingObs)newObs).HeadingSD = this.HeadingSD;
            ((IHeadingObs)newObs).HeadingType = this.HeadingType;
            ((USBLRangeObsExternalAttitude)newObs).AttitudeSD = this.AttitudeSD;
            ((USBLRangeObsExternalAttitude)newObs).AttitudeSrcUID = this.AttitudeSrcUID;
            // INSTime and AttitudeType are the two values held by this class itself rather than by
            // the contained attitude observation.
            newObs.INSTime = this.INSTime;
            ((IPitchRollObs)newObs).AttitudeType = this.AttitudeType;

            // return the cloned object
            return newObs;
        }
        #endregion
    }

    /// <summary>
    /// A class for storing a detected signal data item
    /// </summary>
    [Serializable()]
    public class SignalDetectedObs : DataItem, ISignalDetectedInfo
    {
        #region properties
        /// <summary>
        /// Get-only auto-property: only a constructor of this class can assign it.
        /// </summary>
        public IUSBLVectorObs UsblVector
        {
            get;
        }

        public IDiagnostics Diagnostics
        {
            get;
        }
        #endregion

        #region construction / destruction
        /// <summary>
        /// Constructor 
        /// </summary>
        public SignalDetectedObs()
            : base()
        {
        }
        #endregion
    }

    /// <summary>
    /// A class for storing a navigation quality (error estimate) data item
    /// </summary>
    [Serializable()]
    public class NavigationQualityObs : DataItem, INavigationQualityObs
    {
        #region construction / destruction
        /// <summary>
        /// Constructor 
        /// </summary>
        public NavigationQualityObs()
            : base(new NavQualityObsUID())
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public NavigationQualityObs(NavQualityObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// All error values are plain auto-properties that default to 0 and are never derived from
        /// one another; only GetPosition1DRMS combines any of them.
        /// </summary>
        public double PositionErrorMajor { get; set; }

        public double PositionErrorMinor { get; set; }

        /// <summary>
        /// Orientation of the major position error axis; GetPosition1DRMS does not use it.
        /// </summary>
        public double PositionErrorDirectionMajor { get; set; }

        public double DepthError { get; set; }

        public double NorthLevelError { get; set; }

        public double EastLevelError { get; set; }

        public double HeadingError { get; set; }

        /// <summary>
        /// Velocity errors mirror the position set: major and minor axes, the major axis direction,
        /// and a separate down error.
        /// </summary>
        public double VelocityErrorMajor { get; set; }

        public double VelocityErrorMinor { get; set; }

        public double VelocityErrorDirectionMajor { get; set; }

        public double VelocityDownError { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Root of the summed squares of the major and minor position errors
        /// </summary>
        public double GetPosition1DRMS()
        {
            // Square root of the sum of squares of the two axes: major 3 and minor 4 give sqrt(9 +
            // 16) = 5. With both at 0 the result is 0; negative inputs give the same result as
            // positive ones because each is squared.
            return Math.Sqrt(PositionErrorMajor * PositionErrorMajor + PositionErrorMinor * PositionErrorMinor);
        }
        #endregion

        #region Operations
        /// <summary>
        /// Provide a human readable String representation of the navigation quality data
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Order is position, then the single-axis errors, then velocity, then the base
            // description.
            return String.Format("Navigation Quality Errors(Position(Major={0},Minor={1},DirectionMajor={2}) Depth={3},NorthLevel={4},EastLevel={5},Heading={6}, Velocity(Major={7},Minor={8},DirectionMajor={9},DownError={10}) DataItem=({11})",
                PositionErrorMajor, PositionErrorMinor, PositionErrorDirectionMajor,
                DepthError, NorthLevelError, EastLevelError, HeadingError,
                VelocityErrorMajor, VelocityErrorMinor, VelocityErrorDirectionMajor, VelocityDownError,
                base.ToString(commonTime));
        }

        /// <summary>
        /// Provides a string containing the navigation quality data in a chosen format
        /// </summary>
        /// <param name="type">the format of the string</param>
        /// <returns>data in chosen format</returns>
        public override string ToString(String type, CommonTime commonTime)
        {
            String dataString = "";

            if (type == "csvheader")
            {
                // Eleven error columns follow the base header, in the same order the row writes
                // them.
                dataString = String.Format("NavigationQualityObs,{0},PositionErrorMajor,PositionErrorMinor,PositionErrorDirectionMajor,DepthError,NorthLevelError,EastLevelError,HeadingError,VelocityErrorMajor,VelocityErrorMinor,VelocityErrorDirectionMajor, VelocityDownError",
                                            base.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                // Base row is placeholder 0 and the eleven errors fill 1 to 11.
                dataString = String.Format("NavigationQualityObs,{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11}",
                                            base.ToString("csv", commonTime),
                                            PositionErrorMajor, PositionErrorMinor, PositionErrorDirectionMajor,
                                            DepthError, NorthLevelError, EastLevelError, HeadingError,
                                            VelocityErrorMajor, VelocityErrorMinor, VelocityErrorDirectionMajor, VelocityDownError);
            }
            else
            {
                dataString = ToString(commonTime);
            }
            return dataString;
        }
        #endregion
    }

    /// <summary>
    /// A class for storing a MUSBL data item
    /// </summary>
    [Serializable()]
    public class MUSBLObs : DataItem, IMUSBLObs
    {
        #region construction / destruction
        /// <summary>
        /// Constructor 
        /// </summary>
        public MUSBLObs()
            : base(new MUSBLObsUID())
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public MUSBLObs(MUSBLObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
        }
        #endregion

        #region properties
        /// <summary>
        /// Beacon address, reject flag and reject code default to 0, false and 0 until set.
        /// </summary>
        public ushort BeaconAddr { get; set; }

        /// <summary>
        /// RejectAcoustic and RejectCode are independent; nothing here sets one from the other.
        /// </summary>
        public bool RejectAcoustic { get; set; }

        public ushort RejectCode { get; set; }
        #endregion

        #region Operations
        /// <summary>
        /// Provide a human readable String representation of the MUSBL data
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            // Readable text lists address, reject flag and code, then the base description.
            return String.Format("MUSBL(BeaconAddr={0}, RejectAcoustic={1}, RejectCode={2} DataItem={3})",
                BeaconAddr, RejectAcoustic, RejectCode,
                base.ToString(commonTime));
        }

        /// <summary>
        /// Provides a string containing the MUSBL data in a chosen format
        /// </summary>
        /// <param name="type">the format of the string</param>
        /// <returns>data in chosen format</returns>
        public override string ToString(String type, CommonTime commonTime)
        {
            String dataString = "";

            if (type == "csvheader")
            {
                // The header names the address column BeaconAddress; the row below fills it from
                // BeaconAddr.
                dataString = String.Format("MUSBLObs,{0},BeaconAddress,RejectAcoustic,RejectCode",
                                            base.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                // Base row, then address, reject flag and code, in header order.
                dataString = String.Format("MUSBLObs,{0},{1},{2},{3}",
                                            base.ToString("csv", commonTime),
                                            BeaconAddr, RejectAcoustic, RejectCode);
            }
            else
            {
                dataString = ToString(commonTime);
            }
            return dataString;
        }
        #endregion
    }
}
