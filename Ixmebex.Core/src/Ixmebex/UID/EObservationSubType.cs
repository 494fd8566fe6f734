/*
 * Sub-kinds of an observation kind: the form or component of the value (units, axes, fix type).
 * The job tree sub-kinds (EOST_) carry a Description, the name shown to users, and the enum stays
 * below 100 members because job tree entry UIDs add the sub-kind to frame value + kind * 100. The
 * other members are the names the graph and live data tools give the same sub-kinds (aliases).
 */
using System.ComponentModel;

namespace Ixmebex.UID
{
    public enum EObservationSubType
    {
        [Description("Position")]
        EOST_Nav_Position,
        [Description("UVW")]
        EOST_Nav_UVW,
        [Description("XYZ")]
        EOST_Nav_XYZ,
        [Description("Range Only X,Y")]
        EOST_Nav_RangeOnly_X_Y,
        [Description("Range Only XYZ,Z")]
        EOST_Nav_RangeOnly_XYZ_Z,
        [Description("Heading (degrees)")]
        EOST_Heading_Degrees,
        [Description("Pitch/Roll (degrees)")]
        EOST_PitchRoll_Degrees,
        [Description("Pitch/Roll (radians)")]
        EOST_PitchRoll_Radians,
        [Description("Altimeter Depth")]
        EOST_ROV_Altimeter_Depth,
        [Description("Maximum Range")]
        EOST_ObserveInListen_MaxRange,
        [Description("3D Fix")]
        EOST_InWaterFix_3D,
        [Description("2D Fix")]
        EOST_InWaterFix_2D,
        [Description("Lat/Long")]
        EOST_Position_LatLong,
        [Description("Easting/Northing")]
        EOST_Position_EastingNorthing,
        [Description("Height")]
        EOST_Position_Height,
        [Description("State")]
        EOST_SurfaceVessel_State,
        [Description("Hexadecimal")]
        EOST_AddOn_Data_Hexidecimal,
        [Description("UTF-16 Text")]
        EOST_AddOn_Data_StringUTF16,
        [Description("UTF-8 Text")]
        EOST_AddOn_Data_StringUTF8,
        NA,
        EObservationSubType_Unknown = NA,
        EObservationSubType_PositionX = EOST_Nav_Position,
        EObservationSubType_PositionY = EOST_Nav_UVW,
        EObservationSubType_PositionZ = EOST_Nav_XYZ,
        EObservationSubType_Latitude = EOST_Position_LatLong,
        EObservationSubType_Longitude = EOST_Position_EastingNorthing,
        EObservationSubType_Altitude = EOST_Position_Height,
        EObservationSubType_Depth = EOST_ROV_Altimeter_Depth,
        EObservationSubType_HorizontalPosSD = EOST_Nav_RangeOnly_X_Y,
        EObservationSubType_VerticalPosSD = EOST_Nav_RangeOnly_XYZ_Z,
        EObservationSubType_HDOP = EOST_SurfaceVessel_State,
        EObservationSubType_EstimatedHeading = EOST_Heading_Degrees,
        EObservationSubType_EstimatedPitch = EOST_PitchRoll_Degrees,
        EObservationSubType_EstimatedRoll = EOST_PitchRoll_Radians,
        EObservationSubType_Temperature = EOST_ObserveInListen_MaxRange,
        EObservationSubType_WaterCurrentHeading = EOST_InWaterFix_2D,
        EObservationSubType_WaterCurrentSpeed = EOST_InWaterFix_3D,
        XPosition = EOST_Nav_Position,
        YPosition = EOST_Nav_UVW,
        ZPosition = EOST_Nav_XYZ,
        Latitude = EOST_Position_LatLong,
        Longitude = EOST_Position_EastingNorthing,
        Altitude = EOST_Position_Height,
        HorizontalPositionSD = EOST_Nav_RangeOnly_X_Y,
        VerticalPositionSD = EOST_Nav_RangeOnly_XYZ_Z,
        GPSHDOP = EOST_SurfaceVessel_State,
        Heading = EOST_Heading_Degrees,
        Pitch = EOST_PitchRoll_Degrees,
        Roll = EOST_PitchRoll_Radians,
        DepthObservable = EOST_ROV_Altimeter_Depth,
        Temperature = EOST_ObserveInListen_MaxRange,
        WaterCurrentHeadings = EOST_InWaterFix_2D,
        WaterCurrentSpeeds = EOST_InWaterFix_3D,
        NoiseWideBandGain = EOST_AddOn_Data_Hexidecimal,
        NoiseWideBandLevel = EOST_AddOn_Data_StringUTF16,
        NoiseWideBandNoise = EOST_AddOn_Data_StringUTF8
    }
}
