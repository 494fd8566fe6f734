/*
 * Grades a GPS fix on a byte scale from Invalid through Simulated, and each value carries a
 * display description.
 */
namespace Ixmebex.Observations
{
    ///<summary>
    ///   Enumerator for GPS Fix Quality
    ///</summary>	
	public enum GPSFixQuality : byte
	{
		/// <summary>
		/// Unknown is 255, outside the 0 to 8 fix codes. So default(GPSFixQuality) is Invalid
		/// rather than Unknown, and any ordering by value puts Unknown last.
		/// </summary>
		[System.ComponentModel.Description("Unknown")]
		Unknown = byte.MaxValue, // If value is not available
		[System.ComponentModel.Description("Invalid")]
		Invalid	= 0, // Invalid, or No GPS Fix at all
		[System.ComponentModel.Description("Simple GPS")]
		GPS = 1, // Simple GPS
		[System.ComponentModel.Description("DGPS")]
		DGPS = 2, // Differential GPS
		[System.ComponentModel.Description("PPS")]
		PPS = 3, // Precision Position Service, distance from one or more stationary
				 // receives to another moving one filtered over several measurements.
				 // Accuracy up to +/-1 m
		[System.ComponentModel.Description("RTK Fixed")]
		RTKfi = 4, // Fixed (Optimal) Real Time Kinematic positioning
		[System.ComponentModel.Description("RTK Float")]
		RTKfl = 5, // Float (Suboptimal) Real Time Kinematic positioning
		/// <summary>
		/// The numeric order is not a quality ranking: Estim, Manual and Simul sit above the RTK
		/// values.
		/// </summary>
		[System.ComponentModel.Description("Estimated")]
		Estim = 6, // Estimated (dead reckoning), Fix has been using estimates for
					   // upto 10 seconds
		[System.ComponentModel.Description("Manual")]
		Manual = 7, // User has entered a fixed position in the receiver (marker)
		[System.ComponentModel.Description("Simulated")]
		Simul = 8, // Simulation based on user specified position coordinates
		[System.ComponentModel.Description("Better than 100 m")]
		BetterThan100Metres = 9

	}
}
