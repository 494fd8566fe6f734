/*
 * Formats a tracked vehicle's or beacon's world position as a $PSONLLD sentence: time, frame name,
 * a status letter, latitude, longitude, depth, four accuracy fields and three empty fields, then a
 * checksum and CRLF. The Get* methods limit configuration to vehicle or beacon targets reported
 * against the world frame in WGS84 latitude/longitude/depth. BuildReportString, the protected
 * override, turns one ReportPosition into the sentence bytes. It returns an empty array when any
 * of latitude, longitude or altitude is invalid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Ixmebex;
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
    class Report_PSONLLD : PositionReportBase
    {
        private Dictionary<ReferenceFrameUID, string> m_sNames = new Dictionary<ReferenceFrameUID, string>();


        public Report_PSONLLD(Device device, DeviceUID DeviceUID, 
                              ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, 
                              SuperDelegate commandSequenceStateChangedDelegate, 
                              SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
        }


        public override bool SupportsMultipleOutputs { get { return false; } }

        //Determines which indices this report has for the given reference frame
        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            // The same two indices are offered for every target; the argument is never read.
            List<int> liReturnValue = new List<int> { -1, -2 };

            return (liReturnValue);
        }

        //Determines which reference frame types this report can support for the given reference frame name
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Type> availableTypes = new List<Type>();

            // Vehicle and beacon targets may only be reported against the world frame, which
            // matches the geographic coordinates in the sentence. Any other target gets an empty
            // list, so no frame can be chosen for it.
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                availableTypes.Add(typeof(WorldReferenceFrameUID));
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                availableTypes.Add(typeof(WorldReferenceFrameUID));
            }

            return availableTypes;
        }



        //Determines which orientations this report can support for the given reference frame name
        public override List<Ixmebex.DeviceManager.ReportsInterface.ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Ixmebex.DeviceManager.ReportsInterface.ReportOrientation> oOrientations =
                new List<Ixmebex.DeviceManager.ReportsInterface.ReportOrientation>();

            // Mirrors the frame-type list: only WGS84 latitude/longitude/depth, and only for
            // vehicle or beacon targets.
            if (refFrameToOutputFor is VehicleReferenceFrameUID)
                oOrientations.Add(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.LatLong);
            else if (refFrameToOutputFor is BeaconDeviceUID)
                oOrientations.Add(Ixmebex.DeviceManager.ReportsInterface.ReportOrientation.LatLong);

            return oOrientations;
        }


        //Determines which sources this report can support
        public override List<Ixmebex.DeviceManager.ReportsInterface.ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            // All three sources are offered, whatever the target or product settings.
            return new List<Ixmebex.DeviceManager.ReportsInterface.ReportSource>() { 
                Ixmebex.DeviceManager.ReportsInterface.ReportSource.LeastSquares, 
                Ixmebex.DeviceManager.ReportsInterface.ReportSource.Kalman, 
                Ixmebex.DeviceManager.ReportsInterface.ReportSource.FINAL
            };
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
            // A null observation or any invalid axis yields a zero-length array rather than a
            // partial sentence.
            ILatLongObs oPosn = oPosition.GetLatLongObs();
            if ((oPosn == null) || (oPosn.LatitudeValid == false) || (oPosn.LongitudeValid == false || oPosn.AltitudeValid == false))
                return new byte[0];

            string sReport = string.Format("$PSONLLD,");

            // The fix's instrument time goes through the time provider to common time before NMEA
            // formatting.
            InstrumentTime oTimeIT = oPosition.GetValidTime();
            CommonTime oTimeCT = this.TimeProvider.ConvertToCommonTime(oTimeIT);
            sReport += NMEALibrary.GetNMEATimeString(oTimeCT, true, 2) + ",";

            sReport += oPosition.ReferenceFrameName + ",";

            // GPS use marks the fix invalid only when the base setting
            // m_bReportsInvalidIfGpsEnabled is on.
            bool bPosnInvalidDueToGps = oPosition.IsGpsInUse && m_bReportsInvalidIfGpsEnabled;

            // Status is A only when heading is OK and GPS has not invalidated the fix; otherwise
            // it is V.
            if (oPosition.HeadingOK && bPosnInvalidDueToGps == false)
                sReport += string.Format("A,");
            else
                sReport += string.Format("V,");

            // This test ignores the GPS flag, so a V sentence can still carry coordinates. When it
            // fails, three empty fields keep the field count fixed.
            if (oPosition.HeadingOK || m_bReportsContainDataWhenInvalid)
            {
                sReport += string.Format("{0},", oPosn.Latitude.ToString("F7", CultureInfo.InvariantCulture));
                sReport += string.Format("{0},", oPosn.Longitude.ToString("F8", CultureInfo.InvariantCulture));
                // Altitude is negated to give depth: an altitude of -120.5 is written as 120.500.
                sReport += string.Format("{0},", (-1 * oPosn.Altitude).ToString("F3", CultureInfo.InvariantCulture));
            }
            else
            {
                sReport += string.Format(",,,");
            }

            // Horizontal SD is divided by √2. For example, 0.5 becomes 0.3536, written 0.35, and
            // 0.01 becomes 0.0071, which is then raised to the 0.01 floor.
            double dblMajorAccuracy = oPosition.HorizontalPositionSD / Math.Sqrt(2.0d);
            // Enforce a minimum output of 1cm accuracy
            if (dblMajorAccuracy < 0.01)
                dblMajorAccuracy = 0.01;
            double dblDepthAccuracy = oPosition.VerticalPositionSD;
            if (dblDepthAccuracy < 0.01)
                dblDepthAccuracy = 0.01;
            
            // These defaults stand when no INS quality data is present: major and minor carry the
            // same value, direction is 0.00, and depth uses the floored vertical SD.
            string sMajorAccuracy = dblMajorAccuracy.ToString("F2", CultureInfo.InvariantCulture);
            string sMinorAccuracy = dblMajorAccuracy.ToString("F2", CultureInfo.InvariantCulture);
            string sAccuracyStdDev = ("0.00");
            string sDepthAccuracy = dblDepthAccuracy.ToString("F2", CultureInfo.InvariantCulture);

            // An INS position with quality data replaces all four fields with its major and minor
            // error, the normalised direction of the major axis and the depth error, none of them
            // floored.
            if (oPosn is IINSLatLongObs)
            {
                IINSLatLongObs oINSPosn = oPosn as IINSLatLongObs;
                INavigationQualityObs oInsQ = oINSPosn.NavigationQuality;
                if (oInsQ != null)
                {
                    sMajorAccuracy = oInsQ.PositionErrorMajor.ToString("F2", CultureInfo.InvariantCulture);
                    sMinorAccuracy = oInsQ.PositionErrorMinor.ToString("F2", CultureInfo.InvariantCulture);
                    sAccuracyStdDev = (NormalizeHeading(oInsQ.PositionErrorDirectionMajor, 2).ToString("F2", CultureInfo.InvariantCulture));
                    sDepthAccuracy = oInsQ.DepthError.ToString("F2", CultureInfo.InvariantCulture);
                }
            }

            sReport += string.Format("{0},", sMajorAccuracy);
            sReport += string.Format("{0},", sMinorAccuracy);
            sReport += string.Format("{0},", sAccuracyStdDev);
            sReport += string.Format("{0},", sDepthAccuracy);

            string sRotation;

            sRotation = ",,,"; // Not needed (DSE-1338).
            sReport += sRotation;
            
            // The checksum covers everything built so far, including the leading $, and CRLF then
            // closes the sentence.
            sReport += NMEALibrary.GetNMEAChecksumString(sReport);
            sReport += "\r\n";

            // Encoding.Default is the system ANSI code page on .NET Framework, so it decides how
            // non-ASCII characters in the frame name are encoded.
            byte[] abtReport = System.Text.Encoding.Default.GetBytes(sReport);
            return (abtReport);
        }


        public override string ToString()
        {
            return "$PSONLLD";
        }
    }
}
