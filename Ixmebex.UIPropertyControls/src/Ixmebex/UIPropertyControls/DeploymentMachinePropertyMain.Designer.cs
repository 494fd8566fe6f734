namespace Ixmebex.UIPropertyControls {
    partial class DeploymentMachinePropertyMain {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.m_RS232GroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost6 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost7 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.elementHost8 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_powerOffBtn = new Ixmebex.UIControls.StandardButton();
            this.m_powerOnBtn = new Ixmebex.UIControls.StandardButton();
            this.m_ResetButton = new Ixmebex.UIControls.StandardButton();
            this.m_openValveButton = new Ixmebex.UIControls.StandardButton();
            this.m_closeValveButton = new Ixmebex.UIControls.StandardButton();
            this.m_downButton = new Ixmebex.UIControls.StandardButton();
            this.m_upButton = new Ixmebex.UIControls.StandardButton();
            this.m_NoDataLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_EnableCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.deploymentMachineGraphic1 = new Ixmebex.UI.DeploymentMachineGraphic();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.m_UpLED = new Ixmebex.UIControls.Led();
            this.m_FaultLED = new Ixmebex.UIControls.Led();
            this.m_PowerLED = new Ixmebex.UIControls.Led();
            this.m_FaultLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_PowerLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_ValveClosedLED = new Ixmebex.UIControls.Led();
            this.standardLabel9 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.m_ValveOpenLED = new Ixmebex.UIControls.Led();
            this.m_DownLED = new Ixmebex.UIControls.Led();
            this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
            this.m_RS232GroupBox.SuspendLayout();
            this.standardGroupBox1.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_RS232GroupBox
            // 
            this.m_RS232GroupBox.BackColor = System.Drawing.Color.Black;
            this.m_RS232GroupBox.Controls.Add(this.elementHost6);
            this.m_RS232GroupBox.Controls.Add(this.elementHost7);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel1);
            this.m_RS232GroupBox.Controls.Add(this.elementHost8);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel6);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel5);
            this.m_RS232GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RS232GroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RS232GroupBox.Location = new System.Drawing.Point(3, 79);
            this.m_RS232GroupBox.Name = "m_RS232GroupBox";
            this.m_RS232GroupBox.Size = new System.Drawing.Size(205, 61);
            this.m_RS232GroupBox.TabIndex = 1;
            this.m_RS232GroupBox.TabStop = false;
            this.m_RS232GroupBox.Text = "Serial Settings";
            // 
            // elementHost6
            // 
            this.elementHost6.Location = new System.Drawing.Point(89, 68);
            this.elementHost6.Name = "elementHost6";
            this.elementHost6.Size = new System.Drawing.Size(104, 28);
            this.elementHost6.TabIndex = 2;
            this.elementHost6.Text = "elementHost1";
            this.elementHost6.Visible = false;
            this.elementHost6.Child = this.m_BaudRateComboBox;
            // 
            // elementHost7
            // 
            this.elementHost7.Location = new System.Drawing.Point(89, 20);
            this.elementHost7.Name = "elementHost7";
            this.elementHost7.Size = new System.Drawing.Size(104, 28);
            this.elementHost7.TabIndex = 3;
            this.elementHost7.Text = "elementHost1";
            this.elementHost7.Child = this.m_PortCombo;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(57, 26);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(29, 15);
            this.standardLabel1.TabIndex = 4;
            this.standardLabel1.Text = "Port";
            // 
            // elementHost8
            // 
            this.elementHost8.Location = new System.Drawing.Point(88, 102);
            this.elementHost8.Name = "elementHost8";
            this.elementHost8.Size = new System.Drawing.Size(105, 28);
            this.elementHost8.TabIndex = 5;
            this.elementHost8.Text = "elementHost1";
            this.elementHost8.Visible = false;
            this.elementHost8.Child = this.m_DataParityStopComboBox;
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(2, 113);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(96, 15);
            this.standardLabel6.TabIndex = 6;
            this.standardLabel6.Text = "Data-Parity-Stop";
            this.standardLabel6.Visible = false;
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(32, 75);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(65, 15);
            this.standardLabel5.TabIndex = 7;
            this.standardLabel5.Text = "Baud Rate";
            this.standardLabel5.Visible = false;
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_powerOffBtn);
            this.standardGroupBox1.Controls.Add(this.m_powerOnBtn);
            this.standardGroupBox1.Controls.Add(this.m_ResetButton);
            this.standardGroupBox1.Controls.Add(this.m_openValveButton);
            this.standardGroupBox1.Controls.Add(this.m_closeValveButton);
            this.standardGroupBox1.Controls.Add(this.m_downButton);
            this.standardGroupBox1.Controls.Add(this.m_upButton);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(3, 145);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(205, 242);
            this.standardGroupBox1.TabIndex = 26;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Controls";
            // 
            // m_powerOffBtn
            // 
            this.m_powerOffBtn.BackColor = System.Drawing.Color.Transparent;
            this.m_powerOffBtn.BorderWidth = 2;
            this.m_powerOffBtn.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(25, 60, 178);
            this.m_powerOffBtn.ButtonPressedBorderColour = System.Drawing.Color.Orange;
            this.m_powerOffBtn.Checked = false;
            this.m_powerOffBtn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_powerOffBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_powerOffBtn.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_powerOffBtn.HideImageWhenDisabled = false;
            this.m_powerOffBtn.HorizontalImageOverlapWithText = 0;
            this.m_powerOffBtn.Image = null;
            this.m_powerOffBtn.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_powerOffBtn.InsideBorderMargin = 2;
            this.m_powerOffBtn.Label = "Power Off";
            this.m_powerOffBtn.Location = new System.Drawing.Point(70, 21);
            this.m_powerOffBtn.Margin = new System.Windows.Forms.Padding(1);
            this.m_powerOffBtn.Name = "m_powerOffBtn";
            this.m_powerOffBtn.OrangeLook = false;
            this.m_powerOffBtn.PressShift = 2;
            this.m_powerOffBtn.Size = new System.Drawing.Size(65, 50);
            this.m_powerOffBtn.TabIndex = 6;
            this.m_powerOffBtn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_powerOffBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_powerOffBtn.Toggle = false;
            this.m_powerOffBtn.UseButtonPressedBorderColour = true;
            this.m_powerOffBtn.VerticalTextShift = 0;
            this.m_powerOffBtn.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.PowerOffButtonMouseUpHandler);
            // 
            // m_powerOnBtn
            // 
            this.m_powerOnBtn.BackColor = System.Drawing.Color.Transparent;
            this.m_powerOnBtn.BorderWidth = 2;
            this.m_powerOnBtn.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(25, 60, 178);
            this.m_powerOnBtn.ButtonPressedBorderColour = System.Drawing.Color.Orange;
            this.m_powerOnBtn.Checked = false;
            this.m_powerOnBtn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_powerOnBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_powerOnBtn.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_powerOnBtn.HideImageWhenDisabled = false;
            this.m_powerOnBtn.HorizontalImageOverlapWithText = 0;
            this.m_powerOnBtn.Image = null;
            this.m_powerOnBtn.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_powerOnBtn.InsideBorderMargin = 2;
            this.m_powerOnBtn.Label = "Power On";
            this.m_powerOnBtn.Location = new System.Drawing.Point(4, 21);
            this.m_powerOnBtn.Margin = new System.Windows.Forms.Padding(1);
            this.m_powerOnBtn.Name = "m_powerOnBtn";
            this.m_powerOnBtn.OrangeLook = false;
            this.m_powerOnBtn.PressShift = 2;
            this.m_powerOnBtn.Size = new System.Drawing.Size(65, 50);
            this.m_powerOnBtn.TabIndex = 5;
            this.m_powerOnBtn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_powerOnBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_powerOnBtn.Toggle = false;
            this.m_powerOnBtn.UseButtonPressedBorderColour = true;
            this.m_powerOnBtn.VerticalTextShift = 0;
            this.m_powerOnBtn.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.PowerOnButtonMouseUpHandler);
            // 
            // m_ResetButton
            // 
            this.m_ResetButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ResetButton.BorderWidth = 2;
            this.m_ResetButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(25, 60, 178);
            this.m_ResetButton.ButtonPressedBorderColour = System.Drawing.Color.Orange;
            this.m_ResetButton.Checked = false;
            this.m_ResetButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ResetButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ResetButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ResetButton.HideImageWhenDisabled = false;
            this.m_ResetButton.HorizontalImageOverlapWithText = 0;
            this.m_ResetButton.Image = null;
            this.m_ResetButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ResetButton.InsideBorderMargin = 2;
            this.m_ResetButton.Label = "Reset";
            this.m_ResetButton.Location = new System.Drawing.Point(136, 21);
            this.m_ResetButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ResetButton.Name = "m_ResetButton";
            this.m_ResetButton.OrangeLook = false;
            this.m_ResetButton.PressShift = 2;
            this.m_ResetButton.Size = new System.Drawing.Size(65, 50);
            this.m_ResetButton.TabIndex = 4;
            this.m_ResetButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ResetButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ResetButton.Toggle = false;
            this.m_ResetButton.UseButtonPressedBorderColour = true;
            this.m_ResetButton.VerticalTextShift = 0;
            this.m_ResetButton.Visible = false;
            this.m_ResetButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.StopButtonMouseUpHandler);
            // 
            // m_openValveButton
            // 
            this.m_openValveButton.BackColor = System.Drawing.Color.Transparent;
            this.m_openValveButton.BorderWidth = 2;
            this.m_openValveButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(25, 60, 178);
            this.m_openValveButton.ButtonPressedBorderColour = System.Drawing.Color.Orange;
            this.m_openValveButton.Checked = false;
            this.m_openValveButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_openValveButton.Enabled = false;
            this.m_openValveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_openValveButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_openValveButton.HideImageWhenDisabled = false;
            this.m_openValveButton.HorizontalImageOverlapWithText = 0;
            this.m_openValveButton.Image = null;
            this.m_openValveButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_openValveButton.InsideBorderMargin = 2;
            this.m_openValveButton.Label = "Open Valve";
            this.m_openValveButton.Location = new System.Drawing.Point(4, 142);
            this.m_openValveButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_openValveButton.Name = "m_openValveButton";
            this.m_openValveButton.OrangeLook = false;
            this.m_openValveButton.PressShift = 2;
            this.m_openValveButton.Size = new System.Drawing.Size(85, 40);
            this.m_openValveButton.TabIndex = 3;
            this.m_openValveButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_openValveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_openValveButton.Toggle = false;
            this.m_ToolTip.SetToolTip(this.m_openValveButton, "Keep button pressed until the operation is complete");
            this.m_openValveButton.UseButtonPressedBorderColour = true;
            this.m_openValveButton.VerticalTextShift = 0;
            this.m_openValveButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.OpenValveButtonMouseUpHandler);
            this.m_openValveButton.ClickDown += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.OpenValveButtonMouseDownHandler);
            // 
            // m_closeValveButton
            // 
            this.m_closeValveButton.BackColor = System.Drawing.Color.Transparent;
            this.m_closeValveButton.BorderWidth = 2;
            this.m_closeValveButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(25, 60, 178);
            this.m_closeValveButton.ButtonPressedBorderColour = System.Drawing.Color.Orange;
            this.m_closeValveButton.Checked = false;
            this.m_closeValveButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_closeValveButton.Enabled = false;
            this.m_closeValveButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_closeValveButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_closeValveButton.HideImageWhenDisabled = false;
            this.m_closeValveButton.HorizontalImageOverlapWithText = 0;
            this.m_closeValveButton.Image = null;
            this.m_closeValveButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_closeValveButton.InsideBorderMargin = 2;
            this.m_closeValveButton.Label = "Close Valve";
            this.m_closeValveButton.Location = new System.Drawing.Point(116, 141);
            this.m_closeValveButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_closeValveButton.Name = "m_closeValveButton";
            this.m_closeValveButton.OrangeLook = false;
            this.m_closeValveButton.PressShift = 2;
            this.m_closeValveButton.Size = new System.Drawing.Size(85, 40);
            this.m_closeValveButton.TabIndex = 2;
            this.m_closeValveButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_closeValveButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_closeValveButton.Toggle = false;
            this.m_ToolTip.SetToolTip(this.m_closeValveButton, "Keep button pressed until the operation is complete");
            this.m_closeValveButton.UseButtonPressedBorderColour = true;
            this.m_closeValveButton.VerticalTextShift = 0;
            this.m_closeValveButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.CloseValveButtonMouseUpHandler);
            this.m_closeValveButton.ClickDown += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.CloseValveButtonMouseDownHandler);
            // 
            // m_downButton
            // 
            this.m_downButton.BackColor = System.Drawing.Color.Transparent;
            this.m_downButton.BorderWidth = 2;
            this.m_downButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(25, 60, 178);
            this.m_downButton.ButtonPressedBorderColour = System.Drawing.Color.Orange;
            this.m_downButton.Checked = false;
            this.m_downButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_downButton.Enabled = false;
            this.m_downButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_downButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_downButton.HideImageWhenDisabled = false;
            this.m_downButton.HorizontalImageOverlapWithText = 0;
            this.m_downButton.Image = null;
            this.m_downButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_downButton.InsideBorderMargin = 2;
            this.m_downButton.Label = "Down";
            this.m_downButton.Location = new System.Drawing.Point(70, 189);
            this.m_downButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_downButton.Name = "m_downButton";
            this.m_downButton.OrangeLook = false;
            this.m_downButton.PressShift = 2;
            this.m_downButton.Size = new System.Drawing.Size(65, 50);
            this.m_downButton.TabIndex = 1;
            this.m_downButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_downButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_downButton.Toggle = false;
            this.m_ToolTip.SetToolTip(this.m_downButton, "Keep button pressed until the operation is complete");
            this.m_downButton.UseButtonPressedBorderColour = true;
            this.m_downButton.VerticalTextShift = 0;
            this.m_downButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.downButtonMouseUpHandler);
            this.m_downButton.ClickDown += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.DownButtonMouseDownHandler);
            // 
            // m_upButton
            // 
            this.m_upButton.BackColor = System.Drawing.Color.Transparent;
            this.m_upButton.BorderWidth = 2;
            this.m_upButton.ButtonNormalBorderColour = System.Drawing.Color.FromArgb(25, 60, 178);
            this.m_upButton.ButtonPressedBorderColour = System.Drawing.Color.Orange;
            this.m_upButton.Checked = false;
            this.m_upButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_upButton.Enabled = false;
            this.m_upButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_upButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_upButton.HideImageWhenDisabled = false;
            this.m_upButton.HorizontalImageOverlapWithText = 0;
            this.m_upButton.Image = null;
            this.m_upButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_upButton.InsideBorderMargin = 2;
            this.m_upButton.Label = "Up";
            this.m_upButton.Location = new System.Drawing.Point(70, 87);
            this.m_upButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_upButton.Name = "m_upButton";
            this.m_upButton.OrangeLook = false;
            this.m_upButton.PressShift = 2;
            this.m_upButton.Size = new System.Drawing.Size(65, 50);
            this.m_upButton.TabIndex = 0;
            this.m_upButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_upButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_upButton.Toggle = false;
            this.m_ToolTip.SetToolTip(this.m_upButton, "Keep button pressed until the operation is complete");
            this.m_upButton.UseButtonPressedBorderColour = true;
            this.m_upButton.VerticalTextShift = 0;
            this.m_upButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.UpButtonMouseUpHandler);
            this.m_upButton.ClickDown += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.UpButtonMouseDownHandler);
            // 
            // m_NoDataLabel
            // 
            this.m_NoDataLabel.AutoSize = true;
            this.m_NoDataLabel.BackColor = System.Drawing.Color.Black;
            this.m_NoDataLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NoDataLabel.ForeColor = System.Drawing.Color.Red;
            this.m_NoDataLabel.Location = new System.Drawing.Point(218, 181);
            this.m_NoDataLabel.Name = "m_NoDataLabel";
            this.m_NoDataLabel.Size = new System.Drawing.Size(211, 15);
            this.m_NoDataLabel.TabIndex = 44;
            this.m_NoDataLabel.Text = "No data received. Status not available";
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.m_EnableCheckBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 8);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(205, 65);
            this.m_GeneralGroupBox.TabIndex = 8;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // m_EnableCheckBox
            // 
            this.m_EnableCheckBox.AutoSize = true;
            this.m_EnableCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_EnableCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableCheckBox.HighlightOnUserModify = true;
            this.m_EnableCheckBox.Location = new System.Drawing.Point(43, 57);
            this.m_EnableCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableCheckBox.Name = "m_EnableCheckBox";
            this.m_EnableCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_EnableCheckBox.Size = new System.Drawing.Size(64, 20);
            this.m_EnableCheckBox.TabIndex = 9;
            this.m_EnableCheckBox.Text = "Enable";
            this.m_EnableCheckBox.UserModified = false;
            this.m_EnableCheckBox.UseVisualStyleBackColor = false;
            this.m_EnableCheckBox.Visible = false;
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(2, 28);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(41, 15);
            this.m_NameLabel.TabIndex = 10;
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
            this.m_Name.Location = new System.Drawing.Point(43, 22);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 11;
            this.m_Name.UserModified = false;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(209, 9);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(220, 385);
            this.elementHost1.TabIndex = 31;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.deploymentMachineGraphic1;
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(357, 18);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(28, 15);
            this.standardLabel4.TabIndex = 33;
            this.standardLabel4.Text = "Top";
            this.standardLabel4.Visible = false;
            // 
            // m_UpLED
            // 
            this.m_UpLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_UpLED.Flashing = false;
            this.m_UpLED.FlashInterval = 200;
            this.m_UpLED.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UpLED.InActiveColour = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_UpLED.Location = new System.Drawing.Point(356, 36);
            this.m_UpLED.Name = "m_UpLED";
            this.m_UpLED.On = false;
            this.m_UpLED.Size = new System.Drawing.Size(32, 32);
            this.m_UpLED.TabIndex = 32;
            this.m_UpLED.Use3DBevel = true;
            this.m_UpLED.Visible = false;
            // 
            // m_FaultLED
            // 
            this.m_FaultLED.ActiveColour = System.Drawing.Color.Red;
            this.m_FaultLED.Flashing = false;
            this.m_FaultLED.FlashInterval = 200;
            this.m_FaultLED.InActiveColour = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_FaultLED.Location = new System.Drawing.Point(226, 99);
            this.m_FaultLED.Name = "m_FaultLED";
            this.m_FaultLED.On = false;
            this.m_FaultLED.Size = new System.Drawing.Size(32, 32);
            this.m_FaultLED.TabIndex = 36;
            this.m_FaultLED.Use3DBevel = true;
            // 
            // m_PowerLED
            // 
            this.m_PowerLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_PowerLED.Flashing = false;
            this.m_PowerLED.FlashInterval = 200;
            this.m_PowerLED.InActiveColour = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_PowerLED.Location = new System.Drawing.Point(224, 36);
            this.m_PowerLED.Name = "m_PowerLED";
            this.m_PowerLED.On = false;
            this.m_PowerLED.Size = new System.Drawing.Size(32, 32);
            this.m_PowerLED.TabIndex = 34;
            this.m_PowerLED.Use3DBevel = true;
            // 
            // m_FaultLabel
            // 
            this.m_FaultLabel.AutoSize = true;
            this.m_FaultLabel.BackColor = System.Drawing.Color.Black;
            this.m_FaultLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_FaultLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_FaultLabel.Location = new System.Drawing.Point(224, 81);
            this.m_FaultLabel.Name = "m_FaultLabel";
            this.m_FaultLabel.Size = new System.Drawing.Size(34, 15);
            this.m_FaultLabel.TabIndex = 37;
            this.m_FaultLabel.Text = "Fault";
            // 
            // m_PowerLabel
            // 
            this.m_PowerLabel.AutoSize = true;
            this.m_PowerLabel.BackColor = System.Drawing.Color.Black;
            this.m_PowerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_PowerLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_PowerLabel.Location = new System.Drawing.Point(221, 20);
            this.m_PowerLabel.Name = "m_PowerLabel";
            this.m_PowerLabel.Size = new System.Drawing.Size(42, 15);
            this.m_PowerLabel.TabIndex = 35;
            this.m_PowerLabel.Text = "Power";
            // 
            // m_ValveClosedLED
            // 
            this.m_ValveClosedLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_ValveClosedLED.Flashing = false;
            this.m_ValveClosedLED.FlashInterval = 200;
            this.m_ValveClosedLED.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ValveClosedLED.InActiveColour = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_ValveClosedLED.Location = new System.Drawing.Point(356, 181);
            this.m_ValveClosedLED.Name = "m_ValveClosedLED";
            this.m_ValveClosedLED.On = false;
            this.m_ValveClosedLED.Size = new System.Drawing.Size(32, 32);
            this.m_ValveClosedLED.TabIndex = 39;
            this.m_ValveClosedLED.Use3DBevel = true;
            this.m_ValveClosedLED.Visible = false;
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(350, 337);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(46, 15);
            this.standardLabel9.TabIndex = 43;
            this.standardLabel9.Text = "Bottom";
            this.standardLabel9.Visible = false;
            // 
            // standardLabel7
            // 
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(221, 163);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(37, 15);
            this.standardLabel7.TabIndex = 41;
            this.standardLabel7.Text = "Open";
            this.standardLabel7.Visible = false;
            // 
            // m_ValveOpenLED
            // 
            this.m_ValveOpenLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_ValveOpenLED.Flashing = false;
            this.m_ValveOpenLED.FlashInterval = 200;
            this.m_ValveOpenLED.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ValveOpenLED.InActiveColour = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_ValveOpenLED.Location = new System.Drawing.Point(224, 181);
            this.m_ValveOpenLED.Name = "m_ValveOpenLED";
            this.m_ValveOpenLED.On = false;
            this.m_ValveOpenLED.Size = new System.Drawing.Size(32, 32);
            this.m_ValveOpenLED.TabIndex = 40;
            this.m_ValveOpenLED.Use3DBevel = true;
            this.m_ValveOpenLED.Visible = false;
            // 
            // m_DownLED
            // 
            this.m_DownLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_DownLED.Flashing = false;
            this.m_DownLED.FlashInterval = 200;
            this.m_DownLED.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_DownLED.InActiveColour = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_DownLED.Location = new System.Drawing.Point(353, 355);
            this.m_DownLED.Name = "m_DownLED";
            this.m_DownLED.On = false;
            this.m_DownLED.Size = new System.Drawing.Size(32, 32);
            this.m_DownLED.TabIndex = 38;
            this.m_DownLED.Use3DBevel = true;
            this.m_DownLED.Visible = false;
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(353, 163);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(45, 15);
            this.standardLabel8.TabIndex = 42;
            this.standardLabel8.Text = "Closed";
            this.standardLabel8.Visible = false;
            // 
            // DeploymentMachinePropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_NoDataLabel);
            this.Controls.Add(this.m_FaultLED);
            this.Controls.Add(this.m_PowerLED);
            this.Controls.Add(this.m_FaultLabel);
            this.Controls.Add(this.m_PowerLabel);
            this.Controls.Add(this.m_RS232GroupBox);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.m_ValveClosedLED);
            this.Controls.Add(this.standardLabel9);
            this.Controls.Add(this.standardLabel7);
            this.Controls.Add(this.m_ValveOpenLED);
            this.Controls.Add(this.m_DownLED);
            this.Controls.Add(this.standardLabel8);
            this.Controls.Add(this.standardLabel4);
            this.Controls.Add(this.m_UpLED);
            this.Controls.Add(this.elementHost1);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "DeploymentMachinePropertyMain";
            this.m_RS232GroupBox.ResumeLayout(false);
            this.m_RS232GroupBox.PerformLayout();
            this.standardGroupBox1.ResumeLayout(false);
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        protected Ixmebex.UIControls.StandardLabel m_NameLabel;
        protected Ixmebex.UIControls.StandardTextBox m_Name;
        protected Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.StandardGroupBox m_RS232GroupBox;
        private Ixmebex.UIControls.StandardLabel standardLabel6;
        private Ixmebex.UIControls.StandardLabel standardLabel5;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.StandardCheckBox m_EnableCheckBox;
        private System.Windows.Forms.Integration.ElementHost elementHost6;
        private System.Windows.Forms.Integration.ElementHost elementHost7;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost8;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_PortCombo;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BaudRateComboBox;
        private Ixmebex.UIControls.StandardButton m_ResetButton;
        private Ixmebex.UIControls.StandardButton m_openValveButton;
        private Ixmebex.UIControls.StandardButton m_closeValveButton;
        private Ixmebex.UIControls.StandardButton m_downButton;
        private Ixmebex.UIControls.StandardButton m_upButton;
        private Ixmebex.UIControls.StandardButton m_powerOffBtn;
        private Ixmebex.UIControls.StandardButton m_powerOnBtn;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.DeploymentMachineGraphic deploymentMachineGraphic1;
        private Ixmebex.UIControls.StandardLabel standardLabel4;
        private Ixmebex.UIControls.Led m_UpLED;
        private Ixmebex.UIControls.Led m_FaultLED;
        private Ixmebex.UIControls.Led m_PowerLED;
        private Ixmebex.UIControls.StandardLabel m_FaultLabel;
        private Ixmebex.UIControls.StandardLabel m_PowerLabel;
        private Ixmebex.UIControls.Led m_ValveClosedLED;
        private Ixmebex.UIControls.StandardLabel standardLabel9;
        private Ixmebex.UIControls.StandardLabel standardLabel7;
        private Ixmebex.UIControls.Led m_ValveOpenLED;
        private Ixmebex.UIControls.Led m_DownLED;
        private Ixmebex.UIControls.StandardLabel standardLabel8;
        private Ixmebex.UIControls.StandardLabel m_NoDataLabel;
    }
}
