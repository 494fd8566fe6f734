/*
 * Reads comma-separated text files for the waypoint importers. ReadFile returns a file's lines in
 * order; asked for data lines only, it leaves out blank lines and "//" comment lines, so a count of
 * the result is a count of entries. DelimitedStringsToList splits one line at each delimiter and
 * trims the fields, keeping empty ones, so a field's index is its column.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Ixmebex.Helpers
{
    public static class CSVSupport
    {
        public static List<string> ReadFile(string sFilePath, bool bDataLinesOnly)
        {
            List<string> lines = new List<string>();
            foreach (string sLine in File.ReadAllLines(sFilePath))
            {
                string sTrimmed = sLine.Trim();
                if (bDataLinesOnly && (sTrimmed.Length == 0 || sTrimmed.StartsWith("//", StringComparison.Ordinal)))
                {
                    continue;
                }
                lines.Add(sLine);
            }
            return lines;
        }

        public static List<string> DelimitedStringsToList(string sLine, string sDelimiter)
        {
            List<string> fields = new List<string>();
            foreach (string sField in sLine.Split(new string[] { sDelimiter }, StringSplitOptions.None))
            {
                fields.Add(sField.Trim());
            }
            return fields;
        }
    }
}
