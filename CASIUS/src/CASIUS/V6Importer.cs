/*
 * Reads an export file line by line and sends each line to a handler by its leading tag. It fills
 * one V6DataSet and registers the transceiver and beacon nodes it sees. Older prefixes are
 * rewritten to tag names before dispatch. After reading, the set is split at every gap of three
 * minutes or more, and each piece goes into m_DataList.
 */
using Ixmebex.Utilities;
using System;
using System.IO;
using System.Text;

namespace CASIUS
{
	/// <summary>
	/// A class to parse a V6 Wincals output file.
	/// </summary>
	public class V6Importer : FileImporter
	{
		#region Overridden methods

		/// <summary>
		/// Constructor
		/// </summary>
		public V6Importer() : base() {}

		/// <summary>
		/// Tests a line in the file being read to see if we're of the correct type
		/// </summary>
		/// <returns>True if the line in the file indicates that this is a file of our type.</returns>
		/// <param name="sLine"></param>
		public override bool TestLine(string sLine)
		{
			bool result = false;
			// The text must appear after the start of the line, so a line beginning with it is not
			// recognised.
			if(sLine.IndexOf(",l,m,Qbsum",StringComparison.OrdinalIgnoreCase) > 0)
			{	// V6 version 1.31 - lacks slant range and noise
				result = true;
			}
			return result;
		}
		
		/// <summary>
		/// Load the file identified by sFilename, and parse it.
		/// Create any records needed for DataSets.
		/// </summary>
		/// <param name="sFileName">File Name to open</param>
		/// <param name="Transceivers">A list of transceivers to add to.</param>
		/// <param name="Beacons">A list of beacons to add to.</param>
		/// <returns>True for success</returns>
		public override bool Load(string sFileName, Transceivers Transceivers, Beacons Beacons)
		{
			bool bValid = true;
			FileStream fs = null;
			StreamReader file = null;
			bool bResult = false;

			// This value is handed to every date decode as a reference and is updated only by HEAD
			// lines.
			DateTime LastTime = DateTime.MinValue;
			V6DataSet datacurrent = new V6DataSet();

			try
			{
				fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				file = new StreamReader(fs);

				datacurrent.fileinfo.FileName = sFileName;

				string s;
				while((s = file.ReadLine()) != null)
				{
					// A leading '*selected,' (10 characters) is dropped first. Then '6,1,...'
					// becomes 'ACOUSTIC,...' and '6,2,...' becomes 'POSITION,...', ignoring case.
					if(s.IndexOf("*selected,", StringComparison.OrdinalIgnoreCase) == 0)
					{	// Hacks to get us to read old data files
						s = s.Remove(0,10);
					}
					if(s.IndexOf("6,1", StringComparison.OrdinalIgnoreCase) == 0)
					{	//Hack to get "newer" V6 export information:
						s = "ACOUSTIC" + s.Remove(0,3);
					}
					else if(s.IndexOf("6,2", StringComparison.OrdinalIgnoreCase) == 0)
					{	//Hack to get "newer" V6 export information:
						s = "POSITION" + s.Remove(0,3);
					}
					if(s.IndexOf("HEAD", StringComparison.OrdinalIgnoreCase) == 0)		
					{	//Note that this is true for TPDR as well.
						string[] tokens = GARLATIXUtils.SplitCSVLine(s);
						datacurrent.VesselName = tokens[6];
						datacurrent.Units = tokens[3];

						DateTime dt;
						if(DecodeDateTime(tokens[2], out dt, LastTime))
						{
							LastTime = dt;
						}
					}
					else if(s.IndexOf("TPDR", StringComparison.OrdinalIgnoreCase) == 0)
					{	//transponder info: header x/y/z in metres relative to datum
						if(s.IndexOf(",name,index",StringComparison.OrdinalIgnoreCase) > 0)
						{	//Skip top line
						}
						else
						{
							string[] tokens = GARLATIXUtils.SplitCSVLine(s);
							int node;
							// Rows need at least four columns and an integer node in column 3.
							// Column 2 becomes that node's name.
							if(tokens.Length >= 4 && Int32.TryParse(tokens[3], out node))
								Beacons.Add(node, tokens[2]);
						}
					}
					else if(s.IndexOf("ACOUSTIC", StringComparison.OrdinalIgnoreCase) == 0)
					{	//Acoustic Range
						// The header row is skipped. Data rows need 14 or more columns and a time
						// that decodes from column 6.
						if(s.IndexOf(",l,m,Qbsum",StringComparison.OrdinalIgnoreCase) > 0)
						{	//V6 version 1.31 - lacks slant range and noise
						}
						else
						{
							string[] tokens = GARLATIXUtils.SplitCSVLine(s);
							if(tokens.Length >= 14)
							{
								DateTime date;	//DATA,DOW,Day,Month,[n1`n2`n3],Year,THH:MM:SS,TT,Pitch,Roll,Heading,l,m,Qbsum
								if(DecodeDateTime(tokens[6], out date, LastTime))
								{
									bool bConverted = true;
									string strUnbracketed = tokens[4];
									//Remove '[' and ']' characters from the text
									strUnbracketed = strUnbracketed.Substring(1,strUnbracketed.Length-2);
									string[] nodetokens = GARLATIXUtils.SplitCSVLine(strUnbracketed);
									int nodeTX = int.MinValue;
									int nodeBeacon	= int.MinValue;
									int nodeRX = int.MinValue;
									// Two values leave the transmitter at Int32.MinValue, and
									// ExtractAcousticData treats that as any transceiver. Any
									// count other than two or three rejects the line.
									if(nodetokens.Length == 2)
									{	// V6 version 1.31
										bConverted &= Int32.TryParse(nodetokens[0], out nodeBeacon);
										bConverted &= Int32.TryParse(nodetokens[1], out nodeRX);
									}
									else if(nodetokens.Length == 3)
									{	// 1.31 and later
										bConverted &= Int32.TryParse(nodetokens[0], out nodeTX);
										bConverted &= Int32.TryParse(nodetokens[1], out nodeBeacon);
										bConverted &= Int32.TryParse(nodetokens[2], out nodeRX);
									}
									else
										bConverted = false;
									double travelTime;
									bConverted &= double.TryParse(tokens[7], out travelTime);
									double pitch;
									bConverted &= double.TryParse(tokens[8], out pitch);
									double roll;
									bConverted &= double.TryParse(tokens[9], out roll);
									double heading;
									bConverted &= double.TryParse(tokens[10], out heading);
									double l, m, qbsum;
									// The non-short-circuit & tries all three parses. If any
									// fails, all three become NaN, but the record is kept for
									// ExtractAcousticData to skip.
									if(!(bValid & double.TryParse(tokens[11], out l)
										& double.TryParse(tokens[12], out m)
										& double.TryParse(tokens[13], out qbsum)))
									{
										l = double.NaN;
										m = double.NaN;
										qbsum = double.NaN;
									}

									if(bConverted)
									{								
										// Beacon and receiver are registered from every accepted
										// line, the transmitter only when one was given.
										if(nodeTX != Int32.MinValue)
											Transceivers.Add(nodeTX, null);
										Beacons.Add(nodeBeacon, null);
										Transceivers.Add(nodeRX, null);
										V6AcousticRecord record = new V6AcousticRecord(date,
											l, m, qbsum,
											pitch, roll, heading, travelTime,
											nodeTX, nodeBeacon, nodeRX);
										datacurrent.AddV6AcousticRecord(record);

										if(date < datacurrent.fileinfo.StartTime)
											datacurrent.fileinfo.StartTime = date;
										if(date > datacurrent.fileinfo.EndTime)
											datacurrent.fileinfo.EndTime = date;
										datacurrent.fileinfo.AcousticCount++;
									}
								}
							}
						}
					}
					else if(s.IndexOf("POSITION", StringComparison.OrdinalIgnoreCase) == 0)
					{
						//We need the East and North columns.
						if(s.IndexOf(",East,North",StringComparison.OrdinalIgnoreCase) > 0)
						{	//We have a header here
						}
						else
						{
							string[] tokens = GARLATIXUtils.SplitCSVLine(s);
							DateTime date;	//DATA,DOW,Day,Month,Year,THH:MM:SS,PositionID,East,North
							if(tokens.Length >= 11 && DecodeDateTime(tokens[5], out date, LastTime))
							{
								double east, north;
								if(bValid & double.TryParse(tokens[9], out east)
									&& double.TryParse(tokens[10], out north))
								{
									V6PositionRecord record = new V6PositionRecord(date, east, north);
									datacurrent.AddV6PositionRecord(record);
									datacurrent.fileinfo.PositionCount++;
								}
							}
						}
					}
				}
				//Now deal with the time jumps that are often in the file.
				{
					V6DataSet newdata;
					// Each split returns the part before the first gap, which is added at once,
					// and the remainder keeps being split.
					while(datacurrent.Split(out newdata, new TimeSpan(0,3,0)))
						m_DataList.Add(newdata);
				}
				// Split pieces are always added, but the final remainder only if it still holds
				// acoustic records.
				if(datacurrent.fileinfo.AcousticCount > 0)
					m_DataList.Add(datacurrent);

				bResult = true;
			}
			catch(IOException)
			{
				// Only IOException is caught: ErrorMessage is set and false is returned. Other
				// exceptions propagate after finally closes the reader and stream.
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("Failed to read a line from '{0}' - IO Error", sFileName);
				ErrorMessage = sb.ToString();
			}
			finally
			{
				if(file != null)
					file.Close();
				if(fs != null)
					fs.Close();
			}
			return bResult;
		}


		/// <summary>
		/// Decode a V6 datetime from the file
		/// 
		/// Format is in local time
		/// 
		/// non-standard formats exist:
		///  - DATA,Date,Month,Month,[n1,n2],Year,Time,Count,Pitch,Roll,Heading,Ship,Bearing,range,type
		///  - Don't know why.
		/// </summary>
		/// <param name="sDateTime"></param>
		/// <param name="dt"></param>
		/// <param name="LastTime"></param>
		/// <returns></returns>
		private static bool DecodeDateTime(string sDateTime, out DateTime dt, DateTime LastTime)
		{
			// Full date-and-time patterns come before time-only ones and are passed with LastTime.
			// FFFFF allows up to five optional fractional digits.
			string[] formats = new string[]
				{
					"yyyy/M/d HH:mm:ss.FFFFF",	//Most common
					"yyyy/MM/dd HH:mm:ss.FFFFF",	//Used in seatrials data
					"HH:m:s.FFFFF",				//Used in "interrogator by name" outputs
					"HH:mm:ss.FFFFF",
				};
			return GARLATIXUtils.DecodeDateTime(sDateTime, formats, out dt, LastTime);
		}
		#endregion
	}
}
