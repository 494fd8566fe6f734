/*
 * Combined serial character format: data bits, parity and stop bits, with the text shown for each
 * in the settings lists. Invalid marks ports without a serial line; None marks an unset value.
 * PortSettings splits a value into its three parts and combines them back.
 */
namespace Ixmebex.Communication
{
    using System.ComponentModel;

    public enum DataParityStop
    {
        [Description("Not applicable")]
        Invalid = -1,
        [Description("Not set")]
        None = 0,
        [Description("Not set")]
        NONE = 0,
        [Description("8-N-1")]
        DB8PNS1 = 1,
        [Description("8-N-1")]
        EIGHT_NONE_ONE = 1,
        [Description("8-N-1")]
        EightBit = 1,
        [Description("8-E-1")]
        DB8PES1 = 2,
        [Description("8-E-1")]
        Data8_Parity_E_Stop1 = 2,
        [Description("7-E-1")]
        DB7PES1 = 3,
        [Description("7-E-1")]
        SevenBit = 3,
        [Description("8-N-2")]
        DB8PNS2 = 4,
        [Description("8-N-2")]
        TenBit = 4
    }
}
