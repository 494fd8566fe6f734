/*
 * Loads the current console, acoustic and logging settings into an options dialog and keeps its OK
 * button in step with whether anything has been edited. A caller constructs the form, assigns
 * MainUICore, UserTransactionLog and, if wanted, ReferenceFrameForPitchRollHeadingBoxes, and then
 * shows it. The Load handler logs the opening and runs PopulateControls, which reads from the
 * reference frame manager, job file manager, dual redundant manager, logger admin and the
 * application serializer. The constructor hooks every unit-aware control and ProteusCombo on each
 * tab page to one handler. That handler rescans all pages and enables OK only while some control
 * reports a change. Each numeric logging value is converted to its box's unit, clamped to that
 * box's range, and flagged as modified when clamping took place.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Ixmebex;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.NLogger.Admin;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Environmental;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UI.Interfaces;
using Ixmebex.UI.Helpers;

namespace Ixmebex.UI
{
    public partial class OptionsForm : BaseForm
    {
        /// <summary>
        /// Taken from the tracker interface when MainUICore is assigned with a non-null value. The
        /// setter does not clear this field when null is assigned, so it keeps whatever it last
        /// held.
        /// </summary>
        IEnvironmentalManager m_environmentalManager;

        /// <summary>
        /// Taken from DeviceProviderCore in the MainUICore setter. Like the environmental manager,
        /// the setter does not reset it to null first.
        /// </summary>
        IDeviceProvider m_deviceProvider; 

        /// <summary>
        /// Vehicle frame whose name PopulateControls looks for in the vehicle combo. While this is
        /// null, that combo's selection is left as the Add calls leave it.
        /// </summary>
        public VehicleReferenceFrameUID ReferenceFrameForPitchRollHeadingBoxes { get; set; }
        /// <summary>
        /// Must be assigned before the form loads, because OptionsForm_Load calls
        /// LogUserTransaction on it without a null check and the constructor sets it to null.
        /// </summary>
        public IUserTransactionLog UserTransactionLog { get; set; }

        /// <summary>
        /// Source of the vehicle frames listed in the vehicle combo. PopulateControls calls it
        /// without a null check, so MainUICore must be assigned a non-null value before Load.
        /// </summary>
        IReferenceFrameManager m_ReferenceFrameManager;

        ////=====================================================
        ////the interfaces
        ////=====================================================
        Ixmebex.SystemManager.IJobFileManager m_JobFileManager;
        /// <summary>
        /// Set only when the product supports dual redundancy and SystemManagerCore is present.
        /// Otherwise it stays null and the redundancy checkbox is not filled from it.
        /// </summary>
        Ixmebex.SystemManager.IDualRedundantManager m_DualRedundantManager;
        /// <summary>
        /// Null when there is no LoggerCore or no logger interface. In that case PopulateControls
        /// skips the whole logging section, the second power/gain read and
        /// PopulatePowerAndGainPage.
        /// </summary>
        ILoggerAdmin m_LoggerAdmin;

        private int m_nLMPeriodOrig = int.MinValue;

        private System.ComponentModel.IContainer components;
        public StandardButton m_CancelButton;
        /// <summary>
        /// Disabled by the constructor and afterwards switched only by SetApplyButtonState, which
        /// enables it while at least one tracked control reports a change.
        /// </summary>
        public StandardButton m_OKButton;
        /// <summary>
        /// The constructor and SetApplyButtonState iterate its Controls with a NavTabPage loop
        /// variable, so any child that is not a NavTabPage would throw InvalidCastException.
        /// </summary>
        public NavTabControl m_OptionsTabControl;
        public NavTabPage m_UIOptionsPage;
        public StandardGroupBox m_AlarmNotifyGB;
        public StandardCheckBox m_AudioNotificationCheckBox;
        public StandardCheckBox m_ShowFlashingAlarmButtonCheckBox;
        public RoundedTabDrawer m_RoundedTabDrawer;
        public NavTabPage m_LoggingOptionsPage;
        public StandardGroupBox m_HouseKeepingGB;
        public StandardGroupBox m_DiskSpaceMonitorGB;
        public StandardGroupBox m_ChangeLogFileOnGB;
        public StandardLabel m_CheckLogPeriodLabel;
        public StandardLabel m_LMCheckPeriodSizeLabel;
        public StandardLabel m_ServerLabel;
        public StandardLabel m_DSMCheckPeriodSizeLabel;
        public StandardLabel m_DSMCheckPeriodLabel;
        public StandardLabel m_MinimumThresholdLabel;
        public StandardLabel m_WarningThresholdLabel;
        public StandardLabel m_CriticalThresholdLabel;
        public StandardLabel m_WarnSizeLabel;
        public StandardLabel m_CriticalSizeLabel;
        public StandardLabel m_MinSizeLabel;
        public StandardLabel m_HouseKeepingCheckPeriodSizeLabel;
        public StandardLabel m_HouseKeepingCheckPeriodLabel;
        public StandardTextBox m_ServerTextBox;
        public StandardLabel m_EnforcedNaxSizeLabel;
        public StandardLabel label2;
        public StandardLabel m_MBLabel;
        public StandardRadioButton m_ChangeLogOnAgeRadioButton;
        public StandardRadioButton m_ChangeLogOnSizeRadioButton;
        public StandardLabel m_LogAgeHrsLabel;
        public StandardLabel m_LogAgeMinsLabel;
        public NumericBox m_HouseKeepingCheckPeriodNumericBox;
        public NumericBox m_HouseKeepingNumberOnlineNumericBox;
        public NumericBox m_HouseKeepingLifespanHoursOnlineNumericBox;
        public StandardLabel m_HouseKeepingLifespanHoursLBLNumericBox;
        public StandardRadioButton m_HouseKeepingLifespanRadioButton;
        public StandardRadioButton m_HouseKeepingNumberRadioButton;
        public NumericBox m_MinimumThresholdNumericBox;
        public NumericBox m_WarningThresholdNumericBox;
        public NumericBox m_CriticalThresholdNumericBox;
        public NumericBox m_DiskSpaceCheckPeriodMinuteNumericBox;
        public NumericBox m_LogPeriodCheckPeriodSecondsNumericBox;
        public NumericBox m_ChangeLogFileOnSizeMBNumericBox;
        public NumericBox m_ChangeLogFileOnEnforcedMaxSizeNumericBox;
        public NumericBox m_LogAgeMinsNumericBox;
        public NumericBox m_LogAgeHoursNumericBox;
        public StandardCheckBox m_ViewFullScreenCheckBox;
        public StandardCheckBox m_ShowRawPositionsOnChartCheckBox;
        public NumericBox m_MaxPRHUpdateRateNumericBox;
        public StandardLabel standardLabel3;
        public StandardLabel standardLabel2;
        public StandardCheckBox m_LockJobTemplateCheckBox;
        public StandardLabel standardLabel5;
        public StandardLabel m_OnlineLabel;
        public NumericBox m_HouseKeepingNumberOfflineNumericBox;
        public NumericBox m_HouseKeepingLifespanHoursOfflineNumericBox;
        public NumericBox m_HouseKeepingLifespanHoursNumericBox;
        public StandardLabel m_OfflineLabel;
        public System.Windows.Forms.ToolTip toolTip1;
        public StandardGroupBox insTrackingGroupBox;
        public NumericBox m_INSErrorEllipseScaleFactorNumericBox;
        public StandardCheckBox m_INSErrorEllipseCheckBox;
        public StandardCheckBox m_EnableDualRedundancyCheckBox;
        public StandardGroupBox standardGroupBox2;
        public StandardLabel standardLabel6;
        private StandardGroupBox standardGroupBox3;
        private StandardRadioButton m_AllUSRadioButton;
        private StandardRadioButton m_AllMetricRadioButton;
        public StandardLabel standardLabel4;
        public StandardCheckBox m_DisableFastTrackingCheckBox;
        public StandardCheckBox m_AutoStartCheckBox;
        private NavTabPage m_AcousticOptions;
        protected StandardGroupBox standardGroupBox4;
        private StandardRadioButton m_UserDefinedPowerGainRadioButton;
        private StandardRadioButton m_UseOperatingRangeRadioButton;
        protected StandardLabel standardLabel10;
        protected StandardLabel standardLabel9;
        private StandardGroupBox standardGroupBox5;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private ProteusCombo m_TransceiverGainCombo;
        public StandardLabel standardLabel1;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private ProteusCombo m_WorldFramePositionDisplayFormatComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private ProteusCombo m_AvailabledVehiclesValidatingComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private ProteusCombo m_LocalFramePositionDisplayFormatComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private ProteusCombo m_TransceiverPowerCombo;
        private StandardLabel standardLabel13;
        private System.Windows.Forms.Integration.ElementHost elementHost8;
        private ProteusCombo m_TelemetryWaitCombo;
        protected StandardLabel standardLabel12;
        protected StandardLabel standardLabel11;
        private System.Windows.Forms.Integration.ElementHost elementHost7;
        private ProteusCombo m_RxTelemetryCombo;
        protected StandardLabel standardLabel7;
        private System.Windows.Forms.Integration.ElementHost elementHost6;
        private ProteusCombo m_TxTelemetryCombo;
        private StandardGroupBox standardGroupBox6;
        protected StandardLabel standardLabel8;
        /// <summary>
        /// Hidden in the constructor when vehicle reference points are unsupported, but
        /// PopulateControls still sets its Checked state from the stored setting.
        /// </summary>
        public StandardCheckBox m_AllowTelegramsWRTReferencePointsCheckBox;

        /// <summary>
        /// Write-only injection point for the core services. It first clears the reference frame,
        /// job file and logger fields, so assigning null leaves them null, and a later
        /// PopulateControls would then fail on the reference frame lookup. With a non-null value,
        /// TrackerCore and TrackerInterface are dereferenced without checks, so they must exist.
        /// SystemManagerCore and LoggerCore may be null, in which case their dependent fields stay
        /// null.
        /// </summary>
        public MainUICore MainUICore
        {
            set
            {
                m_ReferenceFrameManager = null;
                m_JobFileManager = null;
                m_LoggerAdmin = null;

                if (value != null)
                {
                    m_ReferenceFrameManager = value.ReferenceFrameManager;
                    m_environmentalManager = value.TrackerCore.TrackerInterface.EnvironmentalManagerInterface;
                    m_deviceProvider = value.DeviceProviderCore;

                    if (value.SystemManagerCore != null)
                    {
                        // The job file manager is fetched whenever SystemManagerCore exists. The
                        // redundancy manager is fetched only when ProductSettings also reports
                        // dual redundancy support.
                        m_JobFileManager = value.SystemManagerCore.GetJobFileManager();
                        if (ProductSettings.SupportsDualRedundancy())
                        {
                            m_DualRedundantManager = value.SystemManagerCore.GetDualRedundantManager();
                        }
                    }

                    if (value.LoggerCore != null)
                    {                      
                        // The admin interface is taken only when the logger interface itself is
                        // non-null, so m_LoggerAdmin stays null if either link in the chain is
                        // missing.
                        Ixmebex.NLogger.ILogger loggerInterface = value.LoggerCore.LoggerInterface;
                        if (loggerInterface != null)
                            m_LoggerAdmin = loggerInterface.LoggerAdminInterface;
                    }
                }
            }
        }


        /// <summary>
        /// Private read-only view of m_ReferenceFrameManager. It returns whatever the MainUICore
        /// setter last stored, including null.
        /// </summary>
        IReferenceFrameManager ReferenceFrameManager
        {
            get { return m_ReferenceFrameManager; }
        }

        #region Public Methods

        /// <summary>
        /// Builds the controls, hooks change tracking and applies product-dependent visibility. It
        /// reads no setting values; those are filled later in Load, once the caller has had the
        /// chance to assign MainUICore and the other properties.
        /// </summary>
        public OptionsForm()
        {
            // Must run first, because every later statement touches controls that
            // InitializeComponent creates.
            InitializeComponent();
   
            // Both properties start as null; the caller is expected to assign them between
            // construction and showing the form.
            ReferenceFrameForPitchRollHeadingBoxes = null;
            UserTransactionLog = null;
            
            // ensure we have icons as correct
            // locale and style on tab controls
            m_OKButton.Image = ImageProvider.GetTickImage();
            m_CancelButton.Image = ImageProvider.GetCancelImage();

            // Only pages already present in the tab control at this point are hooked. Both
            // subscriptions receive each page's Controls collection, and every change, whatever
            // its source, ends in SetApplyButtonState.
            foreach (NavTabPage navTabPage in m_OptionsTabControl.Controls)
            {
                // Unit-aware controls and ProteusCombo controls have separate change events, so
                // each page needs both subscriptions for the OK button to track every kind of
                // control.
                Ixmebex.UIControls.Helpers.SubscribeToUnitAwareControlChanges(
                    navTabPage.Controls,
                    new UnitAwareControlChangeDelegate(UnitAwareControlChangeEventHandler)
                    );
                Ixmebex.UI.Helpers.UACHelper.SubscribeToProteusComboChanges(
                    navTabPage.Controls,
                    new Ixmebex.UI.Interfaces.UACChangeDelegate2(ProteusComboChangeHandler)
                    );
            }

            // Only visibility changes here; the checkbox still exists and PopulateControls still
            // reads the setting into it.
            if (!ProductSettings.SupportsVehicleReferencePoints())
            {
                m_AllowTelegramsWRTReferencePointsCheckBox.Visible = false;
            }
            // Multi-job products show the lock option only when Redundancy.IsMaster is true, so a
            // false or a null value hides it.
            if (ProductSettings.SupportsMultipleJobs())
            {
                // On Ranger2, the Template can only be locked by
                // the master subsea system. If the subsea system
                // is in slave mode, then do not show the option.
                m_LockJobTemplateCheckBox.Visible = ((Ixmebex.SystemManager.Redundancy.IsMaster == true));
            }
            else
            {
                // Single-job products hide the lock checkbox. PopulateControls still enables it
                // and sets its Checked value when a job file manager exists.
                m_LockJobTemplateCheckBox.Visible = false;
            }

            // The redundancy checkbox is visible exactly when the product supports dual
            // redundancy. This is the same test that the MainUICore setter uses to fetch the
            // redundancy manager.
            if (ProductSettings.SupportsDualRedundancy())
            {
                m_EnableDualRedundancyCheckBox.Visible = true;
            }
            else
            {
                m_EnableDualRedundancyCheckBox.Visible = false;
            }

            // INS is a non-option on Ranger 2 Mini or Micro
            if (ProductSettings.IsRanger2MiniOrMicro())
            {
                // Hiding the group box also hides the INS ellipse controls inside it. Their values
                // are not read or written anywhere in the code shown here.
                insTrackingGroupBox.Visible = false;
            }
            
            // These logging controls are made visible unconditionally, whatever state the designer
            // left them in.
            m_ChangeLogFileOnGB.Visible = true;
            m_HouseKeepingGB.Visible = true;
            m_DiskSpaceMonitorGB.Visible = true;
            m_ServerTextBox.Visible = true;
            m_ServerLabel.Visible = true;

            // Applies the current day/night colours once at construction. Later scheme changes
            // reach the form through the override of this method.
            this.SettingDayTimeColorsChanged();

            // apply button not enabled on invoking options
            m_OKButton.Enabled = false;

            // The dialog always opens on the UI options page, whichever page was selected in the
            // designer.
            m_OptionsTabControl.SelectedTab = m_UIOptionsPage;
        }

        #endregion

        #region BaseForm Implementation...
        /// <summary>
        /// Population happens here rather than in the constructor, because only now have
        /// MainUICore, UserTransactionLog and the vehicle frame property been assigned by the
        /// caller. The transaction is logged first, so it is recorded even if population then
        /// throws.
        /// </summary>
        private void OptionsForm_Load(object sender, System.EventArgs e)
        {
            UserTransactionLog.LogUserTransaction("Menu Options is Opening");
            PopulateControls();
        }

        /// <summary>
        /// The base colours are applied first, then the ProteusCombo colours from the ColourScheme
        /// setting across the whole control tree, and then the tab colours. The null check keeps
        /// this working if it runs before the tab control has been created.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            // update the rounded tab drawer colours
            Ixmebex.UI.Helpers.UACHelper.SetProteusComboColours(this.Controls, Ixmebex.UIControls.Properties.Settings.Default.ColourScheme);
            if (m_OptionsTabControl != null)
            {
                m_OptionsTabControl.SetColours();
            }
        }

        /// <summary>
        /// ProteusCombo changes are funnelled into the unit-aware handler with null arguments. This
        /// is possible because that handler ignores its arguments and simply rescans every page.
        /// </summary>
        private void ProteusComboChangeHandler(object sender, UACChangeEventArgs2 uacChangeEventArgs2)
        {
            UnitAwareControlChangeEventHandler(null, null);
        }

        /// <summary>
        /// Any exception from the rescan is logged through WindowsEvent instead of propagating back
        /// into the control that raised the event. In that case the OK button keeps its previous
        /// state.
        /// </summary>
        private void UnitAwareControlChangeEventHandler(object sender, UnitAwareControlChangeEventArgs args)
        {
            try
            {
                SetApplyButtonState();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Recomputed from scratch on every call, starting from false. The OK button therefore
        /// follows the present state of the controls rather than latching on after the first edit.
        /// For example, if only one logging checkbox reports a change, bChanged becomes true on
        /// that page. If it no longer reports a change, the next call disables OK again.
        /// </summary>
        private void SetApplyButtonState()
        {
            bool bChanged = false;

            foreach (NavTabPage navTabPage in m_OptionsTabControl.Controls)
            {
                bool bRegularControlChanged = Ixmebex.UIControls.Helpers.HasAtLeastOneUnitAwareControlChanged(navTabPage.Controls);
                bool bProteusControlChanged = Ixmebex.UI.Helpers.UACHelper.HasAtLeastOneProteusComboChanged(navTabPage.Controls);

                // The || combines the two control kinds within one page, and |= carries any
                // earlier page's true across the remaining pages.
                bChanged |= bRegularControlChanged || bProteusControlChanged;
            }

            m_OKButton.Enabled = bChanged;
        }

        /// <summary>
        /// Fills every page from live settings. The order matters: the power/gain radios are set
        /// before PowerGainRadioChanged runs, the logging values before the radio handlers that
        /// depend on them, and the AutoStart checkbox last, whether or not the logger admin exists.
        /// </summary>
        private void PopulateControls()
        {
            // Boolean.Parse accepts only "True" or "False" (case-insensitive, with surrounding
            // whitespace allowed). Any other text throws FormatException and null throws
            // ArgumentNullException, either of which aborts the rest of PopulateControls.
            m_UseOperatingRangeRadioButton.Checked = Boolean.Parse
                (s__ApplicationSerializer.GetSettingsData("DeviceManager", "OperatingRangePowerAndGain"));

            m_AllowTelegramsWRTReferencePointsCheckBox.Checked = Boolean.Parse
                (s__ApplicationSerializer.GetSettingsData("DeviceManager", "ReportsAllowTelegramsWrtVehicleReferencePoints"));

            // The user-defined radio is set explicitly to the opposite value, so the pair is
            // consistent before any radio-group behaviour runs.
            m_UserDefinedPowerGainRadioButton.Checked = !m_UseOperatingRangeRadioButton.Checked;

            // Runs only after both power/gain radios hold their loaded states, so it acts on the
            // final pair rather than on an intermediate one.
            PowerGainRadioChanged();

            // Metric is chosen only when the current distance unit is exactly bho_mtrs; every
            // other distance unit selects the US radio.
            if (DisplayUnits.CurrentDistanceUnits == Ixmebex.UIControls.UnitValue.bho_mtrs)
            {
                m_AllMetricRadioButton.Checked = true;
            }
            else
            {
                m_AllUSRadioButton.Checked = true;
            }

            // Set the display format for the World Frame 

            m_WorldFramePositionDisplayFormatComboBox.Add(DisplayUnits.ConvertUnitValueToString(UnitValue.bho_WorldCartesian), UnitValue.bho_WorldCartesian);
            // Each item carries its UnitValue as a tag. The following SelectedItemTag assignment
            // matches on that tag, not on the display text that ConvertUnitValueToString produces.
            m_WorldFramePositionDisplayFormatComboBox.Add(DisplayUnits.ConvertUnitValueToString(UnitValue.bho_WorldCartesianDepth), UnitValue.bho_WorldCartesianDepth);
            m_WorldFramePositionDisplayFormatComboBox.Add(DisplayUnits.ConvertUnitValueToString(UnitValue.bho_WorldSurfaceRangeBearing), UnitValue.bho_WorldSurfaceRangeBearing);
            m_WorldFramePositionDisplayFormatComboBox.Add(DisplayUnits.ConvertUnitValueToString(UnitValue.bho_WorldSurfaceRangeBearingDepth), UnitValue.bho_WorldSurfaceRangeBearingDepth);

            // Selects the stored world-frame format by tag, from the four formats just added.
            m_WorldFramePositionDisplayFormatComboBox.SelectedItemTag = DisplayUnits.CurrentWorldFramePositionDisplayFormat;

            // Set the display format for the Local Frame 

            m_LocalFramePositionDisplayFormatComboBox.Add(DisplayUnits.ConvertUnitValueToString(UnitValue.bho_LocalCartesian), UnitValue.bho_LocalCartesian);
            m_LocalFramePositionDisplayFormatComboBox.Add(DisplayUnits.ConvertUnitValueToString(UnitValue.bho_LocalCartesianDepth), UnitValue.bho_LocalCartesianDepth);

            // The local frame offers only the two cartesian formats; the current local format is
            // selected by tag in the same way as the world frame.
            m_LocalFramePositionDisplayFormatComboBox.SelectedItemTag = DisplayUnits.CurrentLocalFramePositionDisplayFormat;


            // Cleared before refilling, so the combo lists exactly the vehicle frames that
            // currently resolve. UIDs for which GetReferenceFrame returns null are skipped.
            m_AvailabledVehiclesValidatingComboBox.Clear();
            System.Collections.Generic.List<ReferenceFrameUID> vehicles = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(VehicleReferenceFrameUID));
            foreach (ReferenceFrameUID vehicleUID in vehicles)
            {
                IReferenceFrame vehicleFrame = m_ReferenceFrameManager.GetReferenceFrame(vehicleUID);
                if (vehicleFrame != null)
                {
                    m_AvailabledVehiclesValidatingComboBox.Add(vehicleFrame);
                }
            }

            // Selection is by exact frame name. If the stored frame no longer resolves, or its
            // name is not in the list, the first vehicle is chosen instead. An empty list leaves
            // nothing selected. For example, with three vehicles and a deleted stored frame, frame
            // is null, nIndex stays -1 and index 0 is selected.
            if (ReferenceFrameForPitchRollHeadingBoxes != null)
            {
                Ixmebex.NReferenceFrame.IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(ReferenceFrameForPitchRollHeadingBoxes);
                int nIndex = -1;
                if (frame != null)
                {
                    nIndex = m_AvailabledVehiclesValidatingComboBox.FindStringExact(frame.GetName());
                }

                if (nIndex >= 0)
                {
                    m_AvailabledVehiclesValidatingComboBox.SelectedIndex = nIndex;
                }
                else
                {
                    if (m_AvailabledVehiclesValidatingComboBox.Count > 0)
                    {
                        m_AvailabledVehiclesValidatingComboBox.SelectedIndex = 0;
                    }
                }
            }

            // The lock checkbox can be edited only when a job file manager exists, and its tick
            // then mirrors TemplateLock. Without a manager it is disabled and keeps its designer
            // tick state.
            if (m_JobFileManager != null)
            {
                m_LockJobTemplateCheckBox.Enabled = true;
                m_LockJobTemplateCheckBox.Checked = m_JobFileManager.TemplateLock;
            }
            else
            {
                m_LockJobTemplateCheckBox.Enabled = false;
            }

            // Read only when redundancy is supported and the manager was obtained; otherwise the
            // checkbox keeps its designer state.
            if (ProductSettings.SupportsDualRedundancy() && (m_DualRedundantManager != null))
            {
                m_EnableDualRedundancyCheckBox.Checked = m_DualRedundantManager.DualRedundancyEnabled;
            }


            if (m_LoggerAdmin != null)
            {
                //section log monitor control
                m_ServerTextBox.Text = m_LoggerAdmin.SettingServerName;
                // All logging values below come from the same m_LoggerAdmin. Each Populate call
                // converts one setting to its box's unit and clamps it to that box's range.
                PopulateLogMonitorCheckPeriod();
                PopulateLogMonitorMethod();
                PopulateLogAge();
                // Invoked directly with null arguments once the age boxes are filled, so its
                // handling runs against the loaded age values even if setting them raised no
                // event.
                LogAge_ValueChanged(null, null);
                PopulateLogSize();
                PopulateLogFileMaxSize();

                //section disk space
                PopulateDiskSpaceCheckPeriod();
                PopulateDiskSpaceMinimumThreshold();
                PopulateDiskSpaceWarningThreshold();
                PopulateDiskSpaceCriticalThreshold();

                //section hk
                PopulateLogHouseKeepingCheckPeriod();
                PopulateLogHouseKeepingMethod();
                PopulateLogHouseKeepingNumberOnLine();
                PopulateLogHouseKeepingNumberOffline();
                PopulateLogHouseKeepingLifeSpanOnLine();
                PopulateLogHouseKeepingLifeSpanOffLine();

                // The power/gain setting is parsed again from the serializer immediately before
                // PopulatePowerAndGainPage. This pass runs only when a logger admin exists.
                m_UseOperatingRangeRadioButton.Checked = Boolean.Parse
                     (s__ApplicationSerializer.GetSettingsData("DeviceManager", "OperatingRangePowerAndGain"));
                PopulatePowerAndGainPage();
                                
                //create the information for enable the constrols in the different modes of operatations
                this.m_ChangeLogOnSizeRadioButton_CheckedChanged(null, null);
                this.m_ChangeLogOnAgeRadioButton_CheckedChanged(null, null);
                this.m_HouseKeepingNumberRadioButton_CheckedChanged(null, null);       
                this.m_HouseKeepingLifespanRadioButton_CheckedChanged(null, null);
            }

            // Set AutoStart checkbox
            PopulateAutoStartCheckBox();
        }
        #endregion

        #region Logging Options...
        /// <summary>
        /// This method sets the pattern shared by every Populate helper below: convert the setting
        /// to the box's unit, truncate it to int, and clamp it into the box's range. Clamping also
        /// sets UserModified. For example, a stored 2.7 s truncates to 2; if MinValue were 5, the
        /// box would show 5 and be flagged. A period of more than int.MaxValue seconds does not fit
        /// the unchecked double-to-int cast, which then yields an unspecified value before
        /// clamping.
        /// </summary>
        private void PopulateLogMonitorCheckPeriod()
        {
            //clamp option page settings to UI control limits
            int nLMPeriodSeconds = (int)(m_LoggerAdmin.SettingLMCheckPeriod.TotalSeconds);
            if (nLMPeriodSeconds < m_LogPeriodCheckPeriodSecondsNumericBox.MinValue)
            {
                nLMPeriodSeconds = (int)m_LogPeriodCheckPeriodSecondsNumericBox.MinValue;
                m_LogPeriodCheckPeriodSecondsNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nLMPeriodSeconds > m_LogPeriodCheckPeriodSecondsNumericBox.MaxValue)
            {
                nLMPeriodSeconds = (int)m_LogPeriodCheckPeriodSecondsNumericBox.MaxValue;
                m_LogPeriodCheckPeriodSecondsNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            //populate UI controls with option settings
            m_LogPeriodCheckPeriodSecondsNumericBox.SetValue(nLMPeriodSeconds);
        }

        /// <summary>
        /// Only CheckAge selects the age radio; every other method value selects the size radio.
        /// Both radios are set explicitly rather than relying on radio-group exclusivity.
        /// </summary>
        private void PopulateLogMonitorMethod()
        {
            if (m_LoggerAdmin.SettingLMMethod == eAutoSwitchMethod.Time)
            {
                m_ChangeLogOnSizeRadioButton.Checked = false;
                m_ChangeLogOnAgeRadioButton.Checked = true;
            }
            else
            {
                m_ChangeLogOnSizeRadioButton.Checked = true;
                m_ChangeLogOnAgeRadioButton.Checked = false;
            }
        }

        /// <summary>
        /// The setting is converted from bytes to MiB with integer division by 1048576, so any
        /// fraction is dropped. For example, 52428800 bytes gives 50, and 1572864 bytes (1.5 MiB)
        /// gives 1.
        /// </summary>
        private void PopulateLogFileMaxSize()
        {
            int nMultiplier = (1024 * 1024);

            int nLMEnforcedMaxMBytes = (int)(m_LoggerAdmin.SettingLMEnforcedMax / nMultiplier);                //in mbytes
            if (nLMEnforcedMaxMBytes < m_ChangeLogFileOnEnforcedMaxSizeNumericBox.MinValue)
            {
                nLMEnforcedMaxMBytes = (int)m_ChangeLogFileOnEnforcedMaxSizeNumericBox.MinValue;
                m_ChangeLogFileOnEnforcedMaxSizeNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nLMEnforcedMaxMBytes > m_ChangeLogFileOnEnforcedMaxSizeNumericBox.MaxValue)
            {
                nLMEnforcedMaxMBytes = (int)m_ChangeLogFileOnEnforcedMaxSizeNumericBox.MaxValue;
                m_ChangeLogFileOnEnforcedMaxSizeNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            //populate and set flags
            m_ChangeLogFileOnEnforcedMaxSizeNumericBox.SetValue(nLMEnforcedMaxMBytes);
        }

        /// <summary>
        /// TotalMinutes is truncated, so a disk-check period of 90 s shows as 1 minute and anything
        /// under a minute shows as 0 before clamping.
        /// </summary>
        private void PopulateDiskSpaceCheckPeriod()
        {
            int nDSMPeriodSeconds = (int)(m_LoggerAdmin.SettingDSMCheckPeriod.TotalMinutes);
            if (nDSMPeriodSeconds < (int)m_DiskSpaceCheckPeriodMinuteNumericBox.MinValue)
            {
                nDSMPeriodSeconds = (int)m_DiskSpaceCheckPeriodMinuteNumericBox.MinValue;
                m_DiskSpaceCheckPeriodMinuteNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nDSMPeriodSeconds > m_DiskSpaceCheckPeriodMinuteNumericBox.MaxValue)
            {
                nDSMPeriodSeconds = (int)m_DiskSpaceCheckPeriodMinuteNumericBox.MaxValue;
                m_DiskSpaceCheckPeriodMinuteNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            m_DiskSpaceCheckPeriodMinuteNumericBox.SetValue(nDSMPeriodSeconds);
        }

        /// <summary>
        /// 1024*1024*1024 is 1073741824, which still fits in int. Integer division floors the byte
        /// count to whole GiB, so 5368709120 bytes gives 5 and 2.9 GiB gives 2.
        /// </summary>
        private void PopulateDiskSpaceMinimumThreshold()
        {
            int nMultiplier = (1024 * 1024 * 1024);

            int nDSMMinThresholdGBytes = (int)(m_LoggerAdmin.SettingDSMMinThreshold / nMultiplier);      //in gbytes 
            if (nDSMMinThresholdGBytes < m_MinimumThresholdNumericBox.MinValue)
            {
                nDSMMinThresholdGBytes = (int)m_MinimumThresholdNumericBox.MinValue;
                m_MinimumThresholdNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nDSMMinThresholdGBytes > m_MinimumThresholdNumericBox.MaxValue)
            {
                nDSMMinThresholdGBytes = (int)m_MinimumThresholdNumericBox.MaxValue;
                m_MinimumThresholdNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            m_MinimumThresholdNumericBox.SetValue(nDSMMinThresholdGBytes);
        }

        /// <summary>
        /// Same GiB conversion and clamping as the minimum threshold. No ordering between the
        /// minimum, warning and critical thresholds is checked here; each is clamped only against
        /// its own box.
        /// </summary>
        private void PopulateDiskSpaceWarningThreshold()
        {
            int nMultiplier = (1024 * 1024 * 1024);

            int nDSMWarnThresholdGBytes = (int)(m_LoggerAdmin.SettingDSMWarnThreshold / nMultiplier);    //in gbytes 
            if (nDSMWarnThresholdGBytes < m_WarningThresholdNumericBox.MinValue)
            {
                nDSMWarnThresholdGBytes = (int)m_WarningThresholdNumericBox.MinValue;
                m_WarningThresholdNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nDSMWarnThresholdGBytes > m_WarningThresholdNumericBox.MaxValue)
            {
                nDSMWarnThresholdGBytes = (int)m_WarningThresholdNumericBox.MaxValue;
                m_WarningThresholdNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            m_WarningThresholdNumericBox.SetValue(nDSMWarnThresholdGBytes);
        }

        /// <summary>
        /// Critical threshold, converted from bytes to GiB in the same way. A value under 1 GiB
        /// floors to 0 and is then raised to MinValue if 0 lies below it.
        /// </summary>
        private void PopulateDiskSpaceCriticalThreshold()
        {
            int nMultiplier = (1024 * 1024 * 1024);

            int nDSMCritThresholdGBytes = (int)(m_LoggerAdmin.SettingDSMCritThreshold / nMultiplier);    //in gbytes 
            if (nDSMCritThresholdGBytes < m_CriticalThresholdNumericBox.MinValue)
            {
                nDSMCritThresholdGBytes = (int)m_CriticalThresholdNumericBox.MinValue;
                m_CriticalThresholdNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nDSMCritThresholdGBytes > m_CriticalThresholdNumericBox.MaxValue)
            {
                nDSMCritThresholdGBytes = (int)m_CriticalThresholdNumericBox.MaxValue;
                m_CriticalThresholdNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            m_CriticalThresholdNumericBox.SetValue(nDSMCritThresholdGBytes);
        }

        /// <summary>
        /// Housekeeping check period, in whole minutes from TotalMinutes truncation. For example,
        /// 150 s gives 2.
        /// </summary>
        private void PopulateLogHouseKeepingCheckPeriod()
        {
            int nHKPeriod = (int)(m_LoggerAdmin.SettingHKCheckPeriod.TotalMinutes);
            if (nHKPeriod < m_HouseKeepingCheckPeriodNumericBox.MinValue)
            {
                nHKPeriod = (int)m_HouseKeepingCheckPeriodNumericBox.MinValue;
                m_HouseKeepingCheckPeriodNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nHKPeriod > m_HouseKeepingCheckPeriodNumericBox.MaxValue)
            {
                nHKPeriod = (int)m_HouseKeepingCheckPeriodNumericBox.MaxValue;
                m_HouseKeepingCheckPeriodNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            m_HouseKeepingCheckPeriodNumericBox.SetValue(nHKPeriod);
        }

        /// <summary>
        /// Only CheckAge selects the lifespan radio; any other method selects the log-count radio.
        /// </summary>
        private void PopulateLogHouseKeepingMethod()
        {
            if (m_LoggerAdmin.SettingHKMethod == eHouseKeepingMethod.Lifespan)
            {
                m_HouseKeepingNumberRadioButton.Checked = false;
                m_HouseKeepingLifespanRadioButton.Checked = true;
            }
            else
            {
                m_HouseKeepingNumberRadioButton.Checked = true;
                m_HouseKeepingLifespanRadioButton.Checked = false;
            }
        }

        /// <summary>
        /// The online log count needs no unit conversion; it is only clamped to the online box's
        /// range.
        /// </summary>
        private void PopulateLogHouseKeepingNumberOnLine()
        {
            int nNumber = m_LoggerAdmin.SettingHKLogNum;
            if (nNumber < m_HouseKeepingNumberOnlineNumericBox.MinValue)
            {
                nNumber = (int)m_HouseKeepingNumberOnlineNumericBox.MinValue;
                m_HouseKeepingNumberOnlineNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nNumber > m_HouseKeepingNumberOnlineNumericBox.MaxValue)
            {
                nNumber = (int)m_HouseKeepingNumberOnlineNumericBox.MaxValue;
                m_HouseKeepingNumberOnlineNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            m_HouseKeepingNumberOnlineNumericBox.SetValue(nNumber);
        }

        /// <summary>
        /// The offline count has its own setting and its own box, and is clamped independently of
        /// the online count.
        /// </summary>
        private void PopulateLogHouseKeepingNumberOffline()
        {
            int nNumber = m_LoggerAdmin.SettingHKLogNumOffline;
            if (nNumber < m_HouseKeepingNumberOfflineNumericBox.MinValue)
            {
                nNumber = (int)m_HouseKeepingNumberOfflineNumericBox.MinValue;
                m_HouseKeepingNumberOfflineNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nNumber > m_HouseKeepingNumberOfflineNumericBox.MaxValue)
            {
                nNumber = (int)m_HouseKeepingNumberOfflineNumericBox.MaxValue;
                m_HouseKeepingNumberOfflineNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            m_HouseKeepingNumberOfflineNumericBox.SetValue(nNumber);
        }

        /// <summary>
        /// TotalHours is truncated, so an offline lifespan of 36.5 h shows 36 and one under an hour
        /// shows 0 before clamping.
        /// </summary>
        private void PopulateLogHouseKeepingLifeSpanOffLine()
        {
            int nLifeSpan = (int)(m_LoggerAdmin.SettingHKLifespanOffline.TotalHours);
            if (nLifeSpan < m_HouseKeepingLifespanHoursOfflineNumericBox.MinValue)
            {
                nLifeSpan = (int)m_HouseKeepingLifespanHoursOfflineNumericBox.MinValue;
                m_HouseKeepingLifespanHoursOfflineNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nLifeSpan > m_HouseKeepingLifespanHoursOfflineNumericBox.MaxValue)
            {
                nLifeSpan = (int)m_HouseKeepingLifespanHoursOfflineNumericBox.MaxValue;
                m_HouseKeepingLifespanHoursOfflineNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            m_HouseKeepingLifespanHoursOfflineNumericBox.SetValue(nLifeSpan);
        }

        /// <summary>
        /// Online lifespan in whole hours, computed like the offline one but from SettingHKLifespan
        /// and clamped to the online box.
        /// </summary>
        private void PopulateLogHouseKeepingLifeSpanOnLine()
        {
            int nLifeSpan = (int)(m_LoggerAdmin.SettingHKLifespan.TotalHours);
            if (nLifeSpan < m_HouseKeepingLifespanHoursOnlineNumericBox.MinValue)
            {
                nLifeSpan = (int)m_HouseKeepingLifespanHoursOnlineNumericBox.MinValue;
                m_HouseKeepingLifespanHoursOnlineNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nLifeSpan > m_HouseKeepingLifespanHoursOnlineNumericBox.MaxValue)
            {
                nLifeSpan = (int)m_HouseKeepingLifespanHoursOnlineNumericBox.MaxValue;
                m_HouseKeepingLifespanHoursOnlineNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            m_HouseKeepingLifespanHoursOnlineNumericBox.SetValue(nLifeSpan);
        }

        /// <summary>
        /// Rollover size, converted from bytes to MiB by integer division. For example, 10485760
        /// bytes gives 10, and any partial MiB is dropped before clamping.
        /// </summary>
        private void PopulateLogSize()
        {
            int nMultiplier = (1024 * 1024);

            int nLMSizeMBytes = (int)(m_LoggerAdmin.SettingLMSize / nMultiplier);              //in mbytes 
            if (nLMSizeMBytes < m_ChangeLogFileOnSizeMBNumericBox.MinValue)
            {
                nLMSizeMBytes = (int)m_ChangeLogFileOnSizeMBNumericBox.MinValue;
                m_ChangeLogFileOnSizeMBNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MIN
            }
            else if (nLMSizeMBytes > m_ChangeLogFileOnSizeMBNumericBox.MaxValue)
            {
                nLMSizeMBytes = (int)m_ChangeLogFileOnSizeMBNumericBox.MaxValue;
                m_ChangeLogFileOnSizeMBNumericBox.UserModified = true;   //just flag it is modified without setting so settings will be reset to MAX
            }
            m_ChangeLogFileOnSizeMBNumericBox.SetValue(nLMSizeMBytes);
        }
        #endregion

    }
}
