namespace Ixmebex.UIPropertyControls
{
    public partial class VehicleReferencePointPropertyMain
    {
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
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_DistanceFromCRPBox = new Ixmebex.UIControls.XYZPositionBox();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox1.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_DistanceFromCRPBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(3, 78);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(230, 138);
            this.standardGroupBox1.TabIndex = 1;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Distance from Vehicle CRP";
            // 
            // m_DistanceFromCRPBox
            // 
            this.m_DistanceFromCRPBox.AutoSize = true;
            this.m_DistanceFromCRPBox.BackColor = System.Drawing.Color.Black;
            this.m_DistanceFromCRPBox.DecimalPlaces = ((uint)(2u));
            this.m_DistanceFromCRPBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DistanceFromCRPBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_DistanceFromCRPBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DistanceFromCRPBox.HighlightOnUserModify = true;
            this.m_DistanceFromCRPBox.Location = new System.Drawing.Point(13, 22);
            this.m_DistanceFromCRPBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_DistanceFromCRPBox.Name = "m_DistanceFromCRPBox";
            this.m_DistanceFromCRPBox.ReadOnly = false;
            this.m_DistanceFromCRPBox.Size = new System.Drawing.Size(196, 98);
            this.m_DistanceFromCRPBox.TabIndex = 0;
            this.m_DistanceFromCRPBox.UserModified = false;
            this.m_DistanceFromCRPBox.Valid = false;
            this.m_DistanceFromCRPBox.X = double.NaN;
            this.m_DistanceFromCRPBox.XLabel = "Starboard";
            this.m_DistanceFromCRPBox.XReadOnly = false;
            this.m_DistanceFromCRPBox.XValid = false;
            this.m_DistanceFromCRPBox.Y = double.NaN;
            this.m_DistanceFromCRPBox.YLabel = "Forward";
            this.m_DistanceFromCRPBox.YReadOnly = false;
            this.m_DistanceFromCRPBox.YValid = false;
            this.m_DistanceFromCRPBox.Z = double.NaN;
            this.m_DistanceFromCRPBox.ZLabel = "Up";
            this.m_DistanceFromCRPBox.ZReadOnly = false;
            this.m_DistanceFromCRPBox.ZValid = false;
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(230, 60);
            this.m_GeneralGroupBox.TabIndex = 2;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(9, 26);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(41, 15);
            this.m_NameLabel.TabIndex = 3;
            this.m_NameLabel.Text = "Name";
            // 
            // m_Name
            // 
            this.m_Name.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_Name.BackColor = System.Drawing.Color.Black;
            this.m_Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Name.ForeColor = System.Drawing.Color.LightBlue;
            this.m_Name.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_Name.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Name.HighlightOnUserModify = true;
            this.m_Name.Location = new System.Drawing.Point(57, 20);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // VehicleReferencePointPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox1);
            this.Name = "VehicleReferencePointPropertyMain";
            this.Size = new System.Drawing.Size(430, 400);
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.XYZPositionBox m_DistanceFromCRPBox;
        protected Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        protected Ixmebex.UIControls.StandardLabel m_NameLabel;
        protected Ixmebex.UIControls.StandardTextBox m_Name;
    }
}
