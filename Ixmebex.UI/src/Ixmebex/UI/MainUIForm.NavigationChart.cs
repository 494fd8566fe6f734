/*
 * Builds the navigation chart control, places it in the form, and keeps it in step with the
 * reference frame manager and tracking observations. CreateW7Chart must run first, because the
 * other members reach the chart through m_W7Chart and most of them do nothing while it is null.
 * Chart events flow back in: creating or dragging a waypoint writes its position into the
 * reference frame manager, while zoom, pin and interaction events save job-specific view settings.
 * Observations flow out: positions and headings go by filter UID to primary or additional chart
 * markers, and a staleness check empties the heading, pitch, roll and INS-difference read-outs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Media;
using Microsoft.Win32;
using Ixmebex.Filters;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Tracking;
using Ixmebex.UIControls;
using Ixmebex.UID;
using UnitValue = Ixmebex.UIControls.UnitValue;


namespace Ixmebex.UI
{
    public partial class MainUIForm : Ixmebex.UIControls.BaseForm, IMainUIHost, IUserTransactionLog
    {

#region GUI Overrides

#region W7 Chart Wrapper
        /// <summary>
        /// Creates the chart inside suspended layout so all its properties apply in one layout
        /// pass, docks it to fill the second panel of the split container, and subscribes to its
        /// core events only after it has been placed.
        /// </summary>
        private void CreateW7Chart()
        {
            SuspendLayout();
                this.m_W7Chart = new NavChart();
                // Must do this prior to CAD loading so the units are right!
                m_W7Chart.InjectGeodesyInterface(new GeodesyHelper(m_MainUICore.GeodesyManager));
                this.m_W7Chart.UserTransactionLog = this;
                this.m_W7Chart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
                this.m_W7Chart.BackColor = System.Drawing.Color.Black;
                this.m_W7Chart.Dock = System.Windows.Forms.DockStyle.Fill;
                this.m_W7Chart.Location = new System.Drawing.Point(0, 0);
                this.m_W7Chart.Name = "m_W7Chart";
                this.m_W7Chart.Size = new System.Drawing.Size(984, 844);
                this.m_W7Chart.TabIndex = 0;
                this.m_Chart_EverythingElse_SplitCont.Panel2.Controls.Add(m_W7Chart);
            ResumeLayout(false);
            PerformLayout();

            // Created and moved objects update waypoint frames; the other three events only
            // persist the chart's view state.
            m_W7Chart.ChartCore.ObjectCreatedEvent += new D2DChartCore.ObjectCreatedDelegate(m_W7Chart_ChartCore_ObjectCreatedEvent);
            m_W7Chart.ChartCore.ObjectMovedEvent += new D2DChartCore.ObjectMovedDelegate(m_W7Chart_ChartCore_ObjectMovedEvent);
            m_W7Chart.ChartCore.ContextMenuEvent += new D2DChartCore.ContextMenuDelegate(m_W7Chart_ChartCore_ContextMenuEvent);
            m_W7Chart.ChartCore.UIInteractionCompleteEvent += ChartCore_UIInteractionCompleteEvent;
            m_W7Chart.ChartCore.ZoomChangeEvent += ChartCore_ZoomChangeEvent;
            m_W7Chart.ChartCore.PinnedObjectChangedEvent += ChartCore_PinnedObjectChangedEvent;
        }

        
        /// <summary>
        /// Pinning or unpinning an object changes job-specific view state, so that state is saved
        /// straight away.
        /// </summary>
        void ChartCore_PinnedObjectChangedEvent(long uid, ObjectType type)
        {
            SaveJobSpecificMainFormSettingsToLocalDOM();
        }
        
        /// <summary>
        /// Saves after every zoom change, so the stored zoom follows the chart without a separate
        /// save step.
        /// </summary>
        void ChartCore_ZoomChangeEvent(System.Drawing.Point zoomPoint, float pixelsPerUnits)
        {
            SaveJobSpecificMainFormSettingsToLocalDOM();
        }

        /// <summary>
        /// Any completed mouse interaction, whatever its mode, triggers the same save.
        /// </summary>
        void ChartCore_UIInteractionCompleteEvent(UIMode interactionCompleted)
        {
            SaveJobSpecificMainFormSettingsToLocalDOM();
        }
        
        /// <summary>
        /// Treats an object drawn on the chart as a new waypoint. The waypoint frame is created
        /// only when the chart's subscribed frame can be positioned in a world frame (checked
        /// first) or an array frame, and only on the redundancy master. Each refusal shows a
        /// dialog. When m_MainUICore or its reference frame manager is null, the request is dropped
        /// silently.
        /// </summary>
        void m_W7Chart_ChartCore_ObjectCreatedEvent(ObjectType type, Point2D modelUnits)
        {
            // First check we are tracking with an array or GNSS, else we cannot allow WayPoints
            if (m_MainUICore != null)
            {
                IReferenceFrameManager iRefFrameManager = m_MainUICore.ReferenceFrameManager;
                if (iRefFrameManager != null)
                {
                    ReferenceFrameUID worldOrArrayUID = null;
                    bool validUID = false;
                    
                    // With no subscribed frame there is nothing to measure modelUnits from, so
                    // creation is refused.
                    if (m_ChartCurrentlySubscribedToFrameOfReference != null)
                    {
                        ReferenceFrameUID uidToTest = m_ChartCurrentlySubscribedToFrameOfReference;
                        
                        // On success the out parameter holds the world or array frame that the new
                        // waypoint frame is created under; worldOrArrayUID only has meaning once
                        // validUID is true.
                        if (iRefFrameManager.IsPositionableInWorldFrame(m_ChartCurrentlySubscribedToFrameOfReference, out worldOrArrayUID))
                        {
                            validUID = true;
                        }
                        else if (iRefFrameManager.IsPositionableInArrayFrame(m_ChartCurrentlySubscribedToFrameOfReference, out worldOrArrayUID))
                        {
                            validUID = true;
                        }
                        if (validUID)
                        {
                            if (SystemManager.Redundancy.IsMaster)
                            {
                                // The waypoint is created as a child of the world or array frame,
                                // and its offset is then set from the subscribed frame, because
                                // modelUnits are chart coordinates of that frame. Example: a click
                                // at X=25, Y=-10 stores the waypoint 25 and -10 model units from
                                // the subscribed frame and logs those values.
                                ReferenceFrameUID uid = iRefFrameManager.Create(worldOrArrayUID, typeof(WayPointReferenceFrameUID));
                                IReferenceFrame iRF = iRefFrameManager.GetReferenceFrame(uid);
                                iRF.SetDistanceFromGivenReferenceFrameFromChart(uidToTest, modelUnits.X, modelUnits.Y);
                                LogUserTransaction("Add WayPoint", iRF.GetName(), " X=" + modelUnits.X.ToString() + " Y=" + modelUnits.Y.ToString());
                            }
                            else
                            {
                                // On a node that is not master the add is refused, and the refusal
                                // itself is logged.
                                MessageForm.ShowDialog(SystemManager.Redundancy.NotMasterWarningMessage, MessageBoxButtons.OK);
                                LogUserTransaction("Add WayPoint prevented because not Master");
                            }
                        }
                        else
                        {
                            MessageForm.ShowDialog("Can not add a WayPoint unless tracking with GNSS or a reference Array", MessageBoxButtons.OK);
                        }
                    }
                    else
                    {
                        MessageForm.ShowDialog("Can not add a WayPoint unless tracking", MessageBoxButtons.OK);
                    }
                }
            }
        }
                
        /// <summary>
        /// Writes a dragged chart object's new position back to its reference frame. This happens
        /// only for waypoint frames, and only while the subscribed frame can be positioned in a
        /// world or array frame.
        /// </summary>
        void m_W7Chart_ChartCore_ObjectMovedEvent(long uid, ObjectType type, Point2D modelUnits)
        {
            if (m_MainUICore != null)
            {
                IReferenceFrameManager iRefFrameManager = m_MainUICore.ReferenceFrameManager;
                // Finds the frame whose numeric Value matches the chart uid. FirstOrDefault yields
                // null when none matches, and the later type test rejects null, so unknown uids
                // are ignored.
                ReferenceFrameUID movedRef = (from id in iRefFrameManager.GetAllReferenceFrames()
                                              where id.Value == uid
                                              select id).FirstOrDefault();
                if (iRefFrameManager != null)
                {
                    ReferenceFrameUID worldOrArrayUID = null;
                    bool validUID = false;

                    if (m_ChartCurrentlySubscribedToFrameOfReference != null)
                    {
                        // Here only the outcome of these tests matters; the frame they return is
                        // not used.
                        if (iRefFrameManager.IsPositionableInWorldFrame(m_ChartCurrentlySubscribedToFrameOfReference, out worldOrArrayUID))
                        {
                            validUID = true;
                        }
                        else if (iRefFrameManager.IsPositionableInArrayFrame(m_ChartCurrentlySubscribedToFrameOfReference, out worldOrArrayUID))
                        {
                            validUID = true;
                        }
                        if (validUID)
                        {
                            ReferenceFrameUID frame = movedRef;
                            if (frame is WayPointReferenceFrameUID)
                            {
                                IReferenceFrame iRF = iRefFrameManager.GetReferenceFrame(frame);
                                // modelUnits are relative to the subscribed frame, so the offset
                                // is set against that frame, and the move is logged with the same
                                // X and Y.
                                iRF.SetDistanceFromGivenReferenceFrameFromChart(m_ChartCurrentlySubscribedToFrameOfReference, modelUnits.X, modelUnits.Y);
                                LogUserTransaction("Move WayPoint", iRF.GetName(), " X=" + modelUnits.X.ToString() + " Y=" + modelUnits.Y.ToString());
                            }
                        }
                    }
                }
            }
        }

#endregion
#endregion

        #region Private Navigation Chart Helper Functions 

        /// <summary>
        /// Shows a depth threshold frame's alarm on the object it monitors; frames of any other
        /// type, and calls made before the chart exists, are ignored. The object is marked in alarm
        /// only when the alarm is both enabled and set, keyed by the threshold's UID. The final
        /// false argument updates the state rather than clearing it.
        /// </summary>
        private void Chart_SetNavigationDepthThresholdAlarm(IReferenceFrame iRF)
        {
            DepthThresholdReferenceFrameUID depthThresholdUID = iRF.GetUID() as DepthThresholdReferenceFrameUID;
            if(depthThresholdUID != null && m_W7Chart != null)
            {
                bool bChartDepthAlarmEnabled = iRF.GetDepthThresholdAlarmEnabled();
                bool bChartDepthAlarmSet = iRF.GetDepthThresholdAlarmSet();

                ReferenceFrameUID monitoredObject = iRF.GetDepthThresholdMonitoredObjectUID();
                // A threshold with no monitored object has nothing on the chart to mark.
                if (monitoredObject != null)
                {
                    m_W7Chart.ChartCore.SetObjectDepthAlarmStatus(monitoredObject.Value, depthThresholdUID.Value, bChartDepthAlarmEnabled && bChartDepthAlarmSet, false);
                    m_W7Chart.ChartCore.RefreshAll();
                }
            }
        }

        /// <summary>
        /// Maps the watch circle's alarm and warning flags onto its inner and outer rings. For
        /// OuterToInner the alarm goes to the outer ring and the warning to the inner ring; every
        /// other transition swaps them. Example: OuterToInner with the alarm set and the warning
        /// clear gives outer AlarmSet and inner WarningNotSet. Both outputs start as None, so if
        /// any getter throws they stay None and the exception is only logged.
        /// </summary>
        private void GetWatchCircleInnerOuterStatus(ref IReferenceFrame iRF, out WatchStatus wsInnerStatus, out WatchStatus wsOuterStatus)
        {
            wsInnerStatus = WatchStatus.None;
            wsOuterStatus = WatchStatus.None;
            try
            {
                WatchStatus wsCircleAlarmSet = iRF.GetWatchCircleAlarmSet() ? WatchStatus.AlarmSet : WatchStatus.AlarmNotSet;
                WatchStatus wsCircleWarningSet = iRF.GetWatchCircleWarningSet() ? WatchStatus.WarningSet : WatchStatus.WarningNotSet;

                if (iRF.GetWatchCircleTransition() == WatchCircleTransition.Entering)
                {
                    wsOuterStatus = wsCircleAlarmSet;
                    wsInnerStatus = wsCircleWarningSet;
                }
                else
                {
                    wsOuterStatus = wsCircleWarningSet;
                    wsInnerStatus = wsCircleAlarmSet;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Clears the chart but keeps the listed frames, converting their UIDs to the long keys the
        /// chart uses; the true argument redraws the chart.
        /// </summary>
        private void Chart_RemoveAllObjectsExcept(List<ReferenceFrameUID> rfExceptionList)
        {
            if(m_W7Chart != null)
            {
                List<long> arrExceptionList = GetInt64List(rfExceptionList);
                m_W7Chart.ChartCore.RemoveAllObjectsExcept(arrExceptionList, true);
            }
        }

        /// <summary>
        /// Empties the chart and resets the flags recording that a positioning update, the first
        /// zoom-to-fit and an XML-defined chart position have occurred, so the next set of objects
        /// starts with none of them set. The flags are reset even when no chart exists.
        /// </summary>
        private void Chart_RemoveAllObjects()
        {
            m_bPositioningUpdateOccurred = false;
            m_bFirstZoomToFitOccurred = false;
            m_bChartPositionDefinedOnLoadXML = false;

            if(m_W7Chart != null)
            {
                m_W7Chart.ChartCore.RemoveAllObjects(true /* Refresh Chart*/);
            }
        }

        /// <summary>
        /// This wrapper checks m_W7Chart, so a call made before CreateW7Chart does nothing.
        /// </summary>
        private void Chart_AddReferenceFrame(IReferenceFrame iRF)
        {
            if(m_W7Chart != null)
            {
                AddReferenceFrameToW7Chart(iRF);
            }
        }

        private void Chart_RemoveReferenceFrame(ReferenceFrameUID uid)
        {
            if(m_W7Chart != null)
            {
                // remove the W7 chart marker
                RemoveReferenceFrameFromW7Chart(uid);
            }
        }

        /// <summary>
        /// A null frame is ignored; otherwise removal goes by the frame's UID.
        /// </summary>
        private void Chart_RemoveReferenceFrame(IReferenceFrame iRF)
        {
            if(iRF == null)
            {
                return;
            }
            Chart_RemoveReferenceFrame(iRF.GetUID());
        }

        /// <summary>
        /// Clears every depth alarm state set by this threshold. It offers each known frame to the
        /// chart as the monitored object, so every object that uses the threshold is cleared, then
        /// redraws once.
        /// </summary>
        private void Chart_ClearDepthAlarmStates(DepthThresholdReferenceFrameUID depthThresholdUid)
        {
            foreach (ReferenceFrameUID uid in m_MainUICore.ReferenceFrameManager.GetAllReferenceFrames())
            {
                m_W7Chart.ChartCore.SetObjectDepthAlarmStatus(uid.Value, depthThresholdUid.Value, false, true /* clear all states */);
            }
            m_W7Chart.ChartCore.RefreshAll();
        }

        /// <summary>
        /// A null frame counts as not present.
        /// </summary>
        private bool Chart_IsReferenceFramePresent(IReferenceFrame iRF)
        {
            if(iRF == null)
            {
                return false;
            }

            return Chart_IsReferenceFramePresent(iRF.GetUID());
        }

        /// <summary>
        /// Returns false when the chart has not been created, so callers cannot tell a missing
        /// object from a missing chart.
        /// </summary>
        private bool Chart_IsReferenceFramePresent(ReferenceFrameUID uid)
        {
            bool bExists = false;

            if(m_W7Chart != null)
            {
                bExists = m_W7Chart.ChartCore.IsPresent(uid.Value);
            }

            return bExists;
        }

        private void Chart_UpdateShape(IReferenceFrame iRF)
        {
            if(m_W7Chart != null)
            {
                UpdateW7ChartShape(iRF);
            }
        }

        private void Chart_ClearChartInfoFields()
        {
            if(m_W7Chart != null)
            {
                ClearW7ChartInfoFields();
            }
        }

        /// <summary>
        /// Blanks both the value and the label of the User1 info box, redrawing after each call.
        /// </summary>
        private void ClearW7ChartInfoFields()
        {
            m_W7Chart.ChartCore.SetInfoBoxData(Ixmebex.D2DChartCore.InfoBox.User1, string.Empty, true);
            m_W7Chart.ChartCore.SetInfoBoxLabel(Ixmebex.D2DChartCore.InfoBox.User1, string.Empty, true);
        }

        /// <summary>
        /// Renames the chart object and, if the frame has a DXF shape string, replaces its marker
        /// with that shape. The name is set without a redraw, so when there is no shape the new
        /// name appears only at the next redraw made elsewhere.
        /// </summary>
        private void UpdateW7ChartShape(IReferenceFrame iRF)
        {
            if(iRF == null)
            {
                return;
            }

            long uid = iRF.GetUID().Value;

            m_W7Chart.ChartCore.SetObjectName(uid, iRF.GetName(), false);

            string dxfShape = iRF.GetEditorDataShapeAsString();
            if(!string.IsNullOrEmpty(dxfShape))
            {
                System.Drawing.Color shapeColor = iRF.GetEditorDataColor();
                System.Drawing.SizeF sizeMetres = iRF.GetEditorDataSizeMetres();
                System.Drawing.PointF crpToShapeOrigin = iRF.GetEditorDataCrpToShapeOrigin();
                // The shape's drawing unit is taken from its file name and converted to the
                // chart's unit type before the DXF string is parsed.
                UnitValue uv = DisplayUnits.GetUnitValueFromShapeFileName(iRF.GetEditorDataShapeFileName());
                var chartUnit = ConvertUnitValueToChartUnit(uv);

                // The shape is registered under the object's own uid and then assigned to that
                // object, so each object has its own shape entry. Size, colour and CRP offset are
                // applied without a redraw and are drawn together by the single RefreshAll below.
                m_W7Chart.ChartCore.CreateVesselShapeFromDxfString(uid, dxfShape, chartUnit);
                m_W7Chart.ChartCore.SetObjectShape(uid, uid, false);

                m_W7Chart.ChartCore.SetObjectShapeRequiredSizeMetres(uid, sizeMetres.Width, sizeMetres.Height, false);
                m_W7Chart.ChartCore.SetObjectShapeColor(uid, shapeColor, false);
                m_W7Chart.ChartCore.SetObjectCrpToCentreMetres(uid, new Point2D(crpToShapeOrigin.X, crpToShapeOrigin.Y), false);
                m_W7Chart.ChartCore.SetObjectShapeVisible(uid, true, false);

                m_W7Chart.ChartCore.RefreshAll();
            }
        }

        /// <summary>
        /// Adds a reference frame to the chart as an object whose type follows the UID's class;
        /// depth threshold frames never appear. A beacon without a parent is shown as not used for
        /// positioning. Otherwise its calibration state picks calibrated or failed, and any other
        /// state leaves it UnknownEntity, as does any UID class not listed.
        /// </summary>
        private void AddReferenceFrameToW7Chart(IReferenceFrame iRF)
        {
            if(iRF == null)
            {
                return;
            }

            ReferenceFrameUID uid = iRF.GetUID();

            if(uid is DepthThresholdReferenceFrameUID)
            {
                // Do not show Alarm reference frames
                return;
            }

            ObjectType ot = ObjectType.UnknownEntity;

            if (uid is SurfaceVesselReferenceFrameUID)
            {
                ot = ObjectType.SurfaceVessel;
            }
            else if (uid is VehicleReferenceFrameUID)
            {
                ot = ObjectType.Vehicle;
            }
            else if (uid is BeaconDeviceUID)
            {
                BeaconCalibrationState calibrationState = iRF.GetBeaconCalibrationState();

                if (iRF.GetParentUID() == null)
                {
                    // Beacon is not used for positioning
                    ot = ObjectType.BeaconNotUsedForPositioning;
                }
                else if (calibrationState == BeaconCalibrationState.CalibrationFailed)
                {
                    ot = ObjectType.BeaconFailedCalibration;
                }
                else if (calibrationState == BeaconCalibrationState.Calibrated)
                {
                    ot = ObjectType.BeaconCalibrated;
                }
            }
            else if (uid is WayPointReferenceFrameUID)
            {
                ot = ObjectType.Waypoint;
            }
            else if (uid is VehicleReferencePointReferenceFrameUID)
            {
                ot = ObjectType.VRP;
            }

            // Objects start at the origin with no parent (-1) and no redraw; their real position
            // arrives later through UpdatePositionsOnW7Chart.
            m_W7Chart.ChartCore.AddObject(uid.Value, ot, iRF.GetName(), new Point2D(0, 0), -1 /* Parent UID */, false /* refresh */);

            // Only the beacon types take the frame's key colour; other objects keep whatever
            // colour the chart gives them.
            switch (ot)
            {
                case ObjectType.BeaconNotUsedForPositioning:
                case ObjectType.BeaconCalibrated:
                case ObjectType.BeaconFailedCalibration:
                    m_W7Chart.ChartCore.SetObjectPrimaryColor(uid.Value, iRF.GetKeyColor(), false /* refresh */);
                    break;
                }
            
            Chart_SetNavigationChartWatchCircle(iRF);

            // by default, show heading...even if there is no parent... just so one can map ascent / decent paths...
            m_W7Chart.ChartCore.SetObjectHeadingVisible(uid.Value, true, false /* refresh */);

            // Vehicles also get their DXF outline, if the frame has one.
            if (uid is VehicleReferenceFrameUID)
            {
                Chart_UpdateShape(iRF);
            }
            if (uid is WayPointReferenceFrameUID)
            {
                //It seems moveable is set to false always, but we always want this one moveable, so idfentify sub-class and override
                m_W7Chart.ChartCore.SetObjectMovableByMouse(uid.Value, true, true /* refresh */);
                // Calls the acoustic position handler with a null sender and the last stored event
                // arguments, wrapped in a one-item list, so the waypoint is handled against that
                // data without waiting for a new event.
                ChartAcousticReferenceFramePositionChangedHandler(null, new List<EventArgs>() { m_LastChartAcousticReferenceFramePositionChangedEventArgs });
            }
            
            // One final redraw covers all the non-refreshing calls above.
            m_W7Chart.ChartCore.RefreshAll();
        }

        private void RemoveReferenceFrameFromW7Chart(ReferenceFrameUID uid)
        {
            m_W7Chart.ChartCore.RemoveObject(uid.Value, true);
        }

        /// <summary>
        /// Empties chart read-outs whose data has gone stale, measuring each age against
        /// PCInstrumentTime.Now. Heading, and pitch with roll, are cleared once older than
        /// m_PitchRollHeadingLongevity. The INS-difference box is cleared when the last acoustic
        /// position is over 12000 ms old or the last INS position is over 2000 ms old. Example: an
        /// INS fix 2.5 s old clears it even if an acoustic fix arrived 1 s ago. The chart is
        /// redrawn once, and only if something was cleared.
        /// </summary>
        private void ClearW7PitchRollHeadingFieldsIfNecessary()
        {
            PCInstrumentTime timeNow = PCInstrumentTime.Now;
            TimeSpan headingTimeSinceLastUpdate = timeNow - m_LastHeadingObservationTimeStamp;
            TimeSpan pitchRollTimeSinceLastUpdate = timeNow - m_LastPitchRollObservationTimeStamp;
            TimeSpan acousticPosTimeSinceLastUpdate = timeNow - m_LastAcousticPositionUpdateTimeStamp;
            TimeSpan insPosTimeSinceLastUpdate = timeNow - m_LastINSPositionUpdateTimeStamp;

            bool bChartRefreshRequired = false;

            if (headingTimeSinceLastUpdate > m_PitchRollHeadingLongevity)
            {
                m_W7Chart.ChartCore.SetInfoBoxData(Ixmebex.D2DChartCore.InfoBox.TopRight, string.Empty, false /* refresh */);
                bChartRefreshRequired = true;
            }
            // If we go over 12s without receiving a MRU update or over 2s without receiving an ins observation then we consider INS lost in which case clear the info boxes
            if ((acousticPosTimeSinceLastUpdate.TotalMilliseconds > 12000) || (insPosTimeSinceLastUpdate.TotalMilliseconds > 2000))
            {
                m_W7Chart.ChartCore.SetInfoBoxData(Ixmebex.D2DChartCore.InfoBox.InsDifference, string.Empty, false);
                m_W7Chart.ChartCore.SetInfoBoxLabel(Ixmebex.D2DChartCore.InfoBox.InsDifference, string.Empty, false);
                bChartRefreshRequired = true;
                // In this state INS on this vehicle is lost, so ive ensured the vehicle should be terminated from INS
                if (m_ReferenceFrameForPitchRollHeadingBoxes != null)
                {
                    if (m_LastAcouticPositionOfINSParentVehicle.ContainsKey(m_ReferenceFrameForPitchRollHeadingBoxes))
                    {
                        m_LastAcouticPositionOfINSParentVehicle[m_ReferenceFrameForPitchRollHeadingBoxes] = null;
                    }
                    if (m_LastINSPositionOfINSParentVehicle.ContainsKey(m_ReferenceFrameForPitchRollHeadingBoxes))
                    {
                        m_LastINSPositionOfINSParentVehicle[m_ReferenceFrameForPitchRollHeadingBoxes] = null;
                    }
                }
            }
            
            if (pitchRollTimeSinceLastUpdate > m_PitchRollHeadingLongevity)
            {
                m_W7Chart.ChartCore.SetInfoBoxData(Ixmebex.D2DChartCore.InfoBox.MiddleRight, string.Empty, false /* refresh */);
                m_W7Chart.ChartCore.SetInfoBoxData(Ixmebex.D2DChartCore.InfoBox.BottomRight, string.Empty, false /* refresh */);
                bChartRefreshRequired = true;
            }
            if (bChartRefreshRequired)
            { 
                m_W7Chart.ChartCore.RefreshAll();
            }
        }

        /// <summary>
        /// This function is used to write to the INSInfo box the difference between last cal and last nav positon for the vehicles ref frame
        /// </summary>
        private void Chart_UpdateINSVehicleAcousticINSDelta(InstrumentTime timeStamp)
        {
            // Writes the horizontal distance between the last acoustic position and the last INS
            // position of the frame in m_ReferenceFrameForPitchRollHeadingBoxes. Both dictionaries
            // must hold that frame and neither value may be null; otherwise the box is left as it
            // is. Example: acoustic (103, 204) and INS (100, 200) give dx 3 and dy 4, so the text
            // is 5.0m. Depth is ignored, hence the 2D label.
            if ((m_ReferenceFrameForPitchRollHeadingBoxes != null) && (m_LastAcouticPositionOfINSParentVehicle.ContainsKey(m_ReferenceFrameForPitchRollHeadingBoxes)) && (m_LastINSPositionOfINSParentVehicle.ContainsKey(m_ReferenceFrameForPitchRollHeadingBoxes)))
            {
                PositionXYZ vehicleAcoustPos = m_LastAcouticPositionOfINSParentVehicle[m_ReferenceFrameForPitchRollHeadingBoxes];
                PositionXYZ vehicleINSPos = m_LastINSPositionOfINSParentVehicle[m_ReferenceFrameForPitchRollHeadingBoxes];

                //If either of the postions have been cleared due to update loss everything is this info pod should be cleared
                if ((vehicleINSPos != null) && (vehicleAcoustPos != null))
                {
                    double dx = vehicleAcoustPos.X - vehicleINSPos.X;
                    double dy = vehicleAcoustPos.Y - vehicleINSPos.Y;
                    double dxy = Math.Sqrt(dx * dx + dy * dy);

                    if (m_W7Chart != null)
                    {
                        m_W7Chart.ChartCore.SetInfoBoxLabel(Ixmebex.D2DChartCore.InfoBox.InsDifference, "INS - Last Acoustic (2D)", true);
                        m_W7Chart.ChartCore.SetInfoBoxData(Ixmebex.D2DChartCore.InfoBox.InsDifference, dxy.ToString("F1") + "m", true);
                    }
                }
            }
        }

        /// <summary>
        /// Records that a positioning update happened even when no chart exists, then passes the
        /// observation on.
        /// </summary>
        private void Chart_UpdatePositions(IGridPositionObs gridPositionObs)
        {
            m_bPositioningUpdateOccurred = true;
            if(m_W7Chart != null)
            {
                UpdatePositionsOnW7Chart(gridPositionObs);
            }
        }

        /// <summary>
        /// When the product has no backdrop support this returns before setting the flag, so
        /// nothing changes.
        /// </summary>
        private void Chart_UpdateBackdropPosition(IGridPositionObs gridPositionObs)
        {
            if(!ProductSettings.SupportsBackdrops)
            {
                return;
            }

            m_bPositioningUpdateOccurred = true;
            if(m_W7Chart != null)
            {
                UpdateBackdropPositionOnW7Chart(gridPositionObs);
            }
        }

        /// <summary>
        /// Sends a position to the chart according to the filter that produced it. Only
        /// observations from the subscribed frame that have a parent and a valid X and Y are used.
        /// Kalman output sets the primary marker; least squares and INS pass-through set additional
        /// markers, and INS pass-through may also set the error ellipse. One redraw follows any
        /// valid observation, even one from a filter not listed here.
        /// </summary>
        private void UpdatePositionsOnW7Chart(IGridPositionObs gridPositionObs)
        {
            if (gridPositionObs == null)
            {
                return;
            }

            // only update if this PositionObs is actually for the object we are subscribed to
            if (gridPositionObs.SourceUID == m_ChartCurrentlySubscribedToFrameOfReference)
            {
                ReferenceFrameUID rfUid = gridPositionObs.ParentUID;
                if (rfUid != null)
                {
                    long parentUID = gridPositionObs.ParentUID.Value;

                    if (gridPositionObs.XValid && gridPositionObs.YValid)
                    {
                        if (gridPositionObs.FilterUID == m_InsPassThroughUID)
                        {
                            m_W7Chart.ChartCore.SetObjectAdditionalPosition(parentUID, Ixmebex.D2DChartCore.AdditionalType.InsPassThrough, new Point3D(gridPositionObs.X, gridPositionObs.Y, gridPositionObs.Z), false);
                            //update the error elipse
                            bool overrideError = false;
                            double overrideErrorValue = 1.0;
                            // The ellipse is drawn from the text manager's last INS error values
                            // only when the override flag comes back true and none of the three
                            // values is NaN; otherwise the existing ellipse is left as it is.
                            Chart_GetErrorEllipseParameters(out overrideError, out overrideErrorValue);
                            if (overrideError && !double.IsNaN(m_NavTextManager.LastINSPositionErrorMajor) && !double.IsNaN(m_NavTextManager.LastINSPositionErrorMinor) && !double.IsNaN(m_NavTextManager.LastINSPositionErrorTheta))
                            {
                                m_W7Chart.ChartCore.SetObjectErrorEllipse(parentUID, m_NavTextManager.LastINSPositionErrorMinor, m_NavTextManager.LastINSPositionErrorMajor, m_NavTextManager.LastINSPositionErrorTheta, false);
                            }
                        }
                        if (gridPositionObs.FilterUID == m_KalmanUID)
                        {
                            m_W7Chart.ChartCore.SetObjectPrimaryPosition(parentUID, new Point3D(gridPositionObs.X, gridPositionObs.Y, gridPositionObs.Z), false);
                        }
                        if (gridPositionObs.FilterUID == m_LeastSquaresUID)
                        {
                            m_W7Chart.ChartCore.SetObjectAdditionalPosition(parentUID, Ixmebex.D2DChartCore.AdditionalType.LeastSquares, new Point3D(gridPositionObs.X, gridPositionObs.Y, gridPositionObs.Z), false);
                        }
                        m_W7Chart.ChartCore.RefreshAll();
                    }
                }
            }
        }

        /// <summary>
        /// Shifts the user backdrop by the editor offset minus the observed position, so the
        /// backdrop moves opposite to the tracked object. Example: offset (100, 50) and position
        /// (30, 20) give (70, 30).
        /// </summary>
        private void UpdateBackdropPositionOnW7Chart(IGridPositionObs gridPositionObs)
        {
            if(!ProductSettings.SupportsBackdrops)
            {
                return;
            }

            PointF backdropOffset = m_MainUICore.ReferenceFrameManager.GetEditorDataBackdropOffset();
            Point2D p2DBackdropOffset = new Point2D(backdropOffset.X - gridPositionObs.X, backdropOffset.Y - gridPositionObs.Y);
            m_W7Chart.ChartCore.SetUserDefinedBackdropOffset(p2DBackdropOffset, true);
        }

        /// <summary>
        /// Sends a valid heading to the chart by filter: Kalman output sets the primary heading,
        /// INS pass-through sets the additional heading, and other filters are ignored. In both
        /// cases the whole chart is also rotated to that heading when the observation belongs to
        /// the frame in m_ReferenceFrameForPitchRollHeadingBoxes. Exceptions are logged and not
        /// rethrown, so a bad observation does not reach the caller.
        /// </summary>
        private void Chart_UpdateHeadings(IHeadingObs headingObs)
        {
            try
            {
                if (headingObs != null && headingObs.HeadingValid)
                {
                    ReferenceFrameUID rfUid = headingObs.ParentUID;
                    if (rfUid != null)
                    {
                        long parentUID = rfUid.Value;

                        if (headingObs.FilterUID == m_KalmanUID)
                        {
                            if (m_W7Chart != null)
                            {
                                m_W7Chart.ChartCore.SetObjectPrimaryHeading(parentUID, headingObs.Heading, false /* refresh*/);
                                if (m_ReferenceFrameForPitchRollHeadingBoxes == headingObs.ParentUID)
                                {
                                    m_W7Chart.ChartCore.SetChartHeading(headingObs.Heading, true /* refresh */);
                                }
                            }
                        }
                        else if (headingObs.FilterUID == m_InsPassThroughUID)
                        {
                            if (m_W7Chart != null)
                            {
                                m_W7Chart.ChartCore.SetObjectAdditionalHeading(parentUID, Ixmebex.D2DChartCore.AdditionalType.InsPassThrough, headingObs.Heading, false /* refresh*/);
                                if (m_ReferenceFrameForPitchRollHeadingBoxes == headingObs.ParentUID)
                                {
                                    m_W7Chart.ChartCore.SetChartHeading(headingObs.Heading, true /* refresh */);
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
        #endregion

        #region Public Navigation Chart Helper Functions 

        /// <summary>
        /// Runs the staleness check only once the chart exists, because that check uses m_W7Chart
        /// without testing it.
        /// </summary>
        private void Chart_ClearPitchRollHeadingFieldsIfNecessary()
        {
            if(m_W7Chart != null)
            {
                ClearW7PitchRollHeadingFieldsIfNecessary();
            }
        }
        #endregion

    }

}
