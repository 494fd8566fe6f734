/*
 * Declares a report type on the same base class that offers only indices -1 and -2, a world frame
 * for vehicle outputs, no orientations, three sources and only undefined mobility. Its
 * BuildReportString returns the ASCII bytes of one fixed string whatever position is passed.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Time;


namespace Ixmebex.Reports
{
	[Serializable]
	internal class Report_Lodestar : PositionReportBase
	{

		public Report_Lodestar(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
			: base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
		{}

		/// <summary>SupportsMultipleOutputs</summary>
		public override bool SupportsMultipleOutputs { get { return false; } }

		/// <summary>GetAvailableIndices</summary>
		public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
		{
			// The frame argument is ignored, so every caller gets the same two indices.
			List<int> oAvailableIndices = new List<int>();
			oAvailableIndices.Add(-1);
			oAvailableIndices.Add(-2);
			return oAvailableIndices;
		}

		/// <summary>GetAvailableFrameOfReferenceTypes</summary>
		public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
		{
			List<Type> oAvailableFrameOfReferenceTypes = new List<Type>();

			// Only vehicle frames may report, and only against the world frame; any other frame
			// gets an empty list.
			if (refFrameToOutputFor is VehicleReferenceFrameUID)
			{
				oAvailableFrameOfReferenceTypes.Add(typeof(WorldReferenceFrameUID));
			}
			return oAvailableFrameOfReferenceTypes;
		}

		/// <summary>GetAvailableOrientations</summary>
		public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
		{
			// The list is always empty, so no orientation is offered for any frame.
			List<ReportOrientation> oAvailableOrientations = new List<ReportOrientation>();

			return oAvailableOrientations;
		}

		/// <summary>GetAvailableSources</summary>
		public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
		{
			return new List<ReportSource>() { ReportSource.Kalman, ReportSource.INS, ReportSource.LeastSquares };
		}

		/// <summary>GetAvailableMobilityStatuses</summary>
		public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
		{
			// Undefined is the only mobility setting, whatever frame is passed.
			return new List<ReportMobilityStatus>() { ReportMobilityStatus.UseCurrentBeaconMobility };
		}

		#region Encoding



		/// <summary>
		/// Build the report string based on the information in the position.
		/// </summary>
		/// <param name="oPosition"></param>
		/// <returns></returns>
		protected override byte[] BuildReportString(ref ReportPosition oPosition)
		{
			string sPOSTelegram = "Need Implementing, very likely to output 3 report strings....";

			return System.Text.Encoding.ASCII.GetBytes(sPOSTelegram);
		}

		public override string ToString()
		{
			return "Report_INS";
		}
		#endregion
	}
}
