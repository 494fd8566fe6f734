/*
 * Drives a compass calibration session with a motion sensor through an MTComms link and the Xsens
 * MagFieldMapper library. Configure puts the device in config mode, saves its current report types
 * and rate, and builds the library objects. Start restores factory defaults, sets PRDID output at
 * 10 Hz and begins data collection, while a 5 second timer stops the run if no calibration data
 * arrives within a window. A static decoder event moves the state from eRequested to eInProgress
 * once data flows; Stop saves the recording as an .mtb file, hands it to the library and waits up
 * to 30 seconds for its done callback, which writes a .bin file and opens graphs. Write sends that
 * .bin to the device, and closing the form restores the saved report settings, with display
 * methods re-posting themselves to the UI thread when called from elsewhere.
 */
using MagFieldMapper;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Xsens;
using XSensMTComms;

namespace XSensUI
{
    /// <summary>
    /// Keeps one calibration session in fields shared by the button handlers, the timer tick and
    /// the library callback; m_MagCalState, m_bConnected and m_bBinFileCreated together decide
    /// which buttons UpdateButtonStates enables.
    /// </summary>
    public class MagFieldMapperForm : BaseForm
    {
        #region Sub Classes
        #endregion Sub Classes

        #region Types and constants
        /// <summary>
        /// Each delegate lets the matching method re-queue itself on the UI thread through
        /// BeginInvoke when InvokeRequired is true.
        /// </summary>
        private delegate void DisplayGraphsDelegate();
        private delegate void DisplayMessageDelegate(string sMsg);
        private delegate void ProcessRecordedDatadelegate();
        private delegate void StopWaitDelegate();
        private delegate void UpdateButtonStatesDelegate();

        /// <summary>
        /// Both file names derive from this base: the recording goes to MFM_LogFile.mtb and the
        /// library output to MFM_LogFile.bin, each joined to s_MagFieldMapperOutputFolder by plain
        /// string concatenation, so that folder path must carry its own trailing separator.
        /// </summary>
        const string c_LogFileName = "MFM_LogFile";
        const string c_RawDataLogFileName = c_LogFileName + ".mtb";
        const string c_BinaryConfigLogFileName = c_LogFileName + ".bin";
        #endregion

        #region Private data
        private MagFieldMapperInterface m_mfm;
        private MyMfmCallback m_MfmCallback;
        private MTComms m_MTComms;
        /// <summary>
        /// Report type bits and output rate read from the device in Configure before Start changes
        /// them; Form1_FormClosed passes them back to MagFieldMapperCalibrationComplete so the
        /// device returns to them.
        /// </summary>
        private uint m_nReporTypes;
        private ushort m_FrequencyHz;
        /// <summary>
        /// Signalled by MagFieldMapperSucceeded or MagFieldMapperFailed; AttemptToProcessMTBFile
        /// blocks on it for up to 30000 ms after starting library processing.
        /// </summary>
        private ManualResetEvent m_MagFieldMapperProcessCompleteEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set only after the library writes the .bin file; cleared at Start, at the start of
        /// processing and on failure, and it gates the Write button.
        /// </summary>
        private bool m_bBinFileCreated;
        /// <summary>
        /// True only through the parameterless constructor; then Form1_FormClosed uninitialises
        /// MtComms, while a link passed in by the caller is left open.
        /// </summary>
        private bool m_bCloseCommsOnExit;
        private bool m_bConnected;
        /// <summary>
        /// Optional audit hook; LogUserTransaction prefixes every text with the tool name before
        /// calling it.
        /// </summary>
        public Action<string> UserTransactionAction = null;
        /// <summary>
        /// Handlers added through SubscribeTo_MFMFormClosing, raised from Form1_FormClosed with
        /// null event arguments.
        /// </summary>
        private EventHandler m_formClosingEvent = null;
        private MagCalState m_MagCalState = MagCalState.eStopped;
        /// <summary>
        /// Set by each ReceivingCalibrationData call and cleared on every timer tick, so it records
        /// whether any data arrived during the last 5000 ms window.
        /// </summary>
        private bool m_bCalibrationDataReceived;
        /// <summary>
        /// Evaluated once when the type is first used and shared by all instances.
        /// </summary>
        private static string s_MagFieldMapperOutputFolder = MTComms.GetCalibrationFolderPath();
        private bool m_bOpenedByRanger2;

        /// <summary>
        /// Start sets eRequested, the first calibration data moves it to eInProgress, and
        /// StopCalibration returns it to eStopped; in eRequested neither Start nor Stop is enabled.
        /// </summary>
        enum MagCalState
        {
            eRequested,
            eInProgress,
            eStopped,
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Without a link argument MtComms is null, so GotoConfigMode returns false and Configure
        /// reports that no device was detected.
        /// </summary>
        public MagFieldMapperForm()
        {
            try
            {
                InitializeComponent();

                Configure();

                m_bCloseCommsOnExit = true;
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// MtComms must be assigned before Configure runs, because Configure talks to the device
        /// through it.
        /// </summary>
        public MagFieldMapperForm(MTComms mtComms)
        {
            try
            {
                MtComms = mtComms;

                InitializeComponent();

                Configure();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion Constructor

        #region Internal MTB to ME Process Logic

        public MTComms MtComms
        {
            get
            {
                return m_MTComms;
            }
            set
            {
                m_MTComms = value;
            }
        }
        #endregion Internal MTB to MFM Process Logic

        #region Properties
        public bool OpenedByRanger2
        {
            get
            {
                return m_bOpenedByRanger2;
            }

            set
            {
                m_bOpenedByRanger2 = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Parses the text as hexadecimal, so "1A2B" gives 0x1A2B, or 6699; uint.Parse throws on
        /// null, non-hex text or more than eight hex digits, and the value is dropped when m_mfm
        /// does not exist.
        /// </summary>
        public void SetDeviceID( string sDeviceId)
        {
            uint device_id = uint.Parse(sDeviceId, System.Globalization.NumberStyles.HexNumber);

            if (m_mfm != null)
            {
                m_mfm.DeviceId = new XsDeviceId(device_id);
            }
        }
        #endregion
        
        #region Private Methods
        /// <summary>
        /// Runs from the constructors and again after every reconnect; each run replaces m_mfm and
        /// m_MfmCallback with new instances and recomputes m_bConnected only on success.
        /// </summary>
        private void Configure()
        {
            string sOtherInfo = null;

            try
            {
                // The decoder event is static, so Form1_FormClosed removes this handler; otherwise
                // the static event would keep the form referenced and calling it after close.
                XSensConfigMsgDecoder.ReceivingCalibrationData -= ReceivingCalibrationData;
                XSensConfigMsgDecoder.ReceivingCalibrationData += ReceivingCalibrationData;


                if (GotoConfigMode())
                {
                    // Captures the device's report types and rate while in config mode, before
                    // Start overwrites them with PRDID at 10 Hz.
                    MtComms.GetDeviceCurrentReportTypes(out m_nReporTypes, out m_FrequencyHz, out sOtherInfo);
                    DisplayMessage("Device detected.\n\nPlease note, the device will not output Pitch, Roll and Heading data whilst this tool is running.\n\nPress Start to begin calibration.");
                    // m_bConnected only becomes true here; if config mode is not reached it keeps
                    // its previous value, which is false after a reconnect, leaving Start, Stop
                    // and Write disabled.
                    m_bConnected = true;
                }
                else
                {
                    DisplayMessage("Unable to detect device. Please check the connection settings");
                }

                InitialiseXSensLibrary();

                UpdateButtonStates();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Quiet variant used by Configure: shows no messages and returns false when MtComms is
        /// null or the call throws. GoToConfigMode, with a capital T, is the variant that shows
        /// status text.
        /// </summary>
        private bool GotoConfigMode()
        {
            bool bSuccess = false;

            try
            {
                if (MtComms != null)
                {
                    bSuccess = MtComms.GoToConfigMode(out string sMessage);
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bSuccess;
        }

        /// <summary>
        /// Every button is disabled first and then re-enabled from state, so a button is on only
        /// when the current combination allows it: Stop in eInProgress, Start in eStopped, Write in
        /// eStopped with a .bin file.
        /// </summary>
        private void UpdateButtonStates()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateButtonStatesDelegate(UpdateButtonStates));
                return;
            }

            try
            {
                m_StartRecordingButton.Enabled = false;
                m_StopRecordingButton.Enabled = false;
                m_WriteDataToDeviceBtn.Enabled = false;
                m_ConnectionSettingsBtn.Visible = false;

                if (m_bConnected)
                {
                    if (m_MagCalState == MagCalState.eInProgress)
                    {
                        m_StopRecordingButton.Enabled = true;
                    }
                    else if (m_MagCalState == MagCalState.eStopped)
                    {
                        m_StartRecordingButton.Enabled = true;

                        if (m_bBinFileCreated)
                        {
                            m_WriteDataToDeviceBtn.Enabled = true;
                        }

                    }
                }

                // Visibility depends only on OpenedByRanger2, not on m_bConnected, so the button
                // also shows after a failed connect.
                if (OpenedByRanger2)
                {
                    m_ConnectionSettingsBtn.Visible = true;
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The timer is stopped first so no tick can call StopCalibration during teardown;
        /// subscribers are told next, then the library object is released and the static handler
        /// removed before the device settings are restored.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                m_CalibrationDataTimeOutTimer.Stop();

                if (m_formClosingEvent != null)
                {
                    m_formClosingEvent(this, null);
                }

                m_mfm.Dispose();
                m_mfm = null;

                XSensConfigMsgDecoder.ReceivingCalibrationData -= ReceivingCalibrationData;

                bool bSuccess = false;
                int nAttempts = 0;

                // Up to three attempts to restore the saved report types and rate; the loop exits
                // on the first true result.
                do
                {
                    nAttempts++;

                    // Ensure magnetic cal is stopped and settings are configured as required.
                    bSuccess = MtComms.MagFieldMapperCalibrationComplete(m_nReporTypes, m_FrequencyHz);

                } while (bSuccess == false && nAttempts < 3);

                if (m_bCloseCommsOnExit)
                {
                    MtComms.Uninitialise();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void LogUserTransaction(string sDescription)
        {
            try
            {
                if (UserTransactionAction != null)
                {
                    UserTransactionAction("Magnetic Compass Calibration Tool. " + sDescription);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Registers MagFieldMapperDoneEvent, through MyMfmCallback, as the handler for the
        /// library's completion signal; AttemptToProcessMTBFile depends on it to set
        /// m_MagFieldMapperProcessCompleteEvent.
        /// </summary>
        private void InitialiseXSensLibrary()
        {
            try
            {
                // Initialize the Xsens Mfm library
                // Create the interface
                if (m_mfm != null)
                {
                    m_mfm.Dispose();
                }
                m_mfm = new MagFieldMapperInterface();

                // Create a callback object which will implement MfmCallback
                m_MfmCallback = new MyMfmCallback();

                // Use the callback object to forward the "mfmDone" signals (emitted by the MfmInterface object)
                // to our mfmDone slot in this main program
                m_MfmCallback.MfmDone += MagFieldMapperDoneEvent;

                // Connect the module's callback class to our callback class
                m_mfm.addCallbackHandler(m_MfmCallback);
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            try
            {
                LogUserTransaction("Close button pressed");
                
                this.Close();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Sends the file at s_MagFieldMapperOutputFolder plus MFM_LogFile.bin; the flag check
        /// repeats the button gating, so without a .bin only a message is shown.
        /// </summary>
        private void m_WriteDataToDeviceBtn_Click(object sender, EventArgs e)
        {
            try
            {
                LogUserTransaction("Write button pressed");
                
                // Send the configuration to the sensor.
                if (m_bBinFileCreated == true)
                {
                    string sConfigPath = s_MagFieldMapperOutputFolder + c_BinaryConfigLogFileName;

                    // Load the configuration from the file.
                    MtComms.LoadBinaryConfigDataAndSendToDevice(sConfigPath);

                    string sMsg = "Data written to device.";
                    DisplayMessage(sMsg);
                }
                else
                {
                    string sMsg = "No data available to write to device.";
                    DisplayMessage(sMsg);
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// State is set to eRequested before the confirmation dialog, so UpdateButtonStates
        /// disables Start and Stop while the dialog is open.
        /// </summary>
        private void m_StartRecordingButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_MagCalState = MagCalState.eRequested;
                UpdateButtonStates();

                LogUserTransaction("Start button pressed");

                // Clears any earlier result so Write stays disabled until this run produces a new
                // .bin file.
                m_bBinFileCreated = false;
                try
                {
                    if (MessageForm.ShowDialog("This will revert the device to its default settings. Do you wish to continue?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen) == DialogResult.Yes)
                    {
                        // Set up the sensor for MFM recording and start recording.
                        RestoreDefaultSettings();

                        DisplayMessage("Waiting for device to enter calibration mode.");

                        // Data collection begins only after defaults are restored, and the 5000 ms
                        // watchdog starts right after it; the first tick stops the run if no
                        // calibration data has arrived.
                        MtComms.Initialise_MFM_DataCollection();

                        m_CalibrationDataTimeOutTimer.Start();

                        StartWait();
                    }
                    else
                    {
                        m_MagCalState = MagCalState.eStopped;
                        UpdateButtonStates();
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Each device reply replaces the status text, so only the latest message stays visible.
        /// The order is config mode, factory reset, PRDID output at 10 Hz, baud rate setting,
        /// readback and measurement mode, then a device reset only for the MTSW protocol.
        /// </summary>
        private void RestoreDefaultSettings()
        {
            try
            {
                if (GoToConfigMode())
                {
                    DisplayMessage("Settings device To factory default settings");
                    string sMessage = string.Empty;
                    MtComms.RestoreFactorySettings(out sMessage);
                    DisplayMessage(sMessage);

                    sMessage = string.Empty;
                    DisplayMessage("Setting device telegram type to PRDID");
                    DisplayMessage("Settings device Output rate to 10Hz");
                    MtComms.SetReportsOutputTypeAndFrequency((uint)(XSensConst.OnlyDesiredOutputFormat.PRDID_Bit), 10, out sMessage);
                    DisplayMessage(sMessage);

                    sMessage = string.Empty;
                    MtComms.SetDeviceBaudRate(0, out sMessage, MTComms.OutputMode.eBaudRate);
                    DisplayMessage(sMessage);

                    GetSettingsAndGoToMeasurementsMode();

                    // The telegrams need to be enabled.
                    if (MtComms.Protocol == XSensConfigMsgDecoder.XSensProtocol.MTSW)
                    {
                        sMessage = string.Empty;
                        MtComms.ResetDevice(out sMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Shows a status line and then the device's reply; returns false if the call throws, in
        /// which case RestoreDefaultSettings skips every other step.
        /// </summary>
        private bool GoToConfigMode()
        {
            bool bSuccess = false;

            try
            {
                DisplayMessage("Setting device to configuration mode");
                string sMessage = string.Empty;
                bSuccess = MtComms.GoToConfigMode(out sMessage);
                DisplayMessage(sMessage);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bSuccess;
        }

        /// <summary>
        /// Each request runs only if the previous one succeeded, so the chain stops at the first
        /// failure, yet measurement mode is entered in every case. sMessage is passed by reference,
        /// so each reply can overwrite the previous one.
        /// </summary>
        private void GetSettingsAndGoToMeasurementsMode()
        {
            try
            {
                string sMessage = string.Empty;

                DisplayMessage("Requesting device Serial Number");
                bool bSuccess = MtComms.ReqDID(out sMessage);
                DisplayMessage(sMessage);

                if (bSuccess)
                {
                    DisplayMessage("Requesting device Product Code");
                    bSuccess = MtComms.ReqProductCode(out sMessage);
                    DisplayMessage(sMessage);
                }
                if (bSuccess)
                {
                    DisplayMessage("Requesting device FW Version");
                    bSuccess = MtComms.ReqFWRev(out sMessage);
                    DisplayMessage(sMessage);
                }

                if (bSuccess)
                {
                    DisplayMessage("Requesting device Report Type");
                    bSuccess = MtComms.ReqReportTypeAndFrequency(out sMessage);
                    DisplayMessage(sMessage);
                }

                if (bSuccess)
                {
                    DisplayMessage("Requesting device Baud Rate");
                    int nBaudRate = -1;
                    MtComms.GetXSensBaudRate(out nBaudRate, out sMessage);
                    DisplayMessage(sMessage);
                }

                GoToMeasurementMode();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void GoToMeasurementMode()
        {
            try
            {
                DisplayMessage("Setting device to measurements mode");
                string sMessage = string.Empty;
                MtComms.GoToMeasurementMode(out sMessage);
                DisplayMessage(sMessage);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Sets eStopped and stops the watchdog before asking the device to stop, so state is
        /// stopped even if the device call fails or throws; returns that call's result, false on an
        /// exception.
        /// </summary>
        private bool StopCalibration()
        {
            bool bSuccess = false;

            try
            {
                m_MagCalState = MagCalState.eStopped;

                m_CalibrationDataTimeOutTimer.Stop();

                bSuccess = MtComms.StopRecordingMagFieldMapperData();

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bSuccess;
        }

        /// <summary>
        /// Stop runs before the display update and queued processing, so the button states already
        /// show eStopped when processing starts.
        /// </summary>
        private void m_StopRecordingButton_Click(object sender, EventArgs e)
        {
            try
            {
                LogUserTransaction("Stop button pressed");
                
                StopCalibration();

                UpdateButtonStates();
                
                DisplayMessage("Calibration stopped, attempting to process logged data.");
                // Queued with BeginInvoke so processing runs after this click handler has returned
                // rather than inside it.
                BeginInvoke(new ProcessRecordedDatadelegate(ProcessRecordedData));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Clears the .bin flag first so a failed run leaves Write disabled. The folder is created
        /// when absent because saving needs it; the recording is then written to
        /// s_MagFieldMapperOutputFolder followed by MFM_LogFile.mtb.
        /// </summary>
        private void ProcessRecordedData()
        {
            try
            {
                m_bBinFileCreated = false;

                // Ensure Magnetic field mapping has been stopped.
                MtComms.StopRecordingMagFieldMapperData();

                string sMTBFilePath = s_MagFieldMapperOutputFolder + c_RawDataLogFileName;

                if (Directory.Exists(s_MagFieldMapperOutputFolder) == false)
                {
                    Directory.CreateDirectory(s_MagFieldMapperOutputFolder);
                }
                
                // Save the recorded mag field mapper data to an mtb file
                MtComms.SaveMagFieldMapperData(sMTBFilePath);

                // Attempt to process the resulting mtb file.
                AttemptToProcessMTBFile(sMTBFilePath);
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Completion arrives through MagFieldMapperDoneEvent, which calls MagFieldMapperSucceeded
        /// or MagFieldMapperFailed; both set m_MagFieldMapperProcessCompleteEvent and so end the
        /// wait below.
        /// </summary>
        private void AttemptToProcessMTBFile(string sMTBFilePath)
        {
            try
            {
                // Load the Mfm log file data.
                m_mfm.loadLogFile(new XsString(sMTBFilePath));

                // If log file was loaded, process it, else do nothing.
                if (m_mfm.HasSensor)
                {
                    m_MagFieldMapperProcessCompleteEvent.Reset();
                    m_mfm.startProcessing();

                    //Wait for 30 secs for the mag field process to complete.
                    if(!(m_MagFieldMapperProcessCompleteEvent.WaitOne(30000)))
                    {
                        DisplayMessage("The Xsens MagFieldMapper library reported a failure when attempting to process the logged calibration data.");
                    }
                    
                }
                else
                {
                    string sMessage = "The Xsens MagFieldMapper library was unable to locate valid sensor data in logged calibration data.";
                    DisplayMessage(sMessage);
                }

                // Reached on the success, failure and no-sensor paths alike, so the spinner stops
                // and the buttons refresh in each case.
                StopWait();

                UpdateButtonStates();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Two result values count as success, XMRV_Success and XMRV_AbsoluteRefApproved; any other
        /// value goes to MagFieldMapperFailed and leaves Write disabled.
        /// </summary>
        private void MagFieldMapperDoneEvent(object sender, MfmDoneEventArgs e)
        {
            try
            {
                m_mfm.doIfMfmDone(e);

                if (m_mfm.Success == XsMfmResultValue.XMRV_Success || m_mfm.Success == XsMfmResultValue.XMRV_AbsoluteRefApproved)
                {
                    MagFieldMapperSucceeded();
                }
                else
                {
                    MagFieldMapperFailed();
                }

                StopWait();

                UpdateButtonStates();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The .bin file counts as created only if writeToFile returns true, and only then is
        /// m_bBinFileCreated set and the graphs opened. The completion event is set on both
        /// branches so AttemptToProcessMTBFile stops waiting.
        /// </summary>
        private void MagFieldMapperSucceeded()
        {
            try
            {
                bool bSuccess = m_mfm.writeToFile();
                
                if (bSuccess)
                {
                    // .bin file creation was successful.
                    m_bBinFileCreated = true;
                    string sMsg = string.Format("The Calibration process produced results\n\nIf results graphs indicate a good calibration, press write to update the sensor.");
                    DisplayMessage(sMsg);
                    
                    DisplayGraphs();
                }
                else
                {
                    string sMsg = "The Xsens MagFieldMapper library reported a failure when attempting to create an electronic data-sheet (.bin) file.";
                    DisplayMessage(sMsg);
                }

                // Indicate processing is complete, irrespective of success or failure.
                m_MagFieldMapperProcessCompleteEvent.Set();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Re-posts itself to the UI thread before creating a window, as Windows Forms requires;
        /// each call opens a new modeless CalibrationResultsForm that reads from m_mfm.
        /// </summary>
        private void DisplayGraphs()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DisplayGraphsDelegate(DisplayGraphs));
                return;
            }

            CalibrationResultsForm resultsForm = new CalibrationResultsForm(m_mfm);
            resultsForm.Show();
        }
        /// <summary>
        /// Clears the .bin flag so Write stays disabled, then sets the completion event to release
        /// the waiting AttemptToProcessMTBFile.
        /// </summary>
        private void MagFieldMapperFailed()
        {
            try
            {
                m_bBinFileCreated = false;
                string sMsg = ("Unable to resolve calibration data. The quantity or quality of the data may be insufficient.");
                DisplayMessage(sMsg);

                // Indicate processing is complete, in this case a failure was returned.
                m_MagFieldMapperProcessCompleteEvent.Set();
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Replaces the whole status text rather than appending, so back-to-back calls leave only
        /// the last message; off the UI thread the text travels to BeginInvoke inside an object
        /// array.
        /// </summary>
        private void DisplayMessage(string sMsg)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DisplayMessageDelegate(DisplayMessage), new object[] { sMsg });
                return;
            }

            try
            {
                m_CalibrationStatusRichTextBox.Text = sMsg;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Loads and starts processing without waiting or showing messages; any result still comes
        /// back through MagFieldMapperDoneEvent.
        /// </summary>
        private void ProcessMTBFile(string sFileName)
        {
            try
            {
                // Load the Mfm log file data.
                m_mfm.loadLogFile(new XsString(sFileName));

                // If log file was loaded, process it, else do nothing.
                if (m_mfm.HasSensor)
                {
                    m_mfm.startProcessing();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Called by the static decoder for incoming calibration data; the text itself is not read.
        /// Every call refreshes the watchdog flag, but only the first one after Start changes
        /// state, message and buttons.
        /// </summary>
        private void ReceivingCalibrationData(string sData)
        {
            try
            {
                // Note that calibration data has been received. 
                m_bCalibrationDataReceived = true;

                // If calibration mode is not in progress, tell user that calibration is in progress.
                if (m_MagCalState == MagCalState.eRequested)
                {
                    m_MagCalState = MagCalState.eInProgress;

                    string sMsg = string.Format("Receiving Calibration Data. Turn slowly for between 10 and 15 minutes and press Stop when complete.");
                    DisplayMessage(sMsg);

                    UpdateButtonStates();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Uses Ethernet or serial according to UsingEthernetConnection; on success
        /// sConnectionStatus reads like "Comms: COM3, 115200", on failure the same details appear
        /// in a modal dialog. Returns false if the connect call throws.
        /// </summary>
        private bool Connect(out string sConnectionStatus)
        {
            sConnectionStatus = string.Empty;

            bool bSuccess = false;

            try
            {
                if (MtComms.UsingEthernetConnection == true)
                {
                    bSuccess = MtComms.ConnectToEthernet();
                    if (bSuccess)
                    {
                        sConnectionStatus = "Comms: " + MtComms.IPAddressString + ", " + MtComms.EthernetPort.ToString();
                    }
                    else
                    {
                        sConnectionStatus = string.Format("Failed to connect to: {0}, {1}.", MtComms.IPAddressString, MtComms.EthernetPort);
                        MessageForm.ShowDialog(sConnectionStatus, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                    }
                }
                else
                {
                    bSuccess = MtComms.ConnectToSerial(MtComms.SerialPortName, MtComms.BaudRate);
                    if (bSuccess)
                    {
                        sConnectionStatus = "Comms: " + MtComms.SerialPortName + ", " + MtComms.BaudRate.ToString();
                    }
                    else
                    {
                        sConnectionStatus = string.Format("Failed to connect to: {0}, {1}.", MtComms.SerialPortName, MtComms.BaudRate);
                        MessageForm.ShowDialog(sConnectionStatus, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bSuccess;
        }

        /// <summary>
        /// Runs every 5000 ms on the UI thread while the timer runs. Example: data at 2 s sets the
        /// flag, the 5 s tick clears it, and with no more data the 10 s tick stops the run and
        /// reports a time-out.
        /// </summary>
        private void m_CalibrationDataTimeOutTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (m_bCalibrationDataReceived == false)
                {
                    bool bSuccess = StopCalibration();
                    if (bSuccess == false)
                    {
                        DisplayMessage("Failed to stop after time-out..");
                    }
                    else
                    {
                        DisplayMessage("Timed-out waiting for calibration data.");
                    }

                    StopWait();

                    UpdateButtonStates();
                }

                // Cleared on every tick, so each following window must see fresh data for
                // recording to continue.
                m_bCalibrationDataReceived = false;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Not marshalled, so it must be called on the UI thread, as the Start click handler does.
        /// </summary>
        public void StartWait()
        {
            try
            {
                m_AnimatedWaitImage.Visible = true;
                m_AnimatedWaitImage.ImageList = ImageProvider.GetWaitImageList();
                m_AnimatedWaitImage.TimerInterval = 60;
                m_AnimatedWaitImage.Start();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Marshals itself because it is also reached from processing and library callback paths.
        /// </summary>
        public void StopWait()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StopWaitDelegate(StopWait));
                return;
            }

            try
            {
                m_AnimatedWaitImage.Visible = false;
                m_AnimatedWaitImage.Stop();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// After OK the old link is dropped and m_bConnected cleared, the chosen Ethernet or serial
        /// settings are copied into m_MTComms, and Connect then Configure rebuild the session;
        /// Cancel leaves the link untouched.
        /// </summary>
        private void m_ConnectionSettingsBtn_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> serialComPorts = m_MTComms.GetAvailablePorts();

                object[] baudRates = m_MTComms.GetBaudRates();

                ConnectionSettings connectionSettings = new ConnectionSettings();
                connectionSettings.Initialise(m_MTComms.SerialPortName, m_MTComms.BaudRate, serialComPorts, baudRates, 
                                                m_MTComms.IPAddressString, m_MTComms.EthernetPort, m_MTComms.UsingEthernetConnection);
                connectionSettings.ShowDialog();

                if (connectionSettings.DialogResult == DialogResult.OK)
                {
                    m_MTComms.Disconnect();

                    m_bConnected = false;

                    if (connectionSettings.IsEthernetSettingsSeleted())
                    {
                        m_MTComms.UsingEthernetConnection = true;
                        m_MTComms.EthernetPort = connectionSettings.GetEthernetPort();
                        m_MTComms.IPAddressString = connectionSettings.GetIPAddress();
                    }
                    else
                    {
                        m_MTComms.UsingEthernetConnection = false;
                        m_MTComms.SerialPortName = connectionSettings.GetPort();
                        m_MTComms.BaudRate = connectionSettings.GetBaudRate();
                    }

                    string sConnectionStatus = string.Empty;
                    
                    Connect(out sConnectionStatus);

                    Configure();

                    if (m_bConnected)
                    {
                        UpdateButtonStates();
                    }
                }

                connectionSettings.Dispose();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion


        #region Overrides
        /// <summary>
        /// Each show drops and reopens the link with the current settings and re-reads the device
        /// through Configure; buttons are refreshed before and after so they match the new
        /// m_bConnected.
        /// </summary>
        public override void ShowModeless()
        {
            base.ShowModeless();

            // Ensure button status is updated.
            UpdateButtonStates();

            string sConnectionStatus = string.Empty;

            m_MTComms.Disconnect();

            m_bConnected = false;

            Connect(out sConnectionStatus);

            Configure();

            if (m_bConnected)
            {
                UpdateButtonStates();
            }
        }

        /// <summary>
        /// Adds to the handlers that Form1_FormClosed raises with this form as sender.
        /// </summary>
        public void SubscribeTo_MFMFormClosing(EventHandler handler)
        {
            m_formClosingEvent += handler;
        }

        public void UnSubscribeTo_FormClosing(EventHandler handler)
        {
            if (m_formClosingEvent != null)
            {
                m_formClosingEvent -= handler;
            }
        }
        #endregion Overrides

        #region Dispose and Designer Region
        private System.ComponentModel.IContainer components = null;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private Ixmebex.UIControls.StandardButton m_StopRecordingButton;
        private Ixmebex.UIControls.StandardButton m_StartRecordingButton;
        private Ixmebex.UIControls.StandardButton m_CloseButton;
        private Ixmebex.UIControls.StandardGroupBox m_MagFieldMapperDataCollectionGroupBox;
        private Ixmebex.UIControls.StandardButton m_WriteDataToDeviceBtn;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread; its 5000 ms interval is set in
        /// InitializeComponent.
        /// </summary>
        private System.Windows.Forms.Timer m_CalibrationDataTimeOutTimer;
        private Multimedia.Timer timer1;
        private Ixmebex.UIControls.AnimatedImage m_AnimatedWaitImage;
        private System.Windows.Forms.RichTextBox m_CalibrationStatusRichTextBox;
        private Ixmebex.UIControls.StandardButton m_ConnectionSettingsBtn;
        private Ixmebex.UIControls.StandardLabel standardLabel1;

        /// <summary>
        /// components owns the two timers created with it, so disposing it disposes them too.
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
        /// Builds the controls, wires the click, tick and FormClosed handlers and sets the 5000 ms
        /// watchdog interval; every button except Close starts disabled until UpdateButtonStates
        /// runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MagFieldMapperForm));
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.m_StopRecordingButton = new Ixmebex.UIControls.StandardButton();
            this.m_StartRecordingButton = new Ixmebex.UIControls.StandardButton();
            this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
            this.m_MagFieldMapperDataCollectionGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ConnectionSettingsBtn = new Ixmebex.UIControls.StandardButton();
            this.m_WriteDataToDeviceBtn = new Ixmebex.UIControls.StandardButton();
            this.m_CalibrationDataTimeOutTimer = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new Multimedia.Timer(this.components);
            this.m_AnimatedWaitImage = new Ixmebex.UIControls.AnimatedImage();
            this.m_CalibrationStatusRichTextBox = new System.Windows.Forms.RichTextBox();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_MagFieldMapperDataCollectionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_StopRecordingButton
            // 
            this.m_StopRecordingButton.BackColor = System.Drawing.Color.Transparent;
            this.m_StopRecordingButton.BorderWidth = 2;
            this.m_StopRecordingButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_StopRecordingButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_StopRecordingButton.Checked = false;
            this.m_StopRecordingButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_StopRecordingButton.Enabled = false;
            this.m_StopRecordingButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_StopRecordingButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_StopRecordingButton.HideImageWhenDisabled = false;
            this.m_StopRecordingButton.HorizontalImageOverlapWithText = 0;
            this.m_StopRecordingButton.Image = ((System.Drawing.Image)(resources.GetObject("m_StopRecordingButton.Image")));
            this.m_StopRecordingButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_StopRecordingButton.InsideBorderMargin = 2;
            this.m_StopRecordingButton.Label = "Stop";
            this.m_StopRecordingButton.Location = new System.Drawing.Point(120, 27);
            this.m_StopRecordingButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_StopRecordingButton.Name = "m_StopRecordingButton";
            this.m_StopRecordingButton.OrangeLook = false;
            this.m_StopRecordingButton.PressShift = 2;
            this.m_StopRecordingButton.Size = new System.Drawing.Size(80, 60);
            this.m_StopRecordingButton.TabIndex = 41;
            this.m_StopRecordingButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_StopRecordingButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_StopRecordingButton.Toggle = false;
            this.m_StopRecordingButton.UseButtonPressedBorderColour = true;
            this.m_StopRecordingButton.VerticalTextShift = 0;
            this.m_StopRecordingButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_StopRecordingButton_Click);
            // 
            // m_StartRecordingButton
            // 
            this.m_StartRecordingButton.BackColor = System.Drawing.Color.Transparent;
            this.m_StartRecordingButton.BorderWidth = 2;
            this.m_StartRecordingButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_StartRecordingButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_StartRecordingButton.Checked = false;
            this.m_StartRecordingButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_StartRecordingButton.Enabled = false;
            this.m_StartRecordingButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_StartRecordingButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_StartRecordingButton.HideImageWhenDisabled = false;
            this.m_StartRecordingButton.HorizontalImageOverlapWithText = 0;
            this.m_StartRecordingButton.Image = ((System.Drawing.Image)(resources.GetObject("m_StartRecordingButton.Image")));
            this.m_StartRecordingButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_StartRecordingButton.InsideBorderMargin = 2;
            this.m_StartRecordingButton.Label = "Start";
            this.m_StartRecordingButton.Location = new System.Drawing.Point(15, 27);
            this.m_StartRecordingButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_StartRecordingButton.Name = "m_StartRecordingButton";
            this.m_StartRecordingButton.OrangeLook = false;
            this.m_StartRecordingButton.PressShift = 2;
            this.m_StartRecordingButton.Size = new System.Drawing.Size(80, 60);
            this.m_StartRecordingButton.TabIndex = 42;
            this.m_StartRecordingButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_StartRecordingButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_StartRecordingButton.Toggle = false;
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
            this.m_CloseButton.Location = new System.Drawing.Point(538, 176);
            this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.OrangeLook = false;
            this.m_CloseButton.PressShift = 2;
            this.m_CloseButton.Size = new System.Drawing.Size(80, 60);
            this.m_CloseButton.TabIndex = 43;
            this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CloseButton.Toggle = false;
            this.m_CloseButton.UseButtonPressedBorderColour = true;
            this.m_CloseButton.VerticalTextShift = 0;
            this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseButton_Click);
            // 
            // m_MagFieldMapperDataCollectionGroupBox
            // 
            this.m_MagFieldMapperDataCollectionGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_MagFieldMapperDataCollectionGroupBox.Controls.Add(this.m_ConnectionSettingsBtn);
            this.m_MagFieldMapperDataCollectionGroupBox.Controls.Add(this.m_WriteDataToDeviceBtn);
            this.m_MagFieldMapperDataCollectionGroupBox.Controls.Add(this.m_StartRecordingButton);
            this.m_MagFieldMapperDataCollectionGroupBox.Controls.Add(this.m_StopRecordingButton);
            this.m_MagFieldMapperDataCollectionGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_MagFieldMapperDataCollectionGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MagFieldMapperDataCollectionGroupBox.Location = new System.Drawing.Point(12, 45);
            this.m_MagFieldMapperDataCollectionGroupBox.Name = "m_MagFieldMapperDataCollectionGroupBox";
            this.m_MagFieldMapperDataCollectionGroupBox.Size = new System.Drawing.Size(248, 187);
            this.m_MagFieldMapperDataCollectionGroupBox.TabIndex = 44;
            this.m_MagFieldMapperDataCollectionGroupBox.TabStop = false;
            this.m_MagFieldMapperDataCollectionGroupBox.Text = "Data Collection";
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
            this.m_ConnectionSettingsBtn.Location = new System.Drawing.Point(120, 112);
            this.m_ConnectionSettingsBtn.Margin = new System.Windows.Forms.Padding(1);
            this.m_ConnectionSettingsBtn.Name = "m_ConnectionSettingsBtn";
            this.m_ConnectionSettingsBtn.OrangeLook = false;
            this.m_ConnectionSettingsBtn.PressShift = 2;
            this.m_ConnectionSettingsBtn.Size = new System.Drawing.Size(80, 60);
            this.m_ConnectionSettingsBtn.TabIndex = 89;
            this.m_ConnectionSettingsBtn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ConnectionSettingsBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ConnectionSettingsBtn.Toggle = false;
            this.m_ConnectionSettingsBtn.UseButtonPressedBorderColour = true;
            this.m_ConnectionSettingsBtn.VerticalTextShift = 0;
            this.m_ConnectionSettingsBtn.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ConnectionSettingsBtn_Click);
            // 
            // m_WriteDataToDeviceBtn
            // 
            this.m_WriteDataToDeviceBtn.BackColor = System.Drawing.Color.Transparent;
            this.m_WriteDataToDeviceBtn.BorderWidth = 2;
            this.m_WriteDataToDeviceBtn.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_WriteDataToDeviceBtn.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_WriteDataToDeviceBtn.Checked = false;
            this.m_WriteDataToDeviceBtn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_WriteDataToDeviceBtn.Enabled = false;
            this.m_WriteDataToDeviceBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_WriteDataToDeviceBtn.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_WriteDataToDeviceBtn.HideImageWhenDisabled = false;
            this.m_WriteDataToDeviceBtn.HorizontalImageOverlapWithText = 0;
            this.m_WriteDataToDeviceBtn.Image = ((System.Drawing.Image)(resources.GetObject("m_WriteDataToDeviceBtn.Image")));
            this.m_WriteDataToDeviceBtn.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_WriteDataToDeviceBtn.InsideBorderMargin = 2;
            this.m_WriteDataToDeviceBtn.Label = "Write";
            this.m_WriteDataToDeviceBtn.Location = new System.Drawing.Point(15, 112);
            this.m_WriteDataToDeviceBtn.Margin = new System.Windows.Forms.Padding(1);
            this.m_WriteDataToDeviceBtn.Name = "m_WriteDataToDeviceBtn";
            this.m_WriteDataToDeviceBtn.OrangeLook = false;
            this.m_WriteDataToDeviceBtn.PressShift = 2;
            this.m_WriteDataToDeviceBtn.Size = new System.Drawing.Size(80, 60);
            this.m_WriteDataToDeviceBtn.TabIndex = 46;
            this.m_WriteDataToDeviceBtn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_WriteDataToDeviceBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_WriteDataToDeviceBtn.Toggle = false;
            this.m_WriteDataToDeviceBtn.UseButtonPressedBorderColour = true;
            this.m_WriteDataToDeviceBtn.VerticalTextShift = 0;
            this.m_WriteDataToDeviceBtn.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_WriteDataToDeviceBtn_Click);
            // 
            // m_CalibrationDataTimeOutTimer
            // 
            this.m_CalibrationDataTimeOutTimer.Interval = 5000;
            this.m_CalibrationDataTimeOutTimer.Tick += new System.EventHandler(this.m_CalibrationDataTimeOutTimer_Tick);
            // 
            // timer1
            // 
            this.timer1.Mode = Multimedia.TimerMode.Periodic;
            this.timer1.Period = 1;
            this.timer1.Resolution = 1;
            this.timer1.SynchronizingObject = null;
            // 
            // m_AnimatedWaitImage
            // 
            this.m_AnimatedWaitImage.BackColor = System.Drawing.Color.Transparent;
            this.m_AnimatedWaitImage.ImageList = null;
            this.m_AnimatedWaitImage.Location = new System.Drawing.Point(538, 45);
            this.m_AnimatedWaitImage.Looping = true;
            this.m_AnimatedWaitImage.Name = "m_AnimatedWaitImage";
            this.m_AnimatedWaitImage.Size = new System.Drawing.Size(64, 64);
            this.m_AnimatedWaitImage.TabIndex = 85;
            this.m_AnimatedWaitImage.TimerInterval = 100;
            this.m_AnimatedWaitImage.Visible = false;
            // 
            // m_CalibrationStatusRichTextBox
            // 
            this.m_CalibrationStatusRichTextBox.BackColor = System.Drawing.Color.Black;
            this.m_CalibrationStatusRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_CalibrationStatusRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_CalibrationStatusRichTextBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CalibrationStatusRichTextBox.Location = new System.Drawing.Point(266, 45);
            this.m_CalibrationStatusRichTextBox.Name = "m_CalibrationStatusRichTextBox";
            this.m_CalibrationStatusRichTextBox.ReadOnly = true;
            this.m_CalibrationStatusRichTextBox.Size = new System.Drawing.Size(248, 187);
            this.m_CalibrationStatusRichTextBox.TabIndex = 88;
            this.m_CalibrationStatusRichTextBox.Text = "Please wait.";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(12, 9);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(486, 20);
            this.standardLabel1.TabIndex = 89;
            this.standardLabel1.Text = "You should run the magnetic calibration for a minimum of 10 minutes.";
            // 
            // MagFieldMapperForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(629, 244);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_CalibrationStatusRichTextBox);
            this.Controls.Add(this.m_AnimatedWaitImage);
            this.Controls.Add(this.m_MagFieldMapperDataCollectionGroupBox);
            this.Controls.Add(this.m_CloseButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MagFieldMapperForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Magnetic Compass Calibration";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.m_MagFieldMapperDataCollectionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Dispose and Designer Region
    }
}
