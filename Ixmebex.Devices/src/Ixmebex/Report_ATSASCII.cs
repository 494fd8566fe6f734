/*
 * Builds one-line ASCII position and attitude reports for vehicles and beacons and states which
 * outputs such a report may be set up with. The GetAvailable methods each switch on the kind of
 * reference frame being reported: vehicles, with surface vessels limited further, beacons, and
 * anything else. BuildReportString formats a timestamp, an index from GetIndex, X/Y/depth, pitch,
 * roll, heading, optional BOP trim values and an error-code bit field, ends the line with CR LF,
 * and encodes it with the system default code page. Base-class flags such as InvertPitch,
 * InvertRoll and m_bReportsContainDataWhenInvalid choose signs and whether position fields are
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;

using WorldReferenceFrameUID = Ixmebex.UID.WorldReferenceFrameUID;

namespace Ixmebex
{
    [Serializable]
        public class Report_ATSASCII : Reports.PositionReportBase
    {
        public Report_ATSASCII(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Marks this report as one that carries an index, which BuildReportString writes in
            // the B field.
            HasIndexProperty = true;
        }

        #region PositionReportBase Members

        public override bool SupportsMultipleOutputs
        {
            get
            {
                // Only a single output is supported.
                return false;
            }
        }

        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            List<int> availableIndices = new List<int>();
            // -1 is offered for every frame type; anything that is neither a vehicle nor a beacon
            // gets only [-1].
            availableIndices.Add(-1);

            // A surface vessel gets [-1, 0]; any other vehicle gets [-1, 0, 1 … 10], twelve
            // entries in all.
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                availableIndices.Add(0);

                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    // A4-5588: Limit to 10 instead of 32. Several other SMS and finger protocol models were breaking due to MSG (message) burst limits
                    for (int i = 1; i <= 10; i++)
                    {
                        availableIndices.Add(i);
                    }
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                // Beacons get [-1, 1 … 10], eleven entries, with no 0.
                for (int i = 1; i <= 10; i++)
                {
                    availableIndices.Add(i);
                }
            }
            return availableIndices;
        }

        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Type> availableFoRs = new List<Type>();
            // Every vehicle can be reported against the world, beacon and waypoint frames; only
            // vehicles that are not surface vessels also get the vehicle frames below.
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                availableFoRs.Add(typeof(WorldReferenceFrameUID));
                availableFoRs.Add(typeof(BeaconDeviceUID));
                availableFoRs.Add(typeof(DPRefWayPointReferenceFrameUID));
                availableFoRs.Add(typeof(WayPointReferenceFrameUID));

                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    availableFoRs.Add(typeof(ShipReferenceFrameUID));
                    availableFoRs.Add(typeof(RigReferenceFrameUID));
                    availableFoRs.Add(typeof(ROVReferenceFrameUID));
                    availableFoRs.Add(typeof(StructureReferenceFrameUID));
                    availableFoRs.Add(typeof(AUVReferenceFrameUID));
                    availableFoRs.Add(typeof(TowfishReferenceFrameUID));
                    availableFoRs.Add(typeof(USVReferenceFrameUID));

                    // Only add if opt in A4-3996.
                    if (m_bAllowReportWrtReferencePoint == true)
                    {
                        availableFoRs.Add(typeof(VehicleReferencePointReferenceFrameUID));
                    }
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                // Beacons get only vehicle-type frames; the world and waypoint frames are not
                // offered to them.
                availableFoRs.Add(typeof(ShipReferenceFrameUID));
                availableFoRs.Add(typeof(RigReferenceFrameUID));
                availableFoRs.Add(typeof(ROVReferenceFrameUID));
                availableFoRs.Add(typeof(StructureReferenceFrameUID));
                availableFoRs.Add(typeof(AUVReferenceFrameUID));
                availableFoRs.Add(typeof(TowfishReferenceFrameUID));
                availableFoRs.Add(typeof(USVReferenceFrameUID));

                // Only add if opt in A4-3996.
                if (m_bAllowReportWrtReferencePoint == true)
                {
                    availableFoRs.Add(typeof(VehicleReferencePointReferenceFrameUID));
                }
            }

            return availableFoRs;
        }

        public override List<DeviceManager.ReportsInterface.ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            List<DeviceManager.ReportsInterface.ReportOrientation> availableOrientations = new List<DeviceManager.ReportsInterface.ReportOrientation>();

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                // Surface vessels are offered North only; other vehicles get Bow and North,
                // beacons Bow only, and other frames an empty list.
                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    availableOrientations.Add(DeviceManager.ReportsInterface.ReportOrientation.BowUp);
                }

                availableOrientations.Add(DeviceManager.ReportsInterface.ReportOrientation.NorthUp);
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                availableOrientations.Add(DeviceManager.ReportsInterface.ReportOrientation.BowUp);
            }
            return availableOrientations;
        }

        public override List<DeviceManager.ReportsInterface.ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            // The same three sources are offered whatever frame is passed in.
            List<DeviceManager.ReportsInterface.ReportSource> availableSources = new List<DeviceManager.ReportsInterface.ReportSource>(new DeviceManager.ReportsInterface.ReportSource[] { DeviceManager.ReportsInterface.ReportSource.TrackedReports,
                                                                                                                                      DeviceManager.ReportsInterface.ReportSource.SelectedReports,
                                                                                                                                      DeviceManager.ReportsInterface.ReportSource.Auto});
            return availableSources;
        }

        public override List<DeviceManager.ReportsInterface.ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            // Only simulated position is offered, for every frame.
            List<DeviceManager.ReportsInterface.ReportMobilityStatus> availableMobilityStatuses = new List<DeviceManager.ReportsInterface.ReportMobilityStatus>(new DeviceManager.ReportsInterface.ReportMobilityStatus[] { DeviceManager.ReportsInterface.ReportMobilityStatus.SimulatedPosition });
            return availableMobilityStatuses;
        }

        protected override byte[] BuildReportString(ref DeviceManager.ReportsInterface.ReportPosition oPosition)
        {
            // The initial capacity of 300 leaves room for a full line without the builder having
            // to grow.
            StringBuilder reportString = new StringBuilder(300);

            // Indexed by month minus one, so month 1 gives "Jan" and month 12 gives "Dec".
            string[] MonthStrings = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec", "???" };

            // Time
            InstrumentTime validTime = oPosition.GetValidTime();
            CommonTime cTime = TimeProvider.ConvertToCommonTime(validTime);

            // Day 5 of March at 07:04:09.042 is written as "05 Mar", then the year minus 2000 in
            // two digits, then "07:04:09:042"; milliseconds are joined with a colon, not a dot.
            reportString.AppendFormat("{0:00} {1} {2:00} {3:00}:{4:00}:{5:00}:{6:000}", cTime.Day,
                                                                                      MonthStrings[cTime.Month - 1],
                                                                                      cTime.Year - 2000,
                                                                                      cTime.Hour,
                                                                                      cTime.Minute,
                                                                                      cTime.Second,
                                                                                      cTime.Millisecond);

            // The index is looked up for the vehicle UID of this position and written straight
            // after the time.
            int Index = this.GetIndex(oPosition.VehicleUID);

            reportString.AppendFormat(" B:{0}", Index);

            // Location
            if (oPosition.HeadingOK || m_bReportsContainDataWhenInvalid)
            {
                // Each value goes through Clip and is then formatted to one decimal place, so a
                // result of 12.34 is written as "12.3".
                reportString.AppendFormat(" X:{0:0.0}", Clip(oPosition.X, 0.05));
                reportString.AppendFormat(" Y:{0:0.0}", Clip(oPosition.Y, 0.05));
                reportString.AppendFormat(" D:{0:0.0}", Clip(oPosition.Depth, 0.05));
            }
            else
            {
                // When the heading is not valid and data is not forced, the labels stay but carry
                // no values, giving " X: Y: D:" so the field order is kept.
                reportString.AppendFormat(" X:");
                reportString.AppendFormat(" Y:");
                reportString.AppendFormat(" D:");
            }

            // Orientation
            if (InvertPitch)
            {
                // Pitch, roll and heading are written whether or not the heading is valid;
                // InvertPitch only flips the sign before clipping.
                reportString.AppendFormat(" P:{0:0.0}", Clip(-oPosition.ArbitrarySurfaceVehiclePitch, 0.05));
            }
            else
            {
                reportString.AppendFormat(" P:{0:0.0}", Clip(+oPosition.ArbitrarySurfaceVehiclePitch, 0.05));
            }

            if (InvertRoll)
            {
                reportString.AppendFormat(" R:{0:0.0}", Clip(-oPosition.ArbitrarySurfaceVehicleRoll, 0.05));
            }
            else
            {
                reportString.AppendFormat(" R:{0:0.0}", Clip(+oPosition.ArbitrarySurfaceVehicleRoll, 0.05));
            }

            // The heading is normalised with the Bow orientation, passed as a byte, before
            // clipping and formatting.
            reportString.AppendFormat(" H:{0:0.0}", Clip(NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading, (byte)DeviceManager.ReportsInterface.ReportOrientation.BowUp), 0.05));

            // BOP auto-trim data - only for LFJB.
            if (oPosition.LFJDataValid && oPosition.IsLFJBeacon)
            {
                // A and C are written only when the LFJ data is valid and the beacon is an LFJ
                // beacon; otherwise the line has no A or C fields.
                reportString.AppendFormat(" A:{0:0.0}", Clip(oPosition.LFJ_BOPDiffPitch, 0.05));
                reportString.AppendFormat(" C:{0:0.0}", Clip(oPosition.LFJ_BOPDiffRoll, 0.05));
            }

            // Error Codes
            byte ErrorCode = 0;

            // Error bits are ORed together, so a simulated report with an invalid heading gives
            // E:5, and a valid live report gives E:0.
            if (this.IsSimulating() == true)
            {
                // Test uses 1.
                ErrorCode |= 1;
            }

            if (oPosition.HeadingOK == false)
            {
                // Report uses 4.
                ErrorCode |= 4;
            }

            // The error code comes last and is written as a plain decimal number.
            reportString.Append(" E:" + ErrorCode.ToString());
            // Characters 13 and 10 end the line with carriage return then line feed.
            reportString.Append((Char)13);
            reportString.Append((Char)10);

            string newLine = reportString.ToString();

            // Encoding.Default on .NET Framework is the system ANSI code page, so the bytes depend
            // on the machine's regional settings; the report itself is plain ASCII text.
            return System.Text.Encoding.Default.GetBytes(newLine);
        }

        public override string ToString()
        {
            // The display name of this report format.
            return "ATS ASCII";
        }
        #endregion PositionReportBase Members
    }
}
