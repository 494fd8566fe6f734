/*
 * Builds position telegrams in two formats, $PSIMSSB and $PSIMLBP, and GetTelegramType picks one
 * for each reference frame. Surface vessels get LBP, and so do other vehicles unless
 * AllowSSBOnSubseaVehicle is set; subsea vehicles with that flag and beacons get SSB. The same
 * choice drives the option lists the report offers (indices, frames, orientations) and
 * BuildReportString. A frame of any other type is offered only index -1, no frames or
 * orientations, and produces an empty byte array. SSB output is also gated per vehicle UID by
 * TelegramOutputTimeValid, which keeps the last accepted timestamp in
 * m_ReferenceFrameUpdateTimesDictionary. Both builders write comma-separated fields, append the
 * NMEA checksum over the whole body and end with CR LF.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Ixmebex;
using Ixmebex.Reports;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;

namespace CATNET.Implementations.OutputDevices
{
	//
	// Ixmebex Standard Telegram and Position Fix Nav Message.
	//

	[Serializable]
	public class Report_SSB__LBP : PositionReportBase
	{
		/// <summary>
		/// Unknown is returned for any frame that is neither a vehicle nor a beacon, and every
		/// caller treats it as meaning nothing is offered or output.
		/// </summary>
		private enum TelegramTypes
		{
			Unknown,
			SSB,
			LBP
		};

		// Describes the contents of the data to be output and therefore the nature of the telegram.
		enum SSBType
		{
			Standard = 0,
			MRAMS,
			RangeInfo,
			DepthInfo,
			SprintInfo
		};

		// If a new requirement comes in for ReferenceFrameUIDs to requiring tracking (updating)
		// then add another dictionary and add it to GetInstrumentTimeOfOldestUserReportedInfo.
		private Dictionary<ReferenceFrameUID, InstrumentTime> m_ReferenceFrameUpdateTimesDictionary =
			new Dictionary<ReferenceFrameUID, InstrumentTime>();

		public Report_SSB__LBP(
			Device device, 
			DeviceUID DeviceUID, 
			ICommunicationDevice iCommsDevice,
			SuperDelegate PropertyUpdatedDelegate,
			SuperDelegate commandSequenceStateChangedDelegate, 
			SuperDelegate operationalStatusChangedDelegate,
			ITimeProvider itp
			): base(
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
		/// Index -1 is always offered. LBP adds 0, and adds 1 to 4 only for frames that are not
		/// surface vessels; this matches BuildLBPTelegram, where an index above 0 becomes R1 to R4
		/// and anything else becomes Ve. SSB offers 0 to 99, which fits the two-digit B field.
		/// </summary>
		public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
		{
			List<int> indexes = new List<int>();
			indexes.Add(-1);

            TelegramTypes telegramType = GetTelegramType(refFrameToOutputFor);
			if (telegramType == TelegramTypes.LBP)
			{
				indexes.Add(0);
                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        indexes.Add(i);
                    }
                }
			}
			else if (telegramType == TelegramTypes.SSB)
			{
				for (int i = 0; i <= 99; i++)
				{
					indexes.Add(i);
				}
			}
			return indexes;
		}

        /// <summary>
        /// Determines the telegram type required to output the specified Reference Frame
        /// </summary>
        /// <param name="RefFrame">The reference frame we wish to report on</param>
        /// <returns>The telegram type required</returns>
        private TelegramTypes GetTelegramType(ReferenceFrameUID RefFrame)
        {
            TelegramTypes telType = TelegramTypes.Unknown;
            // A surface vessel gets LBP whatever AllowSSBOnSubseaVehicle says. Other vehicles get
            // SSB only when that flag is set.
            if (RefFrame is VehicleReferenceFrameUID)
			{
				if (
                    RefFrame is SurfaceVesselReferenceFrameUID 
                    || 
                    !AllowSSBOnSubseaVehicle 
                    )
				{
					telType = TelegramTypes.LBP;
				}
				else
				{
					telType = TelegramTypes.SSB;
				}
			}
			else if (RefFrame is BeaconDeviceUID)
			{
				// Beacons always get SSB, whatever the flag.
				telType = TelegramTypes.SSB;
			}
            return telType;
        }


        /// <summary>
        /// LBP for a surface vessel offers only the world, beacon and waypoint frames; LBP for
        /// other vehicles adds the vehicle frames. SSB offers the world frame plus the vehicle
        /// frames, but no beacon or waypoint frames. The reference-point frame appears only when
        /// m_bAllowReportWrtReferencePoint is set.
        /// </summary>
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Type> IncludedReferenceFrames = new List<Type>();
            TelegramTypes telegramType = GetTelegramType(refFrameToOutputFor);
            if (telegramType == TelegramTypes.LBP)
            {
				IncludedReferenceFrames.Add(typeof(WorldReferenceFrameUID));
				IncludedReferenceFrames.Add(typeof(BeaconDeviceUID));
                IncludedReferenceFrames.Add(typeof(DPRefWayPointReferenceFrameUID));
                IncludedReferenceFrames.Add(typeof(WayPointReferenceFrameUID));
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
            else if (telegramType == TelegramTypes.SSB)
            {
                IncludedReferenceFrames.Add(typeof(WorldReferenceFrameUID));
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

        /// <summary>
        /// Enu is offered only for SSB. BuildLBPTelegram has no Enu branch and writes Y before X
        /// for every orientation other than geocentric.
        /// </summary>
        public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            List<ReportOrientation> orientations = new List<ReportOrientation>();
            TelegramTypes telegramType = GetTelegramType(refFrameToOutputFor);
            if (telegramType == TelegramTypes.LBP)
            {
                orientations.Add(ReportOrientation.Ned);
                orientations.Add(ReportOrientation.GeocentricNed);
                
            }
            else if (telegramType == TelegramTypes.SSB)
            {
                orientations.Add(ReportOrientation.Enu);
                orientations.Add(ReportOrientation.Ned);
                orientations.Add(ReportOrientation.GeocentricNed);
            }
            return orientations;
        }

        /// <summary>
        /// All four source choices are offered for both telegram types, and only the Mobile status
        /// is offered below.
        /// </summary>
        public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportSource> { 
                    ReportSource.Kalman, 
                    ReportSource.LeastSquares,
                    ReportSource.PreferFiltered,
                    ReportSource.PreferUnfiltered
                    };
        }

        public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportMobilityStatus> { 
                    ReportMobilityStatus.ForceMobile
                    };
        }

		/// <summary>
		/// Multiplying degrees by this gives radians, so 57.0 degrees becomes 0.994837674 in the
		/// nine-decimal geocentric fields.
		/// </summary>
		private static double DegreesToRadians = (Math.PI / 180.0);

		// Convert Reports into byte form...
        protected override byte[] BuildReportString(ref ReportPosition oPosition)
		{
            string strReport = null;
            // The format follows oPosition.VehicleUID, so one report instance can emit SSB for a
            // beacon and LBP for a surface vessel.
            TelegramTypes telegramType = GetTelegramType(oPosition.VehicleUID);
            if (telegramType == TelegramTypes.LBP)
            {
                strReport = BuildLBPTelegram(oPosition);
            }
            else if (telegramType == TelegramTypes.SSB)
            {
                strReport = BuildSSBTelegram(oPosition);
            }

            // Unknown frame types leave strReport null and return this empty array. An SSB
            // telegram suppressed by the time check arrives as an empty string, which also encodes
            // to zero bytes.
            byte[] outputArray = new byte[0];
            if (strReport != null)
            {
                outputArray = Encoding.Default.GetBytes(strReport);
            }

		    return outputArray;
        }

        /// <summary>
        /// Returns false for a null position. The first position seen for a vehicle UID is accepted
        /// and stored. Later positions with the same Originator pass only when strictly newer, so a
        /// repeated or older timestamp from that source is dropped. A timestamp from a different
        /// Originator is always accepted and replaces the stored one. The dictionary gains one
        /// entry per vehicle UID.
        /// </summary>
        private bool TelegramOutputTimeValid(ReportPosition oPosition)
        {
            bool bValid = true;
            if (oPosition != null)
            {
                InstrumentTime timestamp = oPosition.GetValidTime();

                if (!m_ReferenceFrameUpdateTimesDictionary.ContainsKey(oPosition.VehicleUID))
                {
                    // Entry doesn't exist so we'll add one.
                    m_ReferenceFrameUpdateTimesDictionary.Add(oPosition.VehicleUID, timestamp);
                }
                else if (timestamp.Originator == m_ReferenceFrameUpdateTimesDictionary[oPosition.VehicleUID].Originator)
                {
                    if (timestamp > m_ReferenceFrameUpdateTimesDictionary[oPosition.VehicleUID])
                    {
                        // New time stamp with the same source.  Update the dictionary and return true.
                        m_ReferenceFrameUpdateTimesDictionary[oPosition.VehicleUID] = timestamp;
                    }
                    else
                    {
                        // Same timestamp with the same source.  Do not update.
                        bValid = false;
                    }
                }
                else
                {
                    // Different timestamp source. Update the dictionary and report.
                    m_ReferenceFrameUpdateTimesDictionary[oPosition.VehicleUID] = timestamp;
                }
            }
            else
            {
                bValid = false;
            }
            return bValid;
        }

        private string BuildSSBTelegram(ReportPosition oPosition)
        {
            // Leg types are tried in priority order. MRAMS needs MRAMS enabled, an LFJ beacon and
            // valid LFJ data; after that come a single depth, a single range and a sprint
            // observation, and Standard applies when none of these is present. A position carrying
            // both depth and range observations is therefore reported as DepthInfo.
            SSBType SSBLegType = SSBType.Standard;
			if (oPosition.MRAMSEnabled && oPosition.IsLFJBeacon && oPosition.LFJDataValid)
			{
				SSBLegType = SSBType.MRAMS;
			}
            else if (oPosition.SingleDepthObs != null)
			{
				SSBLegType = SSBType.DepthInfo;
			}
			else if (oPosition.SingleRangeObs != null)
			{
				SSBLegType = SSBType.RangeInfo;
			}
			else if (oPosition.SprintObs != null)
			{
				SSBLegType = SSBType.SprintInfo;
			}

			StringBuilder telegram = new StringBuilder("$PSIMSSB,", 300);

            InstrumentTime instrumentTime = oPosition.GetValidTime();

			// This check runs before any field is written, and it also records the timestamp.
			// Calling it twice for the same position would suppress the second call.
			if (!TelegramOutputTimeValid(oPosition))
			{
				return string.Empty;
			}

			// We need to use a valid time but if it's last range time, use that.
			if (SSBLegType == SSBType.RangeInfo)
			{
                // For RangeInfo the telegram time is the range observation's validity time. The
                // duplicate check above still used the position's own time.
                instrumentTime = oPosition.SingleRangeObs.ValidityTime;
			}

			// Convert to common time.
            CommonTime commonTime = TimeProvider.ConvertToCommonTime(instrumentTime);

			// Write the time to the telegram.
			telegram.Append(NMEALibrary.GetNMEATimeString(commonTime, true));

			// Write the site index
            int index = GetIndex(oPosition.VehicleUID);
			// The index is written as two digits, so 7 becomes B07.
			telegram.AppendFormat(",B{0:00}", index);

			ILatLongObs ll = null;
			bool bLatLongObsRequired = false;
			// For geocentric output, a missing lat/long observation marks the telegram invalid
			// below, but the telegram is still built and sent.
			if (oPosition.Orientation == ReportOrientation.GeocentricNed)
			{
				ll = oPosition.GetLatLongObs();
				if (ll == null)
				{
					bLatLongObsRequired = true;
				}
			}
           
            
			// Write Data Valid State data.
			if ((IsSimulating()) || bLatLongObsRequired)
			{
				// Simulation or a missing geocentric fix takes precedence over the heading state.
				// Otherwise A is followed by an empty field, and a bad heading gives V with GYR,
				// so the field count is always the same.
				telegram.Append(",V,Rej");    // Due to simulation
			}
			else
			{
				if (oPosition.HeadingOK)
				{
					telegram.Append(",A,");
				}
				else
				{
					telegram.Append(",V,GYR");   // Shows heading as invalid.
				}
			}

            
            // Geocentric output writes R and N whatever IsUTM is. Other orientations write U or C,
            // then N for Ned and H for any other orientation.
            if (oPosition.Orientation == ReportOrientation.GeocentricNed)
			{
				telegram.Append(",R");  // "R" to indicate the coordinate system is geocentric
                telegram.Append(",N");
			}
            else
            {
                // Write Coordinate Frame of reference
                if (oPosition.IsUTM)
                {
                    telegram.Append(",U");   // UTM
                }
                else
                {
                    telegram.Append(",C");  // Cartesian
                }
				// Write Coordinate orientation
				if (oPosition.Orientation == ReportOrientation.Ned)
				{
					telegram.Append(",N");   // North East Up
				}
				else
				{
					telegram.Append(",H");   // Horizontal Enu
				}

            }

			// Write the units indicator. Only ever output in metres now.
            telegram.Append(",M");

			// Position fields are written when the heading is good, or always when
			// m_bReportsContainDataWhenInvalid is set; otherwise three empty fields keep the
			// count. Ned writes Y before X and other Cartesian output writes X before Y.
			// Geocentric output writes radians to nine decimals, or zeros when the lat/long
			// observation is missing.
			if (oPosition.HeadingOK || m_bReportsContainDataWhenInvalid)
            {
				if (oPosition.Orientation == ReportOrientation.Ned)
				{
					telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(oPosition.Y, 0.05));
					telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(oPosition.X, 0.05));
				}
				else if (oPosition.Orientation == ReportOrientation.GeocentricNed)
				{
					if (ll == null)
					{
						telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.000000000}", 0.0d);
						telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.000000000}", 0.0d);
					}
					else
					{
						telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.000000000}", (ll.Latitude * DegreesToRadians));
						telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.000000000}", (ll.Longitude * DegreesToRadians));
					}
				}
				else
				{
					telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(oPosition.X, 0.05));
					telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(oPosition.Y, 0.05));
				}
                telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(oPosition.Depth, 0.05));
            }
            else
            {
                telegram.AppendFormat(",", new object[] { });
                telegram.AppendFormat(",", new object[] { });
                telegram.AppendFormat(",", new object[] { });
            }

            // The horizontal SD is floored at 0.001 so it never prints as 0.000. For example,
            // 0.0004 is written as 0.001 and 0.25 as 0.250.
            double precision = oPosition.HorizontalPositionSD;
            if (precision < (0.1 * 0.01))
                precision = (0.1 * 0.01);

            telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.000}", precision);

            if (SSBLegType == SSBType.MRAMS)
            {
				telegram.AppendFormat(",I", new object[] { });
				telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.0}", Clip(oPosition.LFJ_BOPDiffRoll, 0.05));
				telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.0}", Clip(oPosition.LFJ_BOPDiffPitch, 0.05));
			}
			else if (SSBLegType == SSBType.DepthInfo)
			{
				telegram.Append(",D");
				telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.000000}", Clip(oPosition.SingleDepthObs.Depth, (0.5 * 0.000001)));
				telegram.Append(",");
			}
			else if (SSBLegType == SSBType.RangeInfo)
			{
				telegram.Append(",T");
				telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.000000}", Clip(oPosition.SingleRangeObs.Range, (0.5 * 0.000001)));
				telegram.Append(",");
			}
			else if (SSBLegType == SSBType.SprintInfo)
			{
				SprintObs Sprint = oPosition.SprintObs;
				telegram.Append(",t");
				telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.000000}", Clip(Sprint.Range, (0.5 * 0.000001)));

				// Output 5 dp in Hot Towing style
				double dfHead = Math.Round((NormalizeHeading(Sprint.Heading, 1)) * 10.0);
				double dfBearing = Math.Round((NormalizeHeading(Sprint.Bearing, 1)) * 10.0);
				double dfCombined = dfHead + (dfBearing / 10000.0);

				telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.0000}", Clip(dfCombined, (5.0 * 0.00001)));
			}
			else
            {
                telegram.Append(",N");
                telegram.Append(",");
                telegram.Append(",");
            }

            // Produce checksum
            telegram.Append(NMEALibrary.GetNMEAChecksumString(telegram.ToString()));

            // Carriage Return and linefeed
            telegram.Append('\r');
            telegram.Append('\n');

            return telegram.ToString();
        }

        /// <summary>
        /// Unlike the SSB builder, this does not call TelegramOutputTimeValid, so every position
        /// passed in is formatted. The fields are time, a fixed version 1, the site label, status,
        /// frame letter, three position fields and four precision fields.
        /// </summary>
        private string BuildLBPTelegram(ReportPosition oPosition)
        {
            StringBuilder telegram = new StringBuilder("$PSIMLBP,", 300);

            InstrumentTime itTime = oPosition.GetValidTime();

            // Convert to common time.
            CommonTime commonTime = TimeProvider.ConvertToCommonTime(itTime);

            // Write the time to the telegram.
            telegram.Append(NMEALibrary.GetNMEATimeString(commonTime, true));

            // NMEA version
            telegram.Append(",1");

            // BOP number or VE for others.
            int index = GetIndex(oPosition.VehicleUID);
            // An index of 1 to 4 becomes R1 to R4; 0 and -1 both become Ve.
            if (index > 0)
            {
                telegram.AppendFormat(",R{0}", index);
            }
            else
            {
                telegram.Append(",Ve");
            }

            bool bGPSInUse = oPosition.IsGpsInUse;

			// IsGpsInUse affects the status only when m_bReportsInvalidIfGpsEnabled is set.
			if (!m_bReportsInvalidIfGpsEnabled)
			{
				bGPSInUse = false;
			}

			// Status is A only when not simulating, the heading is good and GPS is not counted as
			// in use; otherwise it stays ???. NGI overrides both when geocentric output has no
			// lat/long observation.
			string strStatus = "???";
			if (!IsSimulating() && oPosition.HeadingOK && !bGPSInUse)
			{
				strStatus = "A";
			}
            ILatLongObs ll = null;
			if (oPosition.Orientation == ReportOrientation.GeocentricNed)
			{
				ll = oPosition.GetLatLongObs();
				if (ll == null)
				{
					strStatus = "NGI";	// Not enough information. 
				}
            }

			telegram.Append("," + strStatus);

			// Write Coordinate Frame of reference or data type
			if (oPosition.Orientation == ReportOrientation.GeocentricNed)
			{
				telegram.Append(",R");	// Reference Earth valid information
			}
			else if (oPosition.IsUTM)
			{
				telegram.Append(",U");	// UTM
			}
			else
			{
				telegram.Append(",C");  // Cartesian
			}

            // Write position in metres
            if (oPosition.HeadingOK || m_bReportsContainDataWhenInvalid)
            {
				// With no lat/long observation, the geocentric branch writes three empty fields
				// including depth, whereas the SSB builder writes zeros there.
				if (oPosition.Orientation == ReportOrientation.GeocentricNed)
				{
					// Earth Position
					if (ll == null)
					{
						telegram.AppendFormat(",{0},{1},",
							"",
							""
							);
					}
					else
					{
						telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.000000000}", (ll.Latitude * DegreesToRadians));
						telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.000000000}", (ll.Longitude * DegreesToRadians));
						telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(oPosition.Depth, 0.01));
					}
				}
				else
				{
					telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(oPosition.Y, 0.01));
					telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(oPosition.X, 0.01));
					telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(oPosition.Depth, 0.01));
				}
            }
            else
            {
                telegram.AppendFormat(",,,", new object[] { });
            }


            // North and east SD both equal the horizontal SD divided by the square root of 2, so
            // 1.0 gives 0.7071, written as 0.71. That value and the vertical SD are floored at
            // 0.01, and the inter-horizontal field is always 0.00.
            double precision = oPosition.HorizontalPositionSD / Math.Sqrt(2.0);
            if (precision < 0.01)
                precision = 0.01;

            double verticalPrecison = oPosition.VerticalPositionSD;
            if (verticalPrecison < 0.01)
                verticalPrecison = 0.01;

            // North, East, Inter-horizontal and depth SD
            telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(precision, 0.01));
            telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(precision, 0.01));
            telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(0.0 /* interhorz */, 0.01));
            telegram.AppendFormat(CultureInfo.InvariantCulture, ",{0:0.00}", Clip(verticalPrecison, 0.01));

            // Produce checksum
            telegram.Append(NMEALibrary.GetNMEAChecksumString(telegram.ToString()));

            // Carriage Return and linefeed
            telegram.Append('\r');
            telegram.Append('\n');

            return telegram.ToString();
        }

		public override string ToString()
		{
			return "$SSB $LBP";
		}

        /// <summary>
        /// Raises ReportOutputInvalid when the selected beacon is tracked and either a fixed beacon
        /// is paired with the world or DP reference frame, or positioning is not possible in the
        /// selected frame. Every other case, including an untracked beacon, publishes AllClear, so
        /// each call sets the alarm state afresh.
        /// </summary>
        protected override void CheckReportAlarmStatus()
        {
            // To determine if we need an alarm to tell logically that the output is no good Mantis: 3111

            if (IsSelectedBeaconTracked())
            {
                if (IsFixedBeaconWithWorldOrDPRefSelected() || !IsPositioningPossibleForSelectedFrameOfReference())
                {
					PublishAlarm(DeviceAlarms.ReportOutputInvalid, DeviceAlarmState.AlarmState);
					return;
                }
            }

			PublishAlarm(DeviceAlarms.ReportOutputInvalid, DeviceAlarmState.AllClear);

        }
	}
}
