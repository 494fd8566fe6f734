/*
 * Shows and edits one positioning device and the reference frame that holds it: name, type, serial
 * or UDP link, offset from the vehicle reference point, and whether it is used in tracking, plus a
 * read-only live position and fix quality. The Update overrides copy model state into the
 * controls, UpdateUIWithDeviceObservation shows incoming fixes, and ApplyChangedUISettings writes
 * edits back to the frame and device and logs each user transaction. The Serial and UDP radio
 * buttons decide both which settings group is visible and which path ApplyChangedUISettings takes.
 * UDP settings go out and come back as one encoded string on the device's general-purpose data
 * port.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.UIControls;

namespace Ixmebex.UIPropertyControls
{
    public class PositionPropertyMain : PropertyBase
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        #endregion
        #region Constructors
        public PositionPropertyMain()
        {       
            // Must run first, because every following line uses controls that only exist once
            // InitializeComponent has built them.
            this.InitializeComponent();

            // Set the day time colours.
            this.SettingDayTimeColorsChanged();

            // Disallow file path characters in the name.
            m_Name.AllowFilePathCharacters = false;

            // Set the initial UDP settings.
            this.SetDefaultUdpValues();
        }

        /// <summary>
        /// Sets up the UDP controls for a device that has no UDP settings yet; UpdateUDPSettings
        /// later overwrites them from the device's stored string.
        /// </summary>
        private void SetDefaultUdpValues()
        {
            // On products without UDP the radio button is disabled, so the user can't switch away
            // from serial, though the UDP controls are still filled.
            if (!ProductSettings.SupportsUDP)
            {
                this.m_UDPRadioButton.Enabled = false;
            }

            m_UDPModeCombobox.Clear();
            // The combo is filled from the enum names in declaration order, so an index is also
            // the enum's integer value; the casts in ApplyChangedUISettings and UpdateUDPSettings
            // depend on this.
            m_UDPModeCombobox.AddRange<string>(Enum.GetNames(typeof(UDPTransferMode)));
            // Index 2 selects the third UDPTransferMode member as the default.
            m_UDPModeCombobox.SelectedIndex = 2;

            // Replaces the designer's address and port with a loopback address and port 50001.
            m_IPv4AddressControl.IPAddressString = "127.0.0.1";
            m_UDPReceivePort.Value = 50001;
        }
        #endregion  

        #region UserControl Overridden Methods
        /// <summary>
        /// This method is overridden in derived classes to update the UI after a reference frame change and is called by other
        /// methods that update the UI.
        /// </summary>
        /// <param name="args">Event args.</param>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            // Get the reference frame.
            IReferenceFrame aIReferenceFrame = PropertyContainer.LookupReferenceFrame();
            // Without a frame or event data nothing is refreshed, and the controls keep their last
            // values.
            if (aIReferenceFrame == null || args == null)
            {
                return;
            }

            // Update UI with changed property.
            if ((args.ModifiedField & ReferenceFramePropertyField.Name) == ReferenceFramePropertyField.Name)
            {
                UpdateName(m_Name, aIReferenceFrame);
            }

            // ModifiedField is a bit set, so one event can carry several changes; each flag is
            // tested on its own and only the matching controls are rewritten.
            if ((args.ModifiedField & ReferenceFramePropertyField.DistanceFromParent) == ReferenceFramePropertyField.DistanceFromParent)
            {
                IPositionXYZ anIPosition = aIReferenceFrame.GetDistanceFromParent();

                this.m_DistanceFromCRPBox.X = anIPosition.X;
                this.m_DistanceFromCRPBox.Y = anIPosition.Y;
                this.m_DistanceFromCRPBox.Z = anIPosition.Z;
            }

            if ((args.ModifiedField & ReferenceFramePropertyField.Cloak) == ReferenceFramePropertyField.Cloak)
            {
                // The checkbox is the inverse of the frame's cloak flag: a cloaked frame shows as
                // not used in tracking.
                this.m_UseInTrackingCheckBox.Checked = ! aIReferenceFrame.GetCloak();
            }
        }

        /// <summary>
        /// This method is overridden in derived classes to update the UI after a devices' properties change and is called by other
        /// methods that update the UI.
        /// </summary>
        /// <param name="args">Event args.</param>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            // Retrieve device.
            IDevice aDevice = PropertyContainer.LookupDevice();
            if (args == null || aDevice == null)
            {
                return;
            }

            // Update UI with changed property.
            DeviceProperties aDeviceProperties = args.UpdatedDeviceProperties;
            // The name is refreshed only when the update is for the device this panel shows;
            // updates for other devices fall through to the type and comms refresh below.
            if (aDeviceProperties != null && aDevice.UID == aDeviceProperties.DeviceUID)
            {
                // Retrieve the containing reference frame.
                IReferenceFrame aIReferenceFrame = PropertyContainer.LookupReferenceFrame();

                if (aDeviceProperties.ArePropertiesModified(DevicePropertyModified.DeviceName))
                {
                    UpdateName(m_Name, aIReferenceFrame);
                }
            }

            // Runs on every call, including polling, so the type list follows the device's current
            // available types.
            UpdateTypeComboFromAvailableDeviceTypes(m_TypeCombo, aDevice);

            // Only update from device capabilities if the device has been selected.
            // (As this method also gets called during polling and internal updates.).
            if (args.UpdatedDeviceProperties == null)
            {
               // Picks the link from the port settings name (see IsCurrentDevicePortUDP), and then
               // fills the UDP fields from the stored string only when one exists.
               if (this.IsCurrentDevicePortUDP(aDevice.UID))
               {
                   this.m_SerialRadioButton.Checked = false;
                   this.m_UDPRadioButton.Checked = true;
                   string aDownLinkSettings = aDevice.DataPort(PortAllocation.Primary);
                   if (!string.IsNullOrEmpty(aDownLinkSettings))
                   {
                       this.UpdateUDPSettings(aDownLinkSettings);
                   }
                }
               else
               {
                   this.m_UDPRadioButton.Checked = false;
                   this.m_SerialRadioButton.Checked = true;
               }

                // Serial settings are filled whichever link is in use, so the RS232 group already
                // holds the device's values if the user switches to Serial.
                PopulatePrimaryRS232Settings(aDevice, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }
        }

        /// <summary>
        /// This method is overridden in derived classes to allow updated with observations from the device and is called by other
        /// methods that update the UI.
        /// </summary>
        /// <param name="args">Event args.</param>
        public override void UpdateUIWithDeviceObservation(DeviceObservationEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            // Get information from observations.
            foreach (IDataItem data in args.DeviceObservations)
            {
                // Both casts are tried, and the GPS one is tested first, so an item that
                // implements both interfaces is shown as a GPS fix; items that match neither are
                // skipped, and a later match in the same batch overwrites an earlier one.
                IGPSLatLongObs aIGPSLatLongObs = data as IGPSLatLongObs;
                ILatLongObs aILatLongObs = data as ILatLongObs;

                if (aIGPSLatLongObs != null)
                {
                    m_LatLong.DecimalLatitude = aIGPSLatLongObs.Latitude;
                    m_LatLong.DecimalLongitude = aIGPSLatLongObs.Longitude;

                    // The type is read from the combo's display text, so a GPGLL receiver hides
                    // satellites and HDOP and shows a fixed quality label instead of the
                    // observation's values.
                    if( m_TypeCombo.Text == "GPGLL")
                    {
                        this.m_SatellitesBox.Visible = false;
                        this.m_HDOPBox.Visible = false;
                        this.m_HDOPLabel.Visible = false;
                        this.m_NSatellitesLabel.Visible = false;
                        this.m_QualityBox.Text = "Simple GNSS";
                    }
                    else
                    {
                        this.m_SatellitesBox.Visible = true;
                        this.m_HDOPBox.Visible = true;
                        this.m_HDOPLabel.Visible = true;
                        this.m_NSatellitesLabel.Visible = true;

                        m_SatellitesBox.SetValue((double)aIGPSLatLongObs.Satellites);
                        m_HDOPBox.SetValue(aIGPSLatLongObs.HDOP);
                        // The quality text is the Description attribute of the fix quality enum
                        // value.
                        this.m_QualityBox.Text = EnumSupport.GetDescriptionAttributeFromEnumValue(aIGPSLatLongObs.Quality);
                    }
                }
                else if (aILatLongObs != null)
                {
                    m_LatLong.DecimalLatitude = aILatLongObs.Latitude;
                    m_LatLong.DecimalLongitude = aILatLongObs.Longitude;

                    // For SSB the quality box shows the horizontal position standard deviation
                    // converted to display distance units with one decimal, so a converted value
                    // of 2.46 appears as "2.5" followed by the unit string.
                    if (m_TypeCombo.Text == "SSB")
                    {
                        this.m_SatellitesBox.Visible = false;
                        this.m_HDOPBox.Visible = false;
                        this.m_HDOPLabel.Visible = false;
                        this.m_NSatellitesLabel.Visible = false;

                        this.m_QualityBox.Text = DisplayUnits.ConvertInternalToDisplayValue(UnitType.UNIT_DISTANCE, aILatLongObs.HorizontalPositionSD).ToString("F1") + DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.UNIT_DISTANCE);
                    }
                    else
                    {
                        // Any other type without GPS fields hides the GPS-only controls and shows
                        // "Unknown".
                        this.m_SatellitesBox.Visible = false;
                        this.m_HDOPBox.Visible = false;
                        this.m_HDOPLabel.Visible = false;
                        this.m_NSatellitesLabel.Visible = false;
                        this.m_QualityBox.Text = "Unknown";
                    }
                }
            }
        }

        /// <summary>
        /// This method is overridden in derived classes to apply changed properties and is called by other
        /// methods.
        /// </summary>
        /// <param name="bDontApplyToPhysicalDevice">Flag to ignore change on some specific cases.</param>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // Retrieve device and reference frame.
            IDevice aIDevice = PropertyContainer.LookupDevice();
            IReferenceFrame aIReferenceFrame = PropertyContainer.LookupReferenceFrame();
            // Returns false before touching anything if either the frame or the device can't be
            // found.
            if (aIReferenceFrame == null || aIDevice == null)
            {
                return false;
            }

            // Built from the frame name before ApplyName runs, so the log entries for cloak and
            // offset carry the name as it was at that point.
            string logDescription = "Change GNSS Device " + aIReferenceFrame.GetName();

            // Check name.
            ApplyName(m_Name, aIReferenceFrame);

            // Check type.
            ApplyDeviceType(m_TypeCombo, aIDevice, aIReferenceFrame);

            // Has any of the serial comms settings changed?
            if (this.m_SerialRadioButton.Checked)
            {
                // The serial path passes the port, baud and data-parity-stop combos to
                // ApplyPrimaryRS232Settings; no UDP setting is written on this path.
                ApplyPrimaryRS232Settings(aIDevice, this.m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
            else
            {
                // Get the required settings from the UI.
                IPAddress sIPAddress = m_IPv4AddressControl.IPAddress;
                // The mode is the combo index cast back to the enum (see SetDefaultUdpValues). The
                // settings string repeats this mode and address in both of its positions, takes 0
                // and the receive port as its two port values, and is assigned to the
                // general-purpose channel, which IsCurrentDevicePortUDP and UpdateUDPSettings read
                // back.
                UDPTransferMode transferMode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;

                // Log UDP Settings.
                this.m_UserTransactionLog.LogUserTransaction("Change Device " + aIDevice.Name, "UDP mode", m_UDPModeCombobox.SelectedItem as string);
                this.m_UserTransactionLog.LogUserTransaction("Change Device " + aIDevice.Name, "IP Address", sIPAddress.ToString());
                this.m_UserTransactionLog.LogUserTransaction("Change Device " + aIDevice.Name, "UDP receive port", this.m_UDPReceivePort.Value.ToString(CultureInfo.InvariantCulture));

                // Format the UDP settings.
                string aUDPSettings = EthernetHelpers.FormatUDPSettings(transferMode, sIPAddress.ToString(), 0, transferMode, sIPAddress.ToString(), (int)m_UDPReceivePort.Value, string.Empty);

                // Apply the UDP settings.
                this.m_DeviceProvider.AssignDataChannel(aIDevice.UID, aUDPSettings, PortAllocation.Primary);
            }

            // Handle cloak status change, if required.
            if (this.m_UseInTrackingCheckBox.UserModified)
            {
                // The cloak flag is written only when the user changed the checkbox, and is
                // inverted so that checked means uncloaked.
                aIReferenceFrame.SetCloak(!this.m_UseInTrackingCheckBox.Checked);

                this.m_UserTransactionLog.LogUserTransaction(logDescription, "UseInTracking", this.m_UseInTrackingCheckBox.Checked.ToString());
            }

            // Check distance from CRP.
            if (m_DistanceFromCRPBox.UserModified)
            {
                // The offset is written only when the user edited it, and is logged as, for
                // example, "X=1.5 Y=-2 Z=0.3".
                aIReferenceFrame.SetDistanceFromParent(m_DistanceFromCRPBox.X, m_DistanceFromCRPBox.Y, m_DistanceFromCRPBox.Z);

                string DistanceFromCRPDetails = "X=" + m_DistanceFromCRPBox.X.ToString() + " Y=" + m_DistanceFromCRPBox.Y.ToString() + " Z=" + m_DistanceFromCRPBox.Z.ToString();

                this.m_UserTransactionLog.LogUserTransaction(logDescription, "OffsetToCRP", DistanceFromCRPDetails);
            }
            return true;
        }
        #endregion

        #region Local Event Handlers
        /// <summary>
        /// When the box becomes checked and the reference frame manager refuses, a dialog is shown
        /// and the box is unchecked again; if that reset raises this handler again, Checked is
        /// false, so it does nothing.
        /// </summary>
        private void m_UseInTrackingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Prevent GPS from being enabled with locally tracked reference beacons.
            if (this.m_UseInTrackingCheckBox.Checked)
            {
               if (! m_ReferenceFrameManager.IsItPermissableToEnableGPS())
               {
                   MessageForm.ShowDialog("GNSS can not be used with local reference beacons.", System.Windows.Forms.MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, Point.Empty, Size.Empty);
                   this.m_UseInTrackingCheckBox.Checked  = false;
               }
            }
        }
        /// <summary>
        /// Returns true only when the general-purpose port settings exist and their name contains
        /// "UDP"; missing settings or an empty name count as serial.
        /// </summary>
        private bool IsCurrentDevicePortUDP(DeviceUID uid)
        {
            bool Result = false;

            var comms = this.m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);
            if (comms != null)
            {
                string name = comms.GetName();

                if (!string.IsNullOrEmpty(name))
                {
                    if (name.Contains("UDP"))
                    {
                        Result = true;
                    }
                }
            }

            return Result;
        }
        /// <summary>
        /// Only a string that EthernetHelpers recognises as UDP settings is decoded. A decoding
        /// failure is written to the Windows event log and swallowed, so the controls keep their
        /// previous values.
        /// </summary>
        private void UpdateUDPSettings(string sName)
        {
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                try
                {
                    UDPSettings Settings = EthernetHelpers.DecodeUDPString(sName);

                    m_UDPModeCombobox.Clear();
                    m_UDPModeCombobox.AddRange<string>(Enum.GetNames(typeof(UDPTransferMode)));
                    // The stored receive mode is cast to an index, which depends on the combo
                    // being refilled in enum declaration order just above.
                    m_UDPModeCombobox.SelectedIndex = (int)Settings.ReceiveMode;

                    m_IPv4AddressControl.IPAddressString = Settings.ReceiveIPAddress;
                    m_UDPReceivePort.Value = Settings.RxPort;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Both radio handlers share UpdateCommunicationsDisplay, which reads the UDP button's
        /// state rather than the event.
        /// </summary>
        private void m_SerialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Only update on a state change.
            this.UpdateCommunicationsDisplay();
        }

        private void m_UDPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Only update on a state change.
            this.UpdateCommunicationsDisplay();
        }

        /// <summary>
        /// The two group boxes have the same location and size, so exactly one is shown; UDP
        /// checked shows the UDP group, and anything else shows the RS232 group.
        /// </summary>
        private void UpdateCommunicationsDisplay()
        {
            if (this.m_UDPRadioButton.Checked)
            {
                this.m_UDPSettingsGroupbox.Visible = true;
                this.m_RS232GroupBox.Visible = false;
            }
            else
            {
                this.m_UDPSettingsGroupbox.Visible = false;
                this.m_RS232GroupBox.Visible = true;
            }
        }
        #endregion
        /// <summary>
        /// Builds the layout: the UDP group starts hidden with Serial checked, both radio buttons
        /// have AutoCheck off, and the combo boxes are WPF controls placed inside ElementHost
        /// controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PositionPropertyMain));
            this.m_UDPSettingsGroupbox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_IPv4AddressControl = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_UDPReceivePort = new Ixmebex.UIControls.NumericBox();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_UDPModeCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel14 = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddressLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.m_SerialRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_RS232GroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost5 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.m_UseInTrackingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TypeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_DistanceFromCRPBox = new Ixmebex.UIControls.XYZPositionBox();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_QualityBox = new Ixmebex.UIControls.StandardTextBox();
            this.m_HDOPBox = new Ixmebex.UIControls.NumericBox();
            this.m_LatLong = new Ixmebex.UIControls.LatitudeLongitude();
            this.m_SatellitesBox = new Ixmebex.UIControls.NumericBox();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.m_HDOPLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NSatellitesLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPSettingsGroupbox.SuspendLayout();
            this.m_RS232GroupBox.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.standardGroupBox1.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_UDPSettingsGroupbox
            // 
            this.m_UDPSettingsGroupbox.BackColor = System.Drawing.Color.Black;
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPv4AddressControl);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_UDPReceivePort);
            this.m_UDPSettingsGroupbox.Controls.Add(this.elementHost4);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel7);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel14);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPAddressLabel);
            this.m_UDPSettingsGroupbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPSettingsGroupbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPSettingsGroupbox.Location = new System.Drawing.Point(4, 113);
            this.m_UDPSettingsGroupbox.Name = "m_UDPSettingsGroupbox";
            this.m_UDPSettingsGroupbox.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.m_UDPSettingsGroupbox.Size = new System.Drawing.Size(218, 133);
            this.m_UDPSettingsGroupbox.TabIndex = 21;
            this.m_UDPSettingsGroupbox.TabStop = false;
            this.m_UDPSettingsGroupbox.Text = "UDP Settings";
            this.m_UDPSettingsGroupbox.Visible = false;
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
            this.m_UDPReceivePort.UnitType = Ixmebex.UIControls.UnitType.UNIT_NONE;
            this.m_UDPReceivePort.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_UDPReceivePort.UserModified = false;
            this.m_UDPReceivePort.Valid = true;
            this.m_UDPReceivePort.Value = 50001D;
            this.m_UDPReceivePort.WordWrap = false;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(52, 22);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(157, 26);
            this.elementHost4.TabIndex = 52;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = ((System.Windows.UIElement)(this.m_UDPModeCombobox));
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
            this.m_UDPRadioButton.Location = new System.Drawing.Point(138, 85);
            this.m_UDPRadioButton.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPRadioButton.Name = "m_UDPRadioButton";
            this.m_UDPRadioButton.Size = new System.Drawing.Size(52, 20);
            this.m_UDPRadioButton.TabIndex = 23;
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
            this.m_SerialRadioButton.Location = new System.Drawing.Point(71, 85);
            this.m_SerialRadioButton.Margin = new System.Windows.Forms.Padding(5);
            this.m_SerialRadioButton.Name = "m_SerialRadioButton";
            this.m_SerialRadioButton.Size = new System.Drawing.Size(57, 20);
            this.m_SerialRadioButton.TabIndex = 22;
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
            this.standardLabel1.Location = new System.Drawing.Point(3, 88);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(50, 15);
            this.standardLabel1.TabIndex = 21;
            this.standardLabel1.Text = "Comms";
            // 
            // m_RS232GroupBox
            // 
            this.m_RS232GroupBox.BackColor = System.Drawing.Color.Black;
            this.m_RS232GroupBox.Controls.Add(this.elementHost5);
            this.m_RS232GroupBox.Controls.Add(this.elementHost3);
            this.m_RS232GroupBox.Controls.Add(this.elementHost2);
            this.m_RS232GroupBox.Controls.Add(this.m_PortLabel);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel6);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel5);
            this.m_RS232GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RS232GroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RS232GroupBox.Location = new System.Drawing.Point(4, 113);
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
            this.elementHost5.Child = ((System.Windows.UIElement)(this.m_DataParityStopComboBox));
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(104, 58);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(105, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = ((System.Windows.UIElement)(this.m_BaudRateComboBox));
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(104, 19);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(105, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = ((System.Windows.UIElement)(this.m_PortCombo));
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
            // m_UseInTrackingCheckBox
            // 
            this.m_UseInTrackingCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_UseInTrackingCheckBox.AutoSize = true;
            this.m_UseInTrackingCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_UseInTrackingCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UseInTrackingCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UseInTrackingCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UseInTrackingCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UseInTrackingCheckBox.HighlightOnUserModify = true;
            this.m_UseInTrackingCheckBox.Location = new System.Drawing.Point(3, 379);
            this.m_UseInTrackingCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UseInTrackingCheckBox.Name = "m_UseInTrackingCheckBox";
            this.m_UseInTrackingCheckBox.Size = new System.Drawing.Size(111, 20);
            this.m_UseInTrackingCheckBox.TabIndex = 4;
            this.m_UseInTrackingCheckBox.Text = "Use in Tracking";
            this.m_UseInTrackingCheckBox.UserModified = false;
            this.m_UseInTrackingCheckBox.UseVisualStyleBackColor = true;
            this.m_UseInTrackingCheckBox.CheckedChanged += new System.EventHandler(this.m_UseInTrackingCheckBox_CheckedChanged);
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
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(218, 77);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(60, 45);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(150, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = ((System.Windows.UIElement)(this.m_TypeCombo));
            // 
            // m_TypeLabel
            // 
            this.m_TypeLabel.AutoSize = true;
            this.m_TypeLabel.BackColor = System.Drawing.Color.Black;
            this.m_TypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TypeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TypeLabel.Location = new System.Drawing.Point(19, 50);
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
            this.m_NameLabel.Location = new System.Drawing.Point(11, 18);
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
            this.m_Name.Location = new System.Drawing.Point(60, 12);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_DistanceFromCRPBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(227, 3);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(200, 138);
            this.standardGroupBox1.TabIndex = 1;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Distance from Vehicle CRP";
            // 
            // m_DistanceFromCRPBox
            // 
            this.m_DistanceFromCRPBox.AutoSize = true;
            this.m_DistanceFromCRPBox.BackColor = System.Drawing.Color.Black;
            this.m_DistanceFromCRPBox.DecimalPlaces = ((uint)(2u));
            this.m_DistanceFromCRPBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DistanceFromCRPBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_DistanceFromCRPBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DistanceFromCRPBox.HighlightOnUserModify = true;
            this.m_DistanceFromCRPBox.Location = new System.Drawing.Point(2, 22);
            this.m_DistanceFromCRPBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_DistanceFromCRPBox.Name = "m_DistanceFromCRPBox";
            this.m_DistanceFromCRPBox.ReadOnly = false;
            this.m_DistanceFromCRPBox.Size = new System.Drawing.Size(196, 98);
            this.m_DistanceFromCRPBox.TabIndex = 0;
            this.m_DistanceFromCRPBox.UserModified = false;
            this.m_DistanceFromCRPBox.Valid = false;
            this.m_DistanceFromCRPBox.X = double.NaN;
            this.m_DistanceFromCRPBox.XLabel = "Starboard";
            this.m_DistanceFromCRPBox.XReadOnly = false;
            this.m_DistanceFromCRPBox.XValid = false;
            this.m_DistanceFromCRPBox.Y = double.NaN;
            this.m_DistanceFromCRPBox.YLabel = "Forward";
            this.m_DistanceFromCRPBox.YReadOnly = false;
            this.m_DistanceFromCRPBox.YValid = false;
            this.m_DistanceFromCRPBox.Z = double.NaN;
            this.m_DistanceFromCRPBox.ZLabel = "Up";
            this.m_DistanceFromCRPBox.ZReadOnly = false;
            this.m_DistanceFromCRPBox.ZValid = false;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_QualityBox);
            this.standardGroupBox2.Controls.Add(this.m_HDOPBox);
            this.standardGroupBox2.Controls.Add(this.m_LatLong);
            this.standardGroupBox2.Controls.Add(this.m_SatellitesBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel3);
            this.standardGroupBox2.Controls.Add(this.m_HDOPLabel);
            this.standardGroupBox2.Controls.Add(this.m_NSatellitesLabel);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(3, 251);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(422, 124);
            this.standardGroupBox2.TabIndex = 2;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Device Data";
            // 
            // m_QualityBox
            // 
            this.m_QualityBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_QualityBox.BackColor = System.Drawing.Color.Black;
            this.m_QualityBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_QualityBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_QualityBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_QualityBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_QualityBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_QualityBox.HighlightOnUserModify = true;
            this.m_QualityBox.Location = new System.Drawing.Point(71, 86);
            this.m_QualityBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_QualityBox.MultilineSupportsEnter = false;
            this.m_QualityBox.Name = "m_QualityBox";
            this.m_QualityBox.ReadOnly = true;
            this.m_QualityBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_QualityBox.Size = new System.Drawing.Size(118, 26);
            this.m_QualityBox.TabIndex = 3;
            this.m_QualityBox.Text = "Simple GNSS";
            this.m_QualityBox.UserModified = false;
            // 
            // m_HDOPBox
            // 
            this.m_HDOPBox.AllowNegative = true;
            this.m_HDOPBox.BackColor = System.Drawing.Color.Black;
            this.m_HDOPBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_HDOPBox.DecimalPlaces = ((uint)(2u));
            this.m_HDOPBox.FireUACChangeEventOnUpdate = false;
            this.m_HDOPBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_HDOPBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_HDOPBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_HDOPBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_HDOPBox.HighlightOnUserModify = true;
            this.m_HDOPBox.Increment = 1;
            this.m_HDOPBox.InvalidValue = "";
            this.m_HDOPBox.Location = new System.Drawing.Point(316, 86);
            this.m_HDOPBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_HDOPBox.MaxValue = 1E+18D;
            this.m_HDOPBox.MinValue = -1E+18D;
            this.m_HDOPBox.Name = "m_HDOPBox";
            this.m_HDOPBox.ReadOnly = true;
            this.m_HDOPBox.Size = new System.Drawing.Size(98, 26);
            this.m_HDOPBox.TabIndex = 4;
            this.m_HDOPBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_HDOPBox.UnitType = Ixmebex.UIControls.UnitType.UNIT_NONE;
            this.m_HDOPBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_HDOPBox.UserModified = false;
            this.m_HDOPBox.Valid = false;
            this.m_HDOPBox.Value = double.NaN;
            this.m_HDOPBox.WordWrap = false;
            // 
            // m_LatLong
            // 
            this.m_LatLong.AutoSize = true;
            this.m_LatLong.BackColor = System.Drawing.Color.Black;
            this.m_LatLong.DecimalLatitude = 0D;
            this.m_LatLong.DecimalLongitude = 0D;
            this.m_LatLong.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LatLong.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LatLong.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LatLong.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LatLong.HighlightOnUserModify = true;
            this.m_LatLong.Location = new System.Drawing.Point(7, 16);
            this.m_LatLong.Margin = new System.Windows.Forms.Padding(5);
            this.m_LatLong.Name = "m_LatLong";
            this.m_LatLong.ReadOnly = false;
            this.m_LatLong.Size = new System.Drawing.Size(278, 62);
            this.m_LatLong.TabIndex = 0;
            this.m_LatLong.UserModified = false;
            this.m_LatLong.Valid = true;
            // 
            // m_SatellitesBox
            // 
            this.m_SatellitesBox.AllowNegative = true;
            this.m_SatellitesBox.BackColor = System.Drawing.Color.Black;
            this.m_SatellitesBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_SatellitesBox.DecimalPlaces = ((uint)(0u));
            this.m_SatellitesBox.FireUACChangeEventOnUpdate = false;
            this.m_SatellitesBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_SatellitesBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_SatellitesBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SatellitesBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SatellitesBox.HighlightOnUserModify = true;
            this.m_SatellitesBox.Increment = 1;
            this.m_SatellitesBox.InvalidValue = "";
            this.m_SatellitesBox.Location = new System.Drawing.Point(384, 16);
            this.m_SatellitesBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SatellitesBox.MaxValue = 1E+18D;
            this.m_SatellitesBox.MinValue = -1E+18D;
            this.m_SatellitesBox.Name = "m_SatellitesBox";
            this.m_SatellitesBox.ReadOnly = true;
            this.m_SatellitesBox.Size = new System.Drawing.Size(30, 26);
            this.m_SatellitesBox.TabIndex = 1;
            this.m_SatellitesBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_SatellitesBox.UnitType = Ixmebex.UIControls.UnitType.UNIT_NONE;
            this.m_SatellitesBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_SatellitesBox.UserModified = false;
            this.m_SatellitesBox.Valid = false;
            this.m_SatellitesBox.Value = double.NaN;
            this.m_SatellitesBox.WordWrap = false;
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(18, 92);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(44, 15);
            this.standardLabel3.TabIndex = 1;
            this.standardLabel3.Text = "Quality";
            // 
            // m_HDOPLabel
            // 
            this.m_HDOPLabel.AutoSize = true;
            this.m_HDOPLabel.BackColor = System.Drawing.Color.Black;
            this.m_HDOPLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_HDOPLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_HDOPLabel.Location = new System.Drawing.Point(266, 92);
            this.m_HDOPLabel.Name = "m_HDOPLabel";
            this.m_HDOPLabel.Size = new System.Drawing.Size(42, 15);
            this.m_HDOPLabel.TabIndex = 1;
            this.m_HDOPLabel.Text = "HDOP";
            // 
            // m_NSatellitesLabel
            // 
            this.m_NSatellitesLabel.AutoSize = true;
            this.m_NSatellitesLabel.BackColor = System.Drawing.Color.Black;
            this.m_NSatellitesLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NSatellitesLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NSatellitesLabel.Location = new System.Drawing.Point(323, 22);
            this.m_NSatellitesLabel.Name = "m_NSatellitesLabel";
            this.m_NSatellitesLabel.Size = new System.Drawing.Size(57, 15);
            this.m_NSatellitesLabel.TabIndex = 1;
            this.m_NSatellitesLabel.Text = "Satellites";
            // 
            // PositionPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_UDPSettingsGroupbox);
            this.Controls.Add(this.m_RS232GroupBox);
            this.Controls.Add(this.m_UDPRadioButton);
            this.Controls.Add(this.m_SerialRadioButton);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_UseInTrackingCheckBox);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.standardGroupBox2);
            this.Name = "PositionPropertyMain";
            this.m_UDPSettingsGroupbox.ResumeLayout(false);
            this.m_UDPSettingsGroupbox.PerformLayout();
            this.m_RS232GroupBox.ResumeLayout(false);
            this.m_RS232GroupBox.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Disposes the components container when it exists, and then lets the base class dispose
        /// the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private StandardGroupBox m_UDPSettingsGroupbox;
        private IPv4AddressControl m_IPv4AddressControl;
        /// <summary>
        /// The designer limits this box to whole numbers from 0 to 65535.
        /// </summary>
        protected NumericBox m_UDPReceivePort;
        private StandardLabel standardLabel7;
        private StandardLabel standardLabel14;
        private StandardLabel m_IPAddressLabel;
        private StandardRadioButton m_UDPRadioButton;
        private StandardRadioButton m_SerialRadioButton;
        protected StandardLabel standardLabel1;
        private StandardGroupBox m_RS232GroupBox;
        protected StandardLabel m_PortLabel;
        private StandardLabel standardLabel6;
        private StandardLabel standardLabel5;
        private StandardCheckBox m_UseInTrackingCheckBox;
        protected StandardGroupBox m_GeneralGroupBox;
        protected StandardLabel m_TypeLabel;
        protected StandardLabel m_NameLabel;
        protected StandardTextBox m_Name;
        private StandardGroupBox standardGroupBox1;
        /// <summary>
        /// X, Y and Z start as NaN and invalid until a reference frame offset update fills them.
        /// </summary>
        private XYZPositionBox m_DistanceFromCRPBox;
        private StandardGroupBox standardGroupBox2;
        private LatitudeLongitude m_LatLong;
        private NumericBox m_SatellitesBox;
        private StandardLabel m_NSatellitesLabel;
        /// <summary>
        /// A read-only box whose text is set by observation handling: a fix quality description, a
        /// distance with units, or a fixed label.
        /// </summary>
        private StandardTextBox m_QualityBox;
        private NumericBox m_HDOPBox;
        private StandardLabel standardLabel3;
        private StandardLabel m_HDOPLabel;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// Its display text, not the selected index, decides the observation layout in
        /// UpdateUIWithDeviceObservation.
        /// </summary>
        private UI.Controls.Simple.ProteusCombo m_TypeCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private UI.Controls.Simple.ProteusCombo m_UDPModeCombobox;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private UI.Controls.Simple.ProteusCombo m_BaudRateComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private UI.Controls.Simple.ProteusCombo m_PortCombo;
    }
}
