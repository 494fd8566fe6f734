/*
 * Loads the riser profiling settings from the reference frame manager into the form's controls,
 * lets the user edit them, and on OK writes back and logs only the controls the user changed.
 * Subscribe must run before anything else. It stores the manager, device provider and log that
 * UpdateControls, ApplyChanges and UILockChange use, and passes the same objects to the beacon
 * table. ApplyChanges first checks the repeat period against the beacon spacing and then lets the
 * beacon table apply its own settings. Only if both succeed does it write the general settings and
 * clear the modified flags. Cancel closes the form without calling ApplyChanges.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Ixmebex.UI;
using Ixmebex.UI.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Helpers;
using Ixmebex.UIControls.Properties;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.SystemManager;

namespace Ixmebex.UIControls
{
    public partial class RPSConfigForm : BaseForm
    {
        /// <summary>
        /// These fields are set only by Subscribe and stay null until it runs, so UpdateControls,
        /// ApplyChanges and UILockChange all depend on Subscribe having been called first.
        /// </summary>
        UISubscriptionHub m_UISubscriptionHub;
        IReferenceFrameManager m_ReferenceFrameManager;
        IDeviceProvider m_DeviceProvider;
        IUserTransactionLog m_UserTransactionLog;

        /// <summary>
        /// Repeat period choices, in seconds, from 10 s up to 86400 s. UpdateControls finds the
        /// stored period in this list by exact TotalSeconds match, and ApplyChanges reads the
        /// chosen item's TotalSeconds back.
        /// </summary>
        HMSHelper[] m_AutomaticRepeatPeriods = new HMSHelper[]
        {
            new HMSHelper( 10),     new HMSHelper( 15),     new HMSHelper( 20),     new HMSHelper( 30),
            new HMSHelper( 60),     new HMSHelper(180),     new HMSHelper(600),     new HMSHelper(1200),
            new HMSHelper(1800),    new HMSHelper(3600),    new HMSHelper(7200),    new HMSHelper(21600),
            new HMSHelper(43200),   new HMSHelper(86400),
        };

        /// <summary>
        /// Beacon separation choices, in seconds, from 5 s to 3600 s; the 600 s default in
        /// ApplyChanges is one of them.
        /// </summary>
        HMSHelper[] m_BeaconSeparationIntervals = new HMSHelper[]
        {
            new HMSHelper(5),   new HMSHelper(10),      new HMSHelper(60),      new HMSHelper(120),
            new HMSHelper(300), new HMSHelper(600),     new HMSHelper(1200),    new HMSHelper(1800),
            new HMSHelper(3600),
        };

        /// <summary>
        /// Fills all three combos before any values are loaded. The collection mode combo holds the
        /// description strings of RiserProfilingMode values, which UpdateControls and ApplyChanges
        /// convert to and from the enum.
        /// </summary>
        public RPSConfigForm() : base()
        {
            InitializeComponent();
            m_OKButton.Enabled = true;

            m_AutomaticRepeatPeriodComboBox.AddRange(m_AutomaticRepeatPeriods);
            m_BeaconSeparationIntervalComboBox.AddRange(m_BeaconSeparationIntervals);
            m_CollectionModeComboBox.AddRange(EnumSupport.GetDescriptionAttributesFromEnumType(typeof(RiserProfilingMode)));

            // Called after the combos are filled so that their colours match the current scheme
            // from the start.
            SettingDayTimeColorsChanged();

            // Riser Profiling functions on ADCP data so auto close the config form when connection state is Zero
            this.m_eAutoCloseCondition = AutoCloseWindowCondition.ON_ZERO_BEACONS;
        }

        /// <summary>
        /// Runs the base colour update, then applies the current colour scheme to the Proteus
        /// combos found among this form's controls.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            Ixmebex.UI.Helpers.UACHelper.SetProteusComboColours(this.Controls, Settings.Default.ColourScheme);
        }

        /// <summary>
        /// Stores the dependencies, hands them to the beacon table, then loads the current values
        /// by passing the RiserProfileInfo flag, which is the only bit UpdateControls acts on.
        /// </summary>
        public void Subscribe(UISubscriptionHub uiHub, IReferenceFrameManager iRFM, IDeviceProvider iDP, IUserTransactionLog log)
        {
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_UserTransactionLog = log;
            m_UISubscriptionHub = uiHub;

            m_BeaconTable.Subscribe(m_UISubscriptionHub, m_ReferenceFrameManager, m_DeviceProvider, log);

            UpdateControls(ReferenceFramePropertyField.MonitoringConfig);
        }

        /// <summary>
        /// Unsubscribes the beacon table before the base form.
        /// </summary>
        public override void UnSubscribe()
        {
            m_BeaconTable.UnSubscribe();
            base.UnSubscribe();
        }

        /// <summary>
        /// Treats reason as a flag set and refreshes every general control when the
        /// RiserProfileInfo bit is present; any other reason changes nothing.
        /// </summary>
        private void UpdateControls(ReferenceFramePropertyField reason)
        {
            if ((reason & ReferenceFramePropertyField.MonitoringConfig) > 0)
            {
                // The mode is selected by its description string. If that string is not in the
                // combo, SelectedItem stays null and the first entry is chosen instead.
                m_CollectionModeComboBox.SelectedItem = EnumSupport.GetDescriptionAttributeFromEnumValue(m_ReferenceFrameManager.GetRiserProfilingMode());
                if (m_CollectionModeComboBox.SelectedItem == null)
                {
                    m_CollectionModeComboBox.SelectedIndex = 0;
                }

                // Uses exact double equality. A stored 7200 selects index 10, while a period not
                // in the list leaves the selection as it was, so ApplyChanges may fall back to its
                // 7200 default.
                double automaticRepeatPeriod = m_ReferenceFrameManager.GetRiserProfilingAutomaticRepeatPeriodSeconds();
                for (int i = 0; i < m_AutomaticRepeatPeriodComboBox.Count; i++)
                {
                    if ((m_AutomaticRepeatPeriodComboBox[i] as HMSHelper).TotalSeconds == automaticRepeatPeriod)
                    {
                        m_AutomaticRepeatPeriodComboBox.SelectedIndex = i;
                        break;
                    }
                }

                // Same matching for the separation interval: a stored 600 selects index 5.
                double beaconSeparationInterval = m_ReferenceFrameManager.GetRiserProfilingSeparationIntervalSeconds();
                for (int i = 0; i < m_BeaconSeparationIntervalComboBox.Count; i++)
                {
                    if ((m_BeaconSeparationIntervalComboBox[i] as HMSHelper).TotalSeconds == beaconSeparationInterval)
                    {
                        m_BeaconSeparationIntervalComboBox.SelectedIndex = i;
                        break;
                    }
                }

                // The checkbox shows the inverse of fast collection mode, so fast mode true leaves
                // it unchecked and hides the separation combo.
                m_EnableInterBeaconSpacingCheckBox.Checked = !m_ReferenceFrameManager.GetRiserProfilingFastCollectionMode();
                m_BeaconSeparationIntervalComboBox.IsVisible = m_EnableInterBeaconSpacingCheckBox.Checked;
                m_BeaconRetryLimitNumericBox.Value = m_ReferenceFrameManager.GetRiserProfilingMaxRetries();
                m_WaterCurrentAveragingSamplesNumericBox.Value = m_ReferenceFrameManager.GetRiserProfilingADOPAveragingSamples();
                // The manager stores these limits in mm/s and the speed boxes show them divided by
                // 1000. For example, 25 mm/s shows as 0.025, and ApplyChanges multiplies by 1000
                // again when writing.
                m_AquadoppSDLimitSpeedBox.Speed = m_ReferenceFrameManager.GetRiserProfilingADOP_SDLimit_mm_s() / 1000.0;
                m_AquadoppMaxBeamVelocityDiffSpeedBox.Speed = m_ReferenceFrameManager.GetRiserProfilingADOP_MaxBeamVelocityDiff_mm_s() / 1000.0;
                m_RiserAngleThresholdNumericBox.Value = m_ReferenceFrameManager.GetRiserProfilingThresholdAngle();
                m_AlarmCheckBox.Checked = m_ReferenceFrameManager.GetRiserProfilingThresholdEnabled();
                m_PhysicalBOPAbsoluteHeadingNumericBox.Value = m_ReferenceFrameManager.GetPhysicalBOPHeading();
                m_PhysicalRiserToBOPHeadingOffsetNumericBox.Value = m_ReferenceFrameManager.GetPhysicalRiserToBOPHeadingOffset();
            }
        }

        /// <summary>
        /// Returns false, leaving the dialog open, when the spacing check or the beacon table
        /// fails. In that case the collection mode is the only general setting that may still be
        /// written. Only the count of the depth-ordered beacon list is used.
        /// </summary>
        private bool ApplyChanges()
        {
            bool bRet = true;

            // Get a list of beacons in the riser, sorted by depth
            List<IReferenceFrame> beacons = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false);

            // Set a default for automaticRepeatPeriod
            double automaticRepeatPeriod = 7200;
            // Falls back to 7200 s when no repeat period is selected, for example when the stored
            // value matched no list entry.
            if (m_AutomaticRepeatPeriodComboBox.SelectedItem != null)
            {
                automaticRepeatPeriod = (m_AutomaticRepeatPeriodComboBox.SelectedItem as HMSHelper).TotalSeconds;
            }

            // Set a default for beaconSeparationInterval
            double beaconSeparationInterval = 600;
            // Falls back to 600 s when no separation interval is selected.
            if (m_BeaconSeparationIntervalComboBox.SelectedItem != null)
            {
                beaconSeparationInterval = (m_BeaconSeparationIntervalComboBox.SelectedItem as HMSHelper).TotalSeconds;
            }

            // Check the combination of usefastMode, automaticRepeatPeriod and beaconSeparationInterval
            // Note: Inter-beacon Spacing only applies if we're doing a full riser profile
            if (m_EnableInterBeaconSpacingCheckBox.Checked && automaticRepeatPeriod < beaconSeparationInterval * beacons.Count)
            {
                // For example, with 600 s spacing and 4 beacons the product is 2400 s, so a 1800 s
                // period is rejected and a 3600 s period passes. A period exactly equal to the
                // product also passes because the test uses <.
                MessageForm.ShowDialog("The Automatic Repeat Period must be greater than:" + Environment.NewLine + Environment.NewLine +
                "     Beacon Separation Interval  x  Number of Beacons (" + beacons.Count.ToString() + ")", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                bRet = false;
            }

            // The beacon table is applied only after the spacing check passes. If it returns
            // false, none of the settings below are written.
            if (bRet)
            {
                // Apply beacon settings
                bRet = m_BeaconTable.ApplyChanges(false);
            }

            if (bRet)
            {
                // Each setting is written and logged only when its control is marked UserModified,
                // so values the user left alone are not sent back to the manager.
                if (m_AutomaticRepeatPeriodComboBox.UserModified)
                {
                    m_ReferenceFrameManager.SetRiserProfilingAutomaticRepeatPeriodSeconds(automaticRepeatPeriod);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "AutomaticRepeatPeriod", automaticRepeatPeriod.ToString());
                }

                if (m_BeaconSeparationIntervalComboBox.UserModified)
                {
                    m_ReferenceFrameManager.SetRiserProfilingSeparationIntervalSeconds(beaconSeparationInterval);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "SeparationInterval", beaconSeparationInterval.ToString());
                }

                if (m_BeaconRetryLimitNumericBox.UserModified)
                {
                    // Rounded to the nearest whole number; the designer limits this box to 1
                    // through 10.
                    int maxBeaconRetries = (int)Math.Round(m_BeaconRetryLimitNumericBox.Value);
                    m_ReferenceFrameManager.SetRiserProfilingMaxRetries(maxBeaconRetries);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "MaxRetries", maxBeaconRetries.ToString());
                }

                if (m_WaterCurrentAveragingSamplesNumericBox.UserModified)
                {
                    // Rounded and cast to byte before it is sent to the manager.
                    byte samples = (byte)Math.Round(m_WaterCurrentAveragingSamplesNumericBox.Value);
                    m_ReferenceFrameManager.SetRiserProfilingADOPAveragingSamples(samples);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "ADOPAveragingSamples", samples.ToString());
                }

                if (m_AquadoppSDLimitSpeedBox.UserModified)
                {
                    // Converted back to mm/s for the manager, but the log records the displayed
                    // value. For example, 0.025 is written as 25 and logged as 0.025.
                    m_ReferenceFrameManager.SetRiserProfilingADOP_SDLimit_mm_s(m_AquadoppSDLimitSpeedBox.Speed * 1000);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "ADOP_SDLimit", m_AquadoppSDLimitSpeedBox.Speed.ToString());
                }

                if (m_AquadoppMaxBeamVelocityDiffSpeedBox.UserModified)
                {
                    m_ReferenceFrameManager.SetRiserProfilingADOP_MaxBeamVelocityDiff_mm_s(m_AquadoppMaxBeamVelocityDiffSpeedBox.Speed * 1000);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "ADOP_MaxBeamVelocityDiff", m_AquadoppMaxBeamVelocityDiffSpeedBox.Speed.ToString());
                }

                // This block runs before the alarm-enable block, so the restored state always
                // comes from the checkbox. If the checkbox was also modified, the next block sets
                // the same state again and logs it.
                if (m_RiserAngleThresholdNumericBox.UserModified)
                {
                    // Temporarily disable the alarm threshold if it was enabled, otherwise in an 'upload' operation the Riser Angle alarm may become active
                    // at the same time as we are programming in a new, higher threshold to prevent this happening
                    m_ReferenceFrameManager.SetRiserProfilingThresholdEnabled(false);

                    // Programme the new threshold in
                    m_ReferenceFrameManager.SetRiserProfilingThresholdAngle(m_RiserAngleThresholdNumericBox.Value);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "ThresholdAngle", m_RiserAngleThresholdNumericBox.Value.ToString());

                    // Now restore the riser profile alarm state
                    m_ReferenceFrameManager.SetRiserProfilingThresholdEnabled(m_AlarmCheckBox.Checked);
                }

                if (m_AlarmCheckBox.UserModified)
                {
                    m_ReferenceFrameManager.SetRiserProfilingThresholdEnabled(m_AlarmCheckBox.Checked);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "ThresholdEnabled", m_AlarmCheckBox.Checked.ToString());
                }

                if (m_EnableInterBeaconSpacingCheckBox.UserModified)
                {
                    // Stores the inverse of the checkbox, mirroring how UpdateControls reads fast
                    // collection mode.
                    m_ReferenceFrameManager.SetRiserProfilingFastCollectionMode(!m_EnableInterBeaconSpacingCheckBox.Checked);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "EnableInterBeaconSpacing", m_EnableInterBeaconSpacingCheckBox.Checked.ToString());
                }

                if (m_PhysicalBOPAbsoluteHeadingNumericBox.UserModified)
                {
                    m_ReferenceFrameManager.SetPhysicalBOPHeading(m_PhysicalBOPAbsoluteHeadingNumericBox.Value);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "BOPHeading", m_PhysicalBOPAbsoluteHeadingNumericBox.Value.ToString());
                }

                if (m_PhysicalRiserToBOPHeadingOffsetNumericBox.UserModified)
                {
                    m_ReferenceFrameManager.SetPhysicalRiserToBOPHeadingOffset(m_PhysicalRiserToBOPHeadingOffsetNumericBox.Value);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "RiserToBOPHeadingOffset", m_PhysicalRiserToBOPHeadingOffsetNumericBox.Value.ToString());
                }

                if (m_CollectionModeComboBox.UserModified)
                {
                    // If no item is selected, RPM_NotSet is written and the log receives a null
                    // value string.
                    RiserProfilingMode profilingMode = RiserProfilingMode.NotSet;

                    if (m_CollectionModeComboBox.SelectedItem != null)
                    {
                        profilingMode = (RiserProfilingMode)EnumSupport.GetEnumFromDescriptionAttribute(typeof(RiserProfilingMode), m_CollectionModeComboBox.SelectedItem as string);
                    }

                    m_ReferenceFrameManager.SetRiserProfilingMode(profilingMode);
                    m_UserTransactionLog.LogUserTransaction("RiserProfiling", "ProfilingMode", m_CollectionModeComboBox.SelectedItem as string);
                }

                // Runs only on success, so a second apply with no further edits writes nothing.
                Helpers.ClearUserModified(this.Controls);
            }
            else
            {
                // Only apply the new profiling model when it is valid, otherwise operation is inconsistent
                if (m_CollectionModeComboBox.UserModified)
                {
                    RiserProfilingMode profilingMode = RiserProfilingMode.NotSet;

                    if (m_CollectionModeComboBox.SelectedItem != null)
                    {
                        profilingMode = (RiserProfilingMode)EnumSupport.GetEnumFromDescriptionAttribute(typeof(RiserProfilingMode), m_CollectionModeComboBox.SelectedItem as string);
                    }

                    // On failure the mode is written only when it resolves to a real mode.
                    // ClearUserModified is not called here, so every edit stays marked for the
                    // next attempt.
                    if (profilingMode != RiserProfilingMode.NotSet)
                    {
                        m_ReferenceFrameManager.SetRiserProfilingMode(profilingMode);
                        m_UserTransactionLog.LogUserTransaction("RiserProfiling", "ProfilingMode", m_CollectionModeComboBox.SelectedItem as string);
                    }
                }
            }

            return bRet;
        }

        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // The form closes only when ApplyChanges succeeds. Otherwise it stays open with the
            // user's edits in place.
            if (ApplyChanges())
            {
                DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Closes without applying anything. Changes made earlier through other calls are not
        /// undone.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Wired in the designer to the inter-beacon spacing checkbox's CheckedChanged event. It
        /// shows the separation combo only while spacing is enabled, matching UpdateControls.
        /// </summary>
        private void m_FastModeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            m_BeaconSeparationIntervalComboBox.IsVisible = m_EnableInterBeaconSpacingCheckBox.Checked;
        }

        private void RPSConfigForm_Load(object sender, EventArgs e)
        {

        }

        protected override void UILockChange(UiLockReason reason, string sMsg)
        {
            // Logs a closing entry when the lock reason includes either of these flags, then
            // always defers to the base handling.
            if (reason.HasFlag(UiLockReason.UILR_UiAccessLocked) || reason.HasFlag(UiLockReason.UILR_AnyReason))
            {
                // This is an uncontrolled close of the form - log it
                m_UserTransactionLog.LogUserTransaction("RiserProfiling", "Closed following switch to Locked state");
            }

            // Allow postsetup chain to run
            base.UILockChange(reason, sMsg);
        }
    }
}
