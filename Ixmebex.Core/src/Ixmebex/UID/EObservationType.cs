/*
 * Kinds of observation a frame or device can supply, as offered in the job tree and chosen for
 * graphs and outputs. The job tree kinds (EOT_) carry a Description, the name shown to users, and
 * come first in the order the tree groups them; their values stay small because job tree entry
 * UIDs are built as frame value + kind * 100 + sub-kind. The other members are the names the graph
 * and live data tools give the same kinds (aliases), and the few kinds no job tree entry offers.
 */
using System.ComponentModel;

namespace Ixmebex.UID
{
    public enum EObservationType
    {
        [Description("Range")]
        EOT_Range,
        [Description("Distance")]
        EOT_Distance,
        [Description("Delay")]
        EOT_Delay,
        [Description("Heading")]
        EOT_Heading,
        [Description("Pitch Roll")]
        EOT_PitchRoll,
        [Description("Full UVW")]
        EOT_FullUVW,
        [Description("ROV Altimeter")]
        EOT_ROV_Altimeter,
        [Description("Observe In Listen")]
        EOT_Observe_In_Listen,
        [Description("USBL In-Water Fix")]
        EOT_USBL_InWater_Fix,
        [Description("Vehicle Full UVW")]
        EOT_Vehicle_FullUVW,
        [Description("Vehicle Pitch Roll")]
        EOT_Vehicle_PitchRoll,
        [Description("Vehicle Heading")]
        EOT_Vehicle_Heading,
        [Description("Position")]
        EOT_Position,
        [Description("Surface Vessel State")]
        EOT_SurfaceVessel_State,
        [Description("Add-On Data")]
        EOT_AddOn_Data,
        Unknown,
        EObservationType_Unknown = Unknown,
        EObservationType_Position = EOT_Position,
        EObservationType_PositionEstimated = EOT_Range,
        EObservationType_PositionFiltered = EOT_Distance,
        EObservationType_GPS = EOT_SurfaceVessel_State,
        EObservationType_Depth = EOT_ROV_Altimeter,
        EObservationType_Heading = EOT_Heading,
        EObservationType_CorrectedHeading = EOT_Vehicle_Heading,
        EObservationType_Attitude = EOT_PitchRoll,
        EObservationType_CorrectedAttitude = EOT_Vehicle_FullUVW,
        EObservationType_Heading_Pitch_Roll = EOT_FullUVW,
        EObservationType_HeaveRate = Unknown + 1,
        EObservationType_Temperature = EOT_Observe_In_Listen,
        EObservationType_WaterCurrent = EOT_USBL_InWater_Fix,
        EObservationType_NoiseMeasmnt = EOT_AddOn_Data,
        XPosition = EOT_Range,
        KalmanZPosition = EOT_Distance,
        InsZPosition = EOT_Delay,
        Latitude = EOT_Position,
        LatLongAlt = EOT_SurfaceVessel_State,
        PhiPitch = EOT_PitchRoll,
        PsiRoll = EOT_Vehicle_PitchRoll,
        PsiRollPhiPitch = EOT_FullUVW,
        PsiRollPhiPitchLSQTheta = EOT_Vehicle_FullUVW,
        LSQThetaHeading = EOT_Heading,
        INSThetaHeading = EOT_Vehicle_Heading,
        DepthObservable = EOT_ROV_Altimeter,
        Temperature = EOT_Observe_In_Listen,
        WaterCurrent = EOT_USBL_InWater_Fix,
        WidebandGaindB = EOT_AddOn_Data,
        eTime = EOT_Range,
        ePlot = EOT_Distance,
        eTrace = EOT_Delay,
        position = EOT_Distance,
        raw_position = EOT_Range,
        tx_position = EOT_Delay,
        distance = Unknown + 2,
        velocity,
        velocity2,
        pressure,
        temperature = EOT_Observe_In_Listen
    }
}
