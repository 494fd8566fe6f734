/*
 * Wake-up tone choices, each with a Description text. None is int.MinValue, so 0 belongs to W1W2,
 * and default(WakeUpTones) is W1W2, not None.
 */
using System.ComponentModel;

namespace Ixmebex.WpfControls
{
    public enum WakeUpTones
    {
        [Description("None")]
        None = int.MinValue,
        [Description("W1")]
        W1 = 1,
        [Description("W2")]
        W2 = 2,
        [Description("W1&W2")]
        W1W2 = 0,
        [Description("W3")]
        W3 = 3,
        [Description("W4")]
        W4 = 4,
        [Description("Wideband WakeUp 1")]
        W5 = 5,
        [Description("Wideband WakeUp 2")]
        W6 = 6,
        [Description("Wideband WakeUp 1 & 2")]
        W5W6 = 11,
    }
}
