namespace Ixmebex.UIPropertyControls
{
  partial class PropertyContainer
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( PropertyContainer ) );
      this.m_ApplyButton = new Ixmebex.UIControls.StandardButton();
      this.m_PropertyTabControl = new Ixmebex.UIControls.NavTabControl();
      this.tabPage1 = new Ixmebex.UIControls.NavTabPage();
      this.m_RoundedTabRenderer = new Ixmebex.UIControls.RoundedTabDrawer();
      this.m_SetAllButton = new Ixmebex.UIControls.StandardButton();
      this.m_ButtonPanel = new System.Windows.Forms.Panel();
      this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
      this.m_UndoButton = new Ixmebex.UIControls.StandardButton();
      this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
      this.m_MaskingPanel = new System.Windows.Forms.Panel();
      this.m_PropertyTabControl.SuspendLayout();
      this.m_ButtonPanel.SuspendLayout();
      this.SuspendLayout();
      //
      // m_ApplyButton
      //
      this.m_ApplyButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.m_ApplyButton.BackColor = System.Drawing.Color.Transparent;
      this.m_ApplyButton.BorderWidth = 3;
      this.m_ApplyButton.ButtonNormalBorderColour = System.Drawing.Color.Orange;
      this.m_ApplyButton.ButtonPressedBorderColour = System.Drawing.Color.Orange;
      this.m_ApplyButton.Checked = false;
      this.m_ApplyButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.m_ApplyButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
      this.m_ApplyButton.ForeColor = System.Drawing.Color.Orange;
      this.m_ApplyButton.HideImageWhenDisabled = true;
      this.m_ApplyButton.HorizontalImageOverlapWithText = 1;
      this.m_ApplyButton.Image = ( (System.Drawing.Image)( resources.GetObject( "m_ApplyButton.Image" ) ) );
      this.m_ApplyButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_ApplyButton.InsideBorderMargin = 2;
      this.m_ApplyButton.Label = "Apply";
      this.m_ApplyButton.Location = new System.Drawing.Point( 196, 8 );
      this.m_ApplyButton.Margin = new System.Windows.Forms.Padding( 1 );
      this.m_ApplyButton.Name = "m_ApplyButton";
      this.m_ApplyButton.OrangeLook = true;
      this.m_ApplyButton.PressShift = 2;
      this.m_ApplyButton.Size = new System.Drawing.Size( 80, 50 );
      this.m_ApplyButton.TabIndex = 76;
      this.m_ApplyButton.Tag = "ExcludeFromDisable";
      this.m_ApplyButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_ApplyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.m_ApplyButton.Toggle = false;
      this.toolTip1.SetToolTip( this.m_ApplyButton, "Apply changed values to the device" );
      this.m_ApplyButton.UseButtonPressedBorderColour = true;
      this.m_ApplyButton.VerticalTextShift = 0;
      //
      // m_PropertyTabControl
      //
      this.m_PropertyTabControl.ActiveColor = System.Drawing.Color.Black;
      this.m_PropertyTabControl.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.m_PropertyTabControl.BackColor = System.Drawing.Color.DimGray;
      this.m_PropertyTabControl.BorderColor = System.Drawing.Color.Black;
      this.m_PropertyTabControl.Controls.Add( this.tabPage1 );
      this.m_PropertyTabControl.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.m_PropertyTabControl.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_PropertyTabControl.HighlightColor = System.Drawing.Color.FromArgb( 127, 127, 127 );
      this.m_PropertyTabControl.ImageIndex = -1;
      this.m_PropertyTabControl.ImageList = null;
      this.m_PropertyTabControl.InactiveColor = System.Drawing.Color.Black;
      this.m_PropertyTabControl.Location = new System.Drawing.Point( 0, 0 );
      this.m_PropertyTabControl.Name = "m_PropertyTabControl";
      this.m_PropertyTabControl.ScrollButtonStyle = Ixmebex.UIControls.NavScrollButtonStyle.Never;
      this.m_PropertyTabControl.SelectedIndex = 0;
      this.m_PropertyTabControl.SelectedTab = this.tabPage1;
      this.m_PropertyTabControl.ShadowColor = System.Drawing.Color.FromArgb( 80, 80, 80 );
      this.m_PropertyTabControl.Size = new System.Drawing.Size( 444, 440 );
      this.m_PropertyTabControl.TabDock = System.Windows.Forms.DockStyle.Top;
      this.m_PropertyTabControl.TabDrawer = this.m_RoundedTabRenderer;
      this.m_PropertyTabControl.TabFont = new System.Drawing.Font( "Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this.m_PropertyTabControl.TabIndex = 77;
      this.m_PropertyTabControl.TabStop = false;
      this.m_PropertyTabControl.Tag = "";
      this.m_PropertyTabControl.Text = "m_PropertyTabControl";
      //
      // tabPage1
      //
      this.tabPage1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabPage1.ImageIndex = -1;
      this.tabPage1.Location = new System.Drawing.Point( 4, 36 );
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Size = new System.Drawing.Size( 436, 400 );
      this.tabPage1.TabIndex = 0;
      this.tabPage1.Text = "tabPage1";
      //
      // m_SetAllButton
      //
      this.m_SetAllButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
      this.m_SetAllButton.BackColor = System.Drawing.Color.Transparent;
      this.m_SetAllButton.BorderWidth = 2;
      this.m_SetAllButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb( 25, 60, 178 );
      this.m_SetAllButton.ButtonPressedBorderColour = System.Drawing.Color.Orange;
      this.m_SetAllButton.Checked = false;
      this.m_SetAllButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.m_SetAllButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
      this.m_SetAllButton.ForeColor = System.Drawing.Color.LightSkyBlue;
      this.m_SetAllButton.HideImageWhenDisabled = true;
      this.m_SetAllButton.HorizontalImageOverlapWithText = 5;
      this.m_SetAllButton.Image = ( (System.Drawing.Image)( resources.GetObject( "m_SetAllButton.Image" ) ) );
      this.m_SetAllButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_SetAllButton.InsideBorderMargin = 2;
      this.m_SetAllButton.Label = "Set All";
      this.m_SetAllButton.Location = new System.Drawing.Point( 5, 8 );
      this.m_SetAllButton.Margin = new System.Windows.Forms.Padding( 1 );
      this.m_SetAllButton.Name = "m_SetAllButton";
      this.m_SetAllButton.OrangeLook = false;
      this.m_SetAllButton.PressShift = 2;
      this.m_SetAllButton.Size = new System.Drawing.Size( 80, 50 );
      this.m_SetAllButton.TabIndex = 81;
      this.m_SetAllButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_SetAllButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.m_SetAllButton.Toggle = false;
      this.toolTip1.SetToolTip( this.m_SetAllButton, "Re-Apply ALL relevant parameters to this device" );
      this.m_SetAllButton.UseButtonPressedBorderColour = true;
      this.m_SetAllButton.VerticalTextShift = 0;
      //
      // m_ButtonPanel
      //
      this.m_ButtonPanel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.m_ButtonPanel.BackColor = System.Drawing.Color.Black;
      this.m_ButtonPanel.Controls.Add( this.m_SetAllButton );
      this.m_ButtonPanel.Controls.Add( this.m_CloseButton );
      this.m_ButtonPanel.Controls.Add( this.m_UndoButton );
      this.m_ButtonPanel.Controls.Add( this.m_ApplyButton );
      this.m_ButtonPanel.Location = new System.Drawing.Point( 0, 440 );
      this.m_ButtonPanel.Name = "m_ButtonPanel";
      this.m_ButtonPanel.Size = new System.Drawing.Size( 444, 57 );
      this.m_ButtonPanel.TabIndex = 82;
      this.m_ButtonPanel.Tag = "";
      //
      // m_CloseButton
      //
      this.m_CloseButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
      this.m_CloseButton.BorderWidth = 2;
      this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb( 25, 60, 178 );
      this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.Orange;
      this.m_CloseButton.Checked = false;
      this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.m_CloseButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
      this.m_CloseButton.ForeColor = System.Drawing.Color.LightSkyBlue;
      this.m_CloseButton.HideImageWhenDisabled = true;
      this.m_CloseButton.HorizontalImageOverlapWithText = 1;
      this.m_CloseButton.Image = ( (System.Drawing.Image)( resources.GetObject( "m_CloseButton.Image" ) ) );
      this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_CloseButton.InsideBorderMargin = 2;
      this.m_CloseButton.Label = "Close";
      this.m_CloseButton.Location = new System.Drawing.Point( 360, 8 );
      this.m_CloseButton.Margin = new System.Windows.Forms.Padding( 1 );
      this.m_CloseButton.Name = "m_CloseButton";
      this.m_CloseButton.OrangeLook = false;
      this.m_CloseButton.PressShift = 2;
      this.m_CloseButton.Size = new System.Drawing.Size( 80, 50 );
      this.m_CloseButton.TabIndex = 76;
      this.m_CloseButton.Tag = "ExcludeFromDisable";
      this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.m_CloseButton.Toggle = false;
      this.m_CloseButton.UseButtonPressedBorderColour = true;
      this.m_CloseButton.VerticalTextShift = 0;
      this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate( this.m_CloseButton_Click );
      //
      // m_UndoButton
      //
      this.m_UndoButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.m_UndoButton.BackColor = System.Drawing.Color.Transparent;
      this.m_UndoButton.BorderWidth = 2;
      this.m_UndoButton.ButtonNormalBorderColour = System.Drawing.Color.Orange;
      this.m_UndoButton.ButtonPressedBorderColour = System.Drawing.Color.Orange;
      this.m_UndoButton.Checked = false;
      this.m_UndoButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.m_UndoButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
      this.m_UndoButton.ForeColor = System.Drawing.Color.Orange;
      this.m_UndoButton.HideImageWhenDisabled = true;
      this.m_UndoButton.HorizontalImageOverlapWithText = 1;
      this.m_UndoButton.Image = ( (System.Drawing.Image)( resources.GetObject( "m_UndoButton.Image" ) ) );
      this.m_UndoButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_UndoButton.InsideBorderMargin = 2;
      this.m_UndoButton.Label = "Undo";
      this.m_UndoButton.Location = new System.Drawing.Point( 278, 8 );
      this.m_UndoButton.Margin = new System.Windows.Forms.Padding( 1 );
      this.m_UndoButton.Name = "m_UndoButton";
      this.m_UndoButton.OrangeLook = true;
      this.m_UndoButton.PressShift = 2;
      this.m_UndoButton.Size = new System.Drawing.Size( 80, 50 );
      this.m_UndoButton.TabIndex = 76;
      this.m_UndoButton.Tag = "ExcludeFromDisable";
      this.m_UndoButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_UndoButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.m_UndoButton.Toggle = false;
      this.m_UndoButton.UseButtonPressedBorderColour = true;
      this.m_UndoButton.VerticalTextShift = 0;
      //
      // m_MaskingPanel
      //
      this.m_MaskingPanel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
      this.m_MaskingPanel.BackColor = System.Drawing.Color.White;
      this.m_MaskingPanel.Location = new System.Drawing.Point( 0, 0 );
      this.m_MaskingPanel.Name = "m_MaskingPanel";
      this.m_MaskingPanel.Size = new System.Drawing.Size( 444, 436 );
      this.m_MaskingPanel.TabIndex = 0;
      this.m_MaskingPanel.Tag = "ExcludeFromDisable";
      //
      // PropertyContainer
      //
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.BackColor = System.Drawing.Color.Red;
      this.Controls.Add( this.m_ButtonPanel );
      this.Controls.Add( this.m_PropertyTabControl );
      this.Controls.Add( this.m_MaskingPanel );
      this.ForeColor = System.Drawing.Color.Red;
      this.Name = "PropertyContainer";
      this.Size = new System.Drawing.Size( 444, 497 );
      this.Load += new System.EventHandler( this.PropertyContainer_Load );
      this.m_PropertyTabControl.ResumeLayout( false );
      this.m_ButtonPanel.ResumeLayout( false );
      this.ResumeLayout( false );

    }

    #endregion

    protected Ixmebex.UIControls.StandardButton m_ApplyButton;
    private Ixmebex.UIControls.NavTabControl m_PropertyTabControl;
    private Ixmebex.UIControls.RoundedTabDrawer m_RoundedTabRenderer;
    protected Ixmebex.UIControls.StandardButton m_SetAllButton;
    private System.Windows.Forms.Panel m_ButtonPanel;
    private System.Windows.Forms.ToolTip toolTip1;
    private Ixmebex.UIControls.NavTabPage tabPage1;
    private System.Windows.Forms.Panel m_MaskingPanel;
    protected Ixmebex.UIControls.StandardButton m_CloseButton;
    protected Ixmebex.UIControls.StandardButton m_UndoButton;
  }
}
