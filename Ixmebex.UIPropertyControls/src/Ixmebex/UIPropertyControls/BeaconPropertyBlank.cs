/*
 * Shows a fixed advice message and an underlined, hand-cursor label in place of a beacon property
 * panel; clicking that label asks the main UI host to open the beacon table. The constructor
 * builds both labels, creates a Masker over the control and applies the colour scheme, and Load
 * later resets the link colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UIControls;

// This class is created as a result of the beacon property control being part of the main UI controls, but not
// needed for simulator. rather than have blank beacon property blocks clogging up the UI and causing certain
// tasks, such as beacon positioning to fail, this class stands in place of the beacon property block.

namespace Ixmebex.UIPropertyControls
{
    public class BeaconPropertyBlank : PropertyBase
    {
        #region Designer Defined

        public BeaconPropertyBlank()
        {
            InitializeComponent();
            m_ControlMasker = new Masker(this);
            SettingDayTimeColorsChanged();
        }

        private void m_LinkToBeaconTableTextBox_Click(object sender, EventArgs e)
        {
            // This is the only action the panel takes; it reads and writes no beacon settings
            // itself.
            PropertyContainer.MainUIHost.InvokeBeaconTable();
        }

        private void BeaconPropertyBlank_Load(object sender, EventArgs e)
        {
            // Load runs after the constructor's SettingDayTimeColorsChanged call, so this puts the
            // link back to the same colour the designer gave it.
            m_LinkToBeaconTableTextBox.ForeColor = Color.RoyalBlue;
        }

        #endregion

        #region Designer Components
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
            this.m_AdviceTextBox = new Ixmebex.UIControls.StandardLabel();
            this.m_LinkToBeaconTableTextBox = new Ixmebex.UIControls.StandardLabel();
            this.SuspendLayout();
            // 
            // m_AdviceTextBox
            // 
            this.m_AdviceTextBox.AutoSize = true;
            this.m_AdviceTextBox.BackColor = System.Drawing.Color.Black;
            this.m_AdviceTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_AdviceTextBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AdviceTextBox.Location = new System.Drawing.Point(56, 105);
            this.m_AdviceTextBox.Name = "m_AdviceTextBox";
            this.m_AdviceTextBox.Size = new System.Drawing.Size(298, 40);
            this.m_AdviceTextBox.TabIndex = 12;
            this.m_AdviceTextBox.Text = "Beacon settings are now only accessible \r\nvia the beacon table. ";
            this.m_AdviceTextBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_LinkToBeaconTableTextBox
            // 
            this.m_LinkToBeaconTableTextBox.AutoSize = true;
            this.m_LinkToBeaconTableTextBox.BackColor = System.Drawing.Color.Black;
            this.m_LinkToBeaconTableTextBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_LinkToBeaconTableTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Underline);
            this.m_LinkToBeaconTableTextBox.ForeColor = System.Drawing.Color.RoyalBlue;
            this.m_LinkToBeaconTableTextBox.Location = new System.Drawing.Point(119, 185);
            this.m_LinkToBeaconTableTextBox.Name = "m_LinkToBeaconTableTextBox";
            this.m_LinkToBeaconTableTextBox.Size = new System.Drawing.Size(152, 20);
            this.m_LinkToBeaconTableTextBox.TabIndex = 12;
            this.m_LinkToBeaconTableTextBox.Text = "Click here to open it.";
            this.m_LinkToBeaconTableTextBox.Click += new System.EventHandler(this.m_LinkToBeaconTableTextBox_Click);
            // 
            // BeaconPropertyBlank
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_LinkToBeaconTableTextBox);
            this.Controls.Add(this.m_AdviceTextBox);
            this.Name = "BeaconPropertyBlank";
            this.Size = new System.Drawing.Size(430, 400);
            this.Load += new System.EventHandler(this.BeaconPropertyBlank_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private StandardLabel m_AdviceTextBox;
        private StandardLabel m_LinkToBeaconTableTextBox;
        #endregion
    }
}
