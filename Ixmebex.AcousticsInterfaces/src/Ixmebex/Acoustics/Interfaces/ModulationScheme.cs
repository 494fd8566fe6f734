/*
 * Names the two modulation schemes a compact beacon's configuration pass checks for. Callers
 * compare them as integers with a channel's SignalType, so each value is the SignalType bit of
 * the matching navigation channel: Stepped_Medium that of Wideband2Navigation (0x0400),
 * Maximum_BPSK_Product that of Wideband2PlusNavigation (0x0800).
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public enum ModulationScheme
    {
        Stepped_Medium          = 0x0400,
        Maximum_BPSK_Product    = 0x0800
    }
}
