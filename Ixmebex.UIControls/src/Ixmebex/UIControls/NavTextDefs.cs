/*
 * Enumerates the data fields a readout can show, with Unknown as the zero default, and the text
 * attributes a field can carry. Barometer, the mark the nav text manager sets on aided values,
 * is drawn as the underline.
 */
using System;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// This enumeration contains all the possible fields that the data can be placed in. 
    /// (This excludes the group label itself).
    /// </summary>
    public enum NavTextField
    {
        Unknown = 0,
        Eastings = 1,
        Northings = 2,
        Depth = 3,
        Heading = 4,
        Blank = 5,
        INSEastings = 6,
        INSNorthings = 7,
        INSDepth = 8,
        INSHeading = 9,
        INS1DRMS = 10,
        INSTimeSinceLastAiding = 11,
        Range = 12,
        Bearing = 13,
        XDefRmsCEP68 = 14,
        Timestamp = 15
    }


    /// <summary>
    /// Flags marks these values as bits that combine with bitwise OR, and None (zero) means no
    /// attribute is set.
    /// </summary>
    [Flags()]
    public enum NavTextAttribute : uint
    {
        None = (uint)0,
        Underline = (uint)1,
        Barometer = Underline
    }

}
