/*
 * Reads a survey log in the V6 raw CSV layout, line by line, into one RawDataSet, then cuts it at
 * acoustic gaps of three minutes or more and adds each piece to m_DataList in time order. Each
 * line is normalised first: a leading selected marker of ten characters is removed, and numeric
 * 6,1 and 6,2 prefixes become ACOUSTIC and POSITION, so both spellings reach the same parsers.
 * HEAD lines set the vessel, units and reference time, TPDR lines register beacons, and acoustic
 * lines register their node indices.
 */
using System;
using System.IO;
using System.Text;
using Ixmebex.Utilities;

namespace CASIUS
{
	/// <summary>
	/// This class is a RAW file importer. It imports and parses raw CSV files.
	/// </summary>
	public class RawImporter : FileImporter
	{
		/// <summary>
		/// Constructor - empty. 
		/// </summary>
		public RawImporter()
		{
		}
		// A test line is looking for this:
		// FORMAT V6RAW VERSION 1.0 BY VESSEL
		// BEACON ACTIVE SELECTED PLATFORM
		// PLATFORM INACTIVE BY VESSEL
		// LINE 0 TIME,DISTANCE,CHAINAGE,FIXES,FIRST FIX,LAST FIX
		// LINE FIX TIME,EASTING,NORTHING,HEADING,INCLINATION
		// RAW HEAD DATE,TIME,UNITS,CURRENT,CURRENT UNITS,VESSEL NAME,LOCATION,RECORD
		// RAW TPDR CODE,INDEX,SERIAL,TPDR
		// RAW ACOUSTIC SELECTED,L,M,Qbsum,NODES,TIME,TRAVEL,PITCH,ROLL,HEADING,SPEED
		// RAW POSITION SELECTED,EASTING,NORTHING,TIME,FIX QUALITY,RECORD

		/// <summary>See if this line is part of a RAW file
		/// </summary>
		/// <param name="sLine">The line to test</param>
		/// <returns>True if the line was part of the RAW file</returns>
		public override bool TestLine(string sLine)
		{
			// Matches only the acoustic column-header line, found anywhere after the first
			// character and ignoring case; a line that starts with that text does not match.
			bool bRetVal = false;
			// Test for direct ACOUSTIC records...
			if (sLine.IndexOf(",l,m,Qbsum", StringComparison.OrdinalIgnoreCase) > 0)
			{
				bRetVal = true;
			}
			return bRetVal;
		}
		/// <summary>
		/// A function to open a V6 RAW CSV format file, and read in all the acoustic and position records
		/// therein and add the resulting data sets to the data list.
		/// </summary>
		/// <param name="sFileName">The file to open</param>
		/// <param name="Transceivers">The transceiver list</param>
		/// <param name="Beacons">The beacon list</param>
		/// <returns>True if the file was sucessfully read and new records preprocessed</returns>
		public override bool Load(string sFileName, Transceivers Transceivers, Beacons Beacons)
		{
			bool bRetVal = false;
			FileStream fs = null;
			StreamReader r = null;

			DateTime LastTime = DateTime.MinValue;
			RawDataSet TheData = new RawDataSet();
			try 
			{
				// A missing or locked file raises an IOException here, which ends in the handler
				// below, so Load returns false with ErrorMessage set.
				fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				r = new StreamReader(fs);
				TheData.fileinfo.FileName = sFileName;
				string line;
				while ((line = r.ReadLine()) != null)
				{
					// Deal with selected records.
					if (line.IndexOf("*selected,", StringComparison.OrdinalIgnoreCase) == 0)
					{
						// Remove this from where adornments are expected.
						line = line.Remove(0, 10);
					}
					// Now see which line we have been passed.
					if (line.IndexOf("6,1", StringComparison.OrdinalIgnoreCase) == 0)
					{
						line = "ACOUSTIC" + line.Remove(0, 3);
					}
					else if (line.IndexOf("6,2", StringComparison.OrdinalIgnoreCase) == 0)
					{
						line = "POSITION" + line.Remove(0, 3);
					}
					
					// Check for the HEAD record.
					if (line.IndexOf("HEAD", StringComparison.OrdinalIgnoreCase) == 0)
					{
						string[] bits = GARLATIXUtils.SplitCSVLine(line);
						if (bits.Length >= 7)
						{
							TheData.VesselName = bits[6]; 
							TheData.Units = bits[3];
							DateTime dt;
							// LastTime changes only here, so every acoustic and position time is
							// decoded against the most recent HEAD time; if the HEAD time fails to
							// decode, the previous value stays.
							if (DecodeDateTime(bits[2], out dt, LastTime))
							{
								LastTime = dt;
							}
						}
					}
					else if (line.IndexOf("TPDR", StringComparison.OrdinalIgnoreCase) == 0)
					{
						// Skips the TPDR column-header line; data lines give the index in field 3
						// and the name in field 2.
						if (line.IndexOf(",name,index", StringComparison.OrdinalIgnoreCase) <= 0)
						{
							string[] bits = GARLATIXUtils.SplitCSVLine(line);
							int nIndex;
							if ((bits.Length >= 4) && int.TryParse(bits[3], out nIndex))
							{
								Beacons.Add(nIndex, bits[2]);
							}
						}
					}
					else if (line.IndexOf("ACOUSTIC", StringComparison.OrdinalIgnoreCase) == 0)
					{
						if (line.IndexOf(",l,m,Qbsum", StringComparison.OrdinalIgnoreCase) <= 0)
						{
							string[] bits = GARLATIXUtils.SplitCSVLine(line);
							DateTime dt;
							// Fields used: 4 is the quoted node list, 6 the time, 7 to 9 L, M and
							// QbSum, 10 the travel time, and 11 to 13 the attitude. Lines with
							// fewer than 14 fields, or with a time that cannot be decoded, are
							// ignored.
							if ((bits.Length >= 14) && DecodeDateTime(bits[6], out dt, LastTime))
							{
								bool bSuccess = true;
								// The nodes are enclosed in quotes.
								// We strip these off.
								string sNodes = bits[4];
								// Drops the first and last characters, the quotes, so a quoted
								// 1,2,1 becomes 1,2,1 and is split into three ints; any other
								// count of nodes rejects the line.
								sNodes = (sNodes.Length >= 2) ? sNodes.Substring(1, sNodes.Length - 2) : null;

								// We expect the nodes to  be of the *Transceivers* fleet...
								// The parse them out
								string[] nodes = (sNodes != null) ? GARLATIXUtils.SplitCSVLine(sNodes) : new string[0];
								int node1 = int.MinValue;
								int node2 = int.MinValue;
								int node3 = int.MinValue;
								if(nodes.Length != 3) 
								{
									bSuccess = false;
								}
								else
								{
									bSuccess &= int.TryParse(nodes[0], out node1);
									bSuccess &= int.TryParse(nodes[1], out node2);
									bSuccess &= int.TryParse(nodes[2], out node3);
								}
								
								// Read the acoustic data...
								double dL;
								bSuccess &= double.TryParse(bits[7], out dL);
								double dM;
								bSuccess &= double.TryParse(bits[8], out dM);
								double dQbSum;
								bSuccess &= double.TryParse(bits[9], out dQbSum);
								
								// Surface attitude.
								double dTime;
								bSuccess &= double.TryParse(bits[10], out dTime);
								// A failed attitude does not reject the line. The single | runs
								// every TryParse, and because a failed TryParse writes 0, all
								// three values are reset to NaN together, so a record never
								// carries a half-valid attitude.
								double Pitch = double.NaN;
								double Roll = double.NaN;
								double Heading = double.NaN;
								// this bit is non-critical. Set them to NaN if not valid - the calling function
								// can just use this to avoid processing the sample.
								if (!bSuccess | !double.TryParse(bits[11], out Pitch) |
									!double.TryParse(bits[12], out Roll) |
									!double.TryParse(bits[13], out Heading))
								{
									Pitch = double.NaN;
									Roll = double.NaN;
									Heading = double.NaN;
								}
								
								if (bSuccess)
								{
									// Each accepted line registers node1 and node3 as transceivers
									// and node2 as a beacon, with no name.
									Transceivers.Add(node1, null);
									Beacons.Add(node2, null);
									Transceivers.Add(node3, null);
									
									RawAcousticRecord ar = new RawAcousticRecord(dt,
										Pitch, Roll, Heading, dL, dM, dQbSum, dTime,
										node1, node2, node3);
									TheData.AddRawAcousticRecord(ar);
									
									// Update metadata
									if (dt < TheData.fileinfo.StartTime)
									{
										TheData.fileinfo.StartTime = dt;
									}
									if (dt > TheData.fileinfo.EndTime)
									{
										TheData.fileinfo.EndTime = dt;
									}
									TheData.fileinfo.AcousticCount++;
								}
							}
						}
                    }
					else if (line.IndexOf("POSITION", StringComparison.OrdinalIgnoreCase) == 0)
					{
						// Position lines use field 5 for the time, 9 for the easting and 10 for
						// the northing; the header line, and lines with fewer than 11 fields or a
						// bad value, are ignored.
						if (line.IndexOf(",East,North", StringComparison.OrdinalIgnoreCase) <= 0)
						{
							string[] bits = GARLATIXUtils.SplitCSVLine(line);
							DateTime dt;
							double d1, d2;
							if ((bits.Length >= 11) && DecodeDateTime(bits[5], out dt, LastTime) &&
								double.TryParse(bits[9], out d1) &&
								double.TryParse(bits[10], out d2))
							{
								RawPositionRecord pr = new RawPositionRecord(dt, d1, d2);
								TheData.AddRawPositionRecord(pr);
								TheData.fileinfo.PositionCount++;
							}
						}
					}
				}



				// Look to split the file if appropriate.
				RawDataSet newdataset;
				// If we created a time gap of 3 mins between acoustic records, split
				while( TheData.Split(out newdataset, new TimeSpan(0, 3, 0))) 
				{
					m_DataList.Add(newdataset);
				}
				if (TheData.fileinfo.AcousticCount > 0)
				{
					m_DataList.Add(TheData);
				}
				bRetVal = true;
			}
			catch (System.IO.IOException)
			{
				StringBuilder message = new StringBuilder();
				message.AppendFormat("Failed to read a line from '{0}' - IO Error", sFileName);
				ErrorMessage = message.ToString();
			}
			finally 
			{
				if(r != null)
				{
					r.Close();
				}
				if(fs != null)
				{
					fs.Close();
				}
			}
			return bRetVal;
		}
		/// <summary>
		/// A function to decode data and time strings that could be, but are not necessarily in
		/// ISO format..
		/// </summary>
		/// <param name="sDateTime">The input string</param>
		/// <param name="dt">The output DateTime instance</param>
		/// <param name="LastTime">The last DateTime instance we read</param>
		/// <returns>True if everything parsed correctly, false if not</returns>
		private static bool DecodeDateTime(string sDateTime, out DateTime dt, DateTime LastTime)
		{
			string[] rgFormats = new string[4]
				{"yyyy/M/d HH:mm:ss.FFFFF", "yyyy/MM/dd HH:mm:ss.FFFFF",
				 "HH:m:s.FFFFF", "HH:mm:ss.FFFFF"};
			// The patterns accept a full date with one- or two-digit month and day, or a time
			// alone; FFFFF accepts up to five fractional second digits, or none.
			return GARLATIXUtils.DecodeDateTime(sDateTime, rgFormats, out dt, LastTime);
		}
	}
}
