/*
 * Names of the settings a Lodestar saves and loads: each member's name is the XML attribute or
 * element name the setting is stored under.
 */
public enum DevicePropertyEnum
{
    InertialSolutionDeviceUID,
    LodestarToShipPitchCorrection,
    LodestarToShipRollCorrection,
    LodestarToShipHeadingCorrection,
    IsStandalone,
    AttitudeSD,
    HeadingSD,
    UseHeading,
    UseHeadingFlag,
    UseMessageTime,
    MessageContainsUtcTime,
    AidingDeviceUIDList,
    AidingDeviceUID
}
