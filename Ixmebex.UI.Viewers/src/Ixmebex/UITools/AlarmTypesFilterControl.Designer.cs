namespace Ixmebex.UITools
{
    partial class AlarmTypesFilterControl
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

        private void InitializeComponent()
        {
            this.lblAlarmTypes = new System.Windows.Forms.Label();
            this.chkCritical = new Ixmebex.UIControls.StandardCheckBox();
            this.chkHigh = new Ixmebex.UIControls.StandardCheckBox();
            this.chkLow = new Ixmebex.UIControls.StandardCheckBox();
            this.pbLow = new System.Windows.Forms.PictureBox();
            this.pbHigh = new System.Windows.Forms.PictureBox();
            this.pbCritical = new System.Windows.Forms.PictureBox();
            this.sbRefresh = new Ixmebex.UIControls.StandardButton();
            ((System.ComponentModel.ISupportInitialize)(this.pbLow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCritical)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAlarmTypes
            // 
            this.lblAlarmTypes.AutoSize = true;
            this.lblAlarmTypes.BackColor = System.Drawing.Color.Black;
            this.lblAlarmTypes.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblAlarmTypes.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblAlarmTypes.Location = new System.Drawing.Point(-3, 0);
            this.lblAlarmTypes.Name = "lblAlarmTypes";
            this.lblAlarmTypes.Size = new System.Drawing.Size(115, 15);
            this.lblAlarmTypes.TabIndex = 0;
            this.lblAlarmTypes.Text = "Alarm types to show";
            // 
            // chkCritical
            // 
            this.chkCritical.AutoSize = true;
            this.chkCritical.BackColor = System.Drawing.Color.Black;
            this.chkCritical.Checked = true;
            this.chkCritical.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCritical.Enabled = false;
            this.chkCritical.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.chkCritical.ForeColor = System.Drawing.Color.SteelBlue;
            this.chkCritical.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.chkCritical.HighlightForeColor = System.Drawing.Color.Black;
            this.chkCritical.HighlightOnUserModify = false;
            this.chkCritical.Location = new System.Drawing.Point(6, 27);
            this.chkCritical.Margin = new System.Windows.Forms.Padding(5);
            this.chkCritical.Name = "chkCritical";
            this.chkCritical.Size = new System.Drawing.Size(86, 20);
            this.chkCritical.TabIndex = 1;
            this.chkCritical.Text = "       Critical";
            this.chkCritical.UserModified = false;
            this.chkCritical.UseVisualStyleBackColor = false;
            // 
            // chkHigh
            // 
            this.chkHigh.AutoSize = true;
            this.chkHigh.BackColor = System.Drawing.Color.Black;
            this.chkHigh.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.chkHigh.ForeColor = System.Drawing.Color.SteelBlue;
            this.chkHigh.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.chkHigh.HighlightForeColor = System.Drawing.Color.Black;
            this.chkHigh.HighlightOnUserModify = false;
            this.chkHigh.Location = new System.Drawing.Point(6, 50);
            this.chkHigh.Margin = new System.Windows.Forms.Padding(5);
            this.chkHigh.Name = "chkHigh";
            this.chkHigh.Size = new System.Drawing.Size(74, 20);
            this.chkHigh.TabIndex = 2;
            this.chkHigh.Text = "       High";
            this.chkHigh.UserModified = false;
            this.chkHigh.UseVisualStyleBackColor = false;
            this.chkHigh.CheckedChanged += new System.EventHandler(this.chkHigh_CheckedChanged);
            // 
            // chkLow
            // 
            this.chkLow.AutoSize = true;
            this.chkLow.BackColor = System.Drawing.Color.Black;
            this.chkLow.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.chkLow.ForeColor = System.Drawing.Color.SteelBlue;
            this.chkLow.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.chkLow.HighlightForeColor = System.Drawing.Color.Black;
            this.chkLow.HighlightOnUserModify = false;
            this.chkLow.Location = new System.Drawing.Point(6, 73);
            this.chkLow.Margin = new System.Windows.Forms.Padding(5);
            this.chkLow.Name = "chkLow";
            this.chkLow.Size = new System.Drawing.Size(71, 20);
            this.chkLow.TabIndex = 4;
            this.chkLow.Text = "       Low";
            this.chkLow.UserModified = false;
            this.chkLow.UseVisualStyleBackColor = false;
            this.chkLow.CheckedChanged += new System.EventHandler(this.chkLow_CheckedChanged);
            // 
            // pbLow
            // 
            this.pbLow.Location = new System.Drawing.Point(31, 75);
            this.pbLow.Name = "pbLow";
            this.pbLow.Size = new System.Drawing.Size(16, 16);
            this.pbLow.TabIndex = 6;
            this.pbLow.TabStop = false;
            // 
            // pbHigh
            // 
            this.pbHigh.Location = new System.Drawing.Point(31, 52);
            this.pbHigh.Name = "pbHigh";
            this.pbHigh.Size = new System.Drawing.Size(16, 16);
            this.pbHigh.TabIndex = 7;
            this.pbHigh.TabStop = false;
            // 
            // pbCritical
            // 
            this.pbCritical.Location = new System.Drawing.Point(31, 30);
            this.pbCritical.Name = "pbCritical";
            this.pbCritical.Size = new System.Drawing.Size(16, 16);
            this.pbCritical.TabIndex = 8;
            this.pbCritical.TabStop = false;
            // 
            // sbRefresh
            // 
            this.sbRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbRefresh.BackColor = System.Drawing.Color.Transparent;
            this.sbRefresh.BorderWidth = 2;
            this.sbRefresh.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbRefresh.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbRefresh.Checked = false;
            this.sbRefresh.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbRefresh.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbRefresh.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbRefresh.HideImageWhenDisabled = false;
            this.sbRefresh.HorizontalImageOverlapWithText = 0;
            this.sbRefresh.Image = null;
            this.sbRefresh.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbRefresh.InsideBorderMargin = 2;
            this.sbRefresh.Label = "Refresh";
            this.sbRefresh.Location = new System.Drawing.Point(134, 39);
            this.sbRefresh.Margin = new System.Windows.Forms.Padding(1);
            this.sbRefresh.Name = "sbRefresh";
            this.sbRefresh.PressShift = 2;
            this.sbRefresh.Size = new System.Drawing.Size(80, 60);
            this.sbRefresh.TabIndex = 0;
            this.sbRefresh.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbRefresh.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbRefresh.Toggle = false;
            this.sbRefresh.UseButtonPressedBorderColour = true;
            this.sbRefresh.VerticalTextShift = 0;
            this.sbRefresh.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbRefresh_Click);
            // 
            // AlarmTypesFilterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.sbRefresh);
            this.Controls.Add(this.pbCritical);
            this.Controls.Add(this.pbHigh);
            this.Controls.Add(this.pbLow);
            this.Controls.Add(this.chkLow);
            this.Controls.Add(this.chkHigh);
            this.Controls.Add(this.chkCritical);
            this.Controls.Add(this.lblAlarmTypes);
            this.Name = "AlarmTypesFilterControl";
            this.Size = new System.Drawing.Size(215, 99);
            ((System.ComponentModel.ISupportInitialize)(this.pbLow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbCritical)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblAlarmTypes;
        private Ixmebex.UIControls.StandardCheckBox chkCritical;
        private Ixmebex.UIControls.StandardCheckBox chkHigh;
        private Ixmebex.UIControls.StandardCheckBox chkLow;
        private System.Windows.Forms.PictureBox pbLow;
        private System.Windows.Forms.PictureBox pbHigh;
        private System.Windows.Forms.PictureBox pbCritical;
        private Ixmebex.UIControls.StandardButton sbRefresh;
    }
}
