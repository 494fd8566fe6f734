namespace Ixmebex.UIControls
{
    partial class NavDeviceStatusPanel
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
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_NCUElement = new NavDeviceStatusPanelElement();
            this.m_DeploymentElement = new NavDeviceStatusPanelElement();
            this.m_INSElement = new NavDeviceStatusPanelElement();
            this.m_TransceiverElement = new NavDeviceStatusPanelElement();
            this.m_GPSElement = new NavDeviceStatusPanelElement();
            this.m_HeadingElement = new NavDeviceStatusPanelElement();
            this.m_AttitudeElement = new NavDeviceStatusPanelElement();
            this.m_BeaconsElement = new NavDeviceStatusPanelElement();
            this.m_DeviceActivityTimer = new System.Windows.Forms.Timer(this.components);
            this.m_FlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.AutomaticDelay = 100;
            this.m_ToolTip.AutoPopDelay = 8000;
            this.m_ToolTip.InitialDelay = 100;
            this.m_ToolTip.ReshowDelay = 20;
            this.m_ToolTip.ShowAlways = true;
            // 
            // m_FlowLayoutPanel
            // 
            this.m_FlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_FlowLayoutPanel.Controls.Add(this.m_NCUElement);
            this.m_FlowLayoutPanel.Controls.Add(this.m_DeploymentElement);
            this.m_FlowLayoutPanel.Controls.Add(this.m_INSElement);
            this.m_FlowLayoutPanel.Controls.Add(this.m_TransceiverElement);
            this.m_FlowLayoutPanel.Controls.Add(this.m_GPSElement);
            this.m_FlowLayoutPanel.Controls.Add(this.m_HeadingElement);
            this.m_FlowLayoutPanel.Controls.Add(this.m_AttitudeElement);
            this.m_FlowLayoutPanel.Controls.Add(this.m_BeaconsElement);
            this.m_FlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_FlowLayoutPanel.Name = "m_FlowLayoutPanel";
            this.m_FlowLayoutPanel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.m_FlowLayoutPanel.Size = new System.Drawing.Size(414, 62);
            this.m_FlowLayoutPanel.TabIndex = 3;
            // 
            // m_NCUElement
            // 
            this.m_NCUElement.BackColor = System.Drawing.Color.Transparent;
            this.m_NCUElement.DeploymentAmber_EnabledImage = null;
            this.m_NCUElement.DeploymentDownOpen_DisabledImage = null;
            this.m_NCUElement.DeploymentDownOpen_EnabledImage = null;
            this.m_NCUElement.DeploymentFaultImage = null;
            this.m_NCUElement.DeploymentUpClosed_DisabledImage = null;
            this.m_NCUElement.DeploymentUpClosed_EnabledImage = null;
            this.m_NCUElement.DeploymentUpOpen_DisabledImage = null;
            this.m_NCUElement.DeploymentUpOpen_EnabledImage = null;
            this.m_NCUElement.DeploymentUpOpenDown_EnabledImage = null;
            this.m_NCUElement.DeviceDisabledImage = null;
            this.m_NCUElement.DeviceEnabledImage = null;
            this.m_NCUElement.DeviceName = null;
            this.m_NCUElement.DeviceState = Ixmebex.UIControls.ImageProvider.LedState.Disabled;
            this.m_NCUElement.DeviceType = null;
            this.m_NCUElement.IsDeploymentDevice = false;
            this.m_NCUElement.Location = new System.Drawing.Point(8, 2);
            this.m_NCUElement.Margin = new System.Windows.Forms.Padding(0, 2, 0, 3);
            this.m_NCUElement.MaximumSize = new System.Drawing.Size(41, 58);
            this.m_NCUElement.MinimumSize = new System.Drawing.Size(41, 58);
            this.m_NCUElement.Name = "m_NCUElement";
            this.m_NCUElement.ShowSeparator = true;
            this.m_NCUElement.Size = new System.Drawing.Size(41, 58);
            this.m_NCUElement.TabIndex = 0;
            // 
            // m_DeploymentElement
            // 
            this.m_DeploymentElement.BackColor = System.Drawing.Color.Transparent;
            this.m_DeploymentElement.DeploymentAmber_EnabledImage = null;
            this.m_DeploymentElement.DeploymentDownOpen_DisabledImage = null;
            this.m_DeploymentElement.DeploymentDownOpen_EnabledImage = null;
            this.m_DeploymentElement.DeploymentFaultImage = null;
            this.m_DeploymentElement.DeploymentUpClosed_DisabledImage = null;
            this.m_DeploymentElement.DeploymentUpClosed_EnabledImage = null;
            this.m_DeploymentElement.DeploymentUpOpen_DisabledImage = null;
            this.m_DeploymentElement.DeploymentUpOpen_EnabledImage = null;
            this.m_DeploymentElement.DeploymentUpOpenDown_EnabledImage = null;
            this.m_DeploymentElement.DeviceDisabledImage = null;
            this.m_DeploymentElement.DeviceEnabledImage = null;
            this.m_DeploymentElement.DeviceName = null;
            this.m_DeploymentElement.DeviceState = Ixmebex.UIControls.ImageProvider.LedState.Disabled;
            this.m_DeploymentElement.DeviceType = null;
            this.m_DeploymentElement.IsDeploymentDevice = true;
            this.m_DeploymentElement.Location = new System.Drawing.Point(49, 2);
            this.m_DeploymentElement.Margin = new System.Windows.Forms.Padding(0, 2, 0, 3);
            this.m_DeploymentElement.MaximumSize = new System.Drawing.Size(41, 58);
            this.m_DeploymentElement.MinimumSize = new System.Drawing.Size(41, 58);
            this.m_DeploymentElement.Name = "m_DeploymentElement";
            this.m_DeploymentElement.ShowSeparator = true;
            this.m_DeploymentElement.Size = new System.Drawing.Size(41, 58);
            this.m_DeploymentElement.TabIndex = 0;
            // 
            // m_INSElement
            // 
            this.m_INSElement.BackColor = System.Drawing.Color.Transparent;
            this.m_INSElement.DeploymentAmber_EnabledImage = null;
            this.m_INSElement.DeploymentDownOpen_DisabledImage = null;
            this.m_INSElement.DeploymentDownOpen_EnabledImage = null;
            this.m_INSElement.DeploymentFaultImage = null;
            this.m_INSElement.DeploymentUpClosed_DisabledImage = null;
            this.m_INSElement.DeploymentUpClosed_EnabledImage = null;
            this.m_INSElement.DeploymentUpOpen_DisabledImage = null;
            this.m_INSElement.DeploymentUpOpen_EnabledImage = null;
            this.m_INSElement.DeploymentUpOpenDown_EnabledImage = null;
            this.m_INSElement.DeviceDisabledImage = null;
            this.m_INSElement.DeviceEnabledImage = null;
            this.m_INSElement.DeviceName = null;
            this.m_INSElement.DeviceState = Ixmebex.UIControls.ImageProvider.LedState.Disabled;
            this.m_INSElement.DeviceType = null;
            this.m_INSElement.IsDeploymentDevice = false;
            this.m_INSElement.Location = new System.Drawing.Point(90, 2);
            this.m_INSElement.Margin = new System.Windows.Forms.Padding(0, 2, 0, 3);
            this.m_INSElement.MaximumSize = new System.Drawing.Size(41, 58);
            this.m_INSElement.MinimumSize = new System.Drawing.Size(41, 58);
            this.m_INSElement.Name = "m_INSElement";
            this.m_INSElement.ShowSeparator = true;
            this.m_INSElement.Size = new System.Drawing.Size(41, 58);
            this.m_INSElement.TabIndex = 0;
            // 
            // m_TransceiverElement
            // 
            this.m_TransceiverElement.BackColor = System.Drawing.Color.Transparent;
            this.m_TransceiverElement.DeploymentAmber_EnabledImage = null;
            this.m_TransceiverElement.DeploymentDownOpen_DisabledImage = null;
            this.m_TransceiverElement.DeploymentDownOpen_EnabledImage = null;
            this.m_TransceiverElement.DeploymentFaultImage = null;
            this.m_TransceiverElement.DeploymentUpClosed_DisabledImage = null;
            this.m_TransceiverElement.DeploymentUpClosed_EnabledImage = null;
            this.m_TransceiverElement.DeploymentUpOpen_DisabledImage = null;
            this.m_TransceiverElement.DeploymentUpOpen_EnabledImage = null;
            this.m_TransceiverElement.DeploymentUpOpenDown_EnabledImage = null;
            this.m_TransceiverElement.DeviceDisabledImage = null;
            this.m_TransceiverElement.DeviceEnabledImage = null;
            this.m_TransceiverElement.DeviceName = null;
            this.m_TransceiverElement.DeviceState = Ixmebex.UIControls.ImageProvider.LedState.Disabled;
            this.m_TransceiverElement.DeviceType = null;
            this.m_TransceiverElement.IsDeploymentDevice = false;
            this.m_TransceiverElement.Location = new System.Drawing.Point(131, 2);
            this.m_TransceiverElement.Margin = new System.Windows.Forms.Padding(0, 2, 0, 3);
            this.m_TransceiverElement.MaximumSize = new System.Drawing.Size(41, 58);
            this.m_TransceiverElement.MinimumSize = new System.Drawing.Size(41, 58);
            this.m_TransceiverElement.Name = "m_TransceiverElement";
            this.m_TransceiverElement.ShowSeparator = true;
            this.m_TransceiverElement.Size = new System.Drawing.Size(41, 58);
            this.m_TransceiverElement.TabIndex = 0;
            // 
            // m_GPSElement
            // 
            this.m_GPSElement.BackColor = System.Drawing.Color.Transparent;
            this.m_GPSElement.DeploymentAmber_EnabledImage = null;
            this.m_GPSElement.DeploymentDownOpen_DisabledImage = null;
            this.m_GPSElement.DeploymentDownOpen_EnabledImage = null;
            this.m_GPSElement.DeploymentFaultImage = null;
            this.m_GPSElement.DeploymentUpClosed_DisabledImage = null;
            this.m_GPSElement.DeploymentUpClosed_EnabledImage = null;
            this.m_GPSElement.DeploymentUpOpen_DisabledImage = null;
            this.m_GPSElement.DeploymentUpOpen_EnabledImage = null;
            this.m_GPSElement.DeploymentUpOpenDown_EnabledImage = null;
            this.m_GPSElement.DeviceDisabledImage = null;
            this.m_GPSElement.DeviceEnabledImage = null;
            this.m_GPSElement.DeviceName = null;
            this.m_GPSElement.DeviceState = Ixmebex.UIControls.ImageProvider.LedState.Disabled;
            this.m_GPSElement.DeviceType = null;
            this.m_GPSElement.IsDeploymentDevice = false;
            this.m_GPSElement.Location = new System.Drawing.Point(172, 2);
            this.m_GPSElement.Margin = new System.Windows.Forms.Padding(0, 2, 0, 3);
            this.m_GPSElement.MaximumSize = new System.Drawing.Size(41, 58);
            this.m_GPSElement.MinimumSize = new System.Drawing.Size(41, 58);
            this.m_GPSElement.Name = "m_GPSElement";
            this.m_GPSElement.ShowSeparator = true;
            this.m_GPSElement.Size = new System.Drawing.Size(41, 58);
            this.m_GPSElement.TabIndex = 0;
            // 
            // m_HeadingElement
            // 
            this.m_HeadingElement.BackColor = System.Drawing.Color.Transparent;
            this.m_HeadingElement.DeploymentAmber_EnabledImage = null;
            this.m_HeadingElement.DeploymentDownOpen_DisabledImage = null;
            this.m_HeadingElement.DeploymentDownOpen_EnabledImage = null;
            this.m_HeadingElement.DeploymentFaultImage = null;
            this.m_HeadingElement.DeploymentUpClosed_DisabledImage = null;
            this.m_HeadingElement.DeploymentUpClosed_EnabledImage = null;
            this.m_HeadingElement.DeploymentUpOpen_DisabledImage = null;
            this.m_HeadingElement.DeploymentUpOpen_EnabledImage = null;
            this.m_HeadingElement.DeploymentUpOpenDown_EnabledImage = null;
            this.m_HeadingElement.DeviceDisabledImage = null;
            this.m_HeadingElement.DeviceEnabledImage = null;
            this.m_HeadingElement.DeviceName = null;
            this.m_HeadingElement.DeviceState = Ixmebex.UIControls.ImageProvider.LedState.Disabled;
            this.m_HeadingElement.DeviceType = null;
            this.m_HeadingElement.IsDeploymentDevice = false;
            this.m_HeadingElement.Location = new System.Drawing.Point(213, 2);
            this.m_HeadingElement.Margin = new System.Windows.Forms.Padding(0, 2, 0, 3);
            this.m_HeadingElement.MaximumSize = new System.Drawing.Size(41, 58);
            this.m_HeadingElement.MinimumSize = new System.Drawing.Size(41, 58);
            this.m_HeadingElement.Name = "m_HeadingElement";
            this.m_HeadingElement.ShowSeparator = true;
            this.m_HeadingElement.Size = new System.Drawing.Size(41, 58);
            this.m_HeadingElement.TabIndex = 0;
            // 
            // m_AttitudeElement
            // 
            this.m_AttitudeElement.BackColor = System.Drawing.Color.Transparent;
            this.m_AttitudeElement.DeploymentAmber_EnabledImage = null;
            this.m_AttitudeElement.DeploymentDownOpen_DisabledImage = null;
            this.m_AttitudeElement.DeploymentDownOpen_EnabledImage = null;
            this.m_AttitudeElement.DeploymentFaultImage = null;
            this.m_AttitudeElement.DeploymentUpClosed_DisabledImage = null;
            this.m_AttitudeElement.DeploymentUpClosed_EnabledImage = null;
            this.m_AttitudeElement.DeploymentUpOpen_DisabledImage = null;
            this.m_AttitudeElement.DeploymentUpOpen_EnabledImage = null;
            this.m_AttitudeElement.DeploymentUpOpenDown_EnabledImage = null;
            this.m_AttitudeElement.DeviceDisabledImage = null;
            this.m_AttitudeElement.DeviceEnabledImage = null;
            this.m_AttitudeElement.DeviceName = null;
            this.m_AttitudeElement.DeviceState = Ixmebex.UIControls.ImageProvider.LedState.Disabled;
            this.m_AttitudeElement.DeviceType = null;
            this.m_AttitudeElement.IsDeploymentDevice = false;
            this.m_AttitudeElement.Location = new System.Drawing.Point(254, 2);
            this.m_AttitudeElement.Margin = new System.Windows.Forms.Padding(0, 2, 0, 3);
            this.m_AttitudeElement.MaximumSize = new System.Drawing.Size(41, 58);
            this.m_AttitudeElement.MinimumSize = new System.Drawing.Size(41, 58);
            this.m_AttitudeElement.Name = "m_AttitudeElement";
            this.m_AttitudeElement.ShowSeparator = true;
            this.m_AttitudeElement.Size = new System.Drawing.Size(41, 58);
            this.m_AttitudeElement.TabIndex = 0;
            // 
            // m_BeaconsElement
            // 
            this.m_BeaconsElement.BackColor = System.Drawing.Color.Transparent;
            this.m_BeaconsElement.DeploymentAmber_EnabledImage = null;
            this.m_BeaconsElement.DeploymentDownOpen_DisabledImage = null;
            this.m_BeaconsElement.DeploymentDownOpen_EnabledImage = null;
            this.m_BeaconsElement.DeploymentFaultImage = null;
            this.m_BeaconsElement.DeploymentUpClosed_DisabledImage = null;
            this.m_BeaconsElement.DeploymentUpClosed_EnabledImage = null;
            this.m_BeaconsElement.DeploymentUpOpen_DisabledImage = null;
            this.m_BeaconsElement.DeploymentUpOpen_EnabledImage = null;
            this.m_BeaconsElement.DeploymentUpOpenDown_EnabledImage = null;
            this.m_BeaconsElement.DeviceDisabledImage = null;
            this.m_BeaconsElement.DeviceEnabledImage = null;
            this.m_BeaconsElement.DeviceName = null;
            this.m_BeaconsElement.DeviceState = Ixmebex.UIControls.ImageProvider.LedState.Disabled;
            this.m_BeaconsElement.DeviceType = null;
            this.m_BeaconsElement.IsDeploymentDevice = false;
            this.m_BeaconsElement.Location = new System.Drawing.Point(295, 2);
            this.m_BeaconsElement.Margin = new System.Windows.Forms.Padding(0, 2, 0, 3);
            this.m_BeaconsElement.MaximumSize = new System.Drawing.Size(41, 58);
            this.m_BeaconsElement.MinimumSize = new System.Drawing.Size(41, 58);
            this.m_BeaconsElement.Name = "m_BeaconsElement";
            this.m_BeaconsElement.ShowSeparator = false;
            this.m_BeaconsElement.Size = new System.Drawing.Size(41, 58);
            this.m_BeaconsElement.TabIndex = 0;
            // 
            // m_DeviceActivityTimer
            // 
            this.m_DeviceActivityTimer.Interval = 300;
            this.m_DeviceActivityTimer.Tick += new System.EventHandler(this.m_DeviceActivityTimer_Tick);
            // 
            // NavDeviceStatusPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_FlowLayoutPanel);
            this.Name = "NavDeviceStatusPanel";
            this.Size = new System.Drawing.Size(414, 62);
            this.Load += new System.EventHandler(this.NavDeviceStatusPanel_Load);
            this.m_FlowLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The tableLayoutPanel2 member
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;

        /// <summary>
        /// The m_toolTip member
        /// </summary>
        private System.Windows.Forms.ToolTip m_ToolTip;

        /// <summary>
        /// The m_flowLayoutPanel member
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutPanel;

        /// <summary>
        /// The m_deviceActivityTimer member
        /// </summary>
        private System.Windows.Forms.Timer m_DeviceActivityTimer;
        /// <summary>
        /// The m_NCU member
        /// </summary>
        private NavDeviceStatusPanelElement m_NCUElement;
        /// <summary>
        /// The m_Transceiver member
        /// </summary>
        private NavDeviceStatusPanelElement m_TransceiverElement;
        /// <summary>
        /// The m_GPS member
        /// </summary>
        private NavDeviceStatusPanelElement m_GPSElement;
        /// <summary>
        /// The m_Heading member
        /// </summary>
        private NavDeviceStatusPanelElement m_HeadingElement;
        /// <summary>
        /// The m_Attitude member
        /// </summary>
        private NavDeviceStatusPanelElement m_AttitudeElement;
        /// <summary>
        /// The m_INS member
        /// </summary>
        private NavDeviceStatusPanelElement m_INSElement;
        /// <summary>
        /// The m_Beacons member
        /// </summary>
        private NavDeviceStatusPanelElement m_BeaconsElement;
        /// <summary>
        /// The m_Deployment member
        /// </summary>
        private NavDeviceStatusPanelElement m_DeploymentElement;
    }
}
