/*
 * How a counter detail value is held: free text (String, also spelt STRING) or a value drawn
 * from a small fixed set such as a device name (Limited).
 */
namespace Ixmebex.UsageCounters
{
    public enum Type
    {
        String = 0,
        Limited = 1,
        STRING = String
    }
}
