/*
 * Lists the frequency bands an IChannel reports through its Band property, each carrying a
 * Description attribute with its display text.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public enum Frequency_Band
    {
        /// <summary>
        /// Unknown is first and so equals zero, which makes it the value of any unset
        /// Frequency_Band field.
        /// </summary>
        [System.ComponentModel.Description("Unknown")]
        Unknown,
        [System.ComponentModel.Description("MF")]
        MF,
        [System.ComponentModel.Description("LMF")]
        LMF,
        [System.ComponentModel.Description("HMF")]
        HMF,
        [System.ComponentModel.Description("HF")]
        HF,
        [System.ComponentModel.Description("LF")]
        LF,
        [System.ComponentModel.Description("B")]
        FB_B,
        [System.ComponentModel.Description("S")]
        FB_S,
        [System.ComponentModel.Description("Unknown")]
        FB_Undefined = Unknown,
        [System.ComponentModel.Description("Unknown")]
        NotSet = Unknown,
        [System.ComponentModel.Description("Unknown")]
        Unspecified = Unknown,
        [System.ComponentModel.Description("MF")]
        FB_V = MF,
        [System.ComponentModel.Description("MF")]
        LOW_BAND = MF,
        [System.ComponentModel.Description("LMF")]
        FB_LMF = LMF,
        [System.ComponentModel.Description("LMF")]
        HIGH_BAND = LMF,
        [System.ComponentModel.Description("HF")]
        High = HF,
        [System.ComponentModel.Description("LF")]
        OBC_BAND = LF
    }
}
