namespace Ixmebex.UIPropertyControls
{
    partial class SystemStatusPropertyConfiguration
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_EnableALSOutputCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_EnableDeploymentMachineOutputCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_EnableTcvrDiagnosticsOutputCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_EnableSystemResourceOutputCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_EnableBatteryStatusOutputCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_EnableEventOutputCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_EnableDeviceStatusOutputCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_EnableHeadingOutputCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_EnableAlarmOutputCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_GeodeseyModeGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_RadioButtonPositionOutputOff = new Ixmebex.UIControls.StandardRadioButton();
            this.m_RadioButtonPositionGeographic = new Ixmebex.UIControls.StandardRadioButton();
            this.m_RadioButtonPositionProjected = new Ixmebex.UIControls.StandardRadioButton();
            this.m_OutputPeriodNumericBox = new Ixmebex.UIControls.NumericBox();
            this.standardLabel14 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_SystemID = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox1.SuspendLayout();
            this.m_GeodeseyModeGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_EnableALSOutputCheckBox);
            this.standardGroupBox1.Controls.Add(this.m_EnableDeploymentMachineOutputCheckBox);
            this.standardGroupBox1.Controls.Add(this.m_EnableTcvrDiagnosticsOutputCheckBox);
            this.standardGroupBox1.Controls.Add(this.m_EnableSystemResourceOutputCheckBox);
            this.standardGroupBox1.Controls.Add(this.m_EnableBatteryStatusOutputCheckBox);
            this.standardGroupBox1.Controls.Add(this.m_EnableEventOutputCheckBox);
            this.standardGroupBox1.Controls.Add(this.m_EnableDeviceStatusOutputCheckBox);
            this.standardGroupBox1.Controls.Add(this.m_EnableHeadingOutputCheckBox);
            this.standardGroupBox1.Controls.Add(this.m_EnableAlarmOutputCheckBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(3, 57);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(213, 288);
            this.standardGroupBox1.TabIndex = 0;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Enable Status Report";
            // 
            // m_EnableALSOutputCheckBox
            // 
            this.m_EnableALSOutputCheckBox.AutoSize = true;
            this.m_EnableALSOutputCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableALSOutputCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableALSOutputCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableALSOutputCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_EnableALSOutputCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableALSOutputCheckBox.HighlightOnUserModify = true;
            this.m_EnableALSOutputCheckBox.Location = new System.Drawing.Point(8, 227);
            this.m_EnableALSOutputCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableALSOutputCheckBox.Name = "m_EnableALSOutputCheckBox";
            this.m_EnableALSOutputCheckBox.Size = new System.Drawing.Size(98, 20);
            this.m_EnableALSOutputCheckBox.TabIndex = 18;
            this.m_EnableALSOutputCheckBox.Text = "Acoustic Link";
            this.m_EnableALSOutputCheckBox.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.m_EnableALSOutputCheckBox.UserModified = false;
            this.m_EnableALSOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_EnableDeploymentMachineOutputCheckBox
            // 
            this.m_EnableDeploymentMachineOutputCheckBox.AutoSize = true;
            this.m_EnableDeploymentMachineOutputCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableDeploymentMachineOutputCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableDeploymentMachineOutputCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableDeploymentMachineOutputCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_EnableDeploymentMachineOutputCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableDeploymentMachineOutputCheckBox.HighlightOnUserModify = true;
            this.m_EnableDeploymentMachineOutputCheckBox.Location = new System.Drawing.Point(8, 256);
            this.m_EnableDeploymentMachineOutputCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableDeploymentMachineOutputCheckBox.Name = "m_EnableDeploymentMachineOutputCheckBox";
            this.m_EnableDeploymentMachineOutputCheckBox.Size = new System.Drawing.Size(142, 20);
            this.m_EnableDeploymentMachineOutputCheckBox.TabIndex = 17;
            this.m_EnableDeploymentMachineOutputCheckBox.Text = "Deployment Machine";
            this.m_EnableDeploymentMachineOutputCheckBox.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.m_EnableDeploymentMachineOutputCheckBox.UserModified = false;
            this.m_EnableDeploymentMachineOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_EnableTcvrDiagnosticsOutputCheckBox
            // 
            this.m_EnableTcvrDiagnosticsOutputCheckBox.AutoSize = true;
            this.m_EnableTcvrDiagnosticsOutputCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableTcvrDiagnosticsOutputCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableTcvrDiagnosticsOutputCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableTcvrDiagnosticsOutputCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_EnableTcvrDiagnosticsOutputCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableTcvrDiagnosticsOutputCheckBox.HighlightOnUserModify = true;
            this.m_EnableTcvrDiagnosticsOutputCheckBox.Location = new System.Drawing.Point(8, 198);
            this.m_EnableTcvrDiagnosticsOutputCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableTcvrDiagnosticsOutputCheckBox.Name = "m_EnableTcvrDiagnosticsOutputCheckBox";
            this.m_EnableTcvrDiagnosticsOutputCheckBox.Size = new System.Drawing.Size(123, 20);
            this.m_EnableTcvrDiagnosticsOutputCheckBox.TabIndex = 16;
            this.m_EnableTcvrDiagnosticsOutputCheckBox.Text = "Phase Calibration";
            this.m_EnableTcvrDiagnosticsOutputCheckBox.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.m_EnableTcvrDiagnosticsOutputCheckBox.UserModified = false;
            this.m_EnableTcvrDiagnosticsOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_EnableSystemResourceOutputCheckBox
            // 
            this.m_EnableSystemResourceOutputCheckBox.AutoSize = true;
            this.m_EnableSystemResourceOutputCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableSystemResourceOutputCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableSystemResourceOutputCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableSystemResourceOutputCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_EnableSystemResourceOutputCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableSystemResourceOutputCheckBox.HighlightOnUserModify = true;
            this.m_EnableSystemResourceOutputCheckBox.Location = new System.Drawing.Point(8, 169);
            this.m_EnableSystemResourceOutputCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableSystemResourceOutputCheckBox.Name = "m_EnableSystemResourceOutputCheckBox";
            this.m_EnableSystemResourceOutputCheckBox.Size = new System.Drawing.Size(123, 20);
            this.m_EnableSystemResourceOutputCheckBox.TabIndex = 15;
            this.m_EnableSystemResourceOutputCheckBox.Text = "System Resource";
            this.m_EnableSystemResourceOutputCheckBox.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.m_EnableSystemResourceOutputCheckBox.UserModified = false;
            this.m_EnableSystemResourceOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_EnableBatteryStatusOutputCheckBox
            // 
            this.m_EnableBatteryStatusOutputCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.m_EnableBatteryStatusOutputCheckBox.AutoSize = true;
            this.m_EnableBatteryStatusOutputCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableBatteryStatusOutputCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableBatteryStatusOutputCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableBatteryStatusOutputCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_EnableBatteryStatusOutputCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableBatteryStatusOutputCheckBox.HighlightOnUserModify = true;
            this.m_EnableBatteryStatusOutputCheckBox.Location = new System.Drawing.Point(8, 53);
            this.m_EnableBatteryStatusOutputCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableBatteryStatusOutputCheckBox.Name = "m_EnableBatteryStatusOutputCheckBox";
            this.m_EnableBatteryStatusOutputCheckBox.Size = new System.Drawing.Size(103, 20);
            this.m_EnableBatteryStatusOutputCheckBox.TabIndex = 14;
            this.m_EnableBatteryStatusOutputCheckBox.Text = "Battery Status";
            this.m_EnableBatteryStatusOutputCheckBox.UserModified = false;
            this.m_EnableBatteryStatusOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_EnableEventOutputCheckBox
            // 
            this.m_EnableEventOutputCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.m_EnableEventOutputCheckBox.AutoSize = true;
            this.m_EnableEventOutputCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableEventOutputCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableEventOutputCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableEventOutputCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_EnableEventOutputCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableEventOutputCheckBox.HighlightOnUserModify = true;
            this.m_EnableEventOutputCheckBox.Location = new System.Drawing.Point(8, 111);
            this.m_EnableEventOutputCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableEventOutputCheckBox.Name = "m_EnableEventOutputCheckBox";
            this.m_EnableEventOutputCheckBox.Size = new System.Drawing.Size(63, 20);
            this.m_EnableEventOutputCheckBox.TabIndex = 6;
            this.m_EnableEventOutputCheckBox.Text = "Events";
            this.m_EnableEventOutputCheckBox.UserModified = false;
            this.m_EnableEventOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_EnableDeviceStatusOutputCheckBox
            // 
            this.m_EnableDeviceStatusOutputCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.m_EnableDeviceStatusOutputCheckBox.AutoSize = true;
            this.m_EnableDeviceStatusOutputCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableDeviceStatusOutputCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableDeviceStatusOutputCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableDeviceStatusOutputCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_EnableDeviceStatusOutputCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableDeviceStatusOutputCheckBox.HighlightOnUserModify = true;
            this.m_EnableDeviceStatusOutputCheckBox.Location = new System.Drawing.Point(8, 24);
            this.m_EnableDeviceStatusOutputCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableDeviceStatusOutputCheckBox.Name = "m_EnableDeviceStatusOutputCheckBox";
            this.m_EnableDeviceStatusOutputCheckBox.Size = new System.Drawing.Size(102, 20);
            this.m_EnableDeviceStatusOutputCheckBox.TabIndex = 4;
            this.m_EnableDeviceStatusOutputCheckBox.Text = "Device Status";
            this.m_EnableDeviceStatusOutputCheckBox.UserModified = false;
            this.m_EnableDeviceStatusOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_EnableHeadingOutputCheckBox
            // 
            this.m_EnableHeadingOutputCheckBox.AutoSize = true;
            this.m_EnableHeadingOutputCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableHeadingOutputCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableHeadingOutputCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableHeadingOutputCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_EnableHeadingOutputCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableHeadingOutputCheckBox.HighlightOnUserModify = true;
            this.m_EnableHeadingOutputCheckBox.Location = new System.Drawing.Point(8, 140);
            this.m_EnableHeadingOutputCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableHeadingOutputCheckBox.Name = "m_EnableHeadingOutputCheckBox";
            this.m_EnableHeadingOutputCheckBox.Size = new System.Drawing.Size(72, 20);
            this.m_EnableHeadingOutputCheckBox.TabIndex = 6;
            this.m_EnableHeadingOutputCheckBox.Text = "Heading";
            this.m_EnableHeadingOutputCheckBox.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.m_EnableHeadingOutputCheckBox.UserModified = false;
            this.m_EnableHeadingOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_EnableAlarmOutputCheckBox
            // 
            this.m_EnableAlarmOutputCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.m_EnableAlarmOutputCheckBox.AutoSize = true;
            this.m_EnableAlarmOutputCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableAlarmOutputCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableAlarmOutputCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableAlarmOutputCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_EnableAlarmOutputCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableAlarmOutputCheckBox.HighlightOnUserModify = true;
            this.m_EnableAlarmOutputCheckBox.Location = new System.Drawing.Point(8, 82);
            this.m_EnableAlarmOutputCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableAlarmOutputCheckBox.Name = "m_EnableAlarmOutputCheckBox";
            this.m_EnableAlarmOutputCheckBox.Size = new System.Drawing.Size(64, 20);
            this.m_EnableAlarmOutputCheckBox.TabIndex = 5;
            this.m_EnableAlarmOutputCheckBox.Text = "Alarms";
            this.m_EnableAlarmOutputCheckBox.UserModified = false;
            this.m_EnableAlarmOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_GeodeseyModeGroupBox
            // 
            this.m_GeodeseyModeGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeodeseyModeGroupBox.Controls.Add(this.m_RadioButtonPositionOutputOff);
            this.m_GeodeseyModeGroupBox.Controls.Add(this.m_RadioButtonPositionGeographic);
            this.m_GeodeseyModeGroupBox.Controls.Add(this.m_RadioButtonPositionProjected);
            this.m_GeodeseyModeGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeodeseyModeGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeodeseyModeGroupBox.Location = new System.Drawing.Point(234, 57);
            this.m_GeodeseyModeGroupBox.Name = "m_GeodeseyModeGroupBox";
            this.m_GeodeseyModeGroupBox.Size = new System.Drawing.Size(156, 130);
            this.m_GeodeseyModeGroupBox.TabIndex = 1;
            this.m_GeodeseyModeGroupBox.TabStop = false;
            this.m_GeodeseyModeGroupBox.Text = "Configure Position Output";
            // 
            // m_RadioButtonPositionOutputOff
            // 
            this.m_RadioButtonPositionOutputOff.AllowClick = true;
            this.m_RadioButtonPositionOutputOff.AutoCheck = false;
            this.m_RadioButtonPositionOutputOff.AutoSize = true;
            this.m_RadioButtonPositionOutputOff.BackColor = System.Drawing.Color.Black;
            this.m_RadioButtonPositionOutputOff.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RadioButtonPositionOutputOff.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RadioButtonPositionOutputOff.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_RadioButtonPositionOutputOff.HighlightForeColor = System.Drawing.Color.Black;
            this.m_RadioButtonPositionOutputOff.HighlightOnUserModify = true;
            this.m_RadioButtonPositionOutputOff.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_RadioButtonPositionOutputOff.Location = new System.Drawing.Point(18, 30);
            this.m_RadioButtonPositionOutputOff.Margin = new System.Windows.Forms.Padding(5);
            this.m_RadioButtonPositionOutputOff.Name = "m_RadioButtonPositionOutputOff";
            this.m_RadioButtonPositionOutputOff.Size = new System.Drawing.Size(55, 20);
            this.m_RadioButtonPositionOutputOff.TabIndex = 2;
            this.m_RadioButtonPositionOutputOff.TabStop = true;
            this.m_RadioButtonPositionOutputOff.Text = "None";
            this.m_RadioButtonPositionOutputOff.UserModified = false;
            this.m_RadioButtonPositionOutputOff.UseVisualStyleBackColor = false;
            // 
            // m_RadioButtonPositionGeographic
            // 
            this.m_RadioButtonPositionGeographic.AllowClick = true;
            this.m_RadioButtonPositionGeographic.AutoCheck = false;
            this.m_RadioButtonPositionGeographic.AutoSize = true;
            this.m_RadioButtonPositionGeographic.BackColor = System.Drawing.Color.Black;
            this.m_RadioButtonPositionGeographic.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RadioButtonPositionGeographic.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RadioButtonPositionGeographic.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_RadioButtonPositionGeographic.HighlightForeColor = System.Drawing.Color.Black;
            this.m_RadioButtonPositionGeographic.HighlightOnUserModify = true;
            this.m_RadioButtonPositionGeographic.Location = new System.Drawing.Point(18, 94);
            this.m_RadioButtonPositionGeographic.Margin = new System.Windows.Forms.Padding(5);
            this.m_RadioButtonPositionGeographic.Name = "m_RadioButtonPositionGeographic";
            this.m_RadioButtonPositionGeographic.Size = new System.Drawing.Size(89, 20);
            this.m_RadioButtonPositionGeographic.TabIndex = 1;
            this.m_RadioButtonPositionGeographic.TabStop = true;
            this.m_RadioButtonPositionGeographic.Text = "Geographic";
            this.m_RadioButtonPositionGeographic.UserModified = false;
            this.m_RadioButtonPositionGeographic.UseVisualStyleBackColor = false;
            // 
            // m_RadioButtonPositionProjected
            // 
            this.m_RadioButtonPositionProjected.AllowClick = true;
            this.m_RadioButtonPositionProjected.AutoCheck = false;
            this.m_RadioButtonPositionProjected.AutoSize = true;
            this.m_RadioButtonPositionProjected.BackColor = System.Drawing.Color.Black;
            this.m_RadioButtonPositionProjected.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RadioButtonPositionProjected.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RadioButtonPositionProjected.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_RadioButtonPositionProjected.HighlightForeColor = System.Drawing.Color.Black;
            this.m_RadioButtonPositionProjected.HighlightOnUserModify = true;
            this.m_RadioButtonPositionProjected.Location = new System.Drawing.Point(18, 62);
            this.m_RadioButtonPositionProjected.Margin = new System.Windows.Forms.Padding(5);
            this.m_RadioButtonPositionProjected.Name = "m_RadioButtonPositionProjected";
            this.m_RadioButtonPositionProjected.Size = new System.Drawing.Size(78, 20);
            this.m_RadioButtonPositionProjected.TabIndex = 0;
            this.m_RadioButtonPositionProjected.TabStop = true;
            this.m_RadioButtonPositionProjected.Text = "Projected";
            this.m_RadioButtonPositionProjected.UserModified = false;
            this.m_RadioButtonPositionProjected.UseVisualStyleBackColor = false;
            // 
            // m_OutputPeriodNumericBox
            // 
            this.m_OutputPeriodNumericBox.AllowNegative = true;
            this.m_OutputPeriodNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_OutputPeriodNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_OutputPeriodNumericBox.DecimalPlaces = ((uint)(0u));
            this.m_OutputPeriodNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_OutputPeriodNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_OutputPeriodNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_OutputPeriodNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_OutputPeriodNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OutputPeriodNumericBox.HighlightOnUserModify = true;
            this.m_OutputPeriodNumericBox.Increment = 1D;
            this.m_OutputPeriodNumericBox.InvalidValue = "";
            this.m_OutputPeriodNumericBox.Location = new System.Drawing.Point(316, 219);
            this.m_OutputPeriodNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_OutputPeriodNumericBox.MaxValue = 86400D;
            this.m_OutputPeriodNumericBox.MinValue = 1D;
            this.m_OutputPeriodNumericBox.Name = "m_OutputPeriodNumericBox";
            this.m_OutputPeriodNumericBox.Size = new System.Drawing.Size(53, 26);
            this.m_OutputPeriodNumericBox.TabIndex = 11;
            this.m_OutputPeriodNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_OutputPeriodNumericBox.UnitType = default(Ixmebex.UIControls.UnitType);
            this.m_OutputPeriodNumericBox.UnitValue = default(Ixmebex.UIControls.UnitValue);
            this.m_OutputPeriodNumericBox.UserModified = false;
            this.m_OutputPeriodNumericBox.Valid = false;
            this.m_OutputPeriodNumericBox.Value = double.NaN;
            this.m_OutputPeriodNumericBox.WordWrap = false;
            // 
            // standardLabel14
            // 
            this.standardLabel14.AutoSize = true;
            this.standardLabel14.BackColor = System.Drawing.Color.Black;
            this.standardLabel14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel14.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel14.Location = new System.Drawing.Point(374, 225);
            this.standardLabel14.Name = "standardLabel14";
            this.standardLabel14.Size = new System.Drawing.Size(34, 15);
            this.standardLabel14.TabIndex = 9;
            this.standardLabel14.Text = "Secs";
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(233, 224);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(82, 15);
            this.standardLabel8.TabIndex = 10;
            this.standardLabel8.Text = "Output Period";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(4, 17);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(62, 15);
            this.standardLabel1.TabIndex = 12;
            this.standardLabel1.Text = "System ID";
            // 
            // m_SystemID
            // 
            this.m_SystemID.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_SystemID.BackColor = System.Drawing.Color.Black;
            this.m_SystemID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_SystemID.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_SystemID.ForeColor = System.Drawing.Color.LightBlue;
            this.m_SystemID.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SystemID.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SystemID.HighlightOnUserModify = true;
            this.m_SystemID.Location = new System.Drawing.Point(72, 12);
            this.m_SystemID.Margin = new System.Windows.Forms.Padding(5);
            this.m_SystemID.MaxLength = 80;
            this.m_SystemID.Multiline = true;
            this.m_SystemID.MultilineSupportsEnter = false;
            this.m_SystemID.Name = "m_SystemID";
            this.m_SystemID.Size = new System.Drawing.Size(281, 28);
            this.m_SystemID.TabIndex = 13;
            this.m_SystemID.UserModified = false;
            // 
            // SystemStatusPropertyConfiguration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_SystemID);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_OutputPeriodNumericBox);
            this.Controls.Add(this.standardLabel14);
            this.Controls.Add(this.standardLabel8);
            this.Controls.Add(this.m_GeodeseyModeGroupBox);
            this.Controls.Add(this.standardGroupBox1);
            this.Name = "SystemStatusPropertyConfiguration";
            this.Size = new System.Drawing.Size(498, 398);
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.m_GeodeseyModeGroupBox.ResumeLayout(false);
            this.m_GeodeseyModeGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.StandardCheckBox m_EnableHeadingOutputCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_EnableDeviceStatusOutputCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_EnableAlarmOutputCheckBox;
        private Ixmebex.UIControls.StandardGroupBox m_GeodeseyModeGroupBox;
        private Ixmebex.UIControls.StandardRadioButton m_RadioButtonPositionGeographic;
        private Ixmebex.UIControls.StandardRadioButton m_RadioButtonPositionProjected;
        private Ixmebex.UIControls.StandardCheckBox m_EnableEventOutputCheckBox;
        private Ixmebex.UIControls.NumericBox m_OutputPeriodNumericBox;
        private Ixmebex.UIControls.StandardLabel standardLabel14;
        private Ixmebex.UIControls.StandardLabel standardLabel8;
        private Ixmebex.UIControls.StandardRadioButton m_RadioButtonPositionOutputOff;
        private Ixmebex.UIControls.StandardLabel standardLabel1;
        protected Ixmebex.UIControls.StandardTextBox m_SystemID;
        private Ixmebex.UIControls.StandardCheckBox m_EnableBatteryStatusOutputCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_EnableTcvrDiagnosticsOutputCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_EnableSystemResourceOutputCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_EnableDeploymentMachineOutputCheckBox;
        private Ixmebex.UIControls.StandardCheckBox m_EnableALSOutputCheckBox;
    }
}
