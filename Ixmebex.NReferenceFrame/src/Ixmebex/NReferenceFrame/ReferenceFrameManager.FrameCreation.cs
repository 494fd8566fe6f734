/*
 * Grows and prunes the manager's dictionary of reference frames and keeps everything that depends
 * on it up to date. Each creation path (beacon, waypoints, generic frames and devices) takes the
 * parent-child write lock, builds a ReferenceFrame or DeviceReferenceFrame, stores it in
 * m_AllReferenceFrames and adds it to reports. It then tells the tracker's filter manager, the job
 * UID tree and event subscribers. Deletion walks a whole subtree, clears and detaches each frame,
 * removes devices and their observables, then fires matching deleted events. Position devices feed
 * a handler that forwards GPS fixes to every transceiver at most once every ten minutes. The
 * backdrop members load, save and list drawing files, and only accept names that resolve inside
 * the backdrop folder.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.Tracking;
using Ixmebex.UID;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Reference Frame Manager handles all the data interactions using an endless list of Reference Frames with named transformations.
    /// </summary>
    public partial class ReferenceFrameManager : IArchive, IReferenceFrameManager
    {
        /// <summary>
        /// Asks the acoustic configuration engine to build the beacon, then wraps the resulting
        /// device in a DeviceReferenceFrame under dmBSI.VehicleUID, records its observables, colour
        /// and display flags, and announces it. The beacon properties are returned whenever the
        /// engine produced them, even if a later step failed. bDeviceListNeedsUpdating becomes true
        /// only once the frame has been stored and the filter manager told. The power, gain,
        /// channel and turnaround arguments go unchanged to the engine; long.MaxValue for
        /// nUICategory means use the deployment-defined category.
        /// </summary>
        private BeaconProperties CreateBeacon(DM_BeaconSetupInformation dmBSI, DM_BeaconAddressInfo addressInfo, bool bSkipTelemetry,
            out bool bDeviceListNeedsUpdating,
            Range_Power defaultTcvrPower = Range_Power.High, int defaultTcvrGain = 0, bool bRemoteControlDefinesPowerAndGain = false, 
            IChannel specifiedInterrogateChannel = null, IChannel specifiedReplyChannel = null, double dSpecifiedTurnAroundTimeMS = -1, 
            long nUICategory = long.MaxValue, bool bOnTrackingBar = true, bool bOnTextDisplay = true, bool bAutoCreatedNodalBeacon = false)
        {
            // Set before anything else so every early exit, including the catch, reports that no
            // device list change is needed.
            bDeviceListNeedsUpdating = false;
            if (nUICategory == long.MaxValue)
            {
                nUICategory = ReferenceFrameData.UICategoryDefinedByDeployment;
            }

            string devicePrefix = dmBSI.BeaconNamePrefix;
            ReferenceFrameUID deviceUID = null;
            BeaconProperties newBeaconProperties = null;

            // nDebug counts completed steps so a logged exception shows how far creation got; for
            // example a failure inside GetDeviceObservables is logged with nDebug=11, after the
            // increments at each step above it.
            int nDebug = 0;
            try
            {
                bool bDeviceReferenceFrameAdded = false;
                nDebug++;

                ReferenceFrameUID refFrameUID = dmBSI.VehicleUID;

                nDebug++;

                // The engine call, frame construction, storage and the added events all run inside
                // one write lock on the parent-child tree.
                using (ParentChildLock.EnterWrite(33000))
                {
                    nDebug++;

                    // Create a beacon, send it the config and wait for its connection result
                    newBeaconProperties = m_IDeviceProvider.GetAcousticConfigurationEngine().CreateBeacon(
                        addressInfo, dmBSI, bSkipTelemetry, defaultTcvrPower, defaultTcvrGain, bRemoteControlDefinesPowerAndGain, 
                        specifiedInterrogateChannel, specifiedReplyChannel, dSpecifiedTurnAroundTimeMS);

                    if (newBeaconProperties == null)
                    {
                        WindowsEvent.Log("RFM.CreateBeacon() : GetAcousticConfigurationEngine().CreateBeacon returned null UID");
                    }

                    nDebug++;

                    if (newBeaconProperties != null)
                    {
                        deviceUID = newBeaconProperties.DeviceUID;
                        if (deviceUID != null)
                        {
                            IDevice device = m_IDeviceProvider.GetDevice(deviceUID as DeviceUID);
                            if (device != null)
                            {
                                nDebug++;

                                // The device is named from the beacon name prefix read from dmBSI
                                // before the engine call.
                                device.SetName(devicePrefix);

                                nDebug++;

                                // Here I'm updating the INS parameters in case there was an INS that I have just added.
                                UpdateINSParameters();

                                nDebug++;

                                // The parent is dmBSI.VehicleUID as given, so the beacon frame is
                                // placed directly under that UID.
                                ReferenceFrame newBeacon = new DeviceReferenceFrame(this, deviceUID, refFrameUID);
                                if (newBeacon != null)
                                {
                                    nDebug++;

                                    // Name and beacon prefix are copied into the frame data from
                                    // the frame's own getters, so Data matches what the new frame
                                    // reports.
                                    newBeacon.Data.Name = newBeacon.GetName();

                                    nDebug++;

                                    newBeacon.Data.BeaconPrefix = (newBeacon as DeviceReferenceFrame).GetBeaconPrefix();

                                    nDebug++;

                                    newBeacon.Data.UICategory = nUICategory;

                                    nDebug++;

                                    HashSet<Type> Observables = device.GetDeviceObservables();
                                    nDebug++;

                                    // Stores a bag holding the device's observable types keyed by
                                    // its device UID; DeleteRecursive removes the entry when the
                                    // device frame is deleted.
                                    m_ObservablesDictionary[deviceUID as DeviceUID]
                                        = new ConcurrentBag<Type>(Observables);

                                    nDebug++;

                                    // Beacons on a vehicle go straight to Calibrated without
                                    // raising an event; in CreateCommon only array parents can
                                    // start a beacon Calibrating.
                                    if (refFrameUID is VehicleReferenceFrameUID)
                                    {
                                        // Calibration offset defines an offset between the transceiver and the Vehicle Reference Point
                                        // There's not a great way to set this at the moment.
                                        // For now, default all transceivers on vehicles to not defining this
                                        newBeacon.SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState.Calibrated);
                                    }

                                    nDebug++;

                                    m_AllReferenceFrames.Add(deviceUID, newBeacon);

                                    nDebug++;

                                    // Provide an appropriate starting color
                                    Color colorForDevice = newBeacon.AssignNewColorForDevice();

                                    nDebug++;

                                    newBeacon.SetKeyColor(colorForDevice);

                                    newBeacon.SetIsOnTrackingBar(bOnTrackingBar);
                                    newBeacon.SetIsOnTextDisplay(bOnTextDisplay);

                                    if (bAutoCreatedNodalBeacon)
                                    {
                                        // Sets the last time observations were received to now, so it acts as if it's a normal beacon
                                        newBeacon.LastRangeReceived = PCInstrumentTime.Now;
                                    }
                                    // The flag is recorded for every beacon, false included, while
                                    // LastRangeReceived is only set for auto-created nodal
                                    // beacons.
                                    newBeacon.SetIsAutoCreatedNodalBeacon(bAutoCreatedNodalBeacon);

                                    nDebug++;

                                    // Reports are updated and enabled before any added event is
                                    // raised.
                                    AddReferenceFrameToAllReports(deviceUID);
                                    EnableReportsForNewBeacon(deviceUID);

                                    nDebug++;

                                    ReferenceFrameAddedEventArgs e = new ReferenceFrameAddedEventArgs(deviceUID);

                                    nDebug++;

                                    // The filter manager is told before the general added event
                                    // and before the success flag is set; unlike CreateCommon,
                                    // these events fire while the write lock is still held.
                                    m_Tracker.FilterManagerInterface.ReferenceFrameAddedEventHandler(this, new List<EventArgs> { e });

                                    bDeviceReferenceFrameAdded = true;

                                    nDebug++;

                                    FireReferenceFrameAdded(e);

                                    nDebug++;
                                    // Refreshes the selectable activity devices for the beacon
                                    // itself; a vehicle parent is refreshed separately below.
                                    UpdateAvailablePitchRollHeadingDepthDevices(deviceUID);

                                    nDebug++;

                                    // If it's a beacon on a vehicle we need to update the devices list there also in case this new one added should be in the list
                                    if (refFrameUID is VehicleReferenceFrameUID)
                                    {
                                        UpdateAvailablePitchRollHeadingDepthDevices(refFrameUID);
                                    }

                                    nDebug++;
                                }
                                else
                                {
                                    WindowsEvent.Log("RFM.CreateBeacon() : new ReferenceFrame returned null");
                                }
                            }
                            else
                            {
                                WindowsEvent.Log("RFM.CreateBeacon() : m_IDeviceProvider.GetDevice() returned null");
                            }
                        }
                        else
                        {
                            WindowsEvent.Log("RFM.CreateBeacon() : rfUID set by beaconProperties.DeviceUID is set to null");
                        }
                    }
                }

                // Only reached with the flag set when the frame was stored and announced without
                // an exception.
                if (bDeviceReferenceFrameAdded)
                {
                    nDebug++;
                    bDeviceListNeedsUpdating = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, so the caller gets whatever properties
                // exist and a false update flag.
                WindowsEvent.Log(ex, "nDebug=" + nDebug.ToString());
            }

            return newBeaconProperties;
        }

        /// <summary>
        /// Creates a list of reference frames passed the WayPoint info and sets them
        /// </summary>
        /// <param name="parentRFUID">The parent for the reference frame</param>
        /// <param name="wayPointInfoList">The collection of info objects defining the attributes for this reference frame</param>
        /// <returns>List of reference frame uid's created</returns>
        public List<ReferenceFrameUID> CreateWayPoints(ReferenceFrameUID parentRFUID, List<WayPointInfo> wayPointInfoList)
        {
            List<ReferenceFrameUID> newUIDList = new List<ReferenceFrameUID>();

            // Each waypoint gets its own freshly generated WayPointReferenceFrameUID and its own
            // short write lock, so the lock is released between waypoints. A null list throws at
            // Count; an empty list returns an empty list with no reports or events.
            for (int i = 0; i < wayPointInfoList.Count; i++)
            {
               WayPointInfo wpInfoThis = wayPointInfoList[i];

               //Generate the UID for this reference frame
               ReferenceFrameUID refFrameUID = BaseUID.GenerateReferenceFrameUID(typeof(WayPointReferenceFrameUID));

               using (ParentChildLock.EnterWrite(33000))
               {
                   ReferenceFrame wp = new ReferenceFrame(this, wpInfoThis.Name, refFrameUID, parentRFUID);
                   // The third offset is the negated depth: a waypoint with Depth 12 gets a
                   // vertical offset of -12 from its parent.
                   wp.SetDistanceFromParent(wpInfoThis.Eastings, wpInfoThis.Northings, -wpInfoThis.Depth);
                   m_AllReferenceFrames.Add(refFrameUID, wp);
                   newUIDList.Add(refFrameUID);
               }
            }

            // Reports, the job tree and the events are handled once for the whole batch, and the
            // bulk-added event carries every new UID.
            if (newUIDList != null && newUIDList.Count > 0)
            {
                // Includes it in all reports (Real-time, Editor Data and time series)
                AddReferenceFramesToAllReports(newUIDList);

                // The job tree is rebuilt in full before the filter manager and subscribers hear
                // of the new frames.
                m_JobUIDTree.BuildJobTree();
                ReferenceFrameBulkAddedEventArgs e = new ReferenceFrameBulkAddedEventArgs(newUIDList);
                m_Tracker.FilterManagerInterface.ReferenceFrameBulkAddedEventHandler(this, new List<EventArgs> { e });

                FireReferenceFrameBulkAdded(e);
            }

            return newUIDList;
        }

        /// <summary>
        /// CreateNewDeviceInformation version
        /// Create a new ReferenceFrame or DeviceReferenceFrame of the specified type and default properties.
        /// If the reference frame type is a Device, then a new device is also created of the correct type.
        /// In this case the CreateNewDeviceInformation argument is used to pass additional device information in from the ConfigurationManager
        /// </summary>
        /// <param name="incomingParentUID">The parent for the reference frame</param>
        /// <param name="refFrameType">The device type of the reference frame. Please use typeof()</param>
        /// <param name="cndi">The information for the new device</param>
        /// <returns>UID of reference frame</returns>
        public ReferenceFrameUID Create(ReferenceFrameUID incomingParentUID, Type refFrameType, global::DeviceManager.Interface.CreateNewDeviceInformation cndi)
        {
            // A transceiver that sits on another device is created in two steps. The recursive
            // call first creates the associated device under the original parent, then the
            // transceiver becomes its child and records that UID in cndi. If the recursive call
            // returns null, the transceiver falls back to the original parent.
            if ((refFrameType == typeof(TransceiverDeviceUID)) && (cndi != null && cndi.HasAssociatedDevice))
            {
                // Need to create the Position or Heading or wherever a transceiver also is, so we can use it as the parent for creating the transcever.
                ReferenceFrameUID parentUID = Create(incomingParentUID, cndi.AssociatedDeviceType, cndi);

                if (parentUID != null)
                {
                    incomingParentUID = parentUID;
                    cndi.AssociatedDeviceUID = parentUID as DeviceUID;
                }
            }

            // For device types this generated UID is discarded and replaced by the one
            // CreateDevice returns, which may be null.
            ReferenceFrameUID refFrameUID = BaseUID.GenerateReferenceFrameUID(refFrameType);

            ReferenceFrameUID parentRFUID = null;
            if (incomingParentUID != null)
                parentRFUID = incomingParentUID;

            bool bDeviceReferenceFrameAdded = (IsDeviceReferenceFrameType(refFrameType));
            if (bDeviceReferenceFrameAdded)
            {
                refFrameUID = CreateDevice(refFrameType, cndi);

                if (refFrameUID != null)
                {
                    IDevice iDevice = m_IDeviceProvider.GetDevice(refFrameUID as DeviceUID);
                    if (iDevice != null)
                    {
                        DeviceProperties ip = iDevice.GetPropertiesCopy();
                        if (parentRFUID == null || parentRFUID is SurfaceVesselReferenceFrameUID)
                        {
                            ip.IsSubsea = false;
                        }
                    }
                }
            }

            // A null refFrameUID reaches CreateCommon, which then stores nothing and fires no
            // added events.
            CreateCommon(refFrameType, refFrameUID, parentRFUID, bDeviceReferenceFrameAdded);

            // Deployment machines and GPS position devices are paired up again whenever either
            // kind is added through this overload.
            if (refFrameUID?.GetType() == typeof(DeploymentMachineDeviceUID) || refFrameUID?.GetType() == typeof(PositionDeviceUID))
            {
                AssociateDeploymentMachinesAndGpsDevices();
            }

            return refFrameUID;
        }


        /// <summary>
        /// Create a new ReferenceFrame or DeviceReferenceFrame of the specified type and default properties.
        /// If the reference frame type is a Device, then a new device is also created of the correct type.
        /// Presupport device creation before ReferenceFrame creation
        /// </summary>
        /// <param name="incomingParentUID">The parent for the reference frame</param>
        /// <param name="refFrameType">The device type of the reference frame. Please use typeof()</param>
        /// <returns>UID of reference frame</returns>
        public ReferenceFrameUID Create(ReferenceFrameUID incomingParentUID, Type refFrameType)
        {
            // Generate the UID for this reference frame
            ReferenceFrameUID refFrameUID = BaseUID.GenerateReferenceFrameUID(refFrameType);

            ReferenceFrameUID parentRFUID = null;

            if (incomingParentUID != null)
                parentRFUID = incomingParentUID;

            // Same flow as the overload taking CreateNewDeviceInformation, but without the
            // associated-device step or the deployment machine pairing; CreateDevice receives only
            // the type.
            bool bIsDeviceReferenceFrameType = IsDeviceReferenceFrameType(refFrameType);

            if (bIsDeviceReferenceFrameType)
            {
                // The UID from CreateDevice replaces the generated one; a null result means no
                // frame is stored.
                refFrameUID = CreateDevice(refFrameType);
            }

            CreateCommon(refFrameType, refFrameUID, parentRFUID, bIsDeviceReferenceFrameType);

            return refFrameUID;
        }

        /// <summary>
        /// Shared tail of both Create overloads. Under the write lock it builds the frame, applies
        /// defaults that depend on the parent and the device type, stores it and refreshes state on
        /// the parent. After the lock it announces the addition. The two flags carry results out of
        /// the lock so the events fire after it is released. The activity-device refreshes, gyro
        /// check and INS update run even when nothing was stored.
        /// </summary>
        private void CreateCommon(Type refFrameType, ReferenceFrameUID rfUID, ReferenceFrameUID parentRFUID, bool bIsDeviceReferenceFrameType)
        {
            // Flag to inform FireDeviceListChangedEvent subscribers from transceiver creation
            bool bListChanged = false;
            // Flag to inform FireReferenceFrameAdded subscribers from transceiver creation
            bool bReferenceFrameAdded = false;

            ReferenceFrame newRF = null;

            using (ParentChildLock.EnterWrite(33000))
            {
                if (bIsDeviceReferenceFrameType)
                {
                    // A device type with a null UID leaves newRF null; the rfUID null check
                    // further down then skips storing and announcing it.
                    if (rfUID != null)
                    {
                        newRF = new DeviceReferenceFrame(this, rfUID, parentRFUID);
                        newRF.Data.Name = newRF.GetName();
                        newRF.Data.BeaconPrefix = (newRF as DeviceReferenceFrame).GetBeaconPrefix();
                        bListChanged = true;

                        IDevice iDevice = GetDevice(rfUID as DeviceUID);
                        if (iDevice != null)
                        {
                            HashSet<Type> Observables = iDevice.GetDeviceObservables();
                            // Only INS and ScoutAHRS devices have their observables recorded at
                            // this point; the comment below explains why it must happen early.
                            if (rfUID.GetType() == typeof(INSDeviceUID) || rfUID.GetType() == typeof(ScoutAHRSDeviceUID))
                            {
                                m_ObservablesDictionary[rfUID as DeviceUID] =
                                    new ConcurrentBag<Type>(Observables);
                            }

                            // Contrary to the rest of the reference frames, the devices have observables and their lifespan
                            // extends beyond that of the reference frame (where they can be passed onwards)
                            // The observables dictionary does not get priority when SelectDevicesBasedOnJobUIDTree() is called so need to ensure it is updated early here.

                            if (rfUID?.GetType() == typeof(TransceiverDeviceUID))
                            {
                                // For the three gyro transceiver models the device gets a callback
                                // into the new frame, through which it can set the gyro
                                // transceiver offset.
                                if (iDevice.DeviceType == typeof(GyroHPT) || iDevice.DeviceType == typeof(Ixmebex.DeviceManager.Impl.Devices.HPT2000) ||
                                    iDevice.DeviceType == typeof(Ixmebex.DeviceManager.Impl.Devices.HPT3000))
                                {
                                    (iDevice as ITransceiver).SetGyroUsblOffsetCallback = newRF.SetGyroTransceiverOffset;
                                }
                            }

                            if (rfUID?.GetType() == typeof(PositionDeviceUID))
                            {
                                // Every position device feeds PositionObservationHandler, which
                                // forwards GPS fixes to all transceivers.
                                iDevice.SubscribeTo_DeviceObservations(PositionObservationHandler, 60000L);
                            }

                            if (rfUID != null && rfUID is BeaconDeviceUID)
                            {
                                // On a BeaconGroup / Array root, and if we are added to the tracking bar, start us off in a calibrating state
                                // Otherwise start us off asleep until IncludeNextBeaconWithRange() is called
                                if (parentRFUID is ArrayReferenceFrameUID)
                                {
                                    // Beacons under an array start Calibrating when
                                    // CanSetBeaconToCalibrating allows it, otherwise Calibrated;
                                    // beacons under a vehicle start Calibrated; any other parent
                                    // leaves the frame's initial state. None of these raise an
                                    // event.
                                    if (CanSetBeaconToCalibrating(rfUID as BeaconDeviceUID, false))
                                    {
                                        newRF.SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState.Calibrating);
                                    }
                                    else
                                    {
                                        newRF.SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState.Calibrated);
                                    }
                                }
                                else if (parentRFUID is VehicleReferenceFrameUID)
                                {
                                    // Start the beacon off into non operation mode, otherwise the beacon would always be going off all the time
                                    // once any telemetry priority was set for it
                                    newRF.SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState.Calibrated);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Plain frames are named by GenerateName from their type, while device frames
                    // take their name from the frame's GetName.
                    newRF = new ReferenceFrame(this, GenerateName(refFrameType), rfUID, parentRFUID);

                    if (rfUID is VehicleReferencePointReferenceFrameUID)
                    {
                        // Provide a default RP offset so the parent RP doesn't start off sitting on top of the vehicle RP
                        // However this is not ideal
                        newRF.SetDistanceFromParent(0, 5, 0);
                    }
                }

                if (rfUID != null)
                {
                    // From here on rfUID is non-null.
                    m_AllReferenceFrames.Add(rfUID, newRF);

                    // A null or unknown parent gives parentRf null, which skips the update rate
                    // step and the parent auto-selection below.
                    ReferenceFrame parentRf = GetReferenceFrame(parentRFUID) as ReferenceFrame;
                    if (parentRf != null)
                    {
                        if (rfUID is TransceiverDeviceUID)
                        {
                            // UpdateUpdateRate handles updating all child transceivers too if needed
                            UpdateDeviceUpdateRate(parentRf, TimeSpan.FromSeconds(parentRf.GetUpdateRateSeconds()));
                        }
                    }

                    // Cloak (Hide) any received GPS devices when GPS is not enabled.
                    // Cloak Ultrashorts, when USBLs are not enabled.
                    if (rfUID is DeviceUID deviceUID)
                    {
                        // Cloak is only ever set to true here, never cleared, so a frame hidden by
                        // either rule stays hidden.
                        if (rfUID is PositionDeviceUID && !IsItPermissableToEnableGPS())
                        {
                            newRF.Data.Cloak = true;
                        }

                        if (rfUID is TransceiverDeviceUID && !IsItPermissableToEnableUSBLTransceiver(rfUID))
                        {
                            newRF.Data.Cloak = true;
                        }

                        // A transceiver gets a key colour only when its current settings imply
                        // responder mode; a beacon that is not a transceiver always gets one;
                        // other devices are not given one here.
                        ITransceiver transceiver = m_IDeviceProvider.GetDevice(deviceUID) as ITransceiver;
                        bool isResponder = false;

                        if (transceiver != null)
                        {
                            isResponder = transceiver.GetCurrentSettings().ImpliedResponderMode;
                        }
                        else if (deviceUID is BeaconDeviceUID)
                        {
                            // This should never be a IxmebexOnlyDevice because it looks that way to Tracker but it would be if this is called from RFM, and not Tracker
                            isResponder = true;
                        }

                        // Need to decide what color to give it. Responder devices should give up a color for their children. Non responder devices don't know about any children
                        if (isResponder)
                        {
                            try
                            {
                                // Colour failures are logged and do not stop the frame being
                                // stored or announced.
                                Color colorForDevice = newRF.AssignNewColorForDevice();
                                newRF.SetKeyColor(colorForDevice);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }
                        }
                    }

                    // Auto associate mooring shape file if the parent UID is null (ie, it's a root device)
                    if (parentRFUID == null)
                    {
                        // Root frames get the default shape file for their UID type; only a
                        // non-empty name is applied, so a zero-length result leaves the frame
                        // unchanged.
                        string shapeFileText = GetShapeFileName(rfUID.GetType());
                        if (shapeFileText.Length > 0)
                        {
                            newRF.SetEditorDataShapeFileName(shapeFileText);
                        }
                    }

                    // The same responder test is applied to devices on vehicles, with surface
                    // vessels excluded.
                    if (parentRFUID is VehicleReferenceFrameUID && !(parentRFUID is SurfaceVesselReferenceFrameUID) && rfUID is DeviceUID regularDeviceUID)
                    {
                        // We need to pick a color I think heh, if it's on a remote controlled vehicle
                        ITransceiver transceiver = m_IDeviceProvider.GetDevice(regularDeviceUID) as ITransceiver;
                        bool isResponder = false;

                        if (transceiver != null)
                        {
                            isResponder = transceiver.GetCurrentSettings().ImpliedResponderMode;
                        }
                        else if (regularDeviceUID is BeaconDeviceUID)
                        {
                            // This should never be a IxmebexOnlyDevice because it looks that way to Tracker but it would be if this is called from RFM, and not Tracker
                            isResponder = true;
                        }

                        // Need to decide what color to give it. Responder devices should give up a color for their children. Non responder devices don't know about any children
                        if (isResponder)
                        {
                            try
                            {
                                Color colorForDevice = newRF.AssignNewColorForDevice();
                                newRF.SetKeyColor(colorForDevice);
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex);
                            }
                        }
                    }
                    AddReferenceFrameToAllReports(rfUID);

                    // What should be the pitch roll and heading devices for this vehicle?
                    // If none are assigned auto select what.
                    if (parentRf != null)
                    {
                        // Auto-selection reruns for the parent after the child is stored, so the
                        // new child is among the candidates for pitch, roll, heading and depth.
                        AutoSelectPitchRollHeadingDevices(parentRf.GetUID());
                        AutoSelectDepthDevices(parentRf.GetUID());

                        // Fire a notification on the parent ReferenceFrame to indicate it's possible ShortestWaterPath has changed.
                        // This event will be ignored by all view areas other than the SOF as this property is not exposed elsewhere.
                        // This will sometimes duplicate updates for ReferenceFramesEditable report, all subscribers must be idempotent.
                        ReferenceFrameChangedEventArgs eventArgs = new ReferenceFrameChangedEventArgs(parentRf.GetUID(), ReferenceFramePropertyField.Any);
                        // The change is raised both through the manager and through the parent
                        // frame with ReferenceFramePropertyField.Any, passing true to both.
                        OnReferenceFrameChanged(this, new List<EventArgs> { eventArgs }, true);
                        parentRf.FireReferenceFrameChanged(eventArgs, true);
                    }

                    // Assign some default states based on the context of this reference frame, before an initial configuration has loaded
                    if (rfUID is BeaconGroupReferenceFrameUID || rfUID is WorldReferenceFrameUID || rfUID is DPRefWayPointReferenceFrameUID)
                    {
                        // Beacon groups, the world frame and DP reference waypoints start
                        // Operational; all other frames keep their initial state.
                        newRF.Data.State = State.Operational;
                    }

                    if (rfUID is TransceiverDeviceUID)
                    {
                        // Both compatibility configuration passes run inside the lock each time a
                        // transceiver is added.
                        ConfigureFor5G6GCompatibility();

                        ConfigureForFrequencyCompatibility();
                    }

                    bReferenceFrameAdded = true;
                }
            }

            // Needs to fire from outside the ParentChildLock
            if (bReferenceFrameAdded)
            {
                // Order after the lock: filter manager first, then the job tree, then general
                // subscribers.
                ReferenceFrameAddedEventArgs e = new ReferenceFrameAddedEventArgs(rfUID);
                m_Tracker.FilterManagerInterface.ReferenceFrameAddedEventHandler(this, new List<EventArgs> { e });

                // Build the job tree
                m_JobUIDTree.ReferenceFrameAddedHandler(this, new List<EventArgs> { e });

                FireReferenceFrameAdded(e);
            }

            // A vehicle or beacon created may influence what can be selected as activity devices, so we need to know about it
            if (rfUID is VehicleReferenceFrameUID || rfUID is BeaconDeviceUID)
            {
                UpdateAvailablePitchRollHeadingDepthDevices(rfUID);
            }

            // Also if the parent is a vehicle, even though we've probably already updated for the child,
            // this is to allow for things like hardware vehicle wells where we don't get something in the 'if' above, but it should still refresh anyway
            if (parentRFUID is VehicleReferenceFrameUID)
            {
                UpdateAvailablePitchRollHeadingDepthDevices(parentRFUID);
            }

            // Set for any device frame that was built, so a device creation that returned a null
            // UID raises no device list change.
            if (bListChanged)
            {
                FireDeviceListChangedEvent();
            }

            // Both checks run after every creation, whatever the frame type.
            CheckGyroCompattsHaveBSMEnabled();
            
            UpdateINSParameters();
        }

        // Callback routine for Xsens GPS data can be updated from a Xing network
        private void PositionObservationHandler(object sender, IList<EventArgs> ealist)
        {
            // Throttle: if the last fix was forwarded at time t, any observation before t plus 10
            // minutes returns at once; the time is only advanced when a fix reached a transceiver.
            if (PCInstrumentTime.Now < m_timeOfLastXsensPositionUpdate + TimeSpan.FromMinutes(10))
            {
                return;
            }

            // Check to see whether this observation has a GPS position or not
            GPSLatLongObs gpsContinuousNorthEastObs = null;

            // Takes the first GPSLatLongObs found across all event args; later fixes in the same
            // batch are ignored and args of other types are skipped.
            foreach (EventArgs ea in ealist)
            {
                DeviceObservationEventArgs bpea = ea as DeviceObservationEventArgs;
                if (bpea == null)
                {
                    continue;
                }
                foreach (IDataItem i in bpea.DeviceObservations)
                {
                    // Check to see if this is a fixed point position observation
                    GPSLatLongObs gpsLatLong = i as GPSLatLongObs;
                    if (gpsLatLong != null)
                    {
                        gpsContinuousNorthEastObs = gpsLatLong;
                        break;
                    }
                }

                if (gpsContinuousNorthEastObs != null)
                {
                    break;
                }
            }

            if (gpsContinuousNorthEastObs != null)
            {
                // The fix goes to every transceiver device in the manager, whichever position
                // device sent it.
                List<ReferenceFrameUID> refFrameUIDList = GetAllReferenceFrames();
                foreach (ReferenceFrameUID rfuid in refFrameUIDList)
                {
                    TransceiverDeviceUID tudUid = rfuid as TransceiverDeviceUID;
                    if (tudUid == null)
                    {
                        continue;
                    }

                    if (m_IDeviceProvider.GetDevice(tudUid) is ITransceiver trans)
                    {
                        trans.UpdatePositionOfXsens(gpsContinuousNorthEastObs);
                        // Because the time is set inside the loop, it only moves when at least one
                        // transceiver exists; with none, every later observation passes the
                        // throttle and is checked again.
                        m_timeOfLastXsensPositionUpdate = PCInstrumentTime.Now;
                    }
                }
            }
        }


        /// <summary>
        /// Allows the setting of a new parent and hence heritage or one of many reference frames
        /// When a job tree changing operation is being done, we want to be more clever about re-using UIDs
        /// for the job tree (so it's not a totally different structure every time).
        /// If we didn't do this, the LoadedView will have a problem with the TreeNode selection losing focus
        /// </summary>
        /// <param name="bPleaseUpdateJobUIDTreeForMe">Updates Job UID Tree</param>
        /// <param name="childUID">the child reference frame UID</param>
        /// <param name="newParentUID">reference frame UID to set as parent</param>
        public void SetParent(bool bPleaseUpdateJobUIDTreeForMe, ReferenceFrameUID childUID, ReferenceFrameUID newParentUID)
        {
            // A null child is ignored; a null parent is passed through, which DeleteRecursive uses
            // to detach frames.
            if (childUID == null)
            {
                return;
            }

            using (ParentChildLock.EnterWrite(33000))
            {
                // Beacons go through ReParentBeacon with false as the last argument, other frames
                // through ReParent with true. DeleteRecursive calls this method while already
                // holding the same write lock.
                if (childUID is BeaconDeviceUID)
                {
                    ReParentBeacon(bPleaseUpdateJobUIDTreeForMe, childUID, newParentUID, false);
                }
                else
                {
                    ReParent(bPleaseUpdateJobUIDTreeForMe, childUID, newParentUID, true);
                }
            }
        }

        /// <summary>
        /// Sets parent reference frame uid.
        /// </summary>
        /// <param name="bPleaseUpdateJobUIDTreeForMe">Updates Job UID Tree</param>
        /// <param name="beacons">The child reference frames UID</param>
        /// <param name="destination">The parent reference frame UID</param>
        /// <returns>Sets parent parent UID</returns>
        public ReferenceFrameUID SetParentForBeacons(bool bPleaseUpdateJobUIDTreeForMe, List<BeaconDeviceUID> beacons, ReferenceFrameUID destination)
        {
            ReferenceFrameUID beaconParentUID = null;

            using (ParentChildLock.EnterWrite(33000))
            {
                // Null or empty input does nothing and returns null.
                if (beacons != null && beacons.Count > 0)
                {
                    // For the new-array placeholder, the first beacon's ReParentBeacon call
                    // returns the parent UID it used, and the remaining beacons are moved under
                    // that UID, so all of them end up together. The last argument is true only for
                    // the beacon at index 1000.
                    if (destination is ArrayReferenceFrameUID && destination.Value == ReferenceFrameData.UIidNewArray)
                    {
                        beaconParentUID = ReParentBeacon(bPleaseUpdateJobUIDTreeForMe, beacons[0], destination, false);
                        for (int i = 1; i < beacons.Count; i++)
                        {
                            ReParentBeacon(bPleaseUpdateJobUIDTreeForMe, beacons[i], beaconParentUID, (1000 == i));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < beacons.Count; i++)
                        {
                            ReParentBeacon(bPleaseUpdateJobUIDTreeForMe, beacons[i], destination, false);
                        }

                        // For any other destination every beacon is moved there and the
                        // destination itself is returned.
                        beaconParentUID = destination;
                    }
                }
            }

            return beaconParentUID;
        }

        /// <summary>
        /// Returns the file name of the background drawing being used by the reference frame editor.
        /// null indicates "No File"
        /// </summary>
        /// <returns>"No File" or the file name</returns>
        public String GetEditorDataBackdropFileName()
        {
            return RFMData.EditorDataBackdropFileName;
        }

        /// <summary>
        /// Sets the file name of the background drawing to use in the reference frame editor. null or "No File" indicates no file is to be used.
        /// </summary>
        public void SetEditorDataBackdropFileName(String fileName)
        {
            // Only a real change stores the value and raises EditorDataBackdropFilename; the
            // string comparison is case-sensitive, so a name differing only in case counts as a
            // change.
            if (RFMData.EditorDataBackdropFileName != fileName)
            {
                SetEditorDataBackdropFileName_NoFire(fileName);
                var eventArgs = new ReferenceFrameManagerChangedEventArgs(
                    ReferenceFrameManagerPropertyField.EditorDataBackdropFilename);
                FireReferenceFrameManagerChanged(eventArgs, true);
            }
        }

        /// <summary>
        /// Returns the constant offset of the background drawing used by the reference frame editor.
        /// </summary>
        public PointF GetEditorDataBackdropOffset()
        {
            return RFMData.EditorDataBackdropOffset;
        }

        /// <summary>
        /// Sets the constant offset of the whole background drawing to use in the reference frame editor.
        /// </summary>
        public void SetEditorDataBackdropOffset(PointF value)
        {
            // PointF equality compares both coordinates exactly, so any difference in either one
            // stores the value and raises EditorDataBackdropOffset.
            if (RFMData.EditorDataBackdropOffset != value)
            {
                SetEditorDataBackdropOffset_NoFire(value);
                var eventArgs = new ReferenceFrameManagerChangedEventArgs(
                    ReferenceFrameManagerPropertyField.EditorDataBackdropOffset);
                FireReferenceFrameManagerChanged(eventArgs, true);
            }
        }

        /// <summary>
        /// Sets the internal value without firing an event for the change of the editor dxf file currently being used.
        /// </summary>
        private void SetEditorDataBackdropFileName_NoFire(String value)
        {
            String localFileName = value;

            // The name is stored before the file is read, so it is updated even when loading
            // fails.
            RFMData.EditorDataBackdropFileName = localFileName;

            // Choosing NoFile clears the cached drawing text and stops.
            if (RFMData.EditorDataBackdropFileName == NoFile)
            {
                RFMData.EditorDataBackdropAsString = String.Empty;

                return;
            }

            // A null or empty name, a missing file or a failed read leaves the cached drawing
            // text empty.
            RFMData.EditorDataBackdropAsString = String.Empty;
            if (!String.IsNullOrEmpty(localFileName))
            {
                try
                {
                    String file = GetBackdropFilePath(localFileName);
                    if (File.Exists(file))
                    {
                        RFMData.EditorDataBackdropAsString = File.ReadAllText(file);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including the ArgumentException for names outside the folder,
                    // is logged with 41022 and not rethrown.
                    WindowsEvent.Log(ex, "", 41022);
                }
            }
        }

        /// <summary>
        /// Sets the internal value without firing an event for the change of the editor dxf file constant offset;
        /// </summary>
        private void SetEditorDataBackdropOffset_NoFire(PointF value)
        {
            RFMData.EditorDataBackdropOffset = value;
        }

        /// <summary>
        /// Save backdrop file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="content">The file content.</param>
        /// <returns>The local full file name.</returns>
        public string SaveBackdropFile(string fileName, string content)
        {
            // A name that escapes the backdrop folder throws before anything is written; an
            // existing file is overwritten, and IO errors reach the caller.
            string localFileName = GetBackdropFilePath(fileName);

            File.WriteAllText(localFileName, content);

            // The returned path is the folder and name as concatenated, not the normalised full
            // path.
            return localFileName;
        }

        /// <summary>
        /// Returns a list of all the dxf file names in the folder. The file names are provided on their own without any path attached
        /// </summary>
        /// <returns>List of file names as strings</returns>
        public List<IFileDetails> GetAvailableBackdropFileNames()
        {
            List<IFileDetails> availableFileNames = new List<IFileDetails>();

            // The NoFile choice always comes first, dated DateTime.MinValue so it never looks
            // newer than a real file.
            availableFileNames.Add(new ShapeFileDetails(NoFile, DateTime.MinValue));

            DirectoryInfo dirInfo = new DirectoryInfo(m_BackdropFileFolder);

            // A missing folder yields just the NoFile entry; otherwise only *.dxf files directly
            // in the folder are listed, named without their extension.
            if (dirInfo.Exists)
            {
                string searchStr = "*.dxf";
                foreach (FileInfo fileInfo in dirInfo.GetFiles(searchStr, SearchOption.TopDirectoryOnly))
                {
                    ShapeFileDetails sfd = new ShapeFileDetails(Path.GetFileNameWithoutExtension(fileInfo.Name),
                        fileInfo.LastWriteTime);
                    availableFileNames.Add(sfd);
                }
            }

            return availableFileNames;
        }

        /// <summary>
        /// Get editor data backdrop as string.
        /// </summary>
        /// <returns>The editor data backdrop</returns>
        public string GetEditorDataBackdropAsString()
        {
            return RFMData.EditorDataBackdropAsString;
        }

        /// <summary>
        /// Reads the named file fresh on every call without touching the cached backdrop text; a
        /// missing file or a name outside the folder throws to the caller.
        /// </summary>
        public string GetEditorDataBackdropAsString(string localFileName)
        {
            return File.ReadAllText(GetBackdropFilePath(localFileName));
        }

        /// <summary>
        /// Builds the path of a backdrop file and ensures it lies within the backdrop file folder.
        /// </summary>
        private string GetBackdropFilePath(string fileName)
        {
            // The folder and name are joined by plain concatenation, so the folder string needs a
            // trailing separator. Appending an underscore before GetDirectoryName yields the
            // folder itself: D:\Data\Backdrops\ gives D:\Data\Backdrops, and the prefix becomes
            // D:\Data\Backdrops\ again.
            string filePath = m_BackdropFileFolder + fileName;
            string baseDir = Path.GetDirectoryName(Path.GetFullPath(m_BackdropFileFolder + "_")) ?? string.Empty;
            string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(filePath);
            // Example: ..\x.dxf resolves to D:\Data\x.dxf, which lacks the prefix and throws. An
            // empty name resolves to the folder itself, whose length equals the prefix length, and
            // also throws. The prefix test ignores case.
            if (fullPath.Length <= prefix.Length || !fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The file name must refer to a file within the backdrop file folder.", nameof(fileName));
            }
            // The unnormalised combined path is returned; the full path is only used for the
            // check.
            return filePath;
        }

        /// <summary>
        /// Delete any associated Depth Threshold Reference Frames
        /// that use this object (likely going to be a node/anchor) being deleted.
        /// </summary>
        private void DeleteAssociatedDepthThresholdReferenceFrames(ReferenceFrameUID objectBeingDeleted)
        {
            // Scans every depth threshold frame and deletes, with its subtree, each one whose
            // monitored object is the frame being deleted. DeleteRecursive calls this for every
            // frame it removes, so these deletions nest inside the outer one while its write lock
            // is held.
            List<ReferenceFrameUID> rfDepthThresholdList = GetReferenceFramesByType(typeof(DepthThresholdReferenceFrameUID));
            foreach (ReferenceFrameUID rfUID in rfDepthThresholdList)
            {
                IReferenceFrame refFrame = GetReferenceFrame(rfUID);
                ReferenceFrameUID uidMonitored = refFrame.GetDepthThresholdMonitoredObjectUID();

                if (objectBeingDeleted == uidMonitored)
                {
                    DeleteRecursive(rfUID);
                }
            }
        }

        /// <summary>
        /// This will remove the specified Reference Frame, and any child RFs too
        /// </summary>
        /// <param name="uid">UID of the chosen reference frame</param>
        public void DeleteRecursive(ReferenceFrameUID uid)
        {
            if (uid == null)
            {
                // Unable to delete a specified reference frame
                return;
            }

            try
            {
                List<ReferenceFrameUID> deletedRFUiDs;
                bool bIsReferenceFrameList;
                ReferenceFrameDeletedEventArgs e;

                using (ParentChildLock.EnterWrite(33000))
                {
                    // Post-order with the root last: if A has child B and B has child C, the list
                    // is C, B, A, so children are detached and removed before their parents.
                    deletedRFUiDs = GetChildrenRecursively(uid);
                    deletedRFUiDs.Add(uid);

                    foreach (ReferenceFrameUID childUID in deletedRFUiDs)
                    {
                        ReferenceFrame refFrame = GetReferenceFrame(childUID) as ReferenceFrame;
                        // UIDs whose frame is already gone are skipped here but stay in the list,
                        // so they still reach device cleanup and appear in the deleted event.
                        if (refFrame != null)
                        {
                            RemoveReferenceFrameFromAllReports(childUID);
                            DeleteAssociatedDepthThresholdReferenceFrames(childUID);
                            refFrame.Clear();
                            // Each frame is detached by setting a null parent, passing true so the
                            // job UID tree is updated for it.
                            SetParent(true, childUID, null);
                            // Removed from the dictionary last, after the frame has been cleared
                            // and detached.
                            m_AllReferenceFrames.Remove(childUID);
                        }
                    }
                }

                // Clean up is done, now to fire events based on what we deleted
                // Was it a device list?
                bIsReferenceFrameList = false;
                // Device cleanup runs after the lock is released: each device UID in the list is
                // passed to RemoveDevice with false and true and dropped from the observables
                // dictionary.
                foreach (ReferenceFrameUID refFrameUID in deletedRFUiDs)
                {
                    DeviceUID devUid = refFrameUID as DeviceUID;
                    if (devUid != null)
                    {
                        bIsReferenceFrameList = true;
                        RemoveDevice(devUid, false, true);
                        m_ObservablesDictionary.Remove(devUid);
                    }
                }

                // The device list event and the activity-device refresh happen once for the whole
                // subtree, and only if it held at least one device.
                if (bIsReferenceFrameList)
                {
                    FireDeviceListChangedEvent();

                    // Update this as well, just in case a vehicle was deleted - the list of things available needs to be updated here anyway
                    UpdateAvailablePitchRollHeadingDepthDevices();
                }

                // Subscribers are told first, then the filter manager, then the job tree, which is
                // the reverse of the filter-manager-first order in CreateCommon. The event carries
                // the whole list, root included.
                e = new ReferenceFrameDeletedEventArgs(deletedRFUiDs);

                FireReferenceFrameDeleted(e);

                m_Tracker.FilterManagerInterface.ReferenceFrameDeletedEventHandler(this, new List<EventArgs> { e });

                // Build the job tree
                m_JobUIDTree.ReferenceFrameDeletedHandler(this, new List<EventArgs> { e });
            }
            catch (Exception ex)
            {
                // An exception anywhere is logged with 41036 and skips every remaining step, so a
                // partial deletion may fire no events.
                WindowsEvent.Log(ex, "", 41036);
            }
        }


        /// <summary>
        ///  Recursively gets all the children of every child of the specified reference frame
        /// </summary>
        /// <param name="rfuid"></param>
        /// <returns></returns>
        private List<ReferenceFrameUID> GetChildrenRecursively(ReferenceFrameUID rfuid)
        {
            List<ReferenceFrameUID> retList = new List<ReferenceFrameUID>();

            // An unknown UID yields an empty list; the UID itself is never included, and
            // DeleteRecursive adds it afterwards.
            IReferenceFrame refFrame = GetReferenceFrame(rfuid);
            if (refFrame != null)
            {
                foreach (var childUid in refFrame.GetChildren())
                {
                    // Get all the children the child has
                    retList.AddRange(GetChildrenRecursively(childUid));

                    // Add the child to the list once we're done getting all their children
                    retList.Add(childUid);
                }
            }
            return retList;
        }
    }
}
