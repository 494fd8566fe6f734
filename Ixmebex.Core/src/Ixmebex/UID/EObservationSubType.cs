/*
 * Sub-kinds of an observation kind: the form or component of the value (units, axes, fix type).
 * The job tree sub-kinds (EOST_) carry a Description, the name shown to users, and the enum stays
 * below 100 members because job tree entry UIDs add the sub-kind to frame value + kind * 100. The
 * other members name the components the graph and live data tools plot.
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
        EObservationSubType_Unknown,
        EObservationSubType_PositionX,
        EObservationSubType_PositionY,
        EObservationSubType_PositionZ,
        EObservationSubType_Latitude,
        EObservationSubType_Longitude,
        EObservationSubType_Altitude,
        EObservationSubType_Depth,
        EObservationSubType_HorizontalPosSD,
        EObservationSubType_VerticalPosSD,
        EObservationSubType_HDOP,
        EObservationSubType_EstimatedHeading,
        EObservationSubType_EstimatedPitch,
        EObservationSubType_EstimatedRoll,
        EObservationSubType_Temperature,
        EObservationSubType_WaterCurrentHeading,
        EObservationSubType_WaterCurrentSpeed,
        XPosition,
        YPosition,
        ZPosition,
        Latitude,
        Longitude,
        Altitude,
        HorizontalPositionSD,
        VerticalPositionSD,
        GPSHDOP,
        Heading,
        Pitch,
        Roll,
        DepthObservable,
        Temperature,
        WaterCurrentHeadings,
        WaterCurrentSpeeds,
        NoiseWideBandGain,
        NoiseWideBandLevel,
        NoiseWideBandNoise
    }
}
