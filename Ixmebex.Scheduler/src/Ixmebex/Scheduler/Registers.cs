/*
 * Holds per-device scheduling state in thread-safe dictionaries keyed by device UID: next
 * interrogation time, last use tick, no-reply counts, last travel time and the offline alarm UID.
 * It also keeps a per-vehicle alarm map and the single last interrogation time. One instance is
 * shared by the RangingScheduler, its ProgramSelector and all AcousticCycles, so writes from any
 * of them are seen by the others. Getters return a default when a device has no entry, and alarm
 * lookups remove the entry they return.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// Simulated registers used by the scheduler to arbitrate over which transponders are to be called at which times.
    /// </summary>
    public class Registers
    {
        
        #region Class wide resources

        /// <summary>
        /// Next time each device is due for interrogation; absent devices read as MinValue.
        /// </summary>
        private ConcurrentDictionary<DeviceUID, PCInstrumentTime> m_oNextUpdate = new ConcurrentDictionary<DeviceUID, PCInstrumentTime>();
        private ConcurrentDictionary<DeviceUID, PCInstrumentTime> m_oLastUsed = new ConcurrentDictionary<DeviceUID, PCInstrumentTime>();
        /// <summary>
        /// Per-device no-reply count; the next field holds the total since the last reply, and both
        /// read as 0 when absent.
        /// </summary>
        private ConcurrentDictionary<DeviceUID, int> m_oNoReplyCount = new ConcurrentDictionary<DeviceUID, int>();
        private ConcurrentDictionary<DeviceUID, int> m_oTotalNoReplyCount = new ConcurrentDictionary<DeviceUID, int>();
        /// <summary>
        /// Last measured travel time; TimeSpan.MinValue, whether stored or absent, means no time is
        /// known.
        /// </summary>
        private ConcurrentDictionary<DeviceUID, TimeSpan> m_oTravelTime = new ConcurrentDictionary<DeviceUID, TimeSpan>();
        /// <summary>
        /// Offline alarm UID per transponder; GetTransponderOfflineAlarm takes the entry out as it
        /// returns it.
        /// </summary>
        private ConcurrentDictionary<DeviceUID, DataObjectUID> _transponderOfflineAlarms = new ConcurrentDictionary<DeviceUID, DataObjectUID>();
        private ConcurrentDictionary<ReferenceFrameUID, DataObjectUID> _vehicleOfflineAlarms = new ConcurrentDictionary<ReferenceFrameUID, DataObjectUID>();
        /// <summary>
        /// Start time of the most recent ranging cycle across all cycles, not per device; MinValue
        /// until the first start.
        /// </summary>
        private PCInstrumentTime m_oLastInterrogationTime = PCInstrumentTime.MinValue;
        private PCInstrumentTime m_vlctnNextUpdate = PCInstrumentTime.MinValue;

        public Registers()
        {
        }

        /// <summary>
        /// Drops every per-device record for the UID; absent keys are ignored because TryRemove
        /// then just returns false. Vehicle alarms are kept and need RemoveVehicle.
        /// </summary>
        public void RemoveDevice(DeviceUID duid)
        {
            bool ret;
            ret = m_oNextUpdate.TryRemove(duid, out _);
            ret = m_oLastUsed.TryRemove(duid, out _);
            ret = m_oNoReplyCount.TryRemove(duid, out _);
            ret = m_oTotalNoReplyCount.TryRemove(duid, out _);
            ret = m_oTravelTime.TryRemove(duid, out _);
            ret = _transponderOfflineAlarms.TryRemove(duid, out _);
        }

        public void RemoveVehicle(ReferenceFrameUID vuid)
        {
            bool ret = _vehicleOfflineAlarms.TryRemove(vuid, out _);
        }

        #endregion

        #region Read and Write Methods to manipulate the class data.

        #region Alarm Manipulation Routines

        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller's TryRemove changes the registers;
        /// RangingScheduler relies on this to prune alarms of departed transponders.
        /// </summary>
        public ConcurrentDictionary<DeviceUID, DataObjectUID> GetTransponderOfflineAlarms()
        {
            return _transponderOfflineAlarms;
        }

        public DataObjectUID GetTransponderOfflineAlarm(DeviceUID tpdrUID)
        {
            // Because the entry is removed rather than read, a second call for the same UID
            // returns null until AddTransponderOfflineAlarm stores a new alarm.
            _transponderOfflineAlarms.TryRemove(tpdrUID, out var oTpdrOfflineAlarmUID);

            return oTpdrOfflineAlarmUID;
        }

        public void AddTransponderOfflineAlarm(DeviceUID deviceUID, DataObjectUID tpdrOfflineAlarmUID)
        {
            try
            {
                // The indexer inserts or overwrites, so a newer alarm UID for the same transponder
                // replaces the older one without clearing it.
                _transponderOfflineAlarms[deviceUID] = tpdrOfflineAlarmUID;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 31007);
            }
        }

        /// <summary>
        /// Also the live dictionary; removals by the caller change the registers.
        /// </summary>
        public ConcurrentDictionary<ReferenceFrameUID, DataObjectUID> GetVehicleOfflineAlarms()
        {
            return _vehicleOfflineAlarms;
        }

        public DataObjectUID GetVehicleOfflineAlarm(ReferenceFrameUID vehicleUID)
        {
            // Takes the entry out like the transponder version, returning null when the vehicle
            // has none.
            bool mvR = _vehicleOfflineAlarms.TryRemove(vehicleUID, out var oVehicleOfflineAlarmUID);

            return oVehicleOfflineAlarmUID;
        }

        public void AddVehicleOfflineAlarm(ReferenceFrameUID deviceUID, DataObjectUID vehicleOfflineAlarmUID)
        {
            try
            {
                // Inserts or overwrites, as for transponder alarms.
                _vehicleOfflineAlarms[deviceUID] = vehicleOfflineAlarmUID;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 31040);
            }
        }

        #endregion Alarm Manipulation Routines

        /// <summary>
        /// Gets the next interrogate time for a mobile and returns the Value, when it is able to complete the lookup.
        /// </summary>
        /// <param name="searchUID">The search UID.</param>
        /// <returns></returns>
        public PCInstrumentTime GetNextInterrogateTime(DeviceUID searchUID)
        {
            // Lookup only; a device with no entry reads as MinValue and nothing is stored.
            if (!m_oNextUpdate.TryGetValue(searchUID, out var oElemVal))
            {
                oElemVal = PCInstrumentTime.MinValue;
            }

            return oElemVal;
        }

        /// <summary>
        /// Push the value of the next interrogate time into the mobile related memory resources, using the Key value as an index.
        /// </summary>
        /// <param name="deviceUID">The device UID.</param>
        /// <param name="nextUpdate">The next update.</param>
        public void SetNextInterrogateTime(DeviceUID deviceUID, PCInstrumentTime nextUpdate)
        {
            try
            {
                // Inserts or overwrites the device's next due time.
                m_oNextUpdate[deviceUID] = nextUpdate;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 31008);
            }
        }

        /// <summary>
        /// Gets or sets the next update time for vlct
        /// </summary>
        /// <value>The next interrogate time for vlct.</value>
	    public PCInstrumentTime NextVlctInterrogateTime
        {
            get { return m_vlctnNextUpdate; }
            set { m_vlctnNextUpdate = value; }
        }

        /// <summary>
        /// Sets the device interrogation use tick.
        /// </summary>
        /// <param name="deviceUID">The device UID.</param>
        /// <param name="lastUsed">The last used.</param>
        public void SetDeviceInterrogationUseTick(DeviceUID deviceUID, PCInstrumentTime lastUsed)
        {
            try
            {
                m_oLastUsed[deviceUID] = lastUsed;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 31009);
            }
        }

        /// <summary>
        /// Gets the device interrogation use tick.
        /// </summary>
        /// <param name="searchUID">The search UID.</param>
        /// <returns></returns>
        public PCInstrumentTime GetDeviceInterrogationUseTick(DeviceUID searchUID)
        {
            // A device never marked as used reads as MinValue.
            if (!m_oLastUsed.TryGetValue(searchUID, out var oElemVal))
            {
                oElemVal = PCInstrumentTime.MinValue;
            }

            return oElemVal;
        }


        /// <summary>
        /// Sets the device interrogation failure count (to use to avoid dropouts).
        /// </summary>
        /// <param name="deviceUID">The device UID.</param>
        /// <param name="nNoReplyCount">The n no reply count.</param>
        public void SetNoReplyCount(DeviceUID deviceUID, int nNoReplyCount)
        {
            try
            {
                m_oNoReplyCount[deviceUID] = nNoReplyCount;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 31010);
            }
        }

        /// <summary>
        /// Gets the device interrogation failure count.
        /// </summary>
        /// <param name="searchUID">The search UID.</param>
        /// <returns></returns>
        public int GetNoReplyCount(DeviceUID searchUID)
        {
            // Devices with no entry read as 0, so RemoveDevice effectively restarts the count.
            if (!m_oNoReplyCount.TryGetValue(searchUID, out var oElemVal))
            {
                oElemVal = 0;
            }

            return oElemVal;
        }

        /// <summary>
        /// Sets the device interrogation total no reply since a replay was had count (to use to avoid dropouts).
        /// </summary>
        /// <param name="deviceUID">The device UID.</param>
        /// <param name="nNoReplyCount">The n no reply count.</param>
        public void SetTotalNoReplyCount(DeviceUID deviceUID, int nNoReplyCount)
        {
            try
            {
                m_oTotalNoReplyCount[deviceUID] = nNoReplyCount;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 31011);
            }
        }

        /// <summary>
        /// Gets the device interrogation total no reply since a replay was had count.
        /// </summary>
        /// <param name="searchUID">The search UID.</param>
        /// <returns></returns>
        public int GetTotalNoReplyCount(DeviceUID searchUID)
        {
            if (!m_oTotalNoReplyCount.TryGetValue(searchUID, out var oElemVal))
            {
                oElemVal = 0;
            }

            return oElemVal;
        }


        public void ResetTotalNoReplyCount(List<DeviceUID> allTpdrs)
        {
            // Entries for transponders not in the list are removed, so an empty list removes all
            // totals; enumerating a ConcurrentDictionary while removing from it is allowed.
            foreach (KeyValuePair<DeviceUID, int> kV in m_oTotalNoReplyCount)
            {
                if (!allTpdrs.Contains(kV.Key))
                {
                    bool mvR = m_oTotalNoReplyCount.TryRemove(kV.Key, out var _);
                }
            }
        }

        /// <summary>
        /// Sets the time of last valid interrogation.
        /// </summary>
        /// <param name="CycleStartTime">The cycle start time.</param>
        public void SetLastInterrogationTime(PCInstrumentTime CycleStartTime)
        {
            // One shared value: the latest start from any cycle overwrites it, and
            // IsTooSoonToStart measures the gap from it.
            m_oLastInterrogationTime = CycleStartTime;
        }

        /// <summary>
        /// Gets the time of last interrogation time.
        /// </summary>
        /// <returns></returns>
        public PCInstrumentTime GetLastInterrogationTime()
        {
            return m_oLastInterrogationTime;
        }

        /// <summary>
        /// Sets the travel time of the last ping seen by the scheduler.
        /// </summary>
        /// <param name="tpdrUID">The UID of the device to set</param>
        /// <param name="travelTime">The measured time</param>
        public void SetTravelTime(DeviceUID tpdrUID, TimeSpan travelTime)
        {
            try
            {
                m_oTravelTime[tpdrUID] = travelTime;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 31012);
            }
        }

        /// <summary>
        /// Retrieves the travel time of the last measured ping for UID.
        /// </summary>
        /// <param name="searchUID">The search UID.</param>
        /// <returns>-ve if no time has been registered</returns>
        public TimeSpan GetTravelTime(DeviceUID searchUID)
        {
            if (!m_oTravelTime.TryGetValue(searchUID, out var oElemVal))
            {
                // A missing UID reads as TimeSpan.MinValue, the same value ResetTravelTimes
                // stores, so callers see a reset entry and an unset one alike.
                oElemVal = TimeSpan.MinValue;
            }

            return oElemVal;
        }

        /// <summary>
        /// Resets the travel times.
        /// </summary>
        /// <param name="allTpdrs">The all tpdrs.</param>
        public void ResetTravelTimes(List<DeviceUID> allTpdrs)
        {
            // Entries are kept but overwritten with TimeSpan.MinValue rather than removed; with
            // stored A and B and a list of [A], B becomes MinValue and A keeps its time. UIDs in
            // the list with no entry are not added.
            foreach (KeyValuePair<DeviceUID, TimeSpan> kV in m_oTravelTime)
            {
                DeviceUID tpdrUID = kV.Key;
                if (!allTpdrs.Contains(tpdrUID))
                {
                    m_oTravelTime[tpdrUID] = TimeSpan.MinValue;
                }
            }
        }
        #endregion Read and Write Methods to manipulate the class data.
    }
}
