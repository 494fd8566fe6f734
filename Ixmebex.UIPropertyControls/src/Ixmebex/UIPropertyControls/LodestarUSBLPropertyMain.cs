/*
 * Keeps a settings panel in step with two devices that the property container finds by UID type: a
 * transceiver and an INS unit. Subscribe wires observation feeds that light the Optimised and
 * Inertial LEDs, and a transceiver property feed that drives the Tx/Rx combo; the base class's
 * update callbacks refill names, ports, versions and status LEDs. Every handler hops to the UI
 * thread before it touches a control. The configuration text box is shared state: whether its text
 * contains "INS" decides whether the inertial LED is lit and shown. ApplyChangedUISettings writes
 * back only controls the user changed, then pushes transceiver defaults to the property
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Markup;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.INS;
using Ixmebex.INS.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.UI;
using Ixmebex.UI.Helpers;
using Ixmebex.UID;
using Ixmebex.UIControls;

namespace Ixmebex.UIPropertyControls {
    /// <summary>
    /// This class is the main set of Lodestar USBL properties.
    /// </summary>
    public partial class LodestarUSBLPropertyMain : PropertyBase {
        #region Private members

        private TimeSpan m_AgeOfData = TimeSpan.FromSeconds(0);

        #endregion Private members

        #region Constructor, Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public LodestarUSBLPropertyMain() {
            // Must run first, because it creates m_ModeCombo and every other control the following
            // lines use.
            InitializeComponent();

            this.m_ModeCombo.SelectionChangedEvent += M_ModeCombo_SelectionChangedEvent;
            // Each entry's tag is the TxRxMode value, so later reads of SelectedItemTag get the
            // enum back and can test it with "is TxRxMode".
            this.m_ModeCombo.Add("Tx & Rx", TxRxMode.TxRx);
            this.m_ModeCombo.Add("Rx only", TxRxMode.RxOnly);
            this.m_ModeCombo.Add("Disabled", TxRxMode.Disabled);
            this.m_Name.AllowFilePathCharacters = false;
        }

        #endregion Constructor, Destructor

        #region Virtual functions

        /// <summary>
        /// See base class PropertyBase.
        /// </summary>
        public override void RedundancyActivePassiveUI_ChangedEvent(object sender, EventArgs e) { }

        /// <summary>
        /// See base class PropertyBase.
        /// </summary>
        public override void Subscribe() {
            // The "as" casts give null when the returned UID is not a DeviceUID, and LookupDevice
            // then decides what the lookups below return.
            DeviceUID tcvrUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            DeviceUID lodestarUID = GetUIDFromType(typeof(INSDeviceUID)) as DeviceUID;
            var tcvr = PropertyContainer.LookupDevice(tcvrUID);
            var lodestar = PropertyContainer.LookupDevice(lodestarUID);

            // Subscribe for future device observations...
            if (tcvr != null) {
                ((BaseUISubscriptionHub)m_UISubscriptionHub).SubscribeTo_DeviceObservations(tcvr, TransceiverObservationHandler, 0);

                if (tcvr != null && lodestar != null) {
                    ((BaseUISubscriptionHub)m_UISubscriptionHub).SubscribeTo_DevicePropertyChanged(tcvr, TransceiverDevicePropertyChangedHandler, 0, false);
                    // Works on a copy of the transceiver properties, so marking every field
                    // modified does not alter the live device state.
                    DeviceProperties props = tcvr.GetPropertiesCopy();
                    if (props != null) {
                        // Flags everything as modified so the handler's ArePropertiesModified
                        // tests pass on this first, synthetic call.
                        props.SetModifiedProperties(new[] { DevicePropertyModified.All });
                        DevicePropertyUpdateEventArgs args = new DevicePropertyUpdateEventArgs(tcvrUID, props);
                        // Called directly with a null sender to seed the panel once, before any
                        // real property-changed event arrives; the handler marshals to the UI
                        // thread itself if needed.
                        TransceiverDevicePropertyChangedHandler(null, new List<EventArgs>() { args });
                    }
                }
            }

            // The INS feed is subscribed independently of the transceiver, so inertial
            // observations still arrive when only the INS device is found.
            if (lodestar != null) {
                m_UISubscriptionHub.SubscribeTo_DeviceObservationsExtended(lodestar, LodestarObservationHandler, 0, DeviceSubscriptionTypes.MUSBL);
            }
        }

        /// <summary>
        /// See base class PropertyBase.
        /// </summary>
        public override void UnSubscribe() {
            // Mirrors Subscribe by resolving both devices again rather than keeping references
            // from subscription time.
            DeviceUID tcvrUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            DeviceUID lodestarUID = GetUIDFromType(typeof(INSDeviceUID)) as DeviceUID;
            var tcvr = PropertyContainer.LookupDevice(tcvrUID);
            var lodestar = PropertyContainer.LookupDevice(lodestarUID);

            if (lodestar != null) {
                m_UISubscriptionHub.UnSubscribeTo_DeviceObservationsExtended(lodestar, LodestarObservationHandler, DeviceSubscriptionTypes.MUSBL);
            }

            if (tcvr != null) {
                ((BaseUISubscriptionHub)m_UISubscriptionHub).UnSubscribeTo_DeviceObservations(tcvr, TransceiverObservationHandler);
            }

            // Uses the same both-devices condition as Subscribe, because the property-changed
            // subscription was only made when both were found.
            if (tcvr != null && lodestar != null) {
                ((BaseUISubscriptionHub)m_UISubscriptionHub).UnSubscribeTo_DevicePropertyChanged(tcvr, TransceiverDevicePropertyChangedHandler);
            }
        }

        /// <summary>
        /// Handler for TrackStarTransceiver properties changed event.
        /// </summary>
        public void TransceiverDevicePropertyChangedHandler(object sender, IList<EventArgs> eaList) {
            // BeginInvoke queues the same call on the UI thread and returns at once, so the
            // handler returns here and the work happens on the re-entered call.
            if (FormHelper.InvokeRequired(this)) {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.TransceiverDevicePropertyChangedHandler), new object[] { sender, eaList });
                return;
            }

            foreach (var ea in eaList) {
                // An entry that is not a DevicePropertyUpdateEventArgs leaves args null; the
                // exception that follows is caught below, logged, and the loop goes on to the next
                // entry.
                DevicePropertyUpdateEventArgs args = ea as DevicePropertyUpdateEventArgs;
                try {
                    if (PropertyContainer.LookupDevice(args.UpdatedDeviceUID) is ITransceiver) {
                        if (args.UpdatedDeviceProperties is TransceiverProperties tp
                            && tp.ArePropertiesModified(TransceiverPropertyModified.TxRxMode)) {
                            // A disabled transceiver cannot be chosen for tracking, so the
                            // checkbox is greyed out; any other mode re-enables it.
                            if (tp.TxRxMode == TxRxMode.Disabled) {
                                m_UseInTrackingCheckBox.Enabled = false;
                            } else {
                                m_UseInTrackingCheckBox.Enabled = true;
                            }

                            m_ModeCombo.SelectedItemTag = tp.TxRxMode;
                        }
                    }
                } catch (Exception ex) {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        /// <summary>
        /// See base PropertyBase class for description
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args) {
            DeviceUID tcvrUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            DeviceUID lodestarUID = GetUIDFromType(typeof(INSDeviceUID)) as DeviceUID;
            // Direct casts: a null lookup stays null and is handled below, but a device of another
            // type throws here.
            ITransceiver transceiver = (ITransceiver)PropertyContainer.LookupDevice(tcvrUID);
            IINS lodestar = (IINS)PropertyContainer.LookupDevice(lodestarUID);

            if (transceiver != null && lodestar != null) {
                m_Name.Text = ((IDevice)transceiver).Name;

                // The INS unit gets only a port list, while the transceiver also gets baud rate
                // and data-parity-stop lists filled from its primary port.
                PopulatePrimaryPortComboBoxAndSetSelection(lodestar as IDevice, this.m_LodestarPortCombo, true);
                PopulatePrimaryPortComboBoxAndSetSelection(transceiver as IDevice, this.m_TcvrPortCombo, true);
                PopulatePrimaryBaudRateComboBoxAndSetSelection(transceiver as IDevice, this.m_BaudRateComboBox);
                PopulatePrimaryDataParityStopComboBoxAndSetSelection(transceiver as IDevice, this.m_DataParityStopComboBox);
                // The configuration text set here is overwritten by SetOperationalModes further
                // down when both property objects are found.
                m_sActualOperationalMode.Text = lodestar.LodestarConfiguration;
                m_sLodestarFirmware.Text = lodestar.LodestarFirmwareVersion;

                TransceiverProperties transceiverProperties = PropertyContainer.LookupDeviceProperties(tcvrUID) as TransceiverProperties;
                LodestarProperties lodestarProperties = PropertyContainer.LookupDeviceProperties(lodestarUID) as LodestarProperties;
                if (transceiverProperties != null && lodestarProperties != null) {
                    SetOperationalModes(transceiverProperties, lodestarProperties);
                    this.UpdateTransceiverUIProperties(transceiverProperties);
                }
            }

            // Looks up the reference frame again, outside the device check, so tracking state is
            // refreshed even when a device lookup failed.
            IReferenceFrame rfTransceiver = this.PropertyContainer.LookupReferenceFrame(this.GetUIDFromType(typeof(TransceiverDeviceUID)));

            // ModifiedField is a flag set; the checkbox is refreshed only when the cloaking bit is
            // among the changed fields. Use in tracking is the inverse of cloaked, e.g. GetCloak()
            // true leaves the box unchecked.
            if ((args.ModifiedField & ReferenceFramePropertyField.Cloak) != 0) {
                this.m_UseInTrackingCheckBox.Checked = !rfTransceiver.GetCloak();
            }
        }

        /// <summary>
        /// Replaces the configuration text with the INS Mode's string form. Because the observation
        /// and property handlers test this text for "INS", the value written here decides which
        /// LEDs show.
        /// </summary>
        private void SetOperationalModes(TransceiverProperties tp, LodestarProperties lp) {
            if (tp != null && lp != null) {
                m_sActualOperationalMode.Text = lp.Mode.ToString();
            }
        }

        /// <summary>
        /// Delegate function to handle device observations.
        /// Each will be in the Eventargs as a list.
        /// </summary>
        /// <param name="eaList">Event args as a List of DeviceObservationEventArgs</param>
        public void TransceiverObservationHandler(object sender, IList<EventArgs> eaList) {
            // Each observation in a batch sets the colour again, so the last one wins: a batch
            // ending in an IUSBLRangeObsExternalAttitude shows green, and one ending in any other
            // kind shows orange.
            try {
                if (FormHelper.InvokeRequired(this)) {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.TransceiverObservationHandler), new object[] { sender, eaList });
                } else {
                    foreach (var ea in eaList) {
                        if (ea is DeviceObservationEventArgs args) {
                            foreach (IDataItem obs in args.DeviceObservations) {
                                if (obs is IUSBLRangeObsExternalAttitude) {
                                    this.m_OptimisedLED.ActiveColour = Color.LimeGreen;
                                } else {
                                    this.m_OptimisedLED.ActiveColour = Color.Orange;
                                }

                                // This handler only ever turns the LED on; turning it off is left
                                // to UpdateStatusLED through UpdateLed.
                                this.m_OptimisedLED.On = true;
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Handles extended INS observations. Only IMUSBLObs items count; any other kind leaves the
        /// inertial LED as it was.
        /// </summary>
        public void LodestarObservationHandler(object sender, IList<EventArgs> eaList) {
            try {
                if (FormHelper.InvokeRequired(this)) {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(this.LodestarObservationHandler), new object[] { sender, eaList });
                } else {
                    foreach (var ea in eaList) {
                        if (ea is DeviceObservationEventArgs args) {
                            foreach (IDataItem obs in args.DeviceObservations) {
                                if (obs is IMUSBLObs) {
                                    IMUSBLObs mObs = obs as IMUSBLObs;
                                    // Contains is an ordinal, case-sensitive test, so "INS" must
                                    // appear in upper case in the configuration text for the LED
                                    // to light.
                                    if (this.m_sActualOperationalMode.Text.Contains("INS")) {
                                        // Green means the acoustic fix was not rejected, orange
                                        // means RejectAcoustic was set; in both cases the LED is
                                        // switched on.
                                        this.m_InertialLed.ActiveColour = !mObs.RejectAcoustic ? Color.LimeGreen : Color.Orange;
                                        this.m_InertialLed.On = true;
                                    } else {
                                        // Outside an INS configuration the LED is switched off on
                                        // every matching observation, so it cannot stay lit from
                                        // an earlier mode.
                                        this.m_InertialLed.On = false;
                                    }
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// See base PropertyBase class for description
        /// </summary>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args) {
            // Runs for property changes on either device: the INS part runs whenever the INS UID
            // resolves, and the transceiver part only when the event's UID is a
            // TransceiverDeviceUID.
            DeviceUID lodestarUID = GetUIDFromType(typeof(INSDeviceUID)) as DeviceUID;

            if (lodestarUID != null) {
                IINS lodestar = (IINS)PropertyContainer.LookupDevice(lodestarUID);
                if (lodestar != null) {
                    m_sActualOperationalMode.Text = lodestar.LodestarConfiguration;
                    m_sLodestarFirmware.Text = lodestar.LodestarFirmwareVersion;
                }

                // The inertial and aiding LEDs and their "Inertial Navigation" and "Aiding Data"
                // labels are hidden together unless the configuration text contains "INS".
                if (m_sActualOperationalMode.Text.Contains("INS")) {
                    m_InertialLed.Visible = true;
                    m_AidingDataLED.Visible = true;
                    standardLabel7.Visible = true;
                    standardLabel12.Visible = true;
                } else {
                    m_InertialLed.Visible = false;
                    m_AidingDataLED.Visible = false;
                    standardLabel7.Visible = false;
                    standardLabel12.Visible = false;
                }

                // Status LEDs are only updated from INS properties; a transceiver event gives null
                // here and skips them.
                LodestarProperties lodestarProps = args.UpdatedDeviceProperties as LodestarProperties;
                if (lodestarProps != null) {
                    this.UpdateStatusLED(lodestarProps);
                }
            }

            if (args.UpdatedDeviceUID is TransceiverDeviceUID) {
                var device = PropertyContainer.LookupDevice(args.UpdatedDeviceUID);
                // Reads a fresh copy from the device rather than the event's properties, so the
                // combo shows the device's full current state.
                TransceiverProperties transceiverProps = device.GetPropertiesCopy() as TransceiverProperties;
                PopulatePrimaryPortComboBoxAndSetSelection(device, this.m_TcvrPortCombo, true);
                PopulatePrimaryBaudRateComboBoxAndSetSelection(device, this.m_BaudRateComboBox);
                PopulatePrimaryDataParityStopComboBoxAndSetSelection(device, this.m_DataParityStopComboBox);

                if (transceiverProps != null) {
                    this.m_ModeCombo.SelectedItemTag = transceiverProps.TxRxMode;
                }
            }
        }

        /// <summary>
        /// Maps a telegram status to an LED: Invalid turns it off, Missing is red, Warning orange,
        /// Good green. Any other value leaves the LED untouched.
        /// </summary>
        private void UpdateLed(Led statusLEDToUpdate, TelegramStatus eTelegramStatus) {
            switch (eTelegramStatus) {
                case TelegramStatus.Error:
                    statusLEDToUpdate.On = false;
                    break;

                case TelegramStatus.NotReceived:
                    statusLEDToUpdate.ActiveColour = Color.Red;
                    statusLEDToUpdate.On = true;
                    break;

                case TelegramStatus.Warning:
                    statusLEDToUpdate.ActiveColour = Color.Orange;
                    statusLEDToUpdate.On = true;
                    break;

                case TelegramStatus.Good:
                    statusLEDToUpdate.ActiveColour = Color.LimeGreen;
                    statusLEDToUpdate.On = true;
                    break;
            }
        }

        /// <summary>
        /// Only properties flagged as modified in this update change their LED, so a partial update
        /// leaves the other LEDs as they are.
        /// </summary>
        private void UpdateStatusLED(LodestarProperties lsp) {
            if (lsp != null) {
                if (lsp.ArePropertiesModified(LodestarPropertyModified.TimeSynchronised)) {
                    UpdateLed(this.m_TimeSyncLED, lsp.TimeSynchronised);
                }

                if (lsp.ArePropertiesModified(LodestarPropertyModified.AHRSOk)) {
                    UpdateLed(this.m_AHRSOKLED, lsp.AHRSOK);
                }

                if (lsp.ArePropertiesModified(LodestarPropertyModified.ReceivingAidingData)) {
                    // The aiding LED is gated by the ReceivingAidingData flag but shows the
                    // AidingDataAcknowledged value.
                    UpdateLed(this.m_AidingDataLED, lsp.AidingDataAcknowledged);
                }

                if (lsp.ArePropertiesModified(LodestarPropertyModified.ReceivingMUSBL)) {
                    // Good is skipped here because the observation handlers own the green state of
                    // this LED and its orange state for rejected fixes; this path only shows
                    // Warning, Missing or Invalid.
                    if (lsp.MUSBLDataReceived != TelegramStatus.Good) {
                        UpdateLed(this.m_InertialLed, lsp.MUSBLDataReceived);
                    }
                }

                if (lsp.ArePropertiesModified(LodestarPropertyModified.AugmentedReplies)) {
                    // Same rule as above: AugmentedReplies only overrides the Optimised LED with a
                    // non-Good state, leaving green or orange to TransceiverObservationHandler.
                    if (lsp.AugmentedReplies != TelegramStatus.Good) {
                        UpdateLed(this.m_OptimisedLED, lsp.AugmentedReplies);
                    }
                }
            }
        }

        /// <summary>
        /// Transceiver UI properties
        /// </summary>
        /// <param name="transceiverProperties">Transceiver properties</param>
        private void UpdateTransceiverUIProperties(TransceiverProperties transceiverProperties) {
            // Sets the picture, firmware and device text from transceiver properties; a null
            // argument leaves all three as they were.
            if (transceiverProperties != null) {
                // Set picture box image
                if (transceiverProperties is IType4Properties) {
                    // For IType4Properties the image follows the element count: 7 or 10 elements
                    // select the dual image, any other count selects the single one.
                    switch (transceiverProperties.NumberofElements) {
                        case 7:
                        case 10:
                            this.m_PictureBox.Image = global::Ixmebex.UIControls.ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.Tcvr6GDual);
                            break;

                        default:
                            this.m_PictureBox.Image = global::Ixmebex.UIControls.ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.Transceiver6G);
                            break;
                    }
                } else {
                    int number;
                    // Other transceivers choose their image from a numeric TransceiverID; an ID
                    // that does not parse as an int keeps the current image.
                    if (int.TryParse(transceiverProperties.TransceiverID, out number)) {
                        this.SetGDTThumbnailImage(number);
                    }
                }

                // Firmware
                this.m_FirmwareTextBox.Text = transceiverProperties.FirmwareVersion;

                // Check for SN
                if (!string.IsNullOrEmpty(transceiverProperties.DeviceSerialNumber)) {
                    this.m_DeviceTextBox.Text = transceiverProperties.DeviceSerialNumber;
                } else // otherwise display appropriate type depending on tcvr type
                  {
                    // With no serial number, a non-6G transceiver shows its TransceiverID if it
                    // has one, otherwise the previous text stays; a 6G transceiver shows
                    // "Unknown".
                    if (!transceiverProperties.Is6GTransceiver) {
                        if (!string.IsNullOrEmpty(transceiverProperties.TransceiverID)) {
                            this.m_DeviceTextBox.Text = transceiverProperties.TransceiverID;
                        }
                    } else {
                        this.m_DeviceTextBox.Text = string.Format("Unknown");
                    }
                }
            }
        }

        /// <summary>
        /// Update picture box with transceiver image depending on device number
        /// </summary>
        /// <param name="nDeviceNumber"></param>
        private void SetGDTThumbnailImage(int nDeviceNumber) {
            // Gemini type
            if (nDeviceNumber >= 1000 && nDeviceNumber <= 1999) {
                // Gemini High Power
                this.m_PictureBox.Image = global::Ixmebex.UIControls.ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.TransceiverGeminiHighPower);
            } else if (nDeviceNumber >= 2000 && nDeviceNumber <= 2999) {
                // Gemini
                this.m_PictureBox.Image = global::Ixmebex.UIControls.ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.TransceiverGemini);
            } else if (nDeviceNumber >= 4000 && nDeviceNumber <= 4999) {
                // Gemini USBL head
                this.m_PictureBox.Image = global::Ixmebex.UIControls.ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.TransceiverGemini);
            }
            // Tcvr type
            else if (nDeviceNumber >= 5000 && nDeviceNumber <= 5999) {
                // Transceiver USBL head
                this.m_PictureBox.Image = global::Ixmebex.UIControls.ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.TransceiverUSBL);
            } else if (nDeviceNumber >= 6000 && nDeviceNumber <= 6999) {
                // Transceiver
                this.m_PictureBox.Image = global::Ixmebex.UIControls.ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.Transceiver);
            }
            // Trackstar
            else if (nDeviceNumber >= 7000 && nDeviceNumber <= 7999) {
                // TrackStar range
                this.m_PictureBox.Image = global::Ixmebex.UIControls.ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.Transceiver);
            } else if (nDeviceNumber >= 8000 && nDeviceNumber <= 8999) {
                // TrackStar USBL
                this.m_PictureBox.Image = global::Ixmebex.UIControls.ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.TransceiverTrackStarUSBL);
            }
            // Transponder
            else if (nDeviceNumber >= 28000 && nDeviceNumber <= 28999) {
                // Transponder (black circle)
                this.m_PictureBox.Image = global::Ixmebex.UIControls.ImageProvider.GetHardwareImage(ImageProvider.eHardwareType.TransparentBlackCircle);
            } else {
                // Bands are inclusive thousands, e.g. 5123 falls in 5000–5999 and gets the USBL
                // image. Numbers in the gaps, such as 3500 or 9000, clear the picture.
                this.m_PictureBox.Image = null;
            }

            // Zoom keeps the chosen image's aspect ratio inside the fixed picture box; Refresh
            // redraws it at once.
            this.m_PictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.m_PictureBox.Refresh();
        }

        /// <summary>
        /// See base PropertyBase class for description
        /// </summary>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args) { }

        /// <summary>
        /// Apply changed UI to device.
        /// </summary>
        /// <param name="bDontApplyToPhysicalDevice">true = don't apply UI settings to the physical device</param>
        /// <returns>true = settings were successfully applied</returns>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice) {
            // Writes the user's changes to the two devices and their reference frames. Nothing is
            // applied when either frame is missing, yet the method still returns true.
            DeviceUID tcvrUID = GetUIDFromType(typeof(TransceiverDeviceUID)) as DeviceUID;
            DeviceUID lodestarUID = GetUIDFromType(typeof(INSDeviceUID)) as DeviceUID;
            IReferenceFrame rfTransceiver = this.PropertyContainer.LookupReferenceFrame(tcvrUID);
            IReferenceFrame rfLodestar = this.PropertyContainer.LookupReferenceFrame(lodestarUID);
            // Direct casts, as in UpdateUIAfterReferenceFrameChanged: a null lookup stays null, a
            // device of another type throws.
            ITransceiver transceiver = (ITransceiver)PropertyContainer.LookupDevice(tcvrUID);
            IINS lodestar = (IINS)PropertyContainer.LookupDevice(lodestarUID);

            // Only the two reference frames are checked here, so the device calls below rely on
            // both devices having been found.
            if (rfTransceiver != null && rfLodestar != null) {
                // Name - do first
                this.ApplyName(this.m_Name, rfTransceiver);

                // Each device's primary port is applied from its own combo, the transceiver's and
                // the INS unit's separately.
                ApplyPortSettings(transceiver as IDevice, m_TcvrPortCombo, PortAllocation.Primary);
                ApplyPortSettings(lodestar as IDevice, m_LodestarPortCombo, PortAllocation.Primary);

                string deviceLogString = "Change LodestarUSBL Device " + rfTransceiver.GetName();
                // UserModified gates the write, so an untouched checkbox never changes the cloak.
                // Both frames are cloaked together, so the pair is always in or out of tracking as
                // a unit.
                if (this.m_UseInTrackingCheckBox.UserModified) {
                    rfTransceiver.SetCloak(!this.m_UseInTrackingCheckBox.Checked);
                    rfLodestar.SetCloak(!this.m_UseInTrackingCheckBox.Checked);
                    this.m_UserTransactionLog.LogUserTransaction(deviceLogString, "UseInTracking", this.m_UseInTrackingCheckBox.Checked.ToString());
                }

                // This lookup uses the same transceiver UID as rfTransceiver, so the block below
                // only acts when it resolves to a frame other than rfTransceiver.
                IReferenceFrame rfXpdr = this.PropertyContainer.LookupReferenceFrame(this.GetUIDFromType(typeof(TransceiverDeviceUID)));
                if (this.m_UseInTrackingCheckBox.UserModified && rfXpdr != rfTransceiver) {
                    rfXpdr.SetCloak(!this.m_UseInTrackingCheckBox.Checked);
                    this.m_UserTransactionLog.LogUserTransaction(deviceLogString, "UseInTracking", this.m_UseInTrackingCheckBox.Checked.ToString());
                }

                var tcvrDevice = this.PropertyContainer.LookupDevice(tcvrUID);
                var transceiverProperties = this.PropertyContainer.LookupDeviceProperties(tcvrUID) as TransceiverProperties;
                // Changes are written into the device's default properties object, and that object
                // is what is sent to the property controller below.
                var defaultTransceiver = tcvrDevice.GetDefaultProperties<TransceiverProperties>();
                bool bUpdateNeeded = false;

                // The cast to UACBase is what exposes UserModified on the combo. Without default
                // properties no mode change is applied.
                if (((UACBase)this.m_ModeCombo).UserModified && defaultTransceiver != null) {
                    object value = this.m_ModeCombo.SelectedItemTag;
                    // Holds the mode from before this apply, so a switch away from Disabled can be
                    // detected further down.
                    TxRxMode mode = transceiverProperties.TxRxMode;
                    if (value is TxRxMode) {
                        if (value.Equals(TxRxMode.Disabled)) {
                            // Disabling asks for confirmation first; answering No restores the
                            // combo to the current mode and re-enables the checkbox.
                            DialogResult result = MessageForm.ShowDialog("      Are you sure you want to\n      disable the transceiver?    ", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, default(System.Drawing.Point), default(System.Drawing.Size));
                            if (result == DialogResult.Yes) {
                                // Disabling also cloaks the transceiver frame, taking it out of
                                // tracking to match the greyed-out checkbox.
                                rfTransceiver.SetCloak(true);
                                m_UseInTrackingCheckBox.Enabled = false;
                                defaultTransceiver.TxRxMode = (TxRxMode)value;
                                this.m_UserTransactionLog.LogUserTransaction(deviceLogString, "TxRx Mode", this.m_ModeCombo.SelectedItem.ToString());
                                bUpdateNeeded = true;
                            } else {
                                m_ModeCombo.SelectedItemTag = transceiverProperties.TxRxMode;
                                m_UseInTrackingCheckBox.Enabled = true;
                            }
                        } else {
                            defaultTransceiver.TxRxMode = (TxRxMode)value;
                            this.m_UserTransactionLog.LogUserTransaction(deviceLogString, "TxRx Mode", this.m_ModeCombo.SelectedItem.ToString());
                            bUpdateNeeded = true;
                            // Leaving Disabled uncloaks the frame and re-enables the checkbox,
                            // e.g. Disabled to "Rx only" puts the transceiver back into tracking.
                            if (mode == TxRxMode.Disabled) {
                                rfTransceiver.SetCloak(false);
                                m_UseInTrackingCheckBox.Enabled = true;
                            }
                        }
                    }
                }

                // If we've changed something, then update the device properties
                if (bUpdateNeeded && tcvrDevice != null) {
                    // Sends properties only when a mode change was accepted; a declined prompt or
                    // unchanged combo sends nothing.
                    this.m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(new List<TransceiverProperties>() { defaultTransceiver });
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps the checkbox's enabled state in step with the combo as soon as the user picks a
        /// mode, before anything is applied; only a TxRxMode tag changes it.
        /// </summary>
        private void M_ModeCombo_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            object value = this.m_ModeCombo.SelectedItemTag;
            if (value is TxRxMode) {
                if (value.Equals(TxRxMode.Disabled)) {
                    m_UseInTrackingCheckBox.Enabled = false;
                } else {
                    m_UseInTrackingCheckBox.Enabled = true;
                }
            }
        }

        #endregion Virtual functions

        #region Event handlers

        private void m_DataAgeTimer_Tick(object sender, EventArgs e) { }

        private void standardLabel10_Click(object sender, EventArgs e) { }

        private void standardLabel6_Click(object sender, EventArgs e) { }

        #endregion Event handlers
    }
}
