/*
 * Reads a comma-separated file with a header row, turns each row into beacon settings plus
 * optional position data, and applies them to the devices in the job. ImportBeaconsFromCsv drives
 * the flow: ReadCsvFileIntoDictionaries produces one column-name-to-value dictionary per row, and
 * ParseData converts these into two maps. One map is keyed by address plus frequency band and the
 * other by address alone. ImportRecords then updates existing beacons if the user agrees, creates
 * new ones up to the product limit, and passes the UIDs of both to one of the two location
 * updaters. Errors from any stage are collected as "[Line n] : reason" strings, written to a text
 * file next to the input and shown in a ReportErrorsForm.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleCsvReader;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Tracking;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Holds only the three injected services; every import call builds its own dictionaries and
    /// lists, so nothing carries over from one import to the next.
    /// </summary>
    public class CsvImport
    {
        // Interfaces required to perform imports.
        private IDeviceProvider m_iDeviceProvider;
        private readonly IReferenceFrameManager m_iReferenceFrameManager;
        private readonly IGeodesyManager m_iGeodesyManager;

        public CsvImport(IDeviceProvider iDeviceProvider, IReferenceFrameManager iReferenceFrameManager, IGeodesyManager iGeodesyManager)
        {
            m_iDeviceProvider = iDeviceProvider;
            m_iReferenceFrameManager = iReferenceFrameManager;
            m_iGeodesyManager = iGeodesyManager;
        }

        /// <summary>
        /// This method extracts the beacon data/settings from a csv file and imports the data (for both 
        /// new and existing beacons). 
        /// The method is also responsible for reporting errors to the user if any need to be reported.
        /// </summary>
        /// <param name="sFilePath">The path of the CSV file to import.</param>
        public void ImportBeaconsFromCsv(string sFilePath)
        {
            // Collects reading errors first; parsing runs only if reading produced none, so the
            // user never sees a mix of field-count errors and value errors from one run.
            List<string> allErrors = new List<string>();

            // Extract all the rows from the CSV file as a list of dictionaries.
            // Each dictionary contains all the field data for a single beacon.
            List<Dictionary<string, string>> allBeaconInfoDictionaries =
                ReadCsvFileIntoDictionaries(sFilePath, out var errors);
            allErrors.AddRange(errors);

            // A missing file, a duplicate header name or any other exception inside the reader is
            // swallowed there, giving an empty list with no errors, so that case lands in the "no
            // valid data" branch below.
            if (allErrors.Count == 0)
            {
                //If no errors were reported whilst reading the file, try parsing the data.
                if (allBeaconInfoDictionaries.Count < 1)
                {
                    // Only a true result returns. Any other result falls through to parse an empty
                    // list, which yields no errors and an import of nothing.
                    if (WpfMessage.ShowDialog("The CSV file does not have any valid data.", WpfMessageBoxStyle.OK) == true)
                    {
                        // return if the user does not require further help.
                        return;
                    }
                }
                // ParseData replaces the list rather than appending to it, which is safe because
                // this branch is reached only when reading produced no errors.
                allErrors = ParseData(allBeaconInfoDictionaries, out var beaconImportDataDict, out var locationImportDataDict);
                if (allErrors.Count == 0)
                {
                    //No errors were reported when parsing the data, so import it.
                    ImportRecords(beaconImportDataDict, locationImportDataDict);
                }
            }
            else
            {
                // Use the error messages from reading the file
                allErrors = errors;
            }

            // Errors from reading or parsing both end up here; errors from the import step itself
            // are swallowed inside the helpers and never reach this list.
            if (allErrors.Count > 0)
            {
                // If any errors were discovered during the import, report them to the user.
                string sFileToSave = Path.GetDirectoryName(sFilePath);
                // The name is taken from the same path as the directory, so the report always sits
                // beside the imported file.
                string csvFileName = Path.GetFileName(sFilePath);

                // replace '.' in file name with '_'
                csvFileName = csvFileName.Replace('.', '_');

                // Example: "C:\data\beacons.csv" gives directory "C:\data" and name "beacons_csv",
                // so the report path is "C:\data\beacons_csv__ImportErrors.txt".
                string sError = sFileToSave + "\\" + csvFileName + "__ImportErrors.txt";

                // Try to delete any previous copies of the errors file.
                try
                {
                    // The old report is deleted so that AppendAllLines starts a fresh file instead
                    // of adding to the previous run's errors. A failure to write is ignored, and
                    // the form below is still shown with the same path.
                    if (File.Exists(sError))
                    {
                        File.Delete(sError);
                    }

                    File.AppendAllLines(sError, allErrors);
                }
                catch (Exception )
                {
                }

                ReportErrorsForm reportErrorsForm = new ReportErrorsForm("Errors were detected during CSV import. Details can be viewed by clicking the link below:", sError);
                reportErrorsForm.ShowDialog();
            }
        }

        /// <summary>
        /// This method asks the user if beacon data/settings should be imported, for beacons that already exist in the job.
        /// </summary>
        /// <param name="addresses">A list of the addresses (and frequencies) of the beacons that have already been added to the job.</param>
        /// <returns>True if the import of new settings should go ahead, False otherwise.</returns>
        private bool AskUserIfOKToUpdateExistingBeacons(List<string> addresses)
        {
            // Defaults to false so that any dialog result other than true (OK) keeps the existing
            // settings.
            bool bUpdateBeacons = false;

            string sAddresses = string.Empty;
            // Builds a space-separated list such as "12 14 B " from the address-and-band keys, so
            // the message names exactly the beacons that would be overwritten.
            foreach (string sAddress in addresses)
            {
                sAddresses += sAddress + " ";
            }

            string message = "Beacons: " + sAddresses + " already exist in the job.\r\n\r\nPress OK to import new settings or Cancel to keep existing settings.";

            // Ask the user what to do
            if (WpfMessage.ShowDialog(message, WpfMessageBoxStyle.OKCancel) == true)
            {
                bUpdateBeacons = true;
            }
            return bUpdateBeacons;
        }

        /// <summary>
        /// This method returns a list of addresses (and frequencies) of the beacons that are to be imported that already exist in the job.
        /// </summary>
        /// <param name="beaconData">A dictionary with the address of a beacon as the key and the CSV import data as the value.</param>
        /// <returns>A list of beacons that already exist in the job.</returns>
        private List<string> AddressesOfImportBeaconThatAlreadyExist(Dictionary<string, BeaconImportData> beaconData)
        {
            // Returns the keys as they appear in the import map, so the result can be compared
            // directly with the keys that CreateBeaconsIfNotExists builds.
            List<string> existingBeaconAddresses = new List<string>();

            try
            {
                // Go through all the existing beacons looking for any address in the given beacon data (from the import)
                List<IDevice> beacons = m_iDeviceProvider.GetDevicesByType(typeof(BeaconDeviceUID));
                // If there are no beacon devices, or an exception is thrown, the list is empty or
                // partial, so the matching rows are later treated as new beacons.
                if (beacons != null)
                {
                    foreach (IDevice device in beacons)
                    {
                        BeaconProperties props = device.GetPropertiesCopy() as BeaconProperties;
                        if (props != null)
                        {
                            string sFreqBand = string.Empty;
                            // The key format must match ParseData exactly: the address alone for
                            // NM_LF, otherwise the address, a space and the band. For example,
                            // address 12 gives "12" in NM_LF and "12 B" in some other band B.
                            if (props.FrequencyBand != Frequency_Band.MF)
                            {
                                sFreqBand = " " + props.FrequencyBand;
                            }
                            string sAddress = props.Address + sFreqBand;

                            // A beacon with the same address in a different band produces a
                            // different key, so it is not treated as already existing.
                            if (beaconData.ContainsKey(sAddress))
                            {
                                existingBeaconAddresses.Add(sAddress);
                            }
                        }
                    }
                }
            }
            catch (Exception )
            {
            }

            return existingBeaconAddresses;
        }

        /// <summary>
        /// This method finds any existing beacons that are to be updated with setting from the beacon data.
        /// </summary>
        /// <param name="beaconData">A dictionary with the address of a beacon as the key and the CSV import data as the value.</param>
        /// <returns>A list of UIDs for existing beacons that will be updated with the data in the beaconData dictionary.</returns>
        private List<ReferenceFrameUID> GetExistingBeaconUids(Dictionary<string, BeaconImportData> beaconData)
        {
            // Scans the devices again with the same key rule as
            // AddressesOfImportBeaconThatAlreadyExist, but collects the device UIDs that
            // UpdateBeaconSettingsData and the location updaters need.
            List<ReferenceFrameUID> existingBeaconUIDs = new List<ReferenceFrameUID>();

            // Go through all the existing beacons looking for the address in the given beacon data (from the import)
            try
            {
                List<IDevice> beacons = m_iDeviceProvider.GetDevicesByType(typeof(BeaconDeviceUID));
                if (beacons != null)
                {
                    foreach (IDevice device in beacons)
                    {
                        BeaconProperties props = device.GetPropertiesCopy() as BeaconProperties;
                        if (props != null)
                        {
                            string sFreqBand = string.Empty;
                            if (props.FrequencyBand != Frequency_Band.MF)
                            {
                                sFreqBand = " " + props.FrequencyBand;
                            }
                            string sAddress = props.Address + sFreqBand;

                            if (beaconData.ContainsKey(sAddress))
                            {
                                // Add the uid of the existing beacon that already exists.
                                existingBeaconUIDs.Add(device.UID as ReferenceFrameUID);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return existingBeaconUIDs;
        }

        /// <summary>
        /// This method imports the given CSV beacon data/settings. It populates the location data if present and applies
        /// to beacons that are new or exist in the current job.
        /// </summary>
        /// <param name="beaconImportDataDict">A dictionary with the address of a beacon as the key and the CSV import data 
        ///                                    as the value.</param>
        /// <param name="locationImportDataDict">A dictionary with the address of a beacon as the key and the location data 
        ///                                    as the value.</param>
        private void ImportRecords(Dictionary<string, BeaconImportData> beaconImportDataDict, Dictionary<string, LocationImportData> locationImportDataDict)
        {
            // Gathers the UIDs of every beacon touched by this import, both updated and newly
            // created; only these beacons receive location data.
            List<ReferenceFrameUID> allBeaconUIDs = new List<ReferenceFrameUID>();

            // Find any existing beacons and then ask if they should be updated.
            var existingBeaconAddresses = AddressesOfImportBeaconThatAlreadyExist(beaconImportDataDict);
            // The existing addresses are passed to CreateBeaconsIfNotExists even when the user
            // cancels the update. Beacons already in the job are therefore never created twice; a
            // cancel just leaves their settings unchanged.
            if (existingBeaconAddresses.Count > 0)
            {
                if (AskUserIfOKToUpdateExistingBeacons(existingBeaconAddresses))
                {
                    List<ReferenceFrameUID> existingBeaconUIDs = GetExistingBeaconUids(beaconImportDataDict);
                    if (existingBeaconUIDs.Count > 0)
                    {
                        UpdateBeaconSettingsData(beaconImportDataDict, existingBeaconUIDs);
                        allBeaconUIDs.AddRange(existingBeaconUIDs);
                    }
                }
            }

            // Create beacon devices for any that do not already exist.
            List<BeaconImportData> allBeaconImportData = beaconImportDataDict.Values.ToList();

            // Returns null when the user declines the beacon-limit dialog or no reference frame
            // manager is set. In that case only the updated existing beacons, if any, get
            // positions.
            var newBeaconUids = CreateBeaconsIfNotExists(allBeaconImportData, existingBeaconAddresses);
            if (newBeaconUids != null)
            {
                allBeaconUIDs.AddRange(newBeaconUids);
            }

            // Use the location data to populate beacon locations.
            if (locationImportDataDict.Count > 0)
            {
                // The first entry's EPSG code picks the conversion for every beacon in the file,
                // with 4326 meaning latitude and longitude. Rows whose EPSG code failed validation
                // were never added to this map.
                if (locationImportDataDict.ToArray()[0].Value.EPSGCode == 4326)
                {
                    // Data was recorded in Lat/Long rather than UTM.
                    UpdateGeographicLocationData(locationImportDataDict, allBeaconUIDs);
                }
                else
                {
                    // Assume UTM projection
                    UpdateProjectedLocationData(locationImportDataDict, allBeaconUIDs);
                }
            }
        }

        /// <summary>
        /// This method takes data as a list of dictionaries and parses it into beacon import data and location data.
        /// </summary>
        /// <param name="allBeaconInfoDictionaries">A list containing the data obtained from the original CSV File.</param>
        /// <param name="beaconImportDataDict">A resulting dictionary with the address of a beacon as the key and the data
        ///                                    as the value. The data is in a format that makes it easy to use when 
        ///                                    creating or updating beacons and will exclude location data.</param>
        /// <param name="locationImportDataDict">A dictionary with the address of a beacon as the key and the data 
        ///                                    as the value. The contains the location data if any has been supplied.</param>
        /// <returns>A list of the errors found while parsing the data.</returns>
        private List<string> ParseData(List<Dictionary<string, string>> allBeaconInfoDictionaries, out Dictionary<string, BeaconImportData> beaconImportDataDict, out Dictionary<string, LocationImportData> locationImportDataDict)
        {
            List<string> allErrors = new List<string>();
            beaconImportDataDict = new Dictionary<string, BeaconImportData>();
            locationImportDataDict = new Dictionary<string, LocationImportData>();

            try
            {
                for (var recordNumberIndex = 0; recordNumberIndex < allBeaconInfoDictionaries.Count; recordNumberIndex++)
                {
                    int recordNumber = recordNumberIndex + 2;
                    var dictionary = allBeaconInfoDictionaries[recordNumberIndex];
                    // UpdateFromDictionary reports failures through the result's reasons instead
                    // of throwing, so every row is checked and all bad rows are reported together.
                    var result = dictionary.UpdateFromDictionary(out var importData);
                    if (result.Success)
                    {
                        string sFreqBand = string.Empty;
                        if (importData.FreqBand != Frequency_Band.MF)
                        {
                            sFreqBand = " " + importData.FreqBand;
                        }

                        // Dictionary.Add throws on a duplicate address-and-band key. The catch
                        // below swallows it, which ends parsing at that row and returns only the
                        // errors found so far.
                        beaconImportDataDict.Add(importData.Address + sFreqBand, importData);

                        // Position data is optional per row: it is parsed only when an "EPSG Code"
                        // column exists and has a value. A row with bad position data still keeps
                        // its beacon settings in the first map.
                        if (IsLocationDataPresent(dictionary))
                        {
                            result = UpdateLocationInfoFromDictionary(dictionary, out var locationData);
                            if (result.Success)
                            {
                                // Keyed by address alone, without the band; the location updaters
                                // look up entries with props.Address.ToString() to match.
                                locationImportDataDict.Add(importData.Address.ToString(), locationData);
                            }
                            else
                            {
                                allErrors.AddRange(FormatImportErrors(recordNumber, result));
                            }
                        }
                    }
                    else
                    {
                        allErrors.AddRange(FormatImportErrors(recordNumber, result));
                    }
                }
            }
            catch (Exception)
            {
            }

            return allErrors;
        }

        /// <summary>
        /// This method takes a single result from the import operation and parses the messages into a list, suitable for displaying.
        /// </summary>
        /// <param name="lineNumber">The line number in the CSV file.</param>
        /// <param name="info">The result of the import of that line.</param>
        /// <returns>A list of formatted error messages.</returns>
        private List<string> FormatImportErrors(int lineNumber, ResultInfo info)
        {
            List<string> errors = new List<string>();
            foreach (string sReason in info.Reasons)
            {
                errors.Add(string.Format("[Line {0}] : ", lineNumber) + sReason);
            }
            return errors;
        }

        /// <summary>
        /// This method will create any new beacons in the job.
        /// </summary>
        /// <param name="data">The import data of all beacons.</param>
        /// <param name="existing">The addresses (and frequencies) of beacons that already exist in the job.</param>
        /// <returns>A list of UIDs of new beacons that have been added to the job.</returns>
        private List<ReferenceFrameUID> CreateBeaconsIfNotExists(List<BeaconImportData> data, List<string> existing)
        {
            List<ReferenceFrameUID> uids = null;
            List<DiscoveredBeacon> discoveredBeacons = new List<DiscoveredBeacon>();

            // Counts the beacons already in the job before anything is added. If GetDevicesByType
            // returns null this is null, the lifted sum below is null, and the comparison fails,
            // so every new beacon counts as over the limit.
            int? beaconCount = m_iDeviceProvider.GetDevicesByType(typeof(BeaconDeviceUID))?.Count;
            bool overLimitRecord = false;
            int limitCount = 0;

            if (data != null)
            {
                foreach (var importData in data)
                {
                    // Check if the beacon already exists
                    string sFreqBand = string.Empty;
                    if (importData.FreqBand != Frequency_Band.MF)
                    {
                        sFreqBand = " " + importData.FreqBand;
                    }
                    int address = importData.Address;
                    string sAddress = address + sFreqBand;
                    // Rows whose key the user was asked about are skipped, whatever the user
                    // answered, so only addresses missing from the job create devices.
                    if (!existing.Contains(sAddress))
                    {
                        // The counter is raised for every new row, including rows already over the
                        // limit. Once the total passes the limit, all later rows are rejected too.
                        limitCount++;
                        // Create a 'discovered beacon' that can be imported
                        DiscoveredBeacon importBeacon = new DiscoveredBeacon();

                        importBeacon.BeaconPrefixName = importData.BeaconPrefixName;
                        importBeacon.Address = importData.Address;
                        importBeacon.UID = importData.UID;
                        importBeacon.BeaconType = importData.BeaconType;
                        importBeacon.SensorsFitted = importData.SensorsFitted;
                        importBeacon.State = DiscoveredBeaconState.New;
                        importBeacon.ImportAsDefaultBeacon = true;
                        importBeacon.Supported = DiscoveredBeaconSupported.Supported;

                        importBeacon.TurnAroundTimeMS = importData.TurnAroundTimeMS;

                        // Recalculate Channels based off the frequency as Channels may have changed
                        importBeacon.FrequencyBand = importData.FreqBand;

                        importBeacon.InterrogateSignalType = importData.InterrogateSignalType;
                        // For new beacons, both channels are worked out from the address and band
                        // instead of being taken from the file; UpdateBeaconSettingsData instead
                        // copies the imported channel values.
                        IChannel interrogateChannel = FrequencyChart.GetIndividualInterrogateChannelForAddress(importData.Address, importData.FreqBand);
                        importBeacon.InterrogateChannel = interrogateChannel;
                        importBeacon.ReplySignalType = importData.ReplySignalType;
                        IChannel replyChannel = FrequencyChart.GetCommonReplyChannelForAddress(importData.Address, importData.FreqBand);
                        importBeacon.ReplyChannel = replyChannel;

                        importBeacon.TransducerType = importData.Transducer;
                        importBeacon.BeaconType = importData.BeaconType;
                        importBeacon.TurnAroundTimeMS = importData.TurnAroundTimeMS;
                        // A blank or missing firmware version is stored as "Unknown" rather than
                        // left empty; UpdateBeaconSettingsData uses the same rule.
                        if (!string.IsNullOrEmpty(importData.FirmwareVersion))
                        {
                            importBeacon.FirmwareVersion = importData.FirmwareVersion;
                        }
                        else
                        {
                            importBeacon.FirmwareVersion = "Unknown";
                        }


                        importBeacon.BatteryType = importData.BatteryType;
                        importBeacon.BatteryVoltage = importData.BatteryVoltage;
                        importBeacon.BatteryRemaining = importData.BatteryRemaining;

                        importBeacon.LastUpdate = new CommonTime(importData.BatteryLastUpdate);
                        if (importData.SensorsFitted != null)
                        {
                            importBeacon.SensorsFitted = importData.SensorsFitted;
                        }

                        // 'Discovered' beacons always have default activity time
                        importBeacon.ActivityTime = 8;

                        importBeacon.BeaconRangingPower = importData.BeaconRangingPower;
                        importBeacon.IsGainEnum = true;
                        importBeacon.Gain = (int) importData.GainLevel;
                        importBeacon.IsCsvImportData = true;

                        // Example: with 18 beacons in the job and a limit of 20, the first two new
                        // rows give 19 and 20 and are kept. The third gives 21, so it and every
                        // later row are dropped and the limit dialog is raised.
                        long? numBeacons = beaconCount + limitCount;

                        if (numBeacons <= ProductSettings.MaximumNumberOfBeaconsSupported())
                        {
                            discoveredBeacons.Add(importBeacon);
                        }
                        else
                        {
                            overLimitRecord = true;
                        }
                    }
                }

                bool bImportBeacons = true;
                if (overLimitRecord)
                {
                    // The message says how many beacons will actually be created, so OK imports
                    // only those within the limit and Cancel imports none of them.
                    var numberOfBeaconAdded = discoveredBeacons.Count > 0
                        ? $" Only {discoveredBeacons.Count} new beacons can be imported."
                        : " No new beacons can be imported.";
                    if (WpfMessage.ShowDialog(string.Format("Beacon limit of {0} has been reached.{1}", ProductSettings.MaximumNumberOfBeaconsSupported(), numberOfBeaconAdded), WpfMessageBoxStyle.OKCancel) != true)
                    {
                        bImportBeacons = false;
                    }
                }

                if (bImportBeacons)
                {
                    // Use the reference frame's CreateDiscoveredBeacons method which takes
                    // a list of discovered beacons (that can be created)
                    uids = m_iReferenceFrameManager?.CreateDiscoveredBeacons(discoveredBeacons, "");
                }
            }

            return uids;
        }

        /// <summary>
        /// This method will update the beacon settings for existing beacons.
        /// </summary>
        /// <param name="locationInfoDict">A dictionary with the address of a beacon as the key and the CSV import data as the value.</param>
        /// <param name="uids">The UIDs of the existing beacons to update.</param>
        private void UpdateBeaconSettingsData(Dictionary<string, BeaconImportData> locationInfoDict,
                                              List<ReferenceFrameUID> uids)
        {
            List<BeaconProperties> allProperties = new List<BeaconProperties>();
            try
            {
                foreach (var uid in uids)
                {
                    // Any exception in this loop, such as a device that cannot be found, is caught
                    // below and skips the batch update for every beacon, because the update is
                    // sent only after the loop.
                    IDevice device = m_iDeviceProvider.GetDevice(uid as DeviceUID);

                    // Only devices whose properties are LPTBeaconProperties are updated; other
                    // beacon types that matched by address are left unchanged.
                    LPTBeaconProperties props = device.GetPropertiesCopy() as LPTBeaconProperties;
                    if (props != null)
                    {
                        device.SetName(props.BeaconNamePrefix);

                        string sFreqBand = string.Empty;
                        if (props.FrequencyBand != Frequency_Band.MF)
                        {
                            sFreqBand = " " + props.FrequencyBand;
                        }

                        // The lookup key is built from the device's current band, before the
                        // imported band is copied onto the properties further down.
                        if (locationInfoDict.TryGetValue(props.Address + sFreqBand, out var updatedData))
                        {
                            props.TransducerType = updatedData.Transducer;
                            // Defaults for the new transducer are applied first so that the
                            // imported gain and ranging power written next overwrite them, not the
                            // other way round.
                            props.SetDefaultPowerAndGain(true, DeviceGeneration.Six, props.TransducerType);
                            props.BeaconReceiveGain = updatedData.GainLevel;
                            props.BeaconRangingPower = updatedData.BeaconRangingPower;

                            props.BatteryType = updatedData.BatteryType;
                            props.BatteryVoltage = updatedData.BatteryVoltage;
                            props.BatteryRemaining = updatedData.BatteryRemaining;
                            if (device is IBeacon intelliBeacon)
                            {
                                intelliBeacon.LastBatteryCheckTime = new CommonTime(updatedData.BatteryLastUpdate);
                            }
                            props.InterrogateChannel = updatedData.InterrogateChannel;
                            props.ReplyChannel = updatedData.ReplyChannel;

                            props.TurnAroundTime = updatedData.TurnAroundTimeMS;
                            if (updatedData.SensorsFitted != null)
                            {
                                props.Sensors = updatedData.SensorsFitted;
                            }

                            if (!string.IsNullOrEmpty(updatedData.FirmwareVersion))
                            {
                                props.FirmwareVersion = updatedData.FirmwareVersion;
                            }
                            else
                            {
                                props.FirmwareVersion = "Unknown";
                            }
                            props.BeaconID = updatedData.UID;
                            // Uses the same fixed activity time that CreateBeaconsIfNotExists
                            // gives new beacons, so updated and created beacons end up alike.
                            props.ActivityTime = 8;
                            props.ForceSettings = true;

                            props.FrequencyBand = updatedData.FreqBand;
                            // Changes are made on a copy of the properties and collected here; the
                            // device does not see them until the single batch update below.
                            allProperties.Add(props);
                        }
                    }
                }

                if (allProperties.Count > 0)
                {
                    // One batched call pushes every changed property set together.
                    m_iDeviceProvider.GetPropertyController()
                                     .UpdateDeviceProperties(allProperties);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Places beacons from latitude, longitude and depth. It converts each position to UTM
        /// easting and northing, and the first converted beacon sets where the new array sits
        /// relative to the world.
        /// </summary>
        private void UpdateGeographicLocationData(Dictionary<string, LocationImportData> locationInfoDict, List<ReferenceFrameUID> uids)
        {
            try
            {
                // Setup an array to insert the new beacons into. While not necessary for calculations, it is easier for post processing analysis.
                ReferenceFrameUID newBeaconArray = m_iReferenceFrameManager.CreateArray();

                // Marks the first beacon whose conversion succeeds, not just the first in the
                // list, because only that beacon's position moves the array's parent.
                bool firstBeaconImported = true;
                if (locationInfoDict != null)
                {
                    foreach (var uid in uids)
                    {
                        // Get the device associated with the reference frame.
                        IDevice device = m_iDeviceProvider.GetDevice(uid as DeviceUID);

                        // Retrieve the beacon properties
                        BeaconProperties props = device.GetPropertiesCopy() as BeaconProperties;
                        if (props != null)
                        {
                            // Beacons with no position row are skipped here and keep their device
                            // name.
                            if (locationInfoDict.TryGetValue(props.Address.ToString(), out var locationData))
                            {
                                IReferenceFrame referenceFrame = m_iReferenceFrameManager.GetReferenceFrame(uid);
                                if (referenceFrame != null)
                                {
                                    // The state and the new parent are set before the UTM
                                    // conversion, so a beacon whose conversion fails still joins
                                    // the array without being given a position.
                                    referenceFrame.SetState(State.Active);
                                    referenceFrame.SetParentUID(newBeaconArray, false);
                                    double x = locationData.X;
                                    double y = locationData.Y;
                                    double z = locationData.Z;

                                    // Try to set the UTM Zone if not already set
                                    if (string.IsNullOrEmpty(m_iGeodesyManager.CurrentUTMZone))
                                    {
                                        LatLongObs observation =
                                            new LatLongObs(new LatLongObsUID(), null, null, null, InstrumentTime.MinValue,
                                                                x, true, y, true, -z, true);

                                        string utmZone = m_iGeodesyManager.GetUTMZone(observation);
                                        double convergence = m_iGeodesyManager.CalculateConvergence(observation, utmZone);
                                        m_iGeodesyManager.SetUTMZoneAndConvergence(utmZone, convergence);
                                    }

                                    double northing = 0;
                                    double easting = 0;
                                    if (m_iGeodesyManager.ConvertLatLongToUTMUsingCurrentUTMZone(x, y, out northing, out easting))
                                    {
                                        if (firstBeaconImported)
                                        {
                                            firstBeaconImported = false;

                                            // Make sure the top level parent is the world

                                            if (!(m_iReferenceFrameManager.GetTopLevelParent(newBeaconArray) is WorldReferenceFrameUID))
                                            {
                                                // Move the new array to the world
                                                ReferenceFrameUID parentUID = m_iReferenceFrameManager.GetReferenceFrame(newBeaconArray).GetParentUID();
                                                IReferenceFrame parent = m_iReferenceFrameManager.GetReferenceFrame(parentUID);
                                                parent.SetParentUID(WorldReferenceFrameUID.WorldUID, true);
                                                // Use the location of the first device so the device will be at zero
                                                // relative to the first device in the list.
                                                parent.SetDistanceFromParent(easting, northing, 0);
                                            }
                                        }

                                        referenceFrame.Data.BeaconCalibrationState = BeaconCalibrationState.ProvisionalPosition;
                                        // Each beacon is placed relative to the world, whatever
                                        // its parents are, with easting and northing followed by
                                        // the negated depth.
                                        referenceFrame.SetDistanceFromGivenReferenceFrame(WorldReferenceFrameUID.WorldUID, easting, northing, -z);

                                        // Set the calibration status so the beacon retains calibration status
                                        // if the user imports previously 'calibrated' beacons.
                                        referenceFrame.Data.BeaconCalibrationState = locationData.CalibrationState;
                                    }
                                }
                                device.SetName(locationData.Location);
                            }

                        }
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does the same placement as UpdateGeographicLocationData but with coordinates that are
        /// already UTM. No conversion or zone setup is needed; only the axis order changes.
        /// </summary>
        private void UpdateProjectedLocationData(Dictionary<string, LocationImportData> locationInfoDict, List<ReferenceFrameUID> uids)
        {
            try
            {
                // Setup an array to insert the new beacons into. While not necessary for calculations, it is easier for post processing analysis.
                ReferenceFrameUID newBeaconArray = m_iReferenceFrameManager.CreateArray();

                bool firstBeaconImported = true;
                if (locationInfoDict != null)
                {
                    foreach (var uid in uids)
                    {
                        // Get the device associated with the reference frame.
                        IDevice device = m_iDeviceProvider.GetDevice(uid as DeviceUID);
                        // Retrieve the beacon properties
                        BeaconProperties props = device.GetPropertiesCopy() as BeaconProperties;
                        if (props != null)
                        {
                            if (locationInfoDict.TryGetValue(props.Address.ToString(), out var locationData))
                            {
                                IReferenceFrame referenceFrame = m_iReferenceFrameManager.GetReferenceFrame(uid);
                                if (referenceFrame != null)
                                {
                                    referenceFrame.SetState(State.Active);
                                    referenceFrame.SetParentUID(newBeaconArray, false);
                                    // Here X holds northing and Y easting, as read by
                                    // UpdateLocationInfoFromDictionary. Passing (y, x) therefore
                                    // gives the same easting-then-northing order as the geographic
                                    // path.
                                    double x = locationData.X;
                                    double y = locationData.Y;
                                    double z = locationData.Z;

                                    if (firstBeaconImported)
                                    {
                                        firstBeaconImported = false;

                                        // Make sure the top level parent is the world
                                        if (!(m_iReferenceFrameManager.GetTopLevelParent(newBeaconArray) is WorldReferenceFrameUID))
                                        {
                                            // Move the new array to the world
                                            ReferenceFrameUID parentUID = m_iReferenceFrameManager.GetReferenceFrame(newBeaconArray).GetParentUID();
                                            IReferenceFrame parent = m_iReferenceFrameManager.GetReferenceFrame(parentUID);
                                            parent.SetParentUID(WorldReferenceFrameUID.WorldUID, true);
                                            // Use the location of the first device so the device will be at zero
                                            // relative to the first device in the list.
                                            parent.SetDistanceFromParent(y, x, 0);
                                        }
                                    }

                                    referenceFrame.Data.BeaconCalibrationState = BeaconCalibrationState.ProvisionalPosition;
                                    referenceFrame.SetDistanceFromGivenReferenceFrame(WorldReferenceFrameUID.WorldUID, y, x, -z);

                                    referenceFrame.Data.BeaconCalibrationState = locationData.CalibrationState;
                                }
                                device.SetName(locationData.Location);
                            }
                        }
                    }
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method checks if the given EPSG code is consistent with the selected UTM zone.
        /// </summary>
        /// <param name="nEpsgCode">The EPSG code to check.</param>
        /// <returns>True if the EPSG code is consistent with the current UTM zone, False otherwise.</returns>
        public bool IsEpsgCodeValidForCurrentUTMzone(int nEpsgCode)
        {
            bool bValid = false;
            try
            {
                // check EPSG code is consistent with zone
                // so latlong is always fine
                if (nEpsgCode != 4326)
                {
                    beaconImportExtensions.SplitZone(m_iGeodesyManager.CurrentUTMZone, out var nCurrentZone, out var cHemisphere);
                    // Compares only the first character of the hemisphere text with "N"; anything
                    // else is taken as southern.
                    bool bIsCurrentZoneNorthHemisphere = string.CompareOrdinal(cHemisphere, 0, "N", 0, 1) == 0;

                    // Is the given epsg code consistent with the current zone & hemisphere.
                    GetUTMProjectedCoordinateReferenceSystemZoneAndHemisphere(nEpsgCode, out int nZone, out bool bNorthHemisphere);
                    bValid = (bIsCurrentZoneNorthHemisphere == bNorthHemisphere &&
                              nCurrentZone == nZone);
                }
                else
                {
                    bValid = true;
                }
            }
            catch (Exception)
            {
            }

            return bValid;
        }

        /// <summary>
        /// This method returns the UTM projected coordinate reference system zone and hemisphere that matches the given ESPG code.
        ///
        /// NOTES:
        /// The following table shows the valid EPSG Code ranges.
        /// EPSG Code Specifiers     	Projected Coordinate Reference System
        ///	1.	32601-32660	            WGS 84 / UTM zone 1N to WGS 84 / UTM zone 60N
        ///	2.	32701-32760	            WGS 84 / UTM zone 1S to WGS 84 / UTM zone 60S
        /// </summary>
        /// <param name="nProjCRS">The projected coordinate reference system number that we want to find the
        ///                        zone and hemisphere for.</param>
        /// <param name="nZone">(Out) The corresponding UTM zone.</param>
        /// <param name="bNorthHemisphere">(Out) True if the zone is in the northern hemisphere,
        ///                                      False if the zone is in the southern hemisphere.
        /// </param>
        private static bool GetUTMProjectedCoordinateReferenceSystemZoneAndHemisphere(int nProjCRS, out int nZone, out bool bNorthHemisphere)
        {
            bool bValid = false;
            nZone = 0;
            bNorthHemisphere = false;

            // If in range northern hemisphere
            if (nProjCRS >= 32601 && nProjCRS <= 32660)
            {
                // Example: 32633 gives zone 33 north, and 32760 in the branch below gives zone 60
                // south.
                nZone = nProjCRS - 32601 + 1;
                bNorthHemisphere = true;
                bValid = true;
            }
            // If in range southern hemisphere
            else if (nProjCRS >= 32701 && nProjCRS <= 32760)
            {
                nZone = nProjCRS - 32701 + 1;
                bNorthHemisphere = false;
                bValid = true;
            }

            return bValid;
        }

        /// <summary>
        /// This method reads a csv file that has a header line and then for each subsequent line will
        /// extract the values for each column and create a dictionary where the key will be the name 
        /// of the column in the header and the value will be the value for that column.
        /// </summary>
        /// <param name="sFilePath">The path of the CSV file to read.</param>
        /// <param name="errors">(Out) The errors found while reading the file.</param>
        /// <returns>A dictionary of column name to value for each record.</returns>
        private static List<Dictionary<string, string>> ReadCsvFileIntoDictionaries(string sFilePath, out List<string> errors)
        {
            // One dictionary is produced per valid record; the capacity of 50 is only an initial
            // size hint.
            var recordsDict = new List<Dictionary<string, string>>(50);
            errors = new List<string>();

            try
            {
                List<string> headerList = null;
                List<List<string>> recordsList = new List<List<string>>();
                // FileMode.Open throws if the file is missing. The catch below then returns an
                // empty list with no errors, which the caller reports as a file with no valid
                // data.
                using (FileStream fileStream = new FileStream(sFilePath, FileMode.Open))
                {
                    using (TextReader streamReader = new StreamReader(fileStream))
                    {
                        var csvParser = new CsvParser(streamReader, ',');

                        // Read the first line as a header
                        headerList = csvParser.ReadLine().ToList();

                        // Read all records into a list
                        for (int recordNumber = 2; recordNumber < 9999; recordNumber++)
                        {
                            var recordLine = csvParser.ReadLine();
                            if (recordLine == null)
                            {
                                break;
                            }

                            List<string> recordLineList = recordLine.ToList();
                            if (headerList.Count == recordLineList.Count)
                            {
                                recordsList.Add(recordLineList);
                            }
                            else
                            {
                                errors.Add(string.Format("[Line {0}] : Record Field count ({1}) not same as Header Field count ({2}).", recordNumber, recordLineList.Count, headerList.Count));
                            }
                        }
                    }
                }

                // Any field-count error means no dictionaries are built at all, so a partly
                // malformed file imports nothing and only the field-count errors are reported.
                if (errors.Count == 0)
                {
                    // Build a list of key value pairs
                    foreach (var recordLine in recordsList)
                    {
                        var dict = new Dictionary<string, string>(50);
                        for (int index = 0; index < headerList.Count; index++)
                        {
                            string key = headerList[index];
                            string value = recordLine[index];
                            // Duplicate header names make Add throw, which the catch swallows,
                            // leaving only the dictionaries built so far and no error message.
                            dict.Add(key, value);
                        }

                        recordsDict.Add(dict);
                    }
                }
            }
            catch (Exception)
            {
            }

            return recordsDict;
        }


        /// <summary>
        /// This method checks if the given beacon information contains any location data.
        /// </summary>
        /// <param name="beaconInfo">The beacon information to check.</param>
        /// <returns>True if location data is present, False otherwise.</returns>
        public bool IsLocationDataPresent(Dictionary<string, string> beaconInfo)
        {
            // The column must exist and hold a non-empty value; a whitespace-only value still
            // counts as present and is then rejected by the EPSG parse.
            bool locationsPresent = (beaconInfo.ContainsKey("EPSG Code") && !string.IsNullOrEmpty(beaconInfo["EPSG Code"]));

            return locationsPresent;
        }

        /// <summary>
        /// This method returns the location information for a given beacon.
        /// </summary>
        /// <param name="beaconInfo">The beacon information containing the location data</param>
        /// <param name="locatonData">(Out) The location data for a given beacon.</param>
        /// <returns>The result of the import, holding the reasons for any failure.</returns>
        public ResultInfo UpdateLocationInfoFromDictionary(Dictionary<string, string> beaconInfo, out LocationImportData locatonData)
        {
            ResultInfo result = new ResultInfo();
            locatonData = new LocationImportData();
            try
            {
                int nEpsgCode;
                // A missing column and a value that is not an integer, such as "abc", both produce
                // the same "Missing EPSG Code." reason.
                if (beaconInfo.ContainsKey("EPSG Code") && int.TryParse(beaconInfo["EPSG Code"], out nEpsgCode))
                {
                    locatonData.EPSGCode = nEpsgCode;
                    if (nEpsgCode == 4326)
                    {
                        // Geographic lat/long
                        if (beaconInfo.ContainsKey("Geodetic latitude") && beaconInfo.ContainsKey("Geodetic longitude") && beaconInfo.ContainsKey("Depth"))
                        {
                            // All three values are tried even after one fails, so a single row can
                            // report several format errors together. Parsing uses the current
                            // culture's number format.
                            if (!double.TryParse(beaconInfo["Geodetic latitude"], out locatonData.X))
                            {
                                result.AddFailureReason("Geodetic latitude: " + beaconInfo["Geodetic latitude"] + " - wrong format.");
                            }
                            if (!double.TryParse(beaconInfo["Geodetic longitude"], out locatonData.Y))
                            {
                                result.AddFailureReason("Geodetic longitude: " + beaconInfo["Geodetic longitude"] + " - wrong format.");
                            }
                            if (!double.TryParse(beaconInfo["Depth"], out locatonData.Z))
                            {
                                result.AddFailureReason("Depth: " + beaconInfo["Depth"] + " - wrong format.");
                            }
                        }
                        else
                        {
                            result.AddFailureReason("Axis names do not match the current geodesy settings.");
                        }
                    }
                    else if (IsEpsgCodeValidForCurrentUTMzone(nEpsgCode))
                    {
                        // Projected
                        // Only data of type lat/long or easting/northing based on the UTM zone
                        // is supported, not some other CRS.
                        if (beaconInfo.ContainsKey("Easting") && beaconInfo.ContainsKey("Northing") && beaconInfo.ContainsKey("Depth"))
                        {
                            if (!double.TryParse(beaconInfo["Northing"], out locatonData.X))
                            {
                                result.AddFailureReason("Northing: " + beaconInfo["Northing"] + " - wrong format.");
                            }
                            if (!double.TryParse(beaconInfo["Easting"], out locatonData.Y))
                            {
                                result.AddFailureReason("Easting: " + beaconInfo["Easting"] + " - wrong format.");
                            }
                            if (!double.TryParse(beaconInfo["Depth"], out locatonData.Z))
                            {
                                result.AddFailureReason("Depth: " + beaconInfo["Depth"] + " - wrong format.");
                            }
                        }
                        else
                        {
                            result.AddFailureReason("Axis names do not match the current geodesy settings.");
                        }
                    }
                    else
                    {
                        result.AddFailureReason(string.Format("EPSG code ({0}) invalid for the currently selected UTM zone.", nEpsgCode));
                    }

                    // None of the tests above failed, add all extra info
                    if (result.Success)
                    {
                        if (beaconInfo.ContainsKey("Location Name"))
                        {
                            locatonData.Location = beaconInfo["Location Name"];
                        }
                        if (beaconInfo.ContainsKey("Calibration Status"))
                        {
                            // The match is exact and case-sensitive: "calibrated" or an empty
                            // value becomes Moved. A missing column leaves CalibrationState at
                            // LocationImportData's default.
                            if (beaconInfo["Calibration Status"] == "Calibrated")
                            {
                                locatonData.CalibrationState = BeaconCalibrationState.Calibrated;
                            }
                            else
                            {
                                // Treat all others as mobile
                                locatonData.CalibrationState = BeaconCalibrationState.ProvisionalPosition;
                            }
                        }
                    }
                }
                else
                {
                    result.AddFailureReason("Missing EPSG Code.");
                }
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}
