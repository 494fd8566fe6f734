/*
 * Queues device property sets from any thread and applies them on one thread-pool loop that wakes
 * about every 20 ms. Producers append to a shared list under a write lock. The loop copies that
 * list under a read lock, pushes each entry into the matching device from the static device
 * provider, applies each device, publishes one batch of change events, then removes the copied
 * entries. One static instance is handed out by GetInstance or CreateSingletonInstance, but every
 * constructor call also starts its own processing loop and replaces the shared provider.
 */
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixmebex.DeviceInterfaces
{
    /// <summary>
    /// Compat Singleton Class Manager which takes Properties in a list and performs the update at 50Hz
    /// Publish once per batch Applied
    /// </summary>
    public class DevicePropertyController : IDevicePropertyController
    {
        /// <summary>
        /// Nothing in this class sets it. The loop processes a batch only when its 20 ms wait times
        /// out, and each Reset keeps the event unsignalled so the wait runs to that timeout.
        /// </summary>
        readonly AutoResetEvent m_cycleNow = new AutoResetEvent(false);
        /// <summary>
        /// Pending property sets shared by producers and the loop. Entries stay until the loop has
        /// handled a copy that contains them, so entries added mid-cycle wait for the next pass.
        /// </summary>
        readonly List<DeviceProperties> m_updatedList = new List<DeviceProperties>();
        readonly LevelledReaderWriterLockSlim m_propertyUpdateLock = new LevelledReaderWriterLockSlim(4.5, "m_propertyUpdateLock");

        private static DevicePropertyController _singletonInstance;
        private static readonly object _singletonLock = new object();
        /// <summary>
        /// Static, so each constructor call replaces the provider used by every instance, and
        /// GetInstance builds with whatever provider was stored last.
        /// </summary>
        private static DeviceManagerCore p_deviceProvider;
        /// <summary>
        /// Public constructor needed to pass in the Device Provider
        /// </summary>
        /// <param name="deviceProvider"></param>
        public DevicePropertyController(DeviceManagerCore deviceProvider)
        {
            p_deviceProvider = deviceProvider;
            // Passes the pending list as the work item state, and the loop reads it back as the
            // list it removes handled entries from. The loop never returns normally, so it holds a
            // pool thread for the life of the process.
            ThreadPool.QueueUserWorkItem(this.PropertyProcessingThread, m_updatedList);
        }
        /// <summary>
        /// Get the singleton instance, creating it if it hasnt currently been created
        /// </summary>
        /// <returns></returns>
        public static IDevicePropertyController GetInstance()
        {
            lock (_singletonLock)
            {
                if(_singletonInstance == null)
                {
                    // Uses the provider stored by an earlier constructor call; a new instance is built
                    // only when none exists yet.
                    _singletonInstance = new DevicePropertyController(p_deviceProvider);
                }
                return _singletonInstance;
            }
        }
        /// <summary>
        /// Create the singleton instance, only to be used by OCIview apps with device list available to sync up with
        /// </summary>
        /// <param name="dmc"></param>
        /// <returns></returns>
        public static IDevicePropertyController CreateSingletonInstance(DeviceManagerCore dmc)
        {
            // Once an instance exists, dmc is ignored and the existing instance is returned.
            lock (_singletonLock)
            {
                if (_singletonInstance == null)
                {
                    _singletonInstance = new DevicePropertyController(dmc);
                }
                return _singletonInstance;
            }
        }

        /// <summary>
        /// Updates the Property Queue with a set of Properties, Performs lock once on batch update
        /// Can be Applied from any thread, delay is in vicinity of 20ms.
        /// </summary>
        public void UpdateDeviceProperties<T>(List<T> properties) where T : DeviceProperties
        {
            // Clears the wake event so the loop's next wait runs to its timeout and then processes
            // the queue.
            m_cycleNow.Reset();
            // An empty list returns without taking the lock.
            if (properties.Count > 0)
            {
                // 33000 is the timeout handed to the lock's EnterWrite.
                using (m_propertyUpdateLock.EnterWrite(33000))
                {
                    m_updatedList.AddRange(properties);
                }
            }
        }
        /// <summary>
        /// Updates the Property Queue with a set of Properties, Performs lock once on batch update
        /// Can be Applied from any thread, delay is in vicinity of 20ms.
        /// </summary>
        public void UpdateDeviceProperties<T>(T properties) where T : DeviceProperties
        {
            // A null set is dropped before the event or the lock is touched.
            if (properties == null)
            {
                return;
            }
            m_cycleNow.Reset();
            using (m_propertyUpdateLock.EnterWrite(33000))
            {
                m_updatedList.Add(properties);
            }
        }

        /// <summary>
        /// Main Thread Loop below, currently runing as async using AutoResetevent to support new
        /// Properties coming in and be processed.
        /// </summary>
        private void PropertyProcessingThread(object state)
        {
            // If the state is not a List<DeviceProperties>, the loop exits at once and nothing
            // queued is ever applied.
            var propertiesToProcess = state as List<DeviceProperties>;
            if (propertiesToProcess == null)
            {
                return;
            }
            while (true)
            {
                try
                {
                    // WaitOne returns false when 20 ms pass with the event unsignalled, and that
                    // is when a batch is processed; a true result skips this pass.
                    if (!m_cycleNow.WaitOne(20))
                    {
                        var updatedDevices = new List<IDevice>();
                        var uidsToNotify = new List<DeviceUID>();
                        var propertiestosend = new List<DeviceProperties>();
                        // Copies under a read lock so devices are updated without holding the
                        // lock, and producers can keep queuing meanwhile.
                        using (m_propertyUpdateLock.EnterRead())
                        {
                            propertiestosend.AddRange(m_updatedList);
                        }

                        // A device named by several entries gets each SetProperties call in queue
                        // order and is listed once per entry.
                        foreach (var properties in propertiestosend)
                        {
                            if (properties == null)
                                continue;
                            var reset = m_cycleNow.Reset();
                            var uid = properties.DeviceUID;
                            if (uid != null)
                            {
                                var loupeDevice = p_deviceProvider.GetDevice(uid);
                                if (loupeDevice != null)
                                {
                                    loupeDevice.SetProperties(properties);
                                    updatedDevices.Add(loupeDevice);
                                }
                            }
                        }
                        // An Apply failure is logged and that device is left out of the
                        // notifications, while the other devices still apply.
                        foreach (var deviceToUpdate in updatedDevices)
                        {
                            try
                            {
                                deviceToUpdate.Apply();
                                uidsToNotify.Add(deviceToUpdate.UID);
                            }
                            catch (Exception exception)
                            {
                                WindowsEvent.Log(exception);
                            }
                        }

                        var publishList = new List<EventArgs>();
                        foreach (var uid in uidsToNotify)
                        {
                            var newDevice = p_deviceProvider.GetDevice(uid);
                            publishList.Add(new DevicePropertyUpdateEventArgs(uid, newDevice.GetPropertiesCopy()));
                            // Flags are cleared only after the copy is taken, so the published
                            // copy still carries what changed in this batch.
                            newDevice.ClearCurrentModifiedPropertyFlags();
                        }
                        // At most one publish per batch, and none when no device applied.
                        if (publishList.Count > 0)
                        {
                            p_deviceProvider.PublishChangedProperties(publishList);
                        }
                        
                        //Remove once queued up
                        using (m_propertyUpdateLock.EnterWrite(33000))
                        {
                            // Removes one matching entry per copied item from the shared list,
                            // since propertiesToProcess is that same list, and keeps items queued
                            // after the copy. If an earlier step throws, this removal is skipped
                            // and the same entries are retried on the next pass.
                            foreach(var item in propertiestosend)
                            {
                                var removed = propertiesToProcess.Remove(item);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Logged, and the loop keeps running, so one bad pass does not stop
                    // processing.
                    WindowsEvent.Log(exception);
                }
            }
        }

    }
}
