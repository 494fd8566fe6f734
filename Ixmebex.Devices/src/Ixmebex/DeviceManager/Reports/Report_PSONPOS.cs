/*
 * Declares what the $PSONPOS report can be configured with for a surface vessel or beacon target:
 * world, beacon, waypoint, ship, rig and optional vehicle reference point frames, Cartesian or
 * range/bearing orientation, all three data sources and mobile status only. Each selection method
 * branches on the runtime type of the target frame and returns an empty list for any other type,
 * so such targets cannot be given this report. The choices are read through the PositionReportBase
 * overrides, and one base-class flag widens the frame list.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Reports;
using Ixmebex.UID;
using Ixmebex.Time;


namespace Ixmebex.DeviceManager.Reports
{
    [Serializable()]
    class Report_PSONPOS : PositionReportBase
    {
        /// <summary>
        /// All arguments go straight to PositionReportBase. Unlike $PSONUSBL, no index property is
        /// set here.
        /// </summary>
        public Report_PSONPOS(Device device, DeviceUID DeviceUID, 
                              ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, 
                              SuperDelegate commandSequenceStateChangedDelegate, 
                              SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
        }


        /// <summary>
        /// False, so only a single output of this report is declared.
        /// </summary>
        public override bool SupportsMultipleOutputs { get { return false; } }

        //Determines which indices this report has for the given reference frame
        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            // The same two indices are returned for any target, and the argument is not examined.
            List<int> liReturnValue = new List<int> { -1, -2 };
            
            return (liReturnValue);
        }

        //Determines which reference frame types this report can support for the given reference frame name
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Type> availableTypes = new List<Type>();

            // A surface vessel may be reported against the world, a beacon, DP reference or
            // ordinary waypoints, a ship or a rig.
            if (refFrameToOutputFor is SurfaceVesselReferenceFrameUID)
            {
                availableTypes.Add(typeof(WorldReferenceFrameUID));
                availableTypes.Add(typeof(BeaconDeviceUID));
                availableTypes.Add(typeof(DPRefWayPointReferenceFrameUID));
                availableTypes.Add(typeof(WayPointReferenceFrameUID));
                availableTypes.Add(typeof(ShipReferenceFrameUID));
                availableTypes.Add(typeof(RigReferenceFrameUID));
                // Vehicle reference points are added only while the base-class flag
                // m_bAllowReportWrtReferencePoint is set, so this list changes with that setting.
                if (m_bAllowReportWrtReferencePoint)
                {
                    availableTypes.Add(typeof(VehicleReferencePointReferenceFrameUID));
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                // A beacon target gets exactly the same frame types, in the same order, as a
                // surface vessel, including the conditional reference point entry.
                availableTypes.Add(typeof(WorldReferenceFrameUID));
                availableTypes.Add(typeof(BeaconDeviceUID));
                availableTypes.Add(typeof(DPRefWayPointReferenceFrameUID));
                availableTypes.Add(typeof(WayPointReferenceFrameUID));
                availableTypes.Add(typeof(ShipReferenceFrameUID));
                availableTypes.Add(typeof(RigReferenceFrameUID));
                if (m_bAllowReportWrtReferencePoint)
                {
                    availableTypes.Add(typeof(VehicleReferencePointReferenceFrameUID));
                }
            }


            // Any other target type gets an empty list.
            return availableTypes;
        }


        //Determines which orientations this report can support for the given reference frame name
        public override List<Ixmebex.DeviceManager.ReportsInterface.ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Ixmebex.DeviceManager.ReportsInterface.ReportOrientation> oOrientations = 
                new List<Ixmebex.DeviceManager.ReportsInterface.ReportOrientation>();

            // A surface vessel is offered only Cartesian output.
            if (refFrameToOutputFor is SurfaceVesselReferenceFrameUID)
                oOrientations.Add(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.Cartesian);
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                // A beacon also gets range/bearing (Diff_Range_Bearing_Azz), listed before
                // Cartesian.
                oOrientations.Add(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.Diff_Range_Bearing_Azz);
                oOrientations.Add(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.Cartesian);
            }

            // Empty for targets that are neither surface vessels nor beacons, matching the
            // frame-type list.
            return oOrientations;
        }


        //Determines which sources this report can support
        public override List<Ixmebex.DeviceManager.ReportsInterface.ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            // All three sources are offered regardless of target, with no product-setting check as
            // in $PSONUSBL.
            return new List<Ixmebex.DeviceManager.ReportsInterface.ReportSource>() { 
                Ixmebex.DeviceManager.ReportsInterface.ReportSource.LeastSquares, 
                Ixmebex.DeviceManager.ReportsInterface.ReportSource.Kalman, 
                Ixmebex.DeviceManager.ReportsInterface.ReportSource.FINAL
            };
        }


        //Determines which mobility statuses this report can support
        public override List<Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            // Only mobile status is ever offered, for any target.
            return new List<Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus>() { 
                Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus.ForceMobile
            };
        }


        //Build the report string based on the current configuration
        protected override byte[] BuildReportString(ref ReportPosition oPosition)
        {
            string sReport = "Not done yet";
            return (System.Text.Encoding.Default.GetBytes(sReport));
        }


        public override string ToString()
        {
            // Only the bare sentence identifier is returned, with no fields.
            return "$PSONPOS";
        }
    }
}
