/*
 * Turns the one-character status flag that TSS attitude telegrams carry into the text published
 * with the status event: the aiding source (manual, GPS or log) and the alignment stage (coarse
 * heading, fine alignment, aligned and ready), buffered data, or a GPS dropout. The flag is case
 * sensitive; any other character reads "Unknown".
 */
namespace Devices.Attitude.TSS
{
    public static class TssStatusDecoder
    {
        public static string DecodeStatus(char cStatus)
        {
            switch (cStatus)
            {
                case 'u': return "Buffer data";
                case 'h': return "GPS or EMLog aided Coarse Heading";
                case 'm': return "Manually Course Heading Fine Alignment";
                case 'M': return "Manually aided Aligned Ready";
                case 'g': return "GPS aided Fine Alignment";
                case 'G': return "GPS aided aligned Ready";
                case 'I': return "EMLog aided coarse heading fine alignment";
                case 'L': return "EMLog aided aligned Ready";
                case 'f': return "GPS dropout invalid or rejected during GPS aided fine alignment mode";
                case 'F': return "GPS dropout invalid or rejected during GPS aided fine alignment Ready mode";
                default: return "Unknown";
            }
        }
    }
}
