/*
 * Holds one install or removal entry that callers fill in and pass to the install history table as
 * a row.
 */
using System;

namespace UsageCounterViewer
{
    public class SoftwareInstallAction
    {
        public  string      Product         { get; set; }
        public  string      Version         { get; set; }
        public  DateTime    DateTime        { get; set; }
        public  string      Action          { get; set; }
        public  long        UID             { get; set; }

        /// <summary>
        /// ToLocalTime treats a value of Unspecified kind as UTC, and the "/" in the format becomes
        /// the current culture's date separator.
        /// </summary>
        public  string      LocalDateTime   { get { return DateTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss"); } }


        public SoftwareInstallAction()
        {
            Product  = string.Empty;
            Version  = string.Empty;
            DateTime = new DateTime();
            Action   = string.Empty;
            UID      = 0;
        }
    }
}
