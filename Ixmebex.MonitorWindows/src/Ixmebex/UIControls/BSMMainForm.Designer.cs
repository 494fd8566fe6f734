namespace Ixmebex.UIControls
{
  partial class BSMMainForm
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BSMMainForm));
      this.m_ConfigButton = new Ixmebex.UIControls.StandardButton();
      this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
      this.m_GetSensorDataNowButton = new Ixmebex.UIControls.StandardButton();
      this.m_CancelProfileRequestButton = new Ixmebex.UIControls.StandardButton();
      this.m_CollectionModeLabel = new Ixmebex.UIControls.StandardLabel();
      this.m_ResortByDepthButton = new Ixmebex.UIControls.StandardButton();
      this.m_History = new System.Windows.Forms.Label();
      this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
      this.m_Current = new System.Windows.Forms.Label();
      this.lineControl1 = new Ixmebex.UIControls.LineControl();
      this.m_ErrorStatusLabel = new Ixmebex.UIControls.StandardLabel();
      this.lineControl2 = new Ixmebex.UIControls.LineControl();
      this.lineControl3 = new Ixmebex.UIControls.LineControl();
      this.m_ProfileControlGroupBox = new Ixmebex.UIControls.StandardGroupBox();
      this.m_TemperatureRadioButton = new Ixmebex.UIControls.StandardRadioButton();
      this.m_SoundSpeedRadioButton = new Ixmebex.UIControls.StandardRadioButton();
      this.m_TiltRadioButton = new Ixmebex.UIControls.StandardRadioButton();
      this.m_PitchRollRadioButton = new Ixmebex.UIControls.StandardRadioButton();
      this.m_DepthRadioButton = new Ixmebex.UIControls.StandardRadioButton();
      this.m_DataPointsCheckBox = new Ixmebex.UIControls.StandardCheckBox();
      this.m_AlarmThresholdsCheckBox = new Ixmebex.UIControls.StandardCheckBox();
      this.m_ZoomToFitCheckBox = new Ixmebex.UIControls.StandardCheckBox();
      this.m_RoundedTabRenderer = new Ixmebex.UIControls.RoundedTabDrawer();
      this.m_GraphsTabPage = new Ixmebex.UIControls.NavTabPage();
      this.m_BeaconObservationPlot = new Ixmebex.UIControls.BSMBeaconObservationPlots();
      this.m_BeaconDataTabPage = new Ixmebex.UIControls.NavTabPage();
      this.m_BeaconDataTable = new Ixmebex.UIControls.BSMBeaconDataTable();
      this.m_BSMTabControl = new Ixmebex.UIControls.NavTabControl();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.m_GeneralGroupBox.SuspendLayout();
      this.m_ProfileControlGroupBox.SuspendLayout();
      this.m_GraphsTabPage.SuspendLayout();
      this.m_BeaconDataTabPage.SuspendLayout();
      this.m_BSMTabControl.SuspendLayout();
      this.SuspendLayout();

      this.m_ConfigButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_ConfigButton.BackColor = System.Drawing.Color.Transparent;
      this.m_ConfigButton.BorderWidth = 2;
      this.m_ConfigButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
      this.m_ConfigButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
      this.m_ConfigButton.Checked = false;
      this.m_ConfigButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.m_ConfigButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_ConfigButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_ConfigButton.HideImageWhenDisabled = false;
      this.m_ConfigButton.HorizontalImageOverlapWithText = 0;
      this.m_ConfigButton.Image = null;
      this.m_ConfigButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_ConfigButton.InsideBorderMargin = 2;
      this.m_ConfigButton.Label = "Configure...";
      this.m_ConfigButton.Location = new System.Drawing.Point(964, 627);
      this.m_ConfigButton.Margin = new System.Windows.Forms.Padding(1);
      this.m_ConfigButton.Name = "m_ConfigButton";
      this.m_ConfigButton.PressShift = 2;
      this.m_ConfigButton.Size = new System.Drawing.Size(101, 60);
      this.m_ConfigButton.TabIndex = 16;
      this.m_ConfigButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_ConfigButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.m_ConfigButton.Toggle = false;
      this.m_ConfigButton.UseButtonPressedBorderColour = true;
      this.m_ConfigButton.VerticalTextShift = 0;
      this.m_ConfigButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ConfigButton_Click);

      this.m_CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
      this.m_CloseButton.BorderWidth = 2;
      this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
      this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
      this.m_CloseButton.Checked = false;
      this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.m_CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_CloseButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_CloseButton.HideImageWhenDisabled = false;
      this.m_CloseButton.HorizontalImageOverlapWithText = 0;
      this.m_CloseButton.Image = (System.Drawing.Image)resources.GetObject("m_CloseButton.Image");
      this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_CloseButton.InsideBorderMargin = 2;
      this.m_CloseButton.Label = "Close";
      this.m_CloseButton.Location = new System.Drawing.Point(1067, 627);
      this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
      this.m_CloseButton.Name = "m_CloseButton";
      this.m_CloseButton.PressShift = 2;
      this.m_CloseButton.Size = new System.Drawing.Size(80, 60);
      this.m_CloseButton.TabIndex = 15;
      this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.m_CloseButton.Toggle = false;
      this.m_CloseButton.UseButtonPressedBorderColour = true;
      this.m_CloseButton.VerticalTextShift = 0;
      this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseButton_Click);

      this.m_GetSensorDataNowButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_GetSensorDataNowButton.BackColor = System.Drawing.Color.Transparent;
      this.m_GetSensorDataNowButton.BorderWidth = 2;
      this.m_GetSensorDataNowButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
      this.m_GetSensorDataNowButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
      this.m_GetSensorDataNowButton.Checked = false;
      this.m_GetSensorDataNowButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.m_GetSensorDataNowButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_GetSensorDataNowButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_GetSensorDataNowButton.HideImageWhenDisabled = false;
      this.m_GetSensorDataNowButton.HorizontalImageOverlapWithText = 5;
      this.m_GetSensorDataNowButton.Image = (System.Drawing.Image)resources.GetObject("m_GetSensorDataNowButton.Image");
      this.m_GetSensorDataNowButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_GetSensorDataNowButton.InsideBorderMargin = 2;
      this.m_GetSensorDataNowButton.Label = "Manually Get Data";
      this.m_GetSensorDataNowButton.Location = new System.Drawing.Point(713, 627);
      this.m_GetSensorDataNowButton.Margin = new System.Windows.Forms.Padding(1);
      this.m_GetSensorDataNowButton.MinimumSize = new System.Drawing.Size(80, 60);
      this.m_GetSensorDataNowButton.Name = "m_GetSensorDataNowButton";
      this.m_GetSensorDataNowButton.PressShift = 2;
      this.m_GetSensorDataNowButton.Size = new System.Drawing.Size(154, 60);
      this.m_GetSensorDataNowButton.TabIndex = 18;
      this.m_GetSensorDataNowButton.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_GetSensorDataNowButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.m_GetSensorDataNowButton.Toggle = false;
      this.toolTip1.SetToolTip(this.m_GetSensorDataNowButton, "Manually get sensor data for all MONITORED beacons.");
      this.m_GetSensorDataNowButton.UseButtonPressedBorderColour = true;
      this.m_GetSensorDataNowButton.VerticalTextShift = 0;
      this.m_GetSensorDataNowButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_GetProfileNowButton_Click);

      this.m_CancelProfileRequestButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.m_CancelProfileRequestButton.BackColor = System.Drawing.Color.Transparent;
      this.m_CancelProfileRequestButton.BorderWidth = 2;
      this.m_CancelProfileRequestButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
      this.m_CancelProfileRequestButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
      this.m_CancelProfileRequestButton.Checked = false;
      this.m_CancelProfileRequestButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.m_CancelProfileRequestButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_CancelProfileRequestButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_CancelProfileRequestButton.HideImageWhenDisabled = false;
      this.m_CancelProfileRequestButton.HorizontalImageOverlapWithText = 2;
      this.m_CancelProfileRequestButton.Image = (System.Drawing.Image)resources.GetObject("m_CancelProfileRequestButton.Image");
      this.m_CancelProfileRequestButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_CancelProfileRequestButton.InsideBorderMargin = 2;
      this.m_CancelProfileRequestButton.Label = "Cancel";
      this.m_CancelProfileRequestButton.Location = new System.Drawing.Point(869, 627);
      this.m_CancelProfileRequestButton.Margin = new System.Windows.Forms.Padding(1);
      this.m_CancelProfileRequestButton.MinimumSize = new System.Drawing.Size(80, 60);
      this.m_CancelProfileRequestButton.Name = "m_CancelProfileRequestButton";
      this.m_CancelProfileRequestButton.PressShift = 2;
      this.m_CancelProfileRequestButton.Size = new System.Drawing.Size(80, 60);
      this.m_CancelProfileRequestButton.TabIndex = 17;
      this.m_CancelProfileRequestButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_CancelProfileRequestButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.m_CancelProfileRequestButton.Toggle = false;
      this.toolTip1.SetToolTip(this.m_CancelProfileRequestButton, "Cancel manual get operation.");
      this.m_CancelProfileRequestButton.UseButtonPressedBorderColour = true;
      this.m_CancelProfileRequestButton.VerticalTextShift = 0;
      this.m_CancelProfileRequestButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CancelProfileRequestButton_Click);

      this.m_CollectionModeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.m_CollectionModeLabel.BackColor = System.Drawing.Color.Black;
      this.m_CollectionModeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_CollectionModeLabel.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_CollectionModeLabel.Location = new System.Drawing.Point(12, 695);
      this.m_CollectionModeLabel.Margin = new System.Windows.Forms.Padding(3);
      this.m_CollectionModeLabel.Name = "m_CollectionModeLabel";
      this.m_CollectionModeLabel.Size = new System.Drawing.Size(192, 25);
      this.m_CollectionModeLabel.TabIndex = 19;
      this.m_CollectionModeLabel.Text = "Collection Mode: Manual";
      this.m_CollectionModeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

      this.m_ResortByDepthButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.m_ResortByDepthButton.BackColor = System.Drawing.Color.Transparent;
      this.m_ResortByDepthButton.BorderWidth = 2;
      this.m_ResortByDepthButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
      this.m_ResortByDepthButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
      this.m_ResortByDepthButton.Checked = false;
      this.m_ResortByDepthButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.m_ResortByDepthButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_ResortByDepthButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_ResortByDepthButton.HideImageWhenDisabled = false;
      this.m_ResortByDepthButton.HorizontalImageOverlapWithText = 0;
      this.m_ResortByDepthButton.Image = (System.Drawing.Image)resources.GetObject("m_ResortByDepthButton.Image");
      this.m_ResortByDepthButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
      this.m_ResortByDepthButton.InsideBorderMargin = 2;
      this.m_ResortByDepthButton.Label = "Sort by Depth";
      this.m_ResortByDepthButton.Location = new System.Drawing.Point(1021, 0);
      this.m_ResortByDepthButton.Margin = new System.Windows.Forms.Padding(1);
      this.m_ResortByDepthButton.Name = "m_ResortByDepthButton";
      this.m_ResortByDepthButton.PressShift = 2;
      this.m_ResortByDepthButton.Size = new System.Drawing.Size(130, 35);
      this.m_ResortByDepthButton.TabIndex = 21;
      this.m_ResortByDepthButton.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_ResortByDepthButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.m_ResortByDepthButton.Toggle = false;
      this.m_ResortByDepthButton.UseButtonPressedBorderColour = true;
      this.m_ResortByDepthButton.VerticalTextShift = 0;
      this.m_ResortByDepthButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ResortByDepthButton_Click);

      this.m_History.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_History.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_History.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_History.Location = new System.Drawing.Point(16, 16);
      this.m_History.Margin = new System.Windows.Forms.Padding(0);
      this.m_History.Name = "m_History";
      this.m_History.Size = new System.Drawing.Size(250, 62);
      this.m_History.TabIndex = 86;
      this.m_History.Text = "Line2 Line2 Line2 Line2\r\nLine3 Line3 Line3 Line3\r\nSetting TAT to 325.7 ms\r\nThe q" +
          "uick brown fox";
      this.m_GeneralGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
      this.m_GeneralGroupBox.Controls.Add(this.m_Current);
      this.m_GeneralGroupBox.Controls.Add(this.m_History);
      this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
      this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_GeneralGroupBox.Location = new System.Drawing.Point(16, 576);
      this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
      this.m_GeneralGroupBox.Size = new System.Drawing.Size(277, 108);
      this.m_GeneralGroupBox.TabIndex = 88;
      this.m_GeneralGroupBox.TabStop = false;
      this.m_GeneralGroupBox.Text = "Acoustics";
      this.m_Current.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_Current.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_Current.ForeColor = System.Drawing.Color.Orange;
      this.m_Current.Location = new System.Drawing.Point(16, 76);
      this.m_Current.Margin = new System.Windows.Forms.Padding(0);
      this.m_Current.Name = "m_Current";
      this.m_Current.Size = new System.Drawing.Size(250, 15);
      this.m_Current.TabIndex = 86;
      this.m_Current.Text = "The quick brown fox";
      this.lineControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lineControl1.BackColor = System.Drawing.Color.Transparent;
      this.lineControl1.ForeColor = System.Drawing.Color.SteelBlue;
      this.lineControl1.LineWidth = 1F;
      this.lineControl1.Location = new System.Drawing.Point(12, 690);
      this.lineControl1.Name = "lineControl1";
      this.lineControl1.Size = new System.Drawing.Size(1139, 5);
      this.lineControl1.SnapHorizontalOrVertical = true;
      this.lineControl1.TabIndex = 89;
      this.m_ErrorStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_ErrorStatusLabel.BackColor = System.Drawing.Color.Black;
      this.m_ErrorStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_ErrorStatusLabel.ForeColor = System.Drawing.Color.Orange;
      this.m_ErrorStatusLabel.Location = new System.Drawing.Point(221, 695);
      this.m_ErrorStatusLabel.Margin = new System.Windows.Forms.Padding(3);
      this.m_ErrorStatusLabel.Name = "m_ErrorStatusLabel";
      this.m_ErrorStatusLabel.Size = new System.Drawing.Size(936, 25);
      this.m_ErrorStatusLabel.TabIndex = 19;
      this.m_ErrorStatusLabel.Text = "BLAH BLAH";
      this.m_ErrorStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lineControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lineControl2.BackColor = System.Drawing.Color.Transparent;
      this.lineControl2.ForeColor = System.Drawing.Color.SteelBlue;
      this.lineControl2.LineWidth = 1F;
      this.lineControl2.Location = new System.Drawing.Point(210, 697);
      this.lineControl2.Name = "lineControl2";
      this.lineControl2.Size = new System.Drawing.Size(5, 20);
      this.lineControl2.SnapHorizontalOrVertical = true;
      this.lineControl2.TabIndex = 89;
      this.lineControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lineControl3.BackColor = System.Drawing.Color.Transparent;
      this.lineControl3.ForeColor = System.Drawing.Color.SteelBlue;
      this.lineControl3.LineWidth = 1F;
      this.lineControl3.Location = new System.Drawing.Point(12, 565);
      this.lineControl3.Name = "lineControl3";
      this.lineControl3.Size = new System.Drawing.Size(1139, 5);
      this.lineControl3.SnapHorizontalOrVertical = true;
      this.lineControl3.TabIndex = 89;

      this.m_ProfileControlGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.m_ProfileControlGroupBox.BackColor = System.Drawing.Color.Black;
      this.m_ProfileControlGroupBox.Controls.Add(this.m_TemperatureRadioButton);
      this.m_ProfileControlGroupBox.Controls.Add(this.m_SoundSpeedRadioButton);
      this.m_ProfileControlGroupBox.Controls.Add(this.m_TiltRadioButton);
      this.m_ProfileControlGroupBox.Controls.Add(this.m_PitchRollRadioButton);
      this.m_ProfileControlGroupBox.Controls.Add(this.m_DepthRadioButton);
      this.m_ProfileControlGroupBox.Controls.Add(this.m_DataPointsCheckBox);
      this.m_ProfileControlGroupBox.Controls.Add(this.m_AlarmThresholdsCheckBox);
      this.m_ProfileControlGroupBox.Controls.Add(this.m_ZoomToFitCheckBox);
      this.m_ProfileControlGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
      this.m_ProfileControlGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_ProfileControlGroupBox.Location = new System.Drawing.Point(299, 576);
      this.m_ProfileControlGroupBox.MinimumSize = new System.Drawing.Size(410, 98);
      this.m_ProfileControlGroupBox.Name = "m_ProfileControlGroupBox";
      this.m_ProfileControlGroupBox.Size = new System.Drawing.Size(410, 108);
      this.m_ProfileControlGroupBox.TabIndex = 88;
      this.m_ProfileControlGroupBox.TabStop = false;
      this.m_ProfileControlGroupBox.Text = "Display";
      this.m_TemperatureRadioButton.AllowClick = true;
      this.m_TemperatureRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_TemperatureRadioButton.AutoSize = true;
      this.m_TemperatureRadioButton.BackColor = System.Drawing.Color.Black;
      this.m_TemperatureRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_TemperatureRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_TemperatureRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
      this.m_TemperatureRadioButton.HighlightForeColor = System.Drawing.Color.Black;
      this.m_TemperatureRadioButton.HighlightOnUserModify = false;
      this.m_TemperatureRadioButton.Location = new System.Drawing.Point(27, 77);
      this.m_TemperatureRadioButton.Margin = new System.Windows.Forms.Padding(5);
      this.m_TemperatureRadioButton.Name = "m_TemperatureRadioButton";
      this.m_TemperatureRadioButton.Size = new System.Drawing.Size(96, 20);
      this.m_TemperatureRadioButton.TabIndex = 14;
      this.m_TemperatureRadioButton.TabStop = true;
      this.m_TemperatureRadioButton.Text = "Temperature";
      this.m_TemperatureRadioButton.UserModified = false;
      this.m_TemperatureRadioButton.UseVisualStyleBackColor = true;
      this.m_TemperatureRadioButton.CheckedChanged += new System.EventHandler(this.m_TemperatureRadioButton_CheckedChanged);

      this.m_SoundSpeedRadioButton.AllowClick = true;
      this.m_SoundSpeedRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_SoundSpeedRadioButton.AutoSize = true;
      this.m_SoundSpeedRadioButton.BackColor = System.Drawing.Color.Black;
      this.m_SoundSpeedRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_SoundSpeedRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_SoundSpeedRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
      this.m_SoundSpeedRadioButton.HighlightForeColor = System.Drawing.Color.Black;
      this.m_SoundSpeedRadioButton.HighlightOnUserModify = false;
      this.m_SoundSpeedRadioButton.Location = new System.Drawing.Point(133, 49);
      this.m_SoundSpeedRadioButton.Margin = new System.Windows.Forms.Padding(5);
      this.m_SoundSpeedRadioButton.Name = "m_SoundSpeedRadioButton";
      this.m_SoundSpeedRadioButton.Size = new System.Drawing.Size(100, 20);
      this.m_SoundSpeedRadioButton.TabIndex = 14;
      this.m_SoundSpeedRadioButton.TabStop = true;
      this.m_SoundSpeedRadioButton.Text = "Sound Speed";
      this.m_SoundSpeedRadioButton.UserModified = false;
      this.m_SoundSpeedRadioButton.UseVisualStyleBackColor = true;
      this.m_SoundSpeedRadioButton.CheckedChanged += new System.EventHandler(this.m_SoundSpeedRadioButton_CheckedChanged);

      this.m_TiltRadioButton.AllowClick = true;
      this.m_TiltRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_TiltRadioButton.AutoSize = true;
      this.m_TiltRadioButton.BackColor = System.Drawing.Color.Black;
      this.m_TiltRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_TiltRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_TiltRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
      this.m_TiltRadioButton.HighlightForeColor = System.Drawing.Color.Black;
      this.m_TiltRadioButton.HighlightOnUserModify = false;
      this.m_TiltRadioButton.Location = new System.Drawing.Point(133, 21);
      this.m_TiltRadioButton.Margin = new System.Windows.Forms.Padding(5);
      this.m_TiltRadioButton.Name = "m_TiltRadioButton";
      this.m_TiltRadioButton.Size = new System.Drawing.Size(81, 20);
      this.m_TiltRadioButton.TabIndex = 14;
      this.m_TiltRadioButton.TabStop = true;
      this.m_TiltRadioButton.Text = "Tilt/Vector";
      this.m_TiltRadioButton.UserModified = false;
      this.m_TiltRadioButton.UseVisualStyleBackColor = true;
      this.m_TiltRadioButton.CheckedChanged += new System.EventHandler(this.m_TiltRadioButton_CheckedChanged);

      this.m_PitchRollRadioButton.AllowClick = true;
      this.m_PitchRollRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_PitchRollRadioButton.AutoSize = true;
      this.m_PitchRollRadioButton.BackColor = System.Drawing.Color.Black;
      this.m_PitchRollRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_PitchRollRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_PitchRollRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
      this.m_PitchRollRadioButton.HighlightForeColor = System.Drawing.Color.Black;
      this.m_PitchRollRadioButton.HighlightOnUserModify = false;
      this.m_PitchRollRadioButton.Location = new System.Drawing.Point(27, 49);
      this.m_PitchRollRadioButton.Margin = new System.Windows.Forms.Padding(5);
      this.m_PitchRollRadioButton.Name = "m_PitchRollRadioButton";
      this.m_PitchRollRadioButton.Size = new System.Drawing.Size(52, 20);
      this.m_PitchRollRadioButton.TabIndex = 14;
      this.m_PitchRollRadioButton.TabStop = true;
      this.m_PitchRollRadioButton.Text = "PRH";
      this.m_PitchRollRadioButton.UserModified = false;
      this.m_PitchRollRadioButton.UseVisualStyleBackColor = true;
      this.m_PitchRollRadioButton.CheckedChanged += new System.EventHandler(this.m_PitchRollRadioButton_CheckedChanged);

      this.m_DepthRadioButton.AllowClick = true;
      this.m_DepthRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_DepthRadioButton.AutoSize = true;
      this.m_DepthRadioButton.BackColor = System.Drawing.Color.Black;
      this.m_DepthRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_DepthRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_DepthRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
      this.m_DepthRadioButton.HighlightForeColor = System.Drawing.Color.Black;
      this.m_DepthRadioButton.HighlightOnUserModify = false;
      this.m_DepthRadioButton.Location = new System.Drawing.Point(27, 21);
      this.m_DepthRadioButton.Margin = new System.Windows.Forms.Padding(5);
      this.m_DepthRadioButton.Name = "m_DepthRadioButton";
      this.m_DepthRadioButton.Size = new System.Drawing.Size(58, 20);
      this.m_DepthRadioButton.TabIndex = 14;
      this.m_DepthRadioButton.TabStop = true;
      this.m_DepthRadioButton.Text = "Depth";
      this.m_DepthRadioButton.UserModified = false;
      this.m_DepthRadioButton.UseVisualStyleBackColor = true;
      this.m_DepthRadioButton.CheckedChanged += new System.EventHandler(this.m_DepthRadioButton_CheckedChanged);
      this.m_DataPointsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.m_DataPointsCheckBox.AutoSize = true;
      this.m_DataPointsCheckBox.BackColor = System.Drawing.Color.Black;
      this.m_DataPointsCheckBox.Checked = true;
      this.m_DataPointsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this.m_DataPointsCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_DataPointsCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_DataPointsCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
      this.m_DataPointsCheckBox.HighlightForeColor = System.Drawing.Color.Black;
      this.m_DataPointsCheckBox.HighlightOnUserModify = false;
      this.m_DataPointsCheckBox.Location = new System.Drawing.Point(270, 78);
      this.m_DataPointsCheckBox.Margin = new System.Windows.Forms.Padding(5);
      this.m_DataPointsCheckBox.Name = "m_DataPointsCheckBox";
      this.m_DataPointsCheckBox.Size = new System.Drawing.Size(89, 20);
      this.m_DataPointsCheckBox.TabIndex = 12;
      this.m_DataPointsCheckBox.Text = "Data Points";
      this.m_DataPointsCheckBox.UserModified = false;
      this.m_DataPointsCheckBox.UseVisualStyleBackColor = false;
      this.m_DataPointsCheckBox.CheckedChanged += new System.EventHandler(this.m_DataPointsCheckBox_CheckedChanged);

      this.m_AlarmThresholdsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.m_AlarmThresholdsCheckBox.AutoSize = true;
      this.m_AlarmThresholdsCheckBox.BackColor = System.Drawing.Color.Black;
      this.m_AlarmThresholdsCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_AlarmThresholdsCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_AlarmThresholdsCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
      this.m_AlarmThresholdsCheckBox.HighlightForeColor = System.Drawing.Color.Black;
      this.m_AlarmThresholdsCheckBox.HighlightOnUserModify = false;
      this.m_AlarmThresholdsCheckBox.Location = new System.Drawing.Point(270, 50);
      this.m_AlarmThresholdsCheckBox.Margin = new System.Windows.Forms.Padding(5);
      this.m_AlarmThresholdsCheckBox.Name = "m_AlarmThresholdsCheckBox";
      this.m_AlarmThresholdsCheckBox.Size = new System.Drawing.Size(122, 20);
      this.m_AlarmThresholdsCheckBox.TabIndex = 12;
      this.m_AlarmThresholdsCheckBox.Text = "Alarm Thresholds";
      this.m_AlarmThresholdsCheckBox.UserModified = false;
      this.m_AlarmThresholdsCheckBox.UseVisualStyleBackColor = true;
      this.m_AlarmThresholdsCheckBox.CheckedChanged += new System.EventHandler(this.m_AlarmThresholdsCheckBox_CheckedChanged);

      this.m_ZoomToFitCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.m_ZoomToFitCheckBox.AutoSize = true;
      this.m_ZoomToFitCheckBox.BackColor = System.Drawing.Color.Black;
      this.m_ZoomToFitCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_ZoomToFitCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_ZoomToFitCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
      this.m_ZoomToFitCheckBox.HighlightForeColor = System.Drawing.Color.Black;
      this.m_ZoomToFitCheckBox.HighlightOnUserModify = false;
      this.m_ZoomToFitCheckBox.Location = new System.Drawing.Point(270, 22);
      this.m_ZoomToFitCheckBox.Margin = new System.Windows.Forms.Padding(5);
      this.m_ZoomToFitCheckBox.Name = "m_ZoomToFitCheckBox";
      this.m_ZoomToFitCheckBox.Size = new System.Drawing.Size(130, 20);
      this.m_ZoomToFitCheckBox.TabIndex = 12;
      this.m_ZoomToFitCheckBox.Text = "Always Zoom to Fit";
      this.m_ZoomToFitCheckBox.UserModified = false;
      this.m_ZoomToFitCheckBox.UseVisualStyleBackColor = false;
      this.m_ZoomToFitCheckBox.CheckedChanged += new System.EventHandler(this.m_ZoomToFitCheckBox_CheckedChanged);

      this.m_GraphsTabPage.Controls.Add(this.m_BeaconObservationPlot);
      this.m_GraphsTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_GraphsTabPage.ImageIndex = -1;
      this.m_GraphsTabPage.Location = new System.Drawing.Point(4, 39);
      this.m_GraphsTabPage.Name = "m_GraphsTabPage";
      this.m_GraphsTabPage.Size = new System.Drawing.Size(1153, 516);
      this.m_GraphsTabPage.TabIndex = 1;
      this.m_GraphsTabPage.Text = "Graphs";

      this.m_BeaconObservationPlot.AutoSize = true;
      this.m_BeaconObservationPlot.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.m_BeaconObservationPlot.BackColor = System.Drawing.Color.Black;
      this.m_BeaconObservationPlot.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_BeaconObservationPlot.Location = new System.Drawing.Point(0, 0);
      this.m_BeaconObservationPlot.Name = "m_BeaconObservationPlot";
      this.m_BeaconObservationPlot.Size = new System.Drawing.Size(1153, 516);
      this.m_BeaconObservationPlot.TabIndex = 0;

      this.m_BeaconDataTabPage.Controls.Add(this.m_BeaconDataTable);
      this.m_BeaconDataTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_BeaconDataTabPage.ImageIndex = -1;
      this.m_BeaconDataTabPage.Location = new System.Drawing.Point(4, 39);
      this.m_BeaconDataTabPage.Name = "m_BeaconDataTabPage";
      this.m_BeaconDataTabPage.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.m_BeaconDataTabPage.Size = new System.Drawing.Size(1153, 516);
      this.m_BeaconDataTabPage.TabIndex = 2;
      this.m_BeaconDataTabPage.Text = "Beacon Data";

      this.m_BeaconDataTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_BeaconDataTable.BackColor = System.Drawing.Color.Black;
      this.m_BeaconDataTable.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_BeaconDataTable.Location = new System.Drawing.Point(0, 0);
      this.m_BeaconDataTable.Name = "m_BeaconDataTable";
      this.m_BeaconDataTable.Size = new System.Drawing.Size(1153, 516);
      this.m_BeaconDataTable.TabIndex = 0;

      this.m_BSMTabControl.ActiveColor = System.Drawing.Color.Black;
      this.m_BSMTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.m_BSMTabControl.BackColor = System.Drawing.Color.Black;
      this.m_BSMTabControl.BorderColor = System.Drawing.Color.Black;
      this.m_BSMTabControl.Controls.Add(this.m_GraphsTabPage);
      this.m_BSMTabControl.Controls.Add(this.m_BeaconDataTabPage);
      this.m_BSMTabControl.ForeColor = System.Drawing.Color.SteelBlue;
      this.m_BSMTabControl.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
      this.m_BSMTabControl.ImageIndex = -1;
      this.m_BSMTabControl.ImageList = null;
      this.m_BSMTabControl.InactiveColor = System.Drawing.Color.Black;
      this.m_BSMTabControl.Location = new System.Drawing.Point(0, 0);
      this.m_BSMTabControl.Name = "m_BSMTabControl";
      this.m_BSMTabControl.ScrollButtonStyle = NavScrollButtonStyle.Clamped;
      this.m_BSMTabControl.SelectedIndex = 0;
      this.m_BSMTabControl.SelectedTab = this.m_GraphsTabPage;
      this.m_BSMTabControl.ShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
      this.m_BSMTabControl.Size = new System.Drawing.Size(1161, 559);
      this.m_BSMTabControl.TabDock = System.Windows.Forms.DockStyle.Top;
      this.m_BSMTabControl.TabDrawer = this.m_RoundedTabRenderer;
      this.m_BSMTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.m_BSMTabControl.TabIndex = 1;
      this.m_BSMTabControl.Text = "m_BeaconTabControl";
      this.m_BSMTabControl.TabChanged += new System.EventHandler(this.m_TabControl_TabChanged);
      this.toolTip1.AutomaticDelay = 0;

      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.ClientSize = new System.Drawing.Size(1169, 733);
      this.Controls.Add(this.lineControl2);
      this.Controls.Add(this.lineControl3);
      this.Controls.Add(this.lineControl1);
      this.Controls.Add(this.m_ProfileControlGroupBox);
      this.Controls.Add(this.m_GeneralGroupBox);
      this.Controls.Add(this.m_ResortByDepthButton);
      this.Controls.Add(this.m_ErrorStatusLabel);
      this.Controls.Add(this.m_CollectionModeLabel);
      this.Controls.Add(this.m_BSMTabControl);
      this.Controls.Add(this.m_CancelProfileRequestButton);
      this.Controls.Add(this.m_GetSensorDataNowButton);
      this.Controls.Add(this.m_ConfigButton);
      this.Controls.Add(this.m_CloseButton);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(1177, 760);
      this.Name = "BSMMainForm";
      this.Text = "Sensor Monitoring";
      this.Load += new System.EventHandler(this.RPSMainForm_Load);
      this.m_GeneralGroupBox.ResumeLayout(false);
      this.m_ProfileControlGroupBox.ResumeLayout(false);
      this.m_ProfileControlGroupBox.PerformLayout();
      this.m_GraphsTabPage.ResumeLayout(false);
      this.m_GraphsTabPage.PerformLayout();
      this.m_BeaconDataTabPage.ResumeLayout(false);
      this.m_BSMTabControl.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion


    private StandardButton m_ConfigButton;
    private StandardButton m_CloseButton;
    private StandardButton m_GetSensorDataNowButton;
    private StandardButton m_CancelProfileRequestButton;
    private StandardLabel m_CollectionModeLabel;
    private StandardButton m_ResortByDepthButton;
    private System.Windows.Forms.Label m_History;
    protected StandardGroupBox m_GeneralGroupBox;
    private System.Windows.Forms.Label m_Current;
    private Ixmebex.UIControls.LineControl lineControl1;
    private StandardLabel m_ErrorStatusLabel;
    private Ixmebex.UIControls.LineControl lineControl2;
    private Ixmebex.UIControls.LineControl lineControl3;
    protected StandardGroupBox m_ProfileControlGroupBox;
    private StandardCheckBox m_ZoomToFitCheckBox;
    private StandardRadioButton m_TemperatureRadioButton;
    private StandardRadioButton m_PitchRollRadioButton;
    private StandardRadioButton m_DepthRadioButton;
    private RoundedTabDrawer m_RoundedTabRenderer;
    private NavTabPage m_GraphsTabPage;
    private NavTabPage m_BeaconDataTabPage;
    private NavTabControl m_BSMTabControl;
    private StandardRadioButton m_TiltRadioButton;
    private BSMBeaconObservationPlots m_BeaconObservationPlot;
    private BSMBeaconDataTable m_BeaconDataTable;
    private StandardCheckBox m_AlarmThresholdsCheckBox;
    private StandardRadioButton m_SoundSpeedRadioButton;
    private StandardCheckBox m_DataPointsCheckBox;
    private System.Windows.Forms.ToolTip toolTip1;

  }
}
