/*
 * Holds one depth reading with a validity flag and a standard deviation that defaults to 0.1.
 * Supports cloning and output as readable or CSV text.
 */
using System;

using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    [Serializable]
    public class DepthObs : DataItem, IDepthObs
    {
        double m_Depth;
        bool m_Valid;
        double m_dSD = 0.1;


        #region Constructors
        public DepthObs()
            :
            base(new DepthObsUID())
        {
            // A default instance starts at depth 0, marked invalid.
            m_Depth = 0.0;
            m_Valid = false;
        }

        public DepthObs(DepthObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID,
                        InstrumentTime timestamp, double dDepth, bool bDepthValid)
            :
            base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_Depth = dDepth;
            m_Valid = bDepthValid;
        }
        #endregion

        public override IDataItem Clone()
        {
            IDepthObs tmp = new DepthObs();
            base.Clone(tmp);

            // Depth is copied before Valid because the Depth setter forces the flag to true;
            // copying Valid second restores the source flag, so an invalid source stays invalid in
            // the copy.
            tmp.Depth = this.Depth;
            tmp.Valid = this.Valid;
            ((DepthObs)tmp).SD = this.SD;

            return tmp;
        }

        public virtual double Depth
        {
            get { return m_Depth; }
            // Assigning a depth also marks it valid, so a caller that needs an invalid value must
            // set Valid to false afterwards.
            set { m_Depth = value;  m_Valid = true;}
        }

        public virtual bool Valid
        {
            get { return m_Valid; }
            set { m_Valid = value; }
        }

        public virtual double SD
        {
            get { return m_dSD; }
            set { m_dSD = value; }
        }

        #region Overloaded ToString methods

        public override string ToString(CommonTime commonTime)
        {
            return string.Format("Depth = {0} validity = {1}  DataItem=({2})", m_Depth, m_Valid, base.ToString(commonTime));
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string tmp = "";

            // Header and row share the Depth, Valid column order after the base columns; any other
            // type string gives the readable form.
            if (type == "csvheader")
            {
                tmp = string.Format("DepthObs,{0},Depth,Valid", base.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                tmp = string.Format("DepthObs,{0},{1},{2}", base.ToString("csv", commonTime),
                    m_Depth, m_Valid);
            }
            else
            {
                tmp = this.ToString(commonTime);
            }

            return tmp;
        }
        #endregion
    }
}
