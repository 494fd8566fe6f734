/*
 * Keeps the reference-frame tree and answers questions about it. It relates any two frames by
 * chaining each frame's transformation up to their common ancestor, and it combines the position
 * standard deviations along that path. It also filters device lists and groups frames for the
 * track plot. A frame is removed under the write mode of ParentChildLock, and only then are
 * listeners, the filter manager and the job UID tree told, in that order. Beacon deletion happens
 * in two stages: DisableAndDeleteBeacons records pending beacons and asks them to disable, and
 * Delayed_DeleteDevice deletes each one once its device event reports the Disabled state.
 */
namespace Ixmebex.NReferenceFrame
{
    using Communication;
    using DeviceManager.BeaconInterface;
    using DeviceManager.Interface;
    using DeviceManager.TransceiverInterface;
    using Generic.DataTypes.Primitives;
    using Helpers;
    using Observations;
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using UID;

    public partial class ReferenceFrameManager : IArchive, IReferenceFrameManager
    {
        /// <summary>
        /// Deletes a single frame. The tree edits happen inside the write lock, and the
        /// notifications are sent after the using block ends, so the handlers run while this method
        /// does not hold ParentChildLock.
        /// </summary>
        private void DeleteNonRecursive(bool bPleaseUpdateJobUIDTreeForMe, ReferenceFrameUID uid)
        {
            ReferenceFrameDeletedEventArgs ea;
            DeviceUID DevUID;
            try
            {
                using (ParentChildLock.EnterWrite(33000))
                {
                    // Only a frame that exists and has a UID is cleared, detached from its parent
                    // and dropped from m_AllReferenceFrames; otherwise the tree is left as it was.
                    ReferenceFrame item = GetReferenceFrame(uid) as ReferenceFrame;
                    if ((item != null) && (item.GetUID() != null))
                    {
                        item.Clear();
                        SetParent(bPleaseUpdateJobUIDTreeForMe, uid, null);
                        m_AllReferenceFrames.Remove(uid);
                    }
                }
                // The deleted event is raised even when the frame was not found. The same args
                // object goes first to subscribers, then to the filter manager, then to the job
                // UID tree.
                ea = new ReferenceFrameDeletedEventArgs(new List<ReferenceFrameUID> { uid });
                this.FireReferenceFrameDeleted(ea);
                m_Tracker.FilterManagerInterface.ReferenceFrameDeletedEventHandler(this, new List<EventArgs> { ea });
                m_JobUIDTree.ReferenceFrameDeletedHandler(this, new List<EventArgs> { ea });
                // Device frames have state outside the tree as well: the device entry, its
                // observables entry and the list of available pitch, roll, heading and depth
                // devices are all updated here.
                DevUID = uid as DeviceUID;
                if (DevUID != null)
                {
                    RemoveDevice(DevUID, false, true);
                    m_ObservablesDictionary.Remove(DevUID);
                    UpdateAvailablePitchRollHeadingDepthDevices();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a caller cannot tell a failed delete from
                // a successful one.
                WindowsEvent.Log(ex, "", 41107);
            }
        }

        /// <summary>
        /// First half of a two-stage delete: each beacon is asked to disable, and the actual
        /// deletion waits for Delayed_DeleteDevice to see it reach the Disabled state.
        /// </summary>
        public void DisableAndDeleteBeacons(IEnumerable<ReferenceFrameUID> uids)
        {
            try
            {
                // The pending set keeps the beacons of earlier calls, so each is still deleted when
                // its disable completes.
                foreach (ReferenceFrameUID item in uids)
                {
                    // UIDs that are not beacon UIDs, or whose frame or device cannot be found, are
                    // skipped silently.
                    if (item is BeaconDeviceUID)
                    {
                        IReferenceFrame referenceFrame = GetReferenceFrame(item);
                        if (referenceFrame != null)
                        {
                            IDevice dev = m_IDeviceProvider.GetDevice(referenceFrame.GetUID() as DeviceUID);
                            IBeacon device = dev as IBeacon;
                            if (device != null)
                            {
                                m_DevicesToDelete.Add(dev.UID);
                                BeaconProperties CurrentSettings = device.GetCurrentSettings();
                                BeaconProperties DesiredSettings = device.GetDesiredSettings();
                                // The user disable request is set on both the current and the
                                // desired settings objects returned by the device.
                                CurrentSettings.UserDisableBeaconRequest = true;
                                DesiredSettings.UserDisableBeaconRequest = true;
                                // Subscribing before Disable is called means a Disabled event
                                // raised during or right after the call still reaches
                                // Delayed_DeleteDevice.
                                dev.SubscribeTo_DeviceEvents(Delayed_DeleteDevice, 0);
                                device.Disable(true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop, so beacons after the failing one are neither
                // recorded nor disabled.
                WindowsEvent.Log(ex, "", 41037);
            }
        }

        /// <summary>
        /// Second half of the beacon delete, fed by the device-event subscription made in
        /// DisableAndDeleteBeacons. Events for other devices or other command sequence states are
        /// ignored.
        /// </summary>
        private void Delayed_DeleteDevice(object o, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                // Each event has its own try block, so one failing event is logged and the rest of
                // the batch still runs.
                try
                {
                    DeviceEventEventArgs devArgs = ea as DeviceEventEventArgs;
                    if (m_DevicesToDelete.Contains(devArgs.UID) && devArgs.CommandSequenceState == (int)CommandSequenceState.Deleted)
                    {
                        IDevice device = m_IDeviceProvider.GetDevice(devArgs.UID);
                        if (device != null)
                        {
                            // Unsubscribing before Delete stops later events from this beacon
                            // reaching the handler, so it is deleted only once.
                            device.UnSubscribeTo_DeviceEvents(Delayed_DeleteDevice);
                            Delete(new List<DeviceUID> { devArgs.UID });
                            m_DevicesToDelete.Remove(devArgs.UID);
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
        /// Returns the sum of absolute depth differences between consecutive nodes of the range
        /// observation, or NaN when that sum cannot be formed.
        /// </summary>
        public double GetMinRange_m(IRangeObs range)
        {
            int nrNodes = range.Nodes.Count;
            List<double> depths = new List<double>();
            double totalRange = double.NaN;
            foreach (INode item in range.Nodes)
            {
                ReferenceFrameUID topLevelParent = GetTopLevelParent(item.NodeID);
                // Only nodes whose top-level parent is a surface vessel, the world or a beacon
                // group contribute a depth; other nodes, and nodes with an invalid Z, are skipped.
                if ((topLevelParent is SurfaceVesselReferenceFrameUID) || (topLevelParent is WorldReferenceFrameUID) || (topLevelParent is BeaconGroupReferenceFrameUID))
                {
                    double depth = GetNodeDepth(item.NodeID);
                    if (!double.IsNaN(depth))
                    {
                        depths.Add(depth);
                    }
                }
            }
            // Requiring every node to contribute keeps depths aligned with node order, and at
            // least two nodes are needed for a difference. Example: depths 10, 40 and 25 give
            // |10-40| + |40-25| = 30 + 15 = 45. With one node, or with any node missing a depth,
            // the result stays NaN.
            if ((depths.Count == nrNodes) && (nrNodes > 1))
            {
                totalRange = 0.0;
                for (int i = 1; i < nrNodes; i++)
                {
                    totalRange += Math.Abs(depths[i - 1] - depths[i]);
                }
            }
            return totalRange;
        }

        /// <summary>
        /// Depth is the Z of the frame's distance from the CRP. NaN is returned when the frame is
        /// unknown or that Z is flagged invalid.
        /// </summary>
        private double GetNodeDepth(ReferenceFrameUID rfuid)
        {
            double depth = double.NaN;
            IReferenceFrame referenceFrame = GetReferenceFrame(rfuid);
            if (referenceFrame != null)
            {
                IPositionXYZ dist = referenceFrame.GetDistanceFromCRP();
                if (dist.ZValid)
                {
                    depth = dist.Z;
                }
            }
            return depth;
        }

        /// <summary>
        /// Overload that discards the validity time and the standard deviations from the full
        /// GetTransformation.
        /// </summary>
        public bool GetTransformation(ReferenceFrameUID FromRefFrame, ReferenceFrameUID ToRefFrame, out TransformationHomogeneous transformation)
        {
            PCInstrumentTime validityTime;
            double horzSD;
            double vertSD;
            return GetTransformation(FromRefFrame, ToRefFrame, out transformation, out validityTime, out horzSD, out vertSD);
        }

        /// <summary>
        /// Returns only the combined horizontal and vertical standard deviations; the
        /// transformation and validity time are discarded.
        /// </summary>
        public bool GetTransformation(ReferenceFrameUID FromRefFrame, ReferenceFrameUID ToRefFrame, out double dHorizontalPositionSD, out double dVerticalPositionSD)
        {
            TransformationHomogeneous transformation;
            PCInstrumentTime validityTime;
            return GetTransformation(FromRefFrame, ToRefFrame, out transformation, out validityTime, out dHorizontalPositionSD, out dVerticalPositionSD);
        }

        /// <summary>
        /// Returns the transformation and its validity time; the standard deviations are discarded.
        /// </summary>
        public bool GetTransformation(ReferenceFrameUID FromRefFrame, ReferenceFrameUID ToRefFrame, out TransformationHomogeneous transformation, out PCInstrumentTime validityTime)
        {
            double num;
            double num2;
            return GetTransformation(FromRefFrame, ToRefFrame, out transformation, out validityTime, out num, out num2);
        }

        /// <summary>
        /// Relates From to To through their lowest common ancestor by multiplying each side's frame
        /// transformations up to that ancestor and combining the two chains. It returns false when
        /// the frames have different or no top-level parents, or when the From frame is unknown. In
        /// that case the transformation is null, the deviations are NaN and the validity time is
        /// PCInstrumentTime.MaxValue.
        /// </summary>
        public bool GetTransformation(ReferenceFrameUID FromRefFrame, ReferenceFrameUID ToRefFrame, out TransformationHomogeneous transformation, out PCInstrumentTime validityTime, out double dHorizontalPositionSD, out double dVerticalPositionSD)
        {
            ReferenceFrameUID TopLevelFromRefFrame = GetTopLevelParent(FromRefFrame);
            ReferenceFrameUID TopLevelToRefFrame = GetTopLevelParent(ToRefFrame);
            validityTime = PCInstrumentTime.MaxValue;
            dHorizontalPositionSD = double.NaN;
            dVerticalPositionSD = double.NaN;
            if ((TopLevelFromRefFrame != TopLevelToRefFrame) || (TopLevelFromRefFrame == null) || (TopLevelToRefFrame == null))
            {
                transformation = null;
                return false;
            }
            List<ReferenceFrameUID> FromFrames = new List<ReferenceFrameUID>();
            ReferenceFrameUID item = FromRefFrame;
            IReferenceFrame referenceFrame = GetReferenceFrame(item);
            if (referenceFrame == null)
            {
                transformation = null;
                return false;
            }
            // FromFrames holds the From frame and each ancestor below the root. The root itself is
            // never added, because the loop stops at the frame with no parent.
            while ((referenceFrame != null) && (referenceFrame.GetParentUID() != null))
            {
                FromFrames.Add(item);
                item = referenceFrame.GetParentUID();
                referenceFrame = GetReferenceFrame(item);
            }
            List<ReferenceFrameUID> ToFrames = new List<ReferenceFrameUID>();
            item = ToRefFrame;
            referenceFrame = GetReferenceFrame(item);
            // Walking up from To, the first frame already in FromFrames is the common ancestor.
            // Cutting FromFrames at its index leaves only the frames below it, and ToFrames also
            // stops just below it. Example: B and C both under A, with A under root W, gives
            // FromFrames [B, A]; the walk from C meets A at index 1, leaving FromFrames [B] and
            // ToFrames [C]. If From equals To, both lists end empty.
            while (referenceFrame.GetParentUID() != null)
            {
                int index = FromFrames.IndexOf(item);
                if (index >= 0)
                {
                    FromFrames.RemoveRange(index, FromFrames.Count - index);
                    break;
                }
                ToFrames.Add(item);
                item = referenceFrame.GetParentUID();
                referenceFrame = GetReferenceFrame(item);
            }
            // Deviations start at zero once a path exists, so a path whose frames all report NaN
            // deviations yields 0 rather than NaN.
            dHorizontalPositionSD = 0.0;
            dVerticalPositionSD = 0.0;
            TransformationHomogeneous result = new TransformationHomogeneous();
            // Each frame's transformation is passed as the first operand and the running product
            // as the second, walking upward from the From frame.
            foreach (ReferenceFrameUID fromFrame in FromFrames)
            {
                referenceFrame = GetReferenceFrame(fromFrame);
                // Every product here, and the final inverse, runs with m_NMathRWLock held in read
                // mode.
                using (m_NMathRWLock.EnterRead())
                {
                    result = TransformationHomogeneous.Product(referenceFrame.Transformation, result);
                }
                // The validity time is the earliest DistanceFromParentValidityTime along both
                // chains, starting from MaxValue.
                validityTime = PCInstrumentTime.Min(validityTime, referenceFrame.DistanceFromParentValidityTime);
                // Deviations add as a root-sum-square, and a frame contributes only when both its
                // horizontal and vertical values are numbers. Example: horizontal SDs of 3 and 4
                // give sqrt(3² + 4²) = 5.
                if (!double.IsNaN(referenceFrame.HorizontalPositionSD) && !double.IsNaN(referenceFrame.VerticalPositionSD))
                {
                    dHorizontalPositionSD = Math.Sqrt(Math.Pow(dHorizontalPositionSD, 2.0) + Math.Pow(referenceFrame.HorizontalPositionSD, 2.0));
                    dVerticalPositionSD = Math.Sqrt(Math.Pow(dVerticalPositionSD, 2.0) + Math.Pow(referenceFrame.VerticalPositionSD, 2.0));
                }
            }
            TransformationHomogeneous other = new TransformationHomogeneous();
            // The To chain is built the same way and feeds the same validity time and deviations,
            // so frames on both sides of the common ancestor count toward the accuracy.
            foreach (ReferenceFrameUID toFrame in ToFrames)
            {
                referenceFrame = GetReferenceFrame(toFrame);
                using (m_NMathRWLock.EnterRead())
                {
                    other = TransformationHomogeneous.Product(referenceFrame.Transformation, other);
                }
                validityTime = PCInstrumentTime.Min(validityTime, referenceFrame.DistanceFromParentValidityTime);
                if (!double.IsNaN(referenceFrame.HorizontalPositionSD) && !double.IsNaN(referenceFrame.VerticalPositionSD))
                {
                    dHorizontalPositionSD = Math.Sqrt(Math.Pow(dHorizontalPositionSD, 2.0) + Math.Pow(referenceFrame.HorizontalPositionSD, 2.0));
                    dVerticalPositionSD = Math.Sqrt(Math.Pow(dVerticalPositionSD, 2.0) + Math.Pow(referenceFrame.VerticalPositionSD, 2.0));
                }
            }
            using (m_NMathRWLock.EnterRead())
            {
                // The returned transformation is the inverse of the To chain multiplied with the
                // From chain.
                transformation = TransformationHomogeneous.Product(other.Inverse(), result);
            }
            return true;
        }

        /// <summary>
        /// Builds the list of parents offered for a beacon that is not on a vehicle. The first
        /// entry is always null, and it is the only entry when the product does not support LUSBL.
        /// </summary>
        public List<ReferenceFrameUID> GetAvailableNonVehicleBeaconParents(ReferenceFrameUID rfuid)
        {
            List<ReferenceFrameUID> arrayUids = GetReferenceFramesByType(typeof(ArrayReferenceFrameUID));
            List<ReferenceFrameUID> list2 = new List<ReferenceFrameUID>();
            bool flag = false;
            list2.Add(null);
            if (!ProductSettings.SupportsLUSBL())
            {
                return list2;
            }
            // Arrays in which rfuid can already be positioned are offered first; the fallbacks
            // below apply only when none was found.
            HashSet<ReferenceFrameUID> positionableReferenceFrames = GetPositionableReferenceFrames(rfuid);
            if (positionableReferenceFrames != null)
            {
                foreach (ReferenceFrameUID frameUID in positionableReferenceFrames)
                {
                    if (frameUID is ArrayReferenceFrameUID)
                    {
                        list2.Add(frameUID);
                        flag = true;
                    }
                }
            }
            if (!flag)
            {
                // With no array frame at all, a UID built from ReferenceFrameData.UIidNewArray is
                // offered. Otherwise the first array is offered, but only while the system is not
                // tracking acoustically.
                if (arrayUids.Count == 0)
                {
                    list2.Add(new ArrayReferenceFrameUID(ReferenceFrameData.UIidNewArray));
                }
                else if (!IsSystemTrackingAcoustically())
                {
                    list2.Add(arrayUids[0]);
                }
            }
            return list2;
        }

        /// <summary>
        /// The GetDeviceUIDs wrappers differ only in the flags they pass. The Working variants set
        /// the third argument, the Uncloaked variants set the fourth, and a null ObsType is passed
        /// when no observation type is given.
        /// </summary>
        public List<DeviceUID> GetUncloakedDeviceUIDs(ReferenceFrameUID UID)
        {
            return this.GetDeviceUIDs(UID, null, false, true);
        }

        public List<DeviceUID> GetWorkingDeviceUIDs(ReferenceFrameUID UID, Type ObsType)
        {
            return this.GetDeviceUIDs(UID, ObsType, true, false);
        }

        public List<DeviceUID> GetWorkingAndUncloakedDeviceUIDs(ReferenceFrameUID UID, Type ObsType)
        {
            return this.GetDeviceUIDs(UID, ObsType, true, true);
        }

        public List<DeviceUID> GetUncloakedDeviceUIDs(ReferenceFrameUID UID, Type ObsType)
        {
            return this.GetDeviceUIDs(UID, ObsType, false, true);
        }

        public List<DeviceUID> GetDeviceUIDs(ReferenceFrameUID UID, Type ObsType)
        {
            return this.GetDeviceUIDs(UID, ObsType, false, false);
        }

        public List<DeviceUID> GetDeviceUIDs(ReferenceFrameUID UID)
        {
            return GetDeviceUIDs(UID, null);
        }

        /// <summary>
        /// The parameterless forms use the bool overload, passing true only for the uncloaked
        /// variant.
        /// </summary>
        public List<DeviceUID> GetDeviceUIDs()
        {
            return this.GetDeviceUIDs(false);
        }

        public List<DeviceUID> GetUncloakedDeviceUIDs()
        {
            return this.GetDeviceUIDs(true);
        }

        /// <summary>
        /// The setting is forwarded to the tracker's observation manager. Without a tracker it is
        /// dropped and only an information event is logged.
        /// </summary>
        public void SetUTMZoneAndConvergence(string sUTMZone, double dConvergence)
        {
            if (m_Tracker != null)
            {
                m_Tracker.ObservationManagerInterface.SetUTMZoneAndConvergence(sUTMZone, dConvergence);
            }
            else
            {
                WindowsEvent.Log("ReferenceFrameManager Cannot Set UTM Zone And Convergence without a Tracker", EventLogEntryType.Information);
            }
        }
        /// <summary>
        /// True when the frame found under WorldReferenceFrameUID.WorldUID has at least one child.
        /// </summary>
        public bool WorldHasChildren()
        {
            ReferenceFrameUID rfuid = WorldReferenceFrameUID.WorldUID;
            IReferenceFrame referenceFrame = GetReferenceFrame(rfuid);
            return referenceFrame.GetChildren().Count > 0;
        }

        /// <summary>
        /// True, with rfUIDWorld set to the world UID, when the world frame is among the frames in
        /// which rfuid can be positioned; otherwise rfUIDWorld is null.
        /// </summary>
        public bool IsPositionableInWorldFrame(ReferenceFrameUID rfuid, out ReferenceFrameUID rfUIDWorld)
        {
            bool bIsPositionableInWorldFrame = false;
            ReferenceFrameUID WorldFrame = WorldReferenceFrameUID.WorldUID;
            HashSet<ReferenceFrameUID> allPositionableFrames = GetPositionableReferenceFrames(rfuid);
            if (allPositionableFrames != null)
            {
                if (allPositionableFrames.Contains(WorldFrame))
                {
                    bIsPositionableInWorldFrame = true;
                }
            }
            if (bIsPositionableInWorldFrame)
            {
                rfUIDWorld = WorldFrame;
            }
            else
            {
                rfUIDWorld = null;
                // The failure log lists the name of each positionable frame, or "null" for one
                // that cannot be found, followed by a stack trace, and is written as an
                // information event.
                string sMessage = "IsPositionableInWorldFrame: Not Positionable in world.  Only: ";
                if (allPositionableFrames != null)
                {
                    foreach (ReferenceFrameUID item in allPositionableFrames)
                    {
                        IReferenceFrame referenceFrame2 = GetReferenceFrame(item);
                        if (referenceFrame2 != null)
                        {
                            sMessage = sMessage + "\r\n" + referenceFrame2.GetName();
                        }
                        else
                        {
                            sMessage += "\r\n null";
                        }
                    }
                }
                sMessage = sMessage + "\r\n\r\n" + DebugPlus.GetStackTrace(8);
                WindowsEvent.Log(sMessage, EventLogEntryType.Information);
            }
            return bIsPositionableInWorldFrame;
        }

        /// <summary>
        /// Looks for a beacon among the positionable frames whose parent is an array, and returns
        /// that array. With several such beacons, the array returned depends on the HashSet
        /// enumeration order.
        /// </summary>
        public bool IsPositionableInArrayFrame(ReferenceFrameUID rfuid, out ReferenceFrameUID rfUIDArray)
        {
            HashSet<ReferenceFrameUID> allPositionableFrames = GetPositionableReferenceFrames(rfuid);
            if (allPositionableFrames != null)
            {
                foreach (ReferenceFrameUID item in allPositionableFrames)
                {
                    if (item is BeaconDeviceUID)
                    {
                        rfUIDArray = GetReferenceFrame(item).GetParentUID();
                        if (rfUIDArray is ArrayReferenceFrameUID)
                        {
                            return true;
                        }
                    }
                }
            }
            // Reached only when no beacon had an array parent, so the out value is reset to null
            // even if the loop assigned a non-array parent.
            rfUIDArray = null;
            return false;
        }

        /// <summary>
        /// Turns each set of frames into a sorted list for the track plot, keeping only sets that
        /// show a vehicle alongside something else or alongside another vehicle.
        /// </summary>
        public List<List<ReferenceFrameUID>> FilterFramesOfReferenceForUI(List<HashSet<ReferenceFrameUID>> allFramesOfReference)
        {
            List<List<ReferenceFrameUID>> result = new List<List<ReferenceFrameUID>>();
            if (allFramesOfReference != null)
            {
                for (int j = 0; j < allFramesOfReference.Count; j++)
                {
                    HashSet<ReferenceFrameUID> allReferenceFrames = allFramesOfReference[j];
                    // Sets with fewer than two frames cannot form a group and are skipped.
                    if (allReferenceFrames.Count != 0 && allReferenceFrames.Count != 1)
                    {
                        List<ReferenceFrameUID> orderedByListOfReferenceFrames = new List<ReferenceFrameUID>();
                        List<ReferenceFrameUID> referenceFramesWithSomethingElse = new List<ReferenceFrameUID>();
                        bool bHasVehicle = false;
                        bool bHasSomethingElse = false;
                        int nrVehicles = 0;
                        // Kept frames are vehicles, vehicle reference points, waypoints, the
                        // world, and beacons not parented by a vehicle. Only whole vehicles raise
                        // nrVehicles, and such a beacon counts both as a vehicle and as something
                        // else.
                        foreach (ReferenceFrameUID frameUID in allReferenceFrames)
                        {
                            bool bValidTrackPlotReferenceFrameType = false;
                            if (frameUID is VehicleReferenceFrameUID)
                            {
                                bValidTrackPlotReferenceFrameType = true;
                                bHasVehicle = true;
                                nrVehicles++;
                            }
                            else if (frameUID is VehicleReferencePointReferenceFrameUID)
                            {
                                bValidTrackPlotReferenceFrameType = true;
                                bHasVehicle = true;
                            }
                            else if (frameUID is WayPointReferenceFrameUID)
                            {
                                bValidTrackPlotReferenceFrameType = true;
                                bHasSomethingElse = true;
                            }
                            else if (frameUID is WorldReferenceFrameUID)
                            {
                                bValidTrackPlotReferenceFrameType = true;
                                bHasSomethingElse = true;
                            }
                            else if (frameUID is BeaconDeviceUID)
                            {
                                IReferenceFrame refFrame = GetReferenceFrame(frameUID);
                                if ((refFrame != null) && !(refFrame.GetParentUID() is VehicleReferenceFrameUID))
                                {
                                    bValidTrackPlotReferenceFrameType = true;
                                    bHasVehicle = true;
                                    bHasSomethingElse = true;
                                }
                            }
                            if (bValidTrackPlotReferenceFrameType)
                            {
                                referenceFramesWithSomethingElse.Add(frameUID);
                            }
                        }
                        if (bHasVehicle)
                        {
                            // A group is kept when it has a vehicle and either a non-vehicle frame
                            // or two vehicles, and still has more than one frame after filtering.
                            // Example: {vehicle, world} is kept and {vehicle, its reference point}
                            // is dropped. A single free beacon with one frame of an unlisted type
                            // is also dropped, because only one frame survives.
                            if (bHasSomethingElse || nrVehicles >= 2)
                            {
                                // Each group is ordered by m_ReferenceFrameUIDSorter before it is
                                // copied into the result.
                                referenceFramesWithSomethingElse.Sort(m_ReferenceFrameUIDSorter);
                                foreach (ReferenceFrameUID frameUID2 in referenceFramesWithSomethingElse)
                                {
                                    orderedByListOfReferenceFrames.Add(frameUID2);
                                }
                                if (orderedByListOfReferenceFrames.Count > 1)
                                {
                                    result.Add(orderedByListOfReferenceFrames);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the manager itself, since the class implements IArchive.
        /// </summary>
        public IArchive GetArchive()
        {
            return this;
        }

        /// <summary>
        /// Returns null when UID is null, when no device provider is set, or when the provider
        /// throws; the exception is logged rather than passed on.
        /// </summary>
        public IDevice GetDevice(DeviceUID UID)
        {
            if (UID == null)
            {
                return null;
            }
            IDevice dev = null;
            try
            {
                if (m_IDeviceProvider != null)
                {
                    dev = m_IDeviceProvider.GetDevice(UID);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 41031);
            }
            return dev;
        }

        /// <summary>
        /// Shared lock for the parent and child links; DeleteNonRecursive takes it in write mode.
        /// </summary>
        public LevelledReaderWriterLockSlim ParentChildLock
        {
            get
            {
                return m_ParentChildLock;
            }
        }

        public bool IsTimeSynchronized
        {
            get
            {
                return m_bIsTimeSynchronised;
            }
            set
            {
                // The previous value is captured before the assignment and passed to every frame's
                // update-rate adjustment.
                bool bWasIsTimeSynchronized = m_bIsTimeSynchronised;
                m_bIsTimeSynchronised = value;

                UpdateUpdateRatesForTimeSync(bWasIsTimeSynchronized);
            }
        }

        public double TimeSyncWindowSeconds
        {
            get
            {
                return m_dTimeSyncWindowSeconds;
            }
            set
            {
                // A new window is applied with the current sync flag passed as the previous state,
                // since the flag itself has not changed.
                m_dTimeSyncWindowSeconds = value;
                UpdateUpdateRatesForTimeSync(m_bIsTimeSynchronised);
            }
        }

        private void UpdateUpdateRatesForTimeSync(bool bWasTimeSynced)
        {
            // Rates change only while time sync is on and the window is a number. Switching sync
            // off, or a NaN window, leaves every frame's rate as it is. Each entry is cast to the
            // ReferenceFrame class.
            if (IsTimeSynchronized && !double.IsNaN(TimeSyncWindowSeconds))
            {
                foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> kvp in m_AllReferenceFrames)
                {
                    (kvp.Value as ReferenceFrame).UpdateUpdateRateForTimeSync(TimeSyncWindowSeconds, bWasTimeSynced);
                }
            }
        }

        public BaseUIDTree JobUIDTree
        {
            get
            {
                return m_JobUIDTree.BaseUIDTree;
            }
        }

        /// <summary>
        /// Write-only property. Assigning the same provider does nothing; a new one moves all five
        /// event subscriptions from the old provider to the new one.
        /// </summary>
        public IDeviceProvider DeviceProviderInterface
        {
            set
            {
                if (m_IDeviceProvider != value)
                {
                    // unSubscribe from old IDeviceProvider
                    if (m_IDeviceProvider != null)
                    {
                        // Unsubscribe failures are logged and do not stop the switch to the new
                        // provider.
                        try
                        {
                            m_IDeviceProvider.UnSubscribeTo_DevicePropertyChanged(DevicePropertiesChangedHandler);
                            m_IDeviceProvider.UnSubscribeTo_OperationalStatusChanged(OperationalStatusChangedHandler);
                            m_IDeviceProvider.UnSubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler);
                            m_IDeviceProvider.UnSubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler);
                            m_IDeviceProvider.UnSubscribeTo_CommunicationControllerPropertyChanged(NavigationControllerPropertiesChangedHandler);
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "", 41027);
                        }
                    }

                    // Resubscribe to new IDeviceProvider
                    m_IDeviceProvider = value;
                    // After subscribing, every group-mode interrogate entry takes the default
                    // transceiver gain and power from the acoustic configuration engine. Entries
                    // are left unchanged when there is no engine, and assigning null only removes
                    // the old subscriptions.
                    if (m_IDeviceProvider != null)
                    {
                        m_IDeviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertiesChangedHandler, 0);
                        m_IDeviceProvider.SubscribeTo_OperationalStatusChanged(OperationalStatusChangedHandler, 0);
                        m_IDeviceProvider.SubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler, 0);
                        m_IDeviceProvider.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler, 0);
                        m_IDeviceProvider.SubscribeTo_CommunicationControllerPropertyChanged(NavigationControllerPropertiesChangedHandler, 0);

                        for (int i = 0; i < m_groupModeInterrogateData.Length; i++)
                        {
                            IAcousticConfigurationEngine acoustConfig = m_IDeviceProvider.GetAcousticConfigurationEngine();
                            if (acoustConfig != null)
                            {
                                int iDefautlRxGain = acoustConfig.GetDefaultTransceiverGain();
                                Range_Power rangePower = acoustConfig.GetDefaultTransceiverPower();

                                m_groupModeInterrogateData[i].TransceiverRxGain = iDefautlRxGain;
                                m_groupModeInterrogateData[i].TransceiverRangePower = rangePower;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Counts uncloaked position-device frames whose device reports a PositionDevice
        /// capability. It calls m_IDeviceProvider directly, so a device provider must already be
        /// set.
        /// </summary>
        private int PositionDevicesCount()
        {
            int nrPositionDevices = 0;
            foreach (ReferenceFrameUID uid in GetAllReferenceFrames())
            {
                if (uid is PositionDeviceUID)
                {
                    IReferenceFrame referenceFrame = GetReferenceFrame(uid);
                    IDevice dev = m_IDeviceProvider.GetDevice(uid as DeviceUID);
                    if ((dev != null) && (referenceFrame != null) && !referenceFrame.GetCloak() && dev.GetDeviceOperationalStatus().ContainsKey(DeviceCapability.Position))
                    {
                        nrPositionDevices++;
                    }
                }
            }
            return nrPositionDevices;
        }

        /// <summary>
        /// Same selection as PositionDevicesCount, further limited to devices whose PositionDevice
        /// capability is currently Available.
        /// </summary>
        private int PositionDevicesAvailableCount()
        {
            int nrPositionDevicesAvailable = 0;
            foreach (ReferenceFrameUID uid in GetAllReferenceFrames())
            {
                if (uid is PositionDeviceUID)
                {
                    IReferenceFrame referenceFrame = GetReferenceFrame(uid);
                    IDevice dev = m_IDeviceProvider.GetDevice(uid as DeviceUID);
                    if ((dev != null) && (referenceFrame != null) && !referenceFrame.GetCloak() && dev.GetDeviceOperationalStatus().ContainsKey(DeviceCapability.Position) && (dev.GetDeviceOperationalStatus()[DeviceCapability.Position].CurrentStatus == CapabilityStatus.Good))
                    {
                        nrPositionDevicesAvailable++;
                    }
                }
            }
            return nrPositionDevicesAvailable;
        }

        /// <summary>
        /// Counts uncloaked beacons in the Tracking state anywhere below an array frame whose
        /// top-level parent is the world.
        /// </summary>
        private int WorldArrayCount()
        {
            int nrBeacons = 0;
            foreach (ReferenceFrameUID uid in GetAllReferenceFrames())
            {
                if ((uid is ArrayReferenceFrameUID) && (GetTopLevelParent(uid) is WorldReferenceFrameUID))
                {
                    GetReferenceFrame(uid);
                    foreach (ReferenceFrameUID item in GetChildrenRecursively(uid))
                    {
                        // Null entries from the recursive child walk are skipped.
                        if (ReferenceFrameUID.ReferenceEquals(item, null) == false)
                        {
                            if (item is BeaconDeviceUID)
                            {
                                IReferenceFrame referenceFrame = GetReferenceFrame(item);
                                if (((referenceFrame != null) && !referenceFrame.GetCloak()) && referenceFrame.Data.State == Tracking.State.Tracking)
                                {
                                    nrBeacons++;
                                }
                            }
                        }
                    }
                }
            }
            return nrBeacons;
        }
    }
}
