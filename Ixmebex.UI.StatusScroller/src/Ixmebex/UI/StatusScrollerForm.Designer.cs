namespace Ixmebex.UI
{
    partial class StatusScrollerForm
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
            this.components = new System.ComponentModel.Container();
            this.m_statusScrollerCanvas = new Ixmebex.UI.StatusScrollerCanvas();
            this.SuspendLayout();
            // 
            // m_statusScrollerCanvas
            // 
            this.m_statusScrollerCanvas.BackColor = System.Drawing.Color.Black;
            this.m_statusScrollerCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_statusScrollerCanvas.Location = new System.Drawing.Point(0, 0);
            this.m_statusScrollerCanvas.Name = "m_statusScrollerCanvas";
            this.m_statusScrollerCanvas.Size = new System.Drawing.Size(359, 732);
            this.m_statusScrollerCanvas.TabIndex = 0;
            // 
            // StatusScrollerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(359, 732);
            this.Controls.Add(this.m_statusScrollerCanvas);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StatusScrollerForm";
            this.Text = "Group Reply Status";
            this.ResumeLayout(false);

        }

        #endregion

        private Ixmebex.UI.StatusScrollerCanvas m_statusScrollerCanvas;
    }
}
