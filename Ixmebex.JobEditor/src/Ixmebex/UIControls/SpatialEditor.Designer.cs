namespace Ixmebex.UIControls
{
    partial class SpatialEditor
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SpatialEditor
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "SpatialEditor";
            this.Size = new System.Drawing.Size(690, 654);
            this.Load += new System.EventHandler(this.SpatialEditor_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SpatialEditor_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SpatialEditor_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SpatialEditor_MouseDown);
            this.Resize += new System.EventHandler(this.SpatialEditor_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SpatialEditor_MouseUp);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
