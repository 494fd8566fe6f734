/*
 * Keeps a list of collectors for the two seabed reference beacons in step with the reference frame
 * settings, and drives them together with an operational measurement object once per scheduling
 * cycle. RunAcoustics is the entry point. When the base task reports a device change, it first
 * refreshes the operational object's calls and rebuilds the collector list. It then runs whatever
 * is due and asks to be called again ten seconds later. UpdateCollectorList reads the two beacon
 * UIDs and drops listening collectors for any other device; then, for each beacon, it either
 * creates a listening collector or drops the existing one, depending on that beacon's collection
 * method.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.Helpers;
using Ixmebex.UID;
using MyCollector = Ixmebex.Scheduler.TrackDataCollectionIntervalBopMranSensorTask;


namespace Ixmebex.Scheduler
{
    public class MeasurementScheduler : Task, IMeasurement
    {
        #region Private

        /// <summary>
        /// Created once in the constructor and never replaced, and handed out through
        /// GetIFMeasurementRPS. It has its own due check, independent of the collectors.
        /// </summary>
        OperationalMRAMS m_operationalMRAMS = null;
        /// <summary>
        /// Every entry this class adds is a MyCollector, at most one per beacon UID. When pruning,
        /// UpdateCollectorList removes only MyCollector entries and leaves other types in place.
        /// </summary>
        List<ISimpleCollector> mrams_collectors = new List<ISimpleCollector>();

        #endregion Private

        #region Constructor

        public MeasurementScheduler(ISystemInterface pISystem, AcousticTimeline pAcousticTimeline, NSHMonitor pNSHMonitor) : base(pISystem, pAcousticTimeline, pNSHMonitor)
        {
            m_operationalMRAMS = new OperationalMRAMS(pISystem, pAcousticTimeline);
        }
        #endregion Constructor

   
        public IMeasurementRPS GetIFMeasurementRPS()
        {
            return m_operationalMRAMS;
        }

        /// <summary>
        /// Forces each listening collector to take a measurement straight away.
        /// </summary>
        public void ForceMRAMSUpdate()
        {
            // cycle each collector and, if it is a listening collector, force a measurement

            foreach (var item in mrams_collectors)
            {
                // The type test limits forcing to listening collectors, and the due check used in
                // RunAcoustics is bypassed here.
                if (item is MyCollector)
                {
                    // This would need to be kept under review if new types are added to the inheritence chain.
                    item.RunAcoustics();
                }
            }
        }

        /// <summary>
        /// Brings the collector list in line with the BOP and LFJ reference frames,
        /// removing collectors that are no longer needed and adding those that are.
        /// </summary>
        public void UpdateCollectorList()
        {
            // Works on the reference frames from the reference frame manager; only the BOP to LFJ reference frames are of interest, if they are valid.

            DeviceUID BOP = GetBOP();
            // Both UIDs are null when the frame manager is missing or BOP to LFJ monitoring is
            // disabled. In that case the loop below removes every MyCollector and nothing is added
            // afterwards.
            DeviceUID LFJ = GetLFJ();

            //Validate current collectors
            for (int i = mrams_collectors.Count - 1; i >= 0; i--)
            {
                // Iterating backwards lets RemoveAt run inside the loop without skipping the
                // element that follows. Null entries are skipped, not removed.
                if (mrams_collectors[i] != null)
                {
                    if (mrams_collectors[i].UID != BOP)
                    {
                        if (mrams_collectors[i].UID != LFJ)
                        {
                            // The collector is no longer needed, so clear alarm and remove.
                            if (mrams_collectors[i] is MyCollector)
                            {
                                mrams_collectors[i].ClearAlarm();
                                // remove from list
                                mrams_collectors.RemoveAt(i);
                            }
                            // else leave the device alone, it is not part of this scheduler.

                        }
                    }
                }
            }

            // After these two blocks, each non-null beacon has exactly one MyCollector when it
            // listens and none when it is interrogated, because AddInterogateCollector removes any
            // collector with that UID.
            if(BOP !=null)
            {
                // A beacon with no device reference frame counts as LISTEN; see
                // GetMRAMSNodeCollectionMethod.
                if (GetMRAMSNodeCollectionMethod(BOP) == MonitoringCollectionMethod.Opportunistic)
                {
                    AddListenCollector(BOP);
                }
                else
                {
                    AddInterogateCollector(BOP);
                }

            }
            if (LFJ != null)
            {
                if (GetMRAMSNodeCollectionMethod(LFJ) == MonitoringCollectionMethod.Opportunistic)
                {
                    AddListenCollector(LFJ);
                }
                else
                {
                    AddInterogateCollector(LFJ);
                }

            }

        }

        /// <summary>
        /// Removes the first collector of any type whose UID matches NodeUID, so an interrogated
        /// beacon is not served from this list. It does nothing when no collector matches or
        /// NodeUID is null.
        /// </summary>
        void AddInterogateCollector(DeviceUID NodeUID)
        {
            ISimpleCollector foundCollector = null;
            if (NodeUID != null)
            {
                // Check this collector(s) is listed
                foreach (var item in mrams_collectors)
                {
                    if (item != null)
                    {
                        if (item.UID == NodeUID)
                        {
                            foundCollector = item;
                            break;
                        }
                    }

                }

                // if we found the collector, remove it
                if (foundCollector != null)
                {
                    // Removal happens after the loop, so the list is never changed while it is
                    // being enumerated. The returned flag is not used.
                    var success = mrams_collectors.Remove(foundCollector);
                }
            }
        }

        /// <summary>
        /// Adds a MyCollector for NodeUID only when no collector with that UID exists, so the
        /// repeated calls from each rebuild keep one entry per beacon. Example: if the BOP
        /// collector already exists, a second UpdateCollectorList call adds nothing for BOP.
        /// </summary>
        void AddListenCollector(DeviceUID NodeUID)
        {
            if (NodeUID != null)
            {
                bool found_collector = false;
                // Check this collector(s) is listed
                foreach (var item in mrams_collectors)
                {
                    if (item != null)
                    {
                        if (item.UID == NodeUID)
                        {
                            found_collector= true;
                            break;
                        }
                    }
                }
                // Didn't find the collector, so create one.
                if (found_collector == false)
                {
                    mrams_collectors.Add(new MyCollector(m_ISystem, NodeUID, m_AcousticTimeline));
                }
            }
        }

        /// <summary>
        /// The collector list is rebuilt only when GetHaveDevicesChanged reports true. A change to
        /// the beacon settings therefore takes effect only after NotifyDevicesChanged has been
        /// raised on this scheduler.
        /// </summary>
        public override PCInstrumentTime RunAcoustics()
        {
            if (GetHaveDevicesChanged())
            {
                // The operational calls and the collector list are both refreshed before anything
                // runs, so this cycle's measurements already use the new device set.
                m_operationalMRAMS.UpdateComsCalls();
                UpdateCollectorList();

            }
            if (m_operationalMRAMS.IsDueForMeasurement())
            {
                m_operationalMRAMS.RunAcoustics();
            }

            foreach (var item in mrams_collectors)
            {
                if (item.IsDueForMeasurement())
                {
                    item.RunAcoustics();
                }
            }

            // The next requested run is always a fixed ten seconds ahead, whatever the collectors'
            // own due times are.
            return PCInstrumentTime.Now + TimeSpan.FromSeconds(10);
        }

        public override void NotifyDeviceAdded(IDevice pDevice)
        {
        }

        /// <summary>
        /// Only the operational object's tasks are cleared. The collector list is kept and is
        /// rebuilt on the next device change.
        /// </summary>
        public override void Reset()
        {
            if (m_operationalMRAMS != null)
            {
                m_operationalMRAMS.ClearTasks();
            }
        }

        /// <summary>
        /// Drops the first collector of any type for the removed device, then unsubscribes the
        /// device through the base task.
        /// </summary>
        public override void NotifyDeviceRemoved(DeviceUID instanceUID)
        {
            ISimpleCollector CollectorToDelete = null;
            CollectorToDelete = mrams_collectors.Find(a => a.UID == instanceUID);
            if (CollectorToDelete != null)
            {
                // Removes instance from list
                var success = mrams_collectors.Remove(CollectorToDelete);
            }
            RemoveFromListOfSubscribedDevices(instanceUID); 
        }

        public override void SaveToXML(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement root)
        {
            // There is nothing to save yet !
        }

        public override void LoadFromXML(XmlDocument doc)
        {
        }

        /// <summary>
        /// Returns null unless the frame manager exists, BOP to LFJ monitoring is enabled, the BOP
        /// beacon exists and its UID is a DeviceUID. The as-cast yields null for any other UID
        /// type.
        /// </summary>
        DeviceUID GetBOP()
        {
            DeviceUID uid = null;

            IReferenceFrameManager frameManager = m_ISystem.ReferenceFrameManager;
            if (frameManager != null)
            {             
                if (frameManager.GetBOPToLFJMonitoringEnabled())
                {
                    var bop = frameManager.GetBOPBeacon();
                    if (bop != null)
                    {
                        uid = bop.GetUID() as DeviceUID;
                    }
                }
            }

            return uid;
        }

        /// <summary>
        /// Follows the same rules as GetBOP for the LFJ beacon, so both UIDs are null together
        /// whenever monitoring is disabled.
        /// </summary>
        DeviceUID GetLFJ()
        {
            DeviceUID uid = null;

            IReferenceFrameManager frameManager = m_ISystem.ReferenceFrameManager;
            if (frameManager != null)
            {               
                if (frameManager.GetBOPToLFJMonitoringEnabled())
                {
                    var lfj = frameManager.GetLFJBeacon();
                    if (lfj != null)
                    {
                        uid = lfj.GetUID() as DeviceUID;
                    }
                }
            }

            return uid;
        }

        /// <summary>
        /// Defaults to LISTEN when the frame manager is missing or the frame it returns is not an
        /// IDeviceReferenceFrame, so a beacon without such settings gets a listening collector.
        /// </summary>
        MonitoringCollectionMethod GetMRAMSNodeCollectionMethod(DeviceUID MRAMSNodeUID)
        {
            MonitoringCollectionMethod eCollectionMethod = MonitoringCollectionMethod.Opportunistic;

            IReferenceFrameManager pReferenceFrameManager = m_ISystem.ReferenceFrameManager;
            if (pReferenceFrameManager != null)
            {

                // The ReferenceFrame UID of reference frame is derived from device UID.
                IReferenceFrame pReferenceFrame = pReferenceFrameManager.GetReferenceFrame((ReferenceFrameUID)MRAMSNodeUID);

                IDeviceReferenceFrame pDeviceReferenceFrame = pReferenceFrame as IDeviceReferenceFrame;

                if (pDeviceReferenceFrame != null)
                {
                    eCollectionMethod = pDeviceReferenceFrame.GetMRAMSNodeCollectionMethod();
                }
            }

            return eCollectionMethod;
        }


    }
}
