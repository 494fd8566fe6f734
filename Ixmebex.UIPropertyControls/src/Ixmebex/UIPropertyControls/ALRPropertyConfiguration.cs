/*
 * Lets the user switch periodic alarm-report output on or off and set its period in seconds for
 * the selected device, when that device implements IALR. Device values flow into the check box and
 * the numeric box through UpdateUIAfterDevicePropertyChanged. ApplyChangedUISettings goes the
 * other way: it writes both values into a properties object and queues that object for the device.
 * A change of reference frame leaves the page as it was.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Ixmebex.UIControls;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;

using Ixmebex.DeviceManager.ALRInterface;

#endregion

namespace Ixmebex.UIPropertyControls
{
    public class ALRPropertyConfiguration : PropertyBase
    {
        #region Private Attributes

        private System.ComponentModel.IContainer components = null;
        private StandardGroupBox m_GroupBox;
        private NumericBox m_OutputPeriodNumericBox;
        private StandardLabel m_StandardLabelSeconds;
        private StandardLabel standardLabel1;
        private StandardCheckBox m_OutputperiodicallyCheckBox;

        #endregion

        #region Constructors

        public ALRPropertyConfiguration()
        {
            InitializeComponent();

            SettingDayTimeColorsChanged();
            CanApplyRegardlessOfUILock = true;
        }

        #endregion

        #region Base Class Overrides

        public override void UpdateUIAfterReferenceFrameChanged(Ixmebex.NReferenceFrame.ReferenceFrameChangedEventArgs args)
        {
            return;
        }

        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            // If the device is not IALR, the controls keep whatever values they held before.
            IDevice idevice = PropertyContainer.LookupDevice();
            IALR iAlrCommon = idevice as IALR;
            if (iAlrCommon != null)
            {
                ALRProperties alrProperties = iAlrCommon.GetALRProperties();
                // Setting Checked raises CheckedChanged when the value differs, and that handler
                // enables or disables the period box to match.
                m_OutputperiodicallyCheckBox.Checked = alrProperties.PeriodicOutputEnabled;
                m_OutputPeriodNumericBox.Value = alrProperties.OutputPeriod;
            }
        }

        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // Obtain reference to currently selected device
            IDevice iDevice = PropertyContainer.LookupDevice();
            PropertyContainer.LookupReferenceFrame();

            IALR iAlrCommon = iDevice as IALR;
            if (iAlrCommon != null)
            {
                // Copy of properties already downloaded to device
                ALRProperties alrProperties = iAlrCommon.GetALRPropertiesCopy();

                // Or copy of properties waiting to be applied to device (in case we are updating UI without waiting for apply to complete)
                ALRProperties propertiesPendingApply = GetPropertiesPendingApply(iDevice.UID) as ALRProperties;
                // Pending properties take priority over the downloaded copy. This way, two applies
                // made before the first one reaches the device build on each other, and the second
                // does not start from the old values.
                if (propertiesPendingApply != null)
                {
                    alrProperties = propertiesPendingApply;
                }

                // Update output config from UI
                if (alrProperties != null)
                {
                    alrProperties.PeriodicOutputEnabled = m_OutputperiodicallyCheckBox.Checked;
                    // The box allows only whole values from 1 to 3600, so the cast keeps the value
                    // unchanged; for example, 30 stays 30.
                    alrProperties.OutputPeriod = (long)m_OutputPeriodNumericBox.Value;
                }

                // Update device properties
                AddDevicePropertiesToApplyQueue(new List<DeviceProperties>() { alrProperties });
            }

            // Always reports true, even when the device is not IALR and nothing was queued.
            return true;
        }

        #endregion

        private void m_OutputperiodicallyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Only the period box's Enabled state follows the check box. Its value is still
            // written on apply when periodic output is off.
            m_OutputPeriodNumericBox.Enabled = m_OutputperiodicallyCheckBox.Checked;
        }        

        #region Component Designer generated code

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
            this.m_GroupBox = new StandardGroupBox();
            this.standardLabel1 = new StandardLabel();
            this.m_OutputperiodicallyCheckBox = new StandardCheckBox();
            this.m_OutputPeriodNumericBox = new NumericBox();
            this.m_StandardLabelSeconds = new StandardLabel();
            this.m_GroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_GroupBox
            // 
            this.m_GroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GroupBox.Controls.Add(this.standardLabel1);
            this.m_GroupBox.Controls.Add(this.m_OutputperiodicallyCheckBox);
            this.m_GroupBox.Controls.Add(this.m_OutputPeriodNumericBox);
            this.m_GroupBox.Controls.Add(this.m_StandardLabelSeconds);
            this.m_GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GroupBox.Location = new System.Drawing.Point(1, 3);
            this.m_GroupBox.Name = "m_GroupBox";
            this.m_GroupBox.Size = new System.Drawing.Size(412, 118);
            this.m_GroupBox.TabIndex = 1;
            this.m_GroupBox.TabStop = false;
            this.m_GroupBox.Text = "Output Settings";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(12, 25);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(370, 30);
            this.standardLabel1.TabIndex = 13;
            this.standardLabel1.Text = "An alarm report is always published when the alarm state changes.\r\nAdditional periodic outputs can be configured:";
            // 
            // m_OutputperiodicallyCheckBox
            // 
            this.m_OutputperiodicallyCheckBox.AutoSize = true;
            this.m_OutputperiodicallyCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_OutputperiodicallyCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_OutputperiodicallyCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_OutputperiodicallyCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_OutputperiodicallyCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OutputperiodicallyCheckBox.HighlightOnUserModify = true;
            this.m_OutputperiodicallyCheckBox.Location = new System.Drawing.Point(86, 81);
            this.m_OutputperiodicallyCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_OutputperiodicallyCheckBox.Name = "m_OutputperiodicallyCheckBox";
            this.m_OutputperiodicallyCheckBox.Size = new System.Drawing.Size(182, 20);
            this.m_OutputperiodicallyCheckBox.TabIndex = 12;
            this.m_OutputperiodicallyCheckBox.Text = "Enable periodic output every";
            this.m_OutputperiodicallyCheckBox.UserModified = false;
            this.m_OutputperiodicallyCheckBox.UseVisualStyleBackColor = false;
            this.m_OutputperiodicallyCheckBox.CheckedChanged += new System.EventHandler(this.m_OutputperiodicallyCheckBox_CheckedChanged);
            // 
            // m_OutputPeriodNumericBox
            // 
            this.m_OutputPeriodNumericBox.AllowNegative = true;
            this.m_OutputPeriodNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_OutputPeriodNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_OutputPeriodNumericBox.DecimalPlaces = 0U;
            this.m_OutputPeriodNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_OutputPeriodNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_OutputPeriodNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_OutputPeriodNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_OutputPeriodNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OutputPeriodNumericBox.HighlightOnUserModify = true;
            this.m_OutputPeriodNumericBox.Increment = 1D;
            this.m_OutputPeriodNumericBox.InvalidValue = "";
            this.m_OutputPeriodNumericBox.Location = new System.Drawing.Point(272, 79);
            this.m_OutputPeriodNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_OutputPeriodNumericBox.MaxValue = 3600D;
            this.m_OutputPeriodNumericBox.MinValue = 1D;
            this.m_OutputPeriodNumericBox.Name = "m_OutputPeriodNumericBox";
            this.m_OutputPeriodNumericBox.Size = new System.Drawing.Size(45, 26);
            this.m_OutputPeriodNumericBox.TabIndex = 11;
            this.m_OutputPeriodNumericBox.Text = "3600";
            this.m_OutputPeriodNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_OutputPeriodNumericBox.UnitType = UnitType.None;
            this.m_OutputPeriodNumericBox.UnitValue = UnitValue.None;
            this.m_OutputPeriodNumericBox.UserModified = false;
            this.m_OutputPeriodNumericBox.Valid = true;
            this.m_OutputPeriodNumericBox.Value = 3600D;
            this.m_OutputPeriodNumericBox.WordWrap = false;
            // 
            // m_StandardLabelSeconds
            // 
            this.m_StandardLabelSeconds.AutoSize = true;
            this.m_StandardLabelSeconds.BackColor = System.Drawing.Color.Black;
            this.m_StandardLabelSeconds.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_StandardLabelSeconds.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_StandardLabelSeconds.Location = new System.Drawing.Point(319, 85);
            this.m_StandardLabelSeconds.Name = "m_StandardLabelSeconds";
            this.m_StandardLabelSeconds.Size = new System.Drawing.Size(34, 15);
            this.m_StandardLabelSeconds.TabIndex = 9;
            this.m_StandardLabelSeconds.Text = "Secs";
            // 
            // ALRPropertyConfiguration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_GroupBox);
            this.Name = "ALRPropertyConfiguration";
            this.Size = new System.Drawing.Size(430, 387);
            this.m_GroupBox.ResumeLayout(false);
            this.m_GroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
