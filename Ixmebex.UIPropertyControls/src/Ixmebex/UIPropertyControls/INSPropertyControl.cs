/*
 * A Windows Forms panel of buttons that sends commands to the currently selected inertial
 * navigation device. Each click handler looks up the device through PropertyContainer at click
 * time and stops quietly unless it implements IINS. Reset and shutdown ask for Yes/No confirmation
 * first. Each handler then calls one device method and records the outcome in m_UserTransactionLog
 * under the reference frame's name. Sending and retrieving the configuration file open file
 * dialogs and pass the chosen file's stream to the device.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.INS.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using System.IO.Ports;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// The device is never cached, so every command acts on whichever device PropertyContainer
    /// reports at the moment of the click.
    /// </summary>
    public class INSPropertyControl : PropertyBase
    {
        /// <summary>
        /// A new dialog is created on each send click and disposed at the end of that same handler.
        /// </summary>
        private OpenFileDialog m_ConfigFileDialog;
        /// <summary>
        /// A new dialog is created on each retrieve click and disposed at the end of that same
        /// handler.
        /// </summary>
        private SaveFileDialog m_SaveFileDialog;
        private System.ComponentModel.IContainer components = null;
        protected StandardButton m_LodestarSYSReset;
        protected StandardButton m_LodestarINSAlgReset;
        private GroupBox groupBox2;
        protected StandardButton m_DownloadConfig;
        private GroupBox groupBox1;
        protected StandardButton m_UploadConfig;
        protected StandardButton m_LodestarINSShutdown;
        protected StandardButton m_INSStartupButton;
        #region Methods

        /// <summary>
        /// InitializeComponent must run first: the assignments below replace the images it loaded
        /// from resources. The red image sets the system reset apart from the navigation reset.
        /// </summary>
        public INSPropertyControl() : base()
        {
            InitializeComponent();

            //Load images into buttons 

            m_LodestarSYSReset.Image = Ixmebex.UIControls.ImageProvider.GetResetREDImage20x20();            
            m_LodestarINSAlgReset.Image = Ixmebex.UIControls.ImageProvider.GetResetImage20x20();            
            m_DownloadConfig.Image = Ixmebex.UIControls.ImageProvider.Get_SetINSImage30x50();
            m_UploadConfig.Image = Ixmebex.UIControls.ImageProvider.Get_GetINSImage30x50();

            SettingDayTimeColorsChanged();  //Set the day colours immediately
        }

        /// <summary>
        /// The navigation reset button is only ever hidden here. Nothing in this class makes it
        /// visible again, even if a later update reports a device that is not standalone.
        /// </summary>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            // If the device is null or not an IINS, the pattern match fails and visibility is left
            // unchanged.
            if (PropertyContainer.LookupDevice() is IINS currentDevice && currentDevice.IsStandalone == true)
            {
                m_LodestarINSAlgReset.Visible = false; //Hide command - not applicable where INS is standalone
            }
        }


        #endregion Methods

        #region Properties
        #endregion  Properties

        #region Operator

        #endregion


        private void m_LodestarSYSReset_Click(object sender, EventArgs e)
        {
            // With no IINS device the handler returns before any prompt, so nothing is written to
            // the log.
            if (!(PropertyContainer.LookupDevice() is IINS currentiNS)) return; //return if null

            // The frame is fetched before the prompt, so both the confirmed and the declined
            // entries log the same frame name.
            IReferenceFrame ReferenceFrame = PropertyContainer.LookupReferenceFrame();

            // Only Yes runs the reset. No, or closing the dialog, writes a "not confirmed" entry
            // instead, so every prompt leaves exactly one log line.
            if (MessageForm.ShowDialog("Are you sure you want to perform a Lodestar System Reset?\r\n\r\n" +
                                       "The system may temporarily become unstable.", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, Point.Empty, Size.Empty) == DialogResult.Yes)
            {
                currentiNS.ResetSystem();
                m_UserTransactionLog.LogUserTransaction("Reset Lodestar System", ReferenceFrame.GetName());
            }
            else
            {
                m_UserTransactionLog.LogUserTransaction("Reset Lodestar System not confirmed by user.", ReferenceFrame.GetName());
            }
        }

        /// <summary>
        /// This works the same way as the system reset but calls ResetINS. Its button is hidden
        /// when the device is standalone.
        /// </summary>
        private void m_LodestarINSAlgReset_Click(object sender, EventArgs e)
        {
            if (!(PropertyContainer.LookupDevice() is IINS currentiNS)) return; //return if null

            IReferenceFrame ReferenceFrame = PropertyContainer.LookupReferenceFrame();

            if (MessageForm.ShowDialog("Are you sure you want to perform a Lodestar Navigation Reset?\r\n\r\n" +
                                       "The system may temporarily become unstable.", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, Point.Empty, Size.Empty) == DialogResult.Yes)
            {
                currentiNS.ResetINS();
                m_UserTransactionLog.LogUserTransaction("Reset Lodestar INS", ReferenceFrame.GetName());
            }
            else
            {
                m_UserTransactionLog.LogUserTransaction("Reset Lodestar Navigation not confirmed by user.", ReferenceFrame.GetName());
            }
        }

        /// <summary>
        /// The dialog's start folder and file name come from the settings. The chosen file's stream
        /// is then handed to DownloadConfiguration.
        /// </summary>
        private void m_DownloadConfigButton_Click(object sender, EventArgs e)
        {
            if (!(PropertyContainer.LookupDevice() is IINS currentiNS)) return; //return if null

            var applicationSerializer = ApplicationSerializer.Open(false);        //Read settings - don't save or save file won't be created if it doesn't already exist

            m_ConfigFileDialog = new OpenFileDialog();

            //Lookup the Archive and Config folders from the settings file
            string archiveFolderName = applicationSerializer.GetSettingsData("Paths", "ArchiveFolder");
            // The start folder is built by plain concatenation, so the private folder path needs
            // its own trailing separator. For example, D\ plus Cfg gives D\Cfg\.
            string configFolderName = applicationSerializer.GetSettingsData("Paths", "ConfigFolder");

            //Check that folders were found
            if (!string.IsNullOrEmpty(archiveFolderName))
            {
                //Lookup path to get to Archive folder, where allowed folders are subirectories
                string privateDataFolder = FolderHelper.GetPrivateFolderPath();

                // Folder, file name and extension are set only when both lookups return text.
                // Otherwise the dialog opens with its own defaults.
                if (!string.IsNullOrEmpty(privateDataFolder))
                {
                    //Create combined full folder name
                    string fullArchivePath = privateDataFolder + configFolderName + "\\";

                    if (!string.IsNullOrEmpty(fullArchivePath))
                    {
                        //Set file dialog box to default to Archive folder in Data
                        m_ConfigFileDialog.InitialDirectory = fullArchivePath;
                    }

                    // The last configuration file name is read from the DeviceManager section, or
                    // left empty if it was never stored. DefaultExt adds .txt when the user types
                    // a name with no extension.
                    m_ConfigFileDialog.FileName = applicationSerializer.GetSettingsData("DeviceManager", "LodestarConfigurationFile", string.Empty);
                    m_ConfigFileDialog.DefaultExt = "txt";
                }
            }

            if (null != m_ConfigFileDialog)
            {
                if (m_ConfigFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // OpenFile opens the selected file for reading. The log entry is written only
                    // when the user pressed OK.
                    currentiNS.DownloadConfiguration(m_ConfigFileDialog.OpenFile());
                    IReferenceFrame ReferenceFrame = PropertyContainer.LookupReferenceFrame();
                    m_UserTransactionLog.LogUserTransaction("Download Configuration to Lodestar", ReferenceFrame.GetName());
                }
                // Disposal runs whether the user chose a file or cancelled. Any exception it
                // throws is swallowed.
                try
                {
                    m_ConfigFileDialog.Dispose();
                }
                catch { }
            }
        }

        /// <summary>
        /// The save dialog has no preset folder or file name. OpenFile gives a writable stream of
        /// the chosen file, which is passed to UploadConfiguration.
        /// </summary>
        private void m_UploadConfig_Click(object sender, EventArgs e)
        {
            if (!(PropertyContainer.LookupDevice() is IINS currentiNS)) return; //return if null

            m_SaveFileDialog = new SaveFileDialog();

            if (null != m_SaveFileDialog)
            {
                if (m_SaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    currentiNS.UploadConfiguration(m_SaveFileDialog.OpenFile());
                    IReferenceFrame ReferenceFrame = PropertyContainer.LookupReferenceFrame();
                    m_UserTransactionLog.LogUserTransaction("Upload Configuration from Lodestar", ReferenceFrame.GetName());
                }
                try
                {
                    m_SaveFileDialog.Dispose();
                }
                catch { }
            }
        }

        /// <summary>
        /// This follows the same confirm-then-log pattern as the resets, with a shorter prompt
        /// because there is no instability warning.
        /// </summary>
        private void m_LodestarINSShutdown_Click(object sender, EventArgs e)
        {
            if (!(PropertyContainer.LookupDevice() is IINS currentiNS)) return; //return if null

            IReferenceFrame ReferenceFrame = PropertyContainer.LookupReferenceFrame();

            if (MessageForm.ShowDialog("Are you sure you want to shutdown Lodestar?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, Point.Empty, Size.Empty) == DialogResult.Yes)
            {
                currentiNS.ShutdownINS();
                m_UserTransactionLog.LogUserTransaction("Shutdown Lodestar", ReferenceFrame.GetName());
            }
            else
            {
                m_UserTransactionLog.LogUserTransaction("Shutdown Lodestar not confirmed by user.", ReferenceFrame.GetName());
            }
        }

        /// <summary>
        /// Startup runs with no confirmation prompt and is always logged once the device check
        /// passes.
        /// </summary>
        private void m_INSStartupButton_Click(object sender, EventArgs e)
        {
            if (!(PropertyContainer.LookupDevice() is IINS currentiNS)) return; //return if null

            currentiNS.StartINS();

            IReferenceFrame ReferenceFrame = PropertyContainer.LookupReferenceFrame();
            m_UserTransactionLog.LogUserTransaction("Startup Lodestar", ReferenceFrame.GetName());
        }


        /// <summary>
        /// Only the designer's components container is disposed here. The dialogs are disposed
        /// inside their own click handlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This is the designer layout. The Configuration File group and both of its buttons start
        /// hidden and are never shown in this class, so send and retrieve cannot be reached from
        /// this panel as it stands. Startup is the only toggle button.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(INSPropertyControl));
            this.m_LodestarSYSReset = new StandardButton();
            this.m_LodestarINSAlgReset = new StandardButton();
            this.groupBox2 = new GroupBox();
            this.m_INSStartupButton = new StandardButton();
            this.m_LodestarINSShutdown = new StandardButton();
            this.m_DownloadConfig = new StandardButton();
            this.groupBox1 = new GroupBox();
            this.m_UploadConfig = new StandardButton();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_LodestarSYSReset
            // 
            this.m_LodestarSYSReset.BackColor = Color.Transparent;
            this.m_LodestarSYSReset.BorderWidth = 2;
            this.m_LodestarSYSReset.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_LodestarSYSReset.ButtonPressedBorderColour = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_LodestarSYSReset.Checked = false;
            this.m_LodestarSYSReset.DialogResult = DialogResult.None;
            this.m_LodestarSYSReset.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_LodestarSYSReset.ForeColor = Color.LightSteelBlue;
            this.m_LodestarSYSReset.HideImageWhenDisabled = true;
            this.m_LodestarSYSReset.HorizontalImageOverlapWithText = 0;
            this.m_LodestarSYSReset.Image = ((Image)(resources.GetObject("m_LodestarSYSReset.Image")));
            this.m_LodestarSYSReset.ImageAlignment = ContentAlignment.MiddleLeft;
            this.m_LodestarSYSReset.InsideBorderMargin = 2;
            this.m_LodestarSYSReset.Label = "SYS Reset";
            this.m_LodestarSYSReset.Location = new Point(12, 23);
            this.m_LodestarSYSReset.Margin = new Padding(1);
            this.m_LodestarSYSReset.Name = "m_LodestarSYSReset";
            this.m_LodestarSYSReset.PressShift = 2;
            this.m_LodestarSYSReset.Size = new Size(104, 65);
            this.m_LodestarSYSReset.TabIndex = 78;
            this.m_LodestarSYSReset.TextAlignment = ContentAlignment.MiddleRight;
            this.m_LodestarSYSReset.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_LodestarSYSReset.Toggle = false;
            this.m_LodestarSYSReset.UseButtonPressedBorderColour = true;
            this.m_LodestarSYSReset.VerticalTextShift = 0;
            this.m_LodestarSYSReset.Click += new StandardButton.StandardButtonDelegate(this.m_LodestarSYSReset_Click);
            // 
            // m_LodestarINSAlgReset
            // 
            this.m_LodestarINSAlgReset.BackColor = Color.Transparent;
            this.m_LodestarINSAlgReset.BorderWidth = 2;
            this.m_LodestarINSAlgReset.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_LodestarINSAlgReset.ButtonPressedBorderColour = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_LodestarINSAlgReset.Checked = false;
            this.m_LodestarINSAlgReset.DialogResult = DialogResult.None;
            this.m_LodestarINSAlgReset.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_LodestarINSAlgReset.ForeColor = Color.LightSteelBlue;
            this.m_LodestarINSAlgReset.HideImageWhenDisabled = true;
            this.m_LodestarINSAlgReset.HorizontalImageOverlapWithText = 0;
            this.m_LodestarINSAlgReset.Image = ((Image)(resources.GetObject("m_LodestarINSAlgReset.Image")));
            this.m_LodestarINSAlgReset.ImageAlignment = ContentAlignment.BottomLeft;
            this.m_LodestarINSAlgReset.InsideBorderMargin = 2;
            this.m_LodestarINSAlgReset.Label = "INS Reset";
            this.m_LodestarINSAlgReset.Location = new Point(127, 23);
            this.m_LodestarINSAlgReset.Margin = new Padding(1);
            this.m_LodestarINSAlgReset.Name = "m_LodestarINSAlgReset";
            this.m_LodestarINSAlgReset.PressShift = 2;
            this.m_LodestarINSAlgReset.Size = new Size(104, 65);
            this.m_LodestarINSAlgReset.TabIndex = 79;
            this.m_LodestarINSAlgReset.TextAlignment = ContentAlignment.MiddleLeft;
            this.m_LodestarINSAlgReset.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_LodestarINSAlgReset.Toggle = false;
            this.m_LodestarINSAlgReset.UseButtonPressedBorderColour = true;
            this.m_LodestarINSAlgReset.VerticalTextShift = 0;
            this.m_LodestarINSAlgReset.Click += new StandardButton.StandardButtonDelegate(this.m_LodestarINSAlgReset_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_INSStartupButton);
            this.groupBox2.Controls.Add(this.m_LodestarINSShutdown);
            this.groupBox2.Controls.Add(this.m_LodestarSYSReset);
            this.groupBox2.Controls.Add(this.m_LodestarINSAlgReset);
            this.groupBox2.ForeColor = Color.SteelBlue;
            this.groupBox2.Location = new Point(9, 13);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(246, 176);
            this.groupBox2.TabIndex = 12;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "System Controls";
            // 
            // m_INSStartupButton
            // 
            this.m_INSStartupButton.BackColor = Color.Transparent;
            this.m_INSStartupButton.BorderWidth = 2;
            this.m_INSStartupButton.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_INSStartupButton.ButtonPressedBorderColour = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_INSStartupButton.Checked = false;
            this.m_INSStartupButton.DialogResult = DialogResult.None;
            this.m_INSStartupButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_INSStartupButton.ForeColor = Color.SteelBlue;
            this.m_INSStartupButton.HideImageWhenDisabled = true;
            this.m_INSStartupButton.HorizontalImageOverlapWithText = 1;
            this.m_INSStartupButton.Image = ((Image)(resources.GetObject("m_INSStartupButton.Image")));
            this.m_INSStartupButton.ImageAlignment = ContentAlignment.MiddleCenter;
            this.m_INSStartupButton.InsideBorderMargin = 2;
            this.m_INSStartupButton.Label = "Startup";
            this.m_INSStartupButton.Location = new Point(12, 101);
            this.m_INSStartupButton.Margin = new Padding(1);
            this.m_INSStartupButton.Name = "m_INSStartupButton";
            this.m_INSStartupButton.PressShift = 2;
            this.m_INSStartupButton.Size = new Size(104, 65);
            this.m_INSStartupButton.TabIndex = 81;
            this.m_INSStartupButton.TextAlignment = ContentAlignment.MiddleCenter;
            this.m_INSStartupButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_INSStartupButton.Toggle = true;
            this.m_INSStartupButton.UseButtonPressedBorderColour = false;
            this.m_INSStartupButton.VerticalTextShift = 0;
            this.m_INSStartupButton.Click += new StandardButton.StandardButtonDelegate(this.m_INSStartupButton_Click);
            // 
            // m_LodestarINSShutdown
            // 
            this.m_LodestarINSShutdown.BackColor = Color.Transparent;
            this.m_LodestarINSShutdown.BorderWidth = 2;
            this.m_LodestarINSShutdown.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_LodestarINSShutdown.ButtonPressedBorderColour = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_LodestarINSShutdown.Checked = false;
            this.m_LodestarINSShutdown.DialogResult = DialogResult.None;
            this.m_LodestarINSShutdown.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_LodestarINSShutdown.ForeColor = Color.LightSteelBlue;
            this.m_LodestarINSShutdown.HideImageWhenDisabled = true;
            this.m_LodestarINSShutdown.HorizontalImageOverlapWithText = 0;
            this.m_LodestarINSShutdown.Image = ((Image)(resources.GetObject("m_LodestarINSShutdown.Image")));
            this.m_LodestarINSShutdown.ImageAlignment = ContentAlignment.BottomLeft;
            this.m_LodestarINSShutdown.InsideBorderMargin = 2;
            this.m_LodestarINSShutdown.Label = "Shutdown";
            this.m_LodestarINSShutdown.Location = new Point(127, 101);
            this.m_LodestarINSShutdown.Margin = new Padding(1);
            this.m_LodestarINSShutdown.Name = "m_LodestarINSShutdown";
            this.m_LodestarINSShutdown.PressShift = 2;
            this.m_LodestarINSShutdown.Size = new Size(104, 65);
            this.m_LodestarINSShutdown.TabIndex = 80;
            this.m_LodestarINSShutdown.TextAlignment = ContentAlignment.MiddleCenter;
            this.m_LodestarINSShutdown.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_LodestarINSShutdown.Toggle = false;
            this.m_LodestarINSShutdown.UseButtonPressedBorderColour = true;
            this.m_LodestarINSShutdown.VerticalTextShift = 0;
            this.m_LodestarINSShutdown.Click += new StandardButton.StandardButtonDelegate(this.m_LodestarINSShutdown_Click);
            // 
            // m_DownloadConfig
            // 
            this.m_DownloadConfig.BackColor = Color.Transparent;
            this.m_DownloadConfig.BorderWidth = 2;
            this.m_DownloadConfig.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_DownloadConfig.ButtonPressedBorderColour = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_DownloadConfig.Checked = false;
            this.m_DownloadConfig.DialogResult = DialogResult.None;
            this.m_DownloadConfig.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_DownloadConfig.ForeColor = Color.LightSteelBlue;
            this.m_DownloadConfig.HideImageWhenDisabled = true;
            this.m_DownloadConfig.HorizontalImageOverlapWithText = 0;
            this.m_DownloadConfig.Image = null;
            this.m_DownloadConfig.ImageAlignment = ContentAlignment.MiddleCenter;
            this.m_DownloadConfig.InsideBorderMargin = 2;
            this.m_DownloadConfig.Label = "Send";
            this.m_DownloadConfig.Location = new Point(12, 60);
            this.m_DownloadConfig.Margin = new Padding(1);
            this.m_DownloadConfig.Name = "m_DownloadConfig";
            this.m_DownloadConfig.PressShift = 2;
            this.m_DownloadConfig.Size = new Size(23, 31);
            this.m_DownloadConfig.TabIndex = 80;
            this.m_DownloadConfig.TextAlignment = ContentAlignment.MiddleCenter;
            this.m_DownloadConfig.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_DownloadConfig.Toggle = false;
            this.m_DownloadConfig.UseButtonPressedBorderColour = true;
            this.m_DownloadConfig.VerticalTextShift = 0;
            this.m_DownloadConfig.Visible = false;
            this.m_DownloadConfig.Click += new StandardButton.StandardButtonDelegate(this.m_DownloadConfigButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_UploadConfig);
            this.groupBox1.Controls.Add(this.m_DownloadConfig);
            this.groupBox1.ForeColor = Color.SteelBlue;
            this.groupBox1.Location = new Point(9, 278);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(54, 33);
            this.groupBox1.TabIndex = 80;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Configuration File";
            this.groupBox1.Visible = false;
            // 
            // m_UploadConfig
            // 
            this.m_UploadConfig.BackColor = Color.Transparent;
            this.m_UploadConfig.BorderWidth = 2;
            this.m_UploadConfig.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_UploadConfig.ButtonPressedBorderColour = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_UploadConfig.Checked = false;
            this.m_UploadConfig.DialogResult = DialogResult.None;
            this.m_UploadConfig.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_UploadConfig.ForeColor = Color.LightSteelBlue;
            this.m_UploadConfig.HideImageWhenDisabled = true;
            this.m_UploadConfig.HorizontalImageOverlapWithText = 0;
            this.m_UploadConfig.Image = null;
            this.m_UploadConfig.ImageAlignment = ContentAlignment.MiddleCenter;
            this.m_UploadConfig.InsideBorderMargin = 2;
            this.m_UploadConfig.Label = "Retrieve";
            this.m_UploadConfig.Location = new Point(55, 60);
            this.m_UploadConfig.Margin = new Padding(1);
            this.m_UploadConfig.Name = "m_UploadConfig";
            this.m_UploadConfig.PressShift = 2;
            this.m_UploadConfig.Size = new Size(19, 31);
            this.m_UploadConfig.TabIndex = 81;
            this.m_UploadConfig.TextAlignment = ContentAlignment.MiddleCenter;
            this.m_UploadConfig.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_UploadConfig.Toggle = false;
            this.m_UploadConfig.UseButtonPressedBorderColour = true;
            this.m_UploadConfig.VerticalTextShift = 0;
            this.m_UploadConfig.Click += new StandardButton.StandardButtonDelegate(this.m_UploadConfig_Click);
            this.m_UploadConfig.Visible = false;
            //
            // INSPropertyControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.ForeColor = Color.LightSteelBlue;
            this.Name = "INSPropertyControl";
            this.Size = new Size(430, 400);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
