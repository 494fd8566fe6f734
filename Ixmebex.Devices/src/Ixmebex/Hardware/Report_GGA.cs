/*
 * Formats a tracked vehicle's or beacon's position as one GPGGA sentence of comma-separated
 * fields, returned as bytes. BuildReportString takes a ReportPosition, reads its
 * latitude/longitude observation, and appends time, position, fix quality, satellite count, HDOP,
 * altitude, geoid separation, data age and station ID in order. It then adds the checksum and a
 * CRLF. When the observation is inertial (IINSLatLongObs), its own values replace the fix quality,
 * HDOP, altitude and age. The Get... methods list the output options a caller may choose for a
 * frame, and CheckReportAlarmStatus sets the alarm state.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Reports;
using Ixmebex.Time;
using Ixmebex.UID;

namespace Ixmebex.Hardware
{
    [Serializable()]
    class Report_GGA : PositionReportBase
    {
        #region .Structors

        /// <summary>
        /// The base class receives all the wiring, and this constructor only marks the report as
        /// index-based, which matches the index list GetAvailableIndices offers.
        /// </summary>
        public Report_GGA(Device device, DeviceUID DeviceUID, Ixmebex.Communication.ICommunicationDevice iCommsDevice, SuperDelegate PropertyUpdatedDelegate, SuperDelegate commandSequenceStateChangedDelegate, SuperDelegate operationalStatusChangedDelegate, ITimeProvider itp)
            : base(device, DeviceUID, iCommsDevice, PropertyUpdatedDelegate, commandSequenceStateChangedDelegate, operationalStatusChangedDelegate, itp)
        {
            HasIndexProperty = true;
        }

        #endregion

        #region Public Members

        public override bool SupportsMultipleOutputs
        {
            get { return false; }
        }

        /// <summary>
        /// Always starts with -1, and adds 0 to 255 only for vehicle or beacon frames, so those get
        /// 257 entries and any other frame gets just the -1 entry.
        /// </summary>
        public override List<int> GetAvailableIndices(ReferenceFrameUID refFrameToOutputFor)
        {
            List<int> _indices = new List<int>();
            _indices.Add(-1);

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                for (int i = 0; i <= 255; i++)
                {
                    _indices.Add(i);
                }
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                for (int i = 0; i <= 255; i++)
                {
                    _indices.Add(i);
                }
            }

            return _indices;
        }

        /// <summary>
        /// Vehicle and beacon frames can be reported only in world coordinates, because latitude
        /// and longitude need a world frame; any other frame gets an empty list.
        /// </summary>
        public override List<Type> GetAvailableFrameOfReferenceTypes(ReferenceFrameUID refFrameToOutputFor)
        {
            List<Type> _FrameOfRefs = new List<Type>();

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                _FrameOfRefs.Add(typeof(WorldReferenceFrameUID));
            }
            else if (refFrameToOutputFor is BeaconDeviceUID)
            {
                _FrameOfRefs.Add(typeof(WorldReferenceFrameUID));
            }

            return _FrameOfRefs;
        }

        /// <summary>
        /// Always returns an empty list, because this sentence has no orientation field.
        /// </summary>
        public override List<ReportOrientation> GetAvailableOrientations(ReferenceFrameUID refFrameToOutputFor)
        {
            List<ReportOrientation> _orientations = new List<ReportOrientation>();

            if (refFrameToOutputFor is VehicleReferenceFrameUID)
            {
                //Nothing...
            }

            return _orientations;
        }

        public override List<ReportSource> GetAvailableSources(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportSource>() { 
                ReportSource.FilteredGuaranteed,
                ReportSource.FilteredRaw,
                ReportSource.FilteredExtrapolated
            };
        }

        public override List<ReportMobilityStatus> GetAvailableMobilityStatuses(ReferenceFrameUID refFrameToOutputFor)
        {
            return new List<ReportMobilityStatus>() { 
                ReportMobilityStatus.Guaranteed
            };
        }
        
        #endregion

        #region Protected Members

        /// <summary>
        /// Returns an empty array when the position has no latitude/longitude observation, so no
        /// sentence is sent. Otherwise the fields are joined in the fixed order shown above, and
        /// each field adds its own trailing comma.
        /// </summary>
        protected override byte[] BuildReportString(ref ReportPosition oPosition)
        {
            /*
                This NMEA string is defined like this:::
                
                1       Global Positioning System Fixed Data.
                Time Position and fix related data for a GPS receiver
                011837     Fix taken at 1:18:37PM UTC
                4807.038,N Latitude 48 deg 07.038' N
                01131.000,E Longitude 11 deg 31.000' E
                1            Fix quality: 0 = invalid
                1 = GPS fix
                2 = DGPS fix
                08           Number of satellites being tracked
                0.9          Horizontal dilution of position
                545.4,M      Altitude, Meters, above mean sea level
                46.9,M  Height of geoid (mean sea level) above WGS84
                ellipsoid
                (empty field) time in seconds since last DGPS update
                (empty field) DGPS station ID number
                *47          the checksum data, always begins with *
             */

            string sReport = "";
            string sSubItem = "";

            ILatLongObs oLL = oPosition.GetLatLongObs();
            if (oLL == null)
            {
                return new byte[0];
            }

            double lat = oLL.Latitude;
            double lon = oLL.Longitude;

            sReport = String.Format("$GPGGA,");

            //1. Time
            //============================================================================================================
            
            CommonTime TimeStamp = TimeProvider.ConvertToCommonTime(oLL.TimeStamp);
            // The time string is built from the observation's timestamp after conversion to common
            // time, not from the time of sending.
            sSubItem = NMEALibrary.GetNMEATimeString(TimeStamp, true);
            sReport += sSubItem;
            sReport += ",";

            //2. Lat/Lon
            //============================================================================================================
            //String: lat, e.g. "4748.9472", "N", "01234.0473", "E",
            //Need to convert this back from floating point degree to DMS.
            if (oPosition.HeadingOK | (m_bReportsContainDataWhenInvalid == true))
            {
                // Despite its name, dSecsVal holds the total minutes. For example, latitude
                // 48.1173 gives 2887.038 minutes.
                double dSecsVal = 60.0 * Math.Abs(lat);

                //Round to the 5 dp, used in this NMEA sentence
                dSecsVal = Math.Round(dSecsVal, 5);

                // The cast comes before the integer division, so 2887 / 60 gives 48 degrees, and
                // the 2880 minutes subtracted leave 7.038. The output is "4807.03800".
                int iMinsVal = (int)dSecsVal / 60;
                dSecsVal = dSecsVal - (iMinsVal * 60);

                sSubItem = String.Format("{0}{1},", iMinsVal.ToString("D2"), dSecsVal.ToString("00.00000"));
                sReport += sSubItem;
                // Only a strictly positive latitude is written as N, so a latitude of exactly 0 is
                // written as S.
                if (lat > 0.0)
                {
                    sReport += "N,";
                }
                else
                    sReport += "S,";

                //String: lon, e.g. "4748.9472", "N", "01234.0473", "E",
                //Need to convert this back from floating point degree to DMS.
                dSecsVal = (60.0 * Math.Abs(lon));

                //Round to the 5 dp, used in this NMEA sentence
                dSecsVal = Math.Round(dSecsVal, 5);

                iMinsVal = (int)dSecsVal / 60;
                dSecsVal = dSecsVal - (iMinsVal * 60);

                // Longitude uses three degree digits, so 11.5167 gives 691.002 minutes, which is
                // written as "01131.00200".
                sSubItem = String.Format("{0}{1},", iMinsVal.ToString("D3"), dSecsVal.ToString("00.00000"));
                sReport += sSubItem;
                // Only a strictly positive longitude is written as E, so 0 is written as W.
                if (lon > 0.0)
                {
                    sReport += "E,";
                }
                else
                    sReport += "W,";
            }
            else
            {
                // Four commas stand in for the latitude, hemisphere, longitude and hemisphere
                // fields, so the later fields stay in their correct places.
                sReport += ",,,,";
            }

            //3. Fix Quality  - IMPORTANT - For Navlab compatibility this MUST be 2.
            //============================================================================================================
            bool bGPSBad = oPosition.IsGpsInUse && m_bReportsInvalidIfGpsEnabled;
            // Starts at 2 (DGPS) and drops to 0 (invalid) when the heading is bad or GPS makes the
            // fix bad.
            int iFixQual = 2;
            if ((oPosition.HeadingOK == false) || (bGPSBad == true))
            {
                iFixQual = 0;
            }

            //4. Number of sats
            //============================================================================================================
            int iNumSats = 0;

            //5. HDOP
            //============================================================================================================
            double dHDOP = oPosition.HorizontalPositionSD;

            //6. Altitude
            //============================================================================================================
            double dAltitude = 0;
            // Altitude stays 0 unless the observation marks it as valid.
            if (oLL.AltitudeValid)
            {
                dAltitude = oLL.Altitude;
            }

            //8. Time
            //============================================================================================================
            double dAge = 0;

            int iUSBLDevNum = GetIndex(oPosition.VehicleUID);
            IINSLatLongObs oINS = oLL as IINSLatLongObs;
            // For an inertial observation, the fix quality is worked out again from scratch. It
            // also requires the INS to be initialised, so an uninitialised INS gives 0 even when
            // the heading is OK. Altitude and age then come from the INS without any validity
            // check.
            if (oINS != null)
            {
                if ((oINS.Initialised == true) && (oPosition.HeadingOK == true) && (bGPSBad == false))
                {
                    iFixQual = 2;
                }
                else
                    iFixQual = 0;
                iNumSats = 0;
                INavigationQualityObs oNQ = oINS.NavigationQuality;
                if (oNQ != null)
                {
                    // When a navigation quality is present, the major position error replaces the
                    // standard deviation in the HDOP field.
                    dHDOP = oNQ.PositionErrorMajor;
                }
                dAltitude = oINS.Altitude;
                dAge = oINS.Age;
            }

            //Fix Quality        
            sSubItem = String.Format("{0},", iFixQual.ToString("D"));
            sReport += sSubItem;

            //Number of Sats
            sSubItem = String.Format("{0},", iNumSats.ToString("D2"));
            sReport += sSubItem;

            //HDOP
            sSubItem = String.Format("{0},", dHDOP.ToString("F1"));
            sReport += sSubItem;

            //Altitude
            sSubItem = String.Format("{0},", dAltitude.ToString("F3"));
            sReport += sSubItem;
            // These are fixed fields: the altitude unit (metres), a geoid separation of 0.0, and
            // its unit (metres).
            string res1 = String.Format("M,0.0,M,");
            sReport += res1;

            //Age
            sSubItem = String.Format("{0},", dAge.ToString("F1"));
            sReport += sSubItem;

            //Station ID
            sSubItem = String.Format("{0}", iUSBLDevNum.ToString("D4"));
            // The station ID has no trailing comma, because it is the last field before the
            // checksum.
            sReport += sSubItem;

            //Checksum
            sReport += NMEALibrary.GetNMEAChecksumString(sReport);

            sReport += "\r\n";

            // Encoding.Default uses the system's ANSI code page, which is enough here because the
            // sentence contains only ASCII characters.
            return System.Text.Encoding.Default.GetBytes(sReport);
        }

        public override string ToString()
        {
            return "$GGA";
        }

        protected override void CheckReportAlarmStatus()
        {
            // Each call publishes one state or the other. The alarm is raised only while the
            // selected beacon is tracked and either a fixed beacon is selected or no position can
            // be computed for the selected frame.
            if (IsSelectedBeaconTracked() && (IsFixedBeaconSelected() || (IsPositioningPossibleForSelectedFrameOfReference() == false)))
                PublishAlarm(Ixmebex.Communication.DeviceAlarms.NMEA_Yaw_Invalid, Ixmebex.Communication.DeviceAlarmState.Raised);
            else
                PublishAlarm(Ixmebex.Communication.DeviceAlarms.NMEA_Yaw_Invalid, Ixmebex.Communication.DeviceAlarmState.Normal);
        }

        #endregion
    }
}
