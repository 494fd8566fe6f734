/*
 * Static lookup code with no shared state between calls. The FindSSP methods fix a grid size and
 * call searchSSP. searchSSP calls getSSP for the requested point and, when the water column there
 * is too shallow, for a fixed set of nearby points. getSSP reads one column with loadSSP: the
 * upper 57 levels come from a monthly file and the deeper ones from a file that covers three
 * months. It then calls GetAverageSoS to reduce the column to a surface value and a depth average.
 * FindSSP then queries the months on either side at the chosen point to derive the sigmas. The
 * .dat files read by loadSSP must first be produced from the text grids by the makeBinaryDataFiles
 * methods, in the folder given by GetDataPath.
 */
using System;
using System.Collections.Generic;

using System.IO;

namespace WoA
{
    public class WoA
    {

        /// <summary>
        /// Result record filled by getSSP; the two sigma fields are only assigned by the FindSSP
        /// methods, so records straight from getSSP or searchSSP hold 0 there unless the surface
        /// value was NaN.
        /// </summary>
        public class SspData
        {
            #region Fields
            /// <summary>
            /// 102 sound speeds, one per entry of m_depthVec; NaN marks levels without data, and
            /// the deepest non-NaN index is treated throughout as the local bottom.
            /// </summary>
            public double[] m_sspVec;
            public double[] m_depthVec;
            /// <summary>
            /// Holds the latitude passed to getSSP, not the grid-cell centre; m_Longitude holds the
            /// passed longitude after wrapping into -180..180.
            /// </summary>
            public double m_Latitude;
            public double m_Longitude;
            public int m_month ;
            /// <summary>
            /// Value at level 0, replaced by the value interpolated at offsetDown when
            /// GetAverageSoS finds a segment containing that depth.
            /// </summary>
            public double m_SoSsurf;
            public double m_SoSaverage;
            public double m_SigmaSoSsurf;
            public double m_SigmaSoSaverage;
            #endregion
        }

        /// <summary>
        /// Converts the 1-degree text grids. Each text line becomes one longitude column, so nWrite
        /// equals the 360 longitudes that loadSSP indexes. Each line must hold depths × latitudes
        /// values in depth-major order: 57×180 for files 01–12 and 102×180 for files 13–16,
        /// matching loadSSP's offset formula.
        /// </summary>
        public static void makeBinaryDataFilesD4()
        {
            List<string> fnames = new List<string>();
            fnames.Add("SoSdata01v2d4.txt");
            fnames.Add("SoSdata02v2d4.txt");
            fnames.Add("SoSdata03v2d4.txt");
            fnames.Add("SoSdata04v2d4.txt");
            fnames.Add("SoSdata05v2d4.txt");
            fnames.Add("SoSdata06v2d4.txt");
            fnames.Add("SoSdata07v2d4.txt");
            fnames.Add("SoSdata08v2d4.txt");
            fnames.Add("SoSdata09v2d4.txt");
            fnames.Add("SoSdata10v2d4.txt");
            fnames.Add("SoSdata11v2d4.txt");
            fnames.Add("SoSdata12v2d4.txt");
            fnames.Add("SoSdata13v2d4.txt");
            fnames.Add("SoSdata14v2d4.txt");
            fnames.Add("SoSdata15v2d4.txt");
            fnames.Add("SoSdata16v2d4.txt");

            int nWrite = 360;


            for (int i = 0; i < fnames.Count; i++)
            {
                // The text file must contain at least nWrite lines, because readFloats is called
                // once per line with no end-of-file check.
                StreamReader fptr = File.OpenText(GetDataPath() + fnames[i]);
                String fname2 = fnames[i].Replace(".txt", ".dat");
                // FileMode.Create overwrites any existing .dat file; BinaryWriter stores each
                // float as 4 little-endian bytes, which is the stride loadSSP seeks by.
                using (fptr)
                using (BinaryWriter outFile = new BinaryWriter(File.Open(GetDataPath() +  fname2, FileMode.Create)))
                {
                    for (int k = 0; k < nWrite; k++)
                    {
                        float[] vals = readFloats(fptr);
                        for (int ii = 0; ii < vals.Length; ii++)
                            outFile.Write(vals[ii]);
                    }
                }
                fptr.Close();
            }

        }


        /// <summary>
        /// Same layout on the half-degree grid: 720 lines, each with 57 or 102 depths × 360
        /// latitudes.
        /// </summary>
        public static void makeBinaryDataFilesD2()
        {
            List<string> fnames = new List<string>();
            fnames.Add("SoSdata01v2d2.txt");
            fnames.Add("SoSdata02v2d2.txt");
            fnames.Add("SoSdata03v2d2.txt");
            fnames.Add("SoSdata04v2d2.txt");
            fnames.Add("SoSdata05v2d2.txt");
            fnames.Add("SoSdata06v2d2.txt");
            fnames.Add("SoSdata07v2d2.txt");
            fnames.Add("SoSdata08v2d2.txt");
            fnames.Add("SoSdata09v2d2.txt");
            fnames.Add("SoSdata10v2d2.txt");
            fnames.Add("SoSdata11v2d2.txt");
            fnames.Add("SoSdata12v2d2.txt");
            fnames.Add("SoSdata13v2d2.txt");
            fnames.Add("SoSdata14v2d2.txt");
            fnames.Add("SoSdata15v2d2.txt");
            fnames.Add("SoSdata16v2d2.txt");

            int nWrite = 720;


            for (int i = 0; i < fnames.Count; i++)
            {
                StreamReader fptr = File.OpenText(GetDataPath() + fnames[i]);
                String fname2 = fnames[i].Replace(".txt", ".dat");
                using (fptr)
                using (BinaryWriter outFile = new BinaryWriter(File.Open(GetDataPath() + fname2, FileMode.Create)))
                {
                    for (int k = 0; k < nWrite; k++)
                    {
                        float[] vals = readFloats(fptr);
                        for (int ii = 0; ii < vals.Length; ii++)
                            outFile.Write(vals[ii]);
                    }
                }
                fptr.Close();
            }

        }

        /// <summary>
        /// Quarter-degree grid: 1440 lines of depths × 720 latitudes; these names carry no d2/d4
        /// suffix, matching getSSP's nLong == 1440 branch.
        /// </summary>
        public static void makeBinaryDataFiles()
        {
            List<string> fnames = new List<string>();
            fnames.Add("SoSdata01v2.txt");
            fnames.Add("SoSdata02v2.txt");
            fnames.Add("SoSdata03v2.txt");
            fnames.Add("SoSdata04v2.txt");
            fnames.Add("SoSdata05v2.txt");
            fnames.Add("SoSdata06v2.txt");
            fnames.Add("SoSdata07v2.txt");
            fnames.Add("SoSdata08v2.txt");
            fnames.Add("SoSdata09v2.txt");
            fnames.Add("SoSdata10v2.txt");
            fnames.Add("SoSdata11v2.txt");
            fnames.Add("SoSdata12v2.txt");
            fnames.Add("SoSdata13v2.txt");
            fnames.Add("SoSdata14v2.txt");
            fnames.Add("SoSdata15v2.txt");
            fnames.Add("SoSdata16v2.txt");
            int nWrite = 1440;

            for (int i = 0; i < fnames.Count; i++)
            {
                StreamReader fptr = File.OpenText(GetDataPath() + fnames[i]);
                String fname2 = fnames[i].Replace(".txt", ".dat");
                using (fptr)
                using (BinaryWriter outFile = new BinaryWriter(File.Open(GetDataPath() + fname2, FileMode.Create)))
                {
                    for (int k = 0; k < nWrite; k++)
                    {
                        float[] vals = readFloats(fptr);
                        for (int ii = 0; ii < vals.Length; ii++)
                            outFile.Write(vals[ii]);
                    }
                }
                fptr.Close();
            }

        }

        /// <summary>
        /// Parses one tab-separated line; empty entries from repeated tabs are dropped. float.Parse
        /// uses the invariant culture, so the text's dot decimals read alike under every culture.
        /// </summary>
        private static float[] readFloats(StreamReader fptr)
        {
            string line = fptr.ReadLine();
            string[] vals = line.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
            float[] vec = new float[vals.Length];
            for (int i = 0; i < vals.Length; i++)
            {
                vec[i] = float.Parse(vals[i], System.Globalization.CultureInfo.InvariantCulture);
            }

            return vec;
        }

        // static methods

        public static double[] getSspDepths()
        {
            // Standard World Ocean Atlas depths --------------
            double[] sspDepth = new double[102];
            // Builds 102 fixed depths in metres: 0, then 5 m steps to 100 m (index 20), 25 m steps
            // to 500 m (index 36), 50 m steps to 2000 m (index 66) and 100 m steps to 5500 m
            // (index 101). Index 56 is 1500 m, the deepest of the 57 levels taken from the monthly
            // files.
            sspDepth[0] = 0;
            sspDepth[1] = 5;
            for (int i = 0; i < sspDepth.Length - 1; i++)
            {
                // The i == 0 pass does nothing because index 1 is already set; filling starts at
                // index 2.
                if (i > 0)
                {
                    if (i < 20)
                        sspDepth[i + 1] = sspDepth[i] + 5.0;
                    else if (i < 36)
                        sspDepth[i + 1] = sspDepth[i] + 25;
                    else if (i < 66)
                        sspDepth[i + 1] = sspDepth[i] + 50;
                    else
                        sspDepth[i + 1] = sspDepth[i] + 100;
                }
            }
            return sspDepth;
        }

        /// <summary>
        /// Searches the quarter-degree grid, then compares with the adjacent months at the same
        /// cell to estimate spread.
        /// </summary>
        public static WoA.SspData FindSSP(double dLong, double dLat, int month, double targetDepth, double offsetDown)
        {
            // Get Hi-Resolution data for 1/4 degree
            int nlat = 720;
            int nlng = 1440;
            SspData data = searchSSP(dLong, dLat, month, targetDepth, offsetDown, nlat, nlng);

            // calculate sigma comparisons
            int prevMonth = month - 1;
            // Months wrap, so January is compared with December and December with January; month
            // itself must be 1..12 because getSSP indexes its file list with it.
            if (prevMonth < 1)
                prevMonth = 12;
            // Uses the position searchSSP settled on, which may be a neighbour, so all three
            // months describe one cell; no neighbour search is repeated here.
            SspData previousMonth = getSSP(data.m_Longitude, data.m_Latitude, prevMonth, targetDepth, offsetDown, nlat, nlng);
            int nextMonth = month + 1;
            if (nextMonth > 12)
                nextMonth = 1;
            SspData nextMonthSSP = getSSP(data.m_Longitude, data.m_Latitude, nextMonth, targetDepth, offsetDown, nlat, nlng);

            double diff_prev_ssurf = Math.Abs(data.m_SoSsurf - previousMonth.m_SoSsurf )  ;
            double diff_next_ssurf = Math.Abs(data.m_SoSsurf - nextMonthSSP.m_SoSsurf ) ;

            double diff_prev_save = Math.Abs(data.m_SoSaverage - previousMonth.m_SoSaverage);
            double diff_next_save = Math.Abs(data.m_SoSaverage - nextMonthSSP.m_SoSaverage);

            // Adds the full previous-month difference to half the next-month difference, squares
            // the sum and adds a floor of 2 (1 for the average) before the root. Example: surface
            // 1500, previous 1502, next 1496 gives 2 + 0.5×4 = 4, so sqrt(2 + 16) ≈ 4.24. A NaN in
            // any month makes the sigma NaN.
            data.m_SigmaSoSsurf = Math.Sqrt(2 + Math.Pow( diff_prev_ssurf + diff_next_ssurf*0.5 , 2.0) );
            data.m_SigmaSoSaverage = Math.Sqrt(1 + Math.Pow( diff_prev_save + diff_next_save * 0.5 , 2.0) );

            return data;
        }

        /// <summary>
        /// Same procedure on the half-degree grid.
        /// </summary>
        public static WoA.SspData FindSSPd2(double dLong, double dLat, int month, double targetDepth, double offsetDown)
        {
            // Get data for 1/2 degree
            int nlat = 360;
            int nlng = 720;
            SspData data = searchSSP(dLong, dLat, month, targetDepth, offsetDown, nlat, nlng);

            // calculate sigma comparisons
            int prevMonth = month - 1;
            if (prevMonth < 1)
                prevMonth = 12;
            SspData previousMonth = getSSP(data.m_Longitude, data.m_Latitude, prevMonth, targetDepth, offsetDown, nlat, nlng);
            int nextMonth = month + 1;
            if (nextMonth > 12)
                nextMonth = 1;
            SspData nextMonthSSP = getSSP(data.m_Longitude, data.m_Latitude, nextMonth, targetDepth, offsetDown, nlat, nlng);

            double diff_prev_ssurf = Math.Abs(data.m_SoSsurf - previousMonth.m_SoSsurf );
            double diff_next_ssurf = Math.Abs(data.m_SoSsurf - nextMonthSSP.m_SoSsurf );

            double diff_prev_save = Math.Abs(data.m_SoSaverage - previousMonth.m_SoSaverage);
            double diff_next_save = Math.Abs(data.m_SoSaverage - nextMonthSSP.m_SoSaverage);

            data.m_SigmaSoSsurf = Math.Sqrt(2 + Math.Pow(diff_prev_ssurf + diff_next_ssurf * 0.5, 2.0));
            data.m_SigmaSoSaverage = Math.Sqrt(1 + Math.Pow(diff_prev_save + diff_next_save * 0.5, 2.0));

            return data;
        }


        /// <summary>
        /// Same procedure on the 1-degree grid; nLong 360 reaches getSSP's final branch with res
        /// 1.0.
        /// </summary>
        public static WoA.SspData FindSSPd4(double dLong, double dLat, int month, double targetDepth, double offsetDown)
        {
            // Get data for 1 degree
            int nlat = 180;
            int nlng = 360;
            SspData data = searchSSP(dLong, dLat, month, targetDepth, offsetDown, nlat, nlng);

            // calculate sigma comparisons
            int prevMonth = month - 1;
            if (prevMonth < 1)
                prevMonth = 12;
            SspData previousMonth = getSSP(data.m_Longitude, data.m_Latitude, prevMonth, targetDepth, offsetDown, nlat, nlng);
            int nextMonth = month + 1;
            if (nextMonth > 12)
                nextMonth = 1;
            SspData nextMonthSSP = getSSP(data.m_Longitude, data.m_Latitude, nextMonth, targetDepth, offsetDown, nlat, nlng);

            double diff_prev_ssurf = Math.Abs(data.m_SoSsurf - previousMonth.m_SoSsurf );
            double diff_next_ssurf = Math.Abs(data.m_SoSsurf - nextMonthSSP.m_SoSsurf );

            double diff_prev_save = Math.Abs(data.m_SoSaverage - previousMonth.m_SoSaverage);
            double diff_next_save = Math.Abs(data.m_SoSaverage - nextMonthSSP.m_SoSaverage);

            data.m_SigmaSoSsurf = Math.Sqrt(2 + Math.Pow(diff_prev_ssurf + diff_next_ssurf * 0.5, 2.0));
            data.m_SigmaSoSaverage = Math.Sqrt(1 + Math.Pow(diff_prev_save + diff_next_save * 0.5, 2.0));

            return data;
        }


        /// <summary>
        /// Returns the requested point if its deepest valid level reaches targetDepth; otherwise
        /// tries 24 offsets and keeps the candidate with the deepest valid level.
        /// </summary>
        public static WoA.SspData searchSSP(double dLong, double dLat, int month, double targetDepth, double offsetDown, int nLat, int nLong)
        {
            SspData data = getSSP(dLong, dLat, month, targetDepth, offsetDown, nLat, nLong );

            int lastIndex = -1;
            for (int i = 0; i < data.m_sspVec.Length; i++)
            {
                if (!double.IsNaN(data.m_sspVec[i]) )
                    lastIndex = i;
            }

            if (lastIndex > -1)
            {
                // Acceptance here is inclusive (>=), while the neighbour loop below only stops
                // early on a strictly deeper bottom.
                if (data.m_depthVec[lastIndex] >= targetDepth)
                    return data;
            }

            // Offsets in degrees, dd for longitude and ll for latitude. The first eight stay
            // within 0.25°, and the last sixteen go once around the ring 0.5° away. They do not
            // scale with res, so on the 1-degree grid several offsets fall in the starting cell.
            double[] dd = new double[] { 0, 0.25, 0.25, 0.25, 0,-0.25,-0.25,-0.25,-0.25,0, 0.25, 0.5, 0.5, 0.5, 0.5, 0.5,0.25,0,-0.25,-0.5,-0.5,-0.5,-0.5,-0.5};
            double[] ll = new double[] { 0.25, 0.25, 0.0,-0.25,0.25,-0.25, 0.0,  0.25, 0.5, 0.5, 0.5, 0.5,  0.25, 0.0,-0.25,-0.5,-0.5,-0.5,-0.5,-0.5,-0.25,0,0.25,0.5};
            SspData newData = new SspData();
            for (int i = 0; i < dd.Length; i++)
            {
                int lastIndexNew = -1;
                lastIndex = -1;
                
                // Latitude is clamped here; longitude wrapping is left to getSSP.
                double newLat = dLat + ll[i];
                double newLong = dLong + dd[i];
                if (newLat > 90.0) newLat = 90.0;
                if (newLat < -90.0) newLat = -90.0;

                newData = getSSP(newLong, newLat, month, targetDepth, offsetDown, nLat, nLong );

                // The current best's bottom is recomputed each pass because data may have been
                // replaced in an earlier pass.
                for (int j = 0; j < data.m_sspVec.Length; j++)
                {
                    if (!double.IsNaN(data.m_sspVec[j]))
                        lastIndex = j;
                }

                for (int k = 0; k < newData.m_sspVec.Length; k++)
                {
                    if (!double.IsNaN(newData.m_sspVec[k]))
                        lastIndexNew = k;
                }

                if (lastIndexNew > -1)
                {
                    double depthOld = -1;
                    if (lastIndex > -1)
                        depthOld = data.m_depthVec[lastIndex];
                    // A candidate replaces the best only if its bottom is strictly deeper; a best
                    // with no valid level counts as -1, so any valid candidate wins. Without an
                    // early break all 24 are tried, and the result may still be shallower than
                    // targetDepth or entirely NaN.
                    if (newData.m_depthVec[lastIndexNew] > depthOld)
                    {
                        data = newData;
                        if (newData.m_depthVec[lastIndexNew] > targetDepth)
                            break;
                    }
                }

            }
            
            return data;
        }

        public static SspData getSSP(double dLong, double dLat, int month, double targetDepth, double offsetDown, int nLat, int nLong )
        {
            int helper;
            SspData out1 = new SspData();
            // Grid spacing in degrees follows nLong: 1440 gives 0.25, 720 gives 0.5, anything else
            // gives 1.0. nLat must be the matching count (720, 360, 180).
            double res = 0.25;

            double[] sspVal = new double[102];
            List<string> fnames = new List<string>();
            if (nLong == 1440)
            {
                fnames.Add("SoSdata01v2.dat");
                fnames.Add("SoSdata02v2.dat");
                fnames.Add("SoSdata03v2.dat");
                fnames.Add("SoSdata04v2.dat");
                fnames.Add("SoSdata05v2.dat");
                fnames.Add("SoSdata06v2.dat");
                fnames.Add("SoSdata07v2.dat");
                fnames.Add("SoSdata08v2.dat");
                fnames.Add("SoSdata09v2.dat");
                fnames.Add("SoSdata10v2.dat");
                fnames.Add("SoSdata11v2.dat");
                fnames.Add("SoSdata12v2.dat");
                fnames.Add("SoSdata13v2.dat");
                fnames.Add("SoSdata14v2.dat");
                fnames.Add("SoSdata15v2.dat");
                fnames.Add("SoSdata16v2.dat");
            }
            else if (nLong == 720)
            {
                fnames.Add("SoSdata01v2d2.dat");
                fnames.Add("SoSdata02v2d2.dat");
                fnames.Add("SoSdata03v2d2.dat");
                fnames.Add("SoSdata04v2d2.dat");
                fnames.Add("SoSdata05v2d2.dat");
                fnames.Add("SoSdata06v2d2.dat");
                fnames.Add("SoSdata07v2d2.dat");
                fnames.Add("SoSdata08v2d2.dat");
                fnames.Add("SoSdata09v2d2.dat");
                fnames.Add("SoSdata10v2d2.dat");
                fnames.Add("SoSdata11v2d2.dat");
                fnames.Add("SoSdata12v2d2.dat");
                fnames.Add("SoSdata13v2d2.dat");
                fnames.Add("SoSdata14v2d2.dat");
                fnames.Add("SoSdata15v2d2.dat");
                fnames.Add("SoSdata16v2d2.dat");
                res = 0.5;
            }
            else
            {
                fnames.Add("SoSdata01v2d4.dat");
                fnames.Add("SoSdata02v2d4.dat");
                fnames.Add("SoSdata03v2d4.dat");
                fnames.Add("SoSdata04v2d4.dat");
                fnames.Add("SoSdata05v2d4.dat");
                fnames.Add("SoSdata06v2d4.dat");
                fnames.Add("SoSdata07v2d4.dat");
                fnames.Add("SoSdata08v2d4.dat");
                fnames.Add("SoSdata09v2d4.dat");
                fnames.Add("SoSdata10v2d4.dat");
                fnames.Add("SoSdata11v2d4.dat");
                fnames.Add("SoSdata12v2d4.dat");
                fnames.Add("SoSdata13v2d4.dat");
                fnames.Add("SoSdata14v2d4.dat");
                fnames.Add("SoSdata15v2d4.dat");
                fnames.Add("SoSdata16v2d4.dat");
                res = 1.0;
            }

            // A single wrap into -180..180; anything still outside after it is caught by the index
            // clamp below.
            if (dLong > 180.0)
                dLong = dLong - 360.0;
            if (dLong < -180.0 )
                dLong = dLong + 360.0;

            // Example at 0.25°: longitude 10.3 gives floor(190.3/0.25) = 761, and latitude -33.9
            // gives floor(56.1/0.25) = 224. Longitude 180 gives 1440, which is clamped to 1439.
            int ilong = (int) Math.Floor((dLong + 180.0)/res);
            if (ilong < 0) ilong = 0;
            if (ilong > nLong-1) ilong = nLong-1;
            int ilat =(int) Math.Floor((dLat + 90.0)/res);
            if (ilat < 0) ilat = 0;
            if (ilat > nLat-1) ilat = nLat-1;
            // Levels 0..56 (0–1500 m) come from the monthly file, fnames[0..11].
            double[] sspUpper = loadSSP(ilong, ilat, 57, fnames[month - 1], nLat);
            // Maps months 1–3 to 0, 4–6 to 1, 7–9 to 2 and 10–12 to 3, selecting fnames[12..15].
            // For example, month 5 gives floor(4.5/3) = 1, so file 14.
            helper = (int)Math.Floor((month - 0.5) / 3.0);
            // All 102 levels are read, though only indices 57..101 are used, so these files must
            // be laid out with nDepth 102.
            double[] sspLower = loadSSP(ilong, ilat, 102, fnames[12 + helper], nLat);

            for (int i = 0; i < sspVal.Length; i++)
            {
                if (i < 57)
                    sspVal[i] = sspUpper[i];
                else
                    sspVal[i] = sspLower[i];
            }
            double[] sspDepth = getSspDepths();

            // Return data
            out1.m_sspVec = sspVal;
            out1.m_depthVec = sspDepth;
            out1.m_month = month;
            out1.m_Latitude = dLat;
            out1.m_Longitude = dLong;
            if (!double.IsNaN(out1.m_sspVec[0]))
            {
                out1.m_SoSsurf = sspVal[0];
            }
            else
            {
                out1.m_SigmaSoSsurf = double.NaN;
                out1.m_SoSsurf = double.NaN;
            }

            // If level 1 (5 m) is NaN the column is treated as empty; otherwise GetAverageSoS sets
            // the average and may also overwrite m_SoSsurf.
            if (!double.IsNaN(out1.m_sspVec[1]))
            {
                GetAverageSoS(targetDepth, offsetDown, out1);
            }
            else
            {
                out1.m_SoSaverage = double.NaN;
            }


            return out1;
        }

        /// <summary>
        /// Computes the depth-weighted harmonic mean of sound speed from offsetDown to targetDepth
        /// as total thickness divided by total one-way travel time, with linear speed between
        /// levels.
        /// </summary>
        private static void GetAverageSoS(double targetDepth, double offsetDown, WoA.SspData sspDat)
        {
            int lastIndex = -1;
            for (int i = 0; i < sspDat.m_sspVec.Length;i++ )
            {
                if (!double.IsNaN(sspDat.m_sspVec[i]) )
                        lastIndex = i;
            }

            int nDepth = -1;
            List<double> sspTemp = new List<double>();
            List<double> Ds = new List<double>();
            // Collects levels shallower than targetDepth, up to and including the deepest valid
            // index. Since depths ascend, these are indices 0..nDepth.
            for (int i = 0; i <= lastIndex; i++)
            {
                if (sspDat.m_depthVec[i] < targetDepth)
                {
                    nDepth++;
                    sspTemp.Add(sspDat.m_sspVec[i]);
                    Ds.Add(sspDat.m_depthVec[i]);
                }
            }

            // estimate values at target depths:
            if (nDepth > -1)
            {

                // Adds a point exactly at targetDepth when the column reaches it or below. For
                // example, target 12 m lies between 10 m (index 2) and 15 m (index 3), giving s10
                // + (s15 − s10) × 2/5.
                if (sspDat.m_depthVec[lastIndex] >= targetDepth)
                {
                    Ds.Add(targetDepth);
                    double newSspVal = sspDat.m_sspVec[nDepth] + (sspDat.m_sspVec[nDepth + 1] - sspDat.m_sspVec[nDepth]) * (targetDepth - sspDat.m_depthVec[nDepth]) / (sspDat.m_depthVec[nDepth + 1] - sspDat.m_depthVec[nDepth]);
                    sspTemp.Add(newSspVal);
                }

                double sampleLengthTot = 0.0;
                List<double> temperatureVec = new List<double>();
                List<double> depthVec = new List<double>();
                bool FlagOffsetDepthFirstSample = false;

                // Skips segments above offsetDown; the first segment that brackets it starts the
                // list at offsetDown, and every later segment appends its lower end.
                for (int k = 0; k < sspTemp.Count - 1; k++)
                {
                    double T1 = sspTemp[k];
                    double T2 = sspTemp[k + 1];
                    double D1 = Ds[k];
                    double D2 = Ds[k + 1];

                    // if you already passed the offset depth, then no need to look or correct
                    if (FlagOffsetDepthFirstSample)
                    {
                        temperatureVec.Add(T2);
                        depthVec.Add(D2);
                    }
                    else
                    {
                        // With offsetDown 0 the first segment matches and m_SoSsurf becomes T1
                        // unchanged. If no segment brackets offsetDown, because it is negative or
                        // deeper than the collected points, the lists stay empty and the average
                        // is NaN.
                        if (D1 <= offsetDown && D2 >= offsetDown)
                        {
                            sspDat.m_SoSsurf = T1 + (T2 - T1) * (offsetDown - D1) / (D2 - D1);
                            temperatureVec.Add(sspDat.m_SoSsurf);
                            depthVec.Add(offsetDown);
                            temperatureVec.Add(T2);
                            depthVec.Add(D2);

                            FlagOffsetDepthFirstSample = true;
                        }
                    }
                }


                if (depthVec.Count > 1)
                {
                    double T1 = 0.0;        double T2 = 0.0;        double D1 = 0.0;        double D2 = 0.0;
                    for (int m = 0; m < temperatureVec.Count - 1; m++)
                    {
                        T1 = temperatureVec[m];
                        T2 = temperatureVec[m+1];
                        D1 = depthVec[m];
                        D2 = depthVec[m+1];

                        if (Math.Abs(D2 - D1) > 0.001 && Math.Abs(T2 - T1) > 0.001)
                        {
                            // For speed linear in depth, ∫dz/c = ln(T2/T1)/gradient. Thin or
                            // near-uniform segments instead use thickness over mean speed.
                            // Example: 0→10 m with 1500→1490 gives ln(0.99333)/(-1) ≈ 0.006689
                            // s/m·m.
                            double dtdz = (T2 - T1) / (D2 - D1);
                            sampleLengthTot = sampleLengthTot + Math.Abs(1.0 / dtdz * Math.Log(T2 / T1));
                        }
                        else
                        {
                            sampleLengthTot = sampleLengthTot + Math.Abs((D2 - D1) / (0.5 * (T2 + T1)));
                        }
                    }

                    // extend the calculation down to the target depth:
                    if (targetDepth - depthVec[depthVec.Count - 1] > 0.01)
                    {
                        // Used when targetDepth was not added because the deepest valid level does
                        // not reach below it. It extrapolates with the last segment's gradient,
                        // using T1, T2, D1 and D2 left over from the loop.
                        double T2sub = 0.0;
                        if (Math.Abs(targetDepth - D2) > 0.001 && Math.Abs(T2 - T1) > 0.001 && Math.Abs(D2 - D1) > 0.001)
                            T2sub = T2 + (targetDepth - D2) * (T2 - T1) / (D2 - D1);
                        else
                            T2sub = T2;

                        sampleLengthTot = sampleLengthTot + (targetDepth - D2) / (0.5 * (T2sub + T2));
                    }


                }

                if (depthVec.Count > 0)
                {
                    if (depthVec.Count == 1)
                        sspDat.m_SoSaverage = temperatureVec[0];
                    else
                    {
                        // Total thickness over total travel time; continuing the example,
                        // 10/0.006689 ≈ 1495 m/s.
                        sspDat.m_SoSaverage = (targetDepth - depthVec[0]) / sampleLengthTot;
                    }
                } 
                else
                {
                    sspDat.m_SoSaverage = double.NaN;
                }


            }
            else
                {
                    sspDat.m_SoSaverage = double.NaN;
                }


        }
        /// <summary>
        /// A fixed subfolder of the common application-data folder, used both by the converters and
        /// by loadSSP.
        /// </summary>
        private static string GetDataPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Ixmebex\\SoundSpeed\\";
        }

        /// <summary>
        /// The file is a sequence of 4-byte floats grouped by longitude, then depth, then latitude:
        /// record = nLat·nDepth·iLong + nLat·i + iLat. For example, nLat 720, nDepth 57, iLong 761,
        /// iLat 224 and i 0 give record 31,231,664. The offset is computed in int; the largest here
        /// (quarter-degree, 102 levels) is about 423 million bytes.
        /// </summary>
        public static double[] loadSSP(int iLong, int iLat, int nDepth, string fname, int nLat)
        {
            double[] vec = new double[nDepth];
            // The file is opened for reading only and may be shared with other readers.
            using (BinaryReader reader = new BinaryReader(File.Open(GetDataPath()  + fname, FileMode.Open, FileAccess.Read, FileShare.Read)))
	        {

	                for (int i = 0; i < nDepth; i++)
	                {
                        int recNumber = nLat * nDepth * iLong + nLat * i + iLat;
                        reader.BaseStream.Seek(recNumber * 4, SeekOrigin.Begin);
		                vec[i] = reader.ReadSingle();
	                }
	        }
            return vec;
        }

    }
}
