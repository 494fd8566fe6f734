/*
 * Part of the options dialog: it loads and clamps the data-logger log-age boxes, keeps each pair
 * of radio-button groups in step, and applies every edited setting when OK is pressed. Each
 * control carries a UserModified flag, and the OK handler acts only on flagged controls. It writes
 * each change to the display units, job file manager, dual redundancy manager, application
 * serializer or logger admin object, records it in the user transaction log, then clears all
 * flags. Transceiver power, gain and telemetry defaults are sent to the acoustic configuration
 * engine on every OK. Start-with-Windows is kept as one string value under the machine-wide Run
 * registry key, which is read to set the check box and written or removed when it changes.
 */
namespace Ixmebex.UI
{
    using System;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Ixmebex;
    using Ixmebex.DeviceManager;
    using TransceiverInterface = Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Helpers;
    using Ixmebex.NLogger;
    using Ixmebex.NLogger.Admin;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.UID;
    using Ixmebex.UI.Helpers;
    using Ixmebex.UIControls;

    /// <summary>
    /// Displays the options form
    /// </summary>
    public partial class OptionsForm : BaseForm
    {

        #region Event Socket Handlers

        /// <summary>
        /// Method to populate the data logger log age
        /// </summary>
        private void PopulateLogAge()
        {
            // Store the original value
            m_nLMPeriodOrig = (int)m_LoggerAdmin.SettingLMPeriod.TotalMinutes;

            // Splits the stored period, truncated to whole minutes, into hours and leftover
            // minutes; for example, 135 minutes gives 2 hours and 15 minutes. m_nLMPeriodOrig
            // stays as the baseline that LogAge_ValueChanged compares against.
            int nHours = m_nLMPeriodOrig / 60;
            int nMins = m_nLMPeriodOrig - (nHours * 60);

            // A value outside a box's range is clamped and the box is flagged, so the clamped
            // value differs from the stored one and is written back on OK. A period below the
            // hours minimum also raises the minutes to at least 10.
            if (nHours < m_LogAgeHoursNumericBox.MinValue)
            {
                nHours = (int)m_LogAgeHoursNumericBox.MinValue;
                m_LogAgeHoursNumericBox.UserModified = true;

                if (nMins < 10)
                {
                    nMins = 10;
                }
            }
            else if (nHours > m_LogAgeHoursNumericBox.MaxValue)
            {
                nHours = (int)m_LogAgeHoursNumericBox.MaxValue;
                m_LogAgeHoursNumericBox.UserModified = true;
            }

            // Minutes are clamped against their own box's range after the hours step, so a value
            // raised to 10 above is still checked against the minutes limits.
            if (nMins < m_LogAgeMinsNumericBox.MinValue)
            {
                nMins = (int)m_LogAgeMinsNumericBox.MinValue;
                m_LogAgeMinsNumericBox.UserModified = true;
            }
            else if (nMins > m_LogAgeMinsNumericBox.MaxValue)
            {
                nMins = (int)m_LogAgeMinsNumericBox.MaxValue;
                m_LogAgeMinsNumericBox.UserModified = true;
            }

            // Both boxes are set only after all clamping, so they show the final pair together.
            m_LogAgeHoursNumericBox.SetValue(nHours);
            m_LogAgeMinsNumericBox.SetValue(nMins);
        }

        /// <summary>
        /// Handles edits to either log-age box. It keeps the combined total above 10 minutes and at
        /// most 6 hours, and sets both boxes' flags by whether the total differs from the period
        /// loaded by PopulateLogAge.
        /// </summary>
        private void LogAge_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Total minutes are hours times 60 plus minutes; for example, 1 h 45 m gives 105.
                int nMinutes = (int)m_LogAgeMinsNumericBox.GetValue();
                int nTotalMins = (int)m_LogAgeHoursNumericBox.GetValue() * 60;
                nTotalMins += nMinutes;
                // A total of 10 minutes or less sets only the minutes box to 10, so 0 h 5 m
                // becomes 0 h 10 m. A total over 360 becomes exactly 6 h 0 m, so 6 h 30 m becomes
                // 6 h 0 m.
                if (nTotalMins <= 10)
                {
                    m_LogAgeMinsNumericBox.SetValue(10);
                }
                else if (nTotalMins > 6 * 60)
                {
                    m_LogAgeHoursNumericBox.SetValue(6);
                    m_LogAgeMinsNumericBox.SetValue(0);
                }

                // The comparison uses the total read at entry, before any clamping above. Both
                // boxes always get the same flag because the OK handler rebuilds the period from
                // both values together.
                if (m_nLMPeriodOrig != nTotalMins)
                {
                    m_LogAgeHoursNumericBox.UserModified = true;
                    m_LogAgeMinsNumericBox.UserModified = true;
                }
                else
                {
                    m_LogAgeHoursNumericBox.UserModified = false;
                    m_LogAgeMinsNumericBox.UserModified = false;
                }
            }
            catch (Exception exception)
            {
                // Errors are logged to the Windows event log and not shown to the user.
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Applies only settings whose controls are flagged as user-modified, in a fixed order, and
        /// logs each to the user transaction log. An exception stops the remaining steps, but the
        /// finally block still closes the dialog with OK, so some settings may be applied while
        /// later ones are not.
        /// </summary>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Set by any logger admin change and checked near the end to decide whether to
                // show the restart notice.
                bool changedLoggerSettings = false;
                if (m_AutoStartCheckBox.UserModified)
                {
                    // SetAutoStartProduct catches and reports its own registry errors, so this
                    // transaction is logged even when the registry write did not succeed.
                    this.SetAutoStartProduct(m_AutoStartCheckBox.Checked, ProductSettings.InstallName);
                    UserTransactionLog.LogUserTransaction("Change Options", "AutoStartSoftwareOnSystemStartup", m_AutoStartCheckBox.Checked.ToString());
                }

                if (m_AvailabledVehiclesValidatingComboBox.UserModified)
                {
                    // Clearing the selection resets the reference frame to null and writes no
                    // transaction log entry.
                    if (m_AvailabledVehiclesValidatingComboBox.SelectedItem != null)
                    {
                        // The selected item is used as an IReferenceFrame, and its UID is stored
                        // as a VehicleReferenceFrameUID.
                        IReferenceFrame frame = m_AvailabledVehiclesValidatingComboBox.SelectedItem as IReferenceFrame;
                        ReferenceFrameForPitchRollHeadingBoxes = frame.GetUID() as VehicleReferenceFrameUID;
                        UserTransactionLog.LogUserTransaction("Change Options", "ReferenceFrameForPitchRollHeadingBoxes", frame.GetName() );
                    }
                    else
                    {
                        ReferenceFrameForPitchRollHeadingBoxes = null;
                    }
                }

                if (m_WorldFramePositionDisplayFormatComboBox.UserModified)
                {
                    // SelectedItemTag is cast to UnitValue, so every item in this combo needs a
                    // UnitValue tag.
                    DisplayUnits.CurrentWorldFramePositionDisplayFormat = (UnitValue)m_WorldFramePositionDisplayFormatComboBox.SelectedItemTag;
                    UserTransactionLog.LogUserTransaction("Change Options", "WorldFramePositionDisplayFormat", DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Position));
                }
                if (m_LocalFramePositionDisplayFormatComboBox.UserModified)
                {
                    DisplayUnits.CurrentLocalFramePositionDisplayFormat = (UnitValue)m_LocalFramePositionDisplayFormatComboBox.SelectedItemTag;
                    UserTransactionLog.LogUserTransaction("Change Options", "LocalFramePositionDisplayFormat", DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Position));
                }

                // A flag on either radio button triggers one apply. Distance, speed, temperature
                // and pressure units always switch together as one metric or one US set.
                if (m_AllMetricRadioButton.UserModified || m_AllUSRadioButton.UserModified)
                {
                    if (m_AllMetricRadioButton.Checked)
                    {
                        DisplayUnits.CurrentDistanceUnits = UnitValue.Meters;
                        DisplayUnits.CurrentSpeedUnits = UnitValue.Metre_Per_Sec;
                        DisplayUnits.CurrentTemperatureUnits = UnitValue.Celsius;
                        DisplayUnits.CurrentPressureUnits = UnitValue.Barometric;
                    }
                    else
                    {
                        DisplayUnits.CurrentDistanceUnits = UnitValue.Yards;
                        DisplayUnits.CurrentSpeedUnits = UnitValue.Knots;
                        DisplayUnits.CurrentTemperatureUnits = UnitValue.Fahrenheit;
                        DisplayUnits.CurrentPressureUnits = UnitValue.PSI;
                    }
                        
                    UserTransactionLog.LogUserTransaction("Change Options", "AllMetric", m_AllMetricRadioButton.Checked.ToString());
                }

                // Skipped when no job file manager is present, even if the check box was edited.
                if (m_LockJobTemplateCheckBox.UserModified && (m_JobFileManager != null))
                {
                    // The current TemplateLock is logged as the old value before it is
                    // overwritten, so the log call must stay first.
                    UserTransactionLog.LogUserTransaction("Change Options", "LockJobTemplate", m_JobFileManager.TemplateLock.ToString(), m_LockJobTemplateCheckBox.Checked.ToString());
                    m_JobFileManager.TemplateLock = m_LockJobTemplateCheckBox.Checked;
                }

                // Dual redundancy is changed only when the product supports it and a manager
                // exists. A change in either direction needs Yes in a confirmation dialog.
                // Answering No leaves the manager unchanged, and the check box's flag is still
                // cleared further down.
                if (m_EnableDualRedundancyCheckBox.UserModified && ProductSettings.SupportsDualRedundancy() && m_DualRedundantManager != null)
                {
                    if (m_DualRedundantManager.DualRedundancyEnabled && (m_EnableDualRedundancyCheckBox.Checked == false))
                    {
                        if (MessageForm.ShowDialog("Dual Redundancy will be DISABLED.\r\n\r\n Proceed?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, Point.Empty, Size.Empty) == DialogResult.Yes)
                        {
                            // At this point the check box value is the new state the user has just
                            // confirmed.
                            m_DualRedundantManager.DualRedundancyEnabled = m_EnableDualRedundancyCheckBox.Checked;
                            UserTransactionLog.LogUserTransaction("Change Options", "DualRedundancyEnabled", m_EnableDualRedundancyCheckBox.Checked.ToString());
                        }
                    }
                    else if ((m_DualRedundantManager.DualRedundancyEnabled == false) && m_EnableDualRedundancyCheckBox.Checked)
                    {
                        if (MessageForm.ShowDialog("Dual Redundancy will be ENABLED.\r\n\r\n Proceed?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, Point.Empty, Size.Empty) == DialogResult.Yes)
                        {
                            m_DualRedundantManager.DualRedundancyEnabled = m_EnableDualRedundancyCheckBox.Checked;
                            UserTransactionLog.LogUserTransaction("Change Options", "DualRedundancyEnabled", m_EnableDualRedundancyCheckBox.Checked.ToString());
                        }
                    }
                }

                if (m_AllowTelegramsWRTReferencePointsCheckBox.UserModified)
                {
                    // Stored as the bool's string form, True or False, under the DeviceManager
                    // section.
                    s__ApplicationSerializer.SetSettingsData("DeviceManager", "ReportsAllowTelegramsWrtVehicleReferencePoints", m_AllowTelegramsWRTReferencePointsCheckBox.Checked.ToString());
                }

                // Check we have a logger admin instance in the prop test scenario
                if (m_LoggerAdmin != null)
                {
                    // Multipliers that convert megabyte and gigabyte box values to bytes; for
                    // example, 50 MB gives 52,428,800 bytes and 2 GB gives 2,147,483,648 bytes.
                    // They are long so the products cannot overflow 32 bits.
                    long MegaByte = 0x00100000; // 1024 * 1024  = 1 MB
                    long GigaByte = 0x40000000; // 1024 * 1048576 = 1 GB

                    // Check any logging settings have been updated
                    if (m_ServerTextBox.UserModified)
                    {
                        // Every logger block follows the same order: log the admin object's
                        // current value as the old value, assign the new value, then set
                        // changedLoggerSettings.
                        UserTransactionLog.LogUserTransaction("Logger Settings", "ServerName", m_LoggerAdmin.SettingServerName, m_ServerTextBox.Text.ToString());
                        m_LoggerAdmin.SettingServerName = m_ServerTextBox.Text.ToString();
                        changedLoggerSettings = true;
                    }

                    if (m_LogPeriodCheckPeriodSecondsNumericBox.UserModified)
                    {
                        TimeSpan checkPeriod;
                        // The box holds seconds and a TimeSpan tick is 100 ns, so seconds are
                        // multiplied by 10,000,000; for example, 30 seconds gives 300,000,000
                        // ticks.
                        checkPeriod = new TimeSpan((long)m_LogPeriodCheckPeriodSecondsNumericBox.GetValue() * 10000000);
                        UserTransactionLog.LogUserTransaction("Logger Settings", "LogMonitorCheckPeriod", m_LoggerAdmin.SettingLMCheckPeriod.ToString(), checkPeriod.ToString());
                        m_LoggerAdmin.SettingLMCheckPeriod = checkPeriod;
                        changedLoggerSettings = true;
                    }

                    if (m_ChangeLogOnAgeRadioButton.UserModified || m_ChangeLogOnSizeRadioButton.UserModified)
                    {
                        // The method depends on which button is checked, not which one was
                        // flagged. Age monitoring applies only when the age button is checked;
                        // otherwise size monitoring is used.
                        eAutoSwitchMethod eSwitchMethod = new eAutoSwitchMethod();
                        if (m_ChangeLogOnAgeRadioButton.Checked)
                        {
                            eSwitchMethod = eAutoSwitchMethod.Time;
                        }
                        else
                        {
                            eSwitchMethod = eAutoSwitchMethod.Size;
                        }
                        UserTransactionLog.LogUserTransaction("Logger Settings", "LogMonitorCheckMethod", m_LoggerAdmin.SettingLMMethod.ToString(), eSwitchMethod.ToString());
                        m_LoggerAdmin.SettingLMMethod = eSwitchMethod;
                        changedLoggerSettings = true;
                    }

                    if ((m_LogAgeHoursNumericBox.UserModified || m_LogAgeMinsNumericBox.UserModified))
                    {
                        // Hours and minutes are combined into total minutes and multiplied by
                        // 600,000,000 ticks per minute; for example, 2 h 15 m gives 135 minutes,
                        // 81,000,000,000 ticks, shown as 02:15:00.
                        TimeSpan logAge = new TimeSpan(((long)m_LogAgeHoursNumericBox.GetValue() * 60 + (long)m_LogAgeMinsNumericBox.GetValue()) * 600000000);
                        UserTransactionLog.LogUserTransaction("Logger Settings", "LogMonitorPeriod", m_LoggerAdmin.SettingLMPeriod.ToString(), logAge.ToString());
                        m_LoggerAdmin.SettingLMPeriod = logAge;
                        changedLoggerSettings = true;
                    }

                    if (m_ChangeLogFileOnSizeMBNumericBox.UserModified)
                    {
                        // The box is in megabytes and the admin object stores bytes; for example,
                        // 100 gives 104,857,600.
                        long logSize = (long)m_ChangeLogFileOnSizeMBNumericBox.GetValue() * MegaByte;
                        UserTransactionLog.LogUserTransaction("Logger Settings", "LogMonitorSize", m_LoggerAdmin.SettingLMSize.ToString(), logSize.ToString());
                        m_LoggerAdmin.SettingLMSize = logSize;
                        changedLoggerSettings = true;
                    }

                    if (m_ChangeLogFileOnEnforcedMaxSizeNumericBox.UserModified)
                    {
                        // Update the Logger Admin Object and save the new value to disk 
                        long logSize = (long)m_ChangeLogFileOnEnforcedMaxSizeNumericBox.GetValue() * MegaByte;
                        UserTransactionLog.LogUserTransaction("Logger Settings", "LogMonitorEnforcedMax", m_LoggerAdmin.SettingLMEnforcedMax.ToString(), logSize.ToString());
                        m_LoggerAdmin.SettingLMEnforcedMax = logSize;
                        changedLoggerSettings = true;
                    }

                    if (m_DiskSpaceCheckPeriodMinuteNumericBox.UserModified)
                    {
                        // The box is in minutes; for example, 5 gives 3,000,000,000 ticks, which
                        // is five minutes.
                        TimeSpan diskSpaceCheck = new TimeSpan((long)m_DiskSpaceCheckPeriodMinuteNumericBox.GetValue() * 600000000);
                        UserTransactionLog.LogUserTransaction("Logger Settings", "DiskSpaceCheckPeriod", m_LoggerAdmin.SettingDSMCheckPeriod.ToString(), diskSpaceCheck.ToString());
                        m_LoggerAdmin.SettingDSMCheckPeriod = diskSpaceCheck;
                        changedLoggerSettings = true;
                    }

                    if (m_MinimumThresholdNumericBox.UserModified)
                    {
                        // Disk space thresholds are entered in gigabytes and stored in bytes; for
                        // example, 4 gives 4,294,967,296. The minimum, warning and critical
                        // thresholds are written independently, and no ordering between them is
                        // checked here.
                        long threshold = (long)m_MinimumThresholdNumericBox.GetValue() * GigaByte;
                        UserTransactionLog.LogUserTransaction("Logger Settings", "DiskSpaceMinThreshold", m_LoggerAdmin.SettingDSMMinThreshold.ToString(), threshold.ToString());
                        m_LoggerAdmin.SettingDSMMinThreshold = threshold;
                        changedLoggerSettings = true;
                    }

                    if (m_WarningThresholdNumericBox.UserModified)
                    {
                        long threshold = (long)m_WarningThresholdNumericBox.GetValue() * GigaByte;
                        UserTransactionLog.LogUserTransaction("Logger Settings", "DiskSpaceWarningThreshold", m_LoggerAdmin.SettingDSMWarnThreshold.ToString(), threshold.ToString());
                        m_LoggerAdmin.SettingDSMWarnThreshold = threshold;
                        changedLoggerSettings = true;
                    }

                    if (m_CriticalThresholdNumericBox.UserModified)
                    {
                        long threshold = (long)m_CriticalThresholdNumericBox.GetValue() * GigaByte;
                        UserTransactionLog.LogUserTransaction("Logger Settings", "DiskSpaceCriticalThreshold", m_LoggerAdmin.SettingDSMCritThreshold.ToString(), threshold.ToString());
                        m_LoggerAdmin.SettingDSMCritThreshold = threshold;
                        changedLoggerSettings = true;
                    }

                    if (m_HouseKeepingCheckPeriodNumericBox.UserModified)
                    {
                        // Minutes times 60 seconds times 10,000,000 ticks. The whole product is
                        // cast to long at once, unlike the other boxes, where the value is cast
                        // first.
                        TimeSpan housekeeping = new TimeSpan((long)(m_HouseKeepingCheckPeriodNumericBox.GetValue() * 60 * 10000000));
                        UserTransactionLog.LogUserTransaction("Logger Settings", "HouseKeepingCheckPeriod", m_LoggerAdmin.SettingHKCheckPeriod.ToString(), housekeeping.ToString());
                        m_LoggerAdmin.SettingHKCheckPeriod = housekeeping;
                        changedLoggerSettings = true;
                    }

                    if (m_HouseKeepingLifespanRadioButton.UserModified || m_HouseKeepingNumberRadioButton.UserModified)
                    {
                        // As with the log switch method, the checked button decides the result:
                        // lifespan if that button is checked, otherwise log count.
                        eHouseKeepingMethod eHouseKeepMethod = new eHouseKeepingMethod();
                        if (m_HouseKeepingLifespanRadioButton.Checked)
                        {
                            eHouseKeepMethod = eHouseKeepingMethod.Lifespan;
                        }
                        else
                        {
                            eHouseKeepMethod = eHouseKeepingMethod.Number;
                        }
                        UserTransactionLog.LogUserTransaction("Logger Settings", "HouseKeepingMethod", m_LoggerAdmin.SettingHKMethod.ToString(), eHouseKeepMethod.ToString());
                        m_LoggerAdmin.SettingHKMethod = eHouseKeepMethod;
                        changedLoggerSettings = true;
                    }

                    if (m_HouseKeepingNumberOnlineNumericBox.UserModified)
                    {
                        // Online and offline log counts are separate settings, each read from its
                        // own box as an int.
                        UserTransactionLog.LogUserTransaction("Logger Settings", "HouseKeepingLogNumber", m_LoggerAdmin.SettingHKLogNum.ToString(), ((int)m_HouseKeepingNumberOnlineNumericBox.GetValue()).ToString());
                        m_LoggerAdmin.SettingHKLogNum = (int)m_HouseKeepingNumberOnlineNumericBox.GetValue();
                        changedLoggerSettings = true;
                    }
                    if (m_HouseKeepingNumberOfflineNumericBox.UserModified)
                    {
                        UserTransactionLog.LogUserTransaction("Logger Settings", "HouseKeepingLogNumberOffLine", m_LoggerAdmin.SettingHKLogNumOffline.ToString(), ((int)m_HouseKeepingNumberOfflineNumericBox.GetValue()).ToString());
                        m_LoggerAdmin.SettingHKLogNumOffline = (int)m_HouseKeepingNumberOfflineNumericBox.GetValue();
                        changedLoggerSettings = true;
                    }

                    if (m_HouseKeepingLifespanHoursOnlineNumericBox.UserModified)
                    {
                        // Hours are multiplied by 36,000,000,000 ticks per hour; for example, 24
                        // gives 864,000,000,000 ticks, one day.
                        TimeSpan lifeSpan = new TimeSpan((long)m_HouseKeepingLifespanHoursOnlineNumericBox.GetValue() * 3600000000 * 10);
                        UserTransactionLog.LogUserTransaction("Logger Settings", "HouseKeepingLifeSpan", m_LoggerAdmin.SettingHKLifespan.ToString(), lifeSpan.ToString());
                        m_LoggerAdmin.SettingHKLifespan = lifeSpan;
                        changedLoggerSettings = true;
                    }

                    if (m_HouseKeepingLifespanHoursOfflineNumericBox.UserModified)
                    {
                        // Same conversion as the online lifespan, stored in the separate offline
                        // setting.
                        TimeSpan lifeSpan = new TimeSpan((long)m_HouseKeepingLifespanHoursOfflineNumericBox.GetValue() * 3600000000 * 10);
                        UserTransactionLog.LogUserTransaction("Logger Settings", "HouseKeepingLifeSpanOffLine", m_LoggerAdmin.SettingHKLifespanOffline.ToString(), lifeSpan.ToString());
                        m_LoggerAdmin.SettingHKLifespanOffline = lifeSpan;
                        changedLoggerSettings = true;
                    }
                }

                // Clear the userModified flags on the controls.
                foreach (NavTabPage tabPage in m_OptionsTabControl.Controls)
                {
                    // Flags are cleared only after every change has been read, on both the
                    // standard controls and the combo controls of each tab page, so no control
                    // still reports an edit after its value has been applied.
                    if (tabPage.Controls.Count > 0)
                    {
                        Ixmebex.UIControls.Helpers.ClearUserModified(tabPage.Controls);
                        UACHelper.ClearProteusComboUserModified(tabPage.Controls);
                    }
                }

                // Logger changes are saved but not put into effect immediately; this only tells
                // the user a restart is needed.
                if (changedLoggerSettings)
                {
                    MessageForm.ShowDialog("Changes to Logger or Folder settings will only\r\ntake effect when the application is restarted", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, Point.Empty, Size.Empty);
                }

                // Runs on every OK, whether or not a transceiver control was edited, because these
                // combos are not checked for modification.
                this.UpdateTransceiverPowerAndGainSettings();
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
            finally
            {
                // Runs even after an exception, so the caller always receives OK.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Sends default transceiver settings to the acoustic configuration engine. In
        /// operating-range mode, power and gain come from the environmental manager's maximum
        /// range; otherwise the power and gain combos are applied directly. The three telemetry
        /// combos are applied in both modes.
        /// </summary>
        private void UpdateTransceiverPowerAndGainSettings()
        {
            if(m_UseOperatingRangeRadioButton.Checked == true)
            {
                // The operating-range path runs only if a gain item is selected and the power
                // combo text maps, through its description attribute, to a Range_Power other than
                // UNKNOWN. Otherwise nothing is stored, and OperatingRangePowerAndGain keeps its
                // previous value.
                if ((m_TransceiverGainCombo.SelectedItem != null) &&
                    ((TransceiverInterface.Range_Power)EnumSupport.GetEnumFromDescriptionAttribute(typeof(TransceiverInterface.Range_Power), m_TransceiverPowerCombo.SelectedItem.ToString()) != TransceiverInterface.Range_Power.Unknown))
                {
                    s__ApplicationSerializer.SetSettingsData("DeviceManager", "OperatingRangePowerAndGain", "true");
                    m_deviceProvider.GetAcousticConfigurationEngine().SetTransceiverPowerAndGainFromOperatingRange(m_environmentalManager.MaximumRange);
                    // Gain -1 is the value the manual path sends for the Auto item, so range-based
                    // setup ends with the gain set the same way Auto would set it.
                    m_deviceProvider.GetAcousticConfigurationEngine().SetDefaultTransceiverGain(-1);
                }
            }
            else
            {
                // Manual mode stores false before anything else, so the setting is updated even
                // when no gain item is selected.
                s__ApplicationSerializer.SetSettingsData("DeviceManager", "OperatingRangePowerAndGain", "false");
                if (m_TransceiverGainCombo.SelectedItem != null)
                {
                    string gainItem = m_TransceiverGainCombo.SelectedItem.ToString();
                    int gain;
                    TransceiverInterface.Range_Power range = (TransceiverInterface.Range_Power)EnumSupport.GetEnumFromDescriptionAttribute(typeof(TransceiverInterface.Range_Power), m_TransceiverPowerCombo.SelectedItem.ToString());

                    // A power description that maps to UNKNOWN leaves the engine's default power
                    // as it was, while the gain below is still applied.
                    if (range != TransceiverInterface.Range_Power.Unknown)
                    {
                        m_deviceProvider.GetAcousticConfigurationEngine().SetDefaultTransceiverPower(range);
                    }

                    // Auto maps to -1. Any other text must parse as an integer, for example 12
                    // sends gain 12; text that does not parse leaves the gain unchanged.
                    if (gainItem == "Auto")
                    {
                        m_deviceProvider.GetAcousticConfigurationEngine().SetDefaultTransceiverGain(-1);
                    }
                    else if (Int32.TryParse(gainItem, out gain) == true)
                    {
                        m_deviceProvider.GetAcousticConfigurationEngine().SetDefaultTransceiverGain(gain);
                    }
                }
                
            }

            // Each telemetry combo is applied on its own and only when it has a selection. The
            // initial enum value is used only if the item's ToString returns null; otherwise the
            // description lookup decides the value.
            if (m_TxTelemetryCombo.SelectedItem != null)
            {
                string telemetryItem = m_TxTelemetryCombo.SelectedItem.ToString();
                TransceiverInterface.Transmit_Telemetry tx = TransceiverInterface.Transmit_Telemetry.Enabled;
                if (telemetryItem != null)
                {
                    tx = (TransceiverInterface.Transmit_Telemetry)EnumSupport.GetEnumFromDescriptionAttribute(typeof(TransceiverInterface.Transmit_Telemetry), telemetryItem);
                }
                m_deviceProvider.GetAcousticConfigurationEngine().SetDefaultTransceiverTxTelemetry(tx);
            }

            if (m_RxTelemetryCombo.SelectedItem != null)
            {
                string telemetryItem = m_RxTelemetryCombo.SelectedItem.ToString();
                TransceiverInterface.Receive_Telemetry rx = TransceiverInterface.Receive_Telemetry.Automatic;
                if (telemetryItem != null)
                {
                    rx = (TransceiverInterface.Receive_Telemetry)EnumSupport.GetEnumFromDescriptionAttribute(typeof(TransceiverInterface.Receive_Telemetry), telemetryItem);
                }
                m_deviceProvider.GetAcousticConfigurationEngine().SetDefaultTransceiverRxTelemetry(rx);
            }

            if (m_TelemetryWaitCombo.SelectedItem != null)
            {
                string telemetryItem = m_TelemetryWaitCombo.SelectedItem.ToString();
                TransceiverInterface.Telemetry_Wait wait = TransceiverInterface.Telemetry_Wait.Auto;
                if (telemetryItem != null)
                {
                    wait = (TransceiverInterface.Telemetry_Wait)EnumSupport.GetEnumFromDescriptionAttribute(typeof(TransceiverInterface.Telemetry_Wait), telemetryItem);
                }
                m_deviceProvider.GetAcousticConfigurationEngine().SetDefaultTransceiverTelemetryWait(wait);
            }


        }

        /// <summary>
        /// Nothing is applied, stored or logged; the dialog simply closes with Cancel.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Choosing size-based switching enables the size box and reloads the age boxes from the
        /// logger admin object, then clears their flags. Age edits made before the switch, and any
        /// flags PopulateLogAge set while clamping, are therefore not written on OK. The age boxes'
        /// enabled state is set by the age button's handler.
        /// </summary>
        private void m_ChangeLogOnSizeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                m_ChangeLogFileOnSizeMBNumericBox.Enabled = m_ChangeLogOnSizeRadioButton.Checked;
                if (m_ChangeLogOnSizeRadioButton.Checked)
                {
                    this.PopulateLogAge();
                    m_LogAgeHoursNumericBox.UserModified = false;
                    m_LogAgeMinsNumericBox.UserModified = false;
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Mirrors the size handler: it enables the age boxes, reloads the size box through
        /// PopulateLogSize, and clears that box's flag so it is not written on OK.
        /// </summary>
        private void m_ChangeLogOnAgeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                m_LogAgeHoursNumericBox.Enabled = m_ChangeLogOnAgeRadioButton.Checked;
                m_LogAgeMinsNumericBox.Enabled = m_ChangeLogOnAgeRadioButton.Checked;
                if (m_ChangeLogOnAgeRadioButton.Checked)
                {
                    this.PopulateLogSize();
                    m_ChangeLogFileOnSizeMBNumericBox.UserModified = false;
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Count-based housekeeping enables both count boxes, then repopulates both lifespan boxes
        /// and clears their flags, so lifespan edits are dropped from the OK apply.
        /// </summary>
        private void m_HouseKeepingNumberRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                m_HouseKeepingNumberOnlineNumericBox.Enabled = m_HouseKeepingNumberRadioButton.Checked;
                m_HouseKeepingNumberOfflineNumericBox.Enabled = m_HouseKeepingNumberRadioButton.Checked;
                if (m_HouseKeepingNumberRadioButton.Checked)
                {
                    this.PopulateLogHouseKeepingLifeSpanOnLine();
                    this.PopulateLogHouseKeepingLifeSpanOffLine();
                    m_HouseKeepingLifespanHoursOnlineNumericBox.UserModified = false;
                    m_HouseKeepingLifespanHoursOfflineNumericBox.UserModified = false;
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Lifespan-based housekeeping enables both lifespan boxes, then repopulates both count
        /// boxes and clears their flags, so count edits are dropped from the OK apply.
        /// </summary>
        private void m_HouseKeepingLifespanRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                m_HouseKeepingLifespanHoursOnlineNumericBox.Enabled = m_HouseKeepingLifespanRadioButton.Checked;
                m_HouseKeepingLifespanHoursOfflineNumericBox.Enabled = m_HouseKeepingLifespanRadioButton.Checked;
                if (m_HouseKeepingLifespanRadioButton.Checked)
                {
                    this.PopulateLogHouseKeepingNumberOnLine();
                    this.PopulateLogHouseKeepingNumberOffline();
                    m_HouseKeepingNumberOnlineNumericBox.UserModified = false;
                    m_HouseKeepingNumberOfflineNumericBox.UserModified = false;
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// This function returns the architecture dependent Registry Key path for the HKLM Run node
        /// </summary>
        /// <returns>The Registry Key path declaring the startup Apps list</returns>
        private string GetRegistry_HKLM_CurrentVersionRun_KeyPath()
        {
            // Is64BitOperatingSystem depends on the operating system, not the process. On a 64-bit
            // OS the Wow6432Node path is used, which is the 32-bit registry view of the Run key.
            if (Environment.Is64BitOperatingSystem)
            {
                return @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Run";
            }
            else
            {
                return @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
            }
        }

        /// <summary>
        /// This function gets the current auto start product within the HKLM run node of the registry
        /// </summary>
        /// <returns>
        /// The application that will auto start - Marksman or Ranger2
        /// </returns>
        private string GetAutoStartProduct()
        {
            // Returns the Product group that s_ProductMatcher extracts from the stored Run
            // command. It returns an empty string when the key or value is missing, the read
            // fails, or the command does not match.
            string autoStartProduct = string.Empty;
            string exeRunStringWithSwitch = string.Empty;
            try
            {
                string regKeyValue = this.GetRegistry_HKLM_CurrentVersionRun_KeyPath();
                using (RegistryKey reader = Registry.LocalMachine.OpenSubKey(regKeyValue))
                {
                    // A missing value returns null, and the as cast keeps it null. A missing key
                    // makes OpenSubKey return null, so the call here throws, and the catch below
                    // turns that into an empty result.
                    exeRunStringWithSwitch = reader.GetValue("DeNovo") as string;
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
                exeRunStringWithSwitch = string.Empty;
            }

            if (!string.IsNullOrEmpty(exeRunStringWithSwitch))
            {
                Match m = s_ProductMatcher.Match(exeRunStringWithSwitch);
                if (m.Success)
                {
                    autoStartProduct = m.Groups["Product"].Value;
                }
            }

            return autoStartProduct;
        }

        /// <summary>
        /// Writes or removes the same Run value that GetAutoStartProduct reads. Any registry
        /// exception is shown to the user with advice about raised privileges and is then logged;
        /// nothing is thrown to the caller.
        /// </summary>
        private void SetAutoStartProduct(bool bAutoStart, string sProduct)
        {
            string regKeyValue = this.GetRegistry_HKLM_CurrentVersionRun_KeyPath();

            try
            {
                // Write the registry entry
                if (bAutoStart)
                {
                    // Opened for writing. If the key cannot be found, nothing is written and no
                    // message is shown.
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regKeyValue, true))
                    {
                        if (key != null)
                        {
                            String sStartupAppString = "";
                            // sProduct is compared case-insensitively with one fixed product name
                            // to choose the executable path, and any other name takes the other
                            // path. The stored command is the quoted executable path followed by a
                            // space, /appType: and sProduct.
                            if (String.Compare(sProduct, "Marksman", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                sStartupAppString = "\"" + s_MarksmanEXEPath + "\"" + " /appType:" + sProduct;
                            }
                            else
                            {
                                sStartupAppString = "\"" + s_Ranger2EXEPath + "\"" + " /appType:" + sProduct;
                            }
                            key.SetValue("DeNovo", sStartupAppString, RegistryValueKind.String);
                        }
                    }
                }
                else
                {
                    // The value is deleted only when it currently names this install's product, so
                    // turning the option off never removes an entry written for another product.
                    if (this.GetAutoStartProduct() == ProductSettings.InstallName)
                    {
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regKeyValue, true))
                        {

                            key.DeleteValue("DeNovo");
                        }
                    }

                  
                }
            }
            catch (Exception exception)
            {
                // Shown for any failure in the registry steps above, not only a lack of
                // privileges.
                MessageForm.ShowDialog("Failed to change Auto Start\r\n" +
                                        "\r\n" +
                                        "This operation requires raised privileges to write to the Registry.\r\n" +
                                        "\r\n" +
                                        "To fix this, exit this application and then try one of the following:\r\n" +
                                        "\r\n" +
                                        "    • Go to Control Panel / \"User Accounts\" / \"Change User Account Control settings\"\r\n" +
                                        "      Then drag the notify slider down to \"Never Notify\" and press OK.\r\n" +
                                        "      You must then restart your computer.\r\n" +
                                        "\r\n" + 
                                        "    • Alternatively, log into your computer as an administrator",
                                        MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, Point.Empty, Size.Empty);
              
                WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// This function works out the whether the auto start app is checked. This reads the registry and then compares the product against the current application.
        /// e.g If we are in Marksman and we read back Ranger2 then we return a 0(Unchecked).
        /// </summary>
        private void PopulateAutoStartCheckBox()
        {
            // An empty result, caused by no entry or a failed read, and any other product's name
            // both leave the box unchecked. Only an exact, case-sensitive match with
            // ProductSettings.InstallName checks it.
            string sAutoStartProduct = this.GetAutoStartProduct();
            if (string.IsNullOrEmpty(sAutoStartProduct))
            {
                m_AutoStartCheckBox.Checked = false;
            }
            else if (sAutoStartProduct == ProductSettings.InstallName)
            {
                m_AutoStartCheckBox.Checked = true;
            }
            else
            {
                m_AutoStartCheckBox.Checked = false;
            }
        }
        #endregion
    }
}
