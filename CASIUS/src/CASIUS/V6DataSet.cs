/*
 * Holds the raw acoustic and position records of one imported set, saves and restores them as XML,
 * and derives the general records used for display. The two raw lists are only read by
 * ExtractAcousticData and ExtractPositionData. Each of those methods clears its output first and
 * rebuilds it, so it can be rerun after settings change. Split moves everything before the first
 * large time gap into a new set, and the importer calls it until it returns false.
 */
using Ixmebex.Utilities;
using System;
using System.Xml;

namespace CASIUS
{
	/// <summary>
	/// The data set created by the V6 importer
	/// </summary>
	public class V6DataSet : DataSet
	{
		#region Private members
		/// <summary>
		/// ExtractPositionData and Split both assume these lists are in ascending time order.
		/// </summary>
		private OrderedArrayList m_V6AcousticData;
		private OrderedArrayList m_V6PositionData;
		#endregion
		#region Constructor
		/// <summary>
		/// Constructs an empty DataSet.  Holder for raw data.
		/// </summary>
		public V6DataSet()
		{
			m_V6AcousticData = new OrderedArrayList();
			m_V6PositionData = new OrderedArrayList();
		}
		#endregion
		#region Serialization constructor
		/// <summary>
		/// Constructs from an XML document
		/// </summary>
		/// <param name="element">The element containing data</param>
		/// <param name="document">The document</param>
		public V6DataSet(XmlElement element, XmlDocument document) : base(element, document)
		{
			XmlNodeList data = element.ChildNodes;
			foreach (XmlElement elementChild in data)
			{
				if (elementChild.Name.Equals("AcousticData"))
				{
					XmlNodeList children = elementChild.ChildNodes;
					// A fresh list is made for each AcousticData element, so if the XML holds two
					// of them only the last one's records remain.
					m_V6AcousticData = new CASIUS.OrderedArrayList();
					foreach (XmlElement child in children)
					{
						if (child.Name.Equals("AcousticRecord"))
						{
							V6AcousticRecord record = new V6AcousticRecord(child, document);
							// We now dont add records with NaN attitude values
							// Happens occasionally when link drops out.
							// Originally this happened only if we stopped collecting during a
							// dive, as the last record did not have any attitude values.
							if(!double.IsNaN(record.Pitch) && !double.IsNaN(record.Roll) && !double.IsNaN(record.Heading))
								AddV6AcousticRecord(record);
						}
					}
				}

				if (elementChild.Name.Equals("PositionData"))
				{
					XmlNodeList children = elementChild.ChildNodes;
					m_V6PositionData = new CASIUS.OrderedArrayList();
					foreach (XmlElement child in children)
					{
						if (child.Name.Equals("PositionRecord"))
						{
							V6PositionRecord record = new V6PositionRecord(child, document);
							AddV6PositionRecord(record);
						}
					}
				}
			}
		}
		#endregion
		#region Acoustic data extraction
		/// <summary>
		///  Extract App database records suitable for display (and exporting)
		///  from imported records.
		/// </summary>
		public override void ExtractAcousticData(Settings settings)
		{	//m_V6AcousticData - Using the V6 data, original not modifiable
			ClearAcousticData();	//Wipe everything that was there first.
			// A selected index of -1 means nothing is chosen. The check runs after clearing, so a
			// failed call leaves no acoustic output.
			if(settings.TransceiverIndex == -1)
				throw new CasiusException("Please select a Transceiver from the Settings Tab");
			if(settings.BeaconIndex == -1)
				throw new CasiusException("Please select a Beacon from the Settings Tab");

			// DGPS_Lag is in seconds: times 1000 gives milliseconds and times 10000 gives ticks,
			// so 0.5 becomes 5,000,000 ticks added to each record time.
			TimeSpan lag = double.IsNaN(settings.DGPS_Lag) ? new TimeSpan(0) : new TimeSpan((long)(settings.DGPS_Lag*1000*10000));
			double xTransceiver = 0, yTransceiver = 0, zTransceiver = 0;
			double xShip = 0, yShip = 0, zShip = 0;
			foreach (V6AcousticRecord record in m_V6AcousticData)
			{
				// Records whose node1 is Int32.MinValue came from lines listing only beacon and
				// receiver, so they match any transceiver. node2 and node3 must still equal the
				// chosen beacon and transceiver.
				if(record.node1 == settings.TransceiverIndex || record.node1 == System.Int32.MinValue)
				{
					if ((record.node2 == settings.BeaconIndex) &&
						(record.node3 == settings.TransceiverIndex) && 
						!double.IsNaN(record.L) && !double.IsNaN(record.M) && !double.IsNaN(record.QbSum))
					{
						DateTime time = record.Time + lag;

						double travelDistancePerHalf;
						double turnaroundTime = settings.TurnaroundTime;
						// Two-node records divide by 1000 and three-node records by 2000. With
						// velocity 1500, travel time 1002 and turnaround 2, the range is 1500 on
						// the first path and 750 on the second.
						if(record.node1 == Int32.MinValue)
							travelDistancePerHalf = settings.SoundVelocityDuringCollection * (record.TravelTime - turnaroundTime) / 1000.0;
						else
							travelDistancePerHalf = settings.SoundVelocityDuringCollection * (record.TravelTime - turnaroundTime) / 2000.0;

						double l = record.L;
						double m = record.M;
						// l and m are direction cosines, and n completes a unit vector with a
						// negative third component: l 0.6 and m 0 give n -0.8. When l²+m² reaches
						// 1, n is set to 0 and no negative square root is taken.
						double n = Math.Pow(l, 2.0) + Math.Pow(m, 2.0);
						if(n >= 1.0)
							n = 0.0;
						else
							n = -1.0 * Math.Sqrt(1.0 - n);

						// The negated pitch and roll are applied first with zero heading. The
						// transceiver-to-ship corrections are applied next, and the result is
						// scaled by the range to give the x, y and z offsets.
						GARLATIXUtils.PitchRollHeading(-record.Pitch, -record.Roll, 0.0, l, m, n, true,
							out xTransceiver, out yTransceiver, out zTransceiver);
						GARLATIXUtils.PitchRollHeading(settings.TransceiverToShipPitchCorrection,
							settings.TransceiverToShipRollCorrection,
							settings.TransceiverToShipHeadingCorrection,
							xTransceiver, yTransceiver, zTransceiver, false,
							out xShip, out yShip, out zShip);
						// The floor keeps the error term at or above about 0.0035 times the range.
						// Range 750 and QbSum 0.0001 give 0.5*750*0.01 = 3.75.
						double qbsum = Math.Max(record.QbSum, 5e-05);
						GeneralAcousticRecord data = new GeneralAcousticRecord(time, travelDistancePerHalf,
							xShip * travelDistancePerHalf, yShip * travelDistancePerHalf, zShip * travelDistancePerHalf,
							record.Pitch, record.Roll, record.Heading,
							0.5 * travelDistancePerHalf * Math.Sqrt(qbsum));
						AddGeneralAcousticRecord(data);
					}
				}
			}
		}
		#endregion
		#region Overridden methods

		/// <summary>
		/// Implementation of the main serialization method
		/// </summary>
		/// <param name="element">The element to export to</param>
		/// <param name="document">The document on which we are operating</param>
		public override void ExportIt(XmlElement element, XmlDocument document)
		{
			// DataSet Element
			XmlElement elementDataSet = document.CreateElement("DataSet");
			// The base class writes its content into this element before the record lists are
			// appended. The child names must match the ones the XML constructor reads.
			XmlAttribute elementDataSetAttributeType = document.CreateAttribute("Type");
			elementDataSetAttributeType.InnerText = "V6";
			elementDataSet.SetAttributeNode(elementDataSetAttributeType);
			base.ExportIt(elementDataSet, document);

			// Acoustic Data Element
			XmlElement elementAcousticData = document.CreateElement("AcousticData");
			foreach (V6AcousticRecord ar in m_V6AcousticData)
			{
				ar.ExportIt(elementAcousticData, document);
			}
			elementDataSet.AppendChild(elementAcousticData);

			// Position Data Element
			XmlElement elementPositionData = document.CreateElement("PositionData");
			foreach (V6PositionRecord pr in m_V6PositionData)
			{
				pr.ExportIt(elementPositionData, document);
			}
			elementDataSet.AppendChild(elementPositionData);

			element.AppendChild(elementDataSet);
		}

		/// <summary>
		///  Extract the Position data and convert to a list of Nav positions.
		///  Interpolates between GPS positions to an acoustic timed position.
		/// </summary>
		public override void ExtractPositionData(Settings settings)
		{
			ClearPositionData();
			int nAcoustic = 0;
			int nPosition = 0;

			TimeSpan lag = new TimeSpan(0);
			double dgpsLag = settings.DGPS_Lag;
			TimeSpan maxInterpolate = new TimeSpan(0, 2, 0);

			if(!double.IsNaN(dgpsLag))
				lag = new TimeSpan((long)(dgpsLag * 1000 * 10000));

			// This is a merge walk. If the lagged acoustic time is not after the later position of
			// the current pair, that acoustic record is handled; otherwise the pair advances.
			// Every acoustic record is visited whatever its nodes, and a NaN lag counts as zero.
			while (nAcoustic < m_V6AcousticData.Count && nPosition + 1 < m_V6PositionData.Count)
			{
				V6AcousticRecord recordAcoustic = m_V6AcousticData[nAcoustic] as V6AcousticRecord;
				V6PositionRecord recordPosition0 = m_V6PositionData[nPosition] as V6PositionRecord;
				V6PositionRecord recordPosition1 = m_V6PositionData[nPosition + 1] as V6PositionRecord;
				DateTime acousticTime = recordAcoustic.Time + lag;

				if (acousticTime <= recordPosition1.Time)
				{
					//The record is before the second position
					if(acousticTime >= recordPosition0.Time)
					{
						//The record is after the first position
						TimeSpan span = recordPosition1.Time - recordPosition0.Time;
						//Make sure the times arent' too far apart.
						if(span < maxInterpolate)
						{
							// Positions at 10:00:00 and 10:00:10 with an acoustic time of 10:00:04
							// give 0.4, so E is E0 plus 0.4 of the change.
							double percent =
								(acousticTime - recordPosition0.Time).TotalSeconds /
								(recordPosition1.Time - recordPosition0.Time).TotalSeconds;

							double E = recordPosition0.E + percent * (recordPosition1.E - recordPosition0.E);
							double N = recordPosition0.N + percent * (recordPosition1.N - recordPosition0.N);

							GeneralPositionRecord record = new GeneralPositionRecord(acousticTime, E, N);
							AddGeneralPositionRecord(record);
							m_pos_E_limits.Check(E);
							m_pos_N_limits.Check(N);
						}
					}
					// The record is consumed even when no position is made. Records before the
					// first position, or in a gap of two minutes or more, get no position.
					nAcoustic++;
				}
				else
					nPosition++;
			}
		}
		#endregion
		#region Public methods
		public void AddV6AcousticRecord(V6AcousticRecord ar)
		{
			// Every path that fills the raw lists goes through these adders, including the XML
			// constructor, the importer and Split.
			m_V6AcousticData.Insert(ar);
		}
		public void AddV6PositionRecord(V6PositionRecord pr)
		{
			m_V6PositionData.Insert(pr);
		}
		/// <summary>
		///  Split the data set into two parts if the data in the set is
		///  separated by more than the given time span.
		///  This can occur because data syncing across the telemetry chain
		///  is padded with an accelerating pad, which has 0 attitudes and
		///  Invalid positions.  This can be removed, so the data is next to each other.
		/// </summary>
		/// <param name="newdata">The new dataset to spit out</param>
		/// <param name="SplitTimeDifference">The time at which to split the data.</param>
		/// <returns></returns>
		public bool Split(out V6DataSet newdata, TimeSpan SplitTimeDifference)
		{
			newdata = null;
			// Fewer than two acoustic records cannot hold a gap, so newdata stays null.
			if(m_V6AcousticData.Count < 2)
				return false;

			bool bSplit = false;

			V6AcousticRecord a1 = m_V6AcousticData[0] as V6AcousticRecord;
			V6AcousticRecord a2;
			for(int n1 = 1; n1 < m_V6AcousticData.Count; n1++)
			{
				a2 = m_V6AcousticData[n1] as V6AcousticRecord;
				// a1 advances only while gaps stay under the threshold, so the loop stops at the
				// first gap at or above it.
				if(a2.Time - a1.Time < SplitTimeDifference)
					a1 = a2;
				else
				{
					bSplit = true;
					// The new set ends at the last record before the gap. This set now starts at
					// the first record after it and keeps its end time.
					newdata = new V6DataSet();
					newdata.m_sVesselName = m_sVesselName;
					newdata.m_sUnits = m_sUnits;
					newdata.m_fileinfo.StartTime = m_fileinfo.StartTime;
					newdata.m_fileinfo.EndTime = a1.Time;
					newdata.m_fileinfo.FileName = this.m_fileinfo.FileName;

					m_fileinfo.StartTime = a2.Time;

					// Removing index 0 n1 times moves exactly the records before the gap. Records
					// at 10:00, 10:01 and 10:10 with a three-minute threshold move the first two.
					for(int n2 = 0; n2 < n1; n2++)
					{
						newdata.AddV6AcousticRecord(m_V6AcousticData[0] as V6AcousticRecord);
						m_V6AcousticData.RemoveAt(0);
						newdata.m_fileinfo.AcousticCount++;
						m_fileinfo.AcousticCount--;
					}
					// Positions are split at the middle of the gap, so in that example those at or
					// before 10:05:30 move.
					TimeSpan half = new TimeSpan((a2.Time - a1.Time).Ticks / 2);
					DateTime midpoint = a1.Time + half;

					while(m_V6PositionData.Count > 0)
					{
						V6PositionRecord p = m_V6PositionData[0] as V6PositionRecord;
						if(p.Time > midpoint)
							break;

						newdata.AddV6PositionRecord(p);
						m_V6PositionData.RemoveAt(0);
						newdata.m_fileinfo.PositionCount++;
						m_fileinfo.PositionCount--;
					}
					break;
				}
			}
			return bSplit;
		}
		#endregion
	}
}
