namespace Ixmebex.UIControls
{
    partial class GeodesyMainForm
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
            this.m_CancelButton = new Ixmebex.UIControls.StandardButton();
            this.m_GeodesyGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.ConvergenceNumericBox = new Ixmebex.UIControls.NumericBox();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.ZoneResetButton = new Ixmebex.UIControls.StandardButton();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.UTMZoneTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.EllipsoidTextBox1 = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.GeodesyTextBox1 = new Ixmebex.UIControls.StandardTextBox();
            this.m_OKButton = new Ixmebex.UIControls.StandardButton();
            this.m_GeodesyGroupBox.SuspendLayout();
            this.SuspendLayout();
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
            this.m_CancelButton.HideImageWhenDisabled = false;
            this.m_CancelButton.HorizontalImageOverlapWithText = 0;
            this.m_CancelButton.Image = ((System.Drawing.Image)(null));
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Close";
            this.m_CancelButton.Location = new System.Drawing.Point(284, 196);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 13;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
            // 
            // m_GeodesyGroupBox
            // 
            this.m_GeodesyGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GeodesyGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeodesyGroupBox.Controls.Add(this.ConvergenceNumericBox);
            this.m_GeodesyGroupBox.Controls.Add(this.standardLabel4);
            this.m_GeodesyGroupBox.Controls.Add(this.ZoneResetButton);
            this.m_GeodesyGroupBox.Controls.Add(this.standardLabel3);
            this.m_GeodesyGroupBox.Controls.Add(this.UTMZoneTextBox);
            this.m_GeodesyGroupBox.Controls.Add(this.standardLabel2);
            this.m_GeodesyGroupBox.Controls.Add(this.EllipsoidTextBox1);
            this.m_GeodesyGroupBox.Controls.Add(this.standardLabel1);
            this.m_GeodesyGroupBox.Controls.Add(this.GeodesyTextBox1);
            this.m_GeodesyGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeodesyGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeodesyGroupBox.Location = new System.Drawing.Point(12, 12);
            this.m_GeodesyGroupBox.Name = "m_GeodesyGroupBox";
            this.m_GeodesyGroupBox.Size = new System.Drawing.Size(350, 173);
            this.m_GeodesyGroupBox.TabIndex = 15;
            this.m_GeodesyGroupBox.TabStop = false;
            this.m_GeodesyGroupBox.Text = "Geodesy";
            // 
            // ConvergenceNumericBox
            // 
            this.ConvergenceNumericBox.AllowNegative = true;
            this.ConvergenceNumericBox.BackColor = System.Drawing.Color.Black;
            this.ConvergenceNumericBox.DecimalPlaces = 5U;
            this.ConvergenceNumericBox.Font = new System.Drawing.Font("Arial", 12F);
            this.ConvergenceNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.ConvergenceNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.ConvergenceNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.ConvergenceNumericBox.HighlightOnUserModify = true;
            this.ConvergenceNumericBox.InvalidValue = "";
            this.ConvergenceNumericBox.Location = new System.Drawing.Point(108, 130);
            this.ConvergenceNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.ConvergenceNumericBox.MaxValue = 1.7976931348623157E+308D;
            this.ConvergenceNumericBox.MinValue = -1.7976931348623157E+308D;
            this.ConvergenceNumericBox.Name = "ConvergenceNumericBox";
            this.ConvergenceNumericBox.ReadOnly = true;
            this.ConvergenceNumericBox.Size = new System.Drawing.Size(100, 26);
            this.ConvergenceNumericBox.TabIndex = 31;
            this.ConvergenceNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ConvergenceNumericBox.UserModified = false;
            this.ConvergenceNumericBox.Valid = false;
            this.ConvergenceNumericBox.Value = double.NaN;
            this.ConvergenceNumericBox.WordWrap = false;
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(21, 135);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(79, 15);
            this.standardLabel4.TabIndex = 30;
            this.standardLabel4.Text = "Convergence";
            // 
            // ZoneResetButton
            // 
            this.ZoneResetButton.BackColor = System.Drawing.Color.Transparent;
            this.ZoneResetButton.BorderWidth = 2;
            this.ZoneResetButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.ZoneResetButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.ZoneResetButton.Checked = false;
            this.ZoneResetButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ZoneResetButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.ZoneResetButton.HideImageWhenDisabled = true;
            this.ZoneResetButton.HorizontalImageOverlapWithText = 0;
            this.ZoneResetButton.Image = ((System.Drawing.Image)(null));
            this.ZoneResetButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ZoneResetButton.InsideBorderMargin = 2;
            this.ZoneResetButton.Label = "Reset";
            this.ZoneResetButton.Location = new System.Drawing.Point(221, 85);
            this.ZoneResetButton.Margin = new System.Windows.Forms.Padding(1);
            this.ZoneResetButton.Name = "ZoneResetButton";
            this.ZoneResetButton.PressShift = 2;
            this.ZoneResetButton.Size = new System.Drawing.Size(117, 44);
            this.ZoneResetButton.TabIndex = 22;
            this.ZoneResetButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ZoneResetButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ZoneResetButton.Toggle = false;
            this.ZoneResetButton.UseButtonPressedBorderColour = true;
            this.ZoneResetButton.VerticalTextShift = 0;
            this.ZoneResetButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.ZoneResetButton_Click);
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(65, 100);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(35, 15);
            this.standardLabel3.TabIndex = 28;
            this.standardLabel3.Text = "Zone";
            // 
            // UTMZoneTextBox
            // 
            this.UTMZoneTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.UTMZoneTextBox.BackColor = System.Drawing.Color.Black;
            this.UTMZoneTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.UTMZoneTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.UTMZoneTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.UTMZoneTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.UTMZoneTextBox.HighlightOnUserModify = true;
            this.UTMZoneTextBox.Location = new System.Drawing.Point(108, 94);
            this.UTMZoneTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.UTMZoneTextBox.MultilineSupportsEnter = false;
            this.UTMZoneTextBox.Name = "UTMZoneTextBox";
            this.UTMZoneTextBox.ReadOnly = true;
            this.UTMZoneTextBox.Size = new System.Drawing.Size(100, 26);
            this.UTMZoneTextBox.TabIndex = 27;
            this.UTMZoneTextBox.UserModified = false;
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(46, 64);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(54, 15);
            this.standardLabel2.TabIndex = 26;
            this.standardLabel2.Text = "Ellipsoid";
            // 
            // EllipsoidTextBox1
            // 
            this.EllipsoidTextBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.EllipsoidTextBox1.BackColor = System.Drawing.Color.Black;
            this.EllipsoidTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.EllipsoidTextBox1.ForeColor = System.Drawing.Color.LightBlue;
            this.EllipsoidTextBox1.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.EllipsoidTextBox1.HighlightForeColor = System.Drawing.Color.Black;
            this.EllipsoidTextBox1.HighlightOnUserModify = true;
            this.EllipsoidTextBox1.Location = new System.Drawing.Point(108, 58);
            this.EllipsoidTextBox1.Margin = new System.Windows.Forms.Padding(5);
            this.EllipsoidTextBox1.MultilineSupportsEnter = false;
            this.EllipsoidTextBox1.Name = "EllipsoidTextBox1";
            this.EllipsoidTextBox1.ReadOnly = true;
            this.EllipsoidTextBox1.Size = new System.Drawing.Size(100, 26);
            this.EllipsoidTextBox1.TabIndex = 25;
            this.EllipsoidTextBox1.Text = "WGS84";
            this.EllipsoidTextBox1.UserModified = false;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(45, 28);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(55, 15);
            this.standardLabel1.TabIndex = 24;
            this.standardLabel1.Text = "Geodesy";
            // 
            // GeodesyTextBox1
            // 
            this.GeodesyTextBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.GeodesyTextBox1.BackColor = System.Drawing.Color.Black;
            this.GeodesyTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.GeodesyTextBox1.ForeColor = System.Drawing.Color.LightBlue;
            this.GeodesyTextBox1.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.GeodesyTextBox1.HighlightForeColor = System.Drawing.Color.Black;
            this.GeodesyTextBox1.HighlightOnUserModify = true;
            this.GeodesyTextBox1.Location = new System.Drawing.Point(108, 22);
            this.GeodesyTextBox1.Margin = new System.Windows.Forms.Padding(5);
            this.GeodesyTextBox1.MultilineSupportsEnter = false;
            this.GeodesyTextBox1.Name = "GeodesyTextBox1";
            this.GeodesyTextBox1.ReadOnly = true;
            this.GeodesyTextBox1.Size = new System.Drawing.Size(100, 26);
            this.GeodesyTextBox1.TabIndex = 23;
            this.GeodesyTextBox1.Text = "UTM";
            this.GeodesyTextBox1.UserModified = false;
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.BackColor = System.Drawing.Color.Transparent;
            this.m_OKButton.BorderWidth = 2;
            this.m_OKButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_OKButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_OKButton.Checked = false;
            this.m_OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_OKButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_OKButton.HideImageWhenDisabled = true;
            this.m_OKButton.HorizontalImageOverlapWithText = 0;
            this.m_OKButton.Image = ((System.Drawing.Image)(null));
            this.m_OKButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.InsideBorderMargin = 2;
            this.m_OKButton.Label = "OK";
            this.m_OKButton.Location = new System.Drawing.Point(198, 196);
            this.m_OKButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.PressShift = 2;
            this.m_OKButton.Size = new System.Drawing.Size(80, 60);
            this.m_OKButton.TabIndex = 13;
            this.m_OKButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_OKButton.Toggle = false;
            this.m_OKButton.UseButtonPressedBorderColour = true;
            this.m_OKButton.VerticalTextShift = 0;
            this.m_OKButton.Visible = false;
            this.m_OKButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_OKButton_Click);
            // 
            // GeodesyMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(374, 266);
            this.Controls.Add(this.m_GeodesyGroupBox);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GeodesyMainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Geodesy Settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GeodesyMainForm_FormClosing);
            this.Load += new System.EventHandler(this.GeodesyMainForm_Load);
            this.m_GeodesyGroupBox.ResumeLayout(false);
            this.m_GeodesyGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private StandardButton m_CancelButton;
        private StandardButton m_OKButton;
        private StandardGroupBox m_GeodesyGroupBox;
        private StandardLabel standardLabel2;
        private StandardTextBox EllipsoidTextBox1;
        private StandardLabel standardLabel1;
        private StandardTextBox GeodesyTextBox1;
        private StandardTextBox UTMZoneTextBox;
        private StandardLabel standardLabel4;
        private StandardButton ZoneResetButton;
        private StandardLabel standardLabel3;
        private NumericBox ConvergenceNumericBox;
    }
}
