/*
 * Which logger export a CSV file holds, as recognised from its first matching line: the older V5
 * log or the V6 export; Unknown until a line is recognised.
 */
namespace CASIUS
{
    internal enum CSVFormat
    {
        Unknown,
        V5,
        V6
    }
}
