/*
 * Lists the one-byte ids of the INS control and configuration messages. Each id is written as a
 * character cast to byte or as a hex literal, so every member lies in 0 to 255 although the
 * underlying type is int.
 */
namespace Ixmebex.INS.Interface
{
    /// <summary>
    /// Enumeration containing the Unique Identifier of the control and configuration messages
    /// </summary>
    public enum LodestarMessages
    {
        /// <summary>
        /// Command alone is 0. Casting an id byte that has no member gives an unnamed value rather
        /// than an error.
        /// </summary>
        Command = 0,
        ZDA = (byte)'=',
        GGA = (byte)'@',
        GLL = (byte)'A',
        GPS = (byte)'K',
        VTG = (byte)'B',
        DEBUG = (byte)'\\',
        INGGA = (byte)'i',
        SON2 = (byte)'x',
        PSONBCN = (byte)'}',
        PSONLVR = (byte)'~',
        PSONUOBS = (byte)'\x80',
        TMS = (byte)'\x81',
        TransceiverRX = (byte)'\x83',
        TransceiverTX = (byte)'\x82',
        TransceiverHPTRX = (byte)'\x87',
        TransceiverHPTTX = (byte)'\x86',
        IMUData = 0xCB,
        NavCal = 0xCC,
        DXMatrix = 0xCF,
        TimeSys = 0xD0,
        NavStatus = 0xD5,
        NavQual = 0xD6,
        MUSBL = 0xD7,
        BIST = 0xD9,
        AHRS_ATTITUDE = 0xDA,
        TERN_RESPONSE = 0xDB,
        USBL_STREAM1 = 0xDC,
        PSON_LVR_IN = 0xDD,
        PSON_BCN_IN = 0xDE,
        NO_BACKUP_STROBE = 0xDF,
        NO_BACKUP_STROBE2 = 0xE0,
        BACKUP_STROBE = 0xE1,
    }
}
