/*
 * Names the signal types a channel can use, each with a Description attribute holding its display
 * text. Apart from None, every value is a distinct power of two, so values can be combined with
 * bitwise OR and tested with AND. For example, Wideband2 | Wideband2Quickset gives 0x0060, and
 * (value & Wideband2) != 0 then holds. The enum has no Flags attribute, so ToString on such a
 * combination gives the number, 96, not the names. The 32 bits of an int are all taken, so the
 * enum is held in a long and further members use the bits above 0x40000000.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public enum SignalType : long
    {
        /// <summary>
        /// Zero, so it is both the default and the empty combination; (x &amp; None) != 0 is always
        /// false.
        /// </summary>
        [System.ComponentModel.Description("None")]
        None                            = 0x0000,

        [System.ComponentModel.Description("Ixmebex Tone")]
        Tone                            = 0x0001,

        [System.ComponentModel.Description("AODC")]
        AODC                            = 0x0002,

        /// <summary>
        /// One value and one description cover both the 300 and the 400 interrogate interfaces.
        /// </summary>
        [System.ComponentModel.Description("HPR 300/400")]
        HPR                             = 0x0004,
        [System.ComponentModel.Description("Wideband 1")]
        Wideband1                       = 0x0008,
        [System.ComponentModel.Description("QuickSet (WB1)")]
        Wideband1Quickset               = 0x0010,
        [System.ComponentModel.Description("Wideband 2")]
        Wideband2                       = 0x0020,
        [System.ComponentModel.Description("QuickSet (WB2)")]
        Wideband2Quickset               = 0x0040,
        [System.ComponentModel.Description("Wideband 2+")]
        Wideband2Plus                   = 0x0080,
        [System.ComponentModel.Description("SST")]
        SST                             = 0x0100,
        [System.ComponentModel.Description("VLCT")]
        VLCT                            = 0x0200,
        [System.ComponentModel.Description("Navigation Channel (WB2)")]
        Wideband2Navigation             = 0x0400,
        [System.ComponentModel.Description("Navigation Channel (WB2+)")]
        Wideband2PlusNavigation         = 0x0800,
        /// <summary>
        /// The highest bit in use is 0x1000, so a new member needs 0x2000 to keep the values from
        /// overlapping.
        /// </summary>
        [System.ComponentModel.Description("Nodal Channel (WB2)")]
        Nodal         = 0x1000,
        [System.ComponentModel.Description("HPR 300/400")]
        HPR300 = HPR,
        [System.ComponentModel.Description("Ixmebex Tone")]
        SRS = Tone,
        [System.ComponentModel.Description("CIS")]
        CIS = 0x2000,
        [System.ComponentModel.Description("IIS")]
        IIS = 0x4000,
        [System.ComponentModel.Description("IRS")]
        IRS = 0x8000,
        [System.ComponentModel.Description("OBC")]
        OBC = 0x10000,
        [System.ComponentModel.Description("Generic Wideband")]
        GenericWideband = 0x20000,
        [System.ComponentModel.Description("WSM")]
        WSM = 0x40000,
        [System.ComponentModel.Description("WSM6")]
        WSM6 = 0x80000,
        [System.ComponentModel.Description("Navigation CIS")]
        IFMNCIS = 0x100000,
        [System.ComponentModel.Description("Navigation IRS")]
        IFMNIRS = 0x200000,
        [System.ComponentModel.Description("Advanced")]
        Advanced = 0x400000,
        [System.ComponentModel.Description("Mixed")]
        Mixed = 0x800000,
        [System.ComponentModel.Description("CDMA")]
        CDMA = 0x1000000,
        [System.ComponentModel.Description("Dual")]
        Dual = 0x2000000,
        [System.ComponentModel.Description("Turnaround")]
        Turnaround = 0x4000000,
        [System.ComponentModel.Description("Quiescent")]
        Acoustic_Quiescent = 0x8000000,
        [System.ComponentModel.Description("Clock Setting (CDMA)")]
        CoarseClockSettingCDMA = 0x10000000,
        [System.ComponentModel.Description("Clock Setting (Dual)")]
        CoarseClockSettingDual = 0x20000000,
        [System.ComponentModel.Description("Clock Setting (SST)")]
        CoarseClockSettingSST = 0x40000000,
        [System.ComponentModel.Description("None")]
        TransmitloNF = None,
        /// <summary>
        /// The narrowband FSK signal of a nano responder.
        /// </summary>
        [System.ComponentModel.Description("M20 FSK")]
        M20FSK = 0x80000000,
        /// <summary>
        /// Signal types a new beacon is given until the real ones are known.
        /// </summary>
        [System.ComponentModel.Description("None")]
        Standard = None,
        /// <summary>
        /// The two navigation signal types whose interrogate channels the chart lists.
        /// </summary>
        [System.ComponentModel.Description("CDMA")]
        Tracking = CDMA,
        [System.ComponentModel.Description("Dual")]
        Positioning = Dual,
        [System.ComponentModel.Description("AODC")]
        OPSK = AODC,
        /// <summary>
        /// The respond-type interrogate signals of the sub-mini quick-set channels.
        /// </summary>
        [System.ComponentModel.Description("WSM")]
        LowFrequencyRespond = WSM,
        [System.ComponentModel.Description("WSM6")]
        HighFrequencyRespond = WSM6,
        /// <summary>
        /// The wideband signals of a WSM used as a nano responder and as a subsea repeater; their
        /// addresses share channel enums with the plain WSM addresses.
        /// </summary>
        [System.ComponentModel.Description("WSM Nano Responder")]
        eWidebandWSMNanoResponder = 0x100000000,
        [System.ComponentModel.Description("WSM Subsea Repeater")]
        eWidebandWSMSubSeaRepeater = 0x200000000,
        /// <summary>
        /// A beacon interrogated on this signal is addressed by its channel ID, which output
        /// telegrams take as the target's default index.
        /// </summary>
        [System.ComponentModel.Description("Ceres")]
        Ceres = 0x400000000,
        [System.ComponentModel.Description("Chirp")]
        Chirp = 0x800000000,
        [System.ComponentModel.Description("Sig 14")]
        Sig14 = 0x1000000000,
        [System.ComponentModel.Description("Type 4")]
        Type4 = 0x2000000000
    }
}
