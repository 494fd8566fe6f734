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
		TransceiverAHRSAugmented = 9,
		[System.ComponentModel.Description("Directly_Measured")]
		Directly_Measured = 10,
		[System.ComponentModel.Description("Indirectly_Measured")]
		Indirectly_Measured = 11,
		[System.ComponentModel.Description("Euler")]
		Euler = 12,
		[System.ComponentModel.Description("EulerAngleIntrinsicRotation_ZYX")]
		EulerAngleIntrinsicRotation_ZYX = 13,
		[System.ComponentModel.Description("External")]
		External = 14,
		[System.ComponentModel.Description("GyroCompassed")]
		GyroCompassed = 15,
		[System.ComponentModel.Description("Invalid")]
		Invalid = 16,
		[System.ComponentModel.Description("MotionReferenceUnit")]
		MotionReferenceUnit = 17,
		[System.ComponentModel.Description("PassThrough")]
		PassThrough = 18,
		[System.ComponentModel.Description("PitchAndAbsoluteRoll")]
		PitchAndAbsoluteRoll = 19,
		[System.ComponentModel.Description("Riser")]
		Riser = 20,
		[System.ComponentModel.Description("Roll_Pitch")]
		Roll_Pitch = 21,
		[System.ComponentModel.Description("TILTSENSORCCS")]
		TILTSENSORCCS = 22,
		[System.ComponentModel.Description("ToolBox")]
		ToolBox = 23,
		[System.ComponentModel.Description("Combined")]
		Combined = 24,
		/// <summary>
		/// An attitude read as a one-off snapshot, not one of a continuous
		/// attitude stream; attitude calibration skips it.
		/// </summary>
		[System.ComponentModel.Description("On_Snap")]
		On_Snap = 25,
		/// <summary>
		/// No particular solution asked for: a request for whatever attitude the device gives.
		/// </summary>
		[System.ComponentModel.Description("Undefined")]
		Undefined = 26,
		/// <summary>
		/// Pitch mode 4: pitch dynamic, roll static; not measured directly, so not passed on as raw attitude.
		/// </summary>
		[System.ComponentModel.Description("DyanmicPitchStatic")]
		DyanmicPitchStatic = 27
      }
}
