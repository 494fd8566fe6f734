/*
 * Records one install event per run. Main checks for exactly three arguments and stores them in
 * static fields. It then makes sure the shared log folder exists and passes WriteCallback to a
 * SafeFile writer for Installations.txt. WriteCallback reads those static fields, so they must be
 * set before the write call. Any exception goes to WindowsEvent.Log, and any other argument count
 * prints usage instead.
 */
using Ixmebex.Helpers;
using System;
using System.IO;
using System.Security.AccessControl;
using System.Text;

namespace InstallationLogger
{
    internal class Program
    {
        /// <summary>
        /// Set by Main before the write and read by WriteCallback, which only receives the
        /// StringBuilder.
        /// </summary>
        static string sAction = string.Empty;
        static string sAppName = string.Empty;
        static string sVersion = string.Empty;
        static void Main(string[] args)
        {
            if (args.Length == 3)
            {
                try
                {
                    WindowsEvent.Initialise("InstallationLogger");
                    sAction = args[0];
                    sAppName = args[1];
                    sVersion = args[2];

                    string sFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    // The suffix starts with a backslash because the folder path is joined to it
                    // directly, and it ends with one so the file name can be appended.
                    sFilePath += @"\Ixmebex\Common\Logs\";

                    // The security object is applied only when the folder is created; an existing
                    // folder keeps its current permissions.
                    if (!Directory.Exists(sFilePath))
                    {
                        DirectorySecurity ds = new DirectorySecurity();
                        FileSecurityHelpers.SetUserDirectorySecurity(ds);
                        Directory.CreateDirectory(sFilePath, ds);
                    }

                    SafeFile safeFile = new SafeFile(sFilePath + "Installations.txt", SafeFile.DataType.TextFile);
                    safeFile.Write(new SafeFile.DataWriteCallback(WriteCallback), true);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            else
            {
                Console.WriteLine("Format : InstallationLogger.exe    InstallAction  AppName Version");
                Console.WriteLine("   where:");
                Console.WriteLine("     - InstallAction = Install/UnInstall/Patch");
                Console.WriteLine("     - AppName :- eg. Marksman/Ranger2 etc");
                Console.WriteLine("     - Version :- eg. 4.01.03.3267");
            }

        }

        static bool WriteCallback(StringBuilder sb)
        {
            bool sbUpdated = false;

            // Returns false for a null builder, with nothing appended.
            if (sb != null)
            {
                // Assume UTC coordinated universal time standard
                DateTime dateTime = DateTime.UtcNow;
                // Builds a comma-separated line, for example a yyyy/MM/dd HH:mm:ss UTC stamp
                // followed by Install, the app name and its version, ending in CRLF.
                string sLine = dateTime.ToString("yyyy/MM/dd HH:mm:ss") +
                               ", " + sAction +
                               ", " + sAppName +
                               ", " + sVersion + "\r\n";

                sb.Append(sLine);
                sbUpdated = true;
            }
            return sbUpdated;
        }

 
    }
}
