using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    using Properties;

    public enum DeviceAvailablity
    {
        NotAvailable,
        NonOperational,
        OperationalButCloaked,
        Operational,
        OperationalUpClosed,
        OperationalUpOpen,
        OperationalDownOpen,
        Initialising
    }

    /// <summary>
    /// Device status element showing a status LED and a device image
    /// </summary>
    public partial class NavDeviceStatusPanelElement
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Designer required controls

        private System.Windows.Forms.PictureBox m_StatusLed;
        private System.Windows.Forms.PictureBox m_DeviceImage;
        private System.Windows.Forms.ToolTip m_ToolTip;
        private System.Windows.Forms.PictureBox m_DeploymentDevicePictureBox;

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

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(NavDeviceStatusPanelElement));
            this.m_StatusLed = new System.Windows.Forms.PictureBox();
            this.m_DeviceImage = new System.Windows.Forms.PictureBox();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_DeploymentDevicePictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_StatusLed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DeviceImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DeploymentDevicePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_StatusLed
            // 
            this.m_StatusLed.Image = ((System.Drawing.Image)(resources.GetObject("m_StatusLed.Image")));
            this.m_StatusLed.Location = new System.Drawing.Point(2, 2);
            this.m_StatusLed.Margin = new System.Windows.Forms.Padding(2);
            this.m_StatusLed.Name = "m_StatusLed";
            this.m_StatusLed.Size = new System.Drawing.Size(32, 20);
            this.m_StatusLed.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_StatusLed.TabIndex = 3;
            this.m_StatusLed.TabStop = false;
            this.m_StatusLed.DoubleClick += new System.EventHandler(this.m_StatusLed_DoubleClick);
            // 
            // m_DeviceImage
            // 
            this.m_DeviceImage.Image = ((System.Drawing.Image)(resources.GetObject("m_DeviceImage.Image")));
            this.m_DeviceImage.Location = new System.Drawing.Point(2, 25);
            this.m_DeviceImage.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.m_DeviceImage.Name = "m_DeviceImage";
            this.m_DeviceImage.Size = new System.Drawing.Size(32, 32);
            this.m_DeviceImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_DeviceImage.TabIndex = 3;
            this.m_DeviceImage.TabStop = false;
            this.m_DeviceImage.DoubleClick += new System.EventHandler(this.m_DeviceImage_DoubleClick);
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.AutomaticDelay = 100;
            this.m_ToolTip.AutoPopDelay = 8000;
            this.m_ToolTip.InitialDelay = 100;
            this.m_ToolTip.ReshowDelay = 20;
            this.m_ToolTip.ShowAlways = true;
            // 
            // m_DeploymentDevicePictureBox
            // 
            this.m_DeploymentDevicePictureBox.Location = new System.Drawing.Point(0, 0);
            this.m_DeploymentDevicePictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.m_DeploymentDevicePictureBox.Name = "m_DeploymentDevicePictureBox";
            this.m_DeploymentDevicePictureBox.Size = new System.Drawing.Size(36, 58);
            this.m_DeploymentDevicePictureBox.TabIndex = 4;
            this.m_DeploymentDevicePictureBox.TabStop = false;
            this.m_DeploymentDevicePictureBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_DeploymentDevicePictureBox_MouseDoubleClick);
            // 
            // NavDeviceStatusPanelElement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_DeploymentDevicePictureBox);
            this.Controls.Add(this.m_DeviceImage);
            this.Controls.Add(this.m_StatusLed);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 3);
            this.MaximumSize = new System.Drawing.Size(41, 58);
            this.MinimumSize = new System.Drawing.Size(41, 58);
            this.Name = "NavDeviceStatusPanelElement";
            this.Size = new System.Drawing.Size(41, 58);
            this.DoubleClick += new System.EventHandler(this.NavDeviceStatusPanelElement_DoubleClick);
            ((System.ComponentModel.ISupportInitialize)(this.m_StatusLed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DeviceImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DeploymentDevicePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
