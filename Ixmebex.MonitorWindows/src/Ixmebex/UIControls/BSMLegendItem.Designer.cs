using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    partial class BSMLegendItem
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The text displayed by this item.
        /// </summary>
        private System.Windows.Forms.Label m_Label;

        /// <summary>
        /// The colour swatch.
        /// </summary>
        private System.Windows.Forms.PictureBox m_Swatch;

        /// <summary>
        /// Gets the label.
        /// </summary>
        public System.Windows.Forms.Label Label
        {
            get { return m_Label; }
        }

        /// <summary>
        /// Gets the colour swatch.
        /// </summary>
        public System.Windows.Forms.PictureBox Swatch
        {
            get { return m_Swatch; }
        }

        /// <summary>
        /// Gets the UID of the reference frame corresponding to the item.
        /// </summary>
        public ReferenceFrameUID UID
        {
            get { return m_UID; }
            set { m_UID = value; }
        }

        private ReferenceFrameUID m_UID;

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
            this.m_Label = new System.Windows.Forms.Label();
            this.m_Swatch = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_Swatch)).BeginInit();
            this.SuspendLayout();
            // 
            // label
            // 
            this.m_Label.AutoSize = true;
            this.m_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Label.Location = new System.Drawing.Point(21, 3);
            this.m_Label.Margin = new System.Windows.Forms.Padding(0);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(41, 18);
            this.m_Label.TabIndex = 0;
            this.m_Label.Text = "BSM";
            // 
            // swatch
            // 
            this.m_Swatch.BackColor = System.Drawing.SystemColors.Highlight;
            this.m_Swatch.Location = new System.Drawing.Point(4, 6);
            this.m_Swatch.Margin = new System.Windows.Forms.Padding(0);
            this.m_Swatch.Name = "m_Swatch";
            this.m_Swatch.Size = new System.Drawing.Size(11, 10);
            this.m_Swatch.TabIndex = 1;
            this.m_Swatch.TabStop = false;
            // 
            // BSMLegendItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_Swatch);
            this.Controls.Add(this.m_Label);
            this.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this.Name = "BSMLegendItem";
            this.Size = new System.Drawing.Size(250, 24);
            ((System.ComponentModel.ISupportInitialize)(this.m_Swatch)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
