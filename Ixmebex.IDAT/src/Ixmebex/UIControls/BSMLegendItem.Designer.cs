namespace Ixmebex.UIControls
{
    partial class BSMLegendItem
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
            m_Swatch = new System.Windows.Forms.PictureBox();
            m_CheckBox = new StandardCheckBox();
            ((System.ComponentModel.ISupportInitialize)m_Swatch).BeginInit();
            SuspendLayout();
            // 
            // mSwatch
            // 
            m_Swatch.BackColor = System.Drawing.SystemColors.Highlight;
            m_Swatch.Location = new System.Drawing.Point(0, 0);
            m_Swatch.Margin = new System.Windows.Forms.Padding(0);
            m_Swatch.Name = "m_Swatch";
            m_Swatch.Size = new System.Drawing.Size(20, 20);
            m_Swatch.TabIndex = 1;
            m_Swatch.TabStop = false;
            // 
            // mCheckBox
            // 
            m_CheckBox.AutoSize = true;
            m_CheckBox.BackColor = System.Drawing.Color.Black;
            m_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            m_CheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            m_CheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            m_CheckBox.HighlightForeColor = System.Drawing.Color.Black;
            m_CheckBox.HighlightOnUserModify = true;
            m_CheckBox.Location = new System.Drawing.Point(16, 0);
            m_CheckBox.Margin = new System.Windows.Forms.Padding(5);
            m_CheckBox.Name = "m_CheckBox";
            m_CheckBox.Size = new System.Drawing.Size(52, 20);
            m_CheckBox.TabIndex = 2;
            m_CheckBox.Text = "BSM";
            m_CheckBox.UserModified = false;
            m_CheckBox.UseVisualStyleBackColor = false;
            // 
            // BSMLegendItem
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_CheckBox);
            Controls.Add(m_Swatch);
            Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            Name = "BSMLegendItem";
            Size = new System.Drawing.Size(290, 27);
            ((System.ComponentModel.ISupportInitialize)m_Swatch).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox m_Swatch;
        private StandardCheckBox m_CheckBox;
    }
}
