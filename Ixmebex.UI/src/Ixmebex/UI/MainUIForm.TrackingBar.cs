/*
 * Keeps the navigation window's tracking bar of vehicle and beacon buttons in line with the
 * reference frames, decides per frame type whether a frame belongs on the navigation text and on
 * the chart, and tracks vehicles that carry an INS in two dictionaries keyed by vehicle UID. The
 * tracking-bar panel's controls are the shared record of which buttons exist: each button's Name
 * is its frame's UID string, and buttons are reused by that name. Both visibility tests rely on
 * IsReferenceFrameInSelectedFrameOfReferenceSet, which checks the subscribed frame-of-reference
 * set and the children of arrays in it. UpdateINSParentVehicleDictionaries has to run before
 * IsAnINSParentVehicle gives current answers. At shutdown the chart, the navigation text and every
 * child window are closed; at startup, child windows flagged in the job XML are reopened through
 * their menu handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using Ixmebex;
using Ixmebex.Generic;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.BeaconSetup;
using Ixmebex.DeviceManager;
using Ixmebex.Observations;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using Ixmebex.UITools;
using Ixmebex.WpfControls;
using Ixmebex.Tracking;
using Ixmebex.Colours;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        /// <summary>
        /// Shows a window owned by this form that stays open while shutdown work runs.
        /// </summary>
        private void ShowShutdownMessage()
        {
            ShuttingDownForm shuttingDownForm = new ShuttingDownForm();
            shuttingDownForm.Owner = this;
            shuttingDownForm.Show();
            shuttingDownForm.BringToFront();
            // Refresh paints the message at once, so it is visible even if the shutdown work that
            // follows keeps the message loop from painting.
            shuttingDownForm.Refresh();
        }

        /// <summary>
        /// Brings both INS dictionaries into line with the reference frame manager's current INS
        /// parent vehicles: it adds missing vehicles with a null position and removes vehicles that
        /// are no longer listed. The INS navigation text is shown only for vehicles added on this
        /// call and hidden for removed ones, so calling this again with an unchanged list changes
        /// nothing.
        /// </summary>
        private void UpdateINSParentVehicleDictionaries()
        {
            List<VehicleReferenceFrameUID> insParentVehicles = m_MainUICore.ReferenceFrameManager.GetAllINSParentVehicles();

            foreach (VehicleReferenceFrameUID uid in insParentVehicles)
            {
                // The two dictionaries are always added to and removed from together, so a vehicle
                // normally ends up in both or in neither.
                bool addedAtLeastOne = false;
                if (!m_LastAcouticPositionOfINSParentVehicle.ContainsKey(uid))
                {
                    // A null value means no position has been received yet for this vehicle.
                    m_LastAcouticPositionOfINSParentVehicle.Add(uid, null);
                    addedAtLeastOne = true;
                }

                if (!m_LastINSPositionOfINSParentVehicle.ContainsKey(uid))
                {
                    m_LastINSPositionOfINSParentVehicle.Add(uid, null);
                    addedAtLeastOne = true;
                }

                if (addedAtLeastOne)
                {
                    m_NavTextManager.SetINSTextVisibility(uid, true);
                }
            }

            // Stale keys are collected first and removed afterwards, because removing from a
            // Dictionary while enumerating its Keys throws InvalidOperationException.
            List<VehicleReferenceFrameUID> REFramesForRemoval = new List<VehicleReferenceFrameUID>();
            foreach (VehicleReferenceFrameUID uid in m_LastAcouticPositionOfINSParentVehicle.Keys)
            {
                if (!insParentVehicles.Contains(uid))
                {
                    REFramesForRemoval.Add(uid);
                }
            }
            // The acoustic dictionary's keys decide what is removed, and the INS dictionary is
            // trimmed to match.
            foreach (VehicleReferenceFrameUID uid in REFramesForRemoval)
            {
                m_LastAcouticPositionOfINSParentVehicle.Remove(uid);
                m_LastINSPositionOfINSParentVehicle.Remove(uid);

                m_NavTextManager.SetINSTextVisibility(uid, false);
            }
        }

        /// <summary>
        /// Returns false for any UID that is not a vehicle UID.
        /// </summary>
        public bool IsAnINSParentVehicle(ReferenceFrameUID uid)
        {
            VehicleReferenceFrameUID inputUID = uid as VehicleReferenceFrameUID;
            // Only the acoustic dictionary is checked. That is enough because
            // UpdateINSParentVehicleDictionaries keeps both dictionaries on the same keys.
            return inputUID != null && m_LastAcouticPositionOfINSParentVehicle.ContainsKey(inputUID);
        }


        //--------------------------
        //
        // Nav Tracking Bar Methods
        //
        //--------------------------

        private void AddReferenceFramesToNavTrackingBar(IList<Ixmebex.NReferenceFrame.IReferenceFrame> sortediRFList)
        {
            // A null or empty list leaves the existing buttons untouched rather than clearing the
            // bar.
            if (sortediRFList == null || sortediRFList.Count == 0)
            {
                return;
            }

            Ixmebex.NReferenceFrame.IReferenceFrameManager referenceFrameManager = m_MainUICore.ReferenceFrameManager;

            IDeviceProvider deviceProvider = m_MainUICore.DeviceProviderCore;

            if (referenceFrameManager == null)
            {
                return;
            }

            // Holds the buttons in the order of the sorted list. After the loop, any panel control
            // that is not in this list is removed.
            List<TrackingButton> trackingButtonToBeOnTrackingBar = new List<TrackingButton>();
            // Only the first s_nMaxButtonsOnTrackingBar frames are considered. For example, with
            // 12 frames and a limit of 8, frames 0 to 7 get buttons and the rest lose theirs. Null
            // entries are skipped but still use up a slot.
            int maxNumberOfButtons = Math.Min(sortediRFList.Count, s_nMaxButtonsOnTrackingBar);
            for (int i = 0; i < maxNumberOfButtons; i++)
            {
                Ixmebex.NReferenceFrame.IReferenceFrame iRF = sortediRFList[i];
                if (iRF == null)
                {
                    continue;
                }

                try
                {
                    ReferenceFrameUID iRFUID = iRF.GetUID();

                    //Get a reference of the already existing button, if possible
                    TrackingButton trackingButton;
                    // Buttons are found by Name, which is set to the UID string below, so an
                    // existing button is updated in place rather than recreated.
                    if (m_NavTrackingBarPanel.Controls.ContainsKey(iRFUID.ToString()))
                    {
                        trackingButton = m_NavTrackingBarPanel.Controls[iRFUID.ToString()] as TrackingButton;
                    }
                    else
                    {
                        // Only new buttons get the click handler. Reused buttons already have it,
                        // so adding it again would make their handler run twice per click.
                        trackingButton = new TrackingButton();
                        trackingButton.ButtonClick += TrackingButton_ButtonClick;
                    }

                    // This is null only when a panel control with this name is not a
                    // TrackingButton. In that case the frame gets no button on this pass.
                    if (trackingButton != null)
                    {
                        trackingButton.UID = iRFUID;
                        trackingButton.ParentUID = iRF.GetParentUID();
                        // The top-level parent is looked up through the manager. A frame without a
                        // parent is presumably its own top level.
                        trackingButton.UltimateParentUID = referenceFrameManager.GetTopLevelParent(iRFUID);
                        trackingButton.LabelText = iRF.GetName();
                        trackingButton.DeviceColour = iRF.Data.KeyColor;
                        trackingButton.State = iRF.GetState();
                        trackingButton.StateQualifier = iRF.GetStateQualifier();
                        trackingButton.BeaconCalibrationState = iRF.GetBeaconCalibrationState();

                        trackingButton.Name = iRFUID.ToString();
                        // m_nTabIndex keeps growing across refreshes. TabStop is false, so the
                        // buttons are not reached by the Tab key anyway.
                        trackingButton.TabIndex = m_nTabIndex++;
                        trackingButton.TabStop = false;

                        // Only beacons can be shown as powered down. Every other frame type is
                        // always shown as powered up.
                        if (iRFUID is Ixmebex.UID.BeaconDeviceUID)
                        {
                            bool beaconEnabled = true;

                            DeviceUID deviceUID = iRFUID as DeviceUID;
                            // If the device is not found, is not a beacon, has no settings or
                            // throws while reading them, beaconEnabled stays true and the button
                            // shows as powered up.
                            Ixmebex.DeviceManager.BeaconInterface.IBeacon beacon = deviceProvider.GetDevice(deviceUID) as Ixmebex.DeviceManager.BeaconInterface.IBeacon;
                            if (beacon != null)
                            {
                                try
                                {
                                    Ixmebex.DeviceManager.BeaconInterface.BeaconProperties beaconProperties = beacon.GetCurrentSettings();
                                    if (beaconProperties != null)
                                    {
                                        Ixmebex.DeviceManager.BeaconInterface.BeaconProperties beaconSettings = beaconProperties;
                                        if (beaconSettings != null)
                                        {
                                            beaconEnabled = beaconSettings.Enabled;
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                            trackingButton.PoweredUp = beaconEnabled;
                        }
                        else
                        {
                            trackingButton.PoweredUp = true;
                        }

                        trackingButtonToBeOnTrackingBar.Add(trackingButton);
                    }
                }
                catch (Exception ex2)
                {
                    // A failure on one frame is logged, and the loop continues with the remaining
                    // frames.
                    WindowsEvent.Log(ex2);
                }
            }//for

            try
            {
                //Remove any buttons which haven't been re-used
                List<Control> removableButtons = new List<Control>();
                // The removal list also catches buttons for frames that fell beyond the button
                // limit or left the sorted list.
                foreach (Control oldControl in m_NavTrackingBarPanel.Controls)
                {
                    if (!trackingButtonToBeOnTrackingBar.Contains(oldControl))
                    {
                        removableButtons.Add(oldControl);
                    }
                }

                foreach (Control removableButton in removableButtons)
                {
                    m_NavTrackingBarPanel.Controls.Remove(removableButton);
                }

                //Add re-used buttons back in the sorted order
                m_NavTrackingBarPanel.Controls.AddRange(trackingButtonToBeOnTrackingBar.ToArray());

                // Finds the first TrackingButton in the panel and moves it to the index it has in
                // the sorted list, then stops.
                for (int i = 0; i < m_NavTrackingBarPanel.Controls.Count - 1; i++)
                {
                    TrackingButton tb = m_NavTrackingBarPanel.Controls[i] as TrackingButton;
                    if (tb != null)
                    {
                        m_NavTrackingBarPanel.Controls.SetChildIndex(tb, trackingButtonToBeOnTrackingBar.IndexOf(tb));
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            // Colours are applied after the buttons are added, so newly created buttons get the
            // application colour scheme too.
            Ixmebex.Colours.ApplicationColours.SetContainerControlColours(this);
        }

        /// <summary>
        /// Does nothing for a null frame. Otherwise it removes by UID.
        /// </summary>
        private void RemoveReferenceFrameFromNavTrackingBar(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            if (iRF == null)
            {
                return;
            }

            RemoveReferenceFrameFromNavTrackingBar(iRF.GetUID());
        }

        /// <summary>
        /// Removes and disposes the first button whose UID matches. It also drops the
        /// pitch/roll/heading subscription when the removed frame was feeding those boxes. Any
        /// exception is logged and not rethrown.
        /// </summary>
        private void RemoveReferenceFrameFromNavTrackingBar(ReferenceFrameUID uid)
        {
            try
            {
                // Prevent a nav fault when closing the application.
                // Trying so hard to loop without NulllReferenceExceptions
                for (int i = 0; i < m_NavTrackingBarPanel.Controls.Count; i++)
                {
                    // The count is read again on each pass, and removal is followed by a break, so
                    // the index never runs past the collection after a removal.
                    if (m_NavTrackingBarPanel.Controls[i] != null)
                    {
                        TrackingButton trackingButton = m_NavTrackingBarPanel.Controls[i] as TrackingButton;
                        if (trackingButton != null && trackingButton.UID == uid)//UID object is passed by reference --> We hopefully just compare references
                        {
                            m_NavTrackingBarPanel.Controls.Remove(trackingButton);
                            trackingButton.Dispose();
                            break;
                        }
                    }
                }

                IObservationManager observationManager = m_MainUICore.ObservationManager;
                // Clearing the field after unsubscribing stops the boxes from waiting on a frame
                // that is no longer tracked. Without it, a later removal of the same UID would try
                // to unsubscribe again.
                if (m_ReferenceFrameForPitchRollHeadingBoxes != null && m_ReferenceFrameForPitchRollHeadingBoxes == uid)
                {
                    observationManager.UnSubscribeTo_RawPitchRollHeading(Chart_RawPitchRollHeadingChangedHandler);
                    m_ReferenceFrameForPitchRollHeadingBoxes = null;
                }

            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }


        /// <summary>
        /// Looks up the frame by UID and applies the frame-based rules. An unknown UID is treated
        /// like a null frame when the lookup returns null.
        /// </summary>
        public bool ShouldReferenceFrameAppearOnNavTextDisplay(ReferenceFrameUID uid)
        {
            return this.ShouldReferenceFrameAppearOnNavTextDisplay(m_MainUICore.ReferenceFrameManager.GetReferenceFrame(uid));
        }

        /// <summary>
        /// If this returns true, then the RF should appear on the Nav Text
        /// This gets called with EVERY OBSERVATION!! Try to make it quick.
        /// </summary>
        /// <param name="iRF"></param>
        /// <returns></returns>
        public bool ShouldReferenceFrameAppearOnNavTextDisplay(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            // The rules depend on the type of the UID. For a reference point the parent vehicle's
            // state decides, so the parent's flags are gathered before the type is checked.
            if (iRF == null)
            {
                return false;
            }
            ReferenceFrameUID referenceFrameUID = iRF.GetUID();
            ReferenceFrameUID parentUID = iRF.GetParentUID();
            Ixmebex.NReferenceFrame.IReferenceFrameManager referenceFrameManager = m_MainUICore.ReferenceFrameManager;

            bool iRFWantsToBeOnGPSOnly = iRF.TrackedByGPSOnly;
            bool iRFIsOnline = (iRF.GetState() == State.Tracking);
            bool iRFIsVisible = (iRF.GetCloak() == false);
            bool iRFIsNeededInSelectedFrameOfReferenceSet = this.IsReferenceFrameInSelectedFrameOfReferenceSet(iRF);

            // Defaults used when there is no parent: visible, but offline, not GPS-only and not in
            // the set. With these, a reference point without a resolvable parent never appears.
            bool ParentWantsToBeOnGPSOnly = false;
            bool ParentIsOnline = false;
            bool ParentIsVisible = true;
            bool isParentNeededInSelectedFrameOfReferenceSet = false;
            Ixmebex.NReferenceFrame.IReferenceFrame parentReferenceFrame = referenceFrameManager.GetReferenceFrame(parentUID);
            if (parentReferenceFrame != null)
            {
                ParentWantsToBeOnGPSOnly = parentReferenceFrame.TrackedByGPSOnly;
                ParentIsOnline = (parentReferenceFrame.GetState() == State.Tracking);
                ParentIsVisible = (parentReferenceFrame.GetCloak() == false);
                isParentNeededInSelectedFrameOfReferenceSet = this.IsReferenceFrameInSelectedFrameOfReferenceSet(parentReferenceFrame);
            }

            bool referenceFrameShouldAppear = false;

            if (referenceFrameUID is VehicleReferencePointReferenceFrameUID) // A Vehicle Reference point is derived from a vehicle, and might be using GAPS
            {
                if (parentUID == null)
                {
                    referenceFrameShouldAppear = false;
                }
                else
                {
                    // A reference point follows its parent vehicle. For example, if the parent is
                    // offline but tracked by GPS only, is visible and is in the set, the point
                    // appears even though it is not online itself.
                    referenceFrameShouldAppear = (isParentNeededInSelectedFrameOfReferenceSet && ParentIsVisible && (ParentIsOnline || ParentWantsToBeOnGPSOnly));
                }
            }
            else if (referenceFrameUID is VehicleReferenceFrameUID)
            {
                referenceFrameShouldAppear = (iRFIsNeededInSelectedFrameOfReferenceSet && iRFIsVisible && (iRFIsOnline || iRFWantsToBeOnGPSOnly));
            }
            else if (referenceFrameUID is BeaconDeviceUID)//BeaconUID
            {
                // A beacon with a parent appears only when its calibration state is CostType. A
                // beacon without a parent skips this check. The GPS-only flag is never considered
                // for beacons.
                bool bIsParentBeaconCalibrationStateOK = (parentUID != null) && iRF.GetBeaconCalibrationState() == BeaconCalibrationState.CostType;
                referenceFrameShouldAppear = ((parentUID == null || bIsParentBeaconCalibrationStateOK) && iRFIsNeededInSelectedFrameOfReferenceSet && iRFIsVisible && iRFIsOnline);
            }
            else if (referenceFrameUID is WayPointReferenceFrameUID)
            {
                // Waypoints ignore the online state. Only set membership and cloak matter.
                referenceFrameShouldAppear = iRFIsNeededInSelectedFrameOfReferenceSet && iRFIsVisible;
            }
            else if (referenceFrameUID is DepthThresholdReferenceFrameUID)
            {
                // Depth thresholds never appear in the navigation text. Any UID type not listed
                // here also falls through to false.
                referenceFrameShouldAppear = false;
            }
            return referenceFrameShouldAppear;
        }


        /// <summary>
        /// Finds the frame by UID and applies the frame-based rule.
        /// </summary>
        public bool ShouldDisplayShowTrackingButtonForRF(ReferenceFrameUID uid)
        {
            return this.ShouldDisplayShowTrackingButtonForRF(m_MainUICore.ReferenceFrameManager.GetReferenceFrame(uid));
        }
        
        /// <summary>
        /// True for any uncloaked vehicle, or for an uncloaked beacon that has no parent. Online
        /// state and set membership are not checked, and the frame's tracking-bar flag is ignored.
        /// </summary>
        public bool ShouldDisplayShowTrackingButtonForRF(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            if (iRF == null)
            {
                return false;
            }

            ReferenceFrameUID referenceFrameUID = iRF.GetUID();
            ReferenceFrameUID parentUID = iRF.GetParentUID();

            bool isVehicleRF = referenceFrameUID is Ixmebex.UID.VehicleReferenceFrameUID;
            bool isBeaconRF = referenceFrameUID is Ixmebex.UID.BeaconDeviceUID && parentUID == null; // Calibrated beacons shouldn't appear
            bool referenceFrameShouldBeShown = iRF.GetCloak() == false && (isVehicleRF || isBeaconRF);
            return referenceFrameShouldBeShown;
        }

        /// <summary>
        /// Returns true if the RF is visible, is a Vehicle or an uncalibrated Beacon, and is flagged to be on the NavTrackingBar
        /// </summary>
        /// <param name="iRF"></param>
        /// <returns></returns>
        public bool ShouldReferenceFrameAppearOnNavTrackingBar(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            // Applies the same type and cloak rule as ShouldDisplayShowTrackingButtonForRF, but
            // also requires the frame's own tracking-bar flag.
            if (iRF == null)
            {
                return false;
            }

            ReferenceFrameUID referenceFrameUID = iRF.GetUID();
            ReferenceFrameUID parentUID = iRF.GetParentUID();

            bool isVehicleRF = referenceFrameUID is Ixmebex.UID.VehicleReferenceFrameUID;
            bool isBeaconRF = referenceFrameUID is Ixmebex.UID.BeaconDeviceUID && parentUID == null; // Calibrated beacons shouldn't appear
            bool referenceFrameShouldBeShown = iRF.GetCloak() == false;
            
            bool iRFIsOnTrackingBar = iRF.GetIsOnTrackingBar();

            return referenceFrameShouldBeShown && (isVehicleRF || isBeaconRF) && iRFIsOnTrackingBar;
        }

        /// <summary>
        /// A null frame is never on the bar. Otherwise the check goes by its UID.
        /// </summary>
        public bool IsReferenceFrameOnNavTrackingBar(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            if(iRF == null)
            {
                return false;
            }

            return IsReferenceFrameOnNavTrackingBar(iRF.GetUID());
        }

        /// <summary>
        /// Scans the panel's buttons one by one and stops at the first UID match, so the cost grows
        /// with the number of buttons on the bar.
        /// </summary>
        public bool IsReferenceFrameOnNavTrackingBar(ReferenceFrameUID uid)
        {
            bool onTrackingBar = false;
            foreach (TrackingButton trackingButton in m_NavTrackingBarPanel.Controls)
            {
                if (trackingButton.UID == uid)//UIDs are to be passed by reference only.
                {
                    onTrackingBar = true;
                    break;
                }
            }
            return onTrackingBar;
        }

        /// <summary>
        /// Only direct children are inspected. An INS attached further down the tree is not found.
        /// The result is true as soon as one child UID is an INSDeviceUID.
        /// </summary>
        bool HasINSAttached(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            bool hasINSAttached = false;

            List<ReferenceFrameUID> children = iRF.GetChildren();

            foreach (ReferenceFrameUID childUID in children)
            {
                if (childUID is INSDeviceUID)
                {
                    hasINSAttached = true;
                    break;
                }
            }
            

            return hasINSAttached;
        }

        /// <summary>
        /// Uses the same rules as ShouldReferenceFrameAppearOnNavTextDisplay, except for beacons.
        /// On the chart, any visible, online beacon in the set appears, whatever its parent or
        /// calibration state.
        /// </summary>
        public bool ShouldReferenceFrameAppearOnNavChart(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            if (iRF == null)
            {
                return false;
            }

            ReferenceFrameUID referenceFrameUID = iRF.GetUID();
            ReferenceFrameUID parentUID = iRF.GetParentUID();
            Ixmebex.NReferenceFrame.IReferenceFrameManager referenceFrameManager = m_MainUICore.ReferenceFrameManager;

            bool iRFWantsToBeOnGPSOnly = iRF.TrackedByGPSOnly;
            bool iRFIsOnline = (iRF.GetState() == State.Tracking);
            bool iRFIsVisible = (iRF.GetCloak() == false);
            bool iRFIsNeededInSelectedFrameOfReferenceSet = this.IsReferenceFrameInSelectedFrameOfReferenceSet(iRF);

            bool ParentWantsToBeOnGPSOnly = false;
            bool ParentIsOnline = false;
            bool ParentIsVisible = true;
            bool isParentNeededInSelectedFrameOfReferenceSet = false;
            // The parent's flags are only used in the reference-point case below. For other types
            // they are computed but have no effect.
            Ixmebex.NReferenceFrame.IReferenceFrame parentReferenceFrame = referenceFrameManager.GetReferenceFrame(parentUID);
            if (parentReferenceFrame != null)
            {
                ParentWantsToBeOnGPSOnly = parentReferenceFrame.TrackedByGPSOnly;
                ParentIsOnline = (parentReferenceFrame.GetState() == State.Tracking);
                ParentIsVisible = (parentReferenceFrame.GetCloak() == false);
                isParentNeededInSelectedFrameOfReferenceSet = this.IsReferenceFrameInSelectedFrameOfReferenceSet(parentReferenceFrame);
            }

            bool referenceFrameShouldAppear = false;
     
            if (referenceFrameUID is VehicleReferencePointReferenceFrameUID) // A Vehicle Reference point is derived from a vehicle, and might be using GAPS
            {
                if (parentUID == null)
                {
                    referenceFrameShouldAppear = false;
                }
                else
                {
                    referenceFrameShouldAppear = (isParentNeededInSelectedFrameOfReferenceSet && ParentIsVisible && (ParentIsOnline || ParentWantsToBeOnGPSOnly));
                }
            }
            else if (referenceFrameUID is VehicleReferenceFrameUID)
            {
                referenceFrameShouldAppear = (iRFIsNeededInSelectedFrameOfReferenceSet && iRFIsVisible && (iRFIsOnline || iRFWantsToBeOnGPSOnly));
            }
            else if (referenceFrameUID is BeaconDeviceUID)//BeaconUID
            {
                // Unlike the navigation-text rule, there is no parent or CostType condition here.
                // A beacon with a parent that is not calibrated therefore can appear on the chart
                // while staying off the navigation text.
                referenceFrameShouldAppear = (iRFIsNeededInSelectedFrameOfReferenceSet && iRFIsVisible && iRFIsOnline);
            }
            else if (referenceFrameUID is WayPointReferenceFrameUID)
            {
                referenceFrameShouldAppear = (iRFIsNeededInSelectedFrameOfReferenceSet && iRFIsVisible);
            }
            else if (referenceFrameUID is DepthThresholdReferenceFrameUID)
            {
                referenceFrameShouldAppear = false;
            }
            return referenceFrameShouldAppear;
        }

        /// <summary>
        /// Returns false for a null frame, for a missing manager or for a missing subscribed list.
        /// </summary>
        public bool IsReferenceFrameInSelectedFrameOfReferenceSet(Ixmebex.NReferenceFrame.IReferenceFrame iRF)
        {
            if (iRF == null)
            {
                return false;
            }

            Ixmebex.NReferenceFrame.IReferenceFrameManager referenceFrameManager = m_MainUICore.ReferenceFrameManager;

            if (referenceFrameManager == null)
            {
                return false;
            }

            bool referenceFrameIsInSelectedFrameOfReferenceSet = false;

            // check if iRF belongs to an array
            List<ReferenceFrameUID> fORSSubcribedToiRFList = GetCurrentlySubscribedToFrameOfReferenceSet();
            // A frame is in the set when its UID is listed directly, or when it is a direct child
            // of an array listed in the set. For example, if the set holds array A with children
            // B1 and B2, passing B2 returns true.
            if (fORSSubcribedToiRFList != null)
            {
                ReferenceFrameUID inputUID = iRF.GetUID();

                // The inner break only leaves the child loop, so scanning goes on, but the result
                // cannot go back to false once set.
                foreach (ReferenceFrameUID uid in fORSSubcribedToiRFList)
                {
                    if (uid == inputUID)
                    // if the iRF is in the selected FORSet, then no further processing is required
                    {
                        referenceFrameIsInSelectedFrameOfReferenceSet = true;
                        break;
                    }
                    else if (uid is ArrayReferenceFrameUID)
                    // if the uid is an array, then check if the iRF belongs to it
                    {
                        // Arrays that the manager cannot resolve are skipped without error.
                        Ixmebex.NReferenceFrame.IReferenceFrame iRFFORSToTest = referenceFrameManager.GetReferenceFrame(uid);
                        if (iRFFORSToTest != null)
                        {
                            foreach (ReferenceFrameUID childUID in iRFFORSToTest.GetChildren())
                            {
                                if (childUID == inputUID)
                                {
                                    referenceFrameIsInSelectedFrameOfReferenceSet = true;
                                    break;
                                }
                            }
                        }
                    }//if (uid is ArrayReferenceFrameUID)
                }//foreach
            }//if(fORSSubcribedToiRFList != null)
            return referenceFrameIsInSelectedFrameOfReferenceSet;
        }

        //--------------------------
        //
        // Menu Items
        //
        //--------------------------
               
        private bool ShiftKeyIsDown()
        {

            // ModifierKeys reads the keyboard state at the moment of the call, not the state
            // captured when the triggering event was raised.
            bool bShiftDown = false;
            // Check for Shift
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                bShiftDown = true;
            }

            return bShiftDown;
        }

        private bool CtrlKeyIsDown()
        {
            bool bCtrlDown = false;
            // Check for Control
            if ((ModifierKeys & Keys.Control) == Keys.Control)
            {
                bCtrlDown = true;
            }

            return bCtrlDown;
        }


        /// <summary>
        /// Uses the WPF Keyboard class. D1 is the 1 key on the main row, so the numeric-keypad 1
        /// does not count.
        /// </summary>
        private bool ONE_KeyIsDown()
        {
            bool bOneDown =
            System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.D1);

            return bOneDown;
        }

        /// <summary>
        /// Forwards to the beacon table button handler, which is called here with null sender and
        /// null args.
        /// </summary>
        private void viewBeaconsMenuItem_Click(object sender, EventArgs e)
        {
            viewBeaconTableButton_Click(null, null);
        }

        //--------------------------
        //
        // Child Forms
        //
        //--------------------------

        Point GetOffScreenPointAtBottomRight()
        {
            // Takes the largest right and bottom edges over all screens' working areas and adds
            // 100 to each. For example, two side-by-side screens with working areas 1920×1040 give
            // (3940, 1140). That point is past every screen, so a form placed there is not
            // visible.
            int maxX = 0; 
            int maxY=0;
            foreach(Screen screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.Right > maxX)
                {
                    maxX = screen.WorkingArea.Right;
                }
                if (screen.WorkingArea.Bottom > maxY)
                {
                    maxY = screen.WorkingArea.Bottom;
                }            
            }
            return new Point(maxX+100, maxY+100);
        }

        /// <summary>
        /// Saves the child form's settings on every close. A force-closeable form is unsubscribed,
        /// except during system shutdown. Any other form only gets a log entry saying it is being
        /// hidden.
        /// </summary>
        void SpecialChildForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            BaseForm form = sender as BaseForm;
            if (form != null)
            {
                this.SaveChildFormSettings(form);

                if (form.ForceCloseAlwaysOpenForm)
                {
                    // Unsubscribing is skipped during system shutdown.
                    if (!m_bSystemShuttingDown)
                    {
                        form.UnSubscribe();
                    }
                }
                else
                {
                    LogUserTransaction(form.Text + " is being Hidden");
                }
            }
        }

        /// <summary>
        /// Clears the chart and the navigation text first, then closes every WPF child window and
        /// every other open form except this one. An exception is logged, and the remaining windows
        /// are then not closed.
        /// </summary>
        void CloseUIBeforeShutdown()
        {
            try
            {
                Chart_RemoveAllObjects();
                m_NavTextManager.RemoveAllGroups();

                // The windows are copied to a list before closing, so a close handler that changes
                // m_ChildWpfWindows cannot break the enumeration.
                List<BaseWindow> childWpfWindowsToClose = new List<BaseWindow>();

                foreach ( BaseWindow wpfWindows in m_ChildWpfWindows.Values )
                {
                    childWpfWindowsToClose.Add( wpfWindows) ; 
                }

                foreach (BaseWindow wpfWindow in childWpfWindowsToClose)
                {
                    wpfWindow.Close();
                }

                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f != this && !f.IsDisposed)
                    {
                        if (f is BaseForm)
                        {
                            // EventsViewerForm and PlayPauseButton are closed through
                            // ThreadSafeClose. Other BaseForms and plain forms get a direct Close.
                            if (f is EventsViewerForm)
                            {
                                (f as EventsViewerForm).ThreadSafeClose();
                            }
                            else
                            {
                                (f as BaseForm).Close();
                            }
                        }
                        else if (f is PlayPauseButton)
                        {
                            (f as PlayPauseButton).ThreadSafeClose();
                        }
                        else
                        {
                            f.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Reads the child-form elements from the job XML. Each element marked RestoreOnStartup is
        /// reopened by calling the menu or button handler a user would click.
        /// </summary>
        void RestoreChildForms()
        {
            List<XmlElement> childFormElements = GetChildFormElementsFromJobXMLDOM();

            //reverse order, so that alarms is subscribed last, which is the most important, and will get the alarms observations first on the stack

            for (int i = childFormElements.Count - 1; i >= 0; i--)
            {
                XmlElement  child = childFormElements[i];
                // The attribute defaults to false when missing, so elements without it are never
                // restored.
                if (XMLHelper.LoadAttribute(child, "RestoreOnStartup", false))
                {
                    // ClassName is compared with the full type name from typeof().ToString(), for
                    // example "Ixmebex.UITools.CommsViewerForm". An empty or unknown name matches
                    // no branch and is ignored.
                    string className = XMLHelper.LoadAttribute(child, "ClassName", string.Empty);

                    if (className == typeof(Ixmebex.UITools.AlarmsViewerForm).ToString())
                    {
                        alarmsHistoryViewerMenuItem_Click(this, EventArgs.Empty);
                    }
                    else if (className == typeof(Ixmebex.UITools.EventsViewerForm).ToString())
                    {
                        eventsHistoryViewerMenuItem_Click(this, EventArgs.Empty);
                    }
                    else if (className == typeof(Ixmebex.UITools.CommsViewerForm).ToString())
                    {
                        commsMenuItem_Click(this, EventArgs.Empty);
                    }
                    else if (className == typeof(Ixmebex.UIControls.NavJobEditorForm).ToString())
                    {
                        editJobMenuItem_Click(this, EventArgs.Empty);
                    }
                    else if (className == typeof(Ixmebex.UIControls.MRAMS).ToString())
                    {
                        MRAMsMenuItem_Click(this, EventArgs.Empty);
                    }
                    else if (className == typeof(Ixmebex.BeaconSetup.BeaconTableWindow).ToString())
                    {
                        viewBeaconTableButton_Click(this, EventArgs.Empty);
                    }
                    else if (className == typeof(Ixmebex.WpfControls.ERAWindow).ToString())
                    {
                        viewERAMenuItem_Click(this, EventArgs.Empty);
                    }
                    else if (className == typeof(Ixmebex.UIControls.CommsPortWindow).ToString())
                    {
                        viewCommsTableMenuItem_Click(this, EventArgs.Empty);
                    }
                    else if (className == typeof(Ixmebex.WpfControls.QuickTrackToolWindow).ToString())
                    {
                        viewQuickTrackToolMenuItem_Click(this, EventArgs.Empty);
                    }
                }
            }//for

        }//RestoreChildForms()

    }//class MainUIForm
}//namespace Ixmebex.UI
