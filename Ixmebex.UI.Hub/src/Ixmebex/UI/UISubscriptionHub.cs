/*
 * Keeps one upstream subscription per notification source and relays each notification to any
 * number of interface subscribers held in a SuperDelegate. Global sources use a single
 * SuperDelegate field, created and hooked upstream by the first subscribe call and torn down by
 * the unsubscribe that leaves its SubscriberCount at zero. Per-device and per-frame sources keep
 * maps from a UID to a SuperDelegate, each guarded by its own lock; the local helper methods
 * report whether the upstream hook must be added or removed. Handlers walk each batch of event
 * args, check a named switch, find the target delegate under a read lock and fire it after
 * release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.SystemManager;
using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Filters;
using Ixmebex.EventModel;
using Ixmebex.AlarmModel;
using Ixmebex.FilterMgr;
using Ixmebex.Scheduler;
using Ixmebex.TrackerObservations;

namespace Ixmebex.UI
{
    /// <summary>
    /// Relays notifications from the managers, devices and reference frames to interface
    /// subscribers. m_SubscriptionControl, which every switch check uses, comes from
    /// BaseUISubscriptionHub. Every public subscribe and unsubscribe method catches and logs its
    /// exceptions instead of passing them to the caller, so a failed call shows up only in the
    /// Windows event log.
    /// </summary>
    public class UISubscriptionHub : BaseUISubscriptionHub
    {
        #region Private Members

        #region UI Subscriptions
        /// <summary>
        /// Each field below stays null while nobody listens. The first subscribe call creates it
        /// and attaches the matching General handler upstream. The unsubscribe that brings its
        /// SubscriberCount to zero detaches that handler and sets the field back to null, so the
        /// next subscribe hooks the source again from scratch.
        /// </summary>
        SuperDelegate m_SchedulerConfigChangedDelegate = null;
        SuperDelegate m_MeasurementRPSStatusChangedDelegate = null;
        SuperDelegate m_JobUIDTreeChangedDelegate = null;
        SuperDelegate m_JobStateChangedDelegate = null;
        SuperDelegate m_JobNameChangedDelegate = null;
        SuperDelegate m_LatestSeverestAlarmsUpdateDelegate = null;
        SuperDelegate m_EventManagerRxEventsDelegate = null;
        SuperDelegate m_AlarmsUpdateDelegate = null;
        SuperDelegate m_AlarmStateChangesDelegate = null;
        SuperDelegate m_EventManagerEventsDelegate = null;
        #endregion UI Subscriptions

#pragma warning disable CS0169
#pragma warning disable CS0414
        /// <summary>
        /// Per-device fan-out maps hold one SuperDelegate per DeviceUID, present only while it has
        /// at least one subscriber. Each map has a lock of matching name below, and the handlers
        /// route each event to an entry by a UID carried in the event args.
        /// </summary>
        protected Dictionary<DeviceUID, SuperDelegate> m_TriggerInSubscriptionMap = new Dictionary<DeviceUID, SuperDelegate>(); 
        protected Dictionary<DeviceUID, SuperDelegate> m_TimeStringSubscriptionMap = new Dictionary<DeviceUID, SuperDelegate>();
        protected Dictionary<DeviceUID, SuperDelegate> m_NavControllerPropertyChangedSubscriptionMap = new Dictionary<DeviceUID, SuperDelegate>();
        protected Dictionary<DeviceUID, SuperDelegate> m_RawPositionObservationsSubscriptionMap = new Dictionary<DeviceUID, SuperDelegate>();

        /// <summary>
        /// Two-level map from device to subscription type to SuperDelegate. Each device and type
        /// pair has its own upstream subscription on the device. An inner map is removed as soon as
        /// its last type entry goes, so every outer key has at least one type.
        /// </summary>
        protected Dictionary<DeviceUID, Dictionary<DeviceSubscriptionTypes, SuperDelegate>> m_DeviceObservationsExtendedSubscriptionMap = new Dictionary<DeviceUID, Dictionary<DeviceSubscriptionTypes, SuperDelegate>>();
        /// <summary>
        /// Keyed by the UID of the frame being watched. Besides the usual unsubscribe path,
        /// GeneralReferenceFrameDeletedEventHandler removes entries here when a frame is deleted
        /// and clears both maps when all frames are deleted.
        /// </summary>
        Dictionary<ReferenceFrameUID, SuperDelegate> m_ReferenceFrameChangedSubscriptionMap = new Dictionary<ReferenceFrameUID, SuperDelegate>();
        Dictionary<ReferenceFrameUID, SuperDelegate> m_ReferenceFrameParentChangedSubscriptionMap = new Dictionary<ReferenceFrameUID, SuperDelegate>();
        /// <summary>
        /// Keyed by the with-respect-to frame UID. This map serves the ByIndex methods and the
        /// AnyINSPassthrough map serves the Any methods; both use the same FilterManager
        /// subscription call but through different handlers, so a subscriber in one map is never
        /// reached by events routed to the other.
        /// </summary>
        Dictionary<ReferenceFrameUID, SuperDelegate> m_INSPassthroughReferenceFramePositionChangedSubscriptionMap = new Dictionary<ReferenceFrameUID, SuperDelegate>();
        Dictionary<ReferenceFrameUID, SuperDelegate> m_AnyBufferedReferenceFramePositionChangedSubscriptionMap = new Dictionary<ReferenceFrameUID, SuperDelegate>();
        Dictionary<ReferenceFrameUID, SuperDelegate> m_AnyINSPassthroughReferenceFramePositionChangedSubscriptionMap = new Dictionary<ReferenceFrameUID, SuperDelegate>();
        /// <summary>
        /// Keyed by the with-respect-to frame, for position changes of whatever frame the filter
        /// manager reports; the buffered map above sits beside it with its own FilterManager
        /// subscription and handler.
        /// </summary>
        Dictionary<ReferenceFrameUID, SuperDelegate> m_AnyReferenceFramePositionChangedSubscriptionMap = new Dictionary<ReferenceFrameUID, SuperDelegate>();
        /// <summary>
        /// Keyed first by the frame whose position changed and then by the frame it is expressed
        /// relative to. Each pair has its own upstream subscription, and the inner map is dropped
        /// together with its last pair.
        /// </summary>
        Dictionary<ReferenceFrameUID, Dictionary<ReferenceFrameUID, SuperDelegate>> m_SpecificReferenceFramePositionChangedSubscriptionMap = new Dictionary<ReferenceFrameUID, Dictionary<ReferenceFrameUID, SuperDelegate>>();

        /// <summary>
        /// One lock per map. Subscribe and unsubscribe paths take the write lock; handlers take the
        /// read lock only to find the SuperDelegate and fire it after release, so subscriber code
        /// never runs while a map is locked. The deleted handler takes the changed and
        /// parent-changed write locks one after the other, never nested.
        /// </summary>
        LevelledReaderWriterLockSlim m_TriggerInSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_TriggerInSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_TimeStringSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_TimeStringSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_NavControllerPropertyChangedSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_NavControllerPropertyChangedSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_RawPositionObservationsSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_RawPositionObservationsSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_DeviceObservationsExtendedSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_DeviceObservationsExtendedSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_ReferenceFrameChangedSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_ReferenceFrameChangedSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_ReferenceFrameParentChangedSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_ReferenceFrameParentChangedSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_INSPassthroughReferenceFramePositionChangedSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_INSPassthroughReferenceFramePositionChangedSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_AnyBufferedReferenceFramePositionChangedSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_AnyBufferedReferenceFramePositionChangedSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_AnyINSPassthroughReferenceFramePositionChangedSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_AnyINSPassthroughReferenceFramePositionChangedSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_AnyReferenceFramePositionChangedSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_AnyReferenceFramePositionChangedSubscriptionMapLock");
        LevelledReaderWriterLockSlim m_SpecificReferenceFramePositionChangedSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_SpecificReferenceFramePositionChangedSubscriptionMapLock");
#pragma warning restore CS0414
#pragma warning restore CS0169

        /// <summary>
        /// Sources set through the properties at the end of the class. All start null, so
        /// subscribing to a source whose manager is unset throws inside the try and is only logged.
        /// </summary>
        protected IReferenceFrameManager m_ReferenceFrameManager = null;
        protected IObservationManager m_ObservationManager = null;
        protected IFilterManager m_FilterManager = null;
        protected ISchedulerConfig m_SchedulerConfig = null;
        protected IMeasurement m_Measurement = null;
        protected IMeasurementRPS m_MeasurementRPS = null;

        /// <summary>
        /// Global fan-out delegates for range observations, the positioning tree and reference
        /// frame manager events; they follow the same null-until-first-subscriber rule as the
        /// fields above.
        /// </summary>
        protected SuperDelegate m_NewRangeObservationDelegate = null;
        SuperDelegate m_PositioningTreeUpdateDelegate = null;
        SuperDelegate m_ReferenceFrameAddedDelegate = null;
        SuperDelegate m_ReferenceFrameDeletedDelegate = null;
        SuperDelegate m_ReferenceFrameChangedDelegate = null;
        SuperDelegate m_ReferenceFrameParentChangedDelegate = null;
        SuperDelegate m_ReferenceFrameManagerChangedDelegate = null;

        /// <summary>
        /// Asked on each call for the job file manager, alarm manager and event manager instead of
        /// keeping those in fields, so every unsubscribe reaches whatever instance the system
        /// manager returns at that moment.
        /// </summary>
        protected ISystemManagerCore m_SystemManager = null;
        #endregion Private Members

        #region Subscriptions
        #region UI Subscriptions

        #region SchedulerConfig Changed

        /// <summary>
        /// The rate goes upstream only when this call creates the delegate; later callers' rates
        /// reach only their own SuperDelegate registration. For example, a first caller with rate
        /// 500 hooks the scheduler config at 500, and a second caller with rate 100 is added to the
        /// existing delegate at 100 with no upstream change.
        /// </summary>
        public void SubscribeTo_SchedulerConfigChanged(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_SchedulerConfigChangedDelegate == null)
                {
                    m_SchedulerConfig.SubscribeTo_SchedulerConfigChanged(GeneralSchedulerConfigChangedEventHandler, rate);
                    m_SchedulerConfigChangedDelegate = new SuperDelegate("m_SchedulerConfigChangedDelegate");
                }

                // Runs for every caller, the first included, so the creator is registered on the
                // same delegate as everyone after it.
                m_SchedulerConfigChangedDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_SchedulerConfigChanged(BaseSuperDelegate del)
        {
            try
            {
                // Unsubscribing while nothing is subscribed does nothing.
                if (m_SchedulerConfigChangedDelegate != null)
                {
                    m_SchedulerConfigChangedDelegate.UnSubscribeTo(del);
                    // The upstream handler is removed with the same method it was added with, and
                    // the field is nulled so the next subscriber starts the upstream hook again.
                    if (m_SchedulerConfigChangedDelegate.SubscriberCount == 0)
                    {
                        m_SchedulerConfig.UnSubscribeTo_SchedulerConfigChanged(GeneralSchedulerConfigChangedEventHandler);
                        m_SchedulerConfigChangedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Upstream delivers a batch of event args; each item is fired to the subscribers
        /// separately, in batch order, with the original sender.
        /// </summary>
        public void GeneralSchedulerConfigChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                // The switch is checked per item, and return leaves the whole method, so once the
                // switch is off the remaining items of this batch are dropped as well as the
                // current one.
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralSchedulerConfigChangedEventHandler")) return;

                try
                {
                    // The field is read again for each item because an unsubscribe can set it to
                    // null between items of the same batch.
                    if (m_SchedulerConfigChangedDelegate != null) m_SchedulerConfigChangedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    // A failing subscriber is logged and the loop moves on to the next item.
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion SchedulerConfig Changed

        #region MeasurementRPS Changed

        /// <summary>
        /// Same create-on-first, release-on-last pattern as the scheduler config subscription, with
        /// the measurement RPS status as source.
        /// </summary>
        public void SubscribeTo_MeasurementRPSStatusChanged(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_MeasurementRPSStatusChangedDelegate == null)
                {
                    // The status source takes no rate, so rate only applies per subscriber inside
                    // the SuperDelegate.
                    m_MeasurementRPS.SubscribeTo_StatusChanged(GeneralMeasurementRPSStatusChangedEventHandler);
                    m_MeasurementRPSStatusChangedDelegate = new SuperDelegate("m_MeasurementRPSStatusChangedDelegate");
                }

                m_MeasurementRPSStatusChangedDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_MeasurementRPSStatusChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_MeasurementRPSStatusChangedDelegate != null)
                {
                    m_MeasurementRPSStatusChangedDelegate.UnSubscribeTo(del);
                    if (m_MeasurementRPSStatusChangedDelegate.SubscriberCount == 0)
                    {
                        m_MeasurementRPS.UnSubscribeTo_StatusChanged(GeneralMeasurementRPSStatusChangedEventHandler);
                        m_MeasurementRPSStatusChangedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Forwards each status item unless its switch is off, which also drops the rest of the
        /// batch.
        /// </summary>
        public void GeneralMeasurementRPSStatusChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralMeasurementRPSStatusChangedEventHandler")) return;

                try
                {
                    if (m_MeasurementRPSStatusChangedDelegate != null) m_MeasurementRPSStatusChangedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion RPS Changed

        #region JobUIDTree Changed

        /// <summary>
        /// No rate parameter here: the upstream hook on the reference frame manager and every
        /// subscriber both use 0.
        /// </summary>
        public void SubscribeTo_JobUIDTreeChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_JobUIDTreeChangedDelegate == null)
                {
                    m_ReferenceFrameManager.SubscribeTo_JobUIDTreeChanged(GeneralJobUIDTreeChangedEventHandler, 0);
                    m_JobUIDTreeChangedDelegate = new SuperDelegate("m_JobUIDTreeChangedDelegate");
                }

                m_JobUIDTreeChangedDelegate.SubscribeTo(del, 0);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_JobUIDTreeChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_JobUIDTreeChangedDelegate != null)
                {
                    m_JobUIDTreeChangedDelegate.UnSubscribeTo(del);
                    if (m_JobUIDTreeChangedDelegate.SubscriberCount == 0)
                    {
                        m_ReferenceFrameManager.UnSubscribeTo_JobUIDTreeChanged(GeneralJobUIDTreeChangedEventHandler);
                        m_JobUIDTreeChangedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Relays job UID tree changes item by item under its own switch.
        /// </summary>
        public void GeneralJobUIDTreeChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralJobUIDTreeChangedEventHandler")) return;

                try
                {
                    if (m_JobUIDTreeChangedDelegate != null) m_JobUIDTreeChangedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion JobUIDTree Changed

        #region JobState

        public void SubscribeTo_JobStateChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_JobStateChangedDelegate == null)
                {
                    // The job file manager is fetched from the system manager here and again on
                    // unsubscribe; both fetches must yield the object that holds the subscription
                    // for the detach to find it.
                    IJobFileManager jfm = m_SystemManager.GetJobFileManager();
                    jfm.SubscribeTo_JobStateChanged(GeneralJobStateChangedEventHandler);
                    m_JobStateChangedDelegate = new SuperDelegate("m_JobStateChangedDelegate");
                }

                m_JobStateChangedDelegate.SubscribeTo(del, 0);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_JobStateChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_JobStateChangedDelegate != null)
                {
                    m_JobStateChangedDelegate.UnSubscribeTo(del);
                    if (m_JobStateChangedDelegate.SubscriberCount == 0)
                    {
                        IJobFileManager jfm = m_SystemManager.GetJobFileManager();
                        jfm.UnSubscribeTo_JobStateChanged(GeneralJobStateChangedEventHandler);
                        m_JobStateChangedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Relays job state changes item by item under its own switch.
        /// </summary>
        public void GeneralJobStateChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralJobStateChangedEventHandler")) return;

                try
                {
                    if (m_JobStateChangedDelegate != null) m_JobStateChangedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion JobState

        #region JobName

        /// <summary>
        /// Same pattern as the job state subscription, using the job file manager's name-changed
        /// event and rate 0 for every subscriber.
        /// </summary>
        public void SubscribeTo_JobNameChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_JobNameChangedDelegate == null)
                {
                    IJobFileManager jfm = m_SystemManager.GetJobFileManager();
                    jfm.SubscribeTo_JobNameChanged(GeneralJobNameChangedEventHandler);
                    m_JobNameChangedDelegate = new SuperDelegate("m_JobNameChangedDelegate");
                }

                m_JobNameChangedDelegate.SubscribeTo(del, 0);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_JobNameChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_JobNameChangedDelegate != null)
                {
                    m_JobNameChangedDelegate.UnSubscribeTo(del);
                    if (m_JobNameChangedDelegate.SubscriberCount == 0)
                    {
                        IJobFileManager jfm = m_SystemManager.GetJobFileManager();
                        jfm.UnSubscribeTo_JobNameChanged(GeneralJobNameChangedEventHandler);
                        m_JobNameChangedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Relays job name changes item by item under its own switch.
        /// </summary>
        public void GeneralJobNameChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralJobNameChangedEventHandler")) return;

                try
                {
                    if (m_JobNameChangedDelegate != null) m_JobNameChangedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion JobName
        #region LatestSeverestAlarmsUpdate

        /// <summary>
        /// Returns the IAlarm handed back by the alarm manager only when this call makes the
        /// upstream subscription; every later caller gets null. For example, the first subscriber
        /// gets the alarm manager's result, and a second subscriber, while the first is still
        /// registered, gets null.
        /// </summary>
        public IAlarm SubscribeTo_LatestSeverestAlarmsUpdate(BaseSuperDelegate del)
        {
            IAlarm retVal = null;
            try
            {
                if (m_LatestSeverestAlarmsUpdateDelegate == null)
                {
                    // The as cast yields null when the alarm manager does not implement
                    // IAlarmManagerClientUI; the call on the next line then throws, and the catch
                    // logs it.
                    IAlarmManagerClientUI iAM = m_SystemManager.GetAlarmManager() as Ixmebex.AlarmModel.IAlarmManagerClientUI;
                    retVal = iAM.SubscribeToLatestSeverestAlarmsUpdate(GeneralLatestSeverestAlarmsUpdateEventHandler);
                    m_LatestSeverestAlarmsUpdateDelegate = new SuperDelegate("m_LatestSeverestAlarmsUpdateDelegate");

                }

                m_LatestSeverestAlarmsUpdateDelegate.SubscribeTo(del, 0);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return retVal;
        }
        public void UnSubscribeTo_LatestSeverestAlarmsUpdate(BaseSuperDelegate del)
        {
            try
            {
                if (m_LatestSeverestAlarmsUpdateDelegate != null)
                {
                    m_LatestSeverestAlarmsUpdateDelegate.UnSubscribeTo(del);
                    if (m_LatestSeverestAlarmsUpdateDelegate.SubscriberCount == 0)
                    {
                        // The manager is looked up and cast again instead of being kept from the
                        // subscribe call.
                        IAlarmManagerClientUI iAM = m_SystemManager.GetAlarmManager() as Ixmebex.AlarmModel.IAlarmManagerClientUI;
                        iAM.UnSubscribeToLatestSeverestAlarmsUpdate(GeneralLatestSeverestAlarmsUpdateEventHandler);
                        m_LatestSeverestAlarmsUpdateDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Relays latest severest alarm updates item by item under its own switch.
        /// </summary>
        public void GeneralLatestSeverestAlarmsUpdateEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralLatestSeverestAlarmsUpdateEventHandler")) return;

                try
                {
                    if (m_LatestSeverestAlarmsUpdateDelegate != null) m_LatestSeverestAlarmsUpdateDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion LatestSeverestAlarmsUpdate
        #region EventManagerRxEvents

        /// <summary>
        /// The types list shapes only the upstream subscription made by the first caller; a later
        /// caller's types are not applied, so it receives whatever event types the first caller
        /// asked for.
        /// </summary>
        public IAlarm SubscribeTo_EventManagerRxEvents(List<eEventType> types, BaseSuperDelegate del)
        {
            IAlarm retVal = null;
            try
            {
                if (m_EventManagerRxEventsDelegate == null)
                {
                    m_SystemManager.GetEventManagerUI().SubscribeTo_RxEvents(types, GeneralEventManagerRxEventsEventHandler);
                    m_EventManagerRxEventsDelegate = new SuperDelegate("m_EventManagerRxEventsDelegate");

                }

                m_EventManagerRxEventsDelegate.SubscribeTo(del, 0);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return retVal;
        }
        public void UnSubscribeTo_EventManagerRxEvents(List<eEventType> types, BaseSuperDelegate del)
        {
            try
            {
                if (m_EventManagerRxEventsDelegate != null)
                {
                    m_EventManagerRxEventsDelegate.UnSubscribeTo(del);
                    if (m_EventManagerRxEventsDelegate.SubscriberCount == 0)
                    {
                        // The types passed upstream here are those of the caller that leaves last,
                        // which need not be the list used when subscribing.
                        m_SystemManager.GetEventManagerUI().UnSubscribeTo_RxEvents(types, GeneralEventManagerRxEventsEventHandler);
                        m_EventManagerRxEventsDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Relays received events item by item under its own switch.
        /// </summary>
        public void GeneralEventManagerRxEventsEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralEventManagerRxEventsEventHandler")) return;

                try
                {
                    if (m_EventManagerRxEventsDelegate != null) m_EventManagerRxEventsDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion EventManagerRxEvents
        #region EventManagerEvents

        /// <summary>
        /// Hooks the event manager's mini view events on the first subscription; every subscriber
        /// uses rate 0.
        /// </summary>
        public void SubscribeTo_EventManagerEvents(BaseSuperDelegate del)
        {
            try
            {
                if (m_EventManagerEventsDelegate == null)
                {
                    m_SystemManager.GetEventManagerUI().SubscribeTo_MiniViewEvents(GeneralEventManagerEventsEventHandler);
                    m_EventManagerEventsDelegate = new SuperDelegate("m_EventManagerEventsDelegate");

                }

                m_EventManagerEventsDelegate.SubscribeTo(del, 0);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_EventManagerEvents(BaseSuperDelegate del)
        {
            try
            {
                if (m_EventManagerEventsDelegate != null)
                {
                    m_EventManagerEventsDelegate.UnSubscribeTo(del);
                    if (m_EventManagerEventsDelegate.SubscriberCount == 0)
                    {
                        m_SystemManager.GetEventManagerUI().UnSubscribeTo_MiniViewEvents(GeneralEventManagerEventsEventHandler);
                        m_EventManagerEventsDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// No NotAllowed switch is consulted here, so every item is forwarded whenever the delegate
        /// exists.
        /// </summary>
        public void GeneralEventManagerEventsEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if (m_EventManagerEventsDelegate != null) m_EventManagerEventsDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion EventManagerEvents
        #region AlarmsUpdate

        public IAlarm SubscribeToAlarmsUpdate(BaseSuperDelegate del)
        {
            IAlarm retVal = null;
            try
            {
                if (m_AlarmsUpdateDelegate == null)
                {
                    // Uses GetAlarmManagerUI directly, where the latest-severest path casts the
                    // result of GetAlarmManager.
                    m_SystemManager.GetAlarmManagerUI().SubscribeToAlarmsUpdate(GeneraAlarmsUpdateEventHandler);
                    m_AlarmsUpdateDelegate = new SuperDelegate("m_AlarmsUpdateDelegate");
                }

                m_AlarmsUpdateDelegate.SubscribeTo(del, 0);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return retVal;
        }
        public void UnSubscribeToAlarmsUpdate(BaseSuperDelegate del)
        {
            try
            {
                if (m_AlarmsUpdateDelegate != null)
                {
                    m_AlarmsUpdateDelegate.UnSubscribeTo(del);
                    if (m_AlarmsUpdateDelegate.SubscriberCount == 0)
                    {
                        m_SystemManager.GetAlarmManagerUI().UnSubscribeToAlarmsUpdate(GeneraAlarmsUpdateEventHandler);
                        m_AlarmsUpdateDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// The switch name matches the handler name as spelled, Genera prefix included.
        /// </summary>
        public void GeneraAlarmsUpdateEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneraAlarmsUpdateEventHandler")) return;


                try
                {
                    if (m_AlarmsUpdateDelegate != null) m_AlarmsUpdateDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }

            }
        }
#endregion AlarmsUpdate
        #region AlarmStateChanges

        /// <summary>
        /// Same pattern as the alarms update subscription, hooking alarm state changes on the alarm
        /// manager UI.
        /// </summary>
        public IAlarm SubscribeToAlarmStateChangesUpdate(BaseSuperDelegate del)
        {
            IAlarm retVal = null;
            try
            {
                if (m_AlarmStateChangesDelegate == null)
                {
                    m_SystemManager.GetAlarmManagerUI().SubscribeToAlarmStateChangesUpdate(GeneraAlarmStateChangesEventHandler);
                    m_AlarmStateChangesDelegate = new SuperDelegate("m_AlarmStateChangesDelegate");
                }

                m_AlarmStateChangesDelegate.SubscribeTo(del, 0);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return retVal;
        }
        public void UnSubscribeToAlarmStateChangesUpdate(BaseSuperDelegate del)
        {
            try
            {
                if (m_AlarmStateChangesDelegate != null)
                {
                    m_AlarmStateChangesDelegate.UnSubscribeTo(del);
                    if (m_AlarmStateChangesDelegate.SubscriberCount == 0)
                    {
                        m_SystemManager.GetAlarmManagerUI().UnSubscribeToAlarmStateChangesUpdate(GeneraAlarmStateChangesEventHandler);
                        m_AlarmStateChangesDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Relays alarm state changes item by item under its own switch.
        /// </summary>
        public void GeneraAlarmStateChangesEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneraAlarmStateChangesEventHandler")) return;


                try
                {
                    if (m_AlarmStateChangesDelegate != null) m_AlarmStateChangesDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }

            }
        }
        #endregion AlarmStateChanges
        #region NewRangeObservation
        /// <summary>
        /// Range observations come from the observation manager; no rate is taken, and subscribers
        /// are registered with 0.
        /// </summary>
        public void SubscribeTo_NewRangeObservation(BaseSuperDelegate del)
        {
            try
            {
                if (m_NewRangeObservationDelegate == null)
                {
                    m_ObservationManager.SubscribeTo_NewRangeObservation(GeneralNewRangeObservationEventHandler);
                    m_NewRangeObservationDelegate = new SuperDelegate("m_NewRangeObservationDelegate");
                }

                m_NewRangeObservationDelegate.SubscribeTo(del, 0);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_NewRangeObservation(BaseSuperDelegate del)
        {
            try
            {
                if (m_NewRangeObservationDelegate != null)
                {
                    m_NewRangeObservationDelegate.UnSubscribeTo(del);
                    if (m_NewRangeObservationDelegate.SubscriberCount == 0)
                    {
                        m_ObservationManager.UnSubscribeTo_NewRangeObservation(GeneralNewRangeObservationEventHandler);
                        m_NewRangeObservationDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Relays new range observations item by item under its own switch.
        /// </summary>
        public void GeneralNewRangeObservationEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralNewRangeObservationEventHandler")) return;

                try
                {
                    if (m_NewRangeObservationDelegate != null) m_NewRangeObservationDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion NewRangeObservation

        #region Device Event XXX
        #region DeviceObservationsExtended

        /// <summary>
        /// Subscriptions are per device and per DeviceSubscriptionTypes value. The first subscriber
        /// for a pair makes one upstream call to the device for that type with rate 0, while the
        /// caller's rate is stored with it in the SuperDelegate. Subscribing for IMUObservations
        /// and then PitchRollHeadingObservations on one device makes two upstream calls, both
        /// naming the same handler. A null device does nothing.
        /// </summary>
        public void SubscribeTo_DeviceObservationsExtended(IDevice device, BaseSuperDelegate del, long rate, DeviceSubscriptionTypes dst)
        {
            try
            {
                if (device != null)
                {
                    // A null device UID makes the ContainsKey call below throw
                    // ArgumentNullException, which the catch logs, and nothing is subscribed.
                    DeviceUID devUid = device.UID; bool bSubscribe = false;

                    // bSubscribe is decided under the write lock, but the device itself is called
                    // only after the lock is released.
                    using (m_DeviceObservationsExtendedSubscriptionMapLock.EnterWrite(33000))
                    {
                        Dictionary<DeviceSubscriptionTypes, SuperDelegate> subMap = null;
                        if (!m_DeviceObservationsExtendedSubscriptionMap.ContainsKey(devUid))
                        {
                            subMap = new Dictionary<DeviceSubscriptionTypes, SuperDelegate>();
                            // The delegate name is built from the device UID alone, so every type
                            // entry of one device carries the same name.
                            SuperDelegate sd = new SuperDelegate(devUid.ToString() + "DeviceDelegate");
                            subMap.Add(dst, sd);
                            m_DeviceObservationsExtendedSubscriptionMap.Add(devUid, subMap);
                            bSubscribe = true;
                        }
                        else
                        {
                            subMap = m_DeviceObservationsExtendedSubscriptionMap[devUid];
                            if (!subMap.ContainsKey(dst))
                            {
                                SuperDelegate sd = new SuperDelegate(devUid.ToString()+"DeviceDelegate");
                                subMap.Add(dst, sd);
                                bSubscribe = true;
                            }
                        }

                        // Every caller, new pair or not, is added to the pair's delegate with its
                        // own rate.
                        subMap[dst].SubscribeTo(del, rate);
                    }
                    if (bSubscribe) device.SubscribeTo_DeviceObservations(SpecificDeviceObservationsExtendedEventHandler, 0, dst);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Removes the caller from the device and type pair. When the pair's delegate empties, its
        /// entry goes, the device entry goes with its last type, and only then is that one type
        /// unsubscribed on the device.
        /// </summary>
        public void UnSubscribeTo_DeviceObservationsExtended(IDevice device, BaseSuperDelegate del, DeviceSubscriptionTypes dst)
        {
            try
            {
                if (device != null)
                {
                    DeviceUID devUid = device.UID; bool bUnSubscribe = false;
                    using (m_DeviceObservationsExtendedSubscriptionMapLock.EnterWrite(33000))
                    {
                        Dictionary<DeviceSubscriptionTypes, SuperDelegate> subMap = null;
                        if (m_DeviceObservationsExtendedSubscriptionMap.ContainsKey(devUid))
                        {
                            subMap = m_DeviceObservationsExtendedSubscriptionMap[devUid];
                            if (subMap.ContainsKey(dst))
                            {
                                subMap[dst].UnSubscribeTo(del);
                                if (subMap[dst].SubscriberCount == 0)
                                {
                                    subMap.Remove(dst);
                                    if (subMap.Count == 0)
                                    {
                                        m_DeviceObservationsExtendedSubscriptionMap.Remove(devUid);
                                    }
                                    bUnSubscribe = true;
                                }
                            }
                        }
                    }
                    // Passes dst so only the emptied type is detached; other types on the same
                    // device keep their upstream subscription.
                    if (bUnSubscribe) device.UnSubscribeTo_DeviceObservations(SpecificDeviceObservationsExtendedEventHandler, dst);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Routes each observation by its runtime type to a subscription type and then by its
        /// source device. The whole event args, not the single observation, is fired, so when one
        /// args holds two IMU observations from a subscribed device, the IMU delegate fires twice
        /// with the same args.
        /// </summary>
        public void SpecificDeviceObservationsExtendedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_SpecificDeviceObservationsExtendedEventHandler")) return;

                try
                {
                    DeviceObservationEventArgs doea = ea as DeviceObservationEventArgs;
                    if (doea != null && doea.DeviceObservations.Count > 0)
                    {
                        foreach (IDataItem idi in doea.DeviceObservations)
                        {
                            // Zero means the item matched none of the checked observation types;
                            // such items are skipped below.
                            DeviceSubscriptionTypes dst = 0;
                            // The checks run in this order and the first match wins, so an object
                            // implementing more than one of these interfaces is routed only by the
                            // earliest.
                            if (idi is IMUSBLObs) dst = DeviceSubscriptionTypes.MUSBL;
                            else if (idi is IDXMatrixObs) dst = DeviceSubscriptionTypes.DXMatrix;
                            else if (idi is INavigationQualityObs) dst = DeviceSubscriptionTypes.NavigationQuality;
                            else if (idi is IPitchRollHeadingObs) dst = DeviceSubscriptionTypes.Attitude;
                            else if (idi is IINSLatLongObs) dst = DeviceSubscriptionTypes.Position;
                            // An item without a SourceUID, or whose SourceUID is not a DeviceUID,
                            // cannot be routed and is skipped while the loop continues.
                            if (dst != 0 && idi.SourceUID != null)
                            {
                                DeviceUID du = idi.SourceUID as DeviceUID;
                                if (du != null)
                                {
                                    SuperDelegate sd = null;
                                    // Only the lookup runs under the read lock; Fire runs after it
                                    // is released.
                                    using (m_DeviceObservationsExtendedSubscriptionMapLock.EnterRead())
                                    {
                                        if (m_DeviceObservationsExtendedSubscriptionMap.ContainsKey(du))
                                        {
                                            Dictionary<DeviceSubscriptionTypes, SuperDelegate> subMap = m_DeviceObservationsExtendedSubscriptionMap[du];
                                            if (subMap.ContainsKey(dst)){
                                                sd = subMap[dst];
                                            }
                                        }
                                    }
                                    if (sd != null)
                                    {
                                        sd.Fire(sender, ea);
                                    }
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
        }
#endregion DeviceObservationsExtended
        #region TODInObservation

        /// <summary>
        /// The result of SubscribeLocallyTo_DeviceEventXXX decides whether the device is hooked
        /// upstream; the device handler is attached with rate 0, and the caller's rate goes to that
        /// helper.
        /// </summary>
        public void SubscribeTo_TriggerIn(ITOD tod, BaseSuperDelegate del, long rate)
        {
            try
            {
                if (tod != null)
                {
                    // Throws, and is logged, if tod does not implement IDevice.
                    DeviceUID devUid = (tod as IDevice).UID;

                    if (SubscribeLocallyTo_DeviceEventXXX(devUid, m_TriggerInSubscriptionMap, m_TriggerInSubscriptionMapLock, del, rate))
                    {
                       tod.SubscribeTo_TriggerIn(SpecificTriggerInEventHandler, 0);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_TriggerIn(ITOD tod, BaseSuperDelegate del)
        {
            try
            {
                if (tod != null)
                {
                    DeviceUID devUid = (tod as IDevice).UID; 
                   
                    // The device handler is detached only when the helper's result says so.
                    if (UnSubscribeLocallyTo_DeviceEventXXX(devUid, m_TriggerInSubscriptionMap, m_TriggerInSubscriptionMapLock, del))
                    {
                        tod.UnSubscribeTo_TriggerIn(SpecificTriggerInEventHandler);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Routes by the DeviceUID carried in TriggerInEventArgs; args of any other type are
        /// ignored.
        /// </summary>
        public void SpecificTriggerInEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_SpecificTriggerInEventHandler")) return;

                try
                {
                    TriggerInEventArgs trea = ea as TriggerInEventArgs;
                    if (trea != null)
                    {
                        DeviceUID du = trea.UID;
                        SuperDelegate sd = null;
                        // The delegate is fetched under the read lock and fired after release.
                        using (m_TriggerInSubscriptionMapLock.EnterRead())
                        {
                            if (m_TriggerInSubscriptionMap.ContainsKey(du)) 
                            {
                                sd = m_TriggerInSubscriptionMap[du];
                            }
                        }
                        if (sd != null) 
                        {
                            sd.Fire(sender, ea);
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion TODInObservation
        #region TODTimeStringObservation

        /// <summary>
        /// Same pattern as trigger-in, using the time string map, lock and handler.
        /// </summary>
        public void SubscribeTo_TimeString(ITOD tod, BaseSuperDelegate del, long rate)
        {
            try
            {
                if (tod != null)
                {
                    DeviceUID devUid = (tod as IDevice).UID;

                    if (SubscribeLocallyTo_DeviceEventXXX(devUid, m_TimeStringSubscriptionMap, m_TimeStringSubscriptionMapLock, del, rate))
                    {
                        tod.SubscribeTo_TimeString(SpecificTimeStringEventHandler, 0);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_TimeString(ITOD tod, BaseSuperDelegate del)
        {
            try
            {
                if (tod != null)
                {
                    DeviceUID devUid = (tod as IDevice).UID;

                    if (UnSubscribeLocallyTo_DeviceEventXXX(devUid, m_TimeStringSubscriptionMap, m_TimeStringSubscriptionMapLock, del))
                    {
                        tod.UnSubscribeTo_TimeString(SpecificTimeStringEventHandler);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public void SpecificTimeStringEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_SpecificTimeStringEventHandler")) return;

                try
                {
                    // Items that are not TODTimeStringEventArgs are skipped; the rest are routed
                    // by their UID.
                    TODTimeStringEventArgs trea = ea as TODTimeStringEventArgs;
                    if (trea != null)
                    {
                        DeviceUID du = trea.UID;
                        SuperDelegate sd = null;
                        using (m_TimeStringSubscriptionMapLock.EnterRead())
                        {
                            if (m_TimeStringSubscriptionMap.ContainsKey(du))
                            {
                                sd = m_TimeStringSubscriptionMap[du];
                            }
                        }
                        if (sd != null)
                        {
                            sd.Fire(sender, ea);
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion TODTimeStringObservation

        #region NavControllerPropertyChanged
        /// <summary>
        /// INavigationController exposes a DeviceUID directly, so no cast is needed for the map
        /// key.
        /// </summary>
        public void SubscribeTo_NavControllerPropertyChanged(INavigationController iNav, BaseSuperDelegate del, long rate)
        {
            try
            {
                if (iNav != null)
                {
                    DeviceUID devUid = iNav.UID;

                    if (SubscribeLocallyTo_DeviceEventXXX(devUid, m_NavControllerPropertyChangedSubscriptionMap, m_NavControllerPropertyChangedSubscriptionMapLock, del, rate))
                    {
                        iNav.SubscribeTo_NavControllerPropertyChanged(SpecificNavControllerPropertyChangedEventHandler, 0);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_NavControllerPropertyChanged(INavigationController iNav, BaseSuperDelegate del)
        {
            try
            {
                if (iNav != null)
                {
                    DeviceUID devUid = iNav.UID;

                    if (UnSubscribeLocallyTo_DeviceEventXXX(devUid, m_NavControllerPropertyChangedSubscriptionMap, m_NavControllerPropertyChangedSubscriptionMapLock, del))
                    {
                        iNav.UnSubscribeTo_NavControllerPropertyChanged(SpecificNavControllerPropertyChangedEventHandler);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void SpecificNavControllerPropertyChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_SpecificNavControllerPropertyChangedEventHandler")) return;

                try
                {
                    NavControllerPropertyUpdateEventArgs npuea = ea as NavControllerPropertyUpdateEventArgs;
                    if (npuea != null)
                    {
                        // Routes by UpdatedDeviceUID, the device the property change concerns.
                        DeviceUID du = npuea.UpdatedDeviceUID;
                        SuperDelegate sd = null;
                        using (m_NavControllerPropertyChangedSubscriptionMapLock.EnterRead())
                        {
                            if (m_NavControllerPropertyChangedSubscriptionMap.ContainsKey(du))
                            {
                                sd = m_NavControllerPropertyChangedSubscriptionMap[du];
                            }
                        }
                        if (sd != null)
                        {
                            sd.Fire(sender, ea);
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion NavControllerPropertyChanged
        #region RawPositionObservations

        /// <summary>
        /// The PositionDeviceUID is both the local map key and the upstream argument, so there is
        /// one observation manager subscription per position device. Subscribers are registered
        /// with rate 0.
        /// </summary>
        public void SubscribeTo_RawPositionObservations(BaseSuperDelegate del, PositionDeviceUID devuid)
        {
            try
            {
                if (SubscribeLocallyTo_DeviceEventXXX(devuid, m_RawPositionObservationsSubscriptionMap, m_RawPositionObservationsSubscriptionMapLock, del, 0))
                {
                    m_ObservationManager.SubscribeTo_RawPositionObservations(SpecificRawPositionObservationsEventHandler, devuid);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_RawPositionObservations(BaseSuperDelegate del, PositionDeviceUID devuid)
        {
            try
            {
                if (UnSubscribeLocallyTo_DeviceEventXXX(devuid, m_RawPositionObservationsSubscriptionMap, m_RawPositionObservationsSubscriptionMapLock, del))
                {
                    m_ObservationManager.UnSubscribeTo_RawPositionObservations(SpecificRawPositionObservationsEventHandler, devuid);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Routes the whole args by the source of its first observation only.
        /// </summary>
        public void SpecificRawPositionObservationsEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_SpecificRawPositionObservationsEventHandler")) return;

                try
                {
                    DeviceObservationEventArgs doea = ea as DeviceObservationEventArgs;
                    if (doea != null && doea.DeviceObservations.Count > 0)
                    {
                        IDataItem idi = doea.DeviceObservations.First();
                        // A missing or non-DeviceUID source on the first observation skips this
                        // item, and the rest of the batch is still delivered.
                        if (idi.SourceUID == null)
                            continue;
                        DeviceUID du = idi.SourceUID as DeviceUID;
                        if (du == null) continue;
                        SuperDelegate sd = null;
                        using (m_RawPositionObservationsSubscriptionMapLock.EnterRead())
                        {
                            if (m_RawPositionObservationsSubscriptionMap.ContainsKey(du))
                            {
                                sd = m_RawPositionObservationsSubscriptionMap[du];
                            }
                        }

                        if (sd != null) sd.Fire(sender, ea);
                    }


                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion RawPositionObservations
        #endregion Device Event XXX

        #region ReferenceFramePositionChanged

        /// <summary>
        /// Subscribers are registered with rate 0, and nMaxNotifyRateMS goes upstream from the
        /// first caller only; a later caller's value has no effect while the upstream subscription
        /// exists. The with-respect-to frame is both the map key and the upstream argument.
        /// </summary>
        public void SubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID withRespectToUID, long nMaxNotifyRateMS)
        {
            try
            {
                if (SubscribeLocallyTo_ReferenceFrameEventXXX(withRespectToUID, m_AnyINSPassthroughReferenceFramePositionChangedSubscriptionMap, m_AnyINSPassthroughReferenceFramePositionChangedSubscriptionMapLock, del, 0))
                {
                    m_FilterManager.SubscribeTo_INSPassthroughReferenceFramePositionChanged(SpecificINSPassthroughReferenceFramePositionChangedEventHandler, withRespectToUID, nMaxNotifyRateMS);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID withRespectToUID)
        {
            try
            {
                if (UnSubscribeLocallyTo_ReferenceFrameEventXXX(withRespectToUID, m_AnyINSPassthroughReferenceFramePositionChangedSubscriptionMap, m_AnyINSPassthroughReferenceFramePositionChangedSubscriptionMapLock, del))
                {
                    m_FilterManager.UnSubscribeTo_INSPassthroughReferenceFramePositionChanged(SpecificINSPassthroughReferenceFramePositionChangedEventHandler, withRespectToUID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Routes by the with-respect-to frame in the buffered args; this handler consults no
        /// NotAllowed switch.
        /// </summary>
        public void SpecificINSPassthroughReferenceFramePositionChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    BufferedReferenceFramePositionChangedEventArgs rfpcea = ea as BufferedReferenceFramePositionChangedEventArgs;
                    if (rfpcea != null)
                    {
                        ReferenceFrameUID wrt = rfpcea.WithRespectToReferenceFrameUID;
                        if (wrt != null)
                        {
                            SuperDelegate sd = null;
                            using (m_AnyINSPassthroughReferenceFramePositionChangedSubscriptionMapLock.EnterRead())
                            {
                                if (m_AnyINSPassthroughReferenceFramePositionChangedSubscriptionMap.ContainsKey(wrt))
                                {
                                    sd = m_AnyINSPassthroughReferenceFramePositionChangedSubscriptionMap[wrt];
                                }
                            }
                            if (sd != null)
                            {
                                sd.Fire(sender, ea);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        /// <summary>
        /// Like the INS passthrough variant but with no rate at all; subscribers are registered
        /// with 0.
        /// </summary>
        public void SubscribeTo_AnyBufferedReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID withRespectToUID)
        {
            try
            {
                if (SubscribeLocallyTo_ReferenceFrameEventXXX(withRespectToUID, m_AnyBufferedReferenceFramePositionChangedSubscriptionMap, m_AnyBufferedReferenceFramePositionChangedSubscriptionMapLock, del, 0))
                {
                    m_FilterManager.SubscribeTo_BufferedReferenceFramePositionChanged(SpecificBufferedReferenceFramePositionChangedEventHandler, withRespectToUID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_AnyBufferedReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID withRespectToUID)
        {
            try
            {
                if (UnSubscribeLocallyTo_ReferenceFrameEventXXX(withRespectToUID, m_AnyBufferedReferenceFramePositionChangedSubscriptionMap, m_AnyBufferedReferenceFramePositionChangedSubscriptionMapLock, del))
                {
                    if (withRespectToUID != null)
                        m_FilterManager.UnSubscribeTo_BufferedReferenceFramePositionChanged(SpecificBufferedReferenceFramePositionChangedEventHandler, withRespectToUID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Routes buffered position changes by their with-respect-to frame; no switch is checked.
        /// </summary>
        public void SpecificBufferedReferenceFramePositionChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    BufferedReferenceFramePositionChangedEventArgs rfpcea = ea as BufferedReferenceFramePositionChangedEventArgs;
                    if (rfpcea != null)
                    {
                        ReferenceFrameUID wrt = rfpcea.WithRespectToReferenceFrameUID;
                        if (wrt != null)
                        {
                            SuperDelegate sd = null;
                            using (m_AnyBufferedReferenceFramePositionChangedSubscriptionMapLock.EnterRead())
                            {
                                if (m_AnyBufferedReferenceFramePositionChangedSubscriptionMap.ContainsKey(wrt))
                                {
                                    sd = m_AnyBufferedReferenceFramePositionChangedSubscriptionMap[wrt];
                                }
                            }
                            if (sd != null)
                            {
                                sd.Fire(sender, ea);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        /// <summary>
        /// nMaxNotifyRateMs applies per subscriber in the SuperDelegate, while the upstream call
        /// uses 0, null where the specific variant passes a frame UID, and the first caller's
        /// sHandlerName.
        /// </summary>
        public void SubscribeTo_AnyReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID withRespectToUID, string sHandlerName)
        {
            try
            {
                if (SubscribeLocallyTo_ReferenceFrameEventXXX(withRespectToUID, m_AnyReferenceFramePositionChangedSubscriptionMap, m_AnyReferenceFramePositionChangedSubscriptionMapLock, del, nMaxNotifyRateMs))
                {
                    m_FilterManager.SubscribeTo_ReferenceFramePositionChanged(SpecificReferenceFramePositionChangedEventHandler, 0, null, withRespectToUID, sHandlerName);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_AnyReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID withRespectToUID)
        {
            try
            {
                if (UnSubscribeLocallyTo_ReferenceFrameEventXXX(withRespectToUID, m_AnyReferenceFramePositionChangedSubscriptionMap, m_AnyReferenceFramePositionChangedSubscriptionMapLock, del))
                {
                    // Passes null for the frame, mirroring the subscribe call.
                    m_FilterManager.UnSubscribeTo_ReferenceFramePositionChanged(SpecificReferenceFramePositionChangedEventHandler, null, withRespectToUID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Routes by RelativeTo only, so every subscriber for a with-respect-to frame gets the
        /// position changes of all frames reported relative to it. No switch is checked.
        /// </summary>
        public void SpecificReferenceFramePositionChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReferenceFramePositionChangedEventArgs rfpcea = ea as ReferenceFramePositionChangedEventArgs;
                    if (rfpcea != null)
                    {
                        ReferenceFrameUID parentID = (rfpcea.Position as IDataItem).ParentUID;
                        ReferenceFrameUID wrt = rfpcea.RelativeTo;
                        if (wrt != null)
                        {
                            SuperDelegate sd = null;
                            using (m_AnyReferenceFramePositionChangedSubscriptionMapLock.EnterRead())
                            {
                                if (m_AnyReferenceFramePositionChangedSubscriptionMap.ContainsKey(wrt))
                                {
                                    sd = m_AnyReferenceFramePositionChangedSubscriptionMap[wrt];
                                }
                            }
                            if (sd != null)
                            {
                                sd.Fire(sender, ea);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        /// <summary>
        /// Subscriptions are per pair of watched frame and with-respect-to frame. A null frame UID
        /// is logged and rejected before the lock; a null withRespectToUID makes the dictionary
        /// call throw ArgumentNullException, which is logged.
        /// </summary>
        public void SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID withRespectToUID, string sHandlerName)
        {
            if (referenceFrameUID == null)
            {
                WindowsEvent.Log("SubscribeTo_ReferenceFramePositionChanged called with referenceFrameUID==null");
                return;
            }

            try
            {
                bool toSub = false;
                using (m_SpecificReferenceFramePositionChangedSubscriptionMapLock.EnterWrite(33000))
                {
                    Dictionary<ReferenceFrameUID, SuperDelegate> subMap = null;
                    if (!m_SpecificReferenceFramePositionChangedSubscriptionMap.ContainsKey(referenceFrameUID))
                    {
                        subMap = new Dictionary<ReferenceFrameUID, SuperDelegate>();
                        // Both new-delegate branches name the delegate after the watched frame
                        // alone.
                        SuperDelegate sd = new SuperDelegate(referenceFrameUID.ToString() + "RFPosChangeDelegate");
                        subMap.Add(withRespectToUID, sd);
                        m_SpecificReferenceFramePositionChangedSubscriptionMap.Add(referenceFrameUID, subMap);
                        toSub = true;
                    }
                    else
                    {
                        subMap = m_SpecificReferenceFramePositionChangedSubscriptionMap[referenceFrameUID];
                        if (!subMap.ContainsKey(withRespectToUID))
                        {
                            SuperDelegate sd = new SuperDelegate(referenceFrameUID.ToString() + "RFPosChangeDelegate");
                            subMap.Add(withRespectToUID, sd);
                            toSub = true;
                        }
                    }
                    // nMaxNotifyRateMs is kept per subscriber; the upstream call below uses 0.
                    subMap[withRespectToUID].SubscribeTo(del, nMaxNotifyRateMs);
                }
                // The filter manager is called after the write lock is released, once per new
                // pair.
                if (toSub) { 
                    m_FilterManager.SubscribeTo_ReferenceFramePositionChanged(SpecificReferenceFramePositionChangedExtendedEventHandler, 0, referenceFrameUID, withRespectToUID, sHandlerName);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Mirrors the subscribe: the pair's entry goes when empty, the frame's entry goes with its
        /// last pair, and only the emptied pair is detached upstream.
        /// </summary>
        public void UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID withRespectToUID)
        {
            if (referenceFrameUID == null)
            {
                WindowsEvent.Log("UnSubscribeTo_ReferenceFramePositionChanged called with referenceFrameUID==null");
                return;
            }

            try
            {
                bool toUnSub = false;
                using (m_SpecificReferenceFramePositionChangedSubscriptionMapLock.EnterWrite(33000))
                {
                    Dictionary<ReferenceFrameUID, SuperDelegate> subMap = null;
                    if (m_SpecificReferenceFramePositionChangedSubscriptionMap.ContainsKey(referenceFrameUID))
                    {
                        subMap = m_SpecificReferenceFramePositionChangedSubscriptionMap[referenceFrameUID];
                        if (subMap.ContainsKey(withRespectToUID))
                        {
                            subMap[withRespectToUID].UnSubscribeTo(del);
                            if (subMap[withRespectToUID].SubscriberCount == 0)
                            {
                                subMap.Remove(withRespectToUID);
                                if( subMap.Count == 0 )
                                {
                                    m_SpecificReferenceFramePositionChangedSubscriptionMap.Remove(referenceFrameUID);
                                }
                                toUnSub = true;
                            }
                        }
                    }
                }
                if( toUnSub ){
                    m_FilterManager.UnSubscribeTo_ReferenceFramePositionChanged(SpecificReferenceFramePositionChangedExtendedEventHandler, referenceFrameUID, withRespectToUID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Routes by the parent frame of the position and by RelativeTo, so only subscribers of
        /// that exact pair fire.
        /// </summary>
        public void SpecificReferenceFramePositionChangedExtendedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Here the switch check sits inside the try; return still drops the rest of
                    // the batch.
                    if (m_SubscriptionControl.NotAllowed("Allow_SpecificReferenceFramePositionChangedEventHandler")) return;

                    SuperDelegate sd = null;
                    ReferenceFramePositionChangedEventArgs rfpcea = ea as ReferenceFramePositionChangedEventArgs;
                    if (rfpcea != null)
                    {
                        // Position is cast to IDataItem; if it isn't one, this throws and is
                        // logged for this item only.
                        ReferenceFrameUID referenceFrameUID = (rfpcea.Position as IDataItem).ParentUID;
                        ReferenceFrameUID withRespectToUID = rfpcea.RelativeTo;
                        using (m_SpecificReferenceFramePositionChangedSubscriptionMapLock.EnterRead())
                        {
                            if (m_SpecificReferenceFramePositionChangedSubscriptionMap.ContainsKey(referenceFrameUID))
                            {
                                Dictionary<ReferenceFrameUID, SuperDelegate> subMap = m_SpecificReferenceFramePositionChangedSubscriptionMap[referenceFrameUID];
                                if (subMap.ContainsKey(withRespectToUID))
                                {
                                    sd = subMap[withRespectToUID];
                                }
                            }
                        }
                    }

                    if (sd != null)
                    {
                        sd.Fire(sender, ea);
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion ReferenceFramePositionChanged

        #region ReferenceFrame XXX
        #region ReferenceFrameManagerChanged

        /// <summary>
        /// The first caller's rate goes upstream to the reference frame manager; later rates only
        /// apply per subscriber.
        /// </summary>
        public void SubscribeTo_ReferenceFrameManagerChanged(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_ReferenceFrameManagerChangedDelegate == null)
                {
                    m_ReferenceFrameManager.SubscribeTo_ReferenceFrameManagerChanged(GeneralReferenceFrameManagerChangedEventHandler, rate);
                    m_ReferenceFrameManagerChangedDelegate = new SuperDelegate("m_ReferenceFrameManagerChangedDelegate");
                }

                m_ReferenceFrameManagerChangedDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_ReferenceFrameManagerChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_ReferenceFrameManagerChangedDelegate != null)
                {
                    m_ReferenceFrameManagerChangedDelegate.UnSubscribeTo(del);
                    if (m_ReferenceFrameManagerChangedDelegate.SubscriberCount == 0)
                    {
                        m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameManagerChanged(GeneralReferenceFrameManagerChangedEventHandler);
                        m_ReferenceFrameManagerChangedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Relays reference frame manager changes item by item under its own switch.
        /// </summary>
        public void GeneralReferenceFrameManagerChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralReferenceFrameManagerChangedEventHandler")) return;

                try
                {
                    if (m_ReferenceFrameManagerChangedDelegate != null) m_ReferenceFrameManagerChangedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion ReferenceFrameManagerChanged

        #region ReferenceFrameAdded

        /// <summary>
        /// Same pattern for frame additions: first caller's rate upstream, every caller's rate per
        /// subscriber.
        /// </summary>
        public void SubscribeTo_ReferenceFrameAdded(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_ReferenceFrameAddedDelegate == null)
                {
                    m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(GeneralReferenceFrameAddedEventHandler, rate);
                    m_ReferenceFrameAddedDelegate = new SuperDelegate("m_ReferenceFrameAddedDelegate");
                }

                m_ReferenceFrameAddedDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_ReferenceFrameAdded(BaseSuperDelegate del)
        {
            try
            {
                if (m_ReferenceFrameAddedDelegate != null)
                {
                    m_ReferenceFrameAddedDelegate.UnSubscribeTo(del);
                    if (m_ReferenceFrameAddedDelegate.SubscriberCount == 0)
                    {
                        m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(GeneralReferenceFrameAddedEventHandler);
                        m_ReferenceFrameAddedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void GeneralReferenceFrameAddedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralReferenceFrameAddedEventHandler")) return;

                try
                {
                    if (m_ReferenceFrameAddedDelegate != null) m_ReferenceFrameAddedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion ReferenceFrameAdded

        #region ReferenceFrameDeleted

        /// <summary>
        /// Same pattern for frame deletions; the handler below also prunes the per-frame maps.
        /// </summary>
        public void SubscribeTo_ReferenceFrameDeleted(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_ReferenceFrameDeletedDelegate == null)
                {
                    m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(GeneralReferenceFrameDeletedEventHandler, rate);
                    m_ReferenceFrameDeletedDelegate = new SuperDelegate("m_ReferenceFrameDeletedDelegate");
                }

                m_ReferenceFrameDeletedDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_ReferenceFrameDeleted(BaseSuperDelegate del)
        {
            try
            {
                if (m_ReferenceFrameDeletedDelegate != null)
                {
                    m_ReferenceFrameDeletedDelegate.UnSubscribeTo(del);
                    if (m_ReferenceFrameDeletedDelegate.SubscriberCount == 0)
                    {
                        m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(GeneralReferenceFrameDeletedEventHandler);
                        m_ReferenceFrameDeletedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Besides relaying deletions, this handler prunes the per-frame changed and parent-changed
        /// maps. The deleted frames' own upstream subscriptions are not detached here; only the
        /// local entries go.
        /// </summary>
        public void GeneralReferenceFrameDeletedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralReferenceFrameDeletedEventHandler")) return;

                try
                {
                    // Two shapes of args are handled: a list of deleted frame UIDs or a delete-all
                    // notice. Other args types are ignored.
                    ReferenceFrameDeletedEventArgs rfdea = ea as ReferenceFrameDeletedEventArgs;
                    ReferenceFrameDeletedAllEventArgs rfdaea = ea as ReferenceFrameDeletedAllEventArgs;
                    if (rfdea != null)
                    {
                        // Fires with the full args once, however many UIDs the list names.
                        if (m_ReferenceFrameDeletedDelegate != null) m_ReferenceFrameDeletedDelegate.Fire(sender, ea);

                        foreach (ReferenceFrameUID referenceFrameUID in rfdea.UIDs)
                        {
                            // A null UID ends the whole handler through return, skipping the
                            // remaining UIDs and batch items.
                            if (referenceFrameUID == null) return;

                            // The changed map is pruned under its own write lock, then the
                            // parent-changed map under its lock; the two are never held together.
                            using (m_ReferenceFrameChangedSubscriptionMapLock.EnterWrite(33000))
                            {
                                if (m_ReferenceFrameChangedSubscriptionMap.ContainsKey(referenceFrameUID))
                                {
                                    m_ReferenceFrameChangedSubscriptionMap.Remove(referenceFrameUID);
                                }
                            }

                            using (m_ReferenceFrameParentChangedSubscriptionMapLock.EnterWrite(33000))
                            {
                                if (m_ReferenceFrameParentChangedSubscriptionMap.ContainsKey(referenceFrameUID))
                                {
                                    m_ReferenceFrameParentChangedSubscriptionMap.Remove(referenceFrameUID);
                                }
                            }
                        }
                    }
                    else if (rfdaea != null)
                    {
                        // The delete-all case fires once and then empties both per-frame maps.
                        if (m_ReferenceFrameDeletedDelegate != null) m_ReferenceFrameDeletedDelegate.Fire(sender, ea);

                        using (m_ReferenceFrameChangedSubscriptionMapLock.EnterWrite(33000))
                        {
                            m_ReferenceFrameChangedSubscriptionMap.Clear();
                        }
                        using (m_ReferenceFrameParentChangedSubscriptionMapLock.EnterWrite(33000))
                        {
                            m_ReferenceFrameParentChangedSubscriptionMap.Clear();
                        }

                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion ReferenceFrameDeleted
        #region ReferenceFrameChanged

        /// <summary>
        /// Global frame-changed subscription on the reference frame manager, distinct from the
        /// per-frame overload below that takes an IReferenceFrame.
        /// </summary>
        public void SubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_ReferenceFrameChangedDelegate == null)
                {
                    m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(GeneralReferenceFrameChangedEventHandler, rate);
                    m_ReferenceFrameChangedDelegate = new SuperDelegate("m_ReferenceFrameChangedDelegate");
                }

                m_ReferenceFrameChangedDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_ReferenceFrameChangedDelegate != null)
                {
                    m_ReferenceFrameChangedDelegate.UnSubscribeTo(del);
                    if (m_ReferenceFrameChangedDelegate.SubscriberCount == 0)
                    {
                        m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(GeneralReferenceFrameChangedEventHandler);
                        m_ReferenceFrameChangedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void GeneralReferenceFrameChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralReferenceFrameChangedEventHandler")) return;

                try
                {
                    if (m_ReferenceFrameChangedDelegate != null) m_ReferenceFrameChangedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion ReferenceFrameChange
        #region ReferenceFrameParentChanged

        /// <summary>
        /// Global parent-changed subscription on the reference frame manager; the per-frame
        /// overload is further below.
        /// </summary>
        public void SubscribeTo_ReferenceFrameParentChanged(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_ReferenceFrameParentChangedDelegate == null)
                {
                    m_ReferenceFrameManager.SubscribeTo_ReferenceFrameParentChanged(GeneralReferenceFrameParentChangedEventHandler, rate);
                    m_ReferenceFrameParentChangedDelegate = new SuperDelegate("m_ReferenceFrameParentChangedDelegate");
                }

                m_ReferenceFrameParentChangedDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_ReferenceFrameParentChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_ReferenceFrameParentChangedDelegate != null)
                {
                    m_ReferenceFrameParentChangedDelegate.UnSubscribeTo(del);
                    if (m_ReferenceFrameParentChangedDelegate.SubscriberCount == 0)
                    {
                        m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameParentChanged(GeneralReferenceFrameParentChangedEventHandler);
                        m_ReferenceFrameParentChangedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void GeneralReferenceFrameParentChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralReferenceFrameParentChangedEventHandler")) return;

                try
                {
                    if (m_ReferenceFrameParentChangedDelegate != null) m_ReferenceFrameParentChangedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion ReferenceFrameParentChanged
        #region PositioningTreeUpdate

        /// <summary>
        /// Positioning tree updates come from the filter manager with no rate; subscribers use 0.
        /// </summary>
        public void SubscribeTo_PositioningTreeUpdate(BaseSuperDelegate del)
        {
            try
            {
                if (m_PositioningTreeUpdateDelegate == null)
                {
                    m_FilterManager.SubscribeTo_PositioningTreeUpdate(GeneralPositioningTreeUpdateEventHandler);
                    m_PositioningTreeUpdateDelegate = new SuperDelegate("m_PositioningTreeUpdateDelegate");
                }

                m_PositioningTreeUpdateDelegate.SubscribeTo(del, 0);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }
        public void UnSubscribeTo_PositioningTreeUpdate(BaseSuperDelegate del)
        {
            try
            {
                if (m_PositioningTreeUpdateDelegate != null)
                {
                    m_PositioningTreeUpdateDelegate.UnSubscribeTo(del);
                    if (m_PositioningTreeUpdateDelegate.SubscriberCount == 0)
                    {
                        m_FilterManager.UnSubscribeTo_PositioningTreeUpdate(GeneralPositioningTreeUpdateEventHandler);
                        m_PositioningTreeUpdateDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void GeneralPositioningTreeUpdateEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_GeneralPositioningTreeUpdateEventHandler")) return;

                try
                {
                    if (m_PositioningTreeUpdateDelegate != null) m_PositioningTreeUpdateDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion PositioningTreeUpdate

        #region For IReferenceFrame directly
        /// <summary>
        /// Overload that listens to one frame directly. The caller's rate is stored per subscriber,
        /// and the frame is hooked with rate 0 only when the helper reports the first subscriber
        /// for its UID.
        /// </summary>
        public void SubscribeTo_ReferenceFrameChanged(IReferenceFrame iRF, BaseSuperDelegate del, long rate)
        {
            try
            {
                if (iRF != null)
                {
                    ReferenceFrameUID rfUid = iRF.GetUID();

                    if (SubscribeLocallyTo_ReferenceFrameEventXXX(rfUid, m_ReferenceFrameChangedSubscriptionMap, m_ReferenceFrameChangedSubscriptionMapLock, del, rate))
                    {
                        iRF.SubscribeTo_ReferenceFrameChanged(SpecificReferenceFrameChangedEventHandler, 0);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_ReferenceFrameChanged(IReferenceFrame iRF, BaseSuperDelegate del)
        {
            try
            {
                if (iRF != null)
                {
                    ReferenceFrameUID rfUid = iRF.GetUID();

                    if (UnSubscribeLocallyTo_ReferenceFrameEventXXX(rfUid, m_ReferenceFrameChangedSubscriptionMap, m_ReferenceFrameChangedSubscriptionMapLock, del))
                    {
                        // The frame is detached only when the last local subscriber for its UID
                        // has left.
                        iRF.UnSubscribeTo_ReferenceFrameChanged(SpecificReferenceFrameChangedEventHandler);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void SpecificReferenceFrameChangedEventHandler(object sender, IList<EventArgs> eaList) 
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_SpecificReferenceFrameChangedEventHandler")) return;

                try
                {
                    // Routes by the UID in the changed args; other args types are skipped.
                    ReferenceFrameChangedEventArgs rfcea = ea as ReferenceFrameChangedEventArgs;
                    if (rfcea != null)
                    {
                        ReferenceFrameUID rfUid = rfcea.UID;
                        SuperDelegate sd = null;
                        using (m_ReferenceFrameChangedSubscriptionMapLock.EnterRead())
                        {
                            if (m_ReferenceFrameChangedSubscriptionMap.ContainsKey(rfUid))
                            {
                                sd = m_ReferenceFrameChangedSubscriptionMap[rfUid];
                            }
                        }
                        if (sd != null)
                        {
                            sd.Fire(sender, ea);
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        /// <summary>
        /// Per-frame parent-change subscription keyed by the frame's UID, hooked on the frame
        /// itself with rate 0.
        /// </summary>
        public void SubscribeTo_ReferenceFrameParentChanged(IReferenceFrame iRF, BaseSuperDelegate del, long rate)
        {
            try
            {
                if (iRF != null)
                {
                    ReferenceFrameUID rfUid = iRF.GetUID();

                    if (SubscribeLocallyTo_ReferenceFrameEventXXX(rfUid, m_ReferenceFrameParentChangedSubscriptionMap, m_ReferenceFrameParentChangedSubscriptionMapLock, del, rate))
                    {
                        iRF.SubscribeTo_ReferenceFrameParentChanged(SpecificReferenceFrameParentChangedEventHandler, 0);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_ReferenceFrameParentChanged(IReferenceFrame iRF, BaseSuperDelegate del)
        {
            try
            {
                if (iRF != null)
                {
                    ReferenceFrameUID rfUid = iRF.GetUID();

                    if (UnSubscribeLocallyTo_ReferenceFrameEventXXX(rfUid, m_ReferenceFrameParentChangedSubscriptionMap, m_ReferenceFrameParentChangedSubscriptionMapLock, del))
                    {
                        iRF.UnSubscribeTo_ReferenceFrameParentChanged(SpecificReferenceFrameParentChangedEventHandler);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void SpecificReferenceFrameParentChangedEventHandler (object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_SpecificReferenceFrameParentChangedEventHandler")) return;

                try
                {
                    ReferenceFrameParentChangedEventArgs rfpcea = ea as ReferenceFrameParentChangedEventArgs;
                    if (rfpcea != null)
                    {
                        // Routes by ChildUID, the frame whose parent changed, which is the UID the
                        // subscription was keyed by.
                        ReferenceFrameUID rfUid = rfpcea.ChildUID;
                        SuperDelegate sd = null;
                        using (m_ReferenceFrameParentChangedSubscriptionMapLock.EnterRead())
                        {
                            if (m_ReferenceFrameParentChangedSubscriptionMap.ContainsKey(rfUid))
                            {
                                sd = m_ReferenceFrameParentChangedSubscriptionMap[rfUid];
                            }
                        }
                        if (sd != null)
                        {
                            sd.Fire(sender, ea);
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion For IReferenceFrame directly
        #endregion ReferenceFrame XXX

        #region ByIndex
        /// <summary>
        /// Uses the same FilterManager INS passthrough call as the Any variant but keeps its own
        /// map and handler. Here rate is stored per subscriber and the upstream call uses 0, the
        /// reverse of the Any variant.
        /// </summary>
        public void SubscribeTo_INSPassthroughReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID withRespectToUID, long rate)
        {
            try
            {
                if (SubscribeLocallyTo_ReferenceFrameEventXXX(withRespectToUID, m_INSPassthroughReferenceFramePositionChangedSubscriptionMap, m_INSPassthroughReferenceFramePositionChangedSubscriptionMapLock, del, rate))
                {
                    m_FilterManager.SubscribeTo_INSPassthroughReferenceFramePositionChanged(SpecifcINSPassthroughReferenceFramePositionChangedEventHandler, withRespectToUID, 0);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public void UnSubscribeTo_INSPassthroughReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID withRespectToUID)
        {
            try
            {
                if (UnSubscribeLocallyTo_ReferenceFrameEventXXX(withRespectToUID, m_INSPassthroughReferenceFramePositionChangedSubscriptionMap, m_INSPassthroughReferenceFramePositionChangedSubscriptionMapLock, del))
                {
                    m_FilterManager.UnSubscribeTo_INSPassthroughReferenceFramePositionChanged(SpecifcINSPassthroughReferenceFramePositionChangedEventHandler, withRespectToUID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Unlike the Any INS passthrough handler, this one honours a NotAllowed switch.
        /// </summary>
        public void SpecifcINSPassthroughReferenceFramePositionChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                if (m_SubscriptionControl.NotAllowed("Allow_SpecifcINSPassthroughReferenceFramePositionChangedEventHandler")) return;

                try
                {
                    BufferedReferenceFramePositionChangedEventArgs rfpcea = ea as BufferedReferenceFramePositionChangedEventArgs;
                    if (rfpcea != null)
                    {
                        ReferenceFrameUID wrt = rfpcea.WithRespectToReferenceFrameUID;
                        if (wrt != null)
                        {
                            SuperDelegate sd = null;
                            using (m_INSPassthroughReferenceFramePositionChangedSubscriptionMapLock.EnterRead())
                            {
                                if (m_INSPassthroughReferenceFramePositionChangedSubscriptionMap.ContainsKey(wrt))
                                {
                                    sd = m_INSPassthroughReferenceFramePositionChangedSubscriptionMap[wrt];
                                }
                            }
                            if (sd != null)
                            {
                                sd.Fire(sender, ea);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion ByIndex

        #endregion UI Subscriptions
        #endregion Subscriptions

        #region Common
        /// <summary>
        /// Returns true only when this call created the UID's entry, telling the caller to hook the
        /// source upstream; every caller is added with its rate. A null rfUID makes ContainsKey
        /// throw, which is logged, and false comes back so nothing is hooked. Any other exception
        /// also yields false.
        /// </summary>
        private bool SubscribeLocallyTo_ReferenceFrameEventXXX(ReferenceFrameUID rfUID, Dictionary<ReferenceFrameUID, SuperDelegate> subscriptionMap, LevelledReaderWriterLockSlim subscriptionMapLock, BaseSuperDelegate del, long rate)
        {
            bool bSubscribe = false;
            try
            {
                using (subscriptionMapLock.EnterWrite(33000))
                {
                    if (!subscriptionMap.ContainsKey(rfUID))
                    {
                        bSubscribe = true; 
                        SuperDelegate sd = new SuperDelegate(rfUID.ToString() + "ReferenceFrameDelegate");
                        subscriptionMap.Add(rfUID, sd);
                    }
                    subscriptionMap[rfUID].SubscribeTo(del, rate);
                }               
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bSubscribe;
        }
        /// <summary>
        /// Returns true only when the caller was the last subscriber and the entry was removed,
        /// telling the caller to unhook the source. A null UID returns false without taking the
        /// lock.
        /// </summary>
        private bool UnSubscribeLocallyTo_ReferenceFrameEventXXX(ReferenceFrameUID rfUID, Dictionary<ReferenceFrameUID, SuperDelegate> subscriptionMap, LevelledReaderWriterLockSlim subscriptionMapLock, BaseSuperDelegate del)
        {
            bool bUnSubscribe = false;
            try
            {
                if (rfUID != null)
                {
                    using (subscriptionMapLock.EnterWrite(33000))
                    {
                        if (subscriptionMap.ContainsKey(rfUID))
                        {
                            subscriptionMap[rfUID].UnSubscribeTo(del);
                            if (subscriptionMap[rfUID].SubscriberCount == 0)
                            {
                                bUnSubscribe = true;
                                subscriptionMap.Remove(rfUID);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return bUnSubscribe;
        }
        #endregion Common

        #region Properties
        /// <summary>
        /// Setting a property only swaps the field; upstream hooks made earlier stay where they
        /// are, and later unsubscribe calls go to whatever instance is set at that time.
        /// </summary>
        public IReferenceFrameManager ReferenceFrameManager { get { return m_ReferenceFrameManager; } set { m_ReferenceFrameManager = value; } }
        public IObservationManager ObservationManager { get { return m_ObservationManager; } set { m_ObservationManager = value; } }
        public IFilterManager FilterManager { get { return m_FilterManager; } set { m_FilterManager = value; } }
        public ISchedulerConfig SchedulerConfig { get { return m_SchedulerConfig; } set { m_SchedulerConfig = value; } }
        public IMeasurement Measurement { get { return m_Measurement; } set { m_Measurement = value; } }
        public IMeasurementRPS MeasurementRPS { get { return m_MeasurementRPS; } set { m_MeasurementRPS = value; } }
        public ISystemManagerCore SystemManager { get { return m_SystemManager; } set { m_SystemManager = value; } }
        #endregion Properties
    } // End class UISubscriptionHub
} // End namespace Ixmebex.UI
