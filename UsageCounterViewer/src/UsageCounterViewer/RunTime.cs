/*
 * Reads one usage record text file and exposes its folder name and two minute counts taken from
 * labelled lines. The constructor does all the work: when the file exists it sets Context from the
 * parent directory's name and calls GetNumericValue once per label, and each call rereads the
 * whole file through GetFirstLineStartingWith. When the file does not exist, Context stays null
 * and both counts stay 0.
 */
using System;
using System.IO;

namespace UsageCounterViewer
{
    public class RunTime
    {
        public  string      Context                 { get; set; }
        public  int         TotalRunTimeMinutes     { get; set; }
        public  int         TotalTrackingTimeMinutes{get; set; }

        private string      sourceFileName          { get; set; }


        public RunTime(string fileName)
        {
            sourceFileName = fileName;
            if (File.Exists(fileName))
            {
                FileInfo info = new FileInfo(fileName);

                Context                  = info.Directory.Name;  // Should be our application name
                TotalRunTimeMinutes      = GetNumericValue("RunTime:");
                TotalTrackingTimeMinutes = GetNumericValue("TrackingTime:");
            }
        
        }


        // Currently format os the file is coded in this way ------
        //    UID:707ccfb1-1e3c-4cd5-82b0-71da860cf3d0
        //    RunTime: 24528 minutes
        //    TrackingTime: 7472 minutes
        //    ProMAT3M: 2020/02/10 00:24:06-2020/12/14 11:27:59
        private int GetNumericValue(string prefix)
        {
            // Stays 0 when no line matches or the text after the label is not an integer, because
            // int.TryParse also writes 0 on failure.
            int value       = 0;

            string textLine = GetFirstLineStartingWith(prefix);

            if (string.IsNullOrEmpty(textLine) == false)
            {
                int index = textLine.IndexOf(prefix);

                if (index >= 0)
                {
                    // Get rid of prefix
                    int startingPos = index + prefix.Length;

                    // Example: "RunTime: 90 minutes" becomes " 90 minutes", then " 90 " once the
                    // unit is removed, and Trim leaves "90", which parses to 90.
                    textLine = textLine.Substring(startingPos);
                    textLine = textLine.Replace("minutes", "");

                    int.TryParse(textLine.Trim(), out value);
                }
            }

            return value;
        }


        private string GetFirstLineStartingWith(string prefix)
        {
            string lineFound         = string.Empty;
            string[] allLinesInFile  = File.ReadAllLines(sourceFileName);

            foreach (string line in allLinesInFile)
            {
                // Contains matches the label anywhere in the line, not only at its start, and the
                // first matching line wins.
                if (line.Contains(prefix))
                {
                    lineFound = line;
                    break;
                }
            }

            return lineFound; 
        }

    }
}
