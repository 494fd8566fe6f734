/*
 * Drives a property panel for one navigation controller and its reference frame. The constructor
 * fixes which fields can be edited or seen. UpdateUIAfterReferenceFrameChanged refreshes the name,
 * address and firmware from the controller, pushes any name edit and reconnects. It then calls
 * UpdateUIAfterNavControllerPropertyChanged with every status flag set, so all lights redraw. That
 * handler reads only the fields flagged in the event mask and maps each PSUStatus onto an LED's on
 * state and colour, adding voltage and current text for the transceiver slots.
 * ApplyChangedUISettings commits the entered name and address, reconnects, logs the change and
 * asks the unit to resend its details.
 */
using Ixmebex.Communication;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using Ixmebex.UID;

namespace Ixmebex.UIPropertyControls
{
    public partial class NavControllerPropertyMain : PropertyBase
    {
        #region Constructor

        /// <summary>
        /// Sets the panel's fixed editing rules once the designer has created the controls; the
        /// management port stays hidden, but its value is still read whenever a reconnect is
        /// attempted.
        /// </summary>
        public NavControllerPropertyMain()
        {
            InitializeComponent();

            // Firmware is display-only: both update methods write it from the controller, and it
            // is never read back when applying.
            m_Firmware.ReadOnly = true;
            m_ManagementPort.Visible = false;
            m_ManagementPortLabel.Visible = false;

            // On this product variant the power supply, transceiver slot and temperature groups
            // are hidden, but the update code still sets their lights and labels, which simply
            // stay out of view.
            if (ProductSettings.IsRanger2MiniWithESH())
            {
                // Hide the power supply and environmental status for the Ranger2MiniWithESH
                standardGroupBox1.Visible = false;
                standardGroupBox2.Visible = false;
                standardGroupBox3.Visible = false;
            }
	        
            SettingDayTimeColorsChanged();
            m_Name.AllowFilePathCharacters = false;
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Refreshes the panel after a reference frame event, pushes a pending name edit, may
        /// reconnect to the controller, and finally forces a redraw of every status light.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            IReferenceFrame iRF = PropertyContainer.LookupReferenceFrame();

            if (iRF != null && args != null)
            {
                // (value & flag) == flag tests one bit of the combined mask, so an event naming
                // several fields still updates the name when Name is among them.
                if ((args.ModifiedField & ReferenceFramePropertyField.Name) == ReferenceFramePropertyField.Name)
                    UpdateNCUName(iRF);
            }

            INavigationController iNC = PropertyContainer.LookupNavigationController();

            // Address and port are copied from the controller before the reconnect below, so this
            // path reconnects with what the controller already holds rather than with typed text.
            if (iNC != null)
            {
                m_ManagementPort.SetValue(iNC.GetMgmtPort());
                m_Firmware.Text = iNC.GetFirmware();
                m_IPAddress.Text = iNC.GetIPAddress();
            }

            if (iRF != null && iNC != null)
            {
                ApplyNCUName(iRF);
                
                // Reconnect to the NavController using the displayed IP/Mgmt port
                System.Net.IPAddress tempAddress = System.Net.IPAddress.None;
                // IPAddress.TryParse sets the out value to null when the text is not a valid
                // address, so the null test below is what catches a failed parse; the None preset
                // is overwritten either way.
                System.Net.IPAddress.TryParse(m_IPAddress.Text, out tempAddress);
                // A port value of -1 is taken as no port and stops the reconnect.
                int portNum = (int)m_ManagementPort.GetValue();

                if (tempAddress != null && tempAddress != System.Net.IPAddress.None && portNum != -1)
                {
                    if (tempAddress.ToString() == iNC.GetIPAddress())
                    {
                        iNC.Connect(tempAddress, portNum);

                        m_UserTransactionLog.LogUserTransaction("Change NSH " + iRF.GetName(), 
                            "IPAddress", tempAddress.ToString() + ":" + portNum.ToString());

                        // refresh connected device details
                        iNC.RequestNetworkSettings();
                        // Version, date and time follow the network settings request; unlike
                        // ApplyChangedUISettings, this path requests no PSU status and instead
                        // redraws the lights from values the controller already holds.
                        iNC.RequestVersionInfo();
                        iNC.RequestDate();
                        iNC.RequestTime();
                    }
                }
                
                // All eight status flags are combined so the call below redraws every light and
                // slot label in one pass, even though nothing reported a status change.
                NavControllerPropertyField fieldsChanged = NavControllerPropertyField.Temp48VPSUStatus
                    | NavControllerPropertyField.Temp24V5PSUStatus
                    | NavControllerPropertyField.Temp5VPSUStatus
                    | NavControllerPropertyField.Temp3V36PSUStatus
                    | NavControllerPropertyField.Temp
                    | NavControllerPropertyField.Tcvr3SupplyInfo
                    | NavControllerPropertyField.Tcvr4SupplyInfo
                    | NavControllerPropertyField.Tcvr5SupplyInfo;
                // The as cast yields null if the frame's UID is some other type; the handler below
                // reads only ModifiedField from these args.
                NavControllerPropertyUpdateEventArgs args2 = new NavControllerPropertyUpdateEventArgs(iRF.GetUID() as DeviceUID, fieldsChanged);
                UpdateUIAfterNavControllerPropertyChanged(args2);
            }
        }

        /// <summary>
        /// Redraws only the controls whose flag is set in args.ModifiedField, reading each current
        /// value from the controller; nothing is drawn when no controller is found.
        /// </summary>
        public override void UpdateUIAfterNavControllerPropertyChanged(NavControllerPropertyUpdateEventArgs args)
        {
            INavigationController iNC = PropertyContainer.LookupNavigationController();

            if (iNC != null)
            {
                if ((args.ModifiedField & NavControllerPropertyField.Firmware) == NavControllerPropertyField.Firmware)
                {
                    m_Firmware.Text = iNC.GetFirmware();
                }

                if ((args.ModifiedField & NavControllerPropertyField.IPAddress) == NavControllerPropertyField.IPAddress)
                {
                    m_IPAddress.Text = iNC.GetIPAddress();
                }

                if ((args.ModifiedField & NavControllerPropertyField.MgmtPort) == NavControllerPropertyField.MgmtPort)
                {
                    m_ManagementPort.SetValue(iNC.GetMgmtPort());
                }

                if ((args.ModifiedField & NavControllerPropertyField.Temp48VPSUStatus) == NavControllerPropertyField.Temp48VPSUStatus)
                {
                    // Each supply LED has three states: On lights it green, Failure lights it red,
                    // and any other status switches it off without touching its active colour.
                    if (iNC.Get48VoltsPSUStatus() == PSUStatus.On)
                    {
                        m_48vLED.On = true;
                        m_48vLED.ActiveColour = System.Drawing.Color.LimeGreen;
                    }
                    else if (iNC.Get48VoltsPSUStatus() == PSUStatus.Failure)
                    {
                        m_48vLED.On = true;
                        m_48vLED.ActiveColour = System.Drawing.Color.Red;
                    }
                    else
                    {
                        m_48vLED.On = false;
                    }
                }

                if ((args.ModifiedField & NavControllerPropertyField.Temp24V5PSUStatus) == NavControllerPropertyField.Temp24V5PSUStatus)
                {
                    if (iNC.Get24VoltsPSUStatus() == PSUStatus.On)
                    {
                        m_24vLED.On = true;
                        m_24vLED.ActiveColour = System.Drawing.Color.LimeGreen;
                    }
                    else if (iNC.Get24VoltsPSUStatus() == PSUStatus.Failure)
                    {
                        m_24vLED.On = true;
                        m_24vLED.ActiveColour = System.Drawing.Color.Red;
                    }
                    else
                    {
                        m_24vLED.On = false;
                    }
                }

                if ((args.ModifiedField & NavControllerPropertyField.Temp5VPSUStatus) == NavControllerPropertyField.Temp5VPSUStatus)
                {
                    if (iNC.Get5VoltsPSUStatus() == PSUStatus.On)
                    {
                        m_5vLED.On = true;
                        m_5vLED.ActiveColour = System.Drawing.Color.LimeGreen;
                    }
                    else if (iNC.Get5VoltsPSUStatus() == PSUStatus.Failure)
                    {
                        m_5vLED.On = true;
                        m_5vLED.ActiveColour = System.Drawing.Color.Red;
                    }
                    else
                    {
                        m_5vLED.On = false;
                    }
                }

                if ((args.ModifiedField & NavControllerPropertyField.Temp3V36PSUStatus) == NavControllerPropertyField.Temp3V36PSUStatus)
                {
                    if (iNC.Get3v3VoltsPSUStatus() == PSUStatus.On)
                    {
                        m_3v3LED.On = true;
                        m_3v3LED.ActiveColour = System.Drawing.Color.LimeGreen;
                    }
                    else if (iNC.Get3v3VoltsPSUStatus() == PSUStatus.Failure)
                    {
                        m_3v3LED.On = true;
                        m_3v3LED.ActiveColour = System.Drawing.Color.Red;
                    }
                    else
                    {
                        m_3v3LED.On = false;
                    }
                }

                // The temperature light uses the same three-state mapping, driven by
                // GetTempPSUStatus.
                if ((args.ModifiedField & NavControllerPropertyField.Temp) == NavControllerPropertyField.Temp)
                {
                    if (iNC.GetTempPSUStatus() == PSUStatus.On)
                    {
                        m_TempLED.On = true;
                        m_TempLED.ActiveColour = System.Drawing.Color.LimeGreen;
                    }
                    else if (iNC.GetTempPSUStatus() == PSUStatus.Failure)
                    {
                        m_TempLED.On = true;
                        m_TempLED.ActiveColour = System.Drawing.Color.Red;
                    }
                    else
                    {
                        m_TempLED.On = false;
                    }
                }

                if ((args.ModifiedField & NavControllerPropertyField.Tcvr3SupplyInfo) == NavControllerPropertyField.Tcvr3SupplyInfo)
                {
                    // For a slot, On48V and On24V both light green and differ only in label text,
                    // Failure lights red with no readings, and Off clears the light; any other
                    // status matches no branch and leaves the light and label as they were.
                    if (iNC.GetTcvr3PSUStatus() == PSUStatus.On48V)
                    {
                        m_Tcvr3LED.On = true;
                        m_Tcvr3LED.ActiveColour = System.Drawing.Color.LimeGreen;

                        // With readings of 47.9 and 1.2 the label becomes "Slot 3: 48V [47.9V,
                        // 1.2A]"; if either reading is absent, it is just "Slot 3: 48V".
                        string strAppend2 = FormatDiagnosticInfo(iNC.GetTcvr3Voltage(), iNC.GetTcvr3Current());
                        m_TcvrSlot3Label.Text = "Slot 3: 48V" + strAppend2;


                    }
                    else if (iNC.GetTcvr3PSUStatus() == PSUStatus.On24V)
                    {
                        m_Tcvr3LED.On = true;
                        m_Tcvr3LED.ActiveColour = System.Drawing.Color.LimeGreen;

                        string strAppend2 = FormatDiagnosticInfo(iNC.GetTcvr3Voltage(), iNC.GetTcvr3Current());
                        m_TcvrSlot3Label.Text = "Slot 3: 24V" + strAppend2;
                    }
                    else if (iNC.GetTcvr3PSUStatus() == PSUStatus.Failure)
                    {
                        m_Tcvr3LED.On = true;
                        m_Tcvr3LED.ActiveColour = System.Drawing.Color.Red;
                        m_TcvrSlot3Label.Text = "Slot 3: Failed";
                    }
                    else if (iNC.GetTcvr3PSUStatus() == PSUStatus.Off)
                    {
                        m_Tcvr3LED.On = false;
                        m_TcvrSlot3Label.Text = "Slot 3: Off";
                    }
                }

                // Slot 4 follows the same four branches as slot 3, with its own getters and label.
                if ((args.ModifiedField & NavControllerPropertyField.Tcvr4SupplyInfo) == NavControllerPropertyField.Tcvr4SupplyInfo)
                {
                    if (iNC.GetTcvr4PSUStatus() == PSUStatus.On48V)
                    {
                        m_Tcvr4LED.On = true;
                        m_Tcvr4LED.ActiveColour = System.Drawing.Color.LimeGreen;

                        string strAppend2 = FormatDiagnosticInfo(iNC.GetTcvr4Voltage(), iNC.GetTcvr4Current());
                        m_TcvrSlot4Label.Text = "Slot 4: 48V" + strAppend2;
                    }
                    else if (iNC.GetTcvr4PSUStatus() == PSUStatus.On24V)
                    {
                        m_Tcvr4LED.On = true;
                        m_Tcvr4LED.ActiveColour = System.Drawing.Color.LimeGreen;

                        string strAppend2 = FormatDiagnosticInfo(iNC.GetTcvr4Voltage(), iNC.GetTcvr4Current());
                        m_TcvrSlot4Label.Text = "Slot 4: 24V" + strAppend2;
                    }
                    else if (iNC.GetTcvr4PSUStatus() == PSUStatus.Failure)
                    {
                        m_Tcvr4LED.On = true;
                        m_Tcvr4LED.ActiveColour = System.Drawing.Color.Red;
                        m_TcvrSlot4Label.Text = "Slot 4: Failed";
                    }
                    else if (iNC.GetTcvr4PSUStatus() == PSUStatus.Off)
                    {
                        m_Tcvr4LED.On = false;
                        m_TcvrSlot4Label.Text = "Slot 4: Off";
                    }
                }

                // Slot 5 follows the same four branches as slot 3, with its own getters and label.
                if ((args.ModifiedField & NavControllerPropertyField.Tcvr5SupplyInfo) == NavControllerPropertyField.Tcvr5SupplyInfo)
                {
                    if (iNC.GetTcvr5PSUStatus() == PSUStatus.On48V)
                    {
                        m_Tcvr5LED.On = true;
                        m_Tcvr5LED.ActiveColour = System.Drawing.Color.LimeGreen;

                        string strAppend2 = FormatDiagnosticInfo(iNC.GetTcvr5Voltage(), iNC.GetTcvr5Current());
                        m_TcvrSlot5Label.Text = "Slot 5: 48V" + strAppend2;
                    }
                    else if (iNC.GetTcvr5PSUStatus() == PSUStatus.On24V)
                    {
                        m_Tcvr5LED.On = true;
                        m_Tcvr5LED.ActiveColour = System.Drawing.Color.LimeGreen;

                        string strAppend2 = FormatDiagnosticInfo(iNC.GetTcvr5Voltage(), iNC.GetTcvr5Current());
                        m_TcvrSlot5Label.Text = "Slot 5: 24V" + strAppend2;
                    }
                    else if (iNC.GetTcvr5PSUStatus() == PSUStatus.Failure)
                    {
                        m_Tcvr5LED.On = true;
                        m_Tcvr5LED.ActiveColour = System.Drawing.Color.Red;
                        m_TcvrSlot5Label.Text = "Slot 5: Failed";
                    }
                    else if (iNC.GetTcvr5PSUStatus() == PSUStatus.Off)
                    {
                        m_Tcvr5LED.On = false;
                        m_TcvrSlot5Label.Text = "Slot 5: Off";
                    }
                }
            }
        }

        /// <summary>
        /// double.MinValue marks a reading as absent, and the suffix is empty unless both voltage
        /// and current are present; string.Format uses the current culture, so on a comma-decimal
        /// system 47.9 prints as "47,9".
        /// </summary>
        private static string FormatDiagnosticInfo(double dVoltage, double dCurrent)
        {
            string strAppend = string.Empty;
            if (dVoltage != double.MinValue && dCurrent != double.MinValue)
                strAppend = string.Format(" [{0}V, {1}A]", dVoltage, dCurrent);
            return strAppend;
        }

        /// <summary>
        /// Commits the typed name and address. Unlike the reference-frame path, it connects to any
        /// valid entered address without comparing it to the controller's stored one, and it also
        /// requests PSU status. It returns true whether or not anything was applied.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            INavigationController nav = PropertyContainer.LookupNavigationController();
            IReferenceFrame frame = PropertyContainer.LookupReferenceFrame();

            if (frame != null && nav != null)
            {
                // The name is applied before the reconnect, so the log entry below reads the
                // frame's name after SetName has run.
                ApplyNCUName(frame);
                
                // Reconnect to the NavController using the entered IP/Mgmt port
                System.Net.IPAddress tempAddress = System.Net.IPAddress.None;
                // As in the reference-frame path, a failed parse leaves tempAddress null, which
                // the test below rejects.
                System.Net.IPAddress.TryParse(m_IPAddress.Text, out tempAddress);
                int portNum = (int)m_ManagementPort.GetValue();

                if (tempAddress != null && tempAddress != System.Net.IPAddress.None && portNum != -1)
                {
                    nav.Connect(tempAddress, portNum);

                    m_UserTransactionLog.LogUserTransaction("Change NSH " + frame.GetName(), "IPAddress", tempAddress.ToString() + ":" + portNum.ToString());

                    // refresh connected device details
                    nav.RequestNetworkSettings();
                    nav.RequestVersionInfo();
                    nav.RequestDate();
                    nav.RequestTime();
                    // Requesting PSU status here is what lets the status lights refresh after an
                    // applied address change.
                    nav.RequestPSUStatus();
                }
            }
            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Writes the text box to the frame only when the user has edited it; the log call comes
        /// first so it records the name held before SetName alongside the new one.
        /// </summary>
        private void ApplyNCUName(IReferenceFrame iRF)
        {
            if (m_Name.UserModified)
            {
                m_UserTransactionLog.LogUserTransaction("Change NSH " + m_Name.Text, "Name", iRF.GetName(), m_Name.Text);
                iRF.SetName(m_Name.Text);
            }
        }
        
        /// <summary>
        /// Copies the frame's current name into the text box, replacing any edit that has not been
        /// applied.
        /// </summary>
        private void UpdateNCUName(IReferenceFrame iRF)
        {
            m_Name.Text = iRF.GetName();
        }
        #endregion
    }
}
