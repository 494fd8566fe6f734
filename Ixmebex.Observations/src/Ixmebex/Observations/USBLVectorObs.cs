/*
 * Holds one direction measurement from the acoustic receiver: a pointing vector with a validity
 * flag for each component, plus the frequency, a quality sum, a good-sample count and a direction
 * standard deviation. The vector and its flags live in a single ValidDoubleVector. The Jx, Jy, Jz
 * and validity properties all read and write that one shared object, so replacing it through
 * JxJyJz changes what every component property sees. Both constructors build a three-element
 * vector. ToString(CommonTime) gives readable text, and ToString(type, ...) gives a CSV header or
 * a matching CSV row, each carrying the base DataItem fields.
 */
using System;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using System.Runtime ;
using System.Text;

namespace Ixmebex.Observations
{
    /// <summary>
    /// A USBL vector observation contains:
    /// - The instrument time of this observation
    /// - A pointing vector - Jx, Jy, Jz in USBL Raw Coordinate frame
    /// - A Frequency - the transponder frequency in use before it required a switched to hop frequency
    /// - QJSum - A measure of the vector quality - not for external use
    /// - Number of good samples used to calculate the vector
    /// - Direction Standard Deviation - an estimate of the uncertainty of the direction of the vector 
    /// - Valid Jx, Jy, Jz flags
    /// </summary>
    [System.Serializable]
    public class USBLVectorObs : DataItem, IUSBLVectorObs
    {
        /// <summary>
        /// Shared store for the components and their validity flags: index 0 is Jx, 1 is Jy and 2
        /// is Jz, and every component property indexes into it.
        /// </summary>
        private ValidDoubleVector m_JxJyJz;
        private double m_Frequency;
        private double m_QJSum;
        private int m_nGoodSamples;
        /// <summary>
        /// The default constructor never assigns this field, so a default object keeps 0.01; the
        /// full constructor overwrites it with the caller's figure.
        /// </summary>
        private double m_DirectionSD = 0.01;

        /// <summary>
        /// Default constructor - initialises all the arrays including the valid array
        /// </summary>
        public USBLVectorObs()
            : base(new USBLVectorObsUID())
        {
            // Three elements are allocated here, but JxJyJz can later swap in a vector of another
            // length, and both ToString overloads then change their layout.
            m_JxJyJz = new ValidDoubleVector(3);
            this.Jz = 0.0;
            // Only the Jz flag is cleared here, so the Jx and Jy flags are left as
            // ValidDoubleVector(3) starts them.
            m_JxJyJz.Valid[2] = false;
            m_Frequency = 0.0;
            m_QJSum = 0.0;
            m_nGoodSamples = 0;
        }

        /// <summary>
        /// Constructor that takes a USBLVectorObsUID along with the instrument time,the pointing vectors and their associated valid flags, the vector sample quality and statistics
        /// </summary>
        /// <param name="ObsUID">USBLVectorObsUID for this observation</param>
        /// <param name="SrcUID">BaseUID (SerialNo + Channel) that originated this observation</param>
        /// <param name="ParentUID">The Unique Identifier for the Reference Frame from which this observation
        ///                         was derived</param>
        /// <param name="AssocUID">The Unique Identifier for the Association to which this observation belongs</param>
        /// <param name="timestamp">The instrument internal time to the nearest 10us</param>
        /// <param name="dJx">Raw vector Jx in USBL Raw Co-ordinate frame - Right</param>
        /// <param name="dJy">Raw vector Jy in USBL Raw Co-ordinate frame - Top</param>
        /// <param name="dJz">Raw vector Jz in USBL Raw Co-ordinate frame - Fwd into Rx planes</param>
        /// <param name="bXValid">Valid flag for Jx</param>
        /// <param name="bYValid">Valid flag for Jy</param>
        /// <param name="bZValid">Valid flag for Jz</param>
        /// <param name="dFrequency">The transponder operating frequency</param>
        /// <param name="dQJSum">A measure of the vector sample quality</param>
        /// <param name="nGoodSamples">Count of good samples</param>
        /// <param name="dDirectionSD">An estimate of the uncertainty in the direction of the vector</param>

        public USBLVectorObs(USBLVectorObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp, 
                             double dJx, double dJy, double dJz, bool bXValid, bool bYValid, bool bZValid, double dFrequency, double dQJSum, int nGoodSamples,
                             double dDirectionSD)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_JxJyJz = new ValidDoubleVector(3);
            // Values and flags are written by index in Jx, Jy, Jz order, the same order the
            // component properties and the CSV columns use.
            m_JxJyJz[0] = dJx;
            m_JxJyJz[1] = dJy;
            m_JxJyJz[2] = dJz;
            m_JxJyJz.ValidArray[0] = bXValid;
            m_JxJyJz.ValidArray[1] = bYValid;
            m_JxJyJz.ValidArray[2] = bZValid;
            m_Frequency = dFrequency;
            m_QJSum = dQJSum;
            m_nGoodSamples = nGoodSamples;
            m_DirectionSD = dDirectionSD;
        }

        /// <summary>
        /// Pointing vector in the USBL raw co-ordinate frame JxJy(Jz)
        /// </summary>
        public virtual ValidDoubleVector JxJyJz
        {
            get
            {
                return this.m_JxJyJz;
            }
            set
            {
                // Stores the caller's object itself, so later changes the caller makes to it show
                // up in this observation.
                this.m_JxJyJz = value;
            }
        }

        /// <summary>
        /// Raw vector Jx in USBL Raw Co-ordinate frame - Right
        /// </summary>
        public virtual double Jx
        {
            get
            {
                return m_JxJyJz.Value[0];
            }
            set
            {
                m_JxJyJz.Value[0] = value;
            }
        }

        /// <summary>
        /// Raw vector Jy in USBL Raw Co-ordinate frame - Top
        /// </summary>
        public virtual double Jy
        {
            get
            {
                return m_JxJyJz.Value[1];
            }
            set
            {
                m_JxJyJz.Value[1] = value;
            }
        }

        /// <summary>
        /// Raw vector Jz in USBL Raw Co-ordinate frame - Fwd into Rx planes
        /// </summary>
        public virtual double Jz
        {
            get
            {
                return m_JxJyJz.Value[2];
            }
            set
            {
                m_JxJyJz.Value[2] = value;
            }
        }

        /// <summary>
        /// Jx and Jy valid flags
        /// </summary>
        public virtual bool JxJyValid
        {
            get
            {
                // True only when both the Jx and Jy flags are set; Jz is ignored, so a vector with
                // valid Jz but invalid Jx reads as false.
                return m_JxJyJz.Valid[0] && m_JxJyJz.Valid[1];
            }
            set
            {
                // Writes the same value to both flags, so after any set the Jx and Jy flags are
                // equal.
                if (m_JxJyJz.Valid[0] != value) m_JxJyJz.Valid[0] = value;
                if (m_JxJyJz.Valid[1] != value) m_JxJyJz.Valid[1] = value;
            }
        }

        /// <summary>
        /// Jz valid flag
        /// </summary>
        public virtual bool JzValid
        {
            get
            {
                return m_JxJyJz.Valid[2];
            }
            set
            {
                if (m_JxJyJz.Valid[2] != value) m_JxJyJz.Valid[2] = value;
            }

        }
        
        /// <summary>
        /// Transponder operating frequency - should be the same as the range observation but can change if hop frequency in use
        /// </summary>
        public virtual double FrequencyHz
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

        /// <summary>
        /// Vector sample quality measure
        /// </summary>
        public virtual double QJSum
        {
            get
            {
                return m_QJSum;
            }
            set
            {
                m_QJSum = value;
            }
        }

        /// <summary>
        /// Good sample count
        /// </summary>
        public virtual int GoodSamples
        {
            get
            {
                return m_nGoodSamples;
            }
            set
            {
                m_nGoodSamples = value;
            }
        }

        /// <summary>
        /// Direction Standard deviation - an estimate of the uncertainty in the direction of the vector
        /// </summary>
        public virtual double DirectionSD
        {
            get
            {
                return m_DirectionSD;
            }
            set
            {
                m_DirectionSD = value;
            }
        }

        /// <summary>
        /// Convert to a string containing the internal time as hex/dec time and seconds
        /// </summary>
        /// <param name="commonTime">Instrument time and Common time</param>
        /// <returns> The instrument time and the Common time</returns>
        public override string ToString(CommonTime commonTime)
        {
            StringBuilder strbuffer = new StringBuilder();
            StringBuilder arrayString = new StringBuilder();
            // Length picks the layout: three elements print Jx, Jy and Jz, and any other length
            // prints only indexes 0 and 1, so that branch needs at least two elements.
            if (m_JxJyJz.Length == 3)
            {
                arrayString.AppendFormat("JxJyJz (Jx={0}, Jy={1}, Jz={2})", m_JxJyJz[0], m_JxJyJz[1], m_JxJyJz[2]);
            }
            else
            {
                arrayString.AppendFormat("JxJy (Jx={0}, Jy={1})", m_JxJyJz[0], m_JxJyJz[1]);
            }

            // The validity printed is the combined Jx and Jy flag, and the base DataItem text is
            // nested at the end.
            strbuffer.AppendFormat("USBLVectorObs ({0}, JxJyJzValid = {1}, Frequency={2}, QJSum={3}, GoodSamp={4}, Direction SD={5}), DataItem= ({6})",
                arrayString.ToString(), JxJyValid, m_Frequency, m_QJSum, m_nGoodSamples, m_DirectionSD, base.ToString(commonTime));
            return (strbuffer.ToString());
        }

        /// <summary>
        /// Chooses output by exact, case-sensitive match on type: "csvheader" gives column names,
        /// "csv" gives the matching values, and any other string, null included, falls back to
        /// ToString(CommonTime).
        /// </summary>
        public override string ToString(string type, CommonTime commonTime)
        {
            string strString = "";
            if ("csvheader" == type)
            {
                // The column order must stay in step with the row built below: base fields, the
                // three components, the three flags, then Frequency, QJSum, nGoodSamples and
                // DirectionSD.
                strString = string.Format("USBLVectorObs,{0},jx,jy,jz,Valid Jx,Valid Jy,Valid Jz,Frequency,QJSum,nGoodSamples,DirectionSD",
                          base.ToString("csvheader", commonTime));
            }
            else if ("csv" == type)
            {
                // Fallback used when the vector length is neither 3 nor 2, so the row gets only
                // empty cells for the vector.
                string vectorString = ",,,,,";
                if (m_JxJyJz.Length == 3)
                {
                    // For a full vector, for example (0.1, -0.2, 0.97) with all flags set, this
                    // gives "0.1,-0.2,0.97,True,True,True", because booleans format as True or
                    // False.
                    vectorString = string.Format("{0},{1},{2},{3},{4},{5}", m_JxJyJz[0], m_JxJyJz[1], m_JxJyJz[2], 
                                    m_JxJyJz.ValidArray[0], m_JxJyJz.ValidArray[1], m_JxJyJz.ValidArray[2]);
                }
                else if (m_JxJyJz.Length == 2)
                {
                    // A two-element vector leaves the Jz value cell and the Jz flag cell empty.
                    vectorString = string.Format("{0},{1},,{2},{3},", m_JxJyJz[0], m_JxJyJz[1],
                                    m_JxJyJz.ValidArray[0], m_JxJyJz.ValidArray[1]);
                }

                // The leading "USBLVectorObs" literal matches the first header cell, and the base
                // row comes before the vector cells, just as in the header.
                strString = string.Format("USBLVectorObs,{0},{1},{2},{3},{4},{5}", base.ToString("csv", commonTime), vectorString, 
                                          m_Frequency, m_QJSum, m_nGoodSamples, m_DirectionSD);
            }
            else
                { strString = ToString(commonTime); }

            return strString;
        }
    }
}
