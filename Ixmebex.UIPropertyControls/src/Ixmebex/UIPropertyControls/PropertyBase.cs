namespace Ixmebex.UIPropertyControls
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Diagnostics;

	using Ixmebex.UI;
	using Ixmebex.UI.Helpers;
	using Ixmebex.UIControls;
	using Ixmebex.NReferenceFrame;
	using Ixmebex.Scheduler;
	using Ixmebex.Geodesy;
	using Ixmebex.DeviceManager.Interface;
	using Ixmebex.FilterMgr;
	using Ixmebex.Filters;
	using Ixmebex.Communication;

	using Ixmebex.UID;
	using Ixmebex.Helpers;

	using Ixmebex.DeviceManager.TODInterface;

	using Ixmebex.UI.Interfaces;

	using Ixmebex.Time;

	using Ixmebex.Environmental;
	using Ixmebex.INS.Interface;
	using Ixmebex.UI.Controls.Simple;
	using System.Windows.Forms;

	/// <summary>
	/// A base class for property dialogs. All property classes must inherit from this class and
	/// implement all of its functions
	/// </summary>
	public class PropertyBase : BaseUserControl
    {
        /// <summary>
        /// Include a list of UID's optionally that the control can provide to filter events
        /// to just the UIDs of interest to it. 
        /// </summary>
		private List<ReferenceFrameUID> m_ReferenceFrameUIDList = [];

        /// <summary>
        /// Interface to object that keeps a list of operations
        /// for the status panel and also keeps a list of devices
        /// whos properties need applies
        /// </summary>
        protected IScheduler m_Scheduler;

        /// <summary>
        /// Interface to the reference frame manager
        /// </summary>
        protected IReferenceFrameManager m_ReferenceFrameManager;

        /// <summary>
        /// Interface to the geodesy manager
        /// </summary>
        protected IGeodesyManager m_GeodesyManager;

        /// <summary>
        /// Interface to the filter manager
        /// </summary>
        protected IFilterManager m_FilterManager;

        /// <summary>
        /// Interface to the device provider, used for altering
        /// devices in the device manager tree
        /// </summary>
        protected IDeviceProvider m_DeviceProvider;

        /// <summary>
        /// Accessor to the UI subscription hub
        /// </summary>
        protected UISubscriptionHub m_UISubscriptionHub;

        /// <summary>
        /// Interface to the user transaction log. Used to log
        /// all transactions of a user i.e. user updates
        /// </summary>
        protected IUserTransactionLog m_UserTransactionLog;

        /// <summary>
        /// Interface to the time provider
        /// </summary>
        protected ITimeProvider m_TimeProvider;

        /// <summary>
        /// Interface to the environmental manager
        /// </summary>
        protected IEnvironmentalManager m_EnvironmentalManagerInterface;

        /// <summary>
        /// A reference to the property container data structure
        /// </summary>
        protected PropertyContainer m_PropertyContainer = null;

        /// <summary>
        /// The mask to hide the control
        /// </summary>
        protected Masker m_ControlMasker;

        /// <summary>
        /// Provides access to the masker hiding control
        /// </summary>
        public Masker ControlMasker { get { return m_ControlMasker; } }

        /// <summary>
        /// Access to and setting of the Property container
        /// </summary>
        public PropertyContainer PropertyContainer
        {
            // Plain get and set with no notification; assigning a new container does not refresh
            // any control.
            get { return m_PropertyContainer; }
            set { m_PropertyContainer = value; }
        }

        /// <summary>
        /// Access or set ReferenceFrameUIDList
        /// </summary>
        public List<ReferenceFrameUID> ReferenceFrameUIDList 
        {
            // Returns the live list, so callers that add to it change what GetUIDFromType
            // searches.
            get => m_ReferenceFrameUIDList;
            set 
            {
                // The setter copies the items into the existing list instead of replacing it, so
                // references handed out earlier stay valid. A null value leaves the list cleared
                // and then makes AddRange throw ArgumentNullException.
                m_ReferenceFrameUIDList.Clear();
                m_ReferenceFrameUIDList.AddRange(value);
            } 
        }

		/// <summary>
		/// Scratch list filled and emptied only inside DisposeElementHosts; it holds nothing
		/// between disposals.
		/// </summary>
		private List<Control> m_ToBeDisposed = [];

		/// <summary>
		/// If true, the control can be sent to Apply regardless of the UI lock state, otherwise false
		/// This is required for the Initial configuration control, which has to be set regardless of the UI lock state
		/// </summary>
		public bool CanApplyRegardlessOfUILock { get; set; } = false;

		/// <summary>
		/// Because this object implements IDisposable, the control
		/// object will mal-function so lifetime is made infinite.
		/// It is implemented manually.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			// A return other than null indicates the object's
			// default lifetime period in milliseconds. In derived class return null for infinite lifetime.
            return null;
		}

		public PropertyBase() : base()
        {
			// Debug output is flushed after every write, so trace lines are not lost if the
			// process stops while a panel is open.
			Debug.AutoFlush = true;
			InitializeComponent();
            // Double buffering paints the panel off-screen first, which reduces flicker when many
            // child controls redraw.
            this.DoubleBuffered = true;

			// SystemManager.Redundancy is static, so the event keeps a reference to this panel
			// until UnSubscribeLocal removes the handler during Dispose.
			SystemManager.Redundancy.ChangedEvent += RedundancyActivePassiveUI_ChangedEvent;
        }

		/// <summary>
		/// The UI need to be updated after UI role change, Active <-> Passive 
		/// </summary>
		public virtual void RedundancyActivePassiveUI_ChangedEvent(object? sender, EventArgs e)
		{

		}

		/// <summary>
		/// handles changing day/night colour mode
		/// </summary>
		protected override void SettingDayTimeColorsChanged()
        {
            // Passes this panel's child controls and the current colour scheme setting to the
            // combo colour helper, then lets the base class finish its own colour handling.
            UACHelper.SetProteusComboColours(this.Controls, UIControls.Properties.Settings.Default.ColourScheme);
            base.SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Some mask controls and ProteusCombos need fore/backcolor updates after a colors changed event is received
        /// </summary>
        public void UpdateUIAfterColorsChanged()
        {
            // Public entry that reruns the protected colour refresh, including any override in a
            // derived panel.
            this.SettingDayTimeColorsChanged();
        }

		/// <summary>
		/// Update the UI after reference frame manager changed (QC Polygon, etc.)
		/// </summary>
        /// <param name="args">Information about the reference frame manager change event</param>
        public virtual void UpdateUIAfterReferenceFrameManagerChanged(ReferenceFrameManagerChangedEventArgs args)
        {
        }

		/// <summary>
		/// Update the UI after scheduler (Profiler) changed
		/// </summary>
        /// <param name="args">Information about the scheduler config change event</param>
        public virtual void UpdateUIAfterSchedulerConfigChanged(SchedulerConfigChangedEventArgs args)
        {

        }

		/// <summary>
		/// Update the UI after a reference frame changed (i.e. Nav version, new settings, polygon created, etc.)
		/// </summary>
        /// <param name="args">Information about the reference frame change event</param>
        public virtual void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            
        }

        /// <summary>
        /// Update the UI after the reference frame parent(s) changed (devices moved to New device, etc.)
        /// </summary>
        /// <param name="args">Information about the reference frame parent change event</param>
        public virtual void UpdateUIAfterReferenceFrameParentChanged(ReferenceFrameParentChangedEventArgs args)
        {
        }

		/// <summary>
		/// Update the UI after a device property change event
		/// </summary>
        /// <param name="args">Information about the device property update event</param>
        public virtual void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
        }

		/// <summary>
		/// Update the UI after device instances ready. Typically when the SIM starts this occurs
		/// </summary>
        /// <param name="args">Information about the device instance ready event</param>
        public virtual void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {

        }

        /// <summary>
        /// Watch for filter events that affect a reference frame position. the After
        /// version happens when the event has been processed by the reference frame view
        /// </summary>
        /// <param name="args">Information about the reference frame position change event</param>
        public virtual void UpdateUIAfterReferenceFramePositionChanged(ReferenceFramePositionChangedEventArgs args)
        {
        }

		/// <summary>
		/// Update the UI after the positioning tree has changed
		/// </summary>
		public virtual void UpdateUIAfterPositioningTreeChanged()
        {

        }

		/// <summary>
		/// Once a property control subscribes for UI event updates (Observation, Attitude or Event)
		/// It gets this notification when the change arrives 
		/// </summary>
        /// <param name="args">Information about the device observation event</param>
        public virtual void UpdateUIWithDeviceObservation(DeviceObservationEventArgs args)
        {

        }

        /// <summary>
        /// Update the UI after a nav controller property has been set. This occurs when an event is
        /// sent to the reference frame manager or an event is received (i.e. via ICommunication)
        /// </summary>
        /// <param name="args">Information about the nav controller property update event</param>
        public virtual void UpdateUIAfterNavControllerPropertyChanged(NavControllerPropertyUpdateEventArgs args)
        {
        }

        /// <summary>
        /// Update the UI after a trigger in from the TOD device
        /// </summary>
        /// <param name="args">Information about the trigger event</param>
        public virtual void UpdateUIAfterTODTriggerIn(TriggerInEventArgs args)
        {

        }

        /// <summary>
        /// Update the UI after the time string received from the TOD device
        /// </summary>
        /// <param name="args">Information about the TOD time string event</param>
        public virtual void UpdateUIAfterTODTimeString(TODTimeStringEventArgs args)
        {

        }

        /// <summary>
        /// Update the UI after the Frame of Reference changed in the Fleet view. Used
        /// to force the controls to update their display
        /// </summary>
        public virtual void UpdateUIAfterFrameOfReferenceChanged()
        {
        }

        /// <summary>
        /// Invoked when the controls Apply button is pushed. Provides for device specific applies. Note this does not
		/// apply changed settings to the physical device but just to the local device
		/// </summary>
        /// <param name="bDontApplyToPhysicalDevice"></param>
        /// <returns></returns>
        public virtual bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // The base panel has nothing of its own to apply and reports true; overrides write
            // their controls and return their own result.
            return true;
        }
        /// <summary>
        /// Invoked when any checks should be applied to settings e.g. server phys/virt. ips overlap etc.
        /// Virtual just returns string.empty with no checks, should be overriden in the controls that need checks added.
        /// </summary>
        /// <returns></returns>
        public virtual string TestForInvalidSettings()
        {
            // An empty string means no conflict was found; overrides return a non-empty message
            // when their settings clash.
            return string.Empty;
        }

        /// <summary>
        /// Subscribe the control to the updates it needs. Does nothing in the base class
        /// </summary>
        public virtual void Subscribe()
        {
        }

		/// <summary>
		/// Static, so every property panel in the process shares this one pending-apply queue.
		/// Entries stay until ApplyDeviceProperties sends and clears them.
		/// </summary>
		private static List<DeviceProperties> s___DevicePropertiesToApply = [];

		/// <summary>
		/// Old device properties should not be applied, instead the user changes should be applied to keep the order correct + preserve other changes
		/// If the UID already exists on the list, then we don't need to add it. In theory the same UID should not exist in this list twice, but does
		/// </summary>
		/// <param name="devicePropertiesToApply"></param>
		protected static void AddDevicePropertiesToApplyQueue(List<DeviceProperties> devicePropertiesToApply)
		{
			// Any exception goes to WindowsEvent.Log and ends the loop. Entries added before the
			// failure stay queued and later ones in the input are dropped.
			try
			{
				// A null list or null entries are ignored.
				if (devicePropertiesToApply != null)
				{
					foreach (DeviceProperties deviceProperties in devicePropertiesToApply)
					{
						if (deviceProperties != null)
						{
							DeviceUID? deviceUID = deviceProperties.DeviceUID;
							bool amIAlreadyOnTheList = false;

							// Linear search by DeviceUID with ==. The first entry queued for a
							// device wins, and later DeviceProperties for the same UID are not
							// added. Example: queue [A]; adding [A2, B], where A2 has A's UID,
							// leaves [A, B].
							for (int i = 0; i < s___DevicePropertiesToApply.Count; i++)
							{
								if (s___DevicePropertiesToApply[i].DeviceUID == deviceUID)
								{
									amIAlreadyOnTheList = true;
									break;
								}
							}

							if (amIAlreadyOnTheList == false)
							{
								s___DevicePropertiesToApply.Add(deviceProperties);
							}
						}
					}
				}
			}
			catch (Exception exc) ///  Invalid Actions
			{
				WindowsEvent.Log(exc);
			}
		}

		/// <summary>
		/// Applies a list of device properties to the device provider
		/// </summary>
		/// <param name="iDpc"></param>
		public static void ApplyDeviceProperties(IDevicePropertyController iDpc)
        {
			// The controller receives a copy, so the Clear on the next line does not empty the
			// list it was given. Example: queue [A, B] goes to UpdateDeviceProperties as a new
			// list [A, B], and the queue then holds nothing.
			iDpc.UpdateDeviceProperties(new List<DeviceProperties>(s___DevicePropertiesToApply));
            // Clearing afterwards means the next batch starts empty. If UpdateDeviceProperties
            // throws, this line is not reached and the queue keeps its entries.
            s___DevicePropertiesToApply.Clear();
		}

        /// <summary>
        /// Gets the DeviceProperties associated with the DeviceUID if they are still pending, otherwise null.
        /// </summary>
        /// <param name="deviceUID"></param>
        /// <returns></returns>
        public static DeviceProperties? GetPropertiesPendingApply(DeviceUID deviceUID)
        {
            // Returns the first queued entry whose DeviceUID equals the argument, or null when
            // nothing for that device is waiting.
            return s___DevicePropertiesToApply.FirstOrDefault(x => x.DeviceUID == deviceUID);
        }

        /// <summary>
        /// Incoming parameters are references to commonly used data servers
        /// </summary>
        public virtual void Initialize(IReferenceFrameManager iRFM,
                                IGeodesyManager iGM,
                                IFilterManager iFM,
                                IDeviceProvider iDP,
                                IScheduler iSched,
                                UISubscriptionHub hub,
                                IUserTransactionLog log,
                                ITimeProvider itp,
                                IEnvironmentalManager em)
        {
            // Stores the service references only. This must run before any Populate or Apply
            // helper, since those call m_DeviceProvider and m_UserTransactionLog directly.
            m_Scheduler = iSched;
            m_ReferenceFrameManager = iRFM;
            m_GeodesyManager = iGM;

			// Retain a copy of the filter manager during initialization
			m_FilterManager = iFM;
			m_DeviceProvider = iDP;
            m_UISubscriptionHub = hub;
            m_UserTransactionLog = log;
            m_TimeProvider = itp;
            m_EnvironmentalManagerInterface = em;
        }

        /// <summary>
        /// Get a referenceframeUID in our list from it's type
        /// </summary>
        /// <param name="UIDType"></param>
        /// <returns></returns>
        public ReferenceFrameUID? GetUIDFromType(Type UIDType)
        {
            // Only an exact runtime type match counts; an instance of a subclass of UIDType is not
            // returned. The first match in list order wins, and null means none matched.
            ReferenceFrameUID? refUID = null;
            foreach (var uid in m_ReferenceFrameUIDList)
            {
                if (uid.GetType() == UIDType)
                {
                    refUID = uid;
                    break;
                }
            }
            return refUID;
        }

        /// <summary>
        /// Common code to update combos holding sensor types
        /// </summary>
        /// <param name="typeCombo"></param>
        /// <param name="iDevice"></param>
        protected virtual void UpdateTypeComboFromAvailableDeviceTypes(ProteusCombo typeCombo, IDevice? iDevice)
        {
            // Asks the provider for the types valid for this device's UID and replaces the combo
            // contents with them.
            var deviceTypes = m_DeviceProvider.GetDeviceTypes(iDevice.UID);

            typeCombo.Clear();

            // The items are boxed to object because AddRange takes an object array.
            object[] types = deviceTypes.Cast<object>().ToArray();
            typeCombo.AddRange(types);

            // The current type is selected only when the device has one. Otherwise the combo keeps
            // whatever selection Clear left.
            if (iDevice.DeviceType != null)
            {
                typeCombo.SelectedItem = iDevice.DeviceType;
            }
        }

        /// <summary>
        /// Show the name of reference frame iRF in the text box. Beacons show their prefix instead
        /// </summary>
        /// <param name="nameTextBox"></param>
        /// <param name="iRF"></param>
        protected void UpdateName(StandardTextBox nameTextBox, IReferenceFrame iRF)
        {
            // Beacon frames show their prefix instead of a name. ApplyName uses the same rule in
            // reverse, so the value shown here is the one written back.
            if (iRF.GetUID() is BeaconDeviceUID)
            {
                IDeviceReferenceFrame? deviceRF = iRF as IDeviceReferenceFrame;
                nameTextBox.Text = deviceRF.GetBeaconPrefix();
                return;
            }
            nameTextBox.Text = iRF.GetName();
        }

        /// <summary>
        /// Update the primary serial port settings from the device provider
        /// </summary>
        /// <param name="iDevice">The IDevice object to update primary port settings from</param>
        /// <param name="portCombo">Reference to the port combo box on the property control</param>
        /// <param name="baudCombo">Reference to the baud rate combo on the property control</param>
        /// <param name="dpsCombo">Reference to the data parity stop bits combo on the property control</param>
        /// <param name="bRemoveLodeStarPorts">COM ports normally include any Lodestar USB ports. This option removes the Lodestar USB ports from the list of available ports.</param>
        protected virtual void PopulatePrimaryRS232Settings(IDevice iDevice, ProteusCombo portCombo, ProteusCombo baudCombo, ProteusCombo dpsCombo, bool bRemoveLodeStarPorts = false)
        {
            // Port, then baud, then framing. Each call reads the primary port settings again, and
            // an exception in any of them is logged and skips the rest.
            try
            {
                PopulatePrimaryPortComboBoxAndSetSelection(iDevice, portCombo, bRemoveLodeStarPorts);
                PopulatePrimaryBaudRateComboBoxAndSetSelection(iDevice, baudCombo);
                PopulatePrimaryDataParityStopComboBoxAndSetSelection(iDevice, dpsCombo);
            }
            catch (Exception exc) ///  Invalid Actions
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Update the primary ethernet settings from the device provider
        /// </summary>
        /// <param name="iDevice">The IDevice object to update the primary ethernet settings from</param>
        /// <param name="ipAddress">The property control that contains the IP address of the transmit port</param>
        /// <param name="txPort">The property control that contains the transmit port number</param>
        /// <param name="rxPort">The property control that contains the receive port number</param>
        /// <param name="ipAddress2">The property control that contains the IP address of the receive port</param>
        /// <param name="multiBox">Optional control that contains the multiplexed ip address.</param>
        protected virtual void PopulatePrimaryEthernetSettings(IDevice iDevice, IPv4AddressControl ipAddress, NumericBox txPort, NumericBox rxPort, IPv4AddressControl? ipAddress2 = null, ProteusCombo? multiBox = null)
        {
            try
            {
                // The primary port's name string carries the Ethernet settings. Only a name
                // recognised as UDP settings is decoded; any other name leaves the controls
                // unchanged.
                ICommunicationDevice iPortSettings = m_DeviceProvider.GetDataPortSettings(iDevice.UID, PortAllocation.Primary);
                if (iPortSettings != null)
                {
                    string oString = iPortSettings.GetName();
                    bool bIsUDPSettings = EthernetHelpers.IsUDPSettings(oString);
                    if (bIsUDPSettings == true)
                    {
                        UDPSettings udpSettings = EthernetHelpers.DecodeUDPString(oString);
						// IPAddress.Parse throws FormatException on a malformed address. The catch
						// below logs it, and controls not yet filled keep their old values.
						ipAddress.IPAddress = System.Net.IPAddress.Parse(udpSettings.TransmitIPAddress);
						// The receive address and the multiplexed port selection are filled only
						// when the caller passed those optional controls.
						if (ipAddress2 != null)
						{
							ipAddress2.IPAddress = System.Net.IPAddress.Parse(udpSettings.ReceiveIPAddress);
						}
						txPort.Value = udpSettings.TxPort;
						rxPort.Value = udpSettings.RxPort;
						if (multiBox != null)
                        {
                            multiBox.SelectedItem = udpSettings.NSHPowerPort;
                        }
                    }
                }
            }
            catch (Exception exc) ///  Invalid Actions
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Fills the port combo and selects the device's current primary port when it is a named
        /// non-UDP port.
        /// </summary>
        protected virtual void PopulatePrimaryPortComboBoxAndSetSelection(IDevice iDevice, ProteusCombo portCombo, bool bRemoveLodeStarPorts = false)
        {
            ICommunicationDevice iPortSettings = m_DeviceProvider.GetDataPortSettings(iDevice.UID, PortAllocation.Primary);
            // Starts as a reset. It is cleared only when the current primary port has a non-empty
            // name without "UDP". So a missing port, a blank name or a UDP name all force the user
            // to pick a port.
            bool bUACReset = true;
            string portName = string.Empty;
            if (iPortSettings != null)
            {
                portName = iPortSettings.GetName();
                if (!string.IsNullOrEmpty(portName) && portName.Contains("UDP") == false)
                {
                    bUACReset = false;
                }
            }
            portCombo.Clear();
            IINS? iINS = iDevice as IINS;

            List<string> portList = [];
            // A standalone INS gets only the serial ports, with false passed to the lookup. Other
            // devices pass ProductSettings.SupportsPCSerialPorts and, unless the caller asks to
            // remove them, also get the Lodestar ports.
            if (iINS != null && iINS.IsStandalone == true)
            {
                portList.AddRange(m_DeviceProvider.GetAvailableSerialPorts("Serial", false));
				portCombo.AddRange([.. portList.Cast<object>()]);
			}
            else
            {
                portList.AddRange(m_DeviceProvider.GetAvailableSerialPorts("Serial", ProductSettings.SupportsPCSerialPorts));
                if (!bRemoveLodeStarPorts)
                {
                  portList.AddRange(m_DeviceProvider.GetAvailableSerialPorts("Lodestar"));
                }
				portCombo.AddRange([.. portList.Cast<object>()]);
			}

            // If they are UDP or blank ensure they are forced to select the COM port to
            //  fully switch it - no further setup will be necessary however if they
            //  really do want UDP.
            // If it isn't blank and isn't UDP, simply select the previously operating port
            if (bUACReset == true)
            {
                // With no selection and UserModified set, ApplyPortSettings still skips assignment
                // because the selection is null. Nothing changes until the user chooses a port.
                // The change event raised next carries ChangeType2.EnabledChange.
                portCombo.SelectedItem = null;
                portCombo.UserModified = true;
                portCombo.FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.EnabledChange, this));
            }
            else
            {
                // Selects the saved name. If that name is not in the freshly built list, the
                // combo's own rules decide what is shown.
                portCombo.SelectedItem = portName;
            }
        }

        protected virtual void PopulatePrimaryBaudRateComboBoxAndSetSelection(IDevice iDevice, ProteusCombo baudCombo)
        {
            baudCombo.Clear();
            // The combo offers only PortSettings.RestrictedBaudrates. A device baud rate outside
            // that set is not added.
            baudCombo.AddRange(PortSettings.RestrictedBaudrates);

            // Only use the values currently in use on the device if the port is a
            //  serial port, i.e. the naming is not Internet Protocol.
			bool shoulDefault = false;

			ICommunicationDevice iPortSettings = m_DeviceProvider.GetDataPortSettings(iDevice.UID, PortAllocation.Primary);
            if (iPortSettings != null)
            {
                string oString = iPortSettings.GetName();
                if (!string.IsNullOrEmpty(oString) && oString.Contains("UDP") == false)
                {
                    // The selection is the device's current baud rate. ApplyPrimaryRS232Settings
                    // later casts the selection to int, so the item type must match.
                    baudCombo.SelectedItem = iPortSettings.BaudRate;
                }
                else
                {
					// A blank or UDP name has no meaningful serial rate, so the default branch
					// below runs.
					shoulDefault = true;
				}
			}
			else
			{
				shoulDefault = true;
			}

			if (shoulDefault == true)
			{
				// If it is UDP select a reasonable default for RS232, forcing
				//  yourself to set again if you change it to another port on this
				//  tab
				baudCombo.SelectedItem = 9600;      // Reasonable default
				// Marking the combo modified and raising the change event flags the default as a
				// pending user change, so the user sees it as set and must confirm or change it.
				baudCombo.UserModified = true;
				baudCombo.FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.EnabledChange, this));
			}
        }

        protected virtual void PopulatePrimaryDataParityStopComboBoxAndSetSelection(IDevice iDevice, ProteusCombo dpsCombo)
        {
            dpsCombo.Clear();
            // Items are the description strings of the DataParityStop values. The selection below
            // is made with the same description form so it matches an item.
            dpsCombo.AddRange(UIControls.GeneralUIHelpers.GetDataParityStopBitOptions());

            bool bDefaultDPS = false;

            // Only use the values currently in use on the device if the port is a
            //  serial port, i.e. the naming is not Internet Protocol.
            ICommunicationDevice iPortSettings = m_DeviceProvider.GetDataPortSettings(iDevice.UID, PortAllocation.Primary);
            if (iPortSettings != null)
            {
                string oString = iPortSettings.GetName();
                if (!string.IsNullOrEmpty(oString) && oString.Contains("UDP") == false)
                {
                    // Converts the device's current DataParityStop enum value to its description
                    // text so it matches a combo item.
                    dpsCombo.SelectedItem = iPortSettings.DataParityStop.GetDescriptionAttributeFromEnumValue();
                }
                else
                {
                    bDefaultDPS = true;
                }
            }
            else
            {
                bDefaultDPS = true;
            }

            if (bDefaultDPS)
            {
                // If it is UDP select a reasonable default for RS232, forcing
                //  yourself to set again if you change it to another port on this
                //  tab
                dpsCombo.SelectedItem = "8-N-1"; // Reasonable default
                // As with the baud default, the framing default is marked as a user change and
                // announced with an EnabledChange event.
                dpsCombo.UserModified = true;
                dpsCombo.FireUACChangeEvent(this, new UACChangeEventArgs2(ChangeType2.EnabledChange, this));
            }
        }

        /// <summary>
        /// Apply the primary serial port settings to the IDevice
        /// </summary>
        /// <param name="iDevice">The IDevice object to apply settings to</param>
        /// <param name="portCombo">Reference to the port combo box on the property control</param>
        /// <param name="baudCombo">Reference to the baud rate combo on the property control</param>
        /// <param name="dpsCombo">Reference to the data parity stop bits combo on the property control</param>
        protected virtual void ApplyPrimaryRS232Settings(IDevice iDevice, ProteusCombo portCombo, ProteusCombo baudCombo, ProteusCombo dpsCombo)
        {
            // The port is assigned first, and then the current settings are read again. Baud and
            // framing therefore pair with whatever channel the new port assignment produced.
            try
            {
                if (iDevice != null)
                {
                    ApplyPortSettings(iDevice, portCombo, PortAllocation.Primary);

                    ICommunicationDevice iCurrentSettings = m_DeviceProvider.GetDataPortSettings(iDevice.UID, PortAllocation.Primary);
                    if (iCurrentSettings != null)
                    {
                        // Baud and framing are not gated on UserModified, unlike the port. Any
                        // non-zero baud and any non-empty framing selection is written and logged
                        // on every call.
                        int iAppliedBaudrate = iCurrentSettings.BaudRate;
                        if (baudCombo.SelectedItem != null)
                        {
                            int iBaudrate = (int)baudCombo.SelectedItem;
                            // A zero baud is skipped, so it never reaches the device.
                            if (iBaudrate != 0)
                            {
                                // Only the baud rate changes here. Data bits, parity, stop bits
                                // and DataParityStop are passed through from iCurrentSettings.
                                iDevice.SetSerialPortSettings(iBaudrate, iCurrentSettings.Databits, iCurrentSettings.Parity, iCurrentSettings.Stopbits, iCurrentSettings.DataParityStop);
                                m_UserTransactionLog.LogUserTransaction("Change Device " + iDevice.Name, "Baud Rate=", iBaudrate.ToString());
                                iAppliedBaudrate = iBaudrate;
                            }
                        }

                        if (dpsCombo.SelectedItem != null)
                        {
                            string? sDataBitsParityStopBits = dpsCombo.SelectedItem as string;
                            if (!string.IsNullOrEmpty(sDataBitsParityStopBits))
                            {
                                // Maps the selected description back to its enum value. The baud
                                // is the one just applied above, and the other fields are taken
                                // from iCurrentSettings.
                                DataParityStop dps = (DataParityStop)EnumSupport.GetEnumFromDescriptionAttribute(typeof(DataParityStop), sDataBitsParityStopBits);
                                iDevice.SetSerialPortSettings(iAppliedBaudrate, iCurrentSettings.Databits, iCurrentSettings.Parity, iCurrentSettings.Stopbits, dps);
                                m_UserTransactionLog.LogUserTransaction("Change Device " + iDevice.Name, "DataParityStop=", sDataBitsParityStopBits);
                            }
                        }
                    }
                }
            }
            catch (Exception exc) ///  Invalid Actions
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Apply the selected port to the iDevice object
        /// </summary>
        /// <param name="iDevice">The iDevice we are configuring</param>
        /// <param name="portCombo">The com port combo box</param>
        /// <param name="portAllocation">An enum corresponding to the primary or secondary port</param>
        protected virtual void ApplyPortSettings(IDevice iDevice, ProteusCombo portCombo, PortAllocation portAllocation)
        {
            try
            {
                // Gated on UserModified, so an untouched combo never reassigns the channel. A
                // reset combo with a null selection is also skipped below.
                if ((iDevice != null) && portCombo.UserModified == true)
                {
                    object newPortSetting = portCombo.SelectedItem;

                    if (newPortSetting != null)
                    {
                        // The selected item's text becomes the channel name, for example a port
                        // shown as "COM3" is assigned as "COM3".
                        string portname = newPortSetting.ToString();
                        // The assignment is logged only after the provider call returns. An
                        // exception skips the log entry and goes to WindowsEvent.Log.
                        m_DeviceProvider.AssignDataChannel(iDevice.UID, portname, portAllocation);
                        m_UserTransactionLog.LogUserTransaction("Change Device " + iDevice.Name, "COM Port=", portname.ToString());
                    }
                }
            }
            catch (Exception exc) ///  Invalid Actions
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Applies the instance type that the device is to be operated in
        /// </summary>
        /// <param name="typeCombo"></param>
        /// <param name="iDevice"></param>
        /// <param name="iRF"></param>
        /// <returns></returns>
        protected virtual bool ApplyDeviceType(ProteusCombo typeCombo, IDevice? iDevice, IReferenceFrame? iRF)
        {
            // Returns true only when a type was written, so callers can tell whether the device
            // instance type changed.
            bool bChanged = false;
            if (typeCombo.UserModified)
            {
                // Items that are not a Type give null through the as-cast, and then nothing is
                // applied and false is returned.
                Type? tSelectedDeviceType = typeCombo.SelectedItem as Type;
                if (tSelectedDeviceType != null)
                {
                    // The instance type is set on the provider by device UID. The log line names
                    // the reference frame, not the device.
                    m_DeviceProvider.SetDeviceInstanceType(iDevice.UID, tSelectedDeviceType);
                    m_UserTransactionLog.LogUserTransaction("Change Device " + iRF.GetName(), "Type", tSelectedDeviceType.ToString());
                    bChanged = true;
                }
            }
            return bChanged;
        }

        /// <summary>
        /// Apply name to reference frame iRF
        /// </summary>
        /// <param name="nameTextBox"></param>
        /// <param name="iRF"></param>
        /// <returns></returns>
        protected bool ApplyName(StandardTextBox nameTextBox, IReferenceFrame iRF)
        {
            // Returns true when the user edited the box, even though each branch below writes the
            // name differently.
            bool bChanged = false;
            if (nameTextBox.UserModified == true)
            {
                var uid = iRF.GetUID();

                // Logged before the write, with the frame's old name and the new text, so the
                // entry records both values.
                this.m_UserTransactionLog.LogUserTransaction("Change " + nameTextBox.Text, "Name", iRF.GetName(), nameTextBox.Text);
                if (uid is BeaconDeviceUID)
                {
                    (iRF as IDeviceReferenceFrame).SetBeaconPrefix(nameTextBox.Text);
                }
                else if (uid is INSDeviceUID)
                {
                    // For an INS the same text also renames every child frame whose UID is a
                    // TransceiverDeviceUID. Other children keep their names.
                    iRF.SetName(nameTextBox.Text);
                    // Also change the name of the beacon(s)
                    foreach (ReferenceFrameUID xdrUID in iRF.GetChildren())
                    {
                        // Each child UID is resolved through the reference frame manager, so this
                        // relies on Initialize having set m_ReferenceFrameManager.
                        IReferenceFrame childRF = m_ReferenceFrameManager.GetReferenceFrame(xdrUID);
                        var childUid = childRF.GetUID();
                        if (childUid is TransceiverDeviceUID)
                        {
                            childRF.SetName(nameTextBox.Text);
                        }
                    }
                }
                else
                {
                    // Every other frame type takes the text as its name directly.
                    iRF.SetName(nameTextBox.Text);
                }
                bChanged = true;
            }
            return bChanged;
        }

        /// <summary>
        /// Go through the control and undo all modifications
        /// </summary>
        protected void UndoAllModifications()
        {
            // Hands the panel's child collection to the shared helper that reverts each modified
            // control.
            UIControls.Helpers.UndoModifictation_ForChildren(this.Controls);
        }

        /// <summary>
        /// note 'Rules' ignore
        /// </summary>
        private void UnSubscribeLocal()
        {
            // Removes the handler added in the constructor, so the static redundancy event no
            // longer keeps a reference to this panel after disposal.
            SystemManager.Redundancy.ChangedEvent -= RedundancyActivePassiveUI_ChangedEvent;
        }

        /// <summary>
        /// This method will recursively dispose of any and all element hosts associated with the form using the DisposeRecursive method below.
        /// This should prevent hanging UI issues that arise from a WPF control below a winforms control while disposing.
        /// </summary>
        private void DisposeElementHosts()
        {
            // Collects every descendant control first and only then disposes them. Disposing while
            // walking would change the collections being enumerated.
            m_ToBeDisposed.Clear();
            DisposeRecursive(this.Controls);

            foreach (Control control in m_ToBeDisposed)
            {
                try
                {
                    // An exception from one control is swallowed so the remaining controls in the
                    // list are still disposed.
                    control.Dispose();
                }
                catch (Exception)
                {
                    // We do not want to handle this is any way and allow the thread to continue. It is dying anyway so we want shutdown to continue.
                }
            }

            // Empties the list so it does not keep references to disposed controls.
            m_ToBeDisposed.Clear();
        }

        /// <summary>
        /// Recursively access any child controls to search for Element hosts / winform controls.
        /// Any winforms control found is added to the list to prevent control blocking issue on dispose.
        /// </summary>
        /// <param name="collection"></param>
        private void DisposeRecursive(Control.ControlCollection collection)
        {
            // Children are added before their parent, so disposal runs bottom-up. Example: a
            // GroupBox holding a TextBox yields [TextBox, GroupBox], and the TextBox is disposed
            // first.
            foreach (Control control in collection)
            {
                if (control.Controls != null && control.Controls.Count > 0)
                {
                    DisposeRecursive(control.Controls);
                }
                m_ToBeDisposed.Add(control);
            }
        }

        /// <summary>
        /// Container that owns the tooltip created in InitializeComponent; Dispose disposes it
        /// along with the tooltip.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;
        /// <summary>
        /// Dispose the object here
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing == true)
            {
                // Unsubscribing comes before the control tree is torn down, so no redundancy
                // callback reaches a panel whose children are being disposed. The base class
                // disposes last.
                UnSubscribeLocal();
                DisposeElementHosts();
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
            this.components = new System.ComponentModel.Container();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.AutoPopDelay = 5000;
            this.m_ToolTip.InitialDelay = 100;
            this.m_ToolTip.ReshowDelay = 100;
            this.m_ToolTip.ShowAlways = true;
            // 
            // PropertyBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Name = "PropertyBase";
            this.Size = new System.Drawing.Size(430, 400);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Shared tooltip for derived panels. InitializeComponent sets it to appear after 100 ms,
        /// stay for 5 s and show even when the panel is inactive.
        /// </summary>
        protected System.Windows.Forms.ToolTip m_ToolTip;
    }
}
