namespace Ixmebex.UI
{
    partial class TestResourceMonitorForm
    {

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose ( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.GrowThreadsButton = new System.Windows.Forms.Button();
            this.GrowCPUButton = new System.Windows.Forms.Button();
            this.GrowMemoryButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // GrowThreadsButton
            // 
            this.GrowThreadsButton.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 100 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ) );
            this.GrowThreadsButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
            this.GrowThreadsButton.ForeColor = System.Drawing.Color.White;
            this.GrowThreadsButton.Location = new System.Drawing.Point( 12, 97 );
            this.GrowThreadsButton.Name = "GrowThreadsButton";
            this.GrowThreadsButton.Size = new System.Drawing.Size( 140, 79 );
            this.GrowThreadsButton.TabIndex = 4;
            this.GrowThreadsButton.Text = "Grow\r\nThreads";
            this.GrowThreadsButton.UseVisualStyleBackColor = false;
            this.GrowThreadsButton.Click += new System.EventHandler( this.GrowThreadsButton_Click );
            // 
            // GrowCPUButton
            // 
            this.GrowCPUButton.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 100 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ) );
            this.GrowCPUButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
            this.GrowCPUButton.ForeColor = System.Drawing.Color.White;
            this.GrowCPUButton.Location = new System.Drawing.Point( 158, 12 );
            this.GrowCPUButton.Name = "GrowCPUButton";
            this.GrowCPUButton.Size = new System.Drawing.Size( 140, 79 );
            this.GrowCPUButton.TabIndex = 3;
            this.GrowCPUButton.Text = "Grow\r\nCPU";
            this.GrowCPUButton.UseVisualStyleBackColor = false;
            this.GrowCPUButton.Click += new System.EventHandler( this.GrowCPUButton_Click );
            // 
            // GrowMemoryButton
            // 
            this.GrowMemoryButton.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 100 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ) );
            this.GrowMemoryButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
            this.GrowMemoryButton.ForeColor = System.Drawing.Color.White;
            this.GrowMemoryButton.Location = new System.Drawing.Point( 12, 12 );
            this.GrowMemoryButton.Name = "GrowMemoryButton";
            this.GrowMemoryButton.Size = new System.Drawing.Size( 140, 79 );
            this.GrowMemoryButton.TabIndex = 2;
            this.GrowMemoryButton.Text = "Grow\r\nMemory";
            this.GrowMemoryButton.UseVisualStyleBackColor = false;
            this.GrowMemoryButton.Click += new System.EventHandler( this.GrowMemoryButton_Click );
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.CloseButton.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 70 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ) );
            this.CloseButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
            this.CloseButton.ForeColor = System.Drawing.Color.White;
            this.CloseButton.Location = new System.Drawing.Point( 158, 97 );
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size( 140, 79 );
            this.CloseButton.TabIndex = 3;
            this.CloseButton.Text = "Reset\r\nand Close";
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler( this.CloseButton_Click );
            // 
            // TestResourceMonitorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size( 306, 185 );
            this.Controls.Add( this.GrowThreadsButton );
            this.Controls.Add( this.CloseButton );
            this.Controls.Add( this.GrowCPUButton );
            this.Controls.Add( this.GrowMemoryButton );
            this.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TestResourceMonitorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Test Resource Monitor";
            this.TopMost = true;
            this.ResumeLayout( false );

        }

        #endregion
        private System.Windows.Forms.Button GrowThreadsButton;
        private System.Windows.Forms.Button GrowCPUButton;
        private System.Windows.Forms.Button GrowMemoryButton;
        private System.Windows.Forms.Button CloseButton;
    }
}
