using Ixmebex.UIControls;
namespace Ixmebex.UIPropertyControls
{
    partial class DoubleWatchCirclePropertyMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private RangeBox m_WatchCircleRadiusRangeBox;
        private StandardGroupBox standardGroupBox2;
        private StandardCheckBox m_WatchCircleEnabledCheckBox;
        private StandardLabel standardLabel2;
        private StandardLabel standardLabel1;
        private StandardLabel standardLabel4;
        private RangeBox m_HysteresisRangeBox;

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
            this.m_WatchCircleRadiusRangeBox = new Ixmebex.UIControls.RangeBox();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_WatchCircleWarningRadiusRangeBox = new Ixmebex.UIControls.RangeBox();
            this.m_WatchCircleWarningEnabledCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.m_WatchCircleEnabledCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_HysteresisRangeBox = new Ixmebex.UIControls.RangeBox();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_MonitoredObjectComboBoxHost = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_EntersLeavesComboBoxHost = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardGroupBox2.SuspendLayout();
            this.standardGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_WatchCircleRadiusRangeBox
            // 
            this.m_WatchCircleRadiusRangeBox.AutoSize = true;
            this.m_WatchCircleRadiusRangeBox.BackColor = System.Drawing.Color.Black;
            this.m_WatchCircleRadiusRangeBox.DecimalPlaces = ((uint)(1u));
            this.m_WatchCircleRadiusRangeBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_WatchCircleRadiusRangeBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_WatchCircleRadiusRangeBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_WatchCircleRadiusRangeBox.HighlightOnUserModify = true;
            this.m_WatchCircleRadiusRangeBox.Location = new System.Drawing.Point(48, 37);
            this.m_WatchCircleRadiusRangeBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_WatchCircleRadiusRangeBox.Name = "m_WatchCircleRadiusRangeBox";
            this.m_WatchCircleRadiusRangeBox.Range = double.NaN;
            this.m_WatchCircleRadiusRangeBox.RangeLabel = "Alarm";
            this.m_WatchCircleRadiusRangeBox.ReadOnly = false;
            this.m_WatchCircleRadiusRangeBox.Size = new System.Drawing.Size(164, 26);
            this.m_WatchCircleRadiusRangeBox.TabIndex = 1;
            this.m_WatchCircleRadiusRangeBox.UserModified = false;
            this.m_WatchCircleRadiusRangeBox.Valid = false;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.elementHost1);
            this.standardGroupBox2.Controls.Add(this.elementHost3);
            this.standardGroupBox2.Controls.Add(this.standardGroupBox1);
            this.standardGroupBox2.Controls.Add(this.standardLabel4);
            this.standardGroupBox2.Controls.Add(this.m_WatchCircleEnabledCheckBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel2);
            this.standardGroupBox2.Controls.Add(this.m_HysteresisRangeBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel1);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(3, 3);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(413, 258);
            this.standardGroupBox2.TabIndex = 4;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Alarm Condition";
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_WatchCircleWarningRadiusRangeBox);
            this.standardGroupBox1.Controls.Add(this.m_WatchCircleWarningEnabledCheckBox);
            this.standardGroupBox1.Controls.Add(this.m_WatchCircleRadiusRangeBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(14, 118);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(382, 118);
            this.standardGroupBox1.TabIndex = 5;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Watch Circle Radiuses";
            // 
            // m_WatchCircleWarningRadiusRangeBox
            // 
            this.m_WatchCircleWarningRadiusRangeBox.AutoSize = true;
            this.m_WatchCircleWarningRadiusRangeBox.BackColor = System.Drawing.Color.Black;
            this.m_WatchCircleWarningRadiusRangeBox.DecimalPlaces = ((uint)(1u));
            this.m_WatchCircleWarningRadiusRangeBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_WatchCircleWarningRadiusRangeBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_WatchCircleWarningRadiusRangeBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_WatchCircleWarningRadiusRangeBox.HighlightOnUserModify = true;
            this.m_WatchCircleWarningRadiusRangeBox.Location = new System.Drawing.Point(48, 75);
            this.m_WatchCircleWarningRadiusRangeBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_WatchCircleWarningRadiusRangeBox.Name = "m_WatchCircleWarningRadiusRangeBox";
            this.m_WatchCircleWarningRadiusRangeBox.Range = double.NaN;
            this.m_WatchCircleWarningRadiusRangeBox.RangeLabel = "Warning";
            this.m_WatchCircleWarningRadiusRangeBox.ReadOnly = false;
            this.m_WatchCircleWarningRadiusRangeBox.Size = new System.Drawing.Size(164, 26);
            this.m_WatchCircleWarningRadiusRangeBox.TabIndex = 7;
            this.m_WatchCircleWarningRadiusRangeBox.UserModified = false;
            this.m_WatchCircleWarningRadiusRangeBox.Valid = false;
            // 
            // m_WatchCircleWarningEnabledCheckBox
            // 
            this.m_WatchCircleWarningEnabledCheckBox.AutoSize = true;
            this.m_WatchCircleWarningEnabledCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_WatchCircleWarningEnabledCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_WatchCircleWarningEnabledCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_WatchCircleWarningEnabledCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_WatchCircleWarningEnabledCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_WatchCircleWarningEnabledCheckBox.HighlightOnUserModify = true;
            this.m_WatchCircleWarningEnabledCheckBox.Location = new System.Drawing.Point(212, 79);
            this.m_WatchCircleWarningEnabledCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_WatchCircleWarningEnabledCheckBox.Name = "m_WatchCircleWarningEnabledCheckBox";
            this.m_WatchCircleWarningEnabledCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_WatchCircleWarningEnabledCheckBox.Size = new System.Drawing.Size(64, 20);
            this.m_WatchCircleWarningEnabledCheckBox.TabIndex = 5;
            this.m_WatchCircleWarningEnabledCheckBox.Text = "Enable";
            this.m_WatchCircleWarningEnabledCheckBox.UserModified = false;
            this.m_WatchCircleWarningEnabledCheckBox.UseVisualStyleBackColor = true;
            this.m_WatchCircleWarningEnabledCheckBox.Click += new System.EventHandler(this.m_WatchCircleWarningEnabledCheckBox_Click);
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(220, 33);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(63, 15);
            this.standardLabel4.TabIndex = 1;
            this.standardLabel4.Text = "Hysteresis";
            // 
            // m_WatchCircleEnabledCheckBox
            // 
            this.m_WatchCircleEnabledCheckBox.AutoSize = true;
            this.m_WatchCircleEnabledCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_WatchCircleEnabledCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_WatchCircleEnabledCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_WatchCircleEnabledCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_WatchCircleEnabledCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_WatchCircleEnabledCheckBox.HighlightOnUserModify = true;
            this.m_WatchCircleEnabledCheckBox.Location = new System.Drawing.Point(14, 28);
            this.m_WatchCircleEnabledCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_WatchCircleEnabledCheckBox.Name = "m_WatchCircleEnabledCheckBox";
            this.m_WatchCircleEnabledCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_WatchCircleEnabledCheckBox.Size = new System.Drawing.Size(64, 20);
            this.m_WatchCircleEnabledCheckBox.TabIndex = 0;
            this.m_WatchCircleEnabledCheckBox.Text = "Enable";
            this.m_WatchCircleEnabledCheckBox.UserModified = false;
            this.m_WatchCircleEnabledCheckBox.UseVisualStyleBackColor = true;
            this.m_WatchCircleEnabledCheckBox.CheckedChanged += new System.EventHandler(this.m_WatchCircleEnabledCheckBox_CheckedChanged);
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(346, 75);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(61, 15);
            this.standardLabel2.TabIndex = 1;
            this.standardLabel2.Text = "the Circle.";
            // 
            // m_HysteresisRangeBox
            // 
            this.m_HysteresisRangeBox.AutoSize = true;
            this.m_HysteresisRangeBox.BackColor = System.Drawing.Color.Black;
            this.m_HysteresisRangeBox.DecimalPlaces = ((uint)(1u));
            this.m_HysteresisRangeBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HysteresisRangeBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_HysteresisRangeBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_HysteresisRangeBox.HighlightOnUserModify = true;
            this.m_HysteresisRangeBox.Location = new System.Drawing.Point(234, 28);
            this.m_HysteresisRangeBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_HysteresisRangeBox.Name = "m_HysteresisRangeBox";
            this.m_HysteresisRangeBox.Range = 2D;
            this.m_HysteresisRangeBox.RangeLabel = "";
            this.m_HysteresisRangeBox.ReadOnly = false;
            this.m_HysteresisRangeBox.Size = new System.Drawing.Size(146, 26);
            this.m_HysteresisRangeBox.TabIndex = 2;
            this.m_HysteresisRangeBox.UserModified = false;
            this.m_HysteresisRangeBox.Valid = true;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(11, 75);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(107, 15);
            this.standardLabel1.TabIndex = 1;
            this.standardLabel1.Text = "Raise Alarm when";
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(117, 70);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(121, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_MonitoredObjectComboBoxHost;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(244, 70);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(101, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_EntersLeavesComboBoxHost;
            // 
            // DoubleWatchCirclePropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.standardGroupBox2);
            this.Name = "DoubleWatchCirclePropertyMain";
            this.Size = new System.Drawing.Size(423, 372);
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private StandardGroupBox standardGroupBox1;
        private RangeBox m_WatchCircleWarningRadiusRangeBox;
        private StandardCheckBox m_WatchCircleWarningEnabledCheckBox;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_MonitoredObjectComboBoxHost;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_EntersLeavesComboBoxHost;

    }
}
