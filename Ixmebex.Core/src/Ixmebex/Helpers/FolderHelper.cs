/*
 * Root folders of the suite's data. The public folder holds what users see, such as jobs, archives
 * and the debug logs, and is built as the viewers build it: the public documents folder on the
 * system drive, chosen by the OS version. The private folder (the common application data folder)
 * holds configuration and internal logs. Both are returned without a trailing
 * backslash, so callers append "\Ixmebex\...". GetFilesAndDateTimeRange lists files by last write
 * time and reports the oldest and newest write times.
 */
using System;
using System.IO;
using System.Linq;

namespace Ixmebex.Helpers
{
    public static class FolderHelper
    {
        public static string GetPublicFolderPath()
        {
            Version version = Environment.OSVersion.Version;
            string drive = Environment.SystemDirectory.Substring(0, Math.Max(0, Environment.SystemDirectory.IndexOf('\\')));
            return version.Major >= 6 ? drive + @"\Users\Public\Documents"
                : version.Major == 5 && version.Minor >= 1 ? drive + @"\Documents and Settings\All Users\Documents" : "";
        }

        public static string GetPrivateFolderPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).TrimEnd('\\', '/');
        }

        /// <summary>
        /// Files in the folder matching the pattern, ordered by last write time. dtFrom and dtTo
        /// receive the oldest and newest write times and are left unchanged when nothing matches.
        /// </summary>
        public static string[] GetFilesAndDateTimeRange(string sFolder, string sPattern, SearchOption searchOption,
            ref DateTime dtFrom, ref DateTime dtTo, eOrder order)
        {
            FileInfo[] files = new DirectoryInfo(sFolder).GetFiles(sPattern, searchOption);
            if (files.Length > 0)
            {
                dtFrom = files.Min(f => f.LastWriteTime);
                dtTo = files.Max(f => f.LastWriteTime);
            }
            IOrderedEnumerable<FileInfo> sorted = order == eOrder.ASC
                ? files.OrderBy(f => f.LastWriteTime)
                : files.OrderByDescending(f => f.LastWriteTime);
            return sorted.Select(f => f.FullName).ToArray();
        }
    }
}
