/*
 * Appends beacon tilt and water-current readings as CSV rows to a job's RPSLogs folder, starts a
 * new file each week and deletes files whose name time is over a year old. Initialise must run
 * first to set the time provider and the folder. The first Log call then runs housekeeping, which
 * picks the newest file or creates one and stores its name in shared static state. Each successful
 * append reruns housekeeping. File names carry their creation time, which is parsed back from disk
 * to sort, purge and roll files.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;
using System.Text.RegularExpressions;


using Ixmebex;
using Ixmebex.Aquadopp;
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// All state is static, so every caller in the process shares one job folder and one current
    /// file name.
    /// </summary>
    public class RPSLog
    {
        public static bool Initialised { get { return s_bInitialised; } }

        /// <summary>
        /// Returns false and leaves s_bInitialised false when jobName is empty or itp is null. itp
        /// is stored before the checks, so even a failed call replaces the previous time provider.
        /// </summary>
        public static bool Initialise(ITimeProvider itp, string jobName)
        {
            s_TimeProvider = itp;

            if (string.IsNullOrEmpty(jobName))
            {
                s_bInitialised = false;

                WindowsEvent.Log("RPSLog failed Initialise() because JobInfo.JobName is empty");

                return false;
            }

            if (s_TimeProvider == null)
            {
                s_bInitialised = false;

                WindowsEvent.Log("RPSLog failed Initialise() because Time Provider is null");

                return false;
            }

            // The trailing backslash is needed because file names are joined to this path by plain
            // concatenation everywhere else.
            s_LoggingPath = FolderHelper.GetPublicFolderPath() + "\\Ixmebex\\" + ProductSettings.InstallName + "\\Jobs\\" + jobName + "\\RPSLogs\\";

            if (!Directory.Exists(s_LoggingPath))
            {
                SystemSecurity.CreateFolderWithSecurity(s_LoggingPath);
            }

            s_bInitialised = true;
            return s_bInitialised;
        }
     
        /// <summary>
        /// Writes one BeaconSensor row: time, tag, name, depth, raw and corrected pitch and roll,
        /// tilt, temperature, corrections, then three heading values. F2 gives two decimals, so
        /// 1.236 becomes 1.24. Returns false when not initialised, when no current file is set, or
        /// when the write or housekeeping fails.
        /// </summary>
        public static bool Log(InstrumentTime logTime,
            string beaconName, double beaconDepth,
            double rawPitch, double rawRoll, double correctedPitch, double correctedRoll, double tilt, double temperature, double pitchCorrection, double rollCorrection,
            double bopAbsoluteHeading, double riserToBopHeadingOffset, double beaconToRiserHeadingOffset)
        {
            bool bResult = false;

            // The first housekeeping run chooses or creates the current file; without it
            // s_CurrentFileName stays empty and every record is rejected below. The flag is set
            // only when housekeeping succeeded.
            if (!s_bFirstHouseKeepingDone)
            {
                s_bFirstHouseKeepingDone = PerformHouseKeeping();
            }

            if (!s_bInitialised)
            {
                WindowsEvent.Log("RPSLog.Log() failed because s_bInitialised  is false");

                return bResult;
            }

            if (string.IsNullOrEmpty(s_CurrentFileName))
            {
                WindowsEvent.Log("RPSLog.Log() failed because s_CurrentFileName is not set");

                return bResult;
            }

            // The fixed second-column tag lets beacon and water-current rows, which have different
            // column counts, share one file and be told apart.
            bResult = WriteRecord(
                s_TimeProvider.ConvertToCommonTime(logTime).ToString("yyyy/MM/dd HH:mm:ss") + "," +
                "BeaconSensor" + "," +
                beaconName + "," +
                beaconDepth.ToString("F1") + "," +
                rawPitch.ToString("F2") + "," +
                rawRoll.ToString("F2") + "," +
                correctedPitch.ToString("F2") + "," +
                correctedRoll.ToString("F2") + "," +
                tilt.ToString("F2") + "," +
                temperature.ToString("F1") + "," +
                pitchCorrection.ToString("F2") + "," +
                rollCorrection.ToString("F2") + "," +

                bopAbsoluteHeading.ToString("F1") + "," +
                riserToBopHeadingOffset.ToString("F1") + "," +
                beaconToRiserHeadingOffset.ToString("F1")
                );

            return bResult;
        }

        /// <summary>
        /// Writes one WaterCurrent row with the same leading and trailing columns as the beacon
        /// overload. Between them come three vel, sd and amp triples, then speed, heading and
        /// status name; format d writes an amp of 7 as 7.
        /// </summary>
        public static bool Log(InstrumentTime logTime, string beaconName, double beaconDepth,
            double vel1, double sd1, byte amp1,
            double vel2, double sd2, byte amp2,
            double vel3, double sd3, byte amp3,
            double waterCurrentSpeed, double waterCurrentHeadingRelToBop, AquadoppResolver.Status status,
            double bopAbsoluteHeading, double riserToBopHeadingOffset, double beaconToRiserHeadingOffset)
        {
            bool bResult = false;
            if (!s_bFirstHouseKeepingDone)
            {
                s_bFirstHouseKeepingDone = PerformHouseKeeping();
            }

            if (!s_bInitialised)
            {
                WindowsEvent.Log("RPSLog.Log() failed because s_bInitialised  is false");

                return bResult;
            }

            if (string.IsNullOrEmpty(s_CurrentFileName))
            {
                WindowsEvent.Log("RPSLog.Log() failed because s_CurrentFileName is not set");

                return bResult;
            }

            bResult = WriteRecord(
                s_TimeProvider.ConvertToCommonTime(logTime).ToString("yyyy/MM/dd HH:mm:ss") + "," +
                "WaterCurrent" + "," +
                beaconName + "," +
                beaconDepth.ToString("F1") + "," +
                vel1.ToString("F1") + "," +
                sd1.ToString("F1") + "," +
                amp1.ToString("d") + "," +
                vel2.ToString("F1") + "," +
                sd2.ToString("F1") + "," +
                amp2.ToString("d") + "," +
                vel3.ToString("F1") + "," +
                sd3.ToString("F1") + "," +
                amp3.ToString("d") + "," +
                waterCurrentSpeed.ToString("F1") + "," +
                waterCurrentHeadingRelToBop.ToString("F1") + "," +
                status.ToString() + "," +

                bopAbsoluteHeading.ToString("F1") + "," +
                riserToBopHeadingOffset.ToString("F1") + "," +
                beaconToRiserHeadingOffset.ToString("F1")
                );

            return bResult;
        }

        /// <summary>
        /// Opens, appends and closes the file for every record, so each row is on disk on return,
        /// and FileShare.Read lets others read meanwhile. The result is that of the housekeeping
        /// run after the write, so a written row can still yield false.
        /// </summary>
        private static bool WriteRecord(string record)
        {
            bool bResult = false;

            try
            {
                using (FileStream fs = new FileStream(s_LoggingPath + s_CurrentFileName, FileMode.Append, FileAccess.Write, FileShare.Read))
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.WriteLine(record);
                }

                // Rerunning housekeeping after each write is what rolls to a new weekly file and
                // purges old ones while logging continues.
                bResult = PerformHouseKeeping();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);

                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Sorts the listed files oldest first, deletes expired ones, then keeps the newest as
        /// current or creates a new one. Returns false if listing or creation fails or anything
        /// throws.
        /// </summary>
        private static bool PerformHouseKeeping()
        {
            bool bResult = false;

            try
            {
                List<LogFileInfo> logFiles = GetLogCsvFileList();
                if (logFiles == null)
                {
                    // Something failed, save ourselves further exceptions
                    return bResult;
                }

                // We always sort our list. Check it's sorted
                logFiles.Sort(new LogFileInfoSorter());

                CommonTime now = s_TimeProvider.GetApproximateCommonTime();

                //-----
                // Now check from earliest file time whether any logs need to be deleted

                if (logFiles.Count > 0)
                {
                    var fileInfo = logFiles[0];
                    // With the 365-day span, a file stamped 366 days before now is deleted and one
                    // stamped 364 days before is kept.
                    CommonTime logsPurgeTime = now - s_LogFilesPurgeTimeSpan;

                    // The list is sorted ascending, so deletion works from the front and stops at
                    // the first file inside the window.
                    while (fileInfo.FileNameDateTime < logsPurgeTime)
                    {
                        // Remove the first entry in our sorted log file list
                        logFiles.RemoveAt(0);

                        // We have the file name from the file info, so remove it from disk
                        try
                        {
                            // A failed delete is only logged; the entry is already removed from
                            // the list, so the loop moves on and the next run tries the file
                            // again.
                            File.Delete(s_LoggingPath + fileInfo.FileName);
                        }
                        catch (Exception e)
                        {
                            WindowsEvent.Log(e);
                        }

                        if (logFiles.Count <= 0)
                        {
                            break;
                        }

                        fileInfo = logFiles[0];
                    }

                    //-----
                    // Now we should either have zero readable logs

                    if (logFiles.Count > 0)
                    {
                        // We do have readable logs ...
                        var lastLogCreationTime = logFiles[logFiles.Count - 1];

                        // ... we know the creationTime for the last file, so check whether we should create a new file
                        if (now > lastLogCreationTime.FileNameDateTime + s_TimeSpanPerLogFile)
                        {
                            // If the newest file is stamped 8 days before now, 8 exceeds the 7-day
                            // span and a new file is made; at 6 days the newest stays current.
                            bResult = CreateNewFile(now);
                        }
                        else
                        {
                            // ... we do have readable logs, but haven't reached our creation deadline. Stick with the latest file and exit
                            s_CurrentFileName = logFiles[logFiles.Count - 1].FileName;
                            bResult = true;
                        }
                    }
                    else
                    {
                        // Create a new file, having deleted the old ones
                        bResult = CreateNewFile(now);
                    }
                }
                else
                {
                    // Create a new file, we didn't even have readable logs before
                    bResult = CreateNewFile(now);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bResult;
        }

        /// <summary>
        /// Scans only the top folder level and keeps .csv files whose path matches s_RegExpr. Files
        /// that do not match are ignored and never purged. An exception for one file is logged and
        /// that file skipped. A folder listing failure returns null so housekeeping stops, rather
        /// than an empty list, which would create a file.
        /// </summary>
        private static List<LogFileInfo> GetLogCsvFileList()
        {
            var logFiles = new List<LogFileInfo>();

            try
            {
                var listOfFullPathLogFiles = new List<String>(Directory.GetFiles(s_LoggingPath, "*.csv", SearchOption.TopDirectoryOnly));
                foreach (var filePath in listOfFullPathLogFiles)
                {
                    try
                    {
                        var fileSearchResult = s_RegExpr.Match(filePath);
                        if (fileSearchResult.Success)
                        {
                            // Groups 1 to 6 are year, month, day, hour, minute and second. Each
                            // must be all digits, so the TryParse calls succeed for any match.
                            var captures = fileSearchResult.Groups[1].Captures[0];
                            var captures2 = fileSearchResult.Groups[2].Captures[0];
                            var captures3 = fileSearchResult.Groups[3].Captures[0];
                            var captures4 = fileSearchResult.Groups[4].Captures[0];
                            var captures5 = fileSearchResult.Groups[5].Captures[0];
                            var captures6 = fileSearchResult.Groups[6].Captures[0];

                            int fnYear = 0, fnMonth = 0, fnDay = 0;
                            int fnHour = 0, fnMinute = 0, fnSecond = 0;

                            if (int.TryParse(captures.Value, out fnYear) &&
                                int.TryParse(captures2.Value, out fnMonth) &&
                                int.TryParse(captures3.Value, out fnDay) &&
                                int.TryParse(captures4.Value, out fnHour) &&
                                int.TryParse(captures5.Value, out fnMinute) &&
                                int.TryParse(captures6.Value, out fnSecond)
                                )
                            {
                                // We have a recognised CSV filename
                                var ct = new CommonTime(fnYear, fnMonth, fnDay, fnHour, fnMinute, fnSecond);
                                var lfi = new LogFileInfo(Path.GetFileName(filePath), ct);
                                logFiles.Add(lfi);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);

                // Return a null to tell calling code to not proceeed with housekeeping
                logFiles = null;
            }

            return logFiles;
        }

        /// <summary>
        /// Names the file RPS_yyyyMMdd_HHmmss.csv, the layout s_RegExpr parses back, and grants
        /// full control to SYSTEM and the built-in Users group. s_CurrentFileName is set before the
        /// create, so it keeps the new name even if creation throws.
        /// </summary>
        private static bool CreateNewFile(CommonTime utcNow)
        {
            bool bResult = false;

            try
            {
                s_CurrentFileName = "RPS_" + utcNow.ToString("yyyyMMdd_HHmmss") + ".csv";
                string fileAndPath = s_LoggingPath + s_CurrentFileName;

                // Throw on existing files
                new FileStream(fileAndPath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.ReadWrite).Close();

                SystemSecurity.AddFileSecurity(fileAndPath, "SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);

                System.Security.Principal.SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
                // Users is given by its well-known SID, so every local user account can read and
                // write new log files.
                SystemSecurity.AddFileSecurity(fileAndPath, sid, FileSystemRights.FullControl, AccessControlType.Allow);

                bResult = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);

                bResult = false;
            }

            return bResult;
        }

        private static string s_LoggingPath = "";
        private static string s_CurrentFileName = "";
        private static TimeSpan s_LogFilesPurgeTimeSpan = new TimeSpan(365, 0, 0, 0); // days, hours, mins, seconds
        /// <summary>
        /// A new file starts once now is later than the newest file's name time plus this span.
        /// </summary>
        private static TimeSpan s_TimeSpanPerLogFile = new TimeSpan(7, 0, 0, 0); // 7 days = 1 week
        private static bool s_bInitialised = false;
        private static ITimeProvider s_TimeProvider = null;
        private static bool s_bFirstHouseKeepingDone = false;

        /// <summary>
        /// Unanchored, so it matches the RPS_ name anywhere in the full path; the extension ignores
        /// case.
        /// </summary>
        private static string s_sExpr = @"RPS_([0-9][0-9][0-9][0-9])([0-9][0-9])([0-9][0-9])_([0-9][0-9])([0-9][0-9])([0-9][0-9])\.[cC][sS][vV]";
        private static Regex s_RegExpr = new Regex(s_sExpr, RegexOptions.Compiled | RegexOptions.Singleline);
    }

    /// <summary>
    /// The time parsed from the name, not file system dates, drives sorting, purging and roll-over.
    /// </summary>
    public class LogFileInfo
    {
        public string FileName;
        public CommonTime FileNameDateTime;

        public LogFileInfo(string name, CommonTime dt)
        {
            this.FileName = name;
            this.FileNameDateTime = dt;
        }

        public override string ToString()
        {
            return FileName + "   " + FileNameDateTime.ToString("yyyy/MM/dd HH:mm:ss");
        }
    };

    /// <summary>
    /// Orders entries by FileNameDateTime, giving the oldest-first order housekeeping relies on.
    /// </summary>
    public class LogFileInfoSorter : System.Collections.Generic.IComparer<LogFileInfo>
    {
        public int Compare(LogFileInfo fileA, LogFileInfo fileB)
        {
            return CommonTime.Compare(fileA.FileNameDateTime, fileB.FileNameDateTime);
        }
    }
}
