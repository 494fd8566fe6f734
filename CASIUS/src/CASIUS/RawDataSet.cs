/*
 * Keeps the acoustic and position records of one survey span exactly as read, with no lag applied,
 * and builds lag-corrected records from them on demand. The importer fills the two time-ordered
 * lists and calls Split repeatedly to cut the span at long gaps; the XML constructor and ExportIt
 * save and reload the same lists. ExtractAcousticData and ExtractPositionData each clear their
 * previous output and rebuild it from the raw lists, so they can be rerun whenever the lag or
 * sound velocity changes.
 */
using System;
using System.Xml;
using System.Collections;

namespace CASIUS
{
	/// <summary>
	/// A RawDataSet holds acoustic and position data with no timing fix (ie. no LAG).
	/// </summary>
	public class RawDataSet : DataSet
	{
		/// <summary>Holds the acoustic data</summary>
		private OrderedArrayList m_RawAcousticData;
		/// <summary>Holds the position data</summary>
		private OrderedArrayList m_RawPositionData;
		/// <summary>
		/// Constructor - Initialises some member data.
		/// </summary>
		public RawDataSet() : base()
		{
			m_RawAcousticData = new OrderedArrayList();
			m_RawPositionData = new OrderedArrayList();
                                                                                                        
			// Mainly for debug purposes.
			m_fileinfo.FileName = "n/a"; 
		}
		public RawDataSet(XmlElement element, XmlDocument document) : base(element, document)
		{
			// Mainly for debug purposes.
			m_fileinfo.FileName = "n/a";
			foreach(XmlElement child in element.ChildNodes) 
			{ 
				if(child.Name.Equals("AcousticData"))
				{
					XmlNodeList grandchildren = child.ChildNodes;
					// Create a new instance of the ArrayList...
					m_RawAcousticData = new OrderedArrayList();
					// Add the records.
					foreach(XmlElement grandchild in grandchildren) 
					{ 
						if(grandchild.Name.Equals("AcousticRecord"))
						{
							RawAcousticRecord ar = new RawAcousticRecord(grandchild, document);
							// The useful acoustic data all have all their attitude records in them..
							// This also causes NaN to get filtered out as .NaN != .NaN.
							if(!double.IsNaN(ar.Pitch) &&
							   !double.IsNaN(ar.Roll) &&
							   !double.IsNaN(ar.Heading))
							{
								// Because of this filter, a reloaded data set can hold fewer
								// acoustic records than the one that was exported.
								AddRawAcousticRecord(ar);
							}
						}
					}
				}
				if(child.Name.Equals("PositionData"))
				{
					XmlNodeList grandchildren = child.ChildNodes;
					// Create a new instance of the ArrayList...
					m_RawPositionData = new OrderedArrayList();
					// Add the records.
					foreach(XmlElement grandchild in grandchildren) 
					{ 
						if(grandchild.Name.Equals("PositionRecord"))
						{
							RawPositionRecord pr = new RawPositionRecord(grandchild, document);
							AddRawPositionRecord(pr); 
						}
					}
				}
			}
		}

		#region Overriden functions

		/// <summary>
		/// Turns each raw acoustic record for the selected transceiver and beacon into a
		/// GeneralAcousticRecord with the lag-shifted time, the range, the range split into three
		/// components, the attitude and a value scaled from range and QbSum. Other node
		/// combinations, and records with NaN in L, M or QbSum, produce nothing.
		/// </summary>
		public override void ExtractAcousticData(Settings settings)
		{
			ClearAcousticData();
			
			// Sanity checks..
			if(settings.TransceiverIndex == -1)
			{
				throw new CasiusException("Please select a Transceiver from the Settings Tab");
			}
			if(settings.BeaconIndex == -1)
			{
				throw new CasiusException("Please select a Beacon from the Settings Tab");
			}
			
			// DGPS_Lag is multiplied by 1000 and then by 10000 ticks per millisecond, so it is
			// taken in seconds: 0.25 gives 2,500,000 ticks.
			TimeSpan LagApplied = double.IsNaN(settings.DGPS_Lag) ? TimeSpan.Zero : new TimeSpan((long)(settings.DGPS_Lag * 1000.0 * 10000.0));
			foreach(RawAcousticRecord ar in m_RawAcousticData)
			{
				// Apply the lag
				System.DateTime NewTime = ar.Time + LagApplied;
				double dRange;
				// Range is sound velocity times (travel time minus turnaround) over a divisor:
				// 1000 when node1 is int.MinValue, 2000 otherwise. With velocity 1500, travel time
				// 1000 and turnaround 0, this gives 1500 or 750. A travel time below the
				// turnaround gives a negative range.
				if(ar.node1 == int.MinValue)
				{
					dRange = (settings.SoundVelocityDuringCollection * (ar.TravelTime - settings.TurnaroundTime)) / 1000.0; 
				}
				else
				{
					dRange = (settings.SoundVelocityDuringCollection * (ar.TravelTime - settings.TurnaroundTime)) / 2000.0; 
				}

				if((ar.node1 == settings.TransceiverIndex) || (ar.node1 == int.MinValue))
				{
					// Not interested in other transceivers being rerouted through here...
					// Exclude NaNs
					if((ar.node2 == settings.BeaconIndex) && (ar.node3 == settings.TransceiverIndex) &&
					   !double.IsNaN(ar.L) && !double.IsNaN(ar.M) && !double.IsNaN(ar.QbSum))
					{
						 // If (L^2 + M^2) > 1, L and M cannot tell us what Z is.....
						double dL = ar.L;
						double dM = ar.M;
						// The third component makes (L, M, z) a unit vector pointing down: L = 0.6
						// and M = 0 give z = -0.8. When L squared plus M squared reaches 1 there
						// is no real root, so z becomes 0 and the vector is no longer of unit
						// length.
						double dPartOfZ = dL * dL + dM * dM;
						if(dPartOfZ >= 1.0)
						{
							dPartOfZ = 0.0;
						}
						else
						{
							dPartOfZ = -1.0 * Math.Sqrt(1.0 - dPartOfZ);
						}
						// QbSum has some bad data - mostly 0. Simulation
						// runs show that 1.0e-9 is the bottom limit, so this gives a good minmum
						double MinmumQb  = 0.00005;
						// The clamp keeps the last constructor argument above zero: with range 100
						// and a stored QbSum of 0, it becomes 0.5 * 100 * sqrt(0.00005), about
						// 0.354.
						double dQbSum = Math.Max(ar.QbSum, MinmumQb);

						GeneralAcousticRecord gar = new GeneralAcousticRecord(NewTime, dRange, dL*dRange, dM*dRange, 
							dPartOfZ*dRange, ar.Pitch, ar.Roll, ar.Heading, 0.5 * dRange * Math.Sqrt(dQbSum));

						AddGeneralAcousticRecord(gar);

					}
				}
			}
		}

		public override void ExportIt(XmlElement element, XmlDocument document)
		{
			XmlElement child = document.CreateElement("DataSet");
			XmlAttribute DataType = document.CreateAttribute("Type");
			DataType.InnerText = "Raw";
			child.SetAttributeNode(DataType);
			base.ExportIt(child, document);
			
			XmlElement acousticchild = document.CreateElement("AcousticData");
			foreach(RawAcousticRecord ar in m_RawAcousticData)
			{
				ar.ExportIt(acousticchild, document);
			}
			child.AppendChild(acousticchild);

			XmlElement positionchild = document.CreateElement("PositionData");
			foreach(RawPositionRecord pr in m_RawPositionData)
			{
				pr.ExportIt(positionchild, document);
			}
			
			child.AppendChild(positionchild);
			element.AppendChild(child);
		}
		/// <summary>
		/// A routine to apply a temporal lag to the raw acoustic records (time of 
		/// each acoustic record is shifted by an amount proportionate to Settings.DGPS_Lag) 
		/// and then match up the records in m_RawPositionData with the shifted
		/// acoustic records. The new positions are post-pended to m_GeneralPositionData 
		/// and the Northings and Eastings limits are checked. Note that this function clears
		/// the old m_GeneralPositionData before building the new one to avoid 
		/// artificially large result sets.
		/// </summary>
		/// <param name="settings">The current settings to use.</param>
		public override void ExtractPositionData(Settings settings)
		{
			ClearPositionData();
			int nRecord = 0;
			int nPosition = 0;

			// The biggest gap betwen position records we are prepared to tolerate.
			TimeSpan maxGap = new TimeSpan(0,2, 0);

			// Apply the lag
			TimeSpan LagApplied = new TimeSpan(0, 0, 0);
			// A NaN lag is treated as zero here.
			if (!double.IsNaN(settings.DGPS_Lag))
			{
				LagApplied = new TimeSpan((long)(settings.DGPS_Lag * 1000.0 * 10000.0));
			}
			// Walks both time-ordered lists once, like a merge. The position pair advances while
			// the lagged acoustic time lies past its later fix; otherwise the acoustic record is
			// consumed, producing output only if it also lies at or after the earlier fix.
			// Acoustic records lagged before the first fix, or after the last, produce nothing.
			while ((nRecord < m_RawAcousticData.Count) && (nPosition + 1 < m_RawPositionData.Count))
			{
				RawAcousticRecord ar = m_RawAcousticData[nRecord] as RawAcousticRecord;
				RawPositionRecord pr1 = m_RawPositionData[nPosition] as RawPositionRecord;
				RawPositionRecord pr2 = m_RawPositionData[nPosition + 1] as RawPositionRecord;
				System.DateTime NewTime = ar.Time + LagApplied;
				if (NewTime > pr2.Time)
				{
					nPosition++;
				}
				else
				{
					// NewTime <= pr2.Time - must now be true
					if (NewTime >= pr1.Time)
					{
						// NewTime >= pr1.time - should be OK..
						// NewTime <= pr2.Time
						// so interpolate
						if ((pr2.Time - pr1.Time) < maxGap)
						{
							// Linear interpolation between the bracketing fixes: fixes at 10:00:00
							// and 10:00:10 with eastings 100 and 200, and a lagged time of
							// 10:00:04, give Fraction 0.4 and easting 140. A pair two minutes or
							// more apart yields nothing, but the acoustic record is still
							// consumed.
							double Fraction = (NewTime - pr1.Time).TotalSeconds/(pr2.Time - pr1.Time).TotalSeconds;
							
							double dE = pr1.E + Fraction * (pr2.E - pr1.E);
							double dN = pr1.N + Fraction * (pr2.N - pr1.N);
							GeneralPositionRecord gpr = new GeneralPositionRecord(NewTime, dE, dN);
							AddGeneralPositionRecord(gpr);
							m_pos_E_limits.Check(dE);
							m_pos_N_limits.Check(dN);
						}
					}
					// Else - NewTime < pr1.Time - should NEVER get here
					// anyway, as incremented nPosition if this was not true in check above.
					// We simply need to proceed to the next record as the time for this one
					// is too old.
					nRecord++;
				}
			}
		}
		#endregion
		#region Other functions needed by the Importer.
		/// <summary>Add an acoustic record to the list of acoustic records</summary>
		/// <param name="ar">The record</param>
		public void AddRawAcousticRecord(RawAcousticRecord ar)
		{
			m_RawAcousticData.Insert(ar);
		}
		/// <summary>Add a position record to the list of position records</summary>
		/// <param name="pr">The record</param>
		public void AddRawPositionRecord(RawPositionRecord pr)
		{
			m_RawPositionData.Insert(pr);
		}

		/// <summary>Split this data set into two if there is a time gap between
		/// any two acoustic records greater than SplitTimeDifference.
		/// </summary>
		/// <param name="newdata">The second half of the split dataset</param>
		/// <param name="SplitTimeDifference">The maximum tolerable time gap between acoustic
		/// records, before we decide to split the dataset</param>
		/// <returns>True if the dataset was split, false if not</returns>
		public bool Split(out RawDataSet newdata, TimeSpan SplitTimeDifference)
		{
			// Handles only the first qualifying gap per call: the records before it move to
			// newdata while this instance keeps the rest, so callers loop until it returns false.
			// Fewer than two acoustic records returns false with newdata null.
			bool bRetVal = false;
			newdata = null;

			if (m_RawAcousticData.Count < 2)
			{
				return bRetVal;
			}
		
			RawAcousticRecord previous = m_RawAcousticData[0] as RawAcousticRecord; 
			int i;
			for (i = 1; i < m_RawAcousticData.Count; i++)
			{
				RawAcousticRecord ar = m_RawAcousticData[i] as RawAcousticRecord;
				// A gap exactly equal to SplitTimeDifference also splits, since only a strictly
				// smaller gap continues the scan.
				if ((ar.Time - previous.Time) < SplitTimeDifference)
				{
					previous = ar;
				}
				else
				{
					// Found a gap greater than SplitTimeDifference
					bRetVal = true;
					newdata = new RawDataSet();
					
					// Split the timebase information
					newdata.m_sVesselName = this.m_sVesselName;
					newdata.m_sUnits = this.m_sUnits;
					newdata.fileinfo.StartTime = this.fileinfo.StartTime;
					newdata.fileinfo.EndTime = previous.Time;
					newdata.fileinfo.FileName = this.fileinfo.FileName;

					this.fileinfo.StartTime = ar.Time;

					// Move some acoustic records acrss to the new dataset
					for (int j = 0; j < i; j++)
					{
						// Always takes index 0 because each RemoveAt shifts the list; after i
						// moves, the first record left here is ar.
						newdata.AddRawAcousticRecord(m_RawAcousticData[0] as RawAcousticRecord);
						m_RawAcousticData.RemoveAt(0);
						
						// Get the count stats right
						newdata.m_fileinfo.AcousticCount++;
						this.m_fileinfo.AcousticCount--;
					}

					// Move some Position records accross to the new file...
					// Take a guess at the middle
					TimeSpan MaxDelta = new TimeSpan((ar.Time - previous.Time).Ticks / 2);
					// Positions are divided at the middle of the gap: with the last moved record
					// at 10:00 and ar at 10:06, the cutoff is 10:03, and every fix up to and
					// including 10:03 goes to newdata.
					System.DateTime CutOffTime = previous.Time + MaxDelta;
					// Now move the records
					while (m_RawPositionData.Count > 0)
					{
						RawPositionRecord pr = m_RawPositionData[0] as RawPositionRecord; 
						if (pr.Time > CutOffTime)
						{
							break;
						}
						newdata.AddRawPositionRecord(pr);
						m_RawPositionData.RemoveAt(0);
					
						// Get the count stats right
						newdata.m_fileinfo.PositionCount++;
						this.m_fileinfo.PositionCount--;
					}

					break;
				}
			}
			return bRetVal;
		}

		#endregion




	}
}
