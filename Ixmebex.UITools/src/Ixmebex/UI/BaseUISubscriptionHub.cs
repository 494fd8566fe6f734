/*
 * Fans out events from a device manager and from single devices to many UI subscribers, while
 * keeping at most one upstream registration per event kind and per device. Each manager-wide event
 * (instance ready, added, removed, property changed, initialisation complete) has one
 * SuperDelegate. It is created lazily, registered with m_DeviceManager on the first subscriber and
 * unregistered when its SubscriberCount reaches zero. Per-device events live in four maps keyed by
 * UID, each guarded by its own lock, and the two protected helpers report whether a call created
 * or emptied an entry; only then is the device itself subscribed or unsubscribed. Incoming batches
 * are checked item by item against SubscriptionControl switches, matched to a SuperDelegate and
 * fired, and every exception is logged rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.UI
{
    /// <summary>
    /// Every public method catches and logs its own exceptions, so a failed subscribe or
    /// unsubscribe shows up only in the log, never to the caller.
    /// </summary>
    public class BaseUISubscriptionHub
    {
        #region protected members
        /// <summary>
        /// Manager-wide fan-out delegates: each stays null until its first subscriber and is reset
        /// to null when its last subscriber leaves, which is how the subscribe methods know they
        /// must register with the device manager again.
        /// </summary>
        protected SuperDelegate m_DeviceInstanceReadyDelegate = null;
        protected SuperDelegate m_DeviceInstanceAddedDelegate = null;
        protected SuperDelegate m_DeviceInstanceRemovedDelegate = null;
        protected SuperDelegate m_DevicePropertyChangedDelegate = null;
        protected SuperDelegate m_InitialisationCompleteDelegate = null;
        /// <summary>
        /// Source of the manager-wide events; it must be assigned before any manager-wide subscribe
        /// or unsubscribe call, otherwise the null dereference is caught and only logged.
        /// </summary>
        protected IDeviceProvider m_DeviceManager = null;
        /// <summary>
        /// When null no switch is checked at all; when set, keys missing from it count as allowed.
        /// </summary>
        protected SubscriptionControlDictionary m_SubscriptionControl = null;  // used to switch off functionality (e.g. during replay)

        /// <summary>
        /// Per-device fan-out, one SuperDelegate per device UID; a key is added on the first
        /// subscribe for that UID and removed when its SubscriberCount reaches zero.
        /// </summary>
        protected Dictionary<DeviceUID, SuperDelegate> m_DeviceCommunicationsSubscriptionMap = new Dictionary<DeviceUID, SuperDelegate>();
        protected Dictionary<DeviceUID, SuperDelegate> m_DeviceObservationsSubscriptionMap = new Dictionary<DeviceUID, SuperDelegate>();
        protected Dictionary<DeviceUID, SuperDelegate> m_DevicePropertyChangedSubscriptionMap = new Dictionary<DeviceUID, SuperDelegate>();
        protected Dictionary<DeviceUID, SuperDelegate> m_DeviceInstanceReadySubscriptionMap = new Dictionary<DeviceUID, SuperDelegate>();
        #endregion

        #region  private members
        /// <summary>
        /// One lock per map, always passed to the helpers together with the map it guards; handlers
        /// take it for reading only around the lookup, while subscribe and unsubscribe paths take
        /// it for writing.
        /// </summary>
        private LevelledReaderWriterLockSlim m_DeviceCommunicationsSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_DeviceCommunicationsSubscriptionMapLock");
        private LevelledReaderWriterLockSlim m_DeviceObservationsSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_DeviceObservationsSubscriptionMapLock");
        private LevelledReaderWriterLockSlim m_DevicePropertyChangedSubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_DevicePropertyChangedSubscriptionMapLock");
        private LevelledReaderWriterLockSlim m_DeviceInstanceReadySubscriptionMapLock = new LevelledReaderWriterLockSlim(1.0, "m_DeviceInstanceReadySubscriptionMapLock");
        #endregion

        #region events exposed for subclasses

        #region DeviceCommunications SuperDelegate manipulation

        /// <summary>
        /// Registers del for communications from one device. Only the first subscriber for a UID
        /// makes this hub subscribe its own handler on the device, with rate 0, while the caller's
        /// rate goes with del into the map's SuperDelegate. Example: two tools subscribing to the
        /// same device give one device-level registration and two SuperDelegate subscribers. A null
        /// device is ignored.
        /// </summary>
        public virtual void SubscribeTo_DeviceCommunications(IDevice device, BaseSuperDelegate del, long rate)
        {
            try
            {
                if (device != null)
                {
                    DeviceUID uid = device.UID;

                    if (SubscribeLocallyTo_DeviceEventXXX(uid, m_DeviceCommunicationsSubscriptionMap, m_DeviceCommunicationsSubscriptionMapLock, del, rate))
                        device.SubscribeTo_DeviceCommunications(SpecificDeviceCommunicationsEventHandler, 0);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Reverses SubscribeTo_DeviceCommunications; the device-level handler is removed only when
        /// this call leaves the device's SuperDelegate with no subscribers, so other tools watching
        /// the same device keep receiving data.
        /// </summary>
        public virtual void UnSubscribeTo_DeviceCommunications(IDevice device, BaseSuperDelegate del)
        {
            try
            {
                if (device != null)
                {
                    DeviceUID uid = device.UID;

                    if (UnSubscribeLocallyTo_DeviceEventXXX(uid, m_DeviceCommunicationsSubscriptionMap, m_DeviceCommunicationsSubscriptionMapLock, del))
                        device.UnSubscribeTo_DeviceCommunications(SpecificDeviceCommunicationsEventHandler);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Receives batches from every subscribed device and routes each
        /// DeviceCommunicationEventArgs by its own UID, not by sender, to that device's
        /// SuperDelegate; items of other types are skipped.
        /// </summary>
        public virtual void SpecificDeviceCommunicationsEventHandler(object sender, IList<EventArgs> eaList)
        {
            // The switch is read again for each item, but a disallowed item ends the whole batch,
            // because the return leaves the method.
            foreach (EventArgs ea in eaList)
            {
                // if we are not allowed to process this data then discard and move on
                if (m_SubscriptionControl != null && m_SubscriptionControl.NotAllowed("Allow_SpecificDeviceCommunicationsEventHandler"))
                    return;  // There is no point in queuing any more as they will all get discarded.

                try
                {
                    DeviceCommunicationEventArgs dcea = ea as DeviceCommunicationEventArgs;

                    if (dcea != null)
                    {
                        DeviceUID sourceDeviceUID = dcea.UID;
                        SuperDelegate superDel = null;

                        // The read lock covers only the lookup; Fire runs after it is released, so
                        // subscribers are called without the map lock held.
                        using (m_DeviceCommunicationsSubscriptionMapLock.EnterRead())
                        {
                            if (m_DeviceCommunicationsSubscriptionMap.ContainsKey(sourceDeviceUID))
                                superDel = m_DeviceCommunicationsSubscriptionMap[sourceDeviceUID];
                        }

                        // Have a subset of requests for activities
                        if (superDel != null)
                            superDel.Fire(sender, ea);
                    }

                }
                catch (Exception e)
                {
                    // A failure on one item is logged and the loop goes on with the next item.
                    WindowsEvent.Log(e);
                }
            }
        }

        #endregion
        #region DeviceObservations SuperDelegate manipulation

        /// <summary>
        /// Same scheme as communications: the caller's rate goes to the per-device SuperDelegate,
        /// and the device sees a single handler registered at rate 0.
        /// </summary>
        public virtual void SubscribeTo_DeviceObservations(IDevice device, BaseSuperDelegate del, long rate)
        {
            try
            {
                if (device != null)
                {

                    DeviceUID uid = device.UID;

                    // This ensures that we subscribe to the device for DeviceObservations once (for this subscriber)
                    if (SubscribeLocallyTo_DeviceEventXXX(uid, m_DeviceObservationsSubscriptionMap, m_DeviceObservationsSubscriptionMapLock, del, rate))
                        device.SubscribeTo_DeviceObservations(SpecificDeviceObservationsEventHandler, 0);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Removes del and drops the device-level handler once no subscriber is left for this UID.
        /// </summary>
        public virtual void UnSubscribeTo_DeviceObservations(IDevice device, BaseSuperDelegate del)
        {
            try
            {

                if (device != null)
                {
                    DeviceUID uid = device.UID;

                    if (UnSubscribeLocallyTo_DeviceEventXXX(uid, m_DeviceObservationsSubscriptionMap, m_DeviceObservationsSubscriptionMapLock, del))
                        device.UnSubscribeTo_DeviceObservations(SpecificDeviceObservationsEventHandler);
                }


            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Routes observation batches to the SuperDelegate of the device that produced them; the
        /// whole event args, with all its observations, is forwarded.
        /// </summary>
        public virtual void SpecificDeviceObservationsEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                // if we are not allowed to process this data then discard and move on
                if ((m_SubscriptionControl != null) && m_SubscriptionControl != null && m_SubscriptionControl.NotAllowed("Allow_SpecificDeviceObservationsEventHandler"))
                    return;  // There is no point in queuing any more as they will all get discarded.

                try
                {
                    DeviceObservationEventArgs deviceObservationEA = ea as DeviceObservationEventArgs;
                    // Empty observation lists are skipped before First() is called, which would
                    // throw on an empty list.
                    if ((deviceObservationEA != null) && (deviceObservationEA.DeviceObservations.Count > 0))
                    {
                        // Only the first observation decides the source device; the SourceUID
                        // values of the other items in the list are not checked.
                        IDataItem observation = deviceObservationEA.DeviceObservations.First();
                        if (observation.SourceUID == null)
                            continue;  // This item has no source UID, so it cannot be routed

                        // Both early continues around this cast skip only this item; the items
                        // after it in eaList are still processed.
                        DeviceUID sourceDeviceUID = observation.SourceUID as DeviceUID;
                        if (sourceDeviceUID == null)
                          continue;  // The SourceUID isnt a DeviceUID (it might be a SensorUID), so this item cannot be routed

                        SuperDelegate superDel = null;

                        using (m_DeviceObservationsSubscriptionMapLock.EnterRead())
                        {
                            if (m_DeviceObservationsSubscriptionMap.ContainsKey(sourceDeviceUID))
                                superDel = m_DeviceObservationsSubscriptionMap[sourceDeviceUID];
                        }

                        // Have a subset of requests for activities
                        if (superDel != null)
                            superDel.Fire(sender, ea);
                    }

                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion
        #region DeviceInstanceReady

        /// <summary>
        /// First subscriber creates the SuperDelegate and registers
        /// GeneralDeviceInstanceReadyEventHandler with the manager using that first caller's rate;
        /// later callers only add themselves with their own rate.
        /// </summary>
        public virtual void SubscribeTo_DeviceInstanceReady(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_DeviceInstanceReadyDelegate == null)
                {
                    m_DeviceManager.SubscribeTo_DeviceInstanceReady(GeneralDeviceInstanceReadyEventHandler, rate);
                    m_DeviceInstanceReadyDelegate = new SuperDelegate("m_DeviceInstanceReadyDelegate");
                }

                m_DeviceInstanceReadyDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// When the last subscriber leaves, the manager registration is dropped and the field reset
        /// to null, so the next subscribe registers again; calling this with no prior subscription
        /// does nothing.
        /// </summary>
        public virtual void UnSubscribeTo_DeviceInstanceReady(BaseSuperDelegate del)
        {
            try
            {
                if (m_DeviceInstanceReadyDelegate != null)
                {
                    m_DeviceInstanceReadyDelegate.UnSubscribeTo(del);

                    if (m_DeviceInstanceReadyDelegate.SubscriberCount == 0)
                    {
                        m_DeviceManager.UnSubscribeTo_DeviceInstanceReady(GeneralDeviceInstanceReadyEventHandler);
                        m_DeviceInstanceReadyDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// No SubscriptionControl switch is checked here, so ready events are forwarded even while
        /// other forwarding is switched off.
        /// </summary>
        public virtual void GeneralDeviceInstanceReadyEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // The field is null once every subscriber has left, and the event is then
                    // dropped.
                    if (m_DeviceInstanceReadyDelegate != null)
                        m_DeviceInstanceReadyDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        #endregion
        #region DeviceInstanceAdded

        /// <summary>
        /// Same lazy pattern as DeviceInstanceReady: one manager registration, made with the first
        /// caller's rate and shared by all subscribers.
        /// </summary>
        public virtual void SubscribeTo_DeviceInstanceAdded(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_DeviceInstanceAddedDelegate == null)
                {
                    m_DeviceManager.SubscribeTo_DeviceInstanceAdded(GeneralDeviceInstanceAddedEventHandler, rate);
                    m_DeviceInstanceAddedDelegate = new SuperDelegate("m_DeviceInstanceAddedDelegate");
                }

                m_DeviceInstanceAddedDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Drops the manager registration only when del was the last subscriber.
        /// </summary>
        public virtual void UnSubscribeTo_DeviceInstanceAdded(BaseSuperDelegate del)
        {
            try
            {
                if (m_DeviceInstanceAddedDelegate != null)
                {
                    m_DeviceInstanceAddedDelegate.UnSubscribeTo(del);

                    if (m_DeviceInstanceAddedDelegate.SubscriberCount == 0)
                    {
                        m_DeviceManager.UnSubscribeTo_DeviceInstanceAdded(GeneralDeviceInstanceAddedEventHandler);
                        m_DeviceInstanceAddedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }

        /// <summary>
        /// Gated by its own switch; each allowed item is forwarded unchanged to all instance-added
        /// subscribers.
        /// </summary>
        public virtual void GeneralDeviceInstanceAddedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                // if we are not allowed to process this data then discard and move on
                if (m_SubscriptionControl != null && m_SubscriptionControl.NotAllowed("Allow_GeneralDeviceInstanceAddedEventHandler"))
                    return;  // There is no point in queuing any more as they will all get discarded.

                try
                {
                    if (m_DeviceInstanceAddedDelegate != null)
                        m_DeviceInstanceAddedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        #endregion
        #region DeviceInstanceRemoved

        /// <summary>
        /// Same lazy single manager registration as the other manager-wide events, using the first
        /// caller's rate.
        /// </summary>
        public virtual void SubscribeTo_DeviceInstanceRemoved(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_DeviceInstanceRemovedDelegate == null)
                {
                    m_DeviceManager.SubscribeTo_DeviceInstanceRemoved(GeneralDeviceInstanceRemovedEventHandler, rate);
                    m_DeviceInstanceRemovedDelegate = new SuperDelegate("m_DeviceInstanceRemovedDelegate");
                }

                m_DeviceInstanceRemovedDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }

        /// <summary>
        /// Unregisters from the manager and resets the field once no subscriber remains.
        /// </summary>
        public virtual void UnSubscribeTo_DeviceInstanceRemoved(BaseSuperDelegate del)
        {
            try
            {
                if (m_DeviceInstanceRemovedDelegate != null)
                {
                    m_DeviceInstanceRemovedDelegate.UnSubscribeTo(del);

                    if (m_DeviceInstanceRemovedDelegate.SubscriberCount == 0)
                    {
                        m_DeviceManager.UnSubscribeTo_DeviceInstanceRemoved(GeneralDeviceInstanceRemovedEventHandler);
                        m_DeviceInstanceRemovedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Forwards removal notices, then drops the removed device's entries from the
        /// property-changed and instance-ready maps; entries for that UID in the communications and
        /// observations maps are left as they are.
        /// </summary>
        public virtual void GeneralDeviceInstanceRemovedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                // if we are not allowed to process this data then discard and move on
                if (m_SubscriptionControl != null && m_SubscriptionControl.NotAllowed("Allow_GeneralDeviceInstanceRemovedEventHandler"))
                    return;  // There is no point in queuing any more as they will all get discarded.

                try
                {
                    DeviceInstanceRemovedEventArgs diea = ea as DeviceInstanceRemovedEventArgs;

                    if (diea != null)
                    {
                        DeviceUID uid = diea.UID;

                        // A null UID ends processing of the whole batch, not just of this item.
                        if (uid == null)
                            return;

                        // The two map clean-ups run only after Fire returns, and each takes its
                        // own write lock in turn, never both at once.
                        if (m_DeviceInstanceRemovedDelegate != null)
                            m_DeviceInstanceRemovedDelegate.Fire(sender, ea);

                        // Once the entry is gone, later events carrying this UID find no
                        // SuperDelegate and are dropped, and the next per-device subscribe for
                        // this UID counts as a first subscription.
                        using (m_DevicePropertyChangedSubscriptionMapLock.EnterWrite())
                        {
                            if (m_DevicePropertyChangedSubscriptionMap.ContainsKey(uid))
                                m_DevicePropertyChangedSubscriptionMap.Remove(uid);
                        }

                        using (m_DeviceInstanceReadySubscriptionMapLock.EnterWrite())
                        {
                            if (m_DeviceInstanceReadySubscriptionMap.ContainsKey(uid))
                                m_DeviceInstanceReadySubscriptionMap.Remove(uid);
                        }
                    }

                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        #endregion
        #region DevicePropertyChanged

        /// <summary>
        /// Property changes for all devices from the manager; the overload taking a device filters
        /// to a single UID instead.
        /// </summary>
        public virtual void SubscribeTo_DevicePropertyChanged(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_DevicePropertyChangedDelegate == null)
                {
                    m_DeviceManager.SubscribeTo_DevicePropertyChanged(GeneralDevicePropertyChangedEventHandler, rate);
                    m_DevicePropertyChangedDelegate = new SuperDelegate("m_DevicePropertyChangedDelegate");
                }

                m_DevicePropertyChangedDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Removes del and unregisters from the manager when it was the last subscriber.
        /// </summary>
        public virtual void UnSubscribeTo_DevicePropertyChanged(BaseSuperDelegate del)
        {
            try
            {
                if (m_DevicePropertyChangedDelegate != null)
                {
                    m_DevicePropertyChangedDelegate.UnSubscribeTo(del);

                    if (m_DevicePropertyChangedDelegate.SubscriberCount == 0)
                    {
                        m_DeviceManager.UnSubscribeTo_DevicePropertyChanged(GeneralDevicePropertyChangedEventHandler);
                        m_DevicePropertyChangedDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Forwards every item unfiltered to all manager-wide property-change subscribers while the
        /// switch allows it.
        /// </summary>
        public virtual void GeneralDevicePropertyChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                // if we are not allowed to process this data then discard and move on
                if (m_SubscriptionControl != null && m_SubscriptionControl.NotAllowed("Allow_GeneralDevicePropertyChangedEventHandler"))
                    return;  // There is no point in queuing any more as they will all get discarded.

                try
                {
                    if (m_DevicePropertyChangedDelegate != null)
                        m_DevicePropertyChangedDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        /// <summary>
        /// Per-device property changes. bFireOnSubscribe reaches the device only on the first
        /// subscription for this UID, so a later subscriber asking for it gets no immediate firing
        /// from the device.
        /// </summary>
        public virtual void SubscribeTo_DevicePropertyChanged(IDevice device, BaseSuperDelegate del, long rate, bool bFireOnSubscribe)
        {
            try
            {
                if (device != null)
                {
                    DeviceUID uid = device.UID;

                    if (SubscribeLocallyTo_DeviceEventXXX(uid, m_DevicePropertyChangedSubscriptionMap, m_DevicePropertyChangedSubscriptionMapLock, del, rate))
                        device.SubscribeTo_DevicePropertyChanged(SpecificDevicePropertyChangedEventHandler, 0, bFireOnSubscribe);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }

        /// <summary>
        /// Unsubscribes the device-level handler only when no subscriber for this UID remains.
        /// </summary>
        public virtual void UnSubscribeTo_DevicePropertyChanged(IDevice device, BaseSuperDelegate del)
        {
            try
            {
                if (device != null)
                {
                    DeviceUID uid = device.UID;

                    if (UnSubscribeLocallyTo_DeviceEventXXX(uid, m_DevicePropertyChangedSubscriptionMap, m_DevicePropertyChangedSubscriptionMapLock, del))
                        device.UnSubscribeTo_DevicePropertyChanged(SpecificDevicePropertyChangedEventHandler);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Routes by UpdatedDeviceUID from the event args; a null UID makes ContainsKey throw,
        /// which is caught and logged for that item alone.
        /// </summary>
        public virtual void SpecificDevicePropertyChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                // if we are not allowed to process this data then discard and move on
                if (m_SubscriptionControl != null && m_SubscriptionControl.NotAllowed("Allow_SpecificDevicePropertyChangedEventHandler"))
                    return;  // There is no point in queuing any more as they will all get discarded.

                try
                {
                    DevicePropertyUpdateEventArgs uea = ea as DevicePropertyUpdateEventArgs;

                    if (uea != null)
                    {
                        DeviceUID sourceDeviceUID = uea.UpdatedDeviceUID;
                        SuperDelegate superDel = null;

                        using (m_DevicePropertyChangedSubscriptionMapLock.EnterRead())
                        {
                            if (m_DevicePropertyChangedSubscriptionMap.ContainsKey(sourceDeviceUID))
                                superDel = m_DevicePropertyChangedSubscriptionMap[sourceDeviceUID];
                        }

                        // Have a subset of requests for activities
                        if (superDel != null)
                            superDel.Fire(sender, ea);
                    }

                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion
        #region DeviceInstanceReady

        /// <summary>
        /// Per-device readiness, same scheme as per-device property changes, including
        /// bFireOnSubscribe reaching the device only on the first subscription.
        /// </summary>
        public virtual void SubscribeTo_DeviceInstanceReady(IDevice device, BaseSuperDelegate del, long rate, bool bFireOnSubscribe)
        {
            try
            {
                if (device != null)
                {
                    DeviceUID uid = device.UID;

                    if (SubscribeLocallyTo_DeviceEventXXX(uid, m_DeviceInstanceReadySubscriptionMap, m_DeviceInstanceReadySubscriptionMapLock, del, rate))
                        device.SubscribeTo_DeviceInstanceReady(SpecificDeviceInstanceReadyEventHandler, 0, bFireOnSubscribe);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

        }

        /// <summary>
        /// Unsubscribes the device-level handler only when no subscriber for this UID remains.
        /// </summary>
        public virtual void UnSubscribeTo_DeviceInstanceReady(IDevice device, BaseSuperDelegate del)
        {
            try
            {
                if (device != null)
                {
                    DeviceUID uid = device.UID;

                    if (UnSubscribeLocallyTo_DeviceEventXXX(uid, m_DeviceInstanceReadySubscriptionMap, m_DeviceInstanceReadySubscriptionMapLock, del))
                        device.UnSubscribeTo_DeviceInstanceReady(SpecificDeviceInstanceReadyEventHandler);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Routes by InstanceUID and is gated by its own switch, unlike the manager-wide ready
        /// handler, which has none.
        /// </summary>
        public virtual void SpecificDeviceInstanceReadyEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                // if we are not allowed to process this data then discard and move on
                if (m_SubscriptionControl != null && m_SubscriptionControl.NotAllowed("Allow_SpecificDeviceInstanceReadyEventHandler"))
                    return;  // There is no point in queuing any more as they will all get discarded.

                try
                {
                    DeviceInstanceReadyEventArgs direa = ea as DeviceInstanceReadyEventArgs;

                    if (direa != null)
                    {
                        DeviceUID sourceDeviceUID = direa.InstanceUID;
                        SuperDelegate superDel = null;

                        using (m_DeviceInstanceReadySubscriptionMapLock.EnterRead())
                        {
                            if (m_DeviceInstanceReadySubscriptionMap.ContainsKey(sourceDeviceUID))
                                superDel = m_DeviceInstanceReadySubscriptionMap[sourceDeviceUID];
                        }

                        // Have a subset of requests for activities
                        if (superDel != null)
                            superDel.Fire(sender, ea);
                    }

                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
        #endregion

        #region private subscription helpers

        /// <summary>
        /// Adds del to the SuperDelegate for dUID, creating it if absent, and returns true only
        /// when this call created the entry, telling the caller to register with the device. All of
        /// this runs under one write lock, so two concurrent first subscribers cannot both see
        /// true. A null dUID makes ContainsKey throw, which is logged and yields false, so the
        /// caller skips the device registration.
        /// </summary>
        protected bool SubscribeLocallyTo_DeviceEventXXX(DeviceUID dUID, Dictionary<DeviceUID, SuperDelegate> subscriptionMap, LevelledReaderWriterLockSlim subscriptionMapLock, BaseSuperDelegate del, long rate)
        {
            bool bFirstSubscription = false;

            try
            {
                using (subscriptionMapLock.EnterWrite())
                {
                    if (subscriptionMap.ContainsKey(dUID) == false)
                    {
                        bFirstSubscription = true;
                        SuperDelegate delegateToAdd = new SuperDelegate(dUID.ToString() + "DeviceDelegate");
                        subscriptionMap.Add(dUID, delegateToAdd);
                    }

                    // Runs for first and later subscribers alike, always with the caller's own
                    // rate.
                    subscriptionMap[dUID].SubscribeTo(del, rate);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bFirstSubscription;
        }

        /// <summary>
        /// Removes del from dUID's SuperDelegate and returns true only when that leaves zero
        /// subscribers, in which case the entry is removed too, so a later subscribe counts as
        /// first again. An unknown UID returns false. Example: with two subscribers, the first call
        /// returns false and the second returns true.
        /// </summary>
        protected bool UnSubscribeLocallyTo_DeviceEventXXX(DeviceUID dUID, Dictionary<DeviceUID, SuperDelegate> subscriptionMap, LevelledReaderWriterLockSlim subscriptionMapLock, BaseSuperDelegate del)
        {
            bool bLastSubscription = false;

            try
            {
                using (subscriptionMapLock.EnterWrite())
                {
                    if (subscriptionMap.ContainsKey(dUID))
                    {

                        subscriptionMap[dUID].UnSubscribeTo(del);

                        if (subscriptionMap[dUID].SubscriberCount == 0)
                        {
                            bLastSubscription = true;
                            subscriptionMap.Remove(dUID);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bLastSubscription;
        }
        #endregion

        #region Initialisation Complete

        /// <summary>
        /// Initialisation-complete notice from the manager, with the same lazy single registration
        /// as the other manager-wide events.
        /// </summary>
        public virtual void SubscribeTo_InitialisationComplete(BaseSuperDelegate del, long rate)
        {
            try
            {
                if (m_InitialisationCompleteDelegate == null)
                {
                    m_DeviceManager.SubscribeTo_InitialisationComplete(GeneralInitialisationCompleteEventHandler, rate);
                    m_InitialisationCompleteDelegate = new SuperDelegate("m_InitialisationCompleteDelegate");
                }

                m_InitialisationCompleteDelegate.SubscribeTo(del, rate);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public virtual void UnSubscribeTo_InitialisationComplete(BaseSuperDelegate del)
        {
            try
            {
                if (m_InitialisationCompleteDelegate != null)
                {
                    m_InitialisationCompleteDelegate.UnSubscribeTo(del);

                    if (m_InitialisationCompleteDelegate.SubscriberCount == 0)
                    {
                        m_DeviceManager.UnSubscribeTo_InitialisationComplete(GeneralInitialisationCompleteEventHandler);
                        m_InitialisationCompleteDelegate = null;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Like the manager-wide ready handler, this is not gated by SubscriptionControl.
        /// </summary>
        public virtual void GeneralInitialisationCompleteEventHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if (m_InitialisationCompleteDelegate != null)
                        m_InitialisationCompleteDelegate.Fire(sender, ea);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }

        #endregion

        #endregion

        #region Public interface
        /// <summary>
        /// Set this before any manager-wide subscribe call; the setter only replaces the field, so
        /// existing registrations stay with the previous manager.
        /// </summary>
        public IDeviceProvider DeviceManager
        {
            get { return m_DeviceManager; }
            set { m_DeviceManager = value; }
        }

        /// <summary>
        /// Handlers read the field for each item, so setting or swapping it takes effect from the
        /// next item processed.
        /// </summary>
        public SubscriptionControlDictionary SubscriptionControl
        {
            get { return m_SubscriptionControl; }
            set { m_SubscriptionControl = value; }
        }
        #endregion
    }
}
