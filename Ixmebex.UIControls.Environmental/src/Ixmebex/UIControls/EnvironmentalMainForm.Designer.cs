namespace Ixmebex.UIControls
{
	partial class EnvironmentalMainForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnvironmentalMainForm));
			this.m_CancelButton = new StandardButton();
			this.m_SoundSpeedGroupBox = new StandardGroupBox();
			this.m_CalculateTransceiverSoundSpeedButton = new StandardButton();
			this.m_CalculateMeanSoundSpeedButton = new StandardButton();
			this.m_GetProfileFromPositionButton = new StandardButton();
			this.m_AutoSoundSpeedGpsErrorLabel = new StandardLabel();
			this.m_SVSensorTextBox = new StandardTextBox();
			this.m_LabelProfileHeader = new StandardLabel();
			this.m_SoundSpeedSensorRadioButton = new StandardRadioButton();
			this.m_XYView = new XYView();
			this.standardLabel1 = new StandardLabel();
			this.label2 = new StandardLabel();
			this.m_DefaultSoundSpeedRadioButton = new StandardRadioButton();
			this.m_SurfaceSoundSpeed = new SpeedBox();
			this.m_SSPFileNameLabel = new StandardLabel();
			this.m_MeanSoundSpeed = new SpeedBox();
			this.label1 = new StandardLabel();
			this.m_SoundSpeedProfileRadioButton = new StandardRadioButton();
			this.m_LoadSSPButton = new StandardButton();
			this.m_MaximumRange = new RangeBox();
			this.label3 = new StandardLabel();
			this.m_OKButton = new StandardButton();
			this.standardGroupBox1 = new StandardGroupBox();
			this.m_AtmosphericPressureBox = new PressureBox();
			this.PressureDepthGPSErrorMessageLabel = new StandardLabel();
			this.m_AutoLatitudeFromGPSCheckBox = new StandardCheckBox();
			this.m_PressureToDepthLatitudeDecimalDegrees = new NumericBox();
			this.m_DegreeSymbol = new System.Windows.Forms.Label();
			this.standardLabel4 = new StandardLabel();
			this.standardLabel3 = new StandardLabel();
			this.m_SoundSpeedGroupBox.SuspendLayout();
			this.standardGroupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
			this.m_CancelButton.BorderWidth = 2;
			this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_CancelButton.Checked = false;
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CancelButton.HideImageWhenDisabled = false;
			this.m_CancelButton.HorizontalImageOverlapWithText = 0;
			this.m_CancelButton.Image = null;
			this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CancelButton.InsideBorderMargin = 2;
			this.m_CancelButton.Label = "Cancel";
			this.m_CancelButton.Location = new System.Drawing.Point(504, 656);
			this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.OrangeLook = false;
			this.m_CancelButton.PressShift = 2;
			this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
			this.m_CancelButton.TabIndex = 13;
			this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_CancelButton.Toggle = false;
			this.m_CancelButton.UseButtonPressedBorderColour = true;
			this.m_CancelButton.VerticalTextShift = 0;
			this.m_CancelButton.Click += new StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
			// 
			// m_SoundSpeedGroupBox
			// 
			this.m_SoundSpeedGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_SoundSpeedGroupBox.BackColor = System.Drawing.Color.Black;
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_CalculateTransceiverSoundSpeedButton);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_CalculateMeanSoundSpeedButton);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_GetProfileFromPositionButton);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_AutoSoundSpeedGpsErrorLabel);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_SVSensorTextBox);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_LabelProfileHeader);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_SoundSpeedSensorRadioButton);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_XYView);
			this.m_SoundSpeedGroupBox.Controls.Add(this.standardLabel1);
			this.m_SoundSpeedGroupBox.Controls.Add(this.label2);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_DefaultSoundSpeedRadioButton);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_SurfaceSoundSpeed);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_SSPFileNameLabel);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_MeanSoundSpeed);
			this.m_SoundSpeedGroupBox.Controls.Add(this.label1);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_SoundSpeedProfileRadioButton);
			this.m_SoundSpeedGroupBox.Controls.Add(this.m_LoadSSPButton);
			this.m_SoundSpeedGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_SoundSpeedGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_SoundSpeedGroupBox.Location = new System.Drawing.Point(15, 11);
			this.m_SoundSpeedGroupBox.Name = "m_SoundSpeedGroupBox";
			this.m_SoundSpeedGroupBox.Size = new System.Drawing.Size(569, 532);
			this.m_SoundSpeedGroupBox.TabIndex = 15;
			this.m_SoundSpeedGroupBox.TabStop = false;
			this.m_SoundSpeedGroupBox.Text = "Sound Speed";
			// 
			// m_CalculateTransceiverSoundSpeedButton
			// 
			this.m_CalculateTransceiverSoundSpeedButton.BackColor = System.Drawing.Color.Transparent;
			this.m_CalculateTransceiverSoundSpeedButton.BorderWidth = 2;
			this.m_CalculateTransceiverSoundSpeedButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_CalculateTransceiverSoundSpeedButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_CalculateTransceiverSoundSpeedButton.Checked = false;
			this.m_CalculateTransceiverSoundSpeedButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_CalculateTransceiverSoundSpeedButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CalculateTransceiverSoundSpeedButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CalculateTransceiverSoundSpeedButton.HideImageWhenDisabled = false;
			this.m_CalculateTransceiverSoundSpeedButton.HorizontalImageOverlapWithText = 0;
			this.m_CalculateTransceiverSoundSpeedButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CalculateTransceiverSoundSpeedButton.Image")));
			this.m_CalculateTransceiverSoundSpeedButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CalculateTransceiverSoundSpeedButton.InsideBorderMargin = 2;
			this.m_CalculateTransceiverSoundSpeedButton.Label = "";
			this.m_CalculateTransceiverSoundSpeedButton.Location = new System.Drawing.Point(381, 106);
			this.m_CalculateTransceiverSoundSpeedButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_CalculateTransceiverSoundSpeedButton.Name = "m_CalculateTransceiverSoundSpeedButton";
			this.m_CalculateTransceiverSoundSpeedButton.OrangeLook = false;
			this.m_CalculateTransceiverSoundSpeedButton.PressShift = 2;
			this.m_CalculateTransceiverSoundSpeedButton.Size = new System.Drawing.Size(39, 36);
			this.m_CalculateTransceiverSoundSpeedButton.TabIndex = 76;
			this.m_CalculateTransceiverSoundSpeedButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CalculateTransceiverSoundSpeedButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_CalculateTransceiverSoundSpeedButton.Toggle = false;
			this.m_CalculateTransceiverSoundSpeedButton.UseButtonPressedBorderColour = true;
			this.m_CalculateTransceiverSoundSpeedButton.VerticalTextShift = 0;
			this.m_CalculateTransceiverSoundSpeedButton.Click += new StandardButton.StandardButtonDelegate(this.m_CalculateTransceiverSoundSpeedButton_Click);
			// 
			// m_CalculateMeanSoundSpeedButton
			// 
			this.m_CalculateMeanSoundSpeedButton.BackColor = System.Drawing.Color.Transparent;
			this.m_CalculateMeanSoundSpeedButton.BorderWidth = 2;
			this.m_CalculateMeanSoundSpeedButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_CalculateMeanSoundSpeedButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_CalculateMeanSoundSpeedButton.Checked = false;
			this.m_CalculateMeanSoundSpeedButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_CalculateMeanSoundSpeedButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CalculateMeanSoundSpeedButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CalculateMeanSoundSpeedButton.HideImageWhenDisabled = false;
			this.m_CalculateMeanSoundSpeedButton.HorizontalImageOverlapWithText = 0;
			this.m_CalculateMeanSoundSpeedButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CalculateMeanSoundSpeedButton.Image")));
			this.m_CalculateMeanSoundSpeedButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CalculateMeanSoundSpeedButton.InsideBorderMargin = 2;
			this.m_CalculateMeanSoundSpeedButton.Label = "";
			this.m_CalculateMeanSoundSpeedButton.Location = new System.Drawing.Point(381, 72);
			this.m_CalculateMeanSoundSpeedButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_CalculateMeanSoundSpeedButton.Name = "m_CalculateMeanSoundSpeedButton";
			this.m_CalculateMeanSoundSpeedButton.OrangeLook = false;
			this.m_CalculateMeanSoundSpeedButton.PressShift = 2;
			this.m_CalculateMeanSoundSpeedButton.Size = new System.Drawing.Size(39, 36);
			this.m_CalculateMeanSoundSpeedButton.TabIndex = 75;
			this.m_CalculateMeanSoundSpeedButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CalculateMeanSoundSpeedButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_CalculateMeanSoundSpeedButton.Toggle = false;
			this.m_CalculateMeanSoundSpeedButton.UseButtonPressedBorderColour = true;
			this.m_CalculateMeanSoundSpeedButton.VerticalTextShift = 0;
			this.m_CalculateMeanSoundSpeedButton.Click += new StandardButton.StandardButtonDelegate(this.m_CalculateMeanSoundSpeedButton_Click_1);
			// 
			// m_GetProfileFromPositionButton
			// 
			this.m_GetProfileFromPositionButton.BackColor = System.Drawing.Color.Transparent;
			this.m_GetProfileFromPositionButton.BorderWidth = 2;
			this.m_GetProfileFromPositionButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_GetProfileFromPositionButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_GetProfileFromPositionButton.Checked = false;
			this.m_GetProfileFromPositionButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_GetProfileFromPositionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_GetProfileFromPositionButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_GetProfileFromPositionButton.HideImageWhenDisabled = false;
			this.m_GetProfileFromPositionButton.HorizontalImageOverlapWithText = 0;
			this.m_GetProfileFromPositionButton.Image = null;
			this.m_GetProfileFromPositionButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_GetProfileFromPositionButton.InsideBorderMargin = 2;
			this.m_GetProfileFromPositionButton.Label = "Estimated Profile";
			this.m_GetProfileFromPositionButton.Location = new System.Drawing.Point(184, 178);
			this.m_GetProfileFromPositionButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_GetProfileFromPositionButton.Name = "m_GetProfileFromPositionButton";
			this.m_GetProfileFromPositionButton.OrangeLook = false;
			this.m_GetProfileFromPositionButton.PressShift = 2;
			this.m_GetProfileFromPositionButton.Size = new System.Drawing.Size(138, 38);
			this.m_GetProfileFromPositionButton.TabIndex = 74;
			this.m_GetProfileFromPositionButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_GetProfileFromPositionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_GetProfileFromPositionButton.Toggle = false;
			this.m_GetProfileFromPositionButton.UseButtonPressedBorderColour = true;
			this.m_GetProfileFromPositionButton.VerticalTextShift = 0;
			this.m_GetProfileFromPositionButton.Click += new StandardButton.StandardButtonDelegate(this.m_GetProfileFromPositionButton_Click);
			// 
			// m_AutoSoundSpeedGpsErrorLabel
			// 
			this.m_AutoSoundSpeedGpsErrorLabel.AutoSize = true;
			this.m_AutoSoundSpeedGpsErrorLabel.BackColor = System.Drawing.Color.Black;
			this.m_AutoSoundSpeedGpsErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_AutoSoundSpeedGpsErrorLabel.ForeColor = System.Drawing.Color.Red;
			this.m_AutoSoundSpeedGpsErrorLabel.Location = new System.Drawing.Point(326, 188);
			this.m_AutoSoundSpeedGpsErrorLabel.Name = "m_AutoSoundSpeedGpsErrorLabel";
			this.m_AutoSoundSpeedGpsErrorLabel.Size = new System.Drawing.Size(181, 15);
			this.m_AutoSoundSpeedGpsErrorLabel.TabIndex = 34;
			this.m_AutoSoundSpeedGpsErrorLabel.Text = "No operational GNSS detected. ";
			this.m_AutoSoundSpeedGpsErrorLabel.Visible = false;
			// 
			// m_SVSensorTextBox
			// 
			this.m_SVSensorTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.m_SVSensorTextBox.BackColor = System.Drawing.Color.Black;
			this.m_SVSensorTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_SVSensorTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.m_SVSensorTextBox.ForeColor = System.Drawing.Color.LightBlue;
			this.m_SVSensorTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_SVSensorTextBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_SVSensorTextBox.HighlightOnUserModify = true;
			this.m_SVSensorTextBox.Location = new System.Drawing.Point(102, 482);
			this.m_SVSensorTextBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_SVSensorTextBox.Multiline = true;
			this.m_SVSensorTextBox.MultilineSupportsEnter = false;
			this.m_SVSensorTextBox.Name = "m_SVSensorTextBox";
			this.m_SVSensorTextBox.ReadOnly = true;
			this.m_SVSensorTextBox.Size = new System.Drawing.Size(176, 28);
			this.m_SVSensorTextBox.TabIndex = 28;
			this.m_SVSensorTextBox.UserModified = false;
			// 
			// m_LabelProfileHeader
			// 
			this.m_LabelProfileHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
			this.m_LabelProfileHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_LabelProfileHeader.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_LabelProfileHeader.Location = new System.Drawing.Point(290, 270);
			this.m_LabelProfileHeader.Name = "m_LabelProfileHeader";
			this.m_LabelProfileHeader.Size = new System.Drawing.Size(273, 103);
			this.m_LabelProfileHeader.TabIndex = 16;
			// 
			// m_SoundSpeedSensorRadioButton
			// 
			this.m_SoundSpeedSensorRadioButton.AllowClick = true;
			this.m_SoundSpeedSensorRadioButton.AutoCheck = false;
			this.m_SoundSpeedSensorRadioButton.AutoSize = true;
			this.m_SoundSpeedSensorRadioButton.BackColor = System.Drawing.Color.Black;
			this.m_SoundSpeedSensorRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_SoundSpeedSensorRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_SoundSpeedSensorRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_SoundSpeedSensorRadioButton.HighlightForeColor = System.Drawing.Color.Black;
			this.m_SoundSpeedSensorRadioButton.HighlightOnUserModify = true;
			this.m_SoundSpeedSensorRadioButton.Location = new System.Drawing.Point(41, 452);
			this.m_SoundSpeedSensorRadioButton.Margin = new System.Windows.Forms.Padding(5);
			this.m_SoundSpeedSensorRadioButton.Name = "m_SoundSpeedSensorRadioButton";
			this.m_SoundSpeedSensorRadioButton.Size = new System.Drawing.Size(143, 20);
			this.m_SoundSpeedSensorRadioButton.TabIndex = 27;
			this.m_SoundSpeedSensorRadioButton.Text = "Sound Speed Sensor";
			this.m_SoundSpeedSensorRadioButton.UserModified = false;
			this.m_SoundSpeedSensorRadioButton.UseVisualStyleBackColor = false;
			this.m_SoundSpeedSensorRadioButton.CheckedChanged += new System.EventHandler(this.m_SoundSpeedSensorRadioButton_CheckedChanged);
			this.m_SoundSpeedSensorRadioButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_XYView
			// 
			this.m_XYView.AxesColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
			this.m_XYView.BackColor = System.Drawing.Color.Black;
			this.m_XYView.BottomColor = System.Drawing.Color.Black;
			this.m_XYView.DisableUserInteraction = true;
			this.m_XYView.Font = new System.Drawing.Font("Arial", 8F);
			this.m_XYView.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.m_XYView.InvertYAxis = false;
			this.m_XYView.Location = new System.Drawing.Point(62, 235);
			this.m_XYView.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.m_XYView.Name = "m_XYView";
			this.m_XYView.PixelClearanceBottom = 20;
			this.m_XYView.PixelClearanceLeft = 20;
			this.m_XYView.PixelClearanceRight = 5;
			this.m_XYView.PixelClearanceTop = 5;
			this.m_XYView.PixelsBetweenMarkers = 10;
			this.m_XYView.ShowAxes = true;
			this.m_XYView.ShowGrid = true;
			this.m_XYView.ShowLabels = true;
			this.m_XYView.ShowScale = false;
			this.m_XYView.Size = new System.Drawing.Size(222, 209);
			this.m_XYView.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
			this.m_XYView.TabIndex = 24;
			this.m_XYView.TextColor = System.Drawing.Color.DimGray;
			this.m_XYView.TopColor = System.Drawing.Color.Black;
			this.m_XYView.XAxisLabel = "Speed";
			this.m_XYView.XMin = 0F;
			this.m_XYView.XSpan = 100F;
			this.m_XYView.YAxisLabel = "Depth";
			this.m_XYView.YMin = 0F;
			this.m_XYView.YSpan = 100F;
			// 
			// standardLabel1
			// 
			this.standardLabel1.AutoSize = true;
			this.standardLabel1.BackColor = System.Drawing.Color.Black;
			this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel1.Location = new System.Drawing.Point(99, 82);
			this.standardLabel1.Name = "standardLabel1";
			this.standardLabel1.Size = new System.Drawing.Size(128, 15);
			this.standardLabel1.TabIndex = 26;
			this.standardLabel1.Text = "Mean Ranging Sound";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Black;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.label2.ForeColor = System.Drawing.Color.SteelBlue;
			this.label2.Location = new System.Drawing.Point(117, 116);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(109, 15);
			this.label2.TabIndex = 26;
			this.label2.Text = "Transceiver Sound";
			// 
			// m_DefaultSoundSpeedRadioButton
			// 
			this.m_DefaultSoundSpeedRadioButton.AllowClick = true;
			this.m_DefaultSoundSpeedRadioButton.AutoCheck = false;
			this.m_DefaultSoundSpeedRadioButton.AutoSize = true;
			this.m_DefaultSoundSpeedRadioButton.BackColor = System.Drawing.Color.Black;
			this.m_DefaultSoundSpeedRadioButton.Checked = true;
			this.m_DefaultSoundSpeedRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_DefaultSoundSpeedRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_DefaultSoundSpeedRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_DefaultSoundSpeedRadioButton.HighlightForeColor = System.Drawing.Color.Black;
			this.m_DefaultSoundSpeedRadioButton.HighlightOnUserModify = true;
			this.m_DefaultSoundSpeedRadioButton.Location = new System.Drawing.Point(41, 46);
			this.m_DefaultSoundSpeedRadioButton.Margin = new System.Windows.Forms.Padding(5);
			this.m_DefaultSoundSpeedRadioButton.Name = "m_DefaultSoundSpeedRadioButton";
			this.m_DefaultSoundSpeedRadioButton.Size = new System.Drawing.Size(97, 20);
			this.m_DefaultSoundSpeedRadioButton.TabIndex = 24;
			this.m_DefaultSoundSpeedRadioButton.TabStop = true;
			this.m_DefaultSoundSpeedRadioButton.Text = "Fixed Values";
			this.m_DefaultSoundSpeedRadioButton.UserModified = false;
			this.m_DefaultSoundSpeedRadioButton.UseVisualStyleBackColor = false;
			this.m_DefaultSoundSpeedRadioButton.CheckedChanged += new System.EventHandler(this.m_DefaultSoundSpeedRadioButton_CheckedChanged);
			this.m_DefaultSoundSpeedRadioButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_SurfaceSoundSpeed
			// 
			this.m_SurfaceSoundSpeed.AutoSize = true;
			this.m_SurfaceSoundSpeed.BackColor = System.Drawing.Color.Black;
			this.m_SurfaceSoundSpeed.DecimalPlaces = ((uint)(1u));
			this.m_SurfaceSoundSpeed.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_SurfaceSoundSpeed.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_SurfaceSoundSpeed.HighlightForeColor = System.Drawing.Color.Black;
			this.m_SurfaceSoundSpeed.HighlightOnUserModify = true;
			this.m_SurfaceSoundSpeed.Location = new System.Drawing.Point(219, 110);
			this.m_SurfaceSoundSpeed.Margin = new System.Windows.Forms.Padding(5);
			this.m_SurfaceSoundSpeed.MaxValue = 1600D;
			this.m_SurfaceSoundSpeed.MinValue = 1400D;
			this.m_SurfaceSoundSpeed.Name = "m_SurfaceSoundSpeed";
			this.m_SurfaceSoundSpeed.ReadOnly = false;
			this.m_SurfaceSoundSpeed.Size = new System.Drawing.Size(156, 26);
			this.m_SurfaceSoundSpeed.Speed = 1466D;
			this.m_SurfaceSoundSpeed.SpeedLabel = "Speed";
			this.m_SurfaceSoundSpeed.TabIndex = 25;
			this.m_SurfaceSoundSpeed.UserModified = false;
			this.m_SurfaceSoundSpeed.Valid = true;
			// 
			// m_SSPFileNameLabel
			// 
			this.m_SSPFileNameLabel.AutoSize = true;
			this.m_SSPFileNameLabel.BackColor = System.Drawing.Color.Black;
			this.m_SSPFileNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_SSPFileNameLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_SSPFileNameLabel.Location = new System.Drawing.Point(96, 217);
			this.m_SSPFileNameLabel.Name = "m_SSPFileNameLabel";
			this.m_SSPFileNameLabel.Size = new System.Drawing.Size(198, 15);
			this.m_SSPFileNameLabel.TabIndex = 22;
			this.m_SSPFileNameLabel.Text = "<No Sound Speed Profile Loaded>";
			// 
			// m_MeanSoundSpeed
			// 
			this.m_MeanSoundSpeed.AutoSize = true;
			this.m_MeanSoundSpeed.BackColor = System.Drawing.Color.Black;
			this.m_MeanSoundSpeed.DecimalPlaces = ((uint)(1u));
			this.m_MeanSoundSpeed.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_MeanSoundSpeed.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_MeanSoundSpeed.HighlightForeColor = System.Drawing.Color.Black;
			this.m_MeanSoundSpeed.HighlightOnUserModify = true;
			this.m_MeanSoundSpeed.Location = new System.Drawing.Point(219, 77);
			this.m_MeanSoundSpeed.Margin = new System.Windows.Forms.Padding(5);
			this.m_MeanSoundSpeed.MaxValue = 1600D;
			this.m_MeanSoundSpeed.MinValue = 1400D;
			this.m_MeanSoundSpeed.Name = "m_MeanSoundSpeed";
			this.m_MeanSoundSpeed.ReadOnly = false;
			this.m_MeanSoundSpeed.Size = new System.Drawing.Size(156, 26);
			this.m_MeanSoundSpeed.Speed = 1466D;
			this.m_MeanSoundSpeed.SpeedLabel = "Speed";
			this.m_MeanSoundSpeed.TabIndex = 23;
			this.m_MeanSoundSpeed.UserModified = false;
			this.m_MeanSoundSpeed.Valid = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Black;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.label1.ForeColor = System.Drawing.Color.SteelBlue;
			this.label1.Location = new System.Drawing.Point(11, 23);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(350, 15);
			this.label1.TabIndex = 20;
			this.label1.Text = "Select one of the following methods to determine sound speed.";
			// 
			// m_SoundSpeedProfileRadioButton
			// 
			this.m_SoundSpeedProfileRadioButton.AllowClick = true;
			this.m_SoundSpeedProfileRadioButton.AutoCheck = false;
			this.m_SoundSpeedProfileRadioButton.AutoSize = true;
			this.m_SoundSpeedProfileRadioButton.BackColor = System.Drawing.Color.Black;
			this.m_SoundSpeedProfileRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_SoundSpeedProfileRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_SoundSpeedProfileRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_SoundSpeedProfileRadioButton.HighlightForeColor = System.Drawing.Color.Black;
			this.m_SoundSpeedProfileRadioButton.HighlightOnUserModify = true;
			this.m_SoundSpeedProfileRadioButton.Location = new System.Drawing.Point(41, 152);
			this.m_SoundSpeedProfileRadioButton.Margin = new System.Windows.Forms.Padding(5);
			this.m_SoundSpeedProfileRadioButton.Name = "m_SoundSpeedProfileRadioButton";
			this.m_SoundSpeedProfileRadioButton.Size = new System.Drawing.Size(139, 20);
			this.m_SoundSpeedProfileRadioButton.TabIndex = 19;
			this.m_SoundSpeedProfileRadioButton.TabStop = true;
			this.m_SoundSpeedProfileRadioButton.Text = "Sound Speed Profile";
			this.m_SoundSpeedProfileRadioButton.UserModified = false;
			this.m_SoundSpeedProfileRadioButton.UseVisualStyleBackColor = false;
			this.m_SoundSpeedProfileRadioButton.CheckedChanged += new System.EventHandler(this.m_SoundSpeedProfileRadioButton_CheckedChanged);
			this.m_SoundSpeedProfileRadioButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// m_LoadSSPButton
			// 
			this.m_LoadSSPButton.BackColor = System.Drawing.Color.Transparent;
			this.m_LoadSSPButton.BorderWidth = 2;
			this.m_LoadSSPButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_LoadSSPButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_LoadSSPButton.Checked = false;
			this.m_LoadSSPButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_LoadSSPButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_LoadSSPButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_LoadSSPButton.HideImageWhenDisabled = true;
			this.m_LoadSSPButton.HorizontalImageOverlapWithText = 0;
			this.m_LoadSSPButton.Image = null;
			this.m_LoadSSPButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_LoadSSPButton.InsideBorderMargin = 2;
			this.m_LoadSSPButton.Label = "Load ...";
			this.m_LoadSSPButton.Location = new System.Drawing.Point(102, 178);
			this.m_LoadSSPButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_LoadSSPButton.Name = "m_LoadSSPButton";
			this.m_LoadSSPButton.OrangeLook = false;
			this.m_LoadSSPButton.PressShift = 2;
			this.m_LoadSSPButton.Size = new System.Drawing.Size(80, 38);
			this.m_LoadSSPButton.TabIndex = 13;
			this.m_LoadSSPButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_LoadSSPButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_LoadSSPButton.Toggle = false;
			this.m_LoadSSPButton.UseButtonPressedBorderColour = true;
			this.m_LoadSSPButton.VerticalTextShift = 0;
			this.m_LoadSSPButton.Click += new StandardButton.StandardButtonDelegate(this.m_LoadSSPButton_Click);
			// 
			// m_MaximumRange
			// 
			this.m_MaximumRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_MaximumRange.AutoSize = true;
			this.m_MaximumRange.BackColor = System.Drawing.Color.Black;
			this.m_MaximumRange.DecimalPlaces = ((uint)(0u));
			this.m_MaximumRange.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_MaximumRange.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_MaximumRange.HighlightForeColor = System.Drawing.Color.Black;
			this.m_MaximumRange.HighlightOnUserModify = true;
			this.m_MaximumRange.Location = new System.Drawing.Point(77, 668);
			this.m_MaximumRange.Margin = new System.Windows.Forms.Padding(5);
			this.m_MaximumRange.Name = "m_MaximumRange";
			this.m_MaximumRange.Range = 2000D;
			this.m_MaximumRange.RangeLabel = "Range";
			this.m_MaximumRange.ReadOnly = false;
			this.m_MaximumRange.Size = new System.Drawing.Size(157, 26);
			this.m_MaximumRange.TabIndex = 16;
			this.m_MaximumRange.UserModified = false;
			this.m_MaximumRange.Valid = true;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.Black;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.label3.ForeColor = System.Drawing.Color.SteelBlue;
			this.label3.Location = new System.Drawing.Point(26, 674);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(61, 15);
			this.label3.TabIndex = 21;
			this.label3.Text = "Operating";
			// 
			// m_OKButton
			// 
			this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_OKButton.BackColor = System.Drawing.Color.Transparent;
			this.m_OKButton.BorderWidth = 2;
			this.m_OKButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_OKButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_OKButton.Checked = false;
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_OKButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_OKButton.HideImageWhenDisabled = true;
			this.m_OKButton.HorizontalImageOverlapWithText = 0;
			this.m_OKButton.Image = null;
			this.m_OKButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_OKButton.InsideBorderMargin = 2;
			this.m_OKButton.Label = "OK";
			this.m_OKButton.Location = new System.Drawing.Point(422, 656);
			this.m_OKButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.OrangeLook = false;
			this.m_OKButton.PressShift = 2;
			this.m_OKButton.Size = new System.Drawing.Size(80, 60);
			this.m_OKButton.TabIndex = 13;
			this.m_OKButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_OKButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_OKButton.Toggle = false;
			this.m_OKButton.UseButtonPressedBorderColour = true;
			this.m_OKButton.VerticalTextShift = 0;
			this.m_OKButton.Click += new StandardButton.StandardButtonDelegate(this.m_OKButton_Click);
			// 
			// standardGroupBox1
			// 
			this.standardGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
			this.standardGroupBox1.Controls.Add(this.m_AtmosphericPressureBox);
			this.standardGroupBox1.Controls.Add(this.PressureDepthGPSErrorMessageLabel);
			this.standardGroupBox1.Controls.Add(this.m_AutoLatitudeFromGPSCheckBox);
			this.standardGroupBox1.Controls.Add(this.m_PressureToDepthLatitudeDecimalDegrees);
			this.standardGroupBox1.Controls.Add(this.m_DegreeSymbol);
			this.standardGroupBox1.Controls.Add(this.standardLabel4);
			this.standardGroupBox1.Controls.Add(this.standardLabel3);
			this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardGroupBox1.Location = new System.Drawing.Point(15, 549);
			this.standardGroupBox1.Name = "standardGroupBox1";
			this.standardGroupBox1.Size = new System.Drawing.Size(569, 94);
			this.standardGroupBox1.TabIndex = 29;
			this.standardGroupBox1.TabStop = false;
			this.standardGroupBox1.Text = "Pressure to Depth";
			// 
			// m_AtmosphericPressureBox
			// 
			this.m_AtmosphericPressureBox.AutoSize = true;
			this.m_AtmosphericPressureBox.BackColor = System.Drawing.Color.Black;
			this.m_AtmosphericPressureBox.DecimalPlaces = ((uint)(2u));
			this.m_AtmosphericPressureBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_AtmosphericPressureBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_AtmosphericPressureBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_AtmosphericPressureBox.HighlightOnUserModify = true;
			this.m_AtmosphericPressureBox.Location = new System.Drawing.Point(20, 19);
			this.m_AtmosphericPressureBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_AtmosphericPressureBox.MaxValue = 110D;
			this.m_AtmosphericPressureBox.MinValue = 80D;
			this.m_AtmosphericPressureBox.Name = "m_AtmosphericPressureBox";
			this.m_AtmosphericPressureBox.Pressure = double.NaN;
			this.m_AtmosphericPressureBox.PressureLabel = "Atmospheric Pressure";
			this.m_AtmosphericPressureBox.ReadOnly = false;
			this.m_AtmosphericPressureBox.Size = new System.Drawing.Size(235, 26);
			this.m_AtmosphericPressureBox.TabIndex = 37;
			this.m_AtmosphericPressureBox.UserModified = false;
			this.m_AtmosphericPressureBox.Valid = false;
			// 
			// PressureDepthGPSErrorMessageLabel
			// 
			this.PressureDepthGPSErrorMessageLabel.AutoSize = true;
			this.PressureDepthGPSErrorMessageLabel.BackColor = System.Drawing.Color.Black;
			this.PressureDepthGPSErrorMessageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.PressureDepthGPSErrorMessageLabel.ForeColor = System.Drawing.Color.Red;
			this.PressureDepthGPSErrorMessageLabel.Location = new System.Drawing.Point(245, 75);
			this.PressureDepthGPSErrorMessageLabel.Name = "PressureDepthGPSErrorMessageLabel";
			this.PressureDepthGPSErrorMessageLabel.Size = new System.Drawing.Size(181, 15);
			this.PressureDepthGPSErrorMessageLabel.TabIndex = 33;
			this.PressureDepthGPSErrorMessageLabel.Text = "No operational GNSS detected. ";
			this.PressureDepthGPSErrorMessageLabel.Visible = false;
			// 
			// m_AutoLatitudeFromGPSCheckBox
			// 
			this.m_AutoLatitudeFromGPSCheckBox.AutoSize = true;
			this.m_AutoLatitudeFromGPSCheckBox.BackColor = System.Drawing.Color.Black;
			this.m_AutoLatitudeFromGPSCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_AutoLatitudeFromGPSCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_AutoLatitudeFromGPSCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_AutoLatitudeFromGPSCheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_AutoLatitudeFromGPSCheckBox.HighlightOnUserModify = true;
			this.m_AutoLatitudeFromGPSCheckBox.Location = new System.Drawing.Point(248, 50);
			this.m_AutoLatitudeFromGPSCheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_AutoLatitudeFromGPSCheckBox.Name = "m_AutoLatitudeFromGPSCheckBox";
			this.m_AutoLatitudeFromGPSCheckBox.Size = new System.Drawing.Size(86, 20);
			this.m_AutoLatitudeFromGPSCheckBox.TabIndex = 31;
			this.m_AutoLatitudeFromGPSCheckBox.Text = "Use GNSS";
			this.m_AutoLatitudeFromGPSCheckBox.UserModified = false;
			this.m_AutoLatitudeFromGPSCheckBox.UseVisualStyleBackColor = true;
			this.m_AutoLatitudeFromGPSCheckBox.CheckedChanged += new System.EventHandler(this.m_LatitudeFromGPSCheckBox_CheckedChanged);
			// 
			// m_PressureToDepthLatitudeDecimalDegrees
			// 
			this.m_PressureToDepthLatitudeDecimalDegrees.AllowNegative = true;
			this.m_PressureToDepthLatitudeDecimalDegrees.BackColor = System.Drawing.Color.Black;
			this.m_PressureToDepthLatitudeDecimalDegrees.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_PressureToDepthLatitudeDecimalDegrees.DecimalPlaces = ((uint)(2u));
			this.m_PressureToDepthLatitudeDecimalDegrees.FireUACChangeEventOnUpdate = false;
			this.m_PressureToDepthLatitudeDecimalDegrees.Font = new System.Drawing.Font("Arial", 12F);
			this.m_PressureToDepthLatitudeDecimalDegrees.ForeColor = System.Drawing.Color.LightBlue;
			this.m_PressureToDepthLatitudeDecimalDegrees.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_PressureToDepthLatitudeDecimalDegrees.HighlightForeColor = System.Drawing.Color.Black;
			this.m_PressureToDepthLatitudeDecimalDegrees.HighlightOnUserModify = true;
			this.m_PressureToDepthLatitudeDecimalDegrees.Increment = 1D;
			this.m_PressureToDepthLatitudeDecimalDegrees.InvalidValue = "";
			this.m_PressureToDepthLatitudeDecimalDegrees.Location = new System.Drawing.Point(155, 50);
			this.m_PressureToDepthLatitudeDecimalDegrees.Margin = new System.Windows.Forms.Padding(5);
			this.m_PressureToDepthLatitudeDecimalDegrees.MaxValue = 90D;
			this.m_PressureToDepthLatitudeDecimalDegrees.MinValue = -90D;
			this.m_PressureToDepthLatitudeDecimalDegrees.Name = "m_PressureToDepthLatitudeDecimalDegrees";
			this.m_PressureToDepthLatitudeDecimalDegrees.Size = new System.Drawing.Size(61, 26);
			this.m_PressureToDepthLatitudeDecimalDegrees.TabIndex = 30;
			this.m_PressureToDepthLatitudeDecimalDegrees.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.m_PressureToDepthLatitudeDecimalDegrees.UnitType = UnitType.None;
			this.m_PressureToDepthLatitudeDecimalDegrees.UnitValue = UnitValue.None;
			this.m_PressureToDepthLatitudeDecimalDegrees.UserModified = false;
			this.m_PressureToDepthLatitudeDecimalDegrees.Valid = false;
			this.m_PressureToDepthLatitudeDecimalDegrees.Value = double.NaN;
			this.m_PressureToDepthLatitudeDecimalDegrees.WordWrap = false;
			// 
			// m_DegreeSymbol
			// 
			this.m_DegreeSymbol.AutoSize = true;
			this.m_DegreeSymbol.Font = new System.Drawing.Font("Symbol", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_DegreeSymbol.ForeColor = System.Drawing.Color.LightBlue;
			this.m_DegreeSymbol.Location = new System.Drawing.Point(214, 45);
			this.m_DegreeSymbol.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.m_DegreeSymbol.Name = "m_DegreeSymbol";
			this.m_DegreeSymbol.Size = new System.Drawing.Size(16, 20);
			this.m_DegreeSymbol.TabIndex = 29;
			this.m_DegreeSymbol.Text = "°";
			// 
			// standardLabel4
			// 
			this.standardLabel4.AutoSize = true;
			this.standardLabel4.BackColor = System.Drawing.Color.Black;
			this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel4.Location = new System.Drawing.Point(155, 38);
			this.standardLabel4.Name = "standardLabel4";
			this.standardLabel4.Size = new System.Drawing.Size(0, 15);
			this.standardLabel4.TabIndex = 28;
			// 
			// standardLabel3
			// 
			this.standardLabel3.AutoSize = true;
			this.standardLabel3.BackColor = System.Drawing.Color.Black;
			this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel3.Location = new System.Drawing.Point(99, 55);
			this.standardLabel3.Name = "standardLabel3";
			this.standardLabel3.Size = new System.Drawing.Size(51, 15);
			this.standardLabel3.TabIndex = 27;
			this.standardLabel3.Text = "Latitude";
			// 
			// EnvironmentalMainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(594, 726);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_SoundSpeedGroupBox);
			this.Controls.Add(this.m_MaximumRange);
			this.Controls.Add(this.standardGroupBox1);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_CancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnvironmentalMainForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Environmental Settings";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EnvironmentalMainForm_FormClosing);
			this.Load += new System.EventHandler(this.EnvironmentalMainForm_Load);
			this.m_SoundSpeedGroupBox.ResumeLayout(false);
			this.m_SoundSpeedGroupBox.PerformLayout();
			this.standardGroupBox1.ResumeLayout(false);
			this.standardGroupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private StandardButton m_CancelButton;
		private StandardButton m_OKButton;
		private StandardGroupBox m_SoundSpeedGroupBox;
		private StandardButton m_LoadSSPButton;
		private StandardRadioButton m_SoundSpeedProfileRadioButton;
		private StandardLabel m_LabelProfileHeader;
		private RangeBox m_MaximumRange;
		private StandardLabel label1;
		private StandardLabel label3;
		private XYView m_XYView;
		private StandardLabel m_SSPFileNameLabel;
		private StandardRadioButton m_SoundSpeedSensorRadioButton;
		private StandardLabel label2;
		private StandardRadioButton m_DefaultSoundSpeedRadioButton;
		private SpeedBox m_SurfaceSoundSpeed;
		private SpeedBox m_MeanSoundSpeed;
		protected StandardTextBox m_SVSensorTextBox;
		private StandardGroupBox standardGroupBox1;
		private StandardLabel standardLabel4;
		private StandardLabel standardLabel3;
		private System.Windows.Forms.Label m_DegreeSymbol;
		private NumericBox m_PressureToDepthLatitudeDecimalDegrees;
		private StandardLabel standardLabel1;
		private StandardCheckBox m_AutoLatitudeFromGPSCheckBox;
		private StandardLabel PressureDepthGPSErrorMessageLabel;
		private PressureBox m_AtmosphericPressureBox;
		private StandardLabel m_AutoSoundSpeedGpsErrorLabel;
		private StandardButton m_GetProfileFromPositionButton;
		private StandardButton m_CalculateMeanSoundSpeedButton;
		private StandardButton m_CalculateTransceiverSoundSpeedButton;
	}
}
