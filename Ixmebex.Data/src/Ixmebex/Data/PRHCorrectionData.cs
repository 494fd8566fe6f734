/*
 * Records a pitch, roll and heading correction for a source object, tied to a parent frame and an
 * association, and prints it for the log. Construction either makes a new observation identifier
 * or takes one from the caller. It stores the three angles unchanged, with no unit conversion or
 * range checks. The shortcode overload gives a CSV header or a row in Pitch, Roll, Heading order,
 * or otherwise the readable text.
 */
using System;
using System.Linq;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Data
{
    /// <summary>
    /// PRHCorrectionData
    /// This an PRHCorrectionData implementation of the ILoggableData interface.
    /// </summary>
    [Serializable()]
    public class PRHCorrectionData : DataItem, IPRHCorrectionData
    {
        #region Property Methods
        /// <summary>
        /// Pitch in rotation units with convention positive when the high end of the primary axis of rotation of Source rises above the horizontal
        /// </summary>
        public virtual double Pitch
        {
            // Stored as given; the setter neither wraps nor clamps the angle.
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        /// <summary>
        /// Roll in rotation units with convention positive when the high end of the second axis of rotation of Source rises above the horizontal
        /// </summary>
        public virtual double Roll
        {
            get { return m_Roll; }
            set { m_Roll = value; }
        }

        /// <summary>
        /// Heading in rotation units with convention positive when the high end of the primary axis of rotation of Source points away from true north.
        /// </summary>
        public virtual double Heading
        {
            get { return m_Heading; }
            set { m_Heading = value; }
        }
        #endregion Property Methods

        #region Property Members
        /// <summary>
        /// Backing fields for the three angles. They are plain doubles with no validity flags, so
        /// every value is treated as present.
        /// </summary>
        private double m_Pitch;
        private double m_Roll;
        private double m_Heading;
        #endregion Property Members

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="SrcUID"></param>
        /// <param name="ParentUID"></param>
        /// <param name="AssocUID"></param>
        /// <param name="timestamp"></param>
        /// <param name="pitch"></param>
        /// <param name="roll"></param>
        /// <param name="hdg"></param>
        public PRHCorrectionData(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID,
            InstrumentTime timestamp, double pitch, double roll, double hdg)
            : base(new ObservationUID(), (BaseUID)SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Each call makes a fresh ObservationUID, so two corrections built from the same
            // inputs still carry different observation identifiers. SrcUID is cast up to BaseUID
            // because the base constructor takes the general identifier type.
            Pitch = pitch;
            Roll = roll;
            Heading = hdg;
        }

        /// <summary>
        /// Another constructor
        /// </summary>
        /// <param name="ObsUID"></param>
        /// <param name="SrcUID"></param>
        /// <param name="ParentUID"></param>
        /// <param name="AssocUID"></param>
        /// <param name="timestamp"></param>
        /// <param name="pitch"></param>
        /// <param name="roll"></param>
        /// <param name="hdg"></param>
        public PRHCorrectionData(ObservationUID ObsUID, PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID,
            InstrumentTime timestamp, double pitch, double roll, double hdg)
            : base(ObsUID, (BaseUID)SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Use this form when the observation identifier must match one made elsewhere; it is
            // handed to the base unchanged.
            Pitch = pitch;
            Roll = roll;
            Heading = hdg;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public PRHCorrectionData()
            : base()
        {
            // The default correction is 0.0 on all three axes, not NaN.
            Pitch = 0.0;
            Roll = 0.0;
            Heading = 0.0;
        }

        /// <summary>
        /// ToString() method used to print out this PRHCorrectionData object.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            string r = "";
            try
            {
                // The angles are formatted with the current culture's number format, and the base
                // item's text follows them.
                r = string.Format("PRHCorrectionData (Pitch={0},Roll={1},Heading={2}) DataItem=({3})", this.Pitch, this.Roll, this.Heading, 
                    base.ToString(commonTime));
            }
            catch (Exception e)
            {
                // A logged exception leaves r as "", which is what the caller receives.
                WindowsEvent.Log(e, "[LgData]:[PRHc] Unexpected exception thrown in PRHCorrectionData ToString override (1).", 57053);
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
                    // The header columns after the base ones are Pitch, Roll, Heading, the same
                    // order the csv row writes them.
                    r = string.Format("PRHCorrectionData,{0},Pitch,Roll,Heading", base.ToString("csvheader", commonTime));
                }
                else if (type == "csv")
                {
                    // Each angle takes one column, so the row has the label, the base columns,
                    // then exactly three numbers.
                    r = string.Format("PRHCorrectionData,{0},{1},{2},{3}", 
                        base.ToString("csv", commonTime), this.Pitch, this.Roll, this.Heading);
                }
                else
                {
                    // Any other shortcode returns the readable form.
                    r = ToString(commonTime);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "[LgData]:[PRHc] Unexpected exception thrown in PRHCorrectionData ToString override (2).", 57054);
            }
            return r;
        }
    }
}
