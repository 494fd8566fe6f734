using System;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.UI;
using Ixmebex.UI.Helpers;

namespace Ixmebex.UIControls
{
    partial class RPSConfigForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RPSConfigForm));
            this.m_OKButton = new StandardButton();
            this.m_CancelButton = new StandardButton();
            this.standardGroupBox3 = new StandardGroupBox();
            this.m_EnableInterBeaconSpacingCheckBox = new StandardCheckBox();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BeaconSeparationIntervalComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_AutomaticRepeatPeriodComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_CollectionModeComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_BeaconRetryLimitNumericBox = new NumericBox();
            this.standardLabel1 = new StandardLabel();
            this.standardLabel9 = new StandardLabel();
            this.standardLabel5 = new StandardLabel();
            this.m_RiserAngleThresholdNumericBox = new NumericBox();
            this.m_AlarmCheckBox = new StandardCheckBox();
            this.standardLabel3 = new StandardLabel();
            this.standardLabel4 = new StandardLabel();
            this.standardLabel2 = new StandardLabel();
            this.m_TabControl = new NavTabControl();
            this.m_BeaconsPage = new NavTabPage();
            this.m_BeaconTable = new BeaconConfigTable();
            this.m_GeneralPage = new NavTabPage();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.standardGroupBox2 = new StandardGroupBox();
            this.standardLabel14 = new StandardLabel();
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox = new NumericBox();
            this.standardLabel13 = new StandardLabel();
            this.standardGroupBox4 = new StandardGroupBox();
            this.m_PhysicalBOPAbsoluteHeadingNumericBox = new NumericBox();
            this.standardLabel6 = new StandardLabel();
            this.standardLabel7 = new StandardLabel();
            this.standardGroupBox1 = new StandardGroupBox();
            this.m_AdvancedPage = new NavTabPage();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.standardGroupBox5 = new StandardGroupBox();
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox = new SimpleSpeedBox();
            this.m_AquadoppSDLimitSpeedBox = new SimpleSpeedBox();
            this.m_WaterCurrentAveragingSamplesNumericBox = new NumericBox();
            this.standardLabel15 = new StandardLabel();
            this.standardLabel18 = new StandardLabel();
            this.standardLabel17 = new StandardLabel();
            this.m_RoundedTabRenderer = new RoundedTabDrawer();
            this.standardGroupBox3.SuspendLayout();
            this.m_TabControl.SuspendLayout();
            this.m_BeaconsPage.SuspendLayout();
            this.m_GeneralPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.standardGroupBox2.SuspendLayout();
            this.standardGroupBox4.SuspendLayout();
            this.standardGroupBox1.SuspendLayout();
            this.m_AdvancedPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.standardGroupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.BackColor = System.Drawing.Color.Transparent;
            this.m_OKButton.BorderWidth = 2;
            this.m_OKButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_OKButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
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
            this.m_OKButton.Location = new System.Drawing.Point(563, 495);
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
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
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
            this.m_CancelButton.Location = new System.Drawing.Point(649, 495);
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
            // standardGroupBox3
            // 
            this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox3.Controls.Add(this.m_EnableInterBeaconSpacingCheckBox);
            this.standardGroupBox3.Controls.Add(this.elementHost3);
            this.standardGroupBox3.Controls.Add(this.elementHost2);
            this.standardGroupBox3.Controls.Add(this.elementHost1);
            this.standardGroupBox3.Controls.Add(this.m_BeaconRetryLimitNumericBox);
            this.standardGroupBox3.Controls.Add(this.standardLabel1);
            this.standardGroupBox3.Controls.Add(this.standardLabel9);
            this.standardGroupBox3.Controls.Add(this.standardLabel5);
            this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox3.Location = new System.Drawing.Point(12, 8);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Size = new System.Drawing.Size(299, 187);
            this.standardGroupBox3.TabIndex = 17;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "Data Collection";
            // 
            // m_EnableInterBeaconSpacingCheckBox
            // 
            this.m_EnableInterBeaconSpacingCheckBox.AutoSize = true;
            this.m_EnableInterBeaconSpacingCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableInterBeaconSpacingCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableInterBeaconSpacingCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableInterBeaconSpacingCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_EnableInterBeaconSpacingCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableInterBeaconSpacingCheckBox.HighlightOnUserModify = true;
            this.m_EnableInterBeaconSpacingCheckBox.Location = new System.Drawing.Point(14, 144);
            this.m_EnableInterBeaconSpacingCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableInterBeaconSpacingCheckBox.Name = "m_EnableInterBeaconSpacingCheckBox";
            this.m_EnableInterBeaconSpacingCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_EnableInterBeaconSpacingCheckBox.Size = new System.Drawing.Size(170, 20);
            this.m_EnableInterBeaconSpacingCheckBox.TabIndex = 19;
            this.m_EnableInterBeaconSpacingCheckBox.Text = "Use Inter-Beacon Spacing";
            this.m_EnableInterBeaconSpacingCheckBox.UserModified = false;
            this.m_EnableInterBeaconSpacingCheckBox.UseVisualStyleBackColor = true;
            this.m_EnableInterBeaconSpacingCheckBox.CheckedChanged += new System.EventHandler(this.m_FastModeCheckBox_CheckedChanged);
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(194, 143);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(93, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_BeaconSeparationIntervalComboBox;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(193, 103);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(93, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_AutomaticRepeatPeriodComboBox;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(194, 23);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(93, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_CollectionModeComboBox;
            // 
            // m_BeaconRetryLimitNumericBox
            // 
            this.m_BeaconRetryLimitNumericBox.AllowNegative = true;
            this.m_BeaconRetryLimitNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_BeaconRetryLimitNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_BeaconRetryLimitNumericBox.DecimalPlaces = 0u;
            this.m_BeaconRetryLimitNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_BeaconRetryLimitNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_BeaconRetryLimitNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_BeaconRetryLimitNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_BeaconRetryLimitNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BeaconRetryLimitNumericBox.HighlightOnUserModify = true;
            this.m_BeaconRetryLimitNumericBox.Increment = 1D;
            this.m_BeaconRetryLimitNumericBox.InvalidValue = "";
            this.m_BeaconRetryLimitNumericBox.Location = new System.Drawing.Point(194, 63);
            this.m_BeaconRetryLimitNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BeaconRetryLimitNumericBox.MaxValue = 10D;
            this.m_BeaconRetryLimitNumericBox.MinValue = 1D;
            this.m_BeaconRetryLimitNumericBox.Name = "m_BeaconRetryLimitNumericBox";
            this.m_BeaconRetryLimitNumericBox.Size = new System.Drawing.Size(92, 26);
            this.m_BeaconRetryLimitNumericBox.TabIndex = 3;
            this.m_BeaconRetryLimitNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_BeaconRetryLimitNumericBox.UnitType = default(UnitType);
            this.m_BeaconRetryLimitNumericBox.UnitValue = default(UnitValue);
            this.m_BeaconRetryLimitNumericBox.UserModified = false;
            this.m_BeaconRetryLimitNumericBox.Valid = false;
            this.m_BeaconRetryLimitNumericBox.Value = double.NaN;
            this.m_BeaconRetryLimitNumericBox.WordWrap = false;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(10, 28);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(96, 15);
            this.standardLabel1.TabIndex = 0;
            this.standardLabel1.Text = "Collection Mode";
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(10, 66);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(131, 15);
            this.standardLabel9.TabIndex = 0;
            this.standardLabel9.Text = "Telemetry attempt limit";
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(10, 108);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(143, 15);
            this.standardLabel5.TabIndex = 0;
            this.standardLabel5.Text = "Automatic Repeat Period";
            // 
            // m_RiserAngleThresholdNumericBox
            // 
            this.m_RiserAngleThresholdNumericBox.AllowNegative = true;
            this.m_RiserAngleThresholdNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_RiserAngleThresholdNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_RiserAngleThresholdNumericBox.DecimalPlaces = 1u;
            this.m_RiserAngleThresholdNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_RiserAngleThresholdNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_RiserAngleThresholdNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_RiserAngleThresholdNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_RiserAngleThresholdNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_RiserAngleThresholdNumericBox.HighlightOnUserModify = true;
            this.m_RiserAngleThresholdNumericBox.Increment = 1D;
            this.m_RiserAngleThresholdNumericBox.InvalidValue = "";
            this.m_RiserAngleThresholdNumericBox.Location = new System.Drawing.Point(179, 56);
            this.m_RiserAngleThresholdNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_RiserAngleThresholdNumericBox.MaxValue = 20D;
            this.m_RiserAngleThresholdNumericBox.MinValue = 0D;
            this.m_RiserAngleThresholdNumericBox.Name = "m_RiserAngleThresholdNumericBox";
            this.m_RiserAngleThresholdNumericBox.Size = new System.Drawing.Size(60, 26);
            this.m_RiserAngleThresholdNumericBox.TabIndex = 0;
            this.m_RiserAngleThresholdNumericBox.Text = "0.6";
            this.m_RiserAngleThresholdNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_RiserAngleThresholdNumericBox.UnitType = default(UnitType);
            this.m_RiserAngleThresholdNumericBox.UnitValue = default(UnitValue);
            this.m_RiserAngleThresholdNumericBox.UserModified = false;
            this.m_RiserAngleThresholdNumericBox.Valid = true;
            this.m_RiserAngleThresholdNumericBox.Value = 0.6D;
            this.m_RiserAngleThresholdNumericBox.WordWrap = false;
            // 
            // m_AlarmCheckBox
            // 
            this.m_AlarmCheckBox.AutoSize = true;
            this.m_AlarmCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_AlarmCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AlarmCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AlarmCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_AlarmCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AlarmCheckBox.HighlightOnUserModify = true;
            this.m_AlarmCheckBox.Location = new System.Drawing.Point(14, 28);
            this.m_AlarmCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_AlarmCheckBox.Name = "m_AlarmCheckBox";
            this.m_AlarmCheckBox.Size = new System.Drawing.Size(129, 20);
            this.m_AlarmCheckBox.TabIndex = 0;
            this.m_AlarmCheckBox.Text = "Raise Alarm when: ";
            this.m_AlarmCheckBox.UserModified = false;
            this.m_AlarmCheckBox.UseVisualStyleBackColor = true;
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(242, 58);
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
            this.standardLabel4.Location = new System.Drawing.Point(77, 61);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(94, 15);
            this.standardLabel4.TabIndex = 1;
            this.standardLabel4.Text = "|Riser Angle°|  >";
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
            // m_TabControl
            // 
            this.m_TabControl.ActiveColor = System.Drawing.Color.Black;
            this.m_TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TabControl.BackColor = System.Drawing.Color.Black;
            this.m_TabControl.BorderColor = System.Drawing.Color.Black;
            this.m_TabControl.Controls.Add(this.m_BeaconsPage);
            this.m_TabControl.Controls.Add(this.m_GeneralPage);
            this.m_TabControl.Controls.Add(this.m_AdvancedPage);
            this.m_TabControl.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TabControl.HighlightColor = System.Drawing.Color.FromArgb(127, 127, 127);
            this.m_TabControl.ImageIndex = -1;
            this.m_TabControl.ImageList = null;
            this.m_TabControl.InactiveColor = System.Drawing.Color.Black;
            this.m_TabControl.Location = new System.Drawing.Point(0, 0);
            this.m_TabControl.Name = "m_TabControl";
            this.m_TabControl.ScrollButtonStyle = NavScrollButtonStyle.Auto;
            this.m_TabControl.SelectedIndex = 1;
            this.m_TabControl.SelectedTab = this.m_GeneralPage;
            this.m_TabControl.ShadowColor = System.Drawing.Color.FromArgb(80, 80, 80);
            this.m_TabControl.Size = new System.Drawing.Size(729, 480);
            this.m_TabControl.TabDock = System.Windows.Forms.DockStyle.Top;
            this.m_TabControl.TabDrawer = this.m_RoundedTabRenderer;
            this.m_TabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TabControl.TabIndex = 18;
            this.m_TabControl.Text = "m_BeaconTabControl";
            // 
            // m_BeaconsPage
            // 
            this.m_BeaconsPage.Controls.Add(this.m_BeaconTable);
            this.m_BeaconsPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BeaconsPage.ImageIndex = -1;
            this.m_BeaconsPage.Location = new System.Drawing.Point(4, 39);
            this.m_BeaconsPage.Name = "m_BeaconsPage";
            this.m_BeaconsPage.Size = new System.Drawing.Size(721, 437);
            this.m_BeaconsPage.TabIndex = 1;
            this.m_BeaconsPage.Text = "Beacons";
            // 
            // m_BeaconTable
            // 
            this.m_BeaconTable.BackColor = System.Drawing.Color.Black;
            this.m_BeaconTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BeaconTable.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_BeaconTable.Location = new System.Drawing.Point(0, 0);
            this.m_BeaconTable.Name = "m_BeaconTable";
            this.m_BeaconTable.Size = new System.Drawing.Size(721, 437);
            this.m_BeaconTable.TabIndex = 0;
            // 
            // m_GeneralPage
            // 
            this.m_GeneralPage.Controls.Add(this.pictureBox1);
            this.m_GeneralPage.Controls.Add(this.standardGroupBox2);
            this.m_GeneralPage.Controls.Add(this.standardGroupBox4);
            this.m_GeneralPage.Controls.Add(this.standardGroupBox1);
            this.m_GeneralPage.Controls.Add(this.standardGroupBox3);
            this.m_GeneralPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_GeneralPage.ImageIndex = -1;
            this.m_GeneralPage.Location = new System.Drawing.Point(4, 39);
            this.m_GeneralPage.Name = "m_GeneralPage";
            this.m_GeneralPage.Size = new System.Drawing.Size(721, 437);
            this.m_GeneralPage.TabIndex = 0;
            this.m_GeneralPage.Text = "Riser";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(605, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 326);
            this.pictureBox1.TabIndex = 19;
            this.pictureBox1.TabStop = false;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.standardLabel14);
            this.standardGroupBox2.Controls.Add(this.m_PhysicalRiserToBOPHeadingOffsetNumericBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel13);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(317, 83);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(226, 70);
            this.standardGroupBox2.TabIndex = 18;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Riser to BOP Heading Offset";
            // 
            // standardLabel14
            // 
            this.standardLabel14.AutoSize = true;
            this.standardLabel14.BackColor = System.Drawing.Color.Black;
            this.standardLabel14.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel14.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel14.Location = new System.Drawing.Point(200, 30);
            this.standardLabel14.Name = "standardLabel14";
            this.standardLabel14.Size = new System.Drawing.Size(14, 20);
            this.standardLabel14.TabIndex = 1;
            this.standardLabel14.Text = "°";
            // 
            // m_PhysicalRiserToBOPHeadingOffsetNumericBox
            // 
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.AllowNegative = true;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.DecimalPlaces = 0u;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.HighlightOnUserModify = true;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.Increment = 1D;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.InvalidValue = "";
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.Location = new System.Drawing.Point(132, 28);
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.MaxValue = 180D;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.MinValue = -179.9999D;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.Name = "m_PhysicalRiserToBOPHeadingOffsetNumericBox";
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.Size = new System.Drawing.Size(60, 26);
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.TabIndex = 2;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.UnitType = default(UnitType);
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.UnitValue = default(UnitValue);
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.UserModified = false;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.Valid = false;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.Value = double.NaN;
            this.m_PhysicalRiserToBOPHeadingOffsetNumericBox.WordWrap = false;
            // 
            // standardLabel13
            // 
            this.standardLabel13.AutoSize = true;
            this.standardLabel13.BackColor = System.Drawing.Color.Black;
            this.standardLabel13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel13.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel13.Location = new System.Drawing.Point(39, 33);
            this.standardLabel13.Name = "standardLabel13";
            this.standardLabel13.Size = new System.Drawing.Size(88, 15);
            this.standardLabel13.TabIndex = 0;
            this.standardLabel13.Text = "Heading Offset";
            // 
            // standardGroupBox4
            // 
            this.standardGroupBox4.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox4.Controls.Add(this.m_PhysicalBOPAbsoluteHeadingNumericBox);
            this.standardGroupBox4.Controls.Add(this.standardLabel6);
            this.standardGroupBox4.Controls.Add(this.standardLabel7);
            this.standardGroupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox4.Location = new System.Drawing.Point(317, 8);
            this.standardGroupBox4.Name = "standardGroupBox4";
            this.standardGroupBox4.Size = new System.Drawing.Size(226, 66);
            this.standardGroupBox4.TabIndex = 18;
            this.standardGroupBox4.TabStop = false;
            this.standardGroupBox4.Text = "BOP Heading";
            // 
            // m_PhysicalBOPAbsoluteHeadingNumericBox
            // 
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.AllowNegative = true;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.DecimalPlaces = 0u;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.HighlightOnUserModify = true;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.Increment = 1D;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.InvalidValue = "";
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.Location = new System.Drawing.Point(132, 27);
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.MaxValue = 359.9999D;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.MinValue = 0D;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.Name = "m_PhysicalBOPAbsoluteHeadingNumericBox";
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.Size = new System.Drawing.Size(60, 26);
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.TabIndex = 0;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.UnitType = default(UnitType);
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.UnitValue = default(UnitValue);
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.UserModified = false;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.Valid = false;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.Value = double.NaN;
            this.m_PhysicalBOPAbsoluteHeadingNumericBox.WordWrap = false;
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(20, 32);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(104, 15);
            this.standardLabel6.TabIndex = 0;
            this.standardLabel6.Text = "Absolute Heading";
            // 
            // standardLabel7
            // 
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(200, 29);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(14, 20);
            this.standardLabel7.TabIndex = 1;
            this.standardLabel7.Text = "°";
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_RiserAngleThresholdNumericBox);
            this.standardGroupBox1.Controls.Add(this.standardLabel4);
            this.standardGroupBox1.Controls.Add(this.m_AlarmCheckBox);
            this.standardGroupBox1.Controls.Add(this.standardLabel3);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(12, 201);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(299, 100);
            this.standardGroupBox1.TabIndex = 18;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Alarms";
            // 
            // m_AdvancedPage
            // 
            this.m_AdvancedPage.Controls.Add(this.pictureBox2);
            this.m_AdvancedPage.Controls.Add(this.standardGroupBox5);
            this.m_AdvancedPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_AdvancedPage.ImageIndex = -1;
            this.m_AdvancedPage.Location = new System.Drawing.Point(4, 39);
            this.m_AdvancedPage.Name = "m_AdvancedPage";
            this.m_AdvancedPage.Size = new System.Drawing.Size(721, 437);
            this.m_AdvancedPage.TabIndex = 2;
            this.m_AdvancedPage.Text = "Advanced";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(605, 8);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(100, 326);
            this.pictureBox2.TabIndex = 20;
            this.pictureBox2.TabStop = false;
            // 
            // standardGroupBox5
            // 
            this.standardGroupBox5.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox5.Controls.Add(this.m_AquadoppMaxBeamVelocityDiffSpeedBox);
            this.standardGroupBox5.Controls.Add(this.m_AquadoppSDLimitSpeedBox);
            this.standardGroupBox5.Controls.Add(this.m_WaterCurrentAveragingSamplesNumericBox);
            this.standardGroupBox5.Controls.Add(this.standardLabel15);
            this.standardGroupBox5.Controls.Add(this.standardLabel18);
            this.standardGroupBox5.Controls.Add(this.standardLabel17);
            this.standardGroupBox5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox5.Location = new System.Drawing.Point(13, 9);
            this.standardGroupBox5.Name = "standardGroupBox5";
            this.standardGroupBox5.Size = new System.Drawing.Size(250, 142);
            this.standardGroupBox5.TabIndex = 19;
            this.standardGroupBox5.TabStop = false;
            this.standardGroupBox5.Text = "Current Meter Settings";
            // 
            // m_AquadoppMaxBeamVelocityDiffSpeedBox
            // 
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.AutoSize = true;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.BackColor = System.Drawing.Color.Black;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.DecimalPlaces = 3u;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.HighlightOnUserModify = true;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.Location = new System.Drawing.Point(138, 101);
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.MaxValue = 10000000D;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.MinValue = -10000000D;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.Name = "m_AquadoppMaxBeamVelocityDiffSpeedBox";
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.ReadOnly = false;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.Size = new System.Drawing.Size(102, 26);
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.Speed = double.NaN;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.TabIndex = 3;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.UserModified = false;
            this.m_AquadoppMaxBeamVelocityDiffSpeedBox.Valid = false;
            // 
            // m_AquadoppSDLimitSpeedBox
            // 
            this.m_AquadoppSDLimitSpeedBox.AutoSize = true;
            this.m_AquadoppSDLimitSpeedBox.BackColor = System.Drawing.Color.Black;
            this.m_AquadoppSDLimitSpeedBox.DecimalPlaces = 3u;
            this.m_AquadoppSDLimitSpeedBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_AquadoppSDLimitSpeedBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_AquadoppSDLimitSpeedBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AquadoppSDLimitSpeedBox.HighlightOnUserModify = true;
            this.m_AquadoppSDLimitSpeedBox.Location = new System.Drawing.Point(138, 65);
            this.m_AquadoppSDLimitSpeedBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_AquadoppSDLimitSpeedBox.MaxValue = 10000000D;
            this.m_AquadoppSDLimitSpeedBox.MinValue = -10000000D;
            this.m_AquadoppSDLimitSpeedBox.Name = "m_AquadoppSDLimitSpeedBox";
            this.m_AquadoppSDLimitSpeedBox.ReadOnly = false;
            this.m_AquadoppSDLimitSpeedBox.Size = new System.Drawing.Size(102, 26);
            this.m_AquadoppSDLimitSpeedBox.Speed = double.NaN;
            this.m_AquadoppSDLimitSpeedBox.TabIndex = 3;
            this.m_AquadoppSDLimitSpeedBox.UserModified = false;
            this.m_AquadoppSDLimitSpeedBox.Valid = false;
            // 
            // m_WaterCurrentAveragingSamplesNumericBox
            // 
            this.m_WaterCurrentAveragingSamplesNumericBox.AllowNegative = true;
            this.m_WaterCurrentAveragingSamplesNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_WaterCurrentAveragingSamplesNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_WaterCurrentAveragingSamplesNumericBox.DecimalPlaces = 0u;
            this.m_WaterCurrentAveragingSamplesNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_WaterCurrentAveragingSamplesNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_WaterCurrentAveragingSamplesNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_WaterCurrentAveragingSamplesNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_WaterCurrentAveragingSamplesNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_WaterCurrentAveragingSamplesNumericBox.HighlightOnUserModify = true;
            this.m_WaterCurrentAveragingSamplesNumericBox.Increment = 1D;
            this.m_WaterCurrentAveragingSamplesNumericBox.InvalidValue = "";
            this.m_WaterCurrentAveragingSamplesNumericBox.Location = new System.Drawing.Point(138, 29);
            this.m_WaterCurrentAveragingSamplesNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_WaterCurrentAveragingSamplesNumericBox.MaxValue = 359.9999D;
            this.m_WaterCurrentAveragingSamplesNumericBox.MinValue = 0D;
            this.m_WaterCurrentAveragingSamplesNumericBox.Name = "m_WaterCurrentAveragingSamplesNumericBox";
            this.m_WaterCurrentAveragingSamplesNumericBox.Size = new System.Drawing.Size(67, 26);
            this.m_WaterCurrentAveragingSamplesNumericBox.TabIndex = 1;
            this.m_WaterCurrentAveragingSamplesNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_WaterCurrentAveragingSamplesNumericBox.UnitType = default(UnitType);
            this.m_WaterCurrentAveragingSamplesNumericBox.UnitValue = default(UnitValue);
            this.m_WaterCurrentAveragingSamplesNumericBox.UserModified = false;
            this.m_WaterCurrentAveragingSamplesNumericBox.Valid = false;
            this.m_WaterCurrentAveragingSamplesNumericBox.Value = double.NaN;
            this.m_WaterCurrentAveragingSamplesNumericBox.WordWrap = false;
            // 
            // standardLabel15
            // 
            this.standardLabel15.AutoSize = true;
            this.standardLabel15.BackColor = System.Drawing.Color.Black;
            this.standardLabel15.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel15.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel15.Location = new System.Drawing.Point(34, 106);
            this.standardLabel15.Name = "standardLabel15";
            this.standardLabel15.Size = new System.Drawing.Size(96, 15);
            this.standardLabel15.TabIndex = 0;
            this.standardLabel15.Text = "Max Velocity Diff";
            // 
            // standardLabel18
            // 
            this.standardLabel18.AutoSize = true;
            this.standardLabel18.BackColor = System.Drawing.Color.Black;
            this.standardLabel18.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel18.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel18.Location = new System.Drawing.Point(17, 34);
            this.standardLabel18.Name = "standardLabel18";
            this.standardLabel18.Size = new System.Drawing.Size(113, 15);
            this.standardLabel18.TabIndex = 0;
            this.standardLabel18.Text = "Averaging Samples";
            // 
            // standardLabel17
            // 
            this.standardLabel17.AutoSize = true;
            this.standardLabel17.BackColor = System.Drawing.Color.Black;
            this.standardLabel17.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel17.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel17.Location = new System.Drawing.Point(27, 70);
            this.standardLabel17.Name = "standardLabel17";
            this.standardLabel17.Size = new System.Drawing.Size(103, 15);
            this.standardLabel17.TabIndex = 0;
            this.standardLabel17.Text = "Max StdDev Limit";
            // 
            // RPSConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(739, 565);
            this.Controls.Add(this.m_TabControl);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RPSConfigForm";
            this.Text = "Riser Profile Configuration";
            this.Load += new System.EventHandler(this.RPSConfigForm_Load);
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.m_TabControl.ResumeLayout(false);
            this.m_BeaconsPage.ResumeLayout(false);
            this.m_GeneralPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.standardGroupBox4.ResumeLayout(false);
            this.standardGroupBox4.PerformLayout();
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.m_AdvancedPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.standardGroupBox5.ResumeLayout(false);
            this.standardGroupBox5.PerformLayout();
            this.ResumeLayout(false);
        }

        private StandardButton m_OKButton;
        private StandardButton m_CancelButton;
        private StandardGroupBox standardGroupBox3;
        private NumericBox m_RiserAngleThresholdNumericBox;
        private StandardCheckBox m_AlarmCheckBox;
        private StandardLabel standardLabel3;
        private StandardLabel standardLabel4;
        private StandardLabel standardLabel2;
        private NumericBox m_BeaconRetryLimitNumericBox;
        private StandardLabel standardLabel9;
        private StandardLabel standardLabel5;
        private NavTabControl m_TabControl;
        private NavTabPage m_GeneralPage;
        private NavTabPage m_BeaconsPage;
        private RoundedTabDrawer m_RoundedTabRenderer;
        private StandardGroupBox standardGroupBox1;
        private BeaconConfigTable m_BeaconTable;
        private StandardCheckBox m_EnableInterBeaconSpacingCheckBox;
        private StandardLabel standardLabel1;
        private StandardGroupBox standardGroupBox2;
        private StandardLabel standardLabel14;
        private NumericBox m_PhysicalRiserToBOPHeadingOffsetNumericBox;
        private StandardLabel standardLabel13;
        private StandardGroupBox standardGroupBox4;
        private NumericBox m_PhysicalBOPAbsoluteHeadingNumericBox;
        private StandardLabel standardLabel6;
        private StandardLabel standardLabel7;
        private NavTabPage m_AdvancedPage;
        private StandardGroupBox standardGroupBox5;
        private NumericBox m_WaterCurrentAveragingSamplesNumericBox;
        private StandardLabel standardLabel15;
        private StandardLabel standardLabel18;
        private StandardLabel standardLabel17;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private SimpleSpeedBox m_AquadoppMaxBeamVelocityDiffSpeedBox;
        private SimpleSpeedBox m_AquadoppSDLimitSpeedBox;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_CollectionModeComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BeaconSeparationIntervalComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_AutomaticRepeatPeriodComboBox;
    }
}
