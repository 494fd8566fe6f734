/*
 * Produces one fixed-width text line, ending in CR LF, per position update, and tells the report
 * configuration which choices it may offer. The selection methods all branch on the kind of frame
 * being reported for. Vehicle frames other than surface vessels, and beacon devices, get indices 1
 * to 99, seven vehicle frame types and two orientations. Any other frame gets little or nothing.
 * BuildReportString reads one ReportPosition and writes its fields in a fixed order, switching
 * precision so that each column keeps its width. Its first field is the index that GetIndex finds
 * for the position's vehicle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Reports;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Devices
{
    [Serializable]
    public class Report_HPR300P : PositionReportBase
    {
        public Report_HPR300P(Device device, DeviceUID DeviceUID, ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Marks the report as indexed. BuildReportString depends on this, because its first
            // field is the index looked up with GetIndex.
            HasIndexProperty = true;
        }

        /// <summary>
        /// Must be implemented as it determines if you are allowed to enable more than one report for a vehicle.
        /// </summary>
        public override bool SupportsMultipleOutputs
        {
            // Returning false limits a vehicle to one enabled report of this kind.
            get { return false; }
        }

        /// <summary>
        /// Must be implemented as it determines what values are available in each report in the AddReport dialog.
        /// </summary>
        /// <returns></returns>
        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            // Every frame gets -1, including frames that match neither branch below. A
            // surface-vessel frame that reaches the vehicle branch gets only -1.
            List<int> vehicleIndices = new List<int>();

            // Negative one is always available for all frames of reference.
            vehicleIndices.Add(-1);

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                // cannot output surfacevessel based frames for external vessels.
                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    // must be in range 1 to 99.
                    for (int i = 1; i <= 99; i++)
                    {
                        // Indices 1 to 99, together with -1, always fit the two-character field
                        // that BuildReportString writes first.
                        vehicleIndices.Add(i);
                    }
                }
            }
            else if (refFrameToOutputFor is Ixmebex.UID.BeaconDeviceUID)
            {
                // Must be in range 1 to 99.
                for (int i = 1; i <= 99; i++)
                {
                    // Beacon devices get the same 1 to 99 range, with no surface-vessel exclusion.
                    vehicleIndices.Add(i);
                }
            }

            return vehicleIndices;
        }

        /// <summary>
        /// Must be implemented as it determines what values are available in each report in the AddReport dialog.
        /// </summary>
        /// <returns></returns>
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            // The list stays empty for a surface-vessel frame and for any frame that is neither a
            // vehicle nor a beacon, so nothing can be chosen for them.
            List<Type> allowableTypes = new List<Type>();

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                // cannot output surfacevessel based frames for external vessels.
                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    allowableTypes.Add(typeof(ShipReferenceFrameUID));
                    allowableTypes.Add(typeof(RigReferenceFrameUID));
                    allowableTypes.Add(typeof(ROVReferenceFrameUID));
                    allowableTypes.Add(typeof(StructureReferenceFrameUID));
                    allowableTypes.Add(typeof(AUVReferenceFrameUID));
                    allowableTypes.Add(typeof(TowfishReferenceFrameUID));
                    allowableTypes.Add(typeof(USVReferenceFrameUID));

                    // The reference-point frame type is offered only while the base class flag
                    // m_bAllowReportWrtReferencePoint is set, and it is always listed last.
                    if (m_bAllowReportWrtReferencePoint)
                    {
                        allowableTypes.Add(typeof(VehicleReferencePointReferenceFrameUID));
                    }
                }
            }
            else if (refFrameToOutputFor is Ixmebex.UID.BeaconDeviceUID)
            {
                // All vehicle types except surfacevessel
                allowableTypes.Add(typeof(ShipReferenceFrameUID));
                allowableTypes.Add(typeof(RigReferenceFrameUID));
                allowableTypes.Add(typeof(ROVReferenceFrameUID));
                allowableTypes.Add(typeof(StructureReferenceFrameUID));
                allowableTypes.Add(typeof(AUVReferenceFrameUID));
                allowableTypes.Add(typeof(TowfishReferenceFrameUID));
                allowableTypes.Add(typeof(USVReferenceFrameUID));
                // This uses the same flag gate as the vehicle branch, so both branches offer
                // identical lists.
                if (m_bAllowReportWrtReferencePoint)
                {
                    allowableTypes.Add(typeof(VehicleReferencePointReferenceFrameUID));
                }
            }

            return allowableTypes;
        }

        /// <summary>
        /// Must be implemented as it determines what values are available in each report in the AddReport dialog.
        /// </summary>
        /// <returns></returns>
        public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            // This uses the same gating as the two methods above: an empty list unless the frame
            // is a non-surface vehicle or a beacon.
            List<ReportOrientation> reportOrientations = new List<ReportOrientation>();

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                // cannot output surfacevessel based frames for external vessels.
                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    reportOrientations.Add(ReportOrientation.BowUp);
                    reportOrientations.Add(ReportOrientation.NorthUp);
                }
            }
            else if (refFrameToOutputFor is Ixmebex.UID.BeaconDeviceUID)
            {
                reportOrientations.Add(ReportOrientation.BowUp);
                reportOrientations.Add(ReportOrientation.NorthUp);
            }

            return reportOrientations;
        }

        /// <summary>
        /// Must be implemented as it determines what values are available in each report in the AddReport dialog.
        /// </summary>
        /// <returns></returns>
        public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            // Sources do not depend on the frame passed in, so every frame is offered the same
            // three sources.
            return new List<ReportSource>() { ReportSource.DevicePosition, ReportSource.Manual, ReportSource.SurfaceAid};
        }

        /// <summary>
        /// Must be implemented as it determines what values are available in each report in the AddReport dialog.
        /// </summary>
        /// <returns></returns>
        public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            // None is the only mobility status offered.
            return new List<ReportMobilityStatus>() { ReportMobilityStatus.UseCurrentBeaconMobility };
        }

        /// <summary>
        /// Must be implemented! Uses passed in report to build the report string.
        /// </summary>
        /// <param name="oPosition">Given report.</param>
        /// <returns></returns>
        protected override byte[] BuildReportString(ref ReportPosition oPosition)
        {

            // Every field is appended in a fixed order, so any change in width or order shifts
            // every column after it.
            var to_buffer = new StringBuilder(300);
            // The index is padded to two characters. For example, 7 is written as " 7" and -1 as
            // "-1".
            int nVehicleIndex = GetIndex(oPosition.VehicleUID);

            // output index
            to_buffer.AppendFormat("{0,2:0}", nVehicleIndex);
            to_buffer.Append(" ");

            // These fixed characters are written in every telegram, whatever the position holds.
            to_buffer.Append("1");
            to_buffer.Append("  ");
            to_buffer.Append("W");
            to_buffer.Append("  ");

            // Heading Flag, OK (heading is good) or REJ (heading rejected)
            if (oPosition.HeadingOK)
            {
                // The leading space pads "OK" to three characters, so it takes the same width as
                // "REJ".
                to_buffer.Append(" OK");
            }
            else
            {
                to_buffer.Append("REJ");
            }
            to_buffer.Append(" ");

            double xPos = oPosition.X;
            double yPos = oPosition.Y;
            double dDepth = oPosition.Depth;
            // The heading comes from ArbitrarySurfaceVehicleHeading and is passed through
            // NormalizeHeading before formatting.
            double dVehicleHeading = NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading);

            // Heading
            to_buffer.AppendFormat("{0,6:0.0}", Clip(dVehicleHeading, 0.05));
            to_buffer.Append(" ");

            // Northings   
            if (Math.Abs(xPos) >= 1000)
            {
                // At a magnitude of 1000 or more the decimal is dropped, so a six-character field
                // still holds the value: 1234.6 is written as "  1235". The Clip step also
                // changes, from 0.05 to 0.5, to match the format.
                to_buffer.AppendFormat("{0,6:0}", Clip(xPos, 0.5));
            }
            else
            {
                // Below 1000 the value keeps one decimal. The largest case, -999.9, fills all six
                // characters exactly.
                to_buffer.AppendFormat("{0,6:0.0}", Clip(xPos, 0.05));
            }
            to_buffer.Append(" ");

            // Eastings
            if (Math.Abs(yPos) >= 1000)
            {
                // Eastings use the same precision switch and threshold as northings.
                to_buffer.AppendFormat("{0,6:0}", Clip(yPos, 0.5));
            }
            else
            {
                to_buffer.AppendFormat("{0,6:0.0}", Clip(yPos, 0.05));
            }
            to_buffer.Append(" ");

            // Depth
            if (Math.Abs(dDepth) > 1000)
            {
                // Depth switches only above 1000, so a depth of exactly 1000 keeps its decimal and
                // is written as "1000.0".
                to_buffer.AppendFormat("{0,6:0}", Clip(oPosition.Depth, 0.5));
            }
            else
            {
                to_buffer.AppendFormat("{0,6:0.0}", Clip(oPosition.Depth, 0.05));
            }
            to_buffer.Append(" ");

            // Horizontal position SD
            double position_sd = Clip(oPosition.HorizontalPositionSD, 0.05);
            // A clipped SD below 0.05, zero included, is written as 0.1. The field therefore never
            // shows "  0.0".
            if (position_sd < 0.05) position_sd = 0.1;
            // This column is five characters wide, one narrower than the position columns, and is
            // followed by two spaces.
            to_buffer.AppendFormat("{0,5:0.0}", position_sd);
            to_buffer.Append("  ");

            // LFJ Boss info if lfjboss has been detected, if not just filling the data field
            if (oPosition.LFJDataValid && oPosition.IsLFJBeacon)
            {
                // LFJ Boss valid
                to_buffer.Append(" OK");
                // Tilt and course to steer are written only when the LFJ data is valid and the
                // beacon is an LFJ beacon.
                to_buffer.Append(" ");
                to_buffer.AppendFormat("{0,6:0.0}", Clip(oPosition.LFJ_BOPTilt, 0.05));
                // 180 is subtracted before normalizing, so the output is the reciprocal direction
                // of LFJ_BOPCourseToSteer. For example, 30 is passed on as -150.
                double courseToSteerInDegs = NormalizeHeading(oPosition.LFJ_BOPCourseToSteer - (double)180);
                to_buffer.AppendFormat(" {0,6:0.0}", Clip(courseToSteerInDegs, 0.05));
            }
            else
            {
                // No LFJ Boss
                to_buffer.Append("NRY");
                // "NRY" has the same three-character width as " OK". Both values that follow are
                // filled with 0.0, so the line length matches the valid case.
                to_buffer.Append(" ");
                to_buffer.AppendFormat("{0,6:0.0}", 0.0);
                to_buffer.AppendFormat(" {0,6:0.0}", 0.0);
            }

            // Carriage return/line feed
            to_buffer.Append((char)13);
            to_buffer.Append((char)10);

            // Convert to bytes
            string outputBuffer = to_buffer.ToString();
            // Every character appended above is ASCII, so Encoding.Default gives one byte per
            // character.
            return Encoding.Default.GetBytes(outputBuffer);
        }

        public override string ToString()
        {
            // Returns the format name instead of a description of the instance.
            return "HPR300P";
        }
    }
}
