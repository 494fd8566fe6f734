/*
 * Holds one install or removal entry that callers fill in and pass to the install history table as
 * a row.
 */
using System;

namespace UsageCounterViewer
{
    public partial class SoftwareInstallAction
    {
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
        }
    }
}
