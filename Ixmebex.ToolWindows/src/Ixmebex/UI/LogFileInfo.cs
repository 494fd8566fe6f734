/*
 * Pairs a log file name with its timestamp, shows both as list text, and orders files by that
 * timestamp through CommonTime.Compare.
 */
using System.Collections.Generic;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
    public class LogFileInfo
    {
        public string FileName;
        public CommonTime FileNameDateTime;

        public LogFileInfo(string name, CommonTime dt)
        {
            FileName = name;
            FileNameDateTime = dt;
        }

        public override string ToString()
        {
            // The text is the name, three spaces, then the time as year/month/day with a 24-hour
            // clock.
            return FileName + "   " + FileNameDateTime.ToString("yyyy/MM/dd HH:mm:ss");
        }
    }

    public class LogFileInfoSorter : IComparer<LogFileInfo>
    {
        public int Compare(LogFileInfo fileA, LogFileInfo fileB)
        {
            return CommonTime.Compare(fileA.FileNameDateTime, fileB.FileNameDateTime);
        }
    }
}
