namespace Ixmebex.UIPropertyControls
{
    partial class DateTimeEntryForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DateTimeEntryForm));
            this.m_DateTimePicker = new Ixmebex.UIControls.StandardDateTimePicker();
            this.m_CancelButton = new Ixmebex.UIControls.StandardButton();
            this.m_ApplyButton = new Ixmebex.UIControls.StandardButton();
            this.label33 = new Ixmebex.UIControls.StandardLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_DateTimePicker
            // 
            this.m_DateTimePicker.BackColor = System.Drawing.Color.DarkBlue;
            this.m_DateTimePicker.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_DateTimePicker.CalendarForeColor = System.Drawing.Color.LightBlue;
            this.m_DateTimePicker.CalendarMonthBackground = System.Drawing.Color.Black;
            this.m_DateTimePicker.CalendarTitleBackColor = System.Drawing.Color.SteelBlue;
            this.m_DateTimePicker.CalendarTitleForeColor = System.Drawing.Color.LightBlue;
            this.m_DateTimePicker.CustomFormat = "dd MMM yyyy, HH:mm:ss";
            this.m_DateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_DateTimePicker.ForeColor = System.Drawing.Color.Pink;
            this.m_DateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.m_DateTimePicker.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_DateTimePicker.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DateTimePicker.HighlightOnUserModify = true;
            this.m_DateTimePicker.Location = new System.Drawing.Point(6, 34);
            this.m_DateTimePicker.Name = "m_DateTimePicker";
            this.m_DateTimePicker.Size = new System.Drawing.Size(200, 26);
            this.m_DateTimePicker.TabIndex = 16;
            this.m_DateTimePicker.UserModified = false;
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = true;
            this.m_CancelButton.HorizontalImageOverlapWithText = 1;
            this.m_CancelButton.Image = null;
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point(129, 64);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 78;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(m_CancelButton_Click);
            // 
            // m_ApplyButton
            // 
            this.m_ApplyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ApplyButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ApplyButton.BorderWidth = 2;
            this.m_ApplyButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ApplyButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_ApplyButton.Checked = false;
            this.m_ApplyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ApplyButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ApplyButton.HideImageWhenDisabled = true;
            this.m_ApplyButton.HorizontalImageOverlapWithText = 1;
            this.m_ApplyButton.Image = ((System.Drawing.Image)(resources.GetObject("m_ApplyButton.Image")));
            this.m_ApplyButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplyButton.InsideBorderMargin = 2;
            this.m_ApplyButton.Label = "Apply";
            this.m_ApplyButton.Location = new System.Drawing.Point(47, 64);
            this.m_ApplyButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ApplyButton.Name = "m_ApplyButton";
            this.m_ApplyButton.PressShift = 2;
            this.m_ApplyButton.Size = new System.Drawing.Size(80, 60);
            this.m_ApplyButton.TabIndex = 77;
            this.m_ApplyButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ApplyButton.Toggle = false;
            this.m_ApplyButton.UseButtonPressedBorderColour = true;
            this.m_ApplyButton.VerticalTextShift = 0;
            this.m_ApplyButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(m_ApplyButton_Click);
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.BackColor = System.Drawing.Color.Black;
            this.label33.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.label33.ForeColor = System.Drawing.Color.SteelBlue;
            this.label33.Location = new System.Drawing.Point(6, 16);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(128, 15);
            this.label33.TabIndex = 79;
            this.label33.Text = "Enter new Date / Time";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label33);
            this.groupBox1.Controls.Add(this.m_CancelButton);
            this.groupBox1.Controls.Add(this.m_ApplyButton);
            this.groupBox1.Controls.Add(this.m_DateTimePicker);
            this.groupBox1.Location = new System.Drawing.Point(1, -5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(213, 128);
            this.groupBox1.TabIndex = 80;
            this.groupBox1.TabStop = false;
            // 
            // DateTimeEntryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(214, 123);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DateTimeEntryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Edit Date/Time";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        protected Ixmebex.UIControls.StandardButton m_CancelButton;
        protected Ixmebex.UIControls.StandardButton m_ApplyButton;
        protected Ixmebex.UIControls.StandardLabel label33;
        private System.Windows.Forms.GroupBox groupBox1;
        private Ixmebex.UIControls.StandardDateTimePicker m_DateTimePicker;
    }
}
