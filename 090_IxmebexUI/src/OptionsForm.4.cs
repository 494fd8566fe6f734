/*
 * Builds a three-tab options dialog (General, Logging, Acoustic) and moves settings between its
 * controls and the stored settings. The constructor fills the WPF combo boxes inside their
 * ElementHosts from MainUICore value lists and attaches tooltips. OptionsForm_Load reads the
 * shared store options and the Settings object into the controls, then sets which numeric boxes
 * are enabled for the chosen housekeeping and log-rotation modes. The radio-button and log-age
 * handlers keep those enable states in step and switch on the OK button, which the designer
 * creates disabled. OK writes every control back to Settings and the store, saves to UAC,
 * transmits and closes; Cancel only restores the chart's mini position grid flag and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Ixmebex.UIControls;
using Ixmebex.UI.Controls.Simple;


using Application = System.Windows.Forms.Application;

namespace Ixmebex.UI
{
    public partial class OptionsForm : BaseForm
    {
        /// <summary>
        /// Options shared with the rest of the UI through AppSettingsPages; Load takes it from
        /// there or creates a default, and OK publishes it back after filling in the server and
        /// transceiver values.
        /// </summary>
        private Store_Options m_StoreOptions;

        /// <summary>
        /// Resolves MainUICore through the service provider passed to BaseForm, then binds each
        /// combo to the value list for its enum type and category.
        /// </summary>
        public OptionsForm(IServiceProvider serviceProvider) : base(serviceProvider)
        {
            // Must run first, because it creates the combos and element hosts that the following
            // lines configure.
            InitializeComponent();

            MainUICore mainUICore = GetService<MainUICore>();

            m_TelemetryWaitCombo.ItemsSource = mainUICore.GetValuesByCategory<OutOfWaterTelemetrySpeed>(ValueCategory.UIData);
            elementHost8.Child = m_TelemetryWaitCombo;

            // The transmit list uses the Simple category while the receive list below uses UIData,
            // so the two telemetry combos can offer different sets of TelemetrySpeed values.
            m_TxTelemetryCombo.ItemsSource = mainUICore.GetValuesByCategory<TelemetrySpeed>(ValueCategory.Simple);
            elementHost6.Child = m_TxTelemetryCombo;

            m_RxTelemetryCombo.ItemsSource = mainUICore.GetValuesByCategory<TelemetrySpeed>(ValueCategory.UIData);
            elementHost7.Child = m_RxTelemetryCombo;

            m_TransceiverGainCombo.ItemsSource = mainUICore.GetValuesByCategory<TransceiverGain>(ValueCategory.UIData);
            elementHost2.Child = m_TransceiverGainCombo;

            m_TransceiverPowerCombo.ItemsSource = mainUICore.GetValuesByCategory<TransceiverPower>(ValueCategory.UIData);
            elementHost5.Child = m_TransceiverPowerCombo;

            m_LocalFramePositionDisplayFormatComboBox.ItemsSource = mainUICore.GetValuesByCategory<PositionDisplayFormat>(ValueCategory.UIData);
            elementHost4.Child = m_LocalFramePositionDisplayFormatComboBox;

            m_WorldFramePositionDisplayFormatComboBox.ItemsSource = mainUICore.GetValuesByCategory<PositionDisplayFormat>(ValueCategory.UIData);
            elementHost3.Child = m_WorldFramePositionDisplayFormatComboBox;

            // Tooltip texts come from CommonResources, so their wording is changed there and not
            // in this form.
            this.toolTip1.SetToolTip(this.m_ServerTextBox, CommonResources.OptionsForm_ServerToolTip);
            this.toolTip1.SetToolTip(this.m_HouseKeepingNumberOfflineNumericBox, CommonResources.OptionsForm_HkNumberOfflineToolTip);
            this.toolTip1.SetToolTip(this.m_HouseKeepingNumberOnlineNumericBox, CommonResources.OptionsForm_HkNumberOnlineToolTip);
            this.toolTip1.SetToolTip(this.m_HouseKeepingLifespanHoursOfflineNumericBox, CommonResources.OptionsForm_HkLifespanHoursOfflineToolTip);
            this.toolTip1.SetToolTip(this.m_HouseKeepingLifespanHoursOnlineNumericBox, CommonResources.OptionsForm_HkLifespanHoursOnlineToolTip);
            this.toolTip1.SetToolTip(this.m_ChangeLogOnSizeRadioButton, CommonResources.OptionsForm_LogBySizeToolTip);
            this.toolTip1.SetToolTip(this.m_ChangeLogFileOnSizeMBNumericBox, CommonResources.OptionsForm_LogBySizeToolTip);
            this.toolTip1.SetToolTip(this.m_ChangeLogOnAgeRadioButton, CommonResources.OptionsForm_LogByAgeToolTip);
            this.toolTip1.SetToolTip(this.m_ChangeLogOnAgeRadioButton, CommonResources.OptionsForm_LogByAgeToolTip);
            this.toolTip1.SetToolTip(this.m_LogAgeHrsLabel, CommonResources.OptionsForm_LogByAgeToolTip);
            this.toolTip1.SetToolTip(this.m_LogAgeMinsNumericBox, CommonResources.OptionsForm_LogByAgeToolTip);

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates and lays out all controls; the MinValue and MaxValue set on each NumericBox are
        /// the only range limits the form applies to user input, and the OK button starts with
        /// Enabled false.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
            this.m_CancelButton = new StandardButton();
            this.m_OKButton = new StandardButton();
            this.m_OptionsTabControl = new NavTabControl();
            this.m_UIOptionsPage = new NavTabPage();
            this.standardGroupBox5 = new StandardGroupBox();
            this.standardLabel1 = new StandardLabel();
            this.elementHost4 = new ElementHost();
            this.m_LocalFramePositionDisplayFormatComboBox = new ProteusCombo();
            this.elementHost3 = new ElementHost();
            this.m_WorldFramePositionDisplayFormatComboBox = new ProteusCombo();
            this.standardLabel6 = new StandardLabel();
            this.standardGroupBox3 = new StandardGroupBox();
            this.m_AllUSRadioButton = new StandardRadioButton();
            this.m_AllMetricRadioButton = new StandardRadioButton();
            this.standardGroupBox2 = new StandardGroupBox();
            this.m_ShowRawPositionsOnChartCheckBox = new StandardCheckBox();
            this.elementHost1 = new ElementHost();
            this.m_AvailabledVehiclesValidatingComboBox = new ProteusCombo();
            this.standardLabel5 = new StandardLabel();
            this.standardLabel3 = new StandardLabel();
            this.standardLabel2 = new StandardLabel();
            this.m_MaxPRHUpdateRateNumericBox = new NumericBox();
            this.insTrackingGroupBox = new StandardGroupBox();
            this.standardLabel4 = new StandardLabel();
            this.m_INSErrorEllipseScaleFactorNumericBox = new NumericBox();
            this.m_INSErrorEllipseCheckBox = new StandardCheckBox();
            this.m_AlarmNotifyGB = new StandardGroupBox();
            this.m_AllowTelegramsWRTReferencePointsCheckBox = new StandardCheckBox();
            this.m_DisableFastTrackingCheckBox = new StandardCheckBox();
            this.m_AutoStartCheckBox = new StandardCheckBox();
            this.m_EnableDualRedundancyCheckBox = new StandardCheckBox();
            this.m_LockJobTemplateCheckBox = new StandardCheckBox();
            this.m_AudioNotificationCheckBox = new StandardCheckBox();
            this.m_ViewFullScreenCheckBox = new StandardCheckBox();
            this.m_ShowFlashingAlarmButtonCheckBox = new StandardCheckBox();
            this.m_LoggingOptionsPage = new NavTabPage();
            this.m_ServerTextBox = new StandardTextBox();
            this.m_ServerLabel = new StandardLabel();
            this.m_HouseKeepingGB = new StandardGroupBox();
            this.m_OfflineLabel = new StandardLabel();
            this.m_HouseKeepingNumberOfflineNumericBox = new NumericBox();
            this.m_HouseKeepingLifespanHoursOfflineNumericBox = new NumericBox();
            this.m_OnlineLabel = new StandardLabel();
            this.m_HouseKeepingNumberOnlineNumericBox = new NumericBox();
            this.m_HouseKeepingLifespanHoursLBLNumericBox = new StandardLabel();
            this.m_HouseKeepingCheckPeriodSizeLabel = new StandardLabel();
            this.m_HouseKeepingCheckPeriodNumericBox = new NumericBox();
            this.m_HouseKeepingLifespanHoursOnlineNumericBox = new NumericBox();
            this.m_HouseKeepingLifespanRadioButton = new StandardRadioButton();
            this.m_HouseKeepingCheckPeriodLabel = new StandardLabel();
            this.m_HouseKeepingNumberRadioButton = new StandardRadioButton();
            this.m_ChangeLogFileOnGB = new StandardGroupBox();
            this.m_LogAgeMinsLabel = new StandardLabel();
            this.m_LogPeriodCheckPeriodSecondsNumericBox = new NumericBox();
            this.m_LMCheckPeriodSizeLabel = new StandardLabel();
            this.m_LogAgeMinsNumericBox = new NumericBox();
            this.m_CheckLogPeriodLabel = new StandardLabel();
            this.m_LogAgeHoursNumericBox = new NumericBox();
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox = new NumericBox();
            this.m_ChangeLogFileOnSizeMBNumericBox = new NumericBox();
            this.m_MBLabel = new StandardLabel();
            this.m_ChangeLogOnSizeRadioButton = new StandardRadioButton();
            this.label2 = new StandardLabel();
            this.m_ChangeLogOnAgeRadioButton = new StandardRadioButton();
            this.m_LogAgeHrsLabel = new StandardLabel();
            this.m_EnforcedNaxSizeLabel = new StandardLabel();
            this.m_DiskSpaceMonitorGB = new StandardGroupBox();
            this.m_WarningThresholdLabel = new StandardLabel();
            this.m_DiskSpaceCheckPeriodMinuteNumericBox = new NumericBox();
            this.m_CriticalThresholdLabel = new StandardLabel();
            this.m_DSMCheckPeriodSizeLabel = new StandardLabel();
            this.m_DSMCheckPeriodLabel = new StandardLabel();
            this.m_MinimumThresholdLabel = new StandardLabel();
            this.m_CriticalThresholdNumericBox = new NumericBox();
            this.m_CriticalSizeLabel = new StandardLabel();
            this.m_MinSizeLabel = new StandardLabel();
            this.m_WarningThresholdNumericBox = new NumericBox();
            this.m_WarnSizeLabel = new StandardLabel();
            this.m_MinimumThresholdNumericBox = new NumericBox();
            this.m_AcousticOptions = new NavTabPage();
            this.standardGroupBox6 = new StandardGroupBox();
            this.standardLabel8 = new StandardLabel();
            this.elementHost8 = new ElementHost();
            this.m_TelemetryWaitCombo = new ProteusCombo();
            this.elementHost6 = new ElementHost();
            this.m_TxTelemetryCombo = new ProteusCombo();
            this.standardLabel12 = new StandardLabel();
            this.standardLabel7 = new StandardLabel();
            this.standardLabel11 = new StandardLabel();
            this.elementHost7 = new ElementHost();
            this.m_RxTelemetryCombo = new ProteusCombo();
            this.standardLabel13 = new StandardLabel();
            this.standardGroupBox4 = new StandardGroupBox();
            this.m_UserDefinedPowerGainRadioButton = new StandardRadioButton();
            this.elementHost5 = new ElementHost();
            this.m_TransceiverPowerCombo = new ProteusCombo();
            this.elementHost2 = new ElementHost();
            this.m_TransceiverGainCombo = new ProteusCombo();
            this.m_UseOperatingRangeRadioButton = new StandardRadioButton();
            this.standardLabel10 = new StandardLabel();
            this.standardLabel9 = new StandardLabel();
            this.m_RoundedTabDrawer = new RoundedTabDrawer();
            this.m_HouseKeepingLifespanHoursNumericBox = new NumericBox();
            this.toolTip1 = new ToolTip(this.components);
            this.m_OptionsTabControl.SuspendLayout();
            this.m_UIOptionsPage.SuspendLayout();
            this.standardGroupBox5.SuspendLayout();
            this.standardGroupBox3.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            this.insTrackingGroupBox.SuspendLayout();
            this.m_AlarmNotifyGB.SuspendLayout();
            this.m_LoggingOptionsPage.SuspendLayout();
            this.m_HouseKeepingGB.SuspendLayout();
            this.m_ChangeLogFileOnGB.SuspendLayout();
            this.m_DiskSpaceMonitorGB.SuspendLayout();
            this.m_AcousticOptions.SuspendLayout();
            this.standardGroupBox6.SuspendLayout();
            this.standardGroupBox4.SuspendLayout();
            this.SuspendLayout();

            this.m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_CancelButton.BackColor = Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.DialogResult = DialogResult.None;
            this.m_CancelButton.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.m_CancelButton.ForeColor = Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = false;
            this.m_CancelButton.HorizontalImageOverlapWithText = 0;
            this.m_CancelButton.Image = null;
            this.m_CancelButton.ImageAlignment = ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new Point(464, 599);
            this.m_CancelButton.Margin = new Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.OrangeLook = false;
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new Size(80, 60);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.TextAlignment = ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);

            this.m_OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_OKButton.BackColor = Color.Transparent;
            this.m_OKButton.BorderWidth = 2;
            this.m_OKButton.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_OKButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            this.m_OKButton.Checked = false;
            this.m_OKButton.DialogResult = DialogResult.None;
            this.m_OKButton.Enabled = false;
            this.m_OKButton.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.m_OKButton.ForeColor = Color.SteelBlue;
            this.m_OKButton.HideImageWhenDisabled = true;
            this.m_OKButton.HorizontalImageOverlapWithText = 0;
            this.m_OKButton.Image = null;
            this.m_OKButton.ImageAlignment = ContentAlignment.MiddleCenter;
            this.m_OKButton.InsideBorderMargin = 2;
            this.m_OKButton.Label = "OK";
            this.m_OKButton.Location = new Point(372, 599);
            this.m_OKButton.Margin = new Padding(1);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.OrangeLook = false;
            this.m_OKButton.PressShift = 2;
            this.m_OKButton.Size = new Size(80, 60);
            this.m_OKButton.TabIndex = 0;
            this.m_OKButton.TextAlignment = ContentAlignment.MiddleCenter;
            this.m_OKButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_OKButton.Toggle = false;
            this.m_OKButton.UseButtonPressedBorderColour = true;
            this.m_OKButton.VerticalTextShift = 0;
            this.m_OKButton.Click += new StandardButton.StandardButtonDelegate(this.m_OKButton_Click);

            this.m_OptionsTabControl.ActiveColor = SystemColors.Control;
            this.m_OptionsTabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_OptionsTabControl.BackColor = Color.Black;
            this.m_OptionsTabControl.BorderColor = Color.FromArgb(169, 169, 169);
            this.m_OptionsTabControl.Controls.Add(this.m_UIOptionsPage);
            this.m_OptionsTabControl.Controls.Add(this.m_LoggingOptionsPage);
            this.m_OptionsTabControl.Controls.Add(this.m_AcousticOptions);
            this.m_OptionsTabControl.ForeColor = Color.SteelBlue;
            this.m_OptionsTabControl.HighlightColor = Color.FromArgb(127, 127, 127);
            this.m_OptionsTabControl.ImageIndex = -1;
            this.m_OptionsTabControl.ImageList = null;
            this.m_OptionsTabControl.InactiveColor = SystemColors.Window;
            this.m_OptionsTabControl.Location = new Point(0, 0);
            this.m_OptionsTabControl.MinimumSize = new Size(360, 315);
            this.m_OptionsTabControl.Name = "m_OptionsTabControl";
            this.m_OptionsTabControl.ScrollButtonStyle = NavScrollButtonStyle.Always;
            this.m_OptionsTabControl.SelectedIndex = 0;
            this.m_OptionsTabControl.SelectedTab = this.m_UIOptionsPage;
            this.m_OptionsTabControl.ShadowColor = Color.FromArgb(80, 80, 80);
            this.m_OptionsTabControl.Size = new Size(546, 595);
            this.m_OptionsTabControl.TabDock = DockStyle.Top;
            this.m_OptionsTabControl.TabDrawer = this.m_RoundedTabDrawer;
            this.m_OptionsTabControl.TabFont = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_OptionsTabControl.TabIndex = 5;
            this.m_OptionsTabControl.Text = "Options";

            this.m_UIOptionsPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_UIOptionsPage.Controls.Add(this.standardGroupBox5);
            this.m_UIOptionsPage.Controls.Add(this.standardGroupBox3);
            this.m_UIOptionsPage.Controls.Add(this.standardGroupBox2);
            this.m_UIOptionsPage.Controls.Add(this.insTrackingGroupBox);
            this.m_UIOptionsPage.Controls.Add(this.m_AlarmNotifyGB);
            this.m_UIOptionsPage.ImageIndex = -1;
            this.m_UIOptionsPage.Location = new Point(0, 41);
            this.m_UIOptionsPage.Name = "m_UIOptionsPage";
            this.m_UIOptionsPage.Size = new Size(546, 554);
            this.m_UIOptionsPage.TabIndex = 0;
            this.m_UIOptionsPage.Text = "General";

            this.standardGroupBox5.BackColor = Color.Black;
            this.standardGroupBox5.Controls.Add(this.standardLabel1);
            this.standardGroupBox5.Controls.Add(this.elementHost4);
            this.standardGroupBox5.Controls.Add(this.elementHost3);
            this.standardGroupBox5.Controls.Add(this.standardLabel6);
            this.standardGroupBox5.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox5.ForeColor = Color.SteelBlue;
            this.standardGroupBox5.Location = new Point(13, 273);
            this.standardGroupBox5.Name = "standardGroupBox5";
            this.standardGroupBox5.Size = new Size(260, 151);
            this.standardGroupBox5.TabIndex = 4;
            this.standardGroupBox5.TabStop = false;
            this.standardGroupBox5.Text = "Position Display Formats";

            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = Color.Black;
            this.standardLabel1.Font = new Font("Microsoft Sans Serif", 10F);
            this.standardLabel1.ForeColor = Color.SteelBlue;
            this.standardLabel1.Location = new Point(10, 83);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new Size(103, 17);
            this.standardLabel1.TabIndex = 7;
            this.standardLabel1.Text = "Relative Frame";

            this.elementHost4.Location = new Point(13, 103);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new Size(231, 26);
            this.elementHost4.TabIndex = 53;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_LocalFramePositionDisplayFormatComboBox;

            this.elementHost3.Location = new Point(13, 42);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new Size(231, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_WorldFramePositionDisplayFormatComboBox;

            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = Color.Black;
            this.standardLabel6.Font = new Font("Microsoft Sans Serif", 10F);
            this.standardLabel6.ForeColor = Color.SteelBlue;
            this.standardLabel6.Location = new Point(10, 22);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new Size(89, 17);
            this.standardLabel6.TabIndex = 7;
            this.standardLabel6.Text = "World Frame";

            this.standardGroupBox3.BackColor = Color.Black;
            this.standardGroupBox3.Controls.Add(this.m_AllUSRadioButton);
            this.standardGroupBox3.Controls.Add(this.m_AllMetricRadioButton);
            this.standardGroupBox3.Font = new Font("Microsoft Sans Serif", 10F);
            this.standardGroupBox3.ForeColor = Color.SteelBlue;
            this.standardGroupBox3.Location = new Point(279, 430);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Size = new Size(255, 110);
            this.standardGroupBox3.TabIndex = 3;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "Display Units";

            this.m_AllUSRadioButton.AllowClick = true;
            this.m_AllUSRadioButton.AutoCheck = false;
            this.m_AllUSRadioButton.AutoSize = true;
            this.m_AllUSRadioButton.BackColor = Color.Black;
            this.m_AllUSRadioButton.Font = new Font("Microsoft Sans Serif", 10F);
            this.m_AllUSRadioButton.ForeColor = Color.SteelBlue;
            this.m_AllUSRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_AllUSRadioButton.HighlightForeColor = Color.Black;
            this.m_AllUSRadioButton.HighlightOnUserModify = true;
            this.m_AllUSRadioButton.Location = new Point(21, 64);
            this.m_AllUSRadioButton.Margin = new Padding(5);
            this.m_AllUSRadioButton.Name = "m_AllUSRadioButton";
            this.m_AllUSRadioButton.Size = new Size(230, 20);
            this.m_AllUSRadioButton.TabIndex = 2;
            this.m_AllUSRadioButton.Text = "US (Survey ft, Survey ft/s, °F, psi)";
            this.m_AllUSRadioButton.UserModified = false;
            this.m_AllUSRadioButton.UseVisualStyleBackColor = false;

            this.m_AllMetricRadioButton.AllowClick = true;
            this.m_AllMetricRadioButton.AutoCheck = false;
            this.m_AllMetricRadioButton.AutoSize = true;
            this.m_AllMetricRadioButton.BackColor = Color.Black;
            this.m_AllMetricRadioButton.Checked = true;
            this.m_AllMetricRadioButton.Font = new Font("Microsoft Sans Serif", 10F);
            this.m_AllMetricRadioButton.ForeColor = Color.SteelBlue;
            this.m_AllMetricRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_AllMetricRadioButton.HighlightForeColor = Color.Black;
            this.m_AllMetricRadioButton.HighlightOnUserModify = true;
            this.m_AllMetricRadioButton.Location = new Point(21, 29);
            this.m_AllMetricRadioButton.Margin = new Padding(5);
            this.m_AllMetricRadioButton.Name = "m_AllMetricRadioButton";
            this.m_AllMetricRadioButton.Size = new Size(171, 20);
            this.m_AllMetricRadioButton.TabIndex = 2;
            this.m_AllMetricRadioButton.TabStop = true;
            this.m_AllMetricRadioButton.Text = "Metric (m, m/s, °C, kPa)";
            this.m_AllMetricRadioButton.UserModified = false;
            this.m_AllMetricRadioButton.UseVisualStyleBackColor = false;

            this.standardGroupBox2.BackColor = Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_ShowRawPositionsOnChartCheckBox);
            this.standardGroupBox2.Controls.Add(this.elementHost1);
            this.standardGroupBox2.Controls.Add(this.standardLabel5);
            this.standardGroupBox2.Controls.Add(this.standardLabel3);
            this.standardGroupBox2.Controls.Add(this.standardLabel2);
            this.standardGroupBox2.Controls.Add(this.m_MaxPRHUpdateRateNumericBox);
            this.standardGroupBox2.Font = new Font("Microsoft Sans Serif", 10F);
            this.standardGroupBox2.ForeColor = Color.SteelBlue;
            this.standardGroupBox2.Location = new Point(13, 13);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Padding = new Padding(0, 0, 4, 6);
            this.standardGroupBox2.Size = new Size(260, 254);
            this.standardGroupBox2.TabIndex = 2;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Main Chart";

            this.m_ShowRawPositionsOnChartCheckBox.AutoSize = true;
            this.m_ShowRawPositionsOnChartCheckBox.BackColor = Color.Black;
            this.m_ShowRawPositionsOnChartCheckBox.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_ShowRawPositionsOnChartCheckBox.ForeColor = Color.SteelBlue;
            this.m_ShowRawPositionsOnChartCheckBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_ShowRawPositionsOnChartCheckBox.HighlightForeColor = Color.Black;
            this.m_ShowRawPositionsOnChartCheckBox.HighlightOnUserModify = true;
            this.m_ShowRawPositionsOnChartCheckBox.Location = new Point(13, 27);
            this.m_ShowRawPositionsOnChartCheckBox.Margin = new Padding(5);
            this.m_ShowRawPositionsOnChartCheckBox.Name = "m_ShowRawPositionsOnChartCheckBox";
            this.m_ShowRawPositionsOnChartCheckBox.Size = new Size(181, 20);
            this.m_ShowRawPositionsOnChartCheckBox.TabIndex = 0;
            this.m_ShowRawPositionsOnChartCheckBox.Text = "Show raw acoustic positions";
            this.m_ShowRawPositionsOnChartCheckBox.UserModified = false;
            this.m_ShowRawPositionsOnChartCheckBox.UseVisualStyleBackColor = true;

            this.elementHost1.Location = new Point(13, 144);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(231, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_AvailabledVehiclesValidatingComboBox;

            this.standardLabel5.BackColor = Color.Black;
            this.standardLabel5.Font = new Font("Microsoft Sans Serif", 10F);
            this.standardLabel5.ForeColor = Color.SteelBlue;
            this.standardLabel5.Location = new Point(10, 81);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new Size(234, 60);
            this.standardLabel5.TabIndex = 1;
            this.standardLabel5.Text = "Show the Pitch, Roll, Heading and INS / Acoustic position difference (if applicable) for the following vessel:";

            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = Color.Black;
            this.standardLabel3.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = Color.SteelBlue;
            this.standardLabel3.Location = new Point(168, 215);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new Size(22, 15);
            this.standardLabel3.TabIndex = 6;
            this.standardLabel3.Text = "Hz";

            this.standardLabel2.BackColor = Color.Black;
            this.standardLabel2.Font = new Font("Microsoft Sans Serif", 10F);
            this.standardLabel2.ForeColor = Color.SteelBlue;
            this.standardLabel2.Location = new Point(10, 203);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new Size(118, 39);
            this.standardLabel2.TabIndex = 3;
            this.standardLabel2.Text = "Max Update Rate\r\n(0 = Disabled)";
            this.standardLabel2.TextAlign = ContentAlignment.MiddleRight;

            this.m_MaxPRHUpdateRateNumericBox.AllowNegative = true;
            this.m_MaxPRHUpdateRateNumericBox.BackColor = Color.Black;
            this.m_MaxPRHUpdateRateNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_MaxPRHUpdateRateNumericBox.DecimalPlaces = 0u;
            this.m_MaxPRHUpdateRateNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_MaxPRHUpdateRateNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_MaxPRHUpdateRateNumericBox.ForeColor = Color.LightBlue;
            this.m_MaxPRHUpdateRateNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_MaxPRHUpdateRateNumericBox.HighlightForeColor = Color.Black;
            this.m_MaxPRHUpdateRateNumericBox.HighlightOnUserModify = true;
            this.m_MaxPRHUpdateRateNumericBox.Increment = 1D;
            this.m_MaxPRHUpdateRateNumericBox.InvalidValue = "";
            this.m_MaxPRHUpdateRateNumericBox.Location = new Point(133, 209);
            this.m_MaxPRHUpdateRateNumericBox.Margin = new Padding(5);
            this.m_MaxPRHUpdateRateNumericBox.MaxValue = 10D;
            this.m_MaxPRHUpdateRateNumericBox.MinValue = 0D;
            this.m_MaxPRHUpdateRateNumericBox.Name = "m_MaxPRHUpdateRateNumericBox";
            this.m_MaxPRHUpdateRateNumericBox.Size = new Size(32, 26);
            this.m_MaxPRHUpdateRateNumericBox.TabIndex = 5;
            this.m_MaxPRHUpdateRateNumericBox.Text = "1";
            this.m_MaxPRHUpdateRateNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_MaxPRHUpdateRateNumericBox.UnitType = UnitType.None;
            this.m_MaxPRHUpdateRateNumericBox.UnitValue = UnitValue.None;
            this.m_MaxPRHUpdateRateNumericBox.UserModified = false;
            this.m_MaxPRHUpdateRateNumericBox.Valid = true;
            this.m_MaxPRHUpdateRateNumericBox.Value = 1D;
            this.m_MaxPRHUpdateRateNumericBox.WordWrap = false;

            this.insTrackingGroupBox.BackColor = Color.Black;
            this.insTrackingGroupBox.Controls.Add(this.standardLabel4);
            this.insTrackingGroupBox.Controls.Add(this.m_INSErrorEllipseScaleFactorNumericBox);
            this.insTrackingGroupBox.Controls.Add(this.m_INSErrorEllipseCheckBox);
            this.insTrackingGroupBox.Font = new Font("Microsoft Sans Serif", 10F);
            this.insTrackingGroupBox.ForeColor = Color.SteelBlue;
            this.insTrackingGroupBox.Location = new Point(12, 430);
            this.insTrackingGroupBox.Name = "insTrackingGroupBox";
            this.insTrackingGroupBox.Padding = new Padding(0, 0, 4, 6);
            this.insTrackingGroupBox.Size = new Size(261, 110);
            this.insTrackingGroupBox.TabIndex = 1;
            this.insTrackingGroupBox.TabStop = false;
            this.insTrackingGroupBox.Text = "INS Tracking";

            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = Color.Black;
            this.standardLabel4.Font = new Font("Microsoft Sans Serif", 10F);
            this.standardLabel4.ForeColor = Color.SteelBlue;
            this.standardLabel4.Location = new Point(35, 61);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new Size(87, 17);
            this.standardLabel4.TabIndex = 7;
            this.standardLabel4.Text = "Scale Factor";

            this.m_INSErrorEllipseScaleFactorNumericBox.AllowNegative = true;
            this.m_INSErrorEllipseScaleFactorNumericBox.BackColor = Color.Black;
            this.m_INSErrorEllipseScaleFactorNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_INSErrorEllipseScaleFactorNumericBox.DecimalPlaces = 0u;
            this.m_INSErrorEllipseScaleFactorNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_INSErrorEllipseScaleFactorNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_INSErrorEllipseScaleFactorNumericBox.ForeColor = Color.LightBlue;
            this.m_INSErrorEllipseScaleFactorNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_INSErrorEllipseScaleFactorNumericBox.HighlightForeColor = Color.Black;
            this.m_INSErrorEllipseScaleFactorNumericBox.HighlightOnUserModify = true;
            this.m_INSErrorEllipseScaleFactorNumericBox.Increment = 1D;
            this.m_INSErrorEllipseScaleFactorNumericBox.InvalidValue = "";
            this.m_INSErrorEllipseScaleFactorNumericBox.Location = new Point(125, 56);
            this.m_INSErrorEllipseScaleFactorNumericBox.Margin = new Padding(5);
            this.m_INSErrorEllipseScaleFactorNumericBox.MaxValue = 100D;
            this.m_INSErrorEllipseScaleFactorNumericBox.MinValue = 1D;
            this.m_INSErrorEllipseScaleFactorNumericBox.Name = "m_INSErrorEllipseScaleFactorNumericBox";
            this.m_INSErrorEllipseScaleFactorNumericBox.Size = new Size(41, 26);
            this.m_INSErrorEllipseScaleFactorNumericBox.TabIndex = 2;
            this.m_INSErrorEllipseScaleFactorNumericBox.Text = "10";
            this.m_INSErrorEllipseScaleFactorNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_INSErrorEllipseScaleFactorNumericBox.UnitType = UnitType.None;
            this.m_INSErrorEllipseScaleFactorNumericBox.UnitValue = UnitValue.None;
            this.m_INSErrorEllipseScaleFactorNumericBox.UserModified = false;
            this.m_INSErrorEllipseScaleFactorNumericBox.Valid = true;
            this.m_INSErrorEllipseScaleFactorNumericBox.Value = 10D;
            this.m_INSErrorEllipseScaleFactorNumericBox.WordWrap = false;

            this.m_INSErrorEllipseCheckBox.AutoSize = true;
            this.m_INSErrorEllipseCheckBox.BackColor = Color.Black;
            this.m_INSErrorEllipseCheckBox.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_INSErrorEllipseCheckBox.ForeColor = Color.SteelBlue;
            this.m_INSErrorEllipseCheckBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_INSErrorEllipseCheckBox.HighlightForeColor = Color.Black;
            this.m_INSErrorEllipseCheckBox.HighlightOnUserModify = true;
            this.m_INSErrorEllipseCheckBox.Location = new Point(14, 30);
            this.m_INSErrorEllipseCheckBox.Margin = new Padding(5);
            this.m_INSErrorEllipseCheckBox.Name = "m_INSErrorEllipseCheckBox";
            this.m_INSErrorEllipseCheckBox.Size = new Size(127, 20);
            this.m_INSErrorEllipseCheckBox.TabIndex = 1;
            this.m_INSErrorEllipseCheckBox.Text = "Show Error Ellipse\r\n";
            this.m_INSErrorEllipseCheckBox.UserModified = false;
            this.m_INSErrorEllipseCheckBox.UseVisualStyleBackColor = true;

            this.m_AlarmNotifyGB.BackColor = Color.Black;
            this.m_AlarmNotifyGB.Controls.Add(this.m_AllowTelegramsWRTReferencePointsCheckBox);
            this.m_AlarmNotifyGB.Controls.Add(this.m_DisableFastTrackingCheckBox);
            this.m_AlarmNotifyGB.Controls.Add(this.m_AutoStartCheckBox);
            this.m_AlarmNotifyGB.Controls.Add(this.m_EnableDualRedundancyCheckBox);
            this.m_AlarmNotifyGB.Controls.Add(this.m_LockJobTemplateCheckBox);
            this.m_AlarmNotifyGB.Controls.Add(this.m_AudioNotificationCheckBox);
            this.m_AlarmNotifyGB.Controls.Add(this.m_ViewFullScreenCheckBox);
            this.m_AlarmNotifyGB.Controls.Add(this.m_ShowFlashingAlarmButtonCheckBox);
            this.m_AlarmNotifyGB.Font = new Font("Microsoft Sans Serif", 10F);
            this.m_AlarmNotifyGB.ForeColor = Color.SteelBlue;
            this.m_AlarmNotifyGB.Location = new Point(279, 13);
            this.m_AlarmNotifyGB.Name = "m_AlarmNotifyGB";
            this.m_AlarmNotifyGB.Padding = new Padding(0, 0, 4, 6);
            this.m_AlarmNotifyGB.Size = new Size(255, 411);
            this.m_AlarmNotifyGB.TabIndex = 1;
            this.m_AlarmNotifyGB.TabStop = false;
            this.m_AlarmNotifyGB.Text = "Other";

            this.m_AllowTelegramsWRTReferencePointsCheckBox.AutoSize = true;
            this.m_AllowTelegramsWRTReferencePointsCheckBox.BackColor = Color.Black;
            this.m_AllowTelegramsWRTReferencePointsCheckBox.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_AllowTelegramsWRTReferencePointsCheckBox.ForeColor = Color.SteelBlue;
            this.m_AllowTelegramsWRTReferencePointsCheckBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_AllowTelegramsWRTReferencePointsCheckBox.HighlightForeColor = Color.Black;
            this.m_AllowTelegramsWRTReferencePointsCheckBox.HighlightOnUserModify = true;
            this.m_AllowTelegramsWRTReferencePointsCheckBox.Location = new Point(21, 252);
            this.m_AllowTelegramsWRTReferencePointsCheckBox.Margin = new Padding(5);
            this.m_AllowTelegramsWRTReferencePointsCheckBox.Name = "m_AllowTelegramsWRTReferencePointsCheckBox";
            this.m_AllowTelegramsWRTReferencePointsCheckBox.Size = new Size(213, 20);
            this.m_AllowTelegramsWRTReferencePointsCheckBox.TabIndex = 7;
            this.m_AllowTelegramsWRTReferencePointsCheckBox.Text = "Telegrams WRT Reference Points";
            this.m_AllowTelegramsWRTReferencePointsCheckBox.UserModified = false;
            this.m_AllowTelegramsWRTReferencePointsCheckBox.UseVisualStyleBackColor = true;

            this.m_DisableFastTrackingCheckBox.AutoSize = true;
            this.m_DisableFastTrackingCheckBox.BackColor = Color.Black;
            this.m_DisableFastTrackingCheckBox.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_DisableFastTrackingCheckBox.ForeColor = Color.SteelBlue;
            this.m_DisableFastTrackingCheckBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_DisableFastTrackingCheckBox.HighlightForeColor = Color.Black;
            this.m_DisableFastTrackingCheckBox.HighlightOnUserModify = true;
            this.m_DisableFastTrackingCheckBox.Location = new Point(21, 158);
            this.m_DisableFastTrackingCheckBox.Margin = new Padding(5);
            this.m_DisableFastTrackingCheckBox.Name = "m_DisableFastTrackingCheckBox";
            this.m_DisableFastTrackingCheckBox.Size = new Size(145, 20);
            this.m_DisableFastTrackingCheckBox.TabIndex = 6;
            this.m_DisableFastTrackingCheckBox.Text = "Disable Fast Tracking";
            this.m_DisableFastTrackingCheckBox.UserModified = false;
            this.m_DisableFastTrackingCheckBox.UseVisualStyleBackColor = true;

            this.m_AutoStartCheckBox.AutoSize = true;
            this.m_AutoStartCheckBox.BackColor = Color.Black;
            this.m_AutoStartCheckBox.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_AutoStartCheckBox.ForeColor = Color.SteelBlue;
            this.m_AutoStartCheckBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_AutoStartCheckBox.HighlightForeColor = Color.Black;
            this.m_AutoStartCheckBox.HighlightOnUserModify = true;
            this.m_AutoStartCheckBox.Location = new Point(21, 222);
            this.m_AutoStartCheckBox.Margin = new Padding(5);
            this.m_AutoStartCheckBox.Name = "m_AutoStartCheckBox";
            this.m_AutoStartCheckBox.Size = new Size(207, 20);
            this.m_AutoStartCheckBox.TabIndex = 5;
            this.m_AutoStartCheckBox.Text = "Auto start software on PC startup";
            this.m_AutoStartCheckBox.UserModified = false;
            this.m_AutoStartCheckBox.UseVisualStyleBackColor = true;

            this.m_EnableDualRedundancyCheckBox.AutoSize = true;
            this.m_EnableDualRedundancyCheckBox.BackColor = Color.Black;
            this.m_EnableDualRedundancyCheckBox.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_EnableDualRedundancyCheckBox.ForeColor = Color.SteelBlue;
            this.m_EnableDualRedundancyCheckBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_EnableDualRedundancyCheckBox.HighlightForeColor = Color.Black;
            this.m_EnableDualRedundancyCheckBox.HighlightOnUserModify = true;
            this.m_EnableDualRedundancyCheckBox.Location = new Point(21, 191);
            this.m_EnableDualRedundancyCheckBox.Margin = new Padding(5);
            this.m_EnableDualRedundancyCheckBox.Name = "m_EnableDualRedundancyCheckBox";
            this.m_EnableDualRedundancyCheckBox.Size = new Size(124, 20);
            this.m_EnableDualRedundancyCheckBox.TabIndex = 4;
            this.m_EnableDualRedundancyCheckBox.Text = "Dual Redundancy";
            this.m_EnableDualRedundancyCheckBox.UserModified = false;
            this.m_EnableDualRedundancyCheckBox.UseVisualStyleBackColor = true;

            this.m_LockJobTemplateCheckBox.AutoSize = true;
            this.m_LockJobTemplateCheckBox.BackColor = Color.Black;
            this.m_LockJobTemplateCheckBox.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_LockJobTemplateCheckBox.ForeColor = Color.SteelBlue;
            this.m_LockJobTemplateCheckBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_LockJobTemplateCheckBox.HighlightForeColor = Color.Black;
            this.m_LockJobTemplateCheckBox.HighlightOnUserModify = true;
            this.m_LockJobTemplateCheckBox.Location = new Point(21, 125);
            this.m_LockJobTemplateCheckBox.Margin = new Padding(5);
            this.m_LockJobTemplateCheckBox.Name = "m_LockJobTemplateCheckBox";
            this.m_LockJobTemplateCheckBox.Size = new Size(130, 20);
            this.m_LockJobTemplateCheckBox.TabIndex = 3;
            this.m_LockJobTemplateCheckBox.Text = "Lock Job Template";
            this.m_LockJobTemplateCheckBox.UserModified = false;
            this.m_LockJobTemplateCheckBox.UseVisualStyleBackColor = true;

            this.m_AudioNotificationCheckBox.AutoSize = true;
            this.m_AudioNotificationCheckBox.BackColor = Color.Black;
            this.m_AudioNotificationCheckBox.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_AudioNotificationCheckBox.ForeColor = Color.SteelBlue;
            this.m_AudioNotificationCheckBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_AudioNotificationCheckBox.HighlightForeColor = Color.Black;
            this.m_AudioNotificationCheckBox.HighlightOnUserModify = true;
            this.m_AudioNotificationCheckBox.Location = new Point(21, 92);
            this.m_AudioNotificationCheckBox.Margin = new Padding(5);
            this.m_AudioNotificationCheckBox.Name = "m_AudioNotificationCheckBox";
            this.m_AudioNotificationCheckBox.Size = new Size(109, 20);
            this.m_AudioNotificationCheckBox.TabIndex = 2;
            this.m_AudioNotificationCheckBox.Text = "Audible Alarms";
            this.m_AudioNotificationCheckBox.UserModified = false;
            this.m_AudioNotificationCheckBox.UseVisualStyleBackColor = true;

            this.m_ViewFullScreenCheckBox.AutoSize = true;
            this.m_ViewFullScreenCheckBox.BackColor = Color.Black;
            this.m_ViewFullScreenCheckBox.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_ViewFullScreenCheckBox.ForeColor = Color.SteelBlue;
            this.m_ViewFullScreenCheckBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_ViewFullScreenCheckBox.HighlightForeColor = Color.Black;
            this.m_ViewFullScreenCheckBox.HighlightOnUserModify = true;
            this.m_ViewFullScreenCheckBox.Location = new Point(21, 26);
            this.m_ViewFullScreenCheckBox.Margin = new Padding(5);
            this.m_ViewFullScreenCheckBox.Name = "m_ViewFullScreenCheckBox";
            this.m_ViewFullScreenCheckBox.Size = new Size(122, 20);
            this.m_ViewFullScreenCheckBox.TabIndex = 0;
            this.m_ViewFullScreenCheckBox.Text = "Show Full Screen";
            this.m_ViewFullScreenCheckBox.UserModified = false;
            this.m_ViewFullScreenCheckBox.UseVisualStyleBackColor = true;

            this.m_ShowFlashingAlarmButtonCheckBox.AutoSize = true;
            this.m_ShowFlashingAlarmButtonCheckBox.BackColor = Color.Black;
            this.m_ShowFlashingAlarmButtonCheckBox.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_ShowFlashingAlarmButtonCheckBox.ForeColor = Color.SteelBlue;
            this.m_ShowFlashingAlarmButtonCheckBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_ShowFlashingAlarmButtonCheckBox.HighlightForeColor = Color.Black;
            this.m_ShowFlashingAlarmButtonCheckBox.HighlightOnUserModify = true;
            this.m_ShowFlashingAlarmButtonCheckBox.Location = new Point(21, 59);
            this.m_ShowFlashingAlarmButtonCheckBox.Margin = new Padding(5);
            this.m_ShowFlashingAlarmButtonCheckBox.Name = "m_ShowFlashingAlarmButtonCheckBox";
            this.m_ShowFlashingAlarmButtonCheckBox.Size = new Size(128, 20);
            this.m_ShowFlashingAlarmButtonCheckBox.TabIndex = 1;
            this.m_ShowFlashingAlarmButtonCheckBox.Text = "Allow Alarm button";
            this.m_ShowFlashingAlarmButtonCheckBox.UserModified = false;
            this.m_ShowFlashingAlarmButtonCheckBox.UseVisualStyleBackColor = true;

            this.m_LoggingOptionsPage.BackColor = Color.Black;
            this.m_LoggingOptionsPage.Controls.Add(this.m_ServerTextBox);
            this.m_LoggingOptionsPage.Controls.Add(this.m_ServerLabel);
            this.m_LoggingOptionsPage.Controls.Add(this.m_HouseKeepingGB);
            this.m_LoggingOptionsPage.Controls.Add(this.m_ChangeLogFileOnGB);
            this.m_LoggingOptionsPage.Controls.Add(this.m_DiskSpaceMonitorGB);
            this.m_LoggingOptionsPage.Dock = DockStyle.Fill;
            this.m_LoggingOptionsPage.ImageIndex = -1;
            this.m_LoggingOptionsPage.Location = new Point(4, 43);
            this.m_LoggingOptionsPage.Name = "m_LoggingOptionsPage";
            this.m_LoggingOptionsPage.Size = new Size(538, 548);
            this.m_LoggingOptionsPage.TabIndex = 1;
            this.m_LoggingOptionsPage.Text = "Logging";

            this.m_ServerTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.m_ServerTextBox.BackColor = Color.Black;
            this.m_ServerTextBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_ServerTextBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_ServerTextBox.ForeColor = Color.LightBlue;
            this.m_ServerTextBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_ServerTextBox.HighlightForeColor = Color.Black;
            this.m_ServerTextBox.HighlightOnUserModify = true;
            this.m_ServerTextBox.Location = new Point(67, 17);
            this.m_ServerTextBox.Margin = new Padding(5);
            this.m_ServerTextBox.MultilineSupportsEnter = false;
            this.m_ServerTextBox.Name = "m_ServerTextBox";
            this.m_ServerTextBox.ReadOnly = true;
            this.m_ServerTextBox.Size = new Size(217, 26);
            this.m_ServerTextBox.TabIndex = 0;
            this.m_ServerTextBox.UserModified = false;

            this.m_ServerLabel.AutoSize = true;
            this.m_ServerLabel.BackColor = Color.Black;
            this.m_ServerLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_ServerLabel.ForeColor = Color.SteelBlue;
            this.m_ServerLabel.Location = new Point(9, 22);
            this.m_ServerLabel.Name = "m_ServerLabel";
            this.m_ServerLabel.Size = new Size(42, 15);
            this.m_ServerLabel.TabIndex = 3;
            this.m_ServerLabel.Text = "Server";

            this.m_HouseKeepingGB.BackColor = Color.Black;
            this.m_HouseKeepingGB.Controls.Add(this.m_OfflineLabel);
            this.m_HouseKeepingGB.Controls.Add(this.m_HouseKeepingNumberOfflineNumericBox);
            this.m_HouseKeepingGB.Controls.Add(this.m_HouseKeepingLifespanHoursOfflineNumericBox);
            this.m_HouseKeepingGB.Controls.Add(this.m_OnlineLabel);
            this.m_HouseKeepingGB.Controls.Add(this.m_HouseKeepingNumberOnlineNumericBox);
            this.m_HouseKeepingGB.Controls.Add(this.m_HouseKeepingLifespanHoursLBLNumericBox);
            this.m_HouseKeepingGB.Controls.Add(this.m_HouseKeepingCheckPeriodSizeLabel);
            this.m_HouseKeepingGB.Controls.Add(this.m_HouseKeepingCheckPeriodNumericBox);
            this.m_HouseKeepingGB.Controls.Add(this.m_HouseKeepingLifespanHoursOnlineNumericBox);
            this.m_HouseKeepingGB.Controls.Add(this.m_HouseKeepingLifespanRadioButton);
            this.m_HouseKeepingGB.Controls.Add(this.m_HouseKeepingCheckPeriodLabel);
            this.m_HouseKeepingGB.Controls.Add(this.m_HouseKeepingNumberRadioButton);
            this.m_HouseKeepingGB.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_HouseKeepingGB.ForeColor = Color.SteelBlue;
            this.m_HouseKeepingGB.Location = new Point(12, 283);
            this.m_HouseKeepingGB.Name = "m_HouseKeepingGB";
            this.m_HouseKeepingGB.Padding = new Padding(0, 0, 4, 6);
            this.m_HouseKeepingGB.Size = new Size(272, 173);
            this.m_HouseKeepingGB.TabIndex = 2;
            this.m_HouseKeepingGB.TabStop = false;
            this.m_HouseKeepingGB.Text = "House Keeping";

            this.m_OfflineLabel.AutoSize = true;
            this.m_OfflineLabel.BackColor = Color.Black;
            this.m_OfflineLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_OfflineLabel.ForeColor = Color.SteelBlue;
            this.m_OfflineLabel.Location = new Point(171, 22);
            this.m_OfflineLabel.Name = "m_OfflineLabel";
            this.m_OfflineLabel.Size = new Size(42, 15);
            this.m_OfflineLabel.TabIndex = 15;
            this.m_OfflineLabel.Text = "Offline";

            this.m_HouseKeepingNumberOfflineNumericBox.AllowNegative = true;
            this.m_HouseKeepingNumberOfflineNumericBox.BackColor = Color.Black;
            this.m_HouseKeepingNumberOfflineNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_HouseKeepingNumberOfflineNumericBox.DecimalPlaces = 0u;
            this.m_HouseKeepingNumberOfflineNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_HouseKeepingNumberOfflineNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_HouseKeepingNumberOfflineNumericBox.ForeColor = Color.LightBlue;
            this.m_HouseKeepingNumberOfflineNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_HouseKeepingNumberOfflineNumericBox.HighlightForeColor = Color.Black;
            this.m_HouseKeepingNumberOfflineNumericBox.HighlightOnUserModify = true;
            this.m_HouseKeepingNumberOfflineNumericBox.Increment = 1D;
            this.m_HouseKeepingNumberOfflineNumericBox.InvalidValue = "";
            this.m_HouseKeepingNumberOfflineNumericBox.Location = new Point(174, 42);
            this.m_HouseKeepingNumberOfflineNumericBox.Margin = new Padding(5);
            this.m_HouseKeepingNumberOfflineNumericBox.MaxValue = 999D;
            this.m_HouseKeepingNumberOfflineNumericBox.MinValue = 0D;
            this.m_HouseKeepingNumberOfflineNumericBox.Name = "m_HouseKeepingNumberOfflineNumericBox";
            this.m_HouseKeepingNumberOfflineNumericBox.Size = new Size(37, 26);
            this.m_HouseKeepingNumberOfflineNumericBox.TabIndex = 1;
            this.m_HouseKeepingNumberOfflineNumericBox.Text = "1";
            this.m_HouseKeepingNumberOfflineNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_HouseKeepingNumberOfflineNumericBox.UnitType = UnitType.None;
            this.m_HouseKeepingNumberOfflineNumericBox.UnitValue = UnitValue.None;
            this.m_HouseKeepingNumberOfflineNumericBox.UserModified = false;
            this.m_HouseKeepingNumberOfflineNumericBox.Valid = true;
            this.m_HouseKeepingNumberOfflineNumericBox.Value = 1D;
            this.m_HouseKeepingNumberOfflineNumericBox.WordWrap = false;

            this.m_HouseKeepingLifespanHoursOfflineNumericBox.AllowNegative = true;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.BackColor = Color.Black;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.DecimalPlaces = 0u;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.ForeColor = Color.LightBlue;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.HighlightForeColor = Color.Black;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.HighlightOnUserModify = true;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.Increment = 1D;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.InvalidValue = "";
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.Location = new Point(174, 78);
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.Margin = new Padding(5);
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.MaxLength = 4;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.MaxValue = 999D;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.MinValue = 0D;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.Name = "m_HouseKeepingLifespanHoursOfflineNumericBox";
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.Size = new Size(37, 26);
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.TabIndex = 3;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.Text = "1";
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.UnitType = UnitType.None;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.UnitValue = UnitValue.None;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.UserModified = false;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.Valid = true;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.Value = 1D;
            this.m_HouseKeepingLifespanHoursOfflineNumericBox.WordWrap = false;

            this.m_OnlineLabel.AutoSize = true;
            this.m_OnlineLabel.BackColor = Color.Black;
            this.m_OnlineLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_OnlineLabel.ForeColor = Color.SteelBlue;
            this.m_OnlineLabel.Location = new Point(105, 22);
            this.m_OnlineLabel.Name = "m_OnlineLabel";
            this.m_OnlineLabel.Size = new Size(43, 15);
            this.m_OnlineLabel.TabIndex = 12;
            this.m_OnlineLabel.Text = "Online";

            this.m_HouseKeepingNumberOnlineNumericBox.AllowNegative = true;
            this.m_HouseKeepingNumberOnlineNumericBox.BackColor = Color.Black;
            this.m_HouseKeepingNumberOnlineNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_HouseKeepingNumberOnlineNumericBox.DecimalPlaces = 0u;
            this.m_HouseKeepingNumberOnlineNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_HouseKeepingNumberOnlineNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_HouseKeepingNumberOnlineNumericBox.ForeColor = Color.LightBlue;
            this.m_HouseKeepingNumberOnlineNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_HouseKeepingNumberOnlineNumericBox.HighlightForeColor = Color.Black;
            this.m_HouseKeepingNumberOnlineNumericBox.HighlightOnUserModify = true;
            this.m_HouseKeepingNumberOnlineNumericBox.Increment = 1D;
            this.m_HouseKeepingNumberOnlineNumericBox.InvalidValue = "";
            this.m_HouseKeepingNumberOnlineNumericBox.Location = new Point(109, 42);
            this.m_HouseKeepingNumberOnlineNumericBox.Margin = new Padding(5);
            this.m_HouseKeepingNumberOnlineNumericBox.MaxValue = 100D;
            this.m_HouseKeepingNumberOnlineNumericBox.MinValue = 1D;
            this.m_HouseKeepingNumberOnlineNumericBox.Name = "m_HouseKeepingNumberOnlineNumericBox";
            this.m_HouseKeepingNumberOnlineNumericBox.Size = new Size(37, 26);
            this.m_HouseKeepingNumberOnlineNumericBox.TabIndex = 0;
            this.m_HouseKeepingNumberOnlineNumericBox.Text = "1";
            this.m_HouseKeepingNumberOnlineNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_HouseKeepingNumberOnlineNumericBox.UnitType = UnitType.None;
            this.m_HouseKeepingNumberOnlineNumericBox.UnitValue = UnitValue.None;
            this.m_HouseKeepingNumberOnlineNumericBox.UserModified = false;
            this.m_HouseKeepingNumberOnlineNumericBox.Valid = true;
            this.m_HouseKeepingNumberOnlineNumericBox.Value = 1D;
            this.m_HouseKeepingNumberOnlineNumericBox.WordWrap = false;

            this.m_HouseKeepingLifespanHoursLBLNumericBox.AutoSize = true;
            this.m_HouseKeepingLifespanHoursLBLNumericBox.BackColor = Color.Black;
            this.m_HouseKeepingLifespanHoursLBLNumericBox.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_HouseKeepingLifespanHoursLBLNumericBox.ForeColor = Color.SteelBlue;
            this.m_HouseKeepingLifespanHoursLBLNumericBox.Location = new Point(219, 82);
            this.m_HouseKeepingLifespanHoursLBLNumericBox.Name = "m_HouseKeepingLifespanHoursLBLNumericBox";
            this.m_HouseKeepingLifespanHoursLBLNumericBox.Size = new Size(26, 15);
            this.m_HouseKeepingLifespanHoursLBLNumericBox.TabIndex = 4;
            this.m_HouseKeepingLifespanHoursLBLNumericBox.Text = "Hrs";

            this.m_HouseKeepingCheckPeriodSizeLabel.AutoSize = true;
            this.m_HouseKeepingCheckPeriodSizeLabel.BackColor = Color.Black;
            this.m_HouseKeepingCheckPeriodSizeLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_HouseKeepingCheckPeriodSizeLabel.ForeColor = Color.SteelBlue;
            this.m_HouseKeepingCheckPeriodSizeLabel.Location = new Point(219, 140);
            this.m_HouseKeepingCheckPeriodSizeLabel.Name = "m_HouseKeepingCheckPeriodSizeLabel";
            this.m_HouseKeepingCheckPeriodSizeLabel.Size = new Size(34, 15);
            this.m_HouseKeepingCheckPeriodSizeLabel.TabIndex = 9;
            this.m_HouseKeepingCheckPeriodSizeLabel.Text = "Mins";

            this.m_HouseKeepingCheckPeriodNumericBox.AllowNegative = true;
            this.m_HouseKeepingCheckPeriodNumericBox.BackColor = Color.Black;
            this.m_HouseKeepingCheckPeriodNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_HouseKeepingCheckPeriodNumericBox.DecimalPlaces = 0u;
            this.m_HouseKeepingCheckPeriodNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_HouseKeepingCheckPeriodNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_HouseKeepingCheckPeriodNumericBox.ForeColor = Color.LightBlue;
            this.m_HouseKeepingCheckPeriodNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_HouseKeepingCheckPeriodNumericBox.HighlightForeColor = Color.Black;
            this.m_HouseKeepingCheckPeriodNumericBox.HighlightOnUserModify = true;
            this.m_HouseKeepingCheckPeriodNumericBox.Increment = 1D;
            this.m_HouseKeepingCheckPeriodNumericBox.InvalidValue = "";
            this.m_HouseKeepingCheckPeriodNumericBox.Location = new Point(174, 135);
            this.m_HouseKeepingCheckPeriodNumericBox.Margin = new Padding(5);
            this.m_HouseKeepingCheckPeriodNumericBox.MaxLength = 4;
            this.m_HouseKeepingCheckPeriodNumericBox.MaxValue = 120D;
            this.m_HouseKeepingCheckPeriodNumericBox.MinValue = 30D;
            this.m_HouseKeepingCheckPeriodNumericBox.Name = "m_HouseKeepingCheckPeriodNumericBox";
            this.m_HouseKeepingCheckPeriodNumericBox.Size = new Size(37, 26);
            this.m_HouseKeepingCheckPeriodNumericBox.TabIndex = 4;
            this.m_HouseKeepingCheckPeriodNumericBox.Text = "30";
            this.m_HouseKeepingCheckPeriodNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_HouseKeepingCheckPeriodNumericBox.UnitType = UnitType.None;
            this.m_HouseKeepingCheckPeriodNumericBox.UnitValue = UnitValue.None;
            this.m_HouseKeepingCheckPeriodNumericBox.UserModified = false;
            this.m_HouseKeepingCheckPeriodNumericBox.Valid = true;
            this.m_HouseKeepingCheckPeriodNumericBox.Value = 30D;
            this.m_HouseKeepingCheckPeriodNumericBox.WordWrap = false;

            this.m_HouseKeepingLifespanHoursOnlineNumericBox.AllowNegative = true;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.BackColor = Color.Black;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.DecimalPlaces = 0u;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.ForeColor = Color.LightBlue;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.HighlightForeColor = Color.Black;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.HighlightOnUserModify = true;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.Increment = 1D;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.InvalidValue = "";
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.Location = new Point(109, 78);
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.Margin = new Padding(5);
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.MaxLength = 4;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.MaxValue = 100D;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.MinValue = 1D;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.Name = "m_HouseKeepingLifespanHoursOnlineNumericBox";
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.Size = new Size(37, 26);
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.TabIndex = 2;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.Text = "1";
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.UnitType = UnitType.None;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.UnitValue = UnitValue.None;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.UserModified = false;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.Valid = true;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.Value = 1D;
            this.m_HouseKeepingLifespanHoursOnlineNumericBox.WordWrap = false;

            this.m_HouseKeepingLifespanRadioButton.AllowClick = true;
            this.m_HouseKeepingLifespanRadioButton.AutoCheck = false;
            this.m_HouseKeepingLifespanRadioButton.AutoSize = true;
            this.m_HouseKeepingLifespanRadioButton.BackColor = Color.Black;
            this.m_HouseKeepingLifespanRadioButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_HouseKeepingLifespanRadioButton.ForeColor = Color.SteelBlue;
            this.m_HouseKeepingLifespanRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_HouseKeepingLifespanRadioButton.HighlightForeColor = Color.Black;
            this.m_HouseKeepingLifespanRadioButton.HighlightOnUserModify = true;
            this.m_HouseKeepingLifespanRadioButton.Location = new Point(24, 80);
            this.m_HouseKeepingLifespanRadioButton.Margin = new Padding(5);
            this.m_HouseKeepingLifespanRadioButton.Name = "m_HouseKeepingLifespanRadioButton";
            this.m_HouseKeepingLifespanRadioButton.Size = new Size(72, 20);
            this.m_HouseKeepingLifespanRadioButton.TabIndex = 1;
            this.m_HouseKeepingLifespanRadioButton.TabStop = true;
            this.m_HouseKeepingLifespanRadioButton.Text = "Lifespan";
            this.m_HouseKeepingLifespanRadioButton.UserModified = false;
            this.m_HouseKeepingLifespanRadioButton.UseVisualStyleBackColor = true;
            this.m_HouseKeepingLifespanRadioButton.CheckedChanged += new EventHandler(this.m_HouseKeepingLifespanRadioButton_CheckedChanged);

            this.m_HouseKeepingCheckPeriodLabel.AutoSize = true;
            this.m_HouseKeepingCheckPeriodLabel.BackColor = Color.Black;
            this.m_HouseKeepingCheckPeriodLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_HouseKeepingCheckPeriodLabel.ForeColor = Color.SteelBlue;
            this.m_HouseKeepingCheckPeriodLabel.Location = new Point(71, 140);
            this.m_HouseKeepingCheckPeriodLabel.Name = "m_HouseKeepingCheckPeriodLabel";
            this.m_HouseKeepingCheckPeriodLabel.Size = new Size(83, 15);
            this.m_HouseKeepingCheckPeriodLabel.TabIndex = 7;
            this.m_HouseKeepingCheckPeriodLabel.Text = "Perform Every";

            this.m_HouseKeepingNumberRadioButton.AllowClick = true;
            this.m_HouseKeepingNumberRadioButton.AutoCheck = false;
            this.m_HouseKeepingNumberRadioButton.AutoSize = true;
            this.m_HouseKeepingNumberRadioButton.BackColor = Color.Black;
            this.m_HouseKeepingNumberRadioButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_HouseKeepingNumberRadioButton.ForeColor = Color.SteelBlue;
            this.m_HouseKeepingNumberRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_HouseKeepingNumberRadioButton.HighlightForeColor = Color.Black;
            this.m_HouseKeepingNumberRadioButton.HighlightOnUserModify = true;
            this.m_HouseKeepingNumberRadioButton.Location = new Point(24, 44);
            this.m_HouseKeepingNumberRadioButton.Margin = new Padding(5);
            this.m_HouseKeepingNumberRadioButton.Name = "m_HouseKeepingNumberRadioButton";
            this.m_HouseKeepingNumberRadioButton.Size = new Size(69, 20);
            this.m_HouseKeepingNumberRadioButton.TabIndex = 0;
            this.m_HouseKeepingNumberRadioButton.TabStop = true;
            this.m_HouseKeepingNumberRadioButton.Text = "Number";
            this.m_HouseKeepingNumberRadioButton.UserModified = false;
            this.m_HouseKeepingNumberRadioButton.UseVisualStyleBackColor = true;
            this.m_HouseKeepingNumberRadioButton.CheckedChanged += new EventHandler(this.m_HouseKeepingNumberRadioButton_CheckedChanged);

            this.m_ChangeLogFileOnGB.BackColor = Color.Black;
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_LogAgeMinsLabel);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_LogPeriodCheckPeriodSecondsNumericBox);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_LMCheckPeriodSizeLabel);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_LogAgeMinsNumericBox);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_CheckLogPeriodLabel);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_LogAgeHoursNumericBox);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_ChangeLogFileOnSizeMBNumericBox);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_MBLabel);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_ChangeLogOnSizeRadioButton);
            this.m_ChangeLogFileOnGB.Controls.Add(this.label2);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_ChangeLogOnAgeRadioButton);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_LogAgeHrsLabel);
            this.m_ChangeLogFileOnGB.Controls.Add(this.m_EnforcedNaxSizeLabel);
            this.m_ChangeLogFileOnGB.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_ChangeLogFileOnGB.ForeColor = Color.SteelBlue;
            this.m_ChangeLogFileOnGB.Location = new Point(12, 54);
            this.m_ChangeLogFileOnGB.Name = "m_ChangeLogFileOnGB";
            this.m_ChangeLogFileOnGB.Padding = new Padding(0, 0, 4, 6);
            this.m_ChangeLogFileOnGB.Size = new Size(272, 223);
            this.m_ChangeLogFileOnGB.TabIndex = 0;
            this.m_ChangeLogFileOnGB.TabStop = false;
            this.m_ChangeLogFileOnGB.Text = "Change Log File on";

            this.m_LogAgeMinsLabel.AutoSize = true;
            this.m_LogAgeMinsLabel.BackColor = Color.Black;
            this.m_LogAgeMinsLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_LogAgeMinsLabel.ForeColor = Color.SteelBlue;
            this.m_LogAgeMinsLabel.Location = new Point(224, 74);
            this.m_LogAgeMinsLabel.Name = "m_LogAgeMinsLabel";
            this.m_LogAgeMinsLabel.Size = new Size(28, 15);
            this.m_LogAgeMinsLabel.TabIndex = 11;
            this.m_LogAgeMinsLabel.Text = "Min";

            this.m_LogPeriodCheckPeriodSecondsNumericBox.AllowNegative = true;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.BackColor = Color.Black;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.DecimalPlaces = 0u;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_LogPeriodCheckPeriodSecondsNumericBox.ForeColor = Color.LightBlue;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_LogPeriodCheckPeriodSecondsNumericBox.HighlightForeColor = Color.Black;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.HighlightOnUserModify = true;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.Increment = 1D;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.InvalidValue = "";
            this.m_LogPeriodCheckPeriodSecondsNumericBox.Location = new Point(109, 177);
            this.m_LogPeriodCheckPeriodSecondsNumericBox.Margin = new Padding(5);
            this.m_LogPeriodCheckPeriodSecondsNumericBox.MaxLength = 4;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.MaxValue = 120D;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.MinValue = 30D;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.Name = "m_LogPeriodCheckPeriodSecondsNumericBox";
            this.m_LogPeriodCheckPeriodSecondsNumericBox.Size = new Size(37, 26);
            this.m_LogPeriodCheckPeriodSecondsNumericBox.TabIndex = 11;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.Text = "30";
            this.m_LogPeriodCheckPeriodSecondsNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.UnitType = UnitType.None;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.UnitValue = UnitValue.None;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.UserModified = false;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.Valid = true;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.Value = 30D;
            this.m_LogPeriodCheckPeriodSecondsNumericBox.WordWrap = false;

            this.m_LMCheckPeriodSizeLabel.AutoSize = true;
            this.m_LMCheckPeriodSizeLabel.BackColor = Color.Black;
            this.m_LMCheckPeriodSizeLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_LMCheckPeriodSizeLabel.ForeColor = Color.SteelBlue;
            this.m_LMCheckPeriodSizeLabel.Location = new Point(154, 182);
            this.m_LMCheckPeriodSizeLabel.Name = "m_LMCheckPeriodSizeLabel";
            this.m_LMCheckPeriodSizeLabel.Size = new Size(34, 15);
            this.m_LMCheckPeriodSizeLabel.TabIndex = 12;
            this.m_LMCheckPeriodSizeLabel.Text = "Secs";

            this.m_LogAgeMinsNumericBox.AllowNegative = true;
            this.m_LogAgeMinsNumericBox.BackColor = Color.Black;
            this.m_LogAgeMinsNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_LogAgeMinsNumericBox.DecimalPlaces = 0u;
            this.m_LogAgeMinsNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_LogAgeMinsNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_LogAgeMinsNumericBox.ForeColor = Color.LightBlue;
            this.m_LogAgeMinsNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_LogAgeMinsNumericBox.HighlightForeColor = Color.Black;
            this.m_LogAgeMinsNumericBox.HighlightOnUserModify = true;
            this.m_LogAgeMinsNumericBox.Increment = 1D;
            this.m_LogAgeMinsNumericBox.InvalidValue = "";
            this.m_LogAgeMinsNumericBox.Location = new Point(179, 69);
            this.m_LogAgeMinsNumericBox.Margin = new Padding(5);
            this.m_LogAgeMinsNumericBox.MaxLength = 2;
            this.m_LogAgeMinsNumericBox.MaxValue = 59D;
            this.m_LogAgeMinsNumericBox.MinValue = 0D;
            this.m_LogAgeMinsNumericBox.Name = "m_LogAgeMinsNumericBox";
            this.m_LogAgeMinsNumericBox.Size = new Size(37, 26);
            this.m_LogAgeMinsNumericBox.TabIndex = 15;
            this.m_LogAgeMinsNumericBox.Text = "0";
            this.m_LogAgeMinsNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_LogAgeMinsNumericBox.UnitType = UnitType.None;
            this.m_LogAgeMinsNumericBox.UnitValue = UnitValue.None;
            this.m_LogAgeMinsNumericBox.UserModified = false;
            this.m_LogAgeMinsNumericBox.Valid = true;
            this.m_LogAgeMinsNumericBox.Value = 0D;
            this.m_LogAgeMinsNumericBox.WordWrap = false;
            this.m_LogAgeMinsNumericBox.TextChanged += new EventHandler(this.LogAge_ValueChanged);

            this.m_CheckLogPeriodLabel.AutoSize = true;
            this.m_CheckLogPeriodLabel.BackColor = Color.Black;
            this.m_CheckLogPeriodLabel.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_CheckLogPeriodLabel.ForeColor = Color.SteelBlue;
            this.m_CheckLogPeriodLabel.Location = new Point(23, 182);
            this.m_CheckLogPeriodLabel.Name = "m_CheckLogPeriodLabel";
            this.m_CheckLogPeriodLabel.Size = new Size(73, 15);
            this.m_CheckLogPeriodLabel.TabIndex = 10;
            this.m_CheckLogPeriodLabel.Text = "Check Every";

            this.m_LogAgeHoursNumericBox.AllowNegative = true;
            this.m_LogAgeHoursNumericBox.BackColor = Color.Black;
            this.m_LogAgeHoursNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_LogAgeHoursNumericBox.DecimalPlaces = 0u;
            this.m_LogAgeHoursNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_LogAgeHoursNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_LogAgeHoursNumericBox.ForeColor = Color.LightBlue;
            this.m_LogAgeHoursNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_LogAgeHoursNumericBox.HighlightForeColor = Color.Black;
            this.m_LogAgeHoursNumericBox.HighlightOnUserModify = true;
            this.m_LogAgeHoursNumericBox.Increment = 1D;
            this.m_LogAgeHoursNumericBox.InvalidValue = "";
            this.m_LogAgeHoursNumericBox.Location = new Point(109, 69);
            this.m_LogAgeHoursNumericBox.Margin = new Padding(5);
            this.m_LogAgeHoursNumericBox.MaxLength = 2;
            this.m_LogAgeHoursNumericBox.MaxValue = 6D;
            this.m_LogAgeHoursNumericBox.MinValue = 0D;
            this.m_LogAgeHoursNumericBox.Name = "m_LogAgeHoursNumericBox";
            this.m_LogAgeHoursNumericBox.Size = new Size(37, 26);
            this.m_LogAgeHoursNumericBox.TabIndex = 5;
            this.m_LogAgeHoursNumericBox.Text = "6";
            this.m_LogAgeHoursNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_LogAgeHoursNumericBox.UnitType = UnitType.None;
            this.m_LogAgeHoursNumericBox.UnitValue = UnitValue.None;
            this.m_LogAgeHoursNumericBox.UserModified = false;
            this.m_LogAgeHoursNumericBox.Valid = true;
            this.m_LogAgeHoursNumericBox.Value = 6D;
            this.m_LogAgeHoursNumericBox.WordWrap = false;
            this.m_LogAgeHoursNumericBox.TextChanged += new EventHandler(this.LogAge_ValueChanged);

            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.AllowNegative = true;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.BackColor = Color.Black;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.DecimalPlaces = 0u;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.ForeColor = Color.LightBlue;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.HighlightForeColor = Color.Black;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.HighlightOnUserModify = true;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Increment = 1D;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.InvalidValue = "";
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Location = new Point(109, 141);
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Margin = new Padding(5);
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.MaxLength = 4;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.MaxValue = 100D;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.MinValue = 10D;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Name = "m_ChangeLogFileOnEnforcedMaxSizeNumericBox";
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Size = new Size(37, 26);
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.TabIndex = 8;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Text = "10";
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.UnitType = UnitType.None;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.UnitValue = UnitValue.None;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.UserModified = false;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Valid = true;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Value = 10D;
            this.m_ChangeLogFileOnEnforcedMaxSizeNumericBox.WordWrap = false;

            this.m_ChangeLogFileOnSizeMBNumericBox.AllowNegative = true;
            this.m_ChangeLogFileOnSizeMBNumericBox.BackColor = Color.Black;
            this.m_ChangeLogFileOnSizeMBNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_ChangeLogFileOnSizeMBNumericBox.DecimalPlaces = 0u;
            this.m_ChangeLogFileOnSizeMBNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_ChangeLogFileOnSizeMBNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_ChangeLogFileOnSizeMBNumericBox.ForeColor = Color.LightBlue;
            this.m_ChangeLogFileOnSizeMBNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_ChangeLogFileOnSizeMBNumericBox.HighlightForeColor = Color.Black;
            this.m_ChangeLogFileOnSizeMBNumericBox.HighlightOnUserModify = true;
            this.m_ChangeLogFileOnSizeMBNumericBox.Increment = 1D;
            this.m_ChangeLogFileOnSizeMBNumericBox.InvalidValue = "";
            this.m_ChangeLogFileOnSizeMBNumericBox.Location = new Point(109, 33);
            this.m_ChangeLogFileOnSizeMBNumericBox.Margin = new Padding(5);
            this.m_ChangeLogFileOnSizeMBNumericBox.MaxValue = 100D;
            this.m_ChangeLogFileOnSizeMBNumericBox.MinValue = 5D;
            this.m_ChangeLogFileOnSizeMBNumericBox.Name = "m_ChangeLogFileOnSizeMBNumericBox";
            this.m_ChangeLogFileOnSizeMBNumericBox.Size = new Size(37, 26);
            this.m_ChangeLogFileOnSizeMBNumericBox.TabIndex = 2;
            this.m_ChangeLogFileOnSizeMBNumericBox.Text = "5";
            this.m_ChangeLogFileOnSizeMBNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_ChangeLogFileOnSizeMBNumericBox.UnitType = UnitType.None;
            this.m_ChangeLogFileOnSizeMBNumericBox.UnitValue = UnitValue.None;
            this.m_ChangeLogFileOnSizeMBNumericBox.UserModified = false;
            this.m_ChangeLogFileOnSizeMBNumericBox.Valid = true;
            this.m_ChangeLogFileOnSizeMBNumericBox.Value = 5D;
            this.m_ChangeLogFileOnSizeMBNumericBox.WordWrap = false;

            this.m_MBLabel.AutoSize = true;
            this.m_MBLabel.BackColor = Color.Black;
            this.m_MBLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_MBLabel.ForeColor = Color.SteelBlue;
            this.m_MBLabel.Location = new Point(151, 38);
            this.m_MBLabel.Name = "m_MBLabel";
            this.m_MBLabel.Size = new Size(26, 15);
            this.m_MBLabel.TabIndex = 3;
            this.m_MBLabel.Text = "MB";

            this.m_ChangeLogOnSizeRadioButton.AllowClick = true;
            this.m_ChangeLogOnSizeRadioButton.AutoCheck = false;
            this.m_ChangeLogOnSizeRadioButton.AutoSize = true;
            this.m_ChangeLogOnSizeRadioButton.BackColor = Color.Black;
            this.m_ChangeLogOnSizeRadioButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_ChangeLogOnSizeRadioButton.ForeColor = Color.SteelBlue;
            this.m_ChangeLogOnSizeRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_ChangeLogOnSizeRadioButton.HighlightForeColor = Color.Black;
            this.m_ChangeLogOnSizeRadioButton.HighlightOnUserModify = true;
            this.m_ChangeLogOnSizeRadioButton.Location = new Point(24, 35);
            this.m_ChangeLogOnSizeRadioButton.Margin = new Padding(5);
            this.m_ChangeLogOnSizeRadioButton.Name = "m_ChangeLogOnSizeRadioButton";
            this.m_ChangeLogOnSizeRadioButton.Size = new Size(50, 20);
            this.m_ChangeLogOnSizeRadioButton.TabIndex = 1;
            this.m_ChangeLogOnSizeRadioButton.TabStop = true;
            this.m_ChangeLogOnSizeRadioButton.Text = "Size";
            this.m_ChangeLogOnSizeRadioButton.UserModified = false;
            this.m_ChangeLogOnSizeRadioButton.UseVisualStyleBackColor = true;
            this.m_ChangeLogOnSizeRadioButton.CheckedChanged += new EventHandler(this.m_ChangeLogOnSizeRadioButton_CheckedChanged);

            this.label2.AutoSize = true;
            this.label2.BackColor = Color.Black;
            this.label2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = Color.SteelBlue;
            this.label2.Location = new Point(151, 146);
            this.label2.Name = "label2";
            this.label2.Size = new Size(26, 15);
            this.label2.TabIndex = 9;
            this.label2.Text = "MB";

            this.m_ChangeLogOnAgeRadioButton.AllowClick = true;
            this.m_ChangeLogOnAgeRadioButton.AutoCheck = false;
            this.m_ChangeLogOnAgeRadioButton.AutoSize = true;
            this.m_ChangeLogOnAgeRadioButton.BackColor = Color.Black;
            this.m_ChangeLogOnAgeRadioButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_ChangeLogOnAgeRadioButton.ForeColor = Color.SteelBlue;
            this.m_ChangeLogOnAgeRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_ChangeLogOnAgeRadioButton.HighlightForeColor = Color.Black;
            this.m_ChangeLogOnAgeRadioButton.HighlightOnUserModify = true;
            this.m_ChangeLogOnAgeRadioButton.Location = new Point(24, 71);
            this.m_ChangeLogOnAgeRadioButton.Margin = new Padding(5);
            this.m_ChangeLogOnAgeRadioButton.Name = "m_ChangeLogOnAgeRadioButton";
            this.m_ChangeLogOnAgeRadioButton.Size = new Size(47, 20);
            this.m_ChangeLogOnAgeRadioButton.TabIndex = 4;
            this.m_ChangeLogOnAgeRadioButton.TabStop = true;
            this.m_ChangeLogOnAgeRadioButton.Text = "Age";
            this.m_ChangeLogOnAgeRadioButton.UserModified = false;
            this.m_ChangeLogOnAgeRadioButton.UseVisualStyleBackColor = true;
            this.m_ChangeLogOnAgeRadioButton.CheckedChanged += new EventHandler(this.m_ChangeLogOnAgeRadioButton_CheckedChanged);

            this.m_LogAgeHrsLabel.AutoSize = true;
            this.m_LogAgeHrsLabel.BackColor = Color.Black;
            this.m_LogAgeHrsLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_LogAgeHrsLabel.ForeColor = Color.SteelBlue;
            this.m_LogAgeHrsLabel.Location = new Point(151, 74);
            this.m_LogAgeHrsLabel.Name = "m_LogAgeHrsLabel";
            this.m_LogAgeHrsLabel.Size = new Size(26, 15);
            this.m_LogAgeHrsLabel.TabIndex = 6;
            this.m_LogAgeHrsLabel.Text = "Hrs";

            this.m_EnforcedNaxSizeLabel.AutoSize = true;
            this.m_EnforcedNaxSizeLabel.BackColor = Color.Black;
            this.m_EnforcedNaxSizeLabel.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_EnforcedNaxSizeLabel.ForeColor = Color.SteelBlue;
            this.m_EnforcedNaxSizeLabel.Location = new Point(23, 146);
            this.m_EnforcedNaxSizeLabel.Name = "m_EnforcedNaxSizeLabel";
            this.m_EnforcedNaxSizeLabel.Size = new Size(58, 15);
            this.m_EnforcedNaxSizeLabel.TabIndex = 7;
            this.m_EnforcedNaxSizeLabel.Text = "Max Size";

            this.m_DiskSpaceMonitorGB.BackColor = Color.Black;
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_WarningThresholdLabel);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_DiskSpaceCheckPeriodMinuteNumericBox);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_CriticalThresholdLabel);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_DSMCheckPeriodSizeLabel);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_DSMCheckPeriodLabel);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_MinimumThresholdLabel);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_CriticalThresholdNumericBox);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_CriticalSizeLabel);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_MinSizeLabel);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_WarningThresholdNumericBox);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_WarnSizeLabel);
            this.m_DiskSpaceMonitorGB.Controls.Add(this.m_MinimumThresholdNumericBox);
            this.m_DiskSpaceMonitorGB.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_DiskSpaceMonitorGB.ForeColor = Color.SteelBlue;
            this.m_DiskSpaceMonitorGB.Location = new Point(290, 54);
            this.m_DiskSpaceMonitorGB.Name = "m_DiskSpaceMonitorGB";
            this.m_DiskSpaceMonitorGB.Padding = new Padding(0, 0, 4, 6);
            this.m_DiskSpaceMonitorGB.Size = new Size(241, 223);
            this.m_DiskSpaceMonitorGB.TabIndex = 1;
            this.m_DiskSpaceMonitorGB.TabStop = false;
            this.m_DiskSpaceMonitorGB.Text = "Disk Space Thresholds";

            this.m_WarningThresholdLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_WarningThresholdLabel.AutoSize = true;
            this.m_WarningThresholdLabel.BackColor = Color.Black;
            this.m_WarningThresholdLabel.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_WarningThresholdLabel.ForeColor = Color.SteelBlue;
            this.m_WarningThresholdLabel.Location = new Point(19, 74);
            this.m_WarningThresholdLabel.Name = "m_WarningThresholdLabel";
            this.m_WarningThresholdLabel.Size = new Size(53, 15);
            this.m_WarningThresholdLabel.TabIndex = 1;
            this.m_WarningThresholdLabel.Text = "Warning";
            this.m_WarningThresholdLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.m_DiskSpaceCheckPeriodMinuteNumericBox.AllowNegative = true;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.BackColor = Color.Black;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.DecimalPlaces = 0u;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.ForeColor = Color.LightBlue;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.HighlightForeColor = Color.Black;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.HighlightOnUserModify = true;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.Increment = 1D;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.InvalidValue = "";
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.Location = new Point(108, 177);
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.Margin = new Padding(5);
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.MaxLength = 4;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.MaxValue = 120D;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.MinValue = 10D;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.Name = "m_DiskSpaceCheckPeriodMinuteNumericBox";
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.Size = new Size(55, 26);
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.TabIndex = 3;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.Text = "10";
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.UnitType = UnitType.None;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.UnitValue = UnitValue.None;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.UserModified = false;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.Valid = true;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.Value = 10D;
            this.m_DiskSpaceCheckPeriodMinuteNumericBox.WordWrap = false;

            this.m_CriticalThresholdLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_CriticalThresholdLabel.AutoSize = true;
            this.m_CriticalThresholdLabel.BackColor = Color.Black;
            this.m_CriticalThresholdLabel.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_CriticalThresholdLabel.ForeColor = Color.SteelBlue;
            this.m_CriticalThresholdLabel.Location = new Point(19, 110);
            this.m_CriticalThresholdLabel.Name = "m_CriticalThresholdLabel";
            this.m_CriticalThresholdLabel.Size = new Size(44, 15);
            this.m_CriticalThresholdLabel.TabIndex = 2;
            this.m_CriticalThresholdLabel.Text = "Critical";
            this.m_CriticalThresholdLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.m_DSMCheckPeriodSizeLabel.AutoSize = true;
            this.m_DSMCheckPeriodSizeLabel.BackColor = Color.Black;
            this.m_DSMCheckPeriodSizeLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_DSMCheckPeriodSizeLabel.ForeColor = Color.SteelBlue;
            this.m_DSMCheckPeriodSizeLabel.Location = new Point(171, 182);
            this.m_DSMCheckPeriodSizeLabel.Name = "m_DSMCheckPeriodSizeLabel";
            this.m_DSMCheckPeriodSizeLabel.Size = new Size(34, 15);
            this.m_DSMCheckPeriodSizeLabel.TabIndex = 6;
            this.m_DSMCheckPeriodSizeLabel.Text = "Mins";

            this.m_DSMCheckPeriodLabel.AutoSize = true;
            this.m_DSMCheckPeriodLabel.BackColor = Color.Black;
            this.m_DSMCheckPeriodLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_DSMCheckPeriodLabel.ForeColor = Color.SteelBlue;
            this.m_DSMCheckPeriodLabel.Location = new Point(19, 182);
            this.m_DSMCheckPeriodLabel.Name = "m_DSMCheckPeriodLabel";
            this.m_DSMCheckPeriodLabel.Size = new Size(73, 15);
            this.m_DSMCheckPeriodLabel.TabIndex = 4;
            this.m_DSMCheckPeriodLabel.Text = "Check Every";

            this.m_MinimumThresholdLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_MinimumThresholdLabel.AutoSize = true;
            this.m_MinimumThresholdLabel.BackColor = Color.Black;
            this.m_MinimumThresholdLabel.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_MinimumThresholdLabel.ForeColor = Color.SteelBlue;
            this.m_MinimumThresholdLabel.Location = new Point(19, 38);
            this.m_MinimumThresholdLabel.Name = "m_MinimumThresholdLabel";
            this.m_MinimumThresholdLabel.Size = new Size(60, 15);
            this.m_MinimumThresholdLabel.TabIndex = 0;
            this.m_MinimumThresholdLabel.Text = "Minimum";
            this.m_MinimumThresholdLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.m_CriticalThresholdNumericBox.AllowNegative = true;
            this.m_CriticalThresholdNumericBox.BackColor = Color.Black;
            this.m_CriticalThresholdNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_CriticalThresholdNumericBox.DecimalPlaces = 0u;
            this.m_CriticalThresholdNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_CriticalThresholdNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_CriticalThresholdNumericBox.ForeColor = Color.LightBlue;
            this.m_CriticalThresholdNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_CriticalThresholdNumericBox.HighlightForeColor = Color.Black;
            this.m_CriticalThresholdNumericBox.HighlightOnUserModify = true;
            this.m_CriticalThresholdNumericBox.Increment = 1D;
            this.m_CriticalThresholdNumericBox.InvalidValue = "";
            this.m_CriticalThresholdNumericBox.Location = new Point(108, 105);
            this.m_CriticalThresholdNumericBox.Margin = new Padding(5);
            this.m_CriticalThresholdNumericBox.MaxValue = 10D;
            this.m_CriticalThresholdNumericBox.MinValue = 1D;
            this.m_CriticalThresholdNumericBox.Name = "m_CriticalThresholdNumericBox";
            this.m_CriticalThresholdNumericBox.Size = new Size(55, 26);
            this.m_CriticalThresholdNumericBox.TabIndex = 2;
            this.m_CriticalThresholdNumericBox.Text = "1";
            this.m_CriticalThresholdNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_CriticalThresholdNumericBox.UnitType = UnitType.None;
            this.m_CriticalThresholdNumericBox.UnitValue = UnitValue.None;
            this.m_CriticalThresholdNumericBox.UserModified = false;
            this.m_CriticalThresholdNumericBox.Valid = true;
            this.m_CriticalThresholdNumericBox.Value = 1D;
            this.m_CriticalThresholdNumericBox.WordWrap = false;

            this.m_CriticalSizeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_CriticalSizeLabel.AutoSize = true;
            this.m_CriticalSizeLabel.BackColor = Color.Black;
            this.m_CriticalSizeLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_CriticalSizeLabel.ForeColor = Color.SteelBlue;
            this.m_CriticalSizeLabel.Location = new Point(171, 110);
            this.m_CriticalSizeLabel.Name = "m_CriticalSizeLabel";
            this.m_CriticalSizeLabel.Size = new Size(24, 15);
            this.m_CriticalSizeLabel.TabIndex = 7;
            this.m_CriticalSizeLabel.Text = "GB";
            this.m_CriticalSizeLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.m_MinSizeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_MinSizeLabel.AutoSize = true;
            this.m_MinSizeLabel.BackColor = Color.Black;
            this.m_MinSizeLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_MinSizeLabel.ForeColor = Color.SteelBlue;
            this.m_MinSizeLabel.Location = new Point(171, 38);
            this.m_MinSizeLabel.Name = "m_MinSizeLabel";
            this.m_MinSizeLabel.Size = new Size(24, 15);
            this.m_MinSizeLabel.TabIndex = 8;
            this.m_MinSizeLabel.Text = "GB";
            this.m_MinSizeLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.m_WarningThresholdNumericBox.AllowNegative = true;
            this.m_WarningThresholdNumericBox.BackColor = Color.Black;
            this.m_WarningThresholdNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_WarningThresholdNumericBox.DecimalPlaces = 0u;
            this.m_WarningThresholdNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_WarningThresholdNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_WarningThresholdNumericBox.ForeColor = Color.LightBlue;
            this.m_WarningThresholdNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_WarningThresholdNumericBox.HighlightForeColor = Color.Black;
            this.m_WarningThresholdNumericBox.HighlightOnUserModify = true;
            this.m_WarningThresholdNumericBox.Increment = 1D;
            this.m_WarningThresholdNumericBox.InvalidValue = "";
            this.m_WarningThresholdNumericBox.Location = new Point(108, 69);
            this.m_WarningThresholdNumericBox.Margin = new Padding(5);
            this.m_WarningThresholdNumericBox.MaxValue = 50D;
            this.m_WarningThresholdNumericBox.MinValue = 1D;
            this.m_WarningThresholdNumericBox.Name = "m_WarningThresholdNumericBox";
            this.m_WarningThresholdNumericBox.Size = new Size(55, 26);
            this.m_WarningThresholdNumericBox.TabIndex = 1;
            this.m_WarningThresholdNumericBox.Text = "1";
            this.m_WarningThresholdNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_WarningThresholdNumericBox.UnitType = UnitType.None;
            this.m_WarningThresholdNumericBox.UnitValue = UnitValue.None;
            this.m_WarningThresholdNumericBox.UserModified = false;
            this.m_WarningThresholdNumericBox.Valid = true;
            this.m_WarningThresholdNumericBox.Value = 1D;
            this.m_WarningThresholdNumericBox.WordWrap = false;

            this.m_WarnSizeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_WarnSizeLabel.AutoSize = true;
            this.m_WarnSizeLabel.BackColor = Color.Black;
            this.m_WarnSizeLabel.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.m_WarnSizeLabel.ForeColor = Color.SteelBlue;
            this.m_WarnSizeLabel.Location = new Point(171, 74);
            this.m_WarnSizeLabel.Name = "m_WarnSizeLabel";
            this.m_WarnSizeLabel.Size = new Size(24, 15);
            this.m_WarnSizeLabel.TabIndex = 6;
            this.m_WarnSizeLabel.Text = "GB";
            this.m_WarnSizeLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.m_MinimumThresholdNumericBox.AllowNegative = true;
            this.m_MinimumThresholdNumericBox.BackColor = Color.Black;
            this.m_MinimumThresholdNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_MinimumThresholdNumericBox.DecimalPlaces = 0u;
            this.m_MinimumThresholdNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_MinimumThresholdNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_MinimumThresholdNumericBox.ForeColor = Color.LightBlue;
            this.m_MinimumThresholdNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_MinimumThresholdNumericBox.HighlightForeColor = Color.Black;
            this.m_MinimumThresholdNumericBox.HighlightOnUserModify = true;
            this.m_MinimumThresholdNumericBox.Increment = 1D;
            this.m_MinimumThresholdNumericBox.InvalidValue = "";
            this.m_MinimumThresholdNumericBox.Location = new Point(108, 33);
            this.m_MinimumThresholdNumericBox.Margin = new Padding(5);
            this.m_MinimumThresholdNumericBox.MaxValue = 100D;
            this.m_MinimumThresholdNumericBox.MinValue = 1D;
            this.m_MinimumThresholdNumericBox.Name = "m_MinimumThresholdNumericBox";
            this.m_MinimumThresholdNumericBox.Size = new Size(55, 26);
            this.m_MinimumThresholdNumericBox.TabIndex = 0;
            this.m_MinimumThresholdNumericBox.Text = "1";
            this.m_MinimumThresholdNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_MinimumThresholdNumericBox.UnitType = UnitType.None;
            this.m_MinimumThresholdNumericBox.UnitValue = UnitValue.None;
            this.m_MinimumThresholdNumericBox.UserModified = false;
            this.m_MinimumThresholdNumericBox.Valid = true;
            this.m_MinimumThresholdNumericBox.Value = 1D;
            this.m_MinimumThresholdNumericBox.WordWrap = false;

            this.m_AcousticOptions.Controls.Add(this.standardGroupBox6);
            this.m_AcousticOptions.Controls.Add(this.standardLabel13);
            this.m_AcousticOptions.Controls.Add(this.standardGroupBox4);
            this.m_AcousticOptions.Dock = DockStyle.Fill;
            this.m_AcousticOptions.ImageIndex = -1;
            this.m_AcousticOptions.Location = new Point(4, 43);
            this.m_AcousticOptions.Name = "m_AcousticOptions";
            this.m_AcousticOptions.Size = new Size(538, 548);
            this.m_AcousticOptions.TabIndex = 2;
            this.m_AcousticOptions.Text = "Acoustic";

            this.standardGroupBox6.BackColor = Color.Black;
            this.standardGroupBox6.Controls.Add(this.standardLabel8);
            this.standardGroupBox6.Controls.Add(this.elementHost8);
            this.standardGroupBox6.Controls.Add(this.elementHost6);
            this.standardGroupBox6.Controls.Add(this.standardLabel12);
            this.standardGroupBox6.Controls.Add(this.standardLabel7);
            this.standardGroupBox6.Controls.Add(this.standardLabel11);
            this.standardGroupBox6.Controls.Add(this.elementHost7);
            this.standardGroupBox6.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox6.ForeColor = Color.SteelBlue;
            this.standardGroupBox6.Location = new Point(8, 146);
            this.standardGroupBox6.Name = "standardGroupBox6";
            this.standardGroupBox6.Size = new Size(523, 121);
            this.standardGroupBox6.TabIndex = 67;
            this.standardGroupBox6.TabStop = false;
            this.standardGroupBox6.Text = "Transceiver telemetry settings";

            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = Color.Black;
            this.standardLabel8.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = Color.SteelBlue;
            this.standardLabel8.Location = new Point(253, 78);
            this.standardLabel8.Margin = new Padding(0);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new Size(55, 15);
            this.standardLabel8.TabIndex = 72;
            this.standardLabel8.Text = "Seconds";

            this.elementHost8.Location = new Point(118, 73);
            this.elementHost8.Name = "elementHost8";
            this.elementHost8.Size = new Size(132, 26);
            this.elementHost8.TabIndex = 70;
            this.elementHost8.Text = "elementHost1";
            this.elementHost8.Child = this.m_TelemetryWaitCombo;

            this.elementHost6.Location = new Point(118, 36);
            this.elementHost6.Name = "elementHost6";
            this.elementHost6.Size = new Size(132, 26);
            this.elementHost6.TabIndex = 66;
            this.elementHost6.Text = "elementHost1";
            this.elementHost6.Child = this.m_TxTelemetryCombo;

            this.standardLabel12.AutoSize = true;
            this.standardLabel12.BackColor = Color.Black;
            this.standardLabel12.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardLabel12.ForeColor = Color.SteelBlue;
            this.standardLabel12.Location = new Point(84, 63);
            this.standardLabel12.Margin = new Padding(0);
            this.standardLabel12.Name = "standardLabel12";
            this.standardLabel12.Size = new Size(31, 30);
            this.standardLabel12.TabIndex = 71;
            this.standardLabel12.Text = "\r\nWait";
            this.standardLabel12.TextAlign = ContentAlignment.TopRight;

            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = Color.Black;
            this.standardLabel7.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = Color.SteelBlue;
            this.standardLabel7.Location = new Point(21, 41);
            this.standardLabel7.Margin = new Padding(0);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new Size(94, 15);
            this.standardLabel7.TabIndex = 67;
            this.standardLabel7.Text = "Transmit Speed";
            this.standardLabel7.TextAlign = ContentAlignment.TopRight;

            this.standardLabel11.AutoSize = true;
            this.standardLabel11.BackColor = Color.Black;
            this.standardLabel11.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardLabel11.ForeColor = Color.SteelBlue;
            this.standardLabel11.Location = new Point(271, 41);
            this.standardLabel11.Margin = new Padding(0);
            this.standardLabel11.Name = "standardLabel11";
            this.standardLabel11.Size = new Size(90, 15);
            this.standardLabel11.TabIndex = 69;
            this.standardLabel11.Text = "Receive Speed";
            this.standardLabel11.TextAlign = ContentAlignment.TopRight;

            this.elementHost7.Location = new Point(364, 36);
            this.elementHost7.Name = "elementHost7";
            this.elementHost7.Size = new Size(132, 26);
            this.elementHost7.TabIndex = 68;
            this.elementHost7.Text = "elementHost1";
            this.elementHost7.Child = this.m_RxTelemetryCombo;

            this.standardLabel13.AutoSize = true;
            this.standardLabel13.BackColor = Color.Black;
            this.standardLabel13.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardLabel13.ForeColor = Color.SteelBlue;
            this.standardLabel13.Location = new Point(29, 286);
            this.standardLabel13.Name = "standardLabel13";
            this.standardLabel13.Size = new Size(475, 45);
            this.standardLabel13.TabIndex = 66;
            this.standardLabel13.Text = resources.GetString("standardLabel13.Text");

            this.standardGroupBox4.BackColor = Color.Black;
            this.standardGroupBox4.Controls.Add(this.m_UserDefinedPowerGainRadioButton);
            this.standardGroupBox4.Controls.Add(this.elementHost5);
            this.standardGroupBox4.Controls.Add(this.elementHost2);
            this.standardGroupBox4.Controls.Add(this.m_UseOperatingRangeRadioButton);
            this.standardGroupBox4.Controls.Add(this.standardLabel10);
            this.standardGroupBox4.Controls.Add(this.standardLabel9);
            this.standardGroupBox4.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox4.ForeColor = Color.SteelBlue;
            this.standardGroupBox4.Location = new Point(8, 3);
            this.standardGroupBox4.Name = "standardGroupBox4";
            this.standardGroupBox4.Size = new Size(523, 137);
            this.standardGroupBox4.TabIndex = 1;
            this.standardGroupBox4.TabStop = false;
            this.standardGroupBox4.Text = "Transceiver power and gain settings";

            this.m_UserDefinedPowerGainRadioButton.AllowClick = true;
            this.m_UserDefinedPowerGainRadioButton.AutoCheck = false;
            this.m_UserDefinedPowerGainRadioButton.AutoSize = true;
            this.m_UserDefinedPowerGainRadioButton.BackColor = Color.Black;
            this.m_UserDefinedPowerGainRadioButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_UserDefinedPowerGainRadioButton.ForeColor = Color.SteelBlue;
            this.m_UserDefinedPowerGainRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_UserDefinedPowerGainRadioButton.HighlightForeColor = Color.Black;
            this.m_UserDefinedPowerGainRadioButton.HighlightOnUserModify = true;
            this.m_UserDefinedPowerGainRadioButton.Location = new Point(24, 49);
            this.m_UserDefinedPowerGainRadioButton.Margin = new Padding(5);
            this.m_UserDefinedPowerGainRadioButton.Name = "m_UserDefinedPowerGainRadioButton";
            this.m_UserDefinedPowerGainRadioButton.Size = new Size(356, 20);
            this.m_UserDefinedPowerGainRadioButton.TabIndex = 10;
            this.m_UserDefinedPowerGainRadioButton.Text = "Manual setting (available only when a transceiver is present)";
            this.m_UserDefinedPowerGainRadioButton.UserModified = false;
            this.m_UserDefinedPowerGainRadioButton.UseVisualStyleBackColor = false;
            this.m_UserDefinedPowerGainRadioButton.CheckedChanged += new EventHandler(this.m_UserDefinedPowerGainRadioButton_CheckedChanged);

            this.elementHost5.Location = new Point(118, 84);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new Size(132, 26);
            this.elementHost5.TabIndex = 53;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_TransceiverPowerCombo;

            this.elementHost2.Location = new Point(360, 84);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new Size(132, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_TransceiverGainCombo;

            this.m_UseOperatingRangeRadioButton.AllowClick = true;
            this.m_UseOperatingRangeRadioButton.AutoCheck = false;
            this.m_UseOperatingRangeRadioButton.AutoSize = true;
            this.m_UseOperatingRangeRadioButton.BackColor = Color.Black;
            this.m_UseOperatingRangeRadioButton.Checked = true;
            this.m_UseOperatingRangeRadioButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_UseOperatingRangeRadioButton.ForeColor = Color.SteelBlue;
            this.m_UseOperatingRangeRadioButton.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_UseOperatingRangeRadioButton.HighlightForeColor = Color.Black;
            this.m_UseOperatingRangeRadioButton.HighlightOnUserModify = true;
            this.m_UseOperatingRangeRadioButton.Location = new Point(24, 19);
            this.m_UseOperatingRangeRadioButton.Margin = new Padding(5);
            this.m_UseOperatingRangeRadioButton.Name = "m_UseOperatingRangeRadioButton";
            this.m_UseOperatingRangeRadioButton.Size = new Size(120, 20);
            this.m_UseOperatingRangeRadioButton.TabIndex = 8;
            this.m_UseOperatingRangeRadioButton.TabStop = true;
            this.m_UseOperatingRangeRadioButton.Text = "Operating Range";
            this.m_UseOperatingRangeRadioButton.UserModified = false;
            this.m_UseOperatingRangeRadioButton.UseVisualStyleBackColor = false;
            this.m_UseOperatingRangeRadioButton.CheckedChanged += new EventHandler(this.m_UseOperatingRangeRadioButton_CheckedChanged);

            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = Color.Black;
            this.standardLabel10.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = Color.SteelBlue;
            this.standardLabel10.Location = new Point(73, 88);
            this.standardLabel10.Margin = new Padding(0);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new Size(42, 15);
            this.standardLabel10.TabIndex = 3;
            this.standardLabel10.Text = "Power";

            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = Color.Black;
            this.standardLabel9.Font = new Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = Color.SteelBlue;
            this.standardLabel9.Location = new Point(321, 88);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new Size(33, 15);
            this.standardLabel9.TabIndex = 3;
            this.standardLabel9.Text = "Gain";

            this.m_HouseKeepingLifespanHoursNumericBox.AllowNegative = true;
            this.m_HouseKeepingLifespanHoursNumericBox.BackColor = Color.Black;
            this.m_HouseKeepingLifespanHoursNumericBox.BorderStyle = BorderStyle.FixedSingle;
            this.m_HouseKeepingLifespanHoursNumericBox.DecimalPlaces = 0u;
            this.m_HouseKeepingLifespanHoursNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_HouseKeepingLifespanHoursNumericBox.Font = new Font("Microsoft Sans Serif", 12F);
            this.m_HouseKeepingLifespanHoursNumericBox.ForeColor = Color.LightBlue;
            this.m_HouseKeepingLifespanHoursNumericBox.HighlightBackColor = Color.FromArgb(255, 164, 0);
            this.m_HouseKeepingLifespanHoursNumericBox.HighlightForeColor = Color.Black;
            this.m_HouseKeepingLifespanHoursNumericBox.HighlightOnUserModify = true;
            this.m_HouseKeepingLifespanHoursNumericBox.Increment = 1D;
            this.m_HouseKeepingLifespanHoursNumericBox.InvalidValue = "";
            this.m_HouseKeepingLifespanHoursNumericBox.Location = new Point(93, 79);
            this.m_HouseKeepingLifespanHoursNumericBox.Margin = new Padding(5);
            this.m_HouseKeepingLifespanHoursNumericBox.MaxLength = 4;
            this.m_HouseKeepingLifespanHoursNumericBox.MaxValue = 100D;
            this.m_HouseKeepingLifespanHoursNumericBox.MinValue = 1D;
            this.m_HouseKeepingLifespanHoursNumericBox.Name = "m_HouseKeepingLifespanHoursNumericBox";
            this.m_HouseKeepingLifespanHoursNumericBox.Size = new Size(37, 26);
            this.m_HouseKeepingLifespanHoursNumericBox.TabIndex = 5;
            this.m_HouseKeepingLifespanHoursNumericBox.Text = "1";
            this.m_HouseKeepingLifespanHoursNumericBox.TextAlign = HorizontalAlignment.Right;
            this.m_HouseKeepingLifespanHoursNumericBox.UnitType = UnitType.None;
            this.m_HouseKeepingLifespanHoursNumericBox.UnitValue = UnitValue.None;
            this.m_HouseKeepingLifespanHoursNumericBox.UserModified = false;
            this.m_HouseKeepingLifespanHoursNumericBox.Valid = true;
            this.m_HouseKeepingLifespanHoursNumericBox.Value = 1D;
            this.m_HouseKeepingLifespanHoursNumericBox.WordWrap = false;

            this.toolTip1.AutomaticDelay = 100;
            this.toolTip1.AutoPopDelay = 50000;
            this.toolTip1.InitialDelay = 100;
            this.toolTip1.ReshowDelay = 20;
            this.toolTip1.ShowAlways = true;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.CausesValidation = false;
            this.ClientSize = new Size(547, 669);
            this.Controls.Add(this.m_OptionsTabControl);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(360, 450);
            this.Name = "OptionsForm";
            this.SizeGripStyle = SizeGripStyle.Show;
            this.Text = "Options";
            this.Load += new EventHandler(this.OptionsForm_Load);
            this.m_OptionsTabControl.ResumeLayout(false);
            this.m_UIOptionsPage.ResumeLayout(false);
            this.standardGroupBox5.ResumeLayout(false);
            this.standardGroupBox5.PerformLayout();
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.insTrackingGroupBox.ResumeLayout(false);
            this.insTrackingGroupBox.PerformLayout();
            this.m_AlarmNotifyGB.ResumeLayout(false);
            this.m_AlarmNotifyGB.PerformLayout();
            this.m_LoggingOptionsPage.ResumeLayout(false);
            this.m_LoggingOptionsPage.PerformLayout();
            this.m_HouseKeepingGB.ResumeLayout(false);
            this.m_HouseKeepingGB.PerformLayout();
            this.m_ChangeLogFileOnGB.ResumeLayout(false);
            this.m_ChangeLogFileOnGB.PerformLayout();
            this.m_DiskSpaceMonitorGB.ResumeLayout(false);
            this.m_DiskSpaceMonitorGB.PerformLayout();
            this.m_AcousticOptions.ResumeLayout(false);
            this.m_AcousticOptions.PerformLayout();
            this.standardGroupBox6.ResumeLayout(false);
            this.standardGroupBox6.PerformLayout();
            this.standardGroupBox4.ResumeLayout(false);
            this.standardGroupBox4.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Form Load

        /// <summary>
        /// Fills every control from stored values; it runs on the form's Load event, after the
        /// constructor has bound the combo item lists.
        /// </summary>
        private void OptionsForm_LoadViaServices(Object sender, EventArgs e)
        {
            // Reuses the options kept by AppSettingsPages so edits from an earlier visit carry
            // over; a fresh Store_Options gives defaults otherwise.
            if ((AppSettingsPages.m_StoreMainUISettings != null))
            {
                m_StoreOptions = AppSettingsPages.m_StoreMainUISettings;
            }
            else
            {
                m_StoreOptions = new Store_Options();
            }

            m_ServerTextBox.Text = m_StoreOptions.Server;
            // The logging, display and alarm values all come from this Settings object; OK later
            // writes back to the object that GetSettingsObj returns.
            Settings settings = Settings.GetSettingsObj();

            // Logging control logic is done here at start up to set disable / enabled state
            m_HouseKeepingLifespanRadioButton.Checked = m_StoreOptions.HousekeepingChecking == HousekeepingChecking.LifeSpan;
            // Exactly one radio is checked when the stored mode matches one of the two values; if
            // it matches neither, both stay unchecked and neither enable block below runs.
            m_HouseKeepingNumberRadioButton.Checked = m_StoreOptions.HousekeepingChecking == HousekeepingChecking.Number;

            // Offline and online limits are both loaded whatever the mode, so switching modes in
            // the dialog shows the stored value rather than a default.
            m_HouseKeepingNumberOfflineNumericBox.Value = settings.Logging.HousekeepingMaxOfflineFileVersions;
            m_HouseKeepingLifespanHoursOfflineNumericBox.Value = settings.Logging.HousekeepingMaxOfflineFileLifespanHours;
            m_HouseKeepingNumberOnlineNumericBox.Value = settings.Logging.HousekeepingMaxOnlineFileVersions;
            m_HouseKeepingLifespanHoursOnlineNumericBox.Value = settings.Logging.HousekeepingMaxOnlineFileLifespanHours;
            m_HouseKeepingCheckPeriodNumericBox.Value = settings.Logging.HousekeepingCheckPeriodSeconds;

            m_LogAgeHoursNumericBox.Value = settings.Logging.MaxLogFileAgeHoursBeforeRotate;
            // LogAge_ValueChanged is wired to TextChanged on both age boxes; its clamping only
            // acts once the Age radio is checked, which happens a few lines further on.
            m_LogAgeMinsNumericBox.Value = settings.Logging.MaxLogFileAgeMinutesBeforeRotate;
            m_ChangeLogFileOnSizeMBNumericBox.Value = settings.Logging.MaxLogFileSizeMBBeforeRotate;
            m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Value = settings.Logging.MaxLogFileSizeEnforced;
            m_LogPeriodCheckPeriodSecondsNumericBox.Value = settings.Logging.CheckPeriodSeconds;
            m_DiskSpaceCheckPeriodMinuteNumericBox.Value = settings.Logging.DiskSpaceMonitorCheckPeriodMin;
            m_CriticalThresholdNumericBox.Value = settings.Logging.CriticalFreeSpaceRequiredGB;
            m_WarningThresholdNumericBox.Value = settings.Logging.WarnFreeSpaceRequiredGB;
            m_MinimumThresholdNumericBox.Value = settings.Logging.MinimumFreeSpaceRequiredGB;

            // Same pattern as housekeeping: an unmatched LogFileLoggingType leaves both Size and
            // Age unchecked.
            m_ChangeLogOnSizeRadioButton.Checked = settings.Logging.LogFileLoggingType == MaxLogFileLoggingType.Size;
            m_ChangeLogOnAgeRadioButton.Checked = settings.Logging.LogFileLoggingType == MaxLogFileLoggingType.Age;

            // Set housekeeping state based on feedback loop.
            if (m_HouseKeepingLifespanRadioButton.Checked)
            {
                // Enable states are set directly here because the CheckedChanged handlers only run
                // when the Checked value actually changes, which a reload of the same mode would
                // not cause.
                m_HouseKeepingNumberOnlineNumericBox.Enabled = false;
                m_HouseKeepingNumberOfflineNumericBox.Enabled = false;
                m_HouseKeepingLifespanHoursOnlineNumericBox.Enabled = true;
                m_HouseKeepingLifespanHoursOfflineNumericBox.Enabled = true;
            }
            if (m_HouseKeepingNumberRadioButton.Checked)
            {
                m_HouseKeepingNumberOnlineNumericBox.Enabled = true;
                m_HouseKeepingNumberOfflineNumericBox.Enabled = true;
                m_HouseKeepingLifespanHoursOnlineNumericBox.Enabled = false;
                m_HouseKeepingLifespanHoursOfflineNumericBox.Enabled = false;

            }
            // Set log rotation state based on feedback loop
            if (m_ChangeLogOnSizeRadioButton.Checked)
            {
                // Size mode edits the rotation size and the enforced maximum; the age boxes are
                // greyed out but still saved by OK.
                m_ChangeLogFileOnSizeMBNumericBox.Enabled = true;
                m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Enabled = true;
                m_LogAgeHoursNumericBox.Enabled = false;
                m_LogAgeMinsNumericBox.Enabled = false;
            }
            if (m_ChangeLogOnAgeRadioButton.Checked)
            {
                m_ChangeLogFileOnSizeMBNumericBox.Enabled = false;
                m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Enabled = false;
                m_LogAgeHoursNumericBox.Enabled = true;
                m_LogAgeMinsNumericBox.Enabled = true;
            }


            // Selects the stored display format in each combo by its enum value.
            m_LocalFramePositionDisplayFormatComboBox.SelectedValue = settings.RelativeFramePositionDisplayFormat;
            m_WorldFramePositionDisplayFormatComboBox.SelectedValue = settings.WorldFramePositionDisplayFormat;

            // The two unit radios are set as exact opposites, so one of them is always checked.
            m_AllUSRadioButton.Checked = settings.DisplayAllUSUnits;
            m_AllMetricRadioButton.Checked = !settings.DisplayAllUSUnits;
             
            // Pushes the stored mini position grid flag to an open chart form; Cancel later pushes
            // the same stored value, so the chart ends where it started.
            NavChartForm chartForm = GetModelessForm<NavChartForm>();
            if (chartForm != null)
                chartForm.ShowMiniPG = m_StoreOptions.ShowMiniPG;

            m_ShowRawPositionsOnChartCheckBox.Checked = settings.ShowRawPositionsOnChart;
            m_UserDefinedPowerGainRadioButton.Checked = settings.UserDefinedPowerAndGain;
            // Operating Range is the inverse of the manual power and gain choice, keeping the pair
            // mutually exclusive.
            m_UseOperatingRangeRadioButton.Checked = !m_UserDefinedPowerGainRadioButton.Checked;

            // Must run before the vehicle selection below, because it supplies the combo's item
            // list.
            PopulateAvailableVehicleSelection();

            if (settings.MiniNSSVehicle != null)
            {
                // Selects by the vehicle's text form, which must match the text of a listed
                // VehicleId; with no stored vehicle the combo shows nothing.
                m_AvailabledVehiclesValidatingComboBox.SetContentAsTextValue(settings.MiniNSSVehicle.ToString());
            }
            else
            {
                m_AvailabledVehiclesValidatingComboBox.SelectedIndex = -1;
            }


            // A stored rate of 0 means disabled and maps to the box minimum, 0; other rates are
            // capped at the box maximum, so a stored 25 shows as 10.
            if (settings.PositionUpdateRateMax == 0)
            {
                m_MaxPRHUpdateRateNumericBox.Value = m_MaxPRHUpdateRateNumericBox.MinValue;
            }
            else
            {
                m_MaxPRHUpdateRateNumericBox.Value = Math.Min(settings.PositionUpdateRateMax, m_MaxPRHUpdateRateNumericBox.MaxValue);
            }



            m_ViewFullScreenCheckBox.Checked = settings.ShowFullScreen;
            m_ShowFlashingAlarmButtonCheckBox.Checked = settings.AllowAlarmFlashingButton;
            m_AudioNotificationCheckBox.Checked = settings.AllowAudioAlarms;
            m_AutoStartCheckBox.Checked = settings.AutomaticStartSoftwareOnOSStart;
            m_DisableFastTrackingCheckBox.Checked = settings.FastTrackingDisabled;
            m_EnableDualRedundancyCheckBox.Checked = settings.DualRedundancy;
            m_LockJobTemplateCheckBox.Checked = settings.AlarmSettingsLocked;

            m_AllowTelegramsWRTReferencePointsCheckBox.Checked = settings.AllowTelegramsWRTPositionReferencePoints;

            m_INSErrorEllipseCheckBox.Checked = settings.InsErrorEllipseEnabled;
            m_INSErrorEllipseScaleFactorNumericBox.Value = settings.InsErrorEllipseScaleFactor;

            // Applies the user's access rights for the listed features to the controls under the
            // tab control.
            mainUICore.SetAppropriateUACFeatures(m_OptionsTabControl, new Feature[] { Feature.ServerAddressValue, Feature.LoggingConfiguration, Feature.PPNControlState, Feature.StartOnPCStartup });


            // Bug38360 - Allow display of position errors along TCV to ship axes
            Settings settingsUseACSPPN = Settings.GetSettingsObj();

            m_AllowTelegramsWRTReferencePointsCheckBox.Checked = settingsUseACSPPN.AllowTelegramsWRTPositionReferencePoints;



            // Caps the enforced maximum at twice the current rotation size, e.g. 5 MB allows at
            // most 10 MB; this cap is only computed here, not when the size box changes later.
            m_ChangeLogFileOnEnforcedMaxSizeNumericBox.MaxValue = m_ChangeLogFileOnSizeMBNumericBox.Value * 2;

            //colors of the radiobuttons
            this.m_UserDefinedPowerGainRadioButton.ForeActiveColor = Color.DarkOrange;
            // Both power and gain radios use dark orange as their active text colour.
            this.m_UseOperatingRangeRadioButton.ForeActiveColor = Color.DarkOrange;

        }

        /// <summary>
        /// Builds the vehicle list for the mini position grid combo from remote controls that are
        /// running, not in Simulation mode and report the MiniPositionGrid capability.
        /// </summary>
        private void PopulateAvailableVehicleSelection()
        {
            ISystemManager systemManager = GetService<ISystemManager>();
            // The query is deferred, so the remote controls are read when the foreach below
            // enumerates it.
            IEnumerable<IRemoteControl> remoteControls = from r in systemManager.GetRemoteControls()
                                                         where (r.Status == RemoteControlStatus.Running) && (r.SystemMode != SystemMode.Simulation)
                                                         where r.HasModelessCapability(ModelessCapability.MiniPositionGrid)
                                                         select r;

            ObservableCollection<VehicleId> automatedObservableCollection = new ObservableCollection<VehicleId>();

            // Counts positions in the collection as vehicles are added, so a match records the
            // index that vehicle will have in the list.
            int index = 0;
            foreach (IRemoteControl remoteControl in remoteControls)
            {
                automatedObservableCollection.Add(remoteControl.VehicleId);
                // Compares against the vehicle of the last mini position grid command sent, held
                // in a static field of MiniPGCommand.
                if (remoteControl.VehicleId == NavChart.MiniPG.MiniPGCommand.mLastMiniPGCommandSent.VehicleId)
                {
                    m_AvailabledVehiclesValidatingComboBox.SelectedIndex = index;
                }
                index++;
            }

            Settings settings = Settings.GetSettingsObj();
            VehicleId settingsVehicleId = settings.MiniNSSVehicle;


            // The stored MiniNSSVehicle is only looked up when the last-command vehicle was not
            // found in the list.
            if (m_AvailabledVehiclesValidatingComboBox.SelectedIndex == -1)
            {
                foreach (VehicleId vehicle in automatedObservableCollection)
                {
                    if (vehicle == settingsVehicleId)
                    {
                        m_AvailabledVehiclesValidatingComboBox.SelectedIndex = index;
                    }
                    index++;
                }
            }


            // The selection is cleared before the new list is attached; Load chooses the shown
            // vehicle afterwards from the stored setting.
            m_AvailabledVehiclesValidatingComboBox.SelectedIndex = -1;
            m_AvailabledVehiclesValidatingComboBox.ItemsSource = automatedObservableCollection;
        }

        #endregion

        /// <summary>
        /// Any change to the power and gain choice makes the dialog confirmable.
        /// </summary>
        private void m_UserDefinedPowerGainRadioButton_CheckedChangedViaServices(object sender, EventArgs e)
        {
            m_OKButton.Enabled = true;
        }

        #region Callbacks

        /// <summary>
        /// Copies every control into Settings and the store options, publishes and saves them,
        /// sends them on, then closes the dialog.
        /// </summary>
        private void m_OKButton_Click(StandardButton sender, int mouseButton, int clickCount)
        {
             MainUICore mainUICore = GetService<MainUICore>();
            // The server text is taken back from the box even though the box is read-only on
            // screen.
            Store_Options newStoreOptions = m_StoreOptions;
            newStoreOptions.Server = m_ServerTextBox.Text;
            
            Settings settings = Settings.GetSettingsObj();

            // Get feedback signal from button responsible for controlling the logging settings
            if (m_HouseKeepingLifespanRadioButton.Checked)
            {
                newStoreOptions.HousekeepingChecking = HousekeepingChecking.LifeSpan;
                settings.Logging.HousekeepingMaxOfflineFileVersions = (int)m_HouseKeepingNumberOfflineNumericBox.ValueAsInt;
                settings.Logging.HousekeepingMaxOfflineFileLifespanHours = (int)m_HouseKeepingLifespanHoursOfflineNumericBox.ValueAsInt;
                settings.Logging.HousekeepingMaxOnlineFileVersions = (int)m_HouseKeepingNumberOnlineNumericBox.ValueAsInt;
                settings.Logging.HousekeepingMaxOnlineFileLifespanHours = (int)m_HouseKeepingLifespanHoursOnlineNumericBox.ValueAsInt;
                settings.Logging.HousekeepingCheckPeriodSeconds = (int)m_HouseKeepingCheckPeriodNumericBox.ValueAsInt;

            }

            if (m_HouseKeepingNumberRadioButton.Checked)
            {
                newStoreOptions.HousekeepingChecking = HousekeepingChecking.Number;
                settings.Logging.HousekeepingMaxOfflineFileVersions = (int)m_HouseKeepingNumberOfflineNumericBox.ValueAsInt;
                settings.Logging.HousekeepingMaxOfflineFileLifespanHours = (int)m_HouseKeepingLifespanHoursOfflineNumericBox.ValueAsInt;
                settings.Logging.HousekeepingMaxOnlineFileVersions = (int)m_HouseKeepingNumberOnlineNumericBox.ValueAsInt;
                settings.Logging.HousekeepingMaxOnlineFileLifespanHours = (int)m_HouseKeepingLifespanHoursOnlineNumericBox.ValueAsInt;
                settings.Logging.HousekeepingCheckPeriodSeconds = (int)m_HouseKeepingCheckPeriodNumericBox.ValueAsInt;

            }
            // As with housekeeping, both rotation branches save all four size and age values, and
            // only LogFileLoggingType tells which one rotation uses.
            if (m_ChangeLogOnSizeRadioButton.Checked)
            {
                settings.Logging.LogFileLoggingType = MaxLogFileLoggingType.Size;
                // The box holds a double; ValueAsInt is cast to uint here because the rotation
                // size setting is unsigned.
                settings.Logging.MaxLogFileSizeMBBeforeRotate = (uint)m_ChangeLogFileOnSizeMBNumericBox.ValueAsInt;
                settings.Logging.MaxLogFileSizeEnforced = (int)m_ChangeLogFileOnEnforcedMaxSizeNumericBox.ValueAsInt;
                settings.Logging.MaxLogFileAgeHoursBeforeRotate = (int)m_LogAgeHoursNumericBox.ValueAsInt;
                settings.Logging.MaxLogFileAgeMinutesBeforeRotate = (int)m_LogAgeMinsNumericBox.ValueAsInt;
            }
            if (m_ChangeLogOnAgeRadioButton.Checked)
            {
                settings.Logging.LogFileLoggingType = MaxLogFileLoggingType.Age;
                settings.Logging.MaxLogFileSizeMBBeforeRotate = (uint)m_ChangeLogFileOnSizeMBNumericBox.ValueAsInt;
                settings.Logging.MaxLogFileSizeEnforced = (int)m_ChangeLogFileOnEnforcedMaxSizeNumericBox.ValueAsInt;
                settings.Logging.MaxLogFileAgeHoursBeforeRotate = (int)m_LogAgeHoursNumericBox.ValueAsInt;
                settings.Logging.MaxLogFileAgeMinutesBeforeRotate = (int)m_LogAgeMinsNumericBox.ValueAsInt;
            }


            // The check period is saved in every mode, including any value set by
            // LogAge_ValueChanged.
            settings.Logging.CheckPeriodSeconds = (int)this.m_LogPeriodCheckPeriodSecondsNumericBox.ValueAsInt;

            // Disk space check period and thresholds are saved as unsigned values; each is limited
            // only by its own box range (minimum 1 to 100 GB, warning 1 to 50 GB, critical 1 to 10
            // GB).
            settings.Logging.DiskSpaceMonitorCheckPeriodMin = (uint)this.m_DiskSpaceCheckPeriodMinuteNumericBox.ValueAsInt;
            settings.Logging.CriticalFreeSpaceRequiredGB = (uint)this.m_CriticalThresholdNumericBox.ValueAsInt;
            settings.Logging.WarnFreeSpaceRequiredGB = (uint)this.m_WarningThresholdNumericBox.ValueAsInt;
            settings.Logging.MinimumFreeSpaceRequiredGB = (uint)this.m_MinimumThresholdNumericBox.ValueAsInt;


            // Bug38360 - Allow display of position errors along TCV to ship axes
            settings.AllowTelegramsWRTPositionReferencePoints = m_AllowTelegramsWRTReferencePointsCheckBox.Checked;



            newStoreOptions.ShowMiniPG = settings.ShowMiniPG; // this uses the same key as NSC - so settings takes precedence
            settings.ShowMiniPG = settings.ShowMiniPG; 
           
            // Only the manual radio is stored; Operating Range is implied when it is false.
            settings.UserDefinedPowerAndGain = m_UserDefinedPowerGainRadioButton.Checked;

            settings.RelativeFramePositionDisplayFormat = (PositionDisplayFormat)m_LocalFramePositionDisplayFormatComboBox.SelectedValue;
            settings.WorldFramePositionDisplayFormat = (PositionDisplayFormat)m_WorldFramePositionDisplayFormatComboBox.SelectedValue;
            settings.DisplayAllUSUnits = m_AllUSRadioButton.Checked;
            settings.ShowRawPositionsOnChart = m_ShowRawPositionsOnChartCheckBox.Checked;
            // Defaults to no vehicle so an empty combo selection clears the stored vehicle.
            settings.MiniNSSVehicle = VehicleId.NoVehicle;

            if (m_AvailabledVehiclesValidatingComboBox.SelectedIndex >= 0)
            {
                // Items are VehicleId values, so their text parses back into the enum; Enum.Parse
                // throws ArgumentException for text that names no member.
                settings.MiniNSSVehicle = (VehicleId)System.Enum.Parse(typeof(VehicleId), m_AvailabledVehiclesValidatingComboBox.SelectedItem.ToString());
            }

            // The cast truncates the double, which loses nothing here because the box allows no
            // decimal places.
            settings.PositionUpdateRateMax = (int)m_MaxPRHUpdateRateNumericBox.Value;


            settings.ShowFullScreen = m_ViewFullScreenCheckBox.Checked;
            settings.AllowAlarmFlashingButton = m_ShowFlashingAlarmButtonCheckBox.Checked;
            settings.AllowAudioAlarms = m_AudioNotificationCheckBox.Checked;
            settings.AutomaticStartSoftwareOnOSStart = m_AutoStartCheckBox.Checked;
            settings.FastTrackingDisabled = m_DisableFastTrackingCheckBox.Checked;
            settings.DualRedundancy = m_EnableDualRedundancyCheckBox.Checked;
            settings.AlarmSettingsLocked = m_LockJobTemplateCheckBox.Checked;

            // Each of these combos must have a selection, because casting a null SelectedValue to
            // an enum type throws.
            newStoreOptions.m_Telemetry = (TelemetrySpeed)m_TxTelemetryCombo.SelectedValue;
            newStoreOptions.m_Gain = (TransceiverGain)m_TransceiverGainCombo.SelectedValue;
            newStoreOptions.m_OutOfWater = (OutOfWaterTelemetrySpeed)m_TelemetryWaitCombo.SelectedValue;
            newStoreOptions.m_Power = (TransceiverPower)m_TransceiverPowerCombo.SelectedValue;

            settings.InsErrorEllipseEnabled = m_INSErrorEllipseCheckBox.Checked;
            settings.InsErrorEllipseScaleFactor = (int)m_INSErrorEllipseScaleFactorNumericBox.ValueAsInt;

            // Publishes the options so the next opening of the dialog, and other users of
            // AppSettingsPages, see them.
            AppSettingsPages.m_StoreMainUISettings = newStoreOptions;

            // Logging settings are saved first, then the general settings, both through the
            // current user access control object.
            settings.SaveLoggingSettingsToUAC(mainUICore.UserAccessControl);
            settings.SaveSettingsToUAC(mainUICore.UserAccessControl);

            // Sends the saved options on with the Developer command context and no target vehicle.
            mainUICore.TransmitOptionsToUAC(null, CommandContext.Developer, (int)VehicleId.NoVehicle);

            Close();
        }

        /// <summary>
        /// Writes nothing back, so all edits in the dialog are dropped; only the chart's mini
        /// position grid flag is reset from the stored options.
        /// </summary>
        private void m_CancelButton_Click(StandardButton sender, int mouseButton, int clickCount)
        {
            // Finds the chart as the first MDI child via IFormManager, while Load found it with
            // GetModelessForm.
            NavChartForm navChartForm = GetService<IFormManager>().GetFirstMDIChild<NavChartForm>();
            if (navChartForm != null)
                navChartForm.ShowMiniPG = m_StoreOptions.ShowMiniPG;
            Close();
        }




        /// <summary>
        /// Mirror of the manual power and gain handler: any change enables OK.
        /// </summary>
        private void m_UseOperatingRangeRadioButton_CheckedChangedViaServices(object sender, EventArgs e)
        {
            m_OKButton.Enabled = true;
        }

        /// <summary>
        /// Each housekeeping handler acts only when its own radio becomes checked, so the handler
        /// of the radio being unchecked does not undo the new enable state.
        /// </summary>
        private void m_HouseKeepingLifespanRadioButton_CheckedChangedViaServices(object sender, EventArgs e)
        {
            if (m_HouseKeepingLifespanRadioButton.Checked)
            {
                m_HouseKeepingNumberOnlineNumericBox.Enabled = false;
                m_HouseKeepingNumberOfflineNumericBox.Enabled = false;
                m_HouseKeepingLifespanHoursOnlineNumericBox.Enabled = true;
                m_HouseKeepingLifespanHoursOfflineNumericBox.Enabled = true;
            }
            // Runs on both checking and unchecking, so any switch of mode makes the dialog
            // confirmable.
            m_OKButton.Enabled = true;

        }

        private void m_HouseKeepingNumberRadioButton_CheckedChangedViaServices(object sender, EventArgs e)
        {
            if (m_HouseKeepingNumberRadioButton.Checked)
            {
                m_HouseKeepingNumberOnlineNumericBox.Enabled = true;
                m_HouseKeepingNumberOfflineNumericBox.Enabled = true;
                m_HouseKeepingLifespanHoursOnlineNumericBox.Enabled = false;
                m_HouseKeepingLifespanHoursOfflineNumericBox.Enabled = false;

            }
            m_OKButton.Enabled = true;
        }


        /// <summary>
        /// Size mode enables the rotation size and enforced maximum boxes together and greys out
        /// both age boxes.
        /// </summary>
        private void m_ChangeLogOnSizeRadioButton_CheckedChangedViaServices(object sender, EventArgs e)
        {
            if (m_ChangeLogOnSizeRadioButton.Checked)
            {
                m_ChangeLogFileOnSizeMBNumericBox.Enabled = true;
                m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Enabled = true;
                m_LogAgeHoursNumericBox.Enabled = false;
                m_LogAgeMinsNumericBox.Enabled = false;
            }
            m_OKButton.Enabled = true;

        }


        /// <summary>
        /// Age mode is the reverse of Size mode: the age boxes are editable and both size boxes are
        /// greyed out.
        /// </summary>
        private void m_ChangeLogOnAgeRadioButton_CheckedChangedViaServices(object sender, EventArgs e)
        {
            if (m_ChangeLogOnAgeRadioButton.Checked)
            {
                m_ChangeLogFileOnSizeMBNumericBox.Enabled = false;
                m_ChangeLogFileOnEnforcedMaxSizeNumericBox.Enabled = false;
                m_LogAgeHoursNumericBox.Enabled = true;
                m_LogAgeMinsNumericBox.Enabled = true;
            }
            m_OKButton.Enabled = true;

        }

        /// <summary>
        /// Keeps the rotation age between 0 h 1 min and 6 h 0 min and matches the check period to
        /// it, but only while Age mode is checked; it runs on text changes of either age box.
        /// </summary>
        private void LogAge_ValueChangedViaServices(object sender, EventArgs e)
        {
            if (m_ChangeLogOnAgeRadioButton.Checked)
            {
                int hrs = (int)m_LogAgeHoursNumericBox.Value;
                int mins = (int)m_LogAgeMinsNumericBox.Value;

                // A zero age would rotate constantly, so 0 h 0 min becomes 0 h 1 min.
                if ((hrs == 0) && (mins == 0))
                {
                    mins = 1;
                    m_LogAgeMinsNumericBox.Value = mins;

                    // set the period check period to 1/2 mins.
                    m_LogPeriodCheckPeriodSecondsNumericBox.Value = 30;
                }
                else if ((hrs == 6) && (mins > 0))
                {
                    // Six hours is the box maximum, so 6 h 15 min becomes 6 h 0 min and the check
                    // period goes to its maximum of 120 seconds.
                    mins = 0;
                    m_LogAgeMinsNumericBox.Value = 0;

                    // set the period check period to 2 mins.
                    m_LogPeriodCheckPeriodSecondsNumericBox.Value = 120;
                }
                else
                {
                    // Every other age, such as 2 h 30 min, uses the 30 second check period.
                    m_LogPeriodCheckPeriodSecondsNumericBox.Value = 30;
                }
            }
            // Enabled on every age edit, even in Size mode where no adjustment is made.
            m_OKButton.Enabled = true;
        }

        #endregion
    }
}
