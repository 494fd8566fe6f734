/*
 * Writes the selected type 4 beacons to a CSV file, one header line followed by one line per
 * beacon. For each selected row, ExportBeaconsToCsv looks up the beacon's reference frame and
 * device. It fills a 30-entry field list: ten location fields come first, from AddLocationFields
 * or AddBlankLocationFields. Then come twenty beacon fields from AddBeaconFields, ending with a
 * shared export timestamp. CreateRowFromFields joins and quotes each list.
 * CheckBeaconTypesSuitabilityForExport and GetNon6GBeaconNames report which selected beacons are
 * not type 4. The static location counter is reset at each export and advanced only for unnamed
 * located beacons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Holds the device, reference frame, geodesy and time services given to the constructor, and
    /// reads them during export; the helpers that need no service are static.
    /// </summary>
    public class CsvExport
    {
        private Ixmebex.DeviceManager.Interface.IDeviceProvider m_iDeviceProvider;
        private Ixmebex.NReferenceFrame.IReferenceFrameManager m_iReferenceFrameManager;
        private Ixmebex.Geodesy.IGeodesyManager m_iGeodesyManager;
        private Ixmebex.Time.ITimeProvider m_iTimeProvider;

        /// <summary>
        /// Static, so one counter is shared by every instance; ExportBeaconsToCsv resets it and
        /// GenerateLocationName increments it only when a beacon has no prefix.
        /// </summary>
        private static int m_LocationNameIndex;

        public CsvExport(Ixmebex.DeviceManager.Interface.IDeviceProvider iIDeviceProvider,
            Ixmebex.NReferenceFrame.IReferenceFrameManager iIReferenceFrameManager, IGeodesyManager iIGeodesyManager, Ixmebex.Time.ITimeProvider iITimeProvider)
        {
            m_iDeviceProvider = iIDeviceProvider;
            m_iReferenceFrameManager = iIReferenceFrameManager;
            this.m_iGeodesyManager = iIGeodesyManager;
            m_iTimeProvider = iITimeProvider;
        }

        /// <summary>
        /// Save to file
        /// </summary>
        /// <param name="sSelectedFileName"></param>
        /// <param name="selectedRows"></param>
        public void ExportBeaconsToCsv(string sSelectedFileName, List<DataRowState> selectedRows)
        {
            m_LocationNameIndex = 0;            //Restart location name numbering from 1 on each export

            List<string> LineArray = new List<string>(50);

            //Generate Header
            List<string> HeaderArray = GenerateHeaderFields();
            // The header is always the first line, and its column order must match the order in
            // which the location and beacon helpers append fields.
            LineArray.Add(CreateRowFromFields(HeaderArray));

            //Get current time
            Ixmebex.Helpers.CommonTime cTime = ((ITimeConverter)m_iTimeProvider).GetApproximateCommonTime();
            // The time provider must also implement ITimeConverter or the cast above throws before
            // any row is built; the stamp is formatted once, so every row carries identical text
            // in its Comments column.
            string sExportTimeStamp = "[Exported at " + cTime.ToString("yyyy-MM-dd HH:mm:ss") + " UTC] : ";

            //Generate Beacon Data
            foreach (var drs in selectedRows)
            {
                if (!IsType4Beacon(drs)) { continue; }      // Reject beacons that are not type 4

                List<string> Fields = new List<string>(50);
                // Ensures exactly one set of ten location fields is appended: real values when a
                // world position is found, blanks otherwise.
                bool bWorldLocationAvailable = false;

                // World Location / Reference Frame information

                BeaconDeviceUID selectedItemUID = new BeaconDeviceUID(drs.ID);
                // The frame is looked up by the beacon's device UID; a null result leaves the flag
                // false and the row gets blank location fields.
                IReferenceFrame iRF = m_iReferenceFrameManager.GetReferenceFrame(selectedItemUID);

                if (iRF != null)
                {
                    // Only a frame that has a parent is asked for its offset from the world frame;
                    // a frame without a parent falls through to the blank location fields.
                    if((BaseUID)iRF.GetParentUID() != (BaseUID)null)
                    {
                        IPositionXYZ iWorldLocation = iRF.GetDistanceFromGivenReferenceFrame(WorldReferenceFrameUID.WorldUID);
                        if (iWorldLocation != null)  //Check World location is present
                        {
                            AddLocationFields(iWorldLocation, iRF, Fields, m_iGeodesyManager);   // Add World Location fields to CSV
                            bWorldLocationAvailable = true;
                        }
                    }                    
                }
                //If no World location of beacon, then add empty location fields
                if (!bWorldLocationAvailable)
                {
                    // Blank location fields generate no location name, so an unlocated beacon does
                    // not consume an "L" number.
                    AddBlankLocationFields(Fields);
                }

                // Beacon specific info
                var iDevice = m_iDeviceProvider.GetDevice(selectedItemUID);
                var iBeacon = iDevice as IBeacon;
                // Beacon fields are appended only when the device is an IBeacon whose properties
                // are BeaconProperties; otherwise the row holds just the ten location fields.
                if (iBeacon != null)
                {
                    var beaconProperties = iDevice.GetPropertiesCopy() as BeaconProperties;
                    if (beaconProperties != null)
                    {
                        //Add beacon data to list of CSV fields
                        AddBeaconFields(iDevice.Name, iBeacon, beaconProperties, Fields, sExportTimeStamp);
                    }
                }

                // A row with no location and no beacon data has only blank fields and is not
                // written, so such a beacon produces no line at all.
                if (!IsRowEmpty(Fields))
                {
                    LineArray.Add(CreateRowFromFields(Fields));     //Concat fields into row
                }
            }


            // Save LineArray to file

            //Delete existing file
            if (File.Exists(sSelectedFileName))
            {
                // AppendAllLines would add to an existing file, so the old file is removed first
                // and the output holds only this export.
                File.Delete(sSelectedFileName);
            }

            File.AppendAllLines(sSelectedFileName, LineArray);

        }

        /// <summary>
        /// Returns the beacon prefix when it is set, otherwise the next "L" name; for example,
        /// three located beacons where only the second has prefix "B" are named L1, B, L2.
        /// </summary>
        private static string GenerateLocationName(string sBeaconPrefix)
        {
            string sLocationName;
            
            if (!string.IsNullOrEmpty(sBeaconPrefix))
            {
                sLocationName = sBeaconPrefix;
            }
            else
            {
                m_LocationNameIndex++;
                sLocationName = string.Format("L{0}", m_LocationNameIndex);
            }

            return sLocationName;
        }

        private static void AddLocationFields(IPositionXYZ iPosition, IReferenceFrame iRF, List<string> fields,
            Ixmebex.Geodesy.IGeodesyManager iGeodesyManager)
        {
            try
            {
                fields.Add(GenerateLocationName(iRF.Data.BeaconPrefix));
                // EPSG 4326 is the WGS 84 geographic system, matching the decimal-degree latitude
                // and longitude that follow; the code is written even when the conversion fails.
                int epsgCode = 4326;
                fields.Add(epsgCode.ToString());
                double dLat;
                double dLong;
                // Converts the position from UTM in the current zone, passing Y then X; if the
                // conversion returns false, the four value columns are left blank but the name and
                // EPSG code stay.
                if (iPosition != null && iGeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(iPosition.Y, iPosition.X, out dLat, out dLong))
                {
                    fields.Add(string.Format("{0:F7}", dLat));      //Latitude
                    fields.Add(string.Format("{0:F7}", dLong));     //Longitude
                    // The Z coordinate is negated so depth is positive downward: Z of -12.5 is
                    // written as "12.500".
                    double depthMeters = iPosition.Z * -1;
                    fields.Add(depthMeters.ToString("F3"));                      //Depth
                    string sCalibrationState = GetCalibrationState(iRF.Data.BeaconCalibrationState);
                    fields.Add(sCalibrationState);
                }
                else
                {
                    fields.Add(string.Empty);      //Latitude
                    fields.Add(string.Empty);      //Longitude
                    fields.Add(string.Empty);      //Depth
                    fields.Add(string.Empty);      //Calibration Status
                }

                // The four error columns are always blank here, but they are still appended so the
                // row lines up with the header.
                fields.Add(string.Empty);      //Error Ellipse Major
                fields.Add(string.Empty);      //Error Ellipse Minor
                fields.Add(string.Empty);      //Error Ellipse Theta
                fields.Add(string.Empty);      //Depth Error
            }
            catch (Exception ex)
            {
                // An exception is logged and swallowed, so the export carries on with whatever
                // fields were appended before it.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Appends ten empty strings, mirroring the first ten header columns, so the beacon fields
        /// that follow land in their proper columns.
        /// </summary>
        private static void AddBlankLocationFields(List<string> fields)
        {
            try
            {
                if (fields != null)
                {
                    fields.Add("");  //Location Name
                    fields.Add("");  //EPSG Code
                    fields.Add("");  //Geodetic Latitude
                    fields.Add("");  //Geodetic Longitude
                    fields.Add("");  //Depth
                    fields.Add("");  //Calibration Status
                    fields.Add("");  //Error Ellipse Major
                    fields.Add("");  //Error Ellipse Minor
                    fields.Add("");  //Error Ellipse Theta
                    fields.Add("");  //Depth Error
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Every state other than Calibrated, whatever its value, is exported as "Uncalibrated".
        /// </summary>
        private static string GetCalibrationState(Ixmebex.Tracking.BeaconCalibrationState state)
        {
            if (state == Ixmebex.Tracking.BeaconCalibrationState.Calibrated)
            {
                return "Calibrated";
            }

            return "Uncalibrated";
        }

        /// <summary>
        /// Only LPT beacon properties carry a serial number; any other properties type yields an
        /// empty field.
        /// </summary>
        private static string GetSerialNumber(BeaconProperties beaconProperties)
        {
            var serial = string.Empty;
            var lptBeacon = beaconProperties as LPTBeaconProperties;
            if (lptBeacon != null)
            {
                serial = lptBeacon.SerialNumber;
            }

            return serial;
        }
        
        /// <summary>
        /// A firmware version reported as "Unknown" is exported as an empty field, as is any
        /// non-LPT beacon.
        /// </summary>
        private static string GetFirmwareVersion(BeaconProperties beaconProperties)
        {
            var fwVersion = string.Empty;
            var lptBeacon = beaconProperties as LPTBeaconProperties;
            if (lptBeacon != null)
            {
                if (lptBeacon.FirmwareVersion != @"Unknown")
                {
                    fwVersion = lptBeacon.FirmwareVersion;
                }
            }

            return fwVersion;
        }
        
        /// <summary>
        /// Appends the twenty beacon columns in header order: ten identity and status fields, six
        /// channel fields, three power and gain fields, and the comment text last.
        /// </summary>
        private static void AddBeaconFields(string sDevicePrefixName, IBeacon iBeacon, BeaconProperties beaconProperties, List<string> fields, string sCommentField)
        {
            try
            {
                string sBeaconType = String.Empty;
                var iDevice = iBeacon as Ixmebex.DeviceManager.Interface.IDevice;
                // The type name comes from the device type; if the beacon is not an IDevice, the
                // Beacon Type column is left empty.
                if (iDevice != null) { sBeaconType = BeaconResources.GetBeaconTypeNameFromType(iDevice.DeviceType); }
                fields.Add(sBeaconType);
                fields.Add(sDevicePrefixName);
                fields.Add(beaconProperties.Address.ToString());            //Beacon Address
                fields.Add(GetSerialNumber(beaconProperties));              //Serial Number
                fields.Add(GetFirmwareVersion(beaconProperties));               //Firmware Version
                if (beaconProperties.BeaconID == "Unknown")
                {
                    fields.Add("0");                                        //If HWUID unknown, convert it to zero.
                }
                else
                {
                    fields.Add(beaconProperties.BeaconID);                     //HWUID
                }
                fields.Add(GetSensorString(beaconProperties.Sensors));      //Sensors
                fields.Add(GetBatteryString(beaconProperties));             //Battery Type (9_6Aa;3.5/97.3)
                                                                            //Battery Last Update
                var lastBatteryCheckTime = iBeacon.LastBatteryCheckTime;
                // The battery check time uses day-first order, unlike the year-first export
                // timestamp.
                fields.Add(lastBatteryCheckTime.ToString("dd/MM/yyyy HH:mm:ss"));
                string sTransducer = beaconProperties.TransducerType.GetTransducerTypeDescription();
                fields.Add(sTransducer);
                fields.Add(beaconProperties.InterrogateChannel.Band.ToString());    //Frequency Band
                fields.Add(beaconProperties.InterrogateChannel.SignalType.GetDescriptionAttributeFromEnumValue()); //Int Signal Type
                fields.Add(beaconProperties.InterrogateChannel.ToString());         //Int Channel
                fields.Add(beaconProperties.ReplyChannel.SignalType.GetDescriptionAttributeFromEnumValue()); //Reply Signal Type
                fields.Add(beaconProperties.ReplyChannel.ToString());               //Reply Channel
                fields.Add(beaconProperties.TurnAroundTime.ToString());             //TAT
                // Power and gain are read only from LPT properties; other types get three blanks,
                // so the Comments column keeps its position.
                LPTBeaconProperties lptProperties = beaconProperties as LPTBeaconProperties;
                if (lptProperties != null)
                {
                    int power = lptProperties.GetRangePowerFromEnum(beaconProperties.BeaconRangingPower);
                    // int.MinValue is treated as a power that could not be resolved, and it is
                    // exported as an empty field rather than as the number.
                    if (power != int.MinValue)
                    {
                        fields.Add(power.ToString());                           //Power
                    }
                    else
                    {
                        fields.Add(string.Empty);
                    }

                    string sPowerDescription = beaconProperties.BeaconRangingPower.GetDescriptionAttributeFromEnumValue();
                    fields.Add(sPowerDescription);                              //Power Description
                    string sGain = beaconProperties.BeaconReceiveGain.GetDescriptionAttributeFromEnumValue();
                    fields.Add(sGain);                                          //Gain
                }
                else
                {
                    fields.Add(string.Empty);       // Power
                    fields.Add(string.Empty);       // Power Description
                    fields.Add(string.Empty);       // Gain
                }
                // The comment field is always last, which is why IsRowEmpty ignores the final
                // entry.
                fields.Add(sCommentField);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Check if all the data fields are empty strings
        /// </summary>
        /// <param name="dataFields"></param>
        /// <returns></returns>
        private static bool IsRowEmpty(List<string> dataFields)
        {
            // A row counts as empty when every field except the last is an empty string; a null
            // entry counts as non-empty because it is compared with "" by value.
            bool bIsRowEmpty = true;
            // The bound Count-1 skips the final field, so a row holding only the export timestamp
            // in the Comments column still counts as empty; an empty list also returns true.
            for (int i = 0; i < dataFields.Count-1; i++)
            {
                if(dataFields[i] != "")
                {
                    bIsRowEmpty = false;
                    break;
                }
            }
            return bIsRowEmpty;
        }

        /// <summary>
        /// Joins fields with commas, quoting any field that contains a quote or a comma; a field
        /// holding only a line break is not quoted.
        /// </summary>
        public static string CreateRowFromFields(List<string> fields)
        {
            StringBuilder builder = new StringBuilder();
            bool first = true;
            foreach (string field in fields)
            {
                try
                {
                    if (first == false)
                    {
                        builder.Append(',');
                    }

                    // Escape quote chars
                    if (field != null && field.IndexOfAny(new char[] { '"', ',' }) != -1)
                    {
                        // A field is wrapped in quotes with each inner quote doubled: a"b,c
                        // becomes "a""b,c".
                        builder.AppendFormat("\"{0}\"", field.Replace("\"", "\"\""));
                    }
                    else
                    {
                        // A null field appends nothing, so it comes out as an empty column between
                        // its commas.
                        builder.Append(field);
                    }

                    first = false;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns "" when the type is Unknown, when it has no name, or when reading the properties
        /// throws; otherwise it returns the name, the voltage and the remaining percent.
        /// </summary>
        private static string GetBatteryString(BeaconProperties beaconProperties)
        {
            string sBattery = "";
            try
            {
                if (beaconProperties.BatteryType != Battery_Type.Unknown)   //Only if Battery type known to us
                {
                    string sBatteryName = beaconProperties.BatteryType.GetBatteryType();
                    if (!string.IsNullOrEmpty(sBatteryName))
                    {
                        // For example, a battery named N at 3.5 volts with 97.3 percent remaining
                        // gives "N;3.5V/97.3%".
                        sBattery += string.Format("{0};{1:F1}V/{2:F1}%", sBatteryName, beaconProperties.BatteryVoltage, beaconProperties.GetBatteryLifeRemainingAsPercent());
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return sBattery;
        }
        /// <summary>
        /// Joins each sensor's text with commas; the result usually contains commas, so
        /// CreateRowFromFields quotes it. A null list throws inside the try and returns "".
        /// </summary>
        private static string GetSensorString(List<SensorData> sensors)
        {
            string sSensorString = string.Empty;
            try
            {
                foreach (var sensorData in sensors)
                {
                    // A comma goes in only when text already exists and the current sensor's text
                    // is non-empty: texts "", "A", "", "B" give "A,B".
                    if (!string.IsNullOrEmpty(sSensorString) && !string.IsNullOrEmpty(sensorData.ToString()))
                    {
                        sSensorString += ",";
                    }
                    sSensorString += sensorData.ToString();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return sSensorString;
        }

        /// <summary>
        /// Public, so the header can be built without an instance; its 30 names set the column
        /// order the row builders must follow.
        /// </summary>
        public static List<string> GenerateHeaderFields()
        {
            List<string> headerList = new List<string>(50);
            try
            {
                headerList.Add("Location Name");
                headerList.Add("EPSG Code");
                headerList.Add("Geodetic latitude");
                headerList.Add("Geodetic longitude");
                headerList.Add("Depth");
                headerList.Add("Calibration Status");
                headerList.Add("Error Ellipse Major");
                headerList.Add("Error Ellipse Minor");
                headerList.Add("Error Ellipse Theta");
                headerList.Add("Depth Error");

                headerList.Add("Beacon Type");
                headerList.Add("Beacon Name Prefix");
                headerList.Add("Beacon Address");
                headerList.Add("Serial Number");
                headerList.Add("Firmware Version");
                headerList.Add("HWUID");
                headerList.Add("Sensors");
                headerList.Add("Battery");
                headerList.Add("Battery Last Update");
                headerList.Add("Transducer");

                headerList.Add("Frequency Band");
                headerList.Add("Interrogate SignalType");
                headerList.Add("Int Channel");
                headerList.Add("Reply SignalType");
                headerList.Add("Reply Channel");
                headerList.Add("TAT");
                headerList.Add("Power");
                headerList.Add("Power Description");
                headerList.Add("Gain");

                headerList.Add("Comments");
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return headerList;
        }

        /// <summary>
        /// Looks up the device again by the row's ID; a non-beacon device, a null result or any
        /// exception yields false, so the beacon is treated as not type 4.
        /// </summary>
        private bool IsType4Beacon(DataRowState drs)
        {
            bool bIsType4 = false;
            try
            {
                BeaconDeviceUID selectedItemUID = new BeaconDeviceUID(drs.ID);
                var beacon = m_iDeviceProvider.GetDevice(selectedItemUID) as Ixmebex.DeviceManager.BeaconInterface.IBeacon;
                if (beacon != null)
                {
                    if (beacon.IsType4Beacon()) { bIsType4 = true; }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bIsType4;
        }

        /// <summary>
        /// Sets the first flag if any row is type 4 and the second if any is not; a null or empty
        /// list leaves both false, and a mixed selection sets both.
        /// </summary>
        public void CheckBeaconTypesSuitabilityForExport(List<DataRowState> selectedRows, out bool bContainsType4, out bool bContainsNonType4)
        {
            bContainsType4 = false;
            bContainsNonType4 = false;
            try
            {
                if (selectedRows != null)
                {
                    foreach (var drs in selectedRows)
                    {
                        if (IsType4Beacon(drs)) { bContainsType4 = true; }
                        else { bContainsNonType4 = true; }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Builds a reference frame UID from the same row ID and returns the frame's name, or an
        /// empty string when no frame is found or the lookup throws.
        /// </summary>
        private string GetBeaconName(DataRowState drs)
        {
            string sBeaconName = string.Empty;
            try
            {
                ReferenceFrameUID selectedItemUID = new ReferenceFrameUID(drs.ID);
                IReferenceFrame iRF = m_iReferenceFrameManager.GetReferenceFrame(selectedItemUID);

                if (iRF != null)
                {
                    sBeaconName = iRF.GetName();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return sBeaconName;
        }

        /// <summary>
        /// Concatenates the names of the non-type-4 rows, each followed by a space, giving for
        /// example "A B "; a row without a frame adds just a space, and no such rows give "".
        /// </summary>
        public string GetNon6GBeaconNames(List<DataRowState> selectedRows)
        {
            string sBeaconName = string.Empty;
            try
            {
                if (selectedRows != null)
                {
                    foreach (var drs in selectedRows)
                    {
                        if (!IsType4Beacon(drs))
                        {
                            sBeaconName += GetBeaconName(drs) + " ";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return sBeaconName;
        }
    }
}
