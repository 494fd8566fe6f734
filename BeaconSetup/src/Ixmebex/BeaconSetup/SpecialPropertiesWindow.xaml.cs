/*
 * Shows and edits the special settings of one selected beacon, on tabs that appear only when the
 * beacon's current settings support them. Initialize must run first to supply the device provider,
 * reference frame manager, selected rows and log. Window_Loaded then copies the beacon's settings
 * into the controls and records the original check-box and command-address values. Every control
 * change runs UnitAwareControlChangeHandler, which enables OK only while something differs. On OK,
 * changed values go into a fresh default properties object sent through the property controller,
 * and the offset is written straight to the reference frame.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;

using Ixmebex.UID;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for SpecialPropertiesWindow.xaml
    /// </summary>
    public partial class SpecialPropertiesWindow : BaseWindow
    {
        /// <summary>
        /// Wires every editable control to the one handler that decides whether OK is enabled. Any
        /// exception during setup is logged, and the window is still created.
        /// </summary>
        public SpecialPropertiesWindow()
        {
            InitializeComponent();

            try
            {
                // This is an modal window that will auto close when something else comes to the front
                this.m_eAutoCloseCondition = AutoCloseWindowCondition.OwnerActivated;
                this.ProductType = ProductSettings.GetProductName();
                this.HideMaximizeButton = true;
                this.HideMinimizeButton = true;

                // All of these share UnitAwareControlChangeHandler, which rechecks every control
                // each time it runs, so the order of subscription does not matter.
                this.m_Offset.UnitAwareControlChangeEvent += new Ixmebex.WpfControls.WpfUnitAwareControlChangeDelegate(UnitAwareControlChangeHandler);
                this.m_ResponderLatency.UnitAwareControlChangeEvent += new Ixmebex.WpfControls.WpfUnitAwareControlChangeDelegate(UnitAwareControlChangeHandler);
                this.m_PitchRollHeading.UnitAwareControlChangeEvent += new Ixmebex.WpfControls.WpfUnitAwareControlChangeDelegate(UnitAwareControlChangeHandler);
                this.m_LatitudeLongitude.UnitAwareControlChangeEvent += new Ixmebex.WpfControls.WpfUnitAwareControlChangeDelegate(UnitAwareControlChangeHandler);
                this.m_Depth.UnitAwareControlChangeEvent += new Ixmebex.WpfControls.WpfUnitAwareControlChangeDelegate(UnitAwareControlChangeHandler);
                this.m_PGTCommandAddressComboBox.UnitAwareControlChangeEvent += new Ixmebex.WpfControls.WpfUnitAwareControlChangeDelegate(UnitAwareControlChangeHandler);

                this.m_SMSPortComboBox.UnitAwareControlChangeEvent += new Ixmebex.WpfControls.WpfUnitAwareControlChangeDelegate(UnitAwareControlChangeHandler);

                // SimpleCheckBox raises its change through its own delegate type, so these go
                // through small wrappers that forward to UnitAwareControlChangeHandler with null
                // arguments; that handler never reads its arguments.
                this.m_LBLModeCheckBox.CheckChangedEvent += new SimpleCheckBox.CheckChangedDelegate(m_LBLModeCheckBox_CheckChangedEvent);
                this.m_CovertModeCheckBox.CheckChangedEvent += new SimpleCheckBox.CheckChangedDelegate(m_CovertModeCheckBox_CheckChangedEvent);

                this.m_PayloadId.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(UnitAwareControlChangeHandler);

                // Turn on UnitAwareControlChangeEvent for every control change
                this.m_Offset.OnlyFireUACChangeEventOnValidateOrUndo = false;
                this.m_LatitudeLongitude.OnlyFireUACChangeEventOnValidateOrUndo = false;
                this.m_ResponderLatency.OnlyFireUACChangeEventOnValidateOrUndo = false;
                this.m_PitchRollHeading.OnlyFireUACChangeEventOnValidateOrUndo = false;
                this.m_Depth.OnlyFireUACChangeEventOnValidateOrUndo = false;

                // Starting payload value, which Window_Loaded overwrites when the beacon has the
                // SMS tab.
                this.m_PayloadId.Value = 0;

                // The gestures are added once to the static commands, so they are shared by every
                // instance of this window; the CommandBindings in the XAML route them to
                // OKCommandHandler and CancelCommandHandler.
                if (SpecialPropertiesWindow.OKCommand.InputGestures.Count == 0)
                {
                    SpecialPropertiesWindow.OKCommand.InputGestures.Add(new KeyGesture(Key.Return));
                }
                if (SpecialPropertiesWindow.CancelCommand.InputGestures.Count == 0)
                {
                    SpecialPropertiesWindow.CancelCommand.InputGestures.Add(new KeyGesture(Key.Escape));
                }

                // Always disable the OK button until the user enters a value that is not the current one!
                this.m_OKButton.IsEnabled = false;
            }
            catch (Exception eError)
            {
                WindowsEvent.Log(eError);
            }
        }

        /// <summary>
        /// Static routed commands bound in the XAML: Return runs OKCommandHandler and Escape runs
        /// CancelCommandHandler.
        /// </summary>
        public static RoutedCommand OKCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

        /// <summary>
        /// The Description text is both the item shown in the SMS port combo box and the key
        /// converted back to a number on OK, so each text must stay unique; for example a stored 7
        /// shows as "All Ports", and "Port 1" converts back to 1.
        /// </summary>
        private enum SMSPort
        {
            [System.ComponentModel.Description("Port 0")]
            Port0 = 0,
            [System.ComponentModel.Description("Port 1")]
            Port1 = 1,
            [System.ComponentModel.Description("All Ports")]
            Port7 = 7
        }

        /// <summary>
        /// Only stores its arguments. It must be called before the window loads, because
        /// Window_Loaded, the OK and gyro handlers and both combo-box enumerators read these
        /// fields.
        /// </summary>
        public void Initialize(BeaconControlPanel beaconControlPanel, IReferenceFrameManager iReferenceFrameManager, Ixmebex.DeviceManager.Interface.IDeviceProvider iDeviceProvider, List<DataRowState> selectedRows, IUserTransactionLog iLog)
        {
            m_BeaconControlPanel = beaconControlPanel;
            m_ReferenceFrameManager = iReferenceFrameManager;
            m_DeviceProvider = iDeviceProvider;
            m_SelectedBeaconRows = selectedRows;
            m_UserTransactionLog = iLog;
        }

        /// <summary>
        /// Hides the default message, fills and shows only the tabs the beacon supports, selects
        /// the first visible tab and subscribes to device property changes.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                m_DefaultMessage.Visibility = Visibility.Hidden;

                // With any other number of selected rows the tabs keep their XAML contents and
                // visibility; only the property-change subscription below still runs.
                if (m_SelectedBeaconRows.Count == 1)
                {
                    // There should be a reference frame, device, transceiver and a vessel (null for transceiver)
                    BeaconDeviceUID uiBeaconDeviceUID = new BeaconDeviceUID(m_SelectedBeaconRows[0].ID);
                    IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(uiBeaconDeviceUID);
                    // If the device is not an IBeacon, nothing is read and no tab is hidden.
                    IBeacon bD = m_DeviceProvider.GetDevice(uiBeaconDeviceUID) as IBeacon;
                    if (bD != null)
                    {
                        // samp is reused by the PGT, PVT, responder and gyro checks below, while
                        // the SMS, command-address and IsPVT checks call GetCurrentSettings again.
                        BeaconProperties samp = bD.GetCurrentSettings();
                        string strRFName = rf.GetName();
                        string strParentVesselName = String.Empty;
                        ReferenceFrameUID uidParentRF = rf.GetParentUID();

                        if (bD.GetCurrentSettings().Functionality.Contains(Functionality.SMS))
                        {
                            // The stored int is cast to SMSPort and shown by its Description; for
                            // example a stored 1 appears as "Port 1".
                            m_SMSPortComboBox.CurrentData = EnumSupport.GetDescriptionAttributeFromEnumValue((SMSPort)bD.GetCurrentSettings().SMSPort);
                            m_PayloadId.Value = bD.GetCurrentSettings().SMSSpareDigits;

                            m_SMSTab.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            m_SMSTab.Visibility = Visibility.Hidden;
                        }

                        // Only HPRProperties carries IsPGT, so any other settings type hides the
                        // PGT tab. The original address is kept so that
                        // UnitAwareControlChangeHandler can tell whether the selection has moved
                        // away from it.
                        HPRProperties hpr = samp as HPRProperties;
                        if (hpr != null && hpr.IsPGT)
                        {
                            m_OriginalPGTCommandAddress = bD.GetCurrentSettings().CommandAddress;
                            m_PGTCommandAddressComboBox.CurrentData = m_OriginalPGTCommandAddress;
                            m_PGTTab.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            m_PGTTab.Visibility = Visibility.Hidden;
                        }

                        // The user can only edit the transceiver offset CRP to parent dialogs
                        if (uidParentRF is VehicleReferenceFrameUID)
                        {
                            // Read rf offset to parent
                            m_OffsetsTab.Visibility = Visibility.Visible;
                            strParentVesselName = m_ReferenceFrameManager.GetReferenceFrame(uidParentRF).GetName();
                            // The position axes map X to Starboard, Y to Forward and Z to Up. For
                            // example, a distance of (2, 5, -1) shows Starboard 2, Forward 5 and
                            // Up -1, and OK writes the values back in the same Starboard, Forward,
                            // Up order.
                            IPositionXYZ v = rf.GetDistanceFromParent();
                            m_Offset.Starboard = v.X;
                            m_Offset.Forward = v.Y;
                            m_Offset.Up = v.Z;
                            m_Description.Text = "Distance from \"" + strParentVesselName + "\" CRP";
                        }
                        else
                        {
                            // For any other parent frame type the offset cannot be edited in this
                            // dialog.
                            m_OffsetsTab.Visibility = Visibility.Hidden;
                        }

                        if (bD.GetCurrentSettings().IsPVT) // PVT
                        {
                            m_PVTTab.Visibility = Visibility.Visible;

                            // Read pitch/roll/heading/lat/lon/depth values from the settings we just fetched
                            m_PitchRollHeading.Pitch = samp.Pitch;
                            m_PitchRollHeading.Roll = samp.Roll;
                            m_PitchRollHeading.Heading = samp.Heading;
                            m_Depth.Value = samp.Depth;
                            m_LatitudeLongitude.DecimalLatitude = samp.Latitude;
                            m_LatitudeLongitude.DecimalLongitude = samp.Longitude;

                            // These originals are the baseline that both
                            // UnitAwareControlChangeHandler and the OK click compare the check
                            // boxes against; when IsPVT is false they stay false.
                            m_OriginalLBLModeCheckState = samp.LBLMode;
                            m_LBLModeCheckBox.IsChecked = samp.LBLMode;

                            m_OriginalCovertModeCheckState = samp.CovertMode;
                            m_CovertModeCheckBox.IsChecked = samp.CovertMode;
                        }
                        else
                        {
                            m_PVTTab.Visibility = Visibility.Hidden;
                        }

                        if (samp.ResponderTrigger)
                        {
                            m_ResponderTab.Visibility = Visibility.Visible;
                            m_ResponderLatency.Value = samp.ResponderLatency;
                        }
                        else
                        {
                            m_ResponderTab.Visibility = Visibility.Hidden;
                        }

                        // GyroCompatt5/6
                        if (samp is GyroCompatt5Properties || samp is GyroCompatt6Properties)
                        {
                            m_GyroCompattTab.Visibility = Visibility.Visible;
                            // Passing true draws the status now, whether or not the settings mark
                            // the gyro status as modified.
                            UpdateGyroStatus(samp, true);
                        }
                        else
                        {
                            m_GyroCompattTab.Visibility = Visibility.Hidden;
                        }
                    }

                    // Forces a layout pass before the tabs' IsVisible values are read, so the
                    // choice below sees the Visibility values set above.
                    this.m_TabControl.UpdateLayout();

                    // Tabs are tried in the order Offsets, Responder, Gyro, PVT, PGT, SMS, and the
                    // first visible one is selected; for example a beacon with only PVT and SMS
                    // opens on PVT. If no tab is visible, the tab control is hidden and the
                    // default message is shown instead.
                    if (m_OffsetsTab.IsVisible)
                    {
                        this.m_TabControl.SelectedItem = this.m_OffsetsTab;
                    }
                    else if (m_ResponderTab.IsVisible)
                    {
                        this.m_TabControl.SelectedItem = this.m_ResponderTab;
                    }
                    else if (m_GyroCompattTab.IsVisible)
                    {
                        this.m_TabControl.SelectedItem = this.m_GyroCompattTab;
                    }
                    else if (m_PVTTab.IsVisible)
                    {
                        this.m_TabControl.SelectedItem = this.m_PVTTab;
                    }
                    else if (m_PGTTab.IsVisible)
                    {
                        this.m_TabControl.SelectedItem = this.m_PGTTab;
                    }
                    else if (m_SMSTab.IsVisible)
                    {
                        this.m_TabControl.SelectedItem = this.m_SMSTab;
                    }
                    else
                    {
                        this.m_DefaultMessage.Visibility = Visibility.Visible;
                        this.m_TabControl.Visibility = Visibility.Hidden;
                    }
                }

                // We need to know when the device properties change (we use this to catch the gyro status changing)
                m_DeviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0);
            }
            catch (Exception eError)
            {
                // An exception anywhere above skips the rest of the method, including the
                // subscription, and is only logged.
                WindowsEvent.Log(eError);
            }
        }

        /// <summary>
        /// Removes the handler added in Window_Loaded, so the provider stops calling into this
        /// window once it leaves the visual tree.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            m_DeviceProvider.UnSubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler);
        }

        /// <summary>
        /// Shows the gyro status text with a colour: "On" is green, "Off" and "Old Data" are red,
        /// "Unsettled" is orange and any other text is steel blue. Without bForceSettings the
        /// display changes only when the properties report GyroSensorStatus as modified, so
        /// unrelated updates leave it alone. A null argument does nothing.
        /// </summary>
        private void UpdateGyroStatus(BeaconProperties beaconProperties, bool bForceSettings)
        {
            if (beaconProperties != null)
            {
                if (bForceSettings || beaconProperties.ArePropertiesModified(BeaconPropertyModified.GyroSensorStatus))
                {
                    if (beaconProperties.GyroSensorStatus == "On")
                    {
                        m_Status.ForeColor = Colors.Green;
                    }
                    else if (beaconProperties.GyroSensorStatus == "Off" || beaconProperties.GyroSensorStatus == "Old Data")
                    {
                        m_Status.ForeColor = Colors.Red;
                    }
                    else if (beaconProperties.GyroSensorStatus == "Unsettled")
                    {
                        m_Status.ForeColor = System.Windows.Media.Colors.Orange;
                    }
                    else
                    {
                        m_Status.ForeColor = System.Windows.Media.Colors.SteelBlue;
                    }

                    m_Status.Text = beaconProperties.GyroSensorStatus;
                }
            }
        }

        /// <summary>
        /// Logs the header of each newly selected tab. SelectionChanged is a bubbling routed event,
        /// so the OriginalSource check ignores events raised by other selector controls inside the
        /// tabs.
        /// </summary>
        private void m_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                TabControl tabControl = e.OriginalSource as TabControl;
                if (tabControl == null || tabControl.SelectedItem == null) { return; }

                TabItem tabItem = tabControl.SelectedItem as TabItem;
                if (tabItem == null || tabItem.Header == null) { return; }

                // A header that is not a string gives null here, and concatenating null adds
                // nothing, so the log line then ends with no tab name.
                string strHeaderData = tabItem.Header as string;

                if (m_UserTransactionLog != null)
                {
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Selected Tab Changed : " + strHeaderData);
                }
            }
            catch (Exception eError)
            {
                WindowsEvent.Log(eError);
            }
        }

        /// <summary>
        /// Return reaches this handler even while OK is disabled, so the IsEnabled check stops the
        /// key from applying an unchanged dialog.
        /// </summary>
        private void OKCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            if (m_OKButton.IsEnabled)
            {
                m_OKButton_Click(null, null);
            }
        }

        /// <summary>
        /// Escape always cancels, whatever the state of the controls.
        /// </summary>
        private void CancelCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            m_CancelButton_Click(null, null);
        }

        // Transfer the data to the BW
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Offsets Dialog: User Pressed OK ");

                // The device and reference frame are fetched again rather than reused from
                // Window_Loaded, so OK acts on whatever the provider holds for the first selected
                // row at this moment.
                BeaconDeviceUID uiBeaconDeviceUID = new BeaconDeviceUID(m_SelectedBeaconRows[0].ID);
                IDevice iDevice = m_DeviceProvider.GetDevice(uiBeaconDeviceUID);
                // Device
                IReferenceFrame iReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(uiBeaconDeviceUID);

                IBeacon iBeacon = iDevice as IBeacon; // Transceiver

                string strDescription = iReferenceFrame.GetName();

                // Only do this for a transceiver
                if (iDevice != null && iBeacon != null)
                {
                    // The object sent starts from default properties, and only the fields the user
                    // changed are set below; bModified records whether there is anything to send.
                    BeaconProperties newBeaconProperties = iBeacon.GetDefaultProperties<BeaconProperties>();

                    bool bModified = false;

                    if (m_PitchRollHeading.UserModified)
                    {
                        newBeaconProperties.Pitch = m_PitchRollHeading.Pitch;
                        newBeaconProperties.Roll = m_PitchRollHeading.Roll;
                        newBeaconProperties.Heading = m_PitchRollHeading.Heading;
                        bModified = true;

                        m_UserTransactionLog.LogUserTransaction(strDescription, "Pitch/Roll/Heading", newBeaconProperties.Pitch.ToString() + "/" + newBeaconProperties.Roll.ToString() + "/" + newBeaconProperties.Heading.ToString());
                    }

                    if (m_Depth.UserModified)
                    {
                        newBeaconProperties.Depth = m_Depth.Value;
                        bModified = true;

                        m_UserTransactionLog.LogUserTransaction(strDescription, "Depth", m_Depth.Value.ToString());
                    }

                    if (m_LatitudeLongitude.UserModified)
                    {
                        newBeaconProperties.Latitude = m_LatitudeLongitude.DecimalLatitude;
                        newBeaconProperties.Longitude = m_LatitudeLongitude.DecimalLongitude;
                        bModified = true;

                        m_UserTransactionLog.LogUserTransaction(strDescription, "Latitude", m_LatitudeLongitude.DecimalLatitude.ToString());
                        m_UserTransactionLog.LogUserTransaction(strDescription, "Longitude", m_LatitudeLongitude.DecimalLongitude.ToString());
                    }

                    // Only a latency change sets ForceSettings on the outgoing properties.
                    if (m_ResponderLatency.UserModified)
                    {
                        newBeaconProperties.ResponderLatency = m_ResponderLatency.Value;
                        newBeaconProperties.ForceSettings = true;

                        bModified = true;

                        m_UserTransactionLog.LogUserTransaction(strDescription, "Responder Latency", m_ResponderLatency.Value.ToString());
                    }

                    // The check boxes are compared with the state recorded at load, so toggling
                    // one and then toggling it back counts as no change.
                    if (m_LBLModeCheckBox.IsChecked != m_OriginalLBLModeCheckState)
                    {
                        newBeaconProperties.LBLMode = m_LBLModeCheckBox.IsChecked;

                        m_UserTransactionLog.LogUserTransaction(strDescription, "LBLMode", m_LBLModeCheckBox.IsChecked.ToString());

                        bModified = true;
                    }

                    if (m_CovertModeCheckBox.IsChecked != m_OriginalCovertModeCheckState)
                    {
                        newBeaconProperties.CovertMode = m_CovertModeCheckBox.IsChecked;

                        m_UserTransactionLog.LogUserTransaction(strDescription, "CovertMode", m_CovertModeCheckBox.IsChecked.ToString());

                        bModified = true;
                    }

                    if (m_PGTCommandAddressComboBox.UserModified)
                    {
                        // The as cast yields null if CurrentData is not a Beacon_Address.
                        newBeaconProperties.CommandAddress = m_PGTCommandAddressComboBox.CurrentData as Beacon_Address;
                        bModified = true;
                    }

                    // The SMS port description is turned back into its enum value and then into
                    // an int, so "All Ports" becomes 7.
                    if (m_SMSPortComboBox.UserModified)
                    {
                        newBeaconProperties.SMSPort = (int)(SMSPort)EnumSupport.GetEnumFromDescriptionAttribute(typeof(SMSPort), m_SMSPortComboBox.CurrentData.ToString());
                        bModified = true;
                    }

                    if (m_PayloadId.UserModified)
                    {
                        newBeaconProperties.SMSSpareDigits = (ushort)m_PayloadId.Value;
                        bModified = true;
                    }

                    // A list holding the single properties object is sent only when at least one
                    // field above changed.
                    if (bModified)
                    {
                        // Send device the property changes
                        m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(new List<BeaconProperties> { newBeaconProperties });
                    }

                    // The offset does not go through the device properties; it is written to the
                    // reference frame, so it is applied even when bModified is false.
                    if (m_Offset.UserModified)
                    {
                        // Offset
                        iReferenceFrame.SetDistanceFromParent(m_Offset.Starboard, m_Offset.Forward, m_Offset.Up);

                        // User transaction log
                        string strDetailText = "Starboard=" + m_Offset.Starboard.ToString() + " Forward=" + m_Offset.Forward.ToString() + " Up=" + m_Offset.Up.ToString();
                        m_UserTransactionLog.LogUserTransaction(strDescription, " OffsetToCRP of Parent Vehicle ", strDetailText);
                    }

                    // DialogResult is set to true only when the beacon was found; otherwise the
                    // window still closes below without setting it.
                    this.DialogResult = true;
                }

                this.Close();
            }
            catch (Exception eError)
            {
                WindowsEvent.Log(eError);
            }
        }

        /// <summary>
        /// Logs the cancel and closes without sending anything or writing to the reference frame;
        /// DialogResult false reports the cancel to the caller of ShowDialog.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Offsets Dialog : User Cancelled ");

                this.DialogResult = false;

                this.Close();
            }
            catch (Exception eError)
            {
                WindowsEvent.Log(eError);
            }
        }

        /// <summary>
        /// The new state is not needed, because the handler reads IsChecked from both boxes again.
        /// </summary>
        private void m_LBLModeCheckBox_CheckChangedEvent(object sender, bool bNewState)
        {
            UnitAwareControlChangeHandler(null, null);
        }

        private void m_CovertModeCheckBox_CheckChangedEvent(object sender, bool bNewState)
        {
            UnitAwareControlChangeHandler(null, null);
        }

        /// <summary>
        /// Recomputes the OK state from every control each time, so undoing an edit leaves OK
        /// enabled only if another field still differs. The command address is compared by
        /// reference through the object cast, so a different instance with equal content still
        /// counts as a change; the other fields rely on each control's UserModified flag or on the
        /// recorded check-box states.
        /// </summary>
        private void UnitAwareControlChangeHandler(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            // Allow the apply button if the user hasn't selected anything and modified a field elsewhere
            if (m_Offset.UserModified ||
                m_ResponderLatency.UserModified ||
                m_LatitudeLongitude.UserModified ||
                m_PitchRollHeading.UserModified ||
                m_Depth.UserModified ||
                m_LBLModeCheckBox.IsChecked != m_OriginalLBLModeCheckState ||
                m_CovertModeCheckBox.IsChecked != m_OriginalCovertModeCheckState ||
                m_PGTCommandAddressComboBox.CurrentData != (object)m_OriginalPGTCommandAddress ||
                m_SMSPortComboBox.UserModified ||
                m_PayloadId.UserModified)
            {
                m_OKButton.IsEnabled = true;
            }
            else
            {
                m_OKButton.IsEnabled = false;
            }
        }

        // Check if character is in hex range
        private bool IsHexValue(char c)
        {
            // Accepts 0-9, a-f and A-F; for example 'c' and 'C' give true and 'g' gives false.
            if ((c >= '0' && c <= '9')
                || (c >= 'a' && c <= 'f')
                || (c >= 'A' && c <= 'F'))
            {
                return true;
            }

            return false;
        }

        // Enable sensors for tab shows
        private void m_GyroCompattOnButton_Click(object sender, EventArgs e)
        {
            try
            {
                // There should be a reference frame, device, transceiver and a vessel (null for transceiver)
                BeaconDeviceUID uiBeaconDeviceUID = new BeaconDeviceUID(m_SelectedBeaconRows[0].ID);
                IDevice iDevice = m_DeviceProvider.GetDevice(uiBeaconDeviceUID);
                IBeacon iBeacon = iDevice as IBeacon; // Transceiver
                string strBeaconAlias = m_ReferenceFrameManager.GetReferenceFrame(uiBeaconDeviceUID).GetName();

                if (iDevice != null && iBeacon != null)
                {
                    // While the device reports a blocking transaction, a message is shown and the
                    // method returns before anything is sent or logged.
                    if (iDevice.InBlockingTransaction())
                    {
                        WpfMessage.ShowDialog("Beacon " + strBeaconAlias + " is busy processing another command.\r\nTry again later.", WpfMessageBoxStyle.Ok, this);
                        return;
                    }

                    // The status box is not changed here; it follows later through
                    // DevicePropertyChangedHandler when the beacon reports a new gyro status.
                    iBeacon.EnableSensor(SensorType.HeadingRollPitch);

                    m_UserTransactionLog.LogUserTransaction(strBeaconAlias, "Gyro", "Enable");
                }
            }
            catch (Exception eError)
            {
                WindowsEvent.Log(eError);
            }
        }

        // Disable sensors for tab shows
        private void m_GyroCompattOffButton_Click(object sender, EventArgs e)
        {
            try
            {
                // There should be a reference frame, device, transceiver and a vessel (null for transceiver)
                BeaconDeviceUID uiBeaconDeviceUID = new BeaconDeviceUID(m_SelectedBeaconRows[0].ID);
                IDevice iDevice = m_DeviceProvider.GetDevice(uiBeaconDeviceUID);
                IBeacon iBeacon = iDevice as IBeacon; // Transceiver
                string strBeaconAlias = m_ReferenceFrameManager.GetReferenceFrame(uiBeaconDeviceUID).GetName();

                if (iDevice != null && iBeacon != null)
                {
                    if (iDevice.InBlockingTransaction())
                    {
                        WpfMessage.ShowDialog("Beacon " + strBeaconAlias + " is busy processing another command.\r\nTry again later.", WpfMessageBoxStyle.Ok, this);
                        return;
                    }

                    // Same flow as the On button, but it calls DisableSensor; the status display
                    // again updates only through property-change events.
                    iBeacon.DisableSensor(SensorType.HeadingRollPitch);

                    m_UserTransactionLog.LogUserTransaction(strBeaconAlias, "Gyro", "Disable");
                }
            }
            catch (Exception eError)
            {
                WindowsEvent.Log(eError);
            }
        }

        private void DevicePropertyChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // BeginInvoke queues the work on this window's dispatcher at Render priority and
            // returns at once, so the status controls are touched only on the UI thread.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action<object, IList<EventArgs>>(delegate (object _sender, IList<EventArgs> _eaList)
            {
                foreach (EventArgs ea in _eaList)
                {
                    DevicePropertyUpdateEventArgs dpmea = ea as DevicePropertyUpdateEventArgs;
                    if (dpmea == null)
                    {
                        return;
                    }

                    // Each entry has its own try, so an exception while handling one entry is
                    // logged and the loop moves on to the next.
                    try
                    {
                        IDevice iDevice = m_DeviceProvider.GetDevice(dpmea.UpdatedDeviceUID);
                        IBeacon iBeacon = iDevice as IBeacon; // Transceiver
                        IDeviceReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(dpmea.UpdatedDeviceUID) as IDeviceReferenceFrame;

                        if (iDevice == null || iBeacon == null || rf == null || iDevice != m_DeviceProvider.GetDevice(new BeaconDeviceUID(m_SelectedBeaconRows[0].ID)))
                        {
                            continue;
                        }

                        // Only BeaconProperties carry a gyro status. Passing false means only
                        // updates that mark GyroSensorStatus as modified change the display.
                        BeaconProperties samp = dpmea.UpdatedDeviceProperties as BeaconProperties;

                        if (samp != null)
                        {
                            // Update the gyroS status
                            UpdateGyroStatus(samp, false);
                        }
                    }
                    catch (Exception eError)
                    {
                        WindowsEvent.Log(eError);
                    }
                }
            }), sender, eaList);
        }

        /// <summary>
        /// Supplies the command-address items from AvailableCommandAddresses on a copy of the
        /// device's properties. The list is empty unless exactly one row is selected and the copy
        /// is a BeaconProperties. On an exception, the error is logged and whatever was collected
        /// so far is returned.
        /// </summary>
        private List<object> m_PGTCommandAddressComboBox_GeneralComboBoxEnumeratorEvent()
        {
            List<object> listData = new List<object>();

            try
            {
                if (m_SelectedBeaconRows.Count == 1)
                {
                    BeaconDeviceUID uiBeaconDeviceUID = new BeaconDeviceUID(m_SelectedBeaconRows[0].ID);

                    BeaconProperties bp = m_DeviceProvider.GetDevice(uiBeaconDeviceUID).GetPropertiesCopy() as BeaconProperties;
                    if (bp != null)
                    {
                        foreach (var Item in bp.AvailableCommandAddresses)
                        {
                            listData.Add(Item);
                        }
                    }
                }
            }
            catch (Exception eError)
            {
                WindowsEvent.Log(eError);
            }

            return listData;
        }

        /// <summary>
        /// Supplies the SMS port items as Description strings. A nano transponder is offered only
        /// "Port 0", because "Port 1" and "All Ports" are removed; any other beacon gets all three.
        /// It needs at least one selected row, uses the first, and has no try block, so exceptions
        /// reach the caller.
        /// </summary>
        private List<object> m_SMSPortComboBox_GeneralComboBoxEnumeratorEvent()
        {
            List<object> listData = new List<object>();
            if (m_SelectedBeaconRows != null && m_SelectedBeaconRows.Count > 0)
            {
                BeaconDeviceUID uiBeaconDeviceUID = new BeaconDeviceUID(m_SelectedBeaconRows[0].ID);

                IBeacon Beacon = m_DeviceProvider.GetDevice(uiBeaconDeviceUID) as IBeacon;
                if (Beacon != null)
                {
                    if (Beacon.GetCurrentSettings().IsNanoTransponder)
                    {
                        listData.AddRange(EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(SMSPort), new List<string> {
                            EnumSupport.GetDescriptionAttributeFromEnumValue(SMSPort.Port1),
                            EnumSupport.GetDescriptionAttributeFromEnumValue(SMSPort.Port7)}));
                    }
                    else
                    {
                        listData.AddRange(EnumSupport.GetDescriptionAttributesFromEnumType(typeof(SMSPort)));
                    }
                }
            }

            return listData;
        }

        #region Properties

        private const int MaxUserDefinedMobileGroups = 20;

        /// <summary>
        /// Both are set by Initialize, and every lookup by beacon ID in this window goes through
        /// them.
        /// </summary>
        IReferenceFrameManager m_ReferenceFrameManager;
        IDeviceProvider m_DeviceProvider;

        IUserTransactionLog m_UserTransactionLog;

        /// <summary>
        /// Check-box states recorded in Window_Loaded; they are the baseline for both enabling OK
        /// and applying changes.
        /// </summary>
        bool m_OriginalLBLModeCheckState;
        bool m_OriginalCovertModeCheckState;

        /// <summary>
        /// The command address shown at load, compared by reference in
        /// UnitAwareControlChangeHandler.
        /// </summary>
        Beacon_Address m_OriginalPGTCommandAddress;

        /// <summary>
        /// Rows passed to Initialize. Only index 0 is used, and Window_Loaded fills the tabs only
        /// when there is exactly one row.
        /// </summary>
        List<DataRowState> m_SelectedBeaconRows;

        BeaconControlPanel m_BeaconControlPanel;

        #endregion
    }
}
