namespace Ixmebex.UIControls
{
  partial class SplashScreenForm
  {
    private System.ComponentModel.IContainer components = null;

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SplashScreenForm ) );
      this.m_StatusLabel = new System.Windows.Forms.Label();
      this.m_CopyrightLabel = new StandardLabel();
      this.m_VersionLabel = new StandardLabel();
      this.m_ProductNameLabel = new StandardLabel();
      this.m_AnimatedWaitImage = new AnimatedImage();
      this.m_CompanyWebAddressLabel = new StandardLabel();
      this.m_CompanyNameLabel = new StandardLabel();
      this.m_CancelAndOKButton = new System.Windows.Forms.Button();
      this.m_CmdLineLabel = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // m_StatusLabel
      // 
      this.m_StatusLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
      this.m_StatusLabel.AutoSize = true;
      this.m_StatusLabel.BackColor = System.Drawing.Color.Transparent;
      this.m_StatusLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
      this.m_StatusLabel.ForeColor = System.Drawing.Color.FromArgb( 55, 160, 150 );
      this.m_StatusLabel.Location = new System.Drawing.Point( 103, 309 );
      this.m_StatusLabel.Name = "m_StatusLabel";
      this.m_StatusLabel.Size = new System.Drawing.Size( 139, 20 );
      this.m_StatusLabel.TabIndex = 82;
      this.m_StatusLabel.Text = "<SplashProgress>";
      this.m_StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_StatusLabel.Click += new System.EventHandler( this.CloseFormHandler );
      // 
      // m_CopyrightLabel
      // 
      this.m_CopyrightLabel.AutoSize = true;
      this.m_CopyrightLabel.BackColor = System.Drawing.Color.Transparent;
      this.m_CopyrightLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
      this.m_CopyrightLabel.ForeColor = System.Drawing.Color.FromArgb( 55, 160, 150 );
      this.m_CopyrightLabel.Location = new System.Drawing.Point( 29, 253 );
      this.m_CopyrightLabel.Margin = new System.Windows.Forms.Padding( 3 );
      this.m_CopyrightLabel.Name = "m_CopyrightLabel";
      this.m_CopyrightLabel.Size = new System.Drawing.Size( 163, 20 );
      this.m_CopyrightLabel.TabIndex = 82;
      this.m_CopyrightLabel.Text = "<Copyright Message>";
      this.m_CopyrightLabel.Click += new System.EventHandler( this.CloseFormHandler );
      // 
      // m_VersionLabel
      // 
      this.m_VersionLabel.AutoSize = true;
      this.m_VersionLabel.BackColor = System.Drawing.Color.Transparent;
      this.m_VersionLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
      this.m_VersionLabel.ForeColor = System.Drawing.Color.FromArgb( 55, 160, 150 );
      this.m_VersionLabel.Location = new System.Drawing.Point( 29, 150 );
      this.m_VersionLabel.Margin = new System.Windows.Forms.Padding( 3 );
      this.m_VersionLabel.Name = "m_VersionLabel";
      this.m_VersionLabel.Size = new System.Drawing.Size( 81, 20 );
      this.m_VersionLabel.TabIndex = 82;
      this.m_VersionLabel.Text = "<Version>";
      this.m_VersionLabel.Click += new System.EventHandler( this.CloseFormHandler );
      // 
      // m_ProductNameLabel
      // 
      this.m_ProductNameLabel.AutoSize = true;
      this.m_ProductNameLabel.BackColor = System.Drawing.Color.Transparent;
      this.m_ProductNameLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 16F );
      this.m_ProductNameLabel.ForeColor = System.Drawing.Color.FromArgb( 55, 160, 150 );
      this.m_ProductNameLabel.Location = new System.Drawing.Point( 28, 118 );
      this.m_ProductNameLabel.Margin = new System.Windows.Forms.Padding( 3 );
      this.m_ProductNameLabel.Name = "m_ProductNameLabel";
      this.m_ProductNameLabel.Size = new System.Drawing.Size( 172, 26 );
      this.m_ProductNameLabel.TabIndex = 82;
      this.m_ProductNameLabel.Text = "<ProductName>";
      this.m_ProductNameLabel.Click += new System.EventHandler( this.CloseFormHandler );
      // 
      // m_AnimatedWaitImage
      // 
      this.m_AnimatedWaitImage.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
      this.m_AnimatedWaitImage.BackColor = System.Drawing.Color.Transparent;
      this.m_AnimatedWaitImage.ImageList = null;
      this.m_AnimatedWaitImage.Location = new System.Drawing.Point( 33, 284 );
      this.m_AnimatedWaitImage.Looping = true;
      this.m_AnimatedWaitImage.Name = "m_AnimatedWaitImage";
      this.m_AnimatedWaitImage.Size = new System.Drawing.Size( 64, 64 );
      this.m_AnimatedWaitImage.TabIndex = 78;
      this.m_AnimatedWaitImage.TimerInterval = 100;
      this.m_AnimatedWaitImage.Click += new System.EventHandler( this.CloseFormHandler );
      // 
      // m_CompanyWebAddressLabel
      // 
      this.m_CompanyWebAddressLabel.AutoSize = true;
      this.m_CompanyWebAddressLabel.BackColor = System.Drawing.Color.Transparent;
      this.m_CompanyWebAddressLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
      this.m_CompanyWebAddressLabel.ForeColor = System.Drawing.Color.FromArgb( 55, 160, 150 );
      this.m_CompanyWebAddressLabel.Location = new System.Drawing.Point( 29, 279 );
      this.m_CompanyWebAddressLabel.Margin = new System.Windows.Forms.Padding( 3 );
      this.m_CompanyWebAddressLabel.Name = "m_CompanyWebAddressLabel";
      this.m_CompanyWebAddressLabel.Size = new System.Drawing.Size( 186, 20 );
      this.m_CompanyWebAddressLabel.TabIndex = 82;
      this.m_CompanyWebAddressLabel.Text = "<CompanyWebAddress>";
      this.m_CompanyWebAddressLabel.Click += new System.EventHandler( this.CloseFormHandler );
      // 
      // m_CompanyNameLabel
      // 
      this.m_CompanyNameLabel.AutoSize = true;
      this.m_CompanyNameLabel.BackColor = System.Drawing.Color.Transparent;
      this.m_CompanyNameLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
      this.m_CompanyNameLabel.ForeColor = System.Drawing.Color.FromArgb( 55, 160, 150 );
      this.m_CompanyNameLabel.Location = new System.Drawing.Point( 29, 227 );
      this.m_CompanyNameLabel.Margin = new System.Windows.Forms.Padding( 3 );
      this.m_CompanyNameLabel.Name = "m_CompanyNameLabel";
      this.m_CompanyNameLabel.Size = new System.Drawing.Size( 136, 20 );
      this.m_CompanyNameLabel.TabIndex = 82;
      this.m_CompanyNameLabel.Text = "<CompanyName>";
      this.m_CompanyNameLabel.Click += new System.EventHandler( this.CloseFormHandler );
      // 
      // m_CancelAndOKButton
      // 
      this.m_CancelAndOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_CancelAndOKButton.Location = new System.Drawing.Point( 319, 370 );
      this.m_CancelAndOKButton.Name = "m_CancelAndOKButton";
      this.m_CancelAndOKButton.Size = new System.Drawing.Size( 169, 23 );
      this.m_CancelAndOKButton.TabIndex = 83;
      this.m_CancelAndOKButton.TabStop = false;
      this.m_CancelAndOKButton.Text = "Invisible OK and Cancel";
      this.m_CancelAndOKButton.UseVisualStyleBackColor = true;
      this.m_CancelAndOKButton.Click += new System.EventHandler( this.CloseFormHandler );
      // 
      // m_CmdLineLabel
      // 
      this.m_CmdLineLabel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
      this.m_CmdLineLabel.BackColor = System.Drawing.Color.Black;
      this.m_CmdLineLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
      this.m_CmdLineLabel.ForeColor = System.Drawing.Color.Red;
      this.m_CmdLineLabel.Location = new System.Drawing.Point( 12, 32 );
      this.m_CmdLineLabel.Name = "m_CmdLineLabel";
      this.m_CmdLineLabel.Size = new System.Drawing.Size( 476, 57 );
      this.m_CmdLineLabel.TabIndex = 82;
      this.m_CmdLineLabel.Text = "This command line label only appears when VISIBLE is true";
      this.m_CmdLineLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_CmdLineLabel.Visible = false;
      this.m_CmdLineLabel.Click += new System.EventHandler( this.CloseFormHandler );
      // 
      // SplashScreenForm
      // 
      this.AcceptButton = this.m_CancelAndOKButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Black;
      this.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "$this.BackgroundImage" ) ) );
      this.CancelButton = this.m_CancelAndOKButton;
      this.ClientSize = new System.Drawing.Size( 500, 360 );
      this.Controls.Add( this.m_CancelAndOKButton );
      this.Controls.Add( this.m_CopyrightLabel );
      this.Controls.Add( this.m_CompanyNameLabel );
      this.Controls.Add( this.m_VersionLabel );
      this.Controls.Add( this.m_CmdLineLabel );
      this.Controls.Add( this.m_StatusLabel );
      this.Controls.Add( this.m_ProductNameLabel );
      this.Controls.Add( this.m_CompanyWebAddressLabel );
      this.Controls.Add( this.m_AnimatedWaitImage );
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SplashScreenForm";
      this.ShowIcon = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = "";
      this.TopMost = true;
      this.Load += new System.EventHandler( this.SplashScreenForm_Load );
      this.Click += new System.EventHandler( this.CloseFormHandler );
      this.ResumeLayout( false );
      this.PerformLayout();
    }

    #endregion

    private AnimatedImage m_AnimatedWaitImage;
    private System.Windows.Forms.Label m_StatusLabel;
    private StandardLabel m_ProductNameLabel;
    private StandardLabel m_VersionLabel;
    private StandardLabel m_CopyrightLabel;
    private StandardLabel m_CompanyWebAddressLabel;
    private StandardLabel m_CompanyNameLabel;
    private System.Windows.Forms.Button m_CancelAndOKButton;
    private System.Windows.Forms.Label m_CmdLineLabel;
  }
}
