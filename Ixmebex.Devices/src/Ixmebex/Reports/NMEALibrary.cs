/*
 * Builds two fields of an NMEA sentence: the trailing checksum and the hhmmss time field with
 * optional fractional seconds, taken from a CommonTime.
 */
using Ixmebex.Helpers;

namespace Ixmebex.Reports
{
    public class NMEALibrary
    {
        /// <summary>
        /// XORs every character after the first, which is taken as the leading '$', and returns "*"
        /// plus two uppercase hex digits. For example, "$A" gives 0x41 and so "*41", and a string
        /// of length 0 or 1 gives "*00".
        /// </summary>
        public static string GetNMEAChecksumString(string sNMEAData)
        {
            char c = (char)0;

            // if data string to short exit with checksum of 0
            if (sNMEAData.Length > 1)
            {
                // Calculate checksum value by XORing every byte in the string from after the 
                // starting '$' (i.e. start at 1) to the end of the string
                for (int i = 1; i < sNMEAData.Length; i++)
                {
                    c = (char)(c ^ sNMEAData[i]);
                }
            }
            
            return "*" + ((int)c).ToString("X2");
        }

        /// <summary>
        /// Uses three decimal places, that is whole milliseconds.
        /// </summary>
        public static string GetNMEATimeString(CommonTime oValidAt, bool bPrintMilliseconds)
        {
            return GetNMEATimeString(oValidAt, bPrintMilliseconds, 3);
        }

        /// <summary>
        /// nDecimalPlaces is clamped to 0..3, and the millisecond digits are truncated, not
        /// rounded. For example, 09:05:07.042 gives "090507.04" with 2 places, "090507.042" with 3,
        /// and "090507." with 0, since the decimal point is always kept.
        /// </summary>
        public static string GetNMEATimeString(CommonTime oValidAt, bool bPrintMilliseconds, int nDecimalPlaces)
        {
            string sReportTime = string.Format("{0:00}{1:00}{2:00}", oValidAt.Hour, oValidAt.Minute, oValidAt.Second);
            if (bPrintMilliseconds)
            {
                if (nDecimalPlaces < 0)
                {
                    nDecimalPlaces = 0;
                }
                if (nDecimalPlaces > 3)
                {
                    nDecimalPlaces = 3;
                }
                sReportTime += string.Format(".{0:000}", oValidAt.Millisecond).Substring(0, (nDecimalPlaces + 1));
            }
            return sReportTime;
        }
    }
}
