/*
 * Receives batched event lists from the positioning and device subsystems and turns them into
 * chart and text display updates on the UI thread. Each public handler first checks whether it is
 * running on the UI thread; if not, it posts itself back through FormHelper.BeginInvoke with the
 * same arguments and returns. Each handler then casts every entry in the batch to the one
 * EventArgs type it handles and skips the others. The handlers share form state: the chart's
 * subscribed frame, the frame used for the pitch/roll/heading boxes, the last acoustic and INS
 * positions and timestamps, and one-shot zoom flags. The availability handler switches the
 * selected frame of reference away from the world frame when it is lost and back when it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Filters;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.SystemManager;
using Ixmebex.NReferenceFrame;

namespace Ixmebex.UI
{
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        #region Handlers......

        /// <summary>
        /// Moves the chart backdrop using world-frame positions, but only while the chart is
        /// subscribed to a frame other than the world frame. Unlike the other position handlers, it
        /// has no subscription-permission gate.
        /// </summary>
        public void ChartAcousticWorldReferenceFramePositionChangedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            try
            {
                // Events can arrive on a worker thread, and controls may only be touched on the UI
                // thread. The call is re-posted asynchronously and this invocation returns, so all
                // the work below runs on the UI thread.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(ChartAcousticWorldReferenceFramePositionChangedHandler),
                        new object[] { sender, eaList });
                    return;
                }
                foreach (EventArgs ea in eaList)
                {
                    BufferedReferenceFramePositionChangedEventArgs e = ea as BufferedReferenceFramePositionChangedEventArgs;

                    if (e != null)
                    {
                        bool bDraw = false;
                        // In the world frame the backdrop does not need repositioning relative to
                        // the chart frame, so world-frame batches are ignored entirely.
                        if (m_ChartCurrentlySubscribedToFrameOfReference != m_WorldUID)
                        {
                            foreach (IDataItem observation in e.PositionUpdates)
                            {
                                if (observation is IGridPositionObs)
                                {
                                    IGridPositionObs gridPositionObs = observation as IGridPositionObs;

                                    // Accepts only the Kalman-filtered position of the world frame
                                    // expressed in the chart's current frame, and only when both X
                                    // and Y are valid. For example, an observation whose parent is
                                    // the chart frame but whose X is invalid is skipped.
                                    if (gridPositionObs.ParentUID == m_ChartCurrentlySubscribedToFrameOfReference &&
                                        gridPositionObs.SourceUID == m_WorldUID &&
                                        gridPositionObs.XValid &&
                                        gridPositionObs.YValid &&
                                        gridPositionObs.FilterUID == m_KalmanUID)
                                    {
                                        // When backdrops are unsupported, the scan stops at the
                                        // first match without drawing. Later observations in the
                                        // batch are never examined.
                                        if (!ProductSettings.SupportsBackdrops)
                                        {
                                            break;
                                        }
                                        Chart_UpdateBackdropPosition(gridPositionObs);
                                        bDraw = true;

                                        // Only the first matching observation in a batch moves the
                                        // backdrop; any later matches are ignored.
                                        break;
                                    }
                                }
                            }
                            if (bDraw)
                            {
                                Chart_Refresh();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Feeds acoustic positions and headings into the chart. It also tracks the acoustic
        /// position of the vehicle whose frame drives the pitch/roll/heading boxes, and performs
        /// the one-time zoom-to-fit or the offset redefinition after a frame change.
        /// </summary>
        public void ChartAcousticReferenceFramePositionChangedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            //Check subscription permissions first before doing anything
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_ChartAcousticReferenceFramePositionChangedHandler"))
            {
                return;
            }

            try
            {
                // As in the other handlers, the permission check above runs again when the
                // re-posted call arrives on the UI thread.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(ChartAcousticReferenceFramePositionChangedHandler),
                        new object[] { sender, eaList });
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    BufferedReferenceFramePositionChangedEventArgs e = ea as BufferedReferenceFramePositionChangedEventArgs;
                    if (e != null)
                    {
                        // Only the last matching argument object in the batch remains stored after
                        // the loop.
                        m_LastChartAcousticReferenceFramePositionChangedEventArgs = e;
                        bool bDraw = false;
                        foreach (IDataItem observation in e.PositionUpdates)
                        {
                            if (observation is IGridPositionObs)
                            {
                                // Every grid position, whatever its filter, is drawn; the filter
                                // restriction below applies only to the acoustic/INS delta
                                // tracking.
                                Chart_UpdatePositions(observation as IGridPositionObs);
                                bDraw = true;

                                IGridPositionObs obs = observation as IGridPositionObs;

                                ReferenceFrameUID rfUID = obs.ParentUID;

                                // The dictionary is only overwritten, never added to, so a vehicle
                                // frame must already have a key for its acoustic position to be
                                // tracked. Both the Kalman filter and a parent frame equal to the
                                // pitch/roll/heading frame are required.
                                if (rfUID != null &&
                                    rfUID == m_ReferenceFrameForPitchRollHeadingBoxes &&
                                    obs.FilterUID == m_KalmanUID
                                    && m_LastAcouticPositionOfINSParentVehicle.ContainsKey(m_ReferenceFrameForPitchRollHeadingBoxes))
                                {
                                    m_LastAcouticPositionOfINSParentVehicle[m_ReferenceFrameForPitchRollHeadingBoxes] = obs.Vector;
                                    m_LastAcousticPositionUpdateTimeStamp = TimeProvider.ConvertToPCInstrumentTime(obs.TimeStamp);
                                    // Recomputes the chart's acoustic-versus-INS difference using
                                    // this observation's timestamp. The INS passthrough handler
                                    // makes the same call, so whichever source updates last
                                    // triggers the recalculation.
                                    Chart_UpdateINSVehicleAcousticINSDelta(obs.TimeStamp);
                                    bDraw = true;
                                }
                            }
                            else if (observation is IHeadingObs)
                            {
                                // Heading updates do not set bDraw, so a batch containing only
                                // headings redraws here only through the zoom or offset branches
                                // below.
                                Chart_UpdateHeadings(observation as IHeadingObs);
                            }
                        }
                        // The branches are exclusive and checked in order. The first positioning
                        // update zooms to fit once, unless the chart position came from loaded
                        // XML. Otherwise, a pending frame-of-reference change redefines the offset
                        // and clears its flag. Otherwise, a plain refresh happens if positions
                        // changed. In the first two branches Chart_Refresh is not called here.
                        if (m_bPositioningUpdateOccurred &&
                            !m_bFirstZoomToFitOccurred &&
                            !m_bChartPositionDefinedOnLoadXML)
                        {
                            Chart_ZoomToFit();
                            // Setting this flag makes the zoom-to-fit a one-time action for the
                            // life of the form, unless something else resets it.
                            m_bFirstZoomToFitOccurred = true;
                        }
                        else if (m_bPositioningUpdateOccurred &&
                            m_bRedefineChartOffsetAfterFrameOfReferenceChangeOccurred)
                        {
                            Chart_RedefineChartOffsetAfterFrameOfReferenceChangeOccurred();
                            m_bRedefineChartOffsetAfterFrameOfReferenceChangeOccurred = false;
                        }
                        else if (bDraw)
                        {
                            Chart_Refresh();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Sends the latest Kalman-filtered and INS passthrough positions, one per parent frame, to
        /// the navigation text display.
        /// </summary>
        public void TextAcousticReferenceFramePositionChangedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            //Check subscription permissions first before doing anything
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_TextAcousticReferenceFramePositionChangedHandler"))
            {
                return;
            }

            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(TextAcousticReferenceFramePositionChangedHandler),
                        new object[] { sender, eaList });
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    BufferedReferenceFramePositionChangedEventArgs e = ea as BufferedReferenceFramePositionChangedEventArgs;

                    if (e != null)
                    {
                        // When the world-frame display format is not Grid, world-frame entries are
                        // taken as latitude/longitude observations instead of grid positions.
                        // Kalman entries are sent first, then INS passthrough entries.
                        foreach (IDataItem gridPositionObservation in GetMostRecentGridPositionObservationsWithFilterType(e.PositionUpdates, m_KalmanUID, WorldFramePositionDisplayFormat.Metres != DisplayUnits.CurrentWorldFramePositionDisplayFormat))
                        {
                            m_NavTextManager.UpdateTextData(gridPositionObservation);
                        }

                        foreach (IDataItem gridPositionObservation in GetMostRecentGridPositionObservationsWithFilterType(e.PositionUpdates, m_InsPassThroughUID, WorldFramePositionDisplayFormat.Metres != DisplayUnits.CurrentWorldFramePositionDisplayFormat))
                        {
                            m_NavTextManager.UpdateTextData(gridPositionObservation);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Mirrors the acoustic chart handler for INS passthrough positions. There is no filter-UID
        /// check, and no zoom-to-fit or offset step, so drawing depends only on bDraw.
        /// </summary>
        public void ChartINSPassthroughReferenceFramePositionChangedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            //Check subscription permissions first before doing anything
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_ChartINSPassthroughReferenceFramePositionChangedHandler"))
            {
                return;
            }

            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(ChartINSPassthroughReferenceFramePositionChangedHandler),
                        new object[] { sender, eaList });
                    return;
                }
                foreach (EventArgs ea in eaList)
                {
                    BufferedReferenceFramePositionChangedEventArgs e = ea as BufferedReferenceFramePositionChangedEventArgs;
                    if (e != null)
                    {
                        bool bDraw = false;
                        foreach (IDataItem observation in e.PositionUpdates)
                        {
                            if (observation is IGridPositionObs)
                            {
                                Chart_UpdatePositions(observation as IGridPositionObs);
                                bDraw = true;

                                IGridPositionObs obs = observation as IGridPositionObs;

                                ReferenceFrameUID rfUID = obs.ParentUID;

                                // The INS position is stored only for a vehicle frame already
                                // present as a key; any filter source is accepted here.
                                if (rfUID != null &&
                                  rfUID == m_ReferenceFrameForPitchRollHeadingBoxes
                                  && m_LastINSPositionOfINSParentVehicle.ContainsKey(m_ReferenceFrameForPitchRollHeadingBoxes))
                                {
                                    m_LastINSPositionOfINSParentVehicle[m_ReferenceFrameForPitchRollHeadingBoxes] = obs.Vector;
                                    m_LastINSPositionUpdateTimeStamp = TimeProvider.ConvertToPCInstrumentTime(obs.TimeStamp);
                                    Chart_UpdateINSVehicleAcousticINSDelta(obs.TimeStamp);
                                    bDraw = true;
                                }
                            }

                            else if (observation is IHeadingObs)
                            {
                                Chart_UpdateHeadings(observation as IHeadingObs);
                            }
                        }
                        if (bDraw)
                        {
                            Chart_Refresh();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Text-only counterpart for INS passthrough positions, using the same one-per-parent
        /// selection and lat/long switch as the acoustic text handler.
        /// </summary>
        public void TextINSPassthroughReferenceFramePositionChangedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            //Check subscription permissions first before doing anything
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_TextINSPassthroughReferenceFramePositionChangedHandler"))
            {
                return;
            }

            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(TextINSPassthroughReferenceFramePositionChangedHandler),
                        new object[] { sender, eaList });
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    BufferedReferenceFramePositionChangedEventArgs e = ea as BufferedReferenceFramePositionChangedEventArgs;

                    if (e != null)
                    {
                        foreach (IDataItem gridPositionObservation in GetMostRecentGridPositionObservationsWithFilterType(e.PositionUpdates,
                            m_InsPassThroughUID,
                            WorldFramePositionDisplayFormat.Metres != DisplayUnits.CurrentWorldFramePositionDisplayFormat))
                        {
                            m_NavTextManager.UpdateTextData(gridPositionObservation);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Passes each raw INS device observation straight to the navigation text manager, without
        /// any position filtering.
        /// </summary>
        public void INSDeviceObservationsHandler(object sender, IList<EventArgs> eaList)
        {
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_INSDeviceObservationsHandler"))
            {
                return;
            }
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(INSDeviceObservationsHandler),
                        new object[] { sender, eaList });
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    DeviceObservationEventArgs e = ea as DeviceObservationEventArgs;

                    if (e != null)
                    {
                        m_NavTextManager.UpdateINSDeviceObservations(e);
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reduces a batch to the newest accepted observation per ParentUID, keeping only those
        /// whose FilterUID equals filterType. When bGetLatLong is true, world-sourced entries must
        /// be ILatLongObs and world-sourced grid positions are dropped. All other sources must be
        /// IGridPositionObs. For example, entries for parent P at times 5 then 3 keep the one at
        /// time 5.
        /// </summary>
        private List<IDataItem> GetMostRecentGridPositionObservationsWithFilterType(
            List<IDataItem> positionUpdates,
            DataObjectUID filterType,
            bool bGetLatLong = false)
        {
            //Get a subset of positionUpdates to contain only the most recent position per vehicle/slant, using dataitem.FilterUID == input filterType
            List<IDataItem> positionUpdatesNew = new List<IDataItem>();
            try
            {
                //Get only most recent observation for each vehicle/slant reference frame
                foreach (IDataItem positionUpdate in positionUpdates)
                {
                    bool bAddThisObservationToList = false;
                    // A world-sourced observation never reaches the grid test when bGetLatLong is
                    // true, because the else-if is skipped.
                    if (bGetLatLong && positionUpdate.SourceUID is WorldReferenceFrameUID)
                    {
                        if (positionUpdate is ILatLongObs)
                        {
                            bAddThisObservationToList = true;
                        }
                    }
                    else if (positionUpdate is IGridPositionObs)
                    {
                        bAddThisObservationToList = true;
                    }

                    if (bAddThisObservationToList && positionUpdate.FilterUID == filterType)
                    {

                        IDataItem similarObservation = null;
                        //Look for parent component in observation list already
                        foreach (IDataItem dataItem in positionUpdatesNew)
                        {
                            // Matching is by ParentUID only, with a linear scan, so a batch of n
                            // accepted items costs on the order of n squared comparisons.
                            if (positionUpdate.ParentUID == dataItem.ParentUID)
                            {
                                similarObservation = dataItem;
                                break;
                            }
                        }

                        //Update list: Add new observation if we don't already have it, or replace it if it's newer
                        if (similarObservation == null)
                        {
                            //If this parent component doesn't have any observations
                            positionUpdatesNew.Add(positionUpdate);
                        }
                        else if (positionUpdate.TimeStamp >= similarObservation.TimeStamp)
                        {
                            //If this parent component already has observations and this is newer.
                            positionUpdatesNew.Remove(similarObservation);
                            // The replacement moves to the end of the list, so output order
                            // follows the position of each parent's latest accepted entry. Because
                            // the comparison is >=, a later entry with an equal timestamp replaces
                            // the earlier one.
                            positionUpdatesNew.Add(positionUpdate);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception, whatever was collected up to that point is returned rather than
                // an empty list.
                WindowsEvent.Log(ex);
            }

            return positionUpdatesNew;
        }

        /// <summary>
        /// Reacts to the world frame becoming unavailable or available again, but only while a job
        /// is loaded. This check happens before the thread marshalling.
        /// </summary>
        public void ReferenceFrameAvailabilityHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            if (m_LocalJobState != JobState.Loaded)
            {
                return;
            }
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(
                        this,
                        new BaseSuperDelegate(ReferenceFrameAvailabilityHandler),
                        new object[] { sender, eaList });
                    return;
                }
                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameAvailabilityEventArgs e = ea as ReferenceFrameAvailabilityEventArgs;
                    if (e != null)
                    {

                        if (e.WorldRefFrameAvailable == false)
                        {
                            m_bWorldReferenceFrameAvailable = false;

                            // The fallback frame is the first DP waypoint frame in the filtered
                            // tree, or otherwise the top-level parent of the frame named in the
                            // event.
                            ReferenceFrameUID referenceFrame = GetNextValidReferenceFrame(e);

                            if (referenceFrame != null &&
                                referenceFrame != m_PreviousSelectedReferenceFrame)
                            {
                                // With nothing selected in the combo, the world frame is
                                // remembered so it can be restored once the world frame becomes
                                // available again.
                                if (this.m_FrameOfReferenceCombo.Model.GetSelectedReferenceFrame() == null)
                                {
                                    //Store world as previous frame of reference if nothing currently selected in Frame of reference combo box
                                    m_PreviousSelectedReferenceFrame = new WorldReferenceFrameUID();
                                }

                                // A switch happens only when the current selection is not in the
                                // filtered positioning tree and differs from the fallback. A null
                                // selection never matches a tree entry, so it always counts as
                                // invalid.
                                if (!IsValidReferenceFrame(this.m_FrameOfReferenceCombo.Model.GetSelectedReferenceFrame()) &&
                                    this.m_FrameOfReferenceCombo.Model.GetSelectedReferenceFrame() != referenceFrame)
                                {
                                    // The displays are switched first. The combo model then
                                    // records the same frame as both current and next-update
                                    // choice, and Update redraws the combo.
                                    UpdateOnSelectedFrameOfReferenceChanged(referenceFrame);
                                    this.m_FrameOfReferenceCombo.Model.SetSelectedFrameOfReference(referenceFrame, false);
                                    this.m_FrameOfReferenceCombo.Model.FrameOfReferenceToUseAfterNextUpdate = referenceFrame;
                                    this.m_FrameOfReferenceCombo.Update();
                                }
                            }
                        }
                        else
                        {
                            // Acts only on the transition from unavailable to available, so
                            // repeated "available" events do not re-select a frame.
                            if (m_bWorldReferenceFrameAvailable == false && e.WorldRefFrameAvailable)
                            {
                                m_bWorldReferenceFrameAvailable = true;

                                if (m_PreviousSelectedReferenceFrame != null)
                                {
                                    //Switch back to previously selected frame
                                    UpdateOnSelectedFrameOfReferenceChanged(m_PreviousSelectedReferenceFrame);
                                    this.m_FrameOfReferenceCombo.Model.SetSelectedFrameOfReference(m_PreviousSelectedReferenceFrame, false);
                                    this.m_FrameOfReferenceCombo.Model.FrameOfReferenceToUseAfterNextUpdate = m_PreviousSelectedReferenceFrame;
                                    this.m_FrameOfReferenceCombo.Update();
                                    // Clearing the remembered frame means the next loss of the
                                    // world frame starts fresh.
                                    m_PreviousSelectedReferenceFrame = null;
                                }
                                else
                                {
                                    // With no remembered frame, the display falls back to the
                                    // world frame itself.
                                    WorldReferenceFrameUID referenceFrame = new WorldReferenceFrameUID();
                                    UpdateOnSelectedFrameOfReferenceChanged(referenceFrame);
                                    this.m_FrameOfReferenceCombo.Model.SetSelectedFrameOfReference(referenceFrame, false);
                                    this.m_FrameOfReferenceCombo.Model.FrameOfReferenceToUseAfterNextUpdate = referenceFrame;
                                    this.m_FrameOfReferenceCombo.Update();
                                    m_PreviousSelectedReferenceFrame = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns true if the frame appears in any root path of the filter manager's filtered
        /// positioning tree. The tree is fetched anew on every call.
        /// </summary>
        private bool IsValidReferenceFrame(ReferenceFrameUID referenceFrame)
        {
            PositioningTreeChangedEventArgs filteredPositioningStructure = m_MainUICore.FilterManager.GetPositioningTree();
            bool exists = false;
            foreach (List<ReferenceFrameUID> pathToRoot in filteredPositioningStructure.FilteredPositioningTree)
            {
                // FirstOrDefault returns null both for "not found" and for a null match, so a null
                // frame is never reported as valid.
                if (pathToRoot.FirstOrDefault(x => x == referenceFrame) != null)
                {
                    exists = true;
                    break;
                } 
            }
            return exists;
        }

        /// <summary>
        /// Picks the first DP waypoint frame found when scanning the root paths in tree order. For
        /// example, paths [A, DP1, World] and [B, World] give DP1. If no path has one, it asks the
        /// reference frame manager for the top-level parent of the event's UID.
        /// </summary>
        private ReferenceFrameUID GetNextValidReferenceFrame(ReferenceFrameAvailabilityEventArgs referenceFrameAvailabilityEventArgs)
        {
            /*Ckecheck the reference frame path. If it has any DP Waypoint as parent, then that is checked and will set that as the picked refernce frame
             * If there is no DP waypoints found, then go with the default option which as for now the top level parent.*/
            ReferenceFrameUID referenceFrame = null;

            PositioningTreeChangedEventArgs filteredPositioningStructure = m_MainUICore.FilterManager.GetPositioningTree();
            ReferenceFrameUID dpWaypointReferenceFrame = null; //Reference frame of the DP waypoint
            //Check if any of the path to the roots have a DPWaypoint parent
            foreach (List<ReferenceFrameUID> pathToRoot in filteredPositioningStructure.FilteredPositioningTree)
            {
                ReferenceFrameUID first = pathToRoot.FirstOrDefault(x => x is DPRefWayPointReferenceFrameUID);
                if (first != null)
                {
                    dpWaypointReferenceFrame = first;
                    break;
                }
            }

            if (dpWaypointReferenceFrame != null)
            {
                referenceFrame = dpWaypointReferenceFrame;
            }
            else
            {
                referenceFrame = m_UISubscriptionHub.ReferenceFrameManager.GetTopLevelParent(referenceFrameAvailabilityEventArgs.UID);
            }

            return referenceFrame;
        }

        /// <summary>
        /// Applies each user-selected frame change in the batch in order, so the last one wins. It
        /// has no permission gate or exception handling of its own.
        /// </summary>
        public void SelectedFrameOfReferenceChangedHandler(
            object sender,
            IList<EventArgs> eaList)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(
                    this,
                    new BaseSuperDelegate(SelectedFrameOfReferenceChangedHandler),
                    new object[] { sender, eaList });
                return;
            }

            foreach (EventArgs ea in eaList)
            {
                SelectedReferenceFrameChangedEventArgs e = ea as SelectedReferenceFrameChangedEventArgs;
                if (e != null)
                {
                    UpdateOnSelectedFrameOfReferenceChanged(e.NewlySelectedReferenceFrame);
                }
            }
        }
        #endregion
    }
}
