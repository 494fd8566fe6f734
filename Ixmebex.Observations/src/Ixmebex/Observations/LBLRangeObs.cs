/*
 * Describes a seabed-beacon range record, which wraps a RangeObs and adds depth and temperature
 * readings. Most measurement properties read and write straight through to the wrapped record.
 * EventID, ChannelID and Tag are held separately and do not change the wrapped record's values of
 * the same name. Text and CSV output nest the wrapped record's output inside this record's own
 * fields, with Depth and Temperature placed last.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    [Serializable()]
    public class LBLRangeObs : DataItem, ILBLRangeObs
    {
        /// <summary>
        /// Starts with a fresh empty RangeObs so that the delegating properties never find the
        /// wrapped record null after default construction.
        /// </summary>
        public LBLRangeObs() : base(new LBLRangeObsUID())
        {
            m_Range = new RangeObs();
            m_Depth = 0.0;
            m_Temperature = 0.0;
        }

        /// <summary>
        /// Stores the given RangeObs reference itself, so later changes made through this record
        /// also appear in the caller's object, and the reverse is true as well.
        /// </summary>
        public LBLRangeObs(LBLRangeObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID,
                            AssociationUID AssocUID, InstrumentTime timestamp,
                            RangeObs lblrange, double depth, double temp) : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
        {
            m_Range = lblrange;
            m_Depth = depth;
            m_Temperature = temp;
        }

		/// <summary>
		/// Kept apart from the wrapped record's EventID, so setting one leaves the other unchanged.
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

		public virtual IRangeObs Range
		{
			get
			{
				return m_Range;
			}
		    // Only a RangeObs is accepted here; any other IRangeObs implementation fails the cast
		    // with an InvalidCastException.
		    set
            {
                m_Range = (RangeObs) value;
            }
		}

		public virtual double Depth
		{
			get
			{
				return m_Depth;
			}
			set
			{
				m_Depth = value;
			}
		}

		public virtual double Temperature
		{
			get
			{
				return m_Temperature;
			}
			set
			{
				m_Temperature = value;
			}
		}

		/// <summary>
		/// This and the following measurement properties pass straight through to the wrapped
		/// record, which holds the only copy of those values.
		/// </summary>
		public virtual TimeSpan TravelTime
		{
			get
			{
				return m_Range.TravelTime;
			}
			set
			{
				m_Range.TravelTime = value;
			}
		}
		public virtual TimeSpan RangeSD
		{
			get
			{
				return m_Range.RangeSD;
			}
			set
			{
				m_Range.RangeSD = value;
			}
		}
		public virtual Boolean TravelTimeValid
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
		public virtual int FrequencyBand
		{
			get
			{
				return m_Range.FrequencyBand;
			}
			set
			{
				m_Range.FrequencyBand = value;
			}
		}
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
		public virtual TimeSpan GetTotalTaT()
		{
			return m_Range.GetTotalTaT();
		}
		/// <summary>
		/// Follows the wrapped record's rule: the travel time must be valid and at least two relay
		/// nodes must be present.
		/// </summary>
		public virtual bool Valid
		{
			get
			{
				return m_Range.Valid;
			}
		}

		public int ChannelID
		{
			get
			{
				return m_nChannelID;
			}
			set
			{
				m_nChannelID = value;
			}
		}

		public string Tag
		{
			get
			{
				return m_sUserTag;
			}
			set
			{
				m_sUserTag = string.Copy(value);
			}
		}

		/// <summary>
		/// Exposes the wrapped record's diagnostics, not any stored on this wrapper.
		/// </summary>
		public IDiagnostics Diagnostics
		{
			get
			{
				return (IDiagnostics)m_Range;
			}
		}

        /// <summary>
        /// Places the wrapped range's text first, then depth and temperature, then the base
        /// DataItem fields in their own group.
        /// </summary>
        public override String ToString(CommonTime commonTime)
        {
            return string.Format
            (
                "LBLRange ({0}" +
                ", Depth={1}" +
                ", Temp={2}) " +
                "DataItem=({3})",
                m_Range.ToString(commonTime),
                m_Depth,
                m_Temperature,
                base.ToString(commonTime)
            );
        }

		/// <summary>
		/// In both CSV forms the base columns come first, then the full RangeObs column set (which
		/// starts with its own "RangeObs" tag), then Depth and Temperature as the last two columns.
		/// </summary>
		public override String ToString(String type, CommonTime commonTime)
		{
			string str = "";
			if (type == "csvheader")
			{
				str = string.Format("LBLRangeObs," + "{0}," + "{1}" + ",Depth,Temperature",
											 base.ToString("csvheader", commonTime),
											 m_Range.ToString("csvheader", commonTime));
			}
			else if (type == "csv")
			{
				str = string.Format("LBLRangeObs" + "," + "{0}" + "," + "{1}" + ",{2},{3}",
											 base.ToString("csv", commonTime),
											 m_Range.ToString("csv", commonTime),
											 m_Depth, m_Temperature);
			}
			else
			{
				str = ToString(commonTime);
			}
			return str;
		}

		public InstrumentTime TimeOfTransmission
		{
			get
			{
				return m_Range.TimeOfTransmission;
			}
			set
			{
				m_Range.TimeOfTransmission = value;
			}
		}

		public IBeaconVectorObs BeaconVectorObs
		{
			get
			{
				return m_Range.BeaconVectorObs;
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
				return m_Range.SurfaceSV;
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
				return m_Range.ColumnSV;
			}
			set
			{
				m_Range.ColumnSV = value;
			}
		}



		private int m_nEventID;
		private RangeObs m_Range;
		private double m_Depth;
        private double m_Temperature;

		/// <summary>
		/// Stays int.MinValue until set, and is independent of the wrapped record's ChannelID.
		/// </summary>
		private int m_nChannelID = int.MinValue;

		private string m_sUserTag = string.Empty;
    }
}
