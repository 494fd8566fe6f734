/*
 * Reacts to batches of changed cells in the transponder settings tables. Cells changed remotely go
 * to the normal-change handler. Cells changed by the user go to a per-column switch that keeps
 * related cells and tables consistent, including the reply channel, address, turnaround time and
 * depth aiding. Each user edit is resolved against the device, a copy of its properties and its
 * reference frame, all looked up from the row ID, so the device provider and reference frame
 * manager must be set before any cell changes. Interrogate-channel edits flow into two helpers
 * that derive the reply channel and turnaround time and write them back with SetCell, as User when
 * the value is a real change and Remote when it only reflects the device. Two separate entry
 * points build the interrogate-channel drop-down menu and gather the channel of every row selected
 * in the Main tab.
 */
using JetBrains.Annotations;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.WpfControls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace Ixmebex.BeaconSetup
{
    public partial class BeaconControlPanel : UserControl
    {
        /// <summary>
        /// Dispatches one user-edited cell by its column identifier. The device, its properties
        /// copy and its reference frame are fetched from the row ID before the switch, so every
        /// branch works from the same snapshot. bIsPrimary is true only for the first cell of a
        /// batch, which lets a multi-row edit open the advanced channel dialog once rather than
        /// once per row.
        /// </summary>
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        private void CellStateChangedHandlerForUserModifiedChanges(DataCellState dcs, bool bIsPrimary)
        {
            var strColumnIdentifier = dcs.GetColumnIdentifier();
            var beaconUID = new BeaconDeviceUID(dcs.DataRowState.ID);
            IReferenceFrame? rf = m_ReferenceFrameManager!.GetReferenceFrame(beaconUID);
            IDevice? dev = m_DeviceProvider!.GetDevice(beaconUID);
            var beacon = dev as IBeacon;
            var beaconProperties = dev.GetPropertiesCopy() as BeaconProperties;
            switch (strColumnIdentifier)
            {
                // Deployment, telemetry transceiver and the power, gain and telemetry columns are
                // passed to handlers that spread the choice over a multi-row selection. The reply,
                // interrogate, tracking and sensor columns are handled inline below.
                case "Deployment":
                    HandleMultipleSelectionOfDeployments(dcs, rf);
                    break;
                case "TelemTcvr":
                    HandleMultipleSelectionOfTelemetryTranceivers(dcs);
                    break;
                case "TcvrPower":
                    HandleMultipleSelectionOfTransceiverPowers(dcs, beacon, beaconProperties);
                    break;
                case "TcvrRxGain":
                    HandleMultipleSelectionOfTransceiverRxGains(dcs, beaconProperties);
                    break;
                case "TcvrTelemetry":
                    HandleMultipleSelectionOfTransceiverTelemetries(dcs, beaconProperties);
                    break;
                case "BeaconPower":
                    HandleMultipleSelectionOfBeaconPowers(dcs, beaconProperties);
                    break;
                case "BeaconRxGain":
                    HandleMultipleSelectionOfBeaconRxGains(dcs, beaconProperties);
                    break;
                case "BeaconTelemetry":
                    HandleMultipleSelectionOfBeaconTelemetries(dcs, beaconProperties);
                    break;
                case "ReplyChannel":
                    // Only wideband navigation reply channels are recorded in the last
                    // user-modified interrogate/reply list; any other reply channel type leaves
                    // that list as it is.
                    if (dcs.GetData() is IChannel replyChannel && replyChannel.ChannelType == typeof(Acoustics.WidebandNavigationChannel))
                    {
                        AddReplyToLastUserModifiedInterrogateReplyList(beaconUID, replyChannel);
                    }
                    break;
                case "InterrogateChannel":
                    var nameIdPair = dcs.GetData() as NameIDPair;
                    // A menu entry whose name contains "Advanced" opens a dialog instead of
                    // selecting a channel, and its ID is cast to the nav signal type the dialog
                    // takes. Only the primary cell opens it, and only while the UI is unlocked;
                    // when locked, the lock message is shown and nothing opens.
                    if (nameIdPair != null && nameIdPair.Name.Contains("Advanced") && bIsPrimary)
                    {
                        if (!UILockState.IsUILocked())
                        {
                            InvokeAdvancedNavChannelDialog((WpfControlGrid.NavSignalType)(int)nameIdPair.ID, dcs, dev);
                        }
                        else
                        {
                            UILockedWarningMessage(UILockState.GetLockMessage());
                        }
                    }
                    else if (dcs.GetData() is IChannel)
                    {
                        // A concrete channel picked from the menu is spread across the selected
                        // rows by the multiple-selection handler, which also receives the device.
                        HandleMultipleSelectionOfInterrogateChannels(dcs, dev);
                    }
                    else if (dcs.GetData() is string)
                    {
                        // A plain string value is an unlabeled frequency. While the cell is
                        // visible and enabled, the reply channel is rederived first and the
                        // turnaround time second. An edit to a hidden or disabled cell is rolled
                        // back.
                        if (dcs.IsVisible && dcs.IsEnabled)
                        {
                            UpdateReplyChannelAfterUserModifiedInterrogate(beaconUID, dcs);
                            UpdateTATAfterUserModifiedInterrogate(beaconUID, dcs);
                        }
                        else
                        {
                            dcs.UndoChanges();
                        }
                    }
                    // This runs after every interrogate edit, whichever branch above was taken.
                    // The pulse position mode cell on the sensors tab is hidden only for a
                    // wideband navigation channel and shown for every other value, including a
                    // string.
                    var dcsPPM = GetCell(BeaconTab.SensorsConfig, dcs.DataRowState.ID, "PulsePositionMode");
                    if (dcs.GetData() is WidebandNavigationChannel)
                    {
                        dcsPPM.IsVisible = false;
                    }
                    else
                    {
                        dcsPPM.IsVisible = true;
                    }
                    break;
                case "TrackingState":
                    // Only the redundancy master may change tracking. On a non-master the warning
                    // is shown and the checkbox is reset to whether the reference frame is
                    // currently tracking, so the edit does not stick.
                    if (!Redundancy.IsMaster)
                    {
                        WpfTableHelper.ShowNotMasterWarningMessage(this);
                        dcs.DataCellData.Checked = rf!.GetState() == Tracking.State.Tracking;
                    }
                    else
                    {
                        // The same column can appear in several tables. The new checked state is
                        // copied with User state to this row's cell in every other table, and that
                        // table's header checkbox is recomputed. The source cell is skipped so it
                        // is not written back to itself.
                        foreach (var table in GetWpfTables())
                        {
                            var theCell = table.GetCell(dcs.DataRowState.ID, strColumnIdentifier);
                            if (theCell != null && dcs != theCell)
                            {
                                theCell.SetChecked(dcs.DataCellData.Checked, ModificationState.User);
                                table.UpdateHeaderCheckBoxState(strColumnIdentifier);
                            }
                        }
                    }
                    break;
                case "TelemetryTrackingState":
                    if (!Redundancy.IsMaster)
                    {
                        WpfTableHelper.ShowNotMasterWarningMessage(this);
                        // On a non-master the checkbox is reset to the beacon's current SMS
                        // tracking setting rather than to the frame's tracking state.
                        dcs.DataCellData.Checked = beacon!.GetCurrentSettings().SmsTrackingEnabled;
                    }
                    else
                    {
                        foreach (var table in GetWpfTables())
                        {
                            var theCell = table.GetCell(dcs.DataRowState.ID, strColumnIdentifier);
                            if (theCell != null && dcs != theCell)
                            {
                                theCell.SetChecked(dcs.DataCellData.Checked, ModificationState.User);
                                table.UpdateHeaderCheckBoxState(strColumnIdentifier);
                            }
                        }
                    }
                    break;
                case "PulsePositionMode":
                    // The chosen mode must be one of the modes GetAllPulsePositionModes offers for
                    // this beacon and its properties. A mode outside that list, or an edit to a
                    // hidden or disabled cell, is undone.
                    if (dcs.IsVisible && dcs.IsEnabled)
                    {
                        NameIDPair? ppmNameIDPair = dcs.GetData() as NameIDPair;
                        List<NameIDPair> modes = GetAllPulsePositionModes(beacon!, beaconProperties!);
                        if (modes.Contains(ppmNameIDPair!))
                        {
                            switch ((CompattDataReplyType)(int)ppmNameIDPair!.ID)
                            {
                                // For reply types that carry depth, a frame with no parent has its
                                // depth aiding set, as a User change, to the AvailableDepthDevices
                                // entry whose UID equals the frame's own UID. The aiding cell is
                                // left unchanged if the list is null or holds no such entry.
                                case CompattDataReplyType.EnablePulsePositionDepth:
                                case CompattDataReplyType.EnableTS9Depth:
                                    if (rf!.GetParentUID() == null)
                                    {
                                        List<NameUIDPair>? potentialDepthDevices = rf!.Data.AvailableDepthDevices;
                                        if (potentialDepthDevices != null)
                                            foreach (NameUIDPair dev1 in potentialDepthDevices)
                                                if (dev1.UID == rf!.GetUID())
                                                {
                                                    DataCellState dcsPotentialDepthLinks1 = GetCell(BeaconTab.SensorsConfig, rf!.GetUID().Value, "SensorDepthAiding");
                                                    dcsPotentialDepthLinks1.SetData(dev1, ModificationState.User);
                                                    break;
                                                }
                                    }
                                    break;
                                // For any other reply type, a parentless frame whose depth aiding
                                // points at its own entry is switched to the Computed depth
                                // device. For example, moving from VelocityAndDepth to another
                                // mode replaces the frame's own entry with Computed, but only if
                                // Computed is present in AvailableDepthDevices. An aiding source
                                // other than the frame itself is kept.
                                default:
                                    if (rf!.GetParentUID() == null)
                                    {
                                        DataCellState dcsPotentialDepthLinks1 = GetCell(BeaconTab.SensorsConfig, rf!.GetUID().Value, "SensorDepthAiding");
                                        var curDepthSourceNIDP = dcsPotentialDepthLinks1.GetData() as NameUIDPair;
                                        if (curDepthSourceNIDP != null && curDepthSourceNIDP.UID == rf!.GetUID())
                                        {
                                            List<NameUIDPair>? potentialDepthDevices = rf!.Data.AvailableDepthDevices;
                                            if (potentialDepthDevices != null)
                                                foreach (NameUIDPair dev1 in potentialDepthDevices)
                                                    if (dev1.UID == DepthDeviceUID.Computed)
                                                    {
                                                        dcsPotentialDepthLinks1.SetData(dev1, ModificationState.User);
                                                        break;
                                                    }
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            dcs.UndoChanges();
                        }
                    }
                    else
                    {
                        dcs.UndoChanges();
                    }
                    break;
                case "SensorBeaconStyle":
                    if (dcs.IsVisible && dcs.IsEnabled)
                    {
                        // The ID of the selected style is compared with Standard. Any other style
                        // enables the depth offset cell and marks it user modified. Standard
                        // disables the cell and resets it, as a User change, to the standard
                        // sensor offset for this beacon.
                        int beaconSensorType = (int)(dcs.GetData() as NameIDPair)!.ID;
                        var dcsOffset = GetCell(BeaconTab.SensorsConfig, rf!.GetUID().Value, "SensorDepthOffset");
                        if (beaconSensorType != (int)BeaconStyle.Standard)
                        {
                            dcsOffset.IsEnabled = true;
                            dcsOffset.MarkAsUserModified();
                        }
                        else
                        {
                            dcsOffset.IsEnabled = false;
                            SetCell(BeaconTab.SensorsConfig, beaconUID.Value, "SensorDepthOffset", BeaconDepthSensorOffsets.GetStandardSensorOffset(beacon!), ModificationState.User);
                        }
                    }
                    else
                    {
                        dcs.UndoChanges();
                    }
                    break;
                // Standard deviation, and depth offset below, trigger no cross-cell updates; only
                // an edit to a hidden or disabled cell is rolled back.
                case "SensorStandardDeviation":
                    if (dcs.IsVisible && dcs.IsEnabled)
                    {
                    }
                    else
                    {
                        dcs.UndoChanges();
                    }
                    break;
                case "SensorDepthOffset":
                    if (dcs.IsVisible && dcs.IsEnabled)
                    {
                    }
                    else
                    {
                        dcs.UndoChanges();
                    }
                    break;
                case "SensorDepthAiding":
                    if (dcs.IsVisible && dcs.IsEnabled)
                    {
                        var depthSourceUID = (dcs.GetData() as NameUIDPair)!;
                        // Choosing Manual seeds the manual depth cell with 100.0 when it holds
                        // nothing usable: null, a non-double, or NaN. An existing number such as
                        // 35.0 is kept.
                        if (depthSourceUID.UID == DepthDeviceUID.Manual)
                        {
                            var dcsDepth = GetCell(BeaconTab.SensorsConfig, rf!.GetUID().Value, "SensorManualDepth");
                            var dcsManualDepthState = dcsDepth.GetData();
                            if (dcsManualDepthState is null || !(dcsManualDepthState is double) || double.IsNaN((double)dcsManualDepthState))
                            {
                                dcsDepth.SetData(100.0, ModificationState.User);
                            }
                        }
                    }
                    else
                    {
                        dcs.UndoChanges();
                    }
                    break;
                case "SensorManualDepth":
                    // A manual depth edit is kept only while its cell is visible and enabled.
                    if (!(dcs.IsVisible && dcs.IsEnabled))
                    {
                        dcs.UndoChanges();
                    }
                    break;
            }
        }
        /// <summary>
        /// Derives the reply channel implied by an edited interrogate cell and writes it to the
        /// Main tab. The cell holds either a channel object or an unlabeled frequency string. If
        /// neither gives a reply channel, nothing is written.
        /// </summary>
        private void UpdateReplyChannelAfterUserModifiedInterrogate(BeaconDeviceUID beaconUID, DataCellState interrogateDataCellState)
        {
            var interrogateChannel = interrogateDataCellState.GetData() as IChannel;
            var strInterrogateUnlabeledFreqency = interrogateDataCellState.GetData() as string;
            BeaconProperties? beaconProperties = m_DeviceProvider!.GetDevice(beaconUID).GetPropertiesCopy() as BeaconProperties;
            IChannel? newReplyChannel = null;
            if (interrogateChannel != null)
            {
                if (interrogateChannel != null && interrogateChannel.SignalType == SignalType.Type4)
                {
                    // For a Type4 interrogate the reply channel is the interrogate channel itself.
                    newReplyChannel = interrogateChannel;
                }
                else
                {
                    // Other signal types are mapped through the acoustic configuration engine
                    // using the beacon's address value, so the properties copy must have an
                    // address.
                    newReplyChannel = m_DeviceProvider.GetAcousticConfigurationEngine().GetReplyChannelFromInterrogate(interrogateChannel, beaconProperties!.Address!.Value);
                }
            }
            else if (strInterrogateUnlabeledFreqency != null)
            {
                // A frequency string has no channel object, so the engine picks the responder-mode
                // reply from the address value and the band of the address's channel.
                newReplyChannel = m_DeviceProvider.GetAcousticConfigurationEngine().GetReplyChannelForResponderMode(beaconProperties!.Address!.Value, beaconProperties.Address.ChannelInformation.Band);
            }

            if (newReplyChannel != null)
            {
                // The state starts as Remote, so a reply that only follows the interrogate does
                // not count as a user change. It becomes User for a wideband navigation reply,
                // which is also recorded in the last-modified list, or when the interrogate came
                // from a non-empty frequency string.
                ModificationState msCurState = ModificationState.Remote;
                if (newReplyChannel.ChannelType == typeof(Acoustics.WidebandNavigationChannel))
                {
                    msCurState = ModificationState.User;
                    AddReplyToLastUserModifiedInterrogateReplyList(beaconUID, newReplyChannel);
                }
                if (!string.IsNullOrEmpty(strInterrogateUnlabeledFreqency))
                {
                    msCurState = ModificationState.User;
                }

                SetCell(BeaconTab.Main, beaconUID.Value, "ReplyChannel", newReplyChannel, msCurState);
                // For a Type4 interrogate, the reply channel's ID is written as the address to all
                // six tabs. The Remote state keeps every table's copy of this row in step without
                // flagging the address as a user edit.
                if (interrogateChannel != null && interrogateChannel.SignalType == SignalType.Type4)
                {
                    var strAddress = newReplyChannel.ChannelID.ToString();
                    SetCell(BeaconTab.Main, beaconUID.Value, "Address", strAddress, ModificationState.Remote);
                    SetCell(BeaconTab.Advanced, beaconUID.Value, "Address", strAddress, ModificationState.Remote);
                    SetCell(BeaconTab.SensorsConfig, beaconUID.Value, "Address", strAddress, ModificationState.Remote);
                    SetCell(BeaconTab.Tracking, beaconUID.Value, "Address", strAddress, ModificationState.Remote);
                    SetCell(BeaconTab.AdditionalStatus, beaconUID.Value, "Address", strAddress, ModificationState.Remote);
                    SetCell(BeaconTab.HardwareStatus, beaconUID.Value, "Address", strAddress, ModificationState.Remote);
                }
            }
        }
        /// <summary>
        /// Rederives the TATms column after an interrogate edit and writes it with one decimal, for
        /// example 12.5 becomes "12.5". Devices accepted by Is6GDevice use the configuration
        /// engine, while HPR and PGT device types read the IHPR400 interrogate channel stored in
        /// the properties copy. The value is written as User when it differs from the stored
        /// TurnAroundTime and as Remote when it equals it.
        /// </summary>
        private void UpdateTATAfterUserModifiedInterrogate(BeaconDeviceUID beaconUID, DataCellState interrogateDataCellState)
        {
            var interrogateChannel = interrogateDataCellState.GetData() as IChannel;
            var strInterrogateUnlabeledFreqency = interrogateDataCellState.GetData() as string;
            IDevice dev = m_DeviceProvider!.GetDevice(beaconUID);
            var beacon = dev as IBeacon;
            BeaconProperties? beaconProperties = dev.GetPropertiesCopy() as BeaconProperties;
            if (interrogateChannel != null && beacon != null)
            {
                if (Is6GDevice(beaconProperties!))
                {
                    // A non-common interrogate gets the engine's turnaround for that channel,
                    // given whether the beacon is Type4 and the current turnaround as inputs.
                    if (!m_DeviceProvider.GetAcousticConfigurationEngine().IsCommonInterrogate(interrogateChannel))
                    {
                        var newTatms = m_DeviceProvider.GetAcousticConfigurationEngine().GetTurnAroundTimeForChannel(interrogateChannel, beacon.IsType4Beacon(), beaconProperties.TurnAroundTime);
                        ModificationState msCurState;
                        if (newTatms != beaconProperties.TurnAroundTime)
                        {
                            msCurState = ModificationState.User;
                        }
                        else
                        {
                            msCurState = ModificationState.Remote;
                        }

                        SetCell(BeaconTab.Main, beaconUID.Value, "TATms", newTatms.ToString("F1"), msCurState);
                    }
                    else
                    if (beaconProperties!.IsDmb && m_DeviceProvider.GetAcousticConfigurationEngine().IsCommonInterrogate(interrogateChannel))
                    {
                        // A common interrogate on a device whose IsDmb is true forces 240.0,
                        // always marked User. A common interrogate on any other such device leaves
                        // the TATms cell untouched.
                        const double newTatms = 240.0;
                        var msCurState = ModificationState.User;
                        SetCell(BeaconTab.Main, beaconUID.Value, "TATms", newTatms.ToString("F1"), msCurState);
                    }
                }
                else if (dev.DeviceType == typeof(HPR) || dev.DeviceType == typeof(PGT))
                {
                    if (beaconProperties!.InterrogateChannel is IHPR400InterrogateChannel interrogateChannelFromNIDP)
                    {
                        // The argument false is used here for a channel object; the
                        // unlabeled-frequency path below passes true. Both read the interrogate
                        // channel held in the properties copy, not the value just entered in the
                        // cell.
                        var newTatms = interrogateChannelFromNIDP.GetTurnAroundTime(false);
                        ModificationState msCurState;
                        if (newTatms != beaconProperties.TurnAroundTime)
                        {
                            msCurState = ModificationState.User;
                        }
                        else
                        {
                            msCurState = ModificationState.Remote;
                        }

                        SetCell(BeaconTab.Main, beaconUID.Value, "TATms", newTatms.ToString("F1"), msCurState);
                    }
                }
            }
            else if (strInterrogateUnlabeledFreqency != null)
            {
                if (dev.DeviceType == typeof(HPR) || dev.DeviceType == typeof(PGT))
                {
                    if (beaconProperties!.InterrogateChannel is IHPR400InterrogateChannel interrogateChannelFromNIDP)
                    {
                        var newTatms = interrogateChannelFromNIDP.GetTurnAroundTime(true);
                        ModificationState msCurState;
                        if (newTatms != beaconProperties.TurnAroundTime)
                        {
                            msCurState = ModificationState.User;
                        }
                        else
                        {
                            msCurState = ModificationState.Remote;
                        }

                        SetCell(BeaconTab.Main, beaconUID.Value, "TATms", newTatms.ToString("F1"), msCurState);
                    }
                }
            }
        }
        /// <summary>
        /// Entry point for a batch of changed cells. Remote and User changes go to their handlers,
        /// and cells in any other state are skipped. Every cell still refreshes its row's controls.
        /// Apply is enabled once the whole list is processed. An exception is logged and swallowed,
        /// which ends the batch early and leaves Apply in its previous state.
        /// </summary>
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        private void CellStateChangedHandler(List<DataCellState> listOfChangedCells)
        {
            try
            {

                bool bIsPrimary = true;
                foreach (DataCellState dcs in listOfChangedCells)
                {
                    if (dcs.CurrentState == ModificationState.Remote)
                    {
                        CellStateChangedHandlerForNormalStateChange(dcs);
                    }
                    else if (dcs.CurrentState == ModificationState.User)
                    {
                        CellStateChangedHandlerForUserModifiedChanges(dcs, bIsPrimary);
                    }
                    // Only the first cell in the list is primary, so row-independent actions such
                    // as opening a dialog happen once per batch.
                    bIsPrimary = false;

                    // Controls are refreshed for each cell's row, whatever state the cell is in,
                    // so a multi-row batch refreshes each affected row.
                    ShowHide_ControlsForBeacon(new DeviceUID(dcs.DataRowState.ID), false);
                }
                EnableDisableApplyButton(true);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Builds the drop-down for a table combo box when it is clicked. Only the
        /// InterrogateChannel column gets items. Every other column, an unknown frame or device, a
        /// device that is not a beacon, missing properties, or an exception returns an empty
        /// MenuItem. The click is logged with the frame name and column before the properties are
        /// read.
        /// </summary>
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        private MenuItem GeneralMenuEnumerationHandler(WpfTable wpfTable, string columnIdentifier, long id)
        {
            var menuItem = new MenuItem();
            try
            {

                var beaconUID = new BeaconDeviceUID(id);
                IReferenceFrame? rf = m_ReferenceFrameManager!.GetReferenceFrame(beaconUID);
                IDevice? dev = m_DeviceProvider!.GetDevice(beaconUID);
                var beacon = dev as IBeacon;
                if (rf is null || dev is null || beacon is null)
                {
                    return menuItem;
                }

                string strRFName = rf.GetName();
                m_UserTransactionLog!.LogUserTransaction("Beacon Table : ComboBox Clicked : " + strRFName + " " + columnIdentifier);
                var beaconProperties = dev.GetPropertiesCopy() as BeaconProperties;
                if (beaconProperties == null)
                {
                    return menuItem;
                }

                switch (columnIdentifier)
                {
                    case "InterrogateChannel":
                        menuItem = CreateInterrogateMenuItems(beacon, beaconProperties);
                        break;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return menuItem;
        }
        /// <summary>
        /// Returns the channel information of the beacon's address, or null when the properties
        /// carry no address.
        /// </summary>
        private IChannel? GetChannelFromBeaconProperties(BeaconProperties beaconProperties)
        {
            IChannel? ichFreq = null;
            var addr = beaconProperties.Address;
            if (addr != null)
            {
                ichFreq = addr.ChannelInformation;
            }

            return ichFreq;
        }
        /// <summary>
        /// Returns one entry per row selected in the Main tab, in the order
        /// GetAllSelectedRowsInMainTab gives them. The list can hold nulls for beacons without an
        /// address, and duplicates when rows share a channel. If an exception occurs, it is logged
        /// and the entries gathered so far are returned.
        /// </summary>
        private List<IChannel?> GetChannelsOfSelectedBeacons()
        {
            List<DataRowState> lstOfSelectedRows = GetAllSelectedRowsInMainTab();
            var lstFreqs = new List<IChannel?>();
            try
            {

                foreach (DataRowState drs in lstOfSelectedRows)
                {
                    var beaconUID = new BeaconDeviceUID(drs.ID);
                    var beaconProperties = m_DeviceProvider!.GetDevice(beaconUID).GetPropertiesCopy() as BeaconProperties;
                    IChannel? ichFreq = GetChannelFromBeaconProperties(beaconProperties!);
                    lstFreqs.Add(ichFreq);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return lstFreqs;
        }
    }
}
