/*
 * Handles chart events for the main form and builds the chart context menus. Both event handlers
 * take a batch of event args, reject the call if the subscription gate forbids it, and re-post
 * themselves onto the UI thread before touching controls. The attitude handler writes heading to
 * the top-right info box and pitch/roll to the middle-right and bottom-right boxes. It also
 * records the observation times and a shared longevity that the chart uses between updates. The
 * ranges handler colours each acoustic path and rolls the array paths up into one status blob. The
 * context-menu handler picks a menu by the type of the clicked reference frame and keeps the
 * selection in m_SelectedChartObject.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.UID;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.TrackerObservations;
using Ixmebex.DeviceInterfaces;
using BaseForm = Ixmebex.UIControls.BaseForm;
using Ixmebex.Tracking;
using Ixmebex.ApplicationSettings;

namespace Ixmebex.UI
{
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        #region Chart Event Handlers

        /// <summary>
        /// Shows the latest heading, pitch and roll from each item of the batch on the chart info
        /// boxes. It repaints the chart once per item after both blocks have run.
        /// </summary>
        public void Chart_RawPitchRollHeadingChangedHandler(object sender, IList<EventArgs> eaList)
        {

            // Checked before the thread hop, so a disallowed call returns at once on whatever
            // thread raised it. The key string must match the subscription entry exactly.
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_Chart_RawPitchRollHeadingChangedHandler"))
            {
                return;
            }

            try
            {
                // When called off the UI thread, the same handler is re-posted with the same
                // sender and list, and this call returns at once. The real work then runs later on
                // the UI thread, and this caller does not wait for it.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(Chart_RawPitchRollHeadingChangedHandler), sender, eaList);
                    return;
                }
                foreach (var ea in eaList)
                {
                    var rawPitchRollHeadingEventArgs = ea as RawPitchRollHeadingEventArgs;
                    // An item of any other type ends the whole handler with return, not continue,
                    // so items after it in the list are never shown.
                    if (rawPitchRollHeadingEventArgs == null)
                        return;

                    // User probably clicked on the charting 'Observation Setup' item for pitch, roll and heading, and hence switched it off.
                    if (m_nPitchRollHeadingUpdateRateHertz == (int)ObservationUpdateRate_Values.ObservationUpdateRate_Off)
                    {
                        // With the update rate off, the info boxes are cleared instead of left
                        // showing old values, and the rest of the batch is dropped.
                        Chart_ClearChartInfoFields();
                        return;
                    }

                    IReferenceFrameManager referenceFrameManager = m_MainUICore.ReferenceFrameManager;

                    // Check the heading
                    IHeadingObs lrHeadingObs = rawPitchRollHeadingEventArgs.Heading;
                    // The heading is shown only when it is flagged valid and has a valid
                    // timestamp. Otherwise this block is skipped and pitch/roll is still
                    // processed.
                    if (lrHeadingObs != null && lrHeadingObs.HeadingValid)
                    {
                        if (lrHeadingObs.TimeStamp.IsValid)
                        {
                            // A missing parent UID or an unknown reference frame returns from the
                            // whole handler. In that case pitch/roll for this item is not shown
                            // either.
                            if (lrHeadingObs.ParentUID == null)
                                return;

                            IReferenceFrame referenceFrame = referenceFrameManager.GetReferenceFrame(lrHeadingObs.ParentUID);

                            if (referenceFrame == null)
                                return;

                            // Rounding to one decimal happens before the wrap check, so a value
                            // such as 359.96 rounds to 360.0 and is shown as 0.0° instead of
                            // 360.0°.
                            double rdHeading = Math.Round(lrHeadingObs.Heading, 1);
                            if (rdHeading == 360.0)
                            {
                                rdHeading = 0.0;
                            }

                            // F1 uses the current culture, so the decimal separator follows the
                            // machine's regional settings.
                            string heading = rdHeading.ToString("F1");
                            heading += "°";


                            // The label is built from the frame name plus the heading type. For a
                            // true heading it reads "<frame name> Heading (True)", and for an
                            // unknown type it keeps the trailing space with no suffix.
                            string refFrameName = referenceFrame.GetName() + " Heading ";
                            if (lrHeadingObs.HeadingType == HeadingType.Grid)
                            {
                                refFrameName += "(Grid)";
                            }
                            else if (lrHeadingObs.HeadingType == HeadingType.True)
                            {
                                refFrameName += "(True)";
                            }
                            else if (lrHeadingObs.HeadingType == HeadingType.Magnetic)
                            {
                                refFrameName += "(Magnetic)";
                            }
                            else refFrameName = refFrameName ?? "";

                            // Set information box data
                            if (m_W7Chart != null)
                            {
                                // Label and value are written to the same box, so the box always
                                // pairs a frame name with that frame's heading.
                                m_W7Chart.ChartCore.SetInfoBoxLabel(Ixmebex.D2DChartCore.InfoBox.TopRight, refFrameName, false);
                                m_W7Chart.ChartCore.SetInfoBoxData(Ixmebex.D2DChartCore.InfoBox.TopRight, heading, false);
                            }

                            // Save the time this was received for 'non-live' chart estimation
                            m_LastHeadingObservationTimeStamp = TimeProvider.ConvertToPCInstrumentTime(lrHeadingObs.TimeStamp);

                            // A NaN longevity falls back to 2 seconds. Otherwise the sender's
                            // value is used, so 5.0 gives a 5-second TimeSpan.
                            if (double.IsNaN(rawPitchRollHeadingEventArgs.LongevityInSeconds) == true)
                            {
                                m_PitchRollHeadingLongevity = TimeSpan.FromSeconds(2.0);
                            }
                            else
                            {
                                m_PitchRollHeadingLongevity = TimeSpan.FromSeconds(rawPitchRollHeadingEventArgs.LongevityInSeconds);
                            }
                        }
                    }

                    // Check the pitch/roll
                    IPitchRollObs pitchRollObs = rawPitchRollHeadingEventArgs.PitchRoll;
                    // Pitch/roll is handled on its own, so a heading that is missing or invalid
                    // does not stop it from being shown.
                    if (pitchRollObs != null && pitchRollObs.PitchRollValid)
                    {
                        if (pitchRollObs.TimeStamp.IsValid)
                        {
                            // As with heading, a missing parent UID or frame returns from the
                            // handler, so no repaint happens for this item.
                            if (pitchRollObs.ParentUID == null)
                                return;

                            IReferenceFrame referenceFrame = referenceFrameManager.GetReferenceFrame(pitchRollObs.ParentUID);

                            if (referenceFrame == null)
                                return;

                            // Pitch and roll can share one reference frame because they come from
                            // a single observation.
                            string pitchRefFrameName = referenceFrame.GetName() + " Pitch";
                            string rollRefFrameName = referenceFrame.GetName() + " Roll";

                            // Set information box data
                            if (m_W7Chart != null)
                            {
                                m_W7Chart.ChartCore.SetInfoBoxLabel(Ixmebex.D2DChartCore.InfoBox.MiddleRight, pitchRefFrameName, false);
                                m_W7Chart.ChartCore.SetInfoBoxLabel(Ixmebex.D2DChartCore.InfoBox.BottomRight, rollRefFrameName, false);
                                // Pitch and roll are shown with two decimals and no wrapping.
                                // Negative angles keep their sign, for example -1.25°.
                                m_W7Chart.ChartCore.SetInfoBoxData(Ixmebex.D2DChartCore.InfoBox.MiddleRight, pitchRollObs.Pitch.ToString("F2") + "°", false);
                                m_W7Chart.ChartCore.SetInfoBoxData(Ixmebex.D2DChartCore.InfoBox.BottomRight, pitchRollObs.Roll.ToString("F2") + "°", false);
                            }

                            // Save the time this was received for non-live chart estimation
                            m_LastPitchRollObservationTimeStamp = TimeProvider.ConvertToPCInstrumentTime(pitchRollObs.TimeStamp);

                            // The heading and pitch/roll blocks write the same longevity field
                            // from the same event value. Whichever block runs last sets it, and
                            // both set the same value.
                            if (double.IsNaN(rawPitchRollHeadingEventArgs.LongevityInSeconds) == true)
                            {
                                m_PitchRollHeadingLongevity = TimeSpan.FromSeconds(2.0);
                            }
                            else
                            {
                                m_PitchRollHeadingLongevity = TimeSpan.FromSeconds(rawPitchRollHeadingEventArgs.LongevityInSeconds);
                            }
                        }
                    }

                    // Repaint the chart
                    if (m_W7Chart != null)
                    {
                        // Runs once per batch item after the info box writes, even when neither
                        // block updated anything.
                        m_W7Chart.ChartCore.RefreshAll();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then shown in a modal message box, so it never
                // reaches the code that raised the event.
                WindowsEvent.Log(ex);
                MessageBox.Show("ReferenceFramePositionChangedHandler : \n\n" + ex.ToString());

            }
        }

        // This handler displays the inter-device measured ranges
        public void Chart_MeasuredRangesHandler(object sender, IList<EventArgs> eaList)
        {

            // Gated like the attitude handler, before any thread check.
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_Chart_MeasuredRangesHandler"))
            {
                return;
            }

            try
            {
                // The handler is re-posted to the UI thread in the same way, with the same
                // arguments.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(Chart_MeasuredRangesHandler), sender, eaList);
                    return;
                }
                // When the system is not tracking acoustically, every status scroller is cleared
                // and the whole batch is ignored.
                if (m_MainUICore.ReferenceFrameManager.IsSystemTrackingAcoustically() == false)
                {
                    m_NavTextManager.ClearAllStatusScrollers();
                    return;
                }
                foreach (var ea in eaList)
                {
                    // Here items of another type are skipped and the loop continues, unlike the
                    // attitude handler, which returns.
                    var measuredRangesEventArgs = ea as MeasuredRangesEventArgs;
                    if (measuredRangesEventArgs != null)
                    {
                        // These counters are reset for each event arg. arrayValidCount counts
                        // paths from an array-mounted beacon to a ship or rig, whatever their
                        // status. shipValidCount counts those same paths when the reply was valid.
                        // validArrayUid ends up holding the destination of the last such path.
                        int shipValidCount = 0, arrayValidCount = 0;
                        ReferenceFrameUID validArrayUid = null;
                        foreach (var rangeInfo in measuredRangesEventArgs.RangeInfo)
                        {
                            // Grey and invalid are the defaults. A path with either timeout flag
                            // set keeps them, gets no per-source blob, and is still pulsed as
                            // invalid.
                            System.Drawing.Color blobColour = System.Drawing.Color.Gray;
                            AcousticPathState acousticPathState = AcousticPathState.eInvalid;
                            bool arrayPath = false;
                            if (rangeInfo.SourceUID is BeaconDeviceUID)
                            {
                                // A beacon counts as an array path only if its frame is found and
                                // its parent is an array frame. An unparented beacon does not
                                // count.
                                if (m_MainUICore.ReferenceFrameManager.GetReferenceFrame(rangeInfo.SourceUID) is
                                    IReferenceFrame beacon)
                                {
                                    ReferenceFrameUID beaconParentReferenceFrame = beacon.GetParentUID();
                                    if (beaconParentReferenceFrame != null &&
                                        beaconParentReferenceFrame is ArrayReferenceFrameUID)
                                    {
                                        arrayPath = true;
                                        if (rangeInfo.DestinationUID is ShipReferenceFrameUID ||
                                            rangeInfo.DestinationUID is RigReferenceFrameUID)
                                        {
                                            arrayValidCount++;
                                            validArrayUid = rangeInfo.DestinationUID;
                                        }
                                    }
                                }
                            }

                            // A timeout flag overrides any reply flag, so a path with both a
                            // timeout and a valid reply stays grey.
                            if ((rangeInfo.Status & (RangeStatus.eAttitudeDetectTimeOut |
                                                     RangeStatus.ePointToPointTimeOut)) == 0)
                            {
                                // Either reply flag on its own is enough for lime. If neither is
                                // set and there is no timeout, the else branch colours the path
                                // red.
                                if ((rangeInfo.Status & (RangeStatus.RANGE_OK |
                                                         RangeStatus.eValidAttitudeDetectReply)) > 0)
                                {
                                    blobColour = System.Drawing.Color.Lime;
                                    acousticPathState = AcousticPathState.eValid;
                                    if (rangeInfo.SourceUID is BeaconDeviceUID ||
                                        rangeInfo.SourceUID is VehicleReferenceFrameUID)
                                    {
                                        // Per-source blobs are only added for beacons and
                                        // vehicles. Other sources change only the pulsed path on
                                        // the chart.
                                        m_NavTextManager.AddStatusBlob(blobColour, rangeInfo.SourceUID);
                                    }

                                    // Counts the valid array paths that end at a ship or rig
                                    if ((rangeInfo.DestinationUID is ShipReferenceFrameUID ||
                                         rangeInfo.DestinationUID is RigReferenceFrameUID) && arrayPath)
                                    {
                                        // This uses the same test as arrayValidCount, so
                                        // shipValidCount can never exceed it.
                                        shipValidCount++;
                                    }
                                }
                                else
                                {
                                    blobColour = System.Drawing.Color.Red;
                                    acousticPathState = AcousticPathState.eInvalid;
                                    if (rangeInfo.SourceUID is BeaconDeviceUID ||
                                        rangeInfo.SourceUID is VehicleReferenceFrameUID)
                                    {
                                        m_NavTextManager.AddStatusBlob(blobColour, rangeInfo.SourceUID);
                                    }
                                }
                            }

                            var source = rangeInfo.SourceUID;
                            var destination = rangeInfo.DestinationUID;

                            // The path is pulsed only when both ends have a UID. The chart takes
                            // the raw Value of each end.
                            if (m_W7Chart != null && source != null && destination != null)
                            {
                                m_W7Chart.ChartCore.PulseAcousticPath(source.Value, destination.Value, acousticPathState, 3.0f,
                                    true, true);
                            }
                        }

                        // The array blob is lime when every array path is valid. With 3 array
                        // paths and 2 valid it is orange, and with 0 valid it is red. When there
                        // are no array paths, both counts are 0, so lime is added with
                        // validArrayUid still null.
                        if (shipValidCount == arrayValidCount)
                        {
                            m_NavTextManager.AddStatusBlob(System.Drawing.Color.Lime, validArrayUid);
                        }
                        else if (shipValidCount > 0)
                        {
                            m_NavTextManager.AddStatusBlob(System.Drawing.Color.Orange, validArrayUid);
                        }
                        else
                        {
                            m_NavTextManager.AddStatusBlob(System.Drawing.Color.Red, validArrayUid);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                WindowsEvent.Log(err);
            }
        }

        #endregion

        #region Chart Interaction Event Handlers

        /// <summary>
        /// Chooses and shows a context menu for a right-click on the chart. The chart's raw uid is
        /// matched against the Value of every known reference frame.
        /// </summary>
        private void m_W7Chart_ChartCore_ContextMenuEvent(long uid, ObjectType type, Point2D modelUnits, System.Drawing.Point screenPoint)
        {
            IReferenceFrameManager referenceFrameManager = m_MainUICore.ReferenceFrameManager;
            // Find returns null when no frame matches, for example on a click on empty chart, and
            // that leads to the background menu.
            ReferenceFrameUID selectedItemUID = referenceFrameManager.GetAllReferenceFrames().Find(id => id.Value == uid);
            // The selection is stored in a field rather than a local, so it is still available
            // after this method returns and the menu is open.
            m_SelectedChartObject = selectedItemUID;
            if (m_SelectedChartObject != null)
            {
                // Only plain waypoints get the delete menu. A DP reference waypoint falls through
                // both branches, so no menu is shown for it.
                if (m_SelectedChartObject is WayPointReferenceFrameUID && !(m_SelectedChartObject is DPRefWayPointReferenceFrameUID))
                {
                    // The delete menu is logged and shown only on the redundancy master. On other
                    // nodes the click does nothing.
                    if (SystemManager.Redundancy.IsMaster == true)
                    {
                        LogUserTransaction("NavChart DeleteWayPoint context menu");
                        m_DeleteWayPointContextMenu.Show(screenPoint);
                    }
                }
                else if (m_SelectedChartObject is BeaconDeviceUID)
                {
                    IReferenceFrame chartSelection = referenceFrameManager.GetReferenceFrame(m_SelectedChartObject);
                    {
                        // Without LUSBL support, a beacon click builds and shows nothing.
                        if (ProductSettings.SupportsLUSBL())
                        {
                            // The menu is rebuilt on every click, so it is cleared first.
                            // Otherwise items from the last beacon would remain.
                            m_BeaconCalibrationStateContextMenu.Items.Clear();
                            // Parent choices are offered only to a beacon that has no parent or
                            // whose parent is an array.
                            if (chartSelection.GetParentUID() == null || chartSelection.GetParentUID() is ArrayReferenceFrameUID)
                            {
                                var nonVehicleBeacons = GetEligibleNonVehicleBeaconParents(m_SelectedChartObject, chartSelection.GetParentUID());

                                foreach (var uidname in nonVehicleBeacons)
                                {
                                    Image itemImageNoVertex = ImageProvider.GetJobImage(ImageProvider.ImageType.SurveyVessel, ImageProvider.ImageSize.Size16, ImageProvider.ImageState.Enabled);
                                    Image itemImageNoParent = ImageProvider.GetJobImage(ImageProvider.ImageType.SimpleDot, ImageProvider.ImageSize.Size16, ImageProvider.ImageState.Enabled);
                                    // An entry with a null UID gets the dot image, and an entry
                                    // with a parent UID gets the vessel image.
                                    Image imageToDisplay = uidname.UID == null
                                    ? itemImageNoParent
                                    : itemImageNoVertex;
                                    AddItemToBeaconContextMenu(uidname.UID, uidname.Name, imageToDisplay);
                                }
                            }
                            // Calibration states are added only for array-mounted beacons, after a
                            // separator that divides them from the parent choices.
                            if (chartSelection.GetParentUID() is ArrayReferenceFrameUID)
                            {
                                ToolStripSeparator toolStripSeparator = new ToolStripSeparator();
                                m_BeaconCalibrationStateContextMenu.Items.Add(toolStripSeparator);

                                var beaconCalibrationStates = chartSelection.GetValidBeaconCalibrationStates();
                                foreach (var beaconCalibrationState in beaconCalibrationStates)
                                {
                                    // The beacon's current state is left out, so the menu offers
                                    // only changes to a different state.
                                    if (chartSelection.GetBeaconCalibrationState() != beaconCalibrationState)
                                    {
                                        string caption = string.Empty;
                                        // Only Fixed and Calibrating have captions. Any other
                                        // valid state is added with an empty caption.
                                        if (beaconCalibrationState == BeaconCalibrationState.Calibrated)
                                        {
                                            caption = m_sMakeFixed;
                                        }
                                        else if (beaconCalibrationState == BeaconCalibrationState.Calibrating)
                                        {
                                            caption = m_sStartCalibrating;
                                        }
                                        Image itemImageSelected = ImageProvider.GetJobImage(ImageProvider.ImageType.Checked, ImageProvider.ImageSize.Size16, ImageProvider.ImageState.Enabled);
                                        Image itemImageNotSelected = ImageProvider.GetJobImage(ImageProvider.ImageType.UnCheckedBox, ImageProvider.ImageSize.Size16, ImageProvider.ImageState.Enabled);
                                        // Calibrating always shows the checked image and other
                                        // states show the unchecked box, whatever the beacon's
                                        // current state.
                                        Image imageToDisplay = beaconCalibrationState == BeaconCalibrationState.Calibrating
                                        ? itemImageSelected
                                        : itemImageNotSelected;
                                        // The state goes into the menu item itself, in the same
                                        // way the UID goes in for parent items.
                                        AddItemToBeaconContextMenu(beaconCalibrationState, caption, imageToDisplay);

                                    }
                                }
                            }
                            // The menu is built on every node but logged and shown only on the
                            // redundancy master.
                            if (SystemManager.Redundancy.IsMaster == true)
                            {
                                LogUserTransaction("NavChart Beacon Calibration context menu");
                                m_BeaconCalibrationStateContextMenu.Show(screenPoint);
                            }
                        }
                    }
                }
            }
            else
            {
                // The background menu is shown without the master check, unlike the waypoint and
                // beacon menus.
                LogUserTransaction("NavChart Background context menu");
                m_ChartBackgroundContextMenu.Show(screenPoint);
            }
        }
        #endregion

        #region Utils

        /// <summary>
        /// Returns each UID's Value in the same order. An empty list gives an empty list, and a
        /// null list throws when ConvertAll is called.
        /// </summary>
        private List<long> GetInt64List(List<ReferenceFrameUID> rfUIDlist)
        {
            List<long> int64List = rfUIDlist.ConvertAll<long>(rfUID => rfUID.Value);
            return int64List;
        }

        /// <summary>
        /// Maps each UnitValue to the chart Unit of the same name, the distance units as 114's
        /// scatter plot maps them. Any other value falls back to Degrees.
        /// </summary>
        private Unit ConvertUnitValueToChartUnit(UnitValue unitValue)
        {
            Unit chartUnits = Unit.Degrees;
            switch (unitValue)
            {
                case UnitValue.Degrees:
                    {
                        chartUnits = Unit.Degrees;
                        break;
                    }
                case UnitValue.Degrees_Minutes:
                    {
                        chartUnits = Unit.Degrees_Minutes;
                        break;
                    }
                case UnitValue.Degrees_Minutes_Seconds:
                    {
                        chartUnits = Unit.Degrees_Minutes_Seconds;
                        break;
                    }
                case UnitValue.Cartesian:
                    {
                        chartUnits = Unit.Cartesian;
                        break;
                    }
                case UnitValue.Metres: chartUnits = Unit.Metres; break;
                case UnitValue.Feet: chartUnits = Unit.FeetAndDecimalFeet; break;
                case UnitValue.Yards: chartUnits = Unit.YardsFeetInches; break;
                case UnitValue.IntlNauticalMiles: chartUnits = Unit.IntlNauticalMiles; break;
                default:
                    {
                        chartUnits = Unit.Degrees;
                        break;
                    }
            }
            return chartUnits;
        }
        #endregion
    }
}
