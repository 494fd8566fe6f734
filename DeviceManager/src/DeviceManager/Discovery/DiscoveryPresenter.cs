/*
 * Drives a beacon discovery screen. A view attaches through ConnectView, fills its combo boxes
 * from the enumerator methods, and sets the transceiver, signal type and beacon type through the
 * three Current properties. Setting CurrentTransceiver subscribes DiscoveryEventsHandler to that
 * transceiver's discovery events, so results started by DiscoverBeacons arrive on a pool thread.
 * There they are merged into one shared list under a reader-writer lock, and a cloned copy is
 * pushed to the view. IdentifyBeacons queries undecided entries on a background thread and merges
 * the answers back through the same path, while ImportBeacons checks the beacon limit, warns about
 * beacons that will take the default type, and hands the chosen entries to the reference frame
 * manager. Nearly every public member catches and logs its own exceptions, so failures go to the
 * event log rather than to the view.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DeviceManager.Interface;
using Ixmebex;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;

namespace DeviceManager.Discovery
{
    //--------------------------------------------------------------------------
    public class DiscoveryPresenter : DeviceInterfaces.Discovery.IDiscoveryPresenter, IPresenter<DeviceInterfaces.Discovery.IDiscoveryPresenter, DeviceInterfaces.Discovery.IDiscoveryView>
    {
        /// <summary>
        /// Set by ConnectView and used for messages and beacon list updates, so the view must be
        /// connected before discovery, identify or import run.
        /// </summary>
        private DeviceInterfaces.Discovery.IDiscoveryView m_DiscoveryView;
        private IDeviceProvider m_DeviceProvider;
        private IReferenceFrameManager m_ReferenceFrameManager;
        private ITransceiver m_Transceiver;
        /// <summary>
        /// Every beacon heard in this session, one entry per address and frequency band pair.
        /// Entries get fresh handles after each merge, and the view refers to rows by those
        /// handles.
        /// </summary>
        private List<DiscoveredBeacon> m_CurrentDiscoveredBeaconsList = new List<DiscoveredBeacon>();
        /// <summary>
        /// Starts as None, which the offered signal types exclude, so the first call to
        /// FrequencyBandComboBox_ContentEnumerator replaces it with the first offered type.
        /// </summary>
        private SignalType m_SignalType = SignalType.None;
        /// <summary>
        /// Beacon type that imported entries take when ImportAsDefaultBeacon is set. It is also
        /// checked to pick the discovery frequency band and to relabel identify results.
        /// </summary>
        private DeviceTypeInformation m_sixGBeaconInformation;
        /// <summary>
        /// Read from the job settings and left at 0 if it can't be read. Both the discovery timeout
        /// and the two-way range time derive from it.
        /// </summary>
        private double m_dOperatingRangeMetres;
        /// <summary>
        /// Guards the merge and the cloning of the discovered list. The merge is reached from the
        /// discovery event thread and from the identify thread, so both writers go through this
        /// lock.
        /// </summary>
        private LevelledReaderWriterLockSlim m_DiscoveredBeaconsLock = new LevelledReaderWriterLockSlim(0.5, "m_DiscoveredBeaconsLock");

        public DiscoveryPresenter(IDeviceProvider iDeviceProvider, IReferenceFrameManager iRFM)
        {
            try
            {
                m_DeviceProvider = iDeviceProvider;
                m_ReferenceFrameManager = iRFM;

                // The product setting decides which type is preferred. If that type is not among
                // the available 6G beacon types, the first available one is used; if none are
                // available the field stays null.
                Type defaultType = ProductSettings.SupportsAvtrak6NanoBeacons ? typeof(AvTrak6Nano) : typeof(Compatt6);

                List<DeviceTypeInformation> all6GBeacon = GetAllSixGBeaconInformation();

                m_sixGBeaconInformation = all6GBeacon.Find(o => (o.Type == defaultType));

                if (null == m_sixGBeaconInformation && all6GBeacon.Count > 0)
                    m_sixGBeaconInformation = all6GBeacon[0];

                ApplicationSerializer Serializer = ApplicationSerializer.Open(false);
                if (null != Serializer)
                {
                    try
                    {
                        // InvariantCulture keeps the parse independent of the machine's decimal
                        // separator, e.g. "1500.5" reads as 1500.5 on any locale. A failed parse
                        // is only logged, so the range stays 0.
                        m_dOperatingRangeMetres = double.Parse(Serializer.GetSettingsData("Job", "DefaultOperatingDepthMetres"), CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }

                m_Transceiver = null;

                // Picks the first transceiver with a non-null GetType4DeviceInterface result.
                // Assigning the field rather than the property makes no discovery subscription
                // here; events only flow once CurrentTransceiver is set.
                foreach (ITransceiver Current in m_DeviceProvider.GetDeviceListByType<ITransceiver>())
                {
                    if (Current.GetType4DeviceInterface() != null)
                    {
                        m_Transceiver = Current;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public List<object> TransceiverComboBox_ContentEnumerator(object sender)
        {
            List<object> Items = new List<object>();
            try
            {
                // Uses the same filter as the constructor, so the transceiver chosen there is
                // drawn from the same set the view is offered.
                foreach (ITransceiver Current in m_DeviceProvider.GetDeviceListByType<ITransceiver>())
                {
                    if (Current.GetType4DeviceInterface() != null)
                        Items.Add(Current);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return Items;
        }

        public List<object> FrequencyBandComboBox_ContentEnumerator(object sender)
        {
            List<object> Items = new List<object>();

            try
            {
                // Descriptions listed here are removed from the signal types offered to the view.
                List<string> Unwanted = new List<string>(){ "None",
                                                            "OBC",
                                                            "Navigation Channel (WB2)",
                                                            "Navigation Channel (WB2+)",
                                                            "Ixmebex Tone",
                                                            "AODC",
                                                            "HPR 300/400",
                                                            "QuickSet (WB1)",
                                                            "QuickSet (WB2)",
                                                            "SST",
                                                            "VLCT",
                                                            "All" };
                foreach (string Current in EnumSupport.GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(typeof(SignalType), Unwanted))
                {
                    Items.Add(Current);
                }

                // If the current signal type's description is not offered, the first offered entry
                // becomes current; e.g. the initial None is excluded above, so the first entry is
                // selected. With an empty list the current value is left unchanged.
                string Sel = EnumSupport.GetDescriptionAttributeFromEnumValue(CurrentSignalType);
                if (!Items.Contains(Sel))
                {
                    string Scc = Items.Count > 0 ? Items[0] as string : "";
                    if (!string.IsNullOrEmpty(Scc))
                        CurrentSignalType = (SignalType)EnumSupport.GetEnumFromDescriptionAttribute(typeof(SignalType), Scc);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return Items;
        }

        public List<object> BeaconTypeComboBox_ContentEnumerator(object sender)
        {
            List<object> Items = new List<object>();

            try
            {
                // Same filtered list the constructor chose its default from, so CurrentBeaconType
                // starts as one of these items whenever any exist.
                List<DeviceTypeInformation> ListOfDevTypes = GetAllSixGBeaconInformation();

                if (ListOfDevTypes != null && ListOfDevTypes.Count > 0)
                {
                    foreach (DeviceTypeInformation Current in ListOfDevTypes)
                    {
                        Items.Add(Current);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return Items;
        }

        private List<DeviceTypeInformation> GetAllSixGBeaconInformation()
        {
            // Beacon types from the provider, reduced to those flagged as 6G and then with two
            // specific types removed. Each call queries the provider afresh.
            return m_DeviceProvider.GetAvailableDeviceForType(typeof(BeaconDeviceUID)).FindAll(o => o.Is6GDevice).Where(x => (x.Type != typeof(WSM6) && x.Type != typeof(SST6))).ToList();
        }

        public void ConnectView(DeviceInterfaces.Discovery.IDiscoveryView view, bool requiresState)
        {
            try
            {
                m_DiscoveryView = view;
                // The view receives this presenter, and requiresState is forwarded unchanged.
                m_DiscoveryView.AttachToPresenter(this, requiresState);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void DisconnectView(DeviceInterfaces.Discovery.IDiscoveryView viewInstance)
        {
            try
            {
                // Only the current transceiver's discovery subscription is removed; the stored
                // view reference and the discovered list stay as they are.
                if (m_Transceiver != null)
                {
                    IType4Device dev = m_Transceiver.GetType4DeviceInterface();
                    if (dev != null)
                    {
                        dev.UnSubscribeTo_Discovery(DiscoveryEventsHandler);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public ITransceiver CurrentTransceiver
        {
            get
            {
                return m_Transceiver;
            }
            set
            {
                try
                {
                    // The old transceiver's discovery subscription is removed before the new one
                    // is added, so merged results come from the transceiver now selected.
                    if (m_Transceiver != null)
                    {
                        IType4Device dev = m_Transceiver.GetType4DeviceInterface();
                        if (dev != null)
                        {
                            dev.UnSubscribeTo_Discovery(DiscoveryEventsHandler);
                        }
                    }
                    m_Transceiver = value;
                    // Null is accepted and leaves the presenter without a transceiver, which makes
                    // DiscoverBeacons and CancelCurrentOperation do nothing.
                    if (m_Transceiver != null)
                    {
                        IType4Device dev = m_Transceiver.GetType4DeviceInterface();
                        if (dev != null)
                        {
                            dev.SubscribeTo_Discovery(DiscoveryEventsHandler);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        public SignalType CurrentSignalType
        {
            get { return m_SignalType; }
            set
            {
                // Set without checks; FrequencyBandComboBox_ContentEnumerator replaces it later if
                // its description is not among the offered ones.
                m_SignalType = value;
            }
        }

        public DeviceTypeInformation CurrentBeaconType
        {
            get { return m_sixGBeaconInformation; }
            set { m_sixGBeaconInformation = value; }
        }

        public void ClearDiscoveredBeacons()
        {
            try
            {
                // The view is not updated here. Its rows remain until the next merge sends a fresh
                // list, and a merge only sends when the list is non-empty.
                using (var write = m_DiscoveredBeaconsLock.EnterWrite(33000))
                {
                    m_CurrentDiscoveredBeaconsList.Clear();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public bool DiscoverBeacons()
        {
            // Returns false only when a transceiver is selected but not initialised. With no
            // transceiver, or after a logged exception, it returns true without having started
            // discovery.
            bool ok = true;
            try
            {
                if (m_Transceiver != null)
                {
                    if (m_Transceiver.IsInitialised)
                    {
                        Frequency_Band frequencyBandToUse = m_Transceiver.TransceiverBand;
                        //RT6s don't support all frequency, so we need to use the highest supported frequency supported to cover the entire band with a single tone.
                        if (CurrentBeaconType.Type == typeof(RT_6_6000))
                            frequencyBandToUse = Frequency_Band.High;

                        // The timeout derives from the operating range. Only the selected signal
                        // type is requested, as a one-element list.
                        double timeoutMilliSeconds = Command.CalculateTimeoutMillisecsFromOperatingRange(m_dOperatingRangeMetres);
                        m_Transceiver.GetType4DeviceInterface().DiscoveryMode(timeoutMilliSeconds, new List<SignalType>() { m_SignalType }, frequencyBandToUse);
                    }
                    else
                    {
                        // The view's answer is ignored, and false tells the caller that discovery
                        // did not start.
                        m_DiscoveryView.ShowMessageSync("This feature can not be used unless a 6G Transceiver is present and initialised", false);
                        ok = false;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return ok;
        }

        /// <summary>Event guaranteed to be executed on a thread pool thread</summary>
        private void DiscoveryEventsHandler(object sender, IList<EventArgs> eaList)
        {
            // Each event argument is handled in its own try, so one failing merge does not stop
            // later ones. Arguments of other types are ignored.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DiscoveredBeaconsEventArgs discoveryEventArgs = ea as DiscoveredBeaconsEventArgs;
                    if (discoveryEventArgs != null)
                    {
                        MergeNewBeaconsIntoCurrentListAndUpdateView(discoveryEventArgs.DiscoveredBeacons);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        private void MergeNewBeaconsIntoCurrentListAndUpdateView(List<DiscoveredBeacon> newlyDiscoveredBeacons)
        {
            try
            {
                // Existing job beacons and transceivers are read before the lock is taken, so the
                // provider is not called while the lock is held.
                List<IBeacon> beaconList = m_DeviceProvider.GetDeviceListByType<IBeacon>();
                List<ITransceiver> transceiverList = m_DeviceProvider.GetDeviceListByType<ITransceiver>();

                List<DiscoveredBeacon> ClonedBeacons;
                // The write lock covers both the merge and the handle renumbering, so a reader
                // never sees merged entries with old handles.
                using (var write = m_DiscoveredBeaconsLock.EnterWrite(33000))
                {
                    foreach (DiscoveredBeacon newBeacon in newlyDiscoveredBeacons)
                    {
                        // Matching uses address and frequency band together; the same address on a
                        // different band is a separate entry.
                        DiscoveredBeacon currentDiscoveredBeacon = m_CurrentDiscoveredBeaconsList.Find(db => (db.Address == newBeacon.Address && db.FrequencyBand == newBeacon.FrequencyBand));
                        IBeacon ibeacon = beaconList.Find(iBeacon => (iBeacon.Address.Value == newBeacon.Address && iBeacon.InterrogateChannel.Band == newBeacon.FrequencyBand));

                        //The beacon addresses can clash between different Transceivers, as each Transceiver uses the same address pattern per frequency band. Beacons with the same address as an iTransceiver object are skipped.
                        ITransceiver iTransceiver = transceiverList.Find(transceiver => transceiver.Address == newBeacon.Address);
                        // Entries whose address matches a transceiver are neither added nor
                        // updated.
                        if (iTransceiver == null)
                        {
                            //We have yet to identify the beacon see if the beacon is already in our system. If it is we don't want to overwrite it unless it has been succesfully identified, otherwise overwrite it.
                            if (ibeacon == null)
                            {
                                newBeacon.State = DiscoveredBeaconState.None;
                                // True unless the beacon is both identified and supported; e.g. an
                                // unidentified beacon, or an identified one with Unknown support,
                                // will be imported under the default type.
                                newBeacon.ImportAsDefaultBeacon = (newBeacon.IsIdentified && (newBeacon.Supported == DiscoveredBeaconSupported.Supported)) ? false : true;
                                if (newBeacon.BeaconType == "HPT")
                                {
                                    newBeacon.State = DiscoveredBeaconState.NotNeeded;
                                }
                                newBeacon.UICategory = ReferenceFrameData.UICategoryDiscovered;
                            }
                            else
                            {
                                //Overwrite the discovered beacon with the existing beacons settings.
                                string uid = ibeacon.GetCurrentSettings().BeaconID;

                                newBeacon.InterrogateChannel = ibeacon.InterrogateChannel;
                                newBeacon.ReplyChannel = ibeacon.ReplyChannel;
                                newBeacon.TurnAroundTimeMS = ibeacon.TurnAroundTime;
                                // A null BeaconID becomes an empty string.
                                newBeacon.UID = (uid != null) ? uid : "";
                                var iDevice = ibeacon as IDevice;
                                newBeacon.BeaconType = iDevice.DeviceType.ToString();
                                newBeacon.State = DiscoveredBeaconState.NotNeeded;
                                newBeacon.Supported = DiscoveredBeaconSupported.Supported;
                                newBeacon.UICategory = ReferenceFrameData.UICategoryDiscovered;
                                // Support was set to Supported just above, so this is false
                                // exactly when the reported beacon is identified.
                                newBeacon.ImportAsDefaultBeacon = (newBeacon.IsIdentified && (newBeacon.Supported == DiscoveredBeaconSupported.Supported)) ? false : true;
                            }

                            // New address and band pairs are appended. Known entries change only
                            // when the new report is identified, so a later plain discovery report
                            // never overwrites identify results.
                            if (currentDiscoveredBeacon == null)
                            {
                                m_CurrentDiscoveredBeaconsList.Add(newBeacon);
                            }
                            else
                            {
                                if (newBeacon.IsIdentified)
                                {
                                    currentDiscoveredBeacon.UICategory = newBeacon.UICategory;
                                    currentDiscoveredBeacon.Functionality = newBeacon.Functionality;
                                    currentDiscoveredBeacon.UID = newBeacon.UID;
                                    currentDiscoveredBeacon.BeaconType = newBeacon.BeaconType;
                                    currentDiscoveredBeacon.TransducerType = newBeacon.TransducerType;
                                    currentDiscoveredBeacon.ReleaseType = newBeacon.ReleaseType;
                                    currentDiscoveredBeacon.FirmwareVersion = newBeacon.FirmwareVersion;
                                    currentDiscoveredBeacon.ProtocolVersion = newBeacon.ProtocolVersion;
                                    currentDiscoveredBeacon.IsIdentified = newBeacon.IsIdentified;
                                    currentDiscoveredBeacon.State = newBeacon.State;
                                    currentDiscoveredBeacon.SensorsFitted = newBeacon.SensorsFitted;
                                    // NotNeeded forces Supported, so an entry matched to a job
                                    // beacon stays supported whatever its reported support was.
                                    currentDiscoveredBeacon.Supported = (newBeacon.State == DiscoveredBeaconState.NotNeeded) ? DiscoveredBeaconSupported.Supported : newBeacon.Supported;
                                    currentDiscoveredBeacon.ImportAsDefaultBeacon = (currentDiscoveredBeacon.IsIdentified && (currentDiscoveredBeacon.Supported == DiscoveredBeaconSupported.Supported)) ? false : true;
                                }
                            }
                        }
                    }

                    //Give each discovered label a new handle, this is required as this handle is used in the selection code and the label may have changed.
                    System.Int64 handle = 0;
                    // Handles restart from 0 in list order after each merge, e.g. three entries
                    // get 0, 1 and 2. A handle only names a row within the list last sent to the
                    // view.
                    foreach (DiscoveredBeacon currentDiscovered in m_CurrentDiscoveredBeaconsList)
                        currentDiscovered.Handle = (System.Int64)handle++;
                }

                ClonedBeacons = new List<DiscoveredBeacon>();
                // Clones are taken under the read lock, so the view gets copies it can hold
                // without sharing objects with this list.
                using (var readLock = m_DiscoveredBeaconsLock.EnterRead())
                {
                    foreach (DiscoveredBeacon db in m_CurrentDiscoveredBeaconsList)
                        ClonedBeacons.Add(db.Clone());
                }

                //Update the view with the current list of discovered labels, this guarantees order and content.
                if (m_CurrentDiscoveredBeaconsList.Count > 0)
                {
                    // Runs only when the list is non-empty, so a merge that leaves nothing keeps
                    // the view's previous rows.
                    m_DiscoveryView.UpdateBeacons(ClonedBeacons);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public double GetOperatingRangeTwoWayRangeTimeSeconds()
        {
            // Twice the one-way timeout plus 2000 ms, in seconds; e.g. a 1500 ms timeout gives
            // (1500 * 2 + 2000) / 1000 = 5 seconds.
            return ((Command.CalculateTimeoutMillisecsFromOperatingRange(m_dOperatingRangeMetres) * 2) + 2000) / 1000D;
        }

        public void CancelCurrentOperation()
        {
            try
            {
                if (m_Transceiver != null)
                {
                    // The provider's identify is cancelled before the transceiver's Fail is
                    // called; with no transceiver selected neither happens.
                    m_DeviceProvider.CancelIdentify();
                    m_Transceiver.Fail();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void IdentifyBeacons(List<long> listOfHandles)
        {
            // Starts a named background thread and returns at once. Results reach the view later
            // through the merge.
            Ixmebex.Helpers.SimpleThread.Start(IdentifyBeaconsAsync, listOfHandles, true, "DiscoveryPresenterIdentifyThread");
        }

        /// <summary>
        /// This method is guaranteed to be called on a seperate threadpool thread.
        /// </summary>
        private void IdentifyBeaconsAsync(object args){
            try{
                List<long> hnds = args as List<long>;

                List<DiscoveredBeacon> clBeacons = new List<DiscoveredBeacon>();
                // Handles come from the view's last update. Handles with no matching entry are
                // skipped, and only entries still Undecided are queried, so Supported or Unknown
                // beacons are not asked again.
                using (var readLock = m_DiscoveredBeaconsLock.EnterRead())
                {
                    foreach (long handle in hnds)
                    {
                        DiscoveredBeacon db = m_CurrentDiscoveredBeaconsList.Find(d=>d.Handle == handle);
                        if(db != null)
                        {
                            if(db.Supported == DiscoveredBeaconSupported.Undecided)
                            {
                                clBeacons.Add(db);
                            }
                        }
                    }
                }

                // The query goes through the selected transceiver. Null entries in the returned
                // list are skipped below.
                List<LPTBeaconProperties> beaconProperties = m_DeviceProvider.IdentifyBeacons(clBeacons, m_Transceiver);
                List<DiscoveredBeacon> newlyIdentifiedBeacons = new List<DiscoveredBeacon>();
                foreach (var beaconProperty in beaconProperties)
                {
                    if (beaconProperty != null)
                    {
                        // A fresh entry is built for each result and matched by the merge against
                        // the list by address and band. Because IsIdentified is set, the merge
                        // copies its fields onto the existing entry.
                        DiscoveredBeacon currentDiscovered = new DiscoveredBeacon();

                        currentDiscovered.UICategory = ReferenceFrameData.UICategoryDiscovered;
                        currentDiscovered.Address = beaconProperty.Address.Value;
                        currentDiscovered.FrequencyBand = beaconProperty.FrequencyBand;
                        currentDiscovered.UID = beaconProperty.BeaconID;
                        // For this one pair of selected and reported names, the entry takes the
                        // selected type's name, so the name lookup below can match the selected
                        // type.
                        if (CurrentBeaconType.Name == "Nano 6" && beaconProperty.BeaconTypeString == "AvTrak 6 Nano")
                        {
                            currentDiscovered.BeaconType = "Nano 6";
                        }
                        else
                        {
                            currentDiscovered.BeaconType = beaconProperty.BeaconTypeString;
                        }
                        currentDiscovered.FirmwareVersion = beaconProperty.FirmwareVersion != null ? beaconProperty.FirmwareVersion : string.Empty;
                        currentDiscovered.ProtocolVersion = beaconProperty.ProtocolVersion;
                        currentDiscovered.TransducerType = beaconProperty.TransducerType;
                        currentDiscovered.ReleaseType = beaconProperty.ReleaseFitted;
                        currentDiscovered.SensorsFitted = beaconProperty.Sensors;
                        currentDiscovered.Functionality = beaconProperty.Functionality;
                        // The reported type string is matched to a known beacon type name,
                        // ignoring case.
                        DeviceTypeInformation deviceTypeInformation = m_DeviceProvider.GetAvailableDeviceForType(typeof(BeaconDeviceUID)).Find(t => String.Equals(t.Name.ToString(CultureInfo.InvariantCulture), currentDiscovered.BeaconType, StringComparison.CurrentCultureIgnoreCase));
                        // Support needs both the beacon's own check returning Ok and a known type
                        // name. Failing either leaves Unknown, which the import later reports by
                        // type name.
                        currentDiscovered.Supported = DiscoveredBeaconSupported.Unknown;
                        if (beaconProperty.IsBeaconSupported() == Supported.Ok && deviceTypeInformation != null)
                        {
                            currentDiscovered.Supported = DiscoveredBeaconSupported.Supported;
                        }
                        currentDiscovered.IsIdentified = true;
                        newlyIdentifiedBeacons.Add(currentDiscovered);
                     }
                }
				
				//Merge the results with our discovered list to update the UI view
                MergeNewBeaconsIntoCurrentListAndUpdateView(newlyIdentifiedBeacons);
            }
            catch(Exception ex){
                WindowsEvent.Log(ex);
            }
        }

        public bool ImportBeacons(List<long> listOfSelectedColumnIdentifiers)
        {
            bool ok = true;
            try
            {
                int numberOfDefaultDevicesToBeImported = 0;
                int numberOfIdentifiedBeaconsToBeImported = 0;
                int numberOfBeaconsToBeImportedAsDefaultDevice = 0;
                DiscoveredBeacon currentDiscovered = null;
                List<string> unsupportedBeaconsTypes = new List<string>();

                // Both counts are nullable; if either is null, the sum is null, the comparison is
                // false and the limit check passes. With 48 existing, 3 selected and a limit of
                // 50, the sum of 51 exceeds the limit and the import is refused.
                int? numberOfExistingBeacons = m_DeviceProvider.GetDevicesByType(typeof(BeaconDeviceUID))?.Count;
                int? numberOfRequiredBeacons = listOfSelectedColumnIdentifiers?.Count;

                // A null selection count compares as false and gives the singular word.
                string beaconOrBeaconsString = (numberOfRequiredBeacons > 1) ? "Beacons" : "Beacon";

                //Ensure there is no more than the maximum number of beacons supported in our application.
                if ((numberOfExistingBeacons + numberOfRequiredBeacons) > ProductSettings.MaximumNumberOfBeaconsSupported())
                {
                    // The view's answer is discarded; exceeding the limit returns false.
                    ok = m_DiscoveryView.ShowMessageSync(string.Format("{0} could not be added. The application is limited to {1} beacons.\r\n\r\n(The application contains already {2} beacons and you are requesting {3} more)", beaconOrBeaconsString, ProductSettings.MaximumNumberOfBeaconsSupported(), numberOfExistingBeacons, numberOfRequiredBeacons), false);
                    return false;
                }

                // n.b. - this loop records what we will acually import in the
                // next sub-loop below. Whatever we record in this loop we MUST
                // carry out in the next loop, so the next loop must be exatly
                // the same as this one.
                foreach (long rowID in listOfSelectedColumnIdentifiers)
                {
                    // check whether we need to warn the user regarding this discovered beacon
                    using (var readLock = m_DiscoveredBeaconsLock.EnterRead())
                        currentDiscovered = m_CurrentDiscoveredBeaconsList.Find(db => db.Handle == rowID);
                    if (currentDiscovered == null)
                        return false;
                    // Unknown types are collected once each for the warning text. Undecided
                    // entries still count toward the default-type warning but add no type name.
                    if (currentDiscovered.Supported == DiscoveredBeaconSupported.Unknown && !unsupportedBeaconsTypes.Contains(currentDiscovered.BeaconType))
                    {
                        unsupportedBeaconsTypes.Add(currentDiscovered.BeaconType);
                    }

                    if (currentDiscovered.Supported != DiscoveredBeaconSupported.Supported)
                    {
                        numberOfBeaconsToBeImportedAsDefaultDevice++;
                    }

                    if (currentDiscovered.ImportAsDefaultBeacon)
                    {
                        numberOfDefaultDevicesToBeImported++;
                    }

                    if (!currentDiscovered.IsIdentified)
                    {
                        numberOfIdentifiedBeaconsToBeImported++;
                    }
                }

                string unsupportedBeaconsTypesString = string.Empty;
                if (unsupportedBeaconsTypes.Count > 0)
                {
                    // Joins the collected names with commas, e.g. two types give "A, B" and the
                    // plural wording below.
                    for (int i = 0; i < unsupportedBeaconsTypes.Count; i++)
                    {
                        unsupportedBeaconsTypesString += unsupportedBeaconsTypes[i];
                        if (i < (unsupportedBeaconsTypes.Count - 1))
                            unsupportedBeaconsTypesString += ", ";
                    }
                }

                // Warn the user if needs be
                if (numberOfBeaconsToBeImportedAsDefaultDevice > 0)
                {
                    // The warning names the default type, and the view's answer decides whether
                    // the import proceeds.
                    string message = "One or more selected beacons will be imported as a ";
                    message += m_sixGBeaconInformation.ToString();
                    if (string.IsNullOrEmpty(unsupportedBeaconsTypesString))
                    {
                        message += " because their actual types are not known.";
                    }
                    else if (unsupportedBeaconsTypes.Count > 1)
                    {
                        message += " because their types (" + unsupportedBeaconsTypesString + ") are not currently supported by this application.";
                    }
                    else
                    {
                        message += " because their type (" + unsupportedBeaconsTypesString + ") is not currently supported by this application.";
                    }

                    // A false answer skips the import and is returned to the caller.
                    ok = m_DiscoveryView.ShowMessageSync(message, true);
                }

                // Carry out the import
                if (ok)
                {
                    List<DiscoveredBeacon> discoveredBeaconsToBeImported = new List<DiscoveredBeacon>();

                    // n.b - this MUST be exactly the same as the loop in codeblock above
                    foreach (long rowID in listOfSelectedColumnIdentifiers)
                    {                        
                        //Add the selected beacons to the list to be imported.
                        using (var readLock = m_DiscoveredBeaconsLock.EnterRead())
                            currentDiscovered = m_CurrentDiscoveredBeaconsList.Find(db => db.Handle == rowID);
                        if (currentDiscovered == null)
                            return false;

                        // Default imports are relabelled to the default type's name before
                        // hand-off. This changes the entry in the discovered list itself, so later
                        // merges and imports see the new label.
                        if (currentDiscovered.ImportAsDefaultBeacon)
                            currentDiscovered.BeaconType = m_sixGBeaconInformation.ToString();

                        discoveredBeaconsToBeImported.Add(currentDiscovered);
                    }

                    //Create any new beacons that don't already exist in the system.
                    m_ReferenceFrameManager.CreateDiscoveredBeacons(discoveredBeaconsToBeImported, "D");
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            // True when the import ran or no warning was needed; false after a refusal or a
            // declined warning. A logged exception returns whatever value was last set.
            return ok;
        }

        public bool CanProvideBeaconPositionInformation
        {
            get
            {
                bool pos = false;
                double protocolVersion = 0.0;
                // Position support is checked only when the transceiver's protocol version parses
                // as a number. The parsed value serves only as that gate, and every other case
                // reports false.
                if (m_Transceiver != null && double.TryParse(m_Transceiver.GetCurrentSettings().ProtocolVersion, out protocolVersion))
                {
                    pos = TypeIVCommandSet._TypeIV_Command.ValidOptionForProtocolVersion(m_Transceiver, TypeIVCommandSet.ProtocolOptions.BeaconPosition, true);
                }
                return pos;
            }
        }
    }
}
