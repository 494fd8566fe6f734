/*
 * Edits the watch-circle alarm and warning settings of the reference frame that PropertyContainer
 * looks up, with the frame as the single source of truth. UpdateUIAfterReferenceFrameChanged
 * copies the frame's settings into every control the operator has not touched, so pending edits
 * survive refreshes. ApplyChangedUISettings checks the radii against the chosen transition, writes
 * the values back to the frame and logs each one. While Apply runs, a shared flag makes refreshes
 * return at once. Changing the transition reorders the two radii, and the alarm checkbox gates the
 * warning checkbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex;
using System.Windows.Forms;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Tracking;


namespace Ixmebex.UIPropertyControls
{
    public partial class DoubleWatchCirclePropertyMain : PropertyBase
    {
        //The minimum radius for the symbol to be visible on the map is 2m. To minimize confusion among the
        //operators, a delta of 2 m between alarm and warning radii should allow a valid value. Validation is
        //still possible within the range of 0-1, for instance to hide the symbol on the map.
        const double MIN_RADIUS_DELTA = 2;

        /// <summary>
        /// True only for the span of ApplyChangedUISettings; any refresh that arrives while the
        /// frame is being written returns early, so it cannot overwrite controls that are still
        /// being read.
        /// </summary>
        bool m_bPreventUpdateDuringApply = false;

        /// <summary>
        /// Event wiring happens after InitializeComponent, because the designer creates the combo
        /// that the handler is attached to.
        /// </summary>
        public DoubleWatchCirclePropertyMain()
        {
            InitializeComponent();

            m_EntersLeavesComboBoxHost.SelectionChangedEvent += M_EntersLeavesComboBoxHost_SelectionChangedEvent;

            // The hysteresis box enforces a lower bound of 0.5 rather than the radius minimum used
            // below.
            m_HysteresisRangeBox.Box.MinValue = 0.5;//0.5 m is the min to apply for a vehicle

            // Minimum watch circle radius and Warning circle must be at least 3m larger for the map symbol to be displayed properly
            m_WatchCircleWarningRadiusRangeBox.Box.MinValue = MIN_RADIUS_DELTA + 1;
            // Both radius boxes get MIN_RADIUS_DELTA + 1 = 3 as their lower bound.
            m_WatchCircleRadiusRangeBox.Box.MinValue = MIN_RADIUS_DELTA + 1;

            // Until a refresh loads the real state, the alarm checkbox starts unchecked, so the
            // warning checkbox starts disabled.
            UpdateWatchCircleWarningCheckboxState();

            SettingDayTimeColorsChanged();
        }

        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            // The flag is set, so Apply is in progress and this refresh is skipped entirely.
            if (m_bPreventUpdateDuringApply)
                return;

            IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();

            if (referenceFrame == null || args == null)
                return;

            // Only notifications whose ModifiedField bitmask has the WatchCircleSettings bit act
            // here; all other frame changes are ignored.
            if ((args.ModifiedField & ReferenceFramePropertyField.WatchCircle) != 0)
            {
                // Each control is overwritten only when UserModified is false, so a value the
                // operator typed but has not applied is kept across refreshes.
                try
                {
                    //Update watch circle settings
                    if (!m_WatchCircleEnabledCheckBox.UserModified)
                        m_WatchCircleEnabledCheckBox.Checked = referenceFrame.GetWatchCircleAlarmEnabled();

                    if (!m_WatchCircleRadiusRangeBox.UserModified)
                        m_WatchCircleRadiusRangeBox.Range = referenceFrame.GetWatchCircleAlarmRadius();

                    if (!m_HysteresisRangeBox.UserModified)
                        m_HysteresisRangeBox.Range = referenceFrame.GetWatchCircleHysteresis();

                    if (!m_WatchCircleWarningEnabledCheckBox.UserModified)
                        m_WatchCircleWarningEnabledCheckBox.Checked = referenceFrame.GetWatchCircleWarningEnabled();

                    if (!m_WatchCircleWarningRadiusRangeBox.UserModified)
                        m_WatchCircleWarningRadiusRangeBox.Range = referenceFrame.GetWatchCircleWarningRadius();
                    
                    // Run after the alarm checkbox may have been reloaded, so the warning checkbox
                    // follows the frame's alarm state.
                    UpdateWatchCircleWarningCheckboxState();

                    // Candidates are uncloaked vehicles, beacon devices and vehicle reference
                    // points.
                    List<ReferenceFrameUID> referenceFrames = m_ReferenceFrameManager.GetAllUncloakedReferenceFrames().FindAll(u => u is VehicleReferenceFrameUID || u is BeaconDeviceUID || u is VehicleReferencePointReferenceFrameUID);
                    List<NameUIDPair> pairs = new List<NameUIDPair>();
                    foreach (ReferenceFrameUID uid in referenceFrames)
                    {
                        IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                        // The frame being edited is left out, so it cannot monitor itself.
                        if (frame.GetUID() != referenceFrame.GetUID())
                        {
                            // A frame with a parent is listed only when it is a vehicle reference
                            // point; other parented frames are skipped.
                            if (frame.GetParentUID() == null)
                                pairs.Add(new NameUIDPair(frame.GetName(), frame.GetUID()));
                            else if (frame.GetUID() is VehicleReferencePointReferenceFrameUID)
                                pairs.Add(new NameUIDPair(frame.GetName(), frame.GetUID()));
                        }
                    }
                    // The list is sorted before the combo is refilled, so item order and indexes
                    // are stable for the loop below.
                    pairs.Sort(new NameUIDPairSorter());

                    // Update monitored object list
                    m_MonitoredObjectComboBoxHost.Clear();
                    // Clearing and refilling the list drops any previous selection; the stored
                    // monitored object is selected again below.
                    m_MonitoredObjectComboBoxHost.AddRange(pairs.ToArray());

                    // Select monitored object
                    if (referenceFrame.GetWatchCircleMonitoredObjectUID() != null)
                    {
                        // The stored UID is resolved to a frame so its UID can be compared with
                        // the combo entries.
                        IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(referenceFrame.GetWatchCircleMonitoredObjectUID());
                        if (frame != null)
                        {
                            for (int i = 0; i < m_MonitoredObjectComboBoxHost.Count; ++i)
                            {
                                NameUIDPair pair = m_MonitoredObjectComboBoxHost.Items[i] as NameUIDPair;
                                // Matching is by UID, so entries that share a name are told
                                // apart.
                                if (pair.UID == frame.GetUID())
                                {
                                    m_MonitoredObjectComboBoxHost.SelectedIndex = i;
                                    break;
                                }
                            }
                        }
                    }

                    // By default, monitor the first item in the list if none is specified in the settings
                    if (!m_MonitoredObjectComboBoxHost.UserModified && m_MonitoredObjectComboBoxHost.SelectedIndex < 0
                        && pairs.Count == 1)
                    {
                        // Item 0 is chosen only when nothing is selected, the operator has not
                        // touched the combo, and the filtered candidate list holds exactly
                        // one frame.
                        m_MonitoredObjectComboBoxHost.SelectedIndex = 0;
                    }

                    //Update entering/leaving value
                    if (!m_EntersLeavesComboBoxHost.UserModified)
                    {
                        // The combo items are the description strings of the WatchCircleTransition
                        // values, and the selection is matched by description, not by enum value.
                        m_EntersLeavesComboBoxHost.Clear();
                        List<string> list = new List<string>(EnumSupport.GetDescriptionAttributesFromEnumType(typeof(WatchCircleTransition)));
                        m_EntersLeavesComboBoxHost.AddRange(list.Cast<object>().ToArray());
                        m_EntersLeavesComboBoxHost.SelectedItem = EnumSupport.GetDescriptionAttributeFromEnumValue((Enum)referenceFrame.GetWatchCircleTransition());
                    }

                }
                catch (Exception e)
                {
                    // Failures are logged and swallowed, so the panel keeps whatever the controls
                    // held when the exception was thrown.
                    WindowsEvent.Log(e);
                }
            }
        }

        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // Set before anything else, and cleared in finally, so early returns and exceptions
            // always reset it.
            m_bPreventUpdateDuringApply = true;
            try
            {
                IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();

                // A valid reference frame is required
                if (referenceFrame == null)
                    return false;

                // This category string groups all log entries written by one Apply for this frame.
                string sUserTransactionCategory = "Change WatchCircle " + referenceFrame.GetName();

                //A valid setting is required.
                if (m_WatchCircleWarningEnabledCheckBox.Checked)
                {
                    string sErrorMsg = string.Empty;
                    if (!IsAlarmWarningRangesValid(out sErrorMsg))
                    {
                        // An invalid pair blocks the whole Apply; nothing is written to the frame
                        // and false is returned. The radius check runs only when the warning is
                        // enabled.
                        MessageForm.ShowDialog(sErrorMsg, MessageBoxButtons.OK,
                            false, FormStartPosition.CenterScreen, new System.Drawing.Point(), new System.Drawing.Size());
                        return false;
                    }
                }

                NameUIDPair monitoredObject = m_MonitoredObjectComboBoxHost.SelectedItem as NameUIDPair;
                // With no monitored object selected, no setting is written, yet the method still
                // returns true.
                if (monitoredObject != null)
                {
                    //Apply Watch circle Alarm  
                    referenceFrame.SetWatchCircleAlarmEnabled(m_WatchCircleEnabledCheckBox.Checked);
                    // Each alarm setting is written to the frame and then logged with its new
                    // value, in the order enabled, radius, hysteresis, transition.
                    m_UserTransactionLog.LogUserTransaction(sUserTransactionCategory, "Enabled", m_WatchCircleEnabledCheckBox.Checked.ToString());

                    referenceFrame.SetWatchCircleAlarmRadius(m_WatchCircleRadiusRangeBox.Range);
                    m_UserTransactionLog.LogUserTransaction(sUserTransactionCategory, "Radius", m_WatchCircleRadiusRangeBox.Range.ToString());

                    referenceFrame.SetWatchCircleHysteresis(m_HysteresisRangeBox.Range);
                    m_UserTransactionLog.LogUserTransaction(sUserTransactionCategory, "Hysteresis", m_HysteresisRangeBox.Range.ToString());

                    // The selected description string is mapped back to its WatchCircleTransition
                    // value, the reverse of how the combo was filled.
                    referenceFrame.SetWatchCircleTransition((WatchCircleTransition)EnumSupport.GetEnumFromDescriptionAttribute(typeof(WatchCircleTransition), m_EntersLeavesComboBoxHost.SelectedItem.ToString()));
                    m_UserTransactionLog.LogUserTransaction(sUserTransactionCategory, "Transition", m_EntersLeavesComboBoxHost.SelectedItem.ToString());
                    
                    List<ReferenceFrameUID> referenceFrames = m_ReferenceFrameManager.GetAllUncloakedReferenceFrames().FindAll(u => u is VehicleReferenceFrameUID || u is BeaconDeviceUID);

                    //APply Watch circle Warning
                    ReferenceFrameUID monitoredObjectUID = monitoredObject.UID as ReferenceFrameUID;
                    // The UID is stored even when the cast yields null; only the log entry below
                    // depends on it being non-null.
                    referenceFrame.SetWatchCircleMonitoredObjectUID(monitoredObjectUID);

                    referenceFrame.SetWatchCircleWarningEnabled(m_WatchCircleWarningEnabledCheckBox.Checked);
                    // The warning enabled state and warning radius are written without a log
                    // entry.
                    referenceFrame.SetWatchCircleWarningRadius(m_WatchCircleWarningRadiusRangeBox.Range);

                    if (monitoredObjectUID != null)
                    {
                        IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(monitoredObjectUID);
                        if (frame != null)
                        {
                            // The monitored object is logged by name, and only when its UID still
                            // resolves to a frame.
                            m_UserTransactionLog.LogUserTransaction(sUserTransactionCategory, "Monitored Object", frame.GetName());
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // An exception partway through leaves the settings written so far in place; it is
                // logged, and the method returns false.
                WindowsEvent.Log(e);
            }
            finally
            {
                // Clearing here re-enables refreshes whatever path left the try block.
                m_bPreventUpdateDuringApply = false;
            }

            return false;

        }

        /// <summary>
        /// Toggling the alarm, whether by the operator or by a refresh, re-gates the warning
        /// checkbox.
        /// </summary>
        void m_WatchCircleEnabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateWatchCircleWarningCheckboxState();
        }

        private void UpdateWatchCircleWarningCheckboxState()
        {
            // The warning can only be switched on while the alarm is enabled.
            m_WatchCircleWarningEnabledCheckBox.Enabled = m_WatchCircleEnabledCheckBox.Checked;
        }


        /// <summary>
        /// Returns true when the radii leave a gap of at least MIN_RADIUS_DELTA in the direction
        /// the transition needs, and otherwise returns false with a message for the operator.
        /// </summary>
        private bool IsAlarmWarningRangesValid(out string sError)
        {
            bool bValid = false;
            sError = string.Empty;
            try
            {
                // If this throws, for example when nothing is selected, the catch logs it and the
                // method returns false with an empty message.
                WatchCircleTransition eTransitionType = (WatchCircleTransition)EnumSupport.GetEnumFromDescriptionAttribute(typeof(WatchCircleTransition), m_EntersLeavesComboBoxHost.SelectedItem.ToString());

                if (eTransitionType == WatchCircleTransition.Entering)
                {
                    //Alarm radius must be less than warning
                    double dMinRange = m_WatchCircleRadiusRangeBox.Range + MIN_RADIUS_DELTA;
                    // Entering example: alarm 10 gives dMinRange 12, so warning 12 passes and
                    // warning 11 fails with "at least 12 m".
                    bValid = (m_WatchCircleWarningRadiusRangeBox.Range >= dMinRange);
                    if (!bValid)
                        sError = string.Format("The Warning radius value must be at least {0} m\nto be valid for use with the current Alarm radius.", dMinRange);
                }
                else if (eTransitionType == WatchCircleTransition.Leaving)
                {
                    //Alarm radius must be greater than warning
                    double dMinRange = m_WatchCircleWarningRadiusRangeBox.Range + MIN_RADIUS_DELTA;
                    // Leaving example: warning 10 requires an alarm of at least 12; an alarm of
                    // 11.5 fails.
                    bValid = (m_WatchCircleRadiusRangeBox.Range >= dMinRange);
                    if (!bValid)
                        sError = string.Format("The Alarm radius value must at least {0} m\nto be valid for use with the current Warning radius.", dMinRange);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            // A transition that matches neither branch leaves bValid false.
            return bValid;
        }

        private void SwapAlarmAndWarningRanges()
        {
            // Exchanges the two box values through a temporary; it only changes the boxes and
            // never writes to the frame.
            double dRange = m_WatchCircleWarningRadiusRangeBox.Range;
            m_WatchCircleWarningRadiusRangeBox.Range = m_WatchCircleRadiusRangeBox.Range;
            m_WatchCircleRadiusRangeBox.Range = dRange;
        }

        

        private void M_EntersLeavesComboBoxHost_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {                
                // Reordering happens only while neither radius has been edited by the operator, so
                // typed values are never swapped away.
                if (m_EntersLeavesComboBoxHost.SelectedItem != null && !m_WatchCircleWarningRadiusRangeBox.UserModified && !m_WatchCircleRadiusRangeBox.UserModified)
                {
                    WatchCircleTransition eTransitionType = (WatchCircleTransition)EnumSupport.GetEnumFromDescriptionAttribute(typeof(WatchCircleTransition), m_EntersLeavesComboBoxHost.SelectedItem.ToString());

                    // The swap orders the radii but does not enforce the 2 m gap; that is left to
                    // the check in Apply. Example: alarm 20 and warning 10 become alarm 10 and
                    // warning 20 when switching to Entering.
                    if (eTransitionType == WatchCircleTransition.Entering)
                    {
                        //Alarm radius must be less than warning
                        if (m_WatchCircleWarningRadiusRangeBox.Range < m_WatchCircleRadiusRangeBox.Range)
                            SwapAlarmAndWarningRanges();
                    }
                    else if (eTransitionType == WatchCircleTransition.Leaving)
                    {
                        //Alarm radius must be greater than warning
                        if (m_WatchCircleRadiusRangeBox.Range < m_WatchCircleWarningRadiusRangeBox.Range)
                            SwapAlarmAndWarningRanges();
                    }

                    IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();
                    if (referenceFrame != null)
                    {
                        // Each box counts as modified exactly when its value now differs from the
                        // frame's stored radius, so swapped values survive later refreshes and are
                        // written by Apply.
                        m_WatchCircleWarningRadiusRangeBox.UserModified = (m_WatchCircleWarningRadiusRangeBox.Range == referenceFrame.GetWatchCircleWarningRadius() ? false : true);
                        m_WatchCircleRadiusRangeBox.UserModified = (m_WatchCircleRadiusRangeBox.Range == referenceFrame.GetWatchCircleAlarmRadius() ? false : true);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void m_WatchCircleWarningEnabledCheckBox_Click(object sender, EventArgs e)
        {
            // Click fires on operator clicks and not when a refresh sets Checked, so after a
            // refresh the radius box keeps its earlier enabled state.
            m_WatchCircleWarningRadiusRangeBox.Enabled = m_WatchCircleWarningEnabledCheckBox.Checked;
        }
    }
}
