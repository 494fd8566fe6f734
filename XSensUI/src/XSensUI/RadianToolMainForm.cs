/*
 * Connects to the sensor through one shared MTComms object and moves it between configuration mode
 * and measurement mode to read or write its settings. Replies are decoded elsewhere and come back
 * through static actions on XSensConfigMsgDecoder and AsciiTelegramDecoder. These may fire off the
 * UI thread, so most handlers re-post themselves with BeginInvoke. Each device command sequence
 * runs config mode first, then its requests or changes, then measurement mode. The Apply button
 * stays enabled only while the report selector or one of the two combos holds a user change the
 * device has not yet acknowledged. Load restores the saved job and connects; closing unsubscribes,
 * uninitialises and saves the job.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using XSensMTComms;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;
using Keyboard = System.Windows.Input.Keyboard;

namespace XSensUI
{
    public partial class RadianToolMainForm : Ixmebex.UIControls.BaseForm
    {
        /// <summary>
        /// Created once in the constructor and shared with the restore-communications and
        /// field-mapper dialogs. Its connection settings are read by LoadJob and written by
        /// SaveJob.
        /// </summary>
        MTComms m_MTComms;
        /// <summary>
        /// The firmware version and device ID are cached so the version label can be rebuilt
        /// whenever either one changes. Both start as UNKNOWN and are reset to it when new
        /// connection settings are accepted.
        /// </summary>
        private string m_sFirmwareVersion = UNKNOWN;
        private string m_sDeviceID = UNKNOWN;
        private const string UNKNOWN = "Unknown";
        /// <summary>
        /// Holds the most recently opened mapper dialog so that device-ID replies can be forwarded
        /// to it. It is null until the mapper button has been pressed, and it is kept after the
        /// dialog closes.
        /// </summary>
        private MagFieldMapperForm m_MFMForm;

        public RadianToolMainForm()
        {
            // The whole setup is in one try block. An exception is logged and the form is still
            // built, but any subscriptions or combo items after the failing step are missing.
            try
            {
                InitializeComponent();

                // A selection change in either WPF combo only re-evaluates whether Apply should be
                // enabled.
                m_OutputRateComboBox.SelectionChangedEvent += M_OutputRateComboBox_SelectionChangedEvent;
                m_MTBaudRateComboBox.SelectionChangedEvent += M_MTBaudRateComboBox_SelectionChangedEvent;

                m_MTComms = new MTComms();
                Ixmebex.UIControls.Properties.Settings.Default.ColourScheme = Ixmebex.UIControls.Settings.ColorScheme.ControlRoom;
                // The selector reports changes through this assigned action rather than an event,
                // so only one handler can be attached.
                m_ReportsSelectorControl.TelegramSelectionChangedAction = TelegramSelectionChangedEvent;
                // The decoder actions are static, so every handler added here keeps this form
                // reachable until it is removed. The list in RadianToolMainForm_FormClosing must
                // mirror this one. DeviceIDAction gets two handlers: one for the status label and
                // one that forwards to the mapper dialog.
                XSensConfigMsgDecoder.UpdateOutputRateAction += UpdateOutputRateEditField;
                XSensConfigMsgDecoder.FirmWareVersionAction += UpdateFirmwareVersionTextBox;
                XSensConfigMsgDecoder.DeviceIDAction += UpdateDeviceIDTextBox;
                XSensConfigMsgDecoder.DeviceIDAction += UpdateDeviceID;
                XSensConfigMsgDecoder.AckSkipFactorAction += AckSkipFactorEditField;
                XSensConfigMsgDecoder.AckSetReportsTypeAction += AcknowledgeReportsTypeChange;
                XSensConfigMsgDecoder.UpdateReportsTypeAction += UpdateReportsType;
                XSensConfigMsgDecoder.UpdateMT300BaudRateAction += UpdateMT3000baudRate;
                XSensConfigMsgDecoder.AckUpdateMT3000BaudRateAction += AckMT3000BaudRateChange;
                // Three sources feed the same measurement list: decoded ASCII telegrams,
                // calibration data and orientation data.
                AsciiTelegramDecoder.ActionDecodedAsciiTelegramData += UpdateMeasurementsListBox;
                XSensConfigMsgDecoder.ReceivingCalibrationData += UpdateMeasurementsListBox;
                XSensConfigMsgDecoder.ReceivingOrientationData += UpdateMeasurementsListBox;

                GetAvailablePorts();

                // The baud-rate items go back to the device through an (int) unbox in
                // m_ApplySettingsBtn_Click. The selected item must therefore be a boxed int, as
                // the 115200 selection here is.
                object[] aObjImuCHODevice = GetBaudRates();
                m_MTBaudRateComboBox.AddRange(aObjImuCHODevice);
                m_MTBaudRateComboBox.SelectedItem = 115200;

                // The rates are added as ushort because m_ApplySettingsBtn_Click unboxes
                // SelectedItem with (ushort) and UpdateOutputRateEditField assigns a ushort. An
                // int item would make that unbox throw InvalidCastException.
                m_OutputRateComboBox.Add((ushort)1);
                m_OutputRateComboBox.Add((ushort)5);
                m_OutputRateComboBox.Add((ushort)10);
                m_OutputRateComboBox.Add((ushort)20);
                m_OutputRateComboBox.Add((ushort)50);
                m_OutputRateComboBox.Add((ushort)100);

                // The cast matters for matching: a boxed ushort 5 does not equal a boxed int 5, so
                // selecting an int 5 would not match the item added above. This 5 Hz default holds
                // until the device reports its own rate.
                var nDefaultSelectedTelegramRate = (ushort)5;
                m_OutputRateComboBox.SelectedItem = nDefaultSelectedTelegramRate;
                Ixmebex.Helpers.WindowsEvent.Initialise("Radian2Tool");
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The null-conditional call makes this a no-op until the mapper dialog has been opened at
        /// least once.
        /// </summary>
        private void UpdateDeviceID(string sDeviceID)
        {
            m_MFMForm?.SetDeviceID(sDeviceID);
        }

        /// <summary>
        /// The base class applies the new colour scheme to the standard controls, but the reports
        /// selector needs its colours reset explicitly.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            m_ReportsSelectorControl.SetDefaultColors();
        }


        /// <summary>
        /// Returns null when m_MTComms is null or the query throws, so callers must tolerate a null
        /// list.
        /// </summary>
        private List<string> GetAvailablePorts()
        {
            List<string> aSerialPorts = null;
            try
            {
                if (m_MTComms != null)
                {
                    aSerialPorts = m_MTComms.GetAvailablePorts();
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
            return aSerialPorts;
        }

        /// <summary>
        /// Returns null under the same conditions as GetAvailablePorts.
        /// </summary>
        private object[] GetBaudRates()
        {
            object[] aBaudRates = null;
            try
            {
                if (m_MTComms != null)
                {
                    aBaudRates = m_MTComms.GetBaudRates();
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
            return aBaudRates;
        }

        /// <summary>
        /// Each of these delegate types lets its matching method re-post itself onto the UI thread
        /// with BeginInvoke.
        /// </summary>
        private delegate void UpdateOutputRateEditFieldDelegate(ushort nData);

        /// <summary>
        /// Runs when the device reports its output rate. Off the UI thread it queues itself with
        /// BeginInvoke and returns at once, so the decoder never waits for the UI. The value must
        /// be a ushort to match an item.
        /// </summary>
        private void UpdateOutputRateEditField(ushort nValue)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateOutputRateEditFieldDelegate(UpdateOutputRateEditField), new object[] { nValue });
                return;
            }
            try
            {
                m_OutputRateComboBox.SelectedItem = nValue;
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private delegate void AckEditFieldDelegate();

        /// <summary>
        /// The device acknowledged an output-rate change, so the combo's UserModified flag is
        /// cleared and the rate no longer counts as pending for Apply.
        /// </summary>
        private void AckSkipFactorEditField()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new AckEditFieldDelegate(AckSkipFactorEditField), new object[] { });
                return;
            }
            try
            {
                m_OutputRateComboBox.UserModified = false;
                UpdateApplyButtonState();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private delegate void UpdateMT3000baudRateDelegate(int nBaudRate);

        /// <summary>
        /// Selects the baud rate the device reported, then re-evaluates Apply because the combo's
        /// pending state may have changed.
        /// </summary>
        private void UpdateMT3000baudRate(int nBaudRate)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateMT3000baudRateDelegate(UpdateMT3000baudRate), new object[] { nBaudRate });
                return;
            }
            try
            {
                m_MTBaudRateComboBox.SelectedItem = nBaudRate;
                UpdateApplyButtonState();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private delegate void AckMT3000BaudRateChangeDelegate();

        /// <summary>
        /// Clears the baud combo's pending flag once the device acknowledges the new rate.
        /// </summary>
        private void AckMT3000BaudRateChange()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new AckMT3000BaudRateChangeDelegate(AckMT3000BaudRateChange), new object[] { });
                return;
            }
            try
            {
                m_MTBaudRateComboBox.UserModified = false;
                UpdateApplyButtonState();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private delegate void UpdateCommsListBoxDelegate(string sData);

        /// <summary>
        /// The newest entry goes to index 0, so the oldest sits at the bottom. With 200 entries,
        /// inserting one makes 201, and index 200 (the oldest) is removed, keeping the list at 200.
        /// </summary>
        private void UpdateMeasurementsListBox(string sData)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateCommsListBoxDelegate(UpdateMeasurementsListBox), new object[] { sData });
                return;
            }
            try
            {
                m_MeasurementsListBox.Items.Insert(0, sData);
                // Can't handle all the data we're receiving, 
                // if we don't restrict it to 200.
                int nItemCount = m_MeasurementsListBox.Items.Count;
                if (nItemCount > 200)
                {
                    m_MeasurementsListBox.Items.RemoveAt(nItemCount - 1);
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The command sequences below call this on the UI thread, so those entries appear in call
        /// order. Calls from other threads are queued and may interleave with them.
        /// </summary>
        private void UpdateStatusMsgListBox(string sData)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateCommsListBoxDelegate(UpdateStatusMsgListBox), new object[] { sData });
                return;
            }
            try
            {
                m_StatusListBox.Items.Insert(0, sData);
                // Can't handle all the data we're receiving, 
                // if we don't restrict it to 200.
                int nItemCount = m_StatusListBox.Items.Count;
                if (nItemCount > 200)
                {
                    m_StatusListBox.Items.RemoveAt(nItemCount - 1);
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Settings are read only if the device confirms configuration mode. Otherwise nothing more
        /// is sent.
        /// </summary>
        private void m_GetSettingsButton_Click(object sender, EventArgs e)
        {
            try
            {
                bool bModeWasSelected = GoToConfigMode();
                if (bModeWasSelected)
                {
                    GetSettingsAndGoToMeasurementsMode();
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Each request is sent only if the previous one succeeded, but its reply text is shown
        /// either way so the user sees where the chain stopped. GoToMeasurementMode runs even after
        /// a failure, so the device is returned to measurement mode. The replies are also decoded
        /// and reach the UI fields through the decoder actions.
        /// </summary>
        private void GetSettingsAndGoToMeasurementsMode()
        {
            try
            {
                string sResult = string.Empty;
                UpdateStatusMsgListBox("Requesting device Serial Number");
                // sResult is passed by ref and overwritten by every request, so each status line
                // shows only the latest reply.
                bool bOk = m_MTComms.ReqDID(out sResult);
                UpdateStatusMsgListBox(sResult);
                if (bOk)
                {
                    UpdateStatusMsgListBox("Requesting device Product Code");
                    bOk = m_MTComms.ReqProductCode(out sResult);
                    UpdateStatusMsgListBox(sResult);
                }
                if (bOk)
                {
                    UpdateStatusMsgListBox("Setting LatLong");
                    bOk = m_MTComms.ReqLatLong(out sResult);
                    UpdateStatusMsgListBox(sResult);
                }
                if (bOk)
                {
                    UpdateStatusMsgListBox("Requesting device FW Version");
                    bOk = m_MTComms.ReqFWRev(out sResult);
                    UpdateStatusMsgListBox(sResult);
                }
                if (bOk)
                {
                    UpdateStatusMsgListBox("Requesting device Report Type");
                    bOk = m_MTComms.ReqReportTypeAndFrequency(out sResult);
                    UpdateStatusMsgListBox(sResult);
                }
                if (bOk)
                {
                    UpdateStatusMsgListBox("Requesting device Baud Rate");
                    int nBaudRate = -1;
                    // The success of the baud-rate request is not checked, since it is the last
                    // request before measurement mode.
                    m_MTComms.GetXSensBaudRate(out nBaudRate, out sResult);
                    UpdateStatusMsgListBox(sResult);
                }
                GoToMeasurementMode();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Order: configuration mode, factory restore, report type and 10 Hz rate, baud setting,
        /// then a full read-back that ends in measurement mode, and finally a device reset. Nothing
        /// is sent when configuration mode is refused.
        /// </summary>
        private void RestoreDefaultSettings()
        {
            try
            {
                var bModeWasSelected = GoToConfigMode();
                if (bModeWasSelected)
                {
                    UpdateStatusMsgListBox("Settings device To factory default settings");
                    string sResult = string.Empty;
                    m_MTComms.RestoreFactorySettings(out sResult);
                    UpdateStatusMsgListBox(sResult);

                    // These two status lines describe the call on the next line before it is made.
                    UpdateStatusMsgListBox("Setting device telegram type to PRDID");
                    UpdateStatusMsgListBox("Settings device Output rate to 10Hz");

                    // The first argument uses the same uint selection format as
                    // ReportsSelectorControl.Selection, and 10 is the rate in Hz named in the
                    // status text above.
                    m_MTComms.SetReportsOutputTypeAndFrequency(16u, 10, out sResult);
                    UpdateStatusMsgListBox(sResult);

                    m_MTComms.SetDeviceBaudRate(0, out sResult);
                    UpdateStatusMsgListBox(sResult);

                    GetSettingsAndGoToMeasurementsMode();
                    // The reset is the final step, after the read-back, and its result string is
                    // not added to the status list.
                    m_MTComms.ResetDevice(out sResult);
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The reply text is appended whether or not the mode change succeeded, and exceptions are
        /// only logged.
        /// </summary>
        private void GoToMeasurementMode()
        {
            try
            {
                UpdateStatusMsgListBox("Setting device to measurements mode");
                string sResult = string.Empty;
                m_MTComms.GoToMeasurementMode(out sResult);
                UpdateStatusMsgListBox(sResult);
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Returns false when the device refuses or an exception occurs. Callers use this to skip
        /// the steps that need configuration mode.
        /// </summary>
        private bool GoToConfigMode()
        {
            bool bRes = false;
            try
            {
                UpdateStatusMsgListBox("Setting device to configuration mode");
                string sResult = string.Empty;
                bRes = m_MTComms.GoToConfigMode(out sResult);
                UpdateStatusMsgListBox(sResult);
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
            return bRes;
        }

        /// <summary>
        /// Sends the selection and rate together. A nonzero selection also sends
        /// SetDeviceBaudRate(0) and a reset; for example, selectedTypes = 0 sends only the first
        /// command.
        /// </summary>
        private void SetReportsOutputTypeAndFrequency(uint selectedTypes, ushort frequencyHz)
        {
            try
            {
                UpdateStatusMsgListBox("Settings device telegram types");
                string sResult;
                m_MTComms.SetReportsOutputTypeAndFrequency(selectedTypes, frequencyHz, out sResult);
                UpdateStatusMsgListBox(sResult);

                if (selectedTypes > 0)
                {
                    m_MTComms.SetDeviceBaudRate(0, out sResult);
                    UpdateStatusMsgListBox(sResult);

                    m_MTComms.ResetDevice(out sResult);
                    UpdateStatusMsgListBox(sResult);
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }


        private delegate void UpdateApplyButtonStateDelegate();

        /// <summary>
        /// Called from decoder threads as well as UI events, so it marshals itself. Apply is
        /// enabled if any of the three sources holds an unacknowledged user change.
        /// </summary>
        private void UpdateApplyButtonState()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateApplyButtonStateDelegate(UpdateApplyButtonState), new object[] { });
                return;
            }
            try
            {
                m_ApplySettingsBtn.Enabled = m_ReportsSelectorControl.IsTelegramSelectionModified() ||
                  m_OutputRateComboBox.UserModified ||
                  m_MTBaudRateComboBox.UserModified;
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The bIsChanged argument is ignored; the state is recomputed from all three sources
        /// instead.
        /// </summary>
        private void TelegramSelectionChangedEvent(bool bIsChanged)
        {
            UpdateApplyButtonState();
        }

        /// <summary>
        /// Does nothing when no change is pending. Otherwise it applies report and rate changes
        /// first, then the baud rate. The UserModified flags are not cleared here; they clear only
        /// when the device's acknowledgements arrive.
        /// </summary>
        private void m_ApplySettingsBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_ReportsSelectorControl.IsTelegramSelectionModified() ||
                  m_MTBaudRateComboBox.UserModified ||
                  m_OutputRateComboBox.UserModified)
                {
                    if (!GoToConfigMode())
                    {
                        return;
                    }
                    if (m_ReportsSelectorControl.IsTelegramSelectionModified() ||
                      m_OutputRateComboBox.UserModified)
                    {
                        uint nSelectedTypes = m_ReportsSelectorControl.Selection;
                        // If SelectedItem is null or not a boxed ushort, this throws. The catch
                        // below logs it, and the remaining steps are skipped.
                        ushort nFrequencyHz = (ushort)m_OutputRateComboBox.SelectedItem;
                        SetReportsOutputTypeAndFrequency(nSelectedTypes, nFrequencyHz);
                    }
                    if (m_MTBaudRateComboBox.UserModified)
                    {
                        int nBaudRate = (int)m_MTBaudRateComboBox.SelectedItem;
                        SetDeviceBaudRate(nBaudRate);
                    }
                    // After a baud change, measurement mode is not requested here, because
                    // SetDeviceBaudRate has already reset the device and reopened the link, or
                    // requested measurement mode itself when the change or reset failed.
                    if (!m_MTBaudRateComboBox.UserModified)
                    {
                        GoToMeasurementMode();
                    }
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Each step runs only after the previous one succeeds, and a failing step's reply text is
        /// not shown. On a serial link the local port is reopened at the new rate so it matches the
        /// device after the reset. On an ethernet link no reconnect happens, and the baud combo is
        /// disabled in that mode.
        /// </summary>
        private void SetDeviceBaudRate(int nBaudRate)
        {
            try
            {
                UpdateStatusMsgListBox("Setting device baud rate");
                string sResult = string.Empty;
                bool bOk = m_MTComms.SetDeviceBaudRate(nBaudRate, out sResult);
                if (bOk)
                {
                    UpdateStatusMsgListBox(sResult);
                    UpdateStatusMsgListBox("Resetting device following baud rate change");
                    bOk = m_MTComms.ResetDevice(out sResult);
                    if (bOk)
                    {
                        UpdateStatusMsgListBox(sResult);
                        if (!m_MTComms.UsingEthernetConnection)
                        {
                            m_MTComms.ConnectToSerial(m_MTComms.SerialPortName, nBaudRate);
                        }
                    }
                }
                if (!bOk)
                {
                    GoToMeasurementMode();
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Lets the selector adopt its current selection as the device's confirmed selection, then
        /// re-evaluates Apply.
        /// </summary>
        private void AcknowledgeReportsTypeChange()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new AckEditFieldDelegate(AcknowledgeReportsTypeChange), new object[] { });
                return;
            }
            try
            {
                m_ReportsSelectorControl.AcknowledgeReportUpdate();
                UpdateApplyButtonState();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private delegate void UpdateReportsTypeDelegate(uint selectedTypes);

        /// <summary>
        /// Shows the report types the device reported as the selector's current selection.
        /// </summary>
        private void UpdateReportsType(uint selectedTypes)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateReportsTypeDelegate(UpdateReportsType), new object[] { selectedTypes });
                return;
            }
            try
            {
                m_ReportsSelectorControl.Selection = selectedTypes;
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private void M_OutputRateComboBox_SelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                UpdateApplyButtonState();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private void M_MTBaudRateComboBox_SelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                UpdateApplyButtonState();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The modal dialog shares m_MTComms. Its handlers are attached to the static decoder
        /// actions only while it is open and are detached after ShowDialog returns, so the closed
        /// dialog stops receiving replies. The device is then put back into measurement mode.
        /// </summary>
        private void m_RestoreCommunicationsBtn_Click(object sender, EventArgs e)
        {
            try
            {
                RestoreCommunicationForm aForm = new RestoreCommunicationForm(m_MTComms);
                XSensConfigMsgDecoder.WakeUp += aForm.WakeUpReceived;
                XSensConfigMsgDecoder.FirmWareVersionAction += aForm.UpdateFirmwareVersionTextBox;
                XSensConfigMsgDecoder.DeviceIDAction += aForm.UpdateDeviceIDTextBox;
                XSensConfigMsgDecoder.DeviceIDAction += UpdateDeviceID;
                aForm.ShowDialog();
                XSensConfigMsgDecoder.FirmWareVersionAction -= aForm.UpdateFirmwareVersionTextBox;
                XSensConfigMsgDecoder.DeviceIDAction -= aForm.UpdateDeviceIDTextBox;
                XSensConfigMsgDecoder.DeviceIDAction -= UpdateDeviceID;
                XSensConfigMsgDecoder.WakeUp -= aForm.WakeUpReceived;
                aForm.Dispose();
                GoToMeasurementMode();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The reference is stored before the dialog opens so UpdateDeviceID can forward device IDs
        /// to it while it is shown.
        /// </summary>
        private void m_MFMbtn_Click(object sender, EventArgs e)
        {
            try
            {
                m_MFMForm = new MagFieldMapperForm(m_MTComms);
                m_MFMForm.ShowDialog();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Only an explicit Yes starts the restore sequence; any other answer leaves the device
        /// untouched.
        /// </summary>
        private void m_RestoreFactorySettings_Click(object sender, EventArgs e)
        {
            try
            {
                var opt = Ixmebex.UIControls.MessageForm.ShowDialog("This will revert the device to its default settings. Do you wish to continue?", MessageBoxButtons.YesNo);
                if (opt == DialogResult.Yes)
                {
                    RestoreDefaultSettings();
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The link type comes from UsingEthernetConnection. On success the status reads, for
        /// example, "Comms: COM3, 115200". On failure the same text is shown in a modal message and
        /// returned. A malformed address string makes IPAddress.Parse throw before any connect
        /// attempt; that is caught, and the method returns false with an empty status.
        /// </summary>
        private bool Connect(out string sConnectionStatus)
        {
            sConnectionStatus = string.Empty;
            bool bConnectionOk = false;
            try
            {
                bool bUsingEthernetConnection = m_MTComms.UsingEthernetConnection;
                if (bUsingEthernetConnection)
                {
                    string sIpAddrStr = m_MTComms.IPAddressString;
                    int nPort = m_MTComms.EthernetPort;
                    IPAddress aIpAddr = IPAddress.Parse(sIpAddrStr);
                    bConnectionOk = m_MTComms.ConnectToEthernet(sIpAddrStr, nPort);
                    if (bConnectionOk)
                    {
                        sConnectionStatus = "Comms: " + sIpAddrStr + ", " + nPort;
                    }
                    else
                    {
                        sConnectionStatus = string.Format("Failed to connect to: {0}, {1}.", aIpAddr, nPort);
                        Ixmebex.UIControls.MessageForm.ShowDialog(sConnectionStatus);
                    }
                }
                else
                {
                    bConnectionOk = m_MTComms.ConnectToSerial(m_MTComms.SerialPortName, m_MTComms.BaudRate);
                    if (bConnectionOk)
                    {
                        sConnectionStatus = "Comms: " + m_MTComms.SerialPortName + ", " + m_MTComms.BaudRate;
                    }
                    else
                    {
                        sConnectionStatus = string.Format("Failed to connect to: {0}, {1}.", m_MTComms.SerialPortName, m_MTComms.BaudRate);
                        Ixmebex.UIControls.MessageForm.ShowDialog(sConnectionStatus);
                    }
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
            return bConnectionOk;
        }

        /// <summary>
        /// The dialog is seeded with the current settings, and nothing changes unless it returns
        /// OK. On OK, the cached version info is reset to UNKNOWN and the old link is disconnected.
        /// Then either the ethernet or the serial settings are copied, the link is reconnected, and
        /// the same read-back sequence as Load runs.
        /// </summary>
        private void m_ConnectionSettingsBtn_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> aSerialPorts = m_MTComms.GetAvailablePorts();
                object[] aBaudRates = m_MTComms.GetBaudRates();
                string sIPAddress = m_MTComms.IPAddressString;
                int nEthernetPort = m_MTComms.EthernetPort;
                ConnectionSettings aForm = new ConnectionSettings();
                aForm.Initialise(m_MTComms.SerialPortName, m_MTComms.BaudRate, aSerialPorts, aBaudRates, sIPAddress,
                  nEthernetPort, m_MTComms.UsingEthernetConnection);
                aForm.ShowDialog();

                if (aForm.DialogResult == DialogResult.OK)
                {
                    UpdateFirmwareVersionTextBox(UNKNOWN);
                    UpdateDeviceIDTextBox(UNKNOWN);
                    m_MTComms.Disconnect();
                    if (aForm.IsEthernetSettingsSeleted())
                    {
                        m_MTComms.UsingEthernetConnection = true;
                        m_MTComms.EthernetPort = aForm.GetEthernetPort();
                        m_MTComms.IPAddressString = aForm.GetIPAddress();
                    }
                    else
                    {
                        m_MTComms.UsingEthernetConnection = false;
                        m_MTComms.SerialPortName = aForm.GetPort();
                        m_MTComms.BaudRate = aForm.GetBaudRate();
                    }

                    // The device baud rate can only be changed over a serial link, so the combo is
                    // disabled for ethernet.
                    m_MTBaudRateComboBox.IsEnabled = !m_MTComms.UsingEthernetConnection;

                    string sConnectionStatus = string.Empty;
                    bool bOk = this.Connect(out sConnectionStatus);
                    UpdateConnectionStatusText(sConnectionStatus);
                    if (bOk)
                    {
                        bool bModeWasSelected = GoToConfigMode();
                        if (bModeWasSelected)
                        {
                            GetSettingsAndGoToMeasurementsMode();
                        }
                    }
                }

                aForm.Dispose();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The label first shows the UNKNOWN placeholders. LoadJob must run before Connect because
        /// it supplies the saved link type, port and address that Connect reads.
        /// </summary>
        private void RadianToolMainForm_Load(object sender, EventArgs e)
        {
            try
            {
                UpdateDeviceVersionStatusText();
                m_MTComms.LoadJob();
                m_MTBaudRateComboBox.IsEnabled = !m_MTComms.UsingEthernetConnection;
                string sConnectionStatus = string.Empty;
                bool bOk = this.Connect(out sConnectionStatus);
                UpdateConnectionStatusText(sConnectionStatus);
                if (bOk)
                {
                    bool bModeWasSelected = GoToConfigMode();
                    if (bModeWasSelected)
                    {
                        GetSettingsAndGoToMeasurementsMode();
                    }
                }
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// Removes every handler the constructor added, so the static decoders no longer call into
        /// a disposed form. Uninitialise runs before SaveJob persists the connection settings.
        /// </summary>
        private void RadianToolMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                XSensConfigMsgDecoder.UpdateOutputRateAction -= UpdateOutputRateEditField;
                XSensConfigMsgDecoder.FirmWareVersionAction -= UpdateFirmwareVersionTextBox;
                XSensConfigMsgDecoder.DeviceIDAction -= UpdateDeviceIDTextBox;
                XSensConfigMsgDecoder.DeviceIDAction -= UpdateDeviceID;
                XSensConfigMsgDecoder.AckSkipFactorAction -= AckSkipFactorEditField;
                XSensConfigMsgDecoder.AckSetReportsTypeAction -= AcknowledgeReportsTypeChange;
                XSensConfigMsgDecoder.UpdateReportsTypeAction -= UpdateReportsType;
                XSensConfigMsgDecoder.UpdateMT300BaudRateAction -= UpdateMT3000baudRate;
                XSensConfigMsgDecoder.AckUpdateMT3000BaudRateAction -= AckMT3000BaudRateChange;
                AsciiTelegramDecoder.ActionDecodedAsciiTelegramData -= UpdateMeasurementsListBox;
                XSensConfigMsgDecoder.ReceivingCalibrationData -= UpdateMeasurementsListBox;
                XSensConfigMsgDecoder.ReceivingOrientationData -= UpdateMeasurementsListBox;

                m_MTComms.Uninitialise();
                m_MTComms.SaveJob();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private delegate void UpdateConnectionStatusTextDelegate(string sStatusText);

        /// <summary>
        /// Marshals onto the UI thread because this may be called from a worker thread.
        /// </summary>
        private void UpdateConnectionStatusText(string sStatusText)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateConnectionStatusTextDelegate(UpdateConnectionStatusText), new object[] { sStatusText });
                return;
            }
            try
            {
                m_ConnectionLabel.Text = sStatusText;
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// This handler is public so the decoder action can call it. The field is set on the
        /// calling thread, and the label refresh marshals itself.
        /// </summary>
        public void UpdateFirmwareVersionTextBox(string sValue)
        {
            try
            {
                m_sFirmwareVersion = sValue;
                UpdateDeviceVersionStatusText();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        public void UpdateDeviceIDTextBox(string sValue)
        {
            try
            {
                m_sDeviceID = sValue;
                UpdateDeviceVersionStatusText();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private delegate void UpdateDeviceVersionStatusTextDelegate();

        /// <summary>
        /// Rebuilds the label from both cached fields, for example "Device SN: Unknown, FW:
        /// Unknown" before any reply arrives.
        /// </summary>
        public void UpdateDeviceVersionStatusText()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateDeviceVersionStatusTextDelegate(UpdateDeviceVersionStatusText), new object[] { });
                return;
            }
            try
            {
                m_VersionLabel.Text = "Device SN: " + m_sDeviceID + ", FW: " + m_sFirmwareVersion;
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The strip holds only the Clear item, so a click anywhere on it empties the measurement
        /// list.
        /// </summary>
        private void m_ListBoxContextMenuStrip_Click(object sender, EventArgs e)
        {
            try
            {
                m_MeasurementsListBox.Items.Clear();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// A click anywhere on this strip empties the status list.
        /// </summary>
        private void m_StatusMsgListBoxcontextMenuStrip_Click(object sender, EventArgs e)
        {
            try
            {
                m_StatusListBox.Items.Clear();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        /// <summary>
        /// The splash window is centred over the form: Left = X + (Width - splash width) / 2. For
        /// example, a 720-pixel form with a 400-pixel splash gives an offset of 160. It opens in
        /// about-box mode with empty expiry info and its options hidden.
        /// </summary>
        private void m_Aboutbtn_Click(object sender, EventArgs e)
        {
            try
            {
                Ixmebex.Wpf.WpfSplashWindow aSplashWin = new Ixmebex.Wpf.WpfSplashWindow();
                string sProductName = this.Text;
                aSplashWin.ProductName = sProductName;
                aSplashWin.Left = this.Location.X + ((this.Width - aSplashWin.Width) / 2);
                aSplashWin.Top = this.Location.Y + ((this.Height - aSplashWin.Height) / 2);
                aSplashWin.StartAboutBoxMode();

                var sExpiresInfo = string.Empty;
                var bExpiringSoon = false;

                aSplashWin.SetExpiresInfo(sExpiresInfo, bExpiringSoon);
                aSplashWin.HideOptions();
                aSplashWin.ShowDialog();
                aSplashWin = null;
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }

        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Closing the form raises FormClosing, which runs the unsubscribe and save steps.
                Close();
            }
            catch (Exception exception)
            {
                Ixmebex.Helpers.WindowsEvent.Log(exception);
            }
        }
    }
}
