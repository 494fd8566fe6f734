/*
 * The kind of calibration step a calibration event marks: calibration sessions and recorded legs,
 * GPS calibration, verification runs and their leg tables, and CASIUS demarcations and time
 * brackets. The logger stores the name and reads it back by name (ignoring case) or by number.
 */
namespace Ixmebex.Data.Calibration
{
    public enum eCalibrationType
    {
        None = 0,
        CalibrationUnknown,
        StartSession,
        StopSession,
        StartRecordingLeg,
        StopRecordingLeg,
        GPSCalibrationStart,
        GPSCalibrationEnd,
        Verification_Start,
        Verification_Stop,
        Verification_Start_Legtable_Data,
        Verification_Stop_Legtable_Data,
        CASIUSStartDemarcation,
        CASIUSStopDemarcation,
        CASIUSTimeBracketStart,
        CASIUSTimeBracketEnd,
        PGD1312049StartDemarcation,
        PGD1312049StopDemarcation
    }
}
