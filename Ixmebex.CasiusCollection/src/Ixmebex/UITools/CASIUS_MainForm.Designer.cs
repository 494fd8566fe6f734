namespace Ixmebex.UITools
{
	partial class CASIUS_MainForm
	{
		#region Initialise Form Components
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CASIUS_MainForm));
			this.m_StartRecordingButton = new Ixmebex.UIControls.StandardButton();
			this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
			this.m_CASIUSLogo2 = new System.Windows.Forms.PictureBox();
			this.m_ErrorLabel = new System.Windows.Forms.Label();
			this.m_CASIUSStatusGroupBox = new Ixmebex.UIControls.StandardGroupBox();
			this.m_ErrorReasonsTextBox = new Ixmebex.UIControls.StandardTextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.m_SaveToDatabaseButton = new Ixmebex.UIControls.StandardButton();
			this.m_NumberOfLegsNumericBox = new Ixmebex.UIControls.NumericBox();
			this.m_ProcessButton = new Ixmebex.UIControls.StandardButton();
			this.m_ArchiveButton = new Ixmebex.UIControls.StandardButton();
			this.m_BeaconsTable = new Ixmebex.UIControls.TableLayoutPanelWithBorder();
			this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
			this.m_LegCountLabel = new Ixmebex.UIControls.StandardLabel();
			this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
			this.m_StopRecordingButton = new Ixmebex.UIControls.StandardButton();
			this.m_CASIUSTabControl = new Ixmebex.UIControls.NavTabControl();
			this.m_CASIUSDataCollectionTabPage = new Ixmebex.UIControls.NavTabPage();
			this.m_AutoStopCountNumericBox = new Ixmebex.UIControls.NumericBox();
			this.standardLabel10 = new Ixmebex.UIControls.StandardLabel();
			this.m_AutoStopCheckBox = new Ixmebex.UIControls.StandardCheckBox();
			this.m_CASIUSLogo1 = new System.Windows.Forms.PictureBox();
			this.m_CollectedLegDataTabPage = new Ixmebex.UIControls.NavTabPage();
			this.standardLabel9 = new Ixmebex.UIControls.StandardLabel();
			this.m_OutputFileLabel = new Ixmebex.UIControls.StandardLabel();
			this.m_OutputDirectoryTextBox = new Ixmebex.UIControls.StandardTextBox();
			this.m_SelectNoneButton = new Ixmebex.UIControls.StandardButton();
			this.m_SelectAllButton = new Ixmebex.UIControls.StandardButton();
			this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
			this.m_AttitudeCombo = new Ixmebex.UIControls.AttitudeComboControl();
			this.m_HeadingCombo = new Ixmebex.UIControls.HeadingComboControl();
			this.m_TransceiverCombo = new Ixmebex.UIControls.TransceiversComboControl();
			this.m_BeaconCombo = new Ixmebex.UIControls.BeaconsCombo();
			this.m_GPSCombo = new Ixmebex.UIControls.GPSComboControl();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.m_BeaconLabel = new System.Windows.Forms.Label();
			this.m_GPSLabel = new System.Windows.Forms.Label();
			this.m_TransceiverLabel = new System.Windows.Forms.Label();
			this.m_CollectedDataLegsTable = new Ixmebex.UIControls.TableLayoutPanelWithBorder();
			this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
			this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
			this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
			this.m_RoundedTabRenderer = new Ixmebex.UIControls.RoundedTabDrawer();
			this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
			this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
			this.simpleButton1 = new Ixmebex.UIControls.StandardButton();
			this.simpleButton2 = new Ixmebex.UIControls.StandardButton();
			this.simpleButton3 = new Ixmebex.UIControls.StandardButton();
			this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
			this.standardTextBox1 = new Ixmebex.UIControls.StandardTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
			this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
			((System.ComponentModel.ISupportInitialize)(this.m_CASIUSLogo2)).BeginInit();
			this.m_CASIUSStatusGroupBox.SuspendLayout();
			this.m_BeaconsTable.SuspendLayout();
			this.m_CASIUSTabControl.SuspendLayout();
			this.m_CASIUSDataCollectionTabPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_CASIUSLogo1)).BeginInit();
			this.m_CollectedLegDataTabPage.SuspendLayout();
			this.standardGroupBox1.SuspendLayout();
			this.m_CollectedDataLegsTable.SuspendLayout();
			this.standardGroupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_StartRecordingButton
			// 
			this.m_StartRecordingButton.BackColor = System.Drawing.Color.Transparent;
			this.m_StartRecordingButton.BorderWidth = 2;
			this.m_StartRecordingButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_StartRecordingButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_StartRecordingButton.Checked = false;
			this.m_StartRecordingButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_StartRecordingButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_StartRecordingButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_StartRecordingButton.HideImageWhenDisabled = false;
			this.m_StartRecordingButton.HorizontalImageOverlapWithText = 0;
			this.m_StartRecordingButton.Image = ((System.Drawing.Image)(resources.GetObject("m_StartRecordingButton.Image")));
			this.m_StartRecordingButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_StartRecordingButton.InsideBorderMargin = 2;
			this.m_StartRecordingButton.Label = "Start";
			this.m_StartRecordingButton.Location = new System.Drawing.Point(0, 137);
			this.m_StartRecordingButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_StartRecordingButton.Name = "m_StartRecordingButton";
			this.m_StartRecordingButton.OrangeLook = false;
			this.m_StartRecordingButton.PressShift = 2;
			this.m_StartRecordingButton.Size = new System.Drawing.Size(80, 60);
			this.m_StartRecordingButton.TabIndex = 2;
			this.m_StartRecordingButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_StartRecordingButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_StartRecordingButton.Toggle = false;
			this.toolTip1.SetToolTip(this.m_StartRecordingButton, "Start/Stop Data Collection for CASIUS");
			this.m_StartRecordingButton.UseButtonPressedBorderColour = true;
			this.m_StartRecordingButton.VerticalTextShift = 0;
			this.m_StartRecordingButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_StartRecordingButton_Click);
			// 
			// m_CloseButton
			// 
			this.m_CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
			this.m_CloseButton.BorderWidth = 2;
			this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_CloseButton.Checked = false;
			this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CloseButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CloseButton.HideImageWhenDisabled = false;
			this.m_CloseButton.HorizontalImageOverlapWithText = 0;
			this.m_CloseButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CloseButton.Image")));
			this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CloseButton.InsideBorderMargin = 2;
			this.m_CloseButton.Label = "Close";
			this.m_CloseButton.Location = new System.Drawing.Point(409, 584);
			this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_CloseButton.Name = "m_CloseButton";
			this.m_CloseButton.OrangeLook = false;
			this.m_CloseButton.PressShift = 2;
			this.m_CloseButton.Size = new System.Drawing.Size(80, 60);
			this.m_CloseButton.TabIndex = 2;
			this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_CloseButton.Toggle = false;
			this.m_CloseButton.UseButtonPressedBorderColour = true;
			this.m_CloseButton.VerticalTextShift = 0;
			this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseButton_Click);
			// 
			// m_CASIUSLogo2
			// 
			this.m_CASIUSLogo2.Image = ((System.Drawing.Image)(resources.GetObject("m_CASIUSLogo2.Image")));
			this.m_CASIUSLogo2.Location = new System.Drawing.Point(10, 3);
			this.m_CASIUSLogo2.Name = "m_CASIUSLogo2";
			this.m_CASIUSLogo2.Size = new System.Drawing.Size(148, 117);
			this.m_CASIUSLogo2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.m_CASIUSLogo2.TabIndex = 19;
			this.m_CASIUSLogo2.TabStop = false;
			// 
			// m_ErrorLabel
			// 
			this.m_ErrorLabel.BackColor = System.Drawing.Color.Black;
			this.m_ErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ErrorLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ErrorLabel.Location = new System.Drawing.Point(16, 19);
			this.m_ErrorLabel.Name = "m_ErrorLabel";
			this.m_ErrorLabel.Size = new System.Drawing.Size(172, 35);
			this.m_ErrorLabel.TabIndex = 20;
			this.m_ErrorLabel.Text = "Cannot collect data because:";
			// 
			// m_CASIUSStatusGroupBox
			// 
			this.m_CASIUSStatusGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CASIUSStatusGroupBox.BackColor = System.Drawing.Color.Black;
			this.m_CASIUSStatusGroupBox.Controls.Add(this.m_ErrorReasonsTextBox);
			this.m_CASIUSStatusGroupBox.Controls.Add(this.m_ErrorLabel);
			this.m_CASIUSStatusGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CASIUSStatusGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CASIUSStatusGroupBox.Location = new System.Drawing.Point(4, 579);
			this.m_CASIUSStatusGroupBox.Name = "m_CASIUSStatusGroupBox";
			this.m_CASIUSStatusGroupBox.Size = new System.Drawing.Size(397, 62);
			this.m_CASIUSStatusGroupBox.TabIndex = 21;
			this.m_CASIUSStatusGroupBox.TabStop = false;
			this.m_CASIUSStatusGroupBox.Text = "Status";
			// 
			// m_ErrorReasonsTextBox
			// 
			this.m_ErrorReasonsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ErrorReasonsTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.m_ErrorReasonsTextBox.BackColor = System.Drawing.Color.Black;
			this.m_ErrorReasonsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_ErrorReasonsTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ErrorReasonsTextBox.ForeColor = System.Drawing.Color.LightBlue;
			this.m_ErrorReasonsTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_ErrorReasonsTextBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_ErrorReasonsTextBox.HighlightOnUserModify = false;
			this.m_ErrorReasonsTextBox.Location = new System.Drawing.Point(196, 17);
			this.m_ErrorReasonsTextBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_ErrorReasonsTextBox.Multiline = true;
			this.m_ErrorReasonsTextBox.MultilineSupportsEnter = false;
			this.m_ErrorReasonsTextBox.Name = "m_ErrorReasonsTextBox";
			this.m_ErrorReasonsTextBox.ReadOnly = true;
			this.m_ErrorReasonsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.m_ErrorReasonsTextBox.Size = new System.Drawing.Size(193, 37);
			this.m_ErrorReasonsTextBox.TabIndex = 22;
			this.m_ErrorReasonsTextBox.Text = "Reasons go here";
			this.m_ErrorReasonsTextBox.UserModified = false;
			// 
			// m_SaveToDatabaseButton
			// 
			this.m_SaveToDatabaseButton.BackColor = System.Drawing.Color.Transparent;
			this.m_SaveToDatabaseButton.BorderWidth = 2;
			this.m_SaveToDatabaseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_SaveToDatabaseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_SaveToDatabaseButton.Checked = false;
			this.m_SaveToDatabaseButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_SaveToDatabaseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_SaveToDatabaseButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_SaveToDatabaseButton.HideImageWhenDisabled = false;
			this.m_SaveToDatabaseButton.HorizontalImageOverlapWithText = 0;
			this.m_SaveToDatabaseButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SaveToDatabaseButton.Image")));
			this.m_SaveToDatabaseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_SaveToDatabaseButton.InsideBorderMargin = 2;
			this.m_SaveToDatabaseButton.Label = "Save";
			this.m_SaveToDatabaseButton.Location = new System.Drawing.Point(0, 199);
			this.m_SaveToDatabaseButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_SaveToDatabaseButton.Name = "m_SaveToDatabaseButton";
			this.m_SaveToDatabaseButton.OrangeLook = false;
			this.m_SaveToDatabaseButton.PressShift = 2;
			this.m_SaveToDatabaseButton.Size = new System.Drawing.Size(80, 60);
			this.m_SaveToDatabaseButton.TabIndex = 2;
			this.m_SaveToDatabaseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_SaveToDatabaseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_SaveToDatabaseButton.Toggle = false;
			this.toolTip1.SetToolTip(this.m_SaveToDatabaseButton, "Save collected ranges for this leg  to Database");
			this.m_SaveToDatabaseButton.UseButtonPressedBorderColour = true;
			this.m_SaveToDatabaseButton.VerticalTextShift = 0;
			this.m_SaveToDatabaseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_SaveToDatabaseButton_Click);
			// 
			// m_NumberOfLegsNumericBox
			// 
			this.m_NumberOfLegsNumericBox.AllowNegative = true;
			this.m_NumberOfLegsNumericBox.BackColor = System.Drawing.Color.Black;
			this.m_NumberOfLegsNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_NumberOfLegsNumericBox.DecimalPlaces = ((uint)(0u));
			this.m_NumberOfLegsNumericBox.FireUACChangeEventOnUpdate = false;
			this.m_NumberOfLegsNumericBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.m_NumberOfLegsNumericBox.ForeColor = System.Drawing.Color.LightBlue;
			this.m_NumberOfLegsNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_NumberOfLegsNumericBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_NumberOfLegsNumericBox.HighlightOnUserModify = true;
			this.m_NumberOfLegsNumericBox.Increment = 1;
			this.m_NumberOfLegsNumericBox.InvalidValue = "";
			this.m_NumberOfLegsNumericBox.Location = new System.Drawing.Point(126, 216);
			this.m_NumberOfLegsNumericBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_NumberOfLegsNumericBox.MaxValue = 1000000000000000000;
			this.m_NumberOfLegsNumericBox.MinValue = -1000000000000000000;
			this.m_NumberOfLegsNumericBox.Name = "m_NumberOfLegsNumericBox";
			this.m_NumberOfLegsNumericBox.ReadOnly = true;
			this.m_NumberOfLegsNumericBox.Size = new System.Drawing.Size(32, 26);
			this.m_NumberOfLegsNumericBox.TabIndex = 24;
			this.m_NumberOfLegsNumericBox.Text = "0";
			this.m_NumberOfLegsNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.toolTip1.SetToolTip(this.m_NumberOfLegsNumericBox, "Number of Legs of  Range Data Collected since this calibration began");
			this.m_NumberOfLegsNumericBox.UnitType = Ixmebex.UIControls.UnitType.Unitless;
			this.m_NumberOfLegsNumericBox.UnitValue = Ixmebex.UIControls.UnitValue.Single;
			this.m_NumberOfLegsNumericBox.UserModified = false;
			this.m_NumberOfLegsNumericBox.Valid = true;
			this.m_NumberOfLegsNumericBox.Value = ((double)(0));
			this.m_NumberOfLegsNumericBox.WordWrap = false;
			// 
			// m_ProcessButton
			// 
			this.m_ProcessButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ProcessButton.BackColor = System.Drawing.Color.Transparent;
			this.m_ProcessButton.BorderWidth = 2;
			this.m_ProcessButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_ProcessButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_ProcessButton.Checked = false;
			this.m_ProcessButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_ProcessButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ProcessButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ProcessButton.HideImageWhenDisabled = false;
			this.m_ProcessButton.HorizontalImageOverlapWithText = 0;
			this.m_ProcessButton.Image = ((System.Drawing.Image)(resources.GetObject("m_ProcessButton.Image")));
			this.m_ProcessButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ProcessButton.InsideBorderMargin = 2;
			this.m_ProcessButton.Label = "Export";
			this.m_ProcessButton.Location = new System.Drawing.Point(397, 429);
			this.m_ProcessButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_ProcessButton.Name = "m_ProcessButton";
			this.m_ProcessButton.OrangeLook = false;
			this.m_ProcessButton.PressShift = 2;
			this.m_ProcessButton.Size = new System.Drawing.Size(80, 60);
			this.m_ProcessButton.TabIndex = 27;
			this.m_ProcessButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ProcessButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_ProcessButton.Toggle = false;
			this.toolTip1.SetToolTip(this.m_ProcessButton, "Export selected leg data to CASIUS");
			this.m_ProcessButton.UseButtonPressedBorderColour = true;
			this.m_ProcessButton.VerticalTextShift = 0;
			this.m_ProcessButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ProcessButton_Click);
			// 
			// m_ArchiveButton
			// 
			this.m_ArchiveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ArchiveButton.BackColor = System.Drawing.Color.Transparent;
			this.m_ArchiveButton.BorderWidth = 2;
			this.m_ArchiveButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_ArchiveButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_ArchiveButton.Checked = false;
			this.m_ArchiveButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_ArchiveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ArchiveButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ArchiveButton.HideImageWhenDisabled = false;
			this.m_ArchiveButton.HorizontalImageOverlapWithText = 0;
			this.m_ArchiveButton.Image = ((System.Drawing.Image)(resources.GetObject("m_ArchiveButton.Image")));
			this.m_ArchiveButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ArchiveButton.InsideBorderMargin = 2;
			this.m_ArchiveButton.Label = "Archive";
			this.m_ArchiveButton.Location = new System.Drawing.Point(397, 367);
			this.m_ArchiveButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_ArchiveButton.Name = "m_ArchiveButton";
			this.m_ArchiveButton.OrangeLook = false;
			this.m_ArchiveButton.PressShift = 2;
			this.m_ArchiveButton.Size = new System.Drawing.Size(80, 60);
			this.m_ArchiveButton.TabIndex = 31;
			this.m_ArchiveButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ArchiveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_ArchiveButton.Toggle = false;
			this.toolTip1.SetToolTip(this.m_ArchiveButton, "Archive selected legs to CASIUS Data Archive file");
			this.m_ArchiveButton.UseButtonPressedBorderColour = true;
			this.m_ArchiveButton.VerticalTextShift = 0;
			this.m_ArchiveButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ArchiveButton_Click);
			// 
			// m_BeaconsTable
			// 
			this.m_BeaconsTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_BeaconsTable.AutoScroll = true;
			this.m_BeaconsTable.ColumnCount = 3;
			this.m_BeaconsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 154F));
			this.m_BeaconsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
			this.m_BeaconsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_BeaconsTable.Controls.Add(this.m_NameLabel, 0, 0);
			this.m_BeaconsTable.Controls.Add(this.m_LegCountLabel, 1, 0);
			this.m_BeaconsTable.Location = new System.Drawing.Point(166, 0);
			this.m_BeaconsTable.Name = "m_BeaconsTable";
			this.m_BeaconsTable.RowCount = 2;
			this.m_BeaconsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.m_BeaconsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.m_BeaconsTable.Size = new System.Drawing.Size(319, 523);
			this.m_BeaconsTable.TabIndex = 22;
			// 
			// m_NameLabel
			// 
			this.m_NameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_NameLabel.BackColor = System.Drawing.Color.Black;
			this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_NameLabel.Location = new System.Drawing.Point(3, 3);
			this.m_NameLabel.Margin = new System.Windows.Forms.Padding(3);
			this.m_NameLabel.Name = "m_NameLabel";
			this.m_NameLabel.Size = new System.Drawing.Size(148, 24);
			this.m_NameLabel.TabIndex = 1;
			this.m_NameLabel.Text = "Beacon Name";
			this.m_NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_LegCountLabel
			// 
			this.m_LegCountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_LegCountLabel.BackColor = System.Drawing.Color.Black;
			this.m_LegCountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.m_LegCountLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_LegCountLabel.Location = new System.Drawing.Point(157, 3);
			this.m_LegCountLabel.Margin = new System.Windows.Forms.Padding(3);
			this.m_LegCountLabel.Name = "m_LegCountLabel";
			this.m_LegCountLabel.Size = new System.Drawing.Size(114, 24);
			this.m_LegCountLabel.TabIndex = 2;
			this.m_LegCountLabel.Text = "Ranges this Leg";
			this.m_LegCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// standardLabel6
			// 
			this.standardLabel6.BackColor = System.Drawing.Color.Black;
			this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel6.Location = new System.Drawing.Point(82, 212);
			this.standardLabel6.Name = "standardLabel6";
			this.standardLabel6.Size = new System.Drawing.Size(43, 34);
			this.standardLabel6.TabIndex = 27;
			this.standardLabel6.Text = "Saved Legs";
			this.standardLabel6.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_StopRecordingButton
			// 
			this.m_StopRecordingButton.BackColor = System.Drawing.Color.Transparent;
			this.m_StopRecordingButton.BorderWidth = 2;
			this.m_StopRecordingButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_StopRecordingButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_StopRecordingButton.Checked = false;
			this.m_StopRecordingButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_StopRecordingButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_StopRecordingButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_StopRecordingButton.HideImageWhenDisabled = false;
			this.m_StopRecordingButton.HorizontalImageOverlapWithText = 0;
			this.m_StopRecordingButton.Image = ((System.Drawing.Image)(resources.GetObject("m_StopRecordingButton.Image")));
			this.m_StopRecordingButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_StopRecordingButton.InsideBorderMargin = 2;
			this.m_StopRecordingButton.Label = "Stop";
			this.m_StopRecordingButton.Location = new System.Drawing.Point(82, 137);
			this.m_StopRecordingButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_StopRecordingButton.Name = "m_StopRecordingButton";
			this.m_StopRecordingButton.OrangeLook = false;
			this.m_StopRecordingButton.PressShift = 2;
			this.m_StopRecordingButton.Size = new System.Drawing.Size(80, 60);
			this.m_StopRecordingButton.TabIndex = 2;
			this.m_StopRecordingButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_StopRecordingButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_StopRecordingButton.Toggle = false;
			this.m_StopRecordingButton.UseButtonPressedBorderColour = true;
			this.m_StopRecordingButton.VerticalTextShift = 0;
			this.m_StopRecordingButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_StopRecordingButton_Click);
			// 
			// m_CASIUSTabControl
			// 
			this.m_CASIUSTabControl.ActiveColor = System.Drawing.Color.Black;
			this.m_CASIUSTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CASIUSTabControl.BackColor = System.Drawing.Color.Black;
			this.m_CASIUSTabControl.BorderColor = System.Drawing.Color.Black;
			this.m_CASIUSTabControl.Controls.Add(this.m_CASIUSDataCollectionTabPage);
			this.m_CASIUSTabControl.Controls.Add(this.m_CollectedLegDataTabPage);
			this.m_CASIUSTabControl.ForeColor = System.Drawing.Color.Gray;
			this.m_CASIUSTabControl.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
			this.m_CASIUSTabControl.ImageIndex = -1;
			this.m_CASIUSTabControl.ImageList = null;
			this.m_CASIUSTabControl.InactiveColor = System.Drawing.Color.Black;
			this.m_CASIUSTabControl.Location = new System.Drawing.Point(0, 0);
			this.m_CASIUSTabControl.Name = "m_CASIUSTabControl";
			this.m_CASIUSTabControl.ScrollButtonStyle = Ixmebex.UIControls.NavScrollButtonStyle.RoundedRect;
			this.m_CASIUSTabControl.SelectedIndex = 0;
			this.m_CASIUSTabControl.SelectedTab = this.m_CASIUSDataCollectionTabPage;
			this.m_CASIUSTabControl.ShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
			this.m_CASIUSTabControl.Size = new System.Drawing.Size(489, 576);
			this.m_CASIUSTabControl.TabDock = System.Windows.Forms.DockStyle.Top;
			this.m_CASIUSTabControl.TabDrawer = this.m_RoundedTabRenderer;
			this.m_CASIUSTabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_CASIUSTabControl.TabIndex = 24;
			this.m_CASIUSTabControl.Text = "CASIUS Tab Control";
			// 
			// m_CASIUSDataCollectionTabPage
			// 
			this.m_CASIUSDataCollectionTabPage.Controls.Add(this.m_AutoStopCountNumericBox);
			this.m_CASIUSDataCollectionTabPage.Controls.Add(this.standardLabel10);
			this.m_CASIUSDataCollectionTabPage.Controls.Add(this.m_AutoStopCheckBox);
			this.m_CASIUSDataCollectionTabPage.Controls.Add(this.standardLabel6);
			this.m_CASIUSDataCollectionTabPage.Controls.Add(this.m_BeaconsTable);
			this.m_CASIUSDataCollectionTabPage.Controls.Add(this.m_NumberOfLegsNumericBox);
			this.m_CASIUSDataCollectionTabPage.Controls.Add(this.m_StopRecordingButton);
			this.m_CASIUSDataCollectionTabPage.Controls.Add(this.m_CASIUSLogo1);
			this.m_CASIUSDataCollectionTabPage.Controls.Add(this.m_StartRecordingButton);
			this.m_CASIUSDataCollectionTabPage.Controls.Add(this.m_SaveToDatabaseButton);
			this.m_CASIUSDataCollectionTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_CASIUSDataCollectionTabPage.ImageIndex = 0;
			this.m_CASIUSDataCollectionTabPage.Location = new System.Drawing.Point(4, 43);
			this.m_CASIUSDataCollectionTabPage.Name = "m_CASIUSDataCollectionTabPage";
			this.m_CASIUSDataCollectionTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.m_CASIUSDataCollectionTabPage.Size = new System.Drawing.Size(481, 529);
			this.m_CASIUSDataCollectionTabPage.TabIndex = 1;
			this.m_CASIUSDataCollectionTabPage.Text = "Data Collection";
			// 
			// m_AutoStopCountNumericBox
			// 
			this.m_AutoStopCountNumericBox.AllowNegative = true;
			this.m_AutoStopCountNumericBox.BackColor = System.Drawing.Color.Black;
			this.m_AutoStopCountNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_AutoStopCountNumericBox.DecimalPlaces = ((uint)(0u));
			this.m_AutoStopCountNumericBox.FireUACChangeEventOnUpdate = false;
			this.m_AutoStopCountNumericBox.Font = new System.Drawing.Font("Arial", 12F);
			this.m_AutoStopCountNumericBox.ForeColor = System.Drawing.Color.LightBlue;
			this.m_AutoStopCountNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_AutoStopCountNumericBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_AutoStopCountNumericBox.HighlightOnUserModify = false;
			this.m_AutoStopCountNumericBox.Increment = 1;
			this.m_AutoStopCountNumericBox.InvalidValue = "";
			this.m_AutoStopCountNumericBox.Location = new System.Drawing.Point(15, 326);
			this.m_AutoStopCountNumericBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_AutoStopCountNumericBox.MaxValue = ((long)(10000));
			this.m_AutoStopCountNumericBox.MinValue = ((long)(1));
			this.m_AutoStopCountNumericBox.Name = "m_AutoStopCountNumericBox";
			this.m_AutoStopCountNumericBox.Size = new System.Drawing.Size(74, 26);
			this.m_AutoStopCountNumericBox.TabIndex = 30;
			this.m_AutoStopCountNumericBox.TabStop = false;
			this.m_AutoStopCountNumericBox.Text = "200";
			this.m_AutoStopCountNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.m_AutoStopCountNumericBox.UnitType = Ixmebex.UIControls.UnitType.Unitless;
			this.m_AutoStopCountNumericBox.UnitValue = Ixmebex.UIControls.UnitValue.Single;
			this.m_AutoStopCountNumericBox.UserModified = false;
			this.m_AutoStopCountNumericBox.Valid = true;
			this.m_AutoStopCountNumericBox.Value = ((double)(200));
			this.m_AutoStopCountNumericBox.WordWrap = false;
			// 
			// standardLabel10
			// 
			this.standardLabel10.AutoSize = true;
			this.standardLabel10.BackColor = System.Drawing.Color.Black;
			this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel10.Location = new System.Drawing.Point(6, 306);
			this.standardLabel10.Name = "standardLabel10";
			this.standardLabel10.Size = new System.Drawing.Size(154, 15);
			this.standardLabel10.TabIndex = 29;
			this.standardLabel10.Text = "When range count reaches";
			// 
			// m_AutoStopCheckBox
			// 
			this.m_AutoStopCheckBox.AutoSize = true;
			this.m_AutoStopCheckBox.BackColor = System.Drawing.Color.Black;
			this.m_AutoStopCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_AutoStopCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_AutoStopCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_AutoStopCheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_AutoStopCheckBox.HighlightOnUserModify = false;
			this.m_AutoStopCheckBox.Location = new System.Drawing.Point(10, 274);
			this.m_AutoStopCheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_AutoStopCheckBox.Name = "m_AutoStopCheckBox";
			this.m_AutoStopCheckBox.Size = new System.Drawing.Size(109, 20);
			this.m_AutoStopCheckBox.TabIndex = 28;
			this.m_AutoStopCheckBox.Text = "Automatic Stop";
			this.m_AutoStopCheckBox.UserModified = false;
			this.m_AutoStopCheckBox.UseVisualStyleBackColor = false;
			// 
			// m_CASIUSLogo1
			// 
			this.m_CASIUSLogo1.Image = ((System.Drawing.Image)(resources.GetObject("m_CASIUSLogo1.Image")));
			this.m_CASIUSLogo1.Location = new System.Drawing.Point(10, 3);
			this.m_CASIUSLogo1.Name = "m_CASIUSLogo1";
			this.m_CASIUSLogo1.Size = new System.Drawing.Size(148, 117);
			this.m_CASIUSLogo1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.m_CASIUSLogo1.TabIndex = 19;
			this.m_CASIUSLogo1.TabStop = false;
			// 
			// m_CollectedLegDataTabPage
			// 
			this.m_CollectedLegDataTabPage.Controls.Add(this.m_ArchiveButton);
			this.m_CollectedLegDataTabPage.Controls.Add(this.standardLabel9);
			this.m_CollectedLegDataTabPage.Controls.Add(this.m_OutputFileLabel);
			this.m_CollectedLegDataTabPage.Controls.Add(this.m_OutputDirectoryTextBox);
			this.m_CollectedLegDataTabPage.Controls.Add(this.m_SelectNoneButton);
			this.m_CollectedLegDataTabPage.Controls.Add(this.m_SelectAllButton);
			this.m_CollectedLegDataTabPage.Controls.Add(this.m_ProcessButton);
			this.m_CollectedLegDataTabPage.Controls.Add(this.standardGroupBox1);
			this.m_CollectedLegDataTabPage.Controls.Add(this.m_CollectedDataLegsTable);
			this.m_CollectedLegDataTabPage.Controls.Add(this.m_CASIUSLogo2);
			this.m_CollectedLegDataTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_CollectedLegDataTabPage.ImageIndex = 1;
			this.m_CollectedLegDataTabPage.Location = new System.Drawing.Point(4, 43);
			this.m_CollectedLegDataTabPage.Name = "m_CollectedLegDataTabPage";
			this.m_CollectedLegDataTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.m_CollectedLegDataTabPage.Size = new System.Drawing.Size(481, 529);
			this.m_CollectedLegDataTabPage.TabIndex = 2;
			this.m_CollectedLegDataTabPage.Text = "Data Export";
			// 
			// standardLabel9
			// 
			this.standardLabel9.AutoSize = true;
			this.standardLabel9.BackColor = System.Drawing.Color.Black;
			this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel9.Location = new System.Drawing.Point(8, 140);
			this.standardLabel9.Name = "standardLabel9";
			this.standardLabel9.Size = new System.Drawing.Size(88, 15);
			this.standardLabel9.TabIndex = 30;
			this.standardLabel9.Text = "Collected Legs";
			this.standardLabel9.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_OutputFileLabel
			// 
			this.m_OutputFileLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_OutputFileLabel.AutoSize = true;
			this.m_OutputFileLabel.BackColor = System.Drawing.Color.Black;
			this.m_OutputFileLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_OutputFileLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_OutputFileLabel.Location = new System.Drawing.Point(8, 501);
			this.m_OutputFileLabel.Name = "m_OutputFileLabel";
			this.m_OutputFileLabel.Size = new System.Drawing.Size(66, 15);
			this.m_OutputFileLabel.TabIndex = 29;
			this.m_OutputFileLabel.Text = "Output File";
			this.m_OutputFileLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_OutputDirectoryTextBox
			// 
			this.m_OutputDirectoryTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_OutputDirectoryTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.m_OutputDirectoryTextBox.BackColor = System.Drawing.Color.Black;
			this.m_OutputDirectoryTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_OutputDirectoryTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.m_OutputDirectoryTextBox.ForeColor = System.Drawing.Color.LightBlue;
			this.m_OutputDirectoryTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_OutputDirectoryTextBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_OutputDirectoryTextBox.HighlightOnUserModify = true;
			this.m_OutputDirectoryTextBox.Location = new System.Drawing.Point(82, 495);
			this.m_OutputDirectoryTextBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_OutputDirectoryTextBox.MultilineSupportsEnter = false;
			this.m_OutputDirectoryTextBox.Name = "m_OutputDirectoryTextBox";
			this.m_OutputDirectoryTextBox.ReadOnly = true;
			this.m_OutputDirectoryTextBox.Size = new System.Drawing.Size(393, 26);
			this.m_OutputDirectoryTextBox.TabIndex = 28;
			this.m_OutputDirectoryTextBox.UserModified = false;
			// 
			// m_SelectNoneButton
			// 
			this.m_SelectNoneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_SelectNoneButton.BackColor = System.Drawing.Color.Transparent;
			this.m_SelectNoneButton.BorderWidth = 2;
			this.m_SelectNoneButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_SelectNoneButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_SelectNoneButton.Checked = false;
			this.m_SelectNoneButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_SelectNoneButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_SelectNoneButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_SelectNoneButton.HideImageWhenDisabled = false;
			this.m_SelectNoneButton.HorizontalImageOverlapWithText = 0;
			this.m_SelectNoneButton.Image = null;
			this.m_SelectNoneButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_SelectNoneButton.InsideBorderMargin = 2;
			this.m_SelectNoneButton.Label = "Select None";
			this.m_SelectNoneButton.Location = new System.Drawing.Point(397, 262);
			this.m_SelectNoneButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_SelectNoneButton.Name = "m_SelectNoneButton";
			this.m_SelectNoneButton.OrangeLook = false;
			this.m_SelectNoneButton.PressShift = 2;
			this.m_SelectNoneButton.Size = new System.Drawing.Size(80, 60);
			this.m_SelectNoneButton.TabIndex = 27;
			this.m_SelectNoneButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_SelectNoneButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_SelectNoneButton.Toggle = false;
			this.m_SelectNoneButton.UseButtonPressedBorderColour = true;
			this.m_SelectNoneButton.VerticalTextShift = 0;
			this.m_SelectNoneButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_SelectNoneButton_Click);
			// 
			// m_SelectAllButton
			// 
			this.m_SelectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_SelectAllButton.BackColor = System.Drawing.Color.Transparent;
			this.m_SelectAllButton.BorderWidth = 2;
			this.m_SelectAllButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_SelectAllButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_SelectAllButton.Checked = false;
			this.m_SelectAllButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_SelectAllButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_SelectAllButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_SelectAllButton.HideImageWhenDisabled = false;
			this.m_SelectAllButton.HorizontalImageOverlapWithText = 0;
			this.m_SelectAllButton.Image = null;
			this.m_SelectAllButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_SelectAllButton.InsideBorderMargin = 2;
			this.m_SelectAllButton.Label = "Select All";
			this.m_SelectAllButton.Location = new System.Drawing.Point(397, 200);
			this.m_SelectAllButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_SelectAllButton.Name = "m_SelectAllButton";
			this.m_SelectAllButton.OrangeLook = false;
			this.m_SelectAllButton.PressShift = 2;
			this.m_SelectAllButton.Size = new System.Drawing.Size(80, 60);
			this.m_SelectAllButton.TabIndex = 27;
			this.m_SelectAllButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_SelectAllButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_SelectAllButton.Toggle = false;
			this.m_SelectAllButton.UseButtonPressedBorderColour = true;
			this.m_SelectAllButton.VerticalTextShift = 0;
			this.m_SelectAllButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_SelectAllButton_Click);
			// 
			// standardGroupBox1
			// 
			this.standardGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
			this.standardGroupBox1.Controls.Add(this.m_AttitudeCombo);
			this.standardGroupBox1.Controls.Add(this.m_HeadingCombo);
			this.standardGroupBox1.Controls.Add(this.m_TransceiverCombo);
			this.standardGroupBox1.Controls.Add(this.m_BeaconCombo);
			this.standardGroupBox1.Controls.Add(this.m_GPSCombo);
			this.standardGroupBox1.Controls.Add(this.label3);
			this.standardGroupBox1.Controls.Add(this.label2);
			this.standardGroupBox1.Controls.Add(this.m_BeaconLabel);
			this.standardGroupBox1.Controls.Add(this.m_GPSLabel);
			this.standardGroupBox1.Controls.Add(this.m_TransceiverLabel);
			this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardGroupBox1.Location = new System.Drawing.Point(238, 0);
			this.standardGroupBox1.Name = "standardGroupBox1";
			this.standardGroupBox1.Size = new System.Drawing.Size(242, 196);
			this.standardGroupBox1.TabIndex = 26;
			this.standardGroupBox1.TabStop = false;
			this.standardGroupBox1.Text = "Select Devices used for CASIUS";
			// 
			// m_AttitudeCombo
			// 
			this.m_AttitudeCombo.Location = new System.Drawing.Point(88, 157);
			this.m_AttitudeCombo.Name = "m_AttitudeCombo";
			this.m_AttitudeCombo.Size = new System.Drawing.Size(144, 26);
			this.m_AttitudeCombo.TabIndex = 16;
			this.m_AttitudeCombo.SelectedIndexChanged += new System.EventHandler(this.m_AttitudeCombo_SelectedIndexChanged);
			// 
			// m_HeadingCombo
			// 
			this.m_HeadingCombo.Location = new System.Drawing.Point(88, 123);
			this.m_HeadingCombo.Name = "m_HeadingCombo";
			this.m_HeadingCombo.Size = new System.Drawing.Size(144, 26);
			this.m_HeadingCombo.TabIndex = 14;
			this.m_HeadingCombo.SelectedIndexChanged += new System.EventHandler(this.m_HeadingCombo_SelectedIndexChanged);
			// 
			// m_TransceiverCombo
			// 
			this.m_TransceiverCombo.Location = new System.Drawing.Point(88, 21);
			this.m_TransceiverCombo.Name = "m_TransceiverCombo";
			this.m_TransceiverCombo.Size = new System.Drawing.Size(144, 26);
			this.m_TransceiverCombo.TabIndex = 0;
			this.m_TransceiverCombo.SelectedIndexChanged += new System.EventHandler(this.m_TransceiverCombo_SelectedIndexChanged);
			// 
			// m_BeaconCombo
			// 
			this.m_BeaconCombo.Location = new System.Drawing.Point(88, 55);
			this.m_BeaconCombo.Name = "m_BeaconCombo";
			this.m_BeaconCombo.Size = new System.Drawing.Size(144, 26);
			this.m_BeaconCombo.TabIndex = 1;
			this.m_BeaconCombo.SelectedIndexChanged += new System.EventHandler(this.m_BeaconCombo_SelectedIndexChanged);
			// 
			// m_GPSCombo
			// 
			this.m_GPSCombo.Location = new System.Drawing.Point(88, 89);
			this.m_GPSCombo.Name = "m_GPSCombo";
			this.m_GPSCombo.Size = new System.Drawing.Size(144, 26);
			this.m_GPSCombo.TabIndex = 2;
			this.m_GPSCombo.SelectedIndexChanged += new System.EventHandler(this.m_GPSCombo_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.ForeColor = System.Drawing.Color.SteelBlue;
			this.label3.Location = new System.Drawing.Point(40, 162);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(47, 15);
			this.label3.TabIndex = 17;
			this.label3.Text = "Attitude";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.ForeColor = System.Drawing.Color.SteelBlue;
			this.label2.Location = new System.Drawing.Point(33, 128);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(54, 15);
			this.label2.TabIndex = 15;
			this.label2.Text = "Heading";
			// 
			// m_BeaconLabel
			// 
			this.m_BeaconLabel.AutoSize = true;
			this.m_BeaconLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_BeaconLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_BeaconLabel.Location = new System.Drawing.Point(38, 60);
			this.m_BeaconLabel.Name = "m_BeaconLabel";
			this.m_BeaconLabel.Size = new System.Drawing.Size(49, 15);
			this.m_BeaconLabel.TabIndex = 13;
			this.m_BeaconLabel.Text = "Beacon";
			// 
			// m_GPSLabel
			// 
			this.m_GPSLabel.AutoSize = true;
			this.m_GPSLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_GPSLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_GPSLabel.Location = new System.Drawing.Point(46, 94);
			this.m_GPSLabel.Name = "m_GPSLabel";
			this.m_GPSLabel.Size = new System.Drawing.Size(41, 15);
			this.m_GPSLabel.TabIndex = 8;
			this.m_GPSLabel.Text = "GNSS";
			// 
			// m_TransceiverLabel
			// 
			this.m_TransceiverLabel.AutoSize = true;
			this.m_TransceiverLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_TransceiverLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_TransceiverLabel.Location = new System.Drawing.Point(17, 26);
			this.m_TransceiverLabel.Name = "m_TransceiverLabel";
			this.m_TransceiverLabel.Size = new System.Drawing.Size(70, 15);
			this.m_TransceiverLabel.TabIndex = 12;
			this.m_TransceiverLabel.Text = "Transceiver";
			// 
			// m_CollectedDataLegsTable
			// 
			this.m_CollectedDataLegsTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CollectedDataLegsTable.AutoScroll = true;
			this.m_CollectedDataLegsTable.ColumnCount = 4;
			this.m_CollectedDataLegsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
			this.m_CollectedDataLegsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
			this.m_CollectedDataLegsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
			this.m_CollectedDataLegsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_CollectedDataLegsTable.Controls.Add(this.standardLabel3, 0, 0);
			this.m_CollectedDataLegsTable.Controls.Add(this.standardLabel4, 1, 0);
			this.m_CollectedDataLegsTable.Controls.Add(this.standardLabel5, 2, 0);
			this.m_CollectedDataLegsTable.Location = new System.Drawing.Point(6, 202);
			this.m_CollectedDataLegsTable.Name = "m_CollectedDataLegsTable";
			this.m_CollectedDataLegsTable.RowCount = 2;
			this.m_CollectedDataLegsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.m_CollectedDataLegsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.m_CollectedDataLegsTable.Size = new System.Drawing.Size(387, 285);
			this.m_CollectedDataLegsTable.TabIndex = 23;
			// 
			// standardLabel3
			// 
			this.standardLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.standardLabel3.BackColor = System.Drawing.Color.Black;
			this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel3.Location = new System.Drawing.Point(3, 3);
			this.standardLabel3.Margin = new System.Windows.Forms.Padding(3);
			this.standardLabel3.Name = "standardLabel3";
			this.standardLabel3.Size = new System.Drawing.Size(44, 24);
			this.standardLabel3.TabIndex = 1;
			this.standardLabel3.Text = "Use";
			this.standardLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// standardLabel4
			// 
			this.standardLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.standardLabel4.BackColor = System.Drawing.Color.Black;
			this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel4.Location = new System.Drawing.Point(53, 3);
			this.standardLabel4.Margin = new System.Windows.Forms.Padding(3);
			this.standardLabel4.Name = "standardLabel4";
			this.standardLabel4.Size = new System.Drawing.Size(144, 24);
			this.standardLabel4.TabIndex = 2;
			this.standardLabel4.Text = "From";
			this.standardLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// standardLabel5
			// 
			this.standardLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.standardLabel5.BackColor = System.Drawing.Color.Black;
			this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel5.Location = new System.Drawing.Point(203, 3);
			this.standardLabel5.Margin = new System.Windows.Forms.Padding(3);
			this.standardLabel5.Name = "standardLabel5";
			this.standardLabel5.Size = new System.Drawing.Size(144, 24);
			this.standardLabel5.TabIndex = 2;
			this.standardLabel5.Text = "To";
			this.standardLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// standardLabel1
			// 
			this.standardLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.standardLabel1.BackColor = System.Drawing.Color.Black;
			this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel1.Location = new System.Drawing.Point(3, 3);
			this.standardLabel1.Margin = new System.Windows.Forms.Padding(3);
			this.standardLabel1.Name = "standardLabel1";
			this.standardLabel1.Size = new System.Drawing.Size(148, 14);
			this.standardLabel1.TabIndex = 1;
			this.standardLabel1.Text = "Beacon Name";
			this.standardLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// standardLabel2
			// 
			this.standardLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.standardLabel2.BackColor = System.Drawing.Color.Black;
			this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel2.Location = new System.Drawing.Point(157, 3);
			this.standardLabel2.Margin = new System.Windows.Forms.Padding(3);
			this.standardLabel2.Name = "standardLabel2";
			this.standardLabel2.Size = new System.Drawing.Size(84, 24);
			this.standardLabel2.TabIndex = 2;
			this.standardLabel2.Text = "# Ranges";
			this.standardLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// simpleButton1
			// 
			this.simpleButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.simpleButton1.BackColor = System.Drawing.Color.Transparent;
			this.simpleButton1.BorderWidth = 2;
			this.simpleButton1.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.simpleButton1.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.simpleButton1.Checked = false;
			this.simpleButton1.DialogResult = System.Windows.Forms.DialogResult.None;
			this.simpleButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.simpleButton1.ForeColor = System.Drawing.Color.SteelBlue;
			this.simpleButton1.HideImageWhenDisabled = false;
			this.simpleButton1.HorizontalImageOverlapWithText = 0;
			this.simpleButton1.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton1.Image")));
			this.simpleButton1.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.simpleButton1.InsideBorderMargin = 2;
			this.simpleButton1.Label = "Save";
			this.simpleButton1.Location = new System.Drawing.Point(550, 325);
			this.simpleButton1.Margin = new System.Windows.Forms.Padding(1);
			this.simpleButton1.Name = "simpleButton1";
			this.simpleButton1.OrangeLook = false;
			this.simpleButton1.PressShift = 2;
			this.simpleButton1.Size = new System.Drawing.Size(80, 60);
			this.simpleButton1.TabIndex = 2;
			this.simpleButton1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.simpleButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.simpleButton1.Toggle = false;
			this.simpleButton1.UseButtonPressedBorderColour = true;
			this.simpleButton1.VerticalTextShift = 0;
			this.simpleButton1.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_SaveToDatabaseButton_Click);
			// 
			// simpleButton2
			// 
			this.simpleButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.simpleButton2.BackColor = System.Drawing.Color.Transparent;
			this.simpleButton2.BorderWidth = 2;
			this.simpleButton2.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.simpleButton2.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.simpleButton2.Checked = false;
			this.simpleButton2.DialogResult = System.Windows.Forms.DialogResult.None;
			this.simpleButton2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.simpleButton2.ForeColor = System.Drawing.Color.SteelBlue;
			this.simpleButton2.HideImageWhenDisabled = false;
			this.simpleButton2.HorizontalImageOverlapWithText = 0;
			this.simpleButton2.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton2.Image")));
			this.simpleButton2.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.simpleButton2.InsideBorderMargin = 2;
			this.simpleButton2.Label = "Start";
			this.simpleButton2.Location = new System.Drawing.Point(337, 325);
			this.simpleButton2.Margin = new System.Windows.Forms.Padding(1);
			this.simpleButton2.Name = "simpleButton2";
			this.simpleButton2.OrangeLook = false;
			this.simpleButton2.PressShift = 2;
			this.simpleButton2.Size = new System.Drawing.Size(80, 60);
			this.simpleButton2.TabIndex = 2;
			this.simpleButton2.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.simpleButton2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.simpleButton2.Toggle = false;
			this.simpleButton2.UseButtonPressedBorderColour = true;
			this.simpleButton2.VerticalTextShift = 0;
			this.simpleButton2.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_StartRecordingButton_Click);
			// 
			// simpleButton3
			// 
			this.simpleButton3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.simpleButton3.BackColor = System.Drawing.Color.Transparent;
			this.simpleButton3.BorderWidth = 2;
			this.simpleButton3.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.simpleButton3.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.simpleButton3.Checked = false;
			this.simpleButton3.DialogResult = System.Windows.Forms.DialogResult.None;
			this.simpleButton3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.simpleButton3.ForeColor = System.Drawing.Color.SteelBlue;
			this.simpleButton3.HideImageWhenDisabled = false;
			this.simpleButton3.HorizontalImageOverlapWithText = 0;
			this.simpleButton3.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton3.Image")));
			this.simpleButton3.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.simpleButton3.InsideBorderMargin = 2;
			this.simpleButton3.Label = "Stop";
			this.simpleButton3.Location = new System.Drawing.Point(419, 325);
			this.simpleButton3.Margin = new System.Windows.Forms.Padding(1);
			this.simpleButton3.Name = "simpleButton3";
			this.simpleButton3.OrangeLook = false;
			this.simpleButton3.PressShift = 2;
			this.simpleButton3.Size = new System.Drawing.Size(80, 60);
			this.simpleButton3.TabIndex = 2;
			this.simpleButton3.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.simpleButton3.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.simpleButton3.Toggle = false;
			this.simpleButton3.UseButtonPressedBorderColour = true;
			this.simpleButton3.VerticalTextShift = 0;
			this.simpleButton3.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_StopRecordingButton_Click);
			// 
			// standardGroupBox2
			// 
			this.standardGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
			this.standardGroupBox2.Controls.Add(this.standardTextBox1);
			this.standardGroupBox2.Controls.Add(this.label1);
			this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardGroupBox2.Location = new System.Drawing.Point(8, 326);
			this.standardGroupBox2.Name = "standardGroupBox2";
			this.standardGroupBox2.Size = new System.Drawing.Size(492, 62);
			this.standardGroupBox2.TabIndex = 21;
			this.standardGroupBox2.TabStop = false;
			this.standardGroupBox2.Text = "Status";
			// 
			// standardTextBox1
			// 
			this.standardTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.standardTextBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.standardTextBox1.BackColor = System.Drawing.Color.Black;
			this.standardTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.standardTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardTextBox1.ForeColor = System.Drawing.Color.LightBlue;
			this.standardTextBox1.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.standardTextBox1.HighlightForeColor = System.Drawing.Color.Black;
			this.standardTextBox1.HighlightOnUserModify = false;
			this.standardTextBox1.Location = new System.Drawing.Point(196, 17);
			this.standardTextBox1.Margin = new System.Windows.Forms.Padding(5);
			this.standardTextBox1.Multiline = true;
			this.standardTextBox1.MultilineSupportsEnter = false;
			this.standardTextBox1.Name = "standardTextBox1";
			this.standardTextBox1.ReadOnly = true;
			this.standardTextBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.standardTextBox1.Size = new System.Drawing.Size(288, 37);
			this.standardTextBox1.TabIndex = 22;
			this.standardTextBox1.Text = "Reasons go here";
			this.standardTextBox1.UserModified = false;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Black;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.label1.ForeColor = System.Drawing.Color.SteelBlue;
			this.label1.Location = new System.Drawing.Point(16, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(172, 35);
			this.label1.TabIndex = 20;
			this.label1.Text = "Cannot collect data because:";
			// 
			// standardLabel7
			// 
			this.standardLabel7.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.standardLabel7.BackColor = System.Drawing.Color.Black;
			this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel7.Location = new System.Drawing.Point(3, 3);
			this.standardLabel7.Margin = new System.Windows.Forms.Padding(3);
			this.standardLabel7.Name = "standardLabel7";
			this.standardLabel7.Size = new System.Drawing.Size(148, 14);
			this.standardLabel7.TabIndex = 1;
			this.standardLabel7.Text = "Beacon Name";
			this.standardLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// standardLabel8
			// 
			this.standardLabel8.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.standardLabel8.BackColor = System.Drawing.Color.Black;
			this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardLabel8.Location = new System.Drawing.Point(157, 3);
			this.standardLabel8.Margin = new System.Windows.Forms.Padding(3);
			this.standardLabel8.Name = "standardLabel8";
			this.standardLabel8.Size = new System.Drawing.Size(131, 24);
			this.standardLabel8.TabIndex = 2;
			this.standardLabel8.Text = "# Ranges";
			this.standardLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// CASIUS_MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(489, 656);
			this.Controls.Add(this.m_CASIUSTabControl);
			this.Controls.Add(this.m_CloseButton);
			this.Controls.Add(this.m_CASIUSStatusGroupBox);
			this.DoubleBuffered = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(475, 600);
			this.Name = "CASIUS_MainForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "CASIUS Control Panel";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CASIUS_Main_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.m_CASIUSLogo2)).EndInit();
			this.m_CASIUSStatusGroupBox.ResumeLayout(false);
			this.m_CASIUSStatusGroupBox.PerformLayout();
			this.m_BeaconsTable.ResumeLayout(false);
			this.m_CASIUSTabControl.ResumeLayout(false);
			this.m_CASIUSDataCollectionTabPage.ResumeLayout(false);
			this.m_CASIUSDataCollectionTabPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_CASIUSLogo1)).EndInit();
			this.m_CollectedLegDataTabPage.ResumeLayout(false);
			this.m_CollectedLegDataTabPage.PerformLayout();
			this.standardGroupBox1.ResumeLayout(false);
			this.standardGroupBox1.PerformLayout();
			this.m_CollectedDataLegsTable.ResumeLayout(false);
			this.standardGroupBox2.ResumeLayout(false);
			this.standardGroupBox2.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
