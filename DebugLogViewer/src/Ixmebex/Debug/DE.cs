/*
 * One decoded debug-log entry: the level, time, summary and source of a *.del line, the file,
 * line, method, id and version of the place that logged it, and its stack trace and exception
 * text. The viewer keeps it in each list row's Tag for display, search and filtering.
 */
using System;
using System.Diagnostics;

namespace Ixmebex.Debug
{
    public class DE
    {
        public DE(EventLogEntryType level, DateTime time, string summary, string source, string file, string lineNumber,
                  string method, string id, string version, string stackTrace, string exception)
        {
            Level = level;
            Time = time;
            Summary = summary;
            Source = source;
            File = file;
            LineNumber = lineNumber;
            Method = method;
            ID = id;
            Version = version;
            StackTrace = stackTrace;
            Exception = exception;
        }

        public EventLogEntryType Level { get; private set; }
        public DateTime Time { get; private set; }
        public string Summary { get; private set; }
        public string Source { get; private set; }
        public string File { get; private set; }
        public string LineNumber { get; private set; }
        public string Method { get; private set; }
        public string ID { get; private set; }
        public string Version { get; private set; }
        public string StackTrace { get; private set; }
        public string Exception { get; private set; }
    }
}
