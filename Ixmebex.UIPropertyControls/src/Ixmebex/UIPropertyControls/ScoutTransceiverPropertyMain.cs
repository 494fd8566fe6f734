/*
 * Loads a transceiver device and its paired Scout AHRS device from the property container into
 * this settings page, and writes the user's edits back to them. Both devices are found by UID type
 * through GetUIDFromType. The constructor shows either the serial comms group or the UDP comms
 * group, depending on the product. UpdateUIAfterReferenceFrameChanged and
 * UpdateUIAfterDevicePropertyChanged refresh the controls. ApplyChangedUISettings acts only on
 * controls flagged UserModified, logs each change, and pushes port, cloak, mode and heading
 * changes. The mode combo's selection handler keeps the tracking checkbox disabled while Disabled
 * is selected.
 */
using System;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.SCOUT;
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Impl.Devices;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using Ixmebex.UI.Controls.Simple;
using System.Linq;

namespace Ixmebex.UIPropertyControls
{
    public partial class ScoutTransceiverPropertyMain : PropertyBase
    {
        /// <summary>
        /// The selection handler is attached before the three modes are added, so from then on
        /// every selection change reaches it. Each label carries its TxRxMode value as its tag, and
        /// the rest of the class reads that tag through SelectedItemTag.
        /// </summary>
        public ScoutTransceiverPropertyMain()
        {
            this.InitializeComponent();
            this.m_ModeCombo.SelectionChangedEvent += new System.Windows.Controls.SelectionChangedEventHandler(this.M_ModeCombo_SelectionChangedEvent);
            this.m_ModeCombo.Add("Tx & Rx", DeviceManager.TransceiverInterface.TxRxMode.TxRx);
            this.m_ModeCombo.Add("Rx only", DeviceManager.TransceiverInterface.TxRxMode.RxOnly);
            this.m_ModeCombo.Add("Disabled", DeviceManager.TransceiverInterface.TxRxMode.Disabled);
            // This is the starting picture only; UpdateTransceiverUIProperties can replace it once
            // properties arrive.
            this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.Scout300);
            

            // The serial group (standardGroupBox4) and the UDP group (standardGroupBox5) sit at
            // the same location in the designer, so exactly one of them must be visible.
            // Mini/Micro products hide the serial group and the internal HRP selector and show the
            // UDP group instead.
            if (ProductSettings.IsRanger2MiniOrMicro())
            {
                this.standardGroupBox4.Visible = false;

                this.m_InternalHRPCombobox.IsVisible = false;
                this.standardLabel5.Visible = false;

                this.standardGroupBox5.Visible = true;
                // With NSH, the group is retitled. Without it, the NSH power port row is hidden,
                // and ApplyChangedUISettings then passes an empty NSH port string.
                if (ProductSettings.IsRanger2MiniWithNSH())
                {
                    this.standardGroupBox5.Text = "Settings";
                }
                else
                {
                    this.m_NSHPowerLabel.Visible = false;
                    this.m_NSHPowerCombobox.IsVisible = false;
                }
            }

            this.SettingDayTimeColorsChanged();
            this.m_Name.AllowFilePathCharacters = false;
        }

        /// <summary>
        /// Runs when a reference frame changes and re-reads both devices into the controls.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            var transceiverUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            var scoutAHRSUID = GetUIDFromType(typeof(ScoutAHRSDeviceUID)) as DeviceUID;

            var hrpDevice = this.PropertyContainer.LookupDevice(transceiverUID);
            var scoutDevice = this.PropertyContainer.LookupDevice(scoutAHRSUID);

            // The NSH combo is cleared and then refilled with the current serial ports on every
            // call, so repeated calls do not pile up duplicate entries.
            this.m_NSHPowerCombobox.Clear();

            List<string> serialPorts = new List<string>();
            serialPorts.AddRange(this.m_DeviceProvider.GetAvailableSerialPorts(@"Serial", false));
            this.m_NSHPowerCombobox.AddRange(serialPorts.Cast<object>().ToArray());
            // Name, type, ports and properties are filled only when both devices are found;
            // otherwise those controls keep their previous values. The cloak check below runs
            // either way.
            if (hrpDevice != null && scoutDevice != null)
            {
                this.m_Name.Text = hrpDevice.Name;
                this.TypeTextBox.Text = hrpDevice.DeviceType.ToString();
                if (ProductSettings.IsRanger2MiniOrMicro())
                {
                    // On Mini/Micro the IP and port controls are filled instead of the serial
                    // combos. The NSH combo is passed only on the NSH variant and is null
                    // otherwise.
                    PopulatePrimaryEthernetSettings(hrpDevice, this.m_IPAddress, this.m_TXPort, this.m_RXPort, this.m_IPAddress2, ProductSettings.IsRanger2MiniWithNSH() ? this.m_NSHPowerCombobox : null);
                }
                else
                {
                    // Each device gets its own port combo, but baud rate and data-parity-stop are
                    // filled only from the transceiver.
                    PopulatePrimaryPortComboBoxAndSetSelection( scoutDevice, this.m_InternalHRPCombobox, true);
                    PopulatePrimaryPortComboBoxAndSetSelection( hrpDevice, this.m_TransceiverPortCombo, true);
                    PopulatePrimaryBaudRateComboBoxAndSetSelection(hrpDevice, this.m_BaudRateComboBox);
                    PopulatePrimaryDataParityStopComboBoxAndSetSelection(hrpDevice, this.m_DataParityStopComboBox);
                }
               
                var transceiverProperties = this.PropertyContainer.LookupDeviceProperties(transceiverUID) as TransceiverProperties;
                if (transceiverProperties != null)
                {
                    this.UpdateTransceiverUIProperties(transceiverProperties);
                }
            }

            var refFrame = this.PropertyContainer.LookupReferenceFrame(GetUIDFromType(typeof(TransceiverDeviceUID)));
            // The tracking checkbox is updated only when the Cloak bit is set in ModifiedField. It
            // shows the inverse of the cloak, so a cloaked frame leaves the box unchecked.
            if ((args.ModifiedField & NReferenceFrame.ReferenceFramePropertyField.Cloak) != 0)
            {
                this.m_UseInTrackingCheckBox.Checked = !refFrame.GetCloak();
            }
        }


        /// <summary>
        /// For 6G transceivers the picture is chosen by device type. Otherwise TransceiverID is
        /// parsed as an integer and mapped by range; a non-numeric ID leaves the previous picture
        /// in place.
        /// </summary>
        private void UpdateTransceiverUIProperties(TransceiverProperties transceiverProperties)
        {
            if (transceiverProperties != null)
            {
                if (transceiverProperties.Is6GTransceiver)
                {
                    var hrpDevice = this.PropertyContainer.LookupDevice(transceiverProperties.DeviceUID);
                    if (hrpDevice.DeviceType == typeof(MRT))
                    {
                        this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.MRT);
                    }
                    else if (hrpDevice.DeviceType == typeof(HPT3000) || hrpDevice.DeviceType == typeof(HPT2000))
                    {
                        this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.HPT);
                    }
                    else
                    {
                        this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.HPT6G);
                    }


                }
                else
                {
                    int transceiverNumber;
                    if (int.TryParse(transceiverProperties.TransceiverID, out transceiverNumber))
                    {
                        SetGDTThumbnailImage(transceiverNumber);
                    }
                }

                this.m_FirmwareTextBox.Text = transceiverProperties.FirmwareVersion;
                // The serial number is chosen in this order: DeviceSerialNumber if it is
                // non-empty; otherwise, for non-6G units, TransceiverID if it is non-empty;
                // otherwise, for 6G units, "Unknown". A non-6G unit with both values empty keeps
                // whatever the text box already shows.
                if (!String.IsNullOrEmpty(transceiverProperties.DeviceSerialNumber))
                {
                    this.m_DeviceTextBox.Text = transceiverProperties.DeviceSerialNumber;
                }
                else if (!transceiverProperties.Is6GTransceiver)
                {
                    if (!String.IsNullOrEmpty(transceiverProperties.TransceiverID))
                    {
                        this.m_DeviceTextBox.Text = transceiverProperties.TransceiverID;
                    }
                }
                else
                {
                    this.m_DeviceTextBox.Text = "Unknown";
                }

                // Selects the combo entry whose tag equals the device's mode, matching the tags
                // added in the constructor.
                this.m_ModeCombo.SelectedItemTag = transceiverProperties.TxRxMode;
            }
        }

        /// <summary>
        /// A transceiver update refills the serial comms combos, and a ScoutImpl update refreshes
        /// the heading checkbox. Any exception is logged and not rethrown to the caller.
        /// </summary>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            try
            {
                if (args != null)
                {
                    // This check and the Scout AHRS check below are separate ifs, not else-if;
                    // each UID is matched by its runtime type.
                    if (args.UpdatedDeviceUID is TransceiverDeviceUID)
                    {
                        var device = this.PropertyContainer.LookupDevice(args.UpdatedDeviceUID);
                        if (device != null)
                        {
                          
                            this.PopulatePrimaryPortComboBoxAndSetSelection(device, this.m_TransceiverPortCombo, true);
                            this.PopulatePrimaryBaudRateComboBoxAndSetSelection(device, this.m_BaudRateComboBox);
                            this.PopulatePrimaryDataParityStopComboBoxAndSetSelection(device, this.m_DataParityStopComboBox);
                        }
                    }

                    if (args.UpdatedDeviceUID is ScoutAHRSDeviceUID)
                    {
                        var scout = this.PropertyContainer.LookupDevice(args.UpdatedDeviceUID) as ScoutImpl;
                        if (scout != null)
                        {
                            this.m_UseHeadingCheckBox.Checked = scout.UseHeading;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Does nothing; the controls are filled by the reference-frame and device-property
        /// handlers.
        /// </summary>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {        
        }

        /// <summary>
        /// Nothing is applied unless both reference frames are found. The method returns true in
        /// every case.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            var transceiverUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            var scoutAHRSUID = GetUIDFromType(typeof(ScoutAHRSDeviceUID)) as DeviceUID;

            var refFrame = this.PropertyContainer.LookupReferenceFrame(transceiverUID);
            var scoutRefFrame = this.PropertyContainer.LookupReferenceFrame(scoutAHRSUID);
            var device = this.PropertyContainer.LookupDevice(transceiverUID);
            var scoutDevice = this.PropertyContainer.LookupDevice(scoutAHRSUID);
            if (refFrame != null && scoutRefFrame != null)
            {
                // The same text is written to both frames, so the transceiver and the Scout AHRS
                // device always end up with one shared name.
                this.ApplyName(this.m_Name, refFrame);
                this.ApplyName(this.m_Name, scoutRefFrame);
                if (ProductSettings.IsRanger2MiniOrMicro())
                {
                    // eth becomes true if any of the five UDP controls was edited. The port values
                    // are read even when unchanged, because all five current values are sent
                    // together, so editing one field resends the other four as they stand.
                    var eth = false;
                    var val1 = (int)m_TXPort.Value;
                    if (m_TXPort.UserModified)
                    {
                        eth = true;
                        m_UserTransactionLog.LogUserTransaction("Change Transceiver", "UDP Transmit port", val1.ToString());
                    }

                    var val2 = (int)m_RXPort.Value;
                    if (m_RXPort.UserModified)
                    {
                        eth = true;
                        m_UserTransactionLog.LogUserTransaction("Change Transceiver", "UDP receive port", val2.ToString());
                    }

                    //Test for modified
                    if (m_NSHPowerCombobox.UserModified)
                    {
                        eth = true;
                        m_UserTransactionLog.LogUserTransaction("Change Transceiver", "NSH power port", this.m_NSHPowerCombobox.Text);
                    }

                    if (m_IPAddress.UserModified)
                    {
                        eth = true;
                        m_UserTransactionLog.LogUserTransaction("Change Transceiver", "Transmit IP Address", this.m_IPAddress.IPAddressString);
                    }

                    if (m_IPAddress2.UserModified)
                    {
                        eth = true;
                        m_UserTransactionLog.LogUserTransaction("Change Transceiver", "Receive IP Address", this.m_IPAddress2.IPAddressString);
                    }

                    if (eth)
                    {
                        // The transmit side is built in Server mode from m_IPAddress and the TX
                        // port, and the receive side in Client mode from m_IPAddress2 and the RX
                        // port. The NSH power port text is included only on the NSH variant and is
                        // empty otherwise.
                        var portSettings = Communication.EthernetHelpers.FormatUDPSettings(Communication.UDPTransferMode.Server, this.m_IPAddress.IPAddressString, val1, Communication.UDPTransferMode.Client, this.m_IPAddress2.IPAddressString, val2, ProductSettings.IsRanger2MiniWithNSH() ? this.m_NSHPowerCombobox.Text : "");
                        this.m_DeviceProvider.AssignDataChannel(transceiverUID, portSettings, PortAllocation.Primary);
                    }
                }
                else
                {
                    // On serial products, each device's own port combo is applied to that device.
                    ApplyPortSettings(device, this.m_TransceiverPortCombo, PortAllocation.Primary);
                    ApplyPortSettings(scoutDevice, this.m_InternalHRPCombobox, PortAllocation.Primary);     
                }

                //Update main scout

                var changeDescription = "Change Scout Device " + refFrame.GetName();
                // Cloak is the inverse of Use in Tracking, so checking the box uncloaks the
                // frames.
                if (this.m_UseInTrackingCheckBox.UserModified)
                {
                    refFrame.SetCloak(!this.m_UseInTrackingCheckBox.Checked);
                    scoutRefFrame.SetCloak(!this.m_UseInTrackingCheckBox.Checked);
                    m_UserTransactionLog.LogUserTransaction(changeDescription, "UseInTracking", this.m_UseInTrackingCheckBox.Checked.ToString());
                }

                //Update transceiver
                var refFrame2 = this.PropertyContainer.LookupReferenceFrame(GetUIDFromType(typeof(TransceiverDeviceUID)));
                if (this.m_UseInTrackingCheckBox.UserModified && !object.ReferenceEquals(refFrame2, refFrame))
                {
                    refFrame2.SetCloak(!this.m_UseInTrackingCheckBox.Checked);
                    m_UserTransactionLog.LogUserTransaction(changeDescription, "UseInTracking", this.m_UseInTrackingCheckBox.Checked.ToString());
                }

                // updateDevice starts from default properties, while currProps is a copy of the
                // device's current properties used to read the present mode. Only the mode is
                // written into updateDevice, and it is sent only when doupdate is set.
                var updateDevice = device.GetDefaultProperties<TransceiverProperties>();

                var currProps = device.GetPropertiesCopy() as TransceiverProperties;
                // Get the current properties from the Device incase we modify any .. we are probably local in the UI.
                var doupdate = false;

                if (this.m_ModeCombo.UserModified)
                {
                    if (updateDevice != null)
                    {
                        var mod = this.m_ModeCombo.SelectedItemTag;
                        var currentMode = currProps.TxRxMode;

                        if (mod is DeviceManager.TransceiverInterface.TxRxMode)
                        {
                            // Switching to Disabled needs confirmation. On Yes, the transceiver
                            // frame is cloaked, the tracking checkbox is locked, and the mode is
                            // set and logged. On No, the combo reverts to the current mode, the
                            // checkbox is re-enabled, and nothing is pushed.
                            if (mod.Equals(DeviceManager.TransceiverInterface.TxRxMode.Disabled))
                            {
                                if (MessageForm.ShowDialog("      Are you sure you want to\n      disable the transceiver?    ", MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    refFrame.SetCloak(true);
                                    this.m_UseInTrackingCheckBox.Enabled = false;
                                    updateDevice.TxRxMode = (DeviceManager.TransceiverInterface.TxRxMode)mod;
                                    this.m_UserTransactionLog.LogUserTransaction(changeDescription, "TxRx Mode", this.m_ModeCombo.SelectedItem.ToString());
                                    doupdate = true;
                                }
                                else
                                {
                                    this.m_ModeCombo.SelectedItemTag = currProps.TxRxMode;
                                    this.m_UseInTrackingCheckBox.Enabled = true;
                                }
                            }
                            else
                            {
                                updateDevice.TxRxMode = (DeviceManager.TransceiverInterface.TxRxMode)mod;
                                this.m_UserTransactionLog.LogUserTransaction(changeDescription, "TxRx Mode", this.m_ModeCombo.SelectedItem.ToString());
                                doupdate = true;

                                // Leaving Disabled uncloaks the transceiver frame again. For
                                // example, Disabled to "Rx only" sets RxMode, logs "Rx only",
                                // uncloaks the frame and re-enables the checkbox.
                                if (currentMode == DeviceManager.TransceiverInterface.TxRxMode.Disabled)
                                {
                                    refFrame.SetCloak(false);
                                    this.m_UseInTrackingCheckBox.Enabled = true;
                                }
                            }
                        }
                    }
                }

                // The heading flag is written straight to the ScoutImpl, not through the property
                // controller. If the Scout device is not a ScoutImpl, the change is dropped.
                if (this.m_UseHeadingCheckBox.UserModified)
                {
                    var scout = scoutDevice as ScoutImpl;
                    if (scout != null)
                    {
                        scout.UseHeading = this.m_UseHeadingCheckBox.Checked;
                    }
                }

                // Only a mode change leads to a property update, sent as a one-element list.
                if (doupdate && device != null)
                {
                    this.m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(new List<TransceiverProperties>() { updateDevice });
                }
            }

            return true;
        }

        /// <summary>
        /// Picks the picture by inclusive numeric range of the ID. For example, 2500 and 4500 both
        /// map to WIDT, and 6000 through 7999 maps to HPC. Numbers outside every listed range, such
        /// as 3500, clear the picture.
        /// </summary>
        private void SetGDTThumbnailImage(int nDeviceNumber)
        {
            if (nDeviceNumber >= 1000 && nDeviceNumber <= 1999)
            {
                this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.GDT4);
            }
            else if (nDeviceNumber >= 2000 && nDeviceNumber <= 2999)
            {
                this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.WIDT);
            }
            else if (nDeviceNumber >= 4000 && nDeviceNumber <= 4999)
            {
                this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.WIDT);
            }
            else if (nDeviceNumber >= 5000 && nDeviceNumber <= 5999)
            {
                this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.WIWeightBlue);
            }
            else if (nDeviceNumber >= 6000 && nDeviceNumber <= 6999)
            {
                this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.HPC);
            }
            else if (nDeviceNumber >= 7000 && nDeviceNumber <= 7999)
            {
                this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.HPC);

            }
            else if (nDeviceNumber >= 8000 && nDeviceNumber <= 8999)
            {
                this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.WICS);
            }
            else if (nDeviceNumber >= 28000 && nDeviceNumber <= 28999)
            {
                this.m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.CamerasPixelFly);
            }
            else
            {
                this.m_PictureBox.Image = null;
            }

            // Zoom is set again and the box is refreshed after every choice, including the null
            // one.
            this.m_PictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.m_PictureBox.Refresh();
        }

        /// <summary>
        /// Keeps the tracking checkbox's enabled state in step with the chosen mode: Disabled turns
        /// it off, and any other mode turns it on. A tag that is not a TxRxMode leaves the checkbox
        /// unchanged.
        /// </summary>
        private void M_ModeCombo_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var mod = this.m_ModeCombo.SelectedItemTag;
            if (mod is DeviceManager.TransceiverInterface.TxRxMode)
            {
                if (mod.Equals(DeviceManager.TransceiverInterface.TxRxMode.Disabled))
                {
                    this.m_UseInTrackingCheckBox.Enabled = false;
                }
                else
                {
                    this.m_UseInTrackingCheckBox.Enabled = true;
                }
            }
        }
    }
}
