/*
 * Acceleration observation: a DataItem carrying an AccelerationXYZ vector with a validity flag per
 * axis. The X, Y, Z and per-axis validity properties read and write straight through to that
 * single vector, and Valid reports its AllValid. Its text forms put the vector first and then
 * embed the base DataItem text. Its CSV forms prepend a type tag and append six columns to the
 * base columns.
 */
using System;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    [Serializable]
    public class AccelerationObs : DataItem, IAccelerationObs
    {
        #region Attributes

        /// <summary>
        /// Single backing vector for every axis and flag property; replacing it through Vector
        /// changes what all of them report.
        /// </summary>
        private AccelerationXYZ m_AccelerationXYZ;

        #endregion

        #region Public Methods

        /// <summary>
        /// Gives the base a freshly constructed AccelerationObsUID and a default vector; source,
        /// parent, association and timestamp stay at the base defaults.
        /// </summary>
        public AccelerationObs()
        : base(new AccelerationObsUID())
        {
            m_AccelerationXYZ = new AccelerationXYZ();
        }

        /// <summary>
        /// The three flags are applied after the vector is built from the components, so each axis
        /// can be marked invalid on its own.
        /// </summary>
        public AccelerationObs( AccelerationObsUID ObsUID,
                                BaseUID SrcUID, 
                                ReferenceFrameUID ParentUID,
                                AssociationUID AssocUID,
                                InstrumentTime timestamp,
                                double XAccel,
                                double YAccel,
                                double ZAccel,
                                bool XAccelValid,
                                bool YAccelValid,
                                bool ZAccelValid)
            : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_AccelerationXYZ = new AccelerationXYZ(XAccel, YAccel, ZAccel);
            m_AccelerationXYZ.XValid = XAccelValid;
            m_AccelerationXYZ.YValid = YAccelValid;
            m_AccelerationXYZ.ZValid = ZAccelValid;
        }

        #endregion


        #region IAccelerationObs Members

        public virtual AccelerationXYZ Vector
        {
            get
            {
                return m_AccelerationXYZ;
            }

            set
            {
                m_AccelerationXYZ = value;
            }
        }

        public virtual double X
        {
            get
            {
                return m_AccelerationXYZ.X;
            }

            set
            {
                m_AccelerationXYZ.X = value;
            }
        }

        public virtual double Y
        {
            get
            {
                return m_AccelerationXYZ.Y;
            }

            set
            {
                m_AccelerationXYZ.Y = value;
            }
        }

        public virtual double Z
        {
            get
            {
                return m_AccelerationXYZ.Z;
            }

            set
            {
                m_AccelerationXYZ.Z = value;
            }
        }

        /// <summary>
        /// Read-only; it reflects the vector's AllValid and changes only through the per-axis flags
        /// or a new vector.
        /// </summary>
        public virtual bool Valid
        {
            get
            {
                return m_AccelerationXYZ.AllValid;
            }
        }
        public virtual bool XValid
        {
            get
            {
                return m_AccelerationXYZ.XValid;
            }

            set
            {
                m_AccelerationXYZ.XValid = value;
            }
        }
        public virtual bool YValid
        {
            get
            {
                return m_AccelerationXYZ.YValid;
            }

            set
            {
                m_AccelerationXYZ.YValid = value;
            }
        }
        public virtual bool ZValid
        {
            get
            {
                return m_AccelerationXYZ.ZValid;
            }

            set
            {
                m_AccelerationXYZ.ZValid = value;
            }
        }

        #endregion IAccelerationObs members

        /// <summary>
        /// Output nests the base text, ending in DataItem=(DataItem(SrcUID=..., FixNum=...)), with
        /// the same commonTime passed through.
        /// </summary>
        public override string ToString(CommonTime commonTime)
        {
            return String.Format("Acceleration (x={0},y={1},z={2}) validity(x={3},y={4},z={5}) DataItem=({6})", m_AccelerationXYZ.X, m_AccelerationXYZ.Y, m_AccelerationXYZ.Z, m_AccelerationXYZ.XValid, m_AccelerationXYZ.YValid, m_AccelerationXYZ.ZValid, base.ToString(commonTime));
        }

        /// <summary>
        /// Header and row both begin with the AccelerationObs tag and the nine base columns, then
        /// X, Y, Z and the three flags, so sixteen columns line up.
        /// </summary>
        public override string ToString(string type, CommonTime commonTime)
        {
            string s = "";
            if (type == "csvheader")
            {
                s = $"AccelerationObs,{base.ToString("csvheader", commonTime)},X Acceleration,Y Acceleration,Z Acceleration,X Valid,Y Valid,Z Valid";
            }
            else if (type == "csv")
            {
                s = $"AccelerationObs,{base.ToString("csv", commonTime)},{m_AccelerationXYZ.X},{m_AccelerationXYZ.Y},{m_AccelerationXYZ.Z},{m_AccelerationXYZ.XValid},{m_AccelerationXYZ.YValid},{m_AccelerationXYZ.ZValid}";
            }
            else
            {
                // Every other type, including "log", gives the one-line text form instead of a log
                // layout.
                s = ToString(commonTime);
            }
            return s;
        }
    }
}
