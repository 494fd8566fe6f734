/*
 * Constants of the sensor's output settings: the bit of each telegram in the output-format
 * bitfield that SetReportsOutputTypeAndFrequency sends (the PRDID telegram is bit 4, 0x10).
 */
namespace XSensMTComms
{
    public static class XSensConst
    {
        public enum OnlyDesiredOutputFormat : uint
        {
            PRDID_Bit = 0x10
        }
    }
}
