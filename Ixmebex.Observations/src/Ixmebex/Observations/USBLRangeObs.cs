/*
 * Combines one acoustic range measurement, one direction vector and one set of raw phase data into
 * a single observation, adding internal pitch and roll, an event ID, a channel ID and a text tag.
 * The three parts are held as separate objects, and most properties simply forward to one of them.
 * A value set here is therefore the value held in that part, and a part replaced through Range,
 * USBLVector or USBLPhaseData takes every forwarding property with it. The timestamp follows the
 * range part: constructors and the TimeStamp setter copy it there, and the getter reads it back
 * from there. Text and CSV output nest each part's own output in a fixed order.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using System.Runtime ;

namespace Ixmebex.Observations
{
    /// <summary>
    /// A USBL range observation contains:
    /// - The instrument time of the observation
    ///   All Range data
    ///   All Vector data
    /// - Internal pitch
    /// - Internal roll
    /// - Contains all the phase data
    /// - And a user tag
    /// </summary>
    [System.Serializable]
    public class USBLRangeObs : DataItem, IUSBLRangeObs
    {
        /// <summary>
        /// Parts owned by reference. Forwarding properties use them without null checks, so each
        /// part must be set before its properties are used, and Valid needs both m_Range and
        /// m_USBLVector.
        /// </summary>
        private RangeObs m_Range;
        private USBLVectorObs m_USBLVector;
        private USBLPhaseDataObs m_USBLPhaseData;
        private double m_InternalRoll;
        private double m_InternalPitch;
        /// <summary>
        /// The event ID is only stored and returned, never checked or derived.
        /// </summary>
        private int m_nEventID;
        /// <summary>
        /// int.MinValue marks a channel that was never set, and no constructor changes it.
        /// </summary>
        private int m_nChannelID = int.MinValue;
        /// <summary>
        /// Starts empty, and the Tag setter cannot store null, so Tag is never null.
        /// </summary>
        private string m_sUserTag = string.Empty;


        /// <summary>
        /// Default constructor that creates an invalid USBLRange observation i.e. 
        /// - Range.Valid and USBLVector.JxJyValid, USBLVector.JzValid and USBLPhaseData.Valid are all false
        /// </summary>
        public USBLRangeObs()
            : base(new USBLRangeObsUID())
        {
            // Every part is a fresh default object, so a default observation starts with range,
            // vector and phase data all not valid. Pitch and roll are NaN, so any arithmetic on an
            // unset angle yields NaN.
            m_Range = new RangeObs();
            m_USBLVector = new USBLVectorObs();
            m_USBLPhaseData= new USBLPhaseDataObs();
            m_InternalRoll = double.NaN;
            m_InternalPitch = double.NaN;
        }

        /// <summary>
        /// Valid constructor with the default number of transceiver elements (5) and number of samples (8)
        /// Construct a USBL range observation from a range observation and a vector observation
        /// m_Range.Valid and m_USBLVector.JxJyValid, m_USBLVector.JzValid and m_USBLPhaseData.m_Valid are set to false
        /// </summary>
        /// <param name="ObsUID">USBLRangeObsUID for this observation</param>
        /// <param name="SrcUID">BaseUID (SerialNo + Channel) that originated this observation</param>
        /// <param name="ParentUID">The Unique Identifier for the Reference Frame to which this observation
        ///                         was derived</param>
        /// <param name="AssocUID">The Unique Identifier for the Association to which this observation belongs</param>
        /// <param name="timestamp">The instrument internal time to the nearest 10us</param>
        /// <param name="usblrange">The range observation data item</param>
        /// <param name="usblvector">The USBL vector observation data item</param>
        /// <param name="dIntPitch">Internal pitch converted into a SI double</param>
        /// <param name="dIntRoll">Internal roll converted into a SI double</param>
        /// <param name="nEventID">EventID associated with this observation</param>

        public USBLRangeObs(USBLRangeObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp,
                            RangeObs usblrange, USBLVectorObs usblvector, double dIntPitch, double dIntRoll, int nEventID)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // The range part is stored by reference and stamped with this observation's timestamp,
            // which overwrites its own. A null range is accepted, and stamping is skipped.
            m_Range = usblrange;
            if (null != m_Range)
            {
                m_Range.TimeStamp = timestamp;
            }
            // The vector part is stored by reference and not copied, so later changes to it
            // through the caller's variable show up here too.
            m_USBLVector = usblvector;
            m_InternalRoll = dIntRoll;
            m_InternalPitch = dIntPitch;
            m_nEventID = nEventID;
            // A default phase object with 5 elements and 8 samples is attached with phase data
            // marked absent, so ToString(CommonTime) takes its short form.
            m_USBLPhaseData = new USBLPhaseDataObs();
        }

        /// <summary>
        /// Overridden instrument time property so that it synchs with the time stamp on all the associated observations
        /// </summary>
        public override InstrumentTime TimeStamp
        {
            get
            {
                // The range part's timestamp wins when present, so a timestamp changed directly on
                // the range part shows through here.
                if (null != m_Range)
                {
                    return m_Range.TimeStamp;
                }
                else
                {
                    return base.TimeStamp;
                }
            }
            set
            {
                if (null != m_Range)
                {
                    // Both copies are written, so base.TimeStamp stays current and is what the
                    // getter returns if the range part is null.
                    m_Range.TimeStamp = value;
                }
                base.TimeStamp = value;
            }
        }

        /// <summary>
        /// Diagnostics property
        /// </summary>
        public IDiagnostics Diagnostics
        {
            get
            {
                // The range part itself serves as the diagnostics, so this returns null when no
                // range part is set.
                return m_Range;
            }
        }

        /// <summary>
        /// Valid constructor with the 6.4.0 UDS forced to using single frequency only interface
        /// Construct a USBL range observation from a range observation with the internal frequency and a vector observation
        /// m_Range.Valid and m_USBLVector.JxJyValid and m_USBLVector.JzValid are set to false
        /// </summary>
        /// <param name="ObsUID">USBLRangeObsUID for this observation</param>
        /// <param name="SrcUID">BaseUID (SerialNo + Channel) that originated this observation</param>
        /// <param name="ParentUID">The Unique Identifier for the Reference Frame from which this observation
        ///                         was derived</param>
        /// <param name="AssocUID">The Unique Identifier for the Association to which this observation belongs</param>
        /// <param name="timestamp">The instrument internal time to the nearest 10us</param>
        /// <param name="usblrange">The range observation data item</param>
        /// <param name="usblvector">The USBL vector observation data item</param>
        /// <param name="dIntPitch">Internal pitch converted into a SI double</param>
        /// <param name="dIntRoll">Internal roll converted into a SI double</param>
        /// <param name="nEventID">EventID associated with this observation</param>
        /// <param name="dFrequencyHz">Transponder frequency converted into a SI double</param>

        public USBLRangeObs(USBLRangeObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp,
            RangeObs usblrange, USBLVectorObs usblvector, double dIntPitch, double dIntRoll, int nEventID, double dFrequencyHz)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_Range = usblrange;
            // As in the other constructors, a non-null range part takes this observation's
            // timestamp so TimeStamp reads the same value from either place.
            if (null != m_Range)
            {
                m_Range.TimeStamp = timestamp;
            }
            m_USBLVector = usblvector;
            m_InternalRoll = dIntRoll;
            m_InternalPitch = dIntPitch;
            m_nEventID = nEventID;
            m_USBLPhaseData = new USBLPhaseDataObs();
            if (null != m_USBLVector)
            {
                m_USBLVector.FrequencyHz = dFrequencyHz;
            }
        }

        /// <summary>
        /// Valid constructor given table sizes
        /// Construct a USBL range observation from a range observation, a vector observation and phase data
        /// </summary>
        /// <param name="ObsUID">USBLRangeObsUID for this observation</param>
        /// <param name="SrcUID">BaseUID (SerialNo + Channel) that originated this observation</param>
        /// <param name="ParentUID">The Unique Identifier for the Reference Frame from which this observation
        ///                         was derived</param>
        /// <param name="AssocUID">The Unique Identifier for the Association to which this observation belongs</param>
        /// <param name="timestamp">The instrument internal time to the nearest 10us</param>
        /// <param name="usblrange">The range observation data item</param>
        /// <param name="usblvector">The USBL vector observation data item</param>
        /// <param name="usblphasedata">The USBL phase data</param>
        /// <param name="dIntPitch">Internal pitch converted into a SI double</param>
        /// <param name="dIntRoll">Internal roll converted into a SI double</param>
        /// <param name="nEventID">EventID associated with this observation</param>

        public USBLRangeObs(USBLRangeObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp,
                            RangeObs usblrange, USBLVectorObs usblvector, USBLPhaseDataObs usblphasedata, double dIntPitch, double dIntRoll, int nEventID)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_Range = usblrange;
            if (null != m_Range)
            {
                m_Range.TimeStamp = timestamp;
            }
            m_USBLVector = usblvector;
            // The given phase object is stored as passed, so a null one leaves every phase-data
            // property needing a phase part to be assigned first.
            m_USBLPhaseData = usblphasedata;
            m_InternalRoll = dIntRoll;
            m_InternalPitch = dIntPitch;
            m_nEventID = nEventID;
        }

        /// <summary>
        /// Event ID property 
        /// </summary>
        public virtual int EventID
        {
            get
            {
                return m_nEventID;
            }
            set
            {
                m_nEventID = value;
            }
        }

        /// <summary>
        /// USBL Range section  - property
        /// </summary>
        public virtual IRangeObs Range
        {
            get
            {
                return m_Range;
            }
            set
            {
                // Casts to the concrete RangeObs: null passes through, but any other IRangeObs
                // implementation throws InvalidCastException. The new part keeps its own
                // timestamp, and the TimeStamp getter then returns that one.
                m_Range = (RangeObs)value;
            }
        }
        
        /// <summary>
        /// USBL Vector Section
        /// </summary>
        public virtual IUSBLVectorObs USBLVector
        {
            get
            {
                return m_USBLVector;
            }
            set
            {
                // Same cast rule: only a USBLVectorObs or null is accepted.
                m_USBLVector = (USBLVectorObs)value;
            }
        }
        
        /// <summary>
        /// USBL Phase Data Section
        /// </summary>
        public virtual IUSBLPhaseDataObs USBLPhaseData
        {
            get
            {
                return m_USBLPhaseData;
            }
            set
            {
                // Same cast rule: only a USBLPhaseDataObs or null is accepted.
                m_USBLPhaseData = (USBLPhaseDataObs)value;
            }
        }

        
        /// <summary>
        /// Internal roll from USBL Internal Roll Sensor converted into SI units
        /// </summary>
        public virtual double InternalRoll
        {
            get
            {
                return m_InternalRoll;
            }
            set
            {
                m_InternalRoll = value;
            }
        }
        
        /// <summary>
        /// Internal pitch from USBL Internal Pitch Sensor converted into SI units
        /// </summary>
        public virtual double InternalPitch
        {
            get
            {
                return m_InternalPitch;
            }
            set
            {
                m_InternalPitch = value;
            }
        }

        /// <summary>
        /// Valid flag indicating if USBL Range and Vector observations are valid
        /// </summary>
        public virtual bool Valid
        {
            get
            {
                // Combined validity uses only the range flag and the Jx/Jy flag, so Jz validity
                // and phase validity never affect it. There is no setter, so validity changes only
                // through the parts.
                return (m_Range.Valid && m_USBLVector.JxJyValid);
            }

        }

        /// <summary>
        /// Property to get or set the ChannelID. This is the channel number on a multi-channel sonar device
        /// </summary>
        public int ChannelID
        {
            get { return m_nChannelID; }
            set { m_nChannelID = value; }
        }

        /// <summary>
        /// Property to get or set the UserTag
        /// </summary>
        public string Tag
        {
            get { return m_sUserTag; }
            // string.Copy stores a separate string instance, and a null value throws
            // ArgumentNullException, so the tag can never become null.
            set { m_sUserTag = string.Copy(value); }
        }


        /// <summary>
        /// Travel time section
        /// </summary>
        public virtual TimeSpan TravelTime
        {
            get
            {
                // This property and the following ones down to Nodes forward to the range part and
                // throw NullReferenceException when it is null.
                return m_Range.TravelTime;
            }
            set
            {
                m_Range.TravelTime = value;
            }
        }
        
        /// <summary>
        /// Valid flag for the travel time 
        /// </summary>
        public virtual bool TravelTimeValid
        {
            get
            {
                return m_Range.TravelTimeValid;
            }
            set
            {
                m_Range.TravelTimeValid = value;
            }
        }
        
        /// <summary>
        /// Current level during the reply
        /// </summary>
        public virtual double SignalLevel
        {
            get
            {
                return m_Range.SignalLevel;
            }
            set
            {
                m_Range.SignalLevel = value;
            }
        }

        /// <summary>
        /// Estimated signal to noise ratio
        /// </summary>
        public virtual double SignalNoiseRatio
        {
            get
            {
                return m_Range.SignalNoiseRatio;
            }
            set
            {
                m_Range.SignalNoiseRatio = value;
            }
        }
        
        /// <summary>
        /// Frequency band in use (decode to actual frequency in Hz by use of the DeviceInfo class)
        /// </summary>
        public virtual int FrequencyBand
        {
            get
            {
                // The range part holds the band as an integer code; the vector part's FrequencyHz
                // is stored separately and is not derived from it.
                return m_Range.FrequencyBand;
            }
            set
            {
                m_Range.FrequencyBand = value;
            }
        }

        /// <summary>
        /// Expected reply error (Standard deviation)
        /// </summary>
        public virtual TimeSpan RangeSD
        {
            get
            {
                // The reply error is held as a time span, like the travel time, not as a distance.
                return m_Range.RangeSD;
            }
            set
            {
                m_Range.RangeSD = value;
            }
        }

        /// <summary>
        /// Doppler shift measured during the reply
        /// </summary>
        public virtual double Doppler
        {
            get
            {
                return m_Range.Doppler;
            }
            set
            {
                m_Range.Doppler = value;
            }
        }

        /// <summary>
        /// Length of the reply signal 
        /// </summary>
        public virtual TimeSpan PulseLength
        {
            get
            {
                return m_Range.PulseLength;
            }
            set
            {
                m_Range.PulseLength = value;
            }
        }

        /// <summary>
        /// List of observation model Nodes in this reply
        /// </summary>
        public virtual List<INode> Nodes
        {
            get
            {
                return m_Range.Nodes;
            }
            set
            {
                m_Range.Nodes = value;
            }
        }


        /// <summary>
        /// The total time-after-tranmission
        /// </summary>
        /// <returns>TaT</returns>
        public virtual TimeSpan GetTotalTaT()
        {
            // The total is computed entirely by the range part, and this observation adds nothing
            // to it.
            return m_Range.GetTotalTaT();
        }

        /// <summary>
        /// Pointing vector in the USBL raw co-ordinate frame JxJy(Jz)
        /// </summary>
        public virtual ValidDoubleVector JxJyJz
        {
            get
            {
                // This property and the following ones down to GoodSamples forward to the vector
                // part, so JxJyJz returns that part's shared object, not a copy.
                return m_USBLVector.JxJyJz;
            }
            set
            {
                m_USBLVector.JxJyJz = value;
            }
        }

        /// <summary>
        /// Raw vector Jx in USBL Raw Co-ordinate frame - Right
        /// </summary>
        public virtual double Jx
        {
            get
            {
                return m_USBLVector.Jx;
            }
            set
            {
                m_USBLVector.Jx = value;
            }
        }

        /// <summary>
        /// Raw vector Jy in USBL Raw Co-ordinate frame - Top
        /// </summary>
        public virtual double Jy
        {
            get
            {
                return m_USBLVector.Jy;
            }
            set
            {
                m_USBLVector.Jy = value;
            }
        }

        /// <summary>
        /// Raw vector Jz in USBL Raw Co-ordinate frame - Fwd into Rx planes
        /// </summary>
        public virtual double Jz
        {
            get
            {
                return m_USBLVector.Jz;
            }
            set
            {
                m_USBLVector.Jz = value;
            }
        }

        /// <summary>
        /// Jx and Jy valid flags
        /// </summary>
        public virtual bool JxJyValid
        {
            get
            {
                return m_USBLVector.JxJyValid;
            }
            set
            {
                // Sets the Jx and Jy flags of the vector part to the same value, which in turn
                // changes what Valid reports.
                m_USBLVector.JxJyValid = value;
            }
        }

        /// <summary>
        /// Jz valid flag
        /// </summary>
        public bool JzValid
        {
            get
            {
                return m_USBLVector.JzValid;
            }
            set
            {
                m_USBLVector.JzValid = value;
            }

        }

        /// <summary>
        /// Transponder operating frequency - should be the same as the range observation 
        /// but can change to match the last Tone use if in hop mode
        /// </summary>
        public virtual double FrequencyHz
        {
            get
            {
                // The frequency lives in the vector part, not the range part, and is independent
                // of FrequencyBand.
                return m_USBLVector.FrequencyHz;
            }
            set
            {
                m_USBLVector.FrequencyHz = value;
            }
        }

        /// <summary>
        /// Direction Standard deviation - an estimate of the uncertainty in the direction of the vector
        /// </summary>
        public virtual double DirectionSD
        {
            get
            {
                return m_USBLVector.DirectionSD;
            }
            set
            {
                m_USBLVector.DirectionSD = value;
            }
        }

        /// <summary>
        /// Vector sample quality measure
        /// </summary>
        public virtual double QJSum
        {
            get
            {
                return m_USBLVector.QJSum;
            }
            set
            {
                m_USBLVector.QJSum = value;
            }
        }

        /// <summary>
        /// Good sample count
        /// </summary>
        public virtual int GoodSamples
        {
            get
            {
                return m_USBLVector.GoodSamples;
            }
            set
            {
                m_USBLVector.GoodSamples = value;
            }
        }

        /// <summary>
        /// The Number of transceiver elements
        /// </summary>
        public virtual int PhaseDataElementsNum
        {
            get
            {
                // This property and the following ones down to USBLPhaseDataValid forward to the
                // phase part. Its element and sample counts resize nothing until the next
                // CreatePhaseData.
                return m_USBLPhaseData.PhaseDataElementsNum;
            }
            set
            {
                m_USBLPhaseData.PhaseDataElementsNum = value;
            }
        }

        /// <summary>
        /// The number of samples per element
        /// </summary>
        public virtual int PhaseDataSamplesNum
        {
            get
            {
                return m_USBLPhaseData.PhaseDataSamplesNum;
            }
            set
            {
                m_USBLPhaseData.PhaseDataSamplesNum = value;
            }
        }

        /// <summary>
        /// The phase data array
        /// </summary>
        public virtual int[, ,] PhaseData
        {
            get
            {
                return m_USBLPhaseData.PhaseData;
            }
            set
            {
                // The phase part clones a non-null array and marks phase data present, and null
                // marks it absent; either way this changes which form ToString(CommonTime) takes.
                m_USBLPhaseData.PhaseData = value;
            }
        }

        /// <summary>
        /// Quartz lock sum array total (not included in the phase data propogated to the host)
        /// </summary>
        public virtual double[] QBSumMultiFixData
        {
            get
            {
                return m_USBLPhaseData.QBSumMultiFixData;
            }
            set
            {
                // The phase part copies into its existing arrays, so the source must not be longer
                // than the sample count those arrays were allocated with.
                m_USBLPhaseData.QBSumMultiFixData = value;
            }
        }

        /// <summary>
        /// Multi fix KX component of each sample
        /// </summary>
        public virtual double[] KxMultiFixData
        {
            get
            {
                return m_USBLPhaseData.KxMultiFixData;
            }
            set
            {
                m_USBLPhaseData.KxMultiFixData = value;
            }
        }

        /// <summary>
        /// Multi fix KY component of each sample
        /// </summary>
        public virtual double[] KyMultiFixData
        {
            get
            {
                return m_USBLPhaseData.KyMultiFixData;
            }
            set
            {
                m_USBLPhaseData.KyMultiFixData = value;
            }
        }

        /// <summary>
        /// Indicates if there is any phase data in this object
        /// </summary>
        public virtual bool USBLPhaseDataExists
        {
            get
            {
                return m_USBLPhaseData.USBLPhaseDataExists;
            }
        }

        /// <summary>
        /// Indicates if there is any quartz lock sum data in the object
        /// </summary>
        public virtual bool USBLQBSumMultiFixDataExists
        {
            get
            {
                return m_USBLPhaseData.USBLQBSumMultiFixDataExists;
            }
        }

        /// <summary>
        /// Indicates if there is any multi-fix KX data in the phase data object
        /// </summary>
        public virtual bool USBLKxMultiFixDataExists
        {
            get
            {
                return m_USBLPhaseData.USBLKxMultiFixDataExists;
            }
        }

        /// <summary>
        /// Indicates if there is any multi-fix KY data in the phase data object
        /// </summary>
        public virtual bool USBLKyMultiFixDataExists
        {
            get
            {
                return m_USBLPhaseData.USBLKyMultiFixDataExists;
            }
        }

        /// <summary>
        /// Flag to indicated whether or not the phase data is valid
        /// </summary>
        public virtual bool USBLPhaseDataValid
        {
            get
            {
                return m_USBLPhaseData.USBLPhaseDataValid;
            }
            set
            {
                m_USBLPhaseData.USBLPhaseDataValid = value;
            }
        }

        /// <summary>
        /// Convert to a string containing the internal time as hex/dec time and seconds
        /// </summary>
        /// <param name="commonTime">Instrument time and Common time</param>
        /// <returns> The instrument time and the Common time</returns>
        public override string ToString(CommonTime commonTime)
        {
            string str = "";
            // The short form is used when a phase part exists but has no phase data, as after the
            // first two full constructors; otherwise the phase table is included.
            if (null != m_USBLPhaseData && false == m_USBLPhaseData.USBLPhaseDataExists)
            {
                str = string.Format("USBLRange ({0}, {1}, IntPitch={2}, IntRoll={3} DataItem=({4})",
                                 m_Range.ToString(commonTime), m_USBLVector.ToString(commonTime), m_InternalPitch, m_InternalRoll,
                                 base.ToString(commonTime));

            }
            else
            {
                str = string.Format("USBLRange ({0}, {1}, {2}, IntPitch={3}, IntRoll={4} DataItem=({5})",
                                 m_Range.ToString(commonTime), m_USBLVector.ToString(commonTime), m_USBLPhaseData.ToString(commonTime), 
                                 m_InternalPitch, m_InternalRoll, base.ToString(commonTime));
            }
            
            return str;
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string strString = "";
            if ("csvheader" == type)
            {
                // The header is built from the same parts in the same order as the row below:
                // base, range, vector, then pitch and roll. Phase data has no CSV columns.
                strString = string.Format("USBLRangeObs,{0},{1},{2},Internal Pitch,Internal Roll",
                            base.ToString("csvheader", commonTime), m_Range.ToString("csvheader", commonTime),
                            m_USBLVector.ToString("csvheader", commonTime));
            }
            else if ("csv" == type)
            {
                // The vector part writes its full row, including its own type cell and DataItem
                // fields, so any column added there must also be added to that part's header.
                strString = string.Format("USBLRangeObs,{0},{1},{2},{3},{4}",
                            base.ToString("csv", commonTime), m_Range.ToString("csv", commonTime),
                            m_USBLVector.ToString("csv", commonTime), m_InternalPitch, m_InternalRoll);
            }
            else
            {
                 strString = ToString(commonTime);
            }
            return strString;
        }

        /// <summary>
        /// Time of transmission taken from the range observation
        /// </summary>

        public InstrumentTime TimeOfTransmission
        {
            get
            {
                // The transmission time lives only in the range part.
                return (m_Range.TimeOfTransmission);
            }
            set
            {
                m_Range.TimeOfTransmission = value;
            }
        }
        
        /// <summary>
        /// Create phase data using the default number of rows (transceiver elements) and columns
        /// </summary>
        /// <returns>true if the phase data was created</returns>
        public virtual bool CreatePhaseData()
        {
            // Returns the phase part's result, which is false when allocation failed.
            return (m_USBLPhaseData.CreatePhaseData());
        }

        /// <summary>
        /// Create phase data using a specified number of rows (transceiver elements) and columns
        /// </summary>
        /// <param name="TcvrElements">Tranceiver elements</param>
        /// <param name="Samples">Number of samples</param>
        public virtual bool CreatePhaseData(int TcvrElements, int Samples)
        {
            // The counts are set on the phase part first, so they change even when allocation then
            // fails, the same as the phase part's own two-argument overload.
            m_USBLPhaseData.PhaseDataElementsNum = TcvrElements;
            m_USBLPhaseData.PhaseDataSamplesNum = Samples;
            return (m_USBLPhaseData.CreatePhaseData());
        }

        /// <summary>
        /// Sets a particular phase data value
        /// </summary>
        /// <param name="quadtype">The type of data - Quad1 or Quad2</param>
        /// <param name="TcvrElement">One of the transceiver elements</param>
        /// <param name="Sample">Sample number between 0 and 7</param>
        /// <param name="PhaseValue">Phase data value</param>
        public virtual void SetPhaseData(QuadType quadtype, int TcvrElement, int Sample, int PhaseValue)
        {
            // The phase part allocates lazily when its array is null and leaves index checks to
            // the array itself.
            m_USBLPhaseData.SetPhaseData(quadtype, TcvrElement, Sample, PhaseValue);
        }

        /// <summary>
        /// Get a particular phase data value
        /// </summary>
        /// <param name="quadtype">The type of data - Quad1 or Quad2</param>
        /// <param name="TcvrElement">One of the transceiver elements</param>
        /// <param name="Sample">Sample number between 0 and 7</param>
        ///  <returns>The phase data value</returns>
        public virtual int GetPhaseData(QuadType quadtype, int TcvrElement, int Sample)
        {
            return m_USBLPhaseData.GetPhaseData(quadtype, TcvrElement, Sample);
        }

        /// <summary>
        /// Sets the Quartz Lock sum data
        /// </summary>
        /// <param name="Sample">Sample number between 0 and 7</param>
        /// <param name="QBSumValue">Quartz lock sum double value</param>
        public virtual void SetQBSumData(int Sample, double QBSumValue)
        {
            // Lazy allocation in the phase part also rebuilds its phase array, discarding phase
            // values already set.
            m_USBLPhaseData.SetQBSumData(Sample, QBSumValue);
        }

        /// <summary>
        /// Get the Quartz Lock sum for a particular sample
        /// </summary>
        /// <param name="Sample">The sample number</param>
        /// <returns>QBSum value</returns>
        public virtual double GetQBSumData(int Sample)
        {
            return m_USBLPhaseData.GetQBSumData(Sample);
        }

        public IBeaconVectorObs BeaconVectorObs
        {
            get
            {
                // The beacon vector and the two sound speeds below are held only by the range
                // part, and a null range part makes them throw.
                return (m_Range.BeaconVectorObs);
            }
            set
            {
                m_Range.BeaconVectorObs = value;
            }
        }

        public double SurfaceSV
        {
            get
            {
                return (m_Range.SurfaceSV);
            }
            set
            {
                m_Range.SurfaceSV = value;
            }
        }

        public double ColumnSV
        {
            get
            {
                return (m_Range.ColumnSV);
            }
            set
            {
                m_Range.ColumnSV = value;
            }
        }

    }
}
