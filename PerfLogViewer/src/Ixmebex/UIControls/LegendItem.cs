/*
 * A small legend row: a 16 by 16 colour swatch at the left edge with a label starting right after
 * it at x = 16.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class LegendItem : UserControl
    {
        /// <summary>
        /// Hands out the inner controls so the owner can set the text and swatch colour directly.
        /// </summary>
        public Label Label
        {
            get
            {
                return m_Label;
            }
        }
        public PictureBox Swatch
        {
            get
            {
                return m_Swatch;
            }
        }




        // Private data
        private IContainer components = null;
        private Label m_Label;
        private PictureBox m_Swatch;

        public LegendItem()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the child controls are disposed along
            // with the base control.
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
            m_Label = new System.Windows.Forms.Label();
            m_Swatch = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(m_Swatch)).BeginInit();
            this.SuspendLayout();
            // 
            // m_Label
            // 
            m_Label.AutoSize = true;
            m_Label.Location = new System.Drawing.Point(16, 0);
            m_Label.Margin = new System.Windows.Forms.Padding(0);
            m_Label.Name = "m_Label";
            m_Label.Size = new System.Drawing.Size(190, 13);
            m_Label.TabIndex = 0;
            m_Label.Text = "_SN_SystemManagerHostProcess.exe";
            // 
            // m_Swatch
            // 
            m_Swatch.BackColor = System.Drawing.SystemColors.Highlight;
            m_Swatch.Location = new System.Drawing.Point(0, 0);
            m_Swatch.Margin = new System.Windows.Forms.Padding(0);
            m_Swatch.Name = "m_Swatch";
            m_Swatch.Size = new System.Drawing.Size(16, 16);
            m_Swatch.TabIndex = 1;
            m_Swatch.TabStop = false;
            // 
            // LegendItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(m_Swatch);
            this.Controls.Add(m_Label);
            this.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this.Name = "LegendItem";
            this.Size = new System.Drawing.Size(250, 16);
            ((System.ComponentModel.ISupportInitialize)(m_Swatch)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
