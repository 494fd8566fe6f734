/*
 * Writes a fixed-width, space-separated TrackpointII line for each position, with no checksum. The
 * fields are index, HH:MM:SS time, surface vessel heading, bearing to target, slant range,
 * along-track and across-track distances and depth, followed by padding, a literal 0 and CR LF.
 * Bearing comes from GetBearingToTarget on the position's X and Y, and slant range is computed
 * from X, Y and depth. Vehicles other than surface vessels, and beacons, are offered indices 0 to
 * 9, the vehicle frames and Enu or Ned. Surface vessels and other frames are offered only index
 * -1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;


using Ixmebex;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Reports;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Time;

namespace CATNET.Implementations.OutputDevices
{
	/// <summary>
	/// TrackpointII report.
	/// </summary>
	[Serializable]
	public class Report_TrackpointII : PositionReportBase
	{

		public Report_TrackpointII(
			Device device,
			DeviceUID DeviceUID,
			ICommunicationDevice iCommsDevice,
			SuperDelegate PropertyUpdatedDelegate,
			SuperDelegate commandSequenceStateChangedDelegate,
			SuperDelegate operationalStatusChangedDelegate,
			ITimeProvider itp
			)
			: base(
				device, DeviceUID, iCommsDevice,
				PropertyUpdatedDelegate,
				commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
		{
			HasIndexProperty = true;
		}

		public override bool SupportsMultipleOutputs
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Index -1 is always offered; 0 to 9 are offered only for vehicles other than surface
		/// vessels and for beacons.
		/// </summary>
		public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
		{
			List<int> indexes = new List<int>();
			indexes.Add(-1);
			if (refFrameToOutputFor is VehicleReferenceFrameUID)
			{
				if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
				{
					for (int i = 0; i <= 9; i++)
					{
						indexes.Add(i);
					}
				}
			}
			else if (refFrameToOutputFor is BeaconDeviceUID)
			{
				for (int i = 0; i <= 9; i++)
				{
					indexes.Add(i);
				}
			}
			return indexes;
		}

		/// <summary>
		/// There is no world, beacon or waypoint frame here: only the vehicle frames, plus the
		/// reference-point frame when m_bAllowReportWrtReferencePoint is set.
		/// </summary>
		public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
		{
			List<Type> IncludedReferenceFrames = new List<Type>();
			if (refFrameToOutputFor is VehicleReferenceFrameUID)
			{
				if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
				{
					IncludedReferenceFrames.Add(typeof(ShipReferenceFrameUID));
					IncludedReferenceFrames.Add(typeof(RigReferenceFrameUID));
					IncludedReferenceFrames.Add(typeof(ROVReferenceFrameUID));
					IncludedReferenceFrames.Add(typeof(StructureReferenceFrameUID));
					IncludedReferenceFrames.Add(typeof(AUVReferenceFrameUID));
					IncludedReferenceFrames.Add(typeof(TowfishReferenceFrameUID));
					IncludedReferenceFrames.Add(typeof(USVReferenceFrameUID));
					if (m_bAllowReportWrtReferencePoint)
					{
						IncludedReferenceFrames.Add(typeof(VehicleReferencePointReferenceFrameUID));
					}
				}
			}
			else if (refFrameToOutputFor is BeaconDeviceUID)
			{
				IncludedReferenceFrames.Add(typeof(ShipReferenceFrameUID));
				IncludedReferenceFrames.Add(typeof(RigReferenceFrameUID));
				IncludedReferenceFrames.Add(typeof(ROVReferenceFrameUID));
				IncludedReferenceFrames.Add(typeof(StructureReferenceFrameUID));
				IncludedReferenceFrames.Add(typeof(AUVReferenceFrameUID));
				IncludedReferenceFrames.Add(typeof(TowfishReferenceFrameUID));
				IncludedReferenceFrames.Add(typeof(USVReferenceFrameUID));
				if (m_bAllowReportWrtReferencePoint)
				{
					IncludedReferenceFrames.Add(typeof(VehicleReferencePointReferenceFrameUID));
				}
			}
			return IncludedReferenceFrames;
		}

		public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
		{
			List<ReportOrientation> orientations = new List<ReportOrientation>();
			if (refFrameToOutputFor is VehicleReferenceFrameUID)
			{
				if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
				{
					orientations.Add(ReportOrientation.Enu);
					orientations.Add(ReportOrientation.Ned);
				}
			}
			else if (refFrameToOutputFor is BeaconDeviceUID)
			{
				orientations.Add(ReportOrientation.Enu);
				orientations.Add(ReportOrientation.Ned);
			}
			return orientations;
		}

		/// <summary>
		/// PreferUnfiltered is not offered by this report.
		/// </summary>
		public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
		{
			return new List<ReportSource> { 
            ReportSource.Kalman, 
            ReportSource.LeastSquares,
            ReportSource.PreferFiltered
            };
		}

		public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
		{
			return new List<ReportMobilityStatus> { 
            ReportMobilityStatus.ForceMobile
            };
		}

		// Convert Reports into byte form...
		protected override byte[] BuildReportString(ref ReportPosition oPosition)
		{
			StringBuilder telegram = new StringBuilder(300);

			// Write trackpointII index. 
			int index = GetIndex(oPosition.VehicleUID);
			// The index is written without padding, so 0 to 9 take one character.
			telegram.AppendFormat("{0}", index);
			telegram.Append(" ");	// delimiter

			// Write time string
			InstrumentTime itTime = oPosition.GetValidTime();
			CommonTime CommonTime = TimeProvider.ConvertToCommonTime(itTime);
			// Each part is zero-padded to two digits, for example 09:05:03.
			telegram.AppendFormat("{0:00}:{1:00}:{2:00}", CommonTime.Hour, CommonTime.Minute, CommonTime.Second);
			telegram.Append(" ");   // delimiter

			// get relative surface coords
			double x = oPosition.X;
			double y = oPosition.Y;
			double depth = oPosition.Depth;

			// get surface vessel heading
			double head = NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading, 0);

			// Write surface vessel heading
			telegram.AppendFormat("{0,3:0}", Clip(head, 0.5d));
			telegram.Append(" ");    // delimiter

			// Write surface vessel bearing to target TargetBearing
			double bearing = GetBearingToTarget(x, y);

			// Bearing is right-aligned in five characters with one decimal, so 45 prints as a
			// space followed by 45.0.
			telegram.AppendFormat(CultureInfo.InvariantCulture, "{0,5:0.0}", Clip(bearing, 0.05));
			telegram.Append(" ");   // delimiter

			// Write slant range RawSlantRange
			double range = Math.Sqrt((x * x) + (y * y) + (depth * depth));

			// X 30, Y 40 and depth 120 give the square root of 16900, which is 130, printed as
			// 130.0 right-aligned in seven characters. The unclamped depth is used here.
			telegram.AppendFormat(CultureInfo.InvariantCulture, "{0,7:0.0}", Clip(range, 0.05));
			telegram.Append(" ");    // delimiter

			// Write along track distance AlongTrackDistance - relative to the surface vessel heading
			telegram.AppendFormat(CultureInfo.InvariantCulture, "{0,8:0.0}", Clip(x, 0.05));
			telegram.Append(" ");    // delimiter

			// Write across track distance AcrossTrackDistance  - relative to the surface vessel heading
			telegram.AppendFormat(CultureInfo.InvariantCulture, "{0,8:0.0}", Clip(y, 0.05));
			telegram.Append(" ");    // delimiter	

			// Write depth below surface vessel reference frame
			depth = Math.Max(depth, 0);
			// Depth was clamped at zero just above, so a position above the reference prints 0.0
			// while the slant range keeps the true depth.
			telegram.AppendFormat(CultureInfo.InvariantCulture, "{0,7:0.0}", Clip(depth, 0.05));
			// The fixed padding and the trailing 0 follow the depth column; receivers that read by
			// column rely on every width above staying unchanged.
			telegram.Append("           ");    // Some Spaces

            // and some stuff this report doesn't do
			telegram.Append("0");
			telegram.Append('\r');
			telegram.Append('\n');
	
			// Convert to a byte array

			string strReport = telegram.ToString();
			return Encoding.Default.GetBytes(strReport);
		}

        /// <summary>
        /// Returns the bearing in degrees from the +Y axis turning toward +X, always at least 0 and
        /// below 360. For example, (X 0, Y 10) gives 0, (10, 0) gives 90, (0, -10) gives 180, (-10,
        /// 0) gives 270 and (-10, 10) gives 315. The origin gives 90.
        /// </summary>
        private double GetBearingToTarget(double dfX, double dfY)
        {
            double dfTempResult = 0.0;
            if(dfX == 0.0)
            {
                if(dfY == 0.0)
                {
                    dfTempResult = 0.0;
                }
                else
                {
                    if(dfY > 0.0)
                    {
                       dfTempResult = Math.PI / 2.0;
                    }
                    else
                    {
                        dfTempResult = -Math.PI / 2.0;
                    }
                }
            }
            else
            {
                if(dfX > 0.0)
                {
                    dfTempResult = Math.Atan(dfY / dfX); // Q1 and Q2
                }
                else
                {
                    if(dfY == 0.0)
                    {
                        dfTempResult = -Math.PI;
                    }
                    else if(dfY > 0.0)
                    {
                        dfTempResult = (Math.PI / 2.0) - Math.Atan(dfX / dfY); // Q1
                    }
                    else
                    {
                        dfTempResult = -(Math.PI / 2.0) - Math.Atan(dfX / dfY); // Q3:
                    }
                }
            }
            // The branches above give the standard angle of (X, Y) from the +X axis toward +Y, in
            // radians between -pi and pi. Negating it and adding a quarter turn converts it to a
            // bearing from +Y: for X 10, Y 10, atan(1) is 45 degrees, and -45 + 90 gives 45.
            dfTempResult = -(dfTempResult);
            dfTempResult = dfTempResult + (Math.PI / 2.0);
            double dfReturnValue = dfTempResult / (Math.PI / 180);
            
            // ensure result is 0 -> 360 rather than -180 -> 180.
            if (dfReturnValue < 0.0)
            {
                // Results fall as low as -90 degrees before this step, for points with negative X
                // and positive Y, so adding 360 maps -45 to 315.
                dfReturnValue += 360.0;
            }
            return dfReturnValue;

        }


		public override string ToString()
		{
			return "TrackpointII";
		}
	}
}
