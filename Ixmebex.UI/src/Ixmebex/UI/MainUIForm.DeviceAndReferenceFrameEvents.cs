/*
 * Keeps the main window's displays in step with device and reference-frame events, doing the work
 * on the form's thread. Device add, remove and property events refresh the remote-control status
 * on the status bar. Reference-frame add, change, parent-change and delete events compare where
 * each frame should appear with where it is now, across the tracking bar, the navigation text
 * display and the chart, and add or remove it to match. Each handler ends by rebuilding the
 * tracking bar once from the sorted frame list. The INS and TOD device subscriptions are attached,
 * swapped and released as their frames come and go. Settings-problem events raise a modal warning
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.INS.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.UID;
using Ixmebex.UIControls;
using RFS = Ixmebex.NReferenceFrame.ReferenceFramePropertyField;
using RFT = Ixmebex.NReferenceFrame.ReferenceFrameManagerPropertyField;

namespace Ixmebex.UI
{
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        #region Event Handlers

        /// <summary>
        /// Any device being added can change which remote-control devices exist, so the only work
        /// here is to re-evaluate the remote-control status shown on the status bar.
        /// </summary>
        public void DeviceInstanceAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // When FormHelper reports the call is off the form's thread, the handler queues
                // itself on the form with the same sender and list, then returns; the queued call
                // does the work. BeginInvoke does not wait, so the raising thread is never held up
                // by UI work.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(DeviceInstanceAddedHandler), new object[] { sender, eaList });
                    return;
                }
                ShowHideRemoteControStatusOnStatusBar();
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so an exception never reaches the device
                // layer that raised the event.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Mirrors the added handler: a removed device may have been the remote-control device, so
        /// the status bar is re-evaluated.
        /// </summary>
        public void DeviceInstanceRemovedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(DeviceInstanceRemovedHandler), new object[] { sender, eaList });
                    return;
                }
                ShowHideRemoteControStatusOnStatusBar();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Handles a batch of device property updates, dispatching each item on whether it is a
        /// transceiver gyro offset event or a general property update.
        /// </summary>
        public void DevicePropertyChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(DevicePropertyChangedHandler), new object[] { sender, eaList });
                    return;
                }

                // Items of any other type match neither cast below and pass through without
                // effect.
                foreach (EventArgs ea in eaList)
                {
                    DevicePropertyUpdateEventArgs dp = ea as DevicePropertyUpdateEventArgs;
                    TransceiverGyroOffsetEventArgs tr = ea as TransceiverGyroOffsetEventArgs;
                    // A gyro offset item takes this branch even if it also derives from
                    // DevicePropertyUpdateEventArgs, so the remote-control branch below only sees
                    // items that are not gyro offset events.
                    if (tr != null)
                    {
                        // The transceiver device and its reference frame are both looked up by the
                        // event's UID; a null core, provider, manager or device simply skips the
                        // rest of this item.
                        IDevice tcvr = m_MainUICore?.DeviceProviderCore?.GetDevice(tr.UpdatedDeviceUID);
                        if (tcvr != null)
                        {
                            IReferenceFrame refFrame = m_MainUICore?.ReferenceFrameManager?.GetReferenceFrame(tr.UpdatedDeviceUID);
                            // The INS aiding device is taken from the transceiver, and its
                            // LodestarProperties are read from a properties copy; if the cast
                            // fails the orientation work is skipped.
                            IDevice insRctJustPressed = tcvr?.GetAidingDevice(typeof(INSDeviceUID));
                            if (insRctJustPressed != null && refFrame != null && insRctJustPressed != null)
                            {
                                LodestarProperties props = null;
                                if (insRctJustPressed != null)
                                {
                                    props = insRctJustPressed.GetPropertiesCopy() as LodestarProperties;
                                }
                                if (props != null)
                                {
                                    double newLodestarPitch = tr.Pitch;
                                    double newLodestarRoll = tr.Roll;
                                    double newLodestarHeading = tr.Heading;
                                    double lodestarToShipPitchCorrection = props.LodestarToShipPitchCorrection;
                                    double lodestarToShipRollCorrection = props.LodestarToShipRollCorrection;
                                    double lodestarToShipHeadingCorrection = props.LodestarToShipHeadingCorrection;
                                    var transceiverPitchRollHeading = refFrame.GetOrientation();
                                    double tcvrPitch = transceiverPitchRollHeading.Pitch;
                                    double tcvrRoll = transceiverPitchRollHeading.Roll;
                                    double tcvrHeading = transceiverPitchRollHeading.Heading;
                                    double calcLodestarPitch;
                                    double calcLodestarRoll;
                                    double calcLodestarHeading;
                                    // The helper takes the transceiver frame's pitch, roll and
                                    // heading plus the three LodeSTAR-to-ship corrections, and
                                    // returns a pitch, roll and heading through the out
                                    // parameters.
                                    ReferenceFrameHelpers.CalculateLodestarToTcvrOrientation(tcvrPitch, tcvrRoll, tcvrHeading, lodestarToShipPitchCorrection, lodestarToShipRollCorrection, lodestarToShipHeadingCorrection, out calcLodestarPitch, out calcLodestarRoll, out calcLodestarHeading);
                                    double tol = 0.001; //degrees
                                    bool bitsTheSame = Math.Abs(newLodestarPitch - calcLodestarPitch) < tol && Math.Abs(newLodestarRoll - calcLodestarRoll) < tol && Math.Abs(newLodestarHeading - calcLodestarHeading) < tol;
                                }
                            }
                        }
                    }
                    else if (dp != null &&  dp.UpdatedDeviceUID is RCDDeviceUID)
                    {
                        ShowHideRemoteControStatusOnStatusBar();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The ReferenceFrameAddedHandler method is used to handle any events caused by an Reference Frame being added
        /// </summary>
        /// <param name="sender">The object that called this method</param>
        /// <param name="eaList">The list or event arguments</param>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            // The subscription control is consulted before marshalling, so a disallowed call is
            // dropped on any thread without being queued to the form.
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_ReferenceFrameAddedHandler"))
                return;

            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
                return;
            }
            // Frames handled by this batch are gathered here, with the first-or-default check
            // keeping a UID from being listed twice.
            List<IReferenceFrame> RefFramesAdded = new List<IReferenceFrame>();
            foreach (EventArgs ea in eaList)
            {
                ReferenceFrameAddedEventArgs refFrameAddedEventArgs = ea as ReferenceFrameAddedEventArgs;
                if (refFrameAddedEventArgs == null)
                    continue;

                // Additions while no job is loaded are skipped one by one, but the
                // tracking-bar rebuild and menu refresh after the loop still run.
                if (m_LocalJobState != JobState.Loaded)
                    continue;

                try
                {
                    //get the reference frame from reference frame manager
                    IReferenceFrame iNewReferenceFrame = m_MainUICore.ReferenceFrameManager.GetReferenceFrame(refFrameAddedEventArgs.UID);

                    // The INS-to-parent-vehicle dictionaries are rebuilt before any display
                    // decision, so the Should... checks below see the new frame's place in the
                    // hierarchy.
                    UpdateINSParentVehicleDictionaries();

                    //should this reference frame appear on the nav control tracking bar?
                    bool bShouldAppearOnTrackingBar = ShouldReferenceFrameAppearOnNavTrackingBar(iNewReferenceFrame);
                    bool bIsOnTrackingBar = IsReferenceFrameOnNavTrackingBar(iNewReferenceFrame);
                    // A button is only made when the frame belongs on the bar and is not yet
                    // there, so a repeated add event leaves the existing entry alone.
                    if (bShouldAppearOnTrackingBar && !bIsOnTrackingBar)
                    {
                        if (RefFramesAdded.FirstOrDefault(x => x.GetUID() == refFrameAddedEventArgs.UID) == null)
                            RefFramesAdded.Add(iNewReferenceFrame);

                        TrackingButtonInfo newButton = new TrackingButtonInfo(refFrameAddedEventArgs.UID, iNewReferenceFrame.GetName());
                        // Removing any entry with the same UID before adding keeps at most one
                        // button entry per frame in m_TrackingButtonList.
                        m_TrackingButtonList.RemoveAll((x) => x.UID == refFrameAddedEventArgs.UID);
                        m_TrackingButtonList.Add(newButton);
                    }


                    //Enable/Create tod/ins event
                    if (refFrameAddedEventArgs.UID is TODDeviceUID)
                    {
                        // The TOD device is taken from the frame's UID; the cast yields null if
                        // that device does not implement ITOD, and then nothing is subscribed.
                        m_TODDevice = GetDeviceInterfaceFromReferenceFrameUID(refFrameAddedEventArgs.UID) as ITOD;
                        if (m_TODDevice != null)
                        {
                            // Unsubscribing first keeps TriggerInHandler registered only once when
                            // the same TOD frame is added again.
                            m_TODDevice.UnSubscribeTo_TriggerIn(TriggerInHandler);
                            m_TODDevice.SubscribeTo_TriggerIn(TriggerInHandler, 0);
                        }
                    }
                    else if (refFrameAddedEventArgs.UID is INSDeviceUID)
                    {
                        //if my old INS is not null then remove subscriptions
                        if (m_INSDevice != null)
                        {
                            // Both observation subscriptions on the previous INS are released
                            // before the field is replaced, so the old device stops calling
                            // INSDeviceObservationsHandler.
                            m_INSDevice.UnSubscribeTo_DeviceObservations(INSDeviceObservationsHandler, DeviceSubscriptionTypes.UpdateObservations);
                            m_INSDevice.UnSubscribeTo_DeviceObservations(INSDeviceObservationsHandler, DeviceSubscriptionTypes.ParsedObservations);
                        }
                        m_INSDevice = GetDeviceInterfaceFromReferenceFrameUID(refFrameAddedEventArgs.UID);
                        // The new INS is subscribed for both update and parsed observations, each
                        // routed to the same handler.
                        m_INSDevice.SubscribeTo_DeviceObservations(INSDeviceObservationsHandler, 300, DeviceSubscriptionTypes.UpdateObservations);
                        m_INSDevice.SubscribeTo_DeviceObservations(INSDeviceObservationsHandler, 300, DeviceSubscriptionTypes.ParsedObservations);
                    }
                }
                catch (Exception err)
                {
                    // Errors are caught per event, so one bad item does not stop the rest of the
                    // batch or the rebuild below.
                    WindowsEvent.Log(err);
                }
            }

            // re-fresh the list of ref frames on the tracking bar
            AddReferenceFramesToNavTrackingBar(GetSortedRefFramesToDisplayOnTrackingBar());
            
            //set states of menus and buttons
            _SetMenuStates();

        }

        /// <summary>
        /// The ReferenceFrameDeletedHandler method is used to handle any events caused by an Reference Frame being deleted
        /// </summary>
        /// <param name="sender">The object that called this method</param>
        /// <param name="eaList">The list of event arguments</param>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            // Handles both single deletions, which list the removed UIDs, and a delete-all event,
            // which releases device subscriptions and clears the whole UI once the batch is done.
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_ReferenceFrameDeletedHandler"))
                return;

            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
                return;
            }

            // Set by a delete-all item; ClearUI is run after the loop so every item in the batch
            // is processed before the UI is wiped.
            bool bDeletedAll = false;

            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReferenceFrameDeletedEventArgs refFrameDeletedEventArgs = ea as ReferenceFrameDeletedEventArgs;
                    if (refFrameDeletedEventArgs != null)
                    {
                        IReferenceFrameManager refFrameManager = this.m_MainUICore.ReferenceFrameManager;

                        // Dictionaries are rebuilt once per deletion event, before the deleted
                        // UIDs are walked.
                        UpdateINSParentVehicleDictionaries();

                        foreach (ReferenceFrameUID uid in refFrameDeletedEventArgs.UIDs)
                        {
                            // Presence is checked on each display separately, so a frame shown on
                            // only some of them is removed only from those.
                            bool bIsOnTrackingBar = IsReferenceFrameOnNavTrackingBar(uid);
                            bool bIsOnTextControl = m_NavTextManager.IsReferenceFrameOnNavTextDisplay(uid);
                            bool bIsOnChart = Chart_IsReferenceFramePresent(uid);
                            if (bIsOnTrackingBar)
                            {
                                RemoveReferenceFrameFromNavTrackingBar(uid);
                            }
                            if (bIsOnTextControl)
                            {
                                m_NavTextManager.RemoveReferenceFrameFromNavTextDisplay(uid);
                            }
                            if (bIsOnChart)
                            {
                                Chart_RemoveReferenceFrame(uid);
                            }
                            // A deleted depth-threshold frame also clears its alarm state from
                            // both the chart and the text display, keyed by the threshold frame's
                            // UID.
                            if (uid is DepthThresholdReferenceFrameUID)
                            {
                                Chart_ClearDepthAlarmStates(uid as DepthThresholdReferenceFrameUID);
                                m_NavTextManager.ClearDepthAlarmStates(uid as DepthThresholdReferenceFrameUID);
                            }

                            // The button entry is removed whether or not the frame was on the bar,
                            // so the list holds no entry for a deleted UID.
                            m_TrackingButtonList.RemoveAll((x) => x.UID == uid);

                            //ins has been deleted set the last time since aiding to NaN
                            if (uid is INSDeviceUID && m_INSDevice != null && uid == m_INSDevice.UID)
                            {
                                //render subscriptions useless
                                m_INSDevice.UnSubscribeTo_DeviceObservations(INSDeviceObservationsHandler, DeviceSubscriptionTypes.UpdateObservations);
                                m_INSDevice.UnSubscribeTo_DeviceObservations(INSDeviceObservationsHandler, DeviceSubscriptionTypes.ParsedObservations);
                                // NaN stands for no value, so the text display has no aiding time
                                // or 1DRMS for the removed INS.
                                m_NavTextManager.LastTimeSinceINSAidingSeconds = Double.NaN;
                                m_NavTextManager.LastINS1DRMS = Double.NaN;

                                m_INSDevice = null;
                            }
                            //tod deleted unsub
                            else if (uid is TODDeviceUID && m_TODDevice != null && uid == (m_TODDevice as IDevice).UID)
                            {
                                m_TODDevice.UnSubscribeTo_TriggerIn(TriggerInHandler);
                                m_TODDevice = null;
                            }
                        }



                    }
                    else
                    {
                        ReferenceFrameDeletedAllEventArgs refFrameDeletedAllEventArgs = ea as ReferenceFrameDeletedAllEventArgs;
                        if (refFrameDeletedAllEventArgs != null)
                        {
                            // Delete-all releases whichever INS and TOD are held, without checking
                            // which frames they belong to, and resets the same INS values to NaN.
                            if (m_INSDevice != null)
                            {
                                //render subscriptions useless
                                m_INSDevice.UnSubscribeTo_DeviceObservations(INSDeviceObservationsHandler, DeviceSubscriptionTypes.UpdateObservations);
                                m_INSDevice.UnSubscribeTo_DeviceObservations(INSDeviceObservationsHandler, DeviceSubscriptionTypes.ParsedObservations);
                                m_NavTextManager.LastTimeSinceINSAidingSeconds = Double.NaN;                                
                                m_NavTextManager.LastINS1DRMS = Double.NaN;

                                m_INSDevice = null;
                            }
                            if (m_TODDevice != null)
                            {
                                m_TODDevice.UnSubscribeTo_TriggerIn(TriggerInHandler);
                                m_TODDevice = null;
                            }
                            bDeletedAll = true;
                        }
                    }
                }
                catch (Exception err)
                {
                    WindowsEvent.Log(err);
                }
            }
            // ClearUI runs before the tracking bar is rebuilt, so the rebuild repopulates from
            // whatever frames the manager still reports.
            if (bDeletedAll)
                ClearUI();

            // Once the reference frame has been deleted 
            //... we have to re-fresh the list of ref frames on the tracking bar
            AddReferenceFramesToNavTrackingBar(GetSortedRefFramesToDisplayOnTrackingBar());
            _SetMenuStates();

        }

        /// <summary>
        /// The PotentialProblemsWithSettingsHandler method handles the display of the
        /// warning which is used to notify the user of problems that may affect
        /// positional data
        /// </summary>
        /// <param name="sender">The object that called this method</param>
        /// <param name="eaList">The list of event arguments</param>
        public void PotentialProblemsWithSettingsHandler(object sender, IList<EventArgs> eaList)
        {
            // Builds one modal warning per settings-problem item, starting from a fixed header and
            // appending one bullet line for each flag that is false.
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(PotentialProblemsWithSettingsHandler), new object[] { sender, eaList });
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    PotentialProblemsWithSettingsEventArgs problemsWithSettingsEventArgs = ea as PotentialProblemsWithSettingsEventArgs;
                    if (problemsWithSettingsEventArgs != null)
                    {
                        
                        // Lines use CR LF breaks; with all four flags false the dialog shows the
                        // header followed by four bullets.
                        string warning = "WARNING\r\n\r\nIncorrect positioning may occur during tracking because:\r\n\r\n";
                        if (!problemsWithSettingsEventArgs.GNSSOffsetSet)
                        {
                            warning += "   • At least one GNSS antenna offset has not been set\r\n";
                        }
                        if (!problemsWithSettingsEventArgs.TransceiverOffsetSet)
                        {
                            warning += "   • At least one transceiver offset has not been set\r\n";
                        }
                        if (!problemsWithSettingsEventArgs.TransceiverOrientationSet)
                        {
                            warning += "   • At least one transceiver orientation has not been calibrated\r\n";
                        }
                        if (!problemsWithSettingsEventArgs.TransceiverNotDeployed)
                        {
                            warning += "   • Transceiver is not fully deployed\r\n";
                        }
                        // ShowDialog is modal, so later items in the same batch are shown only
                        // after the user dismisses this dialog.
                        MessageForm.ShowDialog(warning, MessageBoxButtons.OK, true, FormStartPosition.CenterScreen);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        
        /// <summary>
        /// The ReferenceFrameChangedHandler method is used to handle any events caused by an Reference Frame being changed
        /// </summary>
        /// <param name="sender">The object that called this method</param>
        /// <param name="eaList">The list of event arguments</param>
        public void ReferenceFrameChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            // For each changed frame, reconciles the tracking bar, text display and chart, then
            // applies the specific updates named by the ModifiedField flags. Menu states are
            // refreshed only when a job edit was flagged, and the tracking bar is rebuilt at the
            // end.
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_ReferenceFrameChangedHandler"))
                return;

            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
                return;
            }

            // Collected across the batch so SetMenuStates runs at most once, however many items
            // carry JOB_EDIT.
            bool bWasJobEdited = false;  //will be set if job has been edited - to be handled at the end of the method
            foreach (EventArgs ea in eaList)
            {
                ReferenceFrameChangedEventArgs refFrameChangedEventArgs = ea as ReferenceFrameChangedEventArgs;
                if (refFrameChangedEventArgs != null)
                {
                    try
                    {
                        IReferenceFrameManager refFrameManager = this.m_MainUICore.ReferenceFrameManager;

                        UpdateINSParentVehicleDictionaries();

                        ReferenceFrameUID newRefFrameChanged = refFrameChangedEventArgs.UID;

                        // A null UID, or a UID the manager no longer knows, skips the item; the
                        // continue inside the try still moves to the next item.
                        if (newRefFrameChanged == null)
                            continue;

                        IReferenceFrame iUpDatedRefFrame = refFrameManager.GetReferenceFrame(newRefFrameChanged);

                        if (iUpDatedRefFrame == null)
                            continue;

                        //should this reference frame appear on the nav control tracking bar?
                        bool b_ShouldAppearOnTrackingBar = ShouldReferenceFrameAppearOnNavTrackingBar(iUpDatedRefFrame) && iUpDatedRefFrame.GetIsOnTrackingBar();
                        //should belong in the nav controls  general display
                        bool b_ShouldAppearInNavControlsTextDisplay = ShouldReferenceFrameAppearOnNavTextDisplay(iUpDatedRefFrame) && iUpDatedRefFrame.GetIsOnTextDisplay();
                        //should appear in the chart
                        bool b_ShouldAppearInChart = ShouldReferenceFrameAppearOnNavChart(iUpDatedRefFrame);

                        //Let's see if any thing has been added or removed from the nav tracking bar
                        //Nav Tracking Bar
                        bool bIsOnTrackingBar = IsReferenceFrameOnNavTrackingBar(iUpDatedRefFrame);
                        bool isOntextDisplay = m_NavTextManager.IsReferenceFrameOnNavTextDisplay(iUpDatedRefFrame);
                        bool isOnChart = Chart_IsReferenceFramePresent(iUpDatedRefFrame);
                        // Each display follows the same rule: remove when present but not wanted,
                        // add when wanted but absent, and leave it when the two agree.
                        if (!b_ShouldAppearOnTrackingBar && bIsOnTrackingBar)
                        {
                            //removed
                            RemoveReferenceFrameFromNavTrackingBar(iUpDatedRefFrame);
                            m_TrackingButtonList.RemoveAll((x) => x.UID == refFrameChangedEventArgs.UID);
                        }
                        else if (b_ShouldAppearOnTrackingBar && !bIsOnTrackingBar)
                        {
                            //added
                            TrackingButtonInfo newButton = new TrackingButtonInfo(refFrameChangedEventArgs.UID, iUpDatedRefFrame.GetName());
                            m_TrackingButtonList.RemoveAll((x) => x.UID == refFrameChangedEventArgs.UID);
                            m_TrackingButtonList.Add(newButton);
                        }

                        //nav text display
                        if (!b_ShouldAppearInNavControlsTextDisplay && isOntextDisplay)
                        {
                            //remove it
                            m_NavTextManager.RemoveReferenceFrameFromNavTextDisplay(iUpDatedRefFrame);
                            // Vehicle reference point children are removed from the text display
                            // along with their parent; other child types are left as they are.
                            List<ReferenceFrameUID> children = iUpDatedRefFrame.GetChildren();
                            if (children != null)
                            {
                                foreach (ReferenceFrameUID child in children)
                                {
                                    if (child is VehicleReferencePointReferenceFrameUID)
                                    {
                                        //then remove them too
                                        m_NavTextManager.RemoveReferenceFrameFromNavTextDisplay(child);
                                    }
                                }
                            }
                        }
                        else if (b_ShouldAppearInNavControlsTextDisplay && !isOntextDisplay)
                        {
                            //add it
                            m_NavTextManager.AddReferenceFrameToNavTextDisplay(iUpDatedRefFrame,true);
                        }

                        //chart
                        if (!b_ShouldAppearInChart && isOnChart)
                        {
                            //remove it
                            Chart_RemoveReferenceFrame(iUpDatedRefFrame);
                            // The chart applies the same child rule: vehicle reference point
                            // children leave the chart with their parent.
                            List<ReferenceFrameUID> children = iUpDatedRefFrame.GetChildren();
                            if (children != null)
                            {
                                foreach (ReferenceFrameUID child in children)
                                {
                                    if (child is VehicleReferencePointReferenceFrameUID)
                                    {
                                        //then remove them too
                                        Chart_RemoveReferenceFrame(child);
                                    }
                                }
                            }
                        }
                        else if (b_ShouldAppearInChart && !isOnChart)
                        {
                            //add it
                            Chart_AddReferenceFrame(iUpDatedRefFrame);
                        } 

                        //did the name/status changed (Select or Track)
                        if ((refFrameChangedEventArgs.ModifiedField & (RFS.Name | RFS.TrackingState | RFS.DISPLAY)) != RFS.None)
                        {
                            if (b_ShouldAppearOnTrackingBar)
                            {
                                TrackingButtonInfo newButton = new TrackingButtonInfo(newRefFrameChanged, iUpDatedRefFrame.GetName());
                                m_TrackingButtonList.RemoveAll((x) => x.UID == newRefFrameChanged);
                                m_TrackingButtonList.Add(newButton);
                            }
                        } 

                        // On a text group, text display or point change, the group state is
                        // refreshed for the frame and for each vehicle reference point child the
                        // manager still resolves; children it returns null for are skipped.
                        if ((refFrameChangedEventArgs.ModifiedField & (RFS.TEXT_GROUP | RFS.TEXT_DISPLAY | RFS.POINT)) != RFS.None)
                        {
                            if (b_ShouldAppearInNavControlsTextDisplay)
                            {
                                m_NavTextManager.UpdateNavTextGroupState(iUpDatedRefFrame);
                                List<ReferenceFrameUID> groupChildren = iUpDatedRefFrame.GetChildren();
                                if (groupChildren != null)
                                {
                                    foreach (var child in groupChildren)
                                    {
                                        if(child is VehicleReferencePointReferenceFrameUID)
                                        {
                                            var item = m_MainUICore.ReferenceFrameManager.GetReferenceFrame(child);
                                            if(item!=null)
                                            m_NavTextManager.UpdateNavTextGroupState(item);
                                        }
                                    }
                                }
                            }
                        }

                        //watch circle status changed
                        if ((refFrameChangedEventArgs.ModifiedField & (RFS.WATCH_TRIGGERED_CIRCLE | RFS.WATCH_ENTER_TRIGGERED_CIRCLE | RFS.WATCH_EXIT_TRIGGERED_CIRCLE)) != RFS.None)
                        {
                            // Watch-circle trigger changes only update beacon frames that belong
                            // on the chart.
                            if (b_ShouldAppearInChart && newRefFrameChanged is BeaconDeviceUID)
                            {
                                Chart_UpdateBeaconState(iUpDatedRefFrame);
                            }
                        }

                        //watch circle radius or mode changed
                        if ((refFrameChangedEventArgs.ModifiedField & (RFS.WatchCircle | RFS.WATCH_CIRCLE_MODE)) != RFS.None)
                        {
                            // Radius or mode changes redraw the frame's shape, and a centre change
                            // repositions the watch circle; both only when the frame belongs on
                            // the chart.
                            if (b_ShouldAppearInChart)
                            {
                                Chart_UpdateShape(iUpDatedRefFrame);
                            }
                        }

                        //watch circle center changed
                        if ((refFrameChangedEventArgs.ModifiedField & (RFS.WATCH_CIRCLE_CENTER)) != RFS.None)
                        {
                            if (b_ShouldAppearInChart)
                            {
                                Chart_SetNavigationChartWatchCircle(iUpDatedRefFrame);
                            }
                        }

                        //depth threshold changed
                        if ((refFrameChangedEventArgs.ModifiedField & (RFS.DepthThreshold)) != RFS.None)
                        {
                            // Depth threshold changes are pushed to both the chart and the text
                            // display, with no check on where the frame should appear.
                            Chart_SetNavigationDepthThresholdAlarm(iUpDatedRefFrame);
                            SetDepthAlarmStateOnNavTextDisplay(iUpDatedRefFrame);
                        }

                        //is on tracking bar changed
                        if ((refFrameChangedEventArgs.ModifiedField & (RFS.IsOnTrackingBar)) != RFS.None)
                        {
                            bool isOnTrackingBar = iUpDatedRefFrame.GetIsOnTrackingBar();
                        }

                        //is on text display changed
                        if ((refFrameChangedEventArgs.ModifiedField & (RFS.IsOnTextDisplay)) != RFS.None)
                        {
                            bool isOntextDisplay2 = iUpDatedRefFrame.GetIsOnTextDisplay();
                        }

                        if ((refFrameChangedEventArgs.ModifiedField & (RFS.EditorData)) != RFS.None)
                        {
                            bWasJobEdited = true;
                        }
                    }
                    catch (Exception err)
                    {
                        WindowsEvent.Log(err);
                    }
                }
            }

            // SetMenuStates is called here, while the add and delete handlers call _SetMenuStates
            // every time.
            if (bWasJobEdited)
            {
                SetMenuStates();
            }

            //add to the tracking bar in sorted order
            AddReferenceFramesToNavTrackingBar(GetSortedRefFramesToDisplayOnTrackingBar());
        }

        /// <summary>
        /// Sets the alarm shown against the monitored object for a depth-threshold frame; frames of
        /// any other UID type are ignored.
        /// </summary>
        private void SetDepthAlarmStateOnNavTextDisplay(IReferenceFrame iDepthAlarmRF)
        {
            var refFrameUid = iDepthAlarmRF.GetUID() as DepthThresholdReferenceFrameUID;
            if (refFrameUid != null)
            {
                bool alarmEnabled = iDepthAlarmRF.GetDepthThresholdAlarmEnabled();
                bool alarmSet = iDepthAlarmRF.GetDepthThresholdAlarmSet();
                ReferenceFrameUID monitoredObject = iDepthAlarmRF.GetDepthThresholdMonitoredObjectUID();
                // The alarm is shown only when enabled and set are both true; for example enabled
                // true with set false passes false, clearing the indicator.
                m_NavTextManager.SetDepthAlarmState(monitoredObject, refFrameUid, alarmEnabled && alarmSet);
            }
        }

        /// <summary>
        /// The ReferenceFrameManagerChangedHandler method is used to handle any events caused by
        /// the Reference Frame manager changing
        /// </summary>
        /// <param name="sender">The object that called this method</param>
        /// <param name="eaList">The list of event arguments</param>
        public void ReferenceFrameManagerChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // Reacts to manager-wide changes: backdrop updates on the chart, or clearing the
            // status scrollers when the status order changes.
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_ReferenceFrameManagerChangedHandler"))
                return;

            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameManagerChangedHandler), new object[] { sender, eaList });
                    return;
                }

                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameManagerChangedEventArgs rManChangedEventArgs = ea as ReferenceFrameManagerChangedEventArgs;

                    if (rManChangedEventArgs != null)
                    {
                        // The else-if chain acts only on the first matching flag; if both
                        // REFRESH_BACKDROP and REFRESH_BACKDROP_OFFSET are set, only
                        // Chart_BackdropChanged runs.
                        if ((rManChangedEventArgs.ModifiedField & RFT.Backdrop) != RFT.None)
                        {
                            //backdrop changed - need to update Nav Chart
                            if(ProductSettings.SupportsBackdrops)
                                Chart_BackdropChanged();
                        }
                        else if ((rManChangedEventArgs.ModifiedField & RFT.BackdropOffset) != RFT.None)
                        {
                            if (ProductSettings.SupportsBackdrops)
                                Chart_BackdropOffsetChanged();
                            //backdrop origin changed - need to update Nav Chart
                        }
                        else if ((rManChangedEventArgs.ModifiedField & RFT.MODIFIED_NAV_CONTROL_STATUS_ORDER) != RFT.None)
                        {
                            m_NavTextManager.ClearAllStatusScrollers();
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
        /// The ReferenceFrameParentChangedHandler method is used to handle any events caused by if Reference Frame
        /// changing its parent
        /// </summary>
        /// <param name="sender">The object that called this method</param>
        /// <param name="eaList">The list of event arguments</param>
        public void ReferenceFrameParentChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // Reconciles the moved child frame's tracking-bar and text-display placement after its
            // parent changes; the chart is not touched here.
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_ReferenceFrameParentChangedHandler"))
                return;

            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameParentChangedHandler), new object[] { sender, eaList });
                return;
            }

            foreach (EventArgs ea in eaList)
            {
                ReferenceFrameParentChangedEventArgs refFrameParentChangedEventArgs = ea as ReferenceFrameParentChangedEventArgs;

                if (refFrameParentChangedEventArgs == null)
                    continue;

                // Items with no child UID, or whose child the manager cannot resolve, are skipped.
                if (refFrameParentChangedEventArgs.ChildUID == null)
                    continue;

                try
                {
                    IReferenceFrameManager refFrameManager = this.m_MainUICore.ReferenceFrameManager;

                    // Dictionaries are rebuilt before placement is judged, since a new parent can
                    // change which vehicle a frame or INS belongs to.
                    UpdateINSParentVehicleDictionaries();

                    //get our ref frame we are dealing with

                    IReferenceFrame iChangedReferenceFrame = refFrameManager.GetReferenceFrame(refFrameParentChangedEventArgs.ChildUID);

                    if (iChangedReferenceFrame == null)
                        continue;

                    //Hack - Chart and status text sometimes need updating but are not - this seems to fix it
                    if (refFrameParentChangedEventArgs.ChildUID is DPRefWayPointReferenceFrameUID
                        && refFrameParentChangedEventArgs.NewParentUID!=null
                        && refFrameParentChangedEventArgs.NewParentUID is ArrayReferenceFrameUID
                        && ProductSettings.SupportsFrameOfReference() 
                        && m_FrameOfReferenceCombo.Model.GetSelectedReferenceFrame()!= WorldReferenceFrameUID.WorldUID)
                    {
                        m_FrameOfReferenceCombo.Model.FrameOfReferenceToUseAfterNextUpdate = refFrameParentChangedEventArgs.ChildUID;
                    }
                    //end hack

                    //should this reference frame appear on the nav control tracking bar?
                    bool b_ShouldAppearOnTrackingBar = ShouldReferenceFrameAppearOnNavTrackingBar(iChangedReferenceFrame) && iChangedReferenceFrame.GetIsOnTrackingBar();
                    //should belong in the nav control general display
                    bool b_ShouldAppearInNavControlsTextDisplay = ShouldReferenceFrameAppearOnNavTextDisplay(iChangedReferenceFrame) && iChangedReferenceFrame.GetIsOnTextDisplay();

                    //Lets see if anything has been added or removed from the nav tracking bar
                    //Nav tracking bar
                    bool bIsOnTrackingBar = IsReferenceFrameOnNavTrackingBar(iChangedReferenceFrame);
                    bool isOnTextDisplay = m_NavTextManager.IsReferenceFrameOnNavTextDisplay(iChangedReferenceFrame);
                    if (!b_ShouldAppearOnTrackingBar && bIsOnTrackingBar)
                    {
                        //removed
                        RemoveReferenceFrameFromNavTrackingBar(iChangedReferenceFrame);
                        m_TrackingButtonList.RemoveAll((x) => x.UID == refFrameParentChangedEventArgs.ChildUID);
                    }
                    else if (b_ShouldAppearOnTrackingBar && !bIsOnTrackingBar)
                    {
                        //added
                        TrackingButtonInfo newButton = new TrackingButtonInfo(refFrameParentChangedEventArgs.ChildUID, iChangedReferenceFrame.GetName());
                        m_TrackingButtonList.RemoveAll((x) => x.UID == refFrameParentChangedEventArgs.ChildUID);
                        m_TrackingButtonList.Add(newButton);
                    }

                    //nav text display
                    if (!b_ShouldAppearInNavControlsTextDisplay && isOnTextDisplay)
                    {
                        //remove it
                        m_NavTextManager.RemoveReferenceFrameFromNavTextDisplay(iChangedReferenceFrame);
                    }
                    else if (b_ShouldAppearInNavControlsTextDisplay && !isOnTextDisplay)
                    {
                        //add it
                        m_NavTextManager.AddReferenceFrameToNavTextDisplay(iChangedReferenceFrame,true);
                    }
                    // Group state is refreshed whenever the frame belongs on the text display,
                    // including when it was already there, since the new parent may put it in a
                    // different group.
                    if (b_ShouldAppearInNavControlsTextDisplay)
                    {
                        m_NavTextManager.UpdateNavTextGroupState(iChangedReferenceFrame);
                    }
                }
                catch (Exception err)
                {
                    WindowsEvent.Log(err);
                }
            }

            //add to the tracking bar in sorted order
            AddReferenceFramesToNavTrackingBar(GetSortedRefFramesToDisplayOnTrackingBar());
        }

        #endregion
    }
}
