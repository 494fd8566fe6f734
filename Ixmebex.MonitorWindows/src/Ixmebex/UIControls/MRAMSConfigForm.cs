/*
 * Edits the settings that pair a BOP beacon and an LFJ beacon for angle monitoring, and logs each
 * change it writes. Subscribe stores the reference frame manager, device provider and transaction
 * log, then fills the dialog: UpdateTranspondersAvailable builds the two beacon lists and
 * UpdateControls copies the current settings into the controls. Operator edits set each control's
 * UserModified flag, and on OK ApplySettings checks the pair and the thresholds, then writes back
 * only the modified values. Calibration sends two background inclinometer requests and passes
 * their readings onto the UI thread into the offset boxes. A shared timeout timer and two reply
 * flags decide when that wait ends.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmebex.UI;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Scheduler;
using Ixmebex.Colours;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using System.Timers;
using Ixmebex.DeviceManager;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Class to provide MRAMS Configuration dialog.
    /// </summary>
    public class MRAMSConfigForm : BaseForm
    {
        /// <summary>
        /// Stored by Subscribe but not read anywhere in this form.
        /// </summary>
        private UISubscriptionHub m_UISubscriptionHub;
        /// <summary>
        /// Source and destination of every setting shown here. UpdateControls and ApplySettings
        /// dereference it without a null check, so Subscribe must run before the dialog is used.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager;
        /// <summary>
        /// Resolves beacon UIDs to IBeacon devices for the inclinometer requests that run on
        /// background threads.
        /// </summary>
        private IDeviceProvider m_DeviceProvider;
        /// <summary>
        /// Set to true on the UI thread when a valid BOP calibration reading has been applied. The
        /// calibration wait ends only when this flag and the LFJ flag are both true.
        /// </summary>
        private bool m_bReceivedBOPReply;
        /// <summary>
        /// LFJ counterpart of m_bReceivedBOPReply. CloseTimeoutDialog and the cancel form's
        /// FormClosed handler clear both flags.
        /// </summary>
        private bool m_bReceivedLFJReply;
        /// <summary>
        /// Progress window shown during calibration. It is non-null only between the Calibrate
        /// click and CloseTimeoutDialog.
        /// </summary>
        private CancelCalibrationForm m_CancelCalibrationForm;
        private IUserTransactionLog m_UserTransactionLog;
        /// <summary>
        /// Holds the monitoring checkbox state, not the manager's value, taken when calibration
        /// starts. CloseTimeoutDialog writes it back to the manager after monitoring was forced off
        /// for the calibration.
        /// </summary>
        private bool m_bPreviousLFJAngleMonitoringEnabledCheckBoxState;
        /// <summary>
        /// Calibration timeout. Each valid reading restarts it, so it fires only after 25 s without
        /// a successful reply.
        /// </summary>
        NonReEntrantTimer m_CalibrationTimeoutTimer = new Ixmebex.Helpers.NonReEntrantTimer();

        /// <summary>
        /// Designer container. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private StandardButton m_CancelButton;
        private StandardGroupBox standardGroupBox1;
        private HeadingBox m_BOP_HeadingBox;
        private PitchRollBox m_BOP_PitchRollBox;
        private StandardLabel standardLabel1;
        private StandardGroupBox standardGroupBox3;
        private NumericBox m_CriticalDifferentialAngleThresholdNumericBox;
        private StandardCheckBox m_CriticalAlarmCheckBox;
        private StandardLabel standardLabel3;
        private StandardLabel standardLabel4;
        private StandardGroupBox standardGroupBox5;
        private PitchRollBox m_LFJ_PitchRollBox;
        private StandardLabel standardLabel6;
        private StandardLabel standardLabel7;
        private StandardLabel standardLabel9;
        private StandardCheckBox m_LFJAngleMonitoringEnabledCheckBox;
        private StandardButton m_CalibrateButton;
        private StandardLabel standardLabel2;
        private StandardLabel standardLabel11;
        private StandardLabel standardLabel8;
        protected StandardTextBox m_BOPCollectionMethodTextBox;
        protected StandardTextBox m_LFJCollectionMethodTextBox;
        private StandardLabel standardLabel12;
        private StandardButton m_BOPZeroButton;
        private StandardLabel standardLabel5;
        private StandardLabel standardLabel10;
        private StandardButton m_LFJZeroButton;
        private NumericBox m_BOP_UpdateNumericBox;
        private StandardLabel standardLabel13;
        private NumericBox m_LFJ_UpdateNumericBox;
        private StandardLabel standardLabel14;
        private StandardButton m_OKButton;
        private NumericBox m_WarningDifferentialAngleThresholdNumericBox;
        private StandardCheckBox m_WarningAlarmCheckBox;
        private StandardLabel standardLabel15;
        private StandardLabel standardLabel16;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// WPF combo hosted in elementHost1. Its item 0 is always the "None" string, and every
        /// later item is an IDeviceReferenceFrame.
        /// </summary>
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BOPComboBoxHost;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_LFJComboBoxHost;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MRAMSConfigForm()
        {
            // The designer controls must exist before the images, highlight flags and timer are
            // set up on them below.
            InitializeComponent();

            m_CalibrateButton.Image = ImageProvider.GetCalibrate20x20();
            m_OKButton.Image = ImageProvider.GetTickImage();         
            m_CancelButton.Image = ImageProvider.GetCancelImage();

            // With this flag set, a combo change made by the operator sets UserModified, which is
            // what ApplySettings checks before it reassigns a beacon.
            m_BOPComboBoxHost.HighlightOnUserModified = true;
            m_LFJComboBoxHost.HighlightOnUserModified = true;
            // 25000 ms gives 25 s for the first inclinometer reply and for each later one.
            m_CalibrationTimeoutTimer.Interval = 25000.0;
            m_CalibrationTimeoutTimer.Elapsed += m_CalibrationTimeoutTimer_Elapsed;
            // Applies the colour scheme once at start-up. Later scheme changes come through the
            // same override.
            this.SettingDayTimeColorsChanged();

            // Marks the form to close automatically when the UI enters the Locked state.
            // UILockChange logs that closure.
            m_eAutoCloseCondition = AutoCloseWindowCondition.Locked;
        }

        /// <summary>
        /// The hosted WPF combos are coloured by a separate helper over the Controls tree. The base
        /// class then colours the Windows Forms controls.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            Ixmebex.UI.Helpers.UACHelper.SetProteusComboColours(Controls, Properties.Settings.Default.ColourScheme);
            base.SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Subscribe to UI events.
        /// </summary>
        public void Subscribe(UISubscriptionHub hub, IReferenceFrameManager iRFM, IDeviceProvider iDP, IScheduler iScheduler, IUserTransactionLog log)
        {
            // All the collaborators are stored before UpdateControls runs, because it queries the
            // reference frame manager right away.
            m_UISubscriptionHub = hub;
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_UserTransactionLog = log;
            // Passing AllProperties sends the call into the full refresh branch of UpdateControls.
            UpdateControls(ReferenceFramePropertyField.All);
        }

        public override void UnSubscribe()
        {
            base.UnSubscribe();
        }

        /// <summary>
        /// Update Controls to match current state.
        /// Called when subscribing.
        /// </summary>
        private void UpdateControls(ReferenceFramePropertyField reason)
        {
            // A flags test. Any reason that shares a bit with AllProperties triggers the full
            // refresh, and any other reason leaves every control unchanged.
            if ((reason & ReferenceFramePropertyField.All) != 0)
            {
                UpdateTranspondersAvailable();

                IDeviceReferenceFrame BOPBeacon = m_ReferenceFrameManager.GetBOPBeacon();
                IDeviceReferenceFrame LFJBeacon = m_ReferenceFrameManager.GetLFJBeacon();

                // Default to NAN value to make the buttons disabled by default, in case there is no
                // BOP beacon/LFJ beacon selected
                double bopPitch = double.NaN;
                double bopRoll = double.NaN;
                double lfjPitch = double.NaN;
                double lfjRoll = double.NaN;

                if (BOPBeacon != null)
                {
                    // The last readings are fetched only to decide whether the "Use Last Reading"
                    // buttons can be enabled.
                    bopPitch = BOPBeacon.GetBeaconLastSensorReadingPitch();
                    bopRoll = BOPBeacon.GetBeaconLastSensorReadingRoll();
                    m_BOPComboBoxHost.SelectedItem = BOPBeacon;
                }
                else
                {
                    bopPitch = double.NaN;
                    bopRoll = double.NaN;
                    // Index 0 is the "None" entry that UpdateTranspondersAvailable always inserts
                    // first.
                    m_BOPComboBoxHost.SelectedIndex = 0;
                }

                if (LFJBeacon != null)
                {
                    lfjPitch = LFJBeacon.GetBeaconLastSensorReadingPitch();
                    lfjRoll = LFJBeacon.GetBeaconLastSensorReadingRoll();
                    m_LFJComboBoxHost.SelectedItem = LFJBeacon;
                }
                else
                {
                    lfjPitch = double.NaN;
                    lfjRoll = double.NaN;
                    m_LFJComboBoxHost.SelectedIndex = 0;
                }

                // The button is enabled only when both pitch and roll are numbers. For example,
                // pitch 1.2 with roll NaN keeps it disabled, so the zero handler never copies a
                // half-valid reading.
                if (double.IsNaN(bopPitch) || double.IsNaN(bopRoll))
                {
                    m_BOPZeroButton.Enabled = false;
                }
                else
                {
                    m_BOPZeroButton.Enabled = true;
                }

                if (double.IsNaN(lfjPitch) || double.IsNaN(lfjRoll))
                {
                    m_LFJZeroButton.Enabled = false;
                }
                else
                {
                    m_LFJZeroButton.Enabled = true;
                }

                if (BOPBeacon != null)
                {
                    // The heading is read from the manager, not from the beacon, and is shown only
                    // when a BOP beacon is assigned.
                    m_BOP_HeadingBox.Heading = m_ReferenceFrameManager.GetPhysicalBOPHeading();

                    m_BOP_PitchRollBox.Pitch = BOPBeacon.GetRiserProfilingPitchOffset();
                    m_BOP_PitchRollBox.Roll = BOPBeacon.GetRiserProfilingRollOffset();

                    // The collection mode depends on the device's DataReplyType. PPR shows the
                    // beacon's fixed update rate as read-only. Any other type shows the MRAMS
                    // collection interval, which the operator can edit and ApplySettings writes
                    // back.
                    if (((m_ReferenceFrameManager.GetDevice(BOPBeacon.GetUID() as BeaconDeviceUID))
                        .GetPropertiesCopy() as BeaconProperties).DataReplyType == CompattDataReplyType.PulsePosition)
                    {
                        m_BOPCollectionMethodTextBox.Text = "Pulse Position Ranging";
                        m_BOP_UpdateNumericBox.Value = BOPBeacon.GetUpdateRateSeconds();                        
                        m_BOP_UpdateNumericBox.ReadOnly = true;
                    }
                    else
                    {
                        m_BOPCollectionMethodTextBox.Text = "Telemetry";
                        m_BOP_UpdateNumericBox.Value = BOPBeacon.GetMRAMSCollectionIntervalSeconds();                        
                        m_BOP_UpdateNumericBox.ReadOnly = false;
                    }

                    ApplicationColours.AssignColoursToTextBox(m_BOP_UpdateNumericBox);
                    ApplicationColours.AssignColoursToTextBox(m_BOPCollectionMethodTextBox);
                }
                else
                {
                    // With no BOP beacon assigned, the combo, heading and offsets are flagged as
                    // modified. If the operator then picks beacon X and presses OK, ApplySettings
                    // assigns X and also writes heading 0.0 and pitch/roll 0.0/0.0 to it, with a
                    // log entry for each.
                    m_BOPComboBoxHost.UserModified = true;
                    m_BOPCollectionMethodTextBox.Text = string.Empty;
                    m_BOP_HeadingBox.Heading = 0.0;
                    m_BOP_HeadingBox.UserModified = true;
                    m_BOP_PitchRollBox.Pitch = 0.0;
                    m_BOP_PitchRollBox.Roll = 0.0;
                    m_BOP_PitchRollBox.UserModified = true;
                    m_BOP_UpdateNumericBox.ReadOnly = false;

                    // NaN leaves the update box blank. The designer sets InvalidValue to an empty
                    // string.
                    m_BOP_UpdateNumericBox.Value = double.NaN;

                    ApplicationColours.AssignColoursToTextBox(m_BOP_UpdateNumericBox);
                }

                if (LFJBeacon != null)
                {
                    m_LFJ_PitchRollBox.Pitch = LFJBeacon.GetRiserProfilingPitchOffset();
                    m_LFJ_PitchRollBox.Roll = LFJBeacon.GetRiserProfilingRollOffset();

                    if (((m_ReferenceFrameManager.GetDevice(LFJBeacon.GetUID() as BeaconDeviceUID))
                        .GetPropertiesCopy() as BeaconProperties).DataReplyType == CompattDataReplyType.PulsePosition)
                    {
                        m_LFJCollectionMethodTextBox.Text = "Pulse Position Ranging";
                        m_LFJ_UpdateNumericBox.Value = LFJBeacon.GetUpdateRateSeconds();                        
                        m_LFJ_UpdateNumericBox.ReadOnly = true;
                    }
                    else
                    {
                        m_LFJCollectionMethodTextBox.Text = "Telemetry";
                        m_LFJ_UpdateNumericBox.Value = LFJBeacon.GetMRAMSCollectionIntervalSeconds();                      
                        m_LFJ_UpdateNumericBox.ReadOnly = false;
                    }

                    ApplicationColours.AssignColoursToTextBox(m_LFJ_UpdateNumericBox);
                    ApplicationColours.AssignColoursToTextBox(m_LFJCollectionMethodTextBox);
                }
                else
                {
                    // Same as the BOP branch: picking an LFJ beacon later writes zero pitch/roll
                    // offsets to it on OK.
                    m_LFJComboBoxHost.UserModified = true;
                    m_LFJCollectionMethodTextBox.Text = string.Empty;
                    m_LFJ_PitchRollBox.Pitch = 0.0;
                    m_LFJ_PitchRollBox.Roll = 0.0;
                    m_LFJ_PitchRollBox.UserModified = true;
                    m_LFJ_UpdateNumericBox.ReadOnly = false;

                    m_LFJ_UpdateNumericBox.Value = double.NaN;

                    ApplicationColours.AssignColoursToTextBox(m_LFJ_UpdateNumericBox);
                }

                // Shows the manager's current monitoring state. The box is not flagged as
                // modified, so OK writes it back only if the operator toggles it.
                m_LFJAngleMonitoringEnabledCheckBox.Checked = m_ReferenceFrameManager.GetBOPToLFJMonitoringEnabled();

                // Both null, or the same beacon in both roles, leaves nothing to calibrate.
                // Calibration is also blocked while monitoring is on. When exactly one beacon is
                // assigned the button stays enabled, and the click handler then asks for both
                // beacons.
                if ((BOPBeacon == null && LFJBeacon == null)            //No beacons selected
                    || (BOPBeacon == LFJBeacon)                         //Same beacons selected
                    || m_ReferenceFrameManager.GetBOPToLFJMonitoringEnabled())      //Monitoring enabled
                {
                    m_CalibrateButton.Enabled = false;
                }
                else
                {
                    m_CalibrateButton.Enabled = true;
                }

                // The thresholds and their enable flags are always loaded, whether or not any
                // beacon is assigned.
                m_WarningDifferentialAngleThresholdNumericBox.Value = m_ReferenceFrameManager.GetBOPToLFJWarningThresholdAngle();
                m_WarningAlarmCheckBox.Checked = m_ReferenceFrameManager.GetBOPToLFJWarningThresholdEnabled();

                m_CriticalDifferentialAngleThresholdNumericBox.Value = m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdAngle();
                m_CriticalAlarmCheckBox.Checked = m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdEnabled();
            }
        }

        /// <summary>
        /// Updates the combo box of transponders available for the BOP and LFJ beacon selections.
        /// </summary>
        private void UpdateTranspondersAvailable()
        {
            try
            {
                m_BOPComboBoxHost.Clear();
                m_LFJComboBoxHost.Clear();

                // Every reference frame is examined. Only those with a BeaconDeviceUID and both a
                // device reference frame and a device behind them can become candidates.
                List<ReferenceFrameUID> allRFs = m_ReferenceFrameManager.GetAllReferenceFrames();

                List<IDeviceReferenceFrame> candidates = new List<IDeviceReferenceFrame>();
                foreach (ReferenceFrameUID ruid in allRFs)
                {
                    //  is it a beacon device UID?
                    if (ruid is BeaconDeviceUID)
                    {
                        IDeviceReferenceFrame dRF = m_ReferenceFrameManager.GetReferenceFrame(ruid) as IDeviceReferenceFrame;

                        if (dRF != null)
                        {
                            IDevice device = m_ReferenceFrameManager.GetDevice(ruid as DeviceUID);

                            if (device != null)
                            {
                                // GetPropertiesCopy returns the device's properties. Their
                                // concrete type below tells the beacon model and its inclinometer
                                // variant apart.
                                DeviceProperties props = device.GetPropertiesCopy();
                                if (props != null)
                                {
                                    IBeacon beacon = device as IBeacon;

                                    if (beacon != null)
                                    {
                                        CapabilityStatus bopInstallStatus = device.GetCapability(DeviceCapability.BOPInstallation);
                                        CapabilityStatus riserInstallStatus = device.GetCapability(DeviceCapability.RiserInstallation);


                                        bool isLPT = props is LPTBeaconProperties;
                                        bool isDPT = (props is DPTProperties);

                                        bool hasCompatt6Inclinometer = (props is GyroCompatt6Properties);
                                        bool hasCompatt5Inclinometer = (props is GyroCompatt5Properties);

                                        // An LPT beacon qualifies only if its current sensor
                                        // settings include an inclinometer, unless its properties
                                        // are GyroCompatt6Properties.
                                        if (isLPT && !hasCompatt6Inclinometer)
                                        {
                                            if (beacon.GetCurrentSettings().Sensors.Exists(t => t.Sensor == SensorType.RollPitch))
                                            {
                                                candidates.Add(dRF);
                                            }
                                        }
                                        else if (isDPT && !hasCompatt5Inclinometer)
                                        {
                                            if ((bopInstallStatus == CapabilityStatus.Installed) || (riserInstallStatus == CapabilityStatus.Installed))
                                            {
                                                candidates.Add(dRF);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                };

                // Sorts by GetName with the string's default culture-sensitive comparison, so both
                // combos show the same alphabetical order.
                candidates.Sort((rf1, rf2) =>
                {
                    return rf1.GetName().CompareTo(rf2.GetName());
                });

                // "None" goes in first, so index 0 always means no beacon. ApplySettings turns
                // that string into null through its "as IDeviceReferenceFrame" cast.
                m_BOPComboBoxHost.Add("None");
                m_LFJComboBoxHost.Add("None");

                foreach (IReferenceFrame item in candidates)
                {
                    m_BOPComboBoxHost.Add(item);
                    m_LFJComboBoxHost.Add(item);
                }

                //After a refresh, set combo box to none
                m_BOPComboBoxHost.SelectedIndex = 0;
                m_LFJComboBoxHost.SelectedIndex = 0;

                //Do the BOP and LFJ beacons have units with inclinometers?
                //If not then add them and the combo box will automatically select them.
                IDeviceReferenceFrame bopBeacon = m_ReferenceFrameManager.GetBOPBeacon();
                IDeviceReferenceFrame lfjBeacon = m_ReferenceFrameManager.GetLFJBeacon();

                // If the combo reports no selected item, the assigned BOP and LFJ beacons are
                // appended when their devices are Present, even if they failed the filter above.
                // Both beacons go into each combo.
                if (m_BOPComboBoxHost.SelectedItem == null)
                {
                    // GetDevice is dereferenced directly here. A null result would throw, and the
                    // catch below would log it.
                    if (bopBeacon != null && (m_ReferenceFrameManager.GetDevice(bopBeacon.GetUID() as DeviceUID).GetOperationalStatus() == OperationalStatus.Operational))
                    {
                        m_BOPComboBoxHost.Add(bopBeacon);
                    }

                    if (lfjBeacon != null && (m_ReferenceFrameManager.GetDevice(lfjBeacon.GetUID() as DeviceUID).GetOperationalStatus() == OperationalStatus.Operational))
                    {
                        m_BOPComboBoxHost.Add(lfjBeacon);
                    }
                }

                if (m_LFJComboBoxHost.SelectedItem == null)
                {
                    if (bopBeacon != null && (m_ReferenceFrameManager.GetDevice(bopBeacon.GetUID() as DeviceUID).GetOperationalStatus() == OperationalStatus.Operational))
                    {
                        m_LFJComboBoxHost.Add(bopBeacon);
                    }

                    if (lfjBeacon != null && (m_ReferenceFrameManager.GetDevice(lfjBeacon.GetUID() as DeviceUID).GetOperationalStatus() == OperationalStatus.Operational))
                    {
                        m_LFJComboBoxHost.Add(lfjBeacon);
                    }
                }
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Apply Settings
        /// </summary>
        private bool ApplySettings()
        {
            try
            {
                IDeviceReferenceFrame BOPBeacon = m_BOPComboBoxHost.SelectedItem as IDeviceReferenceFrame;
                IDeviceReferenceFrame LFJBeacon = m_LFJComboBoxHost.SelectedItem as IDeviceReferenceFrame;

                // Two nulls are allowed, which clears both assignments. Only a real beacon chosen
                // for both roles is rejected.
                if (BOPBeacon != null && BOPBeacon == LFJBeacon)
                {
                    MessageForm.ShowDialog("Please select different \r\nbeacons for the BOP and LFJ",
                                       MessageBoxButtons.OK,
                                       false, FormStartPosition.CenterScreen);
                    return false;
                }

                // The warning value must be strictly below the critical value. For example,
                // warning 5.0 with critical 5.0 is rejected, while 4.9 passes. If either box holds
                // NaN the comparison is false and the check passes.
                if (m_WarningDifferentialAngleThresholdNumericBox.Value >= m_CriticalDifferentialAngleThresholdNumericBox.Value)
                {
                    MessageForm.ShowDialog("Please select different \r\n warning threshold for the BOP and LFJ. \r\nIt should be less than the critical value.",
                                       MessageBoxButtons.OK,
                                       false, FormStartPosition.CenterScreen);
                    return false;
                }

                // LFJ is reassigned before BOP. A null selection, meaning "None", clears the
                // assignment and is logged as "None".
                if (m_LFJComboBoxHost.UserModified == true)
                {
                    if (LFJBeacon != null)
                    {
                        m_ReferenceFrameManager.SetLFJBeacon(LFJBeacon.GetUID() as BeaconDeviceUID);
                        m_UserTransactionLog.LogUserTransaction("MRAMS Config", "LFJ Beacon", LFJBeacon.GetName());
                    }
                    else
                    {
                        m_ReferenceFrameManager.SetLFJBeacon(null);
                        m_UserTransactionLog.LogUserTransaction("MRAMS Config", "LFJ Beacon", "None");
                    }
                }

                if (m_BOPComboBoxHost.UserModified == true)
                {
                    if (BOPBeacon != null)
                    {
                        m_ReferenceFrameManager.SetBOPBeacon(BOPBeacon.GetUID() as BeaconDeviceUID);
                        m_UserTransactionLog.LogUserTransaction("MRAMS Config", "BOP Beacon", BOPBeacon.GetName());
                    }
                    else
                    {
                        m_ReferenceFrameManager.SetBOPBeacon(null);
                        m_UserTransactionLog.LogUserTransaction("MRAMS Config", "BOP Beacon", "None");
                    }
                }

                // The heading, offsets and update period go to the beacon object chosen in the
                // combo, and only when one is chosen. Edits made with "None" selected are dropped.
                if (BOPBeacon != null)
                {
                    if (m_BOP_HeadingBox.UserModified)
                    {
                        m_ReferenceFrameManager.SetPhysicalBOPHeading(m_BOP_HeadingBox.Heading);
                        m_UserTransactionLog.LogUserTransaction("MRAMS Config", "BOPHeading", m_BOP_HeadingBox.Heading.ToString());
                    }

                    if (m_BOP_PitchRollBox.UserModified)
                    {
                        BOPBeacon.SetRiserProfilingPitchOffset(m_BOP_PitchRollBox.Pitch);
                        BOPBeacon.SetRiserProfilingRollOffset(m_BOP_PitchRollBox.Roll);
                        string str = "P=" + m_BOP_PitchRollBox.Pitch.ToString() + " R=" + m_BOP_PitchRollBox.Roll.ToString();
                        m_UserTransactionLog.LogUserTransaction("MRAMS Config", "BOP Pitch/Roll Offset", str);
                    }

                    // For a PPR beacon this box is read-only, so in practice only a telemetry
                    // beacon's interval is written here.
                    if(m_BOP_UpdateNumericBox.UserModified)
                    {
                        BOPBeacon.SetMRAMSCollectionIntervalSeconds(m_BOP_UpdateNumericBox.Value);
                        m_UserTransactionLog.LogUserTransaction("MRAMS Config", "BOP UpdateRate", m_BOP_UpdateNumericBox.Value.ToString());
                    }
                }

                if (LFJBeacon != null)
                {
                    if (m_LFJ_PitchRollBox.UserModified)
                    {
                        LFJBeacon.SetRiserProfilingPitchOffset(m_LFJ_PitchRollBox.Pitch);
                        LFJBeacon.SetRiserProfilingRollOffset(m_LFJ_PitchRollBox.Roll);
                        string str = "P=" + m_LFJ_PitchRollBox.Pitch.ToString() + " R=" + m_LFJ_PitchRollBox.Roll.ToString();
                        m_UserTransactionLog.LogUserTransaction("MRAMS Config", "LFJ Pitch/Roll Offset", str);
                    }

                    if (m_LFJ_UpdateNumericBox.UserModified)
                    {
                        LFJBeacon.SetMRAMSCollectionIntervalSeconds(m_LFJ_UpdateNumericBox.Value);
                        m_UserTransactionLog.LogUserTransaction("MRAMS Config", "LFJ UpdateRate", m_LFJ_UpdateNumericBox.Value.ToString());
                    }
                }

                if (m_LFJAngleMonitoringEnabledCheckBox.UserModified)
                {
                    m_ReferenceFrameManager.SetBOPToLFJMonitoringEnabled(m_LFJAngleMonitoringEnabledCheckBox.Checked);
                    m_UserTransactionLog.LogUserTransaction("MRAMS Config", "MonitoringEnabled", m_LFJAngleMonitoringEnabledCheckBox.Checked.ToString());
                }

                if (m_WarningDifferentialAngleThresholdNumericBox.UserModified)
                {
                    m_ReferenceFrameManager.SetBOPToLFJWarningThresholdAngle(m_WarningDifferentialAngleThresholdNumericBox.Value);
                    m_UserTransactionLog.LogUserTransaction("MRAMS Config", "WarningDifferentialAngleThreshold", m_WarningDifferentialAngleThresholdNumericBox.Value.ToString());
                }

                if (m_WarningAlarmCheckBox.UserModified)
                {
                    // This flag is cleared before the write. The other controls keep their
                    // UserModified flags after applying.
                    m_WarningAlarmCheckBox.UserModified = false;
                    m_ReferenceFrameManager.SetBOPToLFJWarningThresholdEnabled(m_WarningAlarmCheckBox.Checked);
                    m_UserTransactionLog.LogUserTransaction("MRAMS Config", "Warning Alarm Enabled", m_WarningAlarmCheckBox.Checked.ToString());
                }

                if (m_CriticalDifferentialAngleThresholdNumericBox.UserModified)
                {
                    m_ReferenceFrameManager.SetBOPToLFJCriticalThresholdAngle(m_CriticalDifferentialAngleThresholdNumericBox.Value);
                    m_UserTransactionLog.LogUserTransaction("MRAMS Config", "CriticalDifferentialAngleThreshold", m_CriticalDifferentialAngleThresholdNumericBox.Value.ToString());
                }

                if (m_CriticalAlarmCheckBox.UserModified)
                {
                    m_CriticalAlarmCheckBox.UserModified = false;
                    m_ReferenceFrameManager.SetBOPToLFJCriticalThresholdEnabled(m_CriticalAlarmCheckBox.Checked);
                    m_UserTransactionLog.LogUserTransaction("MRAMS Config", "Critical Alarm Enabled", m_CriticalAlarmCheckBox.Checked.ToString());
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
            // Reached after every write, and also after a caught exception.
            return true;
        }


        /// <summary>
        /// Process OK button click
        /// </summary>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            if (IsUpdateAllowed())
            {
                if (ApplySettings())
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        /// <summary>
        /// Actions performed when the GET button is clicked
        /// </summary>
        private void m_GetButton_Click(object sender, EventArgs e)
        {
            try
            {
                IDeviceReferenceFrame BOPBeacon = m_BOPComboBoxHost.SelectedItem as IDeviceReferenceFrame;
                IDeviceReferenceFrame LFJBeacon = m_LFJComboBoxHost.SelectedItem as IDeviceReferenceFrame;

         
                ThreadedRiserAngleStatusRequestDelegate bopWorker = new ThreadedRiserAngleStatusRequestDelegate(GetButtonBopRiserAngleStatusRequestThread);
                ThreadedRiserAngleStatusRequestDelegate lfjWorker = new ThreadedRiserAngleStatusRequestDelegate(GetButtonLfjRiserAngleStatusRequestThread);

                if (BOPBeacon != null)
                {
                    // The request goes out before the log entry is written, and a failure on the
                    // worker thread is logged there, not here.
                    bopWorker.BeginInvoke(BOPBeacon.GetUID(), null, null);
                    m_UserTransactionLog.LogUserTransaction("MRAMS", "BOP Manual Get");
                }

                if (LFJBeacon != null)
                {
                    lfjWorker.BeginInvoke(LFJBeacon.GetUID(), null, null);
                    m_UserTransactionLog.LogUserTransaction("MRAMS", "LFJ Manual Get");
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Resolves the beacon and requests one inclinometer measurement synchronously on the
        /// calling worker thread. The success flag and the returned data are discarded, and any
        /// exception is logged so the pool thread is not brought down.
        /// </summary>
        private void GetButtonBopRiserAngleStatusRequestThread(ReferenceFrameUID beaconRFUID)
        {
            try
            {
                IBeacon transponder = m_DeviceProvider.GetDevice(beaconRFUID as DeviceUID) as IBeacon;
                if (transponder != null)
                {
                    List<IDataItem> ds;
                    bool bOK = transponder.GetSensorMeasurementSynchronously(new List<SensorType>() { SensorType.RollPitch }, PCInstrumentTime.MinValue, true, out ds, true);
                }
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Same as the BOP request above, for the LFJ beacon.
        /// </summary>
        private void GetButtonLfjRiserAngleStatusRequestThread(ReferenceFrameUID beaconRFUID)
        {
            try
            {
                IBeacon transponder = m_DeviceProvider.GetDevice(beaconRFUID as DeviceUID) as IBeacon;
                if (transponder != null)
                {
                    List<IDataItem> ds;
                    bool bOK = transponder.GetSensorMeasurementSynchronously(new List<SensorType>() { SensorType.RollPitch }, PCInstrumentTime.MinValue, true, out ds, true);
                }
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Process Cancel button click
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Signature shared by the background inclinometer workers, which are started
        /// asynchronously with BeginInvoke.
        /// </summary>
        private delegate void ThreadedRiserAngleStatusRequestDelegate(ReferenceFrameUID beaconRFUID);

        /// <summary>
        /// Starts a calibration. It checks the lock and the two beacons, turns monitoring off,
        /// starts one request thread per beacon, then shows the cancel window and the timeout
        /// timer. The readings arrive later through UpdateBOPPitchRollBox and
        /// UpdateLFJPitchRollBox, and the wait ends in CloseTimeoutDialog.
        /// </summary>
        private void m_CalibrateButton_Click(object sender, EventArgs e)
        {
            if (IsUpdateAllowed())
            {
                IDeviceReferenceFrame BOPBeacon = m_BOPComboBoxHost.SelectedItem as IDeviceReferenceFrame;
                IDeviceReferenceFrame LFJBeacon = m_LFJComboBoxHost.SelectedItem as IDeviceReferenceFrame;

                if (BOPBeacon == null || LFJBeacon == null)
                {
                    MessageForm.ShowDialog("Please select beacons for the BOP and LFJ",
                                       MessageBoxButtons.OK,
                                       false, FormStartPosition.CenterScreen);
                    return;
                }

                if (BOPBeacon != null && BOPBeacon == LFJBeacon)
                {
                    MessageForm.ShowDialog("Please select different beacons for the BOP and LFJ",
                                       MessageBoxButtons.OK,
                                       false, FormStartPosition.CenterScreen);
                    return;
                }

                // The flags are cleared and the checkbox state saved before any worker starts, so
                // a fast reply cannot be cleared afterwards and the restore uses the state at the
                // moment of the click.
                m_bReceivedBOPReply = false;
                m_bReceivedLFJReply = false;
                m_bPreviousLFJAngleMonitoringEnabledCheckBoxState = m_LFJAngleMonitoringEnabledCheckBox.Checked;

                IBeacon bopTransponder = m_DeviceProvider.GetDevice(BOPBeacon.GetUID() as DeviceUID) as IBeacon;
                IBeacon lfjTransponder = m_DeviceProvider.GetDevice(LFJBeacon.GetUID() as DeviceUID) as IBeacon;

                // If either UID does not resolve to an IBeacon, the click does nothing and shows
                // no message. Monitoring is left as it was.
                if (lfjTransponder != null && bopTransponder != null)
                {
                    //disable monitoring
                    m_ReferenceFrameManager.SetBOPToLFJMonitoringEnabled(false);

                    // This blocks the UI thread for 200 ms between turning monitoring off and
                    // sending the requests.
                    System.Threading.Thread.Sleep(200);

                    ThreadedRiserAngleStatusRequestDelegate bopWorker = new ThreadedRiserAngleStatusRequestDelegate(BopRiserAngleStatusRequestThread);
                    ThreadedRiserAngleStatusRequestDelegate lfjWorker = new ThreadedRiserAngleStatusRequestDelegate(LfjRiserAngleStatusRequestThread);

                    bopWorker.BeginInvoke(BOPBeacon.GetUID(), null, null);
                    lfjWorker.BeginInvoke(LFJBeacon.GetUID(), null, null);

                    m_CancelCalibrationForm = new CancelCalibrationForm();
                    m_CancelCalibrationForm.FormClosed += m_CancelCalibrationForm_FormClosed;
                    m_CancelCalibrationForm.Show();
                    m_CancelCalibrationForm.BringToFront();

                    // The timer starts after the cancel window exists, so a timeout always has a
                    // window for CloseTimeoutDialog to close.
                    m_CalibrationTimeoutTimer.Start();
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread. The first pitch/roll observation in the reply decides the
        /// outcome: if it is valid, the timer restarts and the values are passed to the UI; if not,
        /// the wait ends with a sensor-error message. A reply with no pitch/roll observation
        /// changes nothing, and the timer then ends the wait.
        /// </summary>
        private void BopRiserAngleStatusRequestThread(ReferenceFrameUID beaconRFUID)
        {
            IBeacon transponder = m_DeviceProvider.GetDevice(beaconRFUID as DeviceUID) as IBeacon;
            if (transponder != null)
            {
                List<IDataItem> ds;
                // When GetSensorMeasurementSynchronously returns false, the code takes that as no
                // reply. This closes the wait at once instead of letting it time out.
                if (transponder.GetSensorMeasurementSynchronously(new List<SensorType>() { SensorType.RollPitch }, PCInstrumentTime.MinValue, true, out ds, true))
                {
                    foreach (IDataItem o in ds)
                    {
                        IPitchRollObs pro = o as IPitchRollObs;
                        if (pro != null)
                        {
                            if (pro.PitchRollValid == true)
                            {
                                // The timer is restarted on the UI thread by the update.
                                UpdateBOPPitchRollBox(pro.Pitch, pro.Roll);
                            }
                            else
                            {
                                CloseTimeoutDialog();
                                ShowFailureReason("BOP Beacon " + (transponder as IDevice).Name + ": Failed to return a valid inclinometer value.\r\nThe decoded reply shows a sensor error.");
                            }
                            // Any later observations in the list are ignored.
                            return;
                        }

                    }
                }
                else
                {
                    CloseTimeoutDialog();
                    ShowFailureReason("BOP Beacon " + (transponder as IDevice).Name + ": Inclinometer request had no reply");
                }
            }
        }

        /// <summary>
        /// LFJ counterpart of BopRiserAngleStatusRequestThread. A valid reading goes to
        /// UpdateLFJPitchRollBox, and failures use the same messages with "LFJ Beacon" in place of
        /// "BOP Beacon".
        /// </summary>
        private void LfjRiserAngleStatusRequestThread(ReferenceFrameUID beaconRFUID)
        {
            IBeacon transponder = m_DeviceProvider.GetDevice(beaconRFUID as DeviceUID) as IBeacon;
            if (transponder != null)
            {
                List<IDataItem> ds;
                if (transponder.GetSensorMeasurementSynchronously(new List<SensorType>() { SensorType.RollPitch }, PCInstrumentTime.MinValue, true, out ds, true))
                {
                    foreach (IDataItem o in ds)
                    {
                        IPitchRollObs pro = o as IPitchRollObs;
                        if (pro != null)
                        {
                            if (pro.PitchRollValid == true)
                            {
                                UpdateLFJPitchRollBox(pro.Pitch, pro.Roll);
                            }
                            else
                            {
                                CloseTimeoutDialog();
                                ShowFailureReason("LFJ Beacon " + (transponder as IDevice).Name + ": Failed to return a valid inclinometer value.\r\nThe decoded reply shows a sensor error.");
                            }
                            return;
                        }
                    }
                }
                else
                {
                    CloseTimeoutDialog();
                    ShowFailureReason("LFJ Beacon " + (transponder as IDevice).Name + ": Inclinometer request had no reply");
                }
            }
        }

        /// <summary>
        /// Signature used to post ShowFailureReason back onto the UI thread.
        /// </summary>
        private delegate void RiserAngleRequestFailed(string reason);

        /// <summary>
        /// Called from the worker threads. When the caller is off the UI thread it re-posts itself
        /// with BeginInvoke, so the message box is always opened by the UI thread and the worker
        /// does not wait for it.
        /// </summary>
        private void ShowFailureReason(string reason)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new RiserAngleRequestFailed(ShowFailureReason), reason);
            }
            else
            {
                MessageForm.ShowDialog(reason,
                                       MessageBoxButtons.OK,
                                       false, FormStartPosition.CenterScreen);
            }
        }

        /// <summary>
        /// Signature used to post pitch/roll updates from the workers onto the UI thread.
        /// </summary>
        private delegate void PitchRollBoxUpdateDelegate(double pitch, double roll);

        /// <summary>
        /// Runs the update on the UI thread, reposting itself when needed. This also makes the two
        /// reply flags change on one thread only. Setting UserModified makes OK write these values
        /// as the BOP offsets. The wait ends only once the LFJ reading has also arrived.
        /// </summary>
        private void UpdateBOPPitchRollBox(double pitch, double roll)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new PitchRollBoxUpdateDelegate(UpdateBOPPitchRollBox), pitch, roll);
            }
            else
            {
                // A reading that arrives after the wait has ended is not applied.
                if (m_CancelCalibrationForm == null)
                {
                    return;
                }

                // Stop followed by Start resets the 25 s countdown, giving the
                // other beacon a fresh full period to reply.
                m_CalibrationTimeoutTimer.Stop();
                m_CalibrationTimeoutTimer.Start();

                m_BOP_PitchRollBox.Pitch = pitch;
                m_BOP_PitchRollBox.Roll = roll;
                m_BOP_PitchRollBox.UserModified = true;

                m_bReceivedBOPReply = true;
                if (m_bReceivedLFJReply)
                {
                    CloseTimeoutDialog();
                }
            }
        }

        /// <summary>
        /// LFJ counterpart of UpdateBOPPitchRollBox. Whichever of the two readings arrives second
        /// triggers CloseTimeoutDialog.
        /// </summary>
        private void UpdateLFJPitchRollBox(double pitch, double roll)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new PitchRollBoxUpdateDelegate(UpdateLFJPitchRollBox), pitch, roll);
            }
            else
            {
                if (m_CancelCalibrationForm == null)
                {
                    return;
                }

                m_CalibrationTimeoutTimer.Stop();
                m_CalibrationTimeoutTimer.Start();

                m_LFJ_PitchRollBox.Pitch = pitch;
                m_LFJ_PitchRollBox.Roll = roll;
                m_LFJ_PitchRollBox.UserModified = true;

                m_bReceivedLFJReply = true;
                if (m_bReceivedBOPReply)
                {
                    CloseTimeoutDialog();
                }
            }
        }

        /// <summary>
        /// The timer's Elapsed event may be raised off the UI thread, so the handler re-posts
        /// itself with the same sender and arguments before it closes the wait and reports the
        /// timeout. Monitoring is restored by CloseTimeoutDialog before the message appears.
        /// </summary>
        private void m_CalibrationTimeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new ElapsedEventHandler(m_CalibrationTimeoutTimer_Elapsed), sender, e);
                }
                else
                {
                    CloseTimeoutDialog();
                    MessageForm.ShowDialog("Calibration Timed Out\r\n\r\nPlease check that BOP and LFJ beacon telemetry\r\nis functioning correctly, then try again.",
                                                MessageBoxButtons.OK,
                                                false, FormStartPosition.CenterScreen);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Signature used to post CloseTimeoutDialog onto the UI thread.
        /// </summary>
        private delegate void CloseTimeoutDialogDelegate();

        /// <summary>
        /// Single exit point for every calibration outcome: both readings received, a failed
        /// reading, or a timeout. On the UI thread it stops the timer, closes the cancel window,
        /// restores the monitoring state saved at the start and clears the reply flags.
        /// </summary>
        private void CloseTimeoutDialog()
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new CloseTimeoutDialogDelegate(CloseTimeoutDialog));
            }
            else
            {
                m_CalibrationTimeoutTimer.Stop();

                if (m_CancelCalibrationForm != null)
                {
                    // The field is cleared before closing, so the window's FormClosed handler
                    // only clears the reply flags.
                    CancelCalibrationForm cancelForm = m_CancelCalibrationForm;
                    m_CancelCalibrationForm = null;
                    cancelForm.Close();
                }

                //restore LFJ monitoring to its original state
                m_ReferenceFrameManager.SetBOPToLFJMonitoringEnabled(m_bPreviousLFJAngleMonitoringEnabledCheckBoxState);

                m_bReceivedBOPReply = false;
                m_bReceivedLFJReply = false;
            }
        }

        /// <summary>
        /// Runs when the cancel window closes, whether CloseTimeoutDialog closes it or the operator
        /// does. A reply that arrived before then no longer counts towards completing the pair.
        /// </summary>
        private void m_CancelCalibrationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (m_CancelCalibrationForm != null)
            {
                // Closed by the operator: end the calibration wait.
                m_CancelCalibrationForm = null;
                CloseTimeoutDialog();
            }
            m_bReceivedBOPReply = false;
            m_bReceivedLFJReply = false;
        }

        /// <summary>
        /// Copies the assigned BOP beacon's last pitch/roll reading into the offset boxes and flags
        /// them, so OK writes them as the new offsets. It reads the manager's assigned beacon, not
        /// the combo selection.
        /// </summary>
        private void m_BOPZeroButton_Click(object sender, EventArgs e)
        {
            IDeviceReferenceFrame BOPBeacon = m_ReferenceFrameManager.GetBOPBeacon();

            if (BOPBeacon != null)
            {
                double pitch = BOPBeacon.GetBeaconLastSensorReadingPitch();
                double roll = BOPBeacon.GetBeaconLastSensorReadingRoll();

                m_BOP_PitchRollBox.Pitch = pitch;
                m_BOP_PitchRollBox.Roll = roll;
                m_BOP_PitchRollBox.UserModified = true;
            }
        }

        /// <summary>
        /// LFJ counterpart of m_BOPZeroButton_Click, using the manager's assigned LFJ beacon.
        /// </summary>
        private void m_LFJZeroButton_Click(object sender, EventArgs e)
        {
            IDeviceReferenceFrame LFJBeacon = m_ReferenceFrameManager.GetLFJBeacon();

            if (LFJBeacon != null)
            {
                double pitch = LFJBeacon.GetBeaconLastSensorReadingPitch();
                double roll = LFJBeacon.GetBeaconLastSensorReadingRoll();

                m_LFJ_PitchRollBox.Pitch = pitch;
                m_LFJ_PitchRollBox.Roll = roll;
                m_LFJ_PitchRollBox.UserModified = true;
            }
        }

        /// <summary>
        /// Returns false while the UI is locked. In that case it also shows the lock message and
        /// calls Helpers.UndoModifictation_ForChildren on every child control, so the operator's
        /// pending edits are undone.
        /// </summary>
        private bool IsUpdateAllowed()
        {
            bool updateAllowed = true;
            if (UILockState.IsUILocked())
            {
                updateAllowed = false;
                MessageForm.ShowDialog(UILockState.GetLockMessage(), MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                Helpers.UndoModifictation_ForChildren(this.Controls);
            }
            return updateAllowed;
        }

        /// <summary>
        /// Writes a transaction log entry saying the dialog closed because of the lock before
        /// handing on to the base lock handling.
        /// </summary>
        protected override void UILockChange(UiLockReason reason, string sMsg)
        {
            m_UserTransactionLog.LogUserTransaction("MRAMS Config", "Closed following switch to Locked state");
            base.UILockChange(reason, sMsg);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_CalibrationTimeoutTimer.Elapsed -= m_CalibrationTimeoutTimer_Elapsed;
                m_CalibrationTimeoutTimer.Stop();
                if (m_CancelCalibrationForm != null)
                {
                    m_CancelCalibrationForm.Close();
                }
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. It creates a general group with the monitoring switch and the two
        /// thresholds (0 to 20, one decimal place), plus BOP and LFJ groups holding the beacon
        /// combo, collection mode, update period and offset boxes (±45). It also wires the OK,
        /// Cancel, Calibrate and "Use Last Reading" buttons to their handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MRAMSConfigForm));
            this.m_CancelButton = new StandardButton();
            this.standardGroupBox1 = new StandardGroupBox();
            this.m_BOP_UpdateNumericBox = new NumericBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BOPComboBoxHost = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_BOPZeroButton = new StandardButton();
            this.m_BOPCollectionMethodTextBox = new StandardTextBox();
            this.standardLabel5 = new StandardLabel();
            this.standardLabel13 = new StandardLabel();
            this.standardLabel10 = new StandardLabel();
            this.m_BOP_HeadingBox = new HeadingBox();
            this.m_BOP_PitchRollBox = new PitchRollBox();
            this.standardLabel1 = new StandardLabel();
            this.standardLabel7 = new StandardLabel();
            this.standardGroupBox3 = new StandardGroupBox();
            this.m_WarningDifferentialAngleThresholdNumericBox = new NumericBox();
            this.m_CriticalDifferentialAngleThresholdNumericBox = new NumericBox();
            this.m_LFJAngleMonitoringEnabledCheckBox = new StandardCheckBox();
            this.m_WarningAlarmCheckBox = new StandardCheckBox();
            this.m_CriticalAlarmCheckBox = new StandardCheckBox();
            this.standardLabel15 = new StandardLabel();
            this.standardLabel16 = new StandardLabel();
            this.standardLabel3 = new StandardLabel();
            this.standardLabel4 = new StandardLabel();
            this.standardGroupBox5 = new StandardGroupBox();
            this.m_LFJ_UpdateNumericBox = new NumericBox();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_LFJComboBoxHost = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_LFJZeroButton = new StandardButton();
            this.m_LFJCollectionMethodTextBox = new StandardTextBox();
            this.m_LFJ_PitchRollBox = new PitchRollBox();
            this.standardLabel14 = new StandardLabel();
            this.standardLabel6 = new StandardLabel();
            this.standardLabel11 = new StandardLabel();
            this.standardLabel8 = new StandardLabel();
            this.standardLabel9 = new StandardLabel();
            this.m_CalibrateButton = new StandardButton();
            this.standardLabel2 = new StandardLabel();
            this.standardLabel12 = new StandardLabel();
            this.m_OKButton = new StandardButton();
            this.standardGroupBox1.SuspendLayout();
            this.standardGroupBox3.SuspendLayout();
            this.standardGroupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = true;
            this.m_CancelButton.HorizontalImageOverlapWithText = 1;
            this.m_CancelButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CancelButton.Image")));
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point(535, 466);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.OrangeLook = false;
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_BOP_UpdateNumericBox);
            this.standardGroupBox1.Controls.Add(this.elementHost1);
            this.standardGroupBox1.Controls.Add(this.m_BOPZeroButton);
            this.standardGroupBox1.Controls.Add(this.m_BOPCollectionMethodTextBox);
            this.standardGroupBox1.Controls.Add(this.standardLabel5);
            this.standardGroupBox1.Controls.Add(this.standardLabel13);
            this.standardGroupBox1.Controls.Add(this.standardLabel10);
            this.standardGroupBox1.Controls.Add(this.m_BOP_HeadingBox);
            this.standardGroupBox1.Controls.Add(this.m_BOP_PitchRollBox);
            this.standardGroupBox1.Controls.Add(this.standardLabel1);
            this.standardGroupBox1.Controls.Add(this.standardLabel7);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(12, 143);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.standardGroupBox1.Size = new System.Drawing.Size(297, 291);
            this.standardGroupBox1.TabIndex = 16;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "BOP";
            // 
            // m_BOP_UpdateNumericBox
            // 
            this.m_BOP_UpdateNumericBox.AllowNegative = true;
            this.m_BOP_UpdateNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_BOP_UpdateNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_BOP_UpdateNumericBox.DecimalPlaces = ((uint)(0u));
            this.m_BOP_UpdateNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_BOP_UpdateNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_BOP_UpdateNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_BOP_UpdateNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_BOP_UpdateNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BOP_UpdateNumericBox.HighlightOnUserModify = true;
            this.m_BOP_UpdateNumericBox.Increment = 1D;
            this.m_BOP_UpdateNumericBox.InvalidValue = "";
            this.m_BOP_UpdateNumericBox.Location = new System.Drawing.Point(104, 100);
            this.m_BOP_UpdateNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BOP_UpdateNumericBox.MaxValue = double.MaxValue;
            this.m_BOP_UpdateNumericBox.MinValue = double.MinValue;
            this.m_BOP_UpdateNumericBox.Name = "m_BOP_UpdateNumericBox";
            this.m_BOP_UpdateNumericBox.Size = new System.Drawing.Size(88, 26);
            this.m_BOP_UpdateNumericBox.TabIndex = 8;
            this.m_BOP_UpdateNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_BOP_UpdateNumericBox.UnitType = default(UnitType);
            this.m_BOP_UpdateNumericBox.UnitValue = default(UnitValue);
            this.m_BOP_UpdateNumericBox.UserModified = false;
            this.m_BOP_UpdateNumericBox.Valid = false;
            this.m_BOP_UpdateNumericBox.Value = double.NaN;
            this.m_BOP_UpdateNumericBox.WordWrap = false;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(104, 26);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(130, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_BOPComboBoxHost;
            // 
            // m_BOPZeroButton
            // 
            this.m_BOPZeroButton.BackColor = System.Drawing.Color.Transparent;
            this.m_BOPZeroButton.BorderWidth = 2;
            this.m_BOPZeroButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_BOPZeroButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_BOPZeroButton.Checked = false;
            this.m_BOPZeroButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_BOPZeroButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_BOPZeroButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_BOPZeroButton.HideImageWhenDisabled = true;
            this.m_BOPZeroButton.HorizontalImageOverlapWithText = 0;
            this.m_BOPZeroButton.Image = null;
            this.m_BOPZeroButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_BOPZeroButton.InsideBorderMargin = 2;
            this.m_BOPZeroButton.Label = "Use Last Reading";
            this.m_BOPZeroButton.Location = new System.Drawing.Point(160, 212);
            this.m_BOPZeroButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_BOPZeroButton.Name = "m_BOPZeroButton";
            this.m_BOPZeroButton.OrangeLook = false;
            this.m_BOPZeroButton.PressShift = 2;
            this.m_BOPZeroButton.Size = new System.Drawing.Size(126, 66);
            this.m_BOPZeroButton.TabIndex = 0;
            this.m_BOPZeroButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_BOPZeroButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_BOPZeroButton.Toggle = false;
            this.m_BOPZeroButton.UseButtonPressedBorderColour = true;
            this.m_BOPZeroButton.VerticalTextShift = 0;
            this.m_BOPZeroButton.Click += new StandardButton.StandardButtonDelegate(this.m_BOPZeroButton_Click);
            // 
            // m_BOPCollectionMethodTextBox
            // 
            this.m_BOPCollectionMethodTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_BOPCollectionMethodTextBox.BackColor = System.Drawing.Color.Black;
            this.m_BOPCollectionMethodTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_BOPCollectionMethodTextBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_BOPCollectionMethodTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_BOPCollectionMethodTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_BOPCollectionMethodTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BOPCollectionMethodTextBox.HighlightOnUserModify = true;
            this.m_BOPCollectionMethodTextBox.Location = new System.Drawing.Point(104, 62);
            this.m_BOPCollectionMethodTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BOPCollectionMethodTextBox.Multiline = true;
            this.m_BOPCollectionMethodTextBox.MultilineSupportsEnter = false;
            this.m_BOPCollectionMethodTextBox.Name = "m_BOPCollectionMethodTextBox";
            this.m_BOPCollectionMethodTextBox.ReadOnly = true;
            this.m_BOPCollectionMethodTextBox.Size = new System.Drawing.Size(182, 28);
            this.m_BOPCollectionMethodTextBox.TabIndex = 6;
            this.m_BOPCollectionMethodTextBox.UserModified = false;
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(6, 67);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(96, 15);
            this.standardLabel5.TabIndex = 1;
            this.standardLabel5.Text = "Collection Mode";
            // 
            // standardLabel13
            // 
            this.standardLabel13.AutoSize = true;
            this.standardLabel13.BackColor = System.Drawing.Color.Black;
            this.standardLabel13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel13.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel13.Location = new System.Drawing.Point(200, 105);
            this.standardLabel13.Name = "standardLabel13";
            this.standardLabel13.Size = new System.Drawing.Size(34, 15);
            this.standardLabel13.TabIndex = 1;
            this.standardLabel13.Text = "Secs";
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(10, 105);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(86, 15);
            this.standardLabel10.TabIndex = 1;
            this.standardLabel10.Text = "Update Period";
            // 
            // m_BOP_HeadingBox
            // 
            this.m_BOP_HeadingBox.AutoSize = true;
            this.m_BOP_HeadingBox.BackColor = System.Drawing.Color.Black;
            this.m_BOP_HeadingBox.DecimalPlaces = ((uint)(3u));
            this.m_BOP_HeadingBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_BOP_HeadingBox.Heading = 0D;
            this.m_BOP_HeadingBox.HeadingLabel = "Heading";
            this.m_BOP_HeadingBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_BOP_HeadingBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BOP_HeadingBox.HighlightOnUserModify = true;
            this.m_BOP_HeadingBox.Location = new System.Drawing.Point(46, 148);
            this.m_BOP_HeadingBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_BOP_HeadingBox.MaxValue = 359.9999999999D;
            this.m_BOP_HeadingBox.MinValue = 0D;
            this.m_BOP_HeadingBox.Name = "m_BOP_HeadingBox";
            this.m_BOP_HeadingBox.ReadOnly = false;
            this.m_BOP_HeadingBox.Size = new System.Drawing.Size(182, 26);
            this.m_BOP_HeadingBox.TabIndex = 1;
            this.m_BOP_HeadingBox.UserModified = false;
            this.m_BOP_HeadingBox.Valid = true;
            // 
            // m_BOP_PitchRollBox
            // 
            this.m_BOP_PitchRollBox.AutoSize = true;
            this.m_BOP_PitchRollBox.BackColor = System.Drawing.Color.Black;
            this.m_BOP_PitchRollBox.DecimalPlaces = ((uint)(3u));
            this.m_BOP_PitchRollBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_BOP_PitchRollBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_BOP_PitchRollBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BOP_PitchRollBox.HighlightOnUserModify = true;
            this.m_BOP_PitchRollBox.Location = new System.Drawing.Point(13, 212);
            this.m_BOP_PitchRollBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BOP_PitchRollBox.MaxValue = 45D;
            this.m_BOP_PitchRollBox.MinValue = -45D;
            this.m_BOP_PitchRollBox.Name = "m_BOP_PitchRollBox";
            this.m_BOP_PitchRollBox.Pitch = 0D;
            this.m_BOP_PitchRollBox.PitchLabel = "Roll";
            this.m_BOP_PitchRollBox.PitchReadOnly = false;
            this.m_BOP_PitchRollBox.PitchValid = true;
            this.m_BOP_PitchRollBox.ReadOnly = false;
            this.m_BOP_PitchRollBox.Roll = 0D;
            this.m_BOP_PitchRollBox.RollLabel = "Pitch";
            this.m_BOP_PitchRollBox.RollReadOnly = false;
            this.m_BOP_PitchRollBox.RollValid = true;
            this.m_BOP_PitchRollBox.Size = new System.Drawing.Size(160, 62);
            this.m_BOP_PitchRollBox.TabIndex = 2;
            this.m_BOP_PitchRollBox.UserModified = false;
            this.m_BOP_PitchRollBox.Valid = true;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(47, 29);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(49, 15);
            this.standardLabel1.TabIndex = 1;
            this.standardLabel1.Text = "Beacon";
            // 
            // standardLabel7
            // 
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(10, 188);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(106, 15);
            this.standardLabel7.TabIndex = 1;
            this.standardLabel7.Text = "Calibration Offsets";
            // 
            // standardGroupBox3
            // 
            this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox3.Controls.Add(this.m_WarningDifferentialAngleThresholdNumericBox);
            this.standardGroupBox3.Controls.Add(this.m_CriticalDifferentialAngleThresholdNumericBox);
            this.standardGroupBox3.Controls.Add(this.m_LFJAngleMonitoringEnabledCheckBox);
            this.standardGroupBox3.Controls.Add(this.m_WarningAlarmCheckBox);
            this.standardGroupBox3.Controls.Add(this.m_CriticalAlarmCheckBox);
            this.standardGroupBox3.Controls.Add(this.standardLabel15);
            this.standardGroupBox3.Controls.Add(this.standardLabel16);
            this.standardGroupBox3.Controls.Add(this.standardLabel3);
            this.standardGroupBox3.Controls.Add(this.standardLabel4);
            this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox3.Location = new System.Drawing.Point(12, 12);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.standardGroupBox3.Size = new System.Drawing.Size(600, 125);
            this.standardGroupBox3.TabIndex = 17;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "General";
            // 
            // m_WarningDifferentialAngleThresholdNumericBox
            // 
            this.m_WarningDifferentialAngleThresholdNumericBox.AllowNegative = true;
            this.m_WarningDifferentialAngleThresholdNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_WarningDifferentialAngleThresholdNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_WarningDifferentialAngleThresholdNumericBox.DecimalPlaces = ((uint)(1u));
            this.m_WarningDifferentialAngleThresholdNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_WarningDifferentialAngleThresholdNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_WarningDifferentialAngleThresholdNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_WarningDifferentialAngleThresholdNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_WarningDifferentialAngleThresholdNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_WarningDifferentialAngleThresholdNumericBox.HighlightOnUserModify = true;
            this.m_WarningDifferentialAngleThresholdNumericBox.Increment = 1D;
            this.m_WarningDifferentialAngleThresholdNumericBox.InvalidValue = "";
            this.m_WarningDifferentialAngleThresholdNumericBox.Location = new System.Drawing.Point(321, 50);
            this.m_WarningDifferentialAngleThresholdNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_WarningDifferentialAngleThresholdNumericBox.MaxValue = 20D;
            this.m_WarningDifferentialAngleThresholdNumericBox.MinValue = 0D;
            this.m_WarningDifferentialAngleThresholdNumericBox.Name = "m_WarningDifferentialAngleThresholdNumericBox";
            this.m_WarningDifferentialAngleThresholdNumericBox.Size = new System.Drawing.Size(60, 26);
            this.m_WarningDifferentialAngleThresholdNumericBox.TabIndex = 1;
            this.m_WarningDifferentialAngleThresholdNumericBox.Text = "1.0";
            this.m_WarningDifferentialAngleThresholdNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_WarningDifferentialAngleThresholdNumericBox.UnitType = default(UnitType);
            this.m_WarningDifferentialAngleThresholdNumericBox.UnitValue = default(UnitValue);
            this.m_WarningDifferentialAngleThresholdNumericBox.UserModified = false;
            this.m_WarningDifferentialAngleThresholdNumericBox.Valid = true;
            this.m_WarningDifferentialAngleThresholdNumericBox.Value = 1D;
            this.m_WarningDifferentialAngleThresholdNumericBox.WordWrap = false;
            // 
            // m_CriticalDifferentialAngleThresholdNumericBox
            // 
            this.m_CriticalDifferentialAngleThresholdNumericBox.AllowNegative = true;
            this.m_CriticalDifferentialAngleThresholdNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_CriticalDifferentialAngleThresholdNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_CriticalDifferentialAngleThresholdNumericBox.DecimalPlaces = ((uint)(1u));
            this.m_CriticalDifferentialAngleThresholdNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_CriticalDifferentialAngleThresholdNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_CriticalDifferentialAngleThresholdNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_CriticalDifferentialAngleThresholdNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_CriticalDifferentialAngleThresholdNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_CriticalDifferentialAngleThresholdNumericBox.HighlightOnUserModify = true;
            this.m_CriticalDifferentialAngleThresholdNumericBox.Increment = 1D;
            this.m_CriticalDifferentialAngleThresholdNumericBox.InvalidValue = "";
            this.m_CriticalDifferentialAngleThresholdNumericBox.Location = new System.Drawing.Point(321, 81);
            this.m_CriticalDifferentialAngleThresholdNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_CriticalDifferentialAngleThresholdNumericBox.MaxValue = 20D;
            this.m_CriticalDifferentialAngleThresholdNumericBox.MinValue = 0D;
            this.m_CriticalDifferentialAngleThresholdNumericBox.Name = "m_CriticalDifferentialAngleThresholdNumericBox";
            this.m_CriticalDifferentialAngleThresholdNumericBox.Size = new System.Drawing.Size(60, 26);
            this.m_CriticalDifferentialAngleThresholdNumericBox.TabIndex = 1;
            this.m_CriticalDifferentialAngleThresholdNumericBox.Text = "1.0";
            this.m_CriticalDifferentialAngleThresholdNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_CriticalDifferentialAngleThresholdNumericBox.UnitType = default(UnitType);
            this.m_CriticalDifferentialAngleThresholdNumericBox.UnitValue = default(UnitValue);
            this.m_CriticalDifferentialAngleThresholdNumericBox.UserModified = false;
            this.m_CriticalDifferentialAngleThresholdNumericBox.Valid = true;
            this.m_CriticalDifferentialAngleThresholdNumericBox.Value = 1D;
            this.m_CriticalDifferentialAngleThresholdNumericBox.WordWrap = false;
            // 
            // m_LFJAngleMonitoringEnabledCheckBox
            // 
            this.m_LFJAngleMonitoringEnabledCheckBox.AutoSize = true;
            this.m_LFJAngleMonitoringEnabledCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_LFJAngleMonitoringEnabledCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_LFJAngleMonitoringEnabledCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_LFJAngleMonitoringEnabledCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LFJAngleMonitoringEnabledCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LFJAngleMonitoringEnabledCheckBox.HighlightOnUserModify = true;
            this.m_LFJAngleMonitoringEnabledCheckBox.Location = new System.Drawing.Point(22, 23);
            this.m_LFJAngleMonitoringEnabledCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LFJAngleMonitoringEnabledCheckBox.Name = "m_LFJAngleMonitoringEnabledCheckBox";
            this.m_LFJAngleMonitoringEnabledCheckBox.Size = new System.Drawing.Size(113, 20);
            this.m_LFJAngleMonitoringEnabledCheckBox.TabIndex = 0;
            this.m_LFJAngleMonitoringEnabledCheckBox.Text = "Enable MRAMS";
            this.m_LFJAngleMonitoringEnabledCheckBox.UserModified = false;
            this.m_LFJAngleMonitoringEnabledCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_WarningAlarmCheckBox
            // 
            this.m_WarningAlarmCheckBox.AutoSize = true;
            this.m_WarningAlarmCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_WarningAlarmCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_WarningAlarmCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_WarningAlarmCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_WarningAlarmCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_WarningAlarmCheckBox.HighlightOnUserModify = true;
            this.m_WarningAlarmCheckBox.Location = new System.Drawing.Point(22, 53);
            this.m_WarningAlarmCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_WarningAlarmCheckBox.Name = "m_WarningAlarmCheckBox";
            this.m_WarningAlarmCheckBox.Size = new System.Drawing.Size(178, 20);
            this.m_WarningAlarmCheckBox.TabIndex = 0;
            this.m_WarningAlarmCheckBox.Text = "Raise Warning Alarm when: ";
            this.m_WarningAlarmCheckBox.UserModified = false;
            this.m_WarningAlarmCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_CriticalAlarmCheckBox
            // 
            this.m_CriticalAlarmCheckBox.AutoSize = true;
            this.m_CriticalAlarmCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_CriticalAlarmCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CriticalAlarmCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CriticalAlarmCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_CriticalAlarmCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_CriticalAlarmCheckBox.HighlightOnUserModify = true;
            this.m_CriticalAlarmCheckBox.Location = new System.Drawing.Point(22, 83);
            this.m_CriticalAlarmCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_CriticalAlarmCheckBox.Name = "m_CriticalAlarmCheckBox";
            this.m_CriticalAlarmCheckBox.Size = new System.Drawing.Size(170, 20);
            this.m_CriticalAlarmCheckBox.TabIndex = 0;
            this.m_CriticalAlarmCheckBox.Text = "Raise Critical Alarm when: ";
            this.m_CriticalAlarmCheckBox.UserModified = false;
            this.m_CriticalAlarmCheckBox.UseVisualStyleBackColor = true;
            // 
            // standardLabel15
            // 
            this.standardLabel15.AutoSize = true;
            this.standardLabel15.BackColor = System.Drawing.Color.Black;
            this.standardLabel15.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel15.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel15.Location = new System.Drawing.Point(216, 55);
            this.standardLabel15.Name = "standardLabel15";
            this.standardLabel15.Size = new System.Drawing.Size(97, 15);
            this.standardLabel15.TabIndex = 1;
            this.standardLabel15.Text = "  |BOP° - LFJ°|  >";
            // 
            // standardLabel16
            // 
            this.standardLabel16.AutoSize = true;
            this.standardLabel16.BackColor = System.Drawing.Color.Black;
            this.standardLabel16.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel16.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel16.Location = new System.Drawing.Point(389, 86);
            this.standardLabel16.Name = "standardLabel16";
            this.standardLabel16.Size = new System.Drawing.Size(14, 20);
            this.standardLabel16.TabIndex = 1;
            this.standardLabel16.Text = "°";
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(389, 52);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(14, 20);
            this.standardLabel3.TabIndex = 1;
            this.standardLabel3.Text = "°";
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(216, 86);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(97, 15);
            this.standardLabel4.TabIndex = 1;
            this.standardLabel4.Text = "  |BOP° - LFJ°|  >";
            // 
            // standardGroupBox5
            // 
            this.standardGroupBox5.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox5.Controls.Add(this.m_LFJ_UpdateNumericBox);
            this.standardGroupBox5.Controls.Add(this.elementHost2);
            this.standardGroupBox5.Controls.Add(this.m_LFJZeroButton);
            this.standardGroupBox5.Controls.Add(this.m_LFJCollectionMethodTextBox);
            this.standardGroupBox5.Controls.Add(this.m_LFJ_PitchRollBox);
            this.standardGroupBox5.Controls.Add(this.standardLabel14);
            this.standardGroupBox5.Controls.Add(this.standardLabel6);
            this.standardGroupBox5.Controls.Add(this.standardLabel11);
            this.standardGroupBox5.Controls.Add(this.standardLabel8);
            this.standardGroupBox5.Controls.Add(this.standardLabel9);
            this.standardGroupBox5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox5.Location = new System.Drawing.Point(316, 143);
            this.standardGroupBox5.Name = "standardGroupBox5";
            this.standardGroupBox5.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.standardGroupBox5.Size = new System.Drawing.Size(297, 291);
            this.standardGroupBox5.TabIndex = 16;
            this.standardGroupBox5.TabStop = false;
            this.standardGroupBox5.Text = "LFJ";
            // 
            // m_LFJ_UpdateNumericBox
            // 
            this.m_LFJ_UpdateNumericBox.AllowNegative = true;
            this.m_LFJ_UpdateNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_LFJ_UpdateNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LFJ_UpdateNumericBox.DecimalPlaces = ((uint)(0u));
            this.m_LFJ_UpdateNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_LFJ_UpdateNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_LFJ_UpdateNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LFJ_UpdateNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LFJ_UpdateNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LFJ_UpdateNumericBox.HighlightOnUserModify = true;
            this.m_LFJ_UpdateNumericBox.Increment = 1D;
            this.m_LFJ_UpdateNumericBox.InvalidValue = "";
            this.m_LFJ_UpdateNumericBox.Location = new System.Drawing.Point(104, 100);
            this.m_LFJ_UpdateNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LFJ_UpdateNumericBox.MaxValue = double.MaxValue;
            this.m_LFJ_UpdateNumericBox.MinValue = double.MinValue;
            this.m_LFJ_UpdateNumericBox.Name = "m_LFJ_UpdateNumericBox";
            this.m_LFJ_UpdateNumericBox.Size = new System.Drawing.Size(88, 26);
            this.m_LFJ_UpdateNumericBox.TabIndex = 8;
            this.m_LFJ_UpdateNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_LFJ_UpdateNumericBox.UnitType = default(UnitType);
            this.m_LFJ_UpdateNumericBox.UnitValue = default(UnitValue);
            this.m_LFJ_UpdateNumericBox.UserModified = false;
            this.m_LFJ_UpdateNumericBox.Valid = false;
            this.m_LFJ_UpdateNumericBox.Value = double.NaN;
            this.m_LFJ_UpdateNumericBox.WordWrap = false;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(104, 26);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(130, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_LFJComboBoxHost;
            // 
            // m_LFJZeroButton
            // 
            this.m_LFJZeroButton.BackColor = System.Drawing.Color.Transparent;
            this.m_LFJZeroButton.BorderWidth = 2;
            this.m_LFJZeroButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_LFJZeroButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_LFJZeroButton.Checked = false;
            this.m_LFJZeroButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_LFJZeroButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_LFJZeroButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_LFJZeroButton.HideImageWhenDisabled = true;
            this.m_LFJZeroButton.HorizontalImageOverlapWithText = 0;
            this.m_LFJZeroButton.Image = null;
            this.m_LFJZeroButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_LFJZeroButton.InsideBorderMargin = 2;
            this.m_LFJZeroButton.Label = "Use Last Reading";
            this.m_LFJZeroButton.Location = new System.Drawing.Point(159, 212);
            this.m_LFJZeroButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_LFJZeroButton.Name = "m_LFJZeroButton";
            this.m_LFJZeroButton.OrangeLook = false;
            this.m_LFJZeroButton.PressShift = 2;
            this.m_LFJZeroButton.Size = new System.Drawing.Size(126, 66);
            this.m_LFJZeroButton.TabIndex = 0;
            this.m_LFJZeroButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_LFJZeroButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_LFJZeroButton.Toggle = false;
            this.m_LFJZeroButton.UseButtonPressedBorderColour = true;
            this.m_LFJZeroButton.VerticalTextShift = 0;
            this.m_LFJZeroButton.Click += new StandardButton.StandardButtonDelegate(this.m_LFJZeroButton_Click);
            // 
            // m_LFJCollectionMethodTextBox
            // 
            this.m_LFJCollectionMethodTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_LFJCollectionMethodTextBox.BackColor = System.Drawing.Color.Black;
            this.m_LFJCollectionMethodTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LFJCollectionMethodTextBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_LFJCollectionMethodTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LFJCollectionMethodTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LFJCollectionMethodTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LFJCollectionMethodTextBox.HighlightOnUserModify = true;
            this.m_LFJCollectionMethodTextBox.Location = new System.Drawing.Point(104, 62);
            this.m_LFJCollectionMethodTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LFJCollectionMethodTextBox.Multiline = true;
            this.m_LFJCollectionMethodTextBox.MultilineSupportsEnter = false;
            this.m_LFJCollectionMethodTextBox.Name = "m_LFJCollectionMethodTextBox";
            this.m_LFJCollectionMethodTextBox.ReadOnly = true;
            this.m_LFJCollectionMethodTextBox.Size = new System.Drawing.Size(181, 28);
            this.m_LFJCollectionMethodTextBox.TabIndex = 6;
            this.m_LFJCollectionMethodTextBox.UserModified = false;
            // 
            // m_LFJ_PitchRollBox
            // 
            this.m_LFJ_PitchRollBox.AutoSize = true;
            this.m_LFJ_PitchRollBox.BackColor = System.Drawing.Color.Black;
            this.m_LFJ_PitchRollBox.DecimalPlaces = ((uint)(3u));
            this.m_LFJ_PitchRollBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LFJ_PitchRollBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LFJ_PitchRollBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LFJ_PitchRollBox.HighlightOnUserModify = true;
            this.m_LFJ_PitchRollBox.Location = new System.Drawing.Point(9, 212);
            this.m_LFJ_PitchRollBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LFJ_PitchRollBox.MaxValue = 45D;
            this.m_LFJ_PitchRollBox.MinValue = -45D;
            this.m_LFJ_PitchRollBox.Name = "m_LFJ_PitchRollBox";
            this.m_LFJ_PitchRollBox.Pitch = 0D;
            this.m_LFJ_PitchRollBox.PitchLabel = "Roll";
            this.m_LFJ_PitchRollBox.PitchReadOnly = false;
            this.m_LFJ_PitchRollBox.PitchValid = true;
            this.m_LFJ_PitchRollBox.ReadOnly = false;
            this.m_LFJ_PitchRollBox.Roll = 0D;
            this.m_LFJ_PitchRollBox.RollLabel = "Pitch";
            this.m_LFJ_PitchRollBox.RollReadOnly = false;
            this.m_LFJ_PitchRollBox.RollValid = true;
            this.m_LFJ_PitchRollBox.Size = new System.Drawing.Size(160, 62);
            this.m_LFJ_PitchRollBox.TabIndex = 1;
            this.m_LFJ_PitchRollBox.UserModified = false;
            this.m_LFJ_PitchRollBox.Valid = true;
            // 
            // standardLabel14
            // 
            this.standardLabel14.AutoSize = true;
            this.standardLabel14.BackColor = System.Drawing.Color.Black;
            this.standardLabel14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel14.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel14.Location = new System.Drawing.Point(200, 105);
            this.standardLabel14.Name = "standardLabel14";
            this.standardLabel14.Size = new System.Drawing.Size(34, 15);
            this.standardLabel14.TabIndex = 1;
            this.standardLabel14.Text = "Secs";
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(47, 29);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(49, 15);
            this.standardLabel6.TabIndex = 1;
            this.standardLabel6.Text = "Beacon";
            // 
            // standardLabel11
            // 
            this.standardLabel11.AutoSize = true;
            this.standardLabel11.BackColor = System.Drawing.Color.Black;
            this.standardLabel11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel11.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel11.Location = new System.Drawing.Point(6, 67);
            this.standardLabel11.Name = "standardLabel11";
            this.standardLabel11.Size = new System.Drawing.Size(96, 15);
            this.standardLabel11.TabIndex = 1;
            this.standardLabel11.Text = "Collection Mode";
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(8, 105);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(86, 15);
            this.standardLabel8.TabIndex = 1;
            this.standardLabel8.Text = "Update Period";
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(6, 188);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(106, 15);
            this.standardLabel9.TabIndex = 1;
            this.standardLabel9.Text = "Calibration Offsets";
            // 
            // m_CalibrateButton
            // 
            this.m_CalibrateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_CalibrateButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CalibrateButton.BorderWidth = 2;
            this.m_CalibrateButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CalibrateButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CalibrateButton.Checked = false;
            this.m_CalibrateButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CalibrateButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CalibrateButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CalibrateButton.HideImageWhenDisabled = true;
            this.m_CalibrateButton.HorizontalImageOverlapWithText = 0;
            this.m_CalibrateButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CalibrateButton.Image")));
            this.m_CalibrateButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CalibrateButton.InsideBorderMargin = 2;
            this.m_CalibrateButton.Label = "CalibrateUsing New Data";
            this.m_CalibrateButton.Location = new System.Drawing.Point(10, 466);
            this.m_CalibrateButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CalibrateButton.Name = "m_CalibrateButton";
            this.m_CalibrateButton.OrangeLook = false;
            this.m_CalibrateButton.PressShift = 2;
            this.m_CalibrateButton.Size = new System.Drawing.Size(191, 60);
            this.m_CalibrateButton.TabIndex = 0;
            this.m_CalibrateButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CalibrateButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CalibrateButton.Toggle = false;
            this.m_CalibrateButton.UseButtonPressedBorderColour = true;
            this.m_CalibrateButton.VerticalTextShift = 0;
            this.m_CalibrateButton.Click += new StandardButton.StandardButtonDelegate(this.m_CalibrateButton_Click);
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(253, 265);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(26, 15);
            this.standardLabel2.TabIndex = 1;
            this.standardLabel2.Text = "sec";
            // 
            // standardLabel12
            // 
            this.standardLabel12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardLabel12.AutoSize = true;
            this.standardLabel12.BackColor = System.Drawing.Color.Black;
            this.standardLabel12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel12.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel12.Location = new System.Drawing.Point(12, 438);
            this.standardLabel12.Name = "standardLabel12";
            this.standardLabel12.Size = new System.Drawing.Size(521, 15);
            this.standardLabel12.TabIndex = 1;
            this.standardLabel12.Text = "Note: Go to the System Editor / Beacon Sensor Page to change MRAMS collection parameters.";
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.BackColor = System.Drawing.Color.Transparent;
            this.m_OKButton.BorderWidth = 2;
            this.m_OKButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_OKButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_OKButton.Checked = false;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_OKButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_OKButton.HideImageWhenDisabled = true;
            this.m_OKButton.HorizontalImageOverlapWithText = 1;
            this.m_OKButton.Image = ((System.Drawing.Image)(resources.GetObject("m_OKButton.Image")));
            this.m_OKButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.InsideBorderMargin = 2;
            this.m_OKButton.Label = "OK";
            this.m_OKButton.Location = new System.Drawing.Point(453, 466);
            this.m_OKButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.OrangeLook = false;
            this.m_OKButton.PressShift = 2;
            this.m_OKButton.Size = new System.Drawing.Size(80, 60);
            this.m_OKButton.TabIndex = 0;
            this.m_OKButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_OKButton.Toggle = false;
            this.m_OKButton.UseButtonPressedBorderColour = true;
            this.m_OKButton.VerticalTextShift = 0;
            this.m_OKButton.Click += new StandardButton.StandardButtonDelegate(this.m_OKButton_Click);
            // 
            // MRAMSConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.ClientSize = new System.Drawing.Size(625, 536);
            this.Controls.Add(this.standardGroupBox3);
            this.Controls.Add(this.standardGroupBox5);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.m_CalibrateButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.standardLabel12);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MRAMSConfigForm";
            this.Text = "MRAMS Configuration";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.standardGroupBox5.ResumeLayout(false);
            this.standardGroupBox5.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
