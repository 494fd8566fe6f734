/*
 * Holds a vessel displacement sample of surge, heave and sway, each with a validity flag, inside a
 * shared DisplacementXYZ. The named properties map sway to X, surge to Y and heave to Z. The
 * ToString overloads print the values in surge, heave, sway order as readable text or CSV.
 */
using System;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Observations
{
	[Serializable]
	public class DisplacementObs : DataItem, IDisplacementObs
	{
		/// <summary>
		/// Axis mapping used throughout: X is sway, Y is surge, Z is heave.
		/// </summary>
		DisplacementXYZ m_Displacement;

		#region Constructors
		public DisplacementObs()
			:
			base(new DisplacementObsUID())
		{
            // Allocated here so the delegating properties never dereference a null vector on a
            // default instance.
            m_Displacement = new DisplacementXYZ();
        }

		public DisplacementObs(DisplacementObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID,
								InstrumentTime timestamp, double dSurge, bool surgeValid, double dHeave, bool heaveValid, double dSway, bool swayValid)
			: 
			base(ObsUID,SrcUID,ParentUID,AssocUID,timestamp)
		{
            // Arguments arrive in surge, heave, sway order but are stored by axis, so dSurge goes
            // to Y and dSway to X.
            m_Displacement = new DisplacementXYZ();
            m_Displacement.Y = dSurge;
            m_Displacement.Z = dHeave;
            m_Displacement.X = dSway;
            m_Displacement.YValid = surgeValid;
            m_Displacement.ZValid = heaveValid;
            m_Displacement.XValid = swayValid;
		}
        #endregion

        public virtual double Sway
        {
            get { return m_Displacement.X; }
            set { m_Displacement.X = value; }
        }
        public virtual double Surge
        {
            get { return m_Displacement.Y; }
            set { m_Displacement.Y = value; }
        }
        public virtual double Heave
        {
            get { return m_Displacement.Z; }
            set { m_Displacement.Z = value;  }
        }
        public virtual bool Valid
        {
            // Delegates to AllValid on the vector viewed as a ValidDoubleVector rather than
            // combining the three flags here.
            get { return ((ValidDoubleVector)m_Displacement).AllValid; }
        }
        public virtual bool SwayValid
        {
            get { return m_Displacement.XValid; }
            set { m_Displacement.XValid = value; }
        }
        public virtual bool SurgeValid
        {
            get { return m_Displacement.YValid; }
            set { m_Displacement.YValid = value; }
        }
        public virtual bool HeaveValid
        {
            get { return m_Displacement.ZValid; }
            set { m_Displacement.ZValid = value; }
        }
        #region Overloaded ToString methods

        public override string ToString(CommonTime commonTime)
        {
            return string.Format("Displacement (surge={0},heave={1},sway={2}) validity(su={3},h={4},sw={5})  DataItem=({6})", m_Displacement.Y, m_Displacement.Z, m_Displacement.X, m_Displacement.YValid, m_Displacement.ZValid, m_Displacement.XValid, base.ToString(commonTime));
        }

        public override string ToString(string type, CommonTime commonTime)
        {
            string tmp = "";

            if (type == "csvheader")
            {
                // Header and row both list surge, heave and sway and then their flags, reading Y,
                // Z and X from the vector so the columns line up.
                tmp = string.Format("DisplacementObs,{0},Surge,Heave,Sway,Surge Valid,Heave Valid,Sway Valid", base.ToString("csvheader", commonTime));
            }
            else if (type == "csv")
            {
                tmp = string.Format("DisplacementObs,{0},{1},{2},{3},{4},{5},{6}", base.ToString("csv", commonTime),
                    m_Displacement.Y,m_Displacement.Z,m_Displacement.X, m_Displacement.YValid, m_Displacement.ZValid, m_Displacement.XValid);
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
