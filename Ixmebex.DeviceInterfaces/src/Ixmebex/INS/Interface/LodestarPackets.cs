/*
 * Gives byte offsets into INS message payloads, plus the codes and modes read from them. A field's
 * width is the gap to the next offset, and each End member is the payload length. In
 * NavigationStatusIndex, for example, Latitude to Depth are 4 bytes each, and from Altitude on the
 * fields are 2 bytes, ending at 40. The remaining enums name status values, rejection codes, lever
 * arm kinds and a bit mask of aiding sources.
 */
using System;
using Ixmebex.Communication;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.INS.Interface
{
    /// <summary>
    /// Enum for the offsets into the navigation status message
    /// </summary>
    public enum NavigationStatusIndex
    {
        Latitude = 0,
        Longitude = 4,
        Depth = 8,
        Altitude = 12,
        Roll = 14,
        Pitch = 16,
        Heading = 18,
        VelocityX = 20,
        VelocityY = 22,
        VelocityZ = 24,
        AngularRateX = 26,
        AngularRateY = 28,
        AngularRateZ = 30,
        AccelerationX = 32,
        AccelerationY = 34,
        AccelerationZ = 36,
        Mode = 38,
        End = 40,
    }

    /// <summary>
    /// Only three offsets are named. RejectCode is 35 + 83 = 118, which leaves 2 bytes before End
    /// at 120.
    /// </summary>
    public enum MUSBLindex
    {
        BeaconAddr = 0,
        RejectAcoustic = 35,
        RejectCode = 35+83,
        End = 120,
    }

    /// <summary>
    /// Fifteen 8-byte slots: entry k starts at k*8, so BiasGyroX is at 72 and End is 120.
    /// </summary>
    public enum DXMatrixIndex
    {
        KalState1 = 0*8,
        KalState2 = 1*8,
        KalState3 = 2*8,
        KalState4 = 3*8,
        KalState5 = 4*8,
        KalState6 = 5*8,
        KalState7 = 6*8,
        KalState8 = 7*8,
        KalState9 = 8*8,
        BiasGyroX = 9*8,
        BiasGyroY = 10*8,
        BiasGyroZ = 11*8,
        BiasAccelX = 12*8,
        BiasAccelY = 13*8,
        BiasAccelZ = 14*8,
        End = 15*8,
    }

    /// <summary>
    /// Fields are 4 bytes apart, eleven of them ending at 44; DirectionMajor (8) and
    /// DirectionMajor1 (36) are distinct offsets.
    /// </summary>
    public enum NavigationQualityindex
    {
        PositionMajor = 0,
        PositionMinor = 4,
        DirectionMajor = 8,
        DepthError = 12,
        LevelErrorNorth = 16,
        LevelErrorEast = 20,
        HeadingError = 24,
        VelocityMajorErr = 28,
        VelocityMinorErr = 32,
        DirectionMajor1 = 36,
        VelocityDown = 40,
        End = 44
    }

    /// <summary>
    /// Only 0 and 15 are named, so a Mode value from 1 to 14 reads as an unnamed NavigationMode.
    /// </summary>
    public enum NavigationMode
    {
        INSINitialised = 0,
        INSSystemFailure = 15,
    }

    /// <summary>
    /// Each bit from 0 to 15 has one member. RejectAcoustics here is code 4, unrelated to the
    /// MUSBLindex.RejectAcoustic offset 35.
    /// </summary>
    public enum INSRejectionCode
    {
        GoodsampleCount = 3,
        RejectAcoustics = 4,
        QJSumLimit = 6,
        SNRLimit = 7,
        SignalLevelLimit = 8,
        GeneralFeedback = 9,
        BeaconAge = 10,
        LeverAge = 11,
        MaxHorizDist = 12,
        KalmanSigmaTest = 14,
        NotProvidedToKalman = 15,
        STWDFail0 = 0,
        STWDFail1 = 1,
        STWDFail2 = 2,
        NoBeaconsUsed = 5,
        TooFewBeaconRangesUsed = 13
    };

    /// <summary>
    /// Enum identifying a lever arm type.
    /// </summary>
    public enum LeverArmType
    {
        /// <summary>
        /// Numbering starts at 1, so default(LeverArmType) is 0, which has no member.
        /// </summary>
        Position3D = 1,
        Position2D = 2,
        PseudoDepth = 3,
        Depth = 4,
        Range = 5,
        USBLRange = 6,
        Lodestar = 7,
    }

    /// <summary>
    /// Integrity postions are thed same for both DP referencing and INS
    /// </summary>
    public enum LodestarIntegrity
    {
        /// <summary>
        /// NODATA is 0 and so the default.
        /// </summary>
        NODATA = 0,
        DEGRADED = 1,
        OK = 2
    }

    /// <summary>
    /// This enum reperesnts the bitmask enum that overrides the datagram statuses
    /// </summary>
    public enum LodestarPICStatus
    {
        /// <summary>
        /// Values are OR-ed together without a Flags attribute, so test a bit with (status &amp; X)
        /// != 0. AHRS is 0 and can only be tested by equality, and ToString of a combination such
        /// as 3 prints the number.
        /// </summary>
        AHRS = 0,
        IMU_Output = 1,
        OPTIMISED_USBL = 1 << 1,    // Assisted by DP or USBL
        DP_INS = 1 << 2,
        SUBSEA_INS = 1 << 3,        // LBL, Doppler (ROV), Depth(ROV)
        GPS_INS = 1 << 4,           // GPS Position
        METROLOGY = 1 << 5,         // Metrology measurements
        /// <summary>
        /// Sets bits 0 to 5: 1|2|4|8|16|32 = 63.
        /// </summary>
        ALL = OPTIMISED_USBL | DP_INS | SUBSEA_INS | GPS_INS | METROLOGY | IMU_Output
    }

    /// <summary>
    /// Indicates which mode the Lodestar is in:
    /// AHRS: Angular rate sensing only
    /// Inertial: Navigation possible with attitude estimation.
    /// </summary>
    [Serializable]
    public enum LodestarMode
    {
        /// <summary>
        /// With Unknown at -1, default(LodestarMode) is AHRS.
        /// </summary>
        Unknown = -1,
        AHRS = 0,
        Inertial
    };

    [Serializable]
    public enum TelegramStatus{
        /// <summary>
        /// With Unknown at -1, default(TelegramStatus) is NotReceived.
        /// </summary>
        Unknown = -1,
        NotReceived,
        Error,
        Good,
        Unavailable,
        Warning
    };
}
