/*
 * Rotating log writer that keeps one stream open at a time and decides before every write whether
 * to switch files. Each Write takes the write lock and runs CalculateFileNameAndTruncate, which
 * creates the stream on first use, moves logging into a renamed job folder when the current job
 * name changes, and reopens on elapsed time or size. GenerateName builds every file name from a
 * timestamp and a counter that cycles from 1 to the configured number of files, deleting the file
 * it is about to reuse. Set up through the full constructor or Initialise before writing; Close
 * ends logging for good.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Ixmebex.Helpers;
using Ixmebex.Time;

namespace Ixmebex.DataLogger
{
    public class Logger
    {
        /// <summary>
        /// Current sink; null until the first write creates it and again after Close.
        /// </summary>
        ILoggerStream m_iLoggerStream;

        LoggingType m_eLoggingType = Ixmebex.DataLogger.LoggingType.Size;
        LoggingMethod ELoggingMethod;
        string m_sInitialFileName = string.Empty;
        string m_sPathName = string.Empty;
        string m_sLogFileName = string.Empty;
        string m_sJobsFolder = string.Empty;
        string m_sJobFolder = string.Empty;
        string m_sOldJobFolder = string.Empty;
        PCInstrumentTime m_CurrentTime = PCInstrumentTime.MinValue;
        /// <summary>
        /// Rotation threshold: seconds when rotating by time, bytes when rotating by size.
        /// </summary>
        int m_nDuration = 0;
        /// <summary>
        /// Counter of the file last used; GenerateName increments it before building a name, so it
        /// starts at the last number found on disk.
        /// </summary>
        int m_nPrefix = 1;
        int m_nNumberOfFiles = 10;
        /// <summary>
        /// Set by Close; afterwards writes return false and no new stream is created.
        /// </summary>
        bool m_bClosed = false;
        ITimeProvider m_iTimeProvider;
        /// <summary>
        /// Recognises generated log names: a name containing "_123456_CommsLog#000003" yields Name
        /// Comms and LogNumber 000003, so only base names ending in Log before the counter are
        /// matched.
        /// </summary>
        static readonly Regex s__logFilematcherRegex = new Regex(@"_\d+_(?<Name>(.+))Log\#(?<LogNumber>\d+)", RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Limits the event log to the first write failure; later failures are dropped silently.
        /// </summary>
        bool m_bLogFailedOnce = false;

        // Lock for simple text file logger
        private readonly LevelledReaderWriterLockSlim m_LoggerWriteLock = new LevelledReaderWriterLockSlim(1, "m_LoggerWriteLock");

        #region Constructors
        public Logger()
        {
        }

        /// <summary>
        /// sPathName is joined to the file name with no separator added, so it must end in one.
        /// With a null time provider the object is left unconfigured and no error is raised; an
        /// empty file name throws.
        /// </summary>
        public Logger(string sPathName, string sFileName, LoggingMethod eLoggingMethod, LoggingType eLoggingType, int nTimeInSecondsOrSizeInBytes, int nNumberOfFiles, bool LodestarLogging, ITimeProvider iTimeProvider, string sDefaultExtension = ".txt")
        {
            if (iTimeProvider != null)
            {
                if (!String.IsNullOrEmpty(sFileName))
                {
                    JobsFolder = sPathName;
                    JobFolder = JobsFolder;

                    LogFileName = sFileName;

                    FileName = JobFolder + sFileName;

                    // Temp solution for missing log
                    m_sPathName = JobFolder;

                    Duration = nTimeInSecondsOrSizeInBytes;
                    m_nNumberOfFiles = nNumberOfFiles;
                    m_eLoggingType = eLoggingType;
                    m_iTimeProvider = iTimeProvider;
                    m_CurrentTime = PCInstrumentTime.Now;
                    // Continues numbering from the newest matching file already in the folder, or
                    // from 0 when none is found, so the first new file is number 1.
                    m_nPrefix = GetLastUsedLogFileNamePrefix(sPathName, sFileName);
                }
                else
                {
                    throw new ApplicationException("Logger::Logger() - NULL or Empty filename given unable to create Logger object");
                }
            }
        }

        public ITimeProvider TimeProvider { get { return m_iTimeProvider; } }

        /// <summary>
        /// Repeats the constructor's setup without the time-provider check and throws the same
        /// exception on an empty file name.
        /// </summary>
        public bool Initialise(string sPathName, string sFileName, LoggingMethod eLoggingMethod, LoggingType eLoggingType, int nTimeInSecondsOrSizeInBytes, int nNumberOfFiles, bool LodestarLogging, ITimeProvider iTimeProvider)
        {
            bool bRetVal = false;
            if (!String.IsNullOrEmpty(sFileName))
            {

                JobsFolder = sPathName;
                JobFolder = JobsFolder;

                LogFileName = sFileName;

                FileName = JobFolder + sFileName;

                // Temp solution for missing log
                m_sPathName = JobFolder;

                Duration = nTimeInSecondsOrSizeInBytes;
                m_nNumberOfFiles = nNumberOfFiles;
                m_eLoggingType = eLoggingType;
                m_iTimeProvider = iTimeProvider;
                m_CurrentTime = PCInstrumentTime.Now;
                m_nPrefix = GetLastUsedLogFileNamePrefix(sPathName, sFileName);
                bRetVal = true;
            }
            else
            {
                throw new ApplicationException("Logger::Logger() - NULL or Empty filename given unable to create Logger object");
            }

            return bRetVal;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Close is permanent: the flag blocks every later write and stream creation.
        /// </summary>
        public void Close()
        {
            m_bClosed = true;
            if (m_iLoggerStream != null)
            {
                m_iLoggerStream.Close();
                m_iLoggerStream = null;
            }
        }

        /// <summary>
        /// Returns false once closed or when no stream exists; only the first exception is sent to
        /// the event log.
        /// </summary>
        public bool Write(InstrumentTime logTime, byte[] bytesToLog, bool bLogDataInHexadecimal = false, string sExtraField = "")
        {
            if (m_bClosed)
                return false;

            bool bRetVal = false;

            using (m_LoggerWriteLock.EnterWrite(33000))
            {
                try
                {
                    // Rotation runs before the record is written, so the record lands in whichever
                    // file is current after the checks.
                    CalculateFileNameAndTruncate();
                    if (m_iLoggerStream != null)
                    {
                        bRetVal = m_iLoggerStream.Write(logTime, bytesToLog,
                            bLogDataInHexadecimal, sExtraField);
                    }

                }
                catch (Exception ex)
                {
                    if (!m_bLogFailedOnce)
                    {
                        WindowsEvent.Log(ex);
                        m_bLogFailedOnce = true;
                    }
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Raw variant: the bytes go straight to the stream with no timestamp, hex or line
        /// formatting.
        /// </summary>
        public bool Write(byte[] bytesToLog)
        {
            if (m_bClosed)
                return false;

            bool bRetVal = false;
            try
            {
                using (m_LoggerWriteLock.EnterWrite(33000))
                {
                    CalculateFileNameAndTruncate();
                    if (m_iLoggerStream != null)
                    {
                        bRetVal = m_iLoggerStream.Write(bytesToLog);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!m_bLogFailedOnce)
                {
                    WindowsEvent.Log(ex);
                    m_bLogFailedOnce = true;
                }
            }

            return bRetVal;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Replaces the current stream with one opened under a newly generated name. It closes
        /// nothing itself, and does nothing after Close or for a method it does not handle.
        /// </summary>
        void ConfigureLoggerMethod(string sLoggingLocation, LoggingMethod eLoggingMethod)
        {
            if (!m_bClosed)
            {
                switch (eLoggingMethod)
                {
                    case LoggingMethod.File:
                        m_iLoggerStream = new FileLogger(GenerateName(), m_iTimeProvider);
                        break;

                    case LoggingMethod.Ethernet:
                        m_iLoggerStream = new EthernetLogger(GenerateName(), m_iTimeProvider);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Uses three separate try blocks, so a failure creating the stream, following a job rename
        /// or rotating is logged without stopping the later stages.
        /// </summary>
        void CalculateFileNameAndTruncate()
        {
            try
            {
                if (m_iLoggerStream == null)
                {
                    ConfigureLoggerMethod(FileName, LoggingMethod);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            try
            {
                // The path is rebuilt on every write from JobsFolder, which never changes after
                // setup, and the current JobInfo.JobName. For example, JobsFolder
                // C:\Data\Jobs\Alpha\CommsLogs\ with job name Beta gives
                // C:\Data\Jobs\Beta\CommsLogs\. If that differs from JobFolder, the old folder is
                // remembered and a new stream is opened, and GenerateName then points FileName at
                // the new folder.
                if (LoggingMethod == LoggingMethod.File)
                {
                    // replace job name in the saved path.
                    int nJobNameStartPos = JobsFolder.IndexOf(@"\Jobs\", 0);

                    // did we find the jobs folder
                    if (nJobNameStartPos != -1)
                    {
                        // job name starts after the jobs folder
                        nJobNameStartPos += 6;

                        // Searching from the job name onwards finds the first folder after it,
                        // preferring CommsLogs, then INSLogs, then any backslash.
                        int startLogFilePathDelimiter = JobsFolder.IndexOf(@"\CommsLogs\", nJobNameStartPos);
                        if (startLogFilePathDelimiter == -1)
                        {
                            // Maybe this is an INS log folder
                            startLogFilePathDelimiter = JobsFolder.IndexOf(@"\INSLogs\", nJobNameStartPos);
                        }

                        if (startLogFilePathDelimiter == -1)
                        {
                            // Could be some legacy job configuration so do this instead
                            startLogFilePathDelimiter = JobsFolder.IndexOf(@"\", nJobNameStartPos);
                        }

                        // With no delimiter the copy resumes at the job name itself, so the old
                        // name is appended after the new one.
                        if (startLogFilePathDelimiter == -1)
                        {
                            // so we could be in an old job - take a gamble and copy from the job name
                            startLogFilePathDelimiter = nJobNameStartPos;
                        }

                        // initialise new path with part of existing job path up to job name
                        string sNewPath = JobsFolder.Substring(0, nJobNameStartPos);

                        // append new job name  
                        sNewPath += JobInfo.JobName;

                        // copy rest of path after job name
                        sNewPath += JobsFolder.Substring(startLogFilePathDelimiter);

                        // did the path change
                        if (sNewPath.CompareTo(JobFolder) != 0)
                        {
                            // remember old path
                            OldJobFolder = JobFolder;

                            // set new path
                            JobFolder = sNewPath;
                            m_sPathName = JobFolder;

                            // delete last logged file.
                            if (m_iLoggerStream != null)
                            {
                                m_iLoggerStream.Close();
                                m_iLoggerStream = null;
                            }
                            ConfigureLoggerMethod(FileName, LoggingMethod);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            try
            {
                // Rotation is checked after any job move, so the threshold applies to whichever
                // stream is now open.
                switch (LoggingType)
                {
                    case LoggingType.Time:
                        CalculateForTime();
                        break;
                    case LoggingType.Size:
                        CalculateForSize();
                        break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Compares PC clock time, not the record's instrument time, against m_CurrentTime, which
        /// is set at setup rather than when the first file opens. With Duration 3600, a new file
        /// starts on the first write at least an hour after the last switch.
        /// </summary>
        void CalculateForTime()
        {
            if (m_iLoggerStream != null)
            {
                if (((PCInstrumentTime.Now) - m_CurrentTime).TotalSeconds >= Duration)
                {
                    m_CurrentTime = PCInstrumentTime.Now;
                    m_iLoggerStream.Close();
                    ConfigureLoggerMethod(FileName, LoggingMethod);
                }
            }
        }

        /// <summary>
        /// Size is checked before writing, so a file can exceed the threshold by up to one record;
        /// e.g. Duration 1000000 switches once the file holds 999999 bytes. A Duration of 0 or less
        /// disables size rotation.
        /// </summary>
        void CalculateForSize()
        {
            if (m_iLoggerStream != null && Duration > 0)
            {
                if (m_iLoggerStream.CurrentSize() >= Duration - 1)
                {
                    m_iLoggerStream.Close();
                    ConfigureLoggerMethod(FileName, LoggingMethod);
                }
            }
        }

        /// <summary>
        /// Scans m_sPathName, the current job folder, for generated logs whose Name plus Log is
        /// the base of LogFileName. It deletes those numbered above the file count and the one numbered
        /// m_nPrefix, the number about to be reused. Failures go to the console only.
        /// </summary>
        void DeleteExistingFile()
        {
            try
            {
                DirectoryInfo theDirectory = new DirectoryInfo(m_sPathName);
                if (theDirectory.Exists)
                {
                    FileInfo[] theFiles = theDirectory.GetFiles();
                    for (int i = 0; i < theFiles.Length; i++)
                    {
                        if (s__logFilematcherRegex.IsMatch(theFiles[i].Name))
                        {
                            Match m = s__logFilematcherRegex.Match(theFiles[i].Name);

                            int nLogFileNumber;
                            if (int.TryParse(m.Groups["LogNumber"].Value, out nLogFileNumber))
                            {
                                string sLogName = m.Groups["Name"].Value;
                                if (!String.IsNullOrEmpty(sLogName) && String.Equals(sLogName + "Log", Path.GetFileNameWithoutExtension(m_sLogFileName), StringComparison.OrdinalIgnoreCase))
                                {
                                    if (nLogFileNumber > m_nNumberOfFiles)
                                    {
                                        theFiles[i].Delete();
                                    }
                                    else if (nLogFileNumber == m_nPrefix)
                                    {
                                        // If we are at configured maximum for this log, need to delete and rewrite the existing
                                        theFiles[i].Delete();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("The process failed: {0}", ex.ToString());
            }
        }
        /// <summary>
        /// Called for every new stream. For example, FileName C:\J\CommsLog.txt with counter 10 and
        /// 10 files wraps to 1, deletes the old #000001 file and returns
        /// C:\J\&lt;yyyyMMdd_HHmmss&gt;_CommsLog#000001.txt. After a job move it also rebases
        /// FileName on the new JobFolder and swaps the old folder for the new one in the returned
        /// name, then clears OldJobFolder so this happens only once. Returns empty when FileName is
        /// empty.
        /// </summary>
        string GenerateName()
        {
            string sRetVal = string.Empty;

            if (!String.IsNullOrEmpty(FileName))
            {
                // next index
                m_nPrefix++;

                // wrap around
                if (m_nPrefix > m_nNumberOfFiles)
                    m_nPrefix = 1;

                // delete last logged file.
                DeleteExistingFile();

                // Get a fresh copy
                sRetVal = string.Copy(FileName);

                // insert date and time into path
                int nPathPos = sRetVal.LastIndexOf(@"\");
                if (nPathPos >= 0)
                {
                    // The approximate common time goes after the last backslash, so it prefixes
                    // the file name rather than the folder.
                    sRetVal = sRetVal.Insert(nPathPos + 1, (m_iTimeProvider.GetApproximateCommonTime().ToString("yyyyMMdd_HHmmss") + @"_"));
                }
                else
                {
                    sRetVal = (m_iTimeProvider.GetApproximateCommonTime().ToString("yyyyMMdd_HHmmss") + @"_") + sRetVal;
                }

                // insert counter prefix into filenname
                nPathPos = sRetVal.LastIndexOf(@".");
                if (nPathPos >= 0)
                {
                    // D6 pads the counter to six digits, e.g. 7 becomes #000007, which is the
                    // fixed width GetLastUsedLogFileNamePrefix reads back.
                    sRetVal = sRetVal.Insert(nPathPos, (@"#" + m_nPrefix.ToString("D6")));
                }
                else
                {
                    sRetVal = sRetVal + @"#" + m_nPrefix.ToString("D6");
                }

                // is this first time through after a job change?
                if (!String.IsNullOrEmpty(OldJobFolder))
                {
                    // make new name
                    FileName = JobFolder + LogFileName;
                    // Adjust the log name to take new Job Name into account.
                    sRetVal = sRetVal.Replace(OldJobFolder, JobFolder);

                    // clear old job folder so no more updates
                    OldJobFolder = string.Empty;
                }
            }

            return sRetVal;
        }

        /// <summary>
        /// Builds a wildcard from the name before its last dot, e.g. CommsLog.txt gives *CommsLog*,
        /// and returns the matching file in sPathName with the latest write time. Returns empty
        /// when the name has no dot, the folder is missing, nothing matches or an error occurs.
        /// </summary>
        static string GetLastUsedLogFile(string sPathName, string sLogFileName)
        {
            string sLastUsedLogFile = string.Empty;
            try
            {
                string sPattern = string.Copy(sLogFileName);
                int nIndex = sPattern.LastIndexOf(@".");
                if (nIndex >= 0)
                {
                    sPattern = sPattern.Substring(0, nIndex);
                    sPattern = @"*" + sPattern + @"*";

                    // will only search the specified folder
                    // not a general directory search
                    if (Directory.Exists(sPathName))
                    {
                        string[] sFileNames = Directory.GetFiles(sPathName, sPattern);
                        if (sFileNames != null && sFileNames.Length > 0)
                        {
                            sLastUsedLogFile = sFileNames[0];

                            foreach (string sFile in sFileNames)
                            {
                                File.GetLastWriteTime(sFile);
                                if (File.GetLastWriteTime(sFile) > File.GetLastWriteTime(sLastUsedLogFile))
                                    sLastUsedLogFile = sFile;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // We cannot allow an exception at this point else
                // rest of initialisation does not get set up, which causes a crash soon after
                WindowsEvent.Log(ex);
            }
            return sLastUsedLogFile;
        }

        /// <summary>
        /// Reads the six characters after the last '#', e.g. ..._CommsLog#000004.txt gives 4.
        /// Returns 0 when no file is found or those characters are missing or not a number.
        /// </summary>
        static int GetLastUsedLogFileNamePrefix(string sPathName, string sLogFileName)
        {
            int nValue = 0;

            try
            {
                string sLastUsedLogFile = Logger.GetLastUsedLogFile(sPathName, sLogFileName);

                if (sLastUsedLogFile != string.Empty)
                {
                    int n = sLastUsedLogFile.LastIndexOf("#");
                    int.TryParse((sLastUsedLogFile.Substring(n + 1, 6)), out nValue);
                }
            }
            catch (Exception ex)
            {
                // We cannot allow an exception at this point else
                // rest of initialisation does not get set up, which causes a crash soon after
                WindowsEvent.Log(ex);
            }

            return nValue;
        }

        #endregion

        #region Private Properties
        string LogFileName
        {
            get { return m_sLogFileName; }
            set { m_sLogFileName = value; }
        }

        string JobFolder
        {
            get { return m_sJobFolder; }
            set { m_sJobFolder = value; }
        }

        string OldJobFolder
        {
            get { return m_sOldJobFolder; }
            set { m_sOldJobFolder = value; }
        }

        string JobsFolder
        {
            get { return m_sJobsFolder; }
            set { m_sJobsFolder = value; }
        }

        string FileName
        {
            get { return m_sInitialFileName; }
            set { m_sInitialFileName = value; }
        }

        LoggingMethod LoggingMethod
        {
            get { return ELoggingMethod; }
        }

        LoggingType LoggingType
        {
            get { return m_eLoggingType; }
        }

        /// <summary>
        /// Seconds or bytes, depending on LoggingType.
        /// </summary>
        int Duration
        {
            get { return m_nDuration; }
            set { m_nDuration = value; }
        }
        #endregion
    }
}
