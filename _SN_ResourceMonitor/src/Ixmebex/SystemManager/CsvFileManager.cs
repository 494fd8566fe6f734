/*
 * Keeps rolling CSV performance logs and their ZIP archives. PerfLogManagement holds the size,
 * count and age limits and is saved to or loaded from an XML control file.
 * CSVFileManager.Initialize creates the folders and loads or writes that file. It then either
 * appends to the most recent log, or archives the existing logs, prunes old archives, deletes the
 * archived logs and starts a new file with a header row. LogCounterValues writes one row per call
 * and rolls over to a new file once the size limit is passed. Close flushes and releases the open
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Xml;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    [Serializable]
    public class PerfLogManagement
    {
        /// <summary>
        /// Defaults used when no control file is read: 10,000,000 bytes per log, 10 logs per
        /// archive, 10 days of archives, and at least 10 archives kept.
        /// </summary>
        public int PerfLogsMaxSize { get; set; } = 10000000;
        public int PerfLogFilePerArchive { get; set; } = 10;
        public int KeepArchiveNumberOfDays { get; set; } = 10;
        public int KeepMinArchNumberOfFiles { get; set; } = 10;

        public PerfLogManagement()
        { }

        public PerfLogManagement(eArchiveByType archPerfLogType, eArchiveByType manageArchType, int perfLogsMaxSize, int perfLogFilePerArch, int keepArchNumOfDays, int keepMinArchNumOfFiles)
        {
            ArchivePerfLogType = archPerfLogType;
            ManageArchiveType = manageArchType;
            PerfLogsMaxSize = perfLogsMaxSize;
            PerfLogFilePerArchive = perfLogFilePerArch;
            KeepArchiveNumberOfDays = keepArchNumOfDays;
            KeepMinArchNumberOfFiles = keepMinArchNumOfFiles;
        }

        public eArchiveByType ArchivePerfLogType { get; set; }
        public eArchiveByType ManageArchiveType { get; set; }

        //-------------------------------------------------------------------------------------------
        /// <summary>
        /// This function saves the performance log management settings as XML.
        /// </summary>
        /// <param name="path">The path of the xml file to write.</param>
        //--------------------------------------------------------------------------
        public static void Save(string path, PerfLogManagement plm)
        {
            try
            {
                // StreamWriter(path) creates or overwrites the file. Any failure is logged and not
                // rethrown, so callers cannot tell whether the settings were written.
                using (StreamWriter writer = new StreamWriter(path))
                {
                    XmlSerializer serializer = new XmlSerializer(plm.GetType());
                    serializer.Serialize(writer, plm);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "_SN_ResourceMonitor: PerfLogManagement.Save() exception");
            }
        }

        //-------------------------------------------------------------------------------------------
        /// <summary>
        /// This function loads the performance log management settings from XML.
        /// </summary>
        /// <param name="path">The xml file that contains the settings.</param>
        //--------------------------------------------------------------------------
        public static PerfLogManagement Load(string path)
        {
            // Returns null when the file is missing or its root element does not match. Returns a
            // default instance when reading or deserializing throws. Callers must handle both.
            PerfLogManagement plm = null;
            try
            {
                if (File.Exists(path))
                {
                    using (StreamReader reader = new StreamReader(path))
                    using (XmlTextReader textReader = new XmlTextReader(reader))
                    {
                        // With no resolver, external resources referenced by the XML are not fetched
                        // while reading.
                        textReader.XmlResolver = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(PerfLogManagement));
                        if (serializer.CanDeserialize(textReader))
                        {
                            try
                            {
                                plm = serializer.Deserialize(textReader) as PerfLogManagement;
                            }
                            catch (Exception e)
                            {
                                WindowsEvent.Log(e, "_SN_ResourceMonitor: PerfLogManagement.Load() exception");
                                plm = new PerfLogManagement();
                            }
                        }
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e, "_SN_ResourceMonitor: PerfLogManagement.Load() exception");
                plm = new PerfLogManagement();
            }
            return plm;
        }
    }

    public class CSVFileManager
    {
        private StreamWriter m_PerfLogsStreamWriter;
        private string m_ArchivePath = string.Empty;

        private string m_PerfLogsPath = string.Empty;
        private string m_PerfLogCurrentFile = string.Empty;

        private List<CounterValue> m_HeaderItemList;

        private PerfLogManagement m_Plm = new PerfLogManagement();

        public CSVFileManager()
        { }

        /// <summary>
        /// Returns false only when an exception escapes the setup steps. The helpers log and
        /// swallow their own errors, so true does not guarantee an open log file. When
        /// bCreateNewPerflogFile is false, logging resumes in the most recent existing log.
        /// </summary>
        public bool Initialize(string productName, List<CounterValue> headerItemList, bool bCreateNewPerflogFile)
        {
            bool status = false;
            try
            {
                m_HeaderItemList = headerItemList;

                m_PerfLogsPath = Utilities.GetPublicFolderPath();
                // If GetPublicFolderPath returned an empty string, this path begins with a
                // backslash and resolves against the root of the current drive.
                m_PerfLogsPath = m_PerfLogsPath + "\\Ixmebex\\" + productName + "\\System\\PerfLogs\\";
                if (!Directory.Exists(m_PerfLogsPath))
                {
                    // The folder is created with full-control rules for the built-in System
                    // Operators and Users groups, set through Utilities.
                    DirectorySecurity ds = new DirectorySecurity();
                    Utilities.SetUserDirectorySecurity(ds);
                    Directory.CreateDirectory(m_PerfLogsPath, ds);
                }

                m_ArchivePath = Utilities.GetPublicFolderPath();
                m_ArchivePath = m_ArchivePath + "\\Ixmebex\\" + productName + "\\Archives\\";
                if (!Directory.Exists(m_ArchivePath))
                {
                    DirectorySecurity dsArchive = new DirectorySecurity();
                    Utilities.SetUserDirectorySecurity(dsArchive);
                    Directory.CreateDirectory(m_ArchivePath, dsArchive);
                }

                string sPerfLogMgmtControlFile = FolderHelper.GetPrivateFolderPath();
                sPerfLogMgmtControlFile += "\\Ixmebex\\Common\\Config\\PerfLogMgmtControl.xml";
                // An existing control file is read; otherwise the current defaults are written out
                // so the file exists next time.
                if (File.Exists(sPerfLogMgmtControlFile))
                {
                    LoadPerfLogManagementInfo(sPerfLogMgmtControlFile);
                }
                else
                {
                    PerfLogManagement.Save(sPerfLogMgmtControlFile, m_Plm);
                }

                bool bFoundPerfLogFile = false;
                if (!bCreateNewPerflogFile)
                {
                    bFoundPerfLogFile = TryOpenExistingPerfLogFile();
                }

                if (!bFoundPerfLogFile)
                {
                    // Order matters: logs are zipped first, archives are pruned, and then the
                    // listed logs are deleted (all .cspv files if the list is null). The new log
                    // is created last, so it is neither zipped nor deleted.
                    List<string> perfLogsArchived = ZipExistingPerfLogCSVFiles(bAtStartup: true);
                    ManageZIPFiles();
                    DeletePerfLogCSVFiles(perfLogsArchived);
                    CreateNewPerfLogFile(m_HeaderItemList);
                }

                status = true;
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e, "_SN_ResourceMonitor: CSVFileManager.Initialize() exception");
                status = false;
            }
            return status;
        }


        private void LoadPerfLogManagementInfo(string sPerfLogMgmtControlFile)
        {
            try
            {
                if (File.Exists(sPerfLogMgmtControlFile))
                {
                    try
                    {
                        m_Plm = PerfLogManagement.Load(sPerfLogMgmtControlFile);
                        if (m_Plm == null)
                        {
                            m_Plm = new PerfLogManagement();
                        }
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e, "_SN_ResourceMonitor: ProfileSet.Load() exception");
                        m_Plm = new PerfLogManagement();
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void LogCounterValues(ResourceMonitorControl resourceMonitorControl, List<CounterValue> valueList)
        {
            try
            {
                // Sorts in place with CounterValueComparer. Header columns follow headerItemList's
                // own order, so that list must already be in the same order for values to line up
                // under their headers.
                valueList.Sort(new CounterValueComparer());

                string outputString = string.Empty;
                DateTime dtNow = DateTime.UtcNow;
                // Without a control object, the row gets a QPC time of 0 and the current UTC time
                // as its PTP time.
                long qpcTime = 0;
                DateTime ptpTime = dtNow;
                if (resourceMonitorControl != null)
                {
                    qpcTime = resourceMonitorControl.GetQpcTimeNow(dtNow);
                    ptpTime = resourceMonitorControl.GetPtpTimeNow(dtNow);
                }

                outputString += qpcTime.ToString();
                // The "o" round-trip format writes an ISO 8601 timestamp.
                outputString += "," + ptpTime.ToString("o");
                foreach (CounterValue c in valueList)
                {
                    if (double.IsNaN(c.Value))
                    {
                        // Failed readings are written as 0 so each row keeps the same column
                        // count.
                        outputString += ",0";
                    }
                    else
                    {
                        outputString += "," + c.Value.ToString("F0");
                    }
                }

                outputString += "\r\n";
                // The writer is null after a failed open. The row is then dropped, but the size
                // check below still runs.
                if (m_PerfLogsStreamWriter != null)
                {
                    m_PerfLogsStreamWriter.Write(outputString);
                    m_PerfLogsStreamWriter.Flush();
                }

                FileInfo fi = new FileInfo(m_PerfLogCurrentFile);
                // Rollover: once the file passes PerfLogsMaxSize bytes, a new file is started
                // before archiving runs, so the writer already points at the new file. If
                // m_PerfLogCurrentFile does not exist, FileInfo.Length throws and the error is
                // only logged.
                if (fi.Length > m_Plm.PerfLogsMaxSize)
                {
                    CreateNewPerfLogFile(m_HeaderItemList);
                    ManagePerfLogCSVFiles();
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "_SN_ResourceMonitor: CSVFileManager.LogCounterValues() exception");
            }
        }
        public void Close()
        {
            ClosePerformanceLogFile();
        }
        private bool TryOpenExistingPerfLogFile()
        {
            bool status = false;
            try
            {
                string lastUsedCSVFile = GetMostRecentlyUsedCSVFile();
                if (string.IsNullOrEmpty(lastUsedCSVFile))
                {
                    status = false;
                }
                else
                {
                    m_PerfLogCurrentFile = lastUsedCSVFile;

                    // Append mode keeps the existing header and rows, and FileShare.ReadWrite lets
                    // other processes read the file while it is written.
                    FileStream fileStrm = new FileStream(m_PerfLogCurrentFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    m_PerfLogsStreamWriter = new StreamWriter(fileStrm);

                    status = true;
                }

            }

            catch (Exception e)
            {
                WindowsEvent.Log(e, "_SN_ResourceMonitor: CSVFileManager.CreateNewPerfLogFile() exception");
                m_PerfLogsStreamWriter = null;
                status = false;
            }
            return status;
        }
        private string GetMostRecentlyUsedCSVFile()
        {
            string lastUsedCSVFile = string.Empty;
            // Returns an empty string when the folder is missing, holds no .cspv files, or cannot
            // be listed. If write times are equal, the first file listed wins because the
            // comparison is strict.
            if (Directory.Exists(m_PerfLogsPath))
            {
                try
                {
                    string[] filesToBeArchived = Directory.GetFiles(m_PerfLogsPath, "*.cspv", SearchOption.TopDirectoryOnly);

                    DateTime mostRecentlyUsedTime = DateTime.MinValue;

                    foreach (string sFilePath in filesToBeArchived)
                    {
                        FileInfo fileinfo = new FileInfo(sFilePath);
                        if (fileinfo.LastWriteTime > mostRecentlyUsedTime)
                        {
                            mostRecentlyUsedTime = fileinfo.LastWriteTime;
                            lastUsedCSVFile = sFilePath;
                        }
                    }
                }

                catch (Exception e)
                {
                    WindowsEvent.Log(e, "_SN_ResourceMonitor: CSVFileManager.GetLastUsedCSVFile() exception");
                }
            }
            return lastUsedCSVFile;
        }
        private void CreateNewPerfLogFile(List<CounterValue> headerItemList)
        {
            // Any open log is closed first, so at most one log is open at a time.
            ClosePerformanceLogFile();

            //first row is for the headers

            string headers = "QPCTime, PTPTime";
            foreach (CounterValue cv in headerItemList)
            {
                string instanceName = string.Empty;
                int iInstanceName;
                // Header label rules: a numeric instance becomes CPU plus the number (0 gives
                // CPU0), an empty instance becomes Global, and any other name is kept.
                if (int.TryParse(cv.InstanceName, out iInstanceName))
                {
                    instanceName = string.Format("CPU{0}", iInstanceName);
                }
                else if (cv.InstanceName == "")
                {
                    instanceName = "Global";
                }
                else
                {
                    instanceName = cv.InstanceName;
                }

                string categoryName = cv.CategoryName;
                // % Processor Time is labelled under Process whether it comes from the Process or
                // the Processor category, so a column can read CPU0|Process|% Processor Time.
                if (cv.CategoryName == "Process" || cv.CategoryName == "Processor")
                {
                    if (cv.CounterName == "% Processor Time")
                    {
                        categoryName = "Process";
                    }
                }

                //Combine extra bits to create the text for the header
                string counterText = instanceName + "|" + categoryName + "|" + cv.CounterName;

                headers += ", " + counterText;
            }
            headers += "\r\n";

            try
            {
                DateTime dtNow = DateTime.UtcNow;
                string strTime = dtNow.ToString("yyyy_MM_dd_HH_mm_ss");
                // The name is PerfLog followed by the UTC year, month, day, hour, minute and
                // second, separated by underscores. A second file created within the same second
                // gets the same name, and FileMode.Create truncates it.
                string statesFilePath = m_PerfLogsPath + "PerfLog" + strTime + ".cspv";

                m_PerfLogCurrentFile = statesFilePath;

                FileStream fileStrm = new FileStream(m_PerfLogCurrentFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                m_PerfLogsStreamWriter = new StreamWriter(fileStrm);

                m_PerfLogsStreamWriter.Write(headers);
                m_PerfLogsStreamWriter.Flush();

            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "_SN_ResourceMonitor: CSVFileManager.CreateNewPerfLogFile() exception");
                // On failure the writer stays null, so later rows are skipped until another file
                // is opened.
                m_PerfLogsStreamWriter = null;
            }
        }
        private void DeletePerfLogCSVFiles(List<string> perfLogsArchived = null)
        {
            // A null list deletes every .cspv file in the log folder, and an empty list deletes
            // nothing. Files that cannot be deleted are skipped without logging.
            if (perfLogsArchived == null && Directory.Exists(m_PerfLogsPath))
                perfLogsArchived = Directory.GetFiles(m_PerfLogsPath, "*.cspv", SearchOption.TopDirectoryOnly).ToList();

            if (perfLogsArchived != null && perfLogsArchived.Count > 0)
            {
                foreach (string file in perfLogsArchived)
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception) { }
                }
            }
        }


        private List<string> ZipExistingPerfLogCSVFiles(bool bAtStartup = false)
        {
            List<string> listOfFilesToArchive = null;
            try
            {
                if (Directory.Exists(m_PerfLogsPath))
                {
                    DateTime dtFrom = DateTime.MinValue, dtTo = DateTime.MinValue;
                    // dtFrom and dtTo are filled by the helper and may be narrowed by
                    // GetListOfFilesToArchive; together they name the archive.
                    listOfFilesToArchive = GetListOfFilesToArchive(ref dtFrom, ref dtTo, bAtStartup);

                    if (listOfFilesToArchive?.Count > 0)
                    {
                        string sFromDateTime = dtFrom.ToString("yyyyMMdd_HHmmss"), sToDateTime = dtTo.ToString("yyyyMMdd_HHmmss");
                        // The archive is named PerfLogFrom_<from>_To_<to>.zip, with both times
                        // written as yyyyMMdd_HHmmss.
                        // ZipFilesList logs its own failures; logs it did not archive are not deleted.
                        if (ZipTool.ZipFilesList(m_ArchivePath + "PerfLogFrom_" + sFromDateTime + "_To_" + sToDateTime + ".zip", listOfFilesToArchive, "", 9) != listOfFilesToArchive.Count)
                            listOfFilesToArchive = new List<string>();
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e, "_SN_ResourceMonitor: CSVFileManager.ZipExistingPerfLogCSVFiles() exception");
                listOfFilesToArchive = new List<string>();
            }

            // Initialize passes this list straight to DeletePerfLogCSVFiles, where null means
            // every log is deleted.
            return listOfFilesToArchive;
        }

        private List<string> GetListOfFilesToArchive(ref DateTime dtFrom, ref DateTime dtTo, bool bAtStartup = false)
        {
            List<string> ret = null;
            try
            {
                string[] filesToBeArchived = FolderHelper.GetFilesAndDateTimeRange(m_PerfLogsPath, "PerfLog*.cspv", SearchOption.TopDirectoryOnly,
                                                                                         ref dtFrom, ref dtTo, eOrder.DESC);
                // Returns null when the helper finds no PerfLog*.cspv files, and an empty list
                // when files exist but none qualify.
                if (filesToBeArchived.Length > 0)
                {
                    ret = new List<string>();

                    if (m_Plm.ArchivePerfLogType == eArchiveByType.Day)
                    {
                        // Days mode compares calendar days only. A file qualifies if it was last
                        // written on a day before today, so files written today are not archived.
                        // Today's date is taken in local time, like the file write times.
                        DateTime dtToday = DateTime.Today;
                        DateTime dtFirstFileTime = new DateTime(dtFrom.Year, dtFrom.Month, dtFrom.Day, 0, 0, 0);
                        TimeSpan span = dtToday - dtFirstFileTime;
                        if (span.Days > 0)
                        {
                            // dtTo is reset and then raised to the latest write time among the
                            // qualifying files, so the archive name covers only those files.
                            dtTo = DateTime.MinValue;
                            foreach (string sFilePath in filesToBeArchived)
                            {
                                FileInfo fileinfo = new FileInfo(sFilePath);
                                DateTime filesCreationTime = new DateTime(fileinfo.LastWriteTime.Year, fileinfo.LastWriteTime.Month, fileinfo.LastWriteTime.Day, 0, 0, 0);
                                span = dtToday - filesCreationTime;
                                if (span.Days > 0)
                                {
                                    ret.Add(sFilePath);
                                    if (dtTo < fileinfo.LastWriteTime)
                                    {
                                        dtTo = fileinfo.LastWriteTime;
                                    }
                                }
                            }
                        }
                    }
                    else if (m_Plm.ArchivePerfLogType == eArchiveByType.Session && bAtStartup)
                    {
                        // Session mode archives every log, but only during startup.
                        ret = filesToBeArchived.ToList<string>();
                    }
                    else if (m_Plm.ArchivePerfLogType != eArchiveByType.Session && filesToBeArchived.Length > m_Plm.PerfLogFilePerArchive)
                    {
                        // The helper lists newest first; the oldest logs are taken, so the newest
                        // (the open log after a rollover) is never archived or deleted.
                        dtTo = DateTime.MinValue;
                        int count = 0;
                        foreach (string sFilePath in filesToBeArchived.Reverse())
                        {
                            count++;
                            if (count > m_Plm.PerfLogFilePerArchive)
                                break;

                            FileInfo fileinfo = new FileInfo(sFilePath);
                            ret.Add(sFilePath);
                            if (dtTo < fileinfo.LastWriteTime)
                            {
                                dtTo = fileinfo.LastWriteTime;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return ret;
        }

        private void ManageZIPFiles()
        {
            if (Directory.Exists(m_ArchivePath))
            {
                DateTime ddFrom = DateTime.MaxValue, tTo = DateTime.MinValue;

                List<string> arch_files = FolderHelper.GetFilesAndDateTimeRange(m_ArchivePath, "PerfLog*.zip", SearchOption.TopDirectoryOnly, ref ddFrom, ref tTo, eOrder.DESC).ToList();

                List<string> filesToBeDeleted = new List<string>();
                try
                {
                    // Pruning starts only when there are more archives than
                    // KeepMinArchNumberOfFiles, and it never takes the remaining count below that
                    // minimum. With 15 archives and a minimum of 10 in count mode, five are
                    // deleted, and 15 - 5 = 10 then stops the loop.
                    if (arch_files.Count > m_Plm.KeepMinArchNumberOfFiles)
                    {
                        DateTime dtToday = DateTime.Today;
                        foreach (string sFilePath in arch_files)
                        {
                            if (m_Plm.ManageArchiveType == eArchiveByType.Day)
                            {
                                FileInfo fileinfo = new FileInfo(sFilePath);
                                // In Days mode the walk stops at the first archive created within
                                // KeepArchiveNumberOfDays whole days. Only archives met before it,
                                // in the helper's order, are deleted. Creation dates and today
                                // are both local.
                                DateTime filesCreationTime = new DateTime(fileinfo.CreationTime.Year, fileinfo.CreationTime.Month, fileinfo.CreationTime.Day, 0, 0, 0);
                                TimeSpan span = dtToday - filesCreationTime;
                                if (span.Days <= m_Plm.KeepArchiveNumberOfDays || arch_files.Count - filesToBeDeleted.Count <= m_Plm.KeepMinArchNumberOfFiles)
                                    break;

                                filesToBeDeleted.Add(sFilePath);
                            }
                            else
                            {
                                if (arch_files.Count - filesToBeDeleted.Count <= m_Plm.KeepMinArchNumberOfFiles)
                                    break;

                                filesToBeDeleted.Add(sFilePath);
                            }
                        }
                    }

                    if (filesToBeDeleted.Count > 0)
                    {
                        foreach (string file in filesToBeDeleted)
                        {
                            try
                            {
                                // A failed deletion is logged, and the remaining files are still
                                // attempted.
                                File.Delete(file);
                            }
                            catch (Exception e)
                            {
                                WindowsEvent.Log(e);
                            }
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        private void ManagePerfLogCSVFiles()
        {
            if (Directory.Exists(m_PerfLogsPath))
            {
                // Pruning and deletion run only when some logs were listed for archiving, so a
                // rollover that archives nothing leaves both folders as they are.
                List<string> perfLogsArchived = ZipExistingPerfLogCSVFiles();
                if (perfLogsArchived?.Count > 0)
                {
                    ManageZIPFiles();
                    DeletePerfLogCSVFiles(perfLogsArchived);
                }
            }
        }
        private void ClosePerformanceLogFile()
        {
            try
            {
                if (m_PerfLogsStreamWriter != null)
                {
                    m_PerfLogsStreamWriter.Flush();
                    m_PerfLogsStreamWriter.Close();
                    m_PerfLogsStreamWriter = null;
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e, "_SN_ResourceMonitor: CSVFileManager.ClosePerformanceLogFile() exception");
            }

            finally
            {
                // Clearing the writer in finally means a failed close still leaves no writer, so
                // LogCounterValues skips writing instead of reusing a broken stream.
                m_PerfLogsStreamWriter = null;
            }
        }
    }

}
