/*
 * Keeps the panel's beacon tables in step with the reference frame manager by reacting to its
 * batched notifications: frames added, changed, re-parented, deleted or moved, and manager-wide
 * changes. Each handler passes its work to the panel's Dispatcher with BeginInvoke at Render
 * priority, so the table updates run later on the dispatcher's thread, after the handler has
 * returned. Bulk work sets the shared WpfTable.SuspendVisualUpdates flag, clears it in a finally
 * block, then redraws once with UpdateAllTableVisuals. A change to a row's grouping removes the
 * row and adds it back through RemoveBeacon and AddBeacon. The tree items AddBeacon returns are
 * collected in a set and passed to SortTableAndUpdateApplyButton, so each affected group is sorted
 * once. Every queued action logs exceptions with WindowsEvent.Log instead of letting them escape
 * into the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Filters;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Tracking;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Control panel used for the Beacon Setup application
    /// </summary>
    public partial class BeaconControlPanel
    {
        #region Methods - Events

        /// <summary>
        /// One or more reference frames have been added to the reference frame manager
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList">The reference frame event arguments (ReferenceFrameBulkAddedEventArgs)</param>
        private void ReferenceFrameBulkAddedHandler(object sender, IList<EventArgs> eaList)
        {
            // The whole batch is handled in one queued action. sender and eaList are passed as the
            // invoke arguments and arrive as s and _eaList. BeginInvoke returns at once, so the
            // caller never waits for the table work.
            Dispatcher.BeginInvoke(new Action<object, IList<EventArgs>>((s, _eaList) =>
                                                                        {
                                                                            // The outer try covers collecting the UIDs. The
                                                                            // inner try further down exists so that the
                                                                            // suspended-updates flag is always restored.
                                                                            try
                                                                            {
                                                                                // Work out what UIDs have been added to the reference frame manager
                                                                                List<ReferenceFrameUID> referenceFrameUIDsAdded = new List<ReferenceFrameUID>();
                                                                                // Several bulk-add events can arrive in one list.
                                                                                // Their UIDs are merged into one list so the tables
                                                                                // are suspended and redrawn only once. Example:
                                                                                // events adding 3 frames and 2 frames give 5 UIDs
                                                                                // and a single redraw.
                                                                                foreach (EventArgs ea in _eaList)
                                                                                {
                                                                                    // An entry of any other event type becomes null here
                                                                                    // and is skipped, so it does not fail the rest of
                                                                                    // the batch.
                                                                                    ReferenceFrameBulkAddedEventArgs eventArgs = ea as ReferenceFrameBulkAddedEventArgs;
                                                                                    if (eventArgs != null)
                                                                                    {
                                                                                        referenceFrameUIDsAdded.AddRange(eventArgs.UIDsAdded);
                                                                                    }
                                                                                }
                                                                                // With no UIDs collected, the tables are neither
                                                                                // suspended nor redrawn.
                                                                                if (referenceFrameUIDsAdded.Count > 0)
                                                                                {
                                                                                    // SuspendVisualUpdates is set on the WpfTable type,
                                                                                    // not on one table instance, so it covers every
                                                                                    // tab's table while rows are added. It must be
                                                                                    // cleared in the finally below, or the tables would
                                                                                    // stay frozen.
                                                                                    WpfTable.SuspendVisualUpdates = true;

                                                                                    try
                                                                                    {
                                                                                        // AddBeacon returns the tree item (group header)
                                                                                        // that the row went into. The set keeps each item
                                                                                        // once, so five beacons added to one array give a
                                                                                        // single entry to sort.
                                                                                        HashSet<NameIDPair> treeItemsChanged = new HashSet<NameIDPair>();
                                                                                        // Order matters within each frame. The row must
                                                                                        // exist from AddBeacon before the prefix, the
                                                                                        // checkbox visibility and the user-modified state
                                                                                        // can be written into its cells.
                                                                                        foreach (ReferenceFrameUID referenceFrameUID in referenceFrameUIDsAdded)
                                                                                        {
                                                                                            // See if the reference frame needs to be added to the tables
                                                                                            BeaconDeviceUID beaconUID = referenceFrameUID as BeaconDeviceUID;
                                                                                            if (beaconUID == null)
                                                                                            {
                                                                                                continue;
                                                                                            }

                                                                                            // Add the beacon to the tables (regardless of whether it's a sub beacon or not)
                                                                                            treeItemsChanged.Add(AddBeacon(beaconUID));

                                                                                            // Make sure the beacon Prefix is up-to-date 
                                                                                            UpdateVLCTBeaconPrefix(beaconUID);

                                                                                            // Show or hide the text display and tracking bar checkboxes for the beacon
                                                                                            ShowHide_TextAndTrackingCheckboxesForBeacon(beaconUID);

                                                                                            // Set the "BeaconUserModified" value for the beacon according to its values
                                                                                            IDevice device = m_DeviceProvider.GetDevice(beaconUID);
                                                                                            // A frame with no device in the provider still gets
                                                                                            // its row, but its user-modified state is not set
                                                                                            // here.
                                                                                            if (device != null)
                                                                                            {
                                                                                                IBeacon beacon = device as IBeacon;
                                                                                                // GetPropertiesCopy is cast with as, so props is
                                                                                                // null when the device holds another properties
                                                                                                // type. beacon, props and the label string are
                                                                                                // passed to UpdateBeaconUserModifiedState as they
                                                                                                // are.
                                                                                                BeaconProperties props = device.GetPropertiesCopy() as BeaconProperties;
                                                                                                UpdateBeaconUserModifiedState(beacon, props, "End of ReferenceFrameAdded");
                                                                                            }
                                                                                        }

                                                                                        // Sort the beacons as required and update the apply button state
                                                                                        SortTableAndUpdateApplyButton(treeItemsChanged);
                                                                                    }
                                                                                    catch (Exception ex)
                                                                                    {
                                                                                        // Logged here so the finally still runs. An
                                                                                        // exception inside the loop skips the remaining UIDs
                                                                                        // and the sort, but the rows already added are still
                                                                                        // redrawn.
                                                                                        WindowsEvent.Log(ex);
                                                                                    }
                                                                                    finally
                                                                                    {
                                                                                        // Cleared before UpdateAllTableVisuals, which then
                                                                                        // redraws every table once with all the rows added
                                                                                        // above.
                                                                                        WpfTable.SuspendVisualUpdates = false;
                                                                                        UpdateAllTableVisuals();
                                                                                    }
                                                                                }
                                                                            }
                                                                            catch (Exception ex)
                                                                            {
                                                                                // Catches anything thrown outside the suspended
                                                                                // block, such as while the UIDs are collected, so
                                                                                // nothing escapes the dispatcher action.
                                                                                WindowsEvent.Log(ex);
                                                                            }
                                                                        }), System.Windows.Threading.DispatcherPriority.Render, sender, eaList);
        }


        /// <summary>
        /// One or more reference frames have changed within the reference frame manager
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList">The reference frame event arguments (ReferenceFrameChangedEventArgs)</param>
        private void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // All change events in the list are processed in one queued action, so the whole batch
            // ends with at most one re-sort.
            Dispatcher.BeginInvoke(new Action<object, IList<EventArgs>>((s, _eaList) =>
                                                                        {
                                                                            #region Thead Work

                                                                            // Set when a changed field is the column the table
                                                                            // is currently sorted by, or when a row was
                                                                            // re-added. Only then does the batch end with a
                                                                            // re-sort. Example: with the tables sorted by
                                                                            // Prefix, a name change sets it, but a manual depth
                                                                            // change does not.
                                                                            bool sortColumnChanged = false;
                                                                            // Collects the tree items returned by AddBeacon when
                                                                            // a row is regrouped further down, so
                                                                            // SortTableAndUpdateApplyButton can sort those
                                                                            // groups at the end.
                                                                            HashSet<NameIDPair> treeItemsChanged = new HashSet<NameIDPair>();
                                                                            
                                                                            foreach (EventArgs ea in _eaList)
                                                                            {
                                                                                // Each event has its own try, so a failure in one
                                                                                // event is logged and the loop moves on to the next
                                                                                // event.
                                                                                try
                                                                                {
                                                                                    ReferenceFrameChangedEventArgs eventArgs = ea as ReferenceFrameChangedEventArgs;

                                                                                    // Without the manager or the device provider nothing
                                                                                    // can be looked up. This return leaves the whole
                                                                                    // queued action, so the later events and the final
                                                                                    // re-sort are skipped as well.
                                                                                    if (m_ReferenceFrameManager == null || m_DeviceProvider == null)
                                                                                    {
                                                                                        return;
                                                                                    }

                                                                                    if (eventArgs == null)
                                                                                    {
                                                                                        continue;
                                                                                    }
                                                                                    // An event for a frame the manager does not return
                                                                                    // is skipped. Every cell update below reads its
                                                                                    // current values from this frame, not from the
                                                                                    // event.
                                                                                    IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(eventArgs.UID);
                                                                                    if (referenceFrame == null)
                                                                                    {
                                                                                        continue;
                                                                                    }
                                                                                    // The UID is tested against both types. A frame that
                                                                                    // is neither an array nor a beacon falls through
                                                                                    // both branches and changes nothing.
                                                                                    ArrayReferenceFrameUID arrayUID = eventArgs.UID as ArrayReferenceFrameUID;
                                                                                    BeaconDeviceUID beaconUID = eventArgs.UID as BeaconDeviceUID;

                                                                                    if (arrayUID != null)
                                                                                    {
                                                                                        // ModifiedField is a bit set, and each test below
                                                                                        // stands on its own, so one event can update several
                                                                                        // columns. For an array, only a name change matters:
                                                                                        // the header of its tree item is renamed, keyed by
                                                                                        // the array UID value.
                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                                                                                        {
                                                                                            UpdateAllTableTreeItemHeader(new NameIDPair(referenceFrame.GetName(), arrayUID.Value));
                                                                                        }
                                                                                    }
                                                                                    else if (beaconUID != null)
                                                                                    {
                                                                                        // A beacon property has changed so update the cell in its row
                                                                                        string currentSortColumn = GetCurrentSortColumnIdentifier();

                                                                                        // The Prefix column is filled from GetBeaconPrefix,
                                                                                        // so a name change refreshes it on all seven tabs.
                                                                                        // The value is written as Unmodified because it
                                                                                        // comes from the manager, not from a pending user
                                                                                        // edit.
                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                                                                                        {
                                                                                            IDeviceReferenceFrame deviceReferenceFrame = referenceFrame as IDeviceReferenceFrame;

                                                                                            // The row key is the UID's Value.
                                                                                            // ClearEastingsNorthingDepthQuality turns the same
                                                                                            // long back into a BeaconDeviceUID.
                                                                                            SetCell(BeaconTab.Main, referenceFrame.GetUID().Value, "Prefix", deviceReferenceFrame.GetBeaconPrefix(), ModificationState.Unmodified);
                                                                                            SetCell(BeaconTab.Tracking, referenceFrame.GetUID().Value, "Prefix", deviceReferenceFrame.GetBeaconPrefix(), ModificationState.Unmodified);
                                                                                            SetCell(BeaconTab.Advanced, referenceFrame.GetUID().Value, "Prefix", deviceReferenceFrame.GetBeaconPrefix(), ModificationState.Unmodified);
                                                                                            SetCell(BeaconTab.SensorsConfig, referenceFrame.GetUID().Value, "Prefix", deviceReferenceFrame.GetBeaconPrefix(), ModificationState.Unmodified);
                                                                                            SetCell(BeaconTab.HardwareStatus, referenceFrame.GetUID().Value, "Prefix", deviceReferenceFrame.GetBeaconPrefix(), ModificationState.Unmodified);
                                                                                            SetCell(BeaconTab.AdditionalStatus, referenceFrame.GetUID().Value, "Prefix", deviceReferenceFrame.GetBeaconPrefix(), ModificationState.Unmodified);
                                                                                            SetCell(BeaconTab.SensorData, referenceFrame.GetUID().Value, "Prefix", deviceReferenceFrame.GetBeaconPrefix(), ModificationState.Unmodified);
                                                                                            // Only a change in the column currently being sorted
                                                                                            // on sets the flag. Updates to other columns cannot
                                                                                            // change the row order.
                                                                                            if (currentSortColumn == "Prefix")
                                                                                            {
                                                                                                sortColumnChanged = true;
                                                                                            }
                                                                                        }

                                                                                        // GetDepthAidingDevice returns a name and UID pair,
                                                                                        // and the SensorDepthAiding cell shows it on the
                                                                                        // Sensor Config tab only.
                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.DepthSelection) != 0)
                                                                                        {
                                                                                            NameUIDPair depthAidingDeviceInfo = GetDepthAidingDevice(referenceFrame);
                                                                                            SetCell(BeaconTab.SensorsConfig, referenceFrame.GetUID().Value, "SensorDepthAiding", depthAidingDeviceInfo, ModificationState.Unmodified);

                                                                                            // If the depth aiding device is set to Manual then the Manual Depth value is refreshed in the sensor config tab too
                                                                                            if (depthAidingDeviceInfo.UID == DepthDeviceUID.Manual)
                                                                                            {
                                                                                                // Written only when the aiding device is Manual.
                                                                                                // With any other device the SensorManualDepth cell
                                                                                                // is left as it was.
                                                                                                SetCell(BeaconTab.SensorsConfig, referenceFrame.GetUID().Value, "SensorManualDepth", referenceFrame.GetManualDepth(), ModificationState.Unmodified);
                                                                                            }

                                                                                            if (currentSortColumn == "SensorDepthAiding")
                                                                                            {
                                                                                                sortColumnChanged = true;
                                                                                            }
                                                                                        }

                                                                                        // The cell is refreshed from the frame's
                                                                                        // GetManualDepth, so it shows the value the manager
                                                                                        // now holds, not the value that was typed.
                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.ManualDepth) != 0)
                                                                                        {
                                                                                            // No need to modify this in any other tabs - it's only user editable in the Sensor Config tab
                                                                                            SetCell(BeaconTab.SensorsConfig, referenceFrame.GetUID().Value, "SensorManualDepth", referenceFrame.GetManualDepth(), ModificationState.Unmodified);
                                                                                            if (currentSortColumn == "SensorManualDepth")
                                                                                            {
                                                                                                sortColumnChanged = true;
                                                                                            }
                                                                                        }

                                                                                        // GetDeploymentInfo fills four out values in one
                                                                                        // call. This pass uses only the key images and the
                                                                                        // notes; the notes go to each tab's Key cell as its
                                                                                        // extra argument.
                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.BeaconCalibrationState) != 0)
                                                                                        {
                                                                                            // Update the deployment images and notes to reflect the new correct records
                                                                                            BitmapImage[] keyImages = null;
                                                                                            NameIDPair deploymentInfo = null;
                                                                                            NameIDPair arrayInfo = null;
                                                                                            string deploymentNotes = string.Empty;
                                                                                            GetDeploymentInfo(referenceFrame, out arrayInfo, out deploymentInfo, out keyImages, out deploymentNotes);

                                                                                            // Loop through the tables which have a key symbol and update the values for that row
                                                                                            SetCell(BeaconTab.Main, referenceFrame.GetUID().Value, "Key", keyImages, ModificationState.Unmodified, deploymentNotes);
                                                                                            SetCell(BeaconTab.Tracking, referenceFrame.GetUID().Value, "Key", keyImages, ModificationState.Unmodified, deploymentNotes);
                                                                                            SetCell(BeaconTab.Advanced, referenceFrame.GetUID().Value, "Key", keyImages, ModificationState.Unmodified, deploymentNotes);
                                                                                            SetCell(BeaconTab.SensorsConfig, referenceFrame.GetUID().Value, "Key", keyImages, ModificationState.Unmodified, deploymentNotes);
                                                                                            SetCell(BeaconTab.HardwareStatus, referenceFrame.GetUID().Value, "Key", keyImages, ModificationState.Unmodified, deploymentNotes);
                                                                                            SetCell(BeaconTab.AdditionalStatus, referenceFrame.GetUID().Value, "Key", keyImages, ModificationState.Unmodified, deploymentNotes);
                                                                                            SetCell(BeaconTab.SensorData, referenceFrame.GetUID().Value, "Key", keyImages, ModificationState.Unmodified, deploymentNotes);
                                                                                        }

                                                                                        // The frame's current state is read, not a value
                                                                                        // from the event, so the cells reflect the latest
                                                                                        // state even when events are batched.
                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.TrackingState) != 0)
                                                                                        {
                                                                                            // Get the current state for the reference frame
                                                                                            State state = referenceFrame.GetState();

                                                                                            // Folding Unknown into Inactive means an unknown
                                                                                            // state also clears the position cells and shows an
                                                                                            // unticked tracking box.
                                                                                            if (state == State.NotSet)
                                                                                            {
                                                                                                // Treat Unknown as Inactive
                                                                                                state = State.NotTracking;
                                                                                            }

                                                                                            // Only Inactive clears the cells.
                                                                                            // ClearEastingsNorthingDepthQuality also checks the
                                                                                            // parent and calibration itself, so some array
                                                                                            // beacons keep their last position.
                                                                                            if (state == State.NotTracking)
                                                                                            {
                                                                                                // Clear the eastings, northings and depth quality when going Inactive
                                                                                                ClearEastingsNorthingDepthQuality(beaconUID.Value);
                                                                                            }

                                                                                            // The "TrackingState" cell actually shows a checkbox to user, and inside the checkbox is hidden text equal to "true" or "false" which
                                                                                            // is the value that has to be modified. The "state == State.Active" conversion determines whether the checkbox shows a 'tick' or not.
                                                                                            bool currentValue = state == State.Active;
                                                                                            // The tracking checkbox appears only on the Main and
                                                                                            // Tracking tabs, so only those two tabs are written.
                                                                                            // Example: Active gives true (ticked); Inactive or
                                                                                            // Unknown gives false.
                                                                                            SetCell(BeaconTab.Main, referenceFrame.GetUID().Value, "TrackingState", currentValue, ModificationState.Unmodified);
                                                                                            SetCell(BeaconTab.Tracking, referenceFrame.GetUID().Value, "TrackingState", currentValue, ModificationState.Unmodified);
                                                                                            if (currentSortColumn == "TrackingState")
                                                                                            {
                                                                                                sortColumnChanged = true;
                                                                                            }
                                                                                        }

                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.UpdateRate) != 0)
                                                                                        {
                                                                                            // The Main tab's UpdateRate cell is set from the
                                                                                            // effective rate in seconds. The last argument is
                                                                                            // s_ArrayBeaconUpdateRateAdvice when the parent is
                                                                                            // an array and null otherwise, so the advice goes
                                                                                            // away when a beacon leaves its array.
                                                                                            double currentValue = referenceFrame.GetEffectiveUpdateRateSeconds();

                                                                                            // If the effective update rate has been updated by the parent due to it being an array then show the advice
                                                                                            if (referenceFrame.GetParentUID() != null && referenceFrame.GetParentUID() is ArrayReferenceFrameUID)
                                                                                            {
                                                                                                SetCell(BeaconTab.Main, referenceFrame.GetUID().Value, "UpdateRate", currentValue, ModificationState.Unmodified, s_ArrayBeaconUpdateRateAdvice);
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                // Not an array so no need to display the Advice
                                                                                                SetCell(BeaconTab.Main, referenceFrame.GetUID().Value, "UpdateRate", currentValue, ModificationState.Unmodified, null);
                                                                                            }

                                                                                            if (currentSortColumn == "UpdateRate")
                                                                                            {
                                                                                                sortColumnChanged = true;
                                                                                            }
                                                                                        }

                                                                                        // The two display checkboxes exist only on the
                                                                                        // Tracking tab. Neither of them sets the sort flag,
                                                                                        // so toggling them never re-sorts the tables.
                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.IsOnTrackingBar) != 0)
                                                                                        {
                                                                                            SetCell(BeaconTab.Tracking, referenceFrame.GetUID().Value, "IsOnTrackingBar", referenceFrame.GetIsOnTrackingBar(), ModificationState.Unmodified);
                                                                                        }

                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.IsOnTextDisplay) != 0)
                                                                                        {
                                                                                            SetCell(BeaconTab.Tracking, referenceFrame.GetUID().Value, "IsOnTextDisplay", referenceFrame.GetIsOnTextDisplay(), ModificationState.Unmodified);
                                                                                        }

                                                                                        // This pass uses the deploymentInfo output of
                                                                                        // GetDeploymentInfo. The Tracking tab's Deployment
                                                                                        // column shows that value and can be sorted by it.
                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.BeaconCalibrationState) != 0)
                                                                                        {
                                                                                            // Update the deployment images and notes to reflect the new correct records
                                                                                            BitmapImage[] keyImages = null;
                                                                                            NameIDPair deploymentInfo = null;
                                                                                            NameIDPair arrayInfo = null;
                                                                                            string deploymentNotes = string.Empty;
                                                                                            GetDeploymentInfo(referenceFrame, out arrayInfo, out deploymentInfo, out keyImages, out deploymentNotes);

                                                                                            // Only the Tracking tab shows the deployment column
                                                                                            SetCell(BeaconTab.Tracking, referenceFrame.GetUID().Value, "Deployment", deploymentInfo, ModificationState.Unmodified);
                                                                                            if (currentSortColumn == "Deployment")
                                                                                            {
                                                                                                sortColumnChanged = true;
                                                                                            }
                                                                                        }

                                                                                        // Any of these four fields can change which control
                                                                                        // buttons and checkboxes a beacon should show, so
                                                                                        // they share one refresh. An event carrying several
                                                                                        // of them still refreshes only once.
                                                                                        if (((eventArgs.ModifiedField & ReferenceFramePropertyField.BeaconCalibrationState) != 0) ||
                                                                                            ((eventArgs.ModifiedField & ReferenceFramePropertyField.ConfigDataItem) != 0) ||
                                                                                            ((eventArgs.ModifiedField & ReferenceFramePropertyField.ConfigDataItem) != 0) ||
                                                                                            ((eventArgs.ModifiedField & ReferenceFramePropertyField.TrackingState) != 0))
                                                                                        {
                                                                                            // As the frequency, deployment location, transmitter and state may have changed then update the control buttons for this beacon
                                                                                            // ...but don't bother updating the text in text boxes
                                                                                            ShowHide_ControlsForBeacon(beaconUID, false);

                                                                                            // Update the text display and tracking bar checkboxes for this beacon
                                                                                            ShowHide_TextAndTrackingCheckboxesForBeacon(beaconUID);
                                                                                        }

                                                                                        // A cell update cannot move a row between groups.
                                                                                        // Removing the row and adding it back lets AddBeacon
                                                                                        // choose the group again, and the returned tree item
                                                                                        // is queued for sorting.
                                                                                        if ((eventArgs.ModifiedField & ReferenceFramePropertyField.UICategory) != 0)
                                                                                        {
                                                                                            // Remove the current beacon
                                                                                            RemoveBeacon(beaconUID, true);

                                                                                            // And then add it back in to take into account the change of grouping
                                                                                            treeItemsChanged.Add(AddBeacon(beaconUID));
                                                                                            // Set no matter which column is sorted, so this
                                                                                            // batch always ends by sorting the tree item the row
                                                                                            // was re-added to.
                                                                                            sortColumnChanged = true;

                                                                                            // Update the control state for the re-added beacon
                                                                                            ShowHide_ControlsForBeacon(beaconUID, false);

                                                                                            // Update the text display and tracking bar checkboxes for this beacon
                                                                                            ShowHide_TextAndTrackingCheckboxesForBeacon(beaconUID);
                                                                                        }
                                                                                    }
                                                                                }
                                                                                catch (Exception ex)
                                                                                {
                                                                                    WindowsEvent.Log(ex);
                                                                                }
                                                                            }

                                                                            // ReFrameAndReSort runs first. Then the tree items
                                                                            // collected in this batch are sorted and the apply
                                                                            // button state is updated. When no sorted column
                                                                            // changed and no row was re-added, neither call is
                                                                            // made.
                                                                            if (sortColumnChanged)
                                                                            {
                                                                                ReFrameAndReSort();
                                                                                SortTableAndUpdateApplyButton(treeItemsChanged);
                                                                            }

                                                                            #endregion // Thread Work

                                                                        }), System.Windows.Threading.DispatcherPriority.Render, sender, eaList);
        }


        /// <summary>
        /// A beacon or array reference frame has been added to or removed from a parent (either by a user in this app or externally)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList">The reference frame event arguments (ReferenceFrameParentChangedEventArgs)</param>
        private void ReferenceFrameParentChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // Re-parent events are handled in one queued action, so the collected tree items are
            // sorted once at the end.
            Dispatcher.BeginInvoke(new Action<object, IList<EventArgs>>((s, _eaList) =>
                                                                        {
                                                                            try
                                                                            {
                                                                                HashSet<NameIDPair> treeItemsChanged = new HashSet<NameIDPair>();
                                                                                foreach (EventArgs ea in _eaList)
                                                                                {
                                                                                    // A per-event try means that a failure while
                                                                                    // regrouping one beacon is logged and the next event
                                                                                    // is still handled.
                                                                                    try
                                                                                    {
                                                                                        ReferenceFrameParentChangedEventArgs eventArgs = ea as ReferenceFrameParentChangedEventArgs;
                                                                                        if (eventArgs == null)
                                                                                        {
                                                                                            return;
                                                                                        }

                                                                                        // Only beacon children are handled. When the child
                                                                                        // is an array, the as cast gives null and the check
                                                                                        // below skips the event.
                                                                                        BeaconDeviceUID beaconUID = eventArgs.ChildUID as BeaconDeviceUID;
                                                                                        ReferenceFrameUID newParentUID = eventArgs.NewParentUID;
                                                                                        ReferenceFrameUID oldParentUID = eventArgs.OldParentUID;

                                                                                        if (beaconUID == null || m_ReferenceFrameManager == null || m_DeviceProvider == null)
                                                                                        {
                                                                                            continue;
                                                                                        }

                                                                                        // True when exactly one of the two parents is null,
                                                                                        // that is, the beacon gained a parent or lost one.
                                                                                        // Example: old parent null and new parent an array
                                                                                        // gives true. A move straight from one array to
                                                                                        // another, with both set, gives false and leaves the
                                                                                        // row alone.
                                                                                        if (newParentUID == null && oldParentUID != null ||
                                                                                            newParentUID != null && oldParentUID == null)
                                                                                        {
                                                                                            // If a beacon is assigned or unassigned from an array then we remove it and re-add it in the main table
                                                                                            // just to ensure that rows do not stay in for example the wrong location on the main tab, or the editable E,N,D values get lost
                                                                                            RemoveBeacon(beaconUID, true);
                                                                                            // The row is rebuilt under its new parent, and the
                                                                                            // tree item it lands in is kept for the sort at the
                                                                                            // end of the batch.
                                                                                            treeItemsChanged.Add(AddBeacon(beaconUID));

                                                                                            // ClearEastingsNorthingDepthQuality reads the new
                                                                                            // parent to decide whether to clear. A beacon that
                                                                                            // has just left its array now has no parent and is
                                                                                            // cleared. One that has just joined an array with
                                                                                            // completed calibration keeps its values.
                                                                                            ClearEastingsNorthingDepthQuality(beaconUID.Value);

                                                                                            // When beacon added to array, its control button state needs updating too
                                                                                            ShowHide_ControlsForBeacon(beaconUID, true);
                                                                                            ShowHide_TextAndTrackingCheckboxesForBeacon(beaconUID);
                                                                                        }
                                                                                    }
                                                                                    catch (Exception ex)
                                                                                    {
                                                                                        WindowsEvent.Log(ex);
                                                                                    }
                                                                                }
                                                                                // Reached only if no entry caused an early return.
                                                                                // If no beacon gained or lost a parent, an empty set
                                                                                // is passed and still updates the apply button.
                                                                                SortTableAndUpdateApplyButton(treeItemsChanged);
                                                                            }
                                                                            catch (Exception ex)
                                                                            {
                                                                                WindowsEvent.Log(ex);
                                                                            }
                                                                        }), System.Windows.Threading.DispatcherPriority.Render, sender, eaList);
        }


        /// <summary>
        /// One or more reference frames have been deleted from the reference frame manager
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList">The reference frame event arguments (ReferenceFrameDeletedEventArgs)</param>
        private void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            // Unlike the add, change and parent handlers, each delete event is queued as its own
            // action. The tables are suspended, redrawn and the apply button updated once per
            // event.
            foreach (EventArgs ea in eaList)
            {
                // The lambda reads the loop variable ea directly. C# gives each foreach iteration
                // its own variable, so each queued action sees its own event; the e parameter
                // receives the same object.
                Dispatcher.BeginInvoke(new Action<object, EventArgs>((s, e) =>
                                                                     {
                                                                         try
                                                                         {
                                                                             ReferenceFrameDeletedEventArgs eventArgs = ea as ReferenceFrameDeletedEventArgs;
                                                                             // Two event types are handled: one listing specific
                                                                             // UIDs and one for deleting everything. Any other
                                                                             // entry ends the action at the next check.
                                                                             ReferenceFrameDeletedAllEventArgs eventArgsAll = ea as ReferenceFrameDeletedAllEventArgs;

                                                                             if (eventArgs == null && eventArgsAll == null)
                                                                             {
                                                                                 return;
                                                                             }

                                                                             if (eventArgs != null)
                                                                             {
                                                                                 // This check guards only the specific-UID case. The
                                                                                 // remove-all branch below runs without it.
                                                                                 if (m_ReferenceFrameManager == null || m_DeviceProvider == null)
                                                                                 {
                                                                                     return;
                                                                                 }

                                                                                 try
                                                                                 {
                                                                                     // Suspending redraws lets RemoveBeacons drop the
                                                                                     // whole UID list without a table redraw for each
                                                                                     // row.
                                                                                     WpfTable.SuspendVisualUpdates = true;

                                                                                     RemoveBeacons(eventArgs.UIDs, true);
                                                                                 }
                                                                                 catch (Exception ex)
                                                                                 {
                                                                                     WindowsEvent.Log(ex);
                                                                                 }
                                                                                 finally
                                                                                 {
                                                                                     // Runs even if removal failed, so the shared flag is
                                                                                     // never left set, and the rows already removed are
                                                                                     // redrawn once.
                                                                                     WpfTable.SuspendVisualUpdates = false;
                                                                                     UpdateAllTableVisuals();
                                                                                 }
                                                                             }
                                                                             else if (eventArgsAll != null)
                                                                             {
                                                                                 try
                                                                                 {
                                                                                     // The same suspend-and-restore pattern wraps
                                                                                     // RemoveAllBeacons, with one redraw at the end.
                                                                                     WpfTable.SuspendVisualUpdates = true;

                                                                                     RemoveAllBeacons();
                                                                                 }
                                                                                 catch (Exception ex)
                                                                                 {
                                                                                     WindowsEvent.Log(ex);
                                                                                 }
                                                                                 finally
                                                                                 {
                                                                                     WpfTable.SuspendVisualUpdates = false;
                                                                                     UpdateAllTableVisuals();
                                                                                 }
                                                                             }

                                                                             // Update whether the apply button is enabled or not
                                                                             EnableDisableApplyButton(true);
                                                                         }
                                                                         catch (Exception ex)
                                                                         {
                                                                             // Also catches a failure in
                                                                             // EnableDisableApplyButton, which runs after both
                                                                             // branches have restored the table visuals.
                                                                             WindowsEvent.Log(ex);
                                                                         }
                                                                      }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
            }
        }


        /// <summary>
        /// One or more reference frames have been changed within the reference frame manager
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList">The reference frame event arguments</param>
        private void ReferenceFrameManagerChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // Each manager-level event is queued separately. Only the user-defined array category
            // names flag is acted on; other manager changes are ignored here.
            foreach (EventArgs ea in eaList)
            {
                Dispatcher.BeginInvoke
                (
                    new Action<object, EventArgs>
                        (
                            (s, e) =>
                            {
                                try
                                {
                                    ReferenceFrameManagerChangedEventArgs eventArgs = ea as ReferenceFrameManagerChangedEventArgs;
                                    if (eventArgs == null)
                                    {
                                        return;
                                    }

                                    // ModifiedField is a bit set, so this test holds even when
                                    // other manager properties changed in the same event. The
                                    // names are then refreshed everywhere through
                                    // UpdateAllUserDefinedCategoryNames.
                                    if ((eventArgs.ModifiedField & ReferenceFrameManagerPropertyField.UICategoryName) != 0)
                                    {
                                        UpdateAllUserDefinedCategoryNames();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex);
                                }
                            }
                        ),
                        System.Windows.Threading.DispatcherPriority.Render,
                        sender,
                        ea
                    );
            }
        }


        /// <summary>
        /// One or more reference frames position has been changed within the reference frame manager
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList">ReferenceFramePositionChangedEventArgs ... the reference frame event arguments</param>
        private void ReferenceFramePositionChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // Each position event is queued on its own. It updates only the Tracking tab cells of
            // one beacon, so no redraw suspension or sorting is done.
            foreach (EventArgs ea in eaList)
            {
                Dispatcher.BeginInvoke
                (
                    new Action<object, EventArgs>
                        (
                            (s, e) =>
                            {
                                try
                                {
                                    IGridPositionObs position = (ea as ReferenceFramePositionChangedEventArgs).Position;
                                    // With no position there is nothing to show, and the row keeps
                                    // its current cells.
                                    if (position == null)
                                    {
                                        return;
                                    }

                                    // ParentUID of the position names the frame that moved. Only
                                    // beacons have table rows, so positions of any other frame are
                                    // ignored.
                                    ReferenceFrameUID uid = position.ParentUID;
                                    if (uid is BeaconDeviceUID)
                                    {
                                        // Update the eastings, northings and depth fields in the Tracking table (only if they are not fixed by the user)
                                        DataCellState dataCellE_N = GetCell(BeaconTab.Tracking, uid.Value, "Editable_E_N_D");
                                        // The Editable_E_N_D cell holds the box the user ticks to
                                        // fix the values by hand. When that cell is missing, the
                                        // values are treated as not fixed.
                                        IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                                        if (referenceFrame != null)
                                        {
                                            // A position is shown only for an active beacon, or
                                            // for one in an array whose calibration has completed.
                                            // Otherwise the update is dropped and the cells keep
                                            // what they had. Example: an inactive beacon in an
                                            // array with completed calibration still has its
                                            // position shown.
                                            bool beaconIsActiveAndHasEastingsNorthing = referenceFrame.GetState() == State.Active;
                                            bool beaconHasCalibratedPositions = referenceFrame.GetParentUID() != null && referenceFrame.GetParentUID() is ArrayReferenceFrameUID && referenceFrame.GetBeaconCalibrationState() == BeaconCalibrationState.Calibrated;
                                            if (beaconIsActiveAndHasEastingsNorthing || beaconHasCalibratedPositions)
                                            {
                                                bool beaconHasEastingsAndNorthingFixed = false;
                                                if (dataCellE_N != null)
                                                {
                                                    beaconHasEastingsAndNorthingFixed = dataCellE_N.GetChecked();
                                                }

                                                // When the fix box is ticked, the user's Eastings,
                                                // Northings and Depth stay, but Quality below is
                                                // still refreshed from the new position.
                                                if (!beaconHasEastingsAndNorthingFixed)
                                                {
                                                    // X and Y of the grid position start out as UTM
                                                    // easting and northing and are shown as they are
                                                    // unless the conversion below applies.
                                                    double easting = position.X;
                                                    double northing = position.Y;

                                                    // First convert between UTM and Lat/Long if required
                                                    if (DisplayUnits.CurrentWorldFramePositionDisplayFormat != WorldFramePositionDisplayFormat.Metres &&
                                                        DisplayUnits.IsSystemInWorldFrame)
                                                    {
                                                        double lat = 0;
                                                        double lon = 0;

                                                        // The conversion runs only when the system is in a
                                                        // world frame and the display format is not UTM. On
                                                        // success, the same columns are reused: Northings
                                                        // gets the latitude and Eastings the longitude. If
                                                        // it fails, the UTM values are shown unchanged.
                                                        if (m_GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(northing, easting, out lat, out lon))
                                                        {
                                                            northing = lat;
                                                            easting = lon;
                                                        }
                                                    }

                                                    // Now update the Eastings, Northings and Depth
                                                    SetCell(BeaconTab.Tracking, uid.Value, "Eastings", easting, ModificationState.Unmodified, null);
                                                    SetCell(BeaconTab.Tracking, uid.Value, "Northings", northing, ModificationState.Unmodified, null);
                                                    // Z is negated to give depth, so a Z of -125.0 shows
                                                    // as a depth of 125.0.
                                                    SetCell(BeaconTab.Tracking, uid.Value, "Depth", (position.Z * -1.0), ModificationState.Unmodified, null);
                                                }

                                                // Now update the quality column which is not editable
                                                SetCell(BeaconTab.Tracking, uid.Value, "Quality", position.HorizontalPositionSD, ModificationState.Unmodified, null);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Logged per event, so one bad position entry does not stop
                                    // the other queued position updates.
                                    WindowsEvent.Log(ex);
                                }
                            }
                        ),
                        System.Windows.Threading.DispatcherPriority.Render,
                        sender,
                        ea
                );
            }
        }


        /// <summary>
        /// Blanks out Eastings, Northings, Depth and Quality cells for this rowID
        /// </summary>
        /// <param name="rowID">Beacon identity</param>
        private void ClearEastingsNorthingDepthQuality(long rowID)
        {
            // Rebuilds the beacon UID from the row ID. The four Tracking position cells are
            // cleared only in three cases, so a beacon in an array with any other calibration
            // state keeps its last shown position. Called when a beacon goes Inactive and when it
            // gains or loses a parent.
            BeaconDeviceUID uid = new BeaconDeviceUID(rowID);
            IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);
            // A frame the manager does not return leaves the cells untouched.
            if (referenceFrame != null)
            {
                bool isInNoArray = referenceFrame.GetParentUID() == null;
                bool isPartOfArray = referenceFrame.GetParentUID() != null && referenceFrame.GetParentUID() is ArrayReferenceFrameUID && referenceFrame.GetBeaconCalibrationState() == BeaconCalibrationState.CalibrationFailed;
                bool isInVehicle = referenceFrame.GetParentUID() != null && referenceFrame.GetParentUID() is VehicleReferenceFrameUID;
                // Example: a beacon in an array with Completed calibration matches none of the
                // three cases and keeps its values, while the same beacon with Failed calibration
                // is cleared. A parent that is neither an array nor a vehicle also keeps the
                // values.
                if (isInNoArray || isPartOfArray || isInVehicle)
                {
                    // Writing null blanks each cell. The cells are marked Unmodified because
                    // clearing them is not a user edit, and no extra cell text is passed.
                    SetCell(BeaconTab.Tracking, rowID, "Eastings", null, ModificationState.Unmodified, null);
                    SetCell(BeaconTab.Tracking, rowID, "Northings", null, ModificationState.Unmodified, null);
                    SetCell(BeaconTab.Tracking, rowID, "Depth", null, ModificationState.Unmodified, null);
                    SetCell(BeaconTab.Tracking, rowID, "Quality", null, ModificationState.Unmodified, null);
                }
            }
        }

        #endregion // Methods - Events

    }
}
