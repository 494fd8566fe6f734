using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UI.Controls;

namespace Ixmebex.UIControls
{
    partial class OutputTelegramCell
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputTelegramCell));
            this.IndexLabel = new StandardLabel();
            this.FrameLabel = new StandardLabel();
            this.EnableCheckBox = new StandardCheckBox();
            this.OrientationLabel = new StandardLabel();
            this.SourceLabel = new StandardLabel();
            this.MobilityStatusLabel = new StandardLabel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.MobilityStatusComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.IndexComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.OrientationComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.SourceComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.FrameOfReferenceComboBox = new Ixmebex.UIControls.OutputTelegramFrameOfReferenceComboBox();
            this.SuspendLayout();
            // 
            // IndexLabel
            // 
            this.IndexLabel.AutoSize = true;
            this.IndexLabel.BackColor = System.Drawing.Color.Black;
            this.IndexLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.IndexLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.IndexLabel.Location = new System.Drawing.Point(237, 12);
            this.IndexLabel.Name = "IndexLabel";
            this.IndexLabel.Size = new System.Drawing.Size(33, 13);
            this.IndexLabel.TabIndex = 8;
            this.IndexLabel.Text = "Index";
            // 
            // FrameLabel
            // 
            this.FrameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.FrameLabel.AutoSize = true;
            this.FrameLabel.BackColor = System.Drawing.Color.Black;
            this.FrameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.FrameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.FrameLabel.Location = new System.Drawing.Point(4, 36);
            this.FrameLabel.Name = "FrameLabel";
            this.FrameLabel.Size = new System.Drawing.Size(99, 13);
            this.FrameLabel.TabIndex = 8;
            this.FrameLabel.Text = "Frame of Reference";
            // 
            // EnableCheckBox
            // 
            this.EnableCheckBox.AutoSize = true;
            this.EnableCheckBox.BackColor = System.Drawing.Color.Black;
            this.EnableCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.EnableCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.EnableCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.EnableCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.EnableCheckBox.HighlightOnUserModify = true;
            this.EnableCheckBox.Location = new System.Drawing.Point(7, 8);
            this.EnableCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.EnableCheckBox.Name = "EnableCheckBox";
            this.EnableCheckBox.Size = new System.Drawing.Size(50, 20);
            this.EnableCheckBox.TabIndex = 9;
            this.EnableCheckBox.Text = "OFF";
            this.EnableCheckBox.UserModified = false;
            this.EnableCheckBox.UseVisualStyleBackColor = true;
            this.EnableCheckBox.CheckedChanged += new System.EventHandler(this.EnableCheckBox_CheckedChanged);
            // 
            // OrientationLabel
            // 
            this.OrientationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.OrientationLabel.AutoSize = true;
            this.OrientationLabel.BackColor = System.Drawing.Color.Black;
            this.OrientationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.OrientationLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.OrientationLabel.Location = new System.Drawing.Point(136, 36);
            this.OrientationLabel.Name = "OrientationLabel";
            this.OrientationLabel.Size = new System.Drawing.Size(58, 13);
            this.OrientationLabel.TabIndex = 8;
            this.OrientationLabel.Text = "Orientation";
            // 
            // SourceLabel
            // 
            this.SourceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SourceLabel.AutoSize = true;
            this.SourceLabel.BackColor = System.Drawing.Color.Black;
            this.SourceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.SourceLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.SourceLabel.Location = new System.Drawing.Point(236, 36);
            this.SourceLabel.Name = "SourceLabel";
            this.SourceLabel.Size = new System.Drawing.Size(40, 13);
            this.SourceLabel.TabIndex = 8;
            this.SourceLabel.Text = "Source";
            // 
            // MobilityStatusLabel
            // 
            this.MobilityStatusLabel.AutoSize = true;
            this.MobilityStatusLabel.BackColor = System.Drawing.Color.Black;
            this.MobilityStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.MobilityStatusLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.MobilityStatusLabel.Location = new System.Drawing.Point(99, 12);
            this.MobilityStatusLabel.Name = "MobilityStatusLabel";
            this.MobilityStatusLabel.Size = new System.Drawing.Size(42, 13);
            this.MobilityStatusLabel.TabIndex = 8;
            this.MobilityStatusLabel.Text = "Mobility";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(143, 6);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(95, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.MobilityStatusComboBox;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(272, 6);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(71, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.IndexComboBox;
            // 
            // elementHost3
            // 
            this.elementHost3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.elementHost3.Location = new System.Drawing.Point(133, 52);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(98, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.OrientationComboBox;
            // 
            // elementHost4
            // 
            this.elementHost4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.elementHost4.Location = new System.Drawing.Point(237, 52);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(106, 26);
            this.elementHost4.TabIndex = 53;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.SourceComboBox;
            // 
            // FrameOfReferenceComboBox
            // 
            this.FrameOfReferenceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.FrameOfReferenceComboBox.BackColor = System.Drawing.Color.Black;
            this.FrameOfReferenceComboBox.ExcludedReferenceFrameUID = null;
            this.FrameOfReferenceComboBox.FrameOfReferenceTypeFilter = ((System.Collections.Generic.List<System.Type>)(resources.GetObject("FrameOfReferenceComboBox.FrameOfReferenceTypeFilter")));
            this.FrameOfReferenceComboBox.Location = new System.Drawing.Point(4, 52);
            this.FrameOfReferenceComboBox.Name = "FrameOfReferenceComboBox";
            this.FrameOfReferenceComboBox.SelectedFrameOfReference = null;
            this.FrameOfReferenceComboBox.Size = new System.Drawing.Size(124, 26);
            this.FrameOfReferenceComboBox.TabIndex = 10;
            // 
            // OutputTelegramCell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.elementHost2);
            this.Controls.Add(this.elementHost4);
            this.Controls.Add(this.elementHost3);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.FrameOfReferenceComboBox);
            this.Controls.Add(this.EnableCheckBox);
            this.Controls.Add(this.FrameLabel);
            this.Controls.Add(this.OrientationLabel);
            this.Controls.Add(this.SourceLabel);
            this.Controls.Add(this.MobilityStatusLabel);
            this.Controls.Add(this.IndexLabel);
            this.Name = "OutputTelegramCell";
            this.Size = new System.Drawing.Size(350, 80);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        
        public StandardLabel IndexLabel;
        public StandardLabel FrameLabel;
        public StandardCheckBox EnableCheckBox;
        public OutputTelegramFrameOfReferenceComboBox FrameOfReferenceComboBox;
        public StandardLabel OrientationLabel;
        public StandardLabel SourceLabel;
        public StandardLabel MobilityStatusLabel;
        public System.Windows.Forms.Integration.ElementHost elementHost1;
        public Ixmebex.UI.Controls.Simple.ProteusCombo MobilityStatusComboBox;
        public System.Windows.Forms.Integration.ElementHost elementHost2;
        public Ixmebex.UI.Controls.Simple.ProteusCombo IndexComboBox;
        public System.Windows.Forms.Integration.ElementHost elementHost3;
        public Ixmebex.UI.Controls.Simple.ProteusCombo OrientationComboBox;
        public System.Windows.Forms.Integration.ElementHost elementHost4;
        public Ixmebex.UI.Controls.Simple.ProteusCombo SourceComboBox;

    }
}
