/*
 * Drives a modal dialog that collects a device family and subtype, a mounting reference frame, and
 * either serial, UDP or time-server settings, then asks the reference frame manager to create the
 * device and writes a user transaction log entry. Initialize must run before the window loads,
 * because OnLoaded, every enumerator callback and the OK handler read the provider and manager
 * fields it sets. The multi-boxes pull their choices on demand through enumerator events and
 * report edits through change events, and nearly every change ends in EnableDisableOKButton, the
 * single gate for both the OK button and the Enter key. Choosing a type routes through
 * UpdatePortCombosForTransceiverSelection or UpdatePortCombosForNonTransceiverSelection, which set
 * defaults, visibility and the serial/UDP radio state that m_OKButton_Click later reads back from
 * the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Impl.Devices;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;

namespace Ixmebex.CommsPortUI
{
    /// <summary>
    /// Interaction logic for AddDeviceWindow.xaml
    /// </summary>
    public partial class AddDeviceWindow : BaseWindow
    {
        /// <summary>
        /// These commands are static, so every instance of the window shares them. The XAML command
        /// bindings route them to OKCommandHandler and CancelCommandHandler, which check the
        /// matching button's enabled and visible state first, so a key press can never do more than
        /// a click on that button could.
        /// </summary>
        public static RoutedCommand OKCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

        /// <summary>
        /// The three service references are null until Initialize runs. Nothing in the window
        /// checks them for null before use, so Initialize has to be called before the window is
        /// shown.
        /// </summary>
        private IDeviceProvider m_DeviceProvider = null;
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        private IUserTransactionLog m_UserTransactionLog = null;

        /// <summary>
        /// This is the parent frame requested by the caller. When it is set, OnLoaded and the
        /// type-change handler put that frame in the location box instead of the first vehicle from
        /// GetAllVehicles.
        /// </summary>
        private ReferenceFrameUID m_SuggestedParentUID = null;
        /// <summary>
        /// This is the device family passed to Initialize, for example
        /// typeof(TransceiverDeviceUID). Null makes the type box a cascading menu of every family.
        /// Non-null makes it a flat combo of that family's subtypes, and it also picks the
        /// transceiver-only paths in OnLoaded, the type-change handler and the OK handler.
        /// </summary>
        private Type m_SuggestedDeviceType = null;
        /// <summary>
        /// This holds the last type passed to UpdatePortCombosForNonTransceiverSelection. The Port
        /// A and data-parity-stop A enumerators read it to vary their lists. The transceiver path
        /// never writes it, so after a transceiver choice it still holds the earlier value.
        /// </summary>
        private Type m_selectedInstrumenType = null;
        /// <summary>
        /// These are menu widths in device-independent units, 200 for first-level family entries
        /// and 225 for subtype entries. They are passed to CreateMenuItem, which only sets a width
        /// when it is not NaN.
        /// </summary>
        private readonly int FirstLevelSubMenuWidth = 200;
        private readonly int SecondLevelSubMenuWidth = 225;

        public AddDeviceWindow()
        {
            InitializeComponent();

            // Enter and Return map to OK and Escape maps to Cancel. The command handlers still
            // check button state, so pressing Enter while OK is disabled does nothing.
            if (OKCommand.InputGestures.Count == 0)
            {
                OKCommand.InputGestures.Add(new KeyGesture(Key.Enter));
                OKCommand.InputGestures.Add(new KeyGesture(Key.Return));
            }
            if (CancelCommand.InputGestures.Count == 0)
            {
                CancelCommand.InputGestures.Add(new KeyGesture(Key.Escape));
            }

            m_eAutoCloseCondition = AutoCloseWindowCondition.DontAutoCloseWindow;
            ProductType = ProductSettings.GetProductName();
            HideMaximizeButton = true;
            HideMinimizeButton = true;

            // Each multi-box gets an enumerator, which builds its choices when the box is opened,
            // and a change handler. Apart from the type box, the change handlers only call
            // EnableDisableOKButton, so the OK state follows every edit.
            m_DeviceTypeMultiBox.GeneralMenuEnumeratorEvent += m_DeviceTypeMultiBox_GeneralMenuEnumeratorEvent;
            m_DeviceTypeMultiBox.GeneralComboBoxEnumeratorEvent += m_DeviceTypeMultiBox_GeneralComboBoxEnumeratorEvent;
            m_DeviceTypeMultiBox.UnitAwareControlChangeEvent += m_DeviceTypeMultiBox_UnitAwareControlChangeEvent;

            m_LocationMultiBox.GeneralComboBoxEnumeratorEvent += m_LocationMultiBox_GeneralComboBoxEnumeratorEvent;
            m_LocationMultiBox.UnitAwareControlChangeEvent += m_LocationMultiBox_UnitAwareControlChangeEvent;

            m_Port_A_MultiBox.GeneralMenuEnumeratorEvent += m_Port_A_MultiBox_GeneralMenuEnumeratorEvent;
            m_Port_A_MultiBox.UnitAwareControlChangeEvent += m_PortAMultiBox_UnitAwareControlChangeEvent;

            m_Port_B_MultiBox.GeneralMenuEnumeratorEvent += m_Port_B_MultiBox_GeneralMenuEnumeratorEvent;
            m_Port_B_MultiBox.UnitAwareControlChangeEvent += m_PortBMultiBox_UnitAwareControlChangeEvent;

            m_Baud_A_MultiBox.GeneralComboBoxEnumeratorEvent += m_BaudAMultiBox_GeneralComboBoxEnumeratorEvent;
            m_Baud_A_MultiBox.UnitAwareControlChangeEvent += m_BaudAMultiBox_UnitAwareControlChangeEvent;

            m_Baud_B_MultiBox.GeneralComboBoxEnumeratorEvent += m_BaudBMultiBox_GeneralComboBoxEnumeratorEvent;
            m_Baud_B_MultiBox.UnitAwareControlChangeEvent += m_BaudBMultiBox_UnitAwareControlChangeEvent;

            m_DataParityStop_A_MultiBox.GeneralComboBoxEnumeratorEvent += m_DataParityStopAMultiBox_GeneralComboBoxEnumeratorEvent;
            m_DataParityStop_A_MultiBox.UnitAwareControlChangeEvent += m_DataParityStopAMultiBox_UnitAwareControlChangeEvent;

            m_DataParityStop_B_MultiBox.GeneralComboBoxEnumeratorEvent += m_DataParityStopBMultiBox_GeneralComboBoxEnumeratorEvent;
            m_DataParityStop_B_MultiBox.UnitAwareControlChangeEvent += m_DataParityStopBMultiBox_UnitAwareControlChangeEvent;

            m_NSHPowerPort_MultiBox.GeneralMenuEnumeratorEvent += m_NSHPowerPort_MultiBox_GeneralMenuEnumeratorEvent;
            m_NSHPowerPort_MultiBox.UnitAwareControlChangeEvent += m_NSHPowerPort_MultiBox_UnitAwareControlChangeEvent;

            m_UDPTransmitMode_MultiBox.GeneralComboBoxEnumeratorEvent += m_UDPTransmitMode_MultiBox_GeneralComboBoxEnumeratorEvent;
            m_UDPTransmitMode_MultiBox.UnitAwareControlChangeEvent += m_UDPTransmitMode_MultiBox_UnitAwareControlChangeEvent;

            m_UDPReceiveMode_MultiBox.GeneralComboBoxEnumeratorEvent += m_UDPReceiveMode_MultiBox_GeneralComboBoxEnumeratorEvent;
            m_UDPReceiveMode_MultiBox.UnitAwareControlChangeEvent += m_UDPReceiveMode_MultiBox_UnitAwareControlChangeEvent;

            m_TxPortNumericBox.UnitAwareControlChangeEvent += m_TxPortNumericBox_UnitAwareControlChangeEvent;
            m_RxPortNumericBox.UnitAwareControlChangeEvent += m_RxPortNumericBox_UnitAwareControlChangeEvent;

            // Both UDP modes start as Broadcast. This means the UDP branch of
            // EnableDisableOKButton already sees a non-null mode before any type has filled in the
            // UDP group.
            m_UDPTransmitMode_MultiBox.CurrentData = UDPTransferMode.Broadcast;
            m_UDPTransmitMode_MultiBox.HighlightOnUserModify = true;

            m_UDPReceiveMode_MultiBox.CurrentData = UDPTransferMode.Broadcast;
            m_UDPReceiveMode_MultiBox.HighlightOnUserModify = true;

            // The power-port box starts empty and flagged as user-modified, the same way the port
            // boxes are flagged later when a type is chosen. The same three assignments run again
            // at the end of the constructor with the same values.
            m_NSHPowerPort_MultiBox.CurrentData = null;
            m_NSHPowerPort_MultiBox.HighlightOnUserModify = true;
            m_NSHPowerPort_MultiBox.UserModified = true;

            // Every selection box starts empty. EnableDisableOKButton treats a null type, location
            // or serial setting as incomplete, so OK stays off until a type choice or the user
            // fills them.
            m_DeviceTypeMultiBox.CurrentData = null;
            m_DeviceTypeMultiBox.HighlightOnUserModify = true;

            m_LocationMultiBox.CurrentData = null;
            m_LocationMultiBox.HighlightOnUserModify = true;

            m_Port_A_MultiBox.CurrentData = null;
            m_Port_A_MultiBox.HighlightOnUserModify = true;

            m_Port_B_MultiBox.CurrentData = null;
            m_Port_B_MultiBox.HighlightOnUserModify = true;

            m_Baud_A_MultiBox.CurrentData = null;
            m_Baud_A_MultiBox.HighlightOnUserModify = true;

            m_Baud_B_MultiBox.CurrentData = null;
            m_Baud_B_MultiBox.HighlightOnUserModify = true;

            m_DataParityStop_A_MultiBox.CurrentData = null;
            m_DataParityStop_A_MultiBox.HighlightOnUserModify = true;

            m_DataParityStop_B_MultiBox.CurrentData = null;
            m_DataParityStop_B_MultiBox.HighlightOnUserModify = true;

            // The second serial column stays hidden until a type needs it. That happens for a TOD
            // subtype, shown as a trigger port, or for a transceiver whose DeviceTypeInformation
            // lists more than one port identifier.
            m_Port_B_MultiBox.Visibility = Visibility.Hidden;
            m_Port_B_Label.Visibility = Visibility.Hidden;
            m_Baud_B_MultiBox.Visibility = Visibility.Hidden;
            m_Baud_B_Label.Visibility = Visibility.Hidden;
            m_DataParityStop_B_MultiBox.Visibility = Visibility.Hidden;
            m_DataParityStop_B_Label.Visibility = Visibility.Hidden;

            // Serial is the first comms view. The UDP group and the UDP radio button only become
            // usable once a type-selection routine decides that the chosen device can use UDP.
            m_UDPPortGroup.Visibility = Visibility.Hidden;

            m_SerialPortGroup.Visibility = Visibility.Visible;

            // The serial fields stay read-only until a type is picked. Both type routines unlock
            // Port A, but the transceiver routine keeps baud and data-parity-stop locked at its
            // own presets.
            m_Port_A_MultiBox.IsReadOnly = true;
            m_Baud_A_MultiBox.IsReadOnly = true;
            m_DataParityStop_A_MultiBox.IsReadOnly = true;
            m_Port_B_MultiBox.IsReadOnly = true;
            m_Baud_B_MultiBox.IsReadOnly = true;
            m_DataParityStop_B_MultiBox.IsReadOnly = true;

            // UDP is off until a type is chosen. OnLoaded re-enables it from
            // ProductSettings.SupportsUDP only when no family was suggested.
            m_UDPRadioButton.IsEnabled = false;

            // The power-port row shows only when ProductSettings.IsRanger2MiniWithNSH() is true.
            // On those products the UDP group is retitled "Settings", because it then also carries
            // that row.
            if (!ProductSettings.IsRanger2MiniWithNSH())
            {
                m_NSHPowerPort_MultiBox.Visibility = Visibility.Hidden;
                m_NSHPowerLabel.Visibility = Visibility.Hidden;
            }

            if (ProductSettings.IsRanger2MiniWithNSH())
            {
                m_UDPPortGroup.Header = "Settings";
            }

            m_NSHPowerPort_MultiBox.CurrentData = null;
            m_NSHPowerPort_MultiBox.HighlightOnUserModify = true;
            m_NSHPowerPort_MultiBox.UserModified = true;

            // OK starts disabled. OnLoaded calls EnableDisableOKButton once the defaults are in
            // place, and from then on every edit re-evaluates it.
            m_OKButton.IsEnabled = false;
        }

        public void Initialize(IDeviceProvider iDP, IReferenceFrameManager iRFM, IUserTransactionLog log,
            ReferenceFrameUID suggestedParentUID = null, Type suggestedDeviceType = null)
        {
            // These references must be set before the window loads, because OnLoaded and the
            // enumerators use them directly. With no suggested type, the type box is a cascading
            // menu and the title stays "Add Device". With one, the box is a flat combo and the
            // title names the family; for example typeof(DepthDeviceUID) gives "Add Depth Device",
            // and a family with no name in GetDeviceTypeNameFromType gives an empty name inside
            // the title.
            m_DeviceProvider = iDP;
            m_ReferenceFrameManager = iRFM;
            m_UserTransactionLog = log;

            m_SuggestedParentUID = suggestedParentUID;
            m_SuggestedDeviceType = suggestedDeviceType;

            if (m_SuggestedDeviceType == null)
            {
                m_DeviceTypeMultiBox.ComboMode = ComboMode.Menu;
                Title = "Add Device";
            }
            else
            {
                m_DeviceTypeMultiBox.ComboMode = ComboMode.Combo;
                Title = "Add " + GetDeviceTypeNameFromType(m_SuggestedDeviceType) + " Device";
            }
        }

        //--------------------------------------------------------------------------------------------------------------

        protected override void OnLoaded()
        {
            // Preselects a type and location so the dialog can open ready to confirm. With a
            // suggested type and a parent, the location is that parent; transceivers pick the
            // first non-IWAND entry, and other families pick the first available entry or else the
            // first raw subtype. With a suggested type and no parent, the location is fixed to the
            // "System" pair. With no suggested type nothing is preselected, and the comms radios
            // are enabled for the user.
            base.OnLoaded();

            if (m_SuggestedDeviceType != null)
            {
                // GetDeviceTypes returns the concrete subtypes of the family. A null or empty
                // result skips all preselection, which leaves the type and location boxes empty
                // and OK disabled.
                Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(m_SuggestedDeviceType);
                if ((deviceTypeUIDs != null) && (deviceTypeUIDs.Length > 0))
                {
                    if (m_SuggestedParentUID != null)
                    {
                        IReferenceFrame parentRF = m_ReferenceFrameManager.GetReferenceFrame(m_SuggestedParentUID);
                        m_LocationMultiBox.CurrentData = parentRF;

                        if (m_SuggestedDeviceType == typeof(TransceiverDeviceUID))
                        {
                            // The transceiver list comes as DeviceTypeInformation objects, which
                            // carry the port identifiers and associated device type that the
                            // transceiver port layout needs. An empty list leaves the type
                            // unselected, so OK stays off.
                            List<DeviceTypeInformation> availTransceivers = m_DeviceProvider.GetAvailableDeviceForTypeExcludingIWAND(typeof(TransceiverDeviceUID));

                            if (availTransceivers != null && availTransceivers.Count > 0)
                            {
                                m_DeviceTypeMultiBox.CurrentData = availTransceivers[0];
                                UpdatePortCombosForTransceiverSelection(m_DeviceTypeMultiBox.CurrentData as DeviceTypeInformation);
                            }
                        }
                        else
                        {
                            // Other families prefer the provider's available list and fall back to
                            // the first raw subtype, so CurrentData can hold either shape. The
                            // port layout below is always taken from the first raw subtype.
                            List<DeviceTypeInformation> availableDevices = m_DeviceProvider.GetAvailableDeviceForType(m_SuggestedDeviceType);
                            if (availableDevices != null && availableDevices.Count > 0)
                            {
                                m_DeviceTypeMultiBox.CurrentData = availableDevices[0];
                            }
                            else
                            {
                                m_DeviceTypeMultiBox.CurrentData = deviceTypeUIDs[0];
                            }
                            UpdatePortCombosForNonTransceiverSelection(deviceTypeUIDs[0]);
                        }
                    }
                    else
                    {
                        // let's make one of the devices selected by default, first of all let's filter IWAND OUT
                        List<DeviceTypeInformation> availableDevices =
                            m_DeviceProvider.GetAvailableDeviceForTypeExcludingIWAND(m_SuggestedDeviceType);
                        if (availableDevices != null && availableDevices.Count > 0)
                        {
                            m_DeviceTypeMultiBox.CurrentData = availableDevices[0];
                        }
                        else
                        {
                            m_DeviceTypeMultiBox.CurrentData = deviceTypeUIDs[0];
                        }

                        // A device added without a parent belongs to the system rather than to a
                        // vehicle. The NameIDPair("System", 0) is not an IReferenceFrame, so the
                        // OK handler passes a null parent to Create and logs the location as
                        // "System".
                        m_LocationMultiBox.CurrentData = new NameIDPair("System", 0);
                        m_LocationMultiBox.IsReadOnly = true;

                        m_LocationMultiBox.IsReadOnly = true;

                        DeviceTypeInformation availableDevice = m_DeviceTypeMultiBox.CurrentData as DeviceTypeInformation;
                        UpdatePortCombosForNonTransceiverSelection((availableDevice != null) ? availableDevice.Type : m_DeviceTypeMultiBox.CurrentData as Type);
                    }
                }
            }
            else
            {
                // With no suggested family the location stays locked until a type is chosen, and
                // the type-change handler then unlocks it for vehicle-mounted types. UDP is
                // offered here only when the product supports it.
                m_LocationMultiBox.IsReadOnly = true;

                m_SerialRadioButton.IsEnabled = true;
                m_UDPRadioButton.IsEnabled = ProductSettings.SupportsUDP;
            }

            // update the image last
            System.Type selectedDeviceType = m_DeviceTypeMultiBox.CurrentData as System.Type;
            // The type box can hold either a raw Type or a DeviceTypeInformation, so both casts
            // are tried and the latter's Type wins. If both casts give null, the image stays
            // empty.
            DeviceTypeInformation dti = m_DeviceTypeMultiBox.CurrentData as DeviceTypeInformation;

            if (dti != null)
            {
                selectedDeviceType = dti.Type;
            }

            if (selectedDeviceType != null)
            {
                UpdateImageForDeviceType(selectedDeviceType);
            }

            // The time-server group starts hidden and is shown only when SNTP is chosen. The final
            // EnableDisableOKButton call applies the OK rules to the preselections made above.
            m_IpDomainNameGroup.Visibility = Visibility.Hidden;
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private MenuItem m_DeviceTypeMultiBox_GeneralMenuEnumeratorEvent()
        {
            // Builds the cascading type menu used when no family was suggested. Top-level entries
            // carry NameIDPair headers with ids 100 to 1400. Leaf entries carry the subtype
            // itself, a Type or a DeviceTypeInformation, and that object is what ends up in
            // CurrentData. The root header is an empty pair with no width.
            MenuItem parentMenuItem = CreateMenuItem("", 0, double.NaN);

            MenuItem attitudeItem = CreateMenuItem("Attitude", 100, FirstLevelSubMenuWidth);
            MenuItem eraItem = CreateMenuItem("ERA", 150, FirstLevelSubMenuWidth);
            MenuItem depthItem = CreateMenuItem("Depth Sensor", 200, FirstLevelSubMenuWidth);
            MenuItem gnssItem = CreateMenuItem("GNSS", 300, FirstLevelSubMenuWidth);
            MenuItem headingItem = CreateMenuItem("Heading", 400, FirstLevelSubMenuWidth);
            MenuItem transceiverItem = CreateMenuItem("Transceiver", 500, FirstLevelSubMenuWidth);
            // This empty, disabled entry with id 1 is added right after Transceiver. It therefore
            // sits between the families that are always listed and those that depend on the
            // product checks.
            MenuItem m_Item3 = CreateMenuItem("", 1, FirstLevelSubMenuWidth);
            m_Item3.IsEnabled = false;
            MenuItem todItem = CreateMenuItem("TOD", 600, FirstLevelSubMenuWidth);
            MenuItem panItem = CreateMenuItem("PAN", 700, FirstLevelSubMenuWidth);
            MenuItem remoteControlItem = CreateMenuItem("Remote Control", 800, FirstLevelSubMenuWidth);
            MenuItem signalTowerItem = CreateMenuItem("Signal Tower", 900, FirstLevelSubMenuWidth);
            MenuItem soundspeedItem = CreateMenuItem("Sound Speed", 1000, FirstLevelSubMenuWidth);
            MenuItem systemStatusItem = CreateMenuItem("System Status", 1100, FirstLevelSubMenuWidth);
            MenuItem alarmReportItem = CreateMenuItem("Alarm Report", 1200, FirstLevelSubMenuWidth);
            MenuItem deploymentItem = CreateMenuItem("Deployment", 1300, FirstLevelSubMenuWidth);
            MenuItem bwcItem = CreateMenuItem("Guidance", 1400, FirstLevelSubMenuWidth);

            // Every family's submenu is filled before the product checks below decide which
            // families are attached to the root menu.
            CreateAttitudeMenuItems(attitudeItem, SecondLevelSubMenuWidth);
            CreateERAMenuItems(eraItem, SecondLevelSubMenuWidth);
            CreateDepthMenuItems(depthItem, SecondLevelSubMenuWidth);
            CreateGNSSMenuItems(gnssItem, SecondLevelSubMenuWidth);
            CreateHeadingMenuItems(headingItem, SecondLevelSubMenuWidth);
            CreateTransceiverMenuItems(transceiverItem, SecondLevelSubMenuWidth);
            CreateTODMenuItems(todItem, SecondLevelSubMenuWidth);
            CreatePANMenuItems(panItem, SecondLevelSubMenuWidth);
            CreateRCDMenuItems(remoteControlItem, SecondLevelSubMenuWidth);
            CreateSystemStatusMenuItems(systemStatusItem, SecondLevelSubMenuWidth);
            CreateALRMenuItems(alarmReportItem, SecondLevelSubMenuWidth);
            CreateBWCMenuItems(bwcItem, SecondLevelSubMenuWidth);
            CreateSignalTowerMenuItems(signalTowerItem, SecondLevelSubMenuWidth);
            CreateSoundSpeedMenuItems(soundspeedItem, SecondLevelSubMenuWidth);
            CreateDeploymentMachineMenuItems(deploymentItem, SecondLevelSubMenuWidth);

            // Attitude, depth, GNSS, heading and transceiver are always offered. The remaining
            // families depend on ProductSettings.
            parentMenuItem.Items.Add(attitudeItem);
            parentMenuItem.Items.Add(depthItem);
            parentMenuItem.Items.Add(gnssItem);
            parentMenuItem.Items.Add(headingItem);
            parentMenuItem.Items.Add(transceiverItem);
            parentMenuItem.Items.Add(m_Item3);

            if (ProductSettings.SupportsERA)
            {
                parentMenuItem.Items.Add(eraItem);
            }
            if (!ProductSettings.IsRanger2MiniOrMicro())
            {
                parentMenuItem.Items.Add(panItem);
            }
            // Remote control needs both conditions: no dual redundancy and IsRanger2MiniOrMicro()
            // false.
            if (!ProductSettings.SupportsDualRedundancy() && !ProductSettings.IsRanger2MiniOrMicro())
            {
                parentMenuItem.Items.Add(remoteControlItem);
            }
            if (ProductSettings.SupportsRemoteMonitoring)
            {
                parentMenuItem.Items.Add(systemStatusItem);
                parentMenuItem.Items.Add(alarmReportItem);
            }
            if (ProductSettings.SupportsDeploymentMachine)
            {
                parentMenuItem.Items.Add(deploymentItem);
            }

            // Signal tower is hidden if any of the five product checks is true, but
            // SupportsMRAMS() overrides them. For example, a product where IsRanger2Pro() is true
            // and SupportsMRAMS() is also true still gets the entry.
            bool showSignalTower = !ProductSettings.IsRanger2Pro() &&
                                   !ProductSettings.IsRanger2USBL() &&
                                   !ProductSettings.IsRanger2OBC5G() &&
                                   !ProductSettings.IsRanger2OBC6G() &&
                                   !ProductSettings.IsRanger2MiniOrMicro();
            if (ProductSettings.SupportsMRAMS())
            {
                showSignalTower = true;
            }

            if (showSignalTower)
            {
                parentMenuItem.Items.Add(signalTowerItem);
            }

            // Sound speed is always added after the optional families. TOD comes last and is left
            // out only when IsRanger2MiniWithESH() is true.
            bool showTOD = !ProductSettings.IsRanger2MiniWithESH();
            parentMenuItem.Items.Add(soundspeedItem);

            if (showTOD)
            {
                parentMenuItem.Items.Add(todItem);
            }
            return parentMenuItem;
        }

        //--------------------------------------------------------------------------------------------------------------

        private List<object> m_DeviceTypeMultiBox_GeneralComboBoxEnumeratorEvent()
        {
            // Fills the flat combo used when a family was suggested, choosing the filler by
            // m_SuggestedDeviceType. An unlisted or null family returns an empty list. The
            // transceiver and depth fillers add DeviceTypeInformation items and the others add raw
            // Types; the type-change handler accepts both.
            List<object> result = new List<object>();

            if (m_SuggestedDeviceType == typeof(PitchRollDeviceUID))
            {
                CreateAttitudeComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(DepthDeviceUID))
            {
                CreateDepthComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(PositionDeviceUID))
            {
                CreateGNSSComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(HeadingDeviceUID))
            {
                CreateHeadingComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(TransceiverDeviceUID))
            {
                CreateTransceiverComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(TODDeviceUID))
            {
                CreateTODComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(PANDeviceUID))
            {
                CreatePANComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(RCDDeviceUID))
            {
                CreateRCDComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(SystemStatusDeviceUID))
            {
                CreateSystemStatusComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(AlarmReportDeviceUID))
            {
                CreateALRComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(DeploymentMachineDeviceUID))
            {
                CreateDeploymentMachineComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(SignalTowerDeviceUID))
            {
                CreateSignalTowerComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(SoundSpeedDeviceUID))
            {
                CreateSoundSpeedComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(ERA_DeviceUID))
            {
                CreateERAComboItems(result);
            }
            else if (m_SuggestedDeviceType == typeof(GuidanceDeviceUID))
            {
                CreateGuidanceComboItems(result);
            }
            return result;
        }

        //--------------------------------------------------------------------------------------------------------------

        private void CreateSoundSpeedMenuItems(MenuItem soundSpeedMenuItem, int subMenuWidth)
        {
            // Each helper of this kind adds one submenu entry for each subtype from
            // GetDeviceTypes, with the Type itself as the header. Choosing an entry therefore
            // stores that Type in the type box, which IsDeviceTypeSystem and the family lookups
            // expect.
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(SoundSpeedDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                soundSpeedMenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateSignalTowerMenuItems(MenuItem signalTowerMenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(SignalTowerDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                signalTowerMenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateRCDMenuItems(MenuItem remoteControlMenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(RCDDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                remoteControlMenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateSystemStatusMenuItems(MenuItem systemStatusMenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(SystemStatusDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                systemStatusMenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateALRMenuItems(MenuItem alrMenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(AlarmReportDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                alrMenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateBWCMenuItems(MenuItem menuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(GuidanceDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                menuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateDeploymentMachineMenuItems(MenuItem MenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(DeploymentMachineDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                MenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreatePANMenuItems(MenuItem PANmenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(PANDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                PANmenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateTODMenuItems(MenuItem TODmenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(TODDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                TODmenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateTransceiverMenuItems(MenuItem transceiverMenuItem, int subMenuWidth)
        {
            // Transceiver entries use the list without IWAND entries and carry
            // DeviceTypeInformation, so choosing one sends the type-change handler to its
            // transceiver branch when the suggested family is the transceiver family.
            List<DeviceTypeInformation> dtiList = m_DeviceProvider.GetAvailableDeviceForTypeExcludingIWAND(typeof(TransceiverDeviceUID));

            foreach (DeviceTypeInformation dti in dtiList)
            {
                transceiverMenuItem.Items.Add(CreateMenuItem(dti, subMenuWidth));
            }
        }

        private void CreateHeadingMenuItems(MenuItem headingMenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(HeadingDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                headingMenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateGNSSMenuItems(MenuItem gnssMenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(PositionDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                gnssMenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateDepthMenuItems(MenuItem depthSensorMenuItem, int subMenuWidth)
        {
            // Depth entries come from the available list for the suggested family when that family
            // is set and the list is not empty. Otherwise they come from the available depth list.
            // Either way they are DeviceTypeInformation, so choosing one stores that object rather
            // than a raw Type.
            List<DeviceTypeInformation> availTransceivers = null;

            if (m_SuggestedDeviceType != null)
            {
                availTransceivers =
                    m_DeviceProvider.GetAvailableDeviceForType(m_SuggestedDeviceType);
            }

            if (availTransceivers != null && availTransceivers.Count > 0)
            {
                foreach (DeviceTypeInformation dti in availTransceivers)
                {
                    depthSensorMenuItem.Items.Add(CreateMenuItem(dti, subMenuWidth));
                }
            }
            else
            {
                List<DeviceTypeInformation> availableDepth = m_DeviceProvider.GetAvailableDeviceForType(typeof(DepthDeviceUID));
                foreach (DeviceTypeInformation dti in availableDepth)
                {
                    depthSensorMenuItem.Items.Add(CreateMenuItem(dti, subMenuWidth));
                }
            }
        }

        private void CreateERAMenuItems(MenuItem eraMenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(ERA_DeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                eraMenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        private void CreateAttitudeMenuItems(MenuItem attitudeMenuItem, int subMenuWidth)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(PitchRollDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                attitudeMenuItem.Items.Add(CreateMenuItem(type, subMenuWidth));
            }
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_DeviceTypeMultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            // Handles a new type choice by setting the location, the comms layout and the image. A
            // DeviceTypeInformation under a suggested transceiver family takes the transceiver
            // path. Any other choice is reduced to its Type and takes the non-transceiver path.
            // Both paths end in EnableDisableOKButton.
            Type selectedDeviceType = m_DeviceTypeMultiBox.CurrentData as Type;
            DeviceTypeInformation dti = m_DeviceTypeMultiBox.CurrentData as DeviceTypeInformation;
            List<IReferenceFrame> allVehicles = GetAllVehicles();
            // The transceiver path puts the suggested parent, or else the first vehicle, in the
            // location box and leaves it editable. If there is no parent and no vehicle, the
            // location stays as it was.
            if (dti != null && m_SuggestedDeviceType == typeof(TransceiverDeviceUID))
            {
                if (m_SuggestedParentUID != null)
                {
                    IReferenceFrame parentRF = m_ReferenceFrameManager.GetReferenceFrame(m_SuggestedParentUID);
                    m_LocationMultiBox.CurrentData = parentRF;
                }
                else
                {
                    if ((allVehicles.Count > 0))
                    {
                        m_LocationMultiBox.CurrentData = allVehicles[0];
                    }
                }
                m_LocationMultiBox.UserModified = true;
                m_LocationMultiBox.IsReadOnly = false;
                UpdatePortCombosForTransceiverSelection(dti);
                // Every transceiver model shows the same image here. UpdateImageForDeviceType is
                // not used for transceivers.
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.LongReachTransceiver_gif);
            }
            else if (selectedDeviceType != null || dti != null)
            {
                if (selectedDeviceType == null)
                {
                    selectedDeviceType = dti.Type;
                }

                // Families that IsDeviceTypeSystem reports belong to the system, so the location
                // is forced to the "System" pair and locked. Only a raw Type can qualify, because
                // IsDeviceTypeSystem ignores DeviceTypeInformation.
                if (IsDeviceTypeSystem())
                {
                    m_LocationMultiBox.CurrentData = new NameIDPair("System", 0);
                    m_LocationMultiBox.IsReadOnly = true;
                    // SNTP replaces the comms area with the time-server box and turns OK on
                    // straight away. EnableDisableOKButton also forces OK on for SNTP, whatever
                    // the address field holds.
                    if (selectedDeviceType == typeof(SNTP))
                    {
                        EnableAllCommsControlsForNonPCTODDevice(false);
                        m_OKButton.IsEnabled = true;
                    }
                }
                else if (m_SuggestedParentUID != null)
                {
                    IReferenceFrame parentRF = m_ReferenceFrameManager.GetReferenceFrame(m_SuggestedParentUID);
                    m_LocationMultiBox.CurrentData = parentRF;
                }
                else if (allVehicles.Count > 0)
                {
                    // Otherwise the first vehicle from GetAllVehicles becomes the default location
                    // and the box is unlocked. Because of the order in GetAllVehicles, that is the
                    // first surface vessel when one exists.
                    m_LocationMultiBox.CurrentData = allVehicles[0];
                    m_LocationMultiBox.UserModified = true;
                    m_LocationMultiBox.IsReadOnly = false;
                }
                UpdatePortCombosForNonTransceiverSelection(selectedDeviceType);
                UpdateImageForDeviceType(selectedDeviceType);
            }
            EnableDisableOKButton();
        }

        private void EnableAllCommsControlsForNonPCTODDevice(bool bEnableCommsControls)
        {
            // Switches between the comms area and the time-server box. True shows the radios, both
            // port groups and the comms label and hides the time-server group; false does the
            // reverse. The only call in this class passes false, for SNTP.
            m_SerialRadioButton.Visibility = bEnableCommsControls ? Visibility.Visible : Visibility.Hidden;
            m_UDPRadioButton.Visibility = bEnableCommsControls ? Visibility.Visible : Visibility.Hidden;
            m_SerialPortGroup.Visibility = bEnableCommsControls ? Visibility.Visible : Visibility.Hidden;
            m_UDPPortGroup.Visibility = bEnableCommsControls ? Visibility.Visible : Visibility.Hidden;
            m_CommsLabel.Visibility = bEnableCommsControls ? Visibility.Visible : Visibility.Hidden;

            m_IpDomainNameGroup.Visibility = bEnableCommsControls ? Visibility.Hidden : Visibility.Visible;
        }
        //--------------------------------------------------------------------------------------------------------------

        private void UpdateImageForDeviceType(Type selectedDeviceType)
        {
            // Looks the type up in each family's subtype list in the order written and shows the
            // image of the first family that contains it. A type found in none of these lists
            // leaves the previous image in place. Each call queries the provider thirteen times.
            Type[] attitudeDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(PitchRollDeviceUID));
            Type[] depthDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(DepthDeviceUID));
            Type[] positionDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(PositionDeviceUID));
            Type[] headingDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(HeadingDeviceUID));
            Type[] todDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(TODDeviceUID));
            Type[] panDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(PANDeviceUID));
            Type[] rcDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(RCDDeviceUID));
            Type[] ssDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(SystemStatusDeviceUID));
            Type[] almDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(AlarmReportDeviceUID));
            Type[] bwcDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(GuidanceDeviceUID));
            Type[] signalDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(SignalTowerDeviceUID));
            Type[] soundSpeedDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(SoundSpeedDeviceUID));
            Type[] deployDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(DeploymentMachineDeviceUID));

            if (attitudeDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.RedundantAdaptermk2_gif);
            }
            else if (depthDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.DepthSensor_gif);
            }
            else if (positionDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.GNSS_Receiver_gif);
            }
            else if (headingDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.HeadingSensor_gif);
            }
            else if (todDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.TimeOfDay_gif);
            }
            else if (panDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.PAN_CMD_gif);
            }
            else if (rcDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.RemoteControl_gif);
            }
            else if (ssDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.SystemStatus_gif);
            }
            else if (almDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.AlarmReport_gif);
            }
            else if (bwcDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.BWC_gif);
            }
            else if (signalDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.SignalTower_gif);
            }
            else if (soundSpeedDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.SoundSpeedSensor_gif);
            }
            else if (deployDeviceType.Contains(selectedDeviceType))
            {
                m_Image.Source = ImageProvider.GetWpfImage(ImageProvider.WpfImageIndex.DeploymentMachine_gif);
            }
        }

        //--------------------------------------------------------------------------------------------------------------

        private List<object> m_BaudBMultiBox_GeneralComboBoxEnumeratorEvent()
        {
            List<object> result = new List<object>();
            // Both baud columns offer the same PortSettings.Baudrates list. The type routines
            // preset values such as 9600, 38400 or 115200 straight into CurrentData, and the OK
            // handler casts that value to int.
            result.AddRange(PortSettings.Baudrates);
            return result;
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_BaudBMultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private List<object> m_BaudAMultiBox_GeneralComboBoxEnumeratorEvent()
        {
            List<object> result = new List<object>();

            result.AddRange(PortSettings.Baudrates);

            return result;
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_BaudAMultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private List<object> m_DataParityStopBMultiBox_GeneralComboBoxEnumeratorEvent()
        {
            // This list is empty, so the Port B data-parity-stop box only ever holds the value
            // preset by the TOD branch or the transceiver routine.
            List<object> result = new List<object>();
            return result;
        }

        private void m_DataParityStopBMultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private List<object> m_DataParityStopAMultiBox_GeneralComboBoxEnumeratorEvent()
        {
            // The options are description strings of DataParityStop values, and the OK handler
            // turns the chosen string back into the enum through GetEnumFromDescriptionAttribute,
            // so presets must use the same text. Deployment subtypes also get the description of
            // Data8_Parity_E_Stop1, which matches their "8-E-1" preset. This depends on
            // m_selectedInstrumenType, so the list follows the last non-transceiver choice.
            List<object> result = new List<object>();
            result.AddRange(GeneralUIHelpers.GetDataParityStopBitOptions());

            Type[] deployDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(DeploymentMachineDeviceUID));
            if (deployDeviceType.Contains(m_selectedInstrumenType))
            {
                result.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataParityStop.Data8_Parity_E_Stop1));
            }

            return result;
        }

        private void m_DataParityStopAMultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private MenuItem m_Port_B_MultiBox_GeneralMenuEnumeratorEvent()
        {
            MenuItem parentMenuItem = null;

            // Only a DeviceTypeInformation with two or more port identifiers gets the "Serial"
            // menu. Any other choice, including a raw TOD Type whose Port B is the PPS trigger,
            // gets the "Trigger" menu. Both pass SupportsPCSerialPorts as the last argument.
            DeviceTypeInformation dti = m_DeviceTypeMultiBox.CurrentData as DeviceTypeInformation;
            if (dti != null && dti.PortIdentifiers.Count > 1)
            {
                parentMenuItem = GeneralUIHelpers.CreateSerialPortMenuItems(m_DeviceProvider, "Serial", false, ProductSettings.SupportsPCSerialPorts);
            }

            if (parentMenuItem == null)
            {
                parentMenuItem = GeneralUIHelpers.CreateSerialPortMenuItems(m_DeviceProvider, "Trigger", false, ProductSettings.SupportsPCSerialPorts);
            }
            return parentMenuItem;
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_PortBMultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }


        //--------------------------------------------------------------------------------------------------------------

        private MenuItem m_Port_A_MultiBox_GeneralMenuEnumeratorEvent()
        {
            MenuItem parentMenuItem = null;

            // A Lodestar choice passes false as the last argument, where every other type passes
            // ProductSettings.SupportsPCSerialPorts. This depends on m_selectedInstrumenType, so
            // it follows the last non-transceiver choice.
            if (m_selectedInstrumenType == typeof(Lodestar))
            {
                parentMenuItem = GeneralUIHelpers.CreateSerialPortMenuItems(m_DeviceProvider, "Serial", false, false);
            }
            else
            {
                parentMenuItem = GeneralUIHelpers.CreateSerialPortMenuItems(m_DeviceProvider, "Serial", false, ProductSettings.SupportsPCSerialPorts);
            }
            return parentMenuItem;
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_PortAMultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private MenuItem m_NSHPowerPort_MultiBox_GeneralMenuEnumeratorEvent()
        {
            // The power port always uses the "Serial" menu and passes false as the last argument,
            // whatever the product's PC serial port setting is.
            MenuItem parentMenuItem = GeneralUIHelpers.CreateSerialPortMenuItems(m_DeviceProvider, "Serial", false, false);
            return parentMenuItem;
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_NSHPowerPort_MultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private List<object> m_LocationMultiBox_GeneralComboBoxEnumeratorEvent()
        {
            // Offers only the "System" pair for system-level families, and every vehicle
            // otherwise. A DeviceTypeInformation never counts as system-level, so it always gets
            // the vehicle list.
            List<object> allParents = new List<object>();

            if (IsDeviceTypeSystem())
            {
                allParents.Add(new NameIDPair("System", 0));
            }
            else
            {
                allParents.AddRange(GetAllVehicles());
            }
            return allParents;
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_LocationMultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private List<object> m_UDPTransmitMode_MultiBox_GeneralComboBoxEnumeratorEvent()
        {
            List<object> result = new List<object>();

            // Offers every UDPTransferMode value in declaration order. Transmit and receive build
            // the same list separately.
            foreach (UDPTransferMode mode in Enum.GetValues(typeof(UDPTransferMode)))
            {
                result.Add(mode);
            }
            return result;
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_UDPTransmitMode_MultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private List<object> m_UDPReceiveMode_MultiBox_GeneralComboBoxEnumeratorEvent()
        {
            List<object> result = new List<object>();

            foreach (UDPTransferMode mode in Enum.GetValues(typeof(UDPTransferMode)))
            {
                result.Add(mode);
            }

            return result;
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_UDPReceiveMode_MultiBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_RxPortNumericBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            // Port edits only affect whether OK is allowed. Validity comes from the numeric box's
            // own Valid flag, which EnableDisableOKButton reads.
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        private void m_TxPortNumericBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            EnableDisableOKButton();
        }

        //--------------------------------------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------------------------------------

        #region Menu Helpers

        private MenuItem CreateMenuItem(object obj, double dWidth = double.NaN)
        {
            // The header is the object itself, so a Type or DeviceTypeInformation header becomes
            // the value stored when the entry is chosen. NaN is WPF's default Width, so skipping
            // the assignment keeps automatic sizing.
            MenuItem tempMI = new MenuItem();

            tempMI.Header = obj;

            if (!double.IsNaN(dWidth))
            {
                tempMI.Width = dWidth;
            }

            return tempMI;
        }

        private MenuItem CreateMenuItem(string name, long id, double dWidth = double.NaN)
        {
            // Wraps the name in a NameIDPair with the given id. The type menu uses this for its
            // family entries and its blank entry; the subtype entries come from the object
            // overload.
            MenuItem tempMI = new MenuItem();

            tempMI.Header = new NameIDPair(name, id);
            if (!double.IsNaN(dWidth))
            {
                tempMI.Width = dWidth;
            }

            return tempMI;
        }
        #endregion

        #region Create List of all Possible Vehicle Instruments

        private List<IReferenceFrame> GetAllVehicles()
        {
            // Gathers the frames of six vehicle and structure families in a fixed order: surface
            // vessels, ROVs, structures, AUVs, towfish, then USVs. Callers that take element 0 as
            // a default location therefore get the first surface vessel when one exists. The list
            // is empty when no such frames exist.
            List<IReferenceFrame> allVehicles = new List<IReferenceFrame>();

            List<ReferenceFrameUID> rfUIDs = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID));
            foreach (ReferenceFrameUID UID in rfUIDs)
            {
                IReferenceFrame rFIUID = m_ReferenceFrameManager.GetReferenceFrame(UID);
                allVehicles.Add(rFIUID);
            }
            rfUIDs = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(ROVReferenceFrameUID));
            foreach (ReferenceFrameUID UID in rfUIDs)
            {
                IReferenceFrame rFIUID = m_ReferenceFrameManager.GetReferenceFrame(UID);
                allVehicles.Add(rFIUID);
            }
            rfUIDs = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(StructureReferenceFrameUID));
            foreach (ReferenceFrameUID UID in rfUIDs)
            {
                IReferenceFrame rFIUID = m_ReferenceFrameManager.GetReferenceFrame(UID);
                allVehicles.Add(rFIUID);
            }
            rfUIDs = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(AUVReferenceFrameUID));
            foreach (ReferenceFrameUID UID in rfUIDs)
            {
                IReferenceFrame rFIUID = m_ReferenceFrameManager.GetReferenceFrame(UID);
                allVehicles.Add(rFIUID);
            }
            rfUIDs = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(TowfishReferenceFrameUID));
            foreach (ReferenceFrameUID UID in rfUIDs)
            {
                IReferenceFrame rFIUID = m_ReferenceFrameManager.GetReferenceFrame(UID);
                allVehicles.Add(rFIUID);
            }
            rfUIDs = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(USVReferenceFrameUID));
            foreach (ReferenceFrameUID UID in rfUIDs)
            {
                IReferenceFrame rFIUID = m_ReferenceFrameManager.GetReferenceFrame(UID);
                allVehicles.Add(rFIUID);
            }
            return allVehicles;
        }

        private void UpdatePortCombosForNonTransceiverSelection(Type selectedType)
        {
            // Sets the serial and UDP layout for a raw subtype. It first resets to 9600 / 8-N-1 on
            // Port A, then applies TOD, deployment or inertial overrides, and then sets up the UDP
            // fields if the family can use them. It finishes by checking Serial, so the serial
            // group is what is shown afterwards.
            Type[] positionDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(PositionDeviceUID));
            Type[] attitudeDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(PitchRollDeviceUID));
            Type[] headingDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(HeadingDeviceUID));
            Type[] depthDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(DepthDeviceUID));
            Type[] soundSpeedDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(SoundSpeedDeviceUID));
            Type[] ERADeviceType = m_DeviceProvider.GetDeviceTypes(typeof(ERA_DeviceUID));
            Type[] signalTowerDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(SignalTowerDeviceUID));
            Type[] todDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(TODDeviceUID));
            Type[] remoteControlDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(RCDDeviceUID));
            Type[] panDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(PANDeviceUID));
            Type[] systemStatusDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(SystemStatusDeviceUID));
            Type[] alarmReportDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(AlarmReportDeviceUID));
            Type[] bwcDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(GuidanceDeviceUID));
            Type[] deviceMachineDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(DeploymentMachineDeviceUID));
            Type[] inertialDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(INSDeviceUID));

            // Recording the type here is what changes the Port A and data-parity-stop A lists on
            // their next open.
            m_selectedInstrumenType = selectedType;

            m_Port_A_MultiBox.IsReadOnly = false;
            m_Port_B_MultiBox.IsReadOnly = false;
            m_Baud_A_MultiBox.IsReadOnly = false;
            m_Baud_B_MultiBox.IsReadOnly = false;
            m_DataParityStop_A_MultiBox.IsReadOnly = false;
            m_DataParityStop_B_MultiBox.IsReadOnly = false;

            m_Port_A_MultiBox.Visibility = Visibility.Visible;
            m_Port_A_Label.Visibility = Visibility.Visible;
            m_Baud_A_MultiBox.Visibility = Visibility.Visible;
            m_Baud_A_Label.Visibility = Visibility.Visible;
            m_DataParityStop_A_MultiBox.Visibility = Visibility.Visible;
            m_DataParityStop_A_Label.Visibility = Visibility.Visible;

            // These transmit labels are restored here because the sensor branch of the UDP block
            // below hides them.
            m_TransmitLabel.Visibility = Visibility.Visible;
            m_IPAddressTxLabel.Visibility = Visibility.Visible;
            m_TxPortLabel.Visibility = Visibility.Visible;

            // Generic defaults: Port A is flagged as modified but left empty for the user to
            // choose, with 9600 baud and "8-N-1". With Port A empty, EnableDisableOKButton keeps
            // OK off until a port is picked.
            m_Port_A_MultiBox.UserModified = true;
            m_Baud_A_MultiBox.CurrentData = 9600;
            m_DataParityStop_A_MultiBox.CurrentData = "8-N-1";
            m_Baud_A_MultiBox.IsEnabled = true;

            m_Port_A_Label.Text = "Port";

            if (todDeviceType.Contains(selectedType))
            {
                // For TOD, Port B becomes the PPS trigger port and only its port selector is
                // shown. The B baud and data-parity-stop values are still preset, to 9600 and
                // "8-N-1".
                m_Port_B_MultiBox.Visibility = Visibility.Visible;
                m_Port_B_Label.Visibility = Visibility.Visible;
                m_Baud_B_MultiBox.Visibility = Visibility.Hidden;
                m_Baud_B_Label.Visibility = Visibility.Hidden;
                m_DataParityStop_B_MultiBox.Visibility = Visibility.Hidden;
                m_DataParityStop_B_Label.Visibility = Visibility.Hidden;
                m_Port_B_MultiBox.UserModified = true;
                m_Baud_B_MultiBox.CurrentData = 9600;
                m_DataParityStop_B_MultiBox.CurrentData = "8-N-1";
                m_Port_A_Label.Text = "Time Message Port";
                m_Port_B_Label.Text = "PPS Trigger Port";
            }
            else if (deviceMachineDeviceType.Contains(selectedType))
            {
                // Deployment subtypes are fixed at 19200 baud and "8-E-1", with both boxes
                // disabled so the user cannot change them. This branch leaves the Port B controls
                // in their current state.
                m_Baud_A_MultiBox.CurrentData = 19200;
                m_Baud_A_MultiBox.IsEnabled = false;
                m_DataParityStop_A_MultiBox.CurrentData = "8-E-1";
                m_DataParityStop_A_MultiBox.IsEnabled = false;
            }
            else if (inertialDeviceType.Contains(selectedType))
            {
                // Inertial subtypes fix the baud at 115200 but leave data-parity-stop editable.
                // Like the deployment branch, it leaves Port B as it was.
                m_Baud_A_MultiBox.CurrentData = 115200;
                m_Baud_A_MultiBox.IsEnabled = false;
                m_DataParityStop_A_MultiBox.CurrentData = "8-N-1";
                m_DataParityStop_A_MultiBox.IsEnabled = true;
            }
            else
            {
                // Any other type hides the whole B column and clears Port B, so the OK handler
                // sends an empty secondary port string.
                m_Port_B_MultiBox.Visibility = Visibility.Hidden;
                m_Port_B_Label.Visibility = Visibility.Hidden;
                m_Baud_B_MultiBox.Visibility = Visibility.Hidden;
                m_Baud_B_Label.Visibility = Visibility.Hidden;
                m_DataParityStop_B_MultiBox.Visibility = Visibility.Hidden;
                m_DataParityStop_B_Label.Visibility = Visibility.Hidden;
                m_Port_B_MultiBox.CurrentData = null;
            }

            bool isPosition = positionDeviceType.Contains(selectedType);
            bool isAttitude = attitudeDeviceType.Contains(selectedType);
            bool isHeading = headingDeviceType.Contains(selectedType);
            bool isDepth = depthDeviceType.Contains(selectedType);
            bool isSoundspeed = soundSpeedDeviceType.Contains(selectedType);
            bool isERA = ERADeviceType.Contains(selectedType);
            bool isSignalTower = signalTowerDeviceType.Contains(selectedType);
            bool isTOD = todDeviceType.Contains(selectedType);
            bool isRC = remoteControlDeviceType.Contains(selectedType);
            bool isPAN = panDeviceType.Contains(selectedType);
            bool isSystemStatus = systemStatusDeviceType.Contains(selectedType);
            bool isAlarmReport = alarmReportDeviceType.Contains(selectedType);
            bool isGuidance = bwcDeviceType.Contains(selectedType);

            // UDP is set up for remote control, PAN, system status, alarm report and guidance
            // types on any product, and for sensor families only when the product supports UDP.
            // For example, a remote control type on a product without UDP still gets these
            // defaults, but its UDP radio stays disabled.
            if (isRC || isPAN || isSystemStatus || isAlarmReport || isGuidance || (ProductSettings.SupportsUDP && (isPosition || isAttitude || isHeading || isDepth || isSoundspeed || isERA || isSignalTower || isTOD)))
            {
                m_UDPRadioButton.IsEnabled = ProductSettings.SupportsUDP;

                m_UDPTransmitMode_MultiBox.CurrentData = UDPTransferMode.Broadcast;
                m_UDPTransmitMode_MultiBox.IsReadOnly = true;
                m_IPv4AddressControl.IPAddressString = EthernetHelpers.s__DefaultIpAddress;
                m_TxPortNumericBox.Value = 0;
                m_TxPortNumericBox.IsReadOnly = false;

                // Output-type families get transmit port 50001 and a locked receive mode. Sensor
                // families have the whole transmit side hidden, so for them only the receive
                // settings are used.
                if (isRC || isPAN || isSystemStatus || isAlarmReport || isGuidance)
                {
                    m_TxPortNumericBox.Value = 50001;
                    m_UDPReceiveMode_MultiBox.IsReadOnly = true;
                }
                else
                {
                    m_UDPTransmitMode_MultiBox.Visibility = Visibility.Hidden;
                    m_IPv4AddressControl.Visibility = Visibility.Hidden;
                    m_TxPortNumericBox.Visibility = Visibility.Hidden;
                    m_TransmitLabel.Visibility = Visibility.Hidden;
                    m_IPAddressTxLabel.Visibility = Visibility.Hidden;
                    m_TxPortLabel.Visibility = Visibility.Hidden;
                }

                // Receive always defaults to Broadcast on port 50000 with the default address, and
                // the port stays editable.
                m_UDPReceiveMode_MultiBox.CurrentData = UDPTransferMode.Broadcast;
                m_IPv4AddressControl2.IPAddressString = EthernetHelpers.s__DefaultIpAddress;
                m_RxPortNumericBox.Value = 50000;
                m_RxPortNumericBox.IsReadOnly = false;
            }
            // Checking Serial fires m_SerialRadioButton_Checked when the radio was not already
            // checked. That handler hides the UDP group and re-evaluates OK.
            m_SerialRadioButton.IsChecked = true;
        }

        private void UpdatePortCombosForTransceiverSelection(DeviceTypeInformation dti)
        {
            // Lays out ports from a transceiver's DeviceTypeInformation. Baud and data-parity-stop
            // stay locked at the presets, and Port A is labeled with the first port identifier. A
            // second identifier opens the B column. HPT3000, HPT2000 and MRT models switch the
            // dialog to UDP with fixed multicast receive settings.
            m_Port_A_MultiBox.IsReadOnly = false;
            m_Port_B_MultiBox.IsReadOnly = false;
            m_Baud_A_MultiBox.IsReadOnly = true;
            m_Baud_B_MultiBox.IsReadOnly = true;
            m_DataParityStop_A_MultiBox.IsReadOnly = true;
            m_DataParityStop_B_MultiBox.IsReadOnly = true;
            m_UDPRadioButton.IsEnabled = false;
            m_SerialRadioButton.IsChecked = true;

            if (dti.PortIdentifiers.Count > 0)
            {
                m_Port_A_MultiBox.Visibility = Visibility.Visible;
                m_Port_A_Label.Visibility = Visibility.Visible;
                m_Baud_A_MultiBox.Visibility = Visibility.Visible;
                m_Baud_A_Label.Visibility = Visibility.Visible;
                m_DataParityStop_A_MultiBox.Visibility = Visibility.Visible;
                m_DataParityStop_A_Label.Visibility = Visibility.Visible;

                m_Port_A_MultiBox.Visibility = Visibility.Visible;
                m_Port_A_Label.Visibility = Visibility.Visible;

                m_Port_A_Label.Text = dti.PortIdentifiers[0];
                m_Port_A_MultiBox.UserModified = true;
                // Port A of a transceiver is preset to 38400 / 8-N-1. The boxes are read-only, so
                // the user only picks the port.
                m_Baud_A_MultiBox.CurrentData = 38400;
                m_DataParityStop_A_MultiBox.CurrentData = "8-N-1";

                if (dti.PortIdentifiers.Count > 1)
                {
                    m_Port_B_MultiBox.Visibility = Visibility.Visible;
                    m_Port_B_Label.Visibility = Visibility.Visible;
                    m_Baud_B_MultiBox.Visibility = Visibility.Visible;
                    m_Baud_B_Label.Visibility = Visibility.Visible;
                    m_DataParityStop_B_MultiBox.Visibility = Visibility.Visible;
                    m_DataParityStop_B_Label.Visibility = Visibility.Visible;

                    m_Port_B_Label.Text = dti.PortIdentifiers[1];
                    m_Port_B_MultiBox.UserModified = true;
                    // The second port's baud depends on the associated device type: 9600 for
                    // ScoutAHRSDeviceUID and 115200 otherwise, both with 8-N-1. The OK handler
                    // later applies these values to the associated device.
                    if (dti.AssociatedDeviceType == typeof(ScoutAHRSDeviceUID))
                    {
                        m_Baud_B_MultiBox.CurrentData = 9600;
                        m_DataParityStop_B_MultiBox.CurrentData = "8-N-1";
                    }
                    else
                    {
                        m_Baud_B_MultiBox.CurrentData = 115200;
                        m_DataParityStop_B_MultiBox.CurrentData = "8-N-1";
                    }
                }
                else
                {
                    m_Port_B_MultiBox.Visibility = Visibility.Hidden;
                    m_Port_B_Label.Visibility = Visibility.Hidden;
                    m_Baud_B_MultiBox.Visibility = Visibility.Hidden;
                    m_Baud_B_Label.Visibility = Visibility.Hidden;
                    m_DataParityStop_B_MultiBox.Visibility = Visibility.Hidden;
                    m_DataParityStop_B_Label.Visibility = Visibility.Hidden;
                    m_Port_B_MultiBox.CurrentData = null;
                }

                if (dti != null && (dti.Type == typeof(HPT3000) || dti.Type == typeof(HPT2000)
                                                                || dti.Type == typeof(MRT)))
                {
                    m_Port_A_MultiBox.UserModified = true;
                    m_NSHPowerPort_MultiBox.IsReadOnly = false;

                    m_UDPPortGroup.Visibility = Visibility.Visible;

                    m_SerialPortGroup.Visibility = Visibility.Hidden;

                    // Checking UDP fires m_UDPRadioButton_Checked, which also shows the UDP group
                    // and re-evaluates OK. The radio is disabled here and re-enabled at the end
                    // from SupportsUDP, while Serial stays disabled, so the user cannot switch
                    // back to serial for these models.
                    m_UDPRadioButton.IsChecked = true;
                    m_UDPRadioButton.IsEnabled = false;

                    m_UDPTransmitMode_MultiBox.CurrentData = UDPTransferMode.Broadcast;
                    m_UDPTransmitMode_MultiBox.IsReadOnly = true;

                    // MRT and the HPT models use different default transmit addresses. Both use
                    // the same HPT transmit and receive ports and multicast address constants.
                    if (dti.Type == typeof(MRT))
                    {
                        m_IPv4AddressControl.IPAddressString = EthernetHelpers.s__sMicroRangerIpAddress;
                    }
                    else
                    {
                        m_IPv4AddressControl.IPAddressString = EthernetHelpers.s__sHPTIpAddress;
                    }

                    m_IPv4AddressControl.ReadOnly = false;

                    m_TxPortNumericBox.Value = EthernetHelpers.s__nHPTTxPort;
                    m_TxPortNumericBox.IsReadOnly = false;

                    // Receive is locked to IPv4 multicast on the fixed HPT multicast address. Only
                    // the receive port stays editable.
                    m_UDPReceiveMode_MultiBox.CurrentData = UDPTransferMode.IPv4Multicast;
                    m_UDPReceiveMode_MultiBox.IsReadOnly = true;

                    m_IPv4AddressControl2.IPAddressString = EthernetHelpers.s__sHPTMulticastAddress;
                    m_IPv4AddressControl2.ReadOnly = true;

                    m_RxPortNumericBox.Value = EthernetHelpers.s__nHPTRxPort;
                    m_RxPortNumericBox.IsReadOnly = false;

                    m_SerialRadioButton.IsEnabled = false;
                    m_UDPRadioButton.IsEnabled = ProductSettings.SupportsUDP;
                }
            }
            else
            {
                // A transceiver with no port identifiers hides every serial field and clears both
                // ports. Serial is checked by then, so EnableDisableOKButton sees Port A as null
                // and keeps OK off.
                m_Port_A_MultiBox.Visibility = Visibility.Hidden;
                m_Port_A_Label.Visibility = Visibility.Hidden;
                m_Baud_A_MultiBox.Visibility = Visibility.Hidden;
                m_Baud_A_Label.Visibility = Visibility.Hidden;
                m_DataParityStop_A_MultiBox.Visibility = Visibility.Hidden;
                m_DataParityStop_A_Label.Visibility = Visibility.Hidden;
                m_Port_B_MultiBox.Visibility = Visibility.Hidden;
                m_Port_B_Label.Visibility = Visibility.Hidden;
                m_Baud_B_MultiBox.Visibility = Visibility.Hidden;
                m_Baud_B_Label.Visibility = Visibility.Hidden;
                m_DataParityStop_B_MultiBox.Visibility = Visibility.Hidden;
                m_DataParityStop_B_Label.Visibility = Visibility.Hidden;
                m_Port_A_MultiBox.CurrentData = null;
                m_Port_B_MultiBox.CurrentData = null;
            }
        }

        private bool IsDeviceTypeSystem()
        {
            // Returns true only when the type box holds a raw Type from the TOD, PAN, ERA, remote
            // control, system status, alarm report, signal tower or sound speed families. Despite
            // the variable name, it covers all eight. For example, a TOD subtype Type gives true,
            // while a depth DeviceTypeInformation gives false because the cast fails.
            bool isTimingDevice = false;
            Type dti = m_DeviceTypeMultiBox.CurrentData as Type;
            if (dti != null)
            {
                Type[] todDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(TODDeviceUID));
                Type[] panDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(PANDeviceUID));
                Type[] rcDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(RCDDeviceUID));
                Type[] ssDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(SystemStatusDeviceUID));
                Type[] almDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(AlarmReportDeviceUID));
                Type[] signalDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(SignalTowerDeviceUID));
                Type[] soundSpeedDeviceType = m_DeviceProvider.GetDeviceTypes(typeof(SoundSpeedDeviceUID));
                Type[] ERADeviceType = m_DeviceProvider.GetDeviceTypes(typeof(ERA_DeviceUID));

                if (todDeviceType.Contains(dti) || panDeviceType.Contains(dti) || ERADeviceType.Contains(dti) || rcDeviceType.Contains(dti) || ssDeviceType.Contains(dti) || almDeviceType.Contains(dti) || signalDeviceType.Contains(dti) || soundSpeedDeviceType.Contains(dti))
                {
                    isTimingDevice = true;
                }
            }

            return isTimingDevice;
        }

        private void EnableDisableOKButton()
        {
            // OK needs a type and a location. In serial mode it also needs a port, baud and
            // data-parity-stop on column A. In UDP mode on NSH products it needs the transmit
            // mode, address and port plus a valid receive port; on other products either a
            // complete transmit side or a complete receive side is enough. For example, with UDP,
            // an invalid transmit address and a valid receive mode, address and port, OK is
            // enabled on other products but not on NSH ones.
            bool enableOKButton = false;

            if (m_DeviceTypeMultiBox.CurrentData != null && m_LocationMultiBox.CurrentData != null)
            {
                if (m_SerialRadioButton.IsChecked.Value == true)
                {
                    if ((m_Port_A_MultiBox.CurrentData != null) &&
                        (m_Baud_A_MultiBox.CurrentData != null) &&
                        (m_DataParityStop_A_MultiBox.CurrentData != null))
                    {

                        enableOKButton = true;
                    }
                }
                else
                {
                    if (ProductSettings.IsRanger2MiniWithNSH())
                    {
                        if ((m_UDPTransmitMode_MultiBox.CurrentData != null) &&
                            m_IPv4AddressControl.Valid && m_TxPortNumericBox.Valid &&
                            m_RxPortNumericBox.Valid)
                        {
                            enableOKButton = true;
                        }
                    }
                    else
                    {
                        if (((m_UDPTransmitMode_MultiBox.CurrentData != null) && m_IPv4AddressControl.Valid &&
                                m_TxPortNumericBox.Valid)
                            || ((m_UDPReceiveMode_MultiBox.CurrentData != null) && m_IPv4AddressControl2.Valid &&
                                m_RxPortNumericBox.Valid))
                        {
                            enableOKButton = true;
                        }
                    }
                }
            }

            // SNTP turns OK on whatever the other fields hold, even with no location. The comms
            // fields are hidden for it.
            if (m_DeviceTypeMultiBox.CurrentData as Type == typeof(SNTP))
            {
                enableOKButton = true;
            }

            m_OKButton.IsEnabled = enableOKButton;
        }

        private bool IsDevicePresent(Type deviceUIDType)
        {
            // True when any device of that family already exists, wherever it is mounted. The OK
            // handler uses this to enforce one device per family for certain families.
            List<IDevice> uidTODs = m_DeviceProvider.GetDevicesByType(deviceUIDType);
            return (uidTODs.Count > 0);
        }

        private void ShowDeviceLimitMessage()
        {
            // The warning is shown over the window that contains this one. Callers close the
            // dialog right after it, without creating a device.
            WpfMessage.ShowDialog("One of these devices already exists.",
                WpfMessageBoxStyle.Warning,
                Window.GetWindow(this), true);
        }

        private void m_OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Reads the dialog's controls into port strings and a location, checks the
                // transceiver count and single-instance limits, and asks the reference frame
                // manager to create the device under the chosen parent. It then applies the chosen
                // serial settings to the new device and any associated device and logs a summary.
                // Any exception is logged, and the dialog always closes with DialogResult true,
                // even when no device was created.
                DeviceTypeInformation dti = m_DeviceTypeMultiBox.CurrentData as DeviceTypeInformation;
                Type deviceType = m_DeviceTypeMultiBox.CurrentData as Type;
              
                // Empty selections become empty strings, so an unused Port B goes to the create
                // call and the log as "".
                string portA = (m_Port_A_MultiBox.CurrentData != null) ? m_Port_A_MultiBox.CurrentData.ToString() : "";
                string portB = (m_Port_B_MultiBox.CurrentData != null) ? m_Port_B_MultiBox.CurrentData.ToString() : "";
                // The UDP settings string replaces the serial port name only when UDP is checked
                // and both address controls return a parsed address. On NSH products the power
                // port is added to that string.
                if (m_UDPRadioButton.IsChecked.Value && (m_IPv4AddressControl.IPAddress != null) && (m_IPv4AddressControl2.IPAddress != null))
                {
                    string NSHportA = (m_NSHPowerPort_MultiBox.CurrentData != null) ? m_NSHPowerPort_MultiBox.CurrentData.ToString() : string.Empty;

                    portA = EthernetHelpers.FormatUDPSettings((UDPTransferMode)m_UDPTransmitMode_MultiBox.CurrentData, m_IPv4AddressControl.IPAddressString,
                        (int)m_TxPortNumericBox.Value,
                        (UDPTransferMode)m_UDPReceiveMode_MultiBox.CurrentData, m_IPv4AddressControl2.IPAddressString,
                        (int)m_RxPortNumericBox.Value, ProductSettings.IsRanger2MiniWithNSH() ? NSHportA : "");

                    if (dti != null)
                    {
                        // HPT and MRT transceivers also get a second UDP string in Port B. It is
                        // built from the chosen transmit address and fixed constants for the
                        // default port, the multicast address and the Mti port, not from the
                        // receive controls.
                        if (dti.Type == typeof(HPT3000) || dti.Type == typeof(HPT2000) || dti.Type == typeof(MRT))
                        {
                            portB = EthernetHelpers.FormatUDPSettings(UDPTransferMode.Broadcast,
                                m_IPv4AddressControl.IPAddressString,
                                EthernetHelpers.s__nDefaultPort,
                                UDPTransferMode.IPv4Multicast,
                                EthernetHelpers.s__sHPTMulticastAddress,
                                EthernetHelpers.s__nMtiPort, "");
                        }
                    }
                }

                // For SNTP the time-server text is prefixed with the net-address prefix and stored
                // as the primary port.
                if (deviceType == typeof(SNTP))
                {
                    portA = EthernetHelpers.s__NetAddressPrefix + m_ntpServerAddress.Text;
                }

                ReferenceFrameUID newRefUID = null;
                IReferenceFrame parentRF = m_LocationMultiBox.CurrentData as IReferenceFrame;
                string primaryDevice = "";
                string secondaryDevice = "";
                string secondaryDeviceType = "";
                string location;
                // The log shows the parent frame's name, or "System" when the location is the
                // system pair or empty.
                if (parentRF != null)
                {
                    location = parentRF.GetName();
                }
                else
                {
                    location = "System";
                }


                CreateNewDeviceInformation createDevice = null;

                if (dti != null && m_SuggestedDeviceType == typeof(TransceiverDeviceUID))
                {
                    var transceivers = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(TransceiverDeviceUID));
                    uint nTranceivers = ProductSettings.MaximumNumberOfTransceiversSupported();
                    // A limit of zero is reported and then treated as one, so one transceiver can
                    // still be added.
                    if (nTranceivers == 0)
                    {
                        nTranceivers = 1;
                        WpfMessage.ShowDialog("Your Dongle currently specifies that the maximum allowable number of transceivers is 0, which is invalid.\r\nPlease check that your Dongle has been programmed correctly and is still plugged into the computer"
                            , WpfMessageBoxStyle.Warning, Window.GetWindow(this), true);
                    }
                    // The count covers all TransceiverDeviceUID frames known to the manager, not
                    // only those on this parent. For example, with a limit of 2 and two existing
                    // transceivers, the warning is shown and the dialog closes with DialogResult
                    // true without creating anything.
                    if (transceivers.Count >= nTranceivers)
                    {
                        WpfMessage.ShowDialog("The maximum allowable number of transceivers (" + ProductSettings.MaximumNumberOfTransceiversSupported() + ") have already been added"
                             , WpfMessageBoxStyle.Warning, Window.GetWindow(this), true);
                        DialogResult = true;
                        Close();

                        return;
                    }
                }

                // A transceiver is created under the chosen parent frame with the model's Lodestar
                // requirement and associated device type. The manager may then also create the
                // associated device, which is read back below.
                if (dti != null && m_SuggestedDeviceType == typeof(TransceiverDeviceUID))
                {
                    Type t = dti.Type;
                    deviceType = dti.Type;
                    createDevice = new CreateNewDeviceInformation(t, portA, portB, dti.LodestarRequired, false, dti.AssociatedDeviceType);
                    newRefUID = m_ReferenceFrameManager.Create(parentRF.GetUID(), typeof(TransceiverDeviceUID), createDevice);
                }
                else
                {
                    // For other devices a DeviceTypeInformation is reduced to its Type, and
                    // GetMainDeviceTypeFromDeviceSubType maps the subtype to its family. That
                    // family is the type the manager is asked to create.
                    Type uidDevice;
                    if (dti != null)
                    {
                        uidDevice = dti.Type;
                        deviceType = dti.Type;
                    }
                    else
                    {
                        uidDevice = deviceType;
                    }

                    // before creating the device, check for types of which only a single instance may exist
                    Type typeToFind = GeneralUIHelpers.GetMainDeviceTypeFromDeviceSubType(m_DeviceProvider, uidDevice);

                    // Signal tower, sound speed, TOD, remote control, system status, alarm report
                    // and ERA allow only one instance each. For example, adding a second TOD
                    // subtype when any TOD device exists shows the limit warning and closes
                    // without creating it.
                    if (typeToFind == typeof(SignalTowerDeviceUID) && IsDevicePresent(typeof(SignalTowerDeviceUID))
                        || (typeToFind == typeof(SoundSpeedDeviceUID) && IsDevicePresent(typeof(SoundSpeedDeviceUID))
                        || (typeToFind == typeof(TODDeviceUID) && IsDevicePresent(typeof(TODDeviceUID)))
                        || (typeToFind == typeof(RCDDeviceUID) && IsDevicePresent(typeof(RCDDeviceUID)))
                        || (typeToFind == typeof(SystemStatusDeviceUID) && IsDevicePresent(typeof(SystemStatusDeviceUID)))
                        || (typeToFind == typeof(AlarmReportDeviceUID) && IsDevicePresent(typeof(AlarmReportDeviceUID)))
                        || (typeToFind == typeof(ERA_DeviceUID) && IsDevicePresent(typeof(ERA_DeviceUID)))))
                    {
                        ShowDeviceLimitMessage();
                        DialogResult = true;
                        Close();
                        return;
                    }

                    // For non-transceiver devices the UDP string is built again without the power
                    // port. This runs whenever UDP is checked, whatever the address controls
                    // returned.
                    if (m_UDPRadioButton.IsChecked.Value)
                    {
                        portA = EthernetHelpers.FormatUDPSettings((UDPTransferMode)m_UDPTransmitMode_MultiBox.CurrentData, m_IPv4AddressControl.IPAddressString,
                        (int)m_TxPortNumericBox.Value,
                        (UDPTransferMode)m_UDPReceiveMode_MultiBox.CurrentData, m_IPv4AddressControl2.IPAddressString,
                        (int)m_RxPortNumericBox.Value, "");
                    }

                    // The inertial flag is set only when the subtype maps to the INS family.
                    bool isInertial = (typeToFind == typeof(INSDeviceUID));
                    createDevice = new CreateNewDeviceInformation(uidDevice, portA, portB, false, isInertial, null);

                    // A null parent asks the manager to create the device at system level. That
                    // happens for the "System" location pair.
                    if (parentRF != null)
                    {
                        newRefUID = m_ReferenceFrameManager.Create(parentRF.GetUID(), typeToFind, createDevice);
                    }
                    else
                    {
                        newRefUID = m_ReferenceFrameManager.Create(null, typeToFind, createDevice);
                    }
                }

                if (newRefUID != null)
                {
                    // The new frame's name becomes the logged primary device name. The frame UID
                    // is then cast to DeviceUID to reach the device itself.
                    IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(newRefUID);

                    if (referenceFrame != null)
                    {
                        primaryDevice = referenceFrame.GetName();
                    }

                    DeviceUID childUID = newRefUID as DeviceUID;

                    IDevice newDevice = m_DeviceProvider.GetDevice(childUID);

                    if (newDevice != null)
                    {

                        ICommunicationDevice primarySettings = m_DeviceProvider.GetDataPortSettings(childUID, PortAllocation.Primary);
                        ICommunicationDevice secondarySettings = m_DeviceProvider.GetDataPortSettings(childUID, PortAllocation.Secondary);

                        if (primarySettings != null)
                        {
                            // The provider's databits, parity and stop bits are kept, while the
                            // baud and the DataParityStop enum are taken from the column A boxes.
                            // The selected text is converted back to the enum through its
                            // description.
                            newDevice.SetSerialPortSettings((int)m_Baud_A_MultiBox.CurrentData, primarySettings.Databits, primarySettings.Parity, primarySettings.Stopbits,
                                (DataParityStop)EnumSupport.GetEnumFromDescriptionAttribute(typeof(DataParityStop), m_DataParityStop_A_MultiBox.CurrentData as string));
                        }
                    }

                    // When the create call produced an associated device, its type and name are
                    // logged and column B's baud and data-parity-stop are applied to it in the
                    // same way.
                    if (createDevice.HasAssociatedDevice)
                    {
                        secondaryDeviceType = createDevice.AssociatedDeviceType.ToString();
                        if (createDevice.AssociatedDeviceUID != null)
                        {
                            DeviceUID associatedUID = createDevice.AssociatedDeviceUID;

                            IDevice associatedDevice = m_DeviceProvider.GetDevice(createDevice.AssociatedDeviceUID);
                            secondaryDevice = associatedDevice.Name;

                            if (associatedDevice != null)
                            {
                                ICommunicationDevice primarySettings = m_DeviceProvider.GetDataPortSettings(associatedUID, PortAllocation.Primary);
                                ICommunicationDevice secondarySettings = m_DeviceProvider.GetDataPortSettings(associatedUID, PortAllocation.Secondary);

                                if (primarySettings != null)
                                {
                                    associatedDevice.SetSerialPortSettings((int)m_Baud_B_MultiBox.CurrentData, primarySettings.Databits, primarySettings.Parity, primarySettings.Stopbits,
                                        (DataParityStop)EnumSupport.GetEnumFromDescriptionAttribute(typeof(DataParityStop), m_DataParityStop_B_MultiBox.CurrentData as string));
                                }
                            }
                        }
                    }

                    // The log has one key="value" pair per field, for example PrimaryBaud="9600"
                    // and SecondaryPort="". A UDP primary port shows the formatted settings
                    // string.
                    string baudA = (m_Baud_A_MultiBox.CurrentData != null) ? m_Baud_A_MultiBox.CurrentData.ToString() : "";
                    string baudB = (m_Baud_B_MultiBox.CurrentData != null) ? m_Baud_B_MultiBox.CurrentData.ToString() : "";

                    string log = "PrimaryDevice=\"" + primaryDevice + "\", PrimaryDeviceType=\"" + deviceType + "\", SecondaryDevice=\"" + secondaryDevice + "\", SecondaryDeviceType=\"" + secondaryDeviceType + "\", Location=\"" + location + "\", PrimaryPort=\"" + portA + "\", PrimaryBaud=\"" + baudA + "\", SecondaryPort=\"" + portB + "\", SecondaryBaud=\"" + baudB + "\"";

                    m_UserTransactionLog.LogUserTransaction("Add Device Window: Created Device: " + log);
                }
            }
            catch (Exception ex)
            {
                // Failures are written to the Windows event log and not shown to the user. The
                // dialog still closes with DialogResult true below.
                WindowsEvent.Log(ex);
            }

            DialogResult = true;
            Close();
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            // Cancel is logged and returns DialogResult false, so the caller can tell it apart
            // from a confirmed add.
            m_UserTransactionLog.LogUserTransaction("Add Device Window:  Used Cancelled");
            DialogResult = false;

            Close();
        }

        private void OKCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // Enter acts only when the OK button is enabled and visible, so the keyboard follows
            // the same rules as EnableDisableOKButton.
            if (m_OKButton.IsEnabled && m_OKButton.IsVisible)
            {
                m_OKButton_Click(null, null);
            }
        }

        private void CancelCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            // Escape acts only when the Cancel button is enabled and visible.
            if (m_CancelButton.IsEnabled && m_CancelButton.IsVisible)
            {
                m_CancelButton_Click(null, null);
            }
        }

        private void m_SerialRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Only one port group is visible at a time, and OK is re-evaluated, because serial and
            // UDP mode have different completeness rules.
            m_UDPPortGroup.Visibility = Visibility.Hidden;
            m_SerialPortGroup.Visibility = Visibility.Visible;
            EnableDisableOKButton();
        }

        private void m_UDPRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The UDP handler does the reverse of the serial one. The type routines also trigger
            // it when they check the UDP radio from code.
            m_UDPPortGroup.Visibility = Visibility.Visible;
            m_SerialPortGroup.Visibility = Visibility.Hidden;
            EnableDisableOKButton();
        }
        #endregion

        #region Strings from Type
        private string GetDeviceTypeNameFromType(Type deviceType)
        {
            // Maps a family type to the name used in the window title. Any type not listed,
            // including null, returns an empty string. For example, typeof(TODDeviceUID) gives
            // "Time-Of-Day" and so the title "Add Time-Of-Day Device".
            string retName = "";

            if (deviceType == typeof(PitchRollDeviceUID))
            {
                retName = "Attitude";
            }
            else if (deviceType == typeof(DepthDeviceUID))
            {
                retName = "Depth";
            }
            else if (deviceType == typeof(PositionDeviceUID))
            {
                retName = "GNSS";
            }
            else if (deviceType == typeof(HeadingDeviceUID))
            {
                retName = "Heading";
            }
            else if (deviceType == typeof(TransceiverDeviceUID))
            {
                retName = "Transceiver";
            }
            else if (deviceType == typeof(TODDeviceUID))
            {
                retName = "Time-Of-Day";
            }
            else if (deviceType == typeof(PANDeviceUID))
            {
                retName = "PAN";
            }
            else if (deviceType == typeof(RCDDeviceUID))
            {
                retName = "Remote Control";
            }
            else if (deviceType == typeof(SystemStatusDeviceUID))
            {
                retName = "System Status";
            }
            else if (deviceType == typeof(AlarmReportDeviceUID))
            {
                retName = "Alarm Report";
            }
            else if (deviceType == typeof(GuidanceDeviceUID))
            {
                retName = "Guidance Report";
            }
            else if (deviceType == typeof(SignalTowerDeviceUID))
            {
                retName = "Signal Tower";
            }
            else if (deviceType == typeof(SoundSpeedDeviceUID))
            {
                retName = "Sound Speed";
            }
            else if (deviceType == typeof(ERA_DeviceUID))
            {
                retName = "ERA";
            }
            else if (deviceType == typeof(DeploymentMachineDeviceUID))
            {
                retName = "Deployment";
            }
            return retName;
        }
        #endregion

        #region Device-Specific Combo Box methods
        private void CreateSoundSpeedComboItems(List<object> result)
        {
            // Each combo filler is the flat-list version of the matching menu helper. It appends
            // the family's subtypes to the shared list that the type combo displays.
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(SoundSpeedDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateSignalTowerComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(SignalTowerDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateRCDComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(RCDDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreatePANComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(PANDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateSystemStatusComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(SystemStatusDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateALRComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(AlarmReportDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateGuidanceComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(GuidanceDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateDeploymentMachineComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(DeploymentMachineDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateTODComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(TODDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateTransceiverComboItems(List<object> result)
        {
            // Transceiver combo items are DeviceTypeInformation objects from the list without
            // IWAND entries, matching what OnLoaded preselects for the transceiver family.
            List<DeviceTypeInformation> dtiList = m_DeviceProvider.GetAvailableDeviceForTypeExcludingIWAND(typeof(TransceiverDeviceUID));

            foreach (DeviceTypeInformation dti in dtiList)
            {
                result.Add(dti);
            }
        }

        private void CreateHeadingComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(HeadingDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateGNSSComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(PositionDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateDepthComboItems(List<object> result)
        {
            // Depth prefers the available DeviceTypeInformation list and falls back to the raw
            // depth subtypes when that list is null or empty. The combo can therefore hold either
            // shape, and the type-change handler accepts both.
            List<DeviceTypeInformation> availTransceivers =
                m_DeviceProvider.GetAvailableDeviceForType(typeof(DepthDeviceUID));
            if (availTransceivers != null && availTransceivers.Count > 0)
            {
                foreach (DeviceTypeInformation dti in availTransceivers)
                {
                    result.Add(dti);
                }
            }
            else
            {
                // if the list is empty then just add them all
                foreach (Type attitudeType in m_DeviceProvider.GetDeviceTypes(typeof(DepthDeviceUID)).ToList())
                {
                    result.Add(attitudeType);
                }
            }
        }

        private void CreateERAComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(ERA_DeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }

        private void CreateAttitudeComboItems(List<object> result)
        {
            Type[] deviceTypeUIDs = m_DeviceProvider.GetDeviceTypes(typeof(PitchRollDeviceUID));

            foreach (Type type in deviceTypeUIDs)
            {
                result.Add(type);
            }
        }
        #endregion
    }
}
