/*
 * Holds one attitude sample: pitch, roll and heading, each with its own validity flag, plus a
 * heading type, an attitude type and standard deviations for heading and attitude. All three
 * angles live in one shared PitchRollHeading, which the properties read and write directly.
 * Headings pass through HeadingObs.HeadingMod360 on the way in. LinearInterpolate builds a sample
 * between two neighbours; it needs valid pitch and roll on both sides and adds a heading only when
 * both sides carry a valid one.
 */
using System;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    [Serializable]
    public class PitchRollHeadingObs : DataItem, IPitchRollHeadingObs
    {
        /// <summary>
        /// Backing store for pitch, roll, heading and their validity flags; every angle property
        /// delegates here, so replacing it through Vector swaps all six values at once.
        /// </summary>
        PitchRollHeading m_PitchRollHeading;
        HeadingType m_HeadingType = HeadingType.Unknown;
        AttitudeType m_AttitudeType = AttitudeType.Unknown;
        double m_HeadingSD = 0.1;
        double m_AttitudeSD = 0.1;

        #region Constructors
        /// <summary>
        /// Creates an empty PitchRollHeading so the delegating properties never dereference a null
        /// vector; Clone and LinearInterpolate start from this constructor and then fill in the
        /// fields.
        /// </summary>
        public PitchRollHeadingObs()
            : base(new PitchRollHeadingObsUID())
        {
            m_PitchRollHeading = new PitchRollHeading();
            m_HeadingType = HeadingType.Unknown;
        }

        public PitchRollHeadingObs(PitchRollHeadingObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp,
            double dPitch, bool pitchValid, double dRoll, bool rollValid, double dHeading, bool headingValid, HeadingType headingType)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            // Heading is wrapped into 0 to 360 before storage, so an input of -30 is stored as 330
            // and 725 as 5.
            m_PitchRollHeading = new PitchRollHeading(dPitch, dRoll, HeadingObs.HeadingMod360(dHeading));
            m_PitchRollHeading.RollValid = rollValid;
            m_PitchRollHeading.PitchValid = pitchValid;
            m_PitchRollHeading.HeadingValid = headingValid;

            m_HeadingType = headingType;
        }

        /// <summary>
        /// Same as the constructor above, except the heading type is not given and stays NOT_SET.
        /// </summary>
        public PitchRollHeadingObs(PitchRollHeadingObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, InstrumentTime timestamp,
            double dPitch, bool pitchValid, double dRoll, bool rollValid, double dHeading, bool headingValid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_PitchRollHeading = new PitchRollHeading(dPitch, dRoll, HeadingObs.HeadingMod360(dHeading));
            m_PitchRollHeading.RollValid = rollValid;
            m_PitchRollHeading.PitchValid = pitchValid;
            m_PitchRollHeading.HeadingValid = headingValid;
        }
        #endregion


        public virtual PitchRollHeading Vector
        {
            get { return m_PitchRollHeading; }
            set { m_PitchRollHeading = value; }
        }
        public virtual double Roll
        {
            get { return m_PitchRollHeading.Roll; }
            set { m_PitchRollHeading.Roll = value; }
        }
        public virtual double Pitch
        {
            get { return m_PitchRollHeading.Pitch; }
            set { m_PitchRollHeading.Pitch = value; }
        }
        public virtual double Heading
        {
            get { return m_PitchRollHeading.Heading; }
            // Writes through HeadingMod360, so setting 370 stores 10.
            set { m_PitchRollHeading.Heading = HeadingObs.HeadingMod360(value); }
        }

        public virtual bool Valid
        {
            // Delegates to AllValid on the vector viewed as a ValidDoubleVector, whereas
            // PitchRollValid below looks only at the pitch and roll flags.
            get { return ((ValidDoubleVector)m_PitchRollHeading).AllValid; }
        }
        public virtual bool PitchRollValid
        {
            // LinearInterpolate checks this flag on both samples, so a sample whose heading is
            // invalid can still be interpolated.
            get { return m_PitchRollHeading.RollValid && m_PitchRollHeading.PitchValid; }
        }
        public virtual bool RollValid
        {
            get { return m_PitchRollHeading.RollValid; }
            set { m_PitchRollHeading.RollValid = value; }
        }
        public virtual bool PitchValid
        {
            get { return m_PitchRollHeading.PitchValid; }
            set { m_PitchRollHeading.PitchValid = value; }
        }
        public virtual bool HeadingValid
        {
            get { return m_PitchRollHeading.HeadingValid; }
            set { m_PitchRollHeading.HeadingValid = value; }
        }
        public virtual HeadingType HeadingType
        {
            get { return m_HeadingType; }
            set { m_HeadingType = value; }
        }
        public virtual double HeadingSD
        {
            get { return m_HeadingSD; }
            set { m_HeadingSD = value; }
        }
        public virtual double AttitudeSD
        {
            get { return m_AttitudeSD; }
            set { m_AttitudeSD = value; }
        }
        public AttitudeType AttitudeType
        {
            get { return m_AttitudeType; }
            set { m_AttitudeType = value; }
        }
        #region Overloaded ToString methods

        public override string ToString(CommonTime commonTime)
        {
            return string.Format("PitchRollHeading (pitch={0},roll={1},heading={2}) validity(p={3},r={4},h={5})  DataItem=({6})", m_PitchRollHeading.Pitch, m_PitchRollHeading.Roll, m_PitchRollHeading.Heading, m_PitchRollHeading.PitchValid, m_PitchRollHeading.RollValid, m_PitchRollHeading.HeadingValid, base.ToString(commonTime));
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string tmp = "";

            // The csvheader and csv branches emit the same column order after the base columns, so
            // a header row lines up with its data rows; any other type string falls back to the
            // readable form.
            if (type == "csvheader")
            {
                tmp = string.Format("PitchRollHeadingObs,{0},Pitch,Roll,Heading,Pitch Valid,Roll Valid,Heading Valid", base.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                tmp = string.Format("PitchRollHeadingObs,{0},{1},{2},{3},{4},{5},{6}", base.ToString("csv", commonTime),
                    m_PitchRollHeading.Pitch, m_PitchRollHeading.Roll, m_PitchRollHeading.Heading, m_PitchRollHeading.PitchValid,
                    m_PitchRollHeading.RollValid, m_PitchRollHeading.HeadingValid);
            }
            else
            {
                tmp = this.ToString(commonTime);
            }

            return tmp;
        }
        #endregion
        #region IDataItem Members

        public override IDataItem LinearInterpolate(InstrumentTime wantedTime, IDataItem prevSample, IDataItem nextSample)
        {
            // The result is built from a fresh default instance. The samples may be any items
            // implementing IPitchRollObs, and heading is taken only from those that also implement
            // IHeadingObs.
            IPitchRollHeadingObs tmp = new PitchRollHeadingObs();
            IPitchRollObs prevSampleAdi = prevSample as IPitchRollObs, nextSampleAdi = nextSample as IPitchRollObs;
            IHeadingObs prevHeadAdi = prevSample as IHeadingObs, nextHeadAdi = nextSample as IHeadingObs;

            // Without valid pitch and roll on both sides there is nothing to interpolate, so null
            // is returned instead of a partly filled sample.
            if (prevSampleAdi == null || nextSampleAdi == null || !prevSampleAdi.PitchRollValid || !nextSampleAdi.PitchRollValid)
                return null;

            tmp.ParentUID = prevSample.ParentUID;
            tmp.SourceUID = prevSample.SourceUID;
            tmp.AssocUID = prevSample.AssocUID;
            tmp.TimeStamp = wantedTime;
            tmp.AttitudeType = prevSampleAdi.AttitudeType;

            // Heading goes through HeadingLinearInterpolate so it takes the short way round 360:
            // half way from 350 to 10 gives 0, not 180. Otherwise the result keeps its default
            // heading with the flag cleared.
            if (prevHeadAdi != null && prevHeadAdi.HeadingValid && nextHeadAdi != null && nextHeadAdi.HeadingValid)
            {
                tmp.Heading = HeadingObs.HeadingLinearInterpolate(wantedTime, prevSample, nextSample);
                tmp.HeadingValid = true;
                tmp.HeadingType = nextHeadAdi.HeadingType;
                tmp.HeadingSD = nextHeadAdi.HeadingSD;
            }
            else
                tmp.HeadingValid = false;


            // Both flags can be set to true because the guard above required valid pitch and roll
            // on both samples.
            tmp.Roll = InterpolationHelper.LinearInterpolator(wantedTime, prevSample.TimeStamp, prevSampleAdi.Roll, nextSample.TimeStamp, nextSampleAdi.Roll); tmp.RollValid = true;
            tmp.Pitch = InterpolationHelper.LinearInterpolator(wantedTime, prevSample.TimeStamp, prevSampleAdi.Pitch, nextSample.TimeStamp, nextSampleAdi.Pitch);
            tmp.AttitudeSD = nextSampleAdi.AttitudeSD;
            // Attitude type and SD end up taken from the later sample, replacing the attitude type
            // copied from the earlier one above.
            tmp.AttitudeType = nextSampleAdi.AttitudeType;
            tmp.PitchValid = true;

            return tmp;
        }

        public override IDataItem Clone()
        {
            IPitchRollHeadingObs tmp = new PitchRollHeadingObs();
            base.Clone(tmp);

            tmp.Pitch = Pitch;
            tmp.PitchValid = PitchValid;
            tmp.Roll = Roll;
            tmp.RollValid = RollValid;
            tmp.Heading = Heading;
            tmp.HeadingValid = HeadingValid;
            tmp.HeadingSD = HeadingSD;
            tmp.HeadingType = HeadingType;
            tmp.AttitudeSD = AttitudeSD;
            tmp.AttitudeType = AttitudeType;

            return tmp;
        }
        #endregion
    }
}
