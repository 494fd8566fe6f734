/*
 * Reads a comma-separated survey log line by line into one V5DataSet, then cuts it into separate
 * data sets wherever acoustic fixes are three minutes or more apart. Each line is handled by its
 * leading record type: 0 is a mission header with vessel name, units and start time, 1 is an
 * acoustic fix, and 11 is a satellite position fix. Column-name lines, and lines with too few
 * fields or bad times, are skipped. TestLine recognises the format from the acoustic column
 * header.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using Ixmebex.Utilities;


namespace CASIUS
{
    public class V5Importer : FileImporter
    {
        public V5Importer() { }

        /// <summary>
        /// Accepts a line only when the raw_x, raw_y, raw_d column names appear after its first
        /// character. The same text marks the header line that Load skips.
        /// </summary>
        public override bool TestLine(string sLine)
        {
            bool fOK = false;
            if (sLine.IndexOf(",raw_x,raw_y,raw_d,", StringComparison.OrdinalIgnoreCase) > 0)
            {
                fOK = true;
            }
            return (fOK);
        }

        public override bool Load(string sFileName, Transceivers Transceivers, Beacons Beacons)
        {
            bool fOK = true;
            FileStream fs = null;
            StreamReader sr = null;
            bool fSuccess = false;

			// Latest time from a mission header. Every timestamp is decoded with it as the
			// reference, and only header lines update it.
			DateTime LastTime = DateTime.MinValue;

            try
            {
                fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                sr = new StreamReader(fs);
                V5DataSet DataSet = new V5DataSet();
                DataSet.fileinfo.FileName = sFileName;

                // read in one line (row)
                string sLine;
                while ((sLine = sr.ReadLine()) != null)
                {
                    // The tag is ten characters long, so removing ten leaves the line starting
                    // with its record type.
                    if (sLine.IndexOf("*selected,", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // all good lines in the ASCII file are tagged "*selected"
                        sLine = sLine.Remove(0, 10);
                    }

                    // A line starting with 11 fails the 1 test, because its second character is 1
                    // rather than a comma, so the three branches never overlap.
                    if (sLine.IndexOf("0,", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Start of sweep line
                        string[] v = GARLATIXUtils.SplitCSVLine(sLine);
                        // Mission lines need at least seven fields: date-time in field 2, units in
                        // field 3 and vessel name in field 6.
                        if (v.Length >= 7)
                        {
                            // new mission
                            DataSet.VesselName = v[6];
                            DataSet.Units = v[3];
							if (DecodeDateTime(v[2], out DateTime Value, LastTime))
							{
								DataSet.V5StartTime = Value;
								LastTime = Value;
							}
                        }
                    }
                    else if (sLine.IndexOf("1,", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // acoustic records
						if (sLine.IndexOf(",raw_x,raw_y,raw_d,", StringComparison.OrdinalIgnoreCase) > 0)
						{
							continue;
						}

                        string[] v = GARLATIXUtils.SplitCSVLine(sLine);
                        // Acoustic lines need 17 fields: time in 5, raw x, y and d in 6 to 8,
                        // pitch, roll and heading in 9 to 11, quality in 12 and slant range in 16.
                        if (v.Length < 17) { continue; }

                        DateTime dt;
						if (!DecodeDateTime(v[5], out dt, LastTime))
						{
							continue;
						}

                        double Pitch, Roll, Heading, SlantRange;
                        // The non-short-circuit & runs every TryParse, so each out variable is
                        // assigned. The record is kept only if pitch, roll, heading and slant
                        // range all parse.
                        bool fRecordOK = fOK
                            & double.TryParse(v[9], out Pitch)
                            & double.TryParse(v[10], out Roll)
                            & double.TryParse(v[11], out Heading)
                            & double.TryParse(v[16], out SlantRange)
                            ;

                        double orig_x, orig_y, orig_d, orig_Q;
                        // If any raw value or the quality fails to parse, x, y and d become NaN,
                        // and the record is later dropped. Quality keeps what TryParse left, which
                        // is 0 when it failed.
                        if (!(fOK
                            & double.TryParse(v[6], out orig_x)
                            & double.TryParse(v[7], out orig_y)
                            & double.TryParse(v[8], out orig_d)
                            & double.TryParse(v[12], out orig_Q)
                            ))
                        {
                            // The raw_x etc are optional
                            orig_x = double.NaN;
                            orig_y = double.NaN;
                            orig_d = double.NaN;
                        }

                        if (fRecordOK)
                        {
                            V5AcousticRecord AcousticRecord = new V5AcousticRecord(dt, orig_x, orig_y, orig_d, orig_Q, Pitch, Roll, Heading, SlantRange);
                            DataSet.AddV5AcousticRecord(AcousticRecord);
                            // Only acoustic records widen the file's time span; position fixes
                            // leave it unchanged.
                            if (dt < DataSet.fileinfo.StartTime)
                            {
                                DataSet.fileinfo.StartTime = dt;
                            }
                            if (dt > DataSet.fileinfo.EndTime)
                            {
                                DataSet.fileinfo.EndTime = dt;
                            }
                            DataSet.fileinfo.AcousticCount++;
                        }
                    }
                    else if (sLine.IndexOf("11,", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // dgps records
                        if (sLine.IndexOf(",dgps_north,dgps_height,", StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            continue;
                        }

                        string[] v = GARLATIXUtils.SplitCSVLine(sLine);
                        // Satellite lines need eight fields: time in 2, easting in 6 and northing
                        // in 7. Any parse failure skips the line.
                        if (v.Length < 8) { continue; }

                        DateTime dt;
						if (!DecodeDateTime(v[2], out dt, LastTime))
						{
							continue;
						}
						
						double fE;
                        double fN;

                        if (!(fOK
                            && double.TryParse(v[6], out fE)
                            && double.TryParse(v[7], out fN)))
                        {
                            continue;
                        }

                        V5PositionRecord GPSRecordObject = new V5PositionRecord(dt, fE, fN);
                        DataSet.AddV5PositionRecord(GPSRecordObject);

                        DataSet.fileinfo.PositionCount++;
                    }
                }
                V5DataSet newdata;
                // Each call removes the earliest segment before a gap of three minutes or more, so
                // pieces are added in time order. The remainder is added last, and only if it
                // still has acoustic records.
                while (DataSet.Split(out newdata, new TimeSpan(0, 3, 0)))
                {
                    // keep on splitting the data until there are no more acoustic gaps of 3 minutes
                    m_DataList.Add(newdata);
                }
                if (DataSet.fileinfo.AcousticCount > 0)
                {
                    m_DataList.Add(DataSet);
                }

                fSuccess = true;
            }
            catch (IOException)
            {
                // Only IO errors, including a missing file, are caught here; they leave fSuccess
                // false and set ErrorMessage. Other exceptions reach the caller after the finally
                // block closes the reader and stream.
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Failed to read a line from '{0}' - IO Error", sFileName);
                ErrorMessage = sb.ToString();
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }

                if (fs != null)
                {
                    fs.Close();
                }
            }

            return (fSuccess);
        }

        /// <summary>
        /// Tries two formats: year first with whole seconds, or day, month name, year with up to
        /// five optional fraction digits. GARLATIXUtils.DecodeDateTime does the parsing and decides how
        /// LastTime is used.
        /// </summary>
        private static bool DecodeDateTime(string sDateTime, out DateTime dt, DateTime LastTime)
        {
            string[] Formats = new string[2];
            Formats[0] = "yyyy/MM/dd HH:mm:ss";
            Formats[1] = "dd-MMM-yyyy HH:mm:ss.FFFFF";
            return(Ixmebex.Utilities.GARLATIXUtils.DecodeDateTime(sDateTime, Formats, out dt, LastTime));
        }
    }
}
