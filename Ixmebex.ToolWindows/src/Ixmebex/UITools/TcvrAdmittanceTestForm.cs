/*
 * Runs a fixed-size Windows Forms dialog where the operator picks a transceiver, chooses a CSV
 * output file and starts that transceiver's admittance test. Subscribe must be called first to
 * supply the reference frame manager, device provider and transaction log. Selecting a combo item
 * looks up the device and subscribes to its test updates, which enables file choice. Accepting a
 * file enables Start, and Start locks every input and sets m_bIsRunning. Updates arrive off the UI
 * thread, are marshalled back, and drive the progress bar and action label until a completion
 * update unlocks the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.ApplicationSettings;
using Ixmebex.UI;
using Ixmebex.UI.Helpers;
using Ixmebex.UIControls;
using Ixmebex.UIControls.Properties;

namespace Ixmebex.UITools
{
    public class TcvrAdmittanceTestForm : Ixmebex.UIControls.PrintableForm
    {
        #region Private Data

        /// <summary>
        /// Stays null until Subscribe stores it, and is also handed to the transceiver combo there.
        /// </summary>
        Ixmebex.NReferenceFrame.IReferenceFrameManager m_ReferenceFrameManager;
        /// <summary>
        /// Used only by the selection handler; if Subscribe was never called the lookup throws, and
        /// the handler's catch logs it.
        /// </summary>
        Ixmebex.DeviceManager.Interface.IDeviceProvider m_DeviceProvider;
        /// <summary>
        /// Reset to false on every selection change and set true only once the chosen device is a
        /// transceiver with an update subscription; the file dialog's FileOk handler checks it
        /// before enabling Start.
        /// </summary>
        bool m_bFoundTransceiverAndSubscribed;
        /// <summary>
        /// Written only when a file is accepted while a transceiver is subscribed, then passed to
        /// AdmittanceTestBegin.
        /// </summary>
        string m_sFileName;
        /// <summary>
        /// True from the Start click until an update with Complete set arrives or the begin call
        /// fails; while it is true CloseButtonClicked does nothing.
        /// </summary>
        bool m_bIsRunning;

        Ixmebex.UI.IUserTransactionLog m_UserTransactionLog;

        /// <summary>
        /// Becomes null when the selected device is not a transceiver, but keeps its previous value
        /// when the item is not a device frame or no device is found.
        /// </summary>
        Ixmebex.DeviceManager.TransceiverInterface.ITransceiver m_ITransceiver;

        Ixmebex.UIControls.TransceiversComboControl m_TransceiversCombo;
        private Label lblTransceiver;
        private Ixmebex.UIControls.StandardButton sbStart;
        private Ixmebex.UIControls.StandardButton sbOpenFile;
        private SaveFileDialog saveFileDialog1;
        private Label lblFilename;
        /// <summary>
        /// This bar is the one Start resets to zero and progress updates write to.
        /// </summary>
        private ProgressIndicator m_progressIndicator;
        private StandardGroupBox grpProgress;
        private ProgressIndicator progressIndicator1;
        private StandardGroupBox groupBox1;
        private Label CurrentAction;
        private ProgressIndicator progressIndicator2;

        #endregion


        #region Construction

        public TcvrAdmittanceTestForm()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which sets InitialDirectory to an empty string.
            saveFileDialog1.InitialDirectory = GetOutputFolder(); 

            SettingDayTimeColorsChanged();
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// Runs the base recolouring, then recolours the combo boxes among this form's controls
        /// using the configured colour scheme.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            UACHelper.SetProteusComboColours(this.Controls, Settings.Default.ColourScheme);
        }

        /// <summary>
        /// This function will return a proper file locations on different OS and depending on user group's right 
        /// </summary>
        /// <returns>A valid file path</returns>
        private string GetOutputFolder()
        {
            string file = string.Empty;

            ApplicationSerializer appSerializer = ApplicationSerializer.Open(false);
            if (appSerializer != null)
            {
                // Attempt to read the Archive folder setting
                string sSettingArchiveFolder = appSerializer.GetSettingsData("Paths", "ArchiveFolder");
                // A value containing a drive separator or a double backslash is used unchanged.
                // Anything else is appended to the public folder with no separator added, so a
                // setting of \Archives gives the public folder path followed by \Archives.
                if (sSettingArchiveFolder.Contains(":\\") || sSettingArchiveFolder.Contains("\\\\"))
                {
                    file = sSettingArchiveFolder;
                }
                else
                {
                    file = FolderHelper.GetPublicFolderPath();
                    file += sSettingArchiveFolder;
                }
            }
            else
            {
                // Fallback when the settings store cannot be opened: an Archives folder under the
                // install name, below the public folder.
                file = FolderHelper.GetPublicFolderPath() + "\\Ixmebex\\" + ProductSettings.InstallName + "\\Archives";
            }

            return file;
        }

        /// <summary>
        /// The close button is also disabled during a run, so this check is a second guard. The
        /// abort is attempted before closing, and any failure is logged so the close still
        /// proceeds.
        /// </summary>
        protected override void CloseButtonClicked()
        {
            //only allow closing when the test is not running
            if (!m_bIsRunning)
            {
                if (m_ITransceiver != null)
                    try
                    {
                        //this makes sure the transceiver can be opened again
                        m_ITransceiver.AdmittanceTestAbort();
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                base.CloseButtonClicked();
            }
        }


        /// <summary>
        /// Locks the transceiver combo, the file button and the close button, so only a completion
        /// update or a failed begin call can return the form to its idle state.
        /// </summary>
        private void sbStart_Click(object sender, EventArgs e)
        {
            //we only send one command so don't need to be able to do more
            sbStart.Enabled = false;
            sbOpenFile.Enabled = false;
            m_TransceiversCombo.Enabled = false;
            m_progressIndicator.Percent = 0;
            m_CloseButton.Enabled = false;

            // The wait cursor covers only the begin call; the test then runs on, and its progress
            // arrives through ReceiveAdmittanceUpdates.
            UseWaitCursor = true;
            try
            {
                //begin the test
                m_bIsRunning = true;
                //start the test
                m_ITransceiver.AdmittanceTestBegin(m_sFileName);

                //log the fact
                m_UserTransactionLog.LogUserTransaction("Admittance Test for Transceiver",
                    m_TransceiversCombo.SelectedItem.ToString());
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                m_bIsRunning = false;
                sbStart.Enabled = true;
                sbOpenFile.Enabled = true;
                m_TransceiversCombo.Enabled = true;
                m_CloseButton.Enabled = true;
            }
            UseWaitCursor = false;
        }

        /// <summary>
        /// The dialog result is not read here; an accepted file is handled by the FileOk handler,
        /// openFileDialog1_FileOk.
        /// </summary>
        private void sbOpenFileClick(object sender, EventArgs e)
        {
            saveFileDialog1.ShowDialog();
            try 
            {
                saveFileDialog1.Dispose();
            }
            catch
            {
            }
        }

        #endregion


        #region Event Handlers

        private void cmbTransceivers_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Only handles IRF_DEVICE items
            try
            {
                // The flag and the file button are cleared first, so any early exit or exception
                // leaves file choice blocked.
                m_bFoundTransceiverAndSubscribed = false;
                sbOpenFile.Enabled = false;
                if (m_TransceiversCombo.SelectedIndex > -1)
                {
                    IDeviceReferenceFrame Item = m_TransceiversCombo.SelectedItem as IDeviceReferenceFrame;
                    if (Item != null)
                    {
                        // GetUID is cast with as, so a non-device UID reaches GetDevice as null.
                        IDevice Device = m_DeviceProvider.GetDevice(Item.GetUID() as DeviceUID);
                        if (Device != null)
                        {
                            if (m_ITransceiver != null)
                                m_ITransceiver.UnSubscribeTo_AdmittanceTestUpdates(this.ReceiveAdmittanceUpdates);
                            m_ITransceiver = Device as Ixmebex.DeviceManager.TransceiverInterface.ITransceiver;
                            if (m_ITransceiver != null)
                            {
                                m_ITransceiver.SubscribeTo_AdmittanceTestUpdates(this.ReceiveAdmittanceUpdates);
                                m_bFoundTransceiverAndSubscribed = true;
                                sbOpenFile.Enabled = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

        }

        private void TcvrAdmittanceTestForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Aborts whenever a transceiver is held, even if no test is running; exceptions are logged
        /// so closing is never blocked.
        /// </summary>
        private void TcvrAdmittanceTestFormClosing(object sender, FormClosingEventArgs e)
        {
            UseWaitCursor = true;

            if (m_ITransceiver != null)
                try
                {
                    m_ITransceiver.AdmittanceTestAbort();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

            UseWaitCursor = false;
        }

        #endregion

        /// <summary>
        /// This is run by the "notifier" thread and marshalled onto the UI thread
        /// </summary>
        public void ReceiveAdmittanceUpdates(object sender, IList<EventArgs> eaList)
        {
            //you can change any of the controls on this form
            if (this.Visible)
            {
                // When called from the notifier thread, the method re-posts itself to the UI
                // thread with the same arguments and returns, so the control updates below only
                // ever run on the UI thread. Updates that arrive while the form is hidden are
                // dropped, completion included.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new ReceiveDownloadEvent_UIDelegate(this.ReceiveAdmittanceUpdates), new object[] { sender, eaList });
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    try
                    {
                        // An item that is not an AdmittanceTestStateEventArgs becomes null, and
                        // reading Complete then throws; the exception is logged and the loop moves
                        // on to the next item. A completion update unlocks the inputs and clears
                        // m_bIsRunning without touching the bar, so the bar keeps its last
                        // percentage.
                        AdmittanceTestStateEventArgs e = ea as AdmittanceTestStateEventArgs;
                        //report to user!
                        if (e.Complete)
                        {
                            //allow use of main screen now its finished
                            sbStart.Enabled = true;
                            m_CloseButton.Enabled = true;
                            m_TransceiversCombo.Enabled = true;
                            sbOpenFile.Enabled = true;
                            m_bIsRunning = false;
                        }
                        else
                        {
                            // Only non-final updates carry progress and the step text shown to the
                            // operator.
                            m_progressIndicator.Percent = e.PercentComplete;
                            CurrentAction.Text = e.CurrentAction;
                        }

                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
            }

        }

        #region IReferenceFrameManager Handlers
        /// <summary>
        /// When called off the UI thread, re-posts itself through BeginInvoke; any marshalling
        /// failure is logged.
        /// </summary>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
                    return;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
                    return;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
                    return;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
        #region Interface methods
        /// <summary>
        /// All three references are stored before any subscription is made. The combo is subscribed
        /// even when RFM is null.
        /// </summary>
        public void Subscribe(Ixmebex.NReferenceFrame.IReferenceFrameManager RFM, Ixmebex.DeviceManager.Interface.IDeviceProvider DP, Ixmebex.UI.IUserTransactionLog log)
        {
            m_ReferenceFrameManager = RFM;
            m_DeviceProvider = DP;
            m_UserTransactionLog = log;
            if (m_ReferenceFrameManager != null)
            {
                long lRequestID = 0;
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(new BaseSuperDelegate(ReferenceFrameAddedHandler), lRequestID);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(ReferenceFrameDeletedHandler), lRequestID);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler), lRequestID);
            }

            m_TransceiversCombo.Subscribe(m_ReferenceFrameManager);
        }

        /// <summary>
        /// Detaches the frame handlers, then the combo, then the test updates, and only then calls
        /// the base.
        /// </summary>
        public override void UnSubscribe()
        {
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(new BaseSuperDelegate(ReferenceFrameAddedHandler));
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(ReferenceFrameDeletedHandler));
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler));
            }

            m_TransceiversCombo.UnSubscribe();

            if (m_ITransceiver != null)
            {
                m_ITransceiver.UnSubscribeTo_AdmittanceTestUpdates(this.ReceiveAdmittanceUpdates);
                // Clearing this means a later close skips the abort call.
                m_ITransceiver = null;
            }

            base.UnSubscribe();
        }
#endregion 

        /// <summary>
        /// If no transceiver is subscribed, the chosen file is ignored and Start stays disabled.
        /// </summary>
        private void openFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
            //only if the filename is ok can we enable the start button
            if (m_bFoundTransceiverAndSubscribed)
            {
                sbStart.Enabled = true;
                //set the filename displaye and variable.
                m_sFileName = saveFileDialog1.FileName;
                lblFilename.Text = "Filename: " + m_sFileName;
            }
        }

        /// <summary>
        /// Matches the signature of ReceiveAdmittanceUpdates so that method can pass itself to
        /// BeginInvoke.
        /// </summary>
        private delegate void ReceiveDownloadEvent_UIDelegate(object sender, IList<EventArgs> e);

        /// <summary>
        /// Builds the layout with Start and Choose file disabled, sets the dialog to default to
        /// usbl_adm.csv, and wires the event handlers. Each SetChildIndex call moves its control to
        /// index 0, so the last control in the list ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TransceiversCombo = new Ixmebex.UIControls.TransceiversComboControl();
            this.lblTransceiver = new System.Windows.Forms.Label();
            this.sbStart = new Ixmebex.UIControls.StandardButton();
            this.sbOpenFile = new Ixmebex.UIControls.StandardButton();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.lblFilename = new System.Windows.Forms.Label();
            this.m_progressIndicator = new Ixmebex.UIControls.ProgressIndicator();
            this.grpProgress = new Ixmebex.UIControls.StandardGroupBox();
            this.progressIndicator1 = new Ixmebex.UIControls.ProgressIndicator();
            this.groupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.CurrentAction = new System.Windows.Forms.Label();
            this.progressIndicator2 = new Ixmebex.UIControls.ProgressIndicator();
            this.grpProgress.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(369, 333);
            this.m_PrintButton.TabIndex = 6;
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(451, 333);
            this.m_CloseButton.TabIndex = 7;
            // 
            // m_TransceiversCombo
            // 
            this.m_TransceiversCombo.Location = new System.Drawing.Point(93, 12);
            this.m_TransceiversCombo.Name = "m_TransceiversCombo";
            this.m_TransceiversCombo.Size = new System.Drawing.Size(201, 28);
            this.m_TransceiversCombo.TabIndex = 0;
            this.m_TransceiversCombo.SelectedIndexChanged += new System.EventHandler(this.cmbTransceivers_SelectedIndexChanged);
            // 
            // lblTransceiver
            // 
            this.lblTransceiver.AutoSize = true;
            this.lblTransceiver.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblTransceiver.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblTransceiver.Location = new System.Drawing.Point(14, 18);
            this.lblTransceiver.Name = "lblTransceiver";
            this.lblTransceiver.Size = new System.Drawing.Size(70, 15);
            this.lblTransceiver.TabIndex = 1;
            this.lblTransceiver.Text = "Transceiver";
            // 
            // sbStart
            // 
            this.sbStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbStart.BackColor = System.Drawing.Color.Transparent;
            this.sbStart.BorderWidth = 2;
            this.sbStart.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbStart.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbStart.Checked = false;
            this.sbStart.Enabled = false;
            this.sbStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbStart.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbStart.HideImageWhenDisabled = false;
            this.sbStart.HorizontalImageOverlapWithText = 0;
            this.sbStart.Image = null;
            this.sbStart.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStart.InsideBorderMargin = 2;
            this.sbStart.Label = "Start";
            this.sbStart.Location = new System.Drawing.Point(10, 333);
            this.sbStart.Margin = new System.Windows.Forms.Padding(1);
            this.sbStart.Name = "sbStart";
            this.sbStart.PressShift = 2;
            this.sbStart.Size = new System.Drawing.Size(80, 60);
            this.sbStart.TabIndex = 3;
            this.sbStart.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbStart.Toggle = false;
            this.sbStart.UseButtonPressedBorderColour = true;
            this.sbStart.VerticalTextShift = 0;
            this.sbStart.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbStart_Click);
            // 
            // sbOpenFile
            // 
            this.sbOpenFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbOpenFile.BackColor = System.Drawing.Color.Transparent;
            this.sbOpenFile.BorderWidth = 2;
            this.sbOpenFile.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbOpenFile.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbOpenFile.Checked = false;
            this.sbOpenFile.Enabled = false;
            this.sbOpenFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbOpenFile.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbOpenFile.HideImageWhenDisabled = false;
            this.sbOpenFile.HorizontalImageOverlapWithText = 0;
            this.sbOpenFile.Image = null;
            this.sbOpenFile.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbOpenFile.InsideBorderMargin = 2;
            this.sbOpenFile.Label = "Choose file";
            this.sbOpenFile.Location = new System.Drawing.Point(93, 81);
            this.sbOpenFile.Margin = new System.Windows.Forms.Padding(1);
            this.sbOpenFile.Name = "sbOpenFile";
            this.sbOpenFile.PressShift = 2;
            this.sbOpenFile.Size = new System.Drawing.Size(80, 60);
            this.sbOpenFile.TabIndex = 3;
            this.sbOpenFile.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbOpenFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbOpenFile.Toggle = false;
            this.sbOpenFile.UseButtonPressedBorderColour = true;
            this.sbOpenFile.VerticalTextShift = 0;
            this.sbOpenFile.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbOpenFileClick);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "csv";
            this.saveFileDialog1.FileName = "usbl_adm";
            this.saveFileDialog1.Filter = "Admittance test files|*.csv|All files|*.*";
            this.saveFileDialog1.InitialDirectory = "";
            this.saveFileDialog1.Title = "Select an output file";
            this.saveFileDialog1.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog1_FileOk);
            // 
            // lblFilename
            // 
            this.lblFilename.AutoSize = true;
            this.lblFilename.ForeColor = System.Drawing.Color.SteelBlue;
            this.lblFilename.Location = new System.Drawing.Point(177, 105);
            this.lblFilename.Name = "lblFilename";
            this.lblFilename.Size = new System.Drawing.Size(52, 13);
            this.lblFilename.TabIndex = 0;
            this.lblFilename.Text = "Filename:";
            // 
            // m_progressIndicator
            // 
            this.m_progressIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_progressIndicator.BackColor = System.Drawing.Color.Black;
            this.m_progressIndicator.BorderColor = System.Drawing.Color.SteelBlue;
            this.m_progressIndicator.BorderEnabled = false;
            this.m_progressIndicator.Critical = false;
            this.m_progressIndicator.Enabled = false;
            this.m_progressIndicator.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_progressIndicator.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_progressIndicator.Location = new System.Drawing.Point(22, 194);
            this.m_progressIndicator.Margin = new System.Windows.Forms.Padding(0);
            this.m_progressIndicator.Name = "m_progressIndicator";
            this.m_progressIndicator.Overriden = false;
            this.m_progressIndicator.Padding = new System.Windows.Forms.Padding(3);
            this.m_progressIndicator.Percent = 0;
            this.m_progressIndicator.Size = new System.Drawing.Size(497, 17);
            this.m_progressIndicator.TabIndex = 8;
            // 
            // grpProgress
            // 
            this.grpProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpProgress.Controls.Add(this.progressIndicator1);
            this.grpProgress.Location = new System.Drawing.Point(12, 177);
            this.grpProgress.Name = "grpProgress";
            this.grpProgress.Size = new System.Drawing.Size(517, 50);
            this.grpProgress.TabIndex = 9;
            this.grpProgress.TabStop = false;
            this.grpProgress.Text = "Progress";
            // 
            // progressIndicator1
            // 
            this.progressIndicator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressIndicator1.BackColor = System.Drawing.Color.Black;
            this.progressIndicator1.BorderColor = System.Drawing.Color.SteelBlue;
            this.progressIndicator1.BorderEnabled = false;
            this.progressIndicator1.Critical = false;
            this.progressIndicator1.Enabled = false;
            this.progressIndicator1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressIndicator1.ForeColor = System.Drawing.Color.SteelBlue;
            this.progressIndicator1.Location = new System.Drawing.Point(10, 20);
            this.progressIndicator1.Margin = new System.Windows.Forms.Padding(0);
            this.progressIndicator1.Name = "progressIndicator1";
            this.progressIndicator1.Overriden = false;
            this.progressIndicator1.Padding = new System.Windows.Forms.Padding(3);
            this.progressIndicator1.Percent = 0D;
            this.progressIndicator1.Size = new System.Drawing.Size(497, 17);
            this.progressIndicator1.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.CurrentAction);
            this.groupBox1.Controls.Add(this.progressIndicator2);
            this.groupBox1.Location = new System.Drawing.Point(12, 247);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(517, 50);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Current action";
            // 
            // CurrentAction
            // 
            this.CurrentAction.AutoSize = true;
            this.CurrentAction.ForeColor = System.Drawing.Color.SteelBlue;
            this.CurrentAction.Location = new System.Drawing.Point(20, 20);
            this.CurrentAction.Name = "CurrentAction";
            this.CurrentAction.Size = new System.Drawing.Size(259, 13);
            this.CurrentAction.TabIndex = 11;
            this.CurrentAction.Text = "Please select a file to save results to and press start...";
            // 
            // progressIndicator2
            // 
            this.progressIndicator2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressIndicator2.BackColor = System.Drawing.Color.Black;
            this.progressIndicator2.BorderColor = System.Drawing.Color.SteelBlue;
            this.progressIndicator2.BorderEnabled = false;
            this.progressIndicator2.Critical = false;
            this.progressIndicator2.Enabled = false;
            this.progressIndicator2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressIndicator2.ForeColor = System.Drawing.Color.SteelBlue;
            this.progressIndicator2.Location = new System.Drawing.Point(10, 20);
            this.progressIndicator2.Margin = new System.Windows.Forms.Padding(0);
            this.progressIndicator2.Name = "progressIndicator2";
            this.progressIndicator2.Overriden = false;
            this.progressIndicator2.Padding = new System.Windows.Forms.Padding(3);
            this.progressIndicator2.Percent = 0D;
            this.progressIndicator2.Size = new System.Drawing.Size(497, 17);
            this.progressIndicator2.TabIndex = 2;
            // 
            // TcvrAdmittanceTestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(541, 405);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_progressIndicator);
            this.Controls.Add(this.sbOpenFile);
            this.Controls.Add(this.sbStart);
            this.Controls.Add(this.m_TransceiversCombo);
            this.Controls.Add(this.lblTransceiver);
            this.Controls.Add(this.lblFilename);
            this.Controls.Add(this.grpProgress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(547, 430);
            this.Name = "TcvrAdmittanceTestForm";
            this.Text = "Transceiver Admittance Test Tool";
            this.Load += new System.EventHandler(this.TcvrAdmittanceTestForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TcvrAdmittanceTestFormClosing);

            this.Controls.SetChildIndex(this.grpProgress, 0);
            this.Controls.SetChildIndex(this.lblFilename, 0);
            this.Controls.SetChildIndex(this.lblTransceiver, 0);            
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.m_TransceiversCombo, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.sbStart, 0);
            this.Controls.SetChildIndex(this.sbOpenFile, 0);
            this.Controls.SetChildIndex(this.m_progressIndicator, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.grpProgress.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
