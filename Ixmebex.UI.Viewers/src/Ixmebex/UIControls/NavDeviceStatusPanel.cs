/*
 * Keeps a strip of eight status elements in step with live device and reference-frame events.
 * Subscribe caches the device provider, reference-frame manager and main UI host, empties and
 * rebuilds the per-group DeviceDictionary objects through AddDevice, then registers the event
 * handlers. Each handler first moves itself onto the UI thread, then turns capability statuses
 * into DeviceAvailablity values, batches them per group, and hands each non-empty batch to that
 * group's dictionary. The dictionaries report back through NavDeviceStatusPanelChangeHandler,
 * which sets tooltips and raises StatusPanelChangeEvent. A timer flips one shared flash flag for
 * every element, and clicking an element picks one device of that group and opens an editor
 * through the host.
 */
namespace Ixmebex.UIControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.UID;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.UI;

    /// <summary>
    /// Nav Device Status Panel
    /// </summary>
    public partial class NavDeviceStatusPanel : BaseUserControl
    {
        #region Variables

        #region Divice Managment & Reference Frame Managment
        /// <summary>
        /// Set only by Subscribe and null before it; AddDevice, PopulateFromScratch and
        /// OperationalStatusChangedHandler call it without a null check, so Subscribe has to come
        /// before any device is added.
        /// </summary>
        private IDeviceProvider                         m_DeviceProvider                = null;
        /// <summary>
        /// Also set only by Subscribe; AddDevice and both ProcessDeviceStatus overloads read
        /// reference frames and cached devices from it without a null check.
        /// </summary>
        private IReferenceFrameManager                  m_ReferenceFrameManager         = null;
        /// <summary>
        /// Host used to open editors on click; while it is null,
        /// OpenDeviceStatusElementEventHandler still picks a device but opens nothing.
        /// </summary>
        private Ixmebex.UI.IMainUIHost                m_iMainUI                       = null;
        #endregion

        #region UI Object Stents
        /// <summary>
        /// One dictionary per element, each built in the constructor around its element and never
        /// replaced; Clear only empties them. A single device UID can sit in several of them at
        /// once, for example an INS UID in the INS, attitude and heading groups.
        /// </summary>
        private readonly DeviceDictionary               m_NCUDevicesDictionaryInfo;
        /// <summary>
        /// Filled only from the DC_GPS capability of INSDeviceUID devices, so an INS with no DC_GPS
        /// entry never appears here.
        /// </summary>
        private readonly DeviceDictionary               m_INSDevicesDictionaryInfo;
        private readonly DeviceDictionary               m_TransceiverDictionaryInfo;
        private readonly DeviceDictionary               m_GPSDevicesDictionaryInfo;
        /// <summary>
        /// Fed by the DC_Heading capability of HeadingDeviceUID, INSDeviceUID, ScoutAHRSDeviceUID
        /// and PitchRollDeviceUID devices alike.
        /// </summary>
        private readonly DeviceDictionary               m_HeadingDevicesDictionaryInfo;
        /// <summary>
        /// Fed by the DC_Attitude capability of INSDeviceUID, ScoutAHRSDeviceUID and
        /// PitchRollDeviceUID devices; ScoutAHRSDeviceUID has no element of its own and shows only
        /// here and under heading.
        /// </summary>
        private readonly DeviceDictionary               m_AttitudeDevicesDictionaryInfo;
        /// <summary>
        /// Fed by the DC_Transceiver capability of BeaconDeviceUID devices, not by the transceiver
        /// group.
        /// </summary>
        private readonly DeviceDictionary               m_BeaconDevicesDictionaryInfo;
        private readonly DeviceDictionary               m_DeploymentDevicesDictionaryInfo;
        #endregion

        #region Flasher - Layout
        /// <summary>
        /// Flipped on every timer tick and passed to each element's TimerUpdate, so all elements
        /// blink in phase; it starts true.
        /// </summary>
        private bool                                    m_bFlashState                   = true;
        #endregion

        #endregion

        #region Live properties

        /// <summary>
        /// When the user clicks on a device's status in the device status panel, then this lines up all the relevant
        /// info for the transmission job editor
        /// </summary>
        public event EventHandler<NavDeviceStatusPanelEventArgs> StatusPanelChangeEvent;

        /// <summary>
        /// Gets the NCU device status control.
        /// </summary>
        /// <value>The NCU device status control.</value>
        public NavDeviceStatusPanelElement NCU
        {
            // Each of these getters returns the live designer control, so whatever a caller
            // changes on it acts on the same control the dictionaries drive.
            get
            {
                return m_NCUElement;
            }
        }

        /// <summary>
        /// Gets the INS device status control.
        /// </summary>
        /// <value>The INS device status control.</value>
        public NavDeviceStatusPanelElement INS
        {
            get
            {
                return m_INSElement;
            }
        }

        /// <summary>
        /// Gets the Transceiver device status control.
        /// </summary>
        /// <value>The Transceiver device status control.</value>
        public NavDeviceStatusPanelElement Transceiver
        {
            get
            {
                return m_TransceiverElement;
            }
        }

        /// <summary>
        /// Gets the GPS device status control.
        /// </summary>
        /// <value>The GPS device status control.</value>
        public NavDeviceStatusPanelElement GPS
        {
            get
            {
                return m_GPSElement;
            }
        }

        /// <summary>
        /// Gets the heading device status control.
        /// </summary>
        /// <value>The heading device status control.</value>
        public NavDeviceStatusPanelElement Heading
        {
            get
            {
                return m_HeadingElement;
            }
        }

        /// <summary>
        /// Gets the attitude device status control.
        /// </summary>
        /// <value>The attitude device status control.</value>
        public NavDeviceStatusPanelElement Attitude
        {
            get
            {
                return m_AttitudeElement;
            }
        }

        /// <summary>
        /// Gets the beacons device status control.
        /// </summary>
        /// <value>The beacons device status control.</value>
        public NavDeviceStatusPanelElement Beacon
        {
            get
            {
                return m_BeaconsElement;
            }
        }

        /// <summary>
        /// Gets the deployment image.
        /// </summary>
        /// <value>The deployment image.</value>
        public NavDeviceStatusPanelElement Deployment
        {
            // The only element with IsDeploymentDevice set; it draws from the deployment image set
            // that ColorsChanged assigns rather than the plain enabled/disabled pair.
            get
            {
                return m_DeploymentElement;
            }
        }
        #endregion
        #region CTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="NavDeviceStatusPanel"/> class.
        /// </summary>
        public NavDeviceStatusPanel()
        {
            // Any WinForms components are initialized
            InitializeComponent();

            #region Local Setup
            // Also set by the designer; kept here so the flag holds even if the designer setting
            // is lost.
            m_DeploymentElement.IsDeploymentDevice = true;
            // Replaces the designer's Disabled state so every light starts as Unknown until the
            // first status arrives.
            m_NCUElement.DeviceState = ImageProvider.LedState.Unknown;
            m_INSElement.DeviceState = ImageProvider.LedState.Unknown;
            m_TransceiverElement.DeviceState = ImageProvider.LedState.Unknown;
            m_GPSElement.DeviceState = ImageProvider.LedState.Unknown;
            m_HeadingElement.DeviceState = ImageProvider.LedState.Unknown;
            m_AttitudeElement.DeviceState = ImageProvider.LedState.Unknown;
            m_BeaconsElement.DeviceState = ImageProvider.LedState.Unknown;
            m_DeploymentElement.DeviceState = ImageProvider.LedState.Unknown;

            // Display names handed to each element; they are plain labels and do not affect
            // routing.
            m_NCUElement.DeviceName = "Navigation Sensor Hub";
            m_INSElement.DeviceName = "Lodestar INS";
            m_TransceiverElement.DeviceName = "Transceiver";
            m_GPSElement.DeviceName = "GNSS";
            m_HeadingElement.DeviceName = "Heading";
            m_AttitudeElement.DeviceName = "Attitude";
            m_BeaconsElement.DeviceName = "Beacon";
            m_DeploymentElement.DeviceName = "Deployment Machine";

            // All eight elements share one click handler, which tells them apart only by the
            // DeviceType set below.
            m_NCUElement.OpenDeviceStatusElementEvent += OpenDeviceStatusElementEventHandler;
            m_INSElement.OpenDeviceStatusElementEvent += OpenDeviceStatusElementEventHandler;
            m_TransceiverElement.OpenDeviceStatusElementEvent += OpenDeviceStatusElementEventHandler;
            m_GPSElement.OpenDeviceStatusElementEvent += OpenDeviceStatusElementEventHandler;
            m_HeadingElement.OpenDeviceStatusElementEvent += OpenDeviceStatusElementEventHandler;
            m_AttitudeElement.OpenDeviceStatusElementEvent += OpenDeviceStatusElementEventHandler;
            m_BeaconsElement.OpenDeviceStatusElementEvent += OpenDeviceStatusElementEventHandler;
            m_DeploymentElement.OpenDeviceStatusElementEvent += OpenDeviceStatusElementEventHandler;

            // These types must match the typeof checks in OpenDeviceStatusElementEventHandler
            // exactly; an element with any other type is clicked with no effect.
            m_NCUElement.DeviceType = typeof(NavControllerDeviceUID);
            m_INSElement.DeviceType = typeof(INSDeviceUID);
            m_TransceiverElement.DeviceType = typeof(TransceiverDeviceUID);
            m_GPSElement.DeviceType = typeof(PositionDeviceUID);
            m_HeadingElement.DeviceType = typeof(HeadingDeviceUID);
            m_AttitudeElement.DeviceType = typeof(PitchRollDeviceUID);
            m_BeaconsElement.DeviceType = typeof(BeaconDeviceUID);
            m_DeploymentElement.DeviceType = typeof(DeploymentMachineDeviceUID);
            #endregion

            #region Dciionaries
            // Each dictionary is bound to its element here, before the subscriptions and refresh
            // that follow depend on it.
            m_NCUDevicesDictionaryInfo = new DeviceDictionary(m_NCUElement);
            m_INSDevicesDictionaryInfo = new DeviceDictionary(m_INSElement);
            m_TransceiverDictionaryInfo = new DeviceDictionary(m_TransceiverElement);
            m_GPSDevicesDictionaryInfo = new DeviceDictionary(m_GPSElement);
            m_HeadingDevicesDictionaryInfo = new DeviceDictionary(m_HeadingElement);
            m_AttitudeDevicesDictionaryInfo = new DeviceDictionary(m_AttitudeElement);
            m_BeaconDevicesDictionaryInfo = new DeviceDictionary(m_BeaconsElement);
            m_DeploymentDevicesDictionaryInfo = new DeviceDictionary(m_DeploymentElement);
            #endregion

            #region Dictionary subscribed to
            // Hooked up before UpdateDeviceUIState runs, so any change notification raised by the
            // initial refresh already reaches the tooltip and StatusPanelChangeEvent.
            m_NCUDevicesDictionaryInfo.m_StatusPanelChangeEvent += NavDeviceStatusPanelChangeHandler;
            m_INSDevicesDictionaryInfo.m_StatusPanelChangeEvent += NavDeviceStatusPanelChangeHandler;
            m_TransceiverDictionaryInfo.m_StatusPanelChangeEvent += NavDeviceStatusPanelChangeHandler;
            m_GPSDevicesDictionaryInfo.m_StatusPanelChangeEvent += NavDeviceStatusPanelChangeHandler;
            m_HeadingDevicesDictionaryInfo.m_StatusPanelChangeEvent += NavDeviceStatusPanelChangeHandler;
            m_AttitudeDevicesDictionaryInfo.m_StatusPanelChangeEvent += NavDeviceStatusPanelChangeHandler;
            m_DeploymentDevicesDictionaryInfo.m_StatusPanelChangeEvent += NavDeviceStatusPanelChangeHandler;
            m_BeaconDevicesDictionaryInfo.m_StatusPanelChangeEvent += NavDeviceStatusPanelChangeHandler;
            #endregion

            #region UI Updates
            // Brings each element in line with its still-empty dictionary before any provider is
            // attached.
            m_NCUDevicesDictionaryInfo.UpdateDeviceUIState();
            m_INSDevicesDictionaryInfo.UpdateDeviceUIState();
            m_TransceiverDictionaryInfo.UpdateDeviceUIState();
            m_GPSDevicesDictionaryInfo.UpdateDeviceUIState();
            m_HeadingDevicesDictionaryInfo.UpdateDeviceUIState();
            m_AttitudeDevicesDictionaryInfo.UpdateDeviceUIState();
            m_DeploymentDevicesDictionaryInfo.UpdateDeviceUIState();
            m_BeaconDevicesDictionaryInfo.UpdateDeviceUIState();
            #endregion

            #region Timer
            // The timer runs from construction onward, with a 300 ms interval set by the designer,
            // even before Subscribe supplies any devices.
            m_DeviceActivityTimer.Enabled = true;
            m_DeviceActivityTimer.Start();
            #endregion

            // Loads the element images and theme colors once at start; later theme changes arrive
            // through the override itself.
            SettingDayTimeColorsChanged();
        } //CTOR
        #endregion
		
		#region Functions
		
		/// <summary>
        /// Sets the element order.
        /// </summary>
        private void SetElementOrder(object sender, IList<EventArgs> eaList)
        {
            // Layout changes must happen on the UI thread; the unused sender and list parameters
            // exist only so the method fits BaseSuperDelegate and can be re-posted to itself.
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(SetElementOrder), new object[] { sender, eaList });
                return;
            }
            // Forces a fixed left-to-right order with the deployment element first, overriding the
            // designer's order, which begins with the NCU element. Calling it again is harmless
            // because the same indexes are simply set again.
            m_FlowLayoutPanel.Controls.SetChildIndex(m_DeploymentElement, 0);
            m_FlowLayoutPanel.Controls.SetChildIndex(m_NCUElement, 1);
            m_FlowLayoutPanel.Controls.SetChildIndex(m_INSElement, 2);
            m_FlowLayoutPanel.Controls.SetChildIndex(m_TransceiverElement, 3);
            m_FlowLayoutPanel.Controls.SetChildIndex(m_GPSElement, 4);
            m_FlowLayoutPanel.Controls.SetChildIndex(m_HeadingElement, 5);
            m_FlowLayoutPanel.Controls.SetChildIndex(m_AttitudeElement, 6);
            m_FlowLayoutPanel.Controls.SetChildIndex(m_BeaconsElement, 7);
        }

        /// <summary>
        /// Called when the color theme is changed
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            // Call base to update the background color
            base.SettingDayTimeColorsChanged();

            // Images are swapped first so the Invalidate that follows repaints with the new theme.
            ColorsChanged();
            this.Invalidate();
        } //SettingDayTimeColorsChanged

        /// <summary>
        /// Service interface for remoting service manager
        /// This method obtains the life time service object
        /// </summary>
        /// <returns>Infinity(null)</returns>
        public override object InitializeLifetimeService()
        {
            // A null lease under .NET remoting means the object is never collected by the lease
            // manager while it is remoted.
            return null;
        } //InitializeLifetimeService

        /// <summary>
        /// Handler used to handle open device status control
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="deviceType">DeivceType of the sender</param>
        private void OpenDeviceStatusElementEventHandler(object sender, Type deviceType)
        {
            // Stays null for an unknown device type, and then the click does nothing.
            DeviceDictionary deviceDictionaryInfo = null;
            bool beaconPage = false;

            // Exact type equality is used, so a subclass of one of these UID types matches no
            // branch.
            if (deviceType == typeof(NavControllerDeviceUID))
                deviceDictionaryInfo = m_NCUDevicesDictionaryInfo;
            else if (deviceType == typeof(INSDeviceUID))
                deviceDictionaryInfo = m_INSDevicesDictionaryInfo;
            else if (deviceType == typeof(TransceiverDeviceUID))
                deviceDictionaryInfo = m_TransceiverDictionaryInfo;
            else if (deviceType == typeof(PositionDeviceUID))
                deviceDictionaryInfo = m_GPSDevicesDictionaryInfo;
            else if (deviceType == typeof(HeadingDeviceUID))
                deviceDictionaryInfo = m_HeadingDevicesDictionaryInfo;
            else if (deviceType == typeof(PitchRollDeviceUID))
                deviceDictionaryInfo = m_AttitudeDevicesDictionaryInfo;
            else if (deviceType == typeof(BeaconDeviceUID))
            {
                // Beacons open a table instead of an editor for one device; the chosen UID only
                // proves that some beacon exists.
                beaconPage = true;
                deviceDictionaryInfo = m_BeaconDevicesDictionaryInfo;
            }
            else if (deviceType == typeof(DeploymentMachineDeviceUID))
                deviceDictionaryInfo = m_DeploymentDevicesDictionaryInfo;

            // Candidates are tried in a fixed priority: faulty, then good, then good-initialising,
            // then cloaked. With one cloaked beacon and one good one, the good one is chosen; with
            // no devices at all nothing opens.
            if (deviceDictionaryInfo != null)
            {
                // Go through and see if there are any FAULTY devices OR Clocked out devices and
                // Give it priority to be selected for the RF page
                DeviceUID cdUID = deviceDictionaryInfo.FindFirstFaultyDevice();

                // No Faulty Devices
                if (cdUID == null)
                {
                    // Go through and see if there are any GOOD devices and take the first one
                    cdUID = deviceDictionaryInfo.FindFirstGoodDevice();
                }

                // No Good Devices
                if (cdUID == null)
                {
                    // Go through and see if there are any GOOD INIT devices and take the first one
                    cdUID = deviceDictionaryInfo.FindFirstGoodInitDevice();
                }

                // No Good and no init devices
                if (cdUID == null)
                {
                    // Go through and see if there are any CLOAKED devices and take the first one
                    cdUID = deviceDictionaryInfo.FindFirstCloakedDevice();
                }

                // Without a host, which is the case before Subscribe, the selection is discarded.
                if (cdUID != null && m_iMainUI != null)
                {
                    // Open up Relevent Job Editor
                    if (beaconPage)
                    {
                        // Opens the beacon table with no UID; every beacon click lands here
                        // regardless of which beacon was found.
                        m_iMainUI.InvokeBeaconTable();
                    }
                    else
                    {
                        // The chosen UID decides which device's editor the host opens.
                        m_iMainUI.InvokeJobEditor(cdUID);
                    }
                }
            }
        } //OpenDeviceStatusElementEventHandler

        /// <summary>
        /// Device Activity Timer
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void m_DeviceActivityTimer_Tick(object sender, EventArgs e)
        {
            // An exception from any element is logged, and the remaining elements and the flag
            // flip for that tick are skipped.
            try
            {
                // Loop Through each panel
                foreach (var item in m_FlowLayoutPanel.Controls)
                {
                    // Controls that are not status elements, if any are added to the flow panel,
                    // are passed over.
                    if (item is NavDeviceStatusPanelElement)
                    {
                        (item as NavDeviceStatusPanelElement).TimerUpdate(m_bFlashState);
                    }
                }
                // With the 300 ms interval, one on-off blink cycle takes two ticks, or 600 ms.
                m_bFlashState = !m_bFlashState;
            }
            catch (Exception ex)
            {
                // Logging keeps a failing element from stopping the timer from ticking.
                WindowsEvent.Log(ex);
            }
        } //m_DeviceActivityTimer_Tick

        #region Device States and Nav Sensor Settings
        /// <summary>
        /// Handles when a NCU device unit is either available or not
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="eaList">List of available/Unavailable NCU Devices</param>
        public void OperationalStatusChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Reposts itself to the UI thread and returns at once; the return also skips the
                // SetElementOrder call below on the calling thread, so it runs once, in the
                // reposted call. Each batch is collected into fresh per-group maps, so a device
                // whose UID is repeated in the list ends with its last value, and groups not
                // touched by this batch keep their current state. Every list item is cast to
                // OperationalStatusChangedEventArgs, so any other argument type throws, and the
                // exception is logged. A UID passes only if the provider knows the device or it is
                // a NavControllerDeviceUID; this matches AddDevice, which reads controller status
                // through GetNavControllerStatus rather than GetDevice.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(OperationalStatusChangedHandler), new object[] { sender, eaList });
                    return;
                }

                // Built here so each group's dictionary receives one UpDateDictionary call per
                // batch rather than one per capability.
                Dictionary<DeviceUID, DeviceAvailablity> ncuddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                Dictionary<DeviceUID, DeviceAvailablity> transceiverddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                Dictionary<DeviceUID, DeviceAvailablity> gpsddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                Dictionary<DeviceUID, DeviceAvailablity> headingddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                Dictionary<DeviceUID, DeviceAvailablity> insddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                Dictionary<DeviceUID, DeviceAvailablity> attitudeddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                Dictionary<DeviceUID, DeviceAvailablity> beaconddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                Dictionary<DeviceUID, DeviceAvailablity> deploymentddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();


                // Loop through the entire dataset that was returned
                foreach (OperationalStatusChangedEventArgs scsArgs in eaList)
                {
                    // Get DeviceUID
                    DeviceUID dUID = scsArgs.UID;

                    {
                        // Get the device
                        if ((m_DeviceProvider.GetDevice(dUID) != null) || (scsArgs.UID is NavControllerDeviceUID))
                        {
                            // Get reference frame
                            IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(scsArgs.UID);

                            // Go through each capability changed
                            foreach (var kvp in scsArgs.OperationalStatusCollection.Where(opStatus => !opStatus.Key.Equals(DeviceCapability.All)))
                            { 
                                // Get the type
                                Type type = dUID.GetType();

                                #region Default State
                                // A CapabilityStatus not listed in the switch leaves the device as
                                // NotAvailable.
                                DeviceAvailablity devAvailability = DeviceAvailablity.NotAvailable;
                                #endregion

                                // Determine which device state to set
                                switch (kvp.Value.CurrentStatus)
                                {
                                    // The mapping between the two enums is fixed: Closed becomes
                                    // OperationalDownOpen, Open becomes OperationalUpOpen and
                                    // ClosedOperational becomes OperationalUpClosed, which are the
                                    // states the deployment element draws.
                                    case CapabilityStatus.DeploymentDownOpen:
                                        devAvailability = DeviceAvailablity.OperationalDownOpen;
                                        break;
                                    case CapabilityStatus.DeploymentUpOpen:
                                        devAvailability = DeviceAvailablity.OperationalUpOpen;
                                        break;
                                    case CapabilityStatus.DeploymentUpClosed:
                                        devAvailability = DeviceAvailablity.OperationalUpClosed;
                                        break;
                                    case CapabilityStatus.Good:
                                        // Only OpenOperational looks at the cloak. For example, an
                                        // INS whose DC_Attitude is OpenOperational on a cloaked
                                        // frame is entered as OperationalButCloaked in the
                                        // attitude map.
                                        if (iRF != null && iRF.GetCloak() == true)
                                            devAvailability = DeviceAvailablity.OperationalButCloaked;
                                        else
                                            devAvailability = DeviceAvailablity.Operational;
                                        break;
                                    case CapabilityStatus.Bad:
                                        devAvailability = DeviceAvailablity.NonOperational;
                                        break;
                                    case CapabilityStatus.Init:
                                        devAvailability = DeviceAvailablity.Initialising;
                                        break;
                                }

                                // The NCU and deployment branches write on every capability, so
                                // with several capabilities the last one enumerated decides the
                                // value. For example, an NCU reporting Open then Unavailable ends
                                // as NonOperational.
                                if (type == typeof(NavControllerDeviceUID))
                                    ncuddiDict[dUID] = devAvailability;

                                else if (type == typeof(DeploymentMachineDeviceUID))
                                    deploymentddiDict[dUID] = devAvailability;

                                else if (type == typeof(TransceiverDeviceUID))
                                {
                                    // The remaining branches write only for the capability that
                                    // belongs to the target group, so the other capabilities of
                                    // the same device are ignored.
                                    if (kvp.Key == DeviceCapability.Transceiver)
                                        transceiverddiDict[dUID] = devAvailability;
                                }
                                else if (type == typeof(PositionDeviceUID))
                                {
                                    if (kvp.Key == DeviceCapability.Position)
                                        gpsddiDict[dUID] = devAvailability;
                                }
                                else if (type == typeof(HeadingDeviceUID))
                                {
                                    if (kvp.Key == DeviceCapability.Heading)
                                    {
                                        headingddiDict[dUID] = devAvailability;
                                    }
                                } 
                                else if (type == typeof(INSDeviceUID))
                                {
                                    // One INS update can land in three groups. For example, DC_GPS
                                    // Open, DC_Attitude Initialising and DC_Heading Unavailable
                                    // give OperationalUpOpen for INS, Initialising for attitude
                                    // and NonOperational for heading.
                                    if (kvp.Key == DeviceCapability.Position)
                                        insddiDict[dUID] = devAvailability;
                                    if (kvp.Key == DeviceCapability.PitchRoll)
                                        attitudeddiDict[dUID] = devAvailability;

                                    if (kvp.Key == DeviceCapability.Heading)
                                    {
                                        headingddiDict[dUID] = devAvailability;
                                    }
                                }
                                else if (type == typeof(ScoutAHRSDeviceUID))
                                {
                                    if (kvp.Key == DeviceCapability.PitchRoll)
                                        attitudeddiDict[dUID] = devAvailability;

                                    if (kvp.Key == DeviceCapability.Heading)
                                    {
                                        headingddiDict[dUID] = devAvailability;
                                    }
                                }
                                else if (type == typeof(PitchRollDeviceUID))
                                {
                                    if (kvp.Key == DeviceCapability.PitchRoll)
                                        attitudeddiDict[dUID] = devAvailability;

                                    if (kvp.Key == DeviceCapability.Heading)
                                    {
                                        headingddiDict[dUID] = devAvailability;
                                    }
                                }
                                else if (type == typeof(BeaconDeviceUID))
                                {
                                    if (kvp.Key == DeviceCapability.Transceiver)
                                        beaconddiDict[dUID] = devAvailability;
                                }
                            } // foreach (var kvp in scsArgs.OperationalStatusCollection)
                        }
                    }
                }

                // NCU
                if (ncuddiDict.Count > 0)
                {
                    // Only non-empty maps are sent, so a batch with no controller entries leaves
                    // the NCU element unchanged.
                    m_NCUDevicesDictionaryInfo.UpDateDictionary(ncuddiDict);
                }

                // Transceiver
                if (transceiverddiDict.Count > 0)
                {
                    m_TransceiverDictionaryInfo.UpDateDictionary(transceiverddiDict);
                }

                // GPS
                if (gpsddiDict.Count > 0)
                {
                    m_GPSDevicesDictionaryInfo.UpDateDictionary(gpsddiDict);
                }

                // Heading
                if (headingddiDict.Count > 0)
                {
                    m_HeadingDevicesDictionaryInfo.UpDateDictionary(headingddiDict);
                }

                if (insddiDict.Count > 0)
                {
                    m_INSDevicesDictionaryInfo.UpDateDictionary(insddiDict);
                }

                if (attitudeddiDict.Count > 0)
                {
                    m_AttitudeDevicesDictionaryInfo.UpDateDictionary(attitudeddiDict);
                }

                if (deploymentddiDict.Count > 0)
                {
                    m_DeploymentDevicesDictionaryInfo.UpDateDictionary(deploymentddiDict);
                }

                if (beaconddiDict.Count > 0)
                {
                    m_BeaconDevicesDictionaryInfo.UpDateDictionary(beaconddiDict);
                }
            }
            catch (Exception exp)
            {
                // Any exception, from a cast, a missing provider or a dictionary update, is
                // logged, and the groups already updated in this batch keep their new values.
                WindowsEvent.Log(exp);
            }
            // Runs after both success and a logged exception, so the element order is restored
            // either way.
            SetElementOrder(null, null);
        } //OperationalStatusChangedHandler

        /// <summary>
        /// Handles when a reference frame has been added
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="eaList">List of New Reference Frame</param>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Reposts to the UI thread, for the same reason as the other handlers.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
                    return;
                }

                // Loop through the data
                foreach (var eaArgRaw in eaList)
                {

                    // Items of other argument types and non-device UIDs are skipped quietly,
                    // without an exception.
                    ReferenceFrameAddedEventArgs rfAddedArgs = eaArgRaw as ReferenceFrameAddedEventArgs;

                    //Only when the rfAdded is not null
                    if (rfAddedArgs != null && rfAddedArgs.UID is DeviceUID)
                    {
                        // AddDevice subscribes to the device and processes its current status; it
                        // still drops frames that have no reference frame and, when LUSBL is not
                        // supported, children of an array frame.
                        AddDevice(rfAddedArgs.UID as DeviceUID);//Add device to be devices status can be caught
                    }
                }
            }
            catch(Exception ex)
            {
                // Logg the exception
                WindowsEvent.Log(ex);
            }
        } //referenceFrameAddedHandler

        /// <summary>
        /// Handles when a reference frame has been deleted
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="eaList">List of New Reference Frame</param>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, 
                        new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
                    return;
                }

                // A delete-all item empties every group at once, while individual deletions go
                // through DeleteDevices one UID at a time.
                foreach (var eaArgRaw in eaList)
                {
                    // Check if we have a "ReferenceFrameDeletedAllEventArgs" event. This means a
                    // request to delete all reference frames was issues and the capacity to do
                    // by id (i.e. by the Uid of the individual reference frame) is incapacited.
                    // So all the devices need to be removed from the device status panel.
                    if (eaArgRaw is ReferenceFrameDeletedAllEventArgs)
                    {
                        // ClearAndUpdate empties a group and refreshes its element. Per-device
                        // status handlers are not detached here, unlike in Clear.
                        m_NCUDevicesDictionaryInfo.ClearAndUpdate();
                        m_INSDevicesDictionaryInfo.ClearAndUpdate();
                        m_TransceiverDictionaryInfo.ClearAndUpdate();
                        m_DeploymentDevicesDictionaryInfo.ClearAndUpdate();
                        m_GPSDevicesDictionaryInfo.ClearAndUpdate();
                        m_HeadingDevicesDictionaryInfo.ClearAndUpdate();
                        m_AttitudeDevicesDictionaryInfo.ClearAndUpdate();
                        m_BeaconDevicesDictionaryInfo.ClearAndUpdate();
                    }
                    else
                    {
                        // A null result means an argument of an unrelated type, which is skipped.
                        ReferenceFrameDeletedEventArgs rfDeletedArgs = eaArgRaw as ReferenceFrameDeletedEventArgs;

                        // Check if we have a valid event
                        if (rfDeletedArgs != null)
                        {
                            // Loop through them
                            foreach (var rf in rfDeletedArgs.UIDs)
                            {
                                // Check for Device UID
                                if (rf is DeviceUID)
                                {
                                    // Remove the deleted device
                                    DeleteDevices(new List<DeviceUID>() { rf as DeviceUID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logg the exception
                WindowsEvent.Log(ex);
            }
        } //ReferenceFrameDeletedHandler

        /// <summary>
        /// Handles changes to reference frames
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, 
                        new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
                    return;
                }

                // Loop through the data
                foreach (var eaArgRaw in eaList)                            
                {
                    // Get the new reference frame
                    ReferenceFrameChangedEventArgs rfChangedArgs = eaArgRaw as ReferenceFrameChangedEventArgs;

                    // Make sure it is valid
                    if (rfChangedArgs != null)
                    {
                        // Get device UID
                        DeviceUID dUID = rfChangedArgs.UID as DeviceUID;

                        // Make sure we get a valid device UID
                        if (dUID != null && DeviceExists(dUID))
                        {
                            // Check if the modified field includes the "Cloak" flag change
                            bool checkCloak = ((long)rfChangedArgs.ModifiedField & 1024L) != 0;
                            // Only the bit 1024 of ModifiedField triggers a refresh. For example,
                            // a value of 1025 passes and 1023 does not, and UIDs not already shown
                            // are ignored by the DeviceExists check above.
                            if (checkCloak == true)
                            {                          
                                // Get the device
                                OperationalStatus iDS = OperationalStatus.Unknown;

                                // Controllers are not looked up through GetDevice, so for them iDS
                                // stays _NumOperationalStatus and the first ProcessDeviceStatus
                                // overload takes its NonOperational path. The second overload then
                                // replaces that with the statuses of the cached device, if one
                                // exists.
                                if (dUID is NavControllerDeviceUID == false)
                                {
                                    // A device the provider no longer knows also keeps the
                                    // _NumOperationalStatus default.
                                    IDevice iD = m_DeviceProvider.GetDevice(dUID);
                                    if (iD != null)
                                    {
                                        iDS = iD.GetOperationalStatus();
                                    }
                                }

                                // Get reference frame
                                IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(rfChangedArgs.UID);
                                
                                // Lets process this update
                                ProcessDeviceStatus(dUID, iDS, iRF);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logg the exception
                WindowsEvent.Log(ex);
            }
        } //ReferenceFrameChangedHandler
        #endregion

        /// <summary>
        /// Sets Icons to reflect colors when changed
        /// </summary>
        public void ColorsChanged()
        {
            // Disabled Images
            m_NCUElement.DeviceDisabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeNCU, 
                ImageProvider.ImageSize.Medium, ImageProvider.ImageState.Disabled);

            m_INSElement.DeviceDisabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeINS,
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Disabled);

            m_TransceiverElement.DeviceDisabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeTransceiver, 
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Disabled);

            m_GPSElement.DeviceDisabledImage = ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeGPS, 
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Disabled);

            m_HeadingElement.DeviceDisabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeHeading, 
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Disabled);

            m_AttitudeElement.DeviceDisabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeAttitude, 
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Disabled);

            // The beacon element takes its own 32x32 images instead of a GetJobImage lookup.
            m_BeaconsElement.DeviceDisabledImage = 
                ImageProvider.GetBeaconsImage32x32Disabled();

            // Enabled Images
            m_NCUElement.DeviceEnabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeNCU, 
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Enabled);

            m_INSElement.DeviceEnabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeINS, 
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Enabled);

            m_TransceiverElement.DeviceEnabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeTransceiver, 
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Enabled);

            m_GPSElement.DeviceEnabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeGPS, 
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Enabled);

            m_HeadingElement.DeviceEnabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeHeading, 
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Enabled);

            m_AttitudeElement.DeviceEnabledImage = 
                ImageProvider.GetJobImage(ImageProvider.ImageType.ImageTypeAttitude, 
                ImageProvider.ImageSize.Medium, 
                ImageProvider.ImageState.Enabled);

            m_BeaconsElement.DeviceEnabledImage = 
                ImageProvider.GetBeaconsImage32x32();

            #region Deployment
            // The deployment element gets only the deployment image set and never the plain
            // DeviceEnabledImage/DeviceDisabledImage pair.
            m_DeploymentElement.DeploymentUpClosed_DisabledImage = 
                ImageProvider.GetDeploymentUpClosed(ImageProvider.ImageState.Disabled);

            m_DeploymentElement.DeploymentUpClosed_EnabledImage =
                ImageProvider.GetDeploymentUpClosed(ImageProvider.ImageState.Enabled);

            m_DeploymentElement.DeploymentUpOpen_DisabledImage = 
                ImageProvider.GetDeploymentUpOpen(ImageProvider.ImageState.Disabled);

            m_DeploymentElement.DeploymentUpOpen_EnabledImage =
                ImageProvider.GetDeploymentUpOpen(ImageProvider.ImageState.Enabled);

            m_DeploymentElement.DeploymentDownOpen_DisabledImage = 
                ImageProvider.GetDeploymentDownOpen(ImageProvider.ImageState.Disabled);

            m_DeploymentElement.DeploymentDownOpen_EnabledImage =
                ImageProvider.GetDeploymentDownOpen(ImageProvider.ImageState.Enabled);

            // The fault, amber and up-open-down images exist only in an Enabled variant.
            m_DeploymentElement.DeploymentFaultImage =
                ImageProvider.GetDeploymentFault(ImageProvider.ImageState.Enabled);

            m_DeploymentElement.DeploymentAmber_EnabledImage =
                ImageProvider.GetDeploymentAmber(ImageProvider.ImageState.Enabled);

            m_DeploymentElement.DeploymentUpOpenDown_EnabledImage =
                ImageProvider.GetDeploymentUpOpenDown(ImageProvider.ImageState.Enabled);
                
            #endregion
        } //ColorsChanged
		
		/// <summary>
        /// Populates from scratch.
        /// </summary>
        public void PopulateFromScratch()
        {            
            // Go thruogh all the NCU Devices
            foreach (var ncuDevUID in m_DeviceProvider.GetNavControllerDeviceUIDs())
            {
                // Controller UIDs come from a separate provider list because they are not part of
                // GetDeviceList.
                AddDevice(ncuDevUID);
            }

            // Go through Nav Device list
            foreach (IDevice item in m_DeviceProvider.GetDeviceList())
            {
                // A device is added only if its UID is one of the eight types checked below; any
                // other device type is left off the panel.
                bool isAdd = false;

                // Check Device Type 
                if (item.UID is TransceiverDeviceUID)
                {
                    isAdd = true;
                }

                if (item.UID is PositionDeviceUID)
                {
                    isAdd = true;
                }

                if (item.UID is HeadingDeviceUID)
                {
                    isAdd = true;
                }

                if (item.UID is PitchRollDeviceUID)
                {
                    isAdd = true;
                }

                if (item.UID is INSDeviceUID)
                {
                    isAdd = true;
                }

                if (item.UID is BeaconDeviceUID)
                {
                    isAdd = true;
                }

                if (item.UID is ScoutAHRSDeviceUID)
                {
                    isAdd = true;
                }

                if (item.UID is DeploymentMachineDeviceUID)
                {
                    isAdd = true;
                }

                // Add device according
                if (isAdd)
                {
                    // A UID of several matching types is still added once, because the checks only
                    // set a flag.
                    AddDevice(item.UID);
                }
            }
        } // PopulateFromScratch

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Remove UI references
            UnSubscribeToAllDevices();

            // Remove devices
            m_NCUDevicesDictionaryInfo.Clear();

            // Per-device handlers were already detached by UnSubscribeToAllDevices, which walks
            // these same keys; emptying the dictionaries before that would leave those handlers
            // attached with no record of them.
            m_INSDevicesDictionaryInfo.Clear();

            m_TransceiverDictionaryInfo.Clear();

            m_DeploymentDevicesDictionaryInfo.Clear();

            m_GPSDevicesDictionaryInfo.Clear();

            m_HeadingDevicesDictionaryInfo.Clear();

            m_AttitudeDevicesDictionaryInfo.Clear();

            m_BeaconDevicesDictionaryInfo.Clear();

            // Update UI
            SetElementOrder(null, null);
        } //Clear

        /// <summary>
        /// Subscribes all the services to the device protorols
        /// </summary>
        /// <param name="iDP">IDeviceProvider</param>
        /// <param name="iRFM">IReferenceFrameManager</param>
        /// <param name="iMainUIHost">IMainUIHost</param>
        public void Subscribe(IDeviceProvider iDP, IReferenceFrameManager iRFM, IMainUIHost iMainUIHost) 
        {           
            // Cashe off UI Stuff            
            // UnSubscribe runs before the new providers are stored, so its handler removal and
            // Clear act on the providers of the previous Subscribe.
            UnSubscribe();

            // Cache these off
            m_DeviceProvider = iDP;
            m_ReferenceFrameManager = iRFM;
            m_iMainUI = iMainUIHost;

            // Requires the providers just stored; with a null device provider or reference-frame
            // manager, the rebuild throws.
            PopulateFromScratch();

            // Subscribe Stuff
            if (m_DeviceProvider != null)
            {
                // The same OperationalStatusChangedHandler is also attached to each device by
                // SubscribeToDevice, so it can receive updates from both the provider and the
                // devices.
                m_DeviceProvider.SubscribeTo_OperationalStatusChanged(OperationalStatusChangedHandler, 0);
            }

            if (m_ReferenceFrameManager != null)
            {
                // All three reference-frame handlers are registered together and removed together
                // in UnSubscribe.
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            }

            // Resets the element order after the rebuild, in case adding devices changed it.
            SetElementOrder(null, null);
        } //Subscribe

        /// <summary>
        /// Cleans whatever needs to be cleaned up for the next potential <see cref="Subscribe"/>
        /// </summary>
        public override void UnSubscribe()
        {
            // Unsubscribe
            if (m_DeviceProvider != null)
            {
                // Null checks here allow UnSubscribe to run before any Subscribe.
                m_DeviceProvider.UnSubscribeTo_OperationalStatusChanged(OperationalStatusChangedHandler);
            }

            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            }

            // Clear detaches the per-device handlers and empties the groups, so a later Subscribe
            // starts from empty dictionaries.
            Clear();

            // The base class runs its own cleanup last, after this panel has let go of every
            // provider handler.
            base.UnSubscribe();
        } //UnSubscribe

        /// <summary>
        /// Unsubscribe to all devices in the page.
        /// </summary>
        private void UnSubscribeToAllDevices()
        {
            // Go through and look for correct dUID
            foreach (DeviceUID dUID in m_NCUDevicesDictionaryInfo.Keys)
            {
                // Unsubscribe to device
                UnSubscribeToDevice(dUID);
            }

            // Go through and look for correct dUID
            foreach (DeviceUID dUID in m_INSDevicesDictionaryInfo.Keys)
            {
                // Unsubscribe to device
                UnSubscribeToDevice(dUID);
            }

            // Go through and look for correct dUID
            foreach (DeviceUID dUID in m_TransceiverDictionaryInfo.Keys)
            {
                // Unsubscribe to device
                UnSubscribeToDevice(dUID);
            }

            // Go through and look for correct dUID
            foreach (DeviceUID dUID in m_DeploymentDevicesDictionaryInfo.Keys)
            {
                // Unsubscribe to device
                UnSubscribeToDevice(dUID);
            }

            // Go through and look for correct dUID
            foreach (DeviceUID dUID in m_GPSDevicesDictionaryInfo.Keys)
            {
                // Unsubscribe to device
                UnSubscribeToDevice(dUID);
            }

            // Go through and look for correct dUID
            foreach (DeviceUID dUID in m_HeadingDevicesDictionaryInfo.Keys)
            {
                // Unsubscribe to device
                UnSubscribeToDevice(dUID);
            }

            // Go through and look for correct dUID
            foreach (DeviceUID dUID in m_AttitudeDevicesDictionaryInfo.Keys)
            {
                // Unsubscribe to device
                UnSubscribeToDevice(dUID);
            }

            // Go through and look for correct dUID
            foreach (DeviceUID dUID in m_BeaconDevicesDictionaryInfo.Keys)
            {
                // Unsubscribe to device
                UnSubscribeToDevice(dUID);
            }
        } //UnSubscribeToAllDevices

        /// <summary>
        /// Subscribes to device.
        /// </summary>
        /// <param name="uid">The UID.</param>
        private void SubscribeToDevice(DeviceUID uid)
        {
            // A null UID is ignored, as is a UID the provider does not know or any UID while no
            // provider is set.
            if (uid == null)
                return;

            IDevice iD = GetDevice(uid);
            if (iD != null)
            {
                // Registers the panel-wide handler, so this device's status changes arrive through
                // OperationalStatusChangedHandler.
                iD.SubscribeTo_OperationalStatusChanged(OperationalStatusChangedHandler, 0);
            }
        }

        /// <summary>
        /// Unsubscribes the device.
        /// </summary>
        /// <param name="uid">The UID.</param>
        private void UnSubscribeToDevice(DeviceUID uid)
        {
            // A device held in several groups, such as an INS, is unsubscribed once for each group
            // that contains it.
            if (uid == null)
                return;

            IDevice iD = GetDevice(uid);
            if (iD != null)
            {
                iD.UnSubscribeTo_OperationalStatusChanged(OperationalStatusChangedHandler);
            }
        } //UnSubscribeToDevice

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <param name="uid">The UID.</param>
        /// <returns>IDevice interface which is related to this UID</returns>
        private IDevice GetDevice(DeviceUID uid)
        {
            // Returns null rather than throwing while no provider is set, which lets subscribe and
            // unsubscribe run before Subscribe.
            IDevice iDevice = null;
            if (m_DeviceProvider != null)
            {
                // Controller UIDs are looked up here too; if the provider does not return them,
                // they get no per-device subscription.
                iDevice = m_DeviceProvider.GetDevice(uid);
            }
            return iDevice;
        } //GetDevice

        /// <summary>
        /// Sets the tool tip text.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="text">The text.</param>
        private void SetToolTipText(NavDeviceStatusPanelElement element, string text)
        {
            // Set tool tip text within tips dictionary itself
            m_ToolTip.SetToolTip(element, text);

            // Set tool tip within element itself - so that the text can be updated quicker
            element.SetToolTipText(text);
        } //SetToolTipText

        /// <summary>
        /// Adds the device.
        /// </summary>
        /// <param name="dUID">The d UID.</param>
        private void AddDevice(DeviceUID dUID)
        {
            // AddDevice goes through these gates in order: a null UID, a missing reference frame,
            // then the array-child rule. Only a UID that passes all three is subscribed and shown.
            if (dUID == null)
                return;

            // A device with no reference frame is never shown, even if the provider knows it.
            IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(dUID);
            if (iRF == null)
                return;

            // When LUSBL is not supported, devices whose frame parent is an ArrayReferenceFrameUID
            // are kept off the panel.
            if (!ProductSettings.SupportsLUSBL() && iRF.GetParentUID() != null
                && iRF.GetParentUID() is ArrayReferenceFrameUID)
                return;

            // _NumOperationalStatus serves as a "not read" default, which ProcessDeviceStatus
            // treats as not operational.
            OperationalStatus iDS = OperationalStatus.Unknown;

            // Subscribe to device
            SubscribeToDevice(dUID);

            // Controllers report status through GetNavControllerStatus, because the provider's
            // device list does not cover them.
            if (dUID is NavControllerDeviceUID)
            {
                // Get capability status for NCU
                iDS = m_DeviceProvider.GetNavControllerStatus(dUID);
            }
            else
            {
                // Any other UID must be known to the provider at this point; the result of
                // GetDevice is used without a null check.
                iDS = m_DeviceProvider.GetDevice(dUID).GetOperationalStatus();
            }

            // Goes through the cloak-aware overload, which then does the full per-capability
            // update.
            ProcessDeviceStatus(dUID, iDS, iRF);
        } //AddDevice

        /// <summary>
        /// Processes the operational status - Also considers cloaked
        /// </summary>
        /// <param name="dUID">UID of device</param>
        /// <param name="scs">ICapabilityStatus</param>
        /// <param name="iRF">IRefernce frame</param>
        private void ProcessDeviceStatus(DeviceUID dUID, OperationalStatus scs, IReferenceFrame iRF)
        {
            // Of all OperationalStatus values, only Operational takes this branch; NonOperational,
            // _NumOperationalStatus and everything else end up as NonOperational.
            if (scs != OperationalStatus.NonOperational
                && scs != OperationalStatus.Unknown
                && scs == OperationalStatus.Operational)
            {
                // Check to see if the Reference frame is cloaked
                if (iRF != null && iRF.GetCloak() == true)
                {
                    // TraceProblem has an empty body, so these calls have no effect.
                    TraceProblem(iRF.GetName());
                    ProcessDeviceStatus(dUID, DeviceAvailablity.OperationalButCloaked);
                }
                else
                {
                    if (iRF != null)
                        TraceProblem(iRF.GetName());

                    ProcessDeviceStatus(dUID, DeviceAvailablity.Operational);
                }
            }
            else
            {
                if (iRF != null)
                    TraceProblem(iRF.GetName());

                // The availability passed down here is only a starting value; the second overload
                // replaces it per capability whenever the cached device reports one.
                ProcessDeviceStatus(dUID, DeviceAvailablity.NonOperational);
            }
        } //ProcessDeviceStatus

        /// <summary>
        /// Trace hook for a reference frame's status; it does nothing.
        /// </summary>
        /// <param name="name">Name of reference frame</param>
        private void TraceProblem(string name)
        {
        } //TraceProblem

        /// <summary>
        /// Processes the device status.
        /// </summary>
        /// <param name="dUID">The UID.</param>
        /// <param name="availability">The availability.</param>
        private void ProcessDeviceStatus(DeviceUID dUID, DeviceAvailablity availability)
        {
            // A null UID updates nothing, but the element order is still reset at the end.
            if (dUID != null)
            {
                Type type = dUID.GetType();

                // Both the frame and a cached device are needed; if either is missing, no group
                // changes.
                IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(dUID);
                IDevice cachedDevice = m_ReferenceFrameManager.GetDevice(dUID);

                // The device comes from the reference-frame manager, not the device provider, so a
                // device known only to the provider is not updated here.
                if (cachedDevice != null && iRF != null)
                {
                    // An empty capability map leaves all groups untouched, so the availability
                    // passed in has no effect at all.
                    Dictionary<DeviceCapability, DeviceCapabilityStatus> deviceStatus = cachedDevice.GetDeviceOperationalStatus();
                    #region Dictionaries Holding Device states per nav device.
                    // Fresh maps hold only this one UID, so each UpDateDictionary call below
                    // changes one entry in its group.
                    Dictionary<DeviceUID, DeviceAvailablity> ncuddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                    Dictionary<DeviceUID, DeviceAvailablity> transceiverddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                    Dictionary<DeviceUID, DeviceAvailablity> deploymentddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                    Dictionary<DeviceUID, DeviceAvailablity> gpsddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                    Dictionary<DeviceUID, DeviceAvailablity> headingddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                    Dictionary<DeviceUID, DeviceAvailablity> insddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                    Dictionary<DeviceUID, DeviceAvailablity> attitudeddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();
                    Dictionary<DeviceUID, DeviceAvailablity> beaconddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();

                    #endregion

                    // Loop through device status
                    foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> currentDeviceCapability in deviceStatus)
                    {
                        // Capabilities are visited in dictionary order, and a later capability can
                        // overwrite the value an earlier one set for the same group.
                        CapabilityStatus status = currentDeviceCapability.Value.CurrentStatus;

                        #region Determine Device State
                        // A status missing from this switch keeps the availability from the
                        // previous capability, or the passed-in value for the first one.
                        switch (status)
                        {
                            case CapabilityStatus.Bad:
                                availability = DeviceAvailablity.NonOperational;
                                break;
                            case CapabilityStatus.Init:
                                availability = DeviceAvailablity.Initialising;
                                break;
                            // Unlike OperationalStatusChangedHandler, all four open and closed
                            // states collapse into Operational or OperationalButCloaked, so the
                            // deployment-specific states are not produced on this path.
                            case CapabilityStatus.DeploymentUpClosed:
                            case CapabilityStatus.DeploymentDownOpen:
                            case CapabilityStatus.Good:                               
                            case CapabilityStatus.DeploymentUpOpen:
                                if (iRF.GetCloak() == true)
                                    availability = DeviceAvailablity.OperationalButCloaked;
                                else
                                    availability = DeviceAvailablity.Operational;
                                break;
                        }
                        #endregion

                        #region Set Capability Functionalities
                        // The NCU branch writes for every capability, while the others require the
                        // capability that matches their group.
                        if (type == typeof(NavControllerDeviceUID))
                            ncuddiDict[dUID] = availability;

                        else if (type == typeof(TransceiverDeviceUID))
                        {
                            if (currentDeviceCapability.Key == DeviceCapability.Transceiver)
                                transceiverddiDict[dUID] = availability;
                        }
                        else if (type == typeof(DeploymentMachineDeviceUID))
                        {
                            // Deployment is filtered on DC_Deployment here, so a deployment device
                            // without that capability leaves its group unchanged.
                            if (currentDeviceCapability.Key == DeviceCapability.DeploymentMachine)
                                deploymentddiDict[dUID] = availability;
                        }
                        else if (type == typeof(PositionDeviceUID))
                        {
                            if (currentDeviceCapability.Key == DeviceCapability.Position)
                            {
                                gpsddiDict[dUID] = availability;
                            }
                                
                        }
                        else if (type == typeof(HeadingDeviceUID))
                        {
                            if (currentDeviceCapability.Key == DeviceCapability.Heading)
                                headingddiDict[dUID] = availability;
                        }
                        else if (type == typeof(INSDeviceUID))
                        {
                            // The same routing as the live handler. For example, an INS with
                            // DC_Heading Open on a cloaked frame and DC_GPS Unavailable gives
                            // heading OperationalButCloaked and INS NonOperational.
                            if (currentDeviceCapability.Key == DeviceCapability.Position)
                                insddiDict[dUID] = availability;
                            if (currentDeviceCapability.Key == DeviceCapability.PitchRoll)
                                attitudeddiDict[dUID] = availability;

                            if (currentDeviceCapability.Key == DeviceCapability.Heading)
                            {
                                headingddiDict[dUID] = availability;
                            }
                        }
                        else if (type == typeof(ScoutAHRSDeviceUID))
                        {
                            if (currentDeviceCapability.Key == DeviceCapability.PitchRoll)
                                attitudeddiDict[dUID] = availability;

                            if (currentDeviceCapability.Key == DeviceCapability.Heading)
                            {
                                headingddiDict[dUID] = availability;
                            }
                        }
                        else if (type == typeof(PitchRollDeviceUID))
                        {
                            if (currentDeviceCapability.Key == DeviceCapability.PitchRoll)
                                attitudeddiDict[dUID] = availability;

                            if (currentDeviceCapability.Key == DeviceCapability.Heading)
                            {
                                headingddiDict[dUID] = availability;
                            }
                        }
                        else if (type == typeof(BeaconDeviceUID))
                        {
                            if (currentDeviceCapability.Key == DeviceCapability.Transceiver)
                                beaconddiDict[dUID] = availability;
                        }
                        #endregion
                    }

                    // NCU
                    if (ncuddiDict.Count > 0)
                    {
                        // Only groups that received an entry are updated; the others keep whatever
                        // they showed before.
                        m_NCUDevicesDictionaryInfo.UpDateDictionary(ncuddiDict);
                    }

                    // Transceiver
                    if (transceiverddiDict.Count > 0)
                    {
                        m_TransceiverDictionaryInfo.UpDateDictionary(transceiverddiDict);
                    }

                    // Deployment
                    if (deploymentddiDict.Count > 0)
                    {
                        m_DeploymentDevicesDictionaryInfo.UpDateDictionary(deploymentddiDict);
                    }

                    // GPS
                    if (gpsddiDict.Count > 0)
                    {
                        m_GPSDevicesDictionaryInfo.UpDateDictionary(gpsddiDict);
                    }

                    // Heading
                    if (headingddiDict.Count > 0)
                    {
                        m_HeadingDevicesDictionaryInfo.UpDateDictionary(headingddiDict);
                    }

                    if (insddiDict.Count > 0)
                    {
                        m_INSDevicesDictionaryInfo.UpDateDictionary(insddiDict);
                    }

                    if (attitudeddiDict.Count > 0)
                    {
                        m_AttitudeDevicesDictionaryInfo.UpDateDictionary(attitudeddiDict);
                    }

                    if (beaconddiDict.Count > 0)
                    {
                        m_BeaconDevicesDictionaryInfo.UpDateDictionary(beaconddiDict);
                    }
                }
            }

            // Runs on every call, including the null-UID and missing-frame cases.
            SetElementOrder(null, null);
        } //ProcessDeviceStatus

        /// <summary>
        /// Called when the NavDeviceStatusPanel changes
        /// </summary>
        /// <param name="args">NavDeviceStatusPanelInternalEventArgs</param>
        private void NavDeviceStatusPanelChangeHandler(object sender, NavDeviceStatusPanelInternalEventArgs args)
        {
             // You  do dictionary interenal stuff first then fire to upper level.

             // Update tool tip
             SetToolTipText(args.Element, args.Dictionary.ToolTipText);

             // The tooltip is refreshed on every dictionary change, while the outer event fires
             // only if someone has subscribed.
             if (StatusPanelChangeEvent != null)
             {
                 // Only the element's type and current light state are passed outward; which
                 // device changed is not part of the event.
                 NavDeviceStatusPanelEventArgs changeArgs = new NavDeviceStatusPanelEventArgs(args.Element.DeviceType, args.Element.DeviceState);

                 // Fire the event for the external(for jobprocessor).
                 StatusPanelChangeEvent(this, changeArgs);
             }
        } //NavDeviceStatusPanelChangeHandler

        /// <summary>
        /// Deletes the devices.
        /// </summary>
        /// <param name="dUIDList">The d UI ds.</param>
        private void DeleteDevices(List<DeviceUID> dUIDList)
        {
            // Each UID is marked NotAvailable in a single map that every group receives, because
            // the group holding a deleted UID is not looked up here.
            Dictionary<DeviceUID, DeviceAvailablity> ncuddiDict = new Dictionary<DeviceUID, DeviceAvailablity>();

            #region Populate
            // Duplicate UIDs in the list collapse to one entry, since the map is keyed by UID.
            foreach (var dUID in dUIDList)
            {
                ncuddiDict[dUID] = DeviceAvailablity.NotAvailable;
            }
            #endregion

            #region Find and remove from Dictionary
            // NCU
            m_NCUDevicesDictionaryInfo.UpDateDictionary(ncuddiDict);

            // INS
            m_INSDevicesDictionaryInfo.UpDateDictionary(ncuddiDict);

            // Transceiver
            m_TransceiverDictionaryInfo.UpDateDictionary(ncuddiDict);

            // Deploymenet
            m_DeploymentDevicesDictionaryInfo.UpDateDictionary(ncuddiDict);

            // GPS
            m_GPSDevicesDictionaryInfo.UpDateDictionary(ncuddiDict);

            // Heading
            m_HeadingDevicesDictionaryInfo.UpDateDictionary(ncuddiDict);

            // Attitude
            m_AttitudeDevicesDictionaryInfo.UpDateDictionary(ncuddiDict);

            // Beacons
            m_BeaconDevicesDictionaryInfo.UpDateDictionary(ncuddiDict);
            #endregion

            // Reapplies the fixed element order once all eight groups have been updated.
            SetElementOrder(null, null);
        } //DeleteDevices

        /// <summary>
        /// Determines whether in a [device exists] [the specified d UID].
        /// </summary>
        /// <param name="dUID">The d UID.</param>
        /// <returns>
        /// 	<c>true</c> if in a [device exists] [the specified d UID]; otherwise, <c>false</c>.
        /// </returns>
        private bool DeviceExists(DeviceUID dUID)
        {
            // Evaluation stops at the first group that holds the UID; a UID in no group returns
            // false, and the change handler then ignores it.
            return m_NCUDevicesDictionaryInfo.DeviceInDictionary(dUID)
                || m_INSDevicesDictionaryInfo.DeviceInDictionary(dUID)
                || m_TransceiverDictionaryInfo.DeviceInDictionary(dUID)
                || m_DeploymentDevicesDictionaryInfo.DeviceInDictionary(dUID)
                || m_GPSDevicesDictionaryInfo.DeviceInDictionary(dUID)
                || m_HeadingDevicesDictionaryInfo.DeviceInDictionary(dUID)
                || m_AttitudeDevicesDictionaryInfo.DeviceInDictionary(dUID)
                || m_BeaconDevicesDictionaryInfo.DeviceInDictionary(dUID);
        } //DeviceExists

        /// <summary>
        /// Handles the Load event of the NavDeviceStatusPanel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void NavDeviceStatusPanel_Load(object sender, EventArgs e)
        {
            // Sets the order again on load, because the designer added the elements in a different
            // order.
            SetElementOrder(null, null);
        }
        #endregion
    }
}
