/*
 * Holds the compiled regular expressions that pull fields out of the unit's text telegrams by
 * named group. They are static, so they are built once and shared by all instances. PICRegex feeds
 * ParseForPICStatus, m_PSONTMS feeds CheckAndDecodePSONTMS and m_SON2Parser feeds
 * CheckAndDecodeSON2. The other patterns describe range, cycle, event and NMEA text forms.
 */
using System.Text.RegularExpressions;

/// <summary>
/// Regular expression for parsing the telegrams from the Lodestar SCB.
/// </summary>
public partial class Lodestar
{
    #region PIC Status
    /// <summary>
    /// Captures the rest of the line after the status label: "PIC Application Status: DPINS GPSINS"
    /// followed by CR LF gives Features "DPINS GPSINS". The label matches in any case, but the
    /// feature names are later parsed case-sensitively.
    /// </summary>
    private static Regex PICRegex = new Regex(@"PIC\sApplication\sStatus:\s(?<Features>.*)\r\n", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
    #endregion

    #region TSS2
    public static Regex regex = new Regex(@"\#(?<CycleID>\d*)", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    /// <summary>
    /// Picks an integer after R, then signed decimals after S, N, D, Kx, Ky and Qb, an integer
    /// after the second S, and roll and pitch after X and Y. A heading after Z and a value after T
    /// are optional.
    /// </summary>
    private static Regex RR_Reply = new Regex(@"R(?<RangeMicrosecs>\d+)S(?<SignalLevel>[-+]?[0-9]*\.?[0-9]+)N(?<SignalToNoise>[-+]?[0-9]*\.?[0-9]+)D(?<DopplerShiftHz>[-+]?[0-9]*\.?[0-9]+)Kx(?<Kx>[-+]?[0-9]*\.?[0-9]+)Ky(?<Ky>[-+]?[0-9]*\.?[0-9]+)Qb(?<QbSum>[-+]?[0-9]*\.?[0-9]+)S(?<Samples>\d+)X(?<Roll>[-+]?[0-9]*\.?[0-9]+)Y(?<Pitch>[-+]?[0-9]*\.?[0-9]+)Z?(?<Heading>[-+]?[0-9]*\.?[0-9]+)?T?(?<LSTimestamp>[-+]?[0-9]*\.?[0-9]+)?", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace);

    private static Regex Augmented = new Regex(@"Z(?<Heading>[-+]?[0-9]*\.?[0-9]+)T(?<LSTimestamp>[-+]?[0-9]*\.?[0-9]+)", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    private static Regex m_TSS2Parser = new Regex(@":(?<Heading>\d{5})\s(?<Heave>[\s-]\d{4})(?<StatusFlag>[A-Z])(?<Roll>[\s-]\d*)\s(?<Pitch>[\s-]\d*)(?<HeadingStatus>[A-Z])", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

    #endregion TSS2 

    #region RT Position Replies
    private static Regex EventIDParser = new Regex(@"Z(?<EventID>\d+)", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
    #endregion RT Position Replies

    #region Cycle Replies
    private static Regex CycleIndexParser = new Regex(@"\#(?<CycleIndex>\d+)", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
    public static Regex CycleRegex = new Regex(@"\#(?<CycleID>\d*)", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase | RegexOptions.Multiline);
    #endregion Cycle Replies

    #region NMEA Strings
    /// <summary>
    /// Accepts an optional three-digit fraction on the time, two-digit latitude degrees and
    /// three-digit longitude degrees, and captures up to the hex checksum after '*'.
    /// </summary>
    private static Regex m_GGAParser = new Regex(@"\$.*GGA,(?<Hour>\d{2})(?<Minute>\d{2})(?<Second>\d{2})\.(?<Milliseconds>\d{3})?.*,(?<LatitudeDeg>[0-9]{2})(?<LatitudeMin>[0-9]{2}\.?[0-9]*),(?<NS>[NS]),(?<LongitudeDeg>[0-9]{3})(?<LongitudeMin>[0-9]{2}\.?[0-9]*),(?<EW>[EW]),(?<GPSQuality>\d*),(?<SatellitesInUse>\d*),(?<HDOP>[-+]?[0-9]*\.?[0-9]+)?,(?<Altitude>[-+]?[0-9]*\.?[0-9]+),(?<AltitudeUnits>M?),(?<GeodalSeparation>[-+]?[0-9]*\.?[0-9]+)?,(?<GeodalSeparationUnits>M?),(?<AgeOfDifferentialData>[-+]?[0-9]*\.?[0-9]+)?,(?<DifferentialRefStation>\d*)\*(?<Checksum>[a-fA-F0-9]*)", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);

    //$PSONTMS,133854.600,20151222064723.935,0,A*6A\r\n
    private static Regex m_PSONTMS = new Regex(@"\$PSONTMS,(?<LodestarTime>[-+]?[0-9]*\.?[0-9]+),(?<UTCTime>[-+]?[0-9]*\.?[0-9]+),(?<TimeSource>\d*),(?<Validity>[VA])", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);
    #endregion NMEA Strings

    #region SON2
    /// <summary>
    /// Groups are the time of day as 2, 2, 2 and 3 digits, roll and pitch as a sign or space plus
    /// six digits, heading as an optional minus plus six digits, a three-digit variance and one
    /// status letter. The caller divides the numeric fields by 1000.
    /// </summary>
    private static Regex m_SON2Parser = new Regex(":(?<Hours>\\d{2})(?<Minutes>\\d{2})(?<Seconds>\\d{2})(?<Milliseconds>\\d{3})\r\n(?<Roll>[-\\s]\\d{6})\r\n(?<Pitch>[-\\s]\\d{6})\\s?\r\n(?<Heading>-?\\d{6})\\s?\r\n(?<EstimatedVariance>\\d{3})(?<Status>[a-zA-Z]{1})", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace);
    #endregion SON2
}
