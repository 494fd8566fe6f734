/*
 * Identifies an instrument model from the text replies it gives to status queries, or from
 * fixed-status values a caller supplies. GetBeaconTypeFrom6GCommandReplies splits the reply text
 * into segments and sends each one to the FS, US or GS parser whose mnemonic it contains. The US
 * and GS parsers look up a TYPE product number in m_deviceProductNumbers. The FS parser pulls out
 * the FL hex flags, sensor tokens and transducer details, fills a Transducer and a Sensor, and
 * walks a decision tree over them. A product number from US beats one from GS, and either one
 * beats the FS inference.
 */
namespace Ixmebex.AssetConversion
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using System.Text.RegularExpressions;
    /// <summary>
    /// Each member is a single bit, so values combine with OR, and the four hex digits after FL in
    /// an FS reply map straight onto these bits, e.g. FL0018 is flModem | flNavigation.
    /// </summary>
    [Flags()]
    public enum EFunctionFlags
    {

        flTransceiver = 1,

        flHPR400 = 2,

        flSMS = 4,

        flModem = 8,

        flNavigation = 16,

        flGen5Cmds = 32,

        flGen6Cmds = 64,

        flNotUsed = 128,

        flSonNav = 256,

        flSimpleNav = 512,

        flUSBL = 1024,

        flAuthentication = 2048,

        flLogging = 4096,

        flForceBatteryAuthentication = 8192,

        fl3rdPartyAuthenticationAllowed = 16384,

        fl6GPlus = 32768,
    }

    public static class FunctionFlags
    {
        /// <summary>
        /// Builds a flag set from a comma-separated list of member names, trimming spaces around
        /// each name. Matching is case-sensitive, unknown names are skipped, and repeated names do
        /// no harm because of the OR. For example "flModem, flNavigation" gives 24. An empty string
        /// gives 0, and a null string throws NullReferenceException at Split.
        /// </summary>
        public static EFunctionFlags ConvertToFuncLevel(string sFl)
        {
            EFunctionFlags FL = ((EFunctionFlags)(0));
            string[] sSettings = sFl.Split(',');
            foreach (string S in sSettings)
            {
                switch (S.Trim())
                {
                    case "flTransceiver":
                        FL |= EFunctionFlags.flTransceiver;
                        break;
                    case "flHPR400":
                        FL |= EFunctionFlags.flHPR400;
                        break;
                    case "flSMS":
                        FL |= EFunctionFlags.flSMS;
                        break;
                    case "flModem":
                        FL |= EFunctionFlags.flModem;
                        break;
                    case "flNavigation":
                        FL |= EFunctionFlags.flNavigation;
                        break;
                    case "flGen5Cmds":
                        FL |= EFunctionFlags.flGen5Cmds;
                        break;
                    case "flGen6Cmds":
                        FL |= EFunctionFlags.flGen6Cmds;
                        break;
                    case "flNotUsed":
                        FL |= EFunctionFlags.flNotUsed;
                        break;
                    case "flSonNav":
                        FL |= EFunctionFlags.flSonNav;
                        break;
                    case "flSimpleNav":
                        FL |= EFunctionFlags.flSimpleNav;
                        break;
                    case "flUSBL":
                        FL |= EFunctionFlags.flUSBL;
                        break;
                    case "flAuthentication":
                        FL |= EFunctionFlags.flAuthentication;
                        break;
                    case "flLogging":
                        FL |= EFunctionFlags.flLogging;
                        break;
                    case "flForceBatteryAuthentication":
                        FL |= EFunctionFlags.flForceBatteryAuthentication;
                        break;
                    case "fl3rdPartyAuthenticationAllowed":
                        FL |= EFunctionFlags.fl3rdPartyAuthenticationAllowed;
                        break;
                    case "fl6GPlus":
                        FL |= EFunctionFlags.fl6GPlus;
                        break;
                }
            }
            return FL;
        }

        /// <summary>
        /// Parses sFL as hexadecimal into a UInt16 before casting, so "0292" becomes flHPR400 |
        /// flNavigation | flNotUsed | flSimpleNav. Text above FFFF throws OverflowException, and
        /// text that is not hex throws FormatException, so callers must pass at most four hex
        /// digits.
        /// </summary>
        public static EFunctionFlags getFunctionLevel(string sFL)
        {
            return ((EFunctionFlags)(UInt16.Parse(sFL, System.Globalization.NumberStyles.HexNumber)));
        }
    }

    public static class _6GAssetConversion
    {

        /// <summary>
        /// These display strings are the results every lookup and inference method in the class
        /// returns, and the product-number table uses the same spellings.
        /// </summary>
        public const string Gyrocompatt6 = "GyroCompatt 6";

        public const string Compatt6 = "Compatt 6";

        public const string Dunker6 = "Dunker 6";

        public const string Amt = "AMT";

        public const string Sst = "SST";

        public const string Fetch = "Fetch";

        public const string Pies = "PIES";

        public const string Slt = "SLT";

        public const string Avnav = "AVNAV";

        public const string AvTrack6 = "AvTrak 6";

        public const string Rovnav6 = "RovNav 6";

        public const string Wmt = "WMT";

        public const string Dpti6 = "DPTi 6";

        public const string Dpt6 = "DPT 6";

        public const string Hpt = "HPT";

        public const string Modem = "Modem";

        public const string ModemT = "Dunker Modem";

        public const string WSM6Plus = "WSM 6+";

        public const string Pgt6 = "PGT 6";

        public const string Wrt = "WRT";

        public const string Compatt6Mega = "Compatt 6 Mega";

        public const string PVT = "PVT";

        public const string MiniRovnav6 = "Mini RovNav 6";

        public const string NanoTransponder = "AvTrak 6 Nano";

        public const string Nano6 = "Nano 6";

        public const string Sst6 = "SST 6";

        public const string RT6 = "RT 6";

        public const string RT6_6000 = "RT 6-6000 (LMF)";

        public const string Marker6 = "Marker 6";

        public const string OemModem = "OEM Modem";

        public const string Custom = "Custom";

        public const string Unknown = "Unknown";

        /// <summary>
        /// The constants from here on are not results but FS tokens, which the decision tree
        /// compares against parsed sensor and transducer values with case-sensitive equality.
        /// </summary>
        public const string HeadingRollPitch = "HRP";

        public const string InternalHeadingRollPitch = "INT";

        public const string ExternalHeadingRollPitch = "EXT";

        public const string OmniTransducerType = "OMNI";

        public const string DirectionalTransducerType = "DIR";

        public const string FrequencyBandLmf = "LMF";

        public const string PressureSensor = "PR";

        public const string InclinometerSensor = "INC";

        public const string TransducerTypePA = "PA";

        public const string ReleaseMechanism = "RL";
        /// <summary>
        /// With IgnorePatternWhitespace, literal spaces inside a pattern are ignored instead of
        /// matched, so in the patterns below only explicit separators such as semicolons have to
        /// appear in the reply. IgnoreCase also lets "fl" or "type" match.
        /// </summary>
        private const System.Text.RegularExpressions.RegexOptions RegexOptions = ((System.Text.RegularExpressions.RegexOptions.IgnoreCase 
                    | (System.Text.RegularExpressions.RegexOptions.Multiline 
                    | (System.Text.RegularExpressions.RegexOptions.Compiled 
                    | (System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace | System.Text.RegularExpressions.RegexOptions.CultureInvariant)))));

        // Sensor information type FS response
        private static readonly System.Text.RegularExpressions.Regex s_classDPowerRegex = new Regex(@"(?<ClassDPower>(?<Min>\d+)-(?<Max>\d+))");

        // FS response mnemonics.
        private const string FsMnemonic = "FS:";

        /// <summary>
        /// Segments are routed with a case-sensitive Contains on these mnemonics, so a lower-case
        /// "us:" is not routed to the US parser.
        /// </summary>
        private const string UsMnemonic = "US:";

        private const string GsMnemonic = "GS:";
        /// <summary>
        /// Finds the first "FL" followed by exactly four hex digits. Where a reply repeats the
        /// field, as the sample FS:FL0292 reply does, only the first one is used, and the
        /// four-digit limit keeps the later UInt16 parse within range.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex s_functionalityLevelRegex = new System.Text.RegularExpressions.Regex("FL(?<FuntionalityLevel>[0-9a-fA-F]{4})", (RegexOptions.IgnoreCase 
                        | (RegexOptions.Multiline 
                        | (RegexOptions.Compiled 
                        | (RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant)))));

        // FS:FL0000;BAT10.2 8.1;S1
        // FS:FL6409;BAT10.2 7.4;INT;RATE5;LRF;RD;SV 1505.0 1570.0 AC0.2;T -23.0 57.0 AC0.2;INC -30.0 30.0 AC0.6
        // FS:FL6409;BAT13.2 4.0;ACOUSTIC_TESTED;INT;RATE5;LRF;RD;SV 1505.0 1570.0 AC0.2;T -23.0 57.0 AC0.2;INC -30.0 30.0 AC0.6
        // FS:FL6419;BAT13.2 4.9;INT;RATE10;LRF;MF;200;SV 1500.0 1501.0 AC0.2;T -23.0 57.0 AC0.2;S44538;HRP;INT;US:TYPE8320;SW 7.69 SV3;Ixmebex RT6 Sub-Systems
        // FS:FL8120;BAT9.6 2.8;INT;RATE5,10;HMF;W18:A123;HRP;SV 1400.0 1600.0 AC 2.0;PR 0 AC 0;T -10.0 60.0 AC 0.2;INC -30.0 30.0 AC 0.6;S3252;US:TYPE8142;SW 7.17 SV1
        // FS:FL00A7;BAT9.6 7.4;INT;RATE5,10;LRF;250;SV1500,1520;INC-180,180; 
        // FS:FL0292;BAT20.4 2.4;INT;RATE5,10;HMF;RD;HMF_2;RD_2;T-23.0 57.0 AC0.2;INC-30.0 30.0 AC0.6;SV 1460.50 AC0.20;S49257;GS:TYPE8027;BD:NS0001;HW B0;HV 5;SW 1.001;FL0292;LRF_TS9;TS;RD_TS9;THR717;Ixmebex RT 6-6000 Sub-Systems
        // FS:FL8120;T-1.9,57.20;AC0.01;HRP;SV 1324.6;HMF;250,40,65;W18:A123;INT;RATE5,10;S3252;US:TYPE8142;SW 7.17 SV1
        private static readonly System.Text.RegularExpressions.Regex s_sensorInformationRegex = new System.Text.RegularExpressions.Regex(@"(?<Sensor>ADOP)|((?<Sensor>HRP));((?<HrpType>(INT)|(EXT)))|((?<Sensor>PR)(?<PressureMaximum>\d+) (;(?<PressureType>(SG)|(DQZ)))? ;AC(?<PressureAccuracy>[0-9]+\.[0-9]+))|((?<Sensor>T|INC|SV) (?<SensorMinimum>[-+]?\d+\.?\d*) ;(?<SensorMaximum>[-+]?\d+\.?\d*) ;AC(?<SensorAccuracy>[0-9]+\.[0-9]+))|((?<Sensor>HUM) (?<SensorMinimum>[-+]?\d+\.?\d*) ;(?<SensorMaximum>[-+]?\d+\.?\d*) ;AC(?<SensorAccuracy>[0-9]+\.[0-9]+))", (RegexOptions.IgnoreCase 
                        | (RegexOptions.Multiline 
                        | (RegexOptions.Compiled 
                        | (RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant)))));
        /// <summary>
        /// This is the fallback pattern for sensors. It matches every RL or INC run anywhere in the
        /// reply, not only whole tokens.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex s_functionalityTS9Regex = new System.Text.RegularExpressions.Regex(@"((?<Sensor>RL|INC))", (RegexOptions.IgnoreCase 
                        | (RegexOptions.Multiline 
                        | (RegexOptions.Compiled 
                        | (RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant)))));

        // FS:FL0292;BAT20.4 2.4;INT;RATE5,10;HMF;RD;HMF_2;RD_2;T-23.0 57.0 AC0.2;INC-30.0 30.0 AC0.6;SV 1460.50 AC0.20;S49257;GS:TYPE8027;BD:NS0001;HW B0;HV 5;SW 1.001;FL0292;LRF_TS9;TS;RD_TS9;THR717;Ixmebex RT 6-6000 Sub-Systems
        private static readonly System.Text.RegularExpressions.Regex s_transducerInformationRegex = new System.Text.RegularExpressions.Regex("TDR;(?<Band>MF|LMF|HMF);?(?<AcousticSensor>OMNI|DIR|DIR_TI|DIR_H|PA5|PA7S|PA7|PA10|VLA5);?(?<PowerLevels>\\d+(?:;)?)+", (RegexOptions.IgnoreCase 
                        | (RegexOptions.Multiline 
                        | (RegexOptions.Compiled 
                        | (RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant)))));

        // US:TYPE8133
        private static readonly System.Text.RegularExpressions.Regex s_productNumberRegex = new System.Text.RegularExpressions.Regex("TYPE(?<ProductNumber>\\d+)", (RegexOptions.IgnoreCase 
                        | (RegexOptions.Multiline 
                        | (RegexOptions.Compiled 
                        | (RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant)))));

        // Supported beacon types by Marksman.
        private static List<string> s__MarksmanSupportedBeacons = new List<string>(new string[] {
                "AMT",
                "GyroCompatt 6",
                "Compatt 6",
                "PIES",
                "AVNAV",
                "AvTrak 6",
                "RovNav 6",
                "WMT",
                "DPTi 6",
                "DPT 6",
                "SLT",
                "Custom",
                "Fetch",
                "PGT 6",
                "WRT",
                "Compatt 6 Mega",
                "SST 6"});

        /// <summary>
        /// Predefined product numbers.
        /// </summary>
        public static Dictionary<int, string> m_deviceProductNumbers = new Dictionary<int, string>
        {
            { 8300, "Compatt 6" },
            { 8301, "DPT 6" },
            { 8084, "GyroCompatt 6" },
            { 8309, "Dunker 6"},
            { 8305, "AMT" },
            { 8306, "Fetch" },
            { 8302, "PIES" },
            { 8308, "SLT" },
            { 8092, "AVNAV" },
            { 8220, "AvTrak 6" },
            { 8310, "RovNav 6" },
            { 8190, "WMT" },
            { 8307, "Modem" },
            { 8370, "WSM 6+" },
            { 8313, "PGT 6" },
            { 8320, "RT 6" },
            { 8312, "Compatt 6 Mega" },
            { 8285, "PVT" },
            { 8240, "Mini RovNav 6" },
            { 8142, "HPT" },
            { 8325, "SST 6" },
            { 8262, "AvTrak 6 Nano" },
            { 8321, "RT 6-6000 (LMF)" },
            { 8324, "OEM Modem" },
            { 8326, "Marker 6" },
            { 8327, "RT 6" },
            { 8336, "OEM Modem" },
        };

        /// <summary>
        /// Returns a model name for a block of replies, or Custom when nothing can be worked out. A
        /// segment whose mnemonic appears more than once overwrites the earlier result, so the last
        /// matching segment of each kind wins. A null sResponses throws NullReferenceException at
        /// Split.
        /// </summary>
        public static string GetBeaconTypeFrom6GCommandReplies(string sResponses)
        {
            string type = Custom;
            // Splits on '>' and drops empty pieces, so both "" and ">>>" give zero segments and
            // the method returns Custom straight away.
            string[] spRemoveSplit = sResponses.Split(new[] { '>' }, StringSplitOptions.RemoveEmptyEntries);

            if (spRemoveSplit.Length == 0)
            {
                return type;
            }

            // fsType starts as Custom and the others as Unknown, so a reply with no FS segment and
            // no usable product number still ends as Custom.
            string fsType = Custom;
            string usType = Unknown;
            string gsType = Unknown;

            // A single segment may hold several mnemonics, as the sample FS reply carrying
            // "US:TYPE8320" shows. Each mnemonic is tested on its own, so that one segment can set
            // fsType and usType together.
            foreach (string response in spRemoveSplit)
            {
                if (response.Contains(FsMnemonic))
                {
                    fsType = GetTypeFromFsCommand(response);
                }

                if (response.Contains(UsMnemonic))
                {
                    usType = GetTypeFromUsCommand(response);
                }

                if (response.Contains(GsMnemonic))
                {
                    gsType = GetTypeFromGsCommand(response);
                }
            }

            // The precedence is US, then GS, then FS. A product number missing from the table
            // yields Unknown, and the method then falls through to the next source instead of
            // returning Unknown.
            if (usType != Unknown)
            {
                type = usType;
            }
            else if (gsType != Unknown)
            {
                type = gsType;
            }
            else
            {
                type = fsType;
            }

            return type;
        }

        /// <summary>
        /// Get Ixmebex instrument type from produce number.
        /// </summary>
        /// <param name="nProductNumber">6G product number.</param>
        /// <returns>A type to represent the instrument.</returns>
        public static string GetInstrumentTypeFromProductNumber(int nProductNumber)
        {
            // Numbers missing from m_deviceProductNumbers give Unknown. Some models have two
            // entries: 8320 and 8327 both give RT 6, and 8324 and 8336 both give OEM Modem.
            return GetTypeFromProductNumber(nProductNumber);
        }

        /// <summary>
        /// Get Ixmebex instrument type from the Fixed Status Information.
        /// </summary>
        /// <param name="nFunctionalityLevel">Instrument functionality.</param>
        /// <param name="sTransducerType">Instrument transducer type.</param>
        /// <param name="sFrequencyBand">Instrument frequency band (MF/LMF/HMF).</param>
        /// <param name="bIsClassDPower">Determines whether the power belongs to class D band which is -20dB or not.</param>
        /// <param name="nPowerLevels">Instrument power levels.</param>
        /// <param name="sSensors">Instrument sensor information.</param>
        /// <returns>A type to represent the instrument.</returns>
        public static string GetInstrumentTypeFromFixedStatusInformation(int nFunctionalityLevel, string sTransducerType, string sFrequencyBand, bool bIsClassDPower, List<int> nPowerLevels, List<string> sSensors)
        {
            // Fresh objects hold the "Unknown" defaults until the caller's values are copied in
            // below.
            var transducer = new Transducer();
            var sensor = new Sensor();

            // The int is formatted as four hex digits and parsed back, which keeps 0 to 65535 as
            // they are. A negative value formats as "FFFFFFFF" and a value above 65535 formats to
            // more digits, and both then throw OverflowException in getFunctionLevel.
            EFunctionFlags functionLevel = FunctionFlags.getFunctionLevel(nFunctionalityLevel.ToString("X4"));

            foreach (var sensorInfo in sSensors)
            {
                // These lines mimic the FS parser, which records HRP in the list and INT or EXT in
                // sHrpType. An INT or EXT entry adds HRP to the list and sets sHrpType, while a
                // bare HRP entry only sets sHrpType. For example, ["HRP","INT"] gives the list
                // [HRP] with type INT, and ["INT","EXT"] adds HRP twice and leaves type EXT.
                if ((sensorInfo == HeadingRollPitch 
                            || (sensorInfo == InternalHeadingRollPitch 
                            || sensorInfo == ExternalHeadingRollPitch))) 
                {
                    if (sensorInfo != HeadingRollPitch) 
                    {
                        sensor.sensorsByFsName.Add(HeadingRollPitch);
                    }

                    sensor.sHrpType = sensorInfo;
                }
                else 
                {
                    sensor.sensorsByFsName.Add(sensorInfo);
                }
            }

            // A null nPowerLevels throws ArgumentNullException here. A null sTransducerType is
            // stored as given, and it throws NullReferenceException later if the tree reaches its
            // Contains check in the modem-transceiver branch.
            transducer.powerLevelsByName.AddRange(nPowerLevels);
            transducer.bClassDPower = bIsClassDPower;
            transducer.sFrequencyBand = sFrequencyBand;
            transducer.sTransducerType = sTransducerType;

            return GetTypeFromFixedStatusInformation(
                functionLevel,
                transducer,
                sensor);

        }
        /// <summary>
        /// Picks a model by testing flags in a fixed order, then by transducer and sensor details.
        /// The order matters, because a later test is only reached when every earlier one failed.
        /// For example, FL005E (flHPR400|flSMS|flModem|flNavigation|flGen6Cmds) without flLogging
        /// gives Compatt 6. Any path that sets no type leaves Custom.
        /// </summary>
        private static string GetTypeFromFixedStatusInformation(EFunctionFlags functionLevelBits, Transducer transducer, Sensor sensor)
        {
            string type = Custom;

            // Devices with flNavigation take the first branch. Without it, the single-power-level,
            // HUM, modem, authentication and flNotUsed tests are tried in that order.
            if (functionLevelBits.HasFlag(EFunctionFlags.flNavigation))
            {
                // flHPR400       = FL0002
                // flSMS          = FL0004
                // flModem        = FL0008
                // flNavigation   = FL0010
                // flGen6Cmds     = FL0040
                // flLogging      = FL1000
                if (functionLevelBits.HasFlag(EFunctionFlags.flHPR400))
                {
                    if (functionLevelBits.HasFlag(EFunctionFlags.flModem))
                    {
                        // Under flHPR400 with flModem, flGen6Cmds sends the device to the Compatt
                        // family, flLogging alone to PIES or SLT, and flTransceiver alone to AVNAV
                        // or AvTrak 6.
                        if (functionLevelBits.HasFlag(EFunctionFlags.flGen6Cmds))
                        {
                            if (functionLevelBits.HasFlag(EFunctionFlags.flLogging))
                            {
                                // With flLogging also set, flSMS is required as well, and without
                                // flSMS the type stays Custom. The checks then run in order: an
                                // internal HRP gives GyroCompatt 6 before the transducer is looked
                                // at, OMNI gives AMT, DIR gives Fetch, and any other transducer
                                // leaves Custom.
                                if (functionLevelBits.HasFlag(EFunctionFlags.flSMS))
                                {
                                    if (sensor.sensorsByFsName.Contains(_6GAssetConversion.HeadingRollPitch) && sensor.sHrpType == _6GAssetConversion.InternalHeadingRollPitch)
                                    {
                                        type = Gyrocompatt6;
                                    }
                                    else if (transducer.sTransducerType == _6GAssetConversion.OmniTransducerType)
                                    {
                                        type = Amt;
                                    }
                                    else if (transducer.sTransducerType == _6GAssetConversion.DirectionalTransducerType)
                                    {
                                        type = Fetch;
                                    }
                                }
                            }
                            else
                            {
                                type = Compatt6;
                            }
                        }
                        else if (functionLevelBits.HasFlag(EFunctionFlags.flLogging))
                        {
                            // Only an exact "LMF" band gives PIES. Any other band, including the
                            // "Unknown" default when no TDR field was parsed, gives SLT.
                            if (transducer.sFrequencyBand == _6GAssetConversion.FrequencyBandLmf)
                            {
                                type = Pies;
                            }
                            else
                            {
                                type = Slt;
                            }
                        }
                        else if (functionLevelBits.HasFlag(EFunctionFlags.flTransceiver))
                        {
                            if (functionLevelBits.HasFlag(EFunctionFlags.flUSBL))
                            {
                                type = Avnav;
                            }
                            else
                            {
                                type = AvTrack6;
                            }
                        }
                    }
                    else if (functionLevelBits.HasFlag(EFunctionFlags.flAuthentication))
                    {
                        // Find returns null when no element equals "PR", so this tests whether a
                        // pressure sensor is present.
                        if (sensor.sensorsByFsName.Find((s) => s == _6GAssetConversion.PressureSensor) != null)
                        {
                            type = Rovnav6;
                        }
                        else
                        {
                            type = Dunker6;
                        }
                    }
                    else if (transducer.bClassDPower)
                    {
                        // The tests that follow are only reached without flModem and
                        // flAuthentication. A class D power range wins first, then exactly three
                        // power levels, for example "TDR;MF;OMNI;10;20;30", then an inclinometer,
                        // and DPT 6 is the fallback.
                        type = WSM6Plus;
                    }
                    else if (transducer.powerLevelsByName.Count == 3)
                    {
                        type = Wmt;
                    }
                    else if (sensor.sensorsByFsName.Contains(_6GAssetConversion.InclinometerSensor))
                    {
                        type = Dpti6;
                    }
                    else
                    {
                        type = Dpt6;
                    }
                }
                else if (functionLevelBits.HasFlag(EFunctionFlags.flSMS) && functionLevelBits.HasFlag(EFunctionFlags.flModem) && functionLevelBits.HasFlag(EFunctionFlags.flForceBatteryAuthentication))
                {
                    // This is reached under flNavigation without flHPR400, and needs flSMS,
                    // flModem and flForceBatteryAuthentication all set.
                    type = OemModem;
                }
                else if ((functionLevelBits.HasFlag(EFunctionFlags.flSMS) && functionLevelBits.HasFlag(EFunctionFlags.flNavigation)))
                {
                    // flNavigation already holds in this branch, so with flSMS the result is
                    // AvTrak 6 Nano, and any other flag set here ends as Nano 6.
                    type = NanoTransponder;
                }
                else
                {
                    type = Nano6;
                }
            }
            else if (transducer.powerLevelsByName.Count == 1)
            {
                // This test runs before any flag test in the non-navigation branch, so a single
                // parsed power level gives WRT whatever the flags are.
                type = Wrt;
            }
            else if (sensor.sensorsByFsName.Contains("HUM") && functionLevelBits.HasFlag(EFunctionFlags.flHPR400))
            {
                // "HUM" is matched case-sensitively against the sensor list and also needs
                // flHPR400.
                type = Pgt6;
            }
            else if (functionLevelBits.HasFlag(EFunctionFlags.flModem))
            {
                if (functionLevelBits.HasFlag(EFunctionFlags.flTransceiver))
                {
                    // The default "Unknown" contains no "PA", so a reply without a TDR field gives
                    // Dunker Modem. PA-type transducers such as PA5, PA7 or PA10 give HPT.
                    if (transducer.sTransducerType.Contains(_6GAssetConversion.TransducerTypePA))
                    {
                        type = Hpt;
                    }
                    else
                    {
                        type = ModemT;
                    }
                }
                else
                {
                    // Function Level for Modem skips flTransceiver
                    type = Modem;
                }
            }
            else if (functionLevelBits.HasFlag(EFunctionFlags.flAuthentication))
            {
                // flAuthentication without flNavigation and without flModem also gives HPT.
                type = Hpt;
            }
            else if (functionLevelBits == EFunctionFlags.flNotUsed)
            {
                // Functionality Level flNotUsed is used historically whenever no proper functionality is set in FS.
                // Products uses it are RT6, Sub-Marker and Marker.
                // SM6/RT6 => FS:FL0080;0310;ID:;FG:00
                // SM-6 => FS:FL0080;0418;ID:;FG:00
                if (sensor.sensorsByFsName.Contains(_6GAssetConversion.ReleaseMechanism) && sensor.sensorsByFsName.Contains(_6GAssetConversion.InclinometerSensor))
                {
                    // The equality test means flNotUsed has to be the only bit set, which includes
                    // the default from a reply with no FL field. Such a device is RT 6 only when
                    // both RL and INC were parsed, and otherwise it stays Custom.
                    type = RT6;
                }
            }

            return type;
        }

        /// <summary>
        /// Reads the first TYPE number in the segment. If the digits overflow Int32, TryParse fails
        /// and the result stays Unknown, and a number missing from the table also gives Unknown.
        /// </summary>
        private static string GetTypeFromUsCommand(string sReply)
        {
            string type = Unknown;
            Int32 productNumber;
            if (s_productNumberRegex.IsMatch(sReply))
            {
                if (Int32.TryParse(s_productNumberRegex.Match(sReply).Groups["ProductNumber"].Value, out productNumber))
                {
                    type = GetTypeFromProductNumber(productNumber);
                }
            }

            return type;
        }

        /// <summary>
        /// Works the same way as the US parser, so a GS segment carrying TYPE8027 gives Unknown
        /// unless that number is added to the table.
        /// </summary>
        private static string GetTypeFromGsCommand(string sReply)
        {
            string type = Unknown;

            int productNumber;
            if (s_productNumberRegex.IsMatch(sReply)) 
            {
                if (Int32.TryParse(s_productNumberRegex.Match(sReply).Groups["ProductNumber"].Value, out productNumber))
                {
                    type = GetTypeFromProductNumber(productNumber);
                }
            }

            return type;
        }

        /// <summary>
        /// This is the single table lookup shared by the US and GS parsers and the public
        /// product-number method. Any number without an entry returns Unknown.
        /// </summary>
        private static string GetTypeFromProductNumber(int nProductNumber)
        {
            string type = Unknown;

            if (m_deviceProductNumbers.ContainsKey(nProductNumber))
            {
                string value;
                if (m_deviceProductNumbers.TryGetValue(nProductNumber, out value))
                {
                    type = value;
                }
            }
            return type;
        }

        /// <summary>
        /// The flags, sensors and transducer are each parsed from the whole segment independently.
        /// A part that is missing falls back to its default: flNotUsed, an empty sensor list, or an
        /// "Unknown" transducer.
        /// </summary>
        private static string GetTypeFromFsCommand(string sReply)
        {
            Transducer transducer = new Transducer();
            Sensor sensor = new Sensor();

            EFunctionFlags functionLevelBits = ExtractFunctionalityLevel(sReply);
            sensor = ExtractSensors(sReply);
            transducer = ExtractTransducer(sReply);

            return GetTypeFromFixedStatusInformation(functionLevelBits, transducer, sensor);
        }

        /// <summary>
        /// Reports whether a flag set fits a transceiver-style device. It first tests navigation
        /// and modem rules, then the switch can force true for a few exact combinations. For
        /// example, FL0019 (flTransceiver|flModem|flNavigation) passes condition 1 and returns
        /// true.
        /// </summary>
        public static bool maybeTransceiver(EFunctionFlags FL)
        {
            // 
            // FL (Function Level) definitions for transceiver types.
            //
            // FL00F3 [0000 0000 1111 0011]
            bool retVal = false;

            if (FL.HasFlag(EFunctionFlags.flNavigation))
            {
                // condition 1
                if (FL.HasFlag(EFunctionFlags.flModem))
                {
                    if ((!(FL.HasFlag(EFunctionFlags.flGen6Cmds)) && !(FL.HasFlag(EFunctionFlags.flLogging))))
                    {
                        retVal = FL.HasFlag(EFunctionFlags.flTransceiver);
                    }
                }
                else
                {
                    // A navigation device without flModem counts only when flAuthentication is
                    // set.
                    retVal = FL.HasFlag(EFunctionFlags.flAuthentication);
                }
            }
            else if (FL.HasFlag(EFunctionFlags.flModem))
            {
                // condition 2
                retVal = FL.HasFlag(EFunctionFlags.flTransceiver);
            }
            // Each case must equal the whole flag set, so an extra bit such as flLogging stops the
            // match. The values are 0x0800, 0x0812, 0x001F and 0x041F. The switch can only turn
            // the result to true, never back to false.
            switch (FL)                      
            {                                
                case EFunctionFlags.flAuthentication:
                case (EFunctionFlags.flHPR400 | EFunctionFlags.flNavigation | EFunctionFlags.flAuthentication):
                case (EFunctionFlags.flTransceiver | EFunctionFlags.flHPR400 | EFunctionFlags.flSMS | EFunctionFlags.flModem | EFunctionFlags.flNavigation): // Wideband ok
                case (EFunctionFlags.flTransceiver | EFunctionFlags.flHPR400 | EFunctionFlags.flSMS | EFunctionFlags.flModem | EFunctionFlags.flNavigation | EFunctionFlags.flUSBL):   // AVNAV OK
                    retVal = true;
                    break;
                default:
                    // no retVal
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Returns flNotUsed when no FL field is found, which sends the decision tree into its RT 6
        /// branch.
        /// </summary>
        private static EFunctionFlags ExtractFunctionalityLevel(string sFS)
        {
            EFunctionFlags functionLevelBits = EFunctionFlags.flNotUsed;
            Match match;
            if (s_functionalityLevelRegex.IsMatch(sFS))
            {
                match = s_functionalityLevelRegex.Match(sFS);
                // Debug.WriteLine is only compiled into DEBUG builds, so these traces have no
                // effect in release.
                Debug.WriteLine("match:" + match.Groups["FuntionalityLevel"].Value);
                functionLevelBits = FunctionFlags.getFunctionLevel(match.Groups["FuntionalityLevel"].Value);
                Debug.WriteLine("ExtractFunctionalityLevel:" + functionLevelBits.ToString());
            }

            return functionLevelBits;
        }

        private static Sensor ExtractSensors(string sFS)
        {
            var sensor = new Sensor();

            // The sensor pattern matches ADOP, HRP followed by ";INT" or ";EXT", PR with a
            // maximum, optional type and accuracy, and T, INC, SV or HUM with a minimum, maximum
            // and accuracy joined by semicolons. Because pattern whitespace is ignored, a range
            // written as "T -23.0 57.0 AC0.2" does not fit the T form. The RL/INC fallback runs
            // only when this pattern finds nothing at all.
            if (s_sensorInformationRegex.IsMatch(sFS))
            {
                foreach (Match m in s_sensorInformationRegex.Matches(sFS))
                {
                    sensor.sensorsByFsName.Add(m.Groups["Sensor"].Value);
                    if (m.Groups["Sensor"].Value == HeadingRollPitch)
                    {
                        // HrpType is only captured by the HRP alternative, so this stores INT or
                        // EXT for the later Gyrocompatt test.
                        sensor.sHrpType = m.Groups["HrpType"].Value;
                    }
                }
            }
            else if (s_functionalityTS9Regex.IsMatch(sFS)) 
            {
                foreach (Match m in s_functionalityTS9Regex.Matches(sFS))
                {
                    sensor.sensorsByFsName.Add(m.Groups["Sensor"].Value);
                }
            }

            return sensor;
        }

        private static Transducer ExtractTransducer(string sFS)
        {
            var transducer = new Transducer();

            // Only the first "TDR;" field is read. If there is none, the "Unknown" defaults stay,
            // and the type, band and power tests then fail.
            if (s_transducerInformationRegex.IsMatch(sFS))
            {
                Match match = s_transducerInformationRegex.Match(sFS);
                transducer.sTransducerType = match.Groups["AcousticSensor"].Value;
                transducer.sFrequencyBand = match.Groups["Band"].Value;

                // The class D pattern is searched across the whole segment, not only the TDR
                // field. Any run of digits, hyphen, digits sets class D, and power levels are then
                // not collected, so the power-count tests see zero.
                if (s_classDPowerRegex.IsMatch(sFS))
                {
                    transducer.bClassDPower = true;
                }
                else
                {
                    // Each repetition of the PowerLevels group leaves one capture, and its
                    // trailing semicolon is cut off. For example, "TDR;HMF;DIR;10;20;30" captures
                    // "10;", "20;" and "30", which become [10, 20, 30].
                    foreach (Capture c in match.Groups["PowerLevels"].Captures)
                    {
                        string powerLevel = c.Value;

                        if (powerLevel.Contains(";"))
                        {
                            powerLevel = powerLevel.Remove(powerLevel.IndexOf(';'));
                        }

                        // The captures hold digits only, but a run too long for Int32 throws
                        // OverflowException here.
                        transducer.powerLevelsByName.Add(Convert.ToInt32(powerLevel));
                    }
                }
            }

            return transducer;
        }

        /// <summary>
        /// The "Unknown" defaults never equal OMNI, DIR or LMF and contain no "PA", so a device
        /// without TDR data fails every transducer-specific test.
        /// </summary>
        private class Transducer
        {
            public bool bClassDPower = false;
            public List<int> powerLevelsByName = new List<int>();
            public string sFrequencyBand = "Unknown";
            public string sTransducerType = "Unknown";
        }

        /// <summary>
        /// sHrpType keeps "Unknown" unless an HRP;INT or HRP;EXT token is parsed or a caller
        /// supplies one, so the Gyrocompatt test needs both the HRP entry and INT.
        /// </summary>
        private class Sensor
        {
            public List<string> sensorsByFsName = new List<string>();
            public string sHrpType = "Unknown";
        }
    }
}
