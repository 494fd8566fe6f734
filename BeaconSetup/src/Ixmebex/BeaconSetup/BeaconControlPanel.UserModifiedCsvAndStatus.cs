/*
 * Keeps the beacon grid's cells in step with each beacon's applied settings, runs CSV export and
 * import of beacon lists through file-browse dialogs, and turns device events into grid updates.
 * UpdateBeaconUserModifiedState decides, per beacon, which Main and Advanced tab cells are shown
 * and which carry the user-modified mark, then recolours the tabs. SetClearUserModified applies
 * the mark itself. The two button handlers build a CsvExport or CsvImport over the shared device,
 * reference-frame, geodesy and time services, once the user has picked a file. The status and
 * observation handlers receive batches of event arguments and queue one dispatcher call per item
 * at Render priority, so every cell write happens on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ixmebex.BeaconSetup;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;
using System.Linq;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Devices;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.NReferenceFrame;
using System.Collections.Concurrent;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Time;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for BeaconControlPanel.xaml
    /// </summary>
    public partial class BeaconControlPanel : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Brings the channel, power and gain cells of one beacon's row into line with whether its
        /// settings are fully applied. A cell missing from the grid is skipped without error.
        /// Beacons with telemetry have cells on both the Main and Advanced tabs. Beacons without
        /// telemetry have only one channel cell, chosen by the concrete properties type.
        /// </summary>
        private void UpdateBeaconUserModifiedState(IBeacon iBeacon, BeaconProperties beaconProperties,
            string context)
        {
            // The beacon must also be an IDevice whose UID is a BaseUID; otherwise this line
            // throws instead of returning.
            long iBeaconUID = ((BaseUID)(iBeacon as IDevice).UID).Value;
            IChannel loadedInterrogateChannel = beaconProperties.InterrogateChannel;
            // bIsFullySet drives every cell below. In single-channel mode it shows or hides the
            // cell. Otherwise, true clears the pending mark and false sets it.
            bool bIsFullySet = beaconProperties.IsFullySet;

            if (beaconProperties.HasTelemetry)
            {
                if (loadedInterrogateChannel != null)
                {
                    // In single-channel mode, the three channel cells are only shown when settings
                    // are fully applied and hidden otherwise. Their modified mark is left as it
                    // was.
                    if (iBeacon.GetDesiredSettings().CommandMode.HasFlag(CommandMode.SingleChannel))
                    {
                        DataCellState batteryCellState = GetCell(BeaconTab.Main, iBeaconUID, "InterrogateChannel");
                        DataCellState losPulseWindowCellState = GetCell(BeaconTab.Main, iBeaconUID, "ReplyChannel");
                        DataCellState timeOutCellState = GetCell(BeaconTab.Main, iBeaconUID, "TATms");

                        if (batteryCellState != null)
                        {
                            batteryCellState.IsVisible = bIsFullySet;
                        }
                        if (losPulseWindowCellState != null)
                        {
                            losPulseWindowCellState.IsVisible = bIsFullySet;
                        }
                        if (timeOutCellState != null)

                        {
                            timeOutCellState.IsVisible = bIsFullySet;
                        }
                    }
                    else
                    {
                        // Each cell gets the same rule: only a cell that is both enabled and
                        // visible takes its mark from bIsFullySet. A hidden or disabled cell
                        // always has its mark cleared, so a value the user cannot see or edit
                        // never shows as pending.
                        DataCellState ipwCellState = GetCell(BeaconTab.Main, iBeaconUID, "ReplyChannel");
                        DataCellState losPulseWindowCellState = GetCell(BeaconTab.Main, iBeaconUID, "InterrogateChannel");
                        DataCellState timeOutCellState = GetCell(BeaconTab.Main, iBeaconUID, "TATms");

                        if (ipwCellState != null)
                        {
                            if (ipwCellState.IsEnabled && ipwCellState.IsVisible)
                            {
                                SetClearUserModified(bIsFullySet, ipwCellState, "ReplyChannel", context);
                            }
                            else
                            {
                                ipwCellState.ClearUserModified();
                            }

                        }
                        if (losPulseWindowCellState != null)
                        {
                            if (losPulseWindowCellState.IsEnabled && losPulseWindowCellState.IsVisible)
                            {
                                SetClearUserModified(bIsFullySet, losPulseWindowCellState, "InterrogateChannel", context);
                            }
                            else
                            {
                                losPulseWindowCellState.ClearUserModified();
                            }
                        }
                        if (timeOutCellState != null)

                        {
                            if (timeOutCellState.IsEnabled && timeOutCellState.IsVisible)
                            {
                                SetClearUserModified(bIsFullySet, timeOutCellState, "TATms", context); 
                            }
                            else
                            {
                                timeOutCellState.ClearUserModified();
                            }
                        }
                    }
                }

                // The Advanced tab's power and gain cells are handled whether or not an
                // interrogate channel is loaded. They follow the same single-channel rule as the
                // channel cells.
                if (!iBeacon.GetDesiredSettings().CommandMode.HasFlag(CommandMode.SingleChannel))
                {
                    // Same enabled-and-visible rule as the channel cells: editable cells follow
                    // bIsFullySet, and any others are cleared.
                    DataCellState TxPowerCellState = GetCell(BeaconTab.Advanced, iBeaconUID, "BeaconPower");
                    DataCellState RxGainCellState = GetCell(BeaconTab.Advanced, iBeaconUID, "BeaconRxGain");

                    if (TxPowerCellState != null)
                    {
                        if (TxPowerCellState.IsEnabled && TxPowerCellState.IsVisible)
                        {
                            SetClearUserModified(bIsFullySet, TxPowerCellState, "BeaconPower", context);
                        }
                        else
                        {
                            TxPowerCellState.ClearUserModified();
                        }
                    }
                    if (RxGainCellState != null)
                    {
                        if (RxGainCellState.IsEnabled && RxGainCellState.IsVisible)
                        {
                            SetClearUserModified(bIsFullySet, RxGainCellState, "BeaconRxGain", context);
                        }
                        else
                        {
                            RxGainCellState.ClearUserModified();
                        }
                    }
                }
                else
                {
                    // In single-channel mode, power and gain are only hidden until settings are
                    // fully applied, matching the Main tab channel cells.
                    DataCellState TxPowerCellState = GetCell(BeaconTab.Advanced, iBeaconUID, "BeaconPower");
                    DataCellState RxGainCellState = GetCell(BeaconTab.Advanced, iBeaconUID, "BeaconRxGain");

                    if (TxPowerCellState != null)
                    {
                        TxPowerCellState.IsVisible = bIsFullySet;
                    }
                    if (RxGainCellState != null)
                    {
                        RxGainCellState.IsVisible = bIsFullySet;
                    }
                }

                // Tab colours are recomputed after the marks change so that they reflect the new
                // state.
                this.UpdateAllTabBackgroundColors();
            }
            else
            {
                // Without telemetry, only NanoBeaconProperties (interrogate channel) and
                // VLCTProperties (reply channel) are handled, with no enabled or visible check.
                // Any other properties type changes nothing and does not recolour the tabs.
                if (beaconProperties is NanoBeaconProperties)
                {
                    SetClearUserModified(bIsFullySet, GetCell(BeaconTab.Main, iBeaconUID, "InterrogateChannel"),
                        "InterrogateChannel", context);
                    this.UpdateAllTabBackgroundColors();
                }
                else if (beaconProperties is VLCTProperties)
                {
                    SetClearUserModified(bIsFullySet, GetCell(BeaconTab.Main, iBeaconUID, "ReplyChannel"),
                        "ReplyChannel", context);

                    this.UpdateAllTabBackgroundColors();
                }
            }
        }

        /// <summary>
        /// A null cell is ignored. Otherwise, a fully set beacon clears the cell's pending mark,
        /// and any other beacon marks it as user-modified.
        /// </summary>
        private void SetClearUserModified(bool bIsFullySet, DataCellState dcs, string name, string context)
        {
            if (dcs != null)
            {
                if (bIsFullySet == true)
                {
                    dcs.ClearUserModified();
                }
                else
                {
                    dcs.MarkAsUserModified();
                }
            }
        }

        /// <summary>
        /// Classifies a channel enum name by substring, testing in the order IIS, CIS, NAV. A name
        /// containing both "IIS" and "CIS" is therefore reported as "IIS". A name containing none
        /// of the three returns an empty string.
        /// </summary>
        private string GetBroadChannelType(string sChannelEnum)
        {
            string sBroadChannelType = string.Empty;

            // To support multiple channels we need to distinguish between IIS and CIS

            if (sChannelEnum.Contains("IIS"))
            {
                sBroadChannelType = "IIS";
            }
            else if (sChannelEnum.Contains("CIS"))
            {
                sBroadChannelType = "CIS";
            }
            else if (sChannelEnum.Contains("NAV"))
            {
                sBroadChannelType = "NAV";
            }
            else
            {
                sChannelEnum = "OTHER";
            }
            return sBroadChannelType;
        }

        /// <summary>
        /// Reports whether testChannel matches the interrogate channel of any entry listed for the
        /// beacon's current address. It works on a properties copy, so the device is not changed.
        /// </summary>
        private bool IsChannelCompatibleWithBeacon(IBeacon iBeacon, IChannel testChannel)
        {
            var beaconProperties = (iBeacon as IDevice).GetPropertiesCopy() as BeaconProperties;
            // An empty list, or entries that all lack an interrogate channel, leave the result
            // false.
            List<ChannelInformation> channelList = beaconProperties.GetChannelInfoForAddress(iBeacon.Address.Value, false);
            bool bChannelCompatible = false;
            foreach (var item in channelList)
            {
                if (item.InterrogateChannel != null)
                {
                    // Both sides are cast to Channel before comparing, so the comparison uses
                    // Channel's equality, and a channel of another type makes the cast throw.
                    if ((Channel)testChannel == (Channel)item.InterrogateChannel)
                    {
                        bChannelCompatible = true;
                        break;
                    }
                }
            }

            return bChannelCompatible;
        }

        /// <summary>
        /// Treats every device type as having telemetry except the eight listed. The test is exact
        /// type equality, so a subclass of a listed type counts as having telemetry.
        /// </summary>
        private bool BeaconHasTelemetry(IBeacon iBeacon)
        {
            Type beaconType = (iBeacon as IDevice).DeviceType;

            if (beaconType == typeof(WSM) ||
                beaconType == typeof(WSM6) ||
                beaconType == typeof(HPR) ||
                beaconType == typeof(NanoResponder) ||
                beaconType == typeof(AODC) ||
                beaconType == typeof(SST) ||
                beaconType == typeof(OBC) ||
                beaconType == typeof(LRT))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Exports the selected Main-tab rows to a CSV file. The checks on beacon type and the
        /// user's confirmations run first, then a save dialog, then the write.
        /// </summary>
        private void m_ExportBeaconsButton_Click(object sender, EventArgs e)
        {
            bool bContinue = true;

            try
            {
                Window currentWindow = System.Windows.Window.GetWindow(this);
                CsvExport csvExport = new CsvExport(m_DeviceProvider,m_ReferenceFrameManager,m_GeodesyManager,m_TimeProvider);


                List<DataRowState> dataRows = this.GetAllSelectedRowsInMainTab();


                bContinue = true;

                // bSelected false means the selection holds no 6G beacons, and the export stops
                // with a message. bNonCIM6G true means the selection also includes beacons that
                // will not be exported.
                csvExport.CheckBeaconTypesSuitabilityForExport(dataRows, out bool bSelected, out bool bNonCIM6G);

                if (bSelected == true)
                {
                    if (bNonCIM6G == true)
                    {
                        string nonCIM6GBeaconNames = csvExport.GetNon6GBeaconNames(dataRows);

                        // With a mixed selection, the user is shown the names of the beacons being
                        // left out. Answering No cancels the whole export.
                        if (!WpfMessage.ShowDialog($"Unable to export non 6G beacons: {nonCIM6GBeaconNames}.\r\n\r\n" +
                                           $" Do you wish to continue", Ixmebex.WpfControls.WpfMessageBoxStyle.YesNo, currentWindow))
                        {
                            bContinue = false;
                        }
                    }
                }
                else
                {
                    WpfMessage.ShowDialog("No 6G beacons selected", Ixmebex.WpfControls.WpfMessageBoxStyle.OK, currentWindow);
                    bContinue = false;
                }

                if (bContinue)
                {

                    m_UserTransactionLog.LogUserTransaction("Export to CSV button pressed");

                    // The suggested file name follows the pattern Asset_yyyyMMdd_HHmmss.csv, using
                    // the provider's approximate common time. It is placed in the Ixmebex Common
                    // folder under the public folder.
                    string isoTime = m_TimeProvider.GetApproximateCommonTime().ToString("yyyyMMdd_HHmmss");
                    string fileName = "Asset_" + isoTime + ".csv";
                    string directory = FolderHelper.GetPublicFolderPath() + "\\Ixmebex\\Common\\";

                    string exportFilePath;
                    // Nothing is written unless the save dialog returns OK.
                    if (GetBeaconExportFilePath(directory, fileName, out exportFilePath))
                    {
                        csvExport.ExportBeaconsToCsv(exportFilePath, dataRows);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the dialogs or in the export is logged to the Windows event log
                // and reported to the user.
                Ixmebex.Helpers.WindowsEvent.Log(ex);
                WpfMessage.ShowDialog("Export to CSV failed: " + ex.Message,
                    Ixmebex.WpfControls.WpfMessageBoxStyle.OK, System.Windows.Window.GetWindow(this));
            }
        }

        /// <summary>
        /// Imports beacons from a user-chosen CSV file. Import is refused while remote control is
        /// enabled.
        /// </summary>
        private void m_ImportBeaconsButton_Click(object sender, EventArgs e)
        {
            if (this.IsRemoteControlEnabled())
            {
                // A remote server can also talk directly to the DDS, which would have same effect as importing from CSV file
                WpfMessage.ShowDialog("This function is not available when Remote Control is enabled.\r\n\r\n" +
                    "To disable Remote Control, go to the Remote Control page in the \r\n System Setup dialog, un-tick the Enable checkbox and press Apply.",
                    Ixmebex.WpfControls.WpfMessageBoxStyle.OK,  System.Windows.Window.GetWindow(this));
            }
            else
            {
                // The transaction is logged before the file dialog opens, so a cancelled import is
                // still recorded.
                m_UserTransactionLog.LogUserTransaction("Import from CSV button pressed");

                // Get import folder path
                string directory = FolderHelper.GetPublicFolderPath() + "\\Ixmebex\\Common\\";

                string path = GetBeaconImportFilePath(directory);
                // An empty path means the dialog was cancelled, nothing was selected, or opening
                // the dialog failed. In each case nothing is imported. Exceptions raised by the
                // import itself are not caught in this method.
                if (!string.IsNullOrEmpty(path))
                {
                    CsvImport csvImport = new CsvImport(m_DeviceProvider,m_ReferenceFrameManager,m_GeodesyManager);
                    csvImport.ImportBeaconsFromCsv(path);
                }
            }
        }

        /// <summary>
        /// Shows a file-open dialog limited to csv files, allowing a single selection and starting
        /// at sInitialPath. It returns the full path of the first selected file, or an empty string
        /// on cancel, on no selection, or on a logged exception.
        /// </summary>
        private string GetBeaconImportFilePath(string sInitialPath)
        {
            string sSelectedFilePath = String.Empty;
            try
            {
                FileBrowseForm fbf = new FileBrowseForm();
                fbf.Mode = BrowseMode.ImportFile;
                fbf.ShowAcceptButton = true;
                fbf.CancelButtonLook = CancelButtonLook.Standard;
                fbf.ShowCopyPasteButtons = false;
                fbf.ExtensionsOfInterest = new List<string> { "csv" };
                fbf.WindowState = System.Windows.Forms.FormWindowState.Normal;
                fbf.AllowMultiSelect = false;
                fbf.InitialPath = sInitialPath;
                if (fbf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (fbf.SelectedFiles != null && fbf.SelectedFiles.Count > 0)
                    {
                        // FileInfo.FullName yields an absolute path, so a relative selection is
                        // resolved against the current directory.
                        FileInfo selectedFile = new System.IO.FileInfo(fbf.SelectedFiles[0]);
                        sSelectedFilePath = selectedFile.FullName; // Use full name including extension
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return sSelectedFilePath;
        }

        /// <summary>
        /// Shows a save dialog preset to the given folder and file name. It returns true only when
        /// the user confirms. The output path is the dialog's SelectedPath and SelectedFileName
        /// joined exactly as the form returns them. On cancel or exception, the output path stays
        /// an empty string.
        /// </summary>
        private bool GetBeaconExportFilePath(string sFilePath, string sFileName, out string sSelectedFileName)
        {
            sSelectedFileName = string.Empty;
            bool blsUserSelectedFile = false;
            try
            {
                FileBrowseSaveForm fbf = new FileBrowseSaveForm();
                fbf.ExtensionsOfInterest = new System.Collections.Generic.List<string>() { "CSV" };
                fbf.ShowCopyPasteButtons = false;
                fbf.ShowAcceptButton = true;
                fbf.InitialPath = sFilePath;
                fbf.SelectedFileName = sFileName;
                if (fbf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    sSelectedFileName = fbf.SelectedPath + fbf.SelectedFileName;
                    blsUserSelectedFile = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return blsUserSelectedFile;
        }

        /// <summary>
        /// Queues each status change to the UI thread separately. The sender and the event are
        /// passed as BeginInvoke arguments, so each queued call sees its own event rather than a
        /// shared loop variable.
        /// </summary>
        private void OperationalStatusChangedHandler(object sender, System.Collections.Generic.IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                this.Dispatcher.BeginInvoke(new System.Action<object, EventArgs>((s, e) =>
                {
                    try
                    {
                        if (e is OperationalStatusChangedEventArgs)
                        {
                            OperationalStatusChangedEventArgs args = e as OperationalStatusChangedEventArgs;

                            DeviceUID uid = args.UID;
                            // The row's Enable cell is updated only when the device and its
                            // reference frame both still exist. A status change for a device that
                            // has since gone is dropped.
                            IDevice oDevice = m_DeviceProvider.GetDevice(uid);
                            if (oDevice != null)
                            {
                                // The reference frame is looked up under the device's UID
                                // converted to ReferenceFrameUID, which assumes the two share
                                // identity.
                                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame((ReferenceFrameUID)args.UID);
                                if (rf != null)
                                {
                                    // Exact type comparison, so only UIDs whose runtime type is
                                    // BeaconDeviceUID itself are handled, and subclasses are
                                    // skipped.
                                    if (uid.GetType().Equals(typeof(BeaconDeviceUID)))
                                    {
                                        // bp is null if the device's properties are not
                                        // BeaconProperties. It is still passed on to
                                        // GetOperationalStatus as is.
                                        BeaconProperties bp = oDevice.GetPropertiesCopy() as BeaconProperties;

                                        BitmapImage[] bmpIcons = null;

                                        // Determine status icon
                                        string sOperationalStatusDescription = string.Empty;
                                        // Produces the status icons and tooltip text. These are
                                        // then written into the beacon's Enable cell so that the
                                        // status shows beside the enable control.
                                        GetOperationalStatus(rf, oDevice, bp, out bmpIcons, out sOperationalStatusDescription);

                                        // Insert icon into Enable cell
                                        this.UpdateEnableCellWithOperationalStatus(uid, bmpIcons, sOperationalStatusDescription);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }), System.Windows.Threading.DispatcherPriority.Render, sender, eventArgs);
            }
        }
        /// <summary>
        /// Forwards observation batches to the sensor tab, one queued UI call per event. Events of
        /// any other type are ignored.
        /// </summary>
        private void DeviceObservationHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs e in eaList)
            {
                this.Dispatcher.BeginInvoke(new Action<EventArgs>((ea_) =>
                {
                    try
                    {
                        if (!(ea_ is DeviceObservationEventArgs eventArgs))
                        {
                            return;
                        }

                        // UpdateSensorTab queues its own dispatcher call, so the cells are written
                        // one dispatcher pass after this delegate runs.
                        this.UpdateSensorTab(eventArgs.DeviceObservations);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }), DispatcherPriority.Render, e);
            }
        }

        /// <summary>
        /// Writes live sensor values into the Sensor Data tab, one row per source UID. Null
        /// observations are skipped, and an exception inside the loop stops the rest of that batch
        /// after being logged.
        /// </summary>
        private void UpdateSensorTab(IReadOnlyCollection<IDataItem> observations)
        {
            try
            {
                // The collection is handed to the queued delegate as an argument and read when
                // that delegate runs, not when this method is called.
                this.Dispatcher.BeginInvoke(new Action<IReadOnlyCollection<IDataItem>>((observations_) =>
                {
                    try
                    {
                        foreach (var observation in observations_)
                        {
                            if (observation == null)
                            {
                                continue;
                            }

                            // Get the parsed observations.
                            var tempObs = observation as ITemperatureObs;
                            var depthObs = observation as IDepthObs;
                            var soundSpeedObs = observation as ISoundSpeedObs;
                            var pitchRollHeadingData = observation as IPitchRollHeadingObs;
                            var pitchRollData = observation as IPitchRollObs;
                            // MinValue acts as a sentinel meaning no accepted reading. It stays
                            // unchanged only when no branch below matched.
                            var timeStamp = InstrumentTime.MinValue;

                            // Only the first matching branch runs, in the order temperature,
                            // depth, sound speed, pitch-roll-heading, pitch-roll. An invalid
                            // reading of one kind falls through to test the next kind. For
                            // example, an object implementing both temperature and depth with an
                            // invalid temperature writes its depth instead.
                            if (tempObs != null && tempObs.Valid)
                            {
                                // Live values are written as NotUserModified, so sensor cells
                                // never show the pending mark that editable settings do.
                                SetCell(BeaconTab.SensorData, observation.SourceUID.Value, "TemperatureSensor", tempObs.Temperature, ModificationState.NotUserModified);
                                timeStamp = observation.TimeStamp;

                            }

                            else if (depthObs != null && depthObs.Valid)
                            {
                                SetCell(BeaconTab.SensorData, observation.SourceUID.Value, "DepthSensor", depthObs.Depth, ModificationState.NotUserModified);
                                timeStamp = observation.TimeStamp;

                            }

                            else if (soundSpeedObs != null && soundSpeedObs.ValidSpeed)
                            {
                                SetCell(BeaconTab.SensorData, observation.SourceUID.Value, "SoundSpeedSensor", soundSpeedObs.Speed, ModificationState.NotUserModified);
                                timeStamp = observation.TimeStamp;
                            }

                            else if (pitchRollHeadingData != null)
                            {
                                // Each attitude axis has its own validity flag. For example, a
                                // valid pitch and roll with an invalid heading updates two cells
                                // and leaves the heading cell as it was.
                                if (pitchRollHeadingData.PitchValid)
                                {
                                    SetCell(BeaconTab.SensorData, observation.SourceUID.Value, "PitchSensor", pitchRollHeadingData.Pitch, ModificationState.NotUserModified);
                                }

                                if (pitchRollHeadingData.RollValid)
                                {
                                    SetCell(BeaconTab.SensorData, observation.SourceUID.Value, "RollSensor", pitchRollHeadingData.Roll, ModificationState.NotUserModified);
                                }

                                if (pitchRollHeadingData.HeadingValid)
                                {
                                    SetCell(BeaconTab.SensorData, observation.SourceUID.Value, "HeadingSensor", pitchRollHeadingData.Heading, ModificationState.NotUserModified);
                                }

                                // The timestamp is taken even if none of the three axes is valid,
                                // so the sensor time can advance without any value changing.
                                timeStamp = observation.TimeStamp;
                            }
                            else if (pitchRollData != null)
                            {
                                if (pitchRollData.PitchValid)
                                {
                                    SetCell(BeaconTab.SensorData, observation.SourceUID.Value, "PitchSensor", pitchRollData.Pitch, ModificationState.NotUserModified);
                                }

                                if (pitchRollData.RollValid)
                                {
                                    SetCell(BeaconTab.SensorData, observation.SourceUID.Value, "RollSensor", pitchRollData.Roll, ModificationState.NotUserModified);
                                }

                                // Pitch-roll data is reached only when the observation is not
                                // pitch-roll-heading data, so heading is never written here.
                                timeStamp = observation.TimeStamp;
                            }

                            // The sensor time cell shows the observation's instrument time
                            // converted to common time and formatted as date and time. It is
                            // written only when an observation was accepted.
                            if (timeStamp != InstrumentTime.MinValue)
                            {
                                CommonTime converted = m_TimeProvider.ConvertToCommonTime(timeStamp);
                                string convertedString = converted.ToString("yyyy/MM/dd  HH:mm:ss");

                                // MarkAsUserModified() isn't called since this is meant to be read only.
                                SetCell(BeaconTab.SensorData, observation.SourceUID.Value, "SensorAge", convertedString,
                                    ModificationState.NotUserModified);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }), DispatcherPriority.Render, observations);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
    }
}
