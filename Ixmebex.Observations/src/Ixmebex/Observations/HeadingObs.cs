/*
 * Holds one heading reading with a validity flag, heading type and standard deviation. Also
 * provides the static helpers that keep headings in 0 to 360 and interpolate them across the 0/360
 * wrap. Every heading entering through a constructor or the setter is normalised by HeadingMod360,
 * and PitchRollHeadingObs reuses both helpers. LinearInterpolate produces a sample at a requested
 * time from two valid neighbours, taking type and SD from the later one.
 */
using System;

using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    [Serializable]
    public class HeadingObs : DataItem, IHeadingObs
    {
        double m_dHeading;
        bool m_bHeadingValid;
        HeadingType m_HeadingType = HeadingType.Unknown;
        double m_HeadingSD = 0.1;

        #region Constructors
        public HeadingObs()
            : base(new HeadingObsUID())
        {
            // A default instance starts at 0 degrees, invalid, with type NOT_SET.
            m_dHeading = 0.0;
            m_bHeadingValid = false;
            m_HeadingType = HeadingType.Unknown;
        }

        public HeadingObs(HeadingObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID,
                        InstrumentTime timestamp, double dHeading, bool bHeadingValid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_dHeading = HeadingMod360(dHeading);
            m_bHeadingValid = bHeadingValid;
        }

        public HeadingObs(HeadingObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID,
                        InstrumentTime timestamp, double dHeading, bool bHeadingValid, HeadingType headingType)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_dHeading = HeadingMod360(dHeading);
            m_bHeadingValid = bHeadingValid;
            m_HeadingType = headingType;
        }
        #endregion

        public virtual double Heading
        {
            get { return m_dHeading; }
            // Assigning a heading wraps it into range and marks it valid in the same step.
            set { m_dHeading = HeadingMod360(value); m_bHeadingValid = true; }
        }
        public virtual bool HeadingValid
        {
            get { return m_bHeadingValid; }
            set { m_bHeadingValid = value; }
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
        public virtual bool Valid
        {
            // Read-only view of the same flag as HeadingValid.
            get { return m_bHeadingValid; }
        }

        #region Overloaded ToString methods

        public override string ToString(CommonTime commonTime)
        {
            return string.Format("Heading = {0} validity = {1}  DataItem=({2})", m_dHeading, m_bHeadingValid, base.ToString(commonTime));
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string tmp = "";

            if (type == "csvheader")
            {
                tmp = string.Format("HeadingObs,{0},Heading,Valid", base.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                tmp = string.Format("HeadingObs,{0},{1},{2}", base.ToString("csv", commonTime),
                    m_dHeading, m_bHeadingValid);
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
            IHeadingObs tmp = new HeadingObs();
            IHeadingObs prevSampleAdi = prevSample as IHeadingObs;
            IHeadingObs nextSampleAdi = nextSample as IHeadingObs;

            // Both samples are read through IHeadingObs; if either flag is false, the method
            // returns null rather than a sample without a heading.
            if (!prevSampleAdi.Valid || !nextSampleAdi.Valid)
                return null;

            tmp.ParentUID = prevSample.ParentUID;
            tmp.SourceUID = prevSample.SourceUID;
            tmp.AssocUID = prevSample.AssocUID;
            tmp.TimeStamp = wantedTime;

            tmp.Heading = HeadingLinearInterpolate(wantedTime, prevSample, nextSample);
            tmp.HeadingValid = true;

            tmp.HeadingType = nextSampleAdi.HeadingType;
            tmp.HeadingSD = nextSampleAdi.HeadingSD;

            return tmp;
        }

        public static double HeadingLinearInterpolate(InstrumentTime wantedTime, IDataItem prevSample, IDataItem nextSample)
        {
            double hdgInterpolated = double.MinValue;
            double dHeadingFrom = (prevSample as IHeadingObs).Heading;
            double dHeadingTo = (nextSample as IHeadingObs).Heading;

            // Equal timestamps would make the tick span zero and the division below meaningless,
            // so that case returns the later heading unchanged.
            if (prevSample.TimeStamp != nextSample.TimeStamp)
            {
                double headingDiff = dHeadingTo - dHeadingFrom;

                // Shifting by 180, wrapping and shifting back puts the difference in the range
                // -180 up to below 180, so the shorter way round is used. From 350 to 10, the raw
                // -340 becomes 20; from 10 to 350, the raw 340 becomes -20.
                headingDiff = HeadingMod360(headingDiff + 180) - 180;

                // The fraction is the ticks elapsed since the earlier sample over the ticks
                // between the samples. A wanted time half way from 350 to 10 gives 350 + 10 = 360,
                // wrapped to 0. A wanted time outside the pair extrapolates along the same line.
                hdgInterpolated = dHeadingFrom + ((headingDiff) * (double)((wantedTime).Ticks - (prevSample.TimeStamp).Ticks) / (nextSample.TimeStamp.Ticks - prevSample.TimeStamp.Ticks));

                hdgInterpolated = HeadingMod360(hdgInterpolated);
            }
            else
                hdgInterpolated = dHeadingTo;

            return hdgInterpolated;
        }

        public static double HeadingMod360(double dHeading)
        {
            // Subtracts whole turns using Math.Floor so negative inputs wrap upward too: -30 gives
            // -30 + 360 = 330, and 725 gives 5.
            return (dHeading - 360.0 * Math.Floor(dHeading / 360.0));
        }

        public override IDataItem Clone()
        {
            IHeadingObs tmp = new HeadingObs();
            base.Clone(tmp);

            // Heading is copied before HeadingValid because the Heading setter forces the flag to
            // true; the later assignment restores the source flag.
            tmp.Heading = this.Heading;
            tmp.HeadingValid = this.HeadingValid;
            tmp.HeadingType = this.HeadingType;
            tmp.HeadingSD = this.HeadingSD;

            return tmp;
        }
        #endregion
    }
}
