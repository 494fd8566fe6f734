/*
 * Binds one transceiver device and its reference frame to a WinForms panel, in both directions.
 * The Update… overrides pull values from the device and frame that PropertyContainer looks up.
 * They run when the device instance becomes ready, or when a device property or frame change is
 * reported. ApplyChangedUISettings pushes controls back out, logs each change through
 * m_UserTransactionLog, and queues a TransceiverProperties object with
 * AddDevicePropertiesToApplyQueue. The implied responder section is rebuilt by
 * UpdateImpliedResponderCombo and PopulateImpliedResponderControls, and their list contents depend
 * on Is6GTransceiver. The version text and picture come from
 * SetTransceiverSerialNumberAndThumbnailImage, which reads the type combo's selection, so the type
 * list must be filled before it runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Colours;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UI.Interfaces;
using Ixmebex.UIControls;
using Ixmebex.UID;


namespace Ixmebex.UIPropertyControls
{
    public partial class TransceiverPropertyMain : PropertyBase
    {
        #region "Constructor"
        /// <summary>
        /// Wires the combo events and fills the fixed Tx/Rx mode list. Each mode entry carries its
        /// TxRxMode as a tag, and the rest of the class reads and writes that tag through
        /// SelectedItemTag rather than the display text.
        /// </summary>
        public TransceiverPropertyMain()
        {
            // Must run first: every control used below is created inside InitializeComponent, and
            // touching one earlier would throw a NullReferenceException.
            InitializeComponent();
            //----------------------------------------------------
            // Proteus UI controls setup
            //----------------------------------------------------
            m_TypeCombo.AllowKeyboardInput = false;
            m_TypeCombo.UACChangeEvent += M_TypeCombo_UACChangeEvent;
            m_ModeCombo.SelectionChangedEvent += M_ModeCombo_SelectionChangedEvent;
            // The tag is the value that counts. ApplyChangedUISettings only acts when
            // SelectedItemTag is a TxRxMode, so a new entry added without a TxRxMode tag would be
            // ignored on apply.
            m_ModeCombo.Add("Tx & Rx", TxRxMode.TxRx);
            m_ModeCombo.Add("Rx only", TxRxMode.RxOnly);
            m_ModeCombo.Add("Disabled", TxRxMode.Disabled);

            // Starts disabled, so the type shown comes from
            // UpdateTypeComboFromAvailableDeviceTypes when the device instance is ready, not from
            // user input here.
            m_TypeCombo.IsEnabled = false;

            //----------------------------------------------------
            m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.Proteus);
            SettingDayTimeColorsChanged();
            m_Name.AllowFilePathCharacters = false;

            // Latency cannot go below 0 ms; the upper bound is the designer's MaxValue of 65535.
            m_ImpliedResponderLatencyInMs.MinValue = 0.0;
            //----------------------------------------------------
        }
        #endregion //Constructor

        #region "Data Management"
        /// <summary>
        /// Brings the implied responder checkbox into line with the device. A log entry is written
        /// when the box and the device's ImpliedResponderMode disagree, before the box is
        /// overwritten. Once the box ends up checked it is disabled, so the user cannot clear it
        /// from this panel. Null properties leave the UI untouched.
        /// </summary>
        private void UpdateUIForImpliedResponderMode(TransceiverProperties transceiverProperties)
        {
            if (transceiverProperties != null)
            {
                if (m_ImpliedResponderCheckBox.Checked != transceiverProperties.ImpliedResponderMode)
                {
                    IReferenceFrame iReferenceFrame = PropertyContainer.LookupReferenceFrame();
                    m_UserTransactionLog.LogUserTransaction("Change Transceiver Device " + iReferenceFrame.GetName(), "ImpliedResponderMode", m_ImpliedResponderCheckBox.Checked.ToString());
                }

                // The box follows CanDoImpliedResponder, the capability, rather than the mode
                // compared above. If the value changes, setting Checked raises CheckedChanged,
                // which runs UpdateImpliedResponderCombo with a fresh properties copy before the
                // explicit call below runs it again.
                m_ImpliedResponderCheckBox.Checked = transceiverProperties.CanDoImpliedResponder;
                if (m_ImpliedResponderCheckBox.Checked)
                {
                    m_ImpliedResponderCheckBox.Enabled = false;
                }
                UpdateImpliedResponderCombo(transceiverProperties);
            }
        }

        /// <summary>
        /// Rebuilds the channel list and the power, gain and latency rows from the given
        /// properties. When the device cannot do implied responder, every related control is hidden
        /// and disabled, and the channel list keeps whatever it last held.
        /// </summary>
        private void UpdateImpliedResponderCombo(TransceiverProperties transceiverProperties)
        {
            if (transceiverProperties != null)
            {        
                ShowHideImpliedResponderSettings(transceiverProperties.CanDoImpliedResponder);

                if (transceiverProperties.CanDoImpliedResponder)
                {
                    // Cleared first because this method can run twice for one change, once from
                    // CheckedChanged and once directly. Without the clear, the channel lists would
                    // be appended twice.
                    m_ImpliedResponderChannelCombo.Clear();

                    if (transceiverProperties.CanDoImpliedResponder)
                    {
                        // The first channel list is always offered. The second is appended only
                        // for Is6GTransceiver, so its channels cannot be selected on other units.
                        m_ImpliedResponderChannelCombo.AddRange(TransceiverProperties.ImpliedResponderChannelListWB1);

                        if (transceiverProperties.Is6GTransceiver)
                        {
                            m_ImpliedResponderChannelCombo.AddRange(TransceiverProperties.ImpliedResponderChannelListWB2);
                        }

                        m_ImpliedResponderChannelCombo.IsEnabled = true;
                        m_ImpliedResponderChannelCombo.IsVisible = true;
                        m_ImpliedResponderCheckBox.Visible = true;

                        if (transceiverProperties.ImpliedResponderChannel != null)
                        {
                            int findString = int.MinValue;
                            // A channel of eChannel.None maps straight to index 0, the first
                            // entry, without a text lookup.
                            if (transceiverProperties.ImpliedResponderChannel.ChannelEnum == ChannelEnumerate.None)
                            {
                                findString = 0;
                            }
                            else
                            {
                                // Otherwise the channel's ToString must exactly match an entry.
                                // When it does not, FindStringExact returns -1 and the selection
                                // is left unchanged.
                                findString = m_ImpliedResponderChannelCombo.FindStringExact(transceiverProperties.ImpliedResponderChannel.ToString());
                            }

                            if (findString > -1)
                            {
                                m_ImpliedResponderChannelCombo.SelectedIndex = findString;
                            }
                        }
                        else
                        {
                            // A null channel also falls back to the first entry.
                            m_ImpliedResponderChannelCombo.SelectedIndex = 0;
                        }

                        // Only reached for capable devices, so the power, gain and latency lists
                        // are filled here only when CanDoImpliedResponder is true.
                        PopulateImpliedResponderControls(transceiverProperties);
                    }
                    else
                    {
                        m_ImpliedResponderCheckBox.Visible = false;
                        m_ImpliedResponderChannelCombo.Add("N/A");
                        m_ImpliedResponderChannelCombo.SelectedIndex = 0;
                        m_ImpliedResponderChannelCombo.IsEnabled = false;
                        m_ImpliedResponderChannelCombo.IsVisible = false;
                    }
                }
                else
                {
                    m_ImpliedResponderCheckBox.Enabled = false;
                    m_ImpliedResponderCheckBox.Visible = false;
                    m_ImpliedResponderChannelCombo.IsEnabled = false;
                    m_ImpliedResponderChannelCombo.IsVisible = false;
                }                 
            }
        }

        /// <summary>
        /// Refills the ranging power and gain lists for the transceiver's generation, then selects
        /// the device's current values. The three values are read before the lists are rebuilt, so
        /// the selection uses the device's figures rather than whatever the cleared combos held.
        /// </summary>
        private void PopulateImpliedResponderControls(TransceiverProperties transceiverProperties)
        {
            m_RangingPowerCombo.Clear();
            m_GainCombo.Clear();

            Range_Power myImpliedResponderRangingPower = transceiverProperties.ImpliedResponderRangingPower;
            int         myImpliedResponderGain         = transceiverProperties.ImpliedResponderGain;
            double      myImpliedResponderLatency      = transceiverProperties.ImpliedResponderLatency;

            if (transceiverProperties != null && transceiverProperties.Is6GTransceiver)
            {
                // For Is6GTransceiver every Range_Power description except "Unknown" is offered;
                // other units also lose "Ultra Low".
                m_RangingPowerCombo.AddRange(EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Range_Power), "Unknown"));
                // "Auto" is index 0, so it becomes the fallback when the device gain is not one of
                // 0 to 70 in steps of 10. Its text does not parse as an int, so
                // ApplyChangedUISettings stores -1 for it.
                m_GainCombo.Add("Auto");

                List<int> gains = new List<int>()
                {
                    0,
                    10,
                    20,
                    30,
                    40,
                    50,
                    60,
                    70
                };

                foreach (int gain in gains)
                {
                    m_GainCombo.Add(gain.ToString());
                }
            }
            else
            {
                List<string> rangingPower5GList = new List<string>() { "Unknown", "Ultra Low" };
                m_RangingPowerCombo.AddRange(EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(Range_Power), rangingPower5GList));

                // Other units list the Get5GReceiveAttenuations values as text. There is no "Auto"
                // entry, so the fallback here is the first attenuation value.
                foreach (var gain in TransceiverProperties.Get5GReceiveAttenuations())
                {
                    string comboValue = gain.ToString();
                    m_GainCombo.Add(comboValue);
                }
            }

            //Populate the value at this index.
            m_RangingPowerCombo.SelectedItem = m_RangingPowerCombo.Items.Contains(EnumSupport.GetDescriptionAttributeFromEnumValue(myImpliedResponderRangingPower)) ? EnumSupport.GetDescriptionAttributeFromEnumValue(myImpliedResponderRangingPower) : m_RangingPowerCombo.Items[0];
            // Matching is by string, and power and gain both fall back to Items[0] when the device
            // value is not listed. For example, a gain of 35 on a 6G unit is not in the list, so
            // the combo shows "Auto".
            m_GainCombo.SelectedItem = m_GainCombo.Items.Contains(myImpliedResponderGain.ToString()) ? myImpliedResponderGain.ToString() : m_GainCombo.Items[0];
            m_ImpliedResponderLatencyInMs.Value = myImpliedResponderLatency;
        }

        #endregion //Data Management

        #region Methods
        //----------------------------------------------------
        // Method: UpdateUIAfterReferenceFrameChanged
        //----------------------------------------------------
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            // Refreshes only the fields flagged in args.ModifiedField. It is a bit set tested with
            // &, so one event can update the name, the offset and tracking together.
            IReferenceFrame iReferenceFrame = PropertyContainer.LookupReferenceFrame();
            if (iReferenceFrame == null || args == null)
            {
                return;
            }

            if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
            {
                UpdateName(m_Name, iReferenceFrame);
            }

            if ((args.ModifiedField & ReferenceFramePropertyField.DistanceFromParent) != 0)
            {
                IPositionXYZ distanceFromParent = iReferenceFrame.GetDistanceFromParent();
                m_DistanceFromCRPBox.X = distanceFromParent.X;
                m_DistanceFromCRPBox.Y = distanceFromParent.Y;
                // The box's Z is the negative of the frame's Z, so a frame Z of -1.5 shows as 1.5
                // under the "Down" label. ApplyChangedUISettings negates it again when writing
                // back.
                m_DistanceFromCRPBox.Z = -distanceFromParent.Z;
            }

            if ((args.ModifiedField & ReferenceFramePropertyField.Cloak) != 0)
            {
                // Cloak is the inverse of "Use in Tracking": a cloaked frame shows the box
                // unchecked.
                m_UseInTrackingCheckBox.Checked = !iReferenceFrame.GetCloak();
            }
        }

        //----------------------------------------------------
        // Method: UpdateUIAfterDevicePropertyChanged
        //----------------------------------------------------
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs  args)
        {
            IDevice device = PropertyContainer.LookupDevice();
            ITransceiver iTransceiver = device as ITransceiver;
            // Gives up unless the panel's device is an ITransceiver.
            if (device == null || iTransceiver == null || args == null)
            {
                return;
            }

            DeviceProperties properties = args.UpdatedDeviceProperties;

            //----------------------------------------------------
            // if Name has changed then update the Name text box.
            //----------------------------------------------------
            if (properties != null)
            {
                // Events for other devices reach this handler too; the name is refreshed only for
                // this device's UID.
                if (device.UID == properties.DeviceUID)
                {
                    // An update that carries only AcousticLinkStatus returns here. It therefore
                    // skips the comms, implied responder, mode and version refresh below, so link
                    // status traffic does not rewrite the panel.
                    if (properties.AreOnlyThesePropertiesModified(BeaconPropertyModified.AcousticLinkStatus))
                    {
                        return;
                    }

                    IReferenceFrame iReferenceFrame = PropertyContainer.LookupReferenceFrame();

                    if (properties.ArePropertiesModified(DevicePropertyModified.DeviceName))
                    {
                        UpdateName(m_Name, iReferenceFrame);
                    }
                }
            }
            // Comms controls are repopulated only while the port combo holds no user edit, so an
            // unapplied port change is not overwritten. The primary port's type decides which of
            // the two group boxes is shown; both sit at the same location.
            if (!m_PortCombo.UserModified)
            {
                if (m_DeviceProvider.GetDataPortSettings(device.UID, PortAllocation.Primary) is UDPPort)
                {
                    standardGroupBoxSerial.Visible = false;
                    standardGroupBoxUDP.Visible = true;
                    PopulatePrimaryEthernetSettings(device, m_IPAddress, m_TXPort, m_RXPort, m_IPAddress2, null);
                }
                else
                {
                    standardGroupBoxSerial.Visible = true;
                    standardGroupBoxUDP.Visible = false;
                    PopulatePrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
                }
            }        
            // Runs even when the event carried no properties: the as cast then yields null and
            // this block is skipped.
            TransceiverProperties myTransceiverProperty = args.UpdatedDeviceProperties as TransceiverProperties;
            if (myTransceiverProperty != null && device.UID == myTransceiverProperty.DeviceUID )
            {
                if (myTransceiverProperty.ArePropertiesModified(TransceiverPropertyModified.UserRequestsLBLMode))
                {
                    m_LBLModeCheckBox.Checked = myTransceiverProperty.UserRequestsLBLMode;
                }
                if (myTransceiverProperty.ArePropertiesModified(TransceiverPropertyModified.ImpliedResponder))
                {
                    // Reads a fresh copy from the device rather than the event's properties, and
                    // sets the box from the capability, not the mode.
                    TransceiverProperties transceiverProperties = device.GetPropertiesCopy() as TransceiverProperties;
                    if (transceiverProperties != null)
                    {
                        m_ImpliedResponderCheckBox.Checked = transceiverProperties.CanDoImpliedResponder;
                    }
                }

                // Power, gain and latency are refreshed on every update for this device. Unlike
                // PopulateImpliedResponderControls, there is no fallback to the first item here.
                m_RangingPowerCombo.SelectedItem = EnumSupport.GetDescriptionAttributeFromEnumValue(myTransceiverProperty.ImpliedResponderRangingPower);
                m_GainCombo.SelectedItem = myTransceiverProperty.ImpliedResponderGain.ToString();
                m_ImpliedResponderLatencyInMs.Value = myTransceiverProperty.ImpliedResponderLatency;

                if (myTransceiverProperty.ArePropertiesModified(TransceiverPropertyModified.TxRxMode))
                {
                    // A disabled transceiver cannot take part in tracking, so its checkbox is
                    // greyed out while the mode is Disabled.
                    if (myTransceiverProperty.TxRxMode == TxRxMode.Disabled)
                    {
                        m_UseInTrackingCheckBox.Enabled = false;
                    }
                    else
                    {
                        m_UseInTrackingCheckBox.Enabled = true;
                    }
                    m_ModeCombo.SelectedItemTag = myTransceiverProperty.TxRxMode;

                }
              
            }
            // Runs for every update that passed the first checks, including ones without
            // transceiver properties, so firmware, bootloader and picture follow the device.
            SetTransceiverSerialNumberAndThumbnailImage(iTransceiver);
        }

        //----------------------------------------------------
        // Method: UpdateUIAfterDeviceInstanceReady
        //----------------------------------------------------
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            // First full population once the device instance exists. The type combo is filled
            // before the version and picture step, which reads the combo's SelectedItem.
            IDevice device = PropertyContainer.LookupDevice();
            ITransceiver iTransceiver = device as ITransceiver;
            if (device == null || iTransceiver == null || args == null)
            {
                return;
            }

            UpdateTypeComboFromAvailableDeviceTypes(m_TypeCombo, device);
            SetTransceiverSerialNumberAndThumbnailImage(iTransceiver);

            // With no properties in the event, serial settings are still filled so the port list
            // exists for the default selection below.
            if (args.DeviceProperties == null)
            {
                PopulatePrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox,false);
            }

            TransceiverProperties transceiverProperties = args.DeviceProperties as TransceiverProperties;
            if (transceiverProperties != null)
            {
                // UpdateUIForImpliedResponderMode already fills power and gain for capable
                // devices. This second call also fills them for devices that cannot, where those
                // rows stay hidden.
                UpdateUIForImpliedResponderMode(transceiverProperties);
                PopulateImpliedResponderControls(transceiverProperties);
            }

            // With no port selected, the first entry starting with the given text is tried;
            // FindString returns -1 when none matches, which leaves the combo unselected. Flagging
            // a match as UserModified stops UpdateUIAfterDevicePropertyChanged from repopulating
            // the comms controls over it.
            if (m_PortCombo.SelectedIndex < 0)
            {
                m_PortCombo.SelectedIndex = m_PortCombo.FindString("Lodestar");
                if (m_PortCombo.SelectedIndex >= 0)
                {
                    m_PortCombo.UserModified = true;
                }
            }

            if (transceiverProperties != null)
            {
                m_ImpliedResponderCheckBox.Checked = transceiverProperties.CanDoImpliedResponder;
                if (transceiverProperties.TxRxMode == TxRxMode.Disabled)
                {
                    m_UseInTrackingCheckBox.Enabled = false;
                }
                else
                {
                    m_UseInTrackingCheckBox.Enabled = true;
                }
                // Set last so the tracking checkbox's enabled state, set just above, matches the
                // mode shown.
                m_ModeCombo.SelectedItemTag = transceiverProperties.TxRxMode;
            }
        }

         //----------------------------------------------------
        // Method: ApplyChangedUISettings
        //----------------------------------------------------
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // Returns false, having applied nothing, if the frame or transceiver is missing or the
            // device is in a blocking transaction. Otherwise it applies name, comms, type, offset,
            // transceiver properties and tracking in that order and returns true.
            IDevice device = PropertyContainer.LookupDevice();
            IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();
            ITransceiver transceiver = device as ITransceiver;
            if (referenceFrame == null || device == null || transceiver == null)
            {
                return false;
            }
            
            // Checked before any change, so nothing is applied while the device is busy; the user
            // sees a message instead.
            if (device.InBlockingTransaction())
            {
                PropertyContainer.ShowUserInteractionPreventedMessage();
                return false;
            }

            // Keys the frame-level log entries. The UDP port entries below use the fixed text
            // "Change Transceiver" instead.
            string description = "Change Transceiver Device " + referenceFrame.GetName();

            ApplyName(m_Name, referenceFrame);

            //----------------------------------------------------
            // Port settings
            //----------------------------------------------------
            if (m_DeviceProvider.GetDataPortSettings(device.UID, PortAllocation.Primary) is UDPPort)
            {
                // Cast from double; with DecimalPlaces 0 and a range of 0 to 65535, the value fits
                // an int.
                int nTXPort = (int)m_TXPort.Value;
                if (m_TXPort.UserModified)
                {
                    m_UserTransactionLog.LogUserTransaction("Change Transceiver", "UDP Transmit port", nTXPort.ToString());
                }

                int nRXPort = (int)m_RXPort.Value;
                if (m_RXPort.UserModified)
                {
                    m_UserTransactionLog.LogUserTransaction("Change Transceiver", "UDP receive port", nRXPort.ToString());
                }

                // The channel string is rebuilt and assigned from both IP boxes and both ports on
                // every apply, edited or not. The first address transmits and receives on the Tx
                // port, and the second receives on the Rx port. With the designer defaults that is
                // Tx 50000 and Rx 50001.
                string myDataChannel = EthernetHelpers.FormatUDPSettings(UDPTransferMode.TransmitAndReceive,
                                                                         m_IPAddress.IPAddress.ToString(),
                                                                         nTXPort,
                                                                         UDPTransferMode.Receive,                                                                   
                                                                         m_IPAddress2.IPAddress.ToString(),
                                                                         nRXPort,
                                                                         "");
                
                    m_DeviceProvider.AssignDataChannel(device.UID, myDataChannel, PortAllocation.Primary);
            }
            else
            {
                ApplyPrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
            ApplyDeviceType(m_TypeCombo, device, referenceFrame);
               
            //-------------------------------------------------------
            if (m_DistanceFromCRPBox.UserModified)
            {
                // Z is negated back to the frame's sign, matching
                // UpdateUIAfterReferenceFrameChanged; 2.00 entered under "Down" stores -2.0. The
                // log records the box values, not the stored sign.
                referenceFrame.SetDistanceFromParent(m_DistanceFromCRPBox.X, m_DistanceFromCRPBox.Y, -m_DistanceFromCRPBox.Z);
                string ReportText = "X=" + m_DistanceFromCRPBox.X.ToString() + " Y=" + m_DistanceFromCRPBox.Y.ToString() + " Z=" + m_DistanceFromCRPBox.Z.ToString();
                m_UserTransactionLog.LogUserTransaction(description, "OffsetToCRP", ReportText);
            }
            //-------------------------------------------------------
            TransceiverProperties transceiverProperties = device.GetDefaultProperties<TransceiverProperties>();
            // All edits below go into this one object, and it reaches the device only through the
            // single queue call at the end of the block.
            if (transceiverProperties != null)
            {
                bool bTransceiverPropertiesChanged = false;

                if (m_LBLModeCheckBox.UserModified && transceiverProperties != null)
                {
                    transceiverProperties.UserRequestsLBLMode = m_LBLModeCheckBox.Checked;
                    m_UserTransactionLog.LogUserTransaction(description, "LBLMode", m_LBLModeCheckBox.Checked.ToString());
                    bTransceiverPropertiesChanged = true;
                }

                if (transceiverProperties != null)
                {
                    // Fields are copied only when the device's current settings report the
                    // capability. A null settings object counts as not capable, through ?. and ??.
                    if (transceiver.GetCurrentSettings()?.CanDoImpliedResponder ?? false)
                    {
                        transceiverProperties.ImpliedResponderMode = m_ImpliedResponderCheckBox.Checked;
                        if (m_ImpliedResponderChannelCombo.SelectedItem != null)
                        {
                            // The entry is cast with as, so an entry that is not an IChannel
                            // stores null.
                            transceiverProperties.ImpliedResponderChannel = m_ImpliedResponderChannelCombo.SelectedItem as IChannel;
                        }
                        // Maps the power text back to Range_Power through its description
                        // attribute, the reverse of the lookup used when the combo was filled.
                        transceiverProperties.ImpliedResponderRangingPower = (Range_Power)EnumSupport.GetEnumFromDescriptionAttribute(typeof(Range_Power), m_RangingPowerCombo.SelectedItem.ToString());
                        // "Auto" or any other non-numeric text becomes -1; "30" stores 30.
                        transceiverProperties.ImpliedResponderGain = int.TryParse(m_GainCombo.SelectedItem.ToString(), out int gain) ? gain : -1;
                        transceiverProperties.ImpliedResponderLatency = m_ImpliedResponderLatencyInMs.Value;
                    }

                    // Runs whenever properties exist, so the mode is logged and the properties are
                    // queued on every apply that gets this far, edited or not.
                    m_UserTransactionLog.LogUserTransaction(description, "ImpliedResponderMode", m_ImpliedResponderCheckBox.Checked.ToString());
                    bTransceiverPropertiesChanged = true;
                }


                // Disabling needs a Yes in the confirmation dialog. It then cloaks the frame,
                // greys "Use in Tracking" and sets the mode. A No restores the combo to the
                // device's current mode and changes nothing.
                if (m_ModeCombo.UserModified && transceiverProperties != null)
                {
                    object selectedItemTag = m_ModeCombo.SelectedItemTag;
                    TxRxMode currentMode = transceiverProperties.TxRxMode;
                    if (selectedItemTag is TxRxMode)
                    {
                        if (selectedItemTag.Equals(TxRxMode.Disabled))
                        {
                            if (MessageForm.ShowDialog("      Are you sure you want to\n      disable the transceiver?    ", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, default(System.Drawing.Point), System.Drawing.Size.Empty) == DialogResult.Yes)
                            {
                                referenceFrame.SetCloak(true);
                                m_UseInTrackingCheckBox.Enabled = false;
                                transceiverProperties.TxRxMode = (TxRxMode)selectedItemTag;                                
                                m_UserTransactionLog.LogUserTransaction(description, "TxRx Mode", m_ModeCombo.SelectedItem.ToString());
                                bTransceiverPropertiesChanged = true;
                            }
                            else
                            {
                                if (transceiverProperties != null)
                                {
                                    m_ModeCombo.SelectedItemTag = transceiverProperties.TxRxMode;
                                }
                                m_UseInTrackingCheckBox.Enabled = true;
                            }
                        }
                        else
                        {
                            transceiverProperties.TxRxMode = (TxRxMode)selectedItemTag;                          
                            m_UserTransactionLog.LogUserTransaction(description, "TxRx Mode", m_ModeCombo.SelectedItem.ToString());
                            bTransceiverPropertiesChanged = true;

                            // currentMode was captured before the assignment, so leaving Disabled
                            // for any other mode uncloaks the frame. A switch between the two
                            // enabled modes leaves the cloak as it is.
                            if (transceiverProperties != null && currentMode == TxRxMode.Disabled)
                            {
                                referenceFrame.SetCloak(false);
                                m_UseInTrackingCheckBox.Enabled = true;
                            }
                        }
                    }
                }

                if (bTransceiverPropertiesChanged)
                {
                    // One queue call per apply, carrying every property change made above.
                    PropertyBase.AddDevicePropertiesToApplyQueue(new List<DeviceProperties>() { transceiverProperties });
                }
            }
            //-------------------------------------------------------
            if (m_UseInTrackingCheckBox.UserModified)
            {
                // Runs after the mode step, so an explicit tracking edit overrides the cloak set
                // by a mode change in the same apply.
                referenceFrame.SetCloak(!m_UseInTrackingCheckBox.Checked);
                m_UserTransactionLog.LogUserTransaction(description, "UseInTracking", m_UseInTrackingCheckBox.Checked.ToString());
            }

            return true;
        }
        #endregion


        #region "Event Handlers"
        private void M_TypeCombo_UACChangeEvent(object sender, UACChangeEventArgs2 args)
        {
            // A type name containing "GDT" (case-insensitive, via ToUpper) makes the serial box
            // editable. It gets a placeholder and is flagged as a user edit, and the change event
            // is fired by hand so listeners see it as a user value change. Any other type resets
            // the box to read-only "Unknown".
            if (m_TypeCombo.SelectedIndex >= 0)
            {
                if (m_TypeCombo.SelectedItem.ToString().ToUpper().Contains("GDT"))
                {
                    m_DeviceTextBox.Text = "«Required»";
                    m_DeviceTextBox.UserModified = true;
                    m_DeviceTextBox.FireUACChangeEvent(new UnitAwareControlChangeEventArgs(ChangeType.UserValueChanged));

                    m_DeviceTextBox.ReadOnly = false;
                    m_DeviceTextBox.ForeColor = ApplicationColours.Scheme.NormalTextForeColor;
                    m_DeviceTextBox.BackColor = ApplicationColours.Scheme.NormalTextBackColor;
                }
                else
                {
                    m_DeviceTextBox.Text = "Unknown";
                    m_DeviceTextBox.ReadOnly = true;
                    m_DeviceTextBox.ForeColor = ApplicationColours.Scheme.ReadOnlyTextForeColor;
                    m_DeviceTextBox.BackColor = ApplicationColours.Scheme.ReadOnlyTextBackColor;
                }
            }
        }

        private void SetTransceiverSerialNumberAndThumbnailImage(ITransceiver iTransceiver)
        {
            // Shows serial number, firmware and bootloader, then picks the picture from the type
            // combo text. The bootloader label and box are visible only for Is6GTransceiver.
            if (iTransceiver != null)
            {
                //--------------------------------------------
                TransceiverProperties transceiverProperties = PropertyContainer.LookupDevice().GetPropertiesCopy() as TransceiverProperties;
                if (transceiverProperties != null)
                {
                    m_BootloaderTextBox.Visible = transceiverProperties.Is6GTransceiver;
                    standardLabel4.Visible = transceiverProperties.Is6GTransceiver;

                    // Serial text order: DeviceSerialNumber when present. Otherwise non-6G units
                    // show TransceiverID if it is set and keep the old text if not, and 6G units
                    // show "Unknown".
                    if (!string.IsNullOrEmpty(transceiverProperties.DeviceSerialNumber))
                    {
                        m_DeviceTextBox.Text = transceiverProperties.DeviceSerialNumber;
                    }
                    else if(!transceiverProperties.Is6GTransceiver)
                    {
                        if (!string.IsNullOrEmpty(transceiverProperties.TransceiverID))
                        { 
                            m_DeviceTextBox.Text = transceiverProperties.TransceiverID;
                        }
                    }
                    else
                    {
                        m_DeviceTextBox.Text = "Unknown";
                    }
                }

                m_FirmwareTextBox.Text = iTransceiver.FirmwareVersion;
                m_BootloaderTextBox.Text = iTransceiver.BootloaderVersion;

                if (transceiverProperties != null)
                {
                    string transceiverModel = m_TypeCombo.SelectedItem.ToString();
                    transceiverModel = transceiverModel.ToUpper();

                    // The first substring that matches wins, so a name containing both "HPT" and
                    // "AUTO" gets the HPT picture.
                    if (transceiverModel.Contains("HPT"))
                    {
                        // In this branch, 7 or 10 elements pick one picture and any other count,
                        // including 0, picks the other.
                        switch (transceiverProperties.NumberofElements)
                        {
                            case 7:
                            case 10:
                                m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.HPT7kOr10k);
                                break;
                            default:
                                m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.HPT5k);
                                break;
                        }
                        return;
                    }
                    else if (transceiverModel.Contains("ROVNAV5"))
                    {
                        m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.RovNavOld);
                        return;
                    }
                    else if (transceiverModel.Contains("ROVNAV6"))
                    {
                        m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.ROVNAV6); 
                        return;
                    }
                    else if (transceiverModel.Contains("GDT"))
                    {
                        int nSerial;
                        // The picture follows the numeric TransceiverID. A non-numeric ID sets no
                        // picture, because no later branch of the chain runs, so the previous
                        // image stays.
                        if (int.TryParse(iTransceiver.GetCurrentSettings().TransceiverID, out nSerial))
                        {
                            SetGDTThumbnailImage(nSerial);
                            return;
                        }
                    }
                    else if (transceiverModel.Contains("AUTO"))
                    {
                        m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.Proteus);
                        return;
                    }
                    else
                    {
                        // Fallback for any type name that matched none of the above.
                        m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.DeNovo);
                    }
                }
            }
        }

        //------------------------------------------------------------
        private void SetGDTThumbnailImage(int nDeviceNumber)
        {
            // Picks the picture by band of a thousand, with both bounds inclusive. For example,
            // 2500 and 4500 give the same picture, and so does the whole span 6000–7999. Numbers
            // in 3000–3999, 9000–27999 or outside all bands clear the picture.
            if (nDeviceNumber >= 1000 && nDeviceNumber <= 1999)
            {
                m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.NewNavGDT);
            }
            else if (nDeviceNumber >= 2000 && nDeviceNumber <= 2999)
            {
                m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.GDTNew);
            }
            else if (nDeviceNumber >= 4000 && nDeviceNumber <= 4999)
            {
                m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.GDTNew);
            }
            else if (nDeviceNumber >= 5000 && nDeviceNumber <= 5999)
            {
                m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.GDT6000New);
            }
            else if (nDeviceNumber >= 6000 && nDeviceNumber <= 6999)
            {
                m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.SMS7000Class);
            }
            else if (nDeviceNumber >= 7000 && nDeviceNumber <= 7999)
            {
                m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.SMS7000Class);
            }
            else if (nDeviceNumber >= 8000 && nDeviceNumber <= 8999)
            {
                m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.GDT8000New);
            }
            else if (nDeviceNumber >= 28000 && nDeviceNumber <= 28999)
            {
                m_PictureBox.Image = ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.RovNavOld);
            }
            else
            {
                m_PictureBox.Image = null;
            }
            // Zoom keeps the image's aspect ratio inside the box, and Refresh redraws it straight
            // away.
            m_PictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            m_PictureBox.Refresh();
        }

        //-------------------------------------------------------------
        private void M_ModeCombo_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Gives immediate feedback before apply: picking Disabled greys the tracking checkbox.
            // A tag that is not a TxRxMode changes nothing.
            object objTag = m_ModeCombo.SelectedItemTag;
            if (objTag is TxRxMode)
            {
                if (objTag.Equals(TxRxMode.Disabled))
                {
                    m_UseInTrackingCheckBox.Enabled = false;
                }
                else
                {
                    m_UseInTrackingCheckBox.Enabled = true;
                }
            }
          
        }

        //-------------------------------------------------------------
        private void m_cbImpliedResponder_CheckedChanged(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            // Rebuilds the implied responder section from a fresh properties copy each time the
            // box toggles, including toggles made by code.
            UpdateImpliedResponderCombo(device.GetPropertiesCopy() as TransceiverProperties);
        }

        //----------------------------------------------------
        private void m_UseInTrackingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Only checking the box is validated. The reference frame manager is asked whether
            // this device may be enabled, with the device UID cast to a ReferenceFrameUID. If it
            // may not, the box is unchecked again, which re-enters this handler with Checked false
            // and does nothing.
            if (m_UseInTrackingCheckBox.Checked)
            {
                if (PropertyContainer.LookupDevice() != null)
                {
                    if (!m_ReferenceFrameManager.IsItPermissableToEnableUSBLTransceiver((ReferenceFrameUID)PropertyContainer.LookupDevice().UID))
                    {
                        MessageForm.ShowDialog("USBL Transceiver can not be enabled on more than one vehicle.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, default(System.Drawing.Point), System.Drawing.Size.Empty);
                        m_UseInTrackingCheckBox.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides the power, gain and latency rows together; the callers handle the channel
        /// combo and the checkbox themselves.
        /// </summary>
        private void ShowHideImpliedResponderSettings( bool bShowControls )
        {
            m_RangingPowerLabel.Visible = bShowControls;
            m_RangingPowerCombo.IsVisible = bShowControls;

            m_GainLabel.Visible = bShowControls;
            m_GainCombo.IsVisible = bShowControls;
            
            m_TriggerLatencyLabel.Visible = bShowControls;
            m_ImpliedResponderLatencyInMs.Visible = bShowControls;
        }

        #endregion


    }//class TransceiverPropertyMain
}//namespace UIPropertyControls
