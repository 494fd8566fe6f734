/*
 * Maintains the reference-frame tree and the group-interrogation table, and builds beacon frames
 * from three sources: discovered devices, setup requests, and replies heard on channels that match
 * no known beacon. Construction runs Initialise, which reads one alarm setting, creates the UID
 * tree and sorter, starts a ten-second pruning timer and registers UpdateNodalBeacon as the
 * ranging disseminator's nodal handler. A reply from an unmatched channel creates a nodal beacon
 * through CreateBeacons, while a matched reply only refreshes LastRangeReceived. The timer then
 * deletes auto-created nodal beacons whose last range is older than thirty seconds. Both bulk
 * creators send all beacon properties in one UpdateDeviceProperties call, rebuild the job tree and
 * raise one bulk-added event. Each group-interrogate setter writes one slot of a fixed array and
 * fires the manager-changed event naming the field it changed.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Timers;
using System.Collections.Concurrent;
using System.Collections;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.FilterMgr;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Security;
using Ixmebex.Time;
using Ixmebex.UID;
using RangingDisseminator = Ixmebex.Devices.Transceivers.RangingDisseminator.RangingDisseminator;
using CreateNewDeviceInformation = global::DeviceManager.Interface.CreateNewDeviceInformation;

namespace Ixmebex.NReferenceFrame
{
  [Serializable]
  public partial class ReferenceFrameManager : IArchive, IReferenceFrameManager
  {
    #region Private Members
    /// <summary>
    /// Used for device lookups, beacon creation and property updates. Initialise does not assign
    /// it, so it must be set before UpdateNodalBeacon or either beacon creator runs.
    /// </summary>
    internal DeviceManager.Interface.IDeviceProvider m_IDeviceProvider;
    private ITracker m_Tracker;
    private bool m_bSuspendAcousticTracking = false;
    private bool m_bIsTimeSynchronised = false;

    /// <summary>
    /// Supplied by the caller, or taken from the tracker by the tracker constructor.
    /// </summary>
    private LevelledReaderWriterLockSlim m_NMathRWLock = null;

    private JobUIDTree m_JobUIDTree = null;

    private ReferenceFrameUIDSorter m_ReferenceFrameUIDSorter;
    private ApplicationSerializer m_AppSerializer;
    private bool m_bDoingAcoustics;
    private ITimeProvider m_TimeProvider;
    private Frequency_Band m_frequencyBandInUse;
    /// <summary>
    /// Holds one value-type entry per group, sized by MaxGroupInterrogates. Every group getter and
    /// setter indexes it directly with groupNumber, so any value outside 0..Length-1 throws
    /// IndexOutOfRangeException.
    /// </summary>
    private GroupModeInterrogateData[] m_groupModeInterrogateData;
    private ReferenceFrameUID m_alarmRfid;

    #region SuperDelegates for Events
    protected readonly SuperDelegate m_ReferenceFrameAvailabilityDelegate =
      new SuperDelegate("m_ReferenceFrameAvailabilityDelegate");

    protected readonly SuperDelegate m_ReferenceFrameBulkAddedEvent =
      new SuperDelegate("m_ReferenceFrameBulkAddedEvent");

    protected readonly SuperDelegate m_ReferenceFrameAddedEvent =
      new SuperDelegate("m_ReferenceFrameAddedEvent");

    protected readonly SuperDelegate m_ReferenceFrameDeletedEvent =
      new SuperDelegate("m_ReferenceFrameDeletedEvent");

    protected readonly SuperDelegate m_ReferenceFrameChangedEvent =
      new SuperDelegate("m_ReferenceFrameChangedEvent");

    protected readonly SuperDelegate m_PotentialProblemsWithSettingsEvent =
      new SuperDelegate("m_PotentialProblemsWithSettingsEvent");

    protected readonly SuperDelegate m_BeaconReferenceFrameChangedEvent =
      new SuperDelegate("m_BeaconReferenceFrameChangedEvent");

    protected readonly SuperDelegate m_ReferenceFrameParentChangedEvent =
      new SuperDelegate("m_ReferenceFrameParentChangedEvent");

    /// <summary>
    /// Fired by every group-interrogate setter, with event args that carry the changed field and
    /// the group number.
    /// </summary>
    protected readonly SuperDelegate m_ReferenceFrameManagerChangedEvent =
      new SuperDelegate("m_ReferenceFrameManagerChangedEvent");

    /// <summary>
    /// Raised through FireDeviceListChangedEvent after beacon creation and when a group's tracked
    /// state changes.
    /// </summary>
    protected readonly SuperDelegate m_DeviceListChangedEvent =
      new SuperDelegate("m_DeviceListChangedEvent");

    protected readonly SuperDelegate m_JobUpdateEvent = new SuperDelegate("m_JobUpdateEvent");
    #endregion
    #endregion

    /// <summary>
    /// The interval is given in milliseconds: TimeSpan.FromSeconds(10).TotalMilliseconds is 10000,
    /// so the pruning pass runs every ten seconds.
    /// </summary>
    private readonly NonReEntrantTimer m_removeOldNodalBeaconsTimer = new NonReEntrantTimer(TimeSpan.FromSeconds(10).TotalMilliseconds);
    /// <summary>
    /// Both UpdateNodalBeacon and the pruning timer take this lock for write. The stamping of
    /// LastRangeReceived and the staleness check therefore never overlap.
    /// </summary>
    private LevelledReaderWriterLockSlim m_LastBeaconRangeLock = new LevelledReaderWriterLockSlim(6, "");

    #region Construction/Disposal
    /// <summary>
    /// Without a tracker, m_Tracker stays null and the Tracker property returns null; the maths
    /// lock comes from the caller instead.
    /// </summary>
    public ReferenceFrameManager(LevelledReaderWriterLockSlim NMathRWLock, ITimeProvider itp)
    {
      Initialise(null, NMathRWLock, itp);
    }

    /// <summary>
    /// The maths lock is read from the tracker itself, so tracker must not be null.
    /// </summary>
    public ReferenceFrameManager(ITracker tracker, ITimeProvider itp)
    {
      Initialise(tracker, tracker.NMathRWLock, itp);
    }

    private void Initialise(ITracker tracker, LevelledReaderWriterLockSlim NMathRWLock, ITimeProvider itp)
    {
      m_TimeProvider = itp;

      //add standard categories if not already present
      AddStandardUICategoriesIfNotPresent();

      m_AppSerializer = ApplicationSerializer.Open(false);
      if (m_AppSerializer != null)
      {
        // bool.Parse accepts only "True" or "False", ignoring case. Any other value, including
        // null, throws and stops construction. When no serializer opens, the field keeps its
        // initial true.
        m_bAlarmWhenGyroCompattWithoutBSM =
            bool.Parse(m_AppSerializer.GetSettingsData("Tracker", "RFM:AlarmWhenGyroCompattWithoutBSM"));
      }
      InitializeRFMToDefaultValues();
      InitializeBackdropFileFolder();

      m_Tracker = tracker;

      m_NMathRWLock = NMathRWLock;
      m_JobUIDTree = new JobUIDTree(this);

      m_ReferenceFrameUIDSorter = new ReferenceFrameUIDSorter(this);

      m_removeOldNodalBeaconsTimer.Elapsed += RemoveOldNodalBeaconsTimerOnElapsed;
      m_removeOldNodalBeaconsTimer.Start();

      // From this point on, replies that the disseminator hands to its nodal handler arrive in
      // UpdateNodalBeacon, possibly before the group array below exists.
      RangingDisseminator.SetNodalBeaconHandler(UpdateNodalBeacon);

      // GroupModeInterrogateData is a struct. The array holds the data itself, so
      // ClearGroupInterrogates can set fields in place through the indexer.
      m_groupModeInterrogateData = new GroupModeInterrogateData[MaxGroupInterrogates];
      ClearGroupInterrogates();
    }

    /// <summary>
    /// Resets every slot to these defaults: untracked, 2 s update rate, receive gain -1, manual
    /// 3-metre power level and a fresh virtual beacon UID. GroupNumber is set to the slot index, so
    /// slot 3 reports group 3.
    /// </summary>
    private void ClearGroupInterrogates()
    {
      for (int i = 0; i < m_groupModeInterrogateData.Length; i++)
      {

        m_groupModeInterrogateData[i].GroupNumber = i;
        m_groupModeInterrogateData[i].IsTracked = false;
        m_groupModeInterrogateData[i].UpdateRateSeconds = 2.0;
        m_groupModeInterrogateData[i].TransceiverRxGain = -1;
        m_groupModeInterrogateData[i].TransceiverRangePower = Range_Power.UltraLow;
        m_groupModeInterrogateData[i].VirtualBeaconUid = new VirtualBeaconDeviceUID();
      }
    }

    /// <summary>
    /// Looks for a beacon that already owns the reply. If one is found, its frame is stamped with
    /// the current time and the method stops. Otherwise an SST 6 setup on the first transceiver is
    /// built and passed to CreateBeacons as an auto-created nodal beacon.
    /// </summary>
    public void UpdateNodalBeacon(IChannel iReceivedChannel)
    {
      bool found = false;

      using (m_LastBeaconRangeLock.EnterWrite())
      {
        foreach (IBeacon beacon in m_IDeviceProvider.GetDeviceListByType<IBeacon>())
        {
          // A match needs both conditions: the address equals the channel ID, and the reply
          // channel compares equal once both sides are cast to Channel.
          if (iReceivedChannel.ChannelID == beacon.Address.Value && (Channel)beacon.ReplyChannel == (Channel)iReceivedChannel)
          {
            found = true;
            GetReferenceFrame(beacon.GetDeviceInstanceUID()).LastRangeReceived = PCInstrumentTime.Now;
            break;
          }
        }
      }

      // Creation happens after the range lock is released.
      if (!found)
      {
        List<ITransceiver> Tcvrs = m_IDeviceProvider.GetDeviceListByType<ITransceiver>();
        DM_BeaconSetupInformation dmBSI = new DM_BeaconSetupInformation();

        dmBSI.BeaconType = typeof(SST6);
        dmBSI.BeaconTypeName = "SST 6";
        dmBSI.WhatToGetAfterBeaconCreation = global::CommandMode.Get;
        dmBSI.OperatingScenario = DM_BeaconScenario.SingleBeaconTracking;
        // The new beacon is always attached to the first transceiver in the device list.
        dmBSI.TransceiverUID = Tcvrs[0].GetTransceiverUID();

        // Example: channel ID 123456 gives 123456 % 10000 = 3456, so the name is "URS 3456".
        // Integer division gives 3456 / 100 = 34, so the password is "GIS 34".
        string BeaconName = string.Format("URS {0:0000}", (iReceivedChannel.ChannelID % 10000));
        SignalType signalType = iReceivedChannel.SignalType;
        string Password = string.Format("GIS {0:00}", (iReceivedChannel.ChannelID % 10000) / 100);
        DM_BeaconAddressInfo dmBAI = new DM_BeaconAddressInfo(BeaconName, 
          signalType, iReceivedChannel.Band, 
          Password, "", DM_BeaconStatus.Used,
          CompattDataReplyType.CurrentStatus);

        // The constructor receives the channel's signal type, but the address info is then always
        // set to CompattPlusPlus before creation.
        dmBAI.SignalType = SignalType.SST;

        bool bSkipTelemetry = true;

        dmBSI.SelectedBeaconAddresses.Add(dmBAI);

        // The beacon is kept off the tracking bar and text display and flagged as an auto-created
        // nodal beacon. That flag is what the pruning timer selects on. Each returned frame starts
        // tracking straight away.
        foreach (ReferenceFrameUID nodalBeaconUID in CreateBeacons(dmBSI, bSkipTelemetry, bOnTrackingBar: false, bOnTextDisplay: false, bAutoCreatedNodalBeacon: true))
        {
          GetReferenceFrame(nodalBeaconUID).StartTracking(false);
        }
      }
    }

    /// <summary>
    /// Runs on the timer's thread inside a SuperDelegateTransaction, the same wrapper CreateBeacons
    /// uses around its creation loop.
    /// </summary>
    private void RemoveOldNodalBeaconsTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
    {
      using (new SuperDelegateTransaction())
      {
        // Example: at t = 100 s the cutoff is 70 s. A nodal beacon last ranged at 65 s is deleted;
        // one ranged at 75 s is kept.
        PCInstrumentTime thirtySecondsAgo = PCInstrumentTime.Now - TimeSpan.FromSeconds(30);

        // Enumerating a ConcurrentDictionary does not throw when entries are removed or added
        // during the loop. Items changed mid-loop may or may not be seen.
        foreach (var pair in m_AllReferenceFrames)
        {
          using (m_LastBeaconRangeLock.EnterWrite())
          {
            // Only frames flagged as auto-created nodal beacons are aged out here. The lock is
            // taken per frame, so ranging updates can run between checks.
            if (pair.Value.GetIsAutoCreatedNodalBeacon() && pair.Value.LastRangeReceived < thirtySecondsAgo)
            {
              DeleteNonRecursive(true, pair.Key);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns the virtual beacon UIDs of tracked slots only, in slot order. The list is empty when
    /// no group is tracked.
    /// </summary>
    public IList<VirtualBeaconDeviceUID> GetGroupInterrogates()
    {
      IList<VirtualBeaconDeviceUID> currentTracked = new List<VirtualBeaconDeviceUID>();
      foreach (GroupModeInterrogateData d in m_groupModeInterrogateData)
        if (d.IsTracked)
          currentTracked.Add(d.VirtualBeaconUid);
      return currentTracked;
    }

    /// <summary>
    /// Returns every slot's group number, tracked or not. After ClearGroupInterrogates this is 0
    /// through MaxGroupInterrogates-1.
    /// </summary>
    public IList<int> GetAllGroupInterrogates()
    {
      IList<int> allGroupIndices = new List<int>();
      foreach (GroupModeInterrogateData d in m_groupModeInterrogateData)
        allGroupIndices.Add(d.GroupNumber);
      return allGroupIndices;
    }

    /// <summary>
    /// Scans all slots and keeps the last match, so a UID shared by two slots resolves to the
    /// higher group. Returns null when nothing matches. The result is a struct copy, so editing it
    /// leaves the stored slot unchanged.
    /// </summary>
    public GroupModeInterrogateData? GetGroupModeInterrogateData(DeviceUID pTpdrUID)
    {
      GroupModeInterrogateData? d = null;
      foreach (GroupModeInterrogateData gmi in m_groupModeInterrogateData)
        if (gmi.VirtualBeaconUid == pTpdrUID)
          d = gmi;
      return d;
    }


    /// <summary>
    /// Unlike the other group setters, this one also fires the device-list changed event, before
    /// the manager-changed event.
    /// </summary>
    public void SetGroupInterrogateTrackingState(int groupNumber, bool isTracked)
    {
      m_groupModeInterrogateData[groupNumber].IsTracked = isTracked;
      ReferenceFrameManagerGroupInterrogateChangedEventArgs e = new ReferenceFrameManagerGroupInterrogateChangedEventArgs(ReferenceFrameManagerGroupInterrogatePropertyField.TrackedState, groupNumber);
      FireDeviceListChangedEvent();
      m_ReferenceFrameManagerChangedEvent.Fire(this, e);
    }

    public bool GetGroupInterrogateTrackingState(int groupNumber)
    {
      return m_groupModeInterrogateData[groupNumber].IsTracked;
    }

    /// <summary>
    /// Stores the value as given, with no range check, then fires the manager-changed event with
    /// UpdateRate_Seconds.
    /// </summary>
    public void SetGroupInterrogateUpdateRateSeconds(int groupNumber, double dUpdateRateSeconds)
    {
      m_groupModeInterrogateData[groupNumber].UpdateRateSeconds = dUpdateRateSeconds;
      ReferenceFrameManagerGroupInterrogateChangedEventArgs e = new ReferenceFrameManagerGroupInterrogateChangedEventArgs(ReferenceFrameManagerGroupInterrogatePropertyField.UpdateRate_Seconds, groupNumber);
      m_ReferenceFrameManagerChangedEvent.Fire(this, e);
    }
    
    public double GetGroupInterrogateUpdateRateSecond(int groupNumber)
    {
      return m_groupModeInterrogateData[groupNumber].UpdateRateSeconds;
    }

    /// <summary>
    /// Fires the manager-changed event with the TransceiverRangePower field after storing the new
    /// level.
    /// </summary>
    public void SetGroupInterrogateTransceiverRangePower(int groupNumber, Range_Power eRangePower)
    {
      m_groupModeInterrogateData[groupNumber].TransceiverRangePower = eRangePower;
      ReferenceFrameManagerGroupInterrogateChangedEventArgs e = new ReferenceFrameManagerGroupInterrogateChangedEventArgs(ReferenceFrameManagerGroupInterrogatePropertyField.TransceiverRangePower, groupNumber);
      m_ReferenceFrameManagerChangedEvent.Fire(this, e);
    }
    public Range_Power GetGroupInterrogateTransceiverRangePower(int groupNumber)
    {
      return m_groupModeInterrogateData[groupNumber].TransceiverRangePower;
    }

    /// <summary>
    /// Stores the gain unchecked; -1 is the value ClearGroupInterrogates writes.
    /// </summary>
    public void SetGroupInterrogateTransceiverRxGain(int groupNumber, int sGain)
    {
      m_groupModeInterrogateData[groupNumber].TransceiverRxGain = sGain;
      ReferenceFrameManagerGroupInterrogateChangedEventArgs e = new ReferenceFrameManagerGroupInterrogateChangedEventArgs(ReferenceFrameManagerGroupInterrogatePropertyField.TransceiverRxGain, groupNumber);
      m_ReferenceFrameManagerChangedEvent.Fire(this, e);
    }
    public int GetGroupInterrogateTransceiverRxGain(int groupNumber)
    {
      return m_groupModeInterrogateData[groupNumber].TransceiverRxGain;
    }

    #endregion        

    #region Accessors

    public ITimeProvider TimeProvider
    {
      get
      {
        return m_TimeProvider;
      }
    }

    public string Version { get; set; }

    public ReferenceFrameManagerData RFMData
    {
      get
      {
        return m_RFMData;
      }
    }

    public ITracker Tracker
    {
      get
      {
        return m_Tracker;
      }
    }

    #endregion

    /// <summary>
    /// Walks the subtree below iReferenceFrame depth first. Each transceiver child gets the new
    /// health-check period, and the walk does not go below it. Any other child is recursed into.
    /// Children whose frame or device is not found are skipped.
    /// </summary>
    internal void UpdateDeviceUpdateRate(IReferenceFrame iReferenceFrame, TimeSpan updateRate)
    {
      List<ReferenceFrameUID> children = iReferenceFrame.GetChildren();

      for (int i = 0; i < children.Count; i++)
      {
        IReferenceFrame child = GetReferenceFrame(children[i]);

        if (child != null)
        {
          TransceiverDeviceUID tcvrUid = child.GetUID() as TransceiverDeviceUID;
          if(tcvrUid != null)
          {
            IDevice device = GetDevice(child.GetUID() as DeviceUID);
            
            if(device != null)
            {
              device.SetHealthCheckPeriod(updateRate);
            }
          }
          else
          {
            UpdateDeviceUpdateRate(child, updateRate);
          }          
        }
      }
    }

    /// <summary>
    /// Acts only for RangerOEM or a product type from TrackerOEM through NA5020OEM in enum order.
    /// It adds a nav controller, then a transceiver under the first ship frame, and a GPGGA
    /// position sensor for a Ranger2Mini with ESH. Any other type adds nothing and returns true.
    /// bIsSuccessAdd holds the outcome of the most recent Create call.
    /// </summary>
    public bool AddDefaultDevicesToJob(eDeNovoProductType eType)
    {
      bool bIsSuccessAdd = true;

      if (eType == eDeNovoProductType.RangerOEM || 
          (eType >= eDeNovoProductType.TrackerOEM && 
          eType <= eDeNovoProductType.NA5020OEM))   
      {
        // Add navcontroller first
        bIsSuccessAdd = (Create(null, typeof(NavControllerDeviceUID)) != null);
        
        // Ships are looked up after the nav controller is created. New devices go under the first
        // ship in this list.
        List<ReferenceFrameUID> ships = GetReferenceFramesByType(typeof(ShipReferenceFrameUID));

        // The default is HPT3000 at the HPT address. StdTracker switches to HPT2000 at the same
        // address, and the two Ranger variants switch to MRT at the micro-ranger address.
        Type positionSensType = typeof(Ixmebex.DeviceManager.Impl.Devices.HPT3000);
        string tcvrIpAddress = EthernetHelpers.s__sHPTIpAddress;
        if (eType == eDeNovoProductType.StdTracker)
        {
          positionSensType = typeof(Ixmebex.DeviceManager.Impl.Devices.HPT2000);
        }
        else if (eType == eDeNovoProductType.RangerMicroCat ||
                 eType == eDeNovoProductType.RangerPinpoint)
        {
          positionSensType = typeof(Ixmebex.DeviceManager.Impl.Devices.MRT);
          tcvrIpAddress = EthernetHelpers.s__sMicroRangerIpAddress;
        }
        // The transceiver sends single-destination to its own address and receives multicast on
        // the HPT receive port. The SCOUT setting sends to the default address and port and
        // receives multicast on the MTI port.
        string sTcvrIPAddCommsSetting = EthernetHelpers.FormatUDPSettings(UDPTransferMode.SingleDestination, tcvrIpAddress, EthernetHelpers.s__nHPTTxPort,
          UDPTransferMode.MultiDestination, EthernetHelpers.s__sHPTMulticastAddress, EthernetHelpers.s__nHPTRxPort);
        string sSCOUTIPAddCommsSetting = EthernetHelpers.FormatUDPSettings(UDPTransferMode.SingleDestination, EthernetHelpers.s__DefaultIpAddress, EthernetHelpers.s__nDefaultPort,
          UDPTransferMode.MultiDestination, EthernetHelpers.s__sHPTMulticastAddress, EthernetHelpers.s__nMtiPort);

        // Pairs the chosen sensor type with both comms settings and the ScoutAHRS device UID type.
        CreateNewDeviceInformation newDeviceInfo = null;
       
        // Add Transceiver
        newDeviceInfo = new CreateNewDeviceInformation(positionSensType, sTcvrIPAddCommsSetting, sSCOUTIPAddCommsSetting, true, false, typeof(ScoutAHRSDeviceUID));        
        bIsSuccessAdd = (Create(ships[0], typeof(TransceiverDeviceUID), newDeviceInfo) != null);
        // End Add Transceiver

        // A Ranger2Mini with ESH needs its position sensor added explicitly
        if (ProductSettings.IsRanger2MiniWithESH())
        {
          // The GPGGA sensor gets the comms string "ESH\\5A" and no second setting.
          newDeviceInfo = new CreateNewDeviceInformation(typeof(Ixmebex.Devices.GPGGA), "ESH\\5A", "", false, false, null);
          if (ships[0] != null)
          {
            DeviceUID uid = Create(ships[0], typeof(PositionDeviceUID), newDeviceInfo) as DeviceUID;
            IDevice device = GetDevice(uid);
            if (device != null)
            {
              // The 115200 data rate is applied after creation and then broadcast, so property
              // listeners see the change.
              device.SetDataRate(115200);
              device.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(uid));
            }
            bIsSuccessAdd = uid != null;
          }
          else
          {
            bIsSuccessAdd = (Create(null, typeof(PositionDeviceUID), newDeviceInfo) != null);
          }
        }
      }

      return bIsSuccessAdd;
    }

    /// <summary>
    /// Creates each discovered beacon in turn and skips entries that return null. It then sends all
    /// the returned properties to the property controller in one call. The job tree is rebuilt and
    /// one bulk-added event raised only when at least one beacon was created. Empty input returns
    /// an empty list and fires nothing.
    /// </summary>
    public List<ReferenceFrameUID> CreateDiscoveredBeacons(List<DiscoveredBeacon> discoveredBeaconInfo, string beaconPrefix = "D")
    {
      List<ReferenceFrameUID> uidList = new List<ReferenceFrameUID>();

      List<BeaconProperties> beaconPropertiesList = new List<BeaconProperties>();
      foreach (DiscoveredBeacon beConf in discoveredBeaconInfo)
      {
        BeaconProperties beaconProperties = CreateDiscoveredBeacon(beConf, beaconPrefix);
        if (beaconProperties != null)
        {
          uidList.Add(beaconProperties.DeviceUID);
          beaconPropertiesList.Add(beaconProperties);
        }
      }

      if (beaconPropertiesList.Count > 0)
      {
        m_IDeviceProvider.GetPropertyController().UpdateDeviceProperties(beaconPropertiesList);
      }

      if (uidList.Count > 0)
      {
        m_JobUIDTree.BuildJobTree();
        FireReferenceFrameBulkAdded(new ReferenceFrameBulkAddedEventArgs(uidList));
      }

      return uidList;
    }

    /// <summary>
    /// Under the parent-child write lock, this asks the acoustic configuration engine for the
    /// beacon and names the device. It then builds a DeviceReferenceFrame, stores its observables,
    /// registers it, and assigns a colour and reports. The filter manager and added-event listeners
    /// are told before the lock is released. Exceptions are logged, not thrown, and whatever
    /// properties were obtained are still returned.
    /// </summary>
    private BeaconProperties CreateDiscoveredBeacon(DiscoveredBeacon discoveredBeaconInfo, string beaconPrefix = "D")
    {
      if (discoveredBeaconInfo == null)
      {
        return null;
      }

      // BeaconProperties is a reference type, so this starts as null, which callers treat as not
      // created.
      BeaconProperties beaconProperties = default(BeaconProperties);
      try
      {
        ReferenceFrame beaconRefFrame = null;
        bool bFireSuperDel = false;

        using (ParentChildLock.EnterWrite())
        {
          beaconProperties = m_IDeviceProvider.GetAcousticConfigurationEngine().CreateDiscoveredBeacon(discoveredBeaconInfo);
          IDevice beaconDevice = null;
          DeviceUID beaconUID = null;

          if (beaconProperties != null)
          {
            beaconUID = beaconProperties.DeviceUID;
            beaconDevice = m_IDeviceProvider.GetDevice(beaconUID);
          }

          if ((beaconDevice != null) && (beaconUID != null))
          {
            // A null or empty prefix on the discovered beacon falls back to the beaconPrefix
            // argument, "D" unless the caller passes another.
            if (string.IsNullOrEmpty(discoveredBeaconInfo.BeaconPrefixName))
            {
              beaconDevice.SetName(beaconPrefix);
            }
            else
            {
              beaconDevice.SetName(discoveredBeaconInfo.BeaconPrefixName);
            }

            UpdateINSParameters();

            beaconRefFrame = new DeviceReferenceFrame(this, beaconUID, null);

            ((DeviceReferenceFrame)beaconRefFrame).Data.Name = beaconRefFrame.GetName();

            ((DeviceReferenceFrame)beaconRefFrame).Data.BeaconPrefix = ((DeviceReferenceFrame)beaconRefFrame).GetBeaconPrefix();

            ((DeviceReferenceFrame)beaconRefFrame).Data.UICategory = discoveredBeaconInfo.UICategory;


            HashSet<Type> observables;
            observables = beaconDevice.GetDeviceObservables();

            // The indexer replaces any earlier observables entry for the same UID.
            m_ObservablesDictionary[beaconUID] = new ConcurrentBag<Type>(observables);
            m_AllReferenceFrames.Add(beaconUID, beaconRefFrame);

            // A new colour is drawn for every beacon and set as its key colour before it is added
            // to reports.
            Color beaconColour = beaconRefFrame.AssignNewColorForDevice();
            beaconRefFrame.SetKeyColor(beaconColour);
            AddReferenceFrameToAllReports(beaconUID);
            EnableReportsForNewBeacon(beaconUID);

            ReferenceFrameAddedEventArgs ReferenceFrameAddedEvent = new ReferenceFrameAddedEventArgs(beaconUID);
            // The filter manager is called directly and synchronously, before the general added
            // event fires.
            m_Tracker.FilterManagerInterface.ReferenceFrameAddedEventHandler(this, new List<EventArgs>() { ReferenceFrameAddedEvent });

            bFireSuperDel = true;

            FireReferenceFrameAdded(ReferenceFrameAddedEvent);
          }
        }

        // Fired only after the parent-child lock has been released, and only when a frame was
        // added.
        if (bFireSuperDel)
        {
          FireDeviceListChangedEvent();
        }
      }
      catch (Exception e)
      {
        WindowsEvent.Log(e);
      }

      return beaconProperties;
    }

    /// <summary>
    /// Creates each selected address through CreateBeacon inside one SuperDelegateTransaction,
    /// passing the same channels, power, gain, category and display options every time. All created
    /// beacons' properties go to the property controller in one call. The device-list event fires
    /// once if any call set skipAutoRegisterWithDevice. The tree rebuild and bulk-added event come
    /// after the transaction and only when something was created.
    /// </summary>
    public List<ReferenceFrameUID> CreateBeacons(DM_BeaconSetupInformation dmBSI,
                                                 bool bSkipTelemetry,
                                                 global::Ixmebex.DeviceManager.TransceiverInterface.Range_Power
                                                     defaultTcvrPower =
                                                     global::Ixmebex.DeviceManager.TransceiverInterface.Range_Power
                                                     .High,
                                                 int defaultTcvrGain = 0,
                                                 bool bRemoteControlDefinesPowerAndGain = false,
                                                 IChannel specifiedInterrogateChannel = null,
                                                 IChannel specifiedReplyChannel = null,
                                                 double dSpecifiedTurnAroundTimeMS = -1,
                                                 long nUICategory = long.MaxValue, 
                                                 bool bOnTrackingBar = true,
                                                 bool bOnTextDisplay = true, 
                                                 bool bAutoCreatedNodalBeacon = false)
    {
      List<ReferenceFrameUID> uidList = new List<ReferenceFrameUID>();

      using (new SuperDelegateTransaction())
      {
        bool bFireDeviceListChangedEvent = false;

        List<BeaconProperties> beaconPropertiesList = new List<BeaconProperties>();
        for (int i = 0; i < dmBSI.SelectedBeaconAddresses.Count; i++)
        {
          DM_BeaconAddressInfo bAdd = dmBSI.SelectedBeaconAddresses[i];
          // Reset on every pass, because CreateBeacon sets it through the out parameter.
          var skipAutoRegisterWithDevice = false;
          BeaconProperties beaconProperties = CreateBeacon(dmBSI,
                                                           bAdd,
                                                           bSkipTelemetry,
                                                           out skipAutoRegisterWithDevice,
                                                           defaultTcvrPower,
                                                           defaultTcvrGain,
                                                           bRemoteControlDefinesPowerAndGain,
                                                           specifiedInterrogateChannel,
                                                           specifiedReplyChannel,
                                                           dSpecifiedTurnAroundTimeMS,
                                                           nUICategory,
                                                           bOnTrackingBar,
                                                           bOnTextDisplay,
                                                           bAutoCreatedNodalBeacon);
          if (skipAutoRegisterWithDevice)
          {
            bFireDeviceListChangedEvent = true;
          }

          if (beaconProperties != null)
          {
            beaconPropertiesList.Add(beaconProperties);
            uidList.Add(beaconProperties.DeviceUID);
          }
        }

        if (beaconPropertiesList.Count > 0)
        {
          m_IDeviceProvider.GetPropertyController().UpdateDeviceProperties(beaconPropertiesList);
        }

        if (bFireDeviceListChangedEvent)
        {
          FireDeviceListChangedEvent();
        }
      }

      if (uidList != null && uidList.Count > 0)
      {
        m_JobUIDTree.BuildJobTree();
        FireReferenceFrameBulkAdded(new ReferenceFrameBulkAddedEventArgs(uidList));
      }

      return uidList;
    }

           

    #region Private Members

    private Dictionary<long, UIGroupCategoryData> m_UICategoryDictionary = new Dictionary<long, UIGroupCategoryData>();

    /// <summary>
    /// Read on the timer thread by the pruning pass and written by beacon creation from other
    /// calls.
    /// </summary>
    protected readonly ConcurrentDictionary<ReferenceFrameUID, IReferenceFrame> m_AllReferenceFrames = new ConcurrentDictionary<ReferenceFrameUID, IReferenceFrame>();

    protected ReferenceFrameManagerData m_RFMData = new ReferenceFrameManagerData();

    private double m_dTimeSyncWindowSeconds = Double.NaN;
    private string m_BackdropFileFolder = "";

    #region ObservablesDictionary
    /// <summary>
    /// Filled from the device's GetDeviceObservables when a discovered beacon is created.
    /// </summary>
    private readonly ConcurrentDictionary<DeviceUID, ConcurrentBag<Type>> m_ObservablesDictionary = new ConcurrentDictionary<DeviceUID, ConcurrentBag<Type>>();
    #endregion

    /// <summary>
    /// Level 5, taken for write around discovered-beacon creation; the beacon-range lock is created
    /// at level 6.
    /// </summary>
    private LevelledReaderWriterLockSlim m_ParentChildLock = new LevelledReaderWriterLockSlim(5.0, "ParentChildLock");

    protected Type m_InitialSurfaceVesselType = typeof(ShipReferenceFrameUID);

    private UITools.DeviceColourGenerator m_DeviceColourGenerator = new UITools.DeviceColourGenerator();

    private Dictionary<DeviceUID, IReport> m_MRAMSReports = new Dictionary<DeviceUID, IReport>();

    /// <summary>
    /// Starts true and is overwritten from settings only when the serializer opens.
    /// </summary>
    private bool m_bAlarmWhenGyroCompattWithoutBSM = true;

    private PCInstrumentTime m_timeOfLastXsensPositionUpdate = PCInstrumentTime.MinValue;

    private List<DeviceUID> m_DevicesToDelete = new List<DeviceUID>();

    private DeviceUID m_Wideband2AlarmUID = new DeviceUID();

    #endregion    
  }
}
