/*
 * Provides stateless helpers for navigation output. They compute observation age and great-circle
 * bearing and distance on a spherical earth. They also write latitude and longitude as degrees and
 * decimal minutes with a hemisphere letter, and convert speeds and distances to knots and nautical
 * miles. Bearing returns radians, while the other angle helpers take degrees. BeginInvokeEach
 * starts each subscriber of an event on its own thread-pool thread.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
	internal static class Utils
	{
		/// <summary>
		/// Mean earth radius in metres; passing it as R makes Haversine return metres.
		/// </summary>
		public const long EarthRadius = 6371000;

		/// <summary>
		/// Delegate.BeginInvoke runs a handler on a thread-pool thread and accepts only a delegate
		/// with a single target, so each subscriber is started on its own, with a null sender.
		/// </summary>
		public static void BeginInvokeEach(EventHandler handler, EventArgs args)
		{
			if (handler != null)
			{
				foreach (EventHandler h in handler.GetInvocationList())
				{
					h.BeginInvoke(null, args, null, null);
				}
			}
		}

		/// <summary>
		/// Get observation age
		/// </summary>
		/// <param name="timestamp">Observation timestamp</param>
		/// <returns>Get observation age</returns>
		public static double GetAge(InstrumentTime timestamp)
		{
			// -1 marks an invalid timestamp; otherwise the result is the seconds elapsed up to the
			// PC instrument clock's current time.
			double age = -1;

			if (timestamp.IsValid)
			{
				age = (PCInstrumentTime.Now - timestamp).TotalSeconds;
			}

			return age;
		}

		/// <summary>
		/// Get bearing from two positions
		/// </summary>
		/// <param name="wp1Lat">Waypoint 1 Latitude</param>
		/// <param name="wp1Long">Waypoint 1 Longitude</param>
		/// <param name="wp2Lat">Waypoint 2 Latitude</param>
		/// <param name="wp2Long">Waypoint 2 Longitude</param>
		/// <returns>Bearing, from wp1 to wp2</returns>
		public static double Bearing(double wp1Lat, double wp1Long, double wp2Lat, double wp2Long)
		{
			wp1Lat = ToRadians(wp1Lat);
			wp1Long = ToRadians(wp1Long);
			wp2Lat = ToRadians(wp2Lat);
			wp2Long = ToRadians(wp2Long);

			// dx and dy are the north and east components of the initial course from wp1. Atan2
			// gives radians from -π to π, clockwise from north. For example, (0,0) to (0,90) gives
			// dx 0 and dy 1, so the result is π/2, due east.
			double dx = Math.Cos(wp1Lat) * Math.Sin(wp2Lat) - Math.Sin(wp1Lat) * Math.Cos(wp2Lat) * Math.Cos(wp2Long - wp1Long);
			double dy = Math.Sin(wp2Long - wp1Long) * Math.Cos(wp2Lat);

			return Math.Atan2(dy, dx);
		}
		
		/// <summary>
		/// Get Haversine distance between two geographic points.
		/// NOTE: This calculation ignores eliptical earth shape and vertical distance
		/// </summary>
		/// <param name="wp1Lat">Waypoint 1 Latitude</param>
		/// <param name="wp1Long">Waypoint 1 Longitude</param>
		/// <param name="wp2Lat">Waypoint 2 Latitude</param>
		/// <param name="wp2Long">Waypoint 2 Longitude</param>
		/// <param name="R">Earth Radius</param>
		/// <returns>Distance between two geographic points.</returns>
		public static double Haversine(double wp1Lat, double wp1Long, double wp2Lat, double wp2Long, double R)
		{
			double latRad1 = ToRadians(wp1Lat);
			double latRad2 = ToRadians(wp2Lat);
			double deltaLat = ToRadians(wp2Lat - wp1Lat);
			double deltaLong = ToRadians(wp2Long - wp1Long);

			// a is the squared half-chord and c the central angle in radians. For example, 0°N to
			// 1°N on one meridian gives c = π/180, which with EarthRadius is about 111195.
			double a = Math.Sin(deltaLat / 2) * Math.Sin(deltaLat / 2) + Math.Cos(latRad1) * Math.Cos(latRad2) * Math.Sin(deltaLong / 2) * Math.Sin(deltaLong / 2);
			double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

			return R * c;
		}

		/// <summary>
		/// Split degrees decimals into Negative, Degrees and Decimals
		/// e.g. 43.67384 (decDegrees does not care if it's Lat, or Long)
		/// SearchResult: bNegative = FALSE, nDegrees = 43, dMinutes = 40.4304
		/// </summary>
		/// <param name="dDecimalDegrees">Decimal degrees input</param>
		/// <param name="nDecimalPlaces">Number of output decimal places</param>
		/// <param name="bNegative">True if input Decimal Degrees was negative</param>
		/// <param name="nDegrees">Input Decimal Degrees as whole number degrees</param>
		/// <param name="dMinutes">Input DecDegrees as decimal minutes</param>
		private static void SplitDegrees(double dDecimalDegrees, uint nDecimalPlaces, out bool bNegative, out int nDegrees , out double dMinutes)
		{
			// The sign is stripped first and reported in bNegative. Total minutes are rounded
			// before splitting, so 0.9999999999 becomes 60.00000 minutes. That gives 1 degree and
			// 0 minutes rather than 0 degrees and 60 minutes.
			bNegative = dDecimalDegrees < 0;
			dDecimalDegrees = Math.Abs(dDecimalDegrees);
			double minutes = Math.Round(dDecimalDegrees * 60.0, (int)nDecimalPlaces); // whole degrees + decimal minutes (Minutes * 60)
			nDegrees = (int)(minutes/60.0);
			int holdDegs = nDegrees*60;
			dMinutes = minutes - holdDegs;
			dMinutes = Math.Round(dMinutes, (int)nDecimalPlaces);
		}

		/// <summary>
		/// Convert Lat degs to DDDMM.MMM format
		/// </summary>
		public static string FormatLatitude(double dLatitude)
		{
			// Example: 43.67384 splits into 43 degrees and 40.4304 minutes, formatted as
			// 4340.43040,N; a negative latitude gives the same digits with S.
			SplitDegrees(dLatitude, 5, out bool bNegative, out int nDegrees, out double dMinutes);
			string hemisphere = bNegative ? "S" : "N";

			return $"{nDegrees:D2}{dMinutes:00.00000},{hemisphere}";
		}
		
		/// <summary>
		/// Convert Long degs to DDDMM.MMM format
		/// </summary>
		public static string FormatLongitude(double dLongitude)
		{
			SplitDegrees(dLongitude, 5, out bool bNegative, out int nDegrees, out double dMinutes);
			string hemisphere = bNegative ? "W" : "E";

			// Degrees are padded to three digits, so 7.5 gives 00730.00000,E.
			return $"{nDegrees:D3}{dMinutes:00.00000},{hemisphere}";
		}

		/// <summary>
		/// Converts meters per second to knots
		/// </summary>
		/// <param name="dMetersPerSec">Meters Per Second</param>
		/// <returns>Knots</returns>
		public static double MetersPerSecToKnots(double dMetersPerSec)
		{
			// For example, 5 m/s gives 9.719 knots.
			return dMetersPerSec * 1.9438;
		}

		/// <summary>
		/// Convert meters to nautical miles
		/// </summary>
		/// <param name="dMeters">Distance to convert</param>
		/// <param name="dMaxLimit">Max limit of the returned value</param>
		/// <returns>Nautical Miles with maxlimit</returns>
		public static double MetersToNauticalMilesOld(double dMeters, double dMaxLimit)
		{
			// 1852 metres make one nautical mile. The sign is dropped and the result capped, so
			// -5556 with a limit of 2 returns 2.
			var value = dMeters / 1852;
			value = Math.Abs(value);
			if (value > dMaxLimit)
			{
				return dMaxLimit;
			}

			return value;
		}

		/// <summary>
		/// Convert meters to nautical miles
		/// </summary>
		/// <param name="dMeters">Distance to convert</param>
		/// <returns>Nautical Miles</returns>
		public static double MetersToNauticalMiles(double dMeters)
		{
			// The sign is dropped, so both 3704 and -3704 give 2.
			var value = dMeters / 1852;
			value = Math.Abs(value);
			
			return value;
		}

		/// <summary>
		/// Convert meters to nautical miles
		/// </summary>
		/// <param name="dMeters">Distance to convert</param>
		/// <param name="dMaxLimit">Max limit of the returned value</param>
		/// <returns>Nautical Miles with maxlimit</returns>
		public static double MetersToNauticalMilesWithMaxLimit(double dMeters, double dMaxLimit)
		{
			// Gives the same result as MetersToNauticalMilesOld, built on MetersToNauticalMiles.
			var value = MetersToNauticalMiles(dMeters);
			if (value > dMaxLimit)
			{
				return dMaxLimit;
			}

			return value;
		}

		public static double NormaliseToCompassBearing(double angle)
		{
			// Adding 180 turns the angle to its reciprocal, so 10 gives 190 and -90 gives 90.
			// Results lie in 0 to 360 for inputs from -540 upward; below that they stay negative,
			// since C# % keeps the dividend's sign.
			return ((angle + 360) % 360 + 180) % 360;
		}

		/// <summary>
		/// Convert degrees to radians
		/// </summary>
		public static double ToRadians(double dDegrees)
		{
			return dDegrees * Math.PI / 180;
		}

		/// <summary>
		/// Format InstrumentTime into a string
		/// </summary>
		/// <param name="instrumentTime">Instrument time</param>
		/// <param name="iTimeProvider">Time provider to convert the InstrumentTime</param>
		/// <returns>Formatted InstrumentTime string</returns>
		public static string FormatTimeStamp(InstrumentTime instrumentTime, Ixmebex.Time.ITimeProvider iTimeProvider)
		{
			string timestampString = string.Empty;

			// Without a time provider the result is an empty string; otherwise it is the time of
			// day, without a date, to the millisecond.
			if (iTimeProvider != null)
			{
				DateTime dateTime = iTimeProvider.ConvertToCommonTime(instrumentTime);
				timestampString = dateTime.ToString("HH:mm:ss.fff");
			}

			return timestampString;
		}
	}
}
