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
        /// <summary>
        /// The MF1.05 transceiver band, on which the maximum-range transmit power is not reduced.
        /// </summary>
        [System.ComponentModel.Description("MF1.05")]
        Mf105khz,
        [System.ComponentModel.Description("Pinger")]
        PINGER,
        /// <summary>
        /// The C band of the beacon band letters (beside B, S and V).
        /// </summary>
        [System.ComponentModel.Description("C")]
        FB_C,
        /// <summary>
        /// The extended band a transceiver can be set to, apart from the standard bands.
        /// </summary>
        [System.ComponentModel.Description("Extended")]
        Extended,
        /// <summary>
        /// The 118 kHz wideband band of the ST transponders.
        /// </summary>
        [System.ComponentModel.Description("118kHz")]
        WB_ST_118kHz,
        HA,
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
        OBC_BAND = LF,
        [System.ComponentModel.Description("Unknown")]
        e_BAND_UNKNOWN = Unknown,
        [System.ComponentModel.Description("MF")]
        Low = MF,
        [System.ComponentModel.Description("MF")]
        Low_Frequency = MF,
        [System.ComponentModel.Description("MF")]
        Bank_1 = MF,
        [System.ComponentModel.Description("LMF")]
        b2 = LMF,
        [System.ComponentModel.Description("LMF")]
        Band2 = LMF,
        [System.ComponentModel.Description("HF")]
        FrequencyInfo_53_7KHz = HF,
        /// <summary>
        /// The OBC channels sit in the LF band, so the names callers give the OBC band are LF.
        /// </summary>
        [System.ComponentModel.Description("LF")]
        ExtraHigh = LF,
        [System.ComponentModel.Description("LF")]
        Full_Frequency = LF
    }
}
