/*
 * Receives batches of device observations, sorts them by type, and turns each into a tracker
 * observation that is logged and handed to the filter manager under a shared write lock. Range
 * observations get a sound speed per node and attitude sampled along the ping. USBL slowness
 * vectors are rotated into the vehicle frame and corrected for slant sound speed. Recent ranges
 * are cached per node chain for later lookup. Lat/long fixes are projected to grid in one current
 * UTM zone, with an alarm when a fix's zone disagrees, and filter cycles are queued to a dedicated
 * background thread. Nothing is processed until JobFinishedLoading is called, and Suspend stops it
 * again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Kernel;
using Ixmebex;
using Ixmebex.ApplicationSettings;
using Ixmebex.Environmental;
using Ixmebex.FilterMgr;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.TrackerObservations
{
    [Serializable]
    public partial class ObservationManager : EverlastingMarshalByRefObject, IObservationManager, IArchive
    {
        // Just internal references

        private int m_nMinGPSOnlyUpdateIntervalMs = 500;

        // surface vehicles which provide position dynamically, e.g ship
        // When true, might means multiple recompute on the mother ship, which is not well received by the operator
        // Default behaviour for SMD 4.2
        private bool m_bImmediatelyUpdateSurfaceVehiclesFromGPS = true;

        // If a range observation does not arrive 2.5 times BSM period after the last one, mark device as offline
        // Realtime observations have a turn-around time of a few seconds, so this should be ok for digtar and surveytrx
        // Not applicable when offline processing, only realtime.
        private double m_dBeaconSensorTelemetryPersistanceMultiple = 2.5;
        /// <summary>
        /// Bounds on the sound speed implied by a USBL vector (1 / |J|); a fix outside them is
        /// rejected. A limit set below 1 disables that side of the check. The constructor overrides
        /// these defaults from settings.
        /// </summary>
        private double m_dVolumetricSoundSpeedLowerLimit = 1400;
        private double m_dVolumetricSoundSpeedUpperLimit = 1600;

        /// <summary>
        /// BLAS wrapper used only to release MKL buffers after each filter cycle, under the
        /// tracker's NMath write lock.
        /// </summary>
        private readonly DotNetBlas m_blas = new DotNetBlas();
        /// <summary>
        /// Gate for observation processing: NewObservationHandler and
        /// RawPitchRollHeadingObservationEventHandler drop everything while this is false.
        /// </summary>
        private bool m_jobLoaded = false;
        private readonly ITracker m_tracker;
        /// <summary>
        /// Fallback converter for GPS timestamps when the filter's storage-phase converter returns
        /// MinValue.
        /// </summary>
        private ITimeProvider m_timeProvider;
        private IDeviceProvider m_iDeviceProvider = null;
        private GeodesyManager m_iGeodesyManager = null;
        private IFilterManager m_iFilterManager = null;
        private IReferenceFrameManager m_iRfm = null;
        private ILogger m_iLogger = null;
        /// <summary>
        /// Beacon and INS devices whose observations are forwarded for monitoring or logging. They
        /// are keyed by UID so a device is subscribed at most once, and they are removed when the
        /// device instance is removed.
        /// </summary>
        private Dictionary<DeviceUID, IDevice> m_BeaconDeviceObservationsSubscribedTo = new Dictionary<DeviceUID, IDevice>();
        private Dictionary<DeviceUID, IDevice> m_INSDeviceObservationsSubscribedTo = new Dictionary<DeviceUID, IDevice>();
        // Special delegates fired when new observations received

        private readonly SuperDelegate m_rangeMeasuredThrottledEventFire = new SuperDelegate("m_RangeMeasuredThrottledEvent_Fire");
        /// <summary>
        /// Fired once for every received range observation, before any validity checks.
        /// </summary>
        private readonly SuperDelegate m_newRangeObservationThrottledEventFire = new SuperDelegate("m_RangeObservationThrottledEvent_Fire");
        /// <summary>
        /// Serialises logging, fix numbering and the hand-off of observations to the filter manager
        /// against CycleCompleted, so the fix number cannot change while a batch is being logged
        /// and added.
        /// </summary>
        private readonly LevelledReaderWriterLockSlim m_newObsLock = new LevelledReaderWriterLockSlim(6.0, "NewObsLock");

        /// <summary>
        /// Raw attitude subscribers keyed by (vehicle frame, frame the heading is reported
        /// against). A world frame in the second slot selects grid heading; anything else selects
        /// true heading.
        /// </summary>
        private readonly Dictionary<UIDPair, RawPitchRollHeadingDelegates> m_rawPitchRollHeadingDelegates = new Dictionary<UIDPair, RawPitchRollHeadingDelegates>();
        /// <summary>
        /// One delegate per position device, created on first subscription and never removed.
        /// </summary>
        private readonly Dictionary<PositionDeviceUID, SuperDelegate> m_rawPositionDelegates = new Dictionary<PositionDeviceUID, SuperDelegate>();

        /// <summary>
        /// Devices currently subscribed with DeviceObservationEventHandler. The list prevents
        /// double subscription and lets the handler be unsubscribed when a device stops offering
        /// tracked observables.
        /// </summary>
        private List<DeviceUID> m_SubscribedDevices = new List<DeviceUID>();
        /// <summary>
        /// Stamped on every logged item by Log and incremented each time CycleCompleted queues a
        /// filter update, so logged items carry the number of the cycle they were gathered in.
        /// </summary>
        private uint m_fixNumber = 1;
        /// <summary>
        /// Latest range per node chain, stored as travel time minus turn-around. A valid reply
        /// replaces the entry; a missing or invalid reply only increments its no-reply count.
        /// </summary>
        private readonly ConcurrentDictionary<NodeList, RangeHistory> m_rangeHistory = new ConcurrentDictionary<NodeList, RangeHistory>();
        /// <summary>
        /// Time of the last GPS-driven CycleCompleted, used to rate-limit those cycles to
        /// m_nMinGPSOnlyUpdateIntervalMs.
        /// </summary>
        private PCInstrumentTime m_lastGpsOnlyUpdate = PCInstrumentTime.MinValue;
        #region Cycle Complete Thread
        /// <summary>
        /// Hand-off from CycleCompleted, which may run on any observation thread, to the single
        /// consumer in CycleCompletedThread. Take blocks until an item arrives, and items are
        /// processed in arrival order.
        /// </summary>
        private readonly BlockingCollection<FilterUpdateInfo> m_filterUpdateQueue = new BlockingCollection<FilterUpdateInfo>(new ConcurrentQueue<FilterUpdateInfo>());
        /// <summary>
        /// Records which source raised the UTM-zone alarm and whether it is raised, so the alarm is
        /// raised once and cleared against the same UID.
        /// </summary>
        private PhysicalObjectUID m_utmAlarmSetUID = null;
        private bool m_bUTMAlarmSet = false;
        #endregion
        #region Constructor
        /// <summary>
        /// Settings are read only when a serializer opens. A missing or malformed value makes the
        /// Parse calls throw, so construction fails. Doubles are parsed with the invariant culture,
        /// so a decimal point is expected regardless of locale. The consumer thread starts at once;
        /// work is queued only after a filter manager has been set.
        /// </summary>
        public ObservationManager(ITracker tracker, ITimeProvider itp)
        {
            // read settings
            ApplicationSerializer appSer = ApplicationSerializer.Open(false);
            if (appSer != null)
            {
                m_nMinGPSOnlyUpdateIntervalMs = int.Parse(appSer.GetSettingsData("Tracker", "ObsManager:MinGPSOnlyUpdateIntervalMs"));
                m_bImmediatelyUpdateSurfaceVehiclesFromGPS = bool.Parse(appSer.GetSettingsData("Tracker", "ObsManager:ImmediatelyUpdateSurfaceVehiclesFromGPS"));
                m_dBeaconSensorTelemetryPersistanceMultiple = double.Parse(appSer.GetSettingsData("Tracker", "Filters:LeastSquaresObservationPersistenceBSMMultiple"), CultureInfo.InvariantCulture);
                m_dVolumetricSoundSpeedLowerLimit = double.Parse(appSer.GetSettingsData("Tracker", "Filters:VolumetricSoundSpeedLowerLimit"), CultureInfo.InvariantCulture);
                m_dVolumetricSoundSpeedUpperLimit = double.Parse(appSer.GetSettingsData("Tracker", "Filters:VolumetricSoundSpeedUpperLimit"), CultureInfo.InvariantCulture);
            }

            m_tracker = tracker;
            m_timeProvider = itp;
            #region Cycle Complete Thread
            Ixmebex.Helpers.SimpleThread.Start(CycleCompletedThread, true, "Tracker Cycle Complete");
            #endregion
        }

        /// <summary>
        /// Enables processing of incoming observations.
        /// </summary>
        public void JobFinishedLoading(string sJobName)
        {
            m_jobLoaded = true;
        }

        /// <summary>
        /// Stops processing; observations that arrive afterwards are discarded, not held back.
        /// </summary>
        public void Suspend()
        {
            m_jobLoaded = false;
        }

        #endregion

        #region Handlers

        #region CycleCompleted

        /// <summary>
        /// Takes the filter manager's pending observations for the given frames (null when called
        /// from DeviceObservationEventHandler) under the write lock, bumps the fix number and
        /// queues them. The filter work itself runs later on CycleCompletedThread. If the filter
        /// manager returns nothing, no cycle is counted.
        /// </summary>
        public virtual void CycleCompleted(List<ReferenceFrameUID> referenceFrameUIDs)
        {
            if (m_iFilterManager != null)
            {
                using (m_newObsLock.EnterWrite())
                {
                    FilterUpdateInfo fuInfo = m_iFilterManager.GetObservations(referenceFrameUIDs);
                    if (fuInfo != null)
                    {
                        m_fixNumber++;
                        m_filterUpdateQueue.Add(fuInfo);
                    }
                }
            }

        }

        #region Cycle Complete Thread
        /// <summary>
        /// Endless consumer loop that runs one filter cycle per queued item. Any failure is logged
        /// so the thread survives. MKL buffers are then freed under the NMath write lock, even
        /// after a failure.
        /// </summary>
        private void CycleCompletedThread()
        {
            while (true)
            {
                try
                {
                    var filterUpdateInfo = m_filterUpdateQueue.Take();
                    m_iFilterManager.CycleComplete(filterUpdateInfo);
                    m_iFilterManager.FilterUpdatesComplete();
                }
                catch (Exception x)
                {
                    WindowsEvent.Log(x);
                }
                using (m_tracker.NMathRWLock.EnterWrite())
                {
                    m_blas.MklFreeBuffers();
                }
            }
        }
        #endregion
        #endregion

        #region DevicePropertyChanged

        /// <summary>
        /// For each property change flagged as an observables change, fetches the device's current
        /// observable types again and brings the subscriptions in line with them.
        /// </summary>
        public void DevicePropertiesChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DevicePropertyUpdateEventArgs devUpdateEa = ea as DevicePropertyUpdateEventArgs;
                    if (devUpdateEa != null)
                    {
                        DeviceProperties dp = devUpdateEa.UpdatedDeviceProperties;
                        if (dp == null)
                        {
                            return;
                        }
                        // Only observables changes matter here; other property changes leave
                        // subscriptions untouched.
                        if (dp.ArePropertiesModified(new DevicePropertyModified[] { DevicePropertyModified.Observables }))
                        {
                            IDevice iDevice = m_iRfm.GetDevice(dp.DeviceUID);
                            if (iDevice != null)
                            {
                                HashSet<Type> obsTypes = iDevice.GetDeviceObservables();
                                UpdateDeviceObservationSubscriptions(obsTypes, iDevice);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41092);
                }
            }
        }

        /// <summary>
        /// Keeps DeviceObservationEventHandler subscribed exactly while the device offers at least
        /// one position, depth or range observable. For example, a device that drops its only
        /// ILBLRangeObs is unsubscribed, and one that gains IDepthObs is subscribed. Attitude
        /// observables separately add a subscription to RawPitchRollHeadingObservationEventHandler
        /// at 100 ms.
        /// </summary>
        private void UpdateDeviceObservationSubscriptions(HashSet<Type> obsTypes, IDevice iDevice)
        {
            bool bUpdateNeeded = false;
            foreach (Type type in obsTypes)
            {
                if (type == typeof(IGPSLatLongObs) ||
                    type == typeof(ILatLongObs) ||
                    type == typeof(IDepthObs) ||
                    type == typeof(IUSBLRangeObs) ||
                    type == typeof(ILBLRangeObs))
                {
                    bUpdateNeeded = true;
                }
            }
            bool bSubscribedTo = m_SubscribedDevices.Contains(iDevice.UID);
            if (bUpdateNeeded && !bSubscribedTo)
            {
                // The UID is recorded only if subscribing succeeded, so a failed attempt is tried
                // again on the next change.
                if (iDevice.SubscribeTo_DeviceObservations(DeviceObservationEventHandler, 0))
                {
                    m_SubscribedDevices.Add(iDevice.UID);
                }
            }
            else if (bSubscribedTo && !bUpdateNeeded)
            {
                m_SubscribedDevices.Remove(iDevice.UID);
                iDevice.UnSubscribeTo_DeviceObservations(DeviceObservationEventHandler);
            }
            foreach (Type type in obsTypes)
            {
                if (type == typeof(IPitchRollObs) || type == typeof(IPitchRollHeadingObs) || type == typeof(IHeadingObs))
                {
                    // INS devices are subscribed for both connected and simulated data; other
                    // devices use the default subscription type.
                    if (iDevice.UID is INSDeviceUID)
                    {
                        iDevice.SubscribeTo_DeviceObservations(RawPitchRollHeadingObservationEventHandler, 100, DeviceSubscriptionTypes.ConnectedAndSimulated);
                    }
                    else
                    {
                        iDevice.SubscribeTo_DeviceObservations(RawPitchRollHeadingObservationEventHandler, 100);
                    }
                }
            }
        }

        #endregion

        #region DeviceInstanceReady

        /// <summary>
        /// When a device instance becomes ready, beacon devices are also subscribed for monitoring
        /// and INS devices for INS logging, each once per UID. Observation and attitude
        /// subscriptions are then set from the reported observables.
        /// </summary>
        public void DeviceInstanceReadyEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceInstanceReadyEventArgs e = ea as DeviceInstanceReadyEventArgs;

                    // A missing event, missing observables or no device provider ends processing
                    // of the remaining events in the list.
                    if (e == null || e.Observables == null || m_iDeviceProvider == null)
                        return;
                    IDevice dev = m_iDeviceProvider.GetDevice(e.InstanceUID);
                    if ((e.InstanceUID is BeaconDeviceUID) && dev != null &&
                        !m_BeaconDeviceObservationsSubscribedTo.ContainsKey(e.InstanceUID))
                    {

                        if (dev.SubscribeTo_DeviceObservations(BeaconDeviceObservationHandler, 0))
                            m_BeaconDeviceObservationsSubscribedTo.Add(e.InstanceUID, dev);
                    }
                    if ((e.InstanceUID is INSDeviceUID) && dev != null &&
                        !m_INSDeviceObservationsSubscribedTo.ContainsKey(e.InstanceUID))
                    {

                        if (dev.SubscribeTo_DeviceObservations(INSDeviceObservationHandler, 0))
                            m_INSDeviceObservationsSubscribedTo.Add(e.InstanceUID, dev);
                    }
                    // Runs for every device type, including devices that are neither beacon nor
                    // INS.
                    UpdateDeviceObservationSubscriptions(e.Observables, dev);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41019);
                }
            }
        }

        #endregion

        #region DeviceInstanceRemoved

        /// <summary>
        /// Undoes every subscription made for the device: beacon or INS forwarding, then the
        /// tracked-observation and raw-attitude handlers on the instance the provider still
        /// returns.
        /// </summary>
        public void DeviceInstanceRemovedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceInstanceRemovedEventArgs e = ea as DeviceInstanceRemovedEventArgs;

                    if (e == null || m_iDeviceProvider == null)
                        return;
                    if (m_BeaconDeviceObservationsSubscribedTo.ContainsKey(e.UID))
                    {
                        IDevice dev = m_BeaconDeviceObservationsSubscribedTo[e.UID];
                        if (dev != null)
                        {
                            // Unsubscribe errors are swallowed so that the map entry below is
                            // still removed.
                            try
                            {
                                dev.UnSubscribeTo_DeviceObservations(BeaconDeviceObservationHandler);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        m_BeaconDeviceObservationsSubscribedTo.Remove(e.UID);
                    }
                    if (m_INSDeviceObservationsSubscribedTo.ContainsKey(e.UID))
                    {
                        IDevice dev = m_INSDeviceObservationsSubscribedTo[e.UID];
                        if (dev != null)
                        {
                            try
                            {
                                dev.UnSubscribeTo_DeviceObservations(INSDeviceObservationHandler);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        m_INSDeviceObservationsSubscribedTo.Remove(e.UID);
                    }
                    // The UID is dropped from m_SubscribedDevices even when the provider no longer
                    // returns the device.
                    IDevice dev2 = m_iDeviceProvider.GetDevice(e.UID);
                    m_SubscribedDevices.Remove(e.UID);
                    if (dev2 != null)
                    {
                        dev2.UnSubscribeTo_DeviceObservations(DeviceObservationEventHandler);
                        dev2.UnSubscribeTo_DeviceObservations(RawPitchRollHeadingObservationEventHandler);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41087);
                }
            }
        }

        #endregion
        #region DeviceObservations

        /// <summary>
        /// Beacon observations are logged and passed to the reference frame manager for monitoring;
        /// this path does not feed them to the filter.
        /// </summary>
        public void BeaconDeviceObservationHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceObservationEventArgs e = ea as DeviceObservationEventArgs;
                    if (e != null)
                    {
                        m_tracker.LogAsync(e.DeviceObservations);
                        m_tracker.ReferenceFrameManagerInterface.ProcessMonitoringObservations(e.DeviceObservations);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }
        /// <summary>
        /// Only IMUSBLObs and IDXMatrixObs items from INS batches are logged, and everything else
        /// is ignored. Nothing is logged for a batch that contains neither.
        /// </summary>
        public void INSDeviceObservationHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceObservationEventArgs e = ea as DeviceObservationEventArgs;
                    if (e != null)
                    {
                        List<IDataItem> inslLog = new List<IDataItem>();
                        foreach (IDataItem item in e.DeviceObservations)
                        {
                            if(item is IMUSBLObs)
                            {
                                inslLog.Add(item as IMUSBLObs);
                            }
                            else if(item is IDXMatrixObs)
                            {
                                inslLog.Add(item as IDXMatrixObs);
                            }
                        }

                        if(inslLog.Count > 0)
                        {
                            m_tracker.LogAsync(inslLog);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Rotates each attitude item into its top-level vehicle frame. For every live subscription
        /// on that vehicle, it fires pitch/roll if the item's device is the vehicle's chosen
        /// pitch/roll source. Otherwise it fires heading, converted to grid or true, if the device
        /// is the chosen heading source.
        /// </summary>
        public void RawPitchRollHeadingObservationEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if (!m_jobLoaded)
                        return;
                    DeviceObservationEventArgs e = ea as DeviceObservationEventArgs;
                    IReferenceFrameManager rfm = m_tracker.ReferenceFrameManagerInterface;
                    if (e == null)
                    {
                        return;
                    }
                    if (rfm == null)
                    {
                        return;
                    }
                    foreach (IDataItem item in e.DeviceObservations)
                    {
                        // Converted once per item and shared by every matching subscription below.
                        IDataItem converted = TransformPitchRollHeading(item);

                        DeviceUID deviceUID = item.SourceUID as DeviceUID;
                        if (deviceUID == null) continue;
                        ReferenceFrameUID deviceUIDRFUID = deviceUID;
                        ReferenceFrameUID parentRFUID = rfm.GetTopLevelParent(deviceUIDRFUID);
                        IReferenceFrame parentRF = rfm.GetReferenceFrame(parentRFUID);
                        if (parentRFUID == null || parentRF == null)
                            return;
                        RawPitchRollHeadingDelegates del = null;
                        foreach (var kvp in m_rawPitchRollHeadingDelegates)
                        {
                            del = kvp.Value;
                            // Subscriptions with no listeners left are skipped, not removed.
                            if (del.RawHeadingDelegate.SubscriberCount <= 0 &&
                                del.RawPitchRollDelegate.SubscriberCount <= 0)
                                continue;
                            if (kvp.Key.UID1 != parentRFUID) // subscription is not for this reference frame
                                continue;

                            // Subscribers see the vehicle, not the device, as the parent of the
                            // converted item.
                            converted.ParentUID = parentRFUID;


                            IPitchRollObs prObs = null;
                            IHeadingObs hObs = null;
                            IHeadingObs whObs = null;
                            // Only the device the vehicle currently uses for pitch/roll is passed
                            // on; other attitude sensors on the same vehicle are ignored.
                            if (parentRF.GetPitchRollDeviceUIDInUse() == converted.SourceUID)
                            {
                                prObs = converted as IPitchRollObs;
                            }
                            // Converted observations are still in same coordinate system.
                            // In order to split up the confition 'is lateral motion not cloaked'
                            // from the 'heading source not cloaked', we go through a convert call
                            // so that observations work in both.
                            if (parentRF.GetHeadingDeviceUIDInUse() == converted.SourceUID)
                            {
                                hObs = converted as IHeadingObs;
                                if (hObs != null)
                                {
                                    // Subscribers that ask relative to the world frame get grid
                                    // heading, and any other reference gets true heading.
                                    // ConvertHeading returns null when a change is needed but
                                    // convergence is unknown, and then no heading is fired.
                                    if (kvp.Key.UID2 == WorldReferenceFrameUID.WorldUID)
                                    {
                                        whObs = ConvertHeading(hObs, HeadingType.Grid);
                                    }
                                    else
                                    {
                                        whObs = ConvertHeading(hObs, HeadingType.True);
                                    }
                                }
                            }
                            // NaN validity means the value does not expire. Beacon-sourced
                            // attitude stays valid for the persistence multiple times the repeat
                            // period, e.g. 2.5 × 4 s = 10 s.
                            double obsValidityTime = double.NaN;

                            // Implementation of RTMI-138 ...
                            if ((converted.SourceUID as BeaconDeviceUID) != null)
                            {
                                obsValidityTime = m_dBeaconSensorTelemetryPersistanceMultiple * m_iRfm.GetRiserProfilingAutomaticRepeatPeriodSeconds();
                            }

                            // When one item supplies both pitch/roll and heading, only the
                            // pitch/roll delegate fires, although the arguments carry both.
                            RawPitchRollHeadingEventArgs ea2 = new RawPitchRollHeadingEventArgs(whObs, prObs, kvp.Key.UID2 as ReferenceFrameUID, obsValidityTime);
                            IPitchRollObs prMsg = converted as IPitchRollObs;

                            // Pitch mode 4 is not measured directly from X110 / DigiQuartz, so we don't raise it
                            if (prMsg == null || prMsg.AttitudeType != AttitudeType.DyanmicPitchStatic) // AttitudeType.DyanmicPitchStatic == Pitch Mode 4
                            {
                                if (prObs != null)
                                {
                                    del.RawPitchRollDelegate.Fire(this, ea2);
                                }
                                else if (whObs != null)
                                {
                                    del.RawHeadingDelegate.Fire(this, ea2);
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41086);
                }
            }
        }
        #endregion
        #endregion

        #region ProviderInterfaces
        /// <summary>
        /// Moves device-lifecycle subscriptions from the old provider to the new one. Assigning the
        /// same provider again does nothing, and assigning null only unsubscribes.
        /// </summary>
        public IDeviceProvider DeviceProviderInterface
        {
            set
            {
                if (m_iDeviceProvider == value)
                    return;
                if (m_iDeviceProvider != null)
                {
                    m_iDeviceProvider.UnSubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedEventHandler);
                    m_iDeviceProvider.UnSubscribeTo_DevicePropertyChanged(DevicePropertiesChangedEventHandler);
                    m_iDeviceProvider.UnSubscribeTo_DeviceInstanceReady(DeviceInstanceReadyEventHandler);
                }
                m_iDeviceProvider = value;
                if (m_iDeviceProvider != null)
                {
                    m_iDeviceProvider.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedEventHandler, 0);
                    m_iDeviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertiesChangedEventHandler, 0);
                    m_iDeviceProvider.SubscribeTo_DeviceInstanceReady(DeviceInstanceReadyEventHandler, 0);
                }
            }
        }
        public ILogger Logger
        {
            set
            {
                m_iLogger = value;
            }
        }
        /// <summary>
        /// Stored as the concrete GeodesyManager type; any other implementation of the interface is
        /// stored as null.
        /// </summary>
        public IGeodesyManager GeodesyManagerInterface
        {
            set
            {
                m_iGeodesyManager = value as GeodesyManager;
            }
        }
        public IFilterManager FilterManagerInterface
        {
            set
            {
                m_iFilterManager = value;
            }
        }
        /// <summary>
        /// Subscribes to frame deletion so that range history is purged. Setting the manager again
        /// subscribes again.
        /// </summary>
        public IReferenceFrameManager ReferenceFrameManagerInterface
        {
            set
            {
                m_iRfm = value;
                m_iRfm.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
            }
        }
        #endregion
        #region ReferenceFrameDeleted
        /// <summary>
        /// A delete-all event clears the whole range history. Deleting a device frame removes every
        /// history entry whose second node is that device. Keys are collected first and removed
        /// after enumeration.
        /// </summary>
        private void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReferenceFrameDeletedEventArgs e = ea as ReferenceFrameDeletedEventArgs;
                    if (ea is ReferenceFrameDeletedAllEventArgs)
                    {
                        m_rangeHistory.Clear();
                    }
                    else if (e != null)
                    {
                        List<NodeList> nodeListToRemove = new List<NodeList>();
                        foreach (ReferenceFrameUID rfUID in e.UIDs)
                        {
                            DeviceUID devUID = rfUID as DeviceUID;
                            if (devUID != null)
                            {
                                foreach (var kvp in m_rangeHistory)
                                {
                                    // For example, a key [ship, beacon] is removed when the beacon
                                    // frame is deleted, but [beacon, ship] is not. Keys with fewer
                                    // than two nodes never match.
                                    if (kvp.Key.Count >= 2 && kvp.Key[1].NodeID == devUID)
                                    {
                                        nodeListToRemove.Add(kvp.Key);
                                    }
                                }
                            }
                        }
                        foreach (var nl in nodeListToRemove)
                        {
                            m_rangeHistory.TryRemove(nl, out _);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

        }
        #endregion
        #region DeviceObservationEventHandler
        /// <summary>
        /// Routes each event: observation batches go to NewObservationHandler, and a cycle-complete
        /// event runs CycleCompleted for all frames (a null list).
        /// </summary>
        public void DeviceObservationEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceObservationEventArgs e = ea as DeviceObservationEventArgs;
                    if (e != null)
                    {
                        NewObservationHandler(e.DeviceObservations);
                    }
                    else
                    {
                        if (ea is CycleCompleteEventArgs)
                        {
                            CycleCompleted(null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41020);
                }
            }
        }
        #endregion

        /// <summary>
        /// Walks up the frame tree and returns the first frame whose parent is a beacon group or
        /// array, or the top-level frame if there is no such parent. Transducer → vessel (no
        /// parent) returns the vessel; beacon → array returns the beacon itself. Returns null if a
        /// frame on the way is unknown.
        /// </summary>
        private ReferenceFrameUID GetObservationParent(IReferenceFrameManager rfm, ReferenceFrameUID rfUID)
        {
            ReferenceFrameUID parentUID = null;
            if (rfUID != null)
            {
                IReferenceFrame rf = rfm.GetReferenceFrame(rfUID);

                if (rf != null)
                {
                    ReferenceFrameUID grandParentUID = rf.GetParentUID();
                    if (grandParentUID != null)
                    {
                        if (grandParentUID is BeaconGroupReferenceFrameUID || grandParentUID is ArrayReferenceFrameUID)
                        {
                            parentUID = rfUID;
                        }
                        else
                        {
                            parentUID = GetObservationParent(rfm, grandParentUID);
                        }
                    }
                    else
                    {
                        parentUID = rfUID;
                    }
                }
            }
            return parentUID;
        }
        #region Handlers
        #region NewObservationHandler

        // This is the main function that handles new observations
        // recevied from the device / position providers
        public virtual void NewObservationHandler(IReadOnlyCollection<IDataItem> dataItems)
        {
            // Makes two passes over the batch. The first builds range display info for
            // measured-range subscribers. The second routes each item to the range, lat/long,
            // navigation-quality or depth path. GPS fixes that produced new filter input then
            // trigger a rate-limited CycleCompleted for their top-level frames.
            List<ReferenceFrameUID> rfuidList = new List<ReferenceFrameUID>();
            ITimeConverter tc = m_iFilterManager.TimeConverterForStoragePhase;
            if (dataItems == null || !m_jobLoaded)
            {
                return;
            }
            IReferenceFrameManager rfm = m_tracker.ReferenceFrameManagerInterface;
            if (rfm == null)
            {
                return;
            }
            if (m_iDeviceProvider == null)
                return;
            MeasuredRangesEventArgs mrEaList = new MeasuredRangesEventArgs();
            foreach (IDataItem item in dataItems)
            {
                IRangeObs rObs = item as IRangeObs;
                if (rObs != null)
                {
                    NewRangeObservationEventArgs eArgs = new NewRangeObservationEventArgs(rObs);

                    // This ugly event is used in CAA, but not in tracker

                    m_newRangeObservationThrottledEventFire.Fire(this, eArgs);

                    // Status bits accumulate: a USBL range with a valid travel time and a valid
                    // Jx/Jy vector carries TravelTimeValid | USBLRange | USBLVector.
                    RangeStatus roStatus = 0;
                    if (rObs.TravelTimeValid) roStatus |= RangeStatus.TravelTimeValid;

                    IUSBLRangeObs usblObs = rObs as IUSBLRangeObs;
                    if (usblObs != null)
                    {
                        roStatus |= RangeStatus.USBLRange;
                        if (usblObs.USBLVector.JxJyValid) roStatus |= RangeStatus.USBLVector;
                    }
                    // Display info needs at least two nodes and a real timestamp. Parent and child
                    // are the display owners of the last two nodes, so nodes [vessel transducer,
                    // beacon] give (vessel, beacon).
                    if (rObs.Nodes.Count >= 2 && rObs.TimeStamp != InstrumentTime.MinValue)
                    {
                        // Get the latest Reference Frame.
                        List<DeviceUID> nodeIDs = new List<DeviceUID>();
                        foreach (INode node in rObs.Nodes)
                        {
                            nodeIDs.Add(node.NodeID);
                        }

                        ReferenceFrameUID parent = GetObservationParent(rfm, rObs.Nodes[rObs.Nodes.Count - 2].NodeID);
                        ReferenceFrameUID child = GetObservationParent(rfm, rObs.Nodes[rObs.Nodes.Count - 1].NodeID);
                        mrEaList.RangeInfo.Add(new RangeDisplayInfo(parent, child, nodeIDs, roStatus));
                    }
                }
            }
            if (mrEaList.RangeInfo.Count > 0)
            {
                m_rangeMeasuredThrottledEventFire.Fire(this, mrEaList);
            }

            bool cyclecomplete = false;

            // Note, range observations are already converted to grid, but still need to convert
            // the attitude observations in the attitude containers if the report system is grid.
            PCInstrumentTime lastGpsUpdateTime = PCInstrumentTime.MinValue;
            foreach (IDataItem item in dataItems)
            {
                IRangeObs rObs = item as IRangeObs;
                ILatLongObs latLongObs = item as ILatLongObs;
                INavigationQualityObs navQuaObs = item as INavigationQualityObs;
                IDepthObs depthObs = item as IDepthObs;
                if (rObs != null)
                {
                    NewObservationRangeObs(rObs);
                }
                else if (latLongObs != null)
                {
                    // An attitude record in the same batch that shares the fix's association UID
                    // is passed along as the attitude at the time of the fix.
                    IPitchRollHeadingObs prhObs = null;
                    AssociationUID assocID = latLongObs.AssocUID;
                    if (assocID != null)
                    {
                        foreach (IDataItem testItem in dataItems)
                        {
                            if (testItem.AssocUID == assocID)
                            {
                                if (testItem is IPitchRollHeadingObs)
                                {
                                    prhObs = testItem as IPitchRollHeadingObs;
                                    break;
                                }
                            }
                        }
                    }

                    //Returns only true if new obs are available needing to be processed
                    if (NewObservationLatLongObs(latLongObs, rfm, prhObs))
                    {
                        cyclecomplete = true;
                        // The GPS device's top-level frame is queued for the cycle; the same frame
                        // may appear more than once if several fixes arrive.
                        ReferenceFrameUID mostTopLevelRFUID = m_iRfm.GetTopLevelParent(latLongObs.SourceUID as DeviceUID);
                        if (mostTopLevelRFUID != null)
                        {
                            rfuidList.Add(mostTopLevelRFUID);
                        }
                    }
                    // The fix time comes from the filter's storage converter, falling back to the
                    // time provider when that gives MinValue. Only the last fix in the batch
                    // counts for the rate limit.
                    lastGpsUpdateTime = tc.ConvertToPCInstrumentTime(latLongObs.TimeStamp);
                    if (lastGpsUpdateTime == PCInstrumentTime.MinValue)
                    {
                        lastGpsUpdateTime = m_timeProvider.ConvertToPCInstrumentTime(latLongObs.TimeStamp);
                    }
                }
                else if (navQuaObs != null)
                {
                    // For navigation quality obs, just log straight away, for the meantime.
                    if (m_iLogger != null)
                    {
                        List<IDataItem> toLog = new List<IDataItem>();
                        toLog.Add(navQuaObs);
                        m_tracker.LogAsync(toLog);
                    }
                }
                else if (depthObs != null)
                {
                    NewObservationDepthObs(depthObs, rfm);
                }
            }

            // With immediate update on, any fix that fed the filter can trigger a cycle; otherwise
            // this happens only while the system is not tracking acoustically. The time gate needs
            // more than the minimum interval since the last GPS cycle. With 500 ms and the last
            // cycle at 10.0 s, a fix at 10.4 s is held back and one at 10.6 s runs. A time earlier
            // than the last also runs.
            if (m_bImmediatelyUpdateSurfaceVehiclesFromGPS || (cyclecomplete && !rfm.IsSystemTrackingAcoustically()))
            {
                if (rfuidList.Count > 0 && lastGpsUpdateTime.IsValid && (lastGpsUpdateTime > (m_lastGpsOnlyUpdate + TimeSpan.FromMilliseconds(m_nMinGPSOnlyUpdateIntervalMs)) || lastGpsUpdateTime < m_lastGpsOnlyUpdate))
                {
                    CycleCompleted(rfuidList);
                    m_lastGpsOnlyUpdate = lastGpsUpdateTime;
                }
            }
        }
        // Remove devices from the list where their parent reference frame belongs to an array with cloaking enabled,
        // i.e mask observations that arrived from array.
        private List<IDataItem> RemoveCloakedDevices(List<IDataItem> devices)
        {
            // Keeps only items whose source device frame exists and is not cloaked, by its own
            // cloak or an inherited one. Items from non-device sources or unknown frames are
            // dropped, and everything is dropped when there is no frame manager.
            List<IDataItem> trimmedList = new List<IDataItem>();
            IReferenceFrameManager rfm = m_tracker.ReferenceFrameManagerInterface;
            if (rfm == null)
                return trimmedList;
            foreach (IDataItem x in devices)
            {
                DeviceUID devUID = x.SourceUID as DeviceUID;
                if (devUID == null) continue;
                IReferenceFrame parentRF = rfm.GetReferenceFrame(devUID);
                if (parentRF != null)
                {
                    if (!parentRF.GetCombinedCloak())
                    {
                        // Not cloaked
                        trimmedList.Add(x);
                    }
                }
            }
            return trimmedList;
        }

        /// <summary>
        /// Re-expresses attitude measured in a device's frame as attitude of its top-level vehicle.
        /// The rotation built from the device's pitch, roll and heading is multiplied by the
        /// vehicle-to-device rotation (offset removed), and angles are extracted from the product.
        /// Works on a clone and leaves the input unchanged. Missing pitch/roll or heading count as
        /// zero. Returns null without a frame manager, device source or transformation.
        /// </summary>
        public IDataItem TransformPitchRollHeading(IDataItem obsIn)
        {
            IReferenceFrameManager rfm = m_tracker.ReferenceFrameManagerInterface;
            if (rfm == null)
                return null;

            IDataItem obsOut = obsIn.Clone();
            IPitchRollObs prObsOut = obsOut as IPitchRollObs;
            IHeadingObs hObsOut = obsOut as IHeadingObs;
            DeviceUID deviceUID = null;

            if (obsOut != null)
                deviceUID = obsOut.SourceUID as DeviceUID;
            if (deviceUID == null)
            {
                return null;
            }

            TransformationHomogeneous transposedTransformed = default(TransformationHomogeneous);

            ReferenceFrameUID devUIDRFUID = deviceUID;
            if (!rfm.GetTransformation(rfm.GetTopLevelParent(devUIDRFUID), devUIDRFUID, out transposedTransformed))
            {
                return null;
            }

            //We only want the rotation elements
            transposedTransformed.ClearOffset();

            double pitch = 0.0;
            double roll = 0.0;
            double heading = 0.0;

            if (prObsOut != null)
            {
                pitch = prObsOut.Pitch;
                roll = prObsOut.Roll;
            }
            if (hObsOut != null)
            {
                heading = hObsOut.Heading;
            }
            double newPitch = 0.0, newRoll = 0.0, newHeading = 0.0;
            // NMath products run under the tracker's read lock; CycleCompletedThread takes the
            // write lock to free buffers.
            using (m_tracker.NMathRWLock.EnterRead())
            {
                TransformationHomogeneous transposedBack = TransformationHomogeneous.Product(TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(pitch, roll, heading), transposedTransformed);

                transposedBack.UnPitchRollHeadingForDynamicAnglesCbn(out newPitch, out newRoll, out newHeading);
            }
            if (prObsOut != null)
            {
                // Validity flags are captured first and written back after the angles, so the
                // converted item keeps the input's validity.
                bool pValid = prObsOut.PitchValid;
                bool rValid = prObsOut.RollValid;
                prObsOut.Pitch = newPitch;
                prObsOut.Roll = newRoll;
                prObsOut.PitchValid = pValid;
                prObsOut.RollValid = rValid;
            }
            if (hObsOut != null)
            {
                bool hValid = hObsOut.HeadingValid;
                hObsOut.Heading = newHeading;
                hObsOut.HeadingValid = hValid;
            }
            return obsOut;
        }

        #region NewObservationDepthObs
        /// <summary>
        /// Logs a depth observation and forwards it to the filter when valid. Nothing happens, not
        /// even logging, when the device frame is unknown or cloaked. Invalid depths are logged but
        /// not filtered.
        /// </summary>
        private void NewObservationDepthObs(IDepthObs depthObs, IReferenceFrameManager rfm)
        {
            List<IDataItem> toLog = new List<IDataItem>();
            DeviceUID deviceUID = depthObs.SourceUID as DeviceUID;
            if (deviceUID == null)
                return;

            TrackerObservation tObs = new TrackerObservation();
            tObs.Observation = depthObs;

            toLog.Add(depthObs);
            ReferenceFrameUID rfUID = depthObs.SourceUID as ReferenceFrameUID;
            IReferenceFrame parentRF = rfm.GetReferenceFrame(rfUID);
            if (parentRF == null || parentRF.GetCombinedCloak())
                return;

            using (m_newObsLock.EnterWrite())
            {
                Log(toLog);

                if (depthObs.Valid)
                {
                    if (m_iFilterManager != null)
                    {
                        m_iFilterManager.AddTrackerObservation(tObs);
                    }
                }
            }
        }

        #endregion
        #region NewObservationRangeObs

        /// <summary>
        /// Builds a tracker range observation with one node per hop. Turn-around times are summed,
        /// each node gets a sound speed, and attitude is sampled at transmit, mid-flight or receive
        /// time depending on the node's place in the chain. The last node of a USBL range also gets
        /// its direction vector processed. The range is then checked against turn-around, cached in
        /// range history, logged, and either added to the filter or reported as invalid.
        /// </summary>
        private void NewObservationRangeObs(IRangeObs rangeObs)
        {
            ITimeConverter tc = m_iFilterManager.TimeConverterForStoragePhase;
            List<IDataItem> toLog = new List<IDataItem>();
            DeviceUID deviceUID = rangeObs.SourceUID as DeviceUID;
            if (deviceUID == null)
                return;

            TrackerRangeObservation tObs;
            // Attitude is gathered when the travel time is valid, or for USBL when only the
            // bearing is valid, so a bearing-only USBL reply still reaches the filter.
            bool attitudeValid = rangeObs.TravelTimeValid;
            var usblOb = rangeObs as IUSBLRangeObs;
            if (usblOb != null)
            {
                tObs = new TrackerUSBLRangeObservation();
                attitudeValid = attitudeValid || usblOb.JxJyValid;
            }
            else
            {
                tObs = new TrackerRangeObservation();
            }
            tObs.Observation = rangeObs;
            TimeSpan tatSpan = new TimeSpan();


            IEnvironmentalManager iem = m_tracker.EnvironmentalManagerInterface;

            bool bRejectEverything = false;

            double dLastDepth = double.NaN;
            double svAvgAlongColumn = double.NaN;
            for (int i = 0; i < rangeObs.Nodes.Count; i++)
            {
                INode node = rangeObs.Nodes[i];
                DeviceUID devUID = node.NodeID;
                // A node without a UID abandons the whole observation, including logging.
                if (devUID == null) return;
                SetNodeAssociations(node);
                TrackerRangeNode tNode = new TrackerRangeNode();
                tNode.TurnAroundTime = node.TurnAroundTime;
                tatSpan = tatSpan.Add(node.TurnAroundTime);
                tObs.Nodes.Add(tNode);


                // CollectSv returns the previous node's depth and moves dLastDepth on to this
                // node's depth. At the receiver, svAvgAlongColumn therefore holds the preceding
                // node's depth, which the USBL step uses as its first depth.
                svAvgAlongColumn = CollectSv(node, rangeObs, i, tNode, iem, ref dLastDepth);
                // Go back and extract the pitch, roll and heading to filter.
                if (attitudeValid)
                {
                    // The first node transmitted at the stamp minus the travel time: a 10.000 s
                    // stamp and 1.2 s travel give 8.8 s. Middle nodes use half the travel time
                    // back (9.4 s), and the last node uses the stamp itself. A two-node chain has
                    // no middle node.
                    if (i == 0)
                    {
                        IUSBLRangeObs nullOb = null;
                        CollectPitchRollHeading(devUID, node.TxAssocID, rangeObs.TimeStamp - rangeObs.TravelTime, toLog, tNode.TxAttitude, nullOb, null, tc);
                    }
                    if (i > 0 && i < rangeObs.Nodes.Count - 1)
                    {
                        IUSBLRangeObs nullOb = null;
                        CollectPitchRollHeading(devUID, node.TxAssocID, rangeObs.TimeStamp - new TimeSpan(rangeObs.TravelTime.Ticks / 2), toLog, tNode.TxAttitude, nullOb, null, tc);
                    }
                    if (i == rangeObs.Nodes.Count - 1) // this is true if we havent extracted already
                    {
                        IUSBLRangeObs nullOb = null;
                        CollectPitchRollHeading(devUID, node.RxAssocID, rangeObs.TimeStamp, toLog, tNode.RxAttitude, nullOb, null, tc);
                        var usblObs = tObs as TrackerUSBLRangeObservation;
                        if (usblObs != null)
                        {
                            usblOb = rangeObs as IUSBLRangeObs;
                            if (usblOb != null)
                            {
                                // USBL attitude is collected separately so that the direction
                                // vector can be levelled with it.
                                CollectPitchRollHeading(devUID, node.RxAssocID, rangeObs.TimeStamp, toLog, usblObs.USBLAttitude, usblOb, null, tc);
                                NewObservationUSBLRangeObs(usblOb, ref bRejectEverything, devUID, iem, tNode, usblObs, svAvgAlongColumn, dLastDepth);
                            }
                        }
                    }
                }
            }
            // Range_s is the full travel time in seconds, turn-around included.
            tObs.Range_s = rangeObs.TravelTime.TotalSeconds;
            tObs.TotalTat_s = tatSpan.TotalSeconds;
            toLog.Add(rangeObs);

            // A reply whose travel time does not exceed the summed turn-arounds is not physical,
            // e.g. 0.30 s of travel with 0.35 s of turn-around. With a valid travel time this
            // raises event 40004, and the whole observation goes to ReportInvalidRange.
            if (tObs.Range_s <= tObs.TotalTat_s)
            {
                if (rangeObs.TravelTimeValid)
                {
                    m_tracker.RaiseEvent(40004, new string[] { rangeObs.ToString(m_timeProvider.ConvertToCommonTime(rangeObs.TimeStamp)) });
                    bRejectEverything = true;
                }
            }

            // History is kept only for chains of up to three nodes in which every node has a
            // frame. A round trip that returns to its first node, e.g. [A, B, A], is stored as [A,
            // B] with half the net time: 2.0 s travel − 0.1 s turn-around = 1.9 s, stored as 0.95
            // s.
            NodeList nl = new NodeList();
            if (rangeObs.Nodes.Count <= 3)
            {
                bool bSkip = true;
                foreach (INode tNode in rangeObs.Nodes)
                {
                    nl.Add(tNode);
                    if (m_iRfm.GetReferenceFrame(tNode.NodeID) == null)
                    {
                        bSkip = false;
                        break;
                    }
                }

                if (bSkip)
                {
                    TimeSpan range = rangeObs.TravelTime - tatSpan;
                    if (nl.Count == 3 && nl[0].NodeID.Value == nl[2].NodeID.Value)
                    {
                        nl.RemoveAt(2);
                        range = new TimeSpan(range.Ticks / 2);
                    }
                    if (!rangeObs.TravelTimeValid || range < TimeSpan.Zero)
                    {
                        // Invalid or negative ranges only increment the no-reply count of an
                        // existing entry; they never create one.
                        RangeHistory rh;
                        m_rangeHistory.TryGetValue(nl, out rh);
                        if (rh != null)
                        {
                            rh.NoReplyCount = rh.NoReplyCount + 1;
                        }
                    }
                    else
                    {
                        // An entry is stored only with a valid PC time, because GetRangeHistory
                        // compares times to choose the freshest value.
                        PCInstrumentTime validTime = tc.ConvertToPCInstrumentTime(rangeObs.TimeStamp);
                        if (validTime.IsValid)
                        {
                            m_rangeHistory[nl] = new RangeHistory(range, validTime);
                        }
                    }
                }
            }

            // Logging and the filter hand-off happen under the same write lock that CycleCompleted
            // takes, so the fix number cannot change midway.
            using (m_newObsLock.EnterWrite())
            {
                Log(toLog);

                //bRejectEverything is when the range value is invalid. i.e. The calculated range is smaller than the total turnaround time.
                if (m_iFilterManager != null)
                {
                    if (attitudeValid && !bRejectEverything)
                    {
                        m_iFilterManager.AddTrackerObservation(tObs);
                    }
                    else
                    {
                        m_iFilterManager.ReportInvalidRange(tObs);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the cached range for a node chain; the outputs stay at MinValue when nothing is
        /// known. For a three-node chain, the two legs are summed if both exist and their older
        /// time is newer than the direct entry's. For a two-node chain or a round trip [A, B, A],
        /// the leg is also derived from any cached three-node chain that contains it. For example,
        /// [A, B, C] = 3.0 s and [B, C] = 1.0 s give [A, B] = 2.0 s, doubled for the round-trip
        /// form.
        /// </summary>
        public void GetRangeHistory(List<INode> nodeList, out TimeSpan range, out PCInstrumentTime time, out int noRangeCount)
        {
            range = TimeSpan.MinValue;
            time = PCInstrumentTime.MinValue;
            noRangeCount = int.MinValue;

            NodeList nl = new NodeList();
            foreach (var node in nodeList)
            {
                nl.Add(node);
            }

            RangeHistory rh;
            m_rangeHistory.TryGetValue(nl, out rh);
            if (rh != null)
            {
                range = rh.Range;
                time = rh.ValidityTime;
                noRangeCount = rh.NoReplyCount;
            }

            if (nodeList.Count == 3)
            {
                NodeList nl1 = new NodeList { nl[0], nl[1] };
                NodeList nl2 = new NodeList { nl[1], nl[2] };

                RangeHistory rh1;
                m_rangeHistory.TryGetValue(nl1, out rh1);
                RangeHistory rh2;
                m_rangeHistory.TryGetValue(nl2, out rh2);
                if (rh1 != null && rh2 != null)
                {
                    // A combined value is only as fresh as its older leg.
                    PCInstrumentTime newTime = PCInstrumentTime.Min(rh1.ValidityTime, rh2.ValidityTime);
                    if (newTime > time)
                    {
                        range = rh1.Range + rh2.Range;
                        time = newTime;
                        noRangeCount = Math.Max(rh1.NoReplyCount, rh2.NoReplyCount);
                    }
                }
            }

            // The loop keeps whichever derived value has the newest time, so a later three-node
            // chain overrides an earlier one.
            if (nl.Count == 2 || ((nl.Count == 3 && nl[0].NodeID.Value == nl[2].NodeID.Value)))
            {
                NodeList nlh = new NodeList() { nl[0], nl[1] };

                foreach (var kvp in m_rangeHistory)
                {
                    NodeList nl1 = kvp.Key;
                    if (nl1.Count == 3)
                    {
                        NodeList nl2 = new NodeList() { nl1[0], nl1[1] };
                        NodeList nl3 = new NodeList() { nl1[1], nl1[2] };

                        RangeHistory rh2 = null;
                        if(nl2 == nlh)
                        {
                            m_rangeHistory.TryGetValue(nl3, out rh2);
                        }
                        else if(nl3 == nlh)
                        {
                            m_rangeHistory.TryGetValue(nl2, out rh2);
                        }

                        if (rh2 != null)
                        {
                            RangeHistory rh1 = kvp.Value;
                            PCInstrumentTime newTime = PCInstrumentTime.Min(rh1.ValidityTime, rh2.ValidityTime);
                            if (newTime > time)
                            {
                                range = rh1.Range - rh2.Range;
                                if (nl.Count == 3)
                                {
                                    range = new TimeSpan(range.Ticks * 2);
                                }
                                time = newTime;
                                noRangeCount = Math.Max(rh1.NoReplyCount, rh2.NoReplyCount);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Stamps each item with the current fix number before async logging; without a logger
        /// nothing is stamped or logged. Every caller holds m_newObsLock.
        /// </summary>
        private void Log(List<IDataItem> toLog)
        {
            if (m_iLogger != null)
            {
                foreach (IDataItem item in toLog)
                {
                    item.FixNumber = m_fixNumber;
                }
                m_tracker.LogAsync(toLog);
            }
        }

        /// <summary>
        /// Turns the raw USBL slowness vector into direction cosines in the vehicle frame and
        /// stores them, slant-corrected, in the tracker's LMN. Jx/Jy/Jz are in s/m, so 1 / |J| is
        /// the sound speed. A speed outside the configured band rejects the whole observation.
        /// </summary>
        private void NewObservationUSBLRangeObs(IUSBLRangeObs usblObs, ref bool bRejectEverything, DeviceUID deviceUID, 
            IEnvironmentalManager em, TrackerRangeNode trackerNode, TrackerUSBLRangeObservation trackerObs, double dLastLastDepth, double dLastDepth)
        {
            #region USBLRangeObs
            TransformationHomogeneous transposedTransformed = default(TransformationHomogeneous);

            #region Calculate JxJy

            #region Calculate USBL Depth (m)
            // Sound speed at the transceiver, taken at the filter's predicted depth (negated
            // height), or at the surface when there is no prediction.
            double currentDepthForSV;
            double predictHeight = m_iFilterManager.PredictHeight(deviceUID);
            if (!double.IsNaN(predictHeight))
            {
                currentDepthForSV = em.GetTransceiverSV(-predictHeight);
            }
            else
            {
                currentDepthForSV = em.GetTransceiverSV(0.0);
            }
            #endregion

            if (usblObs.JxJyValid)
            {
                double jx = usblObs.Jx;
                double jy = usblObs.Jy;
                double jz;

                if (usblObs.JzValid)
                {
                    jz = usblObs.Jz;
                    double vectorProduct = Math.Sqrt(jx * jx + jy * jy + jz * jz);

                    // For example, |J| = 1/1500 s/m gives 1500 m/s, inside 1400–1600. |J| = 1/1700
                    // s/m gives 1700 m/s and is rejected with event 40022.
                    double velocity = 1 / vectorProduct;
                    if (velocity != 0 &&
                        (velocity > m_dVolumetricSoundSpeedLowerLimit || m_dVolumetricSoundSpeedLowerLimit < 1) &&
                        (velocity < m_dVolumetricSoundSpeedUpperLimit || m_dVolumetricSoundSpeedUpperLimit < 1))
                    {
                        // Calculate unit vector given that JxJyJz is a vector with units sec/m and NOT unit length.
                        jx = jx / vectorProduct / currentDepthForSV;
                        jy = jy / vectorProduct / currentDepthForSV;
                        jz = jz / vectorProduct / currentDepthForSV;
                    }
                    else
                    {
                        m_tracker.RaiseEvent(40022, new string[]{velocity.ToString(CultureInfo.InvariantCulture)});
                        bRejectEverything = true;
                        return;
                    }
                }
                else
                {
                    //If Jz is not valid, simply treat as N = 0 in the vector LMN. Simpler for 2D and aligns with DigiTAR.exe
                    jz = Math.Pow((1 / currentDepthForSV), 2) - (Math.Pow(jx, 2) + Math.Pow(jy, 2));
                    // Without Jz, the vertical part comes from |J| = 1/c. If the horizontal
                    // slowness exceeds 1/c, the vertical part is clamped to 0. Otherwise the
                    // negative root is used, so the vector points downward in the transducer
                    // frame.
                    if (jz < 0)
                    {
                        jz = 0;
                    }
                    else
                    {
                        jz = (-1) * Math.Sqrt(jz);
                    }
                }

                TransformationHomogeneousVector jVector = new TransformationHomogeneousVector(jx, jy, jz);
                ReferenceFrameUID devUIDRFUID = deviceUID;
                // Rotation only, from device to top-level frame. On failure the LMN is left
                // untouched, but the observation still goes on to the filter.
                if(!m_iRfm.GetTransformation(devUIDRFUID, m_iRfm.GetTopLevelParent(devUIDRFUID), out transposedTransformed))
                {
                    WindowsEvent.Log("Failed to get transformation from " + devUIDRFUID.ToString() + " to " + m_iRfm.GetTopLevelParent(devUIDRFUID).ToString(), 41088);
                    return;
                }

                //We only want the rotation elements
                transposedTransformed.ClearOffset();

                // The vector is first rotated into the vehicle frame, then levelled by the USBL
                // attitude's pitch and roll. For externally referenced USBL it is also rotated by
                // heading.
                using (m_tracker.NMathRWLock.EnterRead())
                {
                    jVector = TransformationHomogeneous.Product(transposedTransformed, jVector);
                    // If the USBLAttitude is NOT null than it is reference frame neutral, and we need to adjust it to the receiving transducers reference frame.
                    if (trackerObs.USBLAttitude.PitchRollObs != null)
                    {
                        jVector = TransformationHomogeneous.Product(TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(trackerObs.USBLAttitude.PitchRollObs.Pitch, trackerObs.USBLAttitude.PitchRollObs.Roll, 0), jVector);
                        if (usblObs is IUSBLRangeObsExternalAttitude && trackerObs.USBLAttitude.HeadingObs != null)
                        {
                            jVector = TransformationHomogeneous.Product(new TransformationHomogeneous(0, 0, trackerObs.USBLAttitude.HeadingObs.Heading, 0, 0, 0), jVector);
                        }
                    }
                }

                if (trackerObs.LMN != null)
                {
                    // LMN[0] = LMN[0] BUT incorporates a SV slant path correction using USBL depth and dLastDepth
                    double rLengthVector = Math.Sqrt(Math.Pow(jVector[0], 2) + Math.Pow(jVector[1], 2));
                    // The horizontal length of the slowness vector sets the ray direction for the
                    // average sound speed. The average is taken between the two depths when both
                    // are known, and without a depth span otherwise.
                    double avgSV;
                    if(double.IsNaN(dLastLastDepth) || double.IsNaN(dLastDepth))
                    {
                        avgSV = em.GetAverageSVForDirection(rLengthVector);
                    }
                    else
                    {
                        avgSV = em.GetAverageSVForDirection(dLastLastDepth, dLastDepth, rLengthVector);
                    }
#pragma warning disable IDE0059 // Unnecessary assignment of a value
                    // Slowness times average speed gives direction cosines: an x slowness of
                    // 0.0004 s/m at 1500 m/s gives l = 0.6.
                    double l = jVector[0] * avgSV;
                    double m = jVector[1] * avgSV;
#pragma warning restore IDE0059 // Unnecessary assignment of a value
                    // The vertical sign is kept from the rotated vector, so a receiver pointing
                    // upward stays upward after the correction.
                    double sign = Math.Sign(jVector[2]);

                    // Bring back up to 1.00 modulus by adjusting component N
                    double n = 1 - (Math.Pow(l, 2) + Math.Pow(m, 2));

                    if (n < 0)
                    {
                        // Due to speed correction LMN now vector may now have length  greater 1 - severe correction required
                        // Clamp n to 0, alternative is to introduce significant error
                        n = 0;
                    }
                    else
                    {
                        // May need to flip sign if the receive transducer was pointing up
                        n = sign * Math.Sqrt(n);
                    }

                    // The LMN is written only when the tracker observation already has one.
                    trackerObs.LMN.Value[0] = l;
                    trackerObs.LMN.Value[1] = m;
                    trackerObs.LMN.Value[2] = n;
                }
            }
            #endregion
            #endregion
        }
        /// <summary>
        /// Ensures transmit and receive association IDs exist, so attitude lookups for this node
        /// have an ID to match on.
        /// </summary>
        private void SetNodeAssociations(INode node)
        {
            if (node.TxAssocID == null)
                node.TxAssocID = new AssociationUID();
            if (node.RxAssocID == null)
                node.RxAssocID = new AssociationUID();
        }

        /// <summary>
        /// Converts between true and grid heading with the current convergence: grid = true −
        /// convergence, and true = grid + convergence. True 90° with 1.5° convergence gives grid
        /// 88.5°. Returns an unchanged clone if the types already match. Returns null if
        /// convergence is NaN or the types are not a true/grid pair. Validity is preserved.
        /// </summary>
        public IHeadingObs ConvertHeading(IHeadingObs headingObs, HeadingType requiredHeadingType)
        {
            IHeadingObs newOb = headingObs.Clone() as IHeadingObs;

            bool headingValid = newOb.HeadingValid;

            if (headingObs.HeadingType == requiredHeadingType)
                return newOb;

            double convergance = m_iGeodesyManager.Convergence;

            if (newOb.HeadingType == HeadingType.True && requiredHeadingType == HeadingType.Grid && !double.IsNaN(convergance))
            {

                newOb.Heading = newOb.Heading - convergance;
                newOb.HeadingType = HeadingType.Grid;
            }
            else
                if (newOb.HeadingType == HeadingType.Grid && requiredHeadingType == HeadingType.True && !double.IsNaN(convergance))
            {
                newOb.Heading = newOb.Heading + convergance;
                newOb.HeadingType = HeadingType.True;
            }
            else
            {
                newOb = null;
            }

            if (newOb != null)
                newOb.HeadingValid = headingValid;
            return newOb;
        }

        /// <summary>
        /// Returns a double representing the depth measurement from INode allong with the sound speed measurements.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="rangeObs"></param>
        /// <param name="nodeCount"></param>
        /// <param name="trackerNode"></param>
        /// <param name="em"></param>
        /// <param name="dLastDepth"></param>
        /// <returns></returns>
        private double CollectSv(INode node, IRangeObs rangeObs, int nodeCount, TrackerRangeNode trackerNode, IEnvironmentalManager em, ref double dLastDepth)
        {
            // Every node after the first gets the average column sound speed between the previous
            // node's depth and its own, or a general average when either depth is unknown. The
            // first node sets the observation's surface speed at its depth, and the second node's
            // speed becomes the column speed. Returns the previous depth and moves dLastDepth on,
            // setting it to NaN when there is no height prediction.
            double predictHeight = m_iFilterManager.PredictHeight(node.NodeID);
            // Only collect surface depth if the node is the reciver!
            if (nodeCount > 0)
            {
                // If the depth is not NaN return the SV and update the retVal double with the depth
                if(double.IsNaN(predictHeight) || double.IsNaN(dLastDepth))
                {
                    trackerNode.SV = em.GetAverageSVForRange();
                }
                else
                {
                    trackerNode.SV = em.GetAverageSVForRange(dLastDepth, -predictHeight);
                }
            }
            if (rangeObs != null)
            {
                switch (nodeCount)
                {
                    case 0:
                        rangeObs.SurfaceSV = em.GetTransceiverSV(-predictHeight);
                        break;
                    case 1:
                        rangeObs.ColumnSV = trackerNode.SV;
                        break;
                }
            }
            var retVal = dLastDepth;
            if(!double.IsNaN(predictHeight))
            {
                dLastDepth = -predictHeight;
                return retVal;
            }
            dLastDepth = double.NaN;
            return retVal;
        }

        /// <summary>
        /// Raw-position subscribers are grouped per position device; the delegate is created on
        /// first use.
        /// </summary>
        public void SubscribeTo_RawPositionObservations(BaseSuperDelegate del, PositionDeviceUID devuid)
        {
            SuperDelegate rawPositionDelegate = null;
            if (!m_rawPositionDelegates.TryGetValue(devuid, out rawPositionDelegate))
            {
                rawPositionDelegate = new SuperDelegate("RawPositionObservations");
                m_rawPositionDelegates.Add(devuid, rawPositionDelegate);
            }
            rawPositionDelegate.SubscribeTo(del, 0);
        }

        public void UnSubscribeTo_RawPositionObservations(BaseSuperDelegate del, PositionDeviceUID devuid)
        {
            SuperDelegate rawPositionDelegate = null;
            if (m_rawPositionDelegates.TryGetValue(devuid, out rawPositionDelegate))
            {
                rawPositionDelegate.UnSubscribeTo(del);
            }
        }

        /// <summary>
        /// For a grid position from a device with subscribers, removes the device's lever arm to
        /// give the position of the top-level vehicle. The device-to-vehicle offset is rotated by
        /// vehicle attitude when both pitch/roll and heading are known, then subtracted from X, Y
        /// and Z on a clone. A GPS at X 1000 with a 5 m X offset yields vehicle X 995.
        /// </summary>
        private void FireRawPositionObservations(TrackerObservation trackerObs)
        {
            SuperDelegate rawPositionDelegate = null;
            GridPositionObs gridObs = trackerObs.Observation as GridPositionObs;
            if (gridObs == null)
                return;
            PositionDeviceUID positionUID = gridObs.SourceUID as PositionDeviceUID;
            if (positionUID == null)
                return;

            if (m_rawPositionDelegates.TryGetValue(positionUID, out rawPositionDelegate) && rawPositionDelegate.SubscriberCount > 0)
            {
                ReferenceFrameUID topLevelUID = m_iRfm.GetTopLevelParent(positionUID);
                TransformationHomogeneous deviceTransformation = default(TransformationHomogeneous);
                if (!m_iRfm.GetTransformation(positionUID, topLevelUID, out deviceTransformation))
                    return;

                // Rotate the lever arm by the vehicle attitude when it is known
                if (trackerObs.PitchRollObs != null && trackerObs.HeadingObs != null)
                {
                    TransformationHomogeneous rotation = TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(trackerObs.PitchRollObs.Pitch, trackerObs.PitchRollObs.Roll, trackerObs.HeadingObs.Heading);
                    using (m_tracker.NMathRWLock.EnterRead())
                    {
                        deviceTransformation = TransformationHomogeneous.Product(rotation, deviceTransformation);
                    }
                }

                double xOffset = 0.0, yOffset = 0.0, zOffset = 0.0;
                deviceTransformation.GetXYZOffset(out xOffset, out yOffset, out zOffset);

                GridPositionObs vehicleObs = gridObs.Clone() as GridPositionObs;
                vehicleObs.X = vehicleObs.X - xOffset;
                vehicleObs.Y = vehicleObs.Y - yOffset;
                vehicleObs.Z = vehicleObs.Z - zOffset;
                vehicleObs.ParentUID = topLevelUID;

                DeviceObservationEventArgs positionEa = new DeviceObservationEventArgs(new List<IDataItem>() { vehicleObs });
                rawPositionDelegate.Fire(this, positionEa);
            }
        }

        #region NewObservationLatLongObs
        /// <summary>
        /// Projects a lat/long fix to grid, tracking UTM zone and convergence. It also attaches the
        /// attitude at the fix time, fires raw positions and logs the fix. Returns true only when
        /// the observation was added to the filter, which needs a valid, uncloaked fix and a
        /// geodesy manager.
        /// </summary>
        private bool NewObservationLatLongObs(ILatLongObs latLongObs, IReferenceFrameManager rfm, IPitchRollHeadingObs prh)
        {
            bool bWasNewObs = false;
            bool bCloaked = false;
            List<IDataItem> toLog = new List<IDataItem>();

            DeviceUID tuid = latLongObs.SourceUID as DeviceUID;
            TrackerObservation tObs = new TrackerObservation();
            if (tuid == null)
                return bWasNewObs;
            IReferenceFrame parentRF = rfm.GetReferenceFrame(tuid);
            if (parentRF == null)
                return bWasNewObs;
            if (parentRF.GetCombinedCloak())
            {
                bCloaked = true;
            }
            if (latLongObs.AssocUID == null)
                latLongObs.AssocUID = new AssociationUID();



            IGridPositionObs gO = null;
            // Zone handling for non-INS sources: the first fix sets the current zone. A fix in a
            // different zone raises the geodesy alarm once, and a later fix back in the current
            // zone clears it. INS fixes neither set the zone nor affect the alarm. Once a current
            // zone is set, every fix is projected in it, so positions stay in one grid.
            if (m_iGeodesyManager != null && latLongObs.Valid)
            {
                string utmZone = m_iGeodesyManager.GetUTMZone(latLongObs);
                // RTMI-1330 - Make sure zone hasn't changed on any non-IN GPS
                if (!(latLongObs.SourceUID is INSDeviceUID))
                {
                    if (m_iGeodesyManager.CurrentUTMZone == null)
                    {
                        m_iGeodesyManager.CurrentUTMZone = utmZone;
                    }

                    if (m_iGeodesyManager.CurrentUTMZone != null)
                    {
                        if (!m_iGeodesyManager.CompareZones(m_iGeodesyManager.CurrentUTMZone, utmZone))
                        {
                            if (!m_bUTMAlarmSet)
                            {
                                List<string> AlarmData = new List<string>();
                                m_tracker.RaiseAlarm(latLongObs.SourceUID as PhysicalObjectUID, eTrackerAlarms.InconsistentDeviceGeodesyAlarm, Ixmebex.AlarmModel.eSeverity.Warning, AlarmData);
                                m_utmAlarmSetUID = latLongObs.SourceUID as PhysicalObjectUID;
                                m_bUTMAlarmSet = true;
                            }
                        }
                        else
                        {
                            if(m_iGeodesyManager.CompareZones(m_iGeodesyManager.CurrentUTMZone, utmZone) && m_bUTMAlarmSet)
                            {    
                                m_tracker.ClearAlarm(m_utmAlarmSetUID, eTrackerAlarms.InconsistentDeviceGeodesyAlarm);
                                m_utmAlarmSetUID = null;
                                m_bUTMAlarmSet = false;
                            }
                        }
                    }
                }

                if (m_iGeodesyManager.CurrentUTMZone == null)
                {
                    utmZone = utmZone;
                }
                else
                {
                    utmZone = m_iGeodesyManager.CurrentUTMZone;
                }

                double convergance = 0.0;
                gO = m_iGeodesyManager.ConvertToTrackerGeodesy(latLongObs, utmZone, ref convergance);

                // Only non-INS fixes update convergence. If the heading mode was true, the filter
                // adjusts its headings by the new convergence; the mode is grid from then on.
                if (!(latLongObs.SourceUID is INSDeviceUID))
                {
                    m_iGeodesyManager.Convergence = convergance;

                    // RTMI-725, the heading mode can also be set by the array	


                    //Check if the new convergence changes the heading mode (only if it was set as acoustic heading)
                    if (m_iGeodesyManager.HeadingMode == HeadingType.True)
                    {
                        m_tracker.FilterManagerInterface.ApplyHeadingAdjustment(convergance);
                    }
                    m_iGeodesyManager.HeadingMode = HeadingType.Grid;
                }

                tObs.Observation = gO;
            }



            ITimeConverter tc = m_iFilterManager.TimeConverterForStoragePhase;
            // Attitude is collected even for cloaked or invalid fixes, so it is logged with them.
            CollectPitchRollHeading(tuid, latLongObs.AssocUID, latLongObs.TimeStamp, toLog, tObs.Attitude, null, prh, tc);

            if (m_iLogger != null)
            {
                toLog.Add(latLongObs);
            }
            // Raw-position subscribers are notified before the cloak and validity checks, so they
            // also see cloaked fixes. Invalid fixes have no grid observation and are skipped.
            if (tObs.Observation != null)
            {
                FireRawPositionObservations(tObs);
            }
            // Cloaked or invalid fixes are logged but not filtered, and they do not trigger a GPS
            // cycle.
            if (bCloaked || !latLongObs.Valid)
            {
                using (m_newObsLock.EnterWrite())
                {
                    Log(toLog);
                }
                return bWasNewObs;

            }
            if (m_iGeodesyManager == null)
            {
                using (m_newObsLock.EnterWrite())
                {
                    Log(toLog);
                }
                return bWasNewObs;
            }

            try
            {
                // The original lat/long stays on the tracker observation alongside the grid
                // position.
                tObs.LatLong = latLongObs;

                using (m_newObsLock.EnterWrite())
                {
                    Log(toLog);

                    if (m_iFilterManager != null)
                    {
                        m_iFilterManager.AddTrackerObservation(tObs);
                        bWasNewObs = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 41021);
            }

            return bWasNewObs;
        }
        #endregion
        #endregion
        #endregion

        #region Helper functions

        /// <summary>
        /// Builds attitude requests for every heading and pitch/roll device on the device's
        /// top-level vehicle, at the given time and association, and asks the device provider for
        /// them. Devices with combined pitch/roll/heading get one combined request and are dropped
        /// from the separate lists, so each device is queried once. Sets vehicle to the top-level
        /// frame. Returns an empty list on failure.
        /// </summary>
        public List<IDataItem> GetPitchRollHeadingForDevice(DeviceUID deviceUID, AssociationUID associationUID, InstrumentTime timeStamp, out IReferenceFrame vehicle, ITimeConverter timeConverter)
        {
            List<IDataItem> attitudeObs = new List<IDataItem>(0);

            vehicle = null;
            try
            {
                List<IDataItem> toGet = new List<IDataItem>(0);
                IReferenceFrameManager rfm = m_tracker.ReferenceFrameManagerInterface;

                if (rfm != null && m_iDeviceProvider != null)
                {
                    ReferenceFrameUID deviceUIDRFUID = deviceUID;
                    if (deviceUIDRFUID != null)
                    {
                        ReferenceFrameUID parentRFUID = rfm.GetTopLevelParent(deviceUIDRFUID);
                        vehicle = rfm.GetReferenceFrame(parentRFUID);

                        List<DeviceUID> getHeads = rfm.GetDeviceUIDs(parentRFUID, typeof(IHeadingObs));
                        List<DeviceUID> getPitchRoll = rfm.GetDeviceUIDs(parentRFUID, typeof(IPitchRollObs));
                        foreach (DeviceUID uid in rfm.GetDeviceUIDs(parentRFUID, typeof(IPitchRollHeadingObs)))
                        {
                            IHeadingObs head = new PitchRollHeadingObs() { SourceUID = uid, TimeStamp = timeStamp, AssocUID = associationUID };
                            toGet.Add(head);
                            getPitchRoll.Remove(uid);
                            getHeads.Remove(uid);
                        }

                        foreach (DeviceUID uid in getHeads)
                        {
                            IHeadingObs head = new HeadingObs() { SourceUID = uid, TimeStamp = timeStamp, AssocUID = associationUID };
                            toGet.Add(head);
                        }

                        foreach (DeviceUID uid in getPitchRoll)
                        {
                            IPitchRollObs prObs = new PitchRollObs() { AttitudeType = AttitudeType.Undefined, SourceUID = uid, TimeStamp = timeStamp, AssocUID = associationUID };
                            toGet.Add(prObs);
                        }

                        attitudeObs = m_iDeviceProvider.GetObservation(toGet, timeConverter);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return attitudeObs;
        }
        public virtual void SubscribeTo_NewRangeObservation(BaseSuperDelegate del)
        {
            m_newRangeObservationThrottledEventFire.SubscribeTo(del, 0); //NEW - Do not Back off the Notify firing rate, Low volumes anyway
        }
        public virtual void UnSubscribeTo_NewRangeObservation(BaseSuperDelegate del)
        {
            m_newRangeObservationThrottledEventFire.UnSubscribeTo(del); //NEW - Do not Back off the Notify firing rate, Low volumes anyway
        }
        /// <summary>
        /// Always returns true; nMaxNotifyRateMs throttles delivery to this subscriber.
        /// </summary>
        public bool SubscribeTo_MeasuredRanges(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_rangeMeasuredThrottledEventFire.SubscribeTo(del, nMaxNotifyRateMs);
            return true;
        }

        public bool UnSubscribeTo_MeasuredRanges(BaseSuperDelegate del)
        {
            m_rangeMeasuredThrottledEventFire.UnSubscribeTo(del);
            return true;
        }

        /// <summary>
        /// One delegate pair per (vehicle, reference frame). The subscriber is added to both
        /// heading and pitch/roll at the given rate.
        /// </summary>
        public bool SubscribeTo_RawPitchRollHeading(BaseSuperDelegate del, ReferenceFrameUID rfuid, long nMaxNotifyRateMs, ReferenceFrameUID wrtrfuid)
        {
            RawPitchRollHeadingDelegates prhDelegateInstance = null;
            UIDPair pair = new UIDPair(rfuid, wrtrfuid);
            if (!m_rawPitchRollHeadingDelegates.TryGetValue(pair, out prhDelegateInstance))
            {
                prhDelegateInstance = new RawPitchRollHeadingDelegates();
                m_rawPitchRollHeadingDelegates.Add(pair, prhDelegateInstance);
            }
            prhDelegateInstance.RawHeadingDelegate.SubscribeTo(del, nMaxNotifyRateMs);
            prhDelegateInstance.RawPitchRollDelegate.SubscribeTo(del, nMaxNotifyRateMs);
            return true;
        }

        /// <summary>
        /// Removes the subscriber from every pair; emptied pairs stay in the map and are skipped
        /// when firing.
        /// </summary>
        public bool UnSubscribeTo_RawPitchRollHeading(BaseSuperDelegate del)
        {
            foreach (var kvp in m_rawPitchRollHeadingDelegates)
            {
                kvp.Value.RawHeadingDelegate.UnSubscribeTo(del);
                kvp.Value.RawPitchRollDelegate.UnSubscribeTo(del);
            }
            return true;
        }
        #endregion

        #region IArchive methods
        public virtual IArchive GetArchive()
        {
            return this;
        }

        public string ArchiveName
        {
            get { return ComponentNames.ObservationManagerName; }
        }

        /// <summary>
        /// The archive holds only the root element with an empty version attribute; LoadFromXML
        /// parses input but restores nothing.
        /// </summary>
        public virtual string SaveToXML()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlRoot = xmlDoc.CreateElement(ArchiveName);
            xmlDoc.AppendChild(xmlRoot);

            XMLHelper.SaveAttribute(ref xmlDoc, ref xmlRoot, "Version", "");//Global version for this component

            return xmlDoc.InnerXml;
        }

        public virtual void LoadFromXML(string xmlStr)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlStr);
        }

        public virtual void UpdateFromXML(string xmlStr)
        {
        }

        /// <summary>
        /// Resets per-job state: forgets recorded subscriptions, clears a raised UTM alarm, and
        /// resets zone and convergence to unknown (null, NaN). Range history and the live device
        /// subscriptions are left as they are. The geodesy manager must be set, because the reset
        /// calls into it.
        /// </summary>
        public virtual void Close()
        {
            m_SubscribedDevices.Clear();

            if (m_bUTMAlarmSet)
            {
                m_tracker.ClearAlarm(m_utmAlarmSetUID, eTrackerAlarms.InconsistentDeviceGeodesyAlarm);
            }
            m_utmAlarmSetUID = null;
            m_bUTMAlarmSet = false;
            SetUTMZoneAndConvergence(null, double.NaN);
        }

        public virtual void New(string sXMLInstallationData)
        {
            // Resets through Close before loading the installation data.
            New();
            LoadFromXML(sXMLInstallationData);
        }

        public virtual void New()
        {
            Close();
        }

        #endregion

        #region IProviderTemplating
        public string GetTemplateData()
        {
            return string.Empty;
        }

        public virtual bool ContainsTemplateData()
        {
            return false;
        }

        public virtual void SetAsTemplate(bool bTemplate)
        {
        }
        #endregion

        #region IJobTransitions
        public virtual void JobStartLoading(string sJobName)
        {
        }

        public virtual void JobFinishLoading(string sJobName)
        {
        }

        public virtual void NewJobStartLoading(string sJobName)
        {
        }

        public virtual void NewJobFinishLoading(string sJobName)
        {
        }

        public virtual void JobSaveAsStart(string sJobName)
        {
        }

        public virtual void JobSaveAsFinish(string sJobName)
        {
        }
        #endregion

        #region IUpdateableToJob
        public virtual void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate jobSaveRequestDelegate)
        {
        }

        public virtual void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate jobSaveRequestDelegate)
        {
        }
        #endregion

        /// <summary>
        /// The zone, convergence and heading-mode accessors read straight from the geodesy manager.
        /// </summary>
        public string UTMZone
        {
            get
            {
                return m_iGeodesyManager.CurrentUTMZone;
            }
        }
        public double Convergence
        {
            get
            {
                return m_iGeodesyManager.Convergence;
            }
        }

        public void SetUTMZoneAndConvergence(string sUTMZone, double dConvergence)
        {
            m_iGeodesyManager.SetUTMZoneAndConvergence(sUTMZone, dConvergence);
        }


        public HeadingType HeadingMode
        {
            get
            {
                return m_iGeodesyManager.HeadingMode;
            }
        }
    }

}
