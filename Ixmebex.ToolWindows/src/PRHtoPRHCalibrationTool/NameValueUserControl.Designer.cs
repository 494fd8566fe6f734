namespace PRHtoPRHCalibrationTool
{
    partial class NameValueUserControl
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
            this.m_Pitch = new Ixmebex.UIControls.NumericBox();
            this.m_Name = new Ixmebex.UIControls.StandardLabel();
            this.m_Roll = new Ixmebex.UIControls.NumericBox();
            this.m_Heading = new Ixmebex.UIControls.NumericBox();
            this.SuspendLayout();
            // 
            // m_Pitch
            // 
            this.m_Pitch.AllowNegative = true;
            this.m_Pitch.BackColor = System.Drawing.Color.Black;
            this.m_Pitch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Pitch.DecimalPlaces = ((uint)(2u));
            this.m_Pitch.FireUACChangeEventOnUpdate = false;
            this.m_Pitch.Font = new System.Drawing.Font("Arial", 12F);
            this.m_Pitch.ForeColor = System.Drawing.Color.LightBlue;
            this.m_Pitch.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_Pitch.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Pitch.HighlightOnUserModify = true;
            this.m_Pitch.Increment = 1;
            this.m_Pitch.InvalidValue = "";
            this.m_Pitch.Location = new System.Drawing.Point(150, 2);
            this.m_Pitch.Margin = new System.Windows.Forms.Padding(5);
            this.m_Pitch.MaxValue = 1.7976931348623157E+308;
            this.m_Pitch.MinValue = -1.7976931348623157E+308;
            this.m_Pitch.Name = "m_Pitch";
            this.m_Pitch.Size = new System.Drawing.Size(60, 26);
            this.m_Pitch.TabIndex = 0;
            this.m_Pitch.Text = "359.99";
            this.m_Pitch.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_Pitch.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_Pitch.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_Pitch.UserModified = false;
            this.m_Pitch.Valid = true;
            this.m_Pitch.Value = 359.99;
            this.m_Pitch.WordWrap = false;
            // 
            // m_Name
            // 
            this.m_Name.BackColor = System.Drawing.Color.Black;
            this.m_Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Name.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_Name.Location = new System.Drawing.Point(0, 0);
            this.m_Name.Margin = new System.Windows.Forms.Padding(0);
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 26);
            this.m_Name.TabIndex = 1;
            this.m_Name.Text = "abcdefghijklmnop";
            this.m_Name.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_Roll
            // 
            this.m_Roll.AllowNegative = true;
            this.m_Roll.BackColor = System.Drawing.Color.Black;
            this.m_Roll.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Roll.DecimalPlaces = ((uint)(2u));
            this.m_Roll.FireUACChangeEventOnUpdate = false;
            this.m_Roll.Font = new System.Drawing.Font("Arial", 12F);
            this.m_Roll.ForeColor = System.Drawing.Color.LightBlue;
            this.m_Roll.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_Roll.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Roll.HighlightOnUserModify = true;
            this.m_Roll.Increment = 1;
            this.m_Roll.InvalidValue = "";
            this.m_Roll.Location = new System.Drawing.Point(220, 2);
            this.m_Roll.Margin = new System.Windows.Forms.Padding(5);
            this.m_Roll.MaxValue = 1.7976931348623157E+308;
            this.m_Roll.MinValue = -1.7976931348623157E+308;
            this.m_Roll.Name = "m_Roll";
            this.m_Roll.Size = new System.Drawing.Size(60, 26);
            this.m_Roll.TabIndex = 0;
            this.m_Roll.Text = "359.99";
            this.m_Roll.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_Roll.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_Roll.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_Roll.UserModified = false;
            this.m_Roll.Valid = true;
            this.m_Roll.Value = 359.99;
            this.m_Roll.WordWrap = false;
            // 
            // m_Heading
            // 
            this.m_Heading.AllowNegative = true;
            this.m_Heading.BackColor = System.Drawing.Color.Black;
            this.m_Heading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Heading.DecimalPlaces = ((uint)(2u));
            this.m_Heading.FireUACChangeEventOnUpdate = false;
            this.m_Heading.Font = new System.Drawing.Font("Arial", 12F);
            this.m_Heading.ForeColor = System.Drawing.Color.LightBlue;
            this.m_Heading.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_Heading.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Heading.HighlightOnUserModify = true;
            this.m_Heading.Increment = 1;
            this.m_Heading.InvalidValue = "";
            this.m_Heading.Location = new System.Drawing.Point(290, 2);
            this.m_Heading.Margin = new System.Windows.Forms.Padding(5);
            this.m_Heading.MaxValue = 1.7976931348623157E+308;
            this.m_Heading.MinValue = -1.7976931348623157E+308;
            this.m_Heading.Name = "m_Heading";
            this.m_Heading.Size = new System.Drawing.Size(60, 26);
            this.m_Heading.TabIndex = 0;
            this.m_Heading.Text = "359.99";
            this.m_Heading.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_Heading.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_Heading.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_Heading.UserModified = false;
            this.m_Heading.Valid = true;
            this.m_Heading.Value = 359.99;
            this.m_Heading.WordWrap = false;
            // 
            // NameValueUserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_Name);
            this.Controls.Add(this.m_Heading);
            this.Controls.Add(this.m_Roll);
            this.Controls.Add(this.m_Pitch);
            this.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.Name = "NameValueUserControl";
            this.Size = new System.Drawing.Size(350, 28);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Ixmebex.UIControls.NumericBox m_Pitch;
        private Ixmebex.UIControls.StandardLabel m_Name;
        private Ixmebex.UIControls.NumericBox m_Roll;
        private Ixmebex.UIControls.NumericBox m_Heading;
    }
}
