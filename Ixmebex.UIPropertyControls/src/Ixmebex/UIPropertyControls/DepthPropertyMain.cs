/*
 * Edits and shows the settings of one depth or pressure sensor device and its reference frame, all
 * reached through PropertyContainer. Change events for the frame, the device and its properties
 * arrive through the UpdateUI* overrides, and each one refreshes only the controls for the fields
 * it flags. ApplyChangedUISettings goes the other way: it writes back only the controls the user
 * changed, logs each change, and queues the pressure properties for the base class to apply.
 * Serial and UDP settings share one area; whichever radio button is checked decides which group is
 * shown and which settings are written. m_bUsingManualError is set from property events and then
 * read by the observation handler.
 */
using Ixmebex.Communication;
using Ixmebex.Depth.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Forms;

using Ixmebex.DeviceManager.Interface;
using static Ixmebex.Environmental.Converters;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UI.Helpers;
using Ixmebex.UIPropertyControls;
using Ixmebex.UIControls;
using DeviceManager.Interface;

namespace Ixmebex.UIPropertyControls
{
    public class DepthPropertyMain : PropertyBase
    {
        #region Private Data Members
        /// <summary>
        /// Copied from the device's ManualError property whenever a property event flags it. The
        /// observation handler reads it to decide whether each depth observation's SD overwrites
        /// the error box. Until such an event arrives it is false, so observations fill the error
        /// box and keep it read-only.
        /// </summary>
        private bool m_bUsingManualError = false;
        #endregion

        #region Constructors
        public DepthPropertyMain()
            : base()
        {
            // This must run first, because every later line in the constructor touches the
            // controls it creates.
            InitializeComponent();

            // The error box switches between manual and automatic from device properties, not from
            // this checkbox, so the checkbox stays hidden.
            this.m_ManualOverrideCheckBox.Visible = false;

            SettingDayTimeColorsChanged();

            // Both of these calls check PropertyContainer first. With no container attached, the
            // unit combo is only cleared and the atmospheric checkbox keeps its designer state.
            UpdateSensorUnitComboFromAvailableUnits();
            UpdateAtmosphericPressureControl();

            this.m_Name.AllowFilePathCharacters = false;
            SetDefaultUdpValues();
        }

        /// <summary>
        /// Fills the UDP controls with a complete default setting, so they hold usable values even
        /// for a device on a serial port. UpdateUDPSettings replaces them when the device's port
        /// turns out to be UDP.
        /// </summary>
        private void SetDefaultUdpValues()
        {
            // Only the UDP radio button is disabled. Serial stays checked, as set in the designer,
            // so the UDP group never becomes visible.
            if (!ProductSettings.SupportsUDP)
            {
                this.m_UDPRadioButton.Enabled = false;
            }

            this.m_UDPModeCombobox.Clear();
            // The enum names go in declaration order. The casts between SelectedIndex and
            // UDPTransferMode in ApplyChangedUISettings and UpdateUDPSettings rely on each value
            // matching its position in that list.
            this.m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));

            // Selects the third name in UDPTransferMode's declaration order.
            this.m_UDPModeCombobox.SelectedIndex = 2;
            this.m_IPv4AddressControl.IPAddressString = "127.0.0.1";
            this.m_UDPReceivePort.Value = 50001;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Each modified-field flag is tested on its own, so one event can refresh the name, the
        /// offset and the tracking box together. Nothing changes when no frame is found or args is
        /// null.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            if (this.PropertyContainer != null)
            {
                IReferenceFrame iRF = this.PropertyContainer.LookupReferenceFrame();

                if (iRF == null || args == null)
                {
                    return;
                }

                if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                {
                    UpdateName(m_Name, iRF);
                }

                if ((args.ModifiedField & ReferenceFramePropertyField.DistanceFromParent) != 0)
                {
                    // The offset is copied one axis at a time into the box that
                    // ApplyChangedUISettings later reads back through SetDistanceFromParent.
                    IPositionXYZ offset = iRF.GetDistanceFromParent();
                    m_DistanceFromCRPBox.X = offset.X;
                    m_DistanceFromCRPBox.Y = offset.Y;
                    m_DistanceFromCRPBox.Z = offset.Z;
                }

                if ((args.ModifiedField & ReferenceFramePropertyField.Cloak) != 0)
                {
                    // A cloaked frame shows as not used in tracking. ApplyChangedUISettings writes
                    // the inverse, so the box and the cloak stay opposite.
                    m_UseInTrackingCheckBox.Checked = !iRF.GetCloak();
                }
            }
        }

        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            if (this.PropertyContainer != null)
            {
                DeviceUID uid = this.PropertyContainer.LookupDevice().UID;

                if (uid != (DeviceUID)null)
                {
                    // Device-ready events are shared, so the panel reacts only when the event's
                    // UID matches its own device.
                    if (args.InstanceUID == (DeviceUID)uid)
                    {

                        // This is null when the device's properties are not the pressure type; the
                        // atmospheric checkbox is then left alone.
                        PressureDepthSensorProperties pressureProps = args.DeviceProperties as PressureDepthSensorProperties;

                        if (pressureProps != null && pressureProps.ArePropertiesModified(PressureDepthSensorPropertyModified.ApplyAtmosphericPressure))
                        {
                            this.m_AtmosphericPressureCheckBox.Checked = pressureProps.ApplyAtmosphericPressure;
                        }

                        ShowHidePressureControls();
                        UpdateSensorUnitComboFromAvailableUnits();
                        // The base handler runs after the local controls have been refreshed for
                        // the device's current type.
                        base.UpdateUIAfterDeviceInstanceReady(args);
                    }
                }
            }
        }

        /// <summary>
        /// Runs in three stages: name and type/unit combos, then the port controls, then fields
        /// specific to pressure sensors. Each stage reads the property flags it cares about. Port
        /// controls are reloaded only when the event carries no property set.
        /// </summary>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            if (this.PropertyContainer != null)
            {
                IDevice iDevice = this.PropertyContainer.LookupDevice();

                if (args == null || iDevice == null)
                {
                    return;
                }

                DeviceProperties properties = args.UpdatedDeviceProperties;

                if (properties != null)
                {
                    IReferenceFrame iRF = PropertyContainer.LookupReferenceFrame();

                    if (properties.ArePropertiesModified(DevicePropertyModified.DeviceName))
                    {
                        UpdateName(m_Name, iRF);
                    }
                }

                // Update the device type combo before the port setup, as when the device type is updated..
                // ..the port may also be updated.
                UpdateTypeComboFromAvailableDeviceTypes(m_TypeCombo, iDevice);
                UpdateSensorUnitComboFromAvailableUnits();

                if (args.UpdatedDeviceProperties == null)
                {
                    // UDP detection depends on the port name (see IsCurrentDevicePortUDP). Setting
                    // Checked raises CheckedChanged, which swaps which settings group is visible.
                    if (IsCurrentDevicePortUDP(iDevice.UID))
                    {
                        m_UDPRadioButton.Checked = true;
                        m_SerialRadioButton.Checked = false;
                        string currentPortChannelSettings = iDevice.DataPort(PortAllocation.Primary);
                        if (!string.IsNullOrEmpty(currentPortChannelSettings))
                        {
                            // An empty port string leaves the UDP controls at their defaults or
                            // last decoded values.
                            UpdateUDPSettings(currentPortChannelSettings);
                        }
                    }
                    else
                    {
                        m_SerialRadioButton.Checked = true;
                        m_UDPRadioButton.Checked = false;
                    }

                    // Serial settings are filled in both cases, so switching the radio to Serial
                    // shows the device's current serial values and not blanks.
                    PopulatePrimaryRS232Settings(iDevice, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
                }
            }

            PressureDepthSensorProperties updatedPressureProperties = args.UpdatedDeviceProperties as PressureDepthSensorProperties;

            if (updatedPressureProperties != null)
            {
                if (updatedPressureProperties.ArePropertiesModified(PressureDepthSensorPropertyModified.ManualError))
                {
                    // This only records the mode. The error box's ReadOnly and label are updated
                    // on the next observation, except for the unlock just below.
                    m_bUsingManualError = updatedPressureProperties.UsingManualError;
                }

                if (updatedPressureProperties.ArePropertiesModified(PressureDepthSensorPropertyModified.ManualErrorValue))
                {
                    m_DepthError.Depth = updatedPressureProperties.ManualErrorValue;
                }

                if (updatedPressureProperties.ArePropertiesModified(PressureDepthSensorPropertyModified.PressureUnit))
                {
                    // SelectedItem is set to the PressureUnit value itself, matching the values
                    // UpdateSensorUnitComboFromAvailableUnits adds to the combo.
                    m_SensorUnitComboBox.SelectedItem = updatedPressureProperties.PressureDepthUnit;

                    if (updatedPressureProperties.PressureDepthUnit == PressureUnit.Bar)
                    {
                        // With Bar selected, the atmospheric option is unchecked before it is
                        // hidden, so a hidden box never stays checked.
                        m_AtmosphericPressureCheckBox.Checked = false;
                        m_AtmosphericPressureCheckBox.Visible = false;
                    }
                    else
                    {
                        m_AtmosphericPressureCheckBox.Visible = true;
                    }
                }

                if (updatedPressureProperties.ArePropertiesModified(PressureDepthSensorPropertyModified.ApplyAtmosphericPressure))
                {
                    UpdateAtmosphericPressureControl();
                }

                // This branch only unlocks the box. Locking it again for automatic error happens
                // in UpdateUIWithDeviceObservation.
                if (m_bUsingManualError)
                {
                    m_DepthError.ReadOnly = false;
                }
            }

            ShowHidePressureControls();
        }

        /// <summary>
        /// Each batch may hold several items. Every depth observation in it overwrites the depth,
        /// error and time, so the last one in the batch is what stays shown.
        /// </summary>
        public override void UpdateUIWithDeviceObservation(DeviceObservationEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            foreach (IDataItem iItem in args.DeviceObservations)
            {
                IDepthObs iDepthObs = iItem as IDepthObs;

                if (iDepthObs != null)
                {
                    m_SensorDepthMeasurement.Depth = iDepthObs.Depth;

                    if (this.PropertyContainer != null)
                    {
                        // A fresh copy of the properties is fetched for each observation, only to
                        // check that the device is a pressure-depth sensor before touching the
                        // error box.
                        DeviceProperties properties = this.PropertyContainer.LookupDevice().GetPropertiesCopy();
                        if (properties is PressureDepthSensorProperties)
                        {

                            if (m_bUsingManualError)
                            {
                                m_ManualErrorLabel.Text = "Manual Entry";
                                m_DepthError.ReadOnly = false;
                            }
                            else
                            {
                                // In automatic mode the observation's SD is shown as the error and
                                // the box is locked. In manual mode the user's value is kept and
                                // the box stays editable.
                                m_DepthError.Depth = iDepthObs.SD;
                                m_DepthError.ReadOnly = true;
                                m_ManualErrorLabel.Text = "Auto Entry";
                            }
                        }
                    }

                    // The timestamp goes through the time provider first and is then formatted
                    // with "G", which is the general date plus long time pattern of the current
                    // culture.
                    m_LastUpdateTime.Text = m_TimeProvider.ConvertToCommonTime(iDepthObs.TimeStamp).ToString("G");
                }
            }
        }

                /// <summary>
                /// Rebuilds the type list from every type the device provider offers for this
                /// device's UID class, then selects the entry whose Type equals the device's
                /// current type. If nothing matches, no entry is selected. Exceptions are logged
                /// and not rethrown, so the combo can be left cleared.
                /// </summary>
                protected override void UpdateTypeComboFromAvailableDeviceTypes(ProteusCombo typeCombo, IDevice iDevice)
        {
            try
            {
                if (iDevice != null)
                {
                    List<DeviceTypeInformation> deviceTypes = m_DeviceProvider.GetAvailableDeviceForType(iDevice.UID.GetType());

                    if (deviceTypes != null)
                    {
                        typeCombo.Clear();

                        foreach (DeviceTypeInformation info in deviceTypes)
                        {
                            typeCombo.Add(info);
                        }

                        Type deviceType = iDevice.DeviceType;

                        foreach (DeviceTypeInformation info in deviceTypes)
                        {
                            if (info.Type == deviceType)
                            {
                                // Force the combo selected index to be correct
                                typeCombo.SelectedItem = info;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Does nothing and returns false unless the user changed the combo to an entry that is a
        /// DeviceTypeInformation. Otherwise it retypes the device instance and pushes a copy of its
        /// properties through the property controller.
        /// </summary>
        protected override bool ApplyDeviceType(ProteusCombo typeCombo, IDevice iDevice, IReferenceFrame iRF)
        {
            bool result = false;

            if (typeCombo.UserModified)
            {
                DeviceTypeInformation info = typeCombo.SelectedItem as DeviceTypeInformation;

                if (info != null)
                {
                    // Set the device instance to the selected type
                    Type deviceType = info.Type;
                    // The instance type is set before the properties copy is taken, so the update
                    // sent on the next line comes from the retyped device.
                    m_DeviceProvider.SetDeviceInstanceType(iDevice.UID, deviceType);

                    m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(new List<DeviceProperties>() { iDevice.GetPropertiesCopy() });

                    // Log it
                    m_UserTransactionLog.LogUserTransaction("Change Device " + iRF.GetName(), "Type", deviceType.ToString());

                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false only when the frame or device cannot be found; it returns true otherwise,
        /// including when no container is attached. Steps run in a fixed order: name, type, comms,
        /// cloak, offset, pressure fields, then the apply queue. A type change therefore happens
        /// before the unit combo and pressure properties are read.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            if (this.PropertyContainer != null)
            {
                IDevice iDevice = this.PropertyContainer.LookupDevice();

                IReferenceFrame iRF = PropertyContainer.LookupReferenceFrame();

                if (iRF == null || iDevice == null)
                {
                    return false;
                }

                String strLogCategory = "Change Depth Device " + iRF.GetName();

                ApplyName(m_Name, iRF);

                if (m_TypeCombo.UserModified)
                {
                    ApplyDeviceType(m_TypeCombo, iDevice, iRF);
                    // After a type change the panel subscribes again, and the unit list and
                    // pressure controls are rebuilt for the new type.
                    PropertyContainer.SubscribeToObject();
                    UpdateSensorUnitComboFromAvailableUnits();
                    ShowHidePressureControls();
                }

                // Only the group behind the checked radio button is written; edits made in the
                // hidden group are dropped.
                if (this.m_SerialRadioButton.Checked)
                {
                    ApplyPrimaryRS232Settings(iDevice, this.m_PortCombo, this.m_BaudRateComboBox, this.m_DataParityStopComboBox);
                }
                else
                {
                    IPAddress ipAddress = this.m_IPv4AddressControl.IPAddress;
                    // The combo index is cast straight to the enum, using the name order set up
                    // when the combo was filled.
                    UDPTransferMode udpMode = (UDPTransferMode)this.m_UDPModeCombobox.SelectedIndex;
                    m_UserTransactionLog.LogUserTransaction("Change Device " + iDevice.Name, "UDP mode", this.m_UDPModeCombobox.SelectedItem as string);
                    m_UserTransactionLog.LogUserTransaction("Change Device " + iDevice.Name, "IP Address", ipAddress.ToString());
                    m_UserTransactionLog.LogUserTransaction("Change Device " + iDevice.Name, "UDP receive port", this.m_UDPReceivePort.Value.ToString(CultureInfo.InvariantCulture));

                    string commsString = EthernetHelpers.FormatUDPSettings(udpMode, ipAddress.ToString(), 0, udpMode, ipAddress.ToString(), (int)m_UDPReceivePort.Value, "");
                    m_DeviceProvider.AssignDataChannel(iDevice.UID, commsString, PortAllocation.Primary);
                }

                if (m_UseInTrackingCheckBox.UserModified)
                {
                    iRF.SetCloak(!m_UseInTrackingCheckBox.Checked);
                }

                if (m_DistanceFromCRPBox.UserModified)
                {
                    iRF.SetDistanceFromParent(m_DistanceFromCRPBox.X, m_DistanceFromCRPBox.Y, m_DistanceFromCRPBox.Z);

                    // Uses the current culture's number format. For example, an offset of 1.5,
                    // -0.25 and 0 is logged as "X=1.5 Y=-0.25 Z=0".
                    string changes = "X=" + m_DistanceFromCRPBox.X.ToString()
                                   + " Y=" + m_DistanceFromCRPBox.Y.ToString()
                                   + " Z=" + m_DistanceFromCRPBox.Z.ToString();

                    m_UserTransactionLog.LogUserTransaction(strLogCategory, "OffsetToCRP", changes);
                }

                // When this is null, the unit, atmospheric and error edits below are all skipped.
                PressureDepthSensorProperties pressureProperties = iDevice.GetDefaultProperties<PressureDepthSensorProperties>();

                if (pressureProperties != null)
                {
                    PressureUnit unit;

                    // The combo holds PressureUnit values, so the selected item's ToString gives
                    // the enum name back for TryParse. A parse failure leaves the unit unchanged
                    // and writes no log entry.
                    if (m_SensorUnitComboBox.UserModified && EnumSupport.TryParse(m_SensorUnitComboBox.SelectedItem.ToString(), out unit))
                    {
                        pressureProperties.PressureDepthUnit = unit;
                        m_UserTransactionLog.LogUserTransaction(strLogCategory, "PressureDepthUnit", EnumSupport.GetDescriptionAttributeFromEnumValue(unit));
                    }

                    if (m_AtmosphericPressureCheckBox.UserModified)
                    {
                        pressureProperties.ApplyAtmosphericPressure = this.m_AtmosphericPressureCheckBox.Checked;
                        m_UserTransactionLog.LogUserTransaction(strLogCategory, "ApplyAtmosphericPressure", this.m_AtmosphericPressureCheckBox.Checked.ToString());
                    }

                    if (m_DepthError.UserModified)
                    {
                        pressureProperties.ManualErrorValue = m_DepthError.Depth;
                        m_UserTransactionLog.LogUserTransaction(strLogCategory, "ManualErrorValue", m_DepthError.Depth.ToString());
                    }
                }

                if (m_TypeCombo.UserModified)
                {
                    ShowHidePressureControls();
                }

                // The properties are only queued here; applying them to the device is left to the
                // base class's queue.
                List<DeviceProperties> devPropsList = new List<DeviceProperties>();
                devPropsList.Add(pressureProperties);
                AddDevicePropertiesToApplyQueue(devPropsList);
            }
            return true;
        }

        #endregion

        #region Private / Protected Methods

        /// <summary>
        /// The plain DepthSensor type has no unit or atmospheric options, so those controls are
        /// hidden. Every other type shows them and reloads its unit list, so the combo always
        /// matches the current type.
        /// </summary>
        private void ShowHidePressureControls()
        {
            if (this.PropertyContainer != null)
            {
                var sensorType = this.PropertyContainer.LookupDevice().DeviceType;

                if (sensorType == typeof(DepthSensor))
                {
                    m_AtmosphericPressureCheckBox.Visible = false;
                    m_SensorUnitsLabel.Visible = false;
                    m_SensorUnitComboBox.IsVisible = false;
                }
                else
                {
                    m_AtmosphericPressureCheckBox.Visible = true;
                    m_SensorUnitsLabel.Visible = true;
                    m_SensorUnitComboBox.IsVisible = true;

                    UpdateSensorUnitComboFromAvailableUnits();
                }
            }
        }

        /// <summary>
        /// Copies the device's atmospheric setting into the checkbox. A device that is not a
        /// pressure sensor leaves the checkbox as it was.
        /// </summary>
        private void UpdateAtmosphericPressureControl()
        {
            if (this.PropertyContainer != null)
            {
                IDevice iDevice = this.PropertyContainer.LookupDevice();

                PressureDepthSensorProperties properties = iDevice.GetPropertiesCopy() as PressureDepthSensorProperties;

                if (properties != null)
                {
                    m_AtmosphericPressureCheckBox.Checked = properties.ApplyAtmosphericPressure;
                }
            }
        }

        private void UpdateSensorUnitComboFromAvailableUnits()
        {
            // The combo is cleared before any checks. With no container, a device that is not a
            // pressure sensor or properties of another type, it stays empty.
            m_SensorUnitComboBox.Clear();

            if (this.PropertyContainer != null)
            {
                IDevice iDevice = this.PropertyContainer.LookupDevice();

                if (iDevice != null && iDevice is Ixmebex.DeviceManager.DepthInterface.IPressureSensor)
                {
                    PressureDepthSensorProperties pressureProperties = iDevice.GetPropertiesCopy() as PressureDepthSensorProperties;

                    if (pressureProperties != null)
                    {
                        foreach (PressureUnit unit in pressureProperties.AvailableUnits)
                        {
                            m_SensorUnitComboBox.Add(unit);
                        }

                        // After the list is rebuilt, the current unit is selected, so the combo
                        // shows what the device uses and not the first entry.
                        m_SensorUnitComboBox.SelectedItem = pressureProperties.PressureDepthUnit;
                    }
                }
            }
        }
        public override void Subscribe()
        {
            base.Subscribe();
            // The observation subscription is added after the base subscription, and UnSubscribe
            // removes it with the same handler, so the two calls must stay paired.
            m_PropertyContainer.LookupDevice().SubscribeTo_DeviceObservations(m_PropertyContainer.DeviceObservationsHandler, 100);
        }

        public override void UnSubscribe()
        {
            base.UnSubscribe();
            m_PropertyContainer.LookupDevice().UnSubscribeTo_DeviceObservations(m_PropertyContainer.DeviceObservationsHandler);
        }


        #endregion

        private void m_DistanceFromCRPBox_Load(object sender, EventArgs e)
        {

        }

        private void m_ManualOverrideCheckBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Checks the device comms settings to see if the data port is UDP
        /// </summary>
        private bool IsCurrentDevicePortUDP(DeviceUID uid)
        {
            // The port counts as UDP when its name contains "UDP", matched case-sensitively. A
            // missing port or an empty name counts as not UDP, and the caller then falls back to
            // Serial.
            bool isUDP = false;

            ICommunicationDevice currentDataPort = m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);

            if (currentDataPort != null)
            {
                string dataPortName = currentDataPort.GetName();
                if (!string.IsNullOrEmpty(dataPortName))
                {
                    if (dataPortName.Contains("UDP"))
                    {
                        isUDP = true;
                    }
                }
            }
            return isUDP;
        }

        /// <summary>
        /// Splits the communication settings to fill out the UDP properties
        /// </summary>
        private void UpdateUDPSettings(string sName)
        {
            // Only strings that IsUDPSettings accepts are decoded. The combo is cleared only after
            // decoding succeeds, so a decode failure is logged and leaves the controls unchanged.
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                try
                {
                    UDPSettings decodedSettings = EthernetHelpers.DecodeUDPString(sName);

                    this.m_UDPModeCombobox.Clear();
                    this.m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));

                    // ReceiveMode is cast to an index using the same name order that was set when
                    // the combo was filled.
                    this.m_UDPModeCombobox.SelectedIndex = (int)decodedSettings.ReceiveMode;

                    this.m_IPv4AddressControl.IPAddressString = decodedSettings.ReceiveIPAddress;
                    // Only the receive side of the decoded settings is shown. Applying again
                    // writes the send port as 0 and uses the receive mode and address for both
                    // directions.
                    this.m_UDPReceivePort.Value = (double)decodedSettings.RxPort;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        private void m_SerialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // The radios have AutoCheck off, so Checked changes only through the control's own
            // click handling or through code. Either way this handler keeps the visible group in
            // step.
            this.UpdateCommunicationsDisplay();
        }

        private void m_UDPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateCommunicationsDisplay();
        }

        private void UpdateCommunicationsDisplay()
        {
            // Exactly one group is visible at any time. The two groups sit almost on top of each
            // other, so toggling them swaps the settings in place.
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

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DepthPropertyMain));
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_DistanceFromCRPBox = new Ixmebex.UIControls.XYZPositionBox();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TypeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.m_UseInTrackingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_SensorUnitComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_SensorUnitsLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_ManualErrorLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_LastUpdateTime = new Ixmebex.UIControls.StandardTextBox();
            this.m_DepthError = new Ixmebex.UIControls.DepthBox();
            this.m_ManualOverrideCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_SensorDepthMeasurement = new Ixmebex.UIControls.DepthBox();
            this.m_RS232GroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost6 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost5 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.m_AtmosphericPressureCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_UDPRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.m_SerialRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPSettingsGroupbox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_UDPModeCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_IPv4AddressControl = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_UDPReceivePort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel14 = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddressLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox1.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            this.m_RS232GroupBox.SuspendLayout();
            this.m_UDPSettingsGroupbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_DistanceFromCRPBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(227, 3);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(200, 128);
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
            this.m_DistanceFromCRPBox.Load += new System.EventHandler(this.m_DistanceFromCRPBox_Load);
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.elementHost2);
            this.m_GeneralGroupBox.Controls.Add(this.m_TypeLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(218, 84);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(52, 50);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(152, 26);
            this.elementHost2.TabIndex = 52;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_TypeCombo;
            // 
            // m_TypeLabel
            // 
            this.m_TypeLabel.AutoSize = true;
            this.m_TypeLabel.BackColor = System.Drawing.Color.Black;
            this.m_TypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TypeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TypeLabel.Location = new System.Drawing.Point(15, 55);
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
            this.m_NameLabel.Location = new System.Drawing.Point(7, 19);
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
            this.m_Name.Location = new System.Drawing.Point(52, 14);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(152, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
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
            this.m_UseInTrackingCheckBox.Location = new System.Drawing.Point(3, 378);
            this.m_UseInTrackingCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UseInTrackingCheckBox.Name = "m_UseInTrackingCheckBox";
            this.m_UseInTrackingCheckBox.Size = new System.Drawing.Size(111, 20);
            this.m_UseInTrackingCheckBox.TabIndex = 4;
            this.m_UseInTrackingCheckBox.Text = "Use in Tracking";
            this.m_UseInTrackingCheckBox.UserModified = false;
            this.m_UseInTrackingCheckBox.UseVisualStyleBackColor = true;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.elementHost3);
            this.standardGroupBox2.Controls.Add(this.m_SensorUnitsLabel);
            this.standardGroupBox2.Controls.Add(this.m_ManualErrorLabel);
            this.standardGroupBox2.Controls.Add(this.standardLabel1);
            this.standardGroupBox2.Controls.Add(this.m_LastUpdateTime);
            this.standardGroupBox2.Controls.Add(this.m_DepthError);
            this.standardGroupBox2.Controls.Add(this.m_ManualOverrideCheckBox);
            this.standardGroupBox2.Controls.Add(this.m_SensorDepthMeasurement);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(3, 259);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(422, 114);
            this.standardGroupBox2.TabIndex = 2;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Device Data";
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(283, 15);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(126, 26);
            this.elementHost3.TabIndex = 52;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_SensorUnitComboBox;
            // 
            // m_SensorUnitsLabel
            // 
            this.m_SensorUnitsLabel.AutoSize = true;
            this.m_SensorUnitsLabel.BackColor = System.Drawing.Color.Black;
            this.m_SensorUnitsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SensorUnitsLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SensorUnitsLabel.Location = new System.Drawing.Point(242, 19);
            this.m_SensorUnitsLabel.Name = "m_SensorUnitsLabel";
            this.m_SensorUnitsLabel.Size = new System.Drawing.Size(35, 15);
            this.m_SensorUnitsLabel.TabIndex = 11;
            this.m_SensorUnitsLabel.Text = "Units";
            // 
            // m_ManualErrorLabel
            // 
            this.m_ManualErrorLabel.AutoSize = true;
            this.m_ManualErrorLabel.BackColor = System.Drawing.Color.Black;
            this.m_ManualErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ManualErrorLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ManualErrorLabel.Location = new System.Drawing.Point(158, 50);
            this.m_ManualErrorLabel.Name = "m_ManualErrorLabel";
            this.m_ManualErrorLabel.Size = new System.Drawing.Size(79, 15);
            this.m_ManualErrorLabel.TabIndex = 9;
            this.m_ManualErrorLabel.Text = "Manual Entry";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(4, 84);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(54, 15);
            this.standardLabel1.TabIndex = 9;
            this.standardLabel1.Text = "Updated";
            // 
            // m_LastUpdateTime
            // 
            this.m_LastUpdateTime.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_LastUpdateTime.BackColor = System.Drawing.Color.Black;
            this.m_LastUpdateTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LastUpdateTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_LastUpdateTime.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LastUpdateTime.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LastUpdateTime.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LastUpdateTime.HighlightOnUserModify = true;
            this.m_LastUpdateTime.Location = new System.Drawing.Point(62, 78);
            this.m_LastUpdateTime.Margin = new System.Windows.Forms.Padding(5);
            this.m_LastUpdateTime.Multiline = true;
            this.m_LastUpdateTime.MultilineSupportsEnter = false;
            this.m_LastUpdateTime.Name = "m_LastUpdateTime";
            this.m_LastUpdateTime.ReadOnly = true;
            this.m_LastUpdateTime.Size = new System.Drawing.Size(212, 28);
            this.m_LastUpdateTime.TabIndex = 8;
            this.m_LastUpdateTime.UserModified = false;
            // 
            // m_DepthError
            // 
            this.m_DepthError.AutoSize = true;
            this.m_DepthError.BackColor = System.Drawing.Color.Black;
            this.m_DepthError.DecimalPlaces = ((uint)(1u));
            this.m_DepthError.Depth = double.NaN;
            this.m_DepthError.DepthLabel = "Error";
            this.m_DepthError.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DepthError.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_DepthError.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DepthError.HighlightOnUserModify = true;
            this.m_DepthError.Location = new System.Drawing.Point(4, 46);
            this.m_DepthError.Margin = new System.Windows.Forms.Padding(5);
            this.m_DepthError.Name = "m_DepthError";
            this.m_DepthError.ReadOnly = true;
            this.m_DepthError.Size = new System.Drawing.Size(159, 26);
            this.m_DepthError.TabIndex = 6;
            this.m_DepthError.UserModified = false;
            this.m_DepthError.Valid = false;
            // 
            // m_ManualOverrideCheckBox
            // 
            this.m_ManualOverrideCheckBox.AutoSize = true;
            this.m_ManualOverrideCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_ManualOverrideCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ManualOverrideCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ManualOverrideCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_ManualOverrideCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_ManualOverrideCheckBox.HighlightOnUserModify = true;
            this.m_ManualOverrideCheckBox.Location = new System.Drawing.Point(284, 82);
            this.m_ManualOverrideCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_ManualOverrideCheckBox.Name = "m_ManualOverrideCheckBox";
            this.m_ManualOverrideCheckBox.Size = new System.Drawing.Size(117, 20);
            this.m_ManualOverrideCheckBox.TabIndex = 5;
            this.m_ManualOverrideCheckBox.Text = "Manual Override";
            this.m_ManualOverrideCheckBox.UserModified = false;
            this.m_ManualOverrideCheckBox.UseVisualStyleBackColor = true;
            this.m_ManualOverrideCheckBox.CheckedChanged += new System.EventHandler(this.m_ManualOverrideCheckBox_CheckedChanged);
            // 
            // m_SensorDepthMeasurement
            // 
            this.m_SensorDepthMeasurement.AutoSize = true;
            this.m_SensorDepthMeasurement.BackColor = System.Drawing.Color.Black;
            this.m_SensorDepthMeasurement.DecimalPlaces = ((uint)(1u));
            this.m_SensorDepthMeasurement.Depth = double.NaN;
            this.m_SensorDepthMeasurement.DepthLabel = "Depth";
            this.m_SensorDepthMeasurement.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SensorDepthMeasurement.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SensorDepthMeasurement.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SensorDepthMeasurement.HighlightOnUserModify = true;
            this.m_SensorDepthMeasurement.Location = new System.Drawing.Point(4, 15);
            this.m_SensorDepthMeasurement.Margin = new System.Windows.Forms.Padding(5);
            this.m_SensorDepthMeasurement.Name = "m_SensorDepthMeasurement";
            this.m_SensorDepthMeasurement.ReadOnly = true;
            this.m_SensorDepthMeasurement.Size = new System.Drawing.Size(159, 26);
            this.m_SensorDepthMeasurement.TabIndex = 4;
            this.m_SensorDepthMeasurement.UserModified = false;
            this.m_SensorDepthMeasurement.Valid = false;
            // 
            // m_RS232GroupBox
            // 
            this.m_RS232GroupBox.BackColor = System.Drawing.Color.Black;
            this.m_RS232GroupBox.Controls.Add(this.elementHost6);
            this.m_RS232GroupBox.Controls.Add(this.elementHost5);
            this.m_RS232GroupBox.Controls.Add(this.elementHost4);
            this.m_RS232GroupBox.Controls.Add(this.m_PortLabel);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel6);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel5);
            this.m_RS232GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RS232GroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RS232GroupBox.Location = new System.Drawing.Point(3, 122);
            this.m_RS232GroupBox.Name = "m_RS232GroupBox";
            this.m_RS232GroupBox.Size = new System.Drawing.Size(218, 133);
            this.m_RS232GroupBox.TabIndex = 20;
            this.m_RS232GroupBox.TabStop = false;
            this.m_RS232GroupBox.Text = "Comms Settings";
            // 
            // elementHost6
            // 
            this.elementHost6.Location = new System.Drawing.Point(104, 96);
            this.elementHost6.Name = "elementHost6";
            this.elementHost6.Size = new System.Drawing.Size(105, 26);
            this.elementHost6.TabIndex = 52;
            this.elementHost6.Text = "elementHost1";
            this.elementHost6.Child = this.m_DataParityStopComboBox;
            // 
            // elementHost5
            // 
            this.elementHost5.Location = new System.Drawing.Point(104, 57);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new System.Drawing.Size(105, 26);
            this.elementHost5.TabIndex = 52;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_BaudRateComboBox;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(104, 19);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(105, 26);
            this.elementHost4.TabIndex = 52;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_PortCombo;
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
            // m_AtmosphericPressureCheckBox
            // 
            this.m_AtmosphericPressureCheckBox.AutoSize = true;
            this.m_AtmosphericPressureCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_AtmosphericPressureCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AtmosphericPressureCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AtmosphericPressureCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_AtmosphericPressureCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AtmosphericPressureCheckBox.HighlightOnUserModify = true;
            this.m_AtmosphericPressureCheckBox.Location = new System.Drawing.Point(227, 235);
            this.m_AtmosphericPressureCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_AtmosphericPressureCheckBox.Name = "m_AtmosphericPressureCheckBox";
            this.m_AtmosphericPressureCheckBox.Size = new System.Drawing.Size(202, 20);
            this.m_AtmosphericPressureCheckBox.TabIndex = 5;
            this.m_AtmosphericPressureCheckBox.Text = "Adjust for Atmospheric Pressure";
            this.m_AtmosphericPressureCheckBox.UserModified = false;
            this.m_AtmosphericPressureCheckBox.UseVisualStyleBackColor = true;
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
            this.m_UDPRadioButton.Location = new System.Drawing.Point(145, 97);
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
            this.m_SerialRadioButton.Location = new System.Drawing.Point(78, 97);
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
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(10, 100);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(50, 15);
            this.standardLabel2.TabIndex = 24;
            this.standardLabel2.Text = "Comms";
            // 
            // m_UDPSettingsGroupbox
            // 
            this.m_UDPSettingsGroupbox.BackColor = System.Drawing.Color.Black;
            this.m_UDPSettingsGroupbox.Controls.Add(this.elementHost1);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPv4AddressControl);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_UDPReceivePort);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel7);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel14);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPAddressLabel);
            this.m_UDPSettingsGroupbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPSettingsGroupbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPSettingsGroupbox.Location = new System.Drawing.Point(3, 124);
            this.m_UDPSettingsGroupbox.Name = "m_UDPSettingsGroupbox";
            this.m_UDPSettingsGroupbox.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.m_UDPSettingsGroupbox.Size = new System.Drawing.Size(218, 133);
            this.m_UDPSettingsGroupbox.TabIndex = 27;
            this.m_UDPSettingsGroupbox.TabStop = false;
            this.m_UDPSettingsGroupbox.Text = "UDP Settings";
            this.m_UDPSettingsGroupbox.Visible = false;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(52, 22);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(152, 26);
            this.elementHost1.TabIndex = 52;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_UDPModeCombobox;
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
            this.m_UDPReceivePort.Increment = 1D;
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
            this.m_UDPReceivePort.UnitType = Ixmebex.UIControls.UnitType.Unitless;
            this.m_UDPReceivePort.UnitValue = Ixmebex.UIControls.UnitValue.UARead;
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
            // DepthPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_RS232GroupBox);
            this.Controls.Add(this.m_UDPSettingsGroupbox);
            this.Controls.Add(this.m_UDPRadioButton);
            this.Controls.Add(this.m_SerialRadioButton);
            this.Controls.Add(this.standardLabel2);
            this.Controls.Add(this.m_UseInTrackingCheckBox);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.m_AtmosphericPressureCheckBox);
            this.Name = "DepthPropertyMain";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.m_RS232GroupBox.ResumeLayout(false);
            this.m_RS232GroupBox.PerformLayout();
            this.m_UDPSettingsGroupbox.ResumeLayout(false);
            this.m_UDPSettingsGroupbox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// This stays null unless designer components are added; Dispose checks for that before
        /// disposing it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.XYZPositionBox m_DistanceFromCRPBox;
        protected Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        protected Ixmebex.UIControls.StandardLabel m_TypeLabel;
        protected Ixmebex.UIControls.StandardLabel m_NameLabel;
        protected Ixmebex.UIControls.StandardTextBox m_Name;
        private Ixmebex.UIControls.StandardCheckBox m_UseInTrackingCheckBox;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        private Ixmebex.UIControls.StandardCheckBox m_ManualOverrideCheckBox;
        private Ixmebex.UIControls.DepthBox m_SensorDepthMeasurement;
        private Ixmebex.UIControls.DepthBox m_DepthError;
        protected Ixmebex.UIControls.StandardLabel standardLabel1;
        protected Ixmebex.UIControls.StandardTextBox m_LastUpdateTime;
        protected Ixmebex.UIControls.StandardLabel m_ManualErrorLabel;
        private Ixmebex.UIControls.StandardGroupBox m_RS232GroupBox;
        protected Ixmebex.UIControls.StandardLabel m_PortLabel;
        private Ixmebex.UIControls.StandardLabel standardLabel6;
        private Ixmebex.UIControls.StandardLabel standardLabel5;
        protected Ixmebex.UIControls.StandardLabel m_SensorUnitsLabel;
        private Ixmebex.UIControls.StandardCheckBox m_AtmosphericPressureCheckBox;
        private Ixmebex.UIControls.StandardRadioButton m_UDPRadioButton;
        private Ixmebex.UIControls.StandardRadioButton m_SerialRadioButton;
        protected Ixmebex.UIControls.StandardLabel standardLabel2;
        private Ixmebex.UIControls.StandardGroupBox m_UDPSettingsGroupbox;
        private Ixmebex.UIControls.IPv4AddressControl m_IPv4AddressControl;
        /// <summary>
        /// Limited to 0 to 65535 with no decimals. Its double Value is cast to int when the UDP
        /// string is built.
        /// </summary>
        protected Ixmebex.UIControls.NumericBox m_UDPReceivePort;
        private Ixmebex.UIControls.StandardLabel standardLabel7;
        private Ixmebex.UIControls.StandardLabel standardLabel14;
        private Ixmebex.UIControls.StandardLabel m_IPAddressLabel;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        /// <summary>
        /// Holds PressureUnit values, not strings; setting SelectedItem and the TryParse round-trip
        /// both depend on that.
        /// </summary>
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_SensorUnitComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// Holds UDPTransferMode names as strings, in declaration order. SelectedItem is logged as
        /// a string and SelectedIndex is cast back to the enum.
        /// </summary>
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_UDPModeCombobox;
        /// <summary>
        /// Holds DeviceTypeInformation entries. UserModified on this combo gates both the type
        /// change and the resubscription in ApplyChangedUISettings.
        /// </summary>
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TypeCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_PortCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BaudRateComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost6;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;

        #endregion
    }
}
