/*
 * The wake-up tone numbers a beacon's WakeupTone setting holds and the Type IV commands send:
 * the two narrowband tones, the two wideband tones, and the two settings that ask for the
 * narrowband pair or the wideband pair instead of one tone.
 */
namespace TypeIVCommandSet
{
    public enum WakeupTone
    {
        L1 = 1,
        L2 = 2,
        NotWideband = 3,
        NotNarrowBand = 4,
        WW1 = 5,
        WW2 = 6
    }
}
