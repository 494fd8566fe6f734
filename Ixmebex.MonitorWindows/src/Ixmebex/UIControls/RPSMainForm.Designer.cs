using System.Windows.Forms;
namespace Ixmebex.UIControls
{
	partial class RPSMainForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RPSMainForm));
			this.m_ConfigButton = new Ixmebex.UIControls.StandardButton();
			this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
			this.m_TabControl = new Ixmebex.UIControls.NavTabControl();
			this.m_ProfileTabPage = new Ixmebex.UIControls.NavTabPage();
			this.m_RPSCombinedView = new Ixmebex.UIControls.RPSCombinedView();
			this.m_BeaconDataTabPage = new Ixmebex.UIControls.NavTabPage();
			this.m_BeaconDataTable = new Ixmebex.UIControls.BeaconDataTable();
			this.m_AquadoppDiagnosticsTabPage = new Ixmebex.UIControls.NavTabPage();
			this.m_DiagnosticsDataTable = new Ixmebex.UIControls.DiagnosticsDataTable();
			this.m_RoundedTabRenderer = new Ixmebex.UIControls.RoundedTabDrawer();
			this.m_GetProfileNowButton = new Ixmebex.UIControls.StandardButton();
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
			this.m_ProfileRadioButton = new Ixmebex.UIControls.StandardRadioButton();
			this.m_AttitudeWaterCurrentRadioButton = new Ixmebex.UIControls.StandardRadioButton();
			this.m_ShowAllOnTopViewsCheckBox = new Ixmebex.UIControls.StandardCheckBox();
			this.m_ZoomToFitCheckBox = new Ixmebex.UIControls.StandardCheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.m_TabControl.SuspendLayout();
			this.m_ProfileTabPage.SuspendLayout();
			this.m_BeaconDataTabPage.SuspendLayout();
			this.m_AquadoppDiagnosticsTabPage.SuspendLayout();
			this.m_GeneralGroupBox.SuspendLayout();
			this.m_ProfileControlGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_ConfigButton
			// 
			this.m_ConfigButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ConfigButton.BackColor = System.Drawing.Color.Transparent;
			this.m_ConfigButton.BorderWidth = 2;
			this.m_ConfigButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_ConfigButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_ConfigButton.Checked = false;
			this.m_ConfigButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_ConfigButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ConfigButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ConfigButton.HideImageWhenDisabled = false;
			this.m_ConfigButton.HorizontalImageOverlapWithText = 0;
			this.m_ConfigButton.Image = null;
			this.m_ConfigButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ConfigButton.InsideBorderMargin = 2;
			this.m_ConfigButton.Label = "Configure...";
			this.m_ConfigButton.Location = new System.Drawing.Point(995, 861);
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
			this.m_CloseButton.Location = new System.Drawing.Point(1098, 861);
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
			// 
			// m_TabControl
			// 
			this.m_TabControl.ActiveColor = System.Drawing.Color.Black;
			this.m_TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_TabControl.BackColor = System.Drawing.Color.Black;
			this.m_TabControl.BorderColor = System.Drawing.Color.Black;
			this.m_TabControl.Controls.Add(this.m_ProfileTabPage);
			this.m_TabControl.Controls.Add(this.m_BeaconDataTabPage);
			this.m_TabControl.Controls.Add(this.m_AquadoppDiagnosticsTabPage);
			this.m_TabControl.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_TabControl.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
			this.m_TabControl.ImageIndex = -1;
			this.m_TabControl.ImageList = null;
			this.m_TabControl.InactiveColor = System.Drawing.Color.Black;
			this.m_TabControl.Location = new System.Drawing.Point(0, 0);
			this.m_TabControl.Name = "m_TabControl";
			this.m_TabControl.ScrollButtonStyle = Ixmebex.UIControls.NavScrollButtonStyle.Detached;
			this.m_TabControl.SelectedIndex = 0;
			this.m_TabControl.SelectedTab = this.m_ProfileTabPage;
			this.m_TabControl.ShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
			this.m_TabControl.Size = new System.Drawing.Size(1192, 814);
			this.m_TabControl.TabDock = System.Windows.Forms.DockStyle.Top;
			this.m_TabControl.TabDrawer = this.m_RoundedTabRenderer;
			this.m_TabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_TabControl.TabIndex = 17;
			this.m_TabControl.Text = "m_BeaconTabControl";
			this.m_TabControl.TabChanged += new System.EventHandler(this.m_TabControl_TabChanged);
			// 
			// m_ProfileTabPage
			// 
			this.m_ProfileTabPage.Controls.Add(this.m_RPSCombinedView);
			this.m_ProfileTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_ProfileTabPage.ImageIndex = -1;
			this.m_ProfileTabPage.Location = new System.Drawing.Point(4, 39);
			this.m_ProfileTabPage.Name = "m_ProfileTabPage";
			this.m_ProfileTabPage.Size = new System.Drawing.Size(1184, 771);
			this.m_ProfileTabPage.TabIndex = 0;
			this.m_ProfileTabPage.Text = "Profile";
			// 
			// m_RPSCombinedView
			// 
			this.m_RPSCombinedView.BackColor = System.Drawing.Color.Black;
			this.m_RPSCombinedView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_RPSCombinedView.Location = new System.Drawing.Point(0, 0);
			this.m_RPSCombinedView.Margin = new System.Windows.Forms.Padding(0);
			this.m_RPSCombinedView.Name = "m_RPSCombinedView";
			this.m_RPSCombinedView.Size = new System.Drawing.Size(1184, 771);
			this.m_RPSCombinedView.TabIndex = 0;
			// 
			// m_BeaconDataTabPage
			// 
			this.m_BeaconDataTabPage.Controls.Add(this.m_BeaconDataTable);
			this.m_BeaconDataTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_BeaconDataTabPage.ImageIndex = -1;
			this.m_BeaconDataTabPage.Location = new System.Drawing.Point(4, 39);
			this.m_BeaconDataTabPage.Name = "m_BeaconDataTabPage";
			this.m_BeaconDataTabPage.Size = new System.Drawing.Size(1184, 771);
			this.m_BeaconDataTabPage.TabIndex = 1;
			this.m_BeaconDataTabPage.Text = "Riser Beacon Data";
			// 
			// m_BeaconDataTable
			// 
			this.m_BeaconDataTable.BackColor = System.Drawing.Color.Black;
			this.m_BeaconDataTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_BeaconDataTable.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_BeaconDataTable.Location = new System.Drawing.Point(0, 0);
			this.m_BeaconDataTable.Name = "m_BeaconDataTable";
			this.m_BeaconDataTable.Size = new System.Drawing.Size(1184, 771);
			this.m_BeaconDataTable.TabIndex = 0;
			// 
			// m_AquadoppDiagnosticsTabPage
			// 
			this.m_AquadoppDiagnosticsTabPage.Controls.Add(this.m_DiagnosticsDataTable);
			this.m_AquadoppDiagnosticsTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_AquadoppDiagnosticsTabPage.ImageIndex = -1;
			this.m_AquadoppDiagnosticsTabPage.Location = new System.Drawing.Point(4, 39);
			this.m_AquadoppDiagnosticsTabPage.Name = "m_AquadoppDiagnosticsTabPage";
			this.m_AquadoppDiagnosticsTabPage.Size = new System.Drawing.Size(1184, 771);
			this.m_AquadoppDiagnosticsTabPage.TabIndex = 2;
			this.m_AquadoppDiagnosticsTabPage.Text = "Aquadopp Diagnostics";
			// 
			// m_DiagnosticsDataTable
			// 
			this.m_DiagnosticsDataTable.BackColor = System.Drawing.Color.Black;
			this.m_DiagnosticsDataTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_DiagnosticsDataTable.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_DiagnosticsDataTable.Location = new System.Drawing.Point(0, 0);
			this.m_DiagnosticsDataTable.Name = "m_DiagnosticsDataTable";
			this.m_DiagnosticsDataTable.Size = new System.Drawing.Size(1184, 771);
			this.m_DiagnosticsDataTable.TabIndex = 0;
			// 
			// m_GetProfileNowButton
			// 
			this.m_GetProfileNowButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_GetProfileNowButton.BackColor = System.Drawing.Color.Transparent;
			this.m_GetProfileNowButton.BorderWidth = 2;
			this.m_GetProfileNowButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_GetProfileNowButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_GetProfileNowButton.Checked = false;
			this.m_GetProfileNowButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_GetProfileNowButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_GetProfileNowButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_GetProfileNowButton.HideImageWhenDisabled = false;
			this.m_GetProfileNowButton.HorizontalImageOverlapWithText = 5;
			this.m_GetProfileNowButton.Image = ((System.Drawing.Image)(resources.GetObject("m_GetProfileNowButton.Image")));
			this.m_GetProfileNowButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_GetProfileNowButton.InsideBorderMargin = 2;
			this.m_GetProfileNowButton.Label = "Manually Get Data";
			this.m_GetProfileNowButton.Location = new System.Drawing.Point(744, 861);
			this.m_GetProfileNowButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_GetProfileNowButton.Name = "m_GetProfileNowButton";
			this.m_GetProfileNowButton.PressShift = 2;
			this.m_GetProfileNowButton.Size = new System.Drawing.Size(154, 60);
			this.m_GetProfileNowButton.TabIndex = 16;
			this.m_GetProfileNowButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_GetProfileNowButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_GetProfileNowButton.Toggle = false;
			this.toolTip1.SetToolTip(this.m_GetProfileNowButton, "Manually get sensor data for all RISER MONITORED beacons.");
			this.m_GetProfileNowButton.UseButtonPressedBorderColour = true;
			this.m_GetProfileNowButton.VerticalTextShift = 0;
			this.m_GetProfileNowButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_GetProfileNowButton_Click);
			// 
			// m_CancelProfileRequestButton
			// 
			this.m_CancelProfileRequestButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CancelProfileRequestButton.BackColor = System.Drawing.Color.Transparent;
			this.m_CancelProfileRequestButton.BorderWidth = 2;
			this.m_CancelProfileRequestButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_CancelProfileRequestButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_CancelProfileRequestButton.Checked = false;
			this.m_CancelProfileRequestButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_CancelProfileRequestButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CancelProfileRequestButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CancelProfileRequestButton.HideImageWhenDisabled = false;
			this.m_CancelProfileRequestButton.HorizontalImageOverlapWithText = 2;
			this.m_CancelProfileRequestButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CancelProfileRequestButton.Image")));
			this.m_CancelProfileRequestButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CancelProfileRequestButton.InsideBorderMargin = 2;
			this.m_CancelProfileRequestButton.Label = "Cancel";
			this.m_CancelProfileRequestButton.Location = new System.Drawing.Point(900, 861);
			this.m_CancelProfileRequestButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_CancelProfileRequestButton.Name = "m_CancelProfileRequestButton";
			this.m_CancelProfileRequestButton.PressShift = 2;
			this.m_CancelProfileRequestButton.Size = new System.Drawing.Size(80, 60);
			this.m_CancelProfileRequestButton.TabIndex = 16;
			this.m_CancelProfileRequestButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CancelProfileRequestButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_CancelProfileRequestButton.Toggle = false;
			this.toolTip1.SetToolTip(this.m_CancelProfileRequestButton, "Cancel manual get operation.");
			this.m_CancelProfileRequestButton.UseButtonPressedBorderColour = true;
			this.m_CancelProfileRequestButton.VerticalTextShift = 0;
			this.m_CancelProfileRequestButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CancelProfileRequestButton_Click);
			// 
			// m_CollectionModeLabel
			// 
			this.m_CollectionModeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_CollectionModeLabel.BackColor = System.Drawing.Color.Black;
			this.m_CollectionModeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.m_CollectionModeLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CollectionModeLabel.Location = new System.Drawing.Point(12, 929);
			this.m_CollectionModeLabel.Margin = new System.Windows.Forms.Padding(3);
			this.m_CollectionModeLabel.Name = "m_CollectionModeLabel";
			this.m_CollectionModeLabel.Size = new System.Drawing.Size(192, 25);
			this.m_CollectionModeLabel.TabIndex = 19;
			this.m_CollectionModeLabel.Text = "Collection Mode: Manual";
			this.m_CollectionModeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_ResortByDepthButton
			// 
			this.m_ResortByDepthButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ResortByDepthButton.BackColor = System.Drawing.Color.Transparent;
			this.m_ResortByDepthButton.BorderWidth = 2;
			this.m_ResortByDepthButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_ResortByDepthButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_ResortByDepthButton.Checked = false;
			this.m_ResortByDepthButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_ResortByDepthButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ResortByDepthButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ResortByDepthButton.HideImageWhenDisabled = false;
			this.m_ResortByDepthButton.HorizontalImageOverlapWithText = 0;
			this.m_ResortByDepthButton.Image = ((System.Drawing.Image)(resources.GetObject("m_ResortByDepthButton.Image")));
			this.m_ResortByDepthButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ResortByDepthButton.InsideBorderMargin = 2;
			this.m_ResortByDepthButton.Label = "Sort by Depth";
			this.m_ResortByDepthButton.Location = new System.Drawing.Point(1052, 0);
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
			// 
			// m_History
			// 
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
			// 
			// m_GeneralGroupBox
			// 
			this.m_GeneralGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
			this.m_GeneralGroupBox.Controls.Add(this.m_Current);
			this.m_GeneralGroupBox.Controls.Add(this.m_History);
			this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_GeneralGroupBox.Location = new System.Drawing.Point(16, 820);
			this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
			this.m_GeneralGroupBox.Size = new System.Drawing.Size(277, 98);
			this.m_GeneralGroupBox.TabIndex = 88;
			this.m_GeneralGroupBox.TabStop = false;
			this.m_GeneralGroupBox.Text = "Acoustics";
			// 
			// m_Current
			// 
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
			// 
			// lineControl1
			// 
			this.lineControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lineControl1.BackColor = System.Drawing.Color.Transparent;
			this.lineControl1.ForeColor = System.Drawing.Color.SteelBlue;
			this.lineControl1.LineWidth = 1F;
			this.lineControl1.Location = new System.Drawing.Point(12, 924);
			this.lineControl1.Name = "lineControl1";
			this.lineControl1.Size = new System.Drawing.Size(1170, 5);
			this.lineControl1.SnapHorizontalOrVertical = true;
			this.lineControl1.TabIndex = 89;
			// 
			// m_ErrorStatusLabel
			// 
			this.m_ErrorStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ErrorStatusLabel.BackColor = System.Drawing.Color.Black;
			this.m_ErrorStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.m_ErrorStatusLabel.ForeColor = System.Drawing.Color.Orange;
			this.m_ErrorStatusLabel.Location = new System.Drawing.Point(221, 929);
			this.m_ErrorStatusLabel.Margin = new System.Windows.Forms.Padding(3);
			this.m_ErrorStatusLabel.Name = "m_ErrorStatusLabel";
			this.m_ErrorStatusLabel.Size = new System.Drawing.Size(967, 25);
			this.m_ErrorStatusLabel.TabIndex = 19;
			this.m_ErrorStatusLabel.Text = "BLAH BLAH";
			this.m_ErrorStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lineControl2
			// 
			this.lineControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lineControl2.BackColor = System.Drawing.Color.Transparent;
			this.lineControl2.ForeColor = System.Drawing.Color.SteelBlue;
			this.lineControl2.LineWidth = 1F;
			this.lineControl2.Location = new System.Drawing.Point(210, 931);
			this.lineControl2.Name = "lineControl2";
			this.lineControl2.Size = new System.Drawing.Size(5, 20);
			this.lineControl2.SnapHorizontalOrVertical = true;
			this.lineControl2.TabIndex = 89;
			// 
			// lineControl3
			// 
			this.lineControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lineControl3.BackColor = System.Drawing.Color.Transparent;
			this.lineControl3.ForeColor = System.Drawing.Color.SteelBlue;
			this.lineControl3.LineWidth = 1F;
			this.lineControl3.Location = new System.Drawing.Point(12, 814);
			this.lineControl3.Name = "lineControl3";
			this.lineControl3.Size = new System.Drawing.Size(1170, 5);
			this.lineControl3.SnapHorizontalOrVertical = true;
			this.lineControl3.TabIndex = 89;
			// 
			// m_ProfileControlGroupBox
			// 
			this.m_ProfileControlGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_ProfileControlGroupBox.BackColor = System.Drawing.Color.Black;
			this.m_ProfileControlGroupBox.Controls.Add(this.m_TemperatureRadioButton);
			this.m_ProfileControlGroupBox.Controls.Add(this.m_ProfileRadioButton);
			this.m_ProfileControlGroupBox.Controls.Add(this.m_AttitudeWaterCurrentRadioButton);
			this.m_ProfileControlGroupBox.Controls.Add(this.m_ShowAllOnTopViewsCheckBox);
			this.m_ProfileControlGroupBox.Controls.Add(this.m_ZoomToFitCheckBox);
			this.m_ProfileControlGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ProfileControlGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ProfileControlGroupBox.Location = new System.Drawing.Point(299, 820);
			this.m_ProfileControlGroupBox.Name = "m_ProfileControlGroupBox";
			this.m_ProfileControlGroupBox.Size = new System.Drawing.Size(395, 98);
			this.m_ProfileControlGroupBox.TabIndex = 88;
			this.m_ProfileControlGroupBox.TabStop = false;
			this.m_ProfileControlGroupBox.Text = "Display";
			// 
			// m_TemperatureRadioButton
			// 
			this.m_TemperatureRadioButton.AllowClick = true;
			this.m_TemperatureRadioButton.AutoSize = true;
			this.m_TemperatureRadioButton.BackColor = System.Drawing.Color.Black;
			this.m_TemperatureRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_TemperatureRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_TemperatureRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_TemperatureRadioButton.HighlightForeColor = System.Drawing.Color.Black;
			this.m_TemperatureRadioButton.HighlightOnUserModify = false;
			this.m_TemperatureRadioButton.Location = new System.Drawing.Point(42, 70);
			this.m_TemperatureRadioButton.Margin = new System.Windows.Forms.Padding(5);
			this.m_TemperatureRadioButton.Name = "m_TemperatureRadioButton";
			this.m_TemperatureRadioButton.Size = new System.Drawing.Size(96, 20);
			this.m_TemperatureRadioButton.TabIndex = 14;
			this.m_TemperatureRadioButton.TabStop = true;
			this.m_TemperatureRadioButton.Text = "Temperature";
			this.m_TemperatureRadioButton.UserModified = false;
			this.m_TemperatureRadioButton.UseVisualStyleBackColor = true;
			this.m_TemperatureRadioButton.CheckedChanged += new System.EventHandler(this.m_TemperatureRadioButton_CheckedChanged);
			// 
			// m_ProfileRadioButton
			// 
			this.m_ProfileRadioButton.AllowClick = true;
			this.m_ProfileRadioButton.AutoSize = true;
			this.m_ProfileRadioButton.BackColor = System.Drawing.Color.Black;
			this.m_ProfileRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ProfileRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ProfileRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_ProfileRadioButton.HighlightForeColor = System.Drawing.Color.Black;
			this.m_ProfileRadioButton.HighlightOnUserModify = false;
			this.m_ProfileRadioButton.Location = new System.Drawing.Point(42, 44);
			this.m_ProfileRadioButton.Margin = new System.Windows.Forms.Padding(5);
			this.m_ProfileRadioButton.Name = "m_ProfileRadioButton";
			this.m_ProfileRadioButton.Size = new System.Drawing.Size(119, 20);
			this.m_ProfileRadioButton.TabIndex = 14;
			this.m_ProfileRadioButton.TabStop = true;
			this.m_ProfileRadioButton.Text = "Estimated Profile";
			this.m_ProfileRadioButton.UserModified = false;
			this.m_ProfileRadioButton.UseVisualStyleBackColor = true;
			this.m_ProfileRadioButton.CheckedChanged += new System.EventHandler(this.m_ProfileRadioButton_CheckedChanged);
			// 
			// m_AttitudeWaterCurrentRadioButton
			// 
			this.m_AttitudeWaterCurrentRadioButton.AllowClick = true;
			this.m_AttitudeWaterCurrentRadioButton.AutoSize = true;
			this.m_AttitudeWaterCurrentRadioButton.BackColor = System.Drawing.Color.Black;
			this.m_AttitudeWaterCurrentRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_AttitudeWaterCurrentRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_AttitudeWaterCurrentRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_AttitudeWaterCurrentRadioButton.HighlightForeColor = System.Drawing.Color.Black;
			this.m_AttitudeWaterCurrentRadioButton.HighlightOnUserModify = false;
			this.m_AttitudeWaterCurrentRadioButton.Location = new System.Drawing.Point(42, 18);
			this.m_AttitudeWaterCurrentRadioButton.Margin = new System.Windows.Forms.Padding(5);
			this.m_AttitudeWaterCurrentRadioButton.Name = "m_AttitudeWaterCurrentRadioButton";
			this.m_AttitudeWaterCurrentRadioButton.Size = new System.Drawing.Size(155, 20);
			this.m_AttitudeWaterCurrentRadioButton.TabIndex = 14;
			this.m_AttitudeWaterCurrentRadioButton.TabStop = true;
			this.m_AttitudeWaterCurrentRadioButton.Text = "Attitude / Water Current";
			this.m_AttitudeWaterCurrentRadioButton.UserModified = false;
			this.m_AttitudeWaterCurrentRadioButton.UseVisualStyleBackColor = true;
			this.m_AttitudeWaterCurrentRadioButton.CheckedChanged += new System.EventHandler(this.m_AttitudeWaterCurrentRadioButton_CheckedChanged);
			// 
			// m_ShowAllOnTopViewsCheckBox
			// 
			this.m_ShowAllOnTopViewsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ShowAllOnTopViewsCheckBox.AutoSize = true;
			this.m_ShowAllOnTopViewsCheckBox.BackColor = System.Drawing.Color.Black;
			this.m_ShowAllOnTopViewsCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ShowAllOnTopViewsCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ShowAllOnTopViewsCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_ShowAllOnTopViewsCheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_ShowAllOnTopViewsCheckBox.HighlightOnUserModify = false;
			this.m_ShowAllOnTopViewsCheckBox.Location = new System.Drawing.Point(222, 44);
			this.m_ShowAllOnTopViewsCheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_ShowAllOnTopViewsCheckBox.Name = "m_ShowAllOnTopViewsCheckBox";
			this.m_ShowAllOnTopViewsCheckBox.Size = new System.Drawing.Size(152, 20);
			this.m_ShowAllOnTopViewsCheckBox.TabIndex = 13;
			this.m_ShowAllOnTopViewsCheckBox.Text = "Show All on Top Views";
			this.m_ShowAllOnTopViewsCheckBox.UserModified = false;
			this.m_ShowAllOnTopViewsCheckBox.UseVisualStyleBackColor = true;
			this.m_ShowAllOnTopViewsCheckBox.CheckedChanged += new System.EventHandler(this.m_ShowAllOnTopViewsCheckBox_CheckedChanged);
			// 
			// m_ZoomToFitCheckBox
			// 
			this.m_ZoomToFitCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ZoomToFitCheckBox.AutoSize = true;
			this.m_ZoomToFitCheckBox.BackColor = System.Drawing.Color.Black;
			this.m_ZoomToFitCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ZoomToFitCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ZoomToFitCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_ZoomToFitCheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_ZoomToFitCheckBox.HighlightOnUserModify = false;
			this.m_ZoomToFitCheckBox.Location = new System.Drawing.Point(222, 14);
			this.m_ZoomToFitCheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_ZoomToFitCheckBox.Name = "m_ZoomToFitCheckBox";
			this.m_ZoomToFitCheckBox.Size = new System.Drawing.Size(130, 20);
			this.m_ZoomToFitCheckBox.TabIndex = 12;
			this.m_ZoomToFitCheckBox.Text = "Always Zoom to Fit";
			this.m_ZoomToFitCheckBox.UserModified = false;
			this.m_ZoomToFitCheckBox.UseVisualStyleBackColor = true;
			this.m_ZoomToFitCheckBox.CheckedChanged += new System.EventHandler(this.m_ZoomToFitCheckBox_CheckedChanged);
			// 
			// toolTip1
			// 
			this.toolTip1.AutomaticDelay = 0;
			// 
			// RPSMainForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(1192, 956);
			this.Controls.Add(this.lineControl2);
			this.Controls.Add(this.lineControl3);
			this.Controls.Add(this.lineControl1);
			this.Controls.Add(this.m_ProfileControlGroupBox);
			this.Controls.Add(this.m_GeneralGroupBox);
			this.Controls.Add(this.m_ResortByDepthButton);
			this.Controls.Add(this.m_ErrorStatusLabel);
			this.Controls.Add(this.m_CollectionModeLabel);
			this.Controls.Add(this.m_TabControl);
			this.Controls.Add(this.m_CancelProfileRequestButton);
			this.Controls.Add(this.m_GetProfileNowButton);
			this.Controls.Add(this.m_ConfigButton);
			this.Controls.Add(this.m_CloseButton);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(1000, 760);
			this.Name = "RPSMainForm";
			this.Text = "Riser Profiling System";
			this.Load += new System.EventHandler(this.RPSMainForm_Load);
			this.m_TabControl.ResumeLayout(false);
			this.m_ProfileTabPage.ResumeLayout(false);
			this.m_BeaconDataTabPage.ResumeLayout(false);
			this.m_AquadoppDiagnosticsTabPage.ResumeLayout(false);
			this.m_GeneralGroupBox.ResumeLayout(false);
			this.m_ProfileControlGroupBox.ResumeLayout(false);
			this.m_ProfileControlGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
