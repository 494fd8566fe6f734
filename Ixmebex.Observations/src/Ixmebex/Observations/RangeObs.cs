/*
 * Holds one acoustic travel-time measurement as a serializable data item, together with the relay
 * nodes the signal passed through, signal quality figures, link diagnostics, surface and column
 * sound speeds and an optional beacon direction fix. The constructors fill the fields in one step
 * and collect up to four relay nodes into a single list. The properties then read and write those
 * fields. Setting a diagnostic value also recomputes its matching status. Two ToString overloads
 * render the same data as readable text, as a CSV header or as a CSV row, and the header and row
 * must keep the same column order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixmebex.UID;
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
	/// <summary>
	/// The relay list starts empty in every constructor and is never null unless a caller assigns
	/// null through Nodes.
	/// </summary>
	[Serializable()]
	public class RangeObs : DataItem, IRangeObs, IDiagnostics
	{
		/// <summary>
		/// Creates an empty record with a fresh RangeObsUID, no relay nodes and an invalid zero
		/// travel time, so Valid starts false.
		/// </summary>
		public RangeObs() : base(new RangeObsUID())
		{
			m_Doppler = 0.0;
			m_nFrequencyBand = 0;
			m_PulseLength = new TimeSpan(0, 0, 0, 0, 0);
			m_Doppler = 0.0;
			m_SignalNoiseRatio = 0.0;
			m_SignalLevel = 0.0;
			m_NodesArray = new List<INode>();
			m_ValidTravelTime = false;
			m_TravelTime = new TimeSpan(0, 0, 0, 0, 0);
		}
		/// <summary>
		/// Creates a record with no relay nodes, so Valid stays false until at least two nodes are
		/// added through Nodes.
		/// </summary>
		public RangeObs(TimeSpan traveltime, Boolean valid, double signallevel, double snr,
						double doppler, TimeSpan pulselength, int nEventID = 0) : base(new Ixmebex.UID.RangeObsUID())
		{
			m_TravelTime = traveltime;
			m_ValidTravelTime = valid;
			m_NodesArray = new List<INode>();
			m_SignalLevel = signallevel;
			m_SignalNoiseRatio = snr;
			m_Doppler = doppler;
			m_PulseLength = pulselength;
			m_nEventID = nEventID;
		}
		/// <summary>
		/// Adds both relay nodes without any null check, so the list always holds exactly two
		/// entries in argument order, with each turnaround time paired to its device.
		/// </summary>
		public RangeObs(TimeSpan traveltime, Boolean valid, double signallevel, double snr, double doppler,
						TimeSpan pulselength, DeviceUID node1, TimeSpan tat1,
						DeviceUID node2, TimeSpan tat2, int nEventID = 0) : base(new Ixmebex.UID.RangeObsUID())
		{
			m_TravelTime = traveltime;
			m_ValidTravelTime = valid;
			m_NodesArray = new List<INode>();
            m_NodesArray.Add(new Node(tat1, node1));
            m_NodesArray.Add(new Node(tat2, node2));
			m_SignalLevel = signallevel;
			m_SignalNoiseRatio = snr;
			m_Doppler = doppler;
			m_PulseLength = pulselength;
			m_nEventID = nEventID;
		}

        public RangeObs(TimeSpan traveltime, Boolean valid, double signallevel, double snr, double doppler,
                        TimeSpan pulselength, DeviceUID node1, TimeSpan tat1,
                        DeviceUID node2, TimeSpan tat2,
                        DeviceUID node3, TimeSpan tat3, int nEventID = 0) : base(new Ixmebex.UID.RangeObsUID())
        {
            m_TravelTime = traveltime;
            m_ValidTravelTime = valid;
            m_NodesArray = new List<INode>();
            m_NodesArray.Add(new Node(tat1, node1));
            m_NodesArray.Add(new Node(tat2, node2));
            m_NodesArray.Add(new Node(tat3, node3));
            m_SignalLevel = signallevel;
            m_SignalNoiseRatio = snr;
            m_Doppler = doppler;
            m_PulseLength = pulselength;
            m_nEventID = nEventID;
        }

        /// <summary>
        /// Each relay node is added only when its device is non-null, so passing null for node3 and
        /// node4 gives a two-node list. Node numbering in the output is by list position, not by
        /// argument slot.
        /// </summary>
        public RangeObs
            (
                TimeSpan traveltime,
                Boolean valid,
                double signallevel,
                double snr,
                double doppler,
                TimeSpan pulselength,
                DeviceUID node1,
                TimeSpan tat1,
                DeviceUID node2,
                TimeSpan tat2,
                DeviceUID node3,
                TimeSpan tat3,
                DeviceUID node4,
                TimeSpan tat4,
                int nEventID
            )
            : base(new Ixmebex.UID.RangeObsUID())
		{
			m_TravelTime = traveltime;
			m_ValidTravelTime = valid;
			m_NodesArray = new List<INode>();
			if (node1 != null && node1 != null)
			{
                m_NodesArray.Add(new Node(tat1, node1));
			}
			if (node2 != null && node2 != null)
			{
                m_NodesArray.Add(new Node(tat2, node2));
			}
			if (node3 != null && node3 != null)
			{
                m_NodesArray.Add(new Node(tat3, node3));
			}
			if (node4 != null && node4 != null)
			{
                m_NodesArray.Add(new Node(tat4, node4));
			}
			m_SignalLevel = signallevel;
			m_SignalNoiseRatio = snr;
			m_Doppler = doppler;
			m_PulseLength = pulselength;
			m_nEventID = nEventID;
		}

		/// <summary>
		/// This full form keeps the identity and timestamp given to the base DataItem and attaches
		/// Tx and Rx association UIDs to each non-null relay node.
		/// </summary>
		public RangeObs(RangeObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID,
						InstrumentTime timestamp, TimeSpan traveltime, Boolean valid, double signallevel, double snr, int xc,
						double doppler, TimeSpan pulselength, TimeSpan rangeSD,
                        DeviceUID node1, TimeSpan tat1, AssociationUID TxAssocUID1, AssociationUID RxAssocUID1,
                        DeviceUID node2, TimeSpan tat2, AssociationUID TxAssocUID2, AssociationUID RxAssocUID2,
                        DeviceUID node3, TimeSpan tat3, AssociationUID TxAssocUID3, AssociationUID RxAssocUID3,
                        DeviceUID node4, TimeSpan tat4, AssociationUID TxAssocUID4, AssociationUID RxAssocUID4,
                        int nEventID) : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
		{
			m_TravelTime = traveltime;
			m_ValidTravelTime = valid;
			m_NodesArray = new List<INode>();
			if (node1 != null && node1 != null)
			{
				m_NodesArray.Add(new Node(tat1, node1, TxAssocUID1, RxAssocUID1));
			}
			if (node2 != null && node2 != null)
			{
				m_NodesArray.Add(new Node(tat2, node2, TxAssocUID2, RxAssocUID2));
			}
			if (node3 != null && node3 != null)
			{
				m_NodesArray.Add(new Node(tat3, node3, TxAssocUID3, RxAssocUID3));
			}
			if (node4 != null && node4 != null)
			{
				m_NodesArray.Add(new Node(tat4, node4, TxAssocUID4, RxAssocUID4));
			}
			m_SignalLevel = signallevel;
			m_SignalNoiseRatio = snr;
			m_Doppler = doppler;
			m_PulseLength = pulselength;
			m_RangeSD = rangeSD;
			m_nEventID = nEventID;

			// Assigned through the property rather than the diagnostics field so that the
			// cross-correlation status is derived from xc at once.
			CrossCorrelationValue = xc;
		}

		/// <summary>
		/// Same as the full form above, but it takes no cross-correlation value, so those
		/// diagnostics keep their defaults from AcousticDiagnostics.
		/// </summary>
		public RangeObs(RangeObsUID ObsUID, BaseUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID,
						InstrumentTime timestamp, TimeSpan traveltime, Boolean valid, double signallevel, double snr,
						double doppler, TimeSpan pulselength, TimeSpan rangeSD,
                        DeviceUID node1, TimeSpan tat1, AssociationUID TxAssocUID1, AssociationUID RxAssocUID1,
                        DeviceUID node2, TimeSpan tat2, AssociationUID TxAssocUID2, AssociationUID RxAssocUID2,
                        DeviceUID node3, TimeSpan tat3, AssociationUID TxAssocUID3, AssociationUID RxAssocUID3,
                        DeviceUID node4, TimeSpan tat4, AssociationUID TxAssocUID4, AssociationUID RxAssocUID4,
                        int nEventID) : base(ObsUID, SrcUID, ParentUID, AssocUID, timestamp)
		{
			m_TravelTime = traveltime;
			m_ValidTravelTime = valid;
			m_NodesArray = new List<INode>();
            if (node1 != null && node1 != null)
            {
                m_NodesArray.Add(new Node(tat1, node1, TxAssocUID1, RxAssocUID1));
            }
            if (node2 != null && node2 != null)
            {
                m_NodesArray.Add(new Node(tat2, node2, TxAssocUID2, RxAssocUID2));
            }
            if (node3 != null && node3 != null)
            {
                m_NodesArray.Add(new Node(tat3, node3, TxAssocUID3, RxAssocUID3));
            }
            if (node4 != null && node4 != null)
            {
                m_NodesArray.Add(new Node(tat4, node4, TxAssocUID4, RxAssocUID4));
            }
			m_SignalLevel = signallevel;
			m_SignalNoiseRatio = snr;
			m_Doppler = doppler;
			m_PulseLength = pulselength;
			m_RangeSD = rangeSD;
			m_nEventID = nEventID;
		}


        /// <summary>
        /// timestamp of when transmission occurs
        /// </summary>
		public InstrumentTime TimeOfTransmission
		{
			get
			{
				return m_TransmitTime;
			}
			set
			{
				m_TransmitTime = value;
			}
		}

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

		public virtual TimeSpan TravelTime
		{
			get
			{
				return m_TravelTime;
			}
			set
			{
				m_TravelTime = value;
			}
		}
		public virtual Boolean TravelTimeValid
		{
			get
			{
				return m_ValidTravelTime;
			}
			set
			{
				m_ValidTravelTime = value;
			}
		}
		public virtual double SignalLevel
		{
			get
			{
				return m_SignalLevel;
			}
			set
			{
				m_SignalLevel = value;
			}
		}
		public virtual double SignalNoiseRatio
		{
			get
			{
				return m_SignalNoiseRatio;
			}
			set
			{
				m_SignalNoiseRatio = value;
			}
		}
		public virtual int FrequencyBand
		{
			get
			{
				return m_nFrequencyBand;
			}
			set
			{
				m_nFrequencyBand = value;
			}
		}

		public virtual double Doppler
		{
			get
			{
				return m_Doppler;
			}
			set
			{
				m_Doppler = value;
			}
		}
		public virtual TimeSpan RangeSD
		{
			get
			{
				return m_RangeSD;
			}
			set
			{
				m_RangeSD = value;
			}
		}
		public virtual TimeSpan PulseLength
		{
			get
			{
				return m_PulseLength;
			}
			set
			{
				m_PulseLength = value;
			}
		}
		public virtual List<INode> Nodes
		{
			get
			{
				return m_NodesArray;
			}
			set
			{
				m_NodesArray = value;
			}
		}

		/// <summary>
		/// True only when the travel time is flagged valid and at least two relay nodes are
		/// present; one node or an empty list makes it false.
		/// </summary>
		public virtual bool Valid
		{
			get
			{
				return m_ValidTravelTime && (m_NodesArray.Count >= 2);
			}
		}

		/// <summary>
		/// Each diagnostic value setter stores the raw value and then recomputes the matching
		/// status through DiagnosticUtils. The status properties below are therefore read-only and
		/// change only through these setters.
		/// </summary>
		public int CrossCorrelationValue
		{
			get
			{
				return m_AcousticDiagnostics.CrossCorrelationValue;
			}
			set
			{
				m_AcousticDiagnostics.CrossCorrelationValue = value;
				m_AcousticDiagnostics.CrossCorrelationStatus = DiagnosticUtils.GetCrossCorrelationStatusfromValue(m_AcousticDiagnostics.CrossCorrelationValue);
			}
		}
		public int AmplitudeValue
		{
			get
			{
				return m_AcousticDiagnostics.AmplitudeValue;
			}
			set
			{
				m_AcousticDiagnostics.AmplitudeValue = value;
				m_AcousticDiagnostics.AmplitudeStatus = DiagnosticUtils.GetAmplitudeStatusfromValue(m_AcousticDiagnostics.AmplitudeValue);
			}
		}
		/// <summary>
		/// This value and its status live in the diagnostics object and are separate from the
		/// SignalNoiseRatio field.
		/// </summary>
		public double SignalToNoiseValue
		{
			get
			{
				return m_AcousticDiagnostics.SignalToNoiseValue;
			}
			set
			{
				m_AcousticDiagnostics.SignalToNoiseValue = value;
				m_AcousticDiagnostics.SignalToNoiseStatus = DiagnosticUtils.GetSignalToNoiseStatusfromValue(m_AcousticDiagnostics.SignalToNoiseValue);
			}
		}
		public int InterferenceLevelValue
		{
			get
			{
				return m_AcousticDiagnostics.InterferenceLevelValue;
			}
			set
			{
				m_AcousticDiagnostics.InterferenceLevelValue = value;
				m_AcousticDiagnostics.InterferenceLevelStatus = DiagnosticUtils.GetInterferenceLevelStatusfromValue(m_AcousticDiagnostics.InterferenceLevelValue);
			}
		}

		public AcousticLinkStatus CrossCorrelationStatus
		{
			get
			{
				return m_AcousticDiagnostics.CrossCorrelationStatus;
			}
		}
		public AcousticLinkStatus SignalToNoiseStatus
		{
			get
			{
				return m_AcousticDiagnostics.SignalToNoiseStatus;
			}
		}
		public AcousticLinkStatus AmplitudeStatus
		{
			get
			{
				return m_AcousticDiagnostics.AmplitudeStatus;
			}
		}
		public AcousticLinkStatus InterferenceLevelStatus
		{
			get
			{
				return m_AcousticDiagnostics.InterferenceLevelStatus;
			}
		}

		/// <summary>
		/// Stays int.MinValue until a caller sets it.
		/// </summary>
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

		/// <summary>
		/// string.Copy throws on null, so a null tag is rejected rather than stored.
		/// </summary>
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
		/// Returns this record itself, so diagnostic values read through this view are the same
		/// ones the value properties above write.
		/// </summary>
		public IDiagnostics Diagnostics
		{
			get
			{
				return (IDiagnostics)this;
			}
		}

        /// <summary>
        /// Builds the readable form, listing nodes as "Node1: ID=..., TAT=..." numbered from 1 by
        /// list position, with all times given in milliseconds.
        /// </summary>
        public override String ToString(CommonTime commonTime)
        {
            StringBuilder nodes = new StringBuilder();
            StringBuilder sbeacon = new StringBuilder();
            string sbeaconvalue = string.Empty;
            for (int i = 0; i < this.m_NodesArray.Count; i++)
            {
                INode node = this.m_NodesArray[i] as INode;
                // Null entries are skipped but still consume a number, so a null in slot 2 gives
                // Node1 followed by Node3.
                if (node != null)
                {
                    string sNode = string.Format("Node{0}: ID={1}, TAT={2}", i + 1, node.NodeID, node.TurnAroundTime.TotalMilliseconds);
                    if (sbeacon.Length == 0)
                    {
                        sbeacon.AppendFormat("{0}", sNode);
                    }
                    else
                    {
                        sbeacon.AppendFormat(", {0}", sNode);
                    }
                }
            }
            // The beacon text carries its own leading comma, so it adds nothing when there is no
            // beacon fix.
            if (m_iBeaconVectorObs != null)
            {
                sbeaconvalue = ", " + m_iBeaconVectorObs.ToString();
            }

            nodes.AppendFormat("Range (" + "TravelTime={0}," + "validity={1}, " + "Nodes({2}), " + "SignalLevel={3}, " + "SNR={4}, " + "Doppler={5}, " + "Pulse Length={6}, " + "Range SD={7}, " + "XC={8}, " + "dBV={9}, " + "IFL={10}, " + "TimeOfTransmission={11}" + "{12}" + ", SurfaceSV={13}, ColumnSV={14}" + ")", TravelTime.TotalMilliseconds, TravelTimeValid, sbeacon.ToString(), SignalLevel, SignalNoiseRatio, Doppler, PulseLength.TotalMilliseconds, RangeSD.TotalMilliseconds, CrossCorrelationValue.ToString(), AmplitudeValue.ToString(), InterferenceLevelValue.ToString(), TimeOfTransmission.ToString(), sbeaconvalue, this.SurfaceSV, this.ColumnSV);
            return nodes.ToString();
        }

		/// <summary>
		/// Handles "csvheader" for column names and "csv" for values; any other type falls back to
		/// the readable form.
		/// </summary>
		public override String ToString(String type, CommonTime commonTime)
		{
			string str = "";
			string beaconheaders = string.Empty;
			// The beacon columns are built first because the csv branch replaces this string with
			// the beacon's own values or with empty placeholders.
			beaconheaders = string.Format(",BeaconVectorObs," + "XC,dBV,SNR,IFL," + "USBLVectorObs," + "{0}" + ",jx,jy,jz,Valid Jx,Valid Jy,Valid Jz,Frequency,QJSum,nGoodSamples,DirectionSD,SoundVelocity,Calibrated", base.ToString("csvheader", commonTime));

			if (type == "csvheader")
			{
				str = string.Format("RangeObs," + "{0}," + "TravelTime,TravelTimeValid," + "Node1ID,TAT1,Node2ID,TAT2,Node3ID,TAT3,Node4ID,TAT4," + "SignalLevel,SignalNoiseRatio,Doppler,PulseLength,RangeSD," + "CrossCorrelation,DecibelVoltage,InterferenceLevel," + "TimeOfTransmission" +
									   "{1}" + ",SurfaceSV,ColumnSV", base.ToString("csvheader", commonTime), beaconheaders);
			}
			else if (type == "csv")
			{

				StringBuilder str_sb = new StringBuilder();

				// Always writes four node slots of two columns each, so the row width never
				// depends on the node count. With two nodes the result is "id1,t1,id2,t2", then
				// ",," for slot 3 and ",," for slot 4, giving eight fields. With no nodes, "," is
				// followed by three ",," strings, which also gives eight empty fields.
				for (int i = 0; i < 4; i++)
				{
					INode node = null;
					if (i < m_NodesArray.Count)
					{
						node = m_NodesArray[i];
					}
					if (node != null)
					{
						// Node IDs are written as Base64 strings here, while the readable form
						// prints NodeID directly.
						string sNode = string.Format("{0},{1}", node.NodeID.ValueAsBase64String(), node.TurnAroundTime.TotalMilliseconds);
						if (str_sb.Length == 0)
						{
							str_sb.AppendFormat("{0}", sNode);
						}
						else
						{
							str_sb.AppendFormat(",{0}", sNode);
						}
					}
					else
					{
						// The first slot needs only one comma because no earlier field precedes it
						// inside this builder, and every later empty slot needs two.
						str_sb.Append(i == 0 ? "," : ",,");
					}
				}
				if (m_iBeaconVectorObs != null)
				{
					beaconheaders = "," + m_iBeaconVectorObs.ToString("csv", commonTime);
				}
				else
				{
					// Placeholder columns are used so that a record without a beacon fix still
					// lines up with the header.
					beaconheaders = string.Format(",BeaconVectorObs,,,,,USBLVectorObs,,,,,,,,,,,,,,,,,,,,,");
				}
				// Values follow the header order: base fields, travel time in milliseconds,
				// validity, eight node columns, signal figures, diagnostics, transmission time,
				// beacon columns, then SurfaceSV and ColumnSV. Placeholder {13} has no comma
				// before it because beaconheaders already begins with one.
				str = string.Format("RangeObs,{0}" + ",{1},{2}," + "{3}" + ",{4},{5},{6},{7},{8}" + ",{9},{10},{11},{12}" +
									"{13},{14},{15}",
									base.ToString("csv", commonTime),
									TravelTime.TotalMilliseconds,
									TravelTimeValid,
									str_sb.ToString(),
									SignalLevel,
									SignalNoiseRatio,
									Doppler,
									PulseLength.TotalMilliseconds,
									RangeSD.TotalMilliseconds,

									CrossCorrelationValue,
									AmplitudeValue,
									InterferenceLevelValue,
									TimeOfTransmission.ToString(),
									beaconheaders,
									this.SurfaceSV, this.ColumnSV);
			}
			else
			{
				str = ToString(commonTime);
			}
			return str;
		}

		/// <summary>
		/// Adds up the turnaround times of all relay nodes; an empty list gives TimeSpan.Zero. For
		/// example, nodes with 3 ms and 5 ms give 8 ms.
		/// </summary>
		public TimeSpan GetTotalTaT()
		{
			TimeSpan tsTotal = TimeSpan.Zero;
			foreach (INode node in Nodes)
			{
				tsTotal += node.TurnAroundTime;
			}
			return tsTotal;
		}

		public IBeaconVectorObs BeaconVectorObs
		{
			get
			{
				return m_iBeaconVectorObs;
			}
			set
			{
				m_iBeaconVectorObs = value;
			}
		}

		/// <summary>
		/// These speeds are not set by any constructor, so they remain 0.0 until assigned.
		/// </summary>
		public double SurfaceSV { get; set; }

		public double ColumnSV { get; set; }



        private TimeSpan m_TravelTime;
        private bool m_ValidTravelTime;
		/// <summary>
		/// Collection of INode
		/// </summary>
		private List<INode> m_NodesArray;
		private double m_SignalLevel;
		private double m_SignalNoiseRatio;
		private double m_Doppler;
		private TimeSpan m_PulseLength;
		private int m_nEventID;


		private int m_nChannelID = int.MinValue;

		/// <summary>
		/// Stays at InstrumentTime.MinValue until TimeOfTransmission is set.
		/// </summary>
		private InstrumentTime m_TransmitTime = InstrumentTime.MinValue;
		/// <summary>
		/// Only the two full constructors replace this 1 ms default.
		/// </summary>
		private TimeSpan m_RangeSD = TimeSpan.FromMilliseconds(1.0);
		private AcousticDiagnostics m_AcousticDiagnostics = new AcousticDiagnostics();
		private IBeaconVectorObs m_iBeaconVectorObs;
		private string m_sUserTag = string.Empty;
		private int m_nFrequencyBand;
	}
}
