/*
 * Debug event log shared by every application of the suite. Each Log call appends one line to a
 * DebugLog<N>.del file in the public Ixmebex\Common folder, in the form
 * level|time|summary|source|file$line$function$id$version|stack|exception that the debug log
 * viewer decodes. Line breaks inside a field are stored as '$'. Writers take the log.ctl control
 * file exclusively while appending; it holds the number N of the current file, which moves on
 * once the file passes MaxFileLength, keeping at most MaxFiles files. Logging never throws.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Text;
using System.Threading;

namespace Ixmebex.Helpers
{
    public static class WindowsEvent
    {
        public enum EventIDs
        {
            eLoggerDbReadError = 51180,
            eLoggerDbReadError2 = 51181,
            eLoggerDbReadError3 = 51182,
            eLoggerDbReadError4 = 51183
        }

        public enum WindowsEvents
        {
            EKFErrors_41090 = 41090,
            FilterSingularState_41096 = 41096,
            FilterUnreasonableState_41097 = 41097
        }

        public static class KaliHardware
        {
            public enum DataLog
            {
                ExceptionThrowInCalibrationEventToString = 63001,
                ExceptionThrowInCalibrationEventToStringType = 63002,
                ExceptionThrowInCasiusAcousticDataToString = 63003,
                ExceptionThrowInCasiusAcousticDataToStringType = 63004,
                ExceptionThrowInCasiusPositionDataToString = 63005,
                ExceptionThrowInCasiusPositionDataToStringType = 63006
            }
        }

        private const string ControlFileName = "log.ctl";
        private const long MaxFileLength = 1024 * 1024;
        private const int MaxFiles = 10;
        private const int MaxAttempts = 200;

        private static readonly object s_WriteLock = new object();
        private static string s_AppName;

        /// <summary>
        /// Names the application written in the source field of every later entry.
        /// </summary>
        public static void Initialise(string appName)
        {
            s_AppName = appName;
        }

        public static void Log(Exception ex)
        {
            Write(EventLogEntryType.Error, null, 0, ex);
        }

        public static void Log(Exception ex, string message)
        {
            Write(EventLogEntryType.Error, message, 0, ex);
        }

        public static void Log(Exception ex, string message, int id)
        {
            Write(EventLogEntryType.Error, message, id, ex);
        }

        public static void Log(Exception ex, string message, Enum id)
        {
            Write(EventLogEntryType.Error, message, Convert.ToInt32(id), ex);
        }

        public static void Log(Exception ex, string message, int id, EventLogEntryType type)
        {
            Write(type, message, id, ex);
        }

        public static void Log(string message)
        {
            Write(EventLogEntryType.Information, message, 0, null);
        }

        public static void Log(string message, int id)
        {
            Write(EventLogEntryType.Information, message, id, null);
        }

        public static void Log(string message, EventLogEntryType type)
        {
            Write(type, message, 0, null);
        }

        public static void Log(string message, int id, EventLogEntryType type)
        {
            Write(type, message, id, null);
        }

        /// <summary>
        /// The folder the viewer opens by default: the public documents folder plus
        /// \Ixmebex\Common\, created with full control for users and system operators.
        /// </summary>
        private static string GetLogFolder()
        {
            string logDir = FolderHelper.GetPublicFolderPath() + @"\Ixmebex\Common\";
            if (!Directory.Exists(logDir))
            {
                DirectorySecurity ds = new DirectorySecurity();
                SystemSecurity.SetUserDirectorySecurity(ds);
                Directory.CreateDirectory(logDir, ds);
            }
            return logDir;
        }

        private static void Write(EventLogEntryType type, string message, int id, Exception ex)
        {
            try
            {
                string line = BuildLine(type, message, id, ex, new StackTrace(2, true));
                lock (s_WriteLock)
                {
                    AppendLine(GetLogFolder(), line);
                }
            }
            catch (Exception)
            {
                // The debug log is the last resort for reporting, so a failure here is dropped.
            }
        }

        private static string BuildLine(EventLogEntryType type, string message, int id, Exception ex, StackTrace callerStack)
        {
            StackFrame frame = null;
            if (ex != null)
            {
                frame = new StackTrace(ex, true).GetFrame(0);
            }
            if (frame == null || frame.GetMethod() == null)
            {
                frame = callerStack.FrameCount > 0 ? callerStack.GetFrame(0) : null;
            }

            string file = string.Empty;
            string lineNumber = string.Empty;
            string function = string.Empty;
            if (frame != null)
            {
                file = frame.GetFileName() ?? string.Empty;
                lineNumber = frame.GetFileLineNumber().ToString(CultureInfo.InvariantCulture);
                MethodBase method = frame.GetMethod();
                if (method != null)
                {
                    function = (method.DeclaringType != null ? method.DeclaringType.FullName + "." : string.Empty) + method.Name;
                }
            }

            Assembly entry = Assembly.GetEntryAssembly();
            string version = entry != null ? entry.GetName().Version.ToString() : string.Empty;
            string source = string.IsNullOrEmpty(s_AppName) ? Process.GetCurrentProcess().ProcessName : s_AppName;

            StringBuilder sb = new StringBuilder();
            sb.Append(type.ToString()).Append('|');
            sb.Append(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture)).Append('|');
            sb.Append(Field(message)).Append('|');
            sb.Append(Field(source)).Append('|');
            sb.Append(SubField(file)).Append('$');
            sb.Append(SubField(lineNumber)).Append('$');
            sb.Append(SubField(function)).Append('$');
            sb.Append(id.ToString(CultureInfo.InvariantCulture)).Append('$');
            sb.Append(SubField(version)).Append('|');
            sb.Append(Field(callerStack.ToString())).Append('|');
            sb.Append(Field(ex != null ? ex.ToString() : null));
            return sb.ToString();
        }

        private static string Field(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            return text.Replace("\0", string.Empty).Replace("\r\n", "$").Replace('\r', '$').Replace('\n', '$').Replace('|', '/');
        }

        private static string SubField(string text)
        {
            return Field(text).Replace('$', '_');
        }

        /// <summary>
        /// Appends while holding the control file exclusively, retrying while the viewer or another
        /// writer holds it; every tenth failed attempt waits 20 ms.
        /// </summary>
        private static void AppendLine(string logDir, string line)
        {
            for (int attempt = 0; attempt < MaxAttempts; attempt++)
            {
                try
                {
                    using (FileStream control = new FileStream(logDir + ControlFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                    {
                        int fileNumber = ReadFileNumber(control);
                        string path = logDir + "DebugLog" + fileNumber + ".del";
                        FileInfo current = new FileInfo(path);
                        if (current.Exists && current.Length >= MaxFileLength)
                        {
                            fileNumber++;
                            path = logDir + "DebugLog" + fileNumber + ".del";
                            string oldest = logDir + "DebugLog" + (fileNumber - MaxFiles) + ".del";
                            if (File.Exists(oldest))
                            {
                                File.Delete(oldest);
                            }
                        }
                        byte[] number = Encoding.ASCII.GetBytes(fileNumber.ToString(CultureInfo.InvariantCulture));
                        control.Seek(0, SeekOrigin.Begin);
                        control.SetLength(0);
                        control.Write(number, 0, number.Length);

                        File.AppendAllText(path, line + "\r\n", new UTF8Encoding(false));
                    }
                    return;
                }
                catch (IOException)
                {
                    if (attempt != 0 && (attempt % 10) == 0)
                    {
                        Thread.Sleep(20);
                    }
                }
            }
        }

        private static int ReadFileNumber(FileStream control)
        {
            byte[] content = new byte[32];
            int read = control.Read(content, 0, content.Length);
            int fileNumber;
            if (!int.TryParse(Encoding.ASCII.GetString(content, 0, read).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out fileNumber) || fileNumber < 1)
            {
                fileNumber = 1;
            }
            return fileNumber;
        }
    }
}
