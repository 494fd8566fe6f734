/*
 * Loads new firmware into a transceiver. Subscribe supplies the reference frame manager (whose
 * transceivers fill the combo), the device provider and the transaction log. Picking a
 * transceiver subscribes to its download updates and enables the file choice; a chosen file
 * enables Start, which locks the inputs and has the transceiver load the file at the chosen baud
 * rate on its own thread. Updates arrive off the UI thread and drive the progress bar and action
 * text until a completion update unlocks the form. Close is refused while a download runs; closing
 * the window any other way aborts the download.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace Ixmebex.UITools
{
    public class TcvrFirmwareDownloadForm : PrintableForm
    {
        private static readonly int[] s_BaudRates = { 9600, 19200, 38400, 57600, 115200 };

        private readonly TransceiversComboControl m_TransceiversCombo = new TransceiversComboControl();
        private readonly ComboBox m_BaudCombo = new ComboBox();
        private readonly StandardButton m_OpenFileButton = new StandardButton();
        private readonly StandardButton m_StartButton = new StandardButton();
        private readonly Label m_FileLabel = new Label();
        private readonly Label m_ActionLabel = new Label();
        private readonly ProgressIndicator m_Progress = new ProgressIndicator();

        private IDeviceProvider m_DeviceProvider;
        private Ixmebex.UI.IUserTransactionLog m_UserTransactionLog;
        private ITransceiver m_ITransceiver;
        private string m_sFileName;
        private bool m_bIsRunning;

        public TcvrFirmwareDownloadForm()
        {
            Text = "Transceiver Firmware Download";
            ClientSize = new Size(440, 230);
            FormBorderStyle = FormBorderStyle.FixedDialog;

            m_TransceiversCombo.SetBounds(12, 12, 300, 28);
            m_TransceiversCombo.SelectedIndexChanged += TransceiversCombo_SelectedIndexChanged;

            m_BaudCombo.SetBounds(320, 12, 108, 28);
            m_BaudCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (int nBaud in s_BaudRates)
            {
                m_BaudCombo.Items.Add(nBaud);
            }
            m_BaudCombo.SelectedIndex = s_BaudRates.Length - 1;

            m_OpenFileButton.SetBounds(12, 50, 100, 30);
            m_OpenFileButton.Text = "File...";
            m_OpenFileButton.Enabled = false;
            m_OpenFileButton.Click += OpenFileButton_Click;
            m_FileLabel.SetBounds(120, 56, 308, 24);

            m_StartButton.SetBounds(12, 90, 100, 30);
            m_StartButton.Text = "Start";
            m_StartButton.Enabled = false;
            m_StartButton.Click += StartButton_Click;

            m_Progress.SetBounds(12, 130, 416, 24);
            m_ActionLabel.SetBounds(12, 160, 416, 24);

            Controls.AddRange(new Control[] { m_TransceiversCombo, m_BaudCombo, m_OpenFileButton, m_FileLabel, m_StartButton, m_Progress, m_ActionLabel });
        }

        public void Subscribe(IReferenceFrameManager RFM, IDeviceProvider DP, Ixmebex.UI.IUserTransactionLog log)
        {
            m_DeviceProvider = DP;
            m_UserTransactionLog = log;
            m_TransceiversCombo.Subscribe(RFM);
        }

        public override void UnSubscribe()
        {
            m_TransceiversCombo.UnSubscribe();
            ReleaseTransceiver();
        }

        protected override void CloseButtonClicked()
        {
            if (!m_bIsRunning)
            {
                base.CloseButtonClicked();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (m_bIsRunning && m_ITransceiver != null)
            {
                try
                {
                    m_ITransceiver.FirmwareDownloadAbort();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            base.OnFormClosing(e);
        }

        private void ReleaseTransceiver()
        {
            if (m_ITransceiver != null)
            {
                m_ITransceiver.UnSubscribeTo_FirmwareDownloadUpdates(ReceiveDownloadUpdates);
                m_ITransceiver = null;
            }
        }

        private void TransceiversCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ReleaseTransceiver();
                m_OpenFileButton.Enabled = false;
                m_StartButton.Enabled = false;
                IDeviceReferenceFrame item = m_TransceiversCombo.SelectedItem;
                if (item != null && m_DeviceProvider != null)
                {
                    m_ITransceiver = m_DeviceProvider.GetDevice(item.GetUID() as DeviceUID) as ITransceiver;
                    if (m_ITransceiver != null)
                    {
                        m_ITransceiver.SubscribeTo_FirmwareDownloadUpdates(ReceiveDownloadUpdates);
                        m_OpenFileButton.Enabled = true;
                        m_StartButton.Enabled = m_sFileName != null;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void OpenFileButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_sFileName = dialog.FileName;
                    m_FileLabel.Text = m_sFileName;
                    m_StartButton.Enabled = m_ITransceiver != null;
                }
            }
        }

        private void StartButton_Click(object sender, EventArgs e)
        {
            SetRunning(true);
            m_Progress.Percent = 0;
            try
            {
                m_ITransceiver.FirmwareDownload(m_sFileName, (int)m_BaudCombo.SelectedItem);
                m_UserTransactionLog?.LogUserTransaction("Firmware Download for Transceiver", m_TransceiversCombo.SelectedItem.ToString(), m_sFileName);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                SetRunning(false);
            }
        }

        private void SetRunning(bool bRunning)
        {
            m_bIsRunning = bRunning;
            m_TransceiversCombo.Enabled = !bRunning;
            m_BaudCombo.Enabled = !bRunning;
            m_OpenFileButton.Enabled = !bRunning;
            m_StartButton.Enabled = !bRunning;
            m_CloseButton.Enabled = !bRunning;
        }

        public void ReceiveDownloadUpdates(object sender, IList<EventArgs> eaList)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReceiveDownloadUpdates), sender, eaList);
                return;
            }

            foreach (EventArgs ea in eaList)
            {
                FirmwareDownloadStateEventArgs e = ea as FirmwareDownloadStateEventArgs;
                if (e == null)
                {
                    continue;
                }
                if (e.Complete)
                {
                    SetRunning(false);
                }
                else
                {
                    m_Progress.Percent = e.PercentComplete;
                    m_ActionLabel.Text = e.CurrentAction;
                }
            }
        }
    }
}
