/*
 * Buffers incoming tracker observations until the filter collects them, and ties them to one
 * time-converter snapshot. StoreTrackerObservation files lat-long positions, headings and depths
 * under the top-level reference frame of their source device, puts everything else in one shared
 * list, then trims old entries. GetObservations drains either the chosen vehicles' lists or all
 * lists into a FilterUpdateInfo. The converter is taken on the first store and released only when
 * the store is empty, so each batch carries the converter its entries were timed with.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.Observations;
using Ixmebex.Helpers.Components;
using Ixmebex.TrackerObservations;

namespace Ixmebex.Filters
{
    public class ObservationStore
    {
        public ObservationStore(IReferenceFrameManager referenceFrameManager, ITimeProvider timeProvider)
        {
            m_iRefFrameManager = referenceFrameManager;
            m_timeProvider = timeProvider;
        }

        public void StoreTrackerObservation(ITrackerObservation iTrackerObs)
        {
            // Any exception inside is logged and not rethrown to the caller.
            try
            {
                using (m_storeLock.EnterWrite(33000))
                {
                    IDataItem dataObs = iTrackerObs.Observation;
                    TrackerObservation trackerObs = iTrackerObs as TrackerObservation;

                    List<ITrackerObservation> delg = m_unique_obs;

                    // A grid position goes to a vehicle list only when it arrives as a
                    // TrackerObservation with LatLong set; any other position goes to the shared
                    // list.
                    bool bLatLongPosition = dataObs is IGridPositionObs && null != trackerObs && trackerObs.LatLong != null;

                    if (bLatLongPosition || dataObs is IHeadingObs || dataObs is IDepthObs)
                    {
                        ReferenceFrameUID top = m_iRefFrameManager.GetTopLevelParent(dataObs.SourceUID as DeviceUID);
                        // When the source device has no top-level parent, delg stays on the shared
                        // list.
                        if (null != top)
                        {
                            if (!m_objObs.TryGetValue(top, out delg))
                            {
                                delg = new List<ITrackerObservation>();
                                m_objObs[top] = delg;
                            }
                        }
                    }

                    delg.Add(iTrackerObs);


                    ITimeConverter timeConverter = TimeConverterForStoragePhase;

                    PCInstrumentTime pcInstrumentTime = timeConverter.ConvertToPCInstrumentTime(iTrackerObs.Observation.TimeStamp);

                    // Pruning starts only once the list spans more than 10 minutes, and then it
                    // drops each leading entry that is over 5 minutes older than the new one. For
                    // example, with the oldest entry at 0 and the new one at 11 minutes, entries
                    // before the 6-minute mark go. The loop stops at the new entry at the latest,
                    // since its own difference is zero.
                    if (pcInstrumentTime.IsValid && (pcInstrumentTime - timeConverter.ConvertToPCInstrumentTime(delg[0].Observation.TimeStamp) > new TimeSpan(0, 10, 0)))
                    {
                        int removeTo = 0;
                        while (pcInstrumentTime - timeConverter.ConvertToPCInstrumentTime(delg[removeTo].Observation.TimeStamp) > new TimeSpan(0, 5, 0))
                        {
                            removeTo++;
                        }
                        delg.RemoveRange(0, removeTo);
                    }
                    // Caps every list at 1200 entries, dropping the oldest first, whether or not
                    // time pruning ran.
                    while (delg.Count > 1200)
                    {
                        delg.RemoveAt(0);
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        public FilterUpdateInfo GetObservations(List<ReferenceFrameUID> vehicleReferenceFrameUIDs)
        {
            FilterUpdateInfo upd = null;
            List<ITrackerObservation> toUpdate = new List<ITrackerObservation>();
            using (m_storeLock.EnterWrite(33000))
            {
                // if us asked for specific tracker only
                if (null != vehicleReferenceFrameUIDs && vehicleReferenceFrameUIDs.Count > 0) {
                    // use all of provided tracker's observations 
                    foreach(ReferenceFrameUID uid in vehicleReferenceFrameUIDs)
                    {
                        // When specific vehicles are requested, only their lists are taken and
                        // removed, and the shared list waits for a call that names no vehicles.
                        if (m_objObs.TryGetValue(uid, out List<ITrackerObservation> obsList))
                        {
                            toUpdate.AddRange(obsList);
                            m_objObs.Remove(uid);
                        }
                    }
                }
                else
                {
                    // add all observations
                    foreach (KeyValuePair<ReferenceFrameUID, List< ITrackerObservation >> kvp in m_objObs)
                    { 
                        toUpdate.AddRange(kvp.Value);
                    }
                    // When no vehicles are given, every per-vehicle list and the shared list are
                    // returned and the store is emptied.
                    toUpdate.AddRange(m_unique_obs);

                    //clear store
                    m_objObs.Clear();
                    m_unique_obs.Clear();
                }

                if (toUpdate.Count > 0){
                    // we got some
                    upd = new FilterUpdateInfo();
                    // Holds the caller's list as passed, so it is null or empty after a full
                    // drain.
                    upd.FilterUpdateIds = vehicleReferenceFrameUIDs;
                    upd.Observations = toUpdate;
                    upd.TimeConverter = m_timeConverter;
                    // Stored entries keep the snapshot they were timed with, so the converter is
                    // dropped only when nothing is left; the next store then takes a fresh
                    // snapshot.
                    if (m_unique_obs.Count == 0 && m_objObs.Count == 0)
                    {
                        m_timeConverter = null;
                    }
                }
            }
            // Null when no observations were collected.
            return upd;
        }

        public ITimeConverter TimeConverterForStoragePhase
        {
            get
            {
                ITimeConverter timeConverter = null;
                using (m_storeLock.EnterWrite(33000))
                {
                    // Takes one snapshot lazily and reuses it until GetObservations clears the
                    // field.
                    if (m_timeConverter == null)
                    {
                        m_timeConverter = m_timeProvider.GetTimeConverterSnapshot();
                    }
                    timeConverter = m_timeConverter;
                }
                return timeConverter;
            }
         }

        readonly IReferenceFrameManager m_iRefFrameManager;
        readonly ITimeProvider m_timeProvider;
        ITimeConverter m_timeConverter;
        readonly Dictionary<ReferenceFrameUID, List<ITrackerObservation>> m_objObs = new Dictionary<ReferenceFrameUID,List<ITrackerObservation>>();
        readonly List<ITrackerObservation> m_unique_obs = new List<ITrackerObservation>();
        private readonly LevelledReaderWriterLockSlim m_storeLock = new LevelledReaderWriterLockSlim(0d, Strings.LevelName);
    }
}
