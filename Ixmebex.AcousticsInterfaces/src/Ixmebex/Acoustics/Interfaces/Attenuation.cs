/*
 * Lists the transmit attenuation levels. Each Description holds the decibel figure, while the
 * numeric values run the other way: 30 dB is 0 and 0 dB is 3.
 */
using Ixmebex.Acoustics.Interfaces;
using System.ComponentModel;

namespace Ixmebex.Acoustics.Interfaces
{
    public enum Attenuation
    {
        [Description("Unknown")]
        Unknown = -1,

        [Description("0")]
        ZerodB = 3,

        [Description("10")]
        TendB = 2,

        [Description("20")]
        TwentyDB = 1,

        [Description("30")]
        ThirtydB = 0
    }
}
