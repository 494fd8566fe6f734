/*
 * Names the source that produced an attitude solution, and each value carries a display
 * description.
 */
namespace Ixmebex.Observations
{   
	///<summary>
	///   Enumerator defining Attitude Source
	///</summary>
    public enum AttitudeType
    {
		/// <summary>
		/// Unknown is -1, so default(AttitudeType) is TransceiverInclinometer. Values 3, 5 and 6
		/// are unused, so an integer cast can yield an unnamed member; check with Enum.IsDefined.
		/// </summary>
		[System.ComponentModel.Description("Unknown")]
		Unknown = -1,
		[System.ComponentModel.Description("TransceiverInclinometer")]
		TransceiverInclinometer = 0,
		[System.ComponentModel.Description("BeaconInclinometerPulsePosition")]
		BeaconInclinometerPulsePosition = 1,
		[System.ComponentModel.Description("BeaconInclinometerTelemetry")]
		BeaconInclinometerTelemetry = 2,
		[System.ComponentModel.Description("LodeStarInertial")]
		LodeStarInertial = 4, 
		[System.ComponentModel.Description("VRU")]
		VRU = 7,
		// Distinguish between the different Lodestar based AHRS solutions
		[System.ComponentModel.Description("LodestarAHRS")]
		LodestarAHRS = 8,
		[System.ComponentModel.Description("TransceiverAHRSAugmented")]
		TransceiverAHRSAugmented = 9
      }
}
