/*
 * Keeps one output telegram's settings in a ReportUIProperties object (Props) in step with the
 * controls on three tabs: Comms, Advanced and Defaults. A caller sets Props and
 * AvailableSerialPorts and calls UpdateControlsFromProperties to fill the controls. It later calls
 * UpdatePropertiesFromControls to copy back only the controls whose UserModified flag is set; the
 * returned bool says whether the port settings passed their checks. The UserModified flags are the
 * state shared by both directions: loading sets them from ShowAllFieldsUserModified and
 * ShowAdvancedFieldsUserModified, and the selection handlers set them when they preset values.
 * SetBeaconDefaultProperties fills the beacon default drop-downs and needs Props.Report and
 * Props.ReferenceFrameManager, while child control changes reach the host through
 * UnitAwareControlChangeEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Helpers;
using Ixmebex.UI.Helpers;
using Ixmebex.UI.Interfaces;
using Ixmebex.UIControls.Properties;
using Ixmebex.UID;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Ixmebex.UIControls {
    public partial class ReportPropertiesCtrl : BaseUserControl {
        /// <summary>
        /// Set to true only inside ForceAdvancedTabToFront and never cleared there, so once forced,
        /// every later UpdateControlsFromProperties brings the Advanced tab forward again.
        /// </summary>
        private bool m_bForceAdvancedTabToFront;

        /// <summary>
        /// Single event through which unit-aware control changes, combo changes and Port selections
        /// all reach the host.
        /// </summary>
        public event UnitAwareControlChangeDelegate UnitAwareControlChangeEvent;

        /// <summary>
        /// Text of the first Port entry; selecting it switches the Comms tab to UDP, and when
        /// loading, any CommsPort string containing it is treated as UDP.
        /// </summary>
        private static readonly string s_sComboBoxUDPOption = "UDP";

        /// <summary>
        /// Serial port names listed after the UDP entry each time UpdateControlsFromProperties
        /// rebuilds the Port list; it starts as an empty array so that rebuild never receives null.
        /// </summary>
        public string[] AvailableSerialPorts { get; set; }

        /// <summary>
        /// Settings object read and written by the update methods, most of which use it without a
        /// null check, so it must be assigned before they run.
        /// </summary>
        public ReportUIProperties Props { get; set; }

        // For all fields
        public bool ShowAllFieldsUserModified { get; set; }

        // For Advanced fields
        public bool ShowAdvancedFieldsUserModified { get; set; }

        /// <summary>
        /// Selects Advanced only when asked and the control holds exactly two pages, which is the
        /// case once Advanced or Defaults has been removed from the designer's three; every other
        /// call selects Comms. Exceptions from the tab control are logged, not thrown.
        /// </summary>
        public void ForceAdvancedTabToFront(bool bForceIt) {
            try {
                if (bForceIt && (m_TabControl.TabPages.Count == 2)) {
                    m_bForceAdvancedTabToFront = bForceIt;
                    m_TabControl.SelectedTab = m_AdvancedTabPage;
                }
                else {
                    m_TabControl.SelectedTab = m_CommsTabPage;
                }
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Remembered so UpdateControlsFromProperties can reapply the tab layout and skip loading
        /// the Advanced fields while that tab is hidden.
        /// </summary>
        private bool m_bShowAdvancedTab = true;
        private bool m_bShowDefaultsTab = true;

        /// <summary>
        /// Records the choice before touching the tab control, so the flag holds even if adding or
        /// removing the page throws and is only logged.
        /// </summary>
        public void ShowAdvancedTab(bool bShow) {
            try {
                m_bShowAdvancedTab = bShow;

                if (m_bShowAdvancedTab) {
                    m_TabControl.AddPage(m_AdvancedTabPage);
                }
                else {
                    m_TabControl.RemovePage(m_AdvancedTabPage);
                }
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
        }

        public void ShowDefaultsTab(bool bShow) {
            try {
                m_bShowDefaultsTab = bShow;
                if (m_bShowDefaultsTab) {
                    m_TabControl.AddPage(m_DefaultsTabPage);
                }
                else {
                    m_TabControl.RemovePage(m_DefaultsTabPage);
                }
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Wires the WPF combo selection handlers and the change forwarders, applies the current
        /// colour scheme, and attaches a tooltip to the blank-field check box.
        /// </summary>
        public ReportPropertiesCtrl() {
            InitializeComponent();
            AvailableSerialPorts = new string[0];

            m_PortCombo.SelectionChangedEvent += M_PortCombo_SelectionChangedEvent;
            m_FrameOfReferenceComboBox.ComboBox.SelectionChangedEvent += ComboBox_SelectionChangedEvent;
            m_UDPModeCombobox.SelectionChangedEvent += M_UDPModeCombobox_SelectionChangedEvent;

            // Both helpers walk the Controls tree, so every matching child then reports through
            // the handlers below.
            Helpers.SubscribeToUnitAwareControlChanges(Controls, UnitAwareControlChangeHandler);
            UACHelper.SubscribeToProteusComboChanges(Controls, ProteusComboChangeHandler);

            SettingDayTimeColorsChanged();

            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(m_SendZeroForBlankFieldsCheckBox, "Required for compatibility with ViewPoint");
        }

        /// <summary>
        /// Recolours the hosted combos from the saved scheme before the base class applies its own
        /// colours.
        /// </summary>
        protected override void SettingDayTimeColorsChanged() {
            UACHelper.SetProteusComboColours(Controls, Settings.Default.ColourScheme);
            base.SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Shows the index check box only for reports that have an index property, and leaves it as
        /// it is when Props or its Report is null.
        /// </summary>
        private void ShowHideAllowMultipleIndexCheckBox() {
            if ((Props != null) && (Props.Report != null)) {
                m_UserDefinedIndex.Visible = Props.Report.HasIndexProperty;
            }
        }

        /// <summary>
        /// Combo changes arrive with a different args type, so they are re-raised as a
        /// LocalizedTextChanged change with empty texts, giving listeners one event shape.
        /// </summary>
        private void ProteusComboChangeHandler(object sender, UACChangeEventArgs2 uacChangeEventArgs2) {
            UnitAwareControlChangeEvent?.Invoke(sender, new UnitAwareControlChangeEventArgs(ChangeType.LocalizedTextChanged, "", ""));
        }

        private void UnitAwareControlChangeHandler(object sender, UnitAwareControlChangeEventArgs args) {
            UnitAwareControlChangeEvent?.Invoke(sender, args);
        }

        /// <summary>
        /// Shows the UDP or RS232 group for the chosen port and marks that group's controls as
        /// user-modified. The next UpdatePropertiesFromControls therefore copies their current
        /// values even if the user touches nothing else.
        /// </summary>
        private void M_PortCombo_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            try {
                // While the UI is locked the handler returns at once, so selections made during a
                // lock leave the groups and flags as they were.
                if (SystemManager.UILockState.IsUILocked()) {
                    return;
                }

                if (m_PortCombo.SelectedItem != null) {
                    if (m_PortCombo.SelectedItem.ToString() == s_sComboBoxUDPOption) {
                        m_UDPSettingsGroupbox.Visible = true;
                        m_RS232SettingsGroupBox.Visible = false;
                        // Resets the UDP mode to the first entry each time UDP is chosen,
                        // discarding any mode picked before.
                        m_UDPModeCombobox.SelectedIndex = 0;
                        m_UDPModeCombobox.UserModified = true;
                        m_IPv4AddressControl.UserModified = true;
                        m_UDPTransmitPort.UserModified = true;
                    }
                    else {
                        m_UDPSettingsGroupbox.Visible = false;
                        m_RS232SettingsGroupBox.Visible = true;

                        m_BaudRateCombo.UserModified = true;
                        m_DataParityStopComboBox.UserModified = true;
                    }
                }
                else {
                    // A cleared selection is treated like a serial port: the RS232 group is shown
                    // and its two combos are flagged.
                    m_UDPSettingsGroupbox.Visible = false;
                    m_RS232SettingsGroupBox.Visible = true;

                    m_BaudRateCombo.UserModified = true;
                    m_DataParityStopComboBox.UserModified = true;
                }

                // Raised after either branch, always as a localized text change from the Port
                // combo.
                UnitAwareControlChangeEvent?.Invoke(m_PortCombo, new UnitAwareControlChangeEventArgs(ChangeType.LocalizedTextChanged));
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Presets the address and transmit port for the chosen UDP mode, then leaves both inputs
        /// editable and flagged as modified so UpdatePropertiesFromControls stores the presets.
        /// </summary>
        private void M_UDPModeCombobox_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            try {
                if (SystemManager.UILockState.IsUILocked()) {
                    return;
                }

                // The index is cast straight to UDPTransferMode, which works because
                // UpdateControlsFromProperties fills this list from Enum.GetNames. An index
                // matching no case skips the presets but still runs the steps after the switch.
                switch ((UDPTransferMode)m_UDPModeCombobox.SelectedIndex) {
                    case UDPTransferMode.Broadcast:
                        m_IPv4AddressControl.BroadcastAddress = true;
                        m_IPv4AddressControl.IPAddressString = "192.168.179.255";
                        m_UDPTransmitPort.Value = 2884;
                        m_IPv4AddressControl.ReadOnly = true;
                        m_IPv4AddressControl.Enabled = false;
                        m_IPv4AddressControl.UserModified = false;
                        m_UDPTransmitPort.Enabled = true;
                        break;
                    case UDPTransferMode.MulitCast:
                        m_IPv4AddressControl.BroadcastAddress = false;
                        m_IPv4AddressControl.IPAddressString = "239.0.0.222";
                        m_UDPTransmitPort.Value = 2222;
                        break;
                    case UDPTransferMode.Unicast:
                        m_IPv4AddressControl.BroadcastAddress = false;
                        m_IPv4AddressControl.IPAddressString = "127.0.0.1";
                        m_UDPTransmitPort.Value = 2804;
                        break;
                }

                m_IPv4AddressControl.ReadOnly = false;
                m_IPv4AddressControl.Enabled = true;
                m_IPv4AddressControl.UserModified = true;
                m_UDPTransmitPort.ReadOnly = false;
                m_UDPTransmitPort.Enabled = true;
                m_UDPTransmitPort.UserModified = true;
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
        }

        private bool IsMulticastAddressValid(IPAddress ip) {
            bool bRetVal = false;
            try {
                // 224.0.1.0 to 239.255.255.255
                string[] ipSegment = ip.ToString().Split('.');
                short fourthSegment = Convert.ToInt16(ipSegment[0]);
                short thirdSegment = Convert.ToInt16(ipSegment[1]);
                short secondSegment = Convert.ToInt16(ipSegment[2]);
                short firstSegment = Convert.ToInt16(ipSegment[3]);

                if ((fourthSegment >= 224) && (fourthSegment <= 239) && ((thirdSegment >= 0) && (thirdSegment <= 255))) {
                    if ((fourthSegment == 224 && (thirdSegment >= 1 || secondSegment >= 1) && secondSegment <= 255) || ((fourthSegment > 224 && secondSegment >= 0 && secondSegment <= 255)))
                        if (firstSegment >= 0 && firstSegment <= 255) {
                            bRetVal = true;
                        }
                }
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
            return bRetVal;
        }

        /// <summary>
        /// Copies user-modified control values into Props and returns true only when a port is
        /// selected and its serial or UDP settings check out. With no port selected nothing about
        /// the port is written and the result is false, while failed UDP checks also show a dialog.
        /// </summary>
        public bool UpdatePropertiesFromControls() {
            bool bValuesValid = false;

            try {
                bool bIPAddressValid = false;
                bool bTxPortValid = false;

                // Refreshes the index check box visibility from the current report before any
                // value is read.
                ShowHideAllowMultipleIndexCheckBox();

                // Each field is copied only when its control is flagged as modified, so untouched
                // fields keep the values already in Props.
                if (m_UserDefinedIndex.UserModified) {
                    Props.UserDefinedIndexes = m_UserDefinedIndex.Checked;
                }

                if (m_TelegramNameTextBox.UserModified) {
                    Props.TelegramName = m_TelegramNameTextBox.Text;
                }

                if (m_TelegramSpacingNumericBox.UserModified) {
                    // Numeric boxes hold doubles and the cast truncates, so 12.9 would store 12,
                    // although the designer gives this box zero decimal places.
                    Props.MinTelegramSpacingMilliseconds = (int)m_TelegramSpacingNumericBox.Value;
                }

                if (m_TelegramCountNumericBox.UserModified) {
                    Props.TelegramCount = (int)m_TelegramCountNumericBox.Value;
                }

                if (m_OutputSDLimitDistanceBox.UserModified) {
                    Props.TelegramOutputSDLimit_m = m_OutputSDLimitDistanceBox.Distance;
                }

                if (m_SDScaleFactorNumericBox.UserModified) {
                    Props.SDScaleFactor = m_SDScaleFactorNumericBox.Value;
                }

                if (m_InvertPitchCheckBox.UserModified) {
                    Props.InvertPitch = m_InvertPitchCheckBox.Checked;
                }

                if (m_InvertRollCheckBox.UserModified) {
                    Props.InvertRoll = m_InvertRollCheckBox.Checked;
                }

                if (m_UserDefinedIndex.UserModified) {
                    Props.UserDefinedIndexes = m_UserDefinedIndex.Checked;
                }

                if (m_SSBOnSubseaVehicleCheckBox.UserModified) {
                    Props.AllowSSBOnSubseaVehicle = m_SSBOnSubseaVehicleCheckBox.Checked;
                }

                if (m_SendZeroForBlankFieldsCheckBox.UserModified) {
                    Props.SendZeroForBlankFields = m_SendZeroForBlankFieldsCheckBox.Checked;
                }

                // Written on every call, unlike the other fields, so this property always mirrors
                // the frame combo.
                Props.BeaconDefaultSelectedFrameOfReference = m_FrameOfReferenceComboBox.SelectedFrameOfReference;

                if (m_OrientationComboBox.UserModified) {
                    // The combo holds description strings, so the selected text is mapped back to
                    // the enum value whose description matches it.
                    Props.BeaconDefaultOrientation = (ReportOrientation)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportOrientation), m_OrientationComboBox.SelectedItem.ToString());
                }

                if (m_SourceComboBox.UserModified) {
                    Props.BeaconDefaultSource = (ReportSource)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportSource), m_SourceComboBox.SelectedItem.ToString());
                }

                // Only once the port combo has been initialized
                if (m_PortCombo.SelectedItem != null) {
                    // Any entry other than the UDP one is a serial port name and becomes CommsPort
                    // as it stands; the address and port flags are set true because they do not
                    // apply to serial.
                    if (m_PortCombo.SelectedItem as string != s_sComboBoxUDPOption) {
                        bIPAddressValid = true;
                        bTxPortValid = true;
                        Props.CommsPort = m_PortCombo.SelectedItem as string;

                        if (m_BaudRateCombo.UserModified) {
                            // Baud rate items are ints, so SelectedItem is unboxed directly; the
                            // matching Modified flag is set with each serial value.
                            Props.BaudRate = (int)m_BaudRateCombo.SelectedItem;
                            Props.BaudRateModified = true;
                        }

                        if (m_DataParityStopComboBox.UserModified) {
                            Props.DataParityStop = (DataParityStop)EnumSupport.GetEnumFromDescriptionAttribute(typeof(DataParityStop), m_DataParityStopComboBox.SelectedItem.ToString());
                            Props.DataParityStopModified = true;
                        }
                        bValuesValid = true;
                    }
                    else {
                        // UDP Comms
                        if (m_IPv4AddressControl.Valid) {
                            bIPAddressValid = true;
                            // Only update report properties from controls, if control has change occured (by UserModified check) or if we are showing the control data for the first time on selecting a report from the Report selector grid.
                            if (m_IPv4AddressControl.UserModified) {
                                Props.IPAddress = m_IPv4AddressControl.IPAddressString;
                            }
                        }

                        if (m_UDPTransmitPort.Valid) {
                            bTxPortValid = true;
                            if (m_UDPTransmitPort.UserModified) {
                                Props.TransmitPort = (int)m_UDPTransmitPort.Value;
                            }
                        }

                        // CommsPort is rebuilt only when both the address and the port are valid;
                        // otherwise the else branch reports the errors and CommsPort keeps its old
                        // value.
                        if (m_IPv4AddressControl.Valid & bTxPortValid) {
                            if (m_UDPModeCombobox.UserModified) {
                                Props.UDPTransferMode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;
                            }

                            // Formatted from the Props values rather than the controls, so a
                            // control the user left untouched contributes the value already
                            // stored.
                            Props.CommsPort = EthernetHelpers.FormatUDPSettings(Props.UDPTransferMode,
                                                                                Props.IPAddress, Props.TransmitPort,
                                                                                Props.UDPTransferMode, Props.IPAddress, 0, "");

                            if (Props.UDPTransferMode == UDPTransferMode.MulitCast) {
                                // Replaces the earlier true with the range check. An out-of-range
                                // address shows a dialog and makes the method return false, even
                                // though CommsPort was already rebuilt just above.
                                bIPAddressValid = IsMulticastAddressValid(m_IPv4AddressControl.IPAddress);

                                if (!bIPAddressValid) {
                                    MessageForm.ShowDialog("IP Address not valid.\n\r\n\r Please use addresses from 224.0.1.0 to 239.255.255.255", MessageBoxButtons.OK, false,
                                                           FormStartPosition.CenterScreen);
                                }
                            }
                            else if (Props.UDPTransferMode == UDPTransferMode.Broadcast) {
                                if (m_IPv4AddressControl.IPAddressString == "255.255.255.255") {
                                    bIPAddressValid = true;
                                }

                                if (!bIPAddressValid) {
                                    MessageForm.ShowDialog("IP Address not valid.\n\r\n\r Please use address 255.255.255.255", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                                }
                            }
                            else {
                                bIPAddressValid = true;
                            }

                            // The result is true only when both the address and the port flags end
                            // up true.
                            bValuesValid = (bIPAddressValid & bTxPortValid);
                        }
                        else {
                            // Builds one message that names the invalid inputs. With both invalid
                            // it reads "IP Address and Tx Port  not valid.", and with only the
                            // port invalid it reads "Tx Port  not valid.".
                            string strErrors = string.Empty;
                            if (!bIPAddressValid) {
                                strErrors += "IP Address";
                            }

                            if (!bIPAddressValid && !bTxPortValid) {
                                strErrors += " and ";
                            }

                            if (!bTxPortValid) {
                                strErrors += "Tx Port ";
                            }

                            strErrors += " not valid.";

                            MessageForm.ShowDialog(strErrors, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                        }
                    }
                }
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
                // Any exception is logged and its full text is shown to the user, and the method
                // returns the result as it stood when the exception was thrown.
                MessageBox.Show(ex.ToString());
            }

            return bValuesValid;
        }

        public void ShowAllowSSBOnSubseaVehicle(bool bShow) {
            // The check box and its label are toggled together; the designer starts both hidden.
            m_SSBOnSubseaVehicleCheckBox.Visible = bShow;
            m_SSBOnSubseaVehicleLabel.Visible = bShow;
        }

        public void ShowSendZeroForBlankFields(bool bShow) {
            // The check box and its label are toggled together; the designer starts both hidden.
            m_SendZeroForBlankFieldsCheckBox.Visible = bShow;
            m_SendZeroForBlankFieldsLabel.Visible = bShow;
        }

        /// <summary>
        /// Fills the controls from Props after reapplying the tab layout, then sets each
        /// UserModified flag from ShowAllFieldsUserModified, or for Advanced fields from either
        /// flag. A following UpdatePropertiesFromControls therefore copies either every loaded
        /// field or only later edits.
        /// </summary>
        public void UpdateControlsFromProperties() {
            try {
                ShowAdvancedTab(m_bShowAdvancedTab);
                ForceAdvancedTabToFront(m_bForceAdvancedTabToFront);

                // Ensure we indicate to the user when updating the telegram name to report selector grid 
                m_TelegramNameTextBox.Text = Props.TelegramName;
                // When ShowAllFieldsUserModified is false, the loaded name counts as unchanged
                // until the user edits it.
                m_TelegramNameTextBox.UserModified = ShowAllFieldsUserModified;

                // Advanced and Defaults values are loaded only while the Advanced tab is shown;
                // otherwise those controls keep their earlier values and flags.
                if (m_bShowAdvancedTab) {
                    m_TelegramSpacingNumericBox.Value = Props.MinTelegramSpacingMilliseconds;

                    m_TelegramCountNumericBox.Value = Props.TelegramCount;
                    m_OutputSDLimitDistanceBox.Distance = Props.TelegramOutputSDLimit_m;
                    m_SDScaleFactorNumericBox.Value = Props.SDScaleFactor;
                    m_InvertPitchCheckBox.Checked = Props.InvertPitch;
                    m_InvertRollCheckBox.Checked = Props.InvertRoll;
                    m_UserDefinedIndex.Checked = Props.UserDefinedIndexes;
                    m_SSBOnSubseaVehicleCheckBox.Checked = Props.AllowSSBOnSubseaVehicle;
                    m_SendZeroForBlankFieldsCheckBox.Checked = Props.SendZeroForBlankFields;
                    m_FrameOfReferenceComboBox.SelectedFrameOfReference = Props.BeaconDefaultSelectedFrameOfReference;
                    // Selects the entry whose text equals the enum's description, the same text
                    // the combo was filled with.
                    m_OrientationComboBox.SelectedIndex = m_OrientationComboBox.FindStringExact(Props.BeaconDefaultOrientation.GetDescriptionAttributeFromEnumValue());
                    m_SourceComboBox.SelectedIndex = m_SourceComboBox.FindStringExact(Props.BeaconDefaultSource.GetDescriptionAttributeFromEnumValue());

                    if ((Props != null) && (Props.Report != null)) {
                        m_UserDefinedIndex.Visible = Props.Report.HasIndexProperty;
                        m_AllowDuplicateIndexLabel.Visible = Props.Report.HasIndexProperty;
                    }

                    // Either flag marks every Advanced and Defaults field as modified, so all of
                    // them are written back on the next save.
                    m_TelegramSpacingNumericBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_TelegramCountNumericBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_OutputSDLimitDistanceBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_SDScaleFactorNumericBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_InvertPitchCheckBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_InvertRollCheckBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_UserDefinedIndex.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_SSBOnSubseaVehicleCheckBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_SendZeroForBlankFieldsCheckBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_FrameOfReferenceComboBox.ComboBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_OrientationComboBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                    m_SourceComboBox.UserModified = ((ShowAllFieldsUserModified) || (ShowAdvancedFieldsUserModified));
                }

                // The Port list is rebuilt on every load, with the UDP entry first and the serial
                // ports after it.
                m_PortCombo.Clear();
                m_PortCombo.Add(s_sComboBoxUDPOption);
                m_PortCombo.AddRange(AvailableSerialPorts);

                m_UDPModeCombobox.Clear();
                m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));

                if (!string.IsNullOrEmpty(Props.CommsPort)) {
                    // Stored UDP settings are recognised by containing the UDP entry text; any
                    // other value is selected only if it matches a serial port name in the list.
                    if (Props.CommsPort.Contains(s_sComboBoxUDPOption)) {
                        m_PortCombo.SelectedItem = s_sComboBoxUDPOption;
                    }
                    else {
                        m_PortCombo.SelectedItem = Props.CommsPort;
                    }
                }

                m_PortCombo.UserModified = ShowAllFieldsUserModified;

                // The lists are refilled and reset here, and the stored serial values are applied
                // after the UDP block below.
                m_BaudRateCombo.Clear();
                m_BaudRateCombo.AddRange(PortSettings.Baudrates);
                m_BaudRateCombo.SelectedItem = 0;

                m_DataParityStopComboBox.Clear();
                m_DataParityStopComboBox.AddRange(GeneralUIHelpers.GetDataParityStopBitOptions());
                m_DataParityStopComboBox.SelectedIndex = 0;

                // Runs after the port selection, so the decoded mode, address and ports replace
                // any presets the selection handlers may have written.
                if (EthernetHelpers.IsUDPSettings(Props.CommsPort)) {
                    try {
                        UDPSettings udpSettings = EthernetHelpers.DecodeUDPString(Props.CommsPort);
                        UDPTransferMode udpTransferMode = udpSettings.TransmitMode;

                        // The enum value is used as the list index, which matches the
                        // Enum.GetNames order when the values run 0, 1, 2 in declaration order.
                        m_UDPModeCombobox.SelectedIndex = (int)udpTransferMode;
                        m_UDPModeCombobox.UserModified = ShowAllFieldsUserModified;
                        m_IPv4AddressControl.IPAddressString = udpSettings.ReceiveIPAddress;
                        m_IPv4AddressControl.UserModified = ShowAllFieldsUserModified;
                        m_UDPTransmitPort.Value = udpSettings.TxPort;
                        m_UDPTransmitPort.UserModified = ShowAllFieldsUserModified;
                        // The receive port is filled, but the designer keeps its box hidden and
                        // disabled.
                        m_UDPReceivePort.Value = udpSettings.RxPort;
                    }
                    catch (Exception ex) {
                        // A string that fails to decode is logged, and the UDP controls keep their
                        // previous contents.
                        WindowsEvent.Log(ex.ToString());
                    }
                }

                // The stored baud rate and framing are applied whatever the port type, so the
                // RS232 group always shows the values held in Props.
                m_BaudRateCombo.SelectedItem = Props.BaudRate;
                m_BaudRateCombo.UserModified = ShowAllFieldsUserModified;
                m_DataParityStopComboBox.SelectedItem = Props.DataParityStop.GetDescriptionAttributeFromEnumValue();
                m_DataParityStopComboBox.UserModified = ShowAllFieldsUserModified;
            }
            catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// True when the name is non-empty and each numeric Advanced input reports Valid; the check
        /// boxes and the Defaults combos are not checked.
        /// </summary>
        public bool AdvancedControlsValid() {
            return ((m_TelegramNameTextBox.Text.Length > 0) && (m_TelegramSpacingNumericBox.Valid) && m_TelegramCountNumericBox.Valid && (m_OutputSDLimitDistanceBox.Valid) && (m_SDScaleFactorNumericBox.Valid));
        }

        /// <summary>
        /// False when no port is chosen; otherwise it checks only the group that applies, the
        /// address and Tx port for UDP, or the baud and framing selections for serial.
        /// </summary>
        public bool PortControlsValid() {
            bool bRetVal = (m_PortCombo.SelectedItem != null);

            if (bRetVal) {
                if (m_PortCombo.SelectedItem as string == s_sComboBoxUDPOption) {
                    bRetVal = bRetVal && (m_IPv4AddressControl.Valid);
                    bRetVal = bRetVal && (m_UDPTransmitPort.Valid);
                }
                else {
                    bRetVal = bRetVal && (m_BaudRateCombo.SelectedItem != null);
                    bRetVal = bRetVal && (m_DataParityStopComboBox.SelectedItem != null);
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// ORs the UserModified flag of every editable control; the receive port is not included.
        /// </summary>
        public bool AtLeastOneFieldModified() {
            return (m_TelegramNameTextBox.UserModified || m_TelegramSpacingNumericBox.UserModified || m_TelegramCountNumericBox.UserModified || m_OutputSDLimitDistanceBox.UserModified ||
                    m_SDScaleFactorNumericBox.UserModified || m_InvertPitchCheckBox.UserModified || m_InvertRollCheckBox.UserModified || m_PortCombo.UserModified || m_UDPModeCombobox.UserModified ||
                    m_IPv4AddressControl.UserModified || m_UDPTransmitPort.UserModified || m_BaudRateCombo.UserModified || m_DataParityStopComboBox.UserModified || m_UserDefinedIndex.UserModified ||
                    m_SSBOnSubseaVehicleCheckBox.UserModified || m_SendZeroForBlankFieldsCheckBox.UserModified || m_FrameOfReferenceComboBox.ComboBox.UserModified || m_OrientationComboBox.UserModified ||
                    m_SourceComboBox.UserModified);
        }

        /// <summary>
        /// A new beacon UID used as a probe: the report is asked for beacon options with it, and it
        /// is excluded from the frame list.
        /// </summary>
        private readonly ReferenceFrameUID m_DummyBeaconUid = new BeaconDeviceUID();

        /// <summary>
        /// Does nothing until both the reference frame manager and the report are set on Props.
        /// </summary>
        public void SetBeaconDefaultProperties() {
            if ((Props.ReferenceFrameManager == null) || (Props.Report == null)) {
                return;
            }

            var refFrameTypeFilter = Props.Report.GetAvailableFrameOfReferenceTypes(m_DummyBeaconUid);
            var orientationList = Props.Report.GetAvailableOrientations(m_DummyBeaconUid);
            var sourceList = Props.Report.GetAvailableSources(m_DummyBeaconUid);

            // Initialize dropdowns
            m_OrientationComboBox.Clear();

            foreach (var orientation in orientationList) {
                var orientationString = orientation.GetDescriptionAttributeFromEnumValue();
                m_OrientationComboBox.Add(orientationString);
            }

            m_SourceComboBox.Clear();
            foreach (var source in sourceList) {
                var sourceString = source.GetDescriptionAttributeFromEnumValue();
                m_SourceComboBox.Add(sourceString);
            }

            // The combo is initialised with the manager and given the filter and the exclusion,
            // and only then asked to rebuild its content.
            m_FrameOfReferenceComboBox.Initialize(Props.ReferenceFrameManager);
            m_FrameOfReferenceComboBox.FrameOfReferenceTypeFilter = refFrameTypeFilter;
            m_FrameOfReferenceComboBox.ExcludedReferenceFrameUID = m_DummyBeaconUid;
            m_FrameOfReferenceComboBox.UpdateContent();

            ShowHideBeaconDefaultPropertyControls();
        }

        /// <summary>
        /// Hides each selector that has no entries, uncovering the "Not applicable." label the
        /// designer places in the same area.
        /// </summary>
        private void ShowHideBeaconDefaultPropertyControls() {
            m_FrameOfReferenceComboBox.Visible = m_FrameOfReferenceComboBox.ComboBox.Count > 0;
            m_OrientationComboBox.IsVisible = m_OrientationComboBox.Count > 0;
            m_SourceComboBox.IsVisible = m_SourceComboBox.Count > 0;
        }

        /// <summary>
        /// Narrows the orientation choices to those that suit the selected frame, then reselects a
        /// valid default.
        /// </summary>
        private void ComboBox_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            var selectedFrameOfReference = m_FrameOfReferenceComboBox.SelectedFrameOfReference;
            var orientationList = Props.Report.GetAvailableOrientations(m_DummyBeaconUid);

            if ((selectedFrameOfReference != null) && (orientationList != null)) {
                // Absolute stays only for world frames, and Heading is removed for beacon,
                // waypoint and world frames alike.
                if (!(selectedFrameOfReference is WorldReferenceFrameUID)) {
                    orientationList.Remove(ReportOrientation.LatLong);
                }

                if ((selectedFrameOfReference is BeaconDeviceUID) || (selectedFrameOfReference is WayPointReferenceFrameUID)) {
                    orientationList.Remove(ReportOrientation.BowUp);
                }
                else if (selectedFrameOfReference is WorldReferenceFrameUID) {
                    orientationList.Remove(ReportOrientation.BowUp);
                    // With a world frame, a list left holding a single orientation is cleared, so
                    // the selector is disabled and hidden. For example, Absolute and Heading
                    // become Absolute alone after Heading is removed, and then nothing.
                    if (orientationList.Count == 1) {
                        orientationList.Clear();
                    }
                }

                m_OrientationComboBox.Clear();

                if (orientationList.Count > 0) {
                    m_OrientationComboBox.IsEnabled = true;
                    foreach (var orientation in orientationList) {
                        var orientationString = orientation.GetDescriptionAttributeFromEnumValue();
                        m_OrientationComboBox.Add(orientationString);
                    }

                    // The report's own beacon default is kept while it is still offered; otherwise
                    // the first entry is selected and flagged as modified so the next save stores
                    // it.
                    var reportOrientation = Props.Report.BeaconDefaultOrientation;
                    if (orientationList.Contains(reportOrientation)) {
                        var raportOrientationAsString = reportOrientation.GetDescriptionAttributeFromEnumValue();
                        m_OrientationComboBox.SelectedItem = raportOrientationAsString;
                    }
                    else if (orientationList.Count > 0) {
                        m_OrientationComboBox.SelectedIndex = 0;
                        m_OrientationComboBox.UserModified = true;
                    }
                }
                else {
                    m_OrientationComboBox.IsEnabled = false;
                }

                m_OrientationComboBox.IsVisible = m_OrientationComboBox.Count > 0;
            }
        }
    }
}
