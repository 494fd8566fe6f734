using Ixmebex.UI.Controls.Simple;

namespace Ixmebex.UIControls
{
    partial class SoundSpeedCalculatorTool
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.standardLabel10 = new StandardLabel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_FormulaCombo = new ProteusCombo();
            this.m_DepthUnitLabel = new StandardLabel();
            this.standardLabel9 = new StandardLabel();
            this.m_DepthTextBox = new NumericBox();
            this.m_TemperatureUnitLabel = new StandardLabel();
            this.standardLabel7 = new StandardLabel();
            this.m_TemperatureTextBox = new NumericBox();
            this.m_SalinityUnitLabel = new StandardLabel();
            this.standardLabel2 = new StandardLabel();
            this.m_SalinityTextBox = new NumericBox();
            this.m_ApplyButton = new StandardButton();
            this.m_CancelButton = new StandardButton();
            this.m_CalculateButton = new StandardButton();
            this.m_SoundSpeed = new SpeedBox();
            this.standardLabel1 = new StandardLabel();
            this.SuspendLayout();
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(33, 27);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(53, 15);
            this.standardLabel10.TabIndex = 84;
            this.standardLabel10.Text = "Formula";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(97, 22);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(219, 28);
            this.elementHost1.TabIndex = 83;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_FormulaCombo;
            // 
            // m_DepthUnitLabel
            // 
            this.m_DepthUnitLabel.AutoSize = true;
            this.m_DepthUnitLabel.BackColor = System.Drawing.Color.Black;
            this.m_DepthUnitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_DepthUnitLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_DepthUnitLabel.Location = new System.Drawing.Point(165, 100);
            this.m_DepthUnitLabel.Name = "m_DepthUnitLabel";
            this.m_DepthUnitLabel.Size = new System.Drawing.Size(118, 15);
            this.m_DepthUnitLabel.TabIndex = 82;
            this.m_DepthUnitLabel.Text = "m     (0m - 10197 m)";
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(46, 100);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(40, 15);
            this.standardLabel9.TabIndex = 81;
            this.standardLabel9.Text = "Depth";
            // 
            // m_DepthTextBox
            // 
            this.m_DepthTextBox.AllowNegative = true;
            this.m_DepthTextBox.BackColor = System.Drawing.Color.Black;
            this.m_DepthTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_DepthTextBox.DecimalPlaces = 0u;
            this.m_DepthTextBox.FireUACChangeEventOnUpdate = false;
            this.m_DepthTextBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_DepthTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_DepthTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_DepthTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DepthTextBox.HighlightOnUserModify = true;
            this.m_DepthTextBox.Increment = 1D;
            this.m_DepthTextBox.InvalidValue = "";
            this.m_DepthTextBox.Location = new System.Drawing.Point(97, 96);
            this.m_DepthTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_DepthTextBox.MaxValue = double.MaxValue;
            this.m_DepthTextBox.MinValue = double.MinValue;
            this.m_DepthTextBox.Name = "m_DepthTextBox";
            this.m_DepthTextBox.Size = new System.Drawing.Size(60, 26);
            this.m_DepthTextBox.TabIndex = 80;
            this.m_DepthTextBox.Text = "1450";
            this.m_DepthTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_DepthTextBox.UnitType = UnitType.None;
            this.m_DepthTextBox.UnitValue = UnitValue.None;
            this.m_DepthTextBox.UserModified = false;
            this.m_DepthTextBox.Valid = true;
            this.m_DepthTextBox.Value = 1450D;
            this.m_DepthTextBox.WordWrap = false;
            this.m_DepthTextBox.TextChanged += new System.EventHandler(this.m_DepthTextBox_TextChanged);
            // 
            // m_TemperatureUnitLabel
            // 
            this.m_TemperatureUnitLabel.AutoSize = true;
            this.m_TemperatureUnitLabel.BackColor = System.Drawing.Color.Black;
            this.m_TemperatureUnitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TemperatureUnitLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TemperatureUnitLabel.Location = new System.Drawing.Point(165, 135);
            this.m_TemperatureUnitLabel.Name = "m_TemperatureUnitLabel";
            this.m_TemperatureUnitLabel.Size = new System.Drawing.Size(106, 15);
            this.m_TemperatureUnitLabel.TabIndex = 79;
            this.m_TemperatureUnitLabel.Text = "°C     (0 °C - 40 °C)";
            // 
            // standardLabel7
            // 
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(8, 135);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(78, 15);
            this.standardLabel7.TabIndex = 78;
            this.standardLabel7.Text = "Temperature";
            this.standardLabel7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_TemperatureTextBox
            // 
            this.m_TemperatureTextBox.AllowNegative = true;
            this.m_TemperatureTextBox.BackColor = System.Drawing.Color.Black;
            this.m_TemperatureTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TemperatureTextBox.DecimalPlaces = 0u;
            this.m_TemperatureTextBox.FireUACChangeEventOnUpdate = false;
            this.m_TemperatureTextBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_TemperatureTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TemperatureTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_TemperatureTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TemperatureTextBox.HighlightOnUserModify = true;
            this.m_TemperatureTextBox.Increment = 1D;
            this.m_TemperatureTextBox.InvalidValue = "";
            this.m_TemperatureTextBox.Location = new System.Drawing.Point(97, 131);
            this.m_TemperatureTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_TemperatureTextBox.MaxValue = double.MaxValue;
            this.m_TemperatureTextBox.MinValue = double.MinValue;
            this.m_TemperatureTextBox.Name = "m_TemperatureTextBox";
            this.m_TemperatureTextBox.Size = new System.Drawing.Size(60, 26);
            this.m_TemperatureTextBox.TabIndex = 77;
            this.m_TemperatureTextBox.Text = "4";
            this.m_TemperatureTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TemperatureTextBox.UnitType = UnitType.None;
            this.m_TemperatureTextBox.UnitValue = UnitValue.None;
            this.m_TemperatureTextBox.UserModified = false;
            this.m_TemperatureTextBox.Valid = true;
            this.m_TemperatureTextBox.Value = 4D;
            this.m_TemperatureTextBox.WordWrap = false;
            this.m_TemperatureTextBox.TextChanged += new System.EventHandler(this.m_TemperatureTextBox_TextChanged);
            // 
            // m_SalinityUnitLabel
            // 
            this.m_SalinityUnitLabel.AutoSize = true;
            this.m_SalinityUnitLabel.BackColor = System.Drawing.Color.Black;
            this.m_SalinityUnitLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SalinityUnitLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SalinityUnitLabel.Location = new System.Drawing.Point(165, 65);
            this.m_SalinityUnitLabel.Name = "m_SalinityUnitLabel";
            this.m_SalinityUnitLabel.Size = new System.Drawing.Size(109, 15);
            this.m_SalinityUnitLabel.TabIndex = 76;
            this.m_SalinityUnitLabel.Text = "ppt   (0 ppt - 40ppt)";
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(40, 65);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(46, 15);
            this.standardLabel2.TabIndex = 75;
            this.standardLabel2.Text = "Salinity";
            this.standardLabel2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_SalinityTextBox
            // 
            this.m_SalinityTextBox.AllowNegative = true;
            this.m_SalinityTextBox.BackColor = System.Drawing.Color.Black;
            this.m_SalinityTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_SalinityTextBox.DecimalPlaces = 0u;
            this.m_SalinityTextBox.FireUACChangeEventOnUpdate = false;
            this.m_SalinityTextBox.Font = new System.Drawing.Font("Arial", 12F);
            this.m_SalinityTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_SalinityTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_SalinityTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SalinityTextBox.HighlightOnUserModify = true;
            this.m_SalinityTextBox.Increment = 1D;
            this.m_SalinityTextBox.InvalidValue = "";
            this.m_SalinityTextBox.Location = new System.Drawing.Point(97, 61);
            this.m_SalinityTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SalinityTextBox.MaxValue = double.MaxValue;
            this.m_SalinityTextBox.MinValue = double.MinValue;
            this.m_SalinityTextBox.Name = "m_SalinityTextBox";
            this.m_SalinityTextBox.Size = new System.Drawing.Size(60, 26);
            this.m_SalinityTextBox.TabIndex = 74;
            this.m_SalinityTextBox.Text = "35";
            this.m_SalinityTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_SalinityTextBox.UnitType = UnitType.None;
            this.m_SalinityTextBox.UnitValue = UnitValue.None;
            this.m_SalinityTextBox.UserModified = false;
            this.m_SalinityTextBox.Valid = true;
            this.m_SalinityTextBox.Value = 35D;
            this.m_SalinityTextBox.WordWrap = false;
            this.m_SalinityTextBox.TextChanged += new System.EventHandler(this.m_SalinityTextBox_TextChanged);
            // 
            // m_ApplyButton
            // 
            this.m_ApplyButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_ApplyButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ApplyButton.BorderWidth = 2;
            this.m_ApplyButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ApplyButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_ApplyButton.Checked = false;
            this.m_ApplyButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ApplyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ApplyButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ApplyButton.HideImageWhenDisabled = true;
            this.m_ApplyButton.HorizontalImageOverlapWithText = 0;
            this.m_ApplyButton.Image = null;
            this.m_ApplyButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplyButton.InsideBorderMargin = 2;
            this.m_ApplyButton.Label = "Apply";
            this.m_ApplyButton.Location = new System.Drawing.Point(253, 221);
            this.m_ApplyButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ApplyButton.Name = "m_ApplyButton";
            this.m_ApplyButton.OrangeLook = false;
            this.m_ApplyButton.PressShift = 2;
            this.m_ApplyButton.Size = new System.Drawing.Size(80, 60);
            this.m_ApplyButton.TabIndex = 85;
            this.m_ApplyButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ApplyButton.Toggle = false;
            this.m_ApplyButton.UseButtonPressedBorderColour = true;
            this.m_ApplyButton.VerticalTextShift = 0;
            this.m_ApplyButton.Click += new StandardButton.StandardButtonDelegate(this.m_ApplyButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = false;
            this.m_CancelButton.HorizontalImageOverlapWithText = 0;
            this.m_CancelButton.Image = null;
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point(335, 221);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.OrangeLook = false;
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 86;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
            // 
            // m_CalculateButton
            // 
            this.m_CalculateButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CalculateButton.BorderWidth = 2;
            this.m_CalculateButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CalculateButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_CalculateButton.Checked = false;
            this.m_CalculateButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CalculateButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CalculateButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CalculateButton.HideImageWhenDisabled = false;
            this.m_CalculateButton.HorizontalImageOverlapWithText = 0;
            this.m_CalculateButton.Image = null;
            this.m_CalculateButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CalculateButton.InsideBorderMargin = 2;
            this.m_CalculateButton.Label = "Calculate";
            this.m_CalculateButton.Location = new System.Drawing.Point(311, 82);
            this.m_CalculateButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CalculateButton.Name = "m_CalculateButton";
            this.m_CalculateButton.OrangeLook = false;
            this.m_CalculateButton.PressShift = 2;
            this.m_CalculateButton.Size = new System.Drawing.Size(89, 59);
            this.m_CalculateButton.TabIndex = 87;
            this.m_CalculateButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CalculateButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CalculateButton.Toggle = false;
            this.m_CalculateButton.UseButtonPressedBorderColour = true;
            this.m_CalculateButton.VerticalTextShift = 0;
            this.m_CalculateButton.Click += new StandardButton.StandardButtonDelegate(this.m_CalculateButton_Click);
            // 
            // m_SoundSpeed
            // 
            this.m_SoundSpeed.AutoSize = true;
            this.m_SoundSpeed.BackColor = System.Drawing.Color.Black;
            this.m_SoundSpeed.DecimalPlaces = 1u;
            this.m_SoundSpeed.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SoundSpeed.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_SoundSpeed.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SoundSpeed.HighlightOnUserModify = true;
            this.m_SoundSpeed.Location = new System.Drawing.Point(39, 179);
            this.m_SoundSpeed.Margin = new System.Windows.Forms.Padding(5);
            this.m_SoundSpeed.MaxValue = 1600D;
            this.m_SoundSpeed.MinValue = 0D;
            this.m_SoundSpeed.Name = "m_SoundSpeed";
            this.m_SoundSpeed.ReadOnly = true;
            this.m_SoundSpeed.Size = new System.Drawing.Size(157, 28);
            this.m_SoundSpeed.Speed = 1466D;
            this.m_SoundSpeed.SpeedLabel = "Speed";
            this.m_SoundSpeed.TabIndex = 88;
            this.m_SoundSpeed.UserModified = false;
            this.m_SoundSpeed.Valid = true;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(6, 185);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(43, 15);
            this.standardLabel1.TabIndex = 89;
            this.standardLabel1.Text = "Sound";
            // 
            // SoundSpeedCalculatorTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(425, 291);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_SoundSpeed);
            this.Controls.Add(this.m_CalculateButton);
            this.Controls.Add(this.m_ApplyButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.standardLabel10);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.m_DepthUnitLabel);
            this.Controls.Add(this.standardLabel9);
            this.Controls.Add(this.m_DepthTextBox);
            this.Controls.Add(this.m_TemperatureUnitLabel);
            this.Controls.Add(this.standardLabel7);
            this.Controls.Add(this.m_TemperatureTextBox);
            this.Controls.Add(this.m_SalinityUnitLabel);
            this.Controls.Add(this.standardLabel2);
            this.Controls.Add(this.m_SalinityTextBox);
            this.Name = "SoundSpeedCalculatorTool";
            this.Text = "Sound Speed Calculator";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SoundSpeedCalculatorTool_FormClosing);
            this.Load += new System.EventHandler(this.SoundSpeedCalculatorTool_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private StandardLabel standardLabel10;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private ProteusCombo m_FormulaCombo;
        private StandardLabel m_DepthUnitLabel;
        private StandardLabel standardLabel9;
        private NumericBox m_DepthTextBox;
        private StandardLabel m_TemperatureUnitLabel;
        private StandardLabel standardLabel7;
        private NumericBox m_TemperatureTextBox;
        private StandardLabel m_SalinityUnitLabel;
        private StandardLabel standardLabel2;
        private NumericBox m_SalinityTextBox;
        private StandardButton m_ApplyButton;
        private StandardButton m_CancelButton;
        private StandardButton m_CalculateButton;
        private SpeedBox m_SoundSpeed;
        private StandardLabel standardLabel1;
    }
}
