/*
 * Beacon sensor monitoring settings dialog, opened modally from the monitoring window. It shows
 * the telemetry beacon table (which beacons are monitored and their calibrated values) above the
 * four alarm thresholds the reference frame manager checks each beacon against: the allowed
 * differences from the calibrated depth, tilt, temperature and sound speed, each with its enable
 * box. OK refuses while the UI is locked, lets the table apply its rows, then writes and logs only
 * the thresholds the operator changed, and drops from the scheduler's pending tasks every beacon
 * that is no longer monitored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Scheduler;
using Ixmebex.SystemManager;
using Ixmebex.UI;

namespace Ixmebex.UIControls
{
    public class BSMConfigForm : BaseForm
    {
        private const string c_sLogCommand = "BeaconSensorMonitoring";

        private IReferenceFrameManager m_ReferenceFrameManager;
        private IUserTransactionLog m_UserTransactionLog;
        private IScheduler m_Scheduler;

        private BSMBeaconConfigTable m_BeaconTable;
        private NumericBox m_DeltaDepthNumericBox;
        private NumericBox m_DeltaAngleNumericBox;
        private NumericBox m_DeltaTemperatureNumericBox;
        private NumericBox m_DeltaSoundSpeedNumericBox;
        private StandardCheckBox m_DeltaDepthCheckBox;
        private StandardCheckBox m_DeltaAngleCheckBox;
        private StandardCheckBox m_DeltaTemperatureCheckBox;
        private StandardCheckBox m_DeltaSoundSpeedCheckBox;
        private StandardButton m_OKButton;
        private StandardButton m_CancelButton;

        public BSMConfigForm()
        {
            InitializeComponent();

            m_OKButton.Image = ImageProvider.GetTickImage();
            m_CancelButton.Image = ImageProvider.GetCancelImage();

            SettingDayTimeColorsChanged();

            m_eAutoCloseCondition = AutoCloseWindowCondition.Locked;
        }

        public void Subscribe(UISubscriptionHub uiHub, IReferenceFrameManager iRFM, IDeviceProvider iDP, IUserTransactionLog log, IScheduler iScheduler)
        {
            m_ReferenceFrameManager = iRFM;
            m_UserTransactionLog = log;
            m_Scheduler = iScheduler;

            m_BeaconTable.Subscribe(uiHub, iRFM, iDP, log);

            m_DeltaDepthNumericBox.Value = m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaDepth();
            m_DeltaAngleNumericBox.Value = m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaAngle();
            m_DeltaTemperatureNumericBox.Value = m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaTemperature();
            m_DeltaSoundSpeedNumericBox.Value = m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaSoundSpeed();
            m_DeltaDepthCheckBox.Checked = m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaDepthEnabled();
            m_DeltaAngleCheckBox.Checked = m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaAngleEnabled();
            m_DeltaTemperatureCheckBox.Checked = m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaTemperatureEnabled();
            m_DeltaSoundSpeedCheckBox.Checked = m_ReferenceFrameManager.GetBeaconSensorMonitoringDeltaSoundSpeedEnabled();
            Helpers.ClearUserModified(Controls);
        }

        public override void UnSubscribe()
        {
            m_BeaconTable.UnSubscribe();
            base.UnSubscribe();
        }

        /// <summary>
        /// The table applies first; if it refuses, nothing else is written and the dialog stays
        /// open.
        /// </summary>
        private bool ApplyChanges()
        {
            if (!m_BeaconTable.ApplyChanges(false))
            {
                return false;
            }

            if (m_DeltaDepthNumericBox.UserModified)
            {
                m_ReferenceFrameManager.SetBeaconSensorMonitoringDeltaDepth(m_DeltaDepthNumericBox.Value);
                m_UserTransactionLog.LogUserTransaction(c_sLogCommand, "DeltaDepth", m_DeltaDepthNumericBox.Value.ToString());
            }
            if (m_DeltaAngleNumericBox.UserModified)
            {
                m_ReferenceFrameManager.SetBeaconSensorMonitoringDeltaAngle(m_DeltaAngleNumericBox.Value);
                m_UserTransactionLog.LogUserTransaction(c_sLogCommand, "DeltaAngle", m_DeltaAngleNumericBox.Value.ToString());
            }
            if (m_DeltaTemperatureNumericBox.UserModified)
            {
                m_ReferenceFrameManager.SetBeaconSensorMonitoringDeltaTemperature(m_DeltaTemperatureNumericBox.Value);
                m_UserTransactionLog.LogUserTransaction(c_sLogCommand, "DeltaTemperature", m_DeltaTemperatureNumericBox.Value.ToString());
            }
            if (m_DeltaSoundSpeedNumericBox.UserModified)
            {
                m_ReferenceFrameManager.SetBeaconSensorMonitoringDeltaSoundSpeed(m_DeltaSoundSpeedNumericBox.Value);
                m_UserTransactionLog.LogUserTransaction(c_sLogCommand, "DeltaSoundSpeed", m_DeltaSoundSpeedNumericBox.Value.ToString());
            }
            if (m_DeltaDepthCheckBox.UserModified)
            {
                m_ReferenceFrameManager.SetBeaconSensorMonitoringDeltaDepthEnabled(m_DeltaDepthCheckBox.Checked);
                m_UserTransactionLog.LogUserTransaction(c_sLogCommand, "DeltaDepthEnabled", m_DeltaDepthCheckBox.Checked.ToString());
            }
            if (m_DeltaAngleCheckBox.UserModified)
            {
                m_ReferenceFrameManager.SetBeaconSensorMonitoringDeltaAngleEnabled(m_DeltaAngleCheckBox.Checked);
                m_UserTransactionLog.LogUserTransaction(c_sLogCommand, "DeltaAngleEnabled", m_DeltaAngleCheckBox.Checked.ToString());
            }
            if (m_DeltaTemperatureCheckBox.UserModified)
            {
                m_ReferenceFrameManager.SetBeaconSensorMonitoringDeltaTemperatureEnabled(m_DeltaTemperatureCheckBox.Checked);
                m_UserTransactionLog.LogUserTransaction(c_sLogCommand, "DeltaTemperatureEnabled", m_DeltaTemperatureCheckBox.Checked.ToString());
            }
            if (m_DeltaSoundSpeedCheckBox.UserModified)
            {
                m_ReferenceFrameManager.SetBeaconSensorMonitoringDeltaSoundSpeedEnabled(m_DeltaSoundSpeedCheckBox.Checked);
                m_UserTransactionLog.LogUserTransaction(c_sLogCommand, "DeltaSoundSpeedEnabled", m_DeltaSoundSpeedCheckBox.Checked.ToString());
            }

            IMeasurementRPS iMRPS = m_Scheduler.GetIFMeasurement().GetIFMeasurementRPS();
            foreach (IReferenceFrame rf in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false))
            {
                IDeviceReferenceFrame drf = rf as IDeviceReferenceFrame;
                if (drf != null && drf.GetRiserProfilingNodeType() == RiserProfilingNodeType.None)
                {
                    iMRPS.RemoveBeaconTask(drf.GetUID());
                }
            }

            Helpers.ClearUserModified(Controls);
            return true;
        }

        private void m_OKButton_Click(object sender, EventArgs e)
        {
            if (UILockState.IsUILocked())
            {
                MessageForm.ShowDialog(UILockState.GetLockMessage(), MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                return;
            }

            try
            {
                if (ApplyChanges())
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void UILockChange(UiLockReason reason, string sMsg)
        {
            if (reason != UiLockReason.Unlocked)
            {
                m_UserTransactionLog.LogUserTransaction(c_sLogCommand, "Closed following switch to Locked state");
            }
            base.UILockChange(reason, sMsg);
        }

        /// <summary>
        /// Adds one threshold row: its name, the value box with its unit, and the alarm box.
        /// </summary>
        private void AddThresholdRow(TableLayoutPanel panel, int row, string sName, string sUnit, uint nDecimals, out NumericBox box, out StandardCheckBox check)
        {
            panel.Controls.Add(new StandardLabel { Text = sName, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            box = new NumericBox { DecimalPlaces = nDecimals, MinValue = 0, MaxValue = 10000, AllowNegative = false, Width = 80, HighlightOnUserModify = true };
            panel.Controls.Add(box, 1, row);
            panel.Controls.Add(new StandardLabel { Text = sUnit, AutoSize = true, Anchor = AnchorStyles.Left }, 2, row);
            check = new StandardCheckBox { Text = "Alarm", AutoSize = true, HighlightOnUserModify = true };
            panel.Controls.Add(check, 3, row);
        }

        private void InitializeComponent()
        {
            m_BeaconTable = new BSMBeaconConfigTable();
            m_OKButton = new StandardButton();
            m_CancelButton = new StandardButton();
            StandardGroupBox thresholdsGroupBox = new StandardGroupBox();
            TableLayoutPanel thresholdsPanel = new TableLayoutPanel();
            SuspendLayout();

            m_BeaconTable.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_BeaconTable.Location = new Point(8, 8);
            m_BeaconTable.Size = new Size(1069, 395);

            thresholdsPanel.ColumnCount = 4;
            thresholdsPanel.RowCount = 4;
            thresholdsPanel.Dock = DockStyle.Fill;
            AddThresholdRow(thresholdsPanel, 0, "Depth difference", "m", 1, out m_DeltaDepthNumericBox, out m_DeltaDepthCheckBox);
            AddThresholdRow(thresholdsPanel, 1, "Tilt difference", "°", 2, out m_DeltaAngleNumericBox, out m_DeltaAngleCheckBox);
            AddThresholdRow(thresholdsPanel, 2, "Temperature difference", "°C", 1, out m_DeltaTemperatureNumericBox, out m_DeltaTemperatureCheckBox);
            AddThresholdRow(thresholdsPanel, 3, "Sound speed difference", "m/s", 1, out m_DeltaSoundSpeedNumericBox, out m_DeltaSoundSpeedCheckBox);

            thresholdsGroupBox.Text = "Alarm Thresholds";
            thresholdsGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            thresholdsGroupBox.Location = new Point(8, 411);
            thresholdsGroupBox.Size = new Size(420, 140);
            thresholdsGroupBox.Controls.Add(thresholdsPanel);

            m_OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_OKButton.Label = "OK";
            m_OKButton.Location = new Point(913, 491);
            m_OKButton.Size = new Size(80, 60);
            m_OKButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            m_OKButton.Click += new StandardButton.StandardButtonDelegate(m_OKButton_Click);

            m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_CancelButton.Label = "Cancel";
            m_CancelButton.Location = new Point(997, 491);
            m_CancelButton.Size = new Size(80, 60);
            m_CancelButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            m_CancelButton.Click += new StandardButton.StandardButtonDelegate(m_CancelButton_Click);

            ClientSize = new Size(1085, 559);
            Controls.Add(m_BeaconTable);
            Controls.Add(thresholdsGroupBox);
            Controls.Add(m_OKButton);
            Controls.Add(m_CancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Beacon Sensor Monitoring Configuration";
            ResumeLayout(false);
        }
    }
}
