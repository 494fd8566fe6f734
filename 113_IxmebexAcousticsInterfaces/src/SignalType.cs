/*
 * Names the signal types a channel can use, each with a Description attribute holding its display
 * text. Apart from None, every value is a distinct power of two, so values can be combined with
 * bitwise OR and tested with AND. For example, Wideband2 | Wideband2Quickset gives 0x0060, and
 * (value & Wideband2) != 0 then holds. The enum has no Flags attribute, so ToString on such a
 * combination gives the number, 96, not the names.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public enum SignalType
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
        Nodal         = 0x1000
    }
}
