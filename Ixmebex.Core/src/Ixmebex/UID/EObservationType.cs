/*
 * Kinds of observation a frame or device can supply, as offered in the job tree and chosen for
 * graphs and outputs. The job tree kinds (EOT_) carry a Description, the name shown to users, and
 * come first in the order the tree groups them; their values stay small because job tree entry
 * UIDs are built as frame value + kind * 100 + sub-kind. The other members name the quantities
 * the graph and live data tools plot.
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
        EObservationType_Unknown,
        EObservationType_Position,
        EObservationType_PositionEstimated,
        EObservationType_PositionFiltered,
        EObservationType_GPS,
        EObservationType_Depth,
        EObservationType_Heading,
        EObservationType_CorrectedHeading,
        EObservationType_Attitude,
        EObservationType_CorrectedAttitude,
        EObservationType_Heading_Pitch_Roll,
        EObservationType_HeaveRate,
        EObservationType_Temperature,
        EObservationType_WaterCurrent,
        EObservationType_NoiseMeasmnt,
        XPosition,
        KalmanZPosition,
        InsZPosition,
        Latitude,
        LatLongAlt,
        PhiPitch,
        PsiRoll,
        PsiRollPhiPitch,
        PsiRollPhiPitchLSQTheta,
        LSQThetaHeading,
        INSThetaHeading,
        DepthObservable,
        Temperature,
        WaterCurrent,
        WidebandGaindB,
        eTime,
        ePlot,
        eTrace,
        position,
        raw_position,
        tx_position,
        distance,
        velocity,
        velocity2,
        pressure,
        temperature
    }
}
