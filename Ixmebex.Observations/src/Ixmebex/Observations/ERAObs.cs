/*
 * Stores one sample of riser and stack angles on two axes, X and Y, each paired with its own
 * validity flag, plus an ERAType. Values are held in plain fields and exposed through virtual
 * properties. Clone copies them all, and the ToString overloads print them as readable text or as
 * a CSV header and row.
 */
using System;

using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
	[Serializable]
	public class ERAObs : DataItem, IERAObs
	{
		/// <summary>
		/// Each angle has its own flag so consumers can use some axes when others are missing;
		/// nothing in this class ties a flag to its value.
		/// </summary>
		double m_dRiserAngleX;
		bool m_bRiserAngleXValid;
		double m_dRiserAngleY;
		bool m_bRiserAngleYValid;
		double m_dStackAngleX;
		bool m_bStackAngleXValid;
		double m_dStackAngleY;
		bool m_bStackAngleYValid;
		ERAType m_eType;

		#region Constructors
		/// <summary>
		/// Leaves every angle at 0, every flag false and the type at the ERAType default, so a new
		/// instance reads as wholly invalid until it is filled in.
		/// </summary>
		public ERAObs()
			:
			base(new ERAObsUID())
		{
		}

		/// <summary>
		/// Copies every argument straight into its field with no range check or normalisation,
		/// unlike heading observations, which wrap into 0 to 360.
		/// </summary>
		public ERAObs(  ERAObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID,
						InstrumentTime timestamp,
						double dRiserAngleX, bool bRiserAngleXValid,
						double dRiserAngleY, bool bRiserAngleYValid,
						double dStackAngleX, bool bStackAngleXValid,
						double dStackAngleY, bool bStackAngleYValid,
						ERAType eType )
			: 
			base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
		{
			m_dRiserAngleX = dRiserAngleX;
			m_bRiserAngleXValid = bRiserAngleXValid;

			m_dRiserAngleY = dRiserAngleY;
			m_bRiserAngleYValid = bRiserAngleYValid;

			m_dStackAngleX = dStackAngleX;
			m_bStackAngleXValid = bStackAngleXValid;

			m_dStackAngleY = dStackAngleY;
			m_bStackAngleYValid = bStackAngleYValid;

			m_eType = eType;
		}
		#endregion

		public virtual double RiserAngleX
		{
			get { return m_dRiserAngleX; }
			set { m_dRiserAngleX = value; }
		}
		public virtual bool RiserAngleXValid
		{
			get { return m_bRiserAngleXValid; }
            set { m_bRiserAngleXValid = value; }
		}
		public virtual double RiserAngleY
		{
			get { return m_dRiserAngleY; }
            set { m_dRiserAngleY = value; }
		}
		public virtual bool RiserAngleYValid
		{
			get { return m_bRiserAngleYValid; }
            set { m_bRiserAngleYValid = value; }
		}
		public virtual double StackAngleX
		{
			get { return m_dStackAngleX; }
            set { m_dStackAngleX = value; }
		}
		public virtual bool StackAngleXValid
		{
			get { return m_bStackAngleXValid; }
            set { m_bStackAngleXValid = value; }
		}
		public virtual double StackAngleY
		{
			get { return m_dStackAngleY; }
            set { m_dStackAngleY = value; }
		}
		public virtual bool StackAngleYValid
		{
			get { return m_bStackAngleYValid; }
            set { m_bStackAngleYValid = value; }
		}
		public virtual ERAType Type
		{
			get { return m_eType; }
			set { m_eType = value; }
		}

		#region Overloaded ToString methods

		/// <summary>
		/// The readable form lists the four angles first and then their four flags in the same
		/// order; the type is not printed.
		/// </summary>
		public override string ToString(CommonTime commonTime)
		{
			return string.Format("ERAObs (RiserAngleX={0},RiserAngleY={1},StackAngleX={2},StackAngleY={3}) validity(RX={4},RY={5},SX={6},SY={7})  DataItem=({8})",m_dRiserAngleX,m_dRiserAngleY,m_dStackAngleX,m_dStackAngleY,m_bRiserAngleXValid,m_bRiserAngleYValid,m_bStackAngleXValid,m_bStackAngleYValid, base.ToString(commonTime));
		}

		public override string ToString(string type, CommonTime commonTime)
		{
			string tmp = "";

			// Both the header and the data row list each angle followed by its flag, a different
			// layout from the readable form, and both carry the same eight columns after the base
			// columns. The type is not written.
			if (type == "csvheader")
			{
				tmp = string.Format("ERAObs,{0},RiserAngleX,RiserAngleXValid,RiserAngleY,RiserAngleYValid,StackAngleX,StackAngleXValid,StackAngleY,StackAngleYValid", base.ToString("csvheader", commonTime));
			}
			else if (type == "csv")
			{
				tmp = string.Format("ERAObs,{0},{1},{2},{3},{4},{5},{6},{7},{8}", base.ToString("csv", commonTime),
					m_dRiserAngleX, m_bRiserAngleXValid, m_dRiserAngleY, m_bRiserAngleYValid, m_dStackAngleX, m_bStackAngleXValid, m_dStackAngleY, m_bStackAngleYValid);
			}
			else
			{
				tmp = this.ToString(commonTime);
			}

			return tmp;
		}
		#endregion
		#region IDataItem Members

		public override IDataItem Clone()
		{
            // Built from the default constructor. base.Clone then copies the DataItem fields, and
            // each angle, flag and the type is copied through its setter.
            ERAObs tmp = new ERAObs();
            base.Clone(tmp);
			tmp.RiserAngleX = this.RiserAngleX;
			tmp.RiserAngleXValid = this.RiserAngleXValid;
			tmp.RiserAngleY = this.RiserAngleY;
			tmp.RiserAngleYValid = this.RiserAngleYValid;
			tmp.StackAngleX = this.StackAngleX;
			tmp.StackAngleXValid = this.StackAngleXValid;
			tmp.StackAngleY = this.StackAngleY;
			tmp.StackAngleYValid = this.StackAngleYValid;
			tmp.Type = this.Type;

			return tmp;
		}
		#endregion
	}
}
