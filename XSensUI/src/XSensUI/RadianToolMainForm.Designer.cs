using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace XSensUI
{
    partial class RadianToolMainForm
    {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RadianToolMainForm));
            this.m_ListBoxContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_MeasurementsListBox = new System.Windows.Forms.ListBox();
            this.m_GetSettingsButton = new Ixmebex.UIControls.StandardButton();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox3 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_ApplySettingsBtn = new Ixmebex.UIControls.StandardButton();
            this.m_RestoreCommunicationsBtn = new Ixmebex.UIControls.StandardButton();
            this.m_MFMbtn = new Ixmebex.UIControls.StandardButton();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ReportsSelectorControl = new ReportsSelectorControl();
            this.m_RestoreFactorySettings = new Ixmebex.UIControls.StandardButton();
            this.m_ConnectionSettingsBtn = new Ixmebex.UIControls.StandardButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.m_ConnectionLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_VersionLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_Aboutbtn = new Ixmebex.UIControls.StandardButton();
            this.standardGroupBox4 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_StatusListBox = new System.Windows.Forms.ListBox();
            this.m_StatusMsgListBoxcontextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_OutputRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_MTBaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_ListBoxContextMenuStrip.SuspendLayout();
            this.standardGroupBox1.SuspendLayout();
            this.standardGroupBox3.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.standardGroupBox4.SuspendLayout();
            this.m_StatusMsgListBoxcontextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // m_ListBoxContextMenuStrip
            //
            this.m_ListBoxContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.m_ListBoxContextMenuStrip.Name = "m_ListBoxContextMenuStrip";
            this.m_ListBoxContextMenuStrip.Size = new System.Drawing.Size(102, 26);
            this.m_ListBoxContextMenuStrip.Click += new System.EventHandler(this.m_ListBoxContextMenuStrip_Click);
            //
            // toolStripMenuItem1
            //
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(101, 22);
            this.toolStripMenuItem1.Text = "Clear";
            //
            // standardGroupBox1
            //
            this.standardGroupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_MeasurementsListBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.Snow;
            this.standardGroupBox1.Location = new System.Drawing.Point(7, 435);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(687, 145);
            this.standardGroupBox1.TabIndex = 22;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Measurements Output";
            //
            // m_MeasurementsListBox
            //
            this.m_MeasurementsListBox.BackColor = System.Drawing.Color.Black;
            this.m_MeasurementsListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_MeasurementsListBox.ContextMenuStrip = this.m_ListBoxContextMenuStrip;
            this.m_MeasurementsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MeasurementsListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_MeasurementsListBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MeasurementsListBox.FormattingEnabled = true;
            this.m_MeasurementsListBox.HorizontalScrollbar = true;
            this.m_MeasurementsListBox.ItemHeight = 18;
            this.m_MeasurementsListBox.Location = new System.Drawing.Point(3, 20);
            this.m_MeasurementsListBox.Name = "m_MeasurementsListBox";
            this.m_MeasurementsListBox.Size = new System.Drawing.Size(681, 122);
            this.m_MeasurementsListBox.TabIndex = 5;
            //
            // m_GetSettingsButton
            //
            this.m_GetSettingsButton.BackColor = System.Drawing.Color.Transparent;
            this.m_GetSettingsButton.BorderWidth = 2;
            this.m_GetSettingsButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_GetSettingsButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_GetSettingsButton.Checked = false;
            this.m_GetSettingsButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_GetSettingsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GetSettingsButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GetSettingsButton.HideImageWhenDisabled = false;
            this.m_GetSettingsButton.HorizontalImageOverlapWithText = 0;
            this.m_GetSettingsButton.Image = null;
            this.m_GetSettingsButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_GetSettingsButton.InsideBorderMargin = 2;
            this.m_GetSettingsButton.Label = "Get";
            this.m_GetSettingsButton.Location = new System.Drawing.Point(460, 177);
            this.m_GetSettingsButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_GetSettingsButton.Name = "m_GetSettingsButton";
            this.m_GetSettingsButton.OrangeLook = false;
            this.m_GetSettingsButton.PressShift = 2;
            this.m_GetSettingsButton.Size = new System.Drawing.Size(100, 60);
            this.m_GetSettingsButton.TabIndex = 6;
            this.m_GetSettingsButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_GetSettingsButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_GetSettingsButton.Toggle = false;
            this.m_GetSettingsButton.UseButtonPressedBorderColour = true;
            this.m_GetSettingsButton.VerticalTextShift = 0;
            this.m_GetSettingsButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_GetSettingsButton_Click);
            //
            // standardLabel5
            //
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(19, 30);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(72, 15);
            this.standardLabel5.TabIndex = 27;
            this.standardLabel5.Text = "Output Rate";
            //
            // standardGroupBox3
            //
            this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox3.Controls.Add(this.standardLabel5);
            this.standardGroupBox3.Controls.Add(this.standardLabel1);
            this.standardGroupBox3.Controls.Add(this.elementHost2);
            this.standardGroupBox3.Controls.Add(this.elementHost1);
            this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.standardGroupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox3.Location = new System.Drawing.Point(347, 25);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Size = new System.Drawing.Size(207, 123);
            this.standardGroupBox3.TabIndex = 4;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "Output";
            //
            // standardLabel1
            //
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(23, 74);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(68, 15);
            this.standardLabel1.TabIndex = 32;
            this.standardLabel1.Text = " Baud Rate";
            //
            // m_ApplySettingsBtn
            //
            this.m_ApplySettingsBtn.BackColor = System.Drawing.Color.Transparent;
            this.m_ApplySettingsBtn.BorderWidth = 2;
            this.m_ApplySettingsBtn.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ApplySettingsBtn.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_ApplySettingsBtn.Checked = false;
            this.m_ApplySettingsBtn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ApplySettingsBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ApplySettingsBtn.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ApplySettingsBtn.HideImageWhenDisabled = false;
            this.m_ApplySettingsBtn.HorizontalImageOverlapWithText = 0;
            this.m_ApplySettingsBtn.Image = null;
            this.m_ApplySettingsBtn.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplySettingsBtn.InsideBorderMargin = 2;
            this.m_ApplySettingsBtn.Label = "Set";
            this.m_ApplySettingsBtn.Location = new System.Drawing.Point(346, 177);
            this.m_ApplySettingsBtn.Margin = new System.Windows.Forms.Padding(1);
            this.m_ApplySettingsBtn.Name = "m_ApplySettingsBtn";
            this.m_ApplySettingsBtn.OrangeLook = false;
            this.m_ApplySettingsBtn.PressShift = 2;
            this.m_ApplySettingsBtn.Size = new System.Drawing.Size(100, 60);
            this.m_ApplySettingsBtn.TabIndex = 5;
            this.m_ApplySettingsBtn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ApplySettingsBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ApplySettingsBtn.Toggle = false;
            this.m_ApplySettingsBtn.UseButtonPressedBorderColour = true;
            this.m_ApplySettingsBtn.VerticalTextShift = 0;
            this.m_ApplySettingsBtn.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ApplySettingsBtn_Click);
            //
            // m_RestoreCommunicationsBtn
            //
            this.m_RestoreCommunicationsBtn.BackColor = System.Drawing.Color.Transparent;
            this.m_RestoreCommunicationsBtn.BorderWidth = 2;
            this.m_RestoreCommunicationsBtn.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_RestoreCommunicationsBtn.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_RestoreCommunicationsBtn.Checked = false;
            this.m_RestoreCommunicationsBtn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_RestoreCommunicationsBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RestoreCommunicationsBtn.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RestoreCommunicationsBtn.HideImageWhenDisabled = false;
            this.m_RestoreCommunicationsBtn.HorizontalImageOverlapWithText = 0;
            this.m_RestoreCommunicationsBtn.Image = null;
            this.m_RestoreCommunicationsBtn.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_RestoreCommunicationsBtn.InsideBorderMargin = 2;
            this.m_RestoreCommunicationsBtn.Label = "Restore Comms";
            this.m_RestoreCommunicationsBtn.Location = new System.Drawing.Point(594, 92);
            this.m_RestoreCommunicationsBtn.Margin = new System.Windows.Forms.Padding(1);
            this.m_RestoreCommunicationsBtn.Name = "m_RestoreCommunicationsBtn";
            this.m_RestoreCommunicationsBtn.OrangeLook = false;
            this.m_RestoreCommunicationsBtn.PressShift = 2;
            this.m_RestoreCommunicationsBtn.Size = new System.Drawing.Size(100, 60);
            this.m_RestoreCommunicationsBtn.TabIndex = 7;
            this.m_RestoreCommunicationsBtn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_RestoreCommunicationsBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_RestoreCommunicationsBtn.Toggle = false;
            this.m_RestoreCommunicationsBtn.UseButtonPressedBorderColour = true;
            this.m_RestoreCommunicationsBtn.VerticalTextShift = 0;
            this.m_RestoreCommunicationsBtn.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_RestoreCommunicationsBtn_Click);
            //
            // m_MFMbtn
            //
            this.m_MFMbtn.BackColor = System.Drawing.Color.Transparent;
            this.m_MFMbtn.BorderWidth = 2;
            this.m_MFMbtn.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_MFMbtn.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_MFMbtn.Checked = false;
            this.m_MFMbtn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_MFMbtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_MFMbtn.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MFMbtn.HideImageWhenDisabled = false;
            this.m_MFMbtn.HorizontalImageOverlapWithText = 0;
            this.m_MFMbtn.Image = null;
            this.m_MFMbtn.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_MFMbtn.InsideBorderMargin = 2;
            this.m_MFMbtn.Label = "MagField Mapper";
            this.m_MFMbtn.Location = new System.Drawing.Point(594, 232);
            this.m_MFMbtn.Margin = new System.Windows.Forms.Padding(1);
            this.m_MFMbtn.Name = "m_MFMbtn";
            this.m_MFMbtn.OrangeLook = false;
            this.m_MFMbtn.PressShift = 2;
            this.m_MFMbtn.Size = new System.Drawing.Size(100, 60);
            this.m_MFMbtn.TabIndex = 8;
            this.m_MFMbtn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_MFMbtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_MFMbtn.Toggle = false;
            this.m_MFMbtn.UseButtonPressedBorderColour = true;
            this.m_MFMbtn.VerticalTextShift = 0;
            this.m_MFMbtn.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_MFMbtn_Click);
            //
            // standardGroupBox2
            //
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_ReportsSelectorControl);
            this.standardGroupBox2.Controls.Add(this.standardGroupBox3);
            this.standardGroupBox2.Controls.Add(this.m_ApplySettingsBtn);
            this.standardGroupBox2.Controls.Add(this.m_GetSettingsButton);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(11, 17);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(567, 254);
            this.standardGroupBox2.TabIndex = 3;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Device Settings";
            //
            // m_ReportsSelectorControl
            //
            this.m_ReportsSelectorControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ReportsSelectorControl.Location = new System.Drawing.Point(7, 22);
            this.m_ReportsSelectorControl.Margin = new System.Windows.Forms.Padding(4);
            this.m_ReportsSelectorControl.Name = "m_ReportsSelectorControl";
            this.m_ReportsSelectorControl.Selection = ((uint)(0u));
            this.m_ReportsSelectorControl.Size = new System.Drawing.Size(339, 229);
            this.m_ReportsSelectorControl.TabIndex = 29;
            //
            // m_RestoreFactorySettings
            //
            this.m_RestoreFactorySettings.BackColor = System.Drawing.Color.Transparent;
            this.m_RestoreFactorySettings.BorderWidth = 2;
            this.m_RestoreFactorySettings.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_RestoreFactorySettings.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_RestoreFactorySettings.Checked = false;
            this.m_RestoreFactorySettings.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_RestoreFactorySettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RestoreFactorySettings.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RestoreFactorySettings.HideImageWhenDisabled = false;
            this.m_RestoreFactorySettings.HorizontalImageOverlapWithText = 0;
            this.m_RestoreFactorySettings.Image = null;
            this.m_RestoreFactorySettings.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_RestoreFactorySettings.InsideBorderMargin = 2;
            this.m_RestoreFactorySettings.Label = "Restore Default Settings";
            this.m_RestoreFactorySettings.Location = new System.Drawing.Point(594, 162);
            this.m_RestoreFactorySettings.Margin = new System.Windows.Forms.Padding(1);
            this.m_RestoreFactorySettings.Name = "m_RestoreFactorySettings";
            this.m_RestoreFactorySettings.OrangeLook = false;
            this.m_RestoreFactorySettings.PressShift = 2;
            this.m_RestoreFactorySettings.Size = new System.Drawing.Size(100, 60);
            this.m_RestoreFactorySettings.TabIndex = 6;
            this.m_RestoreFactorySettings.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_RestoreFactorySettings.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_RestoreFactorySettings.Toggle = false;
            this.m_RestoreFactorySettings.UseButtonPressedBorderColour = true;
            this.m_RestoreFactorySettings.VerticalTextShift = 0;
            this.m_RestoreFactorySettings.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_RestoreFactorySettings_Click);
            //
            // m_ConnectionSettingsBtn
            //
            this.m_ConnectionSettingsBtn.BackColor = System.Drawing.Color.Transparent;
            this.m_ConnectionSettingsBtn.BorderWidth = 2;
            this.m_ConnectionSettingsBtn.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ConnectionSettingsBtn.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_ConnectionSettingsBtn.Checked = false;
            this.m_ConnectionSettingsBtn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ConnectionSettingsBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ConnectionSettingsBtn.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ConnectionSettingsBtn.HideImageWhenDisabled = false;
            this.m_ConnectionSettingsBtn.HorizontalImageOverlapWithText = 0;
            this.m_ConnectionSettingsBtn.Image = null;
            this.m_ConnectionSettingsBtn.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ConnectionSettingsBtn.InsideBorderMargin = 2;
            this.m_ConnectionSettingsBtn.Label = "Connection Settings";
            this.m_ConnectionSettingsBtn.Location = new System.Drawing.Point(594, 22);
            this.m_ConnectionSettingsBtn.Margin = new System.Windows.Forms.Padding(1);
            this.m_ConnectionSettingsBtn.Name = "m_ConnectionSettingsBtn";
            this.m_ConnectionSettingsBtn.OrangeLook = false;
            this.m_ConnectionSettingsBtn.PressShift = 2;
            this.m_ConnectionSettingsBtn.Size = new System.Drawing.Size(100, 60);
            this.m_ConnectionSettingsBtn.TabIndex = 6;
            this.m_ConnectionSettingsBtn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ConnectionSettingsBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ConnectionSettingsBtn.Toggle = false;
            this.m_ConnectionSettingsBtn.UseButtonPressedBorderColour = true;
            this.m_ConnectionSettingsBtn.VerticalTextShift = 0;
            this.m_ConnectionSettingsBtn.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ConnectionSettingsBtn_Click);
            //
            // statusStrip1
            //
            this.statusStrip1.BackColor = System.Drawing.Color.Transparent;
            this.statusStrip1.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_ConnectionLabel,
            this.m_VersionLabel});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip1.Location = new System.Drawing.Point(0, 582);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(704, 32);
            this.statusStrip1.TabIndex = 88;
            this.statusStrip1.TabStop = true;
            this.statusStrip1.Text = "statusStrip1";
            //
            // m_ConnectionLabel
            //
            this.m_ConnectionLabel.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.m_ConnectionLabel.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ConnectionLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ConnectionLabel.Name = "m_ConnectionLabel";
            this.m_ConnectionLabel.Size = new System.Drawing.Size(115, 27);
            this.m_ConnectionLabel.Text = "Connection:";
            //
            // m_VersionLabel
            //
            this.m_VersionLabel.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
            | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.m_VersionLabel.Font = new System.Drawing.Font("Arial Narrow", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_VersionLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_VersionLabel.Name = "m_VersionLabel";
            this.m_VersionLabel.Size = new System.Drawing.Size(65, 27);
            this.m_VersionLabel.Text = "Device:";
            //
            // m_Aboutbtn
            //
            this.m_Aboutbtn.BackColor = System.Drawing.Color.Transparent;
            this.m_Aboutbtn.BorderWidth = 2;
            this.m_Aboutbtn.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_Aboutbtn.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_Aboutbtn.Checked = false;
            this.m_Aboutbtn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_Aboutbtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_Aboutbtn.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_Aboutbtn.HideImageWhenDisabled = false;
            this.m_Aboutbtn.HorizontalImageOverlapWithText = 0;
            this.m_Aboutbtn.Image = null;
            this.m_Aboutbtn.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_Aboutbtn.InsideBorderMargin = 2;
            this.m_Aboutbtn.Label = "About";
            this.m_Aboutbtn.Location = new System.Drawing.Point(594, 302);
            this.m_Aboutbtn.Margin = new System.Windows.Forms.Padding(1);
            this.m_Aboutbtn.Name = "m_Aboutbtn";
            this.m_Aboutbtn.OrangeLook = false;
            this.m_Aboutbtn.PressShift = 2;
            this.m_Aboutbtn.Size = new System.Drawing.Size(100, 60);
            this.m_Aboutbtn.TabIndex = 89;
            this.m_Aboutbtn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_Aboutbtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_Aboutbtn.Toggle = false;
            this.m_Aboutbtn.UseButtonPressedBorderColour = true;
            this.m_Aboutbtn.VerticalTextShift = 0;
            this.m_Aboutbtn.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_Aboutbtn_Click);
            //
            // standardGroupBox4
            //
            this.standardGroupBox4.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox4.Controls.Add(this.m_StatusListBox);
            this.standardGroupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            this.standardGroupBox4.ForeColor = System.Drawing.Color.Snow;
            this.standardGroupBox4.Location = new System.Drawing.Point(7, 280);
            this.standardGroupBox4.Name = "standardGroupBox4";
            this.standardGroupBox4.Size = new System.Drawing.Size(571, 145);
            this.standardGroupBox4.TabIndex = 90;
            this.standardGroupBox4.TabStop = false;
            this.standardGroupBox4.Text = "Status";
            //
            // m_StatusListBox
            //
            this.m_StatusListBox.BackColor = System.Drawing.Color.Black;
            this.m_StatusListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_StatusListBox.ContextMenuStrip = this.m_StatusMsgListBoxcontextMenuStrip;
            this.m_StatusListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_StatusListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_StatusListBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_StatusListBox.FormattingEnabled = true;
            this.m_StatusListBox.HorizontalScrollbar = true;
            this.m_StatusListBox.ItemHeight = 18;
            this.m_StatusListBox.Location = new System.Drawing.Point(3, 20);
            this.m_StatusListBox.Name = "m_StatusListBox";
            this.m_StatusListBox.Size = new System.Drawing.Size(565, 122);
            this.m_StatusListBox.TabIndex = 5;
            //
            // m_StatusMsgListBoxcontextMenuStrip
            //
            this.m_StatusMsgListBoxcontextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2});
            this.m_StatusMsgListBoxcontextMenuStrip.Name = "m_ListBoxContextMenuStrip";
            this.m_StatusMsgListBoxcontextMenuStrip.Size = new System.Drawing.Size(102, 26);
            this.m_StatusMsgListBoxcontextMenuStrip.Click += new System.EventHandler(this.m_StatusMsgListBoxcontextMenuStrip_Click);
            //
            // toolStripMenuItem2
            //
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(101, 22);
            this.toolStripMenuItem2.Text = "Clear";
            //
            // m_CloseButton
            //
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
            this.m_CloseButton.Location = new System.Drawing.Point(594, 372);
            this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.OrangeLook = false;
            this.m_CloseButton.PressShift = 2;
            this.m_CloseButton.Size = new System.Drawing.Size(100, 60);
            this.m_CloseButton.TabIndex = 92;
            this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CloseButton.Toggle = false;
            this.m_CloseButton.UseButtonPressedBorderColour = true;
            this.m_CloseButton.VerticalTextShift = 0;
            this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseButton_Click);
            //
            // elementHost1
            //
            this.elementHost1.Location = new System.Drawing.Point(98, 26);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(93, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_OutputRateComboBox;
            //
            // elementHost2
            //
            this.elementHost2.Location = new System.Drawing.Point(98, 69);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(93, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_MTBaudRateComboBox;
            //
            // RadianToolMainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 614);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.standardGroupBox4);
            this.Controls.Add(this.m_Aboutbtn);
            this.Controls.Add(this.m_ConnectionSettingsBtn);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.m_RestoreFactorySettings);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.m_MFMbtn);
            this.Controls.Add(this.m_RestoreCommunicationsBtn);
            this.Controls.Add(this.standardGroupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(720, 1000);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(720, 652);
            this.Name = "RadianToolMainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Radian 2 Tool";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RadianToolMainForm_FormClosing);
            this.Load += new System.EventHandler(this.RadianToolMainForm_Load);
            this.m_ListBoxContextMenuStrip.ResumeLayout(false);
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.standardGroupBox4.ResumeLayout(false);
            this.m_StatusMsgListBoxcontextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.StandardButton m_GetSettingsButton;
        private Ixmebex.UIControls.StandardLabel standardLabel5;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox3;
        private ReportsSelectorControl m_ReportsSelectorControl;
        private Ixmebex.UIControls.StandardButton m_ApplySettingsBtn;
        private Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.StandardButton m_RestoreCommunicationsBtn;
        private Ixmebex.UIControls.StandardButton m_MFMbtn;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        private Ixmebex.UIControls.StandardButton m_RestoreFactorySettings;
        private Ixmebex.UIControls.StandardButton m_ConnectionSettingsBtn;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel m_ConnectionLabel;
        private System.Windows.Forms.ToolStripStatusLabel m_VersionLabel;
        private System.Windows.Forms.ContextMenuStrip m_ListBoxContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ListBox m_MeasurementsListBox;
        private Ixmebex.UIControls.StandardButton m_Aboutbtn;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox4;
        private System.Windows.Forms.ListBox m_StatusListBox;
        private System.Windows.Forms.ContextMenuStrip m_StatusMsgListBoxcontextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private Ixmebex.UIControls.StandardButton m_CloseButton;
        private ElementHost elementHost2;
        private ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_MTBaudRateComboBox;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_OutputRateComboBox;

    }
}
