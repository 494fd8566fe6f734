/*
 * Holds one pitch and roll sample with per-angle validity flags, an attitude type and a standard
 * deviation defaulting to 0.1. The angles are kept in a PitchRollHeading whose heading slot is set
 * to 0 and never read here. LinearInterpolate makes a sample at a requested time from two valid
 * neighbours. Clone and the ToString overloads copy or print the same fields.
 */
using System;

using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Observations
{
    [Serializable]
    public class PitchRollObs : DataItem, IPitchRollObs
    {
        /// <summary>
        /// Only the pitch, roll and their flags in this vector are used; the properties delegate
        /// straight to it.
        /// </summary>
        PitchRollHeading m_PitchRoll;
        double m_AttitudeSD = 0.1;
        AttitudeType m_AttitudeType = AttitudeType.Unknown;

        #region Constructors
        public PitchRollObs()
            : base(new PitchRollObsUID())
        {
            // A vector is created even for the default instance, so property access works before
            // any values are set.
            m_PitchRoll = new PitchRollHeading();
        }

        public PitchRollObs(PitchRollObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID,
                            InstrumentTime timestamp, double dPitch, bool bPitchValid, double dRoll, bool bRollValid)
            : base(ObsUID,SrcUID,ParentUID,AssocUID,timestamp)
        {
            // The heading slot is filled with 0; pitch and roll are then assigned again, together
            // with their flags.
            m_PitchRoll = new PitchRollHeading(dPitch, dRoll, 0.0);
            m_PitchRoll.Pitch = dPitch;
            m_PitchRoll.PitchValid = bPitchValid;
            m_PitchRoll.Roll = dRoll;
            m_PitchRoll.RollValid = bRollValid;
        }
        #endregion

        public virtual double Roll
        {
            get { return m_PitchRoll.Roll; }
            set { m_PitchRoll.Roll = value; }
        }
        public virtual bool RollValid
        {
            get { return m_PitchRoll.RollValid; }
            set { m_PitchRoll.RollValid = value; }
        }
        public virtual double Pitch
        {
            get { return m_PitchRoll.Pitch; }
            set { m_PitchRoll.Pitch = value; }
        }
        public virtual bool PitchValid
        {
            get { return m_PitchRoll.PitchValid; }
            set { m_PitchRoll.PitchValid = value; }
        }
        public virtual bool PitchRollValid
        {
            get { return m_PitchRoll.RollValid && m_PitchRoll.PitchValid; }
        }
        /// <summary>
        /// Same test as PitchRollValid: true only when both pitch and roll are flagged valid.
        /// LinearInterpolate relies on it.
        /// </summary>
        public virtual bool Valid
        {
            get { return m_PitchRoll.RollValid && m_PitchRoll.PitchValid; }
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
            return string.Format("PitchRoll: Pitch = {0} Roll = {1} validity = (p={2} r={3}) DataItem=({4})", m_PitchRoll.Pitch, m_PitchRoll.Roll, m_PitchRoll.PitchValid, m_PitchRoll.RollValid,  base.ToString(commonTime));
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string tmp = "";

            if (type == "csvheader")
            {
                // Header and row share the column order Pitch, Roll, Pitch Valid, Roll Valid after
                // the base columns; any other type string falls back to the readable form.
                tmp = string.Format("PitchRollObs,{0},Pitch,Roll,Pitch Valid,Roll Valid", base.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                tmp = string.Format("PitchRollObs,{0},{1},{2},{3},{4}", base.ToString("csv", commonTime), 
                    m_PitchRoll.Pitch, m_PitchRoll.Roll,  m_PitchRoll.PitchValid, m_PitchRoll.RollValid);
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
            IPitchRollObs tmp = new PitchRollObs();
            IPitchRollObs prevSampleAdi = prevSample as IPitchRollObs, nextSampleAdi = nextSample as IPitchRollObs;

            // Both samples are read through IPitchRollObs; if either lacks valid pitch or roll,
            // the method returns null.
            if (!prevSampleAdi.Valid || !nextSampleAdi.Valid)
                return null;

            tmp.ParentUID = prevSample.ParentUID;
            tmp.SourceUID = prevSample.SourceUID;
            tmp.AssocUID = prevSample.AssocUID;
            tmp.TimeStamp = wantedTime;

            // Unlike in PitchRollHeadingObs, attitude type and SD here are taken from the earlier
            // sample.
            tmp.AttitudeType = prevSampleAdi.AttitudeType;

            tmp.AttitudeSD = prevSampleAdi.AttitudeSD;

            // Each angle is passed to InterpolationHelper.LinearInterpolator with the wanted time
            // and the two samples' times and values. It is then flagged valid because the guard
            // above required valid inputs on both sides.
            tmp.Pitch = InterpolationHelper.LinearInterpolator(wantedTime, prevSample.TimeStamp, prevSampleAdi.Pitch, nextSample.TimeStamp, nextSampleAdi.Pitch);
            tmp.PitchValid = true;

            tmp.Roll = InterpolationHelper.LinearInterpolator(wantedTime, prevSample.TimeStamp, prevSampleAdi.Roll, nextSample.TimeStamp, nextSampleAdi.Roll);
            tmp.RollValid = true;

            return tmp;
        }

        public override IDataItem Clone()
        {
            IPitchRollObs tmp = new PitchRollObs();
            // base.Clone copies the DataItem fields first; then each pitch and roll value, flag,
            // SD and type is copied through the setters.
            base.Clone(tmp);

            tmp.Pitch = this.Pitch;
            tmp.PitchValid = this.PitchValid;
            tmp.Roll = this.Roll;
            tmp.RollValid = this.RollValid;
            tmp.AttitudeSD = AttitudeSD;
            tmp.AttitudeType = AttitudeType;

            return tmp;
        }
        #endregion
    }
}
