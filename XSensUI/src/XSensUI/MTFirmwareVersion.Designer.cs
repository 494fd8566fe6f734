namespace XSensUI
{
    partial class MTFirmwareVersion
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
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_FirmWareVersionTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.m_DeviceIDTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_FirmWareVersionTextBox);
            this.standardGroupBox2.Controls.Add(this.m_DeviceIDTextBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel4);
            this.standardGroupBox2.Controls.Add(this.standardLabel3);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(3, 3);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(220, 122);
            this.standardGroupBox2.TabIndex = 25;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Version";
            // 
            // m_FirmWareVersionTextBox
            // 
            this.m_FirmWareVersionTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_FirmWareVersionTextBox.BackColor = System.Drawing.Color.Black;
            this.m_FirmWareVersionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_FirmWareVersionTextBox.Enabled = false;
            this.m_FirmWareVersionTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_FirmWareVersionTextBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_FirmWareVersionTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_FirmWareVersionTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_FirmWareVersionTextBox.HighlightOnUserModify = true;
            this.m_FirmWareVersionTextBox.Location = new System.Drawing.Point(83, 60);
            this.m_FirmWareVersionTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_FirmWareVersionTextBox.MultilineSupportsEnter = false;
            this.m_FirmWareVersionTextBox.Name = "m_FirmWareVersionTextBox";
            this.m_FirmWareVersionTextBox.Size = new System.Drawing.Size(87, 26);
            this.m_FirmWareVersionTextBox.TabIndex = 25;
            this.m_FirmWareVersionTextBox.Text = "Unknown";
            this.m_FirmWareVersionTextBox.UserModified = false;
            // 
            // m_DeviceIDTextBox
            // 
            this.m_DeviceIDTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_DeviceIDTextBox.BackColor = System.Drawing.Color.Black;
            this.m_DeviceIDTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_DeviceIDTextBox.Enabled = false;
            this.m_DeviceIDTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_DeviceIDTextBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_DeviceIDTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_DeviceIDTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DeviceIDTextBox.HighlightOnUserModify = true;
            this.m_DeviceIDTextBox.Location = new System.Drawing.Point(83, 24);
            this.m_DeviceIDTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_DeviceIDTextBox.MultilineSupportsEnter = false;
            this.m_DeviceIDTextBox.Name = "m_DeviceIDTextBox";
            this.m_DeviceIDTextBox.Size = new System.Drawing.Size(87, 26);
            this.m_DeviceIDTextBox.TabIndex = 24;
            this.m_DeviceIDTextBox.Text = "Unknown";
            this.m_DeviceIDTextBox.UserModified = false;
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(43, 65);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(28, 15);
            this.standardLabel4.TabIndex = 23;
            this.standardLabel4.Text = "F/W";
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(27, 29);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(44, 15);
            this.standardLabel3.TabIndex = 22;
            this.standardLabel3.Text = "Device";
            // 
            // MTFirmwareVersion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.standardGroupBox2);
            this.Name = "MTFirmwareVersion";
            this.Size = new System.Drawing.Size(226, 128);
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        private Ixmebex.UIControls.StandardTextBox m_FirmWareVersionTextBox;
        private Ixmebex.UIControls.StandardTextBox m_DeviceIDTextBox;
        private Ixmebex.UIControls.StandardLabel standardLabel4;
        private Ixmebex.UIControls.StandardLabel standardLabel3;
    }
}
