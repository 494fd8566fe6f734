/*
 * Shows and edits the settings of one signal tower device on a property page. The constructor
 * fills in UDP defaults. When the device is ready, UpdateUIAfterDeviceInstanceReady loads the
 * alarms, lamps, buzzer and last-tested time from a copy of the properties and sets
 * m_bDeviceReady. From then on, UpdateUIAfterDevicePropertyChanged applies each modified property
 * flag to its control and decides again whether the test button may be used.
 * ApplyChangedUISettings writes the name, the type and either the serial or the UDP link, then
 * queues only the fields the user changed. The test button asks for confirmation, records the test
 * time and sends an update marking the test as running.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.SignalTowerInterface;
using Ixmebex.Helpers;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.NReferenceFrame;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Every handler looks the device up again through PropertyContainer rather than keeping a
    /// reference, so each event works on the device as it is at that moment.
    /// </summary>
    public class SignalTowerPropertyMain : PropertyBase
    {
        /// <summary>
        /// Holds the time recorded when the user confirms a light test. ApplyChangedUISettings
        /// copies it into SignalLastTested only when the last-tested box is flagged user-modified.
        /// </summary>
        DateTime m_CurrentTestTime;
        /// <summary>
        /// Stays false until a full copy of the device properties has been loaded. Until then,
        /// property-change events ignore the test-running flag and skip the lights-off check, so
        /// the test button keeps the disabled state set in the constructor.
        /// </summary>
        bool m_bDeviceReady;

        #region Constructor

        public SignalTowerPropertyMain()
        {
            // Must run first, because every later line touches controls that the designer code
            // creates.
            InitializeComponent();

            //Get the on image
            m_BuzzerPictureBox.Image = ImageProvider.GetBuzzerOff();

            //Set the image color in case last settings were day or night
            SettingDayTimeColorsChanged();

            //disable the checkbox until we get the device settings to make sure we dont change status unintentionally
            m_TestLightSequenceButton.Enabled = false;
            // Stops path characters from being typed into the device name.
            m_Name.AllowFilePathCharacters = false;

            //
            // UI setup
            //

            SetDefaultUdpValues();
        }

        /// <summary>
        /// Fills the UDP panel with values that stay until a stored UDP link is read back: all
        /// transfer mode names in enum order, send-and-receive selected, the loopback address and
        /// receive port 50001. When the product lacks UDP support, the UDP radio button is greyed
        /// out and serial is the only choice.
        /// </summary>
        void SetDefaultUdpValues()
        {
            if (!ProductSettings.SupportsUDP)
                m_UDPRadioButton.Enabled = false;

            //
            // UDP setup
            //

            // Mode: All modes
            m_UDPModeCombobox.Clear();
            // The selected index is later cast straight back to UDPTransferMode, so this list must
            // stay in enum declaration order. Reordering or filtering the names would change which
            // mode is saved.
            m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
            // Default to send and receive mode
            m_UDPModeCombobox.SelectedIndex = (int)UDPTransferMode.SendAndReceive;

            // IP: 127.0.0.1
            m_IPv4AddressControl.IPAddressString = "127.0.0.1";

            // Rx: 50001
            m_UDPReceivePort.Value = 50001;
        }

        #endregion

        #region IPropertyPage overrides

        /// <summary>
        /// Refreshes only the name box, and only when the change flags include the reference frame
        /// name bit. Any other reference frame change is ignored.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();

            if (refFrame == null || args == null)
                return;

            // Masks the widened flags value with the name bit alone. For example, an event
            // carrying both a name change and another flag still passes.
            if (((Int64)args.ModifiedField & (Int64)ReferenceFramePropertyField.Name) != 0)
                UpdateName(m_Name, refFrame);
        }

        /// <summary>
        /// Updates the user interface display from the devices properties that are sent to it.
        /// 
        /// m_DevicePropsController sends the device instance to this method when the
        /// UpdateUIAfterDeviceInstanceReady event is raised.
        /// </summary>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            // Works from a copy of the looked-up device's properties, not from the event
            // arguments. If the device holds a different properties type, the cast gives null and
            // nothing on the page changes, including m_bDeviceReady.
            SignalTowerProperties signalTowerProps = (PropertyContainer.LookupDevice().GetPropertiesCopy() as SignalTowerProperties);
            if (signalTowerProps != null)
            {
                // DateTime.MinValue marks a tower that has never been tested. It is shown as an
                // empty box rather than a year-one date.
                if (signalTowerProps.SignalLastTested != DateTime.MinValue)
                {
                    m_LastTestedTextBox.Text = signalTowerProps.SignalLastTested.ToString();
                }
                else
                {
                    m_LastTestedTextBox.Text = "";
                }
                // Set before the controls are filled so that later property-change events start
                // driving the test button.
                m_bDeviceReady = true;

                m_MRAMSAlarmCheckbox.Checked = signalTowerProps.MRAMSAlarmEnabled;
                m_WatchCircleAlarmCheckBox.Checked = signalTowerProps.WatchCircleAlarmEnabled;

                m_GreenLED.On = signalTowerProps.SignalGreen;
                m_OrangeLED.On = signalTowerProps.SignalOrange;
                m_RedLED.On = signalTowerProps.SignalRed || signalTowerProps.SignalRedBuzzer;

                m_BuzzerPictureBox.Image = (signalTowerProps.SignalBuzzer || signalTowerProps.SignalRedBuzzer) ? ImageProvider.GetBuzzerOn() : ImageProvider.GetBuzzerOff();

                m_SignalTowerEnabledCheckbox.Checked = signalTowerProps.SignalTowerEnabled;

                // A test may start only when no red, orange, buzzer, all-lamps or running-test
                // signal is active; green alone does not block it. For example, green on with
                // everything else off enables the button, while orange on disables it.
                if (!signalTowerProps.SignalRed && !signalTowerProps.SignalOrange && !signalTowerProps.SignalRedBuzzer && !signalTowerProps.SignalBuzzer && !signalTowerProps.SignalAll && !signalTowerProps.SignalTestRunning)
                {
                    m_TestLightSequenceButton.Enabled = true;
                }
                else
                {
                    m_TestLightSequenceButton.Enabled = false;
                }

                // The base handling runs last, and only when the properties copy was of the
                // expected type.
                base.UpdateUIAfterDeviceInstanceReady(args);
            }
        }

        /// <summary>
        /// Updates the user interface display from the single device property that is sent to it.
        /// 
        /// m_DevicePropsController sends a device instance and that single property
        /// when the UpdateUIAfterDevicePropertyChanged event is raised.
        /// 
        /// You will need to check the property being passed for,
        /// so that you can affect the specific control that has changed.
        /// </summary>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            // Handles two cases: a full re-sync, where the event carries no properties, and an
            // incremental update carrying a set of modified fields.
            IDevice device = PropertyContainer.LookupDevice();
            if (args == null || device == null)
                return;

            // The type list is refreshed on every change event, before either case is handled.
            UpdateTypeComboFromAvailableDeviceTypes(m_TypeCombo, device);

            // Populate comms settings on a re-sync (radio button is unchecked)
            if (args.UpdatedDeviceProperties == null)
            {
                // A null property set means a re-sync, so the link type is read again from the
                // device's primary data port. Checking a radio button fires CheckedChanged, which
                // swaps the visible settings group.
                if (IsCurrentDevicePortUDP(device.UID))
                {
                    m_UDPRadioButton.Checked = true;
                    m_SerialRadioButton.Checked = false;
                    // The port string is decoded only when it is non-empty. Otherwise the UDP
                    // panel keeps the defaults set in the constructor.
                    string dataPortSettings = device.DataPort(PortAllocation.Primary);
                    if (!string.IsNullOrEmpty(dataPortSettings))
                        UpdateUDPSettings(dataPortSettings);
                }
                else
                {
                    m_SerialRadioButton.Checked = true;
                    m_UDPRadioButton.Checked = false;
                }

                // The serial fields are filled whichever link is active, so the hidden serial
                // panel still holds current values.
                PopulatePrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }

            #region handle device property updates
            // Are the new modified properties for SignalTowerProperties?
            SignalTowerProperties signalTowerProps = (args.UpdatedDeviceProperties as SignalTowerProperties);
            // Each branch below changes a control only when its flag is in the modified set.
            // Signals that did not change keep whatever state an earlier event left.
            if (signalTowerProps != null)
            {
                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalLastTested))
                {
                    if (signalTowerProps.SignalLastTested != DateTime.MinValue)
                    {
                        m_LastTestedTextBox.Text = signalTowerProps.SignalLastTested.ToString();
                    }
                    else
                    {
                        m_LastTestedTextBox.Text = "";
                    }
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.MRAMSAlarm))
                {
                    m_MRAMSAlarmCheckbox.Checked = signalTowerProps.MRAMSAlarmEnabled;
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.WatchCircleAlarm))
                {
                    m_WatchCircleAlarmCheckBox.Checked = signalTowerProps.WatchCircleAlarmEnabled;
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalTowerACK))
                {
                    // True shows a green ACK, false shows a red NACK. The label keeps its designer
                    // text until the first acknowledgement update arrives.
                    if (signalTowerProps.SignalTowerACK == true)
                    {
                        m_ACKNACKLabel.ForeColor = Color.LimeGreen;
                        m_ACKNACKLabel.Text = "ACK";
                    }
                    else
                    {
                        m_ACKNACKLabel.ForeColor = Color.Red;
                        m_ACKNACKLabel.Text = "NACK";
                    }
                }

                // While a test runs, the button is disabled and relabelled. When the test ends,
                // the label returns to its designer text.
                if (m_bDeviceReady && signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalTestRunning))
                {
                    //enable string test button/LEDs here
                    if (signalTowerProps.SignalTestRunning)
                    {
                        m_TestLightSequenceButton.Enabled = false;
                        m_TestLightSequenceButton.Label = "Testing...";
                    }
                    else
                    {
                        m_TestLightSequenceButton.Enabled = true;
                        m_TestLightSequenceButton.Label = "Test Sequence";
                    }
                }

                //Cover changes to individual LEDs too

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalAll))
                {
                    // The checks run in a fixed order, so when several flags arrive together, a
                    // later single-lamp flag overrides an earlier combined one. For example,
                    // SignalAll true with SignalGreen false leaves green off.
                    m_RedLED.On = signalTowerProps.SignalAll;
                    m_GreenLED.On = signalTowerProps.SignalAll;
                    m_OrangeLED.On = signalTowerProps.SignalAll;
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalGreen))
                {
                    m_GreenLED.On = signalTowerProps.SignalGreen;
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalGreenOrange))
                {
                    // A combined flag sets both of the lamps it names to the same state.
                    m_GreenLED.On = signalTowerProps.SignalGreenOrange;
                    m_OrangeLED.On = signalTowerProps.SignalGreenOrange;
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalOrange))
                {
                    m_OrangeLED.On = signalTowerProps.SignalOrange;
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalRedOrange))
                {
                    m_OrangeLED.On = signalTowerProps.SignalRedOrange;
                    m_RedLED.On = signalTowerProps.SignalRedOrange;
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalRed))
                {
                    m_RedLED.On = signalTowerProps.SignalRed;
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalRedGreen))
                {
                    m_RedLED.On = signalTowerProps.SignalRedGreen;
                    m_GreenLED.On = signalTowerProps.SignalRedGreen;
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalBuzzer))
                {
                    m_BuzzerPictureBox.Image = signalTowerProps.SignalBuzzer ? ImageProvider.GetBuzzerOn() : ImageProvider.GetBuzzerOff();
                }

                if (signalTowerProps.ArePropertiesModified(SignalTowerPropertyModified.SignalRedBuzzer))
                {
                    // The red-buzzer signal sets both the buzzer image and the red lamp. Because
                    // it is checked after SignalBuzzer and SignalRed, it decides both when several
                    // of these flags arrive together.
                    m_BuzzerPictureBox.Image = signalTowerProps.SignalRedBuzzer ? ImageProvider.GetBuzzerOn() : ImageProvider.GetBuzzerOff();
                    m_RedLED.On = signalTowerProps.SignalRedBuzzer;
                }

                // After the individual updates, the button state is worked out again from a fresh
                // device copy, using the same rule as on device ready. This overrides the
                // test-running branch above, so a finished test still leaves the button disabled
                // if any blocking lamp is on.
                if (m_bDeviceReady)
                {
                    //check to see if all the lights are off.. use the local SignalTowerProperties object since all
                    //we want to see is if the lights are off.. we dont care about comms status
                    SignalTowerProperties currProps = device.GetPropertiesCopy() as SignalTowerProperties;

                    if (!currProps.SignalRed && !currProps.SignalOrange && !currProps.SignalRedBuzzer && !currProps.SignalBuzzer && !currProps.SignalAll && !currProps.SignalTestRunning)
                    {
                        m_TestLightSequenceButton.Enabled = true;
                    }
                    else
                    {
                        m_TestLightSequenceButton.Enabled = false;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns false without applying anything when the device or reference frame cannot be
        /// found; otherwise it always returns true. The name and type are applied first, then the
        /// link settings for whichever radio button is checked, then the signal tower fields.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            IDevice device = PropertyContainer.LookupDevice();
            IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();
            if (refFrame == null || device == null)
                return false;

            ApplyName(m_Name, refFrame);

            ApplyDeviceType(m_TypeCombo, device, refFrame);

            // Only the link type whose button is checked is applied. Values left in the hidden
            // panel are not saved.
            if (m_SerialRadioButton.Checked)
            {
                ApplyPrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
            else
            {
                // Valid IP Address?
                IPAddress address = m_IPv4AddressControl.IPAddress;

                // Mode: All Modes
                UDPTransferMode udpMode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;

                // Log settings
                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "UDP mode", m_UDPModeCombobox.SelectedItem as string);
                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "IP Address", address.ToString());
                // Invariant culture keeps locale-specific formatting out of the logged port
                // number.
                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "UDP receive port", m_UDPReceivePort.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // Define and set connection type and settings as a string 
                // to ICommManager.
                string sDataSettings = EthernetHelpers.FormatUDPSettings(udpMode, address.ToString(), 0, udpMode, address.ToString(), (int)m_UDPReceivePort.Value, "");
                m_DeviceProvider.AssignDataChannel(device.UID, sDataSettings, PortAllocation.Primary);
            }

            // Starts from the device's current default properties, so fields the user did not
            // touch are sent back unchanged. Each field below is overwritten only when its control
            // is flagged user-modified.
            SignalTowerProperties signalTowerPropsCopy = device.GetDefaultProperties<SignalTowerProperties>();
            if (signalTowerPropsCopy != null)
            {
                //the ..Copy is to make sure that all other settings are sent the same as they were
                if (m_LastTestedTextBox.UserModified)
                {
                    //this will only be set manually and not from the string check
                    signalTowerPropsCopy.SignalLastTested = m_CurrentTestTime;
                }

                // Enabling the tower here also enables the test button straight away, and
                // disabling it disables the button, before the device confirms the change.
                if (m_SignalTowerEnabledCheckbox.UserModified)
                {
                    signalTowerPropsCopy.SignalTowerEnabled = m_SignalTowerEnabledCheckbox.Checked;
                    m_TestLightSequenceButton.Enabled = m_SignalTowerEnabledCheckbox.Checked;
                }

                if (m_MRAMSAlarmCheckbox.UserModified)
                {
                    signalTowerPropsCopy.MRAMSAlarmEnabled = m_MRAMSAlarmCheckbox.Checked;
                }

                if (m_WatchCircleAlarmCheckBox.UserModified)
                {
                    signalTowerPropsCopy.WatchCircleAlarmEnabled = m_WatchCircleAlarmCheckBox.Checked;
                }

                // Set the new properties.
                AddDevicePropertiesToApplyQueue(new List<DeviceProperties>() { signalTowerPropsCopy });
            }

            return true;
        }
        #endregion

        #region Button Methods

        /// <summary>
        /// Starts a light test after the user confirms. Nothing happens when the device's copy says
        /// the tower is disabled or when the dialog is cancelled.
        /// </summary>
        private void m_TestLightSequenceButton_Click(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            if (device.InBlockingTransaction())
            {
                //stops the user from modifying a couple of things while device update is ongoing
                //when the device comms comes back, some properties we tried to modify when ongoing
                //may have been reverted back to previous values
                //so when we try to modify devices, we see that the device is busy
                Ixmebex.UIPropertyControls.PropertyContainer.ShowUserInteractionPreventedMessage();
                return;
            }

            SignalTowerProperties signalTowerPropsCopy = device.GetDefaultProperties<SignalTowerProperties>();

            // The enabled flag comes from the device copy, not from the checkbox, so a tick that
            // has not been applied does not allow a test.
            if (signalTowerPropsCopy.SignalTowerEnabled)
            {
                if (MessageForm.ShowDialog("Warning: Signal Tower alarms may be lost during test sequence.", MessageBoxButtons.OKCancel, false) == DialogResult.OK)
                {
                    //this variable is accessed both here nexto and in another threads, so it is prone to issues if
                    //the thread from the device causes test running to be false immediately and prevents this function
                    //from running fully
                    m_CurrentTestTime = m_TimeProvider.GetApproximateCommonTime().DateTime;

                    m_LastTestedTextBox.Text = m_TimeProvider.GetApproximateCommonTime().DateTime.ToString();

                    // The test time and the running flag go out together in one update. When the
                    // device reports SignalTestRunning back, the property-change handler disables
                    // and relabels the button.
                    signalTowerPropsCopy.SignalLastTested = m_CurrentTestTime;
                    signalTowerPropsCopy.SignalTestRunning = true;
                    m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(new List<SignalTowerProperties>() { signalTowerPropsCopy });

                    // The log entry uses the same recorded time that was sent to the device.
                    m_UserTransactionLog.LogUserTransaction("Light Sequence started at", device.Name, m_CurrentTestTime.ToString());
                }
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Decides the link type from the name alone. It returns true only when the primary port's
        /// settings object exists and its name contains "UDP" as a case-sensitive match; missing
        /// settings or an empty name count as serial.
        /// </summary>
        private bool IsCurrentDevicePortUDP(DeviceUID uid)
        {
            bool isUDP = false;

            // Get device settings.
            ICommunicationDevice deviceSettings = m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);
            if (deviceSettings != null)
            {
                string name = deviceSettings.GetName();
                if ((!string.IsNullOrEmpty(name)) && (name.Contains("UDP")))
                    isUDP = true;
            }

            return isUDP;
        }

        /// <summary>
        /// Loads the UDP panel from a stored settings string only when the string is recognised as
        /// UDP. If decoding throws, the error is written to the Windows event log, and any fields
        /// set before the failure keep their new values.
        /// </summary>
        private void UpdateUDPSettings(string sName)
        {
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                try
                {
                    UDPSettings udpSettings = EthernetHelpers.DecodeUDPString(sName);

                    // Mode: All Modes
                    m_UDPModeCombobox.Clear();
                    m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
                    // Only the receive-side mode, address and port are shown. On apply, these same
                    // values are written to both the send and receive halves.
                    m_UDPModeCombobox.SelectedIndex = (int)udpSettings.ReceiveMode;

                    m_IPv4AddressControl.IPAddressString = udpSettings.ReceiveIPAddress;
                    m_UDPReceivePort.Value = udpSettings.RxPort;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }
        #endregion

        /// <summary>
        /// Both radio buttons share one refresh, so the panel follows whichever button changed,
        /// whether the user or the code changed it.
        /// </summary>
        private void m_SerialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommunicationsDisplay();
        }

        private void m_UDPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommunicationsDisplay();
        }

        /// <summary>
        /// Exactly one of the two settings groups is visible. Both sit at the same position on the
        /// page, so showing both at once would make them overlap.
        /// </summary>
        private void UpdateCommunicationsDisplay()
        {
            // Update comms panel
            if (m_UDPRadioButton.Checked)
            {
                m_UDPSettingsGroupbox.Visible = true;
                m_RS232GroupBox.Visible = false;
            }
            else
            {
                m_UDPSettingsGroupbox.Visible = false;
                m_RS232GroupBox.Visible = true;
            }
        }

        /// <summary>
        /// Disposes the designer components before the base class disposes the control tree.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The control required by the designer.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Designer layout. The serial button starts checked and the UDP group starts hidden, which
        /// matches the serial case of UpdateCommunicationsDisplay. Both radio buttons have
        /// AutoCheck turned off. The designer IP address is replaced by SetDefaultUdpValues in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignalTowerPropertyMain));
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TypeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.m_SignalTowerTestGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ACKNACKLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_BuzzerPictureBox = new System.Windows.Forms.PictureBox();
            this.m_LastTestedLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_LastTestedTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.m_RedLED = new Ixmebex.UIControls.Led();
            this.m_OrangeLED = new Ixmebex.UIControls.Led();
            this.m_GreenLED = new Ixmebex.UIControls.Led();
            this.m_TestLightSequenceButton = new Ixmebex.UIControls.StandardButton();
            this.m_WatchCircleAlarmCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_MRAMSAlarmCheckbox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_SignalTowerEnabledCheckbox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_RS232GroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost5 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.m_SerialRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPSettingsGroupbox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_UDPModeCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_IPv4AddressControl = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_UDPReceivePort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel14 = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddressLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_GeneralGroupBox.SuspendLayout();
            this.m_SignalTowerTestGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_BuzzerPictureBox)).BeginInit();
            this.m_RS232GroupBox.SuspendLayout();
            this.m_UDPSettingsGroupbox.SuspendLayout();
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
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(218, 98);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(60, 60);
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
            this.m_TypeLabel.Location = new System.Drawing.Point(19, 64);
            this.m_TypeLabel.Name = "m_TypeLabel";
            this.m_TypeLabel.Size = new System.Drawing.Size(33, 15);
            this.m_TypeLabel.TabIndex = 4;
            this.m_TypeLabel.Text = "Type";
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(11, 26);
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
            this.m_Name.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_Name.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Name.HighlightOnUserModify = true;
            this.m_Name.Location = new System.Drawing.Point(60, 20);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // m_SignalTowerTestGroupBox
            // 
            this.m_SignalTowerTestGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_SignalTowerTestGroupBox.Controls.Add(this.m_ACKNACKLabel);
            this.m_SignalTowerTestGroupBox.Controls.Add(this.m_BuzzerPictureBox);
            this.m_SignalTowerTestGroupBox.Controls.Add(this.m_LastTestedLabel);
            this.m_SignalTowerTestGroupBox.Controls.Add(this.m_LastTestedTextBox);
            this.m_SignalTowerTestGroupBox.Controls.Add(this.m_RedLED);
            this.m_SignalTowerTestGroupBox.Controls.Add(this.m_OrangeLED);
            this.m_SignalTowerTestGroupBox.Controls.Add(this.m_GreenLED);
            this.m_SignalTowerTestGroupBox.Controls.Add(this.m_TestLightSequenceButton);
            this.m_SignalTowerTestGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SignalTowerTestGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SignalTowerTestGroupBox.Location = new System.Drawing.Point(227, 3);
            this.m_SignalTowerTestGroupBox.Name = "m_SignalTowerTestGroupBox";
            this.m_SignalTowerTestGroupBox.Size = new System.Drawing.Size(200, 237);
            this.m_SignalTowerTestGroupBox.TabIndex = 0;
            this.m_SignalTowerTestGroupBox.TabStop = false;
            this.m_SignalTowerTestGroupBox.Text = "Signals";
            // 
            // m_ACKNACKLabel
            // 
            this.m_ACKNACKLabel.AutoSize = true;
            this.m_ACKNACKLabel.BackColor = System.Drawing.Color.Black;
            this.m_ACKNACKLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ACKNACKLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ACKNACKLabel.Location = new System.Drawing.Point(64, 90);
            this.m_ACKNACKLabel.Name = "m_ACKNACKLabel";
            this.m_ACKNACKLabel.Size = new System.Drawing.Size(65, 15);
            this.m_ACKNACKLabel.TabIndex = 8;
            this.m_ACKNACKLabel.Text = "ACK/NACK";
            // 
            // m_BuzzerPictureBox
            // 
            this.m_BuzzerPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_BuzzerPictureBox.Image")));
            this.m_BuzzerPictureBox.Location = new System.Drawing.Point(64, 21);
            this.m_BuzzerPictureBox.Name = "m_BuzzerPictureBox";
            this.m_BuzzerPictureBox.Size = new System.Drawing.Size(32, 32);
            this.m_BuzzerPictureBox.TabIndex = 6;
            this.m_BuzzerPictureBox.TabStop = false;
            // 
            // m_LastTestedLabel
            // 
            this.m_LastTestedLabel.AutoSize = true;
            this.m_LastTestedLabel.BackColor = System.Drawing.Color.Black;
            this.m_LastTestedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_LastTestedLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_LastTestedLabel.Location = new System.Drawing.Point(8, 122);
            this.m_LastTestedLabel.Name = "m_LastTestedLabel";
            this.m_LastTestedLabel.Size = new System.Drawing.Size(73, 15);
            this.m_LastTestedLabel.TabIndex = 5;
            this.m_LastTestedLabel.Text = "Last Tested:";
            // 
            // m_LastTestedTextBox
            // 
            this.m_LastTestedTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_LastTestedTextBox.BackColor = System.Drawing.Color.Black;
            this.m_LastTestedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LastTestedTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_LastTestedTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LastTestedTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LastTestedTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LastTestedTextBox.HighlightOnUserModify = true;
            this.m_LastTestedTextBox.Location = new System.Drawing.Point(11, 142);
            this.m_LastTestedTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LastTestedTextBox.MultilineSupportsEnter = false;
            this.m_LastTestedTextBox.Name = "m_LastTestedTextBox";
            this.m_LastTestedTextBox.ReadOnly = true;
            this.m_LastTestedTextBox.Size = new System.Drawing.Size(177, 26);
            this.m_LastTestedTextBox.TabIndex = 4;
            this.m_LastTestedTextBox.UserModified = false;
            // 
            // m_RedLED
            // 
            this.m_RedLED.ActiveColour = System.Drawing.Color.Red;
            this.m_RedLED.Flashing = false;
            this.m_RedLED.FlashInterval = 200;
            this.m_RedLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.m_RedLED.Location = new System.Drawing.Point(26, 19);
            this.m_RedLED.Name = "m_RedLED";
            this.m_RedLED.On = false;
            this.m_RedLED.Size = new System.Drawing.Size(32, 32);
            this.m_RedLED.TabIndex = 2;
            this.m_RedLED.Use3DBevel = true;
            // 
            // m_OrangeLED
            // 
            this.m_OrangeLED.ActiveColour = System.Drawing.Color.DarkOrange;
            this.m_OrangeLED.Flashing = false;
            this.m_OrangeLED.FlashInterval = 200;
            this.m_OrangeLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.m_OrangeLED.Location = new System.Drawing.Point(26, 49);
            this.m_OrangeLED.Name = "m_OrangeLED";
            this.m_OrangeLED.On = false;
            this.m_OrangeLED.Size = new System.Drawing.Size(32, 32);
            this.m_OrangeLED.TabIndex = 2;
            this.m_OrangeLED.Use3DBevel = true;
            // 
            // m_GreenLED
            // 
            this.m_GreenLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_GreenLED.Flashing = false;
            this.m_GreenLED.FlashInterval = 200;
            this.m_GreenLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.m_GreenLED.Location = new System.Drawing.Point(26, 79);
            this.m_GreenLED.Name = "m_GreenLED";
            this.m_GreenLED.On = false;
            this.m_GreenLED.Size = new System.Drawing.Size(32, 32);
            this.m_GreenLED.TabIndex = 2;
            this.m_GreenLED.Use3DBevel = true;
            // 
            // m_TestLightSequenceButton
            // 
            this.m_TestLightSequenceButton.BackColor = System.Drawing.Color.Transparent;
            this.m_TestLightSequenceButton.BorderWidth = 2;
            this.m_TestLightSequenceButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_TestLightSequenceButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_TestLightSequenceButton.Checked = false;
            this.m_TestLightSequenceButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_TestLightSequenceButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TestLightSequenceButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TestLightSequenceButton.HideImageWhenDisabled = false;
            this.m_TestLightSequenceButton.HorizontalImageOverlapWithText = 0;
            this.m_TestLightSequenceButton.Image = null;
            this.m_TestLightSequenceButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_TestLightSequenceButton.InsideBorderMargin = 2;
            this.m_TestLightSequenceButton.Label = "Test Sequence";
            this.m_TestLightSequenceButton.Location = new System.Drawing.Point(8, 174);
            this.m_TestLightSequenceButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_TestLightSequenceButton.Name = "m_TestLightSequenceButton";
            this.m_TestLightSequenceButton.OrangeLook = false;
            this.m_TestLightSequenceButton.PressShift = 2;
            this.m_TestLightSequenceButton.Size = new System.Drawing.Size(184, 52);
            this.m_TestLightSequenceButton.TabIndex = 0;
            this.m_TestLightSequenceButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_TestLightSequenceButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_TestLightSequenceButton.Toggle = false;
            this.m_TestLightSequenceButton.UseButtonPressedBorderColour = true;
            this.m_TestLightSequenceButton.VerticalTextShift = 0;
            this.m_TestLightSequenceButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_TestLightSequenceButton_Click);
            // 
            // m_WatchCircleAlarmCheckBox
            // 
            this.m_WatchCircleAlarmCheckBox.AutoSize = true;
            this.m_WatchCircleAlarmCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_WatchCircleAlarmCheckBox.Checked = true;
            this.m_WatchCircleAlarmCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_WatchCircleAlarmCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_WatchCircleAlarmCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_WatchCircleAlarmCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_WatchCircleAlarmCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_WatchCircleAlarmCheckBox.HighlightOnUserModify = true;
            this.m_WatchCircleAlarmCheckBox.Location = new System.Drawing.Point(9, 335);
            this.m_WatchCircleAlarmCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_WatchCircleAlarmCheckBox.Name = "m_WatchCircleAlarmCheckBox";
            this.m_WatchCircleAlarmCheckBox.Size = new System.Drawing.Size(131, 20);
            this.m_WatchCircleAlarmCheckBox.TabIndex = 7;
            this.m_WatchCircleAlarmCheckBox.Text = "Watch Circle Alarm";
            this.m_WatchCircleAlarmCheckBox.UserModified = false;
            this.m_WatchCircleAlarmCheckBox.UseVisualStyleBackColor = false;
            // 
            // m_MRAMSAlarmCheckbox
            // 
            this.m_MRAMSAlarmCheckbox.AutoSize = true;
            this.m_MRAMSAlarmCheckbox.BackColor = System.Drawing.Color.Black;
            this.m_MRAMSAlarmCheckbox.Checked = true;
            this.m_MRAMSAlarmCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_MRAMSAlarmCheckbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_MRAMSAlarmCheckbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MRAMSAlarmCheckbox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_MRAMSAlarmCheckbox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_MRAMSAlarmCheckbox.HighlightOnUserModify = true;
            this.m_MRAMSAlarmCheckbox.Location = new System.Drawing.Point(9, 305);
            this.m_MRAMSAlarmCheckbox.Margin = new System.Windows.Forms.Padding(5);
            this.m_MRAMSAlarmCheckbox.Name = "m_MRAMSAlarmCheckbox";
            this.m_MRAMSAlarmCheckbox.Size = new System.Drawing.Size(107, 20);
            this.m_MRAMSAlarmCheckbox.TabIndex = 7;
            this.m_MRAMSAlarmCheckbox.Text = "MRAMS Alarm";
            this.m_MRAMSAlarmCheckbox.UserModified = false;
            this.m_MRAMSAlarmCheckbox.UseVisualStyleBackColor = false;
            // 
            // m_SignalTowerEnabledCheckbox
            // 
            this.m_SignalTowerEnabledCheckbox.AutoSize = true;
            this.m_SignalTowerEnabledCheckbox.BackColor = System.Drawing.Color.Black;
            this.m_SignalTowerEnabledCheckbox.Checked = true;
            this.m_SignalTowerEnabledCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_SignalTowerEnabledCheckbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SignalTowerEnabledCheckbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SignalTowerEnabledCheckbox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SignalTowerEnabledCheckbox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SignalTowerEnabledCheckbox.HighlightOnUserModify = true;
            this.m_SignalTowerEnabledCheckbox.Location = new System.Drawing.Point(9, 275);
            this.m_SignalTowerEnabledCheckbox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SignalTowerEnabledCheckbox.Name = "m_SignalTowerEnabledCheckbox";
            this.m_SignalTowerEnabledCheckbox.Size = new System.Drawing.Size(146, 20);
            this.m_SignalTowerEnabledCheckbox.TabIndex = 1;
            this.m_SignalTowerEnabledCheckbox.Text = "Signal Tower Enabled";
            this.m_SignalTowerEnabledCheckbox.UserModified = false;
            this.m_SignalTowerEnabledCheckbox.UseVisualStyleBackColor = false;
            // 
            // m_RS232GroupBox
            // 
            this.m_RS232GroupBox.BackColor = System.Drawing.Color.Black;
            this.m_RS232GroupBox.Controls.Add(this.elementHost5);
            this.m_RS232GroupBox.Controls.Add(this.elementHost4);
            this.m_RS232GroupBox.Controls.Add(this.elementHost3);
            this.m_RS232GroupBox.Controls.Add(this.m_PortLabel);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel6);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel5);
            this.m_RS232GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RS232GroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RS232GroupBox.Location = new System.Drawing.Point(3, 134);
            this.m_RS232GroupBox.Name = "m_RS232GroupBox";
            this.m_RS232GroupBox.Size = new System.Drawing.Size(218, 133);
            this.m_RS232GroupBox.TabIndex = 20;
            this.m_RS232GroupBox.TabStop = false;
            this.m_RS232GroupBox.Text = "Comms Settings";
            // 
            // elementHost5
            // 
            this.elementHost5.Location = new System.Drawing.Point(104, 96);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new System.Drawing.Size(105, 26);
            this.elementHost5.TabIndex = 53;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_DataParityStopComboBox;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(104, 57);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(105, 26);
            this.elementHost4.TabIndex = 53;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_BaudRateComboBox;
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(104, 19);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(105, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_PortCombo;
            // 
            // m_PortLabel
            // 
            this.m_PortLabel.AutoSize = true;
            this.m_PortLabel.BackColor = System.Drawing.Color.Black;
            this.m_PortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_PortLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_PortLabel.Location = new System.Drawing.Point(67, 24);
            this.m_PortLabel.Name = "m_PortLabel";
            this.m_PortLabel.Size = new System.Drawing.Size(29, 15);
            this.m_PortLabel.TabIndex = 13;
            this.m_PortLabel.Text = "Port";
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(3, 100);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(96, 15);
            this.standardLabel6.TabIndex = 17;
            this.standardLabel6.Text = "Data-Parity-Stop";
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(31, 62);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(65, 15);
            this.standardLabel5.TabIndex = 15;
            this.standardLabel5.Text = "Baud Rate";
            // 
            // m_UDPRadioButton
            // 
            this.m_UDPRadioButton.AllowClick = true;
            this.m_UDPRadioButton.AutoCheck = false;
            this.m_UDPRadioButton.AutoSize = true;
            this.m_UDPRadioButton.BackColor = System.Drawing.Color.Black;
            this.m_UDPRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UDPRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPRadioButton.HighlightOnUserModify = true;
            this.m_UDPRadioButton.Location = new System.Drawing.Point(144, 109);
            this.m_UDPRadioButton.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPRadioButton.Name = "m_UDPRadioButton";
            this.m_UDPRadioButton.Size = new System.Drawing.Size(52, 20);
            this.m_UDPRadioButton.TabIndex = 26;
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
            this.m_SerialRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SerialRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SerialRadioButton.HighlightOnUserModify = true;
            this.m_SerialRadioButton.Location = new System.Drawing.Point(77, 109);
            this.m_SerialRadioButton.Margin = new System.Windows.Forms.Padding(5);
            this.m_SerialRadioButton.Name = "m_SerialRadioButton";
            this.m_SerialRadioButton.Size = new System.Drawing.Size(57, 20);
            this.m_SerialRadioButton.TabIndex = 25;
            this.m_SerialRadioButton.TabStop = true;
            this.m_SerialRadioButton.Text = "Serial";
            this.m_SerialRadioButton.UserModified = false;
            this.m_SerialRadioButton.UseVisualStyleBackColor = false;
            this.m_SerialRadioButton.CheckedChanged += new System.EventHandler(this.m_SerialRadioButton_CheckedChanged);
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(9, 112);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(50, 15);
            this.standardLabel1.TabIndex = 24;
            this.standardLabel1.Text = "Comms";
            // 
            // m_UDPSettingsGroupbox
            // 
            this.m_UDPSettingsGroupbox.BackColor = System.Drawing.Color.Black;
            this.m_UDPSettingsGroupbox.Controls.Add(this.elementHost2);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPv4AddressControl);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_UDPReceivePort);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel7);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel14);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPAddressLabel);
            this.m_UDPSettingsGroupbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPSettingsGroupbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPSettingsGroupbox.Location = new System.Drawing.Point(3, 134);
            this.m_UDPSettingsGroupbox.Name = "m_UDPSettingsGroupbox";
            this.m_UDPSettingsGroupbox.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.m_UDPSettingsGroupbox.Size = new System.Drawing.Size(218, 133);
            this.m_UDPSettingsGroupbox.TabIndex = 27;
            this.m_UDPSettingsGroupbox.TabStop = false;
            this.m_UDPSettingsGroupbox.Text = "UDP Settings";
            this.m_UDPSettingsGroupbox.Visible = false;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(60, 22);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(150, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_UDPModeCombobox;
            // 
            // m_IPv4AddressControl
            // 
            this.m_IPv4AddressControl.AutoSize = true;
            this.m_IPv4AddressControl.BackColor = System.Drawing.Color.Black;
            this.m_IPv4AddressControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IPv4AddressControl.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_IPv4AddressControl.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IPv4AddressControl.HighlightOnUserModify = true;
            this.m_IPv4AddressControl.IPAddress = ((System.Net.IPAddress)(resources.GetObject("m_IPv4AddressControl.IPAddress")));
            this.m_IPv4AddressControl.IPAddressString = "192.168.179.100";
            this.m_IPv4AddressControl.Location = new System.Drawing.Point(52, 56);
            this.m_IPv4AddressControl.MaximumSize = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.MinimumSize = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.Name = "m_IPv4AddressControl";
            this.m_IPv4AddressControl.ReadOnly = false;
            this.m_IPv4AddressControl.Size = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.TabIndex = 28;
            this.m_IPv4AddressControl.UserModified = false;
            this.m_IPv4AddressControl.Valid = true;
            // 
            // m_UDPReceivePort
            // 
            this.m_UDPReceivePort.AllowNegative = true;
            this.m_UDPReceivePort.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_UDPReceivePort.BackColor = System.Drawing.Color.Black;
            this.m_UDPReceivePort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_UDPReceivePort.DecimalPlaces = ((uint)(0u));
            this.m_UDPReceivePort.FireUACChangeEventOnUpdate = false;
            this.m_UDPReceivePort.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_UDPReceivePort.ForeColor = System.Drawing.Color.LightBlue;
            this.m_UDPReceivePort.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UDPReceivePort.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPReceivePort.HighlightOnUserModify = true;
            this.m_UDPReceivePort.Increment = 1;
            this.m_UDPReceivePort.InvalidValue = "";
            this.m_UDPReceivePort.Location = new System.Drawing.Point(52, 89);
            this.m_UDPReceivePort.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPReceivePort.MaxValue = 65535D;
            this.m_UDPReceivePort.MinValue = 0D;
            this.m_UDPReceivePort.Name = "m_UDPReceivePort";
            this.m_UDPReceivePort.Size = new System.Drawing.Size(72, 26);
            this.m_UDPReceivePort.TabIndex = 27;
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
            this.standardLabel7.Location = new System.Drawing.Point(3, 94);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(47, 15);
            this.standardLabel7.TabIndex = 26;
            this.standardLabel7.Text = "Rx Port";
            // 
            // standardLabel14
            // 
            this.standardLabel14.AutoSize = true;
            this.standardLabel14.BackColor = System.Drawing.Color.Black;
            this.standardLabel14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel14.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel14.Location = new System.Drawing.Point(9, 26);
            this.standardLabel14.Name = "standardLabel14";
            this.standardLabel14.Size = new System.Drawing.Size(39, 15);
            this.standardLabel14.TabIndex = 18;
            this.standardLabel14.Text = "Mode";
            // 
            // m_IPAddressLabel
            // 
            this.m_IPAddressLabel.AutoSize = true;
            this.m_IPAddressLabel.BackColor = System.Drawing.Color.Black;
            this.m_IPAddressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_IPAddressLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_IPAddressLabel.Location = new System.Drawing.Point(3, 61);
            this.m_IPAddressLabel.Name = "m_IPAddressLabel";
            this.m_IPAddressLabel.Size = new System.Drawing.Size(49, 15);
            this.m_IPAddressLabel.TabIndex = 11;
            this.m_IPAddressLabel.Text = "IP Addr.";
            // 
            // SignalTowerPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_UDPSettingsGroupbox);
            this.Controls.Add(this.m_RS232GroupBox);
            this.Controls.Add(this.m_UDPRadioButton);
            this.Controls.Add(this.m_SerialRadioButton);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_WatchCircleAlarmCheckBox);
            this.Controls.Add(this.m_SignalTowerEnabledCheckbox);
            this.Controls.Add(this.m_MRAMSAlarmCheckbox);
            this.Controls.Add(this.m_SignalTowerTestGroupBox);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Name = "SignalTowerPropertyMain";
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.m_SignalTowerTestGroupBox.ResumeLayout(false);
            this.m_SignalTowerTestGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_BuzzerPictureBox)).EndInit();
            this.m_RS232GroupBox.ResumeLayout(false);
            this.m_RS232GroupBox.PerformLayout();
            this.m_UDPSettingsGroupbox.ResumeLayout(false);
            this.m_UDPSettingsGroupbox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected StandardGroupBox m_GeneralGroupBox;
        protected StandardLabel m_TypeLabel;
        protected StandardLabel m_NameLabel;
        protected StandardTextBox m_Name;
        protected StandardGroupBox m_SignalTowerTestGroupBox;
        /// <summary>
        /// Disabled in the constructor. Only device updates or applying the enabled checkbox turn
        /// it back on.
        /// </summary>
        private StandardButton m_TestLightSequenceButton;
        private Led m_RedLED;
        private Led m_OrangeLED;
        private Led m_GreenLED;
        private StandardLabel m_LastTestedLabel;
        /// <summary>
        /// A read-only box whose text is set in code, either from device updates or when a test
        /// starts.
        /// </summary>
        private StandardTextBox m_LastTestedTextBox;
        private StandardCheckBox m_SignalTowerEnabledCheckbox;
        private PictureBox m_BuzzerPictureBox;
        private StandardCheckBox m_WatchCircleAlarmCheckBox;
        private StandardCheckBox m_MRAMSAlarmCheckbox;
        private StandardLabel m_ACKNACKLabel;
        private StandardGroupBox m_RS232GroupBox;
        protected StandardLabel m_PortLabel;
        private StandardLabel standardLabel6;
        private StandardLabel standardLabel5;
        private StandardRadioButton m_UDPRadioButton;
        private StandardRadioButton m_SerialRadioButton;
        protected StandardLabel standardLabel1;
        private StandardGroupBox m_UDPSettingsGroupbox;
        private IPv4AddressControl m_IPv4AddressControl;
        /// <summary>
        /// The designer limits it to the range 0 to 65535 with no decimal places.
        /// </summary>
        protected NumericBox m_UDPReceivePort;
        private StandardLabel standardLabel7;
        private StandardLabel standardLabel14;
        private StandardLabel m_IPAddressLabel;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// Each ProteusCombo is placed in the page through its own ElementHost, set as that host's
        /// Child.
        /// </summary>
        private ProteusCombo m_TypeCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private ProteusCombo m_UDPModeCombobox;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private ProteusCombo m_PortCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private ProteusCombo m_DataParityStopComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private ProteusCombo m_BaudRateComboBox;
    }
}
