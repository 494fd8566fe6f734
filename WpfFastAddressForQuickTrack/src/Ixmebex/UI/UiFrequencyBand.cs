/*
 * The frequency band of a beacon address on the address grid's side. Its members and values are
 * those of the acoustic channels' Frequency_Band, so the two can be compared as numbers; the
 * wizard's Translator converts between them.
 */
namespace Ixmebex.UI
{
    public enum UiFrequencyBand
    {
        Unknown,
        MF,
        LMF,
        HMF,
        HF,
        LF
    }
}
