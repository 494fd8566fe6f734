/*
 * Tracks a range test between transceivers and beacons. While the test is flagged as running,
 * measured-range events from the observation manager are forwarded to
 * MeasuredRangeReceivedHandler, and the listener hands each RangeDisplayInfo back to
 * GetMeasuredRangeInformation. That method decides whether the range is good and, if so, raises a
 * count kept per beacon and per transceiver and builds a LegInfo element naming both ends with
 * that running count. Subscribe must run first to capture the device, reference-frame and
 * observation managers. Switching the test off clears all counts, so the next run numbers legs
 * from 1 again.
 */
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Ixmebex.SystemManager
{
    public class CasiusStatus
    {
        private bool m_bIsCasiusRunning;
        private IReferenceFrameManager m_iReferenceFrameManager;
        private IDeviceProvider m_iDeviceManagerCore;
        private IObservationManager m_iObservationManager;

        /// <summary>
        /// Good-range counts keyed first by beacon, then by transceiver. Each value is the number
        /// of the last good leg reported for that pair.
        /// </summary>
        private Dictionary<BeaconDeviceUID, Dictionary<DeviceUID, int>> m_RangeCounts = new Dictionary<BeaconDeviceUID, Dictionary<DeviceUID, int>>();

        public event EventHandler MeasuredRangeReceivedHandler;

        /// <summary>
        /// Turning the test off also resets the counts. Turning it on keeps whatever counts already
        /// exist.
        /// </summary>
        public void SetCasiusState(bool bCasiusOn)
        {
            m_bIsCasiusRunning = bCasiusOn;
            if (!bCasiusOn)
            {
                m_RangeCounts.Clear();
            }
        }

        public void Subscribe(ITrackerCore iTrackerCore)
        {
            try
            {
                m_iDeviceManagerCore = iTrackerCore.TrackerInterface.DeviceProviderInterface;
                m_iReferenceFrameManager = iTrackerCore.TrackerInterface.ReferenceFrameManagerInterface;
                m_iObservationManager = iTrackerCore.TrackerInterface.ObservationManagerInterface;

                // Because of the null-conditional, a tracker without an observation manager
                // subscribes to nothing and no range events arrive. Any exception while reading
                // the interfaces is logged, not rethrown.
                m_iObservationManager?.SubscribeTo_MeasuredRanges(new BaseSuperDelegate(MeasuredRangeHandler), 0);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Events are dropped while the test is off. Otherwise each MeasuredRangesEventArgs is
        /// passed on asynchronously through BeginInvoke with a null sender, one call per event.
        /// </summary>
        private void MeasuredRangeHandler(object sender, IList<EventArgs> ealist)
        {
            foreach (EventArgs ea in ealist)
            {
                MeasuredRangesEventArgs args = ea as MeasuredRangesEventArgs;

                if (args != null && m_bIsCasiusRunning)
                {
                    Utils.BeginInvokeEach(MeasuredRangeReceivedHandler, args);
                }
            }
        }
        /// <summary>
        /// Leaves legNumber at -1 unless the range counts as good. The out UIDs may still be set in
        /// that case, so callers must judge by legNumber alone.
        /// </summary>
        private void ProcessMeasuredRangesToXml(RangeDisplayInfo rdi, out TransceiverDeviceUID transceiverUID, out  BeaconDeviceUID beaconUID, out int legNumber)
        {
            transceiverUID = null;
            beaconUID = null;
            legNumber = -1;

            List<DeviceUID> nodeList = rdi.NodeList;
            // A list with fewer than two nodes cannot hold both a beacon and a transceiver.
            if (nodeList.Count < 2)
                return;

            // Assuming something like PT006 <xcvr> --> S 1 <beacon>, so the beacon is the penultimate value in the list
            beaconUID = nodeList[nodeList.Count - 2] as BeaconDeviceUID;

            if (beaconUID != null)
            {
                // The beacon's entry is created before the transceiver and status are checked. It
                // can therefore remain as an empty dictionary when no range for it ever qualifies.
                if (!m_RangeCounts.TryGetValue(beaconUID, out var xcvrDictionary))
                {
                    xcvrDictionary = new Dictionary<DeviceUID, int>();
                    m_RangeCounts.Add(beaconUID, xcvrDictionary);
                }

                int xcvrCount = 0;

                // The transceiver is the last in the list
                transceiverUID = nodeList[nodeList.Count - 1] as TransceiverDeviceUID;

                if (transceiverUID != null)
                {
                    if (!xcvrDictionary.TryGetValue(transceiverUID, out xcvrCount))
                    {
                        xcvrDictionary.Add(transceiverUID, 0);
                        xcvrCount = 0;
                    }

                    // When Casius is doing its thing, we look for good ranges. The device query only does a 2-way range, and it is
                    // treated like a 1-way range. Readings are good if:
                    //  1. two-way (SRX == PxcvrRX)
                    //  2. range not aborted

                    if ((rdi.Status & RangeStatus.RANGE_OK) == RangeStatus.RANGE_OK)
                    {
                        // With three or more nodes, the hop before the beacon must be the same
                        // transceiver, so only a trip out and back from one transceiver counts.
                        // Example: nodes [T1, B1, T1] with both status flags set and T1's stored
                        // count at 2 give legNumber 3, and 3 is stored for the next range.
                        if (nodeList.Count < 3 || nodeList[nodeList.Count - 3] == transceiverUID)
                        {
                            legNumber = ++xcvrCount;
                            xcvrDictionary[transceiverUID] = xcvrCount;
                        }
                    }
                }
            }
        }
        public void UnSubscribe()
        {
            try
            {
                m_iObservationManager?.UnSubscribeTo_MeasuredRanges(new BaseSuperDelegate(MeasuredRangeHandler));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns null when rdi is null or the range is not good. Otherwise it returns a
        /// CasiusStatus element, which stays empty if either reference frame is missing or an
        /// exception is logged.
        /// </summary>
        public XmlElement GetMeasuredRangeInformation(ref XmlDocument doc, RangeDisplayInfo rdi)
        {
            if (rdi == null)
            {
                return null;
            }

            TransceiverDeviceUID transceiverUID;
            BeaconDeviceUID beaconUID;
            int legNumber;

            ProcessMeasuredRangesToXml(rdi, out transceiverUID, out beaconUID, out legNumber);

            if (legNumber == -1)
            {
                return null;
            }

            XmlElement xStatus = doc.CreateElement("CasiusStatus");
            try
            {
                // Display names come from the reference frames looked up by each device UID.
                IReferenceFrame rxFrame = m_iReferenceFrameManager.GetReferenceFrame(transceiverUID);
                IReferenceFrame txFrame = m_iReferenceFrameManager.GetReferenceFrame(beaconUID);

                if (rxFrame != null && txFrame != null && beaconUID != null)
                {
                    XmlElement xLeg = doc.CreateElement("LegInfo");

                    XMLHelper.SaveAttribute(ref doc, ref xLeg, "TransceiverUID", transceiverUID.ValueAsBase64String());
                    XMLHelper.SaveAttribute(ref doc, ref xLeg, "TransceiverName", rxFrame.GetName());
                    XMLHelper.SaveAttribute(ref doc, ref xLeg, "BeaconUID", beaconUID.ValueAsBase64String());
                    XMLHelper.SaveAttribute(ref doc, ref xLeg, "BeaconName", txFrame.GetName());
                    XMLHelper.SaveAttribute(ref doc, ref xLeg, "RangeNumber", legNumber);

                    xStatus.AppendChild(xLeg);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return xStatus;
        }
    }
}
