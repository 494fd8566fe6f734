namespace Ixmebex.UIPropertyControls
{
    partial class TODPropertyMain
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TypeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.m_TriggerDetectLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_TriggerPortLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_TriggerGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_TriggerInLED = new Ixmebex.UIControls.Led();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.m_ReSyncButton = new Ixmebex.UIControls.StandardButton();
            this.m_ArrivalOffsetRangeLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_ArrivalOffsetRange = new Ixmebex.UIControls.StandardTextBox();
            this.m_ArrivalOffsetLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_ArrivalOffsetRangeLabel = new Ixmebex.UIControls.StandardLabel();
            this.elementHost6 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TriggerDetectCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost5 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TriggerPortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_ArrivalOffsetLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_ArrivalOffset = new Ixmebex.UIControls.StandardTextBox();
            this.m_UTCBox = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.m_ReceivedTimeStringTimer = new System.Windows.Forms.Timer(this.components);
            this.m_TimeMessageGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.serialSettings = new System.Windows.Forms.Panel();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.udpSettings = new System.Windows.Forms.Panel();
            this.elementHost7 = new System.Windows.Forms.Integration.ElementHost();
            this.m_UDPModeCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_IPv4AddressControl = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_UDPReceivePort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel14 = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddressLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.m_SerialRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.m_ModeGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_buttonGetNow = new Ixmebex.UIControls.StandardButton();
            this.m_MessageOnlyRadio = new Ixmebex.UIControls.StandardRadioButton();
            this.m_MessageAndPpsRadio = new Ixmebex.UIControls.StandardRadioButton();
            this.PCTimeSyncGroupbox = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel10 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.m_sntpUpdateRate = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel9 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
            this.m_IpDomainAddress = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.TimeDifferenceTextbox = new Ixmebex.UIControls.StandardTextBox();
            this.SyncCommonTimeToPCTimeButton = new Ixmebex.UIControls.StandardButton();
            this.m_sntpLastReceivedLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_GeneralGroupBox.SuspendLayout();
            this.m_TriggerGroupBox.SuspendLayout();
            this.m_TimeMessageGroupBox.SuspendLayout();
            this.serialSettings.SuspendLayout();
            this.udpSettings.SuspendLayout();
            this.m_ModeGroupBox.SuspendLayout();
            this.PCTimeSyncGroupbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.elementHost1);
            this.m_GeneralGroupBox.Controls.Add(this.m_TypeLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(4, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(217, 101);
            this.m_GeneralGroupBox.TabIndex = 1;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // elementHost1
            // 
            this.elementHost1.Enabled = false;
            this.elementHost1.Location = new System.Drawing.Point(54, 61);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(150, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_TypeCombo;
            // 
            // m_TypeLabel
            // 
            this.m_TypeLabel.AutoSize = true;
            this.m_TypeLabel.BackColor = System.Drawing.Color.Black;
            this.m_TypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TypeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TypeLabel.Location = new System.Drawing.Point(13, 65);
            this.m_TypeLabel.Name = "m_TypeLabel";
            this.m_TypeLabel.Size = new System.Drawing.Size(33, 15);
            this.m_TypeLabel.TabIndex = 9;
            this.m_TypeLabel.Text = "Type";
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(5, 27);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(41, 15);
            this.m_NameLabel.TabIndex = 3;
            this.m_NameLabel.Text = "Name";
            // 
            // m_Name
            // 
            this.m_Name.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_Name.BackColor = System.Drawing.Color.Black;
            this.m_Name.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Name.ForeColor = System.Drawing.Color.LightBlue;
            this.m_Name.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_Name.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Name.HighlightOnUserModify = true;
            this.m_Name.Location = new System.Drawing.Point(54, 21);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // m_TriggerDetectLabel
            // 
            this.m_TriggerDetectLabel.AutoSize = true;
            this.m_TriggerDetectLabel.BackColor = System.Drawing.Color.Black;
            this.m_TriggerDetectLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TriggerDetectLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TriggerDetectLabel.Location = new System.Drawing.Point(224, 24);
            this.m_TriggerDetectLabel.Name = "m_TriggerDetectLabel";
            this.m_TriggerDetectLabel.Size = new System.Drawing.Size(42, 15);
            this.m_TriggerDetectLabel.TabIndex = 10;
            this.m_TriggerDetectLabel.Text = "Detect";
            // 
            // m_TriggerPortLabel
            // 
            this.m_TriggerPortLabel.AutoSize = true;
            this.m_TriggerPortLabel.BackColor = System.Drawing.Color.Black;
            this.m_TriggerPortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TriggerPortLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TriggerPortLabel.Location = new System.Drawing.Point(67, 24);
            this.m_TriggerPortLabel.Name = "m_TriggerPortLabel";
            this.m_TriggerPortLabel.Size = new System.Drawing.Size(29, 15);
            this.m_TriggerPortLabel.TabIndex = 6;
            this.m_TriggerPortLabel.Text = "Port";
            // 
            // m_TriggerGroupBox
            // 
            this.m_TriggerGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_TriggerGroupBox.Controls.Add(this.m_TriggerInLED);
            this.m_TriggerGroupBox.Controls.Add(this.standardLabel6);
            this.m_TriggerGroupBox.Controls.Add(this.m_ReSyncButton);
            this.m_TriggerGroupBox.Controls.Add(this.m_TriggerPortLabel);
            this.m_TriggerGroupBox.Controls.Add(this.m_ArrivalOffsetRangeLabel2);
            this.m_TriggerGroupBox.Controls.Add(this.m_TriggerDetectLabel);
            this.m_TriggerGroupBox.Controls.Add(this.m_ArrivalOffsetRange);
            this.m_TriggerGroupBox.Controls.Add(this.m_ArrivalOffsetLabel2);
            this.m_TriggerGroupBox.Controls.Add(this.m_ArrivalOffsetRangeLabel);
            this.m_TriggerGroupBox.Controls.Add(this.elementHost6);
            this.m_TriggerGroupBox.Controls.Add(this.elementHost5);
            this.m_TriggerGroupBox.Controls.Add(this.m_ArrivalOffsetLabel);
            this.m_TriggerGroupBox.Controls.Add(this.m_ArrivalOffset);
            this.m_TriggerGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TriggerGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TriggerGroupBox.Location = new System.Drawing.Point(3, 264);
            this.m_TriggerGroupBox.Name = "m_TriggerGroupBox";
            this.m_TriggerGroupBox.Size = new System.Drawing.Size(424, 133);
            this.m_TriggerGroupBox.TabIndex = 9;
            this.m_TriggerGroupBox.TabStop = false;
            this.m_TriggerGroupBox.Text = "PPS (Pulse Per Second)";
            this.m_TriggerGroupBox.Visible = false;
            // 
            // m_TriggerInLED
            // 
            this.m_TriggerInLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_TriggerInLED.Flashing = false;
            this.m_TriggerInLED.FlashInterval = 200;
            this.m_TriggerInLED.InActiveColour = System.Drawing.Color.FromArgb(0, 50, 0);
            this.m_TriggerInLED.Location = new System.Drawing.Point(350, 58);
            this.m_TriggerInLED.Name = "m_TriggerInLED";
            this.m_TriggerInLED.On = false;
            this.m_TriggerInLED.Size = new System.Drawing.Size(24, 24);
            this.m_TriggerInLED.TabIndex = 0;
            this.m_TriggerInLED.Use3DBevel = true;
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(278, 63);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(59, 15);
            this.standardLabel6.TabIndex = 9;
            this.standardLabel6.Text = "Trigger In";
            // 
            // m_ReSyncButton
            // 
            this.m_ReSyncButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ReSyncButton.BorderWidth = 2;
            this.m_ReSyncButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ReSyncButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_ReSyncButton.Checked = false;
            this.m_ReSyncButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ReSyncButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ReSyncButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ReSyncButton.HideImageWhenDisabled = false;
            this.m_ReSyncButton.HorizontalImageOverlapWithText = 0;
            this.m_ReSyncButton.Image = null;
            this.m_ReSyncButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ReSyncButton.InsideBorderMargin = 2;
            this.m_ReSyncButton.Label = "Re-Sync";
            this.m_ReSyncButton.Location = new System.Drawing.Point(272, 91);
            this.m_ReSyncButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ReSyncButton.Name = "m_ReSyncButton";
            this.m_ReSyncButton.OrangeLook = false;
            this.m_ReSyncButton.PressShift = 2;
            this.m_ReSyncButton.Size = new System.Drawing.Size(93, 36);
            this.m_ReSyncButton.TabIndex = 16;
            this.m_ReSyncButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ReSyncButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ReSyncButton.Toggle = false;
            this.m_ReSyncButton.UseButtonPressedBorderColour = true;
            this.m_ReSyncButton.VerticalTextShift = 0;
            this.m_ReSyncButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.ReSyncButton_Click);
            // 
            // m_ArrivalOffsetRangeLabel2
            // 
            this.m_ArrivalOffsetRangeLabel2.AutoSize = true;
            this.m_ArrivalOffsetRangeLabel2.BackColor = System.Drawing.Color.Black;
            this.m_ArrivalOffsetRangeLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ArrivalOffsetRangeLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ArrivalOffsetRangeLabel2.Location = new System.Drawing.Point(231, 99);
            this.m_ArrivalOffsetRangeLabel2.Name = "m_ArrivalOffsetRangeLabel2";
            this.m_ArrivalOffsetRangeLabel2.Size = new System.Drawing.Size(24, 15);
            this.m_ArrivalOffsetRangeLabel2.TabIndex = 15;
            this.m_ArrivalOffsetRangeLabel2.Text = "ms";
            // 
            // m_ArrivalOffsetRange
            // 
            this.m_ArrivalOffsetRange.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_ArrivalOffsetRange.BackColor = System.Drawing.Color.Black;
            this.m_ArrivalOffsetRange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ArrivalOffsetRange.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_ArrivalOffsetRange.ForeColor = System.Drawing.Color.LightBlue;
            this.m_ArrivalOffsetRange.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_ArrivalOffsetRange.HighlightForeColor = System.Drawing.Color.Black;
            this.m_ArrivalOffsetRange.HighlightOnUserModify = true;
            this.m_ArrivalOffsetRange.Location = new System.Drawing.Point(104, 94);
            this.m_ArrivalOffsetRange.Margin = new System.Windows.Forms.Padding(5);
            this.m_ArrivalOffsetRange.MultilineSupportsEnter = false;
            this.m_ArrivalOffsetRange.Name = "m_ArrivalOffsetRange";
            this.m_ArrivalOffsetRange.ReadOnly = true;
            this.m_ArrivalOffsetRange.Size = new System.Drawing.Size(119, 26);
            this.m_ArrivalOffsetRange.TabIndex = 13;
            this.m_ArrivalOffsetRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_ArrivalOffsetRange.UserModified = false;
            // 
            // m_ArrivalOffsetLabel2
            // 
            this.m_ArrivalOffsetLabel2.AutoSize = true;
            this.m_ArrivalOffsetLabel2.BackColor = System.Drawing.Color.Black;
            this.m_ArrivalOffsetLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ArrivalOffsetLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ArrivalOffsetLabel2.Location = new System.Drawing.Point(231, 63);
            this.m_ArrivalOffsetLabel2.Name = "m_ArrivalOffsetLabel2";
            this.m_ArrivalOffsetLabel2.Size = new System.Drawing.Size(24, 15);
            this.m_ArrivalOffsetLabel2.TabIndex = 14;
            this.m_ArrivalOffsetLabel2.Text = "ms";
            // 
            // m_ArrivalOffsetRangeLabel
            // 
            this.m_ArrivalOffsetRangeLabel.AutoSize = true;
            this.m_ArrivalOffsetRangeLabel.BackColor = System.Drawing.Color.Black;
            this.m_ArrivalOffsetRangeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ArrivalOffsetRangeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ArrivalOffsetRangeLabel.Location = new System.Drawing.Point(24, 91);
            this.m_ArrivalOffsetRangeLabel.Name = "m_ArrivalOffsetRangeLabel";
            this.m_ArrivalOffsetRangeLabel.Size = new System.Drawing.Size(72, 30);
            this.m_ArrivalOffsetRangeLabel.TabIndex = 12;
            this.m_ArrivalOffsetRangeLabel.Text = "Arrival offset\r\nrange";
            // 
            // elementHost6
            // 
            this.elementHost6.Location = new System.Drawing.Point(272, 20);
            this.elementHost6.Name = "elementHost6";
            this.elementHost6.Size = new System.Drawing.Size(105, 26);
            this.elementHost6.TabIndex = 53;
            this.elementHost6.Text = "elementHost1";
            this.elementHost6.Child = this.m_TriggerDetectCombo;
            // 
            // elementHost5
            // 
            this.elementHost5.Location = new System.Drawing.Point(104, 20);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new System.Drawing.Size(105, 26);
            this.elementHost5.TabIndex = 53;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_TriggerPortCombo;
            // 
            // m_ArrivalOffsetLabel
            // 
            this.m_ArrivalOffsetLabel.AutoSize = true;
            this.m_ArrivalOffsetLabel.BackColor = System.Drawing.Color.Black;
            this.m_ArrivalOffsetLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ArrivalOffsetLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ArrivalOffsetLabel.Location = new System.Drawing.Point(24, 63);
            this.m_ArrivalOffsetLabel.Name = "m_ArrivalOffsetLabel";
            this.m_ArrivalOffsetLabel.Size = new System.Drawing.Size(72, 15);
            this.m_ArrivalOffsetLabel.TabIndex = 10;
            this.m_ArrivalOffsetLabel.Text = "Arrival offset";
            // 
            // m_ArrivalOffset
            // 
            this.m_ArrivalOffset.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_ArrivalOffset.BackColor = System.Drawing.Color.Black;
            this.m_ArrivalOffset.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ArrivalOffset.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_ArrivalOffset.ForeColor = System.Drawing.Color.LightBlue;
            this.m_ArrivalOffset.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_ArrivalOffset.HighlightForeColor = System.Drawing.Color.Black;
            this.m_ArrivalOffset.HighlightOnUserModify = true;
            this.m_ArrivalOffset.Location = new System.Drawing.Point(104, 58);
            this.m_ArrivalOffset.Margin = new System.Windows.Forms.Padding(5);
            this.m_ArrivalOffset.MultilineSupportsEnter = false;
            this.m_ArrivalOffset.Name = "m_ArrivalOffset";
            this.m_ArrivalOffset.ReadOnly = true;
            this.m_ArrivalOffset.Size = new System.Drawing.Size(119, 26);
            this.m_ArrivalOffset.TabIndex = 11;
            this.m_ArrivalOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_ArrivalOffset.UserModified = false;
            // 
            // m_UTCBox
            // 
            this.m_UTCBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_UTCBox.BackColor = System.Drawing.Color.Black;
            this.m_UTCBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_UTCBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_UTCBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_UTCBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_UTCBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UTCBox.HighlightOnUserModify = true;
            this.m_UTCBox.Location = new System.Drawing.Point(322, 18);
            this.m_UTCBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UTCBox.MultilineSupportsEnter = false;
            this.m_UTCBox.Name = "m_UTCBox";
            this.m_UTCBox.Size = new System.Drawing.Size(83, 26);
            this.m_UTCBox.TabIndex = 7;
            this.m_UTCBox.Text = "23:55:55";
            this.m_UTCBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_UTCBox.UserModified = false;
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(222, 22);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(89, 15);
            this.standardLabel5.TabIndex = 6;
            this.standardLabel5.Text = "Received Time";
            // 
            // m_ReceivedTimeStringTimer
            // 
            this.m_ReceivedTimeStringTimer.Interval = 600;
            this.m_ReceivedTimeStringTimer.Tick += new System.EventHandler(this.m_ReceivedTimeStringTimer_Tick);
            // 
            // m_TimeMessageGroupBox
            // 
            this.m_TimeMessageGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_TimeMessageGroupBox.Controls.Add(this.serialSettings);
            this.m_TimeMessageGroupBox.Controls.Add(this.udpSettings);
            this.m_TimeMessageGroupBox.Controls.Add(this.m_UDPRadioButton);
            this.m_TimeMessageGroupBox.Controls.Add(this.m_SerialRadioButton);
            this.m_TimeMessageGroupBox.Controls.Add(this.standardLabel5);
            this.m_TimeMessageGroupBox.Controls.Add(this.m_UTCBox);
            this.m_TimeMessageGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TimeMessageGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TimeMessageGroupBox.Location = new System.Drawing.Point(3, 112);
            this.m_TimeMessageGroupBox.Name = "m_TimeMessageGroupBox";
            this.m_TimeMessageGroupBox.Size = new System.Drawing.Size(424, 146);
            this.m_TimeMessageGroupBox.TabIndex = 20;
            this.m_TimeMessageGroupBox.TabStop = false;
            this.m_TimeMessageGroupBox.Text = "Time Message";
            // 
            // serialSettings
            // 
            this.serialSettings.Controls.Add(this.elementHost4);
            this.serialSettings.Controls.Add(this.elementHost3);
            this.serialSettings.Controls.Add(this.elementHost2);
            this.serialSettings.Controls.Add(this.m_PortLabel);
            this.serialSettings.Controls.Add(this.standardLabel1);
            this.serialSettings.Controls.Add(this.standardLabel2);
            this.serialSettings.Location = new System.Drawing.Point(6, 40);
            this.serialSettings.Name = "serialSettings";
            this.serialSettings.Size = new System.Drawing.Size(220, 93);
            this.serialSettings.TabIndex = 30;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(106, 65);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(105, 26);
            this.elementHost4.TabIndex = 57;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_DataParityStopComboBox;
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(106, 33);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(105, 26);
            this.elementHost3.TabIndex = 58;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_BaudRateComboBox;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(106, 1);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(105, 26);
            this.elementHost2.TabIndex = 59;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_PortCombo;
            // 
            // m_PortLabel
            // 
            this.m_PortLabel.AutoSize = true;
            this.m_PortLabel.BackColor = System.Drawing.Color.Black;
            this.m_PortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_PortLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_PortLabel.Location = new System.Drawing.Point(69, 5);
            this.m_PortLabel.Name = "m_PortLabel";
            this.m_PortLabel.Size = new System.Drawing.Size(29, 15);
            this.m_PortLabel.TabIndex = 54;
            this.m_PortLabel.Text = "Port";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(5, 69);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(96, 15);
            this.standardLabel1.TabIndex = 56;
            this.standardLabel1.Text = "Data-Parity-Stop";
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(33, 37);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(65, 15);
            this.standardLabel2.TabIndex = 55;
            this.standardLabel2.Text = "Baud Rate";
            // 
            // udpSettings
            // 
            this.udpSettings.Controls.Add(this.elementHost7);
            this.udpSettings.Controls.Add(this.m_IPv4AddressControl);
            this.udpSettings.Controls.Add(this.m_UDPReceivePort);
            this.udpSettings.Controls.Add(this.standardLabel7);
            this.udpSettings.Controls.Add(this.standardLabel14);
            this.udpSettings.Controls.Add(this.m_IPAddressLabel);
            this.udpSettings.Location = new System.Drawing.Point(6, 40);
            this.udpSettings.Name = "udpSettings";
            this.udpSettings.Size = new System.Drawing.Size(220, 100);
            this.udpSettings.TabIndex = 56;
            // 
            // elementHost7
            // 
            this.elementHost7.Location = new System.Drawing.Point(52, 3);
            this.elementHost7.Name = "elementHost7";
            this.elementHost7.Size = new System.Drawing.Size(150, 26);
            this.elementHost7.TabIndex = 58;
            this.elementHost7.Text = "elementHost1";
            this.elementHost7.Child = this.m_UDPModeCombobox;
            // 
            // m_IPv4AddressControl
            // 
            this.m_IPv4AddressControl.AutoSize = true;
            this.m_IPv4AddressControl.BackColor = System.Drawing.Color.Black;
            this.m_IPv4AddressControl.BroadcastAddress = false;
            this.m_IPv4AddressControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IPv4AddressControl.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_IPv4AddressControl.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IPv4AddressControl.HighlightOnUserModify = true;
            this.m_IPv4AddressControl.IPAddressString = "192.168.179.100";
            this.m_IPv4AddressControl.Location = new System.Drawing.Point(52, 37);
            this.m_IPv4AddressControl.MaximumSize = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.MinimumSize = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.Name = "m_IPv4AddressControl";
            this.m_IPv4AddressControl.ReadOnly = false;
            this.m_IPv4AddressControl.Size = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.TabIndex = 57;
            this.m_IPv4AddressControl.UserModified = false;
            this.m_IPv4AddressControl.Valid = true;
            // 
            // m_UDPReceivePort
            // 
            this.m_UDPReceivePort.AllowNegative = true;
            this.m_UDPReceivePort.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_UDPReceivePort.BackColor = System.Drawing.Color.Black;
            this.m_UDPReceivePort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_UDPReceivePort.DecimalPlaces = 0U;
            this.m_UDPReceivePort.FireUACChangeEventOnUpdate = false;
            this.m_UDPReceivePort.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_UDPReceivePort.ForeColor = System.Drawing.Color.LightBlue;
            this.m_UDPReceivePort.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_UDPReceivePort.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPReceivePort.HighlightOnUserModify = true;
            this.m_UDPReceivePort.Increment = 1D;
            this.m_UDPReceivePort.InvalidValue = "";
            this.m_UDPReceivePort.Location = new System.Drawing.Point(52, 70);
            this.m_UDPReceivePort.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPReceivePort.MaxValue = 65535D;
            this.m_UDPReceivePort.MinValue = 0D;
            this.m_UDPReceivePort.Name = "m_UDPReceivePort";
            this.m_UDPReceivePort.Size = new System.Drawing.Size(72, 26);
            this.m_UDPReceivePort.TabIndex = 56;
            this.m_UDPReceivePort.Text = "50001";
            this.m_UDPReceivePort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_UDPReceivePort.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_UDPReceivePort.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_UDPReceivePort.UserModified = false;
            this.m_UDPReceivePort.Valid = true;
            this.m_UDPReceivePort.Value = 50001D;
            this.m_UDPReceivePort.WordWrap = false;
            // 
            // standardLabel7
            // 
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(3, 75);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(47, 15);
            this.standardLabel7.TabIndex = 55;
            this.standardLabel7.Text = "Rx Port";
            // 
            // standardLabel14
            // 
            this.standardLabel14.AutoSize = true;
            this.standardLabel14.BackColor = System.Drawing.Color.Black;
            this.standardLabel14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel14.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel14.Location = new System.Drawing.Point(9, 7);
            this.standardLabel14.Name = "standardLabel14";
            this.standardLabel14.Size = new System.Drawing.Size(39, 15);
            this.standardLabel14.TabIndex = 54;
            this.standardLabel14.Text = "Mode";
            // 
            // m_IPAddressLabel
            // 
            this.m_IPAddressLabel.AutoSize = true;
            this.m_IPAddressLabel.BackColor = System.Drawing.Color.Black;
            this.m_IPAddressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_IPAddressLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_IPAddressLabel.Location = new System.Drawing.Point(3, 42);
            this.m_IPAddressLabel.Name = "m_IPAddressLabel";
            this.m_IPAddressLabel.Size = new System.Drawing.Size(49, 15);
            this.m_IPAddressLabel.TabIndex = 53;
            this.m_IPAddressLabel.Text = "IP Addr.";
            // 
            // m_UDPRadioButton
            // 
            this.m_UDPRadioButton.AllowClick = true;
            this.m_UDPRadioButton.AutoCheck = false;
            this.m_UDPRadioButton.AutoSize = true;
            this.m_UDPRadioButton.BackColor = System.Drawing.Color.Black;
            this.m_UDPRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_UDPRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPRadioButton.HighlightOnUserModify = true;
            this.m_UDPRadioButton.Location = new System.Drawing.Point(157, 19);
            this.m_UDPRadioButton.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPRadioButton.Name = "m_UDPRadioButton";
            this.m_UDPRadioButton.Size = new System.Drawing.Size(52, 20);
            this.m_UDPRadioButton.TabIndex = 55;
            this.m_UDPRadioButton.Text = "UDP";
            this.m_UDPRadioButton.UserModified = false;
            this.m_UDPRadioButton.UseVisualStyleBackColor = false;
            this.m_UDPRadioButton.CheckedChanged += new System.EventHandler(this.m_UDPRadioButton_CheckedChanged);
            // 
            // m_SerialRadioButton
            // 
            this.m_SerialRadioButton.AllowClick = true;
            this.m_SerialRadioButton.AutoCheck = false;
            this.m_SerialRadioButton.AutoSize = true;
            this.m_SerialRadioButton.BackColor = System.Drawing.Color.Black;
            this.m_SerialRadioButton.Checked = true;
            this.m_SerialRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SerialRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SerialRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_SerialRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SerialRadioButton.HighlightOnUserModify = true;
            this.m_SerialRadioButton.Location = new System.Drawing.Point(90, 19);
            this.m_SerialRadioButton.Margin = new System.Windows.Forms.Padding(5);
            this.m_SerialRadioButton.Name = "m_SerialRadioButton";
            this.m_SerialRadioButton.Size = new System.Drawing.Size(57, 20);
            this.m_SerialRadioButton.TabIndex = 54;
            this.m_SerialRadioButton.TabStop = true;
            this.m_SerialRadioButton.Text = "Serial";
            this.m_SerialRadioButton.UserModified = false;
            this.m_SerialRadioButton.UseVisualStyleBackColor = false;
            this.m_SerialRadioButton.CheckedChanged += new System.EventHandler(this.m_SerialRadioButton_CheckedChanged);
            // 
            // m_ModeGroupBox
            // 
            this.m_ModeGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_ModeGroupBox.Controls.Add(this.m_buttonGetNow);
            this.m_ModeGroupBox.Controls.Add(this.m_MessageOnlyRadio);
            this.m_ModeGroupBox.Controls.Add(this.m_MessageAndPpsRadio);
            this.m_ModeGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ModeGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ModeGroupBox.Location = new System.Drawing.Point(228, 3);
            this.m_ModeGroupBox.Name = "m_ModeGroupBox";
            this.m_ModeGroupBox.Size = new System.Drawing.Size(199, 101);
            this.m_ModeGroupBox.TabIndex = 22;
            this.m_ModeGroupBox.TabStop = false;
            this.m_ModeGroupBox.Text = "Mode";
            // 
            // m_buttonGetNow
            // 
            this.m_buttonGetNow.BackColor = System.Drawing.Color.Transparent;
            this.m_buttonGetNow.BorderWidth = 2;
            this.m_buttonGetNow.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_buttonGetNow.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_buttonGetNow.Checked = false;
            this.m_buttonGetNow.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_buttonGetNow.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_buttonGetNow.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_buttonGetNow.HideImageWhenDisabled = false;
            this.m_buttonGetNow.HorizontalImageOverlapWithText = 0;
            this.m_buttonGetNow.Image = null;
            this.m_buttonGetNow.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_buttonGetNow.InsideBorderMargin = 2;
            this.m_buttonGetNow.Label = "Update";
            this.m_buttonGetNow.Location = new System.Drawing.Point(119, 56);
            this.m_buttonGetNow.Margin = new System.Windows.Forms.Padding(1);
            this.m_buttonGetNow.Name = "m_buttonGetNow";
            this.m_buttonGetNow.OrangeLook = false;
            this.m_buttonGetNow.PressShift = 2;
            this.m_buttonGetNow.Size = new System.Drawing.Size(76, 37);
            this.m_buttonGetNow.TabIndex = 2;
            this.m_buttonGetNow.Tag = "";
            this.m_buttonGetNow.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_buttonGetNow.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_buttonGetNow.Toggle = false;
            this.m_ToolTip.SetToolTip(this.m_buttonGetNow, "Update the system time from the incoming message. This may take ~30 seconds to complete while PTP stabilises.");
            this.m_buttonGetNow.UseButtonPressedBorderColour = true;
            this.m_buttonGetNow.VerticalTextShift = 0;
            this.m_buttonGetNow.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_buttonGetNow_Click);
            // 
            // m_MessageOnlyRadio
            // 
            this.m_MessageOnlyRadio.AllowClick = true;
            this.m_MessageOnlyRadio.AutoCheck = false;
            this.m_MessageOnlyRadio.AutoSize = true;
            this.m_MessageOnlyRadio.BackColor = System.Drawing.Color.Black;
            this.m_MessageOnlyRadio.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_MessageOnlyRadio.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MessageOnlyRadio.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_MessageOnlyRadio.HighlightForeColor = System.Drawing.Color.Black;
            this.m_MessageOnlyRadio.HighlightOnUserModify = true;
            this.m_MessageOnlyRadio.Location = new System.Drawing.Point(9, 62);
            this.m_MessageOnlyRadio.Margin = new System.Windows.Forms.Padding(5);
            this.m_MessageOnlyRadio.Name = "m_MessageOnlyRadio";
            this.m_MessageOnlyRadio.Size = new System.Drawing.Size(104, 20);
            this.m_MessageOnlyRadio.TabIndex = 1;
            this.m_MessageOnlyRadio.TabStop = true;
            this.m_MessageOnlyRadio.Text = "Message Only";
            this.m_MessageOnlyRadio.UserModified = false;
            this.m_MessageOnlyRadio.UseVisualStyleBackColor = false;
            this.m_MessageOnlyRadio.CheckedChanged += new System.EventHandler(this.m_MessageOnlyRadio_CheckedChanged);
            // 
            // m_MessageAndPpsRadio
            // 
            this.m_MessageAndPpsRadio.AllowClick = true;
            this.m_MessageAndPpsRadio.AutoCheck = false;
            this.m_MessageAndPpsRadio.AutoSize = true;
            this.m_MessageAndPpsRadio.BackColor = System.Drawing.Color.Black;
            this.m_MessageAndPpsRadio.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_MessageAndPpsRadio.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MessageAndPpsRadio.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_MessageAndPpsRadio.HighlightForeColor = System.Drawing.Color.Black;
            this.m_MessageAndPpsRadio.HighlightOnUserModify = true;
            this.m_MessageAndPpsRadio.Location = new System.Drawing.Point(9, 27);
            this.m_MessageAndPpsRadio.Margin = new System.Windows.Forms.Padding(5);
            this.m_MessageAndPpsRadio.Name = "m_MessageAndPpsRadio";
            this.m_MessageAndPpsRadio.Size = new System.Drawing.Size(114, 20);
            this.m_MessageAndPpsRadio.TabIndex = 0;
            this.m_MessageAndPpsRadio.TabStop = true;
            this.m_MessageAndPpsRadio.Text = "Message + PPS";
            this.m_MessageAndPpsRadio.UserModified = false;
            this.m_MessageAndPpsRadio.UseVisualStyleBackColor = false;
            this.m_MessageAndPpsRadio.CheckedChanged += new System.EventHandler(this.m_MessageAndPpsRadio_CheckedChanged);
            // 
            // PCTimeSyncGroupbox
            // 
            this.PCTimeSyncGroupbox.BackColor = System.Drawing.Color.Black;
            this.PCTimeSyncGroupbox.Controls.Add(this.m_sntpLastReceivedLabel);
            this.PCTimeSyncGroupbox.Controls.Add(this.standardLabel10);
            this.PCTimeSyncGroupbox.Controls.Add(this.standardLabel3);
            this.PCTimeSyncGroupbox.Controls.Add(this.m_sntpUpdateRate);
            this.PCTimeSyncGroupbox.Controls.Add(this.standardLabel9);
            this.PCTimeSyncGroupbox.Controls.Add(this.standardLabel8);
            this.PCTimeSyncGroupbox.Controls.Add(this.m_IpDomainAddress);
            this.PCTimeSyncGroupbox.Controls.Add(this.standardLabel4);
            this.PCTimeSyncGroupbox.Controls.Add(this.TimeDifferenceTextbox);
            this.PCTimeSyncGroupbox.Controls.Add(this.SyncCommonTimeToPCTimeButton);
            this.PCTimeSyncGroupbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.PCTimeSyncGroupbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.PCTimeSyncGroupbox.Location = new System.Drawing.Point(3, 112);
            this.PCTimeSyncGroupbox.Name = "PCTimeSyncGroupbox";
            this.PCTimeSyncGroupbox.Size = new System.Drawing.Size(424, 173);
            this.PCTimeSyncGroupbox.TabIndex = 57;
            this.PCTimeSyncGroupbox.TabStop = false;
            this.PCTimeSyncGroupbox.Text = "Time Message";
            this.PCTimeSyncGroupbox.Visible = false;
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(269, 88);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(26, 15);
            this.standardLabel10.TabIndex = 58;
            this.standardLabel10.Text = "sec";
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(15, 88);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(71, 15);
            this.standardLabel3.TabIndex = 57;
            this.standardLabel3.Text = "Update rate";
            // 
            // m_sntpUpdateRate
            // 
            this.m_sntpUpdateRate.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_sntpUpdateRate.BackColor = System.Drawing.Color.Black;
            this.m_sntpUpdateRate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_sntpUpdateRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_sntpUpdateRate.ForeColor = System.Drawing.Color.LightBlue;
            this.m_sntpUpdateRate.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_sntpUpdateRate.HighlightForeColor = System.Drawing.Color.Black;
            this.m_sntpUpdateRate.HighlightOnUserModify = true;
            this.m_sntpUpdateRate.Location = new System.Drawing.Point(128, 81);
            this.m_sntpUpdateRate.Margin = new System.Windows.Forms.Padding(5);
            this.m_sntpUpdateRate.MaxLength = 16;
            this.m_sntpUpdateRate.Multiline = true;
            this.m_sntpUpdateRate.MultilineSupportsEnter = false;
            this.m_sntpUpdateRate.Name = "m_sntpUpdateRate";
            this.m_sntpUpdateRate.Size = new System.Drawing.Size(139, 28);
            this.m_sntpUpdateRate.TabIndex = 56;
            this.m_sntpUpdateRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_sntpUpdateRate.UserModified = false;
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(15, 30);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(112, 15);
            this.standardLabel9.TabIndex = 55;
            this.standardLabel9.Text = "IP/Domain Address";
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(269, 123);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(24, 15);
            this.standardLabel8.TabIndex = 20;
            this.standardLabel8.Text = "ms";
            // 
            // m_IpDomainAddress
            // 
            this.m_IpDomainAddress.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_IpDomainAddress.BackColor = System.Drawing.Color.Black;
            this.m_IpDomainAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_IpDomainAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_IpDomainAddress.ForeColor = System.Drawing.Color.LightBlue;
            this.m_IpDomainAddress.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_IpDomainAddress.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IpDomainAddress.HighlightOnUserModify = true;
            this.m_IpDomainAddress.Location = new System.Drawing.Point(128, 23);
            this.m_IpDomainAddress.Margin = new System.Windows.Forms.Padding(5);
            this.m_IpDomainAddress.MaxLength = 253;
            this.m_IpDomainAddress.Multiline = true;
            this.m_IpDomainAddress.MultilineSupportsEnter = false;
            this.m_IpDomainAddress.Name = "m_IpDomainAddress";
            this.m_IpDomainAddress.Size = new System.Drawing.Size(277, 28);
            this.m_IpDomainAddress.TabIndex = 54;
            this.m_IpDomainAddress.UserModified = false;
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(16, 121);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(94, 15);
            this.standardLabel4.TabIndex = 18;
            this.standardLabel4.Text = "Time Difference";
            // 
            // TimeDifferenceTextbox
            // 
            this.TimeDifferenceTextbox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.TimeDifferenceTextbox.BackColor = System.Drawing.Color.Black;
            this.TimeDifferenceTextbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TimeDifferenceTextbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.TimeDifferenceTextbox.ForeColor = System.Drawing.Color.LightBlue;
            this.TimeDifferenceTextbox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.TimeDifferenceTextbox.HighlightForeColor = System.Drawing.Color.Black;
            this.TimeDifferenceTextbox.HighlightOnUserModify = true;
            this.TimeDifferenceTextbox.Location = new System.Drawing.Point(128, 117);
            this.TimeDifferenceTextbox.Margin = new System.Windows.Forms.Padding(5);
            this.TimeDifferenceTextbox.MultilineSupportsEnter = false;
            this.TimeDifferenceTextbox.Name = "TimeDifferenceTextbox";
            this.TimeDifferenceTextbox.Size = new System.Drawing.Size(139, 26);
            this.TimeDifferenceTextbox.TabIndex = 19;
            this.TimeDifferenceTextbox.Text = "N/A";
            this.TimeDifferenceTextbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.TimeDifferenceTextbox.UserModified = false;
            // 
            // SyncCommonTimeToPCTimeButton
            // 
            this.SyncCommonTimeToPCTimeButton.BackColor = System.Drawing.Color.Transparent;
            this.SyncCommonTimeToPCTimeButton.BorderWidth = 2;
            this.SyncCommonTimeToPCTimeButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.SyncCommonTimeToPCTimeButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.SyncCommonTimeToPCTimeButton.Checked = false;
            this.SyncCommonTimeToPCTimeButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.SyncCommonTimeToPCTimeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.SyncCommonTimeToPCTimeButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.SyncCommonTimeToPCTimeButton.HideImageWhenDisabled = false;
            this.SyncCommonTimeToPCTimeButton.HorizontalImageOverlapWithText = 0;
            this.SyncCommonTimeToPCTimeButton.Image = null;
            this.SyncCommonTimeToPCTimeButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.SyncCommonTimeToPCTimeButton.InsideBorderMargin = 2;
            this.SyncCommonTimeToPCTimeButton.Label = "Sync Now";
            this.SyncCommonTimeToPCTimeButton.Location = new System.Drawing.Point(312, 111);
            this.SyncCommonTimeToPCTimeButton.Margin = new System.Windows.Forms.Padding(1);
            this.SyncCommonTimeToPCTimeButton.Name = "SyncCommonTimeToPCTimeButton";
            this.SyncCommonTimeToPCTimeButton.OrangeLook = false;
            this.SyncCommonTimeToPCTimeButton.PressShift = 2;
            this.SyncCommonTimeToPCTimeButton.Size = new System.Drawing.Size(93, 35);
            this.SyncCommonTimeToPCTimeButton.TabIndex = 17;
            this.SyncCommonTimeToPCTimeButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.SyncCommonTimeToPCTimeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.SyncCommonTimeToPCTimeButton.Toggle = false;
            this.SyncCommonTimeToPCTimeButton.UseButtonPressedBorderColour = true;
            this.SyncCommonTimeToPCTimeButton.VerticalTextShift = 0;
            this.SyncCommonTimeToPCTimeButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.SyncCommonTimeToPCTimeButton_Click);
            // 
            // m_sntpLastReceivedLabel
            // 
            this.m_sntpLastReceivedLabel.AutoSize = true;
            this.m_sntpLastReceivedLabel.BackColor = System.Drawing.Color.Black;
            this.m_sntpLastReceivedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_sntpLastReceivedLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_sntpLastReceivedLabel.Location = new System.Drawing.Point(126, 143);
            this.m_sntpLastReceivedLabel.Name = "m_sntpLastReceivedLabel";
            this.m_sntpLastReceivedLabel.Size = new System.Drawing.Size(107, 15);
            this.m_sntpLastReceivedLabel.TabIndex = 59;
            this.m_sntpLastReceivedLabel.Text = "Last received : N/A";
            // 
            // TODPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.PCTimeSyncGroupbox);
            this.Controls.Add(this.m_ModeGroupBox);
            this.Controls.Add(this.m_TimeMessageGroupBox);
            this.Controls.Add(this.m_TriggerGroupBox);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Name = "TODPropertyMain";
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.m_TriggerGroupBox.ResumeLayout(false);
            this.m_TriggerGroupBox.PerformLayout();
            this.m_TimeMessageGroupBox.ResumeLayout(false);
            this.m_TimeMessageGroupBox.PerformLayout();
            this.serialSettings.ResumeLayout(false);
            this.serialSettings.PerformLayout();
            this.udpSettings.ResumeLayout(false);
            this.udpSettings.PerformLayout();
            this.m_ModeGroupBox.ResumeLayout(false);
            this.m_ModeGroupBox.PerformLayout();
            this.PCTimeSyncGroupbox.ResumeLayout(false);
            this.PCTimeSyncGroupbox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        protected Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        protected Ixmebex.UIControls.StandardLabel m_NameLabel;
        protected Ixmebex.UIControls.StandardTextBox m_Name;
        protected Ixmebex.UIControls.StandardLabel m_TypeLabel;
        protected Ixmebex.UIControls.StandardLabel m_TriggerDetectLabel;
        protected Ixmebex.UIControls.StandardLabel m_TriggerPortLabel;
        protected Ixmebex.UIControls.StandardGroupBox m_TriggerGroupBox;
        protected Ixmebex.UIControls.StandardTextBox m_UTCBox;
        protected Ixmebex.UIControls.StandardLabel standardLabel6;
        protected Ixmebex.UIControls.Led m_TriggerInLED;
        protected Ixmebex.UIControls.StandardLabel standardLabel5;
        protected System.Windows.Forms.Timer m_ReceivedTimeStringTimer;
        protected Ixmebex.UIControls.StandardGroupBox m_TimeMessageGroupBox;
        protected Ixmebex.UIControls.StandardTextBox m_ArrivalOffset;
        protected Ixmebex.UIControls.StandardLabel m_ArrivalOffsetLabel;
        protected Ixmebex.UIControls.StandardLabel m_ArrivalOffsetRangeLabel;
        protected Ixmebex.UIControls.StandardTextBox m_ArrivalOffsetRange;
        protected Ixmebex.UIControls.StandardLabel m_ArrivalOffsetRangeLabel2;
        protected Ixmebex.UIControls.StandardLabel m_ArrivalOffsetLabel2;
        private Ixmebex.UIControls.StandardButton m_ReSyncButton;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TypeCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost6;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TriggerDetectCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TriggerPortCombo;
        protected Ixmebex.UIControls.StandardGroupBox m_ModeGroupBox;
        private Ixmebex.UIControls.StandardButton m_buttonGetNow;
        private Ixmebex.UIControls.StandardRadioButton m_MessageOnlyRadio;
        internal Ixmebex.UIControls.StandardRadioButton m_MessageAndPpsRadio;
        private Ixmebex.UIControls.StandardRadioButton m_UDPRadioButton;
        private Ixmebex.UIControls.StandardRadioButton m_SerialRadioButton;
        private System.Windows.Forms.Panel serialSettings;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BaudRateComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_PortCombo;
        protected Ixmebex.UIControls.StandardLabel m_PortLabel;
        protected Ixmebex.UIControls.StandardLabel standardLabel1;
        protected Ixmebex.UIControls.StandardLabel standardLabel2;
        private System.Windows.Forms.Panel udpSettings;
        private System.Windows.Forms.Integration.ElementHost elementHost7;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_UDPModeCombobox;
        private Ixmebex.UIControls.IPv4AddressControl m_IPv4AddressControl;
        protected Ixmebex.UIControls.NumericBox m_UDPReceivePort;
        private Ixmebex.UIControls.StandardLabel standardLabel7;
        private Ixmebex.UIControls.StandardLabel standardLabel14;
        private Ixmebex.UIControls.StandardLabel m_IPAddressLabel;
        protected Ixmebex.UIControls.StandardGroupBox PCTimeSyncGroupbox;
        protected Ixmebex.UIControls.StandardLabel standardLabel4;
        protected Ixmebex.UIControls.StandardTextBox TimeDifferenceTextbox;
        private Ixmebex.UIControls.StandardButton SyncCommonTimeToPCTimeButton;
        protected Ixmebex.UIControls.StandardLabel standardLabel8;
        protected Ixmebex.UIControls.StandardLabel standardLabel9;
        protected Ixmebex.UIControls.StandardTextBox m_IpDomainAddress;
        protected Ixmebex.UIControls.StandardLabel standardLabel10;
        protected Ixmebex.UIControls.StandardLabel standardLabel3;
        protected Ixmebex.UIControls.StandardTextBox m_sntpUpdateRate;
        protected Ixmebex.UIControls.StandardLabel m_sntpLastReceivedLabel;
    }
}
