/*
 * Maintains a table of acoustic link diagnostics keyed by pairs of device UIDs and hands out
 * snapshots of it. After Subscribe stores the device, observation and reference-frame managers,
 * range observations and beacon property updates flow through two update methods. Each builds an
 * AlsStatusItem per link, skips samples whose four statuses are all Unknown, and overwrites the
 * previous entry for the same pair. GetDynamicStatusItems turns the table into loosely typed
 * records with an age, and the Remove methods prune it. The request methods find a beacon by its
 * acoustic address and ask it for battery or link telemetry; they rely on the managers stored by
 * Subscribe.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Holds at most one latest diagnostic sample per directed link, fed by event handlers and read
    /// on demand by callers.
    /// </summary>
    class LinkStatus
    {
        private IDeviceProvider m_deviceManagerCore;
        private IObservationManager m_iObservationManager;
        private IReferenceFrameManager m_referenceFrameManager;

        /// <summary>
        /// Each key is two base64 UID strings concatenated, so the same pair yields different keys
        /// depending on which UID comes first.
        /// </summary>
        private Dictionary<string, AlsStatusItem> m_AlsStatusDic = new Dictionary<string, AlsStatusItem>();

        #region Subscribing

        /// <summary>
        /// Must run before any request method or event can be handled, since every other member
        /// reads the manager fields set here.
        /// </summary>
        public void Subscribe(ITrackerCore iTrackerCore, IDeviceProvider deviceManagerCore)
        {
            try
            {
                // The fields are assigned before either subscription, so a handler firing right
                // after subscribing already finds the managers it dereferences.
                m_deviceManagerCore = deviceManagerCore;
                m_referenceFrameManager = iTrackerCore.TrackerInterface.ReferenceFrameManagerInterface;
                m_iObservationManager = iTrackerCore.TrackerInterface.ObservationManagerInterface;

                if (m_iObservationManager != null)
                {
                    m_iObservationManager.SubscribeTo_NewRangeObservation(NewRangeObservationHandler);
                }
                if (m_deviceManagerCore != null)
                {
                    m_deviceManagerCore.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so any subscription made before the failing
                // step stays active.
                Helpers.WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Table entries are left in place; RemoveAll clears them separately.
        /// </summary>
        public void UnSubscribe()
        {
            try
            {
                if (m_iObservationManager != null)
                {
                    m_iObservationManager.UnSubscribeTo_NewRangeObservation(NewRangeObservationHandler);
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
        }

        public void RemoveAll()
        {
            try
            {
                lock (m_AlsStatusDic)
                {
                    m_AlsStatusDic.Clear();
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
        }
        /// <summary>
        /// Drops every entry that involves the given device, whichever end of the link it is on.
        /// </summary>
        public void RemoveStatusItem(DeviceUID dUid)
        {
            try
            {
                // Matching keys are collected first and removed afterwards, because removing from
                // a Dictionary while enumerating its Keys throws InvalidOperationException.
                List<string> dKeysToRemove = new List<string>();
                lock (m_AlsStatusDic)
                {
                    foreach (string dKey in m_AlsStatusDic.Keys)
                    {
                        // Substring matching on the concatenated key hits either half, so for a
                        // device X both the X+Y and Y+X entries are removed.
                        if (dKey.Contains(dUid.ValueAsBase64String()))
                        {
                            dKeysToRemove.Add(dKey);
                        }
                    }
                    foreach (string dKey in dKeysToRemove)
                    {
                        if (m_AlsStatusDic.ContainsKey(dKey))
                        {
                            m_AlsStatusDic.Remove(dKey);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Returns a List of ExpandoObject with short member names; an empty table gives an empty
        /// list.
        /// </summary>
        public dynamic GetDynamicStatusItems()
        {
            List<ExpandoObject> retval = new List<ExpandoObject>();
            try
            {
                // Each entry becomes one record whose RX, TX, XC, SNR, DB and IL members are
                // copied straight from the stored item.
                lock (m_AlsStatusDic)
                {
                foreach (var item in m_AlsStatusDic)
                {
                    dynamic node = new ExpandoObject();
                    AlsStatusItem dItem = item.Value;
                    node.RX = dItem.RxNode;
                    node.TX = dItem.TxNode;
                    node.XC = dItem.CrossCorrelationValue;
                    node.SNR = dItem.SignalToNoiseValue;
                    node.DB = dItem.AmplitudeValue;
                    node.IL = dItem.InterferenceLevelValue;
                    // Age is computed now from the stored update time, so repeated calls show a
                    // growing value until a new sample replaces the entry.
                    node.A = (int)Utils.GetAge(dItem.TimeLastUpdated);
                    retval.Add(node);
                }
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
            // If an exception interrupts the loop, the records built before it are still returned.
            return retval;
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Returns an empty string when no reference frame exists for the UID, so an unknown device
        /// still gets a table entry with a blank name.
        /// </summary>
        private string GetRfNameFromUid(ReferenceFrameUID uid)
        {
            string retVal = string.Empty;
            IReferenceFrame referenceFrame = m_referenceFrameManager.GetReferenceFrame(uid);
            if (referenceFrame != null)
            {
                retVal = referenceFrame.GetName();
            }
            return retVal;
        }
       
        #endregion

        #region Event Handlers

        /// <summary>
        /// Each event is handled in its own try block, so one bad observation is logged without
        /// stopping the rest of the batch.
        /// </summary>
        private void NewRangeObservationHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    NewRangeObservationEventArgs args = ea as NewRangeObservationEventArgs;
                    if (args != null && args.RangeObservation.Nodes.Count > 1)
                    {
                        // The last node is taken as the receiving transceiver and the one before
                        // it as the beacon; with nodes [A, B, C], node0 is C and node1 is B.
                        INode node0 = args.RangeObservation.Nodes[args.RangeObservation.Nodes.Count - 1];
                        INode node1 = args.RangeObservation.Nodes[args.RangeObservation.Nodes.Count - 2];
                        // Only ranges whose second-to-last node is a beacon are recorded; any
                        // other node pair is ignored.
                        if (node1.NodeID is BeaconDeviceUID)
                        {
                            UpdateTransceiverLinkStatus(node1.NodeID, node0.NodeID, args.RangeObservation.Diagnostics);
                        }
                    }
                }
                catch (Exception e)
                {
                    Helpers.WindowsEvent.Log(e);
                }
            }
        }
        /// <summary>
        /// Reacts only to beacon property updates that flag a changed acoustic link status and
        /// records them against the beacon's telemetry transceiver.
        /// </summary>
        private void DevicePropertyChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                DevicePropertyUpdateEventArgs args = ea as DevicePropertyUpdateEventArgs;
                if (args != null && args.UpdatedDeviceUID != null)
                {
                    Ixmebex.DeviceManager.Interface.IDevice dev = m_deviceManagerCore.GetDevice(args.UpdatedDeviceUID);
                    Ixmebex.DeviceManager.BeaconInterface.IBeacon beacon = dev as Ixmebex.DeviceManager.BeaconInterface.IBeacon;
                    // The device UID is cast to a reference frame UID, so a device's frame is
                    // looked up by the device's own identifier.
                    Ixmebex.NReferenceFrame.IDeviceReferenceFrame referenceFrame = m_referenceFrameManager.GetReferenceFrame((ReferenceFrameUID)args.UpdatedDeviceUID) as Ixmebex.NReferenceFrame.IDeviceReferenceFrame;
                    if (dev == null || beacon == null || referenceFrame == null)
                    {
                        continue;
                    }
                    if (args.UpdatedDeviceProperties != null)
                    {
                        // Updates carrying any other property type are ignored.
                        BeaconProperties bProps = args.UpdatedDeviceProperties as BeaconProperties;
                        if (bProps != null)
                        {
                            TransceiverDeviceUID tcvrUID = args.UpdatedDeviceUID as TransceiverDeviceUID;
                            if (args.UpdatedDeviceUID != null || tcvrUID != null)
                            {
                                if (bProps.ArePropertiesModified(BeaconPropertyModified.AcousticLinkStatus))
                                {
                                    // The beacon's configured telemetry transceiver supplies the
                                    // other end of the link; without one, the update is not
                                    // recorded.
                                    DeviceUID telemetryTc = beacon.GetCurrentSettings().TelemetryTranceiver;
                                    if (telemetryTc != null)
                                    {
                                        // The beacon properties are passed as the diagnostics, so
                                        // their four statuses and values fill the entry.
                                        UpdateBeaconLinkStatus(args.UpdatedDeviceUID, telemetryTc, bProps);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Records a sample reported by the beacon itself, keyed transceiver-first.
        /// </summary>
        private void UpdateBeaconLinkStatus(DeviceUID beaconUID, DeviceUID tcvrUID, IDiagnostics diag)
        {
            try
            {
                if (diag != null)
                {
                    AcousticLinkStatus xcorStatus = diag.CrossCorrelationStatus;
                    AcousticLinkStatus snrStatus = diag.SignalToNoiseStatus;
                    AcousticLinkStatus ampStatus = diag.AmplitudeStatus;
                    AcousticLinkStatus ilStatus = diag.InterferenceLevelStatus;
                    if (beaconUID is Ixmebex.UID.BeaconDeviceUID)
                    {
                        // A sample is dropped only when all four statuses are Unknown; if any one
                        // is known, all four values are stored, including those whose status is
                        // Unknown.
                        if (xcorStatus == AcousticLinkStatus.Unknown &&
                            snrStatus == AcousticLinkStatus.Unknown &&
                            ampStatus == AcousticLinkStatus.Unknown &&
                            ilStatus == AcousticLinkStatus.Unknown)
                        {
                            return;
                        }
                        string txName = GetRfNameFromUid(beaconUID);
                        string rxName = GetRfNameFromUid(tcvrUID);
                        AlsStatusItem aStatus = new AlsStatusItem(Helpers.PCInstrumentTime.Now,
                                                                  txName,
                                                                  rxName,
                                                                  diag.CrossCorrelationValue,
                                                                  diag.SignalToNoiseValue,
                                                                  diag.AmplitudeValue,
                                                                  diag.InterferenceLevelValue);
                        // Transceiver UID first, then beacon UID; UpdateTransceiverLinkStatus uses
                        // the reverse order, so telemetry and range samples for the same pair live
                        // in separate entries.
                        string aAlsKey = tcvrUID.ValueAsBase64String() + beaconUID.ValueAsBase64String();
                        // Either branch leaves the new item under the key, so only the most recent
                        // sample per key is kept.
                        lock (m_AlsStatusDic)
                        {
                        if (!m_AlsStatusDic.ContainsKey(aAlsKey))
                        {
                            m_AlsStatusDic.Add(aAlsKey, aStatus);
                        }
                        else
                        {
                            m_AlsStatusDic[aAlsKey] = aStatus;
                        }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Records a sample taken from a range observation, keyed beacon-first and stamped with the
        /// current instrument time.
        /// </summary>
        private void UpdateTransceiverLinkStatus(DeviceUID beaconUID, DeviceUID tcvrUID, IDiagnostics diag)
        {
            try
            {
                if (diag != null)
                {
                    AcousticLinkStatus xcorStatus = diag.CrossCorrelationStatus;
                    AcousticLinkStatus snrStatus = diag.SignalToNoiseStatus;
                    AcousticLinkStatus ampStatus = diag.AmplitudeStatus;
                    AcousticLinkStatus ilStatus = diag.InterferenceLevelStatus;
                    if (beaconUID is Ixmebex.UID.BeaconDeviceUID)
                    {
                        if (xcorStatus == AcousticLinkStatus.Unknown &&
                            snrStatus == AcousticLinkStatus.Unknown &&
                            ampStatus == AcousticLinkStatus.Unknown &&
                            ilStatus == AcousticLinkStatus.Unknown)
                        {
                            return;
                        }
                        string txName = GetRfNameFromUid(beaconUID);
                        string rxName = GetRfNameFromUid(tcvrUID);
                        AlsStatusItem aStatus = new AlsStatusItem(Helpers.PCInstrumentTime.Now,
                                                                  rxName,
                                                                  txName,
                                                                  diag.CrossCorrelationValue,
                                                                  diag.SignalToNoiseValue,
                                                                  diag.AmplitudeValue,
                                                                  diag.InterferenceLevelValue);
                        // Beacon UID first, then transceiver UID, matching the key form that
                        // RemoveStatusItem finds by substring.
                        string aAlsKey = beaconUID.ValueAsBase64String() + tcvrUID.ValueAsBase64String();
                        lock (m_AlsStatusDic)
                        {
                        if (!m_AlsStatusDic.ContainsKey(aAlsKey))
                        {
                            m_AlsStatusDic.Add(aAlsKey, aStatus);
                        }
                        else
                        {
                            m_AlsStatusDic[aAlsKey] = aStatus;
                        }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
        }

        #region Request Telemetry Functions

        private bool IsCompatibleTelemetryPossible(Ixmebex.DeviceManager.BeaconInterface.IBeacon iBeacon)
        {
            return true;
        }

        /// <summary>
        /// Linear scan over all beacon devices that returns the first one whose address equals
        /// nAddress, or null when none matches.
        /// </summary>
        private IBeacon GetBeaconfromAddress(int nAddress)
        {
            IBeacon result = null;

            IList<Ixmebex.DeviceManager.Interface.IDevice> iDevices = m_deviceManagerCore.GetDevicesByType(typeof(BeaconDeviceUID));
            foreach (Ixmebex.DeviceManager.Interface.IDevice device in iDevices)
            {
                Ixmebex.DeviceManager.BeaconInterface.IBeacon beacon = device as Ixmebex.DeviceManager.BeaconInterface.IBeacon;
                if (beacon != null)
                {
                    if (nAddress == beacon.Address.Value)
                    {
                        result = beacon;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Does nothing when no beacon has the given address.
        /// </summary>
        public void RequestBeaconBatteryStatus(int nAddress)
        {
            IBeacon iBeacon = GetBeaconfromAddress(nAddress);
            if (iBeacon != null && IsCompatibleTelemetryPossible(iBeacon))
            {
                iBeacon.GetBatteryStatus(true);
            }
        }
        /// <summary>
        /// Looks up the beacon's reference frame to choose the request mode, and sends nothing if
        /// the beacon or its frame is missing.
        /// </summary>
        public void RequestBeaconLinkStatus(int nAddress)
        {
            IBeacon iBeacon = GetBeaconfromAddress(nAddress);
            if (iBeacon != null)
            {
                IReferenceFrame referenceFrame = m_referenceFrameManager.GetReferenceFrame((ReferenceFrameUID)iBeacon.GetDeviceInstanceUID());
                if (referenceFrame != null)
                {
                    // AllDevices is the default and changes to TrackedDevices only when the
                    // beacon's frame is currently in the Tracking state.
                    LinkStatusMode lsm = LinkStatusMode.AllDevices;
                    if (referenceFrame.Data.State == Tracking.State.Tracking)
                    {
                        lsm = LinkStatusMode.TrackedDevices;
                    }
                    if (IsCompatibleTelemetryPossible(iBeacon))
                    {
                        iBeacon.RequestAcousticLinkStatus(lsm, true);
                    }
                }
            }
        }

        #endregion
    }
}
