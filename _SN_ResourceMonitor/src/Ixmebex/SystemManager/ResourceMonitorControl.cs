/*
 * Holds a time snapshot shared through an XML control file: a UTC time recorded together with a
 * QPC counter value and a PTP time. From these, the QPC and PTP values for any later UTC time can
 * be projected. Monitor reloads the file on every check, and the file's presence alone keeps
 * monitoring running. Save and Load both open the file exclusively, so a read never overlaps a
 * write, and a failed open during Load returns null without logging. Save creates the target
 * folder if needed, with access rules that grant full control to the built-in users and system
 * operators groups.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using System.Xml.Serialization;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    [Serializable]
    public class ResourceMonitorControl
    {
        public ResourceMonitorControl()
        {
        }

        public ResourceMonitorControl(DateTime utcTimeNow, 
            long qpcTimeNow, DateTime ptpTimeNow)
        {
            UtcTimeSnapshot = utcTimeNow;
            QpcTimeSnapshot = qpcTimeNow;
            PtpTimeSnapshot = ptpTimeNow;
        }

        public DateTime UtcTimeSnapshot;
        public long QpcTimeSnapshot;
        public DateTime PtpTimeSnapshot;
        
        /// <summary>
        /// Adds the UTC time elapsed since the snapshot, as 100-nanosecond DateTime ticks, to
        /// QpcTimeSnapshot with no unit conversion. Example: snapshot value 1,000,000 and utcNow 2
        /// s later give 20,000,000 elapsed ticks and a result of 21,000,000.
        /// </summary>
        public long GetQpcTimeNow(DateTime utcNow)
        {
            TimeSpan dt = utcNow - UtcTimeSnapshot;

            return dt.Ticks + QpcTimeSnapshot;
        }

        /// <summary>
        /// Applies the PTP-minus-UTC offset taken at snapshot time to utcNow. For example, a
        /// snapshot with PTP 3 s ahead of UTC gives utcNow plus 3 s.
        /// </summary>
        public DateTime GetPtpTimeNow(DateTime utcNow)
        {
            TimeSpan dt = PtpTimeSnapshot - UtcTimeSnapshot;
            return utcNow + dt;
        }

        public override string ToString()
        {
            string s = string.Empty;
            s += "UtcTimeSnapshot=" + this.UtcTimeSnapshot.ToString("o") + " \r\n";
            s += "QpcTimeSnapshot=" + this.QpcTimeSnapshot.ToString() + " \r\n";
            s += "PtpTimeSnapshot=" + this.PtpTimeSnapshot.ToString("o") + " \r\n";
            return s;
        }

        /// <summary>
        /// Logs and returns without writing when the path has no directory part, such as a root or
        /// a null path.
        /// </summary>
        public static void Save(string path, ResourceMonitorControl pp)
        {            
            var directoryPath = Path.GetDirectoryName( path);            

            if (directoryPath == null)
            {
                WindowsEvent.Log("ResourceMonitorControl.Save() null directory");
                return;
            }
            
            // A newly created folder gets the rules from SetUserDirectorySecurity; an existing
            // folder keeps its own.
            if (!Directory.Exists(directoryPath))
            {
                DirectorySecurity ds = new DirectorySecurity();
                SetUserDirectorySecurity(ds);
                Directory.CreateDirectory(directoryPath, ds);
            }

            try
            {
                // FileMode.Create truncates any existing file, and FileShare.None makes a
                // concurrent Load fail to open until this stream closes.
                using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    StreamWriter writer = null;
                    try
                    {
                        writer = new StreamWriter(fileStream);
                        XmlSerializer x = new XmlSerializer(pp.GetType());

                        x.Serialize(writer, pp);
                    }
                    catch (System.Exception theException)
                    {
                        WindowsEvent.Log(theException,
                            "ResourceMonitorControl.Save() Serialize exception");
                    }
                    finally
                    {
                        if (writer != null)
                        {
                            writer.Close(); // required as its the writer which is flushed to disk, however not strictly necessary since close()  the fileStream would flush the writer anyway
                        }
                        fileStream.Close();
                    }
                }
            }
            catch
            {
                // Failures to open or create the file are swallowed here without any log entry.
                ;
            }
        }


        /// <summary>
        /// Returns null in several cases. A missing file is logged as an error. A file that cannot
        /// be opened exclusively, or whose root element does not match, is not logged. A
        /// deserialization exception is logged.
        /// </summary>
        public static ResourceMonitorControl Load(string path)
        {
            ResourceMonitorControl pp = null;

            try
            {
                if (File.Exists(path))
                {
                    try
                    {                        
                        // Give priority to any pending write operation
                        // If the file cannot first be opened for write access, then fail this read access
                        // (This will result in no external heartbeat, triggering the pre-scheduled program restart from inside the safe monitor)
                        using (FileStream fileStream = 
                            new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                        {
                            StreamReader reader = new StreamReader(fileStream);
                            XmlTextReader xmlReader = new XmlTextReader(reader);
                            xmlReader.XmlResolver = null;

                            XmlSerializer x = new XmlSerializer(typeof(ResourceMonitorControl));
                            if (x.CanDeserialize(xmlReader))
                            {
                                try
                                {
                                    pp = x.Deserialize(xmlReader) as ResourceMonitorControl;
                                }
                                catch (System.Exception theException)
                                {
                                    WindowsEvent.Log(theException,
                                        "ResourceMonitor : ResourceMonitorControl.Load() exception");

                                    pp = null;
                                }
                            }
                            else
                            {
                                pp = null; // corrutp file?
                            }
                            xmlReader.Close();
                            reader.Close();
                            fileStream.Close();
                        }
                    }
                    catch // don't log this file access fail also .. becomes spurious error due to this operation being called regularly
                    {
                        pp = null;
                    }
                }
                else
                {
                    WindowsEvent.Log("ResourceMonitor : ResourceMonitorControl file\r\n     " + path + "\r\n does not exist", System.Diagnostics.EventLogEntryType.Error);
                    pp = null;
                }
            }
            catch (System.Exception theException)
            {
                WindowsEvent.Log(theException,
                    "ResourceMonitor : ResourceMonitorControl.Load() exception");

                pp = null;
            }

            return pp;
        }

        #region "SECURITY - CREATE A SECURED FOLDER"
        /// <summary>
        /// Adds three rules for the account, all marked InheritOnly: one with no inheritance, one
        /// inherited by subfolders and one inherited by files. Nothing is added when ds is null.
        /// </summary>
        private static void AddFullControlToDirectorySecurity(DirectorySecurity ds, SecurityIdentifier iAccount,
            FileSystemRights rights, AccessControlType controltype)
        {
            if (ds != null)
            {
                ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.None,
                    PropagationFlags.None, controltype));
                ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.ContainerInherit,
                    PropagationFlags.InheritOnly, controltype));
                ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.ObjectInherit,
                    PropagationFlags.InheritOnly, controltype));
            }
        }

        /// <summary>
        /// Grants FullControl to the built-in system operators group and to the built-in users
        /// group through the helper above.
        /// </summary>
        private static void SetUserDirectorySecurity(DirectorySecurity ds)
        {            
            AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinSystemOperatorsSid, null),
                FileSystemRights.FullControl, AccessControlType.Allow);
            AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                FileSystemRights.FullControl, AccessControlType.Allow);
           
        }
        #endregion
    }
}
