/*
 * Holds one node of the reference-frame tree in a ReferenceFrameData object: its name, parent link
 * and children, offset and orientation from the parent, tracking and calibration state, attitude,
 * heading and depth source selection, shape-outline metadata, and watch-circle and depth-threshold
 * alarm settings. A cached homogeneous transform is rebuilt whenever the offset or orientation
 * changes. Nearly every setter compares against the stored value, writes the data, then calls
 * FireReferenceFrameChanged, which fires the frame's own event, requests a job save and forwards
 * the change to the manager. Tree links are guarded by the manager's ParentChildLock and transform
 * rebuilds by its NMathRWLock. Load writes job XML straight into the data, while Update replays an
 * element through the public setters so events fire. Alarm state lives in m_RaisedAlarms and is
 * fed by position-changed subscriptions that the filter manager delivers to the watch-circle and
 * depth handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Reflection;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.HeadingInterface;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.DeviceManager.DeploymentMachineInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Dxf;
using Ixmebex.NTracker;
using Ixmebex.SystemManager;
using Ixmebex.UID;
using Ixmebex.Filters;
using Ixmebex.FilterMgr;
using Ixmebex.Observations;
using Ixmebex.Tracking;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.INS.Interface;
using Ixmebex.Data.Tracker;
using Ixmebex.UITools;
using Ixmebex.Time;

#pragma warning disable 0067 // csharp: The event '...' is never used

namespace Ixmebex.NReferenceFrame
{
    //
    // This is the serializable class where we store all our class
    // data that we wish to save as part of a job file
    //
    // ..which can save us a lot of hand-coded housekeeping code.
    //



    [Serializable]
    public class ReferenceFrame : IReferenceFrame
    {
        /// <summary>
        /// Owning manager, stored first by both constructors. Locks, frame and device lookups,
        /// alarms, job-save requests and event forwarding all go through it, so most members assume
        /// it is non-null.
        /// </summary>
        protected ReferenceFrameManager m_ReferenceFrameManager = null;

        // backing variables

        protected readonly SuperDelegate m_PotentialProblemsWithSettingsEvent = new SuperDelegate("PotentialProblemsWithSettings");
        /// <summary>
        /// Local change event. FireReferenceFrameChanged fires it with the same args it then
        /// forwards to the manager, so local subscribers and the manager see identical field flags.
        /// </summary>
        protected readonly SuperDelegate m_ReferenceFrameChangedEvent = new SuperDelegate("m_ReferenceFrameChangedEvent");
        /// <summary>
        /// Local parent-change event, fired by SetParentUID before Data.ParentUID is overwritten,
        /// so a handler that reads this frame's data during the callback still finds the old
        /// parent.
        /// </summary>
        protected readonly SuperDelegate m_ReferenceFrameParentChangedEvent = new SuperDelegate("m_ReferenceFrameParentChangedEvent");

        /// <summary>
        /// Every persisted field lives here. Load, Save, SaveRFTemplateData and Update map its
        /// members to job XML attributes and child elements, and the Data property hands out this
        /// same instance rather than a copy.
        /// </summary>
        protected ReferenceFrameData m_Data = new ReferenceFrameData();
        /// <summary>
        /// Held for writing by the main SetDistanceFromParent overload while it updates the
        /// validity time, the offset and the cached transform together.
        /// </summary>
        private LevelledReaderWriterLockSlim m_DistanceFromParentLock = new LevelledReaderWriterLockSlim(3.0d, "DistanceFromParentLock");
        /// <summary>
        /// Alarms raised through this frame, keyed by alarm ID. The value is the optional alarm
        /// data; for the ...SourceAlternative alarms it is the alternative DeviceUID. RaiseAlarm
        /// uses the keys to avoid raising twice, the Get...Set queries test them, and
        /// ClearAllAlarms walks them.
        /// </summary>
        private Dictionary<NTracker.eTrackerAlarms, object> m_RaisedAlarms = new Dictionary<NTracker.eTrackerAlarms, object>();

        // these are derived from other properties, and as such we don't save...
        private TransformationHomogeneous m_TransformationHomogeneous = new TransformationHomogeneous();


        /// <summary>
        /// Filled with Nearest, Apriori and Backup when the calibration state becomes Calibrating,
        /// and emptied when it leaves. Whenever it becomes empty through CalibratingStatesClear or
        /// the CalibratingStates setter, the validity time is reset and the variance zeroed.
        /// </summary>
        protected HashSet<CalibratingState> m_CalibratingStates = new HashSet<CalibratingState>(); // Options - Nearest; Apriori; A;B;C;...;Z
        /// <summary>
        /// The zone text and grid convergence round-trip through the job attributes UTMZone and
        /// Convergence. Load hands them to the manager only when the zone is non-empty, and the
        /// public setters request an immediate job save.
        /// </summary>
        protected string m_sUTMZone = string.Empty;
        protected double m_dConvergence = double.NaN; // if there is no UTM zone

        /// <summary>
        /// Instant until which the current offset counts as valid; PCInstrumentTime.MaxValue means
        /// it never lapses. Load, CalibratingStatesClear and assigning an empty CalibratingStates
        /// set all put it back to MaxValue.
        /// </summary>
        protected PCInstrumentTime m_DistanceFromParentValidityTime = PCInstrumentTime.MaxValue;
        /// <summary>
        /// Per-axis variance of the offset, NaN on every axis until known. HorizontalPositionSD and
        /// VerticalPositionSD take square roots of it, leaving calibration zeroes it, and Load
        /// resets it to NaN.
        /// </summary>
        protected PositionXYZ m_Variance = new PositionXYZ(double.NaN, double.NaN, double.NaN);
        /// <summary>
        /// Always ends with a backslash, because shape paths are built by plain string
        /// concatenation of this folder and a file name.
        /// </summary>
        protected string m_ShapeFileFolder = string.Empty;
        /// <summary>
        /// Source of the palette that AssignNewColorForDevice scans in order.
        /// </summary>
        DeviceColourGenerator m_DeviceColourGenerator = new DeviceColourGenerator();
        /// <summary>
        /// Read and written only through LastRangeReceived; MinValue until a caller sets it.
        /// </summary>
        private PCInstrumentTime m_lastRangeReceived = PCInstrumentTime.MinValue;

        //
        // constructor for fresh reference frames
        //
        // N.B. This design is different from some of the others in the sequence -- originally this class
        // did not need an RFM (and we are now moving away from this design). We had to make it so that an
        // RFM was passed in, even though it doesn't make much sense. It's because of the reference frame
        // counting for the parent... we do some quick sanity checks inside this constructor which require
        // us to jump back out to the RFM to check the parent..
        //
        public ReferenceFrame(ReferenceFrameManager rfm, string name, ReferenceFrameUID uid, ReferenceFrameUID parentUid)
        {
            // The manager has to be stored before the parent lookup below can run.
            m_ReferenceFrameManager = rfm;
            Data.Name = name;
            Data.UID = uid;
            Data.ParentUID = parentUid;
            // Registers this new frame in its parent's child list straight away. When the lookup
            // does not yield a ReferenceFrame, for example for a top-level frame, no registration
            // happens.
            ReferenceFrame RFparent = m_ReferenceFrameManager.GetReferenceFrame(parentUid) as ReferenceFrame;
            if (RFparent != null)
            {
                RFparent.AddChild(uid);
            }
            // A frame created with a parent starts in ProvisionalPosition, while top-level frames
            // keep the ReferenceFrameData default. The property is written directly, so no
            // calibration event fires during construction.
            if (m_Data.ParentUID != null)
            {
                Data.BeaconCalibrationState = Tracking.BeaconCalibrationState.ProvisionalPosition;
            }
            InitializeShapeFileFolder();
        }

        /// <summary>
        /// Delegates to the manager on every read, so it always follows whatever time provider the
        /// manager currently holds.
        /// </summary>
        public ITimeProvider TimeProvider
        {
            get
            {
                return m_ReferenceFrameManager.TimeProvider;
            }
        }


        //
        // loading from the serializer
        //
        public ReferenceFrame(ReferenceFrameManager rfm, XmlElement e)
        {
            // The shape folder must be known before Load runs, because Load's editor metadata
            // resolves the stored shape file name against m_ShapeFileFolder to read the outline
            // and its size.
            m_ReferenceFrameManager = rfm;
            InitializeShapeFileFolder();
            Load(e);
            // we're not registering ourselves as a child to our parent
            // properly, because some chromosomes were added live,
            // and some chromosomes were added to the rfm file. We do the stitch
            // in the RFM Load() func.
        }

        public ReferenceFrameData Data
        {
            get
            {
                return m_Data;
            }
        }

        public override string ToString()
        {
            return Data.Name;
        }

        public ReferenceFrameUID GetUID()
        {
            return Data.UID;
        }

        public bool GetIsOnTrackingBar()
        {
            return Data.IsOnTrackingBar;
        }

        /// <summary>
        /// Like the other flag setters here, it stores the value and fires a change event only when
        /// the value differs, so repeating a value is silent.
        /// </summary>
        public void SetIsOnTrackingBar(bool value)
        {
            if (Data.IsOnTrackingBar != value)
            {
                Data.IsOnTrackingBar = value;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.IsOnTrackingBar);
                FireReferenceFrameChanged(ea);
            }
        }

        public bool GetIsOnTextDisplay()
        {
            return Data.IsOnTextDisplay;
        }

        public void SetIsOnTextDisplay(bool value)
        {
            if (Data.IsOnTextDisplay != value)
            {
                Data.IsOnTextDisplay = value;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.IsOnTextDisplay);
                FireReferenceFrameChanged(ea);
            }
        }

        public bool GetIsAutoCreatedNodalBeacon()
        {
            return Data.IsAutoCreatedNodalBeacon;
        }

        //Only to be called from SetParentUIDForNodalBeacons to avoid event handling issues
        public void SetIsAutoCreatedNodalBeacon(bool bAutoCreatedNodalBeacon)
        {
            // Unlike the other flag setters, this one stores silently: no change event and no
            // job-save request follow. Save still writes the flag.
            if (Data.IsAutoCreatedNodalBeacon != bAutoCreatedNodalBeacon)
            {
                Data.IsAutoCreatedNodalBeacon = bAutoCreatedNodalBeacon;
            }
        }

        public bool GetIsArrayPlannerWaypoint()
        {
            return Data.IsArrayPlannerWaypoint;
        }

        public void SetIsArrayPlannerWaypoint(bool value)
        {
            if (Data.IsArrayPlannerWaypoint != value)
            {
                Data.IsArrayPlannerWaypoint = value;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.IsArrayPlannerWaypoint);
                FireReferenceFrameChanged(ea);
            }
        }

        public ReferenceFrameUID GetParentUID()
        {
            return Data.ParentUID;
        }

        /// <summary>
        /// Moves this frame under a new parent; null makes it top-level. Inside the manager's
        /// parent/child write lock the steps are: parent-changed event, store, optional offset
        /// reset, ReAttachChildRFs, then IsActive notices for position devices. The depth-source
        /// clear and the INS parameter update follow outside the lock. This method itself calls
        /// neither AddChild nor RemoveChild.
        /// </summary>
        public void SetParentUID(ReferenceFrameUID value, bool bResetOffsetsFromParent)
        {
            // The old parent is kept for the parent-changed event and for the IsActive notice sent
            // to it further down.
            ReferenceFrameUID oldParent = Data.ParentUID;
            // check for null unbelievably does not work for a reason, the != operator is overloaded... thanks
            if (oldParent != value)
            {

                // Tree readers that take the manager's ParentChildLock for reading, such as
                // GetChildren, wait until the move has finished.
                using (m_ReferenceFrameManager.ParentChildLock.EnterWrite(33000))
                {

                    // fire off an event first so that it gets passed to the correct devices...
                    ReferenceFrameParentChangedEventArgs e = new ReferenceFrameParentChangedEventArgs(Data.UID, oldParent, value);
                    FireReferenceFrameParentChanged(e);

                    // set our new parent
                    Data.ParentUID = value;

                    // Set distance from parent and orientation to zero when adding a new parent
                    if (bResetOffsetsFromParent)
                    {
                        // With a reset, the frame sits at the new parent's origin with zero
                        // rotation. The cached transform is rebuilt from these zeros; otherwise
                        // the Transformation property would keep returning the offset relative to
                        // the old parent.
                        Data.DistanceFromParent = new PositionXYZ(0.0, 0.0, 0.0);
                        Data.Orientation = new PitchRollHeading(0.0, 0.0, 0.0);

                        // Recompute homogenous transformation matrix from distance from parent
                        using (m_ReferenceFrameManager.NMathRWLock.EnterRead())
                        {
                            m_TransformationHomogeneous = new TransformationHomogeneous(this.Data.Orientation, this.Data.DistanceFromParent);
                        }
                    }

                    // kick our children so that their TopLevelParent UID get recalculated...
                    m_ReferenceFrameManager.ReAttachChildRFs();

                    // Fire a ReferenceFrameChanged event for the new SurfaceVehicleRF and/or the old SurfaceVehicleRF
                    if (GetUID() is PositionDeviceUID)
                    {
                        // When a position device moves, the new parent and the old parent each
                        // receive an IsActive change event naming them, with bLogSavedJob false. A
                        // null parent on either side is skipped.
                        if (value != null)
                        {
                            ReferenceFrameChangedEventArgs eNew = new ReferenceFrameChangedEventArgs(value, ReferenceFramePropertyField.IsActive);
                            FireReferenceFrameChanged(eNew, false);
                        }
                        if (oldParent != null)
                        {
                            ReferenceFrameChangedEventArgs eOld = new ReferenceFrameChangedEventArgs(oldParent, ReferenceFramePropertyField.IsActive);
                            FireReferenceFrameChanged(eOld, false);
                        }
                    }
                }
                // Parent cursor changes need to add/remove virtual devices
                if (value != null)
                {
                    // Once the lock is released, a frame that now has a parent drops its
                    // depth-source selection, which fires AvailableAndSelectedDepthDevices, and
                    // the INS parameters are recomputed for the new layout. A frame moved to top
                    // level keeps its selection.
                    SetSelectedDepthDeviceUID(null);
                }
                m_ReferenceFrameManager.UpdateINSParameters();
            }
        }

        /// <summary>
        /// Used by Update, which passes false so that offsets read from the XML are applied
        /// afterwards rather than zeroed. The manager's job UID tree is rebuilt only when the
        /// parent really changes.
        /// </summary>
        private void SetParentUIDWithJobUIDTreeUpdate(ReferenceFrameUID value, bool bResetOffsetsFromParent = true)
        {
            if (Data.ParentUID != value)
            {
                SetParentUID(value, bResetOffsetsFromParent);//we may want to call ReBuildJobUIDTree directly
                m_ReferenceFrameManager.ReBuildJobUIDTree();
            }
        }

        public List<ReferenceFrameUID> GetChildren()
        {
            // Returns a new list, so callers may iterate it while children are added or removed.
            // The read lock is not taken at all when the child list is empty.
            List<ReferenceFrameUID> ret = new List<ReferenceFrameUID>();
            if (Data.Children.Count > 0)
            {
                using (m_ReferenceFrameManager.ParentChildLock.EnterRead())
                {
                    ret.AddRange(Data.Children);
                }
            }
            return ret;
        }

        public virtual string GetName()
        {
            return Data.Name;
        }

        public virtual void SetName(string value)
        {
            if (Data.Name != value)
            {
                Data.Name = value;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.Name);
                FireReferenceFrameChanged(ea);
            }
        }

        public Color GetKeyColor()
        {
            return Data.KeyColor;
        }

        /// <summary>
        /// The change is refused silently while the direct parent is cloaked. On success a KeyColor
        /// change fires for this frame and then one for each child the manager can resolve, each
        /// naming the child's UID even though only this frame's colour changed. Exceptions are
        /// logged rather than thrown.
        /// </summary>
        public void SetKeyColor(Color value)
        {
            try
            {
                if (Data.KeyColor != value && !IsParentCloaked())
                {
                    Data.KeyColor = value;

                    ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.KeyColor);
                    FireReferenceFrameChanged(ea);

                    foreach (ReferenceFrameUID childRfUID in Data.Children)
                    {
                        IReferenceFrame RFChild = m_ReferenceFrameManager.GetReferenceFrame(childRfUID);
                        if (RFChild != null)
                        {
                            ReferenceFrameChangedEventArgs eaChild = new ReferenceFrameChangedEventArgs(RFChild.Data.UID, ReferenceFramePropertyField.KeyColor);
                            FireReferenceFrameChanged(eaChild);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 41052);
            }
        }

        public virtual bool GetCloak()
        {
            return Data.Cloak;
        }

        /// <summary>
        /// Follows the same parent-cloak rule as SetKeyColor and fires a Cloak change for this
        /// frame and each resolvable child. A position device also sends an IsActive change for its
        /// parent, without a logged job save. Because a cloaked parent blocks this setter, a frame
        /// cannot change its own cloak while its parent is cloaked.
        /// </summary>
        public virtual void SetCloak(bool value)
        {
            try
            {
                if (Data.Cloak != value && !IsParentCloaked())
                {
                    Data.Cloak = value;

                    ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.Cloak);
                    FireReferenceFrameChanged(ea);

                    foreach (ReferenceFrameUID childRfUID in Data.Children)
                    {
                        IReferenceFrame RFChild = m_ReferenceFrameManager.GetReferenceFrame(childRfUID);
                        if (RFChild != null)
                        {
                            ReferenceFrameChangedEventArgs eaChild = new ReferenceFrameChangedEventArgs(RFChild.Data.UID, ReferenceFramePropertyField.Cloak);
                            FireReferenceFrameChanged(eaChild);
                        }
                    }

                    // send extra event to notify of change to parent
                    if (Data.UID is PositionDeviceUID)
                    {
                        ReferenceFrameChangedEventArgs eParent = new ReferenceFrameChangedEventArgs(Data.ParentUID, ReferenceFramePropertyField.IsActive);
                        FireReferenceFrameChanged(eParent, false);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 41052);
            }

        }

        public State GetState()
        {
            return Data.State;
        }

        /// <summary>
        /// Checks to see whether GPS is the only position source.
        /// This result of this is used to determine GPS Out of plane and GPS Height warnings.
        /// </summary>
        public bool TrackedByGPSOnly
        {
            get
            {
                // Counts the uncloaked position-observation devices under this frame's top-level
                // ancestor, leaving out INS devices, and reports true when at least one remains
                // and the system is not tracking acoustically. One INS plus one other position
                // device gives a count of 1, so the result is true unless acoustic tracking is on.
                // An INS alone gives 0, so the result is false.
                bool trackingViaGpsOnly = false;
                ReferenceFrameUID topLevelRfUid = m_ReferenceFrameManager.GetTopLevelParent(this.GetUID());
                List<DeviceUID> PositionDeviceUidsParticipating = m_ReferenceFrameManager.GetUncloakedDeviceUIDs(topLevelRfUid, typeof(IPositionObs));
                int positionSourceCount = PositionDeviceUidsParticipating.Count;
                foreach (DeviceUID dUID in PositionDeviceUidsParticipating)
                {
                    if (dUID is INSDeviceUID)
                    {
                        positionSourceCount--;
                    }
                }

                if ((positionSourceCount > 0) && (!m_ReferenceFrameManager.IsSystemTrackingAcoustically()))
                {
                    trackingViaGpsOnly = true;
                }
                return trackingViaGpsOnly;
            }
        }

        /// <summary>
        /// Lets internal callers set a state even when the manager's CanWeTrack check would refuse
        /// Tracking; Update and StartTrackingForce rely on it.
        /// </summary>
        internal void SetStateForce(State value)
        {
            SetState(value, true);
        }

        public void SetState(State value)
        {
            SetState(value, false);
        }

        /// <summary>
        /// Shared body of SetState and SetStateForce. Everything below runs only when the requested
        /// state differs from the stored one.
        /// </summary>
        private void SetState(State value, bool bForce)
        {
            if (Data.State != value)
            {
                // A request for Tracking is stored only if CanWeTrack allows it or bForce is set.
                // When it is refused, the stored state stays as it was, but BroadcastState below
                // still fires an IsActive event.
                if (value == State.Tracking)// tracking requested, check BCS and other stuff...
                {
                    if (m_ReferenceFrameManager.CanWeTrack() || bForce)
                    {
                        Data.State = value;
                    }
                }
                else
                {
                    Data.State = value;
                }

                BroadcastState();

                // A beacon that really reached Tracking is marked as tracked, enabled, and may
                // bring the surface vessel online. SetBeaconTrackedProperty and Enable are empty
                // virtuals in this class, so their effect comes from subclasses.
                if (Data.State == State.Tracking && Data.UID is BeaconDeviceUID)
                {
                    SetBeaconTrackedProperty(true);
                    Enable();
                    BringSurfaceVehicleOnline();
                }

                // Only NotTracking clears the tracked mark; other non-tracking states leave it
                // untouched.
                if (Data.State == State.NotTracking && Data.UID is BeaconDeviceUID)
                {
                    SetBeaconTrackedProperty(false);
                }

                //  The Surface vehicles deserve some specific treatment on not tracking
                if (value == State.Tracking && IsSurfaceVessel())
                {
                    // For a surface vessel asked to track, each beacon device that is itself
                    // Tracking is enabled when it is top-level or when its parent is an uncloaked
                    // array frame. Beacons under other parents, or under a cloaked array, are left
                    // alone, and frames that are not DeviceReferenceFrame fall out at the as-cast.
                    List<IBeacon> rBeacon = m_ReferenceFrameManager?.GetDeviceProvider()?.GetDeviceListByType<IBeacon>();
                    if (rBeacon?.Count > 0)
                    {
                        foreach (IBeacon b in rBeacon)
                        {
                            IReferenceFrame rfBeacon = m_ReferenceFrameManager?.GetReferenceFrame(((IDevice2)b).GetDeviceInstanceUID());
                            if (rfBeacon != null && rfBeacon.GetState() == State.Tracking)
                            {
                                ReferenceFrameUID rfuTopLevelParent = rfBeacon.GetParentUID();
                                if (rfuTopLevelParent == null || (rfuTopLevelParent is ArrayReferenceFrameUID  && ! m_ReferenceFrameManager.GetReferenceFrame(rfuTopLevelParent).GetCloak()) )
                                {
                                    ((rfBeacon as DeviceReferenceFrame))?.Enable();
                                }
                                
                            }
                        }
                    }
                    // Then the vessel's own children are checked: GNSS and transceiver offsets,
                    // transceiver orientations, and the deployment machines attached to this
                    // vessel. When any check fails, one PotentialProblemsWithSettings event
                    // carries all four results.
                    IReferenceFrame ReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(Data.UID);
                    bool bAllGNSSDistancesSet = HaveSpecificSurfaceVesselGNSSDistanceToParentsBeenSet(ReferenceFrame);
                    bool bAllTransceiverDistancesSet = HaveSpecificSurfaceVesselTransceiverDistanceToParentsBeenSet(ReferenceFrame);
                    bool bAllTransceiverOrientationsSet = HaveSpecificSurfaceVesselTransceiverPitchRollHeadingCorrectionsBeenSet(ReferenceFrame);
                    bool bAllDeploymentMachinesDeployed = AreAllDeploymentMachinesDeployed(ReferenceFrame);
                    if (!bAllGNSSDistancesSet || !bAllTransceiverDistancesSet || !bAllTransceiverOrientationsSet || !bAllDeploymentMachinesDeployed)
                    {
                        PotentialProblemsWithSettingsEventArgs ea = new PotentialProblemsWithSettingsEventArgs(bAllGNSSDistancesSet, bAllTransceiverDistancesSet, bAllTransceiverOrientationsSet, bAllDeploymentMachinesDeployed);
                        FirePotentialProblemsWithSettings(ea);
                    }

                }

                // Update the latest beacon transponder UpdateRate
                UpdateArrayBeaconsUpdateRate();
            }
        }

        /// <summary>
        /// Machines come from the device provider and are matched to this vessel through their
        /// reference frame's ParentUID. With no deployment machines at all the check passes, so
        /// vessels without such equipment never report this problem.
        /// </summary>
        private bool AreAllDeploymentMachinesDeployed(IReferenceFrame iSurfaceVesselRf)
        {
            var bAllDeploymentMachinesDeployed = true;
            List<IDeploymentMachine> rDM = m_ReferenceFrameManager.m_IDeviceProvider.GetDeviceListByType<IDeploymentMachine>();
            if (rDM == null || rDM.Count <= 0)
            {
                return true;
            }
            foreach (IDeploymentMachine DM in rDM)
            {
                IReferenceFrame RF = m_ReferenceFrameManager.GetReferenceFrame(DM.GetCurrentProperties().DeviceUID);
                if (RF != null)
                {
                    if (RF.GetParentUID() == iSurfaceVesselRf.GetUID())
                    {
                        var bIsDeployed = DM.GetCurrentProperties().GetInputStatus(DeploymentMachineInputs.SonarOut);
                        bAllDeploymentMachinesDeployed = bAllDeploymentMachinesDeployed && bIsDeployed;
                    }
                }
            }
            return bAllDeploymentMachinesDeployed;
        }

        /// <summary>
        /// Announces the current state as an IsActive change. SetState calls it even when a
        /// Tracking request was refused.
        /// </summary>
        public void BroadcastState()
        {
            ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.IsActive);
            FireReferenceFrameChanged(ea);
        }

        public StateQualifier GetStateQualifier()
        {
            return Data.StateQualifier;
        }

        public void SetStateQualifier(StateQualifier value)
        {
            if (Data.StateQualifier != value)
            {
                Data.StateQualifier = value;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.StateQualifier);
                FireReferenceFrameChanged(ea);
            }
        }

        public BeaconCalibrationState GetBeaconCalibrationState()
        {
            return Data.BeaconCalibrationState;
        }

        /// <summary>
        /// The previous state is captured as text before the change, so the manager event can
        /// report the frame name with the before and after values. The frame change event itself
        /// comes from the _WithoutEvent call.
        /// </summary>
        public void SetBeaconCalibrationState(BeaconCalibrationState value)
        {
            if (Data.BeaconCalibrationState != value)
            {
                string before = Data.BeaconCalibrationState.ToString();
                SetBeaconCalibrationState_WithoutEvent(value);
                m_ReferenceFrameManager.RaiseEvent(40006, new string[] { Data.Name, before, Data.BeaconCalibrationState.ToString() });
            }
        }

        /// <summary>
        /// Does all the state work and fires the frame change event, but raises no manager event;
        /// Load uses it for the stored calibration state.
        /// </summary>
        public void SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState value)
        {
            if (Data.BeaconCalibrationState != value)
            {
                BeaconCalibrationState previousState = Data.BeaconCalibrationState;
                Data.BeaconCalibrationState = value;

                // Leaving Calibrating empties the calibrating sources, which also resets the
                // validity time and zeroes the variance, and turns off GPS devices when the
                // manager says it may.
                if (previousState == BeaconCalibrationState.Calibrating)
                {
                    CalibratingStatesClear();

                    // Fixes 1820052 - Avoid an infinite loop of GPS being disabled
                    if (m_ReferenceFrameManager.CanDisableGPS())
                    {
                        m_ReferenceFrameManager.DisableAllGPSDevices();
                    }
                }
                // Entering Calibrating installs the three default sources. Because of the equality
                // guard above, setting Calibrating again does none of this.
                if (Data.BeaconCalibrationState == BeaconCalibrationState.Calibrating)
                {
                    CalibratingStateAdd(CalibratingState.Nearest);
                    CalibratingStateAdd(CalibratingState.Apriori);
                    CalibratingStateAdd(CalibratingState.Backup);
                }

                // Ensure primary (cloaked) device takes priority
                m_ReferenceFrameManager.FireDeviceListChangedEvent();

                // Ensure any change to calibrating status re-computes simulation parameters
                m_ReferenceFrameManager.UpdateINSParameters();

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.BeaconCalibrationState);
                FireReferenceFrameChanged(ea);
            }

        }

        public double GetEffectiveUpdateRateSeconds()
        {
            // Frames under an array use the fastest vehicle's rate, so an array beacon's own
            // UpdateRateSeconds is ignored here. All other frames, top-level ones included, use
            // their own stored rate.
            double effective = 0.0;
            if (Data.ParentUID != null && Data.ParentUID is ArrayReferenceFrameUID)
            {
                effective = m_ReferenceFrameManager.GetFastestVehicleUpdateRate();
            }
            else
            {
                effective = Data.UpdateRateSeconds;
            }
            return effective;
        }

        public double GetUpdateRateSeconds()
        {
            return Data.UpdateRateSeconds;
        }

        /// <summary>
        /// Quantises the requested rate. With time sync active the rate becomes a whole number of
        /// sync windows, at least one: a 0.5 s window and a 1.2 s request give ceil(2.4) = 3
        /// windows, so 1.5 s. The interval count is stored as well, so a later window change can
        /// rebuild the rate.
        /// </summary>
        public void SetUpdateRateSeconds(double value)
        {
            double updateRateSeconds = value;
            double dTimeSyncWindowSeconds = m_ReferenceFrameManager.TimeSyncWindowSeconds;
            if (m_ReferenceFrameManager.IsTimeSynchronized && !double.IsNaN(dTimeSyncWindowSeconds))
            {
                // Update Rates are allowed to be a number of sync intervals.
                double sync = Math.Ceiling(value / dTimeSyncWindowSeconds);
                sync = Math.Max(1, sync);
                updateRateSeconds = sync * dTimeSyncWindowSeconds;

                // 30 Seconds is our effective limit of possible sensible values. Anything above, does not
                // work in conjunction with the timing windows of beacon range calcualtions such that they'd
                // be any faster than 30 seconds.
                if (updateRateSeconds > 30.0)
                {
                    // Above the 30 s limit the count is rounded down instead. A 4 s window and a
                    // 45 s request give ceil 12, so 48 s; then floor(30 / 4) = 7, so 28 s. Max(1,
                    // …) still keeps one window even when a single window is longer than 30 s.
                    sync = Math.Floor(30.0 / dTimeSyncWindowSeconds);
                    sync = Math.Max(1, sync);
                    updateRateSeconds = sync * dTimeSyncWindowSeconds;
                }

                // Stored so that UpdateUpdateRateForTimeSync can recompute seconds from intervals
                // when the sync window changes.
                SetUpdateRateSyncIntervals((int)sync);
            }
            else if (updateRateSeconds > 30.0)
            {
                // Without time sync only the 30 s ceiling applies, so 45 s becomes 30 s; smaller
                // values pass through unquantised.
                updateRateSeconds = 30.0;
            }
            if (Data.UpdateRateSeconds != updateRateSeconds)
            {
                Data.UpdateRateSeconds = updateRateSeconds;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.UpdateRateSeconds);
                FireReferenceFrameChanged(ea);
            }
            // Surface vessels also push the stored rate, as a TimeSpan, to their devices through
            // the manager. Every call then re-announces the array beacons' rates.
            if (GetUID() is SurfaceVesselReferenceFrameUID)
            {
                m_ReferenceFrameManager.UpdateDeviceUpdateRate(this, TimeSpan.FromSeconds(this.Data.UpdateRateSeconds));
            }
            UpdateArrayBeaconsUpdateRate();
        }

        /// <summary>
        /// Array beacons take the fastest vehicle's rate (see GetEffectiveUpdateRateSeconds). So
        /// when a vehicle frame with at least one working, uncloaked USBL range source changes,
        /// every uncloaked beacon whose parent is an array gets an UpdateRateSeconds change event.
        /// Other frames do nothing, and exceptions are logged.
        /// </summary>
        private void UpdateArrayBeaconsUpdateRate()
        {
            try
            {
                if (GetUID() is VehicleReferenceFrameUID &&
                 m_ReferenceFrameManager.GetWorkingAndUncloakedDeviceUIDs(GetUID(), typeof(IUSBLRangeObs)).Count > 0)
                {
                    foreach (ReferenceFrameUID rfuid in m_ReferenceFrameManager.GetAllUncloakedReferenceFrames())
                    {
                        if (rfuid is BeaconDeviceUID && m_ReferenceFrameManager.GetReferenceFrame(rfuid).GetParentUID() is ArrayReferenceFrameUID)
                        {
                            ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(rfuid, ReferenceFramePropertyField.UpdateRateSeconds);
                            FireReferenceFrameChanged(ea);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void SetUpdateRateSyncIntervals(int value)
        {
            Data.UpdateRateSyncIntervals = value;
        }

        // N.B. To be called from within SetCSMClockTime (which you call in the context of TSync)
        internal void UpdateUpdateRateForTimeSync(double dTimeSyncWindowSeconds, bool bWasTimeSynced)
        {
            if (!bWasTimeSynced)
            {
                int sync = (int)Math.Ceiling((GetUpdateRateSeconds() / dTimeSyncWindowSeconds));
                sync = Math.Max(1, sync);
                SetUpdateRateSyncIntervals(sync);
            }
            SetUpdateRateSeconds(Data.UpdateRateSyncIntervals * dTimeSyncWindowSeconds);
        }

        public bool GetConfigDataItem()
        {
            return Data.ConfigDataItem;
        }

        public void SetConfigDataItem(bool value)
        {
            if (Data.ConfigDataItem != value)
            {
                Data.ConfigDataItem = value;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ConfigDataItem);
                FireReferenceFrameChanged(ea);
            }
        }

        public DeviceUID GetSelectedPitchRollDeviceUID()
        {
            return Data.SelectedPitchRollDeviceUID;
        }

        /// <summary>
        /// An alternative source stored as the PitchRollSourceAlternative alarm's data takes
        /// precedence over the user's selection until that alarm is cleared. Otherwise the
        /// selection, possibly null, is returned.
        /// </summary>
        public DeviceUID GetPitchRollDeviceUIDInUse()
        {
            DeviceUID alarmDevice = GetAlarmData(NTracker.eTrackerAlarms.PitchRollSourceAlternative) as DeviceUID;
            if (alarmDevice != null)
            {
                return alarmDevice;
            }
            return GetSelectedPitchRollDeviceUID();
        }

        /// <summary>
        /// There is no equality check, so every call fires AvailableAndSelectedAttitudeDevices,
        /// even when the same device is set again; the heading setter below behaves the same way.
        /// </summary>
        public void SetSelectedPitchRollDeviceUID(DeviceUID value)
        {
            Data.SelectedPitchRollDeviceUID = value;
            ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.AvailableAndSelectedAttitudeDevices);
            FireReferenceFrameChanged(ea);
        }

        public DeviceUID GetSelectedHeadingDeviceUID()
        {
            return Data.SelectedHeadingDeviceUID;
        }

        /// <summary>
        /// Same precedence rule as for pitch/roll, using the HeadingSourceAlternative alarm's data.
        /// </summary>
        public DeviceUID GetHeadingDeviceUIDInUse()
        {
            DeviceUID alarmDevice = GetAlarmData(NTracker.eTrackerAlarms.HeadingSourceAlternative) as DeviceUID;
            if (alarmDevice != null)
            {
                return alarmDevice;
            }
            return GetSelectedHeadingDeviceUID();
        }

        public void SetSelectedHeadingDeviceUID(DeviceUID value)
        {
            Data.SelectedHeadingDeviceUID = value;
            ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.AvailableAndSelectedAttitudeDevices);
            FireReferenceFrameChanged(ea);
        }

        public DeviceUID GetSelectedDepthDeviceUID()
        {
            return Data.SelectedDepthDeviceUID;
        }

        /// <summary>
        /// Accepts null to clear the selection and always fires AvailableAndSelectedDepthDevices.
        /// It does not touch the manual-depth flag; EnableManualDepth and DisableManualDepth set
        /// this selection themselves.
        /// </summary>
        public void SetSelectedDepthDeviceUID(DeviceUID value)
        {
            Data.SelectedDepthDeviceUID = value;
            ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.AvailableAndSelectedDepthDevices);
            FireReferenceFrameChanged(ea);
        }

        public SizeF GetEditorDataSizeMetres()
        {
            return Data.EditorDataSizeMetres;
        }

        /// <summary>
        /// Resizes the outline and scales the CRP-to-origin offset by the same ratios, so the
        /// origin keeps its relative place. Going from 30 × 120 m to 60 × 60 m gives factors 2 and
        /// 0.5, which move an offset of (5, 10) to (10, 5). Sizes below 0.001 m in magnitude,
        /// including small negatives, are raised to 0.001.
        /// </summary>
        public void SetEditorDataSizeMetres(SizeF value)
        {
            if (Data.EditorDataSizeMetres != value)
            {
                // check for division by zero :)
                if (Math.Abs(value.Width) < 0.001)
                {
                    value.Width = 0.001f;
                }
                if (Math.Abs(value.Height) < 0.001)
                {
                    value.Height = 0.001f;
                }

                float width = (float)value.Width / (float)Data.EditorDataSizeMetres.Width;
                float height = (float)value.Height / (float)Data.EditorDataSizeMetres.Height;
                Data.EditorDataSizeMetres = value;
                Data.EditorDataCrpToShapeOrigin.X = Data.EditorDataCrpToShapeOrigin.X * width;
                Data.EditorDataCrpToShapeOrigin.Y = Data.EditorDataCrpToShapeOrigin.Y * height;

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.EditorData);
                FireReferenceFrameChanged(ea);
            }
        }

        public PointF GetEditorDataCrpToShapeOrigin()
        {
            return Data.EditorDataCrpToShapeOrigin;
        }

        public void SetEditorDataCrpToShapeOrigin(PointF value)
        {
            if (Data.EditorDataCrpToShapeOrigin != value)
            {
                Data.EditorDataCrpToShapeOrigin = value;

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.EditorData);
                FireReferenceFrameChanged(ea);
            }
        }

        public Color GetEditorDataColor()
        {
            return Data.EditorDataColor;
        }

        public void SetEditorDataColor(Color value)
        {
            if (Data.EditorDataColor != value)
            {
                Data.EditorDataColor = value;

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.EditorData);
                FireReferenceFrameChanged(ea);
            }
        }

        public string GetEditorDataShapeFileName()
        {
            return Data.EditorDataShapeFileName;
        }

        /// <summary>
        /// Stores the name through the same path Load uses, which also reads the outline, updates
        /// the size from it and resets the CRP offset to zero; an EditorData change event follows.
        /// </summary>
        public void SetEditorDataShapeFileName(string fileName)
        {
            if (Data.EditorDataShapeFileName != fileName)
            {
                SetEditorDataShapeFileNameWithoutTransaction(fileName);

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.EditorData);
                FireReferenceFrameChanged(ea);
            }
        }

        /// <summary>
        /// The file name is appended to the shape folder as given. File.WriteAllBytes overwrites
        /// any file of that name, IO exceptions reach the caller, and the full path is returned.
        /// </summary>
        public string SaveShapeFile(string fileName, Byte[] content)
        {
            string fullFileName = m_ShapeFileFolder + fileName;
            
                File.WriteAllBytes(fullFileName, content);

            return fullFileName;
        }

        /// <summary>
        /// Finds all shape files available within directory pointed to by m_ShapeFileFolder
        /// </summary>
        public List<IFileDetails> GetAvailableShapeFileNames()
        {
            // Returns names without extension plus the last write time, searching only the top
            // folder: .dxf files on systems flagged as Windows 7 or later, .sdm files otherwise. A
            // missing folder yields an empty list.
            List<IFileDetails> availableShapes = new List<IFileDetails>();
            DirectoryInfo di = new DirectoryInfo(m_ShapeFileFolder);
            if (di.Exists)
            {
                string searchPattern = ProductSettings.Windows7orLater ? "*.dxf" : "*.sdm";
                foreach (FileInfo fi in di.GetFiles(searchPattern, SearchOption.TopDirectoryOnly))
                {
                    ShapeFileDetails shape = new ShapeFileDetails(Path.GetFileNameWithoutExtension(fi.Name), fi.LastWriteTime);
                    availableShapes.Add(shape);
                }
            }
            return availableShapes;
        }

        public string GetEditorDataShapeAsString()
        {
            return Data.EditorDataShapeAsString;
        }

        public double GetWatchCircleAlarmRadius()
        {
            return Data.WatchCircleAlarmRadius;
        }

        /// <summary>
        /// A raised alarm is cleared before the radius changes, and the location is reset to
        /// Unknown. If the object is already on the alarming side, the Unknown-start rules in
        /// DetermineWatchCircleAlarmStatus raise the alarm again at the next sample.
        /// </summary>
        public void SetWatchCircleAlarmRadius(double value)
        {
            if (Data.WatchCircleAlarmRadius != value)
            {
                ClearWatchCircleAlarm();
                Data.WatchCircleAlarmRadius = value;
                // cause the current state to be determined again...
                Data.WatchCircleMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle);
                FireReferenceFrameChanged(ea);
            }
        }

        public bool GetWatchCircleAlarmEnabled()
        {
            return Data.WatchCircleAlarmEnabled;
        }

        /// <summary>
        /// Position subscriptions exist only while the alarm is enabled and a monitored object is
        /// set. Enabling resets both the alarm and warning locations to Unknown before subscribing;
        /// disabling clears the alarm and the warning and unsubscribes. Without a filter manager
        /// only the flag changes. A change event fires in every case.
        /// </summary>
        public void SetWatchCircleAlarmEnabled(bool value)
        {
            if (Data.WatchCircleAlarmEnabled != value)
            {
                Data.WatchCircleAlarmEnabled = value;
                // The FilterManager uses a subscription engine (FilterMgrSubscriptions.cs), so only subscribe
                // to the position changed event while the alarm is enabled, and remove the subscription otherwise.
                IFilterManager fm = m_ReferenceFrameManager.GetFilterManagerInterface();
                if (fm != null)
                {
                    if (Data.WatchCircleAlarmEnabled)
                    {
                        if (Data.WatchCircleMonitoredObjectUID != null)
                        {
                            Data.WatchCircleMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;
                            Data.WatchCircleWarningMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;
                            fm.SubscribeTo_ReferenceFramePositionChanged(WatchCircleMonitoredObjectReferenceFramePositionChanged, 0L, Data.WatchCircleMonitoredObjectUID, Data.UID, "ReferenceFrame.WatchCircleMonitoredObjectReferenceFramePositionChanged");
                        }
                    }
                    else
                    {
                        if (Data.WatchCircleMonitoredObjectUID != null)
                        {
                            ClearWatchCircleAlarm();
                            ClearWatchCircleWarning();
                            fm.UnSubscribeTo_ReferenceFramePositionChanged(WatchCircleMonitoredObjectReferenceFramePositionChanged, Data.WatchCircleMonitoredObjectUID, Data.UID);
                        }
                    }
                }
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle);
                FireReferenceFrameChanged(ea);
            }
        }

        public ReferenceFrameUID GetWatchCircleMonitoredObjectUID()
        {
            return Data.WatchCircleMonitoredObjectUID;
        }

        /// <summary>
        /// Clears the alarm and the warning, then moves the position subscription from the old
        /// object to the new one, but only while the alarm is enabled. A disabled alarm keeps no
        /// subscription, and SetWatchCircleAlarmEnabled subscribes later. A null value only
        /// unsubscribes.
        /// </summary>
        public void SetWatchCircleMonitoredObjectUID(ReferenceFrameUID value)
        {
            if (Data.WatchCircleMonitoredObjectUID != value)
            {
                ClearWatchCircleAlarm();
                ClearWatchCircleWarning();
                ReferenceFrameUID previousRfUid = Data.WatchCircleMonitoredObjectUID;
                Data.WatchCircleMonitoredObjectUID = value;
                IFilterManager fm = m_ReferenceFrameManager.GetFilterManagerInterface();
                if (Data.WatchCircleAlarmEnabled)
                {
                    if (previousRfUid != null)
                    {
                        fm.UnSubscribeTo_ReferenceFramePositionChanged(WatchCircleMonitoredObjectReferenceFramePositionChanged, previousRfUid, Data.UID);
                    }
                    if (Data.WatchCircleMonitoredObjectUID != null)
                    {
                        Data.WatchCircleMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;
                        Data.WatchCircleWarningMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;
                        fm.SubscribeTo_ReferenceFramePositionChanged(WatchCircleMonitoredObjectReferenceFramePositionChanged, 0L, Data.WatchCircleMonitoredObjectUID, Data.UID, "ReferenceFrame.WatchCircleMonitoredObjectReferenceFramePositionChanged");
                    }
                }
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle);
                FireReferenceFrameChanged(ea);
            }
        }

        public WatchCircleTransition GetWatchCircleTransition()
        {
            return Data.WatchCircleTransition;
        }

        /// <summary>
        /// Switching between Entering and Leaving clears the alarm and the warning and restarts
        /// both classifications from Unknown, because the hysteresis band sits on opposite sides of
        /// the radius for the two directions.
        /// </summary>
        public void SetWatchCircleTransition(WatchCircleTransition value)
        {
            if (Data.WatchCircleTransition != value)
            {
                ClearWatchCircleAlarm();
                ClearWatchCircleWarning();
                Data.WatchCircleTransition = value;
                Data.WatchCircleMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;
                Data.WatchCircleWarningMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle);
                FireReferenceFrameChanged(ea);
            }
        }

        public double GetWatchCircleHysteresis()
        {
            return Data.WatchCircleHysteresis;
        }

        /// <summary>
        /// Unlike the radius and transition setters, this does not clear a raised alarm or warning.
        /// It only restarts both classifications from Unknown, so the new band applies from the
        /// next sample.
        /// </summary>
        public void SetWatchCircleHysteresis(double value)
        {
            if (Data.WatchCircleHysteresis != value)
            {
                Data.WatchCircleHysteresis = value;
                Data.WatchCircleMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;
                Data.WatchCircleWarningMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle);
                FireReferenceFrameChanged(ea);
            }
        }

        public WatchCircleMonitoredObjectLocation GetWatchCircleMonitoredObjectLocation()
        {
            return Data.WatchCircleMonitoredObjectLocation;
        }

        /// <summary>
        /// True while the WatchCircleConfigured alarm is recorded locally; RaiseWatchCircleAlarm
        /// uses it to raise only once per crossing.
        /// </summary>
        public bool GetWatchCircleAlarmSet()
        {
            bool set = false;
            if (m_RaisedAlarms != null)
            {
                set = m_RaisedAlarms.ContainsKey(eTrackerAlarms.WatchCircleConfigured);
            }
            return set;
        }

        #region Specific - Beacon Settings
        public double GetDepthThreshold()
        {
            return Data.DepthThreshold;
        }

        /// <summary>
        /// Clears a raised depth alarm and restarts classification from Unknown, so the next sample
        /// can raise the alarm straight away if the object is already on the alarming side.
        /// </summary>
        public void SetDepthThreshold(double value)
        {
            if (Data.DepthThreshold != value)
            {
                ClearDepthThresholdAlarm();
                Data.DepthThreshold = value;
                // cause the current state to be determined again...
                Data.DepthThresholdMonitoredObjectLocation = DepthThresholdMonitoredObjectLocation.Unknown;

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.DepthThreshold);
                FireReferenceFrameChanged(ea);
            }
        }

        /// <summary>
        /// Depth positions are taken relative to the first surface vessel frame the manager lists;
        /// with none, the method returns without firing anything. While enabled, it unsubscribes
        /// before subscribing so repeated calls do not stack subscriptions, and it also watches
        /// frame changes so that a monitored object which stops tracking clears the alarm. While
        /// disabled, it clears the alarm and drops both subscriptions.
        /// </summary>
        public void PerformDepthThresholdSubscription()
        {
            List<ReferenceFrameUID> lSurfaceVesselRF = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID));
            if (lSurfaceVesselRF.Count == 0)
            {
                return;
            }
            ReferenceFrameUID sRfUid = lSurfaceVesselRF[0];
            IFilterManager fm = m_ReferenceFrameManager.GetFilterManagerInterface();
            if (fm != null)
            {
                if (Data.DepthThresholdAlarmEnabled)
                {
                    if (Data.DepthThresholdMonitoredObjectUID != null)
                    {
                        Data.DepthThresholdMonitoredObjectLocation = DepthThresholdMonitoredObjectLocation.Unknown;
                        fm.UnSubscribeTo_ReferenceFramePositionChanged(DepthThresholdMonitoredObjectReferenceFramePositionChanged, Data.DepthThresholdMonitoredObjectUID, sRfUid);
                        fm.SubscribeTo_ReferenceFramePositionChanged(DepthThresholdMonitoredObjectReferenceFramePositionChanged, 0L, Data.DepthThresholdMonitoredObjectUID, sRfUid, "ReferenceFrame.DepthThresholdMonitoredObjectReferenceFramePositionChanged");

                        m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
                        m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0L);
                    }
                }
                else
                {
                    if (Data.DepthThresholdMonitoredObjectUID != null)
                    {
                        ClearDepthThresholdAlarm();
                        fm.UnSubscribeTo_ReferenceFramePositionChanged(DepthThresholdMonitoredObjectReferenceFramePositionChanged, Data.DepthThresholdMonitoredObjectUID, sRfUid);
                        m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
                    }
                }
            }
            ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.DepthThreshold);
            FireReferenceFrameChanged(ea);
        }

        /// <summary>
        /// Reacts only to IsActive changes of the depth-monitored frame. When that frame is found
        /// in NotTracking, the depth alarm is cleared and classification returns to Unknown, so the
        /// first sample after tracking resumes is judged from scratch.
        /// </summary>
        void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs rfArgs in eaList)
            {
                ReferenceFrameChangedEventArgs arg = rfArgs as ReferenceFrameChangedEventArgs;
                if (arg != null)
                {
                    if (arg.UID == GetDepthThresholdMonitoredObjectUID())
                    {
                        if ((arg.ModifiedField.HasFlag(ReferenceFramePropertyField.IsActive )))
                        {
                            IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(arg.UID);
                            if (rf != null && rf.GetState() == State.NotTracking) 
                            {
                                ClearDepthThresholdAlarm();
                                Data.DepthThresholdMonitoredObjectLocation = DepthThresholdMonitoredObjectLocation.Unknown;
                            }
                        }
                    }
                }
            }
        }

        public bool GetDepthThresholdAlarmEnabled()
        {
            return Data.DepthThresholdAlarmEnabled;
        }

        /// <summary>
        /// All subscription work, and the change event, happen in
        /// PerformDepthThresholdSubscription.
        /// </summary>
        public void SetDepthThresholdAlarmEnabled(bool value)
        {
            if (Data.DepthThresholdAlarmEnabled != value)
            {
                Data.DepthThresholdAlarmEnabled = value;
                PerformDepthThresholdSubscription();
            }
        }

        public ReferenceFrameUID GetDepthThresholdMonitoredObjectUID()
        {
            return Data.DepthThresholdMonitoredObjectUID;
        }

        /// <summary>
        /// Requires a surface vessel frame, because depth positions are relative to the first one;
        /// without one the call returns and the value is not stored. When the alarm is enabled, the
        /// position subscription moves from the previous object to the new one.
        /// </summary>
        public void SetDepthThresholdMonitoredObjectUID(ReferenceFrameUID value)
        {
            List<ReferenceFrameUID> lSurfaceVesselRF = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID));
            if (lSurfaceVesselRF.Count == 0)
            {
                return;
            }
            ReferenceFrameUID sRfUid = lSurfaceVesselRF[0];
            if (Data.DepthThresholdMonitoredObjectUID != value)
            {
                ClearDepthThresholdAlarm();
                ReferenceFrameUID previousRfUid = Data.DepthThresholdMonitoredObjectUID;
                Data.DepthThresholdMonitoredObjectUID = value;
                IFilterManager fm = m_ReferenceFrameManager.GetFilterManagerInterface();
                if (Data.DepthThresholdAlarmEnabled)
                {
                    if (previousRfUid != null)
                    {
                        fm.UnSubscribeTo_ReferenceFramePositionChanged(DepthThresholdMonitoredObjectReferenceFramePositionChanged, previousRfUid, sRfUid);
                    }
                    if (Data.DepthThresholdMonitoredObjectUID != null)
                    {
                        Data.DepthThresholdMonitoredObjectLocation = DepthThresholdMonitoredObjectLocation.Unknown;
                        fm.SubscribeTo_ReferenceFramePositionChanged(DepthThresholdMonitoredObjectReferenceFramePositionChanged, 0L, Data.DepthThresholdMonitoredObjectUID, sRfUid, "ReferenceFrame.DepthThresholdMonitoredObjectReferenceFramePositionChanged");
                    }
                }
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.DepthThreshold);
                FireReferenceFrameChanged(ea);
            }
        }

        public DepthThresholdTransition GetDepthThresholdTransition()
        {
            return Data.DepthThresholdTransition;
        }

        /// <summary>
        /// Clears a raised depth alarm and restarts classification, because the hysteresis band
        /// moves to the other side of the threshold for the new direction.
        /// </summary>
        public void SetDepthThresholdTransition(DepthThresholdTransition value)
        {
            if (Data.DepthThresholdTransition != value)
            {
                ClearDepthThresholdAlarm();
                Data.DepthThresholdTransition = value;
                Data.DepthThresholdMonitoredObjectLocation = DepthThresholdMonitoredObjectLocation.Unknown;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.DepthThreshold);
                FireReferenceFrameChanged(ea);
            }
        }

        public double GetDepthThresholdHysteresis()
        {
            return Data.DepthThresholdHysteresis;
        }

        /// <summary>
        /// Does not clear a raised alarm; it only restarts classification from Unknown.
        /// </summary>
        public void SetDepthThresholdHysteresis(double value)
        {
            if (Data.DepthThresholdHysteresis != value)
            {
                Data.DepthThresholdHysteresis = value;
                Data.DepthThresholdMonitoredObjectLocation = DepthThresholdMonitoredObjectLocation.Unknown;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.DepthThreshold);
                FireReferenceFrameChanged(ea);
            }
        }

        public DepthThresholdMonitoredObjectLocation GetDepthThresholdMonitoredObjectLocation()
        {
            return Data.DepthThresholdMonitoredObjectLocation;
        }

        /// <summary>
        /// True while the DepthThresholdCrossing alarm is recorded locally.
        /// </summary>
        public bool GetDepthThresholdAlarmSet()
        {
            bool set = false;
            if (m_RaisedAlarms != null)
            {
                set = m_RaisedAlarms.ContainsKey(eTrackerAlarms.DepthThresholdCrossing);
            }
            return set;
        }
        #endregion

        /// <summary>
        /// Beacons are also put on the text display, or taken off it when false is passed. SetState
        /// may still refuse the Tracking request, but the display flag changes regardless.
        /// </summary>
        public void StartTracking(bool bOnTextDisplay = true)
        {

            SetState(State.Tracking);
            if (Data.UID is BeaconDeviceUID)
            {
                SetIsOnTextDisplay(bOnTextDisplay);
            }
        }

        /// <summary>
        /// Bypasses CanWeTrack and skips the text-display change that StartTracking makes for
        /// beacons.
        /// </summary>
        internal void StartTrackingForce()
        {
            SetStateForce(State.Tracking);
        }

        /// <summary>
        /// Stopping a calibrating frame also turns off GPS devices when the manager allows it,
        /// because the calibration state itself does not change here.
        /// </summary>
        public void StopTracking()
        {
            SetState(State.NotTracking);
            if(Data.BeaconCalibrationState == BeaconCalibrationState.Calibrating && m_ReferenceFrameManager.CanDisableGPS())
            {
                m_ReferenceFrameManager.DisableAllGPSDevices();
            }
        }

        ///
        /// The distance from the CRP is the distance from a RF to the parent RF to the child RF to the parent RF, all the way to CRP. A systems CRP 
        /// is usually the Array Group Reference Frame
        /// 
        ///                            Array Group Reference Frame 
        ///                                        | DistanceFromParent
        ///                                        |
        ///Beacon 1    --IsParent-->      DP Reference Frame    ---IsChild--> Beacon 1  (Reference Frame of beacon 1)
        ///                                        |
        ///                                        | DistanceFromParent
        ///                                        |
        ///                               Array Group Reference Frame  -- > CRP --       
        public IPositionXYZ GetDistanceFromCRP()
        {
            // The manager composes the transforms from this frame up to its top-level ancestor,
            // and the translation part of that product is returned as the offset in the top-level
            // frame.
            ReferenceFrameUID topLevelUid = m_ReferenceFrameManager.GetTopLevelParent(Data.UID);
            TransformationHomogeneous transformation;
            m_ReferenceFrameManager.GetTransformation(Data.UID, topLevelUid, out transformation);

            return transformation.GetXYZOffset();
        }

        /// <summary>
        /// Converts a CRP offset into a parent offset by subtracting the parent's CRP offset
        /// component by component. A target of (10, 5, −2) with the parent at (4, 1, 0) gives (6,
        /// 4, −2). Top-level frames have no parent and ignore the call.
        /// </summary>
        public void SetDistanceFromCRP(double x, double y, double z)
        {
            if (Data.ParentUID == null)
            {
                return;
            }
            IPositionXYZ parentDistance = m_ReferenceFrameManager.GetReferenceFrame(Data.ParentUID).GetDistanceFromCRP();
            SetDistanceFromParent(new PositionXYZ(x - parentDistance.X, y - parentDistance.Y, z - parentDistance.Z));
        }

        public IPositionXYZ GetDistanceFromParent()
        {
            return Data.DistanceFromParent;
        }

        // This method exists only to make it easier to implement LineOfSight, in which
        // we get PositionXYZ objects back from other Asks and then need to put
        // the components into the chromosome's distance from parent.
        public void SetDistanceFromParent(double x, double y, double z)
        {
            SetDistanceFromParent(new PositionXYZ(x, y, z));
        }

        /// <summary>
        /// The shorter overloads all end in the three-argument form. A null variance leaves
        /// m_Variance as it is, and MaxValue validity means the offset never lapses.
        /// </summary>
        public void SetDistanceFromParent(IPositionXYZ position)
        {
            SetDistanceFromParent(position, null, PCInstrumentTime.MaxValue);
        }

        public void SetDistanceFromParent(IPositionXYZ position, IPositionXYZ variance)
        {
            SetDistanceFromParent(position, variance, PCInstrumentTime.MaxValue);
        }

        public void SetDistanceFromParent(IPositionXYZ position, PCInstrumentTime distanceFromParentValidityTime)
        {
            SetDistanceFromParent(position, null, distanceFromParentValidityTime);
        }

        /// <summary>
        /// While the system tracks acoustically, locks the offset of DP reference waypoints and of
        /// beacons that sit under an array in ProvisionalPosition. Any exception is logged and the
        /// offset is then treated as unlocked.
        /// </summary>
        private bool IsDistanceToParentChangesPrevented()
        {
            bool bResult = false;
            try
            {
                if (m_ReferenceFrameManager.IsSystemTrackingAcoustically())
                {
                    if (Data.UID is DPRefWayPointReferenceFrameUID)
                    {
                        bResult = true;
                    }
                    else if (Data.UID is BeaconDeviceUID)
                    {
                        IReferenceFrame rfBeacon = m_ReferenceFrameManager.GetReferenceFrame(Data.UID);
                        if (rfBeacon != null &&
                              rfBeacon.GetParentUID() is ArrayReferenceFrameUID &&
                              rfBeacon.GetBeaconCalibrationState() == BeaconCalibrationState.ProvisionalPosition)
                        {
                            bResult = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            return bResult;
        }

        /// <summary>
        /// Stores a new offset and/or variance, rebuilds the cached transform, recomputes INS
        /// parameters, logs a snapshot and announces DistanceFromParent|Variance. On the redundancy
        /// master a locked offset is not changed at all.
        /// </summary>
        public void SetDistanceFromParent(IPositionXYZ position, IPositionXYZ variance, PCInstrumentTime distanceFromParentValidityTime)
        {
            bool changeMade = false;

            // raise an event to generate a work unit so that any outstanding downloads are cancelled...
            // this still doesn't solve all chromosomes, but it sure helps!
            // but not for two proud wayPoints within a self calibrating array

            if (IsDistanceToParentChangesPrevented() && Redundancy.IsMaster)
            {
                // The refusal still fires a change event carrying the unchanged values, without a
                // logged job save. Only the master refuses; other instances fall through and store
                // the value.
                ReferenceFrameChangedEventArgs eb4Check = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.DistanceFromParent | ReferenceFramePropertyField.Variance);
                FireReferenceFrameChanged(eb4Check, false);
                return;
            }

            using (m_DistanceFromParentLock.EnterWrite(33000))
            {
                // The validity time is stored even when the offset itself is unchanged, so
                // repeating an offset with a new expiry still moves the expiry.
                m_DistanceFromParentValidityTime = distanceFromParentValidityTime;
                // Both the comparison and the store cast to PositionXYZ, so the argument must be a
                // PositionXYZ instance; any other IPositionXYZ implementation throws
                // InvalidCastException here.
                if (this.Data.DistanceFromParent != (PositionXYZ)position)
                {
                    // speed up CRP calcs - don't need to call to RFM just for this simple check
                    if (Data.UID is ArrayReferenceFrameUID && ((position.X != 0.0) || (position.Y != 0.0) || (position.Z != 0.0)))
                    {
                        // Array frames take no offset from a parent: any non-zero component throws
                        // ApplicationException, and the using block still releases the write lock.
                        // A zero offset is accepted.
                        throw new ApplicationException("You can't set a non-zero Distance to Parent for an Array");
                    }
                    Data.DistanceFromParent = (PositionXYZ)position;
                    // Recompute homogenous transformation matrix from distance from parent
                    using (m_ReferenceFrameManager.NMathRWLock.EnterRead())
                    {
                        m_TransformationHomogeneous = new TransformationHomogeneous(this.Data.Orientation, this.Data.DistanceFromParent);
                    }
                    changeMade = true;
                }
            }

            // The variance counts as changed only when one is supplied and it differs from the
            // stored one.
            if ((variance != null) && (m_Variance != (PositionXYZ)variance))
            {
                m_Variance = (PositionXYZ)variance;
                changeMade = true;
            }

            // One announcement covers both parts. INS parameter failures are logged rather than
            // rethrown, so the snapshot and the event still happen.
            if (changeMade)
            {
                try
                {
                    m_ReferenceFrameManager.UpdateINSParameters();
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
                StoreDistanceFromParentAsync();

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.DistanceFromParent | ReferenceFramePropertyField.Variance);
                FireReferenceFrameChanged(ea, false);// don't log job save here - if we're freshly loading we haven't a valid log file name yet!
            }
        }

        /// <summary>
        /// Asks the filter manager to predict this frame's position relative to rfuid, then applies
        /// that frame's grid convergence to the vector. Returns null when no prediction exists.
        /// </summary>
        public IPositionXYZ GetDistanceFromGivenReferenceFrame(ReferenceFrameUID rfuid)
        {
            bool isPredicted;
            IGridPositionObs pos = m_ReferenceFrameManager.GetFilterManagerInterface().Predict(Data.UID, rfuid, out isPredicted, false, false);
            IPositionXYZ ret = null;
            if(pos != null)
            {
                ret = pos.Vector;
                m_ReferenceFrameManager.ApplyConvergence(rfuid, ref ret);
            }
            return ret;
        }

        /// <summary>
        /// Shifts the parent offset by the difference between the wanted position and the currently
        /// predicted one relative to rfuid, after undoing convergence on the wanted values. An old
        /// offset of (2, 3, 1), a prediction of (12, 8, 4) and a target of (15, 8, 6) give (5, 3,
        /// 3). A NaN z, as the chart variant passes, sets the Z offset to 0. Nothing happens for
        /// top-level frames or when no prediction is available.
        /// </summary>
        public void SetDistanceFromGivenReferenceFrame(ReferenceFrameUID rfuid, double x, double y, double z)
        {
            if(Data.ParentUID == null)
            {
                return;
            }
            m_ReferenceFrameManager.UndoConvergence(rfuid, ref x, ref y, ref z);

            bool isPredicted;
            IGridPositionObs pred = m_ReferenceFrameManager.GetFilterManagerInterface().Predict(Data.UID, rfuid, out isPredicted, false, false);
            if(pred != null)
            {
                IPositionXYZ distFromParent = GetDistanceFromParent();
                IPositionXYZ newDistFromParent = null;
                if (double.IsNaN(z))
                {
                    newDistFromParent = new PositionXYZ(distFromParent.X - pred.Vector.X + x, distFromParent.Y - pred.Vector.Y + y, 0);
                }
                else
                {
                    newDistFromParent = new PositionXYZ(distFromParent.X - pred.Vector.X + x, distFromParent.Y - pred.Vector.Y + y, distFromParent.Z - pred.Vector.Z + z);
                }
                SetDistanceFromParent(newDistFromParent);
                // Waypoints then force a position update through the manager, before the INS
                // parameters are recomputed.
                if(Data.UID is WayPointReferenceFrameUID)
                {
                    m_ReferenceFrameManager.ForcePositionUpdate();
                }
                m_ReferenceFrameManager.UpdateINSParameters();
            }
        }

        /// <summary>
        /// Chart edits carry no height, hence NaN for z.
        /// </summary>
        public void SetDistanceFromGivenReferenceFrameFromChart(ReferenceFrameUID rfuid, double x, double y)
        {
            SetDistanceFromGivenReferenceFrame(rfuid, x, y, double.NaN);
        }

        public IPitchRollHeading GetOrientation()
        {
            return Data.Orientation;
        }

        /// <summary>
        /// The equality test runs before the heading is wrapped, and the wrapped heading is written
        /// into the object passed in before it is stored. Adding 180 before wrapping into 0–360 and
        /// subtracting 180 after centres the heading on zero, so 270 wraps via 450 to 90 and is
        /// stored as −90.
        /// </summary>
        public void SetOrientation(IPitchRollHeading value)
        {
            if (this.Data.Orientation != (PitchRollHeading)value)
            {
                // We don't use a strict modulo operator (which is not true modulo) as our directionality are non-standard
                value.Heading = HeadingObs.HeadingMod360(value.Heading + 180.0) - 180.0;
                this.Data.Orientation = (PitchRollHeading)value;

                // Recompute homogenous transformation matrix from distance from parent
                using (m_ReferenceFrameManager.NMathRWLock.EnterRead())
                {
                    m_TransformationHomogeneous = new TransformationHomogeneous(this.Data.Orientation, this.Data.DistanceFromParent);
                }
                m_ReferenceFrameManager.UpdateINSParameters();
                StoreDistanceFromParentAsync();

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.Orientation);
                FireReferenceFrameChanged(ea);
            }
        }

        /// <summary>
        /// Wraps the heading before comparing, so a request of 270 against a stored −90 counts as
        /// no change and fires no event.
        /// </summary>
        public void SetOrientation(double dPitch, double dRoll, double dHeading)
        {
            dHeading = HeadingObs.HeadingMod360(dHeading + 180.0) - 180.0;
            PitchRollHeading PRH = new PitchRollHeading(dPitch, dRoll, dHeading);
            if (this.Data.Orientation != PRH)
            {
                this.Data.Orientation = PRH;

                // Recompute homogenous transformation matrix from distance from parent
                using (m_ReferenceFrameManager.NMathRWLock.EnterRead())
                {
                    m_TransformationHomogeneous = new TransformationHomogeneous(this.Data.Orientation, this.Data.DistanceFromParent);
                }
                m_ReferenceFrameManager.UpdateINSParameters();

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.Orientation);
                FireReferenceFrameChanged(ea);
            }
        }

        /// <summary>
        /// NaN whenever manual depth is off, whatever value was stored last.
        /// </summary>
        public double GetManualDepth()
        {
            double value = double.NaN;
            if (Data.UseManualDepth)
            {
                value = Data.ManualDepth;
            }
            return value;
        }

        public bool IsManualDepthEnabled()
        {
            bool value = false;
            if (Data.UseManualDepth)
            {
                value = true;
            }
            return value;
        }

        /// <summary>
        /// Turning manual depth on also selects the Manual depth source, and a single event reports
        /// both the depth and the source change. Re-enabling with the same value is silent.
        /// </summary>
        public void EnableManualDepth(double value)
        {
            if (!Data.UseManualDepth || Data.ManualDepth != value)
            {
                Data.UseManualDepth = true;
                Data.ManualDepth = value;
                Data.SelectedDepthDeviceUID = DepthDeviceUID.Manual;

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ManualDepth
                    | ReferenceFramePropertyField.AvailableAndSelectedDepthDevices);
                FireReferenceFrameChanged(ea);
            }
        }

        /// <summary>
        /// Clears the value to NaN and the depth-source selection to null, and reports both in one
        /// event.
        /// </summary>
        public void DisableManualDepth()
        {
            // don't raise if already set
            if (Data.UseManualDepth)
            {
                Data.UseManualDepth = false;
                Data.ManualDepth = double.NaN;
                Data.SelectedDepthDeviceUID = null;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ManualDepth
                    | ReferenceFramePropertyField.AvailableAndSelectedDepthDevices);
                FireReferenceFrameChanged(ea);
            }
        }

        public double GetManualHeading()
        {
            double value = double.NaN;
            if (Data.UseManualHeading)
            {
                value = Data.ManualHeading;
            }
            return value;
        }

        public bool IsManualHeadingEnabled()
        {
            bool value = false;
            if (Data.UseManualHeading)
            {
                value = true;
            }
            return value;
        }

        /// <summary>
        /// Unlike manual depth, turning manual heading on does not change the selected heading
        /// source.
        /// </summary>
        public void EnableManualHeading(double value)
        {
            if (!Data.UseManualHeading || Data.ManualHeading != value)
            {
                Data.UseManualHeading = true;
                Data.ManualHeading = value;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ManualHeading);
                FireReferenceFrameChanged(ea);
            }
        }

        public void DisableManualHeading()
        {
            // don't raise if already set
            if (Data.UseManualHeading)
            {
                Data.UseManualHeading = false;
                Data.ManualHeading = double.NaN;
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.ManualHeading);
                FireReferenceFrameChanged(ea);
            }
        }

        /// <summary>
        /// Adds under the parent/child write lock and returns false for a UID already present, so
        /// this path never creates duplicates.
        /// </summary>
        public bool AddChild(ReferenceFrameUID childUID)
        {
            bool changeMade = false;
            
                using (this.m_ReferenceFrameManager.ParentChildLock.EnterWrite(33000))
                {
                    if (!Data.Children.Contains(childUID))
                    {
                        Data.Children.Add(childUID);
                        changeMade = true;
                    }
                }
            
            return changeMade;
        }

        /// <summary>
        /// Removing a UID that is not present does nothing.
        /// </summary>
        public void RemoveChild(ReferenceFrameUID childUID)
        {
            
                using (this.m_ReferenceFrameManager.ParentChildLock.EnterWrite(33000))
                {
                    Data.Children.Remove(childUID);
                }
            
        }

        /// <summary>
        /// The states are a HashSet, so adding a state already present has no effect.
        /// </summary>
        public void CalibratingStateAdd(CalibratingState calState)
        {
            m_CalibratingStates.Add(calState);
        }

        /// <summary>
        /// Emptying the sources also lifts any offset expiry and zeroes the variance.
        /// </summary>
        public void CalibratingStatesClear()
        {
            m_CalibratingStates.Clear();
            m_DistanceFromParentValidityTime = PCInstrumentTime.MaxValue;
            // And set its SDs to zero to signify it is one of the observations User positions
            m_Variance.X = 0.0;
            m_Variance.Y = 0.0;
            m_Variance.Z = 0.0;
        }

        public IPositionXYZ GetVariance()
        {
            return m_Variance;
        }

        // These improvements (RaiseAlarm and clear) are to ensure that we don't raise the same alarm a second time
        // which is caused if we PortAndStbdSync or delete a beacon within the array on the LEDA. N.B. This ONLY
        // handles alarms where the alarm/device pairing should be unique - but its the most generic possible place
        // to put this hack :)
        private void RaiseWatchCircleAlarm()
        {
            // Raised only once until cleared, and only while the monitored frame can be resolved.
            // The parameter list holds the monitored frame's name, "entered" or "left", and this
            // frame's name, all given twice. After raising, a WatchCircle change event fires with
            // a logged job save.
            if (!GetWatchCircleAlarmSet())
            {
                List<string> list = new List<string>();
                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(Data.WatchCircleMonitoredObjectUID);
                if (rf != null)
                {
                    string arrayName = rf.GetName();
                    string transitionName = Data.WatchCircleTransition == WatchCircleTransition.Entering ? "entered" : "left";
                    list.Add(arrayName);
                    list.Add(transitionName);
                    list.Add(Data.Name);
                    list.Add(arrayName);
                    list.Add(transitionName);
                    list.Add(Data.Name);
                    RaiseAlarm(eTrackerAlarms.WatchCircleConfigured, eSeverity.Error, list, null);

                    FireReferenceFrameChanged(new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle), true);
                }
            }
        }

        /// <summary>
        /// Same scheme for depth: the monitored frame's name, "has risen above" or "has fallen
        /// below", the threshold with one decimal (40 becomes "40.0") and this frame's name, each
        /// given twice.
        /// </summary>
        private void RaiseDepthThresholdAlarm()
        {
            if (!GetDepthThresholdAlarmSet())
            {
                List<string> list = new List<string>();
                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(Data.DepthThresholdMonitoredObjectUID);
                if (rf != null)
                {
                    string arrayName = rf.GetName();
                    string transitionName = Data.DepthThresholdTransition == DepthThresholdTransition.Rising ? "has risen above" : "has fallen below";
                    list.Add(arrayName);
                    list.Add(transitionName);
                    list.Add(Data.DepthThreshold.ToString("F1"));
                    list.Add(Data.Name);
                    list.Add(arrayName);
                    list.Add(transitionName);
                    list.Add(Data.DepthThreshold.ToString("F1"));
                    list.Add(Data.Name);
                    RaiseAlarm(eTrackerAlarms.DepthThresholdCrossing, eSeverity.Error, list, null);

                    FireReferenceFrameChanged(new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.DepthThreshold), true);
                }
            }
        }

        /// <summary>
        /// Clears only when the alarm is recorded locally, and then announces a WatchCircle change.
        /// </summary>
        private void ClearWatchCircleAlarm()
        {
            if (GetWatchCircleAlarmSet())
            {
                ClearAlarm(eTrackerAlarms.WatchCircleConfigured);
                FireReferenceFrameChanged(new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle), true);
            }
        }

        private void ClearDepthThresholdAlarm()
        {
            if (GetDepthThresholdAlarmSet())
            {
                ClearAlarm(eTrackerAlarms.DepthThresholdCrossing);
                FireReferenceFrameChanged(new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.DepthThreshold), true);
            }
        }

        // alarm data is stored in the alarm class and persisted through the save/load job
        // mechanism OR when we clear/set the alarm dynamically :)
        // the supplied alarmData can be used to distinguish between different fault scenarios
        // which need to get reset or pestered at different times...
        //
        // The data is stored as an object, because it could be anything, we serialize to a
        // string to save in the alarm config xml. Vicious I know...
        //
        // The object _MUST_ be Serializable otherwise you will see no alarm data stored in the
        // job file...
        //

        public void RaiseAlarm(eTrackerAlarms AlarmID, eSeverity Severity, List<string> Params, object AlarmData)
        {
            try
            {
                // Only the first raise per alarm ID reaches the manager. Later raises with other
                // parameters or data are ignored until ClearAlarm runs, which is why the
                // alternative-source alarms clear before they re-raise. If the manager call
                // throws, the local record has already been added and the exception is swallowed.
                if (!m_RaisedAlarms.ContainsKey(AlarmID))
                {
                    m_RaisedAlarms.Add(AlarmID, AlarmData);
                    m_ReferenceFrameManager.RaiseAlarm(Data.UID, AlarmID, Severity, Params);
                }
            }
            catch (Exception)
            {
                // Don't bother with these errors - we'll raise multiple versions of the same alarm, and it doesn't
                // really matter if we miss a few.
            }
        }

        /// <summary>
        /// Wraps the single parameter string in a one-element array for the manager.
        /// </summary>
        public void RaiseEvent(int EventID, string Params)
        {
            m_ReferenceFrameManager.RaiseEvent(EventID, new string[] { Params });
        }

        // return false if no alarm data for this alarm, true if we were able to retrieve alarm data
        // alarmData will be null...
        private object GetAlarmData(eTrackerAlarms AlarmID)
        {
            // Null both when the alarm is not raised and when it was raised without data; callers
            // cast the result with as.
            object alarmData = null;
            if (!m_RaisedAlarms.TryGetValue(AlarmID, out alarmData))
            {
                alarmData = null;
            }
            return alarmData;
        }

        /// <summary>
        /// The manager is asked to clear even when nothing is recorded locally.
        /// </summary>
        public void ClearAlarm(eTrackerAlarms AlarmID)
        {
            if (m_RaisedAlarms.ContainsKey(AlarmID))
            {
                m_RaisedAlarms.Remove(AlarmID);
            }
            m_ReferenceFrameManager.ClearAlarm(Data.UID, AlarmID);
        }

        /// <summary>
        /// Only alarms recorded in m_RaisedAlarms are cleared at the manager. The dictionary is
        /// emptied after the loop, so it is not modified while being enumerated.
        /// </summary>
        private void ClearAllAlarms()
        {
            foreach (System.Collections.Generic.KeyValuePair<eTrackerAlarms, object> k in m_RaisedAlarms)
            {
                m_ReferenceFrameManager.ClearAlarm(Data.UID, k.Key);
            }
            m_RaisedAlarms.Clear();
        }

        public bool NoHeadingAlarmRaised()
        {
            return m_RaisedAlarms.ContainsKey(NTracker.eTrackerAlarms.NoHeading);
        }

        /// <summary>
        /// The heading alarms replace one another, so this one first clears the alternative and
        /// computed alarms. Nothing is raised when ProductSettings.SupportsUSBL() is false. The
        /// frame name is passed twice as parameters.
        /// </summary>
        public void RaiseNoHeadingAlarm()
        {
            // DRAA Modes don't get no heading alarms on primary acoustics chromosomes...
            if (ProductSettings.SupportsUSBL())
            {
                ClearAlarm(eTrackerAlarms.HeadingSourceAlternative);
                ClearAlarm(eTrackerAlarms.HeadingSourceComputed);

                List<string> list = new List<string>();
                list.Add(Data.Name);
                list.Add(Data.Name);

                RaiseAlarm(eTrackerAlarms.NoHeading, eSeverity.Error, list, null);
            }
        }

        public void ClearHeadingAlarms()
        {
            ClearAlarm(eTrackerAlarms.NoHeading);
            ClearAlarm(eTrackerAlarms.HeadingSourceAlternative);
            ClearAlarm(eTrackerAlarms.HeadingSourceComputed);
        }

        /// <summary>
        /// Raises NotTrackingMissingPitchRoll after clearing the alternative and NoPitchRoll
        /// alarms, again only when SupportsUSBL() is true.
        /// </summary>
        public void RaiseNoPitchRollAlarm()
        {
            // DRAA Modes don't get no heading alarms on primary acoustics chromosomes...
            if (ProductSettings.SupportsUSBL())
            {
                ClearAlarm(eTrackerAlarms.PitchRollSourceAlternative);
                ClearAlarm(eTrackerAlarms.NoPitchRoll);

                List<string> list = new List<string>();
                list.Add(Data.Name);
                list.Add(Data.Name);

                RaiseAlarm(eTrackerAlarms.NotTrackingMissingPitchRoll, eSeverity.Error, list, null);
            }
        }

        /// <summary>
        /// Clears all three pitch/roll alarms. The alternative device stored as alarm data goes
        /// with them, so GetPitchRollDeviceUIDInUse falls back to the user's selection.
        /// </summary>
        public void ClearPitchRollAlarms()
        {
            ClearAlarm(eTrackerAlarms.NotTrackingMissingPitchRoll);
            ClearAlarm(eTrackerAlarms.PitchRollSourceAlternative);
            ClearAlarm(eTrackerAlarms.NoPitchRoll);
        }

        /// <summary>
        /// Raises NoPitchRoll after clearing the other two pitch/roll alarms, only when
        /// SupportsUSBL() is true.
        /// </summary>
        public void RaiseInternalPitchRollAlarm()
        {
            // Sigh. DRAA Modes don't get no heading alarms on primary acoustics chromosomes...
            if (ProductSettings.SupportsUSBL())
            {
                ClearAlarm(eTrackerAlarms.NotTrackingMissingPitchRoll);
                ClearAlarm(eTrackerAlarms.PitchRollSourceAlternative);

                List<string> list = new List<string>();
                list.Add(Data.Name);
                list.Add(Data.Name);

                RaiseAlarm(eTrackerAlarms.NoPitchRoll, eSeverity.Error, list, null);
            }
        }

        /// <summary>
        /// Acts only when the stored alternative differs from AlternativeDevice. All pitch/roll
        /// alarms are cleared first, so RaiseAlarm's duplicate guard lets the new alarm through,
        /// and the device is stored as alarm data for GetPitchRollDeviceUIDInUse. This alarm is not
        /// gated on SupportsUSBL().
        /// </summary>
        public void RaiseAlternativePitchRollAlarm(DeviceUID AlternativeDevice, string sDeviceName, AssociationUID assocUID)
        {
            if ((GetAlarmData(NTracker.eTrackerAlarms.PitchRollSourceAlternative) as DeviceUID) != AlternativeDevice)
            {
                ClearPitchRollAlarms();

                List<string> list = new List<string>();
                list.Add(Data.Name);
                list.Add(sDeviceName);
                list.Add(Data.Name);
                list.Add(sDeviceName);

                RaiseAlarm(eTrackerAlarms.PitchRollSourceAlternative, eSeverity.Error, list, AlternativeDevice);
            }
        }

        /// <summary>
        /// Heading counterpart: the device stored here becomes the source reported by
        /// GetHeadingDeviceUIDInUse.
        /// </summary>
        public void RaiseAlternativeHeadingAlarm(DeviceUID AlternativeDevice, string sDeviceName, AssociationUID assocUID)
        {
            if ((GetAlarmData(NTracker.eTrackerAlarms.HeadingSourceAlternative) as DeviceUID) != AlternativeDevice)
            {
                ClearAlarm(eTrackerAlarms.NoHeading);
                ClearAlarm(eTrackerAlarms.HeadingSourceAlternative);
                ClearAlarm(eTrackerAlarms.HeadingSourceComputed);

                List<string> list = new List<string>();
                list.Add(Data.Name);
                list.Add(sDeviceName);
                list.Add(Data.Name);
                list.Add(sDeviceName);

                RaiseAlarm(eTrackerAlarms.HeadingSourceAlternative, eSeverity.Error, list, AlternativeDevice);
            }
        }

        /// <summary>
        /// Raises HeadingSourceComputed after clearing NoHeading and the alternative alarm, so an
        /// alternative device no longer overrides the heading selection.
        /// </summary>
        public void RaiseComputedHeadingAlarm()
        {
            // Sigh. DRAA Modes don't get no heading alarms on primary acoustics chromosomes...
            if (ProductSettings.SupportsUSBL())
            {
                ClearAlarm(eTrackerAlarms.NoHeading);
                ClearAlarm(eTrackerAlarms.HeadingSourceAlternative);

                List<string> list = new List<string>();
                list.Add(Data.Name);
                list.Add(Data.Name);

                RaiseAlarm(eTrackerAlarms.HeadingSourceComputed, eSeverity.Error, list, null);
            }
        }

        /// <summary>
        /// Clears a fixed group of monitoring alarms whether or not they are recorded; every call
        /// reaches the manager.
        /// </summary>
        public void ClearMonitoringAlarms()
        {
            ClearAlarm(eTrackerAlarms.DPOutsideMonitoringRadius);
            ClearAlarm(eTrackerAlarms.RUWOutsideMonitoringRadius);
            ClearAlarm(eTrackerAlarms.RUWRadiusLessThanMonitoringRadius);
            ClearAlarm(eTrackerAlarms.WWOutsideMonitoringRadius);
            ClearAlarm(eTrackerAlarms.WWRadiusLessThanMonitoringRadius);
            ClearAlarm(eTrackerAlarms.GPSOutOfPlane);
            ClearAlarm(eTrackerAlarms.GroupTooWide);
        }

        /// <summary>
        /// Handles batched position events from the filter manager. Only events whose RelativeTo is
        /// this frame and whose position's ParentUID is the monitored object are used, and each one
        /// drives both the alarm and the warning classification. Each event runs in its own try
        /// block, so one bad event does not stop the rest of the batch.
        /// </summary>
        public void WatchCircleMonitoredObjectReferenceFramePositionChanged(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs eventArgs in eaList)
            {
                try
                {
                    ReferenceFramePositionChangedEventArgs rfPosEventArgs = eventArgs as ReferenceFramePositionChangedEventArgs;
                    if (rfPosEventArgs != null)
                    {
                        if (rfPosEventArgs.RelativeTo == this.Data.UID)
                        {
                            IGridPositionObs t = rfPosEventArgs.Position;
                            if (rfPosEventArgs.Position.ParentUID == this.Data.WatchCircleMonitoredObjectUID)
                            {
                                DetermineWatchCircleAlarmStatus(ref t);
                                DetermineWatchCircleWarningStatus(ref t);
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    WindowsEvent.Log(exp);
                }
            }
        }

        /// <summary>
        /// Depth counterpart: positions must be relative to the first surface vessel frame and
        /// belong to the monitored object. With no surface vessel, the whole batch is ignored.
        /// </summary>
        public void DepthThresholdMonitoredObjectReferenceFramePositionChanged(object sender, IList<EventArgs> eaList)
        {
            List<ReferenceFrameUID> lSurfaceVesselRF = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID));
            if (lSurfaceVesselRF.Count == 0)
            {
                return;
            }
            ReferenceFrameUID sRfUid = lSurfaceVesselRF[0];
            foreach (EventArgs eventArgs in eaList)
            {
                try
                {
                    ReferenceFramePositionChangedEventArgs rfPosEventArgs = eventArgs as ReferenceFramePositionChangedEventArgs;
                    if (rfPosEventArgs != null)
                    {
                        if (rfPosEventArgs.RelativeTo == sRfUid)
                        {
                            IGridPositionObs t = rfPosEventArgs.Position;
                            if (rfPosEventArgs.Position.ParentUID == this.Data.DepthThresholdMonitoredObjectUID)
                            {
                                DetermineDepthThresholdAlarmStatus(ref t);
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    WindowsEvent.Log(exp);
                }
            }
        }

        /// <summary>
        /// Two-state classifier with hysteresis on the horizontal distance from this frame. For
        /// Leaving the band is [R − H, R]; for Entering it is [R, R + H]. With R = 10 and H = 1
        /// while Leaving, Inside turns Outside above 10, Outside turns Inside below 9, and
        /// distances between 9 and 10 keep the previous state.
        /// </summary>
        private void DetermineWatchCircleAlarmStatus(ref IGridPositionObs gridPos)
        {
            try
            {
                // Samples without valid X and Y are ignored and leave the state unchanged.
                if (gridPos.XValid && gridPos.YValid)
                {
                    // Only X and Y enter the distance; Z is ignored, so depth differences never
                    // affect the watch circle.
                    double radialDistance = Math.Sqrt(gridPos.X * gridPos.X + gridPos.Y * gridPos.Y);
                    WatchCircleMonitoredObjectLocation previousWCMOLocation = Data.WatchCircleMonitoredObjectLocation;
                    double upperThreshold = double.NaN;
                    double lowerThreshold = double.NaN;
                    if (Data.WatchCircleTransition == WatchCircleTransition.Leaving)
                    {
                        lowerThreshold = Data.WatchCircleAlarmRadius - Data.WatchCircleHysteresis;
                        upperThreshold = Data.WatchCircleAlarmRadius;
                    }
                    else
                    {
                        lowerThreshold = Data.WatchCircleAlarmRadius;
                        upperThreshold = Data.WatchCircleAlarmRadius + Data.WatchCircleHysteresis;
                    }
                    if (Data.WatchCircleMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Inside)
                    {
                        if (radialDistance > upperThreshold)
                        {
                            Data.WatchCircleMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Outside;
                        }
                    }
                    else if (Data.WatchCircleMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Outside)
                    {
                        if (radialDistance < lowerThreshold)
                        {
                            Data.WatchCircleMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Inside;
                        }
                    }
                    else if (Data.WatchCircleMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Unknown)
                    {
                        // From Unknown there is no band: anything not above the upper bound counts
                        // as Inside, so while Leaving with R = 10 a first sample at 9.5 is Inside.
                        if (radialDistance > upperThreshold)
                        {
                            Data.WatchCircleMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Outside;
                        }
                        else
                        {
                            Data.WatchCircleMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Inside;
                        }
                    }

                    // Entering raises on Outside → Inside and on a first classification of Inside,
                    // and clears on Inside → Outside; Leaving mirrors this. Because most settings
                    // changes reset to Unknown, an object already on the alarming side raises at
                    // its next sample.
                    if (Data.WatchCircleTransition == WatchCircleTransition.Entering)
                    {
                        if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Outside &&
                         Data.WatchCircleMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Inside)
                        {
                            RaiseWatchCircleAlarm();
                        }
                        else if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Unknown &&
                         Data.WatchCircleMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Inside)
                        {
                            RaiseWatchCircleAlarm();
                        }
                        else if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Inside &&
                         Data.WatchCircleMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Outside)
                        {
                            ClearWatchCircleAlarm();
                        }
                    }
                    else
                    {
                        if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Inside &&
                         Data.WatchCircleMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Outside)
                        {
                            RaiseWatchCircleAlarm();
                        }
                        else if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Unknown &&
                         Data.WatchCircleMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Outside)
                        {
                            RaiseWatchCircleAlarm();
                        }
                        else if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Outside &&
                         Data.WatchCircleMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Inside)
                        {
                            ClearWatchCircleAlarm();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                WindowsEvent.Log(exp);
            }
        }

        /// <summary>
        /// Evaluates the result of the threshold determination and performs the right alarms
        /// </summary>
        /// <param name="gridPos"></param>
        private void DetermineDepthThresholdAlarmStatus(ref IGridPositionObs gridPos)
        {
            try
            {
                // Samples without a valid Z are ignored.
                if (gridPos.ZValid)
                {
                    // The depth of an object in the water is the negative of the Z position
                    double depth = -gridPos.Z;
                    DepthThresholdMonitoredObjectLocation previousDTMOLocation = Data.DepthThresholdMonitoredObjectLocation;
                    double upperThreshold = double.NaN;
                    double lowerThreshold = double.NaN;
                    // Same hysteresis scheme on depth: Falling uses [T − H, T] and Rising uses [T,
                    // T + H]. With T = 40 and H = 1 while Falling, Below becomes Above once the
                    // depth exceeds 40, and Above becomes Below once it drops under 39.
                    if (Data.DepthThresholdTransition == DepthThresholdTransition.Falling)
                    {
                        lowerThreshold = Data.DepthThreshold - Data.DepthThresholdHysteresis;
                        upperThreshold = Data.DepthThreshold;
                    }
                    else
                    {
                        lowerThreshold = Data.DepthThreshold;
                        upperThreshold = Data.DepthThreshold + Data.DepthThresholdHysteresis;
                    }
                    if (Data.DepthThresholdMonitoredObjectLocation == DepthThresholdMonitoredObjectLocation.Below)
                    {
                        if (depth > upperThreshold)
                        {
                            Data.DepthThresholdMonitoredObjectLocation = DepthThresholdMonitoredObjectLocation.Above;
                        }
                    }
                    else if (Data.DepthThresholdMonitoredObjectLocation == DepthThresholdMonitoredObjectLocation.Above)
                    {
                        if (depth < lowerThreshold)
                        {
                            Data.DepthThresholdMonitoredObjectLocation = DepthThresholdMonitoredObjectLocation.Below;
                        }
                    }
                    else if (Data.DepthThresholdMonitoredObjectLocation == DepthThresholdMonitoredObjectLocation.Unknown)
                    {
                        // From Unknown, a depth above the upper bound counts as Above and anything
                        // else as Below.
                        if (depth > upperThreshold)
                        {
                            Data.DepthThresholdMonitoredObjectLocation = DepthThresholdMonitoredObjectLocation.Above;
                        }
                        else
                        {
                            Data.DepthThresholdMonitoredObjectLocation = DepthThresholdMonitoredObjectLocation.Below;
                        }
                    }

                    // Rising raises on Above → Below and on a first Below, and clears on Below →
                    // Above. Falling raises on Below → Above and on a first Above, and clears on
                    // the reverse.
                    if (Data.DepthThresholdTransition == DepthThresholdTransition.Rising)
                    {
                        if (previousDTMOLocation == DepthThresholdMonitoredObjectLocation.Above &&
                         Data.DepthThresholdMonitoredObjectLocation == DepthThresholdMonitoredObjectLocation.Below)
                        {
                            RaiseDepthThresholdAlarm();
                        }
                        else if (previousDTMOLocation == DepthThresholdMonitoredObjectLocation.Unknown &&
                         Data.DepthThresholdMonitoredObjectLocation == DepthThresholdMonitoredObjectLocation.Below)
                        {
                            RaiseDepthThresholdAlarm();
                        }
                        else if (previousDTMOLocation == DepthThresholdMonitoredObjectLocation.Below &&
                         Data.DepthThresholdMonitoredObjectLocation == DepthThresholdMonitoredObjectLocation.Above)
                        {
                            ClearDepthThresholdAlarm();
                        }
                    }
                    else
                    {
                        if (previousDTMOLocation == DepthThresholdMonitoredObjectLocation.Below &&
                         Data.DepthThresholdMonitoredObjectLocation == DepthThresholdMonitoredObjectLocation.Above)
                        {
                            RaiseDepthThresholdAlarm();
                        }
                        else if (previousDTMOLocation == DepthThresholdMonitoredObjectLocation.Unknown &&
                         Data.DepthThresholdMonitoredObjectLocation == DepthThresholdMonitoredObjectLocation.Above)
                        {
                            RaiseDepthThresholdAlarm();
                        }
                        else if (previousDTMOLocation == DepthThresholdMonitoredObjectLocation.Above &&
                         Data.DepthThresholdMonitoredObjectLocation == DepthThresholdMonitoredObjectLocation.Below)
                        {
                            ClearDepthThresholdAlarm();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                WindowsEvent.Log(exp);
            }
        }

        /// <summary>
        /// Same classifier as the alarm, but with the warning radius and its own stored location,
        /// sharing the alarm's hysteresis and direction. It runs only from the watch-circle
        /// position handler, so warnings are evaluated only while the watch-circle alarm
        /// subscription exists. Raising also requires the warning to be enabled.
        /// </summary>
        private void DetermineWatchCircleWarningStatus(ref IGridPositionObs gridPos)
        {
            try
            {
                if (gridPos.XValid && gridPos.YValid)
                {
                    double radialDistance = Math.Sqrt(gridPos.X * gridPos.X + gridPos.Y * gridPos.Y);
                    WatchCircleMonitoredObjectLocation previousWCMOLocation = Data.WatchCircleWarningMonitoredObjectLocation;
                    double upperThreshold = double.NaN;
                    double lowerThreshold = double.NaN;
                    if (Data.WatchCircleTransition == WatchCircleTransition.Leaving)
                    {
                        lowerThreshold = Data.WatchCircleWarningRadius - Data.WatchCircleHysteresis;
                        upperThreshold = Data.WatchCircleWarningRadius;
                    }
                    else
                    {
                        lowerThreshold = Data.WatchCircleWarningRadius;
                        upperThreshold = Data.WatchCircleWarningRadius + Data.WatchCircleHysteresis;
                    }
                    if (Data.WatchCircleWarningMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Inside)
                    {
                        if (radialDistance > upperThreshold)
                        {
                            Data.WatchCircleWarningMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Outside;
                        }
                    }
                    else if (Data.WatchCircleWarningMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Outside)
                    {
                        if (radialDistance < lowerThreshold)
                        {
                            Data.WatchCircleWarningMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Inside;
                        }
                    }
                    else if (Data.WatchCircleWarningMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Unknown)
                    {
                        if (radialDistance > upperThreshold)
                        {
                            Data.WatchCircleWarningMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Outside;
                        }
                        else
                        {
                            Data.WatchCircleWarningMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Inside;
                        }
                    }

                    if (Data.WatchCircleTransition == WatchCircleTransition.Entering)
                    {
                        if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Outside &&
                         Data.WatchCircleWarningMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Inside)
                        {
                            RaiseWatchCircleWarning();
                        }
                        else if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Unknown &&
                         Data.WatchCircleWarningMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Inside)
                        {
                            RaiseWatchCircleWarning();
                        }
                        else if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Inside &&
                         Data.WatchCircleWarningMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Outside)
                        {
                            ClearWatchCircleWarning();
                        }
                    }
                    else
                    {
                        if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Inside &&
                         Data.WatchCircleWarningMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Outside)
                        {
                            RaiseWatchCircleWarning();
                        }
                        else if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Unknown &&
                         Data.WatchCircleWarningMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Outside)
                        {
                            RaiseWatchCircleWarning();
                        }
                        else if (previousWCMOLocation == WatchCircleMonitoredObjectLocation.Outside &&
                         Data.WatchCircleWarningMonitoredObjectLocation == WatchCircleMonitoredObjectLocation.Inside)
                        {
                            ClearWatchCircleWarning();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                WindowsEvent.Log(exp);
            }
        }

        /// <summary>
        /// Rebuilds the depth-source list and keeps the selection only if it is still offered.
        /// Vehicles list their uncloaked depth devices by name, followed by Computed and Manual.
        /// Beacons list Computed (labelled None) and Manual first, then each device as Sensor
        /// unless the product setting excludes them. Other frame kinds get an empty list.
        /// </summary>
        internal void UpdateAvailableDepthDevices()
        {
            bool bAvailableDevicesChanged = false;
            bool bSelectedDeviceDoesntExist = false;
            List<DeviceUID> deviceUIDs = m_ReferenceFrameManager.GetUncloakedDeviceUIDs(Data.UID, typeof(IDepthObs));
            List<NameUIDPair> availableDevices = new List<NameUIDPair>();

            // Allow users to manually set the depth for vehicles.
            ReferenceFrameUID rfUID = GetUID();
            if (rfUID is VehicleReferenceFrameUID)
            {
                foreach (DeviceUID deviceUID in deviceUIDs)
                {
                    IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(deviceUID);
                    availableDevices.Add(new NameUIDPair(deviceUID, rf.GetName()));
                    // The flag records that the current selection is among the listed devices, so
                    // it must not be cleared below.
                    if (deviceUID == Data.SelectedDepthDeviceUID)
                    {
                        bSelectedDeviceDoesntExist = true;
                    }
                }
                // Sorting happens before Computed and Manual are appended, so those two always
                // stay last.
                availableDevices.Sort(SortDevicesByName);
                availableDevices.Add(new NameUIDPair(DepthDeviceUID.Computed, "Computed"));
                availableDevices.Add(new NameUIDPair(DepthDeviceUID.Manual, "Manual"));
            }
            // Don't list individual DPT devices for beacons in Ranger 2 Micros
            else if (rfUID is BeaconDeviceUID)
            {
                availableDevices.Add(new NameUIDPair(DepthDeviceUID.Computed, "None"));
                availableDevices.Add(new NameUIDPair(DepthDeviceUID.Manual, "Manual"));
                if (!ProductSettings.IsRanger2Micro())
                {
                    foreach (DeviceUID deviceUID in deviceUIDs)
                    {
                        availableDevices.Add(new NameUIDPair(deviceUID, "Sensor"));
                        if (deviceUID == Data.SelectedDepthDeviceUID)
                        {
                            bSelectedDeviceDoesntExist = true;
                        }
                    }
                }
            }
            
            // Handle cloaking, manual depth entering and active DPT devices STG.
            if (Data.SelectedDepthDeviceUID == DepthDeviceUID.Computed ||
                Data.SelectedDepthDeviceUID == DepthDeviceUID.Manual)
            {
                // Computed and Manual always count as present, so a selection of either is never
                // cleared.
                bSelectedDeviceDoesntExist = true;
            }


            // did we actually change anything to deserve a notification...?
            if (!IsListContentIdentical(availableDevices, Data.AvailableDepthDevices))
            {
                // Only an actual change to the list, order included, stores it, clears a selection
                // that is no longer offered, asks the manager to auto-select, and fires an event.
                // An unchanged list leaves everything alone.
                Data.AvailableDepthDevices = availableDevices;
                bAvailableDevicesChanged = true;
                if (!bSelectedDeviceDoesntExist)
                {
                    Data.SelectedDepthDeviceUID = null;
                }
            }

            if (bAvailableDevicesChanged)
            {
                m_ReferenceFrameManager.AutoSelectDepthDevices(Data.UID);
                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.AvailableAndSelectedDepthDevices);
                FireReferenceFrameChanged(ea, false);
            }
        }

        /// <summary>
        /// Same approach for attitude. Pitch/roll devices are sorted by attitude SD with Internal
        /// appended; heading devices are sorted by heading SD with Computed and Manual appended.
        /// Each list keeps its selection only if it is still offered, and one auto-select call and
        /// one event cover both when either list changed.
        /// </summary>
        internal void UpdateAvailablePitchRollHeadingDevices()
        {
            
            bool bAvailableDevicesChanged = false;
            bool bSelectedDeviceDoesntExist = false;

            // Pitch and Roll Device Discovery
            List<DeviceUID> pitchRollDeviceUIDs = m_ReferenceFrameManager.GetUncloakedDeviceUIDs(Data.UID, typeof(IPitchRollObs));
            List<NameUIDPair> availablePitchRollDevices = new List<NameUIDPair>();
            foreach (DeviceUID deviceUID in pitchRollDeviceUIDs)
            {
                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(deviceUID);
                availablePitchRollDevices.Add(new NameUIDPair(deviceUID, rf.GetName()));
                if (deviceUID == Data.SelectedPitchRollDeviceUID)
                {
                    bSelectedDeviceDoesntExist = true;
                }
            }
            availablePitchRollDevices.Sort(SortAttitudeDevicesBySD);
            availablePitchRollDevices.Add(new NameUIDPair(PitchRollDeviceUID.Internal, "Internal"));
            if (Data.SelectedPitchRollDeviceUID == PitchRollDeviceUID.Internal)
            {
                bSelectedDeviceDoesntExist = true;
            }

            // did we actually change anything to deserve a notification...?
            if (!IsListContentIdentical(availablePitchRollDevices, Data.AvailablePitchRollDevices))
            {
                Data.AvailablePitchRollDevices = availablePitchRollDevices;
                bAvailableDevicesChanged = true;
                if (!bSelectedDeviceDoesntExist)
                {
                    Data.SelectedPitchRollDeviceUID = null;
                }
            }

            // The presence flag is reused for heading, so it is reset here.
            bSelectedDeviceDoesntExist = false;

            // Heading Device Discovery
            List<DeviceUID> headingDeviceUIDs = m_ReferenceFrameManager.GetUncloakedDeviceUIDs(Data.UID, typeof(IHeadingObs));
            List<NameUIDPair> availableHeadingDevices = new List<NameUIDPair>();
            foreach (DeviceUID deviceUID in headingDeviceUIDs)
            {
                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(deviceUID);
                availableHeadingDevices.Add(new NameUIDPair(deviceUID, rf.GetName()));
                if (deviceUID == Data.SelectedHeadingDeviceUID)
                {
                    bSelectedDeviceDoesntExist = true;
                }
            }
            availableHeadingDevices.Sort(SortHeadingDevicesBySD);
            availableHeadingDevices.Add(new NameUIDPair(HeadingDeviceUID.Computed, "Computed"));
            availableHeadingDevices.Add(new NameUIDPair(HeadingDeviceUID.Manual, "Manual"));
            if (Data.SelectedHeadingDeviceUID == HeadingDeviceUID.Computed ||
                Data.SelectedHeadingDeviceUID == HeadingDeviceUID.Manual)
            {
                bSelectedDeviceDoesntExist = true;
            }

            // did we actually change anything to deserve a notification...?
            if (!IsListContentIdentical(availableHeadingDevices, Data.AvailableHeadingDevices))
            {
                Data.AvailableHeadingDevices = availableHeadingDevices;
                bAvailableDevicesChanged = true;
                if (!bSelectedDeviceDoesntExist)
                {
                    Data.SelectedHeadingDeviceUID = null;
                }
            }

            if (bAvailableDevicesChanged)
            {
                m_ReferenceFrameManager.AutoSelectPitchRollHeadingDevices(Data.UID);

                ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.AvailableAndSelectedAttitudeDevices);
                FireReferenceFrameChanged(ea);
            }
        }

        /// <summary>
        /// Only beacons are checked, through the manager, which is also told whether the beacon can
        /// be placed in the world frame. Every other frame kind may always be set to Calibrating.
        /// </summary>
        public bool CanSetToCalibrating()
        {
            bool result = true;
            ReferenceFrameUID rfuid = null;
            bool isPositionableInWorldFrame = m_ReferenceFrameManager.IsPositionableInWorldFrame(Data.UID, out rfuid);
            
            if (Data.UID is BeaconDeviceUID)
            {
                result = m_ReferenceFrameManager.CanSetBeaconToCalibrating(Data.UID as BeaconDeviceUID, isPositionableInWorldFrame);
            }
            return result;
        }

        /// <summary>
        /// Fills the data directly from a job element without per-field events, except where it
        /// goes through setters: calibration state, offset, orientation, shape metadata and the
        /// alarm enable flags. Attributes come first, then child elements, then the state, legacy
        /// fixes, the key colour and finally the alarm settings.
        /// </summary>
        public virtual void Load(XmlElement e)
        {
            // A loaded offset never carries an expiry.
            m_DistanceFromParentValidityTime = PCInstrumentTime.MaxValue;
            Data.UICategory = XMLHelper.LoadAttribute(e, "UICategory", ReferenceFrameData.UICategoryDefinedByDeployment, false);
            // These two categories are remapped to the deployment-defined one on loading.
            if (Data.UICategory == ReferenceFrameData.UICategoryRiserProfiling ||
                Data.UICategory == ReferenceFrameData.UICategoryMRAMS)
            {
                Data.UICategory = ReferenceFrameData.UICategoryDefinedByDeployment;
            }
            Data.IsOnTrackingBar = XMLHelper.LoadAttribute(e, "IsOnTrackingBar", true);
            Data.IsOnTextDisplay = XMLHelper.LoadAttribute(e, "IsOnTextDisplay", true);
            Data.IsAutoCreatedNodalBeacon = XMLHelper.LoadAttribute(e, "IsAutoCreatedNodalBeacon", false);
            Data.IsArrayPlannerWaypoint = XMLHelper.LoadAttribute(e, "IsArrayPlannerWaypoint", false);
            Data.Name = XMLHelper.LoadAttribute(e, "Name", "Unknown");
            Data.Cloak = XMLHelper.LoadAttribute(e, "Cloak", false);
            // A missing attribute gives 2 s and a stored NaN is replaced by 2 s, so the rate is
            // always a number after Load. It is not re-quantised to sync windows here.
            double updateRateSeconds = XMLHelper.LoadAttribute(e, "UpdateRate", 2.0);
            if (double.IsNaN(updateRateSeconds))
            {
                updateRateSeconds = 2.0;
            }
            Data.UpdateRateSeconds = updateRateSeconds;
            Data.UpdateRateSyncIntervals = XMLHelper.LoadAttribute(e, "UpdateRateSyncIntervals", 1);
            // don't need to attach a reason here...
            SetBeaconCalibrationState_WithoutEvent(XMLHelper.LoadEnumAttribute<BeaconCalibrationState>(e, "BeaconCalibrationState", BeaconCalibrationState.ProvisionalPosition));
            Data.ConfigDataItem = XMLHelper.LoadAttribute(e, "ConfigDataItem", false);
            // Reset after the calibration state, because leaving Calibrating zeroes the variance.
            // NaN marks it as unknown unless a Variance element is taken below.
            m_Variance = new PositionXYZ(double.NaN, double.NaN, double.NaN);

            m_sUTMZone = XMLHelper.LoadAttribute(e, "UTMZone", string.Empty);
            m_dConvergence = XMLHelper.LoadAttribute(e, "Convergence", double.NaN);

            Data.UseManualDepth = XMLHelper.LoadAttribute(e, "UseManualDepth", false);
            Data.ManualDepth = XMLHelper.LoadAttribute(e, "ManualDepth", double.NaN);
            Data.UseManualHeading = XMLHelper.LoadAttribute(e, "UseManualHeading", false);
            Data.ManualHeading = XMLHelper.LoadAttribute(e, "ManualHeading", double.NaN);
            Data.KeyColor = XMLHelper.LoadColor(e, "KeyColor", Color.Black);

            // The zone is passed to the manager only when one was saved.
            if (!string.IsNullOrEmpty(m_sUTMZone))
            {
                m_ReferenceFrameManager.SetUTMZoneAndConvergence(m_sUTMZone, m_dConvergence);
            }

            // Selections are cleared first, so a job without the matching child element ends up
            // with no selection.
            Data.SelectedPitchRollDeviceUID = null;
            Data.SelectedHeadingDeviceUID = null;
            Data.SelectedDepthDeviceUID = null;

            // Elements are handled in document order. The offset and orientation setters consult
            // Data.UID, and Save writes the UID element before them, so jobs it wrote satisfy
            // this.
            foreach (XmlElement xmlElem in e.ChildNodes)
            {
                if (xmlElem.Name == "UID")
                {
                    this.Data.UID = BaseUID.GenerateUIDFromXML(xmlElem) as ReferenceFrameUID;
                }
                else if (xmlElem.Name == "ParentUID")
                {
                    this.Data.ParentUID = BaseUID.GenerateUIDFromXML(xmlElem) as ReferenceFrameUID;
                }
                else if (xmlElem.Name == "SelectedPitchRollDevice")
                {
                    this.Data.SelectedPitchRollDeviceUID = BaseUID.GenerateUIDFromXML(xmlElem) as DeviceUID;
                }
                else if (xmlElem.Name == "SelectedHeadingDevice")
                {
                    this.Data.SelectedHeadingDeviceUID = BaseUID.GenerateUIDFromXML(xmlElem) as DeviceUID;
                }
                else if (xmlElem.Name == "SelectedDepthDevice")
                {
                    this.Data.SelectedDepthDeviceUID = BaseUID.GenerateUIDFromXML(xmlElem) as DeviceUID;
                }
                else if (xmlElem.Name == "DistanceFromParent")
                {
                    // Goes through the full setter, so an array frame with a non-zero offset
                    // throws from here and the offset-lock check applies.
                    SetDistanceFromParent(new PositionXYZ(xmlElem.ChildNodes[0] as XmlElement));
                }
                else if (xmlElem.Name == "Orientation")
                {
                    PitchRollHeading PRH = new PitchRollHeading(xmlElem.ChildNodes[0] as XmlElement);
                    
                    // Attitude and heading device orientations are stored inverted in the job, so
                    // they are inverted back on reading; Save and SaveRFTemplateData apply the
                    // same inversion when writing.
                    if (Data.UID is PitchRollDeviceUID || Data.UID is HeadingDeviceUID)
                    {
                        PRH = TransformationHomogeneous.InvertOrientation(PRH);
                        // new job file data is stored up-side-down in this manner, we need to flip it so everything else works...
                    }
                    
                    SetOrientation(PRH);
                }
                else if (xmlElem.Name == "Variance")
                {
                    // Obsolete (legacy..?) Code
                    if (Data.BeaconCalibrationState == BeaconCalibrationState.Calibrating)
                    {
                        // Save always writes a Variance element, but it is taken only when the
                        // loaded state is Calibrating; otherwise the NaN reset above stands.
                        m_Variance = new PositionXYZ(xmlElem.ChildNodes[0] as XmlElement);
                    }
                }
                else if (xmlElem.Name == "EditorMetadata")
                {
                    LoadEditingMetaData(xmlElem);
                }
            }

            // group belief is always tracking
            // force true - see bin 124951
            if (Data.UID is BeaconGroupReferenceFrameUID ||
                Data.UID is WorldReferenceFrameUID ||
                Data.UID is DPRefWayPointReferenceFrameUID)
            {
                // Group, world and DP waypoint frames always load as Tracking, whatever State the
                // job holds. All other frames take the saved State below, defaulting to
                // NotTracking.
                Data.State = State.Tracking;
            }
            else
            {
                Data.State = XMLHelper.LoadEnumAttribute<State>(e, "State", Tracking.State.NotTracking);
            }


            // legacy bits - some devices should'nt have a parent (group, world, etc.)
            // fix for navcontroller removal from array
            if (Data.UID is NavControllerDeviceUID ||
             Data.UID is PANDeviceUID ||
             Data.UID is TODDeviceUID)
            {
                // These device kinds are always made top-level on load, whatever ParentUID the job
                // holds.
                Data.ParentUID = null;
            }

            // do we need to override a black colour?
            IDeviceProvider dp = m_ReferenceFrameManager.m_IDeviceProvider;
            // Responders get a key colour of their own: a black colour is replaced, and so is one
            // whose ARGB already belongs to a beacon frame. A transceiver counts as a responder
            // when its settings imply responder mode, and beacon frames always count.
            DeviceUID devUid = this.Data.UID as DeviceUID;
            if (dp != null && devUid != null)
            {
                ITransceiver tcvr = dp.GetDevice(devUid) as ITransceiver;
                bool responder = false;
                if (tcvr != null)
                {
                    responder = tcvr.GetCurrentSettings().ImpliedResponderMode;
                }
                else if (Data.UID is BeaconDeviceUID)
                {
                    responder = true; // it must be a responder because we are creating it!
                }
                if ((this.Data.KeyColor.R == 0 && this.Data.KeyColor.G == 0 && this.Data.KeyColor.B == 0) && responder)
                {
                    Data.KeyColor = AssignNewColorForDevice();
                }
                else if (responder)
                {
                    // is the loaded colour the same as another?
                    List<ReferenceFrameUID> rfList = m_ReferenceFrameManager.GetAllReferenceFrames();
                    List<IReferenceFrame> irfList = new List<IReferenceFrame>();
                    foreach (ReferenceFrameUID rf in rfList.FindAll(rfUID => rfUID is BeaconDeviceUID))
                    {
                        irfList.Add(m_ReferenceFrameManager.GetReferenceFrame(rf));
                    }
                    if (irfList.FindAll(t => t.GetKeyColor().ToArgb() == this.Data.KeyColor.ToArgb()).Count != 0 ||
                        (this.Data.KeyColor.R == 0 && this.Data.KeyColor.G == 0 && this.Data.KeyColor.B == 0))
                    {
                        // at least 1 beacon has the same key colour! Assign a new one
                        Data.KeyColor = AssignNewColorForDevice();
                    }
                }
            }

            // Alarm settings load last, because their enable setters subscribe using the UID and
            // the monitored objects read above.
            LoadWatchCircle(e);
            LoadDepthThreshold(e);
        }
        /// <summary>
        /// Picks the first palette colour used by no more than n beacon frames, trying n = 0, 1, 2,
        /// … in turn, so unused colours are preferred and reuse is spread evenly. With a palette of
        /// red, green and blue and beacons using red and green, pass 0 returns blue. Once all three
        /// are in use once, pass 1 returns red.
        /// </summary>
        public Color AssignNewColorForDevice()
        {
            Color returnColour = Color.Empty;
            var rfs = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(BeaconDeviceUID));
            var rfColorList = new List<Color>();
            foreach (var rf in rfs)
            {
                var rRf = m_ReferenceFrameManager.GetReferenceFrame(rf);
                if (rRf != null)
                {
                    rfColorList.Add(rRf.GetKeyColor());
                }
            }

            bool canSave = false;
            int sanity = 0;// else continue for the loop once only in devices exceed the number of available colours
            do
            {
                foreach (Color col in m_DeviceColourGenerator.AllColours)
                {
                    returnColour = col;
                    if (rfColorList.FindAll(x => x == returnColour).Count <= sanity)
                    {
                        canSave = true;
                        break;
                    }
                }
                sanity++;
            }
            while (!canSave);
            return returnColour;
        }
        /// <summary>
        /// Writes scalar settings as attributes and structured values as child elements. Selected
        /// devices are written only when set, so Load's null defaults apply when they are missing.
        /// The variance and the editor metadata are always written.
        /// </summary>
        public virtual void Save(ref XmlDocument doc, ref XmlElement e)
        {
            XMLHelper.SaveAttribute(ref doc, ref e, "UICategory", Data.UICategory);
            XMLHelper.SaveAttribute(ref doc, ref e, "IsOnTrackingBar", Data.IsOnTrackingBar);
            XMLHelper.SaveAttribute(ref doc, ref e, "IsOnTextDisplay", Data.IsOnTextDisplay);
            XMLHelper.SaveAttribute(ref doc, ref e, "IsAutoCreatedNodalBeacon", Data.IsAutoCreatedNodalBeacon);
            XMLHelper.SaveAttribute(ref doc, ref e, "IsArrayPlannerWaypoint", Data.IsArrayPlannerWaypoint);
            XMLHelper.SaveAttribute(ref doc, ref e, "Name", Data.Name);
            XMLHelper.SaveAttribute(ref doc, ref e, "Cloak", Data.Cloak);
            XMLHelper.SaveEnumAttribute<State>(ref doc, ref e, "State", Data.State);
            XMLHelper.SaveAttribute(ref doc, ref e, "UpdateRate", Data.UpdateRateSeconds);
            XMLHelper.SaveAttribute(ref doc, ref e, "UpdateRateSyncIntervals", Data.UpdateRateSyncIntervals);
            XMLHelper.SaveEnumAttribute<BeaconCalibrationState>(ref doc, ref e, "BeaconCalibrationState", Data.BeaconCalibrationState);
            XMLHelper.SaveAttribute(ref doc, ref e, "ConfigDataItem", Data.ConfigDataItem);
            XMLHelper.SaveAttribute(ref doc, ref e, "UTMZone", m_sUTMZone);
            XMLHelper.SaveAttribute(ref doc, ref e, "Convergence", m_dConvergence);

            BaseUID.SaveUIDToXML(ref doc, ref e, "UID", this.Data.UID);
            BaseUID.SaveUIDToXML(ref doc, ref e, "ParentUID", this.Data.ParentUID);
            XMLHelper.SaveAttribute(ref doc, ref e, "UseManualDepth", Data.UseManualDepth);
            XMLHelper.SaveAttribute(ref doc, ref e, "ManualDepth", Data.ManualDepth);
            XMLHelper.SaveAttribute(ref doc, ref e, "UseManualHeading", Data.UseManualHeading);
            XMLHelper.SaveAttribute(ref doc, ref e, "ManualHeading", Data.ManualHeading);
            XMLHelper.SaveColor(ref doc, ref e, "KeyColor", Data.KeyColor);
            SaveWatchCircle(ref doc, ref e);
            SaveDepthThreshold(ref doc, ref e);
            

            if (this.Data.SelectedPitchRollDeviceUID != null)
            {
                BaseUID.SaveUIDToXML(ref doc, ref e, "SelectedPitchRollDevice", this.Data.SelectedPitchRollDeviceUID);
            }
            if (this.Data.SelectedHeadingDeviceUID != null)
            {
                BaseUID.SaveUIDToXML(ref doc, ref e, "SelectedHeadingDevice", this.Data.SelectedHeadingDeviceUID);
            }
            if (this.Data.SelectedDepthDeviceUID != null)
            {
                BaseUID.SaveUIDToXML(ref doc, ref e, "SelectedDepthDevice", this.Data.SelectedDepthDeviceUID);
            }

            XmlElement xmlElemDistanceFromParent = doc.CreateElement("DistanceFromParent");
            e.AppendChild(xmlElemDistanceFromParent);
            this.Data.DistanceFromParent.SaveToXML(ref doc, ref xmlElemDistanceFromParent);

            XmlElement xmlElemOrientation = doc.CreateElement("Orientation");
            e.AppendChild(xmlElemOrientation);
            PitchRollHeading PRH = this.Data.Orientation;
            if (Data.UID is PitchRollDeviceUID || Data.UID is HeadingDeviceUID)
            {
                PRH = TransformationHomogeneous.InvertOrientation(PRH);
                // new job file data is stored up-side-down in this manner, we flip it just because it's more intuitive this way round! :)
            }
            PRH.SaveToXML(ref doc, ref xmlElemOrientation);

            XmlElement xmlElemVariance = doc.CreateElement("Variance");
            e.AppendChild(xmlElemVariance);
            m_Variance.SaveToXML(ref doc, ref xmlElemVariance);

            XmlElement xmlElemEditorMetadata = doc.CreateElement("EditorMetadata");
            e.AppendChild(xmlElemEditorMetadata);
            SaveEditingMetaData(ref doc, ref xmlElemEditorMetadata);
        }

        /// <summary>
        /// A reduced set for templates: name, rates, config flag, grid settings, UIDs, offset,
        /// orientation, variance and editor metadata. State, cloak, display flags, manual
        /// overrides, device selections and alarm settings are left out.
        /// </summary>
        public virtual void SaveRFTemplateData(ref XmlDocument doc, ref XmlElement e)
        {
            XMLHelper.SaveAttribute(ref doc, ref e, "Name", Data.Name);
            XMLHelper.SaveAttribute(ref doc, ref e, "UpdateRate", Data.UpdateRateSeconds);
            XMLHelper.SaveAttribute(ref doc, ref e, "UpdateRateSyncIntervals", Data.UpdateRateSyncIntervals);
            XMLHelper.SaveAttribute(ref doc, ref e, "ConfigDataItem", Data.ConfigDataItem);
            XMLHelper.SaveAttribute(ref doc, ref e, "UTMZone", m_sUTMZone);
            XMLHelper.SaveAttribute(ref doc, ref e, "Convergence", m_dConvergence);

            BaseUID.SaveUIDToXML(ref doc, ref e, "UID", this.Data.UID);
            BaseUID.SaveUIDToXML(ref doc, ref e, "ParentUID", this.Data.ParentUID);

            XmlElement xmlElemDistanceFromParent = doc.CreateElement("DistanceFromParent");
            e.AppendChild(xmlElemDistanceFromParent);
            this.Data.DistanceFromParent.SaveToXML(ref doc, ref xmlElemDistanceFromParent);

            XmlElement xmlElemOrientation = doc.CreateElement("Orientation");
            e.AppendChild(xmlElemOrientation);
            PitchRollHeading PRH = this.Data.Orientation;
            if (Data.UID is PitchRollDeviceUID || Data.UID is HeadingDeviceUID)
            {
                PRH = TransformationHomogeneous.InvertOrientation(PRH);
                // new job file data is stored up-side-down in this manner, we flip it just because it's more intuitive this way round! :)
            }
            PRH.SaveToXML(ref doc, ref xmlElemOrientation);

            XmlElement xmlElemVariance = doc.CreateElement("Variance");
            e.AppendChild(xmlElemVariance);
            m_Variance.SaveToXML(ref doc, ref xmlElemVariance);

            XmlElement xmlElemEditorMetadata = doc.CreateElement("EditorMetadata");
            e.AppendChild(xmlElemEditorMetadata);
            SaveEditingMetaData(ref doc, ref xmlElemEditorMetadata);
        }

        /// <summary>
        /// Applies a job element to an existing frame through the public setters, so each real
        /// change fires its event; the UID is never changed. Order matters: the parent comes before
        /// the offset and orientation, and the shape name before its size and CRP offset.
        /// </summary>
        public virtual void Update(XmlElement e)
        {
            long UICategory = XMLHelper.LoadAttribute(e, "UICategory", ReferenceFrameData.UICategoryDefinedByDeployment);
            SetUICategory(UICategory);
            bool IsOnTrackingBar = XMLHelper.LoadAttribute(e, "IsOnTrackingBar", true);
            SetIsOnTrackingBar(IsOnTrackingBar);
            bool IsOnTextDisplay = XMLHelper.LoadAttribute(e, "IsOnTextDisplay", true);
            SetIsOnTextDisplay(IsOnTextDisplay);
            bool bIsAutoCreatedNodalBeacon = XMLHelper.LoadAttribute(e, "IsAutoCreatedNodalBeacon", false);
            SetIsAutoCreatedNodalBeacon(bIsAutoCreatedNodalBeacon);
            bool bIsArrayPlannerWaypoint = XMLHelper.LoadAttribute(e, "IsArrayPlannerWaypoint", false);
            SetIsArrayPlannerWaypoint(bIsArrayPlannerWaypoint);
            string Name = XMLHelper.LoadAttribute(e, "Name", "Unknown");
            SetName(Name);
            bool Cloak = XMLHelper.LoadAttribute(e, "Cloak", false);
            SetCloak(Cloak);
            State state = XMLHelper.LoadEnumAttribute<State>(e, "State", Tracking.State.NotSet);
            // The state is forced, bypassing CanWeTrack; a missing attribute gives NotSet.
            SetStateForce(state);
            double updateRateSeconds = XMLHelper.LoadAttribute(e, "UpdateRate", 2.0);
            // The rate is applied only when it differs and is a number, and it then goes through
            // SetUpdateRateSeconds with its sync-window quantisation.
            if( updateRateSeconds != Data.UpdateRateSeconds && (!double.IsNaN(updateRateSeconds)))
            {
                SetUpdateRateSeconds(updateRateSeconds);
            }
            int updateRateSyncIntervals = XMLHelper.LoadAttribute(e, "UpdateRateSyncIntervals", 1);
            if (updateRateSyncIntervals != Data.UpdateRateSyncIntervals)
            {
                SetUpdateRateSyncIntervals(updateRateSyncIntervals);
            }
            BeaconCalibrationState bcs = XMLHelper.LoadEnumAttribute<BeaconCalibrationState>(e, "BeaconCalibrationState", BeaconCalibrationState.ProvisionalPosition);
            SetBeaconCalibrationState(bcs);
            bool ConfigDataItem = XMLHelper.LoadAttribute(e, "ConfigDataItem", false);
            SetConfigDataItem(ConfigDataItem);

            
            // Allow Depth and Heading overrides
            if (XMLHelper.LoadAttribute(e, "UseManualDepth", false))
            {
                // With the flag set, the stored value is applied even when it is missing (NaN).
                // Otherwise manual depth is switched off, which also clears the depth selection
                // before the selection element is read below.
                double manualDepth = XMLHelper.LoadAttribute(e, "ManualDepth", double.NaN);
                EnableManualDepth(manualDepth);
            }
            else
            {
                DisableManualDepth();
            }
            if (XMLHelper.LoadAttribute(e, "UseManualHeading", false))
            {
                double manualHeading = XMLHelper.LoadAttribute(e, "ManualHeading", double.NaN);
                EnableManualHeading(manualHeading);
            }
            else
            {
                DisableManualHeading();
            }

            // uid must be set by constructor, we don't allow update to change it

            ReferenceFrameUID parentUID = null;
            XmlElement ParentUIDEle = e.SelectSingleNode("ParentUID") as XmlElement;
            if (ParentUIDEle != null)
            {
                parentUID = BaseUID.GenerateUIDFromXML(ParentUIDEle) as ReferenceFrameUID;
            }
            // A changed parent is applied without resetting offsets, so the offset read next
            // applies under the new parent; the manager is then told about the move.
            if (parentUID != Data.ParentUID)
            {
                ReferenceFrameUID oldParent = Data.ParentUID;
                SetParentUIDWithJobUIDTreeUpdate(parentUID, false);
                m_ReferenceFrameManager.NotifyReferenceFrameParentChanged(GetUID(), oldParent, parentUID);
            }

            XmlElement DistanceFromParentEle = e.SelectSingleNode("DistanceFromParent") as XmlElement;
            XmlElement VarianceEle = e.SelectSingleNode("Variance") as XmlElement;
            // As in Load, the variance is taken only in the Calibrating state and only when the
            // element exists.
            if (DistanceFromParentEle != null)
            {
                PositionXYZ distanceFromParent = new PositionXYZ(DistanceFromParentEle.ChildNodes[0] as XmlElement);

                // Obsolete (legacy..?) Code
                if (Data.BeaconCalibrationState == BeaconCalibrationState.Calibrating &&
                 VarianceEle != null)
                {
                    PositionXYZ variance = new PositionXYZ(VarianceEle.ChildNodes[0] as XmlElement);
                    SetDistanceFromParent(distanceFromParent, variance);
                }
                else
                {
                    SetDistanceFromParent(distanceFromParent);
                }
            }
            XmlElement OrientationEle = e.SelectSingleNode("Orientation") as XmlElement;
            if (OrientationEle != null)
            {
                PitchRollHeading PRH = new PitchRollHeading(OrientationEle.ChildNodes[0] as XmlElement);
                
                if (Data.UID is PitchRollDeviceUID || Data.UID is HeadingDeviceUID)
                {
                    PRH = TransformationHomogeneous.InvertOrientation(PRH);
                    // new job file data is stored up-side-down in this manner, we need to flip it so everything else works...
                }
                
                SetOrientation(PRH);
            }

            XmlElement EditorMetadataEle = e.SelectSingleNode("EditorMetadata") as XmlElement;
            if (EditorMetadataEle != null)
            {
                UpdateEditingMetaData(EditorMetadataEle);
            }

            // A missing selection element clears the current selection; a present one is applied
            // only when it differs.
            XmlElement SelectedPitchRollDeviceEle = e.SelectSingleNode("SelectedPitchRollDevice") as XmlElement;
            if (SelectedPitchRollDeviceEle != null)
            {
                DeviceUID selPRUID = BaseUID.GenerateUIDFromXML(SelectedPitchRollDeviceEle) as DeviceUID;
                if (selPRUID != Data.SelectedPitchRollDeviceUID)
                {
                    SetSelectedPitchRollDeviceUID(selPRUID);
                }
            }
            else if (Data.SelectedPitchRollDeviceUID != null)
            {
                SetSelectedPitchRollDeviceUID(null);
            }

            XmlElement SelectedHeadingDeviceEle = e.SelectSingleNode("SelectedHeadingDevice") as XmlElement;
            if (SelectedHeadingDeviceEle != null)
            {
                DeviceUID selHeadUID = BaseUID.GenerateUIDFromXML(SelectedHeadingDeviceEle) as DeviceUID;
                if (selHeadUID != Data.SelectedHeadingDeviceUID)
                {
                    SetSelectedHeadingDeviceUID(selHeadUID);
                }
            }
            else if (Data.SelectedHeadingDeviceUID != null)
            {
                SetSelectedHeadingDeviceUID(null);
            }

            XmlElement SelectedDepthDeviceEle = e.SelectSingleNode("SelectedDepthDevice") as XmlElement;
            if (SelectedDepthDeviceEle != null)
            {
                DeviceUID selDepthUID = BaseUID.GenerateUIDFromXML(SelectedDepthDeviceEle) as DeviceUID;
                if (selDepthUID != Data.SelectedDepthDeviceUID)
                {
                    SetSelectedDepthDeviceUID(selDepthUID);
                }
            }
            else if (Data.SelectedDepthDeviceUID != null)
            {
                SetSelectedDepthDeviceUID(null);
            }

            // Alarm settings come last, after the parent and the offsets are settled.
            UpdateWatchCircle(e);
            UpdateDepthThreshold(e);
            
        }

        /// <summary>
        /// Clears every alarm recorded for this frame at the manager and forgets them locally.
        /// </summary>
        public virtual void Clear()
        {
            // all classes need to support Clear()
            ClearAllAlarms();
        }

        /// <summary>
        /// Cached transform built from Orientation and DistanceFromParent and replaced whenever
        /// either changes; it is derived and never saved.
        /// </summary>
        public TransformationHomogeneous Transformation
        {
            get { return m_TransformationHomogeneous; }
        }

        public PCInstrumentTime LastRangeReceived
        {
            get
            {
                return m_lastRangeReceived;
            }
            set
            {
                m_lastRangeReceived = value;
            }
        }

        /// <summary>
        /// Assigning an empty set behaves like CalibratingStatesClear: no expiry and zero variance.
        /// The set passed in is stored itself, not copied.
        /// </summary>
        public HashSet<CalibratingState> CalibratingStates
        {
            get { return m_CalibratingStates; }
            set
            {
                m_CalibratingStates = value;
                if (m_CalibratingStates.Count == 0)
                {
                    m_DistanceFromParentValidityTime = PCInstrumentTime.MaxValue;
                    // And set its SDs to zero to signify it is one of the observations User positions
                    m_Variance.X = 0.0;
                    m_Variance.Y = 0.0;
                    m_Variance.Z = 0.0;
                }
            }
        }

        /// <summary>
        /// Combined horizontal SD is the square root of the summed X and Y variances, so variances
        /// of 4 and 5 give 3. The result is NaN if either variance is unknown.
        /// </summary>
        public double HorizontalPositionSD
        {
            get
            {
                if (double.IsNaN(m_Variance.X) || double.IsNaN(m_Variance.Y))
                {
                    return double.NaN;
                }
                return Math.Sqrt(m_Variance.X + m_Variance.Y);
            }
        }

        /// <summary>
        /// Square root of the Z variance, or NaN while it is unknown.
        /// </summary>
        public double VerticalPositionSD
        {
            get
            {
                if (double.IsNaN(m_Variance.Z))
                {
                    return double.NaN;
                }
                return Math.Sqrt(m_Variance.Z);
            }
        }

        /// <summary>
        /// Setting the zone or the convergence requests a job save with its first argument true,
        /// unlike property changes, which go through FireReferenceFrameChanged with false.
        /// </summary>
        public string UTMZone
        {
            get { return m_sUTMZone; }
            set
            {
                m_sUTMZone = value;
                m_ReferenceFrameManager.FireJobSave(true, "");
            }
        }

        public double Convergence
        {
            get { return m_dConvergence; }
            set
            {
                m_dConvergence = value;
                m_ReferenceFrameManager.FireJobSave(true, "");
            }
        }

        public PCInstrumentTime DistanceFromParentValidityTime
        {
            get { return m_DistanceFromParentValidityTime; }
        }

        /// <summary>
        /// Stores a shape name and loads its outline without firing an event. On systems flagged as
        /// Windows 7 or later, the name is forced to .dxf and the DXF extent, converted from the
        /// units implied by the file name, becomes the size. Otherwise the name is forced to .sdm
        /// and the XML extents are used. A missing file empties the name and outline and sets a 30
        /// × 120 m default.
        /// </summary>
        private void SetEditorDataShapeFileNameWithoutTransaction(string shapeFileName)
        {
            string fileExtension = Path.GetExtension(shapeFileName);
            if (ProductSettings.Windows7orLater)
            {
                if (string.Compare(fileExtension, ".sdm", true) == 0)
                {
                    shapeFileName = Path.GetFileNameWithoutExtension(shapeFileName) + ".dxf";
                }
                Data.EditorDataShapeFileName = shapeFileName;

                string shapeFileFullName = m_ShapeFileFolder + shapeFileName;

                try
                {
                    if (File.Exists(shapeFileFullName))
                    {
                        // The raw file text is kept as the outline string before the extent is
                        // read.
                        Data.EditorDataShapeAsString = File.ReadAllText(shapeFileFullName);

                        if (!string.IsNullOrEmpty(shapeFileName))
                        {
                            Dxf.Dxf dxfDoc = new Dxf.Dxf();
                            dxfDoc.DecodeFile(shapeFileFullName);

                            UnitValue unitValue = DisplayUnits.GetUnitValueFromShapeFileName(shapeFileFullName);
                            double width = DisplayUnits.ConvertDisplayToInternalValue(UnitType.Default, unitValue, dxfDoc.Extent.Width);
                            double height = DisplayUnits.ConvertDisplayToInternalValue(UnitType.Default, unitValue, dxfDoc.Extent.Height);

                            Data.EditorDataSizeMetres.Width = (float)width;
                            Data.EditorDataSizeMetres.Height = (float)height;
                        }
                    }
                    else
                    {
                        // A missing file also clears the stored name, so the job no longer refers
                        // to it.
                        Data.EditorDataShapeFileName = string.Empty;
                        Data.EditorDataShapeAsString = string.Empty;
                        Data.EditorDataSizeMetres = new SizeF(30.0f, 120.0f);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41022);
                }
            }
            else
            {
                if (string.Compare(fileExtension, ".dxf", true) == 0)
                {
                    shapeFileName = Path.GetFileNameWithoutExtension(shapeFileName) + ".sdm";
                }
                Data.EditorDataShapeFileName = shapeFileName;

                string shapeFileFullName = m_ShapeFileFolder + shapeFileName;

                if (File.Exists(shapeFileFullName))
                {
                    try
                    {
                        XmlDocument sdmDoc = new XmlDocument();
                        // External resource resolution is switched off while the outline XML is
                        // parsed.
                        sdmDoc.XmlResolver = null;
                        sdmDoc.Load(shapeFileFullName);
                        Data.EditorDataShapeAsString = sdmDoc.OuterXml;

                        SdmChartShape sdmChartShape = new SdmChartShape();
                        if (!string.IsNullOrEmpty(shapeFileName))
                        {
                            sdmChartShape.LoadXML(shapeFileFullName);
                            Data.EditorDataSizeMetres.Width = sdmChartShape.HorizontalExtent;
                            Data.EditorDataSizeMetres.Height = sdmChartShape.VerticalExtent;
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 41022);
                    }
                }
                else
                {
                    Data.EditorDataShapeFileName = string.Empty;
                    Data.EditorDataShapeAsString = string.Empty;
                    Data.EditorDataSizeMetres = new SizeF(30.0f, 120.0f);
                }
            }

            // Runs on every path, including a failed read, so a newly chosen shape always starts
            // with its origin at the CRP.
            Data.EditorDataCrpToShapeOrigin.X = 0.0f;
            Data.EditorDataCrpToShapeOrigin.Y = 0.0f;
        }

        /// <summary>
        /// Uses the executable's folder unless application settings can be opened. A configured
        /// path containing ":\" or "\\" is taken as absolute; anything else is appended to the
        /// public folder path, so "Shapes\" ends up under that folder. A trailing backslash is
        /// added when missing.
        /// </summary>
        private void InitializeShapeFileFolder()
        {
            string sPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            ApplicationSettings.ApplicationSerializer ap = ApplicationSettings.ApplicationSerializer.Open(false);
            if (ap != null)
            {
                string path = ap.GetSettingsData("Paths", "Shapes");
                if (path.Contains(":\\") || path.Contains("\\\\"))
                {
                    sPath = path;
                }
                else
                {
                    sPath = FolderHelper.GetPublicFolderPath();
                    sPath += path;
                }
            }

            if (sPath[sPath.Length - 1] != '\\')
            {
                sPath += '\\';
            }

            m_ShapeFileFolder = sPath;
        }

        // Fires a notification event and logs it to the asynchronous logger...
        private void StoreDistanceFromParentAsync()
        {
            // non-blocking, this is quite a high freq samples...
            List<IDataItem> observations = new List<IDataItem>();
            // One snapshot of offset, orientation and variance, stamped now and carrying this
            // frame's UID in both UID slots, is handed to the manager's asynchronous logger.
            PCInstrumentTime now = PCInstrumentTime.Now;

            RFMParentOffsetUpdate o = new RFMParentOffsetUpdate(this.Data.UID, this.Data.UID, now,
                this.Data.DistanceFromParent, this.Data.Orientation, m_Variance);
            observations.Add(o);
            m_ReferenceFrameManager.LogAsync(observations);
        }

        // Supports Parse Errors from loading job files in legacy formats...
        private State TrackingStateFromString(string Str)
        {
            // Falls back to NotSet when the text does not parse as a State.
            State ret = State.NotSet;
            if (!EnumSupport.TryParse<State>(Str, out ret))
            {
                ret = State.NotSet;
            }
            return ret;
        }

        /// <summary>
        /// Falls back to ProvisionalPosition when the text does not parse.
        /// </summary>
        private BeaconCalibrationState TrackingBeaconCalibrationStateFromString(string Str)
        {
            BeaconCalibrationState ret = BeaconCalibrationState.ProvisionalPosition;
            if (!EnumSupport.TryParse<BeaconCalibrationState>(Str, out ret))
            {
                ret = BeaconCalibrationState.ProvisionalPosition;
            }
            return ret;
        }

        //
        // This MIGHT be something that we want to compile into a compare structure
        //
        // It's used in an ad-hoc basis from the UI elements to populate the list of possible
        // parents for a reference frame or for surface units as they get turned on-line or turned off-line.
        //
        // Sort surface units according to their accumulated heading/pitch/roll standard deviation
        private int SortAttitudeDevicesBySD(NameUIDPair RFProperties1, NameUIDPair RFProperties2)
        {
            // A pair is ordered only when both entries are pitch/roll devices that resolve to
            // IAttitude: lower AttitudeSD first, then, for equal SDs, by name and UID. Every other
            // pair compares as equal.
            int result = 0;

            bool arg1 = (RFProperties1 != null && RFProperties1.UID != null && RFProperties1.UID is PitchRollDeviceUID);
            bool arg2 = (RFProperties2 != null && RFProperties2.UID != null && RFProperties2.UID is PitchRollDeviceUID);

            if (arg1 && arg2)
            {
                IAttitude iattitude1 = m_ReferenceFrameManager.GetDevice(RFProperties1.UID as DeviceUID) as IAttitude;
                IAttitude iattitude2 = m_ReferenceFrameManager.GetDevice(RFProperties2.UID as DeviceUID) as IAttitude;
                if (iattitude1 != null && iattitude2 != null)
                {
                    if (iattitude1.AttitudeSD < iattitude2.AttitudeSD)
                    {
                        result = -1;
                    }
                    else if (iattitude1.AttitudeSD > iattitude2.AttitudeSD)
                    {
                        result = 1;
                    }
                    else if (iattitude1.AttitudeSD == iattitude2.AttitudeSD)
                    {
                        result = SortDevicesByName(RFProperties1, RFProperties2);
                    }
                }
            }
            return result;
        }

        // Sort heading sources according to their heading standard deviation
        private int SortHeadingDevicesBySD(NameUIDPair RFProperties1, NameUIDPair RFProperties2)
        {
            // Heading devices that resolve to IHeading are ordered by HeadingSD, then by name and
            // UID. A heading entry always sorts before a non-heading one, and two non-heading
            // entries fall back to name order.
            int result = 0;

            bool arg1 = (RFProperties1 != null && RFProperties1.UID != null && RFProperties1.UID is HeadingDeviceUID);
            bool arg2 = (RFProperties2 != null && RFProperties2.UID != null && RFProperties2.UID is HeadingDeviceUID);

            if (arg1 && arg2)
            {
                IHeading iheading1 = m_ReferenceFrameManager.GetDevice(RFProperties1.UID as DeviceUID) as IHeading;
                IHeading iheading2 = m_ReferenceFrameManager.GetDevice(RFProperties2.UID as DeviceUID) as IHeading;
                if (iheading1 != null && iheading2 != null)
                {
                    if (iheading1.HeadingSD < iheading2.HeadingSD)
                    {
                        result = -1;
                    }
                    else if (iheading1.HeadingSD > iheading2.HeadingSD)
                    {
                        result = 1;
                    }
                    else if (iheading1.HeadingSD == iheading2.HeadingSD)
                    {
                        result = SortDevicesByName(RFProperties1, RFProperties2);
                    }
                }
            }
            else if (arg1)
            {
                result = -1;
            }
            else if (arg2)
            {
                result = 1;
            }
            else
            {
                result = SortDevicesByName(RFProperties1, RFProperties2);
            }

            return result;
        }

        //
        // ..and this one is dedicated to sorting device names like SILICON40, SILICON39, SILICON38. We need
        // to ensure that they appear sorted alpha-numerically by name, and break ties by UID.
        //
        private int SortDevicesByName(NameUIDPair RFProperties1, NameUIDPair RFProperties2)
        {
            // string.Compare works character by character, not numerically: "SILICON39" precedes
            // "SILICON40", but "B10" also precedes "B9". Equal names fall through to the UID
            // tie-breaker, and a null entry compares equal to anything.
            int result = 0;

            if (RFProperties1 != null && RFProperties2 != null)
            {
                result = string.Compare(RFProperties1.Name, RFProperties2.Name);
                if (result == 0)
                {
                    result = SortDevicesByUID(RFProperties1, RFProperties2);
                }
            }
            return result;
        }

        //
        // ..and this one is used as a tie-breaker in the above comparator func.
        //
        // This is to ensure that the ordering of beacons is fixed, even if
        // they have the same name (a product of a badly burned LEDA or copying
        // units in C&I)...
        //
        private int SortDevicesByUID(NameUIDPair RFProperties1, NameUIDPair RFProperties2)
        {
            // Orders by the UIDs' Value; null entries or null UIDs compare as equal.
            int result = 0;

            if (RFProperties1 != null && RFProperties1.UID != null &&
             RFProperties2 != null && RFProperties2.UID != null)
            {
                // this is ok in C# for <, > etc. comparisons...
                if (RFProperties1.UID.Value < RFProperties2.UID.Value)
                {
                    result = -1;
                }
                else if (RFProperties1.UID.Value > RFProperties2.UID.Value)
                {
                    result = 1;
                }
            }
            return result;
        }

        //
        // Compare two lists of name-uid pairs
        //
        private bool IsListContentIdentical(List<NameUIDPair> left, List<NameUIDPair> right)
        {
            // Lists are equal only when both exist, have the same length and match element by
            // element in order. Null on either side counts as different, so the first build always
            // stores the list.
            bool result = true;

            if (left != null && right != null && left.Count == right.Count)
            {
                for (int i = 0; i < left.Count; i++)
                {
                    if (!left[i].Equals(right[i]))
                    {
                        result = false;
                        break;
                    }
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Replaces the variance and runs the same follow-up as an offset change: INS update,
        /// snapshot log, and a Variance change event with a logged job save.
        /// </summary>
        private void SetVariance(PositionXYZ variance)
        {
            m_Variance = variance;
            m_ReferenceFrameManager.UpdateINSParameters();
            StoreDistanceFromParentAsync();
            FireReferenceFrameChanged(new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.Variance), true);
        }

        /// <summary>
        /// Empty here; the beacon branch of SetState calls it, so subclasses supply the behaviour.
        /// </summary>
        protected virtual void Enable()
        {

        }

        /// <summary>
        /// Empty here; for beacons, SetState calls it with true on reaching Tracking and with false
        /// on NotTracking.
        /// </summary>
        protected virtual void SetBeaconTrackedProperty(bool bIsTracked)
        {

        }
        /// <summary>
        /// A surface vessel is started only when exactly one uncloaked top-level surface vessel
        /// exists; with several, none is chosen.
        /// </summary>
        private void BringSurfaceVehicleOnline()
        {
            //  We need to set the surface vessel state to tracking
            // we want to bring on-line in the event that there's only one and we're just starting...
            List<ReferenceFrameUID> u = m_ReferenceFrameManager.GetUncloakedTopLevelReferenceFrames();
            u.RemoveAll(obj => !(obj is SurfaceVesselReferenceFrameUID));
            if (u.Count == 1)
            {
                ReferenceFrameUID suID = u[0];
                if (suID != null)
                {
                    IReferenceFrame suRf = m_ReferenceFrameManager.GetReferenceFrame(suID);
                    if (suRf != null)
                    {
                        suRf.StartTracking();
                    }
                }
            }
        }
        /// <summary>
        /// True only for frames whose UID is a surface-vessel UID.
        /// </summary>
        internal bool IsSurfaceVessel()
        {

            if (this.Data.UID is SurfaceVesselReferenceFrameUID)
            {
                 return true;
            }
            return false;
        }
        /// <summary>
        /// Lists the uncloaked top-level surface vessels. A failure is logged and returns whatever
        /// was collected so far.
        /// </summary>
        private List<IReferenceFrame> GetSurfaceVesselReferenceFrames()
        {
            List<IReferenceFrame> ret = new List<IReferenceFrame>();
            try
            {
                List<ReferenceFrameUID> lTopLevelRF = m_ReferenceFrameManager.GetUncloakedTopLevelReferenceFrames();
                lTopLevelRF.RemoveAll(obj => !(obj is SurfaceVesselReferenceFrameUID));
                foreach (ReferenceFrameUID sid in lTopLevelRF)
                {
                    ret.Add(m_ReferenceFrameManager.GetReferenceFrame(sid));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return ret;
        }

        /// <summary>
        /// Keeps only direct children with transceiver UIDs. Children that cannot be resolved are
        /// added as null, and callers skip them.
        /// </summary>
        private List<IReferenceFrame> GetSurfaceVesselTransceiverReferenceFrames(IReferenceFrame surfaceVesselRF)
        {
            List<IReferenceFrame> ret = new List<IReferenceFrame>();
            try
            {
                //Work through all the children in surfaceVesselRF looking for the transceiver reference frames and return these.
                foreach (ReferenceFrameUID rfuid in surfaceVesselRF.GetChildren())
                {
                    if (rfuid is TransceiverDeviceUID)
                    {
                        ret.Add(m_ReferenceFrameManager.GetReferenceFrame(rfuid));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return ret;
        }

        /// <summary>
        /// This method results the reference Reference frames childing the specified Surface Vessel child with GNSS receivers.
        /// </summary>
        /// <param name="surfaceVesselRF">The parental (surface vessel) Reference Frame on which children's GNSS's are to be examined</param>
        /// <returns></returns>
        private List<IReferenceFrame> GetSurfaceVesselGNSSReferenceFrames(IReferenceFrame surfaceVesselRF)
        {
            //Work through all the children in surfaceVesselRF looking for the GNSS reference frames and return these.
            List<IReferenceFrame> ret = new List<IReferenceFrame>();
            try
            {
                foreach (ReferenceFrameUID rfuid in surfaceVesselRF.GetChildren())
                {
                    //Assumption is that only GNSS devices are position devices for a surface vessel...
                    if (rfuid is PositionDeviceUID)
                    {
                        ret.Add(m_ReferenceFrameManager.GetReferenceFrame(rfuid));
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return ret;
        }

        /// <summary>
        /// This method determines whether the Distance from Parent offset for a given Reference Frame has been set.
        /// </summary>
        /// <param name="iRF"></param>
        /// <returns></returns>
        private bool IsDistanceFromParentValid(IReferenceFrame iRF)
        {
            // An offset counts as set only when all three components are valid and not all zero:
            // (0, 0, 0) reads as unset, while (0, 0, 0.1) passes.
            var DistanceFromParent = iRF.GetDistanceFromParent();
            if (!DistanceFromParent.XValid || !DistanceFromParent.YValid || !DistanceFromParent.ZValid || (DistanceFromParent.X == 0 && DistanceFromParent.Y == 0 && DistanceFromParent.Z == 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same rule for orientation: pitch, roll and heading must be valid and not all zero.
        /// </summary>
        private bool IsOrientationValid(IReferenceFrame iRF)
        {
            IPitchRollHeading Orientation = iRF.GetOrientation();
            if (!Orientation.PitchValid || !Orientation.RollValid || !Orientation.HeadingValid || (Orientation.Pitch == 0 && Orientation.Roll == 0 && Orientation.Heading == 0))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// This method determine whether all GNSS receivers for the given surface vessel have been configured with their distances to the Vessel set.
        /// </summary>
        /// <param name="surfaceVesselRF">The reference frame of the SurfaceVessel to examine</param>
        /// <returns></returns>
        private bool HaveSpecificSurfaceVesselGNSSDistanceToParentsBeenSet(IReferenceFrame surfaceVesselRF)
        {
            // True when there are no GNSS children or every resolvable one has a set offset; the
            // first unset one ends the search.
            bool allDistancesSet = true;
            try
            {
                List<IReferenceFrame> gnssReferenceFrames = GetSurfaceVesselGNSSReferenceFrames(surfaceVesselRF);
                foreach (IReferenceFrame gnssRF in gnssReferenceFrames)
                {
                    if (gnssRF != null)
                    {
                        if (!IsDistanceFromParentValid(gnssRF))
                        {
                            allDistancesSet = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return allDistancesSet;
        }

        /// <summary>
        /// True when there are no surface vessels or each one passes; the loop stops at the first
        /// vessel that fails.
        /// </summary>
        private bool HaveAllSurfaceVesselGNSSDistanceToParentsBeenSet()
        {
            bool haveAllDistancesBeenSet = true;
            try
            {
                //for each Surface Vessel Reference Frame, get all its children, specifically those children's Transceiver References Frames (specific to SVs GNSS, theye be only GNSSVessels in this case!)
                List<IReferenceFrame> lSurfaceVesselRF = GetSurfaceVesselReferenceFrames();
                foreach (IReferenceFrame surfaceVesselRF in lSurfaceVesselRF)
                {
                    haveAllDistancesBeenSet = HaveSpecificSurfaceVesselGNSSDistanceToParentsBeenSet(surfaceVesselRF);
                    if (!haveAllDistancesBeenSet)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return haveAllDistancesBeenSet;
        }
        /// <summary>
        /// This method determine whether all transceivers for the given surface vessel have been configured with their distances to the Vessel set.
        /// </summary>
        /// <param name="surfaceVesselRF">The reference frame of the SurfaceVessel to examine</param>
        /// <returns></returns>
        private bool HaveSpecificSurfaceVesselTransceiverDistanceToParentsBeenSet(IReferenceFrame surfaceVesselRF)
        {
            // Transceiver counterpart of the GNSS offset check.
            bool allDistancesSet = true;
            try
            {
                List<IReferenceFrame> transceiverReferenceFrames = GetSurfaceVesselTransceiverReferenceFrames(surfaceVesselRF);
                foreach (IReferenceFrame tcvrRF in transceiverReferenceFrames)
                {
                    if (tcvrRF != null)
                    {
                        if (!IsDistanceFromParentValid(tcvrRF))
                        {
                            allDistancesSet = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return allDistancesSet;
        }

        private bool HaveAllSurfaceVesselTransceiverDistanceToParentsBeenSet()
        {
            bool haveAllDistancesBeenSet = true;
            try
            {
                //for each Surface Vessel Reference Frame, get all its children, specifically those children's Transceiver References Frames
                List<IReferenceFrame> lSurfaceVesselRF = GetSurfaceVesselReferenceFrames();
                foreach (IReferenceFrame surfaceVesselRF in lSurfaceVesselRF)
                {
                    haveAllDistancesBeenSet = HaveSpecificSurfaceVesselTransceiverDistanceToParentsBeenSet(surfaceVesselRF);
                    if (!haveAllDistancesBeenSet)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return haveAllDistancesBeenSet;
        }

        /// <summary>
        /// This method determines whether all transceivers on the specified surface vessel have had their pitch roll heading offset set.
        /// </summary>
        /// <param name="surfaceVesselRF">The specified surface vessel's reference frame to examine</param>
        /// <returns></returns>

        private bool HaveSpecificSurfaceVesselTransceiverPitchRollHeadingCorrectionsBeenSet(IReferenceFrame surfaceVesselRF)
        {
            // Orientation counterpart: any transceiver still at zero rotation fails the check.
            bool allOrientationsSet = true;
            try
            {
                List<IReferenceFrame> transceiverReferenceFrames = GetSurfaceVesselTransceiverReferenceFrames(surfaceVesselRF);
                foreach (IReferenceFrame tcvrRF in transceiverReferenceFrames)
                {
                    if (tcvrRF != null)
                    {
                        if (!IsOrientationValid(tcvrRF))
                        {
                            allOrientationsSet = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return allOrientationsSet;
        }
        /// <summary>
        /// This method determines whether all transceiver pitch roll heading offsets have been set on all surface vessels.
        /// </summary>
        /// <returns></returns>
        private bool HaveAllSurfaceVesselTransceiverPitchRollHeadingCorrectionsBeenSet()
        {
            bool haveAllOrientationsBeenSet = true;
            try
            {
                //for each Surface Vessel Reference Frame, get all its children, specifically those children's Transceiver References Frames
                List<IReferenceFrame> lSurfaceVesselRF = GetSurfaceVesselReferenceFrames();
                foreach (IReferenceFrame surfaceVesselRF in lSurfaceVesselRF)
                {
                    haveAllOrientationsBeenSet = HaveSpecificSurfaceVesselTransceiverPitchRollHeadingCorrectionsBeenSet(surfaceVesselRF);
                    if (!haveAllOrientationsBeenSet)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return haveAllOrientationsBeenSet;
        }
        #region REPORTING
        /// <summary>
        /// Reads the shape file name first, which loads the outline and resets the size and CRP
        /// offset. The saved size, offset and colour then override those values, and values that
        /// fail to parse fall back to 30 × 120 m, origin (0, 0) and yellow. A name stored with a
        /// directory keeps only its last part.
        /// </summary>
        private void LoadEditingMetaData(XmlElement e)
        {
            // ok you saved a file with full UNC format (this is really bad)
            string shapeFileName = e.Attributes["ShapeFilePath"].Value;

            // we just get the file name
            if (shapeFileName.Contains("\\"))
            {
                shapeFileName = Path.GetFileName(shapeFileName);
            }

            SetEditorDataShapeFileNameWithoutTransaction(shapeFileName);

            foreach (XmlElement xmlElem in e.ChildNodes)
            {
                if (xmlElem.Name == "ShapeSizeMetres")
                {
                    try
                    {
                        SizeF shapeSize = new SizeF();
                        shapeSize.Width = float.Parse(xmlElem.Attributes["Width"].Value);
                        shapeSize.Height = float.Parse(xmlElem.Attributes["Height"].Value);
                        Data.EditorDataSizeMetres = shapeSize;
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 41024);

                        // Is there good way we can all Job Files to have immediate backwards compatibility?
                        Data.EditorDataSizeMetres = new SizeF(30.0f, 120.0f);
                    }
                }
                else if (xmlElem.Name == "CrpOffsetToShapeOriginMetres")
                {
                    try
                    {
                        PointF crpOffsetToShapeOriginMetres = new PointF();
                        crpOffsetToShapeOriginMetres.X = float.Parse(xmlElem.Attributes["X"].Value);
                        crpOffsetToShapeOriginMetres.Y = float.Parse(xmlElem.Attributes["Y"].Value);
                        Data.EditorDataCrpToShapeOrigin = crpOffsetToShapeOriginMetres;
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 41025);

                        // Is there good way we can all Job Files to have immediate backwards compatibility?
                        Data.EditorDataCrpToShapeOrigin = new PointF(0.0f, 0.0f);
                    }
                }
                else if (xmlElem.Name == "Color")
                {
                    try
                    {
                        Data.EditorDataColor = Color.FromArgb((int)byte.Parse(xmlElem.Attributes["A"].Value), (int)byte.Parse(xmlElem.Attributes["R"].Value), (int)byte.Parse(xmlElem.Attributes["G"].Value), (int)byte.Parse(xmlElem.Attributes["B"].Value));
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex, "", 41026);
                        Data.EditorDataColor = Color.Yellow;
                    }
                }
            }
        }

        /// <summary>
        /// Numbers are written with ToString() and read back with float.Parse and byte.Parse, both
        /// under the current culture.
        /// </summary>
        private void SaveEditingMetaData(ref XmlDocument doc, ref XmlElement e)
        {
            XmlAttribute xmlAttr = doc.CreateAttribute("ShapeFilePath");
            xmlAttr.Value = Data.EditorDataShapeFileName;
            e.Attributes.Append(xmlAttr);

            XmlElement xmlElemShapeSize = doc.CreateElement("ShapeSizeMetres");
            e.AppendChild(xmlElemShapeSize);

            XmlAttribute xmlAttrWidth = doc.CreateAttribute("Width");
            xmlAttrWidth.Value = Data.EditorDataSizeMetres.Width.ToString();
            xmlElemShapeSize.Attributes.Append(xmlAttrWidth);

            XmlAttribute xmlAttrHeight = doc.CreateAttribute("Height");
            xmlAttrHeight.Value = Data.EditorDataSizeMetres.Height.ToString();
            xmlElemShapeSize.Attributes.Append(xmlAttrHeight);

            XmlElement xmlElemShapeOffset = doc.CreateElement("CrpOffsetToShapeOriginMetres");
            e.AppendChild(xmlElemShapeOffset);

            XmlAttribute xmlAttrX = doc.CreateAttribute("X");
            xmlAttrX.Value = Data.EditorDataCrpToShapeOrigin.X.ToString();
            xmlElemShapeOffset.Attributes.Append(xmlAttrX);

            XmlAttribute xmlAttrY = doc.CreateAttribute("Y");
            xmlAttrY.Value = Data.EditorDataCrpToShapeOrigin.Y.ToString();
            xmlElemShapeOffset.Attributes.Append(xmlAttrY);

            XmlElement xmlElemColor = doc.CreateElement("Color");
            e.AppendChild(xmlElemColor);

            XmlAttribute xmlAttrA = doc.CreateAttribute("A");
            xmlAttrA.Value = Data.EditorDataColor.A.ToString();
            xmlElemColor.Attributes.Append(xmlAttrA);

            XmlAttribute xmlAttrR = doc.CreateAttribute("R");
            xmlAttrR.Value = Data.EditorDataColor.R.ToString();
            xmlElemColor.Attributes.Append(xmlAttrR);

            XmlAttribute xmlAttrG = doc.CreateAttribute("G");
            xmlAttrG.Value = Data.EditorDataColor.G.ToString();
            xmlElemColor.Attributes.Append(xmlAttrG);

            XmlAttribute xmlAttrB = doc.CreateAttribute("B");
            xmlAttrB.Value = Data.EditorDataColor.B.ToString();
            xmlElemColor.Attributes.Append(xmlAttrB);
        }

        /// <summary>
        /// Order matters. The file name resets the CRP offset and takes the size from the file, the
        /// size setter then rescales the offset, and the offset setter finally applies the saved
        /// offset, so the saved values win.
        /// </summary>
        private void UpdateEditingMetaData(XmlElement e)
        {
            string shapeFileName = XMLHelper.LoadAttribute(e, "ShapeFilePath", Data.EditorDataShapeFileName);

            // Shouldn't be seeing this anymore, as it's from 4.0 and earlier, but keep it in the code just in case!
            if (shapeFileName.Contains("\\"))
            {
                shapeFileName = Path.GetFileName(shapeFileName);
            }

            SetEditorDataShapeFileName(shapeFileName);

            SizeF sizeMetres = XMLHelper.LoadSizeF(e, "ShapeSizeMetres", Data.EditorDataSizeMetres);
            SetEditorDataSizeMetres(sizeMetres);

            PointF offset = XMLHelper.LoadPointF(e, "CrpOffsetToShapeOriginMetres", Data.EditorDataCrpToShapeOrigin, true);
            SetEditorDataCrpToShapeOrigin(offset);

            Color color = XMLHelper.LoadColor(e, "Color", Data.EditorDataColor, true);
            SetEditorDataColor(color);
        }
        #endregion
        /// <summary>
        /// Each enable flag is first stored as its opposite, so the following setter always sees a
        /// change and runs its subscription or clearing logic; otherwise a loaded value equal to
        /// the current one would be skipped by the setter's guard. The radius defaults to 10, the
        /// hysteresis to 1 and the direction to Leaving.
        /// </summary>
        private void LoadWatchCircle(XmlElement e)
        {
            Data.WatchCircleAlarmRadius = XMLHelper.LoadAttribute(e, "WatchCircleRadius", 10.0);
            Data.WatchCircleHysteresis = XMLHelper.LoadAttribute(e, "WatchCircleHysteresis", 1.0);
            Data.WatchCircleTransition = XMLHelper.LoadEnumAttribute<WatchCircleTransition>(e, "WatchCircleTransition", WatchCircleTransition.Leaving);
            foreach (XmlElement xmlElem in e.ChildNodes)
            {
                if (xmlElem.Name == "WatchCircleMonitoredObjectUID")
                {
                    this.Data.WatchCircleMonitoredObjectUID = BaseUID.GenerateUIDFromXML(xmlElem) as ReferenceFrameUID;
                }
            }
            bool bWatchCircleEnabled = XMLHelper.LoadAttribute(e, "WatchCircleEnabled", false);
            Data.WatchCircleAlarmEnabled = !bWatchCircleEnabled;  // So it will always subscribe - as we now subscribe to the reference frame position changed in the filter manager
            SetWatchCircleAlarmEnabled(bWatchCircleEnabled);
            Data.WatchCircleWarningRadius = XMLHelper.LoadAttribute(e, "WatchCircleWarningRadius", 10.0);
            bool bWatchCircleWarningEnabled = XMLHelper.LoadAttribute(e, "WatchCircleWarningEnabled", false);
            Data.WatchCircleWarningEnabled = !bWatchCircleWarningEnabled;
            SetWatchCircleWarningEnabled(bWatchCircleWarningEnabled);
        }

        /// <summary>
        /// The monitored-object UID is written as a child element and everything else as
        /// attributes.
        /// </summary>
        private void SaveWatchCircle(ref XmlDocument doc, ref XmlElement e)
        {
            XMLHelper.SaveAttribute(ref doc, ref e, "WatchCircleRadius", Data.WatchCircleAlarmRadius);
            XMLHelper.SaveAttribute(ref doc, ref e, "WatchCircleHysteresis", Data.WatchCircleHysteresis);
            XMLHelper.SaveAttribute(ref doc, ref e, "WatchCircleEnabled", Data.WatchCircleAlarmEnabled);
            XMLHelper.SaveEnumAttribute<WatchCircleTransition>(ref doc, ref e, "WatchCircleTransition", Data.WatchCircleTransition);
            BaseUID.SaveUIDToXML(ref doc, ref e, "WatchCircleMonitoredObjectUID", this.Data.WatchCircleMonitoredObjectUID);
            XMLHelper.SaveAttribute(ref doc, ref e, "WatchCircleWarningRadius", Data.WatchCircleWarningRadius);
            XMLHelper.SaveAttribute(ref doc, ref e, "WatchCircleWarningEnabled", Data.WatchCircleWarningEnabled);
        }

        /// <summary>
        /// Radius, hysteresis and direction are set before the monitored object and the enable
        /// flags, so subscriptions start with the final settings. The warning radius comes last and
        /// restarts the warning classification once more.
        /// </summary>
        private void UpdateWatchCircle(XmlElement e)
        {
            double watchCircleRadius = XMLHelper.LoadAttribute(e, "WatchCircleRadius", 10.0);
            SetWatchCircleAlarmRadius(watchCircleRadius);
            double watchCircleHysteresis = XMLHelper.LoadAttribute(e, "WatchCircleHysteresis", 1.0);
            SetWatchCircleHysteresis(watchCircleHysteresis);
            WatchCircleTransition watchCircleTransition = XMLHelper.LoadEnumAttribute<WatchCircleTransition>(e, "WatchCircleTransition", WatchCircleTransition.Leaving);
            SetWatchCircleTransition(watchCircleTransition);
            foreach (XmlElement xmlElem in e.ChildNodes)
            {
                if (xmlElem.Name == "WatchCircleMonitoredObjectUID")
                {
                    ReferenceFrameUID wcMonObjUid = BaseUID.GenerateUIDFromXML(xmlElem) as ReferenceFrameUID;
                    SetWatchCircleMonitoredObjectUID(wcMonObjUid);
                }
            }
            bool bWatchCircleEnabled = XMLHelper.LoadAttribute(e, "WatchCircleEnabled", false);
            SetWatchCircleAlarmEnabled(bWatchCircleEnabled);
            bool bWatchCircleWarningEnabled = XMLHelper.LoadAttribute(e, "WatchCircleWarningEnabled", false);
            SetWatchCircleWarningEnabled(bWatchCircleWarningEnabled);
            double watchCircleWarningRadius = XMLHelper.LoadAttribute(e, "WatchCircleWarningRadius", 10.0);
            SetWatchCircleWarningRadius(watchCircleWarningRadius);
        }


        /// <summary>
        /// Uses the same inverted-flag step as the watch circle, so SetDepthThresholdAlarmEnabled
        /// always runs PerformDepthThresholdSubscription. The defaults are 40 for the threshold, 1
        /// for the hysteresis and Falling for the direction.
        /// </summary>
        private void LoadDepthThreshold(XmlElement e)
        {
            Data.DepthThreshold = XMLHelper.LoadAttribute(e, "DepthThreshold", 40.0);
            Data.DepthThresholdHysteresis = XMLHelper.LoadAttribute(e, "DepthThresholdHysteresis", 1.0);
            Data.DepthThresholdTransition = XMLHelper.LoadEnumAttribute<DepthThresholdTransition>(e, "DepthThresholdTransition", DepthThresholdTransition.Falling);
            foreach (XmlElement xmlElem in e.ChildNodes)
            {
                if (xmlElem.Name == "DepthThresholdMonitoredObjectUID")
                {
                    this.Data.DepthThresholdMonitoredObjectUID = BaseUID.GenerateUIDFromXML(xmlElem) as ReferenceFrameUID;
                }
            }
            bool bDepthThresholdEnabled = XMLHelper.LoadAttribute(e, "DepthThresholdEnabled", false);
            Data.DepthThresholdAlarmEnabled = !bDepthThresholdEnabled; 
            SetDepthThresholdAlarmEnabled(bDepthThresholdEnabled);
        }

        private void SaveDepthThreshold(ref XmlDocument doc, ref XmlElement e)
        {
            XMLHelper.SaveAttribute(ref doc, ref e, "DepthThreshold", Data.DepthThreshold);
            XMLHelper.SaveAttribute(ref doc, ref e, "DepthThresholdHysteresis", Data.DepthThresholdHysteresis);
            XMLHelper.SaveAttribute(ref doc, ref e, "DepthThresholdEnabled", Data.DepthThresholdAlarmEnabled);
            XMLHelper.SaveEnumAttribute<DepthThresholdTransition>(ref doc, ref e, "DepthThresholdTransition", Data.DepthThresholdTransition);
            BaseUID.SaveUIDToXML(ref doc, ref e, "DepthThresholdMonitoredObjectUID", this.Data.DepthThresholdMonitoredObjectUID);
        }

        /// <summary>
        /// Each setter clears a raised depth alarm where that setter does so. The enable flag comes
        /// last, so the subscription uses the final monitored object.
        /// </summary>
        private void UpdateDepthThreshold(XmlElement e)
        {
            double depthThreshold = XMLHelper.LoadAttribute(e, "DepthThreshold", 40.0);
            SetDepthThreshold(depthThreshold);
            double depthThresholdHysteresis = XMLHelper.LoadAttribute(e, "DepthThresholdHysteresis", 1.0);
            SetDepthThresholdHysteresis(depthThresholdHysteresis);
            DepthThresholdTransition depthThresholdTransition = XMLHelper.LoadEnumAttribute<DepthThresholdTransition>(e, "DepthThresholdTransition", DepthThresholdTransition.Falling);
            SetDepthThresholdTransition(depthThresholdTransition);
            foreach (XmlElement xmlElem in e.ChildNodes)
            {
                if (xmlElem.Name == "DepthThresholdMonitoredObjectUID")
                {
                    ReferenceFrameUID dtMonObjUid = BaseUID.GenerateUIDFromXML(xmlElem) as ReferenceFrameUID;
                    SetDepthThresholdMonitoredObjectUID(dtMonObjUid);
                }
            }
            bool bDepthThresholdEnabled = XMLHelper.LoadAttribute(e, "DepthThresholdEnabled", false);
            SetDepthThresholdAlarmEnabled(bDepthThresholdEnabled);
        }

        /// <summary>
        /// This flag is true if the current Reference Frame is "cloaked", that is about to be removed
        /// from the propagation message, even though it is a part of a running deployment
        /// </summary>
        /// <returns></returns>

        public virtual bool GetCombinedCloak()
        {
            // True when this frame or any ancestor is cloaked; the recursion climbs through
            // IsAnyAncestorCloaked up to the top-level frame.
            return (GetCloak()) || (IsAnyAncestorCloaked());
        }

        /// <summary>
        /// This flag is true if the immediate parent Reference Frame is "cloaked", that is about to be removed
        /// from the propagation message, even though it is a part of a running deployment
        /// </summary>
        public virtual bool IsParentCloaked()
        {
            // Looks at the direct parent only; top-level frames report false.
            bool returnValue = false;
            IReferenceFrame rfParent = m_ReferenceFrameManager.GetReferenceFrame(GetParentUID());
            if (rfParent != null)
            {
                returnValue = rfParent.GetCloak();
            }
            return returnValue;
        }

        /// <summary>
        /// This flag is true if any of the ancestors Reference Frames are "cloaked", that is about to be removed
        /// from the propagation message, even though they are a part of a running deployment.
        /// 
        /// This is the logical or of all ancestors...
        /// </summary>
        public virtual bool IsAnyAncestorCloaked()
        {
            // Calls the parent's GetCombinedCloak, which climbs further in turn, so one cloaked
            // ancestor anywhere above is enough.
            bool returnValue = false;
            IReferenceFrame rfParent = m_ReferenceFrameManager.GetReferenceFrame(GetParentUID());
            if (rfParent != null)
            {
                // We now combine the cloaked with the children cloaking
                returnValue = rfParent.GetCombinedCloak();
            }
            return returnValue;
        }

        /// <summary>
        /// This flag is true when this reference Frame (or it's ancestors) have a geo-stationary device
        /// associated with them.
        ///
        /// For example we have good a-priori knowledge of the vehicles position relative to the World/Reference Frame
        ///             - if we have a bar-check with a ranger2, or
        ///             - if we have a bar-check, surface beacon or DVL station on the vehicle.
        ///             </summary>
        ///             <returns>true if this Reference Frame is moving..</returns>

        public virtual bool IsMobile()
        {
            // World and beacon-group frames are fixed, and any other frame inherits mobility from
            // its parent. A top-level frame of another kind, or one whose parent cannot be found,
            // counts as mobile.
            bool returnValue = true;
            if (Data.UID is WorldReferenceFrameUID || Data.UID is BeaconGroupReferenceFrameUID)
            {
                returnValue = false;
            }
            else if (this.Data.ParentUID != null)
            {
                IReferenceFrame rfParent = m_ReferenceFrameManager.GetReferenceFrame(this.Data.ParentUID);
                if (rfParent != null)
                {
                    returnValue = rfParent.IsMobile();
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Front ends should call this method to determine whether further editing of the BeaconCalibrationState is possible for the given Reference Frame
        /// </summary>
        /// <returns></returns>
        public virtual List<BeaconCalibrationState> GetValidBeaconCalibrationStates()
        {
            //Subclasses override this to return what they think is appropriate for them.
            return new List<BeaconCalibrationState> { BeaconCalibrationState.ProvisionalPosition, BeaconCalibrationState.Calibrating };
        }

        /// <summary>
        /// Only the redundancy master fires, both to local subscribers and to the manager's
        /// handler.
        /// </summary>
        public void FirePotentialProblemsWithSettings(PotentialProblemsWithSettingsEventArgs ea)
        {
            if (Redundancy.IsMaster)
            {
                m_PotentialProblemsWithSettingsEvent.Fire(this, ea);
                m_ReferenceFrameManager.OnPotentialProblemsWithSettings(this, new List<EventArgs>() { ea });
            }
        }

        public void SubscribeTo_PotentialProblemsWithSettings(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_PotentialProblemsWithSettingsEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_PotentialProblemsWithSettings(BaseSuperDelegate del)
        {
            m_PotentialProblemsWithSettingsEvent.UnSubscribeTo(del);
        }

        /// <summary>
        /// Every change takes three steps: local subscribers, a job-save request with its first
        /// argument false, and the manager, which receives bLogSavedJob. Offset changes pass false
        /// for bLogSavedJob.
        /// </summary>
        public void FireReferenceFrameChanged(ReferenceFrameChangedEventArgs ea, bool fireFromMonitor = true)
        {
            m_ReferenceFrameChangedEvent.Fire(this, ea);
            m_ReferenceFrameManager.FireJobSave(false, "FireReferenceFrameChanged");
            m_ReferenceFrameManager.OnReferenceFrameChanged(this, new List<EventArgs>() { ea }, fireFromMonitor);
        }

        /// <summary>
        /// Parent changes request a job save with its first argument true, unlike ordinary property
        /// changes.
        /// </summary>
        public void FireReferenceFrameParentChanged(ReferenceFrameParentChangedEventArgs ea)
        {
            m_ReferenceFrameParentChangedEvent.Fire(this, ea);
            m_ReferenceFrameManager.FireReferenceFrameParentChanged(ea);
            m_ReferenceFrameManager.FireJobSave(true, "");
        }

        public void SubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_ReferenceFrameChangedEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del)
        {
            m_ReferenceFrameChangedEvent.UnSubscribeTo(del);
        }

        public void SubscribeTo_ReferenceFrameParentChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_ReferenceFrameParentChangedEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_ReferenceFrameParentChanged(BaseSuperDelegate del)
        {
            m_ReferenceFrameParentChangedEvent.UnSubscribeTo(del);
        }

        public long GetUICategory()
        {
            return Data.UICategory;
        }

        /// <summary>
        /// After a real change, the manager removes any user-defined categories that have become
        /// empty; exceptions are logged.
        /// </summary>
        public void SetUICategory(long value)
        {
            try
            {
                if (Data.UICategory != value)
                {
                    Data.UICategory = value;

                    ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.UICategory);
                    FireReferenceFrameChanged(ea);
                    m_ReferenceFrameManager.RemoveAnyEmptyUserDefinedUICategories();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public double GetWatchCircleWarningRadius()
        {
            return Data.WatchCircleWarningRadius;
        }

        /// <summary>
        /// Clears a raised warning and restarts the warning classification; the alarm itself is
        /// untouched.
        /// </summary>
        public void SetWatchCircleWarningRadius(double value)
        {
            try
            {
                if (Data.WatchCircleWarningRadius != value)
                {
                    ClearWatchCircleWarning();
                    Data.WatchCircleWarningRadius = value;
                    // cause the current state to be determined again...
                    Data.WatchCircleWarningMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;

                    ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle);
                    FireReferenceFrameChanged(ea);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public bool GetWatchCircleWarningEnabled()
        {
            return Data.WatchCircleWarningEnabled;
        }
        /// <summary>
        /// The flag only gates RaiseWatchCircleWarning and changes no subscription, so warnings are
        /// evaluated only while the watch-circle alarm is enabled and subscribed. Disabling clears
        /// a raised warning.
        /// </summary>
        public void SetWatchCircleWarningEnabled(bool value)
        {
            try
            {
                if (Data.WatchCircleWarningEnabled != value)
                {
                    Data.WatchCircleWarningEnabled = value;
                    // on/off is determined in side the FireReferenceFrameChangedEvent handling as we now subscribe in the FilterManager
                    if (!Data.WatchCircleWarningEnabled)
                    {
                        ClearWatchCircleWarning();
                    }
                    // cause the current state to be determined again if the Watch circle warning is enabled
                    Data.WatchCircleWarningMonitoredObjectLocation = WatchCircleMonitoredObjectLocation.Unknown;
                    ReferenceFrameChangedEventArgs ea = new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle);
                    FireReferenceFrameChanged(ea);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// True while the WatchCircleWarning alarm is recorded locally.
        /// </summary>
        public bool GetWatchCircleWarningSet()
        {
            bool set = false;
            try
            {
                if (m_RaisedAlarms != null)
                {
                    set = m_RaisedAlarms.ContainsKey(eTrackerAlarms.WatchCircleWarning);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return set;
        }

        /// <summary>
        /// Needs the warning enabled, not already raised, and the monitored frame resolvable; the
        /// parameters are built exactly as for the alarm.
        /// </summary>
        private void RaiseWatchCircleWarning()
        {
            try
            {
                if (Data.WatchCircleWarningEnabled && !GetWatchCircleWarningSet())
                {
                    List<string> list = new List<string>();
                    IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(Data.WatchCircleMonitoredObjectUID);
                    if (rf != null)
                    {
                        string arrayName = rf.GetName();
                        string transitionName = Data.WatchCircleTransition == WatchCircleTransition.Entering ? "entered" : "left";
                        list.Add(arrayName);
                        list.Add(transitionName);
                        list.Add(Data.Name);
                        list.Add(arrayName);
                        list.Add(transitionName);
                        list.Add(Data.Name);
                        RaiseAlarm(eTrackerAlarms.WatchCircleWarning, eSeverity.Error, list, null);

                        FireReferenceFrameChanged(new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle), true);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Clears only when the warning is recorded locally, then announces a WatchCircle change.
        /// </summary>
        private void ClearWatchCircleWarning()
        {
            try
            {
                if (GetWatchCircleWarningSet())
                {
                    ClearAlarm(eTrackerAlarms.WatchCircleWarning);
                    FireReferenceFrameChanged(new ReferenceFrameChangedEventArgs(Data.UID, ReferenceFramePropertyField.WatchCircle), true);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        
        //      The following code now converts the users settings into a gyro boom offset
        //      By taking account of the orientation of the LodeStar relative to both the ship and
        //      the sonar head.
        //      
        //      This was written at the same time as Scout AHRS so does not care about the difference in conventions between gyro transducers and AHRS
        //      see CreateVesselToTcvrTransform in Surface.Common.dll 
        // Di-phasing methods...
        public void SetGyroTransceiverOffset(PitchRollHeading offsets)
        {
            // Go and find the IMU associated with this transceiver
            if (offsets != null)
            {
                // This used to have some duplicate GetDevice requests that could be optimised.
                var rDevice = m_ReferenceFrameManager?.GetDeviceProvider()?.GetDevice(this.Data.UID as DeviceUID);
                // The INS aiding device of this frame's device, if there is one, supplies the
                // alignment corrections.
                var imuDevice = rDevice?.GetAidingDevice(typeof(INSDeviceUID));
                if (rDevice != null)
                {
                    rDevice.GetAidingDevice(typeof(ScoutAHRSDeviceUID));
                }

                // The corrections stay zero when there is no aiding device or its properties are
                // of another type.
                double lsToShipPitchCorrection = 0;
                double lsToShipRollCorrection = 0;
                double lsToShipHeadingCorrection = 0;
                LodestarProperties props = imuDevice?.GetPropertiesCopy() as LodestarProperties;
                if (props != null)
                {
                    lsToShipPitchCorrection = props.LodestarToShipPitchCorrection;
                    lsToShipRollCorrection = props.LodestarToShipRollCorrection;
                    lsToShipHeadingCorrection = props.LodestarToShipHeadingCorrection;
                }

                // The user's offsets are taken as the gyro-to-ship rotation, and the helper
                // combines them with the corrections to give the transceiver orientation.
                double gyroToShipPitch = offsets.Pitch;
                double gyroToShipRoll = offsets.Roll;
                double gyroToShipHeading = offsets.Heading;
                double tcvrToLsPitch;
                double tcvrToLsRoll;
                double tcvrToLsHeading;

                // Update the transceiver global orientation
                ReferenceFrameHelpers.CalculateTcvrToVesselOrientation(
                    lsToShipPitchCorrection,
                    lsToShipRollCorrection,
                    lsToShipHeadingCorrection,
                    gyroToShipPitch,
                    gyroToShipRoll,
                    gyroToShipHeading,
                    out tcvrToLsPitch,
                    out tcvrToLsRoll,
                    out tcvrToLsHeading);
                // Stored through the three-double SetOrientation, which wraps the heading,
                // rebuilds the transform and updates the INS parameters.
                SetOrientation(tcvrToLsPitch, tcvrToLsRoll, tcvrToLsHeading);
            }
        }

    }
}
