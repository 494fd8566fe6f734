/*
 * Formats a $PSONUSBL sentence giving a target's local X, Y and depth, a pitch, roll and heading,
 * and a horizontal accuracy, followed by a checksum and CRLF. The configuration methods limit
 * targets to non-surface vehicles and beacons, each selectable by an index from 1 to 999. Surface
 * vessels get only index -1 and no frames or orientations. The constructor marks the report as
 * indexed, and BuildReportString reads that index back through GetIndex for the position's
 * vehicle. Output is built straight from the ReportPosition, with no validity check before
 * formatting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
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
    class Report_PSONUSBL : PositionReportBase
    {
        private Dictionary<ReferenceFrameUID, string> m_sNames = new Dictionary<ReferenceFrameUID, string>();


        public Report_PSONUSBL(Device device, DeviceUID DeviceUID, 
                               ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, 
                               SuperDelegate commandSequenceStateChangedDelegate, 
                               SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            // Marks the report as indexed, which pairs with GetAvailableIndices and the GetIndex
            // call in BuildReportString.
            this.HasIndexProperty = true;
        }


        public override bool SupportsMultipleOutputs { get { return false; } }

        //Determines which indices this report has for the given reference frame
        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            // Starts empty, so a target that is neither a vehicle nor a beacon gets no indices.
            List<int> liReturnValue = new List<int>();
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                // Within the vehicle branch, surface vessels get only -1; other vehicles, like
                // beacons, get 999 entries, 1 through 999.
                if(refFrameToOutputFor is SurfaceVesselReferenceFrameUID)
                    liReturnValue.Add(-1);
                else
                    for (int i = 1; i <= 999; ++i)
                        liReturnValue.Add(i);
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                for (int i = 1; i <= 999; ++i)
                    liReturnValue.Add(i);
            }
            
            return (liReturnValue);
        }

        //Determines which reference frame types this report can support for the given reference frame name
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Type> availableTypes = new List<Type>();

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                // Surface vessels fall through with an empty list, so no frame can be chosen for
                // them.
                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    // Other vehicles may be reported relative to these vehicle and structure
                    // frames, but never the world frame.
                    availableTypes.Add(typeof(ShipReferenceFrameUID));
                    availableTypes.Add(typeof(RigReferenceFrameUID));
                    availableTypes.Add(typeof(ROVReferenceFrameUID));
                    availableTypes.Add(typeof(StructureReferenceFrameUID));
                    availableTypes.Add(typeof(AUVReferenceFrameUID));
                    availableTypes.Add(typeof(TowfishReferenceFrameUID));
                    availableTypes.Add(typeof(USVReferenceFrameUID));
                    // As in $PSONPOS, reference points depend on m_bAllowReportWrtReferencePoint.
                    if (m_bAllowReportWrtReferencePoint)
                    {
                        availableTypes.Add(typeof(VehicleReferencePointReferenceFrameUID));
                    }
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                // Beacons get the same list as non-surface vehicles.
                availableTypes.Add(typeof(ShipReferenceFrameUID));
                availableTypes.Add(typeof(RigReferenceFrameUID));
                availableTypes.Add(typeof(ROVReferenceFrameUID));
                availableTypes.Add(typeof(StructureReferenceFrameUID));
                availableTypes.Add(typeof(AUVReferenceFrameUID));
                availableTypes.Add(typeof(TowfishReferenceFrameUID));
                availableTypes.Add(typeof(USVReferenceFrameUID));
                if (m_bAllowReportWrtReferencePoint)
                {
                    availableTypes.Add(typeof(VehicleReferencePointReferenceFrameUID));
                }
            }


            return availableTypes;
        }

        //Determines which orientations this report can support for the given reference frame name
        public override List<Ixmebex.DeviceManager.ReportsInterface.ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Ixmebex.DeviceManager.ReportsInterface.ReportOrientation> oOrientations =
                new List<Ixmebex.DeviceManager.ReportsInterface.ReportOrientation>();

            // Orientations follow the same split: none for surface vessels, and range/bearing plus
            // Cartesian for other vehicles and beacons.
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                if (!(refFrameToOutputFor is SurfaceVesselReferenceFrameUID))
                {
                    oOrientations.Add(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.Diff_Range_Bearing_Azz);
                    oOrientations.Add(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.Cartesian);
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                oOrientations.Add(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.Diff_Range_Bearing_Azz);
                oOrientations.Add(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.Cartesian);
            }
            return oOrientations;
        }


        //Determines which sources this report can support
        public override List<Ixmebex.DeviceManager.ReportsInterface.ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Ixmebex.DeviceManager.ReportsInterface.ReportSource> oReportSources = new List<Ixmebex.DeviceManager.ReportsInterface.ReportSource>();

            oReportSources.Add(Ixmebex.DeviceManager.ReportsInterface.ReportSource.LeastSquares);
            // Processed data is offered only when ProductSettings.SupportsEngineering is true. Raw
            // and final data are always offered.
            if (ProductSettings.SupportsEngineering)
                oReportSources.Add(Ixmebex.DeviceManager.ReportsInterface.ReportSource.Kalman);
            oReportSources.Add(Ixmebex.DeviceManager.ReportsInterface.ReportSource.FINAL);

            return oReportSources;
        }


        //Determines which mobility statuses this report can support
        public override List<Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus>() { 
                Ixmebex.DeviceManager.ReportsInterface.ReportMobilityStatus.ForceMobile
            };
        }


        //Build the report string based on the current configuration
        protected override byte[] BuildReportString(ref ReportPosition oPosition)
        {
            // The fields are, in order: time, index, mode letter, X, Y, depth, pitch, roll,
            // heading and horizontal SD, then the checksum.
            string sReport = string.Format("$PSONUSBL,");

            InstrumentTime oTimeIT = oPosition.GetValidTime();
            CommonTime oTimeCT = this.TimeProvider.ConvertToCommonTime(oTimeIT);
            sReport += NMEALibrary.GetNMEATimeString(oTimeCT, true, 2) + ",";

            // The index comes from the base class's GetIndex for the position's vehicle and is
            // written as a plain integer.
            int iIndex = GetIndex(oPosition.VehicleUID);

            sReport += string.Format("{0},", iIndex);

            // Range/bearing orientation is flagged H and every other orientation N. X and Y are
            // written the same way in both cases.
            if (oPosition.Orientation == Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.Diff_Range_Bearing_Azz)
                sReport += "H,";
            else
                sReport += "N,";


            string sFormat;
            // X, Y and depth use two decimals. Depth is written as given, not negated as altitude
            // is in $PSONLLD.
            sFormat = string.Format("{0},{1},{2},", oPosition.X.ToString("F2", CultureInfo.InvariantCulture), oPosition.Y.ToString("F2", CultureInfo.InvariantCulture), oPosition.Depth.ToString("F2", CultureInfo.InvariantCulture));
            sReport += sFormat;
            // Only heading passes through NormalizeHeading. Pitch and roll are written as
            // received, in the order pitch, roll, heading.
            double dblHeading = NormalizeHeading(oPosition.ArbitrarySurfaceVehicleHeading, 2);
            sFormat = string.Format("{0},{1},{2},",
                oPosition.ArbitrarySurfaceVehiclePitch.ToString("F2", CultureInfo.InvariantCulture), oPosition.ArbitrarySurfaceVehicleRoll.ToString("F2", CultureInfo.InvariantCulture), dblHeading.ToString("F2", CultureInfo.InvariantCulture));
            sReport += sFormat;

            // Horizontal SD is used directly, not divided by √2, and is written with one decimal.
            // For example, 0.04 is raised to 0.1, and 0.26 is written as 0.3.
            double dblPosnSD = oPosition.HorizontalPositionSD;
            // Enforce minimum 10cm accuracy
            if (dblPosnSD < 0.1)
                dblPosnSD = 0.1;
            sFormat = string.Format("{0}", dblPosnSD.ToString("F1", CultureInfo.InvariantCulture));
            // No comma follows this last field, so the checksum attaches directly to it.
            sReport += sFormat;

            // The checksum covers the whole string, including the leading $.
            sReport += NMEALibrary.GetNMEAChecksumString(sReport);
            sReport += "\r\n";

            // Encoded with the system ANSI code page via Encoding.Default.
            byte[] abtReport = System.Text.Encoding.Default.GetBytes(sReport);
            return (abtReport);
        }


        public override string ToString()
        {
            return "$PSONUSBL";
        }
    }
}
